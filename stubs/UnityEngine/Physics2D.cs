// Stand-in for the Unity engine: 2D colliders, trigger enter/exit from overlapping shapes, and raycasts.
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

		// the shape's points in the world, through the whole transform chain
		internal Vector2[] WorldPoints()
		{
			Vector2[] pts = LocalPoints();
			if (pts == null)
				return null;
			Transform t = transform;
			Vector2[] w = new Vector2[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				w[i] = t.TransformPoint(pts[i] + offset);
			return w;
		}

		// world axis-aligned box of the collider's shape
		internal virtual bool WorldBox(out Vector2 lo, out Vector2 hi)
		{
			lo = hi = Vector2.zero;
			Vector2[] pts = WorldPoints();
			if (pts == null || pts.Length == 0) return false;
			lo = new Vector2(float.MaxValue, float.MaxValue);
			hi = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector2 w in pts)
			{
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

		struct Box { public Collider2D c; public Rigidbody2D rb; public Vector2 lo, hi; public Vector2[] pts; }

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
				b.pts = c.WorldPoints();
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
					if (a.lo.y > b.hi.y || b.lo.y > a.hi.y || !Touch(a, b)) continue;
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
				if (b.pts != null)
					tmin = Hit(b, origin, d * distance) * distance;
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

		// the shapes themselves, as in Unity: circles by centre and radius, boxes and polygons by
		// outline and inside, edge colliders by their segments alone
		static bool Touch(Box a, Box b)
		{
			if (a.pts == null && b.pts == null)
				return Vector2.Distance(a.lo + a.hi, b.lo + b.hi) / 2f <= (a.hi.x - a.lo.x + b.hi.x - b.lo.x) / 2f;
			if (a.pts == null)
				return Touch(b, a);
			if (b.pts == null)
				return Inside(a, (b.lo + b.hi) / 2f) || Near(a, (b.lo + b.hi) / 2f, (b.hi.x - b.lo.x) / 2f);
			for (int i = 0; i < Segments(a); i++)
				for (int j = 0; j < Segments(b); j++)
					if (Cross(a.pts[i], a.pts[(i + 1) % a.pts.Length], b.pts[j], b.pts[(j + 1) % b.pts.Length]) < float.PositiveInfinity)
						return true;
			return Inside(a, b.pts[0]) || Inside(b, a.pts[0]);
		}

		// fraction of the way along ray (from o) to the shape: 0 from inside, else its nearest segment crossed
		static float Hit(Box b, Vector2 o, Vector2 ray)
		{
			if (Inside(b, o))
				return 0f;
			float best = float.PositiveInfinity;
			for (int i = 0; i < Segments(b); i++)
				best = Mathf.Min(best, Cross(o, o + ray, b.pts[i], b.pts[(i + 1) % b.pts.Length]));
			return best;
		}

		// a box's or polygon's outline closes, an edge collider's line does not
		static int Segments(Box b)
		{
			return b.c is EdgeCollider2D ? b.pts.Length - 1 : b.pts.Length;
		}

		// p inside a box or polygon (even-odd rule); an edge collider has no inside
		static bool Inside(Box b, Vector2 p)
		{
			bool inside = false;
			if (b.c is EdgeCollider2D)
				return false;
			for (int i = 0, j = b.pts.Length - 1; i < b.pts.Length; j = i++)
			{
				Vector2 u = b.pts[i], v = b.pts[j];
				if ((u.y > p.y) != (v.y > p.y) && p.x < u.x + (v.x - u.x) * (p.y - u.y) / (v.y - u.y))
					inside = !inside;
			}
			return inside;
		}

		// a segment of the shape within r of p
		static bool Near(Box b, Vector2 p, float r)
		{
			for (int i = 0; i < Segments(b); i++)
			{
				Vector2 u = b.pts[i], v = b.pts[(i + 1) % b.pts.Length];
				float t = Mathf.Clamp01(Vector2.Dot(p - u, v - u) / (v - u).sqrMagnitude);
				if (Vector2.Distance(p, u + (v - u) * t) <= r)
					return true;
			}
			return false;
		}

		// where along pq (0 to 1) it crosses rs, or infinity if it does not
		static float Cross(Vector2 p, Vector2 q, Vector2 r, Vector2 s)
		{
			float d = Det(q - p, s - r), t = Det(r - p, s - r) / d, u = Det(r - p, q - p) / d;
			return t >= 0f && t <= 1f && u >= 0f && u <= 1f ? t : float.PositiveInfinity;
		}

		static float Det(Vector2 a, Vector2 b)
		{
			return a.x * b.y - a.y * b.x;
		}
	}
}
