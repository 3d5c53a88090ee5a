using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own data folder and a fresh engine with the example's scenes installed.</summary>
public abstract class TestBase : IDisposable
{
	protected readonly string DataDir;

	protected TestBase()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "bowling-tests", Guid.NewGuid().ToString("N"));
		Application.dataPath = AppContext.BaseDirectory;
		Host.Reset(DataDir);
		Scenes.Install();
	}

	public virtual void Dispose()
	{
		Host.Reset(DataDir);
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
