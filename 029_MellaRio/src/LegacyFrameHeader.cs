/*
 * Builds a 20-byte record with tag 0xe0 that packs one CellFormat7's fill, border, alignment,
 * rotation and indent into bit fields. Both constructors start the buffer from ResetBuffer's
 * defaults. BuildDescriptor runs the border and alignment helpers in a fixed order and returns an
 * EntryCollection5 of values that do not fit the packed fields: colors whose resolve flag comes
 * back false, a gradient, and indents above 15. Most fields are ORed in, so the result depends on
 * what the buffer held before. LoadFrom either takes a same-length array as it is or repacks a
 * longer one into this layout.
 */
using System;
using System.Text;
using System.Drawing;

internal class LegacyFrameHeader : PacketBase
{
	/// <summary>
	/// Only this constructor stores a session in kind; otherwise the two constructors match.
	/// </summary>
	internal LegacyFrameHeader( Session session ) : base()
	{
		kind = session;
		Tag(0xe0);
		Size(20);
		data = new byte[20];
		ResetBuffer();
	}

	internal LegacyFrameHeader() : base()
	{
		Tag(0xe0);
		Size(20);
		data = new byte[20];
		ResetBuffer();
	}

#region init
	/// <summary>
	/// Zeroes all 20 bytes, then writes defaults at bytes 4–6, 9, 0x12 and 0x13; BuildDescriptor
	/// later overwrites some of these and ORs into others.
	/// </summary>
	internal void ResetBuffer()
	{
		Array.Clear(data, 0, data.Length);

		//'Data1'
		data[4] = 0xf5;
		data[5] = 0xff;
		data[6] = 0x20;

		//'Data2'
		data[9] = 0xf8;

		//'Data4'
		data[0x12] = 0xc0;
		data[0x13] = 0x20;
	}
#endregion

#region first word
	/// <summary>
	/// A zero value leaves bytes 0–1 unchanged; any other value is written in BitConverter's byte
	/// order.
	/// </summary>
	internal void SetFirstWord( UInt16 value )
	{
		if ( value != 0 )
		{
			System.Array.Copy( BitConverter.GetBytes( value ), 0, data, 0, 2 );
		}
	}
#endregion

#region foreground color index
	/// <summary>
	/// No pattern returns 64 without looking at FillProps; otherwise FillProps is resolved with 64
	/// as the default for patterned fills and 65 for solid fills. The flag b comes from
	/// ResolveSetting, and callers add the raw color to the entries when it is false.
	/// </summary>
	internal int ResolveRateA(CellFormat7 style, out bool b)
	{
		b = true;
		if ( style.PatternKind() == FillPattern3.None )
		{
			return 64;
		}
		if ( style.PatternKind() != FillPattern3.Solid )
		{
			return style.FillProps.ResolveSetting( style.Workbook(), 64, out b );
		}
		return style.FillProps.ResolveSetting( style.Workbook(), 65, out b );
	}
#endregion

#region background color index
	/// <summary>
	/// Mirrors ResolveRateA's defaults: None gives 65 and Solid gives 64 without using
	/// BackFillProps, and any other pattern resolves BackFillProps with a default of 65.
	/// </summary>
	internal int ResolveRateB(CellFormat7 style, out bool b )
	{
		b = true;
		switch ( style.PatternKind() )
		{
			case FillPattern3.None:
				return 65;
			case FillPattern3.Solid:
				return 64;
			default:
				return style.BackFillProps.ResolveSetting( style.Workbook(), 65, out b );
		}
	}
#endregion

#region border color index
	internal int ResolveWithResolver(CellFormat7 style, ColorValue2 color, out bool b )
	{
		b = true;
		return color.ResolveSetting( style.Workbook(), 64, out b );
	}
#endregion

#region build record
	internal EntryCollection5 BuildDescriptor( CellFormat7 style, int index )
	{
		EntryCollection5 entries = new EntryCollection5();
		bool isExcelColor;

		// When the format is not merged, byte 9 holds the complement of the flags with the low two
		// bits cleared; for example, flags 0x03 give 0xFC.
		if ( style.IsMerged() )
		{
			data[9] = style.Flags();
		}
		else
		{
			data[9] = (byte)(~style.Flags() & 0xfc);
		}

		if ( style.IsMerged() )
		{
			data[4] = 1;
			data[5] = 0;
			if ( style.SheetIndex() != 0 )
			{
				// For example, sheet index 2 gives parent 0x21; a result of 0xfff1 leaves bytes
				// 4–5 as 1 and 0.
				ushort parent = (ushort)((style.SheetIndex() << 4) + 1);
				if ( parent != 0xfff1 )
				{
					Array.Copy( BitConverter.GetBytes( parent ), 0, data, 4, 2 );
				}
			}
		}
		else
		{
			data[4] = 0xf5;
			data[5] = 0xff;
		}

		isExcelColor = false;
		// In the superscript branch, byte 0x11 becomes 4, the fill index goes into the low bits of
		// 0x12, and a gradient entry is always added.
		if ( style.IsSuperscript() )
		{
			data[0x11] = 1 << 2;
			int foreground = ResolveRateA( style, out isExcelColor );
			if ( !isExcelColor )
			{
				entries.AddKeyed( ChartType3.ForeColor, style.FillProps );
			}
			// The mask keeps bit 7 of byte 0x12, which holds the background's low bit, before the
			// foreground index is ORed in; index 64 sets 0x40.
			data[0x12] &= 0x80;
			data[0x12] |= (byte)foreground;
			GradientFill gradient = new GradientFill( null, null );
			gradient.SetGradient( BindingMode.Pattern, style.FillProps, 0d, style.BackFillProps, style.FillStyle(), style.FillIndex() );
			entries.AddKeyed( ChartType3.Gradient, gradient );
		}
		else
		{
			// The background is written only when the font color is non-empty and a pattern is
			// set.
			if ( !ColorHelper.IsEmptyColor( style.FontColor() ) && style.PatternKind() != FillPattern3.None )
			{
				int background = ResolveRateB( style, out isExcelColor );
				if ( !isExcelColor )
				{
					entries.AddKeyed( ChartType3.BackColor, style.BackFillProps );
				}
				if ( background != -1 )
				{
					data[0x11] = (byte)((int)style.PatternKind() << 2);
					// The index is split: bit 0 goes to bit 7 of byte 0x12 and the rest goes to
					// byte 0x13. For example, 65 sets 0x80 and stores 32, and -1 skips both.
					if ( (background & 1) == 1 )
					{
						data[0x12] |= 0x80;
					}
					else
					{
						data[0x12] &= 0x7f;
					}
					data[0x13] = (byte)(background >> 1);
				}
			}

			// Runs after the background step, so its masked write to 0x12 keeps the background bit
			// set above.
			if ( style.PatternKind() != FillPattern3.None )
			{
				data[0x11] = (byte)((int)style.PatternKind() << 2);
				int foreground = ResolveRateA( style, out isExcelColor );
				if ( !isExcelColor )
				{
					entries.AddKeyed( ChartType3.ForeColor, style.FillProps );
				}
				data[0x12] &= 0x80;
				data[0x12] |= (byte)foreground;
			}
		}

		// Applied after the background step, because that step assigns byte 0x13 outright and
		// would wipe this bit.
		if ( style.IsStrikethrough() )
		{
			data[0x13] |= 0x40;
		}

		// Border colors and border styles both OR into bytes 13, 16 and 0x11, so they share those
		// bytes.
		WriteBorderColors( style, entries );
		WriteBorderStyles( style );
		WriteHorizontalBits( style );
		WriteVerticalBits( style );

		// Context leaves bits 6–7 of byte 8 untouched.
		if ( style.LockState() != LockMode.Context )
		{
			if ( style.LockState() == LockMode.LeftToRight )
			{
				data[8] |= 0x40;
			}
			else
			{
				data[8] |= 0x80;
			}
		}

		if ( style.TagId() != -1 )
		{
			Array.Copy( BitConverter.GetBytes( (ushort)style.TagId() ), 0, data, 2, 2 );
		}

		if ( style.IsShrunk() )
		{
			data[6] |= 8;
		}

		// A negative rotation is stored as 90 minus the rotation, so -45 becomes 135.
		if ( style.Rotation() < 0 )
		{
			data[7] = (byte)(90 - style.Rotation());
		}
		else
		{
			data[7] = (byte)style.Rotation();
		}

		if ( !style.IsItalic() )
		{
			// Clears bit 0 of byte 4, which the merged case may have set to 1.
			data[4] &= 0xfe;
		}
		if ( style.IsLocked() )
		{
			data[4] |= 2;
		}
		if ( style.IsVisible() )
		{
			data[4] |= 8;
		}
		if ( style.IsUnderlined() )
		{
			data[8] |= 0x10;
		}

		// Indents up to 15 fit in the low nibble of byte 8; larger ones set the nibble to 15 and
		// add the real value as an Indent entry, so 20 stores 0xF plus an entry of 20.
		if ( style.Indent() != 0 )
		{
			data[8] &= 0xf0;
			if ( style.Indent() <= 15 )
			{
				data[8] |= (byte)style.Indent();
			}
			else
			{
				data[8] |= 0xf;
				entries.AddKeyed( ChartType3.Indent, (short)style.Indent() );
			}
		}

		data[0x11] |= 2;
		return entries;
	}
#endregion

#region border colors
	/// <summary>
	/// Edges with style None are skipped entirely. Left goes in byte 12 and top in byte 14; right
	/// and bottom put bit 0 into bit 7 of bytes 12 and 14 and the rest into bytes 13 and 15. For
	/// example, a right index of 64 clears bit 7 and ORs 32 into byte 13.
	/// </summary>
	private void WriteBorderColors( CellFormat7 style, EntryCollection5 entries )
	{
		int index = -1;
		bool isExcelColor = false;
		int bits;

		ColorValue2 color = style.Annotation2().Edge( BorderEdge.Left ).LineColor;
		ImageLayer lineStyle = style.Annotation2().Edge( BorderEdge.Left ).LineStyle();
		if ( lineStyle != ImageLayer.None )
		{
			index = ResolveWithResolver( style, color, out isExcelColor );
			if ( !isExcelColor )
			{
				entries.AddKeyed( ChartType3.LeftBorderColor, color );
			}
			data[12] |= (byte)index;
		}

		color = style.Annotation2().Edge( BorderEdge.Right ).LineColor;
		lineStyle = style.Annotation2().Edge( BorderEdge.Right ).LineStyle();
		if ( lineStyle != ImageLayer.None )
		{
			index = ResolveWithResolver( style, color, out isExcelColor );
			if ( !isExcelColor )
			{
				entries.AddKeyed( ChartType3.RightBorderColor, color );
			}
			bits = index & 1;
			index >>= 1;
			if ( bits != 0 )
			{
				data[12] |= 0x80;
			}
			else
			{
				data[12] &= 0x7f;
			}
			data[13] |= (byte)index;
		}

		color = style.Annotation2().Edge( BorderEdge.Top ).LineColor;
		lineStyle = style.Annotation2().Edge( BorderEdge.Top ).LineStyle();
		if ( lineStyle != ImageLayer.None )
		{
			index = ResolveWithResolver( style, color, out isExcelColor );
			if ( !isExcelColor )
			{
				entries.AddKeyed( ChartType3.TopBorderColor, color );
			}
			data[14] |= (byte)index;
		}

		color = style.Annotation2().Edge( BorderEdge.Bottom ).LineColor;
		lineStyle = style.Annotation2().Edge( BorderEdge.Bottom ).LineStyle();
		if ( lineStyle != ImageLayer.None )
		{
			index = ResolveWithResolver( style, color, out isExcelColor );
			if ( !isExcelColor )
			{
				entries.AddKeyed( ChartType3.BottomBorderColor, color );
			}
			bits = index & 1;
			if ( bits != 0 )
			{
				data[14] |= 0x80;
			}
			else
			{
				data[14] &= 0x7f;
			}
			index >>= 1;
			data[15] |= (byte)index;
		}

		color = style.Annotation2().Fill;
		lineStyle = style.Annotation2().Style;
		if ( lineStyle != ImageLayer.None )
		{
			index = ResolveWithResolver( style, color, out isExcelColor );
			if ( !isExcelColor )
			{
				entries.AddKeyed( ChartType3.DiagonalBorderColor, color );
			}
			// For example, diagonal index 65 puts its low two bits (1) into byte 15 as 0x40, and
			// the rest, 64 >> 2 = 16, into byte 16.
			bits = index & 3;
			if ( bits != 0 )
			{
				data[15] |= (byte)(bits << 6);
			}
			bits = index & 0xfffc;
			data[16] |= (byte)(bits >> 2);
		}
	}
#endregion

#region border styles
	/// <summary>
	/// Left and right styles use the low and high nibbles of byte 10; top and bottom do the same in
	/// byte 11.
	/// </summary>
	private void WriteBorderStyles( CellFormat7 style )
	{
		CellBorders borders = style.Annotation2();

		ImageLayer lineStyle = borders.Edge( BorderEdge.Left ).LineStyle();
		if ( lineStyle != ImageLayer.None )
		{
			data[10] |= (byte)lineStyle;
		}

		lineStyle = borders.Edge( BorderEdge.Right ).LineStyle();
		if ( lineStyle != ImageLayer.None )
		{
			data[10] |= (byte)((byte)lineStyle << 4);
		}

		lineStyle = borders.Edge( BorderEdge.Top ).LineStyle();
		if ( lineStyle != ImageLayer.None )
		{
			data[11] |= (byte)lineStyle;
		}

		lineStyle = borders.Edge( BorderEdge.Bottom ).LineStyle();
		if ( lineStyle != ImageLayer.None )
		{
			data[11] |= (byte)((byte)lineStyle << 4);
		}

		lineStyle = style.Annotation2().Style;
		if ( lineStyle != ImageLayer.None )
		{
			// The diagonal style is shifted by 5: bits 0–2 land in bits 5–7 of byte 16, and bit 3
			// goes to bit 0 of 0x11. For example, style 9 gives 0x120, which ORs 0x20 into byte 16
			// and sets bit 0 of 0x11.
			int shifted = (byte)lineStyle << 5;
			data[16] |= (byte)shifted;
			shifted &= 0x100;
			if ( shifted != 0 )
			{
				data[0x11] |= 1;
			}
			else
			{
				data[0x11] &= 0xfe;
			}
			data[13] |= (byte)(style.Annotation2().EdgeState << 6);
		}
	}
#endregion

#region alignment
	/// <summary>
	/// Each case clears the low three bits of byte 6 and sets a code from VerticalAlignment(), from
	/// General 0 to Distributed 7; values not listed leave byte 6 unchanged.
	/// </summary>
	private void WriteHorizontalBits( CellFormat7 style )
	{
		switch ( style.VerticalAlignment() )
		{
			case ItemKind.Fill:
				data[6] &= 0xf8;
				data[6] |= 4;
				break;
			case ItemKind.Right:
				data[6] &= 0xf8;
				data[6] |= 3;
				break;
			case ItemKind.General:
				data[6] &= 0xf8;
				break;
			case ItemKind.CenterAcross:
				data[6] &= 0xf8;
				data[6] |= 6;
				break;
			case ItemKind.Justify:
				data[6] &= 0xf8;
				data[6] |= 5;
				break;
			case ItemKind.Center:
				data[6] &= 0xf8;
				data[6] |= 2;
				break;
			case ItemKind.Left:
				data[6] &= 0xf8;
				data[6] |= 1;
				break;
			case ItemKind.Distributed:
				data[6] &= 0xf8;
				data[6] |= 7;
				break;
		}
	}

