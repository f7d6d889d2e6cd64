/// <summary>
/// Groups entries by page number: each page key maps to an inner Hashtable keyed by the entry's
/// abdz value. AddEntry creates the inner table on first use and keeps the first entry for a
/// repeated key. The indexer returns null for an unknown page.
/// </summary>
internal class ActionTable : System.Collections.Hashtable
{
    public void AddEntry(int page, spr522 entry)
    {
        System.Collections.Hashtable entries;
        if (!base.ContainsKey(page))
        {
            base[page] = new System.Collections.Hashtable();
        }
        entries = (System.Collections.Hashtable)base[page];
        if (!entries.ContainsKey(entry.abdz))
        {
            entries.Add(entry.abdz, entry);
        }
    }

    public new System.Collections.Hashtable this[int page]
    {
        get
        {
            if (!base.ContainsKey(page))
            {
                return null;
            }
            return (System.Collections.Hashtable)base[page];
        }
    }
}
