/*
 * Serializes a CellFormat7 into a record made of a 4-byte flag word and a 2-byte options field,
 * optionally followed by a 118-byte font block, an 8-byte border block and a 4-byte pattern block,
 * written in that order. The constructor sets the 6-byte base size, and InitializeFlags then grows
 * the size and sets bits for each block whose gating query (HasBottomBorder, HasRightBorder,
 * HasDiagonal) returns true. BuildData allocates data at that size and repeats the same queries to
 * fill each block, with m_offset as the shared write cursor. A null format, or one that opens no
 * block, gives a 6-byte record whose flag word is 0.
 */
using System;

#region ClassFlagRecordWriter
internal class FlagRecordWriter : PacketBase
{
	#region Variables

	/// <summary>
	/// May be null; InitializeFlags and BuildData then produce only the 6-byte header.
	/// </summary>
	private CellFormat7 m_format;
	private uint m_flags;
	private ushort m_options;
	/// <summary>
	/// Write cursor into data while BuildData runs. It starts at 6, just past the header, and each
	/// Write method advances it by the size of the block it filled.
	/// </summary>
	private int m_offset;

	#endregion

	#region Constructor
	internal FlagRecordWriter(CellFormat7 format)
	{
		m_format = format;
		// Base size: a 4-byte flag word plus a 2-byte options field. Each block adds to it, so
		// with font and pattern blocks the total is 6 + 118 + 4 = 128.
		Size(6);
		InitializeFlags();
		BuildData();
	}
	#endregion

	#region Flags

	private void InitializeFlags()
	{
		// Starts with bits 0–21 set. Each Add method then sets its block bit and clears the bit of
		// every property the format actually sets.
		m_flags = 4194303U;
		bool hasBlock = false;
		if (m_format != null)
		{
			m_format.HasTopBorder();
			if (m_format.HasBottomBorder())
			{
				hasBlock = true;
				AddFontFlags();
				Size((short)(Size() + 118));
			}
			m_format.HasLeftBorder();
			if (m_format.HasRightBorder())
			{
				hasBlock = true;
				AddBorderFlags();
				Size((short)(Size() + 8));
			}
			if (m_format.HasDiagonal())
			{
				hasBlock = true;
				AddPatternFlags();
				Size((short)(Size() + 4));
			}
			m_format.HasPattern();
		}
		// When no block was added, the flag word becomes 0. BuildData uses that zero to stop after
		// the header.
		if (!hasBlock)
		{
			m_flags = 0U;
		}
	}

	private void AddFontFlags()
	{
		// Bit 26 marks the font block.
		m_flags |= 67108864U;
	}

	private void AddBorderFlags()
	{
		m_flags |= 268435456U;
		if (m_format.IsSet(RecordKind4.BorderLeft))
		{
			// Each mask clears exactly one bit: bit 10 for left, 11 for right, 12 for top and 13
			// for bottom. A border side that is set therefore ends with its bit cleared.
			m_flags &= 4294966271U;
		}
		if (m_format.IsSet(RecordKind4.BorderRight))
		{
			m_flags &= 4294965247U;
		}
		if (m_format.IsSet(RecordKind4.BorderTop))
		{
			m_flags &= 4294963199U;
		}
		if (m_format.IsSet(RecordKind4.BorderBottom))
		{
			m_flags &= 4294959103U;
		}
	}

	private void AddPatternFlags()
	{
		// Bit 29 marks the pattern block. The masks below clear bits 16, 17 and 18 for style,
		// foreground and background.
		m_flags |= 536870912U;
		if (m_format.IsSet(RecordKind4.PatternStyle))
		{
			m_flags &= 4294901759U;
		}
		if (m_format.IsSet(RecordKind4.PatternForeColor))
		{
			m_flags &= 4294836223U;
		}
		if (m_format.IsSet(RecordKind4.PatternBackColor))
		{
			m_flags &= 4294705151U;
		}
	}

	#endregion

	#region Data

