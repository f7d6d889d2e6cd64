/// <summary>
/// Produces the bytes of a font table. Once IsComplete reports true, it writes the raw buffer, if
/// one is set, through a big-endian writer into a memory stream and lets WriteTable derive the
/// data, checksum and length. Otherwise it leaves all three to the base class.
/// </summary>
internal class ImageStreamWriter : FontTable3 {
	public const string FilterName = "cvt";

	public const string AlternateFilterName = "cvt";

	internal byte[] buffer;

	public ImageStreamWriter(FontFileData font)
		: base(font)
	{
	}

	public ImageStreamWriter(ChainLink link, uint checksum, uint offset, uint length)
		: base(link, checksum, offset, length)
	{
	}

	internal override void GetTableData(out byte[] data, out uint checksum, out uint length)
	{
		if (IsComplete())
		{
			using System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
			using (BigEndianWriter2 writer = new BigEndianWriter2(memoryStream, true))
			{
				if (buffer != null)
				{
					writer.Write(buffer);
				}
				// A null buffer still reaches WriteTable, so an empty table is produced rather
				// than skipped.
				WriteTable(writer, memoryStream, out data, out checksum, out length);
			}
		}
		else
		{
			base.GetTableData(out data, out checksum, out length);
		}
	}
}
