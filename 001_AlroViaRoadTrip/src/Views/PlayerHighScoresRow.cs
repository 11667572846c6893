/*
 * Holds the widgets of one high-score table row and exposes each one through a read-only property,
 * so the code filling the table sets text and the avatar directly. The row itself only marks
 * whether it belongs to the current player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
	public class PlayerHighScoresRow : MonoBehaviour
	{
		[SerializeField]
		private Image			avatar = null;
		[SerializeField]
		private TextMeshProUGUI	nameLabel = null;
		[SerializeField]
		private TextMeshProUGUI	scoreLabel = null;
		[SerializeField]
		private TextMeshProUGUI	timeLabel = null;
		[SerializeField]
		private TextMeshProUGUI	specialItemsLabel = null;
		[SerializeField]
		private TextMeshProUGUI	bonusItemsLabel = null;
		[SerializeField]
		private TextMeshProUGUI	maxLabel = null;
		[SerializeField]
		private TextMeshProUGUI	bearLabel = null;
		[SerializeField]
		private TextMeshProUGUI	ninjaLabel = null;

		/// <summary>
		/// Getters return the serialized references unchanged; a field left unassigned in the
		/// inspector comes back as null.
		/// </summary>
		public TextMeshProUGUI	NameLabel			{ get { return nameLabel; } }
		public TextMeshProUGUI	ScoreLabel			{ get { return scoreLabel; } }
		public TextMeshProUGUI	TimeLabel			{ get { return timeLabel; } }
		public TextMeshProUGUI	SpecialItemsLabel	{ get { return specialItemsLabel; } }
		public TextMeshProUGUI	BonusItemsLabel		{ get { return bonusItemsLabel; } }
		public TextMeshProUGUI	MaxLabel			{ get { return maxLabel; } }
		public TextMeshProUGUI	BearLabel			{ get { return bearLabel; } }
		public TextMeshProUGUI	NinjaLabel			{ get { return ninjaLabel; } }
		public Image			Avatar				{ get { return avatar; } }

		/// <summary>
		/// The current player's name is underlined. Any other call sets the style to Normal, which
		/// also clears any other style flags set on the label before.
		/// </summary>
		public void		SetIsCurrentPlayer(bool isCurrentPlayer)
		{
			nameLabel.fontStyle = isCurrentPlayer ? FontStyles.Underline : FontStyles.Normal;
		}
	}
}
