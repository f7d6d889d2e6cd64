/*
 * Groups layout elements into a block and derives line measurements from the vertical positions of
 * its children. AddElement routes each incoming element by its type. Runs and embedded elements
 * that overlap the block enough are merged into a ScriptRun on the same line, or else appended.
 * Text fragments are wrapped in a ScriptRun, and nested groups are flattened child by child.
 * GetLineGaps measures Y distances between consecutive children, and LineSpacing reduces them to
 * one value, falling back to the parent block, the children's heights or 12.
 */
using System;
using System.Drawing;
using System.Collections;

class BlockElement : ElementGroup
{
    /// <summary>
    /// Minimum overlap ratio, tested in both argument orders, for a run or embedded element to be
    /// eligible for merging into one of this block's runs.
    /// </summary>
    private static readonly float OverlapThreshold = 0.75f;

    internal override void Render(RenderContext renderContext)
    {
        base.Render(renderContext);

        // Drawn after base.Render so the block outline is painted over the children.
        ElementDispatch.DrawBox(renderContext, Bounds(), ElementDispatch.BlockPen);
    }

    internal override bool AddElement(LayoutElement element)
    {
        bool added = true;
        if (element is ScriptRun || element is EmbeddedElement)
        {
            // OverlapRatio is called both ways round, and passing either check at 0.75 or more is
            // enough.
            if (GeometryUtil.OverlapRatio(element, this) >= OverlapThreshold || GeometryUtil.OverlapRatio(this, element) >= OverlapThreshold)
            {
                bool merged = false;
                // Searches for the first ScriptRun child on the same line: its IsEnabled() point
                // must be close in Y to the element's, and its top edge must pass AreClose with
                // 1.5.
                foreach (ElementWrapper wrapper in this)
                {
                    PointF position = wrapper.GetElement().IsEnabled();
                    if (!GeometryUtil.AreClose(position.Y, element.IsEnabled().Y))
                    {
                        continue;
                    }
                    RectangleF bounds = wrapper.GetElement().Bounds();
                    if (!GeometryUtil.AreClose(bounds.Y, element.Bounds().Y, 1.5))
                    {
                        continue;
                    }
                    // Children that match on position but are not a ScriptRun are passed over, and
                    // the search goes on to later children.
                    if (wrapper.GetElement() is ScriptRun)
                    {
                        ((ScriptRun)wrapper.GetElement()).AddElement(element);
                        merged = true;
                        break;
                    }
                }
                // With no matching run, the element becomes a direct child of the block.
                if (!merged)
                {
                    base.AddElement(element);
                }
            }
            else
            {
                // Too little overlap to merge, so the element is appended as it is.
                base.AddElement(element);
            }
        }
        else if (element is BlockElement)
        {
            // A nested block is flattened: each of its children goes back through AddElement, the
            // nested block itself is not kept, and the children's return values are ignored.
            BlockElement block = (BlockElement)element;
            foreach (ElementWrapper wrapper in block)
            {
                AddElement(wrapper.GetElement());
            }
        }
        else if (element is TextFragment)
        {
            // Wrapping the fragment in a ScriptRun sends it through the run branch above, so it
            // can still merge with a run on the same line.
            ScriptRun run = new ScriptRun((TextFragment)element);
            AddElement(run);
        }
        else if (element is ElementGroup)
        {
            // Reached only for groups that are not a BlockElement, because BlockElement derives
            // from ElementGroup and is tested first.
            foreach (ElementWrapper wrapper in (ElementGroup)element)
            {
                AddElement(wrapper.GetElement());
            }
        }
        else
        {
            // Elements of any other type are not added, and the caller gets false.
            added = false;
        }
        return added;
    }

