/// <summary>
/// Static passes that regroup the items of a SampleBuffer. WriteAll runs SplitRows,
/// MergeSplitGroups and WrapNestedItems in that order, and calls Refresh after the first pass and
/// after the last. SplitRows gathers runs of cells from each row into new ChildCollection groups.
/// MergeSplitGroups pulls out the children of two-child collections whose width dwarfs a
/// neighbouring group. WrapNestedItems puts each remaining plain value into a one-element
/// ChildCollection.
/// </summary>
internal class ScanWriter
{
    internal static void WriteZeroValue(SampleBuffer items)
    {
        ValueWriter.achp(items, ValueProvider.afqd());
    }

    internal static void WriteFloatValue(SampleBuffer items)
    {
        float value = (float)items.lce();
        ValueWriter.achp(items, value);
    }

    internal static void WriteRemainingItems(SampleBuffer items)
    {
        // The CoefficientSink is built, and its akql result handed to Refresh, only when the
        // parameterless Refresh returns true; FinishRoutine.wuc runs either way.
        if (items.Refresh())
        {
            CoefficientSink sink = new CoefficientSink(items);
            items.Refresh(sink.akql());
        }
        FinishRoutine.wuc(items);
    }

    internal static void WriteAll(SampleBuffer items)
    {
        ScanWriter.SplitRows(items);
        items.Refresh();
        ScanWriter.MergeSplitGroups(items);
        ScanWriter.WrapNestedItems(items);
        items.Refresh();
    }

    private static bool MergeSplitGroups(SampleBuffer items)
    {
        SampleBuffer result = new SampleBuffer();
        foreach (ComponentItem item in items)
        {
            ChildCollection children = item.nlo() as ChildCollection;
            bool isSplit = false;
            // Only collections with exactly two children are candidates, so a value of any other
            // kind is never split.
            if (children != null && children.lcd() == 2)
            {
                // The width comes from FloatHelper.akpc applied to the first and second child.
                float width = (float)FloatHelper.akpc(children.lbm(0), children.lbm(1));
                ItemGroup before = items.lbt(item, width, 0f);
                // For the lbt group, the collection splits when ahdo is false and the width
                // divided by the ahdm measure exceeds 2. For example, a width of 10 against 4
                // gives 2.5 and splits, while against 5 it gives exactly 2 and does not.
                isSplit = !before.ahdo() && width / before.ahdm(children) > 2d;
                if (!isSplit)
                {
                    // The lbp group is consulted only when the lbt group did not already trigger a
                    // split.
                    ItemGroup after = items.lbp(item, width, 0f);
                    isSplit = !after.ahdo() && width / after.ahdm(children) > 2d;
                }
            }
            if (isSplit)
            {
                // Each child's value is added to result, and then nlk is called on the
                // collection's own item.
                foreach (ComponentItem child in children)
                {
                    result.Add(child.nlo());
                }
                item.nlk();
            }
        }
        items.Refresh(result);
        // Returns the negation of result.lbz(), which WriteAll ignores.
        return !result.lbz();
    }

    private static bool SplitRows(SampleBuffer items)
    {
        SampleBuffer groups = new SampleBuffer();
        for (int row = 0; row < items.lcd(); row++)
        {
            ElementCollection elements = items.lbm(row);
            ItemGroup pending = new ItemGroup();
            bool closeGroup = false;
            // Column 0 of each row is never examined, because scanning starts at column 1.
            for (int column = 1; column < elements.wty(); column++)
            {
                object element = elements.GetElement(column);
                // Only ObjectArrayKind and TextBlock2 elements change the pending group; other
                // elements reach only the close check below.
                if (element is ObjectArrayKind || element is TextBlock2)
                {
                    if (!pending.ahdq(items.lbu(row, column)))
                    {
                        // A group that a new column does not extend is collected before it is
                        // cleared.
                        if (!pending.ahdo())
                        {
                            ScanWriter.CollectGroup(pending, groups, items);
                        }
                        pending.ahdk();
                        closeGroup = false;
                    }
                    // The alternate neighbour check is skipped for the first scanned column.
                    if (column != 1)
                    {
                        closeGroup &= ScanWriter.CanExtend(column, row, pending, items, true);
                    }
                    closeGroup &= ScanWriter.CanExtend(column, row, pending, items, false);
                    // When the last column holds a matching element, closeGroup is forced on, so a
                    // non-empty pending group is collected at the row end.
                    closeGroup |= column == elements.wty() - 1;
                    if (!pending.ahdo())
                    {
                        pending.ahds(items.lbu(row, column));
                    }
                }
                if (closeGroup && !pending.ahdo())
                {
                    ScanWriter.CollectGroup(pending, groups, items);
                }
            }
        }
        // The collected groups are passed to Refresh, and the method always returns false.
        items.Refresh(groups);
        return false;
    }

    private static bool CanExtend(int column, int row, ItemGroup group, SampleBuffer items, bool alternate)
    {
        ItemGroup neighbours = alternate
            ? items.lbx(items.lbu(row, column), 0f, 1f)
            : items.lbu(items.lbu(row, column), 0f, 1f);
        // Walks the neighbours from last to first and calls ahdm on each one whose value is a
        // ChildCollection that FloatHelper.akpr accepts.
        for (int index = neighbours.ahdu() - 1; index >= 0; index--)
        {
            if (neighbours.ahds(index).nlo() is ChildCollection && FloatHelper.akpr(neighbours.ahds(index).nlo()))
            {
                neighbours.ahdm(index);
            }
        }
        // The column counts as extendable only when group.ahds(neighbours) is false.
        return !group.ahds(neighbours);
    }

    private static void CollectGroup(ItemGroup group, SampleBuffer groups, SampleBuffer items)
    {
        ItemGroup existing = items.lbs(group.ahdq());
        // Nothing is collected when lbs finds no group for group.ahdq().
        if (existing == null)
        {
            return;
        }
        existing.ahdm(group);
        bool hasNested = false;
        foreach (ComponentItem item in existing)
        {
            if (item.nlo() is ChildCollection && FloatHelper.akpr(item.nlo()))
            {
                hasNested = true;
                break;
            }
        }
        // A group whose matching items include an akpr-accepted ChildCollection is left alone,
        // which keeps nested collections out of new groups.
        if (hasNested)
        {
            return;
        }
        ChildCollection collection = new ChildCollection();
        // Otherwise each item's value goes into one new ChildCollection, nlk is called on that
        // item, and the collection is added to groups.
        foreach (ComponentItem item in group)
        {
            collection.Add(item.nlo());
            item.nlk();
        }
        groups.Add(collection);
    }

    internal static void WrapNestedItems(SampleBuffer items)
    {
        foreach (ComponentItem item in items)
        {
            // Values that are already a ChildCollection or GroupItem are skipped; any other value
            // is replaced through nlo(wrapper) by a one-element ChildCollection that holds it.
            if (item.nlo() is ChildCollection || item.nlo() is GroupItem)
            {
                continue;
            }
            ChildCollection wrapper = new ChildCollection();
            wrapper.Add(item.nlo());
            item.nlo(wrapper);
        }
    }
}
