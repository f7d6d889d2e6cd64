/*
 * Collects layout elements into a group of text rows and derives line metrics from the rows'
 * anchor positions. AddElement routes each incoming element. Runs and positioned items that
 * overlap the group strongly are merged into a run already on the same line. Images are wrapped in
 * a run first, and nested groups are flattened by re-adding their members one at a time.
 * UpdateAnchor produces the row-to-row vertical gaps that UpdateFillRatio and UpdateAverageSpacing
 * build on, and a group with at most one row falls back to its parent group's gaps when estimating
 * spacing.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup : ElementGroup2
{
    /// <summary>
    /// Minimum overlap ratio, tested in either direction, at which AddElement tries to merge into
    /// an existing run; shared by every instance.
    /// </summary>
    internal static float OverlapThreshold;
    internal static float SecondaryThreshold;

    static ElementGroup()
    {
        OverlapThreshold = 0.75f;
        SecondaryThreshold = 1.5f;
    }

    public ElementGroup()
    {
    }

    internal override void Draw(CanvasBlock canvas)
    {
        base.Draw(canvas);
        RenderHelper.DrawOutline(canvas, this.Bounds(), RenderHelper.GroupOutlineColor);
    }

    internal override bool AddElement(LayoutElement element)
    {
        bool added = true;
        // A MergedRun is itself an ElementGroup2 (see the cast below), so this test must come
        // before the final ElementGroup2 branch, which would otherwise split the run into its
        // items.
        if (element is MergedRun || element is IPositionedElement)
        {
            // Overlap is checked both ways, so a small element inside a large group, or the
            // reverse, qualifies when either ratio reaches 0.75.
            if (GeometryUtil.OverlapRatio(element, this) >= OverlapThreshold
                || GeometryUtil.OverlapRatio(this, element) >= OverlapThreshold)
            {
                bool merged = false;
                // The target must be an existing MergedRun whose location Y nearly matches and
                // whose bounds Y agree within 1.5; the first such member takes the element and the
                // search stops.
                foreach (ElementLocation location in this)
                {
                    PointF anchor = location.Element().GetLocation();
                    if (!GeometryUtil.NearlyEqual(anchor.Y, element.GetLocation().Y))
                        continue;
                    RectangleF bounds = location.Element().CurrentBounds();
                    if (!GeometryUtil.NearlyEqual(bounds.Y, element.CurrentBounds().Y, 1.5))
                        continue;
                    if (!(location.Element() is MergedRun))
                        continue;
                    ((ElementGroup2)(MergedRun)location.Element()).AddElement(element);
                    merged = true;
                    break;
                }
                if (!merged)
                    base.AddElement(element);
            }
            else
            {
                base.AddElement(element);
            }
            // Every accepting path reports true; only an unrecognised type yields false.
            return added;
        }

        // Nested groups are flattened by sending each member back through AddElement, so runs
        // among them still get the same-line merge.
        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementLocation location in group)
                this.AddElement(location.Element());
            return added;
        }

        ImageElement image = element as ImageElement;
        if (image != null)
        {
            // Wrapping the image in a run sends it through the MergedRun branch on the recursive
            // call.
            MergedRun run = new MergedRun(image);
            this.AddElement((LayoutElement)run);
            return added;
        }

        ElementGroup2 other = element as ElementGroup2;
        if (other == null)
            return false;
        foreach (ElementLocation location in other)
            this.AddElement(location.Element());
        return added;
    }

    internal override void AddRows(ArrayList rows)
    {
        foreach (LayoutElement item in rows)
            this.AddElement(item);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float UpdateFillRatio()
    {
        double ratio;
        if (this.RowCount() > 2)
        {
            // The mean row-to-row gap is divided by the average spacing. For example, anchors at Y
            // 10, 22 and 34 give gaps of 12 and 12, and with a spacing of 12 the ratio is 1.
            // Groups of two rows or fewer report 0.
            ratio = MathUtil2.Average(this.UpdateAnchor());
            ratio /= this.AverageSpacing();
        }
        else
        {
            ratio = 0.0;
        }
        return (float)ratio;
    }

    internal ArrayList GetDifferences(int startIndex, int endIndex)
    {
        // startIndex is inclusive and endIndex exclusive, so endIndex may equal RowCount.
        if (startIndex < 0 || endIndex > this.RowCount())
            throw new ArgumentException(string.Concat(PdfNamedAction.DecodeString("", 19), this.ToString()));

        ArrayList differences = new ArrayList();
        // A range yields one gap fewer than it has rows. For example, start 1 and end 4 give the
        // gaps from row 1 to 2 and from row 2 to 3. A range of one row or fewer gives an empty
        // list.
        int count = endIndex - startIndex - 1;
        for (int i = 0; i < count; i++)
        {
            PointF next = this.GetRow(i + startIndex + 1).AnchorPoint();
            PointF current = this.GetRow(i + startIndex).AnchorPoint();
            double difference = next.Y - current.Y;
            differences.Add((object)difference);
        }
        return differences;
    }

    internal ArrayList UpdateAnchor()
    {
        ArrayList differences = new ArrayList();
        // Gaps need two rows: n rows give n-1 entries, and entry k is the Y distance from row k to
        // row k+1.
        if (this.RowCount() <= 1)
            return differences;

        double previous = this.GetRow(0).AnchorPoint().Y;
        for (int i = 1; i < this.RowCount(); i++)
        {
            double current = this.GetRow(i).AnchorPoint().Y;
            double difference = current - previous;
            differences.Add((object)difference);
            previous = current;
        }
        return differences;
    }

    internal int IndexOfRow(LayoutElement element)
    {
        // The search starts at row 1 and returns one less than the matching row, which is the
        // UpdateAnchor entry for the gap leading into that row. Row 0 is never compared, and the Y
        // test is exact equality.
        int index = 1;
        while (index < this.RowCount())
        {
            PointF anchor = this.GetRow(index).AnchorPoint();
            if (anchor.Y == element.GetLocation().Y)
                return index - 1;
            index++;
        }
        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float UpdateAverageSpacing()
    {
        double spacing = 0.0;
        if (this.RowCount() > 1)
        {
            ArrayList differences = this.UpdateAnchor();
            // The mean gap is rounded to the nearest half unit by doubling, rounding and halving,
            // so 12.3 becomes 24.6, then 25, then 12.5. Math.Round's default rounds midpoints to
            // even, so 12.25 ends as 12.
            spacing = MathUtil2.Average(differences);
            spacing *= 2.0;
            spacing = Math.Round(spacing);
            spacing /= 2.0;
        }
        else if (this.Parent() != null)
        {
            // A group with at most one row borrows from a parent ElementGroup: it takes the gap
            // leading into its own row, or the parent's average spacing when its row is not found.
            ElementGroup parent = this.Parent() as ElementGroup;
            if (parent != null)
            {
                ArrayList parentDifferences = parent.UpdateAnchor();
                int rowIndex = parent.IndexOfRow((LayoutElement)this);
                if (rowIndex <= -1)
                    spacing = parent.UpdateAverageSpacing();
                else
                    spacing = (double)parentDifferences[rowIndex];

                // A borrowed gap under 6 is replaced by the group's own height when that height
                // exceeds the gap by more than 1; for example, a gap of 4 and a height of 10 give
                // 10.
                if (spacing < 6.0)
                {
                    RectangleF bounds = this.Bounds();
                    if (bounds.Height - spacing > 1.0)
                        spacing = this.Bounds().Height;
                }
            }
        }

        if (spacing == 0.0)
        {
            // If spacing is still 0, a single row takes its tallest item's height plus 0.5,
            // counting positioned items as 1. Any other group, including an empty one, defaults to
            // 12.
            if (this.RowCount() == 1)
            {
                for (int i = 0; i < this.GetRow(0).ItemCount(); i++)
                {
                    IPositionedElement positioned = this.GetRow(0).GetItem(i) as IPositionedElement;
                    if (positioned == null)
                        spacing = Math.Max(spacing, (double)this.GetRow(0).GetItem(i).CurrentBounds().Height + 0.5);
                    else
                        spacing = Math.Max(spacing, 1.0);
                }
            }
            if (spacing == 0.0)
                spacing = 12.0;
        }

        // Negative values clamp to 0, and the cast truncates, so the 12.5 from the rounding
        // example is returned as 12.
        if (spacing < 0.0)
            return 0;
        return (int)spacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal HorizontalAlignmentEnum UpdateLayout()
    {
        // Resolves to Left for every group.
        return this.ResolveAlignment();
    }

    private HorizontalAlignmentEnum ResolveAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    private bool TryGetRowOffsets(out ArrayList leftOffsets, out ArrayList centerOffsets, out ArrayList rightOffsets)
    {
        // Offsets are computed only when no row holds a positioned element. The break leaves just
        // the inner loop, but result stays false, so the method returns false with empty lists.
        bool result = true;
        leftOffsets = new ArrayList();
        centerOffsets = new ArrayList();
        rightOffsets = new ArrayList();

        for (int row = 0; row < this.RowCount(); row++)
        {
            for (int item = 0; item < this.GetRow(row).ItemCount(); item++)
            {
                if (this.GetRow(row).GetItem(item) is IPositionedElement)
                {
                    result = false;
                    break;
                }
            }
        }

        if (!result)
            return result;

        result = false;
        for (int index = 0; index < this.RowCount(); index++)
        {
            leftOffsets.Add((object)Math.Abs((double)this.GetRow(index).Bounds().Left - this.Bounds().Left));
            // The last row of a multi-row group gets a left offset but no right or center offset,
            // so those lists hold one entry fewer than leftOffsets.
            if (index == this.RowCount() - 1 && this.RowCount() != 1)
                continue;
            rightOffsets.Add((object)Math.Abs((double)this.GetRow(index).Bounds().Right - this.Bounds().Right));
            centerOffsets.Add((object)Math.Abs((double)this.GetRow(index).ReferencePoint().X - this.ReferencePoint().X));
            // This is true once any right and center offset is recorded, which happens for any
            // group with at least one row.
            result = true;
        }
        return result;
    }

    internal float UpdateCentroid()
    {
        // An empty group gives 0; otherwise the first row's MaxHeight is returned.
        if (this.RowCount() == 0)
            return 0f;
        FlowBlock row = this.GetRow(0);
        return row.MaxHeight();
    }
}
