// The loaded document (015 copy) under the member names its callers use; lined up with the other copies
// (062 PdfLoadedDocument.IsLoaded, 024 LoadedDocument.*: IsSigned/SetSigned, GetPageTreeRoot).
using LanvoDex;
using LanvoDex.Actions;

internal partial class LoadedDocument
{
    // Create an empty form when the document has none (PdfDocument.AllowCreateForm).
    private bool m_createForm;

    internal bool IsLoaded()
    {
        return m_createForm;
    }

    internal void IsLoaded(bool value)
    {
        m_createForm = value;
    }

    // The merge helpers ask whether the source document was made to carry a new form.
    internal bool IsInitialized()
    {
        return m_createForm;
    }

    // The AcroForm dictionary of the catalog (024 GetPageTreeRoot/GetPagesRoot copies).
    internal PdfDictionary GetCatalogDictionary()
    {
        return GetAcroFormDictionary();
    }
}

// The document's setters under the one overloaded name the 015 copy calls (jan): its readable copies
// (ManagedPdfDocument, SecuredPdfDocument, 024 LoadedDocument.2) call SetObjects(new object table),
// SetCrossTable, SetCatalog, set the security after decryption, and raise DocumentSaved with the writer.
internal partial class LoadedDocument
{
    private void jan(PdfObjectTable objects)
    {
        SetObjects(objects);
    }

    private void jan(PdfCrossTable crossTable)
    {
        SetCrossTable(crossTable);
    }

    private void jan(PdfCatalog catalog)
    {
        SetCatalog(catalog);
    }

    private void jan(LanvoDex.Security.PdfSecurity security)
    {
        SetSecurity(security);
    }

    private void jan(ElementEventArgs saved)
    {
        OnDocumentSaved(saved);
    }
}

// Members the other two compiled copies of this class held and this copy lacks (062 PdfLoadedDocument and
// PdfNorvoTor, joined to this class in RenamedTypes.PdfCore.cs; EditablePdfDocument for the layer lookup): written as
// they stand there, in this copy's names (PdfCrossTable.UnwrapReference is their static Dereference).
internal partial class LoadedDocument
{
    private PageResources objectLookup;

    // PdfLoadedDocument.IsModified: set while the catalog flags are read (this copy's NeedsRepair).
    internal bool IsModified()
    {
        return NeedsRepair;
    }

    // The optional-content (layer) lookup of the document (EditablePdfDocument.GetObjectLookup).
    internal PageResources GetObjectLookup()
    {
        if (objectLookup == null)
        {
            objectLookup = new PageResources(this);
        }
        return objectLookup;
    }

    // Whether a signature field holds a signature reference of the kind looked for, or the catalog holds
    // permissions (PdfLoadedDocument.HasSignatures; called by PdfDocument).
    internal bool HasSignatures()
    {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new System.ApplicationException(PdfNamedAction.DecryptString("", 14));

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.DecryptString("", 14)))
                continue;

            PdfArray references = PdfCrossTable.UnwrapReference(dictionary[PdfNamedAction.DecryptString("", 14)]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.DecryptString("", 14))
                    && (PdfCrossTable.UnwrapReference(reference[PdfNamedAction.DecryptString("", 14)]) as PdfString).Text == PdfNamedAction.DecryptString("", 14))
                    return true;
            }
        }

        PdfDictionary permissions = PdfCrossTable.UnwrapReference(this.Catalog[PdfNamedAction.DecryptString("", 14)]) as PdfDictionary;
        if (permissions == null)
            return false;
        return permissions.ContainsKey(PdfNamedAction.DecryptString("", 14));
    }

    // Removes the signature fields and the catalog's permissions entry (PdfLoadedDocument.RemoveSignatureFields).
    internal void RemoveSignatureFields()
    {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new System.ApplicationException(PdfNamedAction.DecryptString("", 9));

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.DecryptString("", 9)))
                continue;

            PdfArray references = PdfCrossTable.UnwrapReference(dictionary[PdfNamedAction.DecryptString("", 9)]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.DecryptString("", 9))
                    && (PdfCrossTable.UnwrapReference(reference[PdfNamedAction.DecryptString("", 9)]) as PdfString).Text == PdfNamedAction.DecryptString("", 9))
                    form.FieldsWidget.Remove(field);
            }
        }

        PdfDictionary permissions = PdfCrossTable.UnwrapReference(this.Catalog[PdfNamedAction.DecryptString("", 9)]) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(PdfNamedAction.DecryptString("", 9)))
            permissions.RemoveByName(PdfNamedAction.DecryptString("", 9));
    }
}

// Save's first step (every copy calls it: OnSaving()/PrepareForSave()/PreSave(); no copy holds its body), written from
// what the save path then reads. The parts of a loaded document that are read from the file on first use (document
// information, catalog form) are read through the loaded cross table; Save swaps in a new table without the file's
// trailer for a full rewrite, and the writer asks for them only while it writes (CrossTable.Write reads Form when the
// catalog has /AcroForm; each object written reads Conformance, which reads DocumentInformation and its metadata).
// They are read here, while the loaded table is current, as the writer would read them (Conformance itself then
// finds the document information read).
internal partial class LoadedDocument
{
    private void jaz()
    {
        PdfDocumentInformation information = DocumentInformation;
        if (GetAcroFormDictionary() != null)
        {
            LanvoDex.Fields.PdfForm form = Form;
        }
    }
}

// PdfBookmarkCollection (IndexOf/RemoveAt) asks the loaded document to have read its outline tree before it walks its kids:
// reading Bookmarks loads it on first use (the /Outlines items with LoadChildren).
internal partial class LoadedDocument
{
    internal void EnsureBookmarksLoaded()
    {
        LanvoDex.Bookmarks.PdfBookmarkCollection bookmarks = Bookmarks;
    }
}
