/*
 * Holds the paragraphs and blocks of one column and derives line metrics from the vertical anchors
 * of its items. AddElement sorts incoming elements by kind: it flattens nested groups, wraps loose
 * collections in a paragraph, and merges a paragraph or block into an existing paragraph on the
 * same line. ComputeGaps yields the anchor-to-anchor gaps that SpacingRatio, ComputeDeltas and
 * ContentHeight build on. A column with one item or none borrows its height from its parent column
 * through IndexOf.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ColumnLayout : PageElementGroup
{
    internal static readonly float MinOverlap = 0.75f;
    internal static readonly float LineTolerance = 1.5f;

    internal override void RenderTo(DrawContext context)
    {
        // Children are drawn first so the column outline lands on top of them.
        base.RenderTo(context);
        RenderHelper.DrawBounds(context, Bounds(), RenderHelper.ColumnColor);
    }

    internal override bool AddElement(PageElement element)
    {
        if (element is ParagraphElement || element is BlockElement)
        {
            // Overlap is tested in both directions, so a small element largely inside the column
            // counts as well as a column largely covered by the element.
            if (GeometryHelper.OverlapRatio(element, this) >= MinOverlap
                || GeometryHelper.OverlapRatio(this, element) >= MinOverlap)
            {
                bool merged = false;
                foreach (ElementBox box in this)
                {
                    if (!GeometryHelper.NearlyEqual(box.Element().Anchor().Y, element.Anchor().Y))
                        continue;
                    // The top edge must match within 1.5 as well as the anchor, so elements that
                    // share a baseline but start at different heights are kept apart.
                    if (!GeometryHelper.NearlyEqual(box.Element().Bounds().Y, element.Bounds().Y, 1.5))
                        continue;
                    ParagraphElement paragraph = box.Element() as ParagraphElement;
                    if (paragraph == null)
                        continue;
                    paragraph.AddElement(element);
                    merged = true;
                    break;
                }
                if (!merged)
                {
                    base.AddElement(element);
                }
                return true;
            }

            base.AddElement(element);
            return true;
        }

        // Nested columns and other groups are flattened by re-adding each child, so every child
        // passes through the merge rules above.
        ColumnLayout column = element as ColumnLayout;
        if (column != null)
        {
            foreach (ElementBox box in column)
            {
                AddElement(box.Element());
            }
            return true;
        }

        ElementCollection collection = element as ElementCollection;
        if (collection != null)
        {
            // The collection becomes a paragraph and then takes the paragraph branch.
            ParagraphElement paragraph = new ParagraphElement(collection);
            AddElement(paragraph);
            return true;
        }

        PageElementGroup group = element as PageElementGroup;
        if (group != null)
        {
            foreach (ElementBox box in group)
            {
                AddElement(box.Element());
            }
            return true;
        }

        return false;
    }

    internal override void AddRange(ArrayList list)
    {
        foreach (PageElement element in list)
        {
            AddElement(element);
        }
    }

    internal float SpacingRatio()
    {
        double ratio;
        if (Count() > 2)
        {
            // For example, anchors at 0, 14 and 30 give gaps 14 and 16, so the average is 15; with
            // an average height of 10 the ratio is 1.5.
            ratio = MathHelper.Average(ComputeGaps());
            ratio /= AverageHeight();
        }
        else
        {
            ratio = 0;
        }
        return (float)ratio;
    }

    internal ArrayList ComputeDeltas(int rowIndex, int colIndex)
    {
        if (rowIndex < 0 || colIndex > Count()) throw new ArgumentException("The value of rowIndex should not be less than 0." + ToString());

        ArrayList sizeList = new ArrayList();
        // Returns colIndex - rowIndex - 1 gaps starting at rowIndex; for example, rowIndex 1 and
        // colIndex 4 give Y(2)-Y(1) and Y(3)-Y(2). The result is empty when colIndex is at most
        // rowIndex + 1.
        int indent = colIndex - rowIndex - 1;
        for (int i = 0; i < indent; i++)
        {
            double height = ItemAt(i + rowIndex + 1).Anchor().Y - ItemAt(i + rowIndex).Anchor().Y;
            sizeList.Add(height);
        }
        return sizeList;
    }

    internal ArrayList ComputeGaps()
    {
        ArrayList sizeList = new ArrayList();
        if (Count() > 1)
        {
            double prevOffset = ItemAt(0).Anchor().Y;
            for (int i = 1; i < Count(); i++)
            {
                double offset = ItemAt(i).Anchor().Y;
                double size = offset - prevOffset;
                sizeList.Add(size);
                prevOffset = offset;
            }
        }
        return sizeList;
    }

    internal int IndexOf(PageElement element)
    {
        // Returns i - 1 so that the result indexes ComputeGaps, where gap i - 1 ends at item i.
        // Item 0 is never matched.
        for (int i = 1; i < Count(); i++)
        {
            if (ItemAt(i).Anchor().Y == element.Anchor().Y)
                return i - 1;
        }
        return -1;
    }

    internal float ContentHeight()
    {
        double height = 0;
        if (Count() > 1)
        {
            ArrayList sizes = ComputeGaps();
            // The average gap is rounded to the nearest half (Math.Round rounds ties to even). For
            // example, an average of 13.65 doubles to 27.3, rounds to 27 and halves to 13.5. The
            // cast at the end then truncates it to 13.
            height = MathHelper.Average(sizes);
            height *= 2;
            height = Math.Round(height);
            height /= 2;
        }
        else if (Parent() != null)
        {
            ColumnLayout parent = Parent() as ColumnLayout;
            if (parent != null)
            {
                ArrayList sizes = parent.ComputeGaps();
                int index = parent.IndexOf(this);
                if (index > -1)
                {
                    height = (double)sizes[index];
                }
                else
                {
                    height = parent.ContentHeight();
                }
                // A gap under 6 is replaced by the column's own height when that height is more
                // than 1 larger.
                if (height < 6 && Bounds().Height - height > 1)
                {
                    height = Bounds().Height;
                }
            }
        }

        if (height == 0)
        {
            if (Count() == 1)
            {
                // Ordinary cells contribute their height plus 0.5, while block cells only ensure a
                // minimum of 1.
                for (int i = 0; i < ItemAt(0).CellCount(); i++)
                {
                    BlockElement block = ItemAt(0).ItemAt(i) as BlockElement;
                    if (block == null)
                    {
                        height = Math.Max(height, ItemAt(0).ItemAt(i).Bounds().Height + 0.5);
                    }
                    else
                    {
                        height = Math.Max(height, 1);
                    }
                }
            }
            if (height == 0)
            {
                // Falls back to 12 when nothing else gave a height.
                height = 12;
            }
        }

        if (height < 0)
        {
            return 0;
        }
        return (int)height;
    }

    internal HorizontalAlignmentEnum TextAlignment()
    {
        return DefaultAlignment();
    }

    private HorizontalAlignmentEnum DefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    internal float MeasureFirst()
    {
        // An empty column measures 0.
        if (Count() == 0)
        {
            return 0f;
        }
        ChildList first = ItemAt(0);
        return first.Measure();
    }
}
