/*
 * Keeps option entries in a list ordered by ascending Id, with at most one entry per Id, as long
 * as entries are added only through InsertSorted.
 */
using System;
using System.Collections.Generic;

internal partial class SortedRecordList : IOptionContainer
{
    public SortedRecordList()
    {
        aczo = new List<OptionTable.OptionEntry>();
    }

    /// <summary>
    /// The list is used as given and not sorted, so InsertSorted relies on it already being in
    /// ascending Id order.
    /// </summary>
    [CLSCompliant(false)]
    public SortedRecordList(List<OptionTable.OptionEntry> list)
    {
        int num = 15;
        if (list == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("焫冭帯㠱愳峵昷帹帻", num));
        }
        this.aczo = list;
    }

    public List<OptionTable.OptionEntry> Records
    {
        get
        {
            return aczo;
        }
    }

    [CLSCompliant(false)]
    public void InsertSorted(OptionTable.OptionEntry Rec)
    {
        int index = 0;
        int count = aczo.Count;
        // A linear scan stops at the first entry whose Id is not below Rec.Id; with Ids 1, 3, 5, a
        // new Id 4 stops at index 2 and is inserted before 5, while a new Id 3 stops at index 1
        // and replaces it.
        while (index < count && (int)aczo[index].Id < (int)Rec.Id)
        {
            index++;
        }
        if (index >= count)
        {
            aczo.Add(Rec);
            return;
        }
        OptionTable.OptionEntry existing = aczo[index];
        if (existing.Id != Rec.Id)
        {
            aczo.Insert(index, Rec);
            return;
        }
        aczo[index] = Rec;
    }

    /// <summary>
    /// Removes only the first entry with a matching Id, and leaves the list unchanged if none
    /// matches.
    /// </summary>
    public void RemoveByKey(int iType)
    {
        int count = aczo.Count;
        for (int index = 0; index < count; index++)
        {
            OptionTable.OptionEntry entry = aczo[index];
            if ((int)entry.Id == iType)
            {
                aczo.RemoveAt(index);
                return;
            }
        }
    }
}
