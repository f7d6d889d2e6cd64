/// <summary>
/// Keeps a PdfArray of layer references and a parallel list of LayerRecord objects in step. The
/// constructor loads records from the array, AddEntry and RemoveEntry change both, and every lookup
/// scans only the list with current-culture, case-insensitive comparison. Both fields are public,
/// so code that edits one must edit the other to keep them matched.
/// </summary>
internal class LayerCollection : IPdfElement
{
    public LayerCollection(PdfArray groups)
    {
        this.Groups = groups;
        this.Entries = new System.Collections.Generic.List<LayerRecord>();
        if (groups != null)
        {
            // Each element is cast to PdfReference as it is iterated, so the array must hold only
            // references. Every record built here gets false as its second argument.
            foreach (PdfReference reference in groups)
            {
                this.Entries.Add(new LayerRecord(reference.GetObject() as PdfDictionary2, false));
            }
        }
    }

    public PdfPrimitive AddEntry(string title, string name, bool visible)
    {
        // Duplicate names are caught case-insensitively and yield null with nothing changed; for
        // example, adding "Notes" after "notes" returns null.
        if (!this.ContainsName(name))
        {
            LayerRecord record = new LayerRecord(title, name, visible);
            // The same reference object is stored in Groups and returned, so callers can put it
            // into other arrays too.
            PdfPrimitive reference = new PdfReference(record);
            this.Groups.Add(reference);
            this.Entries.Add(record);
            return reference;
        }
        return null;
    }

    public PdfPrimitive RemoveEntry(string title)
    {
        PdfPrimitive reference = null;
        // Only the first record whose title matches is removed. A null return means no title
        // matched.
        LayerRecord record = this.FindByTitle(title);
        if (record != null)
        {
            reference = new PdfReference(record);
            this.Groups.Remove(reference);
            this.Entries.Remove(record);
        }
        return reference;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfPrimitive Items()
    {
        // Exposes the backing array itself, so changes made through it bypass Entries.
        return this.Groups;
    }

    public bool ContainsName(string name)
    {
        bool found = false;
        foreach (LayerRecord record in this.Entries)
        {
            // The first case-insensitive match wins and ends the scan.
            if (record.Name().Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
            {
                found = true;
                break;
            }
        }
        return found;
    }

    public System.Collections.Generic.List<LanvoDex.PageLayerDefine> ToDefinitions()
    {
        System.Collections.Generic.List<LanvoDex.PageLayerDefine> definitions = new System.Collections.Generic.List<LanvoDex.PageLayerDefine>();
        if (this.Entries != null)
        {
            foreach (LayerRecord record in this.Entries)
            {
                // Every definition is built with true as its third argument, whatever the record
                // was created with.
                definitions.Add(new LanvoDex.PageLayerDefine(record.Name(), record.Title(), true));
            }
        }
        return definitions;
    }

    public string GetNameByTitle(string title)
    {
        // When no title matches, the initial value is returned rather than null. When several
        // titles differ only by case, the first one in list order is used.
        string name = "";
        foreach (LayerRecord record in this.Entries)
        {
            if (record.Title().Equals(title, System.StringComparison.CurrentCultureIgnoreCase))
            {
                name = record.Name();
                break;
            }
        }
        return name;
    }

    public LayerRecord FindByName(string name)
    {
        // Stays null when no record has the name.
        LayerRecord found = null;
        foreach (LayerRecord record in this.Entries)
        {
            if (record.Name().Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
            {
                found = record;
                break;
            }
        }
        return found;
    }

    public LayerRecord FindByTitle(string title)
    {
        // Stays null when no record has the title.
        LayerRecord found = null;
        foreach (LayerRecord record in this.Entries)
        {
            if (record.Title().Equals(title, System.StringComparison.CurrentCultureIgnoreCase))
            {
                found = record;
                break;
            }
        }
        return found;
    }

    public PdfArray Groups;
    public System.Collections.Generic.List<LayerRecord> Entries;
}
