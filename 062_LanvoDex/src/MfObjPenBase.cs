/*
 * Holds a metafile pen's settings, filled by setter calls or by one of three readers for 16-bit,
 * 32-bit and extended pen records, and turns them into a PsPen in CreateNativePen. Each reader and
 * SetPenStyle ends with UpdatePenType, which forces the pen type to None when the masked style is
 * Null, so a null style overrides whatever type a reader chose. CreateNativePen picks a solid,
 * hatched or texture brush from the pen type, then applies dash, cap and join taken from separate
 * bit fields of the same style value.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class MfObjPenBase : IGdiObject
{
	private ArgbColor m_color;
	private int m_handleNumber;
	private GdiHatchStyle m_hatchStyle;
	/// <summary>
	/// Pattern payload read for a DibPatternPt brush; only the Brushed case of CreateNativePen uses
	/// it.
	/// </summary>
	private byte[] m_patternBits;
	/// <summary>
	/// Starts as Solid; only ReadExtendedPen sets Hatched or Brushed, and UpdatePenType only ever
	/// sets None.
	/// </summary>
	private PenType m_penType;
	private GdiPenStyle m_lineStyle;
	private float m_lineWidth;

	//================================================================================
	internal MfObjPenBase()
	{
		m_lineStyle = GdiPenStyle.Solid;
		m_lineWidth = 1f;
		m_color = ArgbColor.PredefinedColor008;
		m_hatchStyle = GdiHatchStyle.Horizontal;
		m_penType = PenType.Solid;
	}

	//================================================================================
	internal void SetPenStyle(GdiPenStyle value)
	{
		m_lineStyle = value;
		UpdatePenType();
	}

	//================================================================================
	internal void SetBrush(ArgbColor value)
	{
		// Changes only the colour; the pen type and hatch style stay as they were.
		m_color = value;
	}

	//================================================================================
	MfGdiObjectType IGdiObject.ObjectType()
	{
		return MfGdiObjectType.Pen;
	}

	//================================================================================
	public int Handle()
	{
		return m_handleNumber;
	}

	//================================================================================
	public void SetHandle(int value)
	{
		m_handleNumber = value;
	}

	//================================================================================
	internal void ReadPen16(WmfReader reader)
	{
		m_lineStyle = (GdiPenStyle) reader.ReadInt16();
		// Widths below 1 are raised to 1, e.g. a stored 0 becomes a 1-unit pen; the next 16-bit
		// field is read and discarded.
		m_lineWidth = Math.Max(reader.ReadInt16(), (short) 1);
		reader.ReadInt16();
		m_color = reader.ReadColorRef();
		UpdatePenType();
	}

	//================================================================================
	internal void ReadPen32(MetafileBinaryReader reader)
	{
		// Unlike ReadPen16, this record carries its own handle number, which overwrites any value
		// given to SetHandle.
		m_handleNumber = reader.ReadInt32();
		m_lineStyle = (GdiPenStyle) reader.ReadInt32();
		m_lineWidth = Math.Max(reader.ReadInt32(), 1);
		reader.ReadInt32();
		m_color = reader.ReadRgbColor();
		UpdatePenType();
	}

	//================================================================================
	internal void ReadExtendedPen(MetafileBinaryReader reader)
	{
		m_handleNumber = reader.ReadInt32();
		reader.ReadInt32();
		// The bitmap-info and bits sizes are kept only to read the pattern payload at the end; the
		// other two skipped 32-bit fields are not used.
		int bitmapInfoSize = reader.ReadInt32();
		reader.ReadInt32();
		int bitsSize = reader.ReadInt32();
		m_lineStyle = (GdiPenStyle) reader.ReadUInt32();
		m_lineWidth = Math.Max(reader.ReadInt32(), 1);
		GdiBrushStyle brushStyle = (GdiBrushStyle) reader.ReadUInt32();
		// The colour slot is consumed either way so the later fields stay aligned; its value is
		// kept only for Solid and Hatched brushes.
		if (brushStyle == GdiBrushStyle.Solid || brushStyle == GdiBrushStyle.Hatched)
		{
			m_color = reader.ReadRgbColor();
		}
		else
		{
			reader.ReadInt32();
		}
		m_hatchStyle = (GdiHatchStyle) reader.ReadInt32();
		if ((brushStyle & GdiBrushStyle.Hatched) == GdiBrushStyle.Hatched)
		{
			m_penType = PenType.Hatched;
		}
		// The style-entry array is read and discarded, so custom dash entries do not reach the
		// pen.
		reader.ReadPrefixedInt32Array();
		if (brushStyle == GdiBrushStyle.DibPatternPt)
		{
			m_penType = PenType.Brushed;
			// One more 32-bit field precedes the pattern payload, whose bitmap-info and bits
			// lengths come from the sizes read at the start.
			reader.ReadInt32();
			m_patternBits = ImageFormatHelper.ReadEmfRecordWithPayload(reader, bitmapInfoSize, bitsSize);
		}
		// Runs last so that a Null style replaces Hatched or Brushed with None.
		UpdatePenType();
	}

	//================================================================================
	internal PsPen CreateNativePen(ArgbColor background)
	{
		PsPen pen = null;
		PsBrush brush;
		switch (m_penType)
		{
			// No pen is built and no styles are applied, so callers receive null.
			case PenType.None:
				return pen;

			case PenType.Hatched:
			{
				// The hatch is drawn in the pen colour over the background colour passed in by the
				// caller.
				brush = new PsHatchBrush((HatchStyle) m_hatchStyle, m_color, background);
				pen = new PsPen(brush, m_lineWidth);
				break;
			}
			case PenType.Brushed:
			{
				brush = new PsTextureBrush(m_patternBits, WrapMode.Tile);
				pen = new PsPen(brush, m_lineWidth);
				break;
			}
			case PenType.Solid:
			default:
			{
				pen = new PsPen(m_color, m_lineWidth);
				break;
			}
		}
		// The one style value is split by three masks, e.g. a style combining Dash with EndCapFlat
		// gives a dashed pen with flat caps and whatever join its join bits select.
		ApplyLineStyle(pen, m_lineStyle & GdiPenStyle.StyleMask);
		ApplyLineCapStyle(pen, m_lineStyle & GdiPenStyle.EndCapMask);
		ApplyLineJoinStyle(pen, m_lineStyle & GdiPenStyle.JoinMask);
		return pen;
	}

	//================================================================================
	private void UpdatePenType()
	{
		// Only the style bits are tested; cap and join bits do not affect the pen type.
		if ((m_lineStyle & GdiPenStyle.StyleMask) == GdiPenStyle.Null)
		{
			m_penType = PenType.None;
		}
	}

	//================================================================================
	private static void ApplyLineStyle(PsPen p, GdiPenStyle penStyle)
	{
		switch (penStyle)
		{
			case GdiPenStyle.Dot:
				p.SetDashStyle(DashStyle.Dot);
				return;

			case GdiPenStyle.Dash:
				p.SetDashStyle(DashStyle.Dash);
				return;

			case GdiPenStyle.DashDot:
				p.SetDashStyle(DashStyle.DashDot);
				return;

			case GdiPenStyle.Solid:
				p.SetDashStyle(DashStyle.Solid);
				return;

			case GdiPenStyle.DashDotDot:
				p.SetDashStyle(DashStyle.DashDotDot);
				return;

			// Any other dash value sets no dash style.
			default:
				return;
		}
	}

	//================================================================================
	private static void ApplyLineCapStyle(PsPen p, GdiPenStyle penStyle)
	{
		LineCap cap;
		switch (penStyle)
		{
			// A masked value equal to Solid gives round caps, and the chosen cap is set on both
			// ends of the line.
			case GdiPenStyle.Solid:
				cap = LineCap.Round;
				break;

			case GdiPenStyle.EndCapSquare:
				cap = LineCap.Square;
				break;

			case GdiPenStyle.EndCapFlat:
				cap = LineCap.Flat;
				break;

			// Any other cap value throws, so CreateNativePen fails for an unrecognised cap field.
			default:
				throw new InvalidOperationException(PdfNamedAction.DecryptString("", 10));
		}
		p.SetStartCap(cap);
		p.SetEndCap(cap);
	}

	//================================================================================
	private static void ApplyLineJoinStyle(PsPen p, GdiPenStyle penStyle)
	{
		switch (penStyle)
		{
			// A masked value equal to Solid gives a round join.
			case GdiPenStyle.Solid:
				p.SetLineJoin(LineJoin.Round);
				return;

			case GdiPenStyle.JoinBevel:
				p.SetLineJoin(LineJoin.Bevel);
				return;

			case GdiPenStyle.JoinMiter:
				p.SetLineJoin(LineJoin.Miter);
				return;

			default:
				// Any other join value throws, so CreateNativePen fails for an unrecognised join
				// field.
				throw new InvalidOperationException(PdfNamedAction.DecryptString("", 12));
		}
	}

	private enum PenType
	{
		None,
		Solid,
		Hatched,
		Brushed
	}
}
