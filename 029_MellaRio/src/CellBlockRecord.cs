/*
 * Builds the tag-432 record that lists a table's cell ranges. WriteCellBlock sizes the buffer from
 * the range count and writes a header holding the record count, the id combined with the option
 * flag, and the range count. It then appends each range through WriteCellBounds while tracking the
 * overall bounding box, and writes that box back into the header once every range has been seen.
 */
using System;

internal class CellBlockRecord : PacketBase
{
	internal CellBlockRecord()
	{
		Tag(432);
	}

	internal void WriteCellBlock(RecordTable table, int recordCount, int id)
	{
		int rangeCount = table.RangeCount;
		// The body is a 14-byte header plus 8 bytes per range, so 3 ranges give 38 bytes; 1026
		// ranges give 8222, and 1027 or more exceed 8224 and throw.
		int num = 14 + rangeCount * 8;
		if (num > 8224)
		{
			throw new CriteriaException(StatusCode.DataTooLarge, "");
		}
		this.Size((short)num);
		this.data = new byte[this.Size()];
		int offset = 0;
		Array.Copy(BitConverter.GetBytes((short)recordCount), 0, this.data, offset, 2);
		// The id is shifted left one bit and the option flag fills the low bit, so id 5 with the
		// flag set is stored as 11.
		int num2 = id * 2;
		int num3 = 0;
		if (table.OptionFlag)
		{
			num3 = 1;
		}
		Array.Copy(BitConverter.GetBytes((short)(num2 | num3)), 0, this.data, offset + 2, 2);
		offset = 12;
		Array.Copy(BitConverter.GetBytes((ushort)rangeCount), 0, this.data, offset, 2);
		offset += 2;
		// Minimums start high and maximums start at zero so the first range replaces them; with no
		// ranges the header keeps these start values.
		int minFirstX = 65535;
		int minFirstY = 255;
		int maxLastX = 0;
		int maxLastY = 0;
		byte[] bytedata = this.data;
		for (int i = 0; i < rangeCount; i++)
		{
			RangeBounds range = (RangeBounds)table.Ranges[i];
			if (range.FirstX < minFirstX)
			{
				minFirstX = range.FirstX;
			}
			if (range.LastX > maxLastX)
			{
				maxLastX = range.LastX;
			}
			if (range.FirstY < minFirstY)
			{
				minFirstY = range.FirstY;
			}
			if (range.LastY > maxLastY)
			{
				maxLastY = range.LastY;
			}
			offset += WriteCellBounds(bytedata, offset, range);
		}
		// The bounding box goes into header bytes 4–11 only after the loop, because it depends on
		// every range.
		Array.Copy(BitConverter.GetBytes((ushort)minFirstX), 0, this.data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)maxLastX), 0, this.data, 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)minFirstY), 0, this.data, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)maxLastY), 0, this.data, 10, 2);
	}

	/// <summary>
	/// Writes the four bounds as consecutive ushorts and returns 8 so the caller can advance its
	/// offset by one range.
	/// </summary>
	internal static int WriteCellBounds(byte[] buffer, int offset, RangeBounds range)
	{
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstX), 0, buffer, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastX), 0, buffer, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstY), 0, buffer, offset + 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastY), 0, buffer, offset + 6, 2);
		return 8;
	}
}
