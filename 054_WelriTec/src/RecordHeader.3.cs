/*
 * Base for record readers that note where a record starts and peek at the byte 511 bytes past it,
 * then return the shared reader to that start.
 */
using System.IO;

internal abstract class RecordHeader
{
	private readonly BinaryReader reader;

	private readonly long startOffset;

	private readonly int headerByte;

	internal RecordHeader(BinaryReader reader)
	{
		this.reader = reader;
		startOffset = reader.BaseStream.Position;
		// Needs at least 512 bytes from the start, or ReadByte throws EndOfStreamException.
		reader.BaseStream.Seek(511L, SeekOrigin.Current);
		headerByte = reader.ReadByte();
		reader.BaseStream.Seek(startOffset, SeekOrigin.Begin);
	}

	protected long StartOffset()
	{
		return startOffset;
	}

	protected int HeaderByte()
	{
		return headerByte;
	}

	protected BinaryReader Reader()
	{
		return reader;
	}
}
