/*
 * Groups elements into a line layout and measures spacing and line height from the vertical
 * positions of its children. In ProcessElement, column groups and math runs that strongly overlap
 * this layout merge into a matching column group already present, nested groups are flattened
 * child by child, and column items are wrapped before being processed again. The measurements all
 * start from ComputeRowGaps, the Y differences between consecutive children in stored order.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LineLayout : ElementGroup
{
    /// <summary>
    /// Overlap ratio, checked in either direction, at or above which a column group or math run is
    /// merged instead of added.
    /// </summary>
    private static readonly float OverlapThreshold;

    static LineLayout()
    {
        OverlapThreshold = 0.75f;
    }

    public LineLayout()
    {
    }

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        RenderHelper.DrawOutline(context, this.GetBounds(), RenderHelper.ParagraphColor);
    }

    internal override bool ProcessElement(Element element)
    {
        bool handled = true;
        if (element is ColumnGroup || element is MathRun)
        {
            // Unless at least one ratio reaches 0.75, the element is added directly as a new
            // child.
            if (!(LayoutMath.OverlapRatio(element, this) >= OverlapThreshold)
                && !(LayoutMath.OverlapRatio(this, element) >= OverlapThreshold))
            {
                base.ProcessElement(element);
                return handled;
            }
            bool merged = false;
            // Merges into the first child that is a ColumnGroup with nearly the same location Y
            // and bounds Y within 1.5 of the element's; if no child matches, the element is added
            // as a new child.
            foreach (ElementWrapper wrapper in this)
            {
                PointF location = wrapper.GetElement().GetLocation();
                if (!LayoutMath.NearlyEqual(location.Y, element.GetLocation().Y))
                {
                    continue;
                }
                RectangleF bounds = wrapper.GetElement().GetBounds();
                if (!LayoutMath.NearlyEqual(bounds.Y, element.GetBounds().Y, 1.5))
                {
                    continue;
                }
                if (!(wrapper.GetElement() is ColumnGroup))
                {
                    continue;
                }
                ((ColumnGroup) wrapper.GetElement()).ProcessElement(element);
                merged = true;
                break;
            }
            if (!merged)
            {
                base.ProcessElement(element);
            }
            return handled;
        }
        // Nested layouts and other groups are flattened by feeding each child back through this
        // method.
        LineLayout layout = element as LineLayout;
        if (layout != null)
        {
            foreach (ElementWrapper wrapper in layout)
            {
                this.ProcessElement(wrapper.GetElement());
            }
            return handled;
        }
        ColumnItem column = element as ColumnItem;
        if (column != null)
        {
            ColumnGroup group = new ColumnGroup(column);
            this.ProcessElement(group);
            return handled;
        }
        ElementGroup other = element as ElementGroup;
        if (other != null)
        {
            foreach (ElementWrapper wrapper in other)
            {
                this.ProcessElement(wrapper.GetElement());
            }
            return handled;
        }
        handled = false;
        return handled;
    }

    internal override void VisitItems(ArrayList items)
    {
        foreach (Element item in items)
        {
            this.ProcessElement(item);
        }
    }

    internal float Spacing()
    {
        double spacing;
        if (this.ChildCount() <= 2)
        {
            return 0f;
        }
        // Average row gap measured in font sizes, e.g. gaps of 14 and 14 with font size 12 give
        // about 1.17; two or fewer children give 0.
        spacing = MeasureHelper.Average(this.ComputeRowGaps());
        spacing /= this.GetFontSize();
        return (float) spacing;
    }

    internal ArrayList ComputeGaps(int start, int end)
    {
        if (start < 0 || end > this.ChildCount())
        {
            throw new ArgumentException(string.Concat("", this.ToString()));
        }
        ArrayList list = new ArrayList();
        // One gap per adjacent pair from start up to end - 1, e.g. start 1 and end 4 give gaps
        // between items 1-2 and 2-3; end - start below 2 gives an empty list.
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            double item = this.ItemAt(i + start + 1).GetLocation().Y - this.ItemAt(i + start).GetLocation().Y;
            list.Add(item);
        }
        return list;
    }

    internal ArrayList ComputeRowGaps()
    {
        ArrayList list = new ArrayList();
        if (this.ChildCount() <= 1)
        {
            return list;
        }
        double previous = this.ItemAt(0).GetLocation().Y;
        for (int i = 1; i < this.ChildCount(); i++)
        {
            double current = this.ItemAt(i).GetLocation().Y;
            double item = current - previous;
            list.Add(item);
            previous = current;
        }
        return list;
    }

    internal int FindRowIndex(Element element)
    {
        for (int index = 1; index < this.ChildCount(); index++)
        {
            double y = this.ItemAt(index).GetLocation().Y;
            if (y == element.GetLocation().Y)
            {
                // Returns the index in ComputeRowGaps of the gap ending at the matching child;
                // child 0 is never compared and Y must match exactly.
                return index - 1;
            }
        }
        return -1;
    }

    internal float LineHeight()
    {
        double height = 0.0;
        if (this.ChildCount() > 1)
        {
            ArrayList gaps = this.ComputeRowGaps();
            height = MeasureHelper.Average(gaps);
            // Rounds the average to the nearest half, e.g. 13.3 becomes 26.6, then 27 and then
            // 13.5, which the final int cast truncates to 13.
            height *= 2.0;
            height = Math.Round(height);
            height /= 2.0;
        }
        else if (this.GetParent() != null)
        {
            LineLayout parent = this.GetParent() as LineLayout;
            if (parent != null)
            {
                ArrayList parentGaps = parent.ComputeRowGaps();
                int index = parent.FindRowIndex(this);
                if (index <= -1)
                {
                    height = parent.LineHeight();
                }
                else
                {
                    height = (double) parentGaps[index];
                }
                // A small gap taken from the parent is replaced by this line's own height when
                // that height is more than 1 larger.
                if (height < 6.0 && this.GetBounds().Height - height > 1.0)
                {
                    height = this.GetBounds().Height;
                }
            }
        }
        if (height == 0.0)
        {
            if (this.ChildCount() == 1)
            {
                for (int j = 0; j < this.ItemAt(0).ElementCount(); j++)
                {
                    MathRun run = this.ItemAt(0).ItemAt(j) as MathRun;
                    if (run == null)
                    {
                        // With one child and no height yet, the tallest sub-element plus 0.5 is
                        // used, with math runs counting as 1; 12 is the last fallback.
                        height = Math.Max(height, this.ItemAt(0).ItemAt(j).GetBounds().Height + 0.5);
                    }
                    else
                    {
                        height = Math.Max(height, 1.0);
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
        return (int) height;
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
    {
        return this.GetDefaultAlignment();
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }
}
