/*
 * Loads an existing PDF from a file path, byte array or stream and exposes its parts (attachments,
 * form, bookmarks, document information, conformance level) through properties that build a
 * wrapper from the catalog on first access and keep it in a field. Load fixes the order of setup:
 * it stores the stream, builds the cross-reference table, sets up decryption, then builds the
 * catalog, and only then syncs XMP metadata, reads the header version and reads the tagged flag.
 * Save either appends an incremental update after a copy of the original bytes or writes the
 * document through a new cross table, and SaveToFile also writes the result back to the source
 * path. Dispose closes the stream only when disposeExtrenalStream is set, which the path and
 * byte-array constructors do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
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

internal partial class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by CheckFormEntries while the catalog is built, when the catalog's form entry
    /// holds either of the two keys it checks.
    /// </summary>
    internal bool HasFormEntries
    {
        get { return hasFormEntries; }
        set { hasFormEntries = value; }
    }

    /// <summary>
    /// Gets or sets the number of first page.
    /// </summary>
    /// <value><see cref="PdfPageNumber"/> value.</value>
    public override PdfPageNumber StartPageNumber
    {
        get { return startPageNumber; }
        // Each assignment adds another entry to pageNumbers and sets hasPageNumbers, which makes
        // WriteDocument call Repage on every later save.
        set
        {
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            hasPageNumbers = true;
            pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    /// <summary>
    /// Gets a collection of document attachments.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        // Built on first access from the catalog's attachment dictionary. When the catalog has
        // none, the result stays null and the lookup runs again on the next read.
        // CreateAttachments builds a collection explicitly.
        get
        {
            if (attachments == null)
            {
                PdfDictionary cachedAttachment = ObtainAttachmentDictionary();
                if (cachedAttachment != null)
                {
                    attachments = new PdfAttachmentCollection(cachedAttachment, CrossTable);
                    Catalog.Cache(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Gets the color space of the document.
    /// </summary>
    public override PdfColorSpace Color
    {
        get
        {
            // Any stored value other than the three supported spaces is reported as RGB.
            if (colorspace != PdfColorSpace.RGB && colorspace != PdfColorSpace.CMYK && colorspace != PdfColorSpace.GrayScale)
            {
                return PdfColorSpace.RGB;
            }
            return colorspace;
        }
        set
        {
            // Normalizes input: every value except GrayScale and CMYK is stored as RGB.
            if (value != PdfColorSpace.GrayScale)
            {
                if (value != PdfColorSpace.CMYK)
                {
                    value = PdfColorSpace.RGB;
                }
            }
            colorspace = value;
        }
    }

    /// <summary>
    /// Gets the form of this document.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // Built only when the catalog holds a form dictionary, so the result stays null for
            // documents without one. Once the widget exists, each loaded page that is a
            // PdfPageWidget gets InitializeAnnotations, unless SkipAnnotations is set.
            if (form == null)
            {
                PdfDictionary formDictionary = ObtainFormDictionary();
                if (formDictionary != null)
                {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.Cache(form);
                    if (!PdfPageBase.SkipAnnotations)
                    {
                        for (int i = 0; i < (form.CrossTable.Document as PdfLoadedDocument).Pages.Count; i++)
                        {
                            PdfPageWidget page = (form.CrossTable.Document as PdfLoadedDocument).Pages[i] as PdfPageWidget;
                            if (page != null)
                            {
                                page.InitializeAnnotations();
                            }
                        }
                    }
                }
            }
            return form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // With an Outlines entry, the existing outline dictionary is wrapped and Initialize
            // loads its items. Without one, CreateBookmarks adds a new empty collection to the
            // catalog, so reading this property on a document without outlines changes the
            // catalog.
            if (bookmark == null)
            {
                if (Catalog.ContainsKey(PdfDictionary.Outlines))
                {
                    PdfDictionary pd = PdfCrossTable.Dereference(Catalog[PdfDictionary.Outlines]) as PdfDictionary;
                    bookmark = new PdfBookmarkCollection(pd, CrossTable);
                    bookmark.Initialize();
                }
                else
                {
                    bookmark = CreateBookmarks();
                }
            }
            return bookmark;
        }
    }

    /// <summary>
    /// Gets the conformance level.
    /// </summary>
    public override PdfConformanceLevel Conformance
    {
        get
        {
            // Only a level other than None is kept between calls. A None result is worked out
            // again on every access.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }

            PdfArray outputIntents = Catalog["http://www.aiim.org/pdfa/ns/id/"] as PdfArray;
            if (outputIntents != null)
            {
                // Scans the output-intent entries in order and skips any that are not
                // dictionaries. The first matching subtype sets either Pdf_A1B or, when the
                // document information also has the matching version string, Pdf_X1A2001.
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents[i] as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent["[unreadable]"] as PdfName;
                    if (subtype.Value == "[unreadable]")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == "[unreadable]" && DocumentInformation.Dictionary.ContainsKey("[unreadable]"))
                    {
                        PdfString version = DocumentInformation.Dictionary["[unreadable]"] as PdfString;
                        if (version.Value == "[unreadable]")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When an output-intents array exists, any result except Pdf_A1B, including None, is
            // returned here without reading XMP. A Pdf_A1B result still goes through the XMP scan
            // below and is kept only if that scan also matches.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return conformanceLevel;
            }

            string formattingNameInBlock = "http://www.aiim.org/pdfa/ns/id/";
            string levelNameInBlock = "http://www.aiim.org/pdfa/ns/id/";
            XmlNode rdf = DocumentInformation.XmpMetadata.Xmpmeta;

            bool breaking = false;

            // Walks two levels of the xmpmeta node: its children, then each child's children as
            // description nodes. A description matches either through two attributes or through
            // two child elements with the expected text.
            IEnumerator rdfEnum = rdf.ChildNodes.GetEnumerator();
            try
            {
                while (rdfEnum.MoveNext())
                {
                    XmlNode childRdf = (XmlNode)rdfEnum.Current;
                    IEnumerator rdfChildEnum = childRdf.ChildNodes.GetEnumerator();
                    // The enumerators are disposed in finally blocks when they implement
                    // IDisposable, which is what foreach would do.
                    try
                    {
                        while (rdfChildEnum.MoveNext())
                        {
                            XmlNode description = (XmlNode)rdfChildEnum.Current;
                            XmlAttribute format = description.Attributes[formattingNameInBlock];
                            XmlAttribute level = description.Attributes[levelNameInBlock];
                            if (format != null && level != null && format.Value == "http://www.aiim.org/pdfa/ns/id/" && level.Value == "B")
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                breaking = true;
                                break;
                            }
                            if (description.InnerXml.Contains("[unreadable]")
                                && description[formattingNameInBlock].InnerText == "[unreadable]"
                                && description[levelNameInBlock].InnerText == "[unreadable]")
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                breaking = true;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        IDisposable disposable = rdfChildEnum as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }

                    // Carries a match found in the inner loop out through the outer loop.
                    if (breaking)
                    {
                        break;
                    }
                }
            }
            finally
            {
                IDisposable disposable = rdfEnum as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }

            // When no description matched, the level is reset to None. That also drops a Pdf_A1B
            // result taken from the output intents.
            if (!breaking)
            {
                conformanceLevel = PdfConformanceLevel.None;
            }
            return conformanceLevel;
        }
    }

    #region Ctors

    /// <summary>
    /// PrepareStream opens the file and the stream constructor loads from it. Setting url makes
    /// SaveToFile write back to this path, and disposeExtrenalStream makes Dispose close the
    /// stream.
    /// </summary>
    public PdfLoadedDocument(String filename)
        : this(PrepareStream(filename))
    {
        disposeExtrenalStream = true;
        url = filename;
    }

    /// <summary>
    /// Opens the file like the path constructor and passes the password on for ProcessEncryption to
    /// use while loading.
    /// </summary>
    public PdfLoadedDocument(String filename, string password)
        : this(PrepareStream(filename), password)
    {
        disposeExtrenalStream = true;
        Password = password;
        url = filename;
    }

    /// <summary>
    /// Wraps the bytes in a MemoryStream that this document owns and closes on Dispose.
    /// </summary>
    public PdfLoadedDocument(Byte[] data)
        : this(PrepareStream(data))
    {
        disposeExtrenalStream = true;
    }

    /// <summary>
    /// Same as the byte-array constructor, but the password is used to decrypt while loading.
    /// </summary>
    public PdfLoadedDocument(Byte[] data, string password)
        : this(PrepareStream(data), password)
    {
        Password = password;
        disposeExtrenalStream = true;
    }

    /// <summary>
    /// resources is the scratch stream SaveToFile saves into first. TrimTrailingZeros copies the
    /// input into a new MemoryStream without its trailing zero bytes and disposes the stream it was
    /// given, so the caller's stream is closed once this constructor returns.
    /// </summary>
    public PdfLoadedDocument(Stream stream)
    {
        resources = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream s = TrimTrailingZeros(stream);
        Load(s);
    }

    /// <summary>
    /// Unlike the single-argument stream constructor, this loads the given stream directly without
    /// trimming. ProcessEncryption reads userPassword while Load runs.
    /// </summary>
    public PdfLoadedDocument(Stream stream, string password)
    {
        resources = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (password == null)
            throw new ArgumentNullException("stream");
        userPassword = password;
        Load(stream);
    }

    #endregion

    /// <summary>
    /// Dispose(false) takes the same path as Dispose(true), because the disposing flag is not
    /// checked.
    /// </summary>
    ~PdfLoadedDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A missing file throws ArgumentException. A file with the ReadOnly attribute is opened for
    /// reading only. Other files are opened for read/write while others may still read, and opening
    /// falls back to read-only if that raises an IOException.
    /// </summary>
    private static Stream PrepareStream(String filePath)
    {
        FileInfo file;
        bool useRandomAccessMode;
        if (filePath == null) throw new ArgumentNullException("filePath");
        if (File.Exists(filePath))
        {
            file = new FileInfo(filePath);
            useRandomAccessMode = (file.Attributes & FileAttributes.ReadOnly) != 0;
            if (useRandomAccessMode)
                return file.OpenRead();
        }
        else throw new ArgumentException("Cannot find file", "filePath");

        try
        {
            return file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            return file.OpenRead();
        }
    }

    private static Stream PrepareStream(Byte[] data)
    {
        if (null == data) throw new ArgumentNullException("data");
        else
        {
            return new MemoryStream(data);
        }
    }

    /// <summary>
    /// Saves current document.
    /// </summary>
    public void SaveToFile()
    {
        // Saving into the scratch stream first runs FlushDocument, so pending changes are
        // committed before the original stream is written.
        Save(resources);
        if (!m_stream.CanWrite)
            throw new PdfException(PdfDocumentPasswordTokens.IncrementalNotUpdateException);
        using (PdfWriter writer = new PdfWriter(m_stream))
        {
            // An incremental update is appended at the end of the existing bytes. Otherwise the
            // whole document is written again from position 0.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0;
                Save(m_stream);
            }
            // For documents opened from a path, the full contents of the in-memory stream are
            // copied over the source file.
            if (!string.IsNullOrEmpty(url))
            {
                using (FileStream stream = new FileStream(url, FileMode.Open, FileAccess.Write))
                {
                    int blockLength = (int)m_stream.Length;
                    m_stream.Position = 0;
                    byte[] buffer = new byte[blockLength];
                    m_stream.Read(buffer, 0, blockLength);
                    stream.Write(buffer, 0, blockLength);
                    stream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates the form of the document if it has none.
    /// </summary>
    public void CreateForm()
    {
        // Does nothing when a form wrapper already exists. Otherwise it creates an empty one,
        // refers to it from the catalog's AcroForm entry and caches it.
        if (form != null)
            return;
        form = new PdfFormWidget(CrossTable);
        Catalog.SetProperty(PdfCatalog.AcroForm, new PdfReferenceHolder((IPdfWrapper)form));
        Catalog.Cache(form);
    }

    #region Create catalog's Items

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any existing attachment collection with a new one and registers it through the
        // catalog's named table after the catalog content is updated.
        attachments = new PdfAttachmentCollection();
        Catalog.UpdateContent();
        Catalog.LoadFromNamedTable().LoadAttachments(attachments);
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any existing bookmark collection and points the catalog's Outlines entry at the
        // new one.
        bookmark = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfDictionary.Outlines, new PdfReferenceHolder((IPdfWrapper)bookmark));
        return bookmark;
    }

    #endregion

    #region IO State

    /// <summary>
    /// Saves the document to the specified stream.
    /// Stream must be opened for writing.
    /// </summary>
    /// <param name="stream"></param>
    public override void Save(Stream stream)
    {
        PdfCrossTable temp = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            FlushDocument();
            // The incremental path is taken only when the encryption state is unchanged since
            // loading, the encryptor is unchanged for encrypted files, and IncrementalUpdate is
            // on. The original bytes are then copied and the new objects are appended after them.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.Changed)
                && FileStructure.IncrementalUpdate)
            {
                CopyOriginalData(writer);
                WriteDocument(writer);
            }
            else
            {
                // Otherwise the document is written through a new cross table with the same object
                // count and encryption dictionary. The finally block puts the loaded table back,
                // so the document can still be used after the save, even if writing throws.
                temp = CrossTable;
                CrossTable = new PdfCrossTable(temp.Count, temp.Encrypt);
                CrossTable.Document = this;
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    CrossTable = temp;
                }
            }
        }
    }

    #endregion

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> easySturdyFields)
    {
        // A form is created only when there are fields to add and the document has none yet. Each
        // field is then added to the form together with its target page.
        if (easySturdyFields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        int c = easySturdyFields.Count;
        for (int i = 0; i < c; i++)
        {
            Form.Fields.Add(easySturdyFields[i], page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> importedPageTemplates)
    {
        // Cloning is handed to the page collection, which takes the imported page templates into
        // account.
        PdfPageBase clones = Pages.ClonePage(doc, page, importedPageTemplates);
        return clones;
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Reads the trailer's Info dictionary and falls back to the base implementation when
            // it is missing or not a dictionary. LoadXmpData usually sets info during loading
            // already, so this branch runs only when it did not.
            if (info == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary cache = PdfCrossTable.Dereference(trailer[PdfTrailer.Info]) as PdfDictionary;
                if (cache == null)
                    info = base.DocumentInformation;
                else
                    info = new PdfDocumentInformation(cache, Catalog);
            }
            return info;
        }
    }

    /// <summary>
    /// Gets the form of the document, creating it when missing.
    /// </summary>
    internal override PdfForm GetForm()
    {
        // CreateForm runs only when no form can be loaded. After that, Form returns the form field
        // it set.
        PdfFormWidget result = Form as PdfFormWidget;
        if (result == null)
        {
            CreateForm();
        }
        return Form;
    }

    /// <summary>
    /// Release all unManaged resource owned by PdfLoadedDocument.
    /// </summary>
    public override void Dispose()
    {
        // Suppressing finalization keeps the finalizer from running Dispose again for an object
        // that was already cleaned up.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Release all unManaged resource owned by PdfLoadedDocument
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing)
    {
        // The disposed flag makes repeated calls do nothing, so Close followed by Dispose closes
        // the stream only once.
        if (disposed)
            return;
        disposed = true;
        if (disposeExtrenalStream)
        {
            m_stream.Close();
        }
        m_stream = null;
        form = null;
        MPages = null;
        bookmark = null;
    }

    /// <summary>
    /// Override Close method.
    /// </summary>
    /// <param name="closeStream"></param>
    public override void Close(bool closeStream)
    {
        // Sections are dropped before the base close, and the document is disposed afterwards,
        // which releases its stream references.
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }

    /// <summary>
    /// Gets a new instance of PdfLoadedDocument as cloned.
    /// </summary>
    /// <returns>New instance of PdfLoadedDocument.</returns>
    public override Object Clone()
    {
        // MemberwiseClone is a shallow copy: the clone shares the stream, cross table and cached
        // wrappers with this instance, so disposing either one closes the stream both use when
        // disposeExtrenalStream is set.
        return MemberwiseClone();
    }

    internal void Repage()
    {
        PdfDictionary cataPage = Catalog[PdfCatalog.Page] as PdfDictionary;
        if (cataPage == null)
        {
            cataPage = new PdfDictionary();
            Catalog[PdfCatalog.Page] = cataPage;
        }
        PdfArray nums = new PdfArray();
        cataPage[PdfCatalog.Page] = nums;
        IPdfPrimitive pagesReference = Catalog[PdfCatalog.Page];
        PdfDictionary numsPage = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = numsPage[PdfCatalog.Page] as PdfArray;
        int startPageNumber = 0;
        // For each kid node, the index of its first page is added, followed by that node's
        // page-number entry, and the index then moves on by the node's page count. For example,
        // kids with 3 and 2 pages give [0, entry0, 3, entry1]. A missing entry falls back to a
        // default PdfPageNumber.
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber pageNumber = pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(startPageNumber));
            PdfReferenceHolder reference = kids[i] as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(reference) as PdfDictionary;
            PdfArray kidPages = kid[PdfCatalog.Page] as PdfArray;
            startPageNumber += kidPages.Count;
            nums.Add(((IPdfWrapper)pageNumber).Element);
        }
    }

    internal override bool IsEncrypted
    {
        // Set once in Load from the result of ProcessEncryption.
        get { return isEncrypted; }
    }

    private void Load(Stream stream)
    {
        // The stream must be readable and seekable, because the cross table and the version reader
        // both move its position.
        if (!stream.CanRead)
            throw new ArgumentException("Stream must allow reading", "stream");
        else if (!stream.CanSeek)
            throw new ArgumentException("Stream must allow seek.", "stream");
        m_stream = stream;
        IndexInfo = new PdfIndexInfo();
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream);
        crossTable.Document = this;
        CrossTable = crossTable;
        // Encryption is processed before the catalog is created, so the encryptor is attached to
        // the cross table before catalog objects are read.
        isEncrypted = ProcessEncryption();
        Catalog = CreateCatalog();

        // LoadXmpData needs the catalog, because it reads Catalog.XmpMetadata. It also creates the
        // info wrapper that DocumentInformation later returns.
        LoadXmpData();
        RetireveFileVersion();
        ProcessRootTag();
    }

    private void ProcessRootTag()
    {
        // When the catalog's MarkInfo dictionary has a Marked entry, its boolean value becomes
        // FileStructure.TaggedPdf.
        PdfDictionary pDictionary = CrossTable.DocumentCatalog["MarkInfo"] as PdfDictionary;
        if (pDictionary != null && pDictionary.ContainsKey("Marked"))
        {
            PdfBoolean b = pDictionary["Marked"] as PdfBoolean;
            FileStructure.TaggedPdf = b.Value;
        }
    }

    private void RetireveFileVersion()
    {
        PdfReader pdfStreamReader = new PdfReader(m_stream);
        // Reads the header from the start of the file. A first token without the expected prefix,
        // or a missing second token, leaves the version unchanged.
        pdfStreamReader.Position = 0;
        string headerString = pdfStreamReader.GetNextToken();
        if (!headerString.StartsWith("[unreadable]"))
            return;
        headerString = pdfStreamReader.GetNextToken();
        if (headerString == null)
            return;

        // Versions not listed here leave FileStructure.Version as it was. Version 1.2 also turns
        // off IncrementalUpdate, so Save writes such files through a new cross table instead of
        // appending.
        switch (headerString)
        {
            case "%; PDF-1.0":
                FileStructure.Version = PdfVersion.Version1_0;
                break;
            case "%; PDF-1.1":
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case "%; PDF-1.2":
                FileStructure.Version = PdfVersion.Version1_2;
                FileStructure.IncrementalUpdate = false;
                break;
            case "%; PDF-1.4":
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case "%; PDF-1.3":
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case "%; PDF-1.5":
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case "%; PDF-1.6":
                FileStructure.Version = PdfVersion.Version1_6;
                break;
        }
    }

    private PdfCatalog CreateCatalog()
    {
        // Registers the catalog dictionary with its wrapper in PdfObjects before checking for form
        // entries.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.AddObject(CrossTable.DocumentCatalog, catalog);
        CheckFormEntries(catalog);
        return catalog;
    }

    private void CheckFormEntries(PdfDictionary catalog)
    {
        // The form entry may be an indirect reference or a direct dictionary, and both are checked
        // for the same two keys. This only sets HasFormEntries to true and never clears it.
        if (!catalog.ContainsKey("[unreadable]"))
            return;
        if (catalog["[unreadable]"] is PdfReferenceHolder)
        {
            PdfReferenceHolder reference = catalog["[unreadable]"] as PdfReferenceHolder;
            PdfDictionary formDictionary = reference.Object as PdfDictionary;
            if (formDictionary != null
                && (formDictionary.ContainsKey("[unreadable]") || formDictionary.ContainsKey("[unreadable]")))
            {
                HasFormEntries = true;
            }
        }
        else if (catalog["[unreadable]"] is PdfDictionary)
        {
            PdfDictionary formDictionary = catalog["[unreadable]"] as PdfDictionary;
            if (formDictionary.ContainsKey("[unreadable]") || formDictionary.ContainsKey("[unreadable]"))
            {
                HasFormEntries = true;
            }
        }
    }

    private void LoadXmpData()
    {
        string basicSchemaItemName = PdfDocumentInformation.DigitalSourceType;
        string PDFSchemaItemName = PdfDocumentInformation.Producer;
        string titleItemName = PdfDocumentInformation.Title;
        string basicSchemaItemCreationDateName = PdfDocumentInformation.CreationDate;
        string basicSchemaItemModificationDateName = PdfDocumentInformation.ModificationDate;

        PdfDictionary documentInformationDictionary = null;
        IPdfPrimitive infoReference = CrossTable.Trailer["[unreadable]"];
        if (infoReference != null)
        {
            PdfReferenceHolder holder = new PdfReferenceHolder(infoReference);
            documentInformationDictionary = PdfCrossTable.Dereference(holder) as PdfDictionary;
        }

        // XMP values are copied into the info dictionary only for encrypted documents that have
        // both an info dictionary and XMP metadata. For each item, the key must already exist, the
        // XMP value must be non-empty, and the value must differ before it is replaced.
        if (documentInformationDictionary != null && isEncrypted && Catalog.XmpMetadata != null)
        {
            XmpMetadata metaData = Catalog.XmpMetadata;

            if (documentInformationDictionary.ContainsKey(PDFSchemaItemName) && metaData.PDFSchema != null && metaData.PDFSchema.Producer != string.Empty)
            {
                if (metaData.PDFSchema.Producer != (documentInformationDictionary[PDFSchemaItemName] as PdfString).Value)
                {
                    documentInformationDictionary[PDFSchemaItemName] = new PdfString(metaData.PDFSchema.Producer);
                }
            }

            if (documentInformationDictionary.ContainsKey(titleItemName) && metaData.DublinCoreSchema.Title.Value != null && metaData.DublinCoreSchema.Title.Value[0] != string.Empty)
            {
                if (metaData.DublinCoreSchema.Title.Value[0] != (documentInformationDictionary[titleItemName] as PdfString).Value)
                {
                    documentInformationDictionary[titleItemName] = new PdfString(metaData.DublinCoreSchema.Title.Value[0]);
                }
            }

            if (documentInformationDictionary.ContainsKey(basicSchemaItemName) && metaData.DublinCoreSchema != null && metaData.DublinCoreSchema.Description.Value != string.Empty)
            {
                if (metaData.DublinCoreSchema.Description.Value != (documentInformationDictionary[basicSchemaItemName] as PdfString).Value)
                {
                    documentInformationDictionary[basicSchemaItemName] = new PdfString(metaData.DublinCoreSchema.Description.Value);
                }
            }

            if (documentInformationDictionary.ContainsKey("[unreadable]") && metaData.BasicSchema != null && metaData.BasicSchema.CreatorTool != string.Empty)
            {
                if (metaData.BasicSchema.CreatorTool != (documentInformationDictionary["[unreadable]"] as PdfString).Value)
                {
                    documentInformationDictionary["[unreadable]"] = new PdfString(metaData.BasicSchema.CreatorTool);
                }
            }

            // Dates are compared as strings and written back in invariant-culture format.
            if (documentInformationDictionary.ContainsKey(basicSchemaItemCreationDateName) && metaData.BasicSchema != null && metaData.BasicSchema.CreationDate.ToString() != string.Empty)
            {
                if (metaData.BasicSchema.CreationDate.ToString() != (documentInformationDictionary[basicSchemaItemCreationDateName] as PdfString).Value)
                {
                    documentInformationDictionary[basicSchemaItemCreationDateName] = new PdfString(metaData.BasicSchema.CreationDate.ToString(CultureInfo.InvariantCulture));
                }
            }

            if (documentInformationDictionary.ContainsKey(basicSchemaItemModificationDateName) && metaData.BasicSchema != null && metaData.BasicSchema.ModificationDate.ToString() != string.Empty)
            {
                if (metaData.BasicSchema.ModificationDate.ToString() != (documentInformationDictionary[basicSchemaItemModificationDateName] as PdfString).Value)
                {
                    documentInformationDictionary[basicSchemaItemModificationDateName] = new PdfString(metaData.BasicSchema.ModificationDate.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        // The info wrapper is built from the possibly updated dictionary and registered in
        // PdfObjects against that dictionary.
        if (documentInformationDictionary != null)
        {
            info = new PdfDocumentInformation(documentInformationDictionary, Catalog);
            PdfObjects.AddObject(documentInformationDictionary, ((IPdfWrapper)info).Element);
        }
    }

    private bool ProcessEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptionDictionary = CrossTable.Encrypt;
        bool encryptionEnabled = true;
        // A document counts as encrypted only when it has an encryption dictionary and that
        // dictionary's boolean flag is true or absent.
        if (encryptionDictionary != null && encryptionDictionary.ContainsKey("[unreadable]"))
        {
            encryptionEnabled = (encryptionDictionary["[unreadable]"] as PdfBoolean).Value;
        }
        if (encryptionDictionary == null || !encryptionEnabled)
        {
            return encrypted;
        }
        // A missing password is treated as an empty user password, so documents that open without
        // a password load without one being supplied.
        if (userPassword == null)
        {
            userPassword = string.Empty;
        }
        // The first element of the trailer's ID array serves as the file identifier for key
        // derivation. Without an ID, the document is rejected with the wrong-password error.
        IPdfPrimitive encrypt = trailer[PdfTrailer.ID];
        if (encrypt == null)
        {
            throw new PdfDocumentException(PdfDocumentPasswordTokens.WrongPassword);
        }
        PdfArray array = encrypt as PdfArray;
        PdfString fileId = array[0] as PdfString;
        encrypted = true;
        PdfStandardEncryptor encryptor = new PdfStandardEncryptor();
        encryptor.ReadFromDictionary(encryptionDictionary);
        // On a failed password check the document closes itself, releasing the stream, before the
        // constructor throws.
        if (!encryptor.TryProcessEncryption(userPassword, fileId))
        {
            Close(true);
            throw new PdfDocumentException(PdfDocumentPasswordTokens.WrongPassword);
        }
        // Turns off Encrypt on the encryption dictionary itself. The same encryptor is shared by
        // Security and the cross table, so reading and writing use the same keys.
        encryptionDictionary.Encrypt = false;
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        Security = security;
        CrossTable.Encryptor = encryptor;
        return encrypted;
    }

    private PdfDictionary ObtainFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        // The as cast yields null when the catalog entry is not a dictionary, and the Form
        // property then stays null.
        PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog["[unreadable]"]) as PdfDictionary;
        return formDictionary;
    }

    private PdfDictionary ObtainAttachmentDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Returns null when the entry is not a dictionary, which leaves Attachments null.
        PdfDictionary attachmentDictionary = PdfCrossTable.Dereference(catalog["[unreadable]"]) as PdfDictionary;
        return attachmentDictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.Document = this;
        // Page-number entries are rebuilt only after StartPageNumber has been set at least once.
        if (hasPageNumbers)
        {
            Repage();
        }
        CrossTable.Save(writer);
        DocumentSavedEventArgs args = new DocumentSavedEventArgs(writer);
        // DocumentSaved is raised only after the cross table has written all objects, and the
        // handlers receive the writer.
        OnDocumentSaved(args);
    }

    private void CopyOriginalData(PdfWriter writer)
    {
        // The whole original stream is copied byte for byte, so the incremental update written
        // next comes after the unchanged original file.
        long length = m_stream.Length;
        byte[] buffer = new byte[length];
        m_stream.Position = 0;
        m_stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        // Moves back from the last byte past every 0x00 byte. For example, the bytes 25 46 00 00
        // stop at index 1 and keep 2 bytes.
        int index = data.Length - 1;
        while (data[index] == 0)
        {
            index--;
        }
        byte[] trimmed = new byte[index + 1];
        Array.Copy(data, trimmed, index + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        // The input stream is disposed, and the trimmed copy in memory becomes the document's
        // stream.
        stream.Dispose();
        return result;
    }
}
