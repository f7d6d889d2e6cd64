/*
 * Builds the payload of a record that lists cell ranges: a 14-byte header followed by one 8-byte
 * entry per range. WriteRows sizes and allocates dataCache, writes the rule count and the id with
 * its recalc bit, then calls WriteRowEntry once per range. While it loops, it tracks the bounding
 * box of all the ranges and writes that box back into the header at the end.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ColumnInfoRecord : PacketBase
{
	internal ColumnInfoRecord() : base()
	{
		SetCode((short)0x1B0);
	}

	internal void WriteRows(CellCollection2 cells, int ruleCount, int id)
	{
		int index = 19;
		int length, i;
		length = cells.RangeCount();
		// Size is 14 header bytes plus 8 per range, so 3 ranges give 38 bytes. Anything above
		// 0x2020 throws RecordTooLarge before a buffer is allocated.
		int num2 = 14 + (length * 8);
		if (num2 > 0x2020)
		{
			throw new FormulaException3(ErrorCode.RecordTooLarge, CellsColor.Decode("苨倱堳䌵㘷ㄹ", index));
		}
		SetLength((short)num2);
		this.dataCache = new byte[this.GetLength()];
		int useIndex = 0;
		Array.Copy(BitConverter.GetBytes((short)ruleCount), 0, dataCache, useIndex, 2);
		// The id is shifted left one bit so that bit 0 can hold the needsRecalc flag; id 5 with
		// recalc set gives 11.
		int num4 = id << 1;
		if (cells.needsRecalc)
		{
			num4 |= 1;
		}
		Array.Copy(BitConverter.GetBytes((short)num4), 0, dataCache, useIndex + 2, 2);
		useIndex = 12;
		Array.Copy(BitConverter.GetBytes((ushort)length), 0, dataCache, useIndex, 2);
		useIndex += 2;
		// Minima start at high seeds and maxima start at 0, so the first range always replaces the
		// maxima. With no ranges, the header keeps these seed values.
		int firstColumn = 0xffff;
		int firstRow = 0xff;
		int lastColumn = 0;
		int lastRow = 0;
		byte[] useData = this.dataCache;
		for (i = 0; i < length; i++)
		{
			CellRange5 range = (CellRange5)cells.ranges[i];
			if (range.firstColumn < firstColumn)
			{
				firstColumn = range.firstColumn;
			}
			if (range.firstRow < firstRow)
			{
				firstRow = range.firstRow;
			}
			if (range.lastColumn > lastColumn)
			{
				lastColumn = range.lastColumn;
			}
			if (range.lastRow > lastRow)
			{
				lastRow = range.lastRow;
			}
			useIndex = useIndex + WriteRowEntry(useData, useIndex, range);
		}
		// The bounding box can only be written once the loop has seen every range. It fills header
		// bytes 4 to 11, between the flag word and the count at offset 12.
		Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, dataCache, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, dataCache, 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, dataCache, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, dataCache, 10, 2);
	}

	/// <summary>
	/// Writes one range as four 2-byte values, columns before rows, and returns the 8 bytes used so
	/// the caller can advance its offset.
	/// </summary>
	internal static int WriteRowEntry(byte[] buffer, int offset, CellRange5 range)
	{
		Array.Copy(BitConverter.GetBytes((ushort)(range.firstColumn)), 0, buffer, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)(range.lastColumn)), 0, buffer, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)(range.firstRow)), 0, buffer, offset + 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)(range.lastRow)), 0, buffer, offset + 6, 2);
		return 8;
	}
}
