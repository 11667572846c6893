/*
 * Drives a flashlight overlay whose pointer follows the mouse on its parent canvas. Each frame,
 * the pointer is moved by converting the mouse position from screen to world space and then to
 * canvas space through the main camera. OnShowHint stops that following and pins the pointer at a
 * given world position, and AdjustByDifficulty shrinks and darkens the light on harder modes.
 */
using AlroVia.GameKit;
using AlroVia.RoadTrip.Player;
using UnityEngine;
using UnityEngine.UI;
using RectTransformUtility = AlroVia.GameKit.RectTransformUtility;

namespace AlroVia.RoadTrip.Views
{
    public class Flashlight: MonoBehaviour
    {
        private RectTransform          canvasRectTransform;
        [SerializeField] private Image fill;
        [SerializeField] private RectTransform pointer;
        
        /// <summary>
        /// While true, Update moves the pointer to the mouse. OnShowHint sets it to false, and it
        /// stays false until something sets it back.
        /// </summary>
        public bool IsUpdated { get; set; }

        public void Start()
        {
            IsUpdated = true;
            // Only the direct parent is checked for a Canvas; if it has none, canvasRectTransform
            // stays unset.
            var canvas = transform.parent.GetComponent<Canvas>();

            if (canvas != null)
            {
                canvasRectTransform = canvas.GetComponent<RectTransform>();
            }
        }

        public void Update()
        {
            if (IsUpdated)
            {
                Vector3 worldPoint          = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                pointer.anchoredPosition = RectTransformUtility.WorldToCanvasPosition(canvasRectTransform, Camera.main, worldPoint);
            }
        }

        public void AdjustByDifficulty(PlayerSettings.Difficulty difficulty)
        {
            // On Timed or Hard, it halves the pointer in both dimensions and makes the fill almost
            // opaque black. Each such call halves the pointer again.
            if (difficulty == PlayerSettings.Difficulty.Timed || difficulty == PlayerSettings.Difficulty.Hard)
            {
                pointer.sizeDelta = new Vector2(pointer.sizeDelta.x * 0.5f, pointer.sizeDelta.y * 0.5f);
                fill.color        = new Color(0, 0, 0, 0.96f);
            }
        }

        /// <summary>
        /// Freezes mouse following and places the pointer over the hinted world position.
        /// </summary>
        public void OnShowHint(Vector3 position)
        {
            IsUpdated                = false;
            pointer.anchoredPosition = RectTransformUtility.WorldToCanvasPosition(canvasRectTransform, Camera.main, position);
        }
    }
}
