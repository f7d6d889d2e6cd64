internal partial class PdfCatalog : PdfDictionary
{
    /// <summary>
    /// Assigned through SetSections, which also stores a reference to the same collection in the
    /// dictionary.
    /// </summary>
    private LanvoDex.PdfSectionCollection sections;

    private LanvoDex.Attachments.PdfAttachmentCollection attachments;

    private LanvoDex.PdfViewerPreferences viewerPreferences;

    /// <summary>
    /// Page-tree node, built from the loaded pages dictionary in the loading constructor or created
    /// on demand by EnsureRoot.
    /// </summary>
    private PdfNode node;

    private LanvoDex.Xmp.XmpMetadata metadata;

    private LanvoDex.Fields.PdfForm form;

    private LanvoDex.Widget.PdfFormWidget formWidget;

    /// <summary>
    /// Set only by the loading constructor when the pages entry is absent or is not a dictionary;
    /// it stops IsFlagged from creating a new tree, so IsFlagged then returns null.
    /// </summary>
    private bool nodeMissing;

    /// <summary>
    /// Holds the previous entry while SetViewerPreferences replaces it.
    /// </summary>
    private PdfDictionary viewerDictionary = new PdfDictionary();

    /// <summary>
    /// A new catalog starts with one name entry, and its key and value are both decoded from key 5.
    /// </summary>
    internal PdfCatalog()
    {
        int key = 5;

        SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)));
    }

    /// <summary>
    /// Stores the owning document, resolves the pages entry, then loads metadata; Parent relies on
    /// the stored document, so it is assigned before anything else runs.
    /// </summary>
    internal PdfCatalog(LoadedPdfDocument document, PdfDictionary dictionary) : base(dictionary)
    {
        viewerDictionary = new PdfDictionary();

        PdfDictionary pages;

        int key = 18;

        loadedDocument = document;

        pages = PdfCrossTable.UnwrapReference(GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key))) as PdfDictionary;

        // An entry that unwraps to something other than a dictionary also lands here, because the
        // cast gives null.
        if (pages == null)
        {
            nodeMissing = true;
        }
        else
        {
            node = new PdfNode(pages);
        }

        LoadMetadata();

        base.OnPersisted(this);
    }

    public LanvoDex.PdfViewerPreferences ViewerPreferences()
    {
        return viewerPreferences;
    }

    /// <summary>
    /// A repeat of the current value returns early; otherwise the field is updated before the
    /// dictionary entry is rewritten.
    /// </summary>
    public void SetViewerPreferences(LanvoDex.PdfViewerPreferences value)
    {
        PdfReference reference;

        int key = 2;

        if (viewerPreferences == value)
        {
            return;
        }

        viewerPreferences = value;

        // With no existing entry, or no owning document, the new reference is stored and nothing
        // else happens.
        if (GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)) == null || Parent() == null)
        {
            SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfReference(value));

            return;
        }

        // The same entry is read both as a direct dictionary and as a reference; if it is neither,
        // both are null and the later SetOrRemove receives null.
        viewerDictionary = GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)) as PdfDictionary;

        reference = GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)) as PdfReference;

        SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfReference(value));

        if (viewerDictionary == null)
        {
            SetOrRemove(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), reference);

            return;
        }

        // A direct dictionary is passed on as a new PdfDictionary built from the previous one.
        SetOrRemove(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfDictionary(viewerDictionary));
    }

    internal LoadedPdfDocument Parent()
    {
        return loadedDocument;
    }

    public LanvoDex.Fields.PdfForm Form()
    {
        return form;
    }

    /// <summary>
    /// The field and the dictionary entry are updated together, and a repeated value changes
    /// neither.
    /// </summary>
    public void SetForm(LanvoDex.Fields.PdfForm value)
    {
        int key = 0;

        if (form == value)
        {
            return;
        }

        form = value;

        SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfReference(form));
    }

    /// <summary>
    /// Returns the page-tree node and creates it first unless nodeMissing is set; for a catalog
    /// from the parameterless constructor, node is null and nodeMissing false, so EnsureRoot builds
    /// a node and stores a reference to it.
    /// </summary>
    public PdfNode IsFlagged()
    {
        if (!nodeMissing)
        {
            EnsureRoot();
        }

        return node;
    }

    /// <summary>
    /// Read-only lookup that returns null when the name is absent or its unwrapped value is not a
    /// dictionary; it never adds an entry.
    /// </summary>
    internal PdfDictionary LookupDictionary()
    {
        PdfDictionary result;

        int key = 9;

        result = null;

        if (HasName(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)))
        {
            result = PdfCrossTable.UnwrapReference(GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key))) as PdfDictionary;
        }

        return result;
    }

    /// <summary>
    /// Adds an empty direct dictionary and marks the catalog modified only when the name is absent;
    /// an existing entry that is not a dictionary gives null and is left in place.
    /// </summary>
    internal PdfDictionary GetOrCreateDictionary()
    {
        PdfDictionary result;

        int key = 10;

        if (!HasName(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)))
        {
            result = new PdfDictionary();

            SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), result);

            SetModified(true);

            return result;
        }

        result = PdfCrossTable.UnwrapReference(GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key))) as PdfDictionary;

        return result;
    }

    internal LanvoDex.Widget.PdfFormWidget Priority()
    {
        return formWidget;
    }

    /// <summary>
    /// Rejects null, and unlike SetForm it writes no dictionary entry.
    /// </summary>
    internal void SetFormWidget(LanvoDex.Widget.PdfFormWidget value)
    {
        int key = 14;

        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key));
        }

        formWidget = value;
    }

    internal LanvoDex.PdfSectionCollection Sections()
    {
        return sections;
    }

    internal void SetSections(LanvoDex.PdfSectionCollection value)
    {
        int key = 12;

        if (sections == value)
        {
            return;
        }

        sections = value;

        SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfReference(value));
    }

    internal LanvoDex.Attachments.PdfAttachmentCollection Attachments()
    {
        return attachments;
    }

    /// <summary>
    /// Null is rejected and only the field is set.
    /// </summary>
    internal void SetAttachments(LanvoDex.Attachments.PdfAttachmentCollection value)
    {
        int key = 12;

        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key));
        }

        attachments = value;
    }

    internal LanvoDex.Xmp.XmpMetadata Metadata()
    {
        return metadata;
    }

    internal void SetMetadata(LanvoDex.Xmp.XmpMetadata value)
    {
        int key = 14;

        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key));
        }

        metadata = value;
    }

    /// <summary>
    /// Idempotent: once node exists, later calls leave the dictionary untouched.
    /// </summary>
    internal void EnsureRoot()
    {
        PdfReference reference;

        int key = 10;

        if (node != null)
        {
            return;
        }

        node = new PdfNode();

        reference = new PdfReference(node);

        SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), reference);
    }

    /// <summary>
    /// Leaves metadata null when the entry is missing or is not a content stream, or when the XML
    /// cannot be parsed even after a retry.
    /// </summary>
    private void LoadMetadata()
    {
        System.IO.MemoryStream stream;

        System.Xml.XmlDocument xml;

        IStatusHolder value;

        ContentStream content;

        int key = 15;

        value = GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key));

        content = PdfCrossTable.UnwrapReference(value) as ContentStream;

        if (content == null)
        {
            return;
        }

        // A dirty stream has its references resolved before its bytes are read.
        if (content.IsDirty())
        {
            content.ResolveReferences();
        }

        stream = new System.IO.MemoryStream(content.DataBytes());

        xml = new System.Xml.XmlDocument();

        // A null resolver keeps the parser from loading external resources named in the XML.
        xml.XmlResolver = null;

        try
        {
            xml.Load(stream);
        }
        catch (System.Xml.XmlException)
        {
            // After malformed XML, references are resolved and the bytes are parsed once more; any
            // failure on that second try ends the method without metadata.
            try
            {
                content.ResolveReferences();

                stream = new System.IO.MemoryStream(content.DataBytes());

                xml.Load(stream);
            }
            catch (System.Exception)
            {
                return;
            }
        }

        // The parsed document is linked back to its source stream and flagged as loaded.
        metadata = new LanvoDex.Xmp.XmpMetadata(xml);

        metadata.SetStream(content);

        metadata.isLoaded = true;
    }

    /// <summary>
    /// Builds a single dictionary of name and string entries, wraps it as the only element of a new
    /// array, and stores that array on the catalog.
    /// </summary>
    internal void PopulateActions()
    {
        PdfDictionary entry;

        PdfArray array;

        int key = 5;

        entry = new PdfDictionary();

        entry.SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)));

        entry.SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfString(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)));

        // This entry holds an empty string rather than a decoded one.
        entry.SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfString(string.Empty));

        entry.SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfString(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)));

        entry.SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)));

        entry.SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), new PdfString(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key)));

        array = new PdfArray();

        array.Insert(0, entry);

        SetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(string.Empty, key), array);
    }
}
