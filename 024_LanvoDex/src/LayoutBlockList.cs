/*
 * Collects layout items into a block of line groups and derives line metrics from them. Add either
 * merges an incoming text group or element into an existing StyledTextGroup on the same line, or
 * appends it as a new entry. Nested block lists, text runs and other element groups are flattened
 * by feeding each child back through Add. The spacing methods measure vertical distances between
 * consecutive groups. LineHeight, AverageGap and the margin helper build on those spacings and on
 * group bounds.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LayoutBlockList : ElementGroup
{
    /// <summary>
    /// Coverage threshold used by Add in both directions, so either the item covering the block or
    /// the block covering the item can allow a merge.
    /// </summary>
    private static readonly float minimumCoverage = 0.75f;
    private static readonly float maximumGap = 1.5f;

    public LayoutBlockList()
    {
    }

    internal override void DrawElements(PageSizeItem page)
    {
        base.DrawElements(page);
        ShapeColors.DrawRectangle(page, Bounds(), ShapeColors.BlockColor);
    }

    internal override bool Add(LayoutItem item)
    {
        bool added = true;

        if (item is StyledTextGroup || item is LayoutElement)
        {
            bool merged = false;
            // Only a high-coverage item may merge into a line; otherwise it falls through and is
            // appended as a new entry.
            if (GeometryHelper3.Coverage(item, this) >= minimumCoverage
                || GeometryHelper3.Coverage(this, item) >= minimumCoverage)
            {
                foreach (ElementWrapper wrapper in this)
                {
                    PointF location = wrapper.GetCurrent().Location();
                    // A merge target needs a nearly equal location Y, bounds Y within 1.5, and
                    // must itself be a StyledTextGroup; the first such entry wins.
                    if (!GeometryHelper3.NearlyEqual(location.Y, item.Location().Y))
                        continue;

                    RectangleF bounds = wrapper.GetCurrent().Bounds();
                    if (!GeometryHelper3.NearlyEqual(bounds.Y, item.Bounds().Y, 1.5))
                        continue;

                    StyledTextGroup group = wrapper.GetCurrent() as StyledTextGroup;
                    if (group == null)
                        continue;

                    group.Add(item);
                    merged = true;
                    break;
                }
            }

            // Every recognised type reports true; only the fall-through at the end returns false.
            if (!merged)
                base.Add(item);

            return added;
        }

        LayoutBlockList blockList = item as LayoutBlockList;
        if (blockList != null)
        {
            // Children re-enter Add one by one, so each can merge into lines already in this
            // block.
            foreach (ElementWrapper wrapper in blockList)
                Add(wrapper.GetCurrent());

            return added;
        }

        TextRunEnumerator textRun = item as TextRunEnumerator;
        if (textRun != null)
        {
            // Wrapping the run and re-adding it sends it through the text-group branch above, so
            // it gets the same merge check.
            StyledTextGroup group = new StyledTextGroup(textRun);
            Add(group);
            return added;
        }

        ElementGroup elementGroup = item as ElementGroup;
        if (elementGroup != null)
        {
            foreach (ElementWrapper wrapper in elementGroup)
                Add(wrapper.GetCurrent());

            return added;
        }

        added = false;
        return added;
    }

    internal override void AddAllElements(ArrayList items)
    {
        foreach (LayoutItem item in items)
            Add(item);
    }

    internal float AverageGap()
    {
        double gap;
        // Needs more than two groups, so at least two spacings are averaged. With spacings 14 and
        // 14 and an average height of 12, the gap is about 1.17 line heights.
        if (GroupCount() > 2)
        {
            gap = Statistics.Mean(GetSpacings());
            gap /= AverageHeight();
        }
        else
            gap = 0d;

        return (float)gap;
    }

    /// <summary>
    /// End is exclusive. Start 1 and end 4 yield the spacings between groups 1-2 and 2-3. When end
    /// is at most start + 1, the list is empty.
    /// </summary>
    internal ArrayList GetSpacings(int start, int end)
    {
        if (start < 0 || end > GroupCount())
            throw new ArgumentException(ToString());

        ArrayList spacings = new ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            float currentLine = GetGroup(i + start + 1).Location().Y;
            double spacing = currentLine - GetGroup(i + start).Location().Y;
            spacings.Add(spacing);
        }

        return spacings;
    }

    internal ArrayList GetSpacings()
    {
        ArrayList spacings = new ArrayList();

        // N groups give N - 1 spacings, each the Y of a group minus the Y of the group before it.
        if (GroupCount() > 1)
        {
            double preLine = GetGroup(0).Location().Y;
            for (int i = 1; i < GroupCount(); i++)
            {
                double currentLine = GetGroup(i).Location().Y;
                double spacing = currentLine - preLine;
                spacings.Add(spacing);
                preLine = currentLine;
            }
        }

        return spacings;
    }

    internal int IndexOfSpacing(LayoutItem item)
    {
        // Spacing i - 1 ends at group i, so the returned index addresses the GetSpacings list.
        // Group 0 is never matched, and the Y comparison is exact.
        for (int i = 1; i < GroupCount(); i++)
        {
            PointF location = GetGroup(i).Location();
            if ((double)location.Y == item.Location().Y)
                return i - 1;
        }

        return -1;
    }

    internal float LineHeight()
    {
        double height = 0d;

        if (GroupCount() > 1)
        {
            ArrayList spacings = GetSpacings();
            height = Statistics.Mean(spacings);
            // Rounds the mean spacing to the nearest half: a mean of 13.3 becomes 26.6, then 27,
            // then 13.5, which the final cast truncates to 13.
            height *= 2d;
            height = Math.Round(height);
            height /= 2d;
        }
        else if (GetParent() != null)
        {
            LayoutBlockList parent = GetParent() as LayoutBlockList;
            if (parent != null)
            {
                // A single-line block takes the parent's spacing that ends at this block, or the
                // parent's line height if none matches. A result below 6 is replaced by this
                // block's own height when that height is more than 1 larger.
                ArrayList spacings = parent.GetSpacings();
                int index = parent.IndexOfSpacing(this);
                if (index > -1)
                    height = (double)spacings[index];
                else
                    height = parent.LineHeight();

                if (height < 6d && Bounds().Height - height > 1d)
                    height = Bounds().Height;
            }
        }

        // If still zero, uses the tallest non-element leaf height plus 0.5; element leaves count
        // as 1.
        if (height == 0d && GroupCount() == 1)
        {
            for (int i = 0; i < GetGroup(0).LeafCount(); i++)
            {
                LayoutElement element = GetGroup(0).GetItem(i) as LayoutElement;
                if (element == null)
                    height = Math.Max(height, GetGroup(0).GetItem(i).Bounds().Height + 0.5);
                else
                    height = Math.Max(height, 1d);
            }
        }

        // Falls back to 12 when nothing gave a height; a negative spacing from upward-moving lines
        // clamps to 0.
        if (height == 0d)
            height = 12d;

        if (height < 0d)
            return 0;

        return (int)height;
    }

    internal HorizontalAlignmentEnum Refresh()
    {
        // Always Left.
        return DefaultAlignment();
    }

    private HorizontalAlignmentEnum DefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    private bool TryGetMargins(out ArrayList leftOffsets, out ArrayList indents, out ArrayList rightOffsets)
    {
        bool result = true;
        leftOffsets = new ArrayList();
        indents = new ArrayList();
        rightOffsets = new ArrayList();

        // Any LayoutElement leaf makes the method return false with empty lists.
        for (int i = 0; i < GroupCount(); i++)
        {
            for (int j = 0; j < GetGroup(i).LeafCount(); j++)
            {
                if (GetGroup(i).GetItem(j) is LayoutElement)
                {
                    result = false;
                    break;
                }
            }
        }

        if (!result)
            return result;

        result = false;
        for (int i = 0; i < GroupCount(); i++)
        {
            double left = GetGroup(i).Bounds().Left;
            leftOffsets.Add(Math.Abs(left - Bounds().Left));

            // Every group gets a left offset. Right and indent offsets skip the last group unless
            // it is the only one, so an empty block returns false.
            if (i != GroupCount() - 1 || GroupCount() == 1)
            {
                double right = GetGroup(i).Bounds().Right;
                rightOffsets.Add(Math.Abs(right - Bounds().Right));

                double origin = GetGroup(i).Origin().X;
                indents.Add(Math.Abs(origin - Origin().X));

                result = true;
            }
        }

        return result;
    }

    internal float FirstItemWidth()
    {
        if (GroupCount() == 0)
            return 0f;

        // Returns the first group's MaxHeight, or 0 for an empty block.
        ShapeGroup group = GetGroup(0);
        return group.MaxHeight();
    }
}
