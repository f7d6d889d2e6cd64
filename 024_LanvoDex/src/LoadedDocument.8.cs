using System.Collections.Generic;

internal partial class LoadedDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
    /// <summary>
    /// Maps each header version token to an index from 0 to 7 that ReadVersion switches on; it is
    /// static, so it is built on the first ReadVersion call and then shared by every instance.
    /// </summary>
    private static Dictionary<string, int> versionMap;

    /// <summary>
    /// Set to true only by DetectProtection, from catalog entries; this is separate from isSecured,
    /// which CheckEncryption sets from the trailer's encrypt dictionary.
    /// </summary>
    internal bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
        set
        {
            isEncrypted = value;
        }
    }

    public override LanvoDex.PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// The collection is created on first use, and hasPageNumbers makes AppendChanges call
    /// ApplyPageNumbers on every later save; ApplyPageNumbers reads these entries by page-tree kid
    /// index, so the order of calls sets which kid gets which label.
    /// </summary>
    public override void AddPageNumber(LanvoDex.PdfPageNumber number)
    {
        if (pageNumbers == null)
        {
            pageNumbers = new LanvoDex.PdfPageNumberCollection();
        }
        hasPageNumbers = true;
        pageNumbers.Add(number);
    }

    /// <summary>
    /// Only the path and byte-array password constructors assign this, and they do it after loading
    /// has finished; the password that is checked during loading is openPassword, which the stream
    /// and password constructor sets before Load.
    /// </summary>
    internal string Password
    {
        get
        {
            return password;
        }
        set
        {
            password = value;
        }
    }

    /// <summary>
    /// Built once and cached; reading the property can change the catalog, because when no
    /// attachments dictionary exists CreateAttachments creates an empty collection and adds it to
    /// the catalog's names.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                // A non-null dictionary is wrapped together with the cross table so its existing
                // entries come from the loaded file, and the collection is then passed to the
                // catalog.
                PdfDictionary dictionary = GetAttachmentsDictionary();
                if (dictionary == null)
                {
                    CreateAttachments();
                }
                else
                {
                    attachments = new LanvoDex.Attachments.PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.SetAttachments(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Both accessors reduce the value to GrayScale, CMYK or RGB; any other value, including the
    /// field's default, reads and stores as RGB.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace != LanvoDex.Graphics.PdfColorSpace.GrayScale && colorSpace != LanvoDex.Graphics.PdfColorSpace.CMYK)
            {
                return LanvoDex.Graphics.PdfColorSpace.RGB;
            }
            return colorSpace;
        }
        set
        {
            if (value != LanvoDex.Graphics.PdfColorSpace.GrayScale && value != LanvoDex.Graphics.PdfColorSpace.CMYK)
            {
                colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
                return;
            }
            colorSpace = value;
        }
    }

    /// <summary>
    /// Read by the Form getter: when the file has no form dictionary, a new form is created only if
    /// this flag is true, and otherwise Form returns null.
    /// </summary>
    public bool IsModified()
    {
        return isModified;
    }

    public void SetModified(bool modified)
    {
        isModified = modified;
    }

    /// <summary>
    /// Built once when a form dictionary is found; while the form stays null, every read calls
    /// GetFormDictionary again.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                // With no form dictionary and an unmodified document, form stays null and null is
                // returned, so callers such as AddFields and GetForm go through EnsureForm
                // instead.
                if (formDictionary == null)
                {
                    if (IsModified())
                    {
                        // The new empty form is stored in the catalog as a reference so that it is
                        // written on the next save, and it is also handed to the catalog as its
                        // form.
                        form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                        Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 10), new PdfReference((IPdfWrapper)form));
                        Catalog.SetForm(form);
                    }
                }
                else
                {
                    form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(form);
                    // Unless field import is turned off for all pages, each page that is a
                    // PdfPageWidget imports its fields so that page-level field objects link to
                    // the new form; other page types are skipped, and the document is fetched
                    // again through the form's cross table on each pass of the loop.
                    if (!LanvoDex.PdfPageBase.IsFieldImportSuppressed)
                    {
                        for (int i = 0; i < (form.CrossTable.GetDocument() as LoadedDocument).Pages.Count; i++)
                        {
                            LanvoDex.PdfPageWidget page = (form.CrossTable.GetDocument() as LoadedDocument).Pages[i] as LanvoDex.PdfPageWidget;
                            if (page != null)
                            {
                                page.ImportFields();
                            }
                        }
                    }
                }
            }
            return form;
        }
    }

    /// <summary>
    /// If the catalog has the outlines entry, the existing tree is dereferenced, wrapped and read
    /// at once; otherwise CreateBookmarks adds a new empty collection to the catalog, so a first
    /// read can change the document.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3)))
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfDictionary;
                    bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.ReadBookmarks();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Created lazily, one reader per document, and kept for later calls.
    /// </summary>
    internal DocumentReader GetReader()
    {
        if (reader == null)
        {
            reader = new DocumentReader(this);
        }
        return reader;
    }

    /// <summary>
    /// Detection runs only while the field is None, so a detected level, or one set through the
    /// setter, is cached; a result of None is worked out again on every read.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (conformanceLevel == LanvoDex.PdfConformanceLevel.None)
            {
                // The output-intents array is scanned first: the first dictionary whose subtype
                // equals one value gives Pdf_A1B, and a second subtype combined with a matching
                // version string in the information dictionary gives Pdf_X1A2001.
                PdfArray intents = Catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfArray;
                if (intents != null)
                {
                    for (int i = 0; i < intents.GetCount(); i++)
                    {
                        PdfDictionary intent = intents.GetItem(i) as PdfDictionary;
                        // Entries that are not dictionaries are skipped instead of ending the
                        // scan.
                        if (intent == null)
                        {
                            continue;
                        }
                        PdfName subtype = intent.Get(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfName;
                        if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 15))
                        {
                            conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 15)
                            && DocumentInformation.Dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
                        {
                            PdfString version = DocumentInformation.Dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfString;
                            if (version.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 15))
                            {
                                conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }

                // A PDF/A result from the intents, or the lack of an intents array, must be
                // confirmed by the XMP metadata; for example, an A1B intent with no matching XMP
                // part and conformance values ends as None, while an X1A2001 result, or intents
                // that match nothing, skip this check.
                if (intents == null || conformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1B)
                {
                    string partName = LanvoDex.Actions.PdfNamedAction.b("", 15);
                    string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 15);
                    System.Xml.XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;
                    // Looks two levels down, at the children of each child of the xmpmeta element,
                    // and the found flag breaks out of both loops at the first match.
                    foreach (System.Xml.XmlNode node in xmpmeta.ChildNodes)
                    {
                        foreach (System.Xml.XmlNode child in node.ChildNodes)
                        {
                            System.Xml.XmlAttribute part = child.Attributes[partName];
                            System.Xml.XmlAttribute conformance = child.Attributes[conformanceName];
                            // First form: part and conformance are attributes of the node, and
                            // both must exist and equal the expected values.
                            if (part != null && conformance != null
                                && part.Value == LanvoDex.Actions.PdfNamedAction.b("", 15)
                                && conformance.Value == LanvoDex.Actions.PdfNamedAction.b("", 15))
                            {
                                conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                            // Second form: part and conformance are child elements, which the
                            // indexer looks up by name, and their inner text is compared.
                            if (child.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 15))
                                && child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 15)
                                && child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 15))
                            {
                                conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                    // Reached when the XMP check ran and found nothing, which resets even an A1B
                    // value that came from the intents.
                    if (!found)
                    {
                        conformanceLevel = LanvoDex.PdfConformanceLevel.None;
                    }
                }
            }
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    ///<param name="filePath">Path to the file</param>
    public LoadedDocument(string filePath) : this(CreateFileStream(filePath), true)
    {
        // The chained constructor has already loaded and disposed the file stream, so the stream
        // owned here is the trimmed in-memory copy; filePath is kept so that SaveToFile can write
        // the result back to the file.
        ownsStream = true;
        this.filePath = filePath;
    }

    ///<param name="filePath">Path to the file</param>
    ///<param name="password">Password</param>
    public LoadedDocument(string filePath, string password) : this(CreateFileStream(filePath), password)
    {
        // The password was already used during loading through openPassword in the chained
        // constructor, and these assignments only record it afterwards.
        ownsStream = true;
        Password = password;
        this.filePath = filePath;
    }

    /// <summary>
    /// CreateStream wraps the array, and the chained constructor disposes that wrapper after
    /// copying it, because Load works only on the copy.
    /// </summary>
    public LoadedDocument(byte[] data) : this(CreateStream(data), true)
    {
        ownsStream = true;
    }

    public LoadedDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        // Loading has already used the password through the chained stream and password
        // constructor.
        Password = password;
        ownsStream = true;
    }

    /// <param name="input">Stream representing a document.</param>
    /// <param name="closeStream">Specifies whether to close the underlying stream.</param>
    private LoadedDocument(System.IO.Stream input, bool closeStream)
    {
        // Allocated before the null check, so it exists even when the constructor throws.
        saveStream = new System.IO.MemoryStream();
        if (input == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        // The input is copied in full, so Load only ever sees a readable and seekable
        // MemoryStream, and the caller's stream can be disposed at once when closeStream is true.
        System.IO.Stream copy = TrimStream(input);
        if (closeStream)
        {
            input.Dispose();
        }
        Load(copy);
    }

    /// <param name="input">Stream representing a document.</param>
    public LoadedDocument(System.IO.Stream input)
    {
        // The caller's stream is copied and left open; ownsStream refers to the copy that this
        // document reads and writes.
        saveStream = new System.IO.MemoryStream();
        if (input == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        System.IO.Stream copy = TrimStream(input);
        Load(copy);
        ownsStream = true;
    }

    /// <param name="input">Stream representing a document.</param>
    /// <param name="password">The password.</param>
    public LoadedDocument(System.IO.Stream input, string password)
    {
        saveStream = new System.IO.MemoryStream();
        if (input == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        // A null password is rejected here, while CheckEncryption treats a missing openPassword as
        // empty for the other constructors.
        if (password == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        // This must come before Load, because CheckEncryption inside Load authenticates with
        // openPassword.
        openPassword = password;
        System.IO.Stream copy = TrimStream(input);
        Load(copy);
    }

    ~LoadedDocument()
    {
        // The false argument skips disposing the pages' render caches, but an owned document
        // stream is still closed.
        ReleaseResources(false);
    }

    /// <summary>
    /// Null or missing paths fail before any file is opened, and the returned stream is only read
    /// from, since the constructor copies it into memory.
    /// </summary>
    private static System.IO.Stream CreateFileStream(string path)
    {
        if (path == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        if (!System.IO.File.Exists(path))
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        System.IO.FileInfo file = new System.IO.FileInfo(path);
        // A file marked read-only is opened for reading only; otherwise read-write access with
        // read sharing is tried, and an IOException from that attempt falls back to read-only
        // access.
        bool readOnly = (file.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return file.OpenRead();
        }
        try
        {
            return file.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
        }
        catch (System.IO.IOException)
        {
            return file.OpenRead();
        }
    }

    ///<returns>Stream representing the data.</returns>
    private static System.IO.Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        // Wraps the caller's array without copying it; the constructor then copies its bytes
        // through TrimStream.
        return new System.IO.MemoryStream(data);
    }

    ///<summary>
    ///Saves the document with its existent name and file format.
    ///</summary>
    public void SaveToFile()
    {
        // The document is first written into saveStream, the MemoryStream made in the constructor,
        // before documentStream is checked for write access.
        Save(saveStream);
        if (!documentStream.CanWrite)
        {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        PdfWriter writer = new PdfWriter(documentStream);
        try
        {
            // With incremental update the writer moves to the end of the document stream and only
            // the changes are appended; otherwise it moves to 0 and Save writes the full document,
            // taking its full-rewrite branch because IncrementalUpdate is false.
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                AppendChanges(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(documentStream);
            }
            // Documents opened from a path also have the whole updated stream copied into that
            // file, and SetLength cuts off any old bytes beyond the new length; the int cast
            // limits this to streams under 2 GB.
            if (!string.IsNullOrEmpty(filePath))
            {
                System.IO.FileStream file = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                try
                {
                    int length = (int)documentStream.Length;
                    documentStream.Position = 0L;
                    byte[] data = new byte[length];
                    documentStream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.SetLength(length);
                    file.Flush();
                }
                finally
                {
                    ((System.IDisposable)file).Dispose();
                }
            }
        }
        finally
        {
            ((System.IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Does nothing when a form already exists; otherwise it creates an empty form, links it from
    /// the catalog by reference, and makes it the catalog's form.
    /// </summary>
    public void EnsureForm()
    {
        if (form == null)
        {
            form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 1), new PdfReference((IPdfWrapper)form));
            Catalog.SetForm(form);
        }
    }

    /// <summary>
    /// Verifies a Signature
    /// </summary>
    /// <param name="name">The name of the signature to be verified</param>
    internal override bool VerifySignature(string name)
    {
        // Non-strict check: false is passed on to SignatureValidator.Create as its strict flag.
        return ValidateSignatureField(name, false);
    }

    /// <summary>
    /// Verifies a Signature
    /// </summary>
    /// <param name="name">The name of the signature to be verified</param>
    internal bool ValidateSignature(string name)
    {
        // Strict variant of VerifySignature; the two differ only in the flag passed to
        // SignatureValidator.Create.
        return ValidateSignatureField(name, true);
    }

    /// <summary>
    /// Verifies a Signature
    /// </summary>
    /// <param name="name">The name of the signature to be verified</param>
    internal bool ValidateSignatureField(string name, bool strict)
    {
        // Null or empty names are rejected, a form whose field list is null or empty throws, and a
        // name that matches no signature field throws with the name formatted into the message.
        if (name == null || name == "")
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        LanvoDex.Widget.PdfFormWidget loadedForm = (LanvoDex.Widget.PdfFormWidget)Form;
        if (loadedForm != null && (loadedForm.FieldsWidget == null || loadedForm.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(loadedForm, name);
        if (field == null)
        {
            throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 0), name));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            // The signature entry may be an indirect reference or an inline dictionary, and both
            // are resolved to a dictionary; if neither is present the method returns false instead
            // of throwing.
            if (fieldDictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfReference)
            {
                signature = (fieldDictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfReference).GetObject() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            PdfArray byteRange = signature.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = signature.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfArray;
            }
            // The byte range is read from the signature dictionary, and the covered bytes of the
            // document stream are joined by GetSignedRangeBytes.
            byte[] signedBytes = GetSignedRangeBytes(byteRange);
            // Looks up the field that follows the named one; when that field has a string entry
            // that differs from the requested name, the bytes covered by an array read from that
            // following field's dictionary are verified against this signature instead of its own
            // range.
            LanvoDex.Widget.PdfSignatureFieldWidget following = FindFollowingSignatureField(loadedForm, name);
            PdfDictionary followingDictionary = following == null ? null : following.Dictionary;
            if (followingDictionary != null
                && followingDictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) != null
                && (followingDictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfString).GetValue() != name)
            {
                PdfArray followingRange = followingDictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfArray;
                if (followingRange == null)
                {
                    followingRange = followingDictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfArray;
                }
                byte[] followingBytes = GetSignedRangeBytes(followingRange);
                return SignatureValidator.Create(signature, strict).Verify(followingBytes);
            }
            return SignatureValidator.Create(signature, strict).Verify(signedBytes);
        }
        catch (System.Exception)
        {
            // Any exception in the block, from the lookups, from GetSignedRangeBytes or from the
            // validator, is replaced by an ArgumentException naming the field, and the original
            // exception is not kept.
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 0), name));
        }
    }

    /// <summary>
    /// Returns the first signature field in list order that matches either by its signature's
    /// SignatureName or by a string entry in its dictionary; other field types are skipped, and
    /// null means no match.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget loadedForm, string name)
    {
        for (int i = 0; i < loadedForm.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = loadedForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == name)
            {
                return field;
            }
            if (dictionary != null
                && dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 12)) != null
                && (dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfString).GetValue() == name)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Throws when the form has no fields, like the other signature helpers.
    /// </summary>
    internal bool HasDigitalSignatures()
    {
        LanvoDex.Widget.PdfFormWidget loadedForm = (LanvoDex.Widget.PdfFormWidget)Form;
        if (loadedForm != null && (loadedForm.FieldsWidget == null || loadedForm.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        for (int i = 0; i < loadedForm.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = loadedForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            // Only signature fields with this array entry are scanned; because the foreach loop
            // casts each element to PdfDictionary, each element must be a dictionary.
            if (!dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                continue;
            }
            PdfArray references = PdfCrossTable.Dereference(dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 15))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                // The first referenced dictionary whose dereferenced string entry equals the
                // expected value gives true right away.
                if (reference.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    && (PdfCrossTable.Dereference(reference.Get(LanvoDex.Actions.PdfNamedAction.b("", 15))) as PdfString).GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 15))
                {
                    return true;
                }
            }
        }
        // With no matching field, the answer comes from a catalog dictionary: false when that
        // dictionary is missing, otherwise whether it contains the tested key.
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 15))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }

    /// <summary>
    /// Uses the same field and reference test as HasDigitalSignatures, but removes each matching
    /// field from the form's field list instead of returning.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        LanvoDex.Widget.PdfFormWidget loadedForm = (LanvoDex.Widget.PdfFormWidget)Form;
        if (loadedForm != null && (loadedForm.FieldsWidget == null || loadedForm.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        for (int i = 0; i < loadedForm.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = loadedForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                continue;
            }
            PdfArray references = PdfCrossTable.Dereference(dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3))
                    && (PdfCrossTable.Dereference(reference.Get(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfString).GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 3))
                {
                    loadedForm.FieldsWidget.Remove(field);
                }
            }
        }
        // After the fields, the same key is removed from the catalog dictionary used by
        // HasDigitalSignatures.
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfDictionary;
        if (permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3)))
        {
            permissions.Remove(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
    }

    /// <summary>
    /// For example, with fields [SigA, Text, SigB], the name SigA returns null because the next
    /// entry is not a signature field, SigB returns SigB itself because it is last, and a name that
    /// matches nothing returns the last entry cast to a signature field, here SigB.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindFollowingSignatureField(LanvoDex.Widget.PdfFormWidget loadedForm, string name)
    {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int i = 0; i < loadedForm.FieldsWidget.Count; i++)
        {
            field = loadedForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            // Unlike FindSignatureField, the dictionary string entry is tested before
            // SignatureName, and a match on either counts.
            bool matches = dictionary != null
                && dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 10)) != null
                && (dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfString).GetValue() == name;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == name;
            }
            if (matches)
            {
                // The entry at i + 1 is cast with as, so a following entry of another field type
                // gives null.
                if (i != loadedForm.FieldsWidget.Count - 1)
                {
                    return loadedForm.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
                }
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Fields are matched in list order by dictionary string or by SignatureName; a field whose
    /// lookup throws is skipped and the search goes on, and null means no field produced data.
    /// </summary>
    internal byte[] GetSignatureContents(string name)
    {
        if (name == null || name == "")
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        LanvoDex.Widget.PdfFormWidget loadedForm = (LanvoDex.Widget.PdfFormWidget)Form;
        if (loadedForm != null && (loadedForm.FieldsWidget == null || loadedForm.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        for (int i = 0; i < loadedForm.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = loadedForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) != null
                && (dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfString).GetValue() == name;
            if (!matches && (field.Signature == null || field.Signature.SignatureName != name))
            {
                continue;
            }
            try
            {
                PdfDictionary signature;
                if (dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfReference)
                {
                    signature = (dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfReference).GetObject() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfDictionary;
                }
                IPdfPrimitive contents = signature.Get(LanvoDex.Actions.PdfNamedAction.b("", 0));
                // An explicit PdfNull contents entry means the field holds no signature yet, so
                // null is returned without creating a validator.
                if (contents is PdfNull)
                {
                    return null;
                }
                // The signed data comes from the validator built on the signature dictionary; any
                // exception here moves the loop on to the next matching field.
                return SignatureValidator.Create(signature).GetSignedData();
            }
            catch
            {
                continue;
            }
        }
        return null;
    }

    ///<param name="name">Name of the signature field</param>
    ///<returns>The digital signature of the name specified in the document.</returns>
    internal byte[] GetSignatureBytes(string name)
    {
        if (name == null || name == "")
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        LanvoDex.Widget.PdfFormWidget loadedForm = (LanvoDex.Widget.PdfFormWidget)Form;
        if (loadedForm != null && (loadedForm.FieldsWidget == null || loadedForm.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        for (int i = 0; i < loadedForm.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = loadedForm.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null
                || dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 12)) == null
                || (dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfString).GetValue() != name)
            {
                continue;
            }
            try
            {
                PdfDictionary signature;
                if (dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 12)) is PdfReference)
                {
                    signature = (dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfReference).GetObject() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfDictionary;
                }
                return (signature.Get(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfString).GetBytes();
            }
            catch
            {
                // Unlike GetSignatureContents, a failure on a matching field is not skipped but
                // raised as an ArgumentException naming the field.
                throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), name));
            }
        }
        return null;
    }

    /// <summary>
    /// The byte range holds pairs of start and count; integer division drops an odd trailing
    /// element, and a first pass checks every pair before anything is read.
    /// </summary>
    private byte[] GetSignedRangeBytes(PdfArray byteRange)
    {
        long streamLength = documentStream.Length;
        int pairs = byteRange.GetCount() / 2;
        long length = 0;
        for (int i = 0; i < pairs; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            // Each pair must lie inside the document stream, and the running total is also capped
            // at the stream length, so the allocation below cannot exceed the document size; for
            // example, [0, 100, 300, 50] on a 400-byte stream passes with a total of 150.
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException("Invalid signature byte range.");
            }
            length += count;
            if (length > streamLength)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException("Invalid signature byte range.");
            }
        }
        byte[] data = new byte[(int)length];
        int offset = 0;
        // Second pass: each range is copied at the running offset, so in the example bytes 0–99
        // fill offsets 0–99 and bytes 300–349 fill offsets 100–149.
        for (int i = 0; i < pairs; i++)
        {
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            ReadRange(data, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, count);
            offset += count;
        }
        return data;
    }

    /// <summary>
    /// The stream position is saved and restored around the read, so reading a range does not move
    /// documentStream for other code; the return value is the byte count that Read reports.
    /// </summary>
    private int ReadRange(byte[] buffer, int position, int offset, int count)
    {
        long previousPosition = documentStream.Position;
        documentStream.Seek(position, System.IO.SeekOrigin.Begin);
        int read = documentStream.Read(buffer, offset, count);
        documentStream.Seek(previousPosition, System.IO.SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Creates attachments collection.
    /// </summary>
    /// <returns>Returns attachments collection instance.</returns>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection, makes sure the catalog has a names entry, and registers
        // the new empty collection as its embedded files.
        attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Creates PDF bookmarks.
    /// </summary>
    /// <returns>Returns new bookmarks collection.</returns>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached collection and links the new empty one from the catalog by
        // reference, so it is written on the next save.
        bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 2), new PdfReference((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Saves the document to the specified stream with its existent file format.
    /// </summary>
    ///<param name="output">Output pdf document stream.</param>
    public override void Save(System.IO.Stream output)
    {
        PdfWriter writer = new PdfWriter(output);
        try
        {
            // OnSaving runs before anything is written, so changes it makes are part of this save.
            OnSaving();
            // Incremental saving needs four things: security switched on or off just as it was
            // when loaded, an unchanged encryptor if the file was secured, IncrementalUpdate on,
            // and a target version equal to the header version; for example, raising
            // FileStructure.Version from a 1.4 header to 1.7 forces a full rewrite. ReadVersion is
            // called with false so that this check cannot change IncrementalUpdate.
            bool incremental = Security.Enabled == isSecured
                && !(isSecured && Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The original file bytes are written first and the changes are appended after
                // them.
                CopyOriginal(writer);
                AppendChanges(writer);
            }
            else
            {
                // A full rewrite saves through a new cross table built from the same parser and
                // encrypt dictionary, and the finally block puts the original table back even if
                // writing fails, so the loaded document stays usable.
                PdfCrossTable crossTable = CrossTable;
                base.SetCrossTable(new PdfCrossTable(crossTable.GetParser(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument((LanvoDex.PdfDocumentBase)this);
                try
                {
                    AppendChanges(writer);
                }
                finally
                {
                    base.SetCrossTable(crossTable);
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                ((System.IDisposable)writer).Dispose();
            }
        }
    }

    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
    {
        // The Form getter can return null for an unmodified document without a form, so EnsureForm
        // creates one before fields are added; an empty list adds nothing and creates no form.
        if (fields.Count > 0 && Form == null)
        {
            EnsureForm();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            LanvoDex.Fields.PdfField field = fields[i];
            Form.Fields.AddField(field, page);
        }
    }

    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, List<PdfArray> references)
    {
        // The page is imported into this document's page collection, and the references list is
        // passed along to ImportPage.
        return Pages.ImportPage(document, page, references);
    }

    /// <summary>
    /// Cached; Load usually fills it already through ReadDocumentInformation, and otherwise it is
    /// read from the trailer's info entry or taken from the base class when that entry is missing.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary information = PdfCrossTable.Dereference(trailer.Get(LanvoDex.Actions.PdfNamedAction.b("", 1))) as PdfDictionary;
                if (information != null)
                {
                    documentInformation = new LanvoDex.PdfDocumentInformation(information, Catalog);
                }
                else
                {
                    documentInformation = base.DocumentInformation;
                }
            }
            return documentInformation;
        }
    }

    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        // Unlike the Form getter, this never returns the null case: a missing form is created
        // through EnsureForm before Form is read again.
        LanvoDex.Widget.PdfFormWidget loadedForm = Form as LanvoDex.Widget.PdfFormWidget;
        if (loadedForm == null)
        {
            EnsureForm();
        }
        return Form;
    }

    public override void Dispose()
    {
        // Page render caches are released as well, and SuppressFinalize stops the finalizer from
        // running ReleaseResources a second time.
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    void System.IDisposable.Dispose()
    {
        Dispose();
    }

    private void ReleaseResources(bool disposing)
    {
        // The isDisposed flag makes repeated calls, from Dispose, Close or the finalizer, do
        // nothing after the first one.
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        // Only an explicit dispose touches the pages, and this loop must run before MPages is
        // cleared below.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                LanvoDex.PdfPageBase page = Pages[i];
                PageRenderCache renderPage = page.RenderPage;
                if (renderPage != null)
                {
                    renderPage.Dispose();
                }
            }
        }
        // The stream is closed only when this document owns it, but the references below are
        // cleared in every case.
        if (ownsStream && documentStream != null)
        {
            documentStream.Close();
            documentStream.Dispose();
        }
        documentStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Closes the current document.
    /// </summary>
    ///<param name="force">If is true, it ignores any save errors and releases all document resources.</param>
    public override void Close(bool force)
    {
        // The sections are cleared before the base close, and Dispose then releases the stream;
        // CheckEncryption also calls this with force set to true when authentication fails.
        m_sections = null;
        base.Close(force);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone makes a shallow copy, so the clone shares the stream, cross table,
        // catalog and ownsStream flag, and disposing either object closes the stream for both.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Builds the page-label number array from the top-level kids of the page tree: each kid adds
    /// its first page index followed by its label, so kids with 3 and 2 pages give [0, label0, 3,
    /// label1].
    /// </summary>
    internal void ApplyPageNumbers()
    {
        PdfDictionary labels = Catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfDictionary;
        if (labels == null)
        {
            // A labels dictionary is created in the catalog if it is missing, and its number array
            // is replaced on every call, so earlier labels do not build up.
            labels = new PdfDictionary();
            Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 15), labels);
        }
        PdfArray numbers = new PdfArray();
        labels.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 15), numbers);
        IPdfPrimitive pagesEntry = Catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 15));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.Get(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            // pageNumbers is indexed by kid position, not by page, and a null entry gets a default
            // PdfPageNumber.
            LanvoDex.PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new LanvoDex.PdfPageNumber();
            }
            numbers.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.Get(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfArray;
            // Each kid's array must exist, since its count moves the start index for the next kid.
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)number).GetElement());
        }
    }

    /// <summary>
    /// True only when the trailer had an encrypt dictionary and the password was accepted; a failed
    /// password makes construction throw instead.
    /// </summary>
    internal override bool IsSecured
    {
        get
        {
            return isSecured;
        }
    }

    private void Load(System.IO.Stream input)
    {
        // Every constructor passes a MemoryStream here, so this check matters only for other
        // callers.
        if (!input.CanRead || !input.CanSeek)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        // The stream is stored first, because ReadVersion and the signature helpers read
        // documentStream directly.
        documentStream = input;
        PdfMainObjectCollection objects = new PdfMainObjectCollection();
        base.SetMainObjects(objects);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(input, (LanvoDex.PdfDocumentBase)this);
        // An invalid cross-reference table is rebuilt by scanning the stream, and the rebuilt
        // entries are merged into the existing table before it is installed.
        if (!crossTable.GetCrossReference().IsValid)
        {
            CrossReferenceRepairer repairer = new CrossReferenceRepairer(input, crossTable.GetCrossReference());
            Dictionary<long, CrossReferenceTable.ObjectInformation> rebuilt = repairer.Rebuild();
            crossTable.GetCrossReference().Merge(rebuilt, crossTable);
        }
        base.SetCrossTable(crossTable);
        // Encryption is checked after the cross table is installed but before the catalog is
        // created, so the encryptor is already set on the cross table when catalog objects are
        // read.
        isSecured = CheckEncryption();
        base.SetCatalog(CreateCatalog());
        // Document information comes after the catalog, because it uses isSecured and the
        // catalog's XMP metadata; the version is read after that, and it may turn off incremental
        // updates.
        ReadDocumentInformation();
        UpdateVersion();
        CheckTaggedStructure();
        if (Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            IPdfPrimitive value = Catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 13));
            if (value is PdfBoolean && (value as PdfBoolean).GetValue())
            {
                CheckUnsupportedFeatures();
            }
        }
    }

    private void CheckUnsupportedFeatures()
    {
    }

    /// <summary>
    /// Checks whether the document has tagged structure in it.
    /// </summary>
    private void CheckTaggedStructure()
    {
        // TaggedPdf is set only when the mark-info dictionary has the flag; otherwise
        // FileStructure keeps its current value.
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().Get(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            PdfBoolean marked = markInfo.Get(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// Sets the pdf version of the file structure.
    /// </summary>
    private void UpdateVersion()
    {
        // Called with true, so a header that maps to 1.2 also turns off incremental update for
        // later saves.
        FileStructure.Version = ReadVersion(true);
    }

    /// <summary>
    /// Computes PDF file version.
    /// </summary>
    /// <returns>Returns Pdf version.</returns>
    private LanvoDex.PdfVersion ReadVersion(bool updateStructure)
    {
        // 1.5 is returned when the first token lacks the expected prefix, when no second token
        // follows, or when the token is not in versionMap.
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        PdfLexer lexer = new PdfLexer(documentStream);
        // The lexer starts at position 0, so the header is read no matter where documentStream was
        // left.
        lexer.SetPosition(0L);
        string token = lexer.ReadNextToken();
        if (!token.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 1)))
        {
            return version;
        }
        token = lexer.ReadNextToken();
        if (token == null)
        {
            return version;
        }
        if (versionMap == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(8);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 0);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 1);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 2);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 3);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 4);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 5);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 6);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 7);
            versionMap = map;
        }
        int index;
        if (versionMap.TryGetValue(token, out index))
        {
            switch (index)
            {
                case 0:
                    version = LanvoDex.PdfVersion.Version1_0;
                    break;
                case 1:
                    version = LanvoDex.PdfVersion.Version1_1;
                    break;
                case 2:
                    version = LanvoDex.PdfVersion.Version1_2;
                    // Only a 1.2 header changes FileStructure, and only when updateStructure is
                    // true, which keeps Save's version check free of side effects.
                    if (updateStructure)
                    {
                        FileStructure.IncrementalUpdate = false;
                    }
                    break;
                case 3:
                    version = LanvoDex.PdfVersion.Version1_3;
                    break;
                case 4:
                    version = LanvoDex.PdfVersion.Version1_4;
                    break;
                case 5:
                    version = LanvoDex.PdfVersion.Version1_5;
                    break;
                case 6:
                    version = LanvoDex.PdfVersion.Version1_6;
                    break;
                case 7:
                    version = LanvoDex.PdfVersion.Version1_7;
                    break;
            }
        }
        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        // The raw catalog dictionary is wrapped in a PdfCatalog, and PdfObjects.ReplaceObject puts
        // the wrapper in its place, so the protection check runs on the wrapper.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
        PdfObjects.ReplaceObject(CrossTable.GetCatalogDictionary(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            DetectProtection(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Each tested catalog entry may be an indirect reference or an inline dictionary, and both are
    /// handled the same way; a hit on either of the two keys sets IsEncrypted, and the second check
    /// runs only if the first found nothing.
    /// </summary>
    private void DetectProtection(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)))
        {
            if (catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfReference)
            {
                PdfReference reference = catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfReference;
                PdfDictionary entry = reference.GetObject() as PdfDictionary;
                if (entry != null
                    && (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) || entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1))))
                {
                    IsEncrypted = true;
                }
            }
            else if (catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfDictionary;
                if (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) || entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)))
                {
                    IsEncrypted = true;
                }
            }
        }
        if (!IsEncrypted && catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)))
        {
            if (catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfReference)
            {
                PdfReference reference = catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfReference;
                PdfDictionary entry = reference.GetObject() as PdfDictionary;
                if (entry != null
                    && (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) || entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1))))
                {
                    IsEncrypted = true;
                }
            }
            else if (catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfDictionary;
                if (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) || entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)))
                {
                    IsEncrypted = true;
                }
            }
        }
    }

    /// <summary>
    /// Initializes the basic information.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionary information = null;
        // An info entry that is not a reference is wrapped in a PdfReference so that both forms go
        // through the same Dereference call.
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().Get(LanvoDex.Actions.PdfNamedAction.b("", 17));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                information = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                information = PdfCrossTable.Dereference(reference) as PdfDictionary;
            }
        }
        // Only secured documents that carry XMP metadata have their information entries brought in
        // line with it: each present entry is overwritten when the matching XMP value is non-empty
        // and differs.
        if (information != null && isSecured && Catalog.GetMetadata() != null)
        {
            LanvoDex.Xmp.XmpMetadata metadata = Catalog.GetMetadata();
            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (information.Get(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).GetValue())
            {
                information.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfString(metadata.PDFSchema.GetProducer()));
            }
            // The first creator item is used, and the entry is replaced only when the item list is
            // not null and that item is not empty.
            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17))
                && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (information.Get(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).GetValue())
            {
                information.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfString(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }
            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (information.Get(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).GetValue())
            {
                information.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }
            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (information.Get(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).GetValue())
            {
                information.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }
            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (information.Get(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).GetValue())
            {
                // Dates are compared through DateTime.ToString, and stored using the format string
                // passed to ToString.
                System.DateTime createDate = metadata.BasicSchema.GetCreateDate();
                information.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfString(createDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", 17))));
            }
            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (information.Get(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).GetValue())
            {
                System.DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                information.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfString(modifyDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", 17))));
            }
        }
        if (information != null)
        {
            // The information dictionary is wrapped, and the wrapper's element replaces the raw
            // dictionary in PdfObjects.
            documentInformation = new LanvoDex.PdfDocumentInformation(information, Catalog);
            PdfObjects.ReplaceObject(information, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        if (encryptDictionary != null)
        {
            // A missing password is treated as an empty string, so files that need no open
            // password can still be opened.
            if (openPassword == null)
            {
                openPassword = string.Empty;
            }
            // The trailer ID array is required, and a missing one throws before any
            // authentication; the first ID string is passed to Authenticate.
            IPdfPrimitive idEntry = trailer.Get(LanvoDex.Actions.PdfNamedAction.b("", 9));
            if (idEntry == null)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
            PdfArray ids = idEntry as PdfArray;
            PdfString firstId = ids.GetItem(0) as PdfString;
            encrypted = true;
            StandardSecurityHandler encryptor = new StandardSecurityHandler();
            // The optional boolean is applied before ReadFromDictionary, so the handler has it
            // while it reads the rest of the dictionary.
            if (encryptDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9)))
            {
                encryptor.SetEncryptMetadata((encryptDictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfBoolean).GetValue());
            }
            encryptor.ReadFromDictionary(encryptDictionary);
            // On a wrong password the document is closed with force before the exception is
            // thrown, which releases the owned stream before construction fails.
            if (!encryptor.Authenticate(openPassword, firstId))
            {
                Close(true);
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
            // The encrypt dictionary is marked as not encrypted, and the authenticated handler is
            // installed both as the document's security and as the cross table's encryptor.
            encryptDictionary.SetEncrypted(false);
            LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return encrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 13))) as PdfDictionary;
        // Starts as an empty array so that a missing form dictionary counts as having zero fields
        // in the test below.
        PdfArray fields = new PdfArray();
        if (formDictionary != null && formDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            fields = formDictionary.Get(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfArray;
        }
        // When the catalog has the entry but no fields were found, the catalog entry is
        // dereferenced once more and that result is returned.
        if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)) && fields.GetCount() == 0)
        {
            formDictionary = PdfCrossTable.Dereference(catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 13))) as PdfDictionary;
        }
        return formDictionary;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Returns null when the entry is missing or is not a dictionary, which sends the
        // Attachments getter to CreateAttachments.
        return PdfCrossTable.Dereference(catalog.Get(LanvoDex.Actions.PdfNamedAction.b("", 13))) as PdfDictionary;
    }

    private void AppendChanges(PdfWriter writer)
    {
        writer.SetDocument((LanvoDex.PdfDocumentBase)this);
        // Page labels are applied before the cross table is saved, so the label objects are part
        // of what is written.
        if (hasPageNumbers)
        {
            ApplyPageNumbers();
        }
        CrossTable.Save(writer);
        // The writer's state after saving is recorded as the document's saved state.
        SavedDocumentState state = new SavedDocumentState(writer);
        base.SetSavedState(state);
    }

    private void CopyOriginal(PdfWriter writer)
    {
        // The whole document is read into one array, so the int cast limits it to 2 GB, and
        // documentStream is left positioned at its end.
        long length = documentStream.Length;
        byte[] data = new byte[length];
        documentStream.Position = 0L;
        documentStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    private System.IO.Stream TrimStream(System.IO.Stream input)
    {
        // Reads the whole input from position 0, which needs a seekable stream with a known
        // Length.
        byte[] data = new byte[input.Length];
        input.Position = 0L;
        input.Read(data, 0, data.Length);
        int last = data.Length - 1;
        // Trailing zero bytes are dropped; for example, 10 bytes that end in three zeros are
        // copied as 7 bytes.
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        System.Array.Copy(data, trimmed, last + 1);
        // The returned stream is left positioned at its end after the write, and the readers seek
        // on their own before reading.
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        data = null;
        trimmed = null;
        return result;
    }
}
