/*
 * Opens an existing PDF from a path, a byte array or a stream, parses it, exposes its pages, form,
 * bookmarks, attachments, metadata and conformance level, and writes it back out. Every
 * constructor reaches InitFromStream, which installs the trailer, section collection and parser as
 * the cross-reference table, then runs InitSecurity, InitCatalog, InitInformation, InitVersion and
 * InitTagged in that order, so security is set up before the catalog and info dictionary are read.
 * Most document parts are built on first access, cached in fields and registered with the catalog.
 * Saving either appends changed objects after a copy of the original bytes or rewrites every
 * object through a temporary parser. Dispose closes the stream only when the document opened it
 * itself.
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
/// Represents a document loaded from an existing pdf file.
/// </summary>
internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by CheckCatalog when the inspected catalog entry holds either of its two checked
    /// keys.
    /// </summary>
    internal bool IsModified
    {
        get
        {
            return m_isModified;
        }
        set
        {
            m_isModified = value;
        }
    }

    /// <summary>
    /// The getter returns the single m_pageNumber field, while the setter appends to the
    /// m_pageNumbers collection, so each assignment adds one more label entry rather than replacing
    /// the last one.
    /// </summary>
    public override PdfPageNumber PageNumbering
    {
        get
        {
            return m_pageNumber;
        }
        set
        {
            // The collection is created on the first assignment only, and later assignments keep
            // adding to it.
            if (m_pageNumbers == null)
            {
                m_pageNumbers = new PdfPageNumberCollection();
            }
            // This flag makes SaveObjects call BuildPageTree, which rewrites the page label
            // numbers before objects are written.
            m_pageTreeChanged = true;
            m_pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// The file and byte-array password constructors set this after the chained constructor
    /// returns; the password check in InitSecurity reads m_userPassword instead.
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
    /// Gets all pdf attachments in the document.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // A null result is not cached, so when the catalog has no names dictionary every
            // access looks it up again and returns null; CreateAttachments builds one from
            // scratch.
            if (m_attachments == null)
            {
                PdfDictionary names = GetNamesDictionary();
                if (names != null)
                {
                    // The collection is registered with the catalog so that it is the instance
                    // written on save.
                    m_attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.SetAttachments(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB.
            if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
            {
                return m_colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // The setter applies the same rule, so assigning any other color space stores RGB.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                m_colorSpace = value;
            }
            else
            {
                m_colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public override PdfForm InteractiveForm
    {
        get
        {
            // The form is built once from the catalog's form dictionary; with no such dictionary
            // the property returns null and is looked up again on the next access.
            if (m_form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    m_form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(m_form);
                    // Widget setup is skipped while pages are still loading; otherwise every
                    // loaded page that is a PdfPageWidget has InitializeWidgets called once the
                    // form exists.
                    if (!PdfPageBase.IsLoading)
                    {
                        // Pages are reached through the form's cross table, whose document is cast
                        // back to PdfFileDocument.
                        for (int index = 0; index < (m_form.CrossTable.Document as PdfFileDocument).Pages.Count; index++)
                        {
                            PdfPageWidget page = (m_form.CrossTable.Document as PdfFileDocument).Pages[index] as PdfPageWidget;
                            if (page != null)
                            {
                                page.InitializeWidgets();
                            }
                        }
                    }
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// Gets all of the book marks of the document.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (m_bookmarks == null)
            {
                // When the catalog holds the outline entry, its dereferenced dictionary is loaded;
                // otherwise CreateBookmarks makes an empty collection and adds an indirect
                // outlines reference to the catalog, so merely reading this property can change
                // the catalog.
                if (Catalog.ContainsKey(""))
                {
                    PdfDictionary outlines = PdfParser.Dereference(Catalog.GetProperty("")) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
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

    public override PdfConformanceLevel Conformance
    {
        get
        {
            // Any result other than None is cached; None is recomputed on each call.
            if (m_conformance != PdfConformanceLevel.None)
            {
                return m_conformance;
            }

            // Output intents are scanned in order, and entries that are not dictionaries are
            // skipped. One subtype value gives PDF/A-1B outright; another gives PDF/X-1a:2001 only
            // when the document information holds the expected matching entry.
            PdfArray outputIntents = Catalog.GetProperty("") as PdfArray;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.Count; index++)
                {
                    PdfDictionary intent = outputIntents.GetItem(index) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.GetProperty("") as PdfName;
                    if (subtype.Value == "")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        PdfString info = DocumentInformation.Dictionary.GetProperty("") as PdfString;
                        if (info.Value == "")
                        {
                            m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // With output intents present and no PDF/A-1B result, the intent result (possibly
            // None) is returned without looking at XMP. With no intents, or with a PDF/A-1B
            // result, the XMP metadata decides the final value.
            if (outputIntents != null && m_conformance != PdfConformanceLevel.Pdf_A1B)
            {
                return m_conformance;
            }

            string partName = "";
            string conformanceName = "";
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Only the first two levels of the XMP tree are searched. A match is accepted either
            // as a pair of attributes or as a pair of child elements, and the found flag breaks
            // both loops on the first match.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute part = child.Attributes[partName];
                    XmlAttribute conformance = child.Attributes[conformanceName];
                    if (part != null && conformance != null && part.Value == "" && conformance.Value == "")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child.InnerXml.Contains("") && child[partName].InnerText == "" && child[conformanceName].InnerText == "")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }

            // Without an XMP match the result is None, which the check at the top does not cache.
            if (!found)
            {
                m_conformance = PdfConformanceLevel.None;
            }
            return m_conformance;
        }
    }

    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class.
    /// </summary>
    /// <param name="filename">the filename of the pdf file.</param>
    public PdfFileDocument(string filename)
        : this(Open(filename))
    {
        // m_isInternalStream marks the stream as opened here, so Dispose closes it; m_filename
        // lets SaveToFile copy the saved bytes back to the file.
        m_isInternalStream = true;
        m_filename = filename;
    }

    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class.
    /// </summary>
    /// <param name="filename">the filename of the pdf file.</param>
    /// <param name="password">Password for the pdf file.</param>
    public PdfFileDocument(string filename, string password)
        : this(Open(filename), password)
    {
        m_isInternalStream = true;
        Password = password;
        m_filename = filename;
    }

    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class.
    /// </summary>
    /// <param name="fileBytes">The bytes of the pdf file.</param>
    public PdfFileDocument(byte[] fileBytes)
        : this(Open(fileBytes))
    {
        m_isInternalStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class.
    /// </summary>
    /// <param name="fileBytes">The bytes of the pdf file.</param>
    /// <param name="password">Password for the pdf file.</param>
    public PdfFileDocument(byte[] fileBytes, string password)
        : this(Open(fileBytes), password)
    {
        Password = password;
        m_isInternalStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class.
    /// </summary>
    /// <param name="input">the input stream.</param>
    public PdfFileDocument(System.IO.Stream input)
    {
        // The input is checked for null only after m_iStream has been created.
        m_iStream = new System.IO.MemoryStream();
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }
        // The caller's stream is copied into a new in-memory stream with trailing zero bytes
        // removed, and the input itself is disposed, so the document works on its own copy.
        var stream = EliminateZeroEOFRow(input);
        this.InitFromStream(stream);
    }

    /// <summary>
    /// Initializes a new instance of the PdfFileDocument class.
    /// </summary>
    /// <param name="input">The input stream.</param>
    /// <param name="password">The password.</param>
    public PdfFileDocument(System.IO.Stream input, string password)
    {
        m_iStream = new System.IO.MemoryStream();
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }
        if (password == null)
        {
            throw new System.ArgumentNullException("password");
        }
        // The password is stored before InitFromStream because InitSecurity checks it. This path
        // hands the input to InitFromStream unchanged, so the caller's stream is read directly and
        // must be readable and seekable.
        this.m_userPassword = password;
        this.InitFromStream(input);
    }

    ~PdfFileDocument()
    {
        // Dispose(bool) does not branch on its argument, so finalization performs the same cleanup
        // as an explicit Dispose, including closing an internal stream.
        this.Dispose(false);
    }

    /// <summary>
    /// Opens the given filename so that it can be read by the reader .
    /// </summary>
    /// <param name="filename">string filename</param>
    /// <returns>Stream</returns>
    private static System.IO.Stream Open(string filename)
    {
        if (filename == null)
        {
            throw new System.ArgumentNullException("filename");
        }
        // A path that does not exist is rejected before any file access.
        if (!System.IO.File.Exists(filename))
        {
            throw new System.ArgumentException("", "");
        }

        System.IO.FileInfo file = new System.IO.FileInfo(filename);
        bool isReadOnly = ((file.Attributes & System.IO.FileAttributes.ReadOnly) != 0);
        // A file marked read-only is opened for reading only; SaveToFile then throws when it tries
        // to write.
        if (isReadOnly)
        {
            return file.OpenRead();
        }

        try
        {
            // A read-write open is tried first, sharing read access with other readers; if it
            // fails with an IOException, the file is opened read-only instead.
            return file.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
        }
        catch (System.IO.IOException)
        {
            return file.OpenRead();
        }
    }

    private static System.IO.Stream Open(byte[] filename)
    {
        if (filename == null)
        {
            throw new System.ArgumentNullException("filename");
        }
        // The MemoryStream wraps the given array as its buffer, so the stream has a fixed size.
        System.IO.Stream fs = new System.IO.MemoryStream(filename);
        return fs;
    }

    /// <summary>
    /// Saves document.
    /// </summary>
    public void SaveToFile()
    {
        Save(m_iStream);
        // Saving needs a writable stream; read-only files and any other non-writable stream cause
        // this exception.
        if (!m_stream.CanWrite)
        {
            throw new PdfException("Specified method is not supported.");
        }

        using (PdfWriter writer = new PdfWriter(m_stream))
        {
            // In incremental mode the writer moves to the end of the stream and only objects are
            // appended; otherwise the whole document is rewritten from position 0.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                SaveObjects(writer);
            }
            else
            {
                writer.Position = 0;
                Save(m_stream);
            }

            // For documents opened from a path, the entire stream is copied from position 0 into
            // the file. The int cast limits this copy to streams under 2 GB.
            if (!string.IsNullOrEmpty(m_filename))
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(this.m_filename, System.IO.FileMode.Open, System.IO.FileAccess.Write))
                {
                    int cnt = (int)this.m_stream.Length;
                    this.m_stream.Position = 0;
                    byte[] holder = new byte[cnt];
                    this.m_stream.Read(holder, 0, cnt);
                    fs.Write(holder, 0, cnt);
                    fs.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates empty form.
    /// </summary>
    public void EnsureForm()
    {
        // The form is created only when none exists, and the catalog gets an indirect AcroForm
        // reference to it so that it is written on save.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(this.CrossTable);
            Catalog.SetIndirectProperty(PdfDictionary.ACRO_FORM, new PdfReference(m_form));
            Catalog.SetForm(m_form);
        }
    }

    /// <summary>
    /// Creates a new attachment collection for the document.
    /// </summary>
    /// <returns></returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Any existing collection is replaced; CreateNames ensures the catalog has a names
        // dictionary to hold the new attachments.
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.SetAttachments(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Creates a new bookmark collection for the document.
    /// </summary>
    /// <returns></returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Any existing bookmark collection is replaced, and the catalog's outlines entry is
        // pointed at the new one.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetIndirectProperty(PdfDictionary.OUTLINES, new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// Saves the document to the specified stream.
    /// </summary>
    /// <param name="stream">Stream , where the saved document will be saved.</param>
    public override void Save(System.IO.Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // The cross-reference table is released before either save path writes anything.
            ReleaseCrossReferenceTable();
            // The incremental path needs three things: security enabled exactly when the file was
            // encrypted, no encrypt dictionary reported by the encryptor of an encrypted file, and
            // incremental update turned on. For example, an unencrypted file with security still
            // off copies its original bytes and then appends the changed objects. InitVersion
            // turns incremental update off for version 1.2 files, so they always take the full
            // rewrite.
            if (Security.Enabled == m_isEncrypted
                && !(m_isEncrypted && Security.Encryptor.HasEncryptDict())
                && FileStructure.IncrementalUpdate)
            {
                WriteOriginal(writer);
                SaveObjects(writer);
            }
            else
            {
                // The full rewrite swaps in a fresh parser over the same stream and encrypt
                // dictionary. The finally block restores the original parser even when saving
                // throws.
                PdfParser crossTable = CrossTable;
                SetCrossTable(new PdfParser(crossTable.Stream, crossTable.EncryptDictionary));
                CrossTable.SetDocument(this);
                try
                {
                    SaveObjects(writer);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, System.Collections.Generic.List<PdfField> fields)
    {
        int index = 0;
        int count = fields.Count;
        // A form is created only when there is at least one field to add.
        if (fields.Count > 0 && Form == null)
        {
            EnsureForm();
        }
        while (index < count)
        {
            PdfField field = fields[index];
            // Each field is added to the form together with the page it belongs to.
            this.Form.Fields.Add(field, page);
            index++;
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, System.Collections.Generic.List<PdfArray> annotationsArray)
    {
        // Cloning is delegated to the page collection's lightweight clone.
        return Pages.CloneLite(doc, page, annotationsArray);
    }

    /// <summary>
    /// Gets the document info.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // InitInformation has usually set m_info already; this path is reached when it did
            // not. A trailer without an info dictionary falls back to the base class's information
            // object.
            if (m_info == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary info = PdfParser.Dereference(trailer.GetProperty("")) as PdfDictionary;
                if (info == null)
                {
                    m_info = base.DocumentInformation;
                }
                else
                {
                    m_info = new PdfDocumentInformation(info, Catalog);
                }
            }
            return m_info;
        }
    }

    internal override PdfForm GetForm()
    {
        // When Form is not a PdfFormWidget, EnsureForm is called before Form is returned.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureForm();
        }
        return Form;
    }

    /// <summary>
    /// Closes the reader.
    /// </summary>
    public override void Dispose()
    {
        this.Dispose(true);
        // Finalization is suppressed because the explicit Dispose has already cleaned up.
        System.GC.SuppressFinalize(this);
    }

    #region IDisposable Members

    /// <summary>
    /// Dispose.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    #endregion

    /// <summary>
    /// Dispose.
    /// </summary>
    /// <param name="disposing">Has already disposed.</param>
    private void Dispose(bool disposing)
    {
        // Repeated calls do nothing after the first.
        if (m_isDisposed)
        {
            return;
        }
        m_isDisposed = true;
        // Only streams the document opened itself are closed; a stream from the plain stream
        // constructor is left open.
        if (m_isInternalStream)
        {
            m_stream.Close();
        }
        // References are dropped so that later lazy properties do not reuse freed state.
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Close document.
    /// </summary>
    /// <param name="closeStream">Whether close stream or not.</param>
    public override void Close(bool closeStream)
    {
        // Sections are cleared before the base close, and Dispose then releases the stream and
        // cached parts.
        m_sections = null;
        base.Close(closeStream);
        this.Dispose();
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares the stream, parser, catalog and cached
        // collections with this instance.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page label numbers from the page tree.
    /// </summary>
    internal void BuildPageTree()
    {
        // A missing page labels dictionary is created and added to the catalog.
        PdfDictionary labels = Catalog.GetProperty("") as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetProperty("", labels);
        }

        // A new numbers array replaces the old one on every call, so repeated saves do not
        // accumulate entries.
        PdfArray numbers = new PdfArray();
        labels.SetProperty("", numbers);
        PdfObject pagesReference = Catalog.GetProperty("");
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages.GetProperty("") as PdfArray;
        int pageIndex = 0;
        int index = 0;
        // Each kid of the root pages node contributes its starting page index and then its label,
        // and the running index grows by the size of the kid's own kids array. For example, kids
        // with 3 and 2 pages give the numbers 0, label, 3, label.
        while (index < kids.Count)
        {
            PdfPageNumber pageNumber = m_pageNumbers[index];
            // A missing label entry falls back to a default PdfPageNumber.
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.Add(new PdfInteger(pageIndex));
            PdfReference kidReference = kids.GetItem(index) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetProperty("") as PdfArray;
            pageIndex += kidPages.Count;
            numbers.Add(((PdfPrimitive)pageNumber).Element);
            index++;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            // Set once by InitSecurity during loading.
            return m_isEncrypted;
        }
    }

    private void InitFromStream(System.IO.Stream stream)
    {
        // Both reading and seeking are required, because the parser and InitVersion reposition the
        // stream.
        if (stream.CanRead != true || stream.CanSeek != true)
        {
            throw new System.ArgumentException("Stream must" + " be readable and seekable", "stream");
        }
        m_stream = stream;
        // The trailer and section collection are set up before the parser exists.
        PdfTrailer trailer = new PdfTrailer();
        SetTrailer(trailer);

        m_sections = new PdfSectionCollection(this);

        PdfParser parser = new PdfParser(stream);
        parser.SetDocument(this);
        SetCrossTable(parser);

        // Security must run first: a wrong password closes the document and throws before the
        // catalog is read.
        m_isEncrypted = this.InitSecurity();

        SetCatalog(this.InitCatalog());

        this.InitInformation();

        InitVersion();

        InitTagged();
    }

    private void InitTagged()
    {
        // The Marked flag is copied into the file structure only when the MarkInfo dictionary
        // holds it.
        PdfDictionary mDict = CrossTable.CatalogDictionary.GetProperty(PdfDictionary.MARK_INFO) as PdfDictionary;
        if (mDict != null && mDict.ContainsKey(PdfDictionary.MARKED))
        {
            PdfBoolean marked = mDict.GetProperty(PdfDictionary.MARKED) as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void InitVersion()
    {
        // The first two tokens are read from the start of the stream; a header prefix mismatch or
        // a missing second token leaves the version unchanged.
        PdfTokenReader reader = new PdfTokenReader(this.m_stream);
        reader.Seek(0);
        string token = reader.ReadToken();
        if (!token.StartsWith(""))
        {
            return;
        }
        token = reader.ReadToken();
        if (token == null)
        {
            return;
        }

        switch (token)
        {
            case m_ver_1_0: FileStructure.Version = PdfVersion.Version1_0; break;
            case m_ver_1_1: FileStructure.Version = PdfVersion.Version1_1; break;
            case m_ver_1_2:
                FileStructure.Version = PdfVersion.Version1_2;
                // Version 1.2 files disable incremental update, which sends Save down the
                // full-rewrite path.
                FileStructure.IncrementalUpdate = false;
                break;
            case m_ver_1_3: FileStructure.Version = PdfVersion.Version1_3; break;
            case m_ver_1_4: FileStructure.Version = PdfVersion.Version1_4; break;
            case m_ver_1_5: FileStructure.Version = PdfVersion.Version1_5; break;
            case m_ver_1_6: FileStructure.Version = PdfVersion.Version1_6; break;
            // Unrecognised versions keep the file structure's existing version.
            default:
                break;
        }
    }

    private PdfCatalog InitCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.CatalogDictionary);
        // Mapping the catalog dictionary to its wrapper lets later lookups of that dictionary find
        // the catalog object.
        PdfObjects.Add(CrossTable.CatalogDictionary, catalog);
        CheckCatalog(catalog);
        return catalog;
    }

    private void CheckCatalog(PdfDictionary catalog)
    {
        // A catalog without the checked entry leaves IsModified unchanged.
        if (!catalog.ContainsKey(""))
        {
            return;
        }

        // The entry may be an indirect reference or a direct dictionary, and both forms are
        // checked for the same two keys.
        if (catalog.GetProperty("") is PdfReference)
        {
            PdfReference reference = catalog.GetProperty("") as PdfReference;
            PdfDictionary referenced = reference.Object as PdfDictionary;
            if (referenced != null && (referenced.ContainsKey("") || referenced.ContainsKey("")))
            {
                IsModified = true;
            }
        }
        else if (catalog.GetProperty("") is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.GetProperty("") as PdfDictionary;
            if (dictionary.ContainsKey("") || dictionary.ContainsKey(""))
            {
                IsModified = true;
            }
        }
    }

    /// <summary>
    /// Initializes the info.
    /// </summary>
    private void InitInformation()
    {
        PdfDictionary info = null;
        PdfObject infoObject = CrossTable.Trailer.GetProperty(PdfDictionary.INFO);
        if (infoObject != null)
        {
            // The info entry is wrapped in a reference so that Dereference resolves it whether it
            // was direct or indirect.
            PdfReference reference = new PdfReference(infoObject);
            info = PdfParser.Dereference(reference) as PdfDictionary;
        }

        // Info entries are synchronised with the XMP metadata only for encrypted documents that
        // have catalog metadata. Each present info value that differs from a non-empty XMP value
        // is overwritten with the XMP value; for example, a differing producer in the info
        // dictionary takes the XMP producer.
        if (info != null && m_isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey("")
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.GetProperty("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey("")
                && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (info.GetProperty("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.DublinCoreSchema.Creator.Items[0]));
            }

            if (info.ContainsKey("")
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (info.GetProperty("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.DublinCoreSchema.Title.DefaultText));
            }

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.GetProperty("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.BasicSchema.CreatorTool));
            }

            // Dates are compared using their default ToString form but written using the format
            // string passed to ToString.
            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.GetProperty("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.BasicSchema.CreateDate.ToString("")));
            }

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.GetProperty("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.BasicSchema.ModifyDate.ToString("")));
            }
        }

        if (info != null)
        {
            m_info = new PdfDocumentInformation(info, this.Catalog);
            // The raw info dictionary is mapped to the information object's element so that later
            // lookups resolve to it.
            PdfObjects.Add(info, ((PdfPrimitive)m_info).Element);
        }
    }

    private bool InitSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
        bool encryptMetadata = true;
        // The metadata-encryption flag defaults to true and is read only when the encrypt
        // dictionary holds it.
        if (encryptDictionary != null && encryptDictionary.ContainsKey(""))
        {
            encryptMetadata = (encryptDictionary.GetProperty("") as PdfBoolean).Value;
        }

        // With no encrypt dictionary, or with the flag false, the document is treated as
        // unencrypted and no decryptor is installed.
        if (encryptDictionary == null || !encryptMetadata)
        {
            return encrypted;
        }

        // A null password becomes the empty string, so opening without a password tries an empty
        // user password.
        if (m_userPassword == null)
        {
            m_userPassword = string.Empty;
        }

        PdfObject idObject = trailer.GetProperty(PdfDictionary.ID);
        if (idObject == null)
        {
            throw new PdfDocumentException("Invalid file format - Id required");
        }

        PdfArray array = idObject as PdfArray;
        // The first element of the trailer ID array is used in the password check.
        PdfString id = array.GetItem(0) as PdfString;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        encryptor.ReadFromDictionary(encryptDictionary);
        if (!encryptor.CheckPassword(m_userPassword, id))
        {
            // A failed password check closes the document and its stream before throwing.
            Close(true);
            throw new PdfDocumentException("Invalid file format - Id required");
        }

        // Once the password is accepted, the encrypt dictionary is flagged as not encrypted, and
        // the encryptor is installed both as the document's security and on the parser for
        // decrypting objects.
        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        // The result is null when the dereferenced catalog entry is not a dictionary.
        PdfDictionary dictionary = PdfParser.Dereference(catalog.GetProperty("")) as PdfDictionary;
        return dictionary;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Same lookup as GetFormDictionary, applied to the names entry.
        PdfDictionary dictionary = PdfParser.Dereference(catalog.GetProperty("")) as PdfDictionary;
        return dictionary;
    }

    private void SaveObjects(PdfWriter writer)
    {
        writer.SetDocument(this);
        // Page labels are rebuilt before the cross table writes objects, so the new labels are
        // included.
        if (m_pageTreeChanged)
        {
            BuildPageTree();
        }
        CrossTable.Save(writer);
        // A fresh cross-reference table is built on the same writer after the objects are written.
        PdfXRefTable xrefTable = new PdfXRefTable(writer);
        SetXRefTable(xrefTable);
    }

    private void WriteOriginal(PdfWriter writer)
    {
        // The whole original stream is read in one call from position 0 and written unchanged, so
        // the appended objects follow the original bytes.
        long length = m_stream.Length;
        byte[] buffer = new byte[length];
        m_stream.Position = 0;
        m_stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    private System.IO.Stream EliminateZeroEOFRow(System.IO.Stream input)
    {
        byte[] data = new byte[input.Length];
        input.Position = 0;
        input.Read(data, 0, data.Length);
        // Trailing zero bytes are trimmed from the end; for example, 10 bytes ending in two zeros
        // leave an 8-byte copy.
        int index = data.Length - 1;
        while (data[index] == 0)
        {
            index--;
        }
        byte[] content = new byte[index + 1];
        Array.Copy(data, content, index + 1);
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        result.Write(content, 0, content.Length);
        // The caller's stream is disposed here, so it cannot be reused after construction.
        input.Dispose();
        return result;
    }
}
