/*
 * Holds an ordered list of ValueSlot entries; each add method appends one slot and returns its
 * index, and CopyFrom appends a fresh copy of every slot from another list.
 */
using System;
using System.Collections;

internal class CellEntryList2 : CollectionBase
{
	internal CellEntryList2()
	{
	}

	internal void CopyFrom(CellEntryList2 source)
	{
		for (int index = 0; index < source.Count; index++)
		{
			// A new slot per entry keeps this list from holding the source's own slot objects;
			// existing entries stay, since copies are appended.
			ValueSlot slot = new ValueSlot();
			slot.CopyFrom(source[index]);
			InnerList.Add(slot);
		}
	}

	public ValueSlot this[int index]
	{
		get
		{
			if (index >= InnerList.Count)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + index);
			}
			return (ValueSlot)InnerList[index];
		}
	}

	public int AddCell(BorderKind kind, int index)
	{
		InnerList.Add(new ValueSlot(kind, index));
		// Count includes the new slot, so after two earlier adds this returns 2.
		return Count - 1;
	}

	public int AddEntry(ValueSlot slot)
	{
		InnerList.Add(slot);
		return Count - 1;
	}
}
