using System;
using System.Collections;

/// <summary>
/// A collection of cell ranges.
/// </summary>
internal partial class ReferenceCollection : CollectionBase
{
    /// <summary>
    /// The document associated to this collection.
    /// </summary>
    internal WorkbookContext Document;

    /// <summary>
    /// The id of the last range created in the collection.
    /// </summary>
    internal int IdCounter;

    /// <summary>
    /// The order given to the next range appended.
    /// </summary>
    internal int OrderCounter;

    /// <summary>
    /// Constructor
    /// </summary>
    internal ReferenceCollection(WorkbookContext crw)
    {
        this.Document = crw;
        this.IdCounter = 0;
        this.OrderCounter = 0;
    }

    /// <summary>
    /// Finds or assigns a range to the collection.
    /// </summary>
    /// <param name="gcu" >the range name</param>
    /// <param name="create">whether to look for an existing range first</param>
    /// <returns>the index of the range</returns>
    internal int GetOrAddIndex(string gcu, Worksheet2 crg, bool create)
    {
        int index;
        PivotCache2 rge;

        if (create)
        {
            index = FindIndex(SourceKind.Worksheet, new string[] { gcu });
            if (index != -1)
                return index;
        }

        IdCounter += 1;
        rge = new PivotCache2(this, SourceKind.Worksheet, new string[] { gcu }, null, false, IdCounter, crg);
        return AppendEntry(rge);
    }

    internal int AppendEntry(PivotCache2 rge)
    {
        rge.CurrentOffset = this.OrderCounter++;

        InnerList.Add(rge);

        return Count - 1;
    }

    /// <summary>
    /// Finds a range or creates a new one if necessary.
    /// </summary>
    /// <param name="type">The type of the range</param>
    /// <param name="refer">The reference for this range</param>
    /// <param name="unic">Specify if the range is unic</param>
    /// <param name="cfr">the related record if appl</param>
    /// <returns>the index of the range</returns>
    internal int InternEntry(SourceKind type, string[] refer, bool unic, RecordBuffer cfr)
    {
        int index = this.FindIndex(SourceKind.Worksheet, refer);

        if (index != -1)
            return index;

        IdCounter += 1;
        PivotCache2 rge = new PivotCache2(this, type, refer, cfr, unic, IdCounter, null);
        return AppendEntry(rge);
    }

    /// <summary>
    /// Item accessor.
    /// </summary>
    public PivotCache2 this[int index]
    {
        get
        {
            return (PivotCache2)InnerList[index];
        }
    }

    /// <summary>
    /// Compares a cell range to the ones in this collection
    /// </summary>
    /// <param name="type">The range type</param>
    /// <param name="refers">The string reference of the range</param>
    /// <returns>The index of the found range or -1 if not found</returns>
    public int FindIndex(SourceKind type, string[] refers)
    {
        int index = -1;
        bool found;

        foreach (PivotCache2 rge in this)
        {
            index++;
            found = true;

            if (rge.Areas == null || refers == null)
                return -1;

            if (rge.SourceKind == type ||
                refers.Length == rge.Areas.Length)
            {
                for (int i = 0; i < refers.Length; i++)
                {
                    if (!refers[i].Equals(rge.Areas[i].FormatRange()))
                    {
                        found = false;
                        break;
                    }
                }
            }

            if (found)
                return index;
        }

        return -1;
    }

    /// <summary>
    /// Takes a cell range into this collection.
    /// </summary>
    /// <param name="rge">The range to take</param>
    /// <param name="vis">The worksheet</param>
    /// <returns>The range held by this collection</returns>
    internal PivotCache2 AcquireEntry(PivotCache2 rge, Worksheet2 vis)
    {
        int i;
        if (ReferenceEquals(rge.Workbook.Document, Document))
        {
            rge.ChangeCount += 1;
            return rge;
        }

        i = this.FindIndex(rge.SourceKind, rge.GetReferences());

        PivotCache2 pdc;
        if (i == -1)
        {
            this.IdCounter += 1;
            pdc = new PivotCache2(this, this.IdCounter, vis);
            pdc.CopyFrom(rge);
            this.AppendEntry(pdc);
            return pdc;
        }
        else
        {
            this[i].ChangeCount += 1;
            return this[i];
        }
    }

    internal void ApplyToAll(int row, int column, Worksheet2 vis)
    {
        for (int i = 0; i < Count; i++)
        {
            PivotCache2 rge = this[i];
            rge.ExtendAreas(row, column, vis);
        }
    }

    internal void ApplyRange(int row, int column, Worksheet2 vis)
    {
        for (int i = 0; i < Count; i++)
        {
            PivotCache2 rge = this[i];
            rge.AdjustAreasForRows(row, column, vis);
        }
    }

    internal void InsertEntry(PivotCache2 range)
    {
        this.InnerList.Add(range);
    }

    internal PivotCache2 FindEntryById(int uidc)
    {
        foreach (PivotCache2 range in this)
        {
            if (range.SourceId == uidc)
                return range;
        }

        return null;
    }

    /// <summary>
    /// Serizialize the collection.
    /// </summary>
    internal void WriteEntries(System.IO.MemoryStream str)
    {
        foreach (PivotCache2 range in this)
        {
            byte[] by = range.Serialize();
            str.Write(by, 0, by.Length);
        }
    }
}
