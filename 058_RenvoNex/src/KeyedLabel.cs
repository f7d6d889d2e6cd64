/// <summary>
/// Wraps a numeric key and a text label, which EntityVersion and EntityName return and Clone
/// copies. Load reads up to entry.Size() bytes from the storage stream named by the entry and trims
/// the buffer to what was read. It then wraps them in a PropertyValue of the default kind, with the
/// key as version, and writes that to the cursor.
/// </summary>
internal class KeyedLabel : BinaryPayload
{
	private long key;
	private string label;

	public KeyedLabel(long key, string label)
	{
		this.key = key;
		this.label = label;
	}

	public override IRemoteEntity Clone()
	{
		return new KeyedLabel(this.key, this.label);
	}

	public override void Load(IRangeCursor cursor, EntryDescriptor entry, CompoundStorage storage)
	{
		byte[] data = new byte[entry.Size()];

		// A stream shorter than the reported size gives only the bytes it holds.
		int read = storage.GetStream(entry.StreamName()).Read(data, 0, (int) entry.Size());
		if (read < data.Length)
		{
			System.Array.Resize(ref data, read);
		}
		PropertyValue property = new PropertyValue(entry.StreamName(), this.EntityVersion(), PropertyValue.DefaultKind, data);

		cursor.Write(property, PropertyValue.DefaultKind, this.EntityVersion());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string EntityName()
	{
		return this.label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override long EntityVersion()
	{
		return this.key;
	}
}
