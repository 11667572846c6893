/*
 * Asset mapping each difficulty, by its enum integer value, to a timing in a serialized array;
 * difficulties past the array's end get 45.
 */
using AlroVia.RoadTrip.Player;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/SequenceTimings",
        fileName = "Assets/Resources/sequence_timings")]
    public class SequenceTimings : ScriptableObject
    {
        [SerializeField]
        private float[] timings = default;

        public float GetTimingForDifficulty(PlayerSettings.Difficulty difficulty)
        {
            var index = (int) difficulty;
            if (index >= timings.Length)
            {
                return 45;
            }

            return timings[index];
        }
    }
}
