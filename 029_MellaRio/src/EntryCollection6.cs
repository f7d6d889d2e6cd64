internal class EntryCollection6
{
    private WorkbookContext owner;

    private System.Collections.ArrayList entries;

    private int fileLinkIndex;

    internal WorkbookContext Owner
    {
        get { return owner; }
    }

    internal EntryCollection6(WorkbookContext owner)
    {
        this.owner = owner;
        entries = new System.Collections.ArrayList();
    }

    public int Count
    {
        get { return entries.Count; }
    }

    public ExternalLinkUpdater this[int index]
    {
        get { return (ExternalLinkUpdater)entries[index]; }
    }

    // called by nothing built (GetOrAdd, GetOrAddWithMode); ValidationType has no External/Dde/Ole/AddIn kind, Phase no Dde/Ole/AddIn
#if MELLARIO_EXTERNALLINKS_UNUSED
    public int GetOrAdd(string address, string[] subAddresses)
    {
        Hyperlink3 link = new Hyperlink3();
        link.SetAddressAndSubAddresses(address, subAddresses, ValidationType.External);
        ExternalLinkUpdater updater = new ExternalLinkUpdater(this);
        updater.SetData(link);
        for (int i = 0; i < Count; i++)
        {
            Hyperlink3 existing = this[i].GetData();
            // Addresses are matched ignoring case, so "Book1.xlsx" and "BOOK1.XLSX" name the same
            // entry.
            if (string.Compare(existing.BaseAddress(), address, true) == 0)
            {
                // A match swaps in the new updater at the same index and returns that index. The
                // name collection is not touched, so nothing is registered twice for one address.
                entries[i] = updater;
                return i;
            }
        }
        // Only a new address reaches the name collection. Its entry is added before the updater is
        // appended.
        owner.Names.AddEntry(link);
        // ArrayList.Add returns the zero-based position of the new item, which is equal to Count
        // before the call.
        return entries.Add(updater);
    }

    /// <summary>
    /// This works like GetOrAdd, but the mode picks the validation type. Any mode other than Dde,
    /// Ole or AddIn is treated as External.
    /// </summary>
    public int GetOrAddWithMode(Phase mode, string address, string[] subAddresses)
    {
        Hyperlink3 link = new Hyperlink3();
        switch (mode)
        {
            case Phase.Dde:
                link.SetAddressAndSubAddresses(address, subAddresses, ValidationType.Dde);
                break;
            case Phase.Ole:
                link.SetAddressAndSubAddresses(address, subAddresses, ValidationType.Ole);
                break;
            case Phase.AddIn:
                link.SetAddressAndSubAddresses(address, subAddresses, ValidationType.AddIn);
                break;
            default:
                link.SetAddressAndSubAddresses(address, subAddresses, ValidationType.External);
                break;
        }
        ExternalLinkUpdater updater = new ExternalLinkUpdater(this);
        updater.SetData(link);
        for (int i = 0; i < Count; i++)
        {
            Hyperlink3 existing = this[i].GetData();
            if (string.Compare(existing.BaseAddress(), address, true) == 0)
            {
                entries[i] = updater;
                return i;
            }
        }
        owner.Names.AddEntry(link);
        return entries.Add(updater);
    }
#endif

    internal int Append(ExternalLinkUpdater updater)
    {
        return entries.Add(updater);
    }

    /// <summary>
    /// A null collection leaves the list unchanged. Only links whose IsEmpty is true are turned
    /// into updaters.
    /// </summary>
    internal void LoadFrom(NameCollection names)
    {
        if (names == null)
        {
            return;
        }
        for (int i = 0; i < names.Count; i++)
        {
            Hyperlink3 link = names.GetEntry(i);
            if (link.IsFileLink())
            {
                // If several file links are present, the index of the last one is kept.
                fileLinkIndex = i;
            }
            else if (link.IsEmpty())
            {
                ExternalLinkUpdater updater = new ExternalLinkUpdater(this);
                updater.SetData(link);
                Append(updater);
            }
        }
    }
}
