/*
 * Holds the solver's lightweight copy of a block: an id matching its cells on the board, its
 * lowest or leftmost cell, and its length along one axis.
 */
namespace AlroVia.RoadTrip.MiniGames.BlockSlide.Solver
{
    public class Block
    {
        public enum Orientation { Horizontal, Vertical };
        public enum Direction { Up, Down, Left, Right };

        // ******************************************
        public int Id { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public int Length { get; set; }
        public Orientation BlockOrientation { get; set; }
        public bool IsHorizontal => BlockOrientation == Orientation.Horizontal;


        // ********************
        public Block()
        {
        }

        /// <summary>
        /// Used when a board is cloned, so moved boards never share block objects.
        /// </summary>
        public Block(Block other)
        {
            Id = other.Id;
            Row = other.Row;
            Col = other.Col;
            Length = other.Length;
            BlockOrientation = other.BlockOrientation;
        }

        /// <summary>
        /// Only directions along the block's axis change it; others are ignored. Up raises Row and
        /// Down lowers it, so a vertical block at row 1 moved Up 2 sits at row 3. No bounds check
        /// is made here; GetCanMove supplies the distance.
        /// </summary>
        public void Move(Direction moveDirection, int distance)
        {
            if (IsHorizontal)
            {
                switch (moveDirection)
                {
                    case Direction.Left:
                        Col -= distance;
                        break;
                    case Direction.Right:
                        Col += distance;
                        break;
                }
            }
            else
            {
                switch (moveDirection)
                {
                    case Direction.Up:
                        Row += distance;
                        break;
                    case Direction.Down:
                        Row -= distance;
                        break;
                }
            }
        }

        public override string ToString()
        {
            // Prints e.g. "3: r 2 c 0 len 2".
            return $"{Id}: r {Row} c {Col} len {Length}";
        }
    }
}//(ns AlroVia.RoadTrip.MiniGames.BlockSlide.Solver)
