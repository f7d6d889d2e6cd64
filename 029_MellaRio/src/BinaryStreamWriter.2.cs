/*
 * Writes numbers and raw bytes to a stream through a BinaryWriter. 32-bit and 16-bit integers pass
 * through the BitDecoder and ByteSwap helpers before the write, while single bytes and byte ranges
 * go out unchanged.
 */
using System.IO;

internal class BinaryStreamWriter
{

    #region Constructors

    private BinaryStreamWriter()
    {
    }

    public BinaryStreamWriter(Stream stream)
    {
        this.writer = new BinaryWriter(stream);
    }

    #endregion

    #region Methods


    public Stream OutputStream
    {
        get { return this.writer.BaseStream; }
    }

    public void WriteInt32(int value)
    {
        this.writer.Write(BitDecoder.alyq(value));
    }

    public void WriteUInt32(uint value)
    {
        this.writer.Write(BitDecoder.alyr(value));
    }

    public void WriteInt16(int value)
    {
        // The int is cast to short, which keeps only its low 16 bits, so 70000 is written as 4464.
        this.writer.Write(ByteSwap.ucz((short)value));
    }

    public void WriteUInt16(ushort value)
    {
        this.writer.Write(BitDecoder.alyq(value));
    }

    public void WriteByte(byte value)
    {
        this.writer.Write(value);
    }

    public void WriteBytes(byte[] bytes, int start, int length)
    {
        this.writer.Write(bytes, start, length);
    }

    public void Flush()
    {
        this.writer.Flush();
    }

    #endregion

    #region Fields

    private BinaryWriter writer;
    #endregion
}
