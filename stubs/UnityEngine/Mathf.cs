// Stand-in for the Unity engine (not Unity's code): Mathf and Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		/// <summary>Rounds to the nearest whole number, halves to even, as Unity does.</summary>
		public static float Round(float f) => (float)Math.Round(f);
	}

	public static class Random
	{
		static System.Random s_Random = new System.Random();

		static Random() { Host.resetting += () => s_Random = new System.Random(); }

		/// <summary>Starts the sequence again from seed, so runs repeat.</summary>
		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		/// <summary>0 to 1, both included.</summary>
		public static float value => s_Random.Next(0x1000001) / (float)0x1000000;

		/// <summary>min to max, both included.</summary>
		public static float Range(float min, float max) => min + (max - min) * value;

		/// <summary>min to max - 1; min when max &lt;= min.</summary>
		public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
	}
}
