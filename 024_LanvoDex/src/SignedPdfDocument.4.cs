/*
 * Opens an existing PDF from a path, a byte array or a stream and works on an in-memory copy of
 * it. From that copy it lazily builds the form, attachments, bookmarks, document information and
 * conformance level, inspects and verifies signature fields, and writes the document back out.
 * Each constructor copies its input with CopyStream and then calls Load. Load builds the
 * cross-reference table, rebuilding it when invalid, applies the open password, and then reads the
 * catalog, document information, version and mark info in that order. Save either rewrites every
 * object through a fresh cross-reference table or appends an incremental section after the
 * original bytes. SaveChanges pushes the result into m_stream and, for documents opened from a
 * path, back to that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal class SignedPdfDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Set by DetectActions while the catalog loads, when certain catalog entries contain the keys
    /// it checks for.
    /// </summary>
    private bool m_hasActions;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Labels indexed by the position of each kid of the root page node; ApplyPageLabels reads them
    /// in that order.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Raised by the PageNumber setter; WriteDocument rebuilds the page-label tree only while this
    /// is true.
    /// </summary>
    private bool m_pageNumbersChanged;
    /// <summary>
    /// Kept by the path and byte-array constructors; LoadSecurity uses m_openPassword instead.
    /// </summary>
    private string m_password;
    private PdfAttachmentCollection m_attachments;
    private PdfColorSpace m_colorSpace;
    /// <summary>
    /// When true, the Form getter creates an empty form if the catalog has no usable form
    /// dictionary.
    /// </summary>
    private bool m_allowCreateForm;
    /// <summary>
    /// Cached form wrapper, filled by Form, CreateForm or LoadFormFromAnnotations.
    /// </summary>
    private PdfFormWidget m_form;
    /// <summary>
    /// Makes the annotation scan in the Form getter run at most once, even when that scan finds no
    /// fields and m_form stays null.
    /// </summary>
    private bool m_formLoaded;
    private PdfBookmarkCollection m_bookmarks;
    private DocumentHandler m_handler;
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// When true, Dispose closes m_stream; the public constructors set it after Load has run.
    /// </summary>
    private bool m_isOwnStream;
    /// <summary>
    /// Path given at construction; SaveChanges copies the saved bytes back to this file when it is
    /// set.
    /// </summary>
    private string m_fileName;
    /// <summary>
    /// SaveChanges saves the whole document into this buffer before it writes anything to m_stream.
    /// </summary>
    private MemoryStream m_saveBuffer = new MemoryStream();
    /// <summary>
    /// Password checked by LoadSecurity; it has to be stored before Load runs, and null is treated
    /// as an empty password.
    /// </summary>
    private string m_openPassword;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// The in-memory copy made by CopyStream; byte ranges, the header and CopyOriginal all read
    /// from it.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Set from LoadSecurity; Save compares it with Security.Enabled to decide whether it must
    /// rewrite the whole file.
    /// </summary>
    private bool m_isEncrypted;
    /// <summary>
    /// Guards Dispose(bool) so a second call, or the finalizer after an explicit Dispose, does
    /// nothing.
    /// </summary>
    private bool m_disposed;

    #endregion

    #region Properties

    internal bool HasActions
    {
        get { return m_hasActions; }
        set { m_hasActions = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumber; }
        // Each assignment appends to m_pageNumbers and flags a change, so the next write rebuilds
        // the page labels; repeated assignments accumulate labels rather than replace them.
        set
        {
            if (m_pageNumbers == null)
                m_pageNumbers = new PdfPageNumberCollection();
            m_pageNumbersChanged = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return m_password; }
        set { m_password = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        // On first access the catalog's embedded-files dictionary is wrapped and registered on the
        // catalog; when there is none, CreateAttachments builds an empty collection and a names
        // tree. Later accesses return the cached collection.
        get
        {
            if (m_attachments == null)
            {
                ObjectDictionary embeddedFiles = GetEmbeddedFilesDictionary();
                if (embeddedFiles != null)
                {
                    m_attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                    if (m_attachments != null)
                        Catalog.SetAttachments(m_attachments);
                }
                else
                {
                    CreateAttachments();
                }
            }
            return m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        // Only RGB, CMYK and GrayScale are reported; any other stored value reads back as RGB.
        get
        {
            if (m_colorSpace != PdfColorSpace.RGB
                && m_colorSpace != PdfColorSpace.CMYK
                && m_colorSpace != PdfColorSpace.GrayScale)
                return PdfColorSpace.RGB;
            return m_colorSpace;
        }
        set
        {
            // Values outside the three supported spaces are coerced to RGB, so the field never
            // holds anything else after a set.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                m_colorSpace = value;
            else
                m_colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool AllowCreateForm
    {
        get { return m_allowCreateForm; }
        set { m_allowCreateForm = value; }
    }

    public override PdfForm Form
    {
        // Resolution order: the cached form; an existing form dictionary, after which every
        // PdfPageWidget loads its widget fields unless IgnoreWidgets is set; an empty new form
        // when AllowCreateForm is true; and finally, once only, fields rebuilt from page
        // annotations.
        get
        {
            if (m_form != null)
                return m_form;

            ObjectDictionary acroForm = GetAcroFormDictionary();
            if (acroForm != null)
            {
                m_form = new PdfFormWidget(acroForm, CrossTable);
                if (m_form != null)
                {
                    Catalog.SetForm(m_form);
                    if (!PdfPageBase.IgnoreWidgets)
                    {
                        // Pages come from the document that owns the form's cross-reference table,
                        // which Load and Save bind to this instance.
                        SignedPdfDocument document = m_form.CrossTable.GetDocument() as SignedPdfDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                                (document.Pages[i] as PdfPageWidget).LoadWidgetFields();
                        }
                    }
                }
            }
            else if (AllowCreateForm)
            {
                m_form = new PdfFormWidget(CrossTable);
                // The new form is stored in the catalog as an indirect reference and also handed
                // to the catalog as its form wrapper.
                Catalog.SetProperty("", new IndirectReference((IPdfWrapper)m_form));
                Catalog.SetForm(m_form);
            }

            // Reached when no form dictionary exists and creation is not allowed; widget
            // annotations may still define fields.
            if (m_form == null && !m_formLoaded)
            {
                m_formLoaded = true;
                LoadFormFromAnnotations();
            }
            return m_form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        // When the catalog has an outline entry and nothing is cached, the dictionary is
        // dereferenced, wrapped and loaded into a tree. Otherwise an empty collection is created
        // and registered by CreateBookmarks.
        get
        {
            if (Catalog.ContainsKey("") && m_bookmarks == null)
            {
                ObjectDictionary outlines = CrossReferenceTable.Dereference(Catalog.GetValue("")) as ObjectDictionary;
                m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                m_bookmarks.Load();
                return m_bookmarks;
            }
            if (m_bookmarks == null)
                m_bookmarks = CreateBookmarks();
            return m_bookmarks;
        }
    }

    internal DocumentHandler Handler
    {
        get
        {
            // Created on first use and bound to this document for its lifetime.
            if (m_handler == null)
                m_handler = new DocumentHandler(this);
            return m_handler;
        }
    }

    public override PdfConformanceLevel Conformance
    {
        // The scan runs only while the cached value is None, so a document that matches nothing is
        // scanned again on every read, and an assigned level skips the scan entirely.
        get
        {
            if (m_conformance == PdfConformanceLevel.None)
            {
                PdfArrayValue outputIntents = Catalog.GetValue("") as PdfArrayValue;
                if (outputIntents != null)
                {
                    // The first output-intent dictionary whose subtype matches decides the result:
                    // one subtype gives PDF/A-1b; another gives PDF/X-1a:2001, but only if the
                    // info dictionary also carries a matching string. Entries that are not
                    // dictionaries are skipped.
                    for (int i = 0; i < outputIntents.GetCount(); i++)
                    {
                        ObjectDictionary intent = outputIntents.GetItem(i) as ObjectDictionary;
                        if (intent == null)
                            continue;
                        PdfNameValue subtype = intent.GetValue("") as PdfNameValue;
                        if (subtype.GetName() == "")
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.GetName() == ""
                            && DocumentInformation.Dictionary.ContainsKey("")
                            && (DocumentInformation.Dictionary.GetValue("") as PdfStringValue).GetText() == "")
                        {
                            m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }

                // The XMP check runs when there are no output intents, or to confirm a PDF/A-1b
                // result. A PDF/X-1a:2001 result is kept without it.
                if (outputIntents == null || m_conformance == PdfConformanceLevel.Pdf_A1B)
                {
                    string partName = "";
                    string conformanceName = "";
                    XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;
                    // Walks two levels under the xmpmeta element, the description nodes and their
                    // children. A match as attributes gives A-1b; a match as child elements,
                    // checked only when the node's XML contains a marker, gives A-1b or A-1a.
                    foreach (XmlNode description in xmpMeta.ChildNodes)
                    {
                        foreach (XmlNode node in description.ChildNodes)
                        {
                            XmlAttribute partAttribute = node.Attributes[partName];
                            XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
                            if (partAttribute != null && conformanceAttribute != null
                                && partAttribute.Value == "" && conformanceAttribute.Value == "")
                            {
                                m_conformance = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                            if (node.InnerXml.Contains(""))
                            {
                                if (node[partName] != null && node[partName].InnerText == ""
                                    && node[conformanceName] != null && node[conformanceName].InnerText == "")
                                {
                                    m_conformance = PdfConformanceLevel.Pdf_A1B;
                                    found = true;
                                    break;
                                }
                                if (node[partName] != null && node[partName].InnerText == ""
                                    && node[conformanceName] != null && node[conformanceName].InnerText == "")
                                {
                                    m_conformance = PdfConformanceLevel.Pdf_A1A;
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (found)
                            break;
                    }
                    // No XMP match resets the level to None, even when the output intents had
                    // already suggested PDF/A-1b.
                    if (!found)
                        m_conformance = PdfConformanceLevel.None;
                }
            }
            return m_conformance;
        }
        // Assigning any level other than None stops the getter from scanning.
        set { m_conformance = value; }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // LoadDocumentInformation normally fills this during Load. Otherwise the trailer's
            // info entry is dereferenced here, with the base implementation as the fallback when
            // no dictionary is found.
            if (m_documentInformation == null)
            {
                ObjectDictionary trailer = CrossTable.GetTrailer();
                ObjectDictionary info = CrossReferenceTable.Dereference(trailer.GetValue("")) as ObjectDictionary;
                if (info != null)
                    m_documentInformation = new PdfDocumentInformation(info, Catalog);
                else
                    m_documentInformation = base.DocumentInformation;
            }
            return m_documentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// OpenFile opens the file and the chained constructor copies it and disposes the file stream,
    /// so the document works only on the copy. The copy is marked as owned afterwards.
    /// </summary>
    public SignedPdfDocument(string filename)
        : this(OpenFile(filename), true)
    {
        m_isOwnStream = true;
        m_fileName = filename;
    }

    /// <summary>
    /// Chains to the public (Stream, string) constructor, which rejects a null password, then
    /// records the password and the path for SaveChanges.
    /// </summary>
    public SignedPdfDocument(string filename, string password)
        : this(OpenFile(filename), password)
    {
        m_isOwnStream = true;
        Password = password;
        m_fileName = filename;
    }

    /// <summary>
    /// The bytes are wrapped in a MemoryStream, copied, and the wrapper is disposed by the chained
    /// constructor.
    /// </summary>
    public SignedPdfDocument(byte[] data)
        : this(CreateStream(data), true)
    {
        m_isOwnStream = true;
    }

    /// <summary>
    /// A null password throws ArgumentNullException in the chained (Stream, string) constructor.
    /// </summary>
    public SignedPdfDocument(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        Password = password;
        m_isOwnStream = true;
    }

    /// <summary>
    /// The whole input is copied before loading, so the caller's stream can be disposed
    /// immediately; m_isOwnStream stays false unless a calling constructor sets it.
    /// </summary>
    internal SignedPdfDocument(Stream stream, bool disposeStream)
    {
        if (stream == null)
            throw new ArgumentNullException("");
        Stream copy = CopyStream(stream);
        if (disposeStream)
            stream.Dispose();
        Load(copy);
    }

    /// <summary>
    /// The password is stored before Load because LoadSecurity reads m_openPassword during loading.
    /// </summary>
    internal SignedPdfDocument(Stream stream, string password, bool disposeStream)
    {
        if (stream == null)
            throw new ArgumentNullException("");
        Stream copy = CopyStream(stream);
        if (disposeStream)
            stream.Dispose();
        m_openPassword = password;
        Load(copy);
    }

    /// <summary>
    /// The caller's stream is left open; only the copy is marked as owned, so Dispose closes the
    /// copy and not the caller's stream.
    /// </summary>
    public SignedPdfDocument(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("");
        Stream copy = CopyStream(stream);
        Load(copy);
        m_isOwnStream = true;
    }

    /// <summary>
    /// Both arguments are required. Unlike the other public overloads, the copy is not marked as
    /// owned here.
    /// </summary>
    public SignedPdfDocument(Stream stream, string password)
    {
        if (stream == null)
            throw new ArgumentNullException("");
        if (password == null)
            throw new ArgumentNullException("");
        m_openPassword = password;
        Stream copy = CopyStream(stream);
        Load(copy);
    }

    ~SignedPdfDocument()
    {
        // Finalizer path: page render handles are skipped, but an owned stream is still closed.
        Dispose(false);
    }

    #endregion

    #region Stream helpers

    private static Stream OpenFile(string filename)
    {
        // A null path throws ArgumentNullException and a missing file throws ArgumentException
        // before anything is opened.
        if (filename == null)
            throw new ArgumentNullException("");
        if (!File.Exists(filename))
            throw new ArgumentException("", "");

        FileInfo file = new FileInfo(filename);
        bool readOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;
        // Read-only files are opened with OpenRead directly; other files try a shared read open
        // and fall back to OpenRead on IOException.
        if (readOnly)
            return file.OpenRead();

        FileStream stream;
        try
        {
            stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = file.OpenRead();
        }
        return stream;
    }

    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("");
        // Wraps the caller's array; the constructors copy it with CopyStream before Load reads
        // anything.
        return new MemoryStream(data);
    }

    private Stream CopyStream(Stream stream)
    {
        // Reads the whole stream from position 0 with a single Read call, then drops trailing zero
        // bytes. For example, 10 bytes that end in two zeros become an 8-byte copy. The result is
        // a seekable, writable MemoryStream positioned at its end.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
            last--;
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }

    #endregion

    #region Public methods

    public void SaveChanges()
    {
        // The full save into m_saveBuffer comes first, so PrepareToSave and the writers run before
        // m_stream is touched.
        Save(m_saveBuffer);
        if (!m_stream.CanWrite)
            throw new PdfException("");

        using (DocumentWriter writer = new DocumentWriter(m_stream))
        {
            // Incremental mode appends a new section at the current end of m_stream; otherwise the
            // whole document is saved into m_stream starting at position 0.
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                WriteDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(m_stream);
            }

            // For documents opened from a path, the whole of m_stream is written into the file
            // from offset 0; FileMode.Open requires the file to still exist.
            if (!string.IsNullOrEmpty(m_fileName))
            {
                using (FileStream file = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)m_stream.Length;
                    m_stream.Position = 0L;
                    byte[] data = new byte[length];
                    m_stream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }

    public void CreateForm()
    {
        // Does nothing if a form is already cached; otherwise registers a new form in the catalog
        // as an indirect reference.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("", new IndirectReference((IPdfWrapper)m_form));
            Catalog.SetForm(m_form);
        }
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection on every call and attaches it to a newly created names
        // entry in the catalog.
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached collection and stores the new one in the catalog as an indirect
        // reference.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("", new IndirectReference((IPdfWrapper)m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        // Holds the loaded cross-reference table while a fresh one is swapped in for a full
        // rewrite.
        CrossReferenceTable crossTable = null;
        using (DocumentWriter writer = new DocumentWriter(stream))
        {
            PrepareToSave();
            // A full rewrite is needed when security was switched on or off since loading, the
            // encryptor changed, incremental update is off, or the target version differs from the
            // file's. Example: an unencrypted file kept at its own version with incremental update
            // on gets the original bytes plus an appended section.
            bool rewrite = Security.Enabled != m_isEncrypted
                || (m_isEncrypted && Security.Encryptor.HasChanged())
                || !FileStructure.IncrementalUpdate
                || ReadFileVersion(false) != FileStructure.Version;

            if (rewrite)
            {
                crossTable = CrossTable;
                // The fresh table reads from the same stream and encrypt dictionary, so every
                // object is written anew instead of only the changed ones.
                base.SetCrossTable(new CrossReferenceTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // Restores the loaded table even if writing throws, so the document stays
                    // usable.
                    base.SetCrossTable(crossTable);
                }
            }
            else
            {
                // The appended section must follow the complete original bytes.
                CopyOriginal(writer);
                WriteDocument(writer);
            }
        }
    }

    public override void Dispose()
    {
        Dispose(true);
        // The finalizer is suppressed because the managed cleanup has already run.
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    public override void Close(bool dispose)
    {
        // Sections are cleared before the base close, and Dispose then releases the stream and the
        // caches.
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    public override object Clone()
    {
        // Shallow copy: the clone shares the stream, the cross-reference table and all cached
        // wrappers with this instance.
        return MemberwiseClone();
    }

    #endregion

    #region Fields and pages

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add; each field is then added
        // together with its page.
        if (fields.Count > 0)
        {
            if (Form == null)
                CreateForm();
        }
        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayValue> annotations)
    {
        // Delegates to the page collection, which imports the page and its annotation arrays from
        // the source document.
        PdfPageBase clonedPage = Pages.ImportPage(document, page, annotations);
        return clonedPage;
    }

    internal override PdfForm GetForm()
    {
        // Ensures a form exists, then returns it through Form, which hands back the cached m_form.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            CreateForm();
        return Form;
    }

    private void LoadFormFromAnnotations()
    {
        // A scratch form is used only to turn annotations into field objects; the real form is
        // created and registered when the first annotation yields a field.
        PdfFormWidget scratchForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.IgnoreWidgets)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            // Only PdfPageWidget pages expose terminal annotations; other pages are skipped.
            if (!(Pages[i] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (ObjectDictionary annotation in page.TerminalAnnotation)
            {
                field = scratchForm.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;
                if (m_form == null)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetForm(m_form);
                }
                // Each accepted annotation is kept both as a terminal field entry and as a field
                // object.
                m_form.TerminalFields.Add(annotation);
                m_form.FieldsWidget.AddField(field);
            }
        }
    }

    internal void ApplyPageLabels()
    {
        // Gets or creates the page-label dictionary in the catalog; its number array is replaced
        // on every call, so old labels are discarded.
        ObjectDictionary labels = Catalog.GetValue("") as ObjectDictionary;
        if (labels == null)
        {
            labels = new ObjectDictionary();
            Catalog.SetValue("", labels);
        }
        PdfArrayValue numbers = new PdfArrayValue();
        labels.SetValue("", numbers);

        IPrimitive pagesEntry = Catalog.GetValue("");
        ObjectDictionary pages = CrossTable.GetObject(pagesEntry) as ObjectDictionary;
        PdfArrayValue kids = pages.GetValue("") as PdfArrayValue;
        int pageIndex = 0;
        // For each kid of the root page node, the start page index is followed by its label, and
        // the index then advances by the count of that kid's page array. Example: kids holding 3
        // and 2 pages give [0, label0, 3, label1].
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pageNumber = m_pageNumbers[i];
            // A missing label is written as a default PdfPageNumber, so every kid gets a pair.
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();
            numbers.Add(new PdfNumberValue(pageIndex));
            IndirectReference kidReference = kids.GetItem(i) as IndirectReference;
            ObjectDictionary kid = CrossTable.GetObject(kidReference) as ObjectDictionary;
            PdfArrayValue kidPages = kid.GetValue("") as PdfArrayValue;
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)pageNumber).GetElement());
        }
    }

    #endregion

    #region Signatures

    internal override bool VerifySignature(string signatureName)
    {
        // Checks the signature data only; the certificate is not checked.
        return VerifySignature(signatureName, false);
    }

    internal bool VerifySignatureAndCertificate(string signatureName)
    {
        // Checks the signature data and also the signer's certificate.
        return VerifySignature(signatureName, true);
    }

    internal bool VerifySignature(string signatureName, bool checkCertificate)
    {
        // A null or empty name throws ArgumentException; a form without fields and an unknown name
        // each throw ApplicationException before any bytes are read.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget signatureField = FindSignatureField(form, signatureName);
        if (signatureField == null)
            throw new ApplicationException(string.Format("", signatureName));

        ObjectDictionary fieldDictionary = signatureField.Dictionary;
        bool result;
        try
        {
            ObjectDictionary signature;
            // The signature dictionary may be stored inline or behind an indirect reference; if
            // neither gives a dictionary, the result is false.
            if (fieldDictionary.GetValue("") is IndirectReference)
                signature = (fieldDictionary.GetValue("") as IndirectReference).GetObject() as ObjectDictionary;
            else
                signature = fieldDictionary.GetValue("") as ObjectDictionary;

            if (signature == null)
                return false;

            // The byte range is looked up under one entry and then under a fallback entry.
            PdfArrayValue byteRange = signature.GetValue("") as PdfArrayValue;
            if (byteRange == null)
                byteRange = signature.GetValue("") as PdfArrayValue;
            byte[] signedData = ReadByteRanges(byteRange);

            PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
            ObjectDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
            // When the signature field that follows this one has a different name and its own byte
            // range, the signature is verified against that field's bytes instead of its own.
            if (nextDictionary != null
                && nextDictionary.GetValue("") != null
                && (nextDictionary.GetValue("") as PdfStringValue).GetText() != signatureName)
            {
                byteRange = nextDictionary.GetValue("") as PdfArrayValue;
                if (byteRange == null)
                    byteRange = nextDictionary.GetValue("") as PdfArrayValue;
                if (byteRange != null)
                {
                    byte[] nextData = ReadByteRanges(byteRange);
                    result = CryptoFactory.Create(signature, checkCertificate).Verify(nextData);
                }
                else
                {
                    result = CryptoFactory.Create(signature, checkCertificate).Verify(signedData);
                }
            }
            else
            {
                result = CryptoFactory.Create(signature, checkCertificate).Verify(signedData);
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("", signatureName));
        }
        return result;
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget signatureField = null;
        // Returns the first signature field in field order that matches, either by its Signature
        // name or by a string entry in its dictionary.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            ObjectDictionary fieldDictionary = signatureField.Dictionary;
            if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
                return signatureField;
            if (fieldDictionary != null
                && fieldDictionary.GetValue("") != null
                && (fieldDictionary.GetValue("") as PdfStringValue).GetText() == signatureName)
                return signatureField;
        }
        return null;
    }

    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget signatureField = null;
        // Returns the field after the first match, cast to a signature field, which is null when
        // that field is not one. A match in the last position returns itself. With no match, the
        // last field is returned, cast the same way.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            ObjectDictionary fieldDictionary = signatureField.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.GetValue("") != null
                && (fieldDictionary.GetValue("") as PdfStringValue).GetText() == signatureName;
            if (!matches && (signatureField.Signature == null || signatureField.Signature.SignatureName != signatureName))
                continue;
            if (i != form.FieldsWidget.Count - 1)
                return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            return signatureField;
        }
        return signatureField;
    }

    internal bool HasSignaturePermissions()
    {
        // An empty form throws ApplicationException before the scan.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget signatureField = null;
        // Returns true when any signature field's reference array holds a dictionary whose string
        // entry matches; otherwise the result depends on a key in the catalog's permissions
        // dictionary.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            ObjectDictionary fieldDictionary = signatureField.Dictionary;
            if (!fieldDictionary.ContainsKey(""))
                continue;
            PdfArrayValue references = CrossReferenceTable.Dereference(fieldDictionary.GetValue("")) as PdfArrayValue;
            foreach (ObjectDictionary reference in references)
            {
                if (reference.ContainsKey("")
                    && (CrossReferenceTable.Dereference(reference.GetValue("")) as PdfStringValue).GetText() == "")
                    return true;
            }
        }

        ObjectDictionary permissions = CrossReferenceTable.Dereference(Catalog.GetValue("")) as ObjectDictionary;
        if (permissions == null || !permissions.ContainsKey(""))
            return false;
        return true;
    }

    internal void RemoveSignaturePermissions()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget signatureField = null;
        // Signature fields whose reference dictionaries match are removed from the form, using the
        // same test as HasSignaturePermissions.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            ObjectDictionary fieldDictionary = signatureField.Dictionary;
            if (!fieldDictionary.ContainsKey(""))
                continue;
            PdfArrayValue references = CrossReferenceTable.Dereference(fieldDictionary.GetValue("")) as PdfArrayValue;
            foreach (ObjectDictionary reference in references)
            {
                if (reference.ContainsKey("")
                    && (CrossReferenceTable.Dereference(reference.GetValue("")) as PdfStringValue).GetText() == "")
                    form.FieldsWidget.Remove(signatureField);
            }
        }

        // The key that HasSignaturePermissions tests in the catalog's permissions dictionary is
        // removed as well.
        ObjectDictionary permissions = CrossReferenceTable.Dereference(Catalog.GetValue("")) as ObjectDictionary;
        if (permissions != null && permissions.ContainsKey(""))
            permissions.Remove("");
    }

    internal byte[] GetSignatureCertificate(string signatureName)
    {
        // Same argument and form checks as VerifySignature, but a missing name returns null
        // instead of throwing.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            ObjectDictionary fieldDictionary = signatureField.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.GetValue("") != null
                && (fieldDictionary.GetValue("") as PdfStringValue).GetText() == signatureName;
            // Fields match by either a dictionary string entry or their Signature name.
            if (!matches && (signatureField.Signature == null || signatureField.Signature.SignatureName != signatureName))
                continue;

            try
            {
                ObjectDictionary signature;
                if (!(fieldDictionary.GetValue("") is IndirectReference))
                    signature = fieldDictionary.GetValue("") as ObjectDictionary;
                else
                    signature = (fieldDictionary.GetValue("") as IndirectReference).GetObject() as ObjectDictionary;
                IPrimitive contents = signature.GetValue("");
                // A null contents value means the field is unsigned, so null is returned without
                // looking at any later fields.
                if (contents is PdfNullValue)
                    return null;
                return CryptoFactory.Create(signature).GetCertificateData();
            }
            catch
            {
                // A field that fails to parse is skipped and the search continues with the next
                // field.
                continue;
            }
        }
        return null;
    }

    internal byte[] GetSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            ObjectDictionary fieldDictionary = signatureField.Dictionary;
            // Unlike the other lookups, fields match only by the string entry in their dictionary,
            // not by the Signature name.
            if (fieldDictionary == null
                || fieldDictionary.GetValue("") == null
                || (fieldDictionary.GetValue("") as PdfStringValue).GetText() != signatureName)
                continue;

            try
            {
                ObjectDictionary signature;
                if (!(fieldDictionary.GetValue("") is IndirectReference))
                    signature = fieldDictionary.GetValue("") as ObjectDictionary;
                else
                    signature = (fieldDictionary.GetValue("") as IndirectReference).GetObject() as ObjectDictionary;
                // Returns the raw bytes of a string entry of the signature dictionary; any failure
                // becomes an ArgumentException naming the signature.
                return (signature.GetValue("") as PdfStringValue).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format("", signatureName));
            }
        }
        return null;
    }

    private byte[] ReadByteRanges(PdfArrayValue byteRange)
    {
        // The byte range is read as (start, count) pairs, and a trailing unpaired item is ignored.
        // Each pair must be non-negative and end within m_stream, and the total must not exceed
        // the stream length, or PdfException is thrown.
        long streamLength = m_stream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumberValue).GetIntValue();
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumberValue).GetIntValue();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new PdfException("");
            length += count;
        }
        if (length > streamLength)
            throw new PdfException("");

        byte[] data = new byte[length];
        int offset = 0;
        // Example: [0, 100, 300, 50] on a 400-byte stream gives a 150-byte buffer. The first pair
        // fills bytes 0 to 99, offset then becomes 100, and the second pair fills bytes 100 to
        // 149.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            ReadBytes(data,
                (byteRange.GetItem(2 * i) as PdfNumberValue).GetIntValue(),
                offset,
                (byteRange.GetItem(2 * i + 1) as PdfNumberValue).GetIntValue());
            offset = (byteRange.GetItem(2 * i + 1) as PdfNumberValue).GetIntValue();
        }
        return data;
    }

    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        // The stream position is restored afterwards so other readers of m_stream are not
        // disturbed; callers here ignore the returned count.
        long oldPosition = m_stream.Position;
        m_stream.Seek((long)position, SeekOrigin.Begin);
        int read = m_stream.Read(buffer, offset, count);
        m_stream.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    #endregion

    #region Loading

    private void Dispose(bool disposing)
    {
        if (m_disposed)
            return;
        m_disposed = true;

        // Render handles are released only on an explicit Dispose, not from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderHandle renderHandle = page.RenderPage;
                if (renderHandle != null)
                    renderHandle.Dispose();
            }
        }

        if (m_isOwnStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }

        // References are cleared on both paths so cached wrappers cannot reach a closed stream.
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    private void Load(Stream stream)
    {
        // The parser needs random access, and the MemoryStream made by CopyStream provides it.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException("", "");

        m_stream = stream;
        ObjectStore objects = new ObjectStore();
        base.SetObjectStore(objects);
        m_sections = new PdfSectionCollection(this);
        CrossReferenceTable crossTable = new CrossReferenceTable(stream, this);
        // An invalid cross-reference table is rebuilt from entries that XrefReader reads directly
        // from the stream.
        if (!crossTable.GetXrefTable().IsValid)
        {
            XrefReader reader = new XrefReader(stream, crossTable.GetXrefTable());
            Dictionary<long, ObjectParser.ObjectEntry> entries = reader.ReadEntries();
            crossTable.GetXrefTable().Rebuild(entries, crossTable);
        }

        base.SetCrossTable(crossTable);
        // Security is loaded before the catalog, so the encryptor is installed on the
        // cross-reference table before any object is read through it.
        m_isEncrypted = LoadSecurity();
        base.SetCatalog(LoadCatalog());
        LoadDocumentInformation();
        LoadVersion();
        LoadMarkInfo();

        if (Catalog.ContainsKey(""))
        {
            IPrimitive value = Catalog.GetValue("");
            if (value is BoolValue && (value as BoolValue).GetValue())
                OnNeedsRendering();
        }
    }

    private void OnNeedsRendering()
    {
    }

    private void LoadMarkInfo()
    {
        // Copies the tagged flag from the mark-info dictionary into the file structure settings
        // when the flag is present.
        ObjectDictionary markInfo = CrossTable.GetCatalog().GetValue("") as ObjectDictionary;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            BoolValue marked = markInfo.GetValue("") as BoolValue;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void LoadVersion()
    {
        // LoadFile is raised only for the duration of the version read during loading.
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadFileVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion ReadFileVersion(bool loading)
    {
        // Version 1.5 is returned when the header lacks the expected prefix, the version token is
        // missing, or the token matches none of the known versions.
        PdfVersion version = PdfVersion.Version1_5;
        HeaderReader reader = new HeaderReader(m_stream);
        reader.SetPosition(0L);
        string header = reader.ReadToken();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(""))
        {
            IPrimitive value = Catalog.GetValue("");
            if (value is IndirectReference)
                value = (value as IndirectReference).GetObject();
            catalogVersion = "" + (value as PdfNameValue).GetName();
        }

        if (!header.StartsWith(""))
            return version;

        header = reader.ReadToken();
        if (header == null)
            return version;

        // A catalog version that compares greater than the header token, as a string, takes its
        // place.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

        if (header == "")
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_2;
            // Loading a 1.2 document turns incremental update off; Save passes false, so its
            // version check leaves that setting unchanged.
            if (loading)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private DocumentCatalog LoadCatalog()
    {
        DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.GetCatalog());
        // Re-registers the raw catalog dictionary against the new wrapper, so lookups of that
        // dictionary resolve to the wrapper.
        PdfObjects.Reregister(CrossTable.GetCatalog(), catalog);
        ObjectDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
            DetectActions(catalogDictionary);
        return catalog;
    }

    private void DetectActions(ObjectDictionary catalog)
    {
        // Two catalog entries are checked, each of which may be inline or indirect. The second is
        // checked only if the first did not already set HasActions.
        if (catalog.ContainsKey(""))
        {
            if (catalog.GetValue("") is IndirectReference)
            {
                IndirectReference reference = catalog.GetValue("") as IndirectReference;
                ObjectDictionary names = reference.GetObject() as ObjectDictionary;
                if (names != null && names.ContainsKey(""))
                    HasActions = true;
            }
            else if (catalog.GetValue("") is ObjectDictionary)
            {
                ObjectDictionary names = catalog.GetValue("") as ObjectDictionary;
                if (names.ContainsKey("") || names.ContainsKey(""))
                    HasActions = true;
            }
        }

        if (HasActions || !catalog.ContainsKey(""))
            return;

        if (catalog.GetValue("") is IndirectReference)
        {
            IndirectReference reference = catalog.GetValue("") as IndirectReference;
            ObjectDictionary actions = reference.GetObject() as ObjectDictionary;
            if (actions != null && (actions.ContainsKey("") || actions.ContainsKey("")))
                HasActions = true;
        }
        else if (catalog.GetValue("") is ObjectDictionary)
        {
            ObjectDictionary actions = catalog.GetValue("") as ObjectDictionary;
            if (actions.ContainsKey("") || actions.ContainsKey(""))
                HasActions = true;
        }
    }

    private void LoadDocumentInformation()
    {
        ObjectDictionary info = null;
        IPrimitive infoEntry = CrossTable.GetTrailer().GetValue("");
        if (infoEntry != null)
        {
            // An inline info dictionary is wrapped in a new indirect reference and added to the
            // object list, so it is written back as a separate object.
            if (infoEntry is IndirectReference)
            {
                info = CrossReferenceTable.Dereference(infoEntry) as ObjectDictionary;
            }
            else
            {
                IndirectReference reference = new IndirectReference(infoEntry);
                info = CrossReferenceTable.Dereference(reference) as ObjectDictionary;
                CrossTable.GetObjects().Add(info);
            }
        }

        // For encrypted files with XMP metadata, each info string that is present and differs from
        // a non-empty XMP value is overwritten: producer, first title, creator, creator tool,
        // creation date and modification date.
        if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey("")
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetValue("") as PdfStringValue).GetText())
                info.SetValue("", new PdfStringValue(metadata.PDFSchema.GetProducer()));

            if (info.ContainsKey("")
                && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetValue("") as PdfStringValue).GetText())
                info.SetValue("", new PdfStringValue(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));

            if (info.ContainsKey("")
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetText() != (info.GetValue("") as PdfStringValue).GetText())
                info.SetValue("", new PdfStringValue(metadata.DublinCoreSchema.GetCreator().GetText()));

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetValue("") as PdfStringValue).GetText())
                info.SetValue("", new PdfStringValue(metadata.BasicSchema.GetCreatorTool()));

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue("") as PdfStringValue).GetText())
                info.SetValue("", new PdfStringValue(metadata.BasicSchema.GetCreateDate().ToString("")));

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue("") as PdfStringValue).GetText())
                info.SetValue("", new PdfStringValue(metadata.BasicSchema.GetModifyDate().ToString("")));
        }

        if (info != null)
        {
            m_documentInformation = new PdfDocumentInformation(info, Catalog);
            // The info dictionary is re-registered against the wrapper's element so later lookups
            // reach the wrapper.
            PdfObjects.Reregister(info, ((IPdfWrapper)m_documentInformation).GetElement());
        }
    }

    private bool LoadSecurity()
    {
        bool encrypted = false;
        ObjectDictionary trailer = CrossTable.GetTrailer();
        ObjectDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        if (encryptDictionary == null)
            return encrypted;

        // No encrypt dictionary means the file is treated as unencrypted and no security is
        // installed.
        if (m_openPassword == null)
            m_openPassword = string.Empty;

        IPrimitive idEntry = trailer.GetValue("");
        // The trailer ID is required, and its first element takes part in the password check; a
        // missing ID or a wrong password throws PdfDocumentException.
        if (idEntry == null)
            throw new PdfDocumentException("");

        PdfArrayValue ids = idEntry as PdfArrayValue;
        PdfStringValue firstId = ids.GetItem(0) as PdfStringValue;
        encrypted = true;
        SecurityContext context = new SecurityContext();
        if (encryptDictionary != null && encryptDictionary.ContainsKey(""))
            context.SetEncryptMetadata((encryptDictionary.GetValue("") as BoolValue).GetValue());
        context.ReadDictionary(encryptDictionary);
        if (!context.CheckPassword(m_openPassword, firstId))
            throw new PdfDocumentException("");

        // The checked context becomes both the document's security encryptor and the
        // cross-reference table's encryptor.
        encryptDictionary.SetEncrypt(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = context;
        base.SetSecurity(security);
        CrossTable.SetEncryptor(context);
        return encrypted;
    }

    private ObjectDictionary GetAcroFormDictionary()
    {
        DocumentCatalog catalog = Catalog;
        ObjectDictionary acroForm = CrossReferenceTable.Dereference(catalog.GetValue("")) as ObjectDictionary;
        PdfArrayValue fields = new PdfArrayValue();
        // When the first form dictionary has no fields, or an empty field array, and the catalog
        // carries the second entry, that second dictionary is returned instead.
        if (acroForm != null && acroForm.ContainsKey(""))
            fields = acroForm.GetValue("") as PdfArrayValue;
        if (catalog.ContainsKey("") && fields.GetCount() == 0)
            acroForm = CrossReferenceTable.Dereference(catalog.GetValue("")) as ObjectDictionary;
        return acroForm;
    }

    private ObjectDictionary GetEmbeddedFilesDictionary()
    {
        DocumentCatalog catalog = Catalog;
        // Null when the catalog entry is missing or is not a dictionary; Attachments then creates
        // an empty collection.
        ObjectDictionary embeddedFiles = CrossReferenceTable.Dereference(catalog.GetValue("")) as ObjectDictionary;
        return embeddedFiles;
    }

    #endregion

    #region Writing

    private void WriteDocument(DocumentWriter writer)
    {
        writer.SetDocument(this);
        // Page labels are rebuilt before the cross-reference table is written, so they are
        // included in the output.
        if (m_pageNumbersChanged)
            ApplyPageLabels();
        CrossTable.Save(writer);
        // A fresh change tracker bound to this writer is installed after every write.
        ChangeTracker tracker = new ChangeTracker(writer);
        base.SetChangeTracker(tracker);
    }

    private void CopyOriginal(DocumentWriter writer)
    {
        // Copies every byte of m_stream, read with a single Read call, so an appended update
        // follows the complete original file.
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    #endregion
}
