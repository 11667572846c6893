/*
 * An editor-creatable asset holding the per-piece data list for one jigsaw together with its
 * layout, both exposed read-only.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Jigsaw
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Jigsaw/Pieces")]
    public class JigsawPieces : MiniGameLayoutBase
    {
        [SerializeField] private List<JigsawPieceInfo> jigsawPieceInfos = new List<JigsawPieceInfo>();
        [SerializeField] private JigsawLayout layout;

        public List<JigsawPieceInfo> JigsawPieceInfos => jigsawPieceInfos;
        public JigsawLayout Layout => layout;
    }
}
