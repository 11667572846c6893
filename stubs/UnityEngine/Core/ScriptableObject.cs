// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object outside the scene hierarchy.
// CreateInstance constructs it and calls Awake and OnEnable (found by name); Destroy calls OnDisable and
// OnDestroy. Resources.Load fills one from JSON before those messages run.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + (type != null ? type.FullName : "null") + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            var so = Construct(type);
            GoLive(so);
            return so;
        }

        /// <summary>Constructs without running messages (Resources.Load fills it first).</summary>
        internal static ScriptableObject Construct(Type type)
        {
            try
            {
                return (ScriptableObject)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return (ScriptableObject)RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Registers the instance and calls Awake then OnEnable.</summary>
        internal static void GoLive(ScriptableObject so)
        {
            Engine.RegisterScriptableObject(so);
            Messages.Send(so, "Awake");
            if (so.IsAlive)
            {
                Messages.Send(so, "OnEnable");
            }
        }
    }
}
