/*
 * Runs a sliding-block mini game on a grid. Start takes a layout from gameManager, or keeps the
 * serialized one when that returns null, then builds the blocks and wires the buttons. A drag
 * reaches OnDragEvent, which picks a target cell from whatever the drag raycast hit. MoveBlock
 * tweens the block there, and IsMoving blocks new moves until the tween ends. Hints take a
 * snapshot of the board and look it up in a cached solution path; when there is no match, a
 * coroutine runs the solver on a worker thread. A key block reaching the exit scores and ends the
 * game.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using I2.Loc;
using ObreMex.SuperInvoke;
using AlroVia.GameKit.Misc;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.MiniGames.BlockSlide;
using AlroVia.RoadTrip.MiniGames.BlockSlide.Solver;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Block = AlroVia.RoadTrip.MiniGames.BlockSlide.Block;
using SolverBlock = AlroVia.RoadTrip.MiniGames.BlockSlide.Solver.Block;
using BlockSlideView = AlroVia.RoadTrip.Views.BlockSlide;
using Debug = UnityEngine.Debug;
using Time = UnityEngine.Time;

namespace AlroVia.RoadTrip.Controllers
{
    public class BlockSlide : MiniGameBase
    {
        /// <summary>
        /// Set in MoveBlock and cleared in the tween callback. Drags and solution steps are ignored
        /// while it is set, so only one block moves at a time.
        /// </summary>
        private bool IsMoving { get; set; }

        /// <summary>
        /// Filled in the same order as layout.GridLayout. Restart pairs the two lists by index, and
        /// solver steps pick blocks by their BlockIndex into this list.
        /// </summary>
        private readonly List<Block> blocks = new List<Block>();

        private int numMoves;

        private int solutionIndex;

        private float time;

        /// <summary>
        /// Walks the solution boards after the starting board. Only the debug N key advances it, so
        /// it does not follow moves made by dragging.
        /// </summary>
        private IEnumerator<Board> solutionMovesEnumerator;
        /// <summary>
        /// Cached solver path. It is null until a solve finishes, and it is cleared again by a
        /// restart and at the start of each solve.
        /// </summary>
        private BoardSolution solution;
        /// <summary>
        /// The hint currently on screen, or null when none is shown.
        /// </summary>
        private HintBlock hintBlock;

        [SerializeField]
        private BlockSlideView blockSlideView;

        [SerializeField]
        private RectTransform grid;

        [SerializeField]
        private BlockSlideLayout layout;

        public BlockSlideLayout Layout { get { return layout; } }

        [SerializeField]
        private PopupMiniGame popupMiniGame;

        [SerializeField]
        private HintBlock hintBlockPrefab;

        [SerializeField]
        private Vector2 blockSize;

        [SerializeField]
        private int maxRows;

        [SerializeField]
        private int maxCols;

        /// <summary>
        /// Tween seconds per cell moved. MoveBlock multiplies it by the distance.
        /// </summary>
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float duration;

        [SerializeField]
        private DG.Tweening.Ease easing;

        [SerializeField]
        private int exitScore;

        public void Start()
        {
            // The ?? keeps the serialized layout when gameManager returns null.
            layout = gameManager.GetLayoutForBlockSlide() ?? layout;
            // Start uses the immediate form so the old children are gone before the new blocks are
            // added under the same grid.
            ClearGrid();
            LoadLayout();

            // Listeners are removed before they are added, so a second call to Start does not
            // leave duplicate handlers.
            blockSlideView.HintButton.onClick.RemoveAllListeners();
            blockSlideView.HintButton.onClick.AddListener(OnHintButtonClicked);
            blockSlideView.HintButton.interactable = GetCanUseHint();
            blockSlideView.RestartButton.onClick.RemoveAllListeners();
            blockSlideView.RestartButton.onClick.AddListener(OnRestartButtonClicked);
            blockSlideView.ShowMoves(numMoves);
            blockSlideView.ShowScore(0);

            Setup(blockSlideView, OnFadeInComplete, OnPause);

            if (debugCheats != null)
            {
                debugCheats.RemoveAllListeners();
                debugCheats.AddListener(EventModifiers.None, KeyCode.N, SolutionStep);
                debugCheats.AddListener(EventModifiers.None, KeyCode.C, OnComplete);
                AddScoreCheats();
            }
        }

        private void LoadLayout()
        {
            blocks.Clear();

            // Each block's Row and Col start as its layout cell. Key blocks also get the exit
            // handlers.
            foreach (var info in layout.GridLayout)
            {
                var block = Instantiate(info.Prefab, grid.transform);

                if (block != null)
                {
                    block.Setup(GetPosition(block, info.Row, info.Col));
                    block.ReparentShadow(grid);
                    block.Row = info.Row;
                    block.Col = info.Col;
                    block.DragEvent += OnDragEvent;

                    var key = block as Key;

                    if (key != null)
                    {
                        key.ExitEvent += KeyOnExitEvent;
                        key.ExitOpenEvent += KeyOnExitOpenEvent;
                    }

                    blocks.Add(block);
                }
            }
        }

        private void ClearGrid(bool isImmediate = true)
        {
            // Runs backwards so the child indices still to be read stay valid when
            // DestroyImmediate removes a child at once.
            for (var i = grid.transform.childCount - 1; i >= 0; i--)
            {
                var child = grid.transform.GetChild(i);

                if (isImmediate)
                {
                    DestroyImmediate(child.gameObject);
                }
                else
                {
                    Destroy(child.gameObject);
                }
            }
        }

        private void OnHintButtonClicked()
        {
            hintCount++;

            if (solution == null)
            {
                // With no cached path, the coroutine solves and shows the first step itself.
                StartCoroutine(GetSolution());

                return;
            }

            var board = new Board();
            board.Populate(blocks);

            var isFound = false;

            using (var moves = solution.Moves.GetEnumerator())
            {
                // MoveNext runs before !isFound is checked. So after a match the enumerator moves
                // on once more, and Current is the board that follows the current one, which is
                // the next step. If the match is the last board, there is no step to show.
                while (moves.MoveNext() && !isFound)
                {
                    if (moves.Current != null)
                    {
                        isFound = moves.Current.Equals(board);
                    }
                }

                if (isFound)
                {
                    ShowSolutionStep(moves.Current);
                }
            }

            // The board has left the cached path, for example after a move the hint did not
            // suggest, so it is solved again from the current board.
            if (!isFound)
            {
                StartCoroutine(GetSolution());
            }
        }

        /// <summary>
        /// Debug cheat bound to N. It plays the next solution move directly without drawing a hint.
        /// </summary>
        private void SolutionStep()
        {
            if (solutionMovesEnumerator == null)
            {
                return;
            }

            if (IsMoving)
            {
                return;
            }

            ClearSolutionStep();

            // These defaults are overwritten whenever GetSolutionStep returns true. When it
            // returns false, no move is made.
            var index = 0;
            var distance = 0;
            var direction = SolverBlock.Direction.Left;

            if (GetSolutionStep(ref index, ref distance, ref direction))
            {
                var block = blocks[index];
               

                // Row grows upward, matching GetPosition, so Up adds to Row and Down subtracts
                // from it.
                switch (direction)
                {
                    case SolverBlock.Direction.Up:
                        MoveBlock(block, block.Row + distance, block.Col, distance);
                        break;

                    case SolverBlock.Direction.Down:
                        MoveBlock(block, block.Row - distance, block.Col, distance);
                        break;

                    case SolverBlock.Direction.Left:
                        MoveBlock(block, block.Row, block.Col - distance, distance);
                        break;

                    case SolverBlock.Direction.Right:
                        MoveBlock(block, block.Row, block.Col + distance, distance);
                        break;

                    default:
                        return;
                }
            }
        }

        private bool GetSolutionStep(ref int index, ref int distance, ref SolverBlock.Direction direction)
        {
            // Returns false at the end of the path or on a null board, and leaves the ref values
            // unchanged.
            if (solutionMovesEnumerator.MoveNext())
            {
                var board = solutionMovesEnumerator.Current;

                if(board != null)
                {
                    index = board.BlockIndex;
                    distance = board.BlockDistance;
                    direction = board.BlockDirection;

                    return true;
                }
            }

            return false;
        }

        private IEnumerator GetSolution()
        {
            // Blocks and the view stay locked for the whole solve, so the board cannot change
            // under the snapshot.
            blockSlideView.IsInteractable = false;
            SetIsInteractable(false);

            var popup = Instantiate(popupMiniGame, blockSlideView.transform);
            if (popup != null)
            {
                yield return popup.Open(LocalizationManager.GetTranslation("BLOCKSLIDE_SOLVING"));
            }
            
            // Waits for the end of the frame so the popup is drawn before the solve begins.
            yield return YieldHelpers.EndOfFrame;

            // The cached path is for another board; a solve that runs out of time leaves no hint.
            solution = null;

            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // The solver works on this snapshot, not on the live blocks.
            var board = new Board();
            board.Populate(blocks);
            board.DebugDump();
            var lockHandle = new object();
            // done is written by the worker and read here, both under lockHandle.
            var done = false;

            yield return null;

            var thread = new UnityThread(() => {
                var solver = new Solver();
                solution = solver.Solve(board);
                lock (lockHandle)
                {
                    done = true;
                }
            });

            thread.Start();

            // Polls for up to 60 seconds of game time, measured with deltaTime. After that the
            // solver thread is stopped, and solution stays null unless the solver finished.
            var t = 60f;
            while (t > 0f)
            {
                t -= Time.deltaTime;
                yield return null;
                lock (lockHandle)
                {
                    if (done)
                    {
                        break;
                    }
                }
            }

            // Reached either when done is set or when the 60 seconds run out.
            if (thread.IsAlive)
            {
                thread.Abort();
            }

            stopwatch.Stop();

            if (solution != null)
            {
                foreach (var move in solution.Moves)
                {
                    move.DebugDump();
                }

                Debug.LogFormat("solution in {0} steps, elapsed {1:00}:{2:00}.{3:00}",
                    solution.MoveCount, stopwatch.Elapsed.Minutes, stopwatch.Elapsed.Seconds, stopwatch.Elapsed.Milliseconds / 10);

                // Skip(1) drops the starting board, so the first MoveNext gives the first move.
                solutionMovesEnumerator = solution.Moves.Skip(1).GetEnumerator();

                // Element 1 is the board after the first move. Its BlockIndex, BlockDistance and
                // BlockDirection describe that move. With fewer than two boards,
                // ElementAtOrDefault gives null and no hint is shown.
                ShowSolutionStep(solution.Moves.ElementAtOrDefault(1));
            }

            if (popup != null)
            {
                popup.Close();
            }

            blockSlideView.IsInteractable = true;
            SetIsInteractable(true);
        }

        private void ShowSolutionStep(Board step)
        {
            if (step == null)
            {
                return;
            }

            // The hint button stays off while a hint is shown. ClearSolutionStep turns it back on
            // through GetCanUseHint.
            blockSlideView.HintButton.interactable = false;

            var index = step.BlockIndex;
            var distance = step.BlockDistance;
            var direction = step.BlockDirection;
            var block = blocks[index];

            if (block != null)
            {
                hintBlock = Instantiate(hintBlockPrefab, grid.transform);

                if(hintBlock != null)
                {
                    // The callback lets the hint place itself with this controller's grid math.
                    hintBlock.Setup(block, direction, distance, (sourceBlock, r, c) => GetPosition(sourceBlock, r, c));
                }
            }
        }

        private void ClearSolutionStep()
        {
            if(hintBlock == null)
            {
                return;
            }

            hintBlock.Clear();
            hintBlock = null;

            blockSlideView.HintButton.interactable = GetCanUseHint();
        }

        private void OnRestartButtonClicked()
        {
            // Restores each block to its layout cell by index. The move count is reset as well,
            // but the score is not.
            for (var i = 0; i < blocks.Count; i++)
            {
                var block = blocks[i];

                var info = layout.GridLayout[i];
                block.ResetBlock(GetPosition(block, info.Row, info.Col));
                block.ReparentShadow(grid);
                block.Row = info.Row;
                block.Col = info.Col;
            }

            numMoves = 0;

            blockSlideView.ShowMoves(numMoves);

            // Drops the cached solution and any hint shown for it, so the next hint solves again
            // from the reset board.
            solution = null;
            ClearSolutionStep();
        }

        private void KeyOnExitOpenEvent(bool isOpen)
        {
            blockSlideView.ShowExitOpen(isOpen);
            // Passes !isOpen, so the value given to GetCanUseHint changes when the exit opens or
            // closes.
            blockSlideView.HintButton.interactable = GetCanUseHint(!isOpen);
        }

        private void KeyOnExitEvent(Key key)
        {
            // Unsubscribes first so the exit can score and complete the game only once.
            key.ExitEvent -= KeyOnExitEvent;

            PlaySfx("unlock");
            UpdateScore(blockSlideView.transform.position);

            OnComplete();
        }

        private void UpdateScore(Vector3 position)
        {
            scoreFloatManager.ShowScore(exitScore, position);
            // The floating score uses exitScore. The view shows the running total.
            score += exitScore;
            blockSlideView.ShowScore(score);
        }

        private void OnComplete()
        {
            IsCompleted = true;
            blockSlideView.IsInteractable = false;
            SetIsInteractable(false);
            // The complete dialog is delayed 2 seconds. Input is disabled right away, so no more
            // drags are handled.
            SuperInvoke.Run(ShowMiniGameCompleteDialog, 2f);
        }

        private void OnPause(bool isInteractable)
        {
            SetIsInteractable(isInteractable);
        }

        protected override void OnFadeInComplete()
        {
            var help = gameManager.GetHelpMenu("blockslide");

            // Input turns on either after the help dialog closes, or at once when it is skipped.
            if (!skipDialogs && GetCanShowHelpDialog(help.name))
            {
                blockSlideView.IsInteractable = false;
                dialogHelp.Load();
                dialogHelp.Show(help, null);
                dialogHelp.UpdateOpenedCount(help.name);
                dialogHelp.OnAfterClose((DialogHelp dialog) =>
                {
                    blockSlideView.IsInteractable = true;
                    OnPause(true);
                });
                dialogHelp.Open();
            }
            else
            {
                blockSlideView.IsInteractable = true;
                OnPause(true);
            }
        }

        private void SetIsInteractable(bool isInteractable)
        {
            foreach (var block in blocks)
            {
                block.IsInteractable = isInteractable;
            }
        }

        private void OnDragEvent(Block block, Vector2 direction, RaycastHit2D raycast)
        {
            // A drag during a tween is dropped, not queued.
            if (IsMoving)
            {
                return;
            }

            if (raycast.collider == null)
            {
                return;
            }

            var fromRow = block.Row;
            var fromCol = block.Col;

            Debug.LogFormat("drag {0} collider {1} row {2} col {3} row2 {4} col2 {5}",
                block, raycast.collider, fromRow, fromCol, block.LastRow, block.LastCol);

            // Three cases, chosen by what the raycast hit: another block, a grid edge, or, for a
            // key only, the collider named exit.
            var blockOther = raycast.collider.GetComponent<Block>();

            if (blockOther != null)
            {
                Debug.LogFormat("other {0} row {1} col {2} row2 {3} col2 {4}",
                    blockOther, blockOther.Row, blockOther.Col, blockOther.LastRow, blockOther.LastCol);

                // Slides until the block touches the hit block. For example, with block.Col 5 and
                // blockOther.LastCol 1, the target col is 2 and the distance is 3.
                if (direction == Vector2.left)
                {
                    MoveBlock(block, fromRow, blockOther.LastCol + 1, block.Col - (blockOther.LastCol + 1));
                }

                if(direction == Vector2.right)
                {
                    // The block stops just left of blockOther. For example, with Col 1, Width 2
                    // and blockOther.Col 5, the target is col 3 and the distance is 2.
                    MoveBlock(block, fromRow, blockOther.Col - block.Width, blockOther.Col - block.Width - block.Col);
                }

                if(direction == Vector2.up)
                {
                    // Up raises Row, so the block's top ends just under blockOther.Row. For
                    // example, with Row 0, Height 1 and blockOther.Row 4, the target is row 3 and
                    // the distance is 3.
                    MoveBlock(block, blockOther.Row - block.Height, fromCol, blockOther.Row - block.Height - block.Row);
                }

                if(direction == Vector2.down)
                {
                    // Down lowers Row. The block stops on top of blockOther.LastRow, so the distance
                    // is the current Row minus the target.
                    MoveBlock(block, blockOther.LastRow + 1, fromCol, block.Row - (blockOther.LastRow + 1));
                }
            }
            else
            {
                var edge = raycast.collider.GetComponent<EdgeCollider2D>();

                if (edge != null)
                {
                    Debug.LogFormat("edge {0}", edge);

                    if (direction == Vector2.left)
                    {
                        // Slides to column 0, so the distance is the current Col.
                        MoveBlock(block, fromRow, 0, block.Col);
                    }

                    if (direction == Vector2.right)
                    {
                        // For example, with maxCols 6, Width 2 and Col 1, the target is 4 and the
                        // distance is 3.
                        var target = maxCols - block.Width;

                        MoveBlock(block, fromRow, target, target - block.Col);
                    }

                    if (direction == Vector2.up)
                    {
                        var target = maxRows - block.Height;

                        MoveBlock(block, target, fromCol, target - block.Row);
                    }

                    if (direction == Vector2.down)
                    {
                        MoveBlock(block, 0, fromCol, block.Row);
                    }
                }
                else
                {
                    var key = block as Key;

                    if (key != null && raycast.collider.name.Equals("exit"))
                    {
                        Debug.LogFormat("EXIT");
                        // The key moves to column 7, so the distance is 7 minus its Col.
                        MoveBlock(block, fromRow, 7, 7 - block.Col);
                    }
                }
            }

            // Runs whenever a drag gets past the guards, even if no block moved, so a shown hint
            // disappears after any real drag.
            ClearSolutionStep();
        }

        private void MoveBlock(Block block, int row, int col, int distance)
        {
            // A zero-length move is neither animated nor counted.
            if (distance == 0)
            {
                return;
            }

            // Row and Col keep their old values until the tween callback. Drag logic during the
            // tween would see the starting cell, which is why IsMoving blocks drags.
            IsMoving = true;

            Debug.LogFormat("moving {0} to row {1} col {2} distance {3}",
                block, row, col, distance);

            // For example, duration 0.1 and distance 3 give a 0.3 second tween.
            var time = duration * distance;
            block.Move(GetPosition(block, row, col), time, easing, () => {
                block.Row = row;
                block.Col = col;
                IsMoving = false;
            });
            PlaySfx("tab_click");
            // numMoves counts each call that gets past the zero check, whether it came from a drag
            // or from a solution step.
            blockSlideView.ShowMoves(++numMoves);
        }

        public Vector2 GetPosition(Block block, int row, int col)
        {
            // Returns the block's centre relative to the grid centre. For example, with maxCols 6
            // and blockSize.x 100, halfWidth is 300. A 2-wide block at col 1 then gets x = 100 +
            // 100 - 300 = -100.
            var halfWidth = maxCols * blockSize.x * 0.5f;
            var halfHeight = maxRows * blockSize.y * 0.5f;

            var x = col * blockSize.x + block.Width * 0.5f * blockSize.x;
            var y = row * blockSize.y + block.Height * 0.5f * blockSize.y;

            return new Vector2(x - halfWidth, y - halfHeight);
        }
    }
}
