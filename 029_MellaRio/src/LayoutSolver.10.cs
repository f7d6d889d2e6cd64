/*
 * Builds the column slots of an overlay partition from a renderer's data series and item frames,
 * and computes value-axis bounds over groups of series. PlaceSegments appends one entry per series
 * in source order, then threads frame entries in by key through InsertSorted, carrying two values
 * over from any matching existing entry. ComputeBounds splits the series with GroupConnected into
 * up to three groups and merges each group's bounds. The axis scale can then override or default
 * that range. MaxChildCount is a separate helper that returns the largest child count.
 */
using System;
using System.Collections;

internal partial struct LayoutSolver
{
    /// <summary>
    /// For each id, a match in the existing collection is rebuilt with that entry's two values
    /// copied over, unless the match's flag is set, in which case nothing is added. An id with no
    /// match gets a fresh entry.
    /// </summary>
    internal static void PlaceSegments(PageRenderer2 renderer)
    {
        ArrayList seriesList = renderer.Sheets().mzt();
        ModelPartition partition = renderer.OverlayAccess();
        SlotCollection existing = partition.qaa();
        SlotCollection slots = partition.pzz();
        bool useFrames = true;

        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries2 series = (DataSeries2)seriesList[index];
            // Only the first series can switch the frame source: if its flag is set, frames are
            // read from mzw instead of mzv.
            if (index == 0 && series.__n4a44dc15364204a80fe80e90())
            {
                useFrames = false;
            }
            int seriesId = series.__n6b86b273ff34fce19d6b804e();
            ColumnEntry found = existing.FindById(seriesId);
            if (found != null)
            {
                if (!found.__ne7f6c011776e8db7cd330b54())
                {
                    ColumnEntry entry = new ColumnEntry(renderer, partition, seriesId);
                    entry.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                    entry.__n5feceb66ffc86f38d952786c(BorderKind.Series);
                    entry.__n5feceb66ffc86f38d952786c(series);
                    entry.__n5feceb66ffc86f38d952786c(found.__n6b86b273ff34fce19d6b804e());
                    entry.__n5feceb66ffc86f38d952786c(found.__nd4735e3a265e16eee03f5971());
                    slots.Add(entry);
                }
            }
            else
            {
                ColumnEntry entry = new ColumnEntry(renderer, partition, seriesId);
                entry.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                entry.__n5feceb66ffc86f38d952786c(BorderKind.Series);
                entry.__n5feceb66ffc86f38d952786c(series);
                slots.Add(entry);
            }
        }

        ArrayList frames = useFrames ? renderer.Sheets().mzv() : renderer.Sheets().mzw();
        // Frame insertion starts scanning at the last series entry, so earlier series entries are
        // never compared and keep their order. With no slots the scan starts at 0.
        int start = slots.Count > 0 ? slots.Count - 1 : 0;

