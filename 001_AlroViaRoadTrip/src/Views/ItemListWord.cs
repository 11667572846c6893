using System;
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.Game;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Shows one word label per set, with the set's text from the scene's locale file. In the
    /// sequence mode each label also counts down, and a set whose time runs out leaves the list.
    /// </summary>
    public class ItemListWord : ItemList
    {
        [SerializeField]
        private List<ItemLabel> itemLabels = new List<ItemLabel>();

        private GameMode gameMode;
        private SceneLocale sceneLocale;
        private bool canUseAltText;

        public override void Setup(GameMode gameMode, string languageId, string sceneName, bool canUseAltText, float scrambleAmount, float sequenceDuration)
        {
            this.gameMode = gameMode;
            this.canUseAltText = canUseAltText;
            sceneLocale = new SceneLocale(languageId, sceneName);

            // The mode has to be set before any text, because setting Text formats it by mode.
            foreach (var itemLabel in itemLabels)
            {
                itemLabel.GameMode = gameMode;
                itemLabel.SetScrambleAmount(scrambleAmount);
                itemLabel.SequenceDuration = sequenceDuration;
                itemLabel.NextItemEvent += OnNextItem;
                itemLabel.OnTimeOut += OnTimeOut;
            }
        }

        /// <summary>
        /// Reloads the texts, e.g. after the language changed, for every label that holds a set.
        /// </summary>
        public override void RefreshList(string languageId, string sceneName, bool canUseAltText)
        {
            this.canUseAltText = canUseAltText;
            sceneLocale = new SceneLocale(languageId, sceneName);

            foreach (var itemLabel in itemLabels.Where(label => label.Set != null))
            {
                itemLabel.Text = GetText(itemLabel.Set);
            }
        }

        public override void FillItemList(Queue<Set> sets, Func<Set> dequeueSets, Action<Set> activeAction)
        {
            foreach (var itemLabel in itemLabels)
            {
                // Stops filling when the queue runs out, so some labels can remain without a set.
                if (!sets.Any()) return;
                var set = dequeueSets();
                itemLabel.Set = set;
                itemLabel.Text = GetText(set);
                activeAction(set);
            }
        }

        public override void UpdateItemList(Item item, Queue<Set> sets, Func<Set> dequeueSets, Action<Set> activeAction, Action<Item> updateAction)
        {
            // Exactly one label must hold the item's set.
            var matchItem = itemLabels.SingleOrDefault(label => label.Set == item.Set);

            if (matchItem == null) throw new ArgumentNullException();

            // The countdown of the label stops here; OnNextItem starts a new one with the next text.
            if (gameMode.GetIsSequence())
            {
                matchItem.StopSequence();
            }

            // A set that is all clicked or timed out hands its label to the next queued set, or
            // shows completion when the queue is empty. Otherwise the label moves on to the set's
            // next item, whose text carries the new count.
            if (item.Set.IsClicked || item.Set.IsTimedOut)
            {
                if (sets.Any())
                {
                    var set = dequeueSets();
                    matchItem.Set = set;
                    matchItem.ShowNextItem();
                    activeAction(set);
                }
                else
                {
                    matchItem.ShowSetComplete();
                }

                updateAction(item);
            }
            else
            {
                matchItem.ShowNextItem();
            }
        }

        public override void StartSequence()
        {
            if (!gameMode.GetIsSequence()) return;

            foreach (var itemLabel in itemLabels.Where(label => label.Set != null))
            {
                StartSequence(itemLabel);
            }
        }

        public override void StopSequence()
        {
            if (!gameMode.GetIsSequence()) return;

            foreach (var itemLabel in itemLabels)
            {
                itemLabel.StopSequence();
            }
        }

        public override void PauseSequence(bool isPaused)
        {
            foreach (var itemLabel in itemLabels)
            {
                itemLabel.PauseSequence(isPaused);
            }
        }

        private static void StartSequence(ItemLabel itemLabel)
        {
            itemLabel.ShowSequence();
            itemLabel.StartSequence();
        }

        /// <summary>
        /// Runs while the label is out of view: it takes its set's current text, and in the
        /// sequence mode a new countdown.
        /// </summary>
        private void OnNextItem(ItemLabel itemLabel)
        {
            itemLabel.Text = GetText(itemLabel.Set);

            if (gameMode.GetIsSequence())
            {
                StartSequence(itemLabel);
            }
        }

        private void OnTimeOut(ItemLabel itemLabel)
        {
            itemLabel.Set.IsTimedOut = true;
            OnSequenceTimeOut(itemLabel.Set.CurrentItem);
        }

        /// <summary>
        /// The alternative text is used when allowed and the locale has one, e.g. "keys2Alt" before
        /// "keys2".
        /// </summary>
        private string GetText(Set set)
        {
            var textId = canUseAltText && sceneLocale.ContainsKey(set.GetAltText()) ? set.GetAltText() : set.GetTextId();
            return sceneLocale.GetText(textId);
        }
    }
}
