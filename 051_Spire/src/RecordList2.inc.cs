/*
 * Typed wrapper that exposes IndexedBiffRecord operations over a record collection: IndexOf
 * forwards to AddRecord, Insert to SetRecord, and the item accessors read with GetRecord and write
 * with ReplaceRecord.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

[DefaultMember("Item")]
internal class RecordList2 : RecordCollection2
{
    public RecordList2(WorkbookWriter writer) : base(writer)
    {
    }

    public int IndexOf(IndexedBiffRecord record)
    {
        return base.AddRecord(record);
    }

    public void Insert(int index, IndexedBiffRecord record)
    {
        base.SetRecord(index, record);
    }

    [SpecialName]
    public IndexedBiffRecord GetItemAt(int index)
    {
        // Yields null if the record at index is not an IndexedBiffRecord.
        return base.GetRecord(index) as IndexedBiffRecord;
    }

    [SpecialName]
    public void SetItemAt(int index, IndexedBiffRecord record)
    {
        base.ReplaceRecord(index, record);
    }
}
