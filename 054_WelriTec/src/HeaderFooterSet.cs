/*
 * Loads, merges and saves a table made of four sections whose places are kept in
 * FileInfoBlock.ListTable. The sections are a list of integer entries, a cell store, a row store,
 * and a strings section holding records, a string table and one CellEntry per entry. The reading
 * constructor fills these from the stream in section order, and Save writes them back, recording
 * each section's new offset and byte size. Merge appends another set's cells, rows and entries,
 * remapping their indices and reusing existing records and strings. ApplyOffset moves all
 * positions and then recomputes the per-cell and per-row counts.
 */
using System;
using System.IO;
using System.Collections;

internal class HeaderFooterSet
{
    /// <summary>
    /// These hold the same values as the literals that WriteEntries and WriteStringTable write into
    /// the header fields the readers skip.
    /// </summary>
    private const int EntryType = 6;
    private const int StringTableHeader = 12;
    private const int StringTableFlags = 256;
    internal static bool IsLoaded;
    private readonly IntList entries = new IntList();
    private readonly CellStore cells = new CellStore();
    private readonly RowStore rows = new RowStore();
    private readonly Hashtable records = new Hashtable();
    private readonly ArrayList strings = new ArrayList();
    private readonly ArrayList cellEntries = new ArrayList();
    private readonly Hashtable reserved = new Hashtable();
    private readonly Hashtable recordsByKey = new Hashtable();
    private readonly Hashtable stringIndices = new Hashtable();
    internal HeaderFooterSet()
    {
    }
    internal HeaderFooterSet(FileInfoBlock info, BinaryReader reader)
    {
        // An empty entries section ends the load early, so cells, rows and strings stay empty even
        // if their sections hold data; Save writes a zero size here whenever there are no entries.
        if (info.ListTable.EntriesSection.Size == 0)
        {
            return;
        }
        // Entries must be read before the strings section, because ReadCellEntries reads one
        // CellEntry per loaded entry.
        ReadEntries(reader, info.ListTable.EntriesSection);
        cells.Read(reader, info.ListTable.CellsSection);
        rows.Read(reader, info.ListTable.RowsSection);
        ReadStrings(reader, info.ListTable.StringsSection);
    }
    private void ReadEntries(BinaryReader reader, SettingsLocator locator)
    {
        int length = 0;
        if (locator.Size == 0)
        {
            return;
        }
        // The layout is a 6-byte header (marker, 16-bit count, reserved field), then 14 bytes per
        // entry, of which only the 32-bit value at byte 2 is kept; for example, 3 entries span 6 +
        // 42 = 48 bytes.
        reader.BaseStream.Position = locator.Offset;
        reader.ReadUInt16();
        length = reader.ReadInt16();
        reader.ReadInt16();
        int num = 0;
        while (num < length)
        {
            reader.ReadInt16();
            int val = reader.ReadInt32();
            entries.Add(val);
            reader.ReadInt32();
            reader.ReadInt32();
            num++;
        }
    }
    private void ReadStrings(BinaryReader reader, SettingsLocator locator)
    {
        if (locator.Size == 0)
        {
            return;
        }
        reader.BaseStream.Position = locator.Offset;
        ReadRecords(reader);
        ReadStringTable(reader);
        ReadCellEntries(reader);
    }
    private void ReadRecords(BinaryReader reader)
    {
        // A 32-bit record count comes first, then the records; a repeated Id replaces the earlier
        // record in the table.
        int num = reader.ReadInt32();
        int num2 = 0;
        while (num2 < num)
        {
            StringRecord record = new StringRecord(reader);
            records[record.Id] = record;
            num2++;
        }
    }
    private void ReadStringTable(BinaryReader reader)
    {
        // Skips the 8-byte header that WriteStringTable writes as 12, 256 and 0.
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadInt32();
        int num = reader.ReadInt32();
        int num2 = 0;
        while (num2 < num)
        {
            strings.Add(StringIO.ReadString(reader));
            num2++;
        }
    }
    private void ReadCellEntries(BinaryReader reader)
    {
        // The number of cell entries is not stored in the stream; it is taken from the entries
        // list, so the two lists stay index-aligned.
        int num = entries.Count();
        int num2 = 0;
        while (num2 < num)
        {
            cellEntries.Add(new CellEntry(reader));
            num2++;
        }
    }
    internal void Save(FileInfoBlock info, BinaryWriter writer)
    {
        // Sections are written back to back; each locator gets its start position and the byte
        // count its writer returns, which is 0 for an empty section.
        info.ListTable.EntriesSection.Offset = (int)writer.BaseStream.Position;
        info.ListTable.EntriesSection.Size = WriteEntries(writer);
        info.ListTable.CellsSection.Offset = (int)writer.BaseStream.Position;
        info.ListTable.CellsSection.Size = cells.Write(writer);
        info.ListTable.RowsSection.Offset = (int)writer.BaseStream.Position;
        info.ListTable.RowsSection.Size = rows.Write(writer);
        info.ListTable.StringsSection.Offset = (int)writer.BaseStream.Position;
        info.ListTable.StringsSection.Size = WriteStrings(writer);
    }
    private int WriteEntries(BinaryWriter writer)
    {
        if (entries.Count() == 0)
        {
            return 0;
        }
        int position = (int)writer.BaseStream.Position;
        writer.Write((ushort)65535);
        // The count goes into a 16-bit signed field, matching the Int16 that ReadEntries reads.
        writer.Write((short)entries.Count());
        writer.Write((short)0);
        for (int i = 0; i < entries.Count(); i++)
        {
            writer.Write((short)6);
            writer.Write(entries.Get(i));
            writer.Write(0);
            writer.Write(0);
        }
        return (int)writer.BaseStream.Position - position;
    }
    private int WriteStrings(BinaryWriter writer)
    {
        // With no records nothing is written here, so the string table and cell entries are left
        // out as well, and the returned size of 0 marks the section as empty.
        if (records.Count == 0)
        {
            return 0;
        }
        int position = (int)writer.BaseStream.Position;
        WriteRecords(writer);
        WriteStringTable(writer);
        WriteCellEntries(writer);
        return (int)writer.BaseStream.Position - position;
    }
    private void WriteRecords(BinaryWriter writer)
    {
        writer.Write(records.Count);
        foreach (StringRecord value in records.Values)
        {
            value.Write(writer);
        }
    }
    private void WriteStringTable(BinaryWriter writer)
    {
        writer.Write((ushort)12);
        writer.Write((ushort)256);
        writer.Write(0);
        writer.Write(strings.Count);
        foreach (string item in strings)
        {
            StringIO.WriteString(writer, item);
        }
    }
    private void WriteCellEntries(BinaryWriter writer)
    {
        foreach (CellEntry item in cellEntries)
        {
            item.Write(writer);
        }
    }
    internal void Merge(HeaderFooterSet other, int offset)
    {
        // num is this set's entry count before the merge; each incoming entry value, cell
        // EntryIndex and row Key is shifted by it, and each cell and row position is shifted by
        // offset. Example: with 3 existing entries and offset 100, an incoming cell at position 10
        // with EntryIndex 0 is stored at 110 with EntryIndex 3.
        int num = entries.Count();
        int num2 = 0;
        // Assumes that other's cells, entries and cell entries share indices, with one of each per
        // index.
        while (num2 < other.Cells().Count())
        {
            entries.Add(num + other.GetEntryValue(num2));
            CellRecord cell = (CellRecord)other.Cells().GetValue(num2);
            cell.EntryIndex += num;
            int position = other.Cells().GetPosition(num2);
            cells.Add(offset + position, cell);
            CellEntry entry = other.GetEntry(num2);
            StringRecord record = other.GetRecord(entry.RecordId);
            // Records are matched by key plus label, so an identical record from other reuses this
            // set's id instead of adding a second one.
            StringRecord merged = GetOrAddRecord(record.Key, record.Label);
            entry.RecordId = merged.Id;
            cellEntries.Add(entry);
            // Each name and value string is looked up in this set's table, so equal texts share
            // one index; ValueIndices is walked using the length of NameIndices.
            for (int i = 0; i < entry.NameIndices.Length; i++)
            {
                string text = other.GetString(entry.NameIndices[i]);
                entry.NameIndices[i] = GetOrAddString(text);
                string text2 = other.GetString(entry.ValueIndices[i]);
                entry.ValueIndices[i] = GetOrAddString(text2);
            }
            num2++;
        }
        int num3 = 0;
        while (num3 < other.Rows().Count())
        {
            OffsetPair pair = (OffsetPair)other.Rows().GetValue(num3);
            pair.Key += num;
            int position2 = other.Rows().GetPosition(num3);
            rows.Add(offset + position2, pair);
            num3++;
        }
    }
    private StringRecord GetOrAddRecord(string key, string label)
    {
        // New ids are 1-based and follow the record count: with 2 records, the next id is 3.
        string text = key + label;
        StringRecord record = (StringRecord)(recordsByKey[text]);
        if (record == null)
        {
            int num = records.Count + 1;
            record = new StringRecord(num, key, label);
            records.Add((object)record.Id, (object)record);
            recordsByKey.Add(text, (object)record);
        }
        return record;
    }
    private int GetOrAddString(string text)
    {
        object obj = stringIndices[text];
        if (obj == null)
        {
            // ArrayList.Add returns the new index, which is cached so that later calls with the
            // same text return it.
            int num = strings.Add((object)text);
            stringIndices.Add((object)text, (object)num);
            return num;
        }
        return (int)obj;
    }
    internal void ApplyOffset(int offset)
    {
        // With no entries, there are no cells or rows to adjust.
        if (entries.Count() == 0)
        {
            return;
        }
        cells.Shift(offset);
        rows.Shift(offset);
        // The counts are recomputed after shifting, since both depend on the new positions.
        UpdateCellCounts();
        UpdateRowCounts();
    }
    private void UpdateCellCounts()
    {
        // For each cell position p, this walks the ranges formed by pairing the i-th cell position
        // with the i-th row position and counts those that are open or contain p. The walk stops
        // after the first range ending past p, and that range is still counted. In the worst case
        // the pass takes O(n²) steps.
        int num = cells.Count();
        int num2 = 0;
        while (num2 < num)
        {
            int num3 = cells.GetPosition(num2);
            CellRecord cell = (CellRecord)cells.GetValue(num2);
            cell.PrecedingCount = 0;
            int num4 = 0;
            while (num4 < num)
            {
                // The inner index is also used to read rows, so this assumes there are at least as
                // many rows as cells.
                SectorPosition position = new SectorPosition(cells.GetPosition(num4), rows.GetPosition(num4));
                if (position.IsOpen() || position.Contains(num3))
                {
                    cell.PrecedingCount++;
                }
                if (position.End() > num3)
                {
                    break;
                }
                num4++;
            }
            num2++;
        }
    }
    private void UpdateRowCounts()
    {
        // Uses the same walk for each row position, but counts only ranges that are not open and
        // contain it, and stores the total in Delta.
        int num = rows.Count();
        int num2 = 0;
        while (num2 < num)
        {
            int num3 = rows.GetPosition(num2);
            OffsetPair pair = (OffsetPair)rows.GetValue(num2);
            pair.Delta = 0;
            int num4 = 0;
            while (num4 < num)
            {
                SectorPosition position = new SectorPosition(cells.GetPosition(num4), rows.GetPosition(num4));
                if (!position.IsOpen() && position.Contains(num3))
                {
                    pair.Delta++;
                }
                if (position.End() > num3)
                {
                    break;
                }
                num4++;
            }
            num2++;
        }
    }
    private int GetEntryValue(int index)
    {
        return entries.Get(index);
    }
    internal CellEntry GetEntry(int index)
    {
        return (CellEntry)cellEntries[index];
    }
    internal StringRecord GetRecord(int id)
    {
        return (StringRecord)records[id];
    }
    internal string GetString(int index)
    {
        // An out-of-range index gives an empty string instead of an exception.
        if (index >= 0 && index < strings.Count)
        {
            return (string)strings[index];
        }
        return string.Empty;
    }
    internal CellStore Cells()
    {
        return cells;
    }
    internal RowStore Rows()
    {
        return rows;
    }
}
