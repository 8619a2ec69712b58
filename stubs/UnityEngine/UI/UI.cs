// Stand-in for the Unity engine (UnityEngine.UI): graphics (Text, Image, RawImage) and controls (Button, Slider).
// Nothing is drawn; the host clicks and drags them. Not the real engine.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A graphic's object has a RectTransform, made when the graphic is added.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { gameObject.UseRectTransform(); return (RectTransform)transform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>What a tap does: invokes onClick only on an active, enabled, interactable button. True if it did.</summary>
        public bool Click()
        {
            if (!IsActive() || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }
        public void OnPointerClick(PointerEventData eventData) => Click();
    }

    public class Slider : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public Direction direction;
        public float minValue, maxValue = 1f;
        float val;

        /// <summary>Clamped to minValue..maxValue; a change invokes onValueChanged.</summary>
        public float value
        {
            get => val;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == val) return;
                val = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, val);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }

        /// <summary>A drag moves the value by the pointer's travel along the slider's direction over its rect size.</summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            Vector2 size = rectTransform.sizeDelta;
            float d;
            switch (direction)
            {
                case Direction.RightToLeft: d = -eventData.delta.x / size.x; break;
                case Direction.BottomToTop: d = eventData.delta.y / size.y; break;
                case Direction.TopToBottom: d = -eventData.delta.y / size.y; break;
                default: d = eventData.delta.x / size.x; break;
            }
            normalizedValue += d;
        }
        RectTransform rectTransform { get { gameObject.UseRectTransform(); return (RectTransform)transform; } }
    }
}
