/*
 * ObjectCollection is a thin ArrayList wrapper that also remembers the WorkbookWriter it belongs
 * to. WorkbookWriter holds one DataArchive and a list of sheets. Load rebuilds both from a stream
 * by dispatching on each substream's opening record. Save first recomputes field offsets from the
 * current sizes, then writes the archive followed by the sheets. Reset and Load both discard the
 * current contents before anything new is added.
 */
using System;
using System.Collections;
using System.IO;
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;

internal class ObjectCollection : IEnumerable
{
    /// <summary>
    /// Stored only to be handed back by GetOwner; no collection operation here uses it.
    /// </summary>
    private WorkbookWriter owner;
    private ArrayList items = new ArrayList();

    public ObjectCollection(WorkbookWriter owner) => this.owner = owner;

    public IEnumerator GetEnumerator() => items.GetEnumerator();

    public int Add(object item) => items.Add(item);

    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    /// <summary>
    /// GetFirst and GetLast throw ArgumentOutOfRangeException on an empty list, through the
    /// ArrayList indexer.
    /// </summary>
    public object GetFirst() => this[0];

    public int IndexOf(object item) => items.IndexOf(item);

    public void Insert(int index, object item)
    {
        items.Insert(index, item);
    }

    public object GetLast() => this[items.Count - 1];

    /// <summary>
    /// Returns the item's index before removal, or -1 when it is absent, in which case Remove
    /// leaves the list unchanged.
    /// </summary>
    public int RemoveReturningIndex(object item)
    {
        int index = IndexOf(item);
        items.Remove(item);
        return index;
    }

    public void Clear()
    {
        items.Clear();
    }

    /// <summary>
    /// Sorting without a comparer needs each item to implement IComparable; ArrayList.Sort throws
    /// InvalidOperationException otherwise.
    /// </summary>
    public void Sort()
    {
        items.Sort();
    }

    public void SortWith(IComparer comparer)
    {
        items.Sort(comparer);
    }

    public int GetCount()
    {
        return items.Count;
    }

    public object this[int index]
    {
        get => items[index];
        set => items[index] = value;
    }

    public WorkbookWriter GetOwner() => owner;
}


internal class WorkbookWriter
{
    private DocumentSession session;
    private DataArchive archive;
    private ObservableItemList sheets;

    public WorkbookWriter(DocumentSession session)
    {
        this.session = session;
        archive = new DataArchive(this);
        sheets = new ObservableItemList(this);
    }

    /// <summary>
    /// Gives each field a running offset that starts at the primary store's TotalCount and grows by
    /// each matching sheet's TotalCount. With a TotalCount of 100 and sheets of 40 and 25, the two
    /// fields get 100 and 140. Field i pairs with sheet i, so the two counts must be equal or it
    /// throws.
    /// </summary>
    private void UpdateOffsets()
    {
        GetPrimaryStore().GetForms().Prepare();
        int offset = GetPrimaryStore().TotalCount;
        if (GetPrimaryStore().GetFields().GetCount() != GetSecondaryStore().GetCount())
        {
            throw new Exception(ResManager.GetResourceManager().GetString(FormatsExport.Decode("\u0002", 3)));
        }
        for (int index = 0; index < GetPrimaryStore().GetFields().GetCount(); ++index)
        {
            GetPrimaryStore().GetFields().GetFieldAt(index).SetOffset(offset);
            offset += GetSecondaryStore().GetItemAt(index).TotalCount;
        }
    }

    /// <summary>
    /// Reading starts at offset 0 and stops on a short header read or on a header code of 0 or 10.
    /// Every record read at this level must have code 2057, and its substream type picks the
    /// handler: 5 loads the archive, 16 adds a new sheet, 32 is accepted without loading, and any
    /// other type throws.
    /// </summary>
    public void Load(TransferStream stream)
    {
        int messageId = 0;
        RecordHeader header = new RecordHeader();
        byte[] buffer = new byte[RecordHeader.GetSize()];
        BiffRecord record = null;
        SpreadsheetWriter sheet = null;
        // Existing sheets and archive components are dropped first, so a second Load does not mix
        // old and new contents.
        sheets.Clear();
        archive.DisposeComponents();
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.ReadChunk(buffer, buffer.Length) == buffer.Length)
        {
            RecordHeader.FromBytes(buffer, ref header);
            if (header.Code == 10 || header.Code == 0)
            {
                break;
            }
            record = CellBinaryUtils.ReadRecord(archive, stream, header);
            if (header.Code != 2057)
            {
                throw new Exception(ResManager.GetResourceManager().GetString(FormatsExport.Decode("\u0002", messageId)));
            }
            ushort substreamType = (record as BofRecord).GetSubstreamType();
            if (substreamType == 5)
            {
                archive.Load(stream, record as BofRecord);
            }
            else if (substreamType == 16)
            {
                sheet = new SpreadsheetWriter(this);
                sheet.Load(stream, record as BofRecord);
                sheets.AppendItem(sheet);
            }
            else if (substreamType != 32)
            {
                throw new Exception(ResManager.GetResourceManager().GetString(FormatsExport.Decode("\u0002", messageId)));
            }
        }
        // Runs only when the loop ends without throwing, after every substream has been read.
        archive.GetLinks().Resolve();
    }

    public void Save(TransferStream stream)
    {
        // Offsets are recomputed before anything is written, so the fields the archive saves match
        // the current sheet sizes.
        UpdateOffsets();
        archive.Save(stream);
        sheets.ApplyToItems(stream);
    }

    public void Reset()
    {
        archive.DisposeComponents();
        sheets.Clear();
    }

    public DocumentSession GetStream() => session;

    public DataArchive GetPrimaryStore() => archive;

    public ObservableItemList GetSecondaryStore() => sheets;
}
