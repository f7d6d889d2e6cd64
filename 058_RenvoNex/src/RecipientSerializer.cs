/// <summary>
/// Collects archive entries into a MapiRecipient that uses the target's code page. The recipient is
/// added to the target only if loading produced at least one record.
/// </summary>
internal class RecipientSerializer : EntryBase2
{
	public RecipientSerializer()
	{
	}

	protected override void LoadEntries(PropertyWriter2 A_0, ArchiveEntry A_1, DocumentItemCollection A_2, StreamStorage A_3)
	{
		if (A_2 == null || A_2.Count <= 0)
		{
			return;
		}
		MapiRecipient parameters = new MapiRecipient();
		// The code page is copied before any entry loads, so every entry is read with it.
		parameters.currentCodePage = ((RecordTableBase)(object)A_0).CodePage;
		foreach (ArchiveEntry item in A_2)
		{
			PropertyValue items = parameters.ResolveName(item.Name());
			items.Load(parameters, item, A_3);
		}
		// A recipient with no records is dropped instead of being added empty.
		if (parameters.GetRecords().Count <= 0)
		{
			return;
		}
		A_0.__n5feceb66ffc86f38d952786c(parameters, PropertyItem.DefaultTypeCode, Size());
	}

	public override PropertyValue CreateEntry()
	{
		return new RecipientSerializer();
	}

	public override string Name()
	{
		return "Recipient";
	}

	public override long Size()
	{
		return 9223372036854774806L;
	}
}
