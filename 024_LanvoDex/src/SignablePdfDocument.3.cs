/*
 * Loads an existing PDF from a path, a byte array or a stream and exposes it for reading,
 * signature checks and saving. Every constructor first copies the input into a new MemoryStream
 * with trailing zero bytes removed. Initialize then sets up the resolver, asks Security whether
 * the document is encrypted, and loads the catalog, the version and the tagged flag. Form,
 * Bookmarks, Attachments and ConformanceLevel are built or detected on first access and cached in
 * fields. Signature lookups all go through Form, and verification reads the signed byte ranges
 * back from the kept source stream. Save either appends to a copy of the original bytes or
 * rewrites everything through a temporary resolver that is swapped back afterwards.
 */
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

/// <summary>
/// Keeps the trimmed copy of the input open in sourceStream for the object's whole life, because
/// the resolver, version parsing, signature checks and incremental saves all read from it again.
/// ReleaseResources runs at most once and drops the streams and cached views.
/// </summary>
internal class SignablePdfDocument : PdfDocumentBase, System.IDisposable
{
    /// <summary>
    /// Holds the password from the password constructors; Initialize passes it by reference to
    /// Security.dnc, so that call may replace it.
    /// </summary>
    private string userPassword;

    /// <summary>
    /// Always the MemoryStream returned by removeNullBytesAtEndOfDocumentStream, never the caller's
    /// stream, so it is seekable and writable.
    /// </summary>
    private Stream sourceStream;

    /// <summary>
    /// Set once in Initialize; Save and SaveToFile compare it with Security.Enabled to see whether
    /// the encryption state changed since loading.
    /// </summary>
    private bool isEncrypted;

    /// <summary>
    /// Cached result of Form; it stays null until Form, EnsureFormWidget or CollectTerminalFields
    /// assigns it.
    /// </summary>
    private PdfFormWidget formWidget;

    /// <summary>
    /// Makes CollectTerminalFields run at most once, even when that scan finds no fields and
    /// formWidget stays null.
    /// </summary>
    private bool fieldsCollected;

    private PdfBookmarkCollection bookmarks;

    /// <summary>
    /// ReleaseResources closes sourceStream only when this is set; the two public stream
    /// constructor paths that take a password do not set it.
    /// </summary>
    private bool fileLoaded;

    private bool disposed;

    /// <summary>
    /// Receives the full rewrite made by SaveToFile when an incremental save is not possible.
    /// </summary>
    private MemoryStream outputStream;

    private PdfColorSpace colorSpace;

    private PdfAttachmentCollection attachments;

    private string password;

    private PdfPageNumber pageNumber;

    private PdfPageNumberCollection pageNumbers;

    /// <summary>
    /// Set by the PageNumber setter; WriteDocument calls BuildPageLabels only when it is true.
    /// </summary>
    private bool hasPageLabels;

    private bool isDirty;

    private string fileName;

    /// <summary>
    /// None means no level has been found yet, so the getter repeats its scan on every read while
    /// the value stays None.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;

    /// <summary>
    /// Set only by the incremental branch of Save; once set it is never cleared.
    /// </summary>
    private bool savedIncrementally;

    private bool isComplete;

    private PdfEventHandler handler;

    /// <summary>
    /// Indicates whether the loaded catalog holds entries that require a full rewrite.
    /// </summary>
    internal bool IsDirty
    {
        get
        {
            return this.isDirty;
        }
        set
        {
            this.isDirty = value;
        }
    }

