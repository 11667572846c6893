/*
 * Runs a match-3 mini-game. Start loads the layout from the game manager, builds the grid and
 * board and prepopulates tiles. Once the help and goal dialogs close, StartGrid begins play. A
 * tile is selected and then dragged over an adjacent tile to swap the two; after the swap
 * animation, matches are cleared, power-ups fire and each cleared tile reports back through its
 * ClearedEvent. When tilesToClear empties, WaitForAllClearedCoroutine waits for effects and
 * clearing to finish, then Fill drops tiles and spawns new ones until no cascade remains, rescans
 * the possible swaps for hints, and checks for completion or reshuffles. The flags and coroutine
 * handles keep these phases from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using ObreMex.SuperInvoke;
using AlroVia.GameKit.Misc;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.MiniGames.Match3;
using AlroVia.RoadTrip.MiniGames.Match3.Goals;
using AlroVia.RoadTrip.Views;
using AlroVia.RoadTrip.MiniGames;
using QFSW.QC;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers
{
    public class Match3 : MiniGameBase
    {
        /// <summary>
        /// Tiles told to clear that have not yet raised ClearedEvent. ClearTile removes each one
        /// and starts the refill wait when the set becomes empty. Being a set, a tile hit by
        /// several clears is counted once.
        /// </summary>
        private readonly HashSet<BoardTile> tilesToClear = new HashSet<BoardTile>();
        private readonly TilePair.Comparer tilePairComparer = new TilePair.Comparer();
        /// <summary>
        /// Every swap that would currently produce a match, rebuilt by FindAllAvailableMatches. It
        /// drives the hint button, the hint cycle and the no-more-matches reshuffle.
        /// </summary>
        private readonly List<TilePair> availableMatches = new List<TilePair>();
        /// <summary>
        /// Effects still alive. Each is removed on its DestroyEvent, and WaitForAllClearedCoroutine
        /// waits for the set to empty before refilling.
        /// </summary>
        private readonly HashSet<ParticleBase> particles = new HashSet<ParticleBase>();
        /// <summary>
        /// Lock overlays still on the board. After each match every one is checked for an adjacent
        /// unlock, and it is dropped when OnUnlockedTile runs.
        /// </summary>
        private readonly HashSet<LockTile> lockTiles = new HashSet<LockTile>();
        
        /// <summary>
        /// Non-null while the reshuffle coroutine runs. Fill skips its completion and no-match
        /// checks while it is set, so a second reshuffle cannot start.
        /// </summary>
        private Coroutine noMoreMatchesCoroutine;
        private Coroutine showHintCoroutine;
        /// <summary>
        /// Together with coroutineRunning, this makes StartFill ignore requests while a fill is in
        /// progress.
        /// </summary>
        private Coroutine fillCoroutine;
        
        /// <summary>
        /// Set while WaitForAllClearedCoroutine runs, so repeated empty-set events start only one
        /// wait.
        /// </summary>
        private bool isWaitingForAllCleared;
        /// <summary>
        /// True while Fill is moving tiles. FindAllAvailableMatches returns early then, because the
        /// board is mid-cascade.
        /// </summary>
        private bool coroutineRunning;
        /// <summary>
        /// Flipped after each fill step, so MoveTiles alternates which diagonal it tries first
        /// instead of always sliding tiles the same way.
        /// </summary>
        private bool isInverse;

        private static readonly ILogger log = Debug.unityLogger;
        /// <summary>
        /// Translucent gizmo colours for the first and second tile of each available match.
        /// </summary>
        private static Color match1 = new Color(0f, 1f, 0f, 0.25f);
        private static Color match2 = new Color(1f, 1f, 0f, 0.25f);

        private List<TileTypeInfo> selectedTileTypeInfos;

        /// <summary>
        /// Moves left. It is reduced only after a successful swap, and only when the goal shows
        /// moves, and is clamped at zero.
        /// </summary>
        private int numMoves;
        /// <summary>
        /// Count of grid cells still marked filled. OnTileClearing decrements it and passes it to
        /// the goal.
        /// </summary>
        private int numFilled;

        /// <summary>
        /// Cursor over availableMatches that GetHintPair advances to cycle hints. It is recreated
        /// on every rescan.
        /// </summary>
        private IEnumerator<TilePair> availableMatchesIt;
        /// <summary>
        /// Pair currently shown by the hint, or null when none is shown.
        /// </summary>
        private TilePair hintPair;

        private GoalBase goalBase;
        private Hint hint;

        /// <summary>
        /// Goal dialog. It is used only when dialogs are not skipped.
        /// </summary>
        [InjectOptional] private DialogMatchThreeGoal dialogMatchThreeGoal;

        [SerializeField]
        private Views.Match3 match3View;
        [SerializeField]
        private PopupMiniGame popupMiniGame;
        /// <summary>
        /// When set, selecting a tile fires its power-up directly instead of starting a swap.
        /// </summary>
        [SerializeField]
        private bool oneClickPowerUps;
        /// <summary>
        /// When set, GetTileType(row, col) rerolls a tile type that would already match at its
        /// cell, up to ensureNoMatchesAttempts times. When unset, it returns null and a random type
        /// is used.
        /// </summary>
        [SerializeField]
        private bool ensureNoMatches;
        [SerializeField]
        private int ensureNoMatchesAttempts;
        [Header("Timings")]
        [SerializeField, Range(0.0f, 5f)]
        private float fadeOut;
        [SerializeField, Range(0.0f, 5f)]
        private float preFillTime;
        [SerializeField, Range(0.0f, 1f)]
        private float fillTime;
        [SerializeField, Range(0.0f, 1f)]
        private float swapTime;
        [SerializeField, Range(0.0f, 1f)]
        private float swapDelayTime;
        /// <summary>
        /// Seconds per cell of distance. Clears and line effects are staggered by this, so they
        /// spread outward from the source.
        /// </summary>
        [SerializeField, Range(0.0f, 1f)]
        private float clearDelayTime;
        /// <summary>
        /// Base delay before shock-blast targets start clearing, added to their distance delay.
        /// </summary>
        [SerializeField, Range(0.0f, 5f)]
        private float bombDelay;
        /// <summary>
        /// Extra lifetime for lightning beams past their target's clearing delay. It also delays
        /// the shock-blast sound.
        /// </summary>
        [SerializeField, Range(0.0f, 1f)]
        private float bombLightingDelay;
        [Header("Easing")]
        [SerializeField]
        private Ease fillEasing;
        [SerializeField]
        private Ease swapEasing;
        [Header("Misc")]
        [SerializeField]
        private Scoring scoring;
        [SerializeField]
        private Grid grid;
        [SerializeField]
        private Board board;
        [SerializeField]
        private ChainsLockTile chainsLockPrefab;
        [SerializeField]
        private FenceLockTile fenceLockTilePrefab;
        [SerializeField]
        private BoardTile boardTilePrefab;
        [Header("Particles")]
        [SerializeField]
        private ParticleBase tileClearingFx;
        [SerializeField]
        private ParticleBase powerupClearingFx;
        [SerializeField]
        private ParticleBase areaClearFx;
        [SerializeField]
        private ParticleFx lineClearFx;
        [SerializeField]
        private ParticleBase bombClearFx;
        [SerializeField]
        private ParticleBase lightingFx;
        [SerializeField]
        private Hint hintPrefab;
        /// <summary>
        /// Area radius passed to GetTilesInArea for a plain bomb. blastWaveSize replaces it when
        /// the bomb is marked as a blast wave.
        /// </summary>
        [SerializeField]
        private int bombSize;
        [SerializeField]
        private int blastWaveSize;
        [SerializeField]
        private bool showDebugInfo;

        /// <summary>
        /// First tile of a pending swap, set on select. OnTileDrag uses it to swap with the tile
        /// the pointer moves over.
        /// </summary>
        public BoardTile SelectedTile1 { get; set; }
        /// <summary>
        /// Gates input: every tile reads it through IsInteractableFunc, and the hint countdown only
        /// runs while it is true.
        /// </summary>
        public bool IsInteractable { get; set; }

        /// <summary>
        /// Order matters: the layout must be set before anything reads Match3Layout, and the
        /// selected tile types must be known before Setup passes them to the goal's target panels.
        /// Prepopulation needs the board set up first.
        /// </summary>
        public void Start()
        {
            grid.SetLayout(gameManager.GetLayoutForMatch3());

            selectedTileTypeInfos = grid.Match3Layout.GetSelectedTileTypeInfos();

            Setup();

            // Tiles are placed up front only when the layout lists some or asks for empty cells to
            // be filled. Otherwise the board starts empty and StartGrid's drop-in fill supplies
            // tiles.
            if (grid.Match3Layout.BoardLayout.Count > 0 || grid.Match3Layout.FillEmptyPrePopulate)
            {
                Prepopulate();
            }

            // Listeners are removed first, so a repeated Start does not add a second click
            // handler.
            match3View.HintButton.onClick.RemoveAllListeners();
            match3View.HintButton.onClick.AddListener(OnHintButtonClicked);
            match3View.HintButton.interactable = GetCanUseHint(true);

            sceneName = playerProgress.CurrentSceneName;
            // The base setup wires OnFadeInComplete and OnPause to the view.
            Setup(match3View, OnFadeInComplete, OnPause);

            if (debugCheats != null)
            {
                debugCheats.RemoveAllListeners();
                // Debug key C completes the level at once.
                debugCheats.AddListener(EventModifiers.None, KeyCode.C, OnCompleted);
                AddScoreCheats();
            }
        }

        private void OnHintButtonClicked()
        {
            sfxPlayer.Play("click");
            ShowHint();
        }

        /// <summary>
        /// With the help dialog suppressed it goes straight to the goals. Otherwise input stays off
        /// until help closes, and its close callback moves on to the goals.
        /// </summary>
        protected override void OnFadeInComplete()
        {
            var helpMenuInfo = gameManager.GetHelpMenu("match3");
            if (skipDialogs || !GetCanShowHelpDialog(helpMenuInfo.name))
            {
                ShowGoals();
                return;
            }

            match3View.IsInteractable = false;

            var subMenu = GetHelpSubMenu();

            dialogHelp.Load();
            dialogHelp.Show(helpMenuInfo, subMenu);
            dialogHelp.UpdateOpenedCount(helpMenuInfo.name);
            dialogHelp.OnAfterClose(help => { ShowGoals(); });
            dialogHelp.Open();
        }

        protected override bool GetCanShowHelpDialog(string helpId)
        {
            // Levels with a tutorial hint always allow the help dialog, whatever the base rule
            // decides.
            return grid.Match3Layout.HasTutorialHint || base.GetCanShowHelpDialog(helpId);
        }

        private HelpMenu GetHelpSubMenu()
        {
            return grid.Match3Layout.HasTutorialHint ? grid.Match3Layout.HelpMenu : null;
        }

        /// <summary>
        /// Tiles and the hint receive the paused state, which is the inverse of isInteractable.
        /// </summary>
        private void OnPause(bool isInteractable)
        {
            IsInteractable = isInteractable;
            board.ForEach(tile => { tile.OnPause(!isInteractable); });
            if (hint != null)
            {
                hint.Pause(!isInteractable);
            }
        }

        /// <summary>
        /// Draws a translucent cube over both tiles of each available match, then restores the
        /// gizmo colour and matrix it changed.
        /// </summary>
        public void OnDrawGizmos()
        {
            var originalColor = Gizmos.color;
            var originalMatrix = Gizmos.matrix;

            Gizmos.matrix = transform.localToWorldMatrix;

            foreach (var match in availableMatches)
            {
                Gizmos.color = match1;
                if (match.First != null)
                    Gizmos.DrawCube(match.First.transform.position, grid.TileSize);
                
                Gizmos.color = match2;
                
                if (match.Second != null)
                    Gizmos.DrawCube(match.Second.transform.position, grid.TileSize);
            }

            Gizmos.color = originalColor;
            Gizmos.matrix = originalMatrix;
        }

        private void Setup()
        {
            grid.Setup();
            board.Setup();

            // Init score
            score = 0;

            // Counts grid cells still marked filled. The goal uses this for fill-clearing
            // objectives, and OnTileClearing lowers it.
            numFilled = grid.Count(tile => tile.IsFilled);

            // Get goal handler
            goalBase = grid.Match3Layout.Goal;
            goalBase.UpdateFilled(numFilled);
            goalBase.FillTargets(selectedTileTypeInfos, match3View.TargetPanels);
            // Removing the handler before adding it keeps a repeated Setup from registering it
            // twice.
            goalBase.OutOfMovesEvent -= OnOutOfMovesEvent;
            goalBase.OutOfMovesEvent += OnOutOfMovesEvent;
            
            // Init number of moves
            numMoves = goalBase.NumMoves;

            // Setup views
            match3View.ShowMoves(numMoves);
            match3View.ShowMinScore(goalBase.MinScore);
            match3View.ShowScore(0);
            match3View.SetDisplayed(goalBase.ShowNumMoves, goalBase.ShowMinScore);
        }

        /// <summary>
        /// Forwards the goal's out-of-moves notice to OnOutOfMoves, which ends play.
        /// </summary>
        private void OnOutOfMovesEvent()
        {
            goalBase.OutOfMovesEvent -= OnOutOfMoves;
            OnOutOfMoves();
        }

        /// <summary>
        /// Both paths end in StartGrid with input enabled. With dialogs, this waits until the goal
        /// dialog closes.
        /// </summary>
        private void ShowGoals()
        {
            if (skipDialogs)
            {
                StartGrid();
                match3View.IsInteractable = true;
                IsInteractable = true;
                return;
            }
            
            dialogMatchThreeGoal.Load().Setup(goalBase, selectedTileTypeInfos);
            dialogMatchThreeGoal.OnAfterClose(goal =>
            {
                StartGrid();
                match3View.IsInteractable = true;
                IsInteractable = true;
            });
            
            dialogMatchThreeGoal.Open();
        }

        /// <summary>
        /// Chooses one of three starts. An animated drop-in runs a fill with preFillTime timing. A
        /// tutorial level shows the fixed hint pair from the layout and disables the hint button,
        /// with no scan. Otherwise matches already present are cleared, the board is scanned and a
        /// reshuffle starts if no swap exists.
        /// </summary>
        private void StartGrid()
        {
            // Animate in
            if (grid.Match3Layout.AnimateDropIn)
            {
                StartFill(grid.Match3Layout.AnimateDropIn);
            }
            else if (grid.Match3Layout.HasTutorialHint)
            {
                var a = grid.Match3Layout.HintA;
                var b = grid.Match3Layout.HintB;

                var tileA = board.GetTileAt(a.Row, a.Col);
                var tileB = board.GetTileAt(b.Row, b.Col);
                hintPair = new TilePair(tileA, tileB);
                EnableHint();
                match3View.HintButton.interactable = false;
            }
            else
            {
                // Tiles cleared here raise ClearedEvent later, which leads to the usual wait and
                // refill.
                ClearAllValidMatches();

                FindAllAvailableMatches();
                if (availableMatches.Count == 0)
                {
                    noMoreMatchesCoroutine = StartCoroutine(NoMoreMatches());
                }
            }
        }

        /// <summary>
        /// Does nothing when no swap exists, which GetHintPair relies on. A hint already shown is
        /// removed immediately before the next pair is taken.
        /// </summary>
        private void ShowHint()
        {
            if (!availableMatches.Any())
            {
                return;
            }

            if (hintPair != null)
            {
                DisableHint(true);
            }

            hintPair = GetHintPair();
            if (hintPair != null)
            {
                hintCount++;
                // The view's timer callback reports whether any swap remains when it calls
                // ShowOutOfHints.
                match3View.ShowHint(hintTimer, () => ShowOutOfHints(availableMatches.Any()));
                EnableHint();
                showHintCoroutine = StartCoroutine(ShowHintTimer());
            }
        }

        private void ClearHint()
        {
            if (showHintCoroutine != null)
            {
                StopCoroutine(showHintCoroutine);
            }

            DisableHint();
        }

        /// <summary>
        /// Walks the cursor forward and wraps to the start at the end, so repeated hints cycle
        /// through every available match. It needs a non-empty list, or the loop never returns.
        /// </summary>
        private TilePair GetHintPair()
        {
            while (true)
            {
                if (availableMatchesIt.MoveNext())
                {
                    return availableMatchesIt.Current;
                }

                availableMatchesIt.Reset();
            }
        }

        /// <summary>
        /// Counts hintTimer down only while input is enabled, so a pause freezes the hint. It stops
        /// early once the pair becomes invalid or either tile stops being clearable, then fades the
        /// hint out.
        /// </summary>
        private IEnumerator ShowHintTimer()
        {
            var t = hintTimer;
            while (t > 0 && GetIsHintValid())
            {
                if (IsInteractable)
                {
                    t -= Time.deltaTime;
                }
                yield return YieldHelpers.EndOfFrame;
            }
            DisableHint();
        }

        /// <summary>
        /// Invalid when no pair is set, the pair reports itself invalid, or either tile can no
        /// longer be cleared.
        /// </summary>
        private bool GetIsHintValid()
        {
            return hintPair != null && hintPair.GetIsValid() && hintPair.First.IsClearable &&
                   hintPair.Second.IsClearable;
        }

        /// <summary>
        /// Places the hint at the midpoint of the two tiles' world positions. SetParent keeps that
        /// world position and puts the hint under the board's parent, not the board itself.
        /// </summary>
        private void EnableHint()
        {
            if (hintPair == null || !hintPair.GetIsValid())
            {
                return;
            }

            var tiles = new List<BoardTile> {hintPair.First, hintPair.Second};
            var centre = GetCentre(tiles);

            hint = Instantiate(hintPrefab, centre, Quaternion.identity);
            hint.transform.SetParent(board.transform.parent);
        }

        /// <summary>
        /// An immediate removal destroys the hint and clears both fields at once. Otherwise the
        /// fields are cleared only in the callback that runs after the hint's own clear animation.
        /// </summary>
        private void DisableHint(bool isImmediate = false)
        {
            if (hint == null)
            {
                return;
            }

            if (isImmediate)
            {
                Destroy(hint.gameObject);
                hint = null;
                hintPair = null;
                return;
            }
            
            // do not reset hint and hintPair to allow tiles in pair to animate to new position before destroying hint
            hint.Clear(() =>
            {
                hint = null;
                hintPair = null;
            });
        }

        /// <summary>
        /// Adds the score for matchType at position. For a power-up it also adds one single-match
        /// score per tile already in tilesToClear. ClearPowerUp scores before queueing its own
        /// targets, so those are tiles queued by earlier clears; with 5 queued tiles, 5 single
        /// scores are added. A missing score entry adds nothing.
        /// </summary>
        private void UpdateScore(Vector3 position, MatchType matchType)
        {
            var scoreInfo = scoring.GetScoreInfo(matchType);
            if (scoreInfo != null)
            {
                scoreFloatManager.ShowScoreWithColor(scoreInfo.Score, scoreInfo.Color, position);

                score += scoreInfo.Score;
            }

            if (matchType.GetIsPowerUp())
            {
                scoreInfo = scoring.GetScoreInfo(MatchType.MatchSingle);
                if (scoreInfo != null)
                {
                    foreach (var tile in tilesToClear)
                    {
                        scoreFloatManager.ShowScoreWithColorAndFadeOut(scoreInfo.Score, scoreInfo.Color, tile.transform.position);
                        score += scoreInfo.Score;
                    }
                }
            }

            match3View.ShowScore(score);
        }

        /// <summary>
        /// Places each tile listed in the layout. A blank type is chosen by GetTileType(r, c),
        /// which may return null, and InstantiateBoardTile then picks a random type. Listed
        /// power-ups get their type and visuals.
        /// </summary>
        private void Prepopulate()
        {
            foreach (var boardlayout in grid.Match3Layout.BoardLayout)
            {
                var r = boardlayout.Row;
                var c = boardlayout.Col;
                var t = boardlayout.TileType;
                if (string.IsNullOrEmpty(t))
                {
                    t = GetTileType(r,c);
                }
                var tile = InstantiateBoardTile(r, c, t);
                board.SetTile(tile, r, c);

                if (boardlayout.MatchType != MatchType.None)
                {
                    tile.MatchType = boardlayout.MatchType;
                    tile.SetPowerUp(grid);
                }

                // A locked tile is marked not free so MoveTiles never moves it. Its lock is placed
                // at the same cell under the board, linked both ways and tracked for unlock
                // checks.
                if (boardlayout.IsLocked)
                {
                    tile.IsFree = false;

                    var lockTile = InstantiateLock(boardlayout.LockType);
                    if (lockTile != null)
                    {
                        lockTile.transform.localPosition = grid.GridToLocal(r, c);
                        lockTile.transform.SetParent(board.transform, false);

                        tile.LockTile = lockTile;
                        lockTile.BoardTile = tile;
                        
                        lockTiles.Add(lockTile);
                    }
                }
            }

            if (grid.Match3Layout.FillEmptyPrePopulate)
            {
                // Create every other layout
                for (var r = 0; r < grid.MaxRows; r++)
                {
                    for (var c = 0; c < grid.MaxCols; c++)
                    {
                        if (board.GetIsEmpty(r, c) && grid.GetIsFree(r, c))
                        {
                            var t = GetTileType(r, c);
                            var tile = InstantiateBoardTile(r, c, t);
                            board.SetTile(tile, r, c);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chains gets the chains prefab; every other lock type gets the fence prefab.
        /// </summary>
        private LockTile InstantiateLock(LockType lockType)
        {
            var lockPrefab = lockType == LockType.Chains ? (LockTile) chainsLockPrefab : fenceLockTilePrefab;
            return Instantiate(lockPrefab);
        }

        /// <summary>
        /// A request made while a fill is running is dropped, together with its onFillComplete
        /// callback.
        /// </summary>
        private void StartFill(bool isPreFill, Action onFillComplete = null)
        {
            if (fillCoroutine != null && coroutineRunning)
            {
                return;
            }

            fillCoroutine = StartCoroutine(Fill(isPreFill, onFillComplete));
        }

        /// <summary>
        /// Each round waits t, then repeats FillStep until nothing moves or spawns, flipping the
        /// diagonal preference every step, and then clears any new matches. Rounds continue while
        /// clearing found a match. For example, with fillTime 0.2 and three steps, one round takes
        /// about 0.8 seconds.
        /// </summary>
        private IEnumerator Fill(bool isPreFill, Action onFillComplete)
        {
            var t = isPreFill ? preFillTime : fillTime;

            coroutineRunning = true;
            var matchMade = true;
            while (matchMade)
            {
                yield return YieldHelpers.Get(t);

                while (FillStep(t))
                {
                    isInverse = !isInverse;
                    yield return YieldHelpers.Get(t);
                }

                matchMade = ClearAllValidMatches();
            }

            // The flag is cleared before the rescan because FindAllAvailableMatches does nothing
            // while it is set.
            coroutineRunning = false;

            FindAllAvailableMatches();

            onFillComplete?.Invoke();

            // Completion and dead-board checks are skipped when the game already ended or a
            // reshuffle is running. Completion is checked first, so a finished goal ends the game
            // even if no swap remains.
            if (!IsCompleted && noMoreMatchesCoroutine == null)
            {
                if (GetIsCompleted())
                {
                    OnCompleted();
                }
                else if (availableMatches.Count == 0)
                {
                    noMoreMatchesCoroutine = StartCoroutine(NoMoreMatches());
                }
            }
        }

        /// <summary>
        /// Blocks input and awaits the popup's open. It then fades out and destroys every unlocked
        /// tile, waits the fade time plus a small margin so all fades finish, closes the popup and
        /// refills the board. Locked tiles stay in place.
        /// </summary>
        private IEnumerator NoMoreMatches()
        {
            log.Log("NO MORE MATCHES!!!");

            PlaySfx("match3_no_more_moves");

            IsInteractable = false;

            var popup = Instantiate(popupMiniGame, match3View.transform.parent);
            if (popup != null)
            {
                // Moving the popup to the first sibling index makes later siblings under the same
                // parent render over it.
                popup.RectTransform.SetAsFirstSibling();
                yield return popup.Open(LocalizationManager.GetTranslation("MATCH3_NO_MORE_MATCHES"));
            }
            yield return YieldHelpers.EndOfFrame;

            board.ForEach(tile =>
            {
                if (!tile.IsLocked)
                {
                    tile.FadeOut(fadeOut).OnComplete(() =>
                    {
                        board.ClearTile(tile.Row, tile.Col);
                        Destroy(tile.gameObject);
                    });
                }
            });

            yield return YieldHelpers.Get(fadeOut + 0.05f);

            if (popup != null)
            {
                popup.Close();
            }
            StartFill(false);
            IsInteractable = true;
            noMoreMatchesCoroutine = null;
        }

        /// <summary>
        /// Releases the grid and board before leaving for the map.
        /// </summary>
        private void OnExit()
        {
            grid.ClearGrid();
            board.ClearBoard();
        }

        private void ShowOutOfMovesDialog()
        {
            dialogNotification.Load();
            dialogNotification.SetTitle(LocalizationManager.GetTranslation("OUT_OF_MOVES"))
                .SetBody(LocalizationManager.GetTranslation("NO_MORE_MOVES"));
            dialogNotification.OnAfterClose(moves =>
            {
                OnExit();
                ReturnToMap(true, false);
            });
            dialogNotification.Open();  
        }

        /// <summary>
        /// Scans every free cell that holds a clearable, unlocked tile and collects each neighbour
        /// swap that would match. A pair may be recorded twice, once from each tile. The list is
        /// sorted with the comparer and reversed, the hint cursor restarts, and the hint button
        /// follows whether any swap exists.
        /// </summary>
        private void FindAllAvailableMatches()
        {
            if (coroutineRunning)
            {
                return;
            }

            availableMatches.Clear();
            for (var i = 0; i < grid.MaxRows; ++i)
            {
                for (var j = 0; j < grid.MaxCols; ++j)
                {
                    if (!grid.GetIsFree(i, j))
                    {
                        continue;
                    }

                    var tile = board.GetTileAt(i, j);

                    if (tile == null)
                    {
                        continue;
                    }

                    if (!tile.IsClearable || tile.IsLocked)
                    {
                        continue;
                    }
                    
                    foreach (var match in GetMatches(tile).ToList())
                    {
                        availableMatches.Add(match);
                    }
                }
            }

            availableMatches.Sort(tilePairComparer);
            availableMatches.Reverse();
            availableMatchesIt = availableMatches.GetEnumerator();
            match3View.HintButton.interactable = GetCanUseHint(availableMatches.Count > 0);
        }
        
        /// <summary>
        /// Lazily tests swapping the tile with its neighbours at Row + 1, Col + 1, Row - 1 and Col
        /// - 1, skipping locked ones. Special combos count as 2 matches. Otherwise board.GetMatches
        /// reports the match type and matched tiles for the tile placed at the neighbour's cell,
        /// and only swaps with a match are yielded.
        /// </summary>
        private IEnumerable<TilePair> GetMatches(BoardTile tile)
        {
            MatchType matchType;

            // Below
            var tileBelow = board.GetTileAtChecked(tile.Row + 1, tile.Col);
            if (tileBelow != null && !tileBelow.IsLocked)
            {
                if (GetIsSpecial(tile, tileBelow, out matchType))
                {
                    yield return new TilePair(tile, tileBelow) {MatchType = matchType, NumMatches = 2};
                }
                else
                {
                    var matches = board.GetMatches(tile, tileBelow.Row, tileBelow.Col, out matchType);
                    if (matchType != MatchType.None)
                    {
                        yield return new TilePair(tile, tileBelow) {MatchType = matchType, NumMatches = matches.Count};
                    }
                }
            }

            // Right
            var tileRight = board.GetTileAtChecked(tile.Row, tile.Col + 1);
            if (tileRight != null && !tileRight.IsLocked)
            {
                if (GetIsSpecial(tile, tileRight, out matchType))
                {
                    yield return new TilePair(tile, tileRight) {MatchType = matchType, NumMatches = 2};
                }
                else
                {
                    var matches = board.GetMatches(tile, tileRight.Row, tileRight.Col, out matchType);
                    if (matchType != MatchType.None)
                    {
                        yield return new TilePair(tile, tileRight) {MatchType = matchType, NumMatches = matches.Count};
                    }
                }
            }

            // Above
            var tileAbove = board.GetTileAtChecked(tile.Row - 1, tile.Col);
            if (tileAbove != null && !tileAbove.IsLocked)
            {
                if (GetIsSpecial(tile, tileAbove, out matchType))
                {
                    yield return new TilePair(tile, tileAbove) {MatchType = matchType, NumMatches = 2};
                }
                else
                {
                    var matches = board.GetMatches(tile, tileAbove.Row, tileAbove.Col, out matchType);
                    if (matchType != MatchType.None)
                    {
                        yield return new TilePair(tile, tileAbove) {MatchType = matchType, NumMatches = matches.Count};
                    }
                }
            }

            // Left
            var tileLeft = board.GetTileAtChecked(tile.Row, tile.Col - 1);
            if (tileLeft != null && !tileLeft.IsLocked)
            {
                if (GetIsSpecial(tile, tileLeft, out matchType))
                {
                    yield return new TilePair(tile, tileLeft) {MatchType = matchType, NumMatches = 2};
                }
                else
                {
                    var matches = board.GetMatches(tile, tileLeft.Row, tileLeft.Col, out matchType);
                    if (matchType != MatchType.None)
                    {
                        yield return new TilePair(tile, tileLeft) {MatchType = matchType, NumMatches = matches.Count};
                    }
                }
            }
        }

        /// <summary>
        /// Same checks as the two-argument overload. It also reports the combo type for GetMatches,
        /// and sets ShockType the same way; IsBlastWave is left as it was, since only a swap makes
        /// the blast wave.
        /// </summary>
        private bool GetIsSpecial(BoardTile tileA, BoardTile tileB, out MatchType matchType)
        {
            matchType = MatchType.None;
            
            // Shock is tested first, so a pair that could be both reports MatchShock.
            if (GetIsShockBlast(tileA, tileB))
            {
                matchType = MatchType.MatchShock;
                return true;
            }

            var isBlastWaveA = tileA.IsBlastWave;
            var isBlastWaveB = tileB.IsBlastWave;
            if (GetIsBlastWave(tileA, tileB))
            {
                tileA.IsBlastWave = isBlastWaveA;
                tileB.IsBlastWave = isBlastWaveB;
                matchType = MatchType.MatchBomb;
                return true;
            }

            return false; 
        }
        
        /// <summary>
        /// Scans row by row and clears every tile that currently heads a match. The return value
        /// tells Fill whether the cascade produced anything, so it knows whether to run another
        /// round.
        /// </summary>
        private bool ClearAllValidMatches()
        {
            bool ret = false;

            for (var r = 0; r < grid.MaxRows; ++r)
            {
                for (var c = 0; c < grid.MaxCols; ++c)
                {
                    if (!grid.GetIsFree(r, c))
                    {
                        continue;
                    }

                    var tile = board.GetTileAt(r, c);

                    if (tile == null)
                    {
                        continue;
                    }

                    if (!tile.IsClearable || tile.IsLocked)
                    {
                        continue;
                    }

                    var matches = board.GetMatches(tile, out var matchType);
                    if (matchType == MatchType.None)
                    {
                        continue;
                    }

                    ClearMatches(tile, matchType, matches);
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Fires the unspent, unlocked power-ups among the matched tiles first. For a plain Match3
        /// every tile is cleared and scored at the match centre. For a larger match type, matchTile
        /// stays on the board and becomes that power-up instead of clearing, unless it is locked.
        /// </summary>
        private void ClearMatches(BoardTile matchTile, MatchType matchType, List<BoardTile> matches)
        {
            var powerups = GetPowerUps(matches).ToList();
            foreach (var powerupTile in powerups)
            {
                ClearPowerUp(powerupTile);
            }

            if (matchType != MatchType.Match3)
            {
                matches.Remove(matchTile);

                // A new bomb or shock tile may already have been queued by an earlier clear in the
                // same pass. It is taken back out of the queue and its spent flag is reset so the
                // new power-up is live.
                if (matchType == MatchType.MatchBomb || matchType == MatchType.MatchShock)
                {
                    if (tilesToClear.Remove(matchTile))
                    {
                        matchTile.UnclearTile();
                    }

                    matchTile.IsPowerUpSpent = false;
                }

                if (!matchTile.IsLocked)
                {
                    matchTile.MatchType = matchType;
                    matchTile.SetPowerUp(grid);

                    if (!matchTile.IsPowerUpSpent)
                    {
                        PlaySfx("match3_powerup");
                    }
                }
                else
                {
                    PlaySfx("match3_match_single");
                }
            }
            else
            {
                PlaySfx("match3_match_single");
                UpdateScore(GetCentre(matches), matchType);
            }

            foreach (var match in matches)
            {
                match.ClearTile(MatchType.Match3);
                tilesToClear.Add(match);
            }

            // Iterates a copy, because unlocking can remove entries from lockTiles through
            // OnUnlockedTile.
            foreach (var lockTile in lockTiles.ToList())
            {
                lockTile.CheckForAdjacentMatchUnlock(matches);
            }
        }

        /// <summary>
        /// Returns the middle of the bounding box of the tiles' world positions, not their average.
        /// For x values 0, 1 and 4 the result is 2, where the mean would be about 1.67. Min throws
        /// on an empty list, so callers must pass at least one tile.
        /// </summary>
        private static Vector2 GetCentre(List<BoardTile> tiles)
        {
            var minX = tiles.Min(tile => tile.transform.position.x);
            var maxX = tiles.Max(tile => tile.transform.position.x);
            var minY = tiles.Min(tile => tile.transform.position.y);
            var maxY = tiles.Max(tile => tile.transform.position.y);

            var lengthX = (maxX - minX) * 0.5f;
            var lengthY = (maxY - minY) * 0.5f;
            return new Vector2(minX + lengthX, minY + lengthY);
        }

        /// <summary>
        /// Only power-ups that are neither spent nor locked qualify. They are ordered by MatchType
        /// value, which sets their firing order.
        /// </summary>
        private static IEnumerable<BoardTile> GetPowerUps(IEnumerable<BoardTile> matches)
        {
            return matches.Where(tile => tile.IsPowerUp && !tile.IsPowerUpSpent && !tile.IsLocked)
                .OrderBy(tile => tile.MatchType);
        }

        /// <summary>
        /// Scores first, then marks the tile spent before clearing its targets, so ClearTile will
        /// not fire it a second time. None and Match3 score only. Any other unlisted type throws.
        /// </summary>
        private void ClearPowerUp(BoardTile tile)
        {
            var matchType = tile.MatchType;
            UpdateScore(tile.transform.position, matchType);
            tile.MatchType = MatchType.None; // Get reset when filling

            switch (matchType)
            {
                case MatchType.MatchV:
                    tile.IsPowerUpSpent = true;
                    ClearTilesV(tile);
                    break;

                case MatchType.MatchH:
                    tile.IsPowerUpSpent = true;
                    ClearTilesH(tile);
                    break;

                case MatchType.MatchAll:
                    tile.IsPowerUpSpent = true;
                    ClearTilesAll(tile);
                    break;

                case MatchType.MatchBomb:
                    tile.IsPowerUpSpent = true;
                    ClearTilesInArea(tile);
                    break;

                case MatchType.MatchShock:
                    tile.IsPowerUpSpent = true;
                    ClearTilesOfSameType(tile);
                    break;

                case MatchType.None:
                case MatchType.Match3:
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Clears every tile of the source's ShockType. Each target waits bombDelay plus its
        /// straight-line cell distance times clearDelayTime: with 0.5 and 0.1, a tile 3 columns and
        /// 4 rows away waits 0.5 + 5 × 0.1 = 1.0 s. The source clears last, at the largest delay,
        /// or at 0 when no other tile matches.
        /// </summary>
        private void ClearTilesOfSameType(BoardTile tile)
        {
            var tilePosition = new Vector2(tile.Col, tile.Row);
            var typeTiles = board.GetTilesOfType(tile.ShockType).ToList();
            var maxDelayTime = 0f;
            foreach (var typeTile in typeTiles)
            {
                var tileDistance = Mathf.Abs(Vector2.Distance(new Vector2(typeTile.Col, typeTile.Row), tilePosition));
                if (typeTile != tile)
                {
                    var delay = bombDelay + tileDistance * clearDelayTime;
                    typeTile.ClearTile(MatchType.MatchShock, delay);
                    tilesToClear.Add(typeTile);
                    maxDelayTime = Mathf.Max(maxDelayTime, delay);
                }
            }

            tile.ClearTile(MatchType.MatchShock, maxDelayTime);
            tilesToClear.Add(tile);
            EmitBombFx(tile, typeTiles.Where(boardTile => boardTile != tile).ToList());
        }

        /// <summary>
        /// Uses blastWaveSize when the bomb was marked as a blast wave. Tiles clear outward by
        /// distance: a diagonal neighbour at about 1.41 cells waits about 0.14 s at a
        /// clearDelayTime of 0.1.
        /// </summary>
        private void ClearTilesInArea(BoardTile tile)
        {
            var tilePosition = new Vector2(tile.Col, tile.Row);
            var bombSize = tile.IsBlastWave ? blastWaveSize : this.bombSize;
            var tilesInArea = board.GetTilesInArea(tile.Row, tile.Col, bombSize).ToList();
            foreach (var tileInArea in tilesInArea)
            {
                var tileDistance =
                    Mathf.Abs(Vector2.Distance(new Vector2(tileInArea.Col, tileInArea.Row), tilePosition));
                tileInArea.ClearTile(MatchType.MatchBomb, tileDistance * clearDelayTime);
                tilesToClear.Add(tileInArea);
            }

            EmitAreaClearFx(tile);
        }

        /// <summary>
        /// The source tile is in both lines. The set keeps it queued only once.
        /// </summary>
        private void ClearTilesAll(BoardTile tile)
        {
            ClearTilesV(tile);
            ClearTilesH(tile);
        }

        /// <summary>
        /// Each tile in the column waits its row distance times clearDelayTime. The lowest and
        /// highest rows bound the effects, so GetTilesV must return at least one tile, because Min
        /// throws on an empty sequence.
        /// </summary>
        private void ClearTilesV(BoardTile tile)
        {
            var tilesV = board.GetTilesV(tile.Row, tile.Col).ToList();
            foreach (var tileV in tilesV)
            {
                var distance = Mathf.Abs(tileV.Row - tile.Row);
                tileV.ClearTile(MatchType.MatchV, distance * clearDelayTime);
                tilesToClear.Add(tileV);
            }

            var rowStart = tilesV.Min(boardTile => boardTile.Row);
            var rowEnd = tilesV.Max(boardTile => boardTile.Row);

            // The highest row index is passed as topRow and the lowest as bottomRow.
            EmitVerticalClearFx(tile, rowEnd, rowStart);
        }

        /// <summary>
        /// Same as ClearTilesV, but along the row, staggered by column distance.
        /// </summary>
        private void ClearTilesH(BoardTile tile)
        {
            var tilesH = board.GetTilesH(tile.Row, tile.Col).ToList();
            foreach (var tileH in tilesH)
            {
                var distance = Mathf.Abs(tileH.Col - tile.Col);
                tileH.ClearTile(MatchType.MatchH, distance * clearDelayTime);
                tilesToClear.Add(tileH);
            }

            var colStart = tilesH.Min(boardTile => boardTile.Col);
            var colEnd = tilesH.Max(boardTile => boardTile.Col);

            EmitHorizontalClearFx(tile, colStart, colEnd);
        }

        /// <summary>
        /// Spawns one central effect plus a lightning beam at each target. Each beam is rotated so
        /// its local x axis points at the emitter and is stretched along x to the distance between
        /// them. It lives until its target starts clearing plus bombLightingDelay.
        /// </summary>
        private void EmitBombFx(BoardTile tileEmitter, List<BoardTile> tiles)
        {
            if (bombClearFx == null)
            {
                return;
            }

            var bombFx = Instantiate(bombClearFx, tileEmitter.transform.position, Quaternion.identity);
            bombFx.DestroyEvent += OnParticleDestroyEvent;
            particles.Add(bombFx);

            foreach (var tile in tiles)
            {
                // For an emitter directly above the tile the vector is (0, 1, 0), which gives 90
                // degrees; for one 2 units to the right it gives 0 degrees and a width of 2.
                var angle = AngleSigned(tileEmitter.transform.position - tile.transform.position, Vector3.right, Vector3.back);
                var width = Vector3.Distance(tileEmitter.transform.position, tile.transform.position);
                var lightningFx = Instantiate(lightingFx, tile.transform.position, Quaternion.Euler(0f, 0f, angle));
                lightningFx.transform.localScale = new Vector3(width, 1f, 1f);
                lightningFx.SetKillTime(tile.ClearingDelay + bombLightingDelay);
                lightningFx.DestroyEvent += OnParticleDestroyEvent;
                particles.Add(lightningFx);
            }
            
            PlaySfx("match3_match_shockblast", bombLightingDelay);
        }

        /// <summary>
        /// Signed angle in degrees, in the range -180 to 180, from v1 to v2 measured around axis n.
        /// Atan2 takes the sine part from the cross product and the cosine part from the dot
        /// product.
        /// </summary>
        private static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) {
            return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
        }

        private void EmitAreaClearFx(BoardTile tile)
        {
            if (areaClearFx == null)
            {
                return;
            }

            var areaFx = Instantiate(areaClearFx, tile.transform.position, Quaternion.identity);
            areaFx.DestroyEvent += OnParticleDestroyEvent;
            particles.Add(areaFx);
            
            PlaySfx("match3_match_blastwave");
        }

        /// <summary>
        /// Sends one effect toward each end of the row that lies beyond the source. Each effect
        /// travels in distance times clearDelayTime, in step with the staggered tile clears: from
        /// column 2 to column 6 at 0.1, it takes 0.4 s. The sound plays even when no effect is
        /// spawned.
        /// </summary>
        private void EmitHorizontalClearFx(BoardTile tile, int leftCol, int rightCol)
        {
            if (lineClearFx != null)
            {
                if (tile.Col < rightCol)
                {
                    var goRight = Instantiate(lineClearFx, tile.transform.position, Quaternion.identity);
                    if (goRight != null)
                    {
                        var moveDistance = Mathf.Abs(rightCol - tile.Col);
                        goRight.Move(grid.GridToWorld(tile.Row, rightCol), moveDistance * clearDelayTime);
                        goRight.DestroyEvent += OnParticleDestroyEvent;
                        particles.Add(goRight);
                    }
                }

                if (tile.Col > leftCol)
                {
                    var goLeft = Instantiate(lineClearFx, tile.transform.position, Quaternion.identity);
                    if (goLeft != null)
                    {
                        var moveDistance = Mathf.Abs(leftCol - tile.Col);
                        goLeft.Move(grid.GridToWorld(tile.Row, leftCol), moveDistance * clearDelayTime);
                        goLeft.DestroyEvent += OnParticleDestroyEvent;
                        particles.Add(goLeft);
                    }
                }
            }
            
            PlaySfx("match3_match_line");
        }

        /// <summary>
        /// Like the horizontal version, but along the column: one effect moves toward topRow when
        /// the source is below it, the other toward bottomRow when the source is above it.
        /// </summary>
        private void EmitVerticalClearFx(BoardTile tile, int topRow, int bottomRow)
        {
            if (lineClearFx != null)
            {
                if (tile.Row < topRow)
                {
                    var goDown = Instantiate(lineClearFx, tile.transform.position, Quaternion.identity);
                    if (goDown != null)
                    {
                        var moveDistance = Mathf.Abs(topRow - tile.Row);
                        var endPos = grid.GridToWorld(topRow, tile.Col);
                        goDown.Move(endPos, moveDistance * clearDelayTime);
                        goDown.DestroyEvent += OnParticleDestroyEvent;
                        particles.Add(goDown);
                    }
                }

                if (tile.Row > bottomRow)
                {
                    var goUp = Instantiate(lineClearFx, tile.transform.position, Quaternion.identity);
                    if (goUp != null)
                    {
                        var moveDistance = Mathf.Abs(bottomRow - tile.Row);
                        var endPos = grid.GridToWorld(bottomRow, tile.Col);
                        goUp.Move(endPos, moveDistance * clearDelayTime);
                        goUp.DestroyEvent += OnParticleDestroyEvent;
                        particles.Add(goUp);
                    }
                }
            }
            
            PlaySfx("match3_match_line");
        }

        /// <summary>
        /// Every cleared tile gets the basic effect, named after the tile. Clears caused by
        /// anything other than a plain Match3 also get the power-up effect.
        /// </summary>
        private void EmitTileClearFx(BoardTile tile)
        {
            if (tileClearingFx == null)
            {
                return;
            }

            var tileFx = Instantiate(tileClearingFx, tile.transform.position, Quaternion.identity);
            tileFx.name = tileClearingFx.name + "-" + tile.name;
            tileFx.DestroyEvent += OnParticleDestroyEvent;
            particles.Add(tileFx);
            
            if (powerupClearingFx == null || tile.ClearingMatchType == MatchType.Match3)
            {
                return;
            }

            var powerupFx = Instantiate(powerupClearingFx, tile.transform.position, Quaternion.identity);
            powerupFx.DestroyEvent += OnParticleDestroyEvent;
            particles.Add(powerupFx);
        }

        /// <summary>
        /// Unsubscribing and dropping the effect lets WaitForAllClearedCoroutine see the set shrink
        /// to empty.
        /// </summary>
        private void OnParticleDestroyEvent(ParticleBase particleBase)
        {
            particleBase.DestroyEvent -= OnParticleDestroyEvent;
            particles.Remove(particleBase);
        }

        /// <summary>
        /// The |= keeps both calls running every step. With || the spawn step would be skipped
        /// whenever a tile moved.
        /// </summary>
        private bool FillStep(float t)
        {
            var stepMade = false;
            stepMade |= MoveTiles(t);
            stepMade |= GenerateDropTiles(t);

            return stepMade;
        }

        /// <summary>
        /// Only free tiles move, so locked tiles and tiles paused for a swap-back stay put. Rows
        /// are scanned upward from row 1, since row 0 has nothing below it. A cell emptied at row r
        /// is seen when row r + 1 is checked, so a whole column can drop one cell in a single pass.
        /// A straight drop is preferred; a diagonal is tried only when the cell below is taken.
        /// </summary>
        private bool MoveTiles(float t)
        {
            var moveMade = false;

            // Start from the 2nd row up
            for (var r = 1; r < grid.MaxRows; ++r)
            {
                for (var c = 0; c < grid.MaxCols; ++c)
                {
                    var tile = board.GetTileAt(r, c);
                    if (tile != null && tile.IsFree)
                    {
                        // Move the tile directly down, if possible
                        if (GetCanMoveDown(r, c))
                        {
                            board.ClearTile(r, c);
                            MoveTile(tile, r - 1, c, t, fillEasing);
                            moveMade = true;
                            continue;
                        }

                        if (isInverse)
                        {
                            // Check if tile can be moved diagonally
                            if (GetCanMoveRightAndDown(r, c))
                            {
                                board.ClearTile(r, c);
                                MoveTile(tile, r - 1, c + 1, t, fillEasing);
                                moveMade = true;
                                continue;
                            }

                            // Check if tile can be moved other diagonally
                            if (GetCanMoveLeftAndDown(r, c))
                            {
                                board.ClearTile(r, c);
                                MoveTile(tile, r - 1, c - 1, t, fillEasing);
                                moveMade = true;
                                continue;
                            }
                        }
                        else
                        {
                            // Check if tile can be moved diagonally
                            if (GetCanMoveLeftAndDown(r, c))
                            {
                                board.ClearTile(r, c);
                                MoveTile(tile, r - 1, c - 1, t, fillEasing);
                                moveMade = true;
                                continue;
                            }

                            // Check if tile can be moved other diagonally
                            if (GetCanMoveRightAndDown(r, c))
                            {
                                board.ClearTile(r, c);
                                MoveTile(tile, r - 1, c + 1, t, fillEasing);
                                moveMade = true;
                                continue;
                            }
                        }
                    }
                }
            }

            return moveMade;
        }

        /// <summary>
        /// The cell beside the tile, directly above the diagonal target, must be unable to feed
        /// that target itself: either a hole in the grid with no tile, or a free cell held by a
        /// locked tile. The &amp;&amp; binds tighter than ||.
        /// </summary>
        private bool GetCanMoveDiagonally(int row, int col)
        {
            var sideTile = board.GetTileAt(row, col);
            return sideTile == null && !grid.GetIsFree(row, col) || sideTile != null && sideTile.IsLocked && grid.GetIsFree(row, col);
        }

        /// <summary>
        /// Each drop point in the layout can spawn at most one tile per step.
        /// </summary>
        private bool GenerateDropTiles(float t)
        {
            var tileMade = false;

            foreach (var layout in grid.Match3Layout.DropsLayout)
            {
                tileMade |= GenerateDropTiles(layout.Row, layout.Col, t);
            }

            return tileMade;
        }

        /// <summary>
        /// The new tile appears at the drop cell, fades in and moves one cell down. Its type is
        /// checked against the landing cell. The result is true whenever the cell below was free,
        /// even if no tile could be created.
        /// </summary>
        private bool GenerateDropTiles(int row, int col, float t)
        {
            if (!GetCanDropTile(row, col))
            {
                return false;
            }

            var tileTypeName = GetTileType(row - 1, col);
            var tile = InstantiateBoardTile(row, col, tileTypeName);

            if (tile != null)
            {
                tile.FadeIn(t);
                MoveTile(tile, row - 1, col, t, fillEasing);
            }

            return true;
        }

        /// <summary>
        /// With ensureNoMatchesAttempts at 3, the type is drawn up to 4 times: one pick and 3
        /// rerolls while it would match at the cell. The last pick is kept even if it still
        /// matches.
        /// </summary>
        private string GetTileType(int row, int col)
        {
            if (!ensureNoMatches)
            {
                return null;
            }

            var attempts = ensureNoMatchesAttempts;
            var tileType = GetTileType();

            while (attempts-- > 0 && board.GetCanMatch(tileType.Name, row, col))
            {
                tileType = GetTileType();
            }

            return tileType.Name;
        }

        private bool GetCanDropTile(int row, int col)
        {
            return GetIsTileFree(row - 1, col);
        }

        private bool GetCanMoveDown(int row, int col)
        {
            return GetIsTileFree(row - 1, col);
        }

        private bool GetCanMoveLeftAndDown(int row, int col)
        {
            return GetIsTileFree(row - 1, col - 1) && GetCanMoveDiagonally(row, col - 1);
        }

        private bool GetCanMoveRightAndDown(int row, int col)
        {
            return GetIsTileFree(row - 1, col + 1) && GetCanMoveDiagonally(row, col + 1);
        }

        /// <summary>
        /// A cell can receive a tile only when it lies inside the grid, is a playable cell and is
        /// not occupied on the board.
        /// </summary>
        private bool GetIsTileFree(int row, int col)
        {
            if (!grid.GetIsInsideGridBounds(row, col))
            {
                return false;
            }

            if (!grid.GetIsFree(row, col))
            {
                return false;
            }

            if (!board.GetIsEmpty(row, col))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The board records the new cell before the animation starts, so match checks and fill
        /// logic see the tile at its destination at once. onComplete runs when the move animation
        /// ends.
        /// </summary>
        private void MoveTile(BoardTile tile, int row, int col, float time, Ease easing, Action onComplete = null)
        {
            board.SetTile(tile, row, col);
            tile.Row = row;
            tile.Col = col;

            tile.Move(grid.GridToLocal(row, col), time, onComplete, easing);
        }

        /// <summary>
        /// The local position is set before parenting with worldPositionStays false, so it is kept
        /// relative to the board. A named type is looked up in the layout; otherwise a random
        /// selected type is used. All input and clearing events are routed back to this controller.
        /// </summary>
        private BoardTile InstantiateBoardTile(int r, int c, string tileTypeName = null)
        {
            if (boardTilePrefab == null)
            {
                return null;
            }

            var tile = Instantiate(boardTilePrefab);

            if (tile != null)
            {
                tile.transform.localPosition = grid.GridToLocal(r, c);
                tile.transform.SetParent(board.transform, false);

                var tileType = string.IsNullOrEmpty(tileTypeName) ? GetTileType() : GetTileType(tileTypeName);
                
                tile.Init(tileType);
            
                tile.Row = r;
                tile.Col = c;
                tile.SelectedEvent += OnTileSelected;
                tile.ClearedEvent += ClearTile;
                tile.UnlockedEvent += OnUnlockedTile;
                tile.ClearingEvent += OnTileClearing;
                tile.OverEvent += OnTileDrag;
                tile.IsInteractableFunc = () => IsInteractable;
            }

            return tile;
        }

        /// <summary>
        /// Polls every FixedUpdate until all effects are gone and the board reports clearing
        /// finished, then starts a normal-timing fill.
        /// </summary>
        private IEnumerator WaitForAllClearedCoroutine()
        {
            isWaitingForAllCleared = true;

            while (particles.Count > 0)
            {
                yield return YieldHelpers.FixedUpdate;
            }

            while (!board.GetAllClearingCompleted())
            {
                yield return YieldHelpers.FixedUpdate;
            }
            
            StartFill(false);
            isWaitingForAllCleared = false;
        }

        /// <summary>
        /// Marks the game finished and blocks input, and stops every coroutine on this behaviour
        /// (fill, hint timer, reshuffle). The result dialog is shown one second later.
        /// </summary>
        private void OnCompleted()
        {
            IsCompleted = true;
            IsInteractable = false;
            StopAllCoroutines();
            SuperInvoke.Run(ShowMiniGameCompleteDialog, 1f);
        }

        /// <summary>
        /// Ends play the same way as OnCompleted, but shows the out-of-moves dialog, whose close
        /// returns to the map.
        /// </summary>
        private void OnOutOfMoves()
        {
            IsCompleted = true;
            IsInteractable = false;
            StopAllCoroutines();
            SuperInvoke.Run(ShowOutOfMovesDialog, 1f);
        }
        
        private bool GetIsCompleted()
        {
            return goalBase.GetIsGoalComplete(score, numFilled, numMoves);
        }

        /// <summary>
        /// In one-click mode a selected tile fires at once; a tile without a power-up only takes
        /// the scoring step. Otherwise selecting records the first swap tile, deselecting clears
        /// it, and any shown hint is removed.
        /// </summary>
        private void OnTileSelected(BoardTile tile, bool isSelected)
        {
            if (!IsInteractable)
            {
                return;
            }

            if (oneClickPowerUps)
            {
                if (isSelected)
                {
                    ClearPowerUp(tile);
                }
            }
            else
            {
                SelectedTile1 = isSelected ? tile : null;
                ClearHint();
            }
        }

        /// <summary>
        /// A swap is attempted only when input is on, a different tile was selected first, and both
        /// tiles are unlocked and clearable. The selection is dropped after the attempt even when
        /// the tiles turn out not to be adjacent.
        /// </summary>
        private void OnTileDrag(BoardTile tile)
        {
            if (!IsInteractable)
            {
                return;
            }

            if (SelectedTile1 == null)
            {
                return;
            }

            if (SelectedTile1 == tile)
            {
                return;
            }

            if (SelectedTile1.IsLocked || tile.IsLocked)
            {
                return;
            }

            if (!SelectedTile1.IsClearable || !tile.IsClearable)
            {
                return;
            }

            CheckAndSwapTiles(tile);
            SelectedTile1 = null;
        }

        /// <summary>
        /// Non-adjacent tiles are ignored. After the swap animation, the board already holds the
        /// new positions. A special pair fires its power-ups; otherwise each tile is checked for a
        /// match at its new cell. With no match the tiles swap back, and with a match one move is
        /// spent when the goal shows moves.
        /// </summary>
        private void CheckAndSwapTiles(BoardTile tile)
        {
            if (SelectedTile1.GetIsAdjacent(tile))
            {
                SwapTiles(SelectedTile1, tile, (tileA, tileB) =>
                {
                    var matchMade = false;
                    // The direction is only logged.
                    var swapDirection = GetSwapDirection(tileA, tileB);
                    Debug.Log($"swapDirection {swapDirection}");

                    if (GetIsSpecial(tileA, tileB))
                    {
                        ClearShockBlastOrBlastWave(tileA, tileB);
                        matchMade = true;
                    }
                    else
                    {
                        var matchesA = board.GetMatches(tileA, out var matchTypeA);
                        if (matchTypeA != MatchType.None)
                        {
                            ClearMatches(tileA, matchTypeA, matchesA);
                            matchMade = true;
                        }

                        var matchesB = board.GetMatches(tileB, out var matchTypeB);
                        if (matchTypeB != MatchType.None)
                        {
                            ClearMatches(tileB, matchTypeB, matchesB);
                            matchMade = true;
                        }
                    }

                    if (!matchMade)
                    {
                        StartCoroutine(SwapTilesBack(tileA, tileB));
                    }
                    else
                    {
                        if (goalBase.ShowNumMoves)
                        {
                            numMoves = Mathf.Max(0, numMoves - 1);
                            match3View.ShowMoves(numMoves);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Checks shock first and short-circuits. Both checks can set flags on the tiles:
        /// ShockType, or IsBlastWave on the bomb.
        /// </summary>
        private bool GetIsSpecial(BoardTile tileA, BoardTile tileB)
        {
            return GetIsShockBlast(tileA, tileB) || GetIsBlastWave(tileA, tileB);
        }

        /// <summary>
        /// Needs the two tiles to match each other, with one being a bomb and the other any
        /// power-up. The bomb is marked as a blast wave so ClearTilesInArea uses blastWaveSize.
        /// </summary>
        private bool GetIsBlastWave(BoardTile tileA, BoardTile tileB)
        {
            if (tileA.GetIsMatch(tileB))
            {
                if (tileA.MatchType == MatchType.MatchBomb && tileB.IsPowerUp)
                {
                    tileA.IsBlastWave = true;
                    return true;
                }
                else if (tileB.MatchType == MatchType.MatchBomb && tileA.IsPowerUp)
                {
                    tileB.IsBlastWave = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any pair containing a shock tile qualifies. The shock tile's ShockType is set to its own
        /// name, which ClearTilesOfSameType then searches for.
        /// </summary>
        private bool GetIsShockBlast(BoardTile tileA, BoardTile tileB)
        {
            if (tileA.MatchType == MatchType.MatchShock)
            {
                tileA.ShockType = tileA.name;
                return true;
            }

            if (tileB.MatchType == MatchType.MatchShock)
            {
                tileB.ShockType = tileB.name;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fires the unspent, unlocked power-ups of the two swapped tiles in MatchType order. A
        /// plain tile in the pair is not cleared here.
        /// </summary>
        private void ClearShockBlastOrBlastWave(BoardTile tileA, BoardTile tileB)
        {
            var matches = new List<BoardTile> {tileA, tileB};  
            var powerups = GetPowerUps(matches).ToList();
            foreach (var powerupTile in powerups)
            {
                ClearPowerUp(powerupTile);
            }
        }

        private static Direction GetSwapDirection(BoardTile tileA, BoardTile tileB)
        {
            var delta = tileB.Col - tileA.Col;
            if (delta < 0)
            {
                return Direction.Right;
            }

            if (delta > 0)
            {
                return Direction.Left;
            }

            delta = tileB.Row - tileA.Row;
            if (delta < 0)
            {
                return Direction.Up;
            }

            if (delta > 0)
            {
                return Direction.Down;
            }

            return Direction.None;
        }

        /// <summary>
        /// Both tiles are held as not free during the pause, so a running fill cannot move them.
        /// They are then swapped back and the board is rescanned.
        /// </summary>
        private IEnumerator SwapTilesBack(BoardTile tileA, BoardTile tileB)
        {
            tileA.IsFree = tileB.IsFree = false;
            yield return YieldHelpers.Get(swapDelayTime);
            tileA.IsFree = tileB.IsFree = true;

            SwapTiles(tileA, tileB, (a, b) => { });
            PlaySfx("match3_swap_back");
            FindAllAvailableMatches();
        }

        /// <summary>
        /// A's cell is saved before A moves. Both moves take swapTime, and only B's completion
        /// calls onComplete, with the tiles in the original order.
        /// </summary>
        private void SwapTiles(BoardTile tileA, BoardTile tileB, Action<BoardTile, BoardTile> onComplete)
        {
            Debug.Log($"SWAP {tileA} <-> {tileB}");

            var row = tileA.Row;
            var col = tileA.Col;
            MoveTile(tileA, tileB.Row, tileB.Col, swapTime, swapEasing);
            MoveTile(tileB, row, col, swapTime, swapEasing, () => { onComplete(tileA, tileB); });
        }

        /// <summary>
        /// A filled grid cell is cleared once, lowering the fill count and updating the goal. The
        /// clearing effect plays either way.
        /// </summary>
        private void OnTileClearing(BoardTile tile)
        {
            var gridTile = grid.GetTileAt(tile.Row, tile.Col);
            if (gridTile != null)
            {
                if (gridTile.IsFilled)
                {
                    gridTile.ClearFilled();
                    numFilled--;
                    goalBase.UpdateFilled(numFilled);
                }
            }

            EmitTileClearFx(tile);
        }

        /// <summary>
        /// The clear broke the lock, not the tile, so the tile leaves the clear queue and stays on
        /// the board. The sound depends on the kind of lock.
        /// </summary>
        private void OnUnlockedTile(BoardTile tile, LockTile lockTile)
        {
            EmitTileClearFx(tile);
            tilesToClear.Remove(tile);
            if (lockTile is ChainsLockTile)
            {
                PlaySfx("match3_clear_barrier");
            }
            else
            {
                PlaySfx("match3_clear_oilslick");
            }
            lockTiles.Remove(lockTile);
        }

        /// <summary>
        /// Updates goal targets. An unspent power-up fires as its tile goes, which can chain into
        /// further clears. The tile is then removed and destroyed, and the last tile leaving the
        /// queue starts the single wait-and-refill.
        /// </summary>
        private void ClearTile(BoardTile tile)
        {
            goalBase.OnTileCleared(selectedTileTypeInfos, tile);
            goalBase.UpdateTargets(match3View.TargetPanels);

            if (tile.IsPowerUp && !tile.IsPowerUpSpent)
            {
                ClearPowerUp(tile);
            }

            board.ClearTile(tile.Row, tile.Col);
            Destroy(tile.gameObject);
            tilesToClear.Remove(tile);

            if (tilesToClear.Count == 0)
            {
                WaitForAllCleared();
            }
        }

        private void WaitForAllCleared()
        {
            if (isWaitingForAllCleared)
            {
                return;
            }

            StartCoroutine(WaitForAllClearedCoroutine());
        }

        private TileTypeInfo GetTileType(string tileTypeName)
        {
            return grid.Match3Layout.LayoutTileTypes.GetTileTypeInfo(tileTypeName);
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so the index lies in 0 to Count - 1. At
        /// least one selected type is needed.
        /// </summary>
        private TileTypeInfo GetTileType()
        {
            var tileTypeIndex = UnityEngine.Random.Range(0, selectedTileTypeInfos.Count);
            return selectedTileTypeInfos[tileTypeIndex];
        }
    }
}
