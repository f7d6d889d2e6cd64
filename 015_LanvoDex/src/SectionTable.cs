/*
 * Reads and writes a length-prefixed table: a 16-bit length, a one-byte revision, Revision + 1
 * short values, then SerializableRecord sections up to the end that the length marks.
 */
using System;
using System.IO;
using System.Collections;

class SectionTable : SerializableBase
{
    internal short Revision { get; set; }
    internal ArrayList ShortValues { get; set; }
    internal ArrayList Sections { get; set; }

    public SectionTable()
    {
        ShortValues = new ArrayList();
        Sections = new ArrayList();
    }

    /// <summary>
    /// Counts 3 header bytes, 2 per short and 20 per section. Three shorts and one section give 29,
    /// which is written as 28.
    /// </summary>
    private int Length => 3 + ShortValues.Count * 2 + Sections.Count * 20;

    protected override void SerializeBody(BinaryReader reader)
    {
        // Both lists are cleared so that reading again replaces their contents rather than
        // appending to them.
        ShortValues.Clear();
        Sections.Clear();

        // Header
        int lenght = BinaryHelper.ReadUInt16Value(reader); //wLength
        long lenghtEnd = reader.BaseStream.Position + lenght - 1;

        Revision = BinaryHelper.ReadByteAsShort(reader);
        // The bound is inclusive, so revision 2 reads three shorts.
        for (int i = 0; i <= Revision; i++)
            ShortValues.Add(reader.ReadInt16());

        while (lenghtEnd > reader.BaseStream.Position)
        {
            SerializableRecord record = new SerializableRecord();
            record.Read(reader);
            Sections.Add(record);
        }
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        //Header
        BinaryHelper.WriteInt16FromInt(writer, Length - 1);
        BinaryHelper.WriteByteFromShort(writer, Revision);

        System.Collections.IEnumerator ienum1 = ShortValues.GetEnumerator();
        while (ienum1.MoveNext())
        {
            // Each ShortValues entry must be a boxed Int16, or the cast throws.
            Int16 item1 = (Int16)ienum1.Current;
            writer.Write(item1);
        }

        System.Collections.IEnumerator ienum2 = Sections.GetEnumerator();
        while (ienum2.MoveNext())
        {
            SerializableRecord item2 = (SerializableRecord)ienum2.Current;
            item2.Write(writer);
        }
    }
}
