/*
 * Builds the high scores table. Fixed entries from playerHighScoresTable are merged with one entry
 * per player profile, each loaded from that profile's save file, then sorted by score, highest
 * first, and created as rows. Once the rows exist, the content height is recomputed and the view
 * scrolls to the current player's row, or to the top when that player has no row. The current
 * player's row is flagged so the view can mark it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Player;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace AlroVia.RoadTrip.Controllers {
	/// <summary>
	///     Controller for the high scores dialog.
	/// </summary>
	[CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogHighScores", fileName = "Assets/Resources/Dialogs/dialog_high_scores")]
	public class DialogHighScores : DialogBase<DialogHighScores, Views.DialogHighScores> {
		/// <summary>
		/// Holds the rows created by this Setup; it is cleared first so a reopened dialog doesn't
		/// count old rows in the height.
		/// </summary>
		private readonly List<PlayerHighScoresRow> playerCells = new List<PlayerHighScoresRow>();

		[Inject]
		private GameManager gameManager;

		[SerializeField]
		private PlayerHighScoresRow playerHighScoresRowPrefab;

		[SerializeField]
		private PlayerHighScoresTable playerHighScoresTable;

		protected override void Setup() {
			playerCells.Clear();

			var currentScoreInfos = new List<PlayerHighScoreInfo>();
			currentScoreInfos.AddRange(playerHighScoresTable.PlayerHighScoreInfos);
			// The live progress is written to disk before any profile file is read back by
			// LoadPlayerInfo.
			playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

			foreach (var playerProfile in playerProfiles.Profiles) {
				currentScoreInfos.Add(LoadPlayerInfo(playerProfile));
			}

			var count = 0;
			// OrderByDescending keeps the original order for equal scores, so on a tie the fixed
			// entries come before the profiles.
			var sortedScoreInfos = currentScoreInfos.OrderByDescending(info => info.Score).ToList();
			foreach (var info in sortedScoreInfos) {
				CreatePlayerHighScore(info, count++);
			}

			UpdateContent();

			// find index of current for goto
			var currentPlayerHighScoreInfo =
				sortedScoreInfos.FirstOrDefault(info => info.Id == playerProfiles.Current.Id);
			if (currentPlayerHighScoreInfo != null) {
				// The list index equals the row position because the rows were created in this
				// sorted order.
				var position = sortedScoreInfos.IndexOf(currentPlayerHighScoreInfo);
				dialogView.GotoPosition(position);
			}
			else {
				dialogView.GotoPosition(0);
			}
		}

		private PlayerHighScoreInfo LoadPlayerInfo(PlayerProfile playerProfile) {
			var playerHighScoreInfo = new PlayerHighScoreInfo {
				Id = playerProfile.Id,
				Name = playerProfile.Name,
				Avatar = playerProfile.Avatar
			};

			var saveFile = playerProfiles.GetPlayerProfileDataPath(playerProfile);
			// A separate PlayerProgress is loaded for each profile, so the live playerProgress is
			// not overwritten.
			var profileProgress = new PlayerProgress();
			profileProgress.Load(saveFile);

			playerHighScoreInfo.Score = profileProgress.TotalScore;
			playerHighScoreInfo.SpecialItemCount = profileProgress.GetSpecialItemCount();
			playerHighScoreInfo.BonusItemCount = profileProgress.GetBonusItemCount();
			playerHighScoreInfo.Time = profileProgress.TotalTime;
			playerHighScoreInfo.MaxCount = profileProgress.GetMaxCount();
			playerHighScoreInfo.BearCount = profileProgress.GetBearCount();
			playerHighScoreInfo.NinjaCount = profileProgress.GetNinjaCount();

			return playerHighScoreInfo;
		}

		private void CreatePlayerHighScore(PlayerHighScoreInfo playerHighScoreInfo, int i) {
			var player = Instantiate(playerHighScoresRowPrefab, dialogView.Content);
			if (player != null) {
				// Splits a total in seconds into h:m:s; e.g. 3725 gives 1, 2 and 5, shown as
				// 01:02:05.
				var timeHours = (int)(playerHighScoreInfo.Time / 3600);
				var timeMinutes = (int)((playerHighScoreInfo.Time % 3600) / 60);
				var timeSeconds = (int)((playerHighScoreInfo.Time % 3600) % 60);

				player.name = playerHighScoreInfo.Name;
				player.Avatar.sprite = dialogView.GetAvatar(playerHighScoreInfo.Avatar);
				player.NameLabel.text = playerHighScoreInfo.Name;
				player.ScoreLabel.text = $"{playerHighScoreInfo.Score:N0}";
				player.TimeLabel.text = $"{timeHours:D2}:{timeMinutes:D2}:{timeSeconds:D2}";
				player.SpecialItemsLabel.text =
					$"{playerHighScoreInfo.SpecialItemCount:N0} / {gameManager.MaxTotalSpecialItems:N0}";
				player.BonusItemsLabel.text =
					$"{playerHighScoreInfo.BonusItemCount} / {gameManager.MaxTotalBonusItems}";
				player.MaxLabel.text =
					$"{playerHighScoreInfo.MaxCount} / {gameManager.MaxTotalHiddenItems / gameManager.MaxHiddenItemsInScene}";
				player.BearLabel.text =
					$"{playerHighScoreInfo.BearCount} / {gameManager.MaxTotalHiddenItems / gameManager.MaxHiddenItemsInScene}";
				player.NinjaLabel.text =
					$"{playerHighScoreInfo.NinjaCount} / {gameManager.MaxTotalHiddenItems / gameManager.MaxHiddenItemsInScene}";

				player.SetIsCurrentPlayer(playerHighScoreInfo.Id == playerProfiles.Current.Id);
				playerCells.Add(player);
			}
		}

		private void UpdateContent() {
			UpdateContentSize();
			dialogView.SetPositions();
		}

		private void UpdateContentSize() {
			var layout = dialogView.Content.GetComponent<VerticalLayoutGroup>();
			var spacing = layout.spacing;
			var padding = layout.padding.vertical;
			var height = playerCells[0].GetComponent<RectTransform>().sizeDelta.y;

			// Padding plus n rows plus n − 1 gaps; e.g. padding 20, three rows of 100 and spacing
			// 10 give 340. The height comes from the first row, so all rows are taken to share it.
			var totalHeight = padding + playerCells.Count * height + (playerCells.Count - 1) * spacing;
			dialogView.Content.sizeDelta =
				new Vector2(dialogView.Content.sizeDelta.x, totalHeight);
		}
	}
}
