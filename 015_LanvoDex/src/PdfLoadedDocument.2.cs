/*
 * Opens an existing PDF from a file path, a byte array or a seekable stream, and exposes lazily
 * built views of its attachments, form, bookmarks, document information and conformance level.
 * Every constructor ends in LoadDocument, which keeps the stream, builds the cross table, checks
 * encryption before the catalog is created, then syncs document information, reads the header
 * version and the tagged flag. Save either rewrites the whole document through a temporary cross
 * table or writes the original bytes followed by an update, depending on security state and
 * FileStructure.IncrementalUpdate. Dispose closes the stream only when ownStream is set, which the
 * file and byte-array constructors do.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true by CheckViewMode when the catalog entry it inspects holds either of the two keys
    /// it tests; read and written through IsModified.
    /// </summary>
    private bool isModified;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Collects every value assigned to PageNumber; RebuildPageTree reads it by index, one entry
    /// per kid of the page tree root rather than one per page.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Becomes true on the first PageNumber assignment and makes WriteDocument call RebuildPageTree
    /// before the cross table is written.
    /// </summary>
    private bool hasPageNumbers;
    /// <summary>
    /// Filled by the password constructors after loading; CheckEncryption uses openPassword
    /// instead.
    /// </summary>
    private string password;
    private LanvoDex.Attachments.PdfAttachmentCollection attachments;
    private LanvoDex.Graphics.PdfColorSpace colorSpace;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Set only by the file-name constructors; SaveToFile copies the saved stream back into this
    /// file when it is not empty.
    /// </summary>
    private string filePath;
    /// <summary>
    /// True for the file and byte-array constructors, where the document created the stream itself;
    /// Dispose closes the stream only in that case.
    /// </summary>
    private bool ownStream;
    /// <summary>
    /// Created at the start of both stream constructors; SaveToFile saves the document into it
    /// before writing to the loaded stream.
    /// </summary>
    private MemoryStream tempStream;
    private string openPassword;
    /// <summary>
    /// The stream LoadDocument kept; on the one-argument stream path this is the trimmed in-memory
    /// copy, not the caller's stream.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Result of CheckEncryption during loading; Save compares it with Security.Enabled to choose
    /// between full rewrite and update.
    /// </summary>
    private bool isEncrypted;
    /// <summary>
    /// Guards Dispose(bool) so its cleanup runs at most once, whether reached from Dispose, Close
    /// or the finalizer.
    /// </summary>
    private bool isDisposed;
    /// <summary>
    /// Usually filled during loading by SyncDocumentInformation; the DocumentInformation getter
    /// fills it later only if that did not happen.
    /// </summary>
    private PdfDocumentInformation documentInformation;

    internal bool IsModified
    {
        get { return this.isModified; }
        set { this.isModified = value; }
    }

    #region PdfDocument Members

    public override PdfPageNumber PageNumber
    {
        get { return this.pageNumber; }
        // The setter appends each assigned value to pageNumbers instead of storing it, so two
        // assignments give two entries; the getter reads the separate pageNumber field.
        set
        {
            if (this.pageNumbers == null)
                this.pageNumbers = new PdfPageNumberCollection();

            this.hasPageNumbers = true;

            this.pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return this.password; }
        set { this.password = value; }
    }

    /// <summary>
    /// Gets  Attachment collection of the document.
    /// </summary>
    /// <returns>Attachment collection.</returns>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        // Built only on first access and only when GetAttachmentsDictionary finds an entry;
        // otherwise null is returned and the lookup repeats on the next read. CreateAttachments
        // replaces whatever is cached here.
        get
        {
            ee dictionary;
            if (this.attachments == null)
            {
                dictionary = this.GetAttachmentsDictionary();
                if (dictionary != null)
                {
                    this.attachments = new LanvoDex.Attachments.PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.a(this.attachments);
                }
            }
            return this.attachments;
        }
    }

    /// <summary>
    /// Gets or sets the Document's ColorSpace
    /// </summary>
    /// <returns>Document's ColorSpace</returns>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        // Only GrayScale, CMYK and RGB are kept; any other stored value reads back as RGB.
        get
        {
            if (this.colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale || this.colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK || this.colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB)
                return this.colorSpace;
            else
                return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        // Any value other than the three supported ones is stored as RGB, so reading after setting
        // another value returns RGB.
        set
        {
            if (value == LanvoDex.Graphics.PdfColorSpace.GrayScale || value == LanvoDex.Graphics.PdfColorSpace.CMYK || value == LanvoDex.Graphics.PdfColorSpace.RGB)
                this.colorSpace = value;
            else
                this.colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Gets the PdfDocument's fomr.
    /// </summary>
    /// <value>PdfDocument's fomr.</value>
    public override PdfForm Form
    {
        // Returns null when the catalog has no form entry; GetForm and AddFields handle that by
        // calling EnsureForm. The widget is built once and cached in form.
        get
        {
            ee pdfObject;
            if (this.form == null)
            {
                pdfObject = this.GetFormDictionary();

                if (pdfObject != null)
                {
                    this.form = new PdfFormWidget(pdfObject, CrossTable);
                    Catalog.a(this.form);

                    // Only when PdfPageBase.xp is false, each page of the document reached through
                    // the form's cross table that is a PdfPageWidget gets i() called on it.
                    if (!PdfPageBase.xp)
                    {
                        // Pages.Count is read again on every pass, through the same CrossTable.m()
                        // cast each time.
                        for (int i = 0; i < (this.form.CrossTable.m() as PdfLoadedDocument).Pages.Count; i++)
                        {
                            if ((this.form.CrossTable.m() as PdfLoadedDocument).Pages[i] is PdfPageWidget)
                            {
                                ((PdfPageWidget)(this.form.CrossTable.m() as PdfLoadedDocument).Pages[i]).i();
                            }
                        }
                    }
                }
            }
            return this.form;
        }
    }

    /// <summary>
    /// Gets bookmarks of a PDF document.
    /// </summary>
    /// <value>The collection of PDF bookmarks. If there is no bookmarks in a PDF, and empty collection will return.</value>
    public override PdfBookmarkCollection Bookmarks
    {
        // Never returns null: when the catalog lacks the key, an empty collection is cached
        // instead, and h() is called only on a collection loaded from an existing entry.
        get
        {
            ee pdfDictionary;
            if (this.bookmarks == null)
            {
                if (Catalog.g(PdfNamedAction.b("", 12)))
                {
                    pdfDictionary = p8.c(Catalog.i(PdfNamedAction.b("", 12))) as ee;
                    this.bookmarks = new PdfBookmarkCollection(pdfDictionary, CrossTable);
                    this.bookmarks.h();
                }
                else
                    this.bookmarks = new PdfBookmarkCollection();
            }
            return this.bookmarks;
        }
    }

    /// <summary>
    /// Gets the conformance level of the document.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        // Once a non-None level is cached it is returned at once. Otherwise an array entry of the
        // catalog is scanned first, then XMP metadata is checked when no array exists or the array
        // scan found Pdf_A1B; if XMP does not confirm, the result is reset to None. Example: an
        // array whose entry matches the first name test sets Pdf_A1B, and if no XMP child then
        // carries both matching attributes or elements, None is returned.
        get
        {
            if (this.conformanceLevel != PdfConformanceLevel.None)
                return this.conformanceLevel;

            c9 ocg = Catalog.i(PdfNamedAction.b("", 13)) as c9;

            if (ocg != null)
            {
                ee pdfDictionary;

                for (int i = 0; i < ocg.i(); i++)
                {
                    pdfDictionary = ocg.c(i) as ee;

                    // Array entries that are not ee objects are skipped rather than ending the
                    // scan.
                    if (pdfDictionary == null)
                        continue;

                    sk name = pdfDictionary.i(PdfNamedAction.b("", 13)) as sk;

                    if (name.f() == PdfNamedAction.b("", 13))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    // Pdf_X1A2001 also requires a matching document information entry; finding it
                    // leaves ocg non-null and the level not Pdf_A1B, so the XMP block below is
                    // skipped and the value stays.
                    if (name.f() == PdfNamedAction.b("", 13)
                        && DocumentInformation.Dictionary.g(PdfNamedAction.b("", 13))
                        && (DocumentInformation.Dictionary.i(PdfNamedAction.b("", 13)) as gw).j() == PdfNamedAction.b("", 13))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }

            if (ocg == null || this.conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string nmspace = PdfNamedAction.b("", 13);
                string rmspace = PdfNamedAction.b("", 13);

                XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool flag = false;

                // Looks two levels below the xmpmeta element, accepting either a pair of
                // attributes or a pair of child elements holding the expected values.
                foreach (XmlNode node in xmpMeta.ChildNodes)
                {
                    foreach (XmlNode node1 in node.ChildNodes)
                    {
                        XmlAttribute attribute = node1.Attributes[nmspace];
                        XmlAttribute attribute1 = node1.Attributes[rmspace];

                        if (attribute != null && attribute1 != null
                            && attribute.Value == PdfNamedAction.b("", 13)
                            && attribute1.Value == PdfNamedAction.b("", 13))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }

                        // The element form is tried only when the node's inner XML contains the
                        // marker text, so node1[nmspace] and node1[rmspace] are read only for such
                        // nodes.
                        if (node1.InnerXml.Contains(PdfNamedAction.b("", 13))
                            && node1[nmspace].InnerText == PdfNamedAction.b("", 13)
                            && node1[rmspace].InnerText == PdfNamedAction.b("", 13))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                    }

                    // flag ends the outer loop as soon as an inner match is found.
                    if (flag == true)
                        break;
                }

                // Without an XMP match the level becomes None, even if the array scan had set
                // Pdf_A1B.
                if (!flag)
                    this.conformanceLevel = PdfConformanceLevel.None;
            }

            return this.conformanceLevel;
        }
    }

    /// <summary>
    /// Clones part of the pdf document into a new PdfPageBase list.
    /// </summary>
    /// <param name="imported">The Pdf document where the new PdfPageBase list cloned from.</param>
    /// <param name="loadedPage">The PdfPageBase where the new PdfPageBase list cloned from.</param>
    /// <param name="resourceNames">The resouce names that will be cloned into the new document.</param>
    /// <returns>The new PdfPageBase cloned.</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase imported, PdfPageBase loadedPage, List<c9> resourceNames)
    {
        // Cloning is handed entirely to the page collection.
        return Pages.a(imported, loadedPage, resourceNames);
    }

    /// <summary>
    /// Gets and sets the document information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        // Falls back to the base class instance when the trailer has no information entry or it
        // does not resolve to an ee.
        get
        {
            if (this.documentInformation == null)
            {
                ee trailer = CrossTable.k();

                ee pdfDictionary = p8.c(trailer.i(PdfNamedAction.b("", 17))) as ee;
                if (pdfDictionary == null)
                {
                    this.documentInformation = base.DocumentInformation;
                }
                else
                {
                    this.documentInformation = new PdfDocumentInformation(pdfDictionary, Catalog);
                }
            }
            return this.documentInformation;
        }
    }

    /// <summary>
    /// Gets the document form.
    /// </summary>
    /// <returns>Document form.</returns>
    internal override PdfForm GetForm()
    {
        // Any result that is not a PdfFormWidget, null included, leads to EnsureForm; reading Form
        // again then returns the widget EnsureForm cached.
        PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
        if (pdfFormWidget == null)
        {
            EnsureForm();
        }
        return Form;
    }

    /// <summary>
    /// Dispose the PdfDocument resources.
    /// </summary>
    public override void Dispose()
    {
        // SuppressFinalize keeps the finalizer from running Dispose(false) after this call.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// The same cleanup runs for both values of disposing; clearing the references leaves later
    /// lazy getters without the loaded stream, form, pages or bookmarks.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            isDisposed = true;
            if (ownStream)
            {
                stream.Close();
            }
            stream = null;
            form = null;
            MPages = null;
            bookmarks = null;
        }
    }

    /// <summary>
    /// Sections are dropped before the base close, then Dispose runs; CheckEncryption also calls
    /// this with true when the password fails.
    /// </summary>
    public override void Close(bool completely)
    {
        this.m_sections = null;
        base.Close(completely);
        Dispose();
    }
    #endregion

    #region ICloneable Members

    /// <summary>
    /// MemberwiseClone copies field references, so the clone shares the stream, caches and cross
    /// table; disposing either one closes the shared stream when ownStream is set.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Creates a new instance of the PdfDocument class that is initialized from the file.
    /// </summary>
    /// <param name="fileName">The name of the input PDF file as String.</param>
    public PdfLoadedDocument(string fileName)
        : this(CreateStreamFromFile(fileName))
    {
        // Runs after the chained stream constructor has loaded the document; that constructor
        // copied the file into memory and disposed the file stream, which is why filePath is
        // needed for SaveToFile.
        this.ownStream = true;
        this.filePath = fileName;
    }

    /// <summary>
    /// Creates a new instance of the PdfDocument class that is initialized from file.
    /// </summary>
    /// <param name="fileName">The name of the input PDF file as String.</param>
    /// <param name="password">The password as String.</param>
    public PdfLoadedDocument(string fileName, string password)
        : this(CreateStreamFromFile(fileName), password)
    {
        // Chains to the two-argument stream constructor, which does not trim, so the file stream
        // opened by CreateStreamFromFile stays as the loaded stream.
        this.ownStream = true;
        Password = password;
        this.filePath = fileName;
    }

    /// <summary>
    /// Creates a new instance of the PdfDocument class that is initialized from the byte array.
    /// </summary>
    /// <param name="bytes">The byte array.</param>
    public PdfLoadedDocument(byte[] bytes)
        : this(CreateStreamFromBytes(bytes))
    {
        // The wrapped array goes through the one-argument stream constructor, so trailing zero
        // bytes are removed and the stream kept is a new copy.
        this.ownStream = true;
    }

    /// <summary>
    /// Creates a new instance of the PdfDocument class that is initialized from the byte array.
    /// </summary>
    /// <param name="bytes">The byte array.</param>
    /// <param name="password">The password.</param>
    public PdfLoadedDocument(byte[] bytes, string password)
        : this(CreateStreamFromBytes(bytes), password)
    {
        Password = password;
        this.ownStream = true;
    }

    /// <summary>
    /// Creates a new instance of the PdfDocument class that is initialized from the stream.
    /// </summary>
    /// <param name="input">The stream.</param>
    public PdfLoadedDocument(Stream input)
    {
        // TrimTrailingZeros runs before the read and seek checks in LoadDocument, so those checks
        // see the in-memory copy while the caller's stream has already been disposed.
        this.tempStream = new MemoryStream();

        if (input == null)
        {
            throw new ArgumentNullException("stream");
        }
        else
        {
            Stream stream = this.TrimTrailingZeros(input);

            this.LoadDocument(stream);
        }
    }

    /// <summary>
    /// Creates a new instance of the PdfDocument class that is initialized from the stream.
    /// </summary>
    /// <param name="input">The stream.</param>
    /// <param name="password">The password.</param>
    public PdfLoadedDocument(Stream input, string password)
    {
        this.tempStream = new MemoryStream();
        // A null password is rejected here; CheckEncryption substitutes an empty string only on
        // the passwordless paths, where openPassword stays null.
        if (input == null || password == null)
        {
            throw new ArgumentNullException("stream");
        }

        // Must be set before LoadDocument, since CheckEncryption runs inside it and reads
        // openPassword.
        this.openPassword = password;
        LoadDocument(input);
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Finzalizes this instance.
    /// </summary>
    ~PdfLoadedDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Create the Stream from path.
    /// </summary>
    /// <param name="fileName">The file path.</param>
    private static Stream CreateStreamFromFile(string fileName)
    {
        // A read-only file is opened for reading; otherwise read-write with FileShare.Read is
        // tried, and an IOException such as a file held open elsewhere falls back to read-only.
        // Other exceptions are not caught.
        if (fileName != null)
        {
            if (File.Exists(fileName))
            {
                FileInfo fileInfo = new FileInfo(fileName);

                bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;

                if (flag)
                {
                    return fileInfo.OpenRead();
                }

                try
                {
                    return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    return fileInfo.OpenRead();
                }
            }
            else
            {
                throw new ArgumentException("fileName was not exist", "fileName");
            }
        }
        else
        {
            throw new ArgumentNullException("fileName");
        }
    }

    /// <summary>
    /// Create the Stream from byte array.
    /// </summary>
    /// <param name="bytes">The byte array.</param>
    private static Stream CreateStreamFromBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException("bytes");
        }
        else
        {
            // Wraps the caller's array; the one-argument stream constructor then copies its
            // contents while trimming.
            return new MemoryStream(bytes);
        }
    }

    /// <summary>
    /// The document is first saved into tempStream, then written to the loaded stream, either as an
    /// update after the existing content or, with writer.b(0L), as a full Save. When a file path is
    /// known, the whole stream is then copied into that file from position 0, because the file
    /// constructor without a password loads from an in-memory copy.
    /// </summary>
    public void SaveToFile()
    {
        Save(tempStream);

        // This check follows the tempStream save, so that save has already run when the exception
        // is thrown.
        if (!stream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 17));
        }

        using (kc writer = new kc(stream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.b(writer.f());
                WriteDocument(writer);
            }
            else
            {
                writer.b(0L);
                Save(stream);
            }

            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    // The stream length is cast to int and read into one buffer before being
                    // written to the file.
                    int length = (int)stream.Length;
                    stream.Position = 0;
                    byte[] buffer = new byte[length];
                    stream.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                    fileStream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Adds the AcroForm to a PDF document.
    /// </summary>
    public void EnsureForm()
    {
        // Tests only the cached field, not the catalog; when empty, a new widget is created,
        // stored in the catalog and passed to Catalog.a.
        if (this.form == null)
        {
            this.form = new PdfFormWidget(CrossTable);
            Catalog.b(PdfNamedAction.b("", 6), new ps(this.form));
            Catalog.a(this.form);
        }
    }

    /// <summary>
    /// Adds a Attachment collection of the document.
    /// </summary>
    /// <returns>Attachment collection.</returns>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
    {
        // Always replaces any cached collection, including one loaded from the document.
        this.attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.h();
        Catalog.b().a(this.attachments);
        return this.attachments;
    }

    /// <summary>
    /// Adds bookmarks for a PDF document.
    /// </summary>
    /// <returns>Returns: The new collection of PDF bookmarks.</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Always starts a new empty collection and stores it in the catalog in place of any
        // earlier entry.
        this.bookmarks = new PdfBookmarkCollection();
        Catalog.b(PdfNamedAction.b("", 15), new ps(this.bookmarks));
        return this.bookmarks;
    }

    public override void Save(Stream output)
    {
        using (kc writer = new kc(output))
        {
            ai();

            // A full rewrite happens when the security setting no longer matches the loaded
            // encryption, when an encrypted document's encryptor reports v(), or when incremental
            // update is off. Example: an unencrypted file whose Security is then enabled gives
            // true != false, so the whole file is rewritten; a %PDF-1.2 file always takes this
            // path because CheckVersion turned incremental update off.
            if (Security.Enabled != isEncrypted || (isEncrypted && Security.Encryptor.v()) || !FileStructure.IncrementalUpdate)
            {
                p8 crossTable = CrossTable;
                // A new cross table built from the old one's i() and h() is swapped in for the
                // write, and the finally block puts the original back even if writing throws.
                base.a(new p8(crossTable.i(), crossTable.h()));
                CrossTable.c(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.a(crossTable);
                }
            }
            else
            {
                // The update path writes the loaded bytes unchanged first, then the new content
                // after them.
                AppendOriginalContent(writer);
                WriteDocument(writer);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
    {
        // An empty list does nothing, not even creating a form.
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                EnsureForm();
            }

            for (int i = 0; i < fields.Count; i++)
            {
                var field = fields[i];
                Form.Fields.a(field, page);
            }
        }
    }

    #endregion

    /// <summary>
    /// Rebuilds the number array inside a catalog entry, created if missing: for each kid of the
    /// page tree root it adds the running page index, then the label object of the matching
    /// pageNumbers entry or of a default PdfPageNumber. Example: kids holding 3 and 2 pages give
    /// [0, label0, 3, label1].
    /// </summary>
    internal void RebuildPageTree()
    {
        ee pageNumbersDic = Catalog.i(PdfNamedAction.b("", 7)) as ee;

        if (pageNumbersDic == null)
        {
            pageNumbersDic = new ee();
            Catalog.a(PdfNamedAction.b("", 7), pageNumbersDic);
        }

        c9 nums = new c9();
        pageNumbersDic.a(PdfNamedAction.b("", 7), nums);
        j5 pagesReference = Catalog.i(PdfNamedAction.b("", 7));
        ee pages = CrossTable.e(pagesReference) as ee;
        c9 kids = pages.i(PdfNamedAction.b("", 7)) as c9;
        int pg_Label_Elmnts = 0;

        for (int i = 0; i < kids.i(); i++)
        {
            PdfPageNumber current = this.pageNumbers[i];
            if (current == null)
                current = new PdfPageNumber();

            nums.d(new gn(pg_Label_Elmnts));
            ps kidReference = kids.c(i) as ps;
            ee kid = CrossTable.e(kidReference) as ee;
            c9 kidPages = kid.i(PdfNamedAction.b("", 7)) as c9;
            // The running index grows by the length of each kid's own array, so the next start
            // index counts every page of the earlier kids.
            pg_Label_Elmnts += kidPages.i();
            nums.d(((bb)current).a());
        }
    }

    internal override bool IsEncrypted
    {
        get { return this.isEncrypted; }
    }

    /// <summary>
    /// The stream is kept for CheckVersion and AppendOriginalContent. CheckEncryption runs before
    /// CreateCatalog, so the encryptor is already given to the cross table when the catalog is
    /// built, and SyncDocumentInformation runs after it because it reads Catalog.
    /// </summary>
    private void LoadDocument(Stream input)
    {
        if (input.CanRead)
        {
            if (input.CanSeek)
            {
                this.stream = input;
                d1 structure = new d1();
                base.a(structure);
                m_sections = new PdfSectionCollection(this);
                p8 xTable = new p8(input);
                xTable.c(this);
                base.a(xTable);
                this.isEncrypted = this.CheckEncryption();
                base.a(CreateCatalog());
                this.SyncDocumentInformation();
                CheckVersion();
                this.CheckTaggedPdf();
            }
            else
            {
                throw new ArgumentException("The stream must support seek operation", "stream");
            }
        }
        else
        {
            throw new ArgumentException("The stream must support read operation", "stream");
        }
    }

    /// <summary>
    /// FileStructure.TaggedPdf changes only when the entry and its key both exist; otherwise it
    /// keeps its previous value.
    /// </summary>
    private void CheckTaggedPdf()
    {
        ee mrkInfo = CrossTable.j().i(PdfNamedAction.b("", 17)) as ee;

        if (mrkInfo != null && mrkInfo.g(PdfNamedAction.b("", 17)))
        {
            b2 marked = mrkInfo.i(PdfNamedAction.b("", 17)) as b2;
            FileStructure.TaggedPdf = marked.d();
        }
    }

    /// <summary>
    /// Reads from offset 0: the first reader.c() result must start with the expected prefix or the
    /// version is left alone, and the second is matched against the headers for versions 1.0 to
    /// 1.6. Other headers, such as %PDF-1.7, leave FileStructure.Version unchanged.
    /// </summary>
    private void CheckVersion()
    {
        m8 reader = new m8(this.stream);
        reader.a(0L);
        string Identifier = reader.c();

        if (!Identifier.StartsWith(PdfNamedAction.b("", 15)))
        {
            return;
        }

        Identifier = reader.c();

        switch (Identifier)
        {
            case "%PDF-1.4":
                FileStructure.Version = PdfVersion.Version1_4;
                return;
            case "%PDF-1.0":
                FileStructure.Version = PdfVersion.Version1_0;
                return;
            case "%PDF-1.1":
                FileStructure.Version = PdfVersion.Version1_1;
                return;
            case "%PDF-1.2":
                FileStructure.Version = PdfVersion.Version1_2;
                // Version 1.2 also turns incremental update off, which forces Save and SaveToFile
                // into a full rewrite.
                FileStructure.IncrementalUpdate = false;
                return;
            case "%PDF-1.3":
                FileStructure.Version = PdfVersion.Version1_3;
                return;
            case "%PDF-1.5":
                FileStructure.Version = PdfVersion.Version1_5;
                return;
            case "%PDF-1.6":
                FileStructure.Version = PdfVersion.Version1_6;
                return;
        }
    }

    private ed CreateCatalog()
    {
        ed catalog = new ed(this, CrossTable.j());
        PdfObjects.a(CrossTable.j(), catalog);
        CheckViewMode(catalog);
        return catalog;
    }

    /// <summary>
    /// The checked entry may be a ps, unwrapped with f(), or an ee held directly; a missing entry
    /// or one of another type leaves IsModified unchanged.
    /// </summary>
    private void CheckViewMode(ee catalog)
    {
        if (!catalog.g(PdfNamedAction.b("", 2)))
        {
            return;
        }

        if (catalog.i(PdfNamedAction.b("", 2)) is ps)
        {
            ps holder = catalog.i(PdfNamedAction.b("", 2)) as ps;
            ee tempDict = holder.f() as ee;
            if (tempDict != null && (tempDict.g(PdfNamedAction.b("", 2)) || tempDict.g(PdfNamedAction.b("", 2))))
            {
                IsModified = true;
            }
        }
        else if (catalog.i(PdfNamedAction.b("", 2)) is ee)
        {
            ee tempDict = catalog.i(PdfNamedAction.b("", 2)) as ee;
            if (tempDict.g(PdfNamedAction.b("", 2)) || tempDict.g(PdfNamedAction.b("", 2)))
            {
                IsModified = true;
            }
        }
    }

    /// <summary>
    /// Only when the information entry exists, the document is encrypted and the catalog's XMP
    /// metadata is present, up to six information values are replaced by their XMP counterparts. A
    /// value is replaced only if the key already exists and the XMP value is non-empty and
    /// different, so XMP never adds missing keys. documentInformation is then built from the
    /// information entry whether or not the document is encrypted.
    /// </summary>
    private void SyncDocumentInformation()
    {
        ee info = p8.c(CrossTable.k().i(PdfNamedAction.b("", 15))) as ee;

        if (info != null && this.isEncrypted && Catalog.j() != null)
        {
            XmpMetadata xmpMetadata = Catalog.j();

            if (info.g(PdfNamedAction.b("", 15))
                && xmpMetadata.PDFSchema != null
                && xmpMetadata.PDFSchema.f() != string.Empty
                && xmpMetadata.PDFSchema.f() != (info.i(PdfNamedAction.b("", 15)) as gw).j())
            {
                info.a(PdfNamedAction.b("", 15), new gw(xmpMetadata.PDFSchema.f()));
            }

            if (info.g(PdfNamedAction.b("", 15))
                && xmpMetadata.DublinCoreSchema.n().d() != null
                && xmpMetadata.DublinCoreSchema.n().d()[0] != string.Empty
                && xmpMetadata.DublinCoreSchema.n().d()[0] != (info.i(PdfNamedAction.b("", 15)) as gw).j())
            {
                info.a(PdfNamedAction.b("", 15), new gw(xmpMetadata.DublinCoreSchema.n().d()[0]));
            }

            if (info.g(PdfNamedAction.b("", 15))
                && xmpMetadata.DublinCoreSchema != null
                && xmpMetadata.DublinCoreSchema.f().a() != string.Empty
                && xmpMetadata.DublinCoreSchema.f().a() != (info.i(PdfNamedAction.b("", 15)) as gw).j())
            {
                info.a(PdfNamedAction.b("", 15), new gw(xmpMetadata.DublinCoreSchema.f().a()));
            }

            if (info.g(PdfNamedAction.b("", 15))
                && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.n() != string.Empty
                && xmpMetadata.BasicSchema.n() != (info.i(PdfNamedAction.b("", 15)) as gw).j())
            {
                info.a(PdfNamedAction.b("", 15), new gw(xmpMetadata.BasicSchema.n()));
            }

            if (info.g(PdfNamedAction.b("", 15))
                && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.h().ToString() != string.Empty
                && xmpMetadata.BasicSchema.h().ToString() != (info.i(PdfNamedAction.b("", 15)) as gw).j())
            {
                // Dates taken from XMP are written back as text using the format string passed to
                // ToString.
                DateTime date = xmpMetadata.BasicSchema.h();
                info.a(PdfNamedAction.b("", 15), new gw(date.ToString(PdfNamedAction.b("", 15))));
            }

            if (info.g(PdfNamedAction.b("", 15))
                && xmpMetadata.BasicSchema != null
                && xmpMetadata.BasicSchema.m().ToString() != string.Empty
                && xmpMetadata.BasicSchema.m().ToString() != (info.i(PdfNamedAction.b("", 15)) as gw).j())
            {
                DateTime modifyDate = xmpMetadata.BasicSchema.m();
                info.a(PdfNamedAction.b("", 15), new gw(modifyDate.ToString(PdfNamedAction.b("", 15))));
            }
        }

        if (info != null)
        {
            this.documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.a(info, ((bb)this.documentInformation).a());
        }
    }

    /// <summary>
    /// Returns false without an encrypt dictionary or when its flag entry is false. Otherwise a
    /// null password becomes empty, so a passwordless open tries the empty password, and the first
    /// element of the trailer's ID array is checked along with it. A failed check closes the
    /// document before throwing; success installs the encryptor both in a new PdfSecurity and on
    /// the cross table.
    /// </summary>
    private bool CheckEncryption()
    {
        bool isencrypted = false;
        ee trailer = CrossTable.k();
        ee encryptDictionary = CrossTable.h();
        bool flag = true;

        if (encryptDictionary != null && encryptDictionary.g(PdfNamedAction.b("", 6)))
        {
            flag = (encryptDictionary.i(PdfNamedAction.b("", 6)) as b2).d();
        }

        if (encryptDictionary == null || !flag)
        {
            return isencrypted;
        }

        if (openPassword == null)
        {
            this.openPassword = string.Empty;
        }

        j5 id = trailer.i(PdfNamedAction.b("", 6));
        if (id == null)
        {
            // A missing ID in the trailer of an encrypted file stops loading with an exception.
            throw new PdfDocumentException(PdfNamedAction.b("", 6));
        }

        c9 data = id as c9;
        gw w = data.c(0) as gw;
        isencrypted = true;
        a1 encryptor = new a1();
        encryptor.b(encryptDictionary);

        if (!encryptor.a(openPassword, w))
        {
            this.Close(true);
            throw new PdfDocumentException("Invalid password.");
        }

        encryptDictionary.d(false);
        LanvoDex.Security.PdfSecurity field = new LanvoDex.Security.PdfSecurity();
        field.Encryptor = encryptor;
        base.a(field);
        CrossTable.a(encryptor);

        return isencrypted;
    }

    /// <summary>
    /// Gets the form dictionary of the catalog.
    /// </summary>
    private ee GetFormDictionary()
    {
        // Resolves the catalog entry through p8.c; the result is null when the entry is missing or
        // does not resolve to an ee.
        ed latestCatalog = this.Catalog;
        ee lastestCatalogDic = p8.c(latestCatalog.i(PdfNamedAction.b("", 4))) as ee;

        return lastestCatalogDic;
    }

    /// <summary>
    /// Gets the attachments dictionary of the catalog.
    /// </summary>
    private ee GetAttachmentsDictionary()
    {
        ed latestCatalog = this.Catalog;
        ee lastestCatalogDic = p8.c(latestCatalog.i(PdfNamedAction.b("", 11))) as ee;

        return lastestCatalogDic;
    }

    /// <summary>
    /// Page labels are rebuilt after writer.a(this) but before CrossTable.f writes the cross table,
    /// and the trailer writer is handed to the base class last.
    /// </summary>
    private void WriteDocument(kc writer)
    {
        writer.a(this);

        if (this.hasPageNumbers)
        {
            this.RebuildPageTree();
        }

        CrossTable.f(writer);
        ki trailerWriter = new ki(writer);
        base.a(trailerWriter);
    }

    /// <summary>
    /// Write the original PDF document to the final PDF document
    /// </summary>
    private void AppendOriginalContent(kc writer)
    {
        // Reads the whole loaded stream from position 0 into one buffer and writes it unchanged,
        // leaving the stream positioned at its end.
        long position = stream.Length;
        byte[] data = new byte[position];
        stream.Position = 0;
        stream.Read(data, 0, (int)position);
        writer.a(data);
    }

    /// <summary>
    /// Copies the whole input into memory, drops every trailing zero byte, disposes the input and
    /// returns a new MemoryStream left positioned at its end. Example: a 10-byte input whose last
    /// three bytes are 0x00 gives i = 6 and a 7-byte stream.
    /// </summary>
    private Stream TrimTrailingZeros(Stream input)
    {
        byte[] done = new byte[input.Length];
        input.Position = 0;
        input.Read(done, 0, done.Length);
        int i = done.Length - 1;
        while (done[i] == 0x00)
        {
            i--;
        }
        byte[] result = new byte[i + 1];
        Array.Copy(done, result, i + 1);
        MemoryStream newStream = new MemoryStream();
        newStream.Write(result, 0, result.Length);
        input.Dispose();
        return newStream;
    }
}
