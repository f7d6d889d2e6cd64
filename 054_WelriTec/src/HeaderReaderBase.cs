/*
 * Base for readers that work relative to a header. The constructor takes the current stream
 * position as the header base, reads one byte from a fixed offset past it, and seeks back, leaving
 * the stream at the header start.
 */
using System.IO;

#region 内部类

internal abstract class HeaderReaderBase
{
    private readonly System.IO.BinaryReader reader;
    private readonly long headerPosition;
    private readonly int headerByte;

    internal HeaderReaderBase(System.IO.BinaryReader reader)
    {
        this.reader = reader;
        this.headerPosition = reader.BaseStream.Position;
        // Byte 0x1FF is the last byte of a 512-byte span; ReadByte throws EndOfStreamException if
        // the stream ends before it.
        reader.BaseStream.Seek(0x01FF, SeekOrigin.Current);
        this.headerByte = reader.ReadByte();
        reader.BaseStream.Seek(this.headerPosition, SeekOrigin.Begin);
    }
    /// <summary>
    /// 获取header的偏移.
    /// </summary>
    protected long GetBasePosition()
    {
        return headerPosition;
    }
    /// <summary>
    /// 获取头字节.
    /// </summary>
    protected int GetHeaderByte()
    {
        return this.headerByte;
    }

    protected System.IO.BinaryReader GetReader()
    {
        return this.reader;
    }
}
#endregion
