// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and the two namespaces
// the scripts only import (UnityEngine.SceneManagement, UnityEngine.EventSystems).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class InputField : Component
    {
        public string text = string.Empty;
    }

    public class Button : Component
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public Image image { get { return GetComponent<Image>(); } }
    }

    public class ToggleGroup : Component { }

    public class Toggle : Component
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool mIsOn;

        /// <summary>Host: the group the toggle belongs to, as set in the scene.</summary>
        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>onValueChanged fires only on a change; switching one on first switches off the others in its group.</summary>
        public bool isOn
        {
            get { return mIsOn; }
            set
            {
                if (mIsOn == value) return;
                mIsOn = value;
                // Only toggles under the group's own object are switched off here; Unity's
                // ToggleGroup tracks every toggle assigned to it, wherever it sits in the
                // hierarchy.
                if (value && group != null)
                    foreach (var other in group.GetComponentsInChildren<Toggle>(true).Where(t => t != this && t.group == group)) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
