using System;
using RenvoNex;

internal struct SlotRef
{
	internal static readonly SlotRef Empty;

	internal NodeTable Table;

	internal int Index;

	internal int Index2() => Index;

	internal bool IsFirst() => Index == 0;

	/// <summary>
	/// True only when Flags is empty and Values is null or has no items.
	/// </summary>
	internal bool IsNameEmpty()
	{
		if (Table.Slots[Index].Flags.IsEmpty)
		{
			if (Table.Slots[Index].Values != null)
			{
				return Table.Slots[Index].Values.Length == 0;
			}
			return true;
		}
		return false;
	}

	internal SlotFlags Info() => Table.Slots[Index].State;

	internal void Info(SlotFlags value)
	{
		Table.Slots[Index].State = value;
	}

	internal FlagSet Attributes() => Table.Slots[Index].Flags;

	internal void Attributes(FlagSet value)
	{
		Table.Slots[Index].Flags = value;
	}

	internal ValueEntry[] Children() => Table.Slots[Index].Values;

	internal void Children(ValueEntry[] value)
	{
		Table.Slots[Index].Values = value;
	}

	/// <summary>
	/// A count of int.MaxValue marks a slot that is never counted, so it is neither incremented
	/// here nor freed by Release.
	/// </summary>
	internal void Acquire()
	{
		if (Table.Slots[Index].RefCount != int.MaxValue)
		{
			Table.Slots[Index].RefCount++;
		}
	}

	/// <summary>
	/// When the count drops to zero the slot is handed back to the table through ReleaseSlot; Index becomes
	/// -1 in every case, so this copy no longer points at the slot.
	/// </summary>
	internal void Release()
	{
		if (Table.Slots[Index].RefCount != int.MaxValue)
		{
			int num = --Table.Slots[Index].RefCount;
			if (num == 0)
			{
				Table.ReleaseSlot(this);
			}
		}
		Index = -1;
	}

	static SlotRef()
	{
		Empty = default(SlotRef);
	}

	internal SlotRef(NodeTable table, int index)
	{
		Table = table;
		Index = index;
	}
}
