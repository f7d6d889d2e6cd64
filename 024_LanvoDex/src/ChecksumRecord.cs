/*
 * Reads and writes a record made of a header followed by a 4-byte checksum. Read throws unless the
 * stream matches the key built by CreateHeader. Write emits the header and the checksum without
 * that check.
 */
using System;
using LanvoDex.General;
using System.IO;

internal partial class ChecksumRecord : RecordBase
{
    public ChecksumRecord()
    {
        this.checksum = new byte[4];
        this.header = new ByteBuffer6();
    }

    public static KeyCollection2 CreateHeader()
    {
        KeyCollection2 key = new KeyCollection2();
        key.SetAltShort((short)0);
        key.SetShort(0);
        key.SetInt(61457);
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
        // BinaryReader.ReadBytes returns fewer than 4 bytes if the stream ends early, so checksum
        // can be shorter after a truncated read.
        this.checksum = reader.ReadBytes(4);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        this.header.Serialize(writer);
        writer.Write(this.checksum);
    }
}
