internal partial class LayerManager : IPdfElement
{
    /// <summary>
    /// Builds the layer structures lazily, once; once properties is set, later calls return at the
    /// null check. On the first call it creates the properties dictionary, an empty groups array
    /// wrapped in the collection, and the default configuration dictionary. It links them as
    /// catalog → properties → (groups, defaultConfig). The order, on and off arrays are not made
    /// here; AddLayer creates them on first use.
    /// </summary>
    private void EnsureProperties()
    {
        int key = 11;
        if (this.properties != null)
        {
            return;
        }
        this.document.CrossTable.GetCatalog();
        this.properties = new PdfDictionary2();
        PdfArray groups = new PdfArray();
        this.layers = new LayerCollection(groups);
        this.defaultConfig = new PdfDictionary2();
        this.document.Catalog.SetEntry(LanvoDex.Actions.PdfNamedAction.b("", key), this.properties);
        this.properties.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), groups);
        this.properties.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), this.defaultConfig);
        this.defaultConfig.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfString(LanvoDex.Actions.PdfNamedAction.b("", key)));
    }

    /// <summary>
    /// Despite its name, this is true when any layer has this name, compared case-insensitively;
    /// the layer's visible flag is never consulted.
    /// </summary>
    public bool IsVisible(string name)
    {
        this.EnsureProperties();
        return this.layers.ContainsName(name);
    }

    public string GetLayerName(string title)
    {
        // Each public lookup runs EnsureProperties first, so layers is never null when it is used.
        this.EnsureProperties();
        return this.layers.GetNameByTitle(title);
    }

    public LayerRecord FindLayer(string title)
    {
        this.EnsureProperties();
        return this.layers.FindByTitle(title);
    }

    public LayerRecord FindLayerByName(string name)
    {
        this.EnsureProperties();
        return this.layers.FindByName(name);
    }

    public System.Collections.Generic.List<LanvoDex.PageLayerDefine> GetLayerDefinitions()
    {
        this.EnsureProperties();
        return this.layers.ToDefinitions();
    }

    /// <summary>
    /// Scans array items that are dictionaries either directly or through a reference, and skips
    /// anything else. A null array yields null. The item itself, which may be the reference, is
    /// returned so that the caller can pass it to Remove.
    /// </summary>
    private PdfPrimitive FindReference(PdfArray array, string name)
    {
        int key = 17;
        if (array == null)
        {
            return null;
        }
        foreach (PdfPrimitive item in array)
        {
            PdfDictionary2 dictionary = null;
            if ((object)item is PdfDictionary2)
            {
                dictionary = item as PdfDictionary2;
            }
            else if ((object)item is PdfReference)
            {
                dictionary = (item as PdfReference).GetObject() as PdfDictionary2;
            }
            if (dictionary == null)
            {
                continue;
            }
            // Dictionaries whose value under this key is not a PdfString are skipped.
            if (!((object)dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("\x7B19\x7B08\x7B17\x7B1A\x7B20\x7B13\x7B15\x7B0C\x7B24\x7B31\x7B0D\x7B1D\x7B20\x7B0D\x7B13\x7B15\x7B1A\x7B10\x7B1D\x7B0C\x7B0E\x7B45\x7B49\x7B33\x7B2F\x7B2B\x7B2A\x7B3F\x7B4B\x7B5D\x7B43\x7B48\x7B3F\x7B6C\x7B2F\x7B26\x7B28\x7B37\x7B05\x7B28\x7B34\x7B04\x7B23\x7B01\x7B36\x7B38\x7B27\x7B22\x7B0E\x7B60\x7B59\x7B5F\x7B24\x7B20\x7B1A\x7B2B\x7B39\x7B36\x7B19\x7B0C\x7B16\x7B00\x7B0D\x7B0C\x7B22\x7B3A\x7B0E\x7B17\x7B12\x7B08\x7B16\x7B00\x7B2F\x7B00\x7B19\x7B07\x7B04\x7B0E\x7B24\x7B39\x7B13\x7B1D\x7B17\x7B06\x7B14\x7B36\x7B2F\x7B0C\x7B26\x7B10\x7B30\x7B0A\x7B09\x7B08\x7B17\x7B1A\x7B11\x7B06\x7B37\x7B06\x7B0C\x7B01\x7B11\x7B34\x7B00\x7B04\x7B01\x7B13\x7B07\x7BE0\x7BD7\x7BEC\x7BFD\x7BDE\x7BFF\x7B07\x7B1E\x7B17\x7B18\x7B22\x7B0F\x7B13\x7B1D\x7B07\x7B0E\x7B23\x7B19\x7B22\x7B1C\x7B0E", key)) is PdfString))
            {
                continue;
            }
            // Unlike the collection lookups, this uses string ==, which is ordinal and
            // case-sensitive.
            if ((dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("\x7B09\x7B30\x7B01\x7B19\x7B0D\x7B24\x7B00\x7B30\x7B07\x7B1E\x7B02\x7B24\x7B27\x7B0B\x7B20\x7B48\x7B08\x7B2A\x7B36\x7B30\x7B2B\x7B5D\x7B13\x7B37\x7B3F\x7B1E\x7B50\x7B47\x7B78\x7B2E\x7B09\x7B30\x7B01\x7B19\x7B0D\x7B24\x7B59\x7B24\x7B10\x7B30\x7B2B\x7B13\x7B46\x7B28\x7B30\x7B08\x7B59\x7B08\x7B0D\x7B24\x7B2C\x7B36\x7B33\x7B20\x7B13\x7B1A\x7B14\x7B1E\x7B25\x7B03\x7B16\x7B22\x7B0D\x7B19\x7B14\x7B0E\x7B08\x7B2B\x7B13\x7B46\x7B0D\x7B0C\x7B27\x7B2C\x7B0C\x7B0D\x7B24\x7B09\x7B24\x7B1A\x7B2C\x7B25\x7B1C\x7B00\x7B2C\x7B36\x7B33\x7B20\x7B13\x7B1A\x7B14\x7B1E\x7B25\x7B03\x7B16\x7B22\x7B0D\x7B19\x7B14\x7B0E\x7B13\x7B25\x7B2F\x7B02\x7B1E\x7B45\x7B49\x7B33\x7B2F\x7B2B\x7B2A\x7B3F\x7B4B\x7B5D\x7B43\x7B48\x7B3F\x7B6C\x7B2F\x7B26\x7B28\x7B37\x7B05\x7B28\x7B34\x7B04\x7B23\x7B01\x7B36\x7B38\x7B27\x7B22\x7B0E\x7B60\x7B59\x7B5F\x7B24\x7B20\x7B1A\x7B2B\x7B39\x7B36\x7B19\x7B0C\x7B16\x7B00\x7B0D\x7B0C\x7B22\x7B3A\x7B0E\x7B17\x7B12\x7B08\x7B16\x7B00\x7B2F\x7B00\x7B19\x7B07\x7B04\x7B0E\x7B24\x7B39\x7B13\x7B1D\x7B17\x7B06\x7B14\x7B36\x7B2F\x7B0C\x7B26\x7B10\x7B30\x7B0A\x7B09\x7B08\x7B17\x7B1A\x7B11\x7B06\x7B37\x7B06\x7B0C\x7B01\x7B11\x7B34\x7B00\x7B04\x7B01\x7B13\x7B07\x7BE0\x7BD7\x7BEC\x7BFD\x7BDE\x7BFF\x7B0D\x7B1F\x7B11\x7B19\x7B2C\x7B25\x7B02\x7B0E", key)) as PdfString).Value() == name)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// There is no EnsureProperties call here, so layers must already exist from an earlier lookup
    /// or AddLayer. Each loop searches again after every removal, so all entries with the title go,
    /// not just the first.
    /// </summary>
    public void RemoveLayer(string title)
    {
        PdfPrimitive reference = null;
        LayerRecord record = this.layers.FindByTitle(title);
        while (record != null)
        {
            PdfReference recordReference = new PdfReference(record);
            this.layers.Groups.Remove(recordReference);
            this.layers.Entries.Remove(record);
            record = this.layers.FindByTitle(title);
        }
        // FindReference accepts null arrays, so these loops are safe before AddLayer has created
        // the arrays.
        reference = this.FindReference(this.onArray, title);
        while (reference != null)
        {
            this.onArray.Remove(reference);
            reference = this.FindReference(this.onArray, title);
        }
        reference = this.FindReference(this.orderArray, title);
        while (reference != null)
        {
            this.orderArray.Remove(reference);
            reference = this.FindReference(this.orderArray, title);
        }
    }

    public void RefreshLayer(string title)
    {
        // Only the first record with the title is removed. A null reference skips all three array
        // updates.
        PdfPrimitive reference = this.layers.RemoveEntry(title);
        // The order, on and off arrays stay null until AddLayer first needs them, hence the
        // separate checks.
        if (reference != null && this.orderArray != null)
        {
            this.orderArray.Remove(reference);
        }
        if (reference != null && this.onArray != null)
        {
            this.onArray.Remove(reference);
        }
        if (reference != null && this.offArray != null)
        {
            this.offArray.Remove(reference);
        }
    }

    public void AddLayer(string title, string name, bool visible, LanvoDex.PdfPageBase page)
    {
        PdfPrimitive reference = null;
        int key = 1;
        // IsVisible also runs EnsureProperties, which must happen before layers and defaultConfig
        // are used below. A name that already exists, in any case, ends the call with nothing
        // changed.
        if (this.IsVisible(name))
        {
            return;
        }
        reference = this.layers.AddEntry(title, name, visible);
        // The array is created and stored in the default configuration on first use; later layers
        // are appended to the same array.
        if (this.orderArray == null)
        {
            this.orderArray = new PdfArray();
            this.defaultConfig.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), this.orderArray);
        }
        this.orderArray.Add(reference);
        // Each new layer goes into exactly one of the on or off arrays. For example,
        // AddLayer("Notes", "L1", false, page) puts the reference in order and off, then registers
        // it on the page under "L1".
        if (visible)
        {
            if (this.onArray == null)
            {
                this.onArray = new PdfArray();
                this.defaultConfig.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), this.onArray);
            }
            this.onArray.Add(reference);
        }
        else
        {
            if (this.offArray == null)
            {
                this.offArray = new PdfArray();
                this.defaultConfig.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), this.offArray);
            }
            this.offArray.Add(reference);
        }
        // AddEntry always builds a PdfReference, so this cast yields the same object that was
        // stored in the arrays.
        page.GetResources().AddProperty(name, reference as PdfReference);
    }
}
