using System.Collections;

internal partial class EntryList5
{
	internal PivotField2 Owner;

	internal ArrayList Items;

	internal EntryList5(PivotField2 owner)
	{
		Owner = owner;
		Items = new ArrayList();
	}

	internal int Append(CellRecord4 record)
	{
		Items.Add(record);
		return Count() - 1;
	}

	public CellRecord4 this[int index]
	{
		get
		{
			return (CellRecord4)Items[index];
		}
	}

	public CellRecord4 this[string name]
	{
		get
		{
			// Returns the first match; a null name matches the first record with a null value.
			for (int i = 0; i < Count(); i++)
			{
				object value = this[i].GetValue();
				if (value != null)
				{
					if (value.ToString().Equals(name))
					{
						return this[i];
					}
				}
				else if (name == null)
				{
					return this[i];
				}
			}
			return null;
		}
	}

	public int Count()
	{
		return Items.Count;
	}

	internal void RemoveAt(int index)
	{
		Items.RemoveAt(index);
	}

	internal int CountMatching()
	{
		int count = 0;
		foreach (CellRecord4 record in Items)
		{
			if (record.IsPrimary())
			{
				count++;
			}
		}
		return count;
	}

	public void Swap(int first, int second)
	{
		object value = Items[second];
		object other = Items[first];
		Items[second] = other;
		Items[first] = value;
	}

	internal void MoveAfter(int from, int to)
	{
		object value = Items[from];
		Items.Insert(to, value);
		// Insert at to shifts the original up one only when to <= from, so it is removed at from +
		// 1; with to > from this removes a different item.
		Items.RemoveAt(from + 1);
	}

	internal void MoveItem(int from, int to)
	{
		object value = Items[from];
		Items.Insert(to, value);
		// Removing at from assumes the insert landed after it; when to <= from this removes the
		// inserted copy instead.
		Items.RemoveAt(from);
	}

	internal void WriteTo(BinaryStreamWriter writer)
	{
		LoginPacket2 packet = new LoginPacket2();
		foreach (CellRecord4 record in Items)
		{
			packet.WriteRequest(record);
			packet.WriteTo(writer);
		}
		PivotField2 owner = Owner;
		// Flag bit 0 on a visible field writes one record of type 1 and nothing for the other
		// bits.
		if (owner.IsVisible() && (owner.flagSet.Flags & 1) != 0)
		{
			packet.WriteRequestBody(1, 0, ushort.MaxValue, null);
			packet.WriteTo(writer);
			return;
		}
		if (owner.HasFlag(Flag.None))
		{
			return;
		}
		ushort bits = owner.flagSet.Flags;
		// Bits 1 to 13 each write a record whose type is the bit index plus one, for example bit 3
		// writes type 4.
		for (int i = 1; i < 14; i++)
		{
			if ((bits >> i & 1) != 0)
			{
				packet.WriteRequestBody((short)(i + 1), 0, ushort.MaxValue, null);
				packet.WriteTo(writer);
			}
		}
	}
}
