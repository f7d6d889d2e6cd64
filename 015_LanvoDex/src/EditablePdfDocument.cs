/*
 * Loads an existing PDF from a file path, byte array or stream into an editable document and saves
 * it either as an incremental update appended after the original bytes or as a full rewrite
 * through a new PdfFileWriter. Every constructor copies its input into a MemoryStream without
 * trailing zero bytes. Load then sets up the PdfFileWriter, security, catalog, document
 * information, file version and tagged state in that order. Attachments, the form, bookmarks and
 * document information are built on first access and cached. Signature helpers check signed byte
 * ranges against sourceStream, the in-memory copy, and ReleaseResources runs once, from Dispose5
 * or the finalizer.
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
using LanvoDex.Xmp;

internal class EditablePdfDocument : PdfDocumentBase, IDisposable
{
    #region Inner fields

    /// <summary>
    /// Set to true by DetectAutoRefresh while CreateCatalog runs during loading.
    /// </summary>
    private bool autoRefresh;
    private PdfPageNumber startPage;
    /// <summary>
    /// The StartPage setter creates this collection before it raises pageNumbersChanged, and
    /// BuildPageIndex reads its entries by position.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    private bool pageNumbersChanged;
    private string password;
    private PdfAttachmentCollection attachments;
    private PdfColorSpace colorSpace;
    private bool hasChanges;
    private PdfFormWidget form;
    /// <summary>
    /// Guards LoadFormFieldsFromPages so the page scan in FormWidgetRoot happens at most once, even
    /// when it finds no fields and form stays null.
    /// </summary>
    private bool formFieldsLoaded;
    private PdfBookmarkCollection bookmarks;
    private PageResources objectLookup;
    private PdfConformanceLevel conformanceLevel = PdfConformanceLevel.None;
    /// <summary>
    /// Decides whether ReleaseResources closes sourceStream; it refers to the trimmed copy held
    /// there, not to the stream a caller passed in.
    /// </summary>
    private bool ownsSourceStream;
    private string targetFilePath;
    /// <summary>
    /// Created by every constructor; the non-incremental branch of WriteToTargetFile saves into it,
    /// and ReleaseResources closes it and sets it to null.
    /// </summary>
    private MemoryStream outputStream;
    /// <summary>
    /// Password used to open the document; InitializeSecurity replaces null with an empty string
    /// before checking it, and it is kept apart from the Password property.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// The seekable, writable MemoryStream produced by TrimTrailingZeros and assigned in Load;
    /// version detection, incremental saves and signature checks all read it.
    /// </summary>
    private Stream sourceStream;
    /// <summary>
    /// Result of InitializeSecurity during Load; exposed as WasEncrypted and compared with
    /// Security.Enabled to choose the save mode.
    /// </summary>
    private bool isEncrypted;
    /// <summary>
    /// Makes ReleaseResources a one-shot, so a second call from Dispose5 or the finalizer returns
    /// at once.
    /// </summary>
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    private bool savedIncrementally;

    #endregion

    #region Properties

    internal bool AutoRefresh
    {
        get { return autoRefresh; }
        set { autoRefresh = value; }
    }

    public override PdfPageNumber StartPage
    {
        get { return startPage; }
        // Each assignment appends the value to pageNumbers, creating the collection first if
        // needed, and sets pageNumbersChanged so WriteContents calls BuildPageIndex, which pairs
        // these entries by position with the kids array it walks.
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        // Returns the cached collection when present. Otherwise an existing dictionary from
        // GetAttachmentsDictionary is wrapped and handed to Catalog.akse, and when there is none
        // CreateAttachments builds an empty collection, so neither branch returns null.
        get
        {
            if (attachments != null)
            {
                return attachments;
            }
            PdfObjectDictionary dictionary = GetAttachmentsDictionary();
            if (dictionary == null)
            {
                CreateAttachments();
                return attachments;
            }
            attachments = new PdfAttachmentCollection(dictionary, CrossTable);
            if (attachments != null)
            {
                Catalog.akse(attachments);
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        // Only RGB, CMYK and GrayScale are passed through; any other stored value reads back as
        // RGB.
        get
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        // The setter applies the same rule, so assigning any other enum value stores RGB rather
        // than that value.
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
                return;
            }
            colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool HasChanges
    {
        get { return hasChanges; }
        set { hasChanges = value; }
    }

    public override PdfForm FormWidgetRoot
    {
        // Resolution order: the cached form, then a form built over the dictionary GetPageTreeRoot
        // returns, then an empty new form only when HasChanges is true, and last a one-time scan
        // of page annotations. An unchanged document with no such dictionary and no field
        // annotations therefore yields null.
        get
        {
            if (form != null)
            {
                return form;
            }
            PdfObjectDictionary root = GetPageTreeRoot();
            if (root != null)
            {
                form = new PdfFormWidget(root, CrossTable);
                if (form != null)
                {
                    Catalog.akse(form);
                    // When page annotations have not been set up yet, each PdfPageWidget of the
                    // owning document gets InitializeAnnotations after the form is registered with
                    // the catalog; pages of other types are skipped.
                    if (!PdfPageBase.AnnotationsInitialized)
                    {
                        for (int index = 0; index < (form.CrossTable.GetDocument() as EditablePdfDocument).Pages.Count; index++)
                        {
                            EditablePdfDocument document = form.CrossTable.GetDocument() as EditablePdfDocument;
                            if (document.Pages[index] is PdfPageWidget)
                            {
                                (document.Pages[index] as PdfPageWidget).InitializeAnnotations();
                            }
                        }
                    }
                }
            }
            else if (HasChanges)
            {
                // A changed document gets a fresh form that is stored in the catalog as an
                // indirect entry and registered with akse, so later reads return this cached
                // instance.
                form = new PdfFormWidget(CrossTable);
                Catalog.PutEntry(PdfNamedAction.b("", 13), new IndirectObjectEntry((IProvider2)form));
                Catalog.akse(form);
            }
            // Reached only when neither branch produced a form; formFieldsLoaded is set before the
            // scan so a scan that finds nothing is not repeated on every read.
            if (form == null && !formFieldsLoaded)
            {
                formFieldsLoaded = true;
                LoadFormFieldsFromPages();
            }
            return form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        // An existing catalog entry is resolved into the outlines dictionary, wrapped, and has its
        // children built on the first read only; later reads return the cached collection.
        get
        {
            if (Catalog.ContainsName(PdfNamedAction.b("", 13)) && bookmarks == null)
            {
                PdfObjectDictionary outlines = PdfFileWriter.ResolveObject(Catalog.izy(PdfNamedAction.b("", 13))) as PdfObjectDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.BuildChildren();
                return bookmarks;
            }
            if (bookmarks != null)
            {
                return bookmarks;
            }
            // Without that entry, reading Bookmarks calls CreateBookmarks, so a plain read adds a
            // new empty collection to the catalog.
            bookmarks = CreateBookmarks();
            return bookmarks;
        }
    }

    /// <summary>
    /// Gets or sets the conformance level of the document.
    /// </summary>
    public override PdfConformanceLevel Conformance
    {
        // An explicitly set level is returned at once. Otherwise the level is detected from the
        // output intents and XMP metadata; a detected level other than None is stored and returned
        // from then on, while None is recomputed on every read.
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            // The first output intent whose subtype matches one value sets Pdf_A1B; a match on the
            // second comparison also needs a matching string in the document information
            // dictionary to set Pdf_X1A2001. Items that are not dictionaries are skipped.
            PdfArray2 outputIntents = Catalog.izy(PdfNamedAction.b("", 17)) as PdfArray2;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.ItemCount(); index++)
                {
                    PdfObjectDictionary intent = outputIntents.akro(index) as PdfObjectDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.izy(PdfNamedAction.b("", 17)) as PdfName;
                    if (subtype.Encoded() == PdfNamedAction.b("", 17))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Encoded() == PdfNamedAction.b("", 17)
                        && DocumentInformation.Dictionary.ContainsName(PdfNamedAction.b("", 17)))
                    {
                        PdfString entry = DocumentInformation.Dictionary.izy(PdfNamedAction.b("", 17)) as PdfString;
                        if (entry.GetText() == PdfNamedAction.b("", 17))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // With output intents present, any result other than Pdf_A1B, including None, is
            // returned here; a Pdf_A1B goes on to the XMP scan and is kept or changed only by an
            // XMP match.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return conformanceLevel;
            }

            string nameKey = PdfNamedAction.b("", 17);
            string valueKey = PdfNamedAction.b("", 17);
            // The scan looks two levels below the Xmpmeta element, matching either a pair of
            // attributes on a node or, when its inner XML contains a marker, a pair of child
            // element texts that can give Pdf_A1B or Pdf_A1A; the first match sets the level and
            // isPDFA breaks both loops.
            XmlElement xmpMetaDataNode = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isPDFA = false;
            foreach (XmlNode node in xmpMetaDataNode.ChildNodes)
            {
                foreach (XmlNode xmpMetaDataChildNode in node.ChildNodes)
                {
                    XmlAttribute nameAtt = xmpMetaDataChildNode.Attributes[nameKey];
                    XmlAttribute valueAtt = xmpMetaDataChildNode.Attributes[valueKey];
                    if (nameAtt != null && valueAtt != null
                        && nameAtt.Value == PdfNamedAction.b("", 17)
                        && valueAtt.Value == PdfNamedAction.b("", 17))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isPDFA = true;
                        break;
                    }
                    if (xmpMetaDataChildNode.InnerXml.Contains(PdfNamedAction.b("", 17)))
                    {
                        if (xmpMetaDataChildNode[nameKey] != null
                            && xmpMetaDataChildNode[nameKey].InnerText == PdfNamedAction.b("", 17)
                            && xmpMetaDataChildNode[valueKey] != null
                            && xmpMetaDataChildNode[valueKey].InnerText == PdfNamedAction.b("", 17))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            isPDFA = true;
                            break;
                        }
                        if (xmpMetaDataChildNode[nameKey] != null
                            && xmpMetaDataChildNode[nameKey].InnerText == PdfNamedAction.b("", 17)
                            && xmpMetaDataChildNode[valueKey] != null
                            && xmpMetaDataChildNode[valueKey].InnerText == PdfNamedAction.b("", 17))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            isPDFA = true;
                            break;
                        }
                    }
                }
                if (isPDFA)
                {
                    break;
                }
            }
            // No XMP match clears any level found earlier, including a Pdf_A1B taken from the
            // output intents.
            if (!isPDFA)
            {
                conformanceLevel = PdfConformanceLevel.None;
            }
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Get the Document information of the pdf file.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Built once: the trailer entry is resolved, and if it is not a dictionary the base
            // class's information is used instead. SyncDocumentInformation may already have filled
            // this field during Load.
            if (documentInformation == null)
            {
                PdfObjectDictionary trailer = CrossTable.GetOrCreateTrailer();
                PdfObjectDictionary information = PdfFileWriter.ResolveObject(trailer.izy(PdfNamedAction.b("", 0))) as PdfObjectDictionary;
                if (information == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(information, Catalog);
                }
            }
            return documentInformation;
        }
    }

    internal override bool WasEncrypted
    {
        get { return isEncrypted; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Load pdf document from file.
    /// </summary>
    /// <param name="filePath">Pdf file path</param>
    public EditablePdfDocument(string filePath)
        : this(CreateStreamFromFile(filePath), true)
    {
        // These assignments run after the chained constructor has already loaded the document, so
        // ownsSourceStream is still false during Load.
        ownsSourceStream = true;
        targetFilePath = filePath;
    }

    /// <summary>
    /// Load pdf document from file with password.
    /// </summary>
    /// <param name="filePath">Pdf file path</param>
    /// <param name="password">Pdf file password</param>
    public EditablePdfDocument(string filePath, string password)
        : this(CreateStreamFromFile(filePath), password)
    {
        ownsSourceStream = true;
        Password = password;
        targetFilePath = filePath;
    }

    /// <summary>
    /// Load pdf document from byte[] data.
    /// </summary>
    /// <param name="data">Pdf data</param>
    public EditablePdfDocument(byte[] data)
        : this(CreateStreamFromByteArray(data), true)
    {
        ownsSourceStream = true;
    }

    /// <summary>
    /// Load encrypted pdf document from byte[] Data.
    /// </summary>
    /// <param name="data">Pdf data</param>
    /// <param name="password">Pdf Document Password</param>
    public EditablePdfDocument(byte[] data, string password)
        : this(CreateStreamFromByteArray(data), password)
    {
        Password = password;
        ownsSourceStream = true;
    }

    /// <summary>
    /// Load pdf document from stream
    /// </summary>
    /// <param name="stream">The stream to be loaded</param>
    /// <param name="closeStream">whether delete the stream after loaded</param>
    internal EditablePdfDocument(Stream stream, bool closeStream)
    {
        // outputStream is created before the null check; closeStream affects only the caller's
        // stream, which is disposed right after TrimTrailingZeros has copied it, while the
        // document works on the copy.
        outputStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        Stream inputStream = TrimTrailingZeros(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        Load(inputStream);
    }

    /// <summary>
    /// Same as the two-argument stream constructor, but stores the password so InitializeSecurity
    /// can check it inside Load.
    /// </summary>
    internal EditablePdfDocument(Stream stream, string password, bool closeStream)
    {
        outputStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        Stream internalStream = TrimTrailingZeros(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        // Must come before Load, because InitializeSecurity reads openPassword while loading.
        openPassword = password;
        Load(internalStream);
    }

    /// <summary>
    /// The caller's stream is left open; ownsSourceStream is set after Load and applies to the
    /// trimmed copy.
    /// </summary>
    public EditablePdfDocument(Stream stream)
    {
        outputStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        Stream internalStream = TrimTrailingZeros(stream);
        Load(internalStream);
        ownsSourceStream = true;
    }

    public EditablePdfDocument(Stream stream, string password)
    {
        outputStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        // A null password is rejected here, whereas the internal three-argument constructor passes
        // a null on and InitializeSecurity then treats it as an empty password.
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        openPassword = password;
        Stream internalStream = TrimTrailingZeros(stream);
        Load(internalStream);
    }

    #endregion

    #region Finalizer

    /// <summary>
    /// Runs only when Dispose5 did not suppress finalization; passing false skips the page
    /// renderers, which are managed objects that may already have been finalized.
    /// </summary>
    ~EditablePdfDocument()
    {
        ReleaseResources(false);
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Throws ArgumentNullException for a null path and ArgumentException for a file that does not
    /// exist; the returned stream is read-only in every branch.
    /// </summary>
    private static Stream CreateStreamFromFile(string filePath)
    {
        if (filePath == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        if (!File.Exists(filePath))
            throw new ArgumentException(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14));

        FileInfo fileInfo = new FileInfo(filePath);
        // A file with the read-only attribute is opened with OpenRead directly; other files are
        // opened for reading with FileShare.Read, falling back to OpenRead if that open throws
        // IOException.
        bool fileReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (fileReadOnly == true)
        {
            return fileInfo.OpenRead();
        }
        try
        {
            return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return fileInfo.OpenRead();
        }
    }

    private static Stream CreateStreamFromByteArray(byte[] data)
    {
        // A null array throws ArgumentNullException; otherwise the MemoryStream wraps the array,
        // which TrimTrailingZeros then copies.
        if (data != null)
            return new MemoryStream(data);
        else
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
    }

    /// <summary>
    /// Reads the whole stream from position 0 and returns a new MemoryStream holding everything up
    /// to the last non-zero byte, so zero padding at the end is not seen by parsing, saving or the
    /// signature length check.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] bytes = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(bytes, 0, bytes.Length);
        // Example: a 100-byte input whose last three bytes are zero stops the walk at index 96, so
        // dt gets 97 bytes.
        int index = bytes.Length - 1;
        while (bytes[index] == 0)
        {
            index--;
        }
        byte[] dt = new byte[index + 1];
        Array.Copy(bytes, dt, index + 1);
        // The new stream is writable and seekable, as Load and WriteToTargetFile require, and the
        // Write leaves it positioned at its end.
        MemoryStream ms = new MemoryStream();
        ms.Write(dt, 0, dt.Length);
        return ms;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Saves back into the document's own streams: incrementally into sourceStream when the
    /// conditions below hold, otherwise as a full save into outputStream.
    /// </summary>
    public void WriteToTargetFile()
    {
        sourceStream.Position = 0L;
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 10));
        }
        using (PdfStreamWriter writer = new PdfStreamWriter(sourceStream))
        {
            // Same test as Save except that stream writability replaces the version comparison:
            // the security state must match the loaded one, an encrypted file's encryptor must
            // report no encryption configured, and incremental updates must be enabled.
            bool incremental = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsEncryptionConfigured())
                && FileStructure.IncrementalUpdate
                && sourceStream.CanWrite;
            if (incremental)
            {
                writer.SetPosition(0L);
                Save(sourceStream);
                return;
            }
            Save(outputStream);
            if (string.IsNullOrEmpty(targetFilePath))
            {
                return;
            }
            using (FileStream fs = new FileStream(targetFilePath, FileMode.Open, FileAccess.Write))
            {
                int len = (int)sourceStream.Length;
                sourceStream.Position = 0L;
                byte[] bytes = new byte[len];
                sourceStream.Read(bytes, 0, len);
                fs.Write(bytes, 0, len);
                fs.Flush();
            }
        }
    }

    /// <summary>
    /// Creates an empty form, stores it in the catalog as an indirect entry and registers it with
    /// akse; an existing form is left untouched.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.PutEntry(PdfNamedAction.b("", 14), new IndirectObjectEntry((IProvider2)form));
            Catalog.akse(form);
        }
    }

    /// <summary>
    /// Replaces any cached attachments with an empty collection and passes it to the catalog
    /// through akso and aksh.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.akso();
        Catalog.aksh().rge(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached bookmarks with an empty collection and puts it into the catalog as an
    /// indirect entry.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.PutEntry(PdfNamedAction.b("", 3), new IndirectObjectEntry((IProvider2)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Save the finally document to stream.
    /// </summary>
    public override void Save(Stream stream)
    {
        // cnv runs before the mode is chosen. The incremental mode needs the current security
        // state to equal the loaded one, no encryption configured on an encrypted file,
        // incremental updates enabled, and the detected version equal to FileStructure.Version.
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            cnv();
            // Example: a file loaded unencrypted, with Security.Enabled still false and
            // FileStructure.Version unchanged, is appended to; enabling security or changing the
            // version leads to a full rewrite. Passing false keeps DetectVersion from turning
            // incremental updates off here.
            bool incremental = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsEncryptionConfigured())
                && FileStructure.IncrementalUpdate
                && DetectVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The untouched source bytes are written first and the new content after them;
                // savedIncrementally records that this path was taken.
                WriteOriginalBytes(writer);
                savedIncrementally = true;
                WriteContents(writer);
                return;
            }
            // Full rewrite: a new PdfFileWriter built from the current object count and encrypt
            // dictionary is passed to cng, and aeil is then called on CrossTable with this
            // document before writing.
            PdfFileWriter crossTable = CrossTable;
            cng(new PdfFileWriter(crossTable.ReadObjectCount(), crossTable.CreateEncryptDictionary()));
            CrossTable.aeil(this);
            try
            {
                WriteContents(writer);
            }
            finally
            {
                // The CrossTable kept in the local is passed back to cng even when WriteContents
                // throws.
                cng(crossTable);
            }
        }
    }

    /// <summary>
    /// Close Document
    /// </summary>
    public override void Dispose5()
    {
        // Releases page renderers and owned streams, then suppresses the finalizer since nothing
        // is left for it to do.
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Close Document
    /// </summary>
    public override void Close(bool IsClone)
    {
        // Clears the section collection before the base close, then disposes the document.
        m_sections = null;
        base.Close(IsClone);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares sourceStream, outputStream, the catalog
        // and all cached collections with this instance; releasing either one closes streams the
        // other still references.
        return MemberwiseClone();
    }

    #endregion

    #region Internal methods

    internal PageResources GetObjectLookup()
    {
        // Created on first request and reused for the document's lifetime.
        if (objectLookup == null)
        {
            objectLookup = new PageResources(this);
        }
        return objectLookup;
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        // The form is created only when there is at least one field; each field is then added with
        // its page through Fields.eup on FormWidgetRoot, which returns the form EnsureFormWidget
        // cached if it had been missing.
        if (fields.Count > 0 && FormWidgetRoot == null)
        {
            EnsureFormWidget();
        }
        int count = fields.Count;
        for (int index = 0; index < count; index++)
        {
            PdfField field = fields[index];
            FormWidgetRoot.Fields.eup(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase Page, List<PdfArray2> fields)
    {
        return Pages.Add(doc, Page, fields);
    }

    internal override PdfForm GetForm()
    {
        // FormWidgetRoot is read once to run its lazy lookup; if that yields no form,
        // EnsureFormWidget creates one, so the second read returns the cached form.
        PdfFormWidget formWidget = FormWidgetRoot as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureFormWidget();
        }
        return FormWidgetRoot;
    }

    internal override bool VerifySignature(string signatureName)
    {
        // Returns true only when the check through PdfStreamDecoder.oax passes and the byte range
        // ends exactly at the end of sourceStream. A null or empty name throws ArgumentException,
        // a form without fields throws ApplicationException, and an unknown name throws
        // ApplicationException with the name in the message.
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 19));
        }
        PdfFormWidget formWidget = (PdfFormWidget)FormWidgetRoot;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 19));
        }
        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 19), signatureName));
        }
        PdfObjectDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfObjectDictionary signature;
            // The signature value may be an indirect reference, resolved with GetOrCreateObject,
            // or a direct dictionary; any other value leaves signature null and the method returns
            // false.
            if (fieldDictionary.izy(PdfNamedAction.b("", 19)) is IndirectObjectEntry)
            {
                signature = (fieldDictionary.izy(PdfNamedAction.b("", 19)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            }
            else
            {
                signature = fieldDictionary.izy(PdfNamedAction.b("", 19)) as PdfObjectDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            PdfArray2 byteRange = signature.izy(PdfNamedAction.b("", 19)) as PdfArray2;
            // ReadSignedBytes joins the ranges named by the byte range array, throwing when a
            // range lies outside the stream.
            byte[] signedBytes = ReadSignedBytes(byteRange);
            bool valid = PdfStreamDecoder.oax(signature).__nef2d127de37b942baad06145(signedBytes);
            if (valid)
            {
                // Example: a byte range of 0 840 960 240 gives coveredLength 960 + 240 = 1200; a
                // 1200-byte source passes, while a 1500-byte source with 300 more bytes fails.
                int coveredLength = 0;
                if (byteRange.ItemCount() >= 2)
                {
                    int lastStart = (byteRange.akro(byteRange.ItemCount() - 2) as PdfNumber).IntValue();
                    int lastLength = (byteRange.akro(byteRange.ItemCount() - 1) as PdfNumber).IntValue();
                    coveredLength = lastStart + lastLength;
                }
                if (sourceStream.Length != coveredLength)
                {
                    valid = false;
                }
            }
            return valid;
        }
        catch (Exception)
        {
            // Any exception raised after the field is found, from the lookup, the byte reading or
            // the check, including the range error, is rethrown as ArgumentException carrying the
            // signature name.
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), signatureName));
        }
    }

    internal bool IsSignatureBroken(string signatureName)
    {
        // The inverse of VerifySignature, so its exceptions for bad names or absent fields reach
        // the caller unchanged.
        return !VerifySignature(signatureName);
    }

    internal bool HasSignedFields()
    {
        // Returns true as soon as a signature field's array of reference dictionaries holds one
        // whose resolved string matches the marker text; otherwise the result depends only on
        // whether the catalog's permissions dictionary contains a certain name. A form without
        // fields throws ApplicationException.
        PdfFormWidget formWidget = (PdfFormWidget)FormWidgetRoot;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 8));
        }
        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfObjectDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsName(PdfNamedAction.b("", 8)))
            {
                continue;
            }
            PdfArray2 references = PdfFileWriter.ResolveObject(fieldDictionary.izy(PdfNamedAction.b("", 8))) as PdfArray2;
            foreach (PdfObjectDictionary reference in references)
            {
                if (reference.ContainsName(PdfNamedAction.b("", 8))
                    && (PdfFileWriter.ResolveObject(reference.izy(PdfNamedAction.b("", 8))) as PdfString).GetText() == PdfNamedAction.b("", 8))
                {
                    return true;
                }
            }
        }
        PdfObjectDictionary permissions = PdfFileWriter.ResolveObject(Catalog.izy(PdfNamedAction.b("", 8))) as PdfObjectDictionary;
        if (permissions == null || !permissions.ContainsName(PdfNamedAction.b("", 8)))
        {
            return false;
        }
        return true;
    }

    internal void RemoveSignatureFields()
    {
        // Uses the same test as HasSignedFields to find signature fields, removes each matching
        // field from FieldsWidget, and then removes one name from the catalog's permissions
        // dictionary.
        PdfFormWidget formWidget = (PdfFormWidget)FormWidgetRoot;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 18));
        }
        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfObjectDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsName(PdfNamedAction.b("", 18)))
            {
                continue;
            }
            PdfArray2 references = PdfFileWriter.ResolveObject(fieldDictionary.izy(PdfNamedAction.b("", 18))) as PdfArray2;
            foreach (PdfObjectDictionary reference in references)
            {
                if (reference.ContainsName(PdfNamedAction.b("", 18))
                    && (PdfFileWriter.ResolveObject(reference.izy(PdfNamedAction.b("", 18))) as PdfString).GetText() == PdfNamedAction.b("", 18))
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }
        PdfObjectDictionary permissions = PdfFileWriter.ResolveObject(Catalog.izy(PdfNamedAction.b("", 18))) as PdfObjectDictionary;
        if (permissions.ContainsName(PdfNamedAction.b("", 18)))
        {
            permissions.RemoveName(PdfNamedAction.b("", 18));
        }
    }

    internal byte[] GetSignatureBytes(string signatureName)
    {
        // Returns null when no signature matches the name, when the value read into contents is a
        // PrimitiveStateHolder, or when decoding throws; otherwise the bytes produced through
        // PdfStreamDecoder.oax.
        PdfObjectDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] result;
        try
        {
            IEnabledState contents = signature.izy(PdfNamedAction.b("", 11));
            if (contents is PrimitiveStateHolder)
            {
                result = null;
            }
            else
            {
                result = PdfStreamDecoder.oax(signature).__n19581e27de7ced00ff1ce50b();
            }
        }
        catch
        {
            return null;
        }
        return result;
    }

    internal byte[] GetSignatureContents(string signatureName)
    {
        PdfObjectDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            // Unlike GetSignatureBytes, a failure to read the raw string bytes is thrown as
            // ArgumentException; an entry that is not a PdfString makes the cast yield null and
            // ends the same way.
            contents = (signature.izy(PdfNamedAction.b("", 11)) as PdfString).GetRawBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 11), signatureName));
        }
        return contents;
    }

    internal PdfObjectDictionary FindSignatureDictionary(string signatureName)
    {
        // The name and empty-form checks are those of VerifySignature. The first signature field
        // whose string entry equals signatureName wins; its signature value is returned resolved
        // if it is an indirect reference, as a dictionary otherwise, and null is returned when no
        // field matches.
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 16));
        }
        PdfFormWidget formWidget = (PdfFormWidget)FormWidgetRoot;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 16));
        }
        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfObjectDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null
                || fieldDictionary.izy(PdfNamedAction.b("", 16)) == null
                || !((fieldDictionary.izy(PdfNamedAction.b("", 16)) as PdfString).GetText() == signatureName))
            {
                continue;
            }
            if (fieldDictionary.izy(PdfNamedAction.b("", 16)) is IndirectObjectEntry)
            {
                return (fieldDictionary.izy(PdfNamedAction.b("", 16)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            }
            return fieldDictionary.izy(PdfNamedAction.b("", 16)) as PdfObjectDictionary;
        }
        return null;
    }

    internal void BuildPageIndex()
    {
        // Rebuilds the numbers array of the pageLabels dictionary from pageNumbers; the dictionary
        // is created in the catalog if absent, and the array is replaced on every call, so earlier
        // entries are dropped.
        PdfObjectDictionary pageLabels = Catalog.izy(PdfNamedAction.b("", 16)) as PdfObjectDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfObjectDictionary();
            Catalog.izx(PdfNamedAction.b("", 16), pageLabels);
        }
        PdfArray2 numbers = new PdfArray2();
        pageLabels.izx(PdfNamedAction.b("", 16), numbers);
        IEnabledState pagesEntry = Catalog.izy(PdfNamedAction.b("", 16));
        PdfObjectDictionary pages = CrossTable.WriteObject(pagesEntry) as PdfObjectDictionary;
        PdfArray2 kids = pages.izy(PdfNamedAction.b("", 16)) as PdfArray2;
        int startIndex = 0;
        // Each kid adds two entries: the running start index and the content of its PdfPageNumber,
        // a default one when the entry is null. Example: kids with 3 and 5 pages give 0, label A,
        // 3, label B, and startIndex ends at 8.
        for (int index = 0; index < kids.ItemCount(); index++)
        {
            PdfPageNumber pageNumber = pageNumbers[index];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(startIndex));
            IndirectObjectEntry kidReference = kids.akro(index) as IndirectObjectEntry;
            PdfObjectDictionary kid = CrossTable.WriteObject(kidReference) as PdfObjectDictionary;
            PdfArray2 kidPages = kid.izy(PdfNamedAction.b("", 16)) as PdfArray2;
            startIndex += kidPages.ItemCount();
            numbers.Add(((IProvider2)pageNumber).Content());
        }
    }

    internal PdfObjectDictionary GetPageTreeRoot()
    {
        // Resolves a dictionary from the catalog and reads an array from it; fields starts as an
        // empty array so that, when that array is absent or empty and the catalog holds the
        // fallback name, the catalog entry is resolved again and returned.
        DocumentCatalog catalog = Catalog;
        PdfObjectDictionary root = PdfFileWriter.ResolveObject(catalog.izy(PdfNamedAction.b("", 1))) as PdfObjectDictionary;
        PdfArray2 fields = new PdfArray2();
        if (root != null && root.ContainsName(PdfNamedAction.b("", 1)))
        {
            fields = root.izy(PdfNamedAction.b("", 1)) as PdfArray2;
        }
        if (catalog.ContainsName(PdfNamedAction.b("", 1)) && fields.ItemCount() == 0)
        {
            root = PdfFileWriter.ResolveObject(catalog.izy(PdfNamedAction.b("", 1))) as PdfObjectDictionary;
        }
        return root;
    }

    #endregion

    #region Private methods

    private void LoadFormFieldsFromPages()
    {
        // lookupForm is a throwaway whose FieldsWidget.atol yields a PdfField, or null, for each
        // annotation; nothing is scanned when page annotations are already initialized.
        PdfFormWidget lookupForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.AnnotationsInitialized)
        {
            return;
        }
        for (int index = 0; index < Pages.Count; index++)
        {
            if (!(Pages[index] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[index] as PdfPageWidget;
            foreach (PdfObjectDictionary annotation in page.TerminalAnnotation)
            {
                field = lookupForm.FieldsWidget.atol(annotation);
                if (field == null)
                {
                    continue;
                }
                // The real form is created on the first hit only; each found field's annotation
                // goes into its TerminalFields and the field into its FieldsWidget.
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.akse(form);
                }
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.atol(field);
            }
        }
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        // A field matches when its loaded Signature carries the name or when its dictionary's
        // string entry equals it; the first match in FieldsWidget order is returned, and null when
        // none matches.
        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfObjectDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (fieldDictionary != null
                && fieldDictionary.izy(PdfNamedAction.b("", 15)) != null
                && (fieldDictionary.izy(PdfNamedAction.b("", 15)) as PdfString).GetText() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    private byte[] ReadSignedBytes(PdfArray2 byteRange)
    {
        // All pairs are validated before anything is allocated: each start and length must be
        // non-negative and end within the stream, and the summed length may not exceed the stream
        // length, so a corrupt range cannot request an oversized buffer. An odd trailing element
        // is ignored.
        long streamLength = sourceStream.Length;
        long totalLength = 0;
        for (int index = 0; index < byteRange.ItemCount() / 2; index++)
        {
            int start = (byteRange.akro(2 * index) as PdfNumber).IntValue();
            int length = (byteRange.akro(2 * index + 1) as PdfNumber).IntValue();
            if (start < 0 || length < 0 || (long)start + length > streamLength)
            {
                throw new ArgumentException("The signature byte range lies outside the document.");
            }
            totalLength += length;
            if (totalLength > streamLength)
            {
                throw new ArgumentException("The signature byte range lies outside the document.");
            }
        }
        // Ranges are copied back to back in array order. Example: 0 840 960 240 over a 1200-byte
        // stream yields 1080 bytes, source bytes 0 to 839 followed by 960 to 1199.
        byte[] buffer = new byte[totalLength];
        int offset = 0;
        for (int index = 0; index < byteRange.ItemCount() / 2; index++)
        {
            ReadSourceBytes(buffer, (byteRange.akro(2 * index) as PdfNumber).IntValue(), offset, (byteRange.akro(2 * index + 1) as PdfNumber).IntValue());
            offset += (byteRange.akro(2 * index + 1) as PdfNumber).IntValue();
        }
        return buffer;
    }

    private int ReadSourceBytes(byte[] buffer, int position, int offset, int count)
    {
        // Saves and restores the stream position so these reads do not disturb other users of
        // sourceStream.
        long savedPosition = sourceStream.Position;
        sourceStream.Seek(position, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, offset, count);
        sourceStream.Seek(savedPosition, SeekOrigin.Begin);
        return read;
    }

    private void ReleaseResources(bool disposing)
    {
        // The flag is set before any work, so a failure part way through is not retried. Page
        // renderers are disposed only when disposing is true, sourceStream is closed only when
        // this document owns it, and outputStream is closed whenever present.
        if (disposed)
        {
            return;
        }
        disposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int index = 0; index < Pages.Count; index++)
            {
                PdfPageBase page = Pages[index];
                PageRenderer2 renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        if (ownsSourceStream && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }
        if (outputStream != null)
        {
            outputStream.Close();
            outputStream = null;
        }
        sourceStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    private void Load(Stream stream)
    {
        // Requires a readable, seekable stream and fixes the setup order: an object collection and
        // sections, then the PdfFileWriter over the stream, then security, the catalog, document
        // information, version and tagged state.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        }
        sourceStream = stream;
        ReferenceCollection objects = new ReferenceCollection();
        cng(objects);
        m_sections = new PdfSectionCollection(this);
        PdfFileWriter fileWriter = new PdfFileWriter(stream, this);
        // When the cross-reference table read from the file is not valid, CrossRefReader scans the
        // stream for object offsets, and those replace the table's entries before the writer is
        // passed to cng.
        if (!fileWriter.GetCrossRefTable().IsValid)
        {
            CrossRefReader reader = new CrossRefReader(stream, fileWriter.GetCrossRefTable());
            Dictionary<long, CrossReferenceTable2.XRefEntry> offsets = reader.ReadObjectOffsets();
            fileWriter.GetCrossRefTable().ReplaceEntries(offsets, fileWriter);
        }
        cng(fileWriter);
        // Security comes before CreateCatalog so the cross table has the encryption info before
        // the catalog is built; SyncDocumentInformation and ReadFileVersion both read Catalog and
        // so must follow it.
        isEncrypted = InitializeSecurity();
        cng(CreateCatalog());
        SyncDocumentInformation();
        ReadFileVersion();
        ReadTaggedState();
        if (Catalog.ContainsName(PdfNamedAction.b("", 7)))
        {
            IEnabledState entry = Catalog.izy(PdfNamedAction.b("", 7));
            if (entry is PdfActionState && (entry as PdfActionState).Enabled())
            {
                OnCatalogStateEnabled();
            }
        }
    }

    private void OnCatalogStateEnabled()
    {
    }

    private void ReadTaggedState()
    {
        // Sets FileStructure.TaggedPdf from the state value of a dictionary taken from the
        // trailer; without that dictionary or name, TaggedPdf keeps its current value.
        PdfObjectDictionary markInfo = CrossTable.Trailer().izy(PdfNamedAction.b("", 19)) as PdfObjectDictionary;
        if (markInfo != null && markInfo.ContainsName(PdfNamedAction.b("", 19)))
        {
            PdfActionState marked = markInfo.izy(PdfNamedAction.b("", 19)) as PdfActionState;
            FileStructure.TaggedPdf = marked.Enabled();
        }
    }

    private void ReadFileVersion()
    {
        // LoadFile is true only while the version is read, and passing true lets DetectVersion
        // turn off incremental updates in its Version1_2 branch.
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion DetectVersion(bool disableIncrementalUpdate)
    {
        // Reads the first token of sourceStream as the header; a header without the expected
        // prefix, or with no following token, yields the Version1_5 default. When the catalog
        // holds a version name, it replaces the header token whenever the header sorts before it,
        // so the one that sorts later is used.
        PdfVersion version = PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(sourceStream);
        reader.SetStreamPosition(0L);
        string header = reader.ReadToken();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsName(PdfNamedAction.b("", 14)))
        {
            IEnabledState versionEntry = Catalog.izy(PdfNamedAction.b("", 14));
            if (versionEntry is IndirectObjectEntry)
            {
                versionEntry = (versionEntry as IndirectObjectEntry).GetOrCreateObject();
            }
            catalogVersion = PdfNamedAction.b("", 14) + (versionEntry as PdfName).Encoded();
        }
        if (!header.StartsWith(PdfNamedAction.b("", 14)))
        {
            return version;
        }
        header = reader.ReadToken();
        if (header == null)
        {
            return version;
        }
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        // Tokens that match none of these branches also keep Version1_5.
        if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_2;
            // Only ReadFileVersion passes true, so this branch disables incremental saves at load
            // time; Save passes false and leaves the setting alone.
            if (disableIncrementalUpdate)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private DocumentCatalog CreateCatalog()
    {
        // The trailer is wrapped in a DocumentCatalog, ReplacePrimitive is called with the trailer
        // and the wrapper, and DetectAutoRefresh then inspects the wrapper.
        DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.Trailer());
        PdfObjects.ReplacePrimitive(CrossTable.Trailer(), catalog);
        DetectAutoRefresh(catalog);
        return catalog;
    }

    private void DetectAutoRefresh(PdfObjectDictionary catalog)
    {
        // Two checks, each accepting the entry as an indirect reference, resolved with
        // GetOrCreateObject, or as a direct dictionary; AutoRefresh becomes true when the inner
        // dictionary contains any of the tested names, and the second check is skipped once it is
        // true or when its entry is absent.
        if (catalog.ContainsName(PdfNamedAction.b("", 11)))
        {
            if (catalog.izy(PdfNamedAction.b("", 11)) is IndirectObjectEntry)
            {
                IndirectObjectEntry reference = catalog.izy(PdfNamedAction.b("", 11)) as IndirectObjectEntry;
                PdfObjectDictionary entry = reference.GetOrCreateObject() as PdfObjectDictionary;
                if (entry != null && entry.ContainsName(PdfNamedAction.b("", 11)))
                {
                    AutoRefresh = true;
                }
            }
            else if (catalog.izy(PdfNamedAction.b("", 11)) is PdfObjectDictionary)
            {
                PdfObjectDictionary entry = catalog.izy(PdfNamedAction.b("", 11)) as PdfObjectDictionary;
                if (entry.ContainsName(PdfNamedAction.b("", 11)))
                {
                    AutoRefresh = true;
                }
                else if (entry.ContainsName(PdfNamedAction.b("", 11)))
                {
                    AutoRefresh = true;
                }
            }
        }
        if (AutoRefresh || !catalog.ContainsName(PdfNamedAction.b("", 11)))
        {
            return;
        }
        if (catalog.izy(PdfNamedAction.b("", 11)) is IndirectObjectEntry)
        {
            IndirectObjectEntry reference = catalog.izy(PdfNamedAction.b("", 11)) as IndirectObjectEntry;
            PdfObjectDictionary entry = reference.GetOrCreateObject() as PdfObjectDictionary;
            if (entry != null
                && (entry.ContainsName(PdfNamedAction.b("", 11)) || entry.ContainsName(PdfNamedAction.b("", 11))))
            {
                AutoRefresh = true;
            }
        }
        else if (catalog.izy(PdfNamedAction.b("", 11)) is PdfObjectDictionary)
        {
            PdfObjectDictionary entry = catalog.izy(PdfNamedAction.b("", 11)) as PdfObjectDictionary;
            if (entry.ContainsName(PdfNamedAction.b("", 11)) || entry.ContainsName(PdfNamedAction.b("", 11)))
            {
                AutoRefresh = true;
            }
        }
    }

    private void SyncDocumentInformation()
    {
        PdfObjectDictionary information = null;
        // Resolves the information dictionary from the trailer; a direct value is wrapped in a new
        // IndirectObjectEntry to resolve it, and the result is added to CrossTable.GetPdfObjects
        // with AddPrimitive.
        IEnabledState infoEntry = CrossTable.GetOrCreateTrailer().izy(PdfNamedAction.b("", 16));
        if (infoEntry != null)
        {
            if (infoEntry is IndirectObjectEntry)
            {
                information = PdfFileWriter.ResolveObject(infoEntry) as PdfObjectDictionary;
            }
            else
            {
                IndirectObjectEntry reference = new IndirectObjectEntry(infoEntry);
                information = PdfFileWriter.ResolveObject(reference) as PdfObjectDictionary;
                if (information != null)
                {
                    CrossTable.GetPdfObjects().AddPrimitive(information);
                }
            }
        }
        // For encrypted documents with XMP metadata only, each information entry that is present
        // is overwritten by the matching schema value when that value is non-empty and differs;
        // absent entries are not added.
        if (information != null && isEncrypted && Catalog.aksn() != null)
        {
            XmpMetadata metadata = Catalog.aksn();
            if (information.ContainsName(PdfNamedAction.b("", 16))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ahtw() != string.Empty
                && metadata.PDFSchema.ahtw() != (information.izy(PdfNamedAction.b("", 16)) as PdfString).GetText())
            {
                information.izx(PdfNamedAction.b("", 16), new PdfString(metadata.PDFSchema.ahtw()));
            }
            if (information.ContainsName(PdfNamedAction.b("", 16))
                && metadata.DublinCoreSchema.oan().afwm() != null
                && metadata.DublinCoreSchema.oan().afwm()[0] != string.Empty
                && metadata.DublinCoreSchema.oan().afwm()[0] != (information.izy(PdfNamedAction.b("", 16)) as PdfString).GetText())
            {
                information.izx(PdfNamedAction.b("", 16), new PdfString(metadata.DublinCoreSchema.oan().afwm()[0]));
            }
            if (information.ContainsName(PdfNamedAction.b("", 16))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.oav().akpj() != string.Empty
                && metadata.DublinCoreSchema.oav().akpj() != (information.izy(PdfNamedAction.b("", 16)) as PdfString).GetText())
            {
                information.izx(PdfNamedAction.b("", 16), new PdfString(metadata.DublinCoreSchema.oav().akpj()));
            }
            if (information.ContainsName(PdfNamedAction.b("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.akpc() != string.Empty
                && metadata.BasicSchema.akpc() != (information.izy(PdfNamedAction.b("", 16)) as PdfString).GetText())
            {
                information.izx(PdfNamedAction.b("", 16), new PdfString(metadata.BasicSchema.akpc()));
            }
            // Dates are compared by their default ToString form but written with the format string
            // passed to ToString.
            if (information.ContainsName(PdfNamedAction.b("", 16)) && metadata.BasicSchema != null)
            {
                DateTime createDate = metadata.BasicSchema.akpd();
                if (createDate.ToString() != string.Empty
                    && createDate.ToString() != (information.izy(PdfNamedAction.b("", 16)) as PdfString).GetText())
                {
                    DateTime value = metadata.BasicSchema.akpd();
                    information.izx(PdfNamedAction.b("", 16), new PdfString(value.ToString(PdfNamedAction.b("", 16))));
                }
            }
            if (information.ContainsName(PdfNamedAction.b("", 16)) && metadata.BasicSchema != null)
            {
                DateTime modifyDate = metadata.BasicSchema.akpf();
                if (modifyDate.ToString() != string.Empty
                    && modifyDate.ToString() != (information.izy(PdfNamedAction.b("", 16)) as PdfString).GetText())
                {
                    DateTime value = metadata.BasicSchema.akpf();
                    information.izx(PdfNamedAction.b("", 16), new PdfString(value.ToString(PdfNamedAction.b("", 16))));
                }
            }
        }
        if (information != null)
        {
            // The wrapper is stored in documentInformation, so the DocumentInformation getter
            // returns it without another lookup, and ReplacePrimitive is called with the raw
            // dictionary and the wrapper's content.
            documentInformation = new PdfDocumentInformation(information, Catalog);
            PdfObjects.ReplacePrimitive(information, ((IProvider2)documentInformation).Content());
        }
    }

    private bool InitializeSecurity()
    {
        // Returns false when the cross table has no encrypt dictionary. Otherwise the trailer must
        // hold an identifier array, whose first string is used with openPassword in the
        // user-password check; an absent array or a failed check throws PdfDocumentException.
        bool encrypted = false;
        PdfObjectDictionary trailer = CrossTable.GetOrCreateTrailer();
        PdfObjectDictionary encryptDictionary = CrossTable.CreateEncryptDictionary();
        if (encryptDictionary == null)
        {
            return encrypted;
        }
        // A document opened without a password is checked against the empty string.
        if (openPassword == null)
        {
            openPassword = string.Empty;
        }
        IEnabledState identifierEntry = trailer.izy(PdfNamedAction.b("", 10));
        if (identifierEntry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 10));
        }
        PdfArray2 identifiers = identifierEntry as PdfArray2;
        PdfString documentId = identifiers.akro(0) as PdfString;
        encrypted = true;
        PdfStandardSecurity standardSecurity = new PdfStandardSecurity();
        if (encryptDictionary.ContainsName(PdfNamedAction.b("", 10)))
        {
            standardSecurity.SetEncryptionActive((encryptDictionary.izy(PdfNamedAction.b("", 10)) as PdfActionState).Enabled());
        }
        standardSecurity.LoadEncryptDictionary(encryptDictionary);
        if (!standardSecurity.CheckUserPassword(openPassword, documentId))
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 10));
        }
        // After the password check the encrypt dictionary is detached, and the standard security
        // is wrapped in a PdfSecurity passed to cng, set on the cross table, and flagged with
        // SetKeyRebuildPending.
        encryptDictionary.SetIsAttached(false);
        LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
        security.Encryptor = standardSecurity;
        cng(security);
        CrossTable.SetEncryptionInfo(standardSecurity);
        standardSecurity.SetKeyRebuildPending(encrypted);
        return encrypted;
    }

    private PdfObjectDictionary GetAttachmentsDictionary()
    {
        // The as cast yields null when the resolved catalog value is not a dictionary, which makes
        // Attachments fall back to CreateAttachments.
        DocumentCatalog catalog = Catalog;
        return PdfFileWriter.ResolveObject(catalog.izy(PdfNamedAction.b("", 17))) as PdfObjectDictionary;
    }

    private void WriteContents(PdfStreamWriter writer)
    {
        // The writer is first given the document; the page-label index is rebuilt only when
        // StartPage was assigned, and before CrossTable.WriteDocument so the new numbers are
        // written; an ElementEventArgs for the writer is passed to cng last.
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (pageNumbersChanged)
        {
            BuildPageIndex();
        }
        CrossTable.WriteDocument(writer);
        ElementEventArgs args = new ElementEventArgs(writer);
        cng(args);
    }

    private void WriteOriginalBytes(PdfStreamWriter writer)
    {
        // Copies the whole trimmed source into the writer, so an incremental save begins with the
        // loaded file byte for byte.
        long length = sourceStream.Length;
        byte[] bytes = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(bytes, 0, (int)length);
        writer.WriteBytes(bytes);
    }

    #endregion
}
