/*
 * Sets the object's local scale and can restore the scale cached in Awake.
 */
using UnityEngine;

namespace ObreMex.SuperInvoke.Examples
{
    public class FigureScaler : MonoBehaviour
    {
        Vector3 initialScale;

        private void Awake() {
            initialScale = transform.localScale;
        }

        public void Scale(float factor) {
            Scale(new Vector3(factor, factor, factor));
        }

        /// <summary>
        /// Assigns rather than multiplies. Scale(2f) gives (2, 2, 2) whatever the current scale.
        /// </summary>
        public void Scale(Vector3 factor) {
            transform.localScale = factor;
        }

        public void ReturnToInitialScale() {
            transform.localScale = initialScale;
        }
    }
}
