using System.IO;

internal class IndexRecord : RecordBase
{
	private ushort tag;
	private Payload2 payload;

	internal Payload2 Payload() => this.payload;

	public IndexRecord()
	{
		this.payload = new Payload2();
	}

	protected override void ReadBody(BinaryReader reader)
	{
		this.tag = reader.ReadUInt16();
		this.payload.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(this.tag);
		this.payload.__n06de973bb45531d52cdbd483(writer);
	}
}
