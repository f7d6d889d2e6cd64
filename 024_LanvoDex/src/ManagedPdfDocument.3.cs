/*
 * Loads an existing PDF from a path, byte array or stream and exposes its attachments, form
 * fields, bookmarks, page labels, document information, conformance level and signatures, building
 * each wrapper from the catalog on first request and caching it in a field. Every constructor
 * copies the input into a memory stream with trailing zero bytes removed. PreLoadStream then reads
 * cross-reference data, sets up decryption, builds the catalog, syncs document information and
 * reads the header version, in that order. Saving either appends an incremental update after a
 * byte copy of the loaded data or rewrites the whole document through a temporary object resolver.
 * Signature checks re-read signed byte ranges from the held stream, so that stream must stay open
 * until Dispose.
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
/// Represents a loaded PDF document.
/// </summary>
internal class ManagedPdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by CheckRecovered while the catalog is being created; it is never cleared in
    /// this class.
    /// </summary>
    private bool recovered;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Created on the first AddPageNumber call. BuildPageNumbers reads it by the index of each kid
    /// of the page tree root.
    /// </summary>
    private PdfPageNumberCollection pageNumberCollection;
    /// <summary>
    /// Becomes true once any label is added. WriteDocument rebuilds the page-label entries only
    /// when it is set.
    /// </summary>
    private bool hasPageNumber;
    private string sourceName;
    /// <summary>
    /// Cached attachment collection, filled by GetAttachmentCollection or replaced by
    /// CreateAttachments.
    /// </summary>
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Holds only GrayScale, CMYK or RGB, because SetColorSpace maps every other value to RGB.
    /// </summary>
    private PdfColorSpace pdfColorSpace;
    /// <summary>
    /// Read through IsAutoSaveEnabled. When true, ObtainForm creates and registers an empty
    /// AcroForm for a document that has none.
    /// </summary>
    private bool enableTagged;
    private PdfFormWidget form;
    /// <summary>
    /// Guards the page-annotation scan in CollectTerminalFields so that it runs at most once per
    /// instance.
    /// </summary>
    private bool fieldsLoaded;
    private PdfBookmarkCollection bookmarks;
    private DocumentStructure structureTree;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Dispose closes documentStream only when this is true. The public constructors set it, except
    /// the one taking a stream and a password.
    /// </summary>
    private bool isDecrypted;
    /// <summary>
    /// Target path for SaveToFile when the document is not updated in place. It stays null for
    /// byte-array and stream sources.
    /// </summary>
    private string fileName_;
    /// <summary>
    /// Receives the output of a full rewrite in SaveToFile.
    /// </summary>
    private MemoryStream readerStream;
    /// <summary>
    /// Password handed to the encryptor by InitializeSecurity. A null value is replaced with an
    /// empty string there.
    /// </summary>
    private string decryptPassword;
    /// <summary>
    /// The trimmed in-memory copy of the input. CopyOriginal, GetSignedData, ReadAt and ReadVersion
    /// all read from it, and SaveToFile can append to it.
    /// </summary>
    private Stream documentStream;
    /// <summary>
    /// True only when the trailer has an encryption dictionary and the password was accepted during
    /// loading.
    /// </summary>
    private bool isSecured;
    /// <summary>
    /// Cached document information, set during loading by SyncDocumentInformation or later by
    /// GetDocumentInformation.
    /// </summary>
    private PdfDocumentInformation info;
    private bool disposed;
    /// <summary>
    /// Set when Save takes the incremental path.
    /// </summary>
    private bool incrementalSaved;

    internal bool IsRecovered()
    {
        return recovered;
    }

    internal void SetRecovered(bool value)
    {
        recovered = value;
    }

    public override PdfPageNumber ReadPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Labels are kept in the order they are added. The i-th label is paired with the i-th kid of
    /// the page tree root when the labels are written.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber value)
    {
        if (pageNumberCollection == null)
            pageNumberCollection = new PdfPageNumberCollection();
        hasPageNumber = true;
        pageNumberCollection.Add(value);
    }

    #region Fields, Attachment, BookMarks, PageNumbers

    internal string GetSourceName()
    {
        return sourceName;
    }

    internal void SetSourceName(string value)
    {
        sourceName = value;
    }

    /// <summary>
    /// Gets collection of all the attachment embedded in the PDF document.
    /// </summary>
    public override PdfAttachmentCollection GetAttachmentCollection()
    {
        // On the first call, the names dictionary is resolved from the catalog. If it exists it is
        // wrapped and registered with the catalog; otherwise CreateAttachments makes an empty
        // collection. Later calls return the cached instance.
        if (attachments == null)
        {
            PdfDictionaryObject names = GetAttachmentDictionary();
            if (names != null)
            {
                attachments = new PdfAttachmentCollection(names, CrossTable);
                Catalog.ᜀ(attachments);
            }
            else
            {
                CreateAttachments();
            }
        }
        return attachments;
    }

    /// <summary>
    /// Gets the <see cref="LanvoDex.Graphics.PdfColorSpace"/> of the PDF loaded document.
    /// </summary>
    public override PdfColorSpace GetColorSpace()
    {
        // Any stored value other than GrayScale or CMYK, including the field's default, is
        // reported as RGB.
        if (pdfColorSpace == PdfColorSpace.GrayScale || pdfColorSpace == PdfColorSpace.CMYK)
            return this.pdfColorSpace;
        return PdfColorSpace.RGB;
    }

    /// <summary>
    /// Normalizes the input so that the field only ever holds one of the three supported spaces.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            this.pdfColorSpace = value;
        else
            this.pdfColorSpace = PdfColorSpace.RGB;
    }

    public bool IsAutoSaveEnabled()
    {
        return enableTagged;
    }

    public void SetAutoSaveEnabled(bool value)
    {
        enableTagged = value;
    }

    /// <summary>
    /// Gets the form of the document.
    /// </summary>
    public override PdfForm ObtainForm()
    {
        // Resolves the form once and caches it. The AcroForm dictionary from GetAcroFormDictionary
        // is wrapped if present. Otherwise an empty form is created only when auto save is
        // enabled. If both fail, the page annotations are scanned once for terminal fields. The
        // result can still be null when no source yields a form.
        if (form == null)
        {
            PdfDictionaryObject array = GetAcroFormDictionary();
            if (array != null)
            {
                form = new PdfFormWidget(array, CrossTable);
                Catalog.ᜀ(form);
                // Unless the static PdfPageBase.cvr flag is set, each PdfPageWidget page of the
                // document that owns the form's cross table is visited once the form is wrapped.
                if (!PdfPageBase.cvr)
                {
                    ManagedPdfDocument owner = form.CrossTable.ᜍ() as ManagedPdfDocument;
                    for (int i = 0; i < owner.Pages.Count; i++)
                    {
                        if (owner.Pages[i] is PdfPageWidget)
                        {
                            (owner.Pages[i] as PdfPageWidget).cxh();
                        }
                    }
                }
            }
            else if (IsAutoSaveEnabled())
            {
                form = new PdfFormWidget(CrossTable);
                Catalog.ᜁ("AcroForm", new PdfReference(form));
                Catalog.ᜀ(form);
            }

            // Reached with a null form only when the catalog has no AcroForm and auto save is off.
            // fieldsLoaded is set first so a later call does not scan again.
            if (form == null && !fieldsLoaded)
            {
                fieldsLoaded = true;
                CollectTerminalFields();
            }
        }

        return form;
    }

    private void CollectTerminalFields()
    {
        // A throwaway PdfFormWidget is used only to turn each terminal annotation into a PdfField;
        // annotations that yield null are skipped.
        PdfFormWidget widgets = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.cvr)
            return;
        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionaryObject annotation in page.TerminalAnnotation)
            {
                field = widgets.FieldsWidget.ᜀ(annotation);
                if (field == null)
                    continue;
                // The real form is created on the first matching annotation. A document with no
                // field annotations therefore leaves form null.
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.ᜀ(form);
                }
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.ᜀ(field);
            }
        }
    }

    /// <summary>
    /// Gets the bookmarks of the document.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        // On the first call, the Outlines entry of the catalog is resolved and its bookmarks are
        // loaded. When there is no outline, CreateBookmarks registers a new empty one, so the
        // result is never null.
        if (bookmarks == null)
        {
            if (Catalog.ᜆ("Outlines"))
            {
                PdfDictionaryObject dictionary = ObjectResolver.ᜂ(Catalog.ᜈ("Outlines")) as PdfDictionaryObject;
                bookmarks = new PdfBookmarkCollection(dictionary, CrossTable);
                bookmarks.ᜈ();
            }
        }
        if (bookmarks == null)
            bookmarks = CreateBookmarks();
        return bookmarks;
    }

    /// <summary>
    /// Built lazily from this document and then reused on later calls.
    /// </summary>
    internal DocumentStructure GetStructureTree()
    {
        if (structureTree == null)
            structureTree = new DocumentStructure(this);
        return structureTree;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// An explicitly set level is returned unchanged. Otherwise a catalog array is checked first
    /// and stops at the first match. The XMP metadata is checked only when that array is absent or
    /// has produced Pdf_A1B. If the XMP scan finds nothing, the result is reset to None. For
    /// example, an array match of Pdf_A1B with no matching XMP gives None, while an array match of
    /// Pdf_X1A2001 skips the XMP scan and is kept. None is not a cached result, so such documents
    /// are scanned again on every call.
    /// </summary>
    public override PdfConformanceLevel GetConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
            return conformanceLevel;

        PdfArrayObject intents = Catalog.ᜈ(PdfNamedAction.b("", 5)) as PdfArrayObject;
        if (intents != null)
        {
            for (int i = 0; i < intents.ᜉ(); i++)
            {
                PdfDictionaryObject intent = intents.ᜂ(i) as PdfDictionaryObject;
                if (intent == null)
                    continue;
                sprὔ subtype = intent.ᜈ(PdfNamedAction.b("", 5)) as sprὔ;
                if (subtype.ᜅ() == PdfNamedAction.b("", 5))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                // This match also needs a string entry in the document information dictionary with
                // the expected value before Pdf_X1A2001 is chosen.
                if (subtype.ᜅ() == PdfNamedAction.b("", 5)
                    && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 5)))
                {
                    PdfStringObject value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 5)) as PdfStringObject;
                    if (value.ᜆ() == PdfNamedAction.b("", 5))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        if (intents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string keyA = PdfNamedAction.b("", 5);
            string keyB = PdfNamedAction.b("", 5);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Looks two levels deep under the xmpmeta element. Attributes on each child are tested
            // first, then its child elements. The found flag ends both loops at the first match.
            foreach (XmlNode node in xmpMeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute attributeA = child.Attributes[keyA];
                    XmlAttribute attributeB = child.Attributes[keyB];
                    if (attributeA != null && attributeB != null
                        && attributeA.Value == PdfNamedAction.b("", 5)
                        && attributeB.Value == PdfNamedAction.b("", 5))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    // Children whose inner XML lacks the marker string are skipped before their
                    // element values are compared.
                    if (!child.InnerXml.Contains(PdfNamedAction.b("", 5)))
                        continue;
                    if (child[keyA] != null && child[keyA].InnerText == PdfNamedAction.b("", 5)
                        && child[keyB] != null && child[keyB].InnerText == PdfNamedAction.b("", 5))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child[keyA] != null && child[keyA].InnerText == PdfNamedAction.b("", 5)
                        && child[keyB] != null && child[keyB].InnerText == PdfNamedAction.b("", 5))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                }
                if (found)
                    break;
            }
            if (!found)
                conformanceLevel = PdfConformanceLevel.None;
        }
        return conformanceLevel;
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ManagedPdfDocument"/> 
    /// class from the specifide file.
    /// </summary>
    /// <param name="filename">File to be opende in to the PdfRadrDocument</param>
    public ManagedPdfDocument(string filename)
        : this(CheckFile(filename), true)
    {
        isDecrypted = true;
        fileName_ = filename;
    }


    /// <summary>
    /// Same as the path constructor, but the password reaches InitializeSecurity through the
    /// internal constructor. SetSourceName then stores the same value.
    /// </summary>
    public ManagedPdfDocument(string filename, string password)
        : this(CheckFile(filename), password)
    {
        isDecrypted = true;
        SetSourceName(password);
        fileName_ = filename;
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="ManagedPdfDocument"/> 
    /// class from the specifide array of byte.
    /// </summary>
    /// <param name="file">array of Bytes</param>
    public ManagedPdfDocument(byte[] file)
        : this(CreateByteStream(file), true)
    {
        isDecrypted = true;
    }

    /// <summary>
    /// Byte-array source with a password, which is stored as the source name after loading.
    /// </summary>
    public ManagedPdfDocument(byte[] file, string password)
        : this(CreateByteStream(file), password)
    {
        isDecrypted = true;
        SetSourceName(password);
    }


    /// <summary>
    /// The close argument decides whether the caller's stream is disposed after it has been copied.
    /// Loading always works on the trimmed copy, never on the caller's stream.
    /// </summary>
    internal ManagedPdfDocument(Stream file, bool close)
    {
        readerStream = new MemoryStream();
        if (file == null)
            throw new ArgumentNullException("file");

        Stream preProcessedStream = PreprocessErasedFile(file);
        if (close)
            file.Dispose();

        PreLoadStream(preProcessedStream);
    }



    /// <summary>
    /// The password is stored before PreLoadStream because InitializeSecurity reads it during
    /// loading.
    /// </summary>
    internal ManagedPdfDocument(Stream file, string password, bool close)
    {
        readerStream = new MemoryStream();
        if (file == null)
            throw new ArgumentNullException("file");

        Stream preProcessedStream = PreprocessErasedFile(file);
        if (close)
            file.Dispose();

        decryptPassword = password;
        PreLoadStream(preProcessedStream);
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="ManagedPdfDocument"/> class
    /// with the specified stream.
    /// </summary>
    /// <param name="file">file</param>
    public ManagedPdfDocument(Stream file)
    {
        readerStream = new MemoryStream();
        if (file == null)
            throw new ArgumentNullException("file");


        Stream preProcessedStream = PreprocessErasedFile(file);

        PreLoadStream(preProcessedStream);
        isDecrypted = true;
    }

    /// <summary>
    /// Both arguments must be non-null. isDecrypted stays false here, so Dispose does not close
    /// documentStream for documents created this way.
    /// </summary>
    public ManagedPdfDocument(Stream file, string password)
    {
        readerStream = new MemoryStream();

        if (file == null)
        {
            throw new ArgumentNullException("file");
        }

        if (password == null)
        {
            throw new ArgumentNullException("file");
        }
        decryptPassword = password;
        Stream preProcessedStream = PreprocessErasedFile(file);
        PreLoadStream(preProcessedStream);
    }
    #endregion

    #region DISPOSE
    /// <summary>
    /// Runs Dispose(false), which skips disposing page render objects.
    /// </summary>
    ~ManagedPdfDocument()
    {
        Dispose(false);
    }
    #endregion

    #region Static Methods

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException.
    /// Read-only files are opened with OpenRead directly. Other files are opened for reading with
    /// read sharing, and OpenRead is retried if that raises an IOException.
    /// </summary>
    private static Stream CheckFile(string filename)
    {
        Stream stream = null;
        if (filename == null)
            throw new ArgumentNullException("filename");

        if (!File.Exists(filename))
        {
            throw new ArgumentException("FileName is Invalid.", "filename");
        }

        FileInfo info = new FileInfo(filename);
        bool isReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
        {
            return info.OpenRead();
        }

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
    /// A null array throws ArgumentNullException. The MemoryStream wraps the given array rather
    /// than copying it.
    /// </summary>
    private static Stream CreateByteStream(byte[] file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }


        MemoryStream str = new MemoryStream(file);

        return str;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Requires a writable documentStream, otherwise it throws PdfException. When the security
    /// state matches the loaded state and incremental update is enabled, the changes are saved into
    /// documentStream itself. Otherwise the document is rewritten into readerStream, and the file
    /// step runs only when a path is known.
    /// </summary>
    public void SaveToFile()
    {
        documentStream.Position = 0L;
        if (!documentStream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 9));

        using (PdfWriter writer = new PdfWriter(documentStream))
        {
            if (Security.Enabled == isSecured && (!isSecured || !Security.Encryptor.sdz())
                && FileStructure.IncrementalUpdate && documentStream.CanWrite)
            {
                writer.ᜁ(0L);
                Save(documentStream);
                return;
            }

            Save(readerStream);
            // Byte-array and stream sources have no path, so the method ends here after the full
            // rewrite.
            if (string.IsNullOrEmpty(fileName_))
                return;

            using (FileStream file = new FileStream(fileName_, FileMode.Open, FileAccess.Write))
            {
                int length = (int)documentStream.Length;
                documentStream.Position = 0L;
                byte[] data = new byte[length];
                documentStream.Read(data, 0, length);
                file.Write(data, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Checks only the cached field, not the catalog. When no form is cached, it creates an empty
    /// form, stores it under the catalog's AcroForm key and registers it.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ("AcroForm", new PdfReference(form));
            Catalog.ᜀ(form);
        }
    }

    #endregion

    #region Signature

    /// <summary>
    /// An empty name throws ArgumentException, a form with no fields throws ApplicationException,
    /// and a name with no matching field also throws ApplicationException. The signature dictionary
    /// is read either directly or through a reference, and a missing one returns false. The signed
    /// bytes are gathered from the byte range and checked. Any exception inside the check is
    /// rethrown as ArgumentException naming the field.
    /// </summary>
    internal override bool VerifySignature(string name)
    {
        if (name == null || name == "")
            throw new ArgumentException(PdfNamedAction.b("", 6));

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 6));
        }

        PdfSignatureFieldWidget tmp = FindSignatureField(formWidget, name);
        if (null == tmp)
            throw new ApplicationException(String.Format(PdfNamedAction.b("", 6), name));
        PdfDictionaryObject tmpSigDic = tmp.Dictionary;
        bool flag;
        try
        {
            PdfDictionaryObject signature;
            if (tmpSigDic.ᜈ(PdfNamedAction.b("", 6)) is PdfReference)
                signature = ((PdfReference)tmpSigDic.ᜈ(PdfNamedAction.b("", 6))).ᜅ() as PdfDictionaryObject;
            else
                signature = tmpSigDic.ᜈ(PdfNamedAction.b("", 6)) as PdfDictionaryObject;

            if (signature == null)
                return false;

            PdfArrayObject byteRange = signature.ᜈ(PdfNamedAction.b("", 6)) as PdfArrayObject;
            byte[] bContents = GetSignedData(byteRange);
            flag = StandardSecurity.ᜀ(signature).ᜀ(bContents);

            // A passing check also requires the last byte-range pair to end exactly at the end of
            // the stream, so bytes appended after signing make the result false. For example,
            // ranges 0 840 960 240 give 960 + 240 = 1200: a 1200-byte stream passes and a
            // 1300-byte stream fails.
            if (flag)
            {
                int change = 0;
                if (byteRange.ᜉ() >= 2)
                {
                    int start = (byteRange.ᜂ(byteRange.ᜉ() - 2) as PdfNumberObject).ᜀ();
                    int length = (byteRange.ᜂ(byteRange.ᜉ() - 1) as PdfNumberObject).ᜀ();
                    change = start + length;
                }
                if (documentStream.Length != change)
                    flag = false;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(String.Format(PdfNamedAction.b("", 6), name));
        }

        return flag;
    }

    /// <summary>
    /// Simply the negation of VerifySignature, including its exceptions.
    /// </summary>
    internal bool IsSignatureInvalid(string name)
    {
        return !VerifySignature(name);
    }

    /// <summary>
    /// Only PdfSignatureFieldWidget entries are considered. A field matches first by its
    /// signature's SignatureName, then by a string entry in its dictionary. The first match in
    /// field order is returned, or null when none matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string name)
    {
        PdfDictionaryObject dic;
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (null == field)
            {
                continue;
            }

            dic = field.Dictionary;
            if (null != field.Signature && field.Signature.SignatureName == name)
                return field;

            if (null == dic || null == dic.ᜈ(PdfNamedAction.b("", 7)))
                continue;
            if ((dic.ᜈ(PdfNamedAction.b("", 7)) as PdfStringObject).ᜆ() == name)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Scans the kids of every signature field for a string entry equal to a fixed value and
    /// returns true on the first hit. Otherwise the answer is whether the resolved AcroForm
    /// dictionary contains a certain key, or false when there is no AcroForm.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 15));
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionaryObject dic = field.Dictionary;
            if (!dic.ᜆ(PdfNamedAction.b("", 15)))
                continue;
            PdfArrayObject kids = ObjectResolver.ᜂ(dic.ᜈ(PdfNamedAction.b("", 15))) as PdfArrayObject;
            foreach (PdfDictionaryObject kid in kids)
            {
                if (!kid.ᜆ(PdfNamedAction.b("", 15)))
                    continue;
                PdfStringObject value = ObjectResolver.ᜂ(kid.ᜈ(PdfNamedAction.b("", 15))) as PdfStringObject;
                if (value.ᜆ() == PdfNamedAction.b("", 15))
                    return true;
            }
        }

        PdfDictionaryObject acroForm = ObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 15))) as PdfDictionaryObject;
        if (acroForm == null)
            return false;
        return acroForm.ᜆ(PdfNamedAction.b("", 15));
    }

    /// <summary>
    /// Returns null when FindSignatureDictionary finds nothing. Otherwise it returns the bytes of a
    /// string entry, and a missing or non-string entry becomes an ArgumentException naming the
    /// field.
    /// </summary>
    internal byte[] GetSignatureContents(string name)
    {
        PdfDictionaryObject dict = FindSignatureDictionary(name);
        if (dict == null)
            return null;
        try
        {
            return (dict.ᜈ(PdfNamedAction.b("", 18)) as PdfStringObject).ᜎ();
        }
        catch
        {
            throw new ArgumentException(String.Format(PdfNamedAction.b("", 18), name));
        }
    }

    /// <summary>
    /// Rejects an empty name, then finds the first signature field whose name entry equals the
    /// name. It returns that field's dictionary entry, dereferenced when it is a reference, or
    /// null.
    /// </summary>
    internal PdfDictionaryObject FindSignatureDictionary(string name)
    {
        if (name == null || name == "")
            throw new ArgumentException(PdfNamedAction.b("", 8));

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (null == formWidget.FieldsWidget || formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 8));
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionaryObject dic = field.Dictionary;
            if (dic == null || dic.ᜈ(PdfNamedAction.b("", 8)) == null)
                continue;
            if ((dic.ᜈ(PdfNamedAction.b("", 8)) as PdfStringObject).ᜆ() != name)
                continue;

            if (dic.ᜈ(PdfNamedAction.b("", 8)) is PdfReference)
                return ((PdfReference)dic.ᜈ(PdfNamedAction.b("", 8))).ᜅ() as PdfDictionaryObject;
            return dic.ᜈ(PdfNamedAction.b("", 8)) as PdfDictionaryObject;
        }
        return null;
    }

    /// <summary>
    /// Reads the byte range as start/count pairs; an odd trailing element is ignored because the
    /// pair count is the element count divided by two. A first pass rejects negative values, pairs
    /// running past the stream end and totals longer than the stream. The long cast keeps start +
    /// count from overflowing. For example, pairs 0 100 and 200 50 over a 300-byte stream give a
    /// 150-byte buffer. A second pass then reads each pair.
    /// </summary>
    private byte[] GetSignedData(PdfArrayObject byteRange)
    {
        long streamLength = documentStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.ᜉ() / 2; i++)
        {
            int start = (byteRange.ᜂ(2 * i) as PdfNumberObject).ᜀ();
            int count = (byteRange.ᜂ(2 * i + 1) as PdfNumberObject).ᜀ();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new ArgumentException("Invalid byte range.", "byteRange");
            length += count;
        }
        if (length > streamLength)
            throw new ArgumentException("Invalid byte range.", "byteRange");

        byte[] data = new byte[(int)length];
        int offset = 0;
        for (int i = 0; i < byteRange.ᜉ() / 2; i++)
        {
            ReadAt(data, (byteRange.ᜂ(2 * i) as PdfNumberObject).ᜀ(), offset, (byteRange.ᜂ(2 * i + 1) as PdfNumberObject).ᜀ());
            offset = (byteRange.ᜂ(2 * i + 1) as PdfNumberObject).ᜀ();
        }
        return data;
    }

    /// <summary>
    /// Seeks to the position, reads, and then restores the previous position so other readers of
    /// documentStream are not disturbed. The return value can be smaller than count.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int index, int count)
    {
        long current = documentStream.Position;
        documentStream.Seek((long)position, SeekOrigin.Begin);
        int read = documentStream.Read(buffer, index, count);
        documentStream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Removes each signature field that has a kid whose string entry equals a fixed value. A key
    /// is then deleted from the resolved AcroForm dictionary when present.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (null == formWidget.FieldsWidget || formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 5));
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (null == field)
                continue;
            PdfDictionaryObject dic = field.Dictionary;
            if (!dic.ᜆ(PdfNamedAction.b("", 5)))
                continue;
            PdfArrayObject kids = ObjectResolver.ᜂ(dic.ᜈ(PdfNamedAction.b("", 5))) as PdfArrayObject;
            foreach (PdfDictionaryObject kid in kids)
            {
                if (!kid.ᜆ(PdfNamedAction.b("", 5)))
                    continue;
                PdfStringObject value = ObjectResolver.ᜂ(kid.ᜈ(PdfNamedAction.b("", 5))) as PdfStringObject;
                if (value.ᜆ() == PdfNamedAction.b("", 5))
                    formWidget.FieldsWidget.Remove(field);
            }
        }

        PdfDictionaryObject acroForm = ObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 5))) as PdfDictionaryObject;
        if (acroForm.ᜆ(PdfNamedAction.b("", 5)))
            acroForm.ᜇ(PdfNamedAction.b("", 5));
    }

    #endregion

    #region Methods

    /// <summary>
    /// Create an attachment collection.
    /// </summary>
    /// <returns>attachment collection.</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Create a bookmarkcollection.
    /// </summary>
    /// <returns>bookmarkcollection</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ("Outlines", new PdfReference(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Saves incrementally only when the security state is unchanged, incremental update is enabled
    /// and the header version still equals FileStructure.Version. In that case the loaded bytes are
    /// written first and the changes are appended after them. Otherwise a fresh ObjectResolver is
    /// built from the current one for a full rewrite. The previous resolver is restored in finally,
    /// so the document remains usable even if writing fails.
    /// </summary>
    public override void Save(Stream stream)
    {
        ObjectResolver previousTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            ᜨ();
            if (Security.Enabled == isSecured && (!isSecured || !Security.Encryptor.sdz())
                && FileStructure.IncrementalUpdate && ReadVersion(false) == FileStructure.Version)
            {
                CopyOriginal(writer);
                incrementalSaved = true;
                WriteDocument(writer);
            }
            else
            {
                previousTable = CrossTable;
                base.ᜀ(new ObjectResolver(previousTable.ᜉ(), previousTable.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(previousTable);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there are fields to add and none exists yet. An empty list adds
    /// nothing. Each field is added with the target page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> l)
    {
        if (l.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }
        int fldsCount = l.Count;
        for (int i = 0; i < fldsCount; i++)
            Form.Fields.ᜀ(l[i], page);
    }

    /// <summary>
    /// Delegates to the page collection, which fills the annotation map holders passed in.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase pdfDocument, PdfPageBase aPage, 
        List<PdfArrayObject> srcAnnotsMapHolders)
    {
        PdfPageBase clonedPage = this.Pages.ᜀ(pdfDocument, aPage, srcAnnotsMapHolders);

        return clonedPage;
    }

    /// <summary>
    /// Resolves the trailer's information entry on the first call. When it is absent, the base
    /// class's information object is used. In most cases loading has already set info through
    /// SyncDocumentInformation.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        if (info == null)
        {
            PdfDictionaryObject trailer = CrossTable.ᜋ();
            PdfDictionaryObject infoDictionary = ObjectResolver.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 15))) as PdfDictionaryObject;
            if (infoDictionary == null)
                info = base.DocumentInformation;
            else
                info = new PdfDocumentInformation(infoDictionary, Catalog);
        }
        return info;
    }

    /// <summary>
    /// Guarantees a non-null Form by creating an empty AcroForm when none is present.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
            EnsureFormWidget();
        return Form;
    }

    #endregion

    #region Loading Save functions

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
    /// The disposed flag is set first, so repeated calls do nothing. Page render objects are
    /// disposed only on an explicit Dispose, not from the finalizer. References to the stream,
    /// form, pages and bookmarks are cleared in every case, so the instance cannot be used
    /// afterwards.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
            return;
        disposed = true;

        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                spr᳣ renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
            }
        }

        if (isDecrypted && documentStream != null)
        {
            documentStream.Close();
            documentStream.Dispose();
        }

        documentStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the section collection, runs the base close and then disposes this instance.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    /// <summary>
    /// Get a colone of the class
    /// </summary>
    /// <returns>object</returns>
    public override Object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Makes sure the catalog has a page-labels dictionary and replaces its number array. For each
    /// kid of the page tree root, it writes the kid's starting page index followed by its label,
    /// using a default label when none was stored. The index advances by the size of that kid's own
    /// kids array. For example, kids holding 3 and 2 pages give the entries 0, label0, 3, label1.
    /// </summary>
    internal void BuildPageNumbers()
    {
        PdfDictionaryObject pageLabels = Catalog.ᜈ(PdfNamedAction.b("", 1)) as PdfDictionaryObject;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionaryObject();
            Catalog.ᜀ(PdfNamedAction.b("", 1), pageLabels);
        }

        PdfArrayObject numbers = new PdfArrayObject();
        pageLabels.ᜀ(PdfNamedAction.b("", 1), numbers);
        IPdfPrimitive pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 1));
        PdfDictionaryObject pages = CrossTable.ᜄ(pagesEntry) as PdfDictionaryObject;
        PdfArrayObject kids = pages.ᜈ(PdfNamedAction.b("", 1)) as PdfArrayObject;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜉ(); i++)
        {
            PdfPageNumber number = pageNumberCollection[i];
            if (number == null)
                number = new PdfPageNumber();
            numbers.ᜃ(new PdfNumberObject(pageIndex));
            PdfReference kidReference = kids.ᜂ(i) as PdfReference;
            PdfDictionaryObject kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as PdfDictionaryObject;
            PdfArrayObject kidPages = kid.ᜈ(PdfNamedAction.b("", 1)) as PdfArrayObject;
            pageIndex += kidPages.ᜉ();
            numbers.ᜃ(((IPdfWrapper)number).ᜀ());
        }
    }

    internal override bool IsSecured()
    {
        return isSecured;
    }

    /// <summary>
    /// The stream must be readable and seekable. The cross table, section collection and object
    /// resolver are created first. Cross-reference entries are read and loaded into the resolver's
    /// store when its flag is false. Security is set up before the catalog is created so that the
    /// encryptor is registered with the cross table first. Document information and version
    /// detection both depend on the catalog.
    /// </summary>
    private void PreLoadStream(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));

        documentStream = stream;
        CrossReferenceTable table = new CrossReferenceTable();
        base.ᜀ(table);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver resolver = new ObjectResolver(stream, this);
        if (!resolver.ᜌ().ᜍ)
        {
            CrossReferenceReader reader = new CrossReferenceReader(stream, resolver.ᜌ());
            Dictionary<long, ObjectStore.ObjectEntry> entries = reader.ᜀ();
            resolver.ᜌ().ᜀ(entries, resolver);
        }

        base.ᜀ(resolver);
        isSecured = InitializeSecurity();
        base.ᜀ(CreateCatalog());
        SyncDocumentInformation();
        DetectVersion();
        ReadTaggedFlag();
    }

    /// <summary>
    /// Reads a boolean from a dictionary entry of the root dictionary that CreateCatalog wraps.
    /// FileStructure.TaggedPdf changes only when that entry exists.
    /// </summary>
    private void ReadTaggedFlag()
    {
        PdfDictionaryObject entry = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 19)) as PdfDictionaryObject;
        if (entry != null && entry.ᜆ(PdfNamedAction.b("", 19)))
        {
            PdfBooleanObject value = entry.ᜈ(PdfNamedAction.b("", 19)) as PdfBooleanObject;
            FileStructure.TaggedPdf = value.ᜃ();
        }
    }

    /// <summary>
    /// FileStructure.LoadFile is true only while the detected version is being assigned.
    /// </summary>
    private void DetectVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads tokens from offset 0 of documentStream. If the first token lacks the expected prefix,
    /// or there is no second token, the default Version1_5 is returned. A version entry in the
    /// catalog replaces the header token when string.Compare ranks it higher. Unknown tokens also
    /// fall back to Version1_5. When called during loading, a Version1_2 match turns off
    /// incremental update.
    /// </summary>
    private PdfVersion ReadVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfTokenReader reader = new PdfTokenReader(documentStream);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", 3)))
        {
            IPdfPrimitive entry = Catalog.ᜈ(PdfNamedAction.b("", 3));
            if (entry is PdfReference)
                entry = ((PdfReference)entry).ᜅ();
            catalogVersion = string.Concat(PdfNamedAction.b("", 3), (entry as sprὔ).ᜅ());
        }

        if (!header.StartsWith(PdfNamedAction.b("", 3)))
            return version;
        header = reader.ᜂ();
        if (header == null)
            return version;
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

        if (header == PdfNamedAction.b("", 3))
            version = PdfVersion.Version1_0;
        else if (header == PdfNamedAction.b("", 3))
            version = PdfVersion.Version1_1;
        else if (header == PdfNamedAction.b("", 3))
        {
            version = PdfVersion.Version1_2;
            if (loading)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == PdfNamedAction.b("", 3))
            version = PdfVersion.Version1_3;
        else if (header == PdfNamedAction.b("", 3))
            version = PdfVersion.Version1_4;
        else if (header == PdfNamedAction.b("", 3))
            version = PdfVersion.Version1_5;
        else if (header == PdfNamedAction.b("", 3))
            version = PdfVersion.Version1_6;
        else if (header == PdfNamedAction.b("", 3))
            version = PdfVersion.Version1_7;
        return version;
    }

    /// <summary>
    /// Wraps the root dictionary, passes the root and its wrapper to PdfObjects, and runs the
    /// recovery check before the catalog is used.
    /// </summary>
    private sprᲇ CreateCatalog()
    {
        sprᲇ catalog = new sprᲇ(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        CheckRecovered(catalog);
        return catalog;
    }

    /// <summary>
    /// Examines one catalog entry twice, handling both the reference form and the direct-dictionary
    /// form. Each pass sets recovered when the target dictionary contains particular keys, and the
    /// second pass is skipped once the first has set the flag or when the entry is missing.
    /// </summary>
    private void CheckRecovered(PdfDictionaryObject catalog)
    {
        if (catalog.ᜆ(PdfNamedAction.b("", 13)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", 13)) is PdfReference)
            {
                PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 13)) as PdfReference;
                PdfDictionaryObject target = reference.ᜅ() as PdfDictionaryObject;
                if (target != null && target.ᜆ(PdfNamedAction.b("", 13)))
                    SetRecovered(true);
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 13)) is PdfDictionaryObject)
            {
                PdfDictionaryObject target = catalog.ᜈ(PdfNamedAction.b("", 13)) as PdfDictionaryObject;
                if (target.ᜆ(PdfNamedAction.b("", 13)) || target.ᜆ(PdfNamedAction.b("", 13)))
                    SetRecovered(true);
            }
        }

        if (IsRecovered() || !catalog.ᜆ(PdfNamedAction.b("", 13)))
            return;

        if (catalog.ᜈ(PdfNamedAction.b("", 13)) is PdfReference)
        {
            PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 13)) as PdfReference;
            PdfDictionaryObject target = reference.ᜅ() as PdfDictionaryObject;
            if (target != null && (target.ᜆ(PdfNamedAction.b("", 13)) || target.ᜆ(PdfNamedAction.b("", 13))))
                SetRecovered(true);
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 13)) is PdfDictionaryObject)
        {
            PdfDictionaryObject target = catalog.ᜈ(PdfNamedAction.b("", 13)) as PdfDictionaryObject;
            if (target.ᜆ(PdfNamedAction.b("", 13)) || target.ᜆ(PdfNamedAction.b("", 13)))
                SetRecovered(true);
        }
    }

    /// <summary>
    /// Reads the trailer's information entry. A direct dictionary is wrapped in a new reference and
    /// registered with the cross table. For secured documents with XMP metadata, each existing
    /// information string that differs from a non-empty XMP value is overwritten with that value.
    /// Dates are compared as DateTime.ToString text and stored with a format string. Finally the
    /// info wrapper is created and registered.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionaryObject infoDictionary = null;
        IPdfPrimitive entry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 17));
        if (entry != null)
        {
            if (entry is PdfReference)
            {
                infoDictionary = ObjectResolver.ᜂ(entry) as PdfDictionaryObject;
            }
            else
            {
                PdfReference reference = new PdfReference(entry);
                infoDictionary = ObjectResolver.ᜂ((IPdfPrimitive)reference) as PdfDictionaryObject;
                CrossTable.ovz().ᜃ(infoDictionary);
            }
        }

        if (infoDictionary != null && isSecured && Catalog.ᜊ() != null)
        {
            XmpMetadata metadata = Catalog.ᜊ();

            if (infoDictionary.ᜆ(PdfNamedAction.b("", 17)) && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (infoDictionary.ᜈ(PdfNamedAction.b("", 17)) as PdfStringObject).ᜆ())
            {
                infoDictionary.ᜀ(PdfNamedAction.b("", 17), new PdfStringObject(metadata.PDFSchema.ᜅ()));
            }

            if (infoDictionary.ᜆ(PdfNamedAction.b("", 17)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (infoDictionary.ᜈ(PdfNamedAction.b("", 17)) as PdfStringObject).ᜆ())
            {
                infoDictionary.ᜀ(PdfNamedAction.b("", 17), new PdfStringObject(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (infoDictionary.ᜆ(PdfNamedAction.b("", 17)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (infoDictionary.ᜈ(PdfNamedAction.b("", 17)) as PdfStringObject).ᜆ())
            {
                infoDictionary.ᜀ(PdfNamedAction.b("", 17), new PdfStringObject(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (infoDictionary.ᜆ(PdfNamedAction.b("", 17)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (infoDictionary.ᜈ(PdfNamedAction.b("", 17)) as PdfStringObject).ᜆ())
            {
                infoDictionary.ᜀ(PdfNamedAction.b("", 17), new PdfStringObject(metadata.BasicSchema.ᜌ()));
            }

            if (infoDictionary.ᜆ(PdfNamedAction.b("", 17)) && metadata.BasicSchema != null)
            {
                DateTime firstDate = metadata.BasicSchema.ᜅ();
                if (firstDate.ToString() != string.Empty
                    && firstDate.ToString() != (infoDictionary.ᜈ(PdfNamedAction.b("", 17)) as PdfStringObject).ᜆ())
                {
                    infoDictionary.ᜀ(PdfNamedAction.b("", 17), new PdfStringObject(firstDate.ToString(PdfNamedAction.b("", 17))));
                }
            }

            if (infoDictionary.ᜆ(PdfNamedAction.b("", 17)) && metadata.BasicSchema != null)
            {
                DateTime secondDate = metadata.BasicSchema.ᜋ();
                if (secondDate.ToString() != string.Empty
                    && secondDate.ToString() != (infoDictionary.ᜈ(PdfNamedAction.b("", 17)) as PdfStringObject).ᜆ())
                {
                    infoDictionary.ᜀ(PdfNamedAction.b("", 17), new PdfStringObject(secondDate.ToString(PdfNamedAction.b("", 17))));
                }
            }
        }

        if (infoDictionary != null)
        {
            info = new PdfDocumentInformation(infoDictionary, Catalog);
            PdfObjects.ᜀ((IPdfPrimitive)infoDictionary, ((IPdfWrapper)info).ᜀ());
        }
    }

    /// <summary>
    /// Returns false when there is no encryption dictionary. Otherwise the trailer must have an ID
    /// array, or PdfDocumentException is thrown. The first ID string and the password are given to
    /// the encryptor, and a rejected password also throws PdfDocumentException. On success, a
    /// PdfSecurity holding the encryptor is set on the document and the encryptor is registered
    /// with the cross table.
    /// </summary>
    private bool InitializeSecurity()
    {
        bool encrypted = false;
        PdfDictionaryObject trailer = CrossTable.ᜋ();
        PdfDictionaryObject encryption = CrossTable.ᜇ();
        if (encryption == null)
            return encrypted;

        if (decryptPassword == null)
            decryptPassword = string.Empty;

        IPdfPrimitive idEntry = trailer.ᜈ(PdfNamedAction.b("", 18));
        if (idEntry == null)
            throw new PdfDocumentException(PdfNamedAction.b("", 18));

        PdfArrayObject ids = idEntry as PdfArrayObject;
        PdfStringObject firstId = ids.ᜂ(0) as PdfStringObject;
        encrypted = true;
        sprᰯ encryptor = new sprᰯ();
        if (encryption.ᜆ(PdfNamedAction.b("", 18)))
        {
            encryptor.ᜁ((encryption.ᜈ(PdfNamedAction.b("", 18)) as PdfBooleanObject).ᜃ());
        }
        encryptor.ᜁ(encryption);
        if (!encryptor.ᜀ(decryptPassword, firstId))
            throw new PdfDocumentException(PdfNamedAction.b("", 18));

        encryption.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.ᜀ(security);
        CrossTable.ᜀ(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Starts from the resolved AcroForm dictionary. When it is missing or its fields array is
    /// empty, and the catalog has another particular entry, that entry's resolved dictionary is
    /// returned instead. A missing AcroForm counts as empty because fields starts as a new empty
    /// array.
    /// </summary>
    private PdfDictionaryObject GetAcroFormDictionary()
    {
        sprᲇ catalog = Catalog;
        PdfDictionaryObject acroForm = ObjectResolver.ᜂ(catalog.ᜈ("AcroForm")) as PdfDictionaryObject;
        PdfArrayObject fields = new PdfArrayObject();
        if (acroForm != null && acroForm.ᜆ(PdfNamedAction.b("", 14)))
        {
            fields = acroForm.ᜈ(PdfNamedAction.b("", 14)) as PdfArrayObject;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", 14)) && fields.ᜉ() == 0)
        {
            acroForm = ObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 14))) as PdfDictionaryObject;
        }
        return acroForm;
    }

    /// <summary>
    /// Returns the resolved names dictionary of the catalog, or null when the entry is absent.
    /// </summary>
    private PdfDictionaryObject GetAttachmentDictionary()
    {
        sprᲇ catalog = Catalog;
        PdfDictionaryObject names = ObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 6))) as PdfDictionaryObject;
        return names;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is written so that the new entries are
    /// included. The trailer is created and stored last.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);
        if (hasPageNumber)
        {
            BuildPageNumbers();
        }
        CrossTable.ᜅ(writer);
        sprố trailer = new sprố(writer);
        base.ᜀ(trailer);
    }

    /// <summary>
    /// Copies the whole loaded stream into the writer in one read, so the appended update follows
    /// the original bytes unchanged.
    /// </summary>
    private void CopyOriginal(PdfWriter writer)
    {
        long length = documentStream.Length;
        byte[] data = new byte[length];
        documentStream.Position = 0L;
        documentStream.Read(data, 0, (int)length);
        writer.ᜀ(data);
    }

    /// <summary>
    /// Reads the entire input from position 0, so it needs a seekable stream with a known Length.
    /// Trailing zero bytes are dropped; for example, 1000 bytes ending in 24 zeros leave 976. The
    /// returned MemoryStream is positioned at its end, and later readers seek explicitly, as
    /// ReadVersion does by starting at offset 0.
    /// </summary>
    private Stream PreprocessErasedFile(Stream file)
    {
        byte[] data = new byte[file.Length];
        file.Position = 0L;
        file.Read(data, 0, data.Length);
        int end = data.Length - 1;
        while (data[end] == 0)
        {
            end--;
        }
        byte[] trimmed = new byte[end + 1];
        Array.Copy(data, trimmed, end + 1);
        data = null;
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }

    #endregion
}
