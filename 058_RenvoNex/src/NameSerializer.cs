/// <summary>
/// Gathers the archive entries of a collection into one MsgPropertyWriter, resolving a handler for
/// each entry by its name, and hands the filled writer to the target property writer.
/// </summary>
internal class NameSerializer : EntryBase2
{
	public NameSerializer()
	{
	}

	protected override void LoadEntries(PropertyWriter2 A_0, ArchiveEntry A_1, DocumentItemCollection A_2, StreamStorage A_3)
	{
		// A null or empty collection adds nothing to A_0.
		if (A_2 == null || A_2.Count <= 0)
		{
			return;
		}
		MsgPropertyWriter parameters = new MsgPropertyWriter();
		foreach (ArchiveEntry item in A_2)
		{
			PropertyValue items = parameters.ResolveName(item.Name());
			items.Load(parameters, item, A_3);
		}
		A_0.__n5feceb66ffc86f38d952786c(parameters);
	}

	public override PropertyValue CreateEntry()
	{
		return new NameSerializer();
	}

	public override string Name()
	{
		return "Name";
	}

	public override long Size()
	{
		return 9223372036854774805L;
	}
}