    internal override void AddElementList(System.Collections.ArrayList elements)
    {
        foreach (LayoutElement element in elements)
        {
            AddElement(element);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float RelativeLineSpacing()
    {
        double spacing;
        // Needs more than two children, that is at least two gaps; otherwise the result is 0. For
        // example, if Median returns 14 and AverageHeight returns 10, the result is 1.4.
        if (ElementCount() > 2)
        {
            spacing = StatisticsUtil.Median(GetLineGaps());
            spacing /= AverageHeight();
        }
        else spacing = 0;

        return (float)spacing;
    }

    internal ArrayList GetLineGaps(int startIndex, int endIndex)
    {
        ArrayList gaps = new ArrayList();
        // Either bound failing throws the same ArgumentException; endIndex is exclusive.
        if (startIndex >= 0)
        {
            if (endIndex <= ElementCount())
            {
                // There is one fewer gap than there are elements in [startIndex, endIndex):
                // startIndex 2 and endIndex 5 give the gaps 2→3 and 3→4.
                int gapCount = endIndex - startIndex - 1;

                for (int index = 0; index < gapCount; index++)
                {
                    double gap = ElementAt(index + startIndex + 1).Position().Y - ElementAt(index + startIndex).Position().Y;
                    gaps.Add(gap);
                }
            }
            else
            {
                throw new ArgumentException("下标超出所有的字符数：" + ToString());
            }
        }
        else
        {
            throw new ArgumentException("下标超出所有的字符数：" + ToString());
        }
        return gaps;
    }

    internal ArrayList GetLineGaps()
    {
        ArrayList gaps = new ArrayList();

        double previous = 0;
        // With zero or one child the list stays empty. Gaps follow child order, so a gap is
        // negative where a later child sits higher.
        if (ElementCount() > 1)
        {
            previous = ElementAt(0).Position().Y;

            for (int index = 1; index < ElementCount(); index++)
            {
                double current = ElementAt(index).Position().Y;
                double gap = current - previous;
                gaps.Add(gap);
                previous = current;
            }
        }

        return gaps;
    }

    internal int FindGapIndex(LayoutElement element)
    {
        // Starts at 1 because gap k lies between children k and k+1, so a match at child i returns
        // the gap leading into it. Y values are compared exactly, and child 0 can never match, so
        // it yields -1.
        for (int index = 1; index < ElementCount(); index++)
        {
            if (ElementAt(index).Position().Y == element.IsEnabled().Y)
            {
                return index - 1;
            }
        }
        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float LineSpacing()
    {
        double spacing = 0;

        if (ElementCount() > 1)
        {
            ArrayList gaps = GetLineGaps();
            spacing = StatisticsUtil.Median(gaps);

            // Rounds the median to the nearest half: 13.3 becomes 26.6, then 27, then 13.5.
            // Math.Round sends midpoints to even, so 13.25 becomes 26.5, then 26, then 13.
            spacing *= 2;
            spacing = System.Math.Round(spacing);
            spacing /= 2;
        }
        else if (Parent() != null)
        {
            BlockElement parent = Parent() as BlockElement;
            if (parent != null)
            {
                ArrayList parentGaps = parent.GetLineGaps();
                // Finds this block among the parent's children by its Y and takes the gap before
                // it; with no match, the parent's own LineSpacing is used.
                int gapIndex = parent.FindGapIndex(this);
                if (gapIndex > -1)
                {
                    spacing = (double)parentGaps[gapIndex];
                }
                else
                {
                    spacing = parent.LineSpacing();
                }
                // A spacing under 6 that is more than 1 below this block's height is replaced by
                // the height; for example, spacing 4 with height 12 gives 12.
                if (spacing < 6 && Bounds().Height - spacing > 1)
                {
                    spacing = Bounds().Height;
                }
            }
        }

        if (spacing == 0)
        {
            // For a single child, spacing becomes the tallest grandchild's height plus 0.5, and
            // each embedded element counts as 1.
            if (ElementCount() == 1)
            {
                for (int index = 0; index < ElementAt(0).ChildCount(); index++)
                {
                    if (ElementAt(0).ElementAt(index) is EmbeddedElement)
                    {
                        spacing = System.Math.Max(spacing, 1);
                    }
                    else
                    {
                        spacing = System.Math.Max(spacing, ElementAt(0).ElementAt(index).Bounds().Height + 0.5);
                    }
                }
            }
            // Final default when no step produced a non-zero value, for example an empty block
            // with no block parent.
            if (spacing == 0)
            {
                spacing = 12;
            }
        }

        // A negative value, as from an upward gap, is clamped to 0.
        if (spacing < 0)
        {
            return 0;
        }
        // The cast truncates, so the half kept by the rounding above is lost: 13.5 returns 13.
        return (int)spacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
    {
        return DetectAlignment();
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DetectAlignment()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }
}
