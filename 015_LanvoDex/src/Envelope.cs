/*
 * Holds a fixed-layout binary header that reads and writes itself through two SerializeBody
 * overrides. Both handle the same sequence: base offset, nested header, nested trailer, length,
 * revision and flags. A record written here reads back into the same fields only while the two
 * sequences stay aligned.
 */
using System.IO;

internal class Envelope : SerializableBase
{
    private long baseOffset;
    private IntFieldsRecord header;
    private IntPair3 trailer;
    private long length;
    private short revision;
    private short flags;

    internal IntPair3 Trailer
    {
        get { return this.trailer; }
    }

    internal IntFieldsRecord Header
    {
        get { return this.header; }
    }

    public long BaseOffset
    {
        get { return this.baseOffset; }
        set { this.baseOffset = value; }
    }

    public long Length
    {
        get { return this.length; }
        set { this.length = value; }
    }

    public short Revision
    {
        get { return this.revision; }
        set { this.revision = value; }
    }

    public short Flags
    {
        get { return this.flags; }
        set { this.flags = value; }
    }

    /// <summary>
    /// Creates the nested header and trailer up front, because both SerializeBody methods call Read
    /// or Write on them and no setter exists to supply them later.
    /// </summary>
    public Envelope()
    {
        header = new IntFieldsRecord();
        trailer = new IntPair3();
    }

    /// <summary>
    /// Per the helper calls, the offset and length come from 32-bit values widened to long, and the
    /// revision and flags come from single bytes; any change here must be mirrored in the writer.
    /// </summary>
    protected override void SerializeBody(BinaryReader reader)
    {
        this.BaseOffset = BinaryHelper.ReadUInt32AsLong(reader);
        this.Header.Read(reader);
        this.Trailer.Read(reader);
        this.Length = BinaryHelper.ReadUInt32AsLong(reader);
        this.Revision = BinaryHelper.ReadByteAsShort(reader);
        this.Flags = BinaryHelper.ReadByteAsShort(reader);
    }

    /// <summary>
    /// Writes in exactly the reader's order, narrowing the values back to their 4-byte and 1-byte
    /// widths through the helpers.
    /// </summary>
    protected override void SerializeBody(BinaryWriter writer)
    {
        BinaryHelper.WriteInt32FromLong(writer, this.BaseOffset);
        this.Header.Write(writer);
        this.Trailer.Write(writer);
        BinaryHelper.WriteInt32FromLong(writer, this.Length);
        BinaryHelper.WriteByteFromShort(writer, this.Revision);
        BinaryHelper.WriteByteFromShort(writer, this.Flags);
    }
}
