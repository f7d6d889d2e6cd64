/*
 * Holds one cell border's line color and style for an owning CellBorders collection, optionally
 * tied to a single edge. Changing the color or style through the public members also sets
 * HasRightBorder on the owner's Owner and ORs that edge's bit into its EdgeMask. AssignStyle and
 * CopyFrom change values without touching those flags. Comparisons treat two borders with style
 * None as equal whatever their colors.
 */
using System;
using System.Drawing;

[Serializable]
internal partial class BorderFormat
{
    private CellBorders owner;
    internal ColorValue2 line;
    private BorderEdge edge;
    private ImageLayer style;

    internal BorderFormat(CellBorders owner)
    {
        this.owner = owner;
        // Both constructors start the line color in the system state, which the Color getter
        // reports as black.
        line = new ColorValue2(false);
        line.IsSystem(true);
    }

    internal BorderFormat(CellBorders owner, BorderEdge edge)
    {
        this.owner = owner;
        line = new ColorValue2(false);
        line.IsSystem(true);
        this.edge = edge;
    }

    public Color Color
    {
        get
        {
            if (line.IsSystem())
            {
                return Color.Black;
            }
            return line.ResolveColor(owner.Owner.Workbook().GetBook());
        }
        set
        {
            // Empty and black both collapse to the system state, so setting Black and reading it
            // back gives Black without an RGB value being stored.
            if (ColorHelper.IsEmptyColor(value) || value == Color.Black)
            {
                line.IsSystem(true);
            }
            else
            {
                line.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
            }
            line.ClearEffects();
            if (!owner.Owner.HasRightBorder())
            {
                owner.Owner.HasRightBorder(true);
            }
            MarkEdge();
        }
    }

    internal BorderEdge Sides
    {
        get { return edge; }
        set { edge = value; }
    }

    public ImageLayer Style()
    {
        return style;
    }

    public void Style(ImageLayer value)
    {
        style = value;
        if (owner.Owner != null)
        {
            owner.Owner.HasRightBorder(true);
        }
        MarkEdge();
    }

    private void MarkEdge()
    {
        // Each edge maps to one high bit of EdgeMask, for example Left sets 0x04000000. Bits are
        // only added here, never cleared, and an edge outside these cases sets nothing.
        switch (edge)
        {
            case BorderEdge.Top:
                owner.Owner.EdgeMask |= 0x01000000u;
                break;
            case BorderEdge.Bottom:
                owner.Owner.EdgeMask |= 0x02000000u;
                break;
            case BorderEdge.Left:
                owner.Owner.EdgeMask |= 0x04000000u;
                break;
            case BorderEdge.Right:
                owner.Owner.EdgeMask |= 0x08000000u;
                break;
            case BorderEdge.DiagonalDown:
                owner.Owner.EdgeMask |= 0x40000000u;
                break;
            case BorderEdge.DiagonalUp:
                owner.Owner.EdgeMask |= 0x20000000u;
                break;
            case BorderEdge.All:
                owner.Owner.EdgeMask |= 0x10000000u;
                break;
            case BorderEdge.Diagonal:
                owner.Owner.EdgeMask |= 0x80000000u;
                break;
        }
    }

    internal void AssignStyle(ImageLayer value)
    {
        style = value;
    }

    internal void CopyFrom(BorderFormat source)
    {
        // A theme color from another workbook is resolved against the source workbook and stored
        // as a fixed RGB value, so it keeps its look instead of being read against the
        // destination's theme.
        if (source.line.Kind() == FormulaErrorKind.Theme
            && !object.ReferenceEquals(source.owner.Owner.Workbook(), owner.Owner.Workbook()))
        {
            line.SetColor(FormulaErrorKind.Rgb, source.line.ResolveArgb(source.owner.Owner.Workbook().GetBook()));
        }
        else
        {
            line.CopyFrom(source.line);
        }
        style = source.style;
    }

    internal bool MatchesWith(BorderFormat other, Workbook2 book, Workbook2 otherBook)
    {
        if (style != other.style)
        {
            return false;
        }
        // With no line drawn, color differences do not matter, so two None borders match even when
        // their colors differ.
        if (style == ImageLayer.None)
        {
            return true;
        }
        return !line.DiffersFrom(other.line, book, otherBook);
    }

    internal bool SameAs(BorderFormat other)
    {
        if (style != other.style)
        {
            return false;
        }
        if (style == ImageLayer.None)
        {
            return true;
        }
        return !line.IsDifferentFrom(other.line);
    }
}
