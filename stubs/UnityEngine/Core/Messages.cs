// Engine-internal: finds Unity messages (Awake, Start, Update…, or OnTriggerEnter2D with its
// argument) by name and parameter count on an object's runtime type and its bases, with any access modifier, like
// Unity, and calls them. An exception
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

        private static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> s_Cache =
            new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        /// <summary>The message method with that many parameters, or null.</summary>
        private static MethodInfo Find(Type type, string name, int count)
        {
            return s_Cache.GetOrAdd((type, name, count), key => Lookup(key.Item1, key.Item2, key.Item3));
        }

        private static MethodInfo Lookup(Type type, string name, int count)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(Flags))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    if (method.GetParameters().Length == count)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls a message with the given arguments; a returned IEnumerator (e.g. Start as a coroutine) is started.</summary>
        internal static void Send(Object target, string name, params object[] args)
        {
            var method = Find(target.GetType(), name, args.Length);
            if (method == null)
            {
                return;
            }
            object result = Call(method, target, args);
            if (result is IEnumerator routine && target is MonoBehaviour behaviour && behaviour.IsAlive)
            {
                behaviour.StartCoroutine(routine);
            }
        }

        private static object Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
