/*
 * Builds a fixed 60-byte filter record for one StyleEntry2, plus a list of child filter packets
 * that WriteTo writes right after it. WriteChildren must run first to fill data and children;
 * without it WriteTo writes only the base record.
 */
using System;

internal class ChildrenRecord : PacketBase
{
	private PacketBase[] children;

	internal ChildrenRecord()
	{
		Tag(2174);
	}

	internal override void WriteTo(BinaryStreamWriter storage)
	{
		base.WriteTo(storage);
		if (children != null)
		{
			PacketBase[] array = children;
			for (int i = 0; i < array.Length; i++)
			{
				array[i].WriteTo(storage);
			}
		}
	}

	internal void WriteChildren(StyleEntry2 entry)
	{
		children = null;
		ConditionCollection conditions = (ConditionCollection)entry.Value();
		Size(60);
		data = new byte[Size()];
		int num = WriteBounds(entry);
		data[num] = (byte)entry.Key();
		// The key lands in byte 12 (low byte only) and the hidden flag in byte 14; the skipped
		// bytes stay zero.
		num += 2;
		if (entry.Hidden)
		{
			data[num] = 1;
		}
		num += 4;
		num += 8;
		int count = conditions.Count;
		int dateCount = 0;
		foreach (object condition in conditions)
		{
			if (condition is DateSpec)
			{
				dateCount++;
			}
		}
		// Example: three plain conditions, two DateSpec and IsDirty give count 3 + 1 = 4 and
		// dateCount 2, so children holds six packets.
		count -= dateCount;
		if (conditions.IsDirty)
		{
			count++;
		}
		Array.Copy(BitConverter.GetBytes(count), 0, data, num, 4);
		num += 4;
		Array.Copy(BitConverter.GetBytes(dateCount), 0, data, num, 4);
		num += 4;
		data[num] = 8;
		num++;
		num += 5;
		Array.Copy(BitConverter.GetBytes(-1), 0, data, num, 4);
		// Children go in order: text filters, then the header when dirty, then date structures;
		// this fills the array exactly.
		children = new PacketBase[count + dateCount];
		int index = 0;
		foreach (object condition in conditions)
		{
			if (!(condition is DateSpec))
			{
				FilterPacket filter = new FilterPacket();
				filter.WriteTextFilter(entry, condition);
				children[index++] = filter;
			}
		}
		if (conditions.IsDirty)
		{
			FilterPacket header = new FilterPacket();
			header.WriteHeader(entry);
			children[index++] = header;
		}
		foreach (object condition in conditions)
		{
			if (condition is DateSpec)
			{
				FilterPacket structure = new FilterPacket();
				structure.WriteStructure(entry, (DateSpec)condition);
				children[index++] = structure;
			}
		}
	}

	private int WriteBounds(StyleEntry2 entry)
	{
		data[0] = 126;
		data[1] = 8;
		data[2] = 1;
		// Bounds are stored as 16-bit values in bytes 4 to 11, and the caller continues at offset
		// 12.
		RangeBounds bounds = entry.Owner().Owner().CurrentRange;
		Array.Copy(BitConverter.GetBytes(bounds.FirstX), 0, data, 4, 2);
		Array.Copy(BitConverter.GetBytes(bounds.LastX), 0, data, 6, 2);
		Array.Copy(BitConverter.GetBytes(bounds.FirstY), 0, data, 8, 2);
		Array.Copy(BitConverter.GetBytes(bounds.LastY), 0, data, 10, 2);
		return 12;
	}
}
