/*
 * Loads an existing PDF from a path, byte array or stream by copying it into a memory stream with
 * trailing zero bytes trimmed, then builds the cross-reference table, authenticates and installs
 * an encryptor when an encrypt dictionary exists, wraps the root as the catalog and reads the
 * version and tagging flags. Form, Attachments, Bookmarks, DocumentInformation and
 * ConformanceLevel build their wrappers from the catalog on first read and cache them in fields.
 * Saving either appends an incremental update after a copy of the source bytes or writes a
 * complete new cross-reference table, restoring the loaded table afterward. Signature helpers find
 * signature fields by name and check a signature against the byte ranges it covers in the held
 * stream. Disposal clears the cached wrappers and closes the held stream when the isLoaded flag is
 * set.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;
#endregion

/// <summary>
/// Represents the PDF document.
/// </summary>
internal class PdfDocumentFile : PdfDocumentBase, IDisposable
{
    #region Variable

    /// <summary>
    /// Path the document was opened from, set only by the file-name constructors; SaveToPath writes
    /// to this file when it is not empty.
    /// </summary>
    private string m_name;
    /// <summary>
    /// Cached form wrapper, created by Form, AddFields or EnsureFormWidget and cleared by Dispose.
    /// </summary>
    private PdfFormWidget innerForm;
    /// <summary>
    /// The in-memory copy returned by SkipFiller; version reading, incremental copying and
    /// signature byte-range reads all go through it.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Target of the full rewrite in SaveToPath when the incremental path cannot be taken.
    /// </summary>
    private MemoryStream buffarray;
    /// <summary>
    /// Password read by ReadEncryption during Init; ReadEncryption replaces null with an empty
    /// string.
    /// </summary>
    private string filepassword;
    /// <summary>
    /// Set by the path, byte-array and single-argument stream constructors; Dispose closes the held
    /// stream only when it is true. It is separate from the loaded flag behind IsLoaded.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Backing field of IsLoaded, set by CheckCatalog from catalog contents.
    /// </summary>
    private bool loaded;
    /// <summary>
    /// Lets Dispose run its body once, whether reached from Dispose3 or the finalizer.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Ensures the AddFields annotation scan runs at most once when the catalog has no form
    /// dictionary.
    /// </summary>
    private bool fieldsLoaded;
    /// <summary>
    /// Set to true once Save has taken the incremental path.
    /// </summary>
    private bool incrementalSaved;
    private bool isTagged;
    private string userPassword;
    private PdfBookmarkCollection bookmarks;
    private PdfAttachmentCollection attachments;
    private PdfDocumentInformation info;
    private PdfColorSpace colorSpace;
    private LayerManager layerManager;
    private PdfPageNumber mPageNumber;
    /// <summary>
    /// Page numbers appended by the CurrentPageNumber setter and read by index in BuildPageNumbers,
    /// one per child of the page tree root.
    /// </summary>
    private PdfPageNumberCollection mCotinationNumberCollection;
    /// <summary>
    /// Turns true on the first page-number assignment, which makes WriteDocument build page labels.
    /// </summary>
    private bool isStart = false;
    /// <summary>
    /// Result of ReadEncryption; both save methods compare it with Security.Enabled to decide
    /// whether an incremental save is allowed.
    /// </summary>
    private bool isEncrypted;

    /// <summary>
    /// Cached detection result; None means not yet detected, so the ConformanceLevel getter scans
    /// again.
    /// </summary>
    private PdfConformanceLevel mPdfConformanceLevel = PdfConformanceLevel.None;

    #endregion

    #region Constructors

    /// <summary>
    /// The file stream is passed with clone set, so it is disposed once SkipFiller has copied its
    /// bytes; Init works only on the copy.
    /// </summary>
    public PdfDocumentFile(string docFileName)
        : this(OpenFile(docFileName), true)
    {
        isLoaded = true;
        m_name = docFileName;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, which copies the stream and throws
    /// when the password is null.
    /// </summary>
    public PdfDocumentFile(string docFileName, string password)
        : this(OpenFile(docFileName), password)
    {
        isLoaded = true;
        UserPassword = password;
        m_name = docFileName;
    }

    /// <summary>
    /// The bytes are wrapped in a MemoryStream that is disposed after copying because clone is
    /// true.
    /// </summary>
    public PdfDocumentFile(byte[] bytes)
        : this(OpenFile(bytes), true)
    {
        isLoaded = true;
    }

    public PdfDocumentFile(byte[] bytes, string password)
        : this(OpenFile(bytes), password)
    {
        UserPassword = password;
        isLoaded = true;
    }

    /// <summary>
    /// SkipFiller copies the source first, so the caller's stream can be disposed when clone is
    /// true; the document keeps only the copy.
    /// </summary>
    internal PdfDocumentFile(Stream stream, bool clone)
    {
        this.buffarray = new MemoryStream();
        if (stream != null)
        {
            Stream s = SkipFiller(stream);
            if (clone)
                stream.Dispose();
            Init(s);
        }
        else
            throw new ArgumentNullException("stream");
    }

    internal PdfDocumentFile(Stream stream, string password, bool clone)
    {
        this.buffarray = new MemoryStream();
        if (stream != null)
        {
            Stream s = SkipFiller(stream);
            if (clone)
                stream.Dispose();
            // The password has to be stored before Init, because ReadEncryption reads it from
            // filepassword during Init.
            filepassword = password;
            Init(s);
        }
        else
            throw new ArgumentNullException("stream");
    }

    /// <summary>
    /// Passes clone as false, so the caller's stream stays open and the document works on its own
    /// copy.
    /// </summary>
    public PdfDocumentFile(Stream stream)
        : this(stream, false)
    {
        isLoaded = true;
    }

    /// <summary>
    /// A null stream or null password throws ArgumentNullException; the caller's stream is copied
    /// and never disposed here, and isLoaded stays false.
    /// </summary>
    public PdfDocumentFile(Stream stream, string password)
    {
        this.buffarray = new MemoryStream();
        if (stream != null)
        {
            if (password != null)
            {
                filepassword = password;
                Stream s = SkipFiller(stream);
                Init(s);
            }
            else
                throw new ArgumentNullException("password");
        }
        else
        {
            throw new ArgumentNullException("stream");
        }
    }

    /// <summary>
    /// Runs Dispose(false), which skips the page renderers but still closes the held stream when
    /// isLoaded is set.
    /// </summary>
    ~PdfDocumentFile()
    {
        Dispose(false);
    }

    #endregion

    #region Fields

    /// <summary>
    /// Reads and writes the loaded field, not isLoaded; CheckCatalog sets it to true when the
    /// catalog holds certain entries.
    /// </summary>
    internal bool IsLoaded
    {
        get
        {
            return loaded;
        }
        set
        {
            loaded = value;
        }
    }

    /// <summary>
    /// The setter does not change what the getter returns: each assignment appends one entry to the
    /// page-number collection, creating it on first use, and sets isStart.
    /// </summary>
    public override PdfPageNumber CurrentPageNumber
    {
        get
        {
            return mPageNumber;
        }
        set
        {
            if (mCotinationNumberCollection == null) mCotinationNumberCollection = new PdfPageNumberCollection();
            isStart = true;
            mCotinationNumberCollection.Add(value);
        }
    }

    internal string UserPassword
    {
        get
        {
            return userPassword;
        }
        set
        {
            userPassword = value;
        }
    }

    /// <summary>
    /// On first read, a missing Names dictionary makes CreateAttachments build an empty collection
    /// and add names to the catalog; otherwise the existing names are wrapped and registered with
    /// the catalog.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary names = GetNamesDictionary();
                if (names == null)
                {
                    CreateAttachments();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.Register(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only RGB, GrayScale and CMYK are kept; any other value that is set, or found stored, reads
    /// back as RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if ((colorSpace == PdfColorSpace.RGB) || (colorSpace == PdfColorSpace.GrayScale) || (colorSpace == PdfColorSpace.CMYK))
                return colorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            if ((value == PdfColorSpace.RGB) || (value == PdfColorSpace.GrayScale) || (value == PdfColorSpace.CMYK))
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsTagged
    {
        get
        {
            return isTagged;
        }
        set
        {
            isTagged = value;
        }
    }

    /// <summary>
    /// With a form dictionary, the form is wrapped and every widget page gets its widgets
    /// initialized unless SkipWidgetInitialization is set. With none and IsTagged, an empty form is
    /// created and referenced from AcroForm. Otherwise AddFields runs once, and the result can
    /// still be null.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (innerForm == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    innerForm = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.Register(innerForm);
                    if (!PdfPageBase.SkipWidgetInitialization)
                    {
                        // The document is taken from the form's cross table, and its pages are
                        // walked in order.
                        PdfDocumentFile document = innerForm.CrossTable.GetDocument() as PdfDocumentFile;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                                (document.Pages[i] as PdfPageWidget).InitializeWidgets();
                        }
                    }
                }
                else if (IsTagged)
                {
                    innerForm = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty("AcroForm", new PdfReference(innerForm));
                    Catalog.Register(innerForm);
                }
            }

            // fieldsLoaded is set before the scan, so a document whose scan finds no fields
            // returns null on later reads without scanning again.
            if (innerForm == null && !fieldsLoaded)
            {
                fieldsLoaded = true;
                AddFields();
            }
            return innerForm;
        }
    }

    /// <summary>
    /// The local formWidget is used only for FindField lookups. innerForm is created on the first
    /// annotation that resolves to a field, so a page set without fields leaves it null. Nothing is
    /// scanned when SkipWidgetInitialization is set.
    /// </summary>
    private void AddFields()
    {
        PdfFormWidget formWidget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.SkipWidgetInitialization)
            return;
        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = formWidget.FieldsWidget.FindField(annotation);
                if (field == null)
                    continue;
                if (innerForm == null)
                {
                    innerForm = new PdfFormWidget(CrossTable);
                    Catalog.Register(innerForm);
                }
                innerForm.TerminalFields.Add(annotation);
                innerForm.FieldsWidget.FindField(field);
            }
        }
    }

    /// <summary>
    /// When the catalog holds an outline entry and nothing is cached, the outlines are wrapped and
    /// initialized. Otherwise a new empty collection is created and attached to the catalog. Later
    /// reads return the cached collection.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (Catalog.ContainsKey("") && bookmarks == null)
            {
                PdfDictionary outlines = CrossReferenceTable.Dereference(Catalog.Get("")) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.Initialize();
                return bookmarks;
            }
            if (bookmarks == null)
                bookmarks = CreateBookmarks();
            return bookmarks;
        }
    }

    /// <summary>
    /// Created on first access and cached for later reads.
    /// </summary>
    internal LayerManager Layers
    {
        get
        {
            if (layerManager == null)
                layerManager = new LayerManager(this);
            return layerManager;
        }
    }

    /// <summary>
    /// A cached non-None value is returned at once. Otherwise the dictionaries in a catalog array
    /// are checked by subtype, and the first match sets A1B or X1A2001; X1A2001 also needs a
    /// matching document-information string. If the array exists and the result is not A1B, it is
    /// returned as is, None included. Otherwise the XMP scan decides, and an A1B result survives
    /// only if XMP also matches.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (mPdfConformanceLevel != PdfConformanceLevel.None)
                return mPdfConformanceLevel;

            PdfArray intents = Catalog.Get("") as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.Count(); i++)
                {
                    PdfDictionary intent = intents.Get(i) as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent.Get("") as PdfName;
                    if (subtype.Value() == "")
                    {
                        mPdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value() == ""
                        && DocumentInformation.Dictionary.ContainsKey("")
                        && (DocumentInformation.Dictionary.Get("") as PdfString).Value() == "")
                    {
                        mPdfConformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }

            if (intents != null && mPdfConformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return mPdfConformanceLevel;

            // The XMP scan walks the children of the xmpmeta element's children, first testing a
            // pair of attributes and then, when the inner XML holds a marker, a pair of child
            // elements; the first hit stops both loops.
            string keyAttribute = "";
            string valueAttribute = "";
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool pdfaidFound = false;

            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode subNode in node.ChildNodes)
                {
                    XmlAttribute att = subNode.Attributes[keyAttribute];
                    XmlAttribute att2 = subNode.Attributes[valueAttribute];

                    if (att != null && att2 != null && att.Value == "" && att2.Value == "")
                    {
                        mPdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        pdfaidFound = true;
                        break;
                    }

                    // Child nodes whose inner XML lacks the marker text are skipped before the
                    // child-element checks.
                    if (!subNode.InnerXml.Contains(""))
                        continue;

                    if (subNode[keyAttribute] != null && subNode[keyAttribute].InnerText == ""
                        && subNode[valueAttribute] != null && subNode[valueAttribute].InnerText == "")
                    {
                        mPdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        pdfaidFound = true;
                        break;
                    }

                    if (subNode[keyAttribute] != null && subNode[keyAttribute].InnerText == ""
                        && subNode[valueAttribute] != null && subNode[valueAttribute].InnerText == "")
                    {
                        mPdfConformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        pdfaidFound = true;
                        break;
                    }
                }
                if (pdfaidFound)
                    break;
            }

            // When nothing matched, the level drops back to None, so the next read scans again.
            if (!pdfaidFound)
                mPdfConformanceLevel = PdfConformanceLevel.None;
            return mPdfConformanceLevel;
        }
        set
        {
            // A value set here overrides detection until it is set back to None.
            mPdfConformanceLevel = value;
        }
    }

    /// <summary>
    /// Init's SyncDocumentInformation normally fills info already. This path covers a trailer
    /// without an Info dictionary, which falls back to the base implementation's information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (info == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary dic = CrossReferenceTable.Dereference(trailer.Get("Info")) as PdfDictionary;
                if (dic == null)
                    info = base.DocumentInformation;
                else
                    info = new PdfDocumentInformation(dic, Catalog);
            }
            return info;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }

    #endregion

    #region Opening

    /// <summary>
    /// A null name throws ArgumentNullException and a missing file throws ArgumentException. A
    /// read-only file opens with OpenRead; otherwise a shared read open is tried, and an
    /// IOException falls back to OpenRead. The stream is only read, because SkipFiller copies it.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException("");
        if (!File.Exists(fileName))
            throw new ArgumentException("", "");

        FileInfo fileInfo = new FileInfo(fileName);
        bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
            return fileInfo.OpenRead();

        Stream fileStream;
        try
        {
            fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            fileStream = fileInfo.OpenRead();
        }
        return fileStream;
    }

    private static Stream OpenFile(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException("");
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Reads the whole source from position 0, walks back from the last byte past every zero byte,
    /// and copies what remains into a new MemoryStream. For example, 10 bytes ending in three zeros
    /// move last from 9 to 6, giving a 7-byte copy. The returned stream is left positioned at its
    /// end.
    /// </summary>
    private Stream SkipFiller(Stream source)
    {
        byte[] data = new byte[source.Length];
        source.Position = 0L;
        source.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
            last--;
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }

    /// <summary>
    /// The order matters: the cache and sections exist before the cross table is parsed;
    /// ReadEncryption installs the encryptor on the cross table before the catalog and info are
    /// read through it; ReadVersion needs the catalog; ReadMarkInfo reads the root.
    /// </summary>
    private void Init(Stream source)
    {
        if (!source.CanRead)
            throw new ArgumentException("", "");
        if (!source.CanSeek)
            throw new ArgumentException("", "");

        stream = source;
        ObjectCache cache = new ObjectCache();
        SetObjectCache(cache);
        m_sections = new PdfSectionCollection(this);
        CrossReferenceTable table = new CrossReferenceTable(source, this);
        // When the parsed xref table is not valid, its entries are rebuilt by scanning the source
        // with ObjectStreamLoader and replaced in the table.
        if (!table.GetXrefTable().IsValid)
        {
            ObjectStreamLoader loader = new ObjectStreamLoader(source, table.GetXrefTable());
            Dictionary<long, CrossReferenceTable2.XrefEntry> entries = loader.LoadEntries();
            table.GetXrefTable().ReplaceEntries(entries, table);
        }
        SetCrossTable(table);
        isEncrypted = ReadEncryption();
        SetCatalog(CreateCatalog());
        SyncDocumentInformation();
        ReadFileVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Copies the boolean from the root's mark-info dictionary into FileStructure.TaggedPdf;
    /// without that dictionary or entry the flag is left unchanged.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetRoot().Get("") as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBoolean marked = markInfo.Get("") as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value();
        }
    }

    /// <summary>
    /// LoadFile is true only while ReadVersion runs, marking the read as part of loading.
    /// </summary>
    private void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to Version1_5. The first token must start with the header prefix, or the default is
    /// returned. The second token is the version string, replaced by the catalog version when
    /// string.Compare ranks the header lower, so the higher of the two is used. An unrecognized
    /// string keeps the default. Only a loading call changes FileStructure.
    /// </summary>
    private PdfVersion ReadVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfFileReader reader = new PdfFileReader(stream);
        reader.Seek(0L);
        string header = reader.ReadToken();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(""))
        {
            PdfObject value = Catalog.Get("");
            if (value is PdfReference)
                value = (value as PdfReference).Resolve();
            catalogVersion = string.Concat("", (value as PdfName).Value());
        }

        if (!header.StartsWith(""))
            return version;

        header = reader.ReadToken();
        if (header == null)
            return version;

        // An empty catalog version, meaning no catalog entry, leaves the header version in place.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

        if (header == "")
            version = PdfVersion.Version1_0;
        else if (header == "")
            version = PdfVersion.Version1_1;
        else if (header == "")
        {
            version = PdfVersion.Version1_2;
            // Only during loading does the Version1_2 case turn off incremental updates; Save
            // calls with loading false so it has no side effect there.
            if (loading)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == "")
            version = PdfVersion.Version1_3;
        else if (header == "")
            version = PdfVersion.Version1_4;
        else if (header == "")
            version = PdfVersion.Version1_5;
        else if (header == "")
            version = PdfVersion.Version1_6;
        else if (header == "")
            version = PdfVersion.Version1_7;

        return version;
    }

    /// <summary>
    /// Wraps the root dictionary, swaps the raw root for the wrapper in PdfObjects, then lets
    /// CheckCatalog set IsLoaded.
    /// </summary>
    private DocumentCatalog CreateCatalog()
    {
        DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.GetRoot());
        PdfObjects.Replace(CrossTable.GetRoot(), catalog);
        CheckCatalog(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets IsLoaded when the first catalog entry, whether it is a reference or a direct
    /// dictionary, contains either key. The second entry is checked only when the first did not set
    /// it. It never clears the flag.
    /// </summary>
    private void CheckCatalog(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(""))
        {
            if (catalog.Get("") is PdfReference)
            {
                PdfReference reference = catalog.Get("") as PdfReference;
                PdfDictionary dictionary = reference.Resolve() as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(""))
                    IsLoaded = true;
            }
            else if (catalog.Get("") is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.Get("") as PdfDictionary;
                if (dictionary.ContainsKey(""))
                    IsLoaded = true;
                else if (dictionary.ContainsKey(""))
                    IsLoaded = true;
            }
        }

        if (IsLoaded || !catalog.ContainsKey(""))
            return;

        if (catalog.Get("") is PdfReference)
        {
            PdfReference reference = catalog.Get("") as PdfReference;
            PdfDictionary dictionary = reference.Resolve() as PdfDictionary;
            if (dictionary != null && dictionary.ContainsKey(""))
            {
                IsLoaded = true;
                return;
            }
            if (dictionary != null && dictionary.ContainsKey(""))
                IsLoaded = true;
        }
        else if (catalog.Get("") is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.Get("") as PdfDictionary;
            if (dictionary.ContainsKey(""))
                IsLoaded = true;
            else if (dictionary.ContainsKey(""))
                IsLoaded = true;
        }
    }

    /// <summary>
    /// A direct Info value, one not held as a reference, is wrapped in a new reference and its
    /// dictionary added to the cross table's objects. For encrypted documents with XMP metadata,
    /// each existing Info string that differs from a non-empty XMP value is overwritten with that
    /// value. The dictionary is then wrapped and swapped for the wrapper's saved element.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary infoDictionary = null;
        PdfObject infoObject = CrossTable.GetTrailer().Get("Info");
        if (infoObject != null)
        {
            if (infoObject is PdfReference)
            {
                infoDictionary = CrossReferenceTable.Dereference(infoObject) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoObject);
                infoDictionary = CrossReferenceTable.Dereference(reference) as PdfDictionary;
                CrossTable.GetObjects().Add(infoDictionary);
            }
        }

        if (infoDictionary != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (infoDictionary.ContainsKey("")
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (infoDictionary.Get("") as PdfString).Value())
            {
                infoDictionary.SetValue("", new PdfString(metadata.PDFSchema.GetProducer()));
            }

            if (infoDictionary.ContainsKey("")
                && metadata.DublinCoreSchema.GetTitle().Values() != null
                && metadata.DublinCoreSchema.GetTitle().Values()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().Values()[0] != (infoDictionary.Get("") as PdfString).Value())
            {
                infoDictionary.SetValue("", new PdfString(metadata.DublinCoreSchema.GetTitle().Values()[0]));
            }

            if (infoDictionary.ContainsKey("")
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetDescription().Text() != string.Empty
                && metadata.DublinCoreSchema.GetDescription().Text() != (infoDictionary.Get("") as PdfString).Value())
            {
                infoDictionary.SetValue("", new PdfString(metadata.DublinCoreSchema.GetDescription().Text()));
            }

            if (infoDictionary.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (infoDictionary.Get("") as PdfString).Value())
            {
                infoDictionary.SetValue("", new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }

            // Creation and modification dates are copied as DateTime values reformatted into PDF
            // strings, not as the XMP text.
            if (infoDictionary.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (infoDictionary.Get("") as PdfString).Value())
            {
                DateTime created = metadata.BasicSchema.GetCreateDate();
                infoDictionary.SetValue("", new PdfString(created.ToString("")));
            }

            if (infoDictionary.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (infoDictionary.Get("") as PdfString).Value())
            {
                DateTime modified = metadata.BasicSchema.GetModifyDate();
                infoDictionary.SetValue("", new PdfString(modified.ToString("")));
            }
        }

        if (infoDictionary != null)
        {
            info = new PdfDocumentInformation(infoDictionary, Catalog);
            PdfObjects.Replace(infoDictionary, ((IPdfWrapper)info).ElementToSave);
        }
    }

    /// <summary>
    /// Returns false, leaving security unset, when there is no encrypt dictionary. Otherwise the
    /// trailer ID must exist, or PdfDocumentException is thrown, and its first string goes to
    /// Authenticate with the password; a failed check also throws. On success the handler becomes
    /// both the document's encryptor and the cross table's.
    /// </summary>
    private bool ReadEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encrypt = CrossTable.GetEncryptDictionary();
        if (encrypt == null)
            return encrypted;

        if (filepassword == null)
            filepassword = string.Empty;

        PdfObject id = trailer.Get("");
        if (id == null)
            throw new PdfDocumentException("");

        PdfArray fileid = id as PdfArray;
        PdfString firstId = fileid.Get(0) as PdfString;
        encrypted = true;
        PdfSecurityHandler handler = new PdfSecurityHandler();
        // The optional encrypt-metadata flag has to be set before Initialize reads the rest of the
        // dictionary.
        if (encrypt.ContainsKey(""))
            handler.SetEncryptMetadata((encrypt.Get("") as PdfBoolean).Value());
        handler.Initialize(encrypt);
        if (!handler.Authenticate(filepassword, firstId))
            throw new PdfDocumentException("");

        encrypt.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = handler;
        SetSecurity(security);
        CrossTable.SetEncryptor(handler);
        return encrypted;
    }

    /// <summary>
    /// Dereferences one catalog entry. When that dictionary has no fields array, or an empty one,
    /// and the catalog holds a second entry, the second entry's dictionary is returned instead.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        DocumentCatalog catalog = Catalog;
        PdfDictionary form = CrossReferenceTable.Dereference(catalog.Get("")) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (form != null && form.ContainsKey(""))
            fields = form.Get("") as PdfArray;
        if (catalog.ContainsKey("") && fields.Count() == 0)
            form = CrossReferenceTable.Dereference(catalog.Get("")) as PdfDictionary;
        return form;
    }

    private PdfDictionary GetNamesDictionary()
    {
        DocumentCatalog catalog = Catalog;
        PdfDictionary names = CrossReferenceTable.Dereference(catalog.Get("Names")) as PdfDictionary;
        return names;
    }

    #endregion

    #region Saving

    /// <summary>
    /// The held stream is the in-memory copy. When the security state is unchanged and incremental
    /// updates are allowed, the update is written into it from position 0. Otherwise the full save
    /// goes to buffarray and, when m_name is set, the held stream's bytes are written to that file.
    /// </summary>
    public void SaveToPath()
    {
        stream.Position = 0L;
        if (!stream.CanWrite)
            throw new PdfException("");

        using (PdfFileWriter writer = new PdfFileWriter(stream))
        {
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanges())
                && FileStructure.IncrementalUpdate
                && stream.CanWrite)
            {
                writer.Seek(0L);
                Save(stream);
                return;
            }

            Save(buffarray);
            if (!string.IsNullOrEmpty(m_name))
            {
                using (FileStream file = new FileStream(m_name, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)stream.Length;
                    stream.Position = 0L;
                    byte[] data = new byte[length];
                    stream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form exists; otherwise it creates an empty form, references it from the
    /// catalog's AcroForm entry and registers it.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (innerForm == null)
        {
            innerForm = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("AcroForm", new PdfReference(innerForm));
            Catalog.Register(innerForm);
        }
    }

    /// <summary>
    /// The incremental path needs unchanged security, incremental updates allowed, and a header
    /// version that still equals the loaded one; it copies the source bytes first and then appends.
    /// Otherwise a fresh cross table over the same stream and encrypt dictionary is swapped in for
    /// writing, and the finally block restores the loaded table even if writing throws.
    /// </summary>
    public override void Save(Stream stream)
    {
        CrossReferenceTable table = null;
        using (PdfFileWriter writer = new PdfFileWriter(stream))
        {
            PrepareSave();
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanges())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version)
            {
                CopySource(writer);
                incrementalSaved = true;
                WriteDocument(writer);
            }
            else
            {
                table = CrossTable;
                SetCrossTable(new CrossReferenceTable(table.GetStream(), table.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    SetCrossTable(table);
                }
            }
        }
    }

    /// <summary>
    /// Page labels are built before the cross table saves, so they go out with this write; an
    /// IncrementalWriter around the writer is then stored on the document.
    /// </summary>
    private void WriteDocument(PdfFileWriter writer)
    {
        writer.SetDocument(this);
        if (isStart)
            BuildPageNumbers();
        CrossTable.Save(writer);
        IncrementalWriter incrementalWriter = new IncrementalWriter(writer);
        SetIncrementalWriter(incrementalWriter);
    }

    /// <summary>
    /// Writes every byte of the held stream, so an incremental update follows an exact copy of the
    /// loaded file.
    /// </summary>
    private void CopySource(PdfFileWriter writer)
    {
        long length = stream.Length;
        byte[] data = new byte[length];
        stream.Position = 0L;
        stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reuses or creates a labels dictionary in the catalog and replaces its number array each
    /// call. For each child of the page tree root it adds the starting page index, then that
    /// child's label, advancing the index by the child's own kid count. For example, children with
    /// 3 and 2 kids give [0, label0, 3, label1]. A null label uses a default PdfPageNumber.
    /// </summary>
    internal void BuildPageNumbers()
    {
        PdfDictionary labels = Catalog.Get("") as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetValue("", labels);
        }

        PdfArray nums = new PdfArray();
        labels.SetValue("", nums);
        PdfObject pagesObject = Catalog.Get("");
        PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        PdfArray kids = pages.Get("") as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.Count(); i++)
        {
            PdfPageNumber number = mCotinationNumberCollection[i];
            if (number == null)
                number = new PdfPageNumber();
            nums.Add(new PdfNumber(pageIndex));
            PdfReference kid = kids.Get(i) as PdfReference;
            PdfDictionary node = CrossTable.GetObject(kid) as PdfDictionary;
            PdfArray nodeKids = node.Get("") as PdfArray;
            pageIndex += nodeKids.Count();
            nums.Add(((IPdfWrapper)number).ElementToSave);
        }
    }

    /// <summary>
    /// An empty list changes nothing. Otherwise a form is ensured before the loop, and each field
    /// is added to it with the given page.
    /// </summary>
    internal override void AddFields(
        PdfDocumentBase document,
        PdfPageBase page,
        List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
            EnsureFormWidget();

        for (int index = 0, loop = fields.Count; index < loop; index++)
        {
            PdfField field = fields[index];
            Form.Fields.Add(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, which adds the copy with its annotations and returns it.
    /// </summary>
    internal override PdfPageBase ClonePage(
        PdfDocumentBase document,
        PdfPageBase sourcePage,
        List<PdfArray> sourceAnnotations)
    {
        PdfPageBase clonedPage = Pages.Add(document, sourcePage, sourceAnnotations);
        return clonedPage;
    }

    /// <summary>
    /// After EnsureFormWidget, innerForm is set, so the final Form read returns it instead of null.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            EnsureFormWidget();
        return Form;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and attaches it to the catalog's names,
    /// creating the names first.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetAttachments(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one referenced from a catalog entry.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("", new PdfReference(bookmarks));
        return bookmarks;
    }

    #endregion

    #region Signatures

    /// <summary>
    /// An empty name throws ArgumentException, a form without fields throws ApplicationException,
    /// and an unknown name throws too. A missing signature dictionary gives false. Otherwise the
    /// covered bytes are verified, and a valid result also needs the last range's offset plus
    /// length to equal the stream length. For example, ranges [0,100,200,50] cover 250 bytes, so a
    /// 300-byte stream fails.
    /// </summary>
    internal override bool VerifySignature(string name)
    {
        if (name == null || name == "")
            throw new ArgumentException("");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget field = FindSignatureField(form, name);
        if (field == null)
            throw new ApplicationException(string.Format("", name));

        PdfDictionary fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.Get("") is PdfReference)
                signature = (fieldDictionary.Get("") as PdfReference).Resolve() as PdfDictionary;
            else
                signature = fieldDictionary.Get("") as PdfDictionary;

            if (signature == null)
            {
                result = false;
            }
            else
            {
                PdfArray byteRange = signature.Get("") as PdfArray;
                byte[] data = ReadByteRange(byteRange);
                bool valid = SignatureUtility.Create(signature).Verify(data);
                if (valid)
                {
                    int coveredLength = 0;
                    if (byteRange.Count() >= 2)
                    {
                        int offset = (byteRange.Get(byteRange.Count() - 2) as PdfNumber).IntValue();
                        int length = (byteRange.Get(byteRange.Count() - 1) as PdfNumber).IntValue();
                        coveredLength = offset + length;
                    }
                    if (stream.Length != coveredLength)
                        valid = false;
                }
                result = valid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("", name));
        }
        return result;
    }

    /// <summary>
    /// True exactly when VerifySignature returns false; its exceptions pass through unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string name)
    {
        return !VerifySignature(name);
    }

    /// <summary>
    /// Returns the first signature field, in form order, whose signature name matches; otherwise
    /// the first whose dictionary holds a matching string entry. Null when none matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == name)
                return field;

            if (dictionary != null && dictionary.Get("") != null
                && (dictionary.Get("") as PdfString).Value() == name)
                return field;
        }
        return null;
    }

    /// <summary>
    /// True when any signature field's kids array holds a kid whose string entry has a given value,
    /// or else when a catalog dictionary contains a given key. A form without fields throws
    /// ApplicationException.
    /// </summary>
    internal bool HasSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(""))
                continue;

            PdfArray kids = CrossReferenceTable.Dereference(dictionary.Get("")) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("")
                    && (CrossReferenceTable.Dereference(kid.Get("")) as PdfString).Value() == "")
                    return true;
            }
        }

        PdfDictionary catalogEntry = CrossReferenceTable.Dereference(Catalog.Get("")) as PdfDictionary;
        if (catalogEntry == null)
            return false;
        return catalogEntry.ContainsKey("");
    }

    /// <summary>
    /// Uses the same kid test as HasSignatureFields to remove matching signature fields from the
    /// form, then removes a key from the catalog dictionary when present.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(""))
                continue;

            PdfArray kids = CrossReferenceTable.Dereference(dictionary.Get("")) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("")
                    && (CrossReferenceTable.Dereference(kid.Get("")) as PdfString).Value() == "")
                    form.FieldsWidget.Remove(field);
            }
        }

        PdfDictionary catalogEntry = CrossReferenceTable.Dereference(Catalog.Get("")) as PdfDictionary;
        if (catalogEntry != null && catalogEntry.ContainsKey(""))
            catalogEntry.Remove("");
    }

    /// <summary>
    /// Returns null when no signature dictionary is found, when its contents entry is PdfNull, or
    /// when extracting the signed data throws.
    /// </summary>
    internal byte[] ReadSignatureData(string name)
    {
        PdfDictionary signature = FindSignatureDictionary(name);
        if (signature == null)
            return null;
        try
        {
            PdfObject contents = signature.Get("");
            if (contents is PdfNull)
                return null;
            return SignatureUtility.Create(signature).GetSignedData();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Returns null for an unknown name, but throws ArgumentException when the entry exists and
    /// cannot be read as a string.
    /// </summary>
    internal byte[] GetSignatureValue(string name)
    {
        PdfDictionary signature = FindSignatureDictionary(name);
        if (signature == null)
            return null;
        byte[] value;
        try
        {
            value = (signature.Get("") as PdfString).Bytes();
        }
        catch
        {
            throw new ArgumentException(string.Format("", name));
        }
        return value;
    }

    /// <summary>
    /// Unlike FindSignatureField, this matches only on the dictionary's string entry and not on
    /// Signature.SignatureName. It returns the first match's signature dictionary, resolved if held
    /// by reference.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string name)
    {
        if (name == null || name == "")
            throw new ArgumentException("");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.Get("") == null
                || (dictionary.Get("") as PdfString).Value() != name)
                continue;

            if (dictionary.Get("") is PdfReference)
                return (dictionary.Get("") as PdfReference).Resolve() as PdfDictionary;
            return dictionary.Get("") as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// The array holds offset and length pairs, and a trailing odd element is ignored. The first
    /// pass sums the lengths to size the buffer; the second reads each range. For [0,100,200,50]
    /// the buffer is 150 bytes: 100 bytes from offset 0 at index 0, then 50 bytes from offset 200
    /// at index 100.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        int length = 0;
        for (int i = 0; i < byteRange.Count() / 2; i++)
            length += (byteRange.Get(2 * i + 1) as PdfNumber).IntValue();

        byte[] data = new byte[length];
        length = 0;
        for (int i = 0; i < byteRange.Count() / 2; i++)
        {
            ReadAt(data, (byteRange.Get(2 * i) as PdfNumber).IntValue(), length, (byteRange.Get(2 * i + 1) as PdfNumber).IntValue());
            length = (byteRange.Get(2 * i + 1) as PdfNumber).IntValue();
        }
        return data;
    }

    /// <summary>
    /// Restores the stream position afterward, so other readers of the held stream are unaffected;
    /// returns the count Read reported.
    /// </summary>
    private int ReadAt(byte[] buffer, int offset, int index, int count)
    {
        long position = stream.Position;
        stream.Seek((long)offset, SeekOrigin.Begin);
        int read = stream.Read(buffer, index, count);
        stream.Seek(position, SeekOrigin.Begin);
        return read;
    }

    #endregion

    #region IDispose

    /// <summary>
    /// Runs the full disposal and stops the finalizer, since the work is already done.
    /// </summary>
    public override void Dispose3()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs once. Only on explicit disposal are page renderers disposed, while the finalizer path
    /// skips them. The held stream is closed only when isLoaded is set. Pages, form, bookmarks and
    /// stream references are then cleared.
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
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }

        if (isLoaded && stream != null)
        {
            stream.Close();
            stream.Dispose();
        }

        stream = null;
        innerForm = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections before the base close, then calls Dispose().
    /// </summary>
    public override void Close(bool disposing)
    {
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the stream, cross table and cached wrappers;
    /// disposing either one closes the stream that both use.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    #endregion
}
