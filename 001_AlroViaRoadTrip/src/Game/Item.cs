/*
 * A clickable scene item that reports a click at once and leaves the found effect and the final
 * found state to an ItemBase on the same object. OnMouseDown sets IsClicked, raises FoundEvent for
 * the handler set in SetSelectable, and starts ItemBase.ShowFound. When ItemBase finishes, it
 * raises its own FoundCompleteEvent and IsFound becomes true. SetCollider chooses a polygon or box
 * collider, and SetIsEnabled toggles whichever one is in use; HiddenItem adds no behavior.
 */
using System;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    public class HiddenItem : Item
    {}

    public class Item : MonoBehaviour
    {
        protected ItemBase itemBase;
        private SpriteRenderer spriteRenderer;
        private bool usingPolygonCollider;

        /// <summary>
        /// True only after both a click here and completion in ItemBase; a clicked item without an
        /// ItemBase throws here.
        /// </summary>
        public bool IsFound => IsClicked && itemBase.IsFound;
        public bool IsClicked { get; set; }
        public Set Set { get; set; }

        public event Action<Item> FoundEvent;

        public SpriteRenderer SpriteRenderer
        {
            get
            {
                return spriteRenderer ?? (spriteRenderer = GetComponent<SpriteRenderer>());
            }
        }

        public Bounds Bounds => SpriteRenderer.bounds;
        
        public void Awake()
        {
            itemBase = GetComponent<ItemBase>();
        }

        public void Start()
        {
            // Starting with Reset means every item begins unclicked, with its found colour effect
            // disabled.
            Reset();
        }

        public void Pause(bool isPaused)
        {
            if (itemBase != null)
            {
                itemBase.Pause(isPaused);
            }
        }

        public void Reset()
        {
            IsClicked = false;

            if (itemBase != null)
            {
                itemBase.Reset();
            }
        }

        public void OnMouseDown()
        {
            // Repeat clicks are ignored, so FoundEvent fires at most once until Reset clears
            // IsClicked.
            if (IsClicked) return;

            IsClicked = true;
            // The handler sees the click before the found effect starts.
            OnFoundEvent();
            ShowFound();
        }

        public void SetIsEnabled(bool isEnabled)
        {
            // Toggles only the collider type chosen by the last SetCollider call, and skips it if
            // that component is missing.
            if (usingPolygonCollider)
            {
                SetIsEnabledCollider<PolygonCollider2D>(isEnabled);
            }
            else
            {
                SetIsEnabledCollider<BoxCollider2D>(isEnabled);
            }
        }

        private void SetIsEnabledCollider<T>(bool isEnabled) where T : Collider2D
        {
            var collider = gameObject.GetComponent<T>();
            if (collider != null)
            {
                collider.enabled = isEnabled;
            }
        }

        public void SetCollider(bool usePolygon)
        {
            // Polygon mode removes any box collider but adds no polygon one; SetIsEnabled below
            // can only enable one that already exists.
            if (usePolygon)
            {
                if (gameObject.GetComponent<BoxCollider2D>())
                {
                    Destroy(gameObject.GetComponent<BoxCollider2D>());
                }
            }
            else
            {
                // Switching from polygon to box disables the polygon collider instead of removing
                // it.
                if (usingPolygonCollider)
                {
                    SetIsEnabledCollider<PolygonCollider2D>(false);
                }
                if (gameObject.GetComponent<BoxCollider2D>() == null)
                {
                    gameObject.AddComponent<BoxCollider2D>();
                }
            }

            usingPolygonCollider = usePolygon;

            SetIsEnabled(true);
        }

        public void SetSelectable(Action<Item> onFoundAction, Action<ItemBase> onFoundCompleteAction)
        {
            // Plain assignment replaces any earlier handler instead of adding another.
            FoundEvent = onFoundAction;
            if (itemBase == null)
            {
                throw new NullReferenceException($"itemBase missing for {this}");
            }
            // Removing before adding stops repeated calls from subscribing the same handler twice.
            itemBase.FoundCompleteEvent -= onFoundCompleteAction;
            itemBase.FoundCompleteEvent += onFoundCompleteAction;
        }

        public override string ToString()
        {
            return name;
        }

        public virtual void ShowFound()
        {
            if (itemBase != null)
            {
                itemBase.ShowFound();
            }
        }
        
        /// <summary>
        /// Registers the completion handler the same way as SetSelectable, then starts the effect;
        /// it does nothing without an ItemBase.
        /// </summary>
        public void ShowFound(Action<ItemBase> onFoundCompleteAction)
        {
            if (itemBase != null)
            {
                itemBase.FoundCompleteEvent -= onFoundCompleteAction;
                itemBase.FoundCompleteEvent += onFoundCompleteAction;
                itemBase.ShowFound();
            }
        }

        protected virtual void OnFoundEvent()
        {
            FoundEvent?.Invoke(this);
        }

        public void SetDebugItem(bool showDebugItems, Color color)
        {
            // The 200 offset is added when the debug tint is attached and removed along with it,
            // so toggling on and off restores the original sorting order.
            if (GetComponent<_2dxFX_Color>() != null)
            {
                if (!showDebugItems)
                {
                    Destroy(GetComponent<_2dxFX_Color>());
                    SpriteRenderer.sortingOrder -= 200;
                }
            }
            else
            {
                if (showDebugItems)
                {
                    gameObject.AddComponent<_2dxFX_Color>()._Color = color;
                    
                    SpriteRenderer.sortingOrder += 200;
                }
            }
        }
    }
}