	/// <summary>
	/// Each case sets bits 4–6 of byte 6: Top 0, Center 0x10, Bottom 0x20, Justify 0x30,
	/// Distributed 0x40; other values leave byte 6 unchanged.
	/// </summary>
	private void WriteVerticalBits( CellFormat7 style )
	{
		switch ( style.Alignment() )
		{
			case ItemKind.Bottom:
				data[6] &= 0x8f;
				data[6] |= 0x20;
				break;
			case ItemKind.Center:
				data[6] &= 0x8f;
				data[6] |= 0x10;
				break;
			case ItemKind.Distributed:
				data[6] &= 0x8f;
				data[6] |= 0x40;
				break;
			case ItemKind.Justify:
				data[6] &= 0x8f;
				data[6] |= 0x30;
				break;
			case ItemKind.Top:
				data[6] &= 0x8f;
				break;
		}
	}
#endregion

#region load from an existing record
	internal void LoadFrom( byte [] source )
	{
		// A same-length source replaces the buffer by reference, and a shorter one is ignored.
		if ( data.Length == source.Length )
		{
			data = source;
			return;
		}
		if ( source.Length <= data.Length )
		{
			return;
		}

		// Bytes 0–6 are copied and bytes 7–15 are cleared; bytes 16–19 keep their previous
		// contents.
		System.Array.Copy( source, 0, data, 0, 7 );
		for ( int i = 7; i < 16; i++ )
		{
			data[i] = 0;
		}

		// Rotation 90 maps to 2, 180 to 3 and 255 to 1; any other value leaves 0.
		byte rotation = source[7];
		if ( rotation == 90 )
		{
			data[7] = 2;
		}
		else if ( rotation == 180 )
		{
			data[7] = 3;
		}
		else if ( rotation == 255 )
		{
			data[7] = 1;
		}

		// Together these copy bits 2–7 of source[9] into the same positions of data[7].
		if ( (source[9] & 4) != 0 )
		{
			data[7] |= 4;
		}
		if ( (source[9] & 8) != 0 )
		{
			data[7] |= 8;
		}
		if ( (source[9] & 0x10) != 0 )
		{
			data[7] |= 0x10;
		}
		if ( (source[9] & 0x20) != 0 )
		{
			data[7] |= 0x20;
		}
		if ( (source[9] & 0x40) != 0 )
		{
			data[7] |= 0x40;
		}
		if ( (source[9] & 0x80) != 0 )
		{
			data[7] |= 0x80;
		}

		data[8] = source[0x12];
		data[9] = source[0x13];
		// Byte 10 takes bits 2–7 of source[0x11] shifted down two places, plus bits 4–5 of
		// source[11] moved to bits 6–7.
		data[10] = (byte)((source[0x11] & 0xfc) >> 2);
		data[10] |= (byte)((source[11] & 0x30) << 2);
		data[11] = (byte)((source[11] & 0x40) >> 6);
		if ( (source[12] & 0x80) != 0 )
		{
			data[11] |= 2;
		}
		data[11] |= (byte)((source[13] & 0x3f) << 2);
		data[12] = (byte)(source[11] & 7);
		data[12] |= (byte)((source[10] & 7) << 3);
		data[12] |= (byte)((source[10] & 0x30) << 2);
		data[13] = (byte)((source[10] & 0x40) >> 6);
		data[13] |= (byte)((source[14] & 0x7f) << 1);
		data[14] = source[12];
		data[15] = source[13];
	}
#endregion
}
