/*
 * Builds pending layout entries for a sheet from its row collection, and computes value bounds
 * over groups of data points. BuildPages first turns primary points into entries appended to the
 * pending bucket, then merges secondary rows into that same bucket through InsertSorted.
 * ComputeBounds2 splits its items into at most three groups with GroupByPredicate, folds each
 * group's bounds into one range, and then lets the AxisRange replace either end.
 */
using System.Collections;

internal partial struct LayoutEngine
{
    internal static void BuildPages(SheetPreview sheet)
    {
        ArrayList points = sheet.GetRowCollection().omp();
        SpriteLayout layout = sheet.GetFrozenPanes();
        Bucket existing = layout.GetItemList();
        Bucket pending = layout.GetPending();
        // Stays true unless the first point passes its check; it decides which extra row list, omr
        // or oms, is merged after the primary points.
        bool useTrailingRows = true;
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint point = (DataPoint)points[i];
            if (i == 0 && point.__n4a44dc15364204a80fe80e90())
            {
                useTrailingRows = false;
            }
            int key = point.__n6b86b273ff34fce19d6b804e();
            // A key with no existing entry gets a fresh entry. An existing entry whose
            // __ne7f6c011776e8db7cd330b54 check is false gets a fresh entry that also carries two
            // values copied from it. Any other point is skipped.
            ItemEntry current = existing.xry(key);
            if (current == null)
            {
                ItemEntry entry = new ItemEntry(sheet, layout, key);
                entry.__n5feceb66ffc86f38d952786c(point.__n19581e27de7ced00ff1ce50b());
                entry.__n5feceb66ffc86f38d952786c(CellKind2.Primary);
                entry.__n5feceb66ffc86f38d952786c(point);
                pending.xry(entry);
            }
            else if (!current.__ne7f6c011776e8db7cd330b54())
            {
                ItemEntry entry = new ItemEntry(sheet, layout, key);
                entry.__n5feceb66ffc86f38d952786c(point.__n19581e27de7ced00ff1ce50b());
                entry.__n5feceb66ffc86f38d952786c(CellKind2.Primary);
                entry.__n5feceb66ffc86f38d952786c(point);
                entry.__n5feceb66ffc86f38d952786c(current.__n6b86b273ff34fce19d6b804e());
                entry.__n5feceb66ffc86f38d952786c(current.__nd4735e3a265e16eee03f5971());
                pending.xry(entry);
            }
        }
        ArrayList extras = useTrailingRows ? sheet.GetRowCollection().omr() : sheet.GetRowCollection().oms();
        // Taken after the primary loop, so it points at the last pending entry. For example, with
        // 3 pending entries the scan starts at index 2, so extras are never placed ahead of
        // earlier primary entries.
        int startIndex = pending.Count > 0 ? pending.Count - 1 : 0;
        for (int i = 0; i < extras.Count; i++)
        {
            DataPoint2 extra = (DataPoint2)extras[i];
            // Shifts each extra's key past the primary range. For example, with 5 points, an extra
            // returning 2 gets key 7.
            int key = points.Count + extra.__n3fdba35f04dc8c462986c992();
            ItemEntry current = existing.xry(key);
            if (current == null)
            {
                ItemEntry entry = new ItemEntry(sheet, layout, key);
                entry.__n5feceb66ffc86f38d952786c(extra.__n2c624232cdd221771294dfbb());
                entry.__n5feceb66ffc86f38d952786c(CellKind2.Secondary);
                entry.__n5feceb66ffc86f38d952786c(extra.olp().ugu());
                entry.__n5feceb66ffc86f38d952786c(extra);
                InsertSorted(entry, pending, startIndex);
            }
            else if (!current.__ne7f6c011776e8db7cd330b54())
            {
                ItemEntry entry = new ItemEntry(sheet, layout, key);
                entry.__n5feceb66ffc86f38d952786c(extra.__n2c624232cdd221771294dfbb());
                entry.__n5feceb66ffc86f38d952786c(CellKind2.Secondary);
                entry.__n5feceb66ffc86f38d952786c(extra.olp().ugu());
                entry.__n5feceb66ffc86f38d952786c(extra);
                entry.__n5feceb66ffc86f38d952786c(current.__n6b86b273ff34fce19d6b804e());
                entry.__n5feceb66ffc86f38d952786c(current.__nd4735e3a265e16eee03f5971());
                InsertSorted(entry, pending, startIndex);
            }
        }
    }

    /// <summary>
    /// Inserts before the first entry at or after startIndex whose __n4e07408562bedb8b60ce05c1
    /// value is strictly greater, so ties keep their arrival order. If no such entry exists, the
    /// entry is appended. For example, values [1, 4, 6] from index 0 with a new 4 puts it at index
    /// 2, before the 6.
    /// </summary>
    private static void InsertSorted(ItemEntry entry, Bucket bucket, int startIndex)
    {
        if (bucket.Count == 0)
        {
            bucket.xry(entry);
            return;
        }
        bool inserted = false;
        for (int i = startIndex; i < bucket.Count; i++)
        {
            if (bucket.xrx(i).__n4e07408562bedb8b60ce05c1() > entry.__n4e07408562bedb8b60ce05c1())
            {
                bucket.xry(i, entry);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            bucket.xry(entry);
        }
    }

    /// <summary>
    /// Returns the largest alco() count among the items by sorting ascending and taking the last
    /// one; an empty list gives 0. For example, counts 3, 7, 2 sort to 2, 3, 7 and return 7.
    /// </summary>
    internal static int LargestGroupSize(IList items)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < items.Count; i++)
        {
            arrayList.Add(((DataPoint)items[i]).alco().Count);
        }
        arrayList.Sort();
        if (arrayList.Count == 0)
        {
            return 0;
        }
        return (int)arrayList[arrayList.Count - 1];
    }

    internal static bool ComputeBounds2(IList items, out double min, out double max, AxisRange range)
    {
        IList groups = GroupByPredicate(items);
        min = 0.0;
        max = 0.0;
        // Counts leading groups whose bounds were invalid, so the first valid group seeds min and
        // max while i still equals this count.
        int invalidCount = 0;
        for (int i = 0; i < groups.Count; i++)
        {
            double groupMin;
            double groupMax;
            bool valid = ComputeBounds((ArrayList)groups[i], out groupMin, out groupMax);
            if (i == invalidCount)
            {
                if (!valid)
                {
                    invalidCount++;
                    continue;
                }
                min = groupMin;
                max = groupMax;
            }
            else
            {
                // Once seeded, each later group can only widen the range. For example, a seed of
                // (2, 5) merged with (1, 4) gives (1, 4 → 5), that is (1, 5).
                if (groupMin < min)
                {
                    min = groupMin;
                }
                if (groupMax > max)
                {
                    max = groupMax;
                }
            }
        }
        // When no group seeded the range and exactly one of the two range flags is set, the range
        // falls back to 0..1. The unset end is also written back into the AxisRange.
        if (invalidCount == groups.Count && range.__n670671cd97404156226e5079() != range.__n59e19706d51d39f66711c265())
        {
            min = 0.0;
            max = 1.0;
            if (!range.__n670671cd97404156226e5079())
            {
                range.__nef2d127de37b942baad06145(0.0);
            }
            if (!range.__n59e19706d51d39f66711c265())
            {
                range.__n6b86b273ff34fce19d6b804e(1.0);
            }
            return AllItemsValid(items);
        }
        // For each unset flag, the range's own value replaces the computed end, passed through
        // algx when __n3fdba35f04dc8c462986c992 holds.
        if (!range.__n670671cd97404156226e5079())
        {
            min = (range.__n3fdba35f04dc8c462986c992() ? range.algx(range.__nf5ca38f748a1d6eaf726b8a4()) : range.__nf5ca38f748a1d6eaf726b8a4());
        }
        if (!range.__n59e19706d51d39f66711c265())
        {
            max = (range.__n3fdba35f04dc8c462986c992() ? range.algx(range.__nb17ef6d19c7a5b1ee83b907c()) : range.__nb17ef6d19c7a5b1ee83b907c());
        }
        return AllItemsValid(items);
    }

    /// <summary>
    /// Reads items[0], so items must not be empty. Points matching the first item's token kind form
    /// group one, and points matching the first leftover's token kind form group two. Everything
    /// else shares a third group. Order is kept, and empty groups are left out, so the result holds
    /// one to three lists.
    /// </summary>
    private static IList GroupByPredicate(IList items)
    {
        DataPoint item = (DataPoint)items[0];
        ArrayList result = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList firstGroup = new ArrayList();
        foreach (DataPoint point in items)
        {
            if (point.__n6b86b273ff34fce19d6b804e(new TokenKind[] { item.__n8527a891e224136950ff32ca() }))
            {
                firstGroup.Add(point);
            }
            else
            {
                rest.Add(point);
            }
        }
        if (firstGroup.Count > 0)
        {
            result.Add(firstGroup);
        }
        ArrayList secondGroup = new ArrayList();
        if (rest.Count > 0)
        {
            item = (DataPoint)rest[0];
            ArrayList remaining = new ArrayList();
            remaining.AddRange(rest);
            rest.Clear();
            foreach (DataPoint point in remaining)
            {
                if (point.__n6b86b273ff34fce19d6b804e(new TokenKind[] { item.__n8527a891e224136950ff32ca() }))
                {
                    secondGroup.Add(point);
                }
                else
                {
                    rest.Add(point);
                }
            }
        }
        if (secondGroup.Count > 0)
        {
            result.Add(secondGroup);
        }
        if (rest.Count > 0)
        {
            result.Add(rest);
        }
        return result;
    }
}
