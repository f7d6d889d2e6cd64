/// <summary>
/// Holds a list record of SerializableEntry objects keyed by 64-bit integers, reading and writing
/// keys and entries through overrides of ListRecord's hooks. Each entry read advances the stream by
/// exactly EntrySize bytes, whatever Load consumed. EncodedSize counts 4 bytes per entry plus 8 per
/// attachment, so 3 entries and 2 attachments give 28.
/// </summary>
internal class ArrayListRecord : ListRecord
{
	internal int EncodedSize
	{
		get { return this.Entries.Count * 4 + this.Attachments.Count * 8; }
	}
	internal System.Collections.ArrayList Entries
	{
		get { return this.entries; }
	}
	internal System.Collections.ArrayList Attachments
	{
		get { return this.attachments; }
	}
	internal ArrayListRecord(long size) : base(size)
	{
		this.EntrySize = 8L;
	}
	internal ArrayListRecord()
	{
	}
	protected override object ReadKey(System.IO.BinaryReader reader)
	{
		return BinaryHelper.ReadInt64(reader);
	}
	protected override object ReadEntry(System.IO.BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		SerializableEntry entry = new SerializableEntry();
		entry.Load(reader);
		reader.BaseStream.Position = position + this.EntrySize;
		return entry;
	}
	protected override void WriteKey(System.IO.BinaryWriter writer, object value)
	{
		BinaryHelper.Write(writer, (long)value);
	}
	protected override void WriteEntry(System.IO.BinaryWriter writer, object value)
	{
		SerializableEntry entry = (SerializableEntry)value;
		entry.Save(writer);
	}
}
