/*
 * Groups text elements into a paragraph and derives line metrics from the vertical positions of
 * its rows. LayoutChildren routes each incoming element by type: overlapping text is merged into a
 * matching row group, and other elements are flattened or wrapped and then fed back through
 * LayoutChildren. ComputeDeltas returns the gaps between consecutive row origins, and
 * AverageSpacing, LineHeight and FindRowIndex build on it. A paragraph with one row or none takes
 * its line height from the gap to its own row in the parent paragraph.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TextParagraph : LayoutContainer
{
    /// <summary>
    /// This is the overlap ratio, checked in both argument orders, at which an incoming text
    /// element may be merged into an existing row group.
    /// </summary>
    private static readonly float overlapThreshold = 0.75f;
    private static readonly float rowTolerance = 1.5f;

    internal override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderHelper.DrawRectangle(context, Bounds, RenderHelper.ParagraphPen);
    }

    internal override bool LayoutChildren(LayoutElement element)
    {
        if (element is TextGroup || element is TextRun)
        {
            // The element is added in both branches; the overlap test only decides whether merging
            // into an existing TextGroup is tried first.
            if (GeometryHelper.OverlapRatio(element, this) >= overlapThreshold || GeometryHelper.OverlapRatio(this, element) >= overlapThreshold)
            {
                bool added = false;
                foreach (ChildItem item in this)
                {
                    // A row matches when its origin Y is close to the element's, its top lies
                    // within 1.5 of the element's top, and it is a TextGroup. The first match
                    // receives the element.
                    if (GeometryHelper.AreClose(item.Element().Origin.Y, element.Origin.Y)
                        && GeometryHelper.AreClose(item.Element().Bounds.Y, element.Bounds.Y, 1.5)
                        && item.Element() is TextGroup)
                    {
                        ((LayoutContainer)item.Element()).LayoutChildren(element);
                        added = true;
                        break;
                    }
                }
                if (!added)
                {
                    base.LayoutChildren(element);
                }
            }
            else
            {
                base.LayoutChildren(element);
            }
            return true;
        }

        TextParagraph paragraph = element as TextParagraph;
        if (paragraph != null)
        {
            // Nested paragraphs are flattened, so each of their rows may join or merge into this
            // paragraph's rows.
            foreach (ChildItem item in paragraph)
            {
                LayoutChildren(item.Element());
            }
            return true;
        }

        FontSettings settings = element as FontSettings;
        if (settings != null)
        {
            // Font settings become a new TextGroup, which then goes through the text branch above.
            TextGroup group = new TextGroup(settings);
            LayoutChildren(group);
            return true;
        }

        LayoutContainer container = element as LayoutContainer;
        if (container != null)
        {
            foreach (ChildItem item in container)
            {
                LayoutChildren(item.Element());
            }
            return true;
        }
        return false;
    }

    internal override void LayoutItems(ArrayList items)
    {
        foreach (LayoutElement item in items)
        {
            LayoutChildren(item);
        }
    }

    internal float AverageSpacing
    {
        get
        {
            double spacing;
            if (ItemCount() > 2)
            {
                spacing = StatisticsHelper.Average(ComputeDeltas());
                // This needs at least three rows, that is two gaps. Origins at Y 0, 14 and 28
                // average 14 before the division by Margin.
                spacing /= Margin;
            }
            else
            {
                spacing = 0d;
            }
            return (float)spacing;
        }
    }

    internal ArrayList GetRowDeltas(int start, int end)
    {
        if (start < 0 || end > ItemCount())
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("32", 18) + ToString());
        }
        ArrayList list = new ArrayList();
        // Returns the gaps between consecutive rows in [start, end). For example, start 1 and end
        // 4 give two entries, row 2 minus row 1 and row 3 minus row 2. An end at or below start +
        // 1 gives an empty list.
        int count = (end - start) - 1;
        for (int i = 0; i < count; i++)
        {
            PointF next = this[(i + start) + 1].Origin;
            float y = next.Y;
            PointF current = this[i + start].Origin;
            double delta = y - current.Y;
            list.Add(delta);
        }
        return list;
    }

    internal ArrayList ComputeDeltas()
    {
        ArrayList list = new ArrayList();
        if (ItemCount() <= 1)
        {
            return list;
        }
        // Returns ItemCount - 1 doubles, where entry i is the Y of row i+1 minus the Y of row i.
        // For example, Y values 10, 24 and 37 give 14 and 13.
        double previous = this[0].Origin.Y;
        for (int i = 1; i < ItemCount(); i++)
        {
            double y = this[i].Origin.Y;
            double delta = y - previous;
            list.Add(delta);
            previous = y;
        }
        return list;
    }

    internal int FindRowIndex(LayoutElement element)
    {
        // Row 0 has no preceding gap, so the search starts at 1. The result i - 1 indexes the
        // ComputeDeltas entry that ends at the matching row. The Y comparison is exact.
        for (int i = 1; i < ItemCount(); i++)
        {
            if (this[i].Origin.Y == element.Origin.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float LineHeight
    {
        get
        {
            double height = 0d;
            if (ItemCount() <= 1)
            {
                if (Container() != null)
                {
                    TextParagraph parent = Container() as TextParagraph;
                    if (parent != null)
                    {
                        ArrayList deltas = parent.ComputeDeltas();
                        int row = parent.FindRowIndex(this);
                        // If no parent row matches, the parent's own line height is used, and that
                        // lookup can climb several levels of nesting.
                        if (row <= -1)
                        {
                            height = parent.LineHeight;
                        }
                        else
                        {
                            height = (double)deltas[row];
                        }
                        // A gap under 6 that is more than 1 below this paragraph's height is
                        // replaced by that height.
                        if (height < 6d && Bounds.Height - height > 1d)
                        {
                            height = Bounds.Height;
                        }
                    }
                }
            }
            else
            {
                ArrayList deltas = ComputeDeltas();
                // The average is rounded to the nearest half unit, with Math.Round sending
                // midpoints to even, and the cast below then truncates it. For example, 13.3
                // becomes 13.5 and is returned as 13.
                height = StatisticsHelper.Average(deltas);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }

            // A zero height means no gap was usable. A single row then takes its tallest non-run
            // child plus 0.5, or at least 1 if it has runs. Otherwise the height becomes 12.
            if (height == 0d)
            {
                if (ItemCount() == 1)
                {
                    for (int i = 0; i < this[0].ChildCount(); i++)
                    {
                        TextRun run = this[0][i] as TextRun;
                        if (run == null)
                        {
                            height = Math.Max(height, this[0][i].Bounds.Height + 0.5);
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
            }

            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetDefaultAlignment();
        }
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }

    private bool TryGetEdgeOffsets(out ArrayList leftOffsets, out ArrayList anchorOffsets, out ArrayList rightOffsets)
    {
        bool result = true;
        leftOffsets = new ArrayList();
        anchorOffsets = new ArrayList();
        rightOffsets = new ArrayList();
        // If any row holds a TextRun directly, the method returns false with all three lists
        // empty. The break only leaves the inner loop.
        for (int row = 0; row < ItemCount(); row++)
        {
            for (int i = 0; i < this[row].ChildCount(); i++)
            {
                if (this[row][i] is TextRun)
                {
                    result = false;
                    break;
                }
            }
        }
        if (!result)
        {
            return result;
        }

        result = false;
        for (int row = 0; row < ItemCount(); row++)
        {
            leftOffsets.Add(Math.Abs((double)this[row].Bounds.Left - Bounds.Left));
            // Every row gets a left offset. The last row is skipped for right and anchor offsets
            // unless it is the only row, so three rows give three left entries and two of each
            // other kind.
            if (row != ItemCount() - 1 || ItemCount() == 1)
            {
                rightOffsets.Add(Math.Abs((double)this[row].Bounds.Right - Bounds.Right));
                anchorOffsets.Add(Math.Abs((double)this[row].Anchor().X - Anchor().X));
                result = true;
            }
        }
        return result;
    }
}
