using System.Linq;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.Views;
using TMPro;
using UnityEngine;
using Xunit;

namespace AlroVia.Tests.Dialogs
{
    /// <summary>J6: the help dialog's menu tree, browsed with its buttons, and help opened at a mode's menu.</summary>
    public class HelpDialogTests : DialogTest
    {
        private readonly HelpMenu modes;
        private readonly RoadTrip.Controllers.DialogHelp help;

        public HelpDialogTests()
        {
            // MODES has no panel of its own, so selecting it shows the blank panel; SCENE and WORD
            // each have one.
            modes = Menu("MODES", null, Menu("SCENE", Panel("ScenePanel")), Menu("WORD", Panel("WordPanel")));
            var root = Menu("MAIN", null, Menu("HOWTO", Panel("HowToPanel")), modes);
            help = Dialog<RoadTrip.Controllers.DialogHelp>(HelpView(), "helpMenu", root, "helpMenuButtonPrefab", MenuButton());
            Install(help);
        }

        [Fact]
        public void HelpStepsThroughItsMenusAndBack()
        {
            help.Load();
            help.ShowAll();
            help.Open();
            Settle();
            var view = Shown<RoadTrip.Views.DialogHelp>();
            // The dialog opens at the root. It lists MAIN's sub-menus in order, selects the first
            // and shows its panel, and Prev is disabled on the first item.
            Assert.Equal(new[] { "HOWTO", "MODES" }, Menus(view));
            Assert.Equal("HowToPanel(Clone)", PanelShown(view));
            Assert.False(view.PrevButton.interactable);

            // Next only moves the selection, and at the last item it disables itself.
            Click(view.NextButton);
            Assert.True(Named<HelpMenuButton>(view, "MODES").IsSelected);
            Assert.False(Named<HelpMenuButton>(view, "HOWTO").IsSelected);
            Assert.Equal("Blank(Clone)", PanelShown(view));
            Assert.False(view.NextButton.interactable);

            // Clicking the selected MODES button descends into it and shows its first sub-menu's
            // panel, and Back becomes usable.
            Click(Named<HelpMenuButton>(view, "MODES").Button);
            Assert.Equal(new[] { "SCENE", "WORD" }, Menus(view));
            Assert.Equal("ScenePanel(Clone)", PanelShown(view));
            Assert.True(view.BackButton.interactable);

            // Back returns to the root with MODES still selected, and at the root Back is disabled
            // again.
            Click(view.BackButton);
            Assert.Equal(new[] { "HOWTO", "MODES" }, Menus(view));
            Assert.True(Named<HelpMenuButton>(view, "MODES").IsSelected);
            Assert.False(view.BackButton.interactable);
        }

        [Fact]
        public void HelpForAModeOpensAtItsMenuWithHome()
        {
            help.Load();
            // Opening straight at WORD inside MODES shows Home rather than Back.
            help.Show(modes, modes.SubMenus[1]);
            help.Open();
            Settle();

            var view = Shown<RoadTrip.Views.DialogHelp>();
            Assert.Equal(new[] { "SCENE", "WORD" }, Menus(view));
            Assert.True(Named<HelpMenuButton>(view, "WORD").IsSelected);
            Assert.Equal("WordPanel(Clone)", PanelShown(view));
            Assert.True(view.HomeButton.gameObject.activeInHierarchy);
            Assert.False(view.BackButton.gameObject.activeInHierarchy);

            // Home leads back to the root menus.
            Click(view.HomeButton);
            Assert.Equal(new[] { "HOWTO", "MODES" }, Menus(view));
        }

        /// <summary>
        /// Gives the names of the menu buttons in child order; the assertions expect them to equal
        /// the text ids.
        /// </summary>
        private static string[] Menus(RoadTrip.Views.DialogHelp view) =>
            view.MenusContainer.GetComponentsInChildren<HelpMenuButton>().Select(button => button.name).ToArray();

        /// <summary>
        /// Single fails unless exactly one panel is present, so a previous panel left in place also
        /// fails the test. Instantiated prefabs carry Unity's "(Clone)" suffix.
        /// </summary>
        private static string PanelShown(RoadTrip.Views.DialogHelp view) => view.GetComponentsInChildren<HelpPanel>().Single().name;

        private static HelpMenu Menu(string textId, HelpPanel panel, params HelpMenu[] subMenus)
        {
            var menu = ScriptableObject.CreateInstance<HelpMenu>();
            menu.name = "help_menu_" + textId;
            return Set(menu, "textId", textId, "panel", panel, "subMenus", subMenus.ToList());
        }

        private HelpPanel Panel(string name)
        {
            var panel = Prefab<HelpPanel>(name);
            return Set(panel, "canvasGroup", panel.gameObject.AddComponent<CanvasGroup>());
        }

        private HelpMenuButton MenuButton()
        {
            var button = Prefab<HelpMenuButton>("HelpMenuButton");
            var container = ButtonIn(button, "Button");
            return Set(button, "label", Child<TextMeshProUGUI>(button, "Label"), "shadow", Child<RectTransform>(button, "Shadow"),
                "button", container.RectTransform, "uiButtonContainer", container,
                "dropDown", Child<RectTransform>(button, "DropDown").gameObject, "minWidth", 120, "margin", 10f,
                "durationIn", 0.1f, "durationOut", 0.1f);
        }

        private RoadTrip.Views.DialogHelp HelpView()
        {
            var view = View<RoadTrip.Views.DialogHelp>("DialogHelp");
            return Set(view, "homeButtonContainer", ButtonIn(view, "Home"), "backButtonContainer", ButtonIn(view, "Back"),
                "prevButtonContainer", ButtonIn(view, "Prev"), "nextButtonContainer", ButtonIn(view, "Next"),
                "menusContainer", Child<RectTransform>(view, "Menus"), "panelContainer", Child<RectTransform>(view, "Panels"),
                "blankPanel", Panel("Blank"), "spacing", 20, "panelDuration", 0.1f, "gotoDuration", 0.1f);
        }
    }
}
