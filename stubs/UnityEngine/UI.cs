// Stand-in for Unity's UI (Canvas, UnityEngine.UI): plain holders of the values the game sets, no drawing or layout.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Canvas : Behaviour { }

	[Serializable]
	public class RectOffset
	{
		public int left, right;
	}
}

namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(540, 960);
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
	}

	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class RawImage : Graphic
	{
		[SerializeField] Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Button : MonoBehaviour
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] bool m_Interactable = true;
		/// <summary>
		/// No input reaches this stub, so onClick runs only when invoked directly, unlike Unity's
		/// button.
		/// </summary>
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] Transform m_Content;
		public Transform content { get { return m_Content; } set { m_Content = value; } }
		/// <summary>
		/// Only stored here; Unity's setter scrolls the content to that position.
		/// </summary>
		public float horizontalNormalizedPosition { get; set; }
		public Vector2 velocity { get; set; }
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class HorizontalLayoutGroup : MonoBehaviour
	{
		[SerializeField] RectOffset m_Padding = new RectOffset();
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}
}
