/*
 * Holds the jigsaw board's scene references: the background image, the rect for groups, and the
 * trays. SetBackground tints the sprite black so that FadeInBackground can tween its color to
 * white and reveal it.
 */
using System.Collections.Generic;
using DG.Tweening;
using AlroVia.GameKit.UI;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.MiniGames.Jigsaw
{
    public class JigsawLayout : MonoBehaviour
    {
        [SerializeField] private Image background;
        [SerializeField] private RectTransform groupRect;
        [SerializeField] private List<JigsawTray> trays;

        public List<JigsawTray> Trays => trays;
        public RectTransform GroupRect => groupRect;

        public Bounds GetGroupBounds()
        {
            return groupRect.GetWorldBounds();
        }
        
        public void SetBackground(Sprite sprite)
        {
            background.sprite = sprite;
            background.color = Color.black;
        }

        public void FadeInBackground(float duration)
        {
            background.DOColor(Color.white, duration);
        }
        
    }
}
