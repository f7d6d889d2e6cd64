/*
 * Serializes a record that pairs a long offset with a DescriptorRecord. Read and Write both handle
 * a marker byte of 2, then the offset, then the descriptor's own bytes, so the two methods must
 * keep the same order.
 */
using System;
using System.IO;

internal class OffsetDescriptorRecord : RecordBase
{
    internal long offset;

    internal DescriptorRecord descriptor;

    internal long Offset
    {
        get
        {
            return offset;
        }
        set
        {
            offset = value;
        }
    }

    internal DescriptorRecord Descriptor
    {
        get
        {
            return descriptor;
        }
        set
        {
            descriptor = value;
        }
    }

    public OffsetDescriptorRecord()
    {
        descriptor = new DescriptorRecord();
    }

    protected override void Read(BinaryReader reader)
    {
        int stringKey = 5;
        // Any first byte other than 2 throws before the offset is read.
        if (2 != reader.ReadByte())
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }

        Offset = BinaryHelper.hod(reader);
        // Replaces the descriptor built in the constructor with one created from the offset just
        // read.
        Descriptor = new DescriptorRecord(Offset);
        Descriptor.__n19581e27de7ced00ff1ce50b(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        int stringKey = 19;
        if (Descriptor == null)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }

        writer.Write((byte)2);
        BinaryHelper.hoc(writer, Offset);
        Descriptor.__n19581e27de7ced00ff1ce50b(writer);
    }
}
