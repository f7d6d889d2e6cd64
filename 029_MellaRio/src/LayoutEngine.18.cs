/*
 * Copies scroll-bar settings from one object to another, rebuilds a preview's row lists, and
 * flattens a node tree into per-level lists. Tree depth is measured by following only the first
 * child at each level. BuildLevels returns lists for every level except the deepest, and
 * GetLastLevel returns the deepest one.
 */
using System;
using System.Collections;
using System.Windows.Forms;

internal partial struct LayoutEngine
{


    public static int OuterMargin = 10;

    public static int InnerMargin = 8;

    public static int TitleMargin = 14;

    /// <summary>
    /// Does nothing when the target is locked. Each Auto flag is copied before its value, and the
    /// explicit value is copied only when the source's flag is off.
    /// </summary>
    private static void Transfer(IScrollBar target, IScrollBar source)
    {
        if (!target.IsLocked())
        {
            target.Orientation(source.Orientation());
            target.Visible(source.Visible());
            target.AutoMinimum(source.AutoMinimum());
            if (!source.AutoMinimum())
            {
                target.Minimum(source.Minimum());
            }
            target.TickStyle(source.TickStyle());
            target.LabelStyle(source.LabelStyle());
            target.NumberFormat(source.NumberFormat());
            target.AutoMaximum(source.AutoMaximum());
            if (!source.AutoMaximum())
            {
                target.Maximum(source.Maximum());
            }
            target.AutoLargeChange(source.AutoLargeChange());
            if (!source.AutoLargeChange())
            {
                target.LargeChange(source.LargeChange());
            }
            target.AutoSmallChange(source.AutoSmallChange());
            if (!source.AutoSmallChange())
            {
                target.SmallChange(source.SmallChange());
            }
            target.AutoValue(source.AutoValue());
            if (!source.AutoValue())
            {
                target.Value(source.Value());
            }
        }
    }
    /// <summary>
    /// Copies each current item into previous items, clears current, then fills current with copies
    /// of the pending items.
    /// </summary>
    private static void SyncChildren(SheetPreview preview)
    {
        int i = 0;
        int k;
        CellValue2 panel;
        for (k = i; k < preview.GetRowCollection().CurrentItems().Count; ++k)
        {

            panel = (CellValue2)preview.GetRowCollection().CurrentItems()[k];
            // Each copy is a new LayoutNode carrying the name, visibility, modal, locked and text
            // values, so the previous list does not share objects with the current one.
            CellValue2 cont = new LayoutNode(null, panel.Name());
            cont.Visible(panel.Visible());
            cont.Modal(panel.Modal());
            cont.Locked(panel.Locked());
            cont.Text(panel.Text());
            preview.GetRowCollection().PreviousItems().Add(cont);
        }

        // Must come after the first loop has read the current items; clearing earlier would leave
        // nothing to copy into previous. Pending items are not cleared here.
        preview.GetRowCollection().CurrentItems().Clear();

        k = 0;
        while (true)
        {
            if (k >= preview.GetRowCollection().PendingItems().Count)
            {
                break;
            }
            CellValue2 item = (CellValue2)preview.GetRowCollection().PendingItems()[k];
            CellValue2 cont = new LayoutNode(null, item.Name());
            cont.Visible(item.Visible());
            cont.Modal(item.Modal());
            cont.Locked(item.Locked());
            cont.Text(item.Text());
            preview.GetRowCollection().CurrentItems().Add(cont);
            k++;
        }
    }
    internal static ArrayList[] BuildLevels(INodeCollection nodes)
    {
        ArrayList[] result = null;
        int num = CountDepth(nodes);
        // A depth of 0 or 1 yields null. For a depth of 3, two lists are built: the roots and
        // their children. The third level comes from GetLastLevel.
        if (num > 1)
        {
            result = new ArrayList[num - 1];
            for (int i = 0; i < (num - 1); i++)
            {
                result[i] = new ArrayList();
                CollectLevel(nodes, i, 0, result[i]);
            }
        }

        return result;
    }
    internal static ArrayList GetLastLevel(INodeCollection nodes)
    {

        ArrayList result = null;
        result = new ArrayList();
        int num = CountDepth(nodes);
        // For an empty collection, CountDepth is 0 and the level is -1. No node ever matches, so
        // the returned list is empty.
        CollectLevel(nodes, num - 1, 0, result);
        return result;
    }
    private static int CountDepth(INodeCollection nodes)
    {
        if (nodes.Count == 0)
        {
            return 0;
        }
        CellValue2 item = nodes.GetItem(0);
        int num = 1;
        // Only the first child chain is walked, so a deeper branch elsewhere in the tree does not
        // raise the count.
        while (item.Children().Count > 0)
        {
            num++;
            item = item.Children().GetItem(0);
        }

        return num;
    }
    private static void CollectLevel(INodeCollection nodes, int level, int depth, ArrayList result)
    {
        // Recursion stops at the requested level. A branch that ends earlier adds nothing to the
        // result.
        if (level != depth)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                CellValue2 item = nodes.GetItem(i);
                CollectLevel(item.Children(), level, depth + 1, result);
            }
        }
        else
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                CellValue2 item = nodes.GetItem(i);
                result.Add(item);
            }
        }
    }
}
