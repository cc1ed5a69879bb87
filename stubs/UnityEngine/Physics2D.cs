// Stand-in for the Unity engine: 2D colliders, trigger enter/exit from overlapping bounds, and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		internal static List<Collider2D> s_All = new List<Collider2D>();

		public Collider2D() { s_All.Add(this); }

		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Bounds bounds
		{
			get
			{
				Vector2 lo, hi;
				if (!WorldBox(out lo, out hi)) return new Bounds(transform.position, Vector3.zero);
				Bounds b = new Bounds();
				b.SetMinMax(new Vector3(lo.x, lo.y, transform.position.z), new Vector3(hi.x, hi.y, transform.position.z));
				return b;
			}
		}

		internal virtual Vector2[] LocalPoints() { return null; }

		// world axis-aligned box of the collider's shape through the whole transform chain
		internal virtual bool WorldBox(out Vector2 lo, out Vector2 hi)
		{
			lo = hi = Vector2.zero;
			Vector2[] pts = LocalPoints();
			if (pts == null || pts.Length == 0) return false;
			Transform t = transform;
			lo = new Vector2(float.MaxValue, float.MaxValue);
			hi = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector2 p in pts)
			{
				Vector2 w = t.TransformPoint(p + offset);
				lo = Vector2.Min(lo, w);
				hi = Vector2.Max(hi, w);
			}
			return true;
		}

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		internal bool Live { get { return !m_Destroyed && enabled && Engine.IsLive(m_GameObject); } }
	}

	public sealed class Rigidbody2D : Component
	{
		public bool isKinematic { get; set; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Vector2[] LocalPoints()
		{
			Vector2 h = size / 2f;
			return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override bool WorldBox(out Vector2 lo, out Vector2 hi)
		{
			Vector2 c = transform.TransformPoint(offset);
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			lo = c - new Vector2(r, r);
			hi = c + new Vector2(r, r);
			return true;
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];
		internal override Vector2[] LocalPoints() { return points; }
	}

	public sealed class EdgeCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		internal override Vector2[] LocalPoints() { return points; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{

		struct Box { public Collider2D c; public Rigidbody2D rb; public Vector2 lo, hi; }

		static List<KeyValuePair<Collider2D, Collider2D>> s_Contacts = new List<KeyValuePair<Collider2D, Collider2D>>();

		internal static void Reset()
		{
			s_Contacts.Clear();
			Collider2D.s_All.Clear();
		}

		static List<Box> LiveBoxes()
		{
			Collider2D.s_All.RemoveAll(c => c.m_Destroyed);
			List<Box> boxes = new List<Box>();
			foreach (Collider2D c in Collider2D.s_All)
			{
				Box b = new Box { c = c };
				if (!c.Live || !c.WorldBox(out b.lo, out b.hi)) continue;
				b.rb = c.attachedRigidbody;
				boxes.Add(b);
			}
			return boxes;
		}

		// after each fixed step (Unity's 2D rules: a trigger on one side, a Rigidbody2D on one side): trigger enter for new overlaps, exit for ended ones (or colliders gone)
		internal static void TriggerPass()
		{
			List<Box> boxes = LiveBoxes();
			boxes.Sort((a, b) => a.lo.x.CompareTo(b.lo.x));
			List<KeyValuePair<Collider2D, Collider2D>> now = new List<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count && boxes[j].lo.x <= boxes[i].hi.x; j++)
				{
					Box a = boxes[i], b = boxes[j];
					if (!a.c.isTrigger && !b.c.isTrigger) continue;
					// as in Unity, a pair needs a rigidbody on one side, and not the same one on both
					if ((object)a.rb == null && (object)b.rb == null || (object)a.rb == b.rb) continue;
					if (a.lo.y > b.hi.y || b.lo.y > a.hi.y) continue;
					now.Add(a.c.m_Id < b.c.m_Id ? new KeyValuePair<Collider2D, Collider2D>(a.c, b.c) : new KeyValuePair<Collider2D, Collider2D>(b.c, a.c));
				}
			now.Sort((p, q) => p.Key.m_Id != q.Key.m_Id ? p.Key.m_Id.CompareTo(q.Key.m_Id) : p.Value.m_Id.CompareTo(q.Value.m_Id));
			HashSet<KeyValuePair<Collider2D, Collider2D>> old = new HashSet<KeyValuePair<Collider2D, Collider2D>>(s_Contacts), cur = new HashSet<KeyValuePair<Collider2D, Collider2D>>(now);
			List<KeyValuePair<Collider2D, Collider2D>> before = s_Contacts;
			s_Contacts = now;
			foreach (var p in before)
				if (!cur.Contains(p))
				{
					Send(p.Key, p.Value, "OnTriggerExit2D");
					Send(p.Value, p.Key, "OnTriggerExit2D");
				}
			foreach (var p in now)
				if (!old.Contains(p))
				{
					Send(p.Key, p.Value, "OnTriggerEnter2D");
					Send(p.Value, p.Key, "OnTriggerEnter2D");
				}
		}

		// like Unity, trigger messages go to the collider's object and its rigidbody's object,
		// also reach disabled scripts, but not inactive objects
		static void Send(Collider2D self, Collider2D other, string message)
		{
			if (self.m_Destroyed || !Engine.IsLive(self.m_GameObject)) return;
			Send(self.m_GameObject, other, message);
			Rigidbody2D rb = self.attachedRigidbody;
			if (rb != null && rb.m_GameObject != self.m_GameObject) Send(rb.m_GameObject, other, message);
		}

		static void Send(GameObject go, Collider2D other, string message)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) Engine.Send(mb, message, other);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 d = direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			foreach (Box b in LiveBoxes())
			{
				if ((layerMask & (1 << b.c.m_GameObject.layer)) == 0) continue;
				float tmin = 0f, tmax = distance;
				if (!Slab(origin.x, d.x, b.lo.x, b.hi.x, ref tmin, ref tmax) || !Slab(origin.y, d.y, b.lo.y, b.hi.y, ref tmin, ref tmax)) continue;
				if (tmin < bestT)
				{
					bestT = tmin;
					best = new RaycastHit2D { collider = b.c, point = origin + d * tmin, distance = tmin };
				}
			}
			return best;
		}

		static bool Slab(float o, float d, float lo, float hi, ref float tmin, ref float tmax)
		{
			if (Mathf.Abs(d) < 1e-9f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			tmin = Mathf.Max(tmin, t1);
			tmax = Mathf.Min(tmax, t2);
			return tmin <= tmax;
		}
	}
}
