/*
 * A serializable pair of a game mode and a resource path; code can replace the mode, while the
 * path is read-only.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [System.Serializable]
    public class PuzzleLevelInfo
    {
        [SerializeField] private GameMode gameMode;
        [SerializeField] private string resourcePath;

        public GameMode GameMode
        {
            get => gameMode;
            set => gameMode = value;
        }

        public string ResourcePath => resourcePath;
    }
}
