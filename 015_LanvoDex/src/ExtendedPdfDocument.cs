/*
 * Loads an existing PDF from a file path, byte array or stream and, on open, builds a
 * PdfCrossTable over that stream and parses security, the catalog, document information, the
 * header lines and tagging. Form, attachments, bookmarks, conformance and document information are
 * built lazily from the catalog and cached in fields. Open must run first, because it sets
 * m_fileStream and the cross table that every other member reads. Save(Stream) either copies the
 * original bytes and appends an incremental save, or writes a full file through a temporary fresh
 * cross table. Update saves back into the source stream and, for path-opened files, copies the
 * result to disk.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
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
/// Holds the parsed document; CrossTable and Catalog are installed by Open, and most getters below
/// cache their wrapper on first use and return it afterward.
/// </summary>
internal class ExtendedPdfDocument : PdfDocumentBase, IDisposable
{
    #region Fileds

    /// <summary>
    /// Static cache shared by all instances, filled on the first ParseDocumentTypes call with seven
    /// header-line strings mapped to the indexes 0 to 6 used by its switch.
    /// </summary>
    private static Dictionary<string, int> BasicDocType;
    /// <summary>
    /// Stream the document was parsed from. ParseDocumentTypes, WriteOriginalData and Update read
    /// or write it, and Dispose closes it only when m_isExtended is true.
    /// </summary>
    private Stream m_fileStream;
    private PdfDocumentInformation m_documentInfo;
    /// <summary>
    /// Set only by the file-name and byte-array constructors, after the chained constructor has
    /// returned; it decides whether Dispose closes m_fileStream.
    /// </summary>
    private bool m_isExtended;
    /// <summary>
    /// Password checked by ParseSecurity, where null becomes an empty string. Only the
    /// stream-and-password constructor assigns it, and the other password constructors reach it by
    /// chaining.
    /// </summary>
    private string m_openPassword;
    private string m_password;
    private string m_fileName;
    private PdfFormWidget m_form;
    private bool m_isClosed;
    private PdfAttachmentCollection m_attachments;
    private PdfBookmarkCollection m_bookmarks;
    private PdfConformanceLevel m_pdfConformanceLevel;
    /// <summary>
    /// In-memory target of the first save that Update performs before it writes to m_fileStream.
    /// </summary>
    private MemoryStream mst = new MemoryStream();
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Filled by the PageNumber setter; hasPageNumbers makes the private Save call MergeNumberPage.
    /// </summary>
    private PdfPageNumberCollection pageNumberList;
    private bool hasPageNumbers;
    private bool isTagged;
    /// <summary>
    /// Result of ParseSecurity; Save compares it with Security.Enabled to decide whether an
    /// incremental update is possible.
    /// </summary>
    private bool isDocumentEncrypted;
    private PdfColorSpace colorSpace;
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets whether the document catalog marks the document as tagged.
    /// </summary>
    internal bool IsTagged
    {
        get
        {
            return isTagged;
        }
        set
        {
            isTagged = value;
        }
    }

    /// <summary>
    /// Return the page number object.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            // Each assignment appends to pageNumberList instead of replacing a value.
            // MergeNumberPage indexes that list by top-level kid, so the first value set labels
            // the first kid, the second value the next kid, and so on.
            if (pageNumberList == null)
                pageNumberList = new PdfPageNumberCollection();
            hasPageNumbers = true;
            pageNumberList.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the password given when the document was opened.
    /// </summary>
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
    /// Gets the attachments collection of the PDF document.
    /// </summary>
    /// <value>The attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Nothing is cached when the catalog has no such dictionary, so each call re-reads the
            // catalog and returns null until one exists. GetPdfAttachments creates a fresh
            // collection instead.
            if (m_attachments == null)
            {
                PdfDictionary attachments = GetAttachments();
                if (attachments != null)
                {
                    m_attachments = new PdfAttachmentCollection(attachments, CrossTable);
                    if (m_attachments != null)
                    {
                        Catalog.SetAttachments(m_attachments);
                    }
                }
            }
            return m_attachments;
        }
    }
    /// <summary>
    /// Gets the ColorSpace.
    /// </summary>
    public override PdfColorSpace Colorspace
    {
        get
        {
            // Any stored value other than RGB, CMYK or GrayScale reads back as RGB, and that
            // includes the field's value before the setter is ever called.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
                return colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            // Out-of-range values are stored as RGB, so setting any fourth enum value and reading
            // it back yields RGB.
            if (value != PdfColorSpace.RGB && value != PdfColorSpace.CMYK && value != PdfColorSpace.GrayScale)
                colorSpace = PdfColorSpace.RGB;
            else
                colorSpace = value;
        }
    }
    /// <summary>
    /// Gets the form. If the form isn't created returns null.
    /// </summary>
    /// <value>The form.</value>
    public override PdfForm Form
    {
        get
        {
            // Loaded once from the catalog. When the catalog has no form dictionary, null is
            // returned and the lookup is retried on the next call.
            if (m_form == null)
            {
                PdfDictionary form = GetFormDictionary();
                if (form != null)
                {
                    m_form = new PdfFormWidget(form, CrossTable);
                    if (m_form != null)
                    {
                        Catalog.SetForm(m_form);
                        // Unless the static PdfPageBase.SkipFieldParsing flag is set, ParseField
                        // runs once on every PdfPageWidget page right after Catalog.SetForm, and
                        // only when the form first loads.
                        if (!PdfPageBase.SkipFieldParsing)
                        {
                            // The pages are reached through CrossTable.Document, which Open and
                            // Save set to this instance.
                            for (int i = 0; i < (CrossTable.Document as ExtendedPdfDocument).Pages.Count; i++)
                            {
                                if ((CrossTable.Document as ExtendedPdfDocument).Pages[i] is PdfPageWidget)
                                {
                                    ((CrossTable.Document as ExtendedPdfDocument).Pages[i] as PdfPageWidget).ParseField();
                                }
                            }
                        }
                    }
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// Gets the bookmarks.
    /// </summary>
    /// <value>The bookmarks.</value>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When the catalog has the entry, the referenced dictionary is loaded into a
            // collection once. Without it, an empty collection is cached but not written into the
            // catalog, and it stays cached even if the entry appears later. GetPdfBookmarks is the
            // path that attaches a new collection.
            if (Catalog.ContainsKey(PdfNamedAction.b("", 12)))
            {
                if (m_bookmarks == null)
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 12))) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.Load();
                }
            }
            else if (m_bookmarks == null)
            {
                m_bookmarks = new PdfBookmarkCollection();
            }
            return m_bookmarks;
        }
    }

    /// <summary>
    /// Returns conformance level of given PDF document. 
    /// </summary>
    public override PdfConformanceLevel Conformance
    {
        get
        {
            // Only a level other than None is cached, so detection runs again on every call while
            // the result stays None.
            if (m_pdfConformanceLevel != PdfConformanceLevel.None)
                return m_pdfConformanceLevel;

            // Items that aren't dictionaries are skipped. The first item whose subtype name
            // matches sets Pdf_A1B, and a second match, which also needs a string in the document
            // information, sets Pdf_X1A2001; either match ends the loop.
            PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 11)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent.GetValue(PdfNamedAction.b("", 11)) as PdfName;
                    if (subtype.Value == PdfNamedAction.b("", 11))
                    {
                        m_pdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == PdfNamedAction.b("", 11) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 11)))
                    {
                        PdfString version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 11)) as PdfString;
                        if (version.Value == PdfNamedAction.b("", 11))
                        {
                            m_pdfConformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // With an array present, every result except Pdf_A1B, None included, returns here
            // without reading XMP. Pdf_A1B, or a missing array, falls through to the XMP scan,
            // which resets the level to None when it finds no match.
            if (outputIntents != null && m_pdfConformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return m_pdfConformanceLevel;

            string partName = PdfNamedAction.b("", 11);
            string conformanceName = PdfNamedAction.b("", 11);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Walks two levels below the xmpmeta element. A child matches either through its
            // partName and conformanceName attributes or, when its inner XML contains a marker,
            // through child elements with those names; the first match ends both loops.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[partName];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("", 11)
                        && conformanceAttribute.Value == PdfNamedAction.b("", 11))
                    {
                        m_pdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child.InnerXml.Contains(PdfNamedAction.b("", 11))
                        && child[partName].InnerText == PdfNamedAction.b("", 11)
                        && child[conformanceName].InnerText == PdfNamedAction.b("", 11))
                    {
                        m_pdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }
                if (found)
                    break;
            }
            if (!found)
                m_pdfConformanceLevel = PdfConformanceLevel.None;
            return m_pdfConformanceLevel;
        }
    }

    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedPdfDocument"/> class.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    public ExtendedPdfDocument(string fileName) : this(OpenFile(fileName))
    {
        // The chained stream constructor has already copied the file into a trimmed memory stream
        // and disposed the file handle, so m_fileStream is that copy. m_fileName lets Update write
        // the result back to disk.
        m_isExtended = true;
        m_fileName = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedPdfDocument"/> class.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="openPassword">The open password.</param>
    public ExtendedPdfDocument(string fileName, string openPassword)
        : this(OpenFile(fileName), openPassword)
    {
        // The chained stream-and-password constructor does no trimming, so m_fileStream stays the
        // file stream that OpenFile returned.
        m_isExtended = true;
        Password = openPassword;
        m_fileName = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedPdfDocument"/> class.
    /// </summary>
    /// <param name="data">The data.</param>
    public ExtendedPdfDocument(byte[] data) : this(OpenFile(data))
    {
        // As with the file-name constructor, m_fileStream ends up as a trimmed copy of the array,
        // and Dispose will close it.
        m_isExtended = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedPdfDocument"/> class.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="openPassword">The open password.</param>
    public ExtendedPdfDocument(byte[] data, string openPassword) : this(OpenFile(data), openPassword)
    {
        // Here m_fileStream is the MemoryStream that OpenFile built directly over the caller's
        // array.
        Password = openPassword;
        m_isExtended = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedPdfDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public ExtendedPdfDocument(Stream stream) 
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("257", 1));
        // The whole stream is copied without its trailing zero bytes and the caller's stream is
        // disposed, so the caller can't use it afterward. Dispose closes the copy only when a
        // file-name or byte-array constructor has set m_isExtended.
        Stream actualStream = this.TrimTrailingZeros(stream);
        Open(actualStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedPdfDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="openPassword">The open password.</param>
    public ExtendedPdfDocument(Stream stream, string openPassword)
    {
        // Both arguments are required, and unlike the one-argument constructor the caller's stream
        // itself is kept, without trimming or disposal.
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("270", 15));
        else if (openPassword == null)
            throw new ArgumentNullException(PdfNamedAction.b("270", 15));
        m_openPassword = openPassword;
        Open(stream);
    }

    #endregion

    /// <summary>
    /// Releases the document when it is collected.
    /// </summary>
    ~ExtendedPdfDocument()
    {
        // Runs the same cleanup as Dispose, including closing m_fileStream when m_isExtended is
        // set.
        this.Dispose(false);
    }

    #region Statick Methods
    /// <summary>
    /// A writable file is opened read-write while other openers may still read it, so Update can
    /// write back. If that open throws IOException, or the file is read-only, a read-only stream is
    /// returned and a later Update throws PdfException. A missing file raises ArgumentException.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException(PdfNamedAction.b("264", 9));

        if (File.Exists(fileName))
        {
            FileInfo fileInfo = new FileInfo(fileName);
            bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            if (!isReadOnly)
            {
                try
                {
                    return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    return fileInfo.OpenRead();
                }
            }
            else
            {
                return fileInfo.OpenRead();
            }
        }
        else
            throw new ArgumentException(PdfNamedAction.b("277", 9), PdfNamedAction.b("277", 9));
    }

    private static Stream OpenFile(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("299", 1));
        // MemoryStream over an existing array uses the caller's buffer and can't grow past its
        // length.
        return new MemoryStream(data);
    }
    #endregion        

    #region Public Method
    /// <summary>
    /// Updates PDF document.
    /// </summary>
    public void Update()
    {
        // Saves into mst first. If m_fileStream is writable, it is then saved again: incremental
        // mode appends after the stream's current end, and otherwise the whole file is rewritten
        // from offset zero through Save(Stream). A stream that isn't writable throws PdfException.
        Save(mst);
        if (m_fileStream.CanWrite)
        {
            using (PdfWriter writer = new PdfWriter(m_fileStream))
            {
                if (FileStructure.IncrementalUpdate)
                {
                    writer.Position = writer.Length;
                    Save(writer);
                }
                else
                {
                    writer.Position = 0;
                    Save(m_fileStream);
                }

                // For path-opened files, m_fileStream may be an in-memory copy, so the whole
                // updated stream is read back from offset zero and written into the file on disk.
                if (!string.IsNullOrEmpty(m_fileName))
                {
                    using (FileStream fileStream = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
                    {
                        int updatedFileSize = (int)m_fileStream.Length;
                        m_fileStream.Position = 0;
                        byte[] data = new byte[updatedFileSize];
                        m_fileStream.Read(data, 0, updatedFileSize);
                        fileStream.Write(data, 0, updatedFileSize);
                        fileStream.Flush();
                    }
                }
            }
        }
        else
            throw new PdfException(PdfNamedAction.b("299", 15));
    }

    /// <summary>
    /// Creates a form.
    /// </summary>
    public void CreateForm()
    {
        // Checks only the cached m_form, not the catalog. AddFields and GetForm read Form first,
        // which loads an existing form, so calling this directly on an unloaded document replaces
        // the catalog's form entry.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetValue(PdfNamedAction.b("319", 17), new PdfReferenceHolder(m_form));
            Catalog.SetForm(m_form);
        }
    }

    /// <summary>
    /// Gets a PDF attachment collection.
    /// </summary>
    public PdfAttachmentCollection GetPdfAttachments()
    {            
        // Always builds a new collection and attaches it through the catalog's names, so a
        // collection returned earlier is no longer the document's.
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.SetAttachmentsArray(m_attachments);
        return m_attachments;
    }
    
    /// <summary>
    /// Get document bookmarks.
    /// </summary>
    public PdfBookmarkCollection GetPdfBookmarks()
    {
        // Always replaces the catalog entry and the cached collection, so any loaded bookmarks are
        // discarded.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetValue(PdfNamedAction.b("343", 19), new PdfReferenceHolder(m_bookmarks)); 
        return m_bookmarks;
    }

    /// <summary>
    /// Saves PDF document.
    /// </summary>
    /// <param name="stream">The stream, where PDF pocument will be saved to.</param>
    public override void Save(Stream stream)
    {          
        PdfWriter writer = new PdfWriter(stream);
        try
        {
            // For example, an unencrypted file with Security.Enabled still false and
            // IncrementalUpdate true gets its original bytes copied and an incremental save
            // appended. Enabling security, changing the encryptor, or turning off incremental
            // update leads to a full rewrite instead.
            BeginSave();
            if (Security.Enabled == isDocumentEncrypted
                && (!isDocumentEncrypted || !Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate)
            {
                WriteOriginalData(writer);
                Save(writer);
            }
            else
            {
                // A full rewrite uses a fresh cross table over the same stream and encryption
                // dictionary. The original table is restored in the finally block even if saving
                // fails, so the instance keeps reading through it.
                PdfCrossTable crossTable = CrossTable;
                SetCrossTable(new PdfCrossTable(crossTable.Stream, crossTable.EncryptionDictionary));
                CrossTable.Document = this;
                try
                {
                    Save(writer);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
        }
        finally
        {
            ((IDisposable)writer).Dispose();
        }
    }
    #endregion
    #region Private Methods
    private void Open(Stream fileStream)
    {
        // Parsing needs random access, so a stream that can't both read and seek raises
        // ArgumentException.
        if (!fileStream.CanRead || !fileStream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("365", 16), PdfNamedAction.b("365", 16));
        m_fileStream = fileStream;
        SetMainObjectCollection(new PdfMainObjectCollection());
        m_sections = new PdfSectionCollection(this);
        // The cross table comes first because ParseSecurity reads its trailer and encryption
        // dictionary.
        PdfCrossTable crossTable = new PdfCrossTable(fileStream);
        crossTable.Document = this;
        SetCrossTable(crossTable);
        // Security is parsed before the catalog so that CrossTable already holds the encryptor
        // when the catalog and information objects are wrapped.
        isDocumentEncrypted = ParseSecurity();
        SetCatalog(CreateCatalog());
        // ParseDocumentInformation reads Catalog.Metadata and isDocumentEncrypted, so it must
        // follow both SetCatalog and ParseSecurity.
        ParseDocumentInformation();
        ParseDocumentTypes();
        ParseMarkInfo();
    }

    private void ParseMarkInfo()
    {
        // Nothing is set unless the catalog value is a PdfDictionary that contains the key. The
        // value found there becomes FileStructure.TaggedPdf.
        PdfDictionary dic = CrossTable.Catalog.GetValue(PdfNamedAction.b("386", 3)) as PdfDictionary;
        if (dic != null && dic.ContainsKey(PdfNamedAction.b("387", 3)))
        {
            PdfBoolean flag = dic.GetValue(PdfNamedAction.b("387", 3)) as PdfBoolean;
            FileStructure.TaggedPdf = flag.Value;
        }
    }

    private void ParseDocumentTypes()
    {
        // The reader is rewound to offset zero, so the stream's current position doesn't matter.
        // If the first line lacks the expected prefix, nothing changes; otherwise the second line
        // is looked up in BasicDocType.
        PdfReader fs = new PdfReader(m_fileStream);
        fs.Position = 0;
        string fileInfo = fs.ReadLine();
        if (!fileInfo.StartsWith(PdfNamedAction.b("411", 15)))
            return;
        fileInfo = fs.ReadLine();
        if (fileInfo == null)
            return;
        if (BasicDocType == null)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>(7);
            dict.Add(PdfNamedAction.b("427", 15), 0);
            dict.Add(PdfNamedAction.b("439", 15), 1);
            dict.Add(PdfNamedAction.b("452", 15), 2);
            dict.Add(PdfNamedAction.b("466", 15), 3);
            dict.Add(PdfNamedAction.b("480", 15), 4);
            dict.Add(PdfNamedAction.b("493", 15), 5);
            dict.Add(PdfNamedAction.b("505", 15), 6);
            BasicDocType = dict;
        }
        int docType;
        if (BasicDocType.TryGetValue(fileInfo, out docType))
        {
            switch (docType)
            {
                // For example, a second line mapped to 0 sets version 1.4. Index 3 also turns off
                // incremental update, so later saves rewrite the whole file. A line missing from
                // the table leaves FileStructure unchanged.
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
    }

    private PdfCatalog CreateCatalog()
    {
        // Wraps the parsed catalog dictionary in a PdfCatalog and passes both to
        // PdfObjects.ReplaceObject, then checks the wrapper for tagging.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.Catalog);
        PdfObjects.ReplaceObject(CrossTable.Catalog, catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            CheckTagged(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// The entry may be a reference holder or a direct dictionary. When either key is present in
    /// the resolved dictionary, IsTagged is set, whatever that key's value is.
    /// </summary>
    private void CheckTagged(PdfDictionary catalog)
    {
        if (!catalog.ContainsKey(PdfNamedAction.b("", 2)))
            return;
        PdfDictionary markInfo = null;
        if (catalog.GetValue(PdfNamedAction.b("", 2)) is PdfReferenceHolder)
        {
            PdfReferenceHolder reference = catalog.GetValue(PdfNamedAction.b("", 2)) as PdfReferenceHolder;
            markInfo = reference.Object as PdfDictionary;
        }
        else if (catalog.GetValue(PdfNamedAction.b("", 2)) is PdfDictionary)
        {
            markInfo = catalog.GetValue(PdfNamedAction.b("", 2)) as PdfDictionary;
        }
        if (markInfo != null
            && (markInfo.ContainsKey(PdfNamedAction.b("", 2)) || markInfo.ContainsKey(PdfNamedAction.b("", 2))))
        {
            IsTagged = true;
        }
    }

    /// <summary>
    /// Returns true only when an encryption dictionary exists, its flag allows it and the password
    /// check passes; in that case an encryptor is installed on both Security and CrossTable.
    /// </summary>
    private bool ParseSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encrypt = CrossTable.EncryptionDictionary;
        bool encryptMetadata = true;
        // encryptMetadata defaults to true when the entry is absent. When the flag is false, the
        // document is handled as unencrypted and no encryptor is installed.
        if (encrypt != null && encrypt.ContainsKey(PdfNamedAction.b("", 12)))
        {
            encryptMetadata = (encrypt.GetValue(PdfNamedAction.b("", 12)) as PdfBoolean).Value;
        }
        if (encrypt != null && encryptMetadata)
        {
            if (m_openPassword == null)
                m_openPassword = string.Empty;
            // The trailer entry must be a non-empty array, otherwise PdfDocumentException is
            // thrown. Its first item is passed with the password to CheckPassword.
            IPdfPrimitive id = trailer.GetValue(PdfNamedAction.b("", 12));
            if (id == null)
                throw new PdfDocumentException(PdfNamedAction.b("682", 12));

            PdfArray array = id as PdfArray;
            if (array == null || array.Count == 0)
                throw new PdfDocumentException(PdfNamedAction.b("682", 12));
            PdfString firstId = array.GetItem(0) as PdfString;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            encryptor.ReadFrom(encrypt);
            // On a wrong password the document is closed, with its stream, before the exception
            // leaves the constructor.
            if (!encryptor.CheckPassword(m_openPassword, firstId))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 12));
            }
            encrypt.SetEncrypt(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return encrypted;
    }

    /// <summary>
    /// Parse document Basic Information.
    /// </summary>
    private void ParseDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.Trailer.GetValue(PdfNamedAction.b("", 9));
        if (infoEntry != null)
        {
            PdfReferenceHolder rh = new PdfReferenceHolder(infoEntry);
            info = PdfCrossTable.Dereference(rh) as PdfDictionary;
        }
        // Applies only to encrypted documents that have catalog XMP metadata. Each of six XMP
        // values (keywords, first creator, title, creator tool, create and modify dates)
        // overwrites an info entry that already exists when the XMP value is non-empty and differs
        // from it.
        if (info != null && isDocumentEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata xmpMetadata = Catalog.Metadata;
            if (info.ContainsKey(PdfNamedAction.b("", 9))
                && xmpMetadata.PDFSchema != null
                && xmpMetadata.PDFSchema.Keywords != string.Empty
                && xmpMetadata.PDFSchema.Keywords != (info.GetValue(PdfNamedAction.b("", 9)) as PdfString).Value)
            {
                info.SetProperty(PdfNamedAction.b("", 9), new PdfString(xmpMetadata.PDFSchema.Keywords));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 9))
                && xmpMetadata.DublinCoreSchema.Creator.Items != null
                && xmpMetadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && xmpMetadata.DublinCoreSchema.Creator.Items[0] != (info.GetValue(PdfNamedAction.b("", 9)) as PdfString).Value)
            {
                info.SetProperty(PdfNamedAction.b("", 9), new PdfString(xmpMetadata.DublinCoreSchema.Creator.Items[0]));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 9))
                && xmpMetadata.DublinCoreSchema != null
                && xmpMetadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && xmpMetadata.DublinCoreSchema.Title.DefaultText != (info.GetValue(PdfNamedAction.b("", 9)) as PdfString).Value)
            {
                info.SetProperty(PdfNamedAction.b("", 9), new PdfString(xmpMetadata.DublinCoreSchema.Title.DefaultText));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 9))
                && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.CreatorTool != string.Empty
                && xmpMetadata.BasicSchema.CreatorTool != (info.GetValue(PdfNamedAction.b("", 9)) as PdfString).Value)
            {
                info.SetProperty(PdfNamedAction.b("", 9), new PdfString(xmpMetadata.BasicSchema.CreatorTool));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 9))
                && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.CreateDate.ToString() != string.Empty
                && xmpMetadata.BasicSchema.CreateDate.ToString() != (info.GetValue(PdfNamedAction.b("", 9)) as PdfString).Value)
            {
                DateTime createDate = xmpMetadata.BasicSchema.CreateDate;
                info.SetProperty(PdfNamedAction.b("", 9), new PdfString(createDate.ToString(PdfNamedAction.b("601", 9))));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 9))
                && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && xmpMetadata.BasicSchema.ModifyDate.ToString() != (info.GetValue(PdfNamedAction.b("", 9)) as PdfString).Value)
            {
                DateTime modifyDate = xmpMetadata.BasicSchema.ModifyDate;
                info.SetProperty(PdfNamedAction.b("", 9), new PdfString(modifyDate.ToString(PdfNamedAction.b("601", 9))));
            }
        }
        if (info != null)
        {
            // The information dictionary is wrapped, and the wrapper's element is passed to
            // PdfObjects.ReplaceObject together with the parsed dictionary.
            m_documentInfo = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReplaceObject(info, ((IPdfWrapper)m_documentInfo).GetElement());
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> list)
    {
        // An empty list leaves the form untouched. Otherwise Form loads an existing form before
        // CreateForm is considered, and each field is then added together with the given page.
        if (list.Count > 0 && Form == null)
        {
            CreateForm();
        }
        for (int i = 0, count = list.Count; i < count; i++)
        {
            PdfField field = list[i];
            Form.Fields.Add(field, page);
        }
    }


    internal override PdfPageBase ClonePage(PdfDocumentBase target_doc, PdfPageBase page, List<PdfArray> clonedFields)
    {
        // Delegates to the page collection, which performs the clone into target_doc.
        return Pages.ClonePage(target_doc, page, clonedFields);
    }

    /// <summary>
    /// Gets the Document information.
    /// </summary>
    /// <value>The doc info.</value>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Usually already set by ParseDocumentInformation during Open. If the trailer has no
            // dictionary there, the base class supplies the information object.
            if (m_documentInfo == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary info = PdfCrossTable.Dereference(trailer.GetValue(PdfNamedAction.b("556", 12))) as PdfDictionary;
                if (info != null)
                {
                    m_documentInfo = new PdfDocumentInformation(info, Catalog);
                }
                else
                {
                    m_documentInfo = base.DocumentInformation;
                }
            }
            return m_documentInfo;
        }
    }

    internal override PdfForm GetForm()
    {
        // Returns the existing form or a newly created one.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            CreateForm();
        }
        return Form;
    }

    /// <summary>
    /// Releases the document.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);            
    }
    void System.IDisposable.Dispose()
    {
        this.Dispose();
    }
    /// <summary>
    /// m_isClosed makes repeated calls do nothing, whether they come from Close, Dispose or the
    /// finalizer. The stream is closed only for file-name and byte-array instances, and cached
    /// wrappers are released.
    /// </summary>
    private void Dispose(bool isDisposing)
    {
        if (!m_isClosed)
        {
            m_isClosed = true;
            if (m_isExtended)
                m_fileStream.Close();
            m_fileStream = null;
            m_form = null;
            MPages = null;
            m_bookmarks = null;
        }
    }

    /// <summary>
    /// Closes the specified document.
    /// </summary>
    /// <param name="closeStream">if set to <c>true</c>, stream will be closed.</param>
    public override void Close(bool closeStream)
    {
        // Clears the sections, lets the base class close with the given flag, then disposes.
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }

    /// <summary>
    /// Clones the object.
    /// </summary>
    /// <returns>Cloned object.</returns>
    public override object Clone()
    {
        // Shallow copy: the clone shares the stream, cross table and cached wrappers, so disposing
        // either copy closes the shared stream when m_isExtended is set.
        return this.MemberwiseClone();
    }

    internal void MergeNumberPage()
    {
        // Rebuilds the catalog's page-label dictionary with a new array of start-index and label
        // pairs, one pair per top-level kid. For example, kids holding 3 and 2 pages give the
        // pairs 0 with the first label and 3 with the second.
        PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.b("514", 4)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty(PdfNamedAction.b("514", 4), pageLabels);
        }
        PdfArray nums = new PdfArray();
        pageLabels.SetProperty(PdfNamedAction.b("515", 4), nums);
        IPdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.b("", 4));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.b("", 4)) as PdfArray;
        int pageIndex = 0;

        for (int index = 0; index < kids.Count; index++)
        {
            // A null entry gets a default PdfPageNumber. The index advances by the number of pages
            // in each kid's own array.
            PdfPageNumber pageNumber = pageNumberList[index];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();
            nums.Add(new PdfNumber(pageIndex));
            PdfReferenceHolder kidReference = kids.GetItem(index) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidKids = kid.GetValue(PdfNamedAction.b("", 4)) as PdfArray;
            pageIndex += kidKids.Count;
            nums.Add(((IPdfWrapper)pageNumber).GetElement());
        }
    }

    private void Save(PdfWriter writer)
    {
        // Page labels are merged before CrossTable.Save so that they are written, and the save
        // state records this writer afterward.
        writer.SetDocument(this);
        if (hasPageNumbers)
        {
            MergeNumberPage();
        }
        CrossTable.Save(writer);
        SetSaveState(new PdfSaveState(writer));
    }

    private void WriteOriginalData(PdfWriter writer)
    {
        // Copies the whole current stream from offset zero, so the incremental save that follows
        // is appended after an exact copy of the original file.
        long length = m_fileStream.Length;
        byte[] data = new byte[length];
        m_fileStream.Position = 0;
        m_fileStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    private Stream TrimTrailingZeros(Stream stream)
    {
        // Scans back from the last byte past zero bytes. For example, bytes ending 0x0A, 0, 0 keep
        // everything through 0x0A, and an all-zero stream yields an empty copy. The returned
        // stream's position is left at its end.
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (last >= 0 && data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        return result;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog root = Catalog;
        // Returns null when the catalog entry is missing or doesn't resolve to a dictionary.
        return PdfCrossTable.Dereference(root.GetValue(PdfNamedAction.b("", 16))) as PdfDictionary;
    }

    /// <summary>
    /// Get Document attachments.
    /// </summary>
    /// <returns></returns>
    private PdfDictionary GetAttachments()
    {
        PdfCatalog root = Catalog;
        // Returns null when the catalog entry is missing or doesn't resolve to a dictionary; the
        // Attachments getter relies on this.
        return PdfCrossTable.Dereference(root.GetValue(PdfNamedAction.b("386", 9))) as PdfDictionary;
    }

    #endregion
    #region Document readonly properties
    /// <summary>
    /// Gets whether the document is encrypted.
    /// </summary>
    /// <value></value>
    internal override bool IsEncrypted
    {
        get
        {
            // Fixed at open time from ParseSecurity. Later security changes don't update it, so
            // Save can detect them.
            return isDocumentEncrypted;
        }
    }
    #endregion
}
