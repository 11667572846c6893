/*
 * Serialized data for one piece: the mask, shadow, overlay and hint sprites and its solved
 * position, read-only to code and used by JigsawPiece.Init, which adds a group offset to the
 * position.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Jigsaw
{
    [System.Serializable]
    public class JigsawPieceInfo
    {
        [SerializeField] private Sprite maskSprite;
        [SerializeField] private Sprite shadowSprite;
        [SerializeField] private Sprite overlaySprite;
        [SerializeField] private Sprite hintSprite;
        [SerializeField] private Vector2 position;

        public Vector2 Position => position;
        public Sprite MaskSprite => maskSprite;
        public Sprite ShadowSprite => shadowSprite;
        public Sprite OverlaySprite => overlaySprite;
        public Sprite HintSprite => hintSprite;
    }
}
