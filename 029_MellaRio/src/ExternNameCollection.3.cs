internal partial class ExternNameCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<BiffRecordBase3>, MellaRio.Core.ICloneParent
{
    /// <summary>
    /// agtl maps each registered name to its record, and agtm holds the list slots of duplicate
    /// names that were skipped while loading; the Removed and Inserted handlers keep agtl and each
    /// record's stored position in step with the list.
    /// </summary>
    internal ExternNameCollection(ApplicationImplementation application, object parent) : base(application, parent)
    {
        agtl = new System.Collections.Generic.Dictionary<string, BiffRecordBase3>();
        agtm = new System.Collections.Generic.SortedList<int, object>();
        SetParents();
        Removed += OnRemoved;
        Inserted += OnInserted;
    }


    private void SetParents()
    {
        // The owning extern workbook is found through FindParent, and construction fails if there
        // is none, so AddRecord can rely on agtk.Workbook.
        agtk = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsExternWorkbook)) as MellaRio.Core.Spreadsheet.XlsExternWorkbook;

        if (agtk == null)
        {
            throw new System.ArgumentNullException("owner");
        }
    }

    public BiffRecordBase3 this[int index]
    {
        get
        {
            if (index > Count)
                throw new System.ArgumentOutOfRangeException("index", "index");

            if (index < 0)
                throw new System.ArgumentOutOfRangeException("index", "index");

            return (BiffRecordBase3)List[index];
        }
    }

    public BiffRecordBase3 this[string name]
    {
        get
        {
            // Unknown names give -1 from IndexOfName and so return null here rather than throwing.
            int vIndex = IndexOfName(name);

            if (vIndex < 0 || vIndex > Count)
            {
                return null;
            }

            return (BiffRecordBase3)List[vIndex];
        }
    }

    public MellaRio.Core.Spreadsheet.XlsExternWorkbook ParentWorkbook()
    {
        return agtk;
    }

    internal int AddRecord(ExternNameRecord record)
    {
        if (record == null)
        {
            throw new System.ArgumentNullException("table");
        }

        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = agtk.Workbook;

        // Duplicate names are checked only for records without a data array. While loading, a
        // duplicate is not stored: its slot is put in agtm so ToExternIndex can shift later
        // indexes, the workbook is flagged, and -1 is returned. Outside loading, a duplicate
        // throws.
        if (!record.NeedDataArray && ContainsName(record.Name()))
        {
            if (workbook.Loading)
            {
                // Placeholder slots count toward the numbering: with 3 stored records and 1
                // earlier placeholder, this duplicate takes slot 4.
                int newIndex = List.Count + agtm.Count;
                agtm.Add(newIndex, null);
                workbook.HasDuplicatedNames = true;
                return -1;
            }
            else
            {
                throw new System.ApplicationException("Table with arrays can be added only while loading!");
            }
        }

        // The new record is given its list position (List.Count) as its index, and adding it
        // raises Inserted, which registers its name in agtl.
        BiffRecordBase3 externTable = new BiffRecordBase3(ReservedHandle, this, record, List.Count);
        base.Add(externTable);

        return Count - 1;
    }

    public int CreateNameIndex(string name)
    {
        if (name == null)
            throw new System.ArgumentNullException("name");

        if (name.Length == 0)
            throw new System.ArgumentException("name");

        // The result can be -1 when a workbook is loading and the name already exists.
        ExternNameRecord externName = (ExternNameRecord)RecordFactory.aqur(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ExternName);

        externName.Name(name);
        int index = AddRecord(externName);

        return index;
    }

    public bool ContainsName(string name)
    {
        return agtl.ContainsKey(name);
    }

    public void LoadRecords(MellaRio.Core.Parser.Biff_Records.RecordArrayList records)
    {
        if (records == null)
        {
            throw new System.ArgumentNullException("records");
        }

        int counter = 0;
        // The count is read once before the loop, so every record present at the start gets
        // ema(records).
        int count = Count;

        while (counter < count)
        {
            this[counter].ema(records);
            ++counter;
        }
    }

    public int IndexOfName(string name)
    {
        if (!agtl.ContainsKey(name))
        {
            return -1;
        }

        BiffRecordBase3 externTable = agtl[name];

        // The position comes from the record itself and not from agtl, and OnRemoved renumbers it
        // after every removal.
        return externTable.emb();
    }

    /// <summary>
    /// Converts the table index to extern workbook index.
    /// </summary>
    /// <param name="extSheetIndex">Extern workbook index.</param>
    /// <returns>Proper table's index.</returns>
    public int ToExternIndex(int extSheetIndex)
    {
        // Only a slot that was stored as a placeholder is shifted, by its rank in the sorted keys
        // plus one: with placeholders {4, 7}, input 7 has rank 1 and maps to 7 - 1 - 1 = 5, while
        // input 5 is returned as it is.
        int vNamesInd = agtm.IndexOfKey(extSheetIndex);

        if (vNamesInd != -1)
        {
            return extSheetIndex - vNamesInd - 1;
        }

        return extSheetIndex;
    }

    public override object Clone(object parent)
    {
        ExternNameCollection result = (ExternNameCollection)base.Clone(parent);

        System.Collections.Generic.IList<int> vKeys = agtm.Keys;

        for (int i = 0, l = agtm.Count; i < l; i++)
        {
            int vKey = vKeys[i];
            agtm.Add(vKey, null);
        }

        return result;
    }

    /// <summary>
    /// Adds the record without the duplicate-name check that AddRecord does, and returns its new
    /// position.
    /// </summary>
    private int AppendTable(BiffRecordBase3 table)
    {
        base.Add(table);

        return Count - 1;
    }

    private void OnRemoved(object sender, MellaRio.Core.Spreadsheet.Collections.CollectionChangeEventArgs<BiffRecordBase3> args)
    {
        int index = args.Index;
        int iCount = Count;

        // Each record from the removed position to the end gets its new position, so a later
        // IndexOfName returns the right slot.
        while (index < iCount)
        {
            this[index].ema(index);
            ++index;
        }

        BiffRecordBase3 table = args.Value;

        // The name is removed only under the same no-data-array condition that OnInserted used to
        // add it.
        if (!table.eme().NeedDataArray)
        {
            agtl.Remove(table.emc());
        }
    }

    private void OnInserted(object sender, MellaRio.Core.Spreadsheet.Collections.CollectionChangeEventArgs<BiffRecordBase3> args)
    {
        BiffRecordBase3 externTable = args.Value;

        if (!externTable.eme().NeedDataArray)
        {
            // Dictionary.Add throws on a repeated key, and the ContainsName check in AddRecord
            // keeps duplicates from reaching this point.
            agtl.Add(externTable.emc(), externTable);
        }
    }
}
