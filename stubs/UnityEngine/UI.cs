// Plain stand-in for Unity's UI: Graphic, Image, Text, Button, Slider, Toggle, ToggleGroup, ScrollRect,
// InputField, Canvas, GraphicRaycaster and mesh effects. Nothing is drawn; the values are kept.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public enum TextAnchor { UpperCenter, MiddleCenter }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float _fillAmount = 1;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;
        /// <summary>Stand-in only, not Unity API: the vertices of the last rebuild, after the mesh effects.</summary>
        [System.NonSerialized] public UIVertex[] vertices = new UIVertex[0];
        [System.NonSerialized] string built;
        [System.NonSerialized] bool shown;

        /// <summary>As the engine's graphic rebuild at the end of a frame: a Text just enabled, or whose
        /// text changed, builds a quad per visible character (its line's top and bottom y; no layout, no
        /// font) and hands them to each enabled mesh effect on its object.</summary>
        internal void Rebuild()
        {
            bool now = isActiveAndEnabled;
            if (now && (!shown || built != text))
            {
                built = text;
                VertexHelper vh = new VertexHelper();
                string[] lines = (text ?? "").Split('\n');
                for (int l = 0; l < lines.Length; l++)
                    for (int i = 0; i < lines[l].Length; i++)
                        if (!char.IsWhiteSpace(lines[l][i]))
                            foreach (Vector2 corner in new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) })
                                vh.AddVert(new UIVertex { position = new Vector3(i + corner.x, -l - corner.y, 0), color = color });
                foreach (BaseMeshEffect effect in gameObject.GetComponents<BaseMeshEffect>())
                    if (effect.isActiveAndEnabled) effect.ModifyMesh(vh);
                vertices = vh.ToArray();
            }
            shown = now;
        }
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
    }

    public class Slider : Behaviour
    {
        public float minValue = 0;
        public float maxValue = 1;
        float _value;

        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    /// <summary>A click turns it on or off (in a group: on, turning the group's others off); each change calls onValueChanged.</summary>
    public class Toggle : Behaviour, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool _isOn;

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (value == _isOn) return;
                _isOn = value;
                if (value && group != null)
                    foreach (Toggle other in group.transform.GetComponentsInChildren<Toggle>())
                        if (other != this && other.group == group) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (group == null || !isOn) isOn = !isOn;
        }
    }

    /// <summary>Groups the toggles under it that name it: one of them on at a time.</summary>
    public class ToggleGroup : Behaviour { }

    /// <summary>A drag moves the content sideways: the normalized position changes by the drag's
    /// width over the part of the content (wider than the view) that can scroll.</summary>
    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public float horizontalNormalizedPosition;
        public RectTransform content;
        float lastX;

        public void OnBeginDrag(PointerEventData eventData) { lastX = Input.mousePosition.x; }

        public void OnDrag(PointerEventData eventData)
        {
            float range = content == null ? 0 : content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x;
            if (range > 0) horizontalNormalizedPosition = Mathf.Clamp01(horizontalNormalizedPosition - (Input.mousePosition.x - lastX) / range);
            lastX = Input.mousePosition.x;
        }

        public void OnEndDrag(PointerEventData eventData) { OnDrag(eventData); }
    }

    public class InputField : Behaviour
    {
        public class SubmitEvent : UnityEvent<string> { }

        /// <summary>Invoked by the host when typing into the field ends.</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        /// <summary>The Text that shows what was typed.</summary>
        public Text textComponent;
        public TouchScreenKeyboardType keyboardType;
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                if (textComponent != null) textComponent.text = _text;
            }
        }
    }

    public class GraphicRaycaster : Behaviour { }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public int currentVertCount { get { return vertices.Count; } }

        public void AddVert(UIVertex v) { vertices.Add(v); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }

        public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }

        internal UIVertex[] ToArray() { return vertices.ToArray(); }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>True when the mouse is over an active object with a collider.</summary>
        public bool IsPointerOverGameObject()
        {
            RaycastHit hit;
            return Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit);
        }
    }
}
