// Stand-in for Unity's UI: the widgets the game's scripts use, firing their events as Unity does when their value changes.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call) => listeners += call;
        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : Behaviour
    {
        bool m_IsOn;
        ToggleGroup m_Group;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group = value; value.toggles.Add(this); }
        }

        // In a group one toggle stays on: switching it off switches it back on, switching another on switches the rest off.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (m_Group != null && (m_IsOn || !m_Group.toggles.Exists(t => t.m_IsOn)))
                {
                    m_IsOn = true;
                    foreach (Toggle other in m_Group.toggles)
                        if (other != this)
                            other.isOn = false;
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class Slider : Behaviour
    {
        float m_Value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => m_Value;
            // No clamping here, whereas Unity's Slider keeps value between minValue and maxValue,
            // 0 and 1 by default.
            set
            {
                if (m_Value == value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Derives from Slider here. In Unity, Scrollbar is its own control, with value kept between 0
    /// and 1.
    /// </summary>
    public class Scrollbar : Slider
    {
        public float size { get; set; }
    }
}
