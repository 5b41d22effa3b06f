// Stand-in for the Unity engine (not Unity's code): Input, KeyCode, Touch, TouchPhase and Screen.
// The host sets keys, buttons, touches and the screen size; per-frame flags last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Released = new HashSet<KeyCode>();
		static readonly HashSet<string> s_ButtonsDown = new HashSet<string>();
		static Touch[] s_Touches = new Touch[0];

		static Input()
		{
			Host.resetting += () => { s_Held.Clear(); s_Touches = new Touch[0]; EndFrame(); };
		}

		public static bool GetKey(KeyCode key) => s_Held.Contains(key);

		/// <summary>True in the frame after the key was released.</summary>
		public static bool GetKeyUp(KeyCode key) => s_Released.Contains(key);

		/// <summary>True in the frame after the host pressed the button.</summary>
		public static bool GetButtonDown(string buttonName) => s_ButtonsDown.Contains(buttonName);

		public static Touch[] touches => s_Touches;

		// stand-in only: holds or releases a key; a release shows in GetKeyUp for the next frame.
		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
				s_Held.Add(key);
			else if (s_Held.Remove(key))
				s_Released.Add(key);
		}

		// stand-in only: GetButtonDown(name) is true for the next frame.
		public static void PressButton(string name) { s_ButtonsDown.Add(name); }

		// stand-in only: the touches on the screen, kept until changed.
		public static void SetTouches(params Touch[] touches) { s_Touches = touches; }

		/// <summary>Clears the one-frame flags; Host.Step calls it at the end of each frame.</summary>
		internal static void EndFrame()
		{
			s_Released.Clear();
			s_ButtonsDown.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0, Escape = 27,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		/// <summary>Screen pixels from the bottom left.</summary>
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Screen
	{
		static Screen() { Host.resetting += () => { width = 1920; height = 1080; }; }

		public static int width { get; set; } = 1920; // setter stand-in only
		public static int height { get; set; } = 1080; // setter stand-in only

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
