using System;
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class GUIController : Singleton<GUIController>
    {
        private Dictionary<string, Action<float>> eventListeners = new Dictionary<string, Action<float>>();

        public void AddEventListener(string eventTag, Action<float> listener)
        {
            Action<float> listeners;
            eventListeners.TryGetValue(eventTag, out listeners);
            eventListeners[eventTag] = listeners + listener;
        }

        /// <summary>
        /// Called by the GUI's sliders; passes the value to the listeners of the slider's tag.
        /// </summary>
        public void OnSliderChanged(string eventTag, float value)
        {
            Action<float> listeners;
            if (eventListeners.TryGetValue(eventTag, out listeners))
            {
                listeners(value);
            }
        }
    }
}
