/*
 * Classifies a Direction through two extension methods: Up and Down count as vertical moves, and
 * Left and Right count as horizontal ones. Any other value makes both methods return false.
 */
namespace AlroVia.RoadTrip.MiniGames.Match3
{
    public static class DirectionEx
    {
        public static bool GetIsVerticalMove(this Direction direction)
        {
            switch (direction)
            {
                case Direction.Up:
                case Direction.Down:
                    return true;

                // This branch covers Left, Right and any Direction value not listed above.
                default:
                    return false;
            }
        }

        public static bool GetIsHorizontalMove(this Direction direction)
        {
            switch (direction)
            {
                case Direction.Left:
                case Direction.Right:
                    return true;

                default:
                    return false;
            }
        }
    }
}
