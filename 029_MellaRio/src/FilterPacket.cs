// Written from its caller (ChildrenRecord.WriteChildren, the AUTOFILTER12 record 2174 that CellWriter
// writes for a value-list filter): the child record 2175 (continued future record) that follows AUTOFILTER12, one per
// filter value, one for the blanks entry and one per date group item. The layout is the one the readers of record 2175
// take back (RecordParser4.ReadCell.ReadStyle, SheetRecordParser.7): a 12-byte future-record header, then at 12 the value type
// (6 text, 12 blanks) and at 13 the operator (2, equal); a text value gives its length at 14, its high-byte flag at 22
// and its characters from 23; a date group item gives year, month, day, hour, minute and second from 12 and its
// grouping code at 32 (the codes of the .xlsb date item HeaderPacket.WriteHeader).
using System;
using System.Text;

internal class FilterPacket : PacketBase
{
	internal FilterPacket()
	{
		Tag(2175);
	}

	// One filter value: a text equal to the value.
	internal void WriteTextFilter(StyleEntry2 entry, object condition)
	{
		string text = CellRangeState.FormatValue(condition);
		Size((short)(23 + text.Length * 2));
		data = new byte[Size()];
		int num = WriteBounds(entry);
		data[num] = 6;
		data[num + 1] = 2;
		data[num + 2] = (byte)text.Length;
		data[num + 10] = 1;
		Array.Copy(Encoding.Unicode.GetBytes(text), 0, data, num + 11, text.Length * 2);
	}

	// The blanks entry of a filter that also shows empty cells.
	internal void WriteHeader(StyleEntry2 entry)
	{
		Size(22);
		data = new byte[Size()];
		int num = WriteBounds(entry);
		data[num] = 12;
		data[num + 1] = 2;
	}

	// One date group item.
	internal void WriteStructure(StyleEntry2 entry, DateSpec spec)
	{
		Size(36);
		data = new byte[Size()];
		int num = WriteBounds(entry);
		Array.Copy(BitConverter.GetBytes((ushort)spec.Year()), 0, data, num, 2);
		Array.Copy(BitConverter.GetBytes((ushort)spec.Month()), 0, data, num + 2, 2);
		Array.Copy(BitConverter.GetBytes(spec.Day()), 0, data, num + 4, 4);
		Array.Copy(BitConverter.GetBytes((ushort)spec.Hour()), 0, data, num + 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)spec.Minute()), 0, data, num + 10, 2);
		Array.Copy(BitConverter.GetBytes((ushort)spec.Second()), 0, data, num + 12, 2);
		Array.Copy(BitConverter.GetBytes(ContentTypeCatalog.ErrorCodeToCode(spec.Kind())), 0, data, num + 20, 4);
	}

	// The future-record header: the record type, the range flag and the filter's range, as AUTOFILTER12 writes them.
	private int WriteBounds(StyleEntry2 entry)
	{
		data[0] = 127;
		data[1] = 8;
		data[2] = 1;
		RangeBounds bounds = entry.Owner().Owner().CurrentRange;
		Array.Copy(BitConverter.GetBytes(bounds.FirstX), 0, data, 4, 2);
		Array.Copy(BitConverter.GetBytes(bounds.LastX), 0, data, 6, 2);
		Array.Copy(BitConverter.GetBytes(bounds.FirstY), 0, data, 8, 2);
		Array.Copy(BitConverter.GetBytes(bounds.LastY), 0, data, 10, 2);
		return 12;
	}
}
