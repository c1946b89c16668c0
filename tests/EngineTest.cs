using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>Each test starts the engine stand-in anew, with its own saved-data folder, and checks that the
/// game threw nothing. A test that sets the device's culture has it restored.</summary>
public abstract class EngineTest : IDisposable
{
	private readonly CultureInfo m_Culture = CultureInfo.CurrentCulture;

	protected EngineTest()
	{
		Engine.Reset();
		Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
	}

	public virtual void Dispose()
	{
		Exception[] thrown = Engine.Exceptions.ToArray();
		Engine.Reset();
		CultureInfo.CurrentCulture = m_Culture;
		if (Directory.Exists(Engine.PersistentDataPath))
		{
			Directory.Delete(Engine.PersistentDataPath, true);
		}
		if (thrown.Length > 0)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(thrown[0]).Throw();
		}
	}
}
