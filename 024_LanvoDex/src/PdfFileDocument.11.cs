/*
 * Opens an existing PDF from a file path, byte array or stream, copies its bytes into a new
 * MemoryStream with trailing zero bytes trimmed, and parses that copy in LoadDocument through an
 * object resolver, the security check, the catalog load and the version read. Form, Bookmarks,
 * Attachments, Exporter and ConformanceLevel are built from catalog entries on first read and
 * cached in fields. The signature helpers look up signature fields in the form and check a
 * signature's byte range against the loaded copy. Save either appends to the original bytes, when
 * the security state, the incremental-update flag and the file version allow it, or writes a full
 * copy through a temporary resolver. Dispose releases page renderers and streams, and does so at
 * most once.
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
    /// <summary>
    /// Password handed to Security.dqa by reference during LoadDocument; the constructors that take
    /// a password set it before loading starts.
    /// </summary>
    private string m_userPassword;
    /// <summary>
    /// The private in-memory copy made by CreateStream, never the caller's stream; version reading,
    /// signature checks and incremental saves all read from it, so it has to stay open until
    /// Dispose.
    /// </summary>
    private Stream m_stream;
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    /// <summary>
    /// Guards CollectFormFields so the page scan runs at most once, even when it finds no fields
    /// and m_form stays null.
    /// </summary>
    private bool m_formFieldsCollected;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, Dispose closes m_stream; every public constructor sets it except
    /// PdfFileDocument(Stream, string), and the byte-array overload that chains to that one sets it
    /// afterwards.
    /// </summary>
    private bool m_disposeStream;
    private bool m_disposed;
    /// <summary>
    /// Save target that SaveToFile uses when it cannot write back incrementally; Dispose closes it
    /// and drops it.
    /// </summary>
    private MemoryStream m_memoryStream;
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_password;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Labels added by the PageNumber setter; BuildPageLabels reads them by the position of each
    /// page-tree kid.
    /// </summary>
    private PdfPageNumberCollection m_pageLabels;
    /// <summary>
    /// Set by the first label assignment; WriteDocument rebuilds the page-label entries only while
    /// this is true.
    /// </summary>
    private bool m_hasPageLabels;
    private bool m_isDirty;
    private string m_fileName;
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// Set by Save when it takes the incremental path.
    /// </summary>
    private bool m_savedIncrementally;
    /// <summary>
    /// When set, and the catalog has no fields dictionary, the Form getter creates a new empty form
    /// and links it from the catalog.
    /// </summary>
    private bool m_isFormAttached;
    private PdfDocumentExporter m_exporter;

    internal bool IsDirty
    {
        get { return m_isDirty; }
        set { m_isDirty = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumber; }
        // Each assignment appends to m_pageLabels rather than replacing anything, so two
        // assignments add two labels.
        set
        {
            if (m_pageLabels == null)
            {
                m_pageLabels = new PdfPageNumberCollection();
            }
            m_hasPageLabels = true;
            m_pageLabels.Add(value);
        }
    }

    internal string Password
    {
        get { return m_password; }
        set { m_password = value; }
    }

    /// <summary>
    /// Gets the Attachments assigned to the document level.
    /// </summary>
    /// <value>The Attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built on first read only. An existing catalog dictionary is wrapped and registered
            // with Catalog.apef; otherwise CreateAttachments makes an empty collection and assigns
            // m_attachments itself.
            if (m_attachments == null)
            {
                PdfDictionary attachments = GetAttachmentsDictionary();
                if (attachments == null)
                {
                    CreateAttachments();
                }
                else
                {
                    m_attachments = new PdfAttachmentCollection(attachments, CrossTable);
                    Catalog.apef(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    /// <summary>
    /// Gets or sets the color space of the document.
    /// </summary>
    /// <value>The color space.</value>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value other than GrayScale, RGB or CMYK reads back as RGB. This covers
            // the field's initial value as well.
            if (m_colorSpace != PdfColorSpace.GrayScale &&
                m_colorSpace != PdfColorSpace.RGB &&
                m_colorSpace != PdfColorSpace.CMYK)
            {
                return PdfColorSpace.RGB;
            }
            return m_colorSpace;
        }
        set
        {
            // Applies the same mapping on write, so after any assignment the field holds one of
            // the three supported values.
            if (value == PdfColorSpace.GrayScale ||
                value == PdfColorSpace.RGB ||
                value == PdfColorSpace.CMYK)
            {
                m_colorSpace = value;
            }
            else
            {
                m_colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public bool IsFormAttached
    {
        get { return m_isFormAttached; }
        set { m_isFormAttached = value; }
    }

    /// <summary>
    /// Gets the Acroform of the PDF document.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // Tried in order: wrap an existing fields dictionary; else, when IsFormAttached is
            // set, create a form and link it from the catalog; else scan page annotations once
            // through CollectFormFields. m_form can still be null after all three steps.
            if (m_form == null)
            {
                PdfDictionary fields = GetFieldsDictionary();
                if (fields != null)
                {
                    m_form = new PdfFormWidget(fields, CrossTable);
                    Catalog.apef(m_form);
                }
                else if (IsFormAttached)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.jxf(PdfNamedAction.b("", 16), new PdfReference(m_form));
                    Catalog.apef(m_form);
                }
                if (m_form == null && !m_formFieldsCollected)
                {
                    m_formFieldsCollected = true;
                    CollectFormFields();
                }
                // Only a form wrapped from an existing dictionary is configured here. A PdfBoolean
                // under the entry is passed to bam; a missing entry, or a value of any other type,
                // passes false.
                if (fields != null && m_form != null)
                {
                    if (fields.jxi(PdfNamedAction.b("", 16)) && fields.jwx(PdfNamedAction.b("", 16)) is PdfBoolean)
                    {
                        m_form.bam((fields.jwx(PdfNamedAction.b("", 16)) as PdfBoolean).ablx());
                    }
                    else
                    {
                        m_form.bam(false);
                    }
                }
            }
            return m_form;
        }
    }

    private void CollectFormFields()
    {
        // The collector is a throwaway form, used only to ask its FieldsWidget.ayci whether an
        // annotation yields a field. The real form is created on the first hit, so a document with
        // no such annotations leaves m_form null.
        PdfFormWidget collector = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // Returns with nothing collected while the static PdfPageBase.czl flag is set.
        if (PdfPageBase.czl)
            return;
        for (int i = 0; i < Pages.Count; i++)
        {
            // Only pages of type PdfPageWidget are scanned; every other page type is skipped.
            if (!(Pages[i] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = collector.FieldsWidget.ayci(annotation);
                if (field == null)
                    continue;
                if (m_form == null)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.apef(m_form);
                }
                // The raw annotation and the field built from it are both recorded in the real
                // form.
                m_form.TerminalFields.Add(annotation);
                m_form.FieldsWidget.ayci(field);
            }
        }
    }

    /// <summary>
    /// Gets the Bookmarks of the document.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing catalog entry is resolved, wrapped, and then avrs is called on the new
            // collection. Without that entry, CreateBookmarks adds one, so this getter does not
            // return null.
            if (Catalog.jxi(PdfNamedAction.b("", 8)) && m_bookmarks == null)
            {
                PdfDictionary bookmarks = PdfObjectResolver.ahqn(Catalog.jwx(PdfNamedAction.b("", 8))) as PdfDictionary;
                m_bookmarks = new PdfBookmarkCollection(bookmarks, CrossTable);
                m_bookmarks.avrs();
            }
            if (m_bookmarks == null)
            {
                m_bookmarks = CreateBookmarks();
            }
            return m_bookmarks;
        }
    }

    internal PdfDocumentExporter Exporter
    {
        get
        {
            if (m_exporter == null)
            {
                m_exporter = new PdfDocumentExporter(this);
            }
            return m_exporter;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        set { m_conformanceLevel = value; }
        get
        {
            // A level that was set explicitly, or detected earlier, is returned unchanged;
            // detection runs only while the field is None, and its result is cached in the field.
            if (m_conformanceLevel != PdfConformanceLevel.None)
                return m_conformanceLevel;

            // First pass walks the catalog's intent array. It resolves references for the array
            // and for each element, skips non-dictionary elements, and stops at the first element
            // whose subtype matches.
            IPdfPrimitive outputIntents = Catalog.jwx(PdfNamedAction.b("", 3));
            if (outputIntents is PdfReference)
                outputIntents = ((PdfReference)outputIntents).alpc();
            PdfArray intents = outputIntents as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.apdq(); i++)
                {
                    PdfDictionary intent = intents.apdp(i) as PdfDictionary;
                    if (intent == null && intents.apdp(i) is PdfReference)
                        intent = ((PdfReference)intents.apdp(i)).alpc() as PdfDictionary;
                    if (intent == null)
                        continue;
                    NameToken subtype = intent.jwx(PdfNamedAction.b("", 3)) as NameToken;
                    if (subtype.adtk() == PdfNamedAction.b("", 3))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second level needs a matching subtype plus a matching version string in
                    // the document information dictionary.
                    if (subtype.adtk() == PdfNamedAction.b("", 3) &&
                        DocumentInformation.Dictionary.jxi(PdfNamedAction.b("", 3)))
                    {
                        PdfString version = DocumentInformation.Dictionary.jwx(PdfNamedAction.b("", 3)) as PdfString;
                        if (version.meq() == PdfNamedAction.b("", 3))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // Second pass reads the XMP metadata when there is no intent array, or to confirm an
            // A1B result from the first pass. If no node matches, the level is reset to None,
            // which also discards a first-pass A1B.
            if (intents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string part = PdfNamedAction.b("", 3);
                string conformanceID = PdfNamedAction.b("", 3);
                XmlElement node = DocumentInformation.XmpMetadata.Xmpmeta;
                bool flag = false;
                foreach (XmlNode identifierNode in node.ChildNodes)
                {
                    foreach (XmlNode childnode in identifierNode.ChildNodes)
                    {
                        // A node can match through its attributes, read with Attributes[...], or
                        // further down through child elements, read with the node's indexer.
                        XmlAttribute partAttribute = childnode.Attributes[part];
                        XmlAttribute conformanceAttribute = childnode.Attributes[conformanceID];
                        if (partAttribute != null && conformanceAttribute != null &&
                            partAttribute.Value == PdfNamedAction.b("", 3) &&
                            conformanceAttribute.Value == PdfNamedAction.b("", 3))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                        // The child-element tests run only on nodes whose inner XML contains the
                        // marker text.
                        if (!childnode.InnerXml.Contains(PdfNamedAction.b("", 3)))
                            continue;
                        if (childnode[part] != null && childnode[part].InnerText == PdfNamedAction.b("", 3) &&
                            childnode[conformanceID] != null && childnode[conformanceID].InnerText == PdfNamedAction.b("", 3))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                        if (childnode[part] != null && childnode[part].InnerText == PdfNamedAction.b("", 3) &&
                            childnode[conformanceID] != null && childnode[conformanceID].InnerText == PdfNamedAction.b("", 3))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            flag = true;
                            break;
                        }
                    }
                    // Stops the outer loop as well once any inner node has set the level.
                    if (flag)
                        break;
                }
                if (!flag)
                    m_conformanceLevel = PdfConformanceLevel.None;
            }
            return m_conformanceLevel;
        }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get { return base.DocumentInformation; }
    }

    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }

    #region constructors
    /// <summary>
    /// constructor to open a PDF file
    /// </summary>
    /// <param name="filename">file name</param>
    public PdfFileDocument(string filename)
        : this(UseFileStream(filename), true)
    {
        // UseFileStream's stream is copied and then disposed by the chained constructor, because
        // close is true; this flag lets Dispose close the copy.
        m_disposeStream = true;
        m_fileName = filename;
    }

    /// <summary>
    /// constructor to open a PDF file with password support
    /// </summary>
    /// <param name="filename">PDF file name.</param> 
    /// <param name="userPassword">The password of the document.</param>
    public PdfFileDocument(string filename, string userPassword)
        : this(UseFileStream(filename), userPassword, true)
    {
        m_disposeStream = true;
        Password = userPassword;
        m_fileName = filename;
    }

    /// <summary>
    /// constructor to open a PDF file
    /// </summary>
    /// <param name="buffer">PDF file data.</param>
    public PdfFileDocument(byte[] buffer)
        : this(UseByteArray(buffer), true)
    {
        m_disposeStream = true;
    }

    /// <summary>
    /// constructor to open a PDF file with password support
    /// </summary>
    /// <param name="buffer">PDF file data.</param>
    /// <param name="userPassword">The password of the document.</param>
    public PdfFileDocument(byte[] buffer, string userPassword)
        : this(UseByteArray(buffer), userPassword)
    {
        Password = userPassword;
        m_disposeStream = true;
    }

    internal PdfFileDocument(Stream stream, bool close)
    {
        // Created before the null check, so it exists even when the constructor throws.
        m_memoryStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");

        // Loading works on a private copy, which is why the caller's stream can be disposed right
        // away when close is true.
        Stream currentStream = CreateStream(stream);

        if (close)
            stream.Dispose();
        LoadDocument(currentStream);
    }

    internal PdfFileDocument(Stream stream, string userPassword, bool close)
    {
        m_memoryStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream currentStream = CreateStream(stream);

        // The copy is already complete, so disposing the caller's stream here does not affect
        // loading.
        if (close)
            stream.Dispose();
        m_userPassword = userPassword;
        LoadDocument(currentStream);
    }

    /// <summary>
    /// constructor to open a PDF file from a stream object
    /// </summary>
    /// <param name="stream">Stream object contains PDF file.</param>
    public PdfFileDocument(Stream stream)
    {
        m_memoryStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream currentStream = CreateStream(stream);

        // The caller's stream is not disposed by this overload; only the copy is tied to the
        // document.
        LoadDocument(currentStream);
        m_disposeStream = true;
    }

    /// <summary>
    /// constructor to open a PDF file from a stream object with password support
    /// </summary>
    /// <param name="stream">Stream object contains PDF file.</param> 
    /// <param name="userPassword">The password of the document.</param>
    public PdfFileDocument(Stream stream, string userPassword)
    {
        m_memoryStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (userPassword == null)
            throw new ArgumentNullException("stream");
        // Stored before loading so that LoadDocument can pass it to Security.dqa.
        m_userPassword = userPassword;
        Stream currentStream = CreateStream(stream);

        LoadDocument(currentStream);
    }

    #endregion

    ~PdfFileDocument()
    {
        // Runs Dispose(false), which skips the page renderers but still closes the streams.
        Dispose(false);
    }

    private static Stream UseFileStream(string filename)
    {
        FileInfo fileInfo;
        bool ToCopyToMemory;
        FileStream inputFile;

        if (filename == null)
            throw new ArgumentNullException("filename");

        // A missing file raises ArgumentException rather than FileNotFoundException.
        if (!File.Exists(filename))
        {
            throw new ArgumentException("File not found.", "filename");
        }

        fileInfo = new FileInfo(filename);
        // A read-only file is opened directly with OpenRead. Any other file is first opened with
        // shared read access, and on an IOException OpenRead is tried instead.
        ToCopyToMemory = ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0);

        if (ToCopyToMemory)
        {
            return fileInfo.OpenRead();
        }

        try
        {
            inputFile = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            inputFile = fileInfo.OpenRead();
        }

        return inputFile;
    }

    private static Stream UseByteArray(byte[] buffer)
    {
        MemoryStream stream;

        if (buffer == null)
            throw new ArgumentNullException("buffer");

        // Wraps the caller's buffer. The constructor then copies it through CreateStream, so later
        // changes to the buffer do not reach the document.
        stream = new MemoryStream(buffer);
        return stream;
    }

    public void SaveToFile()
    {
        // Rewinds m_stream first; a non-writable stream throws before anything is written.
        m_stream.Position = 0;
        if (!m_stream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 6));

        PdfWriter writer = new PdfWriter(m_stream);
        try
        {
            // Same incremental condition as Save, plus a writable stream. In that case writer.afbu
            // is called with 0 and the document is saved back into m_stream.
            if (Security.Enabled == m_isEncrypted &&
                (!m_isEncrypted || !Security.Encryptor.aqut()) &&
                FileStructure.IncrementalUpdate &&
                m_stream.CanWrite)
            {
                writer.afbu(0L);
                Save(m_stream);
            }
            else
            {
                // Otherwise the document is saved to m_memoryStream. When a file name is known,
                // the bytes of m_stream are then written from the start of that file, opened with
                // FileMode.Open and write access.
                Save(m_memoryStream);
                if (!string.IsNullOrEmpty(m_fileName))
                {
                    FileStream inputFile = new FileStream(m_fileName, FileMode.Open, FileAccess.Write);
                    try
                    {
                        int length = (int)m_stream.Length;
                        m_stream.Position = 0;
                        byte[] incData = new byte[length];
                        m_stream.Read(incData, 0, length);
                        inputFile.Write(incData, 0, length);
                        inputFile.Flush();
                    }
                    finally
                    {
                        // The file handle is released even if the read or the write throws.
                        if (inputFile != null)
                        {
                            inputFile.Dispose();
                        }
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

    public void EnsureFormCatalog()
    {
        // Does nothing when a form is already cached. Otherwise it creates an empty form, links it
        // from the catalog by reference and registers it with apef, the same steps the
        // IsFormAttached branch of Form takes.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.jxf(PdfNamedAction.b("", 9), new PdfReference(m_form));
            Catalog.apef(m_form);
        }
    }

    /// <summary>
    /// Verifies the signature in the specified form field.
    /// </summary>
    /// <param name="sigFieldName">Name of the signature field to verify.</param>
    /// <returns></returns>
    internal override bool VerifySignature(string sigFieldName)
    {
        // A null or empty name, a form without fields and an unknown field name all throw. False
        // comes back only when the field has no signature dictionary or the check fails.
        if (sigFieldName == null || sigFieldName == "")
            throw new ArgumentException("sigFieldName");
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw (new ApplicationException("Invalid document."));
        }
        PdfSignatureFieldWidget field = FindSignatureField(form, sigFieldName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 19), sigFieldName));
        }
        PdfDictionary sigField = field.Dictionary;
        bool verified;
        try
        {
            // The signature value may be a reference or a direct dictionary; both are resolved to
            // a dictionary.
            PdfDictionary signature = sigField.jwx(PdfNamedAction.b("", 19)) is PdfReference
                ? ((PdfReference)sigField.jwx(PdfNamedAction.b("", 19))).alpc() as PdfDictionary
                : sigField.jwx(PdfNamedAction.b("", 19)) as PdfDictionary;
            if (signature == null)
            {
                return false;
            }
            PdfArray byteRange = signature.jwx(PdfNamedAction.b("", 19)) as PdfArray;
            byte[] signedData = ReadByteRange(byteRange);
            // The cryptographic check runs over the bytes the byte range selects from the loaded
            // copy.
            bool isValid = PdfSignatureUtil.ped(signature).__nef2d127de37b942baad06145(signedData);
            if (isValid)
            {
                // A valid signature also has to reach the end of the file. For a byte range of 0,
                // 100, 300, 50 the end is 300 + 50 = 350, and any stream length other than 350,
                // such as after appended changes, turns the result false.
                int signedEnd = 0;
                if (byteRange.apdq() >= 2)
                {
                    int byteRangeStart = (byteRange.apdp(byteRange.apdq() - 2) as IntegerToken).adsy();
                    int byteRangeLen = (byteRange.apdp(byteRange.apdq() - 1) as IntegerToken).adsy();
                    signedEnd = byteRangeStart + byteRangeLen;
                }
                if (m_stream.Length != signedEnd)
                {
                    isValid = false;
                }
            }
            verified = isValid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), sigFieldName));
        }
        return verified;
    }

    internal bool HasInvalidSignature(string sigFieldName)
    {
        // Passes on every exception from VerifySignature, so an unknown field throws here instead
        // of returning true.
        return !this.VerifySignature(sigFieldName);
    }

    /// <summary>
    /// Gets the signature field with the given name.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
    {
        // Non-signature fields are skipped. A field matches first by Signature.SignatureName and
        // then by a string entry in its dictionary, and the first field that matches either way is
        // returned.
        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;
            PdfDictionary dictionary = signatureField.Dictionary;
            if (signatureField.Signature != null && signatureField.Signature.SignatureName == name)
                return signatureField;
            if (dictionary == null)
                continue;
            if (dictionary.jwx(PdfNamedAction.b("", 7)) == null)
                continue;
            if ((dictionary.jwx(PdfNamedAction.b("", 7)) as PdfString).meq() == name)
                return signatureField;
        }
        return null;
    }

    internal bool ValidateSignatureFields()
    {
        // Returns true as soon as any signature field holds an array containing a dictionary whose
        // entry equals a particular string. Failing that, the result depends on whether a catalog
        // dictionary exists and contains a particular key.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 12));
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDic = field.Dictionary;
            if (!fieldDic.jxi(PdfNamedAction.b("", 12)))
                continue;
            PdfArray references = PdfObjectResolver.ahqn(fieldDic.jwx(PdfNamedAction.b("", 12))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jxi(PdfNamedAction.b("", 12)) &&
                    (PdfObjectResolver.ahqn(reference.jwx(PdfNamedAction.b("", 12))) as PdfString).meq() == PdfNamedAction.b("", 12))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfObjectResolver.ahqn(Catalog.jwx(PdfNamedAction.b("", 12))) as PdfDictionary;
        if (permissions == null || !permissions.jxi(PdfNamedAction.b("", 12)))
            return false;
        return true;
    }

    internal void RemoveSignatureFields()
    {
        // Applies the same field and array test as ValidateSignatureFields, but removes each
        // matching field from FieldsWidget instead of returning. It then removes a key from a
        // catalog dictionary with jxj.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 15));
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDic = field.Dictionary;
            if (!fieldDic.jxi(PdfNamedAction.b("", 15)))
                continue;
            PdfArray references = PdfObjectResolver.ahqn(fieldDic.jwx(PdfNamedAction.b("", 15))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jxi(PdfNamedAction.b("", 15)) &&
                    (PdfObjectResolver.ahqn(reference.jwx(PdfNamedAction.b("", 15))) as PdfString).meq() == PdfNamedAction.b("", 15))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary permissions = PdfObjectResolver.ahqn(Catalog.jwx(PdfNamedAction.b("", 15))) as PdfDictionary;
        if (permissions.jxi(PdfNamedAction.b("", 15)))
            permissions.jxj(PdfNamedAction.b("", 15));
    }

    internal byte[] GetSignatureContents(string sigFieldName)
    {
        // Returns null when no signature dictionary is found, when its entry is PdfNull, or when
        // extraction throws. The name checks in FindSignatureDictionary can still throw.
        PdfDictionary signature = FindSignatureDictionary(sigFieldName);
        if (signature == null)
            return null;
        try
        {
            IPdfPrimitive contents = signature.jwx(PdfNamedAction.b("", 8));
            if (contents is PdfNull)
                return null;
            return PdfSignatureUtil.ped(signature).__n19581e27de7ced00ff1ce50b();
        }
        catch
        {
            return null;
        }
    }

    internal byte[] GetSignatureData(string sigFieldName)
    {
        PdfDictionary signature = FindSignatureDictionary(sigFieldName);
        if (signature == null)
            return null;
        byte[] data;
        try
        {
            // Unlike GetSignatureContents, a failure here, such as an entry that is not a
            // PdfString, surfaces as an ArgumentException rather than as null.
            data = (signature.jwx(PdfNamedAction.b("", 0)) as PdfString).mev();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 0), sigFieldName));
        }
        return data;
    }

    internal PdfDictionary FindSignatureDictionary(string sigFieldName)
    {
        if (sigFieldName == null || sigFieldName == "")
            throw new ArgumentException(PdfNamedAction.b("", 5));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 5));
        // Compares a string entry of each signature field with the name, and on a match returns
        // the field's value dictionary, following a reference when needed. Returns null when no
        // field matches.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDic = field.Dictionary;
            if (fieldDic == null)
                continue;
            if (fieldDic.jwx(PdfNamedAction.b("", 5)) == null)
                continue;
            if ((fieldDic.jwx(PdfNamedAction.b("", 5)) as PdfString).meq() != sigFieldName)
                continue;
            if (fieldDic.jwx(PdfNamedAction.b("", 5)) is PdfReference)
                return ((PdfReference)fieldDic.jwx(PdfNamedAction.b("", 5))).alpc() as PdfDictionary;
            return fieldDic.jwx(PdfNamedAction.b("", 5)) as PdfDictionary;
        }
        return null;
    }

    private byte[] ReadByteRange(PdfArray byteRange)
    {
        // First pass checks every start and length pair against the stream length and sums the
        // lengths, so the result array is sized exactly. For 0, 100, 300, 50 on a 350-byte stream
        // both pairs pass and total is 150.
        long streamLength = m_stream.Length;
        long total = 0;
        // Pairs are counted as Count / 2, so an odd trailing element is ignored.
        for (int i = 0; i < byteRange.apdq() / 2; i++)
        {
            long start = (byteRange.apdp(2 * i) as IntegerToken).adsy();
            long length = (byteRange.apdp(2 * i + 1) as IntegerToken).adsy();
            if (start < 0 || length < 0 || start + length > streamLength)
                throw new PdfException("Invalid signature byte range.");
            total += length;
            if (total > streamLength)
                throw new PdfException("Invalid signature byte range.");
        }
        byte[] result = new byte[total];
        int offset = 0;
        // Second pass copies the bytes of each pair into the result through ReadBytes.
        for (int i = 0; i < byteRange.apdq() / 2; i++)
        {
            ReadBytes(result, (byteRange.apdp(2 * i) as IntegerToken).adsy(), offset, (byteRange.apdp(2 * i + 1) as IntegerToken).adsy());
            offset = (byteRange.apdp(2 * i + 1) as IntegerToken).adsy();
        }
        return result;
    }

    private int ReadBytes(byte[] buffer, int start, int offset, int count)
    {
        // Saves and restores the stream position, so the position is the same after the call as
        // before it. Returns the count that Read actually delivered.
        long position = m_stream.Position;
        m_stream.Seek(start, SeekOrigin.Begin);
        int read = m_stream.Read(buffer, offset, count);
        m_stream.Seek(position, SeekOrigin.Begin);
        return read;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with an empty one and hooks it into the catalog through
        // apep, apei and srj.
        m_attachments = new PdfAttachmentCollection();
        Catalog.apep();
        Catalog.apei().srj(m_attachments);
        return m_attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces the cached collection and points a catalog entry at it by reference.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.jxf(PdfNamedAction.b("", 10), new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        PdfWriter writer = new PdfWriter(stream);
        try
        {
            // cwj runs before either save path is chosen.
            cwj();
            // Incremental path. It needs the security state to match the loaded one, no aqut
            // result from an existing encryptor, IncrementalUpdate on, and a file version
            // unchanged since loading. The original bytes are written first and the document is
            // written after them.
            if (Security.Enabled == m_isEncrypted &&
                (!m_isEncrypted || !Security.Encryptor.aqut()) &&
                FileStructure.IncrementalUpdate &&
                GetFileVersion(false) == FileStructure.Version)
            {
                WriteOriginalContent(writer);
                m_savedIncrementally = true;
                WriteDocument(writer);
                return;
            }

            // Full rewrite. A new resolver built from the old one's ahql and ahqs results stands
            // in as CrossTable during the write, and entries of the old ahqp dictionary whose
            // lowercased key matches are copied into the new one.
            PdfObjectResolver crossTable = CrossTable;
            this.cvu(new PdfObjectResolver(crossTable.ahql(), crossTable.ahqs()));
            CrossTable.ahqn(this);
            if (crossTable.ahqp() != null)
            {
                foreach (KeyValuePair<NameToken, IPdfPrimitive> obj in crossTable.ahqp().jxh())
                {
                    if (obj.Key != null && obj.Key.adtk().ToLower() == PdfNamedAction.b("", 15))
                        CrossTable.ahqp().jxh().Add(obj.Key, obj.Value);
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // The original resolver is restored even if writing throws, so the loaded document
                // remains usable after Save.
                this.cvu(crossTable);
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

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase m_firstpage,
                              List<PdfField> fields)
    {
        // A form catalog is created only when there is at least one field to add. Each field is
        // then added with bbf against m_firstpage.
        if (fields.Count > 0 && this.Form == null)
            EnsureFormCatalog();
        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField fieldWidget = fields[i];
            this.Form.Fields.bbf(fieldWidget, m_firstpage);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase pageToClone, List<PdfArray> AssignedAnnotations)
    {
        // Pages.Add appends the copy of the page to this document, and that new page is returned.
        PdfPageBase lastPage = Pages.Add(doc, pageToClone, AssignedAnnotations);
        return lastPage;
    }

    internal override PdfForm GetForm()
    {
        // Ensures a form exists, then reads Form again so that the cached m_form is what gets
        // returned.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            EnsureFormCatalog();
        return Form;
    }

    public override void Dispose2()
    {
        // Public disposal path: full cleanup, then the finalizer is suppressed.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // The flag is set before any cleanup, so a second call, or the finalizer after Dispose2,
        // returns at once.
        if (m_disposed)
            return;
        m_disposed = true;

        // Page renderers are released only on explicit disposal, not from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }

        // The loaded copy is closed only when m_disposeStream is set; the reference to it is
        // cleared in every case.
        if (m_disposeStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }

        if (m_memoryStream != null)
        {
            m_memoryStream.Close();
            m_memoryStream = null;
        }
        // Cleared so that the cached getters cannot hand back objects from a disposed document.
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Closes document, releases all resources captured by document.
    /// </summary>
    public override void Close(bool saveChanges)
    {
        // Sections are cleared before base.Close runs, and Dispose follows.
        m_sections = null;
        base.Close(saveChanges);
        Dispose();
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public override object Clone()
    {
        // Shallow copy: the clone shares streams, the catalog and every cached collection with
        // this instance, so disposing one closes the streams of both.
        return this.MemberwiseClone();
    }

    internal void BuildPageLabels()
    {
        // Reuses the catalog's page-label dictionary, or creates it, and puts a new number array
        // into it on every call, so repeated saves do not duplicate entries.
        PdfDictionary pageLabels = Catalog.jwx(PdfNamedAction.b("", 13)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.jww(PdfNamedAction.b("", 13), pageLabels);
        }
        PdfArray nums = new PdfArray();
        pageLabels.jww(PdfNamedAction.b("", 13), nums);
        IPdfPrimitive pagesReference = Catalog.jwx(PdfNamedAction.b("", 13));
        PdfDictionary pages = CrossTable.ahqu(pagesReference) as PdfDictionary;
        PdfArray kids = pages.jwx(PdfNamedAction.b("", 13)) as PdfArray;
        // Each page-tree kid adds one pair: its starting page index, then the label at the same
        // position in m_pageLabels. With kids holding 3 and 2 pages, the starts are 0 and 3.
        int pageStartIndex = 0;
        for (int i = 0; i < kids.apdq(); i++)
        {
            PdfPageNumber pageNumber = m_pageLabels[i];
            // A missing label becomes a default PdfPageNumber.
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            nums.Add(new IntegerToken(pageStartIndex));
            PdfReference kidReference = kids.apdp(i) as PdfReference;
            PdfDictionary kid = CrossTable.ahqu(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.jwx(PdfNamedAction.b("", 13)) as PdfArray;
            pageStartIndex += kidPages.apdq();
            nums.Add(((PdfElementWrapper)pageNumber).__n6b86b273ff34fce19d6b804e());
        }
    }

    private void LoadDocument(Stream stream)
    {
        // Needs a readable, seekable stream; the MemoryStream from CreateStream meets both.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));

        m_stream = stream;
        // cvu is called first with an empty xref table, then with the resolver, then with the
        // catalog. Security.dqa, LoadCatalog and ReadFileVersion run only after the resolver has
        // been passed in.
        PdfXrefTable xrefTable = new PdfXrefTable();
        this.cvu(xrefTable);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(stream, this);
        // When gxu is false on the resolver's ahqk result, a parser reads the entries from the
        // stream and they are handed back through gyd.
        if (!crossTable.ahqk().gxu)
        {
            PdfParser parser = new PdfParser(stream, crossTable.ahqk());
            Dictionary<long, PdfXrefIndex.PdfXrefEntry> entries = parser.gzc();
            crossTable.ahqk().gyd(entries, crossTable);
        }
        this.cvu(crossTable);
        // dqa receives the password by reference, and its result becomes IsEncrypted.
        m_isEncrypted = Security.dqa(ref m_userPassword);
        this.cvu(LoadCatalog());
        ReadFileVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // TaggedPdf is set only when the entry is a dictionary containing the key; the value is
        // read as a PdfBoolean.
        PdfDictionary markInfo = CrossTable.ahqh().jwx(PdfNamedAction.b("", 6)) as PdfDictionary;
        if (markInfo != null && markInfo.jxi(PdfNamedAction.b("", 6)))
        {
            PdfBoolean marked = markInfo.jwx(PdfNamedAction.b("", 6)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.ablx();
        }
    }

    private void ReadFileVersion()
    {
        // LoadFile is raised only around the GetFileVersion(true) call.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetFileVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetFileVersion(bool loading)
    {
        // Stays at 1.5 when the header is missing or not recognised.
        PdfVersion version = PdfVersion.Version1_5;
        PdfTokenReader reader = new PdfTokenReader(m_stream);
        // Reading starts at offset 0 of m_stream, so the header is the first token read.
        reader.afcb(0L);
        string header = reader.afcd();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.jxi(PdfNamedAction.b("", 19)))
        {
            IPdfPrimitive value = Catalog.jwx(PdfNamedAction.b("", 19));
            if (value is PdfReference)
                value = ((PdfReference)value).alpc();
            catalogVersion = string.Concat(PdfNamedAction.b("", 19), (value as NameToken).adtk());
        }
        if (!header.StartsWith(PdfNamedAction.b("", 19)))
            return version;
        // The version token follows the header marker.
        header = reader.afcd();
        if (header == null)
            return version;
        // A catalog version that sorts after the header under string.Compare replaces it, so the
        // later of the two versions is used.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

        if (header == PdfNamedAction.b("", 19))
            version = PdfVersion.Version1_0;
        else if (header == PdfNamedAction.b("", 19))
            version = PdfVersion.Version1_1;
        else if (header == PdfNamedAction.b("", 19))
        {
            version = PdfVersion.Version1_2;
            // Only the 1.2 case turns incremental updates off, and only while loading.
            if (loading)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == PdfNamedAction.b("", 19))
            version = PdfVersion.Version1_3;
        else if (header == PdfNamedAction.b("", 19))
            version = PdfVersion.Version1_4;
        else if (header == PdfNamedAction.b("", 19))
            version = PdfVersion.Version1_5;
        else if (header == PdfNamedAction.b("", 19))
            version = PdfVersion.Version1_6;
        else if (header == PdfNamedAction.b("", 19))
            version = PdfVersion.Version1_7;
        return version;
    }

    private PdfRootObject LoadCatalog()
    {
        // Wraps the resolver's ahqh dictionary in a PdfRootObject, registers the pair with
        // PdfObjects.jxy, and lets CheckCatalogEntries set IsDirty.
        PdfRootObject catalog = new PdfRootObject(this, CrossTable.ahqh());
        PdfObjects.jxy(CrossTable.ahqh(), catalog);
        CheckCatalogEntries(catalog);
        return catalog;
    }

    private void CheckCatalogEntries(PdfDictionary catalog)
    {
        // First check: a catalog entry, direct or by reference, whose dictionary holds certain
        // keys marks the document dirty.
        if (catalog.jxi(PdfNamedAction.b("", 18)))
        {
            if (catalog.jwx(PdfNamedAction.b("", 18)) is PdfReference)
            {
                PdfReference reference = catalog.jwx(PdfNamedAction.b("", 18)) as PdfReference;
                PdfDictionary entry = reference.alpc() as PdfDictionary;
                if (entry != null && entry.jxi(PdfNamedAction.b("", 18)))
                    IsDirty = true;
            }
            else if (catalog.jwx(PdfNamedAction.b("", 18)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.jwx(PdfNamedAction.b("", 18)) as PdfDictionary;
                if (entry.jxi(PdfNamedAction.b("", 18)) || entry.jxi(PdfNamedAction.b("", 18)))
                    IsDirty = true;
            }
        }

        // The second check runs only when the first left IsDirty false and the catalog has the
        // entry.
        if (IsDirty || !catalog.jxi(PdfNamedAction.b("", 18)))
            return;

        if (catalog.jwx(PdfNamedAction.b("", 18)) is PdfReference)
        {
            PdfReference reference = catalog.jwx(PdfNamedAction.b("", 18)) as PdfReference;
            PdfDictionary entry = reference.alpc() as PdfDictionary;
            if (entry != null && (entry.jxi(PdfNamedAction.b("", 18)) || entry.jxi(PdfNamedAction.b("", 18))))
                IsDirty = true;
        }
        else if (catalog.jwx(PdfNamedAction.b("", 18)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.jwx(PdfNamedAction.b("", 18)) as PdfDictionary;
            if (entry.jxi(PdfNamedAction.b("", 18)) || entry.jxi(PdfNamedAction.b("", 18)))
                IsDirty = true;
        }
    }

    internal PdfDictionary GetFieldsDictionary()
    {
        PdfRootObject catalog = Catalog;
        // Starts from a catalog entry. When it is missing or its array is empty, and the catalog
        // has the entry, that entry is resolved again and returned.
        PdfDictionary form = PdfObjectResolver.ahqn(catalog.jwx(PdfNamedAction.b("", 15))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (form != null && form.jxi(PdfNamedAction.b("", 15)))
        {
            fields = form.jwx(PdfNamedAction.b("", 15)) as PdfArray;
        }
        if (catalog.jxi(PdfNamedAction.b("", 15)) && fields.apdq() == 0)
        {
            form = PdfObjectResolver.ahqn(catalog.jwx(PdfNamedAction.b("", 15))) as PdfDictionary;
        }
        return form;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfRootObject catalog = Catalog;
        // Null when the entry is absent or does not resolve to a dictionary; in that case
        // Attachments creates a new collection.
        PdfDictionary attachments = PdfObjectResolver.ahqn(catalog.jwx(PdfNamedAction.b("", 17))) as PdfDictionary;
        return attachments;
    }

    private void WriteDocument(PdfWriter writer)
    {
        // Writes the document body, then the page labels if any were set, then calls ahqq on
        // CrossTable, and finally passes a trailer writer to cvu.
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (m_hasPageLabels)
        {
            BuildPageLabels();
        }
        CrossTable.ahqq(writer);
        PdfTrailerWriter trailer = new PdfTrailerWriter(writer);
        this.cvu(trailer);
    }

    private void WriteOriginalContent(PdfWriter writer)
    {
        // Copies the whole loaded stream into the writer and leaves m_stream positioned at its
        // end.
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(data, 0, (int)length);
        writer.afbt(data);
    }

    private Stream CreateStream(Stream stream)
    {
        // Reads the whole input from position 0, drops trailing zero bytes, and returns a new
        // MemoryStream holding the rest, positioned at its end. For the bytes 7, 9, 0, 0 the
        // result holds 7, 9.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int end = data.Length - 1;
        while (data[end] == 0)
        {
            end--;
        }
        byte[] trimmed = new byte[end + 1];
        Array.Copy(data, trimmed, end + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
