/*
 * Keeps an observable list of alert messages in step with a newly supplied list, changing only
 * what differs, so bound views see individual inserts, removals and replacements. A dictionary
 * keyed by BatchId mirrors the items and is kept current in the overridden insert, remove, set and
 * clear hooks. Every change to the list therefore updates it. Update clears on null or empty input
 * and fills directly when nothing is held. Otherwise it removes stale items, then positions new or
 * moved ones, then replaces changed ones, in that order.
 */
using System.Linq;
using VallaRen.Models;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace VallaRen.Extensions
{
    public class AlertMessageObservableCollection : ObservableCollection<AlertMessage>
    {
        /// <summary>
        /// Mirror of the list keyed by BatchId. Because InsertItem uses Dictionary.Add, two items
        /// with the same BatchId cannot be held at once; a second insert with that id throws.
        /// </summary>
        private Dictionary<int, AlertMessage> members = new Dictionary<int, AlertMessage>();

        public void Update(IList<AlertMessage> entries)
        {
            if (entries == null)
            {
                ClearItems();
                return;
            }
            if (entries.Count == 0)
            {
                ClearItems();
                return;
            }
            // With nothing to compare against, the entries are appended in their given order.
            if (members.Count == 0)
            {
                foreach (var entry in entries)
                {
                    Add(entry);
                }
                return;
            }
            var updateEntries = BuildDictionary(entries);
            // Removal runs first so that AddNewItems compares positions only against items that
            // will stay.
            RemoveMissingItems(updateEntries);

            AddNewItems(entries);
            UpdateChangedItems(entries);
        }

        private void RemoveMissingItems(Dictionary<int, AlertMessage> updateEntries)
        {
            var curItems = members.Values.ToList();
            foreach (var member in curItems)
            {
                if (!updateEntries.ContainsKey(member.BatchId))
                {
                    Remove(member);
                }
            }
        }

        private void AddNewItems(IList<AlertMessage> entries)
        {
            for (var index = 0; index < entries.Count; index++)
            {
                // Where the list is shorter or the item at this index has another BatchId, any
                // existing copy of the entry is taken out and the entry is inserted here. For
                // example, current [A,B] with entries [B,C]: A is removed first, leaving [B].
                // Index 0 matches, and index 1 is past Count, so C is inserted, giving [B,C].
                if (index >= Count || this[index].BatchId != entries[index].BatchId)
                {
                    if (members.ContainsKey(entries[index].BatchId))
                    {
                        var alertMessage = members[entries[index].BatchId];
                        Remove(alertMessage);
                        members.Remove(alertMessage.BatchId);
                    }
                    Insert(index, entries[index]);
                }
            }
            foreach (var entry in entries)
            {
                if (!members.ContainsKey(entry.BatchId))
                {
                    InsertItem(0, entry);
                }
            }
        }

        private void UpdateChangedItems(IList<AlertMessage> entries)
        {
            // Compares item by item with AlertMessage.Equals and swaps in any entry that differs.
            // This relies on the earlier steps having made the list exactly as long as entries.
            for (var index = 0; index < Count; index++)
            {
                if (!this[index].Equals(entries[index]))
                {
                    this[index] = entries[index];
                }
            }
        }

        /// <summary>
        /// A later entry with a repeated BatchId overwrites an earlier one. Callers use only the
        /// key set.
        /// </summary>
        private Dictionary<int, AlertMessage> BuildDictionary(IList<AlertMessage> entries)
        {
            var lookup = new Dictionary<int, AlertMessage>();
            foreach (var entry in entries)
            {
                lookup[entry.BatchId] = entry;
            }
            return lookup;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            members.Clear();
        }

        protected override void RemoveItem(int index)
        {
            var oldItem = this[index];
            base.RemoveItem(index);
            members.Remove(oldItem.BatchId);
        }

        protected override void InsertItem(int index, AlertMessage item)
        {
            base.InsertItem(index, item);
            members.Add(item.BatchId, item);
        }

        protected override void SetItem(int index, AlertMessage item)
        {
            // The replaced item's key is dropped before the new one is added, so swapping in an
            // updated copy with the same BatchId does not make Dictionary.Add throw.
            AlertMessage oldItem = index < Count ? this[index] : null;
            base.SetItem(index, item);
            if (oldItem != null)
            {
                members.Remove(oldItem.BatchId);
            }
            if (item != null)
            {
                members.Add(item.BatchId, item);
            }
        }
    }
}
