using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part: builds the boot scene, registers "GameScene", runs frames and
/// turns typed commands into input, button presses and inspection.
/// </summary>
public static class Host
{
	/// <summary>
	/// Starts the game from scratch with the given save file and runs frames until the loader
	/// scene has loaded GameScene and removed itself.
	/// </summary>
	public static void Start(string prefsFile = null)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Store.Reset();
		GameServices.Reset();
		Analytics.events.Clear();
		PlayerPrefs.FilePath = prefsFile ?? "PlayerPrefs.prefs";
		GameScene.built = false;
		Engine.RegisterScene("GameScene", GameScene.Build);
		Engine.Build(BootScene.Build);
		for (int i = 0; i < 1000 && (!GameScene.built || UnityEngine.Object.FindObjectOfType<SwitchScene>() != null); i++)
			Engine.Frame();
	}

	/// <summary>
	/// Runs one typed command and returns everything it printed (Debug.Log lines included).
	/// </summary>
	public static string Run(string commandLine)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			Execute(commandLine.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
		}
		catch (CommandException e)
		{
			Console.WriteLine("Error: " + e.Message);
		}
		catch (Exception e) when (!Engine.throwOnException)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Console.WriteLine("Exception: " + e);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static void Execute(string[] w)
	{
		if (w.Length == 0 || w[0].StartsWith("#"))
			return;
		string[] usage = { "wait S", "key K S", "press K", "touch X Y", "drag X1 Y1 X2 Y2 S", "click Target.Method", "show Target.member" };
		foreach (string u in usage)
			if (u.Split(' ')[0] == w[0] && w.Length < u.Split(' ').Length)
				throw new CommandException("usage: " + u);
		switch (w[0])
		{
		case "wait":
			Engine.Run(Float(w[1]));
			break;
		case "key":
			KeyCode key = Key(w[1]);
			Align();
			Input.SetKey(key, true);
			Engine.Run(Float(w[2]));
			Input.SetKey(key, false);
			Engine.Frame();
			break;
		case "press":
			key = Key(w[1]);
			Align();
			Input.SetKey(key, true);
			Engine.Frame();
			Input.SetKey(key, false);
			Engine.Frame();
			break;
		case "touch":
			Vector2 at = new Vector2(Float(w[1]), Float(w[2]));
			Drag(at, at, 0f);
			break;
		case "drag":
			Drag(new Vector2(Float(w[1]), Float(w[2])), new Vector2(Float(w[3]), Float(w[4])), Float(w[5]));
			break;
		case "click":
			Click(w);
			break;
		case "show":
			Show(w[1]);
			break;
		case "quit":
			break;
		default:
			throw new CommandException("unknown command '" + w[0] + "' (wait, key, press, touch, drag, click, show, quit)");
		}
	}

	/// <summary>
	/// Runs frames until the next one holds a physics step, so that a press or touch set next is
	/// seen by the scripts that read input in FixedUpdate as well as by those in Update.
	/// </summary>
	static void Align()
	{
		for (int i = 0; i < 100 && Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime > Time.time + Engine.frameTime * Time.timeScale + 1e-6f; i++)
			Engine.Frame();
	}

	/// <summary>
	/// A touch at from (Began, one frame), moving to to over the given seconds (Moved each frame),
	/// then lifted (Ended, one frame).
	/// </summary>
	static void Drag(Vector2 from, Vector2 to, float seconds)
	{
		Align();
		Input.SetTouch(from, TouchPhase.Began);
		Engine.Frame();
		int frames = Mathf.RoundToInt(seconds / Engine.frameTime);
		for (int i = 1; i <= frames; i++)
		{
			Input.SetTouch(Vector2.Lerp(from, to, (float)i / frames), TouchPhase.Moved);
			Engine.Frame();
		}
		Input.SetTouch(to, TouchPhase.Ended);
		Engine.Frame();
		Input.ClearTouch();
	}

	/// <summary>
	/// click Target.Method [args]: what a button or an animation event does. Methods returning
	/// IEnumerator start as a coroutine on their component.
	/// </summary>
	static void Click(string[] w)
	{
		string[] path = Split(w[1]);
		object target = Find(path[0]);
		string[] args = new string[w.Length - 2];
		Array.Copy(w, 2, args, 0, args.Length);
		List<object> owners = new List<object> { target };
		if (target is GameObject)
			owners.AddRange(((GameObject)target).GetComponents<Component>());
		foreach (object owner in owners)
		{
			foreach (MethodInfo m in owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.Name != path[1] || !Fits(m, args.Length))
					continue;
				object result = m.Invoke(owner, Convert(m.GetParameters(), args));
				if (result is IEnumerator)
					((MonoBehaviour)owner).StartCoroutine((IEnumerator)result);
				else if (m.ReturnType != typeof(void))
					Console.WriteLine(w[1] + " -> " + Format(result));
				return;
			}
		}
		throw new CommandException("no public method " + path[1] + " taking " + args.Length + " argument(s) on " + path[0]);
	}

	static bool Fits(MethodInfo m, int count)
	{
		ParameterInfo[] ps = m.GetParameters();
		if (ps.Length == 1 && ps[0].ParameterType == typeof(string))
			return true;
		int required = 0;
		foreach (ParameterInfo p in ps)
			if (!p.IsOptional)
				required++;
		return count >= required && count <= ps.Length;
	}

	static object[] Convert(ParameterInfo[] ps, string[] args)
	{
		if (ps.Length == 1 && ps[0].ParameterType == typeof(string))
			return new object[] { string.Join(" ", args) };
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			values[i] = i < args.Length ? Parse(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
		return values;
	}

	static object Parse(string s, Type t)
	{
		if (t == typeof(bool))
			return bool.Parse(s);
		if (t.IsEnum)
			return Enum.Parse(t, s, true);
		if (t == typeof(Vector2) || t == typeof(Vector3))
		{
			string[] p = s.Trim('(', ')').Split(',');
			Vector3 v = new Vector3(Float(p[0]), Float(p[1]), p.Length > 2 ? Float(p[2]) : 0f);
			return t == typeof(Vector2) ? (object)(Vector2)v : v;
		}
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// show Target.member[.member...]: prints a field or property, following the dotted path.
	/// </summary>
	static void Show(string what)
	{
		string[] path = Split(what);
		object value = Find(path[0]);
		for (int i = 1; i < path.Length; i++)
			value = Member(value, path[i]);
		Console.WriteLine(what + " = " + Format(value));
	}

	static object Member(object obj, string name)
	{
		if (obj == null)
			throw new CommandException("null before ." + name);
		int index;
		if (obj is IList && int.TryParse(name, out index))
			return ((IList)obj)[index];
		for (Type t = obj.GetType(); t != null; t = t.BaseType)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			FieldInfo f = t.GetField(name, flags);
			if (f != null)
				return f.GetValue(obj);
			PropertyInfo p = t.GetProperty(name, flags);
			if (p != null && p.GetIndexParameters().Length == 0)
				return p.GetValue(obj);
		}
		if (obj is GameObject)
		{
			foreach (Component c in ((GameObject)obj).GetComponents<Component>())
				if (c.GetType().Name == name)
					return c;
			foreach (Component c in ((GameObject)obj).GetComponents<Component>())
				if (c.GetType().GetField(name) != null || c.GetType().GetProperty(name) != null)
					return Member(c, name);
		}
		throw new CommandException("no member " + name + " on " + obj.GetType().Name);
	}

	static string Format(object v)
	{
		if (v == null || (v is UnityEngine.Object && (UnityEngine.Object)v == null))
			return "null";
		if (v is string)
			return (string)v;
		if (v is UnityEngine.Object)
			return ((UnityEngine.Object)v).name + " (" + v.GetType().Name + ")";
		if (v is IList)
		{
			List<string> items = new List<string>();
			foreach (object o in (IList)v)
				items.Add(Format(o));
			return "[" + string.Join(", ", items) + "]";
		}
		if (v is IFormattable)
			return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
		return v.ToString();
	}

	static string[] Split(string dotted)
	{
		string[] path = dotted.Split('.');
		if (path.Length < 2)
			throw new CommandException("expected Target.member, got '" + dotted + "'");
		return path;
	}

	/// <summary>
	/// The object a command names: a component of that type, else an object of that name; active
	/// objects first, then inactive ones. For a component match the component is returned.
	/// </summary>
	static object Find(string name)
	{
		foreach (bool active in new bool[] { true, false })
		{
			foreach (GameObject go in Engine.AllObjects)
			{
				if (go.activeInHierarchy != active)
					continue;
				foreach (Component c in go.GetComponents<Component>())
					if (c != null && c.GetType().Name == name)
						return c;
			}
			foreach (GameObject go in Engine.AllObjects)
				if (go.activeInHierarchy == active && go.name == name)
					return go;
		}
		throw new CommandException("no object or component named " + name);
	}

	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	static float Float(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	class CommandException : Exception
	{
		public CommandException(string message) : base(message)
		{
		}
	}
}
