// Stand-in for UnityEngine.AudioSource (Unity audio): no sound. Play starts a silent playback of the clip that
// counts as playing until clip.length seconds of Time.time have passed; Stop ends it.
// isPlaying is computed from Time.time, so nothing runs per frame. A disabled source does not play.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool hasPlayback;
        private float playbackStartTime;
        private float sourceVolume = 1f;

        public AudioClip clip { get; set; }

        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float volume
        {
            get { return sourceVolume; }
            set { sourceVolume = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get
            {
                if (!hasPlayback || clip == null)
                {
                    return false;
                }

                // A delayed playback counts as playing from the call, as a scheduled source does in Unity.
                return Time.time < playbackStartTime + clip.length;
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            // Unity does not play a source without a clip, nor a disabled one.
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }

            hasPlayback = true;
            playbackStartTime = Time.time + delay;
        }

        public void Stop()
        {
            hasPlayback = false;
        }

        // Unity message (sent by the stand-in engine): disabling the source or deactivating its object stops it.
        private void OnDisable()
        {
            hasPlayback = false;
        }
    }
}
