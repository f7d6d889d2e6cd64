/// <summary>
/// Loads a PDF from a file path, byte array or stream and exposes its form, attachments, bookmarks,
/// conformance level and document information through members built lazily and then cached. It
/// saves the document back either incrementally or as a full rewrite. Every constructor runs Load,
/// which sets up the source stream, cross table, encryption, catalog, metadata, header version and
/// mark info in that order, so later members can rely on Catalog and CrossTable being set. The path
/// and byte-array constructors without a password copy the input into a memory stream stripped of
/// trailing zero bytes, and that copy becomes the source. Signature members walk the form's field
/// widgets by name and read byte ranges straight from the source stream. Save compares the
/// load-time encryption state and header version with the current settings to choose between
/// appending to the original bytes and writing through a temporary cross table.
/// </summary>
internal class PdfFileDocument : LanvoDex.PdfDocumentBase, System.IDisposable {
    /// <summary>
    /// Set to true by ReadCatalogFlags when the checked catalog entries are present; otherwise it
    /// stays false.
    /// </summary>
    private bool isInitialized;
    private LanvoDex.PdfPageNumber pageNumber;
    private LanvoDex.PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by AddPageNumber; when true, WriteDocument rebuilds the page labels through ReadPages
    /// before writing.
    /// </summary>
    private bool hasPageNumbers;
    private string password;
    private LanvoDex.Attachments.PdfAttachmentCollection attachments;
    private LanvoDex.Graphics.PdfColorSpace colorSpace;
    private bool formEnabled;
    private LanvoDex.Widget.PdfFormWidget form;
    private LanvoDex.Bookmarks.PdfBookmarkCollection bookmarks;
    private LanvoDex.PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// When true, Dispose closes sourceStream. The stream-plus-password constructor leaves it
    /// false, so a stream handed in there stays open.
    /// </summary>
    private bool ownsStream;
    /// <summary>
    /// Set only by the path constructors; SaveToFile copies the saved bytes back to this path when
    /// it is not empty.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Scratch target that SaveToFile saves into before it writes to the source stream.
    /// </summary>
    private System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
    /// <summary>
    /// Read by ReadEncryption during Load, so it must be assigned before Load runs; ReadEncryption
    /// turns null into an empty string.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// The stream the document was parsed from. GetBytesInRange, ReadBytes, ReadVersion,
    /// WriteOriginalContent and SaveToFile read it directly, and Dispose sets it to null.
    /// </summary>
    private System.IO.Stream sourceStream;
    /// <summary>
    /// Result of ReadEncryption; Save compares it with Security.Enabled to decide whether an
    /// incremental save is possible.
    /// </summary>
    private bool isEncrypted;
    /// <summary>
    /// Makes the body of Dispose(bool) run at most once.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Filled by ReadMetadata when the trailer has an info entry; otherwise the DocumentInformation
    /// getter fills it on first use.
    /// </summary>
    private LanvoDex.PdfDocumentInformation documentInformation;

    internal bool IsInitialized {
        get {
            return isInitialized;
        }
        set {
            isInitialized = value;
        }
    }

    public override LanvoDex.PdfPageNumber PageNumber {
        get {
            return pageNumber;
        }
    }

    /// <summary>
    /// Creates the collection on first use and appends without checking for duplicates. Setting the
    /// flag makes the next WriteDocument rebuild the page labels, so page numbers must be added
    /// before saving.
    /// </summary>
    public override void AddPageNumber(LanvoDex.PdfPageNumber value) {
        if (pageNumbers == null) {
            pageNumbers = new LanvoDex.PdfPageNumberCollection();
        }
        hasPageNumbers = true;
        pageNumbers.Add(value);
    }

    internal string Password {
        get {
            return password;
        }
        set {
            password = value;
        }
    }

    /// <summary>
    /// Built once and cached. If the catalog has no attachments dictionary, CreateAttachments makes
    /// an empty collection. Otherwise the existing dictionary is wrapped and the wrapper is
    /// registered with the catalog. Later reads return the cached collection without looking at the
    /// catalog again.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments {
        get {
            if (attachments == null) {
                sprῶ attachmentsDictionary = GetAttachmentsDictionary();
                if (attachmentsDictionary == null) {
                    CreateAttachments();
                } else {
                    attachments = new LanvoDex.Attachments.PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    Catalog.ᜀ(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only CMYK, GrayScale and RGB are kept. Any other value is replaced by RGB, both when it is
    /// set and when it is read, so the getter never returns a value outside those three.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace {
        get {
            if (colorSpace.Equals(LanvoDex.Graphics.PdfColorSpace.CMYK) || colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale || colorSpace.Equals(LanvoDex.Graphics.PdfColorSpace.RGB)) {
                return colorSpace;
            } else {
                return LanvoDex.Graphics.PdfColorSpace.RGB;
            }
        }
        set {
            if (value.Equals(LanvoDex.Graphics.PdfColorSpace.CMYK) || value == LanvoDex.Graphics.PdfColorSpace.GrayScale || value.Equals(LanvoDex.Graphics.PdfColorSpace.RGB)) {
                colorSpace = value;
            } else {
                colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
            }
        }
    }

    public bool FormEnabled {
        get {
            return formEnabled;
        }
        set {
            formEnabled = value;
        }
    }

    /// <summary>
    /// Lazily resolved. When the catalog holds a form dictionary, it is wrapped in a form widget
    /// and registered with the catalog. Unless the static PdfPageBase.qee flag is set, qfn() is
    /// then called on every page widget of the document behind the form's cross table. If there is
    /// no dictionary but FormEnabled is true, an empty form is created and referenced from the
    /// catalog. Otherwise null is returned, and the lookup runs again on the next read.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form {
        get {
            if (form == null) {
                sprῶ formDictionary = GetFormDictionary();
                if (formDictionary != null) {
                    form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
                    Catalog.ᜀ(form);
                    if (!LanvoDex.PdfPageBase.qee) {
                        PdfFileDocument document = form.CrossTable.ᜍ() as PdfFileDocument;
                        // Walks every page of that document; pages that are not PdfPageWidget
                        // instances are skipped.
                        for (int i = 0; i < document.Pages.Count; i++) {
                            if (document.Pages[i] is LanvoDex.PdfPageWidget) {
                                (document.Pages[i] as LanvoDex.PdfPageWidget).qfn();
                            }
                        }
                    }
                } else if (FormEnabled) {
                    form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 19), (IPdfPrimitive)new ReferenceObject((IPdfElement)form));
                    Catalog.ᜀ(form);
                }
            }
            return form;
        }
    }

