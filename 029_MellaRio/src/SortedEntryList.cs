/*
 * Keeps CellEntry2 objects in an ArrayList in ascending, unique key order so lookups can
 * binary-search. GetOrAddEntry inserts each new key at its sorted position and CopyFrom rebuilds
 * the list in the source's order; FindEntry, GetValueAt and FindIndexInRange rely on that order. A
 * KeyedStore cache is created on first request through Cache.
 */
using System.Collections;

internal class SortedEntryList {
    internal ArrayList entries;
    internal KeyedStore cache;

    internal KeyedStore Cache() {
        if (cache == null)
            cache = new KeyedStore();
        return cache;
    }

    internal SortedEntryList() {
        entries = new ArrayList();
    }

    /// <summary>
    /// Replaces the list with new entries of the same keys, each filled by CellEntry2.CopyFrom,
    /// keeping the source's order; the cache is not copied.
    /// </summary>
    internal void CopyFrom(SortedEntryList source) {
        entries = new ArrayList(source.entries.Count);
        for (int index = 0; index < source.entries.Count; index++) {
            CellEntry2 original = (CellEntry2)source.entries[index];
            CellEntry2 copy = new CellEntry2(original.GetKey());
            entries.Add(copy);
            copy.CopyFrom(original);
        }
    }

    /// <summary>
    /// Returns 0 on an empty list, which a caller cannot tell apart from a real key of 0.
    /// </summary>
    internal int MaxKey() {
        if (entries.Count == 0)
            return 0;
        return ((CellEntry2)entries[entries.Count - 1]).GetKey();
    }

    internal int MinKey() {
        if (entries.Count == 0)
            return 0;
        return ((CellEntry2)entries[0]).GetKey();
    }

    internal bool HasEntries() {
        return entries.Count != 0;
    }

    /// <summary>
    /// Scans in key order and stops once a key passes lastKey; keys 2, 5, 9 with range 6 to 8
    /// return -1 at 9.
    /// </summary>
    internal int FindIndexInRange(int firstKey, int lastKey) {
        for (int index = 0; index < entries.Count; index++) {
            CellEntry2 entry = (CellEntry2)entries[index];
            if (entry.GetKey() > lastKey)
                return -1;
            if (entry.GetKey() >= firstKey)
                return index;
        }
        return -1;
    }

    internal CellEntry2 FindEntry(int key) {
        if (entries.Count == 0)
            return null;

        int low = 0;
        int high = entries.Count - 1;
        // Checking the last entry first answers keys at or beyond the end without a search.
        CellEntry2 entry = (CellEntry2)entries[high];
        if (entry.GetKey() == key)
            return entry;
        if (entry.GetKey() < key)
            return null;

        while (low <= high) {
            int middle = (low + high) / 2;
            entry = (CellEntry2)entries[middle];
            if (entry.GetKey() == key)
                return entry;
            if (entry.GetKey() > key)
                high = middle - 1;
            else
                low = middle + 1;
        }
        return null;
    }

    internal object GetValueAt(int key, int column) {
        CellEntry2 entry = FindEntry(key);
        if (entry != null)
            return entry.GetValue(column);
        return null;
    }

    internal CellEntry2 GetOrAddEntry(int key) {
        if (entries.Count == 0) {
            CellEntry2 first = new CellEntry2(key);
            entries.Add(first);
            return first;
        }

        int low = 0;
        int high = entries.Count - 1;
        int middle = 0;
        CellEntry2 entry = (CellEntry2)entries[high];
        if (entry.GetKey() == key)
            return entry;
        if (entry.GetKey() < key) {
            CellEntry2 appended = new CellEntry2(key);
            entries.Add(appended);
            return appended;
        }

        while (low <= high) {
            middle = (low + high) / 2;
            entry = (CellEntry2)entries[middle];
            if (entry.GetKey() == key)
                return entry;
            if (entry.GetKey() > key)
                high = middle - 1;
            else
                low = middle + 1;
        }

        // After the search, middle is the last probed index: keys 2, 5, 9 and key 6 probe 5, then
        // 9, and since 9 >= 6 the new entry goes in at index 2.
        CellEntry2 inserted = new CellEntry2(key);
        if (entry.GetKey() >= key)
            entries.Insert(middle, inserted);
        else
            entries.Insert(middle + 1, inserted);
        return inserted;
    }

    internal void SetEntryValue(int key, int column, object value) {
        CellEntry2 entry = GetOrAddEntry(key);
        entry.SetValue(column, value);
    }
}
