/*
 * Models a 6×6 puzzle state for the search: a row-major cell array holding 0 for empty or a block
 * id, plus the blocks behind it. Populate fills a fresh board from a layout or from live blocks,
 * GetMoves yields a copied board for every legal slide, and GetIsCompleted tells whether the key's
 * row is clear to the right edge. Each board's Id is the hash of its cells and Equals compares
 * Ids, so boards with the same occupancy count as one state in the solver's visited set. The last
 * move applied is kept for reading back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.BlockSlide.Solver
{
    public class Board
    {
        /// <summary>
        /// Fixed side length; the constructors unroll each row for exactly six columns.
        /// </summary>
        public static int BoardSize => 6;

        // *******************************************
        public int Id { get; set; }
        /// <summary>
        /// Id of the board this one was derived from; stays 0 for a populated board.
        /// </summary>
        public int Referrer { get; set; }
        /// <summary>
        /// Index into Blocks, not a block id; set to the last Key met while populating.
        /// </summary>
        public int KeyIndex { get; set; }
        public List<Block> Blocks => blocks;
        public int BlockIndex => blockIndex;
        public Block.Direction BlockDirection => blockDirection;
        public int BlockDistance => blockDistance;

        // *******************************************
        private readonly int[] cells = new int[BoardSize * BoardSize];// empty == 0 otherwise block id
        private readonly List<Block> blocks = new List<Block>();

        /// <summary>
        /// Last move applied by MoveBlock; boards made by the copy constructor start without one.
        /// </summary>
        private int blockIndex;
        private Block.Direction blockDirection;
        private int blockDistance;

        // *******************************************
        public Board()
        {
            for (var i = 0; i < BoardSize; i++)
            {
                cells[i * BoardSize + 0] = 0;
                cells[i * BoardSize + 1] = 0;
                cells[i * BoardSize + 2] = 0;
                cells[i * BoardSize + 3] = 0;
                cells[i * BoardSize + 4] = 0;
                cells[i * BoardSize + 5] = 0;
            }
        }

        /// <summary>
        /// Copies cells, KeyIndex and a fresh Block per block; Id, Referrer and the last move are
        /// left for the caller to set.
        /// </summary>
        public Board(Board other)
        {
            for (var i = 0; i < BoardSize; i++)
            {
                cells[i * BoardSize + 0] = other.cells[i * BoardSize + 0];
                cells[i * BoardSize + 1] = other.cells[i * BoardSize + 1];
                cells[i * BoardSize + 2] = other.cells[i * BoardSize + 2];
                cells[i * BoardSize + 3] = other.cells[i * BoardSize + 3];
                cells[i * BoardSize + 4] = other.cells[i * BoardSize + 4];
                cells[i * BoardSize + 5] = other.cells[i * BoardSize + 5];
            }
            KeyIndex = other.KeyIndex;
            for (var i = 0; i < other.blocks.Count; i++)
                blocks.Add(new Block(other.blocks[i]));
        }

        public void DebugDump()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("id {0} referrer {1}", Id, Referrer);
            sb.AppendLine();

            // Rows are printed from 5 down to 0 so the grid reads with row 0 at the bottom.
            for (var r = BoardSize - 1; r >= 0; r--)
            {
                for (var c = 0; c < BoardSize; c++)
                {
                    sb.AppendFormat("{0:00} ", cells[r * BoardSize + c]);
                }
                sb.AppendLine();
            }

            // Reports the move recorded by MoveBlock; a board never moved shows block 0 with
            // default direction and distance.
            var block = blocks[blockIndex];
            sb.AppendFormat("block {0} -> index {1} direction {2} distance {3}", block, blockIndex, blockDirection, blockDistance);
            sb.AppendLine();
            Debug.Log(sb.ToString());
        }

        /// <summary>
        /// Ids run 1, 2, 3 in layout order so 0 stays free for empty cells; the enum cast holds
        /// because the view block's Direction is the solver's Orientation type.
        /// </summary>
        public void Populate(BlockSlideLayout layout)
        {
            int id = 1;
            foreach (var item in layout.GridLayout)
            {
                var prefab = item.Prefab;
                var orientation = (Block.Orientation)prefab.Direction;
                var row = item.Row;
                var col = item.Col;
                var isKey = prefab is Key;
                // Only the size along the axis matters: a horizontal prefab with Width 2 and
                // Height 1 gives Length 2.
                var length = orientation == Block.Orientation.Horizontal ? prefab.Width : prefab.Height;

                var block = new Block()
                {
                    Row = row,
                    Col = col,
                    BlockOrientation = orientation,
                    Length = length,
                    Id = id++ // start index at '1' since '0' is empty
                };
                if (isKey) KeyIndex = blocks.Count;
                blocks.Add(block);
                Insert(block);
            }

            // Id is taken after every block is inserted, so it reflects the full starting grid.
            Id = GetHashCode();
        }

        /// <summary>
        /// Same as the layout overload but reads positions from live blocks, so a board can be
        /// built from the game's current state.
        /// </summary>
        public void Populate(List<BlockSlide.Block> currentBlocks)
        {
            int id = 1;
            foreach (var item in currentBlocks)
            {
                var orientation = (Block.Orientation)item.Direction;
                var length = orientation == Block.Orientation.Horizontal ? item.Width : item.Height;

                var block = new Block()
                {
                    Row = item.Row,
                    Col = item.Col,
                    BlockOrientation = orientation,
                    Length = length,
                    Id = id++ // start index at '1' since '0' is empty
                };
                if (item is Key) KeyIndex = blocks.Count;
                blocks.Add(block);
                Insert(block);
            }

            Id = GetHashCode();
        }

        /// <summary>
        /// Only the cells between the key's right end and the board edge are checked; the key need
        /// not reach the edge. Example: a key at column 1 with length 2 checks columns 3 to 5 in
        /// its row.
        /// </summary>
        public bool GetIsCompleted()
        {
            var keyBlock = blocks[KeyIndex];
            for (var c = keyBlock.Col + keyBlock.Length; c < BoardSize; c++)
            {
                if (!GetIsEmpty(keyBlock.Row, c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Each direction yields at most one board, with the block slid as far as it can go;
        /// shorter slides are never generated. Boards are built lazily as the caller enumerates.
        /// </summary>
        public IEnumerable<Board> GetMoves()
        {
            for (var i = 0; i < blocks.Count; i++)
            {
                var block = blocks[i];

                if (block.IsHorizontal)
                {
                    for (var direction = Block.Direction.Left; direction <= Block.Direction.Right; direction++)
                    {
                        if (GetCanMove(block, direction, out var moveDistance))
                        {
                            yield return CreateMovedInstance(i, direction, moveDistance);
                        }
                    }
                }
                else
                {
                    for (var direction = Block.Direction.Up; direction <= Block.Direction.Down; direction++)
                    {
                        if (GetCanMove(block, direction, out var moveDistance))
                        {
                            yield return CreateMovedInstance(i, direction, moveDistance);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The child keeps this board's Id as Referrer and gets its own Id only after the move,
        /// since the hash depends on the cells.
        /// </summary>
        private Board CreateMovedInstance(int index, Block.Direction direction, int distance)
        {
            var instance = new Board(this)
            {
                Referrer = this.Id
            };
            instance.MoveBlock(index, direction, distance);// move already checked in Get move
            instance.Id = instance.GetHashCode();
            return instance;
        }

        /// <summary>
        /// distance is the count of empty cells directly beyond the block's leading end in that
        /// direction, and the result is true when it is above 0; a direction off the block's axis
        /// returns false with distance 0.
        /// </summary>
        public bool GetCanMove(Block block, Block.Direction direction, out int distance)
        {
            var canMove = false;
            var row = block.Row;
            var col = block.Col;
            var length = block.Length;
            distance = 0;

            if (block.IsHorizontal)// can slide left / right
            {
                switch (direction)
                {
                    case Block.Direction.Left:
                        {
                            if (col > 0)
                            {
                                // Example: a block at column 3 in row 2 with cells (2,2) and (2,1)
                                // empty and (2,0) filled gets distance 2 and moves to column 1.
                                distance = GetMovableDistanceLeft(row, col - 1);
                                if (distance > 0)
                                {
                                    canMove = true;
                                }
                            }
                        }
                        break;
                    case Block.Direction.Right:
                        {
                            if (col < (BoardSize - 1))
                            {
                                // Scanning starts at the first cell past the block's right end; a
                                // block already touching the right edge gets 0 because the scan
                                // loop never runs.
                                distance = GetMovableDistanceRight(row, col + length);// move test
                                if (distance > 0)
                                {
                                    canMove = true;
                                }
                            }
                        }
                        break;
                }
            }
            else // can slide up / down
            {
                switch (direction)
                {
                    case Block.Direction.Up:
                        {
                            if (row < (BoardSize - 1))
                            {
                                // Scanning starts above the block's top end, since Row is its
                                // lowest cell.
                                distance = GetMovableDistanceUp(row + length, col);
                                if (distance > 0)
                                {
                                    canMove = true;
                                }
                            }
                        }
                        break;
                    case Block.Direction.Down:
                        {
                            if (row > 0)
                            {
                                distance = GetMovableDistanceDown(row - 1, col);
                                if (distance > 0)
                                {
                                    canMove = true;
                                }
                            }
                        }
                        break;
                }
            }

            return canMove;
        }

        /// <summary>
        /// Also records the move, which DebugDump reports.
        /// </summary>
        public void MoveBlock(int index, Block.Direction direction, int distance)
        {
            blockIndex = index;
            blockDirection = direction;
            blockDistance = distance;

            var block = blocks[index];
            // The old cells must be cleared before moving; clearing afterwards would erase the new
            // cells, and inserting without clearing would leave stale ids behind.
            Insert(block, 0);// clear block
            block.Move(direction, distance);
            Insert(block);
        }

        /// <summary>
        /// -1 means write the block's own Id; any other value, such as 0, is written over the
        /// block's cells instead.
        /// </summary>
        private void Insert(Block block, int idToInsert = -1)
        {
            if (idToInsert == -1) idToInsert = block.Id;
            if (block.IsHorizontal)
                for (var i = block.Col; i < (block.Col + block.Length); i++)
                    cells[(block.Row * BoardSize) + i] = idToInsert;
            else
                for (var i = block.Row; i < (block.Row + block.Length); i++)
                    cells[(i * BoardSize) + block.Col] = idToInsert;
        }

        /// <summary>
        /// Counts consecutive empty cells from the given cell toward the edge and stops at the
        /// first occupied one; the four scans differ only in axis and sign.
        /// </summary>
        private int GetMovableDistanceLeft(int row, int col)
        {
            var distance = 0;
            for (var c = col; c >= 0; c--)
            {
                if (!GetIsEmpty(row, c)) break;
                distance++;
            }
            return distance;
        }

        private int GetMovableDistanceRight(int row, int col)
        {
            var distance = 0;
            for (var c = col; c < BoardSize; c++)
            {
                if (!GetIsEmpty(row, c)) break;
                distance++;
            }
            return distance;
        }

        private int GetMovableDistanceUp(int row, int col)
        {
            var distance = 0;
            for (var r = row; r < BoardSize; r++)
            {
                if (!GetIsEmpty(r, col)) break;
                distance++;
            }

            return distance;
        }

        private int GetMovableDistanceDown(int row, int col)
        {
            var distance = 0;
            for (var r = row; r >= 0; r--)
            {
                if (!GetIsEmpty(r, col)) break;
                distance++;
            }
            return distance;
        }

        private bool GetIsEmpty(int row, int col)
            => cells[(row * BoardSize) + col] == 0;

        /// <summary>
        /// Equal when block counts and stored Ids match; Id was taken from the cell hash when the
        /// board was populated or created as a move, and is not recomputed here.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Board board))
                return false;

            if (board.blocks.Count != blocks.Count)
                return false;

            return board.Id.Equals(Id);
        }

        /// <summary>
        /// Folds all 36 cells as hash * 23 + cell starting from 17; int overflow wraps in the
        /// default unchecked context. Unlike Id, this reads the current cells.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 17;
            for (var i = 0; i < cells.Length; i++)
            {
                hash = hash * 23 + cells[i];
            }
            return hash;
        }

    }
}//(ns AlroVia.RoadTrip.MiniGames.BlockSlide.Solver)