    /// <summary>
    /// Lazily built. When the catalog has the checked entry, the resolved object is wrapped and
    /// bookmarks.ᜈ() is called on the new collection. Otherwise CreateBookmarks adds an empty
    /// collection to the catalog.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks {
        get {
            if (bookmarks == null) {
                if (Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))) {
                    bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(ObjectHelper.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as sprῶ, CrossTable);
                    bookmarks.ᜈ();
                } else {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    public override LanvoDex.PdfConformanceLevel ConformanceLevel {
        get {
            // Any level other than None, whether set explicitly or found earlier, is returned at
            // once. None makes the detection below run again on every read.
            if (conformanceLevel != LanvoDex.PdfConformanceLevel.None) {
                return conformanceLevel;
            }
            // In the output intents, the first intent whose subtype matches the first test gives
            // Pdf_A1B. An intent whose subtype matches the second test, with a matching entry in
            // the document information, gives Pdf_X1A2001. Entries that are not dictionaries are
            // skipped.
            sprẲ outputIntents = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 9)) as sprẲ;
            if (outputIntents != null) {
                for (int i = 0; i < outputIntents.ᜈ(); i++) {
                    sprῶ intent = outputIntents.ᜂ(i) as sprῶ;
                    if (intent == null) {
                        continue;
                    }
                    NameObject subtype = intent.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 9)) as NameObject;
                    if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                        conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (
                        subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 9)
                        &&
                        DocumentInformation.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 9))
                        &&
                        (DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 9)) as StringObject).ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 9)
                    ) {
                        conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
            // The XMP check runs when there are no output intents or when Pdf_A1B was found. If no
            // description matches, the level becomes None, so a Pdf_A1B found in the output
            // intents survives only when the XMP agrees. Pdf_X1A2001 skips this block and is kept.
            if (outputIntents == null || conformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1B) {
                string partName = LanvoDex.Actions.PdfNamedAction.b("", 9);
                string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 9);
                System.Xml.XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Two-level scan: the outer loop runs over the children of xmpmeta and the inner
                // loop over their children. The found flag ends both loops.
                foreach (System.Xml.XmlNode node in xmpmeta.ChildNodes) {
                    foreach (System.Xml.XmlNode description in node.ChildNodes) {
                        // A missing attribute gives null here, so a description without both
                        // attributes falls through to the check on its child elements.
                        System.Xml.XmlAttribute part = description.Attributes[partName];
                        System.Xml.XmlAttribute conformance = description.Attributes[conformanceName];
                        if (part != null && conformance != null && part.Value == LanvoDex.Actions.PdfNamedAction.b("", 9) && conformance.Value == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                            conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        // Handles descriptions that store part and conformance as child elements
                        // rather than attributes. InnerXml must contain the marker string, and
                        // then the texts of the child elements named partName and conformanceName
                        // are compared.
                        if (description.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 9)) && description[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 9) && description[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                            conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                    }
                    if (found) {
                        break;
                    }
                }
                if (!found) {
                    conformanceLevel = LanvoDex.PdfConformanceLevel.None;
                }
            }
            return conformanceLevel;
        }
        set {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Opens the file and hands it to the private constructor. That constructor copies it into a
    /// trimmed memory stream and disposes the opened file stream, so the copy is what gets loaded
    /// and owned. The path is kept for SaveToFile.
    /// </summary>
    public PdfFileDocument(string A_0)
        : this(OpenFile(A_0), true) {
        ownsStream = true;
        filePath = A_0;
    }

    /// <summary>
    /// With a password, the call goes to the stream-and-password constructor. That constructor
    /// loads the opened file stream directly, without trimming, so the file stream itself becomes
    /// sourceStream, and this constructor marks it as owned. Password records the same text that
    /// was passed in as userPassword.
    /// </summary>
    public PdfFileDocument(string A_0, string A_1)
        : this(OpenFile(A_0), A_1) {
        ownsStream = true;
        Password = A_1;
        filePath = A_0;
    }

    /// <summary>
    /// The array is wrapped in a memory stream and trimmed into a new copy; the private constructor
    /// disposes the wrapper.
    /// </summary>
    public PdfFileDocument(byte[] A_0)
        : this(CreateStream(A_0), true) {
        ownsStream = true;
    }

    /// <summary>
    /// Unlike the constructor without a password, this one loads the wrapping memory stream itself,
    /// untrimmed, and marks it as owned.
    /// </summary>
    public PdfFileDocument(byte[] A_0, string A_1)
        : this(CreateStream(A_0), A_1) {
        Password = A_1;
        ownsStream = true;
    }

    /// <summary>
    /// A_1 decides whether the input is disposed once TrimStream has copied it; only the trimmed
    /// copy reaches Load.
    /// </summary>
    private PdfFileDocument(System.IO.Stream A_0, bool A_1) {
        if (A_0 == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        System.IO.Stream a = TrimStream(A_0);
        if (A_1) {
            A_0.Dispose();
        }
        Load(a);
    }

    /// <summary>
    /// The caller's stream is copied and trimmed, and it is not disposed; ownsStream then refers to
    /// the copy held in sourceStream.
    /// </summary>
    public PdfFileDocument(System.IO.Stream A_0) {
        if (A_0 == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        System.IO.Stream a = TrimStream(A_0);
        Load(a);
        ownsStream = true;
    }

    /// <summary>
    /// Both arguments are required. userPassword is assigned before Load because ReadEncryption
    /// reads it there. The stream is used as given, without trimming, and it is not owned. Load
    /// checks that it is readable and seekable.
    /// </summary>
    public PdfFileDocument(System.IO.Stream A_0, string A_1) {
        if (A_0 == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        if (A_1 == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        userPassword = A_1;
        Load(A_0);
    }

    /// <summary>
    /// The finalizer passes false, so page renderers are left alone, but an owned source stream is
    /// still closed.
    /// </summary>
    ~PdfFileDocument() {
        Dispose(false);
    }

    /// <summary>
    /// A null path gives ArgumentNullException, and a missing file gives ArgumentException before
    /// anything is opened. Read-only files are opened for reading. Other files are first tried for
    /// read-write while sharing reads, and an IOException, such as a sharing conflict, falls back
    /// to read-only. The read-write attempt matters for the password constructors, whose source is
    /// this stream and whose SaveToFile requires a writable source.
    /// </summary>
    private static System.IO.Stream OpenFile(string A_0) {
        System.IO.Stream stream;
        if (A_0 == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (!System.IO.File.Exists(A_0))
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.Actions.PdfNamedAction.b("", 19));
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(A_0);
        bool readOnly = !((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) == 0);
        if (readOnly) {
            return fileInfo.OpenRead();
        }
        try {
            stream = fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
        } catch (System.IO.IOException ) {
            stream = fileInfo.OpenRead();
        }
        return stream;
    }

    /// <summary>
    /// The memory stream wraps the caller's array rather than a copy of it.
    /// </summary>
    private static System.IO.Stream CreateStream(byte[] A_0) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        return a;
    }

    /// <summary>
    /// First saves into the memoryStream field, then requires sourceStream to be writable, failing
    /// with PdfException otherwise. With IncrementalUpdate, the writer is repositioned and only the
    /// WriteDocument output goes to the source. Otherwise the writer is positioned at 0 and Save
    /// writes the whole document into the source stream. When the document came from a path, the
    /// source stream is then copied into that file.
    /// </summary>
    public void SaveToFile() {
        Save(memoryStream);
        if (!sourceStream.CanWrite) {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        using (PdfWriter a = new PdfWriter(sourceStream)) {
            if (FileStructure.IncrementalUpdate) {
                a.ᜁ(a.ᜅ());
                WriteDocument(a);
            } else {
                a.ᜁ(0L);
                Save(sourceStream);
            }
            // The source is read from position 0 into one buffer of its full length and written to
            // the file opened for writing.
            if (!string.IsNullOrEmpty(filePath)) {
                using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Write)) {
                    int fileLength = (int)sourceStream.Length;
                    sourceStream.Position = 0;
                    byte[] data = new byte[fileLength];
                    sourceStream.Read(data, 0, fileLength);
                    fs.Write(data, 0, fileLength);
                    fs.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Checks only the cached field, not the catalog. Calling it before Form has been read
    /// therefore creates an empty form even when the file has one of its own. Repeated calls do
    /// nothing once a form is cached.
    /// </summary>
    public void EnsureForm() {
        if (form == null) {
            form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 17), (IPdfPrimitive)new ReferenceObject((IPdfElement)form));
            Catalog.ᜀ(form);
        }
    }

    /// <summary>
    /// A null or empty name gives ArgumentException. A form with no field list, or with no fields,
    /// gives ApplicationException, and so does a null result from FindSignatureField. These are
    /// thrown before the try block and are not wrapped. Every failure inside the try becomes an
    /// ArgumentException that names the field.
    /// </summary>
    internal override bool VerifySignature(string A_0) {
        if (A_0 == null)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        if (A_0 == "")
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
        if (formWidget != null) {
            if (formWidget.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            if (formWidget.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
        }
        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(formWidget, A_0);
        if (field == null)
            throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 3), A_0));
        sprῶ current = field.Dictionary;
        try {
            sprῶ signatureDictionary;
            // The signature value may be an indirect reference or an inline dictionary, and both
            // are resolved to a dictionary. A missing value, or one that is not a dictionary,
            // returns false instead of throwing.
            if (current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) is ReferenceObject) {
                signatureDictionary = (current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) as ReferenceObject).ᜅ() as sprῶ;
            } else {
                signatureDictionary = current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) as sprῶ;
            }
            if (signatureDictionary == null) {
                return false;
            }
            // When the first lookup gives no array, the byte range is looked up again under a
            // second key.
            sprẲ byteRange = signatureDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) as sprẲ;
            if (byteRange == null) {
                byteRange = signatureDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) as sprẲ;
            }
            byte[] fileBytes = GetBytesInRange(byteRange);
            // If the following signature field has a name entry that differs from A_0, this
            // signature is checked against the bytes covered by that field's byte range, not its
            // own. Otherwise it is checked against its own range.
            LanvoDex.Widget.PdfSignatureFieldWidget nextField = FindFollowingSignatureField(formWidget, A_0);
            sprῶ nextDictionary = nextField != null ? nextField.Dictionary : null;
            if (
                nextDictionary != null
                &&
                nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) != null
                &&
                (nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) as StringObject).ᜆ() != A_0
            ) {
                sprẲ nextByteRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) as sprẲ;
                if (nextByteRange == null) {
                    nextByteRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) as sprẲ;
                }
                byte[] nextBytes = GetBytesInRange(nextByteRange);
                return SignatureHelper.ᜀ(signatureDictionary).ᜀ(nextBytes);
            }
            return SignatureHelper.ᜀ(signatureDictionary).ᜀ(fileBytes);
        } catch (System.Exception ) {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 3), A_0));
        }
    }

    /// <summary>
    /// Non-signature fields are skipped. A field matches on its Signature.SignatureName first, then
    /// on the string in its dictionary entry. The first match in widget order is returned.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget A_0, string A_1) {
        LanvoDex.Widget.PdfSignatureFieldWidget signatureFieldWidget = null;
        for (int i = 0; i < A_0.FieldsWidget.Count; i++) {
            signatureFieldWidget = A_0.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (signatureFieldWidget == null) {
                continue;
            }
            sprῶ current = signatureFieldWidget.Dictionary;
            if (signatureFieldWidget.Signature != null && signatureFieldWidget.Signature.SignatureName == A_1) {
                return signatureFieldWidget;
            }
            if (current != null && current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) != null) {
                if ((current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) as StringObject).ᜆ() == A_1)
                    return signatureFieldWidget;
            }
        }
        return signatureFieldWidget;
    }

    /// <summary>
    /// Looks only at signature fields whose dictionary has the kids entry. A kid whose entry
    /// resolves to a string equal to the expected value returns true at once. If none match, the
    /// result is whether the catalog's form dictionary has the checked entry, or false when that
    /// dictionary cannot be resolved.
    /// </summary>
    internal bool HasSignedFields() {
        LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
        if (formWidget != null) {
            if (formWidget.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
            if (formWidget.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
                continue;
            sprῶ fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)))
                continue;
            sprẲ kids = ObjectHelper.ᜂ(fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16))) as sprẲ;
            foreach (sprῶ kid in kids) {
                if (!kid.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)))
                    continue;
                if ((ObjectHelper.ᜂ(kid.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16))) as StringObject).ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
                    return true;
                }
            }
        }
        sprῶ formDictionary = ObjectHelper.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16))) as sprῶ;
        if (formDictionary == null) {
            return false;
        }
        return formDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    /// <summary>
    /// A signature field is removed from FieldsWidget when any of its kids holds the matching
    /// string value. Afterwards, the checked entry is removed from the catalog's form dictionary if
    /// it is present.
    /// </summary>
    internal void RemoveSignatureFields() {
        LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
        if (formWidget != null) {
            if (formWidget.FieldsWidget == null)
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            if (formWidget.FieldsWidget.Count == 0)
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
                continue;
            sprῶ fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                continue;
            sprẲ kids = ObjectHelper.ᜂ(fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as sprẲ;
            foreach (sprῶ kid in kids) {
                if (!kid.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                    continue;
                if ((ObjectHelper.ᜂ(kid.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as StringObject).ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }
        sprῶ formDictionary = ObjectHelper.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as sprῶ;
        if (formDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))) {
            formDictionary.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
    }

    /// <summary>
    /// A field matches on the name entry in its dictionary first, then on Signature.SignatureName.
    /// On a match, the method returns the next widget if it is a signature field, null if it is
    /// another kind of field, and the matched field itself when it is last. Example: with fields
    /// [sigA, text, sigB], the name of sigA gives null and the name of sigB gives sigB.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindFollowingSignatureField(LanvoDex.Widget.PdfFormWidget A_0, string A_1) {
        LanvoDex.Widget.PdfSignatureFieldWidget signatureFieldWidget = null;
        for (int i = 0; i < A_0.FieldsWidget.Count; i++) {
            signatureFieldWidget = A_0.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (signatureFieldWidget == null) {
                continue;
            }
            sprῶ current = signatureFieldWidget.Dictionary;
            bool matches = current != null
                && current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) != null
                && (current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) as StringObject).ᜆ() == A_1;
            if (!matches) {
                matches = signatureFieldWidget.Signature != null && signatureFieldWidget.Signature.SignatureName == A_1;
            }
            if (matches) {
                if (i == A_0.FieldsWidget.Count - 1) {
                    return signatureFieldWidget;
                }
                return A_0.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            }
        }
        return signatureFieldWidget;
    }

    /// <summary>
    /// Uses the same name matching as FindFollowingSignatureField. For the first match, the
    /// signature dictionary (indirect or inline) is handed to SignatureHelper and the bytes it
    /// produces are returned. Errors there become ArgumentException naming A_0, and no match
    /// returns null.
    /// </summary>
    internal byte[] GetSignatureContents(string A_0) {
        if (A_0 == null)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        if (A_0 == "")
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
        if (formWidget != null) {
            if (formWidget.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
            }
            if (formWidget.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
            }
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget SigField = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (SigField == null)
                continue;
            sprῶ Dictionary = SigField.Dictionary;
            bool matches = Dictionary != null
                && Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) != null
                && (Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as StringObject).ᜆ() == A_0;
            if (!matches) {
                matches = SigField.Signature != null && SigField.Signature.SignatureName == A_0;
            }
            if (!matches)
                continue;
            try {
                sprῶ signatureDictionary;
                if (Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) is ReferenceObject) {
                    signatureDictionary = (Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as ReferenceObject).ᜅ() as sprῶ;
                } else {
                    signatureDictionary = Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as sprῶ;
                }
                return SignatureHelper.ᜀ(signatureDictionary).ᜄ();
            } catch {
                throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), A_0));
            }
        }
        return null;
    }

    /// <summary>
    /// Matches only on the string in the field dictionary, not on Signature.SignatureName, so a
    /// field whose name exists only on its Signature object is not found. Returns the raw bytes of
    /// one string entry in the signature dictionary, or null when nothing matches.
    /// </summary>
    internal byte[] GetSignatureValue(string A_0) {
        if (A_0 == null)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        if (A_0 == "")
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        LanvoDex.Widget.PdfFormWidget a = (LanvoDex.Widget.PdfFormWidget)Form;
        if (a != null) {
            if (a.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
            }
            if (a.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
            }
        }
        for (int i = 0; i < a.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget signatureFieldWidget = a.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (signatureFieldWidget == null)
                continue;
            sprῶ current = signatureFieldWidget.Dictionary;
            if (current == null || current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) == null)
                continue;
            if ((current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as StringObject).ᜆ() != A_0)
                continue;
            try {
                sprῶ pdfDictionary;
                if (current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) is ReferenceObject) {
                    pdfDictionary = (current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as ReferenceObject).ᜅ() as sprῶ;
                } else {
                    pdfDictionary = current.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as sprῶ;
                }
                return (pdfDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as StringObject).ᜎ();
            } catch {
                throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 17), A_0));
            }
        }
        return null;
    }

    /// <summary>
    /// The array holds pairs of start offset and length; because the loop runs to count / 2, a
    /// trailing odd element is ignored. The first pass checks that every pair lies inside
    /// sourceStream and that the lengths add up to no more than the stream length, so the int
    /// buffer size cannot overflow. Example: on a 400-byte stream, [0, 100, 300, 50] gives a
    /// 150-byte buffer, while a pair 350, 60 throws because 410 &gt; 400. Validation finishes
    /// before any bytes are read.
    /// </summary>
    private byte[] GetBytesInRange(sprẲ A_0) {
        long streamLength = sourceStream.Length;
        long total = 0;
        for (int r = 0; r < A_0.ᜈ() / 2; r++) {
            int start = (A_0.ᜂ(2 * r) as sprῄ).ᜀ();
            int length = (A_0.ᜂ(2 * r + 1) as sprῄ).ᜀ();
            if (start < 0 || length < 0 || (long)start + length > streamLength) {
                throw new System.ArgumentOutOfRangeException();
            }
            total += length;
            if (total > streamLength) {
                throw new System.ArgumentOutOfRangeException();
            }
        }
        int buf_length = (int)total;
        byte[] buf = new byte[buf_length];
        buf_length = 0;
        for (int i = 0; i < A_0.ᜈ() / 2; i++) {
            ReadBytes(buf, (A_0.ᜂ(2 * i) as sprῄ).ᜀ(), buf_length, (A_0.ᜂ(2 * i + 1) as sprῄ).ᜀ());
            buf_length = (A_0.ᜂ(2 * i + 1) as sprῄ).ᜀ();
        }
        return buf;
    }

    /// <summary>
    /// Copies up to Length bytes from absolute offset Start into DataOne at Position, then restores
    /// the earlier stream position so other readers of sourceStream keep their place. Stream.Read
    /// may return fewer bytes than requested, and that count is what is returned.
    /// </summary>
    private int ReadBytes(byte[] DataOne, int Start, int Position, int Length) {
        long savedPosition = sourceStream.Position;
        sourceStream.Seek(Start, System.IO.SeekOrigin.Begin);
        int currLength = sourceStream.Read(DataOne, Position, Length);
        sourceStream.Seek(savedPosition, System.IO.SeekOrigin.Begin);
        return currLength;
    }

    /// <summary>
    /// Replaces any cached collection. Catalog.ᜇ() is called before the new collection is handed to
    /// the object that Catalog.ᜁ() returns.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
        attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached collection and stores a reference to the new one in the catalog.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
        bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 8), (IPdfPrimitive)new ReferenceObject((IPdfElement)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// An incremental save needs four things: the security setting still matches how the file was
    /// loaded, an encrypted file's encryptor does not report nqo(), IncrementalUpdate is on, and
    /// the header version read now equals FileStructure.Version. In that case the original bytes
    /// are copied and the new output is appended. Otherwise the document is written through a
    /// temporary cross table, and the loaded one is restored in finally even if writing throws.
    /// Example: enabling security on a file loaded unencrypted makes Security.Enabled differ from
    /// isEncrypted, which forces a full write.
    /// </summary>
    public override void Save(System.IO.Stream A_0) {
        using (PdfWriter fileWriter = new PdfWriter(A_0)) {
            ᜥ();
            bool incremental = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.nqo())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version;
            if (incremental) {
                WriteOriginalContent(fileWriter);
                WriteDocument(fileWriter);
                return;
            }
            ObjectHelper crossTable = CrossTable;
            // The temporary cross table is built from two values of the current one and bound to
            // this document, so the full write does not change the loaded table.
            base.ᜀ(new ObjectHelper(crossTable.ᜉ(), crossTable.ᜇ()));
            CrossTable.ᜂ((LanvoDex.PdfDocumentBase)this);
            try {
                WriteDocument(fileWriter);
            } finally {
                base.ᜀ(crossTable);
            }
        }
    }

    /// <summary>
    /// Creates a form through EnsureForm only when there are fields and Form is null. Each field is
    /// then added with A_1 as its page, in list order.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<LanvoDex.Fields.PdfField> A_2) {
        if (A_2.Count > 0 && Form == null) {
            EnsureForm();
        }
        for (int i = 0; i < A_2.Count; i++) {
            LanvoDex.Fields.PdfField field = A_2[i];
            Form.Fields.ᜀ(field, A_1);
        }
    }

    /// <summary>
    /// Cloning is delegated to the page collection, together with the source document and the
    /// arrays passed in.
    /// </summary>
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<sprẲ> A_2) {
        LanvoDex.PdfPageBase clonedPage = Pages.ᜀ(A_0, A_1, A_2);
        return clonedPage;
    }

    /// <summary>
    /// Normally already set by ReadMetadata. Otherwise the trailer's info entry is resolved, the
    /// base implementation is used when it is missing, and the result is cached.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation DocumentInformation {
        get {
            if (documentInformation == null) {
                sprῶ trailerDictionary = CrossTable.ᜋ();
                sprῶ infoDictionary = ObjectHelper.ᜂ(trailerDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3))) as sprῶ;
                if (infoDictionary == null) {
                    documentInformation = base.DocumentInformation;
                } else {
                    documentInformation = new LanvoDex.PdfDocumentInformation(infoDictionary, Catalog);
                }
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Reading Form first may build the form from the catalog. An empty form is created only when
    /// that yields no form widget, and Form is read again to return it.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm() {
        LanvoDex.Widget.PdfFormWidget formWidget = Form as LanvoDex.Widget.PdfFormWidget;
        if (formWidget == null) {
            EnsureForm();
        }
        return Form;
    }

    /// <summary>
    /// Runs the cleanup with managed disposal and then suppresses finalization, so the finalizer
    /// does not repeat the work; the explicit interface method forwards here.
    /// </summary>
    public override void Dispose() {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    void System.IDisposable.Dispose() {
        Dispose();
    }

    /// <summary>
    /// Page renderers are disposed only on explicit disposal, following the rule that a finalizer
    /// should not touch other managed objects. An owned source stream is closed in both cases.
    /// References to the stream, form, pages and bookmarks are then dropped. The flag is set first,
    /// so repeated calls do nothing.
    /// </summary>
    private void Dispose(bool A_0) {
        if (!disposed) {
            disposed = true;
            if (A_0) {
                if (Pages.Count > 0) {
                    for (int i = 0; i < Pages.Count; i++) {
                        LanvoDex.PdfPageBase temp = Pages[i];
                        PageRenderer renderer = temp.RenderPage;
                        if (renderer != null) {
                            renderer.Dispose();
                        }
                    }
                }
            }
            if (ownsStream && sourceStream != null) {
                sourceStream.Close();
                sourceStream.Dispose();
            }
            sourceStream = null;
            form = null;
            MPages = null;
            bookmarks = null;
        }
    }

    /// <summary>
    /// Clears the sections before the base Close and then disposes, so the document cannot be used
    /// after Close. ReadEncryption calls this when the password is rejected during Load.
    /// </summary>
    public override void Close(bool A_0) {
        m_sections = null;
        base.Close(A_0);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy. The clone shares the source stream and the cached
    /// collections with this instance, so disposing either one closes a shared owned stream.
    /// </summary>
    public override object Clone() {
        return MemberwiseClone();
    }

    /// <summary>
    /// Makes sure the catalog has a page-labels dictionary, then replaces its number array with a
    /// new one. For each kid of the pages node, it appends the index of that kid's first page
    /// followed by the page number's primitive, and then advances the index by the length of that
    /// kid's own array. Example: kids holding 3 and 2 pages give [0, n0, 3, n1]. A missing page
    /// number is replaced by a default PdfPageNumber.
    /// </summary>
    internal void ReadPages() {
        sprῶ pageLabels = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as sprῶ;
        if (pageLabels == null) {
            pageLabels = new sprῶ();
            Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 4), (IPdfPrimitive)pageLabels);
        }
        sprẲ NAMES_ARRAY = new sprẲ();
        pageLabels.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 4), (IPdfPrimitive)NAMES_ARRAY);
        IPdfPrimitive pagesReference = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4));
        sprῶ pagesDictionary = CrossTable.ᜄ(pagesReference) as sprῶ;
        sprẲ kids = pagesDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as sprẲ;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜈ(); i++) {
            LanvoDex.PdfPageNumber number = pageNumbers[i];
            if (number == null) {
                number = new LanvoDex.PdfPageNumber();
            }
            NAMES_ARRAY.ᜃ((IPdfPrimitive)new sprῄ(pageIndex));
            ReferenceObject kidReference = kids.ᜂ(i) as ReferenceObject;
            sprῶ kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as sprῶ;
            sprẲ kidPages = kid.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as sprẲ;
            pageIndex += kidPages.ᜈ();
            NAMES_ARRAY.ᜃ(((IPdfElement)number).ᜀ());
        }
    }

    internal override bool IsEncrypted {
        get {
            return isEncrypted;
        }
    }

    /// <summary>
    /// The stream must be readable and seekable, or ArgumentException is thrown. Order matters: the
    /// cross table is bound to this document before ReadEncryption installs the encryptor on it,
    /// and the catalog is read after that. ReadMetadata uses the catalog, and ReadFileVersion
    /// stores the version that Save later compares with the header.
    /// </summary>
    private void Load(System.IO.Stream A_0) {
        if (!A_0.CanRead || !A_0.CanSeek)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Actions.PdfNamedAction.b("", 16));
        sourceStream = A_0;
        XrefStream xrefStream = new XrefStream();
        base.ᜀ(xrefStream);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        ObjectHelper crossTable = new ObjectHelper(A_0);
        crossTable.ᜂ((LanvoDex.PdfDocumentBase)this);
        base.ᜀ(crossTable);
        isEncrypted = ReadEncryption();
        base.ᜀ(ReadCatalog());
        ReadMetadata();
        ReadFileVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Reads the entry from the same object that ReadCatalog wraps. FileStructure.TaggedPdf is
    /// copied from its boolean only when the entry is present; otherwise the setting is left
    /// unchanged.
    /// </summary>
    private void ReadMarkInfo() {
        sprῶ markInfo = CrossTable.ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as sprῶ;
        if (markInfo != null && markInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))) {
            BooleanObject marked = markInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as BooleanObject;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    /// <summary>
    /// Passes true, so a header naming Version1_2 also switches off incremental update.
    /// </summary>
    private void ReadFileVersion() {
        FileStructure.Version = ReadVersion(true);
    }

    /// <summary>
    /// Reads the first token from offset 0, wherever sourceStream currently stands. If the token
    /// lacks the expected prefix, or no second token follows, Version1_5 is returned. The second
    /// token is matched against fixed strings that map to Version1_0 through Version1_7, and a
    /// value that matches none also gives Version1_5.
    /// </summary>
    private LanvoDex.PdfVersion ReadVersion(bool A_0) {
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        sprῨ reader = new sprῨ(sourceStream);
        reader.ᜀ(0L);
        string token = reader.ᜂ();
        if (!token.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 0))) {
            return version;
        }
        token = reader.ᜂ();
        if (token == null) {
            return version;
        }
        if (token == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
            version = LanvoDex.PdfVersion.Version1_0;
        } else if (token == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
            version = LanvoDex.PdfVersion.Version1_1;
        } else if (token == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
            version = LanvoDex.PdfVersion.Version1_2;
            // Save calls this method with false, so its version check never changes
            // IncrementalUpdate.
            if (A_0) {
                FileStructure.IncrementalUpdate = false;
            }
        } else if (token == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
            version = LanvoDex.PdfVersion.Version1_3;
        } else if (token == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
            version = LanvoDex.PdfVersion.Version1_4;
        } else if (token == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
            version = LanvoDex.PdfVersion.Version1_5;
        } else if (token == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
            version = LanvoDex.PdfVersion.Version1_6;
        } else if (token == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
            version = LanvoDex.PdfVersion.Version1_7;
        }
        return version;
    }

    /// <summary>
    /// Wraps the object from CrossTable.ᜊ(), records the original-to-wrapper pair in PdfObjects,
    /// and then sets IsInitialized from its entries.
    /// </summary>
    private sprᰬ ReadCatalog() {
        sprᰬ catalog = new sprᰬ(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        ReadCatalogFlags(catalog);
        return catalog;
    }

    /// <summary>
    /// Looks up the catalog entry, resolving a reference or taking an inline dictionary, and sets
    /// IsInitialized when that dictionary has the checked key. If the flag is still false and the
    /// catalog has the entry, the lookup is repeated in the same way. A reference that does not
    /// resolve to a dictionary leaves the flag unchanged.
    /// </summary>
    private void ReadCatalogFlags(sprῶ A_0) {
        if (A_0.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
            if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) is ReferenceObject) {
                sprῶ entry = (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) as ReferenceObject).ᜅ() as sprῶ;
                if (entry != null && entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
                    IsInitialized = true;
                } else if (entry != null && entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
                    IsInitialized = true;
                }
            } else if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) is sprῶ) {
                sprῶ entry = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) as sprῶ;
                if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
                    IsInitialized = true;
                } else if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
                    IsInitialized = true;
                }
            }
        }
        if (IsInitialized) {
            return;
        }
        if (!A_0.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
            return;
        }
        if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) is ReferenceObject) {
            sprῶ entry = (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) as ReferenceObject).ᜅ() as sprῶ;
            if (entry != null && entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
                IsInitialized = true;
            } else if (entry != null && entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
                IsInitialized = true;
            }
        } else if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) is sprῶ) {
            sprῶ entry = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 10)) as sprῶ;
            if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
                IsInitialized = true;
            } else if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
                IsInitialized = true;
            }
        }
    }

    /// <summary>
    /// The info entry comes from the trailer. A direct value is wrapped in a ReferenceObject so
    /// that both shapes resolve through ObjectHelper.ᜂ. For encrypted files that carry XMP
    /// metadata, each info entry that exists is overwritten with the matching XMP value when that
    /// value is non-empty and differs. The resulting dictionary becomes documentInformation and is
    /// recorded in PdfObjects.
    /// </summary>
    private void ReadMetadata() {
        sprῶ docInfo = null;
        IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18));
        if (infoEntry != null) {
            if (infoEntry is ReferenceObject) {
                docInfo = ObjectHelper.ᜂ(infoEntry) as sprῶ;
            } else {
                docInfo = ObjectHelper.ᜂ((IPdfPrimitive)new ReferenceObject(infoEntry)) as sprῶ;
            }
        }
        if (docInfo != null && isEncrypted && Catalog.ᜊ() != null) {
            LanvoDex.Xmp.XmpMetadata metadata = Catalog.ᜊ();
            if (
                docInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (docInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as StringObject).ᜆ()
            ) {
                docInfo.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18), (IPdfPrimitive)new StringObject(metadata.PDFSchema.ᜅ()));
            }
            if (
                docInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (docInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as StringObject).ᜆ()
            ) {
                docInfo.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18), (IPdfPrimitive)new StringObject(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (
                docInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (docInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as StringObject).ᜆ()
            ) {
                docInfo.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18), (IPdfPrimitive)new StringObject(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (
                docInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (docInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as StringObject).ᜆ()
            ) {
                docInfo.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18), (IPdfPrimitive)new StringObject(metadata.BasicSchema.ᜌ()));
            }
            if (
                docInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (docInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as StringObject).ᜆ()
            ) {
                // Here the stored value is formatted with a format string, while the difference
                // test uses the default ToString, so the two may differ in form.
                docInfo.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18), (IPdfPrimitive)new StringObject(metadata.BasicSchema.ᜅ().ToString(LanvoDex.Actions.PdfNamedAction.b("", 18))));
            }
            if (
                docInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (docInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as StringObject).ᜆ()
            ) {
                docInfo.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18), (IPdfPrimitive)new StringObject(metadata.BasicSchema.ᜋ().ToString(LanvoDex.Actions.PdfNamedAction.b("", 18))));
            }
        }
        if (docInfo != null) {
            documentInformation = new LanvoDex.PdfDocumentInformation(docInfo, Catalog);
            PdfObjects.ᜀ((IPdfPrimitive)docInfo, ((IPdfElement)documentInformation).ᜀ());
        }
    }

    /// <summary>
    /// A file without an encryption dictionary returns false with nothing else changed. Otherwise
    /// the trailer must carry the ID entry, or PdfDocumentException is thrown. Its first element is
    /// checked by the encryptor together with userPassword. A rejected password closes the document
    /// before throwing. On success, the same encryptor is shared by a new PdfSecurity and by the
    /// cross table.
    /// </summary>
    private bool ReadEncryption() {
        bool encrypted = false;
        sprῶ trailer = CrossTable.ᜋ();
        sprῶ EncryptDict = CrossTable.ᜇ();
        if (EncryptDict == null) {
            return encrypted;
        }
        if (userPassword == null) {
            userPassword = string.Empty;
        }
        IPdfPrimitive ids = trailer.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18));
        if (ids == null) {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        sprẲ objarr_Ids = ids as sprẲ;
        StringObject pdfId = objarr_Ids.ᜂ(0) as StringObject;
        encrypted = true;
        PdfEncryptor m_encryptor = new PdfEncryptor();
        // The optional boolean entry is passed to the encryptor before the dictionary itself.
        if (EncryptDict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))) {
            m_encryptor.ᜁ((EncryptDict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as BooleanObject).ᜃ());
        }
        m_encryptor.ᜁ(EncryptDict);
        if (!m_encryptor.ᜀ(userPassword, pdfId)) {
            Close(true);
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        EncryptDict.ᜃ(false);
        LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
        security.Encryptor = m_encryptor;
        base.ᜀ(security);
        CrossTable.ᜀ(m_encryptor);
        return encrypted;
    }

    /// <summary>
    /// Resolves the form dictionary and reads its fields array; a missing dictionary leaves an
    /// empty array. When the catalog has the checked entry and the array is empty, the dictionary
    /// is resolved again from the catalog.
    /// </summary>
    private sprῶ GetFormDictionary() {
        sprᰬ catalog = Catalog;
        sprῶ formDictionary = ObjectHelper.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13))) as sprῶ;
        sprẲ fields = new sprẲ();
        if (formDictionary != null && formDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
            fields = formDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) as sprẲ;
        }
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 13)) && fields.ᜈ() == 0) {
            formDictionary = ObjectHelper.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13))) as sprῶ;
        }
        return formDictionary;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private sprῶ GetAttachmentsDictionary() {
        sprᰬ catalog = Catalog;
        return ObjectHelper.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7))) as sprῶ;
    }

    /// <summary>
    /// Binds the writer to this document, rebuilds the page labels if page numbers were added, lets
    /// the cross table write its objects, and then stores a FileTrailer built from the same writer.
    /// </summary>
    private void WriteDocument(PdfWriter A_0) {
        A_0.ᜀ((LanvoDex.PdfDocumentBase)this);
        if (hasPageNumbers) {
            ReadPages();
        }
        CrossTable.ᜅ(A_0);
        FileTrailer trailer = new FileTrailer(A_0);
        base.ᜀ(trailer);
    }

    /// <summary>
    /// Copies the whole source, from position 0 in one array, ahead of the new objects; that is
    /// what makes a Save incremental. The source position is left after the bytes read.
    /// </summary>
    private void WriteOriginalContent(PdfWriter A_0) {
        long file_Length = sourceStream.Length;
        byte[] dataBytes = new byte[file_Length];
        sourceStream.Position = 0;
        sourceStream.Read(dataBytes, 0, (int)file_Length);
        A_0.ᜀ(dataBytes);
    }

    /// <summary>
    /// Reads the whole input from position 0 and returns a new memory stream without its trailing
    /// zero bytes. Example: a 10-byte input whose last 3 bytes are 0 gives a 7-byte stream, and an
    /// all-zero input gives an empty stream. The returned stream is positioned at its end, so
    /// readers must seek, as ReadVersion does.
    /// </summary>
    private System.IO.Stream TrimStream(System.IO.Stream A_0) {
        byte[] Buffer = new byte[A_0.Length];
        A_0.Position = 0;
        A_0.Read(Buffer, 0, Buffer.Length);
        int Pos = Buffer.Length - 1;
        while (Pos >= 0 && Buffer[Pos] == 0) {
            Pos--;
        }
        byte[] tempBuffer = new byte[Pos + 1];
        System.Array.Copy(Buffer, tempBuffer, Pos + 1);
        System.IO.MemoryStream tempStream = new System.IO.MemoryStream();
        tempStream.Write(tempBuffer, 0, tempBuffer.Length);
        Buffer = null;
        tempBuffer = null;
        return tempStream;
    }
}
