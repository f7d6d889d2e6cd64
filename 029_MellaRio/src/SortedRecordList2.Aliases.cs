// The sorted row list of a linked book's cached sheet, under the names of its other renderings: SortedEntryList
// (its SortedEntryList.cs copy held CellEntry2 rows, a comment class) is SortedRecordList2; its rows, Packet, are
// PackedRecord (same packed row buffer), whose entries are DynamicValue (column, value).
global using SortedEntryList = global::SortedRecordList2;
global using Packet = global::PackedRecord;
global using CellStyleItem = global::DynamicValue;

internal partial class SortedRecordList2
{
    internal ValueMap Cache => GetStore();

    internal PackedRecord GetOrAddEntry(int row) => GetOrAddRecord(row);

    internal bool HasEntries() => HasRecords;
}

internal partial class PackedRecord
{
    internal int GetPayloadLength() => GetId();

    internal bool HasPayload() => IsExtended();

    internal System.Collections.ArrayList ReadAllEntries() => ReadEntries();

    internal object ReadObjectAt(int column) => LookupValue(column);

    internal void WriteField(int column, object value) => WriteEntry(column, value);

    internal void SetValue(int column, object value) => WriteEntry(column, value);

    // The count field holds the last column (CRN colLast); the first entry's column is CRN colFirst.
    internal int GetSlotCount() => GetCount();

    internal int ReadInt16Field() => ReadNumber();
}
