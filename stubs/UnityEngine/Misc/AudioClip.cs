// Stand-in for UnityEngine.AudioClip (Unity audio): a silent clip that only has a name and a length.
// AudioClip.Create makes one the way Unity does, so length = lengthSamples / frequency.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int clipSamples;
        private int clipFrequency;

        private AudioClip()
        {
        }

        /// <summary>Length in seconds.</summary>
        public float length
        {
            get { return clipFrequency > 0 ? (float)clipSamples / clipFrequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.clipSamples = lengthSamples;
            clip.clipFrequency = frequency;
            return clip;
        }
    }
}
