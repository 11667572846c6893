/*
 * Marks vertical, horizontal, all-direction, bomb and shock matches as power-ups; every other
 * MatchType returns false.
 */
namespace AlroVia.RoadTrip.MiniGames.Match3
{
    public static class MatchTypeEx
    {
        public static bool GetIsPowerUp(this MatchType matchType)
        {
            switch (matchType)
            {
                case MatchType.MatchV:
                case MatchType.MatchH:
                case MatchType.MatchAll:
                case MatchType.MatchBomb:
                case MatchType.MatchShock:
                    return true;

                default:
                    return false;
            }
        }
    }
}
