internal partial class SortedRecordList : IOptionContainer
{
    public SortedRecordList()
    {
        acwy = new System.Collections.Generic.List<MsoOptRecord.OptionProperty>();
    }

    [System.CLSCompliant(false)]
    public SortedRecordList(System.Collections.Generic.List<MsoOptRecord.OptionProperty> items)
    {
        if (items == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }

        acwy = items;
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public System.Collections.Generic.List<MsoOptRecord.OptionProperty> Items
    {
        get
        {
            return acwy;
        }
    }

    /// <summary>
    /// If the list is sorted by ascending option id, this keeps it sorted with one entry per id.
    /// The scan stops at the first id that is not lower, replaces that entry if the ids are equal
    /// and inserts before it otherwise. Example: for ids 1, 4, 9, adding 4 replaces the middle
    /// entry and adding 5 gives 1, 4, 5, 9.
    /// </summary>
    [System.CLSCompliant(false)]
    public void AddSorted(MsoOptRecord.OptionProperty option)
    {
        int count = acwy.Count;
        for (int i = 0; i < count; i++)
        {
            if ((int)acwy[i].GetOptionId() < (int)option.GetOptionId())
            {
                continue;
            }

            if (acwy[i].GetOptionId() == option.GetOptionId())
            {
                acwy[i] = option;
            }
            else
            {
                acwy.Insert(i, option);
            }

            return;
        }

        acwy.Add(option);
    }

    /// <summary>
    /// Only the first entry with a matching id is removed; if no entry matches, the list stays as
    /// it was.
    /// </summary>
    public void RemoveByKey(int key)
    {
        int count = acwy.Count;
        for (int i = 0; i < count; i++)
        {
            if ((int)acwy[i].GetOptionId() == key)
            {
                acwy.RemoveAt(i);
                return;
            }
        }
    }
}
