/*
 * Gives UI components a RectTransform property that looks the component up once and caches it,
 * refetching it if the cached one is destroyed.
 */
using UnityEngine;

namespace AlroVia.GameKit.UI
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        private RectTransform rectTransform;

        public RectTransform RectTransform
        {
            get { return rectTransform ? rectTransform : rectTransform = GetComponent<RectTransform>(); }
        }
    }
}
