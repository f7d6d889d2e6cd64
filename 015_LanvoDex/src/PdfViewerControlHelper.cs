/*
 * Keeps a list of float intervals that merges overlaps as they are added, and models a
 * one-dimensional segment as a start (Width) and a non-negative length (Height).
 * IntervalCollection.Add finds the stored intervals that overlap a new one, folds them into it
 * with FloatInterval.Union, stores the result and drops the merged pieces. The two bound lookups
 * probe the same list with an interval built from the value and 1. Dimensions2 tests overlap by
 * mapping each segment onto a 1-wide RectangleF, and merges two intersecting segments into one
 * that covers both.
 */
using System;
using System.Collections;
using System.Drawing;

internal class IntervalCollection
{
    // Fields
    private ArrayList intervals;

    // Constructors
    public IntervalCollection()
    {
        intervals = new ArrayList();
    }

    // Properties
    internal int Count
    {
        get { return intervals.Count; }
    }

    // Methods
    public void Add(FloatInterval interval)
    {
        if (interval == null)
            throw new ArgumentNullException("point");
        // Overlaps are gathered against the interval as given, before any merging, so a stored
        // interval that touches only the grown union is left in place.
        FloatInterval[] overlapping = FindOverlapping(interval);
        FloatInterval merged = Merge(overlapping, interval);
        // The merged interval is stored before the pieces are removed; ArrayList.Remove takes out
        // the first equal entry for each piece.
        intervals.Add(merged);
        RemoveAll(overlapping);
    }

    public float FindLowerBound(float value)
    {
        float result = value;
        // The probe is built from value and 1, and the stored intervals it overlaps decide the
        // result.
        FloatInterval probe = new FloatInterval(value, 1);
        FloatInterval[] overlapping = FindOverlapping(probe);
        if (overlapping == null)
            return result;
        // With no hits, value comes back unchanged. With two or more hits, only the first two in
        // list order are compared; hits with Start 5 then 3 give 3.
        if (1 != overlapping.Length)
        {
            if (overlapping.Length < 2)
                return result;
            FloatInterval first = overlapping[0];
            FloatInterval second = overlapping[1];
            if (first.Start < second.Start)
                return first.Start;
            return second.Start;
        }
        FloatInterval only = overlapping[0];
        return only.Start;
    }

    internal float FindUpperBound(float value)
    {
        float result = value;
        FloatInterval probe = new FloatInterval(value, 1);
        FloatInterval[] overlapping = FindOverlapping(probe);
        if (overlapping == null)
            return result;
        // This returns a Start exactly as FindLowerBound does, but with no hits the result is 0
        // rather than value.
        if (0 != overlapping.Length)
        {
            if (1 != overlapping.Length)
            {
                FloatInterval first = overlapping[0];
                FloatInterval second = overlapping[1];
                if (first.Start < second.Start)
                    return first.Start;
                return second.Start;
            }
            FloatInterval only = overlapping[0];
            return only.Start;
        }
        return 0;
    }

    public void Clear()
    {
        intervals.Clear();
    }

    /// <summary>
    /// Scans the whole list in order, so hits come back in insertion order and the cost grows
    /// linearly with Count.
    /// </summary>
    private FloatInterval[] FindOverlapping(FloatInterval interval)
    {
        if (interval == null)
            throw new ArgumentNullException("context");
        ArrayList found = new ArrayList();
        int i = 0;
        int count = intervals.Count;
        while (i < count)
        {
            FloatInterval item = (FloatInterval)intervals[i];
            if (interval.Overlaps(item))
                found.Add(item);
            i++;
        }
        return (FloatInterval[])found.ToArray(typeof(FloatInterval));
    }

    private void Remove(FloatInterval interval)
    {
        if (interval == null)
            throw new ArgumentNullException("point");
        intervals.Remove(interval);
    }

    private void RemoveAll(FloatInterval[] items)
    {
        if (items == null)
            throw new ArgumentNullException("points");
        for (int i = 0; i < items.Length; i++)
        {
            FloatInterval item = items[i];
            intervals.Remove(item);
        }
    }

    /// <summary>
    /// Each overlapping item is unioned into a running interval that grows as it goes; with no
    /// items, the input interval is returned as is.
    /// </summary>
    private FloatInterval Merge(FloatInterval[] items, FloatInterval interval)
    {
        if (items == null)
            throw new ArgumentNullException("points");
        if (interval == null)
            throw new ArgumentNullException("point");
        int i = 0;
        int count = items.Length;
        while (i < count)
        {
            FloatInterval item = items[i];
            if (interval.Overlaps(item))
                interval = FloatInterval.Union(interval, item);
            i++;
        }
        return interval;
    }
}

/// <summary>
/// Width holds the segment's start and Height its length. Only Height is checked, so a start may be
/// negative.
/// </summary>
internal class Dimensions2
{
    // Fields
    private float width;
    private float height;

    // Constructors
    public Dimensions2()
    {
    }

    public Dimensions2(float width, float height)
    {
        if (height < 0)
            throw new ArgumentOutOfRangeException("height", height, "Value should be non-negative.");

        Width = width;
        Height = height;
    }

    // Properties
    public float Width
    {
        get { return width; }
        set { width = value; }
    }

    public float Height
    {
        get { return height; }
        set
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("height", value, "Value should be non-negative.");

            height = value;
        }
    }

    // Methods
    public static Dimensions2 Union(Dimensions2 firstSegment, Dimensions2 secondSegment)
    {
        if (firstSegment == null)
            throw new ArgumentNullException("firstSegment");
        if (secondSegment == null)
            throw new ArgumentNullException("secondSegment");

        // Segments that only touch are rejected here, because RectangleF.IntersectsWith uses
        // strict comparisons: (2,3) and (5,1) meet at 5 but do not intersect.
        if (!firstSegment.IntersectsWith(secondSegment))
            throw new ArgumentException("Sergments should intersect.");

        Dimensions2 result = new Dimensions2();

        // Worked example: (2,3) and (4,5) give start 2 and ends 5 and 9, so the length is 9 - 2 =
        // 7.
        float start = Math.Min(firstSegment.Width, secondSegment.Width);
        float length = Math.Max(firstSegment.Width + firstSegment.Height, secondSegment.Width + secondSegment.Height) - start;

        result.Width = start;
        result.Height = length;

        return result;
    }

    public bool IntersectsWith(Dimensions2 segment)
    {
        if (segment == null)
            throw new ArgumentNullException("segment");

        // Each segment becomes a rectangle at x 0 that is 1 wide, so only the vertical spans, from
        // start to start plus length, decide the test.
        RectangleF own = new RectangleF(0, Width, 1, this.Height);
        RectangleF other = new RectangleF(0, segment.Width, 1, segment.Height);
        bool intersects = own.IntersectsWith(other);

        return intersects;
    }
}
