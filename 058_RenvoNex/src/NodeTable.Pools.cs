/// <summary>
/// The allocators of NodeTable's three counted pools that BaseCodec (CodeEmitter) and AddName call: a new name, a new row of
/// values, a new property slot. Each reuses the head of the pool's free list, otherwise takes the next index and doubles the
/// array when full (as CreateNode does for nodes). A new entry has one holder, the caller; `permanent` entries are never
/// counted (RefCount int.MaxValue, as the built-in entries).
/// </summary>
internal partial class NodeTable
{
	internal Packet NewName(bool permanent)
	{
		int index = freeName;
		if (index != -1)
		{
			freeName = Names[index].NextFree;
		}
		else
		{
			if (nameCount == Names.Length)
			{
				NameEntry[] array = new NameEntry[Names.Length * 2];
				System.Array.Copy(Names, 0, array, 0, Names.Length);
				Names = array;
			}
			index = nameCount++;
		}
		Names[index].Clear();
		Names[index].RefCount = permanent ? int.MaxValue : 1;
		return new Packet(this, index);
	}

	internal TableRowRef NewRow(bool permanent)
	{
		int index = freeRow;
		if (index != -1)
		{
			freeRow = Rows[index].NextFree;
		}
		else
		{
			if (rowCount == Rows.Length)
			{
				RowInfo[] array = new RowInfo[Rows.Length * 2];
				System.Array.Copy(Rows, 0, array, 0, Rows.Length);
				Rows = array;
			}
			index = rowCount++;
		}
		Rows[index].Clear();
		Rows[index].RefCount = permanent ? int.MaxValue : 1;
		return new TableRowRef(this, index);
	}

	internal SlotRef NewSlot(bool permanent)
	{
		int index = freeSlot;
		if (index != -1)
		{
			freeSlot = Slots[index].NextFree;
		}
		else
		{
			if (slotCount == Slots.Length)
			{
				SlotEntry[] array = new SlotEntry[Slots.Length * 2];
				System.Array.Copy(Slots, 0, array, 0, Slots.Length);
				Slots = array;
			}
			index = slotCount++;
		}
		Slots[index].Clear();
		Slots[index].RefCount = permanent ? int.MaxValue : 1;
		return new SlotRef(this, index);
	}
}
