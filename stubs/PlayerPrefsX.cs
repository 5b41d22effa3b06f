// Stand-in for the PlayerPrefsX add-on (not its code): bools, longs and Vector3 arrays kept in
// UnityEngine.PlayerPrefs. A missing key reads as false, 0 or an empty array.
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name) == 1;
	}

	public static void SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}

	/// <summary>Kept as its decimal text, since PlayerPrefs holds no 64-bit integer.</summary>
	public static long GetLong(string key)
	{
		long value;
		return long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	public static void SetLong(string key, long value)
	{
		PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>Kept as text: each vector's x,y,z, vectors separated by ';'.</summary>
	public static Vector3[] GetVector3Array(string key)
	{
		string text = PlayerPrefs.GetString(key);
		if (string.IsNullOrEmpty(text))
			return new Vector3[0];
		string[] parts = text.Split(';');
		Vector3[] result = new Vector3[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			string[] c = parts[i].Split(',');
			result[i] = new Vector3(float.Parse(c[0], CultureInfo.InvariantCulture), float.Parse(c[1], CultureInfo.InvariantCulture), float.Parse(c[2], CultureInfo.InvariantCulture));
		}
		return result;
	}

	public static void SetVector3Array(string key, Vector3[] vectors)
	{
		string[] parts = new string[vectors.Length];
		for (int i = 0; i < vectors.Length; i++)
			parts[i] = string.Join(",", vectors[i].x.ToString("R", CultureInfo.InvariantCulture), vectors[i].y.ToString("R", CultureInfo.InvariantCulture), vectors[i].z.ToString("R", CultureInfo.InvariantCulture));
		PlayerPrefs.SetString(key, string.Join(";", parts));
	}
}
