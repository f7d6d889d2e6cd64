/*
 * Keeps an ordered list of NamedValue entries found by an exact, case-sensitive label match with a
 * linear scan.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Collections;

internal class NamedItemCollection : CollectionBase
{
    internal NamedItemCollection()
    {
    }

    public int AddOrSet(string label, string value)
    {
        // Updates the first entry whose label matches and returns its position; a new entry is
        // appended only when none matches, so labels added here stay unique.
        for (int index = 0; index < this.Count; ++index)
        {
            if (this[index].GetLabel() == label)
            {
                this[index].SetDisplay(value);
                return index;
            }
        }
        var l = new NamedValue();
        l.SetLabel(label);
        l.SetDisplay(value);
        this.InnerList.Add(l);
        return this.InnerList.Count - 1;
    }

    public NamedValue this[int index]
    {
        get
        {
            return (NamedValue)this.InnerList[index];
        }
    }

    public NamedValue this[string label]
    {
        get
        {
            int index = 0;
            while (index < Count)
            {
                if (this[index].GetLabel() == label)
                    return this[index];
                ++index;
            }
            // An absent label gives null instead of an exception.
            return (NamedValue)null;
        }
    }
}
