/*
 * Reads one RecordBlock from the start of the source, transforms its trailer according to bits in
 * its checksum, and writes only the trailer to the target.
 */
using System.IO;

internal class StreamRewriter
{
	// Methods
	public void RewriteStreams(Stream source, Stream target)
	{
		source.Position = 0L;
		BinaryReader reader = new BinaryReader(source);
		BinaryWriter writer = new BinaryWriter(target);
		RecordBlock block = new RecordBlock();
		block.ReadFrom(reader);
		// Bit 0x10000000 applies a bytewise XOR with 80 and bit 4 passes the result through
		// BlobDecoder, so when both are set the XOR runs first.
		if ((block.Checksum & 0x10000000) == 0x10000000)
		{
			for (int i = 0; i < block.Trailer.Length; i++)
			{
				block.Trailer[i] = (byte) (block.Trailer[i] ^ 80);
			}
		}
		if ((block.Checksum & 4) == 4)
		{
			block.Trailer = BlobDecoder.DecodeBytes(block.Trailer);
		}
		writer.Write(block.Trailer);
		// The writer is not disposed, so the target stays open, and Flush pushes out the written
		// bytes.
		target.Flush();
	}
}
