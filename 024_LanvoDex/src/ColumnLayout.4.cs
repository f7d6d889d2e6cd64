using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// A column of lines. Merges elements into its lines and measures the spacing between them.
/// </summary>
internal class ColumnLayout : LayoutGroup
{
    internal static float minTolerance;
    internal static float maxTolerance;

    static ColumnLayout()
    {
        minTolerance = 0.75f;
        maxTolerance = 1.5f;
    }

    /// <summary>
    /// Draws the column and its bounds.
    /// </summary>
    /// <param name="state">Graphics state to draw on.</param>
    internal override void Draw(GraphicsState state)
    {
        base.Draw(state);
        DebugPainter.DrawBounds(state, Bounds, DebugPainter.ColumnColor);
    }

    /// <summary>
    /// Adds an element to the column, merging it into a line on the same baseline where possible.
    /// </summary>
    /// <param name="element">Element to add.</param>
    /// <returns>False if the element could not be handled.</returns>
    internal override bool TryTraverse(LayoutElement element)
    {
        if (element is WrapperElement || element is SpacerElement)
        {
            if (GeometryHelper.OverlapRatio(element, this) >= minTolerance
                || GeometryHelper.OverlapRatio(this, element) >= minTolerance)
            {
                bool merged = false;
                foreach (ElementEntry entry in this)
                {
                    PointF origin = entry.Element.Origin;
                    if (!GeometryHelper.AreClose(origin.Y, element.Origin.Y))
                    {
                        continue;
                    }

                    RectangleF bounds = entry.Element.Bounds;
                    if (!GeometryHelper.AreClose(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }

                    if (!(entry.Element is WrapperElement))
                    {
                        continue;
                    }

                    LayoutGroup line = (WrapperElement)entry.Element;
                    line.TryTraverse(element);
                    merged = true;
                    break;
                }

                if (!merged)
                {
                    base.TryTraverse(element);
                }
            }
            else
            {
                base.TryTraverse(element);
            }
            return true;
        }

        ColumnLayout column = element as ColumnLayout;
        if (column != null)
        {
            foreach (ElementEntry entry in column)
            {
                TryTraverse(entry.Element);
            }
            return true;
        }

        InlineContent content = element as InlineContent;
        if (content != null)
        {
            WrapperElement wrapper = new WrapperElement(content);
            TryTraverse(wrapper);
            return true;
        }

        LayoutGroup group = element as LayoutGroup;
        if (group != null)
        {
            foreach (ElementEntry entry in group)
            {
                TryTraverse(entry.Element);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds all elements of the list.
    /// </summary>
    /// <param name="elements">Elements to add.</param>
    internal override void TraverseAll(ArrayList elements)
    {
        foreach (LayoutElement element in elements)
        {
            TryTraverse(element);
        }
    }

    /// <summary>
    /// Average gap between the lines, relative to the reference height.
    /// </summary>
    internal float AverageGap
    {
        get
        {
            double average;
            if (Count > 2)
            {
                average = StatisticsHelper.Average(ComputeGaps());
                average /= ReferenceHeight;
            }
            else
            {
                average = 0d;
            }
            return (float)average;
        }
    }

    /// <summary>
    /// Vertical distances between consecutive lines in the given range.
    /// </summary>
    /// <param name="start">Index of the first line.</param>
    /// <param name="end">Index after the last line.</param>
    /// <returns>List of distances.</returns>
    internal ArrayList ComputeDifferences(int start, int end)
    {
        if (start < 0 || end > Count)
        {
            throw new ArgumentException("" + ToString());
        }

        ArrayList differences = new ArrayList();
        int length = end - start - 1;
        for (int i = 0; i < length; i++)
        {
            double difference = LineAt(i + start + 1).Origin.Y - LineAt(i + start).Origin.Y;
            differences.Add(difference);
        }
        return differences;
    }

    /// <summary>
    /// Vertical distances between each line and the line before it.
    /// </summary>
    /// <returns>List of distances.</returns>
    internal ArrayList ComputeGaps()
    {
        ArrayList gaps = new ArrayList();
        if (Count > 1)
        {
            double previous = LineAt(0).Origin.Y;
            for (int i = 1; i < Count; i++)
            {
                double current = LineAt(i).Origin.Y;
                gaps.Add(current - previous);
                previous = current;
            }
        }
        return gaps;
    }

    /// <summary>
    /// Index of the gap before the line that starts at the element's baseline.
    /// </summary>
    /// <param name="element">Element to look for.</param>
    /// <returns>The gap index, or -1 if none matches.</returns>
    internal int IndexOf(LayoutElement element)
    {
        for (int i = 1; i < Count; i++)
        {
            PointF origin = LineAt(i).Origin;
            if (origin.Y == element.Origin.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Line spacing of the column.
    /// </summary>
    internal float ComputeWidth
    {
        get
        {
            double width = 0d;
            if (Count > 1)
            {
                ArrayList gaps = ComputeGaps();
                width = StatisticsHelper.Average(gaps);
                width *= 2d;
                width = Math.Round(width);
                width /= 2d;
            }
            else if (Parent != null)
            {
                ColumnLayout parent = Parent as ColumnLayout;
                if (parent != null)
                {
                    ArrayList parentGaps = parent.ComputeGaps();
                    int index = parent.IndexOf(this);
                    if (index > -1)
                    {
                        width = (double)parentGaps[index];
                    }
                    else
                    {
                        width = parent.ComputeWidth;
                    }

                    if (width < 6d && Bounds.Height - width > 1d)
                    {
                        width = Bounds.Height;
                    }
                }
            }

            if (width == 0d)
            {
                if (Count == 1)
                {
                    for (int i = 0; i < LineAt(0).ChildCount; i++)
                    {
                        SpacerElement spacer = LineAt(0).ChildAt(i) as SpacerElement;
                        if (spacer != null)
                        {
                            width = Math.Max(width, 1d);
                        }
                        else
                        {
                            width = Math.Max(width, LineAt(0).ChildAt(i).Bounds.Height + 0.5);
                        }
                    }
                }

                if (width == 0d)
                {
                    width = 12d;
                }
            }

            if (width < 0d)
            {
                return 0;
            }
            return (int)width;
        }
    }

    /// <summary>
    /// Horizontal alignment of the column.
    /// </summary>
    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return DefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum DefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
}
