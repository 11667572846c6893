using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one player loop and one set of scenes per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlroVia.Tests
{
    /// <summary>
    /// Base of every test: a fresh engine and its own persistentDataPath, removed afterwards.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataPath;

        protected EngineTest()
        {
            EngineLoop.Reset();
            DataPath = Path.Combine(Path.GetTempPath(), "alrovia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            EngineLoop.PersistentDataPath = DataPath;
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            Directory.Delete(DataPath, true);
        }
    }
}
