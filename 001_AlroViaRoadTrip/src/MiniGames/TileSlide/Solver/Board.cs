/*
 * Models a sliding-tile puzzle as a flat row-major byte array, where 0 marks the blank and value v
 * belongs at index v - 1. A board is filled once with Populate, which finds the blank and stamps
 * an Id from the cell hash. GetMoves then yields copies with the blank shifted one step; each copy
 * carries its parent's Id in Referrer and a Distance scored by the chosen heuristic. Each board
 * stores the direction of the step that made it, so a child never offers the step that would undo
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.TileSlide.Solver
{
    public class Board
    {
        /// <summary>
        /// Chooses how CreateMovedInstance scores each child's Distance, which BoardMoveComparer
        /// sorts in ascending order.
        /// </summary>
        public enum Heuristic
        {
            Discrete,
            Hamming,
            Manhattan
        }

        /// <summary>
        /// Direction the blank travelled on the step that produced this board; None on a board that
        /// was populated or copied but not moved.
        /// </summary>
        private enum MoveDirection
        {
            None,
            Left,
            Right,
            Up,
            Down
        }

        private readonly int boardSize;
        private readonly int boardSizeSq;
        /// <summary>
        /// Row-major cells at index row * boardSize + col; 0 is the blank and tile numbers start at
        /// 1.
        /// </summary>
        private readonly byte[] cells;
        private readonly Heuristic heuristic;
        private MoveDirection lastDirection;

        public Board(int boardSize, Heuristic heuristic)
        {
            this.heuristic = heuristic;
            this.boardSize = boardSize;

            boardSizeSq = this.boardSize * this.boardSize;
            cells = new byte[boardSizeSq];
        }

        /// <summary>
        /// Copies the layout, CellValue and BlankIndex, but not Id, Referrer, Distance or
        /// lastDirection; CreateMovedInstance sets those it needs right after copying.
        /// </summary>
        public Board(Board other)
        {
            heuristic = other.heuristic;
            boardSize = other.boardSize;
            boardSizeSq = boardSize * boardSize;
            cells = new byte[boardSizeSq];

            // A separate array is filled, so a Move on the copy leaves the parent's cells intact.
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = other.cells[i];
            }

            CellValue = other.CellValue;
            BlankIndex = other.BlankIndex;
        }

        /// <summary>
        /// Heuristic score set by CreateMovedInstance; it stays 0 on a board that was only
        /// populated.
        /// </summary>
        public int Distance { get; set; }
        public int BlankIndex { get; set; }
        /// <summary>
        /// Value of the tile that slid into the old blank cell on the last Move.
        /// </summary>
        public byte CellValue { get; private set; }
        /// <summary>
        /// Cell hash stamped by Populate and CreateMovedInstance; Equals requires it to match.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Id of the board this one was generated from.
        /// </summary>
        public int Referrer { get; set; }

        public void DebugDump()
        {
            var builder = new StringBuilder();

            builder.AppendFormat("id {0} referrer {1}", Id, Referrer);
            builder.AppendLine();

            for (var row = 0; row < boardSize; row++)
            {
                for (var col = 0; col < boardSize; col++)
                {
                    builder.AppendFormat("{0:00} ", cells[row * boardSize + col]);
                }

                builder.AppendLine();
            }

            builder.AppendLine();
            Debug.Log(builder.ToString());
        }

        /// <summary>
        /// Copies indices into cells in order; a shorter list leaves the remaining cells unchanged
        /// and a longer one throws once it passes the array end. The blank is looked up afterwards,
        /// so 0 may sit anywhere in the list. Distance is not set here; the Manhattan value is only
        /// logged.
        /// </summary>
        public void Populate(List<byte> indices)
        {
            for (var index = 0; index < indices.Count; index++)
            {
                cells[index] = indices[index];
            }

            BlankIndex = GetBlankIndex();
            Id = GetHashCode();

            Debug.LogFormat("blank index {0} distance {1}", BlankIndex, CalcManhattanDistance());
        }

        /// <summary>
        /// Checks only the first boardSizeSq - 1 cells for 1, 2, 3 and so on; for a permutation of
        /// 0 to boardSizeSq - 1, the last cell can then hold only the blank.
        /// </summary>
        public bool GetIsCompleted()
        {
            for (var index = 0; index < boardSizeSq - 1; index++)
            {
                if (cells[index] != index + 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lazily yields up to four children in the order Left, Right, Up, Down, where the
        /// direction is the way the blank moves. A child is built only when the enumerator reaches
        /// it. For example, a board whose blank has just moved into a corner yields one child,
        /// because the other in-bounds step would reverse that move.
        /// </summary>
        public IEnumerable<Board> GetMoves()
        {
            // For example, BlankIndex 5 on a 3x3 board gives row 1, col 2.
            var row = BlankIndex / boardSize;
            var col = BlankIndex % boardSize;

            if (GetCanMoveLeft(row, col))
            {
                yield return CreateMovedInstance(row, col, row, col - 1, MoveDirection.Left);
            }

            if (GetCanMoveRight(row, col))
            {
                yield return CreateMovedInstance(row, col, row, col + 1, MoveDirection.Right);
            }

            if (GetCanMoveUp(row, col))
            {
                yield return CreateMovedInstance(row, col, row - 1, col, MoveDirection.Up);
            }

            if (GetCanMoveDown(row, col))
            {
                yield return CreateMovedInstance(row, col, row + 1, col, MoveDirection.Down);
            }
        }

        public bool GetIsInBounds(int row, int col)
        {
            if (col < 0 || col >= boardSize)
            {
                return false;
            }

            if (row < 0 || row >= boardSize)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs both the stored Id and every cell to match; since Id is the cell hash once
        /// stamped, boards from Populate or GetMoves match exactly when their cells do.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Board other))
            {
                return false;
            }

            return other.Id.Equals(Id) && other.cells.SequenceEqual(cells);
        }

        /// <summary>
        /// Order-sensitive rolling hash over the cells; different layouts can still collide, and
        /// Equals then compares the cells.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // Starts at 17 and folds in each cell by multiplying by 23, wrapping on overflow;
                // for the 2x2 cells 1, 2, 3, 0 the steps give 392, 9018, 207417 and 4770591.
                var hash = 17;

                for (var i = 0; i < cells.Length; i++)
                {
                    hash = hash * 23 + cells[i];
                }

                return hash;
            }
        }

        public override string ToString()
        {
            return $"BlankIndex {BlankIndex} Distance {Distance}";
        }

        /// <summary>
        /// Returns the last cell that holds 0, or 0 when none does, so a layout with no blank
        /// reports the top-left cell.
        /// </summary>
        private int GetBlankIndex()
        {
            var index = 0;

            for (var i = 0; i < cells.Length; i++)
            {
                if (cells[i] == 0)
                {
                    index = i;
                }
            }

            return index;
        }

        /// <summary>
        /// Copies this board, slides the tile at (toRow, toCol) into the blank at (row, col), then
        /// stamps a fresh Id from the new cells and scores Distance. The copy starts with Id 0, so
        /// the Id must be computed after Move for Equals to work.
        /// </summary>
        private Board CreateMovedInstance(int row, int col, int toRow, int toCol, MoveDirection moveDirection)
        {
            var other = new Board(this) { Referrer = Id };

            other.Move(row, col, toRow, toCol, moveDirection);
            other.Id = other.GetHashCode();

            switch (heuristic)
            {
                case Heuristic.Discrete: other.Distance  = other.CalcDiscreteDistance(); break;
                case Heuristic.Hamming: other.Distance   = other.CalcHammingDistance(); break;
                case Heuristic.Manhattan: other.Distance = other.CalcManhattanDistance(); break;
            }

            return other;
        }

        /// <summary>
        /// Swaps the blank with a neighbour: the neighbour's value goes into the old blank cell and
        /// the neighbour cell becomes 0. For example, on a 3x3 board with the blank at (1,1) and a
        /// 4 at (1,0), moving Left puts 4 at index 4 and 0 at index 3, and BlankIndex becomes 3.
        /// </summary>
        private void Move(int row, int col, int toRow, int toCol, MoveDirection moveDirection)
        {
            CellValue = cells[toRow * boardSize + toCol];
            cells[toRow * boardSize + toCol] = 0;
            cells[row * boardSize + col] = CellValue;
            BlankIndex = toRow * boardSize + toCol;
            lastDirection = moveDirection;
        }

        /// <summary>
        /// Each GetCanMove check needs the target cell inside the board and a direction that does
        /// not reverse lastDirection.
        /// </summary>
        private bool GetCanMoveLeft(int row, int col)
        {
            if (!GetIsInBounds(row, col - 1))
            {
                return false;
            }

            return col > 0 && GetValidDirection(MoveDirection.Left);
        }

        private bool GetCanMoveRight(int row, int col)
        {
            if (!GetIsInBounds(row, col + 1))
            {
                return false;
            }

            return col < boardSize - 1 && GetValidDirection(MoveDirection.Right);
        }

        private bool GetCanMoveUp(int row, int col)
        {
            if (!GetIsInBounds(row - 1, col))
            {
                return false;
            }

            return row > 0 && GetValidDirection(MoveDirection.Up);
        }

        private bool GetCanMoveDown(int row, int col)
        {
            if (!GetIsInBounds(row + 1, col))
            {
                return false;
            }

            return row < boardSize - 1 && GetValidDirection(MoveDirection.Down);
        }

        /// <summary>
        /// Refuses only the direct reverse of the previous step; for example, Down is refused after
        /// Up. A board with no previous step allows all four.
        /// </summary>
        private bool GetValidDirection(MoveDirection moveDirection)
        {
            if (lastDirection == MoveDirection.None)
            {
                return true;
            }

            switch (moveDirection)
            {
                case MoveDirection.Left: return lastDirection != MoveDirection.Right;
                case MoveDirection.Right: return lastDirection != MoveDirection.Left;
                case MoveDirection.Up: return lastDirection != MoveDirection.Down;
                case MoveDirection.Down: return lastDirection != MoveDirection.Up;
            }

            return true;
        }

        /// <summary>
        /// Returns 1 at the first cell whose value differs from index + 1, and 0 only if every cell
        /// matches, the last one included.
        /// </summary>
        private int CalcDiscreteDistance()
        {
            for (int index = 0; index < boardSizeSq; index++)
            {
                if (cells[index] != index + 1)
                {
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Counts the cells whose value differs from index + 1 across all boardSizeSq cells,
        /// including the cell that holds the blank.
        /// </summary>
        private int CalcHammingDistance()
        {
            var distance = 0;

            for (int index = 0; index < boardSizeSq; index++)
            {
                if (cells[index] != index + 1)
                {
                    distance++;
                }
            }

            return distance;
        }

        /// <summary>
        /// Sums, over each non-blank tile, the row and column steps from its cell to its home cell.
        /// For example, value 5 on a 3x3 board has its home at row 1, col 1, so a 5 in the top-left
        /// corner adds 2.
        /// </summary>
        private int CalcManhattanDistance()
        {
            var distance = 0;

            for (var row = 0; row < boardSize; row++)
            {
                for (var col = 0; col < boardSize; col++)
                {
                    var value = cells[row * boardSize + col];

                    if (value == 0)
                    {
                        // skip blank
                        continue;
                    }

                    var targetCol = (value - 1) % boardSize;
                    var targetRow = (value - 1) / boardSize;

                    distance += Mathf.Abs(targetRow - row) + Mathf.Abs(targetCol - col);
                }
            }

            return distance;
        }
    }
}
