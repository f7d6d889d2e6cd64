/*
 * Builds a text block out of lines, glyphs, fragments and nested groups, and measures it from the
 * Y positions of its items. Visit routes each incoming element: it merges a line or glyph into an
 * existing line at the same height, flattens nested groups, and wraps fragments in new lines. The
 * Y gaps between consecutive items feed the line-spacing and column-height figures. A block with
 * one item borrows its height from the matching gap in its parent block.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class TextBlock : ElementGroup {
    internal override void Render(RenderContext context)
    {
        // The base group renders first, so the block outline is drawn on top of its children.
        base.Render(context);
        LayoutHelper.DrawRectangle(context, Bounds(), LayoutHelper.BlockColor);
    }
    internal override bool Visit(IElement element)
    {
        bool accepted = true;
        if (element is TextLine || element is Glyph)
        {
            // An element that overlaps this block by less than LowRatio in both directions skips
            // the line search below and goes straight to the base Visit.
            if (GeometryUtil.OverlapRatio(element, this) < LowRatio && GeometryUtil.OverlapRatio(this, element) < LowRatio)
            {
                base.Visit(element);
                return accepted;
            }
            bool merged = false;
            foreach (ElementNode node in this)
            {
                PointF location = node.Element().Location();
                if (!GeometryUtil.NearlyEqual(location.Y, element.Location().Y))
                {
                    continue;
                }
                RectangleF bounds = node.Element().Bounds();
                // Both the location Y and the bounds Y must match; the bounds check allows a
                // tolerance of 1.5.
                if (!GeometryUtil.NearlyEqual(bounds.Y, element.Bounds().Y, 1.5))
                {
                    continue;
                }
                if (!(node.Element() is TextLine))
                {
                    continue;
                }
                ((ElementGroup)(TextLine)node.Element()).Visit(element);
                merged = true;
                break;
            }
            if (!merged)
            {
                base.Visit(element);
            }
            return accepted;
        }
        // Nested blocks and groups are flattened by visiting each child one at a time, which runs
        // every child through the same merge rules.
        TextBlock block = element as TextBlock;
        if (block != null)
        {
            foreach (ElementNode node in block)
            {
                Visit(node.Element());
            }
            return accepted;
        }
        Fragment fragment = element as Fragment;
        if (fragment != null)
        {
            // A fragment is wrapped in a new TextLine and visited again, so it takes the line
            // branch above.
            TextLine line = new TextLine(fragment);
            Visit((IElement)line);
            return accepted;
        }
        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementNode node in group)
            {
                Visit(node.Element());
            }
            return accepted;
        }
        // Any other element type is rejected, and false tells the caller it was not taken.
        accepted = false;
        return accepted;
    }
    internal override void VisitAll(ArrayList elements)
    {
        foreach (IElement element in elements)
        {
            Visit(element);
        }
    }
    internal float LineSpacing()
    {
        double spacing;
        // Two or fewer items give a spacing of 0. Otherwise, if MathUtil.Average returns 12 for
        // the gaps and FontSize() is 10, the result is 1.2.
        if (ItemCount() > 2)
        {
            spacing = MathUtil.Average(GetYDifferences());
            spacing /= FontSize();
        }
        else
        {
            spacing = 0.0;
        }
        return (float)spacing;
    }
    internal ArrayList GetRangeDifferences(int start, int end)
    {
        if (start < 0 || end > ItemCount())
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 14) + ToString());
        }
        ArrayList differences = new ArrayList();
        // The end index is exclusive. For start 1 and end 4, count is 2, giving Y2-Y1 and Y3-Y2.
        // If start is at least end, the list is empty.
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            double difference = ItemAt(i + start + 1).Location().Y - ItemAt(i + start).Location().Y;
            differences.Add(difference);
        }
        return differences;
    }
    internal ArrayList GetYDifferences()
    {
        ArrayList differences = new ArrayList();
        if (ItemCount() > 1)
        {
            double previousY = ItemAt(0).Location().Y;
            for (int i = 1; i < ItemCount(); i++)
            {
                double currentY = ItemAt(i).Location().Y;
                differences.Add(currentY - previousY);
                previousY = currentY;
            }
        }
        return differences;
    }
    internal int IndexOf(IElement element)
    {
        // A return of i-1 is the index in GetYDifferences of the gap that ends at item i. Item 0
        // is never matched, and the Y comparison is exact.
        for (int i = 1; i < ItemCount(); i++)
        {
            PointF location = ItemAt(i).Location();
            if ((double)location.Y == (double)element.Location().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }
    internal float ColumnHeight()
    {
        double height = 0.0;
        if (ItemCount() > 1)
        {
            ArrayList differences = GetYDifferences();
            height = MathUtil.Average(differences);
            // This rounds to the nearest half. For example, 12.3 becomes 24.6, then 25, then 12.5.
            // Math.Round rounds midpoints to even, so 12.25 becomes 12.
            height *= 2.0;
            height = Math.Round(height);
            height /= 2.0;
        }
        else if (Parent() != null)
        {
            TextBlock parent = Parent() as TextBlock;
            if (parent != null)
            {
                ArrayList differences = parent.GetYDifferences();
                int index = parent.IndexOf((IElement)this);
                if (index > -1)
                {
                    height = (double)differences[index];
                }
                else
                {
                    height = parent.ColumnHeight();
                }
                // A parent gap under 6 that is more than 1 below this block's own height is
                // replaced by that height.
                if (height < 6.0 && Bounds().Height - height > 1.0)
                {
                    height = Bounds().Height;
                }
            }
        }
        if (height == 0.0)
        {
            if (ItemCount() == 1)
            {
                // When no gap is found, each glyph in the first line counts as at least 1, and
                // each other item counts as its height plus 0.5.
                for (int i = 0; i < ItemAt(0).ItemCount(); i++)
                {
                    Glyph glyph = ItemAt(0).ItemAt(i) as Glyph;
                    if (glyph != null)
                    {
                        height = Math.Max(height, 1.0);
                    }
                    else
                    {
                        RectangleF bounds = ItemAt(0).ItemAt(i).Bounds();
                        height = Math.Max(height, bounds.Height + 0.5);
                    }
                }
            }
            if (height == 0.0)
            {
                // If nothing gives a height, 12 is the default.
                height = 12.0;
            }
        }
        int result;
        if (height < 0.0)
        {
            result = 0;
        }
        else
        {
            // The cast truncates, so a rounded 12.5 returns 12.
            result = (int)height;
        }
        return result;
    }
    internal HorizontalAlignmentEnum Alignment()
    {
        return DetectAlignment();
    }
    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
    internal float FirstItemHeight()
    {
        if (ItemCount() == 0)
        {
            // An empty block reports a height of 0 instead of reading a missing first item.
            return 0f;
        }
        ElementList first = ItemAt(0);
        return first.Height();
    }

    static TextBlock()
    {
        // LowRatio is the overlap threshold that Visit checks.
        LowRatio = 0.75f;
        HighRatio = 1.5f;
    }
}
