/*
 * Loads an existing PDF from a file, byte array or stream into a private in-memory copy, then
 * parses its cross-reference data, catalog, document information, file version and marking. Forms,
 * bookmarks, attachments, page labels and conformance are exposed lazily on first access. Every
 * constructor goes through CopyToMemory and LoadDocument, so signature verification, version
 * reading and incremental saving all read from m_sourceStream, that copy. The signature helpers
 * find signature field widgets in the form, resolve their value dictionaries and check the signed
 * byte ranges against the copy. Save either appends objects after the original bytes or rewrites
 * everything through a temporary cross table, and ReleaseResources runs once, whether reached from
 * Dispose, Close or the finalizer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// Cached wrappers for the form, bookmarks, attachments and document information are built on first
/// property access and handed to the catalog, either through RegisterWrapper or as catalog
/// properties, so each getter returns the same object on later calls.
/// </summary>
internal class SignablePdfDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Passed by reference to Security.Authenticate during load, so its value after loading comes
    /// from that call.
    /// </summary>
    private string m_ownerPassword;
    /// <summary>
    /// In-memory copy made by CopyToMemory; signature byte ranges, version reading and incremental
    /// save all read from it, and ReadSource restores its position after each read.
    /// </summary>
    private Stream m_sourceStream;
    /// <summary>
    /// Result of Security.Authenticate during load; Save compares it with Security.Enabled to
    /// choose incremental or full writing, and SyncDocumentInformation copies XMP values into the
    /// info dictionary only when it is true.
    /// </summary>
    private bool m_enableEncrypting;
    private PdfFormWidget m_formWidget;
    /// <summary>
    /// Set before the first FillFormFields call, so the Form getter scans page annotations at most
    /// once, even when that scan finds no fields.
    /// </summary>
    private bool m_formFieldsFilled;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, ReleaseResources closes and disposes m_sourceStream.
    /// </summary>
    private bool m_ownsSourceStream;
    private bool m_disposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Created with the instance and closed and dropped in ReleaseResources.
    /// </summary>
    private Stream m_pdfStream = new MemoryStream();
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_signatureName;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Turned on by the PageNumber setter; WriteDocument writes the page label tree only when this
    /// is set.
    /// </summary>
    private bool m_usePageNumbers;
    /// <summary>
    /// Set by CheckIncrementalUpdate while the catalog is being created.
    /// </summary>
    private bool m_isDirty;
    private string m_fileName;
    /// <summary>
    /// Cache for the Conformance getter; None means the catalog and XMP metadata still have to be
    /// inspected.
    /// </summary>
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// Set when Save takes the incremental path.
    /// </summary>
    private bool m_isSaved;
    private bool m_isLoaded;
    private PdfSignatureHelper m_signatureHelper;
    #endregion

    #region Ctor
    /// <summary>
    /// Opens the file for reading and passes the stream to the internal constructor with
    /// disposeSource true, so the file handle is released as soon as its bytes are copied into
    /// memory.
    /// </summary>
    public SignablePdfDocument(string filename)
        : this(OpenFile(filename), true)
    {
        m_ownsSourceStream = true;
        m_fileName = filename;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, so a null password throws there; the
    /// password is also stored as the signature name that GetSignatureName returns.
    /// </summary>
    public SignablePdfDocument(string filename, string ownerPassword)
        : this(OpenFile(filename), ownerPassword)
    {
        m_ownsSourceStream = true;
        SetSignatureName(ownerPassword);
        m_fileName = filename;
    }

    /// <summary>
    /// Wraps the array in a MemoryStream that is disposed right after CopyToMemory has copied it.
    /// </summary>
    public SignablePdfDocument(byte[] source)
        : this(CreateStream(source), true)
    {
        m_ownsSourceStream = true;
    }

    /// <summary>
    /// Unlike the single-argument form, this chains to the public (Stream, string) constructor, so
    /// a null ownerPassword is rejected with ArgumentNullException.
    /// </summary>
    public SignablePdfDocument(byte[] source, string ownerPassword)
        : this(CreateStream(source), ownerPassword)
    {
        SetSignatureName(ownerPassword);
        m_ownsSourceStream = true;
    }

    /// <summary>
    /// The source is copied before anything else, so it can be disposed straight away, and
    /// LoadDocument works only on the copy. A null source throws ArgumentNullException before
    /// anything is read.
    /// </summary>
    internal SignablePdfDocument(Stream source, bool disposeSource)
    {
        const int errorMessageStringID = 12;
        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.b("", errorMessageStringID));

        Stream tmpBuffer = CopyToMemory(source);
        if (disposeSource)
            source.Dispose();

        LoadDocument(tmpBuffer);
    }

    /// <summary>
    /// Same flow as the constructor above, but the owner password is stored before LoadDocument
    /// because Security.Authenticate receives m_ownerPassword by reference during load. A null
    /// password is not rejected here.
    /// </summary>
    internal SignablePdfDocument(Stream source, string ownerPassword, bool disposeSource)
    {
        const int errorMessageStringID = 4;
        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.b("", errorMessageStringID));

        Stream tmpBuffer = CopyToMemory(source);
        if (disposeSource)
            source.Dispose();

        m_ownerPassword = ownerPassword;
        LoadDocument(tmpBuffer);
    }

    /// <summary>
    /// The caller's stream is left open; m_ownsSourceStream refers to the in-memory copy, which
    /// this instance closes when it is released.
    /// </summary>
    public SignablePdfDocument(Stream source)
    {
        const int errorMessageStringID = 11;
        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.b("", errorMessageStringID));

        Stream tmpBuffer = CopyToMemory(source);
        LoadDocument(tmpBuffer);
        m_ownsSourceStream = true;
    }

    /// <summary>
    /// Both arguments are checked for null before any reading, and the password is stored before
    /// LoadDocument for the same reason as in the internal password constructor.
    /// </summary>
    public SignablePdfDocument(Stream source, string ownerPassword)
    {
        const int errorMessageStringID = 4;
        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.b("", errorMessageStringID));
        if (ownerPassword == null)
            throw new ArgumentNullException(PdfNamedAction.b("", errorMessageStringID));

        m_ownerPassword = ownerPassword;
        Stream tmpStream = CopyToMemory(source);
        LoadDocument(tmpStream);
    }

    /// <summary>
    /// The finalizer passes false, so page rendering contexts are left alone, while the streams are
    /// still closed and the cached wrappers dropped.
    /// </summary>
    ~SignablePdfDocument()
    {
        ReleaseResources(false);
    }
    #endregion

    #region Accessors
    internal bool GetIsDirty()
    {
        return m_isDirty;
    }

    internal void SetIsDirty(bool value)
    {
        m_isDirty = value;
    }

    internal string GetSignatureName()
    {
        return m_signatureName;
    }

    internal void SetSignatureName(string value)
    {
        m_signatureName = value;
    }

    public bool GetIsLoaded()
    {
        return m_isLoaded;
    }

    public void SetIsLoaded(bool value)
    {
        m_isLoaded = value;
    }

    /// <summary>
    /// Created on the first request and reused afterwards; the helper is bound to this document.
    /// </summary>
    internal PdfSignatureHelper GetSignatureHelper()
    {
        if (m_signatureHelper == null)
            m_signatureHelper = new PdfSignatureHelper(this);
        return m_signatureHelper;
    }
    #endregion

    #region Methods
    #region Static
    /// <summary>
    /// A null name throws ArgumentNullException and a missing file throws ArgumentException. Files
    /// with the read-only attribute are opened with OpenRead. Other files are first opened for
    /// reading with FileShare.Read, and if that attempt throws an IOException, OpenRead is tried
    /// instead.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        const int errorMessageStringID = 6;
        if (filename == null)
            throw new ArgumentNullException(PdfNamedAction.b("", errorMessageStringID));
        if (!File.Exists(filename))
            throw new ArgumentException(PdfNamedAction.b("", errorMessageStringID), PdfNamedAction.b("", errorMessageStringID));

        FileInfo info = new FileInfo(filename);
        bool bReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (bReadOnly)
        {
            return info.OpenRead();
        }
        else
        {
            try
            {
                return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                return info.OpenRead();
            }
        }
    }

    /// <summary>
    /// A null array throws ArgumentNullException. Otherwise the array becomes the backing store of
    /// a fixed-size MemoryStream, which the calling constructors dispose after copying.
    /// </summary>
    private static Stream CreateStream(byte[] source)
    {
        const int errorMessageStringID = 5;
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", errorMessageStringID));
        }
        MemoryStream stream = new MemoryStream(source);
        return stream;
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Creates the form widget only when none exists, stores a reference to it in the catalog under
    /// a fixed key and registers it as a catalog wrapper; later calls do nothing. GetForm and
    /// AddFields call this to make Form non-null.
    /// </summary>
    public void EnsureFormInitialized()
    {
        int errorMessageStringID = 3;
        if (m_formWidget == null)
        {
            m_formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", errorMessageStringID), new PdfReferenceObject(m_formWidget));
            Catalog.RegisterWrapper(m_formWidget);
        }
    }

    /// <summary>
    /// Each call builds a fresh empty collection, makes sure the catalog has a names dictionary and
    /// hands the collection to it as the embedded files. The Attachments getter uses this when the
    /// catalog has no names dictionary.
    /// </summary>
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Each call creates a new empty bookmark collection, replacing the cached m_bookmarks, and
    /// stores a reference to it as a catalog property; the Bookmarks getter calls this when the
    /// catalog lacks the entry it checks.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarkCollection()
    {
        int errorMessageStringID = 19;
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", errorMessageStringID), new PdfReferenceObject(m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// PrepareForSave runs first on both paths. The incremental path copies the original bytes
    /// verbatim and writes objects behind them; the other path rewrites the whole document.
    /// </summary>
    public override void Save(Stream stream)
    {
        int errorMessageStringID = 12;
        using (PdfWriter fs = new PdfWriter(stream))
        {
            PrepareForSave();

            // Incremental saving needs all four: the encryption state unchanged since load, no
            // modified encryptor while encrypting, incremental update allowed, and the file's
            // version equal to FileStructure.Version. ReadFileVersion(false) re-reads the header
            // without touching IncrementalUpdate. Example: a file loaded as 1.4 whose
            // FileStructure.Version was later set to 1.7 fails this test and is rewritten in full.
            if (Security.Enabled == m_enableEncrypting
                && !(m_enableEncrypting && Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate
                && ReadFileVersion(false) == FileStructure.Version)
            {
                // The original bytes go out first, so the objects written by WriteDocument are
                // appended after them; m_isSaved is set before that write.
                WriteOriginalBytes(fs);
                m_isSaved = true;
                WriteDocument(fs);
                return;
            }

            // For a full rewrite, the loaded resolver is kept aside and a new one over the same
            // stream and document replaces CrossTable while the write runs.
            PdfObjectResolver crossTable = CrossTable;
            SetCrossTable(new PdfObjectResolver(crossTable.GetStream(), crossTable.GetDocument()));
            CrossTable.SetDocument(this);
            // Only trailer entries whose lower-cased key equals one fixed name are copied to the
            // new resolver's trailer; every other trailer entry of the loaded file is left behind.
            // A null trailer skips this step.
            if (crossTable.GetTrailer() != null)
            {
                foreach (KeyValuePair<PdfNameObject, IPdfPrimitive> kvp in crossTable.GetTrailer().GetItems())
                {
                    if (kvp.Key != null && kvp.Key.GetValue().ToLower() == PdfNamedAction.b("", errorMessageStringID))
                        CrossTable.GetTrailer().GetItems().Add(kvp.Key, kvp.Value);
                }
            }

            // The finally block puts the loaded resolver back even if writing throws, so the
            // instance keeps working against its parsed objects after Save.
            try
            {
                WriteDocument(fs);
            }
            finally
            {
                SetCrossTable(crossTable);
            }
        }
    }

    /// <summary>
    /// Releases once, then suppresses the finalizer so ReleaseResources(false) does not run later.
    /// </summary>
    public override void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Clears m_sections before the base close and then disposes this instance, so the object is
    /// released after Close whatever the value of completely.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy: the clone shares m_sourceStream, the form widget and
    /// every other referenced object with this instance. Releasing either one therefore closes the
    /// stream the other reads from when it owns it.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }
    #endregion

    #region Internal methods
    /// <summary>
    /// The form is initialized only when there is at least one field to add, so an empty list
    /// leaves the catalog untouched. Each field is then added to Form.Fields, attached to newpage,
    /// in list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase newDocument, PdfPageBase newpage, List<PdfField> fields)
    {
        if (fields.Count > 0)
        {
            if (Form == null)
                EnsureFormInitialized();
        }
        for (int i = 0, len = fields.Count; i < len; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, newpage);
        }
    }

    /// <summary>
    /// Delegates to Pages.Add, which receives the target document, the source page and the list of
    /// annotations already added.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase newDocument, PdfPageBase oldPage, List<PdfArrayObject> AddedAnnotation)
    {
        PdfPageBase newPage = Pages.Add(newDocument, oldPage, AddedAnnotation);
        return newPage;
    }

    /// <summary>
    /// Form returns m_formWidget, so the cast fails only when that is null. In that case
    /// EnsureFormInitialized creates and registers an empty form, and the second Form read returns
    /// it.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
        {
            EnsureFormInitialized();
        }
        return Form;
    }

    /// <summary>
    /// Finds the named signature field, resolves its signature dictionary, reads the bytes listed
    /// in its byte-range array from m_sourceStream and passes them to PdfSignatureVerifier. A
    /// result the verifier accepts is still reported as false when the last range does not end
    /// exactly at the end of the source copy. Any exception after the field has been found becomes
    /// an ArgumentException carrying signatureName.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        int errorMessageStringID = 4;
        // Null or empty names throw ArgumentException. A form whose field list is null or empty
        // throws ApplicationException, and an unknown name throws ApplicationException formatted
        // with that name.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", errorMessageStringID));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", errorMessageStringID));

        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("", errorMessageStringID), signatureName));

        PdfDictionaryObject fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionaryObject signature;
            // The signature entry may be an indirect reference or an inline dictionary. Either is
            // accepted, and anything else leaves signature null, which makes the result false.
            if (fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) is PdfReferenceObject)
                signature = (fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfReferenceObject).GetObject() as PdfDictionaryObject;
            else
                signature = fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfDictionaryObject;

            if (signature == null)
            {
                result = false;
            }
            else
            {
                PdfArrayObject byteRange = signature.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfArrayObject;
                byte[] signedBytes = ReadByteRanges(byteRange);
                bool valid = PdfSignatureVerifier.Create(signature).Verify(signedBytes);
                if (valid)
                {
                    // Example: a byte range of [0, 1000, 1500, 300] gives coveredLength 1500 + 300
                    // = 1800. A source copy of 1800 bytes keeps the result true, while a copy of
                    // 1900 bytes, with data after the covered part, makes it false. With fewer
                    // than two entries, coveredLength stays 0.
                    int coveredLength = 0;
                    if (byteRange.GetCount() >= 2)
                    {
                        int start = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfIntegerObject).GetValue();
                        int length = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfIntegerObject).GetValue();
                        coveredLength = start + length;
                    }
                    if (m_sourceStream.Length != coveredLength)
                        valid = false;
                }
                result = valid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", errorMessageStringID), signatureName));
        }
        return result;
    }

    /// <summary>
    /// Plain negation of VerifySignature, so its exceptions for missing names, empty forms or
    /// unreadable signatures pass through unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns true as soon as one signature field holds an array in which a dictionary has a
    /// string entry equal to a fixed value. Failing that, it looks for a key in a dictionary held
    /// by the catalog; a null or non-dictionary catalog entry gives false. A form with no fields
    /// throws ApplicationException.
    /// </summary>
    internal bool HasSignatures()
    {
        int errorMessageStringID = 14;
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", errorMessageStringID));

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", errorMessageStringID)))
                continue;
            PdfArrayObject references = PdfObjectResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID))) as PdfArrayObject;
            // foreach casts each array element to PdfDictionaryObject, so every element must be a
            // dictionary.
            foreach (PdfDictionaryObject reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", errorMessageStringID))
                    && (PdfObjectResolver.Dereference(reference.GetItem(PdfNamedAction.b("", errorMessageStringID))) as PdfStringObject).GetValue() == PdfNamedAction.b("", errorMessageStringID))
                    return true;
            }
        }

        PdfDictionaryObject permissions = PdfObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.b("", errorMessageStringID))) as PdfDictionaryObject;
        if (permissions == null)
            return false;
        return permissions.ContainsKey(PdfNamedAction.b("", errorMessageStringID));
    }

    /// <summary>
    /// Picks fields with the same test as HasSignatures and removes the matching ones from the
    /// form's field collection. It then deletes from the catalog dictionary the same key that
    /// HasSignatures looks for, so HasSignatures no longer finds it there.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        int errorMessageStringID = 17;
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", errorMessageStringID));

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", errorMessageStringID)))
                continue;
            PdfArrayObject references = PdfObjectResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID))) as PdfArrayObject;
            foreach (PdfDictionaryObject reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", errorMessageStringID))
                    && (PdfObjectResolver.Dereference(reference.GetItem(PdfNamedAction.b("", errorMessageStringID))) as PdfStringObject).GetValue() == PdfNamedAction.b("", errorMessageStringID))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        // A missing or non-dictionary catalog entry, or one without the key, is left unchanged.
        PdfDictionaryObject permissions = PdfObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.b("", errorMessageStringID))) as PdfDictionaryObject;
        if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", errorMessageStringID)))
            permissions.Remove(PdfNamedAction.b("", errorMessageStringID));
    }

    /// <summary>
    /// Returns null when no signature value dictionary matches fieldName, when the entry read from
    /// it is a PDF null object, or when any exception occurs during extraction; otherwise it
    /// returns the certificate data from PdfSignatureVerifier. Argument and empty-form errors from
    /// GetSignatureValueDictionary are thrown before the try and still propagate.
    /// </summary>
    internal byte[] GetSignatureData(string fieldName)
    {
        int errorMessageStringID = 7;
        PdfDictionaryObject signature = GetSignatureValueDictionary(fieldName);
        if (signature == null)
            return null;
        byte[] data;
        try
        {
            IPdfPrimitive value = signature.GetItem(PdfNamedAction.b("", errorMessageStringID));
            if (value is PdfNullObject)
                data = null;
            else
                data = PdfSignatureVerifier.Create(signature).GetCertificateData();
        }
        catch
        {
            return null;
        }
        return data;
    }

    /// <summary>
    /// Returns the raw bytes of a string entry of the signature dictionary, or null when no
    /// dictionary matches. If the entry is missing or not a string, the resulting exception becomes
    /// an ArgumentException naming the field, unlike GetSignatureData, which returns null.
    /// </summary>
    internal byte[] GetSignatureContents(string fieldName)
    {
        int errorMessageStringID = 9;
        PdfDictionaryObject signature = GetSignatureValueDictionary(fieldName);
        if (signature == null)
            return null;
        byte[] contents;
        try
        {
            contents = (signature.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfStringObject).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", errorMessageStringID), fieldName));
        }
        return contents;
    }

    /// <summary>
    /// Walks the form's field widgets in order and returns the signature value dictionary of the
    /// first signature field whose name string equals fieldName exactly, compared ordinally and
    /// case-sensitively. The value may be stored by reference or inline, and a non-dictionary value
    /// yields null from the casts. Null or empty names throw ArgumentException, and a form with no
    /// fields throws ApplicationException.
    /// </summary>
    internal PdfDictionaryObject GetSignatureValueDictionary(string fieldName)
    {
        int errorMessageStringID = 6;
        if (fieldName == null || fieldName == "")
            throw new ArgumentException(PdfNamedAction.b("", errorMessageStringID));

        PdfFormWidget pdfForm = (PdfFormWidget)Form;
        if (pdfForm != null && (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", errorMessageStringID));

        for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget fieldWidget = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (fieldWidget == null)
                continue;
            PdfDictionaryObject fieldDictionary = fieldWidget.Dictionary;
            if (fieldDictionary == null)
                continue;
            // Fields with a null dictionary or without the name entry are skipped rather than
            // treated as errors.
            if (fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) == null)
                continue;
            if ((fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfStringObject).GetValue() != fieldName)
                continue;

            if (fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) is PdfReferenceObject)
                return (fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfReferenceObject).GetObject() as PdfDictionaryObject;
            return fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfDictionaryObject;
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the page label number tree. The catalog's label dictionary is created when absent,
    /// its number array is replaced by a new one, and that array is filled with pairs of starting
    /// page index and label element, one pair per child of the page tree root.
    /// </summary>
    internal void WriteDocumentStructure()
    {
        int errorMessageStringID = 13;
        PdfDictionaryObject pageLabels = Catalog.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfDictionaryObject;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionaryObject();
            Catalog.SetItem(PdfNamedAction.b("", errorMessageStringID), pageLabels);
        }

        PdfArrayObject numbers = new PdfArrayObject();
        pageLabels.SetItem(PdfNamedAction.b("", errorMessageStringID), numbers);
        IPdfPrimitive pagesValue = Catalog.GetItem(PdfNamedAction.b("", errorMessageStringID));
        PdfDictionaryObject pages = CrossTable.GetObject(pagesValue) as PdfDictionaryObject;
        PdfArrayObject kids = pages.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfArrayObject;
        // pageIndex adds up the page count of each child node. Example: children holding 3 and 2
        // pages with labels L0 and L1 give [0, L0, 3, L1].
        int pageIndex = 0;
        for (int index = 0; index < kids.GetCount(); index++)
        {
            // m_pageNumbers exists here because the PageNumber setter creates it before setting
            // m_usePageNumbers, the flag that makes WriteDocument call this method. Labels are
            // matched to children by index, and a child without a stored label gets a default
            // PdfPageNumber.
            PdfPageNumber pageNumber = m_pageNumbers[index];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();

            numbers.Add(new PdfIntegerObject(pageIndex));
            PdfReferenceObject kidReference = kids.GetItem(index) as PdfReferenceObject;
            PdfDictionaryObject kid = CrossTable.GetObject(kidReference) as PdfDictionaryObject;
            PdfArrayObject kidPages = kid.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfArrayObject;
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfElementWrapper)pageNumber).GetElement());
        }
    }

    /// <summary>
    /// Resolves the catalog entry that the Form getter wraps and reads its field array when
    /// present. When the catalog has the entry but the array is empty, the entry is dereferenced
    /// again and that result is returned. A null result makes the Form getter fall back to creating
    /// or collecting a form.
    /// </summary>
    internal PdfDictionaryObject GetDocumentCatalogDictionary()
    {
        int errorMessageStringID = 9;
        PdfPagesTreeRoot catalog = Catalog;
        PdfDictionaryObject form = PdfObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.b("", errorMessageStringID))) as PdfDictionaryObject;
        PdfArrayObject fields = new PdfArrayObject();
        if (form != null && form.ContainsKey(PdfNamedAction.b("", errorMessageStringID)))
            fields = form.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfArrayObject;

        if (catalog.ContainsKey(PdfNamedAction.b("", errorMessageStringID)) && fields.GetCount() == 0)
            form = PdfObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.b("", errorMessageStringID))) as PdfDictionaryObject;
        return form;
    }
    #endregion

    #region Helper functions
    /// <summary>
    /// Runs from the Form getter when the catalog gives no form dictionary and the document is not
    /// flagged as loaded. A temporary PdfFormWidget over the cross table only recognises field
    /// annotations on each page widget. For each annotation it resolves to a field, m_formWidget is
    /// created and registered on first need, then receives the annotation as a terminal field along
    /// with the field itself.
    /// </summary>
    private void FillFormFields()
    {
        PdfFormWidget loadedForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // The static SkipFieldLoading switch turns the scan off entirely, leaving Form null.
        if (PdfPageBase.SkipFieldLoading)
            return;

        for (int index = 0; index < Pages.Count; index++)
        {
            // Pages that are not PdfPageWidget instances are skipped, since only those expose
            // TerminalAnnotation.
            if (!(Pages[index] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[index] as PdfPageWidget;
            foreach (PdfDictionaryObject annotation in page.TerminalAnnotation)
            {
                field = loadedForm.FieldsWidget.GetField(annotation);
                if (field == null)
                    continue;
                if (m_formWidget == null)
                {
                    m_formWidget = new PdfFormWidget(CrossTable);
                    Catalog.RegisterWrapper(m_formWidget);
                }
                m_formWidget.TerminalFields.Add(annotation);
                m_formWidget.FieldsWidget.GetField(field);
            }
        }
    }

    /// <summary>
    /// Returns the first signature field widget whose attached signature has the given name or,
    /// failing that, whose name string entry equals it. Non-signature widgets are skipped, and null
    /// means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        int errorMessageStringID = 9;
        PdfSignatureFieldWidget fieldWidget = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            fieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (fieldWidget == null)
                continue;
            PdfDictionaryObject fieldDictionary = fieldWidget.Dictionary;
            if (fieldWidget.Signature != null && fieldWidget.Signature.SignatureName == signatureName)
                return fieldWidget;
            if (fieldDictionary == null)
                continue;
            if (fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) == null)
                continue;
            if ((fieldDictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfStringObject).GetValue() == signatureName)
                return fieldWidget;
        }
        return null;
    }

    /// <summary>
    /// The array is read as start/length pairs, and a trailing odd element is ignored, so five
    /// entries make two pairs. Before any buffer is allocated, the first pass throws
    /// ArgumentOutOfRangeException for negative values, a range reaching past the end of the source
    /// copy, or a running total larger than the copy.
    /// </summary>
    private byte[] ReadByteRanges(PdfArrayObject byteRange)
    {
        long sourceLength = m_sourceStream.Length;
        long total = 0;
        for (int index = 0; index < byteRange.GetCount() / 2; index++)
        {
            long rangeStart = (byteRange.GetItem(2 * index) as PdfIntegerObject).GetValue();
            long rangeLength = (byteRange.GetItem(2 * index + 1) as PdfIntegerObject).GetValue();
            if (rangeStart < 0 || rangeLength < 0 || rangeStart + rangeLength > sourceLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += rangeLength;
            if (total > sourceLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }
        // Example: [0, 1000, 1500, 300] over an 1800-byte copy passes both checks with a total of
        // 1300, giving a 1300-byte buffer.
        int length = (int)total;

        byte[] data = new byte[length];
        // In the second pass of that example, the first range is read into offset 0 and the second
        // into offset 1000, so the two pieces sit back to back without the gap between them.
        length = 0;
        for (int index = 0; index < byteRange.GetCount() / 2; index++)
        {
            ReadSource(data, (byteRange.GetItem(2 * index) as PdfIntegerObject).GetValue(), length, (byteRange.GetItem(2 * index + 1) as PdfIntegerObject).GetValue());
            length = (byteRange.GetItem(2 * index + 1) as PdfIntegerObject).GetValue();
        }
        return data;
    }

    /// <summary>
    /// Seeks to an absolute position, reads up to count bytes into buffer at offset, then seeks
    /// back so the current position of m_sourceStream is unchanged for other readers. Returns the
    /// count Stream.Read reported, which may be less than count.
    /// </summary>
    private int ReadSource(byte[] buffer, int position, int offset, int count)
    {
        long oldPosition = m_sourceStream.Position;
        m_sourceStream.Seek(position, SeekOrigin.Begin);
        int read = m_sourceStream.Read(buffer, offset, count);
        m_sourceStream.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// m_disposed makes this body run once; later calls from Dispose, Close or the finalizer return
    /// immediately.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (m_disposed)
            return;
        m_disposed = true;

        // Rendering contexts are disposed only on the explicit Dispose path.
        if (disposing && Pages.Count > 0)
        {
            for (int index = 0; index < Pages.Count; index++)
            {
                PdfPageBase page = Pages[index];
                PdfRenderingContext renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
                page = null;
            }
        }

        // The source copy is closed only when this instance owns it. The reference is nulled
        // either way, along with the form, pages and bookmarks, so these fields no longer keep
        // those objects alive.
        if (m_ownsSourceStream && m_sourceStream != null)
        {
            m_sourceStream.Close();
            m_sourceStream.Dispose();
        }

        if (m_pdfStream != null)
        {
            m_pdfStream.Close();
            m_pdfStream = null;
        }

        m_sourceStream = null;
        m_formWidget = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// The stream must be readable and seekable, or ArgumentException is thrown. The order of steps
    /// matters: the cross table is installed before CreateCatalog reads it, and the catalog exists
    /// before SyncDocumentInformation and ReadFileVersion look into it.
    /// </summary>
    private void LoadDocument(Stream source)
    {
        int errorMessageStringID = 4;
        if (!source.CanRead)
            throw new ArgumentException(PdfNamedAction.b("", errorMessageStringID), PdfNamedAction.b("", errorMessageStringID));
        if (!source.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", errorMessageStringID), PdfNamedAction.b("", errorMessageStringID));

        m_sourceStream = source;
        PdfCrossReferenceTable xrefTable = new PdfCrossReferenceTable();
        SetCrossReferenceTable(xrefTable);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(source, this);
        // When the resolver has not parsed a cross-reference table, object offsets are recovered
        // by scanning the source with PdfObjectStreamReader and loaded into the table instead.
        if (!crossTable.GetCrossReferenceTable().IsParsed)
        {
            PdfObjectStreamReader reader = new PdfObjectStreamReader(source, crossTable.GetCrossReferenceTable());
            Dictionary<long, PdfObjectOffsetMap.PdfObjectOffset> offsets = reader.ReadOffsets();
            crossTable.GetCrossReferenceTable().Load(offsets, crossTable);
        }

        SetCrossTable(crossTable);
        // Authenticate receives the owner password by reference, and its result decides whether
        // the document is treated as encrypting.
        m_enableEncrypting = Security.Authenticate(ref m_ownerPassword);
        SetCatalog(CreateCatalog());
        SyncDocumentInformation();
        ParseFileStructureVersion();
        ParseMarkInformation();
    }

    /// <summary>
    /// Copies a boolean from a catalog dictionary into FileStructure.TaggedPdf. If the dictionary
    /// or the key is missing, the flag keeps its current value.
    /// </summary>
    private void ParseMarkInformation()
    {
        int markInformationValues = 4;
        PdfDictionaryObject markInfo = CrossTable.GetDocumentCatalog().GetItem(PdfNamedAction.b("", markInformationValues)) as PdfDictionaryObject;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", markInformationValues)))
        {
            PdfBooleanObject marked = markInfo.GetItem(PdfNamedAction.b("", markInformationValues)) as PdfBooleanObject;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// LoadFile is true only while Version is assigned from the file and is reset right after.
    /// Passing true lets ReadFileVersion clear IncrementalUpdate for the version mapped to index 2.
    /// </summary>
    private void ParseFileStructureVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadFileVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the header from the start of m_sourceStream with a separate token reader and maps it
    /// to a PdfVersion. It returns the default Version1_5 when the first line lacks the expected
    /// prefix, when no further line exists, or when the text is not in the version map.
    /// </summary>
    private PdfVersion ReadFileVersion(bool resetIncrementalUpdate)
    {
        int versionKey = 9;
        PdfVersion fileStructureVersion = PdfVersion.Version1_5;
        PdfTokenReader tempReader = new PdfTokenReader(m_sourceStream);
        tempReader.SetPosition(0L);
        string currentVersion = tempReader.ReadLine();
        string catalogVersion = string.Empty;

        // The catalog's version name, resolved through a reference when needed, is prefixed with
        // the same text the header starts with, so the two can be compared directly.
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", versionKey)))
        {
            IPdfPrimitive versionValue = Catalog.GetItem(PdfNamedAction.b("", versionKey));
            if (versionValue is PdfReferenceObject)
                versionValue = (versionValue as PdfReferenceObject).GetObject();
            catalogVersion = string.Concat(PdfNamedAction.b("", versionKey), (versionValue as PdfNameObject).GetValue());
        }

        if (!currentVersion.StartsWith(PdfNamedAction.b("", versionKey)))
            return fileStructureVersion;

        currentVersion = tempReader.ReadLine();
        if (currentVersion == null)
            return fileStructureVersion;

        // When string.Compare sorts the catalog value after the header value, the catalog value is
        // used instead.
        if (catalogVersion != string.Empty && string.Compare(currentVersion, catalogVersion) < 0)
            currentVersion = catalogVersion;

        // The lookup table is built once and kept in the static PdfVersionLookup.VersionMap. It
        // maps eight strings to indices 0 through 7, which the switch below turns into enum
        // values.
        if (PdfVersionLookup.VersionMap == null)
        {
            Dictionary<string, int> versionTable = new Dictionary<string, int>(8);
            versionTable.Add(PdfNamedAction.b("", versionKey), 0);
            versionTable.Add(PdfNamedAction.b("", versionKey), 1);
            versionTable.Add(PdfNamedAction.b("", versionKey), 2);
            versionTable.Add(PdfNamedAction.b("", versionKey), 3);
            versionTable.Add(PdfNamedAction.b("", versionKey), 4);
            versionTable.Add(PdfNamedAction.b("", versionKey), 5);
            versionTable.Add(PdfNamedAction.b("", versionKey), 6);
            versionTable.Add(PdfNamedAction.b("", versionKey), 7);
            PdfVersionLookup.VersionMap = versionTable;
        }

        int versionIndex;
        if (!PdfVersionLookup.VersionMap.TryGetValue(currentVersion, out versionIndex))
            return fileStructureVersion;

        switch (versionIndex)
        {
            case 0:
                fileStructureVersion = PdfVersion.Version1_0;
                break;
            case 1:
                fileStructureVersion = PdfVersion.Version1_1;
                break;
            // Only this case clears IncrementalUpdate, and only when the caller asks; Save passes
            // false, so its check never changes the flag.
            case 2:
                fileStructureVersion = PdfVersion.Version1_2;
                if (resetIncrementalUpdate)
                    FileStructure.IncrementalUpdate = false;
                break;
            case 3:
                fileStructureVersion = PdfVersion.Version1_3;
                break;
            case 4:
                fileStructureVersion = PdfVersion.Version1_4;
                break;
            case 5:
                fileStructureVersion = PdfVersion.Version1_5;
                break;
            case 6:
                fileStructureVersion = PdfVersion.Version1_6;
                break;
            case 7:
                fileStructureVersion = PdfVersion.Version1_7;
                break;
        }
        return fileStructureVersion;
    }

    /// <summary>
    /// Wraps the resolver's catalog dictionary in a PdfPagesTreeRoot and puts the wrapper in place
    /// of the raw dictionary through PdfObjects.Replace; CheckIncrementalUpdate then inspects it.
    /// </summary>
    private PdfPagesTreeRoot CreateCatalog()
    {
        PdfPagesTreeRoot catalog = new PdfPagesTreeRoot(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);
        PdfDictionaryObject catalogDictionary = catalog;
        if (catalogDictionary != null)
            CheckIncrementalUpdate(catalogDictionary);
        return catalog;
    }

    /// <summary>
    /// Marks the document dirty when a catalog entry contains particular keys, whether that entry
    /// is an indirect reference or an inline dictionary. The second block runs only when the first
    /// has not already set the flag and the catalog has its entry, and it applies the same
    /// reference-or-inline test.
    /// </summary>
    private void CheckIncrementalUpdate(PdfDictionaryObject catalog)
    {
        int keyId = 8;
        if (catalog.ContainsKey(PdfNamedAction.b("", keyId)))
        {
            if (catalog.GetItem(PdfNamedAction.b("", keyId)) is PdfReferenceObject)
            {
                PdfReferenceObject reference = catalog.GetItem(PdfNamedAction.b("", keyId)) as PdfReferenceObject;
                PdfDictionaryObject target = reference.GetObject() as PdfDictionaryObject;
                if (target != null && target.ContainsKey(PdfNamedAction.b("", keyId)))
                    SetIsDirty(true);
            }
            else if (catalog.GetItem(PdfNamedAction.b("", keyId)) is PdfDictionaryObject)
            {
                PdfDictionaryObject target = catalog.GetItem(PdfNamedAction.b("", keyId)) as PdfDictionaryObject;
                if (target.ContainsKey(PdfNamedAction.b("", keyId)))
                    SetIsDirty(true);
                else if (target.ContainsKey(PdfNamedAction.b("", keyId)))
                    SetIsDirty(true);
            }
        }

        if (GetIsDirty() || !catalog.ContainsKey(PdfNamedAction.b("", keyId)))
            return;

        if (catalog.GetItem(PdfNamedAction.b("", keyId)) is PdfReferenceObject)
        {
            PdfReferenceObject reference = catalog.GetItem(PdfNamedAction.b("", keyId)) as PdfReferenceObject;
            PdfDictionaryObject target = reference.GetObject() as PdfDictionaryObject;
            if (target != null && target.ContainsKey(PdfNamedAction.b("", keyId)))
                SetIsDirty(true);
            else if (target != null && target.ContainsKey(PdfNamedAction.b("", keyId)))
                SetIsDirty(true);
        }
        else if (catalog.GetItem(PdfNamedAction.b("", keyId)) is PdfDictionaryObject)
        {
            PdfDictionaryObject target = catalog.GetItem(PdfNamedAction.b("", keyId)) as PdfDictionaryObject;
            if (target.ContainsKey(PdfNamedAction.b("", keyId)))
                SetIsDirty(true);
            else if (target.ContainsKey(PdfNamedAction.b("", keyId)))
                SetIsDirty(true);
        }
    }

    /// <summary>
    /// Finds the trailer's info dictionary, which may be a reference or a direct value; a direct
    /// value is wrapped in a new reference, resolved and added to the cross table's objects. The
    /// result is then wrapped in PdfDocumentInformation and put in place of the raw dictionary
    /// through PdfObjects.Replace.
    /// </summary>
    private void SyncDocumentInformation()
    {
        int keyId = 4;
        PdfDictionaryObject info = null;
        IPdfPrimitive infoValue = CrossTable.GetTrailer().GetItem(PdfNamedAction.b("", keyId));
        if (infoValue != null)
        {
            if (infoValue is PdfReferenceObject)
            {
                info = PdfObjectResolver.Dereference(infoValue) as PdfDictionaryObject;
            }
            else
            {
                PdfReferenceObject reference = new PdfReferenceObject(infoValue);
                info = PdfObjectResolver.Dereference(reference) as PdfDictionaryObject;
                if (info != null)
                    CrossTable.GetObjects().Add(info);
            }
        }

        // The XMP sync runs only when the document is encrypting and the catalog has metadata.
        // Entries already present in the info dictionary are overwritten by the matching XMP value
        // when that value is non-empty and differs; no entry is added.
        if (info != null && m_enableEncrypting && Catalog.GetMetadata() != null)
        {
            // The sources, in order, are the PDF schema producer, the first Dublin Core title
            // item, the Dublin Core description, the basic schema creator tool, the create date
            // and the modify date.
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey(PdfNamedAction.b("", keyId))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.b("", keyId)) as PdfStringObject).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", keyId), new PdfStringObject(metadata.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey(PdfNamedAction.b("", keyId))
                && metadata.DublinCoreSchema.GetTitle().GetItems() != null
                && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != (info.GetItem(PdfNamedAction.b("", keyId)) as PdfStringObject).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", keyId), new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetItems()[0]));
            }

            if (info.ContainsKey(PdfNamedAction.b("", keyId))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetDescription().GetText() != string.Empty
                && metadata.DublinCoreSchema.GetDescription().GetText() != (info.GetItem(PdfNamedAction.b("", keyId)) as PdfStringObject).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", keyId), new PdfStringObject(metadata.DublinCoreSchema.GetDescription().GetText()));
            }

            if (info.ContainsKey(PdfNamedAction.b("", keyId))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.b("", keyId)) as PdfStringObject).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", keyId), new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey(PdfNamedAction.b("", keyId))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.b("", keyId)) as PdfStringObject).GetValue())
            {
                // Dates are compared using DateTime.ToString() but stored as text formatted with a
                // fixed format string.
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.SetItem(PdfNamedAction.b("", keyId), new PdfStringObject(createDate.ToString(PdfNamedAction.b("", keyId))));
            }

            if (info.ContainsKey(PdfNamedAction.b("", keyId))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.b("", keyId)) as PdfStringObject).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetItem(PdfNamedAction.b("", keyId), new PdfStringObject(modifyDate.ToString(PdfNamedAction.b("", keyId))));
            }
        }

        if (info != null)
        {
            m_documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfElementWrapper)m_documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Returns the catalog's names dictionary after dereferencing, or null when the entry is
    /// missing or not a dictionary; Attachments then starts an empty collection.
    /// </summary>
    private PdfDictionaryObject GetNamesDictionary()
    {
        int keyId = 1;
        PdfPagesTreeRoot catalog = Catalog;
        PdfDictionaryObject names = PdfObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.b("", keyId))) as PdfDictionaryObject;
        return names;
    }

    /// <summary>
    /// Binds the writer to this document, adds the page label tree when page numbers were set,
    /// writes the cross table's objects, then creates the trailer writer and stores it with
    /// SetTrailerWriter.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (m_usePageNumbers)
            WriteDocumentStructure();
        CrossTable.WriteObjects(writer);
        PdfTrailerWriter trailer = new PdfTrailerWriter(writer);
        SetTrailerWriter(trailer);
    }

    /// <summary>
    /// Rewinds the source copy and writes it out as one buffer; reading leaves the position at the
    /// end of the bytes read.
    /// </summary>
    private void WriteOriginalBytes(PdfWriter writer)
    {
        long length = m_sourceStream.Length;
        byte[] buffer = new byte[length];
        m_sourceStream.Position = 0L;
        m_sourceStream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    /// <summary>
    /// Reads the whole source from position 0, drops trailing zero bytes and writes the rest into a
    /// new MemoryStream. Example: 10 bytes whose last three are 0 become a 7-byte stream, and an
    /// all-zero source keeps exactly one byte because the scan stops at index 0. The returned
    /// stream's position is at its end.
    /// </summary>
    private Stream CopyToMemory(Stream source)
    {
        byte[] buffer = new byte[source.Length];
        source.Position = 0;
        source.Read(buffer, 0, buffer.Length);
        int pos = buffer.Length - 1;
        for (; pos > 0 && buffer[pos] == 0; --pos) ;
        byte[] tempBuffer = new byte[pos + 1];

        Array.Copy(buffer, tempBuffer, pos + 1);
        buffer = null;
        MemoryStream outputBuffer = new MemoryStream();
        outputBuffer.Write(tempBuffer, 0, tempBuffer.Length);
        tempBuffer = null;
        return outputBuffer;
    }
    #endregion
    #endregion

    #region Public Properties
    /// <summary>
    /// Cached after the first read. It uses the trailer's info dictionary when that resolves to
    /// one, otherwise the base class's information; SyncDocumentInformation normally fills the
    /// cache during load.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            const int documentInfo = 2;
            if (m_documentInformation == null)
            {
                PdfDictionaryObject trailer = CrossTable.GetTrailer();
                PdfDictionaryObject info = PdfObjectResolver.Dereference(trailer.GetItem(PdfNamedAction.b("", documentInfo))) as PdfDictionaryObject;
                if (info == null)
                    m_documentInformation = base.DocumentInformation;
                else
                    m_documentInformation = new PdfDocumentInformation(info, Catalog);
            }

            return m_documentInformation;
        }
    }

    /// <summary>
    /// The setter appends each assigned value to m_pageNumbers in order and turns on page-label
    /// writing. WriteDocumentStructure later pairs the n-th value with the n-th child of the page
    /// tree.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return m_pageNumber;
        }
        set
        {
            if (m_pageNumbers == null)
                m_pageNumbers = new PdfPageNumberCollection();
            m_usePageNumbers = true;
            m_pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Built on first access, either from the catalog's names dictionary and registered as a
    /// catalog wrapper, or as a fresh empty collection through CreateAttachmentCollection.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (m_attachments == null)
            {
                PdfDictionaryObject names = GetNamesDictionary();
                if (names == null)
                {
                    CreateAttachmentCollection();
                }
                else
                {
                    m_attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.RegisterWrapper(m_attachments);
                }
            }

            return m_attachments;
        }
    }

    /// <summary>
    /// Only CMYK and GrayScale are kept as given, and any other value is stored as RGB. The getter
    /// likewise reports RGB whenever m_colorSpace holds anything else.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
            {
                return m_colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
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
    /// On first access the getter first wraps the form dictionary found through the catalog.
    /// Failing that, when the document is flagged as loaded, it creates an empty form and stores it
    /// in the catalog; otherwise it builds one from page annotations through FillFormFields, tried
    /// only once. The result stays null when no annotation resolves to a field or field loading is
    /// switched off.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            int errorMessageStringID = 5;
            if (m_formWidget == null)
            {
                PdfDictionaryObject formDictionary = GetDocumentCatalogDictionary();
                if (formDictionary != null)
                {
                    m_formWidget = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.RegisterWrapper(m_formWidget);
                }
                else if (GetIsLoaded())
                {
                    m_formWidget = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty(PdfNamedAction.b("", errorMessageStringID), new PdfReferenceObject(m_formWidget));
                    Catalog.RegisterWrapper(m_formWidget);
                }

                if (m_formWidget == null && !m_formFieldsFilled)
                {
                    m_formFieldsFilled = true;
                    FillFormFields();
                }
            }

            return m_formWidget;
        }
    }

    /// <summary>
    /// Loaded from the catalog's outline dictionary when the catalog has the entry, with Load
    /// reading its items. Otherwise a new empty collection is created and stored in the catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            int errorMessageStringID = 4;
            if (m_bookmarks == null)
            {
                if (Catalog.ContainsKey(PdfNamedAction.b("", errorMessageStringID)))
                {
                    PdfDictionaryObject outlines = PdfObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.b("", errorMessageStringID))) as PdfDictionaryObject;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.Load();
                }
                else
                {
                    m_bookmarks = CreateBookmarkCollection();
                }
            }

            return m_bookmarks;
        }
    }

    /// <summary>
    /// Reports the value Security.Authenticate returned during load.
    /// </summary>
    internal override bool EnableEncrypting
    {
        get
        {
            return m_enableEncrypting;
        }
    }

    public override PdfConformanceLevel Conformance
    {
        set
        {
            m_conformance = value;
        }

        get
        {
            int errorMessageStringID = 18;
            // A value assigned through the setter, or found by an earlier get, is returned without
            // further checks as long as it is not None.
            if (m_conformance != PdfConformanceLevel.None)
                return m_conformance;

            // Output intents are checked first: one subtype gives Pdf_A1B, and another subtype
            // combined with a matching version string in the document information gives
            // Pdf_X1A2001. The first match stops the scan.
            PdfArrayObject outputIntents = Catalog.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfArrayObject;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.GetCount(); index++)
                {
                    PdfDictionaryObject outputIntent = outputIntents.GetItem(index) as PdfDictionaryObject;
                    if (outputIntent == null)
                        continue;

                    PdfNameObject subType = outputIntent.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfNameObject;
                    if (subType.GetValue() == PdfNamedAction.b("", errorMessageStringID))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subType.GetValue() == PdfNamedAction.b("", errorMessageStringID)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", errorMessageStringID)))
                    {
                        PdfStringObject version = DocumentInformation.Dictionary.GetItem(PdfNamedAction.b("", errorMessageStringID)) as PdfStringObject;
                        if (version.GetValue() == PdfNamedAction.b("", errorMessageStringID))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When output intents exist and did not yield Pdf_A1B, their result is final, even if
            // it is None; otherwise the XMP metadata is examined.
            if (outputIntents != null && m_conformance != PdfConformanceLevel.Pdf_A1B)
                return m_conformance;

            string partKey = PdfNamedAction.b("", errorMessageStringID);
            string conformanceKey = PdfNamedAction.b("", errorMessageStringID);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Each grandchild of the XMP root is checked for part and conformance values, first as
            // attributes and then, when its inner XML contains a marker text, as child elements.
            // The first match sets Pdf_A1B or Pdf_A1A and ends both loops.
            foreach (XmlNode node in xmpMeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[partKey];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceKey];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("", errorMessageStringID)
                        && conformanceAttribute.Value == PdfNamedAction.b("", errorMessageStringID))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (!child.InnerXml.Contains(PdfNamedAction.b("", errorMessageStringID)))
                        continue;

                    if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.b("", errorMessageStringID)
                        && child[conformanceKey] != null && child[conformanceKey].InnerText == PdfNamedAction.b("", errorMessageStringID))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.b("", errorMessageStringID)
                        && child[conformanceKey] != null && child[conformanceKey].InnerText == PdfNamedAction.b("", errorMessageStringID))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                }

                if (found)
                    break;
            }

            // With no match the cache is reset to None, which also discards a Pdf_A1B found among
            // the output intents.
            if (!found)
                m_conformance = PdfConformanceLevel.None;

            return m_conformance;
        }
    }
    #endregion
}
