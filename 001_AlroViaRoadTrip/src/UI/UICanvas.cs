using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// The canvas dialogs are loaded under. Dialog prefabs are created through the container, so
    /// their [Inject] fields are filled.
    /// </summary>
    public class UICanvas : UIBehaviour
    {
        [Inject]
        private Dialog.Factory dialogFactory;

        public Rect Rect => RectTransform.rect;

        /// <summary>
        /// Every call creates a new view; worldPositionStays false keeps the prefab's layout
        /// relative to the canvas.
        /// </summary>
        public TDialogView LoadDialog<TDialogView>(GameObject prefab) where TDialogView : UICanvasGroup
        {
            var dialogView = dialogFactory.Create<TDialogView>(prefab);
            if (dialogView != null)
            {
                dialogView.gameObject.SetActive(true);
                dialogView.transform.SetParent(transform, false);
            }
            return dialogView;
        }
    }
}
