/*
 * Runs a tile-swap mini game: Start lays out a grid of tiles sharing one background sprite,
 * skipping the four corners, and wires the view's buttons and debug keys. After the fade-in and an
 * optional help dialog, Shuffle scatters the tiles and enables input. Picking two tiles starts
 * SwapTiles, whose animation callback updates score, bonus, effects and counter, and completes the
 * game once every tile is locked. Hints highlight a random unlocked tile and the tile whose origin
 * is where it stands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ObreMex.SuperInvoke;
using AlroVia.GameKit.Collections;
using AlroVia.GameKit.Misc;
using AlroVia.RoadTrip.MiniGames.TileSwap;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Controllers
{
	public class TileSwap : MiniGameBase
	{
		private static readonly ILogger log = Debug.unityLogger;

		/// <summary>
		/// Tiles in layout order, row by row without corners; Shuffle relies on this order matching
		/// its grid walk.
		/// </summary>
		private readonly List<Tile> tiles = new List<Tile>();
		private Coroutine showHintCoroutine;
		/// <summary>
		/// True while a swap animates; selection and move hints are refused until the move callback
		/// clears it.
		/// </summary>
		private bool isSwapping;
		/// <summary>
		/// Current hint: a random unlocked tile and the tile whose origin equals its position,
		/// which may be null.
		/// </summary>
		private Tuple<Tile, Tile> hintPair;

		[SerializeField]
		private global::AlroVia.RoadTrip.Views.TileSwap tileSwapView;

		[SerializeField]
		private Tile tilePrefab;

		[SerializeField]
		private int maxRows;

		[SerializeField]
		private int maxCols;

		[SerializeField]
		private Vector2 tileSize;

		[SerializeField]
		private Vector2 offset;

		[SerializeField, Range(0, 5)]
		private float shuffleDuration;

		[SerializeField, Range(0, 5)]
		private float swapDuration;

		[SerializeField, Range(0, 1)]
		private float completionDuration;

		[SerializeField, Range(0, 1)]
		private float completionDelay;

		[SerializeField, Range(0, 1)]
		private float completionDialogDelay;

		/// <summary>
		/// Hints are refused once the unlocked tiles number this many or fewer.
		/// </summary>
		[SerializeField]
		private int hintMinTiles;

		[SerializeField]
		private Ease easing;

		[SerializeField]
		private GameObject fxPrefab;

		[SerializeField]
		private int matchScore;

		[SerializeField]
		private bool showDebugItems;

		private Tile SelectedTile { get; set; }

		/// <summary>
		/// Controls whether the player can select a tile to move.
		/// </summary>
		private bool IsInteractable { get; set; }

		// Start is called before the first frame update
		public void Start()
		{
			var background = GetSprite();
			// Centres the grid on zero: with tileSize.y 100 and maxRows 4, rows sit at -150, -50,
			// 50 and 150.
			var posY = tileSize.y * 0.5f;
			posY -= maxRows * tileSize.y * 0.5f;

			var sibling = 0;

			for (var row = 0; row < maxRows; row++)
			{
				var posX = tileSize.x * 0.5f;
				posX -= maxCols * tileSize.x * 0.5f;

				for (var col = 0; col < maxCols; col++)
				{
					// Corner cells get no tile, so a 4 by 5 grid holds 16 tiles.
					if (GetIsCorner(row, col))
					{
						continue;
					}

					var pos = new Vector3(posX, posY);
					var tile = Instantiate(tilePrefab, pos, Quaternion.identity);

					if (tile != null)
					{
						tile.transform.SetParent(tileSwapView.TileGrid, false);

						tile.Setup(pos, background, offset, ++sibling);

						tile.ReparentShadow(tileSwapView.Shadows);
						tile.ReparentHighlight(tileSwapView.Highlights);
						tile.Row = row;
						tile.Col = col;
						tile.SelectedEvent += OnTileSelected;
						tile.name = $"r: {row}, c: {col}";

						tiles.Add(tile);
					}

					posX += tileSize.x;
				}

				posY += tileSize.y;
			}

			UpdateCounter();

			tileSwapView.Background.sprite = background;

			tileSwapView.HintButton.onClick.RemoveAllListeners();
			tileSwapView.HintButton.onClick.AddListener(OnHintButtonClicked);
			tileSwapView.HintButton.interactable = GetCanUseHint(true);

			tileSwapView.RevealButton.onClick.RemoveAllListeners();
			tileSwapView.RevealButton.onClick.AddListener(OnRevealButtonClicked);

			tileSwapView.ShowScore(0);

			Setup(tileSwapView, OnFadeInComplete, OnPause);

			if (debugCheats != null)
			{
				debugCheats.RemoveAllListeners();

				debugCheats.AddListener(
					EventModifiers.None,
					KeyCode.C,
					OnCompleted);

				debugCheats.AddListener(
					EventModifiers.None,
					KeyCode.D,
					() =>
					{
						showDebugItems = !showDebugItems;
						ShowDebugItems();
					});

				debugCheats.AddListener(
					EventModifiers.None,
					KeyCode.H,
					OnMoveHint);

				AddScoreCheats();
			}

			ShowDebugItems();
		}

		private void OnMoveHint()
		{
			if (isSwapping || !IsInteractable)
			{
				return;
			}

			// No move hint once everything is locked or too few tiles are left unlocked.
			if (GetIsCompleted() || tiles.Count(tile => !tile.IsLocked) <= hintMinTiles)
			{
				return;
			}

			ClearHint();
			GetHint();

			// No unlocked tile may belong where the first one stands; then there is nothing to swap.
			if (hintPair == null || hintPair.Item2 == null)
			{
				return;
			}

			// Marks this swap as hinted, so AddSpeedBonus grants no speed bonus for it.
			isHintUsed = true;
			SwapTiles(hintPair.Item1, hintPair.Item2);
		}

		private void ShowDebugItems()
		{
			foreach (var tile in tiles)
			{
				tile.ShowDebug(showDebugItems);
			}
		}

		private void OnRevealButtonClicked()
		{
			// Input is blocked while the view reveals and restored in its completion callback.
			OnPause(false);
			tileSwapView.IsInteractable = false;

			tileSwapView.Reveal(() =>
			{
				OnPause(true);
				tileSwapView.IsInteractable = true;
			});
		}

		private bool GetIsCorner(int row, int col)
		{
			if (row == 0)
			{
				if (col == 0)
				{
					return true;
				}

				if (col == maxCols - 1)
				{
					return true;
				}
			}

			if (row == maxRows - 1)
			{
				if (col == 0)
				{
					return true;
				}

				if (col == maxCols - 1)
				{
					return true;
				}
			}

			return false;
		}

		private void OnHintButtonClicked()
		{
			if (GetIsCompleted() || tiles.Count(tile => !tile.IsLocked) <= hintMinTiles)
			{
				return;
			}

			sfxPlayer.Play("click");
			ClearHint();
			ShowHint();
		}

		private void OnPause(bool isInteractable)
		{
			IsInteractable = isInteractable;

			foreach (var tile in tiles)
			{
				tile.IsInteractable = isInteractable;
				tile.ClearHighlight();
			}
		}

		protected override void OnFadeInComplete()
		{
			var helpMenu = gameManager.GetHelpMenu("tileswap");

			// With help skipped or not allowed, the shuffle starts at once; otherwise it waits
			// until the help dialog closes.
			if (skipDialogs || !GetCanShowHelpDialog(helpMenu.name))
			{
				Shuffle(() =>
					{
						tileSwapView.IsInteractable = true;
						OnPause(true);
					});
				return;
			}

			tileSwapView.IsInteractable = false;

			dialogHelp.Load();
			dialogHelp.Show(helpMenu, null);
			dialogHelp.UpdateOpenedCount(helpMenu.name);

			dialogHelp.OnAfterClose(
				help =>
				{
					Shuffle(() =>
					{
						tileSwapView.IsInteractable = true;
						OnPause(true);
					});
				});

			dialogHelp.Open();
		}

		private void ShowHint()
		{
			GetHint();
			// Each shown hint is counted; the view gets hintTimer and a callback to
			// ShowOutOfHints.
			hintCount++;

			tileSwapView.ShowHint(hintTimer, () => ShowOutOfHints(true));
			EnableHint(true, hintTimer);
			showHintCoroutine = StartCoroutine(ShowHintTimer());
		}

		private void GetHint()
		{
			// With no unlocked tile First throws; both callers check the unlocked count against
			// hintMinTiles beforehand.
			var tilesToChooseFrom = tiles.Where(tile => !tile.IsLocked).Shuffle(random).ToList();
			var hintTileA = tilesToChooseFrom.First();

			// Tile B is the one whose origin equals A's current anchored position, that is, the
			// tile that belongs where A now stands.
			var hintTileB = tilesToChooseFrom
				.SingleOrDefault(tile => !tile.Equals(hintTileA) &&
					hintTileA.RectTransform.anchoredPosition.Equals(tile.Origin));

			hintPair = new Tuple<Tile, Tile>(hintTileA, hintTileB);
		}

		private void ClearHint()
		{
			if (showHintCoroutine != null)
			{
				StopCoroutine(showHintCoroutine);
			}
			EnableHint(false);
		}

		private IEnumerator ShowHintTimer()
		{
			yield return YieldHelpers.Get(hintTimer);
			EnableHint(false);
		}

		private void EnableHint(bool isEnabled, float timer = 0)
		{
			if (hintPair == null)
			{
				return;
			}

			if (hintPair.Item1 != null)
			{
				hintPair.Item1.ShowHint(isEnabled, timer);
			}

			if (hintPair.Item2 != null)
			{
				hintPair.Item2.ShowHint(isEnabled, timer);
			}
		}

		private void UpdateCounter()
		{
			tileSwapView.ShowTilesRemain(tiles.Count - tiles.Count(tile => tile.IsLocked), false);
		}

		private void OnTileSelected(Tile tile)
		{
			if (isSwapping || !IsInteractable)
			{
				return;
			}

			sfxPlayer.Play("tab_click");

			// Is there is already a tile that has initiated a swap but because we check if are the same and we are not.
			if (SelectedTile != null && SelectedTile != tile)
			{
				SwapTiles(SelectedTile, tile);
			}
			else
			{
				// Selecting the first tile, or the one already selected, only marks it selected.
				SelectedTile = tile;
				tile.IsSelected = true;
			}
		}

		private void SwapTiles(Tile tileA, Tile tileB)
		{
			isSwapping = true;
			ClearHint();

			// Positions and sibling indices are captured before reparenting, so each tile can take
			// the other's slot in the grid.
			var posA = tileA.RectTransform.anchoredPosition3D;
			var posB = tileB.RectTransform.anchoredPosition3D;

			var aIndex = tileA.RectTransform.GetSiblingIndex();
			var bIndex = tileB.RectTransform.GetSiblingIndex();

			tileA.transform.SetParent(tileSwapView.Swap, false);
			tileB.transform.SetParent(tileSwapView.Swap, false);

			tileA.Move(posB, swapDuration, null, easing);
			// Only tileB's move gets the completion callback; both moves share swapDuration, so it
			// runs when both have landed.
			tileB.Move(posA, swapDuration,
				() =>
				{
					tileA.IsSelected = false;
					tileB.IsSelected = false;
					tileA.transform.SetParent(tileSwapView.TileGrid, false);
					tileB.transform.SetParent(tileSwapView.TileGrid, false);
					// Swapped sibling indices keep the grid's drawing order in step with the new
					// positions.
					tileA.RectTransform.SetSiblingIndex(bIndex);
					tileB.RectTransform.SetSiblingIndex(aIndex);

					isSwapping = false;
					SelectedTile = null;

					if (tileA.IsLocked || tileB.IsLocked)
					{
						if (sfxPlayer != null)
						{
							sfxPlayer.Play("item_found");
						}
					}

					// Bonus first, then match scores and effects for whichever of the two tiles is
					// now locked.
					AddSpeedBonus(tileA, tileB);
					UpdateScore(tileA);
					UpdateScore(tileB);

					ShowFxForLockedTile(tileA);
					ShowFxForLockedTile(tileB);
					UpdateCounter();

					if (GetIsCompleted())
					{
						OnCompleted();
					}
				}, easing);
		}

		private void AddSpeedBonus(Tile tileA, Tile tileB)
		{
			if (tileA.IsLocked || tileB.IsLocked)
			{
				if (!isHintUsed)
				{
					// A lock within speedBonusTime of the previous unhinted lock earns speedBonus:
					// locks at 10 s and 12 s with speedBonusTime 3 earn it; the first lock only
					// starts the clock.
					if (lastTimeClicked > 0 && Time.time - lastTimeClicked <= speedBonusTime)
					{
						score += speedBonus;
						var position = tileA.IsLocked ? tileA.transform.position : tileB.transform.position;
						scoreFloatManager.ShowSpeedBonus(speedBonus, position);
					}

					lastTimeClicked = Time.time;
				}
			}

			// Reset after every swap, so a hint affects only the swap it triggered.
			isHintUsed = false;
		}

		private void UpdateScore(Tile tile)
		{
			if (!tile.IsLocked)
			{
				return;
			}

			scoreFloatManager.ShowScore(matchScore, tile.transform.position);
			// Each locked tile in the swap adds matchScore, so a swap locking both adds it twice.
			score += matchScore;
			tileSwapView.ShowScore(score);
		}

		private void ShowFxForLockedTile(Tile tile)
		{
			if (!tile.IsLocked)
			{
				return;
			}

			ShowFx(tile.transform.position);
		}

		private void ShowFx(Vector3 position)
		{
			if (fxPrefab == null)
			{
				return;
			}

			Instantiate(fxPrefab, position, Quaternion.identity);
		}

		private bool GetIsCompleted()
		{
			return tiles.All(tile => tile.IsLocked);
		}

		private void OnCompleted()
		{
			// Marked completed even when paused; the dialog is scheduled, one second later, only
			// while input is enabled.
			IsCompleted = true;

			if (!IsInteractable)
			{
				return;
			}

			SuperInvoke.Run(ShowMiniGameCompleteDialog, 1f);
		}

		private void Shuffle(Action onShuffleComplete)
		{
			// Shuffled copy of the layout list; entry i names the tile that moves to the grid slot
			// of tiles[i].
			var tilesToMove = tiles.Shuffle(random).ToList();

			for (var i = 0; i < tilesToMove.Count; i++)
			{
				var selectedTile = tilesToMove[i];
				// A tile drawn at its own index would stay put, so it is traded with the tile at
				// another random index.
				var origIndex = tiles.IndexOf(selectedTile);

				// This generates the index of the tile to swap.
				if (origIndex == i)
				{
					int index;

					do
					{
						index = random.Next(tilesToMove.Count);
					} while (index == origIndex);

					tilesToMove[i] = tilesToMove[index];
					tilesToMove[index] = selectedTile;
				}
			}

			var currentTile = 0;

			// Walks the grid in Start's order, skipping corners, so currentTile counts the same
			// way as the layout list.
			for (var row = 0; row < maxRows; row++)
			{
				for (var col = 0; col < maxCols; col++)
				{
					if (GetIsCorner(row, col))
					{
						continue;
					}

					var targetTile = tiles[currentTile];
					tilesToMove[currentTile++].Move(targetTile.RectTransform.anchoredPosition, shuffleDuration, null, easing);
				}
			}

			// The callback runs after shuffleDuration, the same time the moves are given.
			SuperInvoke.Run(shuffleDuration, () => onShuffleComplete?.Invoke());
		}
	}
}
