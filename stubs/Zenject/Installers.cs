// Stand-in for Zenject's installers (Zenject / Extenject): MonoInstaller<T> and
// ScriptableObjectInstaller<T>. An installer receives its container by injection
// (container.Inject(installer) fills Container), then the host calls InstallBindings.
using System;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// An installer that lives on a GameObject in the scene.
    /// </summary>
    public abstract class MonoInstallerBase : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
            throw new NotImplementedException($"{GetType().Name} does not override InstallBindings.");
        }
    }

    public class MonoInstaller<TDerived> : MonoInstallerBase
        where TDerived : MonoInstaller<TDerived>
    {
    }

    /// <summary>
    /// An installer kept as a ScriptableObject asset.
    /// </summary>
    public abstract class ScriptableObjectInstallerBase : ScriptableObject
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
            throw new NotImplementedException($"{GetType().Name} does not override InstallBindings.");
        }
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstallerBase
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
