using System;
using System.Collections;
using System.IO;

internal class BinarySerializer
{
#if MELLARIO_CELLSTYLE9_SHAPE // over SheetRow, the text store of the shape CellStyle9 (out, project file); called by no file
	/// <summary>
	/// Reads a flag byte, a string, then, if bit 0 is set, a run count and 4-byte runs (start,
	/// style index).
	/// </summary>
	internal static void ReadEntries(Workbook2 workbook, Hashtable styleMap, SheetRow row, byte[] data, int offset)
	{
		bool hasRuns = (data[offset] & 1) != 0;
		offset++;
		row.Name = ReadString(data, ref offset);
		if (!hasRuns)
		{
			return;
		}
		int count = BitConverter.ToInt32(data, offset);
		offset += 4;
		int position = offset;
		for (int i = 0; i < count; i++)
		{
			int start = BitConverter.ToUInt16(data, position);
			int end;
			// The last run reaches the end of the text, since no following start exists to bound
			// it.
			if (position + 4 == data.Length)
			{
				end = row.Name.Length;
			}
			else
			{
				end = BitConverter.ToUInt16(data, position + 4);
			}
			Segment segment = row.GetOrAddSegment(start, end - start);
			int styleIndex = BitConverter.ToUInt16(data, position + 2);
			// Style indexes outside the map leave the segment with no style.
			if (styleIndex < styleMap.Count)
			{
				styleIndex = (int)styleMap[styleIndex];
				segment.ajsd().vgh(workbook.FontAtRecordIndex(styleIndex));
			}
			position += 4;
		}
	}
#endif

	internal static CellRange7 ReadBounds(byte[] data, int offset)
	{
		return new CellRange7
		{
			StartRow = BitConverter.ToInt32(data, offset),
			StartColumn = BitConverter.ToInt32(data, offset + 4),
			EndRow = BitConverter.ToInt32(data, offset + 8),
			EndColumn = BitConverter.ToInt32(data, offset + 12)
		};
	}

	/// <summary>
	/// Layout: Int32 count, then 16 bytes per range, so 2 ranges take 36 bytes.
	/// </summary>
	internal static ArrayList ReadBoundsList(byte[] data, int offset)
	{
		int count = BitConverter.ToInt32(data, offset);
		ArrayList arrayList = new ArrayList();
		offset += 4;
		for (int i = 0; i < count; i++)
		{
			CellRange7 value = default(CellRange7);
			value.StartRow = BitConverter.ToInt32(data, offset);
			value.StartColumn = BitConverter.ToInt32(data, offset + 4);
			value.EndRow = BitConverter.ToInt32(data, offset + 8);
			value.EndColumn = BitConverter.ToInt32(data, offset + 12);
			arrayList.Add(value);
			offset += 16;
		}
		return arrayList;
	}

	/// <summary>
	/// The buffer must hold 4 + 16 * Count bytes from offset.
	/// </summary>
	internal static void WriteBoundsList(ArrayList ranges, byte[] data, int offset)
	{
		Array.Copy(BitConverter.GetBytes(ranges.Count), 0, data, offset, 4);
		offset += 4;
		for (int i = 0; i < ranges.Count; i++)
		{
			CellRange7 range = (CellRange7)ranges[i];
			Array.Copy(BitConverter.GetBytes(range.StartRow), 0, data, offset, 4);
			Array.Copy(BitConverter.GetBytes(range.StartColumn), 0, data, offset + 4, 4);
			Array.Copy(BitConverter.GetBytes(range.EndRow), 0, data, offset + 8, 4);
			Array.Copy(BitConverter.GetBytes(range.EndColumn), 0, data, offset + 12, 4);
			offset += 16;
		}
	}

	internal static void WriteBounds(CellRange7 range, byte[] data, int offset)
	{
		Array.Copy(BitConverter.GetBytes(range.StartRow), 0, data, offset, 4);
		Array.Copy(BitConverter.GetBytes(range.StartColumn), 0, data, offset + 4, 4);
		Array.Copy(BitConverter.GetBytes(range.EndRow), 0, data, offset + 8, 4);
		Array.Copy(BitConverter.GetBytes(range.EndColumn), 0, data, offset + 12, 4);
	}

	/// <summary>
	/// Length is counted in UTF-16 characters, so "ab" takes 4 + 4 bytes; negative means null, and
	/// an offset at the end also gives null.
	/// </summary>
	internal static string ReadString(byte[] data, ref int offset)
	{
		if (offset >= data.Length)
		{
			return null;
		}
		int length = BitConverter.ToInt32(data, offset);
		offset = offset + 4;
		if (length < 0)
		{
			return null;
		}
		if (length == 0)
		{
			return "";
		}
		string result = System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
		offset = offset + length * 2;
		return result;
	}

