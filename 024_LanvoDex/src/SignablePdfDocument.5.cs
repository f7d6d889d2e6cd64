/// <summary>
/// Loads a PDF from a file path, byte array or stream into an in-memory copy with trailing zero
/// bytes removed, then lets callers read and change its form, bookmarks, attachments, metadata and
/// signatures and write it back. Each constructor ends in Load, which installs the cross table,
/// security state, catalog wrapper and document information before reading the version and tagged
/// flag. Form, bookmarks, attachments, document info and conformance level are built on first
/// access and cached in fields. Signature checks read byte ranges from m_stream, so they need an
/// undisposed document. Save either appends to the original bytes or rewrites through a temporary
/// cross table.
/// </summary>
internal class SignablePdfDocument : LanvoDex.PdfDocumentBase, System.IDisposable {
    /// <summary>
    /// Passed by ref into Security.Load during Load, so it must be set before Load runs;
    /// Security.Load may replace it.
    /// </summary>
    private string m_password;
    /// <summary>
    /// The in-memory copy made by TrimTrailingZeros, not the caller's stream; version reading,
    /// signature byte ranges and incremental saves all read from it.
    /// </summary>
    private System.IO.Stream m_stream;
    /// <summary>
    /// Encryption state found by Security.Load; Save and SaveToFile compare it with
    /// Security.Enabled to decide whether an incremental save is still possible.
    /// </summary>
    private bool m_isEncrypted;
    private LanvoDex.Widget.PdfFormWidget m_form;
    /// <summary>
    /// Makes the page annotation scan in the Form getter run at most once, even when that scan
    /// finds no fields and m_form stays null.
    /// </summary>
    private bool m_annotationFieldsLoaded;
    private LanvoDex.Bookmarks.PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, ReleaseResources closes m_stream; the stream-and-password constructor leaves it
    /// false.
    /// </summary>
    private bool m_closeStream;
    /// <summary>
    /// Makes ReleaseResources run its cleanup once, whether it is reached from Dispose, Close or
    /// the finalizer.
    /// </summary>
    private bool m_disposed;
    private LanvoDex.PdfDocumentInformation m_documentInfo;
    /// <summary>
    /// Target of the full (non-incremental) save in SaveToFile; created first in every constructor
    /// and closed and nulled by ReleaseResources.
    /// </summary>
    private System.IO.MemoryStream m_outputStream;
    private LanvoDex.Graphics.PdfColorSpace m_colorSpace;
    private LanvoDex.Attachments.PdfAttachmentCollection m_attachments;
    private string m_ownerPassword;
    private LanvoDex.PdfPageNumber m_pageNumber;
    /// <summary>
    /// Filled by the PageNumbering setter; BuildPageNumbers pairs entry i with kid i of the page
    /// tree root.
    /// </summary>
    private LanvoDex.PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by the PageNumbering setter; WriteDocument builds the page label entries only when it is
    /// true.
    /// </summary>
    private bool m_hasPageNumbers;
    /// <summary>
    /// Set by InspectCatalog while loading when certain catalog entries carry certain keys; nothing
    /// in this class clears it.
    /// </summary>
    private bool m_isModified;
    /// <summary>
    /// Set only by the file path constructors; SaveToFile writes back to disk only when it is
    /// non-empty.
    /// </summary>
    private string m_fileName;
    /// <summary>
    /// Cached conformance level; None counts as not yet determined, so the ConformanceLevel getter
    /// redoes its detection on every read that finds None.
    /// </summary>
    private LanvoDex.PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// Set when Save takes the incremental path, after the original bytes have been written.
    /// </summary>
    private bool m_savedIncrementally;
    private bool m_hasFormFields;
    private DocumentStateHolder m_stateHolder;

