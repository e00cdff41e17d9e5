using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// Starts the host on a fresh data folder, as `dotnet run --project host` does, and runs its commands.
public abstract class HostTest : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));

	protected HostTest() { Start(1); }

	/// A new start of the program on the same data folder.
	protected void Start(int seed)
	{
		EngineHost.Reset();
		AdScript.adscriptInit = true;
		UnityEngine.Random.InitState(seed);
		Application.persistentDataPath = data;
		Scenes.Register();
		EngineHost.LoadLevelNow("Menu");
		EngineHost.RunFrame();
	}

	/// Runs host commands, one a line; returns what the last one said.
	protected string Do(params string[] lines)
	{
		string said = null;
		foreach (string line in lines)
		{
			string[] words = line.Split(' ');
			said = Program.Run(words[0], words.Skip(1).ToArray());
		}
		return said;
	}

	/// The text that `show` gives for an object whose path ends with name.
	protected string TextOf(string name)
	{
		string line = Do("show").Split('\n').FirstOrDefault(l => l.Contains(name + ": "));
		return line?.Substring(line.IndexOf(": ") + 2);
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}
}
