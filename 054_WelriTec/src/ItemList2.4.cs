/*
 * Keeps PropertyEntry items in insertion order in an untyped ArrayList. The indexer casts them
 * back on read, and the queries scan linearly, either counting entries whose hvq() returns true or
 * returning the first entry that matches by hvn or hvo.
 */
using System.Collections;

internal class ItemList2 {
    private readonly ArrayList items = new ArrayList();

    public PropertyEntry this[int index] {
        get {
            // Add and the setter accept only PropertyEntry, so this cast holds. An index outside
            // 0..Count-1 throws from the ArrayList.
            return (PropertyEntry)items[index];
        }
        set {
            items[index] = value;
        }
    }

    public int Count {
        get {
            return items.Count;
        }
    }

    /// <summary>
    /// Stops at the first entry where hvq() returns true, and gives false for an empty list.
    /// </summary>
    public bool HasFlaggedItem {
        get {
            for (int i = 0; i < items.Count; i++) {
                if (this[i].hvq()) {
                    return true;
                }
            }
            return false;
        }
    }

    public int FlaggedCount {
        get {
            int count = 0;
            for (int i = 0; i < items.Count; i++) {
                if (!this[i].hvq()) {
                    continue;
                }
                count++;
            }
            return count;
        }
    }

    public void Add(PropertyEntry entry) {
        items.Add(entry);
    }

    /// <summary>
    /// Returns the earliest entry whose hvn equals id, or null when none match, so later duplicates
    /// are never reached.
    /// </summary>
    public PropertyEntry FindById(int id) {
        for (int i = 0; i < items.Count; i++) {
            if (this[i].hvn == id) {
                return this[i];
            }
        }
        return null;
    }

    public PropertyEntry FindByName(string name) {
        foreach (PropertyEntry item in items) {
            // String == compares by value, ordinally. A null name matches only an entry whose hvo
            // is null.
            if (item.hvo == name) {
                return item;
            }
        }
        return null;
    }
}
