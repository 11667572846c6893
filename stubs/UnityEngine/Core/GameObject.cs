// Stand-in for UnityEngine.GameObject (Unity engine): a named node holding components, the first of which is
// its Transform (or RectTransform). Real hierarchy, activation (activeSelf / activeInHierarchy with Awake,
// OnEnable, OnDisable and coroutine stop on deactivation), component lookup (incl. in children), scene
// membership and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        /// <summary>The GameObject a component being constructed belongs to (read by Component's constructor).</summary>
        [ThreadStatic]
        internal static GameObject s_Constructing;

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>Scene handle of a root object (0 = no scene: a prefab asset). Children use their root's.</summary>
        internal int m_SceneHandle;
        /// <summary>False while Instantiate builds the clone: no lifecycle messages yet.</summary>
        internal bool m_Live;
        private string m_Tag = "Untagged";

        public GameObject(string name)
            : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            Init(name, SceneManagement.SceneManager.ReceivingSceneHandle, components);
        }

        /// <summary>Bare object for the cloner: no transform, not registered yet.</summary>
        internal GameObject(string name, int sceneHandle, bool bare)
        {
            base.name = name;
            m_SceneHandle = sceneHandle;
        }

        private void Init(string objectName, int sceneHandle, Type[] components)
        {
            base.name = objectName;
            m_SceneHandle = sceneHandle;
            bool rect = false;
            if (components != null)
            {
                foreach (var type in components)
                {
                    if (type != null && typeof(RectTransform).IsAssignableFrom(type))
                    {
                        rect = true;
                    }
                }
            }
            m_Transform = (Transform)CreateComponentInstance(rect ? typeof(RectTransform) : typeof(Transform));
            m_Components.Add(m_Transform);
            Engine.RegisterGameObject(this);
            SceneManagement.SceneManager.AddRoot(this);
            m_Live = !SceneManagement.SceneManager.DeferActivation(this);
            if (components != null)
            {
                foreach (var type in components)
                {
                    if (type != null && !typeof(Transform).IsAssignableFrom(type))
                    {
                        AddComponent(type);
                    }
                }
            }
        }

        /// <summary>Constructs a component of the given type bound to this GameObject (no lifecycle call).</summary>
        internal Component CreateComponentInstance(Type type)
        {
            var previous = s_Constructing;
            s_Constructing = this;
            try
            {
                Component component;
                try
                {
                    component = (Component)Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    component = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                }
                catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
                component.m_GameObject = this;
                return component;
            }
            finally
            {
                s_Constructing = previous;
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted here, and null or empty becomes "Untagged"; Unity throws when
            // the tag is not defined in the project's tag list.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            // This is only a string comparison with no tag check, while Unity treats comparing
            // against a tag that is not defined as an error.
            return m_Tag == tag;
        }

        /// <summary>Scene handle of this object's root (0 for prefab assets).</summary>
        internal int RootSceneHandle
        {
            get
            {
                var root = m_Transform != null ? m_Transform.root.gameObject : this;
                return root.m_SceneHandle;
            }
        }

        // ---- activation --------------------------------------------------------------------------

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        /// <summary>Active itself and all its parents, and part of a loaded scene (prefab assets are not).</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf)
                {
                    return false;
                }
                var parent = m_Transform != null ? m_Transform.parent : null;
                if (parent != null)
                {
                    return parent.gameObject.activeInHierarchy;
                }
                return m_SceneHandle != 0;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Engine.SyncTree(this);
        }

        // ---- components --------------------------------------------------------------------------

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null)
            {
                throw new ArgumentNullException(nameof(componentType));
            }
            if (m_Destroyed)
            {
                throw new InvalidOperationException("The GameObject has been destroyed.");
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == m_Transform.GetType())
                {
                    return null;
                }
                if (componentType == typeof(RectTransform))
                {
                    return ReplaceTransform();
                }
                return null;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("Cannot add component of type " + componentType.FullName + ".");
                return null;
            }
            var component = CreateComponentInstance(componentType);
            m_Components.Add(component);
            Engine.RegisterComponent(component);
            if (m_Live)
            {
                Engine.SyncComponent(component);
            }
            return component;
        }

        /// <summary>AddComponent&lt;RectTransform&gt;(): the RectTransform takes the Transform's place.</summary>
        private RectTransform ReplaceTransform()
        {
            var old = m_Transform;
            var rect = (RectTransform)CreateComponentInstance(typeof(RectTransform));
            rect.TakeOver(old);
            m_Transform = rect;
            m_Components[0] = rect;
            old.m_Destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (var component in m_Components)
            {
                if (component is T found && component.IsAlive)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var component in m_Components)
            {
                if (component is T found && component.IsAlive)
                {
                    results.Add(found);
                }
            }
        }

        /// <summary>Depth first, this object first; inactive objects only when includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Hierarchy(includeInactive))
            {
                var found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (var go in Hierarchy(includeInactive))
            {
                foreach (var component in go.m_Components)
                {
                    if (component is T found && component.IsAlive)
                    {
                        results.Add(found);
                    }
                }
            }
        }

        /// <summary>This object and its descendants, depth first (pre-order).</summary>
        internal List<GameObject> Hierarchy(bool includeInactive)
        {
            var result = new List<GameObject>();
            CollectHierarchy(this, includeInactive, result);
            return result;
        }

        private static void CollectHierarchy(GameObject go, bool includeInactive, List<GameObject> result)
        {
            if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
            {
                return;
            }
            result.Add(go);
            foreach (var child in go.m_Transform.m_Children)
            {
                CollectHierarchy(child.gameObject, includeInactive, result);
            }
        }

        // ---- messages ----------------------------------------------------------------------------

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.LiveGameObjects())
            {
                // This matches the exact name only, whereas Unity's GameObject.Find also reads a
                // name containing '/' as a path through the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
