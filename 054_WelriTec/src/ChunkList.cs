/// <summary>
/// Holds drawing-group records read from a stream, and measures their serialized size by writing
/// each one to a stream in list order.
/// </summary>
internal class ChunkList : System.Collections.Generic.List<System.Object>
{
	private WelriTec.Document document;
	internal ChunkList(WelriTec.Document document)
	{
		this.document = document;
	}
	internal int CountWrittenBytes(System.IO.Stream stream)
	{
		long thisOffset = stream.Position;
		foreach (DrawingGroupRecord2 record in this)
		{
			record.Write(stream);
		}
		return (int)(stream.Position - thisOffset);
	}
	internal void ReadChunks(System.IO.Stream stream, int length)
	{
		DrawingGroupRecord2 record = null;
		long endOffset = stream.Position + length;
		// Clamping to the stream length stops a length field larger than the remaining data from
		// reading past the end.
		endOffset = System.Math.Min(endOffset, stream.Length);
		while (stream.Position < endOffset)
		{
			if (stream.Position >= stream.Length)
			{
				break;
			}
			record = ChunkReader.Load(stream, document);
			if (record != null)
			{
				Add(record);
			}
		}
	}
}
