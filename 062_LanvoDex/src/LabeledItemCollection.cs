/*
 * Keeps LabeledItem entries in an ArrayList in insertion order and finds or counts them by
 * scanning the list. Duplicates are allowed, and FindByKey and FindByName return the earliest
 * match, or null if nothing matches.
 */
using System.Collections;

internal class LabeledItemCollection
{
    private readonly ArrayList items = new ArrayList();

    public LabeledItem this[int index]
    {
        get {
            // An index outside 0 to Count minus 1 makes ArrayList throw
            // ArgumentOutOfRangeException.
            return (LabeledItem)this.items[index];
        }
        set {
            this.items[index] = value;
        }
    }

    public int Count
    {
        get {
            return this.items.Count;
        }
    }

    public bool HasVisibleElement
    {
        get {
            // Stops at the first item whose IsLabelValid is true, whereas VisibleCount always
            // walks the full list.
            for (int index = 0; index < this.items.Count; index++) {
                if (this[index].IsLabelValid) {
                    return true;
                }
            }
            return false;
        }
    }

    public int VisibleCount
    {
        get {
            int num = 0;
            for (int index = 0; index < this.items.Count; index++) {
                if (this[index].IsLabelValid) {
                    num++;
                }
            }
            return num;
        }
    }

    public void Add(LabeledItem item)
    {
        this.items.Add(item);
    }

    public LabeledItem FindByKey(int number)
    {
        for (int index = 0; index < this.items.Count; index++) {
            if (this[index].Number == number) {
                return this[index];
            }
        }
        return null;
    }

    public LabeledItem FindByName(string label)
    {
        for (int index = 0; index < this.items.Count; index++) {
            // String equality is ordinal and case-sensitive, so "A" does not match "a", and a null
            // label matches an item whose Label is null.
            if (this[index].Label == label) {
                return this[index];
            }
        }
        return null;
    }
}
