/// <summary>
/// Record whose content is an unsigned 16-bit version followed by an OffsetRecord2 body, written
/// back in the same order.
/// </summary>
internal class VersionedBlock : RecordBase
{
	private OffsetRecord2 body = new OffsetRecord2();

	private ushort version;

	protected override void ReadContent(System.IO.BinaryReader reader)
	{
		version = reader.ReadUInt16();
		body.Read(reader);
	}

	protected override void WriteContent(System.IO.BinaryWriter writer)
	{
		writer.Write(version);
		body.Write(writer);
	}
}
