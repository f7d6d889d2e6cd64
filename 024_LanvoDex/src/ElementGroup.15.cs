/*
 * Collects text and cell elements into a group, merges elements that fall on the same line into an
 * existing scripted text element, and measures row spacing from the vertical positions of the
 * group's columns. Add is the entry point for every element: nested groups, layouts and rows are
 * flattened or wrapped until only scripted text or Cell2 elements reach the base collection.
 * GetYDifferences feeds AverageGap and RowHeight. RowHeight can also read the parent group's
 * differences through FindRowIndex when this group has too few columns of its own.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class ElementGroup : LayoutBase
{
    /// <summary>
    /// Overlap ratio that either the element or this group must reach, measured against the other,
    /// before Add tries to merge the element into an existing line.
    /// </summary>
    internal const float MinOverlap = 0.75f;

    internal const float MaxGap = 1.5f;

    internal override void Accept(ElementVisitor visitor)
    {
        // Children are visited before the group outline is drawn, so the outline sits on top of
        // them.
        base.VisitChildren(visitor);
        ElementPainter.DrawBounds(visitor, Bounds(), ElementPainter.GroupColor);
    }

    internal override bool Add(ContentElement element)
    {
        if (element is ScriptedTextElement || element is Cell2)
        {
            // The ratio is tested in both directions, so a small element inside a large group
            // still qualifies.
            if (GeometryHelper2.OverlapRatio(element, this) >= MinOverlap || GeometryHelper2.OverlapRatio(this, element) >= MinOverlap)
            {
                bool merged = false;
                // Only the first scripted text item whose position Y and bounds Y are both close
                // to the element's receives it. The bounds check allows a tolerance of 1.5.
                foreach (ElementItem item in this)
                {
                    PointF pointF = item.GetElement().GetPosition();
                    if (!GeometryHelper2.AreClose(pointF.Y, element.GetPosition().Y))
                    {
                        continue;
                    }
                    RectangleF rectangleF = item.GetElement().Bounds();
                    if (!GeometryHelper2.AreClose(rectangleF.Y, element.Bounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (item.GetElement() is ScriptedTextElement)
                    {
                        ((ScriptedTextElement)item.GetElement()).Add(element);
                        merged = true;
                        break;
                    }
                }
                if (!merged)
                {
                    base.Add(element);
                }
                // The element is consumed whether it was merged or stored, so the caller always
                // sees true.
                return true;
            }
            base.Add(element);
            return true;
        }
        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementItem item in group)
            {
                Add(item.GetElement());
            }
            return true;
        }
        ContentRow row = element as ContentRow;
        if (row != null)
        {
            // The row is wrapped and re-added, so it passes through the scripted text branch
            // above.
            ScriptedTextElement textElement = new ScriptedTextElement(row);
            Add(textElement);
            return true;
        }
        LayoutBase layout = element as LayoutBase;
        if (layout != null)
        {
            foreach (ElementItem item in layout)
            {
                Add(item.GetElement());
            }
            return true;
        }
        // Any other element type is rejected.
        return false;
    }

    internal override void AddRange(ArrayList elements)
    {
        foreach (ContentElement item in elements)
        {
            Add(item);
        }
    }

    [SpecialName]
    internal float AverageGap()
    {
        double num = 0.0;
        // With two or fewer columns the gap is 0. Otherwise the mean Y difference is divided by
        // GetLineCount.
        if (ColumnCount() > 2)
        {
            double num2 = ListMath.Average(GetYDifferences());
            return (float)(num2 / (double)GetLineCount());
        }
        return (float)num;
    }

    /// <summary>
    /// End is exclusive. For start 2 and end 5 this gives two differences, column 3 minus column 2
    /// and column 4 minus column 3. Bounds that fall outside the valid range throw
    /// ArgumentException.
    /// </summary>
    internal ArrayList GetYDifferencesInRange(int start, int end)
    {
        if (end > ColumnCount())
        {
            throw new ArgumentException("区间超出当前数据范围：" + ToString());
        }
        if (start < 0)
        {
            throw new ArgumentException("区间超出当前数据范围：" + ToString());
        }
        ArrayList arrayList = new ArrayList();
        int num = end - start - 1;
        for (int i = 0; i < num; i++)
        {
            double num2 = GetColumn(i + start + 1).GetPosition().Y - GetColumn(i + start).GetPosition().Y;
            arrayList.Add(num2);
        }
        return arrayList;
    }

    /// <summary>
    /// Yields one fewer entry than there are columns. The list is empty for zero or one column.
    /// </summary>
    internal ArrayList GetYDifferences()
    {
        double num = 0.0;
        ArrayList arrayList = new ArrayList();
        if (ColumnCount() > 1)
        {
            num = GetColumn(0).GetPosition().Y;
            for (int i = 1; i < ColumnCount(); i++)
            {
                double num2 = GetColumn(i).GetPosition().Y;
                double item = num2 - num;
                arrayList.Add(item);
                num = num2;
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Returning i - 1 gives the index in GetYDifferences of the step that ends at the matching
    /// column. The Y match is exact, with no tolerance.
    /// </summary>
    internal int FindRowIndex(ContentElement element)
    {
        for (int i = 1; i < ColumnCount(); i++)
        {
            PointF pointF = GetColumn(i).GetPosition();
            if (element.GetPosition().Y == (double)pointF.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    [SpecialName]
    internal float RowHeight()
    {
        double num = 0.0;
        if (ColumnCount() > 1)
        {
            // The average is rounded to the nearest half. For differences 12.2 and 12.6 the mean
            // 12.4 doubles to 24.8, rounds to 25 and halves to 12.5. Math.Round rounds midpoints
            // to even, so 24.5 becomes 24.
            ArrayList arrayList = GetYDifferences();
            double num3 = ListMath.Average(arrayList);
            num3 *= 2.0;
            num3 = Math.Round(num3);
            num = num3 / 2.0;
        }
        else if (GetParent() != null)
        {
            ElementGroup parent = GetParent() as ElementGroup;
            if (parent != null)
            {
                ArrayList arrayList = parent.GetYDifferences();
                int num2 = parent.FindRowIndex(this);
                num = ((num2 <= -1) ? parent.RowHeight() : ((double)arrayList[num2]));
                // A gap under 6 is replaced by this group's own height when that height exceeds
                // the gap by more than 1.
                if (num < 6.0)
                {
                    RectangleF rectangleF = Bounds();
                    if (rectangleF.Height - num > 1.0)
                    {
                        num = Bounds().Height;
                    }
                }
            }
        }
        if (num == 0.0)
        {
            if (ColumnCount() == 1)
            {
                for (int i = 0; i < GetColumn(0).CellCount(); i++)
                {
                    Cell2 cell = GetColumn(0).GetCell(i) as Cell2;
                    if (cell == null)
                    {
                        // Non-Cell2 cells count with their height plus 0.5. Cell2 cells count as
                        // 1.0, so any cell sets a nonzero height.
                        num = Math.Max(num, GetColumn(0).GetCell(i).Bounds().Height + 0.5);
                    }
                    else
                    {
                        num = Math.Max(num, 1.0);
                    }
                }
            }
            if (num == 0.0)
            {
                num = 12.0;
            }
        }
        if (num < 0.0)
        {
            return 0;
        }
        // The cast truncates, so 12.5 returns 12.
        int result = (int)num;
        return result;
    }

    [SpecialName]
    internal HorizontalAlignmentEnum Alignment()
    {
        return DetectAlignment();
    }

    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    internal float GetFirstWidth()
    {
        if (ColumnCount() == 0)
        {
            // An empty group has width 0 instead of reading a missing first column.
            return 0f;
        }
        return GetColumn(0).GetWidth();
    }
}
