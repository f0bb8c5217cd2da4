// Stand-in for Unity's UI components (UnityEngine.UI, Canvas, UIBehaviour, ScrollRect) (Unity engine, not available here).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Unset, this stub returns null; Unity's Graphic returns its default material.
        /// </summary>
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float min, max = 1f, v;
        public float minValue { get => min; set { min = value; this.value = v; } }
        public float maxValue { get => max; set { max = value; this.value = v; } }
        public float value { get => v; set => v = Mathf.Clamp(value, min, max); }
    }

    /// <summary>A vertical drag moves the content by the pointer's movement.</summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public void OnDrag(PointerEventData eventData)
        {
            // Only the raw vertical delta moves content here; Unity's ScrollRect converts to local
            // space and applies bounds and elasticity.
            content.anchoredPosition += new Vector2(0, eventData.delta.y);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
