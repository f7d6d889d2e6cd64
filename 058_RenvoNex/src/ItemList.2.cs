/// <summary>
/// Collects OperandValue items in an array that starts at 4 slots and doubles when full. TakeItems
/// returns a copy sized to the items, and Flush passes the items whose ndm() is true to Sink.kex.
/// Both then empty the list.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal struct ItemList
{
	internal CodeBackend Sink;

	internal OperandValue[] Items;

	internal int UsedCount;

	internal ItemList(CodeBackend sink)
	{
		Sink = sink;
		Items = null;
		UsedCount = 0;
	}

	internal int Count()
	{
		return UsedCount;
	}

	internal OperandValue ItemAt(int index)
	{
		return Items[index];
	}

	internal void Add(OperandValue value)
	{
		if (Items == null)
		{
			Items = new OperandValue[4];
		}
		else if (UsedCount == Items.Length)
		{
			OperandValue[] array = new OperandValue[UsedCount * 2];
			System.Array.Copy(Items, 0, array, 0, UsedCount);
			Items = array;
		}
		Items[UsedCount++] = value;
	}

	internal OperandValue[] TakeItems()
	{
		if (UsedCount == 0)
		{
			return null;
		}
		OperandValue[] array = new OperandValue[UsedCount];
		System.Array.Copy(Items, 0, array, 0, UsedCount);
		// Only the count is reset, and later Add calls reuse the old array.
		UsedCount = 0;
		return array;
	}

	internal void Flush()
	{
		for (int i = 0; i < UsedCount; i++)
		{
			if (Items[i].ndm())
			{
				Sink.kex(Items[i]);
			}
		}
		UsedCount = 0;
	}
}
