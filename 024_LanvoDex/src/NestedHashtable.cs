/// <summary>
/// Maps an int key to an inner Hashtable keyed by each entry's aetn. AddEntry creates the inner
/// table on first use and keeps only the first entry for each aetn, so duplicates are ignored.
/// GetNestedTable returns null for unknown keys.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class NestedHashtable : System.Collections.Hashtable
{
    #region Methods

    public void AddEntry(int key, PdfEntry2 entry)
    {
        System.Collections.Hashtable table = null;

        if (!this.ContainsKey(key))
        {
            this[key] = new System.Collections.Hashtable();
        }
        table = (System.Collections.Hashtable)this[key];
        if (!table.ContainsKey(entry.aetn))
        {
            table.Add(entry.aetn, entry);
        }
    }

    public System.Collections.Hashtable GetNestedTable(int key)
    {
        if (this.ContainsKey(key))
        {
            return (System.Collections.Hashtable)this[key];
        }
        return null;
    }

    #endregion
}
