/*
 * Groups layout items, such as text lines and object elements, into a vertically stacked
 * collection of cells and derives line spacing from their positions. Add is the entry point: it
 * merges an item into an existing text line sharing its baseline, appends it as a new cell, or
 * flattens nested groups and content blocks into this one. GetGaps turns consecutive item Y
 * positions into spacing values, which AverageGap and ContentHeight reduce to a single height. A
 * group with at most one item borrows its height from the matching gap in a parent SpacedGroup.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class SpacedGroup : Group
{
    /// <summary>
    /// Threshold compared with GeometryUtil.Gap in Add; at or above it, an item is first offered to
    /// an existing text line on the same row.
    /// </summary>
    internal static float MinGap = 0.75f;

    internal static float LineTolerance = 1.5f;

    internal override void Draw(Canvas2 canvas)
    {
        // The base content is drawn first so the bounding rectangle outline is painted over it.
        base.Draw(canvas);

        DrawingHelper.DrawRectangle(canvas, this.Bounds, DrawingHelper.DefaultPen);
    }

    internal override bool Add(ILayoutItem item)
    {
        // Leaf items always return true, whether they were merged into a line or appended as a new
        // cell.
        if (item is TextLine || item is ObjectElement)
        {
            if (GeometryUtil.Gap(item, this) >= MinGap || GeometryUtil.Gap(this, item) >= MinGap)
            {
                bool merged = false;

                // Only the first cell that matches all three checks receives the item, because the
                // loop breaks after merging.
                foreach (Cell cell in this)
                {
                    PointF pos = cell.Content.Position;

                    if (!GeometryUtil.NearlyEqual(pos.Y, item.Position.Y))
                    {
                        continue;
                    }

                    RectangleF rect = cell.Content.Bounds;

                    // Bounds tops must also agree within 1.5, so items with the same position but
                    // different extents stay on separate lines.
                    if (!GeometryUtil.NearlyEqual(rect.Y, item.Bounds.Y, 1.5))
                    {
                        continue;
                    }

                    if (!(cell.Content is TextLine))
                    {
                        continue;
                    }

                    ((TextLine)cell.Content).Add(item);
                    merged = true;
                    break;
                }

                if (!merged)
                {
                    base.Add(item);
                }
            }
            else
            {
                base.Add(item);
            }

            return true;
        }

        // SpacedGroup is tested before Group; both flatten their cells through this.Add, so nested
        // contents are merged or appended one by one.
        SpacedGroup group = item as SpacedGroup;
        if (group != null)
        {
            foreach (Cell cell in group)
            {
                this.Add(cell.Content);
            }

            return true;
        }

        ContentBlock block = item as ContentBlock;
        if (block != null)
        {
            // A content block is wrapped in a new TextLine and re-enters Add through the leaf
            // branch.
            TextLine line = new TextLine(block);
            this.Add((ILayoutItem)line);

            return true;
        }

        Group other = item as Group;
        if (other != null)
        {
            foreach (Cell cell in other)
            {
                this.Add(cell.Content);
            }

            return true;
        }

        return false;
    }

    internal override void AddRange(ArrayList items)
    {
        // Each item goes through Add, so merging and flattening apply; false results for
        // unsupported items are ignored.
        foreach (ILayoutItem item in items)
        {
            this.Add(item);
        }
    }

    internal float AverageGap
    {
        get
        {
            double gap;

            // With two or fewer items the result is 0 rather than a value from too few gaps.
            if (this.Count > 2)
            {
                gap = MathUtil.GetLineHeigth(this.GetGaps());
                gap /= this.Scale();
            }
            else
            {
                gap = 0d;
            }

            return (float)gap;
        }
    }

    internal ArrayList GetGaps(int n, int ni)
    {
        // Throws when n is negative or ni exceeds Count; when ni is at most n + 1 the list is
        // empty.
        if (n < 0 || ni > this.Count)
        {
            throw new System.ArgumentException("n" + this.ToString());
        }

        ArrayList ls = new ArrayList();

        // Covers items n through ni - 1: for n = 2 and ni = 5 it yields Y(3) - Y(2) and Y(4) -
        // Y(3).
        int length = ni - n - 1;

        for (int i = 0; i < length; i++)
        {
            PointF p1 = this.ItemAt(i + n + 1).Position;
            PointF p2 = this.ItemAt(i + n).Position;

            double h = p1.Y - p2.Y;

            ls.Add(h);
        }

        return ls;

    }

    internal ArrayList GetGaps()
    {


        ArrayList lineHeights = new ArrayList();

        double last = 0;
        // Entry i - 1 holds Y(i) - Y(i - 1), so Count items give Count - 1 gaps and fewer than two
        // give an empty list.
        if (this.Count > 1)
        {
            last = this.ItemAt(0).Position.Y;
            for (int i = 1; i < this.Count; i++)
            {
                double now = this.ItemAt(i).Position.Y;

                double lh = now - last;


                lineHeights.Add(lh);

                last = now;
            }
        }

        return lineHeights;

    }

    internal int IndexOf(ILayoutItem item)
    {

        // Index 0 is skipped and i - 1 is returned, so the result indexes the gap above the first
        // later item whose Y exactly equals the given item's Y, matching GetGaps.
        for (int i = 1; i < this.Count; i++)
        {
            PointF nowtopPoints = this.ItemAt(i).Position;

            if (nowtopPoints.Y != item.Position.Y)
            {
                continue;
            }

            return i - 1;

        }

        return -1;
    }

    /// <summary>
    /// 行高
    /// </summary>
    internal float ContentHeight
    {
        get
        {
            double height = 0d;

            //如果行数小于2
            if (this.Count <= 1)
            {
                if (this.Parent != null)
                {
                    SpacedGroup parent = this.Parent as SpacedGroup;

                    if (parent != null)
                    {
                        ArrayList gaps = parent.GetGaps();
                        int index = parent.IndexOf(this);

                        if (index <= -1)
                        {
                            // Without an exact Y match, the parent's own ContentHeight is used.
                            height = parent.ContentHeight;
                        }
                        else
                        {
                            height = (double)gaps[index];
                        }

                        // A small gap is replaced by the group's real height: a gap of 4 with a
                        // bounds height of 10 yields 10.
                        if (height < 6d && this.Bounds.Height - height > 1d)
                        {
                            height = this.Bounds.Height;
                        }
                    }
                }
            }
            else
            {
                height = MathUtil.GetLineHeigth(this.GetGaps());
                // Rounds to the nearest half: 13.3 becomes 27 / 2 = 13.5, which the final int cast
                // truncates to 13.
                height = Math.Round(height * 2.0);
                height = height / 2.0;
            }

            if (height == 0d && this.Count == 1)
            {
                // A single item with no gap takes its tallest non-object element plus 0.5; object
                // elements contribute at least 1.
                for (int i = 0; i < this.ItemAt(0).ElementCount; i++)
                {
                    ObjectElement element = this.ItemAt(0).ItemAt(i) as ObjectElement;

                    if (element == null)
                    {
                        height = Math.Max(height, this.ItemAt(0).ItemAt(i).Bounds.Height + 0.5);
                    }
                    else
                    {
                        height = Math.Max(height, 1d);
                    }
                }
            }

            if (height == 0d)
            {
                // Groups with no usable measurement, including empty groups without a parent,
                // default to 12.
                height = 12d;
            }

            if (height < 0d)
            {
                return 0;
            }

            return (int)height;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return this.HorizontalAlignData();
        }
    }

    private HorizontalAlignmentEnum HorizontalAlignData()
    {
        // Always Left; no item data is examined.
        return HorizontalAlignmentEnum.Left;
    }

    private bool GetErrArea(out ArrayList ls, out ArrayList lind, out ArrayList le)
    {
        ls = new ArrayList();
        lind = new ArrayList();
        le = new ArrayList();


        bool ind = true;
        for (int b = 0; b < this.Count; b++)
        {
            for (int c = 0; c < this.ItemAt(b).ElementCount; c++)
            {
                // Any object element in any item makes the method return false with all three
                // lists empty.
                if (this.ItemAt(b).ItemAt(c) is ObjectElement)
                {
                    ind = false;
                    break;
                }
            }
        }

        if (!ind)
        {
            return ind;
        }

        ind = false;
        for (int i = 0; i < this.Count; i++)
        {

            ls.Add(Math.Abs((double)this.ItemAt(i).Bounds.Left - this.Bounds.Left));

            // The last item gets only a left offset when there are several items; a single item
            // gets all three, so the result is true whenever Count is at least 1.
            if (i == this.Count - 1 && this.Count != 1)
            {
                continue;
            }

            le.Add(Math.Abs((double)this.ItemAt(i).Bounds.Right - this.Bounds.Right));

            lind.Add(Math.Abs((double)this.ItemAt(i).Location.X - this.Location.X));

            ind = true;

        }


        return ind;
    }
}
