/*
 * Gathers ushort-keyed operand entries into segments ordered by an int segment key, keeps each key
 * in at most one segment, and hands the result out as one sorted array. AddEntry, AddItem,
 * ImportSegment and SetSegment all find or create a segment and pass each value to SetEntry.
 * SetEntry resolves duplicates, either releasing or summing the old value. CopyAll then flattens
 * the segments, combines their flag sets and resets the table. Segment objects survive Reset so
 * later rounds reuse them, and Host receives the AddRef and Release calls for counted values.
 */
using System;

internal struct SortedSegmentTable {
    internal NodeTable Host;
    /// <summary>
    /// Has a bit set for every key inserted into items since the last Reset. RemoveEntry leaves the
    /// bit set because SetEntry re-inserts that key into another segment right afterwards.
    /// </summary>
    internal FlagSet Summary;
    private SortedSegmentTable.Segment[] segments;
    private int segmentCount;
    /// <summary>
    /// Position of the segment FindOrCreateSegment last returned, a fast path for repeated writes
    /// to one segment key; -1 means no segment exists.
    /// </summary>
    private int lastSegment;
    /// <summary>
    /// Count of entries held in items across all segments; keys stored as flags in a segment's
    /// index are not counted.
    /// </summary>
    private int itemCount;

    internal SortedSegmentTable(NodeTable host) {
        this.Host = host;
        this.Summary = new FlagSet();
        this.segments = null;
        this.segmentCount = 0;
        this.lastSegment = -1;
        this.itemCount = 0;
    }

    internal void Reset() {
        this.Summary.Reset();
        this.segmentCount = 0;
        this.lastSegment = -1;
        this.itemCount = 0;
    }

    private void EnsureSegment(int index, int key) {
        if (this.segments == null) {
            // Starts with room for 4 segments and doubles each time the next index reaches the
            // end: 4, 8, 16.
            this.segments = new SortedSegmentTable.Segment[4];
        }
        else if (index == this.segments.Length) {
            SortedSegmentTable.Segment[] grown = new SortedSegmentTable.Segment[this.segments.Length * 2];
            Array.Copy(this.segments, 0, grown, 0, this.segments.Length);
            this.segments = grown;
        }
        // After Reset, an earlier Segment object may still sit here. It is reused along with its
        // items array instead of allocating a new one.
        if (this.segments[index] != null) {
            this.segments[index].ResetWithKey(key);
        }
        else {
            this.segments[index] = new SortedSegmentTable.Segment(key);
        }
    }

    private int FindOrCreateSegment(int key) {
        int position = this.lastSegment;
        if (position == -1) {
            position = this.segmentCount++;
            this.EnsureSegment(position, key);
            this.lastSegment = position;
            return position;
        }
        if (this.segments[position].key == key) {
            this.lastSegment = position;
            return position;
        }
        // Segments are sorted by ascending key, so scanning back stops at the last key below the
        // target and position+1 is the first key equal or larger. Example: keys [0, 5, 9] with
        // target 7 stop at index 1. Position becomes 2, and since 9 is not 7, a new segment goes
        // in at 2.
        position = this.segmentCount - 1;
        while (position >= 0 && this.segments[position].key >= key) {
            position--;
        }
        position++;
        if (position < this.segmentCount && this.segments[position].key == key) {
            this.lastSegment = position;
            return position;
        }
        // The new Segment is prepared past the end, then moved into place while later segments
        // shift up one, keeping the order sorted.
        this.EnsureSegment(this.segmentCount, key);
        if (position < this.segmentCount) {
            SortedSegmentTable.Segment created = this.segments[this.segmentCount];
            for (int i = this.segmentCount - 1; i >= position; i--) {
                this.segments[i + 1] = this.segments[i];
            }
            this.segments[position] = created;
        }
        this.segmentCount++;
        this.lastSegment = position;
        return position;
    }

