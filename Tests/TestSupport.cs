using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts with a fresh engine and an empty GAME_DATA_DIR.</summary>
public abstract class GameTestBase : IDisposable
{
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTestBase()
	{
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		// No test reaches outside this machine: requests go to a closed local port unless a test sets a server.
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:9");
		Engine.Reset();
		UnityEngine.Random.InitState(1);
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
