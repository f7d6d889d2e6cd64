/// <summary>
/// Gathers boxes into one line held in groups inside hxq and moves each cell box visited to the
/// first cell's Y. The indexer and ItemCount give one flat index across all groups. Spacing,
/// TotalExtent and Height are worked out from the items each time they are read, and OffsetBy moves
/// every item at once. Every constructor resets lineTop to the NoLineTop marker, so the first cell
/// visited sets the line's top.
/// </summary>
internal class LineBox : BoxCollection
{
    /// <summary>
    /// Y of the first cell visited, or NoLineTop until a cell has been seen; later cells are moved
    /// to this Y.
    /// </summary>
    private float lineTop;

    /// <summary>
    /// Marker value of -1, set in the static constructor, that lineTop holds before any cell has
    /// been seen.
    /// </summary>
    private static readonly float NoLineTop;

    internal LineBox()
        : base()
    {
        lineTop = NoLineTop;
    }

    internal LineBox(System.Collections.ArrayList items)
        : base()
    {
        lineTop = NoLineTop;
        // The items go straight to hxq and not through VisitNode, so no cell here is moved to a
        // shared Y.
        hxq.ᜀ(items);
    }

    internal LineBox(spr⃖ node)
        : base()
    {
        lineTop = NoLineTop;
        // Another LineBox is unpacked item by item, so its cells are moved to this line's top
        // rather than nested as one node.
        LineBox other = node as LineBox;
        if (other != null)
        {
            for (int i = 0; i < other.ItemCount; i++)
            {
                VisitNode(other[i]);
            }
        }
        else
        {
            VisitNode(node);
        }
    }

    internal ElementEntry GetSegment(int index)
    {
        return new ElementEntry(0, index, hxq);
    }

    internal override bool VisitNode(spr⃖ node)
    {
        // A cell is aligned before base.VisitNode takes it, so it is stored already at the line's
        // Y.
        CellBox cell = node as CellBox;
        if (cell != null)
        {
            AlignCell(cell);
        }
        return base.VisitNode(node);
    }

    private void AlignCell(CellBox cell)
    {
        // The first cell only records its Y. A later cell at Y=12, when the first was at Y=10, is
        // moved to (X, 10) with its X unchanged.
        if (lineTop == NoLineTop)
        {
            lineTop = cell.Location.Y;
            return;
        }
        if (cell.Location.Y == lineTop)
        {
            return;
        }
        cell.Location = new System.Drawing.PointF(cell.Location.X, lineTop);
    }

    internal void OffsetBy(System.Drawing.PointF offset)
    {
        // Adds the offset to each item's location, so an item at (5, 3) moved by (2, -1) ends at
        // (7, 2).
        for (int i = 0; i < ItemCount; i++)
        {
            System.Drawing.PointF location = this[i].Location;
            this[i].Location = new System.Drawing.PointF(location.X + offset.X, location.Y + offset.Y);
        }
    }

    internal override float Spacing
    {
        get
        {
            // With no items the sum below would read this[-1] and divide by -1, so zero is
            // returned first.
            if (ItemCount <= 0)
            {
                return 0f;
            }
            // The result is the average of n item spacings and n-1 gaps between neighbours, so
            // 2n-1 terms. For two items with spacings 1 and 3 and a gap of 5, it is (3 + 5 + 1) /
            // 3 = 3.
            float total = this[ItemCount - 1].Spacing;
            for (int i = 0; i < ItemCount - 1; i++)
            {
                total += (float)Geometry.tvs(this[i], this[i + 1]);
                total += this[i].Spacing;
            }
            return total / (2 * ItemCount - 1);
        }
    }

    internal new System.Drawing.RectangleF Bounds
    {
        get
        {
            return base.Bounds;
        }
    }

    internal spr⃖ this[int index]
    {
        get
        {
            // With one child the index goes straight into group 0, and a negative or too large
            // index throws.
            if (ChildCount == 1)
            {
                if (index < 0)
                {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
                }
                if (index >= hxq.ᜀ(0).Count)
                {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
                }
                return (spr⃖)hxq.ᜀ(0)[index];
            }
            // If ChildCount is zero or less there is nothing to index, so it throws.
            if (ChildCount <= 1)
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            // Walks the groups and subtracts each group's count until the index fits. With groups
            // of 3 and 4, index 5 becomes index 2 in the second group.
            for (int group = 0; group < hxq.ᜋ(); group++)
            {
                if (index < 0)
                {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
                }
                if (index < hxq.ᜀ(group).Count)
                {
                    return (spr⃖)hxq.ᜀ(group)[index];
                }
                index -= hxq.ᜀ(group).Count;
            }
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
    }

    internal override float TotalExtent
    {
        get
        {
            float total = 0;
            // Adds up the TotalExtent of the node in each entry, so an empty line gives 0.
            foreach (ElementEntry entry in this)
            {
                total += entry.ᜇ().TotalExtent;
            }
            return total;
        }
    }

    internal int ChildCount
    {
        get
        {
            return hxy();
        }
    }

    internal override System.Drawing.PointF Location
    {
        get
        {
            // The getter reads the first item's location, not the value the setter stored, and an
            // empty line throws through the indexer.
            return this[0].Location;
        }
        set
        {
            base.Location = value;
        }
    }

    internal int ItemCount
    {
        get
        {
            // Shortcut for a single group. Otherwise the counts of all groups are added up, which
            // is the same range the indexer walks.
            if (hxq.ᜋ() == 1)
            {
                return hxq.ᜀ(0).Count;
            }
            int count = 0;
            for (int group = 0; group < hxq.ᜋ(); group++)
            {
                count += hxq.ᜀ(group).Count;
            }
            return count;
        }
    }

    internal float Height
    {
        get
        {
            // The tallest cell wins, and the search goes one level into each TextBlock, through
            // both its own entries and GetChildren. Other kinds of node add nothing, so an empty
            // line gives 0.
            float height = 0;
            foreach (ElementEntry entry in this)
            {
                CellBox cell = entry.ᜇ() as CellBox;
                if (cell != null)
                {
                    System.Drawing.SizeF size = cell.ᜁ().ᜃ(cell.ᜍ());
                    height = System.Math.Max(height, size.Height);
                }
                else
                {
                    TextBlock block = entry.ᜇ() as TextBlock;
                    if (block != null)
                    {
                        foreach (ElementEntry item in block)
                        {
                            height = Measure(height, item);
                        }
                        foreach (ElementEntry child in block.GetChildren())
                        {
                            height = Measure(height, child);
                        }
                    }
                }
            }
            return height;
        }
    }

    /// <summary>
    /// Returns the larger of height and the cell's measured height. An entry that is not a cell
    /// leaves height unchanged.
    /// </summary>
    private static float Measure(float height, ElementEntry entry)
    {
        CellBox cell = entry.ᜇ() as CellBox;
        if (cell != null)
        {
            System.Drawing.SizeF size = cell.ᜁ().ᜃ(cell.ᜍ());
            height = System.Math.Max(height, size.Height);
        }
        return height;
    }

    static LineBox()
    {
        NoLineTop = -1f;
    }
}
