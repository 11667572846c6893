/*
 * On wake, gives the Canvas on this object the main camera as its world camera, unless one is
 * already set.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.UI
{
    public class CanvasCameraHelper : MonoBehaviour
    {
        public void Awake()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas != null && canvas.worldCamera == null)
            {
                canvas.worldCamera = Camera.main;
            }
        }
    }
}
