/*
 * Loads an existing PDF from a path, byte array or stream and parses it into the shared document
 * model. Every input is first copied into a private MemoryStream, and that copy backs all later
 * reads and saves. Loading then parses the cross-reference table, rebuilding it from an object
 * scan when the parser reports it invalid, and sets up decryption. It then wraps the catalog,
 * syncs the document information and reads the header version. Form, bookmarks, attachments,
 * conformance level and document information are each built lazily on first access and registered
 * with the catalog. Saving either appends an update after the original bytes or writes a full
 * document through a temporary cross table, and the signature helpers read signed byte ranges back
 * out of the same stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// Document backed by parsed file content rather than one built from scratch; it overrides the base
/// document's lazy accessors so that each wrapper is created from existing catalog entries when
/// they are present.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Raised only by CheckCatalogEntries while the catalog is wrapped during Load; it is read
    /// there to skip the second block of checks.
    /// </summary>
    private bool m_dirty;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Created on the first CurrentPageNumber assignment; BuildPageNumberTree reads it by top-level
    /// page-tree kid index.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// When true, WriteDocument rebuilds the page-label tree before the cross table is saved.
    /// </summary>
    private bool m_pageNumbersSet;
    private string m_outputPath;
    /// <summary>
    /// Built lazily by Attachments, or replaced outright by CreateAttachments.
    /// </summary>
    private PdfAttachmentCollection m_attachments;
    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept; the accessor maps everything else to RGB.
    /// </summary>
    private PdfColorSpace m_colorSpace;
    /// <summary>
    /// When true and the catalog has no form dictionary, the Form getter creates an empty form
    /// instead of scanning annotations.
    /// </summary>
    private bool m_compress;
    private PdfFormWidget m_form;
    /// <summary>
    /// Ensures BuildFormFromAnnotations runs at most once, even when it finds no fields and m_form
    /// stays null.
    /// </summary>
    private bool m_formLoaded;
    private PdfBookmarkCollection m_bookmarks;
    private PdfPageTree m_pageTree;
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// Dispose closes m_stream only when this is true. The path, buffer and single-stream
    /// constructors set it; it always refers to the internal clone, never to the caller's stream.
    /// </summary>
    private bool m_closeStream;
    /// <summary>
    /// Set only by the path constructors; SaveChanges writes back to this file when it is set.
    /// </summary>
    private string m_sourcePath;
    /// <summary>
    /// Target of the full (non-incremental) save inside SaveChanges.
    /// </summary>
    private MemoryStream m_outputStream = new MemoryStream();
    /// <summary>
    /// Null is treated as an empty password by InitializeSecurity.
    /// </summary>
    private string m_password;
    /// <summary>
    /// The private in-memory clone of the input. Parsing, version detection, signed-data reads,
    /// CopySourceTo and SaveChanges all work on it, and Dispose clears it.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Result of InitializeSecurity. Save compares it with Security.Enabled to decide whether an
    /// incremental update is still possible.
    /// </summary>
    private bool m_encrypted;
    /// <summary>
    /// Makes Dispose idempotent, including when the finalizer runs after an explicit Dispose.
    /// </summary>
    private bool m_disposed;
    /// <summary>
    /// Cached wrapper, normally filled by SyncDocumentInformation during Load and otherwise built
    /// lazily by the DocumentInformation getter.
    /// </summary>
    private PdfDocumentInformation m_documentInfo;
    /// <summary>
    /// Set after Save has written an incremental update that follows a copy of the source bytes.
    /// </summary>
    private bool m_appended;
    #endregion

    internal bool GetDirtyFlag()
    {
        return m_dirty;
    }

    internal void SetDirtyFlag(bool value)
    {
        m_dirty = value;
    }

    #region Properties
    //Page
    public override PdfPageNumber CurrentPageNumber
    {
        get { return m_pageNumber; }
        set 
        {
            // Each assignment appends rather than replaces, so the Nth assignment supplies the
            // label for the Nth top-level page-tree kid in BuildPageNumberTree.
            if (m_pageNumbers == null)
                m_pageNumbers = new PdfPageNumberCollection();
            m_pageNumbersSet = true;
            m_pageNumbers.Add(value);
        }
    }

    internal string GetOutputPath()
    {
        return m_outputPath;
    }

    internal void SetOutputPath(string value)
    {
        m_outputPath = value;
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once. Without a names dictionary, CreateAttachments makes a new collection and
            // registers it; otherwise the existing names dictionary is wrapped and registered with
            // the catalog.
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
                    Catalog.SetProperty(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        set
        {
            // Example: assigning any value other than RGB, CMYK or GrayScale stores RGB, and the
            // getter applies the same fallback to the field's initial default.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                m_colorSpace = value;
            else
                m_colorSpace = PdfColorSpace.RGB;
        }
        get
        {
            if (m_colorSpace != PdfColorSpace.RGB && m_colorSpace != PdfColorSpace.CMYK && m_colorSpace != PdfColorSpace.GrayScale)
                return PdfColorSpace.RGB;
            return m_colorSpace;
        }
    }

    public bool GetCompressFlag()
    {
        return m_compress;
    }

    public void SetCompressFlag(bool value)
    {
        m_compress = value;
    }

    public override PdfForm Form
    {
        get
        {
            // Resolution order when no form is cached: wrap the catalog's form dictionary if it
            // exists; otherwise create an empty form when the compress flag is set; otherwise try
            // once to build one from page annotations.
            if (m_form == null)
            {
                PdfDictionary acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    m_form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.SetProperty(m_form);
                    // Existing widget annotations are attached page by page only for PdfPageWidget
                    // pages, and not at all when PdfPageBase.SkipWidgets is set.
                    if (!PdfPageBase.SkipWidgets)
                    {
                        PdfFileDocument document = m_form.CrossTable.Document as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                                (document.Pages[i] as PdfPageWidget).LoadWidgets();
                        }
                    }
                }
                else if (GetCompressFlag())
                {
                    m_form = new PdfFormWidget(CrossTable);
                    // The empty form is stored in the catalog as a reference under this key and
                    // also registered as the catalog's form property.
                    Catalog.SetProperty(PdfNamedAction.b("", 1), new PdfReferenceHolder((IPdfWrapper)m_form));
                    Catalog.SetProperty(m_form);
                }

                // Without the m_formLoaded guard, a document whose annotations yield no fields
                // would be rescanned on every access, because m_form stays null.
                if (m_form == null && !m_formLoaded)
                {
                    m_formLoaded = true;
                    BuildFormFromAnnotations();
                }
            }
            return m_form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing outline entry is loaded only while nothing is cached. If the catalog has
            // no such entry, CreateBookmarks makes an empty collection; either way later calls
            // return the same instance.
            if (Catalog.ContainsKey(PdfNamedAction.b("", 12)) && m_bookmarks == null)
            {
                PdfDictionary outlines = PdfCrossTable.Dereference(Catalog[PdfNamedAction.b("", 12)]) as PdfDictionary;
                m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                m_bookmarks.Load();
            }
            if (m_bookmarks == null)
            {
                m_bookmarks = CreateBookmarks();
            }
            return m_bookmarks;
        }
    }

    internal PdfPageTree GetPageTree()
    {
        // Created on first request and cached for the lifetime of the document.
        if (m_pageTree == null)
            m_pageTree = new PdfPageTree(this);
        return m_pageTree;
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        set { m_conformance = value; }
        get
        {
            // An explicitly set level always wins. Otherwise the level is derived from the output
            // intents and then the XMP metadata, and the result is cached unless it comes out as
            // None, which is re-evaluated on the next get.
            if (m_conformance != PdfConformanceLevel.None)
                return m_conformance;

            PdfArray outputIntents = Catalog[PdfNamedAction.b("", 8)] as PdfArray;
            if (outputIntents != null)
            {
                // Non-dictionary intents are skipped. The first intent whose subtype matches sets
                // Pdf_A1B; another subtype sets Pdf_X1A2001 only if the document information
                // carries a matching version text.
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents[i] as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent[PdfNamedAction.b("", 8)] as PdfName;
                    if (subtype.Value == PdfNamedAction.b("", 8))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == PdfNamedAction.b("", 8)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 8)))
                    {
                        PdfTextValue version = DocumentInformation.Dictionary[PdfNamedAction.b("", 8)] as PdfTextValue;
                        if (version.Value == PdfNamedAction.b("", 8))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP scan runs when there is no output-intent array, or when the intents already
            // suggested Pdf_A1B. The metadata can therefore confirm that level, change it to
            // Pdf_A1A, or reset it to None.
            if (outputIntents == null | m_conformance == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = PdfNamedAction.b("", 8);
                string conformanceName = PdfNamedAction.b("", 8);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Only the first two levels below the xmpmeta element are inspected. Attributes
                // are checked first, then child elements carrying the same part and conformance
                // names.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        XmlAttribute part = child.Attributes[partName];
                        XmlAttribute conformance = child.Attributes[conformanceName];
                        if (part != null && conformance != null
                            && part.Value == PdfNamedAction.b("", 8) && conformance.Value == PdfNamedAction.b("", 8))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        // Children whose inner XML lacks this marker skip the element-based
                        // checks, although their attributes were already tested above.
                        if (!child.InnerXml.Contains(PdfNamedAction.b("", 8)))
                            continue;
                        if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 8)
                            && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 8))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 8)
                            && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 8))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
                // Reaching here with no XMP match resets any level inferred from the output
                // intents to None.
                if (!found)
                    m_conformance = PdfConformanceLevel.None;
            }
            return m_conformance;
        }
    }

    #endregion

    /// <summary>
    /// Delegates with autoDispose true, so the file stream is closed as soon as its bytes are
    /// cloned; m_closeStream then governs only the in-memory copy.
    /// </summary>
    public PdfFileDocument(string path)
        : this(CreateFileStream(path), true)
    {
        m_closeStream = true;
        m_sourcePath = path;
    }
    
    /// <summary>
    /// Delegates to the public (Stream, string) constructor, which clones the file stream and
    /// throws when the password is null.
    /// </summary>
    public PdfFileDocument(string path,string password)
        :this(CreateFileStream(path), password)
    {
        m_closeStream = true;
        SetOutputPath(password);
        m_sourcePath = path;
    }

    /// <summary>
    /// The byte array is wrapped in a MemoryStream and, as with a path, disposed right after
    /// cloning.
    /// </summary>
    public PdfFileDocument(byte[] buffer)
        : this(CreateMemoryStream(buffer), true)
    {
        m_closeStream = true;
    }

    public PdfFileDocument(byte[] buffer,string password)
        : this(CreateMemoryStream(buffer),password)
    {
        SetOutputPath(password);
        m_closeStream = true;
    }

    /// <summary>
    /// The input is cloned before anything else, so the caller's stream can be disposed here
    /// without affecting the document.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool autoDispose)
    {        
        if (stream == null)
            throw new ArgumentNullException("document");

        // GetNewCloneStream resets the source position to 0 and uses Length, so the caller's
        // stream must be seekable and have a known length.
        Stream copy = GetNewCloneStream(stream);
        if (autoDispose)
            stream.Dispose();
        Load(copy);
    }

    internal PdfFileDocument(Stream stream, string password, bool autoDispose)
    {
        if (stream == null)
            throw new ArgumentNullException("document");

        Stream copy = GetNewCloneStream(stream);
        if (autoDispose)
            stream.Dispose();
        m_password = password;
        Load(copy);
    }

    /// <summary>
    /// The caller's stream is cloned but never disposed. m_closeStream set here applies to the
    /// clone only.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("document");

        Stream copy = GetNewCloneStream(stream);
        Load(copy);
        m_closeStream = true;
    }

    /// <summary>
    /// Unlike the path and buffer constructors, this leaves m_closeStream false, so Dispose does
    /// not close the clone.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
            throw new ArgumentNullException("document");

        if (password == null)
            throw new ArgumentNullException("password");

        m_password = password;
        Stream copy = GetNewCloneStream(stream);
        Load(copy);
    }

    /// <summary>
    /// The finalizer skips page-renderer cleanup but still closes m_stream when m_closeStream is
    /// set.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Throws ArgumentNullException for a null path and ArgumentException for a missing file.
    /// Read-only files go straight to OpenRead; others are opened for reading with read sharing,
    /// falling back to OpenRead on IOException.
    /// </summary>
    private static Stream CreateFileStream(string path)
    {
        if (path == null)
            throw new ArgumentNullException("path");

        FileInfo info = new FileInfo(path);
        if (info.Exists == false)
        {
            throw new ArgumentException("Cannot find file", "path");
        }

        Stream stream = null;
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
            return info.OpenRead();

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

    private static Stream CreateMemoryStream(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        MemoryStream stream = new MemoryStream(data);
        return stream;
    }

    /// <summary>
    ///  Saves the changes of the loaded document.
    /// </summary>
    public void SaveChanges()
    {
        // m_stream is the in-memory clone, so the writability check concerns that copy; a
        // non-writable stream raises PdfException before anything is written.
        PdfFileWriter writer = null;
        m_stream.Position = 0L;
        if (m_stream.CanWrite == false)
            throw new PdfException(PdfNamedAction.b("", 12));
        writer = new PdfFileWriter(m_stream);
        try
        {
            // The in-place path requires three things: the encryption state unchanged since load,
            // the encryptor's settings unchanged when encrypted, and incremental update enabled.
            // Save then copies the existing bytes back over themselves from position 0 and appends
            // the update.
            if (Security.Enabled == m_encrypted && (!m_encrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate && m_stream.CanWrite)
            {
                writer.Position = 0L;
                Save(m_stream);
                return;
            }

            // Any other case writes a full document to m_outputStream. Documents not loaded from a
            // path stop here.
            Save(m_outputStream);
            if (string.IsNullOrEmpty(m_sourcePath))
                return;

            // FileMode.Open means the source file must still exist; it is opened for writing and
            // written from offset 0.
            FileStream fs = new FileStream(m_sourcePath, FileMode.Open, FileAccess.Write);
            try
            {
                int length = (int)m_stream.Length;
                m_stream.Position = 0L;
                byte[] stx = new byte[length];
                m_stream.Read(stx, 0, length);
                fs.Write(stx, 0, length);
                fs.Flush();
            }
            finally
            {
                // Both the file stream and the writer are released in finally blocks, so a failed
                // write does not leave handles open.
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }

    /// <summary>
    /// add a pdfpage form
    /// </summary>
    public void EnsureFormWidget()
    {
        // Does nothing when a form already exists. Otherwise it creates an empty form, stores a
        // reference to it in the catalog under this key and registers it as the catalog's form
        // property.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 7), new PdfReferenceHolder((IPdfWrapper)m_form));
            Catalog.SetProperty(m_form);
        }
    }

    private void BuildFormFromAnnotations()
    {
        // The temporary form serves only as a factory that turns annotation dictionaries into
        // fields; the fields are attached to m_form.
        PdfFormWidget temForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.SkipWidgets)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
                continue;

            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = temForm.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;
                // The real form is created only when the first field-producing annotation is
                // found, so documents without such annotations keep m_form null.
                if (m_form == null)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty(m_form);
                }
                // The raw annotation and its field are added in step, keeping TerminalFields and
                // FieldsWidget aligned.
                m_form.TerminalFields.Add(annotation);
                m_form.FieldsWidget.Add(field);
            }
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // Non-strict verification passes fullTest false to the verifier; VerifySignatureStrict
        // passes true.
        return VerifySignatureCore(signatureName, false);
    }

    internal bool VerifySignatureStrict(string signatureName)
    {
        return VerifySignatureCore(signatureName, true);
    }

    internal bool VerifySignatureCore(string signatureName, bool fullTest)
    {
        // An empty or null name throws ArgumentException. A form with no fields, or no field
        // matching the name, throws ApplicationException before any signature data is read.
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 10));
        }

        PdfFormWidget temForm = (PdfFormWidget)Form;
        if (temForm != null && (temForm.FieldsWidget == null || temForm.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("No Signature!");
        }

        PdfSignatureFieldWidget widget = FindSignatureField(temForm, signatureName);
        if (widget == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 10), signatureName));
        }
        PdfDictionary dic = widget.Dictionary;

        bool result;
        try
        {
            PdfDictionary v;
            // The signature value may be stored inline or through an indirect reference, so both
            // forms are resolved to a dictionary; a missing value returns false rather than
            // throwing.
            if (dic[PdfNamedAction.b("", 10)] is PdfReferenceHolder)
                v = (dic[PdfNamedAction.b("", 10)] as PdfReferenceHolder).Object as PdfDictionary;
            else
                v = dic[PdfNamedAction.b("", 10)] as PdfDictionary;

            if (v == null)
            {
                return false;
            }

            PdfArray byteRange = v[PdfNamedAction.b("", 10)] as PdfArray;
            if (byteRange == null)
                byteRange = v[PdfNamedAction.b("", 10)] as PdfArray;
            // The signed bytes are the byte-range slices read from m_stream, the clone of the
            // loaded file.
            byte[] data = GetSignedData(byteRange);

            PdfSignatureFieldWidget next = FindNextSignatureField(temForm, signatureName);
            PdfDictionary nextDic = next == null ? null : next.Dictionary;
            // Example with fields [A, B]: verifying A finds B, whose name differs, so B's byte
            // range supplies the data. Verifying B returns B itself as the last field, so its own
            // range is kept.
            if (nextDic != null && nextDic[PdfNamedAction.b("", 10)] != null
                && (nextDic[PdfNamedAction.b("", 10)] as PdfTextValue).Value != signatureName)
            {
                byteRange = nextDic[PdfNamedAction.b("", 10)] as PdfArray;
                if (byteRange == null)
                    byteRange = nextDic[PdfNamedAction.b("", 10)] as PdfArray;
                if (byteRange != null)
                    data = GetSignedData(byteRange);
            }

            result = SignatureVerifier.Create(v, fullTest).Verify(data);
        }
        catch (Exception)
        {
            // Every failure inside the try, whether from dereferencing, byte-range validation or
            // the verifier, surfaces as ArgumentException naming the signature.
            throw new ArgumentException(string.Format("{0} verify failure!", signatureName));
        }
        return result;
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget result = null;
        // Non-signature widgets are skipped. A field matches either by its Signature object's name
        // or by the name text in its dictionary; the first match wins and null means none.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            result = form.FieldsWidget[i] as PdfSignatureFieldWidget;

            //incase of the signature's widget is not the instance of PdfSignatureFieldWidget;
            if (result == null)
            {
                continue;
            }
            PdfDictionary dic = result.Dictionary;

            if (result.Signature != null && result.Signature.SignatureName == signatureName)
            {
                return result;
            }
            
            if (dic != null && dic[PdfNamedAction.b("", 14)] != null
                && (dic[PdfNamedAction.b("", 14)] as PdfTextValue).Value == signatureName)
            {
                return result;
            }
        }
        return null;
    }

    internal bool HasSignedFields()
    {
        // Throws ApplicationException when a form exists but has no fields.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 16));
        }

        // Returns true as soon as any signature field's referenced array holds a dictionary whose
        // entry equals the compared text. Failing that, the answer depends on whether the
        // catalog's perms dictionary contains the key.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dic = field.Dictionary;
            if (!dic.ContainsKey(PdfNamedAction.b("", 16)))
            {
                continue;
            }
            PdfArray references = PdfCrossTable.Dereference(dic[PdfNamedAction.b("", 16)]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 16))
                    && (PdfCrossTable.Dereference(reference[PdfNamedAction.b("", 16)]) as PdfTextValue).Value == PdfNamedAction.b("", 16))
                {
                    return true;
                }
            }
        }

        PdfDictionary perms = PdfCrossTable.Dereference(Catalog[PdfNamedAction.b("", 16)]) as PdfDictionary;
        if (perms == null)
        {
            return false;
        }
        return perms.ContainsKey(PdfNamedAction.b("", 16));
    }

    internal void ClearSignatureFields()
    {
        // Uses the same scan as HasSignedFields, but instead of returning it removes each matching
        // signature field from FieldsWidget, then drops the key from the perms dictionary.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 18));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dic = field.Dictionary;
            if (!dic.ContainsKey(PdfNamedAction.b("", 18)))
            {
                continue;
            }
            PdfArray references = PdfCrossTable.Dereference(dic[PdfNamedAction.b("", 18)]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 18))
                    && (PdfCrossTable.Dereference(reference[PdfNamedAction.b("", 18)]) as PdfTextValue).Value == PdfNamedAction.b("", 18))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary perms = PdfCrossTable.Dereference(Catalog[PdfNamedAction.b("", 18)]) as PdfDictionary;
        if (perms.ContainsKey(PdfNamedAction.b("", 18)))
        {
            perms.Remove(PdfNamedAction.b("", 18));
        }
    }

    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        // The dictionary name entry is checked before the Signature object's name. A match returns
        // the next widget cast to a signature field, which is null if that widget is another kind;
        // a match in the last position returns the field itself.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dic = field.Dictionary;
            bool matched = dic != null && dic[PdfNamedAction.b("", 6)] != null
                && (dic[PdfNamedAction.b("", 6)] as PdfTextValue).Value == signatureName;
            if (!matched)
                matched = field.Signature != null && field.Signature.SignatureName == signatureName;
            if (!matched)
            {
                continue;
            }

            if (i != form.FieldsWidget.Count - 1)
            {
                return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            }
            return field;
        }
        return field;
    }

    internal byte[] GetSignatureBytes(string signatureName)
    {
        // Returns null in three cases: no field matches, the contents entry is PdfNull, or reading
        // a matching field throws. In the last case the exception is swallowed and the search
        // continues.
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("invalid argument.");
        }

        PdfFormWidget dse = (PdfFormWidget)Form;
        if (dse != null && (dse.FieldsWidget == null || dse.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 0));
        }

        for (int i = 0; i < dse.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget df = dse.FieldsWidget[i] as PdfSignatureFieldWidget;

            //incase of the signature's widget is not the instance of PdfSignatureFieldWidget;
            if (df == null)
            {
                continue;
            }

            PdfDictionary dic = df.Dictionary;
            bool matched = dic != null && dic[PdfNamedAction.b("", 0)] != null
                && (dic[PdfNamedAction.b("", 0)] as PdfTextValue).Value == signatureName;
            if (!matched)
                matched = df.Signature != null && df.Signature.SignatureName == signatureName;
            if (!matched)
            {
                continue;
            }

            try
            {
                PdfDictionary v;
                if (dic[PdfNamedAction.b("", 0)] is PdfReferenceHolder)
                    v = (dic[PdfNamedAction.b("", 0)] as PdfReferenceHolder).Object as PdfDictionary;
                else
                    v = dic[PdfNamedAction.b("", 0)] as PdfDictionary;

                IPdfPrimitive contents = v[PdfNamedAction.b("", 0)];
                if (contents is PdfNull)
                {
                    return null;
                }
                return SignatureVerifier.Create(v).GetSignature();
            }
            catch
            {
            }
        }
        return null;
    }

    /// <summary>
    /// Matches only on the name text in the field dictionary, ignoring the Signature object's name.
    /// Returns the raw bytes of a text value from the signature dictionary, and any read failure
    /// becomes ArgumentException.
    /// </summary>
    internal byte[] GetSignatureHash(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("invalid argument.");
        }

        PdfFormWidget dse = (PdfFormWidget)Form;
        if (dse != null && (dse.FieldsWidget == null || dse.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 17));
        }

        for (int i = 0; i < dse.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget df = dse.FieldsWidget[i] as PdfSignatureFieldWidget;

            //incase of the signature's widget is not the instance of PdfSignatureFieldWidget;
            if (df == null)
            {
                continue;
            }
            
            PdfDictionary dic = df.Dictionary;
            if (dic == null || dic[PdfNamedAction.b("", 17)] == null
                || (dic[PdfNamedAction.b("", 17)] as PdfTextValue).Value != signatureName)
            {
                continue;
            }

            try
            {
                PdfDictionary v;
                if (dic[PdfNamedAction.b("", 17)] is PdfReferenceHolder)
                    v = (dic[PdfNamedAction.b("", 17)] as PdfReferenceHolder).Object as PdfDictionary;
                else
                    v = dic[PdfNamedAction.b("", 17)] as PdfDictionary;

                return (v[PdfNamedAction.b("", 17)] as PdfTextValue).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 17), signatureName));
            }
        }
        return null;
    }

    private byte[] GetSignedData(PdfArray byteRange)
    {
        // Byte ranges are (start, count) pairs. Each pair must stay within the stream, and the
        // running total within both the stream length and int.MaxValue, before the buffer is
        // allocated. A trailing unpaired element is ignored.
        long streamLength = m_stream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            long start = (byteRange[2 * i] as PdfNumber).IntValue;
            long count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            if (start < 0 || count < 0 || start + count > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += count;
            if (total > streamLength || total > int.MaxValue)
                throw new ArgumentOutOfRangeException("byteRange");
        }
        int length = (int)total;

        // Example: range [0, 100, 200, 50] over a 1000-byte stream gives total 150. Bytes 0-99
        // fill temp[0..99] and bytes 200-249 fill temp[100..149].
        byte[] temp = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            Read(temp, (byteRange[2 * i] as PdfNumber).IntValue, offset, (byteRange[2 * i + 1] as PdfNumber).IntValue);
            offset += (byteRange[2 * i + 1] as PdfNumber).IntValue;
        }
        return temp;
    }

    private int Read(byte[] buffer, int position, int offset, int count)
    {
        // The current position is restored after the read, so callers sharing m_stream keep their
        // place. Only the count returned by the single Read call is reported.
        long iwz = m_stream.Position;
        m_stream.Seek(position, SeekOrigin.Begin);
        int iw1 = m_stream.Read(buffer, offset, count);
        m_stream.Seek(iwz, SeekOrigin.Begin);
        return iw1;
    }

    /// <summary>
    /// Creates a new attachment collection for the document
    /// </summary>
    /// <returns>The new attachment collection</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection and installs it as the embedded-file entry of the
        // catalog's names dictionary, which SetNames ensures exists.
        m_attachments = new PdfAttachmentCollection();
        Catalog.SetNames();
        Catalog.Names.SetEmbeddedFile(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Creates a new bookmark collection for the document
    /// </summary>
    /// <returns>The new bookmark collection</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached collection and stores a reference to the new one in the catalog.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 8), new PdfReferenceHolder((IPdfWrapper)m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        PdfCrossTable currTable = null;
        using (PdfFileWriter writer = new PdfFileWriter(stream))
        {
            // PrepareSave runs before the save mode is chosen, so its changes are included in
            // either output.
            PrepareSave();
            if (Security.Enabled == m_encrypted && (!m_encrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate && GetVersion(false) == FileStructure.Version)
            {
                // The incremental output begins with an exact copy of the original bytes, and
                // WriteDocument then appends the changes after them.
                CopySourceTo(writer);
                m_appended = true;
                WriteDocument(writer);
            }
            else
            {
                currTable = CrossTable;
                // A full rewrite uses a fresh cross table sized like the current one and sharing
                // its encrypt dictionary. The original table is restored in finally, so the
                // document stays usable even when writing fails.
                base.SetCrossTable(new PdfCrossTable(currTable.Count, currTable.EncryptDictionary));
                CrossTable.Document = this;
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.SetCrossTable(currTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add. Each field is added
        // together with its target page.
        if (fields.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }

        for (int i = 0, len = fields.Count; i < len; i++)
        {
            PdfField curField = fields[i] as PdfField;
            Form.Fields.Add(curField, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> list)
    {
        // Cloning is delegated entirely to the page collection.
        PdfPageBase newPage = Pages.CloneNewPage(document, page, list);
        return newPage;
    }

    #region Properties

    //file
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Usually already filled by SyncDocumentInformation during Load. Otherwise the
            // dictionary is read from the trailer, falling back to the base implementation when
            // the trailer has no such entry.
            if (m_documentInfo == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary infoDict = PdfCrossTable.Dereference(trailer[PdfNamedAction.b("", 16)]) as PdfDictionary;
                if (infoDict == null)
                {
                    m_documentInfo = base.DocumentInformation;
                }
                else
                {
                    m_documentInfo = new PdfDocumentInformation(infoDict, Catalog);
                }
            }
            return m_documentInfo;
        }
    }

    internal override bool IsEncrypted
    {
        get { return m_encrypted; }
    }
    #endregion

    //functions
    #region publicfunctions

    internal override PdfForm GetForm()
    {
        // An empty form is created when Form is null or not a PdfFormWidget, so the returned form
        // is non-null once that creation succeeds.
        if ((Form as PdfFormWidget) == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }

    public override void Dispose()
    {
        // SuppressFinalize prevents the finalizer from running Dispose(false) again after an
        // explicit dispose.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // Later calls return immediately, so page renderers and the stream are released at most
        // once.
        if (m_disposed)
        {
            return;
        }
        m_disposed = true;

        // Page renderers are disposed only on the explicit dispose path, not from the finalizer.
        if (disposing)
        {
            if (Pages.Count > 0)
            {
                PdfPageBase pageBase;
                for (int i = 0; i < Pages.Count; i++)
                {
                    pageBase = Pages[i];
                    PdfPageRenderer pageRenderer = pageBase.RenderPage;
                    if (pageRenderer != null)
                    {
                        pageRenderer.Dispose();
                    }
                    pageBase = null;
                }
            }
        }
        // The stream is closed only for constructors that set m_closeStream; the references are
        // cleared either way.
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
    /// Shutdown in orderly
    /// </summary>
    /// <param name="flag"></param>
    public override void Close(bool flag)
    {
        // Sections are cleared before the base close, and Dispose then releases renderers and the
        // stream.
        m_sections = null;
        base.Close(flag);
        Dispose();
    }

    /// <summary>
    /// copy the document
    /// </summary>
    /// <returns>object</returns>
    public override object Clone()
    {
        // MemberwiseClone copies fields shallowly, so the clone shares m_stream, the cross table
        // and every cached wrapper. Disposing either copy with m_closeStream set closes the stream
        // for both.
        return MemberwiseClone();
    }

    #endregion

    #region Privatefunctions

    /// <summary>
    /// set pagenumbers property
    /// </summary>
    internal void BuildPageNumberTree()
    {
        // The page-label dictionary is created in the catalog if absent, and its number array is
        // always replaced, so earlier labels are discarded.
        PdfDictionary pageLabels = Catalog[PdfNamedAction.b("", 17)] as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.b("", 17), pageLabels);
        }

        PdfArray nums = new PdfArray();
        pageLabels.SetValue(PdfNamedAction.b("", 17), nums);

        IPdfPrimitive treeReference = Catalog[PdfNamedAction.b("", 17)];
        PdfDictionary pageTree = CrossTable.GetObject(treeReference) as PdfDictionary;
        PdfArray kids = pageTree[PdfNamedAction.b("", 17)] as PdfArray;

        int count = 0;
        // Each top-level kid contributes a pair: the running page index, then the matching label
        // from m_pageNumbers, or a default label when that entry is null. Example: kids with 3 and
        // 2 children give [0, label0, 3, label1].
        for (int i = 0; i < kids.Count; ++i)
        {
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }

            nums.Add(new PdfNumber(count));

            PdfReferenceHolder pageHolder = kids[i] as PdfReferenceHolder;
            PdfDictionary pageDir = CrossTable.GetObject(pageHolder) as PdfDictionary;
            PdfArray pageKids = pageDir[PdfNamedAction.b("", 17)] as PdfArray;

            count += pageKids.Count;

            nums.Add(((IPdfWrapper)pageNumber).Element);
        }
    }

    /// <summary>
    /// Load a document by stream
    /// </summary>
    /// <param name="stream">Stream</param>
    private void Load(Stream stream)
    {
        // Throws ArgumentException unless the stream is both readable and seekable.
        if (stream.CanRead == false || stream.CanSeek == false)
            throw new ArgumentException("stream", "Cannot read from stream");

        m_stream = stream;
        PdfCrossTableState state = new PdfCrossTableState();
        base.SetFileStructure(state);
        // File-structure state and sections are set up before parsing, since later steps write
        // version and tagging flags into FileStructure.
        m_sections = new PdfSectionCollection(this);

        PdfCrossTable crossTable = new PdfCrossTable(stream, this);
        // When the cross-reference data cannot be parsed, objects are located by scanning the
        // stream and the table is rebuilt from them.
        if (!crossTable.Parser.IsValid)
        {
            PdfCrossTableReader reader = new PdfCrossTableReader(stream, crossTable.Parser);
            Dictionary<long, PdfObjectScanner.ObjectEntry> objects = reader.ReadObjects();
            crossTable.Parser.Rebuild(objects, crossTable);
        }

        base.SetCrossTable(crossTable);
        // Security is initialized right after the cross table is set, attaching the encryptor
        // before the catalog is wrapped. SyncDocumentInformation and ReadVersion both read the
        // catalog, so they must follow SetCatalog.
        m_encrypted = InitializeSecurity();
        base.SetCatalog(CreateCatalog());
        SyncDocumentInformation();
        ReadVersion();
        SetTaggedPdf();
    }

    /// <summary>
    /// Set the keywords for tagged pdf
    /// </summary>
    private void SetTaggedPdf()
    {
        // Copies a boolean from a catalog sub-dictionary into FileStructure.TaggedPdf. A missing
        // dictionary or key leaves the flag unchanged.
        PdfDictionary keyDictionary = CrossTable.DocumentCatalog[PdfNamedAction.b("", 4)] as PdfDictionary;
        if (keyDictionary != null)
        {
            if (keyDictionary.ContainsKey(PdfNamedAction.b("", 4)))
            {
                PdfBoolean marked = keyDictionary[PdfNamedAction.b("", 4)] as PdfBoolean;
                this.FileStructure.TaggedPdf = marked.Value;
            }
        }
    }

    private void ReadVersion()
    {
        // LoadFile is true only for this one GetVersion call, which is the only one allowed to
        // disable incremental update.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetVersion(bool loadingFile)
    {
        // Falls back to Version1_5 when the first line lacks the expected prefix, when the second
        // line is missing, or when the text matches no known value.
        PdfVersion pdfVersion = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(m_stream);
        reader.Position = 0L;
        string text = reader.ReadLine();
        string catalogVersion = string.Empty;

        // A version entry in the catalog, direct or referenced, is prefixed the same way so it can
        // be compared with the header text.
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 7)))
        {
            IPdfPrimitive version = Catalog[PdfNamedAction.b("", 7)];
            if (version is PdfReferenceHolder)
            {
                version = (version as PdfReferenceHolder).Object;
            }
            catalogVersion = string.Concat(PdfNamedAction.b("", 7), (version as PdfName).Value);
        }

        if (!text.StartsWith(PdfNamedAction.b("", 7)))
        {
            return pdfVersion;
        }

        text = reader.ReadLine();
        if (text == null)
        {
            return pdfVersion;
        }

        // When the catalog version compares higher under string.Compare, it replaces the header
        // text.
        if (catalogVersion != string.Empty && string.Compare(text, catalogVersion) < 0)
        {
            text = catalogVersion;
        }

        if (text == PdfNamedAction.b("", 7))
            pdfVersion = PdfVersion.Version1_0;
        else if (text == PdfNamedAction.b("", 7))
            pdfVersion = PdfVersion.Version1_1;
        else if (text == PdfNamedAction.b("", 7))
        {
            pdfVersion = PdfVersion.Version1_2;
            // Matching this value while loading turns off incremental update, so later saves write
            // the full document.
            if (loadingFile)
                FileStructure.IncrementalUpdate = false;
        }
        else if (text == PdfNamedAction.b("", 7))
            pdfVersion = PdfVersion.Version1_3;
        else if (text == PdfNamedAction.b("", 7))
            pdfVersion = PdfVersion.Version1_4;
        else if (text == PdfNamedAction.b("", 7))
            pdfVersion = PdfVersion.Version1_5;
        else if (text == PdfNamedAction.b("", 7))
            pdfVersion = PdfVersion.Version1_6;
        else if (text == PdfNamedAction.b("", 7))
            pdfVersion = PdfVersion.Version1_7;

        return pdfVersion;
    }

    private PdfCatalog CreateCatalog()
    {
        // PdfObjects.Replace puts the wrapper in place of the raw catalog dictionary, so later
        // lookups resolve to the wrapper. The entry checks then run on it.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.Replace(CrossTable.DocumentCatalog, catalog);
        CheckCatalogEntries(catalog);
        return catalog;
    }

    private void CheckCatalogEntries(PdfDictionary catalog)
    {
        // Inspects a catalog entry whether it is referenced or inline, and sets the dirty flag
        // when any of the tested keys is present.
        if (catalog.ContainsKey(PdfNamedAction.b("", 15)))
        {
            if (catalog[PdfNamedAction.b("", 15)] is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog[PdfNamedAction.b("", 15)] as PdfReferenceHolder;
                PdfDictionary entry = holder.Object as PdfDictionary;
                if (entry != null && entry.ContainsKey(PdfNamedAction.b("", 15)))
                {
                    SetDirtyFlag(true);
                }
            }
            else if (catalog[PdfNamedAction.b("", 15)] is PdfDictionary)
            {
                PdfDictionary entry = catalog[PdfNamedAction.b("", 15)] as PdfDictionary;
                if (entry.ContainsKey(PdfNamedAction.b("", 15)) || entry.ContainsKey(PdfNamedAction.b("", 15)))
                {
                    SetDirtyFlag(true);
                }
            }
        }

        // The second set of checks is skipped once the flag is already set, or when the catalog
        // lacks the entry.
        if (GetDirtyFlag() || !catalog.ContainsKey(PdfNamedAction.b("", 15)))
        {
            return;
        }

        if (catalog[PdfNamedAction.b("", 15)] is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog[PdfNamedAction.b("", 15)] as PdfReferenceHolder;
            PdfDictionary entry = holder.Object as PdfDictionary;
            if (entry != null && (entry.ContainsKey(PdfNamedAction.b("", 15)) || entry.ContainsKey(PdfNamedAction.b("", 15))))
            {
                SetDirtyFlag(true);
            }
        }
        else if (catalog[PdfNamedAction.b("", 15)] is PdfDictionary)
        {
            PdfDictionary entry = catalog[PdfNamedAction.b("", 15)] as PdfDictionary;
            if (entry.ContainsKey(PdfNamedAction.b("", 15)) || entry.ContainsKey(PdfNamedAction.b("", 15)))
            {
                SetDirtyFlag(true);
            }
        }
    }

    private void SyncDocumentInformation()
    {
        PdfDictionary info = null;
        // An inline info dictionary is wrapped in a reference holder and added to the cross
        // table's objects. A referenced one is simply dereferenced.
        IPdfPrimitive infoEntry = CrossTable.Trailer[PdfNamedAction.b("", 5)];
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceHolder)
            {
                info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
                info = PdfCrossTable.Dereference(holder) as PdfDictionary;
                CrossTable.Objects.Add(info);
            }
        }

        // Only for encrypted documents with XMP metadata: each info entry that already exists is
        // overwritten with the matching XMP value when that value is non-empty and differs. Absent
        // entries are never added.
        if (info != null && m_encrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info[PdfNamedAction.b("", 5)] as PdfTextValue).Value)
            {
                info.SetValue(PdfNamedAction.b("", 5), new PdfTextValue(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.DublinCoreSchema.Title.Items != null
                && metadata.DublinCoreSchema.Title.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Title.Items[0] != (info[PdfNamedAction.b("", 5)] as PdfTextValue).Value)
            {
                info.SetValue(PdfNamedAction.b("", 5), new PdfTextValue(metadata.DublinCoreSchema.Title.Items[0]));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Creator.Text != string.Empty
                && metadata.DublinCoreSchema.Creator.Text != (info[PdfNamedAction.b("", 5)] as PdfTextValue).Value)
            {
                info.SetValue(PdfNamedAction.b("", 5), new PdfTextValue(metadata.DublinCoreSchema.Creator.Text));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info[PdfNamedAction.b("", 5)] as PdfTextValue).Value)
            {
                info.SetValue(PdfNamedAction.b("", 5), new PdfTextValue(metadata.BasicSchema.CreatorTool));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info[PdfNamedAction.b("", 5)] as PdfTextValue).Value)
            {
                DateTime createDate = metadata.BasicSchema.CreateDate;
                // Dates are written as text using the format string passed to DateTime.ToString.
                info.SetValue(PdfNamedAction.b("", 5), new PdfTextValue(createDate.ToString(PdfNamedAction.b("", 5))));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info[PdfNamedAction.b("", 5)] as PdfTextValue).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.ModifyDate;
                info.SetValue(PdfNamedAction.b("", 5), new PdfTextValue(modifyDate.ToString(PdfNamedAction.b("", 5))));
            }
        }

        if (info != null)
        {
            // The raw info dictionary is replaced by the wrapper's element, so later saves write
            // the wrapper's content.
            m_documentInfo = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfWrapper)m_documentInfo).Element);
        }
    }

    private bool InitializeSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
        // Unencrypted documents return false immediately and leave security untouched.
        if (encryptDictionary == null)
        {
            return encrypted;
        }

        if (m_password == null)
        {
            m_password = string.Empty;
        }

        // A trailer entry is required for encrypted files; its first array element is passed to
        // the password check. A missing entry or a failed check throws PdfDocumentException.
        IPdfPrimitive id = trailer[PdfNamedAction.b("", 5)];
        if (id == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 5));
        }

        PdfArray idArray = id as PdfArray;
        PdfTextValue firstId = idArray[0] as PdfTextValue;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 5)))
        {
            encryptor.SetEncryptMetadata((encryptDictionary[PdfNamedAction.b("", 5)] as PdfBoolean).Value);
        }
        encryptor.ReadDictionary(encryptDictionary);
        if (!encryptor.CheckPassword(m_password, firstId))
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 5));
        }

        // After a successful check, the encryptor is installed both in the document's security
        // settings and in the cross table.
        encryptDictionary.SetEncrypt(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Returns the dereferenced form dictionary, or null when the catalog has none or it is not
        // a dictionary.
        PdfDictionary acroForm = PdfCrossTable.Dereference(catalog[PdfNamedAction.b("", 9)]) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.b("", 9)))
        {
            fields = acroForm[PdfNamedAction.b("", 9)] as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.b("", 9)) && fields.Count == 0)
        {
            acroForm = PdfCrossTable.Dereference(catalog[PdfNamedAction.b("", 9)]) as PdfDictionary;
        }
        return acroForm;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Null when the catalog has no names entry or it does not resolve to a dictionary.
        PdfDictionary names = PdfCrossTable.Dereference(catalog[PdfNamedAction.b("", 16)]) as PdfDictionary;
        return names;
    }

    private void WriteDocument(PdfFileWriter writer)
    {
        // The writer is bound to the document first. Page labels are rebuilt only if
        // CurrentPageNumber was assigned, and the writer state is recorded after the cross table
        // has written every object.
        writer.SetDocument(this);
        if (m_pageNumbersSet)
        {
            BuildPageNumberTree();
        }
        CrossTable.Save(writer);
        PdfWriterState state = new PdfWriterState(writer);
        base.SetWriterState(state);
    }

    private void CopySourceTo(PdfFileWriter writer)
    {
        // The whole clone is read from position 0 into one buffer and written unchanged, giving
        // the incremental update its original prefix.
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(data, 0, (int)length);
        writer.Write(data);
    }
    #endregion

    private static Stream GetNewCloneStream(Stream sourceStream)
    {
        // The entire source is read from position 0 and trailing zero bytes are trimmed. Example:
        // a 10-byte source ending in three zero bytes yields a 7-byte clone.
        byte[] data = new byte[sourceStream.Length];
        sourceStream.Position = 0;
        sourceStream.Read(data, 0, data.Length);
        int lenNoZero = data.Length - 1;
        while (data[lenNoZero] == 0)
        {
            lenNoZero--;
        }
        byte[] dataNew = new byte[lenNoZero + 1];
        Array.Copy(data, dataNew, lenNoZero + 1);

        data = null;
        // The trimmed bytes go into a fresh writable MemoryStream, which becomes m_stream through
        // Load.
        Stream newStream = new MemoryStream();
        newStream.Write(dataNew, 0, dataNew.Length);
        dataNew = null;
        return newStream;
    }
}
