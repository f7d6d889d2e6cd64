/*
 * Loads an existing PDF from a file, byte array or stream into a private in-memory copy, reads its
 * cross-reference data, decrypts it when an encryption dictionary is present, and builds the
 * catalog and document information in that order. The form, bookmarks, attachments, document
 * information and conformance level are read from the catalog on first access and then cached in
 * fields. Signature methods find signature fields in the form, resolve each one's signature
 * dictionary, and check signed byte ranges against the in-memory copy. Saving either appends
 * changes after the original bytes or rewrites the whole file through a temporary cross table.
 * Dispose closes the copy when the document owns it, after which the document cannot be read
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// Encapsulates the document object of Pdf
/// </summary>
internal class SignablePdfDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Password handed to Decrypt while loading; Decrypt turns null into an empty string before
    /// checking it.
    /// </summary>
    private string m_openPassword;
    /// <summary>
    /// The in-memory copy made by ProcessDrmFile; signature checks, version reading,
    /// CopyOriginalData and SaveToFile all read from it.
    /// </summary>
    private Stream m_readerStream;
    /// <summary>
    /// Set once by Decrypt during OpenInternalStream and returned by IsEncrypted.
    /// </summary>
    private bool m_isEncrypted;
    /// <summary>
    /// Cached form; stays null until InteractiveForm finds or builds one, or EnsureForm creates an
    /// empty one.
    /// </summary>
    private PdfFormWidget m_form;
    /// <summary>
    /// Makes InteractiveForm scan page widgets at most once, even when that scan finds no fields.
    /// </summary>
    private bool m_formFieldsCreated;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, Disposing closes m_readerStream; the caller's own stream is closed, if at all,
    /// only in the constructor.
    /// </summary>
    private bool m_ownStream;
    /// <summary>
    /// Guards Disposing so that cleanup runs once.
    /// </summary>
    private bool m_disposed;
    private PdfDocumentInformation m_documentInfo;
    /// <summary>
    /// Target of the full-rewrite path in SaveToFile; each constructor creates it before validating
    /// its arguments.
    /// </summary>
    private MemoryStream m_streamToSave;
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_password;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; WriteDocument then calls BuildPageTree before writing.
    /// </summary>
    private bool m_generatePageLabel;
    private bool m_isDirty;
    private string m_fileName;
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// Set to true by Save when it takes the incremental path.
    /// </summary>
    private bool m_savedIncrementally;
    private bool m_isCompressed;
    /// <summary>
    /// Created on demand by GetOrCreateObjectCache, one per document.
    /// </summary>
    private ObjectCache m_objectCache;
    /// <summary>
    /// Shared by all instances and built on the first call to ReadFileVersion; it maps a header
    /// line to an index from 0 to 7 that the switch there turns into a PdfVersion.
    /// </summary>
    private static Dictionary<string, int> s_versionLookup;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets a value indicating whether the document has entries that must be rewritten.
    /// </summary>
    internal bool IsDirty
    {
        get { return m_isDirty; }
        set { m_isDirty = value; }
    }

    /// <summary>
    /// Gets or sets the page numbering when you want to draw page number label
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumber; }
        set
        {
            // Each assignment appends to the collection rather than replacing an entry;
            // BuildPageTree reads the entries by the index of the root page-tree kid.
            if (null == m_pageNumbers)
                m_pageNumbers = new PdfPageNumberCollection();

            // Page labels are written only when this flag is set, so setting PageNumber is what
            // makes a save rebuild the label tree.
            m_generatePageLabel = true;

            m_pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the password of the document.
    /// </summary>
    internal string Password
    {
        get { return m_password; }
        set { m_password = value; }
    }

    /// <summary>
    /// Gets the attachments.
    /// </summary>
    /// <value>The attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // On first access an attachments dictionary already in the catalog is wrapped;
            // otherwise CreateAttachments builds an empty collection, so later reads return the
            // cached collection in both cases.
            if (null == m_attachments)
            {
                PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
                if (null != attachmentsDictionary)
                {
                    m_attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    // Registering the wrapper with the catalog ties the loaded collection to what
                    // the catalog writes back.
                    this.Catalog.SetAttachments(m_attachments);
                }
                else
                {
                    CreateAttachments();
                }
            }
            return m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value other than RGB, CMYK or GrayScale reads back as RGB, which also
            // covers the field's initial value before a set.
            if(!(m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale))
            {
                return PdfColorSpace.RGB;
            }
            else
                return m_colorSpace;
        }
        set
        {
            // The setter maps unsupported spaces to RGB too, so only the three supported values
            // are stored through it.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                m_colorSpace = value;
            else
                m_colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a new form is created for a document without one.
    /// </summary>
    public bool IsCompressed
    {
        get { return m_isCompressed; }
        set { m_isCompressed = value; }
    }

    /// <summary>
    /// Gets the form of the docement.
    /// </summary>
    /// <value>The form.</value>
    public override PdfForm InteractiveForm
    {
        get
        {
            // Three outcomes on first access: wrap the existing form dictionary, create an empty
            // form when IsCompressed is set, or build one from the page widgets.
            if (null == this.m_form)
            {
                PdfDictionary formDictionary = GetAcroFormDictionary();
                if (null != formDictionary)
                {
                    this.m_form = new PdfFormWidget(formDictionary, this.CrossTable);
                    this.Catalog.SetForm(this.m_form);

                    // Unless IgnoreFormFields is set, each page that is a PdfPageWidget gets its
                    // field widgets attached; pages of any other type are skipped.
                    if (!PdfPageBase.IgnoreFormFields)
                    {
                        for (int index = 0; index < (this.m_form.CrossTable.Document as SignablePdfDocument).Pages.Count; index++)
                        {
                            PdfPageWidget pageWidget = (this.m_form.CrossTable.Document as SignablePdfDocument).Pages[index] as PdfPageWidget;
                            if (pageWidget != null)
                                pageWidget.AddFieldsWidget();
                        }
                    }
                }
                else if (IsCompressed)
                {
                    // Without an existing form dictionary, a new empty form is referenced from the
                    // catalog only when IsCompressed is true.
                    this.m_form = new PdfFormWidget(this.CrossTable);
                    this.Catalog.SetEntry(Pdf3DAnnotation.b("", 11), new PdfReference(this.m_form));
                    this.Catalog.SetForm(this.m_form);
                }

                // Reached with a null form only when there was no form dictionary and IsCompressed
                // was false; the flag is set first so later gets do not scan again.
                if (null == this.m_form && !m_formFieldsCreated)
                {
                    m_formFieldsCreated = true;
                    AddExistWidgetsToNewForm();
                }
            }
            return this.m_form;
        }
    }

    /// <summary>
    /// Builds a form from terminal annotations on PdfPageWidget pages; m_form is created and
    /// registered with the catalog only when the first recognizable field is found, so a document
    /// without such widgets keeps a null form.
    /// </summary>
    void AddExistWidgetsToNewForm()
    {
        // This local form only classifies widget dictionaries through GetLoadedFormField; it is
        // never attached to the catalog.
        PdfFormWidget form = new PdfFormWidget(this.CrossTable);
        PdfField field = null;
        // With IgnoreFormFields set the method returns before scanning, leaving m_form null.
        if (PdfPageBase.IgnoreFormFields)
            return;

        for (int index = 0; index < Pages.Count; index++)
        {
            if (!(Pages[index] is PdfPageWidget))
                continue;

            PdfPageWidget pageWidget = Pages[index] as PdfPageWidget;
            foreach (PdfDictionary widget in pageWidget.TerminalAnnotation)
            {
                field = form.FieldsWidget.GetLoadedFormField(widget);
                if (null == field)
                    continue;

                if (m_form == null)
                {
                    this.m_form = new PdfFormWidget(this.CrossTable);
                    this.Catalog.SetForm(this.m_form);
                }

                // The raw widget dictionary and its loaded field are added in pairs, keeping
                // TerminalFields and FieldsWidget in step.
                this.m_form.TerminalFields.Add(widget);
                this.m_form.FieldsWidget.AddLoadedField(field);
            }
        }
    }

    /// <summary>
    /// Gets the bookmark collection which can be used to access, add, delete the bookmarks.
    /// </summary>        
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // On first access, bookmarks already in the catalog are resolved and wrapped, and
            // their counts are drawn; otherwise CreateBookmarks adds an empty collection to the
            // catalog.
            if (null == m_bookmarks)
            {
                if (Catalog.ContainsKey(Pdf3DAnnotation.b("", 5)))
                {
                    // Resolve handles the entry whether it is a direct dictionary or an indirect
                    // reference.
                    PdfDictionary dicBookmarks = ObjectResolver.Resolve(Catalog.GetPdfObject(Pdf3DAnnotation.b("", 5))) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(dicBookmarks, CrossTable);

                    m_bookmarks.DrawCountNumber();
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
    /// confomance level
    /// </summary>
    /// <value>The conformance.</value>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Detection runs only while the level is None; a value from the setter or from an
            // earlier successful detection is returned unchanged.
            if (m_conformance == PdfConformanceLevel.None)
            {
                // Each dictionary in the catalog's output-intent array is tested; non-dictionary
                // entries are skipped.
                PdfArray outputIntents = Catalog.GetPdfObject(Pdf3DAnnotation.b("", 7)) as PdfArray;
                if (outputIntents != null)
                {
                    for (int index = 0; index < outputIntents.Count; index++)
                    {
                        PdfDictionary intent = outputIntents.GetPdfObject(index) as PdfDictionary;
                        if (intent == null)
                            continue;

                        PdfNameValue subtype = intent.GetPdfObject(Pdf3DAnnotation.b("", 7)) as PdfNameValue;
                        if (subtype.Value == Pdf3DAnnotation.b("", 7))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }

                        // The second level needs both a matching subtype and a matching keyword
                        // text in the document information dictionary.
                        if (subtype.Value == Pdf3DAnnotation.b("", 7)
                            && DocumentInformation.Dictionary.ContainsKey(Pdf3DAnnotation.b("", 7)))
                        {
                            PdfTextString keyWord = DocumentInformation.Dictionary.GetPdfObject(Pdf3DAnnotation.b("", 7)) as PdfTextString;
                            if (keyWord.Value == Pdf3DAnnotation.b("", 7))
                            {
                                m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }

                // The XMP check runs when there are no output intents or when they suggested
                // Pdf_A1B, so an A1B result from the output intents is kept only if the XMP also
                // matches; a Pdf_X1A2001 result skips this check.
                if (outputIntents == null || m_conformance == PdfConformanceLevel.Pdf_A1B)
                {
                    string firstKey = Pdf3DAnnotation.b("", 7);
                    string secondKey = Pdf3DAnnotation.b("", 7);
                    XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;

                    // The scan walks two levels below the XMP root element and stops at the first
                    // node that matches.
                    foreach (XmlNode list in xmpMeta.ChildNodes)
                    {
                        foreach (XmlNode nodes in list.ChildNodes)
                        {
                            // A node can match either through a pair of attributes or, further
                            // down, through a pair of child elements with the expected texts.
                            XmlAttribute first = nodes.Attributes[firstKey];
                            XmlAttribute second = nodes.Attributes[secondKey];

                            if (first != null && second != null
                                && first.Value == Pdf3DAnnotation.b("", 7)
                                && second.Value == Pdf3DAnnotation.b("", 7))
                            {
                                m_conformance = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }

                            // Nodes whose inner XML lacks the marker text are not tested for the
                            // child-element forms.
                            if (!nodes.InnerXml.Contains(Pdf3DAnnotation.b("", 7)))
                                continue;

                            if (nodes[firstKey] != null && nodes[firstKey].InnerText == Pdf3DAnnotation.b("", 7)
                                && nodes[secondKey] != null && nodes[secondKey].InnerText == Pdf3DAnnotation.b("", 7))
                            {
                                m_conformance = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }

                            // Same element test as above with different expected texts; a match
                            // here yields Pdf_A1A instead of Pdf_A1B.
                            if (nodes[firstKey] != null && nodes[firstKey].InnerText == Pdf3DAnnotation.b("", 7)
                                && nodes[secondKey] != null && nodes[secondKey].InnerText == Pdf3DAnnotation.b("", 7))
                            {
                                m_conformance = PdfConformanceLevel.Pdf_A1A;
                                found = true;
                                break;
                            }
                        }

                        if (found)
                            break;
                    }

                    // When no node matches, the level goes back to None, so the next get repeats
                    // the whole scan.
                    if (!found)
                        m_conformance = PdfConformanceLevel.None;
                }
            }
            return m_conformance;
        }
        set
        {
            m_conformance = value;
        }
    }

    /// <summary>
    /// Gets the <see cref="T:PdfDocumentInformation"/> of the document.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // ReadDocumentInformation may already have filled this while loading; otherwise the
            // trailer's Info entry is resolved, and the base class default is used when it is
            // absent.
            if (this.m_documentInfo == null)
            {
                PdfDictionary trailer = this.CrossTable.Trailer;
                PdfDictionary dictionary = ObjectResolver.Resolve(trailer.GetPdfObject("Info")) as PdfDictionary;

                if (dictionary == null)
                {
                    this.m_documentInfo = base.DocumentInformation;
                }
                else
                {
                    this.m_documentInfo = new PdfDocumentInformation(dictionary, this.Catalog);
                }
            }
            return this.m_documentInfo;
        }
    }

    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor of PdfDocument class.
    /// </summary>
    /// <param name="fileName">File name of pdf document.</param>
    public SignablePdfDocument(string fileName)
        : this(CreateStreamForFile(fileName), true)
    {
        // The chained constructor has already copied and closed the file stream; this flag makes
        // Disposing close the in-memory copy.
        m_ownStream = true;
        // Kept so that SaveToFile can write back to the same path.
        m_fileName = fileName;
    }

    /// <summary>
    /// PdfDocument constructor
    /// </summary>
    /// <param name="fileName">name of old pdf file</param>
    /// <param name="password">password for old Pdf document</param>
    public SignablePdfDocument(string fileName, string password)
        : this(CreateStreamForFile(fileName), password)
    {
        // The chained (Stream, string) constructor rejects a null password and does not close the
        // file stream it is given.
        m_ownStream = true;
        Password = password;
        m_fileName = fileName;
    }

    /// <summary>
    /// Constructor of PdfDocument class.
    /// </summary>
    /// <param name="data">Bytes array of Pdf document contents.</param>
    public SignablePdfDocument(byte[] data)
        : this(CreateStreamForBytes(data), true)
    {
        // The byte array is read once by ProcessDrmFile into a separate stream, which this
        // document then owns.
        m_ownStream = true;
    }

    /// <summary>
    /// PdfDocument constructor
    /// </summary>
    /// <param name="contains">contain of old Pdf document</param>
    /// <param name="password">password for old Pdf document</param>
    public SignablePdfDocument(byte[] contains, string password)
        : this(CreateStreamForBytes(contains), password)
    {
        Password = password;
        m_ownStream = true;
    }

    /// <summary>
    /// Loads Pdf document from stream interface.
    /// </summary>
    /// <param name="stream">Stream interface instance.</param>
    /// <param name="ownStream">Indicates whether this PdfDocument object owns the Stream interface. If it owns the stream interface, the stream is closed after it has been read.</param>
    internal SignablePdfDocument(System.IO.Stream stream, bool ownStream)
    {
        // Created before the null check, so it exists even for instances whose construction fails
        // later.
        m_streamToSave = new MemoryStream();

        if (null == stream)
            throw new ArgumentNullException("stream");

        // The copy is taken before the source is closed; from here on the document reads only the
        // copy.
        System.IO.Stream processedStream = ProcessDrmFile(stream);
        if (ownStream)
        {
            stream.Close();
            stream = null;
        }

        // Parses the copy; see OpenInternalStream for the required order of loading steps.
        OpenInternalStream(processedStream);
    }

    /// <summary>
    /// Loads Pdf document from stream with password interface.
    /// </summary>
    /// <param name="stream">stream interface instance.</param>
    /// <param name="password">Password.</param>
    /// <param name="ownStream">Indicates whether the stream is closed after it has been read.</param>
    internal SignablePdfDocument(System.IO.Stream stream, string password, bool ownStream)
    {
        m_streamToSave = new MemoryStream();

        if (null == stream)
            throw new ArgumentNullException("stream");

        // Must be stored before OpenInternalStream, because Decrypt reads it during loading.
        m_openPassword = password;
        System.IO.Stream processedStream = ProcessDrmFile(stream);
        if (ownStream)
        {
            stream.Close();
            stream = null;
        }

        OpenInternalStream(processedStream);
    }

    /// <summary>
    /// Loads Pdf document from stream interface.
    /// </summary>
    /// <param name="fullContent">Stream interface instance.</param>
    public SignablePdfDocument(System.IO.Stream fullContent)
    {
        // The caller's stream is left open; m_ownStream refers to the in-memory copy made from it.
        m_streamToSave = new MemoryStream();

        if (null == fullContent)
            throw new ArgumentNullException("contain");

        // The whole stream is read from position 0, whatever the caller's current position is.
        System.IO.Stream drmProccessedContent = ProcessDrmFile(fullContent);
        OpenInternalStream(drmProccessedContent);
        m_ownStream = true;
    }

    /// <summary>
    /// Loads Pdf document from stream with password interface.
    /// </summary>
    /// <param name="contains">Stream of the Pdf data.</param>
    /// <param name="password">Password.</param>
    public SignablePdfDocument(System.IO.Stream contains, string password)
    {
        m_streamToSave = new MemoryStream();

        if (null == contains)
            throw new ArgumentNullException("stream");
        // This overload rejects a null password, while the internal (Stream, string, bool)
        // overload accepts null, which Decrypt treats as an empty password.
        if (null == password)
            throw new ArgumentNullException("user password");

        m_openPassword = password;

        System.IO.Stream drmProccessedContent = ProcessDrmFile(contains);
        // This overload leaves m_ownStream false, so Disposing does not close the in-memory copy.
        OpenInternalStream(drmProccessedContent);
    }

    /// <summary>
    /// Releases the resources when the object is destroyed.
    /// </summary>
    ~SignablePdfDocument()
    {
        // Passing false skips disposing page renderers; the owned stream is still closed.
        Disposing(false);
    }

    /// <summary>
    /// Creates the file stream.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns></returns>
    static Stream CreateStreamForFile(string filePath)
    {
        // Read-only files are opened with OpenRead; other files are opened for reading with read
        // sharing, and OpenRead is tried again when that throws IOException.
        if (null == filePath)
            throw new ArgumentNullException("filePath");

        // A missing file fails here with ArgumentException before any open is tried.
        if (!File.Exists(filePath))
            throw new ArgumentException(Pdf3DAnnotation.b("", 2), Pdf3DAnnotation.b("", 2));

        FileInfo info = new FileInfo(filePath);
        bool openReadonly = ((info.Attributes & FileAttributes.ReadOnly) != 0);

        System.IO.FileStream result;
        if (openReadonly)
            result = info.OpenRead();
        else
        {
            try
            {
                result = info.Open(System.IO.FileMode.Open,
                    System.IO.FileAccess.Read,
                    System.IO.FileShare.Read);
            }
            catch (System.IO.IOException)
            {
                result = info.OpenRead();
            }
        }

        return result;
    }

    /// <summary>
    /// Creates the stream for bytes.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns></returns>
    static Stream CreateStreamForBytes(byte[] data)
    {
        if (null == data)
            throw new ArgumentNullException("data");

        // The stream is read once by ProcessDrmFile, which copies its bytes into a new stream.
        MemoryStream result = new MemoryStream(data);
        return result;
    }
    #endregion

    #region Methods
    /// <summary>
    /// The cache is created on first request and reused after that.
    /// </summary>
    internal ObjectCache GetOrCreateObjectCache()
    {
        if (m_objectCache == null)
            m_objectCache = new ObjectCache(this);
        return m_objectCache;
    }

    /// <summary>
    /// Writes the document back to the file it was loaded from.
    /// </summary>
    public void SaveToFile()
    {
        // Rewinds the in-memory copy before checking whether it can be written.
        m_readerStream.Position = 0L;
        if (!m_readerStream.CanWrite)
            throw new PdfException(Pdf3DAnnotation.b("", 17));

        using (PdfFileWriter writer = new PdfFileWriter(m_readerStream))
        {
            // Uses the same conditions as Save for an incremental update, plus a writable reader
            // stream; in that case it saves into the reader stream itself and returns without
            // touching the file on disk.
            if (Security.Enabled == m_isEncrypted
                && !(m_isEncrypted && Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && m_readerStream.CanWrite)
            {
                writer.SetPosition(0L);
                Save(m_readerStream);
                return;
            }

            // Otherwise the whole document is written to m_streamToSave; documents loaded from
            // bytes or a stream have no file name, so the result stays only in that buffer.
            Save(m_streamToSave);
            if (string.IsNullOrEmpty(m_fileName))
                return;

            // FileMode.Open requires the file to still exist; the reader stream's full length is
            // read into a buffer and written from the start of the file.
            using (FileStream file = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
            {
                // The cast to int limits this path to streams shorter than 2 GB.
                int length = (int)m_readerStream.Length;
                m_readerStream.Position = 0L;
                byte[] data = new byte[length];
                m_readerStream.Read(data, 0, length);
                file.Write(data, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Creates an empty form only when none is cached; it does not look for an existing form
    /// dictionary, which is loaded only through InteractiveForm.
    /// </summary>
    public void EnsureForm()
    {
        if (m_form == null)
        {
            this.m_form = new PdfFormWidget(this.CrossTable);
            this.Catalog.SetEntry(Pdf3DAnnotation.b("", 16), new PdfReference(this.m_form));
            this.Catalog.SetForm(this.m_form);
        }
    }

    /// <summary>
    /// Finds the named field, resolves its signature dictionary, collects the bytes named by
    /// ByteRange and checks them with SignatureDigest. A valid digest still gives false unless the
    /// last range ends at the end of the stream: for ByteRange [0 840 960 240] the end is 960 + 240
    /// = 1200, so a stream of 1200 bytes passes and one of 1500 bytes, with content added after
    /// signing, fails.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("signatureName");

        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("PDF document does not contain a signature.");

        PdfSignatureFieldWidget signatureField = GetSignatureField(form, signatureName);
        if (signatureField == null)
            throw new ApplicationException(string.Format("There is no such signature in document.", signatureName));

        PdfDictionary dictionary = signatureField.Dictionary;
        try
        {
            PdfDictionary sigDict;
            // The V entry may hold the signature dictionary directly or through a reference.
            if (dictionary.GetPdfObject("V") is PdfReference)
                sigDict = (dictionary.GetPdfObject("V") as PdfReference).Object as PdfDictionary;
            else
                sigDict = dictionary.GetPdfObject("V") as PdfDictionary;

            // A signature field that was never signed has no signature dictionary and reports
            // false rather than throwing.
            if (sigDict == null)
                return false;

            PdfArray br = sigDict.GetPdfObject("ByteRange") as PdfArray;
            byte[] b = ReadSignedBytes(br);
            bool result = SignatureDigest.Create(sigDict).Verify(b);

            if (result)
            {
                int totalLength = 0;
                // With fewer than two numbers totalLength stays 0, so the length check fails for
                // any non-empty stream.
                if (br.Count >= 2)
                {
                    int startPosition = (br.GetPdfObject(br.Count - 2) as PdfNumber).Value;
                    int endPosition = (br.GetPdfObject(br.Count - 1) as PdfNumber).Value;
                    totalLength = startPosition + endPosition;
                }

                if (m_readerStream.Length != totalLength)
                    result = false;
            }
            return result;
        }
        catch (Exception)
        {
            // Any failure in the block above, such as a missing or malformed ByteRange, is
            // reported as ArgumentException naming the signature.
            throw new ArgumentException(string.Format("Failed to verify the signature '{0}'.", signatureName));
        }
    }

    /// <summary>
    /// Exceptions from VerifySignature reach the caller unchanged.
    /// </summary>
    internal bool HasInvalidSignature(string signatureName)
    {
        return !this.VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field, in field order, whose loaded Signature has the given name
    /// or whose dictionary holds a text entry equal to it; fields of other types are skipped.
    /// </summary>
    PdfSignatureFieldWidget GetSignatureField(PdfFormWidget form, string signatureName)
    {
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionary dictionary = signatureField.Dictionary;

            if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
                return signatureField;

            if (dictionary != null
                && dictionary.GetPdfObject(Pdf3DAnnotation.b("", 2)) != null
                && (dictionary.GetPdfObject(Pdf3DAnnotation.b("", 2)) as PdfTextString).Value == signatureName)
                return signatureField;
        }

        return null;
    }

    /// <summary>
    /// Returns true as soon as one signature field has a reference entry with the expected text
    /// value; if none does, the result depends on whether the catalog's permissions dictionary
    /// contains a given key.
    /// </summary>
    internal bool HasValidSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 7));

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionary dictionary = signatureField.Dictionary;
            if (!dictionary.ContainsKey(Pdf3DAnnotation.b("", 7)))
                continue;

            PdfArray references = ObjectResolver.Resolve(dictionary.GetPdfObject(Pdf3DAnnotation.b("", 7))) as PdfArray;
            // Each array element is cast to PdfDictionary as it is enumerated.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(Pdf3DAnnotation.b("", 7))
                    && (ObjectResolver.Resolve(reference.GetPdfObject(Pdf3DAnnotation.b("", 7))) as PdfTextString).Value == Pdf3DAnnotation.b("", 7))
                    return true;
            }
        }

        // Fallback after all fields: a missing permissions dictionary or a missing key gives
        // false.
        PdfDictionary perms = ObjectResolver.Resolve(Catalog.GetPdfObject(Pdf3DAnnotation.b("", 7))) as PdfDictionary;
        if (perms == null || !perms.ContainsKey(Pdf3DAnnotation.b("", 7)))
            return false;

        return true;
    }

    /// <summary>
    /// Removes every signature field that has a reference entry with the expected text, then
    /// deletes a key from the catalog's permissions dictionary.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 13));

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionary dictionary = signatureField.Dictionary;
            if (!dictionary.ContainsKey(Pdf3DAnnotation.b("", 13)))
                continue;

            PdfArray references = ObjectResolver.Resolve(dictionary.GetPdfObject(Pdf3DAnnotation.b("", 13))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(Pdf3DAnnotation.b("", 13))
                    && (ObjectResolver.Resolve(reference.GetPdfObject(Pdf3DAnnotation.b("", 13))) as PdfTextString).Value == Pdf3DAnnotation.b("", 13))
                    form.FieldsWidget.Remove(signatureField);
            }
        }

        PdfDictionary perms = ObjectResolver.Resolve(Catalog.GetPdfObject(Pdf3DAnnotation.b("", 13))) as PdfDictionary;
        if (perms.ContainsKey(Pdf3DAnnotation.b("", 13)))
            perms.Remove(Pdf3DAnnotation.b("", 13));
    }

    /// <summary>
    /// Matches a field first by a text entry in its dictionary, then by its loaded Signature's
    /// name, and returns the digest SignatureDigest reads from the signature dictionary.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DAnnotation.b("", 10));

        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 10));

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionary dictionary = signatureField.Dictionary;
            bool matches = dictionary != null
                && dictionary.GetPdfObject(Pdf3DAnnotation.b("", 10)) != null
                && (dictionary.GetPdfObject(Pdf3DAnnotation.b("", 10)) as PdfTextString).Value == signatureName;
            if (!matches)
                matches = signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName;
            if (!matches)
                continue;

            try
            {
                PdfDictionary sigDictionary;
                if (dictionary.GetPdfObject(Pdf3DAnnotation.b("", 10)) is PdfReference)
                    sigDictionary = (dictionary.GetPdfObject(Pdf3DAnnotation.b("", 10)) as PdfReference).Object as PdfDictionary;
                else
                    sigDictionary = dictionary.GetPdfObject(Pdf3DAnnotation.b("", 10)) as PdfDictionary;

                IPdfObject contents = sigDictionary.GetPdfObject(Pdf3DAnnotation.b("", 10));
                // A Contents entry that is a PDF null means the field was never signed, so null is
                // returned.
                if (contents is PdfNullValue)
                    return null;

                return SignatureDigest.Create(sigDictionary).GetDigest();
            }
            catch
            {
            }
        }

        return null;
    }

    /// <summary>
    /// Matches only by the text entry in the field dictionary, not by the loaded Signature, and
    /// returns the raw bytes of the signature dictionary's Contents string.
    /// </summary>
    internal byte[] GetSignatureByteRange(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DAnnotation.b("", 0));

        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("PDF document does not contain a signature.");

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionary dictionary = signatureField.Dictionary;
            // Fields without a dictionary or without the name entry are skipped rather than
            // treated as errors.
            if (dictionary == null || dictionary.GetPdfObject(Pdf3DAnnotation.b("", 0)) == null)
                continue;

            if ((dictionary.GetPdfObject(Pdf3DAnnotation.b("", 0)) as PdfTextString).Value != signatureName)
                continue;

            try
            {
                PdfDictionary sigDictionary;
                if (dictionary.GetPdfObject("V") is PdfReference)
                    sigDictionary = (dictionary.GetPdfObject("V") as PdfReference).Object as PdfDictionary;
                else
                    sigDictionary = dictionary.GetPdfObject("V") as PdfDictionary;

                return (sigDictionary.GetPdfObject("Contents") as PdfTextString).Bytes;
            }
            catch
            {
                // A missing signature dictionary or Contents entry is reported as
                // ArgumentException naming the signature.
                throw new ArgumentException(string.Format("Failed to verify the signature '{0}'.", signatureName));
            }
        }

        return null;
    }

    /// <summary>
    /// ByteRange holds (offset, length) pairs; the buffer size is the sum of the lengths, so [0 840
    /// 960 240] gives 840 + 240 = 1080 bytes. An odd trailing number is ignored by the Count / 2
    /// bound.
    /// </summary>
    private byte[] ReadSignedBytes(PdfArray byteRange)
    {
        int length = 0;
        for (int index = 0; index < byteRange.Count / 2; index++)
        {
            length += (byteRange.GetPdfObject(2 * index + 1) as PdfNumber).Value;
        }

        byte[] data = new byte[length];
        int offset = 0;
        for (int index = 0; index < byteRange.Count / 2; index++)
        {
            PrivateRead(data, (byteRange.GetPdfObject(2 * index) as PdfNumber).Value, offset, (byteRange.GetPdfObject(2 * index + 1) as PdfNumber).Value);
            offset = (byteRange.GetPdfObject(2 * index + 1) as PdfNumber).Value;
        }

        return data;
    }

    /// <summary>
    /// Seeks to the absolute position, reads, and restores the previous position, so callers see no
    /// change in m_readerStream's position; the returned count may be smaller than length.
    /// </summary>
    private int PrivateRead(byte[] buffer, int position, int offset, int length)
    {
        long actual = m_readerStream.Position;
        m_readerStream.Seek(position, SeekOrigin.Begin);
        int result = m_readerStream.Read(buffer, offset, length);
        m_readerStream.Seek(actual, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Replaces any cached collection; Changed marks the catalog for rewriting and the names tree
    /// is pointed at the new, empty collection.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.Changed();
        Catalog.Names.SetAttachments(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Creates an empty collection of bookmarks.
    /// </summary>
    /// <returns>Represents a collection of bookmarks.</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Also caches the new collection, so the Bookmarks property returns it afterwards.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetEntry(Pdf3DAnnotation.b("", 2), new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// Saves the document to the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public override void Save(System.IO.Stream stream)
    {
        // Page templates are drawn before either branch so that both write them out.
        using (PdfFileWriter writer = new PdfFileWriter(stream))
        {
            this.DrawPageTemplates();

            // Appending is possible only when the encryption state matches, the encryptor is
            // unchanged, incremental update is enabled and the header version still equals
            // FileStructure.Version; ReadFileVersion(false) rereads the header without switching
            // incremental update off.
            if (Security.Enabled == m_isEncrypted
                && !(m_isEncrypted && Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && this.ReadFileVersion(false) == FileStructure.Version)
            {
                // The original bytes come first, so the new objects written by WriteDocument are
                // appended after them.
                this.CopyOriginalData(writer);
                m_savedIncrementally = true;
                this.WriteDocument(writer);
            }
            else
            {
                // A fresh ObjectResolver over the same source and encryption dictionary collects
                // the whole document for a full rewrite.
                ObjectResolver oldCross = this.CrossTable;
                this.SetCrossTable(new ObjectResolver(oldCross.SourceStream, oldCross.EncryptionDictionary));
                this.CrossTable.AddModifiedDocument(this);
                try
                {
                    this.WriteDocument(writer);
                }
                finally
                {
                    // The original cross table is put back even when writing fails, so the loaded
                    // document stays usable.
                    this.SetCrossTable(oldCross);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> list)
    {
        // A form is created only when there are fields to add, so an empty list leaves a document
        // without a form unchanged.
        if (list.Count > 0)
        {
            if (this.Form == null)
                EnsureForm();
        }

        for (int index = 0, n = list.Count; index < n; index++)
        {
            PdfField field = list[index];
            // Each field is attached through the form to the given target page.
            this.Form.Fields.AddFieldWidget(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> list)
    {
        // Validation and cloning are left to the page collection; its result is returned as is.
        PdfPageBase loadedPage = Pages.ValidatePage(doc, page, list);

        return loadedPage;
    }

    internal override PdfForm GetForm()
    {
        // Guarantees a widget form for callers: EnsureForm runs when Form is missing or is not a
        // PdfFormWidget.
        var widgetForm = Form as PdfFormWidget;
        if (widgetForm == null)
        {
            EnsureForm();
        }
        return Form;
    }

    #endregion

    #region IDisposable Members
    /// <summary>
    /// Releases all resources used by this document object.
    /// </summary>
    public override void Dispose()
    {
        this.Disposing(true);
        // The finalizer is suppressed because Disposing(true) has already released everything it
        // would release.
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }
    #endregion

    /// <summary>
    /// Releases the pages, the owned stream and the cached objects.
    /// </summary>
    /// <param name="disposing">true if disposing, otherwise false.</param>
    private void Disposing(bool disposing)
    {
        // The flag is set before any cleanup, so a second Dispose, or Close followed by Dispose,
        // does nothing.
        if (m_disposed)
            return;

        m_disposed = true;

        // Page renderers are disposed only on an explicit Dispose; the finalizer path skips these
        // managed objects.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; ++i)
            {
                PdfPageBase page = this.Pages[i];
                PageRenderer canvas = page.RenderPage;
                if (canvas != null)
                    canvas.Dispose();
            }
        }

        if (m_ownStream && m_readerStream != null)
        {
            m_readerStream.Close();
            m_readerStream.Dispose();
        }

        // References are cleared whether or not the stream was owned; the document cannot be read
        // after this.
        m_readerStream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    #region Override

    /// <summary>
    /// Close the document.
    /// </summary>
    /// <param name="saveBeforeClosing">if set to <c>true</c> the document is saved before closing.</param>
    public override void Close(bool saveBeforeClosing)
    {
        // Sections are dropped before the base close runs, and Dispose then releases the stream.
        m_sections = null;
        base.Close(saveBeforeClosing);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow: the clone shares the reader stream, cross table and cached
        // objects, so disposing either one affects both.
        return MemberwiseClone();
    }

    /// <summary>
    /// Makes sure the catalog has a page-label dictionary and gives it a fresh array. For each kid
    /// of the root page-tree node it adds the start index and then that kid's label; the index is
    /// the running count of the kids' own children, so kids with 3 and 2 children give [0, label0,
    /// 3, label1].
    /// </summary>
    internal void BuildPageTree()
    {
        PdfDictionary pageLabels = Catalog.GetPdfObject(Pdf3DAnnotation.b("", 12)) as PdfDictionary;

        if (null == pageLabels)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetItem(Pdf3DAnnotation.b("", 12), pageLabels);
        }

        PdfArray array = new PdfArray();
        pageLabels.SetItem(Pdf3DAnnotation.b("", 12), array);

        IPdfObject pagesObject = Catalog.GetPdfObject(Pdf3DAnnotation.b("", 12));
        PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        PdfArray kids = pages.GetPdfObject(Pdf3DAnnotation.b("", 12)) as PdfArray;

        int sumPageCount = 0;
        for (int pageIndex = 0; pageIndex < kids.Count; pageIndex++)
        {
            // Labels are matched to root kids by position; a null entry gets a default
            // PdfPageNumber.
            PdfPageNumber pageNumberPara = m_pageNumbers[pageIndex];
            if (pageNumberPara == null)
                pageNumberPara = new PdfPageNumber();

            array.Add(new PdfNumber(sumPageCount));
            PdfReference kidReference = kids.GetPdfObject(pageIndex) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetPdfObject(Pdf3DAnnotation.b("", 12)) as PdfArray;
            // Counts only the direct children array of each root kid, not the leaf pages deeper in
            // the tree.
            sumPageCount += kidPages.Count;
            array.Add(((IPdfWrapper)pageNumberPara).Element);
        }
    }

    /// <summary>
    /// Loading order matters: the cross table must be set before Decrypt, which reads the trailer
    /// and encryption dictionary from it; decryption must come before the catalog objects are read;
    /// and ReadFileVersion consults the catalog, so it runs after CreateCatalog.
    /// </summary>
    private void OpenInternalStream(Stream stream)
    {
        // The parser seeks freely, so non-seekable streams are rejected; the constructors pass the
        // MemoryStream from ProcessDrmFile.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(Pdf3DAnnotation.b("", 3), Pdf3DAnnotation.b("", 3));

        m_readerStream = stream;
        DocumentTrailer trailer = new DocumentTrailer();
        SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver crossTable = new ObjectResolver(stream, this);

        // The XrefTableReader loads the entries only when constructing the ObjectResolver did not
        // already read them.
        if (!crossTable.CrossReferences.IsRead)
        {
            XrefTableReader reader = new XrefTableReader(stream, crossTable.CrossReferences);
            Dictionary<long, CrossReferenceTable.Entry> entries = reader.Read();
            crossTable.CrossReferences.Load(entries, crossTable);
        }

        SetCrossTable(crossTable);
        m_isEncrypted = Decrypt();
        SetCatalog(CreateCatalog());
        ReadDocumentInformation();
        LoadFileVersion();
        ReadMarkInfo();

        // OnCatalogFlagSet is called only when this catalog entry is a boolean set to true.
        if (Catalog.ContainsKey(Pdf3DAnnotation.b("", 3)))
        {
            IPdfObject flag = Catalog.GetPdfObject(Pdf3DAnnotation.b("", 3));
            if (flag is BooleanValue && (flag as BooleanValue).Value)
                OnCatalogFlagSet();
        }
    }

    private void OnCatalogFlagSet()
    {
    }

    /// <summary>
    /// Copies the tagged flag into FileStructure when the root's mark-info dictionary holds the
    /// boolean entry; otherwise the current TaggedPdf setting is left alone.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.RootDictionary.GetPdfObject(Pdf3DAnnotation.b("", 2)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(Pdf3DAnnotation.b("", 2)))
        {
            BooleanValue marked = markInfo.GetPdfObject(Pdf3DAnnotation.b("", 2)) as BooleanValue;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    /// <summary>
    /// LoadFile is on only while the version is read, so the loading-only effects in
    /// ReadFileVersion happen once at open time.
    /// </summary>
    private void LoadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadFileVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to 1.5, which is returned when the first line lacks the expected prefix, when no
    /// second line exists or when the line is not in the lookup; the value is taken from the line
    /// after the first.
    /// </summary>
    private PdfVersion ReadFileVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        LineReader reader = new LineReader(m_readerStream);
        reader.Seek(0L);
        string line = reader.ReadNext();
        string contentLine = string.Empty;

        // A version entry in the catalog, resolved if it is indirect, is turned into a
        // header-style line for comparison.
        if (Catalog != null && Catalog.ContainsKey(Pdf3DAnnotation.b("", 1)))
        {
            IPdfObject param = Catalog.GetPdfObject(Pdf3DAnnotation.b("", 1));
            if (param is PdfReference)
                param = (param as PdfReference).Object;

            contentLine = Pdf3DAnnotation.b("", 1) + (param as PdfNameValue).Value;
        }

        if (!line.StartsWith(Pdf3DAnnotation.b("", 1)))
            return version;

        line = reader.ReadNext();
        if (line == null)
            return version;

        // The catalog's line replaces the header's line when the header's one sorts before it
        // under string.Compare.
        if (contentLine != string.Empty && string.Compare(line, contentLine) < 0)
            line = contentLine;

        if (s_versionLookup == null)
        {
            var modelName = new Dictionary<string, int>(8);
            modelName.Add(Pdf3DAnnotation.b("", 1), 0);
            modelName.Add(Pdf3DAnnotation.b("", 1), 1);
            modelName.Add(Pdf3DAnnotation.b("", 1), 2);
            modelName.Add(Pdf3DAnnotation.b("", 1), 3);
            modelName.Add(Pdf3DAnnotation.b("", 1), 4);
            modelName.Add(Pdf3DAnnotation.b("", 1), 5);
            modelName.Add(Pdf3DAnnotation.b("", 1), 6);
            modelName.Add(Pdf3DAnnotation.b("", 1), 7);

            s_versionLookup = modelName;
        }

        int versionIndex;
        if (!s_versionLookup.TryGetValue(line, out versionIndex))
            return version;

        switch (versionIndex)
        {
            case 0:
                version = PdfVersion.Version1_0;
                break;
            case 1:
                version = PdfVersion.Version1_1;
                break;
            case 2:
                version = PdfVersion.Version1_2;
                // Only while loading does this version switch off incremental updates for later
                // saves.
                if (loading)
                    FileStructure.IncrementalUpdate = false;
                break;
            case 3:
                version = PdfVersion.Version1_3;
                break;
            case 4:
                version = PdfVersion.Version1_4;
                break;
            case 5:
                version = PdfVersion.Version1_5;
                break;
            case 6:
                version = PdfVersion.Version1_6;
                break;
            case 7:
                version = PdfVersion.Version1_7;
                break;
        }
        return version;
    }

    /// <summary>
    /// Registers the root dictionary under its catalog wrapper in PdfObjects before checking it for
    /// entries that force a rewrite.
    /// </summary>
    private DocumentCatalog CreateCatalog()
    {
        DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.RootDictionary);
        PdfObjects.Add(CrossTable.RootDictionary, catalog);
        CheckDirtyEntries(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets IsDirty when a given catalog entry, direct or indirect, holds certain keys; the second
    /// check is skipped once the first has set IsDirty.
    /// </summary>
    private void CheckDirtyEntries(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(Pdf3DAnnotation.b("", 5)))
        {
            // An indirect entry is followed to its dictionary; a reference to something other than
            // a dictionary is ignored.
            if (catalog.GetPdfObject(Pdf3DAnnotation.b("", 5)) is PdfReference)
            {
                PdfDictionary entry = (catalog.GetPdfObject(Pdf3DAnnotation.b("", 5)) as PdfReference).Object as PdfDictionary;
                if (entry != null && entry.ContainsKey(Pdf3DAnnotation.b("", 5)))
                    IsDirty = true;
            }
            else if (catalog.GetPdfObject(Pdf3DAnnotation.b("", 5)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.GetPdfObject(Pdf3DAnnotation.b("", 5)) as PdfDictionary;
                if (entry.ContainsKey(Pdf3DAnnotation.b("", 5)) || entry.ContainsKey(Pdf3DAnnotation.b("", 5)))
                    IsDirty = true;
            }
        }

        if (IsDirty || !catalog.ContainsKey(Pdf3DAnnotation.b("", 5)))
            return;

        if (catalog.GetPdfObject(Pdf3DAnnotation.b("", 5)) is PdfReference)
        {
            PdfDictionary entry = (catalog.GetPdfObject(Pdf3DAnnotation.b("", 5)) as PdfReference).Object as PdfDictionary;
            if (entry != null && (entry.ContainsKey(Pdf3DAnnotation.b("", 5)) || entry.ContainsKey(Pdf3DAnnotation.b("", 5))))
                IsDirty = true;
        }
        else if (catalog.GetPdfObject(Pdf3DAnnotation.b("", 5)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.GetPdfObject(Pdf3DAnnotation.b("", 5)) as PdfDictionary;
            if (entry.ContainsKey(Pdf3DAnnotation.b("", 5)) || entry.ContainsKey(Pdf3DAnnotation.b("", 5)))
                IsDirty = true;
        }
    }

    /// <summary>
    /// Reads the document information and brings it in line with the XMP metadata.
    /// </summary>
    private void ReadDocumentInformation()
    {
        // Resolves the trailer's information entry; a direct dictionary is wrapped in a reference,
        // resolved and registered in the object collection so it is handled like an indirect
        // object.
        PdfDictionary outInfo = null;
        IPdfObject infoObject = CrossTable.Trailer.GetPdfObject(Pdf3DAnnotation.b("", 12));

        if (infoObject != null)
        {
            if (infoObject is PdfReference)
            {
                outInfo = ObjectResolver.Resolve(infoObject) as PdfDictionary;
            }
            else
            {
                PdfReference holder = new PdfReference(infoObject);
                outInfo = ObjectResolver.Resolve(holder) as PdfDictionary;
                CrossTable.ObjectCollection.Register(outInfo);
            }
        }

        // For encrypted documents with XMP metadata, each information entry already present is
        // overwritten with the XMP value when that value is non-empty and differs; absent entries
        // are not added.
        if (outInfo != null && m_isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metaData = Catalog.Metadata;

            if (outInfo.ContainsKey(Pdf3DAnnotation.b("", 12))
                && metaData.PDFSchema != null
                && metaData.PDFSchema.GetProducer() != string.Empty
                && metaData.PDFSchema.GetProducer() != (outInfo.GetPdfObject(Pdf3DAnnotation.b("", 12)) as PdfTextString).Value)
                outInfo.SetItem(Pdf3DAnnotation.b("", 12), new PdfTextString(metaData.PDFSchema.GetProducer()));

            if (outInfo.ContainsKey(Pdf3DAnnotation.b("", 12))
                && metaData.DublinCoreSchema.GetCreators().GetItems() != null
                && metaData.DublinCoreSchema.GetCreators().GetItems()[0] != string.Empty
                && metaData.DublinCoreSchema.GetCreators().GetItems()[0] != (outInfo.GetPdfObject(Pdf3DAnnotation.b("", 12)) as PdfTextString).Value)
                outInfo.SetItem(Pdf3DAnnotation.b("", 12), new PdfTextString(metaData.DublinCoreSchema.GetCreators().GetItems()[0]));

            if (outInfo.ContainsKey(Pdf3DAnnotation.b("", 12))
                && metaData.DublinCoreSchema != null
                && metaData.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metaData.DublinCoreSchema.GetTitle().GetDefaultText() != (outInfo.GetPdfObject(Pdf3DAnnotation.b("", 12)) as PdfTextString).Value)
                outInfo.SetItem(Pdf3DAnnotation.b("", 12), new PdfTextString(metaData.DublinCoreSchema.GetTitle().GetDefaultText()));

            if (outInfo.ContainsKey(Pdf3DAnnotation.b("", 12))
                && metaData.BasicSchema != null
                && metaData.BasicSchema.GetCreatorTool() != string.Empty
                && metaData.BasicSchema.GetCreatorTool() != (outInfo.GetPdfObject(Pdf3DAnnotation.b("", 12)) as PdfTextString).Value)
                outInfo.SetItem(Pdf3DAnnotation.b("", 12), new PdfTextString(metaData.BasicSchema.GetCreatorTool()));

            // Dates are compared through ToString() but stored with a format string, so the
            // compared and the written texts can differ.
            if (outInfo.ContainsKey(Pdf3DAnnotation.b("", 12))
                && metaData.BasicSchema != null
                && metaData.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metaData.BasicSchema.GetCreateDate().ToString() != (outInfo.GetPdfObject(Pdf3DAnnotation.b("", 12)) as PdfTextString).Value)
                outInfo.SetItem(Pdf3DAnnotation.b("", 12), new PdfTextString(metaData.BasicSchema.GetCreateDate().ToString(Pdf3DAnnotation.b("", 12))));

            if (outInfo.ContainsKey(Pdf3DAnnotation.b("", 12))
                && metaData.BasicSchema != null
                && metaData.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metaData.BasicSchema.GetModifyDate().ToString() != (outInfo.GetPdfObject(Pdf3DAnnotation.b("", 12)) as PdfTextString).Value)
                outInfo.SetItem(Pdf3DAnnotation.b("", 12), new PdfTextString(metaData.BasicSchema.GetModifyDate().ToString(Pdf3DAnnotation.b("", 12))));
        }

        // The wrapper's element is registered against the raw dictionary in PdfObjects.
        if (outInfo != null)
        {
            m_documentInfo = new PdfDocumentInformation(outInfo, Catalog);
            PdfObjects.Add(outInfo, ((IPdfWrapper)m_documentInfo).Element);
        }
    }

    /// <summary>
    /// Sets up the decryption of an encrypted document.
    /// </summary>
    /// <returns>true if the document is encrypted, otherwise false.</returns>
    private bool Decrypt()
    {
        // Returns false with no side effects when there is no encryption dictionary; otherwise it
        // either installs the encryptor or throws.
        bool result = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDict = CrossTable.EncryptionDictionary;

        if (encryptDict == null)
            return result;

        // A null password is tried as the empty string.
        if (m_openPassword == null)
            m_openPassword = string.Empty;

        IPdfObject idObject = trailer.GetPdfObject(Pdf3DAnnotation.b("", 6));
        // Password checking needs the trailer ID; its first string is passed to CheckPassword.
        if (idObject == null)
            throw new PdfDocumentException(Pdf3DAnnotation.b("", 6));

        PdfArray id = idObject as PdfArray;
        PdfTextString first = id.GetPdfObject(0) as PdfTextString;
        result = true;
        StandardEncryptor encryptor = new StandardEncryptor();

        // The optional boolean is applied before ReadFrom reads the rest of the dictionary.
        if (encryptDict.ContainsKey(Pdf3DAnnotation.b("", 6)))
            encryptor.SetEncryptMetadata((encryptDict.GetPdfObject(Pdf3DAnnotation.b("", 6)) as BooleanValue).Value);

        encryptor.ReadFrom(encryptDict);
        if (!encryptor.CheckPassword(m_openPassword, first))
            throw new PdfDocumentException(Pdf3DAnnotation.b("", 6));

        // The encryption dictionary itself is marked as not encrypted, and the encryptor is handed
        // to both the security object and the cross table so that later object reads are
        // decrypted.
        encryptDict.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return result;
    }

    /// <summary>
    /// Resolves the form dictionary from the catalog; when the catalog has the entry but the fields
    /// array is empty or absent, the entry is resolved again and that result is returned.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        DocumentCatalog catalog = Catalog;
        PdfDictionary formDictionary = ObjectResolver.Resolve(catalog.GetPdfObject(Pdf3DAnnotation.b("", 15))) as PdfDictionary;
        PdfArray fields = new PdfArray();

        if (formDictionary != null && formDictionary.ContainsKey(Pdf3DAnnotation.b("", 15)))
            fields = formDictionary.GetPdfObject(Pdf3DAnnotation.b("", 15)) as PdfArray;

        if (catalog.ContainsKey(Pdf3DAnnotation.b("", 15)) && fields.Count == 0)
            formDictionary = ObjectResolver.Resolve(catalog.GetPdfObject(Pdf3DAnnotation.b("", 15))) as PdfDictionary;

        return formDictionary;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        DocumentCatalog catalog = Catalog;
        // Returns null when the catalog has no such dictionary; the Attachments property then
        // creates a new collection.
        PdfDictionary attachments = ObjectResolver.Resolve(catalog.GetPdfObject(Pdf3DAnnotation.b("", 19))) as PdfDictionary;
        return attachments;
    }

    private void WriteDocument(PdfFileWriter writer)
    {
        // The writer is bound to this document before the page labels and the cross table are
        // written.
        writer.SetDocument(this);
        if (m_generatePageLabel)
            BuildPageTree();

        CrossTable.Save(writer);
        // Records where the save ended so that later saves can refer to it.
        SavedFileInfo savedInfo = new SavedFileInfo(writer);
        SetSavedFileInfo(savedInfo);
    }

    private void CopyOriginalData(PdfFileWriter writer)
    {
        // The whole original copy is buffered; the cast to int limits it to streams shorter than 2
        // GB.
        long length = m_readerStream.Length;
        byte[] data = new byte[length];
        m_readerStream.Position = 0L;
        m_readerStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the entire source from position 0 and trims trailing zero bytes: a 1000-byte source
    /// whose last 24 bytes are zero gives a 976-byte MemoryStream. The source must report its
    /// Length, and the returned stream's position is left at its end, which later readers set
    /// themselves.
    /// </summary>
    private System.IO.Stream ProcessDrmFile(System.IO.Stream scrSource)
    {
        int i = 0;
        byte b;
        byte[] sorData = new byte[scrSource.Length];
        scrSource.Position = 0;
        scrSource.Read(sorData, 0, sorData.Length);
        i = (sorData.Length - 1);
        do
        {
            b = sorData[i];
            if (b != 0)
                break;
            i--;
        } while (true);
        byte[] data = new byte[i + 1];
        Array.Copy(sorData, data, i + 1);
        sorData = null;
        MemoryStream ms = new MemoryStream();
        ms.Write(data, 0, data.Length);
        data = null;
        return ms;
    }
    #endregion
}
