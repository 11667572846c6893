/*
 * A generic dialog badge kept as an asset. Zenject injects the player services, the container and
 * the UI canvas; Load builds the view from the prefab under that canvas, and Open shows it. The
 * view's open and close events are passed on to one stored callback each, with the badge cast to
 * T. IsOpen turns true on Open and false when the view reports it has closed. Load must run before
 * Open, or before any Setup that uses badgeView.
 */
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using AlroVia.RoadTrip.Player;
using AlroVia.RoadTrip.Audio;
using AlroVia.RoadTrip.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace AlroVia.RoadTrip.Controllers
{
    public abstract class BadgeBase<T, TBadgeView> : ScriptableObject where T : Object where TBadgeView : UICanvasGroup
    {
        [UnityEngine.SerializeField]
        private UICanvasGroup prefab;
        protected TBadgeView badgeView;
        [Inject]
        protected PlayerProfiles playerProfiles;
        [Inject]
        protected PlayerProgress playerProgress;
        [Inject]
        protected PlayerSettings playerSettings;
        [Inject]
        protected SfxPlayer sfxPlayer;
        [Inject]
        private DiContainer container;
        [Inject]
        private UI.UICanvas uiCanvas;
        public bool IsOpen { get; private set; }
        private System.Action<T> onAfterCloseAction;
        private System.Action<T> onAfterOpenAction;

        public void OnEnable()
        {
            IsOpen = false;
        }

        public void Load()
        {
            // The container injects into the new view as it creates it. badgeView stays null if
            // the prefab has no TBadgeView, and then no events are hooked.
            badgeView = container.InstantiatePrefabForComponent<TBadgeView>(prefab);

            if (badgeView != null)
            {
                badgeView.gameObject.SetActive(true);
                badgeView.transform.SetParent(uiCanvas.transform, false);
                badgeView.AfterCloseEvent += OnAfterCloseEvent;
                badgeView.AfterOpenEvent += OnAfterOpenEvent;
            }
        }

        /// <summary>
        /// Holds a single callback, so a later call replaces the earlier one.
        /// </summary>
        protected void OnAfterOpen(System.Action<T> onAfterOpen)
        {
            onAfterOpenAction = onAfterOpen;
        }

        public void OnAfterClose(System.Action<T> onAfterClose)
        {
            onAfterCloseAction = onAfterClose;
        }

        public void Open(float delay = 0f)
        {
            badgeView.Open(delay);
            IsOpen = true;
        }

        private void OnAfterOpenEvent(UICanvasGroup uiCanvasGroup)
        {
            // If T is not this type, handlers get null.
            onAfterOpenAction?.Invoke(this as T);
        }

        private void OnAfterCloseEvent(UICanvasGroup uiCanvasGroup)
        {
            IsOpen = false;
            onAfterCloseAction?.Invoke(this as T);
        }

    }
}
