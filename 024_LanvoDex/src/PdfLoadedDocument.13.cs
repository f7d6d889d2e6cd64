/*
 * Loads an existing PDF from a file path, byte array or stream, checks the password when the file
 * is encrypted, and exposes catalog-backed parts such as the form, bookmarks, attachments,
 * document information and conformance level as wrappers built on first access and then cached.
 * Every constructor ends in Load, which sets SourceStream, builds the cross-reference table,
 * checks encryption, wraps the catalog and then reads information, version and tagged state; later
 * steps depend on Catalog and EncryptedFlag being set by earlier ones. Save either copies the
 * source bytes and appends an incremental update, or writes the whole document through a temporary
 * cross table. Signature helpers find signature fields in the form and read signed byte ranges
 * back from SourceStream. Dispose releases page renderers and closes SourceStream when
 * IsStreamLoaded is set.
 */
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

/// <summary>
/// Represents PDF document.
/// </summary>
internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Set by the stream-and-password constructor, which every password-taking constructor chains
    /// to; CheckEncryption turns null into an empty string before checking it, so it must be
    /// assigned before Load runs.
    /// </summary>
    private string Password;
    /// <summary>
    /// The stream Load parsed; after the trimming constructors this is the in-memory trimmed copy
    /// rather than the caller's stream. GetFileVersion, CopyOriginal, SaveToFile and GetByteRange
    /// all read it later, and Dispose sets it to null.
    /// </summary>
    private Stream SourceStream;
    /// <summary>
    /// Result of CheckEncryption; Save compares it with Security.Enabled to decide whether an
    /// incremental update is still possible.
    /// </summary>
    private bool EncryptedFlag;
    private PdfFormWidget FormWidget;
    /// <summary>
    /// Cached bookmark collection, filled by BookmarkCollection or CreateBookmarks and cleared by
    /// Dispose.
    /// </summary>
    private PdfBookmarkCollection Bookmarks2;
    /// <summary>
    /// When true, Dispose closes and disposes SourceStream.
    /// </summary>
    private bool IsStreamLoaded;
    private bool IsDisposed;
    private PdfDocumentInformation DocumentInfoObject;
    /// <summary>
    /// SaveToFile saves the whole document into this in-memory stream before writing to
    /// SourceStream.
    /// </summary>
    private MemoryStream Buffer = new MemoryStream();
    private PdfColorSpace ColorSpaceMode;
    private PdfAttachmentCollection AttachmentCollection;
    private string DocumentId;
    /// <summary>
    /// Returned by the PageNumber getter; the setter does not assign it.
    /// </summary>
    private PdfPageNumber CurrentPageNumber;
    /// <summary>
    /// Labels added through the PageNumber setter, read by index in BuildPageTree; created on the
    /// first set.
    /// </summary>
    private PdfPageNumberCollection PageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; WriteDocument rebuilds the PageLabels entry only while this is
    /// true.
    /// </summary>
    private bool PageNumbersModified;
    private bool IsDirty;
    /// <summary>
    /// Set only by the filename constructors; SaveToFile copies the saved bytes back to this path
    /// when it is non-empty.
    /// </summary>
    private string FilePath;
    /// <summary>
    /// Cached result of the ConformanceLevel getter; None counts as not yet known, so the getter
    /// recomputes on every read until a level is found or set.
    /// </summary>
    private PdfConformanceLevel ConformanceLevelValue;
    private bool IsLoadedFlag;
    #endregion

    #region Constructors

    /// <summary>
    /// OpenFile opens the file and the private constructor copies it into a trimmed memory stream,
    /// then disposes the file stream because disposeStream is true. This body runs after Load has
    /// finished.
    /// </summary>
    public PdfLoadedDocument(string filename)
        : this(OpenFile(filename), true)
    {
        IsStreamLoaded = true;
        FilePath = filename;
    }

    /// <summary>
    /// Chains to the stream-and-password constructor, which loads the FileStream itself without
    /// trimming, so the file stays open as SourceStream until Dispose closes it. The password is
    /// also stored as Identifier.
    /// </summary>
    public PdfLoadedDocument(string filename, string password)
        : this(OpenFile(filename), password)
    {
        IsStreamLoaded = true;
        Identifier = password;
        FilePath = filename;
    }

    /// <summary>
    /// The bytes are wrapped in a MemoryStream, copied into a trimmed stream, and the wrapper is
    /// disposed.
    /// </summary>
    public PdfLoadedDocument(byte[] data)
        : this(CreateStream(data), true)
    {
        IsStreamLoaded = true;
    }

    /// <summary>
    /// Unlike the byte-only overload, the data is loaded untrimmed, and the MemoryStream over the
    /// caller's array becomes SourceStream.
    /// </summary>
    public PdfLoadedDocument(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        Identifier = password;
        IsStreamLoaded = true;
    }

    /// <summary>
    /// Copies the stream before disposing it, so the document never reads from a disposed stream;
    /// Load always works on the trimmed copy.
    /// </summary>
    private PdfLoadedDocument(Stream stream, bool disposeStream)
    {
        if (stream == null)
            throw new ArgumentNullException("");

        Stream trimmed = TrimStream(stream);
        if (disposeStream)
            stream.Dispose();

        Load(trimmed);
    }

    /// <summary>
    /// The caller keeps its own stream; the document parses a trimmed copy, and IsStreamLoaded
    /// makes Dispose close that copy only.
    /// </summary>
    public PdfLoadedDocument(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("");

        Stream trimmed = TrimStream(stream);
        Load(trimmed);
        IsStreamLoaded = true;
    }

    /// <summary>
    /// Loads the given stream directly, so it must stay readable and seekable for the document's
    /// lifetime. Password is stored first because Load calls CheckEncryption. This overload does
    /// not set IsStreamLoaded itself; the filename and byte overloads that chain here set it
    /// afterwards.
    /// </summary>
    public PdfLoadedDocument(Stream stream, string password)
    {
        if (stream == null)
            throw new ArgumentNullException("");
        if (password == null)
            throw new ArgumentNullException("");

        Password = password;
        Load(stream);
    }

    /// <summary>
    /// Dispose(false) skips the page renderers but still closes SourceStream if IsStreamLoaded is
    /// set.
    /// </summary>
    ~PdfLoadedDocument()
    {
        Dispose(false);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Set by CheckCatalog when the catalog holds certain entries.
    /// </summary>
    internal bool NeedsUpdate
    {
        get { return IsDirty; }
        set { IsDirty = value; }
    }

    /// <summary>
    /// Specifies the document catalog's PageLabels entry.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        // Setting a label appends it to PageNumbers and marks labels modified, so the next
        // WriteDocument rebuilds PageLabels. Each set adds one more entry, and BuildPageTree pairs
        // entry i with top-level page node i.
        get { return CurrentPageNumber; }
        set
        {
            if (PageNumbers == null)
                PageNumbers = new PdfPageNumberCollection();

            PageNumbersModified = true;
            PageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Holds the password for the password-taking filename and byte constructors.
    /// </summary>
    internal string Identifier
    {
        get { return DocumentId; }
        set { DocumentId = value; }
    }

    /// <summary>
    /// Gets the attachments.
    /// </summary>
    /// <value>The attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        // On first access, an existing attachments dictionary in the catalog is wrapped and
        // registered with the catalog. When there is none, CreateAttachments builds an empty
        // collection and links it into the catalog names, so this getter does not return null once
        // it has run.
        get
        {
            if (AttachmentCollection == null)
            {
                PdfDictionary attachments = GetAttachmentsDictionary();
                if (attachments != null)
                {
                    AttachmentCollection = new PdfAttachmentCollection(attachments, CrossTable);
                    if (AttachmentCollection != null)
                        Catalog.AddInternal(AttachmentCollection);
                }
                else
                    CreateAttachments();
            }
            return AttachmentCollection;
        }
    }

    /// <summary>
    /// Gets or sets the default color space of document.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        // Only RGB, CMYK and GrayScale are kept. The setter turns any other value into RGB, and
        // the getter reports RGB for any other stored value.
        get
        {
            if (ColorSpaceMode == PdfColorSpace.RGB || ColorSpaceMode == PdfColorSpace.CMYK || ColorSpaceMode == PdfColorSpace.GrayScale)
                return ColorSpaceMode;

            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                ColorSpaceMode = value;
            else
                ColorSpaceMode = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Read by the Form getter: when the file has no AcroForm, a new empty form is created only if
    /// this is true.
    /// </summary>
    public bool IsLoaded
    {
        get { return IsLoadedFlag; }
        set { IsLoadedFlag = value; }
    }

    /// <summary>
    /// Gets the AcroForm.
    /// </summary>
    /// <value>The form.</value>
    public override PdfForm Form
    {
        // Builds the form once from GetAcroForm. If there is no AcroForm and IsLoaded is false,
        // null is returned and not cached, so a later access tries again.
        get
        {
            if (FormWidget == null)
            {
                PdfDictionary acroForm = GetAcroForm();
                if (acroForm != null)
                {
                    FormWidget = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.AddInternal(FormWidget);
                    // When forms are not loaded with pages, every page of the document that owns
                    // the form's cross table that is a PdfPageWidget gets ResetPageWidget.
                    if (!PdfPageBase.LoadForm)
                    {
                        for (int i = 0; i < (FormWidget.CrossTable.Document as PdfLoadedDocument).Pages.Count; i++)
                        {
                            if ((FormWidget.CrossTable.Document as PdfLoadedDocument).Pages[i] is PdfPageWidget)
                                ((FormWidget.CrossTable.Document as PdfLoadedDocument).Pages[i] as PdfPageWidget).ResetPageWidget();
                        }
                    }
                }
                else if (IsLoaded)
                {
                    // A new empty form is created and a reference to it is stored in the catalog
                    // under NeedAppearances before it is registered.
                    FormWidget = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty("NeedAppearances", new PdfReferenceObject((IPdfWrapper)FormWidget));
                    Catalog.AddInternal(FormWidget);
                }
            }
            return FormWidget;
        }
    }

    /// <summary>
    /// Gets the bookmarks.
    /// </summary>
    /// <value>The bookmarks.</value>
    public override PdfBookmarkCollection BookmarkCollection
    {
        get
        {
            // An existing Outlines entry is dereferenced, wrapped once and repaired. Without one,
            // CreateBookmarks adds an Outlines entry, so later reads take the first branch and
            // find the cached collection.
            if (Catalog.ContainsKey("Outlines"))
            {
                if (Bookmarks2 == null)
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(Catalog["Outlines"]) as PdfDictionary;
                    Bookmarks2 = new PdfBookmarkCollection(outlines, CrossTable);
                    Bookmarks2.Repair();
                }
            }
            else if (Bookmarks2 == null)
            {
                Bookmarks2 = CreateBookmarks();
            }
            return Bookmarks2;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A cached level other than None is returned at once; None triggers the full scan
            // below.
            if (ConformanceLevelValue != PdfConformanceLevel.None)
                return ConformanceLevelValue;

            // First pass: each dictionary in a catalog array is checked by its name entry against
            // fixed values. One match gives Pdf_A1B; another needs a matching string in the
            // document information to give Pdf_X1A2001. The loop stops at the first match.
            PdfArray intents = Catalog[""] as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.Count; i++)
                {
                    PdfDictionary intent = intents[i] as PdfDictionary;
                    if (intent == null)
                        continue;

                    PdfName subtype = intent[""] as PdfName;
                    if (subtype.Value == "")
                    {
                        ConformanceLevelValue = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        PdfString version = DocumentInformation.Dictionary[""] as PdfString;
                        if (version.Value == "")
                        {
                            ConformanceLevelValue = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When the array exists, any result other than Pdf_A1B (including None) is final here.
            // A Pdf_A1B result from the array still goes through the XMP scan, which sets None if
            // it finds no match.
            if (intents != null && ConformanceLevelValue != PdfConformanceLevel.Pdf_A1B)
                return ConformanceLevelValue;

            string partName = "";
            string conformanceName = "";
            XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Second pass looks two levels into the XMP root: each grandchild node is tested by
            // its attributes, then by child elements of the same names. The first match gives
            // Pdf_A1B and ends both loops.
            foreach (XmlNode node in root.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute part = child.Attributes[partName];
                    XmlAttribute conformance = child.Attributes[conformanceName];
                    if (part != null && part.Value == "" && conformance != null && conformance.Value == "")
                    {
                        ConformanceLevelValue = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (child.InnerXml.Contains("") && child[partName].InnerText == "" && child[conformanceName].InnerText == "")
                    {
                        ConformanceLevelValue = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }

                if (found)
                    break;
            }

            // None is stored when nothing matched, so the next read scans again.
            if (!found)
                ConformanceLevelValue = PdfConformanceLevel.None;

            return ConformanceLevelValue;
        }
        set
        {
            ConformanceLevelValue = value;
        }
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <value>The document information.</value>
    public override PdfDocumentInformation DocumentInfo
    {
        get
        {
            // Usually set earlier by ReadDocumentInformation. When the trailer has no Info
            // dictionary, the base class's document information is used instead.
            if (DocumentInfoObject == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary info = PdfCrossTable.Dereference(trailer["Info"]) as PdfDictionary;
                if (info == null)
                    DocumentInfoObject = base.DocumentInformation;
                else
                    DocumentInfoObject = new PdfDocumentInformation(info, Catalog);
            }
            return DocumentInfoObject;
        }
    }

    internal override bool IsEncrypted
    {
        get { return EncryptedFlag; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Null throws ArgumentNullException and a missing file throws ArgumentException. A file with
    /// the read-only attribute is opened for reading only. Otherwise read/write access is tried,
    /// sharing read, and an IOException, such as the file being open elsewhere, falls back to a
    /// read-only stream.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException("");

        if (!File.Exists(filename))
            throw new ArgumentException("", "");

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
            throw new ArgumentNullException("");

        // The stream wraps the caller's array, so the bytes are not copied.
        return new MemoryStream(data);
    }

    /// <summary>
    /// First saves into Buffer, then requires SourceStream to be writable or throws PdfException.
    /// With IncrementalUpdate the update is appended after the current end; otherwise Save rewrites
    /// from position 0.
    /// </summary>
    public void SaveToFile()
    {
        Save(Buffer);

        if (!SourceStream.CanWrite)
            throw new PdfException("");

        using (PdfWriter writer = new PdfWriter(SourceStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0;
                Save(SourceStream);
            }

            // For filename constructors SourceStream holds the result in memory, so the file on
            // disk changes only through this copy. The int cast of Length limits the copy to
            // streams under 2 GB.
            if (!string.IsNullOrEmpty(FilePath))
            {
                using (FileStream file = new FileStream(FilePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)SourceStream.Length;
                    SourceStream.Position = 0;
                    byte[] data = new byte[length];
                    SourceStream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates an empty form only when none is cached, stores a reference to it in the catalog and
    /// registers it; repeat calls do nothing.
    /// </summary>
    public void EnsureForm()
    {
        if (FormWidget == null)
        {
            FormWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("", new PdfReferenceObject((IPdfWrapper)FormWidget));
            Catalog.AddInternal(FormWidget);
        }
    }

    /// <summary>
    /// Forms the attachments.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection with an empty one, prepares the catalog's attachment
        // structures and binds the name tree to the new collection.
        AttachmentCollection = new PdfAttachmentCollection();
        Catalog.CreateAttachments();
        Catalog.Names.SetCollection(AttachmentCollection);
        return AttachmentCollection;
    }

    /// <summary>
    /// Creates the bookmark.
    /// </summary>
    /// <returns></returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Writing the Outlines reference means BookmarkCollection afterwards takes its
        // existing-outlines branch and returns this cached instance.
        Bookmarks2 = new PdfBookmarkCollection();
        Catalog.SetProperty("Outlines", new PdfReferenceObject((IPdfWrapper)Bookmarks2));
        return Bookmarks2;
    }

    /// <summary>
    /// Saves the document to a stream.
    /// </summary>
    /// <param name="hstream">The stream.</param>
    public override void Save(Stream hstream)
    {
        using (PdfWriter writer = new PdfWriter(hstream))
        {
            // PreSave runs before the path is chosen. The incremental path needs all four
            // conditions: the security state matches the loaded encryption state, an encrypted
            // file's encryptor is unchanged, IncrementalUpdate is on, and the version on disk
            // equals FileStructure.Version. Example: a 1.2 file turns IncrementalUpdate off during
            // ReadVersion, so it is fully rewritten unless that flag is turned back on.
            PreSave();
            if (Security.Enabled == EncryptedFlag
                && !(EncryptedFlag && Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && GetFileVersion(false) == FileStructure.Version)
            {
                // The original bytes are copied first so the appended objects and cross-reference
                // section follow them.
                CopyOriginal(writer);
                WriteDocument(writer);
            }
            else
            {
                // A fresh cross table over the same stream and encryption dictionary is used only
                // for this write; the finally block puts the original back even if writing throws,
                // so the loaded document keeps its object table.
                PdfCrossTable crossTable = CrossTable;
                CrossTable = new PdfCrossTable(crossTable.Stream, crossTable.EncryptDictionary);
                CrossTable.EnableEncryptPerRef(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    CrossTable = crossTable;
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fieldsWidget)
    {
        // An empty list adds nothing and leaves the form alone. Otherwise a missing form is
        // created first, because the Form getter can return null when the file has no AcroForm and
        // IsLoaded is false.
        if (fieldsWidget.Count > 0)
        {
            if (Form == null)
            {
                EnsureForm();
            }
        }

        for (int i = 0, loopTo = fieldsWidget.Count; i < loopTo; i++)
        {
            PdfField field = fieldsWidget[i];
            // Each field is attached to the given page through the form's field collection.
            Form.Fields.Add(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, which does the copying.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> rs)
    {
        return Pages.ClonePage(doc, page, rs);
    }

    internal override PdfForm GetForm()
    {
        // The result is never null: if the getter leaves FormWidget empty, EnsureForm fills it and
        // the second Form read returns it.
        PdfFormWidget formWidget = this.Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureForm();
        }

        return this.Form;
    }

    private void Load(Stream stream)
    {
        // Seeking is needed because later reads jump to byte offsets in the source.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException("", "");

        // SourceStream, Trailer and the section collection are set before the cross table is
        // parsed. Encryption is checked before the catalog is wrapped, and the catalog is in place
        // before document information, version and tagged state are read.
        SourceStream = stream;
        PdfTrailer trailer = new PdfTrailer();
        Trailer = trailer;
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream);
        crossTable.EnableEncryptPerRef(this);
        CrossTable = crossTable;
        EncryptedFlag = CheckEncryption();
        Catalog = CreateCatalog();
        ReadDocumentInformation();
        ReadVersion();
        ReadTaggedInfo();
    }

    private void ReadTaggedInfo()
    {
        // FileStructure.TaggedPdf is changed only when the catalog's mark dictionary holds the
        // flag entry.
        PdfDictionary markInfo = CrossTable.Catalog[""] as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBoolean marked = markInfo[""] as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadVersion()
    {
        // Passing true lets a 1.2 header switch incremental updates off.
        FileStructure.Version = GetFileVersion(true);
    }

    private PdfVersion GetFileVersion(bool auto)
    {
        // Parses from position 0 of SourceStream. If the first line lacks the %PDF- prefix, or the
        // line matched after it is none of the listed headers, the result is Version1_5.
        PdfVersion fileVersion = PdfVersion.Version1_5;
        PdfParser reader = new PdfParser(SourceStream);
        reader.Position = 0;
        string s = reader.ReadLine();
        if (s.StartsWith("%PDF-"))
        {
            s = reader.ReadLine();
            switch (s)
            {
                case "%PDF-1.0":
                    fileVersion = PdfVersion.Version1_0;
                    break;
                case "%PDF-1.1":
                    fileVersion = PdfVersion.Version1_1;
                    break;
                case "%PDF-1.2":
                    fileVersion = PdfVersion.Version1_2;
                    // Only the loading call turns incremental updates off; Save calls with auto
                    // false so the check never changes settings. Example: "%PDF-1.2" with auto
                    // true gives Version1_2 and IncrementalUpdate false.
                    if (auto)
                    {
                        FileStructure.IncrementalUpdate = false;
                    }
                    break;
                case "%PDF-1.3":
                    fileVersion = PdfVersion.Version1_3;
                    break;
                case "%PDF-1.4":
                    fileVersion = PdfVersion.Version1_4;
                    break;
                case "%PDF-1.5":
                    fileVersion = PdfVersion.Version1_5;
                    break;
                case "%PDF-1.6":
                    fileVersion = PdfVersion.Version1_6;
                    break;
                case "%PDF-1.7":
                    fileVersion = PdfVersion.Version1_7;
                    break;
                default:
                    fileVersion = PdfVersion.Version1_5;
                    break;
            }
        }

        return fileVersion;
    }

    private PdfCatalogObject CreateCatalog()
    {
        // The raw catalog dictionary from the cross table is wrapped, and the wrapper is passed
        // with it to ReregisterReference before CheckCatalog inspects it.
        PdfCatalogObject catalog = new PdfCatalogObject(this, CrossTable.Catalog);
        PdfObjects.ReregisterReference(CrossTable.Catalog, catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
            CheckCatalog(dictionary);
        return catalog;
    }

    private void CheckCatalog(PdfDictionary catalog)
    {
        // Two catalog entries are checked in turn, each either a reference or a direct dictionary.
        // Either of two keys in either entry sets NeedsUpdate. The second entry is not checked
        // once the first has set it.
        if (catalog.ContainsKey(""))
        {
            if (catalog[""] is PdfReferenceObject)
            {
                PdfReferenceObject reference = catalog[""] as PdfReferenceObject;
                PdfDictionary dictionary = reference.PdfObject as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(""))
                    NeedsUpdate = true;
                else if (dictionary != null && dictionary.ContainsKey(""))
                    NeedsUpdate = true;
            }
            else if (catalog[""] is PdfDictionary)
            {
                PdfDictionary dictionary = catalog[""] as PdfDictionary;
                if (dictionary.ContainsKey(""))
                    NeedsUpdate = true;
                else if (dictionary.ContainsKey(""))
                    NeedsUpdate = true;
            }
        }

        if (NeedsUpdate)
            return;

        if (!catalog.ContainsKey(""))
            return;

        if (catalog[""] is PdfReferenceObject)
        {
            PdfReferenceObject reference = catalog[""] as PdfReferenceObject;
            PdfDictionary dictionary = reference.PdfObject as PdfDictionary;
            if (dictionary != null && dictionary.ContainsKey(""))
                NeedsUpdate = true;
            else if (dictionary != null && dictionary.ContainsKey(""))
                NeedsUpdate = true;
        }
        else if (catalog[""] is PdfDictionary)
        {
            PdfDictionary dictionary = catalog[""] as PdfDictionary;
            if (dictionary.ContainsKey(""))
                NeedsUpdate = true;
            else if (dictionary.ContainsKey(""))
                NeedsUpdate = true;
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        // Info may be a reference or a direct object; a direct one is wrapped in a reference so
        // both go through Dereference.
        IPdfPrimitive primitive = CrossTable.Trailer["Info"];
        if (primitive != null)
        {
            if (primitive is PdfReferenceObject)
            {
                info = PdfCrossTable.Dereference(primitive) as PdfDictionary;
            }
            else
            {
                PdfReferenceObject reference = new PdfReferenceObject(primitive);
                info = PdfCrossTable.Dereference(reference) as PdfDictionary;
            }
        }

        // Only for encrypted files with XMP metadata: each information string that exists is
        // replaced by the metadata value when that value is non-empty and differs. This covers
        // producer, creator, title, creator tool, and creation and modification dates written in a
        // fixed format.
        if (info != null && EncryptedFlag && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey("") && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info[""] as PdfString).Value)
            {
                info[""] = new PdfString(metadata.PDFSchema.GetProducer());
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info[""] as PdfString).Value)
            {
                info[""] = new PdfString(metadata.DublinCoreSchema.GetCreator().GetItems()[0]);
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info[""] as PdfString).Value)
            {
                info[""] = new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText());
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info[""] as PdfString).Value)
            {
                info[""] = new PdfString(metadata.BasicSchema.GetCreatorTool());
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info[""] as PdfString).Value)
            {
                DateTime created = metadata.BasicSchema.GetCreateDate();
                info[""] = new PdfString(created.ToString(""));
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info[""] as PdfString).Value)
            {
                DateTime modified = metadata.BasicSchema.GetModifyDate();
                info[""] = new PdfString(modified.ToString(""));
            }
        }

        if (info != null)
        {
            // Without an Info dictionary DocumentInfoObject stays null, and the DocumentInfo
            // getter falls back later.
            DocumentInfoObject = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReregisterReference(info, ((IPdfWrapper)DocumentInfoObject).Element);
        }
    }

    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;

        // Without an encryption dictionary the file is treated as unencrypted, and Password and
        // Security are left unchanged.
        if (encryptDictionary == null)
            return encrypted;

        if (Password == null)
            Password = string.Empty;

        // An encrypted file must have the trailer ID array; its first element is passed to the
        // password check.
        IPdfPrimitive ids = trailer[""];
        if (ids == null)
            throw new PdfDocumentException("");

        PdfArray idArray = ids as PdfArray;
        PdfString id = idArray[0] as PdfString;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();

        if (encryptDictionary != null && encryptDictionary.ContainsKey(""))
            encryptor.SetEncryptMetadata((encryptDictionary[""] as PdfBoolean).Value);

        encryptor.ReadFromDictionary(encryptDictionary);
        // A wrong password closes the document before throwing, so the constructor fails with the
        // object already released.
        if (!encryptor.CheckPassword(Password, id))
        {
            Close(true);
            throw new PdfDocumentException("");
        }

        // After a good password the encryption dictionary is marked as not encrypted, the
        // encryptor becomes the document's security, and the cross table uses it to decrypt
        // objects as they are read.
        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        Security = security;
        CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    private PdfDictionary GetAcroForm()
    {
        PdfCatalogObject catalog = Catalog;
        PdfDictionary acroForm = PdfCrossTable.Dereference(catalog["AcroForm"]) as PdfDictionary;
        // Starts as an empty array, so the fallback below applies both when there is no AcroForm
        // and when it has no Fields entry.
        PdfArray fields = new PdfArray();

        if (acroForm != null && acroForm.ContainsKey("Fields"))
            fields = acroForm["Fields"] as PdfArray;

        // When no fields were found and the catalog holds a second form entry, that entry's
        // dictionary replaces the AcroForm result.
        if (catalog.ContainsKey("") && fields.Count == 0)
            acroForm = PdfCrossTable.Dereference(catalog[""]) as PdfDictionary;

        return acroForm;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalogObject catalog = Catalog;
        // Returns null when the entry is missing or is not a dictionary.
        return PdfCrossTable.Dereference(catalog[""]) as PdfDictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        // The page label tree is rebuilt only after PageNumber has been set.
        if (PageNumbersModified)
            BuildPageTree();

        CrossTable.Save(writer);
        // The cross-reference table is built from the writer after all objects are written.
        CrossReferenceTable = new PdfCrossReferenceTable(writer);
    }

    private void CopyOriginal(PdfWriter writer)
    {
        // Reads the whole source from the start in a single Read call; the int cast limits it to
        // sources under 2 GB.
        long length = SourceStream.Length;
        byte[] data = new byte[length];
        SourceStream.Position = 0;
        SourceStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    private Stream TrimStream(Stream stream)
    {
        // Reads every byte from position 0 and drops trailing zero bytes. Example: 10 bytes ending
        // in two zeros give end index 7 and an 8-byte copy. The result is an expandable
        // MemoryStream, which SaveToFile can write to, and Write leaves it positioned at its end.
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);

        int end = data.Length - 1;
        while (data[end] == 0)
            end--;

        byte[] trimmed = new byte[end + 1];
        Array.Copy(data, trimmed, end + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }

    #endregion Methods

    #region IDisposable Members

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    public override void Dispose()
    {
        // The finalizer is suppressed because the disposed flag already prevents a second release.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        // Both the interface call and the public method end in Dispose(true).
        Dispose();
    }

    #endregion IDisposable Members

    #region Helper methods
    private void Dispose(bool disposing)
    {
        // IsDisposed is set before any release, so repeat calls, including Close calling Dispose,
        // return here.
        if (IsDisposed)
            return;

        IsDisposed = true;
        // Page renderers are released only on an explicit Dispose, not from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase pageBase = Pages[i];
                PdfPageRenderer renderer = pageBase.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }

        if (IsStreamLoaded && SourceStream != null)
        {
            SourceStream.Close();
            SourceStream.Dispose();
        }

        // Cached form, pages and bookmarks are cleared, so properties rebuild them if they are
        // read after disposal.
        SourceStream = null;
        FormWidget = null;
        MPages = null;
        Bookmarks2 = null;
    }
    #endregion Helper methods

    #region object

    /// <summary>
    /// Close document and release all object
    /// </summary>
    /// <param name="disposing"></param>
    public override void Close(bool disposing)
    {
        m_sections = null;
        base.Close(disposing);
        // Ends in Dispose, which also closes SourceStream when IsStreamLoaded is set.
        this.Dispose();
    }

    /// <summary>
    /// Replicate current document
    /// </summary>
    /// <returns>copy of current document</returns>
    public override object Clone()
    {
        // MemberwiseClone is shallow: the copy shares SourceStream, the cross table, the cached
        // wrappers and the IsDisposed flag, so disposing one closes the stream the other reads.
        return this.MemberwiseClone();
    }

    #endregion object

    #region page number

    /// <summary>
    /// Create page number
    /// </summary>
    internal void BuildPageTree()
    {
        // Reuses an existing PageLabels dictionary or adds one. Nums is replaced on every call, so
        // labels are always rebuilt from PageNumbers.
        PdfDictionary pageLabels = Catalog["PageLabels"] as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog["PageLabels"] = pageLabels;
        }

        PdfArray nums = new PdfArray();
        pageLabels["Nums"] = nums;

        IPdfPrimitive pages = Catalog[""];
        PdfDictionary pagesDictionary = CrossTable.GetObject(pages) as PdfDictionary;
        PdfArray kids = pagesDictionary[""] as PdfArray;

        int startPage = 0;
        // Each top-level page node adds a pair of its first page index and its label. A missing
        // label becomes a default PdfPageNumber. Example: nodes holding 3 and 2 kids give Nums [0,
        // label0, 3, label1].
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber label = PageNumbers[i];
            if (label == null)
                label = new PdfPageNumber();

            nums.Add(new PdfNumber(startPage));

            PdfReferenceObject reference = kids[i] as PdfReferenceObject;
            PdfDictionary dic = CrossTable.GetObject(reference) as PdfDictionary;
            PdfArray sectionKids = dic[""] as PdfArray;
            startPage += sectionKids.Count;

            nums.Add(((IPdfWrapper)label).Element);
        }
    }

    #endregion page number

    #region Verify

    /// <summary>
    /// Verifies the signature.
    /// </summary>
    /// <param name="signatureName">Name of the signature.</param>
    /// <returns><c>true</c> if verify successful , otherwise <c>false</c>.</returns>
    /// <exception cref="System.ArgumentException">
    /// </exception>
    internal override bool VerifySignature(string signatureName)
    {
        // A null or empty name throws. A form without fields throws ApplicationException, as does
        // a name with no matching signature field.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("Parameter name = null!");

        PdfFormWidget form = (PdfFormWidget)Form;

        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("No signature is found in the document.");
        }

        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);

        if (field == null)
        {
            throw new ApplicationException(String.Format("No signature was found with name {0}", signatureName));
        }

        PdfDictionary dic = field.Dictionary;

        try
        {
            PdfDictionary signature;
            // The signature value may be an indirect reference or a direct dictionary; a missing
            // or non-dictionary value returns false.
            if (dic["V"] is PdfReferenceObject)
                signature = (dic["V"] as PdfReferenceObject).PdfObject as PdfDictionary;
            else
                signature = dic["V"] as PdfDictionary;

            if (signature == null)
                return false;

            PdfArray byteRange = signature["ByteRange"] as PdfArray;
            if (byteRange == null)
                byteRange = signature[""] as PdfArray;

            byte[] data = GetByteRange(byteRange);
            // When the field following this one in the form has a name different from
            // signatureName, the bytes covered by that field's range are verified against this
            // signature instead.
            PdfSignatureFieldWidget next = FindNextSignatureField(form, signatureName);
            PdfDictionary nextDictionary = next == null ? null : next.Dictionary;

            if (nextDictionary != null && nextDictionary[""] != null && (nextDictionary[""] as PdfString).Value != signatureName)
            {
                PdfArray nextRange = nextDictionary[""] as PdfArray;
                if (nextRange == null)
                    nextRange = nextDictionary[""] as PdfArray;

                byte[] nextData = GetByteRange(nextRange);
                return PdfSignatureHandler.Create(signature).Verify(nextData);
            }

            return PdfSignatureHandler.Create(signature).Verify(data);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("No signature was found with name {0}", signatureName));
        }
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;

        // Returns the first signature field whose Signature name matches, or whose dictionary name
        // entry matches; other field types are skipped.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dic = field.Dictionary;

            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;

            if (dic != null && dic[""] != null && (dic[""] as PdfString).Value == signatureName)
                return field;
        }

        return null;
    }

    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;

        // For the first matching field, returns the entry right after it, cast to a signature
        // field and so null if it is another type, or the match itself when it is last. With no
        // match, the result is the last entry cast the same way, or null for an empty list.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dic = field.Dictionary;

            if ((dic != null && dic[""] != null && (dic[""] as PdfString).Value == signatureName)
                || (field.Signature != null && field.Signature.SignatureName == signatureName))
            {
                if (i != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;

                return field;
            }
        }

        return field;
    }

    /// <summary>
    /// Checks whether the document holds signatures.
    /// </summary>
    /// <returns></returns>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;

        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("No signature is found in the document.");
        }

        // Returns true as soon as a signature field's referenced dictionaries contain a matching
        // name value. Otherwise the answer is whether a catalog permissions dictionary holds a
        // certain key.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dic = field.Dictionary;
            if (!dic.ContainsKey(""))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dic[""]) as PdfArray;
            // foreach casts each array element to PdfDictionary, so a non-dictionary element
            // throws.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey("") && (PdfCrossTable.Dereference(reference[""]) as PdfString).Value == "")
                {
                    return true;
                }
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[""]) as PdfDictionary;
        if (permissions == null)
            return false;

        return permissions.ContainsKey("");
    }

    /// <summary>
    /// Remove Sign Fields
    /// </summary>
    internal void RemoveSignature()
    {
        PdfFormWidget form = (PdfFormWidget)this.Form;

        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("No signature is found in the document.");
        }

        // Signature fields whose referenced dictionaries match are removed from FieldsWidget while
        // the index loop runs. Afterwards a key is removed from the catalog permissions dictionary
        // when present.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dic = field.Dictionary;
            if (!dic.ContainsKey(""))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dic[""]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey("") && (PdfCrossTable.Dereference(reference[""]) as PdfString).Value == "")
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[""]) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(""))
            permissions.Remove("");
    }

    /// <summary>
    /// Gets the signature data.
    /// </summary>
    /// <param name="signatureName">Name of the signature.</param>
    /// <exception cref="System.ArgumentException">
    /// </exception>
    internal byte[] GetSignatureData(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("Parameter name = null!");

        PdfFormWidget form = (PdfFormWidget)this.Form;

        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("No signature is found in the document.");
        }

        // Only the first field matching by dictionary name or Signature name is used, because the
        // body either returns or throws; with no match the result is null.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dic = field.Dictionary;
            bool matches = (dic != null && dic[""] != null && (dic[""] as PdfString).Value == signatureName)
                || (field.Signature != null && field.Signature.SignatureName == signatureName);
            if (!matches)
                continue;

            try
            {
                PdfDictionary signature;
                if (dic["V"] is PdfReferenceObject)
                    signature = (dic["V"] as PdfReferenceObject).PdfObject as PdfDictionary;
                else
                    signature = dic["V"] as PdfDictionary;

                IPdfPrimitive content = signature[""];
                // Returns null when the signature's content entry is a PdfFormFieldBase; otherwise
                // the handler built from the signature dictionary gives the data.
                if (content is PdfFormFieldBase)
                    return null;

                return PdfSignatureHandler.Create(signature).GetData();
            }
            catch
            {
                throw new ArgumentException(string.Format("No signature was found with name {0}", signatureName));
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the signature contents.
    /// </summary>
    /// <param name="signatureName">Name of the signature.</param>
    /// <exception cref="System.ArgumentException">
    /// </exception>
    internal byte[] GetSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("Parameter name = null!");

        PdfFormWidget form = (PdfFormWidget)this.Form;

        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("No signature is found in the document.");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dic = field.Dictionary;
            // Unlike GetSignatureData, fields match here only by the name entry in their
            // dictionary, not by Signature.SignatureName.
            if (dic == null || dic[""] == null || (dic[""] as PdfString).Value != signatureName)
                continue;

            try
            {
                PdfDictionary signature;
                if (dic["V"] is PdfReferenceObject)
                    signature = (dic["V"] as PdfReferenceObject).PdfObject as PdfDictionary;
                else
                    signature = dic["V"] as PdfDictionary;

                // Returns the raw bytes of the signature's string entry; any failure, such as a
                // missing entry, becomes an ArgumentException.
                return (signature[""] as PdfString).Bytes;
            }
            catch
            {
                throw new ArgumentException(string.Format("No signature was found with name {0}", signatureName));
            }
        }

        return null;
    }

    private byte[] GetByteRange(PdfArray byteRanges)
    {
        long streamLength = SourceStream.Length;
        long total = 0;
        // The array is read as start and length pairs, and a trailing odd element is ignored.
        // Every pair must be numbers, non-negative and inside the stream, and the running total
        // must not exceed the stream length; otherwise PdfDocumentException is thrown before
        // anything is allocated.
        for (int i = 0; i < byteRanges.Count / 2; i++)
        {
            PdfNumber start = byteRanges[2 * i] as PdfNumber;
            PdfNumber count = byteRanges[2 * i + 1] as PdfNumber;
            if (start == null || count == null || start.IntValue < 0 || count.IntValue < 0
                || (long)start.IntValue + count.IntValue > streamLength)
                throw new PdfDocumentException("");

            total += count.IntValue;
            if (total > streamLength)
                throw new PdfDocumentException("");
        }

        byte[] resultArray = new byte[total];
        int length = 0;
        // The segments are joined in array order. Example: [0, 100, 300, 50] on a 400-byte stream
        // gives 150 bytes, bytes 0 to 99 followed by bytes 300 to 349.
        for (int i = 0; i < byteRanges.Count / 2; i++)
        {
            ReadData(resultArray, (byteRanges[2 * i] as PdfNumber).IntValue, length, (byteRanges[2 * i + 1] as PdfNumber).IntValue);
            length += (byteRanges[2 * i + 1] as PdfNumber).IntValue;
        }

        return resultArray;
    }

    private int ReadData(byte[] bufer, int offset, int offsetData, int kol)
    {
        // The stream position is saved and restored so reading a segment does not move the source
        // for other readers. The return value is the count Read reports, which can be smaller than
        // kol.
        long position = SourceStream.Position;
        SourceStream.Seek(offset, SeekOrigin.Begin);
        int FieldsCount = SourceStream.Read(bufer, offsetData, kol);
        SourceStream.Seek(position, SeekOrigin.Begin);

        return FieldsCount;
    }

    #endregion
}
