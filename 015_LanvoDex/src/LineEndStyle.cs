/*
 * Holds the sizes for a line's start and end plus a single end type, and Clone produces a separate
 * instance carrying the same three values.
 */
using LanvoDex.General.Paper.Drawing;

internal class LineEndStyle
{
    private PsLineEndSize lineStartSize;
    private PsLineEndType lineEndType;
    private PsLineEndSize lineEndSize;

    public PsLineEndSize LineStartSize
    {
        get { return lineStartSize; }
        set { lineStartSize = value; }
    }

    public PsLineEndSize LineEndSize
    {
        get { return lineEndSize; }
        set { lineEndSize = value; }
    }

    public PsLineEndType LineEndType
    {
        get { return lineEndType; }
        set { lineEndType = value; }
    }

    /// <summary>
    /// Clone copies only these three properties, so a field added later keeps its default in the
    /// copy unless it is also assigned here.
    /// </summary>
    public LineEndStyle Clone()
    {
        LineEndStyle result = new LineEndStyle();
        result.LineEndType = this.LineEndType;
        result.LineStartSize = this.LineStartSize;
        result.LineEndSize = this.LineEndSize;

        return result;
    }
}
