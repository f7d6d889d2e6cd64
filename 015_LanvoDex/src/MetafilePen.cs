/*
 * Holds the settings of a metafile pen object and turns them into a drawable pen. One of three
 * read methods fills style, width and colour from a record; the extended one also takes hatch or
 * DIB pattern data. Each read ends in UpdatePenType, which can only switch the pen to None when
 * its style bits say null. CreatePen then picks a solid, hatched or tiled-texture fill from the
 * pen type and decodes dash, cap and join settings from masked parts of the style.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class MetafilePen : MetafileObjectBase
{
	private enum PenType
	{
		None,
		Solid,
		Hatched,
		Brushed
	}

	/// <summary>
	/// Pen colour, used as the solid fill or as the hatch foreground.
	/// </summary>
	private Brush2 brush;

	private int recordIndex;

	private GdiPenStyle penStyle = GdiPenStyle.Solid;
	private float width = 1f;
	private GdiHatchStyle hatchStyle;
	private byte[] patternData;
	private PenType penType;
	public int GetRecordIndex() { return this.recordIndex; }
	public void RecordIndex(int value) { this.recordIndex = value; }
	/// <summary>
	/// Defaults give a black solid pen of width 1 with a horizontal hatch ready if the type later
	/// becomes Hatched.
	/// </summary>
	internal MetafilePen()
	{
		this.brush = Brush2.Black;
		this.hatchStyle = GdiHatchStyle.Horizontal;
		this.penType = PenType.Solid;
	}

	/// <summary>
	/// SetBrush needs no such refresh because colour does not affect the pen type.
	/// </summary>
	internal void SetPenStyle(GdiPenStyle value) { this.penStyle = value; this.UpdatePenType(); }

	internal void SetBrush(Brush2 value) { this.brush = value; }

	MfGdiObjectType MetafileObjectBase.GetObjectType() { return MfGdiObjectType.Pen; }

	internal void ReadLegacyPen(LegacyReader reader)
	{
		this.penStyle = (GdiPenStyle)reader.ReadInt16();
		// Widths below 1, including zero or negative values, are raised to 1.
		this.width = Math.Max(reader.ReadInt16(), (short)1);
		// This 16-bit value is read only to keep the reader aligned before the colour.
		reader.ReadInt16();
		this.brush = reader.ReadColor();
		this.UpdatePenType();
	}

	internal void ReadPen(RecordReader reader)
	{
		this.recordIndex = reader.ReadInt32();
		this.penStyle = (GdiPenStyle)reader.ReadInt32();
		this.width = Math.Max(reader.ReadInt32(), 1);
		reader.ReadInt32();
		this.brush = reader.ReadColor();
		this.UpdatePenType();
	}

	/// <summary>
	/// Fields are read in fixed order; the header and bits sizes read early are needed at the end
	/// to pull the DIB pattern.
	/// </summary>
	internal void ReadExtendedPen(RecordReader reader)
	{
		this.recordIndex = reader.ReadInt32();
		reader.ReadInt32();
		int headerSize = reader.ReadInt32();
		reader.ReadInt32();
		int bitsSize = reader.ReadInt32();
		this.penStyle = (GdiPenStyle)reader.ReadUInt32();
		this.width = Math.Max(reader.ReadInt32(), 1);
		GdiBrushStyle brushStyle = (GdiBrushStyle)reader.ReadUInt32();
		// Other brush styles carry no colour here, so four bytes are consumed and the previous
		// brush kept.
		if (brushStyle == GdiBrushStyle.Solid || brushStyle == GdiBrushStyle.Hatched)
		{
			this.brush = reader.ReadColor();
		}
		else
		{
			reader.ReadInt32();
		}
		this.hatchStyle = (GdiHatchStyle)reader.ReadInt32();
		// A bit test rather than equality, so any style containing the Hatched bits selects a
		// hatched pen.
		if ((brushStyle & GdiBrushStyle.Hatched) == GdiBrushStyle.Hatched)
		{
			this.penType = PenType.Hatched;
		}
		reader.SkipStyleEntries();
		// Checked after the hatch test, so a DIB pattern brush ends up Brushed.
		if (brushStyle == GdiBrushStyle.DibPatternPt)
		{
			this.penType = PenType.Brushed;
			reader.ReadInt32();
			this.patternData = GraphicsFormatHelper.ReadDib(reader, headerSize, bitsSize);
		}
		// Run last so a null pen style overrides Hatched or Brushed.
		this.UpdatePenType();
	}

	internal ClipRegion2 CreatePen(Brush2 background)
	{
		ClipRegion2 pen = null;
		BrushBase fill;
		switch (this.penType)
		{
		// A None pen yields null and skips all style decoding.
		case PenType.None:
			return pen;
		case PenType.Hatched:
			fill = new HatchBrush2((HatchStyle)this.hatchStyle, this.brush, background);
			pen = new ClipRegion2(fill, this.width);
			break;
		case PenType.Brushed:
			fill = new TextureBrush2(this.patternData, WrapMode.Tile);
			pen = new ClipRegion2(fill, this.width);
			break;
		default:
			pen = new ClipRegion2(this.brush, this.width);
			break;
		}
		// Dash, cap and join each read only their own masked part of the style.
		MetafilePen.ApplyDashStyle(pen, this.penStyle & GdiPenStyle.StyleMask);
		MetafilePen.ApplyLineCap(pen, this.penStyle & GdiPenStyle.EndCapMask);
		MetafilePen.ApplyLineJoin(pen, this.penStyle & GdiPenStyle.JoinMask);
		return pen;
	}

	/// <summary>
	/// Only ever sets None; a later non-null style does not restore an earlier type.
	/// </summary>
	private void UpdatePenType()
	{
		if ((this.penStyle & GdiPenStyle.StyleMask) == GdiPenStyle.Null)
		{
			this.penType = PenType.None;
		}
	}

	private static void ApplyDashStyle(ClipRegion2 pen, GdiPenStyle style)
	{
		// Values outside the five handled keep the pen's existing dash style.
		switch (style)
		{
		case GdiPenStyle.Solid:
			pen.SetDashStyle(DashStyle.Solid);
			return;
		case GdiPenStyle.Dot:
			pen.SetDashStyle(DashStyle.Dot);
			return;
		case GdiPenStyle.Dash:
			pen.SetDashStyle(DashStyle.Dash);
			return;
		case GdiPenStyle.DashDot:
			pen.SetDashStyle(DashStyle.DashDot);
			return;
		case GdiPenStyle.DashDotDot:
			pen.SetDashStyle(DashStyle.DashDotDot);
			return;
		}
	}

	private static void ApplyLineCap(ClipRegion2 pen, GdiPenStyle style)
	{
		LineCap lineCap;
		// A masked value equal to Solid selects round caps; the chosen cap goes on both ends, and
		// unhandled values throw.
		if (style == GdiPenStyle.Solid)
		{
			lineCap = LineCap.Round;
		}
		else if (style == GdiPenStyle.EndCapSquare)
		{
			lineCap = LineCap.Square;
		}
		else if (style == GdiPenStyle.EndCapFlat)
		{
			lineCap = LineCap.Flat;
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 14));
		}
		pen.SetStartCap(lineCap);
		pen.SetEndCap(lineCap);
	}

	private static void ApplyLineJoin(ClipRegion2 pen, GdiPenStyle style)
	{
		// A masked value equal to Solid selects a round join; unhandled values throw.
		if (style == GdiPenStyle.Solid)
		{
			pen.SetLineJoin(LineJoin.Round);
			return;
		}
		if (style == GdiPenStyle.JoinBevel)
		{
			pen.SetLineJoin(LineJoin.Bevel);
			return;
		}
		if (style == GdiPenStyle.JoinMiter)
		{
			pen.SetLineJoin(LineJoin.Miter);
			return;
		}
		throw new InvalidOperationException(PdfNamedAction.b("", 19));
	}
}
