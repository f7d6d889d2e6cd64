/*
 * Loads an existing PDF from a file, byte array or stream, decrypts it when an active encryption
 * dictionary is present and the password matches, and exposes its form, bookmarks, attachments,
 * document information and conformance level as objects built lazily from the catalog. Load runs
 * in a fixed order: header and sections, cross table, encryptor, catalog, info synchronization,
 * version check and tagged flag. Save either copies the loaded bytes and appends an incremental
 * update, or rewrites everything through a temporary cross table when security changed or
 * incremental update is off. SaveToFile also writes the result back to the source file. Dispose
 * closes the loaded stream only when a file-name or byte-array constructor created it.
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

/// <summary>
/// Represents a loaded PDF document.
/// </summary>
internal class SecuredPdfDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Version tokens matched by CheckVersion; the index of a match picks the PdfVersion there, so
    /// the order of this array must stay aligned with that switch.
    /// </summary>
    private static readonly string[] knownVersions = new string[] { "", "", "", "", "", "", "" };

    /// <summary>
    /// LoadEncryptor replaces a null value with an empty string before checking it.
    /// </summary>
    private string m_password;
    /// <summary>
    /// The stream Load parsed; CopyLoadedStream and SaveToFile read it back from position 0, so it
    /// must stay open and seekable for the document's lifetime.
    /// </summary>
    private Stream m_loadedStream;
    private bool m_isEncrypted;
    private PdfFormWidget m_formWidget;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// Set by the file-name and byte-array constructors, which create the stream themselves, so
    /// that Dispose closes it.
    /// </summary>
    private bool m_closeStream;
    private bool m_disposed;
    private PdfDocumentInformation m_info;
    /// <summary>
    /// Scratch target that SaveToFile saves into before writing the loaded stream.
    /// </summary>
    private MemoryStream m_tempStream = new MemoryStream();
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachmentCollection;
    private string m_title;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; SaveDocument then rebuilds the page label tree from
    /// m_pageNumbers.
    /// </summary>
    private bool m_pageNumbersChanged;
    /// <summary>
    /// Set by CheckNameTree when the catalog's name tree has one of the keys it looks for.
    /// </summary>
    private bool m_isDirty;
    private string m_filePath;
    /// <summary>
    /// Cached result of ConformanceLevel; None means the getter scans again on the next read.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;
    #endregion

    #region Properties

    internal bool IsDirty
    {
        get
        {
            return m_isDirty;
        }
        set
        {
            m_isDirty = value;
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
        // Each assignment appends to the collection instead of replacing an entry, and marks the
        // page label tree for rebuilding on the next save.
        set
        {
            if (m_pageNumbers == null)
            {
                m_pageNumbers = new PdfPageNumberCollection();
            }
            m_pageNumbersChanged = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string Title
    {
        get
        {
            return m_title;
        }
        set
        {
            m_title = value;
        }
    }

    /// <summary>
    /// Gets attachments in the PDF document.
    /// </summary>
    /// <value>The attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once from the catalog's names dictionary and registered with the catalog. When
            // there is no such dictionary, null is returned and the field stays null, so later
            // reads check again.
            if (m_attachmentCollection == null)
            {
                PdfDictionary dic = GetNames();
                if (dic != null)
                {
                    m_attachmentCollection = new PdfAttachmentCollection(dic, CrossTable);
                    Catalog.Register(m_attachmentCollection);
                }
            }
            return m_attachmentCollection;
        }
    }

    /// <summary>
    /// Gets or sets the color space for the document.
    /// </summary>
    /// <value>The color space.</value>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only GrayScale and CMYK are kept; any other value is stored and reported as RGB.
            if (m_colorSpace == PdfColorSpace.GrayScale || m_colorSpace == PdfColorSpace.CMYK)
                return m_colorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
                m_colorSpace = value;
            else
                m_colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Gets the document form.
    /// </summary>
    /// <value>The document form.</value>
    public override PdfForm Form
    {
        get
        {
            // Built once from the catalog's form dictionary and registered with the catalog.
            // Unless the global skip flag is set, every widget page of the document that owns the
            // form's cross table then synchronizes its fields. Returns null when the catalog has
            // no form dictionary.
            if (m_formWidget == null)
            {
                PdfDictionary acroForm = GetAcroForm();
                if (acroForm != null)
                {
                    m_formWidget = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.Register(m_formWidget);
                    if (!PdfPageBase.SkipFieldSynchronization)
                    {
                        SecuredPdfDocument document = m_formWidget.CrossTable.GetDocument() as SecuredPdfDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                                (document.Pages[i] as PdfPageWidget).SynchronizeFields();
                        }
                    }
                }
            }
            return m_formWidget;
        }
    }

    /// <summary>
    /// Get the bookmarks
    /// </summary>
    /// <value>The bookmarks.</value>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When the catalog has the entry, the dereferenced dictionary is wrapped and all
            // bookmarks are resolved at once. Otherwise CreateBookmarks links a new empty
            // collection into the catalog, so reading this property adds that entry.
            if (null == m_bookmarks)
            {
                if (Catalog.ContainsKey(""))
                {
                    PdfDictionary d = PdfCrossTable.Dereference(Catalog.GetValue("")) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(d, CrossTable);
                    m_bookmarks.ResolveAllBookmarks();
                }
                else m_bookmarks = CreateBookmarks();
            }
            return m_bookmarks;
        }
    }

    /// <summary>
    /// Gets the value that indicates the document conformance level.
    /// </summary>
    /// <value>The value that indicates the document conformance level.</value>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level found earlier is returned without scanning again.
            if (m_conformanceLevel != PdfConformanceLevel.None)
            {
                return m_conformanceLevel;
            }
            // Scans the output intents in order. The first intent with one subtype gives PDF/A-1b.
            // Another subtype, together with a matching version entry in the document information,
            // gives PDF/X-1a:2001. Elements that are not dictionaries are skipped.
            PdfArray outputIntents = Catalog.GetValue("") as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent.GetValue("") as PdfName;
                    if (subtype.Value == "")
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        PdfString version = DocumentInformation.Dictionary.GetValue("") as PdfString;
                        if (version.Value == "")
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // With output intents present, any result other than PDF/A-1b, including None, is
            // returned without the XMP check.
            if (outputIntents != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return m_conformanceLevel;
            }
            string strpart = "rdf";
            string strdescription = "description";
            // Looks two levels into the XMP metadata for either an attribute pair or an element
            // pair naming the RDF description; the first match sets PDF/A-1b.
            XmlElement elem = DocumentInformation.XmpMetadata.Xmpmeta;
            bool metapresent = false;
            foreach (XmlNode node in elem.ChildNodes)
            {
                foreach (XmlNode n in node.ChildNodes)
                {
                    XmlAttribute a = n.Attributes[strpart];
                    XmlAttribute s = n.Attributes[strdescription];
                    if (a != null && s != null && a.Value == "Description" && s.Value == "")
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        metapresent = true;
                        break;
                    }
                    if (n.InnerXml.Contains("RDFDescription")
                        && n[strpart].InnerText == "RDF"
                        && n[strdescription].InnerText == "Description")
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        metapresent = true;
                        break;
                    }
                }
                if (metapresent)
                    break;
            }
            // Without an XMP match the level is reset to None, so a PDF/A-1b result from the
            // output intents is kept only when the XMP check also succeeds.
            if (!metapresent)
            {
                m_conformanceLevel = PdfConformanceLevel.None;
            }
            return m_conformanceLevel;
        }
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <value>The document information.</value>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // SynchronizeDocumentInfo normally fills this during Load. This fallback reads the
            // trailer entry and uses the base class's default information when the trailer has
            // none.
            if (m_info == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = PdfCrossTable.Dereference(trailer.GetValue("")) as PdfDictionary;
                if (info == null)
                    m_info = base.DocumentInformation;
                else
                    m_info = new PdfDocumentInformation(info, Catalog);
            }
            return m_info;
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

    #region Constructors (public)

    /// <summary>
    /// Initializes a new instance of the <see cref="SecuredPdfDocument"/> class.
    /// </summary>
    /// <param name="fileName">File name.</param>
    public SecuredPdfDocument(string fileName)
        : this(GetFileStream(fileName))
    {
        // The document opened this file stream, so Dispose closes it. The path lets SaveToFile
        // write the result back.
        m_closeStream = true;
        m_filePath = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SecuredPdfDocument"/> class.
    /// </summary>
    /// <param name="fileName">File name.</param>
    /// <param name="password">Password to be used if decryption is needed.</param>
    public SecuredPdfDocument(string fileName, string password)
        : this(GetFileStream(fileName), password)
    {
        m_closeStream = true;
        Title = password;
        m_filePath = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SecuredPdfDocument"/> class.
    /// </summary>
    /// <param name="bytes">PDF contents in bytes.</param>
    public SecuredPdfDocument(byte[] bytes)
        : this(GetMemoryStream(bytes))
    {
        // The memory stream was created here, so Dispose closes it.
        m_closeStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SecuredPdfDocument"/> class.
    /// </summary>
    /// <param name="bytes">PDF contents in bytes.</param>
    /// <param name="password">Password to be used if decryption is needed.</param>
    public SecuredPdfDocument(byte[] bytes, string password)
        : this(GetMemoryStream(bytes), password)
    {
        Title = password;
        m_closeStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SecuredPdfDocument"/> class.
    /// </summary>
    /// <param name="stream">PDF stream.</param>
    public SecuredPdfDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        // ConvertStream copies the content into a new memory stream without trailing zero bytes
        // and disposes the caller's stream, so the caller must not use that stream afterwards.
        Stream copyStream = ConvertStream(stream);
        Load(copyStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SecuredPdfDocument"/> class.
    /// </summary>
    /// <param name="stream">PDF stream.</param>
    /// <param name="password">Password to be used if decryption is needed.</param>
    public SecuredPdfDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }

        // A null password is rejected here, while the password-less constructors reach
        // LoadEncryptor with null, which becomes an empty string.
        if (password == null)
        {
            throw new ArgumentNullException("");
        }
        m_password = password;
        // Unlike the single-argument overload, the caller's stream is parsed in place and kept,
        // and it is not closed on Dispose.
        Load(stream);
    }

    ~SecuredPdfDocument()
    {
        // Runs the same cleanup as Dispose when Dispose was never called.
        this.Dispose(false);
    }

    #endregion

    #region create private

    private static Stream GetFileStream(string fileName)
    {
        FileInfo info;
        bool flag;
        if (fileName == null)
        {
            throw new ArgumentNullException("");
        }
        // Opens the file read-write with shared reading so SaveToFile can write back. A read-only
        // file, or an IOException while opening for writing, falls back to a read-only stream. A
        // missing file throws ArgumentException.
        if (File.Exists(fileName))
        {
            info = new FileInfo(fileName);
            flag = (info.Attributes & FileAttributes.ReadOnly) != 0;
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
        throw new ArgumentException("", "");
    }

    private static Stream GetMemoryStream(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException("");
        }
        // The stream is backed by the caller's array and has a fixed capacity.
        MemoryStream stream = new MemoryStream(bytes);
        return stream;

    }

    #endregion

    #region Save

    /// <summary>
    /// Saves the document back into the loaded stream and, when loaded from a file, into that file.
    /// </summary>
    public void SaveToFile()
    {
        // Save first writes the full document into the scratch stream; that also runs
        // PrepareForSave before the loaded stream is touched.
        Save(m_tempStream);
        if (!m_loadedStream.CanWrite)
        {
            throw new PdfException("Write filed!");
        }

        using (PdfWriter writer = new PdfWriter(m_loadedStream))
        {
            // An incremental update appends objects and a new trailer after the existing bytes.
            // Otherwise the whole document is rewritten from position 0 through Save.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                SaveDocument(writer);
            }
            else
            {
                writer.Position = 0;
                this.Save(m_loadedStream);
            }

            // Documents loaded from bytes or a stream have no path, so only the loaded stream is
            // updated.
            if (string.IsNullOrEmpty(m_filePath))
                return;

            // Copies the entire loaded stream into the source file.
            Stream st = new FileStream(m_filePath, FileMode.Open, FileAccess.Write);
            try
            {
                int len = (int)m_loadedStream.Length;
                m_loadedStream.Position = 0;
                byte[] buffer = new byte[len];
                m_loadedStream.Read(buffer, 0, len);
                st.Write(buffer, 0, len);
                st.Flush();
            }
            finally
            {
                if (st != null)
                    st.Dispose();
            }
        }
    }

    /// <summary>
    /// Saves the PDF document.
    /// </summary>
    /// <param name="stream"> The output stream </param>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            this.PrepareForSave();
            // A rebuild is needed when encryption is switched on or off compared with load time,
            // when the encryptor's settings changed, or when incremental update is off. Example:
            // loaded unencrypted, then Security enabled, gives true != false, so the document is
            // rebuilt.
            bool rebuild = Security.Enabled != m_isEncrypted
                || (m_isEncrypted && Security.Encryptor.HasChanged())
                || !FileStructure.IncrementalUpdate;
            if (!rebuild)
            {
                // Without a rebuild, the original bytes are copied unchanged and only the update
                // section is appended after them.
                CopyLoadedStream(writer);
                SaveDocument(writer);
                return;
            }

            PdfCrossTable crossTable = CrossTable;
            // A fresh cross table over the same source stream and encryption dictionary makes
            // every object be written anew. The original table is restored in finally, even when
            // saving throws.
            base.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
            CrossTable.SetDocument(this);
            try
            {
                SaveDocument(writer);
            }
            finally
            {
                base.SetCrossTable(crossTable);
            }
        }
    }

    private void SaveDocument(PdfWriter writer)
    {
        // Page labels are rebuilt before the cross table is written so the new label tree is
        // included. The trailer is written last, after all objects.
        writer.Document = this;
        if (m_pageNumbersChanged)
        {
            RebuildPageList();
        }
        CrossTable.Save(writer);
        PdfTrailerWriter trailerWriter = new PdfTrailerWriter(writer);
        base.SaveTrailer(trailerWriter);
    }

    private void CopyLoadedStream(PdfWriter writer)
    {
        // Reads the whole loaded stream into one array and writes it as the start of the output.
        long length = m_loadedStream.Length;
        byte[] bytes = new byte[length];
        m_loadedStream.Position = 0;
        m_loadedStream.Read(bytes, 0, (int)length);
        writer.Write(bytes);
    }

    #endregion

    #region Form, bookmarks and attachments

    /// <summary>
    /// Creates the form if the document has none.
    /// </summary>
    public void EnsureForm()
    {
        // Checks only the cached widget. It creates an empty form, links it from the catalog by
        // reference and registers it so it is saved.
        if (m_formWidget == null)
        {
            this.m_formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("", new PdfReference(m_formWidget));
            Catalog.Register(m_formWidget);
        }
    }

    /// <summary>
    /// Creates a new attachment collection
    /// </summary>
    /// <returns>PdfAttachmentCollection object</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any existing collection and installs it as the embedded files of the names
        // dictionary, which is created when the catalog has none.
        m_attachmentCollection = new PdfAttachmentCollection();
        Catalog.CreateNamesIfNone();
        Catalog.Names.SetEmbeddedFiles(m_attachmentCollection);
        return m_attachmentCollection;
    }

    /// <summary>
    /// Initialize the bookmarks
    /// </summary>
    /// <returns>PdfBookmarkCollection object</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces the catalog entry, so any bookmarks it held are no longer linked from the
        // catalog.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("", new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// Add a form field
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        // An empty list changes nothing. Otherwise a form is created if needed, and the fields are
        // added to the page in list order.
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                this.EnsureForm();
            }

            int index = 0;
            int count = fields.Count;

            while (index < count)
            {
                PdfField f = fields[index];
                Form.Fields.AddField(f, page);
                index = index + 1;
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> ImportPageCollection)
    {
        // Delegates to the page collection, which performs the import into doc.
        return this.Pages.ClonePage(doc, page, ImportPageCollection);
    }

    internal override PdfForm GetForm()
    {
        // Ensures a form exists, then returns it through Form, which is non-null once EnsureForm
        // has set the cached widget.
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
        {
            this.EnsureForm();
        }
        return Form;
    }

    private PdfDictionary GetAcroForm()
    {
        PdfCatalog catalog = Catalog;
        // Dereferencing accepts both direct and indirect entries. The result is null when the
        // entry is missing or is not a dictionary.
        return PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
    }

    private PdfDictionary GetNames()
    {
        PdfCatalog catalog = Catalog;
        // Same lookup as GetAcroForm, for the catalog's names dictionary.
        return PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
    }

    #endregion

    #region Dispose
    /// <summary>
    /// Performs memory cleaning associated with the document
    /// and marks this document as disposed.
    /// </summary>
    /// <param name="disposing">Indicates whether managed resources should
    /// be released or not.</param>
    private void Dispose(bool disposing)
    {
        // The flag is set before any cleanup, so repeated calls, including the finalizer after an
        // explicit Dispose, do nothing.
        if (this.m_disposed)
        {
            return;
        }
        m_disposed = true;
        if (m_closeStream)
        {
            m_loadedStream.Close();
        }
        // Clearing these references makes later use of pages, form or bookmarks on a disposed
        // document fail instead of reading a closed stream.
        m_loadedStream = null;
        m_formWidget = null;
        MPages = null;
        m_bookmarks = null;
    }

    #region IDisposable Members

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        // Cleanup is done, so the finalizer does not need to run.
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    #endregion
    #endregion

    #region Close
    /// <summary>
    /// Close the document.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> [disposing].</param>
    public override void Close(bool disposing)
    {
        // Sections are dropped and the base class closes before Dispose releases the loaded
        // stream.
        this.m_sections = null;
        base.Close(disposing);
        this.Dispose();
    }

    #endregion

    #region public method
    /// <summary>
    /// Creates a shallow copy of the document.
    /// </summary>
    /// <returns>The copy.</returns>
    public override object Clone()
    {
        // The copy shares the loaded stream, the cross table and every cached object with this
        // document, so disposing either one affects both.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page label number tree from the page numbers.
    /// </summary>
    internal void RebuildPageList()
    {
        // Reuses the catalog's labels dictionary or creates one. The numbers array is replaced, so
        // earlier label entries are discarded.
        PdfDictionary pgLabels = Catalog.GetValue("") as PdfDictionary;
        if (pgLabels == null)
        {
            pgLabels = new PdfDictionary();
            Catalog.SetValue("", pgLabels);
        }
        PdfArray nums = new PdfArray();
        pgLabels.SetValue("", nums);
        IPdfPrimitive pagesEntry = Catalog.GetValue("");
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetValue("") as PdfArray;
        int i = 0;
        int y = 0;
        // For each kid of the root pages node, adds the index of the kid's first page, then the
        // label collected at the same position, or a default label when that entry is null.
        // Example: kids holding 3 and 2 pages give [0, label0, 3, label1]. m_pageNumbers is
        // indexed by kid position.
        while (y < kids.Count)
        {
            PdfPageNumber pageNumberEntry = m_pageNumbers[y];
            if (pageNumberEntry == null)
            {
                pageNumberEntry = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(i));
            PdfReference kidReference = kids.GetElement(y) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue("") as PdfArray;
            i += kidPages.Count;
            nums.Add(((IPdfWrapper)pageNumberEntry).Element);
            y++;
        }
    }

    #endregion

    #region Load

    private void Load(Stream stream)
    {
        // The cross table and CheckVersion both reposition the stream, so it must be seekable and
        // readable.
        if (!stream.CanSeek)
            throw (new ArgumentException("", ""));
        if (!stream.CanRead)
            throw (new ArgumentException("", ""));
        m_loadedStream = stream;
        PdfDocumentHeader header = new PdfDocumentHeader();
        base.SetHeader(header);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable xref = new PdfCrossTable(stream);
        xref.SetDocument(this);
        base.SetCrossTable(xref);
        // The encryptor is installed on the cross table before the catalog is read.
        // SynchronizeDocumentInfo runs after both, because it depends on m_isEncrypted and on the
        // catalog's metadata.
        m_isEncrypted = LoadEncryptor();
        base.SetCatalog(LoadCatalog());
        SynchronizeDocumentInfo();
        CheckVersion();
        LoadTaggedPdf();
    }

    private void LoadTaggedPdf()
    {
        // Copies the MarkInfo Marked flag into FileStructure.TaggedPdf; without MarkInfo or
        // Marked, the default is left unchanged.
        PdfDictionary dictionary = CrossTable.GetRoot().GetValue("MarkInfo") as PdfDictionary;
        if (dictionary == null)
        {
            return;
        }
        if (dictionary.ContainsKey("Marked"))
        {
            PdfBoolean isTagged = dictionary.GetValue("Marked") as PdfBoolean;
            FileStructure.TaggedPdf = isTagged.Value;
        }
    }

    /// <summary>
    /// Check PDF version.
    /// </summary>
    private void CheckVersion()
    {
        string header = null;
        // Reads from the start of the file with its own reader. The first token must start with
        // "%PDF-", and the next token is matched against knownVersions. An unknown token keeps the
        // default version.
        PdfReader r = new PdfReader(m_loadedStream);
        r.Position = 0;
        header = r.GetNextToken();
        if (!header.StartsWith("%PDF-"))
        {
            return;
        }
        header = r.GetNextToken();
        if (header == null)
        {
            return;
        }
        switch (Array.IndexOf(knownVersions, header))
        {
            case 0:
                this.FileStructure.Version = PdfVersion.Version1_4;
                break;
            case 1:
                this.FileStructure.Version = PdfVersion.Version1_0;
                break;
            case 2:
                this.FileStructure.Version = PdfVersion.Version1_1;
                break;
            case 3:
                this.FileStructure.Version = PdfVersion.Version1_2;
                // This match also turns off incremental update, so Save and SaveToFile always
                // rebuild the whole file.
                this.FileStructure.IncrementalUpdate = false;
                break;
            case 4:
                this.FileStructure.Version = PdfVersion.Version1_3;
                break;
            case 5:
                this.FileStructure.Version = PdfVersion.Version1_5;
                break;
            case 6:
                this.FileStructure.Version = PdfVersion.Version1_6;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Create the document catalog
    /// </summary>
    /// <returns>root dictionary</returns>
    private PdfCatalog LoadCatalog()
    {
        // The root dictionary is wrapped as the catalog and replaces the root object in the object
        // collection, so later references to the root resolve to the catalog.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetRoot());
        PdfObjects.ReplaceObject(CrossTable.GetRoot(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            CheckNameTree(dictionary);
        }
        return catalog;
    }

    private void CheckNameTree(PdfDictionary catalog)
    {
        // The names entry may be an indirect reference or a direct dictionary; any other form is
        // ignored.
        if (!catalog.ContainsKey(""))
        {
            return;
        }
        PdfDictionary names = null;
        if (catalog.GetValue("") is PdfReference)
        {
            PdfReference reference = catalog.GetValue("") as PdfReference;
            names = reference.Object as PdfDictionary;
        }
        else if (catalog.GetValue("") is PdfDictionary)
        {
            names = catalog.GetValue("") as PdfDictionary;
        }
        if (names == null)
        {
            return;
        }
        // Either key marks the document dirty.
        if (names.ContainsKey("") || names.ContainsKey(""))
        {
            IsDirty = true;
        }
    }

    /// <summary>
    /// Reads the info dictionary and, for encrypted documents, updates it from the XMP metadata.
    /// </summary>
    private void SynchronizeDocumentInfo()
    {
        PdfDictionary info = null;
        // The trailer's info entry is dereferenced through a reference wrapper, so it is read
        // whether it is stored directly or indirectly.
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue("");
        if (infoEntry != null)
        {
            PdfReference reference = new PdfReference(infoEntry);
            info = PdfCrossTable.Dereference(reference) as PdfDictionary;
        }
        // Only encrypted documents with XMP metadata are synchronized. Each info entry that
        // already exists is overwritten when the matching XMP value is non-empty and differs;
        // missing entries are not added.
        if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();
            if (info.ContainsKey("") && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.GetValue("") as PdfString).Value)
            {
                info.SetValue("", new PdfString(metadata.PDFSchema.Producer));
            }
            if (info.ContainsKey("") && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (info.GetValue("") as PdfString).Value)
            {
                info.SetValue("", new PdfString(metadata.DublinCoreSchema.Creator.Items[0]));
            }
            if (info.ContainsKey("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Description.DefaultContent != string.Empty
                && metadata.DublinCoreSchema.Description.DefaultContent != (info.GetValue("") as PdfString).Value)
            {
                info.SetValue("", new PdfString(metadata.DublinCoreSchema.Description.DefaultContent));
            }
            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.GetValue("") as PdfString).Value)
            {
                info.SetValue("", new PdfString(metadata.BasicSchema.CreatorTool));
            }
            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.GetValue("") as PdfString).Value)
            {
                // Dates are compared by their default string form but stored with an explicit
                // format.
                info.SetValue("", new PdfString(metadata.BasicSchema.CreateDate.ToString("")));
            }
            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.GetValue("") as PdfString).Value)
            {
                info.SetValue("", new PdfString(metadata.BasicSchema.ModifyDate.ToString("")));
            }
        }
        if (info != null)
        {
            // The wrapper replaces the original info dictionary in the object collection, so
            // saving writes the wrapper's dictionary.
            m_info = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReplaceObject(info, ((IPdfWrapper)m_info).Element);
        }
    }

    /// <summary>
    /// Load Encryptor
    /// </summary>
    /// <returns>true is encrypted</returns>
    private bool LoadEncryptor()
    {
        bool isEncrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptionDictionary();
        bool encrypt = true;
        // An optional boolean in the encryption dictionary can turn encryption off. When it is
        // false, or when there is no dictionary, the document loads as unencrypted.
        if (encryptDictionary != null && encryptDictionary.ContainsKey(""))
        {
            encrypt = (encryptDictionary.GetValue("") as PdfBoolean).Value;
        }
        if (encryptDictionary == null || !encrypt)
        {
            return isEncrypted;
        }
        if (m_password == null)
        {
            m_password = string.Empty;
        }
        // Encrypted documents must have the trailer's ID entry; its first element is passed to the
        // password check.
        IPdfPrimitive idEntry = trailer.GetValue("");
        if (idEntry == null)
        {
            throw new PdfDocumentException("");
        }
        PdfArray id = idEntry as PdfArray;
        PdfString firstId = id.GetElement(0) as PdfString;
        isEncrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        encryptor.ReadFromDictionary(encryptDictionary);
        // A wrong password closes the document before throwing, so the stream opened by the
        // constructor is released.
        if (!encryptor.CheckPassword(m_password, firstId))
        {
            Close(true);
            throw new PdfDocumentException("");
        }
        encryptDictionary.Encrypt = false;
        // The same encryptor is shared by the document security and the cross table, which uses it
        // when reading objects.
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return isEncrypted;
    }

    private Stream ConvertStream(Stream stream)
    {
        // Reads the whole stream and drops trailing zero bytes. Example: a 10-byte stream ending
        // in two zeros yields an 8-byte copy. The source stream is disposed after the copy.
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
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

    #endregion
}
