/*
 * Reads and writes a shape record made of a 32-bit header, a 32-bit flags word and, when the flags
 * say so, a nested container record.
 */
using System;
using System.IO;

internal class ShapeInfoRecord : BinaryRecord
{
    private int header;
    private byte version;
    private bool flag;
    private bool hasData;
    private byte reserved;
    private ContainerRecord2 data;

    public int Header()
    {
        return this.header; 
    }

    public byte Version()
    {
        return this.version; 
    }

    public ContainerRecord2 Data()
    {
        return this.data; 
    }

    public ShapeInfoRecord()
    {

    }

    protected override void ReadContent(BinaryReader reader)
    {
        uint flags;
        this.header = reader.ReadInt32();
        flags = reader.ReadUInt32();
        // Bits 0-3 hold the version, bit 4 the flag, bit 5 whether a container follows and bits
        // 6-13 the reserved byte; 0x25 gives version 5, flag false, container present. Bits above
        // 13 are dropped and not written back.
        this.version = (byte)(flags & 15);
        flag = ((flags & 0x10) == 0x10);
        this.hasData = ((flags & 0x20) == 0x20);
        reserved = (byte)(flags >> 6 & 255);
        if (this.hasData == true)
        {
            data = new ContainerRecord2();
            data.ReadFrom(reader);
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        writer.Write(header);
        writer.Write((uint)(version | (flag ? 16 : 0) | (hasData ? 32 : 0)) | (uint)reserved << 6);
        if (this.hasData == true)
        {
            data.WriteTo(writer);
        }
    }
}
