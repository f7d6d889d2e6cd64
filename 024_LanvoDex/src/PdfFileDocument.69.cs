/*
 * Loads an existing PDF from a file path, a byte array or a stream, reads its cross-reference
 * data, checks the password of an encrypted file, and exposes catalog-backed parts such as the
 * form, bookmarks, attachments, document information and conformance level as wrappers built on
 * first access. Load runs setup in a fixed order: header reader, real PdfReader, Decrypt, catalog,
 * metadata, version and tagged flag, because each later step reads state the earlier ones set.
 * Save either appends an incremental update after the original bytes or rewrites the whole
 * document through a fresh reader over the same source stream. The source stream lives in
 * fileStream and is closed on dispose only when the document opened it itself.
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
/// Represents an existing PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Memeber

    /// <summary>
    /// Read by Decrypt during Load; a null value is turned into an empty string before the password
    /// check.
    /// </summary>
    private string password;
    /// <summary>
    /// Source stream set by Load and read again by ParsePdfVersion, PlushFileData and SaveToFile,
    /// so it must stay open for the document's lifetime.
    /// </summary>
    private Stream fileStream;
    private bool isEncrypted;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Set only by the path and byte-array constructors; Dispose closes fileStream only when this
    /// is true.
    /// </summary>
    private bool ownsStream;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Created by both stream constructors, which the path and byte-array constructors chain to;
    /// SaveToFile saves into it before writing the source.
    /// </summary>
    private MemoryStream memoryStream;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string label;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Collects every PageNumber assignment in order; BuildPageList reads it by position, one entry
    /// per kid of the pages dictionary.
    /// </summary>
    private PdfPageNumberCollection modifiedPageNumbers;
    /// <summary>
    /// Turned on by the PageNumber setter; WriteDocument rebuilds the page labels only while it is
    /// true.
    /// </summary>
    private bool isUsePageNumbers;
    private bool isRotated;
    private string filename;
    /// <summary>
    /// Cache for ConformanceLevel; the value None counts as not yet determined, so the getter
    /// derives the level again on every access until a level is found.
    /// </summary>
    private PdfConformanceLevel conformance;
    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class from an existing PDF file.
    /// </summary>
    /// <param name="filename">name of existing PDF file</param>
    public PdfFileDocument(string filename)
        : this(PrepareFile(filename))
    {
        // Assigned after the chained constructor has already run Load, so it only matters to later
        // Dispose calls.
        this.ownsStream = true;
        this.filename = filename;
    }

    public PdfFileDocument(string filename, string password)
        : this(PrepareFile(filename), password)
    {
        this.ownsStream = true;
        // The password is also kept in Label; the chained constructor has already used it to
        // decrypt.
        this.Label = password;
        this.filename = filename;
    }

    /// <summary>
    /// 将数据流转换成Stream之后调用其相应的构造函数
    /// </summary>
    /// <param name="data"></param>
    public PdfFileDocument(byte[] data)
        : this(PrepareMemoryStream(data))
    {
        this.ownsStream = true;
    }

    public PdfFileDocument(byte[] data, string password)
        : this(PrepareMemoryStream(data), password)
    {
        // Label receives the password after the chained constructor has loaded and decrypted the
        // data.
        this.Label = password;
        this.ownsStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// Stream is used to read existing PDF document.
    /// </summary>
    /// <param name="stream">stream of existing PDF document</param>
    public PdfFileDocument(System.IO.Stream stream)
    {
        // Created before the null check, so it exists even for the path and byte-array
        // constructors that chain here.
        memoryStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // Load works on an in-memory copy with trailing zero bytes removed; PrepareMemoryStream
        // disposes the caller's stream.
        Stream systemstream = PrepareMemoryStream(stream);
        Load(systemstream);
    }

    /// <summary>
    /// PdfFileDocument set stream and password
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="password"></param>
    public PdfFileDocument(System.IO.Stream stream, string password)
    {
        memoryStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (password == null)
        {
            throw new ArgumentNullException("stream");
        }
        // The password must be stored before Load, because Decrypt reads it; unlike the
        // one-argument constructor, this one loads the caller's stream directly without copying
        // it.
        this.password = password;
        this.Load(stream);
    }

    ~PdfFileDocument()
    {
        // Dispose(bool) does the same work for both argument values, so finalization also closes
        // an owned stream.
        Dispose(false);
    }
    #endregion

    #region Properties

    internal bool IsRotated
    {
        get
        {
            return isRotated;
        }
        set
        {
            isRotated = value;
        }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            // Each assignment is appended, not replaced, so the n-th assignment becomes the label
            // entry for the n-th kid in BuildPageList.
            if (this.modifiedPageNumbers == null)
            {
                this.modifiedPageNumbers = new PdfPageNumberCollection();
            }
            isUsePageNumbers = true;
            this.modifiedPageNumbers.Add(value);
        }
    }

    internal string Label
    {
        get
        {
            return label;
        }
        set
        {
            this.label = value;
        }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (this.attachments == null)
            {
                // The names dictionary is read from the catalog; when it is missing the property
                // returns null and tries again on the next access.
                PdfDictionary names = GetNamesDictionary();
                if (names != null)
                {
                    this.attachments = new PdfAttachmentCollection(names, CrossTable);
                    if (this.attachments != null)
                        this.Catalog.Register(this.attachments);
                }
            }
            return this.attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any value other than GrayScale or CMYK reads as RGB, and the setter normalizes the
            // same way, so the field only ever holds one of these three.
            if (this.colorSpace == PdfColorSpace.GrayScale)
                return PdfColorSpace.GrayScale;

            if (this.colorSpace == PdfColorSpace.CMYK)
                return PdfColorSpace.CMYK;

            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.GrayScale)
            {
                this.colorSpace = PdfColorSpace.GrayScale;
                return;
            }
            if (value == PdfColorSpace.CMYK)
            {
                this.colorSpace = PdfColorSpace.CMYK;
                return;
            }

            this.colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Gets the Form;
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                // The form is built on first access from the catalog's form dictionary; when there
                // is none, the property returns null and CreateForm must be used.
                PdfDictionary widget = GetFormDictionary();

                if (widget != null)
                {
                    this.form = new PdfFormWidget(widget, CrossTable);
                    this.Catalog.Register(this.form);

                    // When fields are not flattened, ObtainAnnotations is called on every page of
                    // the form's document that is a PdfPageWidget.
                    if (!PdfPageBase.flattenFields)
                    {
                        for (int i = 0; i < (this.form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((this.form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] is PdfPageWidget)
                            {
                                ((this.form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget).ObtainAnnotations();
                            }
                        }
                    }
                }
            }

            return this.form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // With a matching catalog entry and no cached collection, the existing outline
            // dictionary is wrapped and its elements are checked; otherwise an empty collection is
            // created once through CreateBookmarks, which also writes a reference into the
            // catalog.
            if (Catalog.ContainsKey(PdfNamedAction.GetString("", 4)) && bookmarks == null)
            {
                PdfDictionary outlines = PdfReader.Dereference(Catalog.GetValue(PdfNamedAction.GetString("", 4))) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.CheckOutLineElems();
                return bookmarks;
            }

            if (bookmarks == null)
            {
                bookmarks = CreateBookmarks();
            }

            return bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            const string pdfIdentificationNs = "http://www.aiim.org/pdfa/ns/id/";
            const string pdfIdentificationPart = "part";
            const string pdfIdentificationConformance = "conformance";

            // A level found earlier is returned at once; None is never cached as a final answer.
            if (this.conformance != PdfConformanceLevel.None)
            {
                return this.conformance;
            }

            // Output intents are checked first: one matching subtype gives Pdf_A1B, while another
            // subtype together with a matching document information entry gives Pdf_X1A2001.
            PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.GetString("", 4)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                    if (intent == null)
                        continue;

                    PdfTextValue subtype = intent.GetValue(PdfNamedAction.GetString("", 4)) as PdfTextValue;
                    if (subtype.GetValue() == PdfNamedAction.GetString("", 4))
                    {
                        this.conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == PdfNamedAction.GetString("", 4)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.GetString("", 4)))
                    {
                        PdfStringValue value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringValue;
                        if (value.GetValue() == PdfNamedAction.GetString("", 4))
                        {
                            this.conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When output intents exist, the result is returned here unless it is Pdf_A1B; that
            // includes None when no intent matched.
            if (outputIntents != null && this.conformance != PdfConformanceLevel.Pdf_A1B)
            {
                return this.conformance;
            }

            XmlElement identificationSchema = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isConformance = false;
            // Two levels of children under the XMP meta element are scanned for a part and
            // conformance pair, given either as attributes with part "1" and conformance "B" or as
            // child elements in the identification namespace.
            foreach (XmlNode node in identificationSchema.ChildNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    XmlAttribute part = childNode.Attributes[pdfIdentificationPart];
                    XmlAttribute level = childNode.Attributes[pdfIdentificationConformance];
                    if (part != null && level != null && part.Value == "1" && level.Value == "B")
                    {
                        this.conformance = PdfConformanceLevel.Pdf_A1B;
                        isConformance = true;
                        break;
                    }
                    if (childNode.InnerXml.Contains(pdfIdentificationNs)
                        && childNode[pdfIdentificationPart].InnerText == PdfNamedAction.GetString("", 4)
                        && childNode[pdfIdentificationConformance].InnerText == PdfNamedAction.GetString("", 4))
                    {
                        this.conformance = PdfConformanceLevel.Pdf_A1B;
                        isConformance = true;
                        break;
                    }
                }
                if (isConformance)
                    break;
            }

            // With no XMP match the level resets to None, replacing a Pdf_A1B found in the output
            // intents.
            if (!isConformance)
            {
                this.conformance = PdfConformanceLevel.None;
            }
            return this.conformance;
        }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                // The information dictionary comes from the trailer; ParseMetaData may already
                // have filled the field during Load, in which case this lookup is skipped.
                PdfDictionary trail = CrossTable.GetTrailer();
                PdfDictionary primitive = PdfReader.Dereference(
                    trail.GetValue(PdfNamedAction.GetString("", 8))) as PdfDictionary;

                if (primitive == null)
                {
                    // Without a trailer entry, the base class supplies the document information.
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(
                                primitive, this.Catalog);
                }
            }

            return documentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }
    #endregion

    #region Methods

    #region Stream
    /// <summary>
    /// provides with stream based on filename
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    private static System.IO.Stream PrepareFile(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException("filename");

        if (File.Exists(filename))
        {
            System.IO.FileInfo info = new System.IO.FileInfo(filename);
            // Read-only files are opened for reading only; others are tried with ReadWrite access
            // and FileShare.Read so SaveToFile can write back to them.
            bool readOnlyFile = (info.Attributes & FileAttributes.ReadOnly) != 0;
            if (readOnlyFile)
            {
                return info.OpenRead();
            }
            else
            {
                try
                {
                    return info.Open(System.IO.FileMode.Open,
                        System.IO.FileAccess.ReadWrite,
                        System.IO.FileShare.Read);
                }
                catch (System.IO.IOException)
                {
                    // When the read-write open fails with an IOException, the file is opened
                    // read-only, and SaveToFile will then throw because the stream cannot be
                    // written.
                    return info.OpenRead();
                }
            }
        }
        else
        {
            // A path that does not exist raises ArgumentException rather than
            // FileNotFoundException.
            throw new ArgumentException(PdfNamedAction.GetString("", 1), PdfNamedAction.GetString("", 1));
        }
    }

    /// <summary>
    /// provides with stream based on memory
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static System.IO.Stream PrepareMemoryStream(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        // MemoryStream wraps the given array without copying it, so the caller's array backs the
        // loaded document.
        System.IO.MemoryStream memoryStream =
            new System.IO.MemoryStream(data);

        return memoryStream;
    }

    /// <summary>
    /// Copies the stream into memory without its trailing zero bytes.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    private System.IO.Stream PrepareMemoryStream(System.IO.Stream stream)
    {
        // The whole source is read from position 0 into one buffer sized by stream.Length, so the
        // stream must report its length.
        byte[] b = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(b, 0, b.Length);
        // Scans backward from the last byte past every zero byte; for 10 bytes whose last three
        // are zero, i stops at 6 and 7 bytes are kept.
        int i = b.Length - 1;
        while (true)
        {
            if (b[i] == 0x00)
            {
                i--;
            }
            else
            {
                break;
            }
        }
        byte[] c = new byte[i + 1];
        Array.Copy(b, c, i + 1);

        MemoryStream destination = new MemoryStream();
        destination.Write(c, 0, c.Length);
        // The caller's stream is disposed here; only the trimmed copy stays in use.
        stream.Dispose();
        return destination;
    }
    #endregion

    #region Add new objects
    /// <summary>
    /// Saves the document back to its source stream and file.
    /// </summary>
    public void SaveToFile()
    {
        // The document is saved into memoryStream before the writability check, so that pass runs
        // even when the source cannot be written.
        Save(memoryStream);
        if (!fileStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.GetString("", 17));
        }

        using (PdfStreamWriter writer = new PdfStreamWriter(fileStream))
        {
            // An incremental update is appended after the existing bytes; otherwise the whole
            // document is rewritten from position 0.
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                WriteDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(fileStream);
            }

            // For documents opened from a path, the full contents of the source stream are then
            // copied back into the file.
            if (!string.IsNullOrEmpty(filename))
            {
                using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Write))
                {
                    int count = (int)fileStream.Length;
                    fileStream.Position = 0L;
                    byte[] data = new byte[count];
                    fileStream.Read(data, 0, count);
                    file.Write(data, 0, count);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates the form if the document has none.
    /// </summary>
    public void CreateForm()
    {
        // Nothing happens when a form is already cached, so an existing form is never replaced.
        if (this.form == null)
        {
            // A new empty form is referenced from the catalog and registered, so it is written
            // with the document.
            this.form = new PdfFormWidget(this.CrossTable);
            Catalog.SetProperty(PdfNamedAction.GetString("", 13), new PdfReference((IPdfWrapper)this.form));
            Catalog.Register(this.form);
        }
    }

    /// <summary>
    /// Creates the Attachments.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        // The cached collection is always replaced by a new empty one, which is set as the
        // embedded files of a freshly created names entry.
        this.attachments = new PdfAttachmentCollection();
        this.Catalog.CreateNames();
        this.Catalog.GetNames().SetEmbeddedFiles(this.attachments);
        return this.attachments;
    }

    /// <summary>
    /// Creates the Bookmarks.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // The new collection is referenced from the catalog right away, replacing any earlier
        // bookmarks reference.
        this.bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.GetString("", 14), new PdfReference((IPdfWrapper)this.bookmarks));
        return this.bookmarks;
    }

    /// <summary>
    /// Saves the document to the stream.
    /// </summary>
    /// <param name="stream"></param>
    public override void Save(System.IO.Stream stream)
    {
        using (PdfStreamWriter modifyWriter = new PdfStreamWriter(stream))
        {
            ApplyPreferenceSettings();

            // Incremental saving needs the security state to match the loaded encryption, an
            // unchanged encryptor and incremental updates allowed; for example, enabling security
            // on an unencrypted file makes Enabled differ from isEncrypted and forces a full
            // rewrite.
            bool incremental = Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate;

            if (incremental)
            {
                // The original bytes are copied into the output first, so the update follows them.
                PlushFileData(modifyWriter);
                WriteDocument(modifyWriter);
            }
            else
            {
                // A full rewrite uses a fresh reader over the same source stream and encrypt
                // dictionary; the finally block restores the original reader even when writing
                // throws.
                PdfReader table = CrossTable;
                base.SetCrossTable(new PdfReader(table.GetStream(), table.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(modifyWriter);
                }
                finally
                {
                    base.SetCrossTable(table);
                }
            }
        }
    }
    #endregion

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase p, List<PdfField> fields)
    {
        if (fields.Count > 0)
        {
            // A form is created only when there are fields to add and the document has none.
            if (Form == null)
                CreateForm();

            for (int i = 0, count = fields.Count; i < count; i++)
            {
                PdfField firstField = fields[i];
                Form.Fields.AddField(firstField, p);
            }
        }
    }

    internal override PdfPageBase ClonePage(
        PdfDocumentBase doc,
        PdfPageBase page,
        List<PdfArray> fields)
    {
        PdfPageBase result = Pages.ClonePage(doc, page, fields);

        return result;
    }

    internal override PdfForm GetForm()
    {
        // When no form exists, one is created, and the Form property then returns it from the
        // cache.
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
            CreateForm();

        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void System.IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // The disposed flag makes repeated calls do nothing, which also covers the finalizer
        // running after Dispose.
        if (!disposed)
        {
            disposed = true;
            // Streams supplied by the caller are left open; only the reference is dropped.
            if (ownsStream)
            {
                fileStream.Close();
            }
            fileStream = null;
            form = null;
            MPages = null;
            bookmarks = null;
        }
    }

    public override void Close(bool saveChanges)
    {
        // Sections are cleared before the base close and the document is disposed afterwards, so
        // it cannot be used after Close.
        m_sections = null;
        base.Close(saveChanges);
        Dispose();
    }

    public override object Clone()
    {
        // The clone is shallow: it shares the source stream, cross table and cached wrappers with
        // this instance, and it copies ownsStream, so disposing either one closes an owned stream
        // for both.
        return this.MemberwiseClone();
    }

    #region Implementation
    /// <summary>
    /// Writes the page labels from the modified page numbers.
    /// </summary>
    internal void BuildPageList()
    {
        // The page labels dictionary is created in the catalog when absent, and its number array
        // is replaced on every call.
        PdfDictionary pageLabelsDict =
            this.Catalog.GetValue(PdfNamedAction.GetString("", 10)) as PdfDictionary;
        if (pageLabelsDict == null)
        {
            pageLabelsDict = new PdfDictionary();
            this.Catalog.SetValue(PdfNamedAction.GetString("", 10), pageLabelsDict);
        }

        PdfArray newNums = new PdfArray();
        pageLabelsDict.SetValue(PdfNamedAction.GetString("", 10), newNums);
        IPdfPrimitive pagesReference = this.Catalog.GetValue(PdfNamedAction.GetString("", 10));
        PdfDictionary pages = CrossTable.Resolve(pagesReference) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.GetString("", 10)) as PdfArray;

        int modifiedPageIndex = 0;
        // For each kid of the pages dictionary, a start index and a label are added; the index
        // advances by the count of that kid's own kids, so kids with 3 and 2 children start at 0
        // and 3.
        for (int pageNumbersIndex = 0; pageNumbersIndex < kids.GetCount(); pageNumbersIndex++)
        {
            PdfPageNumber currentPageNumbers = modifiedPageNumbers[pageNumbersIndex];
            // A missing entry is replaced by a default PdfPageNumber so every kid still gets a
            // label.
            if (currentPageNumbers == null)
            {
                currentPageNumbers = new PdfPageNumber();
            }

            newNums.Add(new PdfNumber(modifiedPageIndex));
            PdfReference kidReference = kids.GetItem(pageNumbersIndex) as PdfReference;
            PdfDictionary kid = CrossTable.Resolve(kidReference) as PdfDictionary;
            PdfArray kidKids = kid.GetValue(PdfNamedAction.GetString("", 10)) as PdfArray;
            modifiedPageIndex += kidKids.GetCount();
            newNums.Add(((IPdfWrapper)currentPageNumbers).GetElement());
        }
    }

    private void Load(System.IO.Stream stream)
    {
        // The stream must be readable and seekable, because parsing reads it from several
        // positions.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.GetString("", 16), PdfNamedAction.GetString("", 16));
        }

        this.fileStream = stream;
        // A PdfHeaderReader serves as the cross table while the section collection is created, and
        // the real PdfReader replaces it right after.
        base.SetCrossTable(new PdfHeaderReader());
        this.m_sections = new PdfSectionCollection(this);

        PdfReader pdfLoad = new PdfReader(stream);
        pdfLoad.SetDocument(this);
        base.SetCrossTable(pdfLoad);
        // Decrypt runs before the catalog is built so the encryptor is installed on the cross
        // table first; ParseMetaData then needs both isEncrypted and the catalog.
        isEncrypted = Decrypt();
        base.SetCatalog(GetCatalog());
        ParseMetaData();
        ParsePdfVersion();
        ParseTaggedPdfFlag();
    }

    private void ParseTaggedPdfFlag()
    {
        // TaggedPdf is changed only when both the dictionary and its entry exist; otherwise the
        // FileStructure default stays.
        PdfDictionary dict = CrossTable.GetRootDictionary().GetValue(PdfNamedAction.GetString("", 2)) as PdfDictionary;
        if (dict != null && dict.ContainsKey(PdfNamedAction.GetString("", 2)))
        {
            PdfBooleanValue tagged = dict.GetValue(PdfNamedAction.GetString("", 2)) as PdfBooleanValue;
            FileStructure.TaggedPdf = tagged.GetValue();
        }
    }

    /// <summary>
    /// Fetches the file version.
    /// </summary>
    private void ParsePdfVersion()
    {
        // The first line of the source stream is read, and the version is set only when that line
        // starts with "trailer".
        PdfTrailerReader reader = new PdfTrailerReader(this.fileStream);
        reader.SetPosition(0L);
        string line = reader.ReadLine();
        if (!line.StartsWith("trailer"))
        {
            return;
        }

        line = reader.ReadLine();
        if (line == null)
        {
            return;
        }

        // The lookup map is static and built once, then shared by every document.
        if (PdfVersionLookup.VersionMap == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add("PageNumbers", 0);
            dictionary.Add("Page", 1);
            dictionary.Add("XObject", 2);
            dictionary.Add("Annot", 3);
            dictionary.Add("Font", 4);
            dictionary.Add("ExtGState", 5);
            dictionary.Add("Pages", 6);
            PdfVersionLookup.VersionMap = dictionary;
        }

        int value;
        if (!PdfVersionLookup.VersionMap.TryGetValue(line, out value))
        {
            return;
        }

        // The second line picks the version, and "Annot" also turns off incremental updates, so
        // Save then rewrites the whole file; a line not in the map leaves the version unchanged.
        switch (value)
        {
            case 0:
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case 1:
                FileStructure.Version = PdfVersion.Version1_0;
                break;
            case 2:
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case 3:
                FileStructure.Version = PdfVersion.Version1_2;
                FileStructure.IncrementalUpdate = false;
                break;
            case 4:
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case 5:
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case 6:
                FileStructure.Version = PdfVersion.Version1_6;
                break;
        }
    }

    /// <summary>
    /// Fetches the catalog.
    /// </summary>
    private PdfCatalog GetCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetRootDictionary());
        // The root dictionary is re-registered to the catalog wrapper so references to it resolve
        // to the catalog.
        PdfObjects.ReregisterReference(CrossTable.GetRootDictionary(), catalog);
        CheckRotation(catalog);
        return catalog;
    }

    /// <summary>
    /// IsRotated is set when a catalog entry, stored directly or through a reference, is a
    /// dictionary holding one of the checked keys; it is never reset to false here.
    /// </summary>
    private void CheckRotation(PdfDictionary dictionary)
    {
        if (!dictionary.ContainsKey(PdfNamedAction.GetString("", 4)))
        {
            return;
        }

        IPdfPrimitive value = dictionary.GetValue(PdfNamedAction.GetString("", 4));
        PdfDictionary target = null;
        if (value is PdfReference)
        {
            target = (value as PdfReference).GetObject() as PdfDictionary;
        }
        else if (value is PdfDictionary)
        {
            target = value as PdfDictionary;
        }

        if (target != null
            && (target.ContainsKey(PdfNamedAction.GetString("", 4))
                || target.ContainsKey(PdfNamedAction.GetString("", 4))))
        {
            IsRotated = true;
        }
    }

    /// <summary>
    /// Brings the document information of an encrypted document in line with its XMP metadata.
    /// </summary>
    private void ParseMetaData()
    {
        PdfDictionary info = null;
        // The trailer value is wrapped in a PdfReference before dereferencing; info stays null
        // when the trailer has no such entry.
        IPdfPrimitive infoReference = CrossTable.GetTrailer().GetValue(PdfNamedAction.GetString("", 4));
        if (infoReference != null)
        {
            PdfReference reference = new PdfReference(infoReference);
            info = PdfReader.Dereference(reference) as PdfDictionary;
        }

        // Only encrypted documents that carry XMP metadata are changed: each information entry
        // present is overwritten with the XMP value when that value is non-empty and differs.
        if (info != null && isEncrypted && Catalog.GetXmpMetadata() != null)
        {
            XmpMetadata xmpMetadata = Catalog.GetXmpMetadata();

            if (info.ContainsKey(PdfNamedAction.GetString("", 4))
                && xmpMetadata.PDFSchema != null
                && xmpMetadata.PDFSchema.GetProducer() != string.Empty
                && xmpMetadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringValue).GetValue())
            {
                info.SetValue(PdfNamedAction.GetString("", 4), new PdfStringValue(xmpMetadata.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey(PdfNamedAction.GetString("", 4))
                && xmpMetadata.DublinCoreSchema.GetCreator().GetItems() != null
                && xmpMetadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && xmpMetadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringValue).GetValue())
            {
                info.SetValue(PdfNamedAction.GetString("", 4), new PdfStringValue(xmpMetadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }

            if (info.ContainsKey(PdfNamedAction.GetString("", 4))
                && xmpMetadata.DublinCoreSchema != null
                && xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringValue).GetValue())
            {
                info.SetValue(PdfNamedAction.GetString("", 4), new PdfStringValue(xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (info.ContainsKey(PdfNamedAction.GetString("", 4))
                && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.GetCreatorTool() != string.Empty
                && xmpMetadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringValue).GetValue())
            {
                info.SetValue(PdfNamedAction.GetString("", 4), new PdfStringValue(xmpMetadata.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey(PdfNamedAction.GetString("", 4))
                && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && xmpMetadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringValue).GetValue())
            {
                DateTime createDate = xmpMetadata.BasicSchema.GetCreateDate();
                // The XMP date is written back as a string in the format given by GetString, not
                // as the DateTime default text.
                info.SetValue(PdfNamedAction.GetString("", 4), new PdfStringValue(createDate.ToString(PdfNamedAction.GetString("", 4))));
            }

            if (info.ContainsKey(PdfNamedAction.GetString("", 4))
                && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && xmpMetadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.GetString("", 4)) as PdfStringValue).GetValue())
            {
                DateTime modifyDate = xmpMetadata.BasicSchema.GetModifyDate();
                info.SetValue(PdfNamedAction.GetString("", 4), new PdfStringValue(modifyDate.ToString(PdfNamedAction.GetString("", 4))));
            }
        }

        if (info != null)
        {
            // When an information dictionary exists, its wrapper is built here and the dictionary
            // is re-registered to the wrapper's element, so the DocumentInformation getter returns
            // this wrapper.
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReregisterReference(info, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Checks the password of an encrypted document and sets up its security.
    /// </summary>
    private bool Decrypt()
    {
        bool isPdfEncrypt = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        bool needDecrypt = true;

        // An entry in the encrypt dictionary can disable decryption; without that entry,
        // decryption is required whenever an encrypt dictionary exists.
        if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfNamedAction.GetString("", 7)))
        {
            needDecrypt = (encryptDictionary.GetValue(PdfNamedAction.GetString("", 7)) as PdfBooleanValue).GetValue();
        }

        if (encryptDictionary != null && needDecrypt)
        {
            // A document opened without a password is checked against the empty password.
            if (password == null)
            {
                password = string.Empty;
            }

            // The trailer's ID array is required, and its first element is passed to the password
            // check.
            IPdfPrimitive id = trailer.GetValue(PdfNamedAction.GetString("", 7));
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.GetString("", 7));
            }

            PdfArray identity = id as PdfArray;
            PdfStringValue firstId = identity.GetItem(0) as PdfStringValue;
            isPdfEncrypt = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            encryptor.ReadFrom(encryptDictionary);
            if (!encryptor.CheckPassword(password, firstId))
            {
                // A failed check closes the document before the exception is thrown.
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.GetString("", 7));
            }

            encryptDictionary.SetEncrypt(false);
            // After a successful check, the same encryptor is shared by the security settings and
            // the cross table.
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return isPdfEncrypt;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = this.Catalog;
        // Returns null when the catalog entry is absent or does not resolve to a dictionary; the
        // Form getter relies on this.
        PdfDictionary dict = PdfReader.Dereference(catalog.GetValue(PdfNamedAction.GetString("", 14))) as PdfDictionary;
        return dict;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = this.Catalog;
        // Returns null when the catalog entry is absent or not a dictionary, which leaves
        // Attachments null.
        PdfDictionary dict = PdfReader.Dereference(catalog.GetValue(PdfNamedAction.GetString("", 2))) as PdfDictionary;
        return dict;
    }

    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.SetDocument(this);
        // Page labels are rebuilt only after PageNumber has been assigned.
        if (this.isUsePageNumbers)
        {
            BuildPageList();
        }
        CrossTable.Save(writer);
        // After the cross table writes the objects, a new xref writer is attached to the same
        // writer.
        base.SetXrefWriter(new PdfXrefWriter(writer));
    }

    private void PlushFileData(PdfStreamWriter writer)
    {
        // The whole source stream is copied into the output from position 0, so an incremental
        // update keeps the original bytes unchanged in front of it.
        long count = fileStream.Length;
        byte[] data = new byte[count];
        fileStream.Position = 0;
        fileStream.Read(data, 0, (int)count);
        writer.Write(data);
    }
    #endregion
    #endregion
}
