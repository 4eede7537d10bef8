// Stand-in for the engine's UI: UnityEngine.UI (Image, RawImage, Text, Button, Slider, Toggle),
// UnityEngine.Events (UnityEvent) and UnityEngine.EventSystems (pointer events).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) Stubs.Engine.Guard(() => l()); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) Stubs.Engine.Guard(() => l(arg0)); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => overridden ?? sprite; set => overridden = value; }
        /// <summary>
        /// Not clamped here, where the engine keeps fillAmount within 0 to 1.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
        Sprite overridden;

        // Sizes the rect to the sprite; a blank placeholder has no size of its own.
        public void SetNativeSize() { }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
    }

    public class Selectable : Behaviour
    {
        public ColorBlock colors { get; set; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float current;

        public SliderEvent onValueChanged { get; } = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue leaves the current value as it is, where the engine clamps
        /// it to the new range.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public RectTransform handleRect { get; set; }

        public float value
        {
            get => current;
            set
            {
                float clamped = value < minValue ? minValue : value > maxValue ? maxValue : value;
                if (current == clamped) return;
                // handleRect is not moved when the value changes, where the engine places the
                // handle to match.
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
