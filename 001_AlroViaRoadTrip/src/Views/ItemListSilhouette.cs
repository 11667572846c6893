/*
 * Item list that shows one silhouette per slot, each tied to a set, and ignores the text-related
 * setup because silhouettes have no labels. Filling takes sets in slot order, and updating finds
 * the slot holding the found item's set to advance or complete it. The first item of each set is
 * the one displayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.Game;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    public class ItemListSilhouette : ItemList
    {
        [SerializeField]
        private List<ItemSilhouette> itemSilhouettes = new List<ItemSilhouette>();

        /// <summary>
        /// Language, scene name, scramble amount and sequence duration do not apply to silhouettes,
        /// so Setup and RefreshList do nothing.
        /// </summary>
        public override void Setup(GameMode gameMode, string languageId, string sceneName, bool canUseAltText, float scrambleAmount, float sequenceDuration)
        {
        }

        public override void RefreshList(string languageId, string sceneName, bool canUseAltText)
        {
        }
        
        public override void FillItemList(Queue<Set> sets, Func<Set> dequeueSets, Action<Set> activeAction)
        {
            foreach (var itemSilhouette in itemSilhouettes)
            {
                // Filling stops as soon as sets is empty, leaving any later slots without a set.
                if (!sets.Any()) return;
                var set = dequeueSets();
                itemSilhouette.Setup(set.Items[0], true);
                itemSilhouette.Set = set;
                activeAction(set);
            }
        }

        public override void UpdateItemList(Item item, Queue<Set> sets, Func<Set> dequeueSets, Action<Set> activeAction, Action<Item> updateAction)
        {
            // Exactly one slot must hold the item's set; none throws, and more than one makes
            // SingleOrDefault throw. Slots left without a set match nothing.
            var matchItem = itemSilhouettes.SingleOrDefault(silhouette => item.Set.Equals(silhouette.Set));

            if (matchItem == null) throw new ArgumentNullException();

            // Nothing happens, not even updateAction, unless the item's set is marked clicked.
            // Otherwise the slot takes the next queued set, or shows completion once the queue is
            // empty.
            if (item.Set.IsClicked)
            {
                if (sets.Any())
                {
                    var set = dequeueSets();
                    matchItem.Set = set;
                    matchItem.ShowNextItem(set.Items[0]);
                    activeAction(set);
                }
                else
                {
                    matchItem.ShowSetComplete();
                }

                updateAction(item);
            }
        }
    }
}
