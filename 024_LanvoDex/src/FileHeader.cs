/// <summary>
/// Read checks the stream against the header built by CreateHeader and, only on a match, reads a
/// PackedRecord and four trailing bytes; otherwise it throws. Write emits the record and the bytes
/// but not the header.
/// </summary>
class FileHeader : RecordBase
{
	private PackedRecord record;
	private byte[] extraBytes;

	public FileHeader()
	{
		extraBytes = new byte[4];
		record = new PackedRecord();
	}
	public static EncodedValue CreateHeader()
	{
		EncodedValue encodedValue = new EncodedValue();
		encodedValue.vlq(0);
		encodedValue.vlo((short)0);
		encodedValue.vlo(61457);
		encodedValue.vln(4L);
		return encodedValue;
	}
	protected override void Read(System.IO.BinaryReader reader)
	{
		if (EncodedValue.vln(CreateHeader(), reader))
		{
			record.__n5feceb66ffc86f38d952786c(reader);
			extraBytes = reader.ReadBytes(4);
		}
		else
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
	}
	protected override void Write(System.IO.BinaryWriter writer)
	{
		record.__n06de973bb45531d52cdbd483(writer);
		writer.Write(extraBytes);
	}
}
