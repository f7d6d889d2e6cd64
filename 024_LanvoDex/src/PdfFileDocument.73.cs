/*
 * Opens an existing PDF from a file path, byte array or stream, exposes its form, bookmarks,
 * attachments, document information and conformance level, and writes it back out. Every
 * constructor ends in Open. Open installs the stream writer, section collection and cross table,
 * authenticates any encryption, builds the catalog, syncs document information, then reads the
 * version and tagging flag, in that order. Most properties resolve a catalog entry on first read
 * and cache the wrapper. Save either appends an incremental update after the original bytes or
 * rewrites everything through a temporary cross table, and SaveToFile copies the result back to
 * the source path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Widget;
using LanvoDex.Exceptions;
using LanvoDex.Actions;
using LanvoDex.Bookmarks;
using LanvoDex.Security;
using LanvoDex.Xmp;
using LanvoDex.Graphics;
using LanvoDex.Attachments;
using LanvoDex.Fields;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Constructors
    /// <summary>
    /// Chains to the Stream constructor, so the file is opened, trimmed of trailing zero bytes and
    /// parsed before this body runs; filePath is what lets SaveToFile write the result back to
    /// disk.
    /// </summary>
    public PdfFileDocument(string filename) :
        this(OpenFile(filename))
    {
        // Only the path and byte-array constructors set isNewDocument, and it is the flag Dispose
        // checks before closing fileContent.
        isNewDocument = true;
        filePath = filename;
    }

    /// <summary>
    /// Chains to the password-taking Stream constructor, which stores the password as the user
    /// password before Open authenticates with it; the file stream is used as opened, without
    /// trimming.
    /// </summary>
    public PdfFileDocument(string filename, string password)
        : this(OpenFile(filename), password)
    {
        isNewDocument = true;
        Password = password;
        filePath = filename;
    }

    /// <summary>
    /// Wraps the array in a MemoryStream and goes through the same trimming Stream constructor as a
    /// file path, but leaves filePath unset, so SaveToFile only updates the in-memory content.
    /// </summary>
    public PdfFileDocument(byte[] byteArray)
        : this(OpenFile(byteArray))
    {
        isNewDocument = true;
    }

    public PdfFileDocument(byte[] byteArray, string password)
        : this(OpenFile(byteArray), password)
    {
        Password = password;
        isNewDocument = true;
    }

    /// <summary>
    /// The caller's stream is copied into a new MemoryStream by TrimStream and then disposed, so
    /// the document works on its own copy from here on.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        // buffer is the scratch stream that SaveToFile renders a full save into before writing
        // fileContent.
        buffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream temp = TrimStream(stream);
        Open(temp);
    }

    /// <summary>
    /// The password is stored before Open because CheckEncryption, called from Open, reads
    /// userPassword to authenticate.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        buffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (password == null)
            throw new ArgumentNullException("password");
        userPassword = password;
        Open(stream);
    }

    #endregion

    #region Properties

    internal bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    /// <summary>
    /// The setter doesn't replace anything; it appends to pageNumbers and raises pageNumbersChanged
    /// so the next WriteDocument call runs RebuildPageTree.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    /// <summary>
    /// Returns null when the catalog has no embedded-files dictionary; in that case nothing is
    /// cached, so the lookup repeats on each read until CreateAttachments is called.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary embeddedFiles = GetEmbeddedFilesDictionary();
                if (embeddedFiles != null)
                {
                    attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                    if (attachments != null)
                        Catalog.SetAttachments(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only GrayScale and CMYK are kept as set; any other value reads and stores as RGB, so
    /// setting, for example, an unlisted space and reading it back gives RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace != PdfColorSpace.GrayScale &&
                colorSpace != PdfColorSpace.CMYK)
                return PdfColorSpace.RGB;
            return colorSpace;
        }
        set
        {
            if (value != PdfColorSpace.GrayScale &&
                value != PdfColorSpace.CMYK)
                colorSpace = PdfColorSpace.RGB;
            else
                colorSpace = value;
        }
    }

    /// <summary>
    /// Built once from the catalog's form dictionary and registered on the catalog. Unless
    /// PdfPageBase.SkipWidgetInitialization is set, every page that is a PdfPageWidget in the
    /// document reached through the form's cross table then has its widgets initialized, so a first
    /// read can touch all pages.
    /// </summary>
    public override PdfForm DocumentForm
    {
        get
        {
            if (documentForm == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    documentForm = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(documentForm);
                    if (!PdfPageBase.SkipWidgetInitialization)
                    {
                        PdfFileDocument document = documentForm.CrossTable.GetDocument() as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                                ((PdfPageWidget)document.Pages[i]).InitializeWidgets();
                        }
                    }
                }
            }
            return documentForm;
        }
    }

    /// <summary>
    /// An existing outline entry is resolved and populated from the file; without one,
    /// CreateBookmarks makes an empty collection and registers it in the catalog, so this never
    /// returns null.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey(PdfNamedAction.DecodeString("", 3)))
                {
                    PdfDictionary outlines = PdfReferenceResolver.Resolve(Catalog.GetValue(PdfNamedAction.DecodeString("", 3))) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.Populate();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// A level other than None is cached and returned at once; None is recomputed on each read.
    /// Output intents are checked first, then the XMP metadata.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.DecodeString("", 3)) as PdfArray;
            if (outputIntents != null)
            {
                // Each dictionary in the intents array is tested by its subtype name; a match on
                // the first name picks PDF/A-1b, a match on the second name plus a matching
                // document-information entry picks PDF/X-1a:2001, and the first match stops the
                // scan.
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfNameObject subtype = intent.GetValue(PdfNamedAction.DecodeString("", 3)) as PdfNameObject;
                    if (subtype.GetValue() == PdfNamedAction.DecodeString("", 3))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == PdfNamedAction.DecodeString("", 3)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.DecodeString("", 3)))
                    {
                        XmpString entry = DocumentInformation.Dictionary.GetValue(PdfNamedAction.DecodeString("", 3)) as XmpString;
                        if (entry.GetValue() == PdfNamedAction.DecodeString("", 3))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // With an intents array present, a result other than PDF/A-1b (including None) is
            // final here; a PDF/A-1b guess still has to be confirmed by the XMP check below.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return conformanceLevel;

            string nameAttribute = PdfNamedAction.DecodeString("", 3);
            string versionAttribute = PdfNamedAction.DecodeString("", 3);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Walks each child of xmpmeta and each of its children, accepting the identification
            // either as a pair of attributes or as child elements whose inner text matches.
            foreach (XmlNode description in xmpmeta.ChildNodes)
            {
                foreach (XmlNode node in description.ChildNodes)
                {
                    XmlAttribute nameValue = node.Attributes[nameAttribute];
                    XmlAttribute versionValue = node.Attributes[versionAttribute];

                    if (nameValue != null && versionValue != null
                        && nameValue.Value == PdfNamedAction.DecodeString("", 3)
                        && versionValue.Value == PdfNamedAction.DecodeString("", 3))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (node.InnerXml.Contains(PdfNamedAction.DecodeString("", 3))
                        && node[nameAttribute].InnerText == PdfNamedAction.DecodeString("", 3)
                        && node[versionAttribute].InnerText == PdfNamedAction.DecodeString("", 3))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }
                if (found)
                    break;
            }

            // If the XMP walk finds nothing, the level is reset to None even when the intents
            // suggested PDF/A-1b, so both checks must agree for that result.
            if (!found)
                conformanceLevel = PdfConformanceLevel.None;
            return conformanceLevel;
        }
    }

    /// <summary>
    /// Open normally fills documentInfo through SyncDocumentInformation; this getter covers files
    /// whose trailer has no usable information dictionary by falling back to the base class's
    /// information object.
    /// </summary>
    public override PdfDocumentInformation DocumentInfo
    {
        get
        {
            if (documentInfo == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = PdfReferenceResolver.Resolve(trailer.GetValue(PdfNamedAction.DecodeString("", 10))) as PdfDictionary;
                if (info == null)
                    documentInfo = base.DocumentInformation;
                else
                    documentInfo = new PdfDocumentInformation(info, Catalog);
            }
            return documentInfo;
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    #endregion

    #region Methods

    //Free resources.
    ~PdfFileDocument()
    {
        // Passes false, but Dispose(bool) does the same work either way, and a completed Dispose
        // makes this call return at once.
        Dispose(false);
    }

    /// <summary>
    /// A read-only file is opened for reading only. Otherwise a read-write open that lets others
    /// read is tried first, and an IOException, such as a sharing conflict, falls back to a plain
    /// read-only open.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException("filename");

        if (!System.IO.File.Exists(filename))
            throw new ArgumentException(PdfNamedAction.DecodeString("", 6), PdfNamedAction.DecodeString("", 6));

        System.IO.FileInfo info = new System.IO.FileInfo(filename);
        bool ro = ((info.Attributes & FileAttributes.ReadOnly) != 0);
        if (ro)
            return info.OpenRead();

        try
        {
            return info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            return info.OpenRead();
        }
    }

    private static Stream OpenFile(byte[] byteArray)
    {
        if (byteArray == null)
            throw new ArgumentNullException("byteArray");

        MemoryStream stm = new MemoryStream(byteArray);
        return stm;
    }

    /// <summary>
    /// First renders the whole document into buffer. Then it either appends an incremental update
    /// at the end of fileContent or rewinds and saves over it, and finally copies all of
    /// fileContent to filePath when one is known. Throws if fileContent can't be written.
    /// </summary>
    public void SaveToFile()
    {
        Save(buffer);
        if (!fileContent.CanWrite)
            throw new PdfException(PdfNamedAction.DecodeString("", 14));

        using (PdfWriter writer = new PdfWriter(fileContent))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.Seek(writer.GetLength());
                WriteDocument(writer);
            }
            else
            {
                writer.Seek(0L);
                Save(fileContent);
            }

            if (!string.IsNullOrEmpty(filePath))
            {
                // FileMode.Open requires the file to exist and opens it without truncating before
                // the whole content is written from offset zero.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int len = (int)fileContent.Length;
                    fileContent.Position = 0;
                    byte[] data = new byte[len];
                    fileContent.Read(data, 0, len);
                    fs.Write(data, 0, len);
                    fs.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists. Otherwise it creates an empty form, stores a
    /// reference to it under a catalog key and registers it with the catalog.
    /// </summary>
    public void CreateForm()
    {
        if (documentForm == null)
        {
            documentForm = new PdfFormWidget(CrossTable);
            Catalog.SetItem(PdfNamedAction.DecodeString("", 0), new PdfReference((IPdfElement)documentForm));
            Catalog.SetForm(documentForm);
        }
    }

    /// <summary>
    /// Replaces any cached collection with a new empty one and adds it to the catalog's names tree,
    /// creating the names entry first.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().Add(attachments);
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem(PdfNamedAction.DecodeString("", 17), new PdfReference((IPdfElement)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// PrepareForSave runs before deciding the write mode so pending changes are settled first.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareForSave();

            // Incremental output is allowed only when the encryption state is unchanged and, for
            // an encrypted file, its encryptor hasn't changed. For example, enabling security on
            // an unencrypted file makes Enabled true while isEncrypted is false, forcing a full
            // rewrite.
            bool incremental = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate;

            if (incremental)
            {
                // The original bytes go out first so the appended update follows them in the same
                // output.
                WriteOriginalContent(writer);
                WriteDocument(writer);
            }
            else
            {
                // A full rewrite uses a fresh cross table built from the same stream and encrypt
                // dictionary and linked back to this document.
                PdfReferenceResolver crossTable = CrossTable;
                base.SetCrossTable(new PdfReferenceResolver(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // Restored in finally so the document keeps its original cross table even when
                    // writing throws.
                    base.SetCrossTable(crossTable);
                }
            }
        }
    }

    /// <summary>
    /// An empty list leaves the document untouched; otherwise a form is created on demand and each
    /// field is added together with the target page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> listFields)
    {
        if (listFields.Count > 0)
        {
            if (Form == null)
            {
                CreateForm();
            }
            for (int i = 0, j = listFields.Count; i < j; i++)
            {
                PdfField field = listFields[i];
                Form.Fields.Add(field, page);
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> listFields)
    {
        PdfPageBase newpage = Pages.Add(doc, page, listFields);
        return newpage;
    }

    /// <summary>
    /// Always returns a form, creating one when Form isn't a PdfFormWidget; CreateForm itself only
    /// acts when documentForm is null.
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
    /// Sections are dropped before the base close, and Dispose then releases the source stream and
    /// cached parts.
    /// </summary>
    public override void Close(bool releaseResource)
    {
        m_sections = null;
        base.Close(releaseResource);
        Dispose();
    }

    public override void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Guarded by isDisposed so repeated calls, including the finalizer after Close, do nothing.
    /// fileContent is closed only for documents flagged by isNewDocument, while the references
    /// below are always cleared.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
            return;

        isDisposed = true;
        if (isNewDocument)
        {
            fileContent.Close();
        }
        fileContent = null;
        documentForm = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares fileContent, the cross table, the catalog
    /// and the cached collections with this instance.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the catalog's page-label dictionary, creating it if absent and replacing its number
    /// array with a new one.
    /// </summary>
    internal void RebuildPageTree()
    {
        PdfDictionary labels = Catalog.GetValue(PdfNamedAction.DecodeString("", 18)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.DecodeString("", 18), labels);
        }

        PdfArray nums = new PdfArray();
        labels.SetValue(PdfNamedAction.DecodeString("", 18), nums);
        IPdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.DecodeString("", 18));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.DecodeString("", 18)) as PdfArray;

        // pageNumbers is indexed by kid position i, and a null entry becomes a default
        // PdfPageNumber.
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();

            // Pairs are written as start index then label, with the index advanced by each kid's
            // own page count. For example, kids holding 3 and 2 pages give [0, label0, 3, label1].
            nums.Add(new PdfIntegerObject(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.DecodeString("", 18)) as PdfArray;
            pageIndex += kidPages.GetCount();
            nums.Add(((IPdfElement)number).GetPrimitive());
        }
    }

    #region private method

    /// <summary>
    /// The stream must be readable and seekable because parsing and ReadVersion both seek within
    /// it.
    /// </summary>
    private void Open(Stream stream)
    {
        #region Preconditions

        if (!stream.CanRead)
            throw new ArgumentException("Stream must be readable.", "stream");

        if (!stream.CanSeek)
            throw new ArgumentException("Stream must be seekable.", "stream");

        #endregion

        fileContent = stream;
        PdfStreamWriter streamWriter = new PdfStreamWriter();
        base.SetStreamWriter(streamWriter);

        // The cross table is linked to this document and installed before anything reads objects,
        // since every later step resolves through CrossTable.
        m_sections = new PdfSectionCollection(this);
        PdfReferenceResolver crossTable = new PdfReferenceResolver(stream);
        crossTable.SetDocument(this);
        base.SetCrossTable(crossTable);

        // Encryption is checked before the catalog is built, so the decryptor is already set on
        // the cross table when the catalog dictionary is wrapped.
        isEncrypted = CheckEncryption();
        base.SetCatalog(CreateCatalog());
        // Runs after both isEncrypted and the catalog are set, because it reads both.
        SyncDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf from the boolean in the catalog's mark-info dictionary; a
    /// missing dictionary or key leaves the setting unchanged.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetValue(PdfNamedAction.DecodeString("", 9)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecodeString("", 9)))
        {
            PdfBoolean marked = markInfo.GetValue(PdfNamedAction.DecodeString("", 9)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// Reads from the start of fileContent: the first line must begin with a decoded prefix, and
    /// the second line is then compared with a set of decoded values. No match leaves
    /// FileStructure.Version as it was.
    /// </summary>
    private void ReadVersion()
    {
        PdfReader reader = new PdfReader(fileContent);
        reader.Seek(0L);
        string line = reader.ReadLine();
        if (!line.StartsWith(PdfNamedAction.DecodeString("", 7)))
            return;

        line = reader.ReadLine();
        if (line == null)
            return;

        if (line == PdfNamedAction.DecodeString("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_4;
        }
        else if (line == PdfNamedAction.DecodeString("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_0;
        }
        else if (line == PdfNamedAction.DecodeString("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_1;
        }
        else if (line == PdfNamedAction.DecodeString("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_2;
            // This branch also turns off incremental updates, which makes later Save and
            // SaveToFile calls rewrite the whole file.
            FileStructure.IncrementalUpdate = false;
        }
        else if (line == PdfNamedAction.DecodeString("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_3;
        }
        else if (line == PdfNamedAction.DecodeString("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_5;
        }
        else if (line == PdfNamedAction.DecodeString("", 7))
        {
            FileStructure.Version = PdfVersion.Version1_6;
        }
    }

    /// <summary>
    /// Wraps the cross table's catalog dictionary in a PdfObjectTable and binds the two, so lookups
    /// of the raw dictionary map to the wrapper.
    /// </summary>
    private PdfObjectTable CreateCatalog()
    {
        PdfObjectTable catalog = new PdfObjectTable(this, CrossTable.GetCatalogDictionary());
        PdfObjects.Bind(CrossTable.GetCatalogDictionary(), catalog);
        if (catalog != null)
        {
            CheckCatalogEntries(catalog);
        }
        return catalog;
    }

    /// <summary>
    /// The catalog entry may be stored as a reference or as a direct dictionary; any other type
    /// ends the check. If the entry holds either of two decoded keys, the document is marked dirty.
    /// </summary>
    private void CheckCatalogEntries(PdfDictionary catalog)
    {
        if (!catalog.ContainsKey(PdfNamedAction.DecodeString("", 0)))
            return;

        PdfDictionary entry;
        if (catalog.GetValue(PdfNamedAction.DecodeString("", 0)) is PdfReference)
        {
            PdfReference reference = catalog.GetValue(PdfNamedAction.DecodeString("", 0)) as PdfReference;
            entry = reference.GetObject() as PdfDictionary;
        }
        else if (catalog.GetValue(PdfNamedAction.DecodeString("", 0)) is PdfDictionary)
        {
            entry = catalog.GetValue(PdfNamedAction.DecodeString("", 0)) as PdfDictionary;
        }
        else
        {
            return;
        }

        if (entry != null
            && (entry.ContainsKey(PdfNamedAction.DecodeString("", 0))
                || entry.ContainsKey(PdfNamedAction.DecodeString("", 0))))
        {
            IsDirty = true;
        }
    }

    /// <summary>
    /// Resolves the trailer's information dictionary through a PdfReference. For encrypted files
    /// with XMP metadata, each existing information entry is overwritten when the matching XMP
    /// value is non-empty and differs. It then wraps and binds the dictionary as documentInfo.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue(PdfNamedAction.DecodeString("", 15));
        if (infoEntry != null)
        {
            PdfReference infoReference = new PdfReference(infoEntry);
            info = PdfReferenceResolver.Resolve(infoReference) as PdfDictionary;
        }

        if (info != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey(PdfNamedAction.DecodeString("", 15))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.DecodeString("", 15)) as XmpString).GetValue())
            {
                info.SetValue(PdfNamedAction.DecodeString("", 15), new XmpString(metadata.PDFSchema.GetProducer()));
            }

            // Only the first creator item is compared and copied.
            if (info.ContainsKey(PdfNamedAction.DecodeString("", 15))
                && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetValue(PdfNamedAction.DecodeString("", 15)) as XmpString).GetValue())
            {
                info.SetValue(PdfNamedAction.DecodeString("", 15), new XmpString(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }

            if (info.ContainsKey(PdfNamedAction.DecodeString("", 15))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefault() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefault() != (info.GetValue(PdfNamedAction.DecodeString("", 15)) as XmpString).GetValue())
            {
                info.SetValue(PdfNamedAction.DecodeString("", 15), new XmpString(metadata.DublinCoreSchema.GetTitle().GetDefault()));
            }

            if (info.ContainsKey(PdfNamedAction.DecodeString("", 15))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.DecodeString("", 15)) as XmpString).GetValue())
            {
                info.SetValue(PdfNamedAction.DecodeString("", 15), new XmpString(metadata.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey(PdfNamedAction.DecodeString("", 15))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.DecodeString("", 15)) as XmpString).GetValue())
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                // Dates are stored as strings formatted with a decoded format, while the
                // comparison above uses DateTime.ToString() with its default format.
                info.SetValue(PdfNamedAction.DecodeString("", 15), new XmpString(createDate.ToString(PdfNamedAction.DecodeString("", 15))));
            }

            if (info.ContainsKey(PdfNamedAction.DecodeString("", 15))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.DecodeString("", 15)) as XmpString).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetValue(PdfNamedAction.DecodeString("", 15), new XmpString(modifyDate.ToString(PdfNamedAction.DecodeString("", 15))));
            }
        }

        if (info != null)
        {
            documentInfo = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Bind(info, ((IPdfElement)documentInfo).GetPrimitive());
        }
    }

    /// <summary>
    /// Returns false when there is no encrypt dictionary or its flag entry is false. Otherwise it
    /// authenticates, and on success installs the decryptor on both the document's security and the
    /// cross table.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        bool isActive = true;

        if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfNamedAction.DecodeString("", 7)))
        {
            isActive = (encryptDictionary.GetValue(PdfNamedAction.DecodeString("", 7)) as PdfBoolean).GetValue();
        }

        if (encryptDictionary == null || !isActive)
            return encrypted;

        //The encrypted document needs the password to open
        if (userPassword == null)
        {
            // A null password is treated as empty, so an encrypted file opened without a password
            // is still tried with an empty user password.
            userPassword = string.Empty;
        }

        IPdfPrimitive id = trailer.GetValue(PdfNamedAction.DecodeString("", 7));
        if (id == null)
        {
            throw new PdfDocumentException(PdfNamedAction.DecodeString("", 7));
        }

        PdfArray idArray = id as PdfArray;
        // Only the first element of the trailer ID array is passed to authentication.
        XmpString firstId = idArray.GetItem(0) as XmpString;
        encrypted = true;
        Decryptor decryptor = new Decryptor();
        decryptor.Initialize(encryptDictionary);
        if (!decryptor.Authenticate(userPassword, firstId))
        {
            // The document is closed before throwing, so a failed password leaves nothing
            // half-open.
            Close(true);
            throw new PdfDocumentException(PdfNamedAction.DecodeString("", 7));
        }

        // The encrypt dictionary is then marked not encrypted, so it is not itself decrypted as
        // content.
        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = decryptor;
        base.SetSecurity(security);
        CrossTable.SetEncryptor(decryptor);
        return encrypted;
    }

    /// <summary>
    /// Returns null when the catalog entry doesn't resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfObjectTable catalog = Catalog;
        return PdfReferenceResolver.Resolve(catalog.GetValue(PdfNamedAction.DecodeString("", 9))) as PdfDictionary;
    }

    /// <summary>
    /// Same lookup as GetFormDictionary for a different catalog key; a null result is what makes
    /// Attachments return null.
    /// </summary>
    private PdfDictionary GetEmbeddedFilesDictionary()
    {
        PdfObjectTable catalog = Catalog;
        return PdfReferenceResolver.Resolve(catalog.GetValue(PdfNamedAction.DecodeString("", 11))) as PdfDictionary;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is written, so label changes are included in
    /// this output; the section writer is installed only after the cross table has been written.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (pageNumbersChanged)
        {
            RebuildPageTree();
        }
        CrossTable.WriteTo(writer);
        PdfSectionWriter sectionWriter = new PdfSectionWriter(writer);
        base.SetSectionWriter(sectionWriter);
    }

    /// <summary>
    /// Copies all of fileContent from position zero into the writer; the read length is cast to
    /// int.
    /// </summary>
    private void WriteOriginalContent(PdfWriter writer)
    {
        long length = fileContent.Length;
        byte[] data = new byte[length];
        fileContent.Position = 0L;
        fileContent.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole stream, drops trailing zero bytes and returns the rest in a new
    /// MemoryStream. For example, ten bytes ending in three zeros give a seven-byte stream.
    /// </summary>
    private Stream TrimStream(Stream stream)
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
        // The returned stream is left positioned at its end; ReadVersion seeks to zero before
        // reading.
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        return result;
    }

    #endregion

    #endregion
}
