// Stand-in for UnityEngine.SceneManagement.SceneManager and LoadSceneMode (Unity engine): named scenes with
// their root GameObjects. The game starts with one loaded, active scene "main". LoadSceneAsync completes over
// a few frames (progress rises to 0.9, then the scene is built by
// EngineLoop.SceneBuilders[name] if present, else left empty, and sceneLoaded fires); Single mode unloads the
// other scenes first. UnloadSceneAsync completes over frames, destroys the scene's objects and fires
// sceneUnloaded. SetActiveScene fires activeSceneChanged. New GameObjects go to the active scene (or to the
// scene being built).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        internal const string MainSceneName = "main";
        private const float LoadStep = 0.3f;

        /// <summary>Everything known about a scene, by handle.</summary>
        internal sealed class SceneData
        {
            public int Handle;
            public string Name;
            public string Path;
            public bool IsLoaded;
            public bool IsValid;
            public bool Unloading;
            public readonly List<GameObject> Roots = new List<GameObject>();
        }

        private sealed class Operation
        {
            public AsyncOperation Handle;
            public SceneData Scene;
            public bool Load;
            public LoadSceneMode Mode;
        }

        private static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<Operation> s_Operations = new List<Operation>();
        private static int s_NextHandle;
        private static SceneData s_Active;
        private static SceneData s_Building;
        private static readonly List<GameObject> s_Deferred = new List<GameObject>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
        }

        // ---- queries -----------------------------------------------------------------------------

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active != null ? s_Active.Handle : 0);
        }

        /// <summary>A loaded (or loading) scene by name or path; an invalid Scene when there is none.</summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (var data in s_Loaded)
            {
                if (string.Equals(data.Name, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(data.Path, name, StringComparison.OrdinalIgnoreCase))
                {
                    return new Scene(data.Handle);
                }
            }
            return new Scene(0);
        }

        public static Scene GetSceneByPath(string scenePath)
        {
            foreach (var data in s_Loaded)
            {
                if (string.Equals(data.Path, scenePath, StringComparison.OrdinalIgnoreCase))
                {
                    return new Scene(data.Handle);
                }
            }
            return new Scene(0);
        }

        // ---- active scene ------------------------------------------------------------------------

        public static bool SetActiveScene(Scene scene)
        {
            var data = Get(scene.handle);
            if (data == null || !data.IsValid)
            {
                throw new ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            }
            if (!data.IsLoaded)
            {
                return false;
            }
            if (data == s_Active)
            {
                return true;
            }
            var previous = s_Active;
            s_Active = data;
            RaiseActiveSceneChanged(previous, data);
            return true;
        }

        // ---- load / unload -----------------------------------------------------------------------

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1");
                return null;
            }
            string name = NameFromPath(sceneName);
            // Any non-empty name gets a scene here, left empty when no builder is registered for
            // it; Unity instead logs an error and returns null for a scene that is not in the
            // build settings.
            var data = NewScene(name);
            s_Loaded.Add(data);
            var operation = new Operation { Handle = new AsyncOperation(), Scene = data, Load = true, Mode = mode };
            s_Operations.Add(operation);
            return operation.Handle;
        }

        /// <summary>Unloads a loaded scene by name or path; null when there is no such scene or it is the last one.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var data = Get(scene.handle);
            if (data == null || !data.IsValid || !data.IsLoaded || data.Unloading)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            int others = 0;
            foreach (var loaded in s_Loaded)
            {
                if (loaded != data && loaded.IsLoaded && !loaded.Unloading)
                {
                    others++;
                }
            }
            if (others == 0)
            {
                Debug.LogWarning("Unloading the last loaded scene " + data.Path + "(" + data.Name + "), is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene.");
                return null;
            }
            data.Unloading = true;
            var operation = new Operation { Handle = new AsyncOperation(), Scene = data, Load = false };
            s_Operations.Add(operation);
            return operation.Handle;
        }

        /// <summary>One frame of the pending operations, one at a time in order, as Unity queues them.</summary>
        internal static void AdvanceOperations()
        {
            if (s_Operations.Count == 0)
            {
                return;
            }
            var operation = s_Operations[0];
            var handle = operation.Handle;
            if (operation.Load)
            {
                if (handle.progress < 0.9f - 1e-4f)
                {
                    handle.progress = Math.Min(0.9f, handle.progress + LoadStep);
                    return;
                }
                s_Operations.RemoveAt(0);
                CompleteLoad(operation);
            }
            else
            {
                if (handle.progress < 0.5f)
                {
                    handle.progress = 0.5f;
                    return;
                }
                s_Operations.RemoveAt(0);
                CompleteUnload(operation);
            }
        }

        private static void CompleteLoad(Operation operation)
        {
            var data = operation.Scene;
            var previousActive = s_Active;
            if (operation.Mode == LoadSceneMode.Single)
            {
                foreach (var other in s_Loaded.ToArray())
                {
                    if (other != data && other.IsLoaded)
                    {
                        UnloadNow(other);
                    }
                }
            }

            // Build the scene's content while it receives the new objects. As with objects read from a
            // scene file, their Awake / OnEnable come once the whole scene is there.
            var previousBuilding = s_Building;
            s_Building = data;
            try
            {
                if (EngineLoop.SceneBuilders.TryGetValue(data.Name, out var builder) && builder != null)
                {
                    builder();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = previousBuilding;
            }
            if (s_Building == null)
            {
                ActivateDeferred();
            }
            data.IsLoaded = true;

            if (operation.Mode == LoadSceneMode.Single || s_Active == null || !s_Active.IsLoaded)
            {
                var previous = s_Active ?? previousActive;
                s_Active = data;
                RaiseActiveSceneChanged(previous, data);
            }
            operation.Handle.Complete();
            RaiseSceneLoaded(data, operation.Mode);
        }

        private static void CompleteUnload(Operation operation)
        {
            UnloadNow(operation.Scene);
            operation.Handle.Complete();
        }

        /// <summary>Destroys the scene's objects, marks it unloaded and fires sceneUnloaded.</summary>
        private static void UnloadNow(SceneData data)
        {
            foreach (var root in data.Roots.ToArray())
            {
                if (root.IsAlive)
                {
                    Engine.DestroyNow(root);
                }
            }
            data.Roots.Clear();
            data.IsLoaded = false;
            data.IsValid = false;
            data.Unloading = false;
            s_Loaded.Remove(data);
            // Cancel a pending unload of the same scene.
            s_Operations.RemoveAll(o => !o.Load && o.Scene == data);
            if (s_Active == data)
            {
                SceneData next = null;
                foreach (var loaded in s_Loaded)
                {
                    if (loaded.IsLoaded)
                    {
                        next = loaded;
                        break;
                    }
                }
                s_Active = next;
                if (next != null)
                {
                    RaiseActiveSceneChanged(data, next);
                }
            }
            RaiseSceneUnloaded(data);
        }

        // ---- objects created while a scene is built -----------------------------------------------

        /// <summary>
        /// While a scene builder runs, new objects wait for their Awake / OnEnable until it is done:
        /// returns true (and keeps the object) then.
        /// </summary>
        internal static bool DeferActivation(GameObject go)
        {
            if (s_Building == null)
            {
                return false;
            }
            s_Deferred.Add(go);
            return true;
        }

        private static void ActivateDeferred()
        {
            var deferred = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (var go in deferred)
            {
                if (!go.IsAlive)
                {
                    continue;
                }
                foreach (var each in go.Hierarchy(true))
                {
                    each.m_Live = true;
                }
            }
            foreach (var go in deferred)
            {
                if (go.IsAlive)
                {
                    Engine.SyncTree(go);
                }
            }
        }

        // ---- roots -------------------------------------------------------------------------------

        /// <summary>The scene that receives new GameObjects: the one being built, else the active scene.</summary>
        internal static int ReceivingSceneHandle
        {
            get
            {
                if (s_Building != null)
                {
                    return s_Building.Handle;
                }
                return s_Active != null ? s_Active.Handle : 0;
            }
        }

        private static readonly List<GameObject> s_AssetRoots = new List<GameObject>();

        private static List<GameObject> RootsOf(GameObject go)
        {
            var data = Get(go.m_SceneHandle);
            return data != null ? data.Roots : s_AssetRoots;
        }

        internal static void AddRoot(GameObject go)
        {
            var roots = RootsOf(go);
            if (!roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            RootsOf(go).Remove(go);
        }

        internal static int RootIndexOf(GameObject go)
        {
            return RootsOf(go).IndexOf(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            var roots = RootsOf(go);
            roots.Remove(go);
            if (index < 0)
            {
                index = 0;
            }
            if (index > roots.Count)
            {
                index = roots.Count;
            }
            roots.Insert(index, go);
        }

        internal static SceneData Get(int handle)
        {
            if (handle == 0)
            {
                return null;
            }
            s_Scenes.TryGetValue(handle, out var data);
            return data;
        }

        // ---- state -------------------------------------------------------------------------------

        private static SceneData NewScene(string name)
        {
            var data = new SceneData
            {
                Handle = ++s_NextHandle,
                Name = name,
                Path = "Assets/Scenes/" + name + ".unity",
                IsValid = true
            };
            s_Scenes[data.Handle] = data;
            return data;
        }

        private static string NameFromPath(string sceneName)
        {
            string name = sceneName.Replace('\\', '/');
            int slash = name.LastIndexOf('/');
            if (slash >= 0)
            {
                name = name.Substring(slash + 1);
            }
            if (name.EndsWith(".unity", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - ".unity".Length);
            }
            return name;
        }

        /// <summary>Back to one loaded, active scene "main"; clears operations and event handlers.</summary>
        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Loaded.Clear();
            s_Operations.Clear();
            s_AssetRoots.Clear();
            s_Building = null;
            s_Deferred.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            var main = NewScene(MainSceneName);
            main.IsLoaded = true;
            s_Loaded.Add(main);
            s_Active = main;
        }

        private static void RaiseSceneLoaded(SceneData data, LoadSceneMode mode)
        {
            var handler = sceneLoaded;
            if (handler == null)
            {
                return;
            }
            var scene = new Scene(data.Handle);
            foreach (Action<Scene, LoadSceneMode> each in handler.GetInvocationList())
            {
                try
                {
                    each(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void RaiseSceneUnloaded(SceneData data)
        {
            var handler = sceneUnloaded;
            if (handler == null)
            {
                return;
            }
            var scene = new Scene(data.Handle);
            foreach (Action<Scene> each in handler.GetInvocationList())
            {
                try
                {
                    each(scene);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void RaiseActiveSceneChanged(SceneData previous, SceneData next)
        {
            var handler = activeSceneChanged;
            if (handler == null)
            {
                return;
            }
            var from = new Scene(previous != null ? previous.Handle : 0);
            var to = new Scene(next != null ? next.Handle : 0);
            foreach (Action<Scene, Scene> each in handler.GetInvocationList())
            {
                try
                {
                    each(from, to);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
