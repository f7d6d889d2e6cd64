/// <summary>
/// These classes build the byte payloads of records that derive from BiffRecord. Each constructor
/// sets recordId, and either the constructor or a Write/Encode method fills the inherited data
/// array with fixed-offset fields, so that method must run before data is read. Numbers are copied
/// with BitConverter in the machine's byte order, and strings go through BinaryCodec.WriteString,
/// which moves a shared offset forward. Segment2 is separate: it splits a resource's text into font
/// runs by reading (position, font) pairs from its payload.
/// </summary>
internal class FileHeaderRecord : BiffRecord
{
	internal FileHeaderRecord()
	{
		recordId = 0;
	}

	/// <summary>
	/// The 21-byte layout is id at 0, the constant 15 at 4, two bytes of width at 8, start at 13
	/// and end at 17, with bytes 10 to 12 left zero. On a little-endian machine only the low 16
	/// bits of width are kept.
	/// </summary>
	internal void WriteHeader(int id, int width, int start, int end)
	{
		this.data = new byte[21];
		System.Array.Copy(System.BitConverter.GetBytes(id), 0, this.data, 0, 4);
		System.Array.Copy(System.BitConverter.GetBytes(15), 0, this.data, 4, 4);
		System.Array.Copy(System.BitConverter.GetBytes(width), 0, this.data, 8, 2);
		System.Array.Copy(System.BitConverter.GetBytes(start), 0, this.data, 13, 4);
		System.Array.Copy(System.BitConverter.GetBytes(end), 0, this.data, 17, 4);
	}

	internal void WriteRecord(Track track, int start, int end, System.Collections.Hashtable velocityMap)
	{
		this.data = new byte[25];
		System.Array.Copy(System.BitConverter.GetBytes(track.channel), 0, this.data, 0, 4);
		// velocityMap must hold a key for track.Velocity(), because unboxing a missing entry's
		// null to int throws.
		int velocity = (int)velocityMap[track.Velocity()];
		System.Array.Copy(System.BitConverter.GetBytes(velocity), 0, this.data, 4, 4);
		System.Array.Copy(System.BitConverter.GetBytes(track.Length()), 0, this.data, 8, 2);
		// The flag byte takes Pitch in its low bits when positive, then 8 for locked, 16 for
		// selected, 32 for disabled and 64 for HasPitch. For example, pitch 3 on a locked,
		// disabled track gives 3|8|32 = 43.
		byte flags = 0;
		if (track.Pitch() > 0)
		{
			flags |= track.Pitch();
		}
		if (track.IsLocked())
		{
			flags |= 8;
		}
		if (track.IsSelected())
		{
			flags |= 16;
		}
		if (!track.IsEnabled())
		{
			flags |= 32;
		}
		if (track.HasPitch())
		{
			flags |= 64;
		}
		this.data[11] = flags;
		// The constant 1 goes at 13, start at 17 and end at 21, while bytes 10 and 12 stay zero.
		System.Array.Copy(System.BitConverter.GetBytes(1), 0, this.data, 13, 4);
		System.Array.Copy(System.BitConverter.GetBytes(start), 0, this.data, 17, 4);
		System.Array.Copy(System.BitConverter.GetBytes(end), 0, this.data, 21, 4);
	}
}

internal class StringRecord5 : BiffRecord
{
	internal StringRecord5(string text)
	{
		recordId = 552;
		// The buffer is four bytes plus two per character of text.
		this.data = new byte[4 + text.Length * 2];
		int index = 0;
		BinaryCodec.WriteString(this.data, ref index, text);
	}
}

internal class StringTableRecord : BiffRecord
{
	internal StringTableRecord()
	{
		recordId = 494;
	}

