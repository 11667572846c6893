/*
 * Decides in Start whether cheats are on, from the "cheats.enabled" PlayerPrefs value or a
 * "--enableCheats" command-line argument. When they are off, it disables itself so OnGUI stops
 * running and destroys the injected console's GameObject. While enabled, every KeyDown seen in
 * OnGUI is passed to each registered listener whose modifiers and key match exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QFSW.QC;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Player
{
    public class DebugCheats : MonoBehaviour
    {
        private struct ListenerInfo
        {
            public EventModifiers EventModifiers { get; set; }
            public KeyCode KeyCode { get; set; }
            public Action Action { get; set; }
        }

        /// <summary>
        /// Zenject fills this by injection, and Start dereferences it, so it must be bound before
        /// Start runs.
        /// </summary>
        [Inject] private QuantumConsole quantumConsole;
        
        private readonly List<ListenerInfo> listeners = new List<ListenerInfo>();

        public void Start()
        {
            var isEnabled = GetIsEnabled();
            enabled = isEnabled;
            if (!isEnabled)
                Destroy(quantumConsole.gameObject);
        }

        public void OnGUI()
        {
            var currentEvent = Event.current;
            if (currentEvent.type == EventType.KeyDown)
            {
                // Actions must not add or remove listeners while they run, because List<T>
                // enumeration throws when the list changes.
                foreach (var listenerInfo in listeners)
                {
                    // Modifiers must match exactly, so a listener for Ctrl+K does not fire when
                    // Shift is also held.
                    if (currentEvent.modifiers == listenerInfo.EventModifiers &&
                        currentEvent.keyCode == listenerInfo.KeyCode)
                    {
                        listenerInfo.Action();
                    }
                }
            }
        }

        /// <summary>
        /// Duplicates are not checked, so registering the same key twice runs both actions on one
        /// press.
        /// </summary>
        public void AddListener(EventModifiers modifier, KeyCode keyCode, Action action)
        {
            listeners.Add(new ListenerInfo
            {
                EventModifiers = modifier,
                KeyCode = keyCode,
                Action = action
            });
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        private bool GetIsEnabled()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so cheats stay off unless the value
            // is 1 or the argument is given.
            return PlayerPrefs.GetInt("cheats.enabled") == 1 || GetHasArg("--enableCheats");
        }

        private static bool GetHasArg(string name)
        {
            // Element 0 is the executable path; each argument is logged with its index before an
            // exact, case-sensitive match.
            var args = Environment.GetCommandLineArgs();
            for (var i = 0; i < args.Length; i++)
            {
                Debug.LogFormat("{0} : {1}", i, args[i]);
            }
            return args.Contains(name);
        }
    }
}
