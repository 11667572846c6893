// Engine-internal: finds parameterless Unity messages (Awake, Start, Update, OnApplicationQuit…) by name on an
// object's runtime type and its bases, with any access modifier, like Unity, and calls them. An exception
// thrown by a message is logged (Debug.LogException) and the engine goes on, as Unity does.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly ConcurrentDictionary<(Type, string), MethodInfo> s_Cache =
            new ConcurrentDictionary<(Type, string), MethodInfo>();

        /// <summary>The message method with no parameters, or null.</summary>
        private static MethodInfo Find(Type type, string name)
        {
            return s_Cache.GetOrAdd((type, name), key => Lookup(key.Item1, key.Item2));
        }

        private static MethodInfo Lookup(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(Flags))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    if (method.GetParameters().Length == 0)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls a parameterless message; a returned IEnumerator (e.g. Start as a coroutine) is started.</summary>
        internal static void Send(Object target, string name)
        {
            var method = Find(target.GetType(), name);
            if (method == null)
            {
                return;
            }
            object result = Call(method, target);
            if (result is IEnumerator routine && target is MonoBehaviour behaviour && behaviour.IsAlive)
            {
                behaviour.StartCoroutine(routine);
            }
        }

        private static object Call(MethodInfo method, object target)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
