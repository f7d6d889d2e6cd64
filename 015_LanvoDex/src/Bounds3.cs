/*
 * Represents a one-dimensional float span by its start and a non-negative length, and merges two
 * spans into the smallest span that covers both. Overlap is tested by placing each span on the Y
 * axis of a unit-wide RectangleF and asking System.Drawing whether the two rectangles intersect.
 */
using System;
using System.Drawing;

internal class FloatInterval
{
    private float start;

    private float length;

    public float Start
    {
        get
        {
            return start;
        }
        set
        {
            this.start = value;
        }
    }

    public float Length
    {
        get
        {
            return length;
        }
        set
        {
            // A length of zero is accepted and only negative values are rejected, so an interval
            // may be empty.
            if (value < 0f)
            {
                throw new System.ArgumentOutOfRangeException("height", value, "Height is a negative value.");
            }
            length = value;
        }
    }

    public FloatInterval()
    {
    }

    public FloatInterval(float start, float length)
    {
        if (length < 0f)
        {
            throw new System.ArgumentOutOfRangeException("height", length, "Height is a negative value.");
        }
        Start = start;
        Length = length;
    }

    public static FloatInterval Union(FloatInterval first, FloatInterval second)
    {
        if (first == null)
        {
            throw new System.ArgumentNullException("r1");
        }
        if (second == null)
        {
            throw new System.ArgumentNullException("r2");
        }
        // Spans that do not overlap are refused rather than bridged.
        if (!first.Overlaps(second))
        {
            throw new System.ArgumentException("resuults to be computed is not rectangle.");
        }
        FloatInterval result = new FloatInterval();
        float num = Math.Min(first.Start, second.Start);
        // The merged length is the furthest end minus the earliest start. For example, start 2
        // length 3 and start 4 length 6 give start 2, end 10 and length 8.
        float value = Math.Max(first.Start + first.Length, second.Start + second.Length) - num;
        result.Start = num;
        result.Length = value;
        return result;
    }

    public bool Overlaps(FloatInterval other)
    {
        if (other == null)
        {
            throw new System.ArgumentNullException("rect");
        }
        // IntersectsWith compares strictly, so spans that only touch end to start do not count as
        // overlapping.
        RectangleF rect = new RectangleF(0f, Start, 1f, Length);
        RectangleF rect2 = new RectangleF(0f, other.Start, 1f, other.Length);
        return rect.IntersectsWith(rect2);
    }
}
