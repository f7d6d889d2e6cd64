/// <summary>
/// Record stored as a fixed chunk header, then a RecordHeader2, then an ObjectListRecord whose
/// shape comes from two fields of that header.
/// </summary>
internal class PageCache : RecordBase
{
	internal ObjectListRecord Size { get; set; }

	internal RecordHeader2 Header { get; set; }

	public static ChunkHeader CreateDefault()
	{
		ChunkHeader header = new ChunkHeader();
		header.vmf(3);
		header.vmd(61451);
		return header;
	}

	/// <summary>
	/// Throws unless vmc matches the stream against the default header (vmf 3, vmd 61451). Header
	/// has to be read before Size, because xsb and xrz give the list's dimensions.
	/// </summary>
	protected override void ReadFrom(System.IO.BinaryReader reader)
	{
		int messageId = 1;
		if (!ChunkHeader.vmc(CreateDefault(), reader))
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
		}
		Header.__n5feceb66ffc86f38d952786c(reader);
		Size = new ObjectListRecord((int)Header.xsb(), (int)Header.xrz());
		Size.__n5feceb66ffc86f38d952786c(reader);
	}

	/// <summary>
	/// Writes the header, then the list, and measures the bytes written. It then seeks back and
	/// rewrites the header with that count minus 8, so 40 bytes are stored as 32. The second header
	/// write must be the same size as the first, or it would overwrite list bytes.
	/// </summary>
	protected override void WriteTo(System.IO.BinaryWriter writer)
	{
		this.ahtp(CreateDefault().vmd());
		Header.xsa((short)Size.GetItems().Count);
		long start = writer.BaseStream.Position;
		Header.__n06de973bb45531d52cdbd483(writer);
		Size.__n06de973bb45531d52cdbd483(writer);
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		Header.xsa(end - start - 8L);
		Header.__n06de973bb45531d52cdbd483(writer);
		writer.BaseStream.Position = end;
	}

	public PageCache()
	{
		this.Header = new RecordHeader2();
	}
}
