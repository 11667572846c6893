/*
 * Wraps a System.Threading.Thread that runs the given action, exposing only start, abort, join and
 * a liveness check.
 */
using System.Threading;

namespace AlroVia.GameKit.Misc
{
    public class UnityThread
    {
        private readonly Thread thread;

        public bool IsAlive => thread.IsAlive;

        /// <summary>
        /// The thread is created here but does not run until Start.
        /// </summary>
        public UnityThread(System.Action action)
        {
            thread = new Thread(action.Invoke);
        }

        public void Start()
        {
            thread.Start();
        }

        public void Abort()
        {
            thread.Abort();
        }

        public void Join()
        {
            thread.Join();
        }
    }
}
