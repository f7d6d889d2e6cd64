// Written from its caller (CacheWriter.WriteFilters, one record per sort key after the SORTDATA record 2197): the
// continued future record 2175 holding one sort condition, in the layout the .xls reader takes back (RecordParser4.ParseRecordTree
// ReadBiffRecord): a 12-byte future-record header, at 12 the flags (bit 0 descending, bits 1-4 what the key sorts on),
// the key's range at 14, 18, 22 and 26 (first and last X, first and last Y, as SORTDATA writes the region), an icon key's
// set at 30 and icon at 34, and a value key's custom list text as length at 38, high-byte flag at 42, characters from 43.
// Like its sibling over the other sort state (StringCellRecord2.WriteRecord, MellaRio.Wpf.11.2.cs), it writes the value
// and icon keys; a colour key is written with its order and range only.
using System;
using System.Text;

internal class RangeSpanWriter : PacketBase
{
	internal RangeSpanWriter()
	{
		Tag(2175);
	}

	internal void amvu(FormulaCell2 entry, RangeBounds bounds)
	{
		int size = 42;
		byte[] text = null;
		if (entry.Kind == CellType2.None)
		{
			string value = entry.Text;
			if (value != null && value != "")
			{
				text = Encoding.Unicode.GetBytes(value);
				size += text.Length + 1;
			}
		}
		Size((short)size);
		data = new byte[size];

		data[0] = 0x7f;
		data[1] = 0x08;

		if (entry.Area == CellArea.Calculated)
		{
			data[12] |= 0x01;
		}

		if (entry.Kind == CellType2.None)
		{
			if (text != null)
			{
				Array.Copy(BitConverter.GetBytes(text.Length / 2), 0, data, 38, 4);
				data[42] = 1;
				Array.Copy(text, 0, data, 43, text.Length);
			}
		}
		else if (entry.Kind == CellType2.Cell)
		{
			data[12] |= 0x06;
			Array.Copy(BitConverter.GetBytes(CodeConverter.CategoryToInt(entry.Row)), 0, data, 30, 4);
			Array.Copy(BitConverter.GetBytes(entry.Column), 0, data, 34, 4);
		}

		Array.Copy(BitConverter.GetBytes(bounds.FirstX), 0, data, 14, 4);
		Array.Copy(BitConverter.GetBytes(bounds.LastX), 0, data, 18, 4);
		Array.Copy(BitConverter.GetBytes(bounds.FirstY), 0, data, 22, 4);
		Array.Copy(BitConverter.GetBytes(bounds.LastY), 0, data, 26, 4);
	}
}