    private void InsertEntry(int segment, ushort key, Operand value) {
        // Insertion step: items with a larger key move up one place until the gap sits where key
        // belongs. The items array keeps the 50 slots it was created with.
        int position = this.segments[segment].count - 1;
        while (position >= 0 && this.segments[segment].items[position].GetKey() > key) {
            this.segments[segment].items[position + 1] = this.segments[segment].items[position];
            position--;
        }
        // Segment is a class, so changing count through this local updates the stored segment.
        SortedSegmentTable.Segment target = this.segments[segment];
        target.count++;
        this.segments[segment].items[position + 1].Set(key, value);
        this.segments[segment].summary.SetBit(key);
        this.Summary.SetBit(key);
        this.itemCount++;
    }

    private void RemoveEntry(int segment, int item) {
        this.segments[segment].summary.ClearBit(this.segments[segment].items[item].GetKey());
        Operand value = this.segments[segment].items[item].GetValue();
        // Counted values are released when they leave the table.
        if (value.ncs()) {
            this.Host.Release(this.segments[segment].items[item].GetValue());
        }
        SortedSegmentTable.Segment target = this.segments[segment];
        target.count--;
        for (int i = item; i < this.segments[segment].count; i++) {
            this.segments[segment].items[i] = this.segments[segment].items[i + 1];
        }
        this.itemCount--;
    }

    private bool TryFind(ushort key, out int segment, out int item) {
        for (segment = 0; segment < this.segmentCount; segment++) {
            // Segments for which summary.IsNotSet(key) returns false are skipped without scanning
            // their items.
            if (!this.segments[segment].summary.IsNotSet(key)) {
                continue;
            }
            int start = 0;
            int count = this.segments[segment].count;
            ValueEntry[] items = this.segments[segment].items;
            // version points just past the last hit and is tried first, so ascending lookups cost
            // one comparison each. Example: with keys [17, 20, 25] and version 1, looking up 20
            // hits items[1] and sets version to 2, then 25 hits items[2] directly.
            item = this.segments[segment].version;
            if (item < count) {
                if (items[item].GetKey() == key) {
                    this.segments[segment].version++;
                    return true;
                }
                if (items[item].GetKey() < key) {
                    start = item + 1;
                }
            }
            for (item = start; item < count; item++) {
                if (items[item].GetKey() == key) {
                    this.segments[segment].version = item + 1;
                    return true;
                }
                // Items are sorted by key, so a larger key ends the search in this segment.
                if (items[item].GetKey() > key) {
                    break;
                }
            }
        }
        item = -1;
        return false;
    }

    private void SetEntry(int segment, ushort key, Operand value) {
        // Keys accepted by SlotFlags.IsValidIndex are kept as a boolean state in the segment's
        // index, never as items.
        if (SlotFlags.IsValidIndex(key)) {
            this.segments[segment].index.SetState(key, value.ToBoolean());
            return;
        }
        int foundSegment;
        int foundItem;
        if (this.Summary.IsNotSet(key) && this.TryFind(key, out foundSegment, out foundItem)) {
            // An entry already in an earlier, lower-keyed segment takes precedence, so the
            // incoming value is dropped.
            if (foundSegment < segment) {
                return;
            }
            if (foundSegment == segment) {
                Operand current = this.segments[segment].items[foundItem].GetValue();
                if (current.ncs()) {
                    this.Host.Release(current);
                }
                else if (current.IsRelative() && value.IsRelative()) {
                    value = new Operand(16, current.AsSigned() + value.AsSigned());
                }
                this.segments[segment].items[foundItem].SetValue(value);
                return;
            }
            // Found in a later segment, the entry is removed there so the key lives only in this
            // lower-keyed one.
            this.RemoveEntry(foundSegment, foundItem);
        }
        this.InsertEntry(segment, key, value);
    }

    internal void AddEntry(int segmentKey, ushort key, Operand value) {
        int position = this.FindOrCreateSegment(segmentKey);
        this.SetEntry(position, key, value);
    }

    internal void AddItem(int segmentKey, ValueEntry entry) {
        int position = this.FindOrCreateSegment(segmentKey);
        this.SetEntry(position, entry.GetKey(), entry.GetValue());
    }

