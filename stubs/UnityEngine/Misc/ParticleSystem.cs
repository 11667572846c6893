// Stand-in for UnityEngine.ParticleSystem (Unity particles): nothing is emitted or drawn. It keeps the main module's
// settings (Unity's defaults: duration 5, looping, start lifetime 5, no start delay, speed 1, play on awake) and
// tracks its playback time from Time.time, so IsAlive answers as a system with those settings would: a looping
// system stays alive; otherwise it is alive until start delay + duration + start lifetime of system time (scaled by
// simulationSpeed) have passed since Play. It plays when its object becomes active (play on awake) and is cleared when
// the object goes inactive.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float duration = 5f;
        private bool loop = true;
        private bool playOnAwake = true;
        private MinMaxCurve startDelay = 0f;
        private MinMaxCurve startLifetime = 5f;
        private float simulationSpeed = 1f;

        private bool isStarted;
        private bool isPaused;
        // System time (seconds of simulation) reached at Time.time == anchorTime.
        private float systemTime;
        private float anchorTime;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            foreach (var system in GetSystems(true))
            {
                system.PlaySelf();
            }
        }

        /// <summary>Advances the systems by t seconds (from 0 when restart), then leaves them paused, as in Unity.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (var system in GetSystems(withChildren))
            {
                system.SimulateSelf(t, restart);
            }
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (var system in GetSystems(withChildren))
            {
                if (system.IsAliveSelf())
                {
                    return true;
                }
            }

            return false;
        }

        // Unity message (sent by the stand-in engine): a system set to play on awake starts afresh each time its
        // object becomes active.
        private void OnEnable()
        {
            if (playOnAwake)
            {
                isStarted = false;
                PlaySelf();
            }
        }

        // Unity message: deactivating the object stops the system and clears its particles.
        private void OnDisable()
        {
            isStarted = false;
            isPaused = false;
            systemTime = 0f;
        }

        private ParticleSystem[] GetSystems(bool withChildren)
        {
            if (!withChildren || gameObject == null)
            {
                return new[] { this };
            }

            return gameObject.GetComponentsInChildren<ParticleSystem>();
        }

        private float CurrentSystemTime
        {
            get
            {
                if (!isStarted || isPaused)
                {
                    return systemTime;
                }

                return systemTime + (Time.time - anchorTime) * simulationSpeed;
            }
        }

        private void PlaySelf()
        {
            if (isStarted && isPaused)
            {
                // Resume from where it was paused.
                isPaused = false;
                anchorTime = Time.time;
                return;
            }

            if (isStarted && IsEmittingSelf())
            {
                return;
            }

            // Start from the beginning (first play, or the last run has finished emitting).
            isStarted = true;
            isPaused = false;
            systemTime = 0f;
            anchorTime = Time.time;
        }

        private bool IsEmittingSelf()
        {
            return loop || CurrentSystemTime < startDelay.constantMax + duration;
        }

        private void SimulateSelf(float t, bool restart)
        {
            // A system that has finished (or never ran) is simulated from its start, as a stopped one is in Unity.
            var baseTime = restart || !IsAliveSelf() ? 0f : CurrentSystemTime;
            isStarted = true;
            isPaused = true;
            systemTime = baseTime + t;
            anchorTime = Time.time;
        }

        private bool IsAliveSelf()
        {
            if (!isStarted)
            {
                return false;
            }

            if (loop)
            {
                return true;
            }

            return CurrentSystemTime < startDelay.constantMax + duration + startLifetime.constantMax;
        }

        private void SetSimulationSpeed(float speed)
        {
            // Fold the time run so far at the old speed, then continue at the new one.
            systemTime = CurrentSystemTime;
            anchorTime = Time.time;
            simulationSpeed = speed;
        }

        /// <summary>Stand-in for ParticleSystem.MainModule: a handle on the system's settings, as in Unity.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }

            public MinMaxCurve startDelay
            {
                get { return system.startDelay; }
                set { system.startDelay = value; }
            }

            public float simulationSpeed
            {
                get { return system.simulationSpeed; }
                set { system.SetSimulationSpeed(value); }
            }
        }

        /// <summary>Stand-in for ParticleSystem.MinMaxCurve: a constant only (no ranges or curves).</summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                constantMax = constant;
            }

            public float constantMax { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }
    }
}
