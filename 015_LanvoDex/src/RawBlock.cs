/// <summary>
/// Copies a block whose length is the third header byte, counted from the block's first byte. Read
/// rewinds four bytes before copying, so the header is included and written back unchanged.
/// </summary>
internal class RawBlock
{
	private byte[] data;

	public int Length()
	{
		return data.Length;
	}

	private RawBlock()
	{
	}

	public static RawBlock Read(PdfDataReader reader)
	{
		RawBlock block = new RawBlock();
		reader.ReadInt16();
		reader.ReadInt16();
		int num = reader.ReadInt16();
		reader.ReadInt16Value();
		reader.BaseStream.Position -= 4L;
		block.data = reader.ReadBytes(num);
		return block;
	}

	public void Write(ByteWriter writer)
	{
		writer.WriteBytes(data);
	}
}
