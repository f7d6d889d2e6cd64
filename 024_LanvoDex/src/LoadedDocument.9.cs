/*
 * Opens an existing PDF from a path, a byte array or a stream, keeps a readable and seekable
 * stream of its bytes, and builds the document state in a fixed order inside Load: cross-reference
 * table, object resolver, encryption handler, catalog, document information, header version and
 * mark info. Form, Bookmarks, Attachments, DocumentInformation and ConformanceLevel read catalog
 * or trailer entries on first access and cache the wrapper in a field, creating an empty one in
 * some cases when the entry is missing. Save either copies the original bytes and appends a new
 * section, or writes through a temporary resolver that is swapped back afterwards. SaveChanges
 * writes into the held stream and then mirrors it to the source path. The signature methods find
 * signature field widgets by name and read signed byte ranges straight from the held stream.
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
/// A PDF document loaded from existing data; every public constructor ends in Load, so the cross
/// table, catalog and security state exist before any property is read.
/// </summary>
internal class LoadedDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Shared by all instances and filled on the first GetHeaderVersion call; it maps a header
    /// value to an index from 0 to 7, which the switch in GetHeaderVersion turns into a PdfVersion.
    /// </summary>
    private static Dictionary<string, int> versionNames;
    /// <summary>
    /// Password handed to CheckEncryption. Every password-taking constructor sets it through the
    /// stream-and-password constructor before Load runs; CheckEncryption replaces null with an
    /// empty string.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// Stream that Load received. Header parsing, ReadByteRange, CopyOriginal and SaveChanges all
    /// read it, and UnloadDocument closes it only when isFileBased is true.
    /// </summary>
    private Stream fileStream;
    /// <summary>
    /// Result of CheckEncryption. Save compares it with Security.Enabled to decide whether the
    /// incremental path can be used.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget formWidget;
    private PdfBookmarkCollection bookmarkCollection;
    /// <summary>
    /// Set only by the path and byte-array constructors, after Load has finished; it controls
    /// whether UnloadDocument closes fileStream.
    /// </summary>
    private bool isFileBased;
    private bool isDisposed;
    private PdfDocumentInformation documentInfo;
    /// <summary>
    /// Target of the first Save call in SaveChanges, before anything is written to fileStream.
    /// </summary>
    private MemoryStream memoryBuffer = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachmentCollection;
    private string password;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Collects every value assigned to PageNumbers; WritePageLabels indexes it by the position of
    /// each child of the pages root.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// When true, WriteTrailer calls WritePageLabels before the cross table is written.
    /// </summary>
    private bool pageNumbersModified;
    private bool isReconstructed;
    /// <summary>
    /// Set only by the path constructors; when it is non-empty, SaveChanges copies the saved bytes
    /// back to this file.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Cached by the ConformanceLevel getter; None makes the getter run detection again on the next
    /// read.
    /// </summary>
    private PdfConformanceLevel conformance;
    /// <summary>
    /// Backs IsConvertToForm; when true and the catalog has no form dictionary, Form creates a new
    /// empty form.
    /// </summary>
    private bool hasChanges;
    #endregion

    #region Constructors
    /// <summary>
    /// OpenFile's stream is copied to memory and disposed by the private constructor, so the file
    /// handle is not kept; isFileBased and filePath are set only after Load has run.
    /// </summary>
    public LoadedDocument(string filename)
        : this(OpenFile(filename), true)
    {
        isFileBased = true;
        filePath = filename;
    }

    /// <summary>
    /// Chains to the stream-and-password constructor, which loads straight from the opened
    /// FileStream without copying it, so the file stays open as fileStream until UnloadDocument
    /// closes it. Password is assigned after Load, while CheckEncryption reads openPassword.
    /// </summary>
    public LoadedDocument(string filename, string password)
        : this(OpenFile(filename), password)
    {
        isFileBased = true;
        Password = password;
        filePath = filename;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, which the private constructor copies and then
    /// disposes.
    /// </summary>
    public LoadedDocument(byte[] data)
        : this(CreateStream(data), true)
    {
        isFileBased = true;
    }

    /// <summary>
    /// The MemoryStream over the caller's array becomes fileStream directly, with no copy.
    /// </summary>
    public LoadedDocument(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        Password = password;
        isFileBased = true;
    }

    /// <summary>
    /// Copies the source into a new MemoryStream before Load, so the document reads from its own
    /// seekable copy; every caller in this class passes true for disposeSource.
    /// </summary>
    private LoadedDocument(Stream stream, bool disposeSource)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        Stream copy = CopyToMemory(stream);
        if (disposeSource)
            stream.Dispose();
        Load(copy);
    }

    /// <summary>
    /// Copies the caller's stream but leaves it open; isFileBased stays false, so UnloadDocument
    /// does not close the copy.
    /// </summary>
    public LoadedDocument(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        Stream copy = CopyToMemory(stream);
        Load(copy);
    }

    /// <summary>
    /// Uses the caller's stream as it is, so Load rejects it unless it is readable and seekable,
    /// and the document keeps reading from it afterwards.
    /// </summary>
    public LoadedDocument(Stream stream, string password)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        openPassword = password;
        Load(stream);
    }

    /// <summary>
    /// Called when the instance destroyed by the garbage collector
    /// </summary>
    ~LoadedDocument()
    {
        // Passing false skips disposing page render handles; fileStream is still closed here when
        // isFileBased is true.
        UnloadDocument(false);
    }

    /// <summary>
    /// Read-only files are opened read-only. Other files are opened read-write with FileShare.Read
    /// so SaveChanges can write back, and an IOException on that open falls back to read-only. A
    /// read-only stream later makes SaveChanges throw because CanWrite is false.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        if (!File.Exists(filename))
            throw new ArgumentException(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
        FileInfo info = new FileInfo(filename);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
            return info.OpenRead();
        FileStream stream;
        try
        {
            stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        return new MemoryStream(data);
    }
    #endregion

    #region Internal Properties
    internal bool IsReconstructed
    {
        get { return isReconstructed; }
        set { isReconstructed = value; }
    }

    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    internal override bool Encrypted
    {
        get { return isEncrypted; }
    }
    #endregion

    #region Property
    public override PdfPageNumber PageNumbers
    {
        get { return pageNumber; }
        // Each assignment appends to pageNumbers instead of replacing it, creating the collection
        // on first use, and marks the labels for writing on the next save.
        set
        {
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();

            pageNumbersModified = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Gets the attachments.
    /// </summary>
    /// <value>The attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        // Built once. A missing names dictionary leads to CreateAttachments, which builds an empty
        // collection; otherwise the existing dictionary is wrapped and passed to the catalog.
        get
        {
            if (attachmentCollection == null)
            {
                PdfDictionary namesDictionary = GetNamesDictionary();
                if (namesDictionary == null)
                    CreateAttachments();
                else
                {
                    attachmentCollection = new PdfAttachmentCollection(namesDictionary, CrossTable);
                    Catalog.ᜀ(attachmentCollection);
                }
            }
            return attachmentCollection;
        }
    }

    /// <summary>
    /// Gets or sets the color space.
    /// </summary>
    /// <value>The color space.</value>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value other than RGB, GrayScale or CMYK reads back as RGB.
            if (colorSpace != PdfColorSpace.RGB && colorSpace != PdfColorSpace.GrayScale && colorSpace != PdfColorSpace.CMYK)
            {
                return PdfColorSpace.RGB;
            }
            else
            {
                return colorSpace;
            }
        }
        set
        {
            // Only CMYK and GrayScale are kept as given; any other value, including RGB itself, is
            // stored as RGB.
            if (value != PdfColorSpace.CMYK && value != PdfColorSpace.GrayScale)
            {
                colorSpace = PdfColorSpace.RGB;
            }
            else
            {
                colorSpace = value;
            }
        }
    }

    public bool IsConvertToForm
    {
        get { return hasChanges; }
        set { hasChanges = value; }
    }

    /// <summary>
    /// Gets the form.
    /// </summary>
    /// <value>The form.</value>
    public override PdfForm Form
    {
        // An existing form dictionary is wrapped once, and unless PdfPageBase.qbe is set, qct is
        // called on every page that is a PdfPageWidget, reaching the pages through the document
        // that owns the form's cross table. With no dictionary and IsConvertToForm set, a new form
        // is created and referenced from the catalog. Otherwise null is returned, and the lookup
        // runs again on the next read.
        get
        {
            if (formWidget == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    formWidget = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.ᜀ(formWidget);
                    if (!PdfPageBase.qbe)
                    {
                        int i = 0;
                        while (i < (formWidget.CrossTable.ᜍ() as LoadedDocument).Pages.Count)
                        {
                            if ((formWidget.CrossTable.ᜍ() as LoadedDocument).Pages[i] is PdfPageWidget)
                            {
                                ((formWidget.CrossTable.ᜍ() as LoadedDocument).Pages[i] as PdfPageWidget).qct();
                            }
                            i++;
                        }
                    }
                }
                else if (IsConvertToForm)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.ᜁ(PdfNamedAction.b("", 17), (IPdfPrimitive)new PdfReference((IPdfWrapper)formWidget));
                    Catalog.ᜀ(formWidget);
                }
            }
            return formWidget;
        }
    }

    /// <summary>
    /// Gets the bookmarks.
    /// </summary>
    /// <value>The bookmarks.</value>
    public override PdfBookmarkCollection Bookmarks
    {
        // When the catalog has the outline entry and nothing is cached, the resolved outline
        // dictionary is wrapped. In every other uncached case CreateBookmarks builds a new
        // collection and registers it in the catalog.
        get
        {
            PdfDictionary outLines;

            if (Catalog.ᜆ(PdfNamedAction.b("", 18)) && bookmarkCollection == null)
            {
                outLines = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 18))) as PdfDictionary;
                bookmarkCollection = new PdfBookmarkCollection(outLines, CrossTable);
                bookmarkCollection.ᜈ();
                return bookmarkCollection;
            }
            if (bookmarkCollection == null)
            {
                bookmarkCollection = CreateBookmarks();
            }
            return bookmarkCollection;
        }
    }

    /// <summary>
    /// Usually already set by ReadDocumentInformation during Load; otherwise the trailer's info
    /// entry is resolved, falling back to the base class's information when it is not a dictionary.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInfo == null)
            {
                PdfDictionary trailer = CrossTable.ᜋ();
                PdfDictionary info = PdfObjectResolver.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 7))) as PdfDictionary;
                if (info == null)
                    documentInfo = base.DocumentInformation;
                else
                    documentInfo = new PdfDocumentInformation(info, Catalog);
            }
            return documentInfo;
        }
    }

    /// <summary>
    /// Gets or sets the conformance level.
    /// </summary>
    /// <value>The conformance level.</value>
    public override PdfConformanceLevel ConformanceLevel
    {
        // Detection runs in stages: a cached non-None value is returned at once; next the
        // catalog's output intents are scanned; and when the intents yield no result other than
        // Pdf_A1B, the XMP metadata decides.
        get
        {
            if (conformance != PdfConformanceLevel.None)
                return conformance;

            PdfArray outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
            if (outputIntents != null)
            {
                // The first output intent whose subtype matches gives Pdf_A1B. A second subtype
                // test, combined with a matching info-dictionary entry, gives Pdf_X1A2001. Entries
                // that are not dictionaries are skipped.
                for (int i = 0; i < outputIntents.ᜈ(); i++)
                {
                    PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent.ᜈ(PdfNamedAction.b("", 16)) as PdfName;
                    if (subtype.ᜅ() == PdfNamedAction.b("", 16))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == PdfNamedAction.b("", 16) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 16)))
                    {
                        PdfText value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 16)) as PdfText;
                        if (value.ᜆ() == PdfNamedAction.b("", 16))
                        {
                            conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When intents exist and the result is not Pdf_A1B (for example Pdf_X1A2001, or None),
            // it is returned without checking XMP. A Pdf_A1B match, or a document with no intents,
            // falls through so the XMP must confirm it.
            if (outputIntents != null && conformance != PdfConformanceLevel.Pdf_A1B)
                return conformance;

            string Prefix = PdfNamedAction.b("", 16);
            string localName = PdfNamedAction.b("", 16);
            XmlElement metaElement = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isCheckXMP = false;

            // Looks two levels below the xmpmeta element. Each grandchild matches either through a
            // pair of attribute values or through a pair of child element texts, and the first
            // match ends both loops.
            foreach (XmlNode subnode in metaElement.ChildNodes)
            {
                foreach (XmlNode subnodenode in subnode.ChildNodes)
                {
                    XmlAttribute attributename = subnodenode.Attributes[Prefix];
                    XmlAttribute attributerdf = subnodenode.Attributes[localName];
                    if (attributename != null && attributerdf != null
                        && attributename.Value == PdfNamedAction.b("", 16)
                        && attributerdf.Value == PdfNamedAction.b("", 16))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        isCheckXMP = true;
                        break;
                    }
                    if (subnodenode.InnerXml.Contains(PdfNamedAction.b("", 16))
                        && subnodenode[Prefix].InnerText == PdfNamedAction.b("", 16)
                        && subnodenode[localName].InnerText == PdfNamedAction.b("", 16))
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        isCheckXMP = true;
                        break;
                    }
                }
                if (isCheckXMP)
                    break;
            }
            // Without an XMP match the level is reset to None, even when an output intent
            // suggested Pdf_A1B.
            if (isCheckXMP == false)
                conformance = PdfConformanceLevel.None;
            return conformance;
        }
        set { conformance = value; }
    }
    #endregion

    #region Functions
    /// <summary>
    /// Saves into memoryBuffer first, then requires fileStream to be writable, so streams opened
    /// read-only by OpenFile throw a PdfException here. With incremental update, a section is
    /// written through a writer on fileStream; otherwise the writer is given 0 and the whole
    /// document is saved into fileStream again.
    /// </summary>
    public void SaveChanges()
    {
        Save(memoryBuffer);
        if (!fileStream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 0));
        using (PdfWriter fileCTable = new PdfWriter(fileStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                fileCTable.ᜁ(fileCTable.ᜅ());
                WriteTrailer(fileCTable);
            }
            else
            {
                fileCTable.ᜁ(0L);
                Save(fileStream);
            }
            // Documents not opened from a path stop here, and the changes exist only in
            // fileStream.
            if (string.IsNullOrEmpty(filePath))
                return;
            // The whole of fileStream is read from position 0 and written over the file; SetLength
            // then cuts the file to exactly that length, so a shorter result leaves no stale tail
            // from the old file.
            using (FileStream output = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)fileStream.Length;
                fileStream.Position = 0L;
                byte[] buffer = new byte[length];
                fileStream.Read(buffer, 0, length);
                output.Write(buffer, 0, length);
                output.SetLength(length);
                output.Flush();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached; otherwise creates one, references it from the
    /// catalog and passes it to the catalog.
    /// </summary>
    public void CreateEmptyForm()
    {
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 16), (IPdfPrimitive)new PdfReference((IPdfWrapper)formWidget));
            Catalog.ᜀ(formWidget);
        }
    }

    /// <summary>
    /// Always replaces any cached collection with a new empty one and attaches it through the
    /// catalog.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachmentCollection = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachmentCollection);
        return attachmentCollection;
    }

    /// <summary>
    /// Replaces any cached collection and references the new one from the catalog, so the Bookmarks
    /// getter returns it afterwards.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarkCollection = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 17), (IPdfPrimitive)new PdfReference((IPdfWrapper)bookmarkCollection));
        return bookmarkCollection;
    }

    /// <summary>
    /// The incremental path copies the original bytes and appends a trailer section. It needs the
    /// security state unchanged since load, no pending encryptor change on an encrypted file,
    /// IncrementalUpdate enabled, and a header version equal to FileStructure.Version. For example,
    /// a 1.2 header disables IncrementalUpdate during ReadFileVersion, so such files are always
    /// fully rewritten.
    /// </summary>
    public override void Save(Stream stream)
    {
        PdfObjectResolver originalTable = null;
        using (PdfWriter fileCTable = new PdfWriter(stream))
        {
            ᜤ();

            if (Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.nna())
                && FileStructure.IncrementalUpdate
                && GetHeaderVersion(false) == FileStructure.Version)
            {
                CopyOriginal(fileCTable);
                WriteTrailer(fileCTable);
            }
            else
            {
                // A full rewrite goes through a fresh resolver built from the original's data; the
                // finally block restores the original resolver so the document stays usable even
                // if writing throws.
                originalTable = CrossTable;
                base.ᜀ(new PdfObjectResolver(originalTable.ᜉ(), originalTable.ᜇ()));
                CrossTable.ᜂ((PdfDocumentBase)this);
                try
                {
                    WriteTrailer(fileCTable);
                }
                finally
                {
                    base.ᜀ(originalTable);
                }
            }
        }
    }

    /// <summary>
    /// An empty list does nothing, not even creating a form; otherwise a form is created if needed
    /// and each field is added against the given page in list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                CreateEmptyForm();
            }

            int i = 0, count = fields.Count;
            while (i < count)
            {
                PdfField field = fields[i];
                Form.Fields.ᜀ(field, page);
                i++;
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page_src, List<PdfArray> annotations)
    {
        PdfPageBase page = Pages.ᜀ(doc, page_src, annotations);
        return page;
    }

    /// <summary>
    /// Ensures a form exists: when Form is null, CreateEmptyForm sets formWidget, so the second
    /// Form read returns it.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;

        if (form == null)
        {
            CreateEmptyForm();
        }
        return Form;
    }

    /// <summary>
    /// Suppressing finalization matters because UnloadDocument has already run with disposing set
    /// to true.
    /// </summary>
    public override void Dispose()
    {
        UnloadDocument(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Unloads the document from the memory.
    /// </summary>
    /// <param name="disposing"></param>
    private void UnloadDocument(bool disposing)
    {
        // The isDisposed flag makes repeated calls no-ops. Render handles are released only on the
        // Dispose path, and Pages is read before MPages is cleared.
        if (!isDisposed)
        {
            isDisposed = true;
            if (disposing && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    RenderHandle render = page.RenderPage;
                    if (render != null)
                        render.Dispose();
                }
            }
            if (isFileBased && fileStream != null)
            {
                fileStream.Close();
                fileStream.Dispose();
            }

            // Clear members
            fileStream = null;
            formWidget = null;
            MPages = null;
            bookmarkCollection = null;
        }
    }

    /// <summary>
    /// CheckEncryption calls this during Load when the password is rejected, so it has to cope with
    /// a partly built document.
    /// </summary>
    public override void Close(bool closeStreams)
    {
        m_sections = null;
        base.Close(closeStreams);
        Dispose();
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
        // A shallow copy: the clone shares fileStream, the cross table, the catalog and the cached
        // wrappers, so disposing either one closes the shared stream when isFileBased is true.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page-label number array on every call. For each child of the pages root it
    /// appends the running start index and then the label at the same position, or a default label
    /// when that entry is null. For example, if the children's arrays report 3 and 2, the starts
    /// written are 0 and 3.
    /// </summary>
    internal void WritePageLabels()
    {
        PdfDictionary labels = Catalog.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("", 18), (IPdfPrimitive)labels);
        }
        PdfArray nums = new PdfArray();
        labels.ᜀ(PdfNamedAction.b("", 18), (IPdfPrimitive)nums);
        IPdfPrimitive pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 18));
        PdfDictionary pages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.ᜈ(PdfNamedAction.b("", 18)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜈ(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();
            nums.ᜃ((IPdfPrimitive)new PdfNumber(pageIndex));
            PdfReference kidReference = kids.ᜂ(i) as PdfReference;
            PdfDictionary kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as PdfDictionary;
            PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", 18)) as PdfArray;
            pageIndex += kidPages.ᜈ();
            nums.ᜃ(((IPdfWrapper)number).ᜀ());
        }
    }
    #endregion

    #region Signatures
    internal override bool VerifySignature(string signatureName)
    {
        // Throws for a null or empty name, and for a form with no fields, before any lookup.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 12));
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 12));
        }
        PdfSignatureFieldWidget sigField = FindSignatureField(formWidget, signatureName);
        if (sigField == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 12), signatureName));
        PdfDictionary dictionary = sigField.Dictionary;
        try
        {
            PdfDictionary signatureDictionary;
            // The signature value may be stored as a reference or as a direct dictionary; a
            // missing one makes the method return false.
            if (dictionary.ᜈ(PdfNamedAction.b("", 12)) is PdfReference)
                signatureDictionary = (dictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfReference).ᜅ() as PdfDictionary;
            else
                signatureDictionary = dictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfDictionary;
            if (signatureDictionary == null)
                return false;

            // The byte range is read under one key, and under a second key if the first gives no
            // array.
            PdfArray byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfArray;
            if (byteRange == null)
                byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfArray;
            byte[] data = ReadByteRange(byteRange);

            // If a following signature field exists and its name differs, that field's byte range
            // is used for verification instead of this field's own range. When the match is the
            // last field, FindNextSignatureField returns the field itself, so its own data is
            // used.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
            PdfDictionary nextDictionary = nextField == null ? null : nextField.Dictionary;
            if (nextDictionary != null && nextDictionary.ᜈ(PdfNamedAction.b("", 12)) != null
                && (nextDictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfText).ᜆ() != signatureName)
            {
                PdfArray nextRange = nextDictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfArray;
                if (nextRange == null)
                    nextRange = nextDictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfArray;
                byte[] nextData = ReadByteRange(nextRange);
                return SignatureHelper.ᜀ(signatureDictionary).ᜀ(nextData);
            }
            return SignatureHelper.ᜀ(signatureDictionary).ᜀ(data);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 12), signatureName));
        }
    }

    /// <summary>
    /// A field matches when its Signature object has the requested name, or when the name text in
    /// its dictionary equals it; non-signature widgets are skipped.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string name)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == name)
                return field;
            if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 12)) == null)
                continue;
            if ((dictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfText).ᜆ() == name)
                return field;
        }
        return field;
    }

    /// <summary>
    /// On a match it returns the widget right after it, cast to a signature field, which is null
    /// when that widget is of another type; a match in the last position returns the field itself.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string name)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            bool matchesName = dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 2)) != null
                && (dictionary.ᜈ(PdfNamedAction.b("", 2)) as PdfText).ᜆ() == name;
            if (!matchesName && (field.Signature == null || field.Signature.SignatureName != name))
                continue;
            if (i != formWidget.FieldsWidget.Count - 1)
                return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            return field;
        }
        return field;
    }

    /// <summary>
    /// True when any signature field's resolved array holds an item whose entry resolves to the
    /// expected text, or otherwise when the catalog dictionary carries the checked key. Every array
    /// item is cast to PdfDictionary by the foreach.
    /// </summary>
    internal bool IsSigned()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 11));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ᜆ(PdfNamedAction.b("", 11)))
                continue;
            PdfArray annot_array = PdfObjectResolver.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 11))) as PdfArray;
            foreach (PdfDictionary item in annot_array)
            {
                if (item.ᜆ(PdfNamedAction.b("", 11))
                    && (PdfObjectResolver.ᜂ(item.ᜈ(PdfNamedAction.b("", 11))) as PdfText).ᜆ() == PdfNamedAction.b("", 11))
                {
                    return true;
                }
            }
        }
        PdfDictionary catalogEntry = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 11))) as PdfDictionary;
        if (catalogEntry == null)
            return false;
        if (!catalogEntry.ᜆ(PdfNamedAction.b("", 11)))
            return false;
        return true;
    }

    /// <summary>
    /// Signature fields whose arrays contain a matching item are removed from FieldsWidget, and the
    /// key is then deleted from the catalog dictionary when it is present.
    /// </summary>
    internal void RemoveSignatures()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 6));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ᜆ(PdfNamedAction.b("", 6)))
                continue;
            PdfArray pdfArray = PdfObjectResolver.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 6))) as PdfArray;
            foreach (PdfDictionary item in pdfArray)
            {
                if (item.ᜆ(PdfNamedAction.b("", 6))
                    && (PdfObjectResolver.ᜂ(item.ᜈ(PdfNamedAction.b("", 6))) as PdfText).ᜆ() == PdfNamedAction.b("", 6))
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary catalogEntry = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 6))) as PdfDictionary;
        if (catalogEntry == null || !catalogEntry.ᜆ(PdfNamedAction.b("", 6)))
            return;
        catalogEntry.ᜇ(PdfNamedAction.b("", 6));
    }

    /// <summary>
    /// Matches by dictionary name text or by Signature name, just as FindNextSignatureField does,
    /// and returns the helper's data for the first match; it returns null when nothing matches.
    /// </summary>
    internal byte[] GetSignatureData(string name)
    {
        if (name == null || name == "")
            throw new ArgumentException(PdfNamedAction.b("", 18));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 18));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdf_signature_field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdf_signature_field == null)
                continue;
            PdfDictionary dictionary = pdf_signature_field.Dictionary;
            bool matchesName = dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 18)) != null
                && (dictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfText).ᜆ() == name;
            if (!matchesName && (pdf_signature_field.Signature == null || pdf_signature_field.Signature.SignatureName != name))
                continue;
            try
            {
                PdfDictionary signatureDictionary;
                if (dictionary.ᜈ(PdfNamedAction.b("", 18)) is PdfReference)
                    signatureDictionary = (dictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfReference).ᜅ() as PdfDictionary;
                else
                    signatureDictionary = dictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
                return SignatureHelper.ᜀ(signatureDictionary).ᜄ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 18), name));
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSignatureData, it matches only on the name text in the field dictionary and
    /// ignores the Signature object; it returns the bytes of a text entry in the signature
    /// dictionary.
    /// </summary>
    internal byte[] GetSignatureContents(string name)
    {
        if (name == null || name == "")
            throw new ArgumentException(PdfNamedAction.b("", 9));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.b("", 9));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdf_signature_field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdf_signature_field == null)
                continue;
            PdfDictionary dictionary = pdf_signature_field.Dictionary;
            if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 9)) == null)
                continue;
            if ((dictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfText).ᜆ() != name)
                continue;
            try
            {
                PdfDictionary signatureDictionary;
                if (dictionary.ᜈ(PdfNamedAction.b("", 9)) is PdfReference)
                    signatureDictionary = (dictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfReference).ᜅ() as PdfDictionary;
                else
                    signatureDictionary = dictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfDictionary;
                return (signatureDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfText).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 9), name));
            }
        }
        return null;
    }

    /// <summary>
    /// Entries are read as (start, count) pairs and checked against the stream length before any
    /// allocation: each start and count must be non-negative, each segment must end within the
    /// stream, and the running total may not exceed its length. For example, [0, 100, 300, 50]
    /// gives 150 bytes, 0 to 99 and then 300 to 349, packed back to back.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long fileLength = fileStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            int start = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
            int count = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            if (start < 0 || count < 0 || (long)start + count > fileLength)
                throw new ArgumentOutOfRangeException("byteRange");
            length += count;
            if (length > fileLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }
        byte[] array = new byte[length];
        int offset = 0;
        for (int k = 0; k < byteRange.ᜈ() / 2; k++)
        {
            int count = (byteRange.ᜂ(2 * k + 1) as PdfNumber).ᜀ();
            ReadAt(array, (byteRange.ᜂ(2 * k) as PdfNumber).ᜀ(), offset, count);
            offset += count;
        }
        return array;
    }

    /// <summary>
    /// Saves and restores the stream position, so callers that share fileStream find it where they
    /// left it.
    /// </summary>
    private int ReadAt(byte[] buffer, int filePos, int writePos, int length)
    {
        long num = fileStream.Position;
        fileStream.Seek(filePos, SeekOrigin.Begin);
        int result = fileStream.Read(buffer, writePos, length);
        fileStream.Seek(num, SeekOrigin.Begin);
        return result;
    }
    #endregion

    #region Loading
    /// <summary>
    /// Order matters: the resolver is created after the cross table and attached to this document;
    /// the security handler is given to the cross table before the catalog and the info dictionary
    /// are read; and the catalog exists before ReadDocumentInformation and ReadMarkInfo use it.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));

        fileStream = stream;
        XRefTable table = new XRefTable();
        base.ᜀ(table);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver resolver = new PdfObjectResolver(stream);
        resolver.ᜂ((PdfDocumentBase)this);
        base.ᜀ(resolver);
        isEncrypted = CheckEncryption();
        base.ᜀ(CreateCatalog());
        ReadDocumentInformation();
        ReadFileVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 2)) as PdfDictionary;
        // A missing dictionary or key leaves FileStructure.TaggedPdf unchanged.
        if (markInfo == null || !markInfo.ᜆ(PdfNamedAction.b("", 2)))
            return;
        PdfBoolean marked = markInfo.ᜈ(PdfNamedAction.b("", 2)) as PdfBoolean;
        FileStructure.TaggedPdf = marked.ᜃ();
    }

    private void ReadFileVersion()
    {
        // Passing true lets a 1.2 header switch off incremental update for the document.
        FileStructure.Version = GetHeaderVersion(true);
    }

    /// <summary>
    /// The reader is positioned with 0, and the first value it returns must start with the expected
    /// prefix. The next value is then looked up in versionNames. Any mismatch or null keeps the
    /// default of Version1_5. Save calls this with false, so only the load path changes
    /// FileStructure.
    /// </summary>
    private PdfVersion GetHeaderVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfLineReader reader = new PdfLineReader(fileStream);
        reader.ᜀ(0L);
        string line = reader.ᜂ();
        if (!line.StartsWith(PdfNamedAction.b("", 17)))
            return version;
        line = reader.ᜂ();
        if (line == null)
            return version;
        if (versionNames == null)
        {
            Dictionary<string, int> names = new Dictionary<string, int>(8);
            names.Add(PdfNamedAction.b("", 17), 0);
            names.Add(PdfNamedAction.b("", 17), 1);
            names.Add(PdfNamedAction.b("", 17), 2);
            names.Add(PdfNamedAction.b("", 17), 3);
            names.Add(PdfNamedAction.b("", 17), 4);
            names.Add(PdfNamedAction.b("", 17), 5);
            names.Add(PdfNamedAction.b("", 17), 6);
            names.Add(PdfNamedAction.b("", 17), 7);
            versionNames = names;
        }
        int index;
        if (!versionNames.TryGetValue(line, out index))
            return version;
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
                if (updateStructure)
                    FileStructure.IncrementalUpdate = false;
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
        return version;
    }

    /// <summary>
    /// Pairs the catalog wrapper with the raw catalog dictionary, then lets CheckStructure set
    /// IsReconstructed.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        CheckStructure(catalog);
        return catalog;
    }

    /// <summary>
    /// Applies the same test to two catalog entries, each stored either as a reference or as a
    /// direct dictionary: the presence of either of two keys sets IsReconstructed. The second entry
    /// is skipped once the first has set the flag.
    /// </summary>
    private void CheckStructure(PdfDictionary catalog)
    {
        if (catalog.ᜆ(PdfNamedAction.b("", 14)))
        {
            if (catalog.ᜈ(PdfNamedAction.b("", 14)) is PdfReference)
            {
                PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 14)) as PdfReference;
                PdfDictionary entry = reference.ᜅ() as PdfDictionary;
                if (entry != null && (entry.ᜆ(PdfNamedAction.b("", 14)) || entry.ᜆ(PdfNamedAction.b("", 14))))
                    IsReconstructed = true;
            }
            else if (catalog.ᜈ(PdfNamedAction.b("", 14)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 14)) as PdfDictionary;
                if (entry.ᜆ(PdfNamedAction.b("", 14)) || entry.ᜆ(PdfNamedAction.b("", 14)))
                    IsReconstructed = true;
            }
        }
        if (IsReconstructed)
            return;
        if (!catalog.ᜆ(PdfNamedAction.b("", 14)))
            return;
        if (catalog.ᜈ(PdfNamedAction.b("", 14)) is PdfReference)
        {
            PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 14)) as PdfReference;
            PdfDictionary entry = reference.ᜅ() as PdfDictionary;
            if (entry != null && (entry.ᜆ(PdfNamedAction.b("", 14)) || entry.ᜆ(PdfNamedAction.b("", 14))))
                IsReconstructed = true;
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 14)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 14)) as PdfDictionary;
            if (entry.ᜆ(PdfNamedAction.b("", 14)) || entry.ᜆ(PdfNamedAction.b("", 14)))
                IsReconstructed = true;
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        // A direct value is wrapped in a new reference before resolving, so both storage forms
        // lead to a dictionary or to null.
        IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 4));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
                info = PdfObjectResolver.ᜂ(infoEntry) as PdfDictionary;
            else
                info = PdfObjectResolver.ᜂ((IPdfPrimitive)new PdfReference(infoEntry)) as PdfDictionary;
        }
        // Only for encrypted documents with XMP metadata: each info entry that is present is
        // replaced by the matching XMP value when that value is non-empty and differs. The two
        // date values are written with a format string.
        if (info != null && isEncrypted && Catalog.ᜊ() != null)
        {
            XmpMetadata xmp = Catalog.ᜊ();
            if (info.ᜆ(PdfNamedAction.b("", 4)) && xmp.PDFSchema != null
                && xmp.PDFSchema.ᜅ() != string.Empty
                && xmp.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfText).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfText(xmp.PDFSchema.ᜅ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4)) && xmp.DublinCoreSchema.ᜍ().ᜄ() != null
                && xmp.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && xmp.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfText).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfText(xmp.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4)) && xmp.DublinCoreSchema != null
                && xmp.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && xmp.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfText).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfText(xmp.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4)) && xmp.BasicSchema != null
                && xmp.BasicSchema.ᜌ() != string.Empty
                && xmp.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfText).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfText(xmp.BasicSchema.ᜌ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4)) && xmp.BasicSchema != null
                && xmp.BasicSchema.ᜅ().ToString() != string.Empty
                && xmp.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfText).ᜆ())
            {
                DateTime created = xmp.BasicSchema.ᜅ();
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfText(created.ToString(PdfNamedAction.b("", 4))));
            }
            if (info.ᜆ(PdfNamedAction.b("", 4)) && xmp.BasicSchema != null
                && xmp.BasicSchema.ᜋ().ToString() != string.Empty
                && xmp.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfText).ᜆ())
            {
                DateTime modified = xmp.BasicSchema.ᜋ();
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfText(modified.ToString(PdfNamedAction.b("", 4))));
            }
        }
        // Wraps the info dictionary and registers the pairing, so the DocumentInformation getter
        // returns this wrapper without a second lookup.
        if (info != null)
        {
            documentInfo = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ((IPdfPrimitive)info, ((IPdfWrapper)documentInfo).ᜀ());
        }
    }

    /// <summary>
    /// With no encryption dictionary it returns false and installs no security. Otherwise the
    /// trailer's ID array is required, and its first element is passed with the password, which
    /// defaults to an empty string. A rejected password closes the document and throws. On success
    /// the handler goes into a new PdfSecurity and into the cross table.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary encryptDictionary = CrossTable.ᜇ();
        if (encryptDictionary == null)
            return encrypted;
        if (openPassword == null)
            openPassword = string.Empty;
        IPdfPrimitive idEntry = trailer.ᜈ(PdfNamedAction.b("", 10));
        if (idEntry == null)
            throw new PdfDocumentException(PdfNamedAction.b("", 10));
        PdfArray id = idEntry as PdfArray;
        PdfText firstId = id.ᜂ(0) as PdfText;
        encrypted = true;
        SecurityHandler handler = new SecurityHandler();
        if (encryptDictionary.ᜆ(PdfNamedAction.b("", 10)))
            handler.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfBoolean).ᜃ());
        handler.ᜁ(encryptDictionary);
        if (!handler.ᜀ(openPassword, firstId))
        {
            Close(true);
            throw new PdfDocumentException(PdfNamedAction.b("", 10));
        }
        encryptDictionary.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = handler;
        base.ᜀ(security);
        CrossTable.ᜀ(handler);
        return encrypted;
    }

    /// <summary>
    /// Resolves the catalog's form dictionary and reads its fields array. If the catalog has the
    /// checked key and the fields array is empty, the catalog entry is resolved again and that
    /// result is returned.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary form = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 12))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (form != null && form.ᜆ(PdfNamedAction.b("", 12)))
        {
            fields = form.ᜈ(PdfNamedAction.b("", 12)) as PdfArray;
        }
        if (catalog.ᜆ(PdfNamedAction.b("", 12)) && fields.ᜈ() == 0)
        {
            form = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 12))) as PdfDictionary;
        }
        return form;
    }

    /// <summary>
    /// Returns null when the catalog has no such entry, which makes the Attachments getter create
    /// an empty collection.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary names = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 0))) as PdfDictionary;
        return names;
    }
    #endregion

    #region Writing
    /// <summary>
    /// Page labels are written before the cross table, so label changes are part of the section
    /// this save produces.
    /// </summary>
    private void WriteTrailer(PdfWriter writer)
    {
        writer.ᜀ((PdfDocumentBase)this);
        if (pageNumbersModified)
        {
            WritePageLabels();
        }
        CrossTable.ᜅ(writer);
        WriterSection trailerSection = new WriterSection(writer);
        base.ᜀ(trailerSection);
    }

    /// <summary>
    /// Reads the whole held stream into memory and writes it out unchanged, leaving the stream
    /// positioned at its end.
    /// </summary>
    private void CopyOriginal(PdfWriter writer)
    {
        byte[] ba;
        long cachedFileLength;
        cachedFileLength = fileStream.Length;
        ba = new byte[cachedFileLength];
        fileStream.Position = 0;
        fileStream.Read(ba, 0, (int)cachedFileLength);
        writer.ᜀ(ba);
    }
    #endregion

    #region Create MemoryStream
    /// <summary>
    /// Reads the whole source from position 0, drops trailing zero bytes, and writes the rest into
    /// a new MemoryStream. For example, a 10-byte source ending in 3 zero bytes yields 7 bytes.
    /// </summary>
    private Stream CopyToMemory(Stream source)
    {
        byte[] buffer;
        int length;
        byte[] newBuffer;
        MemoryStream newStream;

        buffer = new byte[source.Length];

        source.Position = 0;
        source.Read(buffer, 0, buffer.Length);
        length = buffer.Length - 1;
        while (buffer[length] == 0)
        {
            length = length - 1;
        }

        newBuffer = new byte[length + 1];
        Array.Copy(buffer, newBuffer, length + 1);

        newStream = new MemoryStream();
        newStream.Write(newBuffer, 0, newBuffer.Length);
        return newStream;
    }
    #endregion
}
