/*
 * Reads and writes a record of long keys and ObjectEntry values, with each value held in a slot
 * whose width is hon(). ReadValue parses an entry and then seeks to the end of the slot.
 * WriteValue pads a shorter entry with zero bytes up to that width, so consecutive values stay
 * aligned. FindByOffset looks up an entry through the parallel offset and entry lists.
 */
using System.Collections;
using System.IO;

internal partial class ObjectRecord : RecordBase
{
    public ObjectRecord(long position)
        : base(position)
    {
        hoo(26);
    }

    public ObjectRecord()
    {
        hoo(26);
    }

    internal ArrayList ObjectOffsets()
    {
        return objectOffsets;
    }

    internal ArrayList ObjectEntries()
    {
        return objectEntries;
    }

    protected override object ReadKey(BinaryReader reader)
    {
        return BinaryFieldIO.hqb(reader);
    }

    protected override object ReadValue(BinaryReader reader)
    {
        long position = reader.BaseStream.Position;
        ObjectEntry entry = new ObjectEntry();
        entry.__n5feceb66ffc86f38d952786c(reader);
        reader.BaseStream.Position = position + hon();
        return entry;
    }

    protected override void WriteKey(BinaryWriter writer, object value)
    {
        BinaryFieldIO.hqa(writer, (long)value);
    }

    protected override void WriteValue(BinaryWriter writer, object value)
    {
        long start = writer.BaseStream.Position;
        ObjectEntry entry = (ObjectEntry)value;
        entry.__n353767b239099863e13ca954(writer);
        long written = writer.BaseStream.Position - start;
        if (written < hon())
        {
            writer.Write(new byte[hon() - written]);
        }
    }

    internal ObjectEntry FindByOffset(long offset)
    {
        // Linear scan where the first matching offset wins. Its index selects the entry at the
        // same position, so both lists must stay in step.
        int found = -1;
        for (int i = 0; i < objectOffsets.Count; i++)
        {
            if ((long)objectOffsets[i] == offset)
            {
                found = i;
                break;
            }
        }
        if (found == -1)
        {
            return null;
        }
        return ObjectEntries()[found] as ObjectEntry;
    }
}
