/*
 * Mirrors the pointer across a spot-the-difference region. While the mouse is over the region's
 * collider, a cursor image is placed offset canvas units toward the other side. On release, the
 * pointer and its mirrored point are reported as screen positions through ClickedEvent. Start
 * caches the canvas, the main camera and whether a mouse is present. With no mouse, the cursor
 * stays hidden and only OnMouseUp does work, still updating both positions before raising the
 * event.
 */
using AlroVia.GameKit;
using AlroVia.RoadTrip.UI;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace AlroVia.RoadTrip.Views
{
    public class SpotTheDifferenceCursorRegion : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Occurs when the region is clicked.
        /// </summary>
        public event System.Action<Vector2, Vector2> ClickedEvent;

        private bool isMousePresent;

        private Vector2 leftScreenPosition;

        private Vector2 rightScreenPosition;

        private RectTransform canvasRectTransform;

        private Camera mainCamera;

        [Inject]
        private UICanvas uiCanvas;

        [SerializeField]
        private RectTransform cursor;

        [SerializeField]
        private int offset;

        public void Start()
        {
            canvasRectTransform = uiCanvas.RectTransform;
            mainCamera = Camera.main;
            // Read once in Start, so a mouse attached later is not picked up.
            isMousePresent = Input.mousePresent;

            if (!isMousePresent)
            {
                cursor.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unlike the hover handlers, this runs whether or not a mouse was found at Start.
        /// </summary>
        public void OnMouseUp()
        {
            UpdateCursor();
            OnClickedEvent();
        }

        public void OnMouseOver()
        {
            if (isMousePresent)
            {
                UpdateCursor();
            }
        }

        public void OnMouseEnter()
        {
            if (isMousePresent)
            {
                UpdateCursor();
                cursor.gameObject.SetActive(true);
            }
        }

        public void OnMouseExit()
        {
            if (isMousePresent)
            {
                cursor.gameObject.SetActive(false);
            }
        }

        private void UpdateCursor()
        {
            var position = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            var canvasPosition = AlroVia.GameKit.RectTransformUtility.WorldToCanvasPosition(canvasRectTransform, mainCamera, position);
            // The side is judged against the region's own world x position, so the split between
            // halves sits at its pivot.
            var isLeft = position.x < transform.position.x;

            if (isLeft)
            {
                canvasPosition.x += offset;
            }
            else
            {
                canvasPosition.x -= offset;
            }

            cursor.anchoredPosition = canvasPosition;

            // The pointer gives the screen position on its own side. The other side's position
            // comes from the cursor's screen position, with y copied from the pointer so both
            // points share one row.
            if (isLeft)
            {
                leftScreenPosition = Input.mousePosition;
                rightScreenPosition = mainCamera.WorldToScreenPoint(cursor.position);
                rightScreenPosition.y = leftScreenPosition.y;
            }
            else
            {
                leftScreenPosition = mainCamera.WorldToScreenPoint(cursor.position);
                rightScreenPosition = Input.mousePosition;
                leftScreenPosition.y = rightScreenPosition.y;
            }
        }

        protected virtual void OnClickedEvent()
        {
            ClickedEvent?.Invoke(leftScreenPosition, rightScreenPosition);
        }

        public void HideCursor()
        {
            cursor.gameObject.SetActive(false);
        }
    }
}
