/*
 * Stores DecodeSection records keyed by long values, with each record slot fixed at 26 bytes.
 * ReadRecord decodes a section and then seeks to the slot's start plus the record size, so every
 * slot advances the same distance whatever the section consumed. WriteRecord pads a section's
 * output with zero bytes up to 22 bytes. FindRecord maps a key to its record through the matching
 * position in Items and Records.
 */
using System.Collections;
using System.IO;

internal class RecordCollection : KeyedRecordTable
{
    public RecordCollection(long identifier)
        : base(identifier)
    {
        SetRecordSize(26L);
    }

    public RecordCollection()
    {
        SetRecordSize(26L);
    }

    internal ArrayList GetItems()
    {
        return Items;
    }

    internal ArrayList GetRecords()
    {
        return Records;
    }

    protected override object ReadValue(BinaryReader reader)
    {
        return BinaryHelpers.ReadKey(reader);
    }

    protected override object ReadRecord(BinaryReader reader)
    {
        long start = reader.BaseStream.Position;
        DecodeSection section = new DecodeSection();
        section.Decode(reader);
        reader.BaseStream.Position = start + GetRecordSize();
        return section;
    }

    protected override void WriteValue(BinaryWriter writer, object value)
    {
        BinaryHelpers.WriteKey(writer, (long)value);
    }

    protected override void WriteRecord(BinaryWriter writer, object value)
    {
        long start = writer.BaseStream.Position;
        DecodeSection section = (DecodeSection)value;
        section.Encode(writer);
        long written = writer.BaseStream.Position - start;
        if (written < 22L)
        {
            // If the section already wrote 22 bytes or more, no padding is added.
            writer.Write(new byte[22L - written]);
        }
    }

    /// <summary>
    /// Linear first-match search; returns null when the key is absent or the record at that
    /// position is not a DecodeSection.
    /// </summary>
    internal DecodeSection FindRecord(long key)
    {
        int found = -1;
        for (int i = 0; i < Items.Count; i++)
        {
            // Unboxing throws InvalidCastException if an item is not a boxed long.
            if ((long)Items[i] == key)
            {
                found = i;
                break;
            }
        }

        if (found == -1)
        {
            return null;
        }

        return GetRecords()[found] as DecodeSection;
    }
}
