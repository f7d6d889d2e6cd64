/*
 * Groups layout boxes that share a horizontal band into one row and measures the vertical spacing
 * between them. Add sorts incoming boxes by type: cells and rows that overlap the row enough are
 * merged into an existing cell at the same top edge, and row, list and group containers are
 * flattened or wrapped in a cell. Differences, DifferencesBetween and IndexOfSpacing read the Y
 * gaps between consecutive items, and ContentHeight builds on them. For a row with fewer than two
 * items, ContentHeight falls back to the parent row's gaps and then to fixed defaults.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex;

internal class ElementRow : ElementList
{
    internal static float MinimumOverlap;
    internal static float VerticalTolerance;

    static ElementRow()
    {
        // Overlap threshold used by Add: a box joins the row's cell-matching path when either box
        // covers at least this share of the other.
        MinimumOverlap = 0.75f;
        VerticalTolerance = 1.5f;
    }
    internal override void Draw(LayoutContext2 context)
    {
        // Draws the children first, then outlines the row's bounds with the frame pen.
        base.Draw(context);
        LayoutHelper.DrawFrame(context, this.GetBounds(), LayoutHelper.FramePen);
    }

    internal override bool Add(LayoutBox box)
    {
        // Stays true for every handled box type; only an unrecognised type makes Add return false.
        bool flag1 = true;
        if (box is Cell || box is Row)
        {
            if (Geometry.OverlapRatio(box, this) >= ElementRow.MinimumOverlap || Geometry.OverlapRatio(this, box) >= ElementRow.MinimumOverlap)
            {
                bool flag2 = false;
                // Looks for an existing item whose top edge nearly matches the new box, first by
                // location and then by bounds within 1.5. Only a Cell item absorbs the box;
                // otherwise the box is appended as a new item.
                foreach (LayoutNode node in this)
                {
                    PointF nodeLocation = node.GetBox().GetLocation();
                    if (!Geometry.NearlyEqual(nodeLocation.Y, box.GetLocation().Y))
                    {
                        continue;
                    }
                    RectangleF nodeBounds = node.GetBox().GetBounds();
                    if (!Geometry.NearlyEqual(nodeBounds.Y, box.GetBounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (node.GetBox() is Cell)
                    {
                        ((Cell)node.GetBox()).Add(box);
                        flag2 = true;
                        break;
                    }
                }
                if (flag2 == false)
                {
                    base.Add(box);
                }
            }
            else
            {
                base.Add(box);
            }
        }
        else if (box is ElementRow)
        {
            foreach (LayoutNode node in (box as ElementRow))
            {
                this.Add(node.GetBox());
            }
        }
        else if (box is ElementGroup)
        {
            ElementGroup group = (ElementGroup)box;
            Cell cell;
            // A group is never added directly; it is wrapped in a new Cell, which then goes
            // through the Cell path above.
            cell = new Cell(group);
            this.Add(cell);
        }
        else if (box is ElementList)
        {
            foreach (LayoutNode node in (box as ElementList))
            {
                this.Add(node.GetBox());
            }
        }
        else
        {
            flag1 = false;
        }
        return flag1;
    }

    internal override void AddRange(ArrayList boxes)
    {
        foreach (LayoutBox box in boxes)
        {
            this.Add(box);
        }
    }
    internal float AverageSpacing()
    {
        double spacing = 0.0;
        // Needs more than two items; otherwise the result is 0.
        if (this.ItemCount() > 2)
        {
            spacing = Statistics.Sum(this.Differences());
            spacing = spacing / this.SpacingCount();
        }
        return (float)spacing;
    }

    internal ArrayList DifferencesBetween(int start, int end)
    {
        if (start < 0 || end > this.ItemCount())
        {
            throw new ArgumentException("index:" + this.ToString());
        }
        ArrayList differences = new ArrayList();
        // Yields end - start - 1 gaps between the items from start to end - 1, for example start 1
        // and end 4 give the gaps item2 - item1 and item3 - item2. The result is empty when end <=
        // start + 1.
        int count = end - start - 1;
        for (int j = 0; j < count; j++)
        {
            float nextY = this.ItemAt(j + start + 1).GetLocation().Y;
            double difference = nextY - this.ItemAt(j + start).GetLocation().Y;
            differences.Add(difference);
        }
        return differences;
    }

    internal ArrayList Differences()
    {
        double previousY = 0.0;
        ArrayList arrayList1 = new ArrayList();
        // For Y values 10, 22 and 35 this returns 12 and 13. With fewer than two items the list is
        // empty.
        if (this.ItemCount() > 1)
        {
            previousY = this.ItemAt(0).GetLocation().Y;
            for (int i = 1; i < this.ItemCount(); i++)
            {
                double currentY = this.ItemAt(i).GetLocation().Y;
                double difference = currentY - previousY;
                arrayList1.Add(difference);
                previousY = currentY;
            }
        }
        return arrayList1;
    }

    internal int IndexOfSpacing(LayoutBox box)
    {
        // Starts at 1 and returns position - 1, the index of the gap that ends at the matching
        // item, so item 0 never matches. The Y comparison is exact, with no tolerance.
        int position = 1;
        while (position < this.ItemCount())
        {
            PointF location = this.ItemAt(position).GetLocation();
            if (location.Y != box.GetLocation().Y)
            {
                position++;
                continue;
            }
            return position - 1;
        }
        return -1;
    }
    internal float ContentHeight()
    {
        double height = 0.0;
        if (this.ItemCount() > 1)
        {
            ArrayList differences = this.Differences();
            height = Statistics.Sum(differences);
            // Rounds the summed gaps to the nearest 0.5, for example 12.3 becomes 24.6, then 25,
            // then 12.5. The int cast at the end then truncates this to 12.
            height = height * 2.0;
            height = Math.Round(height);
            height = height / 2.0;
        }
        else if (this.GetParent() != null)
        {
            ElementRow parent = this.GetParent() as ElementRow;
            if (parent != null)
            {
                ArrayList parentDifferences = parent.Differences();
                int index = parent.IndexOfSpacing((LayoutBox)this);
                if (index > -1)
                {
                    height = (double)parentDifferences[index];
                }
                else
                {
                    height = parent.ContentHeight();
                }
                // A gap under 6 that is more than 1 smaller than the row's own height is replaced
                // by that height.
                if (height < 6.0 && this.GetBounds().Height - height > 1.0)
                {
                    height = this.GetBounds().Height;
                }
            }
        }

        if (height == 0.0)
        {
            if (this.ItemCount() == 1)
            {
                // Uses the tallest child plus 0.5; a Row child counts as only 1. The value 12 is
                // the final fallback.
                for (int i = 0; i < this.ItemAt(0).ChildCount(); i++)
                {
                    if (this.ItemAt(0).ChildAt(i) is Row)
                    {
                        height = Math.Max(height, 1.0);
                    }
                    else
                    {
                        height = Math.Max(height, this.ItemAt(0).ChildAt(i).GetBounds().Height + 0.5);
                    }
                }
            }
            if (height == 0.0)
            {
                height = 12.0;
            }
        }
        if (height < 0.0)
        {
            return 0;
        }
        return (int)height;
    }
    internal HorizontalAlignmentEnum Alignment()
    {
        return this.DetectAlignment();
    }
    private HorizontalAlignmentEnum DetectAlignment()
    {
        // Always reports Left; the alignment is not computed from the items.
        return HorizontalAlignmentEnum.Left;

    }
}
