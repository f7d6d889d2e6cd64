internal partial class PdfFileDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
    /// <summary>
    /// Shared by all instances and built lazily on the first GetVersion call. It maps each header
    /// version token to an index from 0 to 7, which the switch in GetVersion turns into a
    /// PdfVersion value.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> versionNames;

    /// <summary>
    /// CheckDocumentFlags reads this flag after its first pass, and once it is true the second pass
    /// is skipped.
    /// </summary>
    internal bool GetDirtyFlag()
    {
        return this.dirtyFlag;
    }
    internal void SetDirtyFlag(bool value)
    {
        this.dirtyFlag = value;
    }
    public override LanvoDex.PdfPageNumber GetPageNumber()
    {
        return this.pageNumber;
    }
    /// <summary>
    /// Each call appends the value to a lazily created collection instead of replacing anything.
    /// The flag makes WriteDocument call RebuildPageNumbers on the next save, where entry i of the
    /// collection is paired with the i-th top-level kid of the page tree.
    /// </summary>
    public override void SetPageNumber(LanvoDex.PdfPageNumber value)
    {
        // The collection is created on first use, so a document that never had page numbers set
        // keeps a null collection and RebuildPageNumbers is never reached.
        if (this.pageNumbers == null)
        {
            this.pageNumbers = new LanvoDex.PdfPageNumberCollection();
        }

        // The flag is set before the add, so even a null value marks the page labels for a
        // rebuild. RebuildPageNumbers substitutes a default PdfPageNumber for null entries.
        this.pageNumbersChanged = true;
        this.pageNumbers.Add(value);
    }
    internal string GetFileName()
    {
        return this.fileName;
    }
    internal void SetFileName(string value)
    {
        this.fileName = value;
    }
    /// <summary>
    /// Built once and cached. If the catalog has no names dictionary, CreateAttachments makes an
    /// empty collection wired into a new one. Otherwise the existing names dictionary is wrapped
    /// and the collection is registered with the catalog.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection GetAttachments()
    {
        if (this.attachments == null)
        {
            PdfDictionary names = this.GetNames();
            if (names == null)
            {
                // CreateAttachments assigns this.attachments itself, so the field is returned here
                // rather than the method's return value.
                CreateAttachments();
                return this.attachments;
            }

            this.attachments = new LanvoDex.Attachments.PdfAttachmentCollection(names, CrossTable);

            // Registering the loaded collection with the catalog means later edits to it are the
            // ones written back when the catalog is saved.
            Catalog.SetAttachments(this.attachments);
        }
        return this.attachments;
    }
    /// <summary>
    /// Only RGB, CMYK and GrayScale are reported as stored. Any other value in the field, including
    /// the enum's default if it is none of the three, is reported as RGB.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace GetColorSpace()
    {
        if (this.colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB || this.colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK ||
            this.colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale)
        {
            return this.colorSpace;
        }
        return LanvoDex.Graphics.PdfColorSpace.RGB;
    }
    /// <summary>
    /// Normalises the same way as the getter, so after any call the field holds one of the three
    /// supported values. Unsupported spaces silently become RGB rather than throwing.
    /// </summary>
    public override void SetColorSpace(LanvoDex.Graphics.PdfColorSpace value)
    {
        if (value == LanvoDex.Graphics.PdfColorSpace.RGB || value == LanvoDex.Graphics.PdfColorSpace.CMYK ||
            value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
        {
            this.colorSpace = value;
        }
        else
        {
            this.colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
        }
    }
    /// <summary>
    /// LoadForm reads this flag when the document has no form dictionary, to decide whether to
    /// create an empty form or leave the form null.
    /// </summary>
    public bool IsCompressed()
    {
        return this.compressed;
    }
    public void SetCompressed(bool value)
    {
        this.compressed = value;
    }
    /// <summary>
    /// Loaded once and cached in this.form. With no form dictionary, a compressed document gets a
    /// new empty form that is stored as a reference in the catalog and registered with it, while an
    /// uncompressed one returns null. An existing dictionary is wrapped, and unless field loading
    /// is suppressed, each page is asked to load its field widgets.
    /// </summary>
    public override LanvoDex.Fields.PdfForm LoadForm()
    {
        if (this.form == null)
        {
            PdfDictionary acroForm = this.GetAcroForm();
            if (acroForm == null)
            {
                if (this.IsCompressed())
                {
                    this.form = new LanvoDex.Widget.PdfFormWidget(this.CrossTable);
                    Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfReference(this.form));
                    Catalog.SetForm(this.form);
                }

                // Reached with a null form when the document isn't compressed. Callers must handle
                // a null result, unlike GetForm, which always creates one.
                return this.form;
            }

            this.form = new LanvoDex.Widget.PdfFormWidget(acroForm, CrossTable);
            // The catalog is told about the form before the pages load their field widgets, so the
            // form is already registered when that happens.
            Catalog.SetForm(this.form);

            if (!LanvoDex.PdfPageBase.SuppressFieldLoading)
            {
                // The pages walked belong to the document that owns the form's cross table. Pages
                // that are not PdfPageWidget instances are skipped because only they have
                // LoadFieldWidgets.
                for (int i = 0; i < (this.form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
                {
                    if ((this.form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] is LanvoDex.PdfPageWidget)
                    {
                        ((this.form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as LanvoDex.PdfPageWidget).LoadFieldWidgets();
                    }
                }
            }
        }
        return this.form;
    }
    /// <summary>
    /// Cached after the first call. An outline entry in the catalog is dereferenced, wrapped and
    /// loaded immediately. Without one, CreateBookmarks registers a new empty collection in the
    /// catalog, so later saves write it out.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection GetBookmarks()
    {
        if (this.bookmarks == null)
        {
            if (Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            {
                PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 13))) as PdfDictionary;
                this.bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                this.bookmarks.Load();
            }
            else
            {
                this.bookmarks = CreateBookmarks();
            }
        }
        return this.bookmarks;
    }
    /// <summary>
    /// An explicit value set here takes priority. GetConformanceLevel returns any non-None value
    /// directly without inspecting the document.
    /// </summary>
    public override void SetConformanceLevel(LanvoDex.PdfConformanceLevel value)
    {
        this.conformanceLevel = value;
    }
    /// <summary>
    /// When the stored level is None, the level is derived from the output intents array and then,
    /// if needed, from the XMP metadata. The result is cached in the field, so after a non-None
    /// answer later calls skip detection even if the document changes.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel GetConformanceLevel()
    {
        if (this.conformanceLevel != LanvoDex.PdfConformanceLevel.None)
        {
            return this.conformanceLevel;
        }

        PdfArray outputIntents = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfArray;
        if (outputIntents != null)
        {
            // Elements that are not dictionaries are skipped. The first intent that matches either
            // test ends the loop, so the earliest match decides between Pdf_A1B and Pdf_X1A2001.
            for (int i = 0; i < outputIntents.GetCount(); i++)
            {
                PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }

                PdfName subtype = intent.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfName;
                if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 18))
                {
                    this.conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                    break;
                }

                // The Pdf_X1A2001 result needs two things: a matching intent subtype, and a
                // matching version string in the document information dictionary.
                if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 18)
                    && DocumentInformation.Dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 18)))
                {
                    PdfString version = DocumentInformation.Dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfString;
                    if (version.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 18))
                    {
                        this.conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // XMP is consulted when there is no intents array, and also to confirm an A1B result. If
        // no XMP entry matches, the level falls back to None, even when the intents had suggested
        // A1B.
        if (outputIntents == null || this.conformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1B)
        {
            string partName = LanvoDex.Actions.PdfNamedAction.b("", 18);
            string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 18);
            System.Xml.XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Only two levels below the XMP root are searched: each child of the root, then each
            // grandchild. The found flag carries the inner break out to the outer loop.
            foreach (System.Xml.XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (System.Xml.XmlNode child in node.ChildNodes)
                {
                    // The XmlAttributeCollection indexer returns null for a missing attribute,
                    // hence the null checks before comparing values.
                    System.Xml.XmlAttribute part = child.Attributes[partName];
                    System.Xml.XmlAttribute conformance = child.Attributes[conformanceName];
                    if (part != null && conformance != null
                        && part.Value == LanvoDex.Actions.PdfNamedAction.b("", 18)
                        && conformance.Value == LanvoDex.Actions.PdfNamedAction.b("", 18))
                    {
                        this.conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    // This second form matches the values written as child elements rather than
                    // attributes. The XmlNode indexer child[name] returns the first child element
                    // with that name.
                    if (child.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 18))
                        && child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 18)
                        && child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 18))
                    {
                        this.conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    break;
                }
            }

            // Resetting to None here keeps an unconfirmed A1B from being cached.
            if (!found)
            {
                this.conformanceLevel = LanvoDex.PdfConformanceLevel.None;
            }
        }
        return this.conformanceLevel;
    }
    /// <summary>
    /// OpenFile supplies a file stream. The private constructor copies it into a trimmed memory
    /// stream and disposes the file stream, so the document works on the copy. The path is kept so
    /// SaveToFile can write the result back to disk.
    /// </summary>
    public PdfFileDocument(string path) : this(OpenFile(path), true)
    {
        this.ownsStream = true;
        this.filePath = path;
    }
    /// <summary>
    /// Unlike the path-only constructor, this goes through the public stream-and-password
    /// constructor. That constructor does no trimming, so the opened file stream itself becomes the
    /// document stream, and ownsStream makes Dispose close it.
    /// </summary>
    public PdfFileDocument(string path, string password) : this(OpenFile(path), password)
    {
        this.ownsStream = true;
        this.SetFileName(password);
        this.filePath = path;
    }
    /// <summary>
    /// The array is wrapped by CreateStream, then copied and trimmed. The wrapper is disposed by
    /// the private constructor because disposeSource is true.
    /// </summary>
    public PdfFileDocument(byte[] data) : this(CreateStream(data), true)
    {
        this.ownsStream = true;
    }
    public PdfFileDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        this.SetFileName(password);
        this.ownsStream = true;
    }
    /// <summary>
    /// The buffer stream is created before the null check and is later used by SaveToFile as a
    /// scratch target. The source is fully read into a trimmed copy first, so it can be disposed
    /// before Load parses the copy.
    /// </summary>
    private PdfFileDocument(System.IO.Stream stream, bool disposeSource)
    {
        this.bufferStream = new System.IO.MemoryStream();

        if (stream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        System.IO.Stream trimmed = this.TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }

        Load(trimmed);
    }
    /// <summary>
    /// The caller's stream is copied into a trimmed memory stream and never disposed here.
    /// ownsStream therefore refers to the internal copy, which Dispose closes, while the caller
    /// keeps ownership of its own stream.
    /// </summary>
    public PdfFileDocument(System.IO.Stream stream)
    {
        this.bufferStream = new System.IO.MemoryStream();

        if (stream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }

        System.IO.Stream trimmed = this.TrimTrailingZeros(stream);
        Load(trimmed);
        this.ownsStream = true;
    }
    /// <summary>
    /// The caller's stream becomes the document stream directly, with no trimming. The password
    /// must be stored before Load because ReadSecurity checks it. ownsStream is not set here, so
    /// when this constructor is called directly, Dispose leaves the caller's stream open.
    /// </summary>
    public PdfFileDocument(System.IO.Stream stream, string password)
    {
        this.bufferStream = new System.IO.MemoryStream();

        if (stream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        if (password == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        this.password = password;
        Load(stream);
    }
    /// <summary>
    /// The finalizer skips the page renderings, which are managed objects, but still closes the
    /// document stream if it is owned.
    /// </summary>
    ~PdfFileDocument()
    {
        this.Dispose(false);
    }
    /// <summary>
    /// Fails early with ArgumentNullException for a null path and ArgumentException for a missing
    /// file. Files with the read-only attribute are opened for reading only. Others are tried
    /// read-write with FileShare.Read, and an IOException, such as another handle locking the file,
    /// falls back to a read-only stream.
    /// </summary>
    private static System.IO.Stream OpenFile(string path)
    {
        if (path == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        if (!System.IO.File.Exists(path))
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        System.IO.FileInfo file = new System.IO.FileInfo(path);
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
    /// <summary>
    /// MemoryStream(byte[]) wraps the caller's array without copying and cannot grow. The private
    /// constructor copies it right away, so later changes to the array don't affect the loaded
    /// document.
    /// </summary>
    private static System.IO.Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }

        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);

        return stream;
    }
    /// <summary>
    /// First renders a full save into the scratch buffer stream, then writes into the document
    /// stream, which must be writable or a PdfException is thrown. An incremental update appends
    /// after the existing bytes, while a full save rewrites from position 0. When a file path is
    /// known, the whole document stream is then copied to that file.
    /// </summary>
    public void SaveToFile()
    {
        Save(this.bufferStream);

        if (!this.documentStream.CanWrite)
        {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

        using (PdfWriter writer = new PdfWriter(this.documentStream))
        {
            // The writer is positioned at the current end, so WriteDocument adds its sections
            // after the original bytes instead of overwriting them.
            if (this.FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                WriteDocument(writer);
            }
            else
            {
                writer.SetPosition(0);
                Save(this.documentStream);
            }

            // Documents opened from a path work on an in-memory copy, so the changes reach disk
            // only through this copy. Documents opened from streams or arrays have no path and are
            // left only in the stream.
            if (!string.IsNullOrEmpty(this.filePath))
            {
                // FileMode.Open with write access writes from the start of the existing file
                // without truncating it first.
                using (System.IO.FileStream file = new System.IO.FileStream(this.filePath, System.IO.FileMode.Open, System.IO.FileAccess.Write))
                {
                    int length = (int)this.documentStream.Length;
                    this.documentStream.Position = 0;

                    byte[] buffer = new byte[length];
                    this.documentStream.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
            }
        }
    }
    /// <summary>
    /// Idempotent. It creates an empty form only when none is cached, stores it as a reference in
    /// the catalog and registers it with the catalog, so a later save includes it.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (this.form == null)
        {
            this.form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 6), new PdfReference(this.form));
            Catalog.SetForm(this.form);
        }
    }
    /// <summary>
    /// Argument problems throw ArgumentException. A form with no fields, or a missing field, throws
    /// ApplicationException outside the try, so those are not rewrapped. The signature dictionary
    /// may be inline or referenced, and a missing one returns false. The signed bytes come from the
    /// byte-range array, and any failure inside the try becomes an ArgumentException that names the
    /// signature.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        if (signatureName == "")
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        // This is an explicit cast, so a Form of another type throws InvalidCastException before
        // any checks run.
        LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
            }

            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
            }
        }

        LanvoDex.Widget.PdfSignatureFieldWidget field = this.FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 15), signatureName));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfReference)
            {
                signature = (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfReference).GetObject() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfDictionary;
            }

            if (signature == null)
            {
                return false;
            }

            // A second lookup is tried when the first entry is not an array, so either of two
            // entries can supply the byte range.
            PdfArray byteRange = signature.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = signature.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfArray;
            }

            byte[] signedData = this.ReadByteRange(byteRange);
            // FindNextSignatureField returns the matched field itself when it is last in the list.
            // In that case its name entry equals signatureName, so the signature's own byte range
            // is used below.
            LanvoDex.Widget.PdfSignatureFieldWidget nextField = this.FindNextSignatureField(formWidget, signatureName);
            PdfDictionary nextDictionary = null;
            if (nextField != null)
            {
                nextDictionary = nextField.Dictionary;
            }

            // When the following field carries a different name, the signature is checked against
            // the following field's byte range instead of its own. For fields [A, B] and
            // signatureName A, B's ranges are read and passed to Verify.
            if (nextDictionary != null && nextDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) != null
                && (nextDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfString).GetValue() != signatureName)
            {
                PdfArray nextRange = nextDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfArray;
                if (nextRange == null)
                {
                    nextRange = nextDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfArray;
                }

                byte[] nextData = this.ReadByteRange(nextRange);
                return PdfCryptoHelper.FromDictionary(signature).Verify(nextData);
            }

            return PdfCryptoHelper.FromDictionary(signature).Verify(signedData);
        }
        catch (System.Exception)
        {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 15), signatureName));
        }
    }
    /// <summary>
    /// Walks the fields in order, skipping non-signature fields. A field matches either when its
    /// Signature object carries the name, or when its dictionary holds a string entry equal to it.
    /// The first match wins, and null means no signature field has that name.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget formWidget, string signatureName)
    {
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }

            // A field with no dictionary or no name entry cannot match on the dictionary test, so
            // the loop moves on without reading it.
            if (dictionary == null || dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 8)) == null)
            {
                continue;
            }

            if ((dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfString).GetValue() == signatureName)
            {
                return field;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns true as soon as a signature field's dictionary holds an array of dictionaries, one
    /// of which has a given string entry equal to a given value. Failing that, it reports whether a
    /// dictionary in the catalog contains a given key. A null or empty field list on an existing
    /// form throws ApplicationException.
    /// </summary>
    internal bool HasSignatures()
    {
        LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            }

            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19)))
            {
                PdfArray references = PdfCrossTable.Dereference(dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfArray;
                // foreach casts each element to PdfDictionary, so any other element type in the
                // array throws InvalidCastException.
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19))
                        && (PdfCrossTable.Dereference(reference.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfString).GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 19))
                    {
                        return true;
                    }
                }
            }
        }

        // The as cast gives null when the catalog entry is not a dictionary, and that case returns
        // false.
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }

        return permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }
    /// <summary>
    /// Applies the same traversal as HasSignatures, removing each signature field whose referenced
    /// dictionaries hold the matching string entry. It then removes a key from a catalog dictionary
    /// when present.
    /// </summary>
    internal void RemoveSignatureField()
    {
        LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
            }

            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                PdfArray references = PdfCrossTable.Dereference(dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 0))) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 0))
                        && (PdfCrossTable.Dereference(reference.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 0))) as PdfString).GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 0))
                    {
                        formWidget.FieldsWidget.Remove(field);
                    }
                }
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 0))) as PdfDictionary;

        if (permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            permissions.Remove(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
    }
    /// <summary>
    /// Finds the first signature field matching the name, by dictionary entry first and then by its
    /// Signature object, and returns the element after it cast to a signature field. If the match
    /// is last, it returns the match itself. With no match, the result is the last element cast.
    /// For [S1, T, S2], a match on S1 returns null because T is not a signature field, and a match
    /// on S2 returns S2.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(LanvoDex.Widget.PdfFormWidget formWidget, string signatureName)
    {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            // A missing dictionary or name entry makes the match false without reading the entry,
            // so the check falls through to the Signature object.
            bool matches = dictionary != null
                && dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 18)) != null
                && (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfString).GetValue() == signatureName;

            if (!matches)
            {
                if (field.Signature == null || field.Signature.SignatureName != signatureName)
                {
                    continue;
                }
            }

            if (i != formWidget.FieldsWidget.Count - 1)
            {
                return formWidget.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            }

            return field;
        }
        return field;
    }
    /// <summary>
    /// Finds the first signature field matched by its dictionary name or its Signature object, then
    /// loads its signature dictionary, inline or referenced. A PdfNull entry gives null, meaning no
    /// data. Otherwise the crypto helper's data is returned. Any failure in the try becomes
    /// ArgumentException, and an unmatched name returns null rather than throwing.
    /// </summary>
    internal byte[] GetSignatureData(string signatureName)
    {
        if (signatureName == null)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        if (signatureName == "")
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
            }

            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) != null
                && (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfString).GetValue() == signatureName;

            if (!matches)
            {
                if (field.Signature == null || field.Signature.SignatureName != signatureName)
                {
                    continue;
                }
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) is PdfReference)
                {
                    signature = (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfReference).GetObject() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfDictionary;
                }

                IPdfPrimitive contents = signature.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7));
                // An entry that is explicitly PdfNull is treated as having no data and gives null,
                // instead of being passed to the crypto helper.
                if (contents is PdfNull)
                {
                    return null;
                }

                return PdfCryptoHelper.FromDictionary(signature).GetData();
            }
            catch
            {
                throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 7), signatureName));
            }
        }
        return null;
    }
    /// <summary>
    /// Unlike GetSignatureData, this matches only on the string name entry in the field dictionary,
    /// so a field known only through its Signature object is not found. The result is the bytes of
    /// a string entry in the signature dictionary. A missing signature dictionary or entry surfaces
    /// as ArgumentException.
    /// </summary>
    internal byte[] GetSignatureHash(string signatureName)
    {
        if (signatureName == null)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        if (signatureName == "")
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
            }

            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) == null)
            {
                continue;
            }

            if ((dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfString).GetValue() != signatureName)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) is PdfReference)
                {
                    signature = (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfReference).GetObject() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfDictionary;
                }

                return (signature.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfString).GetBytes();
            }
            catch
            {
                throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 7), signatureName));
            }
        }
        return null;
    }
    /// <summary>
    /// The array holds start and length pairs, and a trailing odd element is ignored because the
    /// count is halved with integer division. The first pass checks that every slice is
    /// non-negative and lies inside the stream, and that their total fits. The second pass reads
    /// the slices back to back. For [0, 100, 200, 50] on a 300-byte stream, 150 bytes are returned:
    /// bytes 0 to 99 followed by 200 to 249.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = this.documentStream.Length;
        long total = 0;
        int i = 0;
        for (i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetElement(2 * i) as PdfNumber).GetIntValue();
            int count = (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
            // The sum is computed in long so a large start plus count can't overflow int before it
            // is compared with the stream length.
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new System.ArgumentOutOfRangeException("byteRange");
            }

            total += count;
        }

        if (total > streamLength)
        {
            throw new System.ArgumentOutOfRangeException("byteRange");
        }

        byte[] data = new byte[total];
        int offset = 0;

        for (i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int count = (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
            this.ReadFromStream(data, (byteRange.GetElement(2 * i) as PdfNumber).GetIntValue(), offset, count);
            offset += count;
        }
        return data;
    }
    /// <summary>
    /// Saves and restores the stream position, so reading signed ranges doesn't disturb any reader
    /// positioned on the same stream. The return value is the byte count that Stream.Read actually
    /// delivered.
    /// </summary>
    private int ReadFromStream(byte[] buffer, int position, int offset, int count)
    {
        long current = this.documentStream.Position;
        this.documentStream.Seek(position, System.IO.SeekOrigin.Begin);
        int read = this.documentStream.Read(buffer, offset, count);
        this.documentStream.Seek(current, System.IO.SeekOrigin.Begin);

        return read;
    }
    /// <summary>
    /// Replaces any cached collection with a new empty one and attaches it as the embedded files of
    /// the catalog's names dictionary. Calling it on a document that already has attachments leaves
    /// this.attachments pointing at the new, empty collection.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
    {
        this.attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.CreateNamesDictionary();
        Catalog.GetNamesDictionary().SetEmbeddedFiles(this.attachments);
        return this.attachments;
    }
    /// <summary>
    /// Replaces the cached collection with an empty one and stores a reference to it in the
    /// catalog, so the next save writes the new outline.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
    {
        this.bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfReference(this.bookmarks));
        return this.bookmarks;
    }
    /// <summary>
    /// A full rebuild happens in four cases: encryption was turned on or off, the loaded encryptor
    /// changed, incremental updates are disabled, or the header version differs from
    /// FileStructure.Version. A rebuild writes through a fresh cross table over the same stream and
    /// encrypt dictionary. Otherwise the original bytes are copied and the changes are appended.
    /// </summary>
    public override void Save(System.IO.Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareForSave();

            // GetVersion(false) reads the header again without touching IncrementalUpdate. A 1.2
            // file had incremental updates turned off at load by ReadVersion, so it always takes
            // the rebuild path.
            bool rebuild = this.Security.Enabled != this.isEncrypted
                || (this.isEncrypted && this.Security.Encryptor.IsChanged())
                || !this.FileStructure.IncrementalUpdate
                || this.GetVersion(false) != this.FileStructure.Version;

            if (rebuild)
            {
                PdfCrossTable crossTable = this.CrossTable;
                base.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
                this.CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // The loaded cross table is restored even if writing throws, so the document
                    // remains usable after a failed save.
                    base.SetCrossTable(crossTable);
                }
            }
            else
            {
                this.WriteOriginalData(writer);
                WriteDocument(writer);
            }
        }
    }
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields)
    {
        // A form is created only when there is at least one field to add. An empty list with no
        // form leaves the document unchanged.
        if (fields.Count > 0 && this.Form == null)
        {
            this.EnsureFormWidget();
        }

        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            LanvoDex.Fields.PdfField field = fields[i];
            this.Form.Fields.Add(field, page);
        }
    }
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> references)
    {
        LanvoDex.PdfPageBase clone = this.Pages.ClonePage(document, page, references);
        return clone;
    }
    /// <summary>
    /// Cached after the first call. ReadInformation normally fills the field at load time, so the
    /// trailer lookup here runs only when the trailer had no usable information dictionary then. In
    /// that case the base class's information is used.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation GetDocumentInformation()
    {
        if (this.documentInformation == null)
        {
            PdfDictionary trailer = this.CrossTable.GetTrailer();
            PdfDictionary information = PdfCrossTable.Dereference(trailer.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 17))) as PdfDictionary;
            if (information != null)
            {
                this.documentInformation = new LanvoDex.PdfDocumentInformation(information, Catalog);
            }
            else
            {
                this.documentInformation = base.DocumentInformation;
            }
        }
        return this.documentInformation;
    }
    /// <summary>
    /// Unlike LoadForm, this creates an empty form through EnsureFormWidget whenever Form is not a
    /// PdfFormWidget, instead of returning null.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        LanvoDex.Widget.PdfFormWidget formWidget = Form as LanvoDex.Widget.PdfFormWidget;

        if (formWidget == null)
        {
            this.EnsureFormWidget();
        }
        return this.Form;
    }
    public override void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }
    void System.IDisposable.Dispose()
    {
        this.Dispose();
    }
    /// <summary>
    /// The disposed flag makes repeated calls no-ops and is set before any cleanup. Page renderings
    /// are disposed only on the explicit path. An owned document stream is closed on both paths.
    /// Cleared references make later use of the form, pages or bookmarks fail instead of touching
    /// closed resources.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }

        this.disposed = true;

        if (disposing)
        {
            // Each page's rendering object is released. Pages that never rendered have a null
            // RenderPage and are skipped.
            if (Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    LanvoDex.PdfPageBase page = Pages[i];
                    PdfPageRendering rendering = page.RenderPage;
                    if (rendering != null)
                    {
                        rendering.Dispose();
                    }
                }
            }
        }

        if (this.ownsStream)
        {
            if (this.documentStream != null)
            {
                this.documentStream.Close();
                this.documentStream.Dispose();
            }
        }

        this.documentStream = null;
        this.form = null;
        this.MPages = null;
        this.bookmarks = null;
    }
    /// <summary>
    /// Sections are cleared and the base is closed, then Dispose runs. A closed document therefore
    /// cannot be saved or reopened through this instance.
    /// </summary>
    public override void Close(bool completely)
    {
        this.m_sections = null;
        base.Close(completely);
        Dispose();
    }
    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the stream, cross table, catalog wrappers
    /// and caches with this instance. Disposing either one closes an owned stream for both.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }
    /// <summary>
    /// Gets or creates a page-labels dictionary in the catalog and gives it a fresh numbers array,
    /// discarding any previous contents. Each top-level kid of the page tree adds a start index and
    /// the matching page number's element. With kids of 3 and 2 pages, the array becomes [0, N0, 3,
    /// N1]. pageNumbers must hold at least one entry per top-level kid.
    /// </summary>
    internal void RebuildPageNumbers()
    {
        PdfDictionary pageLabels = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfDictionary;

        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 1), pageLabels);
        }

        PdfArray numbers = new PdfArray();
        pageLabels.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 1), numbers);

        IPdfPrimitive pagesEntry = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfArray;

        int pageIndex = 0;

        for (int i = 0; i < kids.GetCount(); i++)
        {
            LanvoDex.PdfPageNumber number = this.pageNumbers[i];
            if (number == null)
            {
                number = new LanvoDex.PdfPageNumber();
            }

            // The start index is added before pageIndex advances, so each label begins at the
            // first page covered by its kid.
            numbers.Add(new PdfNumber(pageIndex));

            PdfReference kidReference = kids.GetElement(i) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;

            PdfArray kidPages = kid.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfArray;
            // Each top-level kid is read as an intermediate node with its own kids array, and its
            // length sets where the next label starts.
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)number).GetElement());
        }
    }
    internal override bool IsEncrypted()
    {
        return this.isEncrypted;
    }
    /// <summary>
    /// The stream must be readable and seekable, because parsing seeks around it and saving copies
    /// it. The cross table is created and linked before ReadSecurity, which needs its trailer and
    /// encrypt dictionary and installs the encryptor. The catalog must exist before ReadInformation
    /// and ReadMarkInfo use it. ReadVersion reads the header bytes.
    /// </summary>
    private void Load(System.IO.Stream stream)
    {
        if (!stream.CanRead)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3), LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        if (!stream.CanSeek)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3), LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        this.documentStream = stream;
        PdfHeader header = new PdfHeader();
        base.SetHeader(header);
        this.m_sections = new LanvoDex.PdfSectionCollection(this);

        PdfCrossTable crossTable = new PdfCrossTable(stream);
        crossTable.SetDocument(this);
        base.SetCrossTable(crossTable);

        // isEncrypted records how the file was loaded. Save compares it with Security.Enabled to
        // detect when encryption was added or removed.
        this.isEncrypted = ReadSecurity();
        base.SetCatalog(ReadCatalog());
        ReadInformation();
        ReadVersion();
        ReadMarkInfo();
    }
    /// <summary>
    /// Copies a boolean from a dictionary in the catalog into FileStructure.TaggedPdf. When the
    /// dictionary or entry is absent, the existing setting is kept.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetItem(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfDictionary;

        if (markInfo != null)
        {
            if (markInfo.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                PdfBoolean marked = markInfo.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfBoolean;

                FileStructure.TaggedPdf = marked.GetValue();
            }
        }
    }
    /// <summary>
    /// Passing true lets a 1.2 header switch off incremental updates. This happens only here at
    /// load, not in the check Save makes.
    /// </summary>
    private void ReadVersion()
    {
        this.FileStructure.Version = this.GetVersion(true);
    }
    /// <summary>
    /// Starts from a default of 1.5 and keeps it unless the first header token has the expected
    /// prefix and the next token is a known version name. The lookup index then selects the
    /// version. For index 2, when updateStructure is true, incremental updates are also disabled.
    /// </summary>
    private LanvoDex.PdfVersion GetVersion(bool updateStructure)
    {
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(this.documentStream);
        reader.SetPosition(0);
        string token = reader.GetNextToken();
        if (!token.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 1)))
        {
            return version;
        }

        token = reader.GetNextToken();
        if (token == null)
        {
            return version;
        }

        if (versionNames == null)
        {
            // The table is built into a local and only then assigned, so the shared field never
            // holds a partly filled dictionary. Dictionary.Add throws on a duplicate key, so the
            // eight names must be distinct.
            System.Collections.Generic.Dictionary<string, int> names = new System.Collections.Generic.Dictionary<string, int>(8);
            names.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 0);
            names.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 1);
            names.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 2);
            names.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 3);
            names.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 4);
            names.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 5);
            names.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 6);
            names.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), 7);
            versionNames = names;
        }

        int index;
        if (!versionNames.TryGetValue(token, out index))
        {
            return version;
        }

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
                if (updateStructure)
                {
                    this.FileStructure.IncrementalUpdate = false;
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
        return version;
    }
    /// <summary>
    /// Wraps the cross table's catalog dictionary in a PdfCatalog and hands both the raw dictionary
    /// and the wrapper to PdfObjects.Replace. CheckDocumentFlags then inspects the wrapper before
    /// it is returned to Load.
    /// </summary>
    private PdfCatalog ReadCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);

        PdfDictionary dictionary = catalog;

        if (dictionary != null)
        {
            this.CheckDocumentFlags(dictionary);
        }

        return catalog;
    }
    /// <summary>
    /// Runs two passes over catalog entries, each of which may hold a reference or an inline
    /// dictionary. In each pass, the dirty flag is set when the inner dictionary contains either of
    /// two keys. The second pass is skipped once the flag is set or when its entry is absent.
    /// </summary>
    private void CheckDocumentFlags(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            if (catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfReference)
            {
                PdfReference reference = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference;
                // A reference that doesn't resolve to a dictionary leaves the flag unchanged,
                // because the as cast yields null.
                PdfDictionary dictionary = reference.GetObject() as PdfDictionary;
                if (dictionary != null)
                {
                    if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
                    {
                        SetDirtyFlag(true);
                    }
                    else if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
                    {
                        SetDirtyFlag(true);
                    }
                }
            }
            else if (catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfDictionary;
                if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
                {
                    SetDirtyFlag(true);
                }
                else if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
                {
                    SetDirtyFlag(true);
                }
            }
        }

        if (this.GetDirtyFlag())
        {
            return;
        }

        if (!catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            return;
        }

        if (catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfReference)
        {
            PdfReference reference = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference;
            PdfDictionary dictionary = reference.GetObject() as PdfDictionary;
            if (dictionary != null)
            {
                if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
                {
                    SetDirtyFlag(true);
                }
                else if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
                {
                    SetDirtyFlag(true);
                }
            }
        }
        else if (catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfDictionary;
            if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            {
                SetDirtyFlag(true);
            }
            else if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            {
                SetDirtyFlag(true);
            }
        }
    }
    /// <summary>
    /// The trailer entry is dereferenced directly when it is a reference. Otherwise it is wrapped
    /// in a new PdfReference before being dereferenced. For an encrypted document with XMP
    /// metadata, entries that already exist are overwritten with differing, non-empty XMP values,
    /// and no entries are added. The result is wrapped as the document information and swapped in
    /// through PdfObjects.Replace.
    /// </summary>
    private void ReadInformation()
    {
        PdfDictionary information = null;

        IPdfPrimitive entry = CrossTable.GetTrailer().GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1));

        if (entry != null)
        {
            if (entry is PdfReference)
            {
                information = PdfCrossTable.Dereference(entry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(entry);
                information = PdfCrossTable.Dereference(reference) as PdfDictionary;
            }
        }

        if (information != null && this.isEncrypted && Catalog.GetMetadata() != null)
        {
            LanvoDex.Xmp.XmpMetadata metadata = Catalog.GetMetadata();

            // The value from GetProducer replaces the existing entry only when the PDF schema
            // exists, is non-empty and differs from the stored string.
            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (information.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                information.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 1), new PdfString(metadata.PDFSchema.GetProducer()));
            }

            // Only the first item of the creator list is compared and copied.
            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1))
                && metadata.DublinCoreSchema.GetCreators().GetItems() != null
                && metadata.DublinCoreSchema.GetCreators().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreators().GetItems()[0] != (information.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                information.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 1), new PdfString(metadata.DublinCoreSchema.GetCreators().GetItems()[0]));
            }

            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (information.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                information.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 1), new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (information.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                information.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 1), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }

            // The dates are compared through their default ToString form, but the value written
            // back uses an explicit format string. Equal dates therefore can still differ as text
            // and be rewritten.
            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (information.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                information.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 1), new PdfString(metadata.BasicSchema.GetCreateDate().ToString(LanvoDex.Actions.PdfNamedAction.b("", 1))));
            }

            if (information.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (information.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                information.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 1), new PdfString(metadata.BasicSchema.GetModifyDate().ToString(LanvoDex.Actions.PdfNamedAction.b("", 1))));
            }
        }

        // The wrapper keeps the dictionary edited above, so GetDocumentInformation returns these
        // values without reading the trailer again.
        if (information != null)
        {
            this.documentInformation = new LanvoDex.PdfDocumentInformation(information, Catalog);
            PdfObjects.Replace(information, ((IPdfWrapper)this.documentInformation).GetElement());
        }
    }
    /// <summary>
    /// Returns false with no changes when there is no encrypt dictionary. Otherwise a null password
    /// becomes an empty string, and the trailer must supply an identifier array whose first element
    /// is used for the password check. A failed check closes the document and throws. On success
    /// the encryptor is installed on both the document's security and the cross table.
    /// </summary>
    private bool ReadSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();

        if (encryptDictionary != null)
        {
            if (this.password == null)
            {
                this.password = string.Empty;
            }

            IPdfPrimitive ids = trailer.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 12));
            if (ids == null)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
            }

            PdfArray idArray = ids as PdfArray;
            PdfString id = idArray.GetElement(0) as PdfString;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();

            // The optional boolean is applied before ReadDictionary, so the encryptor has it when
            // it reads the rest of the dictionary.
            if (encryptDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                encryptor.SetEncryptMetadata((encryptDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfBoolean).GetValue());
            }

            encryptor.ReadDictionary(encryptDictionary);

            if (!encryptor.CheckPassword(this.password, id))
            {
                Close(true);
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
            }

            // The encrypt dictionary is marked as not encrypted once the encryptor is installed.
            encryptDictionary.SetEncrypted(false);
            LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }

        return encrypted;
    }
    /// <summary>
    /// Dereferences a form dictionary from the catalog and reads its fields array when present.
    /// When that array is missing or empty and the catalog contains the entry checked, the
    /// dictionary is taken again from the catalog. A null result means no form dictionary, which
    /// LoadForm treats as a document without a form.
    /// </summary>
    private PdfDictionary GetAcroForm()
    {
        PdfCatalog catalog = this.Catalog;
        PdfDictionary acroForm = PdfCrossTable.Dereference(catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 11))) as PdfDictionary;
        PdfArray fields = new PdfArray();

        if (acroForm != null && acroForm.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 11)))
        {
            fields = acroForm.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfArray;
        }

        if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 11)) && fields.GetCount() == 0)
        {
            acroForm = PdfCrossTable.Dereference(catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 11))) as PdfDictionary;
        }

        return acroForm;
    }
    /// <summary>
    /// The as cast yields null when the dereferenced entry isn't a dictionary. GetAttachments
    /// treats that null as having no names dictionary.
    /// </summary>
    private PdfDictionary GetNames()
    {
        PdfCatalog catalog = this.Catalog;
        PdfDictionary names = PdfCrossTable.Dereference(catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfDictionary;
        return names;
    }
    /// <summary>
    /// Links the writer to this document, rebuilds page labels if page numbers were set, then
    /// writes the cross table. An incremental writer over the same writer is then installed on the
    /// base document.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (this.pageNumbersChanged)
        {
            RebuildPageNumbers();
        }

        CrossTable.Save(writer);

        PdfIncrementalWriter incrementalWriter = new PdfIncrementalWriter(writer);
        base.SetIncrementalWriter(incrementalWriter);
    }
    /// <summary>
    /// Copies every byte of the document stream from position 0 into the writer. Save then appends
    /// the changed objects after this copy, and the stream's position is left at its end.
    /// </summary>
    private void WriteOriginalData(PdfWriter writer)
    {
        long length = this.documentStream.Length;

        byte[] buffer = new byte[length];
        this.documentStream.Position = 0;
        this.documentStream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }
    /// <summary>
    /// Reads the whole stream from position 0, drops any run of zero bytes at the end, and returns
    /// the rest in a new, growable MemoryStream. A 1,000-byte input whose last 24 bytes are zero
    /// yields 976 bytes, and an empty or all-zero input yields an empty stream. The source must
    /// support Length and Position.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream)
    {
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(buffer, 0, buffer.Length);

        int last = buffer.Length - 1;

        // The last >= 0 guard stops the scan when every byte is zero, leaving last at -1 and the
        // copy length at 0.
        while (last >= 0 && buffer[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        System.Array.Copy(buffer, trimmed, last + 1);

        // The result is a growable memory stream, so later writes by SaveToFile can extend it,
        // unlike the fixed-size stream CreateStream builds over a byte array.
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);

        buffer = null;
        trimmed = null;

        return result;
    }
}
