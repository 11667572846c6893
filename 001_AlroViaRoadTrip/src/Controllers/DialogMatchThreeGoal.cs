/*
 * Controller for the match three goal dialog: the base Setup hook does nothing, and the overload
 * passes the goal and the selected tile types to the view, returning this so that calls can be
 * chained.
 */
using System.Collections.Generic;
using AlroVia.RoadTrip.MiniGames.Match3;
using AlroVia.RoadTrip.MiniGames.Match3.Goals;
using AlroVia.RoadTrip.Views;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers {
	/// <summary>
	///     Controller for the match three goal dialog.
	/// </summary>
	[CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogMatchThreeGoal", fileName = "Assets/Resources/Dialogs/dialog_match3_goal")]
	public class DialogMatchThreeGoal : DialogBase<DialogMatchThreeGoal, Views.DialogMatchThreeGoal> {
		protected override void Setup() { }

		public DialogMatchThreeGoal Setup(GoalBase goalBase, List<TileTypeInfo> selectedTileTypes) {
			dialogView.Setup(goalBase, selectedTileTypes);
			return this;
		}
	}
}