    /// <summary>
    /// Gets the page number; setting a value adds it to the page label collection.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return this.pageNumber;
        }
        set
        {
            // The collection is created on the first assignment. Each assignment appends rather
            // than replaces, so setting the property twice adds two labels, which BuildPageLabels
            // later reads by index.
            if (this.pageNumbers == null)
            {
                this.pageNumbers = new PdfPageNumberCollection();
            }
            this.hasPageLabels = true;
            this.pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the password of the document.
    /// </summary>
    internal string Password
    {
        get
        {
            return this.password;
        }
        set
        {
            this.password = value;
        }
    }

    /// <summary>
    /// Return PdfAttachmentCollection of current PDF document.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // The collection is built once; later reads return the cached instance even if the
            // catalog changes.
            if ((this.attachments == null))
            {
                // When the catalog has no attachment dictionary, CreateAttachments builds an empty
                // collection and registers it in the catalog instead.
                PdfDictionary dictionary = this.GetAttachmentDictionary();
                if ((dictionary != null))
                {
                    this.attachments = new PdfAttachmentCollection(
                        dictionary,
                        CrossTable);
                    if (this.attachments != null)
                    {
                        Catalog.antr(this.attachments);
                    }
                }
                else
                {
                    this.CreateAttachments();
                }
            }
            return this.attachments;
        }
    }

    /// <summary>
    /// Gets/sets the color space of the document.
    /// </summary>
    /// <value>The color space.</value>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value other than RGB, GrayScale or CMYK reads back as RGB.
            if (!((this.colorSpace == PdfColorSpace.RGB) || (this.colorSpace == PdfColorSpace.GrayScale || this.colorSpace == PdfColorSpace.CMYK)))
                return PdfColorSpace.RGB;
            return this.colorSpace;
        }
        set
        {
            // The setter applies the same rule, so assigning any other enum value stores RGB.
            if (!((value == PdfColorSpace.RGB) || (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)))
                this.colorSpace = PdfColorSpace.RGB;
            else
                this.colorSpace = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a form is created when the document has none.
    /// </summary>
    public bool IsComplete
    {
        get
        {
            return this.isComplete;
        }
        set
        {
            this.isComplete = value;
        }
    }

    /// <summary>
    /// Gets the form of this document.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // The form is resolved only while formWidget is null; once any branch below assigns
            // it, later reads return the cached widget.
            if ((this.formWidget == null))
            {
                // A null root means the catalog has no form dictionary, which leads to the
                // IsComplete branch or the page scan.
                PdfDictionary dictionary = this.GetOrCreateRoot();
                if (dictionary != null)
                {
                    this.formWidget = new PdfFormWidget(
                        dictionary,
                        this.CrossTable);
                    if (this.formWidget != null)
                    {
                        Catalog.antr(this.formWidget);
                    }
                }
                else if (this.IsComplete)
                {
                    this.formWidget = new PdfFormWidget(this.CrossTable);
                    Catalog.jlg(PdfNamedAction.b("", 16), new PdfReferenceObject(this.formWidget));
                    Catalog.antr(this.formWidget);
                }
                // When no form exists, the terminal annotations of the pages are scanned once for
                // fields, which may still produce a widget.
                if (this.formWidget == null && !this.fieldsCollected)
                {
                    this.fieldsCollected = true;
                    this.CollectTerminalFields();
                }
                // The flag passed to ayo comes from the root dictionary only when that entry
                // exists and is a PdfBoolean; in every other case ayo receives false.
                if (dictionary != null && this.formWidget != null)
                {
                    if (dictionary.jlj(PdfNamedAction.b("", 16))
                                && dictionary.jky(PdfNamedAction.b("", 16)) is PdfBoolean)
                    {
                        this.formWidget.ayo((dictionary.jky(PdfNamedAction.b("", 16)) as PdfBoolean).aamd());
                    }
                    else
                    {
                        this.formWidget.ayo(false);
                    }
                }
            }
            return this.formWidget;
        }
    }

    /// <summary>
    /// Collects the fields that are linked to the terminal annotations of the pages.
    /// </summary>
    private void CollectTerminalFields()
    {
        // The temporary form is used only to look up fields through awum; fields that are found
        // are added to formWidget, not to this form.
        PdfFormWidget form = new PdfFormWidget(this.CrossTable);
        PdfField field = null;
        // When the static PdfPageBase.cwu flag is set, the scan is skipped and formWidget stays as
        // it was.
        if (PdfPageBase.cwu)
        {
            return;
        }
        for (int i = 0; (i < Pages.Count); i++)
        {
            // Only PdfPageWidget pages carry TerminalAnnotation, so other page types are skipped.
            if ((this.Pages[i] is PdfPageWidget))
            {
                PdfPageWidget page = this.Pages[i] as PdfPageWidget;
                foreach (PdfDictionary widget in page.TerminalAnnotation)
                {
                    field = form.FieldsWidget.awum(widget);
                    if (field != null)
                    {
                        // The form widget is created when the first matching field is found, so a
                        // document with no linked annotations keeps a null form.
                        if (this.formWidget == null)
                        {
                            this.formWidget = new PdfFormWidget(this.CrossTable);
                            Catalog.antr(this.formWidget);
                        }
                        this.formWidget.TerminalFields.Add(widget);
                        this.formWidget.FieldsWidget.awum(field);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the bookmarks.
    /// </summary>
    /// <value>The bookmarks.</value>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // The collection is built once and cached.
            if ((this.bookmarks == null))
            {
                // When the catalog lacks the outline entry, CreateBookmarks makes an empty
                // collection and registers it; otherwise the resolved dictionary is wrapped and
                // aufa is called on the new collection.
                if ((Catalog.jlj(PdfNamedAction.b("", 1)) == false))
                {
                    this.bookmarks = this.CreateBookmarks();
                }
                else
                {
                    PdfDictionary dictionary = PdfResolver.agnw(Catalog.jky(PdfNamedAction.b("", 1))) as PdfDictionary;
                    this.bookmarks = new PdfBookmarkCollection(
                        dictionary,
                        CrossTable);
                    this.bookmarks.aufa();
                }
            }
            return this.bookmarks;
        }
    }

    /// <summary>
    /// Gets the event handler of this document.
    /// </summary>
    internal PdfEventHandler GetHandler()
    {
        // The handler is created on first request and then reused for the life of the document.
        if (this.handler == null)
        {
            this.handler = new PdfEventHandler(this);
        }
        return this.handler;
    }

    /// <summary>
    /// Gets/sets the conformance level.
    /// </summary>
    /// <value>Conformance level of this document.</value>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level found earlier, or set through the setter, is returned without scanning
            // again.
            if (this.conformanceLevel != PdfConformanceLevel.None)
            {
                return this.conformanceLevel;
            }
            // The catalog entry is expected to be a list of dictionaries; entries of other types
            // are skipped, and if the entry is not a list the intent scan is skipped entirely.
            ObjectList intents = Catalog.jky(PdfNamedAction.b("", 16)) as ObjectList;
            if (intents != null)
            {
                for (int i = 0; (i < intents.antc()); i++)
                {
                    PdfDictionary intent = intents.antb(i) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.jky(PdfNamedAction.b("", 16)) as PdfName;
                    // The first intent whose subtype matches sets Pdf_A1B and stops the loop.
                    if (subtype.acta() == PdfNamedAction.b("", 16))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second subtype counts only when the document information dictionary
                    // holds the extra entry and that entry's text also matches, which gives
                    // Pdf_X1A2001.
                    if ((subtype.acta() == PdfNamedAction.b("<D76D727C-830C-48be-9DE5-29774925F038>", 16))
                                && this.DocumentInformation.Dictionary.jlj(PdfNamedAction.b("", 16)))
                    {
                        PdfStreamBytes str = this.DocumentInformation.Dictionary.jky(PdfNamedAction.b("", 16)) as PdfStreamBytes;
                        if (str.lqt() == PdfNamedAction.b("<A8A9238F-CA19-4dfe-B154-DED25D7E06A8>", 16))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When an intents list exists, any result other than Pdf_A1B, including None, is
            // returned at once. A Pdf_A1B result from the intents falls through to the XMP scan,
            // which either confirms a level or resets it to None at the end.
            if (intents != null && this.conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return this.conformanceLevel;
            }
            string key = PdfNamedAction.b("<03b01f70-c5b7-4141-bab4-5f42d8fcc841>", 16);
            string str3 = PdfNamedAction.b("<78F1D8AF-71F8-45a7-B47E-6DFFF9DF341C>", 16);
            XmlElement xmpMeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
            bool flag2 = false;
            // The XMP scan looks at the children of the xmpmeta element and their children, two
            // levels deep, checking each node first for a pair of attributes and then for a pair
            // of child elements.
            foreach (XmlNode node2 in xmpMeta.ChildNodes)
            {
                foreach (XmlNode node3 in node2.ChildNodes)
                {
                    // Both attributes are read by the same qualified names used for the child
                    // element lookups below, so one node may carry the values either way.
                    XmlAttribute attribute = node3.Attributes[key];
                    XmlAttribute attribute2 = node3.Attributes[str3];

                    if (((((attribute != null)
                                && (attribute2 != null))
                                && (attribute.Value == PdfNamedAction.b("<6331CC09-F830-4a88-8BF4-5EFB691CAA7A>", 16)))
                                && (attribute2.Value == PdfNamedAction.b("<8C8432AD-F09D-40b8-A12D-A6C3F1B2E519>", 16))))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag2 = true;
                        break;
                    }
                    // Nodes whose inner XML lacks the marker text are skipped before the child
                    // element checks.
                    if (!node3.InnerXml.Contains(PdfNamedAction.b("<F209220E-15C2-41d3-AA9E-C4B6DE4BE7C9>", 16)))
                    {
                        continue;
                    }
                    if (((((node3[key] != null)
                                && (node3[key].InnerText == PdfNamedAction.b("<04B9E7EB-E9DD-4d42-8457-64D57621C466>", 16)))
                                && (node3[str3] != null))
                                && (node3[str3].InnerText == PdfNamedAction.b("", 16))))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag2 = true;
                        break;
                    }
                    if (((((node3[key] != null)
                                && (node3[key].InnerText == PdfNamedAction.b("<3E268DB6-4018-4912-9CAF-7B8C2E046041>", 16)))
                                && (node3[str3] != null))
                                && (node3[str3].InnerText == PdfNamedAction.b("<CA0317FC-C528-481a-A8E8-77785C0C06C4>", 16))))
                    {
                        this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        flag2 = true;
                        break;
                    }
                }
                // flag2 carries the inner break out to the outer loop, so the first matching node
                // ends the whole scan.
                if (flag2)
                {
                    break;
                }
            }
            // Nothing matched, so the result is None; because None is not cached as a found level,
            // the next read scans again.
            if (!flag2)
            {
                this.conformanceLevel = PdfConformanceLevel.None;
            }
            return this.conformanceLevel;
        }
        set
        {
            this.conformanceLevel = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignablePdfDocument"/> class.
    /// </summary>
    /// <param name="filename">The filename of the PDF file to open.</param>
    public SignablePdfDocument(string filename)
        : this(CreateStreamFromFile(filename), true)
    {
        // The file stream was opened inside this constructor, so the document owns it and
        // ReleaseResources may close sourceStream.
        this.fileLoaded = true;
        this.fileName = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignablePdfDocument"/> class.
    /// </summary>
    /// <param name="filename">The filename of the PDF file to open.</param>
    /// <param name="password">The password.</param>
    public SignablePdfDocument(string filename, string password)
        : this(SignablePdfDocument.CreateStreamFromFile(filename), password)
    {
        // The password was already used during Initialize by the chained constructor; assigning
        // Password afterwards only records it.
        fileLoaded = true;
        Password = password;
        fileName = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignablePdfDocument"/> class.
    /// </summary>
    /// <param name="pdfData">The PDF data.</param>
    public SignablePdfDocument(byte[] pdfData)
        : this(CreateStreamFromBytes(pdfData), true)
    {
        // readOnly is true, so the MemoryStream wrapping the array is disposed once its bytes have
        // been copied.
        fileLoaded = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignablePdfDocument"/> class.
    /// </summary>
    /// <param name="pdfData">PDF file bytes to open.</param>
    /// <param name="password">The password.</param>
    public SignablePdfDocument(byte[] pdfData, string password)
        : this(CreateStreamFromBytes(pdfData), password)
    {
        Password = password;
        fileLoaded = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignablePdfDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream to open.</param>
    /// <param name="readOnly">If true, the stream is disposed once its content has been copied.</param>
    internal SignablePdfDocument(Stream stream, bool readOnly)
    {
        // The output stream is created before the null check, so it exists even when the
        // constructor throws.
        this.outputStream = new MemoryStream();
        Stream unsafeInputStream;
        if (stream != null)
        {
            // The content is copied before the source is disposed, so disposing it when readOnly
            // is true does not affect the document.
            unsafeInputStream = this.removeNullBytesAtEndOfDocumentStream(stream);
            if (readOnly)
                stream.Dispose();
        }
        else
        {
            throw new System.ArgumentNullException("stream");
        }
        this.Initialize(unsafeInputStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignablePdfDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream to open.</param>
    /// <param name="password">The password.</param>
    /// <param name="readOnly">If true, the stream is disposed once its content has been copied.</param>
    internal SignablePdfDocument(Stream stream, string password, bool readOnly)
    {
        this.outputStream = new MemoryStream();
        Stream unsafeInputStream;
        if (stream != null)
        {
            unsafeInputStream = this.removeNullBytesAtEndOfDocumentStream(stream);
            if (readOnly)
                stream.Dispose();
        }
        else
        {
            throw new System.ArgumentNullException("stream");
        }
        // The password must be stored before Initialize, because Initialize passes it to
        // Security.dnc.
        this.userPassword = password;
        this.Initialize(unsafeInputStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignablePdfDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream to open.</param>
    public SignablePdfDocument(Stream stream)
    {
        this.outputStream = new MemoryStream();
        // This overload never disposes the caller's stream; the caller keeps ownership of it.
        if (stream == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        Stream unsafeInputStream = removeNullBytesAtEndOfDocumentStream(stream);
        Initialize(unsafeInputStream);
        this.fileLoaded = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignablePdfDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream to open.</param>
    /// <param name="password">The password.</param>
    public SignablePdfDocument(Stream stream, string password)
    {
        this.outputStream = new MemoryStream();
        if (stream == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        // Unlike the internal overload, this one rejects a null password.
        if (password == null)
        {
            throw new System.ArgumentNullException("password");
        }
        userPassword = password;
        Stream unsafeInputStream = removeNullBytesAtEndOfDocumentStream(stream);
        Initialize(unsafeInputStream);
    }

    /// <summary>
    /// Finalize unmanaged resources.
    /// </summary>
    ~SignablePdfDocument()
    {
        // The finalizer passes false so that page renderers, which are managed objects, are not
        // touched during finalization.
        this.ReleaseResources(false);
    }

    private static Stream CreateStreamFromFile(string filename)
    {
        if ((filename == null))
        {
            throw new System.ArgumentNullException("filename");
        }
        // A missing file is rejected before any open is tried.
        if (!File.Exists(filename))
        {
            throw new System.ArgumentException("Empty path name is not legal.", "filename");
        }
        FileInfo info = new FileInfo(filename);
        // Read-only files are opened with OpenRead straight away.
        bool flag = (((info.Attributes & FileAttributes.ReadOnly) != 0));
        if (flag)
        {
            return info.OpenRead();
        }
        FileStream stream;
        try
        {
            // Opening with FileShare.Read fails with an IOException when another handle already
            // has the file open for writing; OpenRead is then tried instead.
            stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    private static Stream CreateStreamFromBytes(byte[] inputBytes)
    {
        if ((inputBytes == null))
        {
            throw new System.ArgumentNullException("input");
        }
        // The MemoryStream wraps the caller's array; removeNullBytesAtEndOfDocumentStream copies
        // its content before Initialize runs.
        return new MemoryStream(inputBytes);
    }

    /// <summary>
    /// Saves the document back to its source stream, or to the output stream and the source file.
    /// </summary>
    public void SaveToFile()
    {
        // sourceStream is a MemoryStream from the parameterless constructor, so CanWrite is true
        // unless the stream has been closed.
        this.sourceStream.Position = 0L;
        if (!this.sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 9));
        }
        using (PdfWriter writer = new PdfWriter(this.sourceStream))
        {
            // Writing back into sourceStream happens only when the encryption state is unchanged,
            // the encryptor's apke is false for encrypted files, incremental updates are enabled,
            // and the stream is writable.
            if ((this.Security.Enabled == this.isEncrypted)
                        && (!this.isEncrypted || !this.Security.Encryptor.apke())
                        && this.FileStructure.IncrementalUpdate
                        && this.sourceStream.CanWrite)
            {
                writer.aeau(0L);
                this.Save(this.sourceStream);
                return;
            }
            // Otherwise the whole document is rewritten into outputStream; without a file name
            // nothing more is written.
            this.Save(this.outputStream);
            if (string.IsNullOrEmpty(this.fileName))
            {
                return;
            }
            // FileMode.Open requires the file to still exist at fileName.
            FileStream fileStream = new FileStream(this.fileName, FileMode.Open, FileAccess.Write);
            try
            {
                // The length is cast to int, so the buffer holds at most int.MaxValue bytes.
                int length = ((int)(this.sourceStream.Length));
                this.sourceStream.Position = 0;
                byte[] buffer = new byte[length];
                this.sourceStream.Read(buffer, 0, length);
                fileStream.Write(buffer, 0, length);
                fileStream.Flush();
            }
            finally
            {
                if ((fileStream != null))
                {
                    ((System.IDisposable)(fileStream)).Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Creates the form widget and registers it in the catalog when the document has none.
    /// </summary>
    public void EnsureFormWidget()
    {
        // Nothing happens when a form widget already exists, so repeated calls do not register the
        // form twice.
        if (this.formWidget == null)
        {
            this.formWidget = new PdfFormWidget(this.CrossTable);
            Catalog.jlg(PdfNamedAction.b("", 5), new PdfReferenceObject(this.formWidget));
            Catalog.antr(this.formWidget);
        }
    }

    /// <summary>
    /// Verifies the signature.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns></returns>
    internal override bool VerifySignature(string name)
    {
        // A null or empty name is rejected before Form is built.
        if ((name == null) || (name == ""))
        {
            throw new System.ArgumentException(PdfNamedAction.b("<4d27d6c9-b5c4-4e64-b591-ff4b8a61b44e>", 19));
        }
        // Reading Form may create or collect the form widget as a side effect.
        PdfFormWidget widget = (PdfFormWidget)Form;
        // A form that exists but has no fields is treated as an error rather than as an unsigned
        // document.
        if ((widget != null)
                    && ((widget.FieldsWidget == null) || (widget.FieldsWidget.Count == 0)))
        {
            throw new System.ApplicationException(PdfNamedAction.b("<4d27d6c9-b5c4-4e64-b591-ff4b8a61b44e>", 19));
        }
        PdfSignatureFieldWidget widgetWithName = this.GetWidgetWithName(widget, name);
        if (widgetWithName == null)
        {
            throw new System.ApplicationException(string.Format(PdfNamedAction.b("<4d27d6c9-b5c4-4e64-b591-ff4b8a61b44e>", 19), name));
        }
        PdfDictionary scc = widgetWithName.Dictionary;
        try
        {
            PdfDictionary signature;
            // The signature entry may be stored directly or as a reference; akji resolves the
            // reference.
            if (scc.jky(PdfNamedAction.b("<4d27d6c9-b5c4-4e64-b591-ff4b8a61b44e>", 19)) is PdfReferenceObject)
            {
                signature = (scc.jky(PdfNamedAction.b("<4d27d6c9-b5c4-4e64-b591-ff4b8a61b44e>", 19)) as PdfReferenceObject).akji() as PdfDictionary;
            }
            else
            {
                signature = scc.jky(PdfNamedAction.b("<4d27d6c9-b5c4-4e64-b591-ff4b8a61b44e>", 19)) as PdfDictionary;
            }
            // A field that has no signature dictionary yields false instead of an exception.
            if (signature == null)
            {
                return false;
            }
            ObjectList array = signature.jky(PdfNamedAction.b("<4d27d6c9-b5c4-4e64-b591-ff4b8a61b44e>", 19)) as ObjectList;
            // The list holds start/length pairs; ConvertToBytes reads those ranges from
            // sourceStream to rebuild the bytes the signature covers.
            byte[] signedData = this.ConvertToBytes(array);
            bool flag = SignatureHelper.oow(signature).__nef2d127de37b942baad06145(signedData);
            if (flag)
            {
                int num2 = 0;
                // The last pair has to end exactly at the end of the source stream. With pairs [0,
                // 1000, 3000, 500] the end is 3500, so a 3500-byte stream passes, while a
                // 4200-byte stream with later appended data makes the result false.
                if (array.antc() >= 2)
                {
                    int index = (array.antb(array.antc() - 2) as PdfInteger).acso();
                    int length = (array.antb(array.antc() - 1) as PdfInteger).acso();
                    num2 = index + length;
                }
                if (this.sourceStream.Length != num2)
                {
                    flag = false;
                }
            }
            return flag;
        }
        catch (System.Exception)
        {
            throw new System.ArgumentException(string.Format(PdfNamedAction.b("<4d27d6c9-b5c4-4e64-b591-ff4b8a61b44e>", 19), name));
        }
    }

    internal bool HasInvalidSignature(string name)
    {
        // Every exception from VerifySignature passes through unchanged; only a completed check
        // that fails returns true.
        return (this.VerifySignature(name) == false);
    }

    private PdfSignatureFieldWidget GetWidgetWithName(PdfFormWidget formWidget, string name)
    {
        PdfSignatureFieldWidget widget = null;
        int tempIndexToRemove = 0;
        // Fields are tried in order, and the first signature field whose Signature.SignatureName
        // or dictionary string equals the name wins.
        while ((tempIndexToRemove < formWidget.FieldsWidget.Count))
        {
            widget = (formWidget.FieldsWidget[tempIndexToRemove] as PdfSignatureFieldWidget);
            if (widget != null)
            {
                PdfDictionary dictionary = widget.Dictionary;
                if (((widget.Signature != null)
                            && (widget.Signature.SignatureName == name)))
                {
                    break;
                }
                if ((dictionary != null)
                            && (dictionary.jky(PdfNamedAction.b("", 9)) != null)
                            && ((dictionary.jky(PdfNamedAction.b("", 9)) as PdfStreamBytes).lqt() == name))
                {
                    break;
                }
            }
            // widget is reset on each miss, so a scan that finds nothing returns null.
            widget = null;
            tempIndexToRemove++;
        }
        return widget;
    }

    /// <summary>
    /// Checks whether any signature field references an entry that the catalog declares.
    /// </summary>
    internal bool ValidateSignatures()
    {
        PdfFormWidget widget = (PdfFormWidget)Form;
        // A form that exists but has no fields throws.
        if ((widget != null)
                    && ((widget.FieldsWidget == null) || (widget.FieldsWidget.Count == 0)))
        {
            throw new System.ApplicationException(PdfNamedAction.b("", 8));
        }
        for (int i = 0; (i < widget.FieldsWidget.Count); i++)
        {
            PdfSignatureFieldWidget widget3 = (widget.FieldsWidget[i] as PdfSignatureFieldWidget);
            if (widget3 == null)
            {
                continue;
            }
            PdfDictionary dictionary = widget3.Dictionary;
            // Signature fields without the reference entry are skipped.
            if (!dictionary.jlj(PdfNamedAction.b("", 8)))
            {
                continue;
            }
            ObjectList references = PdfResolver.agnw(dictionary.jky(PdfNamedAction.b("", 8))) as ObjectList;
            // The first reference whose entry text matches returns true at once, without looking
            // at the other fields.
            foreach (PdfDictionary reference in references)
            {
                if (reference.jlj(PdfNamedAction.b("", 8))
                            && ((PdfResolver.agnw(reference.jky(PdfNamedAction.b("", 8))) as PdfStreamBytes).lqt() == PdfNamedAction.b("", 8)))
                {
                    return true;
                }
            }
        }
        // When no field matches, the answer depends only on the catalog dictionary: false when it
        // is absent, otherwise whether it holds the key.
        PdfDictionary permissions = PdfResolver.agnw(Catalog.jky(PdfNamedAction.b("", 8))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.jlj(PdfNamedAction.b("", 8));
    }

    /// <summary>
    /// Removes the signature fields whose references match, and the matching catalog entry.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget acroForm = (PdfFormWidget)Form;
        if ((acroForm != null)
                    && ((acroForm.FieldsWidget == null) || (acroForm.FieldsWidget.Count == 0)))
        {
            throw new System.ApplicationException(PdfNamedAction.b("", 1));
        }
        for (int i = 0; (i < acroForm.FieldsWidget.Count); i++)
        {
            PdfSignatureFieldWidget formField = (acroForm.FieldsWidget[i] as PdfSignatureFieldWidget);
            if (formField == null)
            {
                continue;
            }
            PdfDictionary dictionary = formField.Dictionary;
            // Only signature fields that carry the reference entry are considered.
            if (!dictionary.jlj(PdfNamedAction.b("", 1)))
            {
                continue;
            }
            ObjectList references = PdfResolver.agnw(dictionary.jky(PdfNamedAction.b("", 1))) as ObjectList;
            foreach (PdfDictionary reference in references)
            {
                // A field is removed from FieldsWidget when one of its references has the matching
                // entry text.
                if (reference.jlj(PdfNamedAction.b("", 1))
                            && ((PdfResolver.agnw(reference.jky(PdfNamedAction.b("", 1))) as PdfStreamBytes).lqt() == PdfNamedAction.b("", 1)))
                {
                    acroForm.FieldsWidget.Remove(formField);
                }
            }
        }
        PdfDictionary permissions = PdfResolver.agnw(Catalog.jky(PdfNamedAction.b("", 1))) as PdfDictionary;
        // After the fields are handled, the matching key is removed from the catalog dictionary
        // through jlk if it is present.
        if (permissions.jlj(PdfNamedAction.b("", 1)))
        {
            permissions.jlk(PdfNamedAction.b("", 1));
        }
    }

    /// <summary>
    /// Gets the signed data of the signature with the given name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns></returns>
    internal byte[] GetSignedData(string name)
    {
        // FindFieldDictionary throws for an empty name or a form without fields; an unknown name
        // gives null here.
        PdfDictionary dictionary = this.FindFieldDictionary(name);
        if (dictionary == null)
        {
            return null;
        }
        byte[] array = null;
        try
        {
            IPdfPrimitive primitive = dictionary.jky(PdfNamedAction.b("", 15));
            // An explicit null value in the entry yields null without calling SignatureHelper.
            if (primitive is PdfNullValue)
            {
                array = null;
            }
            else
            {
                array = SignatureHelper.oow(dictionary).__n19581e27de7ced00ff1ce50b();
            }
        }
        catch
        {
            return null;
        }
        return array;
    }

    internal byte[] GetSignatureContents(string name)
    {
        PdfDictionary dictionary = this.FindFieldDictionary(name);
        byte[] buffer = null;
        if (dictionary == null)
        {
            return null;
        }
        try
        {
            // A missing entry, or one that is not PdfStreamBytes, fails here and is reported as an
            // ArgumentException carrying the name.
            buffer = (dictionary.jky(PdfNamedAction.b("", 1)) as PdfStreamBytes).lqy();
        }
        catch
        {
            throw new System.ArgumentException(string.Format(PdfNamedAction.b("", 1), name));
        }
        return buffer;
    }

    /// <summary>
    /// Finds the signature dictionary of the signature field with the given name.
    /// </summary>
    /// <returns></returns>
    internal PdfDictionary FindFieldDictionary(string name)
    {
        if ((name == null) || (name == ""))
        {
            throw new System.ArgumentException(PdfNamedAction.b("", 4));
        }
        PdfFormWidget formWidget = ((PdfFormWidget)Form);
        // A form that exists but has no fields throws instead of returning null.
        if ((formWidget != null)
                    && ((formWidget.FieldsWidget == null) || (formWidget.FieldsWidget.Count == 0)))
        {
            throw new System.ApplicationException(PdfNamedAction.b("", 4));
        }
        for (int i = 0; (i < formWidget.FieldsWidget.Count); i++)
        {
            PdfSignatureFieldWidget widget = (formWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
            if (widget == null)
            {
                continue;
            }
            PdfDictionary dictionary = widget.Dictionary;
            // Signature fields without a dictionary or without the named entry are skipped.
            if ((dictionary == null) || (dictionary.jky(PdfNamedAction.b("", 4)) == null))
            {
                continue;
            }
            // The field's name text must equal the requested name exactly; the first match is
            // returned.
            if ((dictionary.jky(PdfNamedAction.b("", 4)) as PdfStreamBytes).lqt() != name)
            {
                continue;
            }
            // The signature dictionary may be stored directly or as a reference that akji
            // resolves; an entry of any other type gives null.
            if (dictionary.jky(PdfNamedAction.b("", 4)) is PdfReferenceObject)
            {
                return (dictionary.jky(PdfNamedAction.b("", 4)) as PdfReferenceObject).akji() as PdfDictionary;
            }
            return (dictionary.jky(PdfNamedAction.b("", 4)) as PdfDictionary);
        }
        return null;
    }

    /// <summary>
    /// Reads the byte ranges listed in the array from the source stream.
    /// </summary>
    /// <param name="arr">The arr.</param>
    /// <returns></returns>
    private byte[] ConvertToBytes(ObjectList arr)
    {
        // Every pair is checked before anything is allocated. Each start and length must be
        // non-negative and end within the stream, and the lengths must together not exceed the
        // stream. With pairs [0, 100, 300, 50] and a 400-byte stream the result holds 150 bytes.
        long streamLength = this.sourceStream.Length;
        long totalLength = 0;
        // The count is halved with integer division, so an unpaired last element is ignored.
        for (int j = 0; (j < ((arr.antc()) / 2)); j++)
        {
            int start = ((arr.antb(2 * j) as PdfInteger).acso());
            int rangeLength = ((arr.antb((2 * j) + 1) as PdfInteger).acso());
            // The sum is done in long so that a start plus a length near int.MaxValue cannot wrap
            // around and pass the check.
            if ((start < 0) || (rangeLength < 0) || (((long)start + rangeLength) > streamLength))
            {
                throw new System.ArgumentException("The byte range lies outside the document.");
            }
            totalLength += rangeLength;
        }
        if (totalLength > streamLength)
        {
            throw new System.ArgumentException("The byte range lies outside the document.");
        }
        byte[] destinationArray = new byte[(int)totalLength];
        int sourceIndex = 0;
        // The second pass copies each range through ReadBytesFromFile into the buffer sized by the
        // first pass.
        for (int i = 0; (i < ((arr.antc()) / 2)); i++)
        {
            this.ReadBytesFromFile(destinationArray, ((arr.antb(2 * i) as PdfInteger).acso()), sourceIndex, ((arr.antb((2 * i) + 1) as PdfInteger).acso()));
            sourceIndex = ((arr.antb((2 * i) + 1) as PdfInteger).acso());
        }
        return destinationArray;
    }

    /// <summary>
    /// Reads the bytes from file.
    /// </summary>
    /// <param name="signedData">The signed data.</param>
    /// <param name="startPos">The start pos.</param>
    /// <param name="index">The index.</param>
    /// <param name="length">The length.</param>
    /// <returns></returns>
    private int ReadBytesFromFile(byte[] signedData, int startPos, int index, int length)
    {
        // The current position is saved and restored, so reading a range does not move the stream
        // for other readers of sourceStream.
        long postion = this.sourceStream.Position;
        this.sourceStream.Seek(startPos, SeekOrigin.Begin);
        // A single Read call is made, and the count it returns is passed back to the caller.
        int count = this.sourceStream.Read(signedData, index, length);
        this.sourceStream.Seek(postion, SeekOrigin.Begin);
        return count;
    }

    /// <summary>
    /// Creates a new PdfAttachmentCollection for the current PDF document.
    /// </summary>
    /// <returns>PdfAttachmentCollection</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Any existing collection in the field is replaced; anub is called on the catalog before
        // the collection is passed to sah on the object from antu.
        this.attachments = new PdfAttachmentCollection();
        Catalog.anub();
        Catalog.antu().sah(this.attachments);
        return this.attachments;
    }

    /// <summary>
    /// Creates a new bookmark collection and registers it in the catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // The new collection replaces any cached one, and the catalog entry is pointed at it by
        // reference.
        this.bookmarks = new PdfBookmarkCollection();
        Catalog.jlg(PdfNamedAction.b("", 16), new PdfReferenceObject(this.bookmarks));
        return this.bookmarks;
    }

    /// <summary>
    /// Saves document to the stream.
    /// </summary>
    /// <param name="stream"><see cref="T:System.IO.Stream"/> to save the document to.</param>
    public override void Save(Stream stream)
    {
        using (PdfWriter tempStreamWriter = new PdfWriter(stream))
        {
            // ctv runs before the save mode is chosen, whichever branch follows.
            this.ctv();
            // Appending to the original bytes requires the same security conditions as SaveToFile,
            // plus a header version, read without side effects, that still equals
            // FileStructure.Version; a version change forces a full rewrite.
            if ((this.Security.Enabled == this.isEncrypted)
                        && (!this.isEncrypted || !this.Security.Encryptor.apke())
                        && this.FileStructure.IncrementalUpdate
                        && (this.ParseVersion(false) == this.FileStructure.Version))
            {
                // The original bytes are copied first and the new objects are written after them,
                // so the earlier content stays byte-for-byte intact.
                this.CopySourceTo(tempStreamWriter);
                this.savedIncrementally = true;
                this.WriteDocument(tempStreamWriter);
                return;
            }
            // A full rewrite uses a new resolver built from the current one, and the current one
            // is restored in the finally block so that the document keeps its loaded resolver even
            // if writing throws.
            PdfResolver tempCrossTable = CrossTable;
            this.cte(new PdfResolver(tempCrossTable.agnu(), tempCrossTable.agob()));
            CrossTable.agnw(this);
            // Only trailer entries whose lower-cased key matches the one name are carried over
            // into the new resolver.
            if (tempCrossTable.agny() != null)
            {
                foreach (KeyValuePair<PdfName, IPdfPrimitive> arEntry in tempCrossTable.agny().jli())
                {
                    if (((arEntry.Key != null)
                                && (arEntry.Key.acta().ToLower() == PdfNamedAction.b("<684f79ee-7f2f-4cc7-b362-943dd4129accccccccccccccccccccccccccccccccccccccc>", 9))))
                    {
                        CrossTable.agny().jli().Add(arEntry.Key, arEntry.Value);
                    }
                }
            }
            try
            {
                this.WriteDocument(tempStreamWriter);
            }
            finally
            {
                this.cte(tempCrossTable);
            }
        }
    }

    /// <summary>
    /// Adds the form fields to the form of the document.
    /// </summary>
    /// <param name="doc">The source document.</param>
    /// <param name="page">The page.</param>
    /// <param name="fields">The fields.</param>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add and the document has none
        // yet.
        if ((fields.Count > 0) && (Form == null))
        {
            EnsureFormWidget();
        }
        for (int i = 0; (i < fields.Count); i++)
        {
            PdfField tempWidget = fields[i];
            // Each field is added together with the target page through azd.
            Form.Fields.azd(tempWidget, page);
        }
    }

    /// <summary>
    /// Clones the page from another document to current document.
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="page"></param>
    /// <param name="templates"></param>
    /// <returns></returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<ObjectList> templates)
    {
        return this.Pages.Add(doc, page, templates);
    }

    /// <summary>
    /// Gets the <see cref="T:LanvoDex.PdfDocumentInformation"/> that holds information
    /// about current document.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    /// <summary>
    /// Gets the form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        // If Form yields no PdfFormWidget, EnsureFormWidget creates one, and Form is read again so
        // the returned object is the cached widget.
        PdfFormWidget formWidget = this.Form as PdfFormWidget;
        if ((formWidget == null))
        {
            this.EnsureFormWidget();
        }
        return this.Form;
    }

    /// <summary>
    /// Releases all resources used by this document.
    /// </summary>
    public override void Dispose2()
    {
        this.ReleaseResources(true);
        // The finalizer is suppressed because the resources are already released.
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing">indicating whether if it is disposing.</param>
    private void ReleaseResources(bool disposing)
    {
        // The flag is set before any release, so a second call from Dispose2, Close or the
        // finalizer does nothing.
        if (this.disposed)
        {
            return;
        }
        this.disposed = true;
        // Page renderers are disposed only on an explicit dispose, not from the finalizer.
        if (disposing && (Pages.Count > 0))
        {
            for (int i = 0; (i < Pages.Count); i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderer resources = page.RenderPage;
                if (resources != null)
                {
                    resources.Dispose();
                }
            }
        }
        // sourceStream is closed only when fileLoaded is set; it is set to null further down in
        // every case.
        if (this.fileLoaded && (this.sourceStream != null))
        {
            this.sourceStream.Close();
            this.sourceStream.Dispose();
        }
        if ((this.outputStream != null))
        {
            this.outputStream.Close();
            this.outputStream = null;
        }
        // The cached references are cleared, so the form, pages and bookmarks are not kept alive
        // after release.
        this.sourceStream = null;
        this.formWidget = null;
        this.MPages = null;
        this.bookmarks = null;
    }

    /// <summary>
    /// Closes the document, freeing any resources consumed by the document.
    /// </summary>
    public override void Close(bool closeHandles)
    {
        // Sections are cleared before base.Close runs, and Dispose is called last.
        this.m_sections = null;
        base.Close(closeHandles);
        Dispose();
    }

    /// <summary>
    /// Return the clone of this instance
    /// </summary>
    /// <returns>PdfDocument object.</returns>
    public override object Clone()
    {
        // MemberwiseClone makes a shallow copy, so the clone shares sourceStream, the caches and
        // the resolver; releasing one instance closes the stream the other still uses.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Writes the page label number tree into the catalog.
    /// </summary>
    internal void BuildPageLabels()
    {
        // The labels dictionary is reused when the catalog has one, but its number list is always
        // replaced by a new one.
        PdfDictionary labels = Catalog.jky(PdfNamedAction.b("", 17)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.jkx(PdfNamedAction.b("", 17), labels);
        }
        ObjectList nums = new ObjectList();
        labels.jkx(PdfNamedAction.b("", 17), nums);
        IPdfPrimitive pagesEntry = Catalog.jky(PdfNamedAction.b("", 17));
        PdfDictionary pagesDictionary = CrossTable.agod(pagesEntry) as PdfDictionary;
        ObjectList kids = pagesDictionary.jky(PdfNamedAction.b("", 17)) as ObjectList;
        int pageIndex = 0;
        // One label is written per kid of the pages root, each preceded by the index of its first
        // page. Kids holding 3 and 5 entries give [0, label0, 3, label1].
        for (int i = 0; (i < kids.antc()); i++)
        {
            PdfPageNumber number = this.pageNumbers[i];
            // A kid without a stored label gets a default PdfPageNumber.
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            nums.Add(new PdfInteger(pageIndex));
            PdfReferenceObject kid = kids.antb(i) as PdfReferenceObject;
            PdfDictionary kidDictionary = CrossTable.agod(kid) as PdfDictionary;
            ObjectList kidPages = kidDictionary.jky(PdfNamedAction.b("", 17)) as ObjectList;
            // The start index grows by the size of the list read from each kid.
            pageIndex += kidPages.antc();
            nums.Add(((IPdfWrapper)number).__n6b86b273ff34fce19d6b804e());
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return this.isEncrypted;
        }
    }

    /// <summary>
    /// Initialize some basic values.
    /// </summary>
    /// <param name="stream">the document stream</param>
    private void Initialize(Stream stream)
    {
        // Both checks always pass for the MemoryStream made by the constructors; they guard the
        // stream contract for any other input.
        if (!stream.CanRead)
        {
            throw new System.ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        if (!stream.CanSeek)
        {
            throw new System.ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        this.sourceStream = stream;
        ObjectCache cache = new ObjectCache();
        // An ObjectCache is handed to cte before the real resolver exists.
        this.cte(cache);
        this.m_sections = new PdfSectionCollection(this);
        PdfResolver resolver = new PdfResolver(stream, this);
        // When the flag read through agnt is false, the offsets are read with ObjectStreamReader
        // and handed to gol before the resolver is handed to cte.
        if (!resolver.agnt().goc)
        {
            ObjectStreamReader reader = new ObjectStreamReader(stream, resolver.agnt());
            Dictionary<long, ObjectOffsetTable.OffsetEntry> offsets = reader.gpk();
            resolver.agnt().gol(offsets, resolver);
        }
        this.cte(resolver);
        // Security is consulted before the catalog is loaded. LoadVersion must run after
        // LoadCatalog because ParseVersion reads a catalog entry.
        this.isEncrypted = this.Security.dnc(ref this.userPassword);
        this.cte(this.LoadCatalog());
        this.LoadVersion();
        this.ReadTaggedPdfFlag();
    }

    /// <summary>
    /// Reads whether the document is tagged.
    /// </summary>
    private void ReadTaggedPdfFlag()
    {
        PdfDictionary markInfo = CrossTable.agnq().jky(PdfNamedAction.b("", 8)) as PdfDictionary;
        // The tagged flag is changed only when the entry is present; otherwise FileStructure keeps
        // its default.
        if (markInfo != null && markInfo.jlj(PdfNamedAction.b("", 8)))
        {
            PdfBoolean marked = markInfo.jky(PdfNamedAction.b("", 8)) as PdfBoolean;
            this.FileStructure.TaggedPdf = marked.aamd();
        }
    }

    /// <summary>
    /// Loads the version.
    /// </summary>
    private void LoadVersion()
    {
        // LoadFile is true only while the loaded version is assigned and is reset right after.
        this.FileStructure.LoadFile = true;
        this.FileStructure.Version = this.ParseVersion(true);
        this.FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Parses the version.
    /// </summary>
    /// <param name="forCompare">If set to <c>true</c> [for compare].</param>
    /// <returns></returns>
    private PdfVersion ParseVersion(bool forCompare)
    {
        // Version 1.5 is the fallback whenever the header is missing, malformed or names an
        // unlisted version.
        PdfVersion version = PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(this.sourceStream);
        // The reader starts at offset 0 of the source stream, where the header line is read.
        reader.aebb(0L);
        string read = reader.aebd();
        string str2 = string.Empty;
        // When the catalog has the version entry, its name, resolved through akji if it is a
        // reference, is joined to the prefix to form a second candidate.
        if ((Catalog != null) && Catalog.jlj(PdfNamedAction.b("", 16)))
        {
            IPdfPrimitive entry = Catalog.jky(PdfNamedAction.b("", 16));
            if (entry is PdfReferenceObject)
            {
                entry = (entry as PdfReferenceObject).akji();
            }
            str2 = PdfNamedAction.b("<7c84558e-6675-4ca2-a536-96f4326a6f6b>", 16) + (entry as PdfName).acta();
        }
        if (!read.StartsWith(PdfNamedAction.b("<9a3bc7a2-101b-485a-9196-516fa5975da6>", 16)))
        {
            return version;
        }
        read = reader.aebd();
        if (read == null)
        {
            return version;
        }
        if (str2 != string.Empty)
        {
            // When the header token sorts before the catalog candidate under string.Compare, the
            // catalog candidate is used instead.
            int num = string.Compare(read, str2);
            if (num < 0)
            {
                read = str2;
            }
        }
        switch (read)
        {
            case "1.0":
                version = PdfVersion.Version1_0;
                break;

            case "1.1":
                version = PdfVersion.Version1_1;
                break;

            case "1.2":
                version = PdfVersion.Version1_2;
                // A 1.2 file turns incremental updates off, but only on the LoadVersion path that
                // passes true; the comparison in Save leaves the setting alone.
                if (forCompare)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;

            case "1.3":
                version = PdfVersion.Version1_3;
                break;

            case "1.4":
                version = PdfVersion.Version1_4;
                break;

            case "1.5":
                version = PdfVersion.Version1_5;
                break;

            case "1.6":
                version = PdfVersion.Version1_6;
                break;

            case "1.7":
                version = PdfVersion.Version1_7;
                break;
        }
        return version;
    }

    /// <summary>
    /// Loads the document catalog.
    /// </summary>
    private PdfCatalog LoadCatalog()
    {
        // The catalog is built from the dictionary returned by agnq and registered through
        // PdfObjects.jlz before its entries are checked.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.agnq());
        PdfObjects.jlz(CrossTable.agnq(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            this.CheckCatalogEntries(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Marks the document as dirty when the catalog holds entries that need a full rewrite.
    /// </summary>
    private void CheckCatalogEntries(PdfDictionary catalog)
    {
        // The entry may be a reference, resolved through akji, or a direct dictionary; either form
        // with the inner key marks the document dirty.
        if (catalog.jlj(PdfNamedAction.b("", 5)))
        {
            if (catalog.jky(PdfNamedAction.b("", 5)) is PdfReferenceObject)
            {
                PdfReferenceObject reference = catalog.jky(PdfNamedAction.b("", 5)) as PdfReferenceObject;
                PdfDictionary entry = reference.akji() as PdfDictionary;
                if ((entry != null) && entry.jlj(PdfNamedAction.b("", 5)))
                {
                    this.IsDirty = true;
                }
            }
            else if (catalog.jky(PdfNamedAction.b("", 5)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.jky(PdfNamedAction.b("", 5)) as PdfDictionary;
                if (entry.jlj(PdfNamedAction.b("", 5)) || entry.jlj(PdfNamedAction.b("", 5)))
                {
                    this.IsDirty = true;
                }
            }
        }
        // Once the first check has marked the document dirty, the second one is skipped.
        if (this.IsDirty)
        {
            return;
        }
        if (!catalog.jlj(PdfNamedAction.b("", 5)))
        {
            return;
        }
        if (catalog.jky(PdfNamedAction.b("", 5)) is PdfReferenceObject)
        {
            PdfReferenceObject reference = catalog.jky(PdfNamedAction.b("", 5)) as PdfReferenceObject;
            PdfDictionary entry = reference.akji() as PdfDictionary;
            if ((entry != null)
                        && (entry.jlj(PdfNamedAction.b("", 5)) || entry.jlj(PdfNamedAction.b("", 5))))
            {
                this.IsDirty = true;
            }
        }
        else if (catalog.jky(PdfNamedAction.b("", 5)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.jky(PdfNamedAction.b("", 5)) as PdfDictionary;
            if (entry.jlj(PdfNamedAction.b("", 5)) || entry.jlj(PdfNamedAction.b("", 5)))
            {
                this.IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Gets the form dictionary of the catalog.
    /// </summary>
    internal PdfDictionary GetOrCreateRoot()
    {
        PdfCatalog catalog = Catalog;
        // The resolved entry is returned as the form root, or null when it is missing or not a
        // dictionary.
        PdfDictionary root = PdfResolver.agnw(catalog.jky(PdfNamedAction.b("", 6))) as PdfDictionary;
        ObjectList fields = new ObjectList();
        // When the root lacks the list, fields stays an empty list, which leads to the second
        // resolution below.
        if ((root != null) && root.jlj(PdfNamedAction.b("", 6)))
        {
            fields = root.jky(PdfNamedAction.b("", 6)) as ObjectList;
        }
        if (catalog.jlj(PdfNamedAction.b("", 6)) && (fields.antc() == 0))
        {
            root = PdfResolver.agnw(catalog.jky(PdfNamedAction.b("", 6))) as PdfDictionary;
        }
        return root;
    }

    /// <summary>
    /// Gets the attachment dictionary from the catalog.
    /// </summary>
    /// <returns></returns>
    private PdfDictionary GetAttachmentDictionary()
    {
        PdfCatalog catalog = this.Catalog;
        // Null means the catalog has no attachment dictionary, which makes Attachments fall back
        // to CreateAttachments.
        PdfDictionary dictionary = PdfResolver.agnw(catalog.jky(PdfNamedAction.b("", 10))) as PdfDictionary;
        return dictionary;
    }

    /// <summary>
    /// Writes the document body, the cross reference table and the file identifier.
    /// </summary>
    /// <param name="writer">The Writer.</param>
    private void WriteDocument(PdfWriter writer)
    {
        // The body is written before the page label tree is built, and the cross reference data
        // and file identifier come last.
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (this.hasPageLabels)
        {
            this.BuildPageLabels();
        }
        CrossTable.agnz(writer);
        FileIdentifier identifier = new FileIdentifier(writer);
        // A new FileIdentifier built from the writer is handed to cte on every save.
        this.cte(identifier);
    }

    /// <summary>
    /// Copies the original document bytes to the writer.
    /// </summary>
    /// <param name="buffereWriter">The writer.</param>
    private void CopySourceTo(PdfWriter buffereWriter)
    {
        // The whole source is buffered in memory, and the length is cast to int for the Read call.
        long length = sourceStream.Length;
        byte[] buffer = new byte[length];
        // Set position on 0
        this.sourceStream.Position = 0L;
        this.sourceStream.Read(buffer, 0, (int)length);
        // Write data to the Writer
        buffereWriter.aeat(buffer);
    }

    /// <summary>
    /// Removes the null bytes at end of document stream.
    /// Note: Document can contain null bytes after EOF.
    /// </summary>
    /// <param name="pdfDocumentStream">The PDF document stream.</param>
    /// <returns></returns>
    private Stream removeNullBytesAtEndOfDocumentStream(Stream pdfDocumentStream)
    {
        // The whole input is read from position 0 with a single Read call, so the input stream
        // must support Length and Position.
        byte[] documentBytes = new byte[pdfDocumentStream.Length];
        pdfDocumentStream.Position = 0;
        pdfDocumentStream.Read(documentBytes, 0, documentBytes.Length);
        int documentLength = documentBytes.Length - 1;
        // The index walks back over trailing zero bytes; a 1000-byte input whose last 3 bytes are
        // zero becomes 997 bytes.
        while (documentBytes[documentLength] == 0)
        {
            documentLength--;
        }
        byte[] unsafeBytes = new byte[documentLength + 1];
        System.Array.Copy(documentBytes, unsafeBytes, documentLength + 1);
        documentBytes = null;
        // The returned stream is left positioned at its end after the Write.
        MemoryStream safeStream = new MemoryStream();
        safeStream.Write(unsafeBytes, 0, unsafeBytes.Length);
        unsafeBytes = null;
        return safeStream;
    }
}
