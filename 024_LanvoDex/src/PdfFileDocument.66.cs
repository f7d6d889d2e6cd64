/*
 * Loads an existing PDF from a file path, a byte array or a stream into an object model, lets
 * callers read and change its bookmarks, attachments, form fields, document information, colour
 * space and conformance level, verifies signatures, and writes the result back out. Every
 * constructor ends in Open, which parses the input stream, checks encryption against the user
 * password, builds the catalog, syncs document information, and reads the header version and
 * tagged flag, in that order because later steps read what earlier ones set up. Getters build
 * their wrapper on the first call and cache it in a field. Save either rebuilds the whole cross
 * table or appends an incremental update after the original bytes. Dispose releases page render
 * handles and, for path or byte-array documents, the input stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Attachments;
using LanvoDex.Xmp;
using LanvoDex.Fields;
using LanvoDex.Security;
using LanvoDex.Exceptions;
using LanvoDex.Widget;
using LanvoDex.Graphics;

/// <summary>
/// Represents a PDF document.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// If fillable form exists, m_form is not null;
    /// </summary>
    private PdfFormWidget m_form;
    /// <summary>
    /// Stream that Open parsed; GetSignByteRange, WriteOriginalContent and SaveChanges read it
    /// again later, so it must stay open and seekable for the document's lifetime.
    /// </summary>
    private Stream m_inputStream;
    /// <summary>
    /// Created empty by both stream constructors; SaveChanges saves into it before writing to the
    /// input stream.
    /// </summary>
    private MemoryStream m_fileStream;
    /// <summary>
    /// Makes Dispose run its body at most once, whether it is reached from Dispose, Close or the
    /// finalizer.
    /// </summary>
    private bool m_disposed;
    /// <summary>
    /// Set only by the path and byte-array constructors, after the chained constructor has parsed
    /// the stream; Dispose closes m_inputStream only when this is true.
    /// </summary>
    private bool m_isLoaded;
    /// <summary>
    /// Result of CheckEncryption; Save compares it with Security.Enabled to decide whether the file
    /// must be rebuilt.
    /// </summary>
    private bool m_isEncrypted;
    /// <summary>
    /// Raised by DetectFormChanges while opening; IsDirty and SetDirty expose it.
    /// </summary>
    private bool m_isDirty;
    /// <summary>
    /// Cached document information, filled by SyncDocumentInformation during Open or lazily by
    /// GetDocumentInformation.
    /// </summary>
    private PdfDocumentInformation m_information;
    /// <summary>
    /// Password checked by CheckEncryption; every password constructor chains through the
    /// stream-and-password one, which sets it before Open, and null is turned into an empty string
    /// there.
    /// </summary>
    private string m_userPassword;
    /// <summary>
    /// Stored by SetPassword only after the chained constructor has already opened and decrypted
    /// the file.
    /// </summary>
    private string m_password;

    /// <summary>
    /// Page labels added through AddPageNumber; BuildPageReferences pairs entry i with the i-th
    /// top-level entry of the page tree's Kids array.
    /// </summary>
    private PdfPageNumberCollection m_startPages;
    private PdfPageNumber m_endNumber;
    /// <summary>
    /// SaveDocument rebuilds the PageLabels dictionary only when this is true.
    /// </summary>
    private bool m_hasPageNumbers;
    /// <summary>
    /// Set by the path constructors; when present SaveChanges copies the saved bytes back into this
    /// file.
    /// </summary>
    private string m_path;
    /// <summary>
    /// associated bookmarks in this document
    /// </summary>
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// associated attachments in this document
    /// </summary>
    private PdfAttachmentCollection m_attachments;

    /// <summary>
    /// GetColorSpace reports any value other than RGB, GrayScale or CMYK as RGB.
    /// </summary>
    private PdfColorSpace _colorspace;

    /// <summary>
    /// None means "not known yet"; GetConformanceLevel computes and stores a level the first time
    /// it finds one.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;

    #endregion
    #region Constructors
    /// <summary>
    /// Initializes a new instance pf PDF document that is loaded from the specified file.
    /// </summary>
    /// <param name="fileName">Name and the location of the file.</param>
    public PdfFileDocument(string fileName)
        : this(CreateStreamFromFile(fileName))
    {
        // The chained constructor has already run Open, so these fields are set after parsing;
        // m_isLoaded lets Dispose close the file stream.
        this.m_isLoaded = true;
        this.m_path = fileName;
    }

    /// <summary>
    ///  Initializes a new instance pf PDF document that is loaded from the specified file using password.
    /// </summary>
    /// <param name="fileName">Name and the location of the file.</param>
    /// <param name="password">The password to open the PDF file.</param>
    public PdfFileDocument(string fileName, string password)
        : this(CreateStreamFromFile(fileName), password)
    {
        // The password used for decryption already reached Open through m_userPassword; this only
        // records it for GetPassword.
        this.m_isLoaded = true;
        this.SetPassword(password);
        this.m_path = fileName;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream and then copied again by the stream constructor,
    /// which drops trailing zero bytes.
    /// </summary>
    public PdfFileDocument(byte[] data)
        : this(CreateStreamOfByte(data))
    {
        this.m_isLoaded = true;
    }

    /// <summary>
    /// Goes through the stream-and-password constructor, which parses the wrapped array directly
    /// without copying or trimming it.
    /// </summary>
    public PdfFileDocument(byte[] data, string password)
        : this(CreateStreamOfByte(data), password)
    {
        this.m_isLoaded = true;
        this.SetPassword(password);
    }

    /// <summary>
    /// Copies the caller's stream into memory, trimming trailing zero bytes, disposes the caller's
    /// stream, and parses the copy.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        this.m_fileStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("InputStreamNull");
        }
        Stream serverStream = SetStreamByFilePermission(stream);
        Open(serverStream);
    }

    /// <summary>
    /// Parses the given stream itself without copying it; Open rejects it unless it can read and
    /// seek, and an empty password is accepted.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        this.m_fileStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("InputStreamNull");
        }
        if (password == null)
        {
            throw new ArgumentNullException("PassWordNull");
        }
        // Must be assigned before Open because CheckEncryption reads it while the cross table is
        // being set up.
        m_userPassword = password;
        Open(stream);
    }

    /// <summary>
    /// Finalizer path: Dispose(false) skips the page render handles and only releases the input
    /// stream and references.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }
    #endregion
    #region Properties

    internal bool IsDirty()
    {
        return m_isDirty;
    }

    internal void SetDirty(bool value)
    {
        m_isDirty = value;
    }

    internal string GetPassword()
    {
        return m_password;
    }

    internal void SetPassword(string value)
    {
        m_password = value;
    }

    public override PdfPageNumber GetCurrentPageNumber()
    {
        return this.m_endNumber;
    }

    /// <summary>
    /// Creates the collection on the first call; each call appends one label and switches on
    /// page-label rebuilding at save time.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber value)
    {
        if (this.m_startPages == null)
            this.m_startPages = new PdfPageNumberCollection();
        this.m_hasPageNumbers = true;
        this.m_startPages.Add(value);
    }

    /// <summary>
    /// Returns PDF document information.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        // Uses the trailer's Info dictionary when it resolves to one, otherwise falls back to the
        // base class's information object; the result is cached for later calls.
        if (m_information == null)
        {
            PdfDictionaryNode trailer = CrossTable.Trailer;
            PdfDictionaryNode dictionary = PdfCrossTable.Dereference(trailer["Info"]) as PdfDictionaryNode;
            if (dictionary == null)
                m_information = base.DocumentInformation;
            else
                m_information = new PdfDocumentInformation(dictionary, this.Catalog);
        }
        return m_information;
    }

    ///<summary>
    ///Gets the last attachments in the PDF document.
    ///</summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        // Built from the catalog's Names dictionary on first use and registered with the catalog;
        // when the catalog has no Names entry this returns null until CreateAttachments is called.
        if (this.m_attachments == null)
        {
            PdfDictionaryNode dic = GetNamesDictionary();
            if (dic != null)
            {
                this.m_attachments = new PdfAttachmentCollection(dic, this.CrossTable);
                if (this.m_attachments != null)
                    Catalog.Register(this.m_attachments);
            }
        }
        return this.m_attachments;
    }

    /// <summary>
    /// Gets the forms in the PDF document.
    /// </summary>
    public override PdfForm EnsureFormWidget()
    {
        // Wraps the catalog's AcroForm dictionary on first use and returns null when there is
        // none. Unless PdfPageBase.isPrint is set, ChangeAnnoation is called on every
        // PdfPageWidget page of the document that owns the form's cross table.
        if (m_form == null)
        {
            PdfDictionaryNode dictionary = GetAcroFormDictionary();
            if (dictionary != null)
            {
                m_form = new PdfFormWidget(dictionary, this.CrossTable);
                if (m_form != null)
                {
                    Catalog.Register(m_form);
                    if (!PdfPageBase.isPrint)
                    {
                        for (int i = 0; i < (m_form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
                        {
                            PdfPageBase page = (m_form.CrossTable.GetDocument() as PdfFileDocument).Pages[i];
                            if (page is PdfPageWidget)
                                ((PdfPageWidget)page).ChangeAnnoation();
                        }
                    }
                }
            }
        }
        return m_form;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        this.m_conformanceLevel = value;
    }

    /// <summary>
    /// A level set explicitly (anything but None) is returned as is; otherwise output intents in
    /// the catalog and then the XMP metadata are scanned.
    /// </summary>
    public override PdfConformanceLevel GetConformanceLevel()
    {
        if (this.m_conformanceLevel != PdfConformanceLevel.None)
            return this.m_conformanceLevel;

        PdfArrayNode outputIntents = this.Catalog[""] as PdfArrayNode;
        if (outputIntents != null)
        {
            // Each dictionary in the array is tested: one subtype test gives Pdf_A1B, and a second
            // test that also needs an identifier in the document information gives Pdf_X1A2001;
            // entries that are not dictionaries are skipped.
            for (int index = 0; index < outputIntents.Count; index++)
            {
                PdfDictionaryNode intent = outputIntents[index] as PdfDictionaryNode;
                if (intent == null)
                    continue;
                PdfBooleanNode subtype = intent[""] as PdfBooleanNode;
                if (subtype.Value == "")
                {
                    this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                {
                    PdfStringNode identifier = DocumentInformation.Dictionary[""] as PdfStringNode;
                    if (identifier.Value == "")
                    {
                        this.m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        // With output intents present, any result other than Pdf_A1B (including None) is returned
        // here; a Pdf_A1B result still has to pass the XMP scan below, which resets it to None
        // when nothing matches.
        if (outputIntents != null && this.m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            return this.m_conformanceLevel;

        // The scan looks at the grandchildren of the xmpmeta element; either of two attribute or
        // child-element tests sets Pdf_A1B, and isBreak leaves both loops on the first hit.
        string propName = "rdf:resourceType";
        string propValue = "rdf:resource";
        XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
        bool isBreak = false;
        foreach (XmlNode cNode in xmpmeta.ChildNodes)
        {
            foreach (XmlNode node in cNode.ChildNodes)
            {
                XmlAttribute attribute = node.Attributes[propName];
                XmlAttribute attribute1 = node.Attributes[propValue];
                if (attribute != null && attribute1 != null && attribute.Value == "" && attribute1.Value == "")
                {
                    this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    isBreak = true;
                    break;
                }
                if (node.InnerXml.Contains("") && node[propName].InnerText == "xmp:Identifier" && node[propValue].InnerText == "")
                {
                    this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    isBreak = true;
                    break;
                }
            }
            if (isBreak)
                break;
        }
        // None is not treated as a cached answer, so the next call runs the whole scan again.
        if (!isBreak)
            this.m_conformanceLevel = PdfConformanceLevel.None;
        return this.m_conformanceLevel;
    }

    public override PdfColorSpace GetColorSpace()
    {
        // Only the three supported spaces are reported; anything else, including the field's
        // initial value, comes back as RGB.
        if (_colorspace == PdfColorSpace.RGB || _colorspace == PdfColorSpace.GrayScale || _colorspace == PdfColorSpace.CMYK)
            return _colorspace;
        else
            return PdfColorSpace.RGB;
    }

    /// <summary>
    /// Unsupported values are stored as RGB, so the field only ever holds RGB, GrayScale or CMYK
    /// once this has been called.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            _colorspace = value;
        else
            _colorspace = PdfColorSpace.RGB;
    }

    /// <summary>
    /// Gets a collection of bookmarks for this document.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        // An existing Outlines entry is wrapped once and its dictionary initialised; without one,
        // CreateBookmarks adds a new empty outline to the catalog and caches it.
        if (Catalog.ContainsKey("Outlines"))
        {
            if (m_bookmarks == null)
            {
                PdfDictionaryNode outLines = PdfCrossTable.Dereference(Catalog["Outlines"]) as PdfDictionaryNode;
                m_bookmarks = new PdfBookmarkCollection(outLines, CrossTable);
                m_bookmarks.IntializeDictionary();
            }
        }
        else if (m_bookmarks == null)
        {
            m_bookmarks = CreateBookmarks();
        }
        return m_bookmarks;
    }

    internal override bool IsEncrypted()
    {
        return m_isEncrypted;
    }

    #endregion
    #region Methods
    /// <summary>
    /// Replaces any cached bookmarks and points the catalog's Outlines entry at the new empty
    /// collection.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("Outlines", new PdfReferenceNode(m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// Replaces any cached attachments with a new empty collection and adds it to the catalog's
    /// embedded files, which are created first.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateEmbeddedFiles();
        Catalog.EmbeddedFiles.Add(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Does nothing when a form is already cached; otherwise adds a new empty form as the catalog's
    /// AcroForm entry and registers it.
    /// </summary>
    public void CreateFormWidget()
    {
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("AcroForm", new PdfReferenceNode(m_form));
            Catalog.Register(m_form);
        }
    }

    /// <summary>
    /// Saves the document to the specified stream.
    /// </summary>
    /// <param name="stream">A stream where the document is to be saved.</param>
    public override void Save(Stream stream)
    {
        // PrepareSave runs before the decision. The file is rebuilt when security was switched on
        // or off since loading, when the loaded file is encrypted and its encryptor is enabled, or
        // when incremental update is off; for example, enabling security on an unencrypted file
        // forces a rebuild.
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareSave();
            bool rebuild;
            if (Security.Enabled != m_isEncrypted)
                rebuild = true;
            else if (m_isEncrypted && Security.Encryptor.IsEnabled())
                rebuild = true;
            else
                rebuild = !FileStructure.IncrementalUpdate;

            if (rebuild)
            {
                // The rebuild writes through a fresh cross table made from the current objects and
                // encrypt dictionary; the finally block restores the original table even if
                // writing fails, so the document keeps its parsing state.
                PdfCrossTable crossTable = CrossTable;
                SetCrossTable(new PdfCrossTable(crossTable.GetObjects(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    SaveDocument(writer);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
            else
            {
                // Incremental path: the original file bytes are written first and the changes are
                // appended after them.
                WriteOriginalContent(writer);
                SaveDocument(writer);
            }
        }
    }

    /// <summary>
    /// Saves into m_fileStream, then needs a writable input stream or throws PdfException; a
    /// read-only file opened with a password keeps its read-only file stream here and so cannot use
    /// this method.
    /// </summary>
    public void SaveChanges()
    {
        Save(m_fileStream);
        if (!m_inputStream.CanWrite)
            throw new PdfException("");

        using (PdfWriter writer = new PdfWriter(m_inputStream))
        {
            // Incremental update appends the new sections after the current end of the input
            // stream; otherwise the stream is rewound and the whole document saved into it.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                SaveDocument(writer);
            }
            else
            {
                writer.Position = 0;
                Save(m_inputStream);
            }

            // When the document came from a path, the whole input stream is rewound and its bytes
            // written into that file.
            if (!string.IsNullOrEmpty(m_path))
            {
                using (FileStream stream = new FileStream(m_path, FileMode.Open, FileAccess.Write))
                {
                    int len = (int)m_inputStream.Length;
                    m_inputStream.Position = 0;
                    byte[] buffer = new byte[len];
                    m_inputStream.Read(buffer, 0, len);
                    stream.Write(buffer, 0, len);
                    stream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field and no form yet; each field is added
    /// to the form together with the target page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
            CreateFormWidget();
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayNode> objects)
    {
        return Pages.ClonePage(document, page, objects);
    }

    /// <summary>
    /// Makes sure a form exists before returning it, so callers get a form even for files without
    /// AcroForm.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            CreateFormWidget();
        return Form;
    }

    /// <summary>
    /// Empty names throw, and so does a form with no fields. The first signature field whose Name
    /// matches has its V entry resolved, directly or by reference, to the signature dictionary; the
    /// bytes listed in its ByteRange are read from the input stream and verified. Any failure
    /// inside becomes an ArgumentException, and no match throws ApplicationException.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (String.IsNullOrEmpty(signatureName))
            throw new ArgumentException("VALUE_NULL");
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("NO_ANY_FIELD");
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionaryNode dict = field.Dictionary;
            if (dict == null)
                continue;
            if (dict["Name"] != null && (dict["Name"] as PdfStringNode).Value == signatureName)
            {
                try
                {
                    PdfDictionaryNode wdic;
                    if (dict["V"] is PdfReferenceNode)
                        wdic = (dict["V"] as PdfReferenceNode).Object as PdfDictionaryNode;
                    else
                        wdic = dict["V"] as PdfDictionaryNode;
                    byte[] content = GetSignByteRange(wdic["ByteRange"] as PdfArrayNode);
                    bool isVerify = PdfSignatureHelper.Get(wdic).Verify(content);
                    return isVerify;
                }
                catch
                {
                    throw new ArgumentException(string.Format("SignatureName_Not_Exit", signatureName));
                }
            }
        }
        throw new ApplicationException(string.Format("", signatureName));
    }

    /// <summary>
    /// Same field lookup as VerifySignature, but returns the signature's contents, and returns null
    /// instead of throwing when no field has the name.
    /// </summary>
    internal byte[] GetSignatureData(string signatureName)
    {
        if (String.IsNullOrEmpty(signatureName))
            throw new ArgumentException("VALUE_NULL");
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("NO_ANY_FIELD");
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionaryNode dict = field.Dictionary;
            if (dict == null)
                continue;
            if (dict["Name"] != null && (dict["Name"] as PdfStringNode).Value == signatureName)
            {
                try
                {
                    PdfDictionaryNode wdic;
                    if (dict["V"] is PdfReferenceNode)
                        wdic = (dict["V"] as PdfReferenceNode).Object as PdfDictionaryNode;
                    else
                        wdic = dict["V"] as PdfDictionaryNode;
                    return PdfSignatureHelper.Get(wdic).GetContents();
                }
                catch
                {
                    throw new ArgumentException(string.Format("SignatureName_Not_Exit", signatureName));
                }
            }
        }
        return null;
    }

    /// <summary>
    /// ByteRange holds (start, size) pairs; the first pass checks that each pair lies inside the
    /// input stream and that the total does not exceed its length, the second concatenates the
    /// ranges. Example: [0, 100, 200, 50] over a 300-byte stream gives 150 bytes, 0–99 followed by
    /// 200–249; an odd last element is ignored.
    /// </summary>
    private byte[] GetSignByteRange(PdfArrayNode wbr)
    {
        long streamLength = m_inputStream.Length;
        long length = 0;
        for (int i = 0; i < wbr.Count / 2; i++)
        {
            long rangeStart = (wbr[2 * i] as PdfNumberNode).IntValue;
            long rangeSize = (wbr[2 * i + 1] as PdfNumberNode).IntValue;
            if (rangeStart < 0 || rangeSize < 0 || rangeStart + rangeSize > streamLength)
                throw new PdfException("ByteRange");
            length += rangeSize;
            if (length > streamLength)
                throw new PdfException("ByteRange");
        }
        byte[] result = new byte[(int)length];
        int offset = 0;
        for (int i = 0; i < wbr.Count / 2; i++)
        {
            int rangeLength = (wbr[2 * i + 1] as PdfNumberNode).IntValue;
            GetFileContent(result, (wbr[2 * i] as PdfNumberNode).IntValue, offset, rangeLength);
            offset += rangeLength;
        }
        return result;
    }

    /// <summary>
    /// Saves and restores the stream position so that reading signature bytes does not disturb
    /// other readers of m_inputStream; returns the count Read reported.
    /// </summary>
    private int GetFileContent(byte[] data, int seek, int start, int len)
    {
        long oldseek = m_inputStream.Position;
        m_inputStream.Seek(seek, SeekOrigin.Begin);
        int read = m_inputStream.Read(data, start, len);
        m_inputStream.Seek(oldseek, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Rebuilds the catalog's PageLabels Nums array from scratch, creating PageLabels if missing.
    /// For each top-level Kids entry it appends the index of that node's first page, then the label
    /// for that position (a default PdfPageNumber when the entry is null). Example: two page-tree
    /// nodes with 3 and 2 pages give [0, label0, 3, label1]; each kid must itself have a Kids
    /// array.
    /// </summary>
    internal void BuildPageReferences()
    {
        PdfDictionaryNode labels = Catalog["PageLabels"] as PdfDictionaryNode;
        if (labels == null)
        {
            labels = new PdfDictionaryNode();
            Catalog["PageLabels"] = labels;
        }
        PdfArrayNode numbers = new PdfArrayNode();
        labels["Nums"] = numbers;
        IPdfPrimitive pagesReference = Catalog["Pages"];
        PdfDictionaryNode pages = CrossTable.Resolve(pagesReference) as PdfDictionaryNode;
        PdfArrayNode kids = pages["Kids"] as PdfArrayNode;
        int pageindex = 0;
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = m_startPages[i];
            if (number == null)
                number = new PdfPageNumber();
            numbers.Add(new PdfNumberNode(pageindex));
            PdfReferenceNode kidReference = kids[i] as PdfReferenceNode;
            PdfDictionaryNode kid = CrossTable.Resolve(kidReference) as PdfDictionaryNode;
            PdfArrayNode kidPages = kid["Kids"] as PdfArrayNode;
            pageindex += kidPages.Count;
            numbers.Add(((IPdfWrapper)number).Element);
        }
    }

    /// <summary>
    /// Clears the sections, lets the base class close, then disposes this instance.
    /// </summary>
    public override void Close(bool closeStream)
    {
        this.m_sections = null;
        base.Close(closeStream);
        this.Dispose();
    }

    /// <summary>
    /// Shallow copy: the clone shares streams, catalog, cross table and cached wrappers with this
    /// instance.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }
    #endregion

    #region Constructors methods
    /// <summary>
    /// A missing file throws ArgumentException. A file with the read-only attribute is opened for
    /// reading only; otherwise read-write with FileShare.Read is tried, and an IOException (for
    /// example, a sharing conflict) falls back to read-only.
    /// </summary>
    private static Stream CreateStreamFromFile(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }
        if (File.Exists(fileName))
        {
            FileInfo info = new FileInfo(fileName);
            bool flag = (info.Attributes & FileAttributes.ReadOnly) != 0;
            if (flag)
            {
                return info.OpenRead();
            }
            try
            {
                return info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                return info.OpenRead();
            }
        }
        throw new ArgumentException("UnsupportedFileAccess", "UnsupportedFileAccess");
    }

    private static Stream CreateStreamOfByte(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("InputStreamNull");
        }
        else
        {
            return new MemoryStream(data);
        }
    }

    /// <summary>
    /// Reads the whole stream from position 0 and drops trailing zero bytes; for example, 10 bytes
    /// ending in three zeros become a 7-byte copy. The copy is returned positioned at its end,
    /// which Open accepts because it only requires reading and seeking, and the caller's stream is
    /// disposed.
    /// </summary>
    private Stream SetStreamByFilePermission(Stream stream)
    {
        byte[] inStreamBytes = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(inStreamBytes, 0, inStreamBytes.Length);
        int n = inStreamBytes.Length - 1;
        while (inStreamBytes[n] == 0)
        {
            n--;
        }
        byte[] data = new byte[n + 1];
        Array.Copy(inStreamBytes, data, n + 1);

        MemoryStream memStream = new MemoryStream();
        memStream.Write(data, 0, data.Length);
        stream.Dispose();
        return memStream;
    }
    #endregion

    #region Open
    /// <summary>
    /// Opens the file for parsing.
    /// </summary>
    /// <param name="stream">The file to open.</param>
    private void Open(Stream stream)
    {
        // Parsing needs random access, so streams that cannot both read and seek are rejected
        // before any state is set.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException("", "");
        m_inputStream = stream;
        PdfXrefTable xrefTable = new PdfXrefTable();
        SetXrefTable(xrefTable);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream);
        crossTable.SetDocument(this);
        SetCrossTable(crossTable);
        // Encryption is checked and the encryptor installed on the cross table before the catalog
        // and document information are built from it.
        m_isEncrypted = CheckEncryption();
        SetCatalog(CreateCatalog());
        SyncDocumentInformation();
        CheckVersion();
        DetectTaggedPdf();
    }

    /// <summary>
    /// Copies a flag from an entry of the root dictionary into FileStructure.TaggedPdf; when that
    /// entry is absent the setting is left unchanged.
    /// </summary>
    private void DetectTaggedPdf()
    {
        PdfDictionaryNode markInfo = CrossTable.GetRootDictionary()[""] as PdfDictionaryNode;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfFlagNode marked = markInfo[""] as PdfFlagNode;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    /// <summary>
    /// Reads the header from the start of the input stream: the first string must pass a prefix
    /// test, then the next string is matched against the 1.0 to 1.6 headers; anything else leaves
    /// FileStructure.Version unchanged. Version 1.2 also switches incremental update off, so Save
    /// always rebuilds such files.
    /// </summary>
    private void CheckVersion()
    {
        PdfStreamReader reader = new PdfStreamReader(m_inputStream);
        reader.Position = 0;
        string fileStart = reader.ReadString();
        if (!fileStart.StartsWith(""))
            return;
        fileStart = reader.ReadString();
        if (fileStart == null)
            return;

        switch (fileStart)
        {
            case "%PDF-1.0":
                FileStructure.Version = PdfVersion.Version1_0;
                break;
            case "%PDF-1.1":
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case "%PDF-1.2":
                FileStructure.Version = PdfVersion.Version1_2;
                FileStructure.IncrementalUpdate = false;
                break;
            case "%PDF-1.3":
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case "%PDF-1.4":
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case "%PDF-1.5":
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case "%PDF-1.6":
                FileStructure.Version = PdfVersion.Version1_6;
                break;
        }
    }

    /// <summary>
    /// Wraps the root dictionary in a CatalogNode and swaps it into the object list, so anything
    /// resolving the root gets the wrapper, then checks the form entry for changes.
    /// </summary>
    private CatalogNode CreateCatalog()
    {
        CatalogNode catalog = new CatalogNode(this, CrossTable.GetRootDictionary());
        PdfObjects.ReplaceObject(CrossTable.GetRootDictionary(), catalog);
        PdfDictionaryNode dictionary = catalog;
        if (dictionary != null)
            DetectFormChanges(dictionary);
        return catalog;
    }

    /// <summary>
    /// Marks the document dirty when the catalog's form entry, direct or referenced, is a
    /// dictionary holding either of two keys; a missing entry or an unresolved reference leaves the
    /// flag unchanged.
    /// </summary>
    private void DetectFormChanges(PdfDictionaryNode catalog)
    {
        if (!catalog.ContainsKey(""))
            return;
        if (catalog[""] is PdfReferenceNode)
        {
            PdfReferenceNode reference = catalog[""] as PdfReferenceNode;
            PdfDictionaryNode form = reference.Object as PdfDictionaryNode;
            if (form == null)
                return;
            if (form.ContainsKey("") || form.ContainsKey(""))
                SetDirty(true);
        }
        else if (catalog[""] is PdfDictionaryNode)
        {
            PdfDictionaryNode form = catalog[""] as PdfDictionaryNode;
            if (form.ContainsKey("") || form.ContainsKey(""))
                SetDirty(true);
        }
    }

    /// <summary>
    /// Without an Info dictionary in the trailer nothing is done and m_information stays unset for
    /// GetDocumentInformation to fill later.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionaryNode info = null;
        IPdfPrimitive infoReference = CrossTable.Trailer["Info"];
        if (infoReference != null)
        {
            PdfReferenceNode reference = new PdfReferenceNode(infoReference);
            info = PdfCrossTable.Dereference(reference) as PdfDictionaryNode;
        }
        if (info == null)
            return;

        // For encrypted files with XMP metadata, each Info string that exists is overwritten by
        // the matching metadata value when that value is non-empty and differs; the two dates are
        // written back with an explicit format.
        if (m_isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey("") && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info[""] as PdfStringNode).Value)
            {
                info[""] = new PdfStringNode(metadata.PDFSchema.GetProducer());
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info[""] as PdfStringNode).Value)
            {
                info[""] = new PdfStringNode(metadata.DublinCoreSchema.GetCreator().GetItems()[0]);
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info[""] as PdfStringNode).Value)
            {
                info[""] = new PdfStringNode(metadata.DublinCoreSchema.GetTitle().GetDefaultText());
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info[""] as PdfStringNode).Value)
            {
                info[""] = new PdfStringNode(metadata.BasicSchema.GetCreatorTool());
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info[""] as PdfStringNode).Value)
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info[""] = new PdfStringNode(createDate.ToString(""));
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info[""] as PdfStringNode).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info[""] = new PdfStringNode(modifyDate.ToString(""));
            }
        }

        // The raw Info dictionary is replaced in the object list by the wrapper's element, so
        // saving writes the wrapper's version.
        m_information = new PdfDocumentInformation(info, Catalog);
        PdfObjects.ReplaceObject(info, ((IPdfWrapper)m_information).Element);
    }
    #endregion

    #region Encryption
    /// <summary>
    /// Returns false when there is no Encrypt dictionary or when its boolean entry read into
    /// encryptMetadata is false (true when the entry is absent). Otherwise the trailer ID is
    /// required, and the user password (empty when none was given) is checked against its first
    /// element.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionaryNode trailer = CrossTable.Trailer;
        PdfDictionaryNode encrypt = CrossTable.GetEncryptDictionary();
        bool encryptMetadata = true;
        if (encrypt != null && encrypt.ContainsKey(""))
            encryptMetadata = (encrypt[""] as PdfFlagNode).Value;

        if (encrypt != null && encryptMetadata)
        {
            if (m_userPassword == null)
                m_userPassword = string.Empty;
            IPdfPrimitive id = trailer["ID"];
            if (id == null)
                throw new PdfDocumentException("");
            PdfArrayNode idArray = id as PdfArrayNode;
            PdfStringNode firstId = idArray[0] as PdfStringNode;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            encryptor.ReadFromDictionary(encrypt);
            if (!encryptor.CheckPassword(m_userPassword, firstId))
            {
                // A wrong password closes and disposes this instance before the exception leaves
                // the constructor.
                Close(true);
                throw new PdfDocumentException("");
            }
            // After a successful check the encrypt dictionary is marked as not encrypted, and the
            // same encryptor is given both to the new PdfSecurity and to the cross table.
            encrypt.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return encrypted;
    }
    #endregion

    #region Saving
    /// <summary>
    /// Resolves the catalog's AcroForm entry; null when the entry is missing or is not a
    /// dictionary.
    /// </summary>
    private PdfDictionaryNode GetAcroFormDictionary()
    {
        CatalogNode catalog = Catalog;
        return PdfCrossTable.Dereference(catalog["AcroForm"]) as PdfDictionaryNode;
    }

    /// <summary>
    /// Resolves the catalog's Names entry; null when the entry is missing or is not a dictionary.
    /// </summary>
    private PdfDictionaryNode GetNamesDictionary()
    {
        CatalogNode catalog = Catalog;
        return PdfCrossTable.Dereference(catalog["Names"]) as PdfDictionaryNode;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is written so the new Nums array is included;
    /// the signature writer is created afterwards from the same writer.
    /// </summary>
    private void SaveDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (m_hasPageNumbers)
            BuildPageReferences();
        CrossTable.Save(writer);
        PdfSignatureWriter signatureWriter = new PdfSignatureWriter(writer);
        SetSignatureWriter(signatureWriter);
    }

    /// <summary>
    /// Copies the entire input stream from position 0 as the base that an incremental update is
    /// appended to.
    /// </summary>
    private void WriteOriginalContent(PdfWriter writer)
    {
        long length = m_inputStream.Length;
        byte[] data = new byte[length];
        m_inputStream.Position = 0;
        m_inputStream.Read(data, 0, (int)length);
        writer.Write(data);
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    public override void Dispose()
    {
        // All cleanup happens here, so the finalizer is suppressed.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    void IDisposable.Dispose()
    {
        // Routes the interface call to the public Dispose so both paths share the same one-time
        // cleanup.
        Dispose();
    }

    /// <summary>
    /// Disposes object.
    /// </summary>
    /// <param name="disposing">If set to true, the pages' render resources are released as well.</param>
    private void Dispose(bool disposing)
    {
        // The flag is set before any cleanup, so repeated calls and the finalizer do nothing.
        if (m_disposed)
            return;
        m_disposed = true;
        // Page render handles are released only on explicit disposal; the finalizer path leaves
        // the pages untouched.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderHandle handle = page.RenderPage;
                if (handle != null)
                    handle.Dispose();
            }
        }
        // Streams of documents built directly from a Stream are not closed here; only path and
        // byte-array documents close theirs.
        if (m_isLoaded && m_inputStream != null)
        {
            m_inputStream.Close();
            m_inputStream.Dispose();
        }
        // References are cleared in every case, so the instance cannot be saved or queried for
        // cached wrappers after disposal.
        m_inputStream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }
    #endregion
}
