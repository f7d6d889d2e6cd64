/*
 * Loads an existing PDF from a file path, a byte array or a seekable stream, parses its
 * cross-reference data and catalog, and exposes forms, bookmarks, attachments, document
 * information and conformance level, most of them built on first access and cached. Every
 * constructor ends in LoadFromStream, which sets up the header, sections, reader, encryption state
 * and catalog in that order and then reads the info dictionary, version and mark info, since each
 * later step reads CrossTable or Catalog set by an earlier one. Save either copies the original
 * bytes and appends an update or rewrites the whole document through a fresh reader. SaveChanges
 * writes back into the source stream and, when a path is known, into that file.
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
/// Adds IDisposable and a finalizer to PdfDocumentBase because the document may hold an open file
/// stream for its whole lifetime.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region fileds

    /// <summary>
    /// Stream the document was parsed from. It is set by LoadFromStream, read again by ReadVersion,
    /// CopySourceTo and SaveChanges, and set to null on dispose.
    /// </summary>
    private Stream sourceStream = null;
    /// <summary>
    /// Created by both Stream constructors, and so by every constructor; SaveChanges first renders
    /// the document into it.
    /// </summary>
    private MemoryStream memoryBuffer;
    /// <summary>
    /// Set only by the path and byte-array constructors, after the chained Stream constructor has
    /// finished loading; Dispose closes sourceStream only when it is true.
    /// </summary>
    private bool ownsStream = false;
    /// <summary>
    /// Set only by the path constructors; SaveChanges copies the saved bytes to this file when it
    /// is non-empty.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Password that IsPasswordProtected checks against the encryption dictionary; a null value is
    /// turned into an empty string there.
    /// </summary>
    private string ownerPassword;
    /// <summary>
    /// Result of IsPasswordProtected. Save compares it with Security.Enabled to find out whether
    /// encryption was switched on or off since loading.
    /// </summary>
    private bool isEncrypted;
    private bool isDisposed = false;
    /// <summary>
    /// Set to true by CheckPendingChanges when the catalog entry it inspects holds either of two
    /// keys; nothing in this class clears it.
    /// </summary>
    private bool hasPendingChanges;
    /// <summary>
    /// Cached form, filled by the Form getter or created empty by KeepFormFields.
    /// </summary>
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    private PdfAttachmentCollection attachments;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept; the ColorSpace setter maps any other value to RGB.
    /// </summary>
    private PdfColorSpace colorSpace;
    /// <summary>
    /// Cached result of the ConformanceLevel getter; None means "not found", so the getter runs its
    /// scan again.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// The PageNumber getter returns this field, while the setter appends to pageNumbers and does
    /// not assign it.
    /// </summary>
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Labels indexed by the position of each kid of the page tree root when WritePageLabels runs.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; WriteDocument writes page labels only when it is true.
    /// </summary>
    private bool pageNumbersModified;
    #endregion

    #region constructors

    /// <summary>
    /// Opens the file through OpenRead and loads it through the Stream constructor, which trims
    /// trailing zero bytes; ownsStream and filePath are assigned only after loading succeeds.
    /// </summary>
    public PdfFileDocument(string fileName)
        : this(OpenRead(fileName))
    {
        ownsStream = true;
        filePath = fileName;
    }

    /// <summary>
    /// The chained constructor has already stored the password in ownerPassword and verified it
    /// during loading; Password only keeps a copy.
    /// </summary>
    public PdfFileDocument(string fileName, string password)
        : this(OpenRead(fileName), password)
    {
        ownsStream = true;
        Password = password;
        filePath = fileName;
    }

    /// <summary>
    /// Wraps the bytes in a MemoryStream and loads it through the trimming Stream constructor.
    /// </summary>
    public PdfFileDocument(byte[] documentBytes)
        : this(OpenReadStream(documentBytes))
    {
        ownsStream = true;
    }

    public PdfFileDocument(byte[] documentBytes, string password)
        : this(OpenReadStream(documentBytes), password)
    {
        Password = password;
        ownsStream = true;
    }

    /// <summary>
    /// Copies the stream through CutLastZero, which disposes the caller's stream, and loads the
    /// in-memory copy. No password is given, so an encrypted file is checked against an empty
    /// password.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        memoryBuffer = new MemoryStream();

        if (stream == null)
            throw new ArgumentNullException("document");

        Stream temp_Stream = CutLastZero(stream);
        this.LoadFromStream(temp_Stream);
    }

    /// <summary>
    /// Unlike the single-argument overload, this loads the caller's stream directly with no copy or
    /// trimming. The password must be set before LoadFromStream because IsPasswordProtected reads
    /// it there.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        memoryBuffer = new MemoryStream();

        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        if (password == null)
        {
            throw new ArgumentNullException("password");
        }

        ownerPassword = password;
        LoadFromStream(stream);
    }

    /// <summary>
    /// The isDisposed guard makes this a no-op after an explicit Dispose, which also suppresses
    /// finalization.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    #endregion

    #region private function
    /// <summary>
    /// Returns a read-write stream when it can, so that SaveChanges can write back into the source;
    /// otherwise it returns a read-only stream.
    /// </summary>
    private static Stream OpenRead(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }

        // A missing file is reported as ArgumentException, not FileNotFoundException.
        if (!File.Exists(fileName))
        {
            throw new ArgumentException("fileName", "fileName");
        }
        FileInfo fileInfo = new FileInfo(fileName);
        // A file marked read-only is opened only for reading, so SaveChanges later throws on its
        // CanWrite check.
        bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;

        if (readOnly)
        {
            FileStream stream = fileInfo.OpenRead();
            return stream;
        }
        else
        {
            // FileShare.Read lets other readers open the file while this document holds it open
            // for writing.
            try
            {
                FileStream writableStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                return writableStream;
            }
            catch (IOException)
            {
                FileStream stream = fileInfo.OpenRead();
                return stream;
            }
        }
    }

    private static Stream OpenReadStream(byte[] documentBytes)
    {
        if (documentBytes == null)
        {
            throw new ArgumentNullException("documentBytes");
        }
        // MemoryStream over the caller's array wraps that array, so writes to the stream change
        // the caller's bytes.
        MemoryStream stream = new MemoryStream(documentBytes);
        return stream;
    }

    #endregion

    #region 属性

    /// <summary>
    /// Assigned only by the password constructors after loading; password checks use ownerPassword
    /// instead.
    /// </summary>
    internal string Password { get; set; }

    internal bool HasPendingChanges
    {
        get { return hasPendingChanges; }
        set { hasPendingChanges = value; }
    }

    /// <summary>
    /// True only when an encryption dictionary exists, its check flag allows password checking, and
    /// the password was accepted.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        // Each assignment appends, so the nth value set becomes the label for the nth kid of the
        // page tree root when WritePageLabels runs.
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersModified = true;
            pageNumbers.Add(value);
        }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Returns null while the catalog has no dictionary under the name-tree key, and tries
            // again on the next access because nothing is cached.
            if (attachments == null)
            {
                PdfDictionary dict = GetNameTreeValues();
                if (dict != null)
                {
                    attachments = new PdfAttachmentCollection(dict, this.CrossTable);
                    Catalog.OnEnableAttachment(attachments);
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Values outside the three supported spaces read back as RGB.
            if (colorSpace == PdfColorSpace.RGB
                || colorSpace == PdfColorSpace.CMYK
                || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB
                || value == PdfColorSpace.CMYK
                || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
            }
            else
            {
                colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public override PdfForm Form
    {
        get
        {
            // Returns null when the catalog has no form dictionary; GetForm and AddFields then
            // create an empty one through KeepFormFields.
            if (form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.Form = form;
                    // Unless widget loading is suppressed, each page that is a PdfPageWidget loads
                    // its widgets once the form exists, so page annotations are tied to the form
                    // fields just registered on the catalog.
                    if (!PdfPageBase.SuppressWidgetLoading)
                    {
                        PdfFileDocument owner = form.CrossTable.Document as PdfFileDocument;
                        for (int i = 0; i < owner.Pages.Count; i++)
                        {
                            if (owner.Pages[i] is PdfPageWidget)
                            {
                                (owner.Pages[i] as PdfPageWidget).LoadWidgets();
                            }
                        }
                    }
                }
            }
            return form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                // When the catalog has an outlines entry, its dictionary is dereferenced and
                // loaded; otherwise GetBookmarks creates an empty collection and registers it, so
                // the getter returns a non-null collection in either branch.
                if (Catalog.ContainsKey(PdfNamedAction.Decode("", 1)))
                {
                    PdfDictionary outlines = PdfReader.Dereference(Catalog.GetValue(PdfNamedAction.Decode("", 1))) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.Load();
                }
                else
                {
                    bookmarks = GetBookmarks();
                }
            }
            return bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Only a level other than None counts as cached; a None result makes every call scan
            // again.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }

            PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.Decode("", 3)) as PdfArray;
            if (outputIntents != null)
            {
                // Entries of the output-intent array that are not dictionaries are skipped. The
                // first intent whose subtype matches the first value gives Pdf_A1B; the second
                // branch also needs a matching version string in the info dictionary and gives
                // Pdf_X1A2001.
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents[i] as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfNameObject subtype = intent.GetValue(PdfNamedAction.Decode("", 3)) as PdfNameObject;
                    if (subtype.Value == PdfNamedAction.Decode("", 3))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == PdfNamedAction.Decode("", 3)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.Decode("", 3)))
                    {
                        PdfStringObject version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.Decode("", 3)) as PdfStringObject;
                        if (version.Value == PdfNamedAction.Decode("", 3))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return conformanceLevel;
            }

            string name = PdfNamedAction.Decode("", 3);
            string value = PdfNamedAction.Decode("", 3);
            XmlElement meta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool flag = false;

            // Looks at the grandchildren of the xmpmeta element, accepting the two values either
            // as attributes or as child elements; flag lets the inner break also end the outer
            // loop.
            foreach (XmlNode child in meta.ChildNodes)
            {
                foreach (XmlNode node in child.ChildNodes)
                {
                    XmlAttribute xa = node.Attributes[name];
                    XmlAttribute xa2 = node.Attributes[value];

                    if (xa != null && xa2 != null
                        && xa.Value == PdfNamedAction.Decode("", 3)
                        && xa2.Value == PdfNamedAction.Decode("", 3))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag = true;
                        break;
                    }

                    if (node.InnerXml.Contains(PdfNamedAction.Decode("", 3))
                        && node[name].InnerText == PdfNamedAction.Decode("", 3)
                        && node[value].InnerText == PdfNamedAction.Decode("", 3))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag = true;
                        break;
                    }
                }

                if (flag)
                    break;
            }

            if (flag)
            {
                return conformanceLevel;
            }

            conformanceLevel = PdfConformanceLevel.None;
            return conformanceLevel;
        }
    }

    #endregion

    #region public function

    /// <summary>
    /// Renders into memoryBuffer first, then requires a writable source. With incremental update
    /// on, the writer is moved to the end so only the update is appended to the existing bytes;
    /// otherwise the whole document is saved over the source from position 0.
    /// </summary>
    public void SaveChanges()
    {
        Save(memoryBuffer);
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.Decode("", 4));
        }

        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0L;
                Save(sourceStream);
            }

            // When the document was opened from a path, the whole source stream is read back from
            // position 0 and written over the file.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)sourceStream.Length;
                    sourceStream.Position = 0L;
                    byte[] buffer = new byte[length];
                    sourceStream.Read(buffer, 0, length);
                    fs.Write(buffer, 0, length);
                    fs.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Add PdfFormWidget for PdfDocument
    /// </summary>
    public void KeepFormFields()
    {
        // Checks the cached field, not the Form property; callers in this class read Form first,
        // so an existing form dictionary is loaded before this creates a new empty form and points
        // the catalog entry at it.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.Decode("", 19), new PdfReference((IPdfWrapper)form));
            Catalog.Form = form;
        }
    }

    /// <summary>
    /// Each call replaces any cached or loaded collection with a new empty one and adds it to the
    /// catalog's attachments.
    /// </summary>
    public PdfAttachmentCollection GetAttachment()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.OnEnableAttachment();
        Catalog.Attachment.Add(attachments);
        return attachments;
    }

    /// <summary>
    /// Each call replaces the cached collection with a new empty one and stores a reference to it
    /// in the catalog, so previously loaded outlines are no longer referenced from it.
    /// </summary>
    public PdfBookmarkCollection GetBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.Decode("", 5), new PdfReference((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// <see cref="PdfDocumentBase.Save(Stream)"/>
    /// </summary>       
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            BeginSave();

            // The whole document is rewritten when encryption was switched on or off since
            // loading, when the existing encryptor's settings changed, or when incremental update
            // is off. For example, a file loaded unencrypted (isEncrypted false) whose Security is
            // then enabled gives true != false, so it is rewritten.
            bool rewrite = Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.IsChanged())
                || !FileStructure.IncrementalUpdate;

            if (rewrite)
            {
                // A temporary reader over the same stream and encryption dictionary serializes the
                // whole document; the finally block puts the original reader back even when
                // writing throws.
                PdfReader savedReader = CrossTable;
                SetCrossTable(new PdfReader(savedReader.Stream, savedReader.EncryptionDictionary));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    SetCrossTable(savedReader);
                }
            }
            else
            {
                // Incremental path: the original bytes are copied unchanged, then only the update
                // is appended after them.
                CopySourceTo(writer);
                WriteDocument(writer);
            }
        }
    }

    #endregion

    /// <summary>
    /// see <see cref="PdfDocumentBase.AddFields(PdfDocumentBase,PdfPageBase,List{PdfField})"/>
    /// </summary>
    internal override void AddFields(PdfDocumentBase source_doc, PdfPageBase destPage, List<PdfField> fields)
    {
        // An empty list changes nothing, not even creating a form; otherwise a form is created
        // when needed, and each field is added to destPage in list order.
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                KeepFormFields();
            }

            for (int i = 0; i < fields.Count; i++)
            {
                PdfField s_field = fields[i];
                Form.Fields.Add(s_field, destPage);
            }
        }
    }

    /// <summary>
    /// <see cref="PdfDocumentBase.ClonePage(PdfDocumentBase,PdfPageBase,List{PdfArray})"/>
    /// </summary>       
    internal override PdfPageBase ClonePage(PdfDocumentBase sourceDoc, PdfPageBase templatePage, List<PdfArray> fields)
    {
        PdfPageBase destPage = Pages.ClonePage(sourceDoc, templatePage, fields);
        return destPage;
    }

    #region Document Information

    /// <summary>
    /// see <see cref="PdfDocumentBase.DocumentInformation"/>
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Usually already filled by ReadDocumentInformation during loading; if the trailer has
            // no info dictionary, the base class supplies a default.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary info = PdfReader.Dereference(trailer.GetValue(PdfNamedAction.Decode("", 0))) as PdfDictionary;
                if (info == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(info, Catalog);
                }
            }

            return documentInformation;
        }
    }

    #endregion

    /// <summary>
    /// Unlike the Form property, this never returns null, because it creates an empty form when
    /// none exists.
    /// </summary>
    internal override PdfForm GetForm()
    {
        {
            PdfFormWidget temp = Form as PdfFormWidget;
            if (null == temp)
                KeepFormFields();

            return this.Form;
        }
    }

    #region Dispose Method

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
    /// The disposing flag is not used, so the finalizer and Dispose run the same cleanup. Clearing
    /// the cached references makes later access rebuild the cached members or fail, since
    /// sourceStream is gone.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }

        isDisposed = true;
        if (ownsStream)
        {
            sourceStream.Close();
        }

        sourceStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    #endregion

    /// <summary>
    /// <see cref="PdfDocumentBase.Close(bool)"/>
    /// </summary>       
    public override void Close(bool closeStream)
    {
        // Also called from IsPasswordProtected when the password is rejected, which releases the
        // document before the exception is thrown.
        m_sections = null;
        base.Close(closeStream);
        this.Dispose();
    }

    /// <summary>
    /// <see cref="PdfDocumentBase.Clone"/>
    /// </summary>       
    public override object Clone()
    {
        // Shallow copy: the clone shares the source stream, cross table and caches, so disposing
        // either one closes the stream for both when ownsStream is set.
        return MemberwiseClone();
    }

    #region  内部全局函数

    /// <summary>
    /// Makes sure the catalog has a labels dictionary and replaces its number array with fresh
    /// pairs of start index and label, one pair per kid of the page tree root.
    /// </summary>
    internal void WritePageLabels()
    {
        PdfDictionary labels = Catalog.GetValue(PdfNamedAction.Decode("", 7)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetItem(PdfNamedAction.Decode("", 7), labels);
        }

        PdfArray numbers = new PdfArray();
        labels.SetItem(PdfNamedAction.Decode("", 7), numbers);
        IPdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.Decode("", 7));
        PdfDictionary pages = CrossTable.Resolve(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.Decode("", 7)) as PdfArray;
        int startIndex = 0;

        // startIndex adds up the size of each kid's own Kids array. For kids with 3 and 2
        // children, the array becomes 0, label0, 3, label1. A null entry in pageNumbers is written
        // as a default PdfPageNumber.
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }

            numbers.Add(new PdfIntegerObject(startIndex));
            PdfReference kidReference = kids[i] as PdfReference;
            PdfDictionary kid = CrossTable.Resolve(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.Decode("", 7)) as PdfArray;
            startIndex += kidPages.Count;
            numbers.Add(((IPdfWrapper)number).Element);
        }
    }

    /// <summary>
    /// Seeking is required because the reader jumps to cross-reference offsets and ReadVersion
    /// rewinds to position 0.
    /// </summary>
    private void LoadFromStream(Stream stream)
    {
        if (!stream.CanSeek)
        {
            throw new ArgumentException("stream", "stream");
        }

        if (!stream.CanRead)
        {
            throw new ArgumentException("stream", "stream");
        }

        sourceStream = stream;

        PdfFileHeader header = new PdfFileHeader();
        SetFileHeader(header);
        m_sections = new PdfSectionCollection(this);

        PdfReader reader = new PdfReader(stream);
        reader.SetDocument(this);
        SetCrossTable(reader);

        // The password check runs before BuildCatalog, so the encryptor is already set on the
        // cross table when the catalog is built.
        isEncrypted = IsPasswordProtected();
        SetCatalog(BuildCatalog());

        // The info dictionary is read before the version because ReadDocumentInformation needs
        // Catalog, which was just set.
        ReadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    #endregion

    #region private function

    private void ReadMarkInfo()
    {
        // Copies the marked flag into FileStructure.TaggedPdf only when the catalog's mark-info
        // dictionary holds the key; otherwise the default is kept.
        PdfDictionary markInfo = CrossTable.DocumentCatalog.GetValue(PdfNamedAction.Decode("", 4)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.Decode("", 4)))
        {
            PdfMarkInfo marked = markInfo.GetValue(PdfNamedAction.Decode("", 4)) as PdfMarkInfo;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadVersion()
    {
        // Uses a separate reader from position 0 to read the header tokens; a first token without
        // the expected prefix, a missing second token, or an unknown second token leaves the
        // version unchanged.
        PdfFileReader reader = new PdfFileReader(sourceStream);
        reader.Position = 0L;
        string token = reader.ReadToken();
        if (!token.StartsWith(PdfNamedAction.Decode("", 1)))
        {
            return;
        }

        token = reader.ReadToken();
        if (token == null)
        {
            return;
        }

        if (token == PdfNamedAction.Decode("", 1))
        {
            FileStructure.Version = PdfVersion.Version1_4;
        }
        else if (token == PdfNamedAction.Decode("", 1))
        {
            FileStructure.Version = PdfVersion.Version1_0;
        }
        else if (token == PdfNamedAction.Decode("", 1))
        {
            FileStructure.Version = PdfVersion.Version1_1;
        }
        else if (token == PdfNamedAction.Decode("", 1))
        {
            FileStructure.Version = PdfVersion.Version1_2;
            // Only this version also turns off incremental update, which makes every later Save
            // take the full-rewrite path.
            FileStructure.IncrementalUpdate = false;
        }
        else if (token == PdfNamedAction.Decode("", 1))
        {
            FileStructure.Version = PdfVersion.Version1_3;
        }
        else if (token == PdfNamedAction.Decode("", 1))
        {
            FileStructure.Version = PdfVersion.Version1_5;
        }
        else if (token == PdfNamedAction.Decode("", 1))
        {
            FileStructure.Version = PdfVersion.Version1_6;
        }
    }

    private PdfCatalog BuildCatalog()
    {
        // Registers the wrapper as the loaded object for the catalog dictionary, then checks
        // whether it has pending changes.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.OnObjectLoaded(CrossTable.DocumentCatalog, catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            CheckPendingChanges(catalogDictionary);
        }
        return catalog;
    }

    private void CheckPendingChanges(PdfDictionary catalog)
    {
        if (!catalog.ContainsKey(PdfNamedAction.Decode("", 0)))
        {
            return;
        }

        PdfDictionary entry;
        // The entry may be stored directly or as an indirect reference; any other type, or a
        // reference that does not resolve to a dictionary, leaves HasPendingChanges unchanged.
        if (catalog.GetValue(PdfNamedAction.Decode("", 0)) is PdfReference)
        {
            PdfReference reference = catalog.GetValue(PdfNamedAction.Decode("", 0)) as PdfReference;
            entry = reference.Object as PdfDictionary;
        }
        else if (catalog.GetValue(PdfNamedAction.Decode("", 0)) is PdfDictionary)
        {
            entry = catalog.GetValue(PdfNamedAction.Decode("", 0)) as PdfDictionary;
        }
        else
        {
            return;
        }

        if (entry == null)
        {
            return;
        }

        if (entry.ContainsKey(PdfNamedAction.Decode("", 0))
            || entry.ContainsKey(PdfNamedAction.Decode("", 0)))
        {
            HasPendingChanges = true;
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.Trailer.GetValue(PdfNamedAction.Decode("", 2));
        if (infoEntry != null)
        {
            PdfReference infoReference = new PdfReference(infoEntry);
            info = PdfReader.Dereference(infoReference) as PdfDictionary;
        }

        // Only for encrypted documents with XMP metadata, each info entry that exists is
        // overwritten with the matching XMP value when that value is non-empty and differs from
        // the one stored.
        if (info != null && isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey(PdfNamedAction.Decode("", 2))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.GetValue(PdfNamedAction.Decode("", 2)) as PdfStringObject).Value)
            {
                info.SetItem(PdfNamedAction.Decode("", 2), new PdfStringObject(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey(PdfNamedAction.Decode("", 2))
                && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (info.GetValue(PdfNamedAction.Decode("", 2)) as PdfStringObject).Value)
            {
                info.SetItem(PdfNamedAction.Decode("", 2), new PdfStringObject(metadata.DublinCoreSchema.Creator.Items[0]));
            }

            if (info.ContainsKey(PdfNamedAction.Decode("", 2))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (info.GetValue(PdfNamedAction.Decode("", 2)) as PdfStringObject).Value)
            {
                info.SetItem(PdfNamedAction.Decode("", 2), new PdfStringObject(metadata.DublinCoreSchema.Title.DefaultText));
            }

            if (info.ContainsKey(PdfNamedAction.Decode("", 2))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.GetValue(PdfNamedAction.Decode("", 2)) as PdfStringObject).Value)
            {
                info.SetItem(PdfNamedAction.Decode("", 2), new PdfStringObject(metadata.BasicSchema.CreatorTool));
            }

            // Dates are compared using their default ToString but written using the formatted
            // ToString.
            if (info.ContainsKey(PdfNamedAction.Decode("", 2))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.GetValue(PdfNamedAction.Decode("", 2)) as PdfStringObject).Value)
            {
                info.SetItem(PdfNamedAction.Decode("", 2),
                    new PdfStringObject(metadata.BasicSchema.CreateDate.ToString(PdfNamedAction.Decode("", 2))));
            }

            if (info.ContainsKey(PdfNamedAction.Decode("", 2))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.GetValue(PdfNamedAction.Decode("", 2)) as PdfStringObject).Value)
            {
                info.SetItem(PdfNamedAction.Decode("", 2),
                    new PdfStringObject(metadata.BasicSchema.ModifyDate.ToString(PdfNamedAction.Decode("", 2))));
            }
        }

        // Wraps the info dictionary and registers the wrapper's element as its loaded object;
        // without an info dictionary, documentInformation stays null until the getter falls back
        // to the base.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.OnObjectLoaded(info, ((IPdfWrapper)documentInformation).Element);
        }
    }

    /// <summary>
    /// Returns false when there is no encryption dictionary or when its flag entry turns password
    /// checking off; in both cases no security is installed.
    /// </summary>
    private bool IsPasswordProtected()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptionDictionary;
        bool checkPassword = true;

        if (encryptDictionary == null)
        {
            return encrypted;
        }

        if (encryptDictionary.ContainsKey(PdfNamedAction.Decode("", 3)))
        {
            checkPassword = (encryptDictionary.GetValue(PdfNamedAction.Decode("", 3)) as PdfMarkInfo).Value;
        }

        if (!checkPassword)
        {
            return encrypted;
        }

        if (ownerPassword == null)
        {
            ownerPassword = string.Empty;
        }

        // A trailer with no ID entry makes the load fail, because the first ID string is needed to
        // verify the password.
        IPdfPrimitive idEntry = trailer.GetValue(PdfNamedAction.Decode("", 3));
        if (idEntry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.Decode("", 3));
        }

        PdfArray idArray = idEntry as PdfArray;
        PdfStringObject documentId = idArray[0] as PdfStringObject;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        encryptor.ReadFrom(encryptDictionary);

        // A rejected password closes the document before throwing, so the constructor fails
        // without leaving the stream in use.
        if (!encryptor.CheckPassword(ownerPassword, documentId))
        {
            Close(true);
            throw new PdfDocumentException(PdfNamedAction.Decode("", 3));
        }

        // Clearing the modified flag keeps the loaded encryption dictionary from counting as
        // changed; the encryptor is then shared by the new security object and the cross table.
        encryptDictionary.SetModified(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not dereference to a dictionary.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary dictionary = PdfReader.Dereference(catalog.GetValue(PdfNamedAction.Decode("", 6))) as PdfDictionary;
        return dictionary;
    }

    private PdfDictionary GetNameTreeValues()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary dictionary = PdfReader.Dereference(catalog.GetValue(PdfNamedAction.Decode("", 18))) as PdfDictionary;
        return dictionary;
    }

    /// <summary>
    /// Page labels are written before the cross table is saved so they are part of the output; a
    /// new update object is then recorded for the writer.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (pageNumbersModified)
        {
            WritePageLabels();
        }
        CrossTable.Save(writer);
        PdfCrossTableUpdate update = new PdfCrossTableUpdate(writer);
        SetCrossTableUpdate(update);
    }

    /// <summary>
    /// Reads the whole source into memory at once, and the int cast of the length is what the Read
    /// call accepts.
    /// </summary>
    private void CopySourceTo(PdfWriter writer)
    {
        long saveLength = sourceStream.Length;
        byte[] bytes = new byte[saveLength];
        sourceStream.Position = 0L;
        sourceStream.Read(bytes, 0, (int)saveLength);
        writer.Write(bytes);
    }

    /// <summary>
    /// Reads the whole stream and walks back from the last byte past every zero byte. For example,
    /// a stream ending in two zero bytes is copied without those two. The input stream is disposed,
    /// and the returned stream's position is left at its end.
    /// </summary>
    private Stream CutLastZero(Stream stream)
    {
        byte[] docBytes = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(docBytes, 0, docBytes.Length);

        int i = docBytes.Length - 1;
        while (docBytes[i] == 0)
        {
            i--;
        }

        byte[] temp_Buffer = new byte[i + 1];
        Array.Copy(docBytes, temp_Buffer, i + 1);
        MemoryStream m_stream = new MemoryStream();
        m_stream.Write(temp_Buffer, 0, temp_Buffer.Length);
        stream.Dispose();
        return m_stream;
    }

    #endregion
}
