/*
 * Classifies a GameMode by its asset name. Word and sequence need an exact, case-sensitive match,
 * while unlimited and riddle may appear anywhere in the name, so "riddle_hard" counts as a riddle.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    public static class GameModeEx
    {
        public static bool GetIsWord(this GameMode gameMode)
        {
            return gameMode.name.Equals("word");
        }

        public static bool GetIsSequence(this GameMode gameMode)
        {
            return gameMode.name.Equals("sequence");
        }

        public static bool GetIsUnlimited(this GameMode gameMode)
        {
            return gameMode.name.Contains("unlimited");
        }

        public static bool GetIsRiddle(this GameMode gameMode)
        {
            return gameMode.name.Contains("riddle");
        }
    }
}
