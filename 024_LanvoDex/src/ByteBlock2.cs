/*
 * Reads and writes a block stored as an int count followed by twice that many bytes. Read checks
 * the count before allocating anything, and Write emits Length and then Data as they are stored.
 */
using System.IO;

internal class ByteBlock2 : RecordBase
{
    #region Fields
    private int m_length;
    private byte[] m_data;
    #endregion

    #region Properties
    internal int Length
    {
        get { return m_length; }
        set { m_length = value; }
    }

    internal byte[] Data
    {
        get { return m_data; }
        set { m_data = value; }
    }
    #endregion

    #region Methods
    protected override void Read(BinaryReader reader)
    {
        int length = BinaryHelper.ReadInt(reader);
        // The upper bound keeps Length * 2 from overflowing int when it is passed to ReadBytes.
        if (length < 0 || length > int.MaxValue / 2)
            throw new InvalidDataException();
        Stream stream = reader.BaseStream;
        // On seekable streams this rejects counts that claim more bytes than remain; for example,
        // a count of 10 needs 20 bytes after the current position.
        if (stream.CanSeek && (long)length * 2 > stream.Length - stream.Position)
            throw new InvalidDataException();
        Length = length;
        Data = reader.ReadBytes(Length * 2);
    }

    protected override void Write(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Length);
        writer.Write(Data);
    }
    #endregion
}
