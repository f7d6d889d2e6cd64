/*
 * Builds a tag-176 record from a SheetTableRecord as soon as it is constructed. WriteBody sizes
 * the payload, then fills it in a fixed order: two 16-bit ranges, the data offset, the anchor axis
 * and index, five record counts, two map counts, flags, version, the two string lengths and the
 * two strings. WriteEntry writes each 8-byte range.
 */
using System;


class ProfilePacket : PacketBase
{
	private SheetTableRecord table;

	internal ProfilePacket(SheetTableRecord record)
	{
		Tag(176);
		table = record;
		WriteBody();
	}

	/// <summary>
	/// Writes FirstX, LastX, FirstY and LastY as unsigned 16-bit values and caps LastY at 255, so
	/// 300 is written as 255. Returns the 8 bytes used.
	/// </summary>
	internal int WriteEntry(byte[] buffer, int offset, RangeBounds bounds)
	{
		Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstX), 0, buffer, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)bounds.LastX), 0, buffer, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstY), 0, buffer, offset + 4, 2);
		if (bounds.LastY <= 255)
		{
			Array.Copy(BitConverter.GetBytes((ushort)bounds.LastY), 0, buffer, offset + 6, 2);
		}
		else
		{
			int limit = 255;
			Array.Copy(BitConverter.GetBytes((ushort)limit), 0, buffer, offset + 6, 2);
		}
		return 8;
	}

	internal void WriteBody()
	{
		int textSize = SpreadsheetUtilities.GetUnicodeStringSize(table.Caption);
		textSize += SpreadsheetUtilities.GetUnicodeStringSize(table.Label);
		// 44 is the sum of the fixed fields below (8+6+4+4+2+8+4+2+2+2+2). The string sizes must
		// match what WritePrefixedString writes, or the final copies overrun the buffer.
		Size((short)(44 + textSize));
		data = new byte[Size()];
		int offset = 0;
		CellRangeScanner scanner = table.Context;
		// The return value is ignored and the offset is advanced by hand instead.
		WriteEntry(data, offset, scanner.ReadBoundsFromData());
		offset += 8;
		RangeBounds bounds = scanner.GetBaseBounds();
		// Writes one past the base range's LastX, so 4 becomes 5.
		int lastColumn = bounds.LastX + 1;
		Array.Copy(BitConverter.GetBytes((ushort)scanner.AnchorLeft), 0, data, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, data, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstY), 0, data, offset + 4, 2);
		offset += 6;
		// When scanner.Data is null these two bytes stay zero.
		if (scanner.Data != null)
		{
			Array.Copy(BitConverter.GetBytes((short)scanner.Data.CurrentOffset), 0, data, offset, 2);
		}
		Array.Copy(BitConverter.GetBytes((short)0), 0, data, offset + 2, 2);
		offset += 4;
		// With two or more extra records, a column anchor writes type 1 and a row anchor type 2.
		// The index is replaced by 65535 when it is the last one on its axis, so with 3 columns
		// index 2 becomes 65535. Any other axis leaves the type zero but still writes the index.
		if (table.ExtraRecords.Count() >= 2)
		{
			PivotField2 field = scanner.CurrentAnchor();
			int index = field.GetRecordIndex();
			MellaRio.AxisTypes style = field.kind;
			switch (style)
			{
			case MellaRio.AxisTypes.Column:
				Array.Copy(BitConverter.GetBytes((short)1), 0, data, offset, 2);
				if (index == scanner.Columns().Count() - 1)
				{
					index = -1;
				}
				break;
			case MellaRio.AxisTypes.Row:
				Array.Copy(BitConverter.GetBytes((short)2), 0, data, offset, 2);
				if (index == scanner.Rows().Count() - 1)
				{
					index = -1;
				}
				break;
			}
			if (index != -1)
			{
				Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 2, 2);
			}
			else
			{
				Array.Copy(BitConverter.GetBytes((ushort)65535), 0, data, offset + 2, 2);
			}
		}
		else
		{
			// With fewer than two extra records, type 1 and index 65535 are written.
			Array.Copy(BitConverter.GetBytes((short)1), 0, data, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)65535), 0, data, offset + 2, 2);
		}
		offset += 4;
		int count = table.PrimaryRecords.Count();
		Array.Copy(BitConverter.GetBytes((short)count), 0, data, offset, 2);
		offset += 2;
		count = table.LeadRecords.Count();
		Array.Copy(BitConverter.GetBytes((short)count), 0, data, offset, 2);
		count = table.TrailRecords.Count();
		Array.Copy(BitConverter.GetBytes((short)count), 0, data, offset + 2, 2);
		count = table.AuxRecords.Count();
		Array.Copy(BitConverter.GetBytes((short)count), 0, data, offset + 4, 2);
		count = table.ExtraRecords.Count();
		Array.Copy(BitConverter.GetBytes((short)count), 0, data, offset + 6, 2);
		offset += 8;
		int[] mapCounts = new int[2];
		mapCounts[0] = scanner.RowMapCount();
		mapCounts[1] = scanner.ColumnMapCount();
		// A map count of zero is written as 1.
		mapCounts[0] = (mapCounts[0] == 0) ? 1 : mapCounts[0];
		mapCounts[1] = (mapCounts[1] == 0) ? 1 : mapCounts[1];
		Array.Copy(BitConverter.GetBytes((short)mapCounts[0]), 0, data, offset, 2);
		Array.Copy(BitConverter.GetBytes((short)mapCounts[1]), 0, data, offset + 2, 2);
		offset += 4;
		Array.Copy(BitConverter.GetBytes(table.OptionFlags), 0, data, offset, 2);
		offset += 2;
		Array.Copy(BitConverter.GetBytes(table.FormatVersion), 0, data, offset, 2);
		offset += 2;
		// The lengths are in characters, while the string bytes themselves follow through
		// WritePrefixedString.
		count = table.Caption.Length;
		Array.Copy(BitConverter.GetBytes((short)count), 0, data, offset, 2);
		offset += 2;
		count = table.Label.Length;
		Array.Copy(BitConverter.GetBytes((short)count), 0, data, offset, 2);
		offset += 2;
		offset += StringCodec.WritePrefixedString(data, offset, table.Caption);
		offset += StringCodec.WritePrefixedString(data, offset, table.Label);
	}
}
