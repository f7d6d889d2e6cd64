/*
 * Opens a PDF from a file path, a byte array or a stream, and then reads its cross-reference data,
 * encryption, catalog, document information, header version and mark info in the fixed order set
 * by Load. Form, Attachments, Bookmarks, ConformanceLevel and DocumentInformation are built from
 * the catalog or trailer the first time they are read, and then cached in fields. Save either
 * rewrites every object through a fresh object reader, or copies the source bytes and appends the
 * objects after them, depending on the security and incremental-update settings. SaveToFile writes
 * the result back into the source stream and, for documents opened by path, into the file.
 * Disposal closes the source stream only when one of the path or byte-array constructors created
 * it.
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
/// Represents a Portable Document Format (PDF) document loaded from a source.
/// </summary>
internal class ManagedPdfDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Password checked by LoadEncryption; the password constructors set it before Load runs, and
    /// LoadEncryption replaces null with an empty string.
    /// </summary>
    private string m_password;
    /// <summary>
    /// Source stream assigned in Load; ReadVersion, CopySource and SaveToFile read it, and Dispose
    /// closes it only when m_ownsStream is set.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Result of LoadEncryption; Save compares it with Security.Enabled to decide whether a full
    /// rewrite is needed.
    /// </summary>
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// Set only by the path and byte-array constructors, after the chained constructor has already
    /// loaded the stream.
    /// </summary>
    private bool m_ownsStream;
    private bool m_disposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Created by both stream constructors; SaveToFile saves into it first, before writing to the
    /// source stream.
    /// </summary>
    private MemoryStream m_saveBuffer;
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_identifier;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Collects the values assigned to CurrentPageNumber; WritePageObjects reads it by kid index.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Once true, every WriteDocument call runs WritePageObjects before writing objects.
    /// </summary>
    private bool m_hasPageNumbers;
    private string m_fileName;
    /// <summary>
    /// Cached result of ConformanceLevel; None counts as not yet found, so the getter recomputes
    /// while it stays None.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;

    #endregion

    #region Properties

    /// <summary>
    /// Backed by m_columnChanged at the end of the class; CheckCatalog sets it to true while the
    /// catalog loads.
    /// </summary>
    internal bool IsInitialized
    {
        get
        {
            return m_columnChanged;
        }
        set
        {
            m_columnChanged = value;
        }
    }

    /// <summary>
    /// Gets the page number; setting a value adds it to the page number collection.
    /// </summary>
    public override PdfPageNumber CurrentPageNumber
    {
        get
        {
            return m_pageNumber;
        }
        // The setter appends to m_pageNumbers and leaves m_pageNumber unchanged; the collection is
        // created on the first assignment.
        set
        {
            if (m_pageNumbers == null)
                m_pageNumbers = new PdfPageNumberCollection();
            m_hasPageNumbers = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string Identifier
    {
        get
        {
            return m_identifier;
        }
        set
        {
            m_identifier = value;
        }
    }

    /// <summary>
    /// Gets the embedded files of the document.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Stays null while the catalog entry does not dereference to a dictionary, so each
            // read looks again; CreateAttachments supplies a collection in that case.
            if (m_attachments == null)
            {
                PdfDictionaryObject dictionary = GetEmbeddedFilesDictionary();
                if (dictionary != null)
                {
                    m_attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.Attach(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    /// <summary>
    /// Gets or sets the color space of the document.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        // Any value other than RGB, GrayScale or CMYK reads back as RGB; the setter stores RGB for
        // such values, so the field only ever holds one of the three.
        get
        {
            if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.GrayScale
                || m_colorSpace == PdfColorSpace.CMYK)
                return m_colorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale
                || value == PdfColorSpace.CMYK)
                m_colorSpace = value;
            else
                m_colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Document interactive form (AcroForm) - this object only exists if the document contains any form fields.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // Returns null when the catalog has no form dictionary; CreateForm and GetForm build
            // an empty form instead.
            if (m_form == null)
            {
                PdfDictionaryObject dictionary = GetAcroFormDictionary();
                if (dictionary != null)
                {
                    m_form = new PdfFormWidget(dictionary, CrossTable);
                    Catalog.Attach(m_form);
                    // Unless field loading is suppressed, every page of the document that owns the
                    // cross table that is a PdfPageWidget loads its fields once, right after the
                    // form is attached.
                    if (!PdfPageBase.SuppressFieldLoading)
                    {
                        ManagedPdfDocument document = CrossTable.GetDocument() as ManagedPdfDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                            {
                                (document.Pages[i] as PdfPageWidget).LoadFields();
                            }
                        }
                    }
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// Gets the bookmarks of the document; creates a collection when the document has none.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // Reading this on a document without the catalog entry calls CreateBookmarks, which
            // also writes a new entry into the catalog.
            if (m_bookmarks == null)
            {
                if (Catalog.ContainsKey(PdfNamedAction.GetString("", 0)))
                {
                    PdfDictionaryObject dictionary = PdfObjectReader.Dereference(Catalog.GetItem(PdfNamedAction.GetString("", 0))) as PdfDictionaryObject;
                    m_bookmarks = new PdfBookmarkCollection(dictionary, CrossTable);
                    m_bookmarks.Load();
                }
                else
                {
                    m_bookmarks = CreateBookmarks();
                }
            }
            return m_bookmarks;
        }
    }

    /// <summary>
    /// Gets the conformance level of the document.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A non-None cached level is returned without reading the catalog again.
            if (m_conformanceLevel != PdfConformanceLevel.None)
                return m_conformanceLevel;

            PdfArrayObject entries = Catalog.GetItem(PdfNamedAction.GetString("", 0)) as PdfArrayObject;
            if (entries != null)
            {
                // Entries that are not dictionaries are skipped; the first match gives Pdf_A1B,
                // and the second also needs a document-information string with a matching value to
                // give Pdf_X1A2001.
                for (int i = 0; i < entries.GetCount(); i++)
                {
                    PdfDictionaryObject entry = entries.GetItem(i) as PdfDictionaryObject;
                    if (entry == null)
                        continue;

                    PdfNameObject name = entry.GetItem(PdfNamedAction.GetString("", 0)) as PdfNameObject;
                    if (name.GetValue() == PdfNamedAction.GetString("", 0))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (name.GetValue() == PdfNamedAction.GetString("", 0)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.GetString("", 0)))
                    {
                        PdfStringObject text = DocumentInformation.Dictionary.GetItem(PdfNamedAction.GetString("", 0)) as PdfStringObject;
                        if (text.GetValue() == PdfNamedAction.GetString("", 0))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When the array exists, any result except Pdf_A1B (None included) is returned here; a
            // Pdf_A1B result still goes through the XMP check below and becomes None if that check
            // finds nothing.
            if (entries != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return m_conformanceLevel;

            string firstName = PdfNamedAction.GetString("", 0);
            string secondName = PdfNamedAction.GetString("", 0);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Walks two levels of XMP nodes and matches either on a pair of attributes or on a
            // pair of child elements' inner text, stopping both loops at the first match.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute first = child.Attributes[firstName];
                    XmlAttribute second = child.Attributes[secondName];
                    if (first != null && second != null
                        && first.Value == PdfNamedAction.GetString("", 0)
                        && second.Value == PdfNamedAction.GetString("", 0))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child.InnerXml.Contains(PdfNamedAction.GetString("", 0))
                        && child[firstName].InnerText == PdfNamedAction.GetString("", 0)
                        && child[secondName].InnerText == PdfNamedAction.GetString("", 0))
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
            return m_conformanceLevel;
        }
    }

    /// <summary>
    /// Gets the document information; reads it from the trailer when present.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Load normally fills this through LoadDocumentInformation; this path runs only when
            // that found nothing, and it falls back to the base information when the trailer has
            // no dictionary.
            if (m_documentInformation == null)
            {
                PdfDictionaryObject trailer = CrossTable.GetTrailer();
                PdfDictionaryObject dictionary = PdfObjectReader.Dereference(trailer.GetItem(PdfNamedAction.GetString("", 17))) as PdfDictionaryObject;
                if (dictionary == null)
                    m_documentInformation = base.DocumentInformation;
                else
                    m_documentInformation = new PdfDocumentInformation(dictionary, Catalog);
            }
            return m_documentInformation;
        }
    }

    /// <summary>
    /// Set once by Load from LoadEncryption and never changed afterwards.
    /// </summary>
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
    /// Initializes a new instance from a file.
    /// </summary>
    /// <param name="fileName">Path of the PDF file.</param>
    public ManagedPdfDocument(string fileName) : this(OpenFile(fileName))
    {
        // The chained stream constructor has already run Load by this point, so only ownership and
        // the path are recorded here.
        m_ownsStream = true;
        m_fileName = fileName;
    }

    /// <summary>
    /// Initializes a new instance from a file protected by a password.
    /// </summary>
    /// <param name="fileName">Path of the PDF file.</param>
    /// <param name="password">Password used to open the document.</param>
    public ManagedPdfDocument(string fileName, string password) : this(OpenFile(fileName), password)
    {
        m_ownsStream = true;
        // The password is also kept in Identifier after the chained constructor has verified it.
        Identifier = password;
        m_fileName = fileName;
    }

    /// <summary>
    /// Initializes a new instance from the content of a PDF file.
    /// </summary>
    /// <param name="buffer">Content of the PDF file.</param>
    public ManagedPdfDocument(byte[] buffer) : this(OpenData(buffer))
    {
        m_ownsStream = true;
    }

    /// <summary>
    /// Initializes a new instance from the content of a PDF file protected by a password.
    /// </summary>
    /// <param name="buffer">Content of the PDF file.</param>
    /// <param name="password">Password used to open the document.</param>
    public ManagedPdfDocument(byte[] buffer, string password) : this(OpenData(buffer), password)
    {
        Identifier = password;
        m_ownsStream = true;
    }

    /// <summary>
    /// Initializes a new instance from a stream.
    /// </summary>
    /// <param name="stream">Stream of the PDF file.</param>
    public ManagedPdfDocument(Stream stream)
    {
        // The caller's stream is copied into a MemoryStream without its trailing zero bytes and
        // then disposed, so m_stream is that in-memory copy.
        m_saveBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.GetString("", 0));
        Stream str = TrimTrailingZeros(stream);
        Load(str);
    }

    /// <summary>
    /// Initializes a new instance from a stream protected by a password.
    /// </summary>
    /// <param name="stream">Stream of the PDF file.</param>
    /// <param name="password">Password used to open the document.</param>
    public ManagedPdfDocument(Stream stream, string password)
    {
        // Unlike the single-argument constructor, the stream is loaded as given, without trimming;
        // m_password must be set before Load because LoadEncryption reads it.
        m_saveBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.GetString("", 10));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.GetString("", 10));
        m_password = password;
        Load(stream);
    }

    /// <summary>
    /// Runs the same cleanup as Dispose, which includes closing an owned stream.
    /// </summary>
    ~ManagedPdfDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A read-only file opens for reading only; otherwise read/write access with FileShare.Read is
    /// tried, and an IOException, such as another process holding the file, falls back to a
    /// read-only stream.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException(PdfNamedAction.GetString("", 10));
        if (!File.Exists(fileName))
            throw new ArgumentException(PdfNamedAction.GetString("", 10), PdfNamedAction.GetString("", 10));

        FileInfo info = new FileInfo(fileName);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
            return info.OpenRead();

        try
        {
            return info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            return info.OpenRead();
        }
    }

    /// <summary>
    /// Wraps the array in a MemoryStream, which can both read and seek, as Load requires.
    /// </summary>
    private static Stream OpenData(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.GetString("", 5));
        return new MemoryStream(buffer);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Saves the document back to its source.
    /// </summary>
    public void SaveToFile()
    {
        // Save into m_saveBuffer runs PrepareForSave and writes every object once before anything
        // touches the source stream; a stream without write access then raises PdfException.
        Save(m_saveBuffer);
        if (!m_stream.CanWrite)
            throw new PdfException(PdfNamedAction.GetString("", 2));

        using (PdfFileWriter writer = new PdfFileWriter(m_stream))
        {
            // Incremental mode appends the document's objects after the existing bytes; otherwise
            // the stream is rewritten from offset 0 through Save.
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

            // Documents opened by path copy the whole source stream, from position 0, over the
            // file on disk.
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

    /// <summary>
    /// Creates the form.
    /// </summary>
    public void CreateForm()
    {
        // Does nothing when a form already exists; otherwise it stores a reference to the new form
        // in the catalog and attaches it so that it is written with the catalog.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.GetString("", 10), new PdfReferenceObject((IPdfObjectWrapper)m_form));
            Catalog.Attach(m_form);
        }
    }

    /// <summary>
    /// Creates a new collection of embedded files.
    /// </summary>
    /// <returns>Embedded file collection.</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Always replaces any cached collection and registers the new one in the catalog's names,
        // creating them first.
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().AddAttachments(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Creates a new bookmark collection.
    /// </summary>
    /// <returns>Bookmarks collection.</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached bookmarks and points the catalog entry at the new collection through
        // a reference.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.GetString("", 1), new PdfReferenceObject((IPdfObjectWrapper)m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// Saves PDF file to System.IO.Stream object.
    /// </summary>
    /// <param name="stream">System.IO.Stream where the PDF document will be saved.</param>
    public override void Save(Stream stream)
    {
        PdfObjectReader reader = null;
        using (PdfFileWriter writer = new PdfFileWriter(stream))
        {
            // Full rewrite when security was switched on or off, when the encryptor of an
            // encrypted file changed, or when incremental update is off; for example, a plain file
            // with security off and incremental update on takes the copy-and-append branch.
            PrepareForSave();
            if (Security.Enabled != m_isEncrypted
                || (m_isEncrypted && Security.Encryptor.IsModified())
                || !FileStructure.IncrementalUpdate)
            {
                // Writing goes through a fresh reader over the same stream and encryption
                // dictionary, and the finally block restores the original reader even when
                // WriteDocument throws.
                reader = CrossTable;
                SetCrossTable(new PdfObjectReader(reader.GetStream(), reader.GetEncryptionDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    SetCrossTable(reader);
                }
            }
            else
            {
                // The original bytes go first so that the objects from WriteDocument are appended
                // after them.
                CopySource(writer);
                WriteDocument(writer);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // An empty list leaves the form untouched; otherwise a missing form is created before any
        // field is added.
        if (fields.Count > 0 && Form == null)
            CreateForm();

        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection's Clone.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayObject> arrays)
    {
        PdfPageBase clone = Pages.Clone(document, page, arrays);
        return clone;
    }

    internal override PdfForm GetForm()
    {
        // Reading Form may load an existing form first; CreateForm runs only if none exists, so
        // the result is never null.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            CreateForm();
        return Form;
    }

    /// <summary>
    /// Returns a shallow copy of the document.
    /// </summary>
    public override object Clone()
    {
        // MemberwiseClone is shallow, so the copy shares the stream, cross table and cached
        // collections, and disposing either one closes an owned stream for both.
        return MemberwiseClone();
    }

    internal void WritePageObjects()
    {
        // The target dictionary is created and stored in the catalog when missing, and its number
        // array is always replaced with a new one.
        PdfDictionaryObject labels = Catalog.GetItem(PdfNamedAction.GetString("", 1)) as PdfDictionaryObject;
        if (labels == null)
        {
            labels = new PdfDictionaryObject();
            Catalog.SetItem(PdfNamedAction.GetString("", 1), labels);
        }

        PdfArrayObject numbers = new PdfArrayObject();
        labels.SetItem(PdfNamedAction.GetString("", 1), numbers);
        IPdfPrimitive primitive = Catalog.GetItem(PdfNamedAction.GetString("", 1));
        PdfDictionaryObject pages = CrossTable.GetObject(primitive) as PdfDictionaryObject;
        PdfArrayObject kids = pages.GetItem(PdfNamedAction.GetString("", 1)) as PdfArrayObject;

        int pageIndex = 0;
        // Adds one pair per kid of the pages dictionary: the running start index, then the page
        // number element; for example, kids with 3 and 2 entries give [0, n0, 3, n1].
        for (int i = 0; i < kids.GetCount(); i++)
        {
            // A null entry in the collection is written as a default PdfPageNumber.
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();

            numbers.Add(new PdfNumberObject(pageIndex));
            PdfReferenceObject reference = kids.GetItem(i) as PdfReferenceObject;
            PdfDictionaryObject kid = CrossTable.GetObject(reference) as PdfDictionaryObject;
            PdfArrayObject kidPages = kid.GetItem(PdfNamedAction.GetString("", 1)) as PdfArrayObject;
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfObjectWrapper)pageNumber).GetElement());
        }
    }

    #endregion

    #region Loading

    private void Load(Stream stream)
    {
        // The stream must be readable and seekable because the reader and ReadVersion jump to
        // arbitrary offsets.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.GetString("", 4), PdfNamedAction.GetString("", 4));

        m_stream = stream;
        FileTrailer trailer = new FileTrailer();
        SetFileTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        // The reader has to be installed before LoadEncryption, which reads the trailer through
        // CrossTable.
        PdfObjectReader reader = new PdfObjectReader(stream);
        reader.SetDocument(this);
        SetCrossTable(reader);
        // Encryption is set up before the catalog loads so that the reader can use the encryptor;
        // m_isEncrypted must also be set before LoadDocumentInformation checks it.
        m_isEncrypted = LoadEncryption();
        SetCatalog(LoadCatalog());
        LoadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // When the catalog dictionary holds the entry, its value becomes FileStructure.TaggedPdf;
        // otherwise the setting is left unchanged.
        PdfDictionaryObject dictionary = CrossTable.GetCatalog().GetItem(PdfNamedAction.GetString("", 15)) as PdfDictionaryObject;
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.GetString("", 15)))
        {
            PdfStructureTree value = dictionary.GetItem(PdfNamedAction.GetString("", 15)) as PdfStructureTree;
            FileStructure.TaggedPdf = value.GetValue();
        }
    }

    private void ReadVersion()
    {
        // Reads the header from offset 0 regardless of where the stream currently is; if the first
        // token lacks the prefix, or no second token follows, the version stays as it was.
        PdfTokenReader reader = new PdfTokenReader(m_stream);
        reader.SetPosition(0L);
        string token = reader.ReadToken();
        if (!token.StartsWith(PdfNamedAction.GetString("", 10)))
            return;

        token = reader.ReadToken();
        if (token == null)
            return;

        // The second token is compared with each known string in turn; the Version1_2 branch also
        // turns incremental update off, which makes Save do a full rewrite.
        if (token == PdfNamedAction.GetString("", 10))
        {
            FileStructure.Version = PdfVersion.Version1_4;
        }
        else if (token == PdfNamedAction.GetString("", 10))
        {
            FileStructure.Version = PdfVersion.Version1_0;
        }
        else if (token == PdfNamedAction.GetString("", 10))
        {
            FileStructure.Version = PdfVersion.Version1_1;
        }
        else if (token == PdfNamedAction.GetString("", 10))
        {
            FileStructure.Version = PdfVersion.Version1_2;
            FileStructure.IncrementalUpdate = false;
        }
        else if (token == PdfNamedAction.GetString("", 10))
        {
            FileStructure.Version = PdfVersion.Version1_3;
        }
        else if (token == PdfNamedAction.GetString("", 10))
        {
            FileStructure.Version = PdfVersion.Version1_5;
        }
        else if (token == PdfNamedAction.GetString("", 10))
        {
            FileStructure.Version = PdfVersion.Version1_6;
        }
    }

    private PdfCatalogObject LoadCatalog()
    {
        // The wrapper replaces the raw catalog in the object table, so later lookups of that
        // object return the wrapper.
        PdfCatalogObject catalog = new PdfCatalogObject(this, CrossTable.GetCatalog());
        PdfObjects.Replace(CrossTable.GetCatalog(), catalog);
        CheckCatalog(catalog);
        return catalog;
    }

    private void CheckCatalog(PdfDictionaryObject catalog)
    {
        // The entry may be a reference or a direct dictionary; in both cases IsInitialized becomes
        // true if the dictionary holds either of two keys, and a missing entry leaves it false.
        if (!catalog.ContainsKey(PdfNamedAction.GetString("", 10)))
            return;

        if (catalog.GetItem(PdfNamedAction.GetString("", 10)) is PdfReferenceObject)
        {
            PdfReferenceObject reference = catalog.GetItem(PdfNamedAction.GetString("", 10)) as PdfReferenceObject;
            PdfDictionaryObject dictionary = reference.GetObject() as PdfDictionaryObject;
            if (dictionary != null
                && (dictionary.ContainsKey(PdfNamedAction.GetString("", 10))
                    || dictionary.ContainsKey(PdfNamedAction.GetString("", 10))))
                IsInitialized = true;
        }
        else if (catalog.GetItem(PdfNamedAction.GetString("", 10)) is PdfDictionaryObject)
        {
            PdfDictionaryObject dictionary = catalog.GetItem(PdfNamedAction.GetString("", 10)) as PdfDictionaryObject;
            if (dictionary.ContainsKey(PdfNamedAction.GetString("", 10))
                || dictionary.ContainsKey(PdfNamedAction.GetString("", 10)))
                IsInitialized = true;
        }
    }

    private void LoadDocumentInformation()
    {
        PdfDictionaryObject information = null;
        // A missing trailer entry leaves m_documentInformation null, so the DocumentInformation
        // property resolves it later.
        IPdfPrimitive primitive = CrossTable.GetTrailer().GetItem(PdfNamedAction.GetString("", 4));
        if (primitive != null)
        {
            PdfReferenceObject reference = new PdfReferenceObject(primitive);
            information = PdfObjectReader.Dereference(reference) as PdfDictionaryObject;
        }

        // Only for encrypted documents with XMP metadata: each information entry that exists is
        // overwritten with the matching XMP value when that value is not empty and differs from
        // it.
        if (information != null && m_isEncrypted && Catalog.GetXmpMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetXmpMetadata();

            if (information.ContainsKey(PdfNamedAction.GetString("", 4))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (information.GetItem(PdfNamedAction.GetString("", 4)) as PdfStringObject).GetValue())
            {
                information.SetItem(PdfNamedAction.GetString("", 4), new PdfStringObject(metadata.PDFSchema.GetProducer()));
            }

            if (information.ContainsKey(PdfNamedAction.GetString("", 4))
                && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (information.GetItem(PdfNamedAction.GetString("", 4)) as PdfStringObject).GetValue())
            {
                information.SetItem(PdfNamedAction.GetString("", 4), new PdfStringObject(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }

            if (information.ContainsKey(PdfNamedAction.GetString("", 4))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (information.GetItem(PdfNamedAction.GetString("", 4)) as PdfStringObject).GetValue())
            {
                information.SetItem(PdfNamedAction.GetString("", 4), new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (information.ContainsKey(PdfNamedAction.GetString("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (information.GetItem(PdfNamedAction.GetString("", 4)) as PdfStringObject).GetValue())
            {
                information.SetItem(PdfNamedAction.GetString("", 4), new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
            }

            if (information.ContainsKey(PdfNamedAction.GetString("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (information.GetItem(PdfNamedAction.GetString("", 4)) as PdfStringObject).GetValue())
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                // Dates are written with a format string rather than the default DateTime.ToString
                // text used in the comparison above.
                information.SetItem(PdfNamedAction.GetString("", 4), new PdfStringObject(createDate.ToString(PdfNamedAction.GetString("", 4))));
            }

            if (information.ContainsKey(PdfNamedAction.GetString("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (information.GetItem(PdfNamedAction.GetString("", 4)) as PdfStringObject).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                information.SetItem(PdfNamedAction.GetString("", 4), new PdfStringObject(modifyDate.ToString(PdfNamedAction.GetString("", 4))));
            }
        }

        if (information != null)
        {
            // The wrapper replaces the raw dictionary in the object table, so writing emits the
            // wrapper's element.
            m_documentInformation = new PdfDocumentInformation(information, Catalog);
            PdfObjects.Replace(information, ((IPdfObjectWrapper)m_documentInformation).GetElement());
        }
    }

    private bool LoadEncryption()
    {
        bool encrypted = false;
        PdfDictionaryObject trailer = CrossTable.GetTrailer();
        PdfDictionaryObject encryption = CrossTable.GetEncryptionDictionary();
        // Encryption counts as active unless the encryption dictionary carries an entry that turns
        // it off.
        bool flag = true;
        if (encryption != null && encryption.ContainsKey(PdfNamedAction.GetString("", 3)))
            flag = (encryption.GetItem(PdfNamedAction.GetString("", 3)) as PdfStructureTree).GetValue();

        if (encryption != null && flag)
        {
            if (m_password == null)
                m_password = string.Empty;

            IPdfPrimitive primitive = trailer.GetItem(PdfNamedAction.GetString("", 3));
            // An encrypted file must have the trailer identifier array; its first element is
            // passed to the password check.
            if (primitive == null)
                throw new PdfDocumentException(PdfNamedAction.GetString("", 3));

            PdfArrayObject identifiers = primitive as PdfArrayObject;
            PdfStringObject identifier = identifiers.GetItem(0) as PdfStringObject;
            encrypted = true;
            PdfEncryptionHandler handler = new PdfEncryptionHandler();
            handler.Load(encryption);
            if (!handler.CheckPassword(m_password, identifier))
            {
                // On a wrong password the document closes its streams and disposes itself before
                // throwing, so the instance is unusable.
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.GetString("", 3));
            }

            // The encryption dictionary itself is marked not to be encrypted, and the handler
            // becomes both the Security encryptor and the reader's decryptor.
            encryption.SetEncrypt(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = handler;
            SetSecurity(security);
            CrossTable.SetEncryptor(handler);
        }
        return encrypted;
    }

    private PdfDictionaryObject GetAcroFormDictionary()
    {
        PdfCatalogObject catalog = Catalog;
        // Null when the catalog entry is missing or does not dereference to a dictionary.
        PdfDictionaryObject dictionary = PdfObjectReader.Dereference(catalog.GetItem(PdfNamedAction.GetString("", 13))) as PdfDictionaryObject;
        return dictionary;
    }

    private PdfDictionaryObject GetEmbeddedFilesDictionary()
    {
        PdfCatalogObject catalog = Catalog;
        // Null when the catalog entry is missing or does not dereference to a dictionary.
        PdfDictionaryObject dictionary = PdfObjectReader.Dereference(catalog.GetItem(PdfNamedAction.GetString("", 2))) as PdfDictionaryObject;
        return dictionary;
    }

    #endregion

    #region Writing

    private void WriteDocument(PdfFileWriter writer)
    {
        writer.SetDocument(this);
        // Page number objects are added to the catalog first, so that WriteObjects includes them.
        if (m_hasPageNumbers)
            WritePageObjects();
        CrossTable.WriteObjects(writer);
        // The cross-reference writer is created after the objects are written and registered on
        // the document.
        XRefStreamWriter xref = new XRefStreamWriter(writer);
        SetXRefWriter(xref);
    }

    private void CopySource(PdfFileWriter writer)
    {
        // Reads the whole source into one array and writes it at the writer's current position.
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    private Stream TrimTrailingZeros(Stream stream)
    {
        // Scans back from the last byte past every zero; for example, 10 bytes ending in two zeros
        // leave 8, and the input stream is disposed.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
            last--;

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        // The returned stream is positioned at its end after the write; ReadVersion resets its own
        // position to 0.
        return result;
    }

    #endregion

    #region IDisposable members

    /// <summary>
    /// Releases the document.
    /// </summary>
    public override void Dispose()
    {
        // Suppresses finalization so that the finalizer does not repeat the cleanup.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The explicit interface method forwards to the public Dispose, so both paths suppress
    /// finalization.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // m_disposed makes a repeated call do nothing, including the call from Close after an
        // earlier Dispose.
        if (m_disposed)
            return;

        m_disposed = true;
        if (m_ownsStream)
            m_stream.Close();
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Closes the document.
    /// </summary>
    public override void Close(bool closeStreams)
    {
        // Sections are cleared and the base close runs before this object's own disposal.
        m_sections = null;
        base.Close(closeStreams);
        Dispose();
    }

    #endregion

    /// <summary>
    /// Backing field for IsInitialized.
    /// </summary>
    private bool m_columnChanged;
}
