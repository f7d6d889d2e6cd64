/*
 * Reads a packed descriptor, validates it, and then reads the Offset and Length fields. Writing
 * emits the same three parts in the same order.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal partial class FileHeader : RecordBase
{
    public PackedHeader Descriptor
    {
        get { return descriptor; }
    }

    public long Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    public long Length
    {
        get { return length; }
        set { length = value; }
    }

    protected virtual void Validate()
    {
        if (Descriptor.Kind != 0 || Descriptor.Level != 0 || Descriptor.Index != 61460 || Descriptor.Offset != 8)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
    }

    protected override void ReadBody(BinaryReader reader)
    {
        Descriptor.__n5feceb66ffc86f38d952786c(reader);
        // Validate is virtual and runs before Offset and Length are read, so a subclass such as
        // ExtendedHeader can reject a descriptor before any further bytes are consumed.
        Validate();
        Offset = BinaryHelper.hmf(reader);
        Length = BinaryHelper.hmf(reader);
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        Descriptor.__nf747870ae666c39b589f5778(writer);
        BinaryHelper.hme(writer, Offset);
        BinaryHelper.hme(writer, Length);
    }
}
