/*
 * Dictionary from item id to how many times it was found, tagged with an ItemType string. OnFound
 * increments counts, and any present key counts as found. Each set is scored by the highest count
 * among its items, looked up by item name, and both set queries order sets by that score, lowest
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.Game;
using Newtonsoft.Json;

namespace AlroVia.RoadTrip.Player
{
    [System.Serializable]
    public class PlayerItemCount: Dictionary<string, int>
    {
        public PlayerItemCount(string itemType)
        {
            ItemType = itemType;
        }
        public PlayerItemCount()
        {
        }

        [JsonProperty("itemType")] 
        public string ItemType { get; set; }

        public IEnumerable<string> GetPreviouslyFound(IEnumerable<string> ids)
        {
            return ids.Where(GetIsPreviouslyFound);
        }

        /// <summary>
        /// return a list of sets that have been least frequently used
        /// </summary>
        public IEnumerable<Set> GetLeastFreqUsedSets(List<Set> sets)
        {
            var setsDict = GetSetsDict(sets);
            
            return setsDict
                .OrderBy(pair => pair.Value)
                .Select(pair => pair.Key);
        }
        public IEnumerable<Set> GetPreviouslyUsed(List<Set> sets)
        {
            var setsDict = GetSetsDict(sets);
            var ordered = setsDict.OrderBy(pair => pair.Value);
            // The sum is over set scores: for scores 0, 2 and 3 the sum is 5, so all three sets
            // are returned; for 0, 3 and 4 it is 7, so only the two nonzero sets are returned.
            if (setsDict.Sum(pair => pair.Value) <= 6)
            {
                return ordered.Select(pair => pair.Key);
            }
            return setsDict
                .Where(pair => pair.Value > 0)
                .OrderBy(pair => pair.Value)
                .ToList()
                .Select(pair => pair.Key);
        }

        private Dictionary<Set, int> GetSetsDict(List<Set> sets)
        {
            var itemsDict = sets
                .SelectMany(set => set.Items)
                .ToDictionary(item => item, item => ContainsKey(item.name) ? this[item.name] : 0);
            // A set with items counted 1, 4 and 0 scores 4; Max throws for a set with no items.
            return sets.ToDictionary(set => set, set => set.Items.Max(item => itemsDict[item]));
        }
        
        public bool GetIsPreviouslyFound(string id)
        {
            return ContainsKey(id);
        }

        public void OnFound(string id)
        {
            if (!ContainsKey(id))
            {
                // New ids start at 0 and are then incremented, so the first find stores 1.
                this[id] = 0;
            }
            this[id]++;
        }

        public void Load(PlayerItemCount playerItemCount)
        {
            // Clearing first drops keys the source lacks; ItemType is not copied.
            Clear();
            foreach (var pair in playerItemCount)
            {
                this[pair.Key] = pair.Value;
            }
        }
    }
}
