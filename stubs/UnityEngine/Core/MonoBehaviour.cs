// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of scripts. Its Unity messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by name and
// called by the engine (EngineLoop); coroutines run on the player loop.
using System.Collections;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        /// <summary>Starts a coroutine: runs its first step now, the rest on the player loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new System.NullReferenceException("routine is null");
            }
            if (!IsAlive)
            {
                return null;
            }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }
    }
}
