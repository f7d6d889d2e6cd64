/// <summary>
/// Holds an amount and a label, which it reports as the entity version and entity name. When asked
/// to write a non-empty item list, it loads each item into a new embedded message, lets a formatter
/// from the default factory serialize the items if one is made, and hands the message to the
/// cursor.
/// </summary>
internal class KeyedSegment : MsgEntryBase, IRemoteEntity
{
	private long amount;
	private string label;

	public KeyedSegment(long amount, string label)
	{
		this.amount = amount;
		this.label = label;
	}

	protected override void WriteEntries(IRangeCursor cursor, EntryDescriptor descriptor, ItemCollection items, CompoundStorage storage)
	{
		// A null or empty item list writes nothing, not even an empty message.
		if (items == null || items.Count <= 0)
		{
			return;
		}
		EmbeddedMessage2 message = new EmbeddedMessage2(amount);
		foreach (EntryDescriptor entry in items)
		{
			IRemoteEntity child = message.GetEntry(entry.Key());
			child.Load(message, entry, storage);
		}
		INamed formatter = FormatterFactory.Default().Create(cursor, descriptor, items);
		// Without a formatter, the message is still written, just with no data reference, header
		// or label.
		if (formatter != null)
		{
			ContentsWriter contents = formatter as ContentsWriter;
			if (contents != null)
			{
				contents.SetStorage(Directory);
			}
			message.SetDataReference(formatter.Serialize(descriptor, items, storage));
			message.AddValue(formatter.Header());
			message.AddValue(formatter.Label);
		}
		cursor.Write(message, PropertyValue.DefaultKind, EntityVersion());
	}

	public override IRemoteEntity Clone()
	{
		return new KeyedSegment(amount, label);
	}

	public override string EntityName()
	{
		return label;
	}

	public override long EntityVersion()
	{
		return amount;
	}
}
