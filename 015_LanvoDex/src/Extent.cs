/*
 * Models a one-dimensional span as a start point and a non-negative length. The constructor and
 * the Length setter both reject negative lengths. Overlaps tests intersection by turning each span
 * into a unit-width rectangle. Union merges two overlapping spans into the smallest span that
 * covers both.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class Extent
{
    private float origin;
    private float length;
    public Extent()
    {
    }
    public Extent(float A_0, float A_1)
    {
        int a = 1;
        // The same check is repeated by the Length setter below, so a span can never hold a
        // negative length.
        if (A_1 < 0f)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", a), A_1, PdfNamedAction.b("", a));
        }
        this.Origin = A_0;
        Length = A_1;
    }
    public float Origin
    {
        get
        {
            return origin;
        }
        set
        {
            origin = value;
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
            int a = 15;
            if (value < 0f)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", a), value, PdfNamedAction.b("", a));
            }
            length = value;
        }
    }
    public static Extent Union(Extent A_0, Extent A_1)
    {
        Extent a;
        float b, c;
        int e = 18;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", e));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", e));
        }
        // Spans that only touch, such as (0,5) and (5,3), do not intersect under RectangleF, so
        // Union throws for them.
        if (!A_0.Overlaps(A_1))
        {
            throw new ArgumentException(PdfNamedAction.b("", e));
        }
        a = new Extent();
        b = System.Math.Min(A_0.Origin, A_1.Origin);
        // For example, (0,5) and (3,4) give start 0 and end max(5,7)=7, which is length 7.
        c = System.Math.Max(A_0.Origin + A_0.Length, A_1.Origin + A_1.Length) - b;
        a.Origin = b;
        a.Length = c;
        return a;
    }
    public bool Overlaps(Extent A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("rect");
        }
        // Width 1 and X 0 reduce the rectangle test to comparing the vertical ranges Origin to
        // Origin+Length.
        RectangleF a = new RectangleF(0, Origin, 1, this.Length);
        RectangleF b = new RectangleF(0, A_0.Origin, 1, A_0.Length);
        bool c = a.IntersectsWith(b);
        return c;
    }
}
