/*
 * Plays the found effect for an item and marks the item found when that effect completes.
 * ShowFound turns on a colour change with the serialized saturation and brightness, moves the
 * sprite to the configured sorting order and plays the item_found animator state. OnFoundComplete
 * then sets IsFound, raises FoundCompleteEvent and deactivates the object. Reset only disables the
 * colour change.
 */
using System;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    public class ItemBase : MonoBehaviour
    {
        private static readonly ILogger log = Debug.unityLogger;
        
        private Animator anim;
        /// <summary>
        /// The state name is hashed once per instance, so Play does not hash it on every call.
        /// </summary>
        private readonly int itemFoundAnim = Animator.StringToHash("item_found");

        [SerializeField, Range(-2, 2)] private float brightness;
        [SerializeField, Range(-2, 2)] private float colorSaturation;
        [SerializeField] private int sortingOrder;

        public bool IsFound { get; set; }

        public event Action<ItemBase> FoundCompleteEvent;
        
        public void Pause(bool isPaused)
        {
            // The Animator is looked up lazily here and in ShowFound; the call throws if the
            // object has no Animator.
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }
            anim.enabled = !isPaused;
        }

        public void Reset()
        {
            var colorChange = GetComponent<_2dxFX_ColorChange>();
            if (colorChange != null)
            {
                colorChange.enabled = false;
            }
        }

        public void ShowFound()
        {
            var colorChange = GetComponent<_2dxFX_ColorChange>();
            // The component is added on first use and reused later, with its values set fresh each
            // time.
            if (colorChange == null)
            {
                gameObject.AddComponent<_2dxFX_ColorChange>();
                colorChange = GetComponent<_2dxFX_ColorChange>();
            }
            
            if (colorChange != null)
            {
                colorChange.enabled = true;
                colorChange._HueShift = 0f;
                colorChange._Saturation = colorSaturation;
                colorChange._ValueBrightness = brightness;
            }

            MoveToFrontLayer();
            
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }
            anim.Play(itemFoundAnim);
        }

        public void MoveToFrontLayer()
        {
            // Uses the inspector's sortingOrder as an absolute value, not as an offset.
            GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
        }

        public void OnFoundComplete()
        {
            log.LogFormat(LogType.Log, "item found '{0}'", name);
            IsFound = true;
            // Listeners run while the object is still active; it is deactivated only after they
            // return.
            OnFoundCompleteEvent();
            gameObject.SetActive(false);
        }

        protected virtual void OnFoundCompleteEvent()
        {
            FoundCompleteEvent?.Invoke(this);
        }
    }
}
