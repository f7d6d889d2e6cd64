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
	/// True only when kfj is empty and kfk is null or has no items.
	/// </summary>
	internal bool IsNameEmpty()
	{
		if (Table.kdr[Index].kfj.IsEmpty())
		{
			if (Table.kdr[Index].kfk != null)
			{
				return Table.kdr[Index].kfk.Length == 0;
			}
			return true;
		}
		return false;
	}

	internal SlotFlags Info() => Table.kdr[Index].kfi;

	internal void Info(SlotFlags value)
	{
		Table.kdr[Index].kfi = value;
	}

	internal FlagSet Attributes() => Table.kdr[Index].kfj;

	internal void Attributes(FlagSet value)
	{
		Table.kdr[Index].kfj = value;
	}

	internal ValueEntry[] Children() => Table.kdr[Index].kfk;

	internal void Children(ValueEntry[] value)
	{
		Table.kdr[Index].kfk = value;
	}

	/// <summary>
	/// A count of int.MaxValue marks a slot that is never counted, so it is neither incremented
	/// here nor freed by Release.
	/// </summary>
	internal void Acquire()
	{
		if (Table.kdr[Index].kfl != int.MaxValue)
		{
			Table.kdr[Index].kfl++;
		}
	}

	/// <summary>
	/// When the count drops to zero the slot is handed back to the table through kdz; Index becomes
	/// -1 in every case, so this copy no longer points at the slot.
	/// </summary>
	internal void Release()
	{
		if (Table.kdr[Index].kfl != int.MaxValue)
		{
			int num = --Table.kdr[Index].kfl;
			if (num == 0)
			{
				Table.kdz(this);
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
