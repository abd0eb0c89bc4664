using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine and the game keep global state: tests run one at a time, each from a fresh engine and data folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
	protected readonly string m_data;

	protected EngineTest()
	{
		m_data = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_data);
		Environment.SetEnvironmentVariable("PROGRAM_DATA", m_data);
		Environment.SetEnvironmentVariable("PROGRAM_ROOT", m_data);
		Engine.Reset();
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		try
		{
			Directory.Delete(m_data, true);
		}
		catch (IOException)
		{
		}
	}
}
