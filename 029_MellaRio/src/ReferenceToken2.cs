/*
 * Describes one reference token: a cell area on a sheet, a named area, or a literal text
 * reference, and writes it out as a length-prefixed binary record. GetSize computes a byte count
 * from the same cases that Serialize chooses between. Serialize passes named areas to WriteArea
 * and everything else to WriteName. Both writers fill in the record length after the body has been
 * written.
 */
using System;

internal class ReferenceToken2
{
	private PivotCache2 book;

	internal Worksheet2 Name;

	internal CellRange6 Area;

	internal CellRange6 SecondArea;

	internal string Literal;

	internal bool IsQuoted;

	internal string Alias;

	internal ReferenceToken2(PivotCache2 book, Worksheet2 sheet, string literal)
	{
		this.book = book;
		Name = sheet;
		Literal = literal;
	}

	internal ReferenceToken2(PivotCache2 book)
	{
		this.book = book;
	}

	internal string FormatRange()
	{
		// Only an unnamed area on a known sheet is built from its bounds; every other case returns
		// Literal, which may be null.
		if (Area != null && Area.Name() == null && Name != null)
		{
			return SpreadsheetCodec.BuildRangeReference(Area.Bounds, Name.SheetName());
		}
		return Literal;
	}

	/// <summary>
	/// Each string part counts as one byte per character plus one when it is Latin-1 compatible, or
	/// two per character plus two otherwise, plus a 4-byte prefix; a token with no area and Literal
	/// "Sheet1" gives 4+7, plus the final 10, for 21.
	/// </summary>
	internal int GetSize()
	{
		string text = null;
		int num = 0;
		if (Area == null)
		{
			if (Literal == null)
			{
				return 0;
			}
			bool flag = SpreadsheetUtilities.IsLatin1Compatible(Literal);
			num += 4 + (flag ? Literal.Length + 1 : (Literal.Length * 2 + 2));
		}
		if (Name != null && Area != null)
		{
			text = Name.SheetName();
			text = Hyperlink3.EncodeAddress(text, ValidationType.AnyValue);
			bool flag2 = SpreadsheetUtilities.IsLatin1Compatible(text);
			num += 4 + (flag2 ? text.Length + 1 : (text.Length * 2 + 2));
		}
		else if (Literal == null || (Area != null && Area.Name() != null))
		{
			num += 2;
		}
		if (Area != null && Area.Name() != null)
		{
			return num + 6 + SpreadsheetUtilities.GetUnicodeStringSize(Area.Name());
		}
		return num + 10;
	}

	internal int Serialize(byte[] buffer, int offset)
	{
		int num = offset;
		if (Area != null)
		{
			if (Area.Name() != null)
			{
				offset += WriteArea(buffer, offset);
			}
			else
			{
				offset += WriteName(buffer, offset);
			}
		}
		else
		{
			// A token with neither an area nor a literal writes nothing and reports 0 bytes,
			// matching GetSize.
			if (Literal == null)
			{
				return 0;
			}
			offset += WriteName(buffer, offset);
		}
		return offset - num;
	}

	internal int WriteName(byte[] buffer, int offset)
	{
		int num = offset;
		// Two tag bytes come first, then two length bytes that are filled in at the end.
		buffer[offset] = 81;
		buffer[offset + 1] = 0;
		offset += 4;
		if (Area != null)
		{
			// Columns are stored as 16-bit values and rows as single bytes, each as a first/last
			// pair: FirstColumn 2 with width 3 stores 2 and 4; without an area these 6 bytes are
			// skipped and left unchanged.
			byte[] bytes = BitConverter.GetBytes((ushort)Area.FirstColumn);
			byte[] bytes2 = BitConverter.GetBytes((ushort)(Area.FirstColumn + Area.Width() - 1));
			Array.Copy(bytes, 0, buffer, offset, 2);
			Array.Copy(bytes2, 0, buffer, offset + 2, 2);
			buffer[offset + 4] = (byte)Area.FirstRow;
			buffer[offset + 5] = (byte)(Area.FirstRow + Area.Height() - 1);
		}
		offset += 6;
		if (Name != null)
		{
			offset += StringCodec.WriteRecord(buffer, offset, Name.SheetName(), 2, 2);
		}
		else
		{
			// Without a sheet, the literal is encoded and its first character dropped before it is
			// written.
			string text = Literal;
			text = Hyperlink3.EncodeAddress(text, ValidationType.AnyValue);
			text = text.Substring(1);
			offset += StringCodec.WriteRecord(buffer, offset, text, 2, 2);
		}
		// The stored length excludes the 4-byte header.
		Array.Copy(BitConverter.GetBytes((short)(offset - num - 4)), 0, buffer, num + 2, 2);
		return offset - num;
	}

	internal int WriteArea(byte[] buffer, int offset)
	{
		int num = offset;
		buffer[offset] = 82;
		buffer[offset + 1] = 0;
		offset += 4;
		// The name-length byte is followed by one skipped byte and then a flag: 0 when the
		// single-byte encoding has as many bytes as the name has characters, 1 otherwise, or a
		// lone 0 with no body when the encoding returns null.
		buffer[offset++] = (byte)Area.Name().Length;
		offset++;
		byte[] array = SpreadsheetUtilities.EncodeAsSingleByteChars(Area.Name());
		if (array == null)
		{
			buffer[offset++] = 0;
		}
		else
		{
			int index = offset;
			offset = index + 1;
			if (array.Length == Area.Name().Length)
			{
				buffer[index] = 0;
			}
			else
			{
				buffer[index] = 1;
			}
			Array.Copy(array, 0, buffer, offset, array.Length);
			offset += array.Length;
		}
		if (Name != null)
		{
			offset += StringCodec.WriteRecord(buffer, offset, Name.SheetName(), 2, 2);
		}
		else
		{
			// With no sheet, two zero bytes take the place of the sheet string.
			buffer[offset++] = 0;
			buffer[offset++] = 0;
		}
		Array.Copy(BitConverter.GetBytes((short)(offset - num - 4)), 0, buffer, num + 2, 2);
		return offset - num;
	}
}
