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
    public void Add(Bounds3 interval)
    {
        if (interval == null)
            throw new ArgumentNullException("point");
        Bounds3[] overlapping = FindOverlapping(interval);
        Bounds3 merged = Merge(overlapping, interval);
        intervals.Add(merged);
        RemoveAll(overlapping);
    }

    public float FindLowerBound(float value)
    {
        float result = value;
        Bounds3 probe = new Bounds3(value, 1);
        Bounds3[] overlapping = FindOverlapping(probe);
        if (overlapping == null)
            return result;
        if (1 != overlapping.Length)
        {
            if (overlapping.Length < 2)
                return result;
            Bounds3 first = overlapping[0];
            Bounds3 second = overlapping[1];
            if (first.Start < second.Start)
                return first.Start;
            return second.Start;
        }
        Bounds3 only = overlapping[0];
        return only.Start;
    }

    internal float FindUpperBound(float value)
    {
        float result = value;
        Bounds3 probe = new Bounds3(value, 1);
        Bounds3[] overlapping = FindOverlapping(probe);
        if (overlapping == null)
            return result;
        if (0 != overlapping.Length)
        {
            if (1 != overlapping.Length)
            {
                Bounds3 first = overlapping[0];
                Bounds3 second = overlapping[1];
                if (first.Start < second.Start)
                    return first.Start;
                return second.Start;
            }
            Bounds3 only = overlapping[0];
            return only.Start;
        }
        return 0;
    }

    public void Clear()
    {
        intervals.Clear();
    }

    private Bounds3[] FindOverlapping(Bounds3 interval)
    {
        if (interval == null)
            throw new ArgumentNullException("context");
        ArrayList found = new ArrayList();
        int i = 0;
        int count = intervals.Count;
        while (i < count)
        {
            Bounds3 item = (Bounds3)intervals[i];
            if (interval.Overlaps(item))
                found.Add(item);
            i++;
        }
        return (Bounds3[])found.ToArray(typeof(Bounds3));
    }

    private void Remove(Bounds3 interval)
    {
        if (interval == null)
            throw new ArgumentNullException("point");
        intervals.Remove(interval);
    }

    private void RemoveAll(Bounds3[] items)
    {
        if (items == null)
            throw new ArgumentNullException("points");
        for (int i = 0; i < items.Length; i++)
        {
            Bounds3 item = items[i];
            intervals.Remove(item);
        }
    }

    private Bounds3 Merge(Bounds3[] items, Bounds3 interval)
    {
        if (items == null)
            throw new ArgumentNullException("points");
        if (interval == null)
            throw new ArgumentNullException("point");
        int i = 0;
        int count = items.Length;
        while (i < count)
        {
            Bounds3 item = items[i];
            if (interval.Overlaps(item))
                interval = Bounds3.Union(interval, item);
            i++;
        }
        return interval;
    }
}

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

        if (!firstSegment.IntersectsWith(secondSegment))
            throw new ArgumentException("Sergments should intersect.");

        Dimensions2 result = new Dimensions2();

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

        RectangleF own = new RectangleF(0, Width, 1, this.Height);
        RectangleF other = new RectangleF(0, segment.Width, 1, segment.Height);
        bool intersects = own.IntersectsWith(other);

        return intersects;
    }
}
