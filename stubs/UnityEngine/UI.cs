// Stand-in for the Unity engine: uGUI (UnityEngine.UI), its event system interfaces (UnityEngine.EventSystems),
// the UnityEvent its controls raise (UnityEngine.Events) and the UnityEngine.SocialPlatforms namespace. They
// hold their values and draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEvent<T0>
	{
		UnityAction<T0> m_Calls;

		public void AddListener(UnityAction<T0> call)
		{
			m_Calls += call;
		}

		public void Invoke(T0 arg0)
		{
			if (m_Calls != null)
				m_Calls(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData { }

	public class AxisEventData : BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform
		{
			get { return transform as RectTransform ?? (RectTransform)gameObject.AddComponent(typeof(RectTransform)); }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get; set; } = 14;
		/// <summary>
		/// The width is estimated as half the font size per character (10 characters at size 14
		/// give 70), while Unity measures the font's glyphs.
		/// </summary>
		public virtual float preferredWidth { get { return m_Text.Length * fontSize * 0.5f; } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public virtual void OnMove(AxisEventData eventData) { }
	}

	public class Button : Selectable { }

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		Vector2 m_PrevPosition;

		public RectTransform content { get; set; }
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		// as in Unity, a position moved since the last frame is reported after Update
		void LateUpdate()
		{
			Vector2 position = new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
			if (position == m_PrevPosition)
				return;
			m_PrevPosition = position;
			onValueChanged.Invoke(position);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum UserScope { Global, FriendsOnly }
	public enum TimeScope { Today, Week, AllTime }
}
