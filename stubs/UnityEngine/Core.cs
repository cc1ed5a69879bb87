// Stand-in for the Unity engine: Time, Input, Screen, Application, Debug, PlayerPrefs, TextAsset and LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_FixedTime, s_Unscaled;
		internal static bool s_InFixed;
		static float s_Delta, s_UnscaledDelta;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
		public static float fixedTime { get { return (float)s_FixedTime; } }
		public static float unscaledTime { get { return (float)s_Unscaled; } }

		internal static void BeginFrame(float frameTime)
		{
			frameCount++;
			s_UnscaledDelta = frameTime;
			s_Delta = frameTime * timeScale;
			s_Time += s_Delta;
			s_Unscaled += frameTime;
		}

		internal static void Reset()
		{
			s_Time = s_FixedTime = s_Unscaled = 0;
			s_Delta = s_UnscaledDelta = 0f;
			s_InFixed = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Prev = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		static bool s_MouseHeld, s_MousePrev, s_MouseDown, s_MouseUp;
		static Vector3 s_MousePos;
		static bool s_HasTouch;
		static Touch s_Touch;

		// driver side: the host sets what is held, the engine derives downs and ups each frame
		public static void SetKey(KeyCode key, bool held) { if (held) s_Held.Add(key); else s_Held.Remove(key); }
		public static void SetTouch(Vector2 pos, TouchPhase phase)
		{
			s_HasTouch = true;
			s_Touch.position = pos;
			s_Touch.phase = phase;
			s_MousePos = pos;
			s_MouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
		}
		public static void ClearTouch() { s_HasTouch = false; s_MouseHeld = false; }
		public static void SetMouse(Vector3 pos, bool held) { s_MousePos = pos; s_MouseHeld = held; }

		internal static void BeginFrame()
		{
			s_Down.Clear(); s_Up.Clear();
			foreach (KeyCode k in s_Held) if (!s_Prev.Contains(k)) s_Down.Add(k);
			foreach (KeyCode k in s_Prev) if (!s_Held.Contains(k)) s_Up.Add(k);
			s_Prev = new HashSet<KeyCode>(s_Held);
			s_MouseDown = s_MouseHeld && !s_MousePrev;
			s_MouseUp = !s_MouseHeld && s_MousePrev;
			s_MousePrev = s_MouseHeld;
		}

		internal static void Reset()
		{
			s_Held.Clear(); s_Prev.Clear(); s_Down.Clear(); s_Up.Clear();
			s_MouseHeld = s_MousePrev = s_MouseDown = s_MouseUp = false;
			s_MousePos = Vector3.zero;
			s_HasTouch = false;
			s_Touch = new Touch();
		}

		public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 ? s_MouseHeld : s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? s_MouseDown : s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 ? s_MouseUp : s_Up.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always report false here; Unity reports the
		/// right and middle buttons too.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
		public static Vector3 mousePosition { get { return s_MousePos; } }
		/// <summary>
		/// At most one touch is ever reported here; Unity counts every finger on the screen.
		/// </summary>
		public static int touchCount { get { return s_HasTouch ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (!s_HasTouch || index != 0) throw new ArgumentException("Index out of bounds.");
			return s_Touch;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static float dpi { get; set; } = 320f;
		/// <summary>
		/// The fullscreen argument is ignored here, while Unity applies it along with the new size.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		/// <summary>
		/// Only stored: frames in this stub advance by Engine.frameTime whatever this holds,
		/// whereas Unity paces its frames by it.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Only prints the URL to standard output; Unity opens it in the device's browser or
		/// registered handler.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
		public static void LoadLevelAdditive(string name) { Engine.LoadScene(name); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			// The registered scene is built at once during this call, and nothing already loaded
			// is removed; Unity loads over later frames and, in this non-additive call, unloads
			// the current scene.
			Engine.LoadScene(levelName);
			return new AsyncOperation();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		static string s_Path = "PlayerPrefs.prefs";
		static Dictionary<string, object> s_Values;

		// assigning the path reloads from that file; every change is saved at once
		public static string FilePath
		{
			get { return s_Path; }
			set { s_Path = value; s_Values = null; Load(); }
		}

		static Dictionary<string, object> Values { get { if (s_Values == null) Load(); return s_Values; } }

		static void Load()
		{
			s_Values = new Dictionary<string, object>();
			if (!File.Exists(s_Path)) return;
			foreach (string line in File.ReadAllLines(s_Path, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), val = Unescape(p[2]);
				switch (p[0])
				{
					case "i": s_Values[key] = int.Parse(val, System.Globalization.CultureInfo.InvariantCulture); break;
					case "f": s_Values[key] = float.Parse(val, System.Globalization.CultureInfo.InvariantCulture); break;
					default: s_Values[key] = val; break;
				}
			}
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string val = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_Path));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(s_Path, sb.ToString(), Encoding.UTF8);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value) { Values[key] = value; Save(); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public class TextAsset : Object
	{
		string m_Text;
		byte[] m_Bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = Encoding.UTF8.GetBytes(m_Text); }
		public TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; m_Text = Encoding.UTF8.GetString(m_Bytes); }

		public string text { get { return m_Text; } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return m_Text; }
	}

	public static class LayerMask
	{
		static Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static int s_Next = 8;

		// built-in layers keep Unity's numbers; any other name gets the next free number from 8
		public static int NameToLayer(string layerName)
		{
			lock (s_Layers)
			{
				int layer;
				// Unity returns -1 for a name with no layer, while this stub hands out a fresh
				// number and keeps it for later calls.
				if (!s_Layers.TryGetValue(layerName, out layer)) s_Layers[layerName] = layer = s_Next++;
				return layer;
			}
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
