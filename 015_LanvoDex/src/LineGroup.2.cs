/*
 * Groups layout elements into a line made of one or more segments, and treats all segments as one
 * flat run of items for indexing, counting, moving and measuring. Each page node added through
 * TryAdd is moved to the Y coordinate of the first page node added, so the line's page nodes share
 * one vertical position. Location, GetItem and AverageHeight all walk the items in segment order.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class LineGroup : ElementGroup
{
    /// <summary>
    /// Sentinel meaning no page node has fixed the line's Y yet.
    /// </summary>
    private static readonly float UnsetValue = -1f;

    private float lastY;

    internal LineGroup()
    {
        lastY = UnsetValue;
    }

    internal LineGroup(ArrayList elements)
    {
        lastY = UnsetValue;
        segments.Add(elements);
    }

    internal LineGroup(LayoutElement element)
    {
        lastY = UnsetValue;
        // When given another line, its items are copied one by one through TryAdd, so each page
        // node is re-aligned to this line's Y.
        LineGroup group = element as LineGroup;
        if (group != null)
        {
            for (int i = 0; i < group.PointCount(); i++)
            {
                TryAdd(group.GetItem(i));
            }
            return;
        }
        TryAdd(element);
    }

    internal ElementRange GetSegment(int index)
    {
        return new ElementRange(0, index, segments);
    }

    internal override bool TryAdd(LayoutElement element)
    {
        PageNode node = element as PageNode;
        if (node != null)
        {
            AlignNode(node);
        }
        return base.TryAdd(element);
    }

    private void AlignNode(PageNode node)
    {
        // The first page node sets the shared Y, and later nodes keep their X but move to that Y.
        if (lastY == UnsetValue)
        {
            lastY = node.Location().Y;
            return;
        }
        PointF location = node.Location();
        if (location.Y != lastY)
        {
            node.SetLocation(new PointF(node.Location().X, lastY));
        }
    }

    internal void Offset(PointF offset)
    {
        for (int i = 0; i < PointCount(); i++)
        {
            PointF location = GetItem(i).Location();
            GetItem(i).SetLocation(new PointF(location.X + offset.X, location.Y + offset.Y));
        }
    }

    internal override float AverageHeight()
    {
        // Sums every item's height and each gap between neighbours, then divides by the number of
        // both; for example, heights 10 and 12 with a gap of 4 give 26 divided by 3.
        float total = PointCount() > 0 ? GetItem(PointCount() - 1).AverageHeight() : 0f;
        for (int i = 0; i < PointCount() - 1; i++)
        {
            total += (float)LayoutMetrics.Gap(GetItem(i), GetItem(i + 1));
            total += GetItem(i).AverageHeight();
        }
        if (PointCount() > 0)
        {
            return total / (2 * PointCount() - 1);
        }
        return 0f;
    }

    internal new RectangleF FirstChildBounds()
    {
        return base.FirstChildBounds();
    }

    internal new LayoutElement GetItem(int index)
    {
        if (SegmentCount() == 1)
        {
            if (index < 0 || index >= segments.GetGroup(0).Count)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 14));
            }
            return (LayoutElement)segments.GetGroup(0)[index];
        }
        if (SegmentCount() <= 1)
        {
            throw new InvalidOperationException(PdfNamedAction.DecodeString("", 14));
        }
        // Walks the segments, subtracting each one's count until the index falls inside one; for
        // example, with sizes 3 and 2, index 4 reaches position 1 of the second segment. Negative
        // or out-of-range indexes throw.
        for (int i = 0; i < segments.GroupCount(); i++)
        {
            if (index < 0)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 14));
            }
            if (index < segments.GetGroup(i).Count)
            {
                return (LayoutElement)segments.GetGroup(i)[index];
            }
            index -= segments.GetGroup(i).Count;
        }
        throw new InvalidOperationException(PdfNamedAction.DecodeString("", 14));
    }

    internal override float MaxExtent()
    {
        float total = 0f;
        // Sums the widths of the bounds of each range enumerated from this group.
        foreach (ElementRange range in this)
        {
            total += range.GetBounds().GetWidth();
        }
        return total;
    }

    internal int SegmentCount()
    {
        return ElementCount();
    }

    internal override PointF Location()
    {
        // Throws when the line is empty, since GetItem rejects index 0 then.
        return GetItem(0).Location();
    }

    internal override void SetLocation(PointF location)
    {
        base.SetLocation(location);
    }

    internal int PointCount()
    {
        if (segments.GroupCount() == 1)
        {
            return segments.GetGroup(0).Count;
        }
        int count = 0;
        for (int i = 0; i < segments.GroupCount(); i++)
        {
            count += segments.GetGroup(i).Count;
        }
        return count;
    }
}