    internal void ImportSegment(int segmentKey, int nodeIndex) {
        int position = this.FindOrCreateSegment(segmentKey);
        SlotRef slot = this.Host.GetSlot(nodeIndex);
        // The slot's Info flags are merged into the segment's index before its children are
        // applied.
        this.segments[position].index.MergeFrom(slot.Info());
        ValueEntry[] children = slot.Children();
        if (children == null) {
            return;
        }
        for (int i = 0; i < children.Length; i++) {
            ValueEntry entry = children[i];
            Operand value = entry.GetValue();
            // counted values get AddRef before being stored, balancing the Release on
            // removal or overwrite.
            if (value.ncs()) {
                this.Host.AddRef(entry.GetValue());
            }
            this.SetEntry(position, entry.GetKey(), entry.GetValue());
        }
    }

    internal void SetSegment(int segmentKey, SlotFlags flags, ValueEntry[] entries) {
        int position = this.FindOrCreateSegment(segmentKey);
        this.segments[position].index.MergeFrom(flags);
        if (entries == null) {
            return;
        }
        for (int i = 0; i < entries.Length; i++) {
            ValueEntry entry = entries[i];
            Operand value = entry.GetValue();
            if (value.ncs()) {
                this.Host.AddRef(entry.GetValue());
            }
            this.SetEntry(position, entry.GetKey(), entry.GetValue());
        }
    }

    internal void CopyAll(out ValueEntry[] entries, out SlotFlags flags, out FlagSet summary) {
        flags = default(SlotFlags);
        summary = this.Summary;
        for (int i = 0; i < this.segmentCount; i++) {
            flags.MergeFrom(this.segments[i].index);
        }
        // No entries yields null rather than an empty array.
        if (this.itemCount == 0) {
            entries = null;
        }
        else {
            entries = new ValueEntry[this.itemCount];
            if (this.segmentCount == 1) {
                // A single segment is already sorted, so its first itemCount items are copied as
                // they are.
                Array.Copy(this.segments[0].items, 0, entries, 0, this.itemCount);
            }
            else if (this.segmentCount == 2) {
                ValueEntry[] first = this.segments[0].items;
                ValueEntry[] second = this.segments[1].items;
                int firstIndex = 0;
                int secondIndex = 0;
                int firstCount = this.segments[0].count;
                int secondCount = this.segments[1].count;
                int position = 0;
                while (firstIndex < firstCount) {
                    // Two-way merge by key. SetEntry keeps keys unique across segments, so the <=
                    // only decides which side is read first.
                    if (secondIndex == secondCount || first[firstIndex].GetKey() <= second[secondIndex].GetKey()) {
                        entries[position++] = first[firstIndex++];
                    }
                    else {
                        entries[position++] = second[secondIndex++];
                    }
                }
                while (secondIndex < secondCount) {
                    entries[position++] = second[secondIndex++];
                }
            }
            else {
                // With three or more segments, keys are probed in ascending order. key is
                // incremented before use, so the probes run from 17 through 51, and the version
                // cursors make each TryFind hit quickly.
                ushort key = 16;
                int position = 0;
                while (key < 51) {
                    key++;
                    int foundSegment;
                    int foundItem;
                    if (this.Summary.IsNotSet(key) && this.TryFind(key, out foundSegment, out foundItem)) {
                        entries[position++] = this.segments[foundSegment].items[foundItem];
                    }
                }
            }
        }
        // Empties the table after copying but keeps the segment objects for reuse.
        this.Reset();
    }

    private class Segment {
        internal int count;

        internal SlotFlags index;

        internal int version;

        internal int key;

        internal ValueEntry[] items;

        internal FlagSet summary;

        internal Segment(int key) {
            this.key = key;
            this.items = new ValueEntry[50];
        }

        /// <summary>
        /// Items are not cleared; setting count to 0 hides them.
        /// </summary>
        internal void ResetWithKey(int key) {
            this.key = key;
            this.index.Reset();
            this.summary.Reset();
            this.count = 0;
            this.version = 0;
        }
    }
}
