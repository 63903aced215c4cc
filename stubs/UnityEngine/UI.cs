// Stand-in for UnityEngine.UI and UnityEngine.EventSystems: the UI components keep their values (nothing is drawn);
// the pointer is headless, so no UI element is ever under it.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour { public Color color = Color.white; }
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite, overrideSprite; }
	public struct SpriteState { public Sprite highlightedSprite; }
	public class Button : Behaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
		public Image image { get { return GetComponent<Image>(); } }
	}
	/// <summary>
	/// These are plain fields in this stub: setting Slider.value or Toggle.isOn neither clamps nor
	/// calls onValueChanged, as Unity's properties do.
	/// </summary>
	public class Slider : Behaviour { public float value; }
	public class Toggle : Behaviour { public bool isOn; }
	public class Scrollbar : Behaviour { public float size = 1, value; }
	public class LayoutElement : Behaviour { public float preferredWidth, preferredHeight, flexibleWidth, flexibleHeight; public bool ignoreLayout; }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current = new EventSystem();
		public bool IsPointerOverGameObject() { return false; }
	}
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public GameObject pointerDrag;
		public Vector2 position;
		public PointerEventData(EventSystem system) { }
	}
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IDropHandler { void OnDrop(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
