/*
 * Opens an existing PDF from a path, a byte array or a stream, then reads its header,
 * cross-reference data, encryption and catalog. Loading runs in a fixed order: the cross table is
 * installed, SetupEncryption checks the password, the catalog is built, and then document
 * information, version and mark info are read. Properties build the form, bookmarks, attachments,
 * conformance level and document information on first read and cache them in fields. Save either
 * rewrites the whole document with a fresh cross table, or copies the original bytes and appends
 * the new sections. m_stream is set by Load and is kept until Dispose.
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
/// Represents a loaded PDF document.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Set only by the stream-and-password constructor, which the path and byte-array password
    /// constructors chain to. SetupEncryption reads it during Load and uses an empty string when it
    /// is null.
    /// </summary>
    private string m_loadPassword;
    /// <summary>
    /// Source stream kept from Load onward; CopyLoadedStream reads it back and SaveToFile writes
    /// into it.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Result of SetupEncryption; Save compares it with Security.Enabled to decide whether
    /// appending to the original bytes is still possible.
    /// </summary>
    private bool m_isEncrypted;
    /// <summary>
    /// Null until Form finds a form in the catalog or CreateFormWidget makes an empty one.
    /// </summary>
    private PdfFormWidget m_pdfForm;
    private PdfBookmarkCollection m_bookmarkCollection;
    /// <summary>
    /// Set by the path and byte-array constructors after Load returns, because those streams are
    /// opened by this class; Dispose closes m_stream only when it is set.
    /// </summary>
    private bool m_isLoaded;
    /// <summary>
    /// Makes Dispose run its body once, so later calls and the finalizer do nothing.
    /// </summary>
    private bool m_isDisposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Every constructor path creates it, since the path and byte-array constructors chain to the
    /// stream constructors; SaveToFile saves into it before writing m_stream.
    /// </summary>
    private MemoryStream m_loadedStreamCopy;
    /// <summary>
    /// Holds only RGB, GrayScale or CMYK once the setter has run.
    /// </summary>
    private PdfColorSpace m_pdfColorSpace;
    private PdfAttachmentCollection m_attachmentCollection;
    private string m_password;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Labels queued by the PageNumber setter in assignment order; BuildPageTree reads them by
    /// page-tree kid position.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter so that WriteDocument rebuilds the label tree on save.
    /// </summary>
    private bool m_isPageIndex;
    /// <summary>
    /// Set by CheckRebuilt; nothing in this class clears it again.
    /// </summary>
    private bool m_isRebuilt;
    /// <summary>
    /// Path given to a path constructor; SaveToFile copies the saved stream back to this file only
    /// when it is set.
    /// </summary>
    private string m_loadedName;
    /// <summary>
    /// None doubles as the not-yet-found state, so the getter scans again on every read while no
    /// level matches.
    /// </summary>
    private PdfConformanceLevel m_pdfConformanceLevel;

    #endregion

    #region Properties

    internal bool IsRebuilt
    {
        get
        {
            return m_isRebuilt;
        }
        set
        {
            m_isRebuilt = value;
        }
    }

    /// <summary>
    /// Gets or sets the page number.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return m_pageNumber;
        }
        // Each assignment appends another entry, and repeated sets add more labels instead of
        // replacing one.
        set
        {
            if (m_pageNumbers == null)
            {
                m_pageNumbers = new PdfPageNumberCollection();
            }

            m_isPageIndex = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get
        {
            return m_password;
        }
        set
        {
            m_password = value;
        }
    }

    /// <summary>
    /// Get the attachment collection
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // When the catalog has no names dictionary, null is returned and nothing is cached, so
            // the next read looks again; CreateAttachments makes a new collection in that case.
            if (m_attachmentCollection == null)
            {
                ObjectDictionary names = GetNamesDictionary();
                if (names != null)
                {
                    m_attachmentCollection = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.ᜀ(m_attachmentCollection);
                }
            }

            return m_attachmentCollection;
        }
    }

    /// <summary>
    /// Represents the color space.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value other than the three supported spaces reads as RGB.
            if (m_pdfColorSpace == PdfColorSpace.RGB || m_pdfColorSpace == PdfColorSpace.GrayScale || m_pdfColorSpace == PdfColorSpace.CMYK)
            {
                return m_pdfColorSpace;
            }
            else
            {
                return PdfColorSpace.RGB;
            }
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                m_pdfColorSpace = value;
            }
            else
            {
                // Unsupported values are stored as RGB, so the field only ever holds one of the
                // three accepted spaces after a set.
                m_pdfColorSpace = PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// Gets the main form in the document
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // The form is built once from the catalog's form dictionary. Right after that, unless
            // the static PdfPageBase.lb flag is set, every page of the document that owns the
            // form's cross table that is a PdfPageWidget gets one call; other page types are
            // skipped. When no form dictionary exists, null is returned and nothing is cached.
            if (m_pdfForm == null)
            {
                ObjectDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    m_pdfForm = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.ᜀ(m_pdfForm);
                    if (!PdfPageBase.lb)
                    {
                        // The owning document is looked up again and Pages.Count is re-read on
                        // each pass.
                        for (int i = 0; i < (m_pdfForm.CrossTable.ᜌ() as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((m_pdfForm.CrossTable.ᜌ() as PdfFileDocument).Pages[i] is PdfPageWidget)
                            {
                                ((m_pdfForm.CrossTable.ᜌ() as PdfFileDocument).Pages[i] as PdfPageWidget).ᜎ();
                            }
                        }
                    }
                }
            }

            return m_pdfForm;
        }
    }

    /// <summary>
    /// Gets the bookmarks that is contained in the document.
    /// </summary>
    /// <value>The bookmarks.</value>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (m_bookmarkCollection == null)
            {
                // An existing Outlines entry is wrapped as it is. Otherwise CreateBookmarks adds
                // an empty root and points the catalog at it, so just reading this property on a
                // document without outlines changes the catalog.
                if (Catalog.ᜆ("Outlines"))
                {
                    ObjectDictionary outlines = TrailerWriter.ᜂ(Catalog.ᜈ("Outlines")) as ObjectDictionary;
                    m_bookmarkCollection = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarkCollection.ᜇ();
                }
                else
                {
                    m_bookmarkCollection = CreateBookmarks();
                }
            }
            return m_bookmarkCollection;
        }
    }

    /// <summary>
    /// Gets the PDF conformance level.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Output intents are scanned first. The first dictionary intent whose S name reads
            // GTS_PDFA1 gives PDF/A-1B. A GTS_PDFX intent counts only when the document
            // information holds the checked entry with the checked value. Entries in the array
            // that are not dictionaries are skipped.
            if (m_pdfConformanceLevel == PdfConformanceLevel.None)
            {
                ObjectArray intentsArray = Catalog.ᜈ("OutputIntents") as ObjectArray;
                if (intentsArray != null)
                {
                    for (int i = 0; i < intentsArray.ᜈ(); i++)
                    {
                        ObjectDictionary intent = intentsArray.ᜂ(i) as ObjectDictionary;
                        if (intent == null)
                        {
                            continue;
                        }
                        DefaultEntry type = intent.ᜈ("S") as DefaultEntry;
                        if (type.ᜅ() == "GTS_PDFA1")
                        {
                            m_pdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        else if (type.ᜅ() == "GTS_PDFX" && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 10)))
                        {
                            FileNameEntry version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 10)) as FileNameEntry;
                            if (version.ᜋ() == PdfNamedAction.b("", 10))
                            {
                                m_pdfConformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // With no output intents, or when PDF/A-1B was found, the XMP metadata decides. If
                // no node matches, the level goes back to None, so an intent saying GTS_PDFA1
                // without matching XMP reports None. Example: intents with GTS_PDFA1 plus XMP with
                // part "2" give None.
                if (intentsArray == null || m_pdfConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    const string conformancePart = "part";
                    const string conformanceConformance = "conformance";
                    XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool isBreak = false;
                    // Only two levels are searched, the children of xmpmeta and their children;
                    // deeper nodes are not examined.
                    foreach (XmlNode xn1 in xmpmeta.ChildNodes)
                    {
                        foreach (XmlNode xn2 in xn1.ChildNodes)
                        {
                            XmlAttribute part = xn2.Attributes[conformancePart];
                            XmlAttribute conformance = xn2.Attributes[conformanceConformance];
                            // Matches either part and conformance attributes with the values "1"
                            // and "B", or, as a second form, inner XML holding pdfaid:part="1"
                            // whose child elements have the checked texts.
                            if (part != null && conformance != null && part.Value == "1" && conformance.Value == "B")
                            {
                                m_pdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                isBreak = true;
                                break;
                            }
                            else if (xn2.InnerXml.Contains("pdfaid:part=\"1\"")
                                && xn2[conformancePart].InnerText == PdfNamedAction.b("", 10)
                                && xn2[conformanceConformance].InnerText == PdfNamedAction.b("", 10))
                            {
                                m_pdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                isBreak = true;
                                break;
                            }
                        }
                        // The inner break leaves only the inner loop, so isBreak carries the match
                        // out of the outer one.
                        if (isBreak)
                        {
                            break;
                        }
                    }
                    if (!isBreak)
                    {
                        m_pdfConformanceLevel = PdfConformanceLevel.None;
                    }
                }
            }
            return m_pdfConformanceLevel;
        }
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Used when Load's ReadDocumentInformation did not already fill the field. The trailer
            // entry is resolved once, and when it is not a dictionary the base class's information
            // object is used instead.
            if (m_documentInformation == null)
            {
                ObjectDictionary trailer = CrossTable.ᜊ();
                ObjectDictionary info = TrailerWriter.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 4))) as ObjectDictionary;
                m_documentInformation = info == null ? base.DocumentInformation : new PdfDocumentInformation(info, Catalog);
            }
            return m_documentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return m_isEncrypted;
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Open an existing PDF document from file path.
    /// <param name="fileName">The path of the file.</param>
    /// </summary>
    public PdfFileDocument(string fileName)
        : this(Open(fileName))
    {
        // Set after the chained constructor has finished Load, so Dispose will close the stream
        // that Open created.
        m_isLoaded = true;
        // Remembered so that SaveToFile can copy the saved bytes back to the same file.
        m_loadedName = fileName;
    }

    /// <summary>
    /// Open an existing PDF document from file path.
    /// <param name="fileName">The path of the file.</param>
    /// <param name="password">The user password and the owner password</param>
    /// </summary>
    public PdfFileDocument(string fileName, string password)
        : this(Open(fileName), password)
    {
        m_isLoaded = true;
        // Stored in the Password property, separate from m_loadPassword, which is what decryption
        // uses.
        Password = password;
        m_loadedName = fileName;
    }

    /// <summary>
    /// Open an existing PDF document from byte array.
    /// <param name="bytes">The byte array containing PDF file bytes.</param>
    /// </summary>
    public PdfFileDocument(byte[] bytes)
        : this(Open(bytes))
    {
        m_isLoaded = true;
    }

    /// <summary>
    /// Open an existing PDF document from byte array.
    /// <param name="bytes">The byte array containing PDF file bytes.</param>
    /// <param name="password">The user password and the owner password</param>
    /// </summary>
    public PdfFileDocument(byte[] bytes, string password)
        : this(Open(bytes), password)
    {
        Password = password;
        m_isLoaded = true;
    }

    /// <summary>
    /// Open an existing PDF document from stream.
    /// <param name="stream">The stream containing PDF file bytes.</param>
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        m_loadedStreamCopy = new MemoryStream();
        if (stream == null) { throw new ArgumentNullException("s"); }
        // The input is copied into a new memory stream with its trailing zero bytes removed, and
        // GetSplittedStream disposes the caller's stream; Load works on the copy.
        Stream splittedStream = GetSplittedStream(stream);
        Load(splittedStream);
    }

    /// <summary>
    /// Open an existing PDF document from stream.
    /// <param name="stream">The stream containing PDF file bytes.</param>
    /// <param name="password">The user password and the owner password</param>
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        m_loadedStreamCopy = new MemoryStream();
        if (stream == null) { throw new ArgumentNullException("s"); }
        // Unlike the single-argument stream constructor, this one loads the caller's stream
        // directly, with no copy and no trimming.
        if (password == null) { throw new ArgumentNullException("s"); }
        // Must be stored before Load, because SetupEncryption runs inside Load and reads it.
        m_loadPassword = password;
        Load(stream);
    }

    ~PdfFileDocument()
    {
        // Runs only when Dispose was never called, since Dispose suppresses finalization.
        this.Dispose(false);
    }

    #endregion

    #region Methods

    private static Stream Open(string file)
    {
        if (file == null) { throw new ArgumentNullException("s"); }
        if (!File.Exists(file)) { throw new ArgumentException("s", PdfNamedAction.b("", 2)); }
        FileInfo fi = new FileInfo(file);
        // A read-only file is opened for reading only. Any other file is opened read-write,
        // sharing reads, so that SaveToFile can write back into the same stream. An IOException on
        // that attempt falls back to a read-only stream, and SaveToFile then throws because the
        // stream cannot write.
        bool readOnly = (fi.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly) { return fi.OpenRead(); }
        try
        {
            return fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            return fi.OpenRead();
        }
    }

    private static Stream Open(byte[] bytes)
    {
        if (bytes == null) { throw new ArgumentNullException(PdfNamedAction.b("", 15)); }
        // The array is wrapped without copying, so the stream reads the caller's bytes directly.
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Saves the document to a previously specified file.
    /// </summary>
    public void SaveToFile()
    {
        // Runs before the writability check, so m_loadedStreamCopy is refreshed even when the
        // method then throws.
        Save(m_loadedStreamCopy);
        if (!m_stream.CanWrite)
        {
            throw new PdfException("Specify a filename in the constructor");
        }
        using (DocumentWriter crossWriter = new DocumentWriter(m_stream))
        {
            // With incremental update, WriteDocument writes the changes through a writer on the
            // existing stream. Otherwise Save rewrites the whole document into m_stream.
            if (FileStructure.IncrementalUpdate)
            {
                crossWriter.ᜁ(crossWriter.ᜅ());
                WriteDocument(crossWriter);
            }
            else
            {
                crossWriter.ᜁ(0L);
                Save(m_stream);
            }
            // Only for path-loaded documents. The whole stream is read from position 0 and written
            // over the file. The length is cast to int, so this copy covers streams up to
            // int.MaxValue bytes.
            if (!string.IsNullOrEmpty(m_loadedName))
            {
                using (FileStream fileStream = new FileStream(m_loadedName, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)m_stream.Length;
                    m_stream.Position = 0;
                    byte[] buffer = new byte[length];
                    m_stream.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                    fileStream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates the form of the document when it has none.
    /// </summary>
    public void CreateFormWidget()
    {
        // Tests the cached field rather than the Form property, so AddFields and GetForm read Form
        // first to pick up a form that already exists in the file.
        if (m_pdfForm == null)
        {
            m_pdfForm = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 10), new IndirectReference((IPdfReferenceHolder)m_pdfForm));
            Catalog.ᜀ(m_pdfForm);
        }
    }

    /// <summary>
    /// Creates an attachment collection in the document.
    /// </summary>
    /// <returns>The attachment collection that had been created.</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Always replaces the cached collection, even when one already exists.
        m_attachmentCollection = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(m_attachmentCollection);
        return m_attachmentCollection;
    }

    /// <summary>
    /// Creates bookmark root section. All bookmarks should be created from it.
    /// </summary>
    /// <returns>The root section contains all the bookmarks.</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any earlier root and points the catalog's Outlines entry at the new one through
        // an indirect reference.
        m_bookmarkCollection = new PdfBookmarkCollection();
        Catalog.ᜁ("Outlines", new IndirectReference((IPdfReferenceHolder)m_bookmarkCollection));
        return m_bookmarkCollection;
    }

    /// <summary>
    /// Saves document.
    /// </summary>
    /// <param name="stream"></param>
    public override void Save(Stream stream)
    {
        using (DocumentWriter crossWriter = new DocumentWriter(stream))
        {
            ᜢ();
            // A full rewrite is used when encryption is being turned on or off, when an encrypted
            // document's encryptor passes the check here, or when incremental update is off.
            // ReadVersion turns incremental update off for files it reads as version 1.2.
            // Otherwise the original bytes are kept and the changes are appended.
            if (Security.Enabled != m_isEncrypted
                || (m_isEncrypted && Security.Encryptor.bwd())
                || !FileStructure.IncrementalUpdate)
            {
                // A new cross table built from parts of the loaded one is installed only while
                // writing. The finally block puts the original back even when writing throws, so
                // the document stays bound to its source table.
                TrailerWriter crossTable = CrossTable;
                base.ᜀ(new TrailerWriter(crossTable.ᜈ(), crossTable.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(crossWriter);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
            }
            else
            {
                // Appended save: the original file bytes go out first, then WriteDocument adds the
                // new objects and cross-reference section.
                CopyLoadedStream(crossWriter);
                WriteDocument(crossWriter);
            }
        }
    }

    /// <summary>
    /// This method is used inside Form editing. Fields with Form-Ojects are added to document
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="page"></param>
    /// <param name="list">List of fields</param>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> list)
    {
        // A form is created only when there is at least one field to add, so an empty list leaves
        // a form-less document unchanged.
        if (list.Count > 0 && Form == null)
        {
            CreateFormWidget();
        }
        for (int i = 0, count = list.Count; i < count; i++)
        {
            PdfField field = list[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ObjectArray> formFields)
    {
        return Pages.ᜀ(document, page, formFields);
    }

    /// <summary>
    /// This method is used inside Form editing.
    /// </summary>
    /// <returns></returns>
    internal override PdfForm GetForm()
    {
        // Returns the existing form or makes an empty one. Form only ever returns the
        // PdfFormWidget field, so the cast yields null only when there is no form.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            CreateFormWidget();
        }
        return Form;
    }

    /// <summary>
    /// Release all managed and unmanaged resources.
    /// </summary>
    public override void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// The disposing flag is not consulted, so the same steps run from Dispose and from the
    /// finalizer.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (m_isDisposed)
        {
            return;
        }
        m_isDisposed = true;
        if (m_isLoaded)
        {
            // Only streams opened from a path or byte array are closed; the stream constructors
            // just drop the reference.
            m_stream.Close();
        }
        m_stream = null;
        m_pdfForm = null;
        MPages = null;
        m_bookmarkCollection = null;
    }

    public override void Close(bool disposing)
    {
        // Sections are cleared before the base close runs, and Dispose follows it. SetupEncryption
        // also calls this on a wrong password during Load.
        m_sections = null;
        base.Close(disposing);
        this.Dispose();
    }

    public override object Clone()
    {
        // The copy is shallow: it shares the stream, catalog and cached collections with the
        // original, so disposing either one affects both.
        return this.MemberwiseClone();
    }

    internal void BuildPageTree()
    {
        // Makes sure the catalog has a labels dictionary, then gives it a new number array on
        // every call, so labels are rebuilt on each save. For each kid of the root page tree it
        // adds a pair: the running page index where that kid starts, then a reference to the label
        // queued at the same position. Example: kids holding 3 and 2 pages give [0, label0, 3,
        // label1].
        ObjectDictionary labels = Catalog.ᜈ(PdfNamedAction.b("", 16)) as ObjectDictionary;
        if (labels == null)
        {
            labels = new ObjectDictionary();
            Catalog.ᜀ(PdfNamedAction.b("", 16), labels);
        }
        ObjectArray numbers = new ObjectArray();
        labels.ᜀ(PdfNamedAction.b("", 16), numbers);
        IPdfEntry pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 16));
        ObjectDictionary pages = CrossTable.ᜄ(pagesEntry) as ObjectDictionary;
        ObjectArray kids = pages.ᜈ(PdfNamedAction.b("", 16)) as ObjectArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜈ(); i++)
        {
            // Labels are matched by kid position, not by page. A null entry is replaced by a
            // default PdfPageNumber.
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.ᜃ(new NumberObject(pageIndex));
            IndirectReference kidReference = kids.ᜂ(i) as IndirectReference;
            ObjectDictionary kid = CrossTable.ᜄ(kidReference) as ObjectDictionary;
            ObjectArray kidPages = kid.ᜈ(PdfNamedAction.b("", 16)) as ObjectArray;
            // Advances by the number of entries in this kid's array, so the next pair starts after
            // these pages.
            pageIndex += kidPages.ᜈ();
            numbers.ᜃ(((IPdfReferenceHolder)pageNumber).ᜀ());
        }
    }

    private void Load(Stream stream)
    {
        // Requires a readable, seekable stream, because the parser reads at offsets and
        // ReadVersion goes back to the start.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }
        m_stream = stream;
        FileHeader header = new FileHeader();
        base.ᜀ(header);
        m_sections = new PdfSectionCollection(this);
        // The cross table has to be installed before SetupEncryption, which reads the trailer and
        // the encrypt dictionary through CrossTable.
        TrailerWriter crossTable = new TrailerWriter(stream);
        crossTable.ᜂ(this);
        base.ᜀ(crossTable);
        // Encryption is resolved before the catalog is created and before document information is
        // read, so those objects are read with the verifier already in place.
        m_isEncrypted = SetupEncryption();
        base.ᜀ(CreateCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        ObjectDictionary markInfo = CrossTable.ᜉ().ᜈ(PdfNamedAction.b("", 17)) as ObjectDictionary;
        // TaggedPdf changes only when the dictionary exists and holds the flag; otherwise it keeps
        // its earlier value.
        if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 17)))
        {
            BooleanObject marked = markInfo.ᜈ(PdfNamedAction.b("", 17)) as BooleanObject;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    private void ReadVersion()
    {
        // Reads the header again from the start of m_stream. If the first token does not start
        // with the expected marker, or no second token follows, the version is left as it was.
        // Unmatched values are also left unchanged.
        HeaderReader reader = new HeaderReader(m_stream);
        reader.ᜀ(0L);
        string token = reader.ᜂ();
        if (!token.StartsWith(PdfNamedAction.b("", 3)))
        {
            return;
        }
        string version = reader.ᜂ();
        if (version == null)
        {
            return;
        }
        if (version == PdfNamedAction.b("", 3))
        {
            FileStructure.Version = PdfVersion.Version1_4;
        }
        else if (version == PdfNamedAction.b("", 3))
        {
            FileStructure.Version = PdfVersion.Version1_0;
        }
        else if (version == PdfNamedAction.b("", 3))
        {
            FileStructure.Version = PdfVersion.Version1_1;
        }
        else if (version == PdfNamedAction.b("", 3))
        {
            FileStructure.Version = PdfVersion.Version1_2;
            // The only branch that changes the save mode; it forces Save into a full rewrite.
            FileStructure.IncrementalUpdate = false;
        }
        else if (version == PdfNamedAction.b("", 3))
        {
            FileStructure.Version = PdfVersion.Version1_3;
        }
        else if (version == PdfNamedAction.b("", 3))
        {
            FileStructure.Version = PdfVersion.Version1_5;
        }
        else if (version == PdfNamedAction.b("", 3))
        {
            FileStructure.Version = PdfVersion.Version1_6;
        }
    }

    private EncryptionHandler CreateCatalog()
    {
        // The catalog wraps the cross table's root dictionary; CheckRebuilt inspects it before
        // Load installs it.
        EncryptionHandler catalog = new EncryptionHandler(this, CrossTable.ᜉ());
        PdfObjects.ᜀ(CrossTable.ᜉ(), catalog);
        CheckRebuilt(catalog);
        return catalog;
    }

    private void CheckRebuilt(ObjectDictionary dictionary)
    {
        // The entry may be an indirect reference or a direct dictionary, and both get the same
        // test. A missing entry or any other type leaves IsRebuilt unchanged. In the reference
        // case, a target that is not a dictionary is ignored.
        if (!dictionary.ᜆ(PdfNamedAction.b("", 14)))
        {
            return;
        }
        if (dictionary.ᜈ(PdfNamedAction.b("", 14)) is IndirectReference)
        {
            IndirectReference reference = dictionary.ᜈ(PdfNamedAction.b("", 14)) as IndirectReference;
            ObjectDictionary target = reference.ᜅ() as ObjectDictionary;
            if (target != null && (target.ᜆ(PdfNamedAction.b("", 14)) || target.ᜆ(PdfNamedAction.b("", 14))))
            {
                IsRebuilt = true;
            }
        }
        else if (dictionary.ᜈ(PdfNamedAction.b("", 14)) is ObjectDictionary)
        {
            ObjectDictionary target = dictionary.ᜈ(PdfNamedAction.b("", 14)) as ObjectDictionary;
            if (target.ᜆ(PdfNamedAction.b("", 14)) || target.ᜆ(PdfNamedAction.b("", 14)))
            {
                IsRebuilt = true;
            }
        }
    }

    private void ReadDocumentInformation()
    {
        ObjectDictionary info = null;
        // The trailer entry is wrapped in an IndirectReference and resolved; a result that is not
        // a dictionary leaves info null.
        IPdfEntry infoEntry = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 19));
        if (infoEntry != null)
        {
            IndirectReference reference = new IndirectReference(infoEntry);
            info = TrailerWriter.ᜂ(reference) as ObjectDictionary;
        }
        // Applies only to encrypted documents whose catalog has XMP metadata. Each check writes an
        // XMP value into the info dictionary when the key is present, the XMP value is not empty
        // and it differs from the stored text. Checks run in order, and each one sees the writes
        // made by the ones before it.
        if (info != null && m_isEncrypted && Catalog.ᜉ() != null)
        {
            XmpMetadata metadata = Catalog.ᜉ();
            if (info.ᜆ(PdfNamedAction.b("", 19))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 19)) as FileNameEntry).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 19), new FileNameEntry(metadata.PDFSchema.ᜅ()));
            }
            // Only the first element of the XMP array is compared and copied.
            if (info.ᜆ(PdfNamedAction.b("", 19))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 19)) as FileNameEntry).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 19), new FileNameEntry(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (info.ᜆ(PdfNamedAction.b("", 19))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 19)) as FileNameEntry).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 19), new FileNameEntry(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 19))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 19)) as FileNameEntry).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 19), new FileNameEntry(metadata.BasicSchema.ᜌ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 19))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 19)) as FileNameEntry).ᜋ())
            {
                // The value is compared through its default ToString but stored with the format
                // argument.
                info.ᜀ(PdfNamedAction.b("", 19), new FileNameEntry(metadata.BasicSchema.ᜅ().ToString(PdfNamedAction.b("", 19))));
            }
            if (info.ᜆ(PdfNamedAction.b("", 19))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 19)) as FileNameEntry).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 19), new FileNameEntry(metadata.BasicSchema.ᜋ().ToString(PdfNamedAction.b("", 19))));
            }
        }
        // Caching the information here means the DocumentInformation getter returns it without
        // reading the trailer again.
        if (info != null)
        {
            m_documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ(info, ((IPdfReferenceHolder)m_documentInformation).ᜀ());
        }
    }

    private bool SetupEncryption()
    {
        bool result = false;
        ObjectDictionary trailer = CrossTable.ᜊ();
        ObjectDictionary encrypt = CrossTable.ᜇ();
        // A document counts as encrypted whenever an encrypt dictionary exists, unless that
        // dictionary holds the checked boolean entry set to false.
        bool isEncrypted = true;
        if (encrypt != null && encrypt.ᜆ(PdfNamedAction.b("", 12)))
        {
            isEncrypted = (encrypt.ᜈ(PdfNamedAction.b("", 12)) as BooleanObject).ᜃ();
        }
        if (encrypt != null && isEncrypted)
        {
            // Opening without a password tries the empty string instead.
            if (m_loadPassword == null)
            {
                m_loadPassword = string.Empty;
            }
            // The trailer's ID array is required, and its first element goes to the verifier
            // together with the password.
            IPdfEntry id = trailer.ᜈ(PdfNamedAction.b("", 12));
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 12));
            }
            ObjectArray idArray = id as ObjectArray;
            FileNameEntry firstId = idArray.ᜂ(0) as FileNameEntry;
            result = true;
            PasswordVerifier verifier = new PasswordVerifier();
            verifier.ᜁ(encrypt);
            if (!verifier.ᜀ(m_loadPassword, firstId))
            {
                // Close tears down the half-loaded document before the exception reaches the
                // constructor's caller.
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 12));
            }
            encrypt.ᜃ(false);
            // On success a PdfSecurity is installed with the verifier as its encryptor, and the
            // verifier is also handed to the cross table. The true result becomes m_isEncrypted.
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = verifier;
            base.ᜀ(security);
            CrossTable.ᜀ(verifier);
        }
        return result;
    }

    private ObjectDictionary GetFormDictionary()
    {
        // Null when the catalog entry is missing or does not resolve to a dictionary, which makes
        // Form return null.
        return TrailerWriter.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 5))) as ObjectDictionary;
    }

    private ObjectDictionary GetNamesDictionary()
    {
        // Null when the entry does not resolve to a dictionary; Attachments then returns null.
        return TrailerWriter.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 10))) as ObjectDictionary;
    }

    private void WriteDocument(DocumentWriter crossWriter)
    {
        crossWriter.ᜀ(this);
        // The label tree must be in the catalog before the cross table writes its objects, so that
        // the rebuilt labels are saved. The XRefSection built from the writer is handed to the
        // base class afterwards.
        if (m_isPageIndex)
        {
            BuildPageTree();
        }
        CrossTable.ᜅ(crossWriter);
        XRefSection section = new XRefSection(crossWriter);
        base.ᜀ(section);
    }

    private void CopyLoadedStream(DocumentWriter crossWriter)
    {
        // The whole source stream is buffered in memory from position 0 and passed to the writer
        // in one block. The length is cast to int for the read.
        long length = m_stream.Length;
        byte[] array = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(array, 0, (int)length);
        crossWriter.ᜀ(array);
    }

    /// <summary>
    /// Reads the whole stream and drops trailing zero bytes. Example: a 100-byte stream whose last
    /// 3 bytes are zero gives a 97-byte copy. The caller's stream is disposed, and the returned
    /// stream is left positioned at its end.
    /// </summary>
    private Stream GetSplittedStream(Stream s)
    {
        byte[] array = new byte[s.Length];
        s.Position = 0L;
        s.Read(array, 0, array.Length);
        int num = array.Length - 1;
        while (array[num] == 0)
        {
            num--;
        }
        byte[] array2 = new byte[num + 1];
        Array.Copy(array, array2, num + 1);
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(array2, 0, array2.Length);
        s.Dispose();
        return memoryStream;
    }

    #endregion
}
