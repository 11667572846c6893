/*
 * Lets a touch player zoom an orthographic camera with two fingers and pan it with one while
 * zoomed, and eases it back when no finger drives it. Awake records the starting size and position
 * and disables the component, so Update runs only after IsEnabled is set to true. Each frame a
 * pinch changes the size within limits and a single finger drags from where the touch began. With
 * no drag, the position is clamped toward bounds that depend on size and aspect, and a size above
 * the start is eased back.
 */
using System;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    public class PinchZoom : MonoBehaviour
    {
        [SerializeField] private float orthoZoomSpeed = 0.5f;
        [SerializeField] private float smoothTime = 0.1f;
        [SerializeField] private float minOrthographicSize = 3.5f;
        [SerializeField] private float maxOrthographicSize = 12.5f;
        
        private Camera pzCamera;
        
        /// <summary>
        /// SmoothDamp velocity kept across frames for position; speed does the same job for size.
        /// </summary>
        private Vector3 currentVelocity;
        
        private Vector3 initialCameraPosition;
        private Vector2 initialTouchPosition;

        private float speed;

        /// <summary>
        /// Set during a pinch so the next single-finger frame starts a new pan instead of jumping.
        /// </summary>
        private bool wasPinching;

        public Camera PinchZoomCamera => pzCamera ?? (pzCamera = GetComponent<Camera>());

        private float StartingSize { get; set; }
        private Vector3 StartingPosition { get; set; }
        private bool IsDragging { get; set; }

        public bool IsEnabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        public void Awake()
        {
            StartingSize = PinchZoomCamera.orthographicSize;
            StartingPosition = PinchZoomCamera.transform.position;
            enabled = false;
        }

        public void Update()
        {
            // Cleared every frame; only a pinch or a single-finger touch in this frame counts as
            // dragging.
            IsDragging = false;

            if (Input.touchCount == 2)
            {
                var touchZero = Input.GetTouch(0);
                var touchOne = Input.GetTouch(1);

                var touchZeroPreviousPosition = touchZero.position - touchZero.deltaPosition;
                var touchOnePreviousPosition = touchOne.position - touchOne.deltaPosition;

                var prevTouchDeltaMagnitude = (touchZeroPreviousPosition - touchOnePreviousPosition).magnitude;
                var touchDeltaMagnitude = (touchZero.position - touchOne.position).magnitude;

                // Positive when the fingers move together, which grows the size and zooms out.
                // Example: a distance of 100 last frame and 110 now gives -10, so at speed 0.5 the
                // size drops by 5 before clamping.
                var deltaMagnitudeDiff = prevTouchDeltaMagnitude - touchDeltaMagnitude;

                PinchZoomCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

                PinchZoomCamera.orthographicSize = 
                    Mathf.Clamp(PinchZoomCamera.orthographicSize, minOrthographicSize, maxOrthographicSize);

                wasPinching = true;
                IsDragging = true;
            }
            else if (Input.touchCount == 1 && Math.Abs(PinchZoomCamera.orthographicSize - StartingSize) > 0.01f)
            {
                var touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began ||
                    touch.phase == TouchPhase.Moved ||
                    touch.phase == TouchPhase.Stationary)
                {
                    // A finger left on the screen after a pinch starts a new pan where it is.
                    if (touch.phase == TouchPhase.Began || wasPinching)
                    {
                        wasPinching = false;
                        initialTouchPosition = touch.position;
                        initialCameraPosition = PinchZoomCamera.transform.position;
                    }
                    else
                    {
                        // Both touches are converted with the current camera, so their difference
                        // does not depend on where the camera is now; subtracting it from the
                        // initial position keeps the touched world point under the finger.
                        var move = 
                            PinchZoomCamera.ScreenToWorldPoint(touch.position) - PinchZoomCamera.ScreenToWorldPoint(initialTouchPosition);

                        var position = initialCameraPosition;
                        position.x -= move.x;
                        position.y -= move.y;

                        PinchZoomCamera.transform.position = position;
                    }

                    IsDragging = true;
                }
            }

            Vector2 pos = PinchZoomCamera.transform.position;
            Vector2 startPos = StartingPosition;

            if (!IsDragging && pos != startPos)
            {
                // Example: aspect 1.6 and size 4 give visibleWidth 12.8, topY 4 and rightX 12.8 -
                // 0.5 * 12.8 = 6.4, so x is held in -6.4..6.4 and y in -4..4.
                var visibleWidth = 8 * PinchZoomCamera.aspect;
                var topY = 8 - PinchZoomCamera.orthographicSize;
                var rightX = 12.8f - PinchZoomCamera.orthographicSize / 8 * visibleWidth;
                var bottomY = -topY;
                var leftX = -rightX;

                // Starting from StartingPosition keeps its z value.
                var position = StartingPosition;
                position.x = Mathf.Clamp(pos.x, leftX, rightX);
                position.y = Mathf.Clamp(pos.y, bottomY, topY);

                // The camera eases toward the clamped point over about smoothTime instead of
                // jumping there.
                PinchZoomCamera.transform.position = Vector3.SmoothDamp(PinchZoomCamera.transform.position , position, ref currentVelocity, smoothTime);    
            }

            // Runs in the same frame after the clamp and overrides it, putting the camera back at
            // its start while the size eases down.
            if (!IsDragging && PinchZoomCamera.orthographicSize > StartingSize)
            {
                PinchZoomCamera.transform.position = StartingPosition;

                PinchZoomCamera.orthographicSize =
                    Mathf.Clamp(
                        Mathf.SmoothDamp(PinchZoomCamera.orthographicSize, StartingSize, ref speed, smoothTime), 
                        minOrthographicSize, 
                        maxOrthographicSize);
            }
        }

        public void PanTo(Vector3 position)
        {
            // Does nothing while the component is disabled or the camera is at its starting size.
            if (!enabled || Mathf.Approximately(PinchZoomCamera.orthographicSize, StartingSize))
            {
                return;
            }

            PinchZoomCamera.transform.position = position;
        }

        public void ResetPinchZoom()
        {
            PinchZoomCamera.orthographicSize = StartingSize;
            PinchZoomCamera.transform.position = StartingPosition;
        }

        public void ResetPosition()
        {
            PinchZoomCamera.transform.position = StartingPosition;
        }
    }
}
