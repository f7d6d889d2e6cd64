/*
 * Reads and writes a child ItemListRecord that is preceded by an unsigned 16-bit value. On
 * reading, that value is handed to the list's Code method before the list reads its own content.
 */
using System.IO;

internal partial class ChildListRecord : SerializableBase
{
	public ItemListRecord GetChildList()
	{
		return hlj;
	}

	public void SetChildList(ItemListRecord value)
	{
		hlj = value;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		hli = reader.ReadUInt16();
		hlj.Code(hli);
		hlj.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(hli);
		hlj.Write(writer);
	}

	public ChildListRecord()
	{
		hlj = new ItemListRecord();
	}
}
