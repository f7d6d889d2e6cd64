/*
 * Loads an existing PDF from a path, a byte array or a stream, and exposes its form, attachments,
 * bookmarks, conformance level and signatures. Every constructor first copies the input into
 * memory with trailing zero bytes removed (TrimStream). Load then parses that copy, setting the
 * trailer, the cross table, the security state, the catalog, the version and the tagged flag in
 * that order. The lazy properties all read Catalog and CrossTable, so they need Load to have
 * finished. Saving either appends an incremental update after a byte copy of the source, or
 * rewrites everything through a temporary cross table; Dispose releases page renderers and the
 * held streams.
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

/// <summary>
/// Class for PDF document.
/// </summary>
internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set by CheckInitialized while the catalog is created, when certain catalog entries are
    /// present.
    /// </summary>
    private bool m_initialized;
    /// <summary>
    /// Returned by the PageNumbering getter; the setter never writes it and only adds to
    /// m_pageNumbers.
    /// </summary>
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Page labels collected by the PageNumbering setter; SyncPageTree reads them by top-level page
    /// tree kid index.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// When true, WriteDocument calls SyncPageTree before saving so the collected labels reach the
    /// output.
    /// </summary>
    private bool m_isPageNumber;
    private string m_password;
    private PdfAttachmentCollection m_attachments;
    private PdfColorSpace m_colorSpace;
    /// <summary>
    /// When true and the catalog holds no form dictionary, the Form getter creates and registers a
    /// new empty form.
    /// </summary>
    private bool m_isDirty;
    private PdfFormWidget m_form;
    /// <summary>
    /// Limits ImportFormFromPages to one run, even when it finds no fields and m_form stays null.
    /// </summary>
    private bool m_formImported;
    private PdfBookmarkCollection m_bookmarks;
    private SecurityHandler m_securityHandler;
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// Decides whether Dispose closes m_stream; the path, byte array and single-stream constructors
    /// set it.
    /// </summary>
    private bool m_closeStream;
    private string m_fileName;
    /// <summary>
    /// Receives the output of the non-incremental branch of SaveToSourceFile; Dispose closes it and
    /// sets it to null.
    /// </summary>
    private MemoryStream m_tempStream = new MemoryStream();
    /// <summary>
    /// Passed by reference to Security.Initialize during Load, so that call can replace it.
    /// </summary>
    private string m_securityPassword;
    /// <summary>
    /// The trimmed in-memory copy read by Load, and later by CopySource, GetVersion and the
    /// signature byte range reads.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Result of Security.Initialize; Save compares it with Security.Enabled to decide whether an
    /// incremental save is possible.
    /// </summary>
    private bool m_isEncrypted;
    /// <summary>
    /// Makes Dispose(bool) run its cleanup once, whether it is reached from Dispose or from the
    /// finalizer.
    /// </summary>
    private bool m_isDisposed;
    /// <summary>
    /// Set after Save takes the incremental path.
    /// </summary>
    private bool m_incrementalSaved;

    #region Constructors

    /// <summary>
    /// OpenFile opens the file, and the chained constructor copies it and then disposes the file
    /// stream, so the file handle is released before parsing.
    /// </summary>
    public PdfLoadedDocument(string fileName) : this(OpenFile(fileName), true)
    {
        m_closeStream = true;
        m_fileName = fileName;
    }

    /// <summary>
    /// The password is also kept in Password after loading, so it can be read back later.
    /// </summary>
    public PdfLoadedDocument(string fileName, string password) : this(OpenFile(fileName), password)
    {
        m_closeStream = true;
        Password = password;
        m_fileName = fileName;
    }

    /// <summary>
    /// The wrapping MemoryStream is disposed by the chained constructor once TrimStream has copied
    /// it.
    /// </summary>
    public PdfLoadedDocument(byte[] data) : this(CreateStream(data), true)
    {
        m_closeStream = true;
    }

    public PdfLoadedDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        Password = password;
        m_closeStream = true;
    }

    /// <summary>
    /// TrimStream copies the data before the source is disposed, so Load works only on the copy.
    /// </summary>
    internal PdfLoadedDocument(Stream file, bool disposeSource)
    {
        if (file == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        Stream stream = TrimStream(file);
        if (disposeSource)
            file.Dispose();
        Load(stream);
    }

    /// <summary>
    /// The password must be stored before Load, because Load passes it to Security.Initialize.
    /// </summary>
    internal PdfLoadedDocument(Stream file, string password, bool disposeSource)
    {
        if (file == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        Stream stream = TrimStream(file);
        if (disposeSource)
            file.Dispose();
        m_securityPassword = password;
        Load(stream);
    }

    /// <summary>
    /// The caller's stream is copied but not disposed. m_closeStream is set after Load, so Dispose
    /// closes only the internal copy.
    /// </summary>
    public PdfLoadedDocument(Stream file)
    {
        if (file == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        Stream stream = TrimStream(file);
        Load(stream);
        m_closeStream = true;
    }

    /// <summary>
    /// A null password is rejected here. The password is stored before Load so security can be
    /// initialised with it.
    /// </summary>
    public PdfLoadedDocument(Stream file, string password)
    {
        if (file == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        m_securityPassword = password;
        Stream stream = TrimStream(file);
        Load(stream);
    }

    /// <summary>
    /// Runs without page renderer cleanup (disposing is false) but still closes the streams.
    /// </summary>
    ~PdfLoadedDocument()
    {
        Dispose(false);
    }

    #endregion

    #region Properties

    internal bool Initialized
    {
        get
        {
            return m_initialized;
        }
        set
        {
            m_initialized = value;
        }
    }

    /// <summary>
    /// Page number when open a document.
    /// </summary>
    public override PdfPageNumber PageNumbering
    {
        get
        {
            return m_pageNumber;
        }
        set
        {
            // Each assignment is added to the collection rather than replacing earlier ones.
            // Setting m_isPageNumber makes the next write rebuild the page labels.
            if (m_pageNumbers == null)
            {
                m_pageNumbers = new PdfPageNumberCollection();
            }
            m_isPageNumber = true;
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
    /// <see cref="Attachments"/>
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once. Without a Names dictionary, CreateAttachments adds one and starts an
            // empty collection; otherwise the existing entries are wrapped and registered with the
            // catalog.
            if (m_attachments == null)
            {
                PdfDictionary names = GetNamesDictionary();
                if (names == null)
                {
                    CreateAttachments();
                }
                else
                {
                    m_attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.SetAttachments(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    /// <summary>
    /// Gets a value indicating the document color space.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any value other than RGB, GrayScale or CMYK reads back as RGB; the setter coerces
            // the same way.
            if (m_colorSpace != PdfColorSpace.RGB && m_colorSpace != PdfColorSpace.GrayScale
                && m_colorSpace != PdfColorSpace.CMYK)
                return PdfColorSpace.RGB;
            return m_colorSpace;
        }
        set
        {
            if (value != PdfColorSpace.RGB && value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
                m_colorSpace = PdfColorSpace.RGB;
            else m_colorSpace = value;
        }
    }

    public bool IsDirty
    {
        get
        {
            return m_isDirty;
        }
        set
        {
            m_isDirty = value;
        }
    }

    /// <summary>
    /// Gets document's form.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // Built lazily in this order: the dictionary from GetRootDictionary; else a new form
            // registered under AcroForm if IsDirty; else a single scan of page annotations. While
            // m_form stays null, each later read repeats the lookups and returns null.
            if (m_form == null)
            {
                PdfDictionary formDictionary = GetRootDictionary();
                if (formDictionary != null)
                {
                    m_form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(m_form);
                }
                else if (IsDirty)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty("AcroForm", new PdfReferenceHolder(m_form));
                    Catalog.SetForm(m_form);
                }

                if (m_form == null && !m_formImported)
                {
                    m_formImported = true;
                    ImportFormFromPages();
                }

                // A boolean entry in the loaded form dictionary sets the need-appearances flag; a
                // missing or non-boolean entry sets it to false. A form created fresh or imported
                // from pages skips this step.
                if (formDictionary != null && m_form != null)
                {
                    if (formDictionary.ContainsKey(PdfNamedAction.b("", 8))
                        && formDictionary[PdfNamedAction.b("", 8)] is PdfBoolean)
                        m_form.SetNeedAppearances((formDictionary[PdfNamedAction.b("", 8)] as PdfBoolean).Value);
                    else
                        m_form.SetNeedAppearances(false);
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// <see cref="Bookmarks"/>
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When the catalog has Outlines, the existing tree is wrapped and enumerated once.
            // Otherwise a new empty collection is created and registered under Outlines.
            if (Catalog.ContainsKey("Outlines"))
            {
                if (m_bookmarks == null)
                {
                    PdfDictionary outlinesDictionary = PdfCrossTable.Dereference(Catalog["Outlines"]) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlinesDictionary, CrossTable);
                    m_bookmarks.EnumerateDictionary();
                }
            }
            else if (m_bookmarks == null)
            {
                m_bookmarks = CreateBookmarks();
            }
            return m_bookmarks;
        }
    }

    internal SecurityHandler SecurityHandler
    {
        get
        {
            // Created on first use and bound to this document.
            if (m_securityHandler == null)
            {
                m_securityHandler = new SecurityHandler(this);
            }
            return m_securityHandler;
        }
    }

    /// <summary>
    /// Gets conformance level of a PDF document.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level other than None is cached, so it is returned without re-reading the catalog
            // or the metadata.
            if (m_conformanceLevel != PdfConformanceLevel.None)
                return m_conformanceLevel;

            // The catalog entry may be an array or a reference to one; each element may be a
            // dictionary or a reference to a dictionary.
            IPdfPrimitive intentsPrimitive = Catalog[PdfNamedAction.b("", 5)];
            if (intentsPrimitive is PdfReferenceHolder)
                intentsPrimitive = (intentsPrimitive as PdfReferenceHolder).Object;
            PdfArray intents = intentsPrimitive as PdfArray;

            if (intents != null)
            {
                for (int i = 0; i < intents.Count; i++)
                {
                    PdfDictionary intent = intents[i] as PdfDictionary;
                    if (intent == null && intents[i] is PdfReferenceHolder)
                        intent = (intents[i] as PdfReferenceHolder).Object as PdfDictionary;
                    if (intent == null)
                        continue;

                    PdfName subtype = intent[PdfNamedAction.b("", 5)] as PdfName;
                    // The first subtype match gives Pdf_A1B. The second match also needs a
                    // document information entry with a specific string value, and then gives
                    // Pdf_X1A2001.
                    if (subtype.Value == PdfNamedAction.b("", 5))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == PdfNamedAction.b("", 5)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 5)))
                    {
                        PdfString version = DocumentInformation.Dictionary[PdfNamedAction.b("", 5)] as PdfString;
                        if (version.Value == PdfNamedAction.b("", 5))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // A level found in the array is final, except Pdf_A1B, which must also be confirmed by
            // the XMP metadata. With no array at all, the XMP check alone decides.
            if (!(intents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B))
                return m_conformanceLevel;

            string pdfaid = "pdfaid";
            string schemasid = "schemasid";
            XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isConformance = false;

            // Searches grandchildren of the xmpmeta root, first by a pair of attributes and then
            // by child element text. The first match ends both loops.
            foreach (XmlNode node in root.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[pdfaid];
                    XmlAttribute conformanceAttribute = child.Attributes[schemasid];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("", 5)
                        && conformanceAttribute.Value == PdfNamedAction.b("", 5))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isConformance = true;
                        break;
                    }

                    // Grandchildren whose inner XML lacks the marker string are skipped before the
                    // element text checks.
                    if (!child.InnerXml.Contains(PdfNamedAction.b("", 5)))
                        continue;

                    if (child[pdfaid] != null && child[pdfaid].InnerText == PdfNamedAction.b("", 5)
                        && child[schemasid] != null && child[schemasid].InnerText == PdfNamedAction.b("", 5))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isConformance = true;
                        break;
                    }
                    if (child[pdfaid] != null && child[pdfaid].InnerText == PdfNamedAction.b("", 5)
                        && child[schemasid] != null && child[schemasid].InnerText == PdfNamedAction.b("", 5))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        isConformance = true;
                        break;
                    }
                    if (child[pdfaid] != null && child[pdfaid].InnerText == PdfNamedAction.b("", 5)
                        && child[schemasid] != null && child[schemasid].InnerText == PdfNamedAction.b("", 5))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A2A;
                        isConformance = true;
                        break;
                    }
                }
                if (isConformance)
                    break;
            }

            // With no XMP match the level becomes None, even if the catalog array had given
            // Pdf_A1B. For example, a matching output intent with empty XMP metadata returns None.
            if (!isConformance)
                m_conformanceLevel = PdfConformanceLevel.None;
            return m_conformanceLevel;
        }
        set
        {
            m_conformanceLevel = value;
        }
    }

    /// <summary>
    /// Gets document info.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return m_isEncrypted;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// A throwaway form is used only to recognise field dictionaries among each page widget's
    /// terminal annotations. m_form is created when the first field is found, so a document with no
    /// fields leaves it null.
    /// </summary>
    private void ImportFormFromPages()
    {
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        PdfField pdfField = null;
        if (PdfPageBase.SkipFormImport)
            return;

        for (int index = 0; index < Pages.Count; index++)
        {
            if (!(Pages[index] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[index] as PdfPageWidget;
            foreach (PdfDictionary field in page.TerminalAnnotation)
            {
                pdfField = form.FieldsWidget.GetField(field);
                if (pdfField == null)
                    continue;
                if (m_form == null)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetForm(m_form);
                }
                m_form.TerminalFields.Add(field);
                m_form.FieldsWidget.AddField(pdfField);
            }
        }
    }

    /// <summary>
    /// A missing file gives ArgumentException. Read-only files are opened with OpenRead; others are
    /// opened for reading with read sharing, and OpenRead is the fallback on IOException.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        if (!File.Exists(fileName))
            throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));

        FileInfo info = new FileInfo(fileName);
        bool isReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
            return info.OpenRead();

        Stream stream;
        try
        {
            stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    /// <summary>
    /// A null array gives ArgumentNullException; otherwise the bytes are wrapped without further
    /// checks.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        return new MemoryStream(data);
    }

    /// <summary>
    /// Requires a writable m_stream. When the encryption state is unchanged and incremental update
    /// is on, the document is saved back into m_stream itself; otherwise it is saved into
    /// m_tempStream.
    /// </summary>
    public void SaveToSourceFile()
    {
        m_stream.Position = 0L;
        if (!m_stream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 5));

        PdfWriter writer = new PdfWriter(m_stream);
        try
        {
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && m_stream.CanWrite)
            {
                writer.Seek(0L);
                Save(m_stream);
                return;
            }

            Save(m_tempStream);
            if (string.IsNullOrEmpty(m_fileName))
                return;

            // Runs only when the document was loaded from a path; for byte array or stream sources
            // the method ends after the save.
            using (FileStream fileStream = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
            {
                int length = (int)m_stream.Length;
                m_stream.Position = 0L;
                byte[] data = new byte[length];
                m_stream.Read(data, 0, length);
                fileStream.Write(data, 0, length);
                fileStream.Flush();
            }
        }
        finally
        {
            if (writer != null)
                ((IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Does nothing if a form already exists. Otherwise it creates an empty form, stores it under
    /// AcroForm and registers it with the catalog.
    /// </summary>
    public void CreateFormWidget()
    {
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("AcroForm", new PdfReferenceHolder(m_form));
            Catalog.SetForm(m_form);
        }
    }

    /// <summary>
    /// Null and empty names are rejected. Reading Form may create or import the form, and a form
    /// with no fields throws ApplicationException.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null)
            throw new ArgumentException(PdfNamedAction.b("", 18));
        if (signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 18));

        PdfFormWidget form1 = (PdfFormWidget)Form;
        if (form1 != null)
        {
            if (form1.FieldsWidget == null || form1.FieldsWidget.Count == 0)
                throw new ApplicationException("The PdfDocument does not have signatures to verify.");
        }

        PdfSignatureFieldWidget signatureWidget = FindSignatureField(form1, signatureName);
        if (signatureWidget == null)
            throw new ApplicationException(string.Format("Signature Field {0} was not found in the Document.", signatureName));

        PdfDictionary fieldDictionary = signatureWidget.Dictionary;
        try
        {
            PdfDictionary sigDictionary;
            // The field's V entry may be inline or a reference. A field without a signature
            // dictionary is reported as unverified rather than failing.
            if (fieldDictionary["V"] is PdfReferenceHolder)
                sigDictionary = (fieldDictionary["V"] as PdfReferenceHolder).Object as PdfDictionary;
            else
                sigDictionary = fieldDictionary["V"] as PdfDictionary;

            if (sigDictionary == null)
                return false;

            PdfArray rangeArray = sigDictionary["ByteRange"] as PdfArray;
            byte[] signedBytes = GetRangeBytes(rangeArray);
            // Only the bytes named by ByteRange are checked; a failed cryptographic check returns
            // false before the coverage test.
            bool verified = SignatureVerifier.Create(sigDictionary).Verify(signedBytes);
            if (!verified)
                return verified;

            // The signature must also reach the end of the file. For example, ByteRange [0 840 960
            // 2040] passes on a 3000-byte stream (960+2040), but fails once an update makes it
            // 3500 bytes.
            int filelength = 0;
            if (rangeArray.Count >= 2)
            {
                int offset1 = (rangeArray[rangeArray.Count - 2] as PdfNumber).IntValue;
                int length1 = (rangeArray[rangeArray.Count - 1] as PdfNumber).IntValue;
                filelength = offset1 + length1;
            }
            if (m_stream.Length != filelength)
                verified = false;
            return verified;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("Signature Field {0} was not verified", signatureName));
        }
    }

    /// <summary>
    /// Argument and missing-signature exceptions from VerifySignature pass through unchanged.
    /// </summary>
    internal bool IsSignatureBroken(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Non-signature fields are skipped. Each signature field is matched first by its signature
    /// object's name and then by its T entry, and the first match in field order wins.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget signatureWidget = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            signatureWidget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
                continue;

            PdfDictionary dictionary = signatureWidget.Dictionary;
            if (signatureWidget.Signature != null && signatureWidget.Signature.SignatureName == signatureName)
                return signatureWidget;

            if (dictionary == null || dictionary["T"] == null)
                continue;
            if ((dictionary["T"] as PdfString).Value == signatureName)
                return signatureWidget;
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as a signature field holds a reference dictionary with a matching
    /// string entry. Otherwise it falls back to checking a catalog dictionary for a key; with no
    /// such dictionary it returns false.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form1 = (PdfFormWidget)Form;
        if (form1 != null)
        {
            if (form1.FieldsWidget == null || form1.FieldsWidget.Count == 0)
                throw new ApplicationException("The PdfDocument does not have signatures to verify.");
        }

        for (int index = 0; index < form1.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureWidget = form1.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
                continue;

            PdfDictionary dictionary = signatureWidget.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 9)))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dictionary[PdfNamedAction.b("", 9)]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 9))
                    && (PdfCrossTable.Dereference(reference[PdfNamedAction.b("", 9)]) as PdfString).Value == PdfNamedAction.b("", 9))
                    return true;
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[PdfNamedAction.b("", 9)]) as PdfDictionary;
        if (permissions == null)
            return false;
        return permissions.ContainsKey(PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// Removes signature fields whose reference dictionaries carry the matching string entry, then
    /// drops a key from a catalog dictionary if present.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget form1 = (PdfFormWidget)Form;
        if (form1 != null)
        {
            if (form1.FieldsWidget == null || form1.FieldsWidget.Count == 0)
                throw new ApplicationException("The PdfDocument does not have signatures to verify.");
        }

        for (int index = 0; index < form1.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureWidget = form1.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
                continue;

            PdfDictionary dictionary = signatureWidget.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 15)))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dictionary[PdfNamedAction.b("", 15)]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 15))
                    && (PdfCrossTable.Dereference(reference[PdfNamedAction.b("", 15)]) as PdfString).Value == PdfNamedAction.b("", 15))
                {
                    form1.FieldsWidget.Remove(signatureWidget);
                }
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[PdfNamedAction.b("", 15)]) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 15)))
            permissions.Remove(PdfNamedAction.b("", 15));
    }

    /// <summary>
    /// Returns null when no field has that name; a missing or non-string Contents entry becomes
    /// ArgumentException.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        PdfDictionary sigDictionary = FindSignatureDictionary(signatureName);

        if (sigDictionary == null)
            return null;

        try
        {
            return (sigDictionary["Contents"] as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format("No signature named {0} was found in the document.", signatureName));
        }
    }

    /// <summary>
    /// Unlike FindSignatureField, this matches by the T entry only. It returns the V dictionary,
    /// inline or referenced, of the first field with that name.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        if (signatureName == null)
            throw new ArgumentException(PdfNamedAction.b("", 11));
        if (signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 11));

        PdfFormWidget form1 = (PdfFormWidget)Form;
        if (form1 != null)
        {
            if (form1.FieldsWidget == null || form1.FieldsWidget.Count == 0)
                throw new ApplicationException("The PdfDocument does not have signatures to verify.");
        }

        for (int index = 0; index < form1.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget signatureWidget = form1.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureWidget == null)
                continue;

            PdfDictionary field = signatureWidget.Dictionary;
            if (field == null || field["T"] == null)
                continue;
            if ((field["T"] as PdfString).Value != signatureName)
                continue;

            if (field["V"] is PdfReferenceHolder)
                return (field["V"] as PdfReferenceHolder).Object as PdfDictionary;
            return field["V"] as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// ByteRange holds (start, length) pairs, and an odd trailing element is ignored. Each range
    /// must lie inside the stream and the total must not exceed its length; the ranges are then
    /// joined in order.
    /// </summary>
    private byte[] GetRangeBytes(PdfArray array)
    {
        long streamLength = m_stream.Length;
        long wholeLength = 0;
        for (int indexArray = 0; indexArray < array.Count / 2; indexArray++)
        {
            int start = (array[2 * indexArray] as PdfNumber).IntValue;
            int length = (array[2 * indexArray + 1] as PdfNumber).IntValue;
            if (start < 0 || length < 0 || (long)start + length > streamLength)
                throw new ArgumentException("The signature byte range is invalid.");
            wholeLength += length;
        }
        if (wholeLength > streamLength)
            throw new ArgumentException("The signature byte range is invalid.");

        // For example, [0 840 960 2040] yields 2880 bytes: source bytes 0–839 at offset 0, then
        // bytes 960–2999 at offset 840.
        byte[] newStreamContent = new byte[wholeLength];
        int position = 0;

        for (int indexArray = 0; indexArray < array.Count / 2; indexArray++)
        {
            int start = (array[2 * indexArray] as PdfNumber).IntValue;
            int length = (array[2 * indexArray + 1] as PdfNumber).IntValue;
            int read = ReadFile(newStreamContent, start, position, length);
            if (read != length)
                throw new ArgumentException("The signature byte range is invalid.");
            position += length;
        }

        return newStreamContent;
    }

    /// <summary>
    /// The stream position is saved and restored, so range reads leave the shared stream where it
    /// was. The count comes from a single Read, and GetRangeBytes treats a short count as an
    /// invalid range.
    /// </summary>
    private int ReadFile(byte[] buf, int streamPos, int offset, int count)
    {
        long pos = m_stream.Position;
        m_stream.Seek((long)streamPos, SeekOrigin.Begin);
        int totalread = m_stream.Read(buf, offset, count);
        m_stream.Seek(pos, SeekOrigin.Begin);
        return totalread;
    }

    /// <summary>
    /// Add attachments in a new document, on the assumption that there is no attachment in the PDF document.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Add bookmarks in a new document, on the assumption that there is no bookmarks in the PDF document.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("Outlines", new PdfReferenceHolder(m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// Save the PDF document.
    /// </summary>
    /// <param name="file">The file with which to save the PdfDocument</param>
    public override void Save(Stream file)
    {
        PdfCrossTable crossTable1 = null;
        PdfWriter outputFile = new PdfWriter(file);
        try
        {
            BeforeSave();
            // Incremental only if the encryption state matches the loaded one, the encryptor is
            // unchanged, incremental update is on and the header version is still the version read
            // at load. The original bytes are then copied, and the changes are written after them.
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version)
            {
                CopySource(outputFile);
                m_incrementalSaved = true;
                WriteDocument(outputFile);
                return;
            }

            // Full rewrite: a temporary cross table is built from the old trailer and recovery
            // trailer. Only object entries whose lower-cased key matches one name are carried
            // over.
            crossTable1 = CrossTable;
            base.SetCrossTable(new PdfCrossTable(crossTable1.GetTrailer(), crossTable1.GetRecoveryTrailer()));
            CrossTable.SetDocument(this);

            if (crossTable1.GetObjects() != null)
            {
                foreach (KeyValuePair<PdfName, IPdfPrimitive> item in crossTable1.GetObjects().GetItems())
                {
                    if (item.Key != null && item.Key.Value.ToLower() == PdfNamedAction.b("", 11))
                        CrossTable.GetObjects().GetItems().Add(item.Key, item.Value);
                }
            }

            try
            {
                WriteDocument(outputFile);
            }
            finally
            {
                // The original cross table is restored even if writing throws, so the document
                // stays usable after a failed save.
                base.SetCrossTable(crossTable1);
            }
        }
        finally
        {
            if (outputFile != null)
                ((IDisposable)outputFile).Dispose();
        }
    }

    /// <summary>
    /// A form is created only when there are fields to add; each field is attached to page p.
    /// </summary>
    internal override void AddFields(PdfDocumentBase d, PdfPageBase p, List<PdfField> formElementFields)
    {
        if (formElementFields.Count > 0)
        {
            if (Form == null)
                CreateFormWidget();
        }

        int count = formElementFields.Count;
        for (int index = 0; index < count; index++)
        {
            PdfField element = formElementFields[index];
            Form.Fields.AddField(element, p);
        }
    }

    /// <summary>
    /// Delegates to the page collection, which does the cloning.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase d, PdfPageBase pg, List<PdfArray> template)
    {
        PdfPageBase pdfpg = Pages.ClonePage(d, pg, template);
        return pdfpg;
    }

    /// <summary>
    /// Get form.
    /// </summary>
    /// <returns>form</returns>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            CreateFormWidget();
        return Form;
    }

    /// <summary>
    /// Suppressing finalization keeps the finalizer from repeating the cleanup.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// The first call does the cleanup and later calls return at once. Page renderers are released
    /// only on explicit disposal. m_stream is closed only when m_closeStream is set, while the
    /// temporary stream is always closed.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (m_isDisposed)
            return;
        m_isDisposed = true;

        if (disposing && Pages.Count > 0)
        {
            for (int index = 0; index < Pages.Count; index++)
            {
                PdfPageBase pPage = Pages[index];
                PdfPageRenderer renderer = pPage.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }

        if (m_closeStream && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }

        if (m_tempStream != null)
        {
            m_tempStream.Close();
            m_tempStream = null;
        }

        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Sections are cleared before the base close, and Dispose follows, so the document can't be
    /// used afterwards.
    /// </summary>
    public override void Close(bool preserveData)
    {
        m_sections = null;
        base.Close(preserveData);
        Dispose();
    }

    /// <summary>
    /// The copy is shallow: streams, cross table and cached collections are shared, so disposing
    /// either instance closes streams the other still holds.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the PageLabels Nums array from scratch, one start index and label per top-level kid
    /// of Pages. For example, kids with 3 and 5 pages give [0 label0 3 label1]; a null label gets a
    /// default PdfPageNumber.
    /// </summary>
    internal void SyncPageTree()
    {
        PdfDictionary pageLabels = Catalog["PageLabels"] as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty("PageLabels", pageLabels);
        }

        PdfArray numbers = new PdfArray();
        pageLabels.SetProperty("Nums", numbers);

        IPdfPrimitive pagesReference = Catalog["Pages"];
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages["Kids"] as PdfArray;

        int pageIndex = 0;
        for (int index = 0; index < kids.Count; index++)
        {
            PdfPageNumber number = m_pageNumbers[index];
            if (number == null)
                number = new PdfPageNumber();

            numbers.Add(new PdfNumber(pageIndex));
            PdfReferenceHolder kidReference = kids[index] as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            // Each top-level kid is read as an intermediate node with its own Kids array, whose
            // count moves the next start index.
            PdfArray kidPages = kid["Kids"] as PdfArray;
            pageIndex += kidPages.Count;
            numbers.Add(((IPdfWrapper)number).GetElement());
        }
    }

    /// <summary>
    /// The stream must be readable and seekable. Trailer and sections exist before the cross table
    /// is parsed, because PdfCrossTable receives this document.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));

        m_stream = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, this);

        // When the cross-reference data is not valid, objects are read by scanning the stream and
        // loaded into the cross reference directly.
        if (!crossTable.GetCrossReference().IsValid)
        {
            PdfObjectReader reader = new PdfObjectReader(stream, crossTable.GetCrossReference());
            Dictionary<long, PdfObjectEntry> objects = reader.ReadObjects();
            crossTable.GetCrossReference().LoadObjects(objects, crossTable);
        }

        base.SetCrossTable(crossTable);
        // Security must be initialised before the catalog is created, and the catalog before the
        // version and tagged info are read, since both read Catalog.
        m_isEncrypted = Security.Initialize(ref m_securityPassword);
        base.SetCatalog(CreateCatalog());
        ReadVersion();
        ReadTaggedInfo();
    }

    private void ReadTaggedInfo()
    {
        // A boolean entry of a catalog dictionary is copied into FileStructure.TaggedPdf; when the
        // dictionary or the entry is missing, the setting stays unchanged.
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog()[PdfNamedAction.b("", 19)] as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 19)))
        {
            PdfBoolean marked = markInfo[PdfNamedAction.b("", 19)] as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    /// <summary>
    /// LoadFile is raised only while Version is assigned, so FileStructure can tell a version read
    /// at load from a version set by the caller.
    /// </summary>
    private void ReadVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the first token of the source and falls back to 1.5 when it lacks the header prefix,
    /// has no next token or matches no case. A catalog version entry replaces the header token when
    /// it sorts greater.
    /// </summary>
    private PdfVersion GetVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfTokenReader reader = new PdfTokenReader(m_stream);
        reader.Seek(0L);
        string token = reader.GetNextToken();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 13)))
        {
            IPdfPrimitive versionPrimitive = Catalog[PdfNamedAction.b("", 13)];
            if (versionPrimitive is PdfReferenceHolder)
                versionPrimitive = (versionPrimitive as PdfReferenceHolder).Object;
            catalogVersion = PdfNamedAction.b("", 13) + (versionPrimitive as PdfName).Value;
        }

        if (!token.StartsWith(PdfNamedAction.b("", 13)))
            return version;

        token = reader.GetNextToken();
        if (token == null)
            return version;

        if (catalogVersion != string.Empty && string.Compare(token, catalogVersion) < 0)
            token = catalogVersion;

        if (token == PdfNamedAction.b("", 13))
        {
            version = PdfVersion.Version1_0;
        }
        else if (token == PdfNamedAction.b("", 13))
        {
            version = PdfVersion.Version1_1;
        }
        else if (token == PdfNamedAction.b("", 13))
        {
            version = PdfVersion.Version1_2;
            // Only while loading does a 1.2 file turn off incremental update; calls from Save
            // leave the setting alone.
            if (loading)
                FileStructure.IncrementalUpdate = false;
        }
        else if (token == PdfNamedAction.b("", 13))
        {
            version = PdfVersion.Version1_3;
        }
        else if (token == PdfNamedAction.b("", 13))
        {
            version = PdfVersion.Version1_4;
        }
        else if (token == PdfNamedAction.b("", 13))
        {
            version = PdfVersion.Version1_5;
        }
        else if (token == PdfNamedAction.b("", 13))
        {
            version = PdfVersion.Version1_6;
        }
        else if (token == PdfNamedAction.b("", 13))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    /// <summary>
    /// The catalog dictionary is wrapped and registered in PdfObjects before CheckInitialized
    /// inspects it.
    /// </summary>
    private PdfPageTree CreateCatalog()
    {
        PdfPageTree catalog = new PdfPageTree(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Add(CrossTable.GetDocumentCatalog(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
            CheckInitialized(dictionary);
        return catalog;
    }

    /// <summary>
    /// Sets Initialized when a catalog entry, inline or behind a reference, holds one of certain
    /// keys. It stops early once the flag is set.
    /// </summary>
    private void CheckInitialized(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.b("", 15)))
        {
            if (catalog[PdfNamedAction.b("", 15)] is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog[PdfNamedAction.b("", 15)] as PdfReferenceHolder;
                PdfDictionary dictionary = holder.Object as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 15)))
                    Initialized = true;
            }
            else if (catalog[PdfNamedAction.b("", 15)] is PdfDictionary)
            {
                PdfDictionary dictionary = catalog[PdfNamedAction.b("", 15)] as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.b("", 15)))
                    Initialized = true;
                else if (dictionary.ContainsKey(PdfNamedAction.b("", 15)))
                    Initialized = true;
            }
        }

        if (Initialized)
            return;
        if (!catalog.ContainsKey(PdfNamedAction.b("", 15)))
            return;

        if (catalog[PdfNamedAction.b("", 15)] is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog[PdfNamedAction.b("", 15)] as PdfReferenceHolder;
            PdfDictionary dictionary = holder.Object as PdfDictionary;
            if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 15)))
            {
                Initialized = true;
                return;
            }
            if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 15)))
                Initialized = true;
        }
        else if (catalog[PdfNamedAction.b("", 15)] is PdfDictionary)
        {
            PdfDictionary dictionary = catalog[PdfNamedAction.b("", 15)] as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.b("", 15)))
            {
                Initialized = true;
                return;
            }
            if (dictionary.ContainsKey(PdfNamedAction.b("", 15)))
                Initialized = true;
        }
    }

    /// <summary>
    /// Resolves the AcroForm dictionary. When that has no Fields, or they are empty, and the
    /// catalog holds another entry, the dictionary from that entry is used instead.
    /// </summary>
    internal PdfDictionary GetRootDictionary()
    {
        PdfPageTree catalog = Catalog;
        PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog["AcroForm"]) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (formDictionary != null && formDictionary.ContainsKey("Fields"))
            fields = formDictionary["Fields"] as PdfArray;

        if (catalog.ContainsKey(PdfNamedAction.b("", 7)) && fields.Count == 0)
            formDictionary = PdfCrossTable.Dereference(catalog[PdfNamedAction.b("", 7)]) as PdfDictionary;
        return formDictionary;
    }

    /// <summary>
    /// Returns null when the catalog has no Names entry or it does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfPageTree catalog = Catalog;
        return PdfCrossTable.Dereference(catalog["Names"]) as PdfDictionary;
    }

    /// <summary>
    /// Page labels are synced before the cross table writes objects, so they are part of the
    /// output. A new cross reference is then built over the same writer.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (m_isPageNumber)
            SyncPageTree();
        CrossTable.Save(writer);
        PdfCrossReference reference = new PdfCrossReference(writer);
        base.SetCrossReference(reference);
    }

    /// <summary>
    /// Copies the whole source to the start of the output, so an incremental update follows the
    /// original bytes unchanged.
    /// </summary>
    private void CopySource(PdfWriter writer)
    {
        long length = m_stream.Length;
        byte[] buffer = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    /// <summary>
    /// Copies the whole stream from position 0 into memory and drops trailing zero bytes, so a
    /// 1000-byte source ending in 24 zeros gives a 976-byte copy. The returned stream is left
    /// positioned at its end.
    /// </summary>
    private Stream TrimStream(Stream stream)
    {
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(buffer, 0, buffer.Length);

        int index = buffer.Length - 1;
        while (buffer[index] == 0)
            index--;

        byte[] trimmed = new byte[index + 1];
        Array.Copy(buffer, trimmed, index + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }

    #endregion
}
