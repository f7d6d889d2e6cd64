using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// Column format for textlinegroup.
/// </summary>
internal class ColumnFormat : IElementSink
{
    internal static float SameLineDistance = 0.75f;

    internal static float LineTolerance = 1.5f;

    /// <summary>
    /// Renders the group and paints its bounds.
    /// </summary>
    /// <param name="target">The target the group is rendered to.</param>
    internal override void Render(RenderTarget target)
    {
        base.Render(target);
        LayoutPainter.Paint(target, Bounds(), LayoutPainter.ColumnStyle);
    }

    /// <summary>
    /// Takes the element into the textlinegroup if it belongs to it.
    /// </summary>
    /// <param name="element">Element to take in.</param>
    /// <returns>True if the element was taken in.</returns>
    internal override bool ContainsTarget(FlowElement element)
    {
        if (element is TextLine || element is LayoutBlock)
        {
            if (LayoutMath.Distance(element, this) >= SameLineDistance || LayoutMath.Distance(this, element) >= SameLineDistance)
            {
                bool added = false;
                foreach (IFlowItem item in this)
                {
                    if (LayoutMath.NearlyEqual(item.Element().Baseline().Y, element.Baseline().Y))
                    {
                        if (LayoutMath.NearlyEqual(item.Element().Bounds().Y, element.Bounds().Y, 1.5))
                        {
                            if (item.Element() is TextLine)
                            {
                                ((IElementSink)item.Element()).ContainsTarget(element);
                                added = true;
                                break;
                            }
                        }
                    }
                }
                if (!added)
                {
                    base.ContainsTarget(element);
                }
            }
            else
            {
                base.ContainsTarget(element);
            }
            return true;
        }

        ColumnFormat column = element as ColumnFormat;
        if (column != null)
        {
            foreach (IFlowItem item in column)
            {
                ContainsTarget(item.Element());
            }
            return true;
        }

        TextChunk chunk = element as TextChunk;
        if (chunk != null)
        {
            TextLine textline = new TextLine(chunk);
            ContainsTarget((FlowElement)textline);
            return true;
        }

        IElementSink sink = element as IElementSink;
        if (sink != null)
        {
            foreach (IFlowItem item in sink)
            {
                ContainsTarget(item.Element());
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes every element of the list into the textlinegroup.
    /// </summary>
    /// <param name="elements">Elements to take in.</param>
    internal override void ApplyToItems(ArrayList elements)
    {
        foreach (FlowElement element in elements)
        {
            ContainsTarget(element);
        }
    }

    /// <summary>
    /// Mean line gap relative to the reference height, 0 for fewer than three lines.
    /// </summary>
    internal float Scale
    {
        get
        {
            double scale;
            if (LineCount() > 2)
            {
                scale = Statistics.Mean(ComputeVerticalDeltas());
                scale /= ReferenceHeight();
            }
            else
            {
                scale = 0d;
            }
            return (float)scale;
        }
    }

    /// <summary>
    /// Get White space gaps between any two textLines.
    /// </summary>
    /// <param name="start">The first line'index.</param>
    /// <param name="end">The last line'index.</param>
    /// <returns></returns>
    internal ArrayList ComputeDeltas(int start, int end)
    {
        if (end <= LineCount())
        {
            ArrayList ret = new ArrayList();
            if (start >= 0)
            {
                int count = end - start - 1;
                int current = 0;
                while (current < count)
                {
                    PointF ptBY = ItemAt(current + start + 1).Baseline();
                    double gap = ptBY.Y - ItemAt(current + start).Baseline().Y;
                    ret.Add(gap);
                    current++;
                }
                return (ret);
            }
        }
        throw new ArgumentException("Unexpected value " + this.ToString());
    }

    /// <summary>
    /// Get the vertical gaps between neighbouring textlines.
    /// </summary>
    /// <returns></returns>
    internal ArrayList ComputeVerticalDeltas()
    {
        ArrayList gaps = new ArrayList();
        if (LineCount() > 1)
        {
            double lastY = ItemAt(0).Baseline().Y;
            int current = 1;
            while (current < LineCount())
            {
                double y = ItemAt(current).Baseline().Y;
                double gap = y - lastY;
                gaps.Add(gap);
                lastY = y;
                current++;
            }
        }
        return gaps;
    }

    /// <summary>
    /// Finds the gap index of the line whose baseline matches the element's.
    /// </summary>
    /// <param name="element">Element to look for.</param>
    /// <returns>The gap index, or -1 if no line matches.</returns>
    internal int FindRowIndex(FlowElement element)
    {
        for (int i = 1; i < LineCount(); i++)
        {
            PointF point = ItemAt(i).Baseline();
            if (point.Y == element.Baseline().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Calculate the row height, rounded to half points.
    /// </summary>
    internal float RowHeight
    {
        get
        {
            double height = 0d;
            if (LineCount() > 1)
            {
                ArrayList lineGap = ComputeVerticalDeltas();
                height = Statistics.Mean(lineGap);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent() != null)
            {
                ColumnFormat parent = Parent() as ColumnFormat;
                if (parent != null)
                {
                    ArrayList parentGaps = parent.ComputeVerticalDeltas();
                    int row = parent.FindRowIndex(this);
                    if (row <= -1)
                    {
                        height = parent.RowHeight;
                    }
                    else
                    {
                        height = (double)parentGaps[row];
                    }
                    if (height < 6d && Bounds().Height - height > 1d)
                    {
                        height = Bounds().Height;
                    }
                }
            }

            if (height == 0d && LineCount() == 1)
            {
                for (int i = 0; i < ItemAt(0).ItemCount(); i++)
                {
                    LayoutBlock block = ItemAt(0).ItemAt(i) as LayoutBlock;
                    if (block == null)
                    {
                        height = Math.Max(height, ItemAt(0).ItemAt(i).Bounds().Height + 0.5);
                    }
                    else
                    {
                        height = Math.Max(height, 1d);
                    }
                }
            }
            if (height == 0d)
            {
                height = 12d;
            }

            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    /// <summary>
    /// Horizontal alignment of the textlinegroup.
    /// </summary>
    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetColumnFormat();
        }
    }

    private HorizontalAlignmentEnum GetColumnFormat()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Get the offsets of the TextLines from the group's edges.
    /// </summary>
    /// <param name="widths">the returned distances of the line lefts from the group's left</param>
    /// <param name="gaps1">the returned distances of the line starts from the group's start</param>
    /// <param name="gaps2">the returned distances of the line rights from the group's right</param>
    /// <returns>false if a line holds a block element or no start and right offsets were taken</returns>
    private bool GetGaps(out ArrayList widths, out ArrayList gaps1, out ArrayList gaps2)
    {
        bool ret = true;
        widths = new ArrayList();
        gaps1 = new ArrayList();
        gaps2 = new ArrayList();

        for (int i = 0; i < LineCount(); i++)
        {
            for (int ii = 0; ii < ItemAt(i).ItemCount(); ii++)
            {
                if (ItemAt(i).ItemAt(ii) is LayoutBlock)
                {
                    ret = false;
                    break;
                }
            }
        }
        if (!ret)
        {
            return ret;
        }

        ret = false;
        for (int i = 0; i < LineCount(); i++)
        {
            double left = ItemAt(i).Bounds().Left;
            widths.Add(Math.Abs(left - Bounds().Left));
            if (i != LineCount() - 1 || LineCount() == 1)
            {
                double right = ItemAt(i).Bounds().Right;
                gaps2.Add(Math.Abs(right - Bounds().Right));
                double startX = ItemAt(i).StartPoint().X;
                gaps1.Add(Math.Abs(startX - StartPoint().X));
                ret = true;
            }
        }
        return ret;
    }
}
