using System;

namespace AlroVia.RoadTrip.Controllers {

    /// <summary>
    /// A loaded dialog whose callbacks can be chained before it opens; T is the concrete dialog
    /// handed to the callbacks.
    /// </summary>
    public interface IDialog<T> {
        IDialog<T> OnBeforeOpen(Action<T> onBeforeOpen);

        IDialog<T> OnBeforeClose(Action<T> onBeforeClose);

        IDialog<T> OnAfterClose(Action<T> onAfterClose);

        void Open(float openDelay = 0f);
    }
}
