using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-building helpers: objects with components, prefabs, and blank placeholders for the
/// references a scene file would have held.
/// </summary>
static class Make
{
	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Obj<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		return (T)Add(Obj(name, parent, active), typeof(T));
	}

	/// <summary>
	/// Adds a component; UI components and animators get a RectTransform first, as in Unity.
	/// </summary>
	public static Component Add(GameObject go, Type type)
	{
		if (type.Namespace == "UnityEngine.UI" || type == typeof(Animator) || type == typeof(CanvasGroup))
			go.AddComponent<RectTransform>();
		return go.AddComponent(type);
	}

	/// <summary>
	/// A prefab (asset) with the given components; returns the first one.
	/// </summary>
	public static T Prefab<T>(string name, params Type[] more) where T : Component
	{
		GameObject go = new GameObject(name);
		T main = go.AddComponent<T>();
		foreach (Type t in more)
			go.AddComponent(t);
		Engine.MakePrefab(go);
		return main;
	}

	/// <summary>
	/// A data file from the output's Data folder (copied from src/Data): .bytes files as binary,
	/// others as text.
	/// </summary>
	public static TextAsset Data(string name)
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Data", name);
		if (name.EndsWith(".bytes"))
			return new TextAsset(File.ReadAllBytes(path));
		return new TextAsset(File.ReadAllText(path));
	}

	public static Sprite[] Sprites(int n)
	{
		Sprite[] a = new Sprite[n];
		for (int i = 0; i < n; i++)
			a[i] = new Sprite();
		return a;
	}

	/// <summary>
	/// Gives every empty serialized reference of c (engine objects, components, art and arrays of
	/// them) a blank placeholder. Placeholder objects are inactive children of c, placeholder
	/// components sit on active children. Fields named *Prefab, fields listed in keepNull and
	/// fields of the game's own types are left alone: the scene sets those itself.
	/// </summary>
	public static void Fill(Component c, params string[] keepNull)
	{
		for (Type t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))
					continue;
				if (f.IsDefined(typeof(HideInInspector)) || f.Name.EndsWith("Prefab") || Array.IndexOf(keepNull, f.Name) >= 0 || f.GetValue(c) != null)
					continue;
				object v = Placeholder(f.FieldType, f.Name, c.transform);
				if (v != null)
					f.SetValue(c, v);
			}
		}
	}

	static object Placeholder(Type type, string name, Transform parent)
	{
		if (type.IsArray)
		{
			Type e = type.GetElementType();
			if (!IsEngineType(e))
				return null;
			Array a = Array.CreateInstance(e, 3);
			for (int i = 0; i < a.Length; i++)
				a.SetValue(Placeholder(e, name + i, parent), i);
			return a;
		}
		if (type == typeof(Sprite))
			return new Sprite();
		if (type == typeof(Texture) || type == typeof(Texture2D))
			return new Texture2D(1, 1);
		if (type == typeof(Material))
			return new Material();
		if (type == typeof(AudioClip))
			return new AudioClip();
		if (type == typeof(GameObject))
			return Obj(name, parent, false);
		if (type == typeof(Transform))
			return Obj(name, parent).transform;
		if (IsEngineType(type) && typeof(Component).IsAssignableFrom(type))
			return Add(Obj(name, parent), Concrete(type));
		return null;
	}

	static bool IsEngineType(Type t)
	{
		return t.Assembly == typeof(Component).Assembly;
	}

	static Type Concrete(Type t)
	{
		if (t == typeof(Collider2D))
			return typeof(BoxCollider2D);
		if (t == typeof(Renderer))
			return typeof(MeshRenderer);
		if (t == typeof(Graphic) || t == typeof(MaskableGraphic))
			return typeof(Image);
		return t;
	}
}
