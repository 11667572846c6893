/*
 * One entry in a player profile list. It forwards edit, delete and selection events from its
 * buttons and toggle to callbacks supplied by the owner, and shows the selected state through the
 * toggle and the name color. A CanvasGroup on the same object blocks input while an edit or delete
 * callback runs. The name's starting color, captured in Awake, is the color unselected entries
 * return to.
 */
using DG.Tweening;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenject;

namespace AlroVia.RoadTrip.Views
{
	public class PlayerProfileItem : MonoBehaviour
	{
		private Color				normalColor;
		private Action<PlayerProfileItem>	onDelete = null;
		private Action<PlayerProfileItem>	onEdit = null;
		private Action<PlayerProfileItem>	onSelect = null;
		[SerializeField]
		private Image				avatar = null;
		private CanvasGroup			canvasGroup = null;
		[SerializeField]
		private Button				deleteButton = null;
		[SerializeField]
		private Button				editButton = null;
		[SerializeField]
		private TextMeshProUGUI		playerName = null;
		[SerializeField]
		private Image				selectedAvatar = null;
		[SerializeField]
		private Toggle				selectedToggle = null;

		public TextMeshProUGUI	PlayerName	{ get { return playerName; } }
		public string			Id			{ get; set; } = null;
		public bool				IsSelected	{ get { return selectedToggle.isOn; } }

		public void		Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			normalColor = playerName.color;
		}

		/// <summary>
		/// Listeners are cleared before being added, so each handler is attached to these controls
		/// only once.
		/// </summary>
		public void		Start()
		{
			editButton.onClick.RemoveAllListeners();
			editButton.onClick.AddListener(OnEditButtonClicked);
			deleteButton.onClick.RemoveAllListeners();
			deleteButton.onClick.AddListener(OnDeleteButtonClicked);
			selectedToggle.onValueChanged.RemoveAllListeners();
			selectedToggle.onValueChanged.AddListener(OnSelectedToggleClicked);
		}

		public void		SetupCallbacks(Action<PlayerProfileItem> onDeleteAction, Action<PlayerProfileItem> onEditAction, Action<PlayerProfileItem> onSelectAction)
		{
			onDelete = onDeleteAction;
			onEdit = onEditAction;
			onSelect = onSelectAction;
		}

		public void		SetupAvatars(Sprite avatarSprite, Sprite avatarSelectedSprite)
		{
			avatar.sprite = avatarSprite;
			selectedAvatar.sprite = avatarSelectedSprite;
		}

		public void		SetEnableDelete(bool isEnabled)
		{
			deleteButton.interactable = isEnabled;
		}

		/// <summary>
		/// Once Start has wired the toggle, switching isOn to true here raises onValueChanged and
		/// so calls onSelect. A selected toggle is made non-interactable so the player cannot
		/// untick it.
		/// </summary>
		public void		ShowSelected(bool isSelected)
		{
			selectedToggle.isOn = isSelected;
			selectedToggle.interactable = !isSelected;
			playerName.color = isSelected ? Color.white : normalColor;
		}

		private void	OnSelectedToggleClicked(bool isSelected)
		{
			if (isSelected)
				onSelect?.Invoke(this);
		}

		/// <summary>
		/// Input through the canvas group is blocked only while the callback runs, and is turned
		/// back on as soon as the callback returns.
		/// </summary>
		private void	OnDeleteButtonClicked()
		{
			SetButtonInteractable(false);
			onDelete?.Invoke(this);
			SetButtonInteractable(true);
		}

		private void	OnEditButtonClicked()
		{
			SetButtonInteractable(false);
			onEdit?.Invoke(this);
			SetButtonInteractable(true);
		}

		private void	SetButtonInteractable(bool isInteractable)
		{
			canvasGroup.interactable = isInteractable;
		}
	}
}