	/// <summary>
	/// A zero day byte means only year and month were stored, and the date falls on the first of
	/// the month.
	/// </summary>
	internal static DateTime ReadDate(byte[] data, int offset)
	{
		int year = BitConverter.ToUInt16(data, offset);
		int month = BitConverter.ToUInt16(data, 2 + offset);
		byte day = data[4 + offset];
		if (day != 0)
		{
			return new DateTime(year, month, data[4 + offset], data[5 + offset], data[6 + offset], data[7 + offset]);
		}
		return new DateTime(year, month, 1);
	}

	/// <summary>
	/// Null is written as length -1 (four 0xFF bytes), so ReadString returns null for it.
	/// </summary>
	internal static void WriteString(byte[] data, ref int offset, string value)
	{
		if (value == null)
		{
			for (int i = 0; i < 4; i++)
			{
				data[offset++] = byte.MaxValue;
			}
			return;
		}
		if (value.Length == 0)
		{
			for (int i = 0; i < 4; i++)
			{
				data[offset++] = 0;
			}
			return;
		}
		Array.Copy(BitConverter.GetBytes(value.Length), 0, data, offset, 4);
		offset += 4;
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
		Array.Copy(bytes, 0, data, offset, bytes.Length);
		offset += bytes.Length;
	}

	internal static string ReadLengthPrefixedString(byte[] data, int offset)
	{
		int length = BitConverter.ToInt32(data, offset);
		offset += 4;
		if (length < 0)
		{
			return null;
		}
		if (length == 0)
		{
			return "";
		}
		return System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
	}

	internal static string ReadShortString(byte[] data, int offset)
	{
		int length = BitConverter.ToInt16(data, offset);
		offset += 2;
		if (length < 0)
		{
			return null;
		}
		if (length == 0)
		{
			return "";
		}
		return System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
	}

	/// <summary>
	/// One byte for values under 128; otherwise the low 7 bits come first and the second byte
	/// supplies bits 7 and up, so 0x85 0x02 reads 261.
	/// </summary>
	internal static int ReadVarInt(byte[] data, ref int offset)
	{
		int num = 0;
		if (data[offset] < 128)
		{
			num = data[offset++];
			return num;
		}
		num += (data[offset++] & sbyte.MaxValue);
		num += data[offset++] << 7;
		return num;
	}

	internal static int ReadVarIntStream(BinaryReader reader)
	{
		int num = reader.ReadByte();
		if (num < 128)
		{
			return num;
		}
		num = (num & 0x7F) + (reader.ReadByte() << 7);
		return num;
	}

	/// <summary>
	/// Values above 0x7FFF do not fit the two bytes written here.
	/// </summary>
	internal static void WriteVarInt(byte[] data, ref int offset, int value)
	{
		data[offset++] = (byte)(value & 0x7F);
		value >>= 7;
		if (value <= 0)
		{
			return;
		}
		data[offset - 1] |= 128;
		data[offset++] = (byte)value;
	}

	/// <summary>
	/// A byte of 128 or less continues, and a byte above 128 ends the value with its high bit kept;
	/// at most four bytes are read.
	/// </summary>
	internal static int ReadVarUInt(byte[] data, ref int offset)
	{
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			if (data[offset] <= 128)
			{
				num += (data[offset++] & 0x7F) << i * 7;
			}
			else
			{
				num += data[offset++] << i * 7;
				return num;
			}
		}
		return num;
	}

	internal static int ReadVarUIntStream(BinaryReader reader)
	{
		int num = 0;
		byte b = 0;
		for (int i = 0; i < 4; i++)
		{
			b = reader.ReadByte();
			if (b <= 128)
			{
				num += (b & 0x7F) << i * 7;
			}
			else
			{
				num += b << i * 7;
				return num;
			}
		}
		return num;
	}

	/// <summary>
	/// Writes at most four 7-bit groups, each but the last with bit 7 set; value 300 gives 0xAC
	/// 0x02.
	/// </summary>
	internal static void WriteVarUInt(byte[] data, ref int offset, int value)
	{
		for (int i = 0; i < 4; i++)
		{
			data[offset] = (byte)(value & 0x7F);
			value >>= 7;
			if (value <= 0)
			{
				offset++;
				return;
			}
			data[offset++] |= 128;
		}
	}
}
