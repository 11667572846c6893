/*
 * Drives a nested help browser: each HelpMenu's sub-menus become a row of buttons, and the
 * selected button's panel is shown beside them. ShowAll (for the root) and Show (for a given menu)
 * both lead to CreateMenus, which builds the buttons, sets the navigation buttons and calls
 * ShowMenus to select currentMenuIndex and animate the row in. Opening a sub-menu pushes the
 * clicked index and the listed menu onto menuHierarchy, and Back pops that entry. A rebuild goes
 * through ShowMenus(HelpMenu), which animates the row out, destroys it and then recreates it.
 * Interaction is switched off during these transitions and switched back on when the animate-in
 * sequence completes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers {
	/// <summary>
	///     Controller for the help screen
	/// </summary>
	[CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogHelp", fileName = "Assets/Resources/Dialogs/dialog_help")]
	public class DialogHelp : DialogBase<DialogHelp, Views.DialogHelp> {
		private static readonly ILogger log = Debug.unityLogger;

		/// <summary>
		/// Buttons for the menu currently listed, in SubMenus order; currentMenuIndex is a position
		/// in this list.
		/// </summary>
		private readonly List<HelpMenuButton> menuButtons = new List<HelpMenuButton>();
		/// <summary>
		/// Each entry holds the index of the clicked sub-menu button and the menu whose row held
		/// it, so Back can rebuild that row with the same button selected; e.g. clicking the second
		/// of root's three buttons pushes (1, root).
		/// </summary>
		private readonly Stack<Tuple<int, HelpMenu>> menuHierarchy = new Stack<Tuple<int, HelpMenu>>();
		private int currentMenuIndex;

		[Inject]
		private DiContainer container;

		[SerializeField]
		private HelpMenu helpMenu;

		[SerializeField]
		private HelpMenuButton helpMenuButtonPrefab;

		protected override void Setup() {
			// Listeners are cleared before each add so that repeated Setup calls don't stack
			// handlers.
			dialogView.HomeButton.onClick.RemoveAllListeners();
			dialogView.HomeButton.onClick.AddListener(OnHomeButtonClicked);

			dialogView.BackButton.onClick.RemoveAllListeners();
			dialogView.BackButton.onClick.AddListener(OnBackButtonClicked);

			dialogView.PrevButton.onClick.RemoveAllListeners();
			dialogView.PrevButton.onClick.AddListener(OnPrevButtonClicked);

			dialogView.NextButton.onClick.RemoveAllListeners();
			dialogView.NextButton.onClick.AddListener(OnNextButtonClicked);
		}

		public void ShowAll() {
			currentMenuIndex = 0;
			CreateMenus(helpMenu);
		}

		public void Show(HelpMenu menu, HelpMenu subMenu) {
			// A given subMenu preselects its own position in menu.SubMenus; without one, the first
			// button is selected.
			currentMenuIndex = subMenu != null ? menu.SubMenus.IndexOf(subMenu) : 0;
			CreateMenus(menu);
		}

		public void UpdateOpenedCount(String helpId) {
			// Reads the stored count for helpId and writes it back one higher.
			playerProgress.SetHelpOpenedCount(helpId, playerProgress.GetHelpOpenedCount(helpId) + 1);
		}

		private void CreateMenus(HelpMenu menu) {
			log.Log($"create menus {menu.name}");
			// Only the list is cleared here; the old button objects are destroyed by RemoveMenus
			// before a rebuild.
			menuButtons.Clear();
			foreach (var subMenu in menu.SubMenus) {
				log.Log($"create menu {subMenu.TextId}");
				// The button is created through the Zenject container, so it receives its
				// injections.
				var help = container.InstantiatePrefabForComponent<HelpMenuButton>(
					helpMenuButtonPrefab, dialogView.MenusContainer);
				if (help != null) {
					help.SetHasDropDown(subMenu.SubMenus.Count > 0);
					help.HelpMenu = subMenu;
					help.Label.text = LocalizationManager.GetTranslation("HELP_MENU_" + subMenu.TextId);
					help.name = subMenu.TextId;
					help.AdjustSize();

					help.Button.onClick.RemoveAllListeners();
					// The lambda captures this button and the menu listing it; that menu is what
					// gets pushed onto menuHierarchy if the button opens a sub-menu.
					help.Button.onClick.AddListener(() => OnMenuButtonClicked(help, menu));
					menuButtons.Add(help);
				}
			}

			dialogView.AdjustLayout(menuButtons, currentMenuIndex);

			dialogView.BackButton.interactable = menuHierarchy.Count > 0;
			// With no history but a non-root menu (opened via Show), Home is offered instead of
			// Back, since there is nothing to pop.
			var isHome = menuHierarchy.Count == 0 && menu != helpMenu;
			dialogView.SetHomeOrBackButton(isHome);

			UnselectAll();
			ShowMenus();
		}

		private void ShowMenus() {
			// Indexes menuButtons directly, so callers set currentMenuIndex to a position in the
			// list before this runs.
			var helpMenuButton = menuButtons[currentMenuIndex];
			helpMenuButton.SetIsSelected(true);
			if (helpMenuButton.HelpMenu.Panel != null) {
				dialogView.ShowPanel(helpMenuButton.HelpMenu);
			}
			else {
				dialogView.ShowBlankPanel();
			}

			var sequence = DOTween.Sequence();
			// Every button is inserted at time 0, so they all animate in together.
			foreach (var menu in menuButtons) {
				sequence.Insert(0, menu.AnimIn());
			}

			sequence.OnComplete(() => { dialogView.IsInteractable = true; });

			UpdateButtons();
		}

		private void OnHomeButtonClicked() {
			log.Log($"currentMenuIndex {currentMenuIndex} menuButtons {menuButtons.Count}");
			sfxPlayer.Play("click");
			currentMenuIndex = 0;
			dialogView.IsInteractable = false;
			// Home returns to the root menu with its first button selected once the current panel
			// has been removed.
			dialogView.RemovePanel(() => {
				ShowMenus(helpMenu);
			});
		}

		private void OnBackButtonClicked() {
			log.Log($"currentMenuIndex {currentMenuIndex} menuButtons {menuButtons.Count}");
			sfxPlayer.Play("click");
			dialogView.IsInteractable = false;
			(int index, HelpMenu menu) = menuHierarchy.Pop();
			currentMenuIndex = index;
			dialogView.RemovePanel(() => {
				ShowMenus(menu);
			});
		}

		private void OnMenuButtonClicked(HelpMenuButton menuButton, HelpMenu parent) {
			log.Log($"currentMenuIndex {currentMenuIndex} menuButtons {menuButtons.Count} menuButton {menuButton.name}");
			var menu = menuButton.HelpMenu;

			if (menu.SubMenus.Count == 0) {
				// Clicking the leaf that is already selected does nothing.
				if (menuButton.IsSelected) {
					return;
				}

				sfxPlayer.Play("click");
				UnselectAll();
				// A leaf swaps the panel and moves the selection in place, without rebuilding the
				// row.
				dialogView.RemovePanel(() => { dialogView.ShowPanel(menu); });

				currentMenuIndex = menuButtons.IndexOf(menuButton);

				menuButton.SetIsSelected(true);
				UpdateButtons();
				return;
			}

			sfxPlayer.Play("click");
			UnselectAll();
			// The clicked index is recorded before currentMenuIndex is reset to 0 for the child
			// row.
			currentMenuIndex = menuButtons.IndexOf(menuButton);
			menuHierarchy.Push(new Tuple<int, HelpMenu>(currentMenuIndex, parent));
			dialogView.IsInteractable = false;
			currentMenuIndex = 0;
			dialogView.RemovePanel(() => {
				ShowMenus(menu);
			});
		}

		/// <summary>
		/// Shared by Prev and Next: it selects the button and replaces the panel, falling back to a
		/// blank panel when the menu has none.
		/// </summary>
		private void OnMenuSelected(HelpMenuButton menuButton) {
			UnselectAll();
			menuButton.SetIsSelected(true);
			var menu = menuButton.HelpMenu;
			if (menu.Panel != null) {
				dialogView.RemovePanel(() => { dialogView.ShowPanel(menu); });
				return;
			}

			dialogView.RemovePanel(() => { dialogView.ShowBlankPanel(); });
		}

		private void UnselectAll() {
			foreach (var menu in menuButtons) {
				menu.SetIsSelected(false);
			}
		}

		private void ShowMenus(HelpMenu menu) {
			// The old buttons stay alive until their out animation ends; only then are they
			// destroyed and the row for menu built.
			CloseMenus(() => {
				RemoveMenus();
				CreateMenus(menu);
			});
		}

		private void RemoveMenus() {
			foreach (var menu in menuButtons) {
				Destroy(menu.gameObject);
			}
		}

		private void CloseMenus(Action onComplete) {
			var sequence = DOTween.Sequence();
			foreach (var menu in menuButtons) {
				sequence.Insert(0, menu.AnimOut());
			}

			sequence.OnComplete(() => { onComplete?.Invoke(); });
		}

		private void UpdateButtons() {
			// E.g. with 3 buttons, Prev is enabled for indices 1–2 and Next for indices 0–1.
			dialogView.PrevButton.interactable = currentMenuIndex > 0;
			dialogView.NextButton.interactable = currentMenuIndex < menuButtons.Count - 1;
		}

		private void OnNextButtonClicked() {
			log.Log($"currentMenuIndex {currentMenuIndex} menuButtons {menuButtons.Count}");
			sfxPlayer.Play("click");
			if (currentMenuIndex < menuButtons.Count - 1) {
				// The guard matches the NextButton state set by UpdateButtons; the view moves
				// first, then the button is selected.
				dialogView.Goto(++currentMenuIndex);
				UpdateButtons();
				OnMenuSelected(menuButtons[currentMenuIndex]);
			}
		}

		private void OnPrevButtonClicked() {
			log.Log($"currentMenuIndex {currentMenuIndex} menuButtons {menuButtons.Count}");
			sfxPlayer.Play("click");
			if (currentMenuIndex > 0) {
				dialogView.Goto(--currentMenuIndex);
				UpdateButtons();
				OnMenuSelected(menuButtons[currentMenuIndex]);
			}
		}
	}
}
