// Stand-in for the Unity engine: the player loop the host drives (frames, lifecycle messages, coroutines,
// invokes, destroy, Instantiate, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameTime = 1f / 60f;
		public static bool throwOnException = true;

		static List<GameObject> s_Objects = new List<GameObject>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<Component> s_Pending = new List<Component>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static int s_Building;
		static bool s_InFrame, s_InEndOfFrame;

		class InvokeEntry { public MonoBehaviour target; public string name; public double time; }

		public static void Reset()
		{
			foreach (GameObject go in s_Objects) MarkDestroyed(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Pending.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_Scenes.Clear();
			s_Order.Clear();
			s_Building = 0;
			s_InFrame = s_InEndOfFrame = false;
			Time.Reset();
			Input.Reset();
			Physics2D.Reset();
			Camera.s_All.Clear();
		}

		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		public static void LoadScene(string name)
		{
			Action build;
			if (s_Scenes.TryGetValue(name, out build)) Build(build);
			else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
		}

		public static void Build(Action build)
		{
			s_Building++;
			try { build(); }
			finally { s_Building--; }
			if (s_Building == 0) ProcessPending();
		}

		public static GameObject MakePrefab(GameObject root)
		{
			foreach (Transform t in Subtree(root.transform))
			{
				t.m_GameObject.m_Prefab = true;
				foreach (Component c in t.m_GameObject.m_Components) if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
			}
			return root;
		}

		public static void SetExecutionOrder(Type type, int order)
		{
			s_Order[type] = order;
			s_Behaviours = s_Behaviours.OrderBy(b => OrderOf(b)).ThenBy(b => b.m_Id).ToList();
		}

		public static IEnumerable<GameObject> AllObjects
		{
			get { return s_Objects.Where(g => !g.m_Destroyed && !g.m_Prefab).ToList(); }
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / frameTime - 1e-4);
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Frame()
		{
			s_InFrame = true;
			try
			{
				Time.BeginFrame(frameTime);
				Input.BeginFrame();
				ProcessPending();
				StartPass();
				int steps = 0;
				while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
				{
					if (++steps > 50) { Time.s_FixedTime = Time.s_Time; break; }
					Time.s_FixedTime += Time.fixedDeltaTime;
					Time.s_InFixed = true;
					try { SendAll("FixedUpdate"); }
					finally { Time.s_InFixed = false; }
					Physics2D.TriggerPass();
				}
				SendAll("Update");
				RunCoroutines(false);
				RunInvokes();
				SendAll("LateUpdate");
				s_InEndOfFrame = true;
				RunCoroutines(true);
				ProcessDestroys();
			}
			finally { s_InFrame = s_InEndOfFrame = false; }
		}

		// ---- objects and components ----

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static int OrderOf(Component c)
		{
			int o;
			for (Type t = c.GetType(); t != null; t = t.BaseType) if (s_Order.TryGetValue(t, out o)) return o;
			return 0;
		}

		internal static bool IsLive(GameObject go) { return !go.m_Destroyed && !go.m_Prefab && go.activeInHierarchy; }

		internal static Component AddComponent(GameObject go, Type type, bool activate)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0, activate);
			if (typeof(Transform).IsAssignableFrom(type) && go.m_Components.Count > 0)
			{
				Transform old = go.transform;
				if (old.GetType() == type) return old;
				Transform t = (Transform)Activator.CreateInstance(type, true);
				t.m_GameObject = go;
				t.m_LocalPosition = old.m_LocalPosition; t.m_LocalRotation = old.m_LocalRotation; t.m_LocalScale = old.m_LocalScale;
				t.m_Parent = old.m_Parent;
				if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
				t.m_Children = old.m_Children;
				foreach (Transform c in t.m_Children) c.m_Parent = t;
				go.m_Components[0] = t;
				old.m_Destroyed = true;
				return t;
			}
			Component comp = (Component)Activator.CreateInstance(type, true);
			comp.m_GameObject = go;
			go.m_Components.Add(comp);
			if (comp is MonoBehaviour mb)
			{
				if (!go.m_Prefab) InsertBehaviour(mb);
				if (activate)
				{
					if (s_Building > 0) s_Pending.Add(mb);
					else ActivateComponent(mb);
				}
			}
			return comp;
		}

		static void InsertBehaviour(MonoBehaviour mb)
		{
			int order = OrderOf(mb), i = s_Behaviours.Count;
			while (i > 0 && OrderOf(s_Behaviours[i - 1]) > order) i--;
			s_Behaviours.Insert(i, mb);
		}

		static IEnumerable<Transform> Subtree(Transform t)
		{
			yield return t;
			foreach (Transform c in t.m_Children.ToArray())
				foreach (Transform d in Subtree(c)) yield return d;
		}

		static void ProcessPending()
		{
			while (s_Pending.Count > 0)
			{
				List<Component> list = s_Pending.OrderBy(c => OrderOf(c)).ThenBy(c => c.m_Id).ToList();
				s_Pending.Clear();
				foreach (Component c in list) if (c is MonoBehaviour mb) ActivateComponent(mb);
			}
		}

		static void ActivateComponent(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !IsLive(mb.m_GameObject)) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.m_EnabledState && !mb.m_Destroyed && IsLive(mb.m_GameObject))
			{
				mb.m_EnabledState = true;
				Send(mb, "OnEnable");
			}
		}

		static void DeactivateComponent(MonoBehaviour mb)
		{
			if (!mb.m_EnabledState) return;
			mb.m_EnabledState = false;
			Send(mb, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Transform t in Subtree(go.transform))
			{
				foreach (Component c in t.m_GameObject.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (!active)
					{
						DeactivateComponent(mb);
						StopCoroutines(mb, co => true);
					}
					else if (s_Building > 0) s_Pending.Add(mb);
					else ActivateComponent(mb);
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.enabled) DeactivateComponent(mb);
			else if (s_Building > 0) s_Pending.Add(mb);
			else ActivateComponent(mb);
		}

		internal static IEnumerable<Component> FindAll(Type type)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!IsLive(go)) continue;
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!s_Methods.TryGetValue(type, out cache)) s_Methods[type] = cache = new Dictionary<string, MethodInfo>();
			MethodInfo mi;
			if (cache.TryGetValue(name, out mi)) return mi;
			for (Type t = type; t != null && mi == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { mi = m; break; }
			cache[name] = mi;
			return mi;
		}

		static object Call(object target, MethodInfo mi, object arg)
		{
			try
			{
				object[] args = mi.GetParameters().Length == 0 ? null : new object[] { arg };
				return mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception ex)
			{
				Report(ex);
				return null;
			}
		}

		internal static void Report(Exception ex)
		{
			if (!ex.Data.Contains("engine.reported"))
			{
				ex.Data["engine.reported"] = true;
				Console.Out.WriteLine("Exception: " + ex);
			}
			// With throwOnException set, as it is by default, an exception from a message, invoke
			// or coroutine is rethrown and ends the frame; Unity logs it and carries on with the
			// other scripts.
			if (throwOnException) ExceptionDispatchInfo.Capture(ex).Throw();
		}

		internal static void Send(MonoBehaviour mb, string message, object arg = null)
		{
			MethodInfo mi = FindMethod(mb.GetType(), message);
			if (mi == null) return;
			object result = Call(mb, mi, arg);
			if (result is IEnumerator e && message == "Start") StartCoroutine(mb, e, message);
		}

		internal static object CallByName(MonoBehaviour mb, string name)
		{
			MethodInfo mi = FindMethod(mb.GetType(), name);
			if (mi == null)
			{
				Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist.");
				return null;
			}
			return Call(mb, mi, null);
		}

		static void SendAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed) Send(mb, message);
		}

		static void StartPass()
		{
			while (true)
			{
				List<MonoBehaviour> todo = s_Behaviours.Where(b => !b.m_Started && b.m_EnabledState && !b.m_Destroyed).ToList();
				if (todo.Count == 0) return;
				foreach (MonoBehaviour mb in todo)
				{
					if (mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) continue;
					mb.m_Started = true;
					Send(mb, "Start");
				}
			}
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!IsLive(mb.m_GameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = mb, m_Name = name };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Finish(co); Report(ex); return; }
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co.m_ResumeFrame = Time.frameCount + 1;
				co.m_ResumeTime = 0;
				co.m_EndOfFrame = false;
				if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.m_ResumeTime = Time.s_Time + w.m_Seconds - 1e-5;
				else if (y is WaitForEndOfFrame)
				{
					co.m_EndOfFrame = true;
					if (s_InFrame && !s_InEndOfFrame) co.m_ResumeFrame = Time.frameCount;
				}
				else if (y is Coroutine c && !c.m_Done)
				{
					co.m_WaitingOn = c;
					c.m_Waiters.Add(co);
				}
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			if (co.m_Done) return;
			co.m_Done = true;
			foreach (Coroutine w in co.m_Waiters.ToArray())
			{
				if (w.m_Done || w.m_WaitingOn != co) continue;
				w.m_WaitingOn = null;
				Step(w);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_WaitingOn != null || co.m_EndOfFrame != endOfFrame) continue;
				if (Time.frameCount < co.m_ResumeFrame || Time.s_Time < co.m_ResumeTime) continue;
				co.m_EndOfFrame = false;
				Step(co);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == (object)mb && !co.m_Done && match(co)) co.m_Done = true;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float time)
		{
			s_Invokes.Add(new InvokeEntry { target = mb, name = name, time = Time.s_Time + time - 1e-5 });
		}

		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			s_Invokes.RemoveAll(i => i.target == (object)mb && (name == null || i.name == name));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return s_Invokes.Any(i => i.target == (object)mb && i.name == name);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e) || Time.s_Time < e.time) continue;
				s_Invokes.Remove(e);
				if (!e.target.m_Destroyed) CallByName(e.target, e.name);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
		}

		static void ProcessDestroys()
		{
			List<KeyValuePair<Object, double>> due = s_Destroys.Where(d => d.Value <= Time.s_Time + 1e-5).ToList();
			foreach (var d in due) s_Destroys.Remove(d);
			foreach (var d in due) DoDestroy(d.Key);
		}

		internal static void DoDestroy(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (IsLive(go))
					foreach (Transform t in Subtree(go.transform))
						foreach (Component c in t.m_GameObject.m_Components.ToArray())
							if (c is MonoBehaviour mb) DeactivateComponent(mb);
				foreach (Transform t in Subtree(go.transform))
					foreach (Component c in t.m_GameObject.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Awoken) Send(mb, "OnDestroy");
				Transform tr = go.transform;
				if (tr.m_Parent != null) tr.m_Parent.m_Children.Remove(tr);
				MarkDestroyed(go);
				s_Objects.RemoveAll(o => o.m_Destroyed);
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				if (comp is MonoBehaviour mb)
				{
					DeactivateComponent(mb);
					if (mb.m_Awoken) Send(mb, "OnDestroy");
				}
				MarkDestroyed(comp);
				comp.m_GameObject.m_Components.Remove(comp);
			}
			else obj.m_Destroyed = true;
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		static void MarkDestroyed(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null)
			{
				obj.m_Destroyed = true;
				if (obj is MonoBehaviour mb)
				{
					StopCoroutines(mb, c => true);
					CancelInvokes(mb, null);
				}
				return;
			}
			foreach (Transform t in Subtree(go.transform))
			{
				t.m_GameObject.m_Destroyed = true;
				foreach (Component c in t.m_GameObject.m_Components) MarkDestroyed(c);
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation, bool place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (srcRoot == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<Transform> srcs = Subtree(srcRoot.transform).ToList();
			foreach (Transform st in srcs)
			{
				GameObject sg = st.m_GameObject, dg = new GameObject(sg.name, false);
				dg.m_ActiveSelf = sg.m_ActiveSelf;
				dg.tag = sg.tag;
				dg.layer = sg.layer;
				map[sg] = dg;
				foreach (Component sc in sg.m_Components)
				{
					if (sc.m_Destroyed) continue;
					Component dc = (Component)Activator.CreateInstance(sc.GetType(), true);
					dc.m_GameObject = dg;
					dg.m_Components.Add(dc);
					map[sc] = dc;
				}
			}
			foreach (Transform st in srcs)
			{
				Transform dt = (Transform)map[st];
				dt.m_LocalPosition = st.m_LocalPosition;
				dt.m_LocalRotation = st.m_LocalRotation;
				dt.m_LocalScale = st.m_LocalScale;
				if (st != srcRoot.transform)
				{
					dt.m_Parent = (Transform)map[st.m_Parent];
					dt.m_Parent.m_Children.Add(dt);
				}
			}
			foreach (Transform st in srcs)
				foreach (Component sc in st.m_GameObject.m_Components)
					if (!sc.m_Destroyed) CopyFields(sc, map[sc], map);
			GameObject root = (GameObject)map[srcRoot];
			root.name = srcRoot.name + "(Clone)";
			root.transform.m_LocalPosition = place ? position.Value : srcRoot.transform.position;
			root.transform.m_LocalRotation = place ? rotation : srcRoot.transform.rotation;
			foreach (Transform st in srcs)
				foreach (Component sc in st.m_GameObject.m_Components)
					if (!sc.m_Destroyed && map[sc] is MonoBehaviour mb) InsertBehaviour(mb);
			if (IsLive(root)) ActivationChanged(root, true);
			return (Object)map[original];
		}

		static bool Skip(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Transform) || t == typeof(object); }

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			// Every instance field without NonSerialized is copied, private ones and auto-property
			// backing fields included; Unity's Instantiate copies only serialized fields, so
			// public or SerializeField ones.
			for (Type t = src.GetType(); !Skip(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			Type type = v.GetType();
			if (v is Object) return v;
			if (v is Array arr)
			{
				Array copy = (Array)arr.Clone();
				map[v] = copy;
				Type et = type.GetElementType();
				if (!et.IsPrimitive && et != typeof(string))
					for (int i = 0; i < copy.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[v] = list;
				foreach (object o in (IList)v) list.Add(CloneValue(o, map));
				return list;
			}
			if (type.IsValueType)
			{
				if (type.Assembly == typeof(object).Assembly || type.Assembly == typeof(Engine).Assembly) return v;
				object boxed = v;
				object copy = Activator.CreateInstance(type);
				CopyFields(boxed, copy, map);
				return copy;
			}
			// plain serializable classes are copied by value, as Unity's serializer does
			if ((type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			// Any other reference, such as a Dictionary, a delegate or an instance of a class not
			// marked Serializable, is shared by the original and the clone here, whereas Unity
			// does not copy such fields at all.
			return v;
		}
	}
}
