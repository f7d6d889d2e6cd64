/*
 * Loads an existing PDF from a file path, a byte array or a stream. It parses the cross-reference
 * data, then builds form fields, bookmarks, attachments, document information and the conformance
 * level on first use. Every constructor first copies the input into a new MemoryStream with
 * trailing zero bytes removed. Load then sets up, in order, the trailer, the sections, the object
 * resolver, security, the catalog, the document information, the version and the tagged flag. That
 * in-memory copy stays in m_stream: signature checks read byte ranges from it and incremental
 * saves copy it first. Save either appends an update after the original bytes or writes the whole
 * document through a temporarily replaced resolver.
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
/// Represents PDF document.
/// </summary>
internal class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	#region fields

    /// <summary>
    /// Password given to the constructor and read by InitializeSecurity during Load; a null value
    /// becomes an empty string there when the file has an encryption dictionary.
    /// </summary>
    private string m_password;
    /// <summary>
    /// The trimmed in-memory copy of the input that Load parses; signature byte ranges, version
    /// detection and CopyOriginal all read from it.
    /// </summary>
    private Stream m_stream;
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    private bool m_formFieldsLoaded;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, Dispose(bool) closes and disposes m_stream; the path, byte-array and
    /// single-stream public constructors set it.
    /// </summary>
    private bool m_closeStream;
    private bool m_disposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Target of SaveToFile when a full, non-incremental save is needed; every constructor creates
    /// it before any validation.
    /// </summary>
    private MemoryStream m_outputStream;
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
	internal string m_label;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumbers;
    private bool m_hasPageNumbers;
    /// <summary>
    /// Set during load by DetectModifications when the catalog shows certain entries; nothing in
    /// this class clears it.
    /// </summary>
    private bool m_isModified;
    private string m_filePath;
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// Set by Save when the original bytes were copied and the new objects were appended after
    /// them.
    /// </summary>
    private bool m_incrementalSave;
    private bool m_isReadOnly;
    /// <summary>
    /// Built on the first GetFormHelper call and reused afterwards.
    /// </summary>
    private FormCache m_formHelper;

    #endregion

	#region internal
	/// <summary>
	/// Flag filled in by DetectModifications while the catalog is created; callers can also
	/// overwrite it.
	/// </summary>
	internal bool IsModified
	{
		get { return this.m_isModified; }
		set { this.m_isModified = value; }
	}
    #endregion

    #region must override
    public override PdfPageNumber PageNumber
    {
        get { return this.m_pageNumber; }
    }

    /// <summary>
    /// The page-number collection is created on first use. Setting m_hasPageNumbers makes
    /// WriteDocument call BuildPageNumbers on the next save. That method pairs entries with
    /// page-tree kids by position.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber value)
    {
        if (this.m_pageNumbers == null)
        {
            this.m_pageNumbers = new PdfPageNumberCollection();
        }
        this.m_hasPageNumbers = true;
        this.m_pageNumbers.Add(value);
    }
    #endregion

    #region internal
    internal string Label
    {
        get { return this.m_label; }
        set { this.m_label = value; }
    }
    #endregion

    #region must override
    /// <summary>
    /// The collection is built once and cached. If the catalog has no attachments dictionary,
    /// EnsureAttachments creates an empty collection and registers it in a new names dictionary.
    /// Otherwise the existing dictionary is wrapped and added to the catalog.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (this.m_attachments == null)
            {
                ObjectDictionary dictionary = this.GetAttachmentsDictionary();
                if (dictionary == null)
                {
                    this.EnsureAttachments();
                }
                else
                {
                    this.m_attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.AddAttachment(this.m_attachments);
                }
            }
            return this.m_attachments;
        }
    }

    /// <summary>
    /// Only RGB, GrayScale and CMYK are kept. Any other stored or assigned value is read back as
    /// RGB, so the getter and setter agree even if the field was never set.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if ((PdfColorSpace.RGB != this.m_colorSpace) && (this.m_colorSpace != PdfColorSpace.GrayScale) && (this.m_colorSpace != PdfColorSpace.CMYK))
            {
                return PdfColorSpace.RGB;
            }
            return this.m_colorSpace;
        }
        set
        {
            if ((PdfColorSpace.RGB != value) && (value != PdfColorSpace.GrayScale) && (value != PdfColorSpace.CMYK))
            {
                this.m_colorSpace = PdfColorSpace.RGB;
            }
            else
            {
                this.m_colorSpace = value;
            }
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return this.m_isReadOnly;
        }

        set
        {
            this.m_isReadOnly = value;
        }
    }

	/// <summary>
	/// The form is resolved once. The paths are: wrap the existing form dictionary; create an empty
	/// form when the document is read-only and has no dictionary; or scan page annotations for
	/// fields. The getter can still return null when none of these produces a form.
	/// </summary>
	public override PdfForm Form
	{
		get
        {
            if (this.m_form == null)
            {
                ObjectDictionary dictionary = this.GetAcroFormDictionary();
                if (dictionary != null)
                {
                    this.m_form = new PdfFormWidget(dictionary, CrossTable);
                    Catalog.AddAcroFormReference(this.m_form);
                    // When field loading is enabled, each page that is a PdfPageWidget gets its
                    // fields initialized. The owning document is fetched again from the form's
                    // cross table on every pass.
                    if (!PdfPageBase.IsFieldLoadingDisabled)
                    {
                        for (int i = 0; i < (this.m_form.CrossTable.GetDocument() as LoadedPdfDocument).Pages.Count; i++)
                        {
                            LoadedPdfDocument document = this.m_form.CrossTable.GetDocument() as LoadedPdfDocument;
                            if (document.Pages[i] is PdfPageWidget)
                            {
                                (document.Pages[i] as PdfPageWidget).InitializeFields();
                            }
                        }
                    }
                }
                else if (this.IsReadOnly)
                {
                    // With no form dictionary in a read-only document, an empty form is stored in
                    // the catalog as a reference and registered, so later gets return the same
                    // object.
                    this.m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetItem(PdfNamedAction.DecryptString("", 10), new ReferenceHolder((IPdfWrapper)this.m_form));
                    Catalog.AddAcroFormReference(this.m_form);
                }
                // m_formFieldsLoaded makes the page scan run at most once. After a scan that finds
                // no fields, later gets skip it and return null.
                if (this.m_form == null && !this.m_formFieldsLoaded)
                {
                    this.m_formFieldsLoaded = true;
                    this.CacheFormFields();
                }
            }
            return this.m_form;
        }
	}

    /// <summary>
    /// A temporary form widget is used only to turn each terminal annotation dictionary into a
    /// field. The real form is created and registered with the catalog on the first match. Each
    /// match is then added to both TerminalFields and FieldsWidget. If field loading is disabled,
    /// the method returns before scanning and m_form stays null.
    /// </summary>
    private void CacheFormFields()
    {
        PdfFormWidget fieldWidget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.IsFieldLoadingDisabled)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i] is PdfPageWidget)
            {
                PdfPageWidget page = Pages[i] as PdfPageWidget;
                foreach (ObjectDictionary reference in page.TerminalAnnotation)
                {
                    field = fieldWidget.FieldsWidget.GetField(reference);
                    if (field != null)
                    {
                        if (this.m_form == null)
                        {
                            this.m_form = new PdfFormWidget(CrossTable);
                            Catalog.AddAcroFormReference(this.m_form);
                        }
                        this.m_form.TerminalFields.Add(reference);
                        this.m_form.FieldsWidget.AddField(field);
                    }
                }
            }
        }
    }

	/// <summary>
	/// If the catalog has an outline entry, it is resolved and its bookmarks are loaded. Otherwise
	/// CreateBookmarks stores a new empty collection in the catalog. Either way the result is
	/// cached.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
            if (this.m_bookmarks == null)
            {
                if (Catalog.ContainsKey(PdfNamedAction.DecryptString("", 8)))
                {
                    ObjectDictionary value = ObjectResolver.Resolve(Catalog.GetValue(PdfNamedAction.DecryptString("", 8))) as ObjectDictionary;
                    this.m_bookmarks = new PdfBookmarkCollection(value, CrossTable);
                    this.m_bookmarks.LoadBookmarks();
                }
                else
                {
                    this.m_bookmarks = CreateBookmarks();
                }
            }
            return this.m_bookmarks;
		}
	}

    /// <summary>
    /// Creates one FormCache for this document on first request and returns the same instance
    /// afterwards.
    /// </summary>
    internal FormCache GetFormHelper()
    {
        if (this.m_formHelper == null)
        {
            this.m_formHelper = new FormCache(this);
        }
        return this.m_formHelper;
    }

    /// <summary>
    /// verify if document is Pdf/A1 standard
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        // Any level other than None is cached and returned directly. A None result is recomputed
        // on every get, because None is never cached.
        get
        {
            if (this.m_conformanceLevel != PdfConformanceLevel.None)
            {
                return this.m_conformanceLevel;
            }
            // Each dictionary in the catalog's output-intent array is checked. A subtype match
            // gives Pdf_A1B. A second subtype test, combined with a matching document-information
            // entry, gives Pdf_X1A2001.
            ObjectArray outputIntents = Catalog.GetValue(PdfNamedAction.DecryptString("", 18)) as ObjectArray;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.GetCount(); index++)
                {
                    ObjectDictionary intent = outputIntents.GetElement(index) as ObjectDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    NameObject subtype = intent.GetValue(PdfNamedAction.DecryptString("", 18)) as NameObject;
                    if (subtype.GetValue() == PdfNamedAction.DecryptString("", 18))
                    {
                        this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == PdfNamedAction.DecryptString("", 18) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
                    {
                        TextObject value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.DecryptString("", 18)) as TextObject;
                        if (value.GetValue() == PdfNamedAction.DecryptString("", 18))
                        {
                            this.m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
                // Any result except Pdf_A1B is returned here, including None. A Pdf_A1B result
                // goes on to the XMP check below.
                if (this.m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                {
                    return this.m_conformanceLevel;
                }
            }
            // Walks two levels of children under the XMP root. First it looks for part and
            // conformance attributes. It only looks at child elements when the node's inner XML
            // contains a marker string. Those elements can give Pdf_A1B or Pdf_A1A.
            string namespaceURI = PdfNamedAction.DecryptString("", 18);
            string id = PdfNamedAction.DecryptString("", 18);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool VerifySchemas = false;
            foreach (XmlNode VerifySchemasNode in xmpMeta.ChildNodes)
            {
                foreach (XmlNode RdfDescriptionNode in VerifySchemasNode.ChildNodes)
                {
                    XmlAttribute partAttribute = RdfDescriptionNode.Attributes[namespaceURI];
                    XmlAttribute conformanceAttribute = RdfDescriptionNode.Attributes[id];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.DecryptString("", 18)
                        && conformanceAttribute.Value == PdfNamedAction.DecryptString("", 18))
                    {
                        this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        VerifySchemas = true;
                        break;
                    }
                    if (!RdfDescriptionNode.InnerXml.Contains(PdfNamedAction.DecryptString("", 18)))
                    {
                        continue;
                    }
                    if (RdfDescriptionNode[namespaceURI] != null && RdfDescriptionNode[namespaceURI].InnerText == PdfNamedAction.DecryptString("", 18)
                        && RdfDescriptionNode[id] != null && RdfDescriptionNode[id].InnerText == PdfNamedAction.DecryptString("", 18))
                    {
                        this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        VerifySchemas = true;
                        break;
                    }
                    if (RdfDescriptionNode[namespaceURI] != null && RdfDescriptionNode[namespaceURI].InnerText == PdfNamedAction.DecryptString("", 18)
                        && RdfDescriptionNode[id] != null && RdfDescriptionNode[id].InnerText == PdfNamedAction.DecryptString("", 18))
                    {
                        this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        VerifySchemas = true;
                        break;
                    }
                }
                if (VerifySchemas)
                {
                    break;
                }
            }
            // If no XMP node matched, the level is set to None. This applies even when the output
            // intents gave Pdf_A1B.
            if (!VerifySchemas)
            {
                this.m_conformanceLevel = PdfConformanceLevel.None;
            }
            return this.m_conformanceLevel;
        }
        // Assigning any level other than None makes the getter return it without looking at the
        // document.
        set { this.m_conformanceLevel = value; }
    }

    #endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfDocument"/> class from the specified file path.
	/// </summary>
    public LoadedPdfDocument(string A_0)
        : this(OpenFile(A_0), true)
	{
        // OpenFile opens the file, and the chained constructor copies and disposes that file
        // stream. The path is kept for SaveToFile, and m_closeStream makes Dispose close the
        // in-memory copy.
        this.m_closeStream = true;
        this.m_filePath = A_0;
    }
    /// <summary>
    /// The second argument is passed down as the password and is also stored as Label.
    /// </summary>
    public LoadedPdfDocument(string A_0, string A_1)
        : this(OpenFile(A_0), A_1)
    {
        this.m_closeStream = true;
        this.Label = A_1;
        this.m_filePath = A_0;
    }

    /// <summary>
    /// CreateStream wraps the array. The chained constructor makes a trimmed copy and then disposes
    /// the wrapper, because its flag is true.
    /// </summary>
    public LoadedPdfDocument(byte[] A_0)
        : this(CreateStream(A_0), true)
    {
        this.m_closeStream = true;
    }
    public LoadedPdfDocument(byte[] A_0, string A_1)
        : this(CreateStream(A_0), A_1)
    {
        this.Label = A_1;
        this.m_closeStream = true;
    }

    /// <summary>
    /// The trimmed copy is taken before the caller's stream is optionally disposed, so Load only
    /// ever works on the private copy.
    /// </summary>
    internal LoadedPdfDocument(Stream A_0, bool A_1)
    {
        this.m_outputStream = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        }
        else
        {
            Stream stream = this.TrimTrailingZeros(A_0);
            if (A_1)
            {
                A_0.Dispose();
            }
            this.Load(stream);
        }
    }
    internal LoadedPdfDocument(Stream A_0, string A_1, bool A_2)
    {
        this.m_outputStream = new MemoryStream();
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
        }
        else
        {
            Stream stream = this.TrimTrailingZeros(A_0);
            if (A_2)
            {
                A_0.Dispose();
            }
            // The password must be stored before Load, because InitializeSecurity reads m_password
            // while loading.
            this.m_password = A_1;
            this.Load(stream);
        }
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfDocument"/> class from the specified <see cref="System.IO.Stream"/>.
	/// </summary>
	public LoadedPdfDocument(Stream A_0)
	{
		// The caller's stream is neither disposed nor kept. m_closeStream is set only after Load
		// returns, so if Load throws the flag stays false.
		m_outputStream = new System.IO.MemoryStream();

		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
		}
		Stream stream = TrimTrailingZeros(A_0);
        
		Load(stream);
        m_closeStream = true;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="PdfDocument"/> class from the specified <see cref="System.IO.Stream"/>.
	/// </summary>
	/// <param name="A_0"></param>
	/// <param name="A_1"></param>
	public LoadedPdfDocument(Stream A_0, string A_1)
	{
        // Unlike the internal overload, this one also rejects a null password. It leaves
        // m_closeStream false.
        this.m_outputStream = new MemoryStream();

		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
		}
        this.m_password = A_1;

		Stream stream = TrimTrailingZeros(A_0);
       
        this.Load(stream);
	}

	/// <summary>
	/// Releases the unmanaged resources used by the PdfDocument.
	/// </summary>
    ~LoadedPdfDocument()
    {
        // Dispose(false) skips disposing page renderers. It still closes m_stream when
        // m_closeStream is set and clears the cached references.
        this.Dispose(false);
    }

    /// <summary>
    /// Throws ArgumentNullException for null and ArgumentException for a path that does not exist.
    /// Otherwise it returns a read-only stream over the file.
    /// </summary>
    static private Stream OpenFile(string A_0)
    {
        Stream stream;
        if (A_0 == null)
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("", 15));
        if (!System.IO.File.Exists(A_0))
        {
            throw new System.ArgumentException(PdfNamedAction.DecryptString("", 15), PdfNamedAction.DecryptString("", 15));
        }
        FileInfo A_1 = new FileInfo(A_0);

        //判断以**.pdf为后缀的文件是否是只读,如果只读我们改变打开方式
        bool A_2 = (A_1.Attributes & FileAttributes.ReadOnly) != 0;
        if (A_2 == true)
        {
            stream = A_1.OpenRead();
            return stream;
        }
        // Opening with FileShare.Read lets other readers share the file. If that open throws an
        // IOException, the method falls back to a plain OpenRead.
        try
        {
            stream = A_1.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
        }
        catch (System.IO.IOException)
        {
            stream = A_1.OpenRead();
        }
        return stream;
    }

    /// <summary>
    /// Wraps the array in a MemoryStream. A null array throws ArgumentNullException before any
    /// stream is created.
    /// </summary>
    static private Stream CreateStream(byte[] A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("", 8));
        MemoryStream stream = new MemoryStream(A_0);
        return stream;
    }

	/// <summary>
	/// Saves the document into the specified file path.
	/// </summary>
    public void SaveToFile()
    {
        // The stream must be writable; the MemoryStream made by TrimTrailingZeros is. The writer
        // created here over m_stream is disposed in the finally block whichever branch runs.
        m_stream.Position = 0L;
        if (!m_stream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.DecryptString("", 4));
        }
        DocumentWriter writer = new DocumentWriter(m_stream);
        try
        {
            // The incremental path needs three things: the current security setting matches how
            // the file was loaded, the encryptor is unchanged if the file was encrypted, and
            // incremental update is allowed. Save checks these again and also compares the
            // version.
            bool incremental = Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && m_stream.CanWrite;
            if (incremental)
            {
                writer.SetPosition(0L);
                Save(m_stream);
            }
            else
            {
                // The full save goes to m_outputStream. When a file path is known, the whole
                // current content of m_stream is then written into that file from offset zero.
                Save((System.IO.Stream)m_outputStream);
                if (!string.IsNullOrEmpty(m_filePath))
                {
                    FileStream stream = new FileStream(m_filePath, FileMode.Open, FileAccess.Write);
                    try
                    {
                        int count = (int)m_stream.Length;
                        m_stream.Position = 0L;
                        byte[] buffer = new byte[count];
                        m_stream.Read(buffer, 0, count);
                        stream.Write(buffer, 0, count);
                        stream.Flush();
                    }
                    finally
                    {
                        stream.Dispose();
                    }
                }
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Does nothing if a form already exists. Otherwise it creates an empty form, stores it in the
    /// catalog as a reference and registers it, so GetForm and AddFields always have a form to add
    /// to.
    /// </summary>
    public void EnsureForm()
    {
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetItem(PdfNamedAction.DecryptString("", 5), new ReferenceHolder((IPdfWrapper)m_form));
            Catalog.AddAcroFormReference(m_form);
        }
    }

	#region methods

    /// <summary>
    /// Reading Form may trigger the lazy form load. An existing form with no fields throws
    /// ApplicationException, and so does a name that FindSignatureField cannot find.
    /// </summary>
    internal override bool VerifySignature(string A_0)//check file tampering
	{
        if (A_0 == null)
            throw new System.ArgumentException(PdfNamedAction.DecryptString("", 6));
        if (A_0 == string.Empty)
            throw new System.ArgumentException(PdfNamedAction.DecryptString("", 6));
        PdfFormWidget form = (PdfFormWidget)Form;
        
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(PdfNamedAction.DecryptString("", 6));
        }
        PdfSignatureFieldWidget field = FindSignatureField(form, A_0);
        if (field == null)
            throw new System.ApplicationException(string.Format(PdfNamedAction.DecryptString("", 6), A_0));
        ObjectDictionary dictionary = field.Dictionary;
        bool result;
        try
        {
            ObjectDictionary signature;
            // The signature value may be an indirect reference or a direct dictionary, so both
            // forms are resolved to an ObjectDictionary.
            if (dictionary.GetValue(PdfNamedAction.DecryptString("", 6)) is ReferenceHolder)
                signature = (dictionary.GetValue(PdfNamedAction.DecryptString("", 6)) as ReferenceHolder).GetObject() as ObjectDictionary;
            else
                signature = dictionary.GetValue(PdfNamedAction.DecryptString("", 6)) as ObjectDictionary;

            if (signature == null)
            {
                result = false;
            }
            else
            {
                // The bytes listed in the byte-range array are joined and checked against the
                // signature. A missing signature dictionary gives false without verifying.
                ObjectArray byteRange = signature.GetValue(PdfNamedAction.DecryptString("", 6)) as ObjectArray;
                byte[] signedData = this.ReadByteRanges(byteRange);
                result = SignatureUtil.FromDictionary(signature).Verify(signedData);
                if (result)
                {
                    // After cryptographic success, the last range's start plus its length must
                    // equal the stream length. Example: for [0,100,150,50] the sum is 200, so a
                    // 200-byte file passes and a 250-byte file with appended data returns false.
                    int Index = 0;
                    if (byteRange.GetCount() >= 2)
                    {
                        int leng_front = (byteRange.GetElement(byteRange.GetCount() - 2) as IntegerObject).GetValue();
                        int leng_reat = (byteRange.GetElement(byteRange.GetCount() - 1) as IntegerObject).GetValue();
                        Index = leng_front + leng_reat;
                    }
                    if (m_stream.Length != Index) result = false;
                }
            }
        }
        catch (System.Exception)
        {
            // Any failure while reading or verifying becomes an ArgumentException that includes
            // the field name.
            throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 6), A_0));
        }
        return result;
	}

    /// <summary>
    /// Does file were modified after signature.
    /// </summary>
    internal bool IsSignatureInvalid(string A_0)
    {
        return !VerifySignature(A_0);
    }

	#region private

    /// <summary>
    /// Checks signature fields in collection order. A field matches when its Signature's
    /// SignatureName equals the name or when a text entry in its dictionary does. The first match
    /// is returned, and null if none matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget A_0, string A_1)
    {
        PdfSignatureFieldWidget result = null;
        ObjectDictionary dictionary = null;
        for (int i = 0; i < A_0.FieldsWidget.Count; i++)
        {
            result = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (result == null)
                continue;
            dictionary = result.Dictionary;
            if (result.Signature != null && result.Signature.SignatureName == A_1)
                return result;
            if (dictionary == null)
                continue;
            if (dictionary.GetValue(PdfNamedAction.DecryptString("", 16)) == null)
                continue;
            if ((dictionary.GetValue(PdfNamedAction.DecryptString("", 16)) as TextObject).GetValue() == A_1)
                return result;
        }
        return null;
    }

	/// <summary>
	/// Returns true as soon as a signature field's array holds an entry whose text value matches a
	/// marker. Otherwise the result depends only on whether a catalog-referenced dictionary has a
	/// certain key. An existing form with no fields throws ApplicationException.
	/// </summary>
	internal bool HasSignatures()
	{
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(PdfNamedAction.DecryptString("", 15));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null) continue;
            ObjectDictionary fieldDic = field.Dictionary;
            if (!fieldDic.ContainsKey(PdfNamedAction.DecryptString("", 15))) continue;
            ObjectArray entries = ObjectResolver.Resolve(fieldDic.GetValue(PdfNamedAction.DecryptString("", 15))) as ObjectArray;
            foreach (ObjectDictionary entry in entries)
            {
                if (!entry.ContainsKey(PdfNamedAction.DecryptString("", 15))) continue;
                if ((ObjectResolver.Resolve(entry.GetValue(PdfNamedAction.DecryptString("", 15))) as TextObject).GetValue() == PdfNamedAction.DecryptString("", 15))
                {
                    return true;
                }
            }
        }
        ObjectDictionary catalog = ObjectResolver.Resolve(Catalog.GetValue(PdfNamedAction.DecryptString("", 15))) as ObjectDictionary;
        if (catalog == null) return false;
        if (!catalog.ContainsKey(PdfNamedAction.DecryptString("", 15))) return false;
        return true;
    }

    /// <summary>
    /// Uses the same field and entry tests as HasSignatures. Matching signature fields are removed
    /// from the form's field collection, then a key is removed from a catalog-referenced dictionary
    /// if it is present.
    /// </summary>
    internal void RemoveSignature()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(PdfNamedAction.DecryptString("", 14));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signature = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null) continue;
            ObjectDictionary reference = signature.Dictionary;
            if (!reference.ContainsKey(PdfNamedAction.DecryptString("", 14))) continue;
            ObjectArray entries = ObjectResolver.Resolve(reference.GetValue(PdfNamedAction.DecryptString("", 14))) as ObjectArray;
            foreach (ObjectDictionary entry in entries)
            {
                if (!entry.ContainsKey(PdfNamedAction.DecryptString("", 14))) continue;
                if ((ObjectResolver.Resolve(entry.GetValue(PdfNamedAction.DecryptString("", 14))) as TextObject).GetValue() == PdfNamedAction.DecryptString("", 14))
                {
                    form.FieldsWidget.Remove(signature);
                }
            }
        }
        ObjectDictionary dictionary = ObjectResolver.Resolve(Catalog.GetValue(PdfNamedAction.DecryptString("", 14))) as ObjectDictionary;
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.DecryptString("", 14)))
        {
            dictionary.Remove(PdfNamedAction.DecryptString("", 14));
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary matches the name, when its contents entry is a
    /// null object, or when extracting the signed data throws.
    /// </summary>
    internal byte[] GetSignedData(string A_0)
    {
        ObjectDictionary dictionary = this.GetSignatureDictionary(A_0);
        if (dictionary == null)
        {
            return null;
        }
        byte[] data;
        try
        {
            IPdfPrimitive contents = dictionary.GetValue(PdfNamedAction.DecryptString("", 17));
            if (contents is NullObject)
            {
                data = null;
            }
            else
            {
                data = SignatureUtil.FromDictionary(dictionary).GetSignedData();
            }
        }
        catch
        {
            return null;
        }
        return data;
    }

    /// <summary>
    /// Unlike GetSignedData, a missing or non-text value here throws ArgumentException with the
    /// name instead of returning null.
    /// </summary>
    internal byte[] GetSignatureValue(string A_0)
    {
        ObjectDictionary dictionary = this.GetSignatureDictionary(A_0);
        if (dictionary == null)
        {
            return null;
        }
        byte[] value;
        try
        {
            value = (dictionary.GetValue(PdfNamedAction.DecryptString("", 16)) as TextObject).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 16), A_0));
        }
        return value;
    }

    /// <summary>
    /// Rejects null or empty names. It finds the first signature field whose text entry equals the
    /// name and returns that field's signature value resolved to a dictionary. Null means no field
    /// matched.
    /// </summary>
    internal ObjectDictionary GetSignatureDictionary(string A_0)
    {
        if (A_0 == null)
            throw new ArgumentException(PdfNamedAction.DecryptString("", 11));
        if (A_0 == string.Empty)
            throw new ArgumentException(PdfNamedAction.DecryptString("", 11));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecryptString("", 11));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null) continue;
            ObjectDictionary dictionary = field.Dictionary;
            if (dictionary == null) continue;
            if (dictionary.GetValue(PdfNamedAction.DecryptString("", 11)) == null) continue;
            if ((dictionary.GetValue(PdfNamedAction.DecryptString("", 11)) as TextObject).GetValue() != A_0) continue;
            if (dictionary.GetValue(PdfNamedAction.DecryptString("", 11)) is ReferenceHolder)
            {
                return (dictionary.GetValue(PdfNamedAction.DecryptString("", 11)) as ReferenceHolder).GetObject() as ObjectDictionary;
            }
            return dictionary.GetValue(PdfNamedAction.DecryptString("", 11)) as ObjectDictionary;
        }
        return null;
    }

    /// <summary>
    /// The array is read as (start, length) pairs; an odd trailing element is ignored by the
    /// integer division. Each pair must lie inside the stream and the total must not exceed the
    /// stream length. Example: [0,100,150,50] on a 200-byte stream gives 150 bytes, namely 0–99
    /// followed by 150–199.
    /// </summary>
    private byte[] ReadByteRanges(ObjectArray A_0)
    {
        long streamLength = m_stream.Length;
        long length = 0;
        for (int i = 0; i < A_0.GetCount() / 2; i++)
        {
            int start = (A_0.GetElement(2 * i) as IntegerObject).GetValue();
            int count = (A_0.GetElement(2 * i + 1) as IntegerObject).GetValue();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new ArgumentOutOfRangeException("A_0");
            }
            length += count;
            if (length > streamLength)
            {
                throw new ArgumentOutOfRangeException("A_0");
            }
        }
        byte[] data = new byte[length];
        int offset = 0;
        for (int i = 0; i < A_0.GetCount() / 2; i++)
        {
            // Each range is copied into the result right after the previous one. offset advances
            // by that range's length.
            this.ReadAt(data, (A_0.GetElement(2 * i) as IntegerObject).GetValue(), offset, (A_0.GetElement(2 * i + 1) as IntegerObject).GetValue());
            offset += (A_0.GetElement(2 * i + 1) as IntegerObject).GetValue();
        }
        return data;
    }

    /// <summary>
    /// Reads count bytes from an absolute offset into the buffer. m_stream's position is restored
    /// afterwards, so callers' reading positions are unaffected.
    /// </summary>
    private int ReadAt(byte[] A_0, int A_1, int A_2, int A_3)
    {
        long position = m_stream.Position;
        m_stream.Seek((long)A_1, SeekOrigin.Begin);
        int read = m_stream.Read(A_0, A_2, A_3);
        m_stream.Seek(position, SeekOrigin.Begin);
        return read;
    }

	#endregion

	#endregion

    /// <summary>
    /// Replaces any cached collection with a new empty one. It creates the catalog's names
    /// dictionary and registers the collection there as the embedded-files tree.
    /// </summary>
    public PdfAttachmentCollection EnsureAttachments()
    {
        this.m_attachments = new PdfAttachmentCollection();
        this.Catalog.CreateNamesDictionary();
        this.Catalog.GetNames().AddEmbeddedFiles(this.m_attachments);
        return this.m_attachments;
    }

    /// <summary>
    /// Replaces the cached bookmarks with an empty collection stored in the catalog as a reference.
    /// The Bookmarks getter calls this when the catalog has no outline.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem(PdfNamedAction.DecryptString("", 10), new ReferenceHolder((IPdfWrapper)m_bookmarks));
        return m_bookmarks;
    }

    #region must overriede
    /// <summary>
    /// PrepareForSave runs before the incremental decision. In addition to SaveToFile's conditions,
    /// the header version read now must equal FileStructure.Version.
    /// </summary>
    public override void Save(Stream A_0)
	{
        DocumentWriter encryptor = new DocumentWriter(A_0);
        try
        {
            PrepareForSave();
            bool incremental = Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && this.DetectVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The original bytes are written first so the incremental update follows them.
                // m_incrementalSave records which path was taken.
                CopyOriginal(encryptor);
                m_incrementalSave = true;
                WriteDocument(encryptor);
            }
            else
            {
                // A full save writes through a fresh resolver built on the same stream and
                // encryption dictionary. The loaded resolver is put back in the finally block, so
                // the document keeps its object table even if writing throws.
                ObjectResolver document = CrossTable;
                base.SetCrossTable(new ObjectResolver(document.GetStream(), document.GetEncryptionDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(encryptor);
                }
                finally
                {
                    base.SetCrossTable(document);
                }
            }
        }
        finally
        {
            encryptor.Dispose();
        }
	}

    /// <summary>
    /// 添加表单域
    /// </summary>
    internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
    {
        // An empty list changes nothing. Otherwise a form is ensured and each field is added in
        // list order to the page A_1.
        if (A_2.Count > 0)
        {
            if (Form == null)
            {
                EnsureForm();
            }
            PdfField reference;
            for (int i = 0, j = A_2.Count; i < j; i++)
            {
                reference = A_2[i];
                Form.Fields.Add(reference, A_1);
            }
        }
    }

    /// <summary>
    /// Delegates to the page collection's Import, which appends the page taken from A_0 and returns
    /// the new page.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<ObjectArray> A_2)
    {
        PdfPageBase result = Pages.Import(A_0, A_1, A_2);
        return result;
    }
    
	/// <summary>
	/// Usually already set by SyncDocumentInformation during load. If it is not, the trailer's info
	/// entry is resolved, and the base implementation is used when that entry is not a dictionary.
	/// </summary>
	public override LanvoDex.PdfDocumentInformation DocumentInformation
	{
		get
        {
            if (this.m_documentInformation == null)
            {
                ObjectDictionary trailerDictionary = CrossTable.GetTrailer();
                ObjectDictionary infoDictionary = ObjectResolver.Resolve(trailerDictionary.GetValue(PdfNamedAction.DecryptString("", 9))) as ObjectDictionary;
                if (infoDictionary == null)
                {
                    this.m_documentInformation = base.DocumentInformation;
                }
                else
                {
                    this.m_documentInformation = new LanvoDex.PdfDocumentInformation(infoDictionary, Catalog);
                }
            }
            return this.m_documentInformation;
		}
	}

    /// <summary>
    /// When Form yields no form widget, EnsureForm sets m_form, so the second Form read returns a
    /// non-null form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureForm();
        }
        return Form;
    }

    /// <summary>
    /// Dispose(true) also disposes page renderers. Suppressing finalization stops the finalizer
    /// from running the cleanup again.
    /// </summary>
    public override void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The call goes through the base type, which reaches the public override, so both disposal
    /// paths end in Dispose(true).
    /// </summary>
    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// Sections are cleared before base.Close runs, and Dispose then releases renderers and the
    /// stream.
    /// </summary>
    public override void Close(bool A_0)
    {
        m_sections = null;
        base.Close(A_0);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy. The clone shares m_stream, the form, the bookmarks and
    /// the resolver with the original, so disposing either one can close the stream both use.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Set once in Load from InitializeSecurity: true only when the file has an encryption
    /// dictionary and the password check passed.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }
	#endregion

    /// <summary>
    /// Gets or creates the page-label dictionary in the catalog and gives it a new numbers array on
    /// every call. Each kid of the root pages node adds its starting page index and the label for
    /// the entry at the same position.
    /// </summary>
    internal void BuildPageNumbers()
    {
        ObjectDictionary labels = Catalog.GetValue(PdfNamedAction.DecryptString("", 12)) as ObjectDictionary;
        if (labels == null)
        {
            labels = new ObjectDictionary();
            Catalog.SetProperty(PdfNamedAction.DecryptString("", 12), labels);
        }
        ObjectArray numbers = new ObjectArray();
        labels.SetProperty(PdfNamedAction.DecryptString("", 12), numbers);
        IPdfPrimitive pagesReference = Catalog.GetValue(PdfNamedAction.DecryptString("", 12));
        ObjectDictionary pagesDictionary = CrossTable.GetObject(pagesReference) as ObjectDictionary;
        ObjectArray kids = pagesDictionary.GetValue(PdfNamedAction.DecryptString("", 12)) as ObjectArray;
        int index = 0;
        // Example: two kids holding 3 and 5 pages give [0, label0, 3, label1]. index is the count
        // of pages in the kids already handled.
        for (int i = 0; i < kids.GetCount(); i++)
        {
            // A null entry in the collection is replaced by a default PdfPageNumber, so every kid
            // still gets a label.
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.Add(new IntegerObject(index));
            ReferenceHolder kidReference = kids.GetElement(i) as ReferenceHolder;
            ObjectDictionary kid = CrossTable.GetObject(kidReference) as ObjectDictionary;
            ObjectArray kidPages = kid.GetValue(PdfNamedAction.DecryptString("", 12)) as ObjectArray;
            index += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)pageNumber).GetElement());
        }
    }

	#region private
    /// <summary>
    /// m_disposed is set first, so repeated calls, including from the finalizer, return at once.
    /// Renderers are disposed only on the explicit path. The references are cleared on both paths.
    /// </summary>
    private void Dispose(bool A_0)
    {
        if (m_disposed)
        {
            return;
        }
        m_disposed = true;
        if (A_0 && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        if (m_closeStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// The stream must be readable and seekable, because parsing and later byte-range reads seek
    /// freely.
    /// </summary>
    private void Load(System.IO.Stream A_0)
    {
        if (!A_0.CanRead)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1));
        }
        if (!A_0.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1));
        }

        m_stream = A_0;
        FileTrailer document = new FileTrailer();
        base.SetTrailer(document);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver crossTable = new ObjectResolver(A_0, (PdfDocumentBase)this);
        // If the resolver's parser has not already loaded cross-reference entries, they are read
        // from the stream and loaded before the resolver is installed.
        if (!crossTable.GetParser().IsParsed)
        {
            CrossReferenceReader reader = new CrossReferenceReader(A_0, crossTable.GetParser());
            var xrefTable = reader.ReadEntries();
            crossTable.GetParser().Load(xrefTable, crossTable);
        }
        base.SetCrossTable(crossTable);
        // Security must be set up before the catalog is created. InitializeSecurity gives the
        // cross table its encryptor, and a wrong password throws here, before any catalog work.
        m_isEncrypted = InitializeSecurity();
        base.SetCatalog(CreateCatalog());
        // The remaining steps depend on the catalog created just above. Document information may
        // be adjusted from XMP, the version comes from the stream header and the catalog, and the
        // tagged flag comes from the root dictionary.
        SyncDocumentInformation();
        ReadVersion();
        ReadTaggedFlag();
        if (Catalog.ContainsKey(PdfNamedAction.DecryptString("", 1)))
        {
            IPdfPrimitive flag = Catalog.GetValue(PdfNamedAction.DecryptString("", 1));
            if (flag is BooleanObject && (flag as BooleanObject).GetValue())
            {
                OnCatalogFlagSet();
            }
        }
    }

	private void OnCatalogFlagSet()
	{
	}

	/// <summary>
	/// Copies a boolean from a root-dictionary sub-dictionary into FileStructure.TaggedPdf. It
	/// leaves the flag unchanged when the dictionary or the key is absent.
	/// </summary>
	private void ReadTaggedFlag()
	{
        ObjectDictionary markInfo = CrossTable.GetRootDictionary().GetValue(PdfNamedAction.DecryptString("", 1)) as ObjectDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecryptString("", 1)))
		{
            BooleanObject primitive = markInfo.GetValue(PdfNamedAction.DecryptString("", 1)) as BooleanObject;
			FileStructure.TaggedPdf = primitive.GetValue();
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is detected. Passing true lets DetectVersion turn
	/// off incremental update for one version.
	/// </summary>
	private void ReadVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = this.DetectVersion(true);
		FileStructure.LoadFile = false;
	}

    /// <summary>
    /// Defaults to Version1_5 when the header lacks the expected prefix, when no version line
    /// follows, or when the text is not in the table.
    /// </summary>
    private PdfVersion DetectVersion(bool A_0)
    {
        PdfVersion result = PdfVersion.Version1_5;
        LineReader currentStream = new LineReader(m_stream);
        // Version text is always read from the start of m_stream, which moves the stream's
        // position.
        currentStream.SetPosition(0L);
        string fileVersion = currentStream.ReadLine();
        string catalogVersion = string.Empty;
        // A version in the catalog is prefixed to form a string comparable with the line read from
        // the stream.
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.DecryptString("", 0)))
        {
            IPdfPrimitive primitive = Catalog.GetValue(PdfNamedAction.DecryptString("", 0));
            if (primitive is ReferenceHolder)
                primitive = (primitive as ReferenceHolder).GetObject();
            catalogVersion = string.Concat(PdfNamedAction.DecryptString("", 0), (primitive as NameObject).GetValue());
        }
        if (!fileVersion.StartsWith(PdfNamedAction.DecryptString("", 0)))
            return result;
        fileVersion = currentStream.ReadLine();
        if (fileVersion == null)
            return result;
        // The catalog version replaces the stream's version text when it compares greater under
        // string.Compare.
        if (catalogVersion != string.Empty && string.Compare(fileVersion, catalogVersion) < 0)
            fileVersion = catalogVersion;
        // The table has eight entries, indexes 0 to 7, one per version from 1.0 to 1.7. It is
        // built once and shared through VersionTable.Map.
        if (VersionTable.Map == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(8);
            versions.Add(PdfNamedAction.DecryptString("", 0), 0);
            versions.Add(PdfNamedAction.DecryptString("", 0), 1);
            versions.Add(PdfNamedAction.DecryptString("", 0), 2);
            versions.Add(PdfNamedAction.DecryptString("", 0), 3);
            versions.Add(PdfNamedAction.DecryptString("", 0), 4);
            versions.Add(PdfNamedAction.DecryptString("", 0), 5);
            versions.Add(PdfNamedAction.DecryptString("", 0), 6);
            versions.Add(PdfNamedAction.DecryptString("", 0), 7);
            VersionTable.Map = versions;
        }
        int index;
        if (!VersionTable.Map.TryGetValue(fileVersion, out index))
            return result;
        switch (index)
        {
            case 0:
                result = PdfVersion.Version1_0;
                break;
            case 1:
                result = PdfVersion.Version1_1;
                break;
            // Only during load (A_0 true) does a file of this version disable incremental update.
            // Save's call with false leaves that setting alone.
            case 2:
                result = PdfVersion.Version1_2;
                if (A_0)
                    FileStructure.IncrementalUpdate = false;
                break;
            case 3:
                result = PdfVersion.Version1_3;
                break;
            case 4:
                result = PdfVersion.Version1_4;
                break;
            case 5:
                result = PdfVersion.Version1_5;
                break;
            case 6:
                result = PdfVersion.Version1_6;
                break;
            case 7:
                result = PdfVersion.Version1_7;
                break;
        }
        return result;
    }

    /// <summary>
    /// The root dictionary is wrapped and registered, so lookups of the root find the catalog
    /// object. The catalog is then checked for modification markers.
    /// </summary>
    private CatalogDictionary CreateCatalog()
    {
        CatalogDictionary catalog = new CatalogDictionary(this, CrossTable.GetRootDictionary());
        PdfObjects.Register(CrossTable.GetRootDictionary(), catalog);
        ObjectDictionary dictionary = catalog;
        if (dictionary != null)
        {
            this.DetectModifications(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Sets IsModified when a catalog entry, direct or referenced, is a dictionary holding certain
    /// keys. The second group of checks runs only if the first did not already set the flag.
    /// </summary>
    private void DetectModifications(ObjectDictionary A_0)
    {
        if (A_0.ContainsKey(PdfNamedAction.DecryptString("", 17)))
        {
            if (A_0.GetValue(PdfNamedAction.DecryptString("", 17)) is ReferenceHolder)
            {
                ReferenceHolder reference = A_0.GetValue(PdfNamedAction.DecryptString("", 17)) as ReferenceHolder;
                ObjectDictionary dictionary = reference.GetObject() as ObjectDictionary;
                if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.DecryptString("", 17)))
                {
                    IsModified = true;
                }
            }
            else if (A_0.GetValue(PdfNamedAction.DecryptString("", 17)) is ObjectDictionary)
            {
                ObjectDictionary dictionary = A_0.GetValue(PdfNamedAction.DecryptString("", 17)) as ObjectDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 17)) || dictionary.ContainsKey(PdfNamedAction.DecryptString("", 17)))
                {
                    IsModified = true;
                }
            }
        }
        if (IsModified || !A_0.ContainsKey(PdfNamedAction.DecryptString("", 17)))
        {
            return;
        }
        if (A_0.GetValue(PdfNamedAction.DecryptString("", 17)) is ReferenceHolder)
        {
            ReferenceHolder reference = A_0.GetValue(PdfNamedAction.DecryptString("", 17)) as ReferenceHolder;
            ObjectDictionary dictionary = reference.GetObject() as ObjectDictionary;
            if (dictionary != null && (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 17)) || dictionary.ContainsKey(PdfNamedAction.DecryptString("", 17))))
            {
                IsModified = true;
            }
        }
        else if (A_0.GetValue(PdfNamedAction.DecryptString("", 17)) is ObjectDictionary)
        {
            ObjectDictionary dictionary = A_0.GetValue(PdfNamedAction.DecryptString("", 17)) as ObjectDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 17)) || dictionary.ContainsKey(PdfNamedAction.DecryptString("", 17)))
            {
                IsModified = true;
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's info entry. When the document is encrypted and the catalog has XMP
    /// metadata, info entries that already exist are overwritten with non-empty XMP values that
    /// differ. The result is then wrapped as document information and registered.
    /// </summary>
    private void SyncDocumentInformation()
    {
        ObjectDictionary with_info = null;
        IPdfPrimitive obj = CrossTable.GetTrailer().GetValue(PdfNamedAction.DecryptString("", 4));
        if (obj != null)
        {
            if (obj is ReferenceHolder)
            {
                with_info = ObjectResolver.Resolve(obj) as ObjectDictionary;
            }
            else
            {
                // A direct info value is wrapped in a new reference, and the resolved dictionary
                // is handed to the trailer writer.
                ReferenceHolder reference = new ReferenceHolder(obj);
                with_info = ObjectResolver.Resolve(reference) as ObjectDictionary;
                CrossTable.GetTrailerWriter().AddInfo(with_info);
            }
        }
        if (with_info != null && m_isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata XmpMetaData = Catalog.GetMetadata();
            #region pdf schema
            // Each block updates only a key the info dictionary already has. The XMP value must be
            // non-empty and different from the stored text.
            if (with_info.ContainsKey(PdfNamedAction.DecryptString("", 4))
                && XmpMetaData.PDFSchema != null
                && XmpMetaData.PDFSchema.GetProducer() != string.Empty
                && XmpMetaData.PDFSchema.GetProducer() != (with_info.GetValue(PdfNamedAction.DecryptString("", 4)) as TextObject).GetValue())
            {
                with_info.SetProperty(PdfNamedAction.DecryptString("", 4), new TextObject(XmpMetaData.PDFSchema.GetProducer()));
            }
            #endregion
            #region dublin core schema
            if (with_info.ContainsKey(PdfNamedAction.DecryptString("", 4))
                && XmpMetaData.DublinCoreSchema.GetCreator().GetItems() != null
                && XmpMetaData.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && XmpMetaData.DublinCoreSchema.GetCreator().GetItems()[0] != (with_info.GetValue(PdfNamedAction.DecryptString("", 4)) as TextObject).GetValue())
            {
                with_info.SetProperty(PdfNamedAction.DecryptString("", 4), new TextObject(XmpMetaData.DublinCoreSchema.GetCreator().GetItems()[0]));
            }
            if (with_info.ContainsKey(PdfNamedAction.DecryptString("", 4))
                && XmpMetaData.DublinCoreSchema != null
                && XmpMetaData.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && XmpMetaData.DublinCoreSchema.GetTitle().GetDefaultText() != (with_info.GetValue(PdfNamedAction.DecryptString("", 4)) as TextObject).GetValue())
            {
                with_info.SetProperty(PdfNamedAction.DecryptString("", 4), new TextObject(XmpMetaData.DublinCoreSchema.GetTitle().GetDefaultText()));
            }
            #endregion
            #region basic schema
            if (with_info.ContainsKey(PdfNamedAction.DecryptString("", 4))
                && XmpMetaData.BasicSchema != null
                && XmpMetaData.BasicSchema.GetCreatorTool() != string.Empty
                && XmpMetaData.BasicSchema.GetCreatorTool() != (with_info.GetValue(PdfNamedAction.DecryptString("", 4)) as TextObject).GetValue())
            {
                with_info.SetProperty(PdfNamedAction.DecryptString("", 4), new TextObject(XmpMetaData.BasicSchema.GetCreatorTool()));
            }
            if (with_info.ContainsKey(PdfNamedAction.DecryptString("", 4)) && XmpMetaData.BasicSchema != null)
            {
                // Dates are compared by their default string form and written back using the date
                // format argument.
                DateTime modifyDate = XmpMetaData.BasicSchema.GetModifyDate();
                if (modifyDate.ToString() != string.Empty)
                {
                    DateTime currentDate = XmpMetaData.BasicSchema.GetModifyDate();
                    if (currentDate.ToString() != (with_info.GetValue(PdfNamedAction.DecryptString("", 4)) as TextObject).GetValue())
                    {
                        with_info.SetProperty(PdfNamedAction.DecryptString("", 4), new TextObject(XmpMetaData.BasicSchema.GetModifyDate().ToString(PdfNamedAction.DecryptString("", 4))));
                    }
                }
            }
            if (with_info.ContainsKey(PdfNamedAction.DecryptString("", 4)) && XmpMetaData.BasicSchema != null)
            {
                DateTime createDate = XmpMetaData.BasicSchema.GetCreateDate();
                if (createDate.ToString() != string.Empty)
                {
                    DateTime currentDate = XmpMetaData.BasicSchema.GetCreateDate();
                    if (currentDate.ToString() != (with_info.GetValue(PdfNamedAction.DecryptString("", 4)) as TextObject).GetValue())
                    {
                        with_info.SetProperty(PdfNamedAction.DecryptString("", 4), new TextObject(XmpMetaData.BasicSchema.GetCreateDate().ToString(PdfNamedAction.DecryptString("", 4))));
                    }
                }
            }
            #endregion
        }
        if (with_info != null)
        {
            m_documentInformation = new PdfDocumentInformation(with_info, Catalog);
            PdfObjects.Register(with_info, ((IPdfWrapper)m_documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Runs only when an encryption dictionary exists. The trailer's ID entry is required; its
    /// first element takes part in the password check. On success, the same encryptor is installed
    /// on both the security object and the cross table.
    /// </summary>
    private bool InitializeSecurity()
    {
        bool result = false;
        ObjectDictionary trailerDictionary = CrossTable.GetTrailer();
        ObjectDictionary encrypt = CrossTable.GetEncryptionDictionary();
        if (encrypt != null)
        {
            if (m_password == null)
            {
                m_password = string.Empty;
            }
            IPdfPrimitive reference = trailerDictionary.GetValue(PdfNamedAction.DecryptString("", 15));
            if (reference == null)
            {
                throw new PdfDocumentException(PdfNamedAction.DecryptString("", 15));
            }
            ObjectArray idArray = reference as ObjectArray;
            // An optional boolean in the encryption dictionary sets whether metadata is encrypted,
            // before the rest of the dictionary is read.
            TextObject documentId = idArray.GetElement(0) as TextObject;
            result = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            if (encrypt.ContainsKey(PdfNamedAction.DecryptString("", 15)))
            {
                encryptor.SetEncryptMetadata((encrypt.GetValue(PdfNamedAction.DecryptString("", 15)) as BooleanObject).GetValue());
            }
            encryptor.ReadFromDictionary(encrypt);
            // An incorrect password, including the empty default, throws PdfDocumentException and
            // so aborts Load.
            if (!encryptor.CheckPassword(m_password, documentId))
            {
                throw new PdfDocumentException(PdfNamedAction.DecryptString("", 15));
            }
            encrypt.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return result;
    }

    /// <summary>
    /// The fields array starts empty, so a missing entry counts as zero fields. With zero fields,
    /// the dictionary is resolved again from a catalog entry. The result may be null.
    /// </summary>
    private ObjectDictionary GetAcroFormDictionary()
    {
        CatalogDictionary catalog = Catalog;
        ObjectDictionary dictionary = ObjectResolver.Resolve(catalog.GetValue(PdfNamedAction.DecryptString("", 18))) as ObjectDictionary;
        ObjectArray fields = new ObjectArray();
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
        {
            fields = dictionary.GetValue(PdfNamedAction.DecryptString("", 18)) as ObjectArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 18)) && fields.GetCount() == 0)
        {
            dictionary = ObjectResolver.Resolve(catalog.GetValue(PdfNamedAction.DecryptString("", 18))) as ObjectDictionary;
        }
        return dictionary;
    }

    /// <summary>
    /// Returns null when the catalog entry is absent or does not resolve to a dictionary.
    /// </summary>
    private ObjectDictionary GetAttachmentsDictionary()
    {
        CatalogDictionary catalog = Catalog;
        ObjectDictionary dictionary = ObjectResolver.Resolve(catalog.GetValue(PdfNamedAction.DecryptString("", 19))) as ObjectDictionary;
        return dictionary;
    }

    /// <summary>
    /// The writer is bound to this document first. Page labels are rebuilt only when page numbers
    /// were added. After the cross table writes all objects, a save context wrapping the writer is
    /// stored on the base.
    /// </summary>
    private void WriteDocument(DocumentWriter A_0)
    {
        A_0.SetDocument(this);
        if (m_hasPageNumbers)
        {
            BuildPageNumbers();
        }
        CrossTable.Save(A_0);
        DocumentSaveContext document = new DocumentSaveContext(A_0);
        base.SetSaveContext(document);
    }
    /// <summary>
    /// Copies every byte of m_stream to the writer from position zero. The length is cast to int,
    /// so the copy is limited to int range.
    /// </summary>
    private void CopyOriginal(DocumentWriter A_0)
    {
        long num = m_stream.Length;
        byte[] bytes = new byte[num];
        m_stream.Position = 0L;
        m_stream.Read(bytes, 0, (int)num);
        A_0.Write(bytes);

    }

    /// <summary>
    /// Reads the whole stream from position 0, steps back over trailing zero bytes and copies the
    /// rest into a new MemoryStream. Example: 10 bytes ending in three zeros give 7 bytes. An
    /// all-zero input gives an empty stream. The returned stream's position is left at its end.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream A_0)
    {
        byte[] lastBytes = new byte[A_0.Length];
        A_0.Position = 0L;
        A_0.Read(lastBytes, 0, lastBytes.Length);
        int len = lastBytes.Length - 1;
        while (len >= 0)
        {
            if (lastBytes[len] == 0)
                len--;
            else
                break;
        }
        byte[] b = new byte[len + 1];
        Array.Copy(lastBytes, b, len + 1);
        lastBytes = null;
        MemoryStream inputStream = new MemoryStream();
        inputStream.Write(b, 0, b.Length);
        b = null;
        return inputStream;
    }
    #endregion
}
