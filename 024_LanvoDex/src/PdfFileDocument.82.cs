/*
 * Loads an existing PDF from a path, a byte array or a stream, and exposes its form, bookmarks,
 * attachments, document information and conformance level as views built on demand over the parsed
 * catalog. Every constructor ends in LoadStream, which sets the trailer and parser, checks
 * encryption with the given password, wraps the catalog, imports XMP metadata and reads the header
 * version and tagged flag. Later members depend on the catalog and cross table set in that step.
 * Save either appends an incremental update after the original bytes or rewrites everything
 * through a fresh parser. SaveChanges writes the result back into the loaded stream and, for
 * path-opened documents, into the file.
 */
using LanvoDex;
using LanvoDex.Xmp;
using LanvoDex.Bookmarks;
using LanvoDex.Security;
using LanvoDex.Attachments;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Fields;
using LanvoDex.Widget;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Actions;

using System;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Set only by the stream-and-password constructor; CheckEncryption uses an empty string when
    /// it is null.
    /// </summary>
    private string encryptionPassword;
    /// <summary>
    /// Source the document was parsed from, read again by ReadVersion and WriteOriginalData and
    /// written by SaveChanges; Dispose closes it only when ownsFile is set.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Result of CheckEncryption; Save compares it with Security.Enabled to decide whether an
    /// incremental save is still possible.
    /// </summary>
    private bool encrypted;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Set by the path and buffer constructors only after the chained constructor has finished
    /// loading.
    /// </summary>
    private bool ownsFile;
    /// <summary>
    /// Guards Dispose(bool), which both the finalizer and Close can reach, so cleanup runs once.
    /// </summary>
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Scratch target that SaveChanges saves into before it writes the real stream.
    /// </summary>
    private MemoryStream memoryStream = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string password;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter so WriteDocument rebuilds page labels only when some were
    /// assigned.
    /// </summary>
    private bool pageNumbersSet;
    /// <summary>
    /// Raised by CheckForModification during load; nothing in this class resets it.
    /// </summary>
    private bool isModified;
    /// <summary>
    /// Set only by the path constructors; SaveChanges copies the saved stream to this file when it
    /// is non-empty.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Cached result of ConformanceLevel; a value of None is recomputed on every read.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    #endregion

    #region Attribute
    /// <summary>
    /// Gets or sets a value indicating whether the loaded document was modified.
    /// </summary>
    internal bool IsModified
    {
        get
        {
            return isModified;
        }
        set
        {
            isModified = value;
        }
    }

    /// <summary>
    /// Gets or sets the page number.
    /// </summary>
    /// <value>The page number.</value>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            // Each assignment appends to pageNumbers, creating the collection on first use, and
            // flags labels for rewriting; the getter reads the separate pageNumber field, which
            // this setter does not touch.
            if (pageNumbers == null)
            {
               pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersSet = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the password of the document.
    /// </summary>
    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    /// <summary>
    /// Gets the attachments.
    /// </summary>
    /// <value>The attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // When the catalog has no names dictionary the field stays null, this getter returns
            // null, and the lookup is retried on the next read; CreateAttachments builds an empty
            // collection instead.
            if (attachments == null)
            {
                PdfDictionary names = GetNamesDictionary();
                if (names != null)
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    // Registers the collection with the catalog so later changes to it are part of
                    // the catalog that gets saved.
                    Catalog.SetAttachments(attachments);
                }
            }
            
            return attachments;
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
            // Any stored value other than GrayScale or CMYK reads back as RGB, including the
            // field's default before any assignment.
            if (colorSpace == PdfColorSpace.GrayScale)
                return PdfColorSpace.GrayScale;
            if (colorSpace == PdfColorSpace.CMYK)
                return PdfColorSpace.CMYK;
            return PdfColorSpace.RGB;
        }
        set
        {
            // Values outside the three supported spaces are stored as RGB, so the getter and
            // setter agree.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }
    /// <summary>
    /// Gets the form in loaded document, used to retrieve form data.
    /// </summary>
    /// <value>The form.</value>
    public override PdfForm Form
    {
        get
        {
            // Built once from the catalog's form dictionary; without one this returns null and
            // creates nothing, leaving creation to AddFormWidget or GetForm.
            if (form == null)
            {
                PdfDictionary dic = GetFormDictionary();
                if (dic != null)
                {
                    form = new PdfFormWidget(dic, CrossTable);
                    Catalog.SetForm(form);
                    // Once the form exists, every page that is a PdfPageWidget gets InitWidget,
                    // reached through the form's cross table's document, unless widget
                    // initialisation is suppressed globally.
                    if (!PdfPageBase.SuppressWidgetInit)
                    {
                        for (int i = 0; i < (form.CrossTable.Document as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((form.CrossTable.Document as PdfFileDocument).Pages[i] is PdfPageWidget)
                                ((form.CrossTable.Document as PdfFileDocument).Pages[i] as PdfPageWidget).InitWidget();
                        }
                    }
                }
            }
            return form;
        }
    }
    /// <summary>
    /// Gets the bookmark collection of this PDF document.
    /// </summary>
    /// <value>The bookmarks.</value>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing Outlines entry is wrapped once and cached; otherwise CreateBookmarks
            // runs, so merely reading this property on a document without an outline adds an
            // Outlines entry to the catalog.
            if (Catalog.ContainsKey("Outlines") && bookmarks == null)
            {
                PdfDictionary bookmarkDic = PdfParser.Dereference(Catalog.GetValue("Outlines")) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(bookmarkDic, CrossTable);
                bookmarks.RestoreBookmarkDestinationHash();
            }
            if (bookmarks == null)
            {
                bookmarks = CreateBookmarks();
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Gets the conformance level.
    /// </summary>
    /// <value>The conformance level.</value>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Only a non-None result is cached; a document found to be None is scanned again on
            // the next read.
            if (this.conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            PdfArray o = Catalog.GetValue("OutputIntents") as PdfArray;
            if (o != null)
            {
                // Entries that are not dictionaries are skipped; the first entry whose S name
                // matches sets the level and ends the loop.
                for (int i = 0; i < o.Count; i++)
                {
                    PdfDictionary output = o.GetElement(i) as PdfDictionary;
                    if (output == null)
                        continue;
                    PdfName s = output.GetValue("S") as PdfName;
                    if (s.Value == PdfNamedAction.b("", 0))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second level also needs a matching entry in the document information
                    // dictionary, so the same S name alone is not enough.
                    if (s.Value == PdfNamedAction.b("", 0) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 0)))
                    {
                        PdfString version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 0)) as PdfString;
                        if (version.Value == PdfNamedAction.b("", 0))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The non-short-circuit OR evaluates both sides; the XMP check runs when there are no
            // output intents or when they suggested Pdf_A1B. If an intent matched Pdf_A1B but no
            // XMP node confirms it, the level is reset to None, while a Pdf_X1A2001 result from
            // the intents skips this block and is kept.
            if (o == null | this.conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                bool containsXmlData = false;
                string xmpID = PdfNamedAction.b("", 0);
                string conformanceC = PdfNamedAction.b("", 0);
                XmlElement rdf = DocumentInformation.XmpMetadata.Xmpmeta;
                // Searches only two levels below the xmpmeta element: its children and their
                // children.
                foreach (XmlNode childNode in rdf.ChildNodes)
                {
                    foreach (XmlNode child in childNode.ChildNodes)
                    {
                        // Two layouts are accepted: the part and conformance values as attributes
                        // of a node, or as child elements of a node that declares the pdfaSchema
                        // namespace.
                        XmlAttribute partRef = child.Attributes[xmpID];
                        XmlAttribute conformanceRef = child.Attributes[conformanceC];

                        if (partRef != null && conformanceRef != null
                            && partRef.Value == PdfNamedAction.b("", 0)
                            && conformanceRef.Value == PdfNamedAction.b("", 0))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            containsXmlData = true;
                            break;
                        }
                        if (child.InnerXml.Contains("xmlns:pdfaSchema")
                            && child[xmpID].InnerText == PdfNamedAction.b("", 0)
                            && child[conformanceC].InnerText == PdfNamedAction.b("", 0))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            containsXmlData = true;
                            break;
                        }
                    }
                    // The inner break only leaves the inner loop; this flag stops the outer one.
                    if (containsXmlData == true)
                        break;
                }
                if (!containsXmlData)
                    this.conformanceLevel = PdfConformanceLevel.None;
            }

            return conformanceLevel;
        }
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Usually already set by ImportXmpMetadata during load; otherwise it is read from the
            // trailer, falling back to the base class's information when that entry is missing or
            // not a dictionary.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary info = PdfParser.Dereference(trailer.GetValue(PdfNamedAction.b("", 8))) as PdfDictionary;
                if (info != null)
                    documentInformation = new PdfDocumentInformation(info, Catalog);
                else
                    documentInformation = base.DocumentInformation;
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the loaded document is encrypted.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return encrypted; }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="path">Path to the file used to open the document.</param>
    public PdfFileDocument(string path)
        : this(GetFileStream(path) )
    {
        // The chained stream constructor has already copied the file into memory and disposed the
        // file stream, so this flag governs the in-memory copy.
        ownsFile = true;
        this.filePath = path;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="path">Path to the file used to open the document.</param>
    /// <param name="password">The user's password used to open the document.</param>
    public PdfFileDocument(string path, string password)
        : this(GetFileStream(path), password)
    {
        // This chain goes through the stream-and-password constructor, which loads the file stream
        // directly without the in-memory copy.
        ownsFile = true;
        Password = password;
        this.filePath = path;
    }
    /// <summary>Initializes a new instance of the <see cref="PdfFileDocument" /> class.</summary>
    public PdfFileDocument(byte[] buffer)
        : this(GetFileStream(buffer))
    {
        // The buffer is wrapped in a MemoryStream and then copied again by the stream constructor.
        ownsFile = true;
    }

    /// <summary>Initializes a new instance of the <see cref="PdfFileDocument" /> class.</summary>
    public PdfFileDocument(byte[] buffer, string password)
        : this(GetFileStream(buffer), password)
    {
        // Password is assigned after LoadStream has already run its check with the password passed
        // down the chain.
        Password = password;
        ownsFile = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="stream">Stream to load the document from.</param>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // GetTrueStream replaces the caller's stream with a trimmed in-memory copy and disposes
        // the original, so the caller's stream cannot be used afterwards.
        Stream stream1 = GetTrueStream(stream);

        LoadStream(stream1);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="stream">Stream to open document from.</param>
    /// <param name="password">Password to access the documnet with.</param>
    public PdfFileDocument(Stream stream, string password)
    {
        // A null stream or a null password both throw ArgumentNullException naming the stream; a
        // valid pair loads the caller's stream as given, untrimmed.
        if (stream != null)
        {
            if (password != null)
            {
                this.encryptionPassword = password;
                LoadStream(stream);
                return;
            }
        }
        throw new ArgumentNullException("stream");
    }

    ~PdfFileDocument()
    {
        // The disposing flag is not consulted, so finalization does the same cleanup as an
        // explicit Dispose.
        Dispose(false);
    }
    #endregion

    #region ToolMethod

    private static Stream GetFileStream(string filepath)
    {
        if (filepath == null)
        {
            throw new ArgumentNullException("filepath");
        }
        if (File.Exists(filepath))
        {
            FileInfo info = new FileInfo(filepath);
            // Read-only files are opened only for reading; others are tried for read/write with
            // read sharing, falling back to read-only when that open raises IOException.
            bool flag = (info.Attributes & FileAttributes.ReadOnly) != 0;
            if (flag)
            {
                return info.OpenRead();
            }

            try
            {
                return info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                return info.OpenRead();
            }
        }
        else
        {
            // A missing file fails here, before any parsing starts.
            throw new ArgumentException("File not found", "filepath");
        }
    }

    private static Stream GetFileStream(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("fileBuffer");
        }
        // The buffer is wrapped, not copied; the stream constructor makes the copy.
        return new MemoryStream(buffer);
    }

    /// <summary>
    /// Copies the document stream into memory without its trailing zero bytes.
    /// </summary>
    private Stream GetTrueStream(Stream source)
    {
        // The whole source is read with one Read call into a buffer sized to its length, starting
        // from position zero.
        byte[] buffer = new byte[source.Length];
        source.Position = 0L;
        source.Read(buffer, 0, buffer.Length);
        // Walks back from the last byte over zero bytes; for a 10-byte buffer ending in two zeros,
        // index stops at 7 and 8 bytes are kept.
        int index = buffer.Length - 1;
        while (buffer[index] == 0)
        {
            index--;
        }
        byte[] data = new byte[index + 1];
        Array.Copy(buffer, data, index + 1);
        MemoryStream result = new MemoryStream();
        result.Write(data, 0, data.Length);
        // The source is disposed here, so the document owns only the returned copy.
        source.Dispose();
        return result;
    }

    private void LoadStream(Stream stream)
    {
        // Parsing and later rereads need random access, so non-seekable or unreadable streams are
        // rejected up front.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
        }
        this.stream = stream;
        PdfTrailer trailer = new PdfTrailer();
        // The trailer and section collection must exist before the parser is attached to this
        // document.
        SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfParser parser = new PdfParser(stream);
        parser.SetDocument(this);
        SetCrossTable(parser);
        // CheckEncryption installs the encryptor on the cross table before CreateCatalog and
        // ImportXmpMetadata read further objects.
        encrypted = CheckEncryption();
        SetCatalog(CreateCatalog());
        // Needs the catalog set on the line above because it reads Catalog.Metadata.
        ImportXmpMetadata();
        ReadVersion();
        ReadTaggedPdf();
    }

    private void ReadTaggedPdf()
    {
        // Reads a boolean from a dictionary in the catalog; when either is absent,
        // FileStructure.TaggedPdf keeps its default.
        PdfDictionary markInfo = CrossTable.DocumentCatalog.GetValue(PdfNamedAction.b("", 6)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 6)))
        {
            PdfBooleanValue marked = markInfo.GetValue(PdfNamedAction.b("", 6)) as PdfBooleanValue;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadVersion()
    {
        PdfStreamReader reader = new PdfStreamReader(stream);
        // Rewinds the shared stream, because the parser may have left it anywhere.
        reader.Position = 0L;
        string header = reader.ReadToken();
        // A first token without the expected prefix leaves the version unchanged.
        if (!header.StartsWith(PdfNamedAction.b("", 17)))
        {
            return;
        }
        string version = reader.ReadToken();
        if (version == null)
        {
            return;
        }
        // Tokens matching none of the branches leave FileStructure.Version as it was.
        if (version == PdfNamedAction.b("", 17))
        {
            FileStructure.Version = PdfVersion.Version1_4;
        }
        else if (version == PdfNamedAction.b("", 17))
        {
            FileStructure.Version = PdfVersion.Version1_0;
        }
        else if (version == PdfNamedAction.b("", 17))
        {
            FileStructure.Version = PdfVersion.Version1_1;
        }
        else if (version == PdfNamedAction.b("", 17))
        {
            FileStructure.Version = PdfVersion.Version1_2;
            // This version also turns off incremental updates, so Save and SaveChanges rewrite the
            // whole file for it.
            FileStructure.IncrementalUpdate = false;
        }
        else if (version == PdfNamedAction.b("", 17))
        {
            FileStructure.Version = PdfVersion.Version1_3;
        }
        else if (version == PdfNamedAction.b("", 17))
        {
            FileStructure.Version = PdfVersion.Version1_5;
        }
        else if (version == PdfNamedAction.b("", 17))
        {
            FileStructure.Version = PdfVersion.Version1_6;
        }
    }

    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        // Registers the wrapper in place of the parsed catalog dictionary, so the catalog is
        // handled as a PdfCatalog from here on.
        PdfObjects.ReplaceObject(CrossTable.DocumentCatalog, catalog);
        CheckForModification(catalog);
        return catalog;
    }

    /// <summary>
    /// The catalog entry may be an indirect reference or a direct dictionary; both paths apply the
    /// same two-key test, and a missing entry leaves IsModified unchanged.
    /// </summary>
    private void CheckForModification(PdfDictionary catalog)
    {
        if (!catalog.ContainsKey(PdfNamedAction.b("", 3)))
        {
            return;
        }
        if (catalog.GetValue(PdfNamedAction.b("", 3)) is PdfReference)
        {
            PdfReference reference = catalog.GetValue(PdfNamedAction.b("", 3)) as PdfReference;
            PdfDictionary dictionary = reference.Object as PdfDictionary;
            if (dictionary != null
                && (dictionary.ContainsKey(PdfNamedAction.b("", 3)) || dictionary.ContainsKey(PdfNamedAction.b("", 3))))
            {
                IsModified = true;
            }
        }
        else if (catalog.GetValue(PdfNamedAction.b("", 3)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 3)) as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.b("", 3)) || dictionary.ContainsKey(PdfNamedAction.b("", 3)))
            {
                IsModified = true;
            }
        }
    }

    private void ImportXmpMetadata()
    {
        PdfDictionary info = null;
        PdfObject infoObject = CrossTable.Trailer.GetValue(PdfNamedAction.b("", 0));
        if (infoObject != null)
        {
            // The trailer entry is wrapped in a new PdfReference before dereferencing, so it is
            // resolved through PdfParser.Dereference.
            info = PdfParser.Dereference(new PdfReference(infoObject)) as PdfDictionary;
        }
        // XMP values are copied into the information dictionary only for encrypted documents with
        // catalog metadata, and only into keys the dictionary already has, when the XMP value is
        // non-empty and differs.
        if (info != null && encrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;
            if (info.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).Value)
            {
                info.SetItem(PdfNamedAction.b("", 0), new PdfString(metadata.PDFSchema.Producer));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).Value)
            {
                info.SetItem(PdfNamedAction.b("", 0), new PdfString(metadata.DublinCoreSchema.Creator.Items[0]));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).Value)
            {
                info.SetItem(PdfNamedAction.b("", 0), new PdfString(metadata.DublinCoreSchema.Title.DefaultText));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).Value)
            {
                info.SetItem(PdfNamedAction.b("", 0), new PdfString(metadata.BasicSchema.CreatorTool));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).Value)
            {
                // Dates are compared by their default ToString text but written with an explicit
                // format string.
                info.SetItem(PdfNamedAction.b("", 0), new PdfString(metadata.BasicSchema.CreateDate.ToString(PdfNamedAction.b("", 0))));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).Value)
            {
                info.SetItem(PdfNamedAction.b("", 0), new PdfString(metadata.BasicSchema.ModifyDate.ToString(PdfNamedAction.b("", 0))));
            }
        }
        if (info != null)
        {
            // Caching here means the DocumentInformation getter does not reread the trailer for
            // documents that have an information dictionary.
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReplaceObject(info, ((IPdfElement)documentInformation).Element);
        }
    }

    private bool CheckEncryption()
    {
        bool isEncrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptionDictionary = CrossTable.EncryptionDictionary;
        // Encryption is assumed to apply unless the encryption dictionary carries a boolean entry
        // that turns it off.
        bool encryptDocument = true;
        if (encryptionDictionary != null && encryptionDictionary.ContainsKey(PdfNamedAction.b("", 16)))
        {
            encryptDocument = (encryptionDictionary.GetValue(PdfNamedAction.b("", 16)) as PdfBooleanValue).Value;
        }
        if (encryptionDictionary != null && encryptDocument)
        {
            if (encryptionPassword == null)
            {
                encryptionPassword = string.Empty;
            }
            // The first element of the trailer's ID array is needed for the password check;
            // without it the document cannot be opened.
            PdfObject id = trailer.GetValue(PdfNamedAction.b("", 16));
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 16));
            }
            PdfArray ids = id as PdfArray;
            PdfString firstId = ids.GetElement(0) as PdfString;
            isEncrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            encryptor.ReadFromDictionary(encryptionDictionary);
            if (!encryptor.CheckPassword(encryptionPassword, firstId))
            {
                // A wrong password closes the document completely, disposing its stream, before
                // the exception leaves the constructor.
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 16));
            }
            // Marks the encryption dictionary itself as not to be encrypted, then hands the same
            // encryptor to the security settings and the cross table.
            encryptionDictionary.SetEncrypt(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return isEncrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Returns null when the catalog entry is missing or does not resolve to a dictionary.
        return PdfParser.Dereference(catalog.GetValue(PdfNamedAction.b("", 15))) as PdfDictionary;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Same lookup as GetFormDictionary, for a different catalog entry.
        return PdfParser.Dereference(catalog.GetValue(PdfNamedAction.b("", 14))) as PdfDictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        // Page labels are rebuilt before the cross table is saved so they are part of the written
        // objects.
        if (pageNumbersSet)
        {
            UpdatePageNumbers();
        }
        CrossTable.Save(writer);
        PdfXrefTable xrefTable = new PdfXrefTable(writer);
        // The xref table is built after the objects are written, from the same writer.
        SetXrefTable(xrefTable);
    }

    private void WriteOriginalData(PdfWriter writer)
    {
        // Copies the source bytes unchanged so an incremental update can be appended after them;
        // the length is cast to int for a single Read.
        long length = stream.Length;
        byte[] buffer = new byte[length];
        stream.Position = 0L;
        stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Writes the changes back to the loaded stream and, when opened from a file, to that file.
    /// </summary>
    public void SaveChanges()
    {
        // Saving into the scratch stream first runs PrepareToSave and the full write path once
        // before the real stream is touched.
        Save(memoryStream);
        if (!stream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 7));
        }
        using (PdfWriter writer = new PdfWriter(stream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                // Incremental mode appends the update after the existing bytes, leaving the
                // original content in place.
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0L;
                // Rewrite mode calls Save on the same stream, which opens its own writer and
                // writes the whole document.
                Save(stream);
            }
            if (!string.IsNullOrEmpty(filePath))
            {
                // The stream-only path constructor keeps an in-memory copy, so the file on disk
                // changes only through this full copy of the stream.
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)stream.Length;
                    stream.Position = 0L;
                    byte[] buffer = new byte[length];
                    stream.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
            }
        }
    }

    public void AddFormWidget()
    {
        // Checks the cached field, not the Form getter, so a form dictionary in the file that has
        // not been read yet is not detected here.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 2), new PdfReference(form));
            Catalog.SetForm(form);
        }
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with an empty one and attaches it to a names dictionary
        // as the embedded files.
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNamesDictionary();
        Catalog.Names.SetEmbeddedFiles(attachments);
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        // Points the catalog's Outlines entry at the new empty collection, replacing any existing
        // outline reference.
        Catalog.SetProperty("Outlines", new PdfReference(bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareToSave();
            // A full rewrite is needed when security was switched on or off, when the encryptor
            // changed, or when incremental updates are off. For example, an unencrypted file with
            // security now enabled gives true != false, so it is rewritten.
            bool rewrite = Security.Enabled != encrypted
                || (encrypted && Security.Encryptor.HasChanged())
                || !FileStructure.IncrementalUpdate;
            if (!rewrite)
            {
                WriteOriginalData(writer);
                WriteDocument(writer);
            }
            else
            {
                PdfParser crossTable = CrossTable;
                // Writes through a fresh parser over the same stream and encryption dictionary;
                // the finally block restores the original cross table even if writing throws.
                SetCrossTable(new PdfParser(crossTable.Stream, crossTable.EncryptionDictionary));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // Reading Form may build the form from the file first; a widget is created only if none
        // exists and there is at least one field.
        if (fields.Count > 0 && Form == null)
        {
            AddFormWidget();
        }
        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
    {
        return Pages.Import(document, page, destinations);
    }

    internal override PdfForm GetForm()
    {
        // Ensures a form exists, creating an empty widget when the document has none, then returns
        // it through the Form getter.
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
        {
            AddFormWidget();
        }
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        // Finalization is suppressed because the cleanup has already run.
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // The flag is set before cleanup, so a second call returns even if closing the stream
        // throws.
        if (disposed)
        {
            return;
        }
        disposed = true;
        if (ownsFile)
        {
            // Streams passed in by callers are left open; only references are dropped.
            stream.Close();
        }
        stream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool completely)
    {
        // Clears the sections before the base close, and then disposes, so the document cannot be
        // used after Close whichever value completely has.
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    public override object Clone()
    {
        // A shallow copy that shares the stream, cross table and cached collections with the
        // original.
        return MemberwiseClone();
    }

    internal void UpdatePageNumbers()
    {
        // Gets or creates the page-label dictionary in the catalog and replaces its number array
        // with a freshly built one.
        PdfDictionary labels = Catalog.GetValue(PdfNamedAction.b("", 18)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetItem(PdfNamedAction.b("", 18), labels);
        }
        PdfArray nums = new PdfArray();
        labels.SetItem(PdfNamedAction.b("", 18), nums);
        PdfObject pagesObject = Catalog.GetValue(PdfNamedAction.b("", 18));
        PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.b("", 18)) as PdfArray;
        int pageIndex = 0;
        // Treats each root kid as an intermediate node: it writes that node's first page index
        // followed by its label, then advances by the node's own kid count. Root kids with 3 and 2
        // children give [0, label0, 3, label1].
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                // Missing entries get a default PdfPageNumber, so every root kid still gets a
                // label.
                number = new PdfPageNumber();
            }
            nums.Add(new PdfInteger(pageIndex));
            PdfReference kid = kids.GetElement(i) as PdfReference;
            PdfDictionary node = CrossTable.GetObject(kid) as PdfDictionary;
            PdfArray nodeKids = node.GetValue(PdfNamedAction.b("", 18)) as PdfArray;
            pageIndex += nodeKids.Count;
            nums.Add(((IPdfElement)number).Element);
        }
    }
    #endregion
}
