// Stand-in for the Unity engine: camera, renderers, materials, textures, sprites, particles, animator and audio.
// They hold their values and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		internal static List<Camera> s_All = new List<Camera>();
		float m_Aspect = -1f;

		public Camera() { s_All.Add(this); }

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; } set { m_Aspect = value; } }

		// the first enabled camera tagged MainCamera on an active object
		public static Camera main
		{
			get
			{
				s_All.RemoveAll(c => c.m_Destroyed);
				foreach (Camera c in s_All)
					if (c.enabled && c.m_GameObject.CompareTag("MainCamera") && Engine.IsLive(c.m_GameObject)) return c;
				return null;
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		// orthographic, camera rotation ignored (2D)
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position, v = ScreenToViewportPoint(p);
			return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width, ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(p);
			o.z = transform.position.z;
			// The ray always points along world forward, unlike Unity, which uses the camera's own
			// forward.
			return new Ray(o, Vector3.forward);
		}
	}

	public class Texture : Object
	{
		public int width { get; set; } = 1;
		public int height { get; set; } = 1;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		/// <summary>
		/// Returns an empty sprite and ignores the texture, rect and pivot, unlike Unity, which
		/// builds the sprite from them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}

	public class Material : Object
	{
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
		public void SetColor(string name, Color value) { m_Colors[name] = value; }
		public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
		public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return m_Offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
		public Vector2 GetTextureScale(string name) { Vector2 v; return m_Scales.TryGetValue(name, out v) ? v : Vector2.one; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[1];
		[NonSerialized] bool m_Instanced;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		// like Unity, .material gives this renderer its own copy of the shared material
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_Materials[0] = m_Materials[0] == null ? new Material() : new Material(m_Materials[0]);
					m_Instanced = true;
				}
				return m_Materials[0];
			}
			set { m_Materials[0] = value; m_Instanced = true; }
		}
		public Material sharedMaterial
		{
			get { if (m_Materials[0] == null) m_Materials[0] = new Material(); return m_Materials[0]; }
			set { m_Materials[0] = value; m_Instanced = false; }
		}
		public Material[] materials
		{
			// Only the first material gets its own copy here, while Unity's materials copies each
			// one.
			get { Material m = material; return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null && value.Length > 0 ? (Material[])value.Clone() : new Material[1]; m_Instanced = true; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public sealed class ParticleSystem : Component
	{
		public float emissionRate { get; set; } = 10f;
		public bool isPlaying { get; private set; }

		public void Play() { SetPlaying(true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { if (withChildren) SetPlaying(false); else isPlaying = false; }
		/// <summary>
		/// Clear and Emit do nothing here, while in Unity they remove or emit particles.
		/// </summary>
		public void Clear() { }
		public void Emit(int count) { }

		// like Unity, Play and Stop reach the particle systems below this one too
		void SetPlaying(bool playing)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = playing;
		}
	}

	public sealed class Animator : Behaviour
	{
		Dictionary<string, object> m_Params = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public bool GetBool(string name) { object v; return m_Params.TryGetValue(name, out v) && v is bool b && b; }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		public float GetFloat(string name) { object v; return m_Params.TryGetValue(name, out v) && v is float f ? f : 0f; }
		/// <summary>
		/// The trigger stays true until ResetTrigger, unlike Unity, where a transition that uses it
		/// also resets it.
		/// </summary>
		public void SetTrigger(string name) { m_Params[name] = true; }
		public void ResetTrigger(string name) { m_Params[name] = false; }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		bool m_Playing;
		float m_Start;

		// a clip that does not loop stops after its length (in real time)
		public bool isPlaying { get { return m_Playing && clip != null && (loop || Time.unscaledTime - m_Start < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)); } }
		public void Play() { m_Playing = true; m_Start = Time.unscaledTime; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		/// <summary>
		/// Both PlayOneShot overloads do nothing and leave isPlaying unchanged, while Unity plays
		/// the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
		public bool interactable { get; set; } = true;
	}
}
