/*
 * Opens a PDF from a file, a byte array or a stream, loads its security, catalog, document
 * information, header version and tagged flag, and lazily exposes its form, attachments, bookmarks
 * and conformance level. Every constructor ends in CreateFromStream, which sets up the
 * cross-reference reader first and then runs the loaders in a fixed order, because later steps
 * read state set by earlier ones. Save either appends an incremental update to the original bytes
 * or rewrites the whole file through a temporary reader. Dispose and Close release the source
 * stream and drop the cached wrappers.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Widget;
using LanvoDex.Fields;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Security;
using LanvoDex.Graphics;
using LanvoDex.General;
using LanvoDex.Xmp;

internal partial class PdfDocument : PdfDocumentBase, IDisposable
{
    #region Constructors

    /// <summary>
    /// Chains to the Stream constructor, which copies the file into memory and disposes the file
    /// stream, so the file handle is released once loading ends; bDocOpen is set only after the
    /// chained constructor has finished.
    /// </summary>
    public PdfDocument(string filename)
        : this(PdfDocument.CreateStreamFromFile(filename))
    {
        bDocOpen = true;
        m_filename = filename;
    }

    /// <summary>
    /// The two-argument Stream constructor it chains to does not trim trailing zero bytes, so the
    /// file stream stays as the document's source; the password is stored again in Password after
    /// loading.
    /// </summary>
    public PdfDocument(string filename, string password)
        : this(PdfDocument.CreateStreamFromFile(filename), password)
    {
        bDocOpen = true;
        Password = password;
        m_filename = filename;
    }

    /// <summary>
    /// The byte array is wrapped by CreateStreamFromByteArray and then trimmed of trailing zeros by
    /// the Stream constructor.
    /// </summary>
    public PdfDocument(byte[] arrBytes)
        : this(PdfDocument.CreateStreamFromByteArray(arrBytes))
    {
        bDocOpen = true;
    }

    public PdfDocument(byte[] arrBytes, string password)
        : this(PdfDocument.CreateStreamFromByteArray(arrBytes), password)
    {
        Password = password;
        bDocOpen = true;
    }

    /// <summary>
    /// The caller's stream is replaced by an in-memory copy without its trailing zero bytes, and
    /// the caller's stream is disposed by SkipAllEmptyBytes.
    /// </summary>
    public PdfDocument(Stream stream)
    {
        m_MemoryStream = new MemoryStream();

        // The check runs after m_MemoryStream is created but before any byte is read, so a null
        // stream throws ArgumentNullException instead of failing inside SkipAllEmptyBytes.
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream byteStream = this.SkipAllEmptyBytes(stream);
        CreateFromStream(byteStream);
    }

    public PdfDocument(Stream stream, string password)
    {
        m_MemoryStream = new MemoryStream();

        if (stream == null)
            throw new ArgumentNullException("stream");
        if (password == null)
            throw new ArgumentNullException("password");

        // Stored before CreateFromStream because LoadSecurity reads userPassword to decrypt; this
        // overload passes the stream through as is.
        userPassword = password;
        CreateFromStream(stream);
    }

    #endregion

    #region Private static methods

    private static Stream CreateStreamFromFile(String sFilename)
    {
        // A null name throws here, before File.Exists is called.
        if (sFilename == null)
            throw new ArgumentNullException(PdfDocumentException.FileNameIsNull);

        if(File.Exists(sFilename))
        {
            FileInfo fi = new FileInfo(sFilename);
            // A file marked read-only is opened for reading only, since asking for write access to
            // it would fail.
            bool bReadOnly = (fi.Attributes & FileAttributes.ReadOnly) != 0;

            if (bReadOnly)
                return fi.OpenRead();

            try
            {
                // Write access is tried first; if another process holds the file and the open
                // throws IOException, the fallback below opens it read-only instead.
                return fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException )
            {
                return fi.OpenRead();
            }
        }

        // Reached only when File.Exists is false, so a missing file always ends in
        // ArgumentException.
        throw new ArgumentException(PdfDocumentException.FileIsMissing, PdfDocumentException.FileIsMissing);
    }

    private static Stream CreateStreamFromByteArray(byte[] arrBytes)
    {
        if (arrBytes == null)
            throw new ArgumentNullException(PdfDocumentException.PdfBytesIsNull);
        
        // The stream wraps the caller's array directly, so the document reads from that buffer.
        MemoryStream stream = new MemoryStream(arrBytes);
        return stream;
    }

    #endregion

    #region Public methods

    public void CreateFormWidget()
    {
        // Idempotent: a second call keeps the existing widget and leaves the catalog unchanged.
        if (m_formWidget == null)
        {
            m_formWidget = new PdfFormWidget(this.CrossTable);
            // The AcroForm entry and the catalog's Form property are both pointed at the same new
            // widget, so they stay in step.
            this.Catalog.SetProperty(DocumentCatalog.AcroForm, new ObjectReference((IPdfWrapper)m_formWidget));
            this.Catalog.Form = m_formWidget;
        }
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Any earlier collection is replaced, and the Names dictionary is created on demand so
        // EmbeddedFiles has a place to go.
        attachments = new PdfAttachmentCollection();
        //create a names dictionary if doesn't exits
        this.Catalog.CreateNames();
        this.Catalog.Names.EmbeddedFiles = attachments;
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Always replaces the cached collection and the catalog's Outlines reference, so existing
        // bookmarks are no longer referenced from the catalog.
        bookmarks = new PdfBookmarkCollection();
        this.Catalog.SetProperty(DocumentCatalog.Outlines, new ObjectReference((IPdfWrapper)bookmarks));
        return this.bookmarks;
    }

    public override void Save(Stream stream)
    {
        PdfWriter fileWriter = new PdfWriter(stream);
        try
        {
            // Encryption is checked before the branch below reads Security.Enabled, m_isEncrypted
            // and the encryptor state.
            this.CheckDocumentEncryption();

            // Incremental saving is chosen only when the encryption on/off state matches how the
            // file was loaded, an encrypted file's encryptor is unchanged, and the file structure
            // allows incremental updates; otherwise the document is rewritten in full.
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.HasChanged())
                && this.FileStructure.IncrementalUpdate)
            {
                //write the original data followed by the update
                this.WriteData(fileWriter);
                this.Write(fileWriter);
            }
            else
            {
                // A fresh reader over the same source stream and encryption dictionary is swapped
                // in for the full rewrite; the finally block restores the original reader, so the
                // document keeps its loading state even when writing throws.
                ObjectReader crossTable = this.CrossTable;
                SetCrossTable(new ObjectReader(crossTable.Stream, crossTable.EncryptionDictionary));
                this.CrossTable.Document = this;
                try
                {
                    //write to the stream
                    this.Write(fileWriter);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
        }
        finally
        {
            ((IDisposable)fileWriter).Dispose();
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> listFields)
    {
        // A form is created only when there is at least one field to add, so an empty list leaves
        // the catalog without an AcroForm entry.
        if ((listFields.Count > 0) && (Form == null))
            CreateFormWidget();

        int i = 0, n = listFields.Count;

        while (i < n)
        {
            PdfField field = listFields[i];
            // Fields are added in list order, each tied to the given page.
            Form.Fields.Add(field, page);
            i++;
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, 
        PdfPageBase page, 
        List<ObjectArray> exclusiveElements)
    {
        // Delegates to the page collection; exclusiveElements is passed through unchanged.
        PdfPageBase clonedPage = Pages.ClonePage(doc, page, exclusiveElements);
        return clonedPage;
    }
    #endregion
    #region Public properties

    internal bool IsLoaded
    {
        get { return m_isLoaded; }
        set { m_isLoaded = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumber; }
        // The setter never assigns m_pageNumber; it appends the value to m_pageNumbers and flags
        // the change, so the next Write rebuilds the page-label tree.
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
        get
        {
            // Looked up once; if the catalog has no embedded-files dictionary the result stays
            // null and the lookup runs again on the next read.
            if (attachments == null)
            {
                ObjectDictionary embeddedFiles = GetEmbeddedFilesDictionary();
                if (embeddedFiles != null)
                {
                    attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                    if (attachments != null)
                        Catalog.Attachments = attachments;
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        // Any stored value other than RGB, CMYK or GrayScale reads back as RGB, and the setter
        // below stores RGB for any other value in the same way.
        get
        {
            if (m_colorSpace == PdfColorSpace.RGB
                || m_colorSpace == PdfColorSpace.CMYK
                || m_colorSpace == PdfColorSpace.GrayScale)
                return m_colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB
                || value == PdfColorSpace.CMYK
                || value == PdfColorSpace.GrayScale)
                m_colorSpace = value;
            else
                m_colorSpace = PdfColorSpace.RGB;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // The form dictionary is wrapped at most once; a document without one returns null
            // here, while GetForm creates one.
            if (m_formWidget == null)
            {
                ObjectDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    m_formWidget = new PdfFormWidget(formDictionary, CrossTable);
                    if (m_formWidget != null)
                    {
                        Catalog.Form = m_formWidget;
                        // Unless conversion is suppressed globally, each page that is a
                        // PdfPageWidget has its widgets turned into form fields as soon as the
                        // form is first read; the page list comes from the document behind the
                        // widget's cross table.
                        if (!PdfPageBase.SuppressWidgetConversion)
                        {
                            for (int i = 0; i < (m_formWidget.CrossTable.Document as PdfDocument).Pages.Count; i++)
                            {
                                if ((m_formWidget.CrossTable.Document as PdfDocument).Pages[i] is PdfPageWidget)
                                {
                                    ((m_formWidget.CrossTable.Document as PdfDocument).Pages[i] as PdfPageWidget).ConvertToFormWidgetFields();
                                }
                            }
                        }
                    }
                }
            }
            return m_formWidget;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // Existing outlines are wrapped and initialized only on the first read.
            if (Catalog.ContainsKey(DocumentCatalog.Outlines) && bookmarks == null)
            {
                ObjectDictionary outlines = ObjectReader.Dereference(Catalog[DocumentCatalog.Outlines]) as ObjectDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.Initialize();
            }
            // A document without outlines gets a new empty collection through CreateBookmarks, so
            // reading this property adds an Outlines entry to the catalog.
            if (bookmarks == null)
                bookmarks = CreateBookmarks();
            return bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Only a level other than None is cached; a document found to have none is scanned
            // again on every read.
            if (m_conformanceLevel != PdfConformanceLevel.None)
                return m_conformanceLevel;

            // Output intents are checked first: a matching subtype gives PDF/A-1b, and a second
            // subtype gives PDF/X-1a:2001 only when the document information also holds a matching
            // version string.
            ObjectArray outputIntents = Catalog[""] as ObjectArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    ObjectDictionary intent = outputIntents[i] as ObjectDictionary;
                    if (intent == null)
                        continue;

                    NameObject subtype = intent[""] as NameObject;
                    if (subtype.Value == "")
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        StringObject version = DocumentInformation.Dictionary[""] as StringObject;
                        if (version.Value == "")
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // XMP metadata is searched when there are no output intents or when an intent already
            // suggested PDF/A-1b; if the search finds nothing the level is reset to None, so an
            // output intent alone is not enough for PDF/A-1b.
            if (outputIntents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string partKey = "";
                string conformanceKey = "";
                XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;

                foreach (XmlNode node in xmpMeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        // A match is accepted either from attributes on a child node or from child
                        // elements of that node, checking the part and conformance values.
                        XmlAttribute part = child.Attributes[partKey];
                        XmlAttribute conformance = child.Attributes[conformanceKey];
                        if (part != null && conformance != null
                            && part.Value == "" && conformance.Value == "")
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (child.InnerXml.Contains("")
                            && child[partKey].InnerText == ""
                            && child[conformanceKey].InnerText == "")
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }

                if (!found)
                    m_conformanceLevel = PdfConformanceLevel.None;
            }
            return m_conformanceLevel;
        }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            ObjectDictionary trailer;
            ObjectDictionary dictInfo;
            // Built once: LoadDocumentInformation may already have set the field while loading;
            // otherwise the trailer's info dictionary is wrapped, or the base class's information
            // is used when the trailer has none.
            if (m_documentInformation == null)
            {
                trailer = this.CrossTable.Trailer;
                dictInfo = ObjectReader.Dereference(trailer[PdfTrailer.InfoKey]) as ObjectDictionary;
                if (dictInfo == null)
                    m_documentInformation = base.DocumentInformation;
                else
                    m_documentInformation = new PdfDocumentInformation(dictInfo, this.Catalog);
            }
            return m_documentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }

    internal override PdfForm GetForm()
    {
        // Form is read first, so an existing form dictionary in the file is reused before a new
        // one is created.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            CreateFormWidget();
        }
        return Form;
    }
    #endregion
    #region Dispose

    ~PdfDocument()
    {
        // The finalizer and the public Dispose share the same cleanup.
        this.Dispose(false);
    }

    public override void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    private void Dispose(bool closed)
    {
        // The flag makes repeated Dispose or Close calls do nothing after the first.
        if (bDisposed)
            return;

        bDisposed = true;
    
        // The source stream is closed only for documents opened from a file name or byte array; a
        // caller-supplied Stream is left open here and only the reference is dropped.
        if (bDocOpen)
            this.stream.Close();

        this.stream = null;
        
        this.m_formWidget = null;
        this.MPages = null;
        this.bookmarks = null;
        return;
    }

    public override void Close(bool closed)
    {
        // Sections are dropped before the base class closes, and Dispose then releases the stream.
        this.m_sections = null;
        base.Close(closed);
        Dispose();
    }

    public override object Clone()
    {
        // A shallow copy: the clone shares the source stream, cross table, catalog and cached
        // wrappers with this instance.
        return this.MemberwiseClone();
    }

    #endregion

    #region Private methods

    internal void BuildPageTree()
    {
        // A page-label dictionary is created in the catalog when missing, and its number array is
        // replaced on each call, so earlier labels are discarded.
        ObjectDictionary pageLabels = this.Catalog[""] as ObjectDictionary;
        if (pageLabels == null)
        {
            pageLabels = new ObjectDictionary();
            this.Catalog.SetItem("", pageLabels);
        }
        var dicts = new ObjectArray();
        pageLabels.SetItem(DocumentCatalog.Nums, dicts);
        IPdfPrimitive pagesItem = this.Catalog[DocumentCatalog.Pages];
        var realPageItem = CrossTable.GetObject(pagesItem) as ObjectDictionary;
        var kids = realPageItem[""] as ObjectArray;
        var sum = 0;
        // For each kid of the root page tree, a pair of start page index and label dictionary is
        // added; the index grows by the size of the array the kid stores under the Count key.
        // Example: kids with 3 and 2 entries give the pairs 0 and 3.
        for (int i = 0; i < kids.Count; i++)
        {
            // m_pageNumbers is indexed by kid position, so it must hold an entry for each kid; a
            // null entry becomes a default PdfPageNumber.
            var bk = this.m_pageNumbers[i];
            if (bk == null)
                bk = new PdfPageNumber();
            dicts.Add(new NumberObject(sum));
            var kidReference = kids[i] as ObjectReference;
            var kidItem = CrossTable.GetObject(kidReference) as ObjectDictionary;
            var realPageCount = kidItem[DocumentCatalog.Count] as ObjectArray;
            sum += realPageCount.Count;
            dicts.Add(((IPdfWrapper)bk).Element);
        }
    }

    private void CreateFromStream(Stream stream)
    {
        // Both readable and seekable streams are required, because the loaders below jump to
        // arbitrary offsets, such as SetVersion going back to position 0.
        if (!stream.CanRead)
            throw new ArgumentException("Stream doesn't support reading.", "stream");

        if (!stream.CanSeek)
            throw new ArgumentException("Stream doesn't support seeking.", "stream");

        this.stream = stream;
        // The xref table and section collection are set before the reader is built, and the reader
        // links back to this document before anything is parsed.
        XrefTable xrefTable = new XrefTable();
        SetXrefTable(xrefTable);
        this.m_sections = new PdfSectionCollection(this);

        ObjectReader xTable = new ObjectReader(stream);
        xTable.Document = this;

        SetCrossTable(xTable);
        // Security is loaded before the catalog, so a decrypting encryptor is already attached to
        // the reader when the catalog and info dictionary are read; document information needs
        // both the catalog and m_isEncrypted, so it comes after.
        m_isEncrypted = LoadSecurity();
        // load document
        SetCatalog(LoadDocument());
        LoadDocumentInformation();
        // Set pdf document version number
        SetVersion();
        // load the tagged pdf info
        LoadTaggedPdf();
    }

    private void LoadTaggedPdf()
    {
        ObjectDictionary markInfo = this.CrossTable.RootDictionary[""] as ObjectDictionary;
        // The tagged flag is copied only when the root dictionary has the mark-info dictionary and
        // it contains the flag entry.
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            BooleanObject tagVal = markInfo[""] as BooleanObject;
            this.FileStructure.TaggedPdf = tagVal.Value;
        }
    }

    // Get the version from the Header
    private void SetVersion()
    {
        String sLine;
        int nValue;
        // The header is read from a new lexer positioned at the start of the stream.
        PdfLexer tReader = new PdfLexer(stream);
        tReader.SetPosition(0L);
        sLine = tReader.ReadLine();

        // A first line without the expected header prefix leaves the version unchanged; otherwise
        // the next line is looked up in the table.
        if (!sLine.StartsWith(PdfDocumentException.PdfHeader))
            return;

        sLine = tReader.ReadLine();
        if (sLine == null)
            return;

        // Unknown header strings leave the version as it was; a match picks a version by its table
        // index, and only index 3 also turns off incremental updates.
        if (_PdfHeaderDictionary.TryGetValue(sLine, out nValue))
        {
            switch (nValue)
            {
                case 0:
                    FileStructure.Version = PdfVersion.Version1_4;
                    return;
                case 1:
                    FileStructure.Version = PdfVersion.Version1_0;
                    return;
                case 2:
                    FileStructure.Version = PdfVersion.Version1_1;
                    return;

                case 3:
                    FileStructure.Version = PdfVersion.Version1_2;
                    FileStructure.IncrementalUpdate = false;
                    return;

                case 4:
                    FileStructure.Version = PdfVersion.Version1_3;
                    return;

                case 5:
                    FileStructure.Version = PdfVersion.Version1_5;
                    return;

                case 6:
                    FileStructure.Version = PdfVersion.Version1_6;
                    return;

            }
        }
        return;
    }

    private static Dictionary<string, int> _PdfHeaderDictionary;
    static PdfDocument()
    {
        // Maps each header string to an index from 0 to 6, which SetVersion's switch turns into a
        // PdfVersion.
        Dictionary<string, int> dictVersion = new Dictionary<string, int>(7);
        dictVersion.Add("PDF-1.0", 0);
        dictVersion.Add("PDF-1.1", 1);
        dictVersion.Add("PDF-1.2", 2);
        dictVersion.Add("PDF-1.3", 3);
        dictVersion.Add("PDF-1.4", 4);
        dictVersion.Add("PDF-1.5", 5);
        dictVersion.Add("PDF-1.6", 6);
        _PdfHeaderDictionary = dictVersion;
    }

    // Load the catelog
    private DocumentCatalog LoadDocument()
    {
        // The root dictionary is wrapped as a DocumentCatalog and that wrapper replaces the raw
        // dictionary in PdfObjects, so later lookups get the catalog.
        DocumentCatalog catalog = new DocumentCatalog(this, this.CrossTable.RootDictionary);
        PdfObjects.Replace(this.CrossTable.RootDictionary, catalog);
        ObjectDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            CheckFormFields(catalogDictionary);
        }
        return catalog;
    }

    private void CheckFormFields(ObjectDictionary catalog)
    {
        // Sets IsLoaded when the form entry, whether an indirect reference or a direct dictionary,
        // contains either of the two checked keys; a catalog without a form leaves it unchanged.
        if (!catalog.ContainsKey(""))
            return;

        if (catalog[""] is ObjectReference)
        {
            ObjectReference reference = catalog[""] as ObjectReference;
            ObjectDictionary form = reference.Object as ObjectDictionary;
            if (form != null && form.ContainsKey(""))
            {
                IsLoaded = true;
                return;
            }
            if (form != null && form.ContainsKey(""))
            {
                IsLoaded = true;
                return;
            }
        }
        else if (catalog[""] is ObjectDictionary)
        {
            ObjectDictionary form = catalog[""] as ObjectDictionary;
            if (form.ContainsKey(""))
            {
                IsLoaded = true;
                return;
            }
            if (form.ContainsKey(""))
            {
                IsLoaded = true;
            }
        }
    }

    private void LoadDocumentInformation()
    {
        ObjectDictionary info = null;
        IPdfPrimitive infoItem = this.CrossTable.Trailer[""];
        if (infoItem != null)
        {
            // The trailer's info entry is wrapped in a new reference before it is dereferenced.
            ObjectReference reference = new ObjectReference(infoItem);
            info = ObjectReader.Dereference(reference) as ObjectDictionary;
        }

        // Only for encrypted documents with XMP metadata: each info entry that exists is
        // overwritten with the matching XMP value when that value is non-empty and differs from
        // the stored string.
        if (info != null && m_isEncrypted && this.Catalog.Metadata != null)
        {
            XmpMetadata metadata = this.Catalog.Metadata;

            if (info.ContainsKey("")
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info[""] as StringObject).Value)
            {
                info.SetItem("", new StringObject(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey("")
                && metadata.DublinCoreSchema.Title.Values != null
                && metadata.DublinCoreSchema.Title.Values[0] != string.Empty
                && metadata.DublinCoreSchema.Title.Values[0] != (info[""] as StringObject).Value)
            {
                info.SetItem("", new StringObject(metadata.DublinCoreSchema.Title.Values[0]));
            }

            if (info.ContainsKey("")
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Description.Text != string.Empty
                && metadata.DublinCoreSchema.Description.Text != (info[""] as StringObject).Value)
            {
                info.SetItem("", new StringObject(metadata.DublinCoreSchema.Description.Text));
            }

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info[""] as StringObject).Value)
            {
                info.SetItem("", new StringObject(metadata.BasicSchema.CreatorTool));
            }

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info[""] as StringObject).Value)
            {
                // Dates are compared using their default ToString form but stored using the
                // formatted ToString form.
                info.SetItem("", new StringObject(metadata.BasicSchema.CreateDate.ToString("")));
            }

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info[""] as StringObject).Value)
            {
                info.SetItem("", new StringObject(metadata.BasicSchema.ModifyDate.ToString("")));
            }
        }

        // The loaded info dictionary is wrapped, and the wrapper's element replaces it in
        // PdfObjects so later writes use the wrapper.
        if (info != null)
        {
            m_documentInformation = new PdfDocumentInformation(info, this.Catalog);
            PdfObjects.Replace(info, ((IPdfWrapper)m_documentInformation).Element);
        }
    }

    private bool LoadSecurity()
    {
        bool ret = false;

        ObjectDictionary trailer = this.CrossTable.Trailer;
        ObjectDictionary encryptDictionary = this.CrossTable.EncryptionDictionary;
        // An encryption dictionary counts as active unless it holds a boolean entry set to false;
        // without any encryption dictionary the method returns false and installs no security.
        bool encrypted = true;

        if (encryptDictionary != null && encryptDictionary.ContainsKey(""))
            encrypted = (encryptDictionary[""] as BooleanObject).Value;

        if (encryptDictionary != null && encrypted)
        {
            // Without a password the empty user password is tried, so files with only an owner
            // password still open.
            if (userPassword == null)
                userPassword = string.Empty;

            IPdfPrimitive fileId = trailer[""];
            // Encrypted files must carry a file identifier in the trailer, because its first
            // element is passed to the password check.
            if (fileId == null)
                throw new PdfDocumentException("");

            ObjectArray ids = fileId as ObjectArray;
            StringObject id = ids[0] as StringObject;
            ret = true;

            PdfEncryptor encryptor = new PdfEncryptor();
            encryptor.ReadFromDictionary(encryptDictionary);
            // A wrong password closes the document, releasing its stream, before the exception is
            // thrown, so the caller gets no half-loaded instance.
            if (!encryptor.CheckPassword(userPassword, id))
            {
                Close(true);
                throw new PdfDocumentException("");
            }

            // The loaded encryption dictionary is marked unchanged, and the same encryptor is
            // given to both the security settings and the cross-table reader.
            encryptDictionary.SetChanged(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            this.CrossTable.Encryptor = encryptor;
        }
        return ret;
    }

    private ObjectDictionary GetFormDictionary()
    {
        DocumentCatalog catalog = this.Catalog;
        // Returns null when the entry is missing or does not resolve to a dictionary, which the
        // Form getter treats as having no form.
        ObjectDictionary formDictionary = ObjectReader.Dereference(catalog[""]) as ObjectDictionary;
        return formDictionary;
    }

    private ObjectDictionary GetEmbeddedFilesDictionary()
    {
        DocumentCatalog catalog = this.Catalog;
        ObjectDictionary embeddedFiles = ObjectReader.Dereference(catalog[""]) as ObjectDictionary;
        return embeddedFiles;
    }

    private void Write(PdfWriter writer)
    {
        writer.Document = this;
        // The page-label tree is rebuilt only after PageNumber was set, and before the cross table
        // is saved, so the new labels are written out.
        if (m_pageNumbersChanged)
            BuildPageTree();

        this.CrossTable.Save(writer);
        // The trailer writer is created and stored after the objects are written.
        TrailerWriter trailerWriter = new TrailerWriter(writer);
        SetTrailerWriter(trailerWriter);
    }

    //write the data
    private void WriteData(PdfWriter writer)
    {
        // Copies the whole source stream into the writer from position 0, which is what the
        // incremental save writes ahead of the update.
        long len = stream.Length;

        byte[] data = new byte[len];
        stream.Position = 0;
        stream.Read(data, 0, (int)len);

        writer.Write(data);
    }

    private Stream SkipAllEmptyBytes(Stream stream)
    {
        // Reads the whole stream into memory, then walks back from the last byte past every
        // trailing zero. Example: ten bytes ending in two zeros leave i at 7, so eight bytes are
        // kept.
        byte[] b = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(b, 0, b.Length);

        int i = b.Length - 1;

        while (b[i] == 0)
        {
            i--;
        }

        byte[] newb = new byte[i + 1];

        Array.Copy(b, newb, i+1);

        // The trimmed bytes go into a new MemoryStream; the input stream is disposed, so callers
        // must not use it after this returns.
        MemoryStream mstream = new MemoryStream();
        mstream.Write(newb, 0, newb.Length);

        stream.Dispose();

        return mstream;
    }
    #endregion
}
