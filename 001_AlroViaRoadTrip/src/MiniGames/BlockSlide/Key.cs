/*
 * Specialises the block that must leave the board: it raises ExitEvent when its collider enters
 * any trigger, and ExitOpenEvent whenever the first collider hit by its rightward ray changes,
 * with true only when that collider is named "exit".
 */
using DG.Tweening;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.BlockSlide
{
    public class Key : Block
    {
        // *******************************************
        public event System.Action<Key> ExitEvent;
        public event System.Action<bool> ExitOpenEvent;

        // ********************************************
        private string lastCollider;

        // ********************************************
        public void OnTriggerEnter2D(Collider2D collision)
        {
            // Any trigger counts, whatever its name; the name is only logged.
            Debug.LogFormat("collision {0}", collision.name);
            OnExitEvent();
        }

        protected virtual void OnExitEvent()
        {
            this.ExitEvent?.Invoke(this);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // A miss on the right leaves lastCollider and the open state unchanged; events fire
            // only when the hit collider's name changes.
            if (raycastR.collider != null)
            {
                if (!raycastR.collider.name.Equals(lastCollider))
                {
                    lastCollider = raycastR.collider.name;
                    if (raycastR.collider.name.Equals("exit"))
                    {
                        Debug.LogFormat("EXIT OPEN!!");
                        OnExitOpenEvent(true);
                    }
                    else
                    {
                        Debug.LogFormat("EXIT CLOSE!!");
                        OnExitOpenEvent(false);
                    }
                }
            }
        }

        protected virtual void OnExitOpenEvent(bool isOpen)
        {
            this.ExitOpenEvent?.Invoke(isOpen);
        }
    }
}
