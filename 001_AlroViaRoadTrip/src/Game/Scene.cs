/*
 * Gathers every Item under this object, inactive ones included, into typed lists and binds them to
 * the serialized sets by matching GameObject names against each set's ItemsById. Items and each
 * set's Items stay null until InitSets runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    public class Scene : MonoBehaviour
    {
        [SerializeField]
        private List<Set> sets = new List<Set>();
        public List<Set> Sets => sets;

        public List<Item> Items { get; set; }
        public List<BonusItem> BonusItems { get; set; }
        public List<HiddenItem> HiddenItems { get; set; }
        public List<SpecialItem> SpecialItems { get; set; }

        public void InitSets()
        {
            Items = GetComponentsInChildren<Item>(true).ToList();
            BonusItems = Items.OfType<BonusItem>().ToList();
            HiddenItems = Items.OfType<HiddenItem>().ToList();
            SpecialItems = Items.OfType<SpecialItem>().ToList();

            foreach (var set in sets)
            {
                // An item named in several sets ends up pointing at the last of them.
                set.Items = Items.FindAll(item => set.ItemsById.Contains(item.name));
                foreach (var item in set.Items)
                {
                    item.Set = set;
                }
            }
        }

        public Item GetItemById(string id)
        {
            // Throws if two items share the name.
            return Items.SingleOrDefault(item => item.name.Equals(id));
        }
    }
}
