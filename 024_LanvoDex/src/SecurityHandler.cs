/*
 * Reads and writes a record made of a PackedHeader followed by four payload bytes; Read first
 * checks the stream against the sequence built by CreateDefault and throws if
 * ConfigBuilder.Matches rejects it.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class SecurityHandler : SerializableBase
{
    #region Fields

    // byte[]
    private byte[] payload;
    // PackedHeader
    private PackedHeader header;

    #endregion

    public SecurityHandler()
    {
        payload = new byte[4];
        header = new PackedHeader();
    }

    #region Methods

    /// <summary>
    /// Builds, in order, a byte 0, a short 0, the value 61457 and a long 4.
    /// </summary>
    public static ConfigBuilder CreateDefault()
    {
        ConfigBuilder builder = new ConfigBuilder();
        builder.AddByte(0);
        builder.AddShort((short)0);
        builder.AddShort(61457);
        builder.AddLong(4L);
        return builder;
    }

    #endregion

    protected override void Read(BinaryReader reader)
    {
        int num = 5;
        if (!ConfigBuilder.Matches(CreateDefault(), reader))
        {
            throw new Exception(PdfNamedAction.b("啜啔啇啃啍啗啔啋啞啙嗫啐啘啟", num));
        }

        // Header precedes payload, matching the order Write uses.
        this.header.Read(reader);
        this.payload = reader.ReadBytes(4);
    }

    protected override void Write(BinaryWriter writer)
    {
        this.header.Write(writer);
        writer.Write(this.payload);
    }
}
