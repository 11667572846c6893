using AlroVia.RoadTrip.Game;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// One silhouette slot in the item list: shows the sprite of an item of its set.
    /// </summary>
    public class ItemSilhouette : MonoBehaviour
    {
        [SerializeField]
        private Image image;

        [SerializeField, Range(0, 2)]
        private float fadeIn;

        [SerializeField, Range(0, 2)]
        private float fadeOut;

        [SerializeField, Range(0, 1)]
        private float completeAlpha;

        public Set Set { get; set; }

        public void Setup(Item item, bool isActive)
        {
            image.sprite = item.SpriteRenderer.sprite;
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Fades the old silhouette out, swaps in the item's sprite and fades it back in.
        /// </summary>
        public void ShowNextItem(Item item)
        {
            image.DOFade(0f, fadeOut).OnComplete(() =>
            {
                image.sprite = item.SpriteRenderer.sprite;
                image.DOFade(1f, fadeIn);
            });
        }

        /// <summary>
        /// Dims the silhouette to completeAlpha once its set is done.
        /// </summary>
        public void ShowSetComplete()
        {
            image.DOFade(completeAlpha, fadeOut);
        }
    }
}
