/// <summary>
/// A handle to one name entry of a NodeTable (font faces, link targets, image sources): the string value of a converter
/// property (Operand kind 3). Declared in no copy; written from its callers (NodeTable.AddName/GetPacket/ReleaseName,
/// Cursor, ChannelWriter, HtmlWriter). The counting follows TableRowRef/SlotRef: int.MaxValue marks an entry never counted.
/// </summary>
internal struct Packet
{
	internal NodeTable Table;

	private int index;

	internal Packet(NodeTable table, int index)
	{
		Table = table;
		this.index = index;
	}

	/// <summary>The property value that refers to this name.</summary>
	internal Operand gbd()
	{
		return new Operand(3, index);
	}

	/// <summary>The entry index in NodeTable.Names.</summary>
	internal int gbe()
	{
		return index;
	}

	/// <summary>Adds a holder.</summary>
	internal void gbh()
	{
		if (Table.Names[index].RefCount != int.MaxValue)
		{
			Table.Names[index].RefCount++;
		}
	}

	/// <summary>Drops a holder; the last one hands the entry back to the table.</summary>
	internal void gbi()
	{
		if (Table.Names[index].RefCount != int.MaxValue)
		{
			int remaining = --Table.Names[index].RefCount;
			if (remaining == 0)
			{
				Table.ReleaseName(this);
			}
		}
		index = -1;
	}

	internal string GetText()
	{
		return Table.Names[index].Name;
	}
}
