/*
 * Holds a tile-swap mini-game's view. It exposes its background, shadows, grid, highlights and
 * swap layers for other code to fill, and forwards the remaining-tile count to its panel. Reveal
 * fades the shadows, grid and highlights out together, holds, fades them back in, then calls back.
 */
using DG.Tweening;
using AlroVia.RoadTrip.UI;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class TileSwap : MiniGameBase
    {
        [SerializeField]
        private PanelMiniGame panelTiles;

        #pragma warning disable // Used by prefab
        [SerializeField]
        private Image background;

        [SerializeField]
        private RectTransform shadows;

        [SerializeField]
        private RectTransform grid;

        [SerializeField]
        private RectTransform highlights;

        [SerializeField]
        private RectTransform swap;
        #pragma warning restore

        [SerializeField]
        private UIButtonContainer revealButtonContainer;

        [SerializeField, Range(0, 1)]
        private float revealDuration;

        [SerializeField, Range(0, 1)]
        private float revealFadeDuration;

        public UIButton RevealButton => revealButtonContainer.Button;

        public Image Background => background;

        public RectTransform Shadows => shadows;

        public RectTransform TileGrid => grid;

        public RectTransform Highlights => highlights;

        public RectTransform Swap => swap;

        public void Reveal(System.Action onComplete)
        {
            var seq = DOTween.Sequence();

            // Each of these three layers must carry a CanvasGroup, which is looked up again on
            // every reveal.
            seq.Insert(0, shadows.GetComponent<CanvasGroup>().DOFade(0, revealFadeDuration));
            seq.Insert(0, grid.GetComponent<CanvasGroup>().DOFade(0, revealFadeDuration));
            seq.Insert(0, highlights.GetComponent<CanvasGroup>().DOFade(0, revealFadeDuration));

            // Appended after the fade-out, so the hold begins once the layers are hidden.
            seq.AppendInterval(revealDuration);

            // Fade-out runs from 0 to revealFadeDuration and the hold follows it, so fade-in
            // starts at revealDuration + revealFadeDuration. With 0.2 and 0.5, the layers are
            // hidden from 0.2 to 0.7 and fully back at 0.9.
            var start = revealDuration + revealFadeDuration;
            seq.Insert(start, shadows.GetComponent<CanvasGroup>().DOFade(1, revealFadeDuration));
            seq.Insert(start, grid.GetComponent<CanvasGroup>().DOFade(1, revealFadeDuration));
            seq.Insert(start, highlights.GetComponent<CanvasGroup>().DOFade(1, revealFadeDuration));

            // The callback is optional: a null onComplete is skipped.
            seq.OnComplete(() => onComplete?.Invoke());
        }

        /// <summary>
        /// Shows how many tiles remain unsolved.
        /// </summary>
        /// <param name="numTiles">The remaining number of tiles that need to solved.</param>
        /// <param name="animate">If set to <c>true</c> animate.</param>
        public void ShowTilesRemain(int numTiles, bool animate = false)
        {
            panelTiles.ShowCount(numTiles, animate);
        }
    }
}
