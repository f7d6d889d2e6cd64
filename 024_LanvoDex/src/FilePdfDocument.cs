/*
 * Loads an existing PDF from a path, a byte array or a stream, exposes its form, bookmarks,
 * attachments, metadata, page labels and signatures, and writes it back out. Every constructor
 * ends in Initialize. Initialize keeps the seekable source in m_stream and wraps it in a PdfReader
 * stored as CrossTable. It then runs LoadSecurity before the catalog is created, and afterwards
 * syncs document information and reads the header version. Form, Bookmarks, Attachments and
 * DocumentInformation are built from the catalog or trailer on first read and cached in fields.
 * Save either copies the original bytes and appends a new section, or rewrites everything through
 * a fresh reader. Dispose releases rendered pages and closes the stream only when a path or byte
 * constructor created it.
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
/// Represents a PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class FilePdfDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Password passed to encryptor.CheckPassword in LoadSecurity; only the stream-and-password
    /// constructor sets it, and LoadSecurity turns null into an empty string before the check.
    /// </summary>
    string m_openPassword;

    /// <summary>
    /// Source stream behind CrossTable; it is read again for the header version, signature byte
    /// ranges and incremental copies, so it must stay open and seekable while the object is in use.
    /// </summary>
    Stream m_stream;

    /// <summary>
    /// Result of LoadSecurity; Save compares it with Security.Enabled to decide whether the
    /// original bytes can be reused.
    /// </summary>
    bool m_isEncrypted;

    /// <summary>
    /// Cached form wrapper, filled lazily by Form or by InitializeForm and cleared by Dispose.
    /// </summary>
    PdfFormWidget m_form;

    PdfBookmarkCollection m_bookmarks;

    /// <summary>
    /// True only for the path and byte-array constructors; Dispose closes m_stream only when it is
    /// set.
    /// </summary>
    bool m_closeStream;

    /// <summary>
    /// Makes Dispose(bool) run once even when Dispose, Close and the finalizer all reach it.
    /// </summary>
    bool m_isDisposed;

    /// <summary>
    /// Usually filled during load by SynchronizeDocumentInformation; otherwise the
    /// DocumentInformation getter fills it on first read.
    /// </summary>
    PdfDocumentInformation m_documentInformation;

    /// <summary>
    /// Target of the full Save that SaveToFile performs before writing to m_stream.
    /// </summary>
    MemoryStream m_tempStream = new MemoryStream();

    /// <summary>
    /// Holds only RGB, CMYK or GrayScale once assigned through ColorSpace.
    /// </summary>
    PdfColorSpace m_colorSpace;

    PdfAttachmentCollection m_attachments;

    /// <summary>
    /// Stored by the password constructors and exposed through Password; LoadSecurity checks
    /// m_openPassword instead.
    /// </summary>
    string m_password;

    PdfPageNumber m_pageNumber;

    /// <summary>
    /// Labels added through the PageNumber setter; BuildPageTree reads them by the index of each
    /// top-level page-tree kid.
    /// </summary>
    PdfPageNumberCollection m_pageNumberCollection;

    /// <summary>
    /// Once set, WriteDocument rebuilds the page-label tree on every save.
    /// </summary>
    bool is_pageNumberSet;

    /// <summary>
    /// Set by CheckModification when the catalog entry it inspects holds the key it looks for.
    /// </summary>
    bool m_isModified;

    /// <summary>
    /// Path from a file constructor; when present, SaveToFile copies the saved bytes back to this
    /// file.
    /// </summary>
    string m_path;

    /// <summary>
    /// None means not yet known; the ConformanceLevel getter detects it again on each read while it
    /// stays None.
    /// </summary>
    PdfConformanceLevel m_conformanceLevel;

    #endregion

    #region Properties

    internal bool IsModified
    {
        get { return m_isModified; }
        set { m_isModified = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return m_pageNumber;
        }
        // The setter appends to m_pageNumberCollection instead of assigning m_pageNumber, so each
        // assignment adds one more label entry for BuildPageTree.
        set
        {
            if (m_pageNumberCollection == null)
            {
                m_pageNumberCollection = new PdfPageNumberCollection();
            }
            is_pageNumberSet = true;
            m_pageNumberCollection.Add(value);
        }
    }

    internal string Password
    {
        get { return m_password; }
        set { m_password = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once from the embedded-files dictionary and attached to the catalog; when that
            // dictionary is missing, null is returned and the next read tries again.
            if (m_attachments == null)
            {
                PdfDictionary names = GetEmbeddedFilesDictionary();
                if (names != null)
                {
                    // Create file attachments collection
                    m_attachments = new PdfAttachmentCollection(names, CrossTable);
                    if (m_attachments != null)
                    {
                        Catalog.SetAttachments(m_attachments);
                    }
                }
            }
            return m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any value other than the three supported ones, including one never assigned, reads
            // back as RGB.
            if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
                return m_colorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                m_colorSpace = value;
            else
                m_colorSpace = PdfColorSpace.RGB;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // The first read wraps the catalog's form dictionary and attaches it to the catalog.
            // When PdfPageBase.annotationFlag is false, this first read also calls
            // RemoveAnnotations on every page of the owning document that is a PdfPageWidget. A
            // document without a form dictionary returns null and repeats the lookup on later
            // reads.
            if (m_form == null)
            {
                PdfDictionary acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    m_form = new PdfFormWidget(acroForm, CrossTable);
                    if (m_form != null)
                    {
                        Catalog.SetForm(m_form);
                        if (!PdfPageBase.annotationFlag)
                        {
                            FilePdfDocument document = m_form.CrossTable.Document as FilePdfDocument;
                            for (int i = 0; i < document.Pages.Count; i++)
                            {
                                if (document.Pages[i] is PdfPageWidget)
                                {
                                    (document.Pages[i] as PdfPageWidget).RemoveAnnotations();
                                }
                            }
                        }
                    }
                }
            }
            return m_form;
        }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // The info dictionary is taken from the trailer. When that entry is missing or is not
            // a dictionary, the base class's DocumentInformation is cached instead.
            if (m_documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary dic = PdfReader.Dereference(trailer[PdfResetAction.b("", 19)]) as PdfDictionary;

                if (dic != null)
                    m_documentInformation = new PdfDocumentInformation(dic, Catalog);
                else
                    m_documentInformation = base.DocumentInformation;
            }
            return m_documentInformation;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (m_bookmarks == null)
            {
                // An existing outline entry is wrapped and expanded with SetBookmarks. Otherwise
                // CreateBookmarks runs, which writes a new entry into the catalog, so merely
                // reading this property on a document without bookmarks changes the catalog.
                if (Catalog.ContainsKey(PdfResetAction.b("", 13)))
                {
                    PdfDictionary outlines = PdfReader.Dereference(Catalog[PdfResetAction.b("", 13)]) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.SetBookmarks();
                }
                else
                {
                    m_bookmarks = CreateBookmarks();
                }
            }

            return m_bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        set { m_conformanceLevel = value; }
        get
        {
            // A level set through the setter, or detected earlier, is returned without scanning
            // again.
            if (m_conformanceLevel != PdfConformanceLevel.None)
                return m_conformanceLevel;

            // Scans the output-intent dictionaries in order and stops at the first match. One
            // subtype value gives Pdf_A1B. Another gives Pdf_X1A2001, but only when the document
            // information also holds the expected version string. Entries that are not
            // dictionaries are skipped.
            PdfArray outputIntents = Catalog[PdfResetAction.b("", 7)] as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents[i] as PdfDictionary;
                    if (intent == null)
                        continue;

                    PdfName subtype = intent[PdfResetAction.b("", 7)] as PdfName;
                    if (subtype.Value == PdfResetAction.b("", 7))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == PdfResetAction.b("", 7)
                        && DocumentInformation.Dictionary.ContainsKey(PdfResetAction.b("", 7)))
                    {
                        PdfString version = DocumentInformation.Dictionary[PdfResetAction.b("", 7)] as PdfString;
                        if (version.Value == PdfResetAction.b("", 7))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // With an output-intent array and no A1B match, the level found there, possibly None,
            // is returned without looking at XMP. An A1B match still goes on to the XMP check
            // below, which resets the level to None when no node matches.
            if (outputIntents != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return m_conformanceLevel;

            string first = PdfResetAction.b("", 7);
            string second = PdfResetAction.b("", 7);

            XmlElement element = DocumentInformation.XmpMetadata.Xmpmeta;

            bool match = false;
            // Walks the grandchildren of the XMP root element. A node matches either when it
            // carries both attributes with the expected values, or when its inner XML holds the
            // colour-profile address tested here and its two child elements carry those values.
            foreach (XmlNode child in element.ChildNodes)
            {
                foreach (XmlNode node in child.ChildNodes)
                {
                    XmlAttribute attr = node.Attributes[first];
                    XmlAttribute attr2 = node.Attributes[second];

                    if (attr != null && attr2 != null
                        && attr.Value == PdfResetAction.b("", 7)
                        && attr2.Value == PdfResetAction.b("", 7))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        match = true;
                        break;
                    }
                    if (node.InnerXml.Contains("http://www.w3.org/2003/01/wb/sRGB.icc")
                        && node[first].InnerText == PdfResetAction.b("", 7)
                        && node[second].InnerText == PdfResetAction.b("", 7))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        match = true;
                        break;
                    }
                }
                if (match)
                    break;
            }
            // Since None is never treated as cached, a document with no match is scanned again on
            // the next read.
            if (!match)
            {
                m_conformanceLevel = PdfConformanceLevel.None;
            }
            return m_conformanceLevel;
        }
    }

    internal override bool Encrypted
    {
        get { return m_isEncrypted; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// The chained stream constructor copies the file into memory without trailing zero bytes and
    /// disposes the file stream, so m_stream is a MemoryStream and SaveToFile uses m_path to write
    /// the result back.
    /// </summary>
    public FilePdfDocument(string filename) :
        this(OpenFile(filename))
    {
        m_closeStream = true;
        m_path = filename;
    }

    /// <summary>
    /// The password constructor does not trim, so m_stream stays the FileStream from OpenFile,
    /// which may be read-only.
    /// </summary>
    public FilePdfDocument(string filename, string password)
        : this(OpenFile(filename), password)
    {
        m_closeStream = true;
        Password = password;
        m_path = filename;
    }

    /// <summary>
    /// The bytes are wrapped in a MemoryStream and then trimmed by the stream constructor.
    /// </summary>
    public FilePdfDocument(byte[] bytes) :
        this(OpenBytes(bytes))
    {
        m_closeStream = true;
    }

    public FilePdfDocument(byte[] bytes, string password)
        : this(OpenBytes(bytes), password)
    {
        Password = password;
        m_closeStream = true;
    }

    /// <summary>
    /// The caller's stream is copied into a new MemoryStream without its trailing zero bytes and
    /// then disposed, so it cannot be used after this call. m_closeStream stays false.
    /// </summary>
    public FilePdfDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfResetAction.b("", 1));
        }

        Stream trimmedStream = TrimTrailingZeros(stream);

        Initialize(trimmedStream);
    }

    /// <summary>
    /// Unlike the single-argument stream constructor, this one uses the caller's stream as is,
    /// without copying or trimming, and requires a non-null password.
    /// </summary>
    public FilePdfDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfResetAction.b("", 7));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfResetAction.b("", 7));
        }

        m_openPassword = password;

        Initialize(stream);
    }

    #endregion

    /// <summary>
    /// Runs only when Dispose was never called; it skips disposing page holders but still closes a
    /// stream the object owns.
    /// </summary>
    ~FilePdfDocument()
    {
        Dispose(false);
    }

    #region Private/Internals static methods
    /// <summary>
    /// A file marked read-only is opened for reading. Otherwise it tries read/write with shared
    /// reads and falls back to read-only when an IOException occurs, for example when another
    /// process holds the file. A missing file throws ArgumentException.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfResetAction.b("", 12));
        }

        if (File.Exists(filename))
        {
            FileInfo fileInfo = new FileInfo(filename);
            bool isOnlyReading = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            if (isOnlyReading)
            {
                return fileInfo.OpenRead();
            }
            try
            {
                return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                //try to open for read only
                return fileInfo.OpenRead();
            }
        }

        throw new ArgumentException(PdfResetAction.b("", 12), PdfResetAction.b("", 12));
    }

    private static Stream OpenBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(PdfResetAction.b("", 19));
        }

        return new MemoryStream(bytes);
    }

    #endregion

    #region Internals members

    /// <summary>
    /// The whole document is saved into m_tempStream first, then m_stream must be writable or a
    /// PdfException is thrown.
    /// </summary>
    public void SaveToFile()
    {
        Save(m_tempStream);

        if (!m_stream.CanWrite)
        {
            throw new PdfException(PdfResetAction.b("", 8));
        }

        using (PdfWriter writer = new PdfWriter(m_stream))
        {
            // Incremental mode appends the new objects after the existing bytes. Otherwise Save
            // rewrites the document starting at position 0.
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

            // For documents opened from a path, the full contents of m_stream are copied into the
            // file. The file is opened with FileMode.Open for writing.
            if (!string.IsNullOrEmpty(m_path))
            {
                using (FileStream file = new FileStream(m_path, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)m_stream.Length;
                    m_stream.Position = 0;
                    byte[] data = new byte[length];
                    m_stream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached. Otherwise it creates an empty form, stores a
    /// reference to it in the catalog and attaches it, so later field additions have a target.
    /// </summary>
    public void InitializeForm()
    {
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfResetAction.b("", 18), new PdfReference(m_form));
            Catalog.SetForm(m_form);
        }
    }

    /// <summary>
    /// Throws ArgumentException for a null or empty name, and ApplicationException when the form
    /// has no fields or no signature field is returned.
    /// </summary>
    internal override bool VerifySignature(string fieldName)
    {
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException(PdfResetAction.b("", 18));
        }

        //Gets acroform
        PdfFormWidget Acroform = (PdfFormWidget)Form;
        if (Acroform != null && (Acroform.FieldsWidget == null || Acroform.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfResetAction.b("", 18));
        }

        //The field's widget containing the signature value
        PdfSignatureFieldWidget signatureWidget = FindSignatureField(Acroform, fieldName);
        if (signatureWidget == null)
        {
            throw new ApplicationException(string.Format(PdfResetAction.b("", 18), fieldName));
        }

        // The signature value may be stored directly in the widget or behind a reference; both
        // cases produce the signature dictionary.
        PdfDictionary Dictionary = signatureWidget.Dictionary;
        try
        {
            PdfDictionary signatureObj;
            if (Dictionary[PdfResetAction.b("", 18)] is PdfReference)
            {
                signatureObj = (Dictionary[PdfResetAction.b("", 18)] as PdfReference).Object as PdfDictionary;
            }
            else
            {
                signatureObj = Dictionary[PdfResetAction.b("", 18)] as PdfDictionary;
            }

            PdfArray byteArray = signatureObj[PdfResetAction.b("", 18)] as PdfArray;
            if (byteArray == null)
            {
                byteArray = signatureObj[PdfResetAction.b("", 18)] as PdfArray;
            }
            // Reads the bytes covered by this signature's byte range from m_stream.
            byte[] newData = CalculateActualByteRange(byteArray);

            // When the following signature widget carries a name different from the requested one,
            // its byte range supplies the data. In both branches, Verify is called on the
            // requested field's signature object; only the data passed to it changes.
            PdfSignatureFieldWidget nextWidget = FindNextSignatureField(Acroform, fieldName);
            PdfDictionary nextDictionary = nextWidget.Dictionary;
            if (nextDictionary != null
                && nextDictionary[PdfResetAction.b("", 18)] != null
                && (nextDictionary[PdfResetAction.b("", 18)] as PdfString).Value != fieldName)
            {
                PdfArray nextByteArray = nextDictionary[PdfResetAction.b("", 18)] as PdfArray;
                if (nextByteArray == null)
                {
                    nextByteArray = nextDictionary[PdfResetAction.b("", 18)] as PdfArray;
                }
                byte[] nextData = CalculateActualByteRange(nextByteArray);
                //Verify the data against the byte range
                return SignatureHelper.Create(signatureObj).Verify(nextData);
            }

            //Verify the data against the byte range
            return SignatureHelper.Create(signatureObj).Verify(newData);
        }
        catch
        {
            // Any failure while resolving or verifying, including a missing entry or a cast to
            // null, surfaces as ArgumentException carrying the field name.
            throw new ArgumentException(string.Format(PdfResetAction.b("", 18), fieldName));
        }
    }

    /// <summary>
    /// Returns a signature widget using specified signature field name.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget Form, string fieldName)
    {
        // Widget is reassigned on every pass. When no name matches, the method returns the last
        // field's cast result. Example: fields [signature A, text] with an unknown name return
        // null, while [text, signature A] return A.
        PdfSignatureFieldWidget Widget = null;

        for (int i = 0; i < Form.FieldsWidget.Count; i++)
        {
            Widget = Form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (Widget == null)
            {
                continue;
            }

            PdfDictionary Dictionary = Widget.Dictionary;
            if (Dictionary == null || Dictionary[PdfResetAction.b("", 0)] == null)
            {
                continue;
            }

            if ((Dictionary[PdfResetAction.b("", 0)] as PdfString).Value == fieldName)
            {
                return Widget;
            }
        }

        return Widget;
    }

    /// <summary>
    /// Returns the signature widget that follows the specified signature field.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget Form, string fieldName)
    {
        // On a match at index i, field i+1 is returned (null if it is not a signature widget). A
        // match on the last field returns that field itself, and no match behaves like
        // FindSignatureField. Example: for [sigA, sigB], asking for sigA returns sigB, and asking
        // for sigB returns sigB.
        PdfSignatureFieldWidget Widget = null;

        for (int i = 0; i < Form.FieldsWidget.Count; i++)
        {
            Widget = Form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (Widget == null)
            {
                continue;
            }

            PdfDictionary Dictionary = Widget.Dictionary;
            if (Dictionary == null || Dictionary[PdfResetAction.b("", 16)] == null)
            {
                continue;
            }

            if ((Dictionary[PdfResetAction.b("", 16)] as PdfString).Value == fieldName)
            {
                if (i != Form.FieldsWidget.Count - 1)
                {
                    return Form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }
                return Widget;
            }
        }

        return Widget;
    }

    /// <summary>
    /// Gets the signature contents.
    /// </summary>
    /// <param name="fieldName">Signature field name</param>
    internal byte[] GetSignatureContents(string fieldName)
    {
        // Same validation as VerifySignature. The first signature widget whose name equals
        // fieldName supplies the contents, and null is returned when none matches.
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException(PdfResetAction.b("", 15));
        }

        //Gets acroform
        PdfFormWidget Acroform = (PdfFormWidget)Form;
        if (Acroform != null && (Acroform.FieldsWidget == null || Acroform.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfResetAction.b("", 15));
        }

        for (int i = 0; i < Acroform.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureWidget = Acroform.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
            {
                continue;
            }

            PdfDictionary Dictionary = signatureWidget.Dictionary;
            if (Dictionary == null
                || Dictionary[PdfResetAction.b("", 15)] == null
                || (Dictionary[PdfResetAction.b("", 15)] as PdfString).Value != fieldName)
            {
                continue;
            }

            try
            {
                PdfDictionary signatureObj;
                if (Dictionary[PdfResetAction.b("", 15)] is PdfReference)
                {
                    signatureObj = (Dictionary[PdfResetAction.b("", 15)] as PdfReference).Object as PdfDictionary;
                }
                else
                {
                    signatureObj = Dictionary[PdfResetAction.b("", 15)] as PdfDictionary;
                }
                // Any failure while resolving the signature dictionary or reading its contents
                // becomes an ArgumentException naming the field.
                return SignatureHelper.Create(signatureObj).GetContents();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfResetAction.b("", 15), fieldName));
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the byte range of the signature.
    /// </summary>
    /// <param name="fieldName">Signature field name</param>
    internal byte[] GetSignatureByteRange(string fieldName)
    {
        // Follows the same lookup as GetSignatureContents but returns the raw bytes of a string
        // entry from the signature dictionary; the result is null when no widget matches.
        if (fieldName == null || fieldName == "")
        {
            throw new ArgumentException(PdfResetAction.b("", 13));
        }

        //Gets acroform
        PdfFormWidget Acroform = (PdfFormWidget)Form;
        if (Acroform != null && (Acroform.FieldsWidget == null || Acroform.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfResetAction.b("", 13));
        }

        for (int i = 0; i < Acroform.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureWidget = Acroform.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
            {
                continue;
            }

            PdfDictionary Dictionary = signatureWidget.Dictionary;
            if (Dictionary == null
                || Dictionary[PdfResetAction.b("", 13)] == null
                || (Dictionary[PdfResetAction.b("", 13)] as PdfString).Value != fieldName)
            {
                continue;
            }

            try
            {
                PdfDictionary signatureObj;
                if (Dictionary[PdfResetAction.b("", 13)] is PdfReference)
                {
                    signatureObj = (Dictionary[PdfResetAction.b("", 13)] as PdfReference).Object as PdfDictionary;
                }
                else
                {
                    signatureObj = Dictionary[PdfResetAction.b("", 13)] as PdfDictionary;
                }
                return (signatureObj[PdfResetAction.b("", 13)] as PdfString).Bytes;
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfResetAction.b("", 13), fieldName));
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the signed content described by a byte range.
    /// </summary>
    /// <param name="byteArray">PdfArray containing the pairs of offsets and lengths</param>
    private byte[] CalculateActualByteRange(PdfArray byteArray)
    {
        // The array is read as offset/length pairs; a trailing odd element is ignored. Each pair
        // must lie inside the stream, and the total must fit both the stream length and an int,
        // before anything is allocated.
        long streamLength = m_stream.Length;
        long len = 0;
        for (int i = 0; i < byteArray.Count / 2; i++)
        {
            int rangeOffset = (byteArray[2 * i] as PdfNumber).IntValue;
            int rangeLength = (byteArray[2 * i + 1] as PdfNumber).IntValue;
            if (rangeOffset < 0 || rangeLength < 0 || (long)rangeOffset + rangeLength > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteArray");
            }
            len += rangeLength;
        }

        if (len > streamLength || len > int.MaxValue)
        {
            throw new ArgumentOutOfRangeException("byteArray");
        }

        byte[] newData = new byte[len];

        // Each range is copied into newData starting at count, which then becomes that range's
        // length. Example: [0, 100, 200, 50] gives a 150-byte buffer. Stream bytes 0–99 fill
        // positions 0–99, then bytes 200–249 fill positions 100–149.
        int count = 0;
        for (int index = 0; index < byteArray.Count / 2; index++)
        {
            ReadFileAndCopyToBytes(newData, (byteArray[2 * index] as PdfNumber).IntValue, count, (byteArray[2 * index + 1] as PdfNumber).IntValue);
            count = (byteArray[2 * index + 1] as PdfNumber).IntValue;
        }

        return newData;
    }

    /// <summary>
    /// Reads file and copies bytes in bytearray buffers
    /// </summary>
    /// <param name="buffer">The byte array</param>
    /// <param name="offset">The actual position in the stream</param>
    /// <param name="index">The byte offset in buffers</param>
    /// <param name="noOfByteToRead">The number of bytes</param>
    private int ReadFileAndCopyToBytes(byte[] buffer, int offset, int index, int noOfByteToRead)
    {
        // The stream position is saved and restored so that CrossTable's reads are not disturbed.
        // The return value is the count Read reported, which can be less than requested.
        long lastPos = m_stream.Position;
        m_stream.Seek(offset, SeekOrigin.Begin);
        int bytes = m_stream.Read(buffer, index, noOfByteToRead);
        m_stream.Seek(lastPos, SeekOrigin.Begin);
        return bytes;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with an empty one and registers it as the embedded files
        // of a names dictionary that CreateNames ensures in the catalog.
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached bookmarks and stores a reference to the new, empty collection in the
        // catalog.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfResetAction.b("", 14), new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // BeforeSave runs before the save path is chosen.
            BeforeSave();

            // The original bytes are reused only when all of these hold: the security state
            // matches the loaded one, the encryptor settings are unchanged, incremental update is
            // on, and the header version still equals FileStructure.Version. Example: a 1.4 file
            // saved unchanged is appended to, but raising Version to 1.7 forces a full rewrite.
            if (Security.Enabled == m_isEncrypted
                && !(m_isEncrypted && Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && GetPdfVersionFromFile(false) == FileStructure.Version)
            {
                // The new section is appended after an exact copy of the source bytes.
                CopyOriginalBytes(writer);
                WriteDocument(writer);
            }
            else
            {
                // A full rewrite uses a fresh reader over the same stream and encrypt dictionary.
                // The finally block restores the original CrossTable even when writing throws.
                PdfReader reader = CrossTable;
                CrossTable = new PdfReader(reader.Stream, reader.EncryptDictionary);
                CrossTable.Document = this;
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    CrossTable = reader;
                }
            }
        }
    }

    #region PdfDocumentBase member

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase pdfPageBase, List<PdfArray> newAnnots)
    {
        return Pages.ClonePage(doc, pdfPageBase, newAnnots);
    }

    internal override void AddFields(PdfDocumentBase loadedDocument, PdfPageBase loadedPage, List<PdfField> srcFieldsWidget)
    {
        // Reading Form may build the form from the catalog; InitializeForm creates one only when
        // none exists and there is at least one field to add.
        if (srcFieldsWidget.Count > 0 && Form == null)
        {
            InitializeForm();
        }

        // Adds the fields to the collection of the fields.
        for (int i = 0, count = srcFieldsWidget.Count; i < count; i++)
        {
            PdfField field = srcFieldsWidget[i];
            Form.Fields.Add(field, loadedPage);
        }
    }
    #endregion

    #region Overriden members
    /// <summary>
    /// Unlike Form, this never returns null: a missing form is created first.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;

        if (form == null)
        {
            InitializeForm();
        }
        return Form;
    }

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    public override void Dispose()
    {
        // Suppressing finalization is safe here because Dispose(true) has already done all the
        // cleanup the finalizer would do.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    /// <param name="disposing">If set to <c>true</c> the rendered pages are released as well.</param>
    private void Dispose(bool disposing)
    {
        // After the first call, later calls return at once.
        if (m_isDisposed)
        {
            return;
        }

        m_isDisposed = true;

        // Rendered page holders are released only on an explicit dispose, not from the finalizer.
        if (disposing)
        {
            for (int i = 0; i < Pages.Count; ++i)
            {
                PdfPageBase page = Pages[i];
                PdfPageHolder holder = page.RenderPage;
                if (holder != null)
                {
                    holder.Dispose();
                }
            }
        }

        // Only streams opened by a path or byte constructor are closed; a caller's stream passed
        // to the password constructor stays open.
        if (m_closeStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }

        // The references are cleared even when the stream is not closed, so the object cannot read
        // pages or the form after disposal.
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    public override void Close(bool saveChanges)
    {
        // Sections are dropped before base.Close runs. LoadSecurity also calls Close(true) when
        // the password is wrong.
        m_sections = null;

        base.Close(saveChanges);
        Dispose();
    }

    public override object Clone()
    {
        // Shallow copy: the clone shares m_stream, CrossTable and every cached collection with
        // this object, so disposing one closes an owned stream for both.
        return MemberwiseClone();
    }
    #endregion

    internal void BuildPageTree()
    {
        // Makes sure the catalog holds a label dictionary, then replaces its number array each
        // time, so repeated saves do not accumulate entries.
        PdfDictionary pageLabels = Catalog[PdfResetAction.b("", 18)] as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog[PdfResetAction.b("", 18)] = pageLabels;
        }

        PdfArray number_Tree = new PdfArray();
        pageLabels[PdfResetAction.b("", 18)] = number_Tree;

        IPdfPrimitive pagesPrimitive = Catalog[PdfResetAction.b("", 18)];
        PdfDictionary pages = CrossTable.GetObject(pagesPrimitive) as PdfDictionary;
        PdfArray refkids = pages[PdfResetAction.b("", 18)] as PdfArray;

        int count = 0;
        // For each kid of the root pages dictionary, a start index is added followed by that kid's
        // label. A missing label gets a default PdfPageNumber. The index advances by the size of
        // the kid's own array. Example: kids with 3 and 2 pages give [0, label0, 3, label1].
        for (int i = 0; i < refkids.Count; i++)
        {
            PdfPageNumber tempNumbers = m_pageNumberCollection[i];
            if (tempNumbers == null)
            {
                tempNumbers = new PdfPageNumber();
            }

            number_Tree.Add(new PdfNumber(count));

            PdfReference kidReference = refkids[i] as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid[PdfResetAction.b("", 18)] as PdfArray;
            count += kidPages.Count;

            number_Tree.Add(((IPdfWrapper)tempNumbers).Element);
        }
    }

    private void Initialize(Stream stream)
    {
        // A stream that cannot be read or cannot seek is rejected, because the reader, version
        // check and signature reads all reposition it.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfResetAction.b("", 15), PdfResetAction.b("", 15));
        }

        m_stream = stream;

        FileStructure = new PdfFileHeader();
        m_sections = new PdfSectionCollection(this);

        PdfReader reader = new PdfReader(stream);
        reader.Document = this;
        CrossTable = reader;

        // LoadSecurity runs before CreateCatalog, so the encryptor is already attached to
        // CrossTable when the catalog is wrapped.
        m_isEncrypted = LoadSecurity();

        // Set document catalog
        Catalog = CreateCatalog();

        // SynchronizeDocumentInformation needs Catalog for its XMP metadata. UpdateVersion may
        // switch off incremental updates.
        SynchronizeDocumentInformation();
        UpdateVersion();
        CheckForTaggedContent();
    }

    private void CheckForTaggedContent()
    {
        // A boolean in a catalog dictionary sets FileStructure.TaggedPdf; when the entry is
        // absent, the header's default is kept.
        PdfDictionary markInfo = CrossTable.DocumentCatalog[PdfResetAction.b("", 9)] as PdfDictionary;

        if (markInfo != null && markInfo.ContainsKey(PdfResetAction.b("", 9)))
        {
            PdfBoolean marked = markInfo[PdfResetAction.b("", 9)] as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void UpdateVersion()
    {
        // Passing true lets a 1.2 header turn off incremental updates during load.
        FileStructure.Version = GetPdfVersionFromFile(true);
    }

    #region Version
    //To calculate PDF version
    private PdfVersion GetPdfVersionFromFile(bool updateFileStructure)
    {
        // Version1_5 is returned when the first token does not start with the header marker, and
        // for any version token outside 1.0–1.7.
        PdfVersion version = PdfVersion.Version1_5;
        PdfLexer lexer = new PdfLexer(m_stream);

        lexer.Position = 0;
        string token = lexer.GetNextToken();

        // File starts with string "%PDF-"
        if (token.StartsWith("%PDF-"))
        {
            token = lexer.GetNextToken();
            switch (token)
            {
                case "1.0":
                    version = PdfVersion.Version1_0;
                    break;
                case "1.1":
                    version = PdfVersion.Version1_1;
                    break;
                case "1.2":
                    version = PdfVersion.Version1_2;
                    // Only on the load path (updateFileStructure true) does a 1.2 file force full
                    // rewrites on save; the check inside Save passes false.
                    if (updateFileStructure)
                        FileStructure.IncrementalUpdate = false;
                    break;
                case "1.3":
                    version = PdfVersion.Version1_3;
                    break;
                case "1.4":
                    version = PdfVersion.Version1_4;
                    break;
                case "1.5":
                    version = PdfVersion.Version1_5;
                    break;
                case "1.6":
                    version = PdfVersion.Version1_6;
                    break;
                case "1.7":
                    version = PdfVersion.Version1_7;
                    break;
            }
        }
        return version;
    }
    #endregion

    private PdfCatalog CreateCatalog()
    {
        // The raw catalog dictionary is registered with its wrapper before CheckModification
        // inspects it.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.Register(CrossTable.DocumentCatalog, catalog);

        if (catalog != null)
        {
            CheckModification(catalog);
        }
        return catalog;
    }

    private void CheckModification(PdfDictionary catalog)
    {
        if (!catalog.ContainsKey(PdfResetAction.b("", 11)))
        {
            return;
        }

        // The inspected catalog entry may be a reference or a direct dictionary; in either case
        // IsModified becomes true when that dictionary holds the key checked here.
        if (catalog[PdfResetAction.b("", 11)] is PdfReference)
        {
            PdfReference reference = catalog[PdfResetAction.b("", 11)] as PdfReference;
            PdfDictionary dictionary = reference.Object as PdfDictionary;
            if (dictionary != null && dictionary.ContainsKey(PdfResetAction.b("", 11)))
            {
                IsModified = true;
                return;
            }
            if (dictionary != null && dictionary.ContainsKey(PdfResetAction.b("", 11)))
            {
                IsModified = true;
                return;
            }
        }
        else if (catalog[PdfResetAction.b("", 11)] is PdfDictionary)
        {
            PdfDictionary dictionary = catalog[PdfResetAction.b("", 11)] as PdfDictionary;
            if (dictionary.ContainsKey(PdfResetAction.b("", 11)))
            {
                IsModified = true;
                return;
            }
            if (dictionary.ContainsKey(PdfResetAction.b("", 11)))
            {
                IsModified = true;
            }
        }
    }

    private void SynchronizeDocumentInformation()
    {
        PdfDictionary info = null;
        // The trailer entry is wrapped in a new PdfReference and dereferenced; a missing entry
        // leaves info null and m_documentInformation untouched.
        IPdfPrimitive infoPrimitive = CrossTable.Trailer[PdfResetAction.b("", 11)];
        if (infoPrimitive != null)
        {
            PdfReference reference = new PdfReference(infoPrimitive);
            info = PdfReader.Dereference(reference) as PdfDictionary;
        }

        // Only encrypted documents that have XMP metadata are synchronised. Each info string that
        // already exists is overwritten by the matching non-empty XMP value when the two differ.
        // This covers the producer, creator, title, creator tool, and the creation and
        // modification dates.
        if (info != null && m_isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey(PdfResetAction.b("", 11))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info[PdfResetAction.b("", 11)] as PdfString).Value)
            {
                info[PdfResetAction.b("", 11)] = new PdfString(metadata.PDFSchema.Producer);
            }

            if (info.ContainsKey(PdfResetAction.b("", 11))
                && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (info[PdfResetAction.b("", 11)] as PdfString).Value)
            {
                info[PdfResetAction.b("", 11)] = new PdfString(metadata.DublinCoreSchema.Creator.Items[0]);
            }

            if (info.ContainsKey(PdfResetAction.b("", 11))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (info[PdfResetAction.b("", 11)] as PdfString).Value)
            {
                info[PdfResetAction.b("", 11)] = new PdfString(metadata.DublinCoreSchema.Title.DefaultText);
            }

            if (info.ContainsKey(PdfResetAction.b("", 11))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info[PdfResetAction.b("", 11)] as PdfString).Value)
            {
                info[PdfResetAction.b("", 11)] = new PdfString(metadata.BasicSchema.CreatorTool);
            }

            if (info.ContainsKey(PdfResetAction.b("", 11))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info[PdfResetAction.b("", 11)] as PdfString).Value)
            {
                info[PdfResetAction.b("", 11)] = new PdfString(metadata.BasicSchema.CreateDate.ToString(PdfResetAction.b("", 11)));
            }

            if (info.ContainsKey(PdfResetAction.b("", 11))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info[PdfResetAction.b("", 11)] as PdfString).Value)
            {
                info[PdfResetAction.b("", 11)] = new PdfString(metadata.BasicSchema.ModifyDate.ToString(PdfResetAction.b("", 11)));
            }
        }

        // The wrapper is registered against the raw info dictionary, so later lookups of that
        // dictionary reach the same element.
        if (info != null)
        {
            m_documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Register(info, ((IPdfWrapper)m_documentInformation).Element);
        }
    }

    private bool LoadSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;

        // Without an encrypt dictionary the document is treated as plain, and Security is left as
        // the base set it.
        if (encryptDictionary == null)
        {
            return encrypted;
        }

        if (m_openPassword == null)
        {
            m_openPassword = string.Empty;
        }

        // The trailer's ID array is required; its first string is passed to the password check.
        IPdfPrimitive fileId = trailer[PdfResetAction.b("", 1)];
        if (fileId == null)
        {
            throw new PdfDocumentException(PdfResetAction.b("", 1));
        }

        PdfArray idArray = fileId as PdfArray;
        PdfString firstId = idArray[0] as PdfString;
        encrypted = true;

        PdfEncryptor encryptor = new PdfEncryptor();
        // The optional boolean is set on EncryptMetadata before ReadFromDictionary reads the rest
        // of the settings.
        if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfResetAction.b("", 1)))
        {
            encryptor.EncryptMetadata = (encryptDictionary[PdfResetAction.b("", 1)] as PdfBoolean).Value;
        }
        encryptor.ReadFromDictionary(encryptDictionary);

        // On a wrong password the document is closed before the exception is thrown, so the
        // half-built object releases any stream it owns.
        if (!encryptor.CheckPassword(m_openPassword, firstId))
        {
            Close(true);
            throw new PdfDocumentException(PdfResetAction.b("", 1));
        }

        // SetEncrypt(false) is called on the encrypt dictionary, and the checked encryptor is
        // installed both in Security and on CrossTable.
        encryptDictionary.SetEncrypt(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        Security = security;
        CrossTable.Encryptor = encryptor;

        return encrypted;
    }

    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        // The catalog entry is dereferenced, and anything that is not a dictionary comes back as
        // null.
        return PdfReader.Dereference(catalog[PdfResetAction.b("", 13)]) as PdfDictionary;
    }

    private PdfDictionary GetEmbeddedFilesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Used only by Attachments; a result that is not a dictionary comes back as null, which
        // leaves the collection uncreated.
        return PdfReader.Dereference(catalog[PdfResetAction.b("", 18)]) as PdfDictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.Document = this;
        // Page labels are rebuilt only after the PageNumber setter has been used.
        if (is_pageNumberSet)
        {
            BuildPageTree();
        }

        // CrossTable writes the objects first; the cross-reference stream object is then created
        // on the same writer.
        CrossTable.Save(writer);
        XRefStream = new PdfXRefStream(writer);
    }

    private void CopyOriginalBytes(PdfWriter writer)
    {
        // The whole source is read into one array and written as the prefix of the output; the
        // read length is cast to int.
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0;
        m_stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    private Stream TrimTrailingZeros(Stream stream)
    {
        // The whole stream is read into memory, and the last index is walked back past every 0
        // byte. Example: a file ending in two zero bytes comes back two bytes shorter.
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);

        // The copy is left positioned at its end, and the source stream is disposed before the
        // copy is returned.
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        return result;
    }
    #endregion
}
