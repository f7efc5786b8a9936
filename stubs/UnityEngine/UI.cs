// Stand-in for the Unity engine's UI and events: controls keep their values and raise their events.
// It leaves out layout, drawing and pointer handling (a host sets values as a finger would).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
        public bool supportRichText = true;
    }

    public class RawImage : Behaviour
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class InputField : Behaviour
    {
        string current = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get => current;
            set => onValueChanged.Change(ref current, value);
        }
    }

    public class Slider : Behaviour
    {
        float current;
        public bool interactable = true;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            set => onValueChanged.Change(ref current, value);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    interface IRemappable
    {
        object Remapped(Func<object, object> remap);
    }

    public class UnityEvent<T0> : IRemappable
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }

        /// <summary>Sets a control's value and raises the event when the value changes.</summary>
        internal void Change(ref T0 current, T0 value)
        {
            if (!EqualityComparer<T0>.Default.Equals(current, value))
            {
                current = value;
                Invoke(value);
            }
        }

        object IRemappable.Remapped(Func<object, object> remap)
        {
            return new UnityEvent<T0> { listeners = (List<UnityAction<T0>>)remap(listeners) };
        }
    }
}
