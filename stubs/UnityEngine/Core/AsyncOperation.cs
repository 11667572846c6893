// Stand-in for UnityEngine.AsyncOperation (Unity engine): the handle of a scene load or unload. Its
// progress and isDone are advanced by the SceneManager on the player loop; a coroutine yielding it waits
// until isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;

        internal AsyncOperation()
        {
        }

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public int priority { get; set; }

        /// <summary>When false, a scene load stops at progress 0.9 until it is set back to true.</summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Raised when the operation completes (at once for a handler added after completion).</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove
            {
                m_Completed -= value;
            }
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            var handler = m_Completed;
            m_Completed = null;
            if (handler != null)
            {
                try
                {
                    handler(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