	/// <summary>
	/// The size is a 32-byte base plus two bytes per character of each non-null string, and the
	/// address counts only when Index is 2. For example, Reference "A1", no tip, display text "Go"
	/// and Index 1 give 32+4+4 = 40 bytes.
	/// </summary>
	internal void EncodeStrings(CellLink link)
	{
		int size = 32;
		if (link.Reference != null)
		{
			size += link.Reference.Length * 2;
		}
		if (link.Target.DisplayText() != null)
		{
			size += link.Target.DisplayText().Length * 2;
		}
		if (link.Target.ScreenTip() != null)
		{
			size += link.Target.ScreenTip().Length * 2;
		}
		if (link.Index == 2)
		{
			size += link.Target.Address().Length * 2;
		}
		this.data = new byte[size];
		BinaryCodec.WriteRegion(link.Target.Position(), this.data, 0);
		// The region fills the first 16 bytes. Strings follow from 16 in a fixed order: reference,
		// then address or a gap, then screen tip, then display text.
		int offset = 16;
		BinaryCodec.WriteString(this.data, ref offset, link.Reference);
		if (link.Index == 2)
		{
			BinaryCodec.WriteString(this.data, ref offset, link.Target.Address());
		}
		else
		{
			// Outside Index 2 the four-byte address slot is skipped and stays zero.
			offset += 4;
		}
		BinaryCodec.WriteString(this.data, ref offset, link.Target.ScreenTip());
		BinaryCodec.WriteString(this.data, ref offset, link.Target.DisplayText());
	}
}

internal class ValueRecord : BiffRecord
{
	internal ValueRecord()
	{
		recordId = 174;
	}

	/// <summary>
	/// The base is 10 bytes: byte 0 is a type tag, byte 1 is the mode, and the value starts at byte
	/// 2. Int32 values are widened to double, so they are stored exactly like Double.
	/// </summary>
	internal void EncodeValue(Binding binding)
	{
		int size = 10;
		byte mode = ContentTypeCatalog.BorderEdgeToByte(binding.Mode);
		object value = binding.Value;
		if (value == null)
		{
			this.data = new byte[size];
			return;
		}
		switch (System.Type.GetTypeCode(value.GetType()))
		{
		case System.TypeCode.Boolean:
			this.data = new byte[size];
			this.data[0] = 8;
			if ((bool)value)
			{
				this.data[2] = 1;
			}
			break;
		case System.TypeCode.Int32:
			this.data = new byte[size];
			this.data[0] = 4;
			System.Array.Copy(System.BitConverter.GetBytes((double)(int)value), 0, this.data, 2, 8);
			break;
		case System.TypeCode.Double:
			this.data = new byte[size];
			this.data[0] = 4;
			System.Array.Copy(System.BitConverter.GetBytes((double)value), 0, this.data, 2, 8);
			break;
		case System.TypeCode.String:
		{
			string text = (string)value;
			// A string adds four bytes plus two per character and is written after the 10-byte
			// header, starting at offset 10.
			size += text.Length * 2 + 4;
			this.data = new byte[size];
			this.data[0] = 6;
			int offset = 10;
			BinaryCodec.WriteString(this.data, ref offset, text);
			break;
		}
		default:
			this.data = new byte[size];
			break;
		}
		this.data[1] = mode;
	}

