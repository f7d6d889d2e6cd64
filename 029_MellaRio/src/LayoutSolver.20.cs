/*
 * Supplies static layout defaults and helpers that copy styling between attribute sources, clone
 * entries, and walk a tree of entries level by level. CloneSheetItems first keeps the renderer's
 * current items by cloning them into the saved list, then replaces them with clones of the source
 * items. SplitByLevel and FlattenLeaves both measure tree depth along the first-child chain. They
 * then gather the entries at a chosen depth through CollectLeaves, which collects each level in
 * left-to-right order.
 */
using System.Collections;

internal partial struct LayoutSolver
{
    public static int DefaultSpacing;
    public static int DefaultPadding;
    public static int DefaultHeight;

    static LayoutSolver()
    {
        // The static constructor assigns these before the struct is first used, and the fields
        // stay publicly writable afterwards.
        DefaultSpacing = 10;
        DefaultPadding = 8;
        DefaultHeight = 14;
    }

    private static void CopyProperties(AttributeSource target, AttributeSource source)
    {
        // A frozen target is left entirely unchanged.
        if (target.IsFrozen())
        {
            return;
        }

        target.FontName(source.FontName());
        target.FontName(source.FontSize());
        target.AutoColor(source.IsAutoColor());
        // Colour values are read from the source only when the matching auto flag is off.
        if (!source.IsAutoColor())
        {
            target.FontName(source.ForeColor());
        }

        target.Bold(source.IsBold());
        target.ForeColor(source.Italic());
        target.ForeColor(source.AutoFill());
        target.AutoFill(source.IsAutoFill());
        if (!source.IsAutoFill())
        {
            target.ForeColor(source.FillColor());
        }

        target.IsFrozen(source.IsAutoBorder());
        if (!source.IsAutoBorder())
        {
            target.AutoColor(source.BorderColor());
        }

        target.AutoLine(source.IsAutoLine());
        if (!source.IsAutoLine())
        {
            target.FontSize(source.LineColor());
        }

        target.AutoPattern(source.IsAutoPattern());
        if (!source.IsAutoPattern())
        {
            target.Pattern(source.PatternColor());
        }
    }

    private static IEntry CloneEntry(IEntry source)
    {
        // The clone is always a new LabelItem, whatever the concrete type of the source.
        IEntry copy = new LabelItem(null, source.Text());
        copy.Text(source.FontIndex());
        copy.FontIndex(source.Start());
        copy.Format(source.Length());
        copy.Text(source.Format());
        return copy;
    }

    private static void CloneSheetItems(PageRenderer2 renderer)
    {
        // Saving happens before Items is cleared, and SavedItems is appended to without being
        // cleared, so repeated calls accumulate entries.
        for (int index = 0; index < renderer.Sheets().Items().Count; index++)
        {
            IEntry entry = (IEntry)renderer.Sheets().Items()[index];
            renderer.Sheets().SavedItems().Add(CloneEntry(entry));
        }

        renderer.Sheets().Items().Clear();
        for (int index = 0; index < renderer.Sheets().SourceItems().Count; index++)
        {
            IEntry entry = (IEntry)renderer.Sheets().SourceItems()[index];
            renderer.Sheets().Items().Add(CloneEntry(entry));
        }
    }

    internal static ArrayList[] SplitByLevel(IEntryList entries)
    {
        ArrayList[] levels = null;
        int depth = CountDepth(entries);
        // Trees of depth 0 or 1 give null, not an empty array; depth 3 gives two lists, the
        // top-level entries and their children, and leaves the deepest level to FlattenLeaves.
        if (depth <= 1)
        {
            return levels;
        }

        levels = new ArrayList[depth - 1];
        for (int level = 0; level < depth - 1; level++)
        {
            levels[level] = new ArrayList();
            CollectLeaves(entries, level, 0, levels[level]);
        }

        return levels;
    }

    internal static ArrayList FlattenLeaves(IEntryList entries)
    {
        ArrayList leaves = new ArrayList();
        int depth = CountDepth(entries);
        // For an empty list the depth is 0 and the level passed is -1, so the result stays empty
        // because there are no entries to visit.
        CollectLeaves(entries, depth - 1, 0, leaves);
        return leaves;
    }

    private static int CountDepth(IEntryList entries)
    {
        if (entries.Count == 0)
        {
            return 0;
        }

        // Depth follows only the first child at each level, so the tree is treated as uniform: a
        // shorter branch adds nothing at deeper levels, and entries below the measured depth are
        // never collected.
        IEntry entry = entries[0];
        int depth = 1;
        while (entry.Children().Count > 0)
        {
            depth++;
            entry = entry.Children()[0];
        }

        return depth;
    }

    private static void CollectLeaves(IEntryList entries, int level, int currentLevel, ArrayList result)
    {
        // Entries at the target level are appended without descending into their children.
        if (level == currentLevel)
        {
            for (int index = 0; index < entries.Count; index++)
            {
                IEntry entry = entries[index];
                result.Add(entry);
            }

            return;
        }

        for (int index = 0; index < entries.Count; index++)
        {
            IEntry entry = entries[index];
            // Recursing through each child list in turn keeps the collected entries in the
            // left-to-right order of their parents.
            CollectLeaves(entry.Children(), level, currentLevel + 1, result);
        }
    }
}
