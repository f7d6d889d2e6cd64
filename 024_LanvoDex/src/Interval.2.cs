/*
 * Models a one-dimensional span as a start and a non-negative length, with an overlap test and a
 * union of two spans. Intersects maps each span onto the Y axis of a System.Drawing rectangle and
 * uses its overlap check. Union calls Intersects first and refuses to merge spans that do not
 * overlap.
 */
using System;
using pdf = LanvoDex;
using sdr = System.Drawing;

internal class Interval
{
    private float start;

    private float length;

    /// <summary>
    /// Leaves start and length at zero, an empty span at the origin; Union sets both properties
    /// afterwards.
    /// </summary>
    public Interval()
    {
    }

    public Interval(float start, float length)
    {
        int num = 7;
        // Checked before Start is assigned, so a bad length throws without changing any field; the
        // Length setter repeats the check.
        if (length < 0f)
        {
            throw new ArgumentOutOfRangeException(pdf::ColorSpace.PdfICCColor.b("", num), length, pdf::ColorSpace.PdfICCColor.b("", num));
        }
        this.Start = start;
        this.Length = length;
    }

    public float Start
    {
        get
        {
            return this.start;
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
            return this.length;
        }
        set
        {
            int num = 11;
            // Zero passes, so a span may be a single point.
            if (value < 0f)
            {
                throw new ArgumentOutOfRangeException(pdf::ColorSpace.PdfICCColor.b("", num), value, pdf::ColorSpace.PdfICCColor.b("", num));
            }
            this.length = value;
        }
    }

    public static Interval Union(Interval first, Interval second)
    {
        int num = 10;
        if (first == null)
        {
            throw new ArgumentNullException(pdf::ColorSpace.PdfICCColor.b("", num));
        }
        if (second == null)
        {
            throw new ArgumentNullException(pdf::ColorSpace.PdfICCColor.b("", num));
        }
        // Spans that only touch, such as (0,2) and (2,3), fail this test and throw here.
        if (!first.Intersects(second))
        {
            throw new ArgumentException(pdf::ColorSpace.PdfICCColor.b("", num));
        }
        Interval result = new Interval();
        float unionStart = Math.Min(first.Start, second.Start);
        // Example: (1,3) and (2,5) give start 1 and end max(4,7) = 7, so length 6.
        float unionLength = Math.Max(first.Start + first.Length, second.Start + second.Length) - unionStart;
        result.Start = unionStart;
        result.Length = unionLength;
        return result;
    }

    public bool Intersects(Interval other)
    {
        if (other == null)
        {
            throw new ArgumentNullException(pdf::ColorSpace.PdfICCColor.b("", 19));
        }
        // The overlap test is strict, so a shared endpoint alone returns false, while a
        // zero-length span strictly inside the other still returns true.
        sdr::RectangleF rectangleF = new sdr::RectangleF(0f, this.Start, 1f, this.Length);
        sdr::RectangleF rectF = new sdr::RectangleF(0f, other.Start, 1f, other.Length);
        return rectangleF.IntersectsWith(rectF);
    }
}
