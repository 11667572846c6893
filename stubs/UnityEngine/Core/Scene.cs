// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle to a scene known to the
// SceneManager stand-in: name, path "Assets/Scenes/<name>.unity" and whether it is loaded.

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        private SceneManager.SceneData Data
        {
            get { return SceneManager.Get(m_Handle); }
        }

        public string name
        {
            get { return Data != null ? Data.Name : null; }
        }

        public string path
        {
            get { return Data != null ? Data.Path : null; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.IsValid && Data.IsLoaded; }
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && scene.m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }

        public override string ToString()
        {
            return name ?? string.Empty;
        }
    }
}
