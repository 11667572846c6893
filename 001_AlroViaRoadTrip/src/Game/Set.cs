/*
 * A named group of items sought in order: Scene fills Items from the names in ItemsById, Index
 * marks the current item, and OnItemFound advances it. IsCompleted and IsClicked are false while
 * Items is null; Count, CurrentItem and the text ids throw until Items is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [Serializable]
    public class Set
    {
        [SerializeField] private string id;
        [SerializeField] private List<string> itemsById;

        public Set(string id, List<string> itemsById)
        {
            this.id = id;
            this.itemsById = itemsById;
        }

        public Set(string id, List<Item> items)
        {
            this.id = id;
            Items = items;
        }

        public bool IsCompleted => Items?.TrueForAll(item => item.IsFound) == true;

        public bool IsClicked => Items?.TrueForAll(item => item.IsClicked) == true;

        public bool IsTimedOut { get; set; }

        public string Id => id;

        public int Count => Items.Count;

        public List<Item> Items { get; set; }

        public int Index { get; set; }

        public List<string> ItemsById => itemsById;

        public Item CurrentItem => Items[Index];

        public void OnItemFound()
        {
            // Stops at the last item, so Index never passes Count - 1.
            if (Index < Count - 1)
            {
                Index++;
            }
        }

        /// <summary>
        /// Text ids count down: with three items, Index 0, 1 and 2 give Id3, Id2 and Id1, while a
        /// single-item set uses the bare Id.
        /// </summary>
        public string GetTextId()
        {
            if (Count <= 1)
            {
                return Id;
            }

            // note the subtraction
            return $"{Id}{Count - Index}";
        }

        public string GetAltText()
        {
            if (Count <= 1)
            {
                return Id + "Alt";
            }

            // note the subtraction
            return $"{Id}{Count - Index}Alt";
        }

        public override string ToString()
        {
            return $"{Id}:{Count} Items";
        }
    }
}