	/// <summary>
	/// The base is 12 bytes, and byte 1 takes an anchor code from the switch at the end. A null
	/// value returns early, so only anchors 2 and 4 get nonzero bytes: tag 12 with code 2, or tag
	/// 14 with code 5.
	/// </summary>
	internal void EncodeCellValue(CellRangeState state, AnchorType anchor, bool flag, object value)
	{
		int keyIndex = 6;
		int size = 12;
		if (value == null)
		{
			this.data = new byte[size];
			if (anchor == (AnchorType)2)
			{
				this.data[0] = 12;
				this.data[1] = 2;
			}
			else if (anchor == (AnchorType)4)
			{
				this.data[0] = 14;
				this.data[1] = 5;
			}
			return;
		}
		switch (System.Type.GetTypeCode(value.GetType()))
		{
		case System.TypeCode.Boolean:
			this.data = new byte[size];
			if ((bool)value)
			{
				this.data[2] = 1;
			}
			break;
		case System.TypeCode.Int32:
			this.data = new byte[size];
			this.data[0] = 4;
			System.Array.Copy(System.BitConverter.GetBytes((double)(int)value), 0, this.data, 2, 8);
			break;
		case System.TypeCode.Double:
			this.data = new byte[size];
			this.data[0] = 4;
			System.Array.Copy(System.BitConverter.GetBytes((double)value), 0, this.data, 2, 8);
			break;
		case System.TypeCode.String:
		{
			string text = (string)value;
			int errorIndex = -1;
			// A string starting with '#' is looked up in a seven-entry static table. The table is
			// built on first use and cached in LookupTables.LookupTable040, so all instances share
			// it. A miss gives -1, and the string is then encoded as plain text.
			if (text.Length != 0 && text[0] == '#')
			{
				if (LookupTables.LookupTable040 == null)
				{
					System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(7);
					table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), 0);
					table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), 1);
					table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), 2);
					table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), 3);
					table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), 4);
					table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), 5);
					table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), 6);
					LookupTables.LookupTable040 = table;
				}
				if (!LookupTables.LookupTable040.TryGetValue(text, out errorIndex))
				{
					errorIndex = -1;
				}
			}
			// Each matched index from 0 to 6 gives a 12-byte record with tag byte 0 left zero and
			// its own code in byte 2.
			switch (errorIndex)
			{
			case 0:
				this.data = new byte[size];
				this.data[2] = 7;
				break;
			case 1:
				this.data = new byte[size];
				this.data[2] = 42;
				break;
			case 2:
				this.data = new byte[size];
				this.data[2] = 29;
				break;
			case 3:
				this.data = new byte[size];
				this.data[2] = 0;
				break;
			case 4:
				this.data = new byte[size];
				this.data[2] = 36;
				break;
			case 5:
				this.data = new byte[size];
				this.data[2] = 23;
				break;
			case 6:
				this.data = new byte[size];
				this.data[2] = 15;
				break;
			default:
			{
				// The plain-text case uses tag 6, sets byte 2 to 1 when flag is set and writes the
				// string from offset 4. For example, "ab" gives 12+4+4 = 20 bytes.
				size += 4 + text.Length * 2;
				this.data = new byte[size];
				this.data[0] = 6;
				if (flag)
				{
					this.data[2] = 1;
				}
				int offset = 4;
				BinaryCodec.WriteString(this.data, ref offset, text);
				break;
			}
			}
			break;
		}
		}
		// The anchor codes are 0→3, 1→1, 2→2, 3→4, 4→5 and 5→6. Any other value leaves byte 1 as
		// the value switch set it.
		switch (anchor)
		{
		case 0:
			this.data[1] = 3;
			break;
		case (AnchorType)1:
			this.data[1] = 1;
			break;
		case (AnchorType)2:
			this.data[1] = 2;
			break;
		case (AnchorType)3:
			this.data[1] = 4;
			break;
		case (AnchorType)4:
			this.data[1] = 5;
			break;
		case (AnchorType)5:
			this.data[1] = 6;
			break;
		}
	}
}

internal class PageHeaderRecord : BiffRecord
{
	internal PageHeaderRecord(StyleEntry2 entry)
	{
		recordId = 163;
		// The key takes bytes 0 to 3, the flags take byte 4 (1 for hidden, 2 for disabled), and
		// byte 5 stays zero.
		this.data = new byte[6];
		System.Array.Copy(System.BitConverter.GetBytes(entry.Key()), 0, this.data, 0, 4);
		byte flags = 0;
		if (entry.Hidden)
		{
			flags |= 1;
		}
		if (!entry.Enabled())
		{
			flags |= 2;
		}
		this.data[4] = flags;
	}
}

internal partial class CountRecord : BiffRecord
{
	internal CountRecord()
	{
		recordId = 573;
	}

	internal void WriteCount(CellRangeCollection3 ranges)
	{
		// Only the range count is stored, at offset 14, and every other byte of the 18 is zero.
		this.data = new byte[18];
		System.Array.Copy(System.BitConverter.GetBytes(ranges.Count), 0, this.data, 14, 4);
	}
}

internal class FormatRecord3 : BiffRecord
{
	internal FormatRecord3(DataBarFormat format)
	{
		recordId = 467;
		this.data = new byte[3];
		// Both byte casts keep only the low eight bits, so a length of 300 is stored as 44.
		this.data[0] = (byte)format.MinimumLength();
		this.data[1] = (byte)format.MaximumLength();
		if (format.ShowValue())
		{
			this.data[2] = 1;
		}
	}
}

