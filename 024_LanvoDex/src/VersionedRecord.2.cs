/// <summary>
/// Record whose content is an unsigned 16-bit version followed by a Header3, written back in the
/// same order it is read.
/// </summary>
internal class VersionedRecord : RecordBase
{
	private Header3 header = new Header3();

	private ushort version;

	protected override void ReadContent(System.IO.BinaryReader reader)
	{
		version = reader.ReadUInt16();
		header.Read(reader);
	}

	protected override void WriteContent(System.IO.BinaryWriter writer)
	{
		writer.Write(version);
		header.Write(writer);
	}
}