    internal bool IsModified {
        get {
            return m_isModified;
        }
        set {
            m_isModified = value;
        }
    }
    /// <summary>
    /// The setter appends instead of replacing: each assignment adds one entry to m_pageNumbers and
    /// turns on page label output at the next save.
    /// </summary>
    public override LanvoDex.PdfPageNumber PageNumbering {
        get {
            return m_pageNumber;
        }
        set {
            if (m_pageNumbers == null) {
                m_pageNumbers = new LanvoDex.PdfPageNumberCollection();
            }
            m_hasPageNumbers = true;
            m_pageNumbers.Add(value);
        }
    }
    internal string OwnerPassword {
        get {
            return m_ownerPassword;
        }
        set {
            m_ownerPassword = value;
        }
    }
    /// <summary>
    /// Built on first read: an existing attachments dictionary from the catalog is wrapped together
    /// with the cross table and registered on the catalog; without one, CreateAttachments makes an
    /// empty collection and hooks it into the catalog names.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments {
        get {
            if (m_attachments == null) {
                PdfDictionaryObject attachmentsDictionary = GetAttachmentsDictionary();
                if (attachmentsDictionary != null) {
                    Catalog.SetAttachments(m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection(attachmentsDictionary, CrossTable));
                } else {
                    CreateAttachments();
                }
            }
            return m_attachments;
        }
    }
    /// <summary>
    /// Only GrayScale and CMYK are kept; any other value is stored and reported as RGB, so setting
    /// an unsupported space and reading it back gives RGB.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace {
        get {
            if (m_colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale || m_colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK) {
                return m_colorSpace;
            }
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        set {
            if (value == LanvoDex.Graphics.PdfColorSpace.GrayScale || value == LanvoDex.Graphics.PdfColorSpace.CMYK) {
                m_colorSpace = value;
            } else {
                m_colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
            }
        }
    }
    public bool HasFormFields {
        get {
            return m_hasFormFields;
        }
        set {
            m_hasFormFields = value;
        }
    }
    /// <summary>
    /// Tries three sources in order and stops at the first that yields a form: the form dictionary
    /// already in the catalog, a new empty widget when HasFormFields is set (referenced from a
    /// catalog key), and finally a single scan of page annotations. The result can still be null
    /// when none of them applies.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form {
        get {
            PdfDictionaryObject formDictionary;
            if (m_form == null) {
                if ((formDictionary = GetOrCreateDictionary()) != null) {
                    m_form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(m_form);
                } else if (HasFormFields) {
                    m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 14), new PdfReferenceObject((IPdfWrapper)m_form));
                    Catalog.SetForm(m_form);
                }
                if (m_form == null && !m_annotationFieldsLoaded) {
                    m_annotationFieldsLoaded = true;
                    LoadAnnotationFields();
                }
            }
            return m_form;
        }
    }
    /// <summary>
    /// Uses a scratch widget only as a factory to turn each terminal annotation into a field;
    /// m_form is created on the first annotation that converts, so a document without convertible
    /// annotations leaves m_form null. The static SkipFieldLoading flag turns the whole scan off,
    /// and pages that are not PdfPageWidget are skipped.
    /// </summary>
    private void LoadAnnotationFields() {
        LanvoDex.Widget.PdfFormWidget widget = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        LanvoDex.Fields.PdfField field = null;
        if (LanvoDex.PdfPageBase.SkipFieldLoading) {
            return;
        }
        for (int i = 0; i < Pages.Count; i++) {
            if (!(Pages[i] is LanvoDex.PdfPageWidget)) {
                continue;
            }
            LanvoDex.PdfPageWidget page = Pages[i] as LanvoDex.PdfPageWidget;
            foreach (PdfDictionaryObject annotation in page.TerminalAnnotation) {
                field = widget.FieldsWidget.CreateField(annotation);
                if (field == null) {
                    continue;
                }
                if (m_form == null) {
                    m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.SetForm(m_form);
                }
                // Both the raw annotation dictionary and the field object made from it are
                // recorded, so the form keeps the terminal dictionaries alongside the field list.
                m_form.TerminalFields.Add(annotation);
                m_form.FieldsWidget.AddField(field);
            }
        }
    }
    /// <summary>
    /// When the catalog has the outline entry, the collection wraps the dereferenced dictionary and
    /// loads all children at once; otherwise CreateBookmarks makes an empty collection and
    /// references it from the catalog.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks {
        get {
            PdfDictionaryObject outlines;
            if (m_bookmarks == null) {
                if (Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19))) {
                    outlines = PdfCrossTable.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfDictionaryObject;
                    m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.LoadChildren();
                } else {
                    m_bookmarks = CreateBookmarks();
                }
            }
            return m_bookmarks;
        }
    }
    /// <summary>
    /// Created on first read with this document as owner and reused afterwards.
    /// </summary>
    internal DocumentStateHolder GetStateHolder {
        get {
            if (m_stateHolder == null) {
                m_stateHolder = new DocumentStateHolder(this);
            }
            return m_stateHolder;
        }
    }
    /// <summary>
    /// An explicit or cached level other than None is returned as is. Otherwise the output intents
    /// array is checked first; if that array exists and gave any level other than Pdf_A1B
    /// (including None), the getter returns without looking at XMP metadata. A Pdf_A1B result from
    /// output intents still goes through the XMP scan below, which sets None when it finds no
    /// match.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel {
        get {
            PdfArrayObject outputIntents;
            System.Xml.XmlElement xmpMeta;
            string firstName;
            string secondName;
            bool found;
            if (m_conformanceLevel != LanvoDex.PdfConformanceLevel.None) {
                return m_conformanceLevel;
            }
            if ((outputIntents = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfArrayObject) != null) {
                // Non-dictionary entries are skipped; the first entry whose subtype matches ends
                // the loop, and the second test also needs a matching string in the document info
                // dictionary.
                for (int i = 0; i < outputIntents.GetCount(); i++) {
                    PdfDictionaryObject intent = outputIntents.GetElement(i) as PdfDictionaryObject;
                    if (intent == null) {
                        continue;
                    }
                    PdfNameObject subtype = intent.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfNameObject;
                    if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 5)) {
                        m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 5) && DocumentInfo.Dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                        PdfStringObject version = DocumentInfo.Dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfStringObject;
                        if (version.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 5)) {
                            m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            if (outputIntents != null && m_conformanceLevel != LanvoDex.PdfConformanceLevel.Pdf_A1B) {
                return m_conformanceLevel;
            }
            // The two names are looked up first as attributes and then as child elements of each
            // second-level XMP node.
            firstName = LanvoDex.Actions.PdfNamedAction.b("", 5);
            secondName = LanvoDex.Actions.PdfNamedAction.b("", 5);
            xmpMeta = DocumentInfo.XmpMetadata.Xmpmeta;
            found = false;
            // Scans only two levels below the XMP root; the found flag lets the inner break also
            // end the outer loop.
            foreach (System.Xml.XmlNode node in xmpMeta.ChildNodes) {
                foreach (System.Xml.XmlNode child in node.ChildNodes) {
                    System.Xml.XmlAttribute firstAttribute = child.Attributes[firstName];
                    System.Xml.XmlAttribute secondAttribute = child.Attributes[secondName];
                    if (firstAttribute != null && secondAttribute != null && firstAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 5) && secondAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 5)) {
                        m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    // The element-based tests run only when the node's inner XML contains a fixed
                    // marker; attribute matches above do not need it.
                    if (!child.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                        continue;
                    }
                    if (child[firstName] != null && child[firstName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 5) && child[secondName] != null && child[secondName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 5)) {
                        m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child[firstName] != null && child[firstName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 5) && child[secondName] != null && child[secondName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 5)) {
                        m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                }
                if (found) {
                    break;
                }
            }
            // Resets the cache to None on a miss, so the next read runs the detection again.
            if (!found) {
                m_conformanceLevel = LanvoDex.PdfConformanceLevel.None;
            }
            return m_conformanceLevel;
        }
        set {
            m_conformanceLevel = value;
        }
    }
    /// <summary>
    /// The file stream is opened, copied into memory and disposed by the delegated constructor; the
    /// path is kept so SaveToFile can write back.
    /// </summary>
    public SignablePdfDocument(string fileName) : this(OpenFile(fileName), true) {
        m_closeStream = true;
        m_fileName = fileName;
    }
    /// <summary>
    /// Routes to the public stream-and-password constructor, which does not dispose the opened file
    /// stream; the password is kept both for Security.Load and as OwnerPassword.
    /// </summary>
    public SignablePdfDocument(string fileName, string password) : this(OpenFile(fileName), password) {
        m_closeStream = true;
        OwnerPassword = password;
        m_fileName = fileName;
    }
    /// <summary>
    /// The array is wrapped in a MemoryStream and then copied again by TrimTrailingZeros, so later
    /// changes to the caller's array do not reach the document.
    /// </summary>
    public SignablePdfDocument(byte[] data) : this(OpenBytes(data), true) {
        m_closeStream = true;
    }
    public SignablePdfDocument(byte[] data, string password) : this(OpenBytes(data), password) {
        OwnerPassword = password;
        m_closeStream = true;
    }
    /// <summary>
    /// The input is copied into memory before Load, so disposing the caller's stream right away
    /// when closeStream is true does not affect the document. A null stream throws
    /// ArgumentNullException before anything else is read.
    /// </summary>
    internal SignablePdfDocument(System.IO.Stream stream, bool closeStream) {
        m_outputStream = new System.IO.MemoryStream();
        System.IO.Stream trimmed;
        if (stream != null) {
            trimmed = TrimTrailingZeros(stream);
            if (closeStream) {
                stream.Dispose();
            }
        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        Load(trimmed);
    }
    /// <summary>
    /// m_password is set before Load because Load hands it to Security.Load by ref.
    /// </summary>
    internal SignablePdfDocument(System.IO.Stream stream, string password, bool closeStream) {
        m_outputStream = new System.IO.MemoryStream();
        System.IO.Stream trimmed;
        if (stream != null) {
            trimmed = TrimTrailingZeros(stream);
            if (closeStream) {
                stream.Dispose();
            }
        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        m_password = password;
        Load(trimmed);
    }
    /// <summary>
    /// The caller's stream is copied and left open; m_closeStream is set only after Load succeeds
    /// and applies to the in-memory copy.
    /// </summary>
    public SignablePdfDocument(System.IO.Stream stream) {
        m_outputStream = new System.IO.MemoryStream();
        System.IO.Stream trimmed;
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
        m_closeStream = true;
    }
    /// <summary>
    /// Both the stream and the password must be non-null; either null throws before any reading.
    /// m_closeStream stays false here.
    /// </summary>
    public SignablePdfDocument(System.IO.Stream stream, string password) {
        m_outputStream = new System.IO.MemoryStream();
        System.IO.Stream trimmed;
        if (stream != null) {
            if (password != null) {
                m_password = password;
                trimmed = TrimTrailingZeros(stream);
                Load(trimmed);
            } else {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
            }
        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
    }
    /// <summary>
    /// Passes false so page renderers are not touched from the finalizer; stream cleanup still
    /// follows m_closeStream.
    /// </summary>
    ~SignablePdfDocument() {
        ReleaseResources(false);
    }
    /// <summary>
    /// A null name throws ArgumentNullException and a missing file throws ArgumentException. Files
    /// without the read-only attribute are first opened for reading with read sharing, falling back
    /// to OpenRead on IOException; read-only files go straight to OpenRead.
    /// </summary>
    private static System.IO.Stream OpenFile(string fileName) {
        System.IO.FileInfo file;
        if (fileName == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        if (!System.IO.File.Exists(fileName)) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        file = new System.IO.FileInfo(fileName);
        if ((file.Attributes & System.IO.FileAttributes.ReadOnly) == 0) {
            try {
                return file.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            } catch (System.IO.IOException) {
                return file.OpenRead();
            }
        }
        return file.OpenRead();
    }
    /// <summary>
    /// A null array throws ArgumentNullException; the MemoryStream wraps the array without copying
    /// it, and TrimTrailingZeros makes the copy.
    /// </summary>
    private static System.IO.Stream OpenBytes(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        return new System.IO.MemoryStream(data);
    }
    /// <summary>
    /// m_stream is always a MemoryStream built by TrimTrailingZeros, so the CanWrite check passes
    /// for any loaded document. When the encryption state is unchanged and IncrementalUpdate is on,
    /// the document is saved into m_stream itself; otherwise it is saved in full to m_outputStream.
    /// </summary>
    public void SaveToFile() {
        m_stream.Position = 0;
        if (!m_stream.CanWrite) {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        using (PdfWriter writer = new PdfWriter(m_stream)) {
            if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.HasChanged()) && FileStructure.IncrementalUpdate && m_stream.CanWrite) {
                writer.SetPosition(0);
                Save(m_stream);
                return;
            }
            Save((System.IO.Stream)m_outputStream);
            // The file is opened with FileMode.Open, so it must already exist; the bytes of
            // m_stream from position 0 are written to it, and the (int) cast limits this to
            // streams under 2 GB.
            if (!string.IsNullOrEmpty(m_fileName)) {
                using (System.IO.FileStream file = new System.IO.FileStream(m_fileName, System.IO.FileMode.Open, System.IO.FileAccess.Write)) {
                    int length = (int)m_stream.Length;
                    m_stream.Position = 0;
                    byte[] data = new byte[length];
                    m_stream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }
    /// <summary>
    /// Does nothing when a form is cached; otherwise creates an empty form widget, references it
    /// from a catalog key and registers it on the catalog. AddFields and GetForm rely on this to
    /// get a non-null Form.
    /// </summary>
    public void EnsureFormWidget() {
        if (m_form == null) {
            m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfReferenceObject((IPdfWrapper)m_form));
            Catalog.SetForm(m_form);
        }
    }
    /// <summary>
    /// Null or empty names throw ArgumentException, and an existing form with no fields throws
    /// ApplicationException. After the cryptographic check passes, the signature must also reach
    /// the end of the file: with ByteRange [0 840 960 240] the covered length is 960 + 240 = 1200,
    /// so a 1500-byte stream (one with data appended after signing) gives false.
    /// </summary>
    internal override bool VerifySignature(string signatureName) {
        if (signatureName == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        if (signatureName == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
            }
            if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
            }
        }
        LanvoDex.Widget.PdfSignatureFieldWidget field;
        if ((field = FindSignatureField(form, signatureName)) == null) {
            throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), signatureName));
        }
        PdfDictionaryObject fieldDictionary = field.Dictionary;
        try {
            PdfDictionaryObject signature;
            // The signature value may be stored either as an indirect reference or as a direct
            // dictionary; both forms are accepted.
            if (fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) is PdfReferenceObject) {
                signature = (fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfReferenceObject).GetObject() as PdfDictionaryObject;
            } else {
                signature = fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfDictionaryObject;
            }
            if (signature == null) {
                return false;
            }
            PdfArrayObject byteRange = signature.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfArrayObject;
            byte[] signedBytes = ReadSignedBytes(byteRange);
            bool valid = SignatureVerifier.Create(signature).Verify(signedBytes);
            if (valid) {
                int coveredLength = 0;
                // With fewer than two ByteRange entries the covered length stays 0, so the end
                // check fails for any non-empty stream.
                if (byteRange.GetCount() >= 2) {
                    int start = (byteRange.GetElement(byteRange.GetCount() - 2) as PdfNumberObject).GetIntValue();
                    int length = (byteRange.GetElement(byteRange.GetCount() - 1) as PdfNumberObject).GetIntValue();
                    coveredLength = start + length;
                }
                if (m_stream.Length != coveredLength) {
                    valid = false;
                }
            }
            return valid;
        } catch (System.Exception) {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), signatureName));
        }
    }
    /// <summary>
    /// Exceptions from VerifySignature pass through unchanged; only its boolean result is negated.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName) {
        return !VerifySignature(signatureName);
    }
    /// <summary>
    /// Walks the fields in order, skipping non-signature fields, and returns the first field whose
    /// loaded signature name matches or, failing that, whose dictionary holds a matching string
    /// entry; null when nothing matches.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName) {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            if ((field = (form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget)) == null) {
                continue;
            }
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName) {
                return field;
            }
            if (fieldDictionary != null && fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 8)) != null) {
                if ((fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfStringObject).GetValue() == signatureName) {
                    return field;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Returns true as soon as one signature field has an array entry holding a dictionary whose
    /// string value equals a fixed text. Otherwise the answer comes from whether the dictionary the
    /// catalog holds under a fixed key contains another fixed key. A form with zero fields throws
    /// ApplicationException instead of returning false; a null form goes straight to the catalog
    /// check.
    /// </summary>
    internal bool HasSignatures() {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 11));
            }
            if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 11));
            }
            for (int i = 0; i < form.FieldsWidget.Count; i++) {
                LanvoDex.Widget.PdfSignatureFieldWidget field;
                if ((field = (form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget)) == null) {
                    continue;
                }
                PdfDictionaryObject fieldDictionary = field.Dictionary;
                if (!fieldDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 11))) {
                    continue;
                }
                PdfArrayObject references = PdfCrossTable.Dereference(fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 11))) as PdfArrayObject;
                foreach (PdfDictionaryObject reference in references) {
                    if (
                        reference.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 11))
                        && (PdfCrossTable.Dereference(reference.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 11))) as PdfStringObject).GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 11)
                    ) {
                        return true;
                    }
                }
            }
        }
        PdfDictionaryObject permissions = PdfCrossTable.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 11))) as PdfDictionaryObject;
        if (permissions == null || !permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 11))) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Applies the same field test as HasSignatures, but removes each matching field from the form,
    /// then deletes the key that HasSignatures checks from the catalog-side dictionary when
    /// present.
    /// </summary>
    internal void RemoveSignatureFields() {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            for (int i = 0; i < form.FieldsWidget.Count; i++) {
                LanvoDex.Widget.PdfSignatureFieldWidget field;
                if ((field = (form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget)) == null) {
                    continue;
                }
                PdfDictionaryObject fieldDictionary = field.Dictionary;
                if (!fieldDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3))) {
                    continue;
                }
                PdfArrayObject references = PdfCrossTable.Dereference(fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfArrayObject;
                foreach (PdfDictionaryObject reference in references) {
                    if (
                        reference.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3))
                        && (PdfCrossTable.Dereference(reference.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfStringObject).GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 3)
                    ) {
                        form.FieldsWidget.Remove(field);
                    }
                }
            }
        }
        PdfDictionaryObject permissions = PdfCrossTable.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfDictionaryObject;
        if (permissions != null && permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3))) {
            permissions.Remove(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
    }
    /// <summary>
    /// Returns null when no signature dictionary matches, when the contents entry is a
    /// PdfRawStream, or when reading the contents throws; argument errors from
    /// GetSignatureDictionary are thrown before the try block and still reach the caller.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName) {
        PdfDictionaryObject signature;
        if ((signature = GetSignatureDictionary(signatureName)) != null) {
            IPdfPrimitive contents;
            byte[] result;
            try {
                contents = signature.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 8));
                if (!(contents is PdfRawStream)) {
                    result = SignatureVerifier.Create(signature).GetContents();
                } else {
                    result = null;
                }
            } catch {
                return null;
            }
            return result;
        }
        return null;
    }
    /// <summary>
    /// A missing or non-string entry makes the cast yield null, and the resulting failure is
    /// reported as an ArgumentException naming the signature.
    /// </summary>
    internal byte[] GetSignatureRawValue(string signatureName) {
        PdfDictionaryObject signature;
        if ((signature = GetSignatureDictionary(signatureName)) == null) {
            return null;
        }
        byte[] result;
        try {
            result = (signature.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfStringObject).GetBytes();
        } catch {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 2), signatureName));
        }
        return result;
    }
    /// <summary>
    /// Null or empty names throw ArgumentException, and an existing form with no fields throws
    /// ApplicationException. The first signature field whose dictionary string entry equals the
    /// name wins; its signature value is returned whether stored by reference or directly, and null
    /// when no field matches or the form is null.
    /// </summary>
    internal PdfDictionaryObject GetSignatureDictionary(string signatureName) {
        if (signatureName == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        if (signatureName == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            }
            if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            }
            for (int i = 0; i < form.FieldsWidget.Count; i++) {
                LanvoDex.Widget.PdfSignatureFieldWidget field;
                if ((field = (form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget)) == null) {
                    continue;
                }
                PdfDictionaryObject fieldDictionary = field.Dictionary;
                if (fieldDictionary == null || fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) == null) {
                    continue;
                }
                if ((fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfStringObject).GetValue() != signatureName) {
                    continue;
                }
                if (fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfReferenceObject) {
                    return (fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfReferenceObject).GetObject() as PdfDictionaryObject;
                }
                return fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfDictionaryObject;
            }
        }
        return null;
    }
    /// <summary>
    /// Two passes over the (start, length) pairs: the first rejects negative values and any pair
    /// that runs past the stream end and sums the lengths, the second copies each segment back to
    /// back. For [0 100 150 50] on a 300-byte stream the buffer holds 150 bytes, bytes 0-99
    /// followed by 150-199. A trailing odd element is ignored by the integer division.
    /// </summary>
    private byte[] ReadSignedBytes(PdfArrayObject byteRange) {
        byte[] buffer = null;
        long streamLength = m_stream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++) {
            int start = (byteRange.GetElement(2 * i) as PdfNumberObject).GetIntValue();
            int length = (byteRange.GetElement(2 * i + 1) as PdfNumberObject).GetIntValue();
            if (start < 0 || length < 0 || (long)start + length > streamLength) {
                throw new System.ArgumentOutOfRangeException("byteRange");
            }
            total += length;
        }
        // Also rejects totals above the stream length or int.MaxValue, since the buffer size is an
        // int.
        if (total > streamLength || total > int.MaxValue) {
            throw new System.ArgumentOutOfRangeException("byteRange");
        }
        buffer = new byte[(int)total];
        int offset = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++) {
            int start = (byteRange.GetElement(2 * i) as PdfNumberObject).GetIntValue();
            int length = (byteRange.GetElement(2 * i + 1) as PdfNumberObject).GetIntValue();
            ReadAt(buffer, start, offset, length);
            offset += length;
        }
        return buffer;
    }
    /// <summary>
    /// Restores the previous position after reading, so callers that rely on m_stream's position
    /// are not disturbed; returns the number of bytes Read reported.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count) {
        long previous = m_stream.Position;
        m_stream.Seek(position, System.IO.SeekOrigin.Begin);
        int read = m_stream.Read(buffer, offset, count);
        m_stream.Seek(previous, System.IO.SeekOrigin.Begin);
        return read;
    }
    /// <summary>
    /// Always replaces the cached collection with an empty one and registers it as the embedded
    /// files of the catalog names, creating the names entry first.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
        m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }
    /// <summary>
    /// Replaces the cached collection with an empty one and stores a reference to it under a
    /// catalog key.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
        m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 6), new PdfReferenceObject((IPdfWrapper)m_bookmarks));
        return m_bookmarks;
    }
    /// <summary>
    /// BeginSave runs first on both paths. The incremental path needs an unchanged encryption
    /// state, IncrementalUpdate on and a header version equal to FileStructure.Version; it copies
    /// the original bytes and appends the changes.
    /// </summary>
    public override void Save(System.IO.Stream stream) {
        using (PdfWriter writer = new PdfWriter(stream)) {
            BeginSave();
            if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.HasChanged()) && FileStructure.IncrementalUpdate && GetVersion(false) == FileStructure.Version) {
                WriteOriginalContent(writer);
                m_savedIncrementally = true;
                WriteDocument(writer);
                return;
            }
            // The full rewrite goes through a fresh cross table over the same stream, carrying
            // over only trailer entries whose lower-cased key equals a fixed name; the finally
            // block restores the loaded table so the document stays usable after a success or a
            // failure.
            PdfCrossTable previousTable = CrossTable;
            base.SetCrossTable(new PdfCrossTable(previousTable.GetStream(), previousTable.GetDocument()));
            CrossTable.SetDocument((LanvoDex.PdfDocumentBase)this);
            if (previousTable.GetTrailer() != null) {
                foreach (System.Collections.Generic.KeyValuePair<PdfNameObject, IPdfPrimitive> entry in previousTable.GetTrailer().GetItems()) {
                    if (entry.Key != null) {
                        if (entry.Key.GetValue().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
                            CrossTable.GetTrailer().GetItems().Add(entry.Key, entry.Value);
                        }
                    }
                }
            }
            try {
                WriteDocument(writer);
            } finally {
                base.SetCrossTable(previousTable);
            }
        }
    }
    /// <summary>
    /// A form is created only when there is at least one field to add; each field is then added
    /// against the given page in list order.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields) {
        if (fields.Count > 0) {
            if (Form == null) {
                EnsureFormWidget();
            }
        }
        for (int i = 0, count = fields.Count; i < count; i++) {
            LanvoDex.Fields.PdfField field = fields[i];
            Form.Fields.AddField(field, page);
        }
    }
    /// <summary>
    /// Cloning is delegated to the page collection, which receives the source document, the page
    /// and the arrays unchanged.
    /// </summary>
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArrayObject> arrays) {
        return Pages.AddClonedPage(document, page, arrays);
    }
    /// <summary>
    /// Load normally fills the cache through SyncInformationWithMetadata; this lazy path wraps the
    /// trailer's info dictionary, or falls back to the base implementation when there is none.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation DocumentInfo {
        get {
            PdfDictionaryObject trailer;
            PdfDictionaryObject info;
            if (m_documentInfo == null) {
                trailer = CrossTable.GetTrailer();
                if ((info = PdfCrossTable.Dereference(trailer.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4))) as PdfDictionaryObject) != null) {
                    m_documentInfo = new LanvoDex.PdfDocumentInformation(info, Catalog);
                } else {
                    m_documentInfo = base.DocumentInfo;
                }
            }
            return m_documentInfo;
        }
    }
    /// <summary>
    /// Guarantees a non-null result: when Form is not a PdfFormWidget (including null),
    /// EnsureFormWidget creates one and Form is read again.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm() {
        LanvoDex.Widget.PdfFormWidget form;
        if ((form = Form as LanvoDex.Widget.PdfFormWidget) == null) {
            EnsureFormWidget();
        }
        return Form;
    }
    public override void Dispose() {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Casting to the base type reaches the overridden Dispose above, so both entry points do the
    /// same cleanup.
    /// </summary>
    void System.IDisposable.Dispose() {
        ((LanvoDex.PdfDocumentBase)this).Dispose();
    }
    /// <summary>
    /// Runs once. Page renderers are disposed only when disposing is true; m_stream is closed only
    /// when m_closeStream is set, while the output stream is always closed. The cached form, pages
    /// and bookmarks are dropped afterwards.
    /// </summary>
    private void ReleaseResources(bool disposing) {
        if (m_disposed) {
            return;
        }
        m_disposed = true;
        if (disposing && Pages.Count > 0) {
            for (int i = 0; i < Pages.Count; i++) {
                LanvoDex.PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null) {
                    renderer.Dispose();
                }
            }
        }
        if (m_closeStream) {
            if (m_stream != null) {
                m_stream.Close();
                m_stream.Dispose();
            }
        }
        if (m_outputStream != null) {
            m_outputStream.Close();
            m_outputStream = null;
        }
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }
    /// <summary>
    /// Sections are cleared before the base close; the final Dispose is harmless if the base close
    /// already disposed, because ReleaseResources checks m_disposed.
    /// </summary>
    public override void Close(bool disposing) {
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }
    /// <summary>
    /// Shallow copy: the clone shares the stream, cross table, form and every other referenced
    /// object, while flags such as m_disposed are copied by value.
    /// </summary>
    public override object Clone() {
        return MemberwiseClone();
    }
    /// <summary>
    /// Rebuilds the page label number array on each call, creating the labels dictionary on the
    /// catalog when missing. Only the direct kids of the page tree root are walked: with kids
    /// holding 3 and 2 pages the array becomes [0, label0, 3, label1], where a null label becomes a
    /// default PdfPageNumber.
    /// </summary>
    internal void BuildPageNumbers() {
        PdfDictionaryObject labels = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfDictionaryObject;
        if (labels == null) {
            labels = new PdfDictionaryObject();
            Catalog.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 18), labels);
        }
        PdfArrayObject numbers = new PdfArrayObject();
        labels.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 18), numbers);
        IPdfPrimitive pagesReference = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 18));
        PdfDictionaryObject pages = CrossTable.GetObject(pagesReference) as PdfDictionaryObject;
        PdfArrayObject kids = pages.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfArrayObject;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++) {
            LanvoDex.PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null) {
                pageNumber = new LanvoDex.PdfPageNumber();
            }
            numbers.Add(new PdfNumberObject(pageIndex));
            PdfReferenceObject kidReference = kids.GetElement(i) as PdfReferenceObject;
            PdfDictionaryObject kid = CrossTable.GetObject(kidReference) as PdfDictionaryObject;
            PdfArrayObject kidPages = kid.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfArrayObject;
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)pageNumber).GetElement());
        }
    }
    internal override bool IsEncrypted {
        get {
            return m_isEncrypted;
        }
    }
    /// <summary>
    /// The stream must be readable and seekable. The order matters: the cross table is built (and
    /// rebuilt from raw entries when the cross reference is invalid) before security loads, and
    /// SyncInformationWithMetadata needs both the catalog and m_isEncrypted, so it runs after
    /// CreateCatalog and Security.Load.
    /// </summary>
    private void Load(System.IO.Stream stream) {
        if (!stream.CanRead) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        if (!stream.CanSeek) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        m_stream = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.SetTrailer(trailer);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, (LanvoDex.PdfDocumentBase)this);
        if (!crossTable.GetCrossReference().IsValid) {
            PdfCrossTableReader reader = new PdfCrossTableReader(stream, crossTable.GetCrossReference());
            System.Collections.Generic.Dictionary<long, XrefEntry> entries = reader.ReadEntries();
            crossTable.GetCrossReference().Merge(entries, crossTable);
        }
        base.SetCrossTable(crossTable);
        m_isEncrypted = Security.Load(ref m_password);
        base.SetCatalog(CreateCatalog());
        SyncInformationWithMetadata();
        LoadVersion();
        LoadTaggedState();
    }
    /// <summary>
    /// FileStructure.TaggedPdf is changed only when the catalog's mark info dictionary contains the
    /// tested key.
    /// </summary>
    private void LoadTaggedState() {
        PdfDictionaryObject markInfo = CrossTable.GetCatalog().GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfDictionaryObject;
        if (markInfo != null && markInfo.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4))) {
            PdfBooleanObject marked = markInfo.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfBooleanObject;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }
    /// <summary>
    /// LoadFile is true only while Version is assigned from the file's header and is reset right
    /// after.
    /// </summary>
    private void LoadVersion() {
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }
    /// <summary>
    /// Defaults to Version1_5 when the first line lacks the expected prefix, when there is no
    /// following line, or when no known text matches. A catalog version that compares greater than
    /// the header text replaces it, so the catalog can raise but not lower the result. Only when
    /// loading does the Version1_2 branch clear IncrementalUpdate.
    /// </summary>
    private LanvoDex.PdfVersion GetVersion(bool loading) {
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        PdfLineReader reader = new PdfLineReader(m_stream);
        reader.SetPosition(0);
        string header = reader.ReadLine();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
            IPdfPrimitive value = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
            if (value is PdfReferenceObject) {
                value = (value as PdfReferenceObject).GetObject();
            }
            catalogVersion = LanvoDex.Actions.PdfNamedAction.b("", 2) + (value as PdfNameObject).GetValue();
        }
        // The prefix test uses the first line; the next ReadLine result is what is compared
        // against the version texts.
        if (!header.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
            return version;
        }
        header = reader.ReadLine();
        if (header == null) {
            return version;
        }
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0) {
            header = catalogVersion;
        }
        if (header == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
            version = LanvoDex.PdfVersion.Version1_0;
        } else if (header == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
            version = LanvoDex.PdfVersion.Version1_1;
        } else if (header == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
            version = LanvoDex.PdfVersion.Version1_2;
            if (loading) {
                FileStructure.IncrementalUpdate = false;
            }
        } else if (header == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
            version = LanvoDex.PdfVersion.Version1_3;
        } else if (header == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
            version = LanvoDex.PdfVersion.Version1_4;
        } else if (header == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
            version = LanvoDex.PdfVersion.Version1_5;
        } else if (header == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
            version = LanvoDex.PdfVersion.Version1_6;
        } else if (header == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
            version = LanvoDex.PdfVersion.Version1_7;
        }
        return version;
    }
    /// <summary>
    /// Wraps the raw catalog dictionary in a PdfCatalogBuilder and swaps it into PdfObjects, so
    /// later lookups of the raw catalog resolve to the wrapper.
    /// </summary>
    private PdfCatalogBuilder CreateCatalog() {
        PdfCatalogBuilder catalog = new PdfCatalogBuilder(this, CrossTable.GetCatalog());
        PdfObjects.Replace(CrossTable.GetCatalog(), catalog);
        PdfDictionaryObject catalogDictionary = catalog;
        if (catalogDictionary != null) {
            InspectCatalog(catalogDictionary);
        }
        return catalog;
    }
    /// <summary>
    /// Sets IsModified when a catalog entry, stored by reference or directly, points to a
    /// dictionary that contains one of the tested keys. The second group of checks runs only when
    /// the first left IsModified false, and each branch stops at the first hit.
    /// </summary>
    private void InspectCatalog(PdfDictionaryObject catalog) {
        PdfDictionaryObject target;
        if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
            if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfReferenceObject) {
                PdfReferenceObject reference = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfReferenceObject;
                target = reference.GetObject() as PdfDictionaryObject;
                if (target != null && target.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                    IsModified = true;
                }
            } else if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfDictionaryObject) {
                target = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfDictionaryObject;
                if (target.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                    IsModified = true;
                } else if (target.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                    IsModified = true;
                }
            }
        }
        if (IsModified) {
            return;
        }
        if (!catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
            return;
        }
        if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfReferenceObject) {
            PdfReferenceObject reference = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfReferenceObject;
            target = reference.GetObject() as PdfDictionaryObject;
            if (target != null && target.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                IsModified = true;
                return;
            }
            if (target != null && target.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                IsModified = true;
            }
        } else if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfDictionaryObject) {
            target = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfDictionaryObject;
            if (target.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                IsModified = true;
                return;
            }
            if (target.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                IsModified = true;
            }
        }
    }
    /// <summary>
    /// The info value is dereferenced when it is a reference; a direct value is wrapped in a new
    /// reference and the resulting dictionary is added to the object collection.
    /// </summary>
    private void SyncInformationWithMetadata() {
        PdfDictionaryObject info = null;
        IPdfPrimitive infoValue = CrossTable.GetTrailer().GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        if (infoValue != null) {
            if (infoValue is PdfReferenceObject) {
                info = PdfCrossTable.Dereference(infoValue) as PdfDictionaryObject;
            } else {
                PdfReferenceObject reference = new PdfReferenceObject(infoValue);
                info = PdfCrossTable.Dereference(reference) as PdfDictionaryObject;
                if (info != null) {
                    CrossTable.GetObjectCollection().Add(info);
                }
            }
        }
        // Only for encrypted documents with XMP metadata: producer, title, description, creator
        // tool and the two dates are copied from XMP into the info dictionary when non-empty and
        // different. Each value is written only when the info dictionary already contains the
        // tested key, so this changes existing entries and adds none.
        if (info != null && m_isEncrypted && Catalog.GetMetadata() != null) {
            LanvoDex.Xmp.XmpMetadata metadata = Catalog.GetMetadata();
            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)) && metadata.PDFSchema != null && metadata.PDFSchema.GetProducer() != string.Empty) {
                if (metadata.PDFSchema.GetProducer() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfStringObject).GetValue()) {
                    info.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 10), new PdfStringObject(metadata.PDFSchema.GetProducer()));
                }
            }
            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)) && metadata.DublinCoreSchema.GetTitle().GetValues() != null && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty) {
                if (metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfStringObject).GetValue()) {
                    info.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 10), new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
                }
            }
            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetDescription().GetText() != string.Empty) {
                if (metadata.DublinCoreSchema.GetDescription().GetText() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfStringObject).GetValue()) {
                    info.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 10), new PdfStringObject(metadata.DublinCoreSchema.GetDescription().GetText()));
                }
            }
            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty) {
                if (metadata.BasicSchema.GetCreatorTool() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfStringObject).GetValue()) {
                    info.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 10), new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
                }
            }
            // The comparison uses the default date text, while the stored value uses a fixed
            // format string.
            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty) {
                if (metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfStringObject).GetValue()) {
                    info.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 10), new PdfStringObject(metadata.BasicSchema.GetCreateDate().ToString(LanvoDex.Actions.PdfNamedAction.b("", 10))));
                }
            }
            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)) && metadata.BasicSchema != null && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty) {
                if (metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfStringObject).GetValue()) {
                    info.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 10), new PdfStringObject(metadata.BasicSchema.GetModifyDate().ToString(LanvoDex.Actions.PdfNamedAction.b("", 10))));
                }
            }
        }
        // Filling m_documentInfo here is why the DocumentInfo getter usually returns this wrapper;
        // the raw info dictionary is swapped for the wrapper's element in PdfObjects.
        if (info != null) {
            m_documentInfo = new LanvoDex.PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfWrapper)m_documentInfo).GetElement());
        }
    }
    /// <summary>
    /// Creates nothing: returns the form dictionary the catalog holds under a fixed key, or null.
    /// When that dictionary has no fields array, the array stays an empty placeholder and the same
    /// catalog entry is dereferenced again.
    /// </summary>
    internal PdfDictionaryObject GetOrCreateDictionary() {
        PdfCatalogBuilder catalog = Catalog;
        PdfDictionaryObject form = PdfCrossTable.Dereference(catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15))) as PdfDictionaryObject;
        PdfArrayObject fields = new PdfArrayObject();
        if (form != null && form.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
            fields = form.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfArrayObject;
        }
        if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)) && fields.GetCount() == 0) {
            form = PdfCrossTable.Dereference(catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15))) as PdfDictionaryObject;
        }
        return form;
    }
    /// <summary>
    /// Returns the dictionary the catalog holds under the attachments key, or null when the value
    /// is not a dictionary.
    /// </summary>
    private PdfDictionaryObject GetAttachmentsDictionary() {
        PdfCatalogBuilder catalog;
        return (PdfCrossTable.Dereference((catalog = Catalog).GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12))) as PdfDictionaryObject);
    }
    /// <summary>
    /// Page labels are built before the cross table is saved so they are part of the written
    /// objects; the writer state is recorded after writing.
    /// </summary>
    private void WriteDocument(PdfWriter writer) {
        writer.SetDocument((LanvoDex.PdfDocumentBase)this);
        if (m_hasPageNumbers) {
            BuildPageNumbers();
        }
        CrossTable.Save(writer);
        PdfWriterState state = new PdfWriterState(writer);
        base.SetWriterState(state);
    }
    /// <summary>
    /// Copies all of m_stream from position 0, so the incremental output starts with the original
    /// bytes unchanged; the (int) cast limits this to streams under 2 GB, and m_stream is left at
    /// its end.
    /// </summary>
    private void WriteOriginalContent(PdfWriter writer) {
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0;
        m_stream.Read(data, 0, (int)length);
        writer.Write(data);
    }
    /// <summary>
    /// Reads the whole stream from position 0, steps back over zero bytes at the end and copies the
    /// rest into a new MemoryStream: a 10-byte input ending in three zero bytes yields a 7-byte
    /// stream. The result is not tied to the input, so the caller may dispose the input afterwards.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream) {
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int end = data.Length - 1;
        while (data[end] == 0) {
            end--;
        }
        byte[] trimmed = new byte[end + 1];
        System.Array.Copy(data, trimmed, end + 1);
        data = null;
        System.IO.Stream result = new System.IO.MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }
}
