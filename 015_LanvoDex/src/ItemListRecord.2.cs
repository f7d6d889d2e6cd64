/// <summary>
/// Holds a list of FontRecord2 entries stored as one binary record. Read clears the list, so
/// loading replaces rather than appends. It then expects a 16-bit count and a 16-bit field that
/// must be zero, throwing otherwise, and loads that many records in order. Write emits the count, a
/// zero and each record in list order. AddItem returns the new entry's list position. IndexOfName
/// returns the position of the first entry whose FamilyName matches exactly, or -1.
/// </summary>
internal class ItemListRecord : RecordBase
{
	private System.Collections.ArrayList items;

	public ItemListRecord()
	{
		items = new System.Collections.ArrayList();
	}

	internal System.Collections.ArrayList Items()
	{
		return items;
	}

	internal void Items(System.Collections.ArrayList value)
	{
		items = value;
	}

	internal int AddItem(FontSubsetBuilder.FontData font)
	{
		return Items().Add(new FontRecord2(font));
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		Items().Clear();
		short count = reader.ReadInt16();
		if (reader.ReadInt16() != 0)
		{
			throw new global::System.Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19));
		}
		for (int i = 0; i < count; i++)
		{
			FontRecord2 record = new FontRecord2();
			record.Load(reader);
			Items().Add(record);
		}
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		BinaryHelper.WriteNumber(writer, Items().Count);
		BinaryHelper.WriteNumber(writer, 0);
		foreach (FontRecord2 record in Items())
		{
			record.Save(writer);
		}
	}

	internal int IndexOfName(string name)
	{
		foreach (FontRecord2 record in Items())
		{
			if (record.FamilyName == name)
			{
				return Items().IndexOf(record);
			}
		}
		return -1;
	}
}
