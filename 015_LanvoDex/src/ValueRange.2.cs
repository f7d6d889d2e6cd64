/*
 * Holds a one-dimensional span made of a start and a length that is never negative. Ranges can be
 * tested for overlap and merged when they overlap.
 */
using System;

internal class ValueRange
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
            start = value;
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
            // The property setter and the constructor both reject negative lengths. The default
            // constructor leaves a range with start 0 and length 0.
            if (value < 0f)
            {
                throw new ArgumentOutOfRangeException("", value, "");
            }

            length = value;
        }
    }

    public ValueRange()
    {
    }

    public ValueRange(float start, float length)
    {
        if (length < 0f)
        {
            throw new ArgumentOutOfRangeException("", length, "");
        }

        Start = start;
        Length = length;
    }

    public static ValueRange Union(ValueRange first, ValueRange second)
    {
        if (first == null)
        {
            throw new ArgumentNullException("");
        }

        if (second == null)
        {
            throw new ArgumentNullException("");
        }

        // Only overlapping ranges can be merged, so the result never covers a gap that neither
        // input covers.
        if (!first.Overlaps(second))
        {
            throw new ArgumentException("");
        }

        ValueRange obj = new ValueRange();
        float num2 = Math.Min(first.Start, second.Start);
        // The merged range runs from the smaller start to the larger end. For example, (2, 3) and
        // (4, 5) give start 2 and length 9 − 2 = 7.
        float value = Math.Max(first.Start + first.Length, second.Start + second.Length) - num2;
        obj.Start = num2;
        obj.Length = value;
        return obj;
    }

    public bool Overlaps(ValueRange other)
    {
        if (other == null)
        {
            throw new ArgumentNullException("");
        }

        // Each range becomes a rectangle one unit wide, so that RectangleF.IntersectsWith can do
        // the test. Its checks are strict, so ranges that only touch, like (2, 3) and (5, 1), do
        // not overlap.
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(0f, Start, 1f, Length);
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(0f, other.Start, 1f, other.Length);
        return rectangleF.IntersectsWith(rectangle);
    }
}
