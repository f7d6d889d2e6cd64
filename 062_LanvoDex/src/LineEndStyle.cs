/*
 * Holds a line end's type and its start and end sizes, and Clone returns a new instance carrying
 * the same three values.
 */
using LanvoDex.General.Paper.Drawing;

internal class LineEndStyle
{
    private PsLineEndSize startSize;

    private PsLineEndType lineType;

    private PsLineEndSize endSize;

    public PsLineEndSize StartSize
    {
        get
        {
            return startSize;
        }
        set
        {
            startSize = value;
        }
    }

    public PsLineEndSize EndSize
    {
        get
        {
            return endSize;
        }
        set
        {
            endSize = value;
        }
    }

    public PsLineEndType LineType
    {
        get
        {
            return lineType;
        }
        set
        {
            lineType = value;
        }
    }

    /// <summary>
    /// Copies the values through the properties into a fresh object, so later changes to the clone
    /// leave this instance's fields unchanged.
    /// </summary>
    public LineEndStyle Clone()
    {
        LineEndStyle clone = new LineEndStyle();
        clone.LineType = LineType;
        clone.StartSize = StartSize;
        clone.EndSize = EndSize;
        return clone;
    }
}
