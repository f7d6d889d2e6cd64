/*
 * Reads and writes a record holding one unsigned 32-bit length after a header. Read throws unless
 * the stream matches the key built by CreateHeader.
 */
using System;
using LanvoDex.General;
using System.IO;

internal partial class LengthRecord : RecordBase
{
    internal LengthRecord()
    {
        this.header = new ByteBuffer6();
    }

    public static KeyCollection2 CreateHeader()
    {
        KeyCollection2 key = new KeyCollection2();
        key.SetAltShort((short)0);
        // Besides alt short 0, this key adds alt short 15, and its int is 61453, not
        // ChecksumRecord's 61457.
        key.AddAltShort((short)15);
        key.SetShort(0);
        key.SetInt(61453);
        key.SetLong(4L);
        return key;
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        if (!KeyCollection2.MatchesStream(CreateHeader(), reader))
        {
            throw new Exception("");
        }
        this.header.Deserialize(reader);
        // The value is stored as read, and Write sends it back unchanged.
        this.length = BinaryHelper.ReadUInt32(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        this.header.Serialize(writer);
        BinaryHelper.WriteUInt32(writer, this.length);
    }
}
