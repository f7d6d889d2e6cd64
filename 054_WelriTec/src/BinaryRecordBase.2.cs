/*
 * Records the reader's current position as the record start, reads the byte 511 bytes past it as a
 * header value, then seeks back so subclasses begin reading at the record start.
 */
using System.IO;

internal abstract class BinaryRecordBase
{
    private readonly BinaryReader reader;
    private readonly long startPosition;
    private readonly int headerByte;

    internal BinaryRecordBase(BinaryReader reader)
    {
        this.reader = reader;
        this.startPosition = reader.BaseStream.Position;
        // Skipping 511 bytes from the start means the byte read next is at offset 511, the last
        // byte of a 512-byte span.
        reader.BaseStream.Seek(511L, SeekOrigin.Current);
        this.headerByte = reader.ReadByte();
        reader.BaseStream.Seek(this.startPosition, SeekOrigin.Begin);
    }

    protected long StartPosition()
    {
        return this.startPosition;
    }

    protected int HeaderByte()
    {
        return this.headerByte;
    }

    protected BinaryReader Reader()
    {
        return this.reader;
    }
}
