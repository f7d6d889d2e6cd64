/*
 * Holds a metafile pen, including one built from brush-style records, and turns it into
 * PenSettings for drawing. The three Read methods fill style, width and colour from different
 * record layouts. Each then calls UpdatePenType, so a Null style marks the pen as drawing nothing.
 * CreatePen builds a solid, hatched or texture pen from the pen type. It then applies dash style,
 * end caps and line join from separately masked bits of the same pen style.
 */
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

#pragma warning disable 1591

internal class PenObject : MfObject
{
	private ArgbColor color;
	private int objectIndex;
	private GdiHatchStyle hatchStyle;
	private byte[] patternData;
	private PenObject.PenType penType;
	private GdiPenStyle penStyle;
	private float width;

    /// <summary>
    /// The defaults give a solid pen one unit wide, so an object created without reading a record
    /// still yields a drawable pen.
    /// </summary>
    internal PenObject()
	{
		penStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Solid;
		width = 1f;
        color = ArgbColor.ArgbMinus16777216;
		hatchStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle.Horizontal;
		penType = PenObject.PenType.Solid;
	}

    internal void SetPenStyle(GdiPenStyle style)
	{
		penStyle = style;
		UpdatePenType();
	}

    internal void SetBrush(ArgbColor value)
	{
		color = value;
	}

    MfGdiObjectType MfObject.ObjectType()
	{
		return MfGdiObjectType.Pen;
	}

    public int GetObjectIndex()
    {
        return objectIndex;
    }
    public void SetObjectIndex(int index)
    {
        objectIndex = index;
    }

    /// <summary>
    /// Reads style, width, one unused 16-bit value and colour in that order. The width is clamped
    /// so that zero or negative values become 1.
    /// </summary>
    internal void ReadPenRecord16(MetafileReader2 reader)
    {

        penStyle = (GdiPenStyle)reader.ReadInt16();
        width = System.Math.Max(reader.ReadInt16(), (short)1);
        reader.ReadInt16();
        color = reader.ReadRgbColor();
        UpdatePenType();
    }

    /// <summary>
    /// The 32-bit record starts with the object index. Otherwise it follows the 16-bit order with
    /// 32-bit fields, including the same clamp of width to at least 1.
    /// </summary>
    internal void ReadPenRecord32(MetafileReader reader)
    {
        objectIndex = reader.ReadInt32();
        penStyle = (GdiPenStyle)reader.ReadInt32();
        width = System.Math.Max(reader.ReadInt32(), 1);
        reader.ReadInt32();
        color = reader.ReadRgbColor();
        UpdatePenType();
    }

    internal void ReadBrushRecord(MetafileReader reader)
	{
		objectIndex = reader.ReadInt32();
		reader.ReadInt32();
		// Length and offset locate the pattern bitmap. They are only used later if the brush style
		// is DibPatternPt.
		int length = reader.ReadInt32();
		reader.ReadInt32();
		int offset = reader.ReadInt32();
		penStyle = (GdiPenStyle)(int)reader.ReadUInt32();
		width = System.Math.Max(reader.ReadInt32(), 1);
        GdiBrushStyle gdiBrushStyle = (GdiBrushStyle)(int)reader.ReadUInt32();
        if (gdiBrushStyle == GdiBrushStyle.Solid || gdiBrushStyle == GdiBrushStyle.Hatched)
        {
            color = reader.ReadRgbColor();
        }
        else
        {
            // Other brush styles carry no colour here, but the field is still consumed so the
            // following reads stay aligned.
            reader.ReadInt32();
        }
        hatchStyle = (GdiHatchStyle)reader.ReadInt32();
        // This is a bitwise test, so any brush style that includes the Hatched bits marks the pen
        // as hatched.
        if ((gdiBrushStyle & GdiBrushStyle.Hatched) == GdiBrushStyle.Hatched)
        {
            penType = PenObject.PenType.Hatched;
        }
        reader.ReadInt32Array();
        if (gdiBrushStyle == GdiBrushStyle.DibPatternPt)
        {
            penType = PenObject.PenType.Brushed;
            reader.ReadInt32();
            patternData = ImageFileHelper.ReadSizedBlock(reader, length, offset);
        }
        // This runs last, so a Null pen style overrides Hatched or Brushed and leaves the pen type
        // None.
        UpdatePenType();
    }

