/*
 * Times an effect's lifetime. After duration seconds, Despawn destroys the object if isKilled is
 * set; otherwise it raises DestroyEvent and leaves the object alive. Start runs the timer only
 * when isKilled is false, so killed effects wait for SetKillTime. Because OnDestroy also raises
 * DestroyEvent, listeners can hear it both when the timer ends and when the object is destroyed.
 */
using System;
using System.Collections;
using AlroVia.GameKit.Misc;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    public class ParticleBase : MonoBehaviour
    {
        public event Action<ParticleBase> DestroyEvent;

        [SerializeField] private bool isKilled;
        [SerializeField] private float duration;

        public void Start()
        {
            if(!isKilled)StartCoroutine(Despawn());
        }

        public void SetKillTime(float t)
        {
            duration = t;
            StartCoroutine(Despawn());
        }

        public void OnDestroy()
        {
            OnDestroyEvent();
        }

        protected virtual void OnDestroyEvent()
        {
            DestroyEvent?.Invoke(this);
        }

        private IEnumerator Despawn()
        {
            yield return YieldHelpers.Get(duration);

            if (isKilled)
            {
                Destroy(gameObject);
            }
            else OnDestroyEvent();
        }
    }
}
