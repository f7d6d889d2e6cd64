/*
 * Opens an existing PDF from a path, a byte array or a stream, copies it into memory with its
 * trailing zero bytes trimmed, and parses that copy. Parsing builds the cross-reference resolver
 * (rebuilding it from scanned objects when the table is invalid), sets up decryption with the
 * supplied password, then creates the catalog and reads the document information, version and mark
 * info. Attachments, form, bookmarks, document information and conformance level are built or
 * loaded on first access and cached in fields. Signature members find a signature field by name
 * and check its signed byte ranges against the in-memory copy. Saving either appends an
 * incremental update after the original bytes or rewrites the document through a temporary
 * resolver that is then swapped back.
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
/// Encapsulates a pdf document.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set by CheckCatalogChanges when particular entries are found in the catalog while parsing;
    /// read and written through IsDirty.
    /// </summary>
    private bool m_isDirty;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Filled by the PageNumber setter and read by RebuildPageNumbers, which indexes it by the
    /// position of each child of the page tree root.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Tells WriteDocument to call RebuildPageNumbers; set once any page number has been assigned
    /// and not cleared afterwards.
    /// </summary>
    private bool m_hasPageNumbers;
    /// <summary>
    /// Holds the password given to the path and byte-array password constructors.
    /// </summary>
    private string m_label;
    private PdfAttachmentCollection m_Attachments;
    /// <summary>
    /// Holds only RGB, GrayScale or CMYK, because the ColorSpace setter maps every other value to
    /// RGB.
    /// </summary>
    private PdfColorSpace m_clrsp;
    /// <summary>
    /// When true, the AcroForm getter creates and registers an empty form if the catalog has no
    /// form dictionary.
    /// </summary>
    private bool m_isLoaded;
    private PdfFormWidget m_Form;
    /// <summary>
    /// Ensures the terminal-annotation scan in CreateFormWidgetTerminalField runs at most once,
    /// even when it finds no fields and m_Form stays null.
    /// </summary>
    private bool m_formFieldsCreated;
    private PdfBookmarkCollection m_Bookmarks;
    private PdfPageTree m_pageTree;
    /// <summary>
    /// None means the level has not been found yet, so the ConformanceLevel getter recomputes it on
    /// each read until a level sticks.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// True only for the path, byte-array and single-argument stream constructors; Dispose closes
    /// m_stream only when it is set.
    /// </summary>
    private bool m_IsTemplate;
    /// <summary>
    /// Target file for SaveToFile; empty when the document was opened from bytes or a stream, in
    /// which case SaveToFile writes nothing back to disk.
    /// </summary>
    private string m_filePath;
    /// <summary>
    /// Created by every constructor; SaveToFile saves into it when an incremental update is not
    /// possible.
    /// </summary>
    private MemoryStream m_resourcesStream;
    /// <summary>
    /// Read by SetupEncryption during Parse, so the password constructors set it before calling
    /// Parse.
    /// </summary>
    private string m_Password;
    /// <summary>
    /// The trimmed in-memory copy returned by PrepareStream and stored by Parse; signature ranges,
    /// WriteOriginal, ReadVersion and SaveToFile all read from it.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Result of SetupEncryption; Save and SaveToFile compare it with Security.Enabled to decide
    /// whether an incremental update is still allowed.
    /// </summary>
    private bool m_bEncrypted;
    private bool m_bIsDisposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Set when Save takes the incremental branch, after the original bytes have been written and
    /// before the update is appended.
    /// </summary>
    private bool m_isAppended;

    #region Public Properties

    internal bool IsDirty
    {
        get { return m_isDirty; }
        set { m_isDirty = value; }
    }

    /// <summary>
    /// Reads return m_pageNumber, while each assignment appends the value to m_pageNumbers
    /// (creating the collection on first use) and sets m_hasPageNumbers, so the values are written
    /// as page labels on the next save.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumber; }
        set
        {
            if (null == m_pageNumbers)
            {
                m_pageNumbers = new PdfPageNumberCollection();
            }
            m_hasPageNumbers = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string Label
    {
        get { return m_label; }
        set { m_label = value; }
    }

    /// <summary>
    /// Gets the attachments, creating the collection if the document has none.
    /// </summary>
    /// <value>attachments</value>
    public override PdfAttachmentCollection Attachments
    {
        // Resolved once and cached. An existing names dictionary is wrapped together with the
        // cross table and registered on the catalog; with no names dictionary, CreateAttachments
        // builds an empty collection and creates the names entry, so a save writes the new
        // structure.
        get
        {
            if (null == m_Attachments)
            {
                PdfDictionary names = GetNamesDictionary();
                if (null != names)
                {
                    m_Attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.SetAttachments(m_Attachments);
                }
                else
                {
                    m_Attachments = CreateAttachments();
                }
            }
            return m_Attachments;
        }
    }

    /// <summary>
    /// Gets or sets color space for work.
    /// If not set use default (RGB).
    /// </summary>
    /// <value>Color space.</value>
    public override PdfColorSpace ColorSpace
    {
        // Any stored value other than RGB, GrayScale or CMYK reads back as RGB. For example,
        // setting an unsupported space stores RGB, and the getter returns RGB.
        get
        {
            if (m_clrsp == PdfColorSpace.RGB || m_clrsp == PdfColorSpace.GrayScale || m_clrsp == PdfColorSpace.CMYK)
                return m_clrsp;
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                m_clrsp = value;
            }
            else
                m_clrsp = PdfColorSpace.RGB;
        }
    }

    public bool IsLoaded
    {
        get { return m_isLoaded; }
        set { m_isLoaded = value; }
    }

    /// <summary>
    /// Gets form
    /// </summary>
    /// <value>document form</value>
    public override PdfForm AcroForm
    {
        // Resolution order: an existing form dictionary is wrapped and each page's fields are
        // parsed, unless SkipFormFields is set; otherwise, for a loaded document, an empty form is
        // created and registered; if the form is still null, pages are scanned once for field
        // annotations.
        get
        {
            if (null == m_Form)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (null != formDictionary)
                {
                    m_Form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(m_Form);
                    // SkipFormFields is a shared flag on PdfPageBase, so it also turns off this
                    // per-page field parsing.
                    if (!PdfPageBase.SkipFormFields)
                    {
                        // Pages come from the document that owns the form's cross table, and that
                        // document is cast to PdfFileDocument; a document of another type makes
                        // the cast throw InvalidCastException.
                        for (int i = 0; i < ((PdfFileDocument)m_Form.CrossTable.GetDocument()).Pages.Count; i++)
                        {
                            if (((PdfFileDocument)m_Form.CrossTable.GetDocument()).Pages[i] is PdfPageWidget)
                            {
                                (((PdfFileDocument)m_Form.CrossTable.GetDocument()).Pages[i] as PdfPageWidget).ParseFormFields();
                            }
                        }
                    }
                }
                else if (IsLoaded)
                {
                    // Only reached when the catalog has no form dictionary and IsLoaded is true;
                    // the new form goes into the catalog as an indirect reference and is also set
                    // as the catalog's form.
                    m_Form = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty(PdfNamedAction.b("", 7), new PdfReferenceHolder((IPdfElement)m_Form));
                    Catalog.SetForm(m_Form);
                }

                // While the form stays null, later reads repeat the form dictionary lookup but
                // skip this scan, because the flag is already true.
                if (null == m_Form && !m_formFieldsCreated)
                {
                    m_formFieldsCreated = true;
                    CreateFormWidgetTerminalField();
                }
            }
            return m_Form;
        }
    }

    /// <summary>
    /// A temporary form is used only to recognise field annotations through FieldsWidget.GetField.
    /// The real m_Form is created when the first field is recognised, so a document whose pages
    /// hold no field annotations keeps a null form.
    /// </summary>
    private void CreateFormWidgetTerminalField()
    {
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        PdfField widget = null;
        // The temporary form has already been constructed at this point, but with SkipFormFields
        // set nothing is added to it or to the catalog.
        if (PdfPageBase.SkipFormFields)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                // GetField returns null for annotations it does not recognise as fields, and those
                // are skipped.
                widget = form.FieldsWidget.GetField(annotation);
                if (null != widget)
                {
                    // Created lazily inside the loop so that m_Form and the catalog change only
                    // when at least one field exists.
                    if (null == m_Form)
                    {
                        m_Form = new PdfFormWidget(CrossTable);
                        Catalog.SetForm(m_Form);
                    }

                    m_Form.TerminalFields.Add(annotation);
                    m_Form.FieldsWidget.AddField(widget);
                }
            }
        }
    }

    /// <summary>
    /// Gets the bookmarks, creating the collection if the document has none.
    /// </summary>
    /// <returns>bookmark collection</returns>
    public override PdfBookmarkCollection Bookmarks
    {
        // The catalog entry is checked on every read, but the outlines are dereferenced and loaded
        // only while m_Bookmarks is null. A document without that entry gets an empty collection
        // from CreateBookmarks, which also registers it in the catalog.
        get
        {
            if (Catalog.ContainsKey(PdfNamedAction.b("", 2)) && null == m_Bookmarks)
            {
                PdfDictionary outlines = PdfResolver.Dereference(Catalog.Get(PdfNamedAction.b("", 2))) as PdfDictionary;
                m_Bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                m_Bookmarks.Load();
            }
            else if (null == m_Bookmarks)
            {
                m_Bookmarks = CreateBookmarks();
            }
            return m_Bookmarks;
        }
    }

    /// <summary>
    /// Builds one page tree per document on first call and returns the same instance afterwards.
    /// </summary>
    internal PdfPageTree GetPageTree()
    {
        if (null == m_pageTree)
        {
            m_pageTree = new PdfPageTree(this);
        }
        return m_pageTree;
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        // A level already stored (including one set through the setter) is returned at once.
        // Otherwise the output-intents array is checked first, and then the XMP metadata, when
        // there is no array or when it has just produced PDF/A-1B.
        get
        {
            if (m_conformanceLevel != PdfConformanceLevel.None)
            {
                return m_conformanceLevel;
            }

            PdfArray outputIntents = Catalog.Get(PdfNamedAction.b("", 15)) as PdfArray;
            if (null != outputIntents)
            {
                // Entries that are not dictionaries are skipped. The first intent whose subtype
                // matches gives PDF/A-1B and stops the loop; otherwise an entry in the information
                // dictionary can give PDF/X-1a:2001.
                for (int i = 0; i < outputIntents.Count(); i++)
                {
                    PdfDictionary intent = outputIntents.Get(i) as PdfDictionary;
                    if (null == intent)
                    {
                        continue;
                    }
                    PdfNameObject subtype = intent.Get(PdfNamedAction.b("", 15)) as PdfNameObject;
                    if (subtype.GetValue() == PdfNamedAction.b("", 15))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == PdfNamedAction.b("", 15) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 15)))
                    {
                        PdfName trapped = DocumentInformation.Dictionary.Get(PdfNamedAction.b("", 15)) as PdfName;
                        if (trapped.GetValue() == PdfNamedAction.b("", 15))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // If this XMP scan finds nothing, the level is reset to None, which also overrides a
            // PDF/A-1B found in the output intents just above.
            if (null == outputIntents || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string PART = PdfNamedAction.b("", 15);
                string CONFORMANCE = PdfNamedAction.b("", 15);
                // Only the children and grandchildren of the xmpmeta element are inspected; deeper
                // nodes are not visited.
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode ch in node.ChildNodes)
                    {
                        // First form checked: the part and conformance values stored as attributes
                        // on the node.
                        XmlAttribute part = ch.Attributes[PART];
                        XmlAttribute conformance = ch.Attributes[CONFORMANCE];
                        if (part != null && conformance != null
                            && part.Value == PdfNamedAction.b("", 15) && conformance.Value == PdfNamedAction.b("", 15))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        // Nodes whose inner XML lacks the marker string are skipped before the
                        // child-element checks are tried.
                        if (!ch.InnerXml.Contains(PdfNamedAction.b("", 15)))
                        {
                            continue;
                        }
                        // Second form checked: the part and conformance values stored as child
                        // elements, read through InnerText. The first matching pair gives PDF/A-1B
                        // and the second gives PDF/A-1A.
                        if (ch[PART] != null && ch[PART].InnerText == PdfNamedAction.b("", 15)
                            && ch[CONFORMANCE] != null && ch[CONFORMANCE].InnerText == PdfNamedAction.b("", 15))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (ch[PART] != null && ch[PART].InnerText == PdfNamedAction.b("", 15)
                            && ch[CONFORMANCE] != null && ch[CONFORMANCE].InnerText == PdfNamedAction.b("", 15))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                    }
                    // The inner break leaves only the grandchild loop, so this check also stops
                    // the outer loop once a level has been found.
                    if (found)
                    {
                        break;
                    }
                }
                if (!found)
                {
                    m_conformanceLevel = PdfConformanceLevel.None;
                }
            }
            return m_conformanceLevel;
        }
        // Assigning None makes the next read compute the level again from the document.
        set { m_conformanceLevel = value; }
    }

    #endregion

    #region PdfFileDocument constructors

    /// <summary>
    /// Open an existing PDF file.
    /// </summary>
    /// <param name="filePath">File path.</param>
    public PdfFileDocument(string filePath) : this(GetInputStream(filePath), true)
    {
        // Goes through the internal constructor with streamOwner true, so the file handle is
        // disposed once its bytes have been copied into memory. The path is kept so that
        // SaveToFile can write back to it.
        m_IsTemplate = true;
        m_filePath = filePath;
    }

    /// <summary>
    /// Open an existing PDF file with specific password for encrypted file.
    /// </summary>
    /// <param name="filePath">File path.</param>
    public PdfFileDocument(string filePath, string password) : this(GetInputStream(filePath), password)
    {
        // Goes through the public stream-and-password constructor, which sets m_Password before
        // parsing. The path and Label are assigned only after parsing has finished.
        m_IsTemplate = true;
        Label = password;
        m_filePath = filePath;
    }

    /// <summary>
    /// Open an existing PDF file.
    /// </summary>
    /// <param name="data">PDF file in bytes.</param>
    public PdfFileDocument(byte[] data) : this(GetInputStream(data), true)
    {
        // The MemoryStream around the array is owned here, so the internal constructor disposes it
        // after copying.
        m_IsTemplate = true;
    }

    /// <summary>
    /// Open an existing PDF file with specific password for encrypted file.
    /// </summary>
    /// <param name="data">PDF file in bytes.</param>
    public PdfFileDocument(byte[] data, string password)
        : this(GetInputStream(data), password)
    {
        // The byte array goes through the public stream-and-password constructor, so the password
        // reaches SetupEncryption during Parse.
        Label = password;
        m_IsTemplate = true;
    }

    /// <summary>
    /// Open an existing PDF file.
    /// </summary>
    /// <param name="stream">PDF file as a stream.</param>
    internal PdfFileDocument(Stream stream, bool streamOwner)
    {
        // m_resourcesStream is created before the null check, so it exists even when the
        // constructor throws.
        m_resourcesStream = new MemoryStream();
        if (null == stream)
            throw new ArgumentNullException("stream");

        // The copy must be taken before the caller's stream is disposed; Parse and every later
        // read work only on the copy.
        Stream preparedStream = PrepareStream(stream);
        if (streamOwner)
            stream.Dispose();
        Parse(preparedStream);
    }

    /// <summary>
    /// Same sequence as the constructor above, but the password is stored before Parse so that
    /// SetupEncryption can check it.
    /// </summary>
    internal PdfFileDocument(Stream stream, string password, bool streamOwner)
    {
        m_resourcesStream = new MemoryStream();
        if (null == stream)
            throw new ArgumentNullException("stream");

        Stream preparedStream = PrepareStream(stream);
        if (streamOwner)
            stream.Dispose();
        // Must come before Parse, because SetupEncryption reads m_Password while parsing.
        m_Password = password;
        Parse(preparedStream);
    }

    /// <summary>
    /// Open an existing PDF file.
    /// </summary>
    /// <param name="stream">PDF file as a stream.</param>
    public PdfFileDocument(Stream stream)
    {
        // The caller keeps ownership of the stream: it is copied but not disposed, and its
        // position is moved to the end by the copy.
        m_resourcesStream = new MemoryStream();
        if (null == stream)
            throw new ArgumentNullException("stream");
        Stream preparedStream = PrepareStream(stream);
        Parse(preparedStream);
        m_IsTemplate = true;
    }

    /// <summary>
    /// Open an existing PDF file with specific password for encrypted file.
    /// </summary>
    /// <param name="stream">PDF file as a stream.</param>
    public PdfFileDocument(Stream stream, string password)
    {
        m_resourcesStream = new MemoryStream();
        if (null == stream)
        {
            throw new ArgumentNullException("stream");
        }

        // A null password is rejected; callers who want an empty password pass the empty string,
        // which SetupEncryption uses anyway when none is stored.
        if (null == password)
        {
            throw new ArgumentNullException("stream");
        }
        // Set before parsing so the encryption check sees it. This constructor leaves m_IsTemplate
        // false, so Dispose does not close m_stream.
        m_Password = password;
        Stream tmpStream = PrepareStream(stream);
        Parse(tmpStream);
    }

    /// <summary>
    /// Runs Dispose(false), which skips the page render streams.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    #endregion

    #region Internal

    private static Stream GetInputStream(string path)
    {
        if (null == path)
            throw new ArgumentNullException("path");
        // A missing file throws ArgumentException before any open is attempted.
        if (!File.Exists(path))
            throw new ArgumentException("Input stream can't be null.", "path");

        FileInfo file = new FileInfo(path);
        // Read-only files are opened with OpenRead directly. Other files are first opened with
        // FileShare.Read and fall back to OpenRead if that open throws IOException.
        bool bReadonly = (file.Attributes & FileAttributes.ReadOnly) != 0;
        if (bReadonly)
        {
            return file.OpenRead();
        }
        try
        {
            return file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return file.OpenRead();
        }
    }

    private static Stream GetInputStream(byte[] data)
    {
        if (null == data)
            throw new ArgumentNullException("data");
        // The stream wraps the caller's array. The byte-array constructors copy it through
        // PrepareStream and then dispose this wrapper through the internal constructor.
        return new MemoryStream(data);
    }

    /// <summary>
    /// Save PDF file contents back into the source stream or the source file.
    /// </summary>
    public void SaveToFile()
    {
        // Works on the in-memory copy. Its position is reset first, and a copy that cannot be
        // written stops the save with PdfException.
        m_stream.Position = 0;
        if (!m_stream.CanWrite)
            throw new PdfException("The stream doesn't support Write operation.");

        using (PdfWriter writer = new PdfWriter(m_stream))
        {
            // An incremental update is attempted only if encryption is still on or off as it was
            // when loaded, the encryptor of an encrypted document has not changed, and
            // FileStructure allows incremental updates.
            if (Security.Enabled == m_bEncrypted
                && (!m_bEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && m_stream.CanWrite)
            {
                // Save writes into m_stream from position zero. It still applies its own version
                // check and may fall back to a full rewrite.
                writer.Seek(0L);
                Save(m_stream);
                return;
            }

            // Full rewrite: the output goes to m_resourcesStream, and a document opened without a
            // path stops here.
            Save(m_resourcesStream);
            if (string.IsNullOrEmpty(m_filePath))
            {
                return;
            }

            // FileMode.Open requires the file to exist already. The bytes copied come from
            // m_stream, starting at position zero for its full length.
            using (FileStream stream = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)m_stream.Length;
                m_stream.Position = 0;
                byte[] bytes = new byte[length];
                m_stream.Read(bytes, 0, length);
                stream.Write(bytes, 0, length);
                stream.Flush();
            }
        }
    }

    /// <summary>
    /// Creates the form if the document has none.
    /// </summary>
    public void EnsureForm()
    {
        // Does nothing when a form is already cached. Otherwise it registers a new empty form
        // under a catalog key as an indirect reference and as the catalog's form, without first
        // looking for an existing form dictionary.
        if (null == m_Form)
        {
            m_Form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 11), new PdfReferenceHolder((IPdfElement)m_Form));
            Catalog.SetForm(m_Form);
        }
    }

    #endregion

    #region signatures

    /// <summary>
    /// A null or empty name throws ArgumentException, and a form with no fields throws
    /// ApplicationException. A signature dictionary that is missing from the field gives false
    /// rather than an exception.
    /// </summary>
    internal override bool VerifySignature(string signerName)
    {
        if (null == signerName || signerName == "")
        {
            throw new ArgumentException("Signer name shouldn't be empty.");
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        // The exception applies only when a form exists but has no fields.
        if (null != form && (null == form.FieldsWidget || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("Form doesn't contain any signature field.");
        }

        // An unknown signer name is reported as ApplicationException, before the try block.
        PdfSignatureFieldWidget field = FindSignature(form, signerName);
        if (null == field)
        {
            throw new ApplicationException(string.Format("Form doesn't contain \'{0}\' signature field.", signerName));
        }

        // Any exception thrown inside the try block, including failures during cryptographic
        // verification, is rethrown as ArgumentException with the missing-field message.
        PdfDictionary dict = field.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            // The signature value may be stored directly or as an indirect reference; both forms
            // are resolved to a dictionary.
            if (dict.Get(PdfNamedAction.b("", 19)) is PdfReferenceHolder)
            {
                signature = (dict.Get(PdfNamedAction.b("", 19)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            else
            {
                signature = dict.Get(PdfNamedAction.b("", 19)) as PdfDictionary;
            }

            if (null == signature)
            {
                result = false;
            }
            else
            {
                // The byte-range array lists start/length pairs; GetDocumentBytes joins the
                // covered bytes, and the verifier checks them.
                PdfArray range = signature.Get(PdfNamedAction.b("", 19)) as PdfArray;
                byte[] signedBytes = GetDocumentBytes(range);
                // Passing the cryptographic check is not enough: the last range must also end
                // exactly at the end of the stream.
                bool valid = SignatureVerifier.Create(signature).Verify(signedBytes);
                if (valid)
                {
                    // Example: the range [0, 100, 200, 50] ends at 200 + 50 = 250. The signature
                    // is valid only if m_stream is 250 bytes long, so bytes appended after signing
                    // make the result false.
                    int end = 0;
                    if (range.Count() >= 2)
                    {
                        int start = (range.Get(range.Count() - 2) as PdfNumber).GetValue();
                        int length = (range.Get(range.Count() - 1) as PdfNumber).GetValue();
                        end = start + length;
                    }
                    if (m_stream.Length != end)
                    {
                        valid = false;
                    }
                }
                result = valid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("Form doesn't contain \'{0}\' signature field.", signerName));
        }
        return result;
    }

    /// <summary>
    /// Returns the opposite of VerifySignature and passes on all of its exceptions, so an unknown
    /// signer throws instead of returning true.
    /// </summary>
    internal bool HasInvalidSignature(string signerName)
    {
        return !VerifySignature(signerName);
    }

    /// <summary>
    /// Find the specific signature in the form.
    /// </summary>
    /// <param name="form">form</param>
    /// <param name="signerName">signature name</param>
    /// <returns></returns>
    private PdfSignatureFieldWidget FindSignature(PdfFormWidget form, string signerName)
    {
        // Fields that are not signature fields are skipped. The first signature field matches
        // either by its Signature object's name or by a name entry in its dictionary; null is
        // returned when none matches.
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (null == field)
            {
                continue;
            }
            PdfDictionary dict = field.Dictionary;
            if (null != field.Signature && field.Signature.SignatureName == signerName)
            {
                return field;
            }
            if (null != dict && null != dict.Get(PdfNamedAction.b("", 6))
                && (dict.Get(PdfNamedAction.b("", 6)) as PdfName).GetValue() == signerName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Return true if one of the form fields still holds a signature.
    /// </summary>
    internal bool HasSignatureFields()
    {
        // True if any kid of a signature field has an entry whose name value matches a given name.
        // If none does, the result depends on whether a dictionary referenced from the catalog
        // contains a given key. A form with no fields throws ApplicationException.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (null != form && (null == form.FieldsWidget || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("Form doesn't contain any signature field.");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (null == field)
            {
                continue;
            }
            PdfDictionary fieldDict = field.Dictionary;
            // Fields without a kids entry are skipped, since only their kids are inspected.
            if (!fieldDict.ContainsKey(PdfNamedAction.b("", 3)))
            {
                continue;
            }
            PdfArray kids = PdfResolver.Dereference(fieldDict.Get(PdfNamedAction.b("", 3))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 3))
                    && (PdfResolver.Dereference(kid.Get(PdfNamedAction.b("", 3))) as PdfName).GetValue() == PdfNamedAction.b("", 3))
                {
                    return true;
                }
            }
        }

        // The catalog check runs only when no kid matched, and it also covers a missing or
        // non-dictionary entry, which gives false.
        PdfDictionary perms = PdfResolver.Dereference(Catalog.Get(PdfNamedAction.b("", 3))) as PdfDictionary;
        if (null == perms || !perms.ContainsKey(PdfNamedAction.b("", 3)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Remove the signature fields of the document's form.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        // Uses the same walk as HasSignatureFields, but it removes the matching field from the
        // form's field collection. It then deletes a key from a dictionary referenced from the
        // catalog, when that key exists.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (null != form && (null == form.FieldsWidget || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("Form doesn't contain any signature field.");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (null == field)
            {
                continue;
            }
            PdfDictionary fieldDict = field.Dictionary;
            if (!fieldDict.ContainsKey(PdfNamedAction.b("", 7)))
            {
                continue;
            }
            PdfArray kids = PdfResolver.Dereference(fieldDict.Get(PdfNamedAction.b("", 7))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 7))
                    && (PdfResolver.Dereference(kid.Get(PdfNamedAction.b("", 7))) as PdfName).GetValue() == PdfNamedAction.b("", 7))
                {
                    // The removal happens for each matching kid, while the index-based loop over
                    // FieldsWidget is still running.
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        // A missing or non-dictionary catalog entry leaves the catalog unchanged.
        PdfDictionary perms = PdfResolver.Dereference(Catalog.Get(PdfNamedAction.b("", 7))) as PdfDictionary;
        if (null != perms && perms.ContainsKey(PdfNamedAction.b("", 7)))
        {
            perms.Remove(PdfNamedAction.b("", 7));
        }
    }

    /// <summary>
    /// Extracts the signature contents of the named signature.
    /// </summary>
    /// <returns>the signature content</returns>
    internal byte[] GetSignatureContents(string signerName)
    {
        // Returns null when no field matches the name. A matching field whose contents entry is
        // missing or of another type throws ArgumentException.
        PdfDictionary signature = FindField(signerName);
        if (null == signature)
        {
            return null;
        }

        byte[] signedData;
        try
        {
            // The contents are read as a PdfName, and its raw bytes are returned.
            signedData = (signature.Get(PdfNamedAction.b("", 12)) as PdfName).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format("Form doesn't contain \'{0}\' signature field.", signerName));
        }
        return signedData;
    }

    internal PdfDictionary FindField(string signerName)
    {
        // Same validation as VerifySignature: an empty name throws ArgumentException, and a form
        // without fields throws ApplicationException.
        if (null == signerName || signerName == "")
        {
            throw new ArgumentException("Signer name can't be null or empty.");
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (null != form && (null == form.FieldsWidget || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("Form doesn't contain any signature field.");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (null == field)
            {
                continue;
            }
            PdfDictionary dict = field.Dictionary;
            // Signature fields whose dictionary lacks the name entry are skipped instead of being
            // treated as a mismatch.
            if (null == dict || null == dict.Get(PdfNamedAction.b("", 15)))
            {
                continue;
            }
            if ((dict.Get(PdfNamedAction.b("", 15)) as PdfName).GetValue() != signerName)
            {
                continue;
            }
            // The first field whose name matches ends the search. If its value is neither a
            // reference nor a dictionary, null is returned and later fields are not checked.
            if (dict.Get(PdfNamedAction.b("", 15)) is PdfReferenceHolder)
            {
                return (dict.Get(PdfNamedAction.b("", 15)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            return dict.Get(PdfNamedAction.b("", 15)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Fetch the signed document bytes from the stream.
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    private byte[] GetDocumentBytes(PdfArray range)
    {
        // Two passes over the start/length pairs: the first checks that each pair and the running
        // total stay inside the stream, and the second copies each pair into consecutive offsets
        // of the result.
        byte[] out_bytes = null;

        long streamLength = m_stream.Length;
        long total = 0;
        // An odd trailing element of the range array is ignored, since only Count() / 2 pairs are
        // read.
        for (int i = 0; i < range.Count() / 2; i++)
        {
            long start = (range.Get(2 * i) as PdfNumber).GetValue();
            long length = (range.Get(2 * i + 1) as PdfNumber).GetValue();
            // A negative start or length, a start past the end, or a length running past the end
            // throws PdfException before any memory is allocated.
            if (start < 0 || length < 0 || start > streamLength || length > streamLength - start)
            {
                throw new PdfException("The signature byte range lies outside the document.");
            }
            // The total is checked as well, so overlapping ranges cannot ask for more bytes than
            // the stream holds.
            total += length;
            if (total > streamLength)
            {
                throw new PdfException("The signature byte range lies outside the document.");
            }
        }

        // Example: the range [0, 100, 300, 50] on a 400-byte stream gives 150 bytes. Result bytes
        // 0 to 99 come from 0 to 99, and 100 to 149 come from 300 to 349.
        int off = (int)total;
        out_bytes = new byte[off];
        off = 0;
        // Second pass; off moves forward by each length, so each pair lands right after the
        // previous one.
        for (int i = 0; i < range.Count() / 2; i++)
        {
            ReadLen(out_bytes, (range.Get(2 * i) as PdfNumber).GetValue(), off, (range.Get(2 * i + 1) as PdfNumber).GetValue());
            off += (range.Get(2 * i + 1) as PdfNumber).GetValue();
        }
        return out_bytes;
    }

    /// <summary>
    /// Read the specific length of data from the position and return in byte array.
    /// </summary>
    /// <param name="bytes">read bytes</param>
    /// <param name="oriFromPos">original stream position</param>
    /// <param name="toPos">the byte array position</param>
    /// <param name="readLen">the length to read</param>
    /// <returns>the data length read from the stream</returns>
    private int ReadLen(byte[] bytes, int oriFromPos, int toPos, int readLen)
    {
        // Seeks to the requested offset, reads, and restores the previous position, so other
        // readers of m_stream see it unchanged. The byte count read is returned, and
        // GetDocumentBytes ignores it.
        long position = m_stream.Position;
        m_stream.Seek(oriFromPos, SeekOrigin.Begin);
        int len = m_stream.Read(bytes, toPos, readLen);
        m_stream.Seek(position, SeekOrigin.Begin);
        return len;
    }

    #endregion

    /// <summary>
    /// Create attachment collection.
    /// </summary>
    /// <returns></returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with an empty one, creating the catalog's names
        // dictionary if needed and attaching the collection to it.
        m_Attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetAttachments(m_Attachments);
        return m_Attachments;
    }

    /// <summary>
    /// Create bookmarks.
    /// </summary>
    /// <returns></returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached collection with an empty one and stores it in the catalog as an
        // indirect reference, so the next save writes it.
        m_Bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 14), new PdfReferenceHolder((IPdfElement)m_Bookmarks));
        return m_Bookmarks;
    }

    /// <summary>
    /// Saves PDF file contents into the passed stream.
    /// </summary>
    /// <param name="stream">Output stream to save PDF file.</param>
    public override void Save(Stream stream)
    {
        // In the incremental branch, the original bytes are written unchanged and the changes are
        // appended after them. Otherwise the document is written through a fresh resolver built
        // over the same stream and encrypt dictionary.
        PdfResolver oriCrossTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // PrepareSave runs before the branch is chosen, for both kinds of save.
            PrepareSave();
            // Besides the encryption and IncrementalUpdate checks used by SaveToFile, the version
            // in the file header must equal FileStructure.Version; any version change forces a
            // full rewrite.
            if (Security.Enabled == m_bEncrypted
                && (!m_bEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version)
            {
                WriteOriginal(writer);
                m_isAppended = true;
                WriteDocument(writer);
            }
            else
            {
                // The resolver built while parsing is kept aside; the temporary one is attached to
                // this document and used only for this write.
                oriCrossTable = CrossTable;
                base.SetCrossTable(new PdfResolver(oriCrossTable.GetStream(), oriCrossTable.GetEncryptDictionary()));
                CrossTable.Attach(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // Restored in finally, so a failed write still leaves the document with its
                    // parsing resolver.
                    base.SetCrossTable(oriCrossTable);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to add, and each field is added
    /// together with the page it belongs to.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> annots)
    {
        if (annots.Count > 0 && null == Form)
        {
            EnsureForm();
        }

        // The count is captured once, so fields appended to the list during the loop are not
        // added.
        for (int i = 0, len = annots.Count; i < len; i++)
        {
            this.Form.Fields.Add(annots[i], page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> annots)
    {
        // Delegates to the page collection's Import, passing the source document and its
        // annotation arrays.
        PdfPageBase ret = this.Pages.Import(doc, page, annots);
        return ret;
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <returns>document information</returns>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Usually already set by UpdateDocumentInformation during Parse. Otherwise it comes
            // from the trailer's information entry, or from the base implementation when that
            // entry is missing or is not a dictionary.
            if (null == m_documentInformation)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary documentInformation = PdfResolver.Dereference(trailer.Get(PdfNamedAction.b("", 2))) as PdfDictionary;
                if (null == documentInformation)
                {
                    m_documentInformation = base.DocumentInformation;
                }
                else
                {
                    m_documentInformation = new PdfDocumentInformation(documentInformation, Catalog);
                }
            }
            return m_documentInformation;
        }
    }

    /// <summary>
    /// Gets form
    /// </summary>
    /// <value>document form</value>
    internal override PdfForm GetForm()
    {
        // When Form is not a PdfFormWidget (including null), EnsureForm runs, and it changes
        // nothing if m_Form is already cached. The value returned is Form, read again after that
        // step.
        PdfFormWidget form = Form as PdfFormWidget;
        if (null == form)
        {
            EnsureForm();
        }
        return Form;
    }

    #region IDisposable

    public override void Dispose()
    {
        // Dispose(true) releases the page render streams; the finalizer is then suppressed because
        // nothing remains for it to do.
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        // The explicit interface method forwards to the public override, so using statements and
        // direct calls run the same code.
        Dispose();
    }

    private void Dispose(bool bIsDisposing)
    {
        // Runs only once, and the flag is set first, so a second call or a call from the finalizer
        // does nothing.
        if (!m_bIsDisposed)
        {
            m_bIsDisposed = true;

            // Page render streams are released only on an explicit dispose; the finalizer path
            // does not touch the page objects.
            if (bIsDisposing && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    var renderStream = page.RenderPage;
                    if (null != renderStream)
                    {
                        renderStream.Dispose();
                    }
                }
            }

            // The in-memory copy is closed only for documents opened through the path, byte-array
            // and single-argument stream constructors.
            if (m_IsTemplate && null != m_stream)
            {
                m_stream.Close();
                m_stream.Dispose();
            }
            // The references are cleared in every case, so the stream, form, pages and bookmarks
            // are no longer held after disposal.
            m_stream = null;
            m_Form = null;
            MPages = null;
            m_Bookmarks = null;
        }
    }

    #endregion

    #region override
    /// <summary>
    /// Close the document with all resources.
    /// Please call it at the end of your operation.
    /// </summary>
    public override void Close(bool bCached)
    {
        // Sections are cleared before the base close, and then Dispose runs, so a closed document
        // also releases its stream as Dispose does.
        m_sections = null;
        base.Close(bCached);
        Dispose();
    }
    #endregion

    /// <summary>
    /// Returns a copy of this object.
    /// </summary>
    /// <returns>Copy of the object.</returns>
    public override object Clone()
    {
        // MemberwiseClone is shallow: the copy shares m_stream, the form, bookmarks and catalog
        // with the original, so disposing either one closes a stream the other still uses.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Writes the page labels of the added page numbers into the catalog.
    /// </summary>
    internal void RebuildPageNumbers()
    {
        // Gets or creates the page-labels dictionary in the catalog and gives it a new numbers
        // array on each call, so labels written earlier are replaced.
        PdfDictionary pageLabels = Catalog.Get(PdfNamedAction.b("", 9)) as PdfDictionary;
        if (null == pageLabels)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.b("", 9), pageLabels);
        }

        // The array holds alternating start index and label entries, one pair for each child of
        // the page tree root.
        PdfArray nums = new PdfArray();
        pageLabels.SetValue(PdfNamedAction.b("", 9), nums);
        IPdfObject pagesObject = Catalog.Get(PdfNamedAction.b("", 9));
        PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        PdfArray kids = pages.Get(PdfNamedAction.b("", 9)) as PdfArray;
        int pageIndex = 0;
        // A child with no stored page number gets a default PdfPageNumber. Example: root children
        // holding 3 and 2 pages give [0, label0, 3, label1].
        for (int i = 0; i < kids.Count(); i++)
        {
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (null == pageNumber)
            {
                pageNumber = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(pageIndex));
            PdfReferenceHolder holder = kids.Get(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(holder) as PdfDictionary;
            PdfArray kidPages = kid.Get(PdfNamedAction.b("", 9)) as PdfArray;
            // Counts only the child's direct kids, which is where the next label's start index
            // comes from.
            pageIndex += kidPages.Count();
            nums.Add(((IPdfElement)pageNumber).GetElement());
        }
    }

    internal override bool IsEncrypted
    {
        // Fixed at parse time by SetupEncryption; later changes to Security do not update it.
        get { return m_bEncrypted; }
    }

    #region parsing

    /// <summary>
    /// Parse the hold stream
    /// </summary>
    private void Parse(Stream stream)
    {
        // The copy from PrepareStream is a MemoryStream, so this check fails only for streams
        // passed in some other way.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException("Cannot read PDF", "stream");

        m_stream = stream;
        PdfObjectTable objects = new PdfObjectTable();
        base.SetPdfObjects(objects);
        m_sections = new PdfSectionCollection(this);
        // If the cross-reference table is invalid, the objects are read directly from the stream
        // and loaded into it, so the document can still be opened.
        PdfResolver crossTable = new PdfResolver(stream, this);
        if (!crossTable.GetCrossReference().IsValid)
        {
            PdfReader reader = new PdfReader(stream, crossTable.GetCrossReference());
            var readObjects = reader.ReadObjects();
            crossTable.GetCrossReference().Load(readObjects, crossTable);
        }

        base.SetCrossTable(crossTable);
        // Must come before CreateCatalog, because the resolver receives the encryptor here and the
        // catalog objects are read through that resolver.
        m_bEncrypted = SetupEncryption();
        base.SetCatalog(CreateCatalog());
        // Runs after the catalog exists, because it reads the catalog's XMP metadata.
        // ReadFileStructure also compares against a version entry in the catalog.
        UpdateDocumentInformation();
        ReadFileStructure();
        ReadMarkInfo();

        // A true boolean catalog entry triggers OnNeedsRendering; a value that is missing or not
        // boolean is ignored.
        if (Catalog.ContainsKey(PdfNamedAction.b("", 17)))
        {
            IPdfObject value = Catalog.Get(PdfNamedAction.b("", 17));
            if (value is PdfBoolean && (value as PdfBoolean).GetValue())
            {
                OnNeedsRendering();
            }
        }
    }

    private void OnNeedsRendering()
    {
    }

    private void ReadMarkInfo()
    {
        // The flag is read from the catalog's mark-info dictionary, and FileStructure.TaggedPdf is
        // changed only when that dictionary holds the key.
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().Get(PdfNamedAction.b("", 12)) as PdfDictionary;
        if (null != markInfo && markInfo.ContainsKey(PdfNamedAction.b("", 12)))
        {
            PdfBoolean marked = markInfo.Get(PdfNamedAction.b("", 12)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void ReadFileStructure()
    {
        // LoadFile is true only while the version read at load time is being assigned.
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion ReadVersion(bool loading)
    {
        // A header that cannot be recognised, or a version string that is not listed, gives
        // version 1.5.
        PdfVersion version = PdfVersion.Version1_5;
        PdfLineReader reader = new PdfLineReader(m_stream);
        // Reading from offset zero moves m_stream's position; other readers such as ReadLen and
        // WriteOriginal set their own position before reading.
        reader.Seek(0L);
        string header = reader.ReadLine();
        string catalogVersion = string.Empty;
        // The catalog's version name, dereferenced if it is indirect, is given the same prefix as
        // the header so that the two strings can be compared.
        if (null != Catalog && Catalog.ContainsKey(PdfNamedAction.b("", 12)))
        {
            IPdfObject value = Catalog.Get(PdfNamedAction.b("", 12));
            if (value is PdfReferenceHolder)
            {
                value = (value as PdfReferenceHolder).GetObject();
            }
            catalogVersion = string.Concat(PdfNamedAction.b("", 12), (value as PdfNameObject).GetValue());
        }

        // A first line without the expected prefix returns the default. Otherwise the next line is
        // read and compared, and a missing next line also gives the default.
        if (!header.StartsWith(PdfNamedAction.b("", 12)))
        {
            return version;
        }
        header = reader.ReadLine();
        if (null == header)
        {
            return version;
        }
        // When the header sorts before the catalog version, the catalog version is used, so the
        // later of the two declarations decides.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }

        if (header == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_2;
            // Only the loading call from ReadFileStructure turns off incremental updates for this
            // version; the call in Save passes false and leaves the flag as it is.
            if (loading)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 12))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        // The wrapper is registered against the resolver's catalog dictionary, so later lookups of
        // that dictionary return this PdfCatalog.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
        PdfObjects.Register(CrossTable.GetCatalogDictionary(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (null != catalogDictionary)
        {
            CheckCatalogChanges(catalogDictionary);
        }
        return catalog;
    }

    private void CheckCatalogChanges(PdfDictionary catalog)
    {
        // An entry that is referenced or stored directly is examined in both of its forms; if a
        // given key is present in it, the document is marked dirty.
        if (catalog.ContainsKey(PdfNamedAction.b("", 14)))
        {
            if (catalog.Get(PdfNamedAction.b("", 14)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.Get(PdfNamedAction.b("", 14)) as PdfReferenceHolder;
                PdfDictionary dictionary = holder.GetObject() as PdfDictionary;
                if (null != dictionary && dictionary.ContainsKey(PdfNamedAction.b("", 14)))
                {
                    IsDirty = true;
                }
            }
            else if (catalog.Get(PdfNamedAction.b("", 14)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.Get(PdfNamedAction.b("", 14)) as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.b("", 14)) || dictionary.ContainsKey(PdfNamedAction.b("", 14)))
                {
                    IsDirty = true;
                }
            }
        }

        // The second check runs only when the first did not already mark the document dirty.
        if (IsDirty || !catalog.ContainsKey(PdfNamedAction.b("", 14)))
        {
            return;
        }

        if (catalog.Get(PdfNamedAction.b("", 14)) is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog.Get(PdfNamedAction.b("", 14)) as PdfReferenceHolder;
            PdfDictionary dictionary = holder.GetObject() as PdfDictionary;
            if (null != dictionary && (dictionary.ContainsKey(PdfNamedAction.b("", 14)) || dictionary.ContainsKey(PdfNamedAction.b("", 14))))
            {
                IsDirty = true;
            }
        }
        else if (catalog.Get(PdfNamedAction.b("", 14)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.Get(PdfNamedAction.b("", 14)) as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.b("", 14)) || dictionary.ContainsKey(PdfNamedAction.b("", 14)))
            {
                IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Reads the document information dictionary and updates it from the XMP metadata.
    /// </summary>
    private void UpdateDocumentInformation()
    {
        PdfDictionary information = null;
        // An indirect information entry is dereferenced. A direct one is wrapped in a reference
        // holder, dereferenced, and added to the resolver's object cache.
        IPdfObject informationObject = CrossTable.GetTrailer().Get(PdfNamedAction.b("", 3));
        if (null != informationObject)
        {
            if (informationObject is PdfReferenceHolder)
            {
                information = PdfResolver.Dereference(informationObject) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(informationObject);
                information = PdfResolver.Dereference(holder) as PdfDictionary;
                CrossTable.GetObjectCache().Add(information);
            }
        }

        // Syncing from the XMP metadata happens only for encrypted documents that have metadata;
        // unencrypted documents keep their information dictionary as stored.
        if (null != information && m_bEncrypted && null != Catalog.GetMetadata())
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            // For each entry that already exists, the XMP value replaces it when that value is
            // non-empty and differs; missing entries are not created.
            if (information.ContainsKey(PdfNamedAction.b("", 3))
                && null != metadata.PDFSchema
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (information.Get(PdfNamedAction.b("", 3)) as PdfName).GetValue())
            {
                information.SetValue(PdfNamedAction.b("", 3), new PdfName(metadata.PDFSchema.GetProducer()));
            }

            // The title is taken from the first item of the Dublin Core title list.
            if (information.ContainsKey(PdfNamedAction.b("", 3))
                && null != metadata.DublinCoreSchema.GetTitle().GetItems()
                && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != (information.Get(PdfNamedAction.b("", 3)) as PdfName).GetValue())
            {
                information.SetValue(PdfNamedAction.b("", 3), new PdfName(metadata.DublinCoreSchema.GetTitle().GetItems()[0]));
            }

            if (information.ContainsKey(PdfNamedAction.b("", 3))
                && null != metadata.DublinCoreSchema
                && metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetText() != (information.Get(PdfNamedAction.b("", 3)) as PdfName).GetValue())
            {
                information.SetValue(PdfNamedAction.b("", 3), new PdfName(metadata.DublinCoreSchema.GetCreator().GetText()));
            }

            if (information.ContainsKey(PdfNamedAction.b("", 3))
                && null != metadata.BasicSchema
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (information.Get(PdfNamedAction.b("", 3)) as PdfName).GetValue())
            {
                information.SetValue(PdfNamedAction.b("", 3), new PdfName(metadata.BasicSchema.GetCreatorTool()));
            }

            if (information.ContainsKey(PdfNamedAction.b("", 3))
                && null != metadata.BasicSchema
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (information.Get(PdfNamedAction.b("", 3)) as PdfName).GetValue())
            {
                // The create date is written using a format string returned by PdfNamedAction; the
                // modify date below is written the same way.
                information.SetValue(PdfNamedAction.b("", 3), new PdfName(metadata.BasicSchema.GetCreateDate().ToString(PdfNamedAction.b("", 3))));
            }

            if (information.ContainsKey(PdfNamedAction.b("", 3))
                && null != metadata.BasicSchema
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (information.Get(PdfNamedAction.b("", 3)) as PdfName).GetValue())
            {
                information.SetValue(PdfNamedAction.b("", 3), new PdfName(metadata.BasicSchema.GetModifyDate().ToString(PdfNamedAction.b("", 3))));
            }
        }

        // The dictionary is wrapped and registered, so the DocumentInformation getter returns this
        // wrapper instead of reading the trailer again.
        if (null != information)
        {
            m_documentInformation = new PdfDocumentInformation(information, Catalog);
            PdfObjects.Register(information, ((IPdfElement)m_documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Sets up the decryption of an encrypted document with the given password.
    /// </summary>
    /// <returns>Whether the document is encrypted.</returns>
    private bool SetupEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        // Without an encrypt dictionary nothing is set up, and the method returns false.
        if (null != encryptDictionary)
        {
            // A missing password becomes the empty string, so a document whose password check
            // accepts an empty password opens without one being given.
            if (null == m_Password)
            {
                m_Password = string.Empty;
            }

            // An encrypted document must carry a trailer ID, and one without it throws
            // PdfDocumentException. The first element of the ID array takes part in the password
            // check.
            IPdfObject id = trailer.Get(PdfNamedAction.b("", 16));
            if (null == id)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 16));
            }

            PdfArray idArray = id as PdfArray;
            PdfName fileId = idArray.Get(0) as PdfName;
            encrypted = true;
            PdfEncryptionHandler encryptor = new PdfEncryptionHandler();
            // The optional metadata-encryption flag is applied before Load reads the rest of the
            // encrypt dictionary.
            if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 16)))
            {
                encryptor.SetEncryptMetadata((encryptDictionary.Get(PdfNamedAction.b("", 16)) as PdfBoolean).GetValue());
            }
            encryptor.Load(encryptDictionary);
            // A password that fails the check stops loading with PdfDocumentException.
            if (!encryptor.CheckPassword(m_Password, fileId))
            {
                throw new PdfDocumentException("The password is invalid");
            }

            // The same encryptor goes to Security and to the resolver; Save and SaveToFile later
            // call Security.Encryptor.HasChanged on it.
            encryptDictionary.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return encrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Returns null when the catalog has no form entry or the entry is not a dictionary. The
        // empty fields array lets Count() run when there is no fields entry.
        PdfDictionary form = PdfResolver.Dereference(catalog.Get(PdfNamedAction.b("", 17))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (null != form && form.ContainsKey(PdfNamedAction.b("", 17)))
        {
            fields = form.Get(PdfNamedAction.b("", 17)) as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.b("", 17)) && fields.Count() == 0)
        {
            form = PdfResolver.Dereference(catalog.Get(PdfNamedAction.b("", 17))) as PdfDictionary;
        }
        return form;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Returns null when the catalog has no names entry or the entry is not a dictionary; the
        // Attachments getter then creates one.
        PdfDictionary names = PdfResolver.Dereference(catalog.Get(PdfNamedAction.b("", 7))) as PdfDictionary;
        return names;
    }

    #endregion

    #region writing

    private void WriteDocument(PdfWriter writer)
    {
        // The writer must be bound to the document before the cross table writes through it.
        writer.SetDocument(this);
        // Page labels are rebuilt before CrossTable.Write, so the new label array is part of this
        // output.
        if (m_hasPageNumbers)
        {
            RebuildPageNumbers();
        }
        CrossTable.Write(writer);
        // The write state is recorded only after the cross table has been written.
        PdfWriteState state = new PdfWriteState(writer);
        base.SetWriteState(state);
    }

    private void WriteOriginal(PdfWriter writer)
    {
        // The whole in-memory copy is written unchanged, so the incremental update that follows is
        // appended after the original bytes.
        long length = m_stream.Length;
        byte[] bytes = new byte[length];
        m_stream.Position = 0;
        m_stream.Read(bytes, 0, (int)length);
        writer.Write(bytes);
    }

    /// <summary>
    /// Copies the stream into memory without its trailing zero bytes.
    /// </summary>
    private Stream PrepareStream(Stream stream)
    {
        // Reads the caller's stream from position zero and moves its position. The backward scan
        // drops trailing zero bytes; for example, a 10-byte input ending in three zeros gives a
        // 7-byte copy.
        byte[] bytes = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(bytes, 0, bytes.Length);
        // An empty input, or one made only of zero bytes, makes the backward scan throw
        // IndexOutOfRangeException.
        int last = bytes.Length - 1;
        while (bytes[last] == 0)
        {
            last--;
        }

        // The trimmed bytes go into a new MemoryStream, which is left positioned at its end.
        byte[] trimmed = new byte[last + 1];
        Array.Copy(bytes, trimmed, last + 1);
        bytes = null;
        MemoryStream preparedStream = new MemoryStream();
        preparedStream.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return preparedStream;
    }

    #endregion
}
