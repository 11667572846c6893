/*
 * Runs a Mahjong solitaire mini-game. It builds tiles on the board from a layout, gives them faces
 * in matching pairs, and optionally animates them in before showing help and enabling input.
 * Player selections and the hint and debug paths all end in OnMatch, followed by UpdateTiles and a
 * delayed completion check. When no matching pairs remain, the board is reshuffled until the
 * solver accepts it, or the player is sent back to the map. The matchingPairs list, its shared
 * enumerator, hintPair and the two selection fields form the state that these paths read and
 * reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using ObreMex.SuperInvoke;
using AlroVia.GameKit;
using AlroVia.GameKit.Collections;
using AlroVia.GameKit.Misc;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.MiniGames.Mahjong;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using Grid = AlroVia.RoadTrip.MiniGames.Mahjong.Grid;
using Random = System.Random;

namespace AlroVia.RoadTrip.Controllers
{
    public class Mahjong : MiniGameBase
    {
        [SerializeField] private Views.Mahjong mahjongView;
        [SerializeField] private Transform board;
        [SerializeField] private TileSets tileSets;
        [SerializeField] private TileLayout tileLayout;
        [SerializeField] private Grid grid;
        [SerializeField] private Tile prefab;
        [SerializeField] private float delay;
        [SerializeField] private float durationIn;
        [SerializeField] private float durationPosition;
        [SerializeField] private float timeStep;
        [SerializeField] private Ease easing;
        [SerializeField] private float shuffleIn;
        [SerializeField] private float shuffleOut;
        [SerializeField] private bool animateIn;
        [SerializeField] private int numAttempts;
        [SerializeField] private bool enableCheats;

        /// <summary>
        /// Free matching pairs, sorted by descending Weighting; rebuilt by UpdateAvailableMatches
        /// after every board change.
        /// </summary>
        private List<TilePair> matchingPairs;
        /// <summary>
        /// Shared cursor into matchingPairs, so successive hints walk down the list; it is
        /// recreated whenever the list is rebuilt.
        /// </summary>
        private IEnumerator<TilePair> matchingPairsIt;
        private List<TilePair> hintPairs;
        private IEnumerator<TilePair> hintPairsIt;
        /// <summary>
        /// Pair currently highlighted as a hint, or null; ShowHintTimer and ClearHints null it when
        /// the highlight ends.
        /// </summary>
        private TilePair hintPair;
        private Tile selectedTile1;
        private Tile selectedTile2;
        private TilesBase tilesBase;
        private Coroutine showHintCoroutine;
        private static readonly ILogger log = Debug.unityLogger;

        public void Start()
        {
            // A layout supplied by the game manager overrides the serialized one.
            tileLayout = gameManager.GetLayoutForMahjong() ?? tileLayout;

            // Remove any child instances created across scenes.
            RemoveChildren(false);

            // Calculate the size of the grid from the layout.
            tileLayout.CalcMinMax();
            tilesBase = new TilesBase(tileLayout);

            // Master sequence holding one staggered animation per tile; it is only played when
            // animateIn is set.
            var sequence = DOTween.Sequence();
            var initialPosition = grid.Centre;
            var accDelay = 0f;
            int index = 0;
            foreach (var tilePosition in tileLayout.Layout)
            {
                var tile = Instantiate(prefab);
                if (tile != null)
                {
                    var localPosition = GridToLocalPosition(tilePosition);
                    tile.GridPosition = localPosition;
                    // When animating, tiles start far off to the side at the grid centre's height,
                    // keeping their final z so layer depth is already right.
                    tile.transform.localPosition = animateIn
                        ? new Vector3(25f, initialPosition.y, localPosition.z)
                        : localPosition;
                    tile.transform.localScale = new Vector3(grid.Scale, grid.Scale, 1f);
                    // worldPositionStays is false, so the position and scale set above are kept as
                    // local values under the board.
                    tile.transform.SetParent(board, false);
                    UpdateTilePosition(tile, tilePosition);
                    // Removing the handler before adding it keeps a tile from ever holding it
                    // twice.
                    tile.SelectedEvent -= OnSelectedTileEvent;
                    tile.SelectedEvent += OnSelectedTileEvent;
                    if (animateIn)
                    {
                        var animIn = DOTween.Sequence();
                        // Tiles start one timeStep apart: with delay 0.5 and timeStep 0.1, the
                        // third tile starts at 0.7.
                        animIn.PrependInterval(delay + accDelay);
                        animIn.AppendCallback(() => { PlayOnly("mahjong_placed"); });
                        // Each tile first flies to the grid centre, then eases out to its own
                        // slot.
                        animIn.Append(tile.transform.DOLocalMove(initialPosition, durationIn));
                        animIn.Append(tile.transform.DOLocalMove(localPosition, durationPosition).SetEase(easing));
                        animIn.OnComplete(() =>
                        {
                            // A tile becomes active only when its own animation finishes, so the
                            // remaining count climbs as tiles land; interaction is enabled later
                            // by ShowHelp.
                            tile.IsActive = true;
                            mahjongView.ShowTilesRemain(tilesBase.GetAll().Count(t => t.IsActive));
                        });
                        sequence.Insert(0f, animIn);
                        accDelay += timeStep;
                    }
                    else
                    {
                        tile.IsActive = tile.IsInteractable = true;
                    }

                    // Index counts only tiles that were created, in layout order.
                    tile.Index = index++;
                    tilesBase.AddTile(tile);
                }
            }


            // Faces are assigned after every tile is in tilesBase, because the layout's pair
            // indices address tiles by their position in that collection.
            ShuffleLayoutTiles();
            if (animateIn)
            {
                // With animation, help and matching start once the last tile lands; without it,
                // OnFadeInComplete calls ShowHelp.
                sequence.OnComplete(ShowHelp);
                sequence.Play();
            }
            else
            {
                tilesBase.UpdateFreeTiles();
                UpdateAvailableMatches();
            }

            mahjongView.HintButton.onClick.RemoveAllListeners();
            mahjongView.HintButton.onClick.AddListener(OnHintButtonClicked);

            mahjongView.HintButton.interactable = GetCanUseHint(true);
            mahjongView.ShowScore(0);
            mahjongView.ShowMatches(0);
            mahjongView.ShowTilesRemain(0);
            // Board input stays off until ShowHelp runs, whichever path reaches it.
            mahjongView.IsInteractable = false;

            // Set up view events.
            Setup(mahjongView, OnFadeInComplete, OnPause);

            if (debugCheats != null)
            {
                debugCheats.RemoveAllListeners();
                debugCheats.AddListener(EventModifiers.None, KeyCode.C, OnComplete);
                // The M cheat highlights the next hint pair and then matches it straight away.
                debugCheats.AddListener(EventModifiers.None, KeyCode.M, () =>
                {
                    ClearHints();
                    ShowHint();
                    MatchHints();
                });

                AddScoreCheats();
            }
        }

        private void OnHintButtonClicked()
        {
            sfxPlayer.Play("click");
            ClearHints();
            ShowHint();
        }

        protected override void OnFadeInComplete()
        {
            if (!animateIn)
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// Refreshes the match list, then enables the board either at once or when the help dialog
        /// closes, so the player cannot play behind the dialog.
        /// </summary>
        private void ShowHelp()
        {
            UpdateAvailableMatches();
            CountTiles();
            var helpMenu = gameManager.GetHelpMenu("mahjong");

            if (skipDialogs || !GetCanShowHelpDialog(helpMenu.name))
            {
                mahjongView.IsInteractable = true;
                tilesBase.SetInteractable(true);
                UpdateTiles();
                return;
            }

            dialogHelp.Load();
            dialogHelp.Show(helpMenu, null);
            dialogHelp.UpdateOpenedCount(helpMenu.name);
            dialogHelp.OnAfterClose(help =>
            {
                mahjongView.IsInteractable = true;
                tilesBase.SetInteractable(true);
                UpdateTiles();
            });
            dialogHelp.Open();
        }

        /// <summary>
        /// Logs how many tiles of each value each tile set contributes, sorted by value, for
        /// checking that faces were dealt in usable numbers.
        /// </summary>
        private void CountTiles()
        {
            var countsByTileSet = new Dictionary<TileSet, Dictionary<string, int>>();
            foreach (var tile in tilesBase.GetAll())
            {
                var tileSet = tile.TileSet;
                if (!countsByTileSet.ContainsKey(tileSet))
                {
                    countsByTileSet.Add(tileSet, new Dictionary<string, int>());
                }

                var valueCounts = countsByTileSet[tileSet];
                var key = tile.Value;
                if (!valueCounts.ContainsKey(key))
                {
                    valueCounts.Add(key, 0);
                }

                valueCounts[key]++;
            }

            foreach (var entry in countsByTileSet)
            {
                foreach (var pair in countsByTileSet[entry.Key].OrderBy(pair => pair.Key))
                {
                    log.Log($"tileset {entry.Key.name} value {pair.Key} count {pair.Value}");
                }
            }
        }

        /// <summary>
        /// isInteractable is false while paused, so each tile gets the inverse flag.
        /// </summary>
        private void OnPause(bool isInteractable)
        {
            tilesBase.SetInteractable(isInteractable);
            foreach (var tile in tilesBase.GetAll())
            {
                tile.OnPause(!isInteractable);
            }

            // A hint still showing is hidden while paused and shown again on resume.
            EnableHint(isInteractable);
        }
        

        private void UpdateTilePosition(Tile tile, TilePosition tilePosition)
        {
            tile.Position = tilePosition;
            // Sorting order comes from the grid so overlapping layers draw correctly; only
            // ground-layer tiles cast a shadow.
            tile.UpdateOrder(grid.CalcSortingOrder(tilePosition));
            tile.ShowShadow(tilePosition.Layer == 0);
        }

        /// <summary>
        /// Matches the shown hint pair the same way a player match does; nothing happens if no hint
        /// is showing.
        /// </summary>
        private void MatchHints()
        {
            if (hintPair != null)
            {
                // Match the hint.
                OnMatch(hintPair.First, hintPair.Second);
                selectedTile1 = selectedTile2 = null;
                UpdateTiles();
                ClearHints();

                SuperInvoke.Run(CheckIsCompleted, 1f);
            }
        }

        /// <summary>
        /// Animates every tile to the grid centre and back; the face changes at the midpoint,
        /// applying values already assigned by ShuffleTiles. onCompleted runs once every tile's
        /// sequence has finished.
        /// </summary>
        private void StartShuffle(Action onCompleted)
        {
            hintPairsIt = null;
            var completed = new List<Tile>();
            var tiles = tilesBase.GetAll();
            foreach (var tile in tiles)
            {
                var sequence = DOTween.Sequence();
                sequence.Append(tile.transform.DOLocalMove(grid.Centre, shuffleIn).OnComplete(() =>
                {
                    tile.UpdateTileFace();
                }));
                sequence.Append(tile.transform.DOLocalMove(tile.GridPosition, shuffleOut).SetEase(easing));
                sequence.OnComplete(() =>
                {
                    completed.Add(tile);
                });
            }

            StartCoroutine(WaitForShuffle(completed, tiles.Count, onCompleted));
        }

        /// <summary>
        /// Reassigns tile values until the solver accepts the board or numAttempts runs out. The
        /// loop always makes at least one attempt, even when numAttempts is zero or less. With
        /// numAttempts 5, success on the first try logs 0, and five failures log 5.
        /// </summary>
        private bool AttemptShuffle()
        {
            var sw = new Stopwatch();
            sw.Start();

            var count = numAttempts;
            bool isSolvable;
            do
            {
                // Faces are not redrawn here; StartShuffle shows the new values while it animates.
                ShuffleTiles(tilesBase, false);
                isSolvable = Solver.GetIsSolvable(tilesBase);

                if (isSolvable)
                {
                    break;
                }
            } while (--count > 0);

            Debug.LogFormat("numAttempts {0}", numAttempts - count);
            return isSolvable;
        }

        /// <summary>
        /// Polls once per second, so onCompleted can run up to a second after the last tween ends.
        /// </summary>
        private IEnumerator WaitForShuffle(List<Tile> completed, int count, Action onCompleted)
        {
            while (completed.Count < count)
            {
                yield return YieldHelpers.Get(1f);
            }

            onCompleted();
        }

        /// <summary>
        /// Deals faces for the initial layout. PairIndices is a flat list of triples: copies per
        /// face (4 or 1), then the indices of the two tiles that must match. Each triple takes two
        /// consecutive entries from the pool for that copy count, and a pool starts again from its
        /// beginning when it runs out.
        /// </summary>
        private void ShuffleLayoutTiles()
        {
            var tileSetInfos = GetAvailableTileSetTiles();
            var shuffledTileSetInfos = ShuffleTileSetInfos(tileSetInfos, random).ToList();

            using (IEnumerator<TileSetInfo> fourOfEachPool =
                shuffledTileSetInfos.Where(info => info.TileSet.NumOfEachTile == 4).ToList().GetEnumerator())
            using (IEnumerator<TileSetInfo> oneOfEachPool =
                shuffledTileSetInfos.Where(info => info.TileSet.NumOfEachTile == 1).ToList().GetEnumerator())
            {
                var tiles = tilesBase.GetAll();
                for (var i = 0; i < tileLayout.PairIndices.Count; i += 3)
                {
                    // NumOfEachTile should be same for both.
                    var numOfEachTile = tileLayout.PairIndices[i];
                    var tileA = tiles[tileLayout.PairIndices[i + 1]];
                    var tileB = tiles[tileLayout.PairIndices[i + 2]];
                    var enumerator = numOfEachTile == 4 ? fourOfEachPool : oneOfEachPool;

                    var tileSetInfo = GetTileSetInfo(ref enumerator);
                    SetTile(tileSetInfo, tileA, true);

                    tileSetInfo = GetTileSetInfo(ref enumerator);
                    SetTile(tileSetInfo, tileB, true);
                }
            }
        }

        /// <summary>
        /// Returns the next entry, going back to the first one after the last. The boxed list
        /// enumerator supports Reset, so cycling works on the same object the caller holds.
        /// </summary>
        private TileSetInfo GetTileSetInfo(ref IEnumerator<TileSetInfo> enumerator)
        {
            // Will cycle round.
            if (!enumerator.MoveNext())
            {
                enumerator.Reset();
                enumerator.MoveNext();
            }

            return enumerator.Current;
        }

        /// <summary>
        /// Deals faces to randomly ordered tiles, two at a time from one cycling sequence of
        /// tile-set entries.
        /// </summary>
        private void ShuffleTiles(TilesBase sourceBase, bool updateFace)
        {
            var tileSetInfos = GetAvailableTileSetTiles();
            using IEnumerator<TileSetInfo> enumerator = ShuffleTileSetInfos(tileSetInfos, random).ToList().GetEnumerator();
            // Shuffle the tiles.
            var shuffled = sourceBase.GetShuffledTiles(random);
            // Then cycle round the tilesets.
            for (var i = 0; i < shuffled.Count; i += 2)
            {
                var tileA = shuffled[i];
                var tileB = shuffled[i + 1];
                // nextA and nextB are copies of an interface reference, not of the enumerator's
                // state, so both draws advance the same enumerator and each pair gets two
                // consecutive entries.
                var nextA = enumerator;
                var info = GetTileSetInfo(ref nextA);
                SetTile(info, tileA, updateFace);
                var nextB = enumerator;
                info = GetTileSetInfo(ref nextB);
                SetTile(info, tileB, updateFace);
            }
        }

        private void SetTile(TileSetInfo tileSetInfo, Tile tile, bool updateFace)
        {
            tile.TileSet = tileSetInfo.TileSet;
            tile.Value = tileSetInfo.Value;

            if (updateFace)
            {
                tile.UpdateTileFace();
            }
        }

        /// <summary>
        /// An empty TileSetTypes list means the layout accepts every available tile set.
        /// </summary>
        private List<TileSetInfo> GetAvailableTileSetTiles()
        {
            return tileLayout.TileSetTypes.Count == 0
                ? tileSets.GetAllAvailable().ToList()
                : tileSets.GetAvailable(tileLayout.TileSetTypes).ToList();
        }

        /// <summary>
        /// Shuffles entries as adjacent pairs, keeping each pair together. With six entries,
        /// indices 0, 2 and 4 might come out as 4, 0, 2, yielding e4, e5, e0, e1, e2, e3. With an
        /// odd count the last entry is never yielded. Callers call ToList, so the random generator
        /// is used once per call.
        /// </summary>
        private IEnumerable<TileSetInfo> ShuffleTileSetInfos(List<TileSetInfo> elements, Random rng)
        {
            var count = elements.Count / 2;
            var indices = new int[count];
            for (var i = 0; i < indices.Length; ++i)
            {
                indices[i] = i * 2;
            }

            var shuffledIndices = indices.Shuffle(rng).ToList();
            for (var i = 0; i < count; ++i)
            {
                var index = shuffledIndices[i];
                yield return elements[index];
                yield return elements[index + 1];
            }
        }

        private void OnSelectedTileEvent(Tile tile)
        {
            if (sfxPlayer != null)
            {
                sfxPlayer.Play("tab_click");
            }

            ClearHints();
            // Deselecting any tile clears the whole selection.
            if (!tile.IsSelected)
            {
                selectedTile1 = selectedTile2 = null;
                return;
            }

            if (selectedTile1 == null)
            {
                selectedTile1 = tile;
            }
            else
            {
                selectedTile2 = tile;
                // A failed match drops the first tile and keeps the newer one as the start of the
                // next attempt.
                if (selectedTile1.TileSet.GetIsMatch(selectedTile1, selectedTile2))
                {
                    OnMatch(selectedTile1, selectedTile2);
                    selectedTile1 = selectedTile2 = null;
                    UpdateTiles();

                    SuperInvoke.Run(CheckIsCompleted, 1f);
                }
                else
                {
                    selectedTile1.SetIsSelected(false);
                    selectedTile1 = selectedTile2;
                    selectedTile2 = null;
                }
            }
        }

        private void OnMatch(Tile tileA, Tile tileB)
        {
            if (sfxPlayer != null)
            {
                sfxPlayer.Play("mahjong_matched");
            }

            // Raising the order by the grid's maximum layer offset draws matched tiles above every
            // tile still in play.
            tileA.UpdateOrder(grid.MaxLayerOffset + tileA.Order);
            tileB.UpdateOrder(grid.MaxLayerOffset + tileB.Order);

            tileA.ClearHighlight();
            tileB.ClearHighlight();
            tileA.ShowShadow(false);
            tileB.ShowShadow(false);

            // The tiles leave tilesBase before UpdateTiles recomputes free tiles and matches.
            tilesBase.RemoveTile(tileA);
            tilesBase.RemoveTile(tileB);
            if (hintPairsIt?.Current!=null&&!hintPairsIt.Current.Contains(tileA, tileB))
            {
                hintPairsIt = null;
            }

            tileA.OnMatched();
            tileB.OnMatched();

            // A pair scores the higher of its two tile sets' values. The float appears halfway
            // between the tiles: A at (0,0) and B at (2,4) gives (1,2).
            var matchScore = Mathf.Max(tileA.TileSet.Scoring, tileB.TileSet.Scoring);
            var position = (tileB.transform.position - tileA.transform.position) * 0.5f + tileA.transform.position;
            UpdateScore(position, matchScore);
        }

        private void UpdateScore(Vector3 position, int matchScore)
        {
            scoreFloatManager.ShowScore(matchScore, position);
            score += matchScore;
            mahjongView.ShowScore(score);
        }

        /// <summary>
        /// Called a second after a match; the IsCompleted guard keeps OnComplete from running
        /// twice.
        /// </summary>
        private void CheckIsCompleted()
        {
            if (!IsCompleted && GetIsCompleted())
            {
                OnComplete();
            }
        }

        private void OnComplete()
        {
            IsCompleted = true;
            tilesBase.SetInteractable(false);
            // Stops pending hint timers and reshuffle waits so they cannot act on the finished
            // board.
            StopAllCoroutines();
            ShowMiniGameCompleteDialog();
        }

        private bool GetIsCompleted()
        {
            return tilesBase.Count == 0;
        }

        /// <summary>
        /// Called after every match and reshuffle. With tiles left but no free pairs, the reshuffle
        /// dialog starts; otherwise the solver only runs to log its result and timing.
        /// </summary>
        private void UpdateTiles()
        {
            tilesBase.UpdateFreeTiles();
            UpdateAvailableMatches();
            if (GetIsCompleted())
            {
                return;
            }

            if (matchingPairs.Count == 0)
            {
                StartCoroutine(ShowDialogReShuffle());
            }
            else
            {
                var sw = new Stopwatch();
                sw.Start();
                var solvable = Solver.GetIsSolvable(tilesBase);
                sw.Stop();
                Debug.LogFormat("solvable {0} elapsed {1:00}.{2:00}", solvable, sw.Elapsed.Seconds,
                    sw.Elapsed.Milliseconds / 10);
            }
        }

        private IEnumerator ShowDialogReShuffle()
        {
            // Waiting a frame lets the current selection and match handling finish before the
            // board is locked.
            yield return YieldHelpers.EndOfFrame;

            tilesBase.SetInteractable(false);
            mahjongView.IsInteractable = false;
            // The values are reassigned here, before the dialog appears; they only become visible
            // when StartShuffle runs after the player closes it.
            if (!AttemptShuffle())
            {
                dialogNotification.Load();
                dialogNotification
                    .SetTitle(LocalizationManager.GetTranslation("OUT_OF_MOVES"))
                    .SetBody(LocalizationManager.GetTranslation("NO_MORE_MOVES"));
                dialogNotification.OnAfterClose(moves => { ReturnToMap(true, false); });
                dialogNotification.Open();
            }
            else
            {
                dialogNotification.Load();
                dialogNotification
                    .SetTitle(LocalizationManager.GetTranslation("OUT_OF_MOVES"))
                    .SetBody(LocalizationManager.GetTranslation("RESHUFFLE_CONTINUE"))
                    .SetButton(LocalizationManager.GetTranslation("RESHUFFLE"));
                dialogNotification.OnAfterClose(reshuffle =>
                {
                    StartShuffle(() =>
                    {
                        // UpdateTiles can find no pairs again and reopen this dialog.
                        UpdateTiles();
                        tilesBase.SetInteractable(true);
                        mahjongView.IsInteractable = true;
                    });
                });
                dialogNotification.Open();
            }
        }

        /// <summary>
        /// Stops when no pairs exist, so GetHintPair's loop always finds one.
        /// </summary>
        private void ShowHint()
        {
            if (!matchingPairs.Any())
            {
                return;
            }

            hintPair = GetHintPair();
            if (hintPair == null)
            {
                return;
            }

            hintCount++;
            mahjongView.ShowHint(hintTimer, () => ShowOutOfHints(matchingPairs.Any()));
            EnableHint(true);
            showHintCoroutine = StartCoroutine(ShowHintTimer());
        }

        /// <summary>
        /// Prefers the pair containing the tile the player already selected; if that tile has none,
        /// it is deselected. Otherwise it takes the next pair in weighting order and wraps round:
        /// with weightings 5, 3 and 1, repeated hints show 5, 3, 1, 5. The loop needs matchingPairs
        /// to be non-empty, which ShowHint checks first.
        /// </summary>
        private TilePair GetHintPair()
        {
            TilePair pair = null;
            while (true)
            {
                if (selectedTile1 != null)
                {
                    pair = matchingPairs.SingleOrDefault(tilePair => tilePair.Contains(selectedTile1));
                    if (pair == null)
                    {
                        selectedTile1.SetIsSelected(false);
                        selectedTile1 = null;
                    }
                }

                if (pair != null)
                {
                    break;
                }

                if (matchingPairsIt.MoveNext())
                {
                    pair = matchingPairsIt.Current;
                    break;
                }

                matchingPairsIt.Reset();
            }

            return pair;
        }

        private void EnableHint(bool isEnabled)
        {
            if (hintPair != null)
            {
                if (hintPair.First != null)
                {
                    hintPair.First.EnableHint(isEnabled);
                }

                if (hintPair.Second != null)
                {
                    hintPair.Second.EnableHint(isEnabled);
                }
            }
        }


        /// <summary>
        /// Hides the hint after hintTimer seconds and forgets the pair, so ClearHints then has
        /// nothing to stop.
        /// </summary>
        private IEnumerator ShowHintTimer()
        {
            yield return YieldHelpers.Get(hintTimer);
            EnableHint(false);
            hintPair = null;
        }

        private void ClearHints()
        {
            if (hintPair != null)
            {
                EnableHint(false);
                StopCoroutine(showHintCoroutine);
                hintPair = null;
            }
        }

        /// <summary>
        /// Sorting by descending weighting and making a new enumerator restarts the hint cycle from
        /// the best pair.
        /// </summary>
        private void UpdateAvailableMatches()
        {
            matchingPairs =
                tilesBase.GetMatchingPairs().OrderByDescending(pair => pair.Weighting).ToList();
            matchingPairsIt = matchingPairs.GetEnumerator();
            mahjongView.ShowMatches(matchingPairs.Count);
            mahjongView.ShowTilesRemain(tilesBase.Count);
        }

        /// <summary>
        /// Measures the point from the board's position in half-tile units, offset by half the
        /// grid, so the board centre gives (Width/2/HalfTileWidth, Height/2/HalfTileHeight). With
        /// width 10 and half-tile width 1, a point at the board's x gives column 5. The results are
        /// fractional.
        /// </summary>
        public Vector3 WorldToGridCoordinates(Vector3 point)
        {
            var halfWidth = grid.Width * 0.5f;
            var halfHeight = grid.Height * 0.5f;
            var col = (halfWidth + (point.x - board.transform.position.x)) / grid.HalfTileWidth;
            var row = (halfHeight + (point.y - board.transform.position.y)) / grid.HalfTileHeight;
            return new Vector3(col, row);
        }

        /// <summary>
        /// Measures from this component's transform rather than the board, then adds the grid
        /// offset. Row 2, column 3 with half-tile sizes 0.75 and 0.5 gives (1.5, 1.5) before those
        /// offsets.
        /// </summary>
        public Vector3 GridToWorldCoordinates(int row, int col)
        {
            var x = transform.position.x + (col * grid.HalfTileWidth);
            var y = transform.position.y + (row * grid.HalfTileHeight);
            return new Vector3(x + grid.Offset.x, y + grid.Offset.y, 0f);
        }

        /// <summary>
        /// Columns and rows are half-tile steps, each layer is shifted by Spacing, and subtracting
        /// half the grid centres the result on the board. With Offset 0, HalfTileWidth 0.5, Width
        /// 8, column 4, layer 1 and Spacing.x 0.05, x = 0.5 + 2 + 0.05 - 4 = -1.45. The z is 90
        /// minus the layer, so layer 2 sits at 88.
        /// </summary>
        public Vector3 GridToLocalPosition(TilePosition tilePosition)
        {
            var halfWidth = grid.Width * 0.5f;
            var halfHeight = grid.Height * 0.5f;
            var x = grid.Offset.x + grid.HalfTileWidth + (tilePosition.Col * grid.HalfTileWidth) +
                    grid.Spacing.x * tilePosition.Layer;
            var y = grid.Offset.y + grid.HalfTileHeight + (tilePosition.Row * grid.HalfTileHeight) +
                    grid.Spacing.y * tilePosition.Layer;
            var layer = tilePosition.Layer > 0 ? -tilePosition.Layer : 0;

            return new Vector3(x - halfWidth, y - halfHeight, layer + 90);
        }

        /// <summary>
        /// Inclusive world-space rectangle starting at this component's position, not centred on
        /// it.
        /// </summary>
        public bool GetIsInsideGridBounds(Vector3 point)
        {
            var minX = transform.position.x;
            var maxX = minX + grid.Width;
            var minY = transform.position.y;
            var maxY = minY + grid.Height;
            return point.x >= minX && point.x <= maxX &&
                   point.y >= minY && point.y <= maxY;
        }

        /// <summary>
        /// Row and column are in sub-cells, with exclusive upper limits.
        /// </summary>
        public bool GetIsInsideGridBounds(int row, int col)
        {
            return col >= 0 && col < grid.MaxSubCols && row >= 0 && row < grid.MaxSubRows;
        }

        /// <summary>
        /// Going backwards keeps the remaining child indices valid when DestroyImmediate removes
        /// children at once.
        /// </summary>
        private void RemoveChildren(bool isImmediate)
        {
            for (var i = board.childCount - 1; i >= 0; i--)
            {
                var t = board.GetChild(i);

                if (isImmediate)
                {
                    DestroyImmediate(t.gameObject);
                }
                else
                {
                    Destroy(t.gameObject);
                }
            }
        }
    }
}
