// Stand-in for UnityEngine.UI: the widgets keep their values; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
            if (sprite != null)
                rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public sealed class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public sealed class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public sealed class Toggle : Behaviour
    {
        bool m_IsOn;

        public Toggle.ToggleEvent onValueChanged { get; } = new ToggleEvent();

        /// <summary>A change raises onValueChanged, as a tap on the toggle does.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public sealed class Scrollbar : Behaviour
    {
        float m_Size;

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }

    public sealed class Slider : Behaviour
    {
        float m_Value;

        public float value
        {
            get { return m_Value; }
            // Unlike Unity's Slider, setting the value raises no onValueChanged, and the range is
            // fixed at 0 to 1.
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }
}
