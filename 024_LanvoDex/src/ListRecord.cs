/*
 * Object record whose values go through BinaryHelper and whose records are NestedRecord instances.
 * The ObjectBase base class calls these overrides and holds the two lists exposed as Entries and
 * Children.
 */
using System.IO;
using System.Collections;

internal class ListRecord : ObjectBase
{
    internal ListRecord(long size): base(size)
    {
        jgg(8L);
    }

    internal ListRecord()
    {
    }

    /// <summary>
    /// Counts 4 bytes per entry and 8 per child; for example, 3 entries and 2 children give 12 + 16
    /// = 28.
    /// </summary>
    internal int ByteSize => (Entries.Count * 4) + (Children.Count * 8);

    internal ArrayList Entries => jgb;

    internal ArrayList Children => jgd;

    protected override object ReadValue(BinaryReader reader)
    {
        return BinaryHelper.esp(reader);
    }

    protected override object ReadRecord(BinaryReader reader)
    {
        long position = reader.BaseStream.Position;
        NestedRecord record = new NestedRecord();
        record.__n5feceb66ffc86f38d952786c(reader);
        // After reading, the stream is placed at the start position plus jgf(), however many bytes
        // the nested record consumed.
        reader.BaseStream.Position = position + jgf();
        return record;
    }

    protected override void WriteValue(BinaryWriter writer, object value)
    {
        // value must be a boxed long, or the cast throws.
        BinaryHelper.eso(writer, (long)value);
    }

    protected override void WriteRecord(BinaryWriter writer, object value)
    {
        NestedRecord record = (NestedRecord)value;
        record.__n0e6523810856a138a75dec70(writer);
    }
}
