/*
 * Holds an ordered run of page elements whose storage is split across the lists kept by
 * RectangleHelper, and addresses them by one flat index that runs through those lists in order.
 * Elements added through Add are checked for text: the first text element fixes a shared baseline
 * Y, and every later text element is moved vertically onto it. The height methods combine child
 * heights, and for the average also the gaps that ElementSpacing reports between neighbours.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class PathSequence : ElementGroup
{
    internal PathSequence()
    {
        // Starting at the sentinel lets the first text element that is added set the baseline.
        baselineY = UnsetBaseline;
    }

    internal PathSequence(ArrayList elements) : this()
    {
        // The list goes straight into RectangleHelper, bypassing this class's Add, so these
        // elements are not baseline-aligned.
        RectangleHelper.Add(elements);
    }

    /// <summary>
    /// A PathSequence argument is flattened, and each of its elements goes through Add and baseline
    /// alignment. Any other element is added as a single item.
    /// </summary>
    internal PathSequence(PageElement2 element) : this()
    {
        PathSequence sequence = element as PathSequence;

        if (sequence != null)
        {
            for (int i = 0; i < sequence.SegmentCount(); i++)
            {
                Add(sequence.GetElement(i));
            }
        }
        else
        {
            Add(element);
        }
    }

    internal ElementSegment GetSegment(int index)
    {
        return new ElementSegment(0, index, RectangleHelper);
    }

    internal override bool Add(PageElement2 element)
    {
        TextElement text = element as TextElement;

        if (text != null)
        {
            AlignBaseline(text);
        }

        return base.Add(element);
    }

    /// <summary>
    /// If the first text element sits at (10, 50), a later one at (30, 48) is moved to (30, 50); X
    /// is never changed. If that first element's Y equals the -1 sentinel, the baseline stays unset
    /// and the next text element sets it.
    /// </summary>
    private void AlignBaseline(TextElement element)
    {
        if (baselineY == UnsetBaseline)
        {
            PointF first = element.Location();
            baselineY = first.Y;
            return;
        }

        PointF current = element.Location();
        if (current.Y != baselineY)
        {
            PointF location = element.Location();
            element.SetLocation(new PointF(location.X, baselineY));
        }
    }

    internal void Offset(PointF offset)
    {
        for (int i = 0; i < SegmentCount(); i++)
        {
            PointF location = GetElement(i).Location();
            GetElement(i).SetLocation(new PointF(location.X + offset.X, location.Y + offset.Y));
        }
    }

    /// <summary>
    /// Averages n heights and n-1 gaps together by dividing by 2n-1. For example, heights 10 and 12
    /// with a gap of 4 give (12 + 4 + 10) / 3 ≈ 8.67. An empty sequence gives 0.
    /// </summary>
    internal override float AverageChildHeight()
    {
        float total = SegmentCount() > 0 ? GetElement(SegmentCount() - 1).AverageChildHeight() : 0f;

        for (int i = 0; i < SegmentCount() - 1; i++)
        {
            total += (float)ElementSpacing.GetGap(GetElement(i), GetElement(i + 1));
            total += GetElement(i).AverageChildHeight();
        }

        if (SegmentCount() > 0)
        {
            return total / (2 * SegmentCount() - 1);
        }

        return 0f;
    }

    internal new RectangleF ContentBounds()
    {
        return base.ContentBounds();
    }

    /// <summary>
    /// When ChildCount is one, the index goes directly into list 0. Otherwise the index is reduced
    /// by each list's size until it falls inside one list. For example, with list sizes 3 and 2,
    /// index 4 becomes 1 in the second list.
    /// </summary>
    internal PageElement2 GetElement(int index)
    {
        if (ClampedCount() == 1)
        {
            if (index < 0 || index >= RectangleHelper.GetList(0).Count)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("\xe94e\xedce\xe1eb\xea86\xff03\xebe8\xee85\xf2c5\xf590\xf13d\xfa6f\xf425\xf73b\xef13\xfb4b\xf247\xef0d\xe165", 4));
            }

            return (PageElement2)RectangleHelper.GetList(0)[index];
        }

        // This point is reached only when ChildCount is zero or less, so there is no list to read
        // from.
        if (ClampedCount() <= 1)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x1403\x1345\x1275\x1078\x11e0\x10d6\x15c1\x1340\x1000\x1285\x1568\x1643\x1022\x1563\x1144\x10e5\x111f\x1145\x176f\x1108\x180c\x1319\x13ae\x17b0\x1270\x1389\x1323\x1314\x1322\x107e\x1a94", 4));
        }

        for (int i = 0; i < RectangleHelper.ListCount(); i++)
        {
            if (index < 0)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("\xe94e\xedce\xe1eb\xea86\xff03\xebe8\xee85\xf2c5\xf590\xf13d\xfa6f\xf425\xf73b\xef13\xfb4b\xf247\xef0d\xe165", 4));
            }

            if (index < RectangleHelper.GetList(i).Count)
            {
                return (PageElement2)RectangleHelper.GetList(i)[index];
            }

            index -= RectangleHelper.GetList(i).Count;
        }

        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x1403\x1345\x1275\x1078\x11e0\x10d6\x15c1\x1340\x1000\x1285\x1568\x1643\x1022\x1563\x1144\x10e5\x111f\x1145\x176f\x1108\x180c\x1319\x13ae\x17b0\x1270\x1389\x1323\x1314\x1322\x107e\x1a94", 4));
    }

    /// <summary>
    /// Adds up, rather than takes the maximum of, each segment's tallest child, which gives the
    /// height of the segments stacked on top of each other.
    /// </summary>
    internal override float MaxChildHeight()
    {
        float total = 0f;

        foreach (ElementSegment segment in this)
        {
            total += segment.Group().MaxChildHeight();
        }

        return total;
    }

    internal int ClampedCount()
    {
        return ChildCount();
    }

    /// <summary>
    /// Uses the first element's position, so calling it on an empty sequence throws through
    /// GetElement.
    /// </summary>
    internal override PointF Location()
    {
        return GetElement(0).Location();
    }

    internal override void SetLocation(PointF location)
    {
        base.SetLocation(location);
    }

    /// <summary>
    /// Gives the total number of elements across all lists, which is the valid range of flat
    /// indexes for GetElement.
    /// </summary>
    internal int SegmentCount()
    {
        if (RectangleHelper.ListCount() == 1)
        {
            return RectangleHelper.GetList(0).Count;
        }

        int count = 0;
        for (int i = 0; i < RectangleHelper.ListCount(); i++)
        {
            count += RectangleHelper.GetList(i).Count;
        }

        return count;
    }

    static PathSequence()
    {
        UnsetBaseline = -1f;
    }
}
