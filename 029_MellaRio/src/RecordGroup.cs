/*
 * Writes a 60-byte group packet built from sheet cell state, then one child SubRecord per element.
 * WriteRecordList must run before WriteTo for any children to be emitted, and each call rebuilds
 * the child list.
 */
using System;

internal class RecordGroup : PacketBase
{
	private PacketBase[] records;

	internal RecordGroup()
	{
		base.Tag(2174);
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		base.WriteTo(writer);
		if (this.records != null)
		{
			PacketBase[] array = this.records;
			for (int i = 0; i < array.Length; i++)
			{
				PacketBase record = array[i];
				record.WriteTo(writer);
			}
		}
	}

	internal void WriteRecordList(SheetCellState state)
	{
		this.records = null;
		ElementCollection3 elements = (ElementCollection3)state.Content();
		this.Size(60);
		this.data = new byte[this.Size()];
		// Header bytes occupy 0–11. Then come depth at 12, suppressed flag at 14, count at 26,
		// element count at 30, byte 8 at 34 and -1 at 40–43; the rest stays zero.
		int num = this.WriteHeader(state);
		this.data[num] = (byte)state.Depth();
		num += 2;
		if (state.Suppressed())
		{
			this.data[num] = 1;
		}
		num += 4;
		num += 8;
		int count = elements.Count;
		int elementCount = 0;
		foreach (object item in elements)
		{
			if (item is Element2)
			{
				elementCount++;
			}
		}
		// Worked example: 5 items with 2 Element2 and an active collection give count = 3 + 1 = 4,
		// elementCount = 2, and 6 child records.
		count -= elementCount;
		if (elements.IsActive())
		{
			count++;
		}
		Array.Copy(BitConverter.GetBytes(count), 0, this.data, num, 4);
		num += 4;
		Array.Copy(BitConverter.GetBytes(elementCount), 0, this.data, num, 4);
		num += 4;
		this.data[num] = 8;
		num++;
		num += 5;
		Array.Copy(BitConverter.GetBytes(-1), 0, this.data, num, 4);
		// Children follow a fixed order: non-Element2 items in collection order, then the active
		// record, then Element2 items.
		this.records = new PacketBase[count + elementCount];
		int index = 0;
		foreach (object item in elements)
		{
			if (!(item is Element2))
			{
				SubRecord record = new SubRecord();
				record.ldu(state, item);
				this.records[index++] = record;
			}
		}
		if (elements.IsActive())
		{
			SubRecord record = new SubRecord();
			record.ldu(state);
			this.records[index++] = record;
		}
		foreach (object item in elements)
		{
			Element2 element = item as Element2;
			if (element != null)
			{
				SubRecord record = new SubRecord();
				record.ldu(state, element);
				this.records[index++] = record;
			}
		}
	}

	/// <summary>
	/// Writes fixed bytes 126, 8, 1 and the first two bytes of each range corner at 4–11. Returns
	/// the next offset, 12.
	/// </summary>
	private int WriteHeader(SheetCellState state)
	{
		this.data[0] = 126;
		this.data[1] = 8;
		this.data[2] = 1;
		CellRange7 range = state.Context().aolm().aecr();
		Array.Copy(BitConverter.GetBytes(range.StartRow), 0, this.data, 4, 2);
		Array.Copy(BitConverter.GetBytes(range.StartColumn), 0, this.data, 6, 2);
		Array.Copy(BitConverter.GetBytes(range.EndRow), 0, this.data, 8, 2);
		Array.Copy(BitConverter.GetBytes(range.EndColumn), 0, this.data, 10, 2);
		return 12;
	}
}
