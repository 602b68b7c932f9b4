using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StellarFox.Tests
{
    /// <summary>A fresh engine world with its own data folder, for each test.</summary>
    public abstract class World : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "stellarfox-tests", Guid.NewGuid().ToString("N"));

        protected World()
        {
            Engine.Reset(dataPath);
        }

        public void Dispose()
        {
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
