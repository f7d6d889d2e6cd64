/// <summary>
/// Copies one archive entry into a property writer. Load reads the entry's full content from the
/// storage stream of the same name, then Write wraps those bytes in a PropertyItem. Subclasses
/// supply the name, size and entry factory.
/// </summary>
internal abstract class EntryWriter : PropertyValue {
	public abstract override PropertyValue CreateEntry();

	public abstract override string Name();

	public abstract override long Size();

	public EntryWriter() {
	}

	public override void Load(PropertyWriter2 writer, ArchiveEntry entry, StreamStorage storage) {
		byte[] data = new byte[entry.ContentLength()];
		storage.GetStream(entry.Name()).Read(data, 0, (int)entry.ContentLength());
		this.Write(data, writer);
	}

	protected virtual void Write(byte[] data, PropertyWriter2 writer) {
		// Both the item and the write call use this writer's Size(), not data.Length, as the
		// declared size.
		writer.__n5feceb66ffc86f38d952786c(new PropertyItem(this.Size(), PropertyItem.DefaultTypeCode, data), PropertyItem.DefaultTypeCode, this.Size());
	}
}
