// Stand-in for Zenject's InjectAttribute and InjectOptionalAttribute (Zenject / Extenject):
// mark the fields and properties DiContainer fills.
using System;

namespace Zenject
{
    /// <summary>
    /// A required dependency: DiContainer.Inject throws ZenjectException when nothing is bound for
    /// the member's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class InjectAttribute : Attribute
    {
    }

    /// <summary>
    /// An optional dependency: when nothing is bound the member keeps the value it had.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class InjectOptionalAttribute : Attribute
    {
    }
}
