// Stand-in for Zenject's fluent binder chain (Zenject / Extenject): the classes returned by
// DiContainer.Bind<T>() and BindInstance(), with the steps the installers call
// (FromNewScriptableObjectResource, AsSingle). Each binder edits the binding it was made for.
using System;

namespace Zenject
{
    public class NonLazyBinder
    {
        internal NonLazyBinder(Binding binding)
        {
            Binding = binding;
        }

        internal Binding Binding { get; }
    }

    public class ConcreteIdArgConditionCopyNonLazyBinder : NonLazyBinder
    {
        internal ConcreteIdArgConditionCopyNonLazyBinder(Binding binding)
            : base(binding)
        {
        }
    }

    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : ConcreteIdArgConditionCopyNonLazyBinder
    {
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(Binding binding)
            : base(binding)
        {
        }

        /// <summary>
        /// One instance for the container: made on the first resolve, then handed out every time.
        /// Without it a Bind makes a new instance on each resolve.
        /// </summary>
        public ConcreteIdArgConditionCopyNonLazyBinder AsSingle()
        {
            Binding.IsSingle = true;
            return this;
        }
    }

    public class IdScopeConcreteIdArgConditionCopyNonLazyBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal IdScopeConcreteIdArgConditionCopyNonLazyBinder(Binding binding)
            : base(binding)
        {
        }
    }

    public class FromBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinder(Binding binding)
            : base(binding)
        {
        }

        /// <summary>
        /// Each instance is a new copy of the ScriptableObject asset loaded with
        /// Resources.Load(resourcePath), injected before it is handed out. The asset itself is
        /// never changed.
        /// </summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNewScriptableObjectResource(string resourcePath)
        {
            Type type = Binding.ContractType;
            if (!typeof(UnityEngine.ScriptableObject).IsAssignableFrom(type))
            {
                throw new ZenjectException(
                    $"FromNewScriptableObjectResource(\"{resourcePath}\"): '{type.FullName}' is not a ScriptableObject.");
            }

            Binding.Create = container => container.CreateFromScriptableObjectResource(type, resourcePath);
            Binding.Description = $"a new copy of resource \"{resourcePath}\"";
            return this;
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : FromBinder
    {
        internal ConcreteIdBinderGeneric(Binding binding)
            : base(binding)
        {
        }
    }

    /// <summary>
    /// What the container knows about one bound contract type.
    /// </summary>
    internal sealed class Binding
    {
        internal Binding(Type contractType)
        {
            ContractType = contractType;
        }

        internal Type ContractType { get; }

        /// <summary>Makes a new, injected instance. Null for instance bindings.</summary>
        internal Func<DiContainer, object> Create { get; set; }

        internal string Description { get; set; }

        internal bool IsSingle { get; set; }

        internal bool HasInstance { get; set; }

        internal object Instance { get; set; }

        /// <summary>Set while the single instance is being made, to catch circular dependencies.</summary>
        internal bool IsCreating { get; set; }
    }
}
