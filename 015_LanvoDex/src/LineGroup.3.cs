/*
 * Builds a paragraph-like group of lines from layout elements and measures its line spacing.
 * ProcessElement merges text blocks and inline objects into a text block on the same row or hands
 * them to the base container, flattens nested containers and wraps Group shapes as text blocks.
 * ComputeSteps and ComputeGaps turn the start Y of consecutive lines into spacings, which
 * AverageSpacing and ColumnWidth reduce to one value. A single-line group borrows its spacing from
 * a parent LineGroup through FindIndex.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System.Runtime.CompilerServices;

internal class LineGroup : LineContainer
{
    /// <summary>
    /// Minimum overlap ratio, checked in either direction, that lets ProcessElement look for a
    /// same-row text block.
    /// </summary>
    internal static readonly float SnapTolerance = 0.75f;

    internal static readonly float AlignTolerance = 1.5f;

    internal override void Paint(ElementVisitor visitor)
    {
        base.Paint(visitor);

        LayoutRenderer.DrawBounds(visitor, Bounds(), LayoutRenderer.ParagraphBorder);
    }

    internal override bool ProcessElement(LayoutElement element)
    {
        // Must precede the LineContainer test: StyledTextBlock is cast to LineContainer below, so
        // it would otherwise be taken apart.
        if (element is StyledTextBlock || element is InlineObject)
        {
            if (LayoutMath.OverlapRatio(element, this) >= SnapTolerance
                || LayoutMath.OverlapRatio(this, element) >= SnapTolerance)
            {
                bool isSameRow = false;

                // The first text block whose location Y and bounds Y both match takes the element,
                // and the loop stops, so it is added at most once.
                foreach (IFlowItem item in this)
                {
                    if (LayoutMath.NearlyEqual(item.Element().Location().Y, element.Location().Y)
                        && LayoutMath.NearlyEqual(item.Element().Bounds().Y, element.Bounds().Y, 1.5)
                        && item.Element() is StyledTextBlock)
                    {
                        ((LineContainer)item.Element()).ProcessElement(element);

                        isSameRow = true;

                        break;
                    }
                }

                if (!isSameRow)
                {
                    base.ProcessElement(element);
                }

                return true;
            }

            // Elements with too little overlap are still added, so every text block or inline
            // object is accepted.
            base.ProcessElement(element);

            return true;
        }

        LineGroup group = element as LineGroup;

        if (group != null)
        {
            foreach (IFlowItem item in group)
            {
                ProcessElement(item.Element());
            }

            return true;
        }

        Group shape = element as Group;

        if (shape != null)
        {
            // The wrapper is re-processed and goes down the first branch.
            StyledTextBlock cell = new StyledTextBlock(shape);

            ProcessElement(cell);

            return true;
        }

        LineContainer container = element as LineContainer;

        if (container != null)
        {
            foreach (IFlowItem cell in container)
            {
                ProcessElement(cell.Element());
            }

            return true;
        }

        return false;
    }

    internal override void ProcessAll(ArrayList elements)
    {
        foreach (LayoutElement i in elements)
        {
            ProcessElement(i);
        }
    }

    [SpecialName]
    internal float AverageSpacing()
    {
        double spacing = 0;

        // Needs more than two lines. Lines at Y 0, 12 and 24 give steps 12 and 12, whose average
        // 12 is then divided by Offset().
        if (LineCount() > 2)
        {
            spacing = Statistics.Average(ComputeSteps());
            spacing /= Offset();
        }

        return (float)spacing;
    }

    internal ArrayList ComputeGaps(int start, int end)
    {
        // end is exclusive and the result holds end - start - 1 gaps: start 1 and end 4 give Y2-Y1
        // and Y3-Y2.
        if (start < 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", 17) + ToString());
        }
        else
        {
            if (end > LineCount())
            {
                throw new ArgumentException(PdfNamedAction.b("", 17) + ToString());
            }
            else
            {
                ArrayList bottomDis = new ArrayList();

                int endIndex = end - start - 1;

                int index = 0;

                while (index < endIndex)
                {
                    double bd = GetLine(index + start + 1).StartPoint().Y - GetLine(index + start).StartPoint().Y;

                    bottomDis.Add(bd);

                    index++;
                }

                return bottomDis;
            }
        }
    }

    internal ArrayList ComputeSteps()
    {
        double bottomPos = 0;
        double bd;
        double bottomDis;
        ArrayList bottomDisList = new ArrayList();

        // With zero or one line the list stays empty; lines at Y 100, 114 and 130 give 14 and 16.
        if (LineCount() > 1)
        {
            bottomPos = GetLine(0).StartPoint().Y;

            int index = 1;

            while (index < LineCount())
            {
                bd = GetLine(index).StartPoint().Y;
                bottomDis = bd - bottomPos;

                bottomDisList.Add(bottomDis);

                bottomPos = bd;

                index++;
            }
        }

        return bottomDisList;
    }

    internal int FindIndex(LayoutElement element)
    {
        int index = 1;

        while (index < LineCount())
        {
            if (GetLine(index).StartPoint().Y == element.Location().Y)
            {
                return index - 1;
            }

            index++;
        }

        return -1;
    }

    [SpecialName]
    internal float ColumnWidth()
    {
        double defaultDis = 0;

        if (LineCount() > 1)
        {
            // Rounds the average step to a half point: 13.3 becomes 26.6, rounds to 27 and halves
            // to 13.5, which the final int cast truncates to 13.
            double dis = Statistics.Average(ComputeSteps());

            dis *= 2;

            dis = Math.Round(dis);

            dis = dis / 2;

            defaultDis = dis;
        }
        else if (Parent() != null)
        {
            // Uses the parent's step leading to this group's line, or the parent's ColumnWidth
            // when no line matches.
            LineGroup parent = Parent() as LineGroup;

            if (parent != null)
            {
                ArrayList steps = parent.ComputeSteps();
                int index = parent.FindIndex(this);

                if (index > -1)
                {
                    defaultDis = (double)steps[index];
                }
                else
                {
                    defaultDis = parent.ColumnWidth();
                }

                // A step under 6 gives way to the group's height when that height is more than 1
                // larger.
                if (defaultDis < 6 && Bounds().Height - defaultDis > 1)
                {
                    defaultDis = Bounds().Height;
                }
            }
        }

        // Single line: tallest item height plus 0.5, inline objects counting as 1; a group with no
        // lines, or a result still 0, gets 12.
        if (defaultDis == 0)
        {
            if (LineCount() == 1)
            {
                for (int i = 0; i < GetLine(0).Count(); i++)
                {
                    if (GetLine(0).GetItem(i) is InlineObject)
                    {
                        defaultDis = Math.Max(defaultDis, 1);
                    }
                    else
                    {
                        defaultDis = Math.Max(defaultDis, GetLine(0).GetItem(i).Bounds().Height + 0.5);
                    }
                }
            }

            if (defaultDis == 0)
            {
                defaultDis = 12;
            }
        }

        // A later line starting above an earlier one can make the step negative, which yields 0.
        if (defaultDis < 0)
        {
            return 0;
        }

        return (int)defaultDis;
    }

    [SpecialName]
    internal HorizontalAlignmentEnum Alignment()
    {
        return DefaultAlignment();
    }

    private HorizontalAlignmentEnum DefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Any InlineObject makes this return false with all lists empty.
    /// </summary>
    private bool TryCollectOffsets(out ArrayList leftOffsets, out ArrayList originOffsets, out ArrayList rightOffsets)
    {
        bool diStaus = true;
        leftOffsets = new ArrayList();
        originOffsets = new ArrayList();
        rightOffsets = new ArrayList();

        for (int i = 0; i < LineCount(); i++)
        {
            for (int j = 0; j < GetLine(i).Count(); j++)
            {
                if (GetLine(i).GetItem(j) is InlineObject)
                {
                    diStaus = false;
                    break;
                }
            }
        }

        if (!diStaus)
        {
            return diStaus;
        }

        diStaus = false;

        // The last line of a multi-line group adds only a left offset: three lines give three left
        // offsets and two of each other kind. An empty group returns false.
        for (int i = 0; i < LineCount(); i++)
        {
            leftOffsets.Add(Math.Abs((double)GetLine(i).Bounds().Left - Bounds().Left));

            if (i != LineCount() - 1 || LineCount() == 1)
            {
                rightOffsets.Add(Math.Abs((double)GetLine(i).Bounds().Right - Bounds().Right));

                originOffsets.Add(Math.Abs((double)GetLine(i).Origin().X - Origin().X));

                diStaus = true;
            }
        }

        return diStaus;
    }
}
