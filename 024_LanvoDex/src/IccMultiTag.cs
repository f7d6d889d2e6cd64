/*
 * Reads a multi-part ICC tag from a seekable reader and writes it back with a freshly computed
 * layout. The constructor seeks to the record's base offset to read an entry table, then to its
 * data offset to read an offset table. For each offset entry it loads a record, that record's data
 * bytes as a sub-record, and an optional nested table. Write must clear the stored offsets and
 * sizes, recompute them, and only then emit the content, because the offset table is rebuilt from
 * the recomputed record entries.
 */
using System;
using System.IO;
using LanvoDex.ColorSpace;

internal partial class IccMultiTag : IccTagBase
{
    public IccMultiTag(IccWriter reader, IccProfile profile, TagOffsetTable tagTable, TagRecord record, TagOffsetTable nameTable, TagOffsetTable offsetTable, TagOffsetTable countTable, ProfileHeader header) :
        base(profile, tagTable, record, nameTable, offsetTable, countTable, header)
    {
        // A base or data offset of zero makes the constructor throw before any seek is made.
        if (record.GetBaseOffset() == 0)
            throw new InvalidOperationException(PdfICCColor.b("", 14));
        if (record.GetDataOffset() == 0)
            throw new InvalidOperationException(PdfICCColor.b("", 14));
        reader.Seek(record.GetBaseOffset());
        // The number of entries comes from countTable, not from the stream.
        entryTable = TagTableBuilder.Read(reader, countTable.GetCount());
        reader.Seek(record.GetDataOffset());
        TagOffsetTable array = reader.ReadTable();
        // These three arrays run in parallel: index i in each belongs to the same offset-table
        // entry.
        records = new TagRecord[array.GetCount()];
        subRecords = new TagRecord[array.GetCount()];
        subTables = new TagOffsetTable[array.GetCount()];
        for (int index = 0; index < array.GetCount(); ++index)
        {
            TagRecord tagRecord = TagFactory.Create(array.GetItem(index));
            records[index] = tagRecord;
            if (tagRecord.GetOffset() == 0)
                throw new InvalidOperationException(PdfICCColor.b("", 14));
            reader.Seek(tagRecord.GetOffset());
            // The sub-record is built from exactly the record's data length, read at the record's
            // offset.
            subRecords[index] = TagFactory.Create(reader.ReadBytes(tagRecord.GetDataLength()));
            if (subRecords[index].GetTableOffset() != 0)
            {
                // The nested table offset is relative to the start of the record's data, not to
                // the stream start.
                reader.Seek(tagRecord.GetOffset() + subRecords[index].GetTableOffset());
                subTables[index] = reader.ReadTable();
            }
            else
            {
                // A null slot marks a sub-record without a nested table, and ResetOffsets,
                // CalculateOffsets and WriteContent all test for it.
                subTables[index] = null;
            }
        }
    }

    public override void Write(BitStreamWriter writer)
    {
        ResetOffsets();
        CalculateOffsets();
        WriteContent(writer);
    }

    private void ResetOffsets()
    {
        Record.ClearSize();
        Record.ClearHeaderOffset();
        // The table offset is cleared only when there is no profile.
        if (Profile == null)
            Record.ClearTableOffset();
        for (int index = 0; index < records.Length; ++index)
        {
            records[index].ClearTableOffset();
            records[index].ClearSize();
            // Only sub-records without a nested table have their offset cleared.
            if (subTables[index] == null)
                subRecords[index].ClearOffset();
        }
    }

    private void CalculateOffsets()
    {
        int recordSize = Record.GetSize();
        int headerTableSize = TagOffsetTable.CalculateSize(1, recordSize);
        // The layout starts after the header, the tag table, a one-entry signature table, the name
        // table and the offset table. For example, sizes 20, 8, 12, 4 and 4 give an offset of 48,
        // and a 100-byte profile moves the table start to 148.
        int offset = Header.GetSize() + TagTable.GetSize() + headerTableSize + NameTable.GetSize() + OffsetTable.GetSize();
        int profileSize = 0;
        if (Profile != null)
        {
            Record.SetHeaderOffset(offset);
            profileSize = Profile.GetSize();
        }
        Record.SetTableStart(offset + profileSize);
        Record.SetDataOffset(Record.GetBaseOffset() + entryTable.GetSize());
        Record.SetDataLength(Record.GetTableStart() + DataTable.GetSize());
        int totalSize = 0;
        for (int index = 0; index < records.Length; ++index)
            totalSize += records[index].GetSize();
        // The offset table's size depends on the record count and their summed sizes, and
        // sub-record data begins right after it.
        int tableSize = TagOffsetTable.CalculateSize(records.Length, totalSize);
        int position = Record.GetDataOffset() + tableSize;
        for (int index = 0; index < records.Length; ++index)
        {
            records[index].SetOffset(position);
            int length = subRecords[index].GetSize();
            records[index].SetLength(length);
            int tableLength = 0;
            if (subTables[index] != null)
            {
                // A nested table is placed directly after its sub-record's bytes, so its relative
                // offset equals the sub-record length, which matches how the constructor reads it
                // back.
                subRecords[index].SetTableOffset(length);
                tableLength = subTables[index].GetSize();
            }
            // A record at position P with length 30 and a 10-byte nested table puts the next
            // record at P + 40.
            position += length + tableLength;
        }
    }

    private void WriteContent(BitStreamWriter writer)
    {
        IccStreamWriter stream = new IccStreamWriter(writer);
        Header.Write(stream);
        TagTable.Write(stream);
        // The signature is written where CalculateOffsets reserved headerTableSize.
        WriteSignature(stream);
        NameTable.Write(stream);
        OffsetTable.Write(stream);
        if (Profile != null)
            Profile.Write(stream);
        entryTable.Write(stream);
        DataTable.Write(stream);
        // This write depends on the offsets and lengths that CalculateOffsets stored in the
        // records.
        WriteOffsetTable(stream);
        for (int index = 0; index < subRecords.Length; ++index)
        {
            subRecords[index].Write(writer);
            if (subTables[index] != null)
                subTables[index].Write(stream);
        }
    }

    private void WriteOffsetTable(IccStreamWriter stream)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        // A new offset table is built from the records' current entries instead of reusing the
        // table read in the constructor.
        for (int index = 0; index < records.Length; ++index)
            list.Add(records[index].GetEntry());
        new TagOffsetTable(list).Write(stream);
    }
}
