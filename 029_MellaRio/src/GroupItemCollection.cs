/*
 * Keeps an ordered list of ChartOptions owned by a sheet context. Add places items that are not
 * enabled ahead of enabled ones. AddNew grows the list on demand so any index can be reached, and
 * CopyItemsFrom builds fresh items bound to this collection from another collection's contents.
 */
using System.Collections;

internal partial class GroupItemCollection : CollectionBase {
    private SheetContext owner;

    internal GroupItemCollection(SheetContext owner) {
        this.owner = owner;
    }

    internal void CopyItemsFrom(GroupItemCollection source) {
        for (int i = 0; i < source.Count; i++) {
            // Each copy is created with this collection as its parent before taking the source
            // item's settings, so the two collections do not share item objects.
            ChartOptions item = new ChartOptions(this);
            item.CopyFrom(source[i]);
            InnerList.Add(item);
        }
    }

    internal SheetContext GetOwner() {
        return owner;
    }

    public ChartOptions this[int index] {
        get { return (ChartOptions)InnerList[index]; }
    }

    internal ChartOptions AddNew(int index) {
        if (index < Count)
            return this[index];
        // Pads with new items through the index: with Count 2 and index 4, items 2, 3 and 4 are
        // created and item 4 is returned.
        for (int i = Count; i <= index; i++) {
            ChartOptions item = new ChartOptions(this);
            InnerList.Add(item);
        }
        return this[index];
    }

    internal int Add(ChartOptions item) {
        if (!item.Enabled()) {
            // A disabled item goes just before the first enabled one; with no enabled item the
            // loop ends and it is appended.
            for (int i = 0; i < InnerList.Count; i++) {
                ChartOptions existing = (ChartOptions)InnerList[i];
                if (existing.Enabled()) {
                    InnerList.Insert(i, item);
                    return Count - 1;
                }
            }
        }
        InnerList.Add(item);
        return Count - 1;
    }

    internal void Insert(int index, ChartOptions item) {
        InnerList.Insert(index, item);
    }

    internal bool HasAnyFlagged {
        get {
            foreach (ChartOptions item in this) {
                if (item.Enabled())
                    return true;
            }
            return false;
        }
    }

    internal ChartOptions FindFirst(bool enabled) {
        foreach (ChartOptions item in this) {
            if (item.Enabled() == enabled)
                return item;
        }
        return null;
    }

    internal void Remove(ChartOptions item) {
        InnerList.Remove(item);
    }

    internal GroupItemCollection CreateEmpty(bool deep) {
        return new GroupItemCollection(owner);
    }
}
