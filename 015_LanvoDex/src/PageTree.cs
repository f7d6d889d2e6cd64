/*
 * Keeps a list of GridSource items built from line segments and a list of GraphicsPath2 children
 * found under a block. AddRange and AddOrMerge fold each segment into the first item whose mkw
 * accepts it or start a new item, then MergeOverlaps joins items whose rectangles overlap and
 * drops the absorbed ones. ResetItems and CommitItems call mkz and mky on each item in list order.
 * The block is also wrapped in an ElementGroup cursor whose element list GetRoot fetches once and
 * caches.
 */
#region

using System;
using System.Collections;

#endregion

internal class PageTree
{
    private readonly ArrayList items;
    private ElementGroup cursor;
    private DrawableList root;
    private ArrayList expandedPaths;

    internal PageTree(Block block)
    {
        items = new ArrayList();
        cursor = new ElementGroup(new ContentRun(block));
        cursor.hic(-1);
        CollectPaths(block);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementGroup GetCursor()
    {
        return cursor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal DrawableList GetRoot()
    {
        if (root == null)
        {
            // Throws InvalidOperationException when ContentRun.hiq rejects the cursor against
            // null; once the list is cached, later calls skip this check.
            if (!ContentRun.hiq((ContentRun) GetCursor(), (ContentRun) null))
                throw new InvalidOperationException(string.Empty);
            root = GetCursor().GetElements();
        }
        return root;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetCount()
    {
        return items.Count;
    }

    internal GridSource this[int index] => (GridSource) items[index];

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList GetExpanded()
    {
        return expandedPaths;
    }

    internal void AddRange(LineCollection lines)
    {
        for (var i = 0; i < lines.ItemCount(); i++) AddOrMerge(lines[i]);
    }

    internal void AddOrMerge(LineSegment3 segment)
    {
        // IndexOf scans from index 0 and stops at the first match, so when several items accept a
        // segment the earliest one receives it.
        var i = IndexOf(segment);
        if (i != -1)
        {
            this[i].mkx(segment);
        }
        else
        {
            var source = new GridSource();
            source.mkx(segment);
            AddItem(source);
        }
    }

    internal void MergeOverlaps()
    {
        bool b;
        // Flags absorbed items; they stay in the list until the final loop, so indexes and
        // GetCount() stay fixed during the passes.
        var array = new bool[GetCount()];
        // Passes repeat until one merges nothing, so overlaps that appear after an earlier merge
        // are found in a later pass.
        do
        {
            b = false;
            for (var i = GetCount() - 1; i >= 0; i--)
            {
                if (array[i])
                    continue;
                for (var j = i - 1; j >= 0; j--)
                {
                    if (array[j])
                        continue;
                    var rectangleF = System.Drawing.RectangleF.Intersect(this[i].mla(), this[j].mla());
                    // Intersect returns an empty rectangle for disjoint inputs; two items sharing
                    // only an edge give width 0 but nonzero height, which still counts as an
                    // overlap, while a shared corner alone does not.
                    if (rectangleF.Width != 0f || rectangleF.Height != 0f)
                    {
                        this[i].Merge(this[j]);
                        array[j] = true;
                        b = true;
                    }
                }
            }
        } while (b);

        // Removing from the highest index down keeps the lower indexes still to be visited valid.
        for (var k = GetCount() - 1; k >= 0; k--)
            if (array[k])
                items.RemoveAt(k);
    }

    internal void ResetItems()
    {
        for (var i = 0; i < GetCount(); i++) this[i].mkz();
    }

    internal void CommitItems()
    {
        for (var i = 0; i < GetCount(); i++) this[i].mky();
    }

    private int IndexOf(LineSegment3 segment)
    {
        var result = -1;
        var i = 0;
        while (i < GetCount())
        {
            if (this[i].mkw(segment))
            {
                result = i;
                break;
            }

            i++;
        }

        return result;
    }

    private void AddItem(GridSource source)
    {
        items.Add(source);
    }

    private void CollectPaths(Block block)
    {
        expandedPaths = new ArrayList();
        ElementBase obj = block;
        // When the first child is a DrawingElement, paths are collected from its children instead
        // of the block's own.
        if (obj.hve() > 0 && obj[0] is DrawingElement)
            obj = obj[0] as ElementBase;

        for (var i = 0; i < obj.hve(); i++)
        {
            var path = obj[i] as GraphicsPath2;
            if (path != null)
                expandedPaths.Add(path);
        }
    }
}
