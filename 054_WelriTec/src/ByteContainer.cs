// Written from its callers (WordStyleRecord.ReadUpxs, PropertySet2, ParagraphRecord): a copy of one UPX's bytes (MS-DOC 2.9.331) cut out of the style's data.
internal class ByteContainer
{
	private byte[] data;

	internal ByteContainer(byte[] source, int offset, int length)
	{
		data = new byte[length];
		System.Buffer.BlockCopy(source, offset, data, 0, length);
	}

	internal byte[] ToByteArray()
	{
		return data;
	}

	internal int ComputeSize()
	{
		return data.Length;
	}
}
