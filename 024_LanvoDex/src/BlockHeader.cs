using System.Linq;


using System.IO;

internal class BlockHeader : RecordBase
{
    private int length;
    private byte kind;
    private byte level;
    private bool flagBit2;
    private bool flagBit3;
    private bool flagBit4;
    private bool flagBit5;
    private bool flagBit6;
    private byte[] payload;
    private byte marker;
    private int dataValue;
    private byte category;
    private byte status;
    private byte extraByte1;
    private byte extraByte2;

    #region UG

    public int Length
    {
        get { return length; }
        set { length = value; }
    }

    public byte Kind
    {
        get { return kind; }
        set { kind = value; }
    }

    /// <summary>
    /// Stored in the lowest two bits of the flags byte.
    /// </summary>
    public byte Level
    {
        get { return level; }
        set { level = value; }
    }

    public byte Marker
    {
        get { return marker; }
        set { marker = value; }
    }

    public byte Category
    {
        get { return category; }
        set { category = value; }
    }

    public byte Status
    {
        get { return status; }
        set { status = value; }
    }
    #endregion

    #region Grammar

    /// <summary>
    /// Create a new BlockHeader
    /// </summary>
    public BlockHeader()
    {
    }

    /// <summary>
    /// Reads this BlockHeader from the specified reader. The reader must 
    /// be set to the position within the reader that this operation is to be performed.
    /// </summary>
    /// <param name="reader">The source of the data.</param>
    protected override void Read(BinaryReader reader)
    {
        length = reader.ReadInt32();
        kind = reader.ReadByte();
        int flags = reader.ReadByte();                                  // flags
        level = (byte)(flags & 3);
        flagBit2 = (flags & 4) == 4;
        flagBit3 = (flags & 8) == 8;
        flagBit4 = (flags & 16) == 16;
        flagBit5 = (flags & 32) == 32;
        flagBit6 = (flags & 64) == 64;

        payload = new byte[9];
        for (int i = 0; i < payload.Length; i++)
            payload[i] = reader.ReadByte();

        marker = reader.ReadByte();
        dataValue = reader.ReadInt32();
        reader.ReadInt32();                                             // skipped
        category = reader.ReadByte();
        status = reader.ReadByte();
        extraByte1 = reader.ReadByte();
        extraByte2 = reader.ReadByte();
    }

    /// <summary>
    /// Writes all elements of this BlockHeader to the specified writer.
    /// </summary>
    /// <param name="writer">The target writer for the data.</param>
    protected override void Write(BinaryWriter writer)
    {
        writer.Write(length);
        writer.Write(kind);
        writer.Write((byte)(level |
            (flagBit2 ? 4 : 0) |
            (flagBit3 ? 8 : 0) |
            (flagBit4 ? 16 : 0) |
            (flagBit5 ? 32 : 0) |
            (flagBit6 ? 64 : 0)));

        foreach (byte b in payload)
            writer.Write(b);

        writer.Write(marker);
        writer.Write(dataValue);
        writer.Write(0);
        writer.Write(category);
        writer.Write(status);
        writer.Write(extraByte1);
        writer.Write(extraByte2);
    }

    #endregion
}
