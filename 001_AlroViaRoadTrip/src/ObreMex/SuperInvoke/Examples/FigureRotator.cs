/*
 * Rotates its object about the local z axis in degrees and can restore the local rotation cached
 * in Awake.
 */
using UnityEngine;

namespace ObreMex.SuperInvoke.Examples
{
    public class FigureRotator : MonoBehaviour
    {
        Quaternion initialRotation;

        private void Awake() {
            initialRotation = transform.localRotation;
        }

        public void RotateZ(float angle) {
            Vector3 currentRotation = transform.localRotation.eulerAngles;
            // Adds the angle to the current Euler z. For example, z 30 with angle 15 becomes 45.
            transform.localRotation = Quaternion.Euler(currentRotation.x, currentRotation.y, currentRotation.z + angle);
        }

        public void ReturnToInitialRotation() {
            transform.localRotation = initialRotation;
        }
    }
}
