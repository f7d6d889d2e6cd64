/*
 * Opens an existing PDF from a path, a byte array or a stream. It copies the bytes into a private
 * MemoryStream, dropping trailing zero bytes, and Load then builds the cross-reference resolver,
 * the encryption state, the catalog, the version and the tagged flag from that copy, in that
 * order. Form, bookmarks, attachments and conformance level are built on first access and cached
 * in fields. Saving either appends new objects after the original bytes or rewrites the whole
 * document through a temporary resolver that is swapped back afterwards. Signature helpers find
 * signature fields through Form and read signed byte ranges directly from the working stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Widget;
using LanvoDex.Bookmarks;
using LanvoDex.Attachments;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Actions;

internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Passed by ref into the security check during Load, so that check may replace the value the
    /// caller supplied.
    /// </summary>
    private string m_decryptionPassword;
    /// <summary>
    /// The private MemoryStream copy made by CopyTrimmedStream, not the caller's stream; signature
    /// checks, version reads and saving all read from it.
    /// </summary>
    private Stream m_stream;
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    /// <summary>
    /// Set before the one-time page scan in the Form getter so a document without fields is not
    /// scanned again on every access.
    /// </summary>
    private bool m_formFieldsLoaded;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// Decides whether ReleaseResources closes m_stream.
    /// </summary>
    private bool m_ownsStream;
    private bool m_isDisposed;
    /// <summary>
    /// Target of the full rewrite in SaveToFile when an append is not possible; it is closed and
    /// set to null on disposal.
    /// </summary>
    private MemoryStream m_saveBuffer = new MemoryStream();
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_password;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Set by the PageNumbering setter; WriteDocument rebuilds page labels only when this is true.
    /// </summary>
    private bool m_pageNumbersChanged;
    private bool m_hasExtendedCatalogEntries;
    private string m_filePath;
    /// <summary>
    /// Cache for the ConformanceLevel getter; None means "not known yet", so a None result is
    /// computed again on the next read.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;
    private bool m_isLoaded;
    private OptionalContentManager m_documentStructure;

    internal bool HasExtendedCatalogEntries
    {
        get
        {
            return m_hasExtendedCatalogEntries;
        }
        set
        {
            m_hasExtendedCatalogEntries = value;
        }
    }

    /// <summary>
    /// The setter does not replace anything: each assignment appends to m_pageNumbers, creating the
    /// collection on first use, and BuildPageReferences later pairs the i-th appended value with
    /// the i-th kid of the page tree.
    /// </summary>
    public override PdfPageNumber PageNumbering
    {
        get
        {
            return m_pageNumber;
        }
        set
        {
            if (m_pageNumbers == null)
            {
                m_pageNumbers = new PdfPageNumberCollection();
            }
            m_pageNumbersChanged = true;
            m_pageNumbers.Add(value);
        }
    }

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
    /// Gets the document file attachments.
    /// </summary>
    /// <value>The document file attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built only once. With no existing dictionary, CreateAttachments makes an empty
            // collection; otherwise the existing dictionary is wrapped and the collection is
            // handed to the catalog.
            if (m_attachments == null)
            {
                PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
                if (attachmentsDictionary == null)
                {
                    CreateAttachments();
                }
                else
                {
                    m_attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    Catalog.ᜀ(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB. For
            // example, a value outside those three set here is stored as RGB by the setter as
            // well.
            if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
            {
                return m_colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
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

    /// <summary>
    /// The Form getter reads this to decide whether a loaded document without a form dictionary
    /// gets a new, empty form registered in the catalog.
    /// </summary>
    public bool IsLoaded
    {
        get
        {
            return m_isLoaded;
        }
        set
        {
            m_isLoaded = value;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // Resolution order: the cached form, then the dictionary from GetPageTreeRoot, then a
            // new empty form when IsLoaded is true, and finally a one-time scan of page
            // annotations.
            if (m_form != null)
            {
                return m_form;
            }
            PdfDictionary formDictionary = GetPageTreeRoot();
            if (formDictionary != null)
            {
                m_form = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.ᜀ(m_form);
            }
            else if (IsLoaded)
            {
                m_form = new PdfFormWidget(CrossTable);
                Catalog.ᜁ(PdfNamedAction.b("", 12), new PdfReference(m_form));
                Catalog.ᜀ(m_form);
            }
            // Reached only when neither earlier branch produced a form; LoadFormFieldsFromPages
            // may still leave m_form null if no annotation becomes a field.
            if (m_form == null && !m_formFieldsLoaded)
            {
                m_formFieldsLoaded = true;
                LoadFormFieldsFromPages();
            }
            // The boolean passed to m_form.ᜄ comes from the form dictionary when that entry exists
            // and is a PdfBoolean; otherwise false is passed, so the form never keeps an earlier
            // value.
            if (formDictionary != null && m_form != null)
            {
                if (formDictionary.ᜆ(PdfNamedAction.b("", 12)) && formDictionary.ᜈ(PdfNamedAction.b("", 12)) is PdfBoolean)
                {
                    m_form.ᜄ((formDictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfBoolean).ᜃ());
                }
                else
                {
                    m_form.ᜄ(false);
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// Turns page annotations into form fields when the catalog yields no form dictionary. A
    /// scratch PdfFormWidget does the conversion, and the real form is created only when the first
    /// annotation actually yields a field, so pages without field annotations leave m_form null.
    /// </summary>
    private void LoadFormFieldsFromPages()
    {
        PdfFormWidget pageForm = new PdfFormWidget(CrossTable);
        // When the static PdfPageBase.eer flag is set, no page is scanned at all.
        if (PdfPageBase.eer)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            // Pages that are not PdfPageWidget instances have no TerminalAnnotation list to scan
            // and are skipped.
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                PdfField field = pageForm.FieldsWidget.ᜀ(annotation);
                if (field == null)
                {
                    continue;
                }
                if (m_form == null)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.ᜀ(m_form);
                }
                // Each recognised annotation is recorded both as a terminal field dictionary and
                // as a field object on the form.
                m_form.TerminalFields.Add(annotation);
                m_form.FieldsWidget.ᜀ(field);
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // Built once: an existing catalog entry is resolved and wrapped, and ᜈ is run on the
            // new collection; without the entry, CreateBookmarks makes an empty collection and
            // registers it in the catalog.
            if (m_bookmarks == null)
            {
                if (Catalog.ᜆ(PdfNamedAction.b("", 12)))
                {
                    PdfDictionary outlines = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 12))) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.ᜈ();
                }
                else
                {
                    m_bookmarks = CreateBookmarks();
                }
            }
            return m_bookmarks;
        }
    }

    internal OptionalContentManager DocumentStructure
    {
        get
        {
            // Created on first access and reused afterwards; it receives this document in its
            // constructor.
            if (m_documentStructure == null)
            {
                m_documentStructure = new OptionalContentManager(this);
            }
            return m_documentStructure;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Any cached level other than None is returned without reading the file again.
            if (m_conformanceLevel != PdfConformanceLevel.None)
            {
                return m_conformanceLevel;
            }
            PdfObject outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 6));
            if (outputIntents is PdfReference)
            {
                // The output intents entry may be stored directly or as a reference; both end up
                // as the same PdfArray check.
                outputIntents = (outputIntents as PdfReference).ᜅ();
            }
            PdfArray intents = outputIntents as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.ᜊ(); i++)
                {
                    PdfDictionary intent = intents.ᜂ(i) as PdfDictionary;
                    // Array items can also be direct dictionaries or references, and items that
                    // resolve to neither are skipped.
                    if (intent == null && intents.ᜂ(i) is PdfReference)
                    {
                        intent = (intents.ᜂ(i) as PdfReference).ᜅ() as PdfDictionary;
                    }
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.ᜈ(PdfNamedAction.b("", 6)) as PdfName;
                    // The first intent whose subtype matches ends the loop with Pdf_A1B. The
                    // second test also needs a matching entry in the document information
                    // dictionary, and gives Pdf_X1A2001.
                    if (subtype.ᜅ() == PdfNamedAction.b("", 6))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == PdfNamedAction.b("", 6) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 6)))
                    {
                        PdfString trapped = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 6)) as PdfString;
                        if (trapped.ᜆ() == PdfNamedAction.b("", 6))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When an intents array exists and did not give Pdf_A1B, its result (possibly None) is
            // returned and XMP is not read. XMP is consulted only when there is no intents array
            // or Pdf_A1B was found.
            if (intents != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return m_conformanceLevel;
            }

            string partName = PdfNamedAction.b("", 6);
            string conformanceName = PdfNamedAction.b("", 6);
            XmlElement metadata = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Scans two levels below the XMP root. A match may come from attributes on a node or,
            // when the node's inner XML contains a marker, from child elements; the first match
            // breaks both loops.
            foreach (XmlNode description in metadata.ChildNodes)
            {
                foreach (XmlNode node in description.ChildNodes)
                {
                    XmlAttribute partAttribute = node.Attributes[partName];
                    XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("", 6)
                        && conformanceAttribute.Value == PdfNamedAction.b("", 6))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (!node.InnerXml.Contains(PdfNamedAction.b("", 6)))
                    {
                        continue;
                    }
                    if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 6)
                        && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 6))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 6)
                        && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 6))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                    if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 6)
                        && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 6))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A2A;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            // With no XMP match the level is reset to None, which also replaces a Pdf_A1B found
            // from the output intents.
            if (!found)
            {
                m_conformanceLevel = PdfConformanceLevel.None;
            }
            return m_conformanceLevel;
        }
        set
        {
            m_conformanceLevel = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="path">The path to PDF document.</param>
    public PdfLoadedDocument(string path) : this(GetFile(path), true)
    {
        // The file stream from GetFile is disposed by the delegated constructor after copying; the
        // document owns only its MemoryStream copy.
        m_ownsStream = true;
        m_filePath = path;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="path">The path to PDF document.</param>
    /// <param name="password">The password.</param>
    public PdfLoadedDocument(string path, string password) : this(GetFile(path), password)
    {
        // Delegates to the public Stream-and-password constructor, which sets the decryption
        // password before Load.
        m_ownsStream = true;
        Password = password;
        m_filePath = path;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="data">The data.</param>
    public PdfLoadedDocument(byte[] data) : this(GetFile(data), true)
    {
        m_ownsStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="password">The password.</param>
    public PdfLoadedDocument(byte[] data, string password) : this(GetFile(data), password)
    {
        Password = password;
        m_ownsStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    internal PdfLoadedDocument(Stream stream, bool isDisposeStream)
    {
        // The caller's stream is copied first and then disposed only when isDisposeStream is true;
        // the document keeps working on the copy.
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        Stream content = CopyTrimmedStream(stream);
        if (isDisposeStream)
        {
            stream.Dispose();
        }
        Load(content);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="password">The password in the file.</param>
    internal PdfLoadedDocument(Stream stream, string password, bool isDisposeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Stream content = CopyTrimmedStream(stream);
        if (isDisposeStream)
        {
            stream.Dispose();
        }
        // Must be set before Load, because Load passes it to the security check.
        m_decryptionPassword = password;
        Load(content);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public PdfLoadedDocument(Stream stream)
    {
        // The caller's stream is only read from; the document owns the copy, which is why
        // m_ownsStream is true here.
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        Stream content = CopyTrimmedStream(stream);
        Load(content);
        m_ownsStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="password">The password.</param>
    public PdfLoadedDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        // Unlike the internal overload, a null password is rejected here.
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        m_decryptionPassword = password;
        Stream content = CopyTrimmedStream(stream);
        Load(content);
    }

    /// <summary>
    /// Finaliser path: disposing is false, so page render hosts are not touched and only the owned
    /// stream and the save buffer are released.
    /// </summary>
    ~PdfLoadedDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// Gets the file.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns></returns>
    private static Stream GetFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        }
        System.IO.FileInfo info = new System.IO.FileInfo(path);
        bool flag = (info.Attributes & FileAttributes.ReadOnly) != 0;

        if (flag)
        {
            return info.OpenRead();
        }
        try { return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read); }
        catch (IOException) { return info.OpenRead(); }
    }

    /// <summary>
    /// Gets the file.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns></returns>
    private static Stream GetFile(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        return new System.IO.MemoryStream(data);
    }

    /// <summary>
    /// Saves the document back to its source.
    /// </summary>
    public void SaveToFile()
    {
        m_stream.Position = 0L;
        if (!m_stream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 8));
        }
        using (PdfWriter writer = new PdfWriter(m_stream))
        {
            // Same append test as in Save: the security state must match the state found at load
            // time, an encrypted document must have vcw() return false, and incremental update
            // must be on.
            bool canAppend = Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.vcw())
                && FileStructure.IncrementalUpdate
                && m_stream.CanWrite;
            if (canAppend)
            {
                // Append path: writer.ᜁ runs with zero, then Save writes into the working stream
                // itself.
                writer.ᜁ(0L);
                Save(m_stream);
                return;
            }
            Save(m_saveBuffer);
            // Documents loaded from bytes or streams have no file path, so the rewrite goes only
            // into m_saveBuffer.
            if (string.IsNullOrEmpty(m_filePath))
            {
                return;
            }
            using (FileStream file = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
            {
                // Copies the whole working stream into the file from offset zero; the cast limits
                // this to lengths that fit in an int.
                int length = (int)m_stream.Length;
                m_stream.Position = 0L;
                byte[] buffer = new byte[length];
                m_stream.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Creates the form when the document has none.
    /// </summary>
    public void CreateForm()
    {
        // Does nothing when a form already exists. Otherwise a new form is created, a reference to
        // it is stored in the catalog, and it is handed to the catalog.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 1), new PdfReference(m_form));
            Catalog.ᜀ(m_form);
        }
    }

    /// <summary>
    /// Checks one named signature. Empty names, forms without fields and unknown names throw. A
    /// missing signature dictionary gives false. Otherwise the covered bytes are read and checked
    /// by PdfSignatureUtility, and the last byte range must also end exactly at the stream's end.
    /// Any error inside the try is rethrown as ArgumentException carrying the name.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 10));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 10));
        }
        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 10), signatureName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            // The signature entry may be an indirect reference or a direct dictionary; both forms
            // are accepted.
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) is PdfReference)
            {
                signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfReference).ᜅ() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            PdfArray byteRange = signature.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
            byte[] signedData = ReadByteRanges(byteRange);
            bool valid = PdfSignatureUtility.ᜀ(signature).ᜀ(signedData);
            if (valid)
            {
                // Example: a range [0, 100, 200, 50] gives coveredLength 250, so a valid signature
                // stays valid only if the stream is exactly 250 bytes long, with nothing appended
                // after signing.
                int coveredLength = 0;
                if (byteRange.ᜊ() >= 2)
                {
                    int offset = (byteRange.ᜂ(byteRange.ᜊ() - 2) as PdfNumber).ᜀ();
                    int length = (byteRange.ᜂ(byteRange.ᜊ() - 1) as PdfNumber).ᜀ();
                    coveredLength = offset + length;
                }
                if (m_stream.Length != coveredLength)
                {
                    valid = false;
                }
            }
            return valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 10), signatureName));
        }
    }

    /// <summary>
    /// Negates VerifySignature, so its exceptions for empty names, missing fields or unreadable
    /// signatures reach the caller unchanged.
    /// </summary>
    internal bool HasUnverifiedSignature(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field whose signature object has the given name; failing that, a
    /// field whose dictionary holds a matching string entry. Non-signature fields are skipped and
    /// null means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (fieldDictionary != null && fieldDictionary.ᜈ(PdfNamedAction.b("", 6)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", 6)) as PdfString).ᜆ() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true on the first signature field that holds a matching reference dictionary.
    /// Without one, the result is whether the catalog's permissions dictionary has a given key; a
    /// missing permissions dictionary gives false. A form with no fields throws.
    /// </summary>
    internal bool HasSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 3));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", 3)))
            {
                continue;
            }
            PdfArray references = PdfObjectResolver.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", 3))) as PdfArray;
            // Each element of the resolved array is taken as a PdfDictionary, and only those whose
            // string entry matches end the search.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 3))
                    && (PdfObjectResolver.ᜂ(reference.ᜈ(PdfNamedAction.b("", 3))) as PdfString).ᜆ() == PdfNamedAction.b("", 3))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 3))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ᜆ(PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// Walks signature fields by index and removes each field whose reference dictionaries match.
    /// It then deletes a key from the catalog's permissions dictionary when that key is present. A
    /// form with no fields throws.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 0));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", 0)))
            {
                continue;
            }
            PdfArray references = PdfObjectResolver.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", 0))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ᜆ(PdfNamedAction.b("", 0))
                    && (PdfObjectResolver.ᜂ(reference.ᜈ(PdfNamedAction.b("", 0))) as PdfString).ᜆ() == PdfNamedAction.b("", 0))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary permissions = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 0))) as PdfDictionary;
        if (permissions.ᜆ(PdfNamedAction.b("", 0)))
        {
            permissions.ᜇ(PdfNamedAction.b("", 0));
        }
    }

    /// <summary>
    /// Returns null when no field has the name, when the entry read from the signature dictionary
    /// is a PdfStreamObject, or when decoding throws; otherwise it returns the bytes
    /// PdfSignatureUtility produces.
    /// </summary>
    internal byte[] GetDecodedStream(string fieldName)
    {
        PdfDictionary signature = FindField(fieldName);
        if (signature == null)
        {
            return null;
        }
        byte[] result;
        try
        {
            PdfObject contents = signature.ᜈ(PdfNamedAction.b("", 13));
            if (contents is PdfStreamObject)
            {
                result = null;
            }
            else
            {
                result = PdfSignatureUtility.ᜀ(signature).ᜄ();
            }
        }
        catch
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Unlike GetDecodedStream, a failure here throws ArgumentException naming the field instead of
    /// returning null; an unknown field still gives null.
    /// </summary>
    internal byte[] GetStreamBytes(string fieldName)
    {
        PdfDictionary signature = FindField(fieldName);
        if (signature == null)
        {
            return null;
        }
        byte[] result;
        try
        {
            result = (signature.ᜈ(PdfNamedAction.b("", 11)) as PdfString).ᜎ();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 11), fieldName));
        }
        return result;
    }

    /// <summary>
    /// Finds the first signature field whose string entry equals fieldName and returns the
    /// dictionary stored under another of its entries, resolving a reference if needed. Empty names
    /// and forms without fields throw; no match gives null.
    /// </summary>
    internal PdfDictionary FindField(string fieldName)
    {
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 7));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 7));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) == null)
            {
                continue;
            }
            if ((fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) as PdfString).ᜆ() != fieldName)
            {
                continue;
            }
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) is PdfReference)
            {
                return (fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) as PdfReference).ᜅ() as PdfDictionary;
            }
            return fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Reads the byte ranges listed as offset/length pairs into one array. All pairs are checked
    /// first: negative values, a range past the stream's end, or a total longer than the stream
    /// throw ArgumentException before any read. An odd last element is ignored because the loop
    /// runs count / 2 times.
    /// </summary>
    private byte[] ReadByteRanges(PdfArray byteRange)
    {
        long streamLength = m_stream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.ᜊ() / 2; i++)
        {
            int offset = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
            int length = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            if (offset < 0 || length < 0 || (long)offset + length > streamLength)
            {
                throw new ArgumentException("The byte range lies outside the document.");
            }
            // Example: [0, 100, 200, 50] on a 250-byte stream passes every check, since 200 + 50 =
            // 250, and gives a total of 150 bytes.
            total += length;
        }
        if (total > streamLength)
        {
            throw new ArgumentException("The byte range lies outside the document.");
        }
        byte[] data = new byte[total];
        int index = 0;
        for (int i = 0; i < byteRange.ᜊ() / 2; i++)
        {
            ReadAt(data, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), index, (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ());
            index = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
        }
        return data;
    }

    /// <summary>
    /// Reads count bytes from an absolute offset and then seeks back, so the working stream's
    /// position is the same before and after the call.
    /// </summary>
    private int ReadAt(byte[] buffer, int offset, int index, int count)
    {
        long position = m_stream.Position;
        m_stream.Seek(offset, SeekOrigin.Begin);
        int read = m_stream.Read(buffer, index, count);
        m_stream.Seek(position, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and registers it through the catalog; the
    /// Attachments getter calls this when no attachments dictionary exists.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and stores a reference to it in the
    /// catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 17), new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜪ();
            // Appending needs the load-time security state, an encryptor for which vcw() is false
            // when encrypted, incremental update, and an unchanged version. ReadVersion is called
            // with false here so the version check does not change FileStructure.
            bool canAppend = Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.vcw())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version;
            if (canAppend)
            {
                // Original bytes go first so that the new objects and cross-reference data follow
                // them in the output.
                WriteOriginalContent(writer);
                WriteDocument(writer);
                return;
            }
            // Full rewrite: a fresh resolver is built from the current one and used for writing,
            // and only entries whose lower-cased key matches are copied across from the old
            // resolver.
            PdfObjectResolver previousCrossTable = CrossTable;
            base.ᜀ(new PdfObjectResolver(previousCrossTable.ᜉ(), previousCrossTable.ᜇ()));
            CrossTable.ᜂ(this);
            if (previousCrossTable.ᜋ() != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> entry in previousCrossTable.ᜋ().hlh())
                {
                    if (entry.Key != null && entry.Key.ᜅ().ToLower() == PdfNamedAction.b("", 16))
                    {
                        CrossTable.ᜋ().hlh().Add(entry.Key, entry.Value);
                    }
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // Restored in finally so the document keeps its original resolver even when
                // writing throws.
                base.ᜀ(previousCrossTable);
            }
        }
    }

    /// <summary>
    /// Adds the fields to the form of the page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add; each field is then added
        // to the form together with its page.
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];

            Form.Fields.ᜀ(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, passing the source document, the page and the template
    /// arrays through unchanged.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> template)
    {
        return Pages.ᜀ(doc, page, template);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    /// <summary>
    /// Makes sure a form exists, creating and registering one if Form yields no PdfFormWidget, and
    /// then returns Form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            CreateForm();
        }
        return Form;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public override void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Runs its body once, guarded by m_isDisposed. Page render hosts are disposed only on explicit
    /// disposal. The working stream is closed only when owned, the save buffer is always closed,
    /// and the form, pages and bookmarks references are dropped.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (m_isDisposed)
        {
            return;
        }
        m_isDisposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                DocumentHost host = page.RenderPage;
                if (host != null)
                {
                    host.Dispose();
                }
            }
        }
        if (m_ownsStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }
        if (m_saveBuffer != null)
        {
            m_saveBuffer.Close();
            m_saveBuffer = null;
        }
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Sections are cleared before the base close, and Dispose runs last, so the document cannot be
    /// used afterwards.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    public override object Clone()
    {
        // Shallow copy: the clone shares the same working stream, catalog, form and collections as
        // this instance, so disposing either affects both.
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page-label number array from m_pageNumbers, one pair per kid of the page tree
    /// root: the kid's starting page index, then its label object. Example: kids whose arrays have
    /// 3 and 2 entries give 0, label0, 3, label1. A missing label becomes a default PdfPageNumber.
    /// </summary>
    internal void BuildPageReferences()
    {
        PdfDictionary labels = Catalog.ᜈ(PdfNamedAction.b("", 10)) as PdfDictionary;
        if (labels == null)
        {
            // Created and stored in the catalog when absent, so the number array always has a
            // parent dictionary to live in.
            labels = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("", 10), labels);
        }
        PdfArray numbers = new PdfArray();
        labels.ᜀ(PdfNamedAction.b("", 10), numbers);
        PdfObject pagesReference = Catalog.ᜈ(PdfNamedAction.b("", 10));
        PdfDictionary pagesDictionary = CrossTable.ᜄ(pagesReference) as PdfDictionary;
        PdfArray kids = pagesDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜊ(); i++)
        {
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.ᜃ(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.ᜂ(i) as PdfReference;
            PdfDictionary kid = CrossTable.ᜄ(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
            pageIndex += kidPages.ᜊ();
            numbers.ᜃ(((IPdfContainer)pageNumber).ᜀ());
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return m_isEncrypted;
        }
    }

    /// <summary>
    /// Order matters. The stream must be readable and seekable. The resolver is set before the
    /// security check and the catalog, because both read from it. The catalog must exist before
    /// LoadVersion, since ReadVersion compares the header with the catalog's version entry.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
        }
        m_stream = stream;
        PdfTrailerObject trailer = new PdfTrailerObject();
        base.ᜀ(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(stream, this);
        // When the resolver's ᜌ() object reports ᜍ as false, the stream is parsed with
        // PdfXrefParser and the parsed objects are handed back to that object.
        if (!crossTable.ᜌ().ᜍ)
        {
            PdfXrefParser parser = new PdfXrefParser(stream, crossTable.ᜌ());
            var objects = parser.ᜀ();
            crossTable.ᜌ().ᜀ(objects, crossTable);
        }
        base.ᜀ(crossTable);
        m_isEncrypted = Security.ᜀ(ref m_decryptionPassword);
        base.ᜀ(CreateCatalog());
        LoadVersion();
        LoadTaggedFlag();
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf from a boolean entry in a dictionary read from the same
    /// resolver object that CreateCatalog wraps; without that dictionary or entry the flag is left
    /// as it was.
    /// </summary>
    private void LoadTaggedFlag()
    {
        PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;
        if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 8)))
        {
            PdfBoolean marked = markInfo.ᜈ(PdfNamedAction.b("", 8)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    private void LoadVersion()
    {
        // LoadFile is true only while the version is read, which lets the Version setter tell a
        // load apart from a later change.
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the version from the first tokens of the working stream, defaulting to Version1_5 when
    /// the header does not match or has no second token. When the catalog's version string sorts
    /// after the header's, the catalog value is used. With updateStructure true, one branch also
    /// turns off incremental update.
    /// </summary>
    private PdfVersion ReadVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfTokenReader reader = new PdfTokenReader(m_stream);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", 15)))
        {
            PdfObject versionObject = Catalog.ᜈ(PdfNamedAction.b("", 15));
            if (versionObject is PdfReference)
            {
                versionObject = (versionObject as PdfReference).ᜅ();
            }
            catalogVersion = string.Concat(PdfNamedAction.b("", 15), (versionObject as PdfName).ᜅ());
        }
        if (!header.StartsWith(PdfNamedAction.b("", 15)))
        {
            return version;
        }
        // The second token is the version text that the chain below compares against each known
        // value; an unknown value keeps the Version1_5 default.
        header = reader.ᜂ();
        if (header == null)
        {
            return version;
        }
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_2;
            if (updateStructure)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 15))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        // The catalog wraps the resolver's root dictionary and is registered with PdfObjects
        // before it is inspected.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        InspectCatalog(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets HasExtendedCatalogEntries when one catalog entry, direct or referenced, has certain
    /// keys. When that did not set the flag, a second entry is checked the same way. The flag is
    /// never cleared here.
    /// </summary>
    private void InspectCatalog(PdfDictionary catalog)
    {
        if (catalog.ᜆ(PdfNamedAction.b("", 19)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", 19)) is PdfReference)
            {
                PdfDictionary entry = (catalog.ᜈ(PdfNamedAction.b("", 19)) as PdfReference).ᜅ() as PdfDictionary;
                if (entry != null && entry.ᜆ(PdfNamedAction.b("", 19)))
                {
                    HasExtendedCatalogEntries = true;
                }
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 19)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 19)) as PdfDictionary;
                if (entry.ᜆ(PdfNamedAction.b("", 19)) || entry.ᜆ(PdfNamedAction.b("", 19)))
                {
                    HasExtendedCatalogEntries = true;
                }
            }
        }
        if (HasExtendedCatalogEntries || !catalog.ᜆ(PdfNamedAction.b("", 19)))
        {
            return;
        }
        if (catalog.ᜈ(PdfNamedAction.b("", 19)) is PdfReference)
        {
            PdfDictionary entry = (catalog.ᜈ(PdfNamedAction.b("", 19)) as PdfReference).ᜅ() as PdfDictionary;
            if (entry != null && (entry.ᜆ(PdfNamedAction.b("", 19)) || entry.ᜆ(PdfNamedAction.b("", 19))))
            {
                HasExtendedCatalogEntries = true;
            }
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 19)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 19)) as PdfDictionary;
            if (entry.ᜆ(PdfNamedAction.b("", 19)) || entry.ᜆ(PdfNamedAction.b("", 19)))
            {
                HasExtendedCatalogEntries = true;
            }
        }
    }

    /// <summary>
    /// Resolves a catalog entry to a dictionary and reads its array. When the catalog has the entry
    /// checked below and that array is empty or missing, the root is resolved again from the
    /// catalog, so a fresh empty array stands in when nothing is found.
    /// </summary>
    internal PdfDictionary GetPageTreeRoot()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary root = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 19))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (root != null && root.ᜆ(PdfNamedAction.b("", 19)))
        {
            fields = root.ᜈ(PdfNamedAction.b("", 19)) as PdfArray;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", 19)) && fields.ᜊ() == 0)
        {
            root = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 19))) as PdfDictionary;
        }
        return root;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 0))) as PdfDictionary;
    }

    /// <summary>
    /// The page labels are rebuilt before the resolver's write step runs, so the rebuilt catalog
    /// entries are already in place when objects are written.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);
        if (m_pageNumbersChanged)
        {
            BuildPageReferences();
        }
        CrossTable.ᜅ(writer);
        PdfCrossRefWriter crossRefWriter = new PdfCrossRefWriter(writer);
        base.ᜀ(crossRefWriter);
    }

    /// <summary>
    /// Copies the working stream into the writer whole; the cast to int limits this to streams that
    /// fit in one array.
    /// </summary>
    private void WriteOriginalContent(PdfWriter writer)
    {
        long length = m_stream.Length;
        byte[] content = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(content, 0, (int)length);
        writer.ᜀ(content);
    }

    /// <summary>
    /// Reads the whole stream from position zero into memory and drops trailing zero bytes.
    /// Example: content ending in "%%EOF" followed by two zero bytes is copied without those two
    /// bytes. The copy is a new MemoryStream that the document owns.
    /// </summary>
    private Stream CopyTrimmedStream(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
