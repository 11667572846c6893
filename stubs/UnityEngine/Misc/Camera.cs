// Stand-in for UnityEngine.Camera (Unity rendering): nothing is rendered. An orthographic camera filling the screen
// (Screen.width x Screen.height): it looks along its transform's forward from transform.position and sees
// orthographicSize world units above and below its centre, aspect times that to the sides. The screen, viewport and
// world conversions and ScreenPointToRay are that projection. Camera.main is the first enabled camera on an active
// object tagged "MainCamera", else the first enabled camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const string MainCameraTag = "MainCamera";

        // Distance from the camera to its near plane, where ScreenPointToRay's rays start (Unity's default).
        private const float NearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                Camera firstEnabled = null;
                // Enabled cameras on active objects of the loaded scenes, in creation order.
                foreach (Camera camera in Engine.FindObjects(typeof(Camera), false))
                {
                    if (camera.gameObject.CompareTag(MainCameraTag))
                    {
                        return camera;
                    }

                    if (firstEnabled == null)
                    {
                        firstEnabled = camera;
                    }
                }

                return firstEnabled;
            }
        }

        /// <summary>Half the height of the view in world units (Unity's default 5).</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewport(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        /// <summary>Viewport x and y run 0..1 across the view; z is the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var halfHeight = orthographicSize;
            var halfWidth = orthographicSize * aspect;
            var right = (position.x - 0.5f) * 2f * halfWidth;
            var up = (position.y - 0.5f) * 2f * halfHeight;
            return transform.position + transform.right * right + transform.up * up + transform.forward * position.z;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var offset = position - transform.position;
            var right = Vector3.Dot(offset, transform.right);
            var up = Vector3.Dot(offset, transform.up);
            var forward = Vector3.Dot(offset, transform.forward);
            var halfHeight = orthographicSize;
            var halfWidth = orthographicSize * aspect;
            return new Vector3(right / (2f * halfWidth) + 0.5f, up / (2f * halfHeight) + 0.5f, forward);
        }

        /// <summary>The ray from the near plane through the screen point, along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            return new Ray(origin, transform.forward);
        }

        private static Vector3 ScreenToViewport(Vector3 position)
        {
            var width = Screen.width > 0 ? Screen.width : 1;
            var height = Screen.height > 0 ? Screen.height : 1;
            return new Vector3(position.x / width, position.y / height, position.z);
        }
    }
}
