using System;
using System.IO;
using UnityEngine;

// Base of every test class: a fresh engine and a PlayerPrefs folder of the test's own.
public abstract class GameTest : IDisposable
{
	protected readonly string prefsFolder;

	protected GameTest()
	{
		prefsFolder = Path.Combine(Path.GetTempPath(), "catdefense-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefsFolder);
		Engine.Reset();
		Application.persistentDataPath = prefsFolder;
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(prefsFolder, true);
	}
}