	/// <summary>
	/// The blocks must be chosen by the same queries, in the same order, as in InitializeFlags,
	/// because the array size was computed from those queries. If they disagreed, the writes would
	/// run past the array or leave trailing bytes unfilled.
	/// </summary>
	private void BuildData()
	{
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes(m_flags), 0, data, 0, 4);
		Array.Copy(BitConverter.GetBytes(m_options), 0, data, 4, 2);
		if (m_format == null || m_flags == 0U)
		{
			return;
		}
		m_offset = 6;
		m_format.HasTopBorder();
		if (m_format.HasBottomBorder())
		{
			WriteFont();
		}
		m_format.HasLeftBorder();
		if (m_format.HasRightBorder())
		{
			WriteBorder();
		}
		if (m_format.HasDiagonal())
		{
			WritePattern();
		}
		m_format.HasPattern();
	}

	private void WriteFont()
	{
		for (int i = 0; i < 64; i++)
		{
			data[m_offset + i] = 0;
		}

		if (m_format.IsSet(RecordKind4.FontHeight))
		{
			// The height is stored as size × 20, so a size of 11 writes 220.
			Array.Copy(BitConverter.GetBytes(m_format.Rules().Size() * 20), 0, data, m_offset + 64, 4);
		}
		else
		{
			// All-ones bytes mean the property is not specified. Weight (0xFFFF), script (-1),
			// underline (255) and color (-1) use the same convention below.
			data[m_offset + 64] = 255;
			data[m_offset + 65] = 255;
			data[m_offset + 66] = 255;
			data[m_offset + 67] = 255;
		}

		// Byte 68 takes italic as 2 and strikeout as 128. The array is freshly allocated and
		// zeroed, so these ORs only ever add bits.
		data[m_offset + 68] |= (byte)(m_format.Rules().IsItalic() ? 2 : 0);
		data[m_offset + 68] |= (byte)(m_format.Rules().IsStrikeout() ? 128 : 0);

		if (m_format.IsSet(RecordKind4.FontWeight))
		{
			int weight = m_format.Rules().IsBold() ? 700 : 400;
			Array.Copy(BitConverter.GetBytes((short)weight), 0, data, m_offset + 72, 2);
		}
		else
		{
			data[m_offset + 72] = 255;
			data[m_offset + 73] = 255;
		}

		// The value stays -1 if FontScript is set but the text is neither subscript nor
		// superscript.
		short script = -1;
		if (m_format.IsSet(RecordKind4.FontScript))
		{
			if (m_format.Rules().IsSubscript())
			{
				script = 2;
			}
			else if (m_format.Rules().IsSuperscript())
			{
				script = 1;
			}
		}
		Array.Copy(BitConverter.GetBytes(script), 0, data, m_offset + 74, 2);

		// Underline kinds not listed in the switch keep 255.
		byte underline = 255;
		if (m_format.IsSet(RecordKind4.FontUnderline))
		{
			switch (m_format.Rules().UnderlineKind())
			{
				case MellaRio.FontUnderlineType.Single:
					underline = 1;
					break;
				case MellaRio.FontUnderlineType.Double:
					underline = 2;
					break;
				case MellaRio.FontUnderlineType.SingleAccounting:
					underline = 33;
					break;
				case MellaRio.FontUnderlineType.DoubleAccounting:
					underline = 34;
					break;
			}
		}
		data[m_offset + 76] = underline;
		for (int i = 0; i < 3; i++)
		{
			data[m_offset + 77 + i] = 0;
		}

		int color = -1;
		if (m_format.IsSet(RecordKind4.FontColor))
		{
			color = m_format.ResolveColor(m_format.Rules().formatData, 32767);
		}
		Array.Copy(BitConverter.GetBytes(color), 0, data, m_offset + 80, 4);
		for (int i = 0; i < 4; i++)
		{
			data[m_offset + 84 + i] = 0;
		}

		// The value is 154 only when neither weight nor posture is set, and 152 otherwise.
		// Clearing bit 7 for strikeout turns 152 into 24.
		int options = (m_format.IsSet(RecordKind4.FontWeight) || m_format.IsSet(RecordKind4.FontPosture)) ? 152 : 154;
		if (m_format.IsSet(RecordKind4.FontStrikeout))
		{
			options &= -129;
		}
		Array.Copy(BitConverter.GetBytes(options), 0, data, m_offset + 88, 4);

		// This and the next two fields store 1 when the property is not set and 0 when it is.
		int scriptNotSet = m_format.IsSet(RecordKind4.FontScript) ? 0 : 1;
		Array.Copy(BitConverter.GetBytes(scriptNotSet), 0, data, m_offset + 92, 4);

		int underlineNotSet = m_format.IsSet(RecordKind4.FontUnderline) ? 0 : 1;
		Array.Copy(BitConverter.GetBytes(underlineNotSet), 0, data, m_offset + 96, 4);

		data[m_offset + 100] = (byte)(m_format.IsSet(RecordKind4.FontWeight) ? 0 : 1);
		data[m_offset + 101] = 0;
		data[m_offset + 102] = 0;
		data[m_offset + 103] = 0;

		for (int i = 0; i < 12; i++)
		{
			data[m_offset + 104 + i] = 0;
		}
		// Fills the last two bytes of the 118-byte font block; the cursor then moves past the
		// whole block.
		Array.Copy(BitConverter.GetBytes((short)1), 0, data, m_offset + 116, 2);
		m_offset += 118;
	}

	private void WriteBorder()
	{
		// Line styles pack four bits per side at shifts 0, 4, 8 and 12, and colors go at shifts 0,
		// 7, 16 and 23. A side that is not set adds nothing, so a left style of 1 plus a bottom
		// style of 2 gives 0x2001.
		int lineStyles = 0;
		int colors = 0;
		int color = 64;
		if (m_format.IsSet(RecordKind4.BorderLeft))
		{
			lineStyles |= (int)m_format.Annotation2().GetBorder(BorderEdge.Left).LineStyle();
			color = m_format.ResolveColor(m_format.Annotation2().GetBorder(BorderEdge.Left).line, 64);
			colors |= color;
		}
		if (m_format.IsSet(RecordKind4.BorderRight))
		{
			lineStyles |= (int)m_format.Annotation2().GetBorder(BorderEdge.Right).LineStyle() << 4;
			color = m_format.ResolveColor(m_format.Annotation2().GetBorder(BorderEdge.Right).line, 64);
			colors |= color << 7;
		}
		if (m_format.IsSet(RecordKind4.BorderTop))
		{
			lineStyles |= (int)m_format.Annotation2().GetBorder(BorderEdge.Top).LineStyle() << 8;
			color = m_format.ResolveColor(m_format.Annotation2().GetBorder(BorderEdge.Top).line, 64);
			colors |= color << 16;
		}
		if (m_format.IsSet(RecordKind4.BorderBottom))
		{
			lineStyles |= (int)m_format.Annotation2().GetBorder(BorderEdge.Bottom).LineStyle() << 12;
			color = m_format.ResolveColor(m_format.Annotation2().GetBorder(BorderEdge.Bottom).line, 64);
			colors |= color << 23;
		}
		// Line styles are truncated to 16 bits and colors are written as 32 bits. The two zero
		// bytes after them bring the block to 8 bytes.
		Array.Copy(BitConverter.GetBytes((short)lineStyles), 0, data, m_offset, 2);
		Array.Copy(BitConverter.GetBytes(colors), 0, data, m_offset + 2, 4);
		data[m_offset + 6] = 0;
		data[m_offset + 7] = 0;
		m_offset += 8;
	}

	private void WritePattern()
	{
		int pattern = 0;
		int colors = 0;
		if (m_format.IsSet(RecordKind4.PatternStyle))
		{
			// The pattern style occupies bit 10 and above of a 16-bit word.
			pattern |= (int)m_format.PatternKind() << 10;
		}
		Array.Copy(BitConverter.GetBytes((short)pattern), 0, data, m_offset, 2);

		bool foreFlag = false;
		// The foreground color goes in the low 7 bits and the background color is shifted left by
		// 7, and both are stored together as 16 bits. 64 and 65 are the second arguments passed to
		// the resolver.
		int foreColor = m_format.ResolveColorFlagged(m_format.FillProps, 64, out foreFlag);
		colors |= foreColor;

		bool backFlag = false;
		int backColor = m_format.ResolveColorFlagged(m_format.BackgroundProps, 65, out backFlag);
		colors |= backColor << 7;

		Array.Copy(BitConverter.GetBytes((short)colors), 0, data, m_offset + 2, 2);
		m_offset += 4;
	}

	#endregion
}
#endregion
