/*
 * Loads a PDF from a file path, byte buffer or stream into an in-memory copy with trailing zero
 * bytes removed, then reads its cross-reference data, security, catalog, version and mark info.
 * Attachments, the form, bookmarks and the conformance level are then built from the catalog the
 * first time they are read. Saving appends an incremental update after a byte copy of the loaded
 * data when the security state and version allow it; otherwise it rewrites the whole document
 * against a temporary cross table. The signature helpers find signature fields by name and check
 * their byte ranges against the same loaded stream, m_stream. That stream is shared by loading,
 * version detection, signature reads, the incremental copy and SaveChanges, and Dispose releases
 * it only when m_ownsStream is set.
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
using LanvoDex.Widget;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region fields

    /// <summary>
    /// Set by DetectModifications while Load builds the catalog, when output intents or another
    /// catalog entry are present.
    /// </summary>
    private bool m_dirty;
    private PdfPageNumber m_currentPageNumber;
    /// <summary>
    /// Filled by the CurrentPageNumber setter; RebuildPageReferences reads it by the same index as
    /// the entries of the root Names array.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Becomes true once any page number is set; WriteDocument checks it to decide whether to run
    /// RebuildPageReferences.
    /// </summary>
    private bool m_pageNumbersChanged;
    private string m_outputPath;
    private PdfAttachmentCollection m_attachments;
    private PdfColorSpace m_colorSpace;
    /// <summary>
    /// When true, the Form getter creates and registers a new AcroForm dictionary if the catalog
    /// has none.
    /// </summary>
    private bool m_optimized;
    private PdfFormWidget m_form;
    /// <summary>
    /// Ensures the Form getter calls LoadFieldsFromAnnotations at most once per document.
    /// </summary>
    private bool m_fieldsLoaded;
    private PdfBookmarkCollection m_bookmarks;
    private ObjectCache m_cache;
    /// <summary>
    /// Caches the detected conformance level; None counts as not cached, so the getter scans the
    /// metadata again on each read.
    /// </summary>
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// Decides whether Dispose closes m_stream; the path and buffer constructors set it after Load
    /// has run.
    /// </summary>
    private bool m_ownsStream;
    /// <summary>
    /// Set only by the path constructors; SaveChanges writes to this file when it is non-empty.
    /// </summary>
    private string m_fileName;
    /// <summary>
    /// Passed by reference to Security during Load.
    /// </summary>
    private string m_password;
    /// <summary>
    /// Receives the full rewrite in SaveChanges when the incremental path is not taken.
    /// </summary>
    private MemoryStream m_outputStream;
    /// <summary>
    /// The trimmed in-memory copy that Load stores; later version reads, signature reads and saves
    /// all use it.
    /// </summary>
    private Stream m_stream;
    private bool m_isEncrypted;
    /// <summary>
    /// Set after Save has copied the original bytes for an incremental update.
    /// </summary>
    private bool m_isSaved;
    /// <summary>
    /// Makes Dispose(bool) run its cleanup only once, whether it is reached from Dispose or from
    /// the finalizer.
    /// </summary>
    private bool m_disposed;

    #endregion

    #region properties

    internal bool Dirty
    {
        get { return this.m_dirty; }
        set { this.m_dirty = value; }
    }

    public override PdfPageNumber CurrentPageNumber
    {
        get { return this.m_currentPageNumber; }
        // Each assignment appends to m_pageNumbers, which is created on first use, and raises
        // m_pageNumbersChanged so that the next save rebuilds page references.
        set
        {
            if (null == this.m_pageNumbers)
            {
                this.m_pageNumbers = new PdfPageNumberCollection();
            }
            this.m_pageNumbersChanged = true;
            this.m_pageNumbers.Add(value);
        }
    }

    internal string OutputPath
    {
        get { return this.m_outputPath; }
        set { this.m_outputPath = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        // When the catalog has a Names dictionary, the collection wraps it; otherwise
        // CreateAttachmentCollection builds an empty one and attaches it to the catalog.
        get
        {
            if (null == m_attachments)
            {
                IStreamWriter m_namesDictionary = this.GetNamesDictionary();
                if (null != m_namesDictionary)
                {
                    this.m_attachments = new PdfAttachmentCollection(m_namesDictionary, this.CrossTable);
                    Catalog.ᜀ(this.m_attachments);
                }
                else
                    this.CreateAttachmentCollection();
            }
            return m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        // Only CMYK and GrayScale are kept as they are. Any other value reads back as RGB, and the
        // setter stores RGB for it, so the getter's check matches the setter's.
        get
        {
            if ((this.m_colorSpace == PdfColorSpace.CMYK) || (this.m_colorSpace == PdfColorSpace.GrayScale))
                return this.m_colorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            if ((value != PdfColorSpace.CMYK) && (value != PdfColorSpace.GrayScale))
                value = PdfColorSpace.RGB;
            this.m_colorSpace = value;
        }
    }

    public bool Optimized
    {
        get { return this.m_optimized; }
        set { m_optimized = value; }
    }

    public override PdfForm Form
    {
        // Resolution order: a cached widget, then the catalog's AcroForm dictionary, then a new
        // AcroForm when Optimized is set, and last the page annotations.
        get
        {
            if (m_form != null)
                return m_form;

            IStreamWriter m_acroformDict = this.GetPagesTree();
            if (null != m_acroformDict)
            {
                m_form = new PdfFormWidget(m_acroformDict, CrossTable);
                Catalog.ᜀ(m_form);
            }
            else if (Optimized)
            {
                m_form = new PdfFormWidget(CrossTable);
                Catalog.ᜁ("AcroForm", new PdfReference(m_form));
                Catalog.ᜀ(m_form);
            }

            // This fallback runs only when no form was found, and only once; it may still leave
            // m_form null when no annotation parses as a field.
            if (m_form == null && !m_fieldsLoaded)
            {
                m_fieldsLoaded = true;
                LoadFieldsFromAnnotations();
            }

            // The XFA flag is taken from the AcroForm's XFA entry only when that entry is a
            // boolean; any other value or a missing entry sets it to false.
            if (null != m_acroformDict && m_form != null)
            {
                if (m_acroformDict.ᜆ("XFA") && m_acroformDict.ᜈ("XFA") is PdfBoolean)
                    m_form.ᜄ((m_acroformDict.ᜈ("XFA") as PdfBoolean).ᜃ());
                else
                    m_form.ᜄ(false);
            }
            return m_form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing Outlines entry is resolved and wrapped. Without one, CreateBookmarks
            // adds a new Outlines entry to the catalog, so reading this property can change the
            // catalog.
            if (m_bookmarks == null && this.Catalog.ᜆ("Outlines"))
            {
                IStreamWriter m_outlineDictionary = PdfCrossTableData.ᜂ(this.Catalog.ᜈ("Outlines")) as IStreamWriter;
                m_bookmarks = new PdfBookmarkCollection(m_outlineDictionary, CrossTable);
                this.m_bookmarks.ᜈ();
                return m_bookmarks;
            }
            if (m_bookmarks == null)
                m_bookmarks = CreateBookmarks();
            return m_bookmarks;
        }
    }

    internal ObjectCache Cache
    {
        get
        {
            // Built on first use with this document as its owner and reused afterwards.
            if (this.m_cache == null)
                this.m_cache = new ObjectCache(this);
            return this.m_cache;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        // Once a level other than None has been found or set, it is returned without rescanning.
        get
        {
            if (m_conformance != PdfConformanceLevel.None)
                return m_conformance;

            // The catalog's Metadata entry is resolved through a reference; this part of the scan
            // runs only when that entry is an array of dictionaries or references to them.
            IPdfPrimitive m_metadataObj = Catalog.ᜈ("Metadata");
            if (m_metadataObj is PdfReference)
                m_metadataObj = (m_metadataObj as PdfReference).ᜅ();

            ContentArray array = m_metadataObj as ContentArray;
            if (array != null)
            {
                for (int index = 0; index < array.ᜊ(); index++)
                {
                    IStreamWriter subType = array.ᜂ(index) as IStreamWriter;
                    if (subType == null && array.ᜂ(index) is PdfReference)
                        subType = (array.ᜂ(index) as PdfReference).ᜅ() as IStreamWriter;
                    if (subType == null)
                        continue;

                    // For each entry, the Identification name decides the level: FONTLEVEL gives
                    // Pdf_A1B, and PDF gives Pdf_X1A2001 when the document information carries a
                    // GTS_PDFXVersion of PDF/X-1:2001. The first match ends the scan.
                    PdfName identification = subType.ᜈ("Identification") as PdfName;
                    if (identification.ᜅ() == "FONTLEVEL")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (identification.ᜅ() == "PDF"
                        && DocumentInformation.Dictionary.ᜆ("GTS_PDFXVersion")
                        && (DocumentInformation.Dictionary.ᜈ("GTS_PDFXVersion") as PdfByteString).ᜆ() == "PDF/X-1:2001")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }

            // When the metadata was an array, the result of that scan is returned, even None,
            // unless it found Pdf_A1B; only those cases go on to the XMP check below.
            if (array != null && m_conformance != PdfConformanceLevel.Pdf_A1B)
                return m_conformance;

            string propertyLocalName = "pdfaid";
            string conformance_string = "";
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Each grandchild of the xmpmeta element is tested. First its attributes are compared,
            // and then, for children whose inner XML contains "erule", the text of its named child
            // elements is compared against fixed values. The first match sets the level and stops
            // both loops.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute attribute1 = child.Attributes[propertyLocalName];
                    XmlAttribute attribute2 = child.Attributes[conformance_string];
                    if (attribute1 != null && attribute2 != null
                        && attribute1.Value == "2A" && attribute2.Value == "2B")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (!child.InnerXml.Contains("erule"))
                        continue;

                    if (child[propertyLocalName] != null && child[propertyLocalName].InnerText == "B"
                        && child[conformance_string] != null && child[conformance_string].InnerText == "B")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                    }
                    else if (child[propertyLocalName] != null && child[propertyLocalName].InnerText == PdfNamedAction.b("", 7)
                        && child[conformance_string] != null && child[conformance_string].InnerText == PdfNamedAction.b("", 7))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1A;
                    }
                    else if (child[propertyLocalName] != null && child[propertyLocalName].InnerText == "A"
                        && child[conformance_string] != null && child[conformance_string].InnerText == PdfNamedAction.b("", 7))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A2A;
                    }
                    else
                    {
                        continue;
                    }
                    found = true;
                    break;
                }
                if (found)
                    break;
            }
            // With no match the level is reset to None, so the next read repeats the whole scan.
            if (!found)
                m_conformance = PdfConformanceLevel.None;

            return m_conformance;
        }
        set
        {
            this.m_conformance = value;
        }
    }

    internal override bool IsEncrypted
    {
        get { return this.m_isEncrypted; }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get { return base.DocumentInformation; }
    }

    #endregion

    #region constructors

    /// <summary>
    /// Chains through OpenFile to the stream constructor with close set to true. The file handle is
    /// disposed once TrimTrailingZeros has copied its bytes, and ownership then refers to that
    /// copy.
    /// </summary>
    public PdfFileDocument(string fileName)
        : this(OpenFile(fileName), true)
    {
        m_ownsStream = true;
        m_fileName = fileName;
    }

    public PdfFileDocument(string fileName, string password)
        : this(OpenFile(fileName), password)
    {
        m_ownsStream = true;
        OutputPath = password;
        m_fileName = fileName;
    }

    /// <summary>
    /// The caller's array is only wrapped by OpenBuffer; the copy that TrimTrailingZeros makes
    /// becomes m_stream.
    /// </summary>
    public PdfFileDocument(byte[] buffer)
        : this(OpenBuffer(buffer), true)
    {
        m_ownsStream = true;
    }

    public PdfFileDocument(byte[] buffer, string password)
        : this(OpenBuffer(buffer), password)
    {
        OutputPath = password;
        m_ownsStream = true;
    }

    /// <summary>
    /// The stream is copied before it is optionally disposed, so Load works only on the copy and
    /// closing the caller's stream does not affect it.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool close)
    {
        // Created before the null check, so each instance has an output stream for SaveChanges.
        m_outputStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream content = TrimTrailingZeros(stream);
        if (close)
        {
            stream.Dispose();
        }
        Load(content);
    }

    internal PdfFileDocument(Stream stream, string password, bool close)
    {
        m_outputStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream content = TrimTrailingZeros(stream);
        if (close)
        {
            stream.Dispose();
        }
        m_password = password;
        Load(content);
    }

    /// <summary>
    /// The caller's stream is read but not closed; m_ownsStream set afterwards applies to the
    /// trimmed copy that Load stored.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        m_outputStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Load(TrimTrailingZeros(stream));
        m_ownsStream = true;
    }

    public PdfFileDocument(Stream stream, string password)
    {
        m_outputStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // Unlike the internal password constructor, this one rejects a null password before any
        // bytes are read.
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        m_password = password;
        Load(TrimTrailingZeros(stream));
    }

    #endregion

    #region methods

    /// <summary>
    /// Passes false so that Dispose(bool) skips page renderers but still releases the streams.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A temporary widget tries to parse each terminal annotation on each page widget. Each
    /// annotation that yields a field is added, both as a dictionary and as a field, to m_form,
    /// which is created and registered with the catalog on the first hit.
    /// </summary>
    private void LoadFieldsFromAnnotations()
    {
        PdfFormWidget tempFormWidget = new PdfFormWidget(CrossTable);
        PdfField tempField = null;

        // When the static PdfPageBase.eez flag is set, no pages are scanned and m_form stays as it
        // was.
        if (PdfPageBase.eez)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i] is PdfPageWidget)
            {
                PdfPageWidget page = Pages[i] as PdfPageWidget;

                foreach (IStreamWriter fieldDict in page.TerminalAnnotation)
                {
                    tempField = tempFormWidget.FieldsWidget.ᜀ(fieldDict);
                    if (tempField == null)
                        continue;

                    if (m_form == null)// Detect Acroform exists or not.
                    {
                        m_form = new PdfFormWidget(CrossTable);
                        Catalog.ᜀ(m_form);
                    }
                    m_form.TerminalFields.Add(fieldDict);
                    m_form.FieldsWidget.ᜀ(tempField);
                }
            }
        }
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException.
    /// Read-only files are opened with OpenRead; other files are opened with read sharing first,
    /// and an IOException falls back to OpenRead.
    /// </summary>
    private static Stream OpenFile(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("fileName");
        }
        if (!File.Exists(value))
        {
            throw new ArgumentException("file name not found", "fileName");
        }
        FileInfo fileInfo = new FileInfo(value);
        bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (flag)
        {
            return fileInfo.OpenRead();
        }
        try
        {
            return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return fileInfo.OpenRead();
        }
    }

    private static Stream OpenBuffer(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("buffer");
        }
        // This MemoryStream shares the caller's array; TrimTrailingZeros then makes the copy the
        // document keeps.
        MemoryStream result = new MemoryStream(value);
        return result;
    }

    /// <summary>
    /// Writes back into m_stream. The exception thrown when m_stream cannot be written is a
    /// PdfException.
    /// </summary>
    public void SaveChanges()
    {
        m_stream.Position = 0L;
        if (!m_stream.CanWrite)
            throw new PdfException("FileStream is NUll");

        PdfWriter writer = new PdfWriter(m_stream);
        try
        {
            // The incremental path needs three things: the encryption state unchanged since Load,
            // no encryptor that reports vek, and IncrementalUpdate enabled. Save then makes its
            // own writer over m_stream.
            if (Security.Enabled == m_isEncrypted)
            {
                if (!m_isEncrypted || !Security.Encryptor.vek())
                {
                    if (FileStructure.IncrementalUpdate && m_stream.CanWrite)
                    {
                        writer.ᜁ(0L);
                        Save(m_stream);
                        return;
                    }
                }
            }

            // Otherwise the whole document is written to m_outputStream.
            Save(m_outputStream);
            // For documents opened from a path, the bytes of m_stream are read into one buffer and
            // written from the start of that file, which is opened for writing without FileMode
            // truncation.
            if (!string.IsNullOrEmpty(m_fileName))
            {
                FileStream fileStream = new FileStream(m_fileName, FileMode.Open, FileAccess.Write);
                try
                {
                    int num = (int)m_stream.Length;
                    m_stream.Position = 0L;
                    byte[] array = new byte[num];
                    m_stream.Read(array, 0, num);
                    fileStream.Write(array, 0, num);
                    fileStream.Flush();
                }
                finally
                {
                    ((IDisposable)fileStream).Dispose();
                }
            }
        }
        finally
        {
            ((IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Does nothing when a form already exists. Otherwise it adds an AcroForm reference to the
    /// catalog and registers the new widget, so later Form reads return it.
    /// </summary>
    public void CreateFormWidget()
    {
        if (null == m_form)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ("AcroForm", new PdfReference(m_form));
            Catalog.ᜀ(m_form);
        }
    }

    /// <summary>
    /// Verifies the signature.
    /// </summary>
    /// <param name="A_0">Name of the signature.</param>
    internal override bool VerifySignature(string A_0)
    {
        if (A_0 == null || A_0 == "")
            throw new ArgumentException("The file does not contain the signature specified.");

        // The Form getter can create or load a form as a side effect; a form without fields is
        // rejected before any search.
        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("There is no field in the specified document.");

        PdfSignatureFieldWidget tempSignature = GetSignatureField(formWidget, A_0);
        if (tempSignature == null)
            throw new ApplicationException(string.Format("The file does not contain the signature '{0}'.", A_0));

        IStreamWriter dict = tempSignature.Dictionary;
        try
        {
            IStreamWriter signature;
            if (dict.ᜈ("V") is PdfReference)
                signature = (dict.ᜈ("V") as PdfReference).ᜅ() as IStreamWriter;
            else
                signature = dict.ᜈ("V") as IStreamWriter;

            // A field whose V is missing or is not a dictionary counts as unsigned and returns
            // false instead of throwing.
            if (signature == null)
                return false;

            ContentArray byteRange = signature.ᜈ("ByteRange") as ContentArray;
            byte[] signedBytes = GetSignedBytes(byteRange);
            bool valid = SignatureHandler.ᜀ(signature).ᜀ(signedBytes);

            // Example: ByteRange [0 100 300 700] ends at 300 + 700 = 1000. A 1000-byte stream
            // passes, while a 1200-byte stream, which has data after the signed part, makes the
            // result false.
            if (valid)
            {
                int rangeEnd = 0;
                if (byteRange.ᜊ() >= 2)
                {
                    int start = ((PdfNumber)byteRange.ᜂ(byteRange.ᜊ() - 2)).ᜀ();
                    int length = ((PdfNumber)byteRange.ᜂ(byteRange.ᜊ() - 1)).ᜀ();
                    rangeEnd = start + length;
                }
                if (m_stream.Length != rangeEnd)
                    valid = false;
            }
            return valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("The '{0}' is not valid SignatureField!", A_0));
        }
    }

    /// <summary>
    /// Inverts VerifySignature, so it throws in the same cases.
    /// </summary>
    internal bool IsSignatureInvalid(string A_0)
    {
        return !VerifySignature(A_0);
    }

    /// <summary>
    /// Scans fields in order and returns the first signature field whose Signature name or whose T
    /// entry text equals the name; null when none match.
    /// </summary>
    private PdfSignatureFieldWidget GetSignatureField(PdfFormWidget A_0, string A_1)
    {
        PdfSignatureFieldWidget pdfSignature = null;
        int n = 0;
        while (n < A_0.FieldsWidget.Count)
        {
            pdfSignature = A_0.FieldsWidget[n] as PdfSignatureFieldWidget;
            if (pdfSignature != null)
            {
                IStreamWriter dict = pdfSignature.Dictionary;
                if (pdfSignature.Signature != null && pdfSignature.Signature.SignatureName == A_1)
                    return pdfSignature;
                if (dict != null && dict.ᜈ("T") != null && (dict.ᜈ("T") as PdfByteString).ᜆ() == A_1)
                    return pdfSignature;
            }
            n++;
        }
        return null;
    }

    /// <summary>
    /// Returns true when any signature field's Type entry resolves to an array holding a dictionary
    /// whose Type text is "XML". Failing that, it returns whether the catalog's AcroForm dictionary
    /// contains the key given by PdfNamedAction.b.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;

        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("There is no field in the specified document.");

        PdfSignatureFieldWidget field = null;
        int i = 0;
        while (i < form.FieldsWidget.Count)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field != null)
            {
                IStreamWriter m_dictionary = field.Dictionary;
                if (m_dictionary.ᜆ("Type"))
                {
                    ContentArray newarray = PdfCrossTableData.ᜂ(m_dictionary.ᜈ("Type")) as ContentArray;
                    foreach (IStreamWriter item in newarray)
                    {
                        if (item.ᜆ("Type") && (PdfCrossTableData.ᜂ(item.ᜈ("Type")) as PdfByteString).ᜆ() == "XML")
                            return true;
                    }
                }
            }
            i++;
        }

        // A missing AcroForm dictionary yields false.
        IStreamWriter acroForm = PdfCrossTableData.ᜂ(Catalog.ᜈ("AcroForm")) as IStreamWriter;
        if (acroForm == null || !acroForm.ᜆ(PdfNamedAction.b("", 4)))
            return false;
        return true;
    }

    /// <summary>
    /// Removes each signature field that passes the same "XML" Type test as HasSignatures, then
    /// deletes the PdfNamedAction.b key from the AcroForm dictionary when it is present.
    /// </summary>
    internal void RemoveSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;

        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("There is no field in the specified document.");

        PdfSignatureFieldWidget field = null;
        int i = 0;
        while (i < form.FieldsWidget.Count)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field != null)
            {
                IStreamWriter m_dictionary = field.Dictionary;
                if (m_dictionary.ᜆ("Type"))
                {
                    ContentArray fields = PdfCrossTableData.ᜂ(m_dictionary.ᜈ("Type")) as ContentArray;
                    foreach (IStreamWriter l in fields)
                    {
                        if (l.ᜆ("Type") && (PdfCrossTableData.ᜂ(l.ᜈ("Type")) as PdfByteString).ᜆ() == "XML")
                            form.FieldsWidget.Remove(field);
                    }
                }
            }
            i++;
        }

        IStreamWriter acroForm = PdfCrossTableData.ᜂ(Catalog.ᜈ("AcroForm")) as IStreamWriter;
        if (acroForm.ᜆ(PdfNamedAction.b("", 4)))
            acroForm.ᜇ(PdfNamedAction.b("", 4));
    }

    /// <summary>
    /// Returns null when no field has that T name, when the Contents entry is an EncodedStream, or
    /// when the signature handler throws; otherwise it returns the handler's bytes.
    /// </summary>
    internal byte[] GetSignatureContents(string A_0)
    {
        IStreamWriter signature = FindSignatureField(A_0);
        if (signature == null)
            return null;
        try
        {
            IPdfPrimitive obj = signature.ᜈ("Contents");
            if (obj is EncodedStream)
                return null;
            else
                return SignatureHandler.ᜀ(signature).ᜄ();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Reads the raw bytes of the signature dictionary's Name entry. An absent or non-string entry
    /// surfaces as ArgumentException; an unknown field name returns null.
    /// </summary>
    internal byte[] GetSignatureValue(string A_0)
    {
        IStreamWriter m_signatureDict = FindSignatureField(A_0);

        if (m_signatureDict == null)
            return null;
        try
        {
            PdfByteString m_name = m_signatureDict.ᜈ("Name") as PdfByteString;
            return m_name.ᜎ();
        }
        catch
        {
            throw new ArgumentException(string.Format("The file does not contain the signature '{0}'.", A_0));
        }
    }

    /// <summary>
    /// Unlike GetSignatureField, this matches only on the T entry and returns the resolved V
    /// dictionary rather than the field. An empty name throws, and a form without fields throws
    /// ApplicationException.
    /// </summary>
    internal IStreamWriter FindSignatureField(string A_0)
    {
        if (A_0 == null || A_0 == "")
            throw new ArgumentException("The file does not contain the signature.");

        PdfFormWidget m_acroForm = (PdfFormWidget)this.Form;
        if (m_acroForm != null && (m_acroForm.FieldsWidget == null || m_acroForm.FieldsWidget.Count == 0))
            throw new ApplicationException("There is no field in the specified document.");

        int i = 0;
        while (i < m_acroForm.FieldsWidget.Count)
        {
            PdfSignatureFieldWidget wigdet = m_acroForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (wigdet != null)
            {
                IStreamWriter m_signature_Dict = wigdet.Dictionary;
                if (m_signature_Dict != null && m_signature_Dict.ᜈ("T") != null
                    && (m_signature_Dict.ᜈ("T") as PdfByteString).ᜆ() == A_0)
                {
                    if (m_signature_Dict.ᜈ("V") is PdfReference)
                        return (m_signature_Dict.ᜈ("V") as PdfReference).ᜅ() as IStreamWriter;
                    return m_signature_Dict.ᜈ("V") as IStreamWriter;
                }
            }
            ++i;
        }
        return null;
    }

    /// <summary>
    /// The first pass checks each start/length pair against the stream length and against the
    /// running total; the second pass copies the pairs one after another. Example: [0 100 300 700]
    /// on a 1000-byte stream gives 800 bytes, 0–99 followed by 300–999. Because of the integer
    /// division, an odd trailing element is ignored.
    /// </summary>
    private byte[] GetSignedBytes(ContentArray A_0)
    {
        long streamLength = m_stream.Length;
        long length = 0;
        for (int i = 0; i < A_0.ᜊ() / 2; i++)
        {
            int start = ((PdfNumber)A_0.ᜂ(2 * i)).ᜀ();
            int size = ((PdfNumber)A_0.ᜂ(2 * i + 1)).ᜀ();
            if (start < 0 || size < 0 || (long)start + size > streamLength)
                throw new PdfException("The signature byte range is out of the document bounds.");
            length += size;
            if (length > streamLength)
                throw new PdfException("The signature byte range is out of the document bounds.");
        }
        byte[] m_retval = new byte[(int)length];
        int offset = 0;
        for (int i = 0; i < A_0.ᜊ() / 2; i++)
        {
            int count = ((PdfNumber)A_0.ᜂ(2 * i + 1)).ᜀ();
            this.ReadBytes(m_retval, ((PdfNumber)A_0.ᜂ(2 * i)).ᜀ(), offset, count);
            offset += count;
        }
        return m_retval;
    }

    /// <summary>
    /// Seeks to the absolute offset, reads, and restores the previous position, so callers that
    /// rely on m_stream's position are not disturbed. GetSignedBytes ignores the returned count.
    /// </summary>
    private int ReadBytes(byte[] A_0, int A_1, int A_2, int A_3)
    {
        long fPosition = m_stream.Position;
        m_stream.Seek(A_1, SeekOrigin.Begin);
        int result = m_stream.Read(A_0, A_2, A_3);
        m_stream.Seek(fPosition, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Creates the attachments.
    /// </summary>
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        m_attachments = new PdfAttachmentCollection();
        this.Catalog.ᜇ();
        this.Catalog.ᜁ().ᜀ(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Creates the bookmarks.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ("Outlines", new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜪ();
            // Same conditions as in SaveChanges, plus the version read now must equal
            // FileStructure.Version. Changing the version therefore forces a full rewrite.
            if (Security.Enabled == this.m_isEncrypted
                && (!this.m_isEncrypted || !Security.Encryptor.vek())
                && FileStructure.IncrementalUpdate
                && this.GetFileVersion(false) == FileStructure.Version)
            {
                // The original bytes go first, and WriteDocument then appends the changes after
                // them.
                this.CopyOriginal(writer);
                m_isSaved = true;
                WriteDocument(writer);
                return;
            }

            // For a full rewrite, a new cross table is built from the loaded one, and trailer
            // entries whose lowercased key matches PdfNamedAction.b are carried into it.
            PdfCrossTableData m_cr = this.CrossTable;
            base.ᜀ(new PdfCrossTableData(m_cr.ᜉ(), m_cr.ᜇ()));
            this.CrossTable.ᜂ(this);
            if (m_cr.ᜋ() != null)
            {
                foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in m_cr.ᜋ().hmz())
                {
                    if (entry.Key != null && entry.Key.ᜅ().ToLower() == PdfNamedAction.b("", 18))
                        this.CrossTable.ᜋ().hmz().Add(entry.Key, entry.Value);
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // The loaded cross table is restored even when writing fails, so the document
                // stays readable through its original references after a save.
                base.ᜀ(m_cr);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
    {
        // The form is created only when there are fields to add. Reading Form here can itself load
        // a form first.
        if (A_2.Count > 0 && Form == null)
        {
            CreateFormWidget();
        }
        for (int A_3 = 0, A_4 = A_2.Count; A_3 < A_4; A_3++)
        {
            PdfField field = A_2[A_3];
            Form.Fields.ᜀ(field, A_1);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<ContentArray> list)
    {
        PdfPageBase page = Pages.ᜀ(A_0, A_1, list);
        return page;
    }

    internal override PdfForm GetForm()
    {
        // Creates the form if needed, then rereads Form so callers get the cached widget.
        PdfFormWidget form = this.Form as PdfFormWidget;
        if (form == null)
        {
            CreateFormWidget();
        }
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// Page renderers are disposed only on explicit disposal. m_stream is closed only when owned,
    /// m_outputStream is always closed, and the cached references are cleared so later use fails
    /// instead of reading released data.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (m_disposed)
            return;
        m_disposed = true;

        if (disposing && Pages.Count > 0)
        {
            for (int A_0 = 0; A_0 < Pages.Count; A_0++)
            {
                PdfPageBase page = Pages[A_0];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }
        if (m_ownsStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }
        if (m_outputStream != null)
        {
            m_outputStream.Close();
            m_outputStream = null;
        }
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Clears the sections before the base close runs, then disposes this document.
    /// </summary>
    public override void Close(bool A_0)
    {
        m_sections = null;
        base.Close(A_0);
        this.Dispose();
    }

    /// <summary>
    /// A shallow copy: the clone shares m_stream, the cross table and the cached collections, so
    /// disposing either one closes the stream the other reads.
    /// </summary>
    public override object Clone()
    {
        return (this.MemberwiseClone());
    }

    /// <summary>
    /// Ensures the catalog has an Attach dictionary and gives it a fresh Names array. For each
    /// entry in the root Names array, it appends a running offset followed by the element of the
    /// matching page number. Example: FileSpec arrays of 3 and 2 elements give [0, p0, 3, p1].
    /// </summary>
    internal void RebuildPageReferences()
    {
        IStreamWriter array = Catalog.ᜈ("Attach") as IStreamWriter;
        if (array == null)
        {
            array = new IStreamWriter();
            this.Catalog.ᜀ("Attach", array);
        }
        ContentArray names2 = new ContentArray();
        array.ᜀ("Names", names2);
        IStreamWriter root = this.CrossTable.ᜄ(Catalog.ᜈ(PdfNamedAction.b("", 1))) as IStreamWriter;
        ContentArray names1 = root.ᜈ("Names") as ContentArray;
        int length = 0;
        int index = 0;
        while (index < names1.ᜊ())
        {
            // A null page number is replaced by a default PdfPageNumber so that each entry still
            // gets a pair.
            PdfPageNumber pageNumber = m_pageNumbers[index];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();
            names2.ᜃ(new PdfNumber(length));

            PdfReference obj = names1.ᜂ(index) as PdfReference;
            IStreamWriter data = CrossTable.ᜄ(obj) as IStreamWriter;
            ContentArray array1 = data.ᜈ("FileSpec") as ContentArray;
            length += array1.ᜊ();

            names2.ᜃ(((IPdfElement)pageNumber).ᜀ());
            index++;
        }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// The stream must be readable and seekable, since later reads seek freely. Order matters: the
    /// cross table must exist before Security reads it, the catalog must exist before the file
    /// version is read because a catalog Version entry can raise it, and mark info comes last.
    /// </summary>
    private void Load(Stream A_0)
    {
        if (!A_0.CanRead || !A_0.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));

        m_stream = A_0;
        base.ᜀ(new PdfObjectStore());
        m_sections = new PdfSectionCollection(this);
        PdfCrossTableData crossTable = new PdfCrossTableData(A_0, this);
        // When the cross table's ᜍ flag is false, the entries read by a CrossReferenceReader are
        // handed to it before it is installed.
        if (!crossTable.ᜌ().ᜍ)
        {
            CrossReferenceReader reader = new CrossReferenceReader(A_0, crossTable.ᜌ());
            Dictionary<long, CrossReferenceEntry> entries = reader.ᜀ();
            crossTable.ᜌ().ᜀ(entries, crossTable);
        }
        base.ᜀ(crossTable);
        this.m_isEncrypted = Security.ᜀ(ref this.m_password);
        base.ᜀ(this.CreateCatalog());
        this.ReadFileVersion();
        this.ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // TaggedPdf is set only when the trailer's Root dictionary has a MarkInfo entry.
        IStreamWriter m_dictionary = this.CrossTable.ᜊ().ᜈ("Root") as IStreamWriter;
        if (m_dictionary != null && m_dictionary.ᜆ("MarkInfo"))
        {
            PdfBoolean m_bool = m_dictionary.ᜈ("MarkInfo") as PdfBoolean;
            this.FileStructure.TaggedPdf = m_bool.ᜃ();
        }
    }

    private void ReadFileVersion()
    {
        // LoadFile is raised only while the version is assigned during loading, so the setter can
        // tell a load from a later change.
        this.FileStructure.LoadFile = true;
        this.FileStructure.Version = this.GetFileVersion(true);
        this.FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Starts from 1.5. Reading from offset 0, the first string must begin with "1." and the next
    /// string is the value looked up. A catalog Version name, prefixed with "/", replaces that
    /// value when the header value sorts before it. An unknown value keeps 1.5.
    /// </summary>
    private PdfVersion GetFileVersion(bool A_0)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(this.m_stream);
        reader.ᜁ(0L);
        string startxref = reader.ᜂ();
        string VersionText = string.Empty;
        if (this.Catalog != null && this.Catalog.ᜆ("Version"))
        {
            IPdfPrimitive obj = this.Catalog.ᜈ("Version");
            if (obj is PdfReference)
            {
                obj = ((PdfReference)obj).ᜅ();
            }
            VersionText = "/" + (obj as PdfName).ᜅ();
        }

        if (!startxref.StartsWith("1."))
            return version;

        startxref = reader.ᜂ();
        if (startxref == null)
            return version;

        if (VersionText != string.Empty && string.Compare(startxref, VersionText) < 0)
        {
            startxref = VersionText;
        }

        // The lookup table is built once and kept in the static PdfVersionMap.whq for every later
        // call.
        if (PdfVersionMap.whq == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(8);
            versions.Add(PdfNamedAction.b("", 11), 0);
            versions.Add(PdfNamedAction.b("", 11), 1);
            versions.Add(PdfNamedAction.b("", 11), 2);
            versions.Add(PdfNamedAction.b("", 11), 3);
            versions.Add(PdfNamedAction.b("", 11), 4);
            versions.Add(PdfNamedAction.b("", 11), 5);
            versions.Add(PdfNamedAction.b("", 11), 6);
            versions.Add(PdfNamedAction.b("", 11), 7);
            PdfVersionMap.whq = versions;
        }

        int index;
        if (PdfVersionMap.whq.TryGetValue(startxref, out index))
        {
            switch (index)
            {
                case 0:
                    version = PdfVersion.Version1_0;
                    break;

                case 1:
                    version = PdfVersion.Version1_1;
                    break;

                case 2:
                    version = PdfVersion.Version1_2;
                    // Only during loading does a 1.2 file switch off incremental updates; the same
                    // lookup during Save leaves the setting alone.
                    if (A_0)
                    {
                        FileStructure.IncrementalUpdate = false;
                    }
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
        }
        return version;
    }

    /// <summary>
    /// Builds the catalog from the trailer's dictionary and runs DetectModifications on it before
    /// Load installs it.
    /// </summary>
    private ObjectTable CreateCatalog()
    {
        ObjectTable newTrailer = new ObjectTable(this, this.CrossTable.ᜊ());
        PdfObjects.ᜀ(this.CrossTable.ᜊ(), newTrailer);
        this.DetectModifications(newTrailer);
        return newTrailer;
    }

    private void DetectModifications(IStreamWriter A_0)
    {
        // An OutputIntents entry marks the document dirty when its resolved dictionary has
        // OutputIntent or, when the entry is direct, OutputIntent or S.
        if (A_0.ᜆ("OutputIntents"))
        {
            if (A_0.ᜈ("OutputIntents") is PdfReference)
            {
                IStreamWriter ds = (A_0.ᜈ("OutputIntents") as PdfReference).ᜅ() as IStreamWriter;
                if (ds != null && ds.ᜆ("OutputIntent"))
                    Dirty = true;
            }
            else if (A_0.ᜈ("OutputIntents") is IStreamWriter)
            {
                IStreamWriter ds = A_0.ᜈ("OutputIntents") as IStreamWriter;
                if (ds.ᜆ("OutputIntent") || ds.ᜆ("S"))
                    Dirty = true;
            }
        }

        // The second check runs only if the document is not yet dirty and the catalog has the
        // PdfNamedAction.b entry.
        if (Dirty || !A_0.ᜆ(PdfNamedAction.b("", 8)))
            return;

        IStreamWriter dictionary = null;
        if (A_0.ᜈ(PdfNamedAction.b("", 8)) is PdfReference)
            dictionary = (A_0.ᜈ(PdfNamedAction.b("", 8)) as PdfReference).ᜅ() as IStreamWriter;
        else if (A_0.ᜈ(PdfNamedAction.b("", 8)) is IStreamWriter)
            dictionary = A_0.ᜈ(PdfNamedAction.b("", 8)) as IStreamWriter;

        if (dictionary != null
            && (dictionary.ᜆ(PdfNamedAction.b("", 8)) || dictionary.ᜆ(PdfNamedAction.b("", 8))))
            Dirty = true;
    }

    /// <summary>
    /// Returns the catalog's AcroForm dictionary, resolved through any reference, or null when it
    /// is missing or is not a dictionary; the Form getter treats null as no AcroForm.
    /// </summary>
    internal IStreamWriter GetPagesTree()
    {
        ObjectTable catalog = Catalog;
        IStreamWriter m_acroformDict = PdfCrossTableData.ᜂ(catalog.ᜈ("AcroForm")) as IStreamWriter;
        ContentArray fields = new ContentArray();
        if (m_acroformDict != null && m_acroformDict.ᜆ("Fields"))
            fields = m_acroformDict.ᜈ("Fields") as ContentArray;
        if (catalog.ᜆ("AcroForm") && fields.ᜊ() == 0)
            m_acroformDict = PdfCrossTableData.ᜂ(catalog.ᜈ("AcroForm")) as IStreamWriter;
        return m_acroformDict;
    }

    private IStreamWriter GetNamesDictionary()
    {
        IStreamWriter m_namesDictionary = PdfCrossTableData.ᜂ(Catalog.ᜈ("Names")) as IStreamWriter;
        return m_namesDictionary;
    }

    private void WriteDocument(PdfWriter A_0)
    {
        A_0.ᜀ(this);
        // Page references are rebuilt before the cross table is written, so the new Attach data is
        // included in this save.
        if (this.m_pageNumbersChanged)
            this.RebuildPageReferences();
        this.CrossTable.ᜅ(A_0);
        FileStructureWriter structureWriter = new FileStructureWriter(A_0);
        base.ᜀ(structureWriter);
    }

    /// <summary>
    /// Loads the whole of m_stream into one buffer and hands it to the writer, leaving m_stream's
    /// position at the end of what was read.
    /// </summary>
    private void CopyOriginal(PdfWriter A_0)
    {
        long KmBytes = this.m_stream.Length;
        byte[] buffer = new byte[KmBytes];
        this.m_stream.Position = 0L;
        this.m_stream.Read(buffer, 0, (int)(KmBytes));
        A_0.ᜀ(buffer);
    }

    /// <summary>
    /// Reads the whole stream from position 0 into a new array, drops the trailing zero bytes, and
    /// returns a new MemoryStream holding the rest. Example: data ending in 'F', 0, 0 keeps
    /// everything up to the 'F'. The result's position is left at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream A_0)
    {
        byte[] array = new byte[A_0.Length];
        A_0.Position = 0L;
        A_0.Read(array, 0, array.Length);
        int num = array.Length - 1;
        while (array[num] == 0)
        {
            num--;
        }
        byte[] buffer = new byte[num + 1];
        Array.Copy(array, buffer, num + 1);
        array = null;
        MemoryStream ret = new MemoryStream();
        ret.Write(buffer, 0, buffer.Length);
        buffer = null;
        return ret;
    }

    #endregion
}
