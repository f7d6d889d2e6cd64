/*
 * Holds the border settings of one cell format in an eight-slot array: six per-edge BorderFormat
 * objects built up front, plus optional All and Diagonal entries made only on request or copy. The
 * indexer maps each BorderEdge to its slot, and the bulk setters, diagonal properties, HasBorders,
 * IsSameAs and CopyFrom all work on that same array. The diagonal getters read DiagonalUp when it
 * has a style, else DiagonalDown.
 */
using System;
using System.Drawing;

[Serializable]
internal partial class CellBorders
{
    internal bool locked;

    private CellFormat7 owner;

    /// <summary>
    /// Slots 0 to 5 are Bottom, DiagonalDown, DiagonalUp, Left, Right and Top, always filled by the
    /// constructor; slot 6 is the All entry and slot 7 the Diagonal entry, both null until filled.
    /// </summary>
    private BorderFormat[] edges;

    internal CellBorders(CellFormat7 owner)
    {
        this.owner = owner;
        edges = new BorderFormat[8];

        for (int i = 0; i < 6; i++)
        {
            BorderFormat border = new BorderFormat(this);

            switch (i)
            {
                case 0:
                    border.Sides = BorderEdge.Bottom;
                    break;
                case 1:
                    border.Sides = BorderEdge.DiagonalDown;
                    break;
                case 2:
                    border.Sides = BorderEdge.DiagonalUp;
                    break;
                case 3:
                    border.Sides = BorderEdge.Left;
                    break;
                case 4:
                    border.Sides = BorderEdge.Right;
                    break;
                case 5:
                    border.Sides = BorderEdge.Top;
                    break;
            }

            edges[i] = border;
        }
    }

    internal CellFormat7 Owner
    {
        get { return owner; }
    }

    internal BorderFormat Outline
    {
        // Reads slot 6 directly without creating it, so this returns null until the All entry has
        // been made through the indexer, this setter or CopyFrom.
        get { return edges[6]; }
        set { edges[6] = value; }
    }

    internal BorderFormat Diagonal
    {
        get { return edges[7]; }
        set { edges[7] = value; }
    }

    public BorderFormat this[BorderEdge edge]
    {
        get
        {
            switch (edge)
            {
                case BorderEdge.Left:
                    return edges[3];
                case BorderEdge.Right:
                    return edges[4];
                case BorderEdge.Top:
                    return edges[5];
                case BorderEdge.Bottom:
                    return edges[0];
                case BorderEdge.DiagonalDown:
                    return edges[1];
                case BorderEdge.DiagonalUp:
                    return edges[2];
                // Combined entries are created on first request and reused afterwards.
                case BorderEdge.All:
                    if (edges[6] == null)
                        edges[6] = new BorderFormat(this, BorderEdge.All);
                    return edges[6];
                case BorderEdge.Diagonal:
                    if (edges[7] == null)
                        edges[7] = new BorderFormat(this, BorderEdge.Diagonal);
                    return edges[7];
                default:
                    return null;
            }
        }
    }

    internal bool HasBorders
    {
        get
        {
            for (int i = 0; i < 6; i++)
            {
                if (edges[i].Style() != ImageLayer.None)
                    return true;
            }

            // The optional entries count only when they exist; a null slot means no border there.
            if (edges[6] != null && edges[6].Style() != ImageLayer.None)
                return true;

            if (edges[7] == null)
                return false;

            return edges[7].Style() != ImageLayer.None;
        }
    }

    internal bool IsSameAs(CellBorders other, Workbook2 sourceBook, Workbook2 targetBook)
    {
        if (other == null)
            return !HasBorders;

        // Only the six fixed slots are compared; the All and Diagonal entries are ignored.
        for (int i = 0; i < 6; i++)
        {
            BorderFormat mine = edges[i];
            BorderFormat theirs = other.edges[i];

            if (mine.Style() != theirs.Style())
                return false;

            if (mine.Style() == ImageLayer.None)
                continue;

            if (mine.line.DiffersFrom(theirs.line, sourceBook, targetBook))
                return false;
        }

        return true;
    }

    internal void ApplyToEdges(ImageLayer style, Color color)
    {
        for (int i = 0; i < 6; i++)
        {
            // Slots 1 and 2 are the diagonals, so only Bottom, Left, Right and Top get the new
            // style and colour.
            if (i == 1 || i == 2)
                continue;

            BorderFormat border = edges[i];
            border.Style(style);
            border.Color = color;
        }
    }

    public void SetColor(Color color)
    {
        for (int i = 0; i < 6; i++)
        {
            BorderFormat border = edges[i];
            border.Color = color;
        }
    }

    public void SetStyle(ImageLayer style)
    {
        for (int i = 0; i < 6; i++)
        {
            BorderFormat border = edges[i];
            border.Style(style);
        }
    }

    public Color Color
    {
        get
        {
            // For example, with DiagonalUp styled the result is its colour; with DiagonalUp
            // unstyled it is DiagonalDown's, even if that one is unstyled too.
            if (edges[2].Style() == ImageLayer.None)
                return edges[1].Color;

            return edges[2].Color;
        }
        set
        {
            ColorValue2 color = new ColorValue2(false);

            // An empty colour or plain black is stored as the system colour; any other colour is
            // stored as an RGB value from its ARGB integer.
            if (ColorHelper.IsEmptyColor(value) || value == Color.Black)
                color.IsSystem(true);
            else
                color.SetColor(FormulaErrorKind.Rgb, value.ToArgb());

            edges[1].line = color;
            edges[2].line = color;
        }
    }

    internal ColorValue2 Fill
    {
        get
        {
            if (edges[2].Style() == ImageLayer.None)
                return edges[1].line;

            return edges[2].line;
        }
    }

    public ImageLayer Style
    {
        get
        {
            if (edges[2].Style() == ImageLayer.None)
                return edges[1].Style();

            return edges[2].Style();
        }
        set
        {
            edges[1].Style(value);
            edges[2].Style(value);
        }
    }

    internal byte EdgeState
    {
        get
        {
            // The result is a two-bit mask: 1 when DiagonalDown has a style, 2 when DiagonalUp has
            // one, so both give 3 and neither gives 0.
            BorderFormat down = this[BorderEdge.DiagonalDown];
            BorderFormat up = this[BorderEdge.DiagonalUp];

            if (down.Style() == ImageLayer.None)
            {
                if (up.Style() == ImageLayer.None)
                    return 0;

                return 2;
            }

            if (up.Style() == ImageLayer.None)
                return 1;

            return 3;
        }
    }

    internal void CopyFrom(CellBorders other)
    {
        for (int i = 0; i < 6; i++)
        {
            BorderFormat source = other.edges[i];
            BorderFormat target = edges[i];
            target.CopyFrom(source);
        }

        for (int i = 6; i < 8; i++)
        {
            // When the source lacks an optional entry, this instance keeps whatever it already had
            // in that slot rather than clearing it.
            if (other.edges[i] == null)
                continue;

            edges[i] = new BorderFormat(this);
            edges[i].CopyFrom(other.edges[i]);
        }
    }
}
