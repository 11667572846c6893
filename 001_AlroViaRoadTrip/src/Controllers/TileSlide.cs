/*
 * Runs a sliding-tile puzzle on a square grid. Start creates a tile for every cell except the
 * bottom-right one, which starts empty, and keeps each tile both in a flat list and in a
 * row/column array; the two must stay in step. After the fade-in, and after the help dialog closes
 * if one is shown, a coroutine shuffles the board with random legal moves and saves the result so
 * Restart can restore it. Player clicks and hint replays both go through MoveTile, and isMoving
 * blocks new moves while a tween runs. Each finished move refreshes tile locks and the in-position
 * count, then checks for completion, which scores only when no hint was used.
 */
using DG.Tweening;
using I2.Loc;
using ObreMex.SuperInvoke;
using AlroVia.GameKit.Collections;
using AlroVia.GameKit.Misc;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.MiniGames.TileSlide;
using AlroVia.RoadTrip.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace AlroVia.RoadTrip.Controllers
{
    /// <summary>
    ///     A tile slide game controller
    /// </summary>
    public class TileSlide : MiniGameBase
    {
        private static readonly ILogger log = Debug.unityLogger;

        /// <summary>
        /// Every tile in creation order. Values are unique from 1 to MaxSize²-1, so lookups by
        /// Value with SingleOrDefault find at most one tile.
        /// </summary>
        private readonly List<MiniGames.TileSlide.Tile> tiles = new List<MiniGames.TileSlide.Tile>();

        // previously shuffled indices
        private readonly List<int> shuffledIndices = new List<int>();

        // grid content
        private MiniGames.TileSlide.Tile[,] gridTiles;

        // disable click when moving a block
        private bool isMoving;

        // shuffle coroutine
        private Coroutine shuffleCoroutine;

        /// <summary>
        /// Supplies the hint and restart buttons and shows the score and the in-position count.
        /// </summary>
        [SerializeField] private Views.TileSlide tileSlideView;

        /// <summary>
        /// Parent of every tile. GetPosition gives anchored positions centred on this rect.
        /// </summary>
        [SerializeField] private RectTransform grid;

        /// <summary>
        /// Serialized default, replaced in Setup when the game manager supplies a layout. It
        /// provides grid size, shuffle count and duration, number display and bounds checks.
        /// </summary>
        [SerializeField] private TileSlideLayout layout;

        /// <summary>
        /// Passed to each tile's Setup.
        /// </summary>
        [SerializeField] private Vector2 offset;

        /// <summary>
        /// reference the prefab to display Loading Popup
        /// </summary>
        [SerializeField] private PopupMiniGame popupMiniGame;
        #region properties
        [SerializeField] private MiniGames.TileSlide.Tile tilePrefab;

        /// <summary>
        /// Distance between neighbouring cell centres, used by GetPosition for both axes.
        /// </summary>
        [SerializeField] private Vector2 tileSize;

        /// <summary>
        /// Tween time for player and hint moves. Shuffle moves use layout.ShuffleDuration instead.
        /// </summary>
        [SerializeField] [Range(0f, 1f)] private float moveDuration;
        /// <summary>
        /// Added once per completion, and only when the hint was not used.
        /// </summary>
        [SerializeField] private int completionScore;
        #endregion

        /// <summary>
        /// Easing applied to every tile tween, shuffle moves included.
        /// </summary>
        [SerializeField] private Ease easing;

        /// <summary>
        /// Setup must run first so that layout and gridTiles exist before any tile is placed.
        /// </summary>
        public void Start()
        {
            Setup();

            // One sprite is fetched and shared by all tiles.
            var tileSprite = GetSprite();

            var tileCount = layout.MaxSize * layout.MaxSize;
            // Starting at 1 places value i in cell i-1, so the last cell stays empty. For MaxSize
            // 3, i runs 1 to 8 and cell (2,2) is left null.
            for (var i = 1; i < tileCount; i++)
            {
                // Float division followed by truncation equals integer division here. For i=5 and
                // MaxSize 3: (4/3) gives row 1, and 4%3 gives col 1.
                var row = (int)((i - 1) / (float)layout.MaxSize);
                var col = (i - 1) % layout.MaxSize;

                var position = GetPosition(row, col);
                var tile = Instantiate(tilePrefab, position, Quaternion.identity);
                if (tile != null)
                {
                    tile.Row = row;
                    tile.Col = col;
                    tile.Value = i;
                    tile.name = string.Format("{0}", i);
                    tile.transform.SetParent(grid, false);
                    tile.Setup(position, tileSprite, offset);
                    tile.ShowNumber(layout.ShowIndex);
                    // Tile clicks come back through OnTileSelected, which ignores them while a
                    // move is running.
                    tile.SelectedEvent += OnTileSelected;
                    gridTiles[row, col] = tile;
                    tiles.Add(tile);
                }
            }

            // On the solved board only neighbours of the empty corner can move: (1,2) and (2,1) on
            // a 3x3 grid.
            UpdateLocked();

            UpdateCompletedCount();

            // Listeners are cleared first so that a repeated Start cannot stack handlers.
            tileSlideView.HintButton.onClick.RemoveAllListeners();
            tileSlideView.HintButton.onClick.AddListener(OnHintButtonClicked);

            // enable only if hint is not used
            tileSlideView.HintButton.interactable = GetCanUseHint(true);

            tileSlideView.RestartButton.onClick.RemoveAllListeners();
            tileSlideView.RestartButton.onClick.AddListener(OnRestartButtonClicked);
            sceneName =playerProgress.CurrentSceneName;

            // base setup
            Setup(tileSlideView, OnFadeInComplete, OnPause);
            // The C key calls OnComplete directly, whatever the board state.
            if(debugCheats != null)
            {
                debugCheats.RemoveAllListeners();
                debugCheats.AddListener(EventModifiers.None, KeyCode.C, OnComplete);
            }
        }

        /// <summary>
        /// Shared end path for a finished board, reached from MoveTile's completion check or the C
        /// key. The dialog opens one second later through SuperInvoke.
        /// </summary>
        private void OnComplete()
        {
            PlaySfx("tileslide_complete");
            IsCompleted = true;
            SetIsInteractable(false);
            ClearTileHighlights();
            //score since the player resolved without a hint
            if(!isHintUsed)
                UpdateScore(Vector3.zero);

            SuperInvoke.Run(ShowMiniGameCompleteDialog, 1f);
        }

        /// <summary>
        /// Shows floating text for completionScore at the given position, then adds it to the
        /// running score shown in the view.
        /// </summary>
        private void UpdateScore(Vector3 position)
        {
            scoreFloatManager.ShowScore(completionScore,position);

            score += completionScore;
            tileSlideView.ShowScore(score);
        }

        /// <summary>
        /// Pause callback from the base class. Pausing disables the view and every tile, and
        /// resuming re-enables them.
        /// </summary>
        private void OnPause(bool isInteractable)
        {
            SetIsInteractable(isInteractable);
        }

        /// <summary>
        /// Restores the layout saved at the end of Shuffle by snapping tiles into place without
        /// tweens.
        /// </summary>
        private void OnRestartButtonClicked()
        {
            // restart the shuffled pattern
            ResetTiles(shuffledIndices);
        }

        /// <summary>
        /// isHintUsed is set before solving, so the completion this replay reaches awards no score.
        /// </summary>
        private void OnHintButtonClicked()
        {
            isHintUsed = true;
            ClearTileHighlights();

            StartCoroutine(Solve());
        }

        private void ClearTileHighlights()
        {
            for(int i = 0; i <= tiles.Count-1; i++) {
              tiles[i].ClearHighlight();
            }
        }

        /// <summary>
        /// Runs the same board encoding and search as Solve, but on the calling thread with no
        /// popup and no time limit, then logs the result and replays it.
        /// </summary>
        private void SolveTEST()
        {
            // start the clock
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // the serialized tile content;
            var items = new List<byte>();
            for (int row = 0; row < layout.MaxSize; row++)
            {
                for (var col = 0; col < layout.MaxSize; col++)
                {
                    var tile = gridTiles[row, col];

                    // The empty cell is encoded as 0. Values are stored as bytes, so the encoding
                    // holds up to a 16x16 grid (largest value 255).
                    var item = tile != null ? tile.Value : 0;
                    items.Add((byte)item);
                }
            }

            // the board
            var board = new MiniGames.TileSlide.Solver.Board(layout.MaxSize, MiniGames.TileSlide.Solver.Board.Heuristic.Manhattan);
            board.Populate(items);

            // initiate the solver
            var solver = new MiniGames.TileSlide.Solver.Solver();
            var solution = solver.Solve(board);

            // stop the clock
            stopwatch.Stop();

            if (solution != null)
            {
                foreach (var move in solution.Moves)
                {
                    move.DebugDump();
                }

                Debug.LogFormat("solution in {0} steps, elapsed {1:00}:{2:00}.{3:00}", solution.MoveCount, stopwatch.Elapsed.Minutes, stopwatch.Elapsed.Seconds, stopwatch.Elapsed.Milliseconds / 10);
                // The first entry of Moves is skipped. Each remaining board's CellValue names the
                // tile that Solution moves.
                StartCoroutine(Solution(solution.Moves.Skip(1).GetEnumerator()));
            }
        }

        /// <summary>
        /// Disables input and shows a popup, then encodes the board row by row. It searches on a
        /// worker thread, polls each frame for up to 60 seconds, and replays any solution found.
        /// </summary>
        private IEnumerator Solve()
        {
            SetIsInteractable(false);

            // show an in-progress message
            var popup = Instantiate(popupMiniGame, tileSlideView.transform);
            if (popup != null)
            {
                // Waits for the popup's open sequence before the board is encoded.
                yield return popup.Open(LocalizationManager.GetTranslation("BLOCKSLIDE_SOLVING"));
            }

            // Lets the popup render before the solver starts.
            yield return YieldHelpers.EndOfFrame;
            // start the clock
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // the serialized tile content;
            var items = new List<byte>();
            for (var row = 0; row < layout.MaxSize; row++)
            {
                for (var col = 0; col < layout.MaxSize; col++)
                {
                    var tile = gridTiles[row, col];

                    var item = tile != null ? tile.Value : 0;
                    items.Add((byte)item);
                }
            }

            // the board
            var board = new MiniGames.TileSlide.Solver.Board(layout.MaxSize, MiniGames.TileSlide.Solver.Board.Heuristic.Manhattan);
            board.Populate(items);

            // The flag shared between the worker and this coroutine is read and written only under
            // this lock.
            var lockHandle = new object();
            var done = false;

            MiniGames.TileSlide.Solver.BoardSolution solution = null;

            yield return null;
            // The worker assigns solution. The coroutine reads it only after polling stops.
            var thread = new UnityThread(() =>
            {
                // initiate the solver
                var solver = new MiniGames.TileSlide.Solver.Solver();
                solution = solver.Solve(board);

                lock (lockHandle)
                {
                    done = true;
                }
            });

            thread.Start();

            // loop while thread is alive
            var time = 60f;
            // The budget is reduced by Time.deltaTime, so it follows scaled game time rather than
            // wall-clock time.
            while (time > 0f)
            {
                time -= Time.deltaTime;
                yield return null;

                lock (lockHandle)
                {
                    if (done)
                    {
                        break;
                    }
                }
            }

            // kill the thread
            if (thread.IsAlive)
            {
                // If the solver is still running after the budget, the thread is aborted. solution
                // then stays null, so nothing replays and input is re-enabled below.
                thread.Abort();
            }

            // stop the clock
            stopwatch.Stop();

            // Replay is started only when a solution exists.
            if (solution != null)
            {
                foreach (var move in solution.Moves)
                {
                    move.DebugDump();
                }

                Debug.LogFormat("solution in {0} steps, elapsed {1:00}:{2:00}.{3:00}", solution.MoveCount, stopwatch.Elapsed.Minutes, stopwatch.Elapsed.Seconds, stopwatch.Elapsed.Milliseconds / 10);
                StartCoroutine(Solution(solution.Moves.Skip(1).GetEnumerator()));
            }

            if (popup != null)
            {
                // close the popup message
                popup.Close();
            }

            // A replayed solution ends in OnComplete, so input stays off while it runs.
            SetIsInteractable(solution == null);
        }

        /// <summary>
        /// Each step finds the tile whose Value matches the board's CellValue and moves it into its
        /// empty neighbour. The next step waits until isMoving clears, so tweens never overlap. The
        /// final move triggers completion through MoveTile's callback.
        /// </summary>
        private IEnumerator Solution(IEnumerator<MiniGames.TileSlide.Solver.Board> enumerator)
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current != null)
                {
                    // A missing match skips the move but still waits before the next step.
                    var tile = tiles.SingleOrDefault(candidate => candidate.Value == enumerator.Current.CellValue);
                    if (tile != null)
                    {
                        MoveTile(tile, moveDuration);
                    }
                }

                yield return new WaitWhile(() => isMoving);
            }
        }

        /// <summary>
        /// indices lists tile values in row-major order, with 0 for the empty cell. No tile has
        /// value 0, so that cell stays null. Tiles snap into place without tweens.
        /// </summary>
        private void ResetTiles(List<int> indices)
        {
            // remove the references
            for (var row = 0; row < layout.MaxSize; row++)
            {
                for (var col = 0; col < layout.MaxSize; col++)
                {
                    gridTiles[row, col] = null;
                }
            }

            // reset the tiles
            var index = 0;
            // index counts cell positions, while tileValue is the tile value to place there.
            foreach (var tileValue in indices)
            {
                // Cell index 5 on a 3x3 grid gives row 1 and col 2.
                var row = (int)(index / (float)layout.MaxSize);
                var col = index % layout.MaxSize;

                var tile = tiles.SingleOrDefault(candidate => candidate.Value == tileValue);
                if (tile != null)
                {
                    tile.Row = row;
                    tile.Col = col;
                    tile.RectTransform.anchoredPosition = GetPosition(row, col);
                    gridTiles[row, col] = tile;
                }

                index++;
            }

            // Locks and the in-position count depend on the new positions, so both are recomputed
            // after placement.
            UpdateLocked();

            UpdateCompletedCount();
        }

        /// <summary>
        /// Shuffles with count legal moves from the solved board, so the result is always solvable.
        /// Each move waits for its tween. The moved tile is remembered so the next move cannot
        /// simply undo it.
        /// </summary>
        private IEnumerator Shuffle(int count)
        {
            var shuffledTiles = new List<MiniGames.TileSlide.Tile>();
            while (count > 0)
            {
                // On the first move LastOrDefault returns null, so no tile is excluded.
                var tile = GetRandomMovableTile(shuffledTiles.LastOrDefault());

                MoveTile(tile, layout.ShuffleDuration);

                yield return new WaitWhile(() => isMoving);

                shuffledTiles.Add(tile);

                count--;
            }

            // wait for any additional shuffle to complete
            yield return YieldHelpers.Get(layout.ShuffleDuration);

            // store the shuffled pattern
            shuffledIndices.Clear();
            // Saves the shuffled layout in the same row-major, 0-for-empty form that ResetTiles
            // reads.
            for (var row = 0; row < layout.MaxSize; row++)
            {
                for (var col = 0; col < layout.MaxSize; col++)
                {
                    var tile = gridTiles[row, col];

                    shuffledIndices.Add(tile != null ? tile.Value : 0);
                }
            }

            // Input is enabled only after the snapshot, so Restart always sees a finished shuffle.
            shuffleCoroutine = null;
            SetIsInteractable(true);
        }

        /// <summary>
        /// Filters to tiles next to the empty cell, shuffles them with the base class's random
        /// source, and takes the first that is not lastTile. With the empty cell in a corner there
        /// are two candidates, so excluding one leaves one. It returns null when lastTile was the
        /// only candidate.
        /// </summary>
        private MiniGames.TileSlide.Tile GetRandomMovableTile(MiniGames.TileSlide.Tile lastTile)
        {
            return tiles.Where(GetCanMove)
                .Shuffle(random)
                .ToList()
                .FirstOrDefault(tile => !tile.Equals(lastTile));
        }

        /// <summary>
        /// Sets the view's flag and every tile's flag together.
        /// </summary>
        private void SetIsInteractable(bool isInteractable)
        {
            tileSlideView.IsInteractable = isInteractable;
            tiles.ForEach(tile => { tile.IsInteractable = isInteractable; });
        }

        /// <summary>
        /// The board is solved when every tile is at its origin. The empty cell needs no check,
        /// because it is whichever cell is left over.
        /// </summary>
        private bool GetIsCompleted()
        {
            return tiles.TrueForAll(tile => tile.GetIsAtOrigin());
        }

        /// <summary>
        /// For example, 5 of 8 tiles in place on a 3x3 grid shows 5 out of 8.
        /// </summary>
        private void UpdateCompletedCount()
        {
            tileSlideView.ShowInPosition(tiles.Sum(tile => tile.GetIsAtOrigin() ? 1 : 0), tiles.Count);
        }

        /// <summary>
        /// A tile is locked when none of its four neighbours is an in-bounds empty cell.
        /// </summary>
        private void UpdateLocked()
        {
            foreach (var tile in tiles)
            {
                tile.IsLocked = !GetCanMove(tile);
            }
        }

        /// <summary>
        /// Centres the grid on its parent, with row 0 at the top. For MaxSize 3 and tileSize
        /// 100x100, xOffset and yOffset are 150-50=100. Cell (0,0) maps to (-100,100) and cell
        /// (2,2) maps to (100,-100).
        /// </summary>
        private Vector2 GetPosition(int row, int col)
        {
            var xOffset = layout.MaxSize * tileSize.x * 0.5f - tileSize.x * 0.5f;
            var yOffset = layout.MaxSize * tileSize.y * 0.5f - tileSize.y * 0.5f;

            var x = col * tileSize.x;
            var y = (layout.MaxSize - 1 - row) * tileSize.y;

            return new Vector3(x - xOffset, y - yOffset);
        }

        /// <summary>
        /// Clicks during a tween are dropped, not queued.
        /// </summary>
        private void OnTileSelected(MiniGames.TileSlide.Tile tile)
        {
            if (isMoving)
            {
                // don't process any selection while moving a block
                return;
            }

            // attempt to move the tile
            MoveTile(tile, moveDuration);
        }

        /// <summary>
        /// Tries the up, down, left and right neighbours in turn. The grid has one empty cell, so
        /// at most one branch fires. A tile with no empty neighbour does nothing.
        /// </summary>
        private void MoveTile(MiniGames.TileSlide.Tile tile, float time)
        {
            if (GetIsEmpty(tile.Row - 1, tile.Col))
            {
                // move the tile up
                MoveTile(tile, tile.Row - 1, tile.Col, time);
            }

            if (GetIsEmpty(tile.Row + 1, tile.Col))
            {
                // move the tile down
                MoveTile(tile, tile.Row + 1, tile.Col, time);
            }

            if (GetIsEmpty(tile.Row, tile.Col - 1))
            {
                // move the tile left
                MoveTile(tile, tile.Row, tile.Col - 1, time);
            }

            if (GetIsEmpty(tile.Row, tile.Col + 1))
            {
                // move the tile right
                MoveTile(tile, tile.Row, tile.Col + 1, time);
            }
        }

        /// <summary>
        /// The old cell is cleared at once, but the destination is filled only in the tween
        /// callback. During the tween, GetIsEmpty reports both cells empty, and isMoving keeps
        /// other moves out.
        /// </summary>
        private void MoveTile(MiniGames.TileSlide.Tile tile, int row, int col, float time)
        {
            isMoving = true;
            PlaySfx("tileslide_move");


            // get the target position
            var position = GetPosition(row, col);

            // clear the current tile
            ClearTile(tile.Row, tile.Col);
            // Board bookkeeping runs only here, after the tween ends. Locks, the count and the
            // completion check all see the final position.
            tile.Move(position, time, () =>
            {
                tile.IsSelected = false;
                tile.Row = row;
                tile.Col = col;

                // mark the tile in the new position
                gridTiles[row, col] = tile;
                UpdateLocked();

                UpdateCompletedCount();

                // enable clicking again
                isMoving = false;

                // find out if we have completed the puzzle
                var isCompleted = GetIsCompleted();
                // Logs the completion check after every move.
                log.Log($"completed {isCompleted}");
                if (isCompleted)
                {
                    OnComplete();
                }
            }, easing);
        }

        private void ClearTile(int row, int col)
        {
            // remove the reference to tile
            gridTiles[row, col] = null;
        }

        /// <summary>
        /// Out-of-bounds cells report not empty, so edge tiles never try to leave the grid.
        /// </summary>
        private bool GetIsEmpty(int row, int col)
        {
            // prevent any calls for coordinates outside of the grid boundaries
            if (!layout.GetIsInBounds(row, col))
            {
                return false;
            }

            return GetTileAt(row, col) == null;
        }

        /// <summary>
        /// No bounds check here. GetIsEmpty checks bounds before calling this.
        /// </summary>
        private MiniGames.TileSlide.Tile GetTileAt(int row, int col)
        {
            return gridTiles[row, col];
        }

        #region overrided methods
        /// <summary>
        /// Shuffles right away if dialogs are skipped or the help cannot be shown. Otherwise it
        /// disables the view, shows the help and records that it opened. Shuffling starts only
        /// after the dialog closes.
        /// </summary>
        protected override void OnFadeInComplete()
        {
            //shuffle the tiles
            var help = gameManager.GetHelpMenu("tileslide");
            var canShowHelpDialog = GetCanShowHelpDialog(help.name);

            if (skipDialogs || !canShowHelpDialog)
            {
                //start shuffling
                StartShuffle();
            }
            else
            {
                tileSlideView.IsInteractable = false;
                dialogHelp.Load();
                //set callback
                dialogHelp.Show(help, null);
                dialogHelp.UpdateOpenedCount(help.name);
                dialogHelp.OnAfterClose(dialog =>
                {
                    //start shuffling
                    StartShuffle();
                });
                dialogHelp.Open(0);
            }
        }

        /// <summary>
        /// Keeps the coroutine handle. Shuffle sets it back to null when it finishes.
        /// </summary>
        private void StartShuffle()
        {
            shuffleCoroutine = StartCoroutine(Shuffle(layout.ShuffleCount));
        }

        /// <summary>
        /// Same neighbour test as MoveTile, but it only reports whether a move is possible and
        /// starts no tween.
        /// </summary>
        private bool GetCanMove(MiniGames.TileSlide.Tile tile)
        {
            // determine if tile on top is free
            var isOnTopFree = GetIsEmpty(tile.Row - 1, tile.Col);

            // determine if tile on the bottom is free
            var isOnBottomFree = GetIsEmpty(tile.Row + 1, tile.Col);

            // determine if tile on the left is free
            var isOnLeftFree = GetIsEmpty(tile.Row, tile.Col - 1);

            // determine if tile on the right is free
            var isOnRightFree = GetIsEmpty(tile.Row, tile.Col + 1);

            return isOnTopFree || isOnBottomFree || isOnLeftFree || isOnRightFree;
        }
        #endregion

        /// <summary>
        /// Picks the layout, preferring the game manager's and otherwise keeping the serialized
        /// one. It then sizes gridTiles to MaxSize by MaxSize, starting with every cell null.
        /// </summary>
        private void Setup()
        {
            // the layout settings (default is a 3x3 grid
            layout = gameManager.GetLayoutForTileSlide() ?? layout;

            log.Log($"layout {layout.name} size {layout.MaxSize} shuffle count {layout.ShuffleCount} index {layout.ShowIndex}");

            // initialize 
            gridTiles = new MiniGames.TileSlide.Tile[layout.MaxSize, layout.MaxSize];
            for (var row = 0; row < layout.MaxSize; row++)
            {
                for (var col = 0; col < layout.MaxSize; col++)
                {
                    gridTiles[row, col] = null;
                }
            }
        }
    }
}
