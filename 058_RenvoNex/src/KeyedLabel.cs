internal class KeyedLabel : BinaryPayload
{
	private long key;
	private string label;

	public KeyedLabel(long key, string label)
	{
		this.key = key;
		this.label = label;
	}

	public override IRemoteEntity __n5feceb66ffc86f38d952786c()
	{
		return new KeyedLabel(this.key, this.label);
	}

	public override void __n5feceb66ffc86f38d952786c(IRangeCursor cursor, EntryDescriptor entry, CompoundStorage storage)
	{
		byte[] data = new byte[entry.Size()];

		storage.GetStream(entry.__nef2d127de37b942baad06145()).Read(data, 0, (int) entry.Size());
		PropertyValue property = new PropertyValue(entry.__nef2d127de37b942baad06145(), this.EntityVersion(), PropertyValue.DefaultKind, data);

		cursor.__n5feceb66ffc86f38d952786c(property, PropertyValue.DefaultKind, this.EntityVersion());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetLabel()
	{
		return this.label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override long GetKey()
	{
		return this.key;
	}
}
