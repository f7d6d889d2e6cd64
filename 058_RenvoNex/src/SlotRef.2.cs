/// <summary>
/// Points at one entry of a CodeBackend's Slots by index. Each accessor reads or writes that entry
/// in place, so every SlotRef sharing the index sees the same data.
/// </summary>
struct SlotRef {
	internal CodeBackend table;
	internal int slot;

	internal static readonly SlotRef Empty = new SlotRef();

	internal SlotRef(CodeBackend table, int slot)
	{
		this.table = table;
		this.slot = slot;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetSlot()
	{
		return slot;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsRoot()
	{
		return slot == 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsComplete()
	{
		// Complete means no owner bits are set and there are no children, whether Children is null
		// or empty.
		if (!table.Slots[slot].Owner.IsEmpty())
			return false;
		if (table.Slots[slot].Children == null)
			return true;
		return table.Slots[slot].Children.Length == 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BitPairSet ReadValue()
	{
		return table.Slots[slot].Value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void WriteValue(BitPairSet value)
	{
		table.Slots[slot].Value = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BitFlags GetOwner()
	{
		return table.Slots[slot].Owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOwner(BitFlags value)
	{
		table.Slots[slot].Owner = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Entry[] GetChildren()
	{
		return table.Slots[slot].Children;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetChildren(Entry[] value)
	{
		table.Slots[slot].Children = value;
	}

	internal void Acquire()
	{
		// A count of int.MaxValue is never changed, so such a slot is never freed.
		if (table.Slots[slot].RefCount != int.MaxValue)
			table.Slots[slot].RefCount++;
	}

	internal void Release()
	{
		if (table.Slots[slot].RefCount != int.MaxValue)
		{
			if (--table.Slots[slot].RefCount == 0)
				table.Free(this);
		}
		// The index becomes -1 even if the count stays above zero, so this copy must not be used
		// afterwards.
		slot = -1;
	}
}
