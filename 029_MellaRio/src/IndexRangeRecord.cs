/*
 * Turns a list of cell spans into runs of (start, index) over the range 0 to count, with
 * defaultValue filling gaps and overlapped parts. If the result is one run plus its end marker,
 * the method returns that run's index and writes no data; otherwise it fills the record body and
 * returns -1.
 */
using System;
using System.Collections;

internal partial class IndexRangeRecord : PacketBase
{
	internal IndexRangeRecord()
	{
		this.Tag(4176);
	}

	/// <summary>
	/// Each item's Row() is its start and Row() plus Column() is its end; num holds the end of what
	/// has been covered so far.
	/// </summary>
	internal int ResolveRangeIndex(int count, int defaultValue, ArrayList items)
	{
		Position2 entry;
		items.Sort(new ItemOrderComparer());
		ArrayList list = new ArrayList();
		items.Sort(new ItemOrderComparer());
		int num = 0;
		IEnumerator enumerator = items.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CellReference current = (CellReference) enumerator.Current;
			if (current.Row() < num)
			{
				// The item lies wholly inside covered ground and adds nothing.
				if ((current.Row() + current.Column()) <= num)
				{
					continue;
				}
				// Only the part past num is new, and it gets defaultValue, not the item's own
				// index.
				entry = new Position2();
				entry.Row = num;
				entry.Column = defaultValue;
				list.Add(entry);
			}
			else
			{
				if (num < current.Row())
				{
					entry = new Position2();
					entry.Row = num;
					entry.Column = defaultValue;
					list.Add(entry);
				}
				entry = new Position2();
				entry.Row = current.Row();
				entry.Column = (current.CurrentTarget() != null) ? current.Target().Index() : defaultValue;
				list.Add(entry);
			}
			num = current.Row() + current.Column();
		}
		if (num < count)
		{
			entry = new Position2();
			entry.Row = num;
			entry.Column = defaultValue;
			list.Add(entry);
		}
		// The closing entry at count is always added. Example: count 10, one item at row 2
		// spanning 3 with index 5, default 0, gives (0,0), (2,5), (5,0), (10,0); that is 4 entries
		// and a size of 18.
		entry = new Position2();
		entry.Row = count;
		entry.Column = defaultValue;
		list.Add(entry);
		int length = list.Count;
		// With no items and count 0, only the closing entry exists, so the length is 1 and a
		// record is still written.
		if (2 == length)
		{
			return ((Position2) list[0]).Column;
		}
		this.Size((short) (2 + (4 * length)));
		this.data = new byte[this.Size()];
		Array.Copy(BitConverter.GetBytes((short) length), 0, this.data, 0, 2);
		int destinationIndex = 2;
		IEnumerator enumerator2 = list.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			Position2 position = (Position2) enumerator2.Current;
			Array.Copy(BitConverter.GetBytes((short) position.Row), 0, this.data, destinationIndex, 2);
			Array.Copy(BitConverter.GetBytes((short) position.Column), 0, this.data, destinationIndex + 2, 2);
			destinationIndex += 4;
		}
		return -1;
	}
}
