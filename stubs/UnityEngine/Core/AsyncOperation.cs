// Stand-in for UnityEngine.AsyncOperation (Unity engine): the handle of a scene load or unload. Its
// progress and isDone are advanced by the SceneManager on the player loop.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation()
        {
        }

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }
}
