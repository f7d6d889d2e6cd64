/*
 * Keeps a cell's SeriesPoint items in an ArrayList ordered ascending by their yso key, and finds
 * or creates them by key. Reads and creating reads first try the item at position key, which hits
 * directly when keys run 0,1,2 without gaps, and otherwise fall back to a recursive binary search.
 * Creating searches insert the new item where it keeps that order. CountMatches derives how many
 * items the cell's formula data calls for, and FillGaps and RemoveTail use that number to add
 * missing keys or trim the tail.
 */
using System;
using System.Collections;

internal class NodeList
{
    /// <summary>
    /// Visible to the whole assembly, so code that adds to it directly must keep keys ascending and
    /// unique, or the direct-index and binary searches below can miss items or create duplicates.
    /// </summary>
    internal ArrayList Items;

    /// <summary>
    /// Owner handed to every SeriesPoint this list creates, and the source of the formula data,
    /// value token and event binding read below.
    /// </summary>
    private SheetCell cell;

    internal NodeList(SheetCell cell)
    {
        this.cell = cell;
        this.Items = new ArrayList();
    }

    /// <summary>
    /// Changing Items while this enumerator is in use makes the ArrayList enumerator throw on its
    /// next step.
    /// </summary>
    public IEnumerator Enumerate()
    {
        return this.Items.GetEnumerator();
    }

    public void Clear()
    {
        this.Items.Clear();
    }

