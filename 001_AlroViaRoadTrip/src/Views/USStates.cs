using AlroVia.GameKit.UI;
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// The state map; scales itself on Start and can hide every state for an animated reveal.
    /// </summary>
    public class USStates : CanvasGroupBehaviour
    {
        [SerializeField]
        private List<USState> states;

        public List<USState> States { get => states; set => states = value; }

        public void Start()
        {
            AdjustScale();
        }

        /// <summary>
        /// Adjusts the scale to design pattern.
        /// </summary>
        public void AdjustScale()
        {
            var s = CalcScale();
            Debug.Log($"size {RectTransform.rect.size} scale {s}");
            RectTransform.localScale = new Vector3(s, s, s);
        }

        /// <summary>
        /// Scales every state, its shadow and its label down to zero.
        /// </summary>
        public void ScaleOut()
        {
            // Shadows and labels are zeroed too, since they are scaled separately from their
            // state.
            foreach (USState state in states)
            {
                state.RectTransform.localScale = Vector3.zero;
                state.Shadow.rectTransform.localScale = Vector3.zero;
                state.Label.rectTransform.localScale = Vector3.zero;
            }
        }
    }
}
