/*
 * Opens an existing PDF from a path, a byte array or a stream, then reads its cross-reference
 * table, encryption settings, catalog, information dictionary, header version and mark info in a
 * fixed order, because each step reads what the one before it set up. The form, bookmarks,
 * attachments, information and conformance level are built lazily on first access and then cached
 * in fields, and the wrappers are registered with the catalog. Save either rewrites the whole
 * document through a temporary cross table or copies the original bytes and appends new objects
 * after them. SaveChanges writes into the source stream and, for a path, back onto that file.
 */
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
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Holds the open source stream for its whole life, because version reading, copying the original
/// bytes and SaveChanges all reposition and reread it after loading.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set only by the stream-and-password constructor; CheckEncryption turns a null value into an
    /// empty string before it checks the password.
    /// </summary>
    private string password;
    /// <summary>
    /// Set by Load, read again by ReadVersion, CopyOriginal and SaveChanges, and set to null by
    /// Dispose.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Holds the result of CheckEncryption; Save compares it with Security.Enabled to decide
    /// whether encryption was switched on or off since loading.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// True only for the path and byte-array constructors, where this class opened the stream
    /// itself; Dispose closes the stream only when it is set.
    /// </summary>
    private bool closeStream;
    /// <summary>
    /// Set on the first Dispose so that later calls, including the finalizer, return at once.
    /// </summary>
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Scratch target that SaveChanges saves into before it writes to the source stream.
    /// </summary>
    private MemoryStream buffer = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string caption;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; SaveDocument rebuilds the page-label tree only when it is
    /// true.
    /// </summary>
    private bool pageNumbersChanged;
    /// <summary>
    /// Set by CheckAcroForm when the form dictionary holds either of the keys it tests.
    /// </summary>
    private bool isModified;
    private string fileName;
    /// <summary>
    /// PdfConformanceLevel.None means "not yet found", so the getter scans again on every read
    /// until it finds a level.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;

    /// <summary>
    /// The chained constructor loads the document first, so closeStream and fileName are set only
    /// after Load has finished; SaveChanges later uses fileName to copy the saved bytes back to
    /// this path.
    /// </summary>
    public PdfFileDocument(string filename) : this(OpenFile(filename))
    {
        closeStream = true;
        fileName = filename;
    }

    /// <summary>
    /// Loading goes through the password-checking path, and the password is also kept in Caption.
    /// </summary>
    public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        closeStream = true;
        Caption = password;
        fileName = filename;
    }

    /// <summary>
    /// OpenData wraps the array in a MemoryStream, which this instance then owns and closes on
    /// Dispose.
    /// </summary>
    public PdfFileDocument(byte[] data) : this(OpenData(data))
    {
        closeStream = true;
    }

    public PdfFileDocument(byte[] data, string password) : this(OpenData(data), password)
    {
        Caption = password;
        closeStream = true;
    }

    /// <summary>
    /// The caller's stream is read into memory with its trailing zero bytes stripped and is then
    /// disposed, so the document keeps only the trimmed copy, and closeStream stays false.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("View", 18));
        }
        Stream trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
    }

    /// <summary>
    /// Unlike the one-argument stream constructor, this one loads the caller's stream directly,
    /// without trimming it, and leaves closeStream false so Dispose does not close it.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("View", 16));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("View", 16));
        }
        this.password = password;
        Load(stream);
    }

    /// <summary>
    /// Runs the same cleanup as Dispose(), and the disposed flag makes it do nothing when Dispose
    /// already ran.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    internal bool IsModified
    {
        get { return isModified; }
        set { isModified = value; }
    }

    /// <summary>
    /// The setter appends each assigned value to pageNumbers in order, creating the collection on
    /// first use, and marks the labels for rebuilding; UpdatePageNumbers reads the entries by
    /// position, one for each kid of the page-tree root, so the second value assigned labels the
    /// second kid.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Receives the password passed to the path and byte-array password constructors.
    /// </summary>
    internal string Caption
    {
        get { return caption; }
        set { caption = value; }
    }

    /// <summary>
    /// Builds the collection from the catalog's attachment dictionary on first access and registers
    /// it with the catalog; when there is no such dictionary it returns null, the field stays null,
    /// and every later read looks again.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary dictionary = GetAttachmentsDictionary();
                if (dictionary != null)
                {
                    attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.SetAttachments(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept; any other assigned value is stored as RGB, and the
    /// getter also falls back to RGB, so a read never returns any other value.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
                return;
            }
            colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// On first access wraps the catalog's form dictionary and registers it; unless
    /// PdfPageBase.SkipFieldParsing is set, every page that is a PdfPageWidget then parses its
    /// fields, so the fields are already filled in when the form is returned. It returns null when
    /// the catalog has no form dictionary, and GetForm and AddFields then call CreateForm.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionary dictionary = GetFormDictionary();
                if (dictionary != null)
                {
                    form = new PdfFormWidget(dictionary, CrossTable);
                    Catalog.SetForm(form);
                    if (!PdfPageBase.SkipFieldParsing)
                    {
                        // The document is reached through the form's cross table rather than
                        // through this, so pages are parsed on whatever document that table
                        // belongs to.
                        PdfFileDocument document = form.CrossTable.GetDocument() as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                            {
                                (document.Pages[i] as PdfPageWidget).ParseFields();
                            }
                        }
                    }
                }
            }
            return form;
        }
    }

    /// <summary>
    /// An outline dictionary already in the catalog is parsed once; otherwise CreateBookmarks is
    /// called, so reading this property on a document without bookmarks adds a new entry to the
    /// catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey(PdfNamedAction.Decrypt("View", 6)))
                {
                    PdfDictionary dictionary = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.Decrypt("View", 6))) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(dictionary, CrossTable);
                    bookmarks.Parse();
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
    /// First checks the catalog's output-intent array, then, when there is no such array or the
    /// intents gave PDF/A-1B, checks the XMP metadata; the result is cached only when it is not
    /// None.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.Decrypt("View", 13)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    // Entries that are not dictionaries are skipped.
                    PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.GetValue(PdfNamedAction.Decrypt("View", 13)) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.Decrypt("View", 13))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The X-1a level also needs a matching string entry in the information
                    // dictionary, not only the intent subtype.
                    if (subtype.GetValue() == PdfNamedAction.Decrypt("View", 13) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.Decrypt("View", 13)))
                    {
                        PdfString value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.Decrypt("View", 13)) as PdfString;
                        if (value.GetValue() == PdfNamedAction.Decrypt("View", 13))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // Because a failed XMP scan resets the level to None, a PDF/A-1B result from the
            // intents survives only when the metadata confirms it, while a PDF/X-1a result from
            // the intents skips this scan and is returned as found.
            if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string firstName = PdfNamedAction.Decrypt("View", 13);
                string secondName = PdfNamedAction.Decrypt("View", 13);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Walks the children and grandchildren of the xmpmeta element and accepts the two
                // values either as attributes or as child elements; found breaks out of both loops
                // at the first match.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        XmlAttribute firstAttribute = child.Attributes[firstName];
                        XmlAttribute secondAttribute = child.Attributes[secondName];
                        if (firstAttribute != null && secondAttribute != null
                            && firstAttribute.Value == PdfNamedAction.Decrypt("View", 13)
                            && secondAttribute.Value == PdfNamedAction.Decrypt("View", 13))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (child.InnerXml.Contains(PdfNamedAction.Decrypt("View", 13))
                            && child[firstName].InnerText == PdfNamedAction.Decrypt("View", 13)
                            && child[secondName].InnerText == PdfNamedAction.Decrypt("View", 13))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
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
                    conformanceLevel = PdfConformanceLevel.None;
                }
            }
            return conformanceLevel;
        }
    }

    /// <summary>
    /// Reuses the object ReadDocumentInformation built at load time; otherwise it resolves the
    /// trailer entry and falls back to the base class information when that entry is missing or is
    /// not a dictionary.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = PdfCrossTable.Dereference(trailer.GetValue(PdfNamedAction.Decrypt("View", 7))) as PdfDictionary;
                if (info == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(info, Catalog);
                }
            }
            return documentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// A missing file raises ArgumentException. Read-only files are opened for reading; others are
    /// opened for read and write with FileShare.Read so SaveChanges can write through the same
    /// stream, and if that open throws IOException it falls back to a read-only stream.
    /// </summary>
    private static Stream OpenFile(string inputFile)
    {
        if (inputFile == null)
        {
            throw new ArgumentNullException("inputFile");
        }
        if (!File.Exists(inputFile))
        {
            throw new ArgumentException(PdfNamedAction.Decrypt("View", 0), PdfNamedAction.Decrypt("View", 0));
        }
        FileInfo fileInfo = new FileInfo(inputFile);
        bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (flag)
        {
            return fileInfo.OpenRead();
        }
        try
        {
            return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            return fileInfo.OpenRead();
        }
    }

    /// <summary>
    /// A null array raises ArgumentNullException; otherwise the bytes are wrapped in a MemoryStream
    /// for Load.
    /// </summary>
    private static Stream OpenData(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        MemoryStream result = new MemoryStream(data);
        return result;
    }

    /// <summary>
    /// Runs a full Save into the internal buffer, which also runs PrepareSave, before it checks the
    /// source stream; a stream that cannot be written raises PdfException.
    /// </summary>
    public void SaveChanges()
    {
        Save(buffer);
        if (!stream.CanWrite)
        {
            throw new PdfException("Can't save");
        }
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            // With incremental update the writer moves to the end of the existing bytes and
            // SaveDocument appends only the new objects; otherwise the document is written again
            // from position 0 through Save.
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                SaveDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(stream);
            }
            // For a document opened from a path, the whole stream content is then copied onto that
            // file; the int cast means the stream length must fit in an int.
            if (!string.IsNullOrEmpty(fileName))
            {
                using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)stream.Length;
                    stream.Position = 0L;
                    byte[] data = new byte[length];
                    stream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists; otherwise it creates an empty form, references it
    /// from the catalog and registers it.
    /// </summary>
    public void CreateForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.Decrypt("View", 15), new PdfReference((IPdfWrapper)form));
            Catalog.SetForm(form);
        }
    }

    /// <summary>
    /// Always replaces any existing collection, and creates the catalog's names dictionary first so
    /// the embedded files have somewhere to be attached.
    /// </summary>
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any existing collection with an empty one and references it from the catalog, so it
    /// is written out on the next save.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.Decrypt("View", 5), new PdfReference((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// PrepareSave always runs first. A full rewrite happens when encryption was switched on or off
    /// since loading, when the encryptor changed, or when incremental update is off.
    /// </summary>
    public override void Save(Stream stream)
    {
        PdfCrossTable crossTable = null;
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            PrepareSave();
            if (Security.Enabled != isEncrypted || (isEncrypted && Security.Encryptor.HasChanged()) || !FileStructure.IncrementalUpdate)
            {
                // A fresh cross table over the same source stream and encrypt dictionary is made
                // current while the document is written, and the finally block puts the original
                // back, so the loaded state is restored even if writing throws.
                crossTable = CrossTable;
                base.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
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
            else
            {
                // Incremental save: the original bytes are copied unchanged and the new objects
                // are written after them.
                CopyOriginal(writer);
                SaveDocument(writer);
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field and none exists; an empty list adds
    /// nothing. Each field is added together with its page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    /// <summary>
    /// Passes the copy straight to the page collection, with references collecting the arrays found
    /// while cloning.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
    {
        return Pages.AddClone(document, page, references);
    }

    /// <summary>
    /// Makes sure a form exists, creating an empty one if needed, so the result is not null.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
        {
            CreateForm();
        }
        return Form;
    }

    /// <summary>
    /// Public cleanup entry point; the finalizer is suppressed because the cleanup has already run.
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

    /// <summary>
    /// Marks the object disposed before it closes anything, so a second call returns early, then
    /// drops the stream, form, pages and bookmarks so they cannot be used afterwards.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        if (closeStream)
        {
            stream.Close();
        }
        stream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections, lets the base class close, then disposes, which closes the stream only
    /// when this instance owns it.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares the stream, the cross table and
    /// the cached wrappers with the original.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page-label number tree: the catalog's label dictionary is created if missing
    /// and its array replaced. For each kid of the page-tree root it writes that kid's start page
    /// index and then its label, and a null label becomes a default PdfPageNumber. With kids of 3
    /// and 2 pages the array becomes 0, label one, 3, label two.
    /// </summary>
    internal void UpdatePageNumbers()
    {
        PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.Decrypt("View", 11)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.Decrypt("View", 11), pageLabels);
        }
        PdfArray nums = new PdfArray();
        pageLabels.SetValue(PdfNamedAction.Decrypt("View", 11), nums);
        IPdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.Decrypt("View", 11));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.Decrypt("View", 11)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidKids = kid.GetValue(PdfNamedAction.Decrypt("View", 11)) as PdfArray;
            pageIndex += kidKids.GetCount();
            nums.Add(((IPdfWrapper)number).GetElement());
        }
    }

    /// <summary>
    /// The stream must be readable and seekable, otherwise ArgumentException is raised. The cross
    /// table must be set before CheckEncryption uses it, and the encryptor must be installed before
    /// the catalog and information objects are read, so this order cannot be changed.
    /// </summary>
    private void Load(Stream input)
    {
        if (!input.CanRead || !input.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.Decrypt("View", 15), PdfNamedAction.Decrypt("View", 15));
        }
        this.stream = input;
        PdfTrailer trailer = new PdfTrailer();
        base.SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(input);
        crossTable.SetDocument(this);
        crossTable.GetDocumentCatalog();
        base.SetCrossTable(crossTable);
        isEncrypted = CheckEncryption();
        base.SetCatalog(ReadCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Copies the boolean flag into FileStructure.TaggedPdf and leaves it unchanged when the
    /// dictionary or its key is missing.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.Decrypt("View", 5)) as PdfDictionary;
        if (markInfo == null)
        {
            return;
        }
        if (!markInfo.ContainsKey(PdfNamedAction.Decrypt("View", 5)))
        {
            return;
        }
        PdfBoolean marked = markInfo.GetValue(PdfNamedAction.Decrypt("View", 5)) as PdfBoolean;
        FileStructure.TaggedPdf = marked.GetValue();
    }

    /// <summary>
    /// Rewinds to the start; if the first line does not begin with "%PDF" the version is left as it
    /// was. The version is matched against the line read next, and only 1.0 to 1.6 are recognised.
    /// </summary>
    private void ReadVersion()
    {
        PdfStreamReader reader = new PdfStreamReader(stream);
        reader.SetPosition(0L);
        string text = reader.ReadLine();
        if (!text.StartsWith("%PDF"))
        {
            return;
        }
        text = reader.ReadLine();
        if (text == null)
        {
            return;
        }
        switch (text)
        {
            case "%PDF-1.0":
                FileStructure.Version = PdfVersion.Version1_0;
                break;
            case "%PDF-1.1":
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case "%PDF-1.2":
                FileStructure.Version = PdfVersion.Version1_2;
                // A 1.2 file also turns incremental update off, so saving it always takes the
                // full-rewrite branch of Save.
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
    /// Registers the raw catalog dictionary against its wrapper so later lookups of that object
    /// resolve to the same PdfCatalog, then inspects the form entry.
    /// </summary>
    private PdfCatalog ReadCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Register(CrossTable.GetDocumentCatalog(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            CheckAcroForm(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Handles the form entry both as an indirect reference and as an inline dictionary; a
    /// reference that does not resolve to a dictionary is ignored.
    /// </summary>
    private void CheckAcroForm(PdfDictionary catalog)
    {
        if (!catalog.ContainsKey(PdfNamedAction.Decrypt("View", 12)))
        {
            return;
        }
        if (catalog.GetValue(PdfNamedAction.Decrypt("View", 12)) is PdfReference)
        {
            PdfReference reference = catalog.GetValue(PdfNamedAction.Decrypt("View", 12)) as PdfReference;
            PdfDictionary acroForm = reference.GetObject() as PdfDictionary;
            if (acroForm == null)
            {
                return;
            }
            if (acroForm.ContainsKey(PdfNamedAction.Decrypt("View", 12)) || acroForm.ContainsKey(PdfNamedAction.Decrypt("View", 12)))
            {
                IsModified = true;
            }
        }
        else if (catalog.GetValue(PdfNamedAction.Decrypt("View", 12)) is PdfDictionary)
        {
            PdfDictionary acroForm = catalog.GetValue(PdfNamedAction.Decrypt("View", 12)) as PdfDictionary;
            if (acroForm.ContainsKey(PdfNamedAction.Decrypt("View", 12)) || acroForm.ContainsKey(PdfNamedAction.Decrypt("View", 12)))
            {
                IsModified = true;
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's information entry through a new reference, whether it was stored
    /// directly or indirectly.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue(PdfNamedAction.Decrypt("View", 2));
        if (infoEntry != null)
        {
            PdfReference reference = new PdfReference(infoEntry);
            info = PdfCrossTable.Dereference(reference) as PdfDictionary;
        }
        // Only for encrypted files that carry XMP metadata: each information entry that is present
        // is overwritten with the metadata value when that value is not empty and differs from the
        // stored string, and dates are written with a fixed format string.
        if (info != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();
            if (info.ContainsKey(PdfNamedAction.Decrypt("View", 2))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.Decrypt("View", 2)) as PdfString).GetValue())
            {
                info.SetValue(PdfNamedAction.Decrypt("View", 2), new PdfString(metadata.PDFSchema.GetProducer()));
            }
            if (info.ContainsKey(PdfNamedAction.Decrypt("View", 2))
                && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetValue(PdfNamedAction.Decrypt("View", 2)) as PdfString).GetValue())
            {
                info.SetValue(PdfNamedAction.Decrypt("View", 2), new PdfString(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
            }
            if (info.ContainsKey(PdfNamedAction.Decrypt("View", 2))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetValue() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetValue() != (info.GetValue(PdfNamedAction.Decrypt("View", 2)) as PdfString).GetValue())
            {
                info.SetValue(PdfNamedAction.Decrypt("View", 2), new PdfString(metadata.DublinCoreSchema.GetCreator().GetValue()));
            }
            if (info.ContainsKey(PdfNamedAction.Decrypt("View", 2))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.Decrypt("View", 2)) as PdfString).GetValue())
            {
                info.SetValue(PdfNamedAction.Decrypt("View", 2), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }
            if (info.ContainsKey(PdfNamedAction.Decrypt("View", 2))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.Decrypt("View", 2)) as PdfString).GetValue())
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.SetValue(PdfNamedAction.Decrypt("View", 2), new PdfString(createDate.ToString(PdfNamedAction.Decrypt("View", 2))));
            }
            if (info.ContainsKey(PdfNamedAction.Decrypt("View", 2))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.Decrypt("View", 2)) as PdfString).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetValue(PdfNamedAction.Decrypt("View", 2), new PdfString(modifyDate.ToString(PdfNamedAction.Decrypt("View", 2))));
            }
        }
        // The wrapper is registered against the raw dictionary so the saved output uses it in
        // place of the parsed object.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Register(info, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// A false boolean in the encrypt dictionary makes the file count as unencrypted. A null
    /// password becomes an empty string, so a file with an empty user password opens with no
    /// password given.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        bool encrypt = true;
        if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfNamedAction.Decrypt("View", 19)))
        {
            encrypt = (encryptDictionary.GetValue(PdfNamedAction.Decrypt("View", 19)) as PdfBoolean).GetValue();
        }
        if (encryptDictionary != null && encrypt)
        {
            if (password == null)
            {
                password = string.Empty;
            }
            IPdfPrimitive idEntry = trailer.GetValue(PdfNamedAction.Decrypt("View", 19));
            // The password check needs the first string of the trailer's ID array, so a file
            // without one raises PdfDocumentException.
            if (idEntry == null)
            {
                throw new PdfDocumentException(PdfNamedAction.Decrypt("View", 19));
            }
            PdfArray ids = idEntry as PdfArray;
            PdfString firstId = ids.GetItem(0) as PdfString;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            encryptor.ReadFromDictionary(encryptDictionary);
            // A wrong password closes and disposes the document before PdfDocumentException is
            // raised.
            if (!encryptor.CheckPassword(password, firstId))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.Decrypt("View", 19));
            }
            // The encrypt dictionary itself is marked not encrypted, and the encryptor is
            // installed in Security and in the cross table so that objects read afterwards are
            // decrypted.
            encryptDictionary.SetEncrypted(false);
            PdfSecurity pdfSecurity = new PdfSecurity();
            pdfSecurity.Encryptor = encryptor;
            base.SetSecurity(pdfSecurity);
            CrossTable.SetEncryptor(encryptor);
        }
        return encrypted;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.Decrypt("View", 7))) as PdfDictionary;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary; the
    /// Attachments getter then leaves its field unset.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.Decrypt("View", 2))) as PdfDictionary;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is written so they are part of the output;
    /// OnDocumentSaved then runs with a registration that wraps this writer.
    /// </summary>
    private void SaveDocument(PdfStreamWriter writer)
    {
        writer.SetDocument(this);
        if (pageNumbersChanged)
        {
            UpdatePageNumbers();
        }
        CrossTable.Save(writer);
        PdfObjectRegistration registration = new PdfObjectRegistration(writer);
        base.OnDocumentSaved(registration);
    }

    /// <summary>
    /// Reads the whole source stream from position 0 into memory and writes it unchanged, so its
    /// length must fit in an int.
    /// </summary>
    private void CopyOriginal(PdfStreamWriter writer)
    {
        long length = stream.Length;
        byte[] array = new byte[length];
        stream.Position = 0L;
        stream.Read(array, 0, (int)length);
        writer.Write(array);
    }

    /// <summary>
    /// Scans back from the last byte past every zero byte and copies the rest into a new
    /// MemoryStream: with ten bytes whose last two are zero, num stops at 7 and eight bytes are
    /// kept. The input stream is disposed afterwards.
    /// </summary>
    private Stream TrimTrailingZeros(Stream input)
    {
        byte[] array = new byte[input.Length];
        input.Position = 0L;
        input.Read(array, 0, array.Length);
        int num = array.Length - 1;
        while (array[num] == 0)
        {
            num--;
        }
        byte[] array2 = new byte[num + 1];
        Array.Copy(array, array2, num + 1);
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(array2, 0, array2.Length);
        input.Dispose();
        return memoryStream;
    }
}
