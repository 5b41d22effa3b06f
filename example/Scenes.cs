// What the splash, garage and race scenes hold, built as the engine would load them: the objects in
// Scenes/*.prefab (the engine stand-in's prefab format) with the real scripts from src/. The example
// and the tests build their scenes here.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	/// <summary>An object tree from Scenes/, named after it.</summary>
	public static GameObject Load(string scene)
	{
		GameObject root = (GameObject)Object.Instantiate(Resources.Load("Scenes/" + scene));
		root.name = scene;
		return root;
	}

	/// <summary>
	/// For SceneManager.sceneLoaded: builds the garage and the race scene. The loading scene leads on,
	/// as the game's own does: back to the garage when a race was quit (state InGame), else to the race.
	/// </summary>
	public static void Build(Scene scene, LoadSceneMode mode)
	{
		if (scene.name == "Garage")
			BuildGarage();
		else if (scene.name == "Race")
			BuildRace();
		else if (scene.name == "LoadingScene")
			Application.LoadLevel(GlobalManager.instance.m_eGameState == EGameState.InGame ? "Garage" : "Race");
	}

	public static void BuildGarage()
	{
		GameObject garage = Load("Garage");
		GameObject dialog = NGUITools.AddChild(garage, (GameObject)Resources.Load("UIPrefabs/Dialog"));
		dialog.SetActive(false);
		UIManager.instance.dialogManger = dialog.GetComponent<DialogManager>();
	}

	// The kits' plain classes hold the AI car's wheels and its speed, which the prefab format does not.
	public static void BuildRace()
	{
		Load("Race");
		Axles axles = Find("Race/AICar").GetComponent<Axles>();
		axles.frontAxle.leftWheel = Find("Race/AICar/WheelL").transform;
		axles.frontAxle.rightWheel = Find("Race/AICar/WheelR").transform;
		Find("Race/AICar").GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
	}

	/// <summary>The object at path below a root, active or not.</summary>
	public static GameObject Find(string path)
	{
		int slash = path.IndexOf('/');
		GameObject root = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
		return slash < 0 ? root : root.transform.Find(path.Substring(slash + 1)).gameObject;
	}
}
