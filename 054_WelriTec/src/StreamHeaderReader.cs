/*
 * Reads the byte 0x1ff bytes past the stream's position at construction, then seeks back, giving
 * subclasses the reader, that start position and the byte.
 */
using System.IO;

internal abstract class StreamHeaderReader
{
    private readonly BinaryReader reader;
    private readonly long startPosition;
    private readonly int headerByte;

    internal StreamHeaderReader(BinaryReader reader)
    {
        this.reader = reader;
        this.startPosition = reader.BaseStream.Position;
        reader.BaseStream.Seek(0x1ff, SeekOrigin.Current);
        this.headerByte = reader.ReadByte();
        // Restoring the position lets subclasses begin reading at the start position.
        reader.BaseStream.Seek(this.startPosition, SeekOrigin.Begin);
    }

    protected long GetStartPosition()
    {
        return this.startPosition;
    }

    protected int GetHeaderByte()
    {
        return this.headerByte;
    }

    protected BinaryReader GetReader()
    {
        return this.reader;
    }
}
