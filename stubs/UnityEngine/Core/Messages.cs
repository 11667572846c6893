// Engine-internal: finds Unity messages (Awake, Start, Update, OnApplicationFocus(bool)…) by name on an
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

        private static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> s_Cache =
            new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        /// <summary>The message method with no parameters (argCount 0) or one parameter (argCount 1), or null.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            return s_Cache.GetOrAdd((type, name, argCount), key => Lookup(key.Item1, key.Item2, key.Item3));
        }

        private static MethodInfo Lookup(Type type, string name, int argCount)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(Flags))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    if (method.GetParameters().Length == argCount)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        internal static bool Has(Object target, string name)
        {
            return Find(target.GetType(), name, 0) != null;
        }

        /// <summary>Calls a parameterless message; a returned IEnumerator (e.g. Start as a coroutine) is started.</summary>
        internal static void Send(Object target, string name)
        {
            var method = Find(target.GetType(), name, 0);
            if (method == null)
            {
                return;
            }
            object result = Call(method, target, null);
            if (result is IEnumerator routine && target is MonoBehaviour behaviour && behaviour.IsAlive)
            {
                behaviour.StartCoroutine(routine);
            }
        }

        /// <summary>Calls a one-parameter message (e.g. OnApplicationFocus(bool)), or the parameterless form.</summary>
        internal static void Send(Object target, string name, object argument)
        {
            var method = Find(target.GetType(), name, 1);
            if (method != null)
            {
                Call(method, target, new[] { argument });
                return;
            }
            Send(target, name);
        }

        /// <summary>SendMessage / Invoke by name: one argument if given and accepted, else none. Returns the result.</summary>
        internal static object InvokeWithOptionalArg(Object target, string name, object argument)
        {
            MethodInfo method = null;
            object[] args = null;
            if (argument != null)
            {
                method = Find(target.GetType(), name, 1);
                args = new[] { argument };
            }
            if (method == null)
            {
                method = Find(target.GetType(), name, 0);
                args = null;
            }
            if (method == null)
            {
                return null;
            }
            return Call(method, target, args);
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
