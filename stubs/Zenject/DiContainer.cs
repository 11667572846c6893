// Stand-in for Zenject.DiContainer (Zenject / Extenject): a small working dependency-injection
// container. Bindings by exact contract type (Bind<T>, BindInstance), single or per-resolve
// instances, constructor injection for plain classes, [Inject]/[InjectOptional] field and property
// injection (private members and base classes included), an inject queue flushed by ResolveRoots,
// and prefab instantiation with injection before Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class DiContainer
    {
        private const BindingFlags DeclaredInstanceMembers =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Reflection metadata only (which members of a type take injection); no container state.
        private static readonly Dictionary<Type, InjectMember[]> injectMembersByType = new Dictionary<Type, InjectMember[]>();

        private readonly Dictionary<Type, List<Binding>> bindings = new Dictionary<Type, List<Binding>>();
        private readonly List<object> injectQueue = new List<object>();
        private readonly HashSet<object> awaitingInjection = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private bool rootsResolved;

        /// <summary>
        /// A new empty container. It binds itself, so [Inject] DiContainer members (installers,
        /// controllers, factories) receive it.
        /// </summary>
        public DiContainer()
        {
            BindInstance(this);
        }

        /// <summary>
        /// Binds the contract type TContract. By default each resolve constructs a new TContract
        /// (constructor injected, then field injected); AsSingle makes it one shared instance, and
        /// FromNewScriptableObjectResource changes how it is made.
        /// </summary>
        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            Type type = typeof(TContract);
            var binding = new Binding(type);
            binding.Create = container => container.CreateWithConstructor(type);
            binding.Description = $"a new {type.Name}";
            AddBinding(binding);
            return new ConcreteIdBinderGeneric<TContract>(binding);
        }

        /// <summary>
        /// Binds the given instance under its static type TContract (null binds null). The
        /// instance is not injected by this; queue it with QueueForInject for that.
        /// </summary>
        public IdScopeConcreteIdArgConditionCopyNonLazyBinder BindInstance<TContract>(TContract instance)
        {
            var binding = new Binding(typeof(TContract));
            binding.HasInstance = true;
            binding.Instance = instance;
            binding.IsSingle = true;
            binding.Description = "an instance";
            AddBinding(binding);
            return new IdScopeConcreteIdArgConditionCopyNonLazyBinder(binding);
        }

        /// <summary>
        /// Queues the object to be injected by ResolveRoots, or earlier when it is first resolved
        /// through a binding. After ResolveRoots has run, the object is injected at once.
        /// </summary>
        public void QueueForInject(object instance)
        {
            if (instance == null)
            {
                throw new ZenjectException("QueueForInject was given null.");
            }

            if (rootsResolved)
            {
                Inject(instance);
                return;
            }

            if (awaitingInjection.Add(instance))
            {
                injectQueue.Add(instance);
            }
        }

        /// <summary>
        /// Finishes installing: injects every instance queued with QueueForInject, in the order
        /// queued. The host calls this once, after all installers' InstallBindings have run.
        /// </summary>
        public void ResolveRoots()
        {
            FlushInjectQueue();
            rootsResolved = true;
        }

        /// <summary>
        /// Fills the object's [Inject] and [InjectOptional] fields and properties, of any access,
        /// declared on its type and all its base classes (base classes first). A required member
        /// with no binding throws ZenjectException; an optional one keeps its value.
        /// </summary>
        public void Inject(object injectable)
        {
            if (injectable == null)
            {
                throw new ZenjectException("Inject was given null.");
            }

            // Injected now, so a later flush or resolve does not inject it again.
            awaitingInjection.Remove(injectable);

            Type objectType = injectable.GetType();
            foreach (InjectMember member in GetInjectMembers(objectType))
            {
                object value;
                if (!TryResolveFor(member.MemberType, member.Optional, out value, () =>
                    $"{member.Kind} '{member.Name}' of '{objectType.FullName}'"))
                {
                    // Optional and not bound: the member keeps its value.
                    continue;
                }

                if (member.Optional && value == null)
                {
                    continue;
                }

                member.SetValue(injectable, value);
            }
        }

        /// <summary>
        /// The instance bound for TContract (made now for a Bind that has none yet). Throws
        /// ZenjectException when nothing, or more than one thing, is bound for it.
        /// </summary>
        public TContract Resolve<TContract>()
        {
            object value;
            TryResolveFor(typeof(TContract), false, out value, () => $"Resolve<{typeof(TContract).Name}>()");
            return (TContract)value;
        }

        /// <summary>
        /// Clones the prefab (a GameObject, or a component on it) at the scene root and returns
        /// the T on the clone; see the overload with a parent.
        /// </summary>
        public T InstantiatePrefabForComponent<T>(Object prefab)
        {
            return InstantiatePrefabForComponent<T>(prefab, null);
        }

        /// <summary>
        /// Clones the prefab (a GameObject, or a component on it) under parentTransform (null:
        /// the scene root) with its components' [Inject] members filled before any Awake runs:
        /// the prefab is deactivated for the copy and restored after, every MonoBehaviour in the
        /// clone's hierarchy is injected, then the clone is activated if the prefab was active.
        /// Returns the first T on the clone or its children.
        /// </summary>
        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform)
        {
            GameObject prefabObject = GetPrefabGameObject(prefab, typeof(T));
            bool wasActive = prefabObject.activeSelf;

            GameObject clone;
            prefabObject.SetActive(false);
            try
            {
                clone = parentTransform != null
                    ? Object.Instantiate(prefabObject, parentTransform)
                    : Object.Instantiate(prefabObject);
            }
            finally
            {
                prefabObject.SetActive(wasActive);
            }

            foreach (MonoBehaviour behaviour in clone.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour != null)
                {
                    Inject(behaviour);
                }
            }

            T result = default(T);
            bool found = false;
            foreach (Component component in clone.GetComponentsInChildren<Component>(true))
            {
                if (component is T match)
                {
                    result = match;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                Object.Destroy(clone);
                throw new ZenjectException(
                    $"InstantiatePrefabForComponent<{typeof(T).Name}>: prefab '{prefabObject.name}' has no {typeof(T).Name} component on it or its children.");
            }

            if (wasActive)
            {
                clone.SetActive(true);
            }

            return result;
        }

        internal object CreateFromScriptableObjectResource(Type type, string resourcePath)
        {
            Object asset = Resources.Load(resourcePath, type);
            if (asset == null)
            {
                throw new ZenjectException(
                    $"FromNewScriptableObjectResource: no {type.Name} resource found at \"{resourcePath}\".");
            }

            Object instance = Object.Instantiate(asset);
            Inject(instance);
            return instance;
        }

        private object CreateWithConstructor(Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ZenjectException(
                    $"Cannot construct '{type.FullName}' with new: it is a UnityEngine.Object. Bind it with BindInstance or FromNewScriptableObjectResource.");
            }

            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException($"Cannot construct '{type.FullName}': it is abstract or an interface.");
            }

            ConstructorInfo constructor = ChooseConstructor(type);
            ParameterInfo[] parameters = constructor.GetParameters();
            var arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                ParameterInfo parameter = parameters[i];
                TryResolveFor(parameter.ParameterType, false, out arguments[i], () =>
                    $"constructor parameter '{parameter.Name}' of '{type.FullName}'");
            }

            object instance;
            try
            {
                instance = constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                throw new ZenjectException($"The constructor of '{type.FullName}' threw: {e.InnerException?.Message}", e.InnerException ?? e);
            }

            Inject(instance);
            return instance;
        }

        private static ConstructorInfo ChooseConstructor(Type type)
        {
            ConstructorInfo[] candidates = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
            if (candidates.Length == 0)
            {
                throw new ZenjectException($"Cannot construct '{type.FullName}': it has no public constructor.");
            }

            int fewest = candidates.Min(c => c.GetParameters().Length);
            ConstructorInfo[] shortest = candidates.Where(c => c.GetParameters().Length == fewest).ToArray();
            if (shortest.Length > 1)
            {
                throw new ZenjectException(
                    $"'{type.FullName}' has several constructors with {fewest} parameters.");
            }

            return shortest[0];
        }

        private void AddBinding(Binding binding)
        {
            List<Binding> list;
            if (!bindings.TryGetValue(binding.ContractType, out list))
            {
                list = new List<Binding>();
                bindings.Add(binding.ContractType, list);
            }

            list.Add(binding);
        }

        /// <summary>
        /// Looks up the one binding for the type and returns its instance. False when it is not
        /// bound and optional; throws when it is not bound and required, or bound more than once.
        /// </summary>
        private bool TryResolveFor(Type type, bool optional, out object value, Func<string> describeTarget)
        {
            value = null;
            List<Binding> list;
            if (!bindings.TryGetValue(type, out list) || list.Count == 0)
            {
                if (optional)
                {
                    return false;
                }

                throw new ZenjectException(
                    $"Unable to resolve '{type.FullName}' for {describeTarget()}: nothing is bound for that type. " +
                    "Bind it in an installer (Container.Bind / Container.BindInstance) or mark the member [InjectOptional].");
            }

            if (list.Count > 1)
            {
                throw new ZenjectException(
                    $"Found multiple matches for '{type.FullName}' when resolving {describeTarget()}: it is bound {list.Count} times.");
            }

            value = GetInstance(list[0], describeTarget);
            return true;
        }

        private object GetInstance(Binding binding, Func<string> describeTarget)
        {
            if (binding.HasInstance)
            {
                object instance = binding.Instance;
                // An instance still waiting in the inject queue is injected before it is handed out.
                if (instance != null && awaitingInjection.Contains(instance))
                {
                    Inject(instance);
                }

                return instance;
            }

            if (!binding.IsSingle)
            {
                return binding.Create(this);
            }

            if (binding.IsCreating)
            {
                throw new ZenjectException(
                    $"Circular dependency: '{binding.ContractType.FullName}' ({binding.Description}) needs itself, found while resolving {describeTarget()}.");
            }

            binding.IsCreating = true;
            try
            {
                binding.Instance = binding.Create(this);
                binding.HasInstance = true;
            }
            finally
            {
                binding.IsCreating = false;
            }

            return binding.Instance;
        }

        private void FlushInjectQueue()
        {
            while (injectQueue.Count > 0)
            {
                object instance = injectQueue[0];
                injectQueue.RemoveAt(0);
                // Already injected when it was resolved earlier during the flush.
                if (awaitingInjection.Contains(instance))
                {
                    Inject(instance);
                }
            }
        }

        private static GameObject GetPrefabGameObject(Object prefab, Type componentType)
        {
            if (prefab == null)
            {
                throw new ZenjectException($"InstantiatePrefabForComponent<{componentType.Name}> was given a null prefab.");
            }

            GameObject gameObject = prefab as GameObject;
            if (gameObject != null)
            {
                return gameObject;
            }

            Component component = prefab as Component;
            if (component != null)
            {
                return component.gameObject;
            }

            throw new ZenjectException(
                $"InstantiatePrefabForComponent<{componentType.Name}>: '{prefab.name}' is a {prefab.GetType().Name}, not a GameObject or a component.");
        }

        private static InjectMember[] GetInjectMembers(Type type)
        {
            InjectMember[] members;
            lock (injectMembersByType)
            {
                if (injectMembersByType.TryGetValue(type, out members))
                {
                    return members;
                }
            }

            // Base classes first, so a base's dependencies are filled before the derived class's.
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Add(t);
            }

            chain.Reverse();

            var found = new List<InjectMember>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(DeclaredInstanceMembers))
                {
                    bool required = field.IsDefined(typeof(InjectAttribute), false);
                    bool optional = field.IsDefined(typeof(InjectOptionalAttribute), false);
                    if (required || optional)
                    {
                        found.Add(new InjectMember(field, optional));
                    }
                }

                foreach (PropertyInfo property in t.GetProperties(DeclaredInstanceMembers))
                {
                    bool required = property.IsDefined(typeof(InjectAttribute), false);
                    bool optional = property.IsDefined(typeof(InjectOptionalAttribute), false);
                    if (required || optional)
                    {
                        found.Add(new InjectMember(property, t, optional));
                    }
                }
            }

            members = found.ToArray();
            lock (injectMembersByType)
            {
                injectMembersByType[type] = members;
            }

            return members;
        }

        /// <summary>
        /// One [Inject] or [InjectOptional] field or property.
        /// </summary>
        private sealed class InjectMember
        {
            private readonly FieldInfo field;
            private readonly MethodInfo setter;

            internal InjectMember(FieldInfo field, bool optional)
            {
                this.field = field;
                Optional = optional;
                MemberType = field.FieldType;
                Name = field.Name;
                Kind = "field";
            }

            internal InjectMember(PropertyInfo property, Type declaringType, bool optional)
            {
                Optional = optional;
                MemberType = property.PropertyType;
                Name = property.Name;
                Kind = "property";
                setter = property.GetSetMethod(true);
                if (setter == null)
                {
                    throw new ZenjectException(
                        $"[Inject] property '{property.Name}' of '{declaringType.FullName}' has no setter.");
                }
            }

            internal bool Optional { get; }

            internal Type MemberType { get; }

            internal string Name { get; }

            internal string Kind { get; }

            internal void SetValue(object target, object value)
            {
                if (setter != null)
                {
                    setter.Invoke(target, new[] { value });
                }
                else
                {
                    field.SetValue(target, value);
                }
            }
        }
    }
}
