// The stand-in engine is one world: each test starts it afresh, with its own data folder, and the
// tests do not run in parallel. Scenes come from the example's Scenes, as the start builds them.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
	static World() { SceneManager.sceneLoaded += Scenes.Build; }

	protected World()
	{
		Host.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "racing-tests", Guid.NewGuid().ToString());
	}

	/// <summary>The managers and the garage at its main menu.</summary>
	protected static void Garage()
	{
		Scenes.Load("Managers");
		Application.LoadLevel("Garage");
		Host.Run(0.1f);
	}

	/// <summary>From the garage through the loading scene into race 1 of chapter 1, run for seconds.</summary>
	protected static void Race(float seconds)
	{
		Garage();
		PreferenceManager.selectedChapter = 1;
		PreferenceManager.selectedLevel = 1;
		Tap("Garage", "LoadSelectedLevel");
		Host.Step();
		Host.Run(seconds);
	}

	/// <summary>Sends the message a button sends, then runs a frame.</summary>
	protected static void Tap(string path, string message)
	{
		Scenes.Find(path).SendMessage(message);
		Host.Step();
	}

	/// <summary>Presses and releases the key, as two frames.</summary>
	protected static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		Host.Step();
	}

	protected static T Get<T>(string path) where T : Component { return Scenes.Find(path).GetComponent<T>(); }
}