        for (int index = 0; index < frames.Count; index++)
        {
            ItemFrame frame = (ItemFrame)frames[index];
            // Frame ids are offset by the series count, so with 3 series a frame value of 2 yields
            // id 5.
            int frameId = seriesList.Count + frame.__n3fdba35f04dc8c462986c992();
            ColumnEntry found = existing.FindById(frameId);
            if (found != null)
            {
                if (!found.__ne7f6c011776e8db7cd330b54())
                {
                    ColumnEntry entry = new ColumnEntry(renderer, partition, frameId);
                    entry.__n5feceb66ffc86f38d952786c(frame.__n2c624232cdd221771294dfbb());
                    entry.__n5feceb66ffc86f38d952786c(BorderKind.Frame);
                    entry.__n5feceb66ffc86f38d952786c(frame.yyn().yyx());
                    entry.__n5feceb66ffc86f38d952786c(frame);
                    entry.__n5feceb66ffc86f38d952786c(found.__n6b86b273ff34fce19d6b804e());
                    entry.__n5feceb66ffc86f38d952786c(found.__nd4735e3a265e16eee03f5971());
                    InsertSorted(entry, slots, start);
                }
            }
            else
            {
                ColumnEntry entry = new ColumnEntry(renderer, partition, frameId);
                entry.__n5feceb66ffc86f38d952786c(frame.__n2c624232cdd221771294dfbb());
                entry.__n5feceb66ffc86f38d952786c(BorderKind.Frame);
                entry.__n5feceb66ffc86f38d952786c(frame.yyn().yyx());
                entry.__n5feceb66ffc86f38d952786c(frame);
                InsertSorted(entry, slots, start);
            }
        }
    }

    /// <summary>
    /// Inserts before the first slot at or after start whose key is strictly greater, so an entry
    /// with an equal key lands after existing ones. For example, keys 1,3,5 with a new key 3 insert
    /// at index 2. If no greater key is found, the entry is appended.
    /// </summary>
    private static void InsertSorted(ColumnEntry entry, SlotCollection slots, int start)
    {
        if (slots.Count == 0)
        {
            slots.Add(entry);
            return;
        }
        bool inserted = false;
        for (int index = start; index < slots.Count; index++)
        {
            if (slots[index].__n4e07408562bedb8b60ce05c1() > entry.__n4e07408562bedb8b60ce05c1())
            {
                slots.Insert(index, entry);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            slots.Add(entry);
        }
    }

    /// <summary>
    /// Collects every child count, sorts them and takes the last, which is the largest. An empty
    /// list gives 0, and each item must be a DataSeries2 or the cast throws.
    /// </summary>
    internal static int MaxChildCount(IList items)
    {
        ArrayList counts = new ArrayList();
        for (int index = 0; index < items.Count; index++)
        {
            counts.Add(((DataSeries2)items[index]).aehh().Count);
        }
        counts.Sort();
        if (counts.Count != 0)
        {
            return (int)counts[counts.Count - 1];
        }
        return 0;
    }

    /// <summary>
    /// Items must be non-empty because GroupConnected reads the first element. The result comes
    /// from AllChildrenValid, not from whether any group produced bounds.
    /// </summary>
    internal static bool ComputeBounds(IList items, out double minimum, out double maximum, AxisScale3 scale)
    {
        IList groups = GroupConnected(items);
        minimum = 0d;
        maximum = 0d;
        // failed counts the leading groups whose bounds were invalid. The first valid group seeds
        // minimum and maximum, and every later group, whatever its result, can only widen them.
        int failed = 0;
        for (int index = 0; index < groups.Count; index++)
        {
            double groupMin;
            double groupMax;
            bool valid = ComputeBounds((ArrayList)groups[index], out groupMin, out groupMax);
            if (index == failed && !valid)
            {
                failed++;
            }
            else if (index == failed)
            {
                minimum = groupMin;
                maximum = groupMax;
            }
            else
            {
                if (groupMin < minimum)
                {
                    minimum = groupMin;
                }
                if (groupMax > maximum)
                {
                    maximum = groupMax;
                }
            }
        }

        // If no group was valid and exactly one of the two scale flags is set, the range falls
        // back to 0..1. The unset side is also written to the scale as 0 or 1. If both flags
        // match, the 0,0 range falls through to the code below.
        if (failed == groups.Count && scale.__n670671cd97404156226e5079() != scale.__n59e19706d51d39f66711c265())
        {
            minimum = 0d;
            maximum = 1d;
            if (!scale.__n670671cd97404156226e5079())
            {
                scale.__nef2d127de37b942baad06145(0d);
            }
            if (!scale.__n59e19706d51d39f66711c265())
            {
                scale.__n6b86b273ff34fce19d6b804e(1d);
            }
            return AllChildrenValid(items);
        }

        // When a flag is false, that bound is taken from the scale rather than the data. It is
        // passed through aoxt when the scale's other flag is set.
        if (!scale.__n670671cd97404156226e5079())
        {
            minimum = scale.__n3fdba35f04dc8c462986c992() ? scale.aoxt(scale.Minimum()) : scale.Minimum();
        }
        if (!scale.__n59e19706d51d39f66711c265())
        {
            maximum = scale.__n3fdba35f04dc8c462986c992() ? scale.aoxt(scale.Maximum()) : scale.Maximum();
        }
        return AllChildrenValid(items);
    }

    /// <summary>
    /// Splits series into at most three groups. The first holds those matching the first series'
    /// key, the second those matching the first leftover's key, and the third whatever remains,
    /// left unsplit. Empty groups are skipped.
    /// </summary>
    private static IList GroupConnected(IList items)
    {
        DataSeries2 reference = (DataSeries2)items[0];
        ArrayList groups = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList firstGroup = new ArrayList();

        foreach (DataSeries2 series in items)
        {
            // The match check takes an array, so a one-element key array is rebuilt from the
            // reference for every series.
            TokenKind5[] keys = new TokenKind5[1];
            keys[0] = reference.__n8527a891e224136950ff32ca();
            if (series.__n6b86b273ff34fce19d6b804e(keys))
            {
                firstGroup.Add(series);
            }
            else
            {
                rest.Add(series);
            }
        }
        if (firstGroup.Count > 0)
        {
            groups.Add(firstGroup);
        }

        ArrayList secondGroup = new ArrayList();
        if (rest.Count > 0)
        {
            reference = (DataSeries2)rest[0];
            ArrayList pending = new ArrayList();
            pending.AddRange(rest);
            rest.Clear();
            foreach (DataSeries2 series in pending)
            {
                TokenKind5[] keys = new TokenKind5[1];
                keys[0] = reference.__n8527a891e224136950ff32ca();
                if (series.__n6b86b273ff34fce19d6b804e(keys))
                {
                    secondGroup.Add(series);
                }
                else
                {
                    rest.Add(series);
                }
            }
        }
        if (secondGroup.Count > 0)
        {
            groups.Add(secondGroup);
        }
        if (rest.Count > 0)
        {
            groups.Add(rest);
        }
        return groups;
    }
}
