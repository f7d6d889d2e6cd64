/*
 * Opens an existing PDF from a path, a byte array or a stream, authenticates it when it is
 * encrypted, and saves it either as a full rewrite or as an update appended after the original
 * bytes. Every constructor ends in Load. Load installs a cross table over the source stream, then
 * checks encryption, loads the catalog, syncs the information dictionary with XMP metadata, and
 * reads the header version and the mark-info flag, in that order. Form, attachments, bookmarks,
 * document information and conformance are built from the catalog on first access and cached in
 * fields. Save and SaveToFile both write through WriteDocument, which rebuilds the numbering array
 * when page numbers were assigned and then writes the cross table.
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

internal partial class LoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by CheckModified during Load when the catalog entry it inspects holds the key it
    /// checks; nothing in this class sets it back to false.
    /// </summary>
    internal bool Modified
    {
        get { return this.m_modified; }
        set { this.m_modified = value; }
    }

    /// <summary>
    /// The getter and setter use different fields: the getter returns m_pageNumber, and the setter
    /// appends to m_pageNumbers, so a value that was set is not what the getter reads back.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return this.m_pageNumber;
        }
        set
        {
            if (this.m_pageNumbers == null)
            {
                this.m_pageNumbers = new PdfPageNumberCollection();
            }
            // This flag makes the next WriteDocument call RebuildPageTree, which reads
            // m_pageNumbers by kid index.
            this.m_pageNumbersChanged = true;
            this.m_pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return this.m_password; }
        set { this.m_password = value; }
    }

    /// <summary>
    /// Stays null while the catalog has no names dictionary, so each access retries the lookup;
    /// CreateAttachments is the way to build a collection for such a document.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (this.m_attachments == null)
            {
                PdfDictionary names = this.GetNamesDictionary();
                if (names != null)
                {
                    this.m_attachments = new PdfAttachmentCollection(names, this.CrossTable);
                    this.Catalog.Attach(this.m_attachments);
                }
            }
            return this.m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB.
            if ((this.m_colorSpace == PdfColorSpace.RGB) || (this.m_colorSpace == PdfColorSpace.CMYK) || (this.m_colorSpace == PdfColorSpace.GrayScale))
            {
                return this.m_colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // The setter normalises the same way, so assigning an unsupported colour space stores
            // RGB instead of throwing.
            if ((value == PdfColorSpace.RGB) || (value == PdfColorSpace.CMYK) || (value == PdfColorSpace.GrayScale))
            {
                this.m_colorSpace = value;
                return;
            }
            this.m_colorSpace = PdfColorSpace.RGB;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // Returns null when the catalog has no form dictionary; CreateForm or GetForm builds
            // one in that case.
            if (this.m_form == null)
            {
                PdfDictionary formDictionary = this.GetFormDictionary();
                if (formDictionary != null)
                {
                    this.m_form = new PdfFormWidget(formDictionary, this.CrossTable);
                    this.Catalog.Attach(this.m_form);
                    // When the form is first wrapped, each page that is a PdfPageWidget reloads
                    // its widgets so they bind to the new form; SuppressWidgets skips this pass.
                    if (!PdfPageBase.SuppressWidgets)
                    {
                        // The page list is reached through the form's cross table and cast back to
                        // LoadedDocument.
                        for (int i = 0; i < (this.m_form.CrossTable.GetDocument() as LoadedDocument).Pages.Count; i++)
                        {
                            if ((this.m_form.CrossTable.GetDocument() as LoadedDocument).Pages[i] is PdfPageWidget)
                            {
                                ((this.m_form.CrossTable.GetDocument() as LoadedDocument).Pages[i] as PdfPageWidget).ReloadWidgets();
                            }
                        }
                    }
                }
            }
            return this.m_form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing outline dictionary is dereferenced, because the catalog entry may be an
            // indirect reference, and Initialize then reads its items.
            if (this.m_bookmarks == null)
            {
                if (this.Catalog.ContainsKey(PdfNamedAction.b("", 11)))
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(this.Catalog.GetItem(PdfNamedAction.b("", 11))) as PdfDictionary;
                    this.m_bookmarks = new PdfBookmarkCollection(outlines, this.CrossTable);
                    this.m_bookmarks.Initialize();
                }
                else
                {
                    // With no entry, CreateBookmarks registers an empty collection in the catalog,
                    // so reading this property changes the catalog of a document that had no
                    // bookmarks.
                    this.m_bookmarks = this.CreateBookmarks();
                }
            }
            return this.m_bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level other than None is cached; a None result is worked out again on every read.
            if (this.m_conformance != PdfConformanceLevel.None)
            {
                return this.m_conformance;
            }
            PdfArray intents = this.Catalog.GetItem(PdfNamedAction.b("", 0)) as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.GetCount(); i++)
                {
                    PdfDictionary intent = intents.GetItem(i) as PdfDictionary;
                    // Array entries that are not dictionaries are skipped rather than treated as
                    // errors.
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.GetItem(PdfNamedAction.b("", 0)) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.b("", 0))
                    {
                        this.m_conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second test also requires a matching entry in the information dictionary
                    // before Pdf_X1A2001 is chosen.
                    if ((subtype.GetValue() == PdfNamedAction.b("", 0)) && this.DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 0)))
                    {
                        PdfString version = this.DocumentInformation.Dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfString;
                        if (version.GetValue() == PdfNamedAction.b("", 0))
                        {
                            this.m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When the intents array exists, any result other than Pdf_A1B, including None or
            // Pdf_X1A2001, is returned without reading XMP. A Pdf_A1B result still goes on to the
            // XMP scan, and if that scan finds no match the level is reset to None at the end.
            if ((intents != null) && (this.m_conformance != PdfConformanceLevel.Pdf_A1B))
            {
                return this.m_conformance;
            }

            string partName = PdfNamedAction.b("", 0);
            string conformanceName = PdfNamedAction.b("", 0);
            XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Scans the grandchildren of the xmpmeta element. Each child is tested first through
            // its attributes and then through its child elements; the found flag stops the outer
            // loop after the first match.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[partName];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                    if ((partAttribute != null) && (conformanceAttribute != null)
                        && (partAttribute.Value == PdfNamedAction.b("", 0))
                        && (conformanceAttribute.Value == PdfNamedAction.b("", 0)))
                    {
                        this.m_conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child.InnerXml.Contains(PdfNamedAction.b("", 0))
                        && (child[partName].InnerText == PdfNamedAction.b("", 0))
                        && (child[conformanceName].InnerText == PdfNamedAction.b("", 0)))
                    {
                        this.m_conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            if (!found)
            {
                this.m_conformance = PdfConformanceLevel.None;
            }
            return this.m_conformance;
        }
    }

    /// <summary>
    /// The file stream opened here is read into memory and disposed by TrimTrailingZeros in the
    /// chained constructor, so m_stream is an in-memory copy; m_fileName lets SaveToFile write
    /// results back to disk.
    /// </summary>
    public LoadedDocument(string filename) : this(OpenFile(filename))
    {
        this.m_ownsStream = true;
        this.m_fileName = filename;
    }

    /// <summary>
    /// This overload chains to the password constructor, which does not trim, so m_stream is the
    /// file stream itself and is closed on Dispose because m_ownsStream is set.
    /// </summary>
    public LoadedDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        this.m_ownsStream = true;
        this.Password = password;
        this.m_fileName = filename;
    }

    /// <summary>
    /// The byte array is wrapped in a MemoryStream and goes through the trimming constructor; the
    /// stream built here is disposed there and replaced by a copy.
    /// </summary>
    public LoadedDocument(byte[] data) : this(CreateStream(data))
    {
        this.m_ownsStream = true;
    }

    public LoadedDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        this.Password = password;
        this.m_ownsStream = true;
    }

    /// <summary>
    /// m_tempStream is created before the null check. The caller's stream is copied without its
    /// trailing zero bytes and then disposed, so the caller cannot use it afterwards. m_ownsStream
    /// is not set here, so Dispose leaves the trimmed copy open unless another constructor chained
    /// in.
    /// </summary>
    public LoadedDocument(Stream stream)
    {
        this.m_tempStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        Stream trimmed = this.TrimTrailingZeros(stream);
        this.Load(trimmed);
    }

    /// <summary>
    /// The stream is loaded as given, with no trimming. The password must be stored before Load
    /// because CheckEncryption reads m_openPassword. A null password throws here, while the
    /// one-argument path treats a missing password as empty.
    /// </summary>
    public LoadedDocument(Stream stream, string password)
    {
        this.m_tempStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        this.m_openPassword = password;
        this.Load(stream);
    }

    /// <summary>
    /// Runs the shared cleanup when Dispose was never called; Dispose suppresses this finalizer.
    /// </summary>
    ~LoadedDocument()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// A missing path throws before any stream is opened.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        if (!File.Exists(filename))
        {
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        }
        FileInfo info = new FileInfo(filename);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        // A file with the read-only attribute is opened for reading only, so SaveToFile later
        // throws because the stream cannot be written.
        if (readOnly)
        {
            return info.OpenRead();
        }
        Stream stream;
        try
        {
            // Opens the file for read-write while letting other readers share it. If that fails
            // with an IOException, the file is opened read-only instead, so construction still
            // succeeds.
            stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Performs a full Save into m_tempStream first, then updates m_stream itself; a source stream
    /// that cannot be written throws after that first save.
    /// </summary>
    public void SaveToFile()
    {
        PdfWriter writer = null;
        this.Save(this.m_tempStream);
        if (!this.m_stream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 12));
        }
        writer = new PdfWriter(this.m_stream);
        try
        {
            // In incremental mode the writer is positioned at the end of m_stream and the new
            // objects are appended there. Otherwise Save rewrites m_stream from its own writer.
            if (this.FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                this.WriteDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                this.Save(this.m_stream);
            }
            // When the document came from a path, the whole of m_stream is copied back to that
            // file. The copy is limited to int length and is written from the start of the file
            // without truncating it.
            if (!string.IsNullOrEmpty(this.m_fileName))
            {
                FileStream file = new FileStream(this.m_fileName, FileMode.Open, FileAccess.Write);
                try
                {
                    int length = (int)this.m_stream.Length;
                    this.m_stream.Position = 0L;
                    byte[] buffer = new byte[length];
                    this.m_stream.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
                finally
                {
                    if (file != null)
                    {
                        file.Dispose();
                    }
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached. Otherwise it registers a reference to the new
    /// form in the catalog and attaches it, so it is written on the next save.
    /// </summary>
    public void CreateForm()
    {
        if (this.m_form == null)
        {
            this.m_form = new PdfFormWidget(this.CrossTable);
            this.Catalog.SetItem(PdfNamedAction.b("", 11), new PdfReference((IPdfWrapper)this.m_form));
            this.Catalog.Attach(this.m_form);
        }
    }

    /// <summary>
    /// Replaces any cached collection without checking for one, and makes sure the catalog has a
    /// names dictionary to hold the embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        this.m_attachments = new PdfAttachmentCollection();
        this.Catalog.CreateNames();
        this.Catalog.GetNames().SetEmbeddedFiles(this.m_attachments);
        return this.m_attachments;
    }

    /// <summary>
    /// Replaces any cached collection and points the catalog entry at the new empty one, which
    /// drops an existing outline tree from the catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        this.m_bookmarks = new PdfBookmarkCollection();
        this.Catalog.SetItem(PdfNamedAction.b("", 9), new PdfReference((IPdfWrapper)this.m_bookmarks));
        return this.m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        PdfWriter writer = new PdfWriter(stream);
        try
        {
            this.OnSaving();
            // A full rewrite is chosen when security was switched on or off since loading, when
            // the encryptor's settings changed, or when incremental update is off. For example, a
            // document loaded unencrypted with Security.Enabled later set to true gives false !=
            // true, so it is rewritten.
            if ((this.Security.Enabled != this.m_isEncrypted)
                || (this.m_isEncrypted && this.Security.Encryptor.HasChanged())
                || !this.FileStructure.IncrementalUpdate)
            {
                PdfCrossTable crossTable = this.CrossTable;
                // The rewrite uses a fresh cross table over the same source and encryption
                // dictionary so every object is written again. The original table is restored in
                // the finally block, so the document keeps working after the save.
                base.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
                this.CrossTable.SetDocument(this);
                try
                {
                    this.WriteDocument(writer);
                }
                finally
                {
                    base.SetCrossTable(crossTable);
                }
            }
            else
            {
                // The incremental path first copies the original bytes to the output, then appends
                // only the new cross-table section.
                this.CopyOriginal(writer);
                this.WriteDocument(writer);
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // The form is created only when there is at least one field, so an empty list leaves the
        // catalog untouched.
        if ((fields.Count > 0) && (this.Form == null))
        {
            this.CreateForm();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            this.Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
    {
        return this.Pages.ClonePage(document, page, destinations);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Load usually fills this field already through SyncInformationWithMetadata. This
            // lookup covers the case where the trailer has no information dictionary, falling back
            // to the base implementation.
            if (this.m_documentInformation == null)
            {
                PdfDictionary trailer = this.CrossTable.GetTrailer();
                PdfDictionary information = PdfCrossTable.Dereference(trailer.GetItem(PdfNamedAction.b("", 19))) as PdfDictionary;
                if (information == null)
                {
                    this.m_documentInformation = base.DocumentInformation;
                }
                else
                {
                    this.m_documentInformation = new PdfDocumentInformation(information, this.Catalog);
                }
            }
            return this.m_documentInformation;
        }
    }

    internal override PdfForm GetForm()
    {
        // Makes sure a PdfFormWidget exists. If Form returns some other non-null form, CreateForm
        // does nothing and that form is returned as it is.
        PdfFormWidget widget = this.Form as PdfFormWidget;
        if (widget == null)
        {
            this.CreateForm();
        }
        return this.Form;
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

    /// <summary>
    /// m_disposed makes repeated calls harmless. The stream is closed only when this instance owns
    /// it, and the cached form, pages and bookmarks are dropped.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (this.m_disposed)
        {
            return;
        }
        this.m_disposed = true;
        if (this.m_ownsStream)
        {
            this.m_stream.Close();
        }
        this.m_stream = null;
        this.m_form = null;
        this.MPages = null;
        this.m_bookmarks = null;
    }

    /// <summary>
    /// CheckEncryption calls this when authentication fails, so a document with a wrong password
    /// releases its stream before the exception is thrown.
    /// </summary>
    public override void Close(bool completely)
    {
        this.m_sections = null;
        base.Close(completely);
        this.Dispose();
    }

    /// <summary>
    /// The clone is shallow, so it shares the stream, cross table and catalog with the original;
    /// disposing either one closes a stream they both use when it is owned.
    /// </summary>
    public override object Clone()
    {
        return base.MemberwiseClone();
    }

    /// <summary>
    /// Creates the catalog dictionary if it is missing and replaces its array with a new one. It
    /// then adds one pair per kid of the page-tree root: the index of that kid's first page,
    /// followed by its page-number element.
    /// </summary>
    internal void RebuildPageTree()
    {
        PdfDictionary labels = this.Catalog.GetItem(PdfNamedAction.b("", 11)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            this.Catalog.SetProperty(PdfNamedAction.b("", 11), labels);
        }
        PdfArray numbers = new PdfArray();
        labels.SetProperty(PdfNamedAction.b("", 11), numbers);
        IPdfPrimitive pagesEntry = this.Catalog.GetItem(PdfNamedAction.b("", 11));
        PdfDictionary pages = this.CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetItem(PdfNamedAction.b("", 11)) as PdfArray;
        int pageIndex = 0;
        // m_pageNumbers must exist and hold at least as many entries as there are kids, because it
        // is indexed by kid position; a null entry gets a default PdfPageNumber.
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pageNumber = this.m_pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            PdfDictionary kid = this.CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetItem(PdfNamedAction.b("", 11)) as PdfArray;
            // The start index accumulates each kid's own kid count. For kids holding 3 and 2
            // pages, the array becomes 0, number0, 3, number1.
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)pageNumber).GetElement());
        }
    }

    internal override bool IsEncrypted
    {
        get { return this.m_isEncrypted; }
    }

    private void Load(Stream stream)
    {
        // The cross table parses by seeking, so streams that are forward-only or cannot be read
        // are rejected before any state is set.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }
        this.m_stream = stream;
        PdfDocumentSetup setup = new PdfDocumentSetup();
        base.SetSetup(setup);
        this.m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream);
        crossTable.SetDocument(this);
        base.SetCrossTable(crossTable);
        // Encryption is checked right after the cross table exists, so its encryptor is installed
        // before LoadCatalog reads the catalog. SyncInformationWithMetadata needs Catalog, so it
        // must come after SetCatalog.
        this.m_isEncrypted = this.CheckEncryption();
        base.SetCatalog(this.LoadCatalog());
        this.SyncInformationWithMetadata();
        this.ReadVersion();
        this.ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = this.CrossTable.GetDocumentCatalog().GetItem(PdfNamedAction.b("", 7)) as PdfDictionary;
        // TaggedPdf is only changed when both the dictionary and its key exist; otherwise the
        // FileStructure default stays.
        if ((markInfo != null) && markInfo.ContainsKey(PdfNamedAction.b("", 7)))
        {
            PdfBoolean marked = markInfo.GetItem(PdfNamedAction.b("", 7)) as PdfBoolean;
            this.FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void ReadVersion()
    {
        // Reads the header from offset 0 of m_stream, separately from the cross table's own
        // reading.
        PdfReader reader = new PdfReader(this.m_stream);
        reader.Seek(0L);
        string token = reader.GetNextToken();
        if (!token.StartsWith(PdfNamedAction.b("", 8)))
        {
            return;
        }
        token = reader.GetNextToken();
        if (token == null)
        {
            return;
        }
        // The token map is static, built by the first document that reads a version and shared by
        // every later one.
        if (VersionMap.Versions == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(PdfNamedAction.b("", 8), 0);
            dictionary.Add(PdfNamedAction.b("", 8), 1);
            dictionary.Add(PdfNamedAction.b("", 8), 2);
            dictionary.Add(PdfNamedAction.b("", 8), 3);
            dictionary.Add(PdfNamedAction.b("", 8), 4);
            dictionary.Add(PdfNamedAction.b("", 8), 5);
            dictionary.Add(PdfNamedAction.b("", 8), 6);
            VersionMap.Versions = dictionary;
        }
        int num;
        // A token not in the map leaves FileStructure.Version at its default.
        if (!VersionMap.Versions.TryGetValue(token, out num))
        {
            return;
        }
        switch (num)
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
                // This version also turns incremental update off, which makes Save and SaveToFile
                // do full rewrites.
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
        }
    }

    private PdfCatalog LoadCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, this.CrossTable.GetDocumentCatalog());
        // The wrapper replaces the raw catalog dictionary in PdfObjects, so later lookups of the
        // same object resolve to the PdfCatalog.
        PdfObjects.Replace(this.CrossTable.GetDocumentCatalog(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            this.CheckModified(dictionary);
        }
        return catalog;
    }

    private void CheckModified(PdfDictionary catalog)
    {
        if (!catalog.ContainsKey(PdfNamedAction.b("", 18)))
        {
            return;
        }
        PdfDictionary dictionary;
        // The entry may be an indirect reference or an inline dictionary; both forms are handled
        // before the key test.
        if (catalog.GetItem(PdfNamedAction.b("", 18)) is PdfReference)
        {
            PdfReference reference = catalog.GetItem(PdfNamedAction.b("", 18)) as PdfReference;
            dictionary = reference.GetObject() as PdfDictionary;
        }
        else
        {
            dictionary = catalog.GetItem(PdfNamedAction.b("", 18)) as PdfDictionary;
        }
        if ((dictionary != null) && dictionary.ContainsKey(PdfNamedAction.b("", 18)))
        {
            this.Modified = true;
        }
    }

    private void SyncInformationWithMetadata()
    {
        PdfDictionary information = null;
        IPdfPrimitive infoEntry = this.CrossTable.GetTrailer().GetItem(PdfNamedAction.b("", 2));
        if (infoEntry != null)
        {
            PdfReference reference = new PdfReference(infoEntry);
            information = PdfCrossTable.Dereference(reference) as PdfDictionary;
        }
        // Without an information dictionary in the trailer nothing is wrapped, and the
        // DocumentInformation getter later falls back to the base implementation.
        if (information == null)
        {
            return;
        }
        // Only encrypted documents that carry XMP metadata are synced. Each block copies a
        // metadata value over the matching information entry when the entry exists and the value
        // is not empty and differs from it.
        if (this.m_isEncrypted && (this.Catalog.GetMetadata() != null))
        {
            XmpMetadata metadata = this.Catalog.GetMetadata();

            if (information.ContainsKey(PdfNamedAction.b("", 2))
                && (metadata.PDFSchema != null)
                && (metadata.PDFSchema.GetProducer() != string.Empty)
                && (metadata.PDFSchema.GetProducer() != (information.GetItem(PdfNamedAction.b("", 2)) as PdfString).GetValue()))
            {
                information.SetProperty(PdfNamedAction.b("", 2), new PdfString(metadata.PDFSchema.GetProducer()));
            }

            if (information.ContainsKey(PdfNamedAction.b("", 2))
                && (metadata.DublinCoreSchema.GetCreator().GetItems() != null)
                && (metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty)
                && (metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (information.GetItem(PdfNamedAction.b("", 2)) as PdfString).GetValue()))
            {
                information.SetProperty(PdfNamedAction.b("", 2), new PdfString(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }

            if (information.ContainsKey(PdfNamedAction.b("", 2))
                && (metadata.DublinCoreSchema != null)
                && (metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty)
                && (metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (information.GetItem(PdfNamedAction.b("", 2)) as PdfString).GetValue()))
            {
                information.SetProperty(PdfNamedAction.b("", 2), new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (information.ContainsKey(PdfNamedAction.b("", 2))
                && (metadata.BasicSchema != null)
                && (metadata.BasicSchema.GetCreatorTool() != string.Empty)
                && (metadata.BasicSchema.GetCreatorTool() != (information.GetItem(PdfNamedAction.b("", 2)) as PdfString).GetValue()))
            {
                information.SetProperty(PdfNamedAction.b("", 2), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }

            if (information.ContainsKey(PdfNamedAction.b("", 2)) && (metadata.BasicSchema != null))
            {
                // Dates are compared using DateTime's default string form, and a different value
                // is written back in the format named in the call.
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                if (createDate.ToString() != string.Empty)
                {
                    DateTime currentCreateDate = metadata.BasicSchema.GetCreateDate();
                    if (currentCreateDate.ToString() != (information.GetItem(PdfNamedAction.b("", 2)) as PdfString).GetValue())
                    {
                        DateTime newCreateDate = metadata.BasicSchema.GetCreateDate();
                        information.SetProperty(PdfNamedAction.b("", 2), new PdfString(newCreateDate.ToString(PdfNamedAction.b("", 2))));
                    }
                }
            }

            if (information.ContainsKey(PdfNamedAction.b("", 2)) && (metadata.BasicSchema != null))
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                if (modifyDate.ToString() != string.Empty)
                {
                    DateTime currentModifyDate = metadata.BasicSchema.GetModifyDate();
                    if (currentModifyDate.ToString() != (information.GetItem(PdfNamedAction.b("", 2)) as PdfString).GetValue())
                    {
                        DateTime newModifyDate = metadata.BasicSchema.GetModifyDate();
                        information.SetProperty(PdfNamedAction.b("", 2), new PdfString(newModifyDate.ToString(PdfNamedAction.b("", 2))));
                    }
                }
            }
        }
        // The information dictionary is wrapped even when no sync happened, and the wrapper's
        // element replaces the raw dictionary in PdfObjects.
        this.m_documentInformation = new PdfDocumentInformation(information, this.Catalog);
        PdfObjects.Replace(information, ((IPdfWrapper)this.m_documentInformation).GetElement());
    }

    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = this.CrossTable.GetTrailer();
        PdfDictionary encryption = this.CrossTable.GetEncryptionDictionary();
        bool encryptMetadata = true;
        // When the encryption dictionary's flag is false, the document is reported as not
        // encrypted and no encryptor is installed.
        if ((encryption != null) && encryption.ContainsKey(PdfNamedAction.b("", 14)))
        {
            encryptMetadata = (encryption.GetItem(PdfNamedAction.b("", 14)) as PdfBoolean).GetValue();
        }
        if ((encryption == null) || !encryptMetadata)
        {
            return encrypted;
        }
        // A null password is treated as the empty string, so a document opened without a password
        // is tried with an empty one.
        if (this.m_openPassword == null)
        {
            this.m_openPassword = string.Empty;
        }
        IPdfPrimitive idEntry = trailer.GetItem(PdfNamedAction.b("", 14));
        // Authentication needs the trailer's ID array; its first element is passed to
        // Authenticate, and a missing entry throws.
        if (idEntry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 14));
        }
        PdfArray ids = idEntry as PdfArray;
        PdfString id = ids.GetItem(0) as PdfString;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        encryptor.ReadFromDictionary(encryption);
        if (!encryptor.Authenticate(this.m_openPassword, id))
        {
            this.Close(true);
            throw new PdfDocumentException(PdfNamedAction.b("", 14));
        }
        encryption.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.SetSecurity(security);
        // The encryptor goes onto the cross table and into a new PdfSecurity before Load reads the
        // catalog.
        this.CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = this.Catalog;
        // Returns null when the catalog entry is not a dictionary, which the Form getter treats as
        // "no form".
        return PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 5))) as PdfDictionary;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = this.Catalog;
        // Returns null when the entry is not a dictionary, and the Attachments getter then stays
        // null.
        return PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 6))) as PdfDictionary;
    }

    /// <summary>
    /// Both save paths share this method; the incremental saver installed at the end is set on the
    /// base after the cross table has been written.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (this.m_pageNumbersChanged)
        {
            this.RebuildPageTree();
        }
        this.CrossTable.Save(writer);
        PdfIncrementalSaver saver = new PdfIncrementalSaver(writer);
        base.SetSaver(saver);
    }

    /// <summary>
    /// Copies the whole source stream so the appended update follows the original bytes unchanged;
    /// the length is cast to int for the read.
    /// </summary>
    private void CopyOriginal(PdfWriter writer)
    {
        long length = this.m_stream.Length;
        byte[] buffer = new byte[length];
        this.m_stream.Position = 0L;
        this.m_stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    /// <summary>
    /// Reads the whole stream and cuts the zero bytes at its end. For 10 bytes whose last 3 are
    /// zero, index stops at 6 and 7 bytes are copied. An empty or all-zero stream drives index
    /// below zero, and the array access throws.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(buffer, 0, buffer.Length);
        int index = buffer.Length - 1;
        while (buffer[index] == 0)
        {
            index--;
        }
        byte[] destinationArray = new byte[index + 1];
        Array.Copy(buffer, destinationArray, index + 1);
        MemoryStream result = new MemoryStream();
        result.Write(destinationArray, 0, destinationArray.Length);
        // The caller's stream is disposed here, and the returned MemoryStream is left positioned
        // at its end.
        stream.Dispose();
        return result;
    }
}
