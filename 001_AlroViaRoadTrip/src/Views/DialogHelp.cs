using System;
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.UI;
using DG.Tweening;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Help screen: a row of menu buttons kept centred on the current one, and the help panel of
    /// that menu below it. Panels fade in and out one at a time.
    /// </summary>
    public class DialogHelp : Dialog
    {
        [SerializeField] private UIButtonContainer homeButtonContainer;
        [SerializeField] private UIButtonContainer backButtonContainer;
        [SerializeField] private UIButtonContainer prevButtonContainer;
        [SerializeField] private UIButtonContainer nextButtonContainer;
        [SerializeField] private RectTransform menusContainer;
        [SerializeField] private RectTransform panelContainer;
        /// <summary>
        /// Shown for a menu that has no panel of its own.
        /// </summary>
        [SerializeField] private HelpPanel blankPanel;
        [SerializeField] private int spacing;
        [SerializeField, Range(0, 1)] private float panelDuration;
        [SerializeField, Range(0, 1)] private float gotoDuration;

        /// <summary>
        /// The x of each menu button's centre inside the row, in button order.
        /// </summary>
        private readonly List<float> positions = new List<float>();
        private HelpPanel currentPanel;

        public UIButton HomeButton => homeButtonContainer.Button;
        public UIButton BackButton => backButtonContainer.Button;
        public UIButton PrevButton => prevButtonContainer.Button;
        public UIButton NextButton => nextButtonContainer.Button;
        public RectTransform MenusContainer => menusContainer;

        /// <summary>
        /// Lays the buttons out left to right in one row, spacing apart, and centres the row on the
        /// button at index. E.g. widths 100 and 200 with spacing 20 put the centres at -110 and 50.
        /// </summary>
        public void AdjustLayout(List<HelpMenuButton> menuButtons, int index)
        {
            positions.Clear();
            var width = menuButtons.Sum(button => button.RectTransform.sizeDelta.x) + (menuButtons.Count - 1) * spacing;
            var x = -(width * 0.5f);
            foreach (var menuButton in menuButtons)
            {
                var rectTransform = menuButton.RectTransform;
                var halfWidth = rectTransform.sizeDelta.x * 0.5f;
                rectTransform.anchoredPosition = new Vector2(x + halfWidth, rectTransform.anchoredPosition.y);
                positions.Add(x + halfWidth);
                x += rectTransform.sizeDelta.x + spacing;
            }

            menusContainer.anchoredPosition = new Vector2(-positions[index], menusContainer.anchoredPosition.y);
        }

        /// <summary>
        /// Slides the row so the button at index comes to the centre.
        /// </summary>
        public void Goto(int index)
        {
            var position = menusContainer.anchoredPosition3D;
            menusContainer.DOAnchorPos3D(new Vector3(-positions[index], position.y, position.z), gotoDuration);
        }

        /// <summary>
        /// Home is offered at the root of a menu opened on its own, Back everywhere else.
        /// </summary>
        public void SetHomeOrBackButton(bool isHome)
        {
            homeButtonContainer.SetActive(isHome);
            backButtonContainer.SetActive(!isHome);
        }

        public void ShowPanel(HelpMenu helpMenu)
        {
            ShowPanel(helpMenu.Panel);
        }

        public void ShowBlankPanel()
        {
            ShowPanel(blankPanel);
        }

        /// <summary>
        /// Fades the current panel out and destroys it, then calls onComplete.
        /// </summary>
        public void RemovePanel(Action onComplete)
        {
            var panel = currentPanel;
            currentPanel = null;
            panel.FadeOut(panelDuration, () =>
            {
                Destroy(panel.gameObject);
                onComplete?.Invoke();
            });
        }

        private void ShowPanel(HelpPanel panelPrefab)
        {
            currentPanel = Instantiate(panelPrefab, panelContainer);
            currentPanel.FadeIn(panelDuration, null);
        }
    }
}
