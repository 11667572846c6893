/*
 * Watches the ParticleSystem on this object and, once it has no live particles, waits a set delay
 * and then destroys or deactivates the object. Start waits for one full run and then polls once
 * per second. SetPlaybackTime jumps the simulation forward and restarts polling with no initial
 * wait. When the object is destroyed, listeners on DestroyEvent receive its GameObject.
 */
using System;
using System.Collections;
using AlroVia.GameKit.Misc;
using UnityEngine;

namespace AlroVia.RoadTrip
{
    public class ParticleHelper : MonoBehaviour
    {
        private ParticleSystem particleSystem;

        private Coroutine checkIsAlive;

        [SerializeField]
        [Range(0,10)]
        private float delay;

        [SerializeField]
        private bool isKilled;
        
        public void Start()
        {
            this.particleSystem = GetComponent<ParticleSystem>();
            if (this.particleSystem != null)
            {
                // The first check waits for the duration plus the largest start delay; a 2 s
                // duration with up to 0.5 s delay is first checked at 2.5 s.
                checkIsAlive = StartCoroutine(CheckIsAlive(particleSystem.main.duration + particleSystem.main.startDelay.constantMax));
            }
        }

        public void OnDestroy()
        {
            OnDestroyEvent();
        }

        public event Action<GameObject> DestroyEvent;

        protected virtual void OnDestroyEvent()
        {
            DestroyEvent?.Invoke(gameObject);
        }

        public void SetPlaybackSpeed(float speed)
        {
            var main = particleSystem.main;
            main.simulationSpeed = speed;
        }

        public void SetPlaybackTime(float time)
        {
            // Fast-forwards from the current state without restarting and with children included,
            // then resumes playback.
            particleSystem.Simulate(time, true, false);
            particleSystem.Play();
            StopCoroutine(checkIsAlive);
            // Polling restarts with no initial wait, since the jump may already have used up the
            // run.
            checkIsAlive = StartCoroutine(CheckIsAlive(0));
        }
        
        IEnumerator CheckIsAlive(float duration)
        {
            yield return YieldHelpers.Get(duration);
            while (true)
            {
                // IsAlive(true) also counts child systems, so despawning waits for all of them.
                if (!particleSystem.IsAlive(true))
                {
                    StartCoroutine(Despawn());
                    break;                }
                yield return new WaitForSeconds(1.0f);
            }
        }

        private IEnumerator Despawn()
        {
            yield return YieldHelpers.Get(delay);
            // Stops any pending checks so that the despawn is not scheduled again.
            StopAllCoroutines();
            // Destroy triggers OnDestroy and so fires DestroyEvent; deactivating does not.
            if (isKilled)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
