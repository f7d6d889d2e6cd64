/*
 * Holds the external names of one external workbook in list order, with a name-to-entry dictionary
 * for lookups and a sorted set of reserved indexes for duplicate names skipped while loading.
 * Records enter through AddRecord, or through AddExternName, which first builds a fresh record.
 * The Inserted and Removed handlers keep the dictionary in step and renumber later entries after a
 * removal. During load a duplicate named record is not stored, but its slot in the record sequence
 * is reserved so that ConvertReservedIndex can translate indexes. WriteRecords emits the entries'
 * records in list order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Exceptions;

[DefaultMember("Item")]
internal class ExternNameCollection : CollectionExtended<ExternName>, ICloneParent
{
    // Fields

    protected Dictionary<string, ExternName> namedEntries;
    /// <summary>
    /// Keys are positions in the sequence of all records seen, counting both stored entries and
    /// skipped duplicates; the values are always null.
    /// </summary>
    protected SortedList<int, object> reservedIndexes;
    protected XlsExternWorkbook externWorkbook;

    // Constructors

    internal ExternNameCollection(IApplicationContext application, object parent)
        : base(application, parent)
    {
        namedEntries = new Dictionary<string, ExternName>();
        reservedIndexes = new SortedList<int, object>();
        FindParents();
        // The dictionary is only updated by these two handlers, so they are wired once at
        // construction.
        base.Removed += OnRemoved;
        base.Inserted += OnInserted;
    }

    private void FindParents()
    {
        externWorkbook = this.FindParent(typeof(XlsExternWorkbook)) as XlsExternWorkbook;
        if (this.externWorkbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
    }

    public ExternName GetEntryAt(int index)
    {
        if (index < 0 || index >= Count)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        return List[index];
    }

    public ExternName GetEntryByName(string name)
    {
        int index = GetIndexByName(name);
        // An unknown name gives -1 from GetIndexByName, which this turns into a null result.
        if (index < 0 || index >= Count)
        {
            return null;
        }
        return List[index];
    }

    public XlsExternWorkbook ExternWorkbook
    {
        get
        {
            return this.externWorkbook;
        }
    }

    internal int AddRecord(ExternNameRecord record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        XlsWorkbook workbook = this.externWorkbook.Workbook;
        // Records with NeedDataArray skip the duplicate check and are never put in the dictionary,
        // so such records can repeat a name.
        if (!record.NeedDataArray && this.ContainsName(record.Name()))
        {
            // Outside loading, a duplicate name is an error; only while loading is it tolerated
            // and recorded.
            if (!workbook.Loading)
            {
                throw new ApplicationException(RecordTableEnumerator.b("", 12));
            }
            // With 3 stored entries and 1 earlier reservation, the duplicate gets reserved index
            // 4, the next position in the record sequence.
            int reservedIndex = List.Count + this.reservedIndexes.Count;
            this.reservedIndexes.Add(reservedIndex, null);
            workbook.HasDuplicatedNames = true;
            // The caller gets -1 instead of a list position, and the workbook is flagged as having
            // duplicated names.
            return -1;
        }
        // The new entry's index is the current count, which equals its list position, so the
        // returned Count - 1 matches it.
        ExternName value = new ExternName(this.ReservedHandle, this, record, List.Count);
        base.Add(value);
        return base.Count - 1;
    }

    public int AddExternName(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (name.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 17));
        }
        // The name is set on a factory-built record and then goes through AddRecord, so the same
        // duplicate rules apply.
        ExternNameRecord record = (ExternNameRecord)RecordFactory.CreateRecord(TBIFFRecord.ExternName);
        record.SetName(name);
        return this.AddRecord(record);
    }

    public bool ContainsName(string name)
    {
        return this.namedEntries.ContainsKey(name);
    }

    public void WriteRecords(RecordArrayList records)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        for (int i = 0, count = base.Count; i < count; i++)
        {
            this.GetEntryAt(i).WriteRecord(records);
        }
    }

    public int GetIndexByName(string name)
    {
        // A null name makes the dictionary lookup throw ArgumentNullException.
        if (!this.namedEntries.ContainsKey(name))
        {
            return -1;
        }
        ExternName entry = this.namedEntries[name];
        // The stored Index is returned, which OnRemoved keeps equal to the list position.
        return entry.Index;
    }

    public int ConvertReservedIndex(int index)
    {
        // IndexOfKey gives the reserved index's rank among the reserved keys. With reserved {2,
        // 5}, converting 5 finds rank 1 and returns 5 - 1 - 1 = 3. Indexes not in the set come
        // back unchanged.
        int position = this.reservedIndexes.IndexOfKey(index);
        if (position != -1)
        {
            return index - position - 1;
        }
        return index;
    }

    public override object Clone(object parent)
    {
        ExternNameCollection clone = (ExternNameCollection)base.Clone(parent);
        IList<int> keys = this.reservedIndexes.Keys;
        // The clone gets its own sorted list holding the same keys, so later reservations in one
        // collection do not show up in the other.
        clone.reservedIndexes = new SortedList<int, object>();
        for (int i = 0, count = this.reservedIndexes.Count; i < count; i++)
        {
            clone.reservedIndexes.Add(keys[i], null);
        }
        return clone;
    }

    private void OnRemoved(object sender, CollectionChangeEventArgs<ExternName> args)
    {
        // Entries after the removed one have shifted down by one. Removing at 1 from four entries
        // calls SetIndex(1) and SetIndex(2) on the former third and fourth entries, and each call
        // raises NameIndexChanged.
        for (int i = args.Index, count = base.Count; i < count; i++)
        {
            this.GetEntryAt(i).SetIndex(i);
        }
        ExternName entry = args.Value;
        // Only entries without NeedDataArray were registered in the dictionary, so only those are
        // removed.
        if (!entry.Record.NeedDataArray)
        {
            this.namedEntries.Remove(entry.Name);
        }
    }

    private void OnInserted(object sender, CollectionChangeEventArgs<ExternName> args)
    {
        ExternName entry = args.Value;
        if (!entry.Record.NeedDataArray)
        {
            // Dictionary.Add throws on a repeated key; AddRecord's name check keeps duplicate
            // named records from reaching this point.
            this.namedEntries.Add(entry.Name, entry);
        }
    }
}
