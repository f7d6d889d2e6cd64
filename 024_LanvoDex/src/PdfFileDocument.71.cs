/*
 * Opens a PDF from a path, a byte array or a stream, parses its cross-reference data, checks any
 * encryption against a password, and exposes the catalog's form, bookmarks, attachments, page
 * labels, document information and conformance level as wrappers built on first access. Every
 * constructor ends in OpenDocument, which sets the cross table before the encryption check and
 * creates the catalog after it, then reads document information, the header version and mark info
 * in that order. Saving goes through Save, which either writes the document through a temporary
 * reader over the same objects or copies the original bytes and appends an incremental section.
 * SaveToFile also writes the result back into the source stream and, for path sources, into the
 * original file. The source stream is kept in dataSource until Dispose or Close releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// Represents a PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    private bool isDirty;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Labels collected by each PageNumber assignment, in assignment order; BuildPageNumbers pairs
    /// entry i with kid i of the page tree root.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; only when it is true does SaveDocument rebuild the page label
    /// entry in the catalog.
    /// </summary>
    private bool isSetPageNumber;
    /// <summary>
    /// Backing value of the Password property; the password actually tried while opening is pwd,
    /// which the stream-and-password constructor sets and the other password overloads reach by
    /// chaining to it.
    /// </summary>
    private string documentPassword;
    private PdfAttachmentCollection attachments;
    private PdfColorSpace colorSpace;
    private PdfForm form;
    private PdfBookmarkCollection bookmarks;
    private PdfConformanceLevel documentConformance;
    /// <summary>
    /// True for both path and byte-array constructors; Dispose closes dataSource only when this is
    /// set. It is assigned after OpenDocument has run, so it is still false while the document is
    /// being opened.
    /// </summary>
    private bool isByFileName;
    /// <summary>
    /// Path that SaveToFile copies the saved bytes to; it stays null for byte-array and stream
    /// sources.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Scratch buffer that SaveToFile saves into first; each stream constructor replaces it with a
    /// fresh MemoryStream.
    /// </summary>
    private MemoryStream file = new MemoryStream();
    /// <summary>
    /// Password passed to the encryption check; CheckEncryption turns null into an empty string.
    /// </summary>
    private string pwd;
    /// <summary>
    /// The seekable stream the reader parses; ReadVersion and CopySource read it again and
    /// SaveToFile writes into it.
    /// </summary>
    private Stream dataSource;
    /// <summary>
    /// Result of CheckEncryption; Save compares it with Security.Enabled to decide whether a full
    /// rewrite is needed.
    /// </summary>
    private bool isEncrypted;
    private bool isDisposed;
    /// <summary>
    /// Set by ReadDocumentInformation when the trailer has an information dictionary; otherwise it
    /// is built on first access to DocumentInformation.
    /// </summary>
    private PdfDocumentInformation documentInformation;

    /// <summary>
    /// Gets or sets whether the document has to be rewritten.
    /// </summary>
    internal bool IsDirty
    {
        get
        {
            return isDirty;
        }
        set
        {
            isDirty = value;
        }
    }

    /// <summary>
    /// Gets or sets the page number parameter.
    /// </summary>
    /// <value>The page number.</value>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber; 
        }
        set
        {


            // Each assignment appends another label instead of replacing one, so assigning three
            // times yields labels for the first three kids of the page tree.
            if (pageNumbers == null) { pageNumbers = new PdfPageNumberCollection(); }
            isSetPageNumber = true;
            
            pageNumbers.Add(value);
            

            
        }
    }

    /// <summary>
    /// Gets or sets the password.
    /// </summary>
    internal string Password
    {
        get { return documentPassword; }
        set { documentPassword = value; }
    }
            
    /// <summary>
    /// 获取附件
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once from the names dictionary and registered with the catalog; with no names
            // dictionary this returns null and tries again on the next access, and
            // CreateAttachments is the way to get a collection.
            if(attachments == null)
            {                
                PdfDictionary names = GetNamesDictionary();
        
                if (names != null)
                {          
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.Assign(attachments);
                }
            }
            return attachments;
        }

    }
    
    /// <summary>
    /// Gets or sets a color space.
    /// </summary>
    /// <value>The color space.</value>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any value other than GrayScale or CMYK reads back as RGB; the setter applies the
            // same mapping, so assigning an unlisted value stores RGB.
            if (colorSpace == PdfColorSpace.GrayScale)
                return PdfColorSpace.GrayScale;

            if (colorSpace == PdfColorSpace.CMYK)
                return PdfColorSpace.CMYK;

            return PdfColorSpace.RGB;
        }

        set
        {
            if (value == PdfColorSpace.GrayScale)
                colorSpace = PdfColorSpace.GrayScale;
            else if (value == PdfColorSpace.CMYK)
                colorSpace = PdfColorSpace.CMYK;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Gets the form.
    /// </summary>
    /// <value>The form.</value>
    public override PdfForm Form
    {
        get
        {
            // Returns null when the catalog has no form dictionary; AddFields and GetForm fall
            // back to CreateForm in that case.
            if (form == null)
            {
                PdfDictionary acroForm = GetAcroFormDictionary();

                if (acroForm != null)
                {
                    form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.Assign(form);

                    // When PdfPageBase.FillOperatorExists is false, field annotations are removed
                    // from every page that is a PdfPageWidget, once, at the moment the form is
                    // first wrapped; the pages are reached through the document of the form's
                    // cross table.
                    if (!PdfPageBase.FillOperatorExists)
                    {
                        for (int i = 0; i < (form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
                        {
                            PdfPageWidget pageWidget = (form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget;
                            if (pageWidget != null)
                            {
                                pageWidget.RemoveFieldAnnotations();
                            }

                        }
                    }
                }
            }

            return form;
        }

    }

    /// <summary>
    /// 生成一个PdfForm
    /// </summary>
    public void CreateForm()
    {
        // Does nothing if a form already exists, so a second call keeps the first form; otherwise
        // the new form is referenced from the catalog and assigned to it.
        if (form != null)
            return;

        form = new PdfFormWidget(CrossTable);
        Catalog.Add(PdfNamedAction.b("", 7), new PdfReferenceObject((IPdfWrapper)form));
        Catalog.Assign(form);
        
    }

    /// <summary>
    /// 获取bookmarks
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                // An existing catalog entry is dereferenced and its bookmarks loaded; otherwise
                // CreateBookmarks makes an empty collection and adds it to the catalog. Either way
                // the result is cached, so later reads skip the catalog.
                if (Catalog.ContainsKey(PdfNamedAction.b("", 14)))
                {
                    PdfDictionary outLine = PdfReader.Dereference(Catalog.GetItem(PdfNamedAction.b("", 14))) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outLine, CrossTable);
                    bookmarks.LoadBookmarks();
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
    /// 获取NewBookmarks.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached collection; the new empty collection is added to the catalog by
        // reference so it is written with the document.
        bookmarks = new PdfBookmarkCollection();

        Catalog.Add(PdfNamedAction.b("", 9), new PdfReferenceObject((IPdfWrapper)bookmarks));
        
        return bookmarks;
    }
    
    /// <summary>
    /// 获取一个PdfConformanceLevel
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A detected level is cached; a result of None means detection runs again on every
            // read.
            if (documentConformance != PdfConformanceLevel.None)
                return documentConformance;

            // First pass: each dictionary in the output intents array is checked. The first
            // subtype match sets Pdf_A1B, and a second subtype match combined with a matching
            // information entry sets Pdf_X1A2001. Entries that are not dictionaries are skipped.
            PdfArray outputIntents = Catalog.GetItem(PdfNamedAction.b("", 10)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                    if (intent == null)
                        continue;

                    PdfNameObject subtype = intent.GetItem(PdfNamedAction.b("", 10)) as PdfNameObject;
                    if (subtype.GetValue() == PdfNamedAction.b("", 10))
                    {
                        documentConformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.GetValue() == PdfNamedAction.b("", 10)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 10)))
                    {
                        PdfStringObject value = DocumentInformation.Dictionary.GetItem(PdfNamedAction.b("", 10)) as PdfStringObject;
                        if (value.GetValue() == PdfNamedAction.b("", 10))
                        {
                            documentConformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // With output intents present, any result other than Pdf_A1B is final here, including
            // None. A Pdf_A1B from the intents falls through and must be confirmed by the XMP scan
            // below, which resets it to None if nothing matches.
            if (outputIntents != null && documentConformance != PdfConformanceLevel.Pdf_A1B)
                return documentConformance;

            string about = PdfNamedAction.b("", 10), pdfaid = PdfNamedAction.b("", 10);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isPdfa = false;
            // Second pass: each grandchild of the xmpmeta element is tested either through two
            // attributes or through two child elements with the same names. The first match sets
            // Pdf_A1B and stops both loops.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode content in node.ChildNodes)
                {
                    XmlAttribute attrAbout = content.Attributes[about], attrPart = content.Attributes[pdfaid];
                    if (attrAbout != null && attrPart != null
                        && attrAbout.Value == PdfNamedAction.b("", 10) && attrPart.Value == PdfNamedAction.b("", 10))
                    {
                        documentConformance = PdfConformanceLevel.Pdf_A1B;
                        isPdfa = true;
                        break;
                    }
                    if (content.InnerXml.Contains(PdfNamedAction.b("", 10))
                        && content[about].InnerText == PdfNamedAction.b("", 10)
                        && content[pdfaid].InnerText == PdfNamedAction.b("", 10))
                    {
                        documentConformance = PdfConformanceLevel.Pdf_A1B;
                        isPdfa = true;
                        break;
                    }
                }
                if (isPdfa)
                    break;
            }
            if (!isPdfa)
                documentConformance = PdfConformanceLevel.None;
            return documentConformance;
        }
    }
    #region constructors


    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="file">The file to open.</param>
    public PdfFileDocument(string file)
        : this(GetFileStream(file))
    {
        // The path and flag are set only after the chained constructor has opened the document.
        // InputStream copies the file stream into memory and disposes it, so dataSource is a
        // MemoryStream and not the file.
        isByFileName = true;
        filePath = file;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="file">The file to open.</param>
    /// <param name="password">user password</param>
    public PdfFileDocument(string file, string password)
        : this(GetFileStream(file), password)
    {
        // This overload chains to the stream-and-password constructor, which does not call
        // InputStream, so here dataSource is the open file stream itself.
        isByFileName = true;
        Password = password;
        filePath = file;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="fileBytes">file bytes.</param>
    public PdfFileDocument(byte[] fileBytes)
        : this(GetByteStream(fileBytes))
    {
        // The bytes are wrapped by GetByteStream and copied again by InputStream; setting this
        // flag lets Dispose close that copy.
        isByFileName = true;

    }
    

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="fileBytes">fileBytes.</param>
    /// <param name="password">user password</param>
    public PdfFileDocument(byte[] fileBytes, string password)
        : this(GetByteStream(fileBytes),password)
    {
        Password = password;
        isByFileName = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream to open.</param>
    public PdfFileDocument(Stream stream)
    {
        // The stream is copied through InputStream, which disposes the caller's stream. Because
        // pwd stays null, an encrypted document is tried with an empty password.
        file = new System.IO.MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream fileStream = InputStream(stream);

        OpenDocument(fileStream);
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="password"></param>
    public PdfFileDocument(Stream stream, string password)
    {
        file = new System.IO.MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (password == null)
            throw new ArgumentNullException("stream");
        // pwd must be set before OpenDocument because CheckEncryption reads it; the stream becomes
        // dataSource directly, without trailing zero bytes being trimmed.
        pwd = password;
        OpenDocument(stream);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Releases resources before the object is destroyed.
    /// </summary>
    protected override void ReleaseResources()
    {
        Dispose(false);
    }

    /// <summary>
    /// Opens the specified file for reading.
    /// </summary>
    private static Stream GetFileStream(string file)
    {
        if (file == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        // A missing file raises ArgumentException before any handle is opened.
        if (!File.Exists(file))
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));

        FileInfo fileInfo = new FileInfo(file);
        // Read-only files are opened for reading only. Otherwise read-write access with
        // FileShare.Read is tried, falling back to read-only when that open throws IOException,
        // for example when another process holds the file.
        bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
            return fileInfo.OpenRead();

        Stream fileStream;
        try
        {
            fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            fileStream = fileInfo.OpenRead();
        }
        return fileStream;
    }

    /// <summary>
    /// Wraps the bytes into a stream.
    /// </summary>
    private static Stream GetByteStream(byte[] fileBytes)
    {
        if (fileBytes == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));

        MemoryStream stream = new MemoryStream(fileBytes);
        return stream;
    }

    /// <summary>
    /// Releases memory resources before object was destroyed.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // The flag makes repeated calls do nothing. ReleaseResources and the public Dispose share
        // this body, and the disposing argument does not change what is released.
        if (isDisposed) return;
        isDisposed = true;
        // 仅当文档是通过文件路径加载时，才关闭数据流
        if (isByFileName)
            dataSource.Close();
        // Cached form, pages and bookmarks are dropped so this document no longer holds their
        // wrappers.
        dataSource = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Closes the document.
    /// </summary>
    public override void Close(bool dispose)
    {
        // Sections are cleared before the base close, and Dispose runs after base.Close, so
        // dataSource is released last.
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// Creates a shallow copy of the document.
    /// </summary>
    public override object Clone()
    {
        // The copy shares every reference with the original, including dataSource, the cross table
        // and the cached wrappers, so disposing either one closes the shared stream for both.
        return MemberwiseClone();
    }
           
    /// <summary>
    /// Saves the document back to its source and to the file it was opened from.
    /// </summary>
    public void SaveToFile()
    {
        // The document is first saved into the in-memory buffer and then written again into the
        // source stream, which must be writable.
        Save(file);

        if (!dataSource.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 2));

        using (PdfDocumentWriter writer = new PdfDocumentWriter(dataSource))
        {
            // With incremental update the writer moves to the end of the source and only the new
            // section is appended. Otherwise it moves to the start and Save writes a complete
            // document over the source through its own writer.
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                SaveDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(dataSource);
            }

            // Stream and byte-array sources stop here. For path sources the whole source stream is
            // then copied into the file at filePath, with a buffer sized by an int, so the length
            // must fit in Int32.
            if (string.IsNullOrEmpty(filePath))
                return;

            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)dataSource.Length;
                dataSource.Position = 0L;
                byte[] buffer = new byte[length];
                dataSource.Read(buffer, 0, length);
                fileStream.Write(buffer, 0, length);
                fileStream.Flush();
            }
        }
    }

    /// <summary>
    /// Creates new attachments.
    /// </summary>
    /// <returns>Attchments.</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection, makes sure the catalog has a names dictionary, and
        // attaches the new collection to it.
        attachments = new PdfAttachmentCollection();

        Catalog.CreateNames();
        Catalog.GetNames().AssignAttachmentDictionary(attachments);
        
        return attachments;
    }

    /// <summary>
    /// Saves a document to specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public override void Save(Stream stream)
    {
        PdfDocumentWriter documentDesigner = new PdfDocumentWriter(stream);

        using (documentDesigner)
        {
            BeforeSave();

            // A full rewrite is chosen when encryption was switched on or off since opening, when
            // an encrypted document has an owner password set, or when incremental update is off.
            // It runs through a fresh PdfReader over the same objects and encryption dictionary,
            // and the finally block restores the original reader so the document stays usable even
            // if the save throws.
            if (Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.IsOwnerPasswordSet())
                || !FileStructure.IncrementalUpdate)
            {
                PdfReader table = this.CrossTable;
                SetCrossTable(new PdfReader(table.GetObjects(), table.GetEncryptionDictionary()));
                CrossTable.InitalizeHandler(this);
                try
                {
                    SaveDocument(documentDesigner);
                }
                finally
                {
                    SetCrossTable(table);
                }
            }
            else
            {
                // Incremental path: the original bytes are copied unchanged and the new section is
                // written after them, which keeps the earlier revision intact.
                CopySource(documentDesigner);
                SaveDocument(documentDesigner);
            }
        }

    }

    #endregion

    #region private methods


    /// <summary>
    /// Adds the fields.
    /// </summary>
    /// <param name="targetDoc">The target doc.</param>
    /// <param name="targetPage">The target page.</param>
    /// <param name="fields">The fields.</param>
    internal override void AddFields(PdfDocumentBase targetDoc, PdfPageBase targetPage, System.Collections.Generic.List<PdfField> fields)
    {
        // An empty list leaves the document untouched and creates no form. Otherwise a form is
        // created if missing, and every field is added against the target page.
        if (fields.Count > 0)
        {        
            if (Form == null)
            {
                CreateForm();
            }

            for (int i = 0, count = fields.Count; i < count; ++i)
            {
                PdfField field = fields[i];
                this.Form.Fields.Add(field, targetPage);
                
            }
        }
    }

    /// <summary>
    /// Saves the specified PdfPage in Clone method
    /// </summary>
    /// <param name="targetDoc">PdfDocument</param>
    /// <param name="sourcePage">PdfPage</param>
    /// <param name="annots">PdfAnnotations</param>
    /// <returns>PdfPage</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase targetDoc, PdfPageBase sourcePage,
    System.Collections.Generic.List<PdfArray> annots)
    {
        // Delegates to the page collection, which saves sourcePage into targetDoc and is passed
        // the annotation arrays.
        PdfPageBase page = this.Pages.Save(targetDoc, sourcePage, annots);
        return page;
    }


    #region properties


    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <value></value>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Reached only when ReadDocumentInformation found no information dictionary: the
            // trailer is checked again, and if it still has none the base implementation supplies
            // the information.
            if (this.documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary dict = PdfReader.Dereference(trailer.GetItem(PdfNamedAction.b("", 7))) as PdfDictionary;
                if (dict != null)
                {
                    this.documentInformation = new PdfDocumentInformation(dict, Catalog);
                }
                else
                {
                    this.documentInformation = base.DocumentInformation;
                }
            }

            return this.documentInformation;
        }
    }

    /// <summary>
    /// Gets whether the document is encrypted.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }
    #endregion


    internal override PdfForm GetForm()
    {
        // Any form that is not a PdfFormWidget, including null, leads to CreateForm. Because
        // CreateForm keeps an existing form, a form of another type is returned as it is.
        PdfFormWidget widget = this.Form as PdfFormWidget;

        if (widget == null)
        {
            CreateForm();
        }

        return Form;
    }

    /// <summary>
    /// Writes the page labels of the document.
    /// </summary>
    internal void BuildPageNumbers()
    {
        // The page label dictionary is created in the catalog if absent, and its number array is
        // replaced on every call, so earlier labels are discarded.
        PdfDictionary pageLabels = Catalog.GetItem(PdfNamedAction.b("", 19)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty(PdfNamedAction.b("", 19), pageLabels);
        }

        PdfArray nums = new PdfArray();
        pageLabels.SetProperty(PdfNamedAction.b("", 19), nums);
        IPdfPrimitive pagesEntry = Catalog.GetItem(PdfNamedAction.b("", 19));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetItem(PdfNamedAction.b("", 19)) as PdfArray;

        // For each kid of the page tree root, the array gets the index of the kid's first page
        // followed by its label, and pageIndex grows by the kid's own page count. Example: kids
        // holding 3 and 2 pages with labels A and B produce [0, A, 3, B]. A missing label falls
        // back to a default PdfPageNumber.
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();

            nums.Add(new PdfNumberObject(pageIndex));
            PdfReferenceObject kidReference = kids.GetItem(i) as PdfReferenceObject;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetItem(PdfNamedAction.b("", 19)) as PdfArray;
            pageIndex += kidPages.GetCount();
            nums.Add(((IPdfWrapper)number).GetElement());
        }
    }

    /// <summary>
    /// Opens the document from the stream.
    /// </summary>
    private void OpenDocument(Stream stream)
    {
        // The reader seeks through the source, so an unreadable or non-seekable stream is rejected
        // before any state is set.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));

        dataSource = stream;
        PdfIncrementalWriter incrementalWriter = new PdfIncrementalWriter();
        SetIncrementalWriter(incrementalWriter);
        m_sections = new PdfSectionCollection(this);
        // Order matters: the cross table must exist before CheckEncryption reads the trailer, the
        // encryptor is installed on it before the catalog is created, and ReadDocumentInformation
        // needs the catalog for its metadata.
        PdfReader reader = new PdfReader(stream);
        reader.InitalizeHandler(this);
        SetCrossTable(reader);
        isEncrypted = CheckEncryption();
        SetCatalog(CreateCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Reads whether the document is tagged.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetItem(PdfNamedAction.b("", 17)) as PdfDictionary;
        // TaggedPdf is set only when both the mark-info dictionary and its entry exist; otherwise
        // the current value is kept.
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 17)))
        {
            PdfBooleanObject marked = markInfo.GetItem(PdfNamedAction.b("", 17)) as PdfBooleanObject;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// Reads the version from the file header.
    /// </summary>
    private void ReadVersion()
    {
        PdfVersionReader reader = new PdfVersionReader(dataSource);
        // The header is tokenized from offset 0. If the first token lacks the expected prefix, or
        // no second token follows, the version is left unchanged.
        reader.SetPosition(0L);
        string token = reader.GetNextToken();
        if (!token.StartsWith(PdfNamedAction.b("", 7)))
            return;

        token = reader.GetNextToken();
        if (token == null)
            return;

        // The second token picks the version, and an unmatched token leaves it unchanged. The
        // branch that picks Version1_2 also turns off incremental update, so later saves rewrite
        // the whole file.
        if (token == PdfNamedAction.b("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_4;
        }
        else if (token == PdfNamedAction.b("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_0;
        }
        else if (token == PdfNamedAction.b("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_1;
        }
        else if (token == PdfNamedAction.b("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_2;
            FileStructure.IncrementalUpdate = false;
        }
        else if (token == PdfNamedAction.b("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_3;
        }
        else if (token == PdfNamedAction.b("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_5;
        }
        else if (token == PdfNamedAction.b("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_6;
        }
    }

    /// <summary>
    /// Creates the catalog of the document.
    /// </summary>
    private PdfPagesNode CreateCatalog()
    {
        PdfPagesNode catalog = new PdfPagesNode(this, CrossTable.GetCatalogDictionary());
        // Re-registering maps references to the raw catalog dictionary onto the wrapper, so
        // objects that point at the catalog resolve to the PdfPagesNode.
        PdfObjects.ReregisterReference(CrossTable.GetCatalogDictionary(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
            CheckDirty(catalogDictionary);
        return catalog;
    }

    /// <summary>
    /// Marks the document as dirty when the catalog requires it.
    /// </summary>
    private void CheckDirty(PdfDictionary catalog)
    {
        // The catalog entry may be an indirect reference or an inline dictionary. In both cases
        // IsDirty is set when the dictionary holds either of two keys, and a missing entry leaves
        // the flag unchanged.
        if (!catalog.ContainsKey(PdfNamedAction.b("", 2)))
            return;

        if (catalog.GetItem(PdfNamedAction.b("", 2)) is PdfReferenceObject)
        {
            PdfReferenceObject reference = catalog.GetItem(PdfNamedAction.b("", 2)) as PdfReferenceObject;
            PdfDictionary dictionary = reference.GetObject() as PdfDictionary;
            if (dictionary != null
                && (dictionary.ContainsKey(PdfNamedAction.b("", 2)) || dictionary.ContainsKey(PdfNamedAction.b("", 2))))
            {
                IsDirty = true;
            }
        }
        else if (catalog.GetItem(PdfNamedAction.b("", 2)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.GetItem(PdfNamedAction.b("", 2)) as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.b("", 2)) || dictionary.ContainsKey(PdfNamedAction.b("", 2)))
            {
                IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Reads the document information and syncs it with the metadata.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetItem(PdfNamedAction.b("", 1));
        // The trailer's information entry is wrapped in a reference and dereferenced; a result
        // that is not a dictionary leaves info null, and nothing is read here.
        if (infoEntry != null)
        {
            PdfReferenceObject reference = new PdfReferenceObject(infoEntry);
            info = PdfReader.Dereference(reference) as PdfDictionary;
        }

        // Entries are synced only for encrypted documents with XMP metadata. Each entry already
        // present is overwritten with the matching metadata value when that value is non-empty and
        // differs, and the two dates are written through a format string. Entries absent from the
        // dictionary are never added.
        if (info != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfStringObject).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 1), new PdfStringObject(metadata.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 1))
                && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetItem(PdfNamedAction.b("", 1)) as PdfStringObject).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 1), new PdfStringObject(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfStringObject).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 1), new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfStringObject).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 1), new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfStringObject).GetValue())
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.SetProperty(PdfNamedAction.b("", 1), new PdfStringObject(createDate.ToString(PdfNamedAction.b("", 1))));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 1)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfStringObject).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetProperty(PdfNamedAction.b("", 1), new PdfStringObject(modifyDate.ToString(PdfNamedAction.b("", 1))));
            }
        }

        if (info != null)
        {
            // Re-registering maps references to the raw dictionary onto the wrapper's element, so
            // existing references resolve to the wrapped information.
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReregisterReference(info, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Checks the encryption of the document and the password.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptionDictionary();
        bool encryptMetadata = true;

        // The metadata flag defaults to true. When the encryption dictionary sets it false, the
        // whole block is skipped and the document is reported as not encrypted.
        if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfNamedAction.b("", 12)))
            encryptMetadata = (encryptDictionary.GetItem(PdfNamedAction.b("", 12)) as PdfBooleanObject).GetValue();

        if (encryptDictionary != null && encryptMetadata)
        {
            if (pwd == null)
                pwd = string.Empty;

            // An encrypted file must have a trailer ID, and the first string of that array is used
            // with the password in the check.
            IPdfPrimitive idEntry = trailer.GetItem(PdfNamedAction.b("", 12));
            if (idEntry == null)
                throw new PdfDocumentException(PdfNamedAction.b("", 12));

            PdfArray ids = idEntry as PdfArray;
            PdfStringObject id = ids.GetItem(0) as PdfStringObject;
            encrypted = true;
            PdfStandardEncryptor encryptor = new PdfStandardEncryptor();
            encryptor.ReadFrom(encryptDictionary);

            // On a wrong password the document is closed before the exception is raised. During
            // construction isByFileName is still false at this point, so Dispose does not close
            // dataSource.
            if (!encryptor.CheckPassword(pwd, id))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 12));
            }

            // Once the password is accepted, the encryption dictionary is marked not to be
            // encrypted itself, and the same encryptor is given to the new security settings and
            // to the cross table.
            encryptDictionary.SetEncrypt(false);
            PdfSecurity pdfSecurity = new PdfSecurity();
            pdfSecurity.Encryptor = encryptor;
            SetSecurity(pdfSecurity);
            CrossTable.SetEncryptor(encryptor);
        }

        return encrypted;
    }

    private PdfDictionary GetAcroFormDictionary()
    {
        // Returns null when the dereferenced catalog entry is not a dictionary, which makes Form
        // return null.
        return PdfReader.Dereference(Catalog.GetItem(PdfNamedAction.b("", 7))) as PdfDictionary;
    }

    private PdfDictionary GetNamesDictionary()
    {
        // Returns null when the dereferenced catalog entry is not a dictionary, which leaves
        // Attachments null.
        return PdfReader.Dereference(Catalog.GetItem(PdfNamedAction.b("", 6))) as PdfDictionary;
    }

    /// <summary>
    /// Writes the document with the writer.
    /// </summary>
    private void SaveDocument(PdfDocumentWriter writer)
    {
        // The writer is bound to this document first. Page labels are rebuilt before the cross
        // table writes its objects, so the new label array is included, and the finalizer is
        // created after writing.
        writer.SetDocument(this);
        if (isSetPageNumber)
            BuildPageNumbers();
        CrossTable.WriteTo(writer);
        PdfFinalizer finalizer = new PdfFinalizer(writer);
        SetFinalizer(finalizer);
    }

    /// <summary>
    /// Copies the source data to the writer.
    /// </summary>
    private void CopySource(PdfDocumentWriter writer)
    {
        // The whole source is read into one buffer from position 0; the int cast requires the
        // length to fit in Int32.
        long length = dataSource.Length;
        byte[] buffer = new byte[length];
        dataSource.Position = 0L;
        dataSource.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    /// <summary>
    /// Copies the stream without its trailing zero bytes.
    /// </summary>
    private Stream InputStream(Stream stream)
    {
        // The whole stream is read from position 0 and trailing zero bytes are dropped, so 10
        // bytes ending in three zeros become a 7-byte copy. The input stream is disposed, and the
        // returned MemoryStream is left positioned at its end.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0)
            last--;

        byte[] content = new byte[last + 1];
        Array.Copy(data, content, last + 1);
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(content, 0, content.Length);
        stream.Dispose();
        return memoryStream;
    }
    #endregion
}
