// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle to a scene known to the
// SceneManager stand-in: name, path "Assets/Scenes/<name>.unity", build index, whether it is loaded and
// valid, and its root GameObjects.
using System.Collections.Generic;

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

        public int buildIndex
        {
            get { return Data != null && Data.IsValid ? Data.BuildIndex : -1; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.IsValid && Data.IsLoaded; }
        }

        public bool isDirty
        {
            get { return false; }
        }

        public int rootCount
        {
            get { return Data != null && Data.IsValid ? Data.Roots.Count : 0; }
        }

        public bool IsValid()
        {
            return Data != null && Data.IsValid;
        }

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            GetRootGameObjects(list);
            return list.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            var data = Data;
            if (data == null || !data.IsValid)
            {
                return;
            }
            foreach (var go in data.Roots)
            {
                if (go.IsAlive)
                {
                    rootGameObjects.Add(go);
                }
            }
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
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
