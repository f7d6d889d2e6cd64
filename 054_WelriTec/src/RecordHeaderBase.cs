/*
 * Records where a record starts in the reader's stream and the byte stored 511 bytes into it, then
 * rewinds the stream so callers read the record from its start.
 */
using System.IO;

internal abstract class RecordHeaderBase
{
    private readonly BinaryReader reader;

    private readonly long startPosition;

    private readonly int headerByte;

    protected long GetStartPosition()
    {
        return startPosition;
    }

    protected int GetHeaderByte()
    {
        return headerByte;
    }

    protected BinaryReader GetReader()
    {
        return reader;
    }

    internal RecordHeaderBase(BinaryReader A_0)
    {
        reader = A_0;
        startPosition = A_0.BaseStream.Position;
        // Skipping 0x1ff bytes puts the next read at offset 511 of the record; for example, a
        // start of 1024 reads the byte at 1535.
        A_0.BaseStream.Seek(0x1ff, SeekOrigin.Current);
        headerByte = A_0.ReadByte();

        A_0.BaseStream.Seek(startPosition, SeekOrigin.Begin);
    }
}
