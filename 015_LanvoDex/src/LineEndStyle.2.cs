/*
 * Groups a line end's type with its head and tail sizes as three plain get/set properties that
 * accept any value without checks.
 */
using LanvoDex.General.Paper.Drawing;

internal class LineEndStyle
{
    private PsLineEndSize headSize;

    private PsLineEndType lineType;

    private PsLineEndSize tailSize;

    public PsLineEndSize HeadSize
    {
        get
        {
            return headSize;
        }
        set
        {
            headSize = value;
        }
    }

    public PsLineEndSize TailSize
    {
        get
        {
            return tailSize;
        }
        set
        {
            tailSize = value;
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
    /// Builds a new instance with the same three values, so setting a property on the copy leaves
    /// the original's properties as they were.
    /// </summary>
    public LineEndStyle Clone()
    {
        return new LineEndStyle
        {
            LineType = LineType,
            HeadSize = HeadSize,
            TailSize = TailSize
        };
    }
}