    /// <summary>
    /// Linear scan that removes only the first item with the key and then returns, so the indices
    /// shifted by RemoveAt are never revisited.
    /// </summary>
    public void RemoveByKey(int key)
    {
        for (int i = 0; i < this.Items.Count; i++)
        {
            SeriesPoint region = (SeriesPoint)this.Items[i];
            if (region.yso == key)
            {
                this.Items.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Expected number of items, from the cell's formula object. Records whose frj is false are not
    /// counted when the chart plots visible cells only (IsHidden), and one more is added when the series' type is apcx or apdb (the B twin's chart types).
    /// Returns 0 when the cell has no formula object.
    /// </summary>
    public int CountMatches()
    {
        int num = 0;
        bool flag = this.cell.FormulaObject() != null;
        if (flag)
        {
            bool flag2 = false;
            ArrayList arrayList = this.cell.FormulaObject().ahqu(true, this.cell.SheetRows().Owner().pqv(), out flag2);
            num += arrayList.Count;
            // Worked example: 5 records, 2 of them with frj false, IsHidden true and a value token
            // of apcx give 5 - 2 + 1 = 4.
            bool flag3 = this.cell.SheetRows().Owner().IsHidden;
            if (flag3)
            {
                int i = 0;
                while (i < arrayList.Count)
                {
                    Fragment formulaRecord = (Fragment)arrayList[i];
                    bool frj = formulaRecord.frj;
                    if (!frj)
                    {
                        num--;
                    }
                    i++;
                }
            }
            bool flag4 = this.cell.ValueToken() == TokenKind3.apcx || this.cell.ValueToken() == TokenKind3.apdb;
            if (flag4)
            {
                num++;
            }
        }
        return num;
    }

    public SeriesPoint this[int key]
    {
        get
        {
            bool flag;
            SeriesPoint region = this.GetOrCreate(key, out flag);
            // Only an item created by this call gets the cell's event binding copied in; an item
            // that already existed keeps its own.
            bool flag2 = flag && this.cell.EventBindingOrNull() != null;
            if (flag2)
            {
                region.ytw().CopyFrom(this.cell.EventBinding());
            }
            return region;
        }
    }

    /// <summary>
    /// Walks from the front to the first item with a larger key and inserts before it; an item with
    /// an equal key is replaced rather than duplicated, and a key above all others is appended.
    /// With keys 1,3,5, inserting 4 lands at index 2.
    /// </summary>
    internal void InsertSorted(SeriesPoint region)
    {
        int i = 0;
        while (i < this.Items.Count)
        {
            SeriesPoint current = (SeriesPoint)this.Items[i];
            bool flag = current.yso > region.yso;
            if (flag)
            {
                this.Items.Insert(i, region);
                return;
            }
            bool flag2 = current.yso == region.yso;
            if (flag2)
            {
                this.Items[i] = region;
                return;
            }
            i++;
        }
        this.Items.Add(region);
    }

    /// <summary>
    /// Linear counterpart of GetOrCreate: returns the existing item for key, or creates one at its
    /// sorted position; created turns false only when an item is found. Its cost grows with the
    /// list length, unlike the binary path.
    /// </summary>
    private SeriesPoint GetOrInsertLinear(int key, out bool created)
    {
        created = true;
        int i = 0;
        while (i < this.Items.Count)
        {
            SeriesPoint region = (SeriesPoint)this.Items[i];
            bool flag = region.yso > key;
            if (flag)
            {
                SeriesPoint region2 = new SeriesPoint(this.cell, key);
                this.Items.Insert(i, region2);
                return region2;
            }
            bool flag2 = region.yso == key;
            if (flag2)
            {
                created = false;
                return region;
            }
            i++;
        }
        SeriesPoint region3 = new SeriesPoint(this.cell, key);
        this.Items.Add(region3);
        return region3;
    }

    /// <summary>
    /// Same search and insertion as the overload above, without reporting whether an item was
    /// created.
    /// </summary>
    private SeriesPoint GetOrInsertLinear(int key)
    {
        int i = 0;
        while (i < this.Items.Count)
        {
            SeriesPoint region = (SeriesPoint)this.Items[i];
            bool flag = region.yso > key;
            if (flag)
            {
                SeriesPoint region2 = new SeriesPoint(this.cell, key);
                this.Items.Insert(i, region2);
                return region2;
            }
            bool flag2 = region.yso == key;
            if (flag2)
            {
                return region;
            }
            i++;
        }
        SeriesPoint region3 = new SeriesPoint(this.cell, key);
        this.Items.Add(region3);
        return region3;
    }

    /// <summary>
    /// Creates the item when absent but, unlike the indexer, copies no event binding into it.
    /// </summary>
    internal SeriesPoint Obtain(int key)
    {
        bool flag;
        return this.GetOrCreate(key, out flag);
    }

    private SeriesPoint GetOrCreate(int key, out bool created)
    {
        created = true;
        // An empty list is handled here because FindOrInsert needs a non-empty range with low <=
        // high.
        bool flag = this.Items.Count == 0;
        if (flag)
        {
            SeriesPoint region = new SeriesPoint(this.cell, key);
            this.Items.Add(region);
            return region;
        }
        // Fast path: with contiguous keys 0..4, key 3 sits at index 3 and is returned without a
        // search. Key is expected to be non-negative, since a negative key passes this test and is
        // used as an index into Items.
        bool flag2 = this.Items.Count > key;
        if (flag2)
        {
            SeriesPoint region2 = (SeriesPoint)this.Items[key];
            bool flag3 = key == region2.yso;
            if (flag3)
            {
                created = false;
                return region2;
            }
        }
        // Reached when key is at or beyond Count or the item at that position holds another key;
        // the whole list is searched, inserting where needed.
        return this.FindOrInsert(key, 0, this.Items.Count - 1, out created);
    }

    /// <summary>
    /// Binary search over Items[low..high] that inserts a new SeriesPoint for key when absent, keeping
    /// Items sorted by yso. Precondition: Items is sorted ascending with no duplicate keys, and low
    /// &lt;= high.
    /// </summary>
    private SeriesPoint FindOrInsert(int key, int low, int high, out bool created)
    {
        // Each recursive call overwrites created, so the value reported comes from the call that
        // ends the search.
        created = true;
        int num = high - low;
        SeriesPoint result;
        if (num == 0)
        {
            // One-item range: the key goes after this item, matches it, or goes before it at low.
            SeriesPoint region = (SeriesPoint)this.Items[low];
            if (key > region.yso)
            {
                SeriesPoint added = new SeriesPoint(this.cell, key);
                // Appends when high is the list's last index; otherwise inserts just after high,
                // which still keeps the order.
                bool flag = high == this.Items.Count - 1;
                if (flag)
                {
                    this.Items.Add(added);
                }
                else
                {
                    this.Items.Insert(high + 1, added);
                }
                result = added;
            }
            else if (key == region.yso)
            {
                created = false;
                result = region;
            }
            else
            {
                SeriesPoint added = new SeriesPoint(this.cell, key);
                this.Items.Insert(low, added);
                result = added;
            }
        }
        else if (num == 1)
        {
            // Two-item range: compares with the larger end first, then the smaller, and inserts at
            // high when the key falls strictly between them.
            SeriesPoint first = (SeriesPoint)this.Items[low];
            SeriesPoint last = (SeriesPoint)this.Items[high];
            if (key > last.yso)
            {
                SeriesPoint added = new SeriesPoint(this.cell, key);
                bool flag2 = high == this.Items.Count - 1;
                if (flag2)
                {
                    this.Items.Add(added);
                }
                else
                {
                    this.Items.Insert(high + 1, added);
                }
                result = added;
            }
            else if (key == last.yso)
            {
                created = false;
                result = last;
            }
            else if (key > first.yso)
            {
                SeriesPoint added = new SeriesPoint(this.cell, key);
                this.Items.Insert(high, added);
                result = added;
            }
            else if (key == first.yso)
            {
                created = false;
                result = first;
            }
            else
            {
                SeriesPoint added = new SeriesPoint(this.cell, key);
                this.Items.Insert(low, added);
                result = added;
            }
        }
        else
        {
            // Three or more items: both ends are tested first, so any recursive range can leave
            // them out.
            SeriesPoint first = (SeriesPoint)this.Items[low];
            SeriesPoint last = (SeriesPoint)this.Items[high];
            if (key > last.yso)
            {
                SeriesPoint added = new SeriesPoint(this.cell, key);
                bool flag3 = high == this.Items.Count - 1;
                if (flag3)
                {
                    this.Items.Add(added);
                }
                else
                {
                    this.Items.Insert(high + 1, added);
                }
                result = added;
            }
            else if (key == last.yso)
            {
                created = false;
                result = last;
            }
            else if (key < first.yso)
            {
                SeriesPoint added = new SeriesPoint(this.cell, key);
                this.Items.Insert(low, added);
                result = added;
            }
            else if (key == first.yso)
            {
                created = false;
                result = first;
            }
            else
            {
                // Worked example: keys 0,2,4,6,8 and key 5 pass both end tests; the middle is
                // index 2 (key 4), 5 > 4 and high - 2 = 2, so the search recurses on range 3..3,
                // where 5 < 6 inserts at index 3, giving 0,2,4,5,6,8.
                int num2 = (high + low) / 2;
                SeriesPoint middle = (SeriesPoint)this.Items[num2];
                if (key > middle.yso)
                {
                    // When middle and high are neighbours, the key lies strictly between their
                    // keys, so it is inserted at high without a further search.
                    bool flag4 = high - num2 == 1;
                    if (flag4)
                    {
                        SeriesPoint added = new SeriesPoint(this.cell, key);
                        this.Items.Insert(high, added);
                        result = added;
                    }
                    else
                    {
                        result = this.FindOrInsert(key, num2 + 1, high - 1, out created);
                    }
                }
                else if (key == middle.yso)
                {
                    created = false;
                    result = middle;
                }
                else
                {
                    // When low and middle are neighbours, the key lies strictly between them and
                    // is inserted at the middle's position, pushing the middle item up by one.
                    bool flag5 = num2 - low == 1;
                    if (flag5)
                    {
                        SeriesPoint added = new SeriesPoint(this.cell, key);
                        this.Items.Insert(num2, added);
                        result = added;
                    }
                    else
                    {
                        // low and the middle were already compared, so the recursion covers only
                        // the items between them.
                        result = this.FindOrInsert(key, low + 1, num2 - 1, out created);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Makes keys contiguous from 0 up to CountMatches()-1 by inserting empty SeriesPoint items. For
    /// example, keys 1,4 with a count of 6 become 0..5.
    /// </summary>
    private void FillGaps()
    {
        // Relies on Items being sorted ascending with unique keys; the loop inserts before each
        // item whose key is larger than its position.
        int num = this.CountMatches();
        int num2 = -1;
        // Only the sizes are compared here, so a list that already holds the expected number of
        // items is left as it is.
        bool flag = num == this.ItemCount();
        if (flag)
        {
            return;
        }
        int i = 0;
        while (i < this.Items.Count)
        {
            SeriesPoint region = (SeriesPoint)this.Items[i];
            // num2 holds the last key known to sit at its own index, and starts at -1 so that a
            // first key of 2 inserts keys 1 and then 0 before it.
            if (region.yso == i)
            {
                num2 = i;
            }
            else if (region.yso > i)
            {
                int num3 = region.yso - 1;
                while (num3 > num2)
                {
                    this.Items.Insert(i, new SeriesPoint(this.cell, num3));
                    num3--;
                }
                // Skips the items just inserted so i lands on the item that had the gap, which now
                // sits at its own key and becomes num2; for a first key of 2, i moves from 0 to 2.
                i += region.yso - num2 - 1;
                num2 = i;
            }
            i++;
        }
        // Keys after the last one in place, up to num - 1, are appended; if num2 already equals
        // num - 1, the loop adds nothing.
        bool flag2 = num2 < num;
        if (flag2)
        {
            for (int j = num2 + 1; j < num; j++)
            {
                this.Items.Add(new SeriesPoint(this.cell, j));
            }
        }
    }

    internal int ItemCount()
    {
        return this.Items.Count;
    }

    /// <summary>
    /// Returns the first item with the key, or null; unlike Lookup it does not depend on the sort
    /// order.
    /// </summary>
    private SeriesPoint FindLinear(int key)
    {
        for (int i = 0; i < this.Items.Count; i++)
        {
            SeriesPoint region = (SeriesPoint)this.Items[i];
            bool flag = region.yso == key;
            if (flag)
            {
                return region;
            }
        }
        return null;
    }

    /// <summary>
    /// Read-only counterpart of GetOrCreate: the same direct-index fast path, then BinaryFind; it
    /// returns null for an empty list or a missing key and never inserts.
    /// </summary>
    internal SeriesPoint Lookup(int key)
    {
        bool flag = this.Items.Count == 0;
        SeriesPoint result;
        if (flag)
        {
            result = null;
        }
        else
        {
            bool flag2 = this.Items.Count > key;
            if (flag2)
            {
                SeriesPoint region = (SeriesPoint)this.Items[key];
                bool flag3 = region.yso == key;
                if (flag3)
                {
                    result = region;
                    return result;
                }
            }
            result = this.BinaryFind(key, 0, this.Items.Count - 1);
        }
        return result;
    }

    private SeriesPoint BinaryFind(int key, int low, int high)
    {
        int num = high - low;
        // Ranges of three or more items compare both ends and then the middle; ranges of one or
        // two items are compared directly in the else branch.
        bool flag = num > 1 || num < 0;
        SeriesPoint result;
        if (flag)
        {
            SeriesPoint region = (SeriesPoint)this.Items[low];
            SeriesPoint region2 = (SeriesPoint)this.Items[high];
            bool flag2 = key == region.yso;
            if (flag2)
            {
                result = region;
            }
            else
            {
                bool flag3 = key == region2.yso;
                if (flag3)
                {
                    result = region2;
                }
                else
                {
                    // A key below the first or above the last key in the range cannot be present,
                    // so the search stops with null.
                    bool flag4 = key < region.yso;
                    if (flag4)
                    {
                        result = null;
                    }
                    else
                    {
                        bool flag5 = key > region2.yso;
                        if (flag5)
                        {
                            result = null;
                        }
                        else
                        {
                            // Worked example: keys 0,3,7,9 and key 5 pass both end tests; the
                            // middle is index 1 (key 3), 5 > 3 and high - 1 = 2, so the search
                            // recurses on 2..2, where key 7 does not match and null is returned.
                            int num2 = (high + low) / 2;
                            SeriesPoint region3 = (SeriesPoint)this.Items[num2];
                            bool flag6 = key == region3.yso;
                            if (flag6)
                            {
                                result = region3;
                            }
                            else
                            {
                                bool flag7 = key < region3.yso;
                                if (flag7)
                                {
                                    // Neighbouring low and middle leave no item between them, so
                                    // the key is absent.
                                    bool flag8 = num2 - low == 1;
                                    if (flag8)
                                    {
                                        result = null;
                                    }
                                    else
                                    {
                                        result = this.BinaryFind(key, low + 1, num2 - 1);
                                    }
                                }
                                else
                                {
                                    bool flag10 = high - num2 == 1;
                                    if (flag10)
                                    {
                                        result = null;
                                    }
                                    else
                                    {
                                        result = this.BinaryFind(key, num2 + 1, high - 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            bool flag12 = key == ((SeriesPoint)this.Items[low]).yso;
            if (flag12)
            {
                result = (SeriesPoint)this.Items[low];
            }
            else
            {
                // When num is 0, low and high are the same item, so only that item is checked.
                bool flag13 = num == 1 && key == ((SeriesPoint)this.Items[high]).yso;
                if (flag13)
                {
                    result = (SeriesPoint)this.Items[high];
                }
                else
                {
                    result = null;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Takes a list position, which equals the key only when the keys run from 0 without gaps.
    /// </summary>
    internal SeriesPoint ItemAt(int index)
    {
        return (SeriesPoint)this.Items[index];
    }

    internal void RemoveTail()
    {
        // Trims by position: with 5 items and a count of 3, positions 3 and 4 are removed whatever
        // their keys; nothing happens when the list is already short enough.
        int num = this.CountMatches();
        bool flag = num < this.Items.Count;
        if (flag)
        {
            this.Items.RemoveRange(num, this.Items.Count - num);
        }
    }

    /// <summary>
    /// Appends a new SeriesPoint for each source item and then copies that item's state with yta. It
    /// does not clear this list first.
    /// </summary>
    internal void CopyFrom(NodeList source)
    {
        for (int i = 0; i < source.ItemCount(); i++)
        {
            SeriesPoint region = (SeriesPoint)source.Items[i];
            // New items belong to this list's cell, not the source's, and keep the source's keys
            // and order.
            SeriesPoint region2 = new SeriesPoint(this.cell, region.yso);
            this.Items.Add(region2);
            region2.yta(region);
        }
    }
}
