/*
 * Holds the current scene transition state and a completion callback as plain settable properties;
 * nothing here acts on them, so other components set and read both.
 */
using UnityEngine;
using System;
using Zenject;
using AlroVia.RoadTrip.Audio;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace AlroVia.RoadTrip.Core
{
    public class TransitionManager : MonoBehaviour
    {
        public enum State
        {
            None,
            FromMap,
            ReturnToMap,
            ReturnToMainMenu
        }

        public State TransitionState { get; set; }

        public Action OnTransitionComplete { get; set; }
    }
}
