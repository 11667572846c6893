/*
 * Base for dialogs kept as ScriptableObject assets. Load has the UICanvas build the view from the
 * prefab, subscribes to its open and close events and resets the four callbacks. Callers then
 * register callbacks through the chained On* methods and call Open. Open runs the subclass Setup,
 * opens the view and raises a per-prefab open counter saved in the player profile. View events go
 * to whatever callbacks are set at that moment, with the dialog itself as the argument.
 */
namespace AlroVia.RoadTrip.Controllers
{
    using System;
    using AlroVia.RoadTrip.Audio;
    using AlroVia.RoadTrip.Player;
    using AlroVia.RoadTrip.UI;
    using UnityEngine;
    using Zenject;

    public abstract class DialogBase<T, TDialogView> : ScriptableObject, IDialog<T> where TDialogView : UICanvasGroup where T : UnityEngine.Object {
        /// <summary>
        /// One callback per stage: registering again replaces the callback rather than adding
        /// another.
        /// </summary>
        private Action<T> onBeforeOpenAction;
        private Action<T> onAfterOpenAction;
        private Action<T> onBeforeCloseAction;
        private Action<T> onAfterCloseAction;

        [Inject] private UICanvas uiCanvas;

        [Inject] protected PlayerSettings playerSettings;
        [Inject] protected PlayerProgress playerProgress;
        [Inject] protected PlayerProfiles playerProfiles;
        [Inject] protected SfxPlayer sfxPlayer;

        [SerializeField] private UICanvasGroup prefab;

        protected TDialogView dialogView;

        protected abstract void Setup();

        public UICanvasGroup GetUICanvasGroup() {
            return prefab;
        }

        public T Load() {
            dialogView = uiCanvas.LoadDialog<TDialogView>(prefab.gameObject);
            if (dialogView != null) {
                dialogView.BeforeOpenEvent += OnBeforeOpenEvent;
                dialogView.AfterOpenEvent += OnAfterOpenEvent;

                dialogView.BeforeCloseEvent += OnBeforeCloseEvent;
                dialogView.AfterCloseEvent += OnAfterCloseEvent;
            }

            // Cleared after subscribing, so callbacks from an earlier use never fire; callbacks
            // must therefore be registered after Load.
            onBeforeOpenAction = null;
            onAfterOpenAction = null;
            
            onBeforeCloseAction = null;
            onAfterCloseAction = null;
            
            // T is the subclass itself, as in DialogConfirmation : DialogBase<DialogConfirmation,
            // ...>, so the cast yields this dialog.
            return this as T;
        }

        void OnAfterCloseEvent(UICanvasGroup uiCanvasGroup) {
            onAfterCloseAction?.Invoke(this as T);
        }
        
        void OnBeforeCloseEvent(UICanvasGroup uiCanvasGroup) {
            onBeforeCloseAction?.Invoke(this as T);
        }
        
        void OnAfterOpenEvent(UICanvasGroup uiCanvasGroup) {
            onAfterOpenAction?.Invoke(this as T);
        }

        void OnBeforeOpenEvent(UICanvasGroup uiCanvasGroup) {
            onBeforeOpenAction?.Invoke(this as T);
        }

        /// <summary>
        /// Setup runs before the view opens, so button bindings and similar state are in place when
        /// it appears.
        /// </summary>
        public void Open(float openDelay = 0f) {
            Setup();
            
            if (dialogView != null) {
                dialogView.Open(openDelay);
            }
            
            // The count is raised and saved on every call, for example from 2 to 3 under the
            // prefab's name.
            SetOpenedCount(GetOpenedCount() + 1);
        }

        protected virtual void Close() {
            if (dialogView != null) {
                dialogView.Close();
            }
        }

        public IDialog<T> OnBeforeOpen(Action<T> onBeforeOpen) {
            onBeforeOpenAction = onBeforeOpen;
            return this;
        }

        public IDialog<T> OnAfterOpen(Action<T> onAfterOpen) {
            onAfterOpenAction = onAfterOpen;
            return this;
        }

        public IDialog<T> OnBeforeClose(Action<T> onBeforeClose) {
            onBeforeCloseAction = onBeforeClose;
            return this;
        }

        public IDialog<T> OnAfterClose(Action<T> onAfterClose) {
            onAfterCloseAction = onAfterClose;
            return this;
        }

        public int GetOpenedCount() {
            // Counts are keyed by prefab name, so two dialogs whose prefabs share a name share one
            // count.
            return playerProgress.GetDialogOpenedCount(prefab.name);
        }

        void SetOpenedCount(int count) {
            playerProgress.SetDialogOpenedCount(prefab.name, count);
            playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());
        }
    }
}
