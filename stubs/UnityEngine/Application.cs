// Stand-in for the Unity engine (not Unity's code): Application (scene loading, data path,
// reachability, quit), Time, and SceneManagement's sceneLoaded.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static readonly List<(string name, bool additive, AsyncOperation op)> s_Loads = new List<(string, bool, AsyncOperation)>();
		static string s_DataPath;

		/// <summary>The last scene loaded non-additively.</summary>
		public static string loadedLevelName { get; private set; } = "";

		/// <summary>Reachable until the host sets it.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;	// setter: stand-in only

		/// <summary>True once Quit was called.</summary>
		public static bool quitRequested { get; private set; }	// stand-in only

		/// <summary>
		/// A writable folder, made on first use: UNITY_PERSISTENT_DATA_PATH, else one under the
		/// user's local application data.
		/// </summary>
		public static string persistentDataPath	// setter: stand-in only
		{
			get
			{
				if (s_DataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					persistentDataPath = string.IsNullOrEmpty(env)
						? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "Assembly-CSharp")
						: env;
				}
				return s_DataPath;
			}
			set
			{
				Directory.CreateDirectory(value);
				s_DataPath = value;
			}
		}

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Raised by each Debug log; an exception thrown by a script comes as LogType.Exception.</summary>
		public static event LogCallback logMessageReceived;

		internal static void Logged(object message, LogType type)
		{
			logMessageReceived?.Invoke(message + "", (message as Exception)?.StackTrace ?? "", type);
		}

		/// <summary>Writes PlayerPrefs to disk, as the engine does when the application quits.</summary>
		public static void Quit() { quitRequested = true; PlayerPrefs.Save(); }

		/// <summary>The load happens at the end of the frame: see LoadPending.</summary>
		public static void LoadLevel(string name) { Load(name, false); }

		public static AsyncOperation LoadLevelAsync(string name) { return Load(name, false); }

		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Load(name, true); }

		static AsyncOperation Load(string name, bool additive)
		{
			var op = new AsyncOperation();
			s_Loads.Add((name, additive, op));
			return op;
		}

		/// <summary>
		/// At the end of Host.Step: a non-additive load destroys every root object not kept by
		/// DontDestroyOnLoad and sets loadedLevelName; then the operation is done and sceneLoaded
		/// is raised, so the host builds what the scene holds.
		/// </summary>
		internal static void LoadPending()
		{
			var loads = s_Loads.ToArray();
			s_Loads.Clear();
			foreach ((string name, bool additive, AsyncOperation op) in loads)
			{
				if (!additive)
				{
					foreach (GameObject go in Host.s_Objects.ToArray())
						if (go.transform.m_Parent is null && !go.m_Keep)
							Host.DestroyNow(go);
					loadedLevelName = name;
				}
				op.progress = 1f;
				op.isDone = true;
				SceneManager.Loaded(name, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
			}
		}

		/// <summary>Clears the scene, pending loads, the quit flag and reachability (Host.Reset).</summary>
		internal static void Reset()
		{
			s_Loads.Clear();
			loadedLevelName = "";
			quitRequested = false;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public static class Time
	{
		/// <summary>The frame's length scaled by timeScale.</summary>
		public static float deltaTime { get; private set; }

		/// <summary>Scaled seconds since the start (or the last Host.Reset).</summary>
		public static float time { get; private set; }

		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float unscaledDeltaTime)
		{
			deltaTime = unscaledDeltaTime * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			timeScale = 1f;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Raised after each load, at the end of the frame that asked for it.</summary>
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void Loaded(string name, LoadSceneMode mode) { sceneLoaded?.Invoke(new Scene { name = name }, mode); }
	}
}
