/// <summary>
/// Serializes a record holding one 16-bit code followed by 12 padding bytes, which reads skip and
/// writes fill with zeros.
/// </summary>
internal class PaddedCodeRecord : RecordBase2
{
	private short type;

	internal short Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		Type = BinaryCodec.ReadInt16(reader);
		// Skipping the padding leaves the reader past this record's fixed 14-byte body.
		reader.ReadBytes(12);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		BinaryCodec.WriteInt16(writer, Type);
		writer.Write(new byte[12]);
	}
}
