// Stand-in for the Unify-wiki ArrayPrefs2 script PlayerPrefsX: bools and bool/float arrays kept in
// UnityEngine.PlayerPrefs (a bool as an int; an array as one string per key: "0"/"1" per bool,
// or comma-separated invariant floats).
using System.Globalization;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
		return true;
	}

	public static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name, 0) == 1;
	}

	public static bool GetBool(string name, bool defaultValue)
	{
		return PlayerPrefs.GetInt(name, defaultValue ? 1 : 0) == 1;
	}

	public static bool SetBoolArray(string key, bool[] boolArray)
	{
		StringBuilder sb = new StringBuilder(boolArray.Length);
		foreach (bool b in boolArray)
			sb.Append(b ? '1' : '0');
		// Unlike ArrayPrefs2, which packs arrays into a Base64 string, this stub writes readable
		// text. A stored string without the leading marker reads back as the default-filled array.
		PlayerPrefs.SetString(key, "b" + sb);
		return true;
	}

	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
	{
		string s = PlayerPrefs.GetString(key, "");
		if (!s.StartsWith("b"))
			return Filled(defaultValue, defaultSize);
		bool[] result = new bool[s.Length - 1];
		for (int i = 0; i < result.Length; i++)
			result[i] = s[i + 1] == '1';
		return result;
	}

	public static bool SetFloatArray(string key, float[] floatArray)
	{
		string[] parts = new string[floatArray.Length];
		for (int i = 0; i < floatArray.Length; i++)
			parts[i] = floatArray[i].ToString("R", CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(key, "f" + string.Join(",", parts));
		return true;
	}

	public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
	{
		string s = PlayerPrefs.GetString(key, "");
		if (!s.StartsWith("f"))
			return Filled(defaultValue, defaultSize);
		if (s.Length == 1)
			return new float[0];
		string[] parts = s.Substring(1).Split(',');
		float[] result = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			result[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		return result;
	}

	static T[] Filled<T>(T value, int size)
	{
		T[] result = new T[size];
		for (int i = 0; i < size; i++)
			result[i] = value;
		return result;
	}
}
