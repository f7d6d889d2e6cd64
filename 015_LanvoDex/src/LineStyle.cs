/*
 * Holds how a line is drawn: a style for each end, a cap type and a width, with Clone making a new
 * instance from the same settings.
 */
using LanvoDex.General.Paper.Drawing;
using System;
using Object = System.Object;

internal class LineStyle
{
    private LineEndStyle start;
    private LineEndStyle end;
    private PsLineEndingCapType capType;
    private float lineWidth;

    /// <summary>
    /// Defaults to new end styles at both ends, a flat cap and width 0.75.
    /// </summary>
    public LineStyle()
        : this(new LineEndStyle(),
                new LineEndStyle(),
                PsLineEndingCapType.FlatLineCap, 0.75f)
    { }

    public LineStyle(LineEndStyle startingCapStyle, LineEndStyle endingCapStyle, PsLineEndingCapType lineCap, float width)
    {
        SetStart(startingCapStyle);
        SetEnd(endingCapStyle);
        SetCapType(lineCap);
        SetWidth(width);
    }

    public LineEndStyle Start()
    {
        return start;
    }

    public void SetStart(LineEndStyle value)
    {
        start = value;
    }

    public LineEndStyle End()
    {
        return end;
    }

    public void SetEnd(LineEndStyle value)
    {
        end = value;
    }

    public PsLineEndingCapType CapType()
    {
        return capType;
    }

    public void SetCapType(PsLineEndingCapType value)
    {
        capType = value;
    }

    public float Width()
    {
        return lineWidth;
    }

    public void SetWidth(float value)
    {
        lineWidth = value;
    }

    public LineStyle Clone()
    {
        // Asks each end style for its own Clone instead of reusing the existing references; cap
        // type and width are values and are copied directly.
        return new LineStyle(Start().Clone(), End().Clone(), CapType(), Width());
    }
}
