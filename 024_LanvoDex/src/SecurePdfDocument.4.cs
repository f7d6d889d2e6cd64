/*
 * Opens a PDF from a file path, a byte array or a stream, and exposes lazily built views over its
 * catalog: form, bookmarks, attachments, document information and conformance level. Init runs a
 * fixed sequence. It stores the source stream and binds a cross table to it. Then it checks
 * encryption, which installs the handler before the catalog is wrapped, and copies XMP values into
 * the information dictionary. Last, it reads the header version and tagged flag. Saving either
 * copies the original bytes and appends an incremental update, or rewrites every object through a
 * fresh cross table. Signature checks read byte ranges back from the same source stream, so it
 * stays in use until Dispose.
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
/// Represents a PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class SecurePdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// User password tried by SearchForEncryption during Init; it must be assigned before Init
    /// runs, and a null value is treated as an empty password.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// Source stream read by the cross table, by incremental saving, by signature byte ranges and
    /// by Save2; Dispose sets it to null.
    /// </summary>
    private Stream stream;
    private bool encrypted;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, Dispose closes the source stream; only the file-path and byte-array constructors
    /// set it.
    /// </summary>
    private bool fromBytes;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the first Save call in Save2.
    /// </summary>
    private MemoryStream memoryStream = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Assigned by the password constructors after Init has already run.
    /// </summary>
    private string ownerPassword;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Labels added through the PageNumber setter; BuildPageTree reads them by the index of each
    /// kid of the root page tree node.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Once set, every WriteDocument call rebuilds the page label tree.
    /// </summary>
    private bool hasPageNumbers;
    /// <summary>
    /// Set by MarkModified while the catalog is created.
    /// </summary>
    private bool isModified;
    /// <summary>
    /// Path the file-path constructors keep so Save2 can write the saved bytes back to disk.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Cached result of Conformance; None means detection runs again on the next read.
    /// </summary>
    private PdfConformanceLevel conformance;

    #region Properties

    /// <summary>
    /// Gets or sets whether the document was modified.
    /// </summary>
    internal bool IsModified {
        get { return isModified; }
        set { isModified = value; }
    }

    /// <summary>
    /// Gets the page number, or adds a page number to the page label collection.
    /// </summary>
    public override PdfPageNumber PageNumber {
        get { return pageNumber; }
        // Each assignment appends to the collection rather than replacing a value, and the getter
        // keeps returning the pageNumber field, which this setter leaves unchanged.
        set {
            if (pageNumbers == null) {
                pageNumbers = new PdfPageNumberCollection();
            }

            // This flag makes WriteDocument call BuildPageTree on every save.
            hasPageNumbers = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the owner password.
    /// </summary>
    internal string OwnerPassword {
        get { return ownerPassword; }
        set { ownerPassword = value; }
    }

    /// <summary>
    /// Gets the attachment collection.
    /// </summary>
    public override PdfAttachmentCollection Attachments {
        // Built once, on first read, from the catalog's attachment dictionary. While the catalog
        // has none, the property returns null and checks again on each read until
        // CreateAttachments assigns a collection.
        get {
            if (attachments == null) {
                DictionaryObject attachmentDictionary = GetAttachmentDictionary();
                if (attachmentDictionary != null) {
                    attachments = new PdfAttachmentCollection(attachmentDictionary, CrossTable);
                    Catalog.Submit(attachments);
                }
            }

            return attachments;
        }
    }

    /// <summary>
    /// Gets or sets the color space; unsupported values fall back to RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace {
        get {
            // Only RGB, CMYK and GrayScale are kept. Any other stored value reads as RGB, and the
            // setter stores RGB for any other value, so the getter's fallback and the setter's
            // agree.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK ||
                colorSpace == PdfColorSpace.GrayScale) {
                return colorSpace;
            }

            return PdfColorSpace.RGB;
        }
        set {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK ||
                value == PdfColorSpace.GrayScale) {
                colorSpace = value;
                return;
            }

            colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Gets the form.
    /// </summary>
    public override PdfForm Form {
        get {
            // Built on first read from the catalog's form dictionary and handed to the catalog;
            // null when the catalog has no form dictionary.
            if (form == null) {
                DictionaryObject formDictionary = GetFormDictionary();
                if (formDictionary != null) {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.Submit(form);

                    // Unless form initialization is skipped, every page of the document that owns
                    // the form's cross table that is a PdfPageWidget initializes its fields, so
                    // pages see the fields of the form just built.
                    if (!PdfPageBase.SkipFormInitialization) {
                        SecurePdfDocument document = form.CrossTable.Document as SecurePdfDocument;
                        for (int i = 0; i < document.Pages.Count; i++) {
                            PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                            if (page != null) {
                                page.InitializeFields();
                            }
                        }
                    }
                }
            }

            return form;
        }
    }

    /// <summary>
    /// Gets the bookmark collection.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks {
        get {
            // An outline entry in the catalog is wrapped and initialized only while no collection
            // is cached. Without one, CreateBookmarks makes an empty collection and also writes a
            // reference into the catalog, so reading this property can add a catalog entry.
            if (Catalog.ContainsKey("") && bookmarks == null) {
                DictionaryObject outlines = PdfCrossTable.Dereference(Catalog[""]) as DictionaryObject;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.Initialize();
                return bookmarks;
            }

            if (bookmarks == null) {
                bookmarks = CreateBookmarks();
            }

            return bookmarks;
        }
    }

    /// <summary>
    /// Gets or sets the conformance level, detecting it from the output intents and the XMP metadata.
    /// </summary>
    public override PdfConformanceLevel Conformance {
        get {
            // A detected level is cached; only None triggers detection again.
            if (conformance != PdfConformanceLevel.None) {
                return conformance;
            }

            // Each dictionary in the output intents array is checked in order. One subtype gives
            // PDF/A-1B; another subtype together with a matching version string in the information
            // dictionary gives PDF/X-1a:2001. The first match ends the scan.
            ArrayObject outputIntents = Catalog[""] as ArrayObject;
            if (outputIntents != null) {
                for (int i = 0; i < outputIntents.Count; i++) {
                    DictionaryObject intent = outputIntents[i] as DictionaryObject;
                    if (intent == null) {
                        continue;
                    }

                    NameObject subtype = intent[""] as NameObject;
                    if (subtype.Name == "") {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.Name == "" && DocumentInformation.Dictionary.ContainsKey("")) {
                        PdfString version = DocumentInformation.Dictionary[""] as PdfString;
                        if (version.Value == "") {
                            conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // With output intents present and a result other than PDF/A-1B, which includes None,
            // the result is returned as is. Without output intents, or after a PDF/A-1B match, the
            // XMP metadata decides.
            if (!(outputIntents == null || conformance == PdfConformanceLevel.Pdf_A1B)) {
                return conformance;
            }

            string partName = "";
            string conformanceName = "";
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;

            // The scan covers the children of each child of the xmpmeta element. A match is either
            // a part and a conformance attribute on the same element, or child elements holding
            // those values as inner text.
            foreach (XmlNode node in xmpmeta.ChildNodes) {
                foreach (XmlNode child in node.ChildNodes) {
                    XmlAttribute part = child.Attributes[partName];
                    XmlAttribute level = child.Attributes[conformanceName];

                    if (part != null && level != null && part.Value == "" && level.Value == "") {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (child.InnerXml.Contains("") && child[partName].InnerText == "" &&
                        child[conformanceName].InnerText == "") {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }

                if (found) {
                    break;
                }
            }

            // No XMP match resets the level to None, which also discards a PDF/A-1B result taken
            // from the output intents, and leaves it uncached.
            if (!found) {
                conformance = PdfConformanceLevel.None;
            }

            return conformance;
        }
        set { conformance = value; }
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <value>The document information.</value>
    public override PdfDocumentInformation DocumentInformation {
        get {
            // Init normally fills this already through WriteXmpInfo when the trailer has an
            // information dictionary. Otherwise the base class supplies the information.
            if (documentInformation == null) {
                DictionaryObject trailer = CrossTable.Trailer;
                DictionaryObject info = PdfCrossTable.Dereference(trailer[""]) as DictionaryObject;

                if (info == null) {
                    documentInformation = base.DocumentInformation;
                }
                else {
                    documentInformation = new PdfDocumentInformation(info, Catalog);
                }
            }

            return documentInformation;
        }
    }

    /// <summary>
    /// Gets whether the document is encrypted.
    /// </summary>
    internal override bool IsEncrypted {
        get { return encrypted; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance from a file.
    /// </summary>
    /// <param name="filename">The filename.</param>
    public SecurePdfDocument(string filename)
        : this(CheckFile(filename)) {
        // The chain runs through CheckFile and then the single-stream constructor. That
        // constructor copies the file into memory and disposes the file stream, so the document
        // reads from a memory copy and Save2 uses filePath to reach the disk.
        fromBytes = true;
        filePath = filename;
    }

    /// <summary>
    /// Initializes a new instance from a file.
    /// </summary>
    /// <param name="filename">The filename.</param>
    /// <param name="password">The password.</param>
    public SecurePdfDocument(string filename, string password)
        : this(CheckFile(filename), password) {
        // This chain goes to the stream-and-password constructor, which skips CheckValidStream, so
        // the opened FileStream itself becomes the source stream. The password serves first as
        // user password during Init and is stored as OwnerPassword only afterwards.
        fromBytes = true;
        OwnerPassword = password;
        filePath = filename;
    }

    /// <summary>
    /// Initializes a new instance from a byte array.
    /// </summary>
    /// <param name="data">The PDF document as an array of bytes</param>
    public SecurePdfDocument(byte[] data)
        : this(CheckMemory(data)) {
        // The wrapped array passes through CheckValidStream like any other stream, so the document
        // reads from a trimmed copy of it.
        fromBytes = true;
    }

    /// <summary>
    /// Initializes a new instance from a byte array.
    /// </summary>
    /// <param name="data">The PDF document as an array of bytes</param>
    /// <param name="password">The password.</param>
    public SecurePdfDocument(byte[] data, string password)
        : this(CheckMemory(data), password) {
        // Here the MemoryStream over data becomes the source stream directly, without trimming.
        OwnerPassword = password;
        fromBytes = true;
    }

    /// <summary>
    /// Initializes a new instance from a stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public SecurePdfDocument(Stream stream) {
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }

        // CheckValidStream reads the caller's stream from position 0, disposes it, and returns a
        // memory copy without trailing zero bytes, so the caller's stream is unusable afterwards.
        Stream newStream = CheckValidStream(stream);
        Init(newStream);
    }

    /// <summary>
    /// Initializes a new instance from a stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="password">The password.</param>
    public SecurePdfDocument(Stream stream, string password) {
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }

        if (password == null) {
            throw new ArgumentNullException("stream");
        }

        // Must precede Init, because SearchForEncryption authenticates with this value while Init
        // runs.
        userPassword = password;
        // The caller's stream is kept as the source stream without copying, so it has to stay
        // open, readable and seekable for the life of the document.
        Init(stream);
    }

    ~SecurePdfDocument() {
        // The finalizer passes false, so page renderers are left alone and only the stream
        // handling in Dispose(bool) runs.
        Dispose(false);
    }

    #endregion

    /// <summary>
    ///  Acquires the file.
    /// </summary>
    /// <param name="filename">The filename.</param>
    /// <returns></returns>
    private static Stream CheckFile(String filename) {
        FileInfo info;
        bool readOnly;

        if (filename == null) {
            throw new ArgumentNullException("filename");
        }
        if (!File.Exists(filename)) {
            throw new ArgumentException("File inavailable", "filename");
        }

        // try to open the file for readwrite
        info = new FileInfo(filename);
        // A read-only file is opened for reading only; a writable one is first tried for
        // read-write so that Save2 can write back.
        readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;

        if (readOnly == false) {
            try {
                // FileShare.Read lets other readers open the file meanwhile. An IOException, such
                // as a file locked by another writer, falls back to a read-only stream.
                return info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException) {
                return info.OpenRead();
            }
        }

        return info.OpenRead();
    }

    /// <summary>
    /// Acquires the memory.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns></returns>
    private static Stream CheckMemory(byte[] data) {
        if (data == null) {
            throw new ArgumentNullException("data cannot be null");
        }

        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves the document back to its source stream and file.
    /// </summary>
    public void Save2() {
        // Saving into the memoryStream field runs first, before the writability check below.
        Save(memoryStream);

        // A source stream that cannot be written, such as a file opened read-only by CheckFile,
        // makes this method throw.
        if (!stream.CanWrite) {
            throw new PdfException("");
        }

        using (ObjectWriter writer = new ObjectWriter(stream)) {
            // An incremental update appends the new objects after the existing bytes; otherwise
            // Save rewrites the whole document from position 0.
            if (FileStructure.IncrementalUpdate) {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else {
                writer.Position = 0L;
                Save(stream);
            }

            // For documents opened from a path, the full content of the source stream is written
            // to the start of the file. For example, a 10,000-byte stream is read into a
            // 10,000-byte buffer and written at offset 0.
            if (!string.IsNullOrEmpty(filePath)) {
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write)) {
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

    /// <summary>
    /// Creates the form if the document has none.
    /// </summary>
    public void BuildForm() {
        // Runs only when no form is cached. It creates an empty form, stores a reference to it in
        // the catalog and hands it to the catalog, so later reads of Form return it.
        if (form == null) {
            form = new PdfFormWidget(CrossTable);
            Catalog[""] = new PdfReference(form);
            Catalog.Submit(form);
        }
    }

    /// <summary>
    /// Verifies the signature.
    /// </summary>
    /// <param name="fieldName">Name of the field.</param>
    /// <returns></returns>
    internal override bool VerifySignature(string fieldName) {
        // Null and empty names are rejected before the form is touched.
        if (fieldName == null || fieldName == "") {
            throw new ArgumentException("Error in PdfDocument.Verify: FieldName is empty");
        }

        // Reading Form builds the form lazily, so a document without a form dictionary reaches the
        // no-field exception.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget == null || formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0) {
            throw new ApplicationException(
                "Error in PdfDocument.Verify: The Document does not contain any Field");
        }

        // The first signature field whose name string equals fieldName is used; other widgets,
        // fields without a dictionary and fields without a name are skipped.
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++) {
            PdfSignatureFieldWidget sfWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sfWidget == null) {
                continue;
            }

            DictionaryObject fieldDict = sfWidget.Dictionary;
            if (fieldDict == null) {
                continue;
            }

            if (fieldDict[""] == null) {
                continue;
            }

            if ((fieldDict[""] as PdfString).Value != fieldName) {
                continue;
            }

            try {
                DictionaryObject signature;
                // The signature value may be an indirect reference or an inline dictionary; both
                // end up as the same DictionaryObject.
                if (fieldDict[""] is PdfReference) {
                    signature = (fieldDict[""] as PdfReference).Object as DictionaryObject;
                }
                else {
                    signature = fieldDict[""] as DictionaryObject;
                }

                // The signed bytes come from the byte range array of the signature dictionary and
                // are checked against the PKCS #7 data built from that dictionary.
                byte[] contents = GetFieldContents(signature[""] as ArrayObject);
                return PKCS7.Create(signature).Verify(contents);
            }
            catch {
                throw new ArgumentException(
                    string.Format(
                        "Error in PdfDocument.Verify: This version of the Document handler is unable to verify the signature of the field: {0}",
                        fieldName));
            }
        }

        // Reached only when no signature field carries the requested name.
        throw new ApplicationException(
            string.Format("Field not found: {0}", fieldName));
    }

    /// <summary>
    /// Extracts the Pkcs7 signature from the given field of this document.
    /// </summary>
    /// <param name="fieldName">Name of the field.</param>
    /// <returns></returns>
    internal byte[] GetSignatureData(string fieldName) {
        // The lookup matches VerifySignature: same checks, same first match by name, same handling
        // of referenced or inline signature values.
        if (fieldName == null || fieldName == "") {
            throw new ArgumentException(
                "Error in PdfDocument.SigExtraction: FieldName is empty");
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget == null || formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0) {
            throw new ApplicationException(
                "Error in PdfDocument.SigExtraction: The Document does not contain any Field");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++) {
            PdfSignatureFieldWidget sfWidget =
                formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (sfWidget == null) {
                continue;
            }

            DictionaryObject fieldDict = sfWidget.Dictionary;
            if (fieldDict == null) {
                continue;
            }

            if (fieldDict[""] == null) {
                continue;
            }

            if ((fieldDict[""] as PdfString).Value != fieldName) {
                continue;
            }

            try {
                DictionaryObject signature;
                if (fieldDict[""] is PdfReference) {
                    signature = (fieldDict[""] as PdfReference).Object as DictionaryObject;
                }
                else {
                    signature = fieldDict[""] as DictionaryObject;
                }

                // Returns the raw signature bytes rather than a verification result.
                return PKCS7.Create(signature).GetSignatureBytes();
            }
            catch {
                throw new ArgumentException(
                    string.Format(
                        "Error in PdfDocument.SigExtraction: This version of the Document handler is unable to extract the signature of the field: {0}",
                        fieldName));
            }
        }

        // No matching field yields null here, whereas VerifySignature throws.
        return null;
    }

    /// <summary>
    /// Reads the signed content described by the byte range.
    /// </summary>
    /// <param name="byteRange">The byte range.</param>
    /// <returns></returns>
    private byte[] GetFieldContents(ArrayObject byteRange) {
        // The array is read as pairs of start offset and count. A first pass validates every pair,
        // a second copies the bytes, and a trailing unpaired element is ignored.
        long streamLength = stream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++) {
            int start = (byteRange[2 * i] as NumberObject).IntValue;
            int count = (byteRange[2 * i + 1] as NumberObject).IntValue;
            // The check compares start against streamLength minus count instead of adding start
            // and count. For a 400-byte stream, a pair such as 300, 50 passes because 300 is not
            // greater than 350.
            if (start < 0 || count < 0 || start > streamLength - count) {
                throw new PdfException("Invalid signature byte range");
            }

            length += count;
            // The summed counts may not exceed the stream length, which bounds the buffer
            // allocated below.
            if (length > streamLength) {
                throw new PdfException("Invalid signature byte range");
            }
        }

        // Example with ranges 0, 100 and 300, 50 in a 400-byte stream: length is 150, bytes 0 to
        // 99 land at offsets 0 to 99 and bytes 300 to 349 at offsets 100 to 149.
        byte[] data = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++) {
            int count = (byteRange[2 * i + 1] as NumberObject).IntValue;
            ReadInFile(data, (byteRange[2 * i] as NumberObject).IntValue, offset, count);
            offset += count;
        }

        return data;
    }

    /// <summary>
    /// Reads the in file.
    /// </summary>
    /// <param name="bTob">The bytes to.</param>
    /// <param name="readFrom">Read from.</param>
    /// <param name="writeFrom">Write from.</param>
    /// <param name="readCount">Read count.</param>
    /// <returns></returns>
    private int ReadInFile(byte[] bTob, int readFrom, int writeFrom, int readCount) {
        // The position is saved and restored so readers sharing the source stream, such as the
        // cross table, keep their place.
        long bckPos = stream.Position;

        stream.Seek(readFrom, SeekOrigin.Begin);
        int readSize = stream.Read(bTob, writeFrom, readCount);

        stream.Seek(bckPos, SeekOrigin.Begin);
        return readSize;
    }

    /// <summary>
    /// Creates the attachment collection.
    /// </summary>
    /// <returns></returns>
    public PdfAttachmentCollection CreateAttachments() {
        // Replaces any cached collection, makes sure the catalog has a names dictionary, and
        // registers the new collection there.
        attachments = new PdfAttachmentCollection();
        Catalog.SetCatalogNames();
        Catalog.CatalogNames.SetAttachments(attachments);
        return attachments;
    }

    /// <summary>
    /// Creates the bookmark collection.
    /// </summary>
    /// <returns></returns>
    public PdfBookmarkCollection CreateBookmarks() {
        // Replaces any cached collection and points the catalog's outline entry at the new empty
        // one.
        bookmarks = new PdfBookmarkCollection();
        Catalog[""] = new PdfReference(bookmarks);
        return bookmarks;
    }

    /// <summary>
    /// Saves the document to the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public override void Save(Stream stream) {
        using (ObjectWriter writer = new ObjectWriter(stream)) {
            // Properties are updated before either writing path runs.
            UpdateProperties();

            // The incremental path requires that the encryption state is unchanged: security
            // enabled exactly when the source was encrypted, and for encrypted sources an
            // unchanged encryptor. The file structure must also allow incremental updates. The
            // original bytes are copied first and the new objects appended after them.
            if (Security.Enabled == encrypted && (!encrypted || !Security.Encryptor.IsChanged()) &&
                FileStructure.IncrementalUpdate) {
                CopyOriginalContent(writer);
                WriteDocument(writer);
            }
            else {
                // A full rewrite uses a fresh cross table built from the same objects and
                // encryption dictionary. The finally block restores the original table, so the
                // document keeps it even when writing throws.
                PdfCrossTable temp = CrossTable;
                SetCrossTable(new PdfCrossTable(temp.PdfObjects, temp.EncryptDictionary));
                CrossTable.SetDocument(this);
                try {
                    WriteDocument(writer);
                }
                finally {
                    SetCrossTable(temp);
                }
            }
        }
    }

    /// <summary>
    /// Adds the fields.
    /// </summary>
    /// <param name="pdfDoc">The PDF document.</param>
    /// <param name="pdfPage">The PDF page.</param>
    /// <param name="fields">The fields.</param>
    internal override void AddFields(PdfDocumentBase pdfDoc, PdfPageBase pdfPage,
                                     List<PdfField> fields) {
        // A form is created only when there are fields to add. BuildForm caches it, so Form no
        // longer returns null afterwards.
        if (fields.Count > 0) {
            if (Form == null) {
                BuildForm();
            }
        }

        // Each field is registered with the form's field collection for the given page.
        for (int i = 0, j = fields.Count; i < j; i++) {
            PdfField field = fields[i];
            Form.Fields.SetFormFieldWidget(field, pdfPage);
        }
    }

    /// <summary>
    /// Clones the page to another pdf document.
    /// </summary>
    /// <param name="pdfDoc">The PDF document.</param>
    /// <param name="pdfPage">The PDF page.</param>
    /// <param name="widgetAnnotations">The widget annotations.</param>
    /// <returns></returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase pdfDoc, PdfPageBase pdfPage,
                                            List<ArrayObject> widgetAnnotations) {
        PdfPageBase clonePage = Pages.Clone(pdfDoc, pdfPage, widgetAnnotations);

        return clonePage;
    }

    /// <summary>
    /// Gets the form.
    /// </summary>
    /// <returns></returns>
    internal override PdfForm GetForm() {
        // Creates the form when the document has none, so this method does not return null the way
        // Form can.
        PdfFormWidget doc = Form as PdfFormWidget;
        if (doc == null) {
            BuildForm();
        }

        return Form;
    }

    #region IDisposable members

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    public override void Dispose() {
        // SuppressFinalize keeps the finalizer from running Dispose(false) after a full dispose.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The explicit interface member routes to the public override, so both calls share one path.
    /// </summary>
    void IDisposable.Dispose() {
        Dispose();
    }

    #endregion

    /// <summary>
    /// Releases the pages' renderers and the source stream.
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing) {
        // The flag makes repeated calls, including the finalizer after a manual dispose, do
        // nothing.
        if (disposed) {
            return;
        }

        disposed = true;

        // Page renderers are managed objects, so they are disposed only on an explicit dispose,
        // not from the finalizer.
        if (disposing && Pages.Count > 0) {
            for (int i = 0; i < Pages.Count; i++) {
                PdfPageBase page = Pages[i];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null) {
                    renderer.Dispose();
                }
            }
        }

        // The stream is closed only when fromBytes is set; a stream passed to a stream constructor
        // is otherwise left to the caller.
        if (fromBytes && stream != null) {
            stream.Close();
            stream.Dispose();
        }

        // References are dropped in every case, so the document cannot be used after disposal.
        stream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Closes the document.
    /// </summary>
    public override void Close(bool force) {
        // Sections are cleared before the base close runs, and Dispose then releases the stream.
        m_sections = null;
        base.Close(force);
        Dispose();
    }

    public override object Clone() {
        // The copy is shallow, so the original and the clone share the source stream, cross table
        // and cached views.
        return MemberwiseClone();
    }

    /// <summary>
    /// Builds the page label tree from the page numbers.
    /// </summary>
    internal void BuildPageTree() {
        // Reuses the catalog's page label dictionary or creates one, then replaces its number
        // array on every call.
        DictionaryObject pageLabels = Catalog[""] as DictionaryObject;
        if (pageLabels == null) {
            pageLabels = new DictionaryObject();
            Catalog.SetProperty("", pageLabels);
        }

        ArrayObject nums = new ArrayObject();
        pageLabels.SetProperty("", nums);

        // Each kid of the root page tree node contributes a start index and a label. The start
        // index is the sum of the kids counts of the earlier nodes. For example, kids holding 3
        // and 2 pages give the entries 0, label 0, 3, label 1.
        IPdfPrimitive pagesEntry = Catalog[""];
        DictionaryObject pages = CrossTable.GetObject(pagesEntry) as DictionaryObject;
        ArrayObject kids = pages[""] as ArrayObject;

        int pageIndex = 0;
        for (int i = 0; i < kids.Count; i++) {
            PdfPageNumber number = pageNumbers[i];
            // A missing label for a kid is replaced by a default PdfPageNumber.
            if (number == null) {
                number = new PdfPageNumber();
            }

            nums.Add(new NumberObject(pageIndex));
            PdfReference kidReference = kids[i] as PdfReference;
            DictionaryObject kid = CrossTable.GetObject(kidReference) as DictionaryObject;
            ArrayObject kidPages = kid[""] as ArrayObject;
            pageIndex += kidPages.Count;
            nums.Add(((IPdfWrapper)number).Element);
        }
    }

    #region INIT METHODS

    /// <summary>
    /// Initializes the document from the stream.
    /// </summary>
    /// <param name="str">The stream.</param>
    private void Init(Stream str) {
        // Seeking is required because signature checks, incremental saving and the header read all
        // jump around the stream.
        if (!str.CanRead || !str.CanSeek) {
            throw new ArgumentException("Stream must be readable", "str");
        }

        stream = str;

        FileHeader header = new FileHeader();
        SetFileHeader(header);

        m_sections = new PdfSectionCollection(this);

        // The cross table reads from the stored stream and is bound to this document before any
        // catalog or encryption lookups.
        PdfCrossTable crossTable = new PdfCrossTable(str);
        crossTable.SetDocument(this);
        SetCrossTable(crossTable);

        // Encryption is resolved before the catalog is created, so the cross table already has its
        // encryptor when the catalog dictionary is wrapped.
        encrypted = SearchForEncryption();
        SetCatalog(CreateCatalog());
        // WriteXmpInfo needs both the encrypted flag and the catalog, so it must follow the two
        // steps above.
        WriteXmpInfo();
        GetFileStructure();
        StartTaggedPdf();
    }

    /// <summary>
    /// Reads whether the document is tagged.
    /// </summary>
    private void StartTaggedPdf() {
        // The tagged flag is taken from the mark info dictionary only when that dictionary has the
        // entry; otherwise FileStructure keeps its current value.
        DictionaryObject markInfo = CrossTable.DocumentCatalog[""] as DictionaryObject;
        if (markInfo != null && markInfo.ContainsKey("")) {
            BooleanObject marked = markInfo[""] as BooleanObject;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    /// <summary>
    /// Gets the file structure.
    /// </summary>
    private void GetFileStructure() {
        // The version is matched against the second line read from offset 0, and only when the
        // first line has the expected prefix.
        PdfReader pdfReader = new PdfReader(stream);
        pdfReader.Seek(0L);
        string fileStructureStr = pdfReader.ReadLine();
        if (!fileStructureStr.StartsWith("")) {
            return;
        }

        fileStructureStr = pdfReader.ReadLine();
        if (fileStructureStr == null) {
            return;
        }

        switch (fileStructureStr) {
            case "%PDF-1.1":
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case "%PDF-1.2":
                FileStructure.Version = PdfVersion.Version1_2;
                // Only version 1.2 also turns incremental updates off, which makes Save rewrite
                // the whole document. An unmatched line leaves the version unchanged.
                FileStructure.IncrementalUpdate = false;
                break;
            case "%PDF-1.3":
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case "%PDF-1.4":
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case "%PDF-1.5":
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case "%PDF-1.6":
                FileStructure.Version = PdfVersion.Version1_6;
                break;
            case "":
                FileStructure.Version = PdfVersion.Version1_0;
                break;
        }
    }

    /// <summary>
    /// Creates the catalog.
    /// </summary>
    private CatalogObject CreateCatalog() {
        CatalogObject cat = new CatalogObject(this, CrossTable.DocumentCatalog);
        // The wrapper is registered against the catalog dictionary, so object lookups for that
        // dictionary return the CatalogObject.
        PdfObjects.AssignObject(CrossTable.DocumentCatalog, cat);

        if (cat != null) {
            MarkModified(cat);
        }

        return cat;
    }

    /// <summary>
    /// Marks the document as modified when the catalog entry requires it.
    /// </summary>
    /// <param name="catalog">The catalog.</param>
    private void MarkModified(DictionaryObject catalog) {
        // The entry may be a reference or an inline dictionary. Either way, the document counts as
        // modified when the target holds one of two keys.
        if (!catalog.ContainsKey("")) {
            return;
        }

        if (catalog[""] is PdfReference) {
            PdfReference reference = catalog[""] as PdfReference;
            DictionaryObject target = reference.Object as DictionaryObject;
            if (target != null && (target.ContainsKey("") || target.ContainsKey(""))) {
                IsModified = true;
            }
        }
        else if (catalog[""] is DictionaryObject) {
            DictionaryObject target = catalog[""] as DictionaryObject;
            if (target.ContainsKey("") || target.ContainsKey("")) {
                IsModified = true;
            }
        }
    }

    /// <summary>
    /// Copies the XMP metadata into the document information.
    /// </summary>
    private void WriteXmpInfo() {
        DictionaryObject dictionary = null;
        IPdfPrimitive infoEntry = CrossTable.Trailer[""];
        if (infoEntry != null) {
            // The trailer entry is wrapped in a new reference before dereferencing, so direct and
            // indirect values resolve the same way.
            PdfReference infoHolder = new PdfReference(infoEntry);
            dictionary = PdfCrossTable.Dereference(infoHolder) as DictionaryObject;
        }

        // XMP values are copied only for encrypted documents with XMP metadata. An information
        // entry is overwritten when it exists and the XMP value is non-empty and differs from it.
        if (dictionary != null && encrypted && Catalog.XmpMetadata != null) {
            XmpMetadata xmp = Catalog.XmpMetadata;

            if (dictionary.ContainsKey("") && xmp.PDFSchema != null &&
                xmp.PDFSchema.GetProducer() != string.Empty &&
                xmp.PDFSchema.GetProducer() != (dictionary[""] as PdfString).Value) {
                dictionary.SetProperty("", new PdfString(xmp.PDFSchema.GetProducer()));
            }

            if (dictionary.ContainsKey("") && xmp.DublinCoreSchema.GetTitle().GetAlternative() != null &&
                xmp.DublinCoreSchema.GetTitle().GetAlternative()[0] != string.Empty &&
                xmp.DublinCoreSchema.GetTitle().GetAlternative()[0] != (dictionary[""] as PdfString).Value) {
                dictionary.SetProperty("", new PdfString(xmp.DublinCoreSchema.GetTitle().GetAlternative()[0]));
            }

            if (dictionary.ContainsKey("") && xmp.DublinCoreSchema != null &&
                xmp.DublinCoreSchema.GetDescription().GetDefaultValue() != string.Empty &&
                xmp.DublinCoreSchema.GetDescription().GetDefaultValue() != (dictionary[""] as PdfString).Value) {
                dictionary.SetProperty("", new PdfString(xmp.DublinCoreSchema.GetDescription().GetDefaultValue()));
            }

            if (dictionary.ContainsKey("") && xmp.BasicSchema != null &&
                xmp.BasicSchema.GetCreatorTool() != string.Empty &&
                xmp.BasicSchema.GetCreatorTool() != (dictionary[""] as PdfString).Value) {
                dictionary.SetProperty("", new PdfString(xmp.BasicSchema.GetCreatorTool()));
            }

            if (dictionary.ContainsKey("") && xmp.BasicSchema != null &&
                xmp.BasicSchema.GetCreateDate().ToString() != string.Empty &&
                xmp.BasicSchema.GetCreateDate().ToString() != (dictionary[""] as PdfString).Value) {
                // Dates are written back as strings in the format passed to ToString.
                DateTime crDate = xmp.BasicSchema.GetCreateDate();
                dictionary.SetProperty("", new PdfString(crDate.ToString("")));
            }

            if (dictionary.ContainsKey("") && xmp.BasicSchema != null &&
                xmp.BasicSchema.GetModifyDate().ToString() != string.Empty &&
                xmp.BasicSchema.GetModifyDate().ToString() != (dictionary[""] as PdfString).Value) {
                DateTime modDate = xmp.BasicSchema.GetModifyDate();
                dictionary.SetProperty("", new PdfString(modDate.ToString("")));
            }
        }

        // Wraps the dictionary as the cached document information and registers the wrapper
        // against it, so the DocumentInformation property returns this instance.
        if (dictionary != null) {
            documentInformation = new PdfDocumentInformation(dictionary, Catalog);
            PdfObjects.AssignObject(dictionary, ((IPdfWrapper)documentInformation).Element);
        }
    }

    /// <summary>
    /// Searches for encryption and opens the document with the user password.
    /// </summary>
    /// <returns></returns>
    private bool SearchForEncryption() {
        bool isEncrypted = false;
        DictionaryObject trailer = CrossTable.Trailer;
        DictionaryObject encryptDictionary = CrossTable.EncryptDictionary;
        bool encryptMetadata = true;

        // A false metadata encryption flag makes the document count as not encrypted; no handler
        // is installed and the user password is never checked.
        if (encryptDictionary != null && encryptDictionary.ContainsKey("")) {
            encryptMetadata = (encryptDictionary[""] as BooleanObject).Value;
        }

        if (encryptDictionary == null || !encryptMetadata) {
            return isEncrypted;
        }

        if (userPassword == null) {
            userPassword = string.Empty;
        }

        // The first element of the trailer ID array takes part in authentication, so encrypted
        // files without an ID are rejected.
        IPdfPrimitive id = trailer[""];
        if (id == null) {
            throw new PdfDocumentException("");
        }

        ArrayObject idArray = id as ArrayObject;
        PdfString firstId = idArray[0] as PdfString;
        isEncrypted = true;

        PdfStandardSecurityHandler handler = new PdfStandardSecurityHandler();
        handler.Initialize(encryptDictionary);
        // A wrong password closes the document before throwing, so a failed constructor leaves no
        // open document behind.
        if (!handler.Authenticate(userPassword, firstId)) {
            Close(true);
            throw new PdfDocumentException("");
        }

        // The handler is installed both in the document security and in the cross table, so later
        // object reads and saves use the same encryptor.
        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = handler;
        SetSecurity(security);
        CrossTable.SetEncryptor(handler);
        return isEncrypted;
    }

    /// <summary>
    /// Gets the form dictionary of the catalog.
    /// </summary>
    private DictionaryObject GetFormDictionary() {
        CatalogObject catalog = Catalog;
        // The cast yields null when the entry is missing or is not a dictionary, which the Form
        // property treats as having no form.
        DictionaryObject formDictionary = PdfCrossTable.Dereference(catalog[""]) as DictionaryObject;
        return formDictionary;
    }

    /// <summary>
    /// Gets the attachment dictionary of the catalog.
    /// </summary>
    private DictionaryObject GetAttachmentDictionary() {
        CatalogObject catalog = Catalog;
        // Null when the entry is missing or is not a dictionary, which keeps Attachments returning
        // null.
        DictionaryObject attachmentDictionary = PdfCrossTable.Dereference(catalog[""]) as DictionaryObject;
        return attachmentDictionary;
    }

    #endregion

    #region All SAVE METHODS

    /// <summary>
    /// Writes the objects and the cross reference section.
    /// </summary>
    private void WriteDocument(ObjectWriter writer) {
        writer.SetDocument(this);

        // Page labels are rebuilt before the cross table saves, so the new number array is part of
        // the written objects.
        if (hasPageNumbers) {
            BuildPageTree();
        }

        CrossTable.Save(writer);
        // The xref section is created from the writer after all objects have been written.
        XrefSection xref = new XrefSection(writer);
        SetXrefSection(xref);
    }

    /// <summary>
    /// Copies the original file content to the writer.
    /// </summary>
    private void CopyOriginalContent(ObjectWriter writer) {
        long length = stream.Length;
        // The whole source stream is read from position 0 and written out unchanged ahead of the
        // incremental update.
        byte[] buffer = new byte[length];
        stream.Position = 0L;
        stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    #endregion

    #region Stream Matters

    /// <summary>
    /// Copies the stream without its trailing zero bytes.
    /// </summary>
    private Stream CheckValidStream(Stream input) {
        // The entire input is read from position 0 and the trailing zero bytes are cut off. For
        // example, a stream ending with %%EOF followed by two zero bytes keeps everything up to
        // the F. The input is then disposed and a new MemoryStream is returned.
        byte[] data = new byte[input.Length];
        input.Position = 0L;
        input.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0) {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);

        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        input.Dispose();
        return result;
    }

    #endregion
}
