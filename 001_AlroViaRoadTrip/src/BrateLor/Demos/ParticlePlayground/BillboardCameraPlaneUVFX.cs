/*
 * Every frame, turns this object so that its forward axis points against the main camera's view
 * direction, which keeps it parallel to the camera plane.
 */
using UnityEngine;

namespace BrateLor.Demos.ParticlePlayground
{
    public class BillboardCameraPlaneUVFX : MonoBehaviour 
    {
        Transform cameraTransform;

        void Awake()
        {
		
        }

        void Start()
        {
            cameraTransform = Camera.main.transform;
        }

        void Update()
        {

        }

        void LateUpdate()
        {
            // Running in LateUpdate means the turn uses the camera's facing after this frame's
            // Update movement.
            transform.forward = -cameraTransform.forward;
        }
    }
}
