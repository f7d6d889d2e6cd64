/*
 * Opens an existing PDF from a file path, byte array or stream and reads its cross-reference
 * table, encryption, catalog, document information, version and tagging flag. It then exposes
 * lazily built views over the catalog: form, bookmarks, attachments and conformance level. Open
 * must run first, because it sets the source stream, trailer, cross table, security and catalog
 * that every later member reads. Save either copies the original bytes and appends the changed
 * objects as an incremental update, or rewrites everything through a temporary cross table. The
 * signature helpers find signature fields by name in the form and read signed byte ranges straight
 * from the source stream.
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

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Password checked by HandleSecurity; only the password constructor sets it, and
    /// HandleSecurity turns null into an empty string.
    /// </summary>
    string password;
    /// <summary>
    /// Seekable, readable source stream kept for the document's lifetime; GetVersion,
    /// ReadByteRanges, WriteOriginalContent and SaveChanges all read or reposition it.
    /// </summary>
    Stream stream;
    bool isEncrypted;
    PdfFormWidget formWidget;
    PdfBookmarkCollection bookmarks;
    /// <summary>
    /// True only for the path and byte-array constructors; Dispose closes the source stream only
    /// when this is set.
    /// </summary>
    bool isFromFile;
    bool isDisposed;
    PdfDocumentInformation documentInformation;
    /// <summary>
    /// Scratch target for the first Save in SaveChanges; the constructors allocate it before any
    /// argument checks.
    /// </summary>
    MemoryStream memoryBuffer;
    PdfColorSpace colorSpace;
    PdfAttachmentCollection attachments;
    string description;
    PdfPageNumber pageNumber;
    PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; WriteDocument rebuilds the page-label tree only when this is
    /// true.
    /// </summary>
    bool pageNumbersChanged;
    bool isInitialized;
    string filePath;
    /// <summary>
    /// Cached result of the ConformanceLevel getter; None means the value has not been set or
    /// detected yet.
    /// </summary>
    PdfConformanceLevel conformanceLevel;

    #endregion

    #region Properties

    internal bool IsInitialized
    {
        get { return isInitialized; }
        set { isInitialized = value; }
    }

    override public PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        // Assigning does not change the field the getter returns; each value is appended to
        // pageNumbers, so assigning twice adds two entries.
        set
        {
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    internal string Description
    {
        get { return description; }
        set { description = value; }
    }

    override public PdfAttachmentCollection Attachments
    {
        // Built on first read from the catalog's attachment dictionary and registered on the
        // catalog so it is written on save. When that dictionary is absent, this returns null and
        // the lookup is repeated on the next read.
        get
        {
            if (attachments == null)
            {
                PdfDictionary dictionary = GetAttachmentsDictionary();
                if (dictionary != null)
                {
                    attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.Attachments = attachments;
                }
            }

            return attachments;
        }
    }

    override public PdfColorSpace ColorSpace
    {
        // Only RGB, CMYK and GrayScale are kept; any other stored or assigned value is read back
        // as RGB.
        get
        {
            if ((colorSpace == PdfColorSpace.RGB) || (colorSpace == PdfColorSpace.CMYK) || (colorSpace == PdfColorSpace.GrayScale))
                return colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            if ((value == PdfColorSpace.RGB) || (value == PdfColorSpace.CMYK) || (value == PdfColorSpace.GrayScale))
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    override public PdfForm Form
    {
        // On first access the form dictionary is wrapped and registered on the catalog. Unless
        // SkipFormFields is set, every page that is a PdfPageWidget then attaches its form
        // widgets. When the catalog has no form dictionary this returns null and later reads try
        // again.
        get
        {
            if (formWidget == null)
            {
                PdfDictionary acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    formWidget = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.FormWidget = formWidget;

                    if (!PdfPageBase.SkipFormFields)
                    {
                        // The document is reached through the form's cross table rather than
                        // through this, and every page is visited.
                        PdfFileDocument document = formWidget.CrossTable.Document as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; ++i)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                            {
                                (document.Pages[i] as PdfPageWidget).AddFormWidget();
                            }
                        }
                    }
                }
            }

            return formWidget;
        }
    }

    override public PdfBookmarkCollection Bookmarks
    {
        // Loads the existing outline tree when the catalog has one. Otherwise CreateBookmarks is
        // called, so simply reading this on a document without bookmarks adds a new outline
        // reference to the catalog.
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey(""))
                {
                    PdfDictionary outlines = PdfObjectReader.Dereference(Catalog[""]) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.Load();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    override public PdfConformanceLevel ConformanceLevel
    {
        set
        {
            conformanceLevel = value;
        }
        // An explicit or previously detected level is returned as is. Otherwise the output intents
        // are checked first, and the XMP metadata afterwards.
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            PdfArray outputIntents = Catalog[""] as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents[i] as PdfDictionary;
                    if (intent == null)
                        continue;

                    // Only dictionary entries are examined; the first entry that matches either
                    // subtype test ends the scan.
                    PdfNameObject subtype = intent[""] as PdfNameObject;
                    if (subtype.Value == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        PdfStringObject version = DocumentInformation.Dictionary[""] as PdfStringObject;
                        if (version.Value == "")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }

                // Reached only when output intents exist. An X-1a match, or no match at all, is
                // returned here. Only an A-1b match continues to the XMP check, which can still
                // reset it to None. When there are no output intents the XMP check always runs.
                if (conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                    return conformanceLevel;
            }

            string key1 = "pdfaid:part";
            string key2 = "pdfaid:conformance";
            // Walks two levels below the xmpmeta element and accepts two forms: part and
            // conformance given as attributes of a node, or given as child elements of a node
            // whose inner XML mentions PDFAIdentification.
            XmlElement node = DocumentInformation.XmpMetadata.Xmpmeta;
            bool IsNoteAttibutTag = false;
            foreach (XmlNode desNode in node.ChildNodes)
            {
                foreach (XmlNode nextNode in desNode.ChildNodes)
                {
                    XmlAttribute part = nextNode.Attributes[key1];
                    XmlAttribute conformance = nextNode.Attributes[key2];
                    if ((null != part) && (part.Value == "1")
                        && (null != conformance)
                        && (conformance.Value == "B"))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        IsNoteAttibutTag = true;
                        break;
                    }
                    if (nextNode.InnerXml.Contains("PDFAIdentification")
                        && (nextNode[key1].InnerText == "6")
                        && (nextNode[key2].InnerText == "2"))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        IsNoteAttibutTag = true;
                        break;
                    }
                }
                if (IsNoteAttibutTag)
                    break;
            }
            // When no XMP node matches, any A-1b found among the output intents is discarded and
            // the result becomes None.
            if (!IsNoteAttibutTag)
                conformanceLevel = PdfConformanceLevel.None;

            return conformanceLevel;
        }
    }

    /// <summary>
    /// Gets the document information
    /// </summary>
    /// <value>Document information.</value>
    override public PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Built once from the trailer's info entry, unless ReadDocumentInformation already set
            // it during Open. Without an info dictionary the base class value is used.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary dictionary = PdfObjectReader.Dereference(trailer[""]) as PdfDictionary;
                if (dictionary == null)
                    documentInformation = base.DocumentInformation;
                else
                    documentInformation = new PdfDocumentInformation(dictionary, Catalog);
            }
            return documentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// The stream constructor copies the file into memory without its trailing zero bytes and
    /// disposes the file stream. Recording filePath lets SaveChanges write the result back to disk.
    /// </summary>
    public PdfFileDocument(string fileName)
        : this(OpenRead(fileName))
    {
        isFromFile = true;
        filePath = fileName;
    }

    /// <summary>
    /// The password constructor opens the stream as given, without trimming. The password is also
    /// kept in Description.
    /// </summary>
    public PdfFileDocument(string fileName, string password)
        : this(OpenRead(fileName), password)
    {
        isFromFile = true;
        Description = password;
        filePath = fileName;
    }

    public PdfFileDocument(byte[] buffer)
        : this(OpenRead(buffer))
    {
        isFromFile = true;
    }

    /// <summary>
    /// Byte-array input is wrapped in a MemoryStream, and that stream is closed on dispose because
    /// isFromFile is set.
    /// </summary>
    public PdfFileDocument(byte[] buffer, string password)
        : this(OpenRead(buffer), password)
    {
        Description = password;
        isFromFile = true;
    }

    public PdfFileDocument(Stream stream)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        // Open always works on the trimmed in-memory copy; the caller's stream is disposed inside
        // TrimStream.
        Stream trimmed = TrimStream(stream);
        Open(trimmed);
    }

    public PdfFileDocument(Stream stream, string password)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        // An empty password is allowed; only null is rejected. Unlike the single-argument
        // constructor, the stream is opened untrimmed.
        if (password == null)
            throw new ArgumentNullException("password");

        this.password = password;
        Open(stream);
    }

    ~PdfFileDocument()
    {
        // Passing false skips disposing the page renderers; the stream may still be closed.
        Dispose(false);
    }

    #endregion

    #region Methods

    static private Stream OpenRead(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException("fileName");

        if (!File.Exists(fileName))
            throw new ArgumentException("Couldn't read given file", "fileName");

        FileInfo info = new FileInfo(fileName);
        // Read-only files are opened for reading only. Other files are opened read-write while
        // sharing read access, so SaveChanges can later write. When that open throws an
        // IOException, the code falls back to read-only.
        bool isReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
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

    static private Stream OpenRead(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer");

        // The MemoryStream wraps the caller's array and is used as the document's source stream.
        return new MemoryStream(buffer);
    }

    /// <summary>
    /// Saves the changes back to the source stream and, when known, to the source file.
    /// </summary>
    public void SaveChanges()
    {
        // Save into memoryBuffer runs PrepareSave and a full write before the writable check, so a
        // read-only source fails only after that work.
        Save(memoryBuffer);
        if (stream.CanWrite == false)
        {
            throw new PdfException("Save not supported for read only files");
        }

        using (PdfWriter writer = new PdfWriter(stream))
        {
            // An incremental update appends only the new objects after the existing bytes. A full
            // save starts at position 0 and runs Save on the same stream through a second writer.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0;
                Save(stream);
            }

            if (string.IsNullOrEmpty(filePath))
                return;

            // The whole updated stream is copied into the file in one buffer, starting at the
            // file's beginning. The length is cast to int, so the size must fit in int.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                int TotalLength = (int)stream.Length;
                stream.Position = 0;
                byte[] bytes = new byte[TotalLength];
                stream.Read(bytes, 0, TotalLength);
                fs.Write(bytes, 0, TotalLength);
                fs.Flush();
            }
        }
    }

    /// <summary>
    /// Creates the form if the document has none.
    /// </summary>
    public void InitializeForm()
    {
        // Does nothing when a form already exists. Otherwise an empty form is created, referenced
        // from the catalog and registered there.
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("", new PdfReference(formWidget));
            Catalog.FormWidget = formWidget;
        }
    }

    /// <summary>
    /// Finds the named signature field, resolves its signature dictionary (direct or referenced),
    /// reads the bytes covered by its byte ranges and verifies them with a handler created from
    /// that dictionary. Any failure inside the try is rethrown as ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string signName)
    {
        if (signName == null || signName == "")
            throw new ArgumentException("");

        PdfFormWidget form = (PdfFormWidget)Form;
        // The empty-form check applies only to a non-null form.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget field = FindSignatureField(form, signName);
        if (field == null)
            throw new ApplicationException(string.Format("", signName));

        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary[""] is PdfReference)
                signature = (fieldDictionary[""] as PdfReference).Object as PdfDictionary;
            else
                signature = fieldDictionary[""] as PdfDictionary;

            PdfArray byteRange = signature[""] as PdfArray;
            // The byte-range array is looked up under a second key when the first lookup gives no
            // array.
            if (byteRange == null)
                byteRange = signature[""] as PdfArray;

            byte[] signedData = ReadByteRanges(byteRange);
            // When the field after this one in form order carries a different name, the byte
            // ranges read from that next field's dictionary are verified against this field's
            // signature instead. When this is the last field, the next field is this field itself,
            // so its own data is used.
            PdfSignatureFieldWidget nextField = GetNextSignatureField(form, signName);
            PdfDictionary nextDictionary = nextField.Dictionary;

            if (nextDictionary != null
                && nextDictionary[""] != null
                && (nextDictionary[""] as PdfStringObject).Value != signName)
            {
                PdfArray nextByteRange = nextDictionary[""] as PdfArray;
                if (nextByteRange == null)
                    nextByteRange = nextDictionary[""] as PdfArray;

                byte[] nextData = ReadByteRanges(nextByteRange);
                return PdfSignatureHandler.Create(signature).Verify(nextData);
            }

            return PdfSignatureHandler.Create(signature).Verify(signedData);
        }
        catch
        {
            throw new ArgumentException(string.Format("", signName));
        }
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signName)
    {
        PdfSignatureFieldWidget field = null;
        // Returns the first signature field whose name entry equals signName; non-signature fields
        // and fields without a dictionary or name are skipped.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary[""] == null)
                continue;

            if ((dictionary[""] as PdfStringObject).Value == signName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Returns the field after the named one, cast as a signature field, so the result is null when
    /// that field is of another type. Example: for fields A and B, passing A returns B and passing
    /// B returns B. When no name matches, the last cast value from the loop is returned.
    /// </summary>
    private PdfSignatureFieldWidget GetNextSignatureField(PdfFormWidget form, string signName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary[""] == null)
                continue;

            if ((dictionary[""] as PdfStringObject).Value == signName)
            {
                if (i != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Returns the contents extracted by the signature handler of the first field whose name equals
    /// signName, or null when none matches. Errors from that field are rethrown as
    /// ArgumentException.
    /// </summary>
    internal byte[] GetSignatureContents(string signName)
    {
        if (signName == null || signName == "")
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
            if (dictionary == null || dictionary[""] == null)
                continue;

            if ((dictionary[""] as PdfStringObject).Value != signName)
                continue;

            try
            {
                PdfDictionary signature;
                if (dictionary[""] is PdfReference)
                    signature = (dictionary[""] as PdfReference).Object as PdfDictionary;
                else
                    signature = dictionary[""] as PdfDictionary;

                return PdfSignatureHandler.Create(signature).GetContents();
            }
            catch
            {
                throw new ArgumentException(string.Format("", signName));
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetSignatureContents, but returns the raw bytes of a string entry in the
    /// signature dictionary.
    /// </summary>
    internal byte[] GetSignatureValue(string signName)
    {
        if (signName == null || signName == "")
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
            if (dictionary == null || dictionary[""] == null)
                continue;

            if ((dictionary[""] as PdfStringObject).Value != signName)
                continue;

            try
            {
                PdfDictionary signature;
                if (dictionary[""] is PdfReference)
                    signature = (dictionary[""] as PdfReference).Object as PdfDictionary;
                else
                    signature = dictionary[""] as PdfDictionary;

                return (signature[""] as PdfStringObject).Bytes;
            }
            catch
            {
                throw new ArgumentException(string.Format("", signName));
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the bytes covered by the given byte ranges.
    /// </summary>
    private byte[] ReadByteRanges(PdfArray byteRange)
    {
        // The byte-range array holds start and count pairs; a trailing odd element is ignored.
        // Each pair must lie inside the stream, and the total count may not exceed the stream
        // length, before any bytes are allocated.
        long streamLength = stream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange[2 * i] as PdfNumber).IntValue;
            int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new PdfException("Invalid byte range.");
            length += count;
        }

        if (length > streamLength)
            throw new PdfException("Invalid byte range.");

        byte[] data = new byte[(int)length];
        int offset = 0;
        // Each range is copied in order into data. Example: [0, 100, 150, 50] reads 100 bytes from
        // position 0 into offset 0, then 50 bytes from position 150 into offset 100. The next
        // offset is taken from the previous pair's count.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            ReadFromStream(data, (byteRange[2 * i] as PdfNumber).IntValue, offset, (byteRange[2 * i + 1] as PdfNumber).IntValue);
            offset = (byteRange[2 * i + 1] as PdfNumber).IntValue;
        }
        return data;
    }

    private int ReadFromStream(byte[] buffer, int position, int offset, int count)
    {
        // The previous stream position is restored after the read, so other readers of the shared
        // stream are not disturbed.
        long current = stream.Position;
        stream.Seek(position, SeekOrigin.Begin);
        int read = stream.Read(buffer, offset, count);
        stream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached attachment collection, makes sure the catalog has a names
        // dictionary, and registers the new collection as its embedded files.
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.EmbeddedFiles = attachments;
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Always replaces the cached bookmarks and points the catalog at the new, empty
        // collection.
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("", new PdfReference(bookmarks));
        return bookmarks;
    }

    override public void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareSave();

            // Appending is chosen only when all four hold: the security on/off state matches the
            // original encryption, an encrypted file's encryptor is unchanged, incremental update
            // is enabled, and the header version still equals the stored version.
            // GetVersion(false) rereads the header without touching the incremental flag.
            if (Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version)
            {
                // The original bytes go first, so the appended objects and the new cross-reference
                // section extend the file.
                WriteOriginalContent(writer);
                WriteDocument(writer);
            }
            else
            {
                PdfObjectReader crossTable = CrossTable;
                // A full rewrite uses a fresh cross table over the same source stream and
                // encryption dictionary, initialized for this document. The original table is
                // restored in finally, so the document stays usable even if writing throws.
                SetCrossTable(new PdfObjectReader(crossTable.Stream, crossTable.EncryptDictionary));
                CrossTable.Initialize(this);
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

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> arr)
    {
        // A form is created only when there is at least one field to add and none exists; each
        // field is then added together with the page.
        if (arr.Count > 0 && Form == null)
        {
            InitializeForm();
        }

        for (int i = 0, j = arr.Count; i < j; ++i)
        {
            PdfField f = arr[i];
            Form.Fields.Add(f, page);
        }
    }

    /// <summary>
    /// Clones the given page.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> fields)
    {
        return Pages.ClonePage(doc, page, fields);
    }

    /// <summary>
    /// Gets the form fields independent of page.
    /// </summary>
    /// <value>Form object.</value>
    internal override PdfForm GetForm()
    {
        // Unlike Form, this never returns null for lack of a form dictionary, because it creates
        // an empty form first.
        PdfFormWidget form = this.Form as PdfFormWidget;

        if (form == null)
        {
            this.InitializeForm();
        }

        return this.Form;
    }

    #region Dispose and Close
    /// <summary>
    /// Close the document and ensure that all resources are freed.
    /// </summary>
    override public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Implements the IDisposable interface.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    private void Dispose(bool disposing)
    {
        // Repeated calls return at once, so disposing twice, or disposing and then finalizing,
        // does nothing more.
        if (isDisposed)
            return;

        isDisposed = true;

        // Page renderers are disposed only on an explicit Dispose, not from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }

        // Streams from the caller-stream constructors are left open because isFromFile is false
        // there. The references are cleared in every case.
        if (isFromFile && stream != null)
        {
            stream.Close();
            stream.Dispose();
        }

        stream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Closes document.
    /// </summary>
    override public void Close(bool closeStream)
    {
        // The sections are cleared before the base close, and Dispose runs last. HandleSecurity
        // also calls this when the password is wrong.
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }
    #endregion

    /// <summary>
    /// Clone document.
    /// </summary>
    /// <returns>Cloned object.</returns>
    override public Object Clone()
    {
        // MemberwiseClone gives a shallow copy that shares the stream, cross table, catalog and
        // collections with this document.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Writes the page labels of the pages collection.
    /// </summary>
    internal void BuildPageNumberTree()
    {
        // Any existing label dictionary is kept, but its number array is always replaced. For each
        // kid of the page-tree root, the start index and that kid's label are added. Example: kids
        // holding 3 and 2 pages give [0, label0, 3, label1].
        PdfDictionary pageLabels = Catalog[""] as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog[""] = pageLabels;
        }

        PdfArray nums = new PdfArray();
        pageLabels[""] = nums;

        IPdfObject pagesObject = Catalog[""];
        PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        PdfArray kids = pages[""] as PdfArray;

        int start = 0;
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumbers[i];
            // A missing label falls back to a default PdfPageNumber, so every kid gets an entry.
            if (number == null)
                number = new PdfPageNumber();

            nums.Add(new PdfNumber(start));
            PdfReference kidReference = kids[i] as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid[""] as PdfArray;
            start += kidPages.Count;
            nums.Add(((IPdfWrapper)number).Element);
        }
    }

    #endregion

    #region Internal methods

    void Open(Stream original)
    {
        // Reading positions jump around the file, so a forward-only or write-only stream is
        // rejected before any state is set.
        if (!original.CanRead || !original.CanSeek)
            throw new ArgumentException("The stream must be seekable and readable.", "original");

        stream = original;
        // The trailer and sections are set before the cross table is built, and the cross table is
        // initialized against this document.
        PdfFileTrailer trailer = new PdfFileTrailer();
        SetFileTrailer(trailer);
        m_sections = new PdfSectionCollection(this);

        PdfObjectReader crossTable = new PdfObjectReader(original);
        crossTable.Initialize(this);
        SetCrossTable(crossTable);

        // Security is handled before the catalog is read, so the encryptor is already set on the
        // cross table when catalog objects load. Document information follows the catalog because
        // it reads the catalog's XMP metadata.
        isEncrypted = HandleSecurity();

        SetCatalog(ReadCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadTaggedPdf();
    }

    void ReadTaggedPdf()
    {
        // TaggedPdf changes only when the mark-info dictionary holds the flag; otherwise the
        // existing setting stays.
        PdfDictionary markInfo = CrossTable.Catalog[""] as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBoolean value = markInfo[""] as PdfBoolean;
            FileStructure.TaggedPdf = value.Value;
        }
    }

    void ReadVersion()
    {
        // Only this call passes true, so only opening the file can switch off incremental updates
        // for a 1.2 file.
        FileStructure.Version = GetVersion(true);
    }

    PdfVersion GetVersion(bool changeIncrementalUpdate)
    {
        // Version 1.5 is returned when the header line does not start with %PDF-, when no further
        // line exists, or when that next line is not in the map.
        PdfVersion version = PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(stream);
        reader.Position = 0;
        string line = reader.ReadLine();
        const string fileHeader = "%PDF-";
        if (!line.StartsWith(fileHeader))
            return version;

        line = reader.ReadLine();
        if (line == null)
            return version;

        // The version map is static and shared, and is filled once on first use with the strings
        // 1.0 to 1.7.
        if (PdfVersionMap.Versions == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(8);
            map.Add("1.0", 0);
            map.Add("1.1", 1);
            map.Add("1.2", 2);
            map.Add("1.3", 3);
            map.Add("1.4", 4);
            map.Add("1.5", 5);
            map.Add("1.6", 6);
            map.Add("1.7", 7);
            PdfVersionMap.Versions = map;
        }

        int versionNumber;
        if (!PdfVersionMap.Versions.TryGetValue(line, out versionNumber))
            return version;

        switch (versionNumber)
        {
            case 0:
                version = PdfVersion.Version1_0;
                break;
            case 1:
                version = PdfVersion.Version1_1;
                break;
            case 2:
                version = PdfVersion.Version1_2;
                // For a 1.2 file, opening turns incremental update off, so Save and SaveChanges
                // use full rewrites.
                if (changeIncrementalUpdate)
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

    PdfCatalog ReadCatalog()
    {
        // The raw catalog dictionary is replaced in the object registry by its wrapper, so later
        // lookups of that object resolve to the PdfCatalog.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.Catalog);
        PdfObjects.Replace(CrossTable.Catalog, catalog);
        CheckInitialized(catalog);
        return catalog;
    }

    void CheckInitialized(PdfDictionary catalog)
    {
        // Sets IsInitialized when a catalog entry, direct or referenced, is a dictionary holding
        // either of two keys. It never resets the flag to false.
        if (!catalog.ContainsKey(""))
            return;

        PdfDictionary dictionary;
        if (catalog[""] is PdfReference)
            dictionary = (catalog[""] as PdfReference).Object as PdfDictionary;
        else
            dictionary = catalog[""] as PdfDictionary;

        if (dictionary != null && (dictionary.ContainsKey("") || dictionary.ContainsKey("")))
            IsInitialized = true;
    }

    void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfObject infoObject = CrossTable.Trailer[""];
        if (infoObject != null)
        {
            // A direct info dictionary is wrapped in a reference first, so both cases go through
            // Dereference.
            if (infoObject is PdfReference)
                info = PdfObjectReader.Dereference(infoObject) as PdfDictionary;
            else
                info = PdfObjectReader.Dereference(new PdfReference(infoObject)) as PdfDictionary;
        }

        // Only for encrypted files with XMP metadata: each info entry that exists is overwritten
        // with the XMP value when that value is non-empty and different.
        if (info != null && isEncrypted && Catalog.XmpMetadata != null)
        {
            XmpMetadata metadata = Catalog.XmpMetadata;

            if (info.ContainsKey("")
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info[""] as PdfStringObject).Value)
            {
                info[""] = new PdfStringObject(metadata.PDFSchema.Producer);
            }

            if (info.ContainsKey("")
                && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (info[""] as PdfStringObject).Value)
            {
                info[""] = new PdfStringObject(metadata.DublinCoreSchema.Creator.Items[0]);
            }

            if (info.ContainsKey("")
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (info[""] as PdfStringObject).Value)
            {
                info[""] = new PdfStringObject(metadata.DublinCoreSchema.Title.DefaultText);
            }

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info[""] as PdfStringObject).Value)
            {
                info[""] = new PdfStringObject(metadata.BasicSchema.CreatorTool);
            }

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info[""] as PdfStringObject).Value)
            {
                info[""] = new PdfStringObject(metadata.BasicSchema.CreateDate.ToString(""));
            }

            if (info.ContainsKey("")
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info[""] as PdfStringObject).Value)
            {
                info[""] = new PdfStringObject(metadata.BasicSchema.ModifyDate.ToString(""));
            }
        }

        if (info != null)
        {
            // The wrapper's element replaces the raw info dictionary in the object registry, so
            // writing uses the wrapper's dictionary.
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfWrapper)documentInformation).Element);
        }
    }

    /// <summary>
    /// Handles security.
    /// </summary>
    bool HandleSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
        // Without an encryption dictionary the file is treated as unencrypted, and any password is
        // ignored.
        if (encryptDictionary == null)
            return encrypted;

        if (password == null)
        {
            password = string.Empty;
        }

        // An encrypted file must carry an ID array in its trailer; its first element is passed to
        // the password check.
        IPdfObject idObject = trailer[""];
        if (idObject == null)
            throw new PdfDocumentException("");

        PdfArray ids = idObject as PdfArray;
        PdfStringObject id = ids[0] as PdfStringObject;
        encrypted = true;

        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary.ContainsKey(""))
            encryptor.SetEncryptMetadata((encryptDictionary[""] as PdfBoolean).Value);
        encryptor.ReadDictionary(encryptDictionary);

        // On a wrong password the document is closed, releasing the stream for path and buffer
        // sources, before the exception leaves the constructor.
        if (!encryptor.CheckPassword(password, id))
        {
            Close(true);
            throw new PdfDocumentException("Password incorrect.");
        }

        // After a successful check, the encryptor is installed both as document security and on
        // the cross table.
        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfObjectReader.Dereference(catalog[""]) as PdfDictionary;
    }

    PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfObjectReader.Dereference(catalog[""]) as PdfDictionary;
    }

    void WriteDocument(PdfWriter writer)
    {
        // The page-label tree is rebuilt before the cross table saves, so its new number array is
        // included in the output.
        writer.SetDocument(this);
        if (pageNumbersChanged)
            BuildPageNumberTree();
        CrossTable.Save(writer);
        PdfXRefStream xrefStream = new PdfXRefStream(writer);
        SetXRefStream(xrefStream);
    }

    void WriteOriginalContent(PdfWriter writer)
    {
        // The whole source is read into one buffer and written first; the length is cast to int
        // for the read.
        long length = stream.Length;
        byte[] bytes = new byte[length];
        stream.Position = 0;
        stream.Read(bytes, 0, (int)length);
        writer.Write(bytes);
    }

    /// <summary>
    /// Copies the stream into memory without its trailing zero bytes.
    /// </summary>
    Stream TrimStream(Stream original)
    {
        // The whole stream is read from position 0, and the backward scan stops at the last
        // non-zero byte. Example: 10 bytes ending in two zeros keep the first 8. The copy goes
        // into a new MemoryStream, and the original is disposed.
        byte[] data = new byte[original.Length];
        original.Position = 0;
        original.Read(data, 0, data.Length);

        int index = data.Length - 1;
        while (data[index] == 0)
        {
            index--;
        }

        byte[] trimmed = new byte[index + 1];
        Array.Copy(data, trimmed, index + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        original.Dispose();
        return result;
    }

    #endregion
}