internal class EntryListRecord2 : BiffRecord
{
	internal EntryListRecord2()
	{
		recordId = 461;
	}

	internal void EncodeEntries(RecordTable table)
	{
		// A 12-byte header is followed by 16 bytes per range, so three ranges give 60 bytes.
		// RecordCount goes at 0, bytes 4 to 7 stay zero, and regions start at 8.
		int size = 12 + table.Ranges.Count * 16;
		this.data = new byte[size];
		System.Array.Copy(System.BitConverter.GetBytes(table.RecordCount()), 0, this.data, 0, 4);
		BinaryCodec.WriteRegions(table.Ranges, this.data, 8);
	}
}

internal class TextRecord4
{
	internal string Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);

	internal string Title;

	internal int Flags;

	internal string Label;
}

internal class Option
{
	internal string Key;

	internal string Value;

	internal bool IsEnabled = true;
}

internal class Segment2
{
	internal string Text;

	internal FontInfo2 Token;

	internal int Position;

	internal BorderStyle2 Limit = (BorderStyle2)8;

	/// <summary>
	/// The payload is read as 4-byte pairs of UInt16 position and font index. Each pair opens a run
	/// that the next pair's position closes, and the last run reaches the end of the text. Text
	/// before a nonzero first position gets defaultFont. For example, "Hello World" with pairs
	/// (0,1) and (5,6) yields "Hello" with index 1 and " World" with index 6.
	/// </summary>
	internal static System.Collections.ArrayList ParseSegments(PayloadResource resource, FontInfo2 defaultFont, Workbook2 workbook)
	{
		string text = resource.Name;
		byte[] payload = resource.GetPayload();
		System.Collections.ArrayList segments = new System.Collections.ArrayList();
		int start = -1;
		int fontIndex = -1;
		for (int offset = 0; offset < payload.Length; offset += 4)
		{
			int position = EnumTextConverter2.ReadUInt16(payload, offset);
			int font = EnumTextConverter2.ReadUInt16(payload, offset + 2);
			if (offset == 0 && position != 0)
			{
				if (position > text.Length)
				{
					AddSegment(segments, text, 0, text.Length - 1, font, workbook);
					return segments;
				}
				AddSegment(segments, text, 0, position, defaultFont, workbook);
			}
			if (start != -1)
			{
				AddSegment(segments, text, start, position, fontIndex, workbook);
			}
			start = position;
			fontIndex = font;
		}
		if (start != -1 && start < text.Length)
		{
			AddSegment(segments, text, start, text.Length, fontIndex, workbook);
		}
		return segments;
	}

	internal static void AddSegment(System.Collections.ArrayList segments, string text, int start, int end, FontInfo2 font, Workbook2 workbook)
	{
		// This overload takes the font object as given and skips only when end is before start.
		if (end < start)
		{
			return;
		}
		Segment2 segment = new Segment2();
		segment.Text = text.Substring(start, end - start);
		segment.Token = font;
		segments.Add(segment);
	}

	private static void AddSegment(System.Collections.ArrayList segments, string text, int start, int end, int fontIndex, Workbook2 workbook)
	{
		// Runs starting at or past the text end are dropped, and an end past the text is clamped
		// to its length.
		if (start > end || start >= text.Length)
		{
			return;
		}
		if (end > text.Length)
		{
			end = text.Length;
		}
		Segment2 segment = new Segment2();
		segment.Text = text.Substring(start, end - start);
		if (fontIndex >= 0)
		{
			// Indexes above 4 are shifted down by one, so 6 reads Fonts()[5]. An index past the
			// list falls back to font 0, and a negative index leaves Token null.
			if (fontIndex > 4)
			{
				fontIndex--;
			}
			if (fontIndex < workbook.Sheets().Fonts().Count)
			{
				segment.Token = (FontInfo2)workbook.Sheets().Fonts()[fontIndex];
			}
			else
			{
				segment.Token = (FontInfo2)workbook.Sheets().Fonts()[0];
			}
		}
		else
		{
			segment.Token = null;
		}
		segments.Add(segment);
	}
}
