internal partial class ItemList : RecordBase
{
	public ItemList()
	{
		items = new System.Collections.ArrayList();
	}

	public System.Collections.ArrayList Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}

	protected override void ReadItems(System.IO.BinaryReader reader)
	{
		// The prefix is a byte length, not an item count; Sprm items are parsed until the position
		// reaches start plus length, so an item that crosses that end is still read whole.
		int length = BinaryHelper.hqi(reader);
		long end = reader.BaseStream.Position + length;
		while (reader.BaseStream.Position < end)
		{
			Sprm sprm = new Sprm();
			sprm.__n5feceb66ffc86f38d952786c(reader);
			// Parsed items are appended to the current Items, so reading into an instance that
			// already holds items keeps them.
			Items.Add(sprm);
		}
	}

	protected override void WriteItems(System.IO.BinaryWriter writer)
	{
		// The byte-length prefix is the sum of each Sprm's Size, which has to match the bytes each
		// item writes for ReadItems to stop at the right place.
		int size = 0;
		foreach (Sprm sprm in Items)
		{
			size += sprm.Size;
		}
		BinaryHelper.hqg(writer, size);
		foreach (Sprm sprm in Items)
		{
			sprm.__n353767b239099863e13ca954(writer);
		}
	}

	/// <summary>
	/// Comparison is by position, using each item's Equals; a null or non-ItemList argument gives
	/// false, and two empty lists are equal.
	/// </summary>
	public override bool Equals2(object obj)
	{
		ItemList other = obj as ItemList;
		if (other == null)
		{
			return false;
		}
		if (Items.Count != other.Items.Count)
		{
			return false;
		}
		for (int index = 0; index < Items.Count; index++)
		{
			if (!Items[index].Equals(other.Items[index]))
			{
				return false;
			}
		}
		return true;
	}
}
