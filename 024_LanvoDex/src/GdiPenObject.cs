/*
 * Holds the attributes of a metafile pen object and turns them into a Pen2 when drawing. The
 * attributes are filled from a 16-bit WMF pen record, a 32-bit EMF pen record or an EMF extended
 * pen record. Each load method sets style, width and color, plus hatch or pattern data for
 * extended pens, then calls UpdatePenType so that a null style overrides any brush kind. CreatePen
 * chooses the brush from penType and applies the dash, end cap and line join taken from three
 * masked bit fields of penStyle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class GdiPenObject : IGdiObject
{
    private ArgbColor color;
    private int index;
    private GdiHatchStyle hatchStyle;
    /// <summary>
    /// Pattern bitmap bytes for DIB-pattern extended pens; stays null otherwise and is only read
    /// when penType is Brushed.
    /// </summary>
    private byte[] patternData;
    /// <summary>
    /// Decides which brush CreatePen builds; it starts as Solid and is changed only by
    /// LoadExtendedPen and by UpdatePenType.
    /// </summary>
    private PenType penType;
    private GdiPenStyle penStyle;
    private float width;

    /// <summary>
    /// The defaults describe a one-unit solid pen, so a pen that was never loaded still yields a
    /// drawable Pen2.
    /// </summary>
    internal GdiPenObject()
    {
        this.penStyle = GdiPenStyle.Solid;
        this.width = 1f;
        this.color = ArgbColor.aajl;
        this.hatchStyle = GdiHatchStyle.Horizontal;
        this.penType = PenType.Solid;
    }
    internal void SetPenStyle(GdiPenStyle style)
    {
        // Re-evaluating the type lets a null style turn drawing off, but a non-null style does not
        // bring back a type that was already set to None.
        this.penStyle = style; this.UpdatePenType();
    }
    internal void SetBrush(ArgbColor value) { this.color = value; }
    MfGdiObjectType IGdiObject.ObjectType() { return MfGdiObjectType.Pen; }
    public int __n4e07408562bedb8b60ce05c1() { return this.index; }
    public void SetIndex(int value) { this.index = value; }
    int IGdiObject.Handle() => this.index;
    void IGdiObject.SetHandle(int value) => this.index = value;
    internal void LoadPen16(WmfReader reader)
    {
        this.penStyle = (GdiPenStyle)reader.ReadInt16();
        // Widths of zero or below are raised to 1, so a stored 0 gives a 1-unit pen; the following
        // 16-bit value is read only to step past it.
        this.width = Math.Max((int)reader.ReadInt16(), 1); reader.ReadInt16();
        this.color = reader.nwz(); this.UpdatePenType();
    }
    internal void LoadPen32(MetaReader32 reader)
    {
        // The 32-bit record starts with the object index, which becomes this pen's handle.
        this.index = reader.ReadInt32();
        this.penStyle = (GdiPenStyle)reader.ReadInt32();
        this.width = Math.Max(reader.ReadInt32(), 1); reader.ReadInt32();
        this.color = reader.anyw(); this.UpdatePenType();
    }
    internal void LoadExtendedPen(MetaReader32 reader)
    {
        this.index = reader.ReadInt32();
        reader.ReadInt32();
        // The header and bits sizes are kept for the pattern block read at the end; the values
        // read between them are skipped.
        int headerSize = reader.ReadInt32(); reader.ReadInt32(); int bitsSize = reader.ReadInt32();
        this.penStyle = (GdiPenStyle)reader.ReadUInt32();
        this.width = Math.Max(reader.ReadInt32(), 1);
        GdiBrushStyle brushStyle = (GdiBrushStyle)reader.ReadUInt32();
        // Only solid and hatched brushes carry a usable color; for other brush styles the field is
        // read and discarded, so the color keeps its previous value.
        if (brushStyle == GdiBrushStyle.Solid || brushStyle == GdiBrushStyle.Hatched)
        {
            this.color = reader.anyw();
        }
        else
        {
            reader.ReadInt32();
        }
        this.hatchStyle = (GdiHatchStyle)reader.ReadInt32();
        // This is a bitwise test, so any brush style that has all the Hatched bits set makes the
        // pen hatched.
        if ((brushStyle & GdiBrushStyle.Hatched) == GdiBrushStyle.Hatched)
        {
            this.penType = PenType.Hatched;
        }
        reader.anyn();
        // A DIB pattern brush switches the pen to Brushed and reads its bitmap bytes using the
        // sizes taken from the record header.
        if (brushStyle == GdiBrushStyle.DibPatternPt)
        {
            this.penType = PenType.Brushed;
            reader.ReadInt32(); this.patternData = ImageFormatHelper.ReadPaddedBlock(reader, headerSize, bitsSize);
        }
        // Runs last so that a null pen style overrides a Hatched or Brushed type set above.
        this.UpdatePenType();
    }
    /// <summary>
    /// Returns null when the type is None; backgroundColor is used only as the background of a
    /// hatch brush.
    /// </summary>
    internal Pen2 CreatePen(ArgbColor backgroundColor)
    {
        Pen2 result = null;
        Brush2 penDef;
        switch (this.penType)
        {
            case PenType.None:
                return result;
            case PenType.Hatched:
                penDef = new HatchBrush2((HatchStyle)this.hatchStyle, this.color, backgroundColor);
                result = new Pen2(penDef, this.width); break;
            case PenType.Brushed:
                penDef = new IGraphicsContext(this.patternData, WrapMode.Tile);
                result = new Pen2(penDef, this.width); break;
            default:
                result = new Pen2(this.color, this.width); break;
        }
        // Dash, cap and join are applied in that order from separate bit fields of the same style
        // value.
        ApplyDashStyle(result, this.penStyle & GdiPenStyle.StyleMask);
        ApplyLineCap(result, this.penStyle & GdiPenStyle.EndCapMask);
        ApplyLineJoin(result, this.penStyle & GdiPenStyle.JoinMask);
        return result;
    }
    private void UpdatePenType()
    {
        if ((this.penStyle & GdiPenStyle.StyleMask) == GdiPenStyle.Null)
        {
            this.penType = PenType.None;
        }
    }
    /// <summary>
    /// Masked values other than the five listed leave the pen's dash style as it was created.
    /// </summary>
    private static void ApplyDashStyle(Pen2 pen, GdiPenStyle style)
    {
        switch (style)
        {
            case GdiPenStyle.Dot:
                pen.ygu(DashStyle.Dot);
                break;
            case GdiPenStyle.Dash:
                pen.ygu(DashStyle.Dash);
                break;
            case GdiPenStyle.DashDot:
                pen.ygu(DashStyle.DashDot);
                break;
            case GdiPenStyle.Solid:
                pen.ygu(DashStyle.Solid);
                break;
            case GdiPenStyle.DashDotDot:
                pen.ygu(DashStyle.DashDotDot);
                break;
        }
    }
    /// <summary>
    /// Any other cap value throws, which aborts CreatePen; the chosen cap is passed to both pen
    /// calls at the end.
    /// </summary>
    private static void ApplyLineCap(Pen2 pen, GdiPenStyle style)
    {
        LineCap value;
        switch (style)
        {
            case GdiPenStyle.EndCapSquare:
                value = LineCap.Square;
                break;
            case GdiPenStyle.Solid:
                value = LineCap.Round;
                break;
            case GdiPenStyle.EndCapFlat:
                value = LineCap.Flat;
                break;
            default:
                throw new InvalidOperationException("Unhandled case while parsing EMF");
        }
        pen.ygu(value); pen.ygx(value);
    }
    /// <summary>
    /// Unlike the dash style, an unrecognised join value throws instead of being ignored.
    /// </summary>
    private static void ApplyLineJoin(Pen2 pen, GdiPenStyle style)
    {
        switch (style)
        {
            case GdiPenStyle.JoinBevel:
                pen.ygu(LineJoin.Bevel);
                break;
            case GdiPenStyle.JoinMiter:
                pen.ygu(LineJoin.Miter);
                break;
            case GdiPenStyle.Solid:
                pen.ygu(LineJoin.Round);
                break;
            default:
                throw new InvalidOperationException("Unhandled case while parsing EMF");
        }
    }
    /// <summary>
    /// With None nothing is drawn, Hatched uses a hatch brush, Brushed uses the loaded pattern, and
    /// every other type uses the plain color.
    /// </summary>
    private enum PenType
    {
        None,
        Solid,
        Hatched,
        Brushed
    }
}