	/// <summary>
	/// The background colour is used only as the second colour of a hatch brush. Pen type None
	/// returns null before any dash, cap or join is applied. Unknown pen types are treated as
	/// solid.
	/// </summary>
	internal PenSettings CreatePen(ArgbColor background)
	{
		PenSettings result = null;
		switch (penType)
		{
		case PenObject.PenType.None:
			return result;
		case PenObject.PenType.Solid:
		default:
			result = new PenSettings(color, width);
			break;
		case PenObject.PenType.Hatched:
        {
            PsBrush brush = new HatchBrush2((HatchStyle)hatchStyle, color, background);
            result = new PenSettings(brush, width);
        }
			break;
		case PenObject.PenType.Brushed:
        {
            PsBrush brush = new PsTextureBrush(patternData, WrapMode.Tile);
            result = new PenSettings(brush, width);
        }
			break;
		}
		PenObject.ApplyDashStyle(result, penStyle & GdiPenStyle.StyleMask);
		PenObject.ApplyEndCaps(result, penStyle & GdiPenStyle.EndCapMask);
		PenObject.ApplyLineJoin(result, penStyle & GdiPenStyle.JoinMask);
		return result;
	}

	/// <summary>
	/// Only the Null style changes penType. Any other style leaves the type set by the constructor
	/// or by an earlier read.
	/// </summary>
	private void UpdatePenType()
	{
		switch (penStyle & GdiPenStyle.StyleMask)
		{
		case GdiPenStyle.Null:
			penType = PenObject.PenType.None;
			break;
		}
	}

    /// <summary>
    /// Style values outside the five listed leave the pen's dash style as it was.
    /// </summary>
    private static void ApplyDashStyle(PenSettings pen, GdiPenStyle style)
    {
        switch (style)
        {
            case GdiPenStyle.Solid:
                pen.DashStyle = DashStyle.Solid;
                break;
            case GdiPenStyle.Dash:
                pen.DashStyle = DashStyle.Dash;
                break;
            case GdiPenStyle.Dot:
                pen.DashStyle = DashStyle.Dot;
                break;
            case GdiPenStyle.DashDot:
                pen.DashStyle = DashStyle.DashDot;
                break;
            case GdiPenStyle.DashDotDot:
                pen.DashStyle = DashStyle.DashDotDot;
                break;
        }
    }

    /// <summary>
    /// The Solid label marks round caps, and Square and Flat map directly. Any other end-cap value
    /// throws InvalidOperationException, which makes CreatePen fail.
    /// </summary>
    private static void ApplyEndCaps(PenSettings pen, GdiPenStyle style)
    {
        LineCap lineCap;
        switch (style)
        {
            case GdiPenStyle.Solid:
                lineCap = LineCap.Round;
                break;
            case GdiPenStyle.EndCapSquare:
                lineCap = LineCap.Square;
                break;
            case GdiPenStyle.EndCapFlat:
                lineCap = LineCap.Flat;
                break;
            default:
                throw new System.InvalidOperationException();
        }
        pen.StartCap = lineCap;
        pen.EndCap = lineCap;
    }

    /// <summary>
    /// The Solid label gives round joins, and Bevel and Miter map directly. Any other join value
    /// falls through to the exception below.
    /// </summary>
    private static void ApplyLineJoin(PenSettings pen, GdiPenStyle style)
    {
        switch (style)
        {
            case GdiPenStyle.Solid:
                pen.LineJoin = LineJoin.Round;
                return;
            case GdiPenStyle.JoinBevel:
                pen.LineJoin = LineJoin.Bevel;
                return;
            case GdiPenStyle.JoinMiter:
                pen.LineJoin = LineJoin.Miter;
                return;
        }
        throw new System.InvalidOperationException();
    }

    private enum PenType
	{
		None,
		Solid,
		Hatched,
		Brushed
	}
}
