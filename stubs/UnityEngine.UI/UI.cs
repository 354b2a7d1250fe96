// Stand-in for UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Toggle, ToggleGroup and
// Slider, with the value rules and events the scripts rely on. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>Sets the alpha at once; nothing is faded over time here.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        /// <summary>
        /// Empty here; in Unity it resizes the RectTransform to the sprite's native size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool m_IsOn;
        ToggleGroup m_Group;

        public UnityEvent<bool> onValueChanged { get; private set; } = new UnityEvent<bool>();
        public ToggleGroup group { get { return m_Group; } set { m_Group = value; if (value) value.RegisterToggle(this); } }
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (value && m_Group) m_Group.TurnOthersOff(this);
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        /// <summary>
        /// sendCallback is ignored here, so onValueChanged always fires; in Unity, false turns
        /// toggles off without notifying listeners.
        /// </summary>
        public void SetAllTogglesOff(bool sendCallback = true) { foreach (Toggle t in m_Toggles.ToArray()) t.isOn = false; }
        internal void TurnOthersOff(Toggle on) { foreach (Toggle t in m_Toggles.ToArray()) if (t != on && t.group == this) t.isOn = false; }
    }

    public class Slider : Selectable
    {
        float m_Value;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public UnityEvent<float> onValueChanged { get; private set; } = new UnityEvent<float>();
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
