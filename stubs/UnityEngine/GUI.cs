// Stand-in for the Unity engine (not Unity's code): GUI (immediate-mode buttons clicked by the
// host), GUIStyle, GUIText and Debug (to the console and
// Application.logMessageReceived).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static readonly HashSet<string> s_Clicks = new HashSet<string>();

		static GUI() { Host.resetting += EndFrame; }

		/// <summary>True once, in the frame after the host clicked the button with this text.</summary>
		public static bool Button(Rect position, string text) => s_Clicks.Remove(text);

		// stand-in only: the next GUI.Button with this text, in the next frame, returns true once.
		public static void Click(string text) { s_Clicks.Add(text); }

		/// <summary>Drops clicks no button took; Host.Step calls it at the end of each frame.</summary>
		internal static void EndFrame() { s_Clicks.Clear(); }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	/// <summary>Writes to the console and raises Application.logMessageReceived.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); Application.Logged(message, LogType.Log); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); Application.Logged(message, LogType.Warning); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); Application.Logged(message, LogType.Error); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); Application.Logged(exception, LogType.Exception); }
	}
}
