// The start: plays the engine's part for one short session. It builds what the splash, garage and
// race scenes hold (Scenes.cs), runs frames, sends the messages a player's taps send and prints
// what the screens show. It exits 1 when a script throws.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using RacingGameKit;

static class Program
{
	static int s_Exceptions;

	static int Main()
	{
		// Only LogType.Exception is counted, so errors and warnings that scripts log do not end
		// the run.
		Application.logMessageReceived += (condition, stackTrace, type) => { if (type == LogType.Exception) s_Exceptions++; };
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
		// Handlers run in the order they were added, so "scene loaded" prints before Scenes.Build
		// builds the scene's objects.
		SceneManager.sceneLoaded += Scenes.Build;

		Scenes.Load("Managers");
		Scenes.Load("Splash");
		Console.WriteLine("splash: dialogs hidden " + !(Scenes.Find("Splash/Confirm").activeSelf || Scenes.Find("Splash/Failed").activeSelf) + ", loader hidden " + !Scenes.Find("Splash/Loader").activeSelf);
		Play(0.5f);
		Console.WriteLine("garage: " + Screens());

		Tap("Garage/MainMenu", "LoadSinglePLayer");
		Tap("Garage/Chapters/1", "OnClick");
		Console.WriteLine("single player, chapter 1: " + Screens() + ", chapter " + PreferenceManager.selectedChapter);
		Transform wrap = Scenes.Find("Garage/Levels/Panel/Wrap").transform;
		Level race1 = wrap.GetChild(0).GetComponent<Level>();
		Console.WriteLine(wrap.childCount + " race panels; race " + race1.levelNumber.text + ": " + race1.raceType.spriteName + ", respect " + race1.respectLabel.text + ", cash " + race1.cashLabel.text + ", locked " + race1.isLevelLocked);
		Tap(race1.gameObject, "OnClick");
		Tap("Garage/Levels", "SelectCar");
		Console.WriteLine("race " + PreferenceManager.selectedLevel + " chosen: " + Screens());
		// UIManager.Awake set the game state to Garage, so when Scenes.Build sees LoadingScene it
		// goes on to Race rather than back to the garage.
		Tap("Garage", "LoadSelectedLevel");

		for (int second = 1; second <= 12; second++)
		{
			Play(1f);
			// CurrentCount is printed with format "0", so it is rounded to a whole number.
			Console.WriteLine("race " + second + " s: countdown " + Shown("Three", "Two", "One", "Go") + " (count " + Scenes.Find("Race/_RaceManager").GetComponent<Race_Manager>().CurrentCount.ToString("0")
				+ "), speed " + Text("Speed") + " " + Text("Unit") + ", time " + Text("Time") + ", lap " + Text("Laps") + ", standing " + Text("Standing") + Text("Total"));
		}
		for (int press = 0; press < 2; press++)	// pause, then resume
		{
			Key(KeyCode.Escape);
			Console.WriteLine("back key: " + GameManager.instance.m_eInGameState + ", pause screen " + Scenes.Find("Race/HUD/Pause").activeSelf + ", time scale " + Time.timeScale);
		}
		// GameManager.Awake set the state to InGame, so after the quit the LoadingScene step in
		// Scenes.Build leads back to Garage.
		Tap("Race/HUD", "QuitGame");
		Play(0.1f);
		Console.WriteLine("quit, back in the " + Application.loadedLevelName + ": " + Screens());
		return 0;
	}

	/// <summary>Runs frames; a script that threw ends the program with exit code 1.</summary>
	static void Play(float seconds)
	{
		Host.Run(seconds);
		// The count is checked after every run of frames, so an exception from any of those frames
		// stops the program before the next print.
		if (s_Exceptions > 0)
		{
			Console.Error.WriteLine(s_Exceptions + " exception(s) thrown by the scripts");
			Environment.Exit(1);
		}
	}

	static void Tap(string path, string message) { Tap(Scenes.Find(path), message); }

	static void Tap(GameObject target, string message)
	{
		// SendMessage calls the named method on the object's components; the 0.1 s of frames after
		// it lets loads and queued callbacks take effect before anything is read.
		target.SendMessage(message);
		Play(0.1f);
	}

	static void Key(KeyCode key)
	{
		// The key is down for one Host.Step only and is released before the remaining frames run.
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		Play(0.1f);
	}

	static string Text(string hudLabel) { return Scenes.Find("Race/HUD/" + hudLabel).GetComponent<UILabel>().text; }

	static string Screens() { return "screen " + UIManager.instance.uiState + ", cash " + Scenes.Find("Garage/TopBar/Cash").GetComponent<UILabel>().text + ", respect " + Scenes.Find("Garage/TopBar/Respect").GetComponent<UILabel>().text; }

	static string Shown(params string[] images)
	{
		// The names are checked in the given order, so the first active image wins; if none is
		// active, the result is "hidden".
		foreach (string image in images)
			if (Scenes.Find("Race/HUD/" + image).activeSelf)
				return image;
		return "hidden";
	}
}
