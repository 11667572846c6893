// Engine-internal state of the Unity stand-in: the live GameObjects, components and ScriptableObjects,
// activation (Awake / OnEnable / OnDisable as objects become active or inactive), destruction (deferred to
// the end of the frame or immediate, with OnDisable and OnDestroy), and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Engine
    {
        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        private static readonly List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();
        private static int s_DeadCount;

        private struct PendingDestroy
        {
            public Object Target;
            public double Time;
        }

        // ---- registries --------------------------------------------------------------------------

        internal static void RegisterGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void RegisterComponent(Component component)
        {
            s_Components.Add(component);
        }

        internal static void RegisterScriptableObject(ScriptableObject so)
        {
            s_ScriptableObjects.Add(so);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (var go in s_GameObjects.ToArray())
            {
                if (go.IsAlive)
                {
                    yield return go;
                }
            }
        }

        /// <summary>Snapshot of the live components with lifecycle, in creation order.</summary>
        internal static Component[] ComponentsSnapshot()
        {
            Compact();
            return s_Components.ToArray();
        }

        private static void Compact()
        {
            if (s_DeadCount < 64)
            {
                return;
            }
            s_DeadCount = 0;
            s_Components.RemoveAll(c => !c.IsAlive);
            s_GameObjects.RemoveAll(g => !g.IsAlive);
            s_ScriptableObjects.RemoveAll(s => !s.IsAlive);
        }

        /// <summary>Objects of a type in the loaded scenes (active ones unless includeInactive), and ScriptableObjects.</summary>
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (var so in s_ScriptableObjects.ToArray())
                {
                    if (so.IsAlive && type.IsInstanceOfType(so))
                    {
                        yield return so;
                    }
                }
            }
            foreach (var go in s_GameObjects.ToArray())
            {
                if (!go.IsAlive || go.RootSceneHandle == 0)
                {
                    continue;
                }
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (var component in go.m_Components.ToArray())
                {
                    if (component.IsAlive && type.IsInstanceOfType(component))
                    {
                        if (!includeInactive && component is Behaviour behaviour && !behaviour.enabled)
                        {
                            continue;
                        }
                        yield return component;
                    }
                }
            }
        }

        // ---- activation --------------------------------------------------------------------------

        /// <summary>Brings every component of a GameObject and its descendants in line with their activity.</summary>
        internal static void SyncTree(GameObject root)
        {
            if (!root.m_Live)
            {
                return;
            }
            foreach (var go in root.Hierarchy(true))
            {
                if (!go.IsAlive || !go.m_Live)
                {
                    continue;
                }
                foreach (var component in go.m_Components.ToArray())
                {
                    SyncComponent(component);
                }
            }
        }

        /// <summary>
        /// Awake the first time the GameObject is active in the hierarchy; OnEnable / OnDisable as
        /// (active and enabled) changes; coroutines stop when the GameObject becomes inactive.
        /// </summary>
        internal static void SyncComponent(Component component)
        {
            if (!component.IsAlive || component is Transform)
            {
                return;
            }
            var go = component.m_GameObject;
            if (go == null || !go.m_Live)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            if (active && !component.m_Awoken)
            {
                component.m_Awoken = true;
                Messages.Send(component, "Awake");
                if (!component.IsAlive)
                {
                    return;
                }
                active = go.activeInHierarchy;
            }
            bool shouldBeEnabled = active && component.m_Awoken && component.IsEnabledFlag;
            if (shouldBeEnabled && !component.m_OnEnableCalled)
            {
                component.m_OnEnableCalled = true;
                Messages.Send(component, "OnEnable");
            }
            else if (!shouldBeEnabled && component.m_OnEnableCalled)
            {
                component.m_OnEnableCalled = false;
                Messages.Send(component, "OnDisable");
            }
            if (!go.activeInHierarchy && component is MonoBehaviour behaviour)
            {
                Coroutines.StopAll(behaviour);
            }
        }

        // ---- destruction -------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (!target.IsAlive)
            {
                return;
            }
            s_PendingDestroys.Add(new PendingDestroy { Target = target, Time = Time.s_Time + Math.Max(0f, delay) });
        }

        /// <summary>Carries out the Destroy() calls whose time has come (end of frame).</summary>
        internal static void ProcessPendingDestroys()
        {
            if (s_PendingDestroys.Count == 0)
            {
                return;
            }
            var due = new List<Object>();
            for (int i = 0; i < s_PendingDestroys.Count; i++)
            {
                var pending = s_PendingDestroys[i];
                if (pending.Time <= Time.s_Time + 1e-6)
                {
                    due.Add(pending.Target);
                    s_PendingDestroys.RemoveAt(i);
                    i--;
                }
            }
            foreach (var target in due)
            {
                DestroyNow(target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!target.IsAlive)
            {
                return;
            }
            switch (target)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                // Destroying a Transform is silently ignored in this stub. Unity refuses it and
                // logs an error telling the caller to destroy the GameObject instead.
                case Transform transform:
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                case ScriptableObject so:
                    DestroyScriptableObject(so);
                    break;
                default:
                    target.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            var all = go.Hierarchy(true);
            // OnDisable for everything that was enabled, then OnDestroy for everything that was awake.
            foreach (var each in all)
            {
                foreach (var component in each.m_Components.ToArray())
                {
                    if (component.IsAlive && component.m_OnEnableCalled)
                    {
                        component.m_OnEnableCalled = false;
                        Messages.Send(component, "OnDisable");
                    }
                    if (component is MonoBehaviour behaviour)
                    {
                        Coroutines.StopAll(behaviour);
                    }
                }
            }
            foreach (var each in all)
            {
                foreach (var component in each.m_Components.ToArray())
                {
                    if (component.IsAlive && component.m_Awoken)
                    {
                        Messages.Send(component, "OnDestroy");
                    }
                }
            }
            // Detach from the parent (or the scene's roots) and mark everything destroyed.
            var transform = go.transform;
            if (transform.m_Parent != null)
            {
                transform.m_Parent.m_Children.Remove(transform);
                transform.m_Parent = null;
            }
            else
            {
                SceneManagement.SceneManager.RemoveRoot(go);
            }
            foreach (var each in all)
            {
                foreach (var component in each.m_Components)
                {
                    if (!component.m_Destroyed)
                    {
                        component.m_Destroyed = true;
                        s_DeadCount++;
                    }
                }
                each.m_Destroyed = true;
                s_DeadCount++;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component.m_OnEnableCalled)
            {
                component.m_OnEnableCalled = false;
                Messages.Send(component, "OnDisable");
            }
            if (component is MonoBehaviour behaviour)
            {
                Coroutines.StopAll(behaviour);
            }
            if (component.m_Awoken)
            {
                Messages.Send(component, "OnDestroy");
            }
            component.m_Destroyed = true;
            s_DeadCount++;
            component.m_GameObject?.m_Components.Remove(component);
        }

        private static void DestroyScriptableObject(ScriptableObject so)
        {
            Messages.Send(so, "OnDisable");
            Messages.Send(so, "OnDestroy");
            so.m_Destroyed = true;
            s_DeadCount++;
        }

        // ---- reset -------------------------------------------------------------------------------

        /// <summary>Destroys every object (scene objects, prefab assets, ScriptableObjects) and clears the registries.</summary>
        internal static void DestroyAll()
        {
            foreach (var go in s_GameObjects.ToArray())
            {
                if (go.IsAlive && go.transform != null && go.transform.m_Parent == null)
                {
                    try
                    {
                        DestroyGameObject(go);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            foreach (var so in s_ScriptableObjects.ToArray())
            {
                if (so.IsAlive)
                {
                    DestroyScriptableObject(so);
                }
            }
            s_GameObjects.Clear();
            s_Components.Clear();
            s_ScriptableObjects.Clear();
            s_PendingDestroys.Clear();
            s_DeadCount = 0;
        }
    }
}
