/*
 * Loads an existing PDF from a file path, a byte array or a stream, authenticates it when it is
 * encrypted, and exposes forms, bookmarks, attachments, metadata and conformance as views built on
 * first use. Every constructor ends in InitializeDocument, which parses the trailer and installs
 * decryption on the cross table before the catalog and Info dictionary are read. Save either
 * copies the original bytes and appends the changes, or rewrites all objects through a fresh
 * resolver and then restores the old one. Page numbers added through AddPageNumber become a
 * PageLabels entry only when WriteDocument runs during a save.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Widget;
using LanvoDex.Security;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Bookmarks;
using LanvoDex.Attachments;
using LanvoDex.Xmp;

/// <summary>
/// This class encapsulates a PDF file.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Gets or sets a value indicating whether the catalog holds form data.
    /// </summary>
    internal bool IsInitialized
    {
        // Set to true only by CheckAcroForm during loading, when the catalog's AcroForm carries a
        // Fields or XFA key; otherwise it stays false unless assigned.
        get { return isInitialized; }
        set { isInitialized = value; }
    }

    /// <summary>
    /// Gets page number.
    /// </summary>
    /// <value>The page number.</value>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return _pageNumber;
        }
    }

    /// <summary>
    /// Adds a page number to the page number collection.
    /// </summary>
    public override PdfPageNumber AddPageNumber
    {
        set
        {
            // The collection is created on the first assignment, and each later assignment
            // appends, so assigning the same value twice adds two entries.
            if (this._pageNumCollection == null)
                this._pageNumCollection = new PdfPageNumberCollection();

            // This flag makes WriteDocument rebuild the PageLabels entry on every later save.
            pageNumbersAdded = true;
            this._pageNumCollection.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the owner password.
    /// </summary>
    /// <value>The owner password.</value>
    internal string OwnerPassword
    {
        get
        {
            return ownerPassword;
        }
        set
        {
            ownerPassword = value;
        }
    }

    /// <summary>
    /// The embedded file collection in the document.
    /// </summary>
    /// <value>The attachments.</value>
    public override PdfAttachmentCollection EmbeddedFiles
    {
        get
        {
            // The collection is built once from the catalog's Names dictionary. With no Names
            // entry this returns null and tries again on the next read; CreateAttachments is the
            // way to start an empty collection.
            if (null == attachments)
            {
                PdfDictionary names = GetNamesDictionary();
                if (null != names)
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.Register(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Gets or sets the color space.
    /// </summary>
    /// <value>The color space.</value>
    public override PdfColorSpace ColorSpaceMode
    {
        // Only GrayScale and CMYK are reported as stored; any other stored value reads as RGB.
        get
        {
            // Default Color Space supported only GrayScale , RGB and CMYK
            if (colorspace == PdfColorSpace.GrayScale || colorspace == PdfColorSpace.CMYK)
                return colorspace;
            return PdfColorSpace.RGB;
        }
        // The value is normalized on write too, so assigning any mode other than GrayScale or CMYK
        // stores RGB.
        set
        {
            // Default Color Space supported only GrayScale , RGB and CMYK
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                colorspace = value;
                return;
            }
            colorspace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Gets the form.
    /// </summary>
    /// <value>The form.</value>
    public override PdfForm FormWidget
    {
        get
        {
            // The form is built once from the AcroForm dictionary and stays null while the catalog
            // has none.
            if (null == form)
            {
                PdfDictionary formDictionary = GetAcroFormDictionary();
                if (null != formDictionary)
                {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.Register(form);
                    // Unless the static is_event flag is set, every PdfPageWidget of the owning
                    // document gets SetParentWidget called once the form exists, so each loaded
                    // page is tied to the new form object.
                    if (!PdfPageBase.is_event)
                    {
                        PdfFileDocument document = CrossTable.Document as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                            {
                                (document.Pages[i] as PdfPageWidget).SetParentWidget();
                            }
                        }
                    }
                }
            }
            return form;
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
            if (null == bookmarks)
            {
                // An existing outline tree is loaded and read. Otherwise CreateBookmarks runs, so
                // just reading this property on a document without outlines adds an empty Outlines
                // entry to the catalog.
                if (Catalog.ContainsKey("Outlines"))
                {
                    PdfDictionary dic = PdfObjectResolver.Dereference(Catalog["Outlines"]) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(dic, CrossTable);
                    bookmarks.GetBookmarks();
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
    /// Gets the PDF conformance.
    /// </summary>
    /// <value>The conformance.</value>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Only a result other than None is cached; a None result is worked out again on each
            // read.
            if (conformance != PdfConformanceLevel.None)
                return conformance;

            // In the OutputIntents scan, the first intent whose S name is GTS_PDFA1 gives Pdf_A1B.
            // A GTS_PDFX intent gives Pdf_X1A2001 only when the Info dictionary's GTS_PDFXVersion
            // is PDF/X-1:2001.
            PdfArray intents = Catalog["OutputIntents"] as PdfArray;
            if (null != intents)
            {
                for (int i = 0; i < intents.Count; i++)
                {
                    PdfDictionary intent = intents[i] as PdfDictionary;
                    if (null == intent)
                        continue;

                    PdfNameObject subtype = intent["S"] as PdfNameObject;
                    if (subtype.Value == "GTS_PDFA1")
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == "GTS_PDFX" && DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion"))
                    {
                        PdfString version = DocumentInformation.Dictionary["GTS_PDFXVersion"] as PdfString;
                        if (version.Value == "PDF/X-1:2001")
                        {
                            conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP check runs when there is no OutputIntents array or when A1B was found there,
            // and it can reset that A1B to None. For example, a GTS_PDFA1 intent with no pdfaid
            // part 1 and conformance B in XMP ends as None. A PDF/X result from an intents array
            // is kept as it is.
            if (null == intents || conformance == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = "pdfaid:part";
                string conformanceName = "pdfaid:conformance";
                XmlElement element = DocumentInformation.XmpMetadata.Xmpmeta;
                bool flag = false;
                // Only the two levels below xmpmeta are searched. The pdfaid values are accepted
                // either as attributes of a node or as child elements of it.
                foreach (XmlNode root in element.ChildNodes)
                {
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        XmlAttribute attribute1 = node.Attributes[partName];
                        XmlAttribute attribute2 = node.Attributes[conformanceName];

                        if (null != attribute1 && null != attribute2
                            && attribute1.Value == "1" && attribute2.Value == "B")
                        {
                            conformance = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                        // This is the element form, tried when the attribute form did not match on
                        // the same node.
                        if (node.InnerXml.Contains("pdfaid")
                            && node[partName].InnerText == "1" && node[conformanceName].InnerText == "B")
                        {
                            conformance = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                    }
                    // The inner break only leaves the node loop, so the flag is needed to leave
                    // the outer loop as well.
                    if (flag)
                        break;
                }
                if (!flag)
                    conformance = PdfConformanceLevel.None;
            }
            return this.conformance;
        }
    }

    /// <summary>
    /// Creates a new instance of the PdfFileDocument class with the specified file.
    /// </summary>
    /// <param name="sourceFilePath">Full path to the file.</param>
    public PdfFileDocument(string sourceFilePath)
        : this(GetInputStream(sourceFilePath))
    {
        // Marking the source as opened lets Dispose close the input stream. file_source lets
        // SaveToFile write the result back to this path.
        isFileOpend = true;
        file_source = sourceFilePath;
    }

    /// <summary>
    /// Creates a new instance of the PdfFileDocument class with the specified file and password.
    /// </summary>
    /// <param name="sourceFilePath">Full path to the file</param>
    /// <param name="password">Password</param>
    public PdfFileDocument(string sourceFilePath, string password)
        : this(GetInputStream(sourceFilePath), password)
    {
        isFileOpend = true;
        // The password is also kept as OwnerPassword; the chained constructor uses it for
        // authentication.
        OwnerPassword = password;
        file_source = sourceFilePath;
    }

    /// <summary>
    /// Creates a new instance of the PdfFileDocument class with the specified byte array.
    /// </summary>
    /// <param name="bytes">The byte array.</param>
    public PdfFileDocument(byte[] bytes)
        : this(GetInputStream(bytes))
    {
        // Byte input also counts as opened, so Dispose closes its in-memory copy.
        isFileOpend = true;
    }

    /// <summary>
    /// Creates a new instance of the PdfFileDocument class with the specified byte array and password.
    /// </summary>
    /// <param name="bytes">The byte array.</param>
    /// <param name="password">The password.</param>
    public PdfFileDocument(byte[] bytes, string password)
        : this(GetInputStream(bytes), password)
    {
        OwnerPassword = password;
        isFileOpend = true;
    }

    /// <summary>
    /// Creates a new instance of the PdfFileDocument class with the specified stream.
    /// </summary>
    /// <param name="iStream">The stream encapsulating the PDF file.</param>
    public PdfFileDocument(Stream iStream)
    {
        // m_iStream is a scratch buffer that SaveToFile saves into before it writes the source.
        m_iStream = new MemoryStream();
        if (iStream == null)
            throw new ArgumentNullException("iStream");
        // CheckStream replaces the caller's stream with an in-memory copy that has trailing zero
        // bytes removed, and disposes the caller's stream.
        Stream stream = CheckStream(iStream);
        InitializeDocument(stream);
    }

    /// <summary>
    /// Creates a new instance of the PdfFileDocument class with the specified stream and password.
    /// </summary>
    /// <param name="iStream">The stream encapsulating the PDF file.</param>
    /// <param name="password">Password</param>
    public PdfFileDocument(Stream iStream, string password)
    {
        m_iStream = new MemoryStream();
        // Unlike the constructor without a password, this one parses the caller's stream directly,
        // with no copy and no trimming, so later saves write into that stream.
        if (iStream == null || password == null)
            throw new ArgumentNullException("iStream | password");
        this.m_pwd = password;
        InitializeDocument(iStream);
    }

    /// <summary>
    /// Dispose(bool) does the same work whatever its argument, so a finalized instance also closes
    /// the input stream when it was marked as opened.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Opens the file as a stream.
    /// </summary>
    /// <param name="file">Full path to the file.</param>
    /// <returns>A Stream object.</returns>
    private static Stream GetInputStream(String file)
    {
        if (file == null)
            throw new ArgumentNullException("file");

        // A missing file is rejected here, before any stream is opened.
        if (!File.Exists(file))
            throw new ArgumentException("The file does not exist.", "file");

        // Detecting readonly file or read-write file.
        FileInfo info = new FileInfo(file);
        // A read-only file is opened for reading only. Otherwise a read-write handle is tried
        // while others may still read, and an IOException, such as another process holding the
        // file, falls back to read-only access.
        bool isReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;

        if (isReadOnly)
            return info.OpenRead();

        Stream fs;
        try
        {
            fs = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            fs = info.OpenRead();
        }
        return fs;
    }

    /// <summary>
    /// Wraps the byte array into a stream.
    /// </summary>
    /// <param name="bytes">The byte array.</param>
    private static Stream GetInputStream(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException("bytes");

        // CheckStream copies this stream into a new MemoryStream in the constructor chain, so the
        // document never writes into the caller's array.
        MemoryStream ms = new MemoryStream(bytes);
        return ms;
    }

    private static Stream CheckStream(Stream iStream)
    {
        // The whole stream is read from position 0 with a single Read call into a buffer the size
        // of the stream.
        var arrByte = new byte[iStream.Length];
        iStream.Position = 0;
        iStream.Read(arrByte, 0, arrByte.Length);
        // The loop walks back from the last byte past trailing zeros. For example, a 10-byte input
        // whose last 3 bytes are zero stops at index 6 and copies 7 bytes.
        int length = arrByte.Length - 1;
        while (true)
        {
            if (arrByte[length] != 0)
                break;
            --length;
        }
        var destArr = new byte[length + 1];
        Array.Copy(arrByte, destArr, length + 1);
        var memStream = new MemoryStream();
        memStream.Write(destArr, 0, destArr.Length);
        // For the path constructors this disposes the file stream from GetInputStream, so the
        // document then works on the in-memory copy only.
        iStream.Dispose();
        return memStream;
    }

    /// <summary>
    /// Saves the pdf document to its source.
    /// </summary>
    public void SaveToFile()
    {
        // A full Save into the scratch stream runs first; it also runs PreSave before the source
        // is written.
        Save(m_iStream);
        // After CheckStream the source is an expandable MemoryStream and can be written. For the
        // stream-with-password constructor it is the caller's stream, which may not be writable.
        if (!m_inputStream.CanWrite)
            throw new PdfException("The source stream is not writable.");

        using (PdfFileWriter writer = new PdfFileWriter(m_inputStream))
        {
            // In an incremental update the writer offset starts at the current end, so new objects
            // and their cross-reference section follow the existing bytes. Otherwise the offset is
            // 0 and Save rewrites the whole document into the same stream.
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetOffset(writer.Length);
                WriteDocument(writer);
            }
            else
            {
                writer.SetOffset(0);
                Save(m_inputStream);
            }

            //Save file if source set through constructor
            if (!String.IsNullOrEmpty(file_source))
            {
                FileStream fs = new FileStream(file_source, FileMode.Open, FileAccess.Write);
                using (fs)
                {
                    // The whole in-memory result is copied into the file in one buffer.
                    int length = (int)m_inputStream.Length;
                    m_inputStream.Position = 0;
                    byte[] buffer = new byte[length];
                    m_inputStream.Read(buffer, 0, length);
                    fs.Write(buffer, 0, length);
                    fs.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates a new form widget if the document has none.
    /// </summary>
    public void CreateFormWidget()
    {
        //Create a new form widget
        if (form == null)
        {
            // The check looks only at the cached field. The new empty form is linked into the
            // catalog as an indirect AcroForm entry and registered with it.
            form = new PdfFormWidget(CrossTable);
            Catalog.AddCustomElement("AcroForm", new PdfReferenceHolder((IPdfWrapper)form));
            Catalog.Register(form);
        }
    }

    /// <summary>
    /// Creates the embedded file collection.
    /// </summary>
    /// <returns>All attachments in the document.</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Any cached collection is always replaced. A name tree is added to the catalog and the
        // new collection is embedded in it.
        attachments = new PdfAttachmentCollection();
        Catalog.AddNameTree();
        Catalog.NameDictionary.EmbedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Creates the bookmarks.
    /// </summary>
    /// <returns>The collection of Bookmarks.</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Any Outlines entry is replaced by a reference to a new empty collection.
        bookmarks = new PdfBookmarkCollection();
        Catalog.AddCustomElement("Outlines", new PdfReferenceHolder((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    ///<summary>
    /// Saves the specified output stream.
    /// </summary>
    /// <param name="iStream">i stream.</param>
    public override void Save(Stream iStream)
    {
        PdfObjectResolver crossTable = null;
        using (PdfFileWriter writer = new PdfFileWriter(iStream))
        {
            PreSave();

            // Appending is used only when the security state matches the source: Security.Enabled
            // equals whether the file was encrypted, the encryptor is unchanged for an encrypted
            // file, and IncrementalUpdate is on. For example, enabling security on an unencrypted
            // file forces a full rewrite.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate)
            {
                //Append the changes to the original content
                CopyOriginal(writer);
                WriteDocument(writer);
            }
            else
            {
                // A full rewrite uses a fresh resolver over the same reader and encryption
                // dictionary, so objects are written out anew instead of as an update.
                crossTable = CrossTable;
                SetCrossTable(new PdfObjectResolver(crossTable.Reader, crossTable.EncryptionDictionary));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // The original resolver is restored even when writing throws, so the loaded
                    // document stays usable after a failed save.
                    SetCrossTable(crossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fieldWidgets)
    {
        // A form is created only when there are fields to add and none exists yet.
        if (fieldWidgets.Count > 0 && Form == null)
        {
            this.CreateFormWidget();
        }
        for (int i = 0, count = fieldWidgets.Count; i < count; i++)
        {
            PdfField fieldWidget = fieldWidgets[i];
            Form.Fields.AddField(fieldWidget, page);
        }
    }

    /// <summary>
    /// Clones the specified page.
    /// </summary>
    /// <param name="doc">The doc.</param>
    /// <param name="page">The page.</param>
    /// <param name="fieldWidgets">The field widgets.</param>
    /// <returns>Cloned page.</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> fieldWidgets)
    {
        // Cloning is passed to the page collection, which gathers the page's field arrays into
        // fieldWidgets.
        PdfPageBase clonePage = Pages.Clone(doc, page, fieldWidgets);
        return clonePage;
    }

    /// <summary>
    /// Gets document information.
    /// </summary>
    /// <value>Document information.</value>
    public override PdfDocumentInformation DocumentMetadata
    {
        get
        {
            // Loading usually sets docInfo already in SetMetadata. This fallback uses the base
            // information when the trailer's Info entry is missing or is not a dictionary.
            if (null == this.docInfo)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary dict = PdfObjectResolver.Dereference(trailer["Info"]) as PdfDictionary;

                if (null == dict)
                    this.docInfo = base.DocumentInformation;
                else
                    this.docInfo = new PdfDocumentInformation(dict, Catalog);
            }
            return this.docInfo;
        }
    }

    internal override PdfForm GetForm()
    {
        // Any Form that is not a PdfFormWidget, null included, leads to a CreateFormWidget call
        // before Form is returned.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            this.CreateFormWidget();
        }
        return Form;
    }

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        // Finalization is suppressed because the cleanup has already run.
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The explicit interface call goes through the public override, so both paths do the same
    /// cleanup.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    private void Dispose(bool disposing)
    {
        // Repeated calls do nothing after the first one.
        if (this.isDisposed)
            return;
        this.isDisposed = true;
        // Only the path and byte constructors set this flag, so the plain stream constructors
        // never close m_inputStream here.
        if (this.isFileOpend)
        {
            m_inputStream.Close();
        }
        this.m_inputStream = null;
        this.form = null;
        this.MPages = null;
        this.bookmarks = null;
    }

    /// <summary>
    /// Closes the document.
    /// </summary>
    public override void Close(bool v)
    {
        // Sections are cleared before the base close, and Dispose runs last. ParseTrailer also
        // calls this during construction when the password is wrong.
        m_sections = null;
        base.Close(v);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares streams, cross table, form and
        // collections, and disposing either one closes the stream both use.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page labels from the added page numbers.
    /// </summary>
    internal void RebuildPageTree()
    {
        // An existing PageLabels dictionary is reused, but its Nums array is always replaced, so
        // earlier labels are dropped.
        PdfDictionary labels = Catalog["PageLabels"] as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetProperty("PageLabels", labels);
        }

        PdfArray array = new PdfArray();
        labels.SetProperty("Nums", array);

        // Each Kids entry of the root Pages node is read as an intermediate node with its own
        // Kids, and it gets one label from the collection at the same index.
        IPdfPrimitive pagesEntry = Catalog["Pages"];
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages["Kids"] as PdfArray;

        int pageIndex = 0;
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber pageNumber = _pageNumCollection[i];
            // A null entry in the collection falls back to a default page number label.
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();

            // Nums alternates a starting page index with a label. For example, kids holding 3 and
            // 2 pages give 0, label 0, 3, label 1.
            array.Add(new PdfNumberValue(pageIndex));
            PdfReferenceHolder holder = kids[i] as PdfReferenceHolder;
            PdfDictionary section = CrossTable.GetObject(holder) as PdfDictionary;
            PdfArray sectionKids = section["Kids"] as PdfArray;
            pageIndex += sectionKids.Count;
            array.Add(((IPdfWrapper)pageNumber).Element);
        }
    }

    /// <summary>
    /// Gets a value indicating whether the document is encrypted.
    /// </summary>
    internal override bool IsEncryptionEnabled
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// Initializes the document from the stream.
    /// </summary>
    private void InitializeDocument(Stream iStream)
    {
        // Parsing needs random access, so the stream must be both readable and seekable.
        if (!iStream.CanRead)
            throw new ArgumentException("The stream is not readable.", "iStream");
        if (!iStream.CanSeek)
            throw new ArgumentException("The stream is not seekable.", "iStream");

        this.m_inputStream = iStream;

        // The trailer info and sections are set up first, then a resolver bound to this document.
        // ParseTrailer must run before LoadCatalog so the encryptor is installed on the cross
        // table before catalog objects are read.
        PdfTrailerInfo trailerInfo = new PdfTrailerInfo();
        SetTrailerInfo(trailerInfo);
        m_sections = new PdfSectionCollection(this);

        PdfObjectResolver crossTable = new PdfObjectResolver(iStream);
        crossTable.SetDocument(this);
        SetCrossTable(crossTable);

        isEncrypted = ParseTrailer();
        SetCatalog(LoadCatalog());
        // SetMetadata needs the catalog for its XMP data, and SetVersion reads the header again
        // from the input stream.
        SetMetadata();
        SetVersion();
        //Tagged pdf
        SetTaggedDocument();
    }

    private void SetTaggedDocument()
    {
        // The Marked boolean of MarkInfo is copied into TaggedPdf; without it the flag keeps its
        // current value.
        PdfDictionary markInfo = CrossTable.Catalog["MarkInfo"] as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey("Marked"))
        {
            PdfBooleanValue flag = markInfo["Marked"] as PdfBooleanValue;
            FileStructure.TaggedPdf = flag.Value;
        }
    }

    /// <summary>
    /// Sets the document version from the file header.
    /// </summary>
    private void SetVersion()
    {
        PdfHeaderReader reader = new PdfHeaderReader(m_inputStream);
        // The first token must start with %PDF and the next token is taken as the version.
        reader.SetPosition(0);
        string token = reader.ReadToken();
        if (!token.StartsWith("%PDF"))
            return;

        token = reader.ReadToken();
        if (token == null)
            return;

        // Versions not listed here leave FileStructure.Version unchanged.
        switch (token)
        {
            case "1.1":
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case "1.4":
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case "1.3":
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case "1.2":
                FileStructure.Version = PdfVersion.Version1_2;
                // Version 1.2 also turns off incremental updates, so Save and SaveToFile always
                // rewrite the whole file.
                FileStructure.IncrementalUpdate = false;
                break;
            case "1.6":
                FileStructure.Version = PdfVersion.Version1_6;
                break;
            case "1.5":
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case "1.0":
                FileStructure.Version = PdfVersion.Version1_0;
                break;
        }
    }

    /// <summary>
    /// Loads the catalog.
    /// </summary>
    /// <returns>the catalog object</returns>
    private PdfObjectPool LoadCatalog()
    {
        // The raw catalog is wrapped in an object pool and swapped in for the original through
        // PdfObjects.ReplaceObject.
        PdfObjectPool catalog = new PdfObjectPool(this, CrossTable.Catalog);
        PdfObjects.ReplaceObject(CrossTable.Catalog, catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            CheckAcroForm(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// AcroForm may be an indirect reference or a direct dictionary; both are checked for Fields or
    /// XFA.
    /// </summary>
    private void CheckAcroForm(PdfDictionary catalog)
    {
        if (!catalog.ContainsKey("AcroForm"))
            return;

        if (catalog["AcroForm"] is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog["AcroForm"] as PdfReferenceHolder;
            PdfDictionary acroForm = holder.Object as PdfDictionary;
            if (acroForm != null && (acroForm.ContainsKey("Fields") || acroForm.ContainsKey("XFA")))
            {
                IsInitialized = true;
            }
        }
        else if (catalog["AcroForm"] is PdfDictionary)
        {
            PdfDictionary acroForm = catalog["AcroForm"] as PdfDictionary;
            if (acroForm.ContainsKey("Fields") || acroForm.ContainsKey("XFA"))
            {
                IsInitialized = true;
            }
        }
    }

    private void SetMetadata()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.Trailer["Info"];
        if (infoEntry != null)
        {
            // The Info entry is wrapped in a reference holder so Dereference can resolve it
            // whether it is direct or indirect.
            PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
            info = PdfObjectResolver.Dereference(holder) as PdfDictionary;
        }

        //Take over the XMP values
        if (info != null && isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey("Producer") && null != metadata.PDFSchema
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info["Producer"] as PdfString).Value)
            {
                info.SetProperty("Producer", new PdfString(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey("Author") && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (info["Author"] as PdfString).Value)
            {
                info.SetProperty("Author", new PdfString(metadata.DublinCoreSchema.Creator.Items[0]));
            }

            if (info.ContainsKey("Title") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (info["Title"] as PdfString).Value)
            {
                info.SetProperty("Title", new PdfString(metadata.DublinCoreSchema.Title.DefaultText));
            }

            if (info.ContainsKey("Creator") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info["Creator"] as PdfString).Value)
            {
                info.SetProperty("Creator", new PdfString(metadata.BasicSchema.CreatorTool));
            }

            if (info.ContainsKey("CreationDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info["CreationDate"] as PdfString).Value)
            {
                DateTime creationDate = metadata.BasicSchema.CreateDate;
                // The XMP dates are written as strings in this fixed format.
                info.SetProperty("CreationDate", new PdfString(creationDate.ToString("yyyy-MM-ddThh:mm:ssZ")));
            }

            if (info.ContainsKey("ModDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info["ModDate"] as PdfString).Value)
            {
                DateTime modDate = metadata.BasicSchema.ModifyDate;
                info.SetProperty("ModDate", new PdfString(modDate.ToString("yyyy-MM-ddThh:mm:ssZ")));
            }
        }

        // The Info dictionary is wrapped in document information, and the wrapper's element
        // replaces it in the object table.
        if (info != null)
        {
            docInfo = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReplaceObject(info, ((IPdfWrapper)docInfo).Element);
        }
    }

    /// <summary>
    /// Parses the trailer.
    /// </summary>
    /// <returns>be encrypt</returns>
    private bool ParseTrailer()
    {
        bool isEncryptedDocument = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptionDictionary;
        bool encryptMetadata = true;

        // When EncryptMetadata is false, the file is treated as unencrypted: no authentication
        // runs and false is returned.
        if (encryptDictionary != null && encryptDictionary.ContainsKey("EncryptMetadata"))
        {
            encryptMetadata = (encryptDictionary["EncryptMetadata"] as PdfBooleanValue).Value;
        }

        if (encryptDictionary != null && encryptMetadata)
        {
            // With no password given, an empty string is tried.
            if (m_pwd == null)
                m_pwd = string.Empty;

            // The first string of the trailer's ID array is used for authentication, so a file
            // with no ID cannot be opened.
            IPdfPrimitive id = trailer["ID"];
            if (id == null)
                throw new PdfDocumentException("The document ID cannot be found.");

            PdfArray fileIdArray = id as PdfArray;
            PdfString fileId = fileIdArray[0] as PdfString;
            isEncryptedDocument = true;

            PdfSecurityHandler encryptor = new PdfSecurityHandler();
            encryptor.ReadEncryptionInfo(encryptDictionary);
            if (!encryptor.Authenticate(m_pwd, fileId))
            {
                // The document is closed before the exception, so a failed constructor releases
                // its stream and sections.
                Close(true);
                throw new PdfDocumentException("The pdf document password is incorrect");
            }

            encryptDictionary.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            // The authenticated handler becomes both the document's security and the cross table's
            // decryptor for later object reads.
            SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return isEncryptedDocument;
    }

    private PdfDictionary GetAcroFormDictionary()
    {
        PdfObjectPool catalog = Catalog;
        // The as cast returns null when the resolved entry is not a dictionary.
        PdfDictionary acroForm = PdfObjectResolver.Dereference(catalog["AcroForm"]) as PdfDictionary;
        return acroForm;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfObjectPool catalog = Catalog;
        PdfDictionary names = PdfObjectResolver.Dereference(catalog["Names"]) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// Both save paths and the incremental branch of SaveToFile write through here. Page labels are
    /// rebuilt first so they are part of the saved objects, and the new cross-reference section is
    /// recorded last.
    /// </summary>
    private void WriteDocument(PdfFileWriter writer)
    {
        writer.SetDocument(this);
        if (pageNumbersAdded)
        {
            RebuildPageTree();
        }
        CrossTable.Save(writer);
        PdfCrossReferenceSection section = new PdfCrossReferenceSection(writer);
        SetCrossReferenceSection(section);
    }

    private void CopyOriginal(PdfFileWriter writer)
    {
        // The whole source is read from position 0 in one call and written as the original part of
        // the output.
        long length = m_inputStream.Length;
        byte[] buffer = new byte[length];
        m_inputStream.Position = 0;
        m_inputStream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    #region Fields
    /// <summary>
    /// Set by the path and byte constructors; Dispose closes m_inputStream only when it is true.
    /// </summary>
    private bool isFileOpend = false;
    /// <summary>
    /// The stream that was parsed, and that SaveToFile writes into.
    /// </summary>
    private Stream m_inputStream = null;
    private Stream m_iStream = null;
    /// <summary>
    /// The password used for authentication in ParseTrailer.
    /// </summary>
    private string m_pwd;
    private bool isEncrypted;

    private bool isDisposed = false;
    private PdfForm form;
    private PdfBookmarkCollection bookmarks = null;
    private bool isInitialized;

    /// <summary>
    /// Stays cached once ConformanceLevel has found a level other than None.
    /// </summary>
    private PdfConformanceLevel conformance;
    private PdfAttachmentCollection attachments = null;
    private PdfColorSpace colorspace;

    private PdfDocumentInformation docInfo = null;
    private string file_source = string.Empty;
    private string ownerPassword;
    private PdfPageNumber _pageNumber;
    private PdfPageNumberCollection _pageNumCollection;
    /// <summary>
    /// Set on the first AddPageNumber and never cleared here.
    /// </summary>
    private bool pageNumbersAdded;
    #endregion
}
