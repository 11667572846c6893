// Engine-internal: Object.Instantiate. Clones a GameObject hierarchy with all its components, or a
// ScriptableObject. Each clone is constructed (field initializers run), then every instance field of the
// original (public, private, inherited) is copied onto it, like MemberwiseClone, with these adjustments:
// references to GameObjects/Components inside the cloned hierarchy are remapped to their clones (also inside
// arrays, List<T> and [Serializable] classes, which are copied by value as Unity's serializer does);
// delegates are not copied (runtime listeners stay with the original); and other reference objects that the
// constructor already created fresh (a Dictionary, a HashSet…) stay fresh instead of being shared.
// The clone is named "<name>(Clone)", placed as asked, and gets Awake/OnEnable if active in the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool setParent, bool worldPositionStays,
            Vector3 position, Quaternion rotation, bool setPose)
        {
            if (ReferenceEquals(original, null) || !original.IsAlive)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (setParent && !ReferenceEquals(parent, null) && !parent.IsAlive)
            {
                parent = null;
            }

            GameObject sourceGo = original as GameObject;
            var sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceGo = sourceComponent.gameObject;
            }
            if (sourceGo == null)
            {
                return CloneObject(original);
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var sourceTransform = sourceGo.transform;
            var worldPosition = sourceTransform.position;
            var worldRotation = sourceTransform.rotation;
            var worldScale = sourceTransform.lossyScale;

            int sceneHandle = setParent && parent != null
                ? parent.gameObject.RootSceneHandle
                : SceneManagement.SceneManager.ReceivingSceneHandle;
            var cloneRoot = BuildHierarchy(sourceGo, null, sceneHandle, map, pairs);
            cloneRoot.name = sourceGo.name + "(Clone)";

            // Copy fields now that every clone exists, so references can be remapped.
            foreach (var pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }

            // Place the clone.
            var cloneTransform = cloneRoot.transform;
            if (setParent && parent != null)
            {
                cloneTransform.m_Parent = parent;
                parent.m_Children.Add(cloneTransform);
            }
            else
            {
                SceneManagement.SceneManager.AddRoot(cloneRoot);
            }
            if (setPose)
            {
                cloneTransform.position = position;
                cloneTransform.rotation = rotation;
            }
            else if (worldPositionStays)
            {
                cloneTransform.position = worldPosition;
                cloneTransform.rotation = worldRotation;
                var parentScale = cloneTransform.m_Parent != null ? cloneTransform.m_Parent.lossyScale : new Vector3(1f, 1f, 1f);
                cloneTransform.m_LocalScale = TransformMath.InverseScale(worldScale, parentScale);
            }

            // Go live: run Awake / OnEnable where active (after the scene builder when one is running).
            if (!SceneManagement.SceneManager.DeferActivation(cloneRoot))
            {
                foreach (var go in cloneRoot.Hierarchy(true))
                {
                    go.m_Live = true;
                }
                Engine.SyncTree(cloneRoot);
            }

            if (sourceComponent != null)
            {
                return map.TryGetValue(sourceComponent, out var clonedComponent) ? (Object)clonedComponent : null;
            }
            return cloneRoot;
        }

        private static GameObject BuildHierarchy(GameObject source, Transform parent, int sceneHandle,
            Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name, sceneHandle, true);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            map[source] = go;

            var transform = (Transform)go.CreateComponentInstance(source.transform.GetType());
            transform.CopyLocalValuesFrom(source.transform);
            go.m_Transform = transform;
            go.m_Components.Add(transform);
            map[source.transform] = transform;
            if (parent != null)
            {
                transform.m_Parent = parent;
                parent.m_Children.Add(transform);
            }
            Engine.RegisterGameObject(go);

            foreach (var component in source.m_Components.ToArray())
            {
                if (component is Transform || !component.IsAlive)
                {
                    continue;
                }
                var clone = go.CreateComponentInstance(component.GetType());
                go.m_Components.Add(clone);
                map[component] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(component, clone));
                Engine.RegisterComponent(clone);
            }

            foreach (var child in source.transform.m_Children.ToArray())
            {
                if (child.IsAlive && child.gameObject.IsAlive)
                {
                    BuildHierarchy(child.gameObject, transform, sceneHandle, map, pairs);
                }
            }
            return go;
        }

        /// <summary>Clones a non-GameObject object (ScriptableObject, TextAsset…).</summary>
        private static Object CloneObject(Object original)
        {
            var type = original.GetType();
            var so = original as ScriptableObject;
            Object clone = so != null ? ScriptableObject.Construct(type) : Construct(type);
            CopyFields(original, clone, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            clone.name = original.name + "(Clone)";
            if (so != null)
            {
                ScriptableObject.GoLive((ScriptableObject)clone);
            }
            return clone;
        }

        private static Object Construct(Type type)
        {
            try
            {
                return (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return (Object)RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        /// <summary>Types whose fields are the engine's own bookkeeping (copied explicitly, not by reflection).</summary>
        private static bool IsEngineBase(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour) || type == typeof(Transform) || type == typeof(RectTransform)
                || type == typeof(ScriptableObject) || type == typeof(GameObject) || type == typeof(object);
        }

        private static void CopyFields(Object source, Object target, Dictionary<object, object> map)
        {
            if (source is Behaviour sourceBehaviour && target is Behaviour targetBehaviour)
            {
                targetBehaviour.m_Enabled = sourceBehaviour.m_Enabled;
            }
            for (var type = source.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
            {
                // Every non-constant instance field is copied, including private fields without
                // SerializeField and NonSerialized fields, unlike Unity, whose Instantiate copies
                // only serialized fields and leaves the rest at their initial values. A field of a
                // type Unity does not serialize (a Dictionary, a class without [Serializable]) is
                // handled differently too: when the constructor left it null, the clone shares the
                // original's object, whereas Unity leaves it null.
                foreach (var field in type.GetFields(FieldFlags))
                {
                    if (field.IsLiteral)
                    {
                        continue;
                    }
                    var fresh = field.GetValue(target);
                    var value = field.GetValue(source);
                    field.SetValue(target, CopyValue(value, fresh, map));
                }
            }
        }

        private static bool IsSystemType(Type type)
        {
            var ns = type.Namespace ?? string.Empty;
            return type.Assembly == typeof(object).Assembly || ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal)
                || ns.StartsWith("Microsoft.", StringComparison.Ordinal) || ns.StartsWith("Newtonsoft.", StringComparison.Ordinal);
        }

        /// <summary>Copied by value like Unity's serializer: [Serializable] classes and structs of the game / stand-ins.</summary>
        private static bool IsSerializableClass(Type type)
        {
            return !type.IsValueType && !type.IsAbstract && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type)
                && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                && !IsSystemType(type);
        }

        /// <summary>Whether a value of this type is cloned element by element (arrays, List&lt;T&gt; of these).</summary>
        private static bool IsCopyableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                return true;
            }
            if (type.IsValueType)
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsCopyableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsCopyableType(type.GetGenericArguments()[0]);
            }
            return IsSerializableClass(type);
        }

        private static object CopyValue(object value, object fresh, Dictionary<object, object> map)
        {
            // A null reference stays null here, even in a field whose type is a [Serializable]
            // class; Unity's serializer would instead give the clone a new instance holding
            // default values.
            if (value == null)
            {
                return null;
            }
            var type = value.GetType();
            if (value is Delegate)
            {
                return fresh;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (value is Object unityObject)
            {
                return map.TryGetValue(unityObject, out var mapped) ? mapped : value;
            }
            if (type.IsValueType)
            {
                return CopyStruct(value, type, map);
            }
            if (map.TryGetValue(value, out var already))
            {
                return already;
            }
            if (type.IsArray && IsCopyableType(type))
            {
                var array = (Array)value;
                var elementType = type.GetElementType();
                var copy = Array.CreateInstance(elementType, array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), null, map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && IsCopyableType(type))
            {
                var list = (IList)value;
                var copy = (IList)Activator.CreateInstance(type, list.Count);
                map[value] = copy;
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, null, map));
                }
                return copy;
            }
            if (IsSerializableClass(type))
            {
                object copy;
                try
                {
                    copy = Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    copy = RuntimeHelpers.GetUninitializedObject(type);
                }
                // Registering the copy in the map before its fields are copied makes every later
                // reference to the same object reuse this one copy. Shared references and cycles
                // therefore survive the clone, unlike Unity's serializer, which stores
                // [Serializable] class fields inline and gives each reference its own separate
                // copy.
                map[value] = copy;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var field in t.GetFields(FieldFlags))
                    {
                        if (field.IsLiteral)
                        {
                            continue;
                        }
                        var freshField = field.GetValue(copy);
                        field.SetValue(copy, CopyValue(field.GetValue(value), freshField, map));
                    }
                }
                return copy;
            }
            // Any other reference: a fresh one from the constructor if there is one, else shared.
            return fresh ?? value;
        }

        /// <summary>Copies a struct, remapping references inside game / stand-in structs.</summary>
        private static object CopyStruct(object value, Type type, Dictionary<object, object> map)
        {
            if (IsSystemType(type))
            {
                return value;
            }
            var fields = type.GetFields(FieldFlags);
            bool hasReferences = false;
            foreach (var field in fields)
            {
                if (!field.FieldType.IsPrimitive && !field.FieldType.IsEnum && field.FieldType != typeof(string))
                {
                    hasReferences = true;
                    break;
                }
            }
            if (!hasReferences)
            {
                return value;
            }
            object boxed = value;
            foreach (var field in fields)
            {
                if (field.IsLiteral || field.IsInitOnly)
                {
                    continue;
                }
                var fieldValue = field.GetValue(boxed);
                if (fieldValue != null && !fieldValue.GetType().IsPrimitive)
                {
                    field.SetValue(boxed, CopyValue(fieldValue, null, map));
                }
            }
            return boxed;
        }
    }
}
