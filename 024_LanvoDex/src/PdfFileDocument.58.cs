/*
 * Loads a PDF from a file, a byte array or a stream, keeping the bytes in a readable, seekable
 * source stream, and parses it through a cross table. The cross table, encryption check, catalog
 * wrapper, information dictionary, header version and tagged flag are set up in that order.
 * Attachments, form, bookmarks, conformance level and document information are built on first
 * access and cached in fields. Saving either copies the source bytes and appends changes, or
 * rewrites everything through a fresh cross table that keeps the loaded encryptor. The signature
 * helpers find signature fields by name, read their value dictionaries and pass byte-range data
 * from the source stream to a signature handler.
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
internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// GetVersion uses the position of a header line in this array as its switch value: index 0
    /// maps to version 1.0 and so on up to index 7 for 1.7, so reordering entries changes the
    /// detected version.
    /// </summary>
    private static readonly string[] VersionHeaders = { "", "", "", "", "", "", "", "" };

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether the catalog holds entries that require a full rewrite.
    /// </summary>
    internal bool HasPendingChanges
    {
        // Only CheckPendingChanges sets this, and only to true, while the catalog is being
        // created.
        get { return hasPendingChanges; }
        set { hasPendingChanges = value; }
    }

    /// <summary>
    /// Gets or sets the page numbering style.
    /// </summary>
    /// <value>The page number.</value>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return startPageNumber;
        }
        set
        {
            // Each assignment appends an entry instead of replacing one and sets
            // pageNumbersChanged, so the next Write calls AddPageNumberCollection. That method
            // reads the entries by index, one per kid of the pages dictionary.
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the password used to open the document.
    /// </summary>
    internal string UserPassword
    {
        get { return ownerPassword; }
        set { ownerPassword = value; }
    }

    /// <summary>
    /// Gets the attachments of the document.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // When no attachments dictionary exists, the field stays null and the lookup runs
            // again on the next access. Registering the collection ties it to the catalog.
            if (attachments == null)
            {
                PdfDictionary dictionary = GetAttachmentsDictionary();
                if (dictionary != null)
                {
                    attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.Register(attachments);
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
            // Only RGB, CMYK and GrayScale are kept, and any other value reads and stores as RGB.
            // For example, assigning a fourth colour space and reading it back yields RGB.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
                return colorSpace;

            return PdfColorSpace.RGB;
        }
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

    /// <summary>
    /// Gets the pdf form.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // formWidget is assigned before the page loop, so a Form access made while pages
            // initialize their widgets gets the cached widget and does not build a second one.
            if (formWidget == null)
            {
                PdfDictionary dictionary = GetFormDictionary();
                if (dictionary != null)
                {
                    formWidget = new PdfFormWidget(dictionary, CrossTable);
                    Catalog.Register(formWidget);
                    if (!PdfPageBase.SkipWidgetInitialization)
                    {
                        // InitializeData sets the cross table's Document to this instance, so the
                        // cast finds the loaded document whose pages are walked.
                        PdfFileDocument document = formWidget.CrossTable.Document as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                                (document.Pages[i] as PdfPageWidget).InitializeWidgets();
                        }
                    }
                }
            }
            return formWidget;
        }
    }

    /// <summary>
    /// Gets the bookmarks of the document.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                // An existing outline is wrapped and its items read. Otherwise ExtractBookmarks
                // builds an empty collection and stores a reference to it in the catalog, so the
                // next save writes an outline entry.
                if (Catalog.ContainsKey("Outlines"))
                {
                    PdfDictionary dict = PdfCrossTable.Dereference(Catalog.GetValue("Outlines")) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(dict, CrossTable);
                    bookmarks.InitItem();
                }
                else
                {
                    bookmarks = ExtractBookmarks();
                }
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Gets or sets the PdfConformance level of the document
    /// </summary>
    public override PdfConformanceLevel PdfConformanceLevel
    {
        get
        {
            // Detection runs only while the level is None. A level found here or set through the
            // setter is cached, but a failed detection resets it to None, so detection runs again
            // on the next read.
            if (conformanceLevel == PdfConformanceLevel.None)
            {
                PdfArray outputIntents = Catalog.GetValue("") as PdfArray;
                if (outputIntents != null)
                {
                    // Output intents are scanned in order and the first match decides. The X1A2001
                    // case also needs an entry in the information dictionary with a matching
                    // value.
                    for (int i = 0; i < outputIntents.Count; i++)
                    {
                        PdfDictionary intent = outputIntents[i] as PdfDictionary;
                        if (intent == null)
                            continue;

                        PdfName subtype = intent.GetValue("") as PdfName;
                        if (subtype.Value == "")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                        {
                            PdfString version = DocumentInformation.Dictionary.GetValue("") as PdfString;
                            if (version.Value == "")
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }

                // The XMP check runs when there are no output intents, or to confirm an A1B level
                // found from them. An A1B level whose XMP has no match falls back to None, while
                // an X1A2001 level is kept without this check.
                if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    string firstName = "";
                    string secondName = "";
                    XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;

                    // Only the children and grandchildren of the xmpmeta element are searched. A
                    // node matches on two attribute values or, when its inner XML mentions
                    // pdfaExtension, on two child element texts. found ends both loops at the
                    // first match.
                    foreach (XmlNode item in xmpmeta.ChildNodes)
                    {
                        foreach (XmlNode node in item.ChildNodes)
                        {
                            XmlAttribute first = node.Attributes[firstName];
                            XmlAttribute second = node.Attributes[secondName];
                            if (first != null && first.Value == "" && second != null && second.Value == "")
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                            if (node.InnerXml.Contains("pdfaExtension") && node[firstName].InnerText == "" && node[secondName].InnerText == "")
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                            break;
                    }

                    if (!found)
                        conformanceLevel = PdfConformanceLevel.None;
                }
            }
            return conformanceLevel;
        }
        set
        {
            // The value is stored unchecked, and the getter returns it as is unless it is None.
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <value>The document information.</value>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // ReadDocumentInformation normally fills this during loading. This branch covers a
            // document whose trailer has no Info dictionary, and then the base class's information
            // is used.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.DocumentTrailer;
                PdfDictionary info = PdfCrossTable.Dereference(trailer.GetValue("Info")) as PdfDictionary;
                if (info == null)
                    documentInformation = base.DocumentInformation;
                else
                    documentInformation = new PdfDocumentInformation(info, Catalog);
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the loaded document is encrypted.
    /// </summary>
    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="fileName">The PDF file name.</param>
    public PdfFileDocument(string fileName)
        : this(GetFileStream(fileName), true)
    {
        // The private constructor has already copied the file into memory and disposed the file
        // stream. loadedFromFile tells Dispose to close the source stream, and filePath lets
        // UpdateDocument write back to the file.
        loadedFromFile = true;
        filePath = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="fileName">The PDF file name.</param>
    /// <param name="openPassword">The open password for the document.</param>
    public PdfFileDocument(string fileName, string openPassword)
        : this(GetFileStream(fileName), openPassword)
    {
        // This chain goes through the Stream/password constructor, so the open file stream itself
        // becomes the source stream without being copied or trimmed. It stays open until Dispose
        // closes it.
        loadedFromFile = true;
        UserPassword = openPassword;
        filePath = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="buffer">The byte array from which document should be restored.</param>
    public PdfFileDocument(byte[] buffer)
        : this(GetBytesStream(buffer), true)
    {
        // The private constructor copies the wrapped buffer into a new trimmed memory stream and
        // disposes the wrapper.
        loadedFromFile = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="buffer">The byte array from which the document should be restored.</param>
    /// <param name="openPassword">The open password for the document.</param>
    public PdfFileDocument(byte[] buffer, string openPassword)
        : this(GetBytesStream(buffer), openPassword)
    {
        // Here the MemoryStream over the caller's array is the source stream itself, so that array
        // backs the document's source bytes.
        UserPassword = openPassword;
        loadedFromFile = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="fileStream">The stream of document you want to open.</param>
    /// <param name="disposeSource">A value indicating whether the source stream is disposed after it was copied.</param>
    private PdfFileDocument(Stream fileStream, bool disposeSource)
    {
        // memoryBuffer is a scratch target that UpdateDocument saves into before it writes to the
        // source stream.
        memoryBuffer = new MemoryStream();

        if (fileStream == null)
            throw new ArgumentNullException("fileStream");

        // The copy holds the whole input without its trailing zero bytes. Because the document
        // then works only on the copy, the input can be disposed right away when disposeSource is
        // true.
        Stream correctedStream = GetCorrectedFileStream(fileStream);

        if (disposeSource)
            fileStream.Dispose();

        InitializeData(correctedStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="fileStream">The stream of document you want to open.</param>
    public PdfFileDocument(Stream fileStream)
    {
        // The caller's stream is only read. The trimmed copy becomes the source stream, and since
        // loadedFromFile stays false, Dispose does not close it.
        memoryBuffer = new MemoryStream();

        if (fileStream == null)
            throw new ArgumentNullException("fileStream");

        Stream correctedStream = GetCorrectedFileStream(fileStream);

        InitializeData(correctedStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="fileStream">The stream of document you want to open</param>
    /// <param name="openPassword">The open password for the document.</param>
    /// <exception cref="ArgumentNullException"><c>fileStream</c> or <c>openPassword</c> is null.</exception>
    public PdfFileDocument(Stream fileStream, string openPassword)
    {
        memoryBuffer = new MemoryStream();

        if (fileStream == null)
            throw new ArgumentNullException("fileStream");

        if (openPassword == null)
            throw new ArgumentNullException("openPassword");

        // The password must be stored before InitializeData, because CheckEncryption reads it. The
        // stream is used directly and must be readable and seekable.
        password = openPassword;

        InitializeData(fileStream);
    }

    ~PdfFileDocument()
    {
        // The finalizer path skips disposing page render objects but still closes the source
        // stream when the document was loaded from a file or bytes.
        Dispose(false);
    }

    #endregion

    #region Methods

    private static Stream GetFileStream(string fileName)
    {
        // Read-only files are opened for reading only. Other files are opened read-write while
        // letting other processes read, and an IOException on that attempt falls back to
        // read-only. Any other exception propagates.
        if (fileName == null)
            throw new ArgumentNullException("");

        if (!File.Exists(fileName))
            throw new ArgumentException("", "");

        FileInfo fileInfo = new FileInfo(fileName);
        bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
            return fileInfo.OpenRead();

        Stream stream;
        try
        {
            stream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            stream = fileInfo.OpenRead();
        }
        return stream;
    }

    private static Stream GetBytesStream(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException("");

        // MemoryStream wraps the array without copying it, so writes through this stream change
        // the caller's buffer.
        return new MemoryStream(buffer);
    }

    /// <summary>
    /// Saves the changes back to the source stream and, when the document was opened from a file, to that file.
    /// </summary>
    public void UpdateDocument()
    {
        // This full save into memoryBuffer comes before any write to sourceStream, so a
        // serialization failure here leaves the source untouched.
        Save(memoryBuffer);

        if (!sourceStream.CanWrite)
            throw new PdfException("");

        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            // For an incremental update, the writer moves to the end of the source and only the
            // update section is appended. Otherwise the writer rewinds to 0 and Save writes the
            // whole document into the source again, choosing between append and rebuild by its own
            // rules.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                Write(writer);
            }
            else
            {
                writer.Position = 0;
                Save(sourceStream);
            }

            // Only the file-name constructors record a path. The file must already exist, since
            // FileMode.Open is used, and the full source stream is read into one buffer from
            // offset 0 and written to it in one call.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (Stream outputStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    Int32 length = (Int32)sourceStream.Length;
                    sourceStream.Position = 0;
                    Byte[] bytes = new Byte[length];

                    sourceStream.Read(bytes, 0, length);
                    outputStream.Write(bytes, 0, length);
                    outputStream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates the form used for signature fields when the document has none.
    /// </summary>
    public void InitSignatureFields()
    {
        // The new empty form is linked into the catalog's AcroForm entry by reference. The callers
        // shown read Form first, so an existing AcroForm is already loaded into formWidget before
        // this check.
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("AcroForm", new PdfReference(formWidget));
            Catalog.Register(formWidget);
        }
    }

    internal override bool VerifySignature(String fieldName)
    {
        bool verified = false;

        PdfFormWidget form;
        PdfSignatureFieldWidget signatureField;
        PdfDictionary signatureDictionary;

        // A null or empty name is rejected before any lookup. A loaded form with no fields raises
        // an ApplicationException.
        if (fieldName == null || fieldName == string.Empty)
            throw new ArgumentException("");

        form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("");
        }

        // The lookup compares the T string exactly, and the first matching signature field wins.
        signatureField = GetSignatureFieldValue(form, fieldName);
        if (signatureField == null)
            throw new ApplicationException(string.Format("", fieldName));

        signatureDictionary = signatureField.Dictionary;

        // Verify signature
        try
        {
            PdfArray byteRange;
            PdfDictionary fieldDictionary;

            byte[] signData;

            // The V entry may be an indirect reference or an inline dictionary, and both resolve
            // to the signature value dictionary.
            if (signatureDictionary.GetValue("V") is PdfReference)
                fieldDictionary = (signatureDictionary.GetValue("V") as PdfReference).Object as PdfDictionary;
            else
                fieldDictionary = (signatureDictionary.GetValue("V") as PdfDictionary);

            // ByteRange holds offset and length pairs into the source stream, and GetByteRangeData
            // joins the covered bytes.
            byteRange = fieldDictionary.GetValue("ByteRange") as PdfArray;
            if (byteRange == null)
                byteRange = fieldDictionary.GetValue("") as PdfArray;

            signData = GetByteRangeData(byteRange);

            // When another signature field with a different name follows this one in FieldsWidget,
            // its byte-range data is verified instead, but with the handler built from this
            // field's V dictionary. For fields [A, B], verifying A checks B's ranges, and
            // verifying B, the last field, checks its own.
            PdfSignatureFieldWidget nextField = GetNextSignatureFieldValue(form, fieldName);
            PdfDictionary nextDictionary = nextField.Dictionary;

            if (nextDictionary != null && nextDictionary.GetValue("T") != null && (nextDictionary.GetValue("T") as PdfString).Value != fieldName)
            {
                byteRange = nextDictionary.GetValue("") as PdfArray;
                if (byteRange == null)
                    byteRange = nextDictionary.GetValue("") as PdfArray;

                byte[] nextData = GetByteRangeData(byteRange);
                verified = PdfEncryptionHelper.GetSignatureHandler(fieldDictionary).VerifySignature(nextData);
            }
            else
            {
                verified = PdfEncryptionHelper.GetSignatureHandler(fieldDictionary).VerifySignature(signData);
            }
        }
        catch
        {
            throw new ArgumentException(string.Format("", fieldName));
        }

        return verified;
    }

    // finds the signature field with the given name
    private PdfSignatureFieldWidget GetSignatureFieldValue(PdfFormWidget form, String fieldName)
    {
        PdfDictionary dictionary;
        PdfSignatureFieldWidget signatureField = null;
        // The scan is linear over FieldsWidget, skips non-signature fields and returns null when
        // no T value equals the name.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            dictionary = signatureField.Dictionary;
            if (dictionary != null && dictionary.GetValue("T") != null && (dictionary.GetValue("T") as PdfString).Value == fieldName)
                return signatureField;
        }
        return null;
    }

    // finds the signature field that follows the one with the given name
    private PdfSignatureFieldWidget GetNextSignatureFieldValue(PdfFormWidget form, String fieldName)
    {
        PdfDictionary dictionary;
        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            dictionary = signatureField.Dictionary;
            if (dictionary != null && dictionary.GetValue("T") != null && (dictionary.GetValue("T") as PdfString).Value == fieldName)
            {
                // The next entry is cast with as, so a following field that is not a signature
                // field gives null. The last field returns itself.
                if (i != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                return signatureField;
            }
        }
        // When no name matches, the result is whatever the last entry's cast produced: the last
        // field if it is a signature field, otherwise null.
        return signatureField;
    }

    // extract signature out of SignatureField
    internal byte[] GetSignature(String fieldName)
    {
        PdfFormWidget form;
        PdfSignatureFieldWidget signatureField;
        PdfDictionary dictionary;
        byte[] signData = null;

        if (fieldName == null || fieldName == string.Empty)
            throw new ArgumentException("");

        form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("");
        }

        // The same name lookup as in VerifySignature. The first match returns the handler's
        // signature bytes, and no match returns null.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            dictionary = signatureField.Dictionary;
            if (dictionary != null && dictionary.GetValue("T") != null && (dictionary.GetValue("T") as PdfString).Value == fieldName)
            {
                try
                {
                    PdfDictionary fieldDictionary;

                    if (dictionary.GetValue("V") is PdfReference)
                        fieldDictionary = (dictionary.GetValue("V") as PdfReference).Object as PdfDictionary;
                    else
                        fieldDictionary = (dictionary.GetValue("V") as PdfDictionary);

                    signData = PdfEncryptionHelper.GetSignatureHandler(fieldDictionary).GetSignature();
                }
                catch
                {
                    throw new ArgumentException(string.Format("", fieldName));
                }

                // return signData
                return signData;
            }
        }
        return null;
    }

    // get content of the signature field
    internal byte[] GetContent(String fieldName)
    {
        PdfFormWidget form;
        PdfSignatureFieldWidget signatureField;
        PdfDictionary dictionary;
        byte[] signData = null;

        if (fieldName == null || fieldName == string.Empty)
            throw new ArgumentException("");

        form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            dictionary = signatureField.Dictionary;
            if (dictionary != null && dictionary.GetValue("T") != null && (dictionary.GetValue("T") as PdfString).Value == fieldName)
            {
                try
                {
                    PdfDictionary fieldDictionary;

                    if (dictionary.GetValue("V") is PdfReference)
                        fieldDictionary = ((dictionary.GetValue("V") as PdfReference).Object as PdfDictionary);
                    else
                        fieldDictionary = (dictionary.GetValue("V") as PdfDictionary);

                    // These are the raw bytes of the V dictionary's Contents string, returned
                    // without going through a signature handler.
                    signData = (fieldDictionary.GetValue("Contents") as PdfString).Bytes;
                }
                catch
                {
                    throw new ArgumentException(string.Format("", fieldName));
                }

                // return signData
                return signData;
            }
        }
        return null;
    }

    private byte[] GetByteRangeData(PdfArray byteRange)
    {
        // The first pass checks every pair before any allocation: offsets and lengths must not be
        // negative, each range must end within the source, and the running total may not exceed
        // the source length. An odd trailing element is ignored because of Count / 2.
        long sourceLength = sourceStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange[2 * i] as PdfInteger).Value;
            int count = (byteRange[2 * i + 1] as PdfInteger).Value;
            if (start < 0 || count < 0 || (long)start + count > sourceLength)
                throw new PdfException("");
            total += count;
            if (total > sourceLength)
                throw new PdfException("");
        }

        byte[] data = new byte[(int)total];
        int offset = 0;
        // For [0 100 300 50] on a 400-byte source, total is 150, and bytes 0–99 land at offset 0
        // while bytes 300–349 land at offset 100.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int count = (byteRange[2 * i + 1] as PdfInteger).Value;
            ReadSourceData(data, (byteRange[2 * i] as PdfInteger).Value, offset, count);
            offset += count;
        }
        return data;
    }

    private int ReadSourceData(byte[] buffer, int position, int offset, int count)
    {
        // The stream position is saved and restored, so reading signature data does not disturb
        // the position the parser or writer is using.
        long currentPosition = sourceStream.Position;
        sourceStream.Seek(position, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, offset, count);
        sourceStream.Seek(currentPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Extracts attachments collection and saves to Pdf document.
    /// </summary>
    /// <returns>Attachment collection.</returns>
    public PdfAttachmentCollection ExtractAttachments()
    {
        // The cached collection is replaced by a new empty one that is added to the catalog's
        // attachments, so later reads of Attachments return this new collection.
        attachments = new PdfAttachmentCollection();
        Catalog.InitAttachments();
        Catalog.Attachments.AddCollection(attachments);
        return attachments;
    }

    /// <summary>
    /// Extract Bookmarks from document.
    /// </summary>
    /// <returns>Bookmarks.</returns>
    public PdfBookmarkCollection ExtractBookmarks()
    {
        // Any existing outline entry in the catalog is replaced by a reference to the new empty
        // collection.
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("Outlines", new PdfReference(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Save this document to the specified stream.
    /// </summary>
    /// <param name="outputStream">The output stream.</param>
    public override void Save(Stream outputStream)
    {
        PdfCrossTable savedCrossTable = null;

        using (PdfWriter writer = new PdfWriter(outputStream))
        {
            CheckObfuscation();

            // A full rebuild is needed when the security state differs from the loaded one, when
            // an encrypted document must be re-encrypted, when incremental update is off, or when
            // FileStructure.Version no longer matches the header. GetVersion(false) reads the
            // header again without touching IncrementalUpdate.
            bool rebuild = Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.ShouldEncrypt())
                || !FileStructure.IncrementalUpdate
                || GetVersion(false) != FileStructure.Version;

            if (!rebuild)
            {
                // Copy the source file and append the changes.
                CopyFromSource(writer);
                // The original bytes go out first, unchanged, and Write then appends the cross
                // table's changes after them.
                Write(writer);
            }
            else
            {
                savedCrossTable = CrossTable;
                // The fresh cross table keeps the loaded encryptor and encryption dictionary, and
                // it needs its Document set before writing. The finally block restores the
                // original table even if Write throws, so the document stays usable.
                CrossTable = new PdfCrossTable(savedCrossTable.Encryptor, savedCrossTable.EncryptionDictionary);
                CrossTable.Document = this;
                try
                {
                    Write(writer);
                }
                finally
                {
                    CrossTable = savedCrossTable;
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> list)
    {
        // The short circuit means Form is not read for an empty list. A missing form is created
        // before the fields are added in list order to the given page.
        if (list.Count > 0 && Form == null)
        {
            InitSignatureFields();
        }
        if (list.Count > 0)
        {
            int i = 0, count = list.Count;
            PdfField field;
            while (i < count)
            {
                field = list[i];
                Form.Fields.Add(field, page);
                i++;
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> annotations)
    {
        return this.Pages.ClonePage(doc, page, annotations);
    }

    /// <summary>
    /// Adds the page numbers to the document catalog.
    /// </summary>
    internal void AddPageNumberCollection()
    {
        // An existing PageNumbers dictionary is reused, but its Nums array is always replaced.
        // pageNumbers is non-null here, because pageNumbersChanged is only set after the
        // collection is created.
        PdfDictionary dictionary = Catalog.GetValue("PageNumbers") as PdfDictionary;
        if (dictionary == null)
        {
            dictionary = new PdfDictionary();
            Catalog.SetProperty("PageNumbers", dictionary);
        }

        PdfArray pageNumberArray = new PdfArray();
        dictionary.SetProperty("Nums", pageNumberArray);

        IPdfPrimitive pagesEntry = Catalog.GetValue("");
        PdfDictionary pagesDictionary = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pagesDictionary.GetValue("") as PdfArray;

        int startIndex = 0;
        PdfPageNumber pageNumber = null;
        // Each kid adds a start index and its page-number element, and the start index grows by
        // that kid's page count. Kids with 3 and 2 pages give [0 pn0 3 pn1], and a null entry
        // becomes a default PdfPageNumber.
        for (int i = 0; i < kids.Count; i++)
        {
            pageNumber = pageNumbers[i];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();

            pageNumberArray.Add(new PdfInteger(startIndex));
            PdfReference reference = kids[i] as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(reference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue("") as PdfArray;
            startIndex += kidPages.Count;
            pageNumberArray.Add(((IPdfWrapper)pageNumber).Element);
        }
    }

    #endregion

    #region Loading

    private void InitializeData(Stream stream)
    {
        // The order matters. The cross table must exist before CheckEncryption reads its trailer,
        // the encryptor is on the cross table before the catalog is created,
        // ReadDocumentInformation uses Catalog.Metadata, and ReadVersion may turn off incremental
        // updates.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException("", "");

        sourceStream = stream;
        PdfMainObjectCollection objects = new PdfMainObjectCollection();
        PdfObjects = objects;
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream);
        crossTable.Document = this;
        CrossTable = crossTable;
        isEncrypted = CheckEncryption();
        Catalog = CreateCatalog();
        ReadDocumentInformation();
        ReadVersion();
        ReadTaggedState();
    }

    private void ReadTaggedState()
    {
        // The boolean is copied into FileStructure.TaggedPdf only when the dictionary and entry
        // exist. Otherwise the flag keeps its current value.
        PdfDictionary markInfo = CrossTable.DocumentCatalog.GetValue("") as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBoolean marked = markInfo.GetValue("") as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadVersion()
    {
        // body is true only here, so only the load-time read may disable incremental updates for
        // one header value.
        FileStructure.Version = GetVersion(true);
    }

    // Get file version
    private PdfVersion GetVersion(bool body)
    {
        PdfVersion headVersion = PdfVersion.Version1_5;
        // Each call creates a new reader at position 0, so the result does not depend on earlier
        // reads.
        PdfStreamReader reader = new PdfStreamReader(sourceStream);
        reader.Position = 0;
        string versionHead = reader.ReadLine();

        // If the first line lacks the expected prefix, or the second line is not in
        // VersionHeaders, IndexOf returns -1 or no case runs, and the default version 1.5 is
        // returned.
        if (versionHead.StartsWith(""))
        {
            versionHead = reader.ReadLine();
            if (versionHead != null)
            {
                switch (Array.IndexOf(VersionHeaders, versionHead))
                {
                    case 0:
                        headVersion = PdfVersion.Version1_0;
                        break;
                    case 1:
                        headVersion = PdfVersion.Version1_1;
                        break;
                    case 2:
                        headVersion = PdfVersion.Version1_2;
                        // Save calls this with body false, so checking the version during a save
                        // cannot switch incremental updating off.
                        if (body)
                            FileStructure.IncrementalUpdate = false;
                        break;
                    case 3:
                        headVersion = PdfVersion.Version1_3;
                        break;
                    case 4:
                        headVersion = PdfVersion.Version1_4;
                        break;
                    case 5:
                        headVersion = PdfVersion.Version1_5;
                        break;
                    case 6:
                        headVersion = PdfVersion.Version1_6;
                        break;
                    case 7:
                        headVersion = PdfVersion.Version1_7;
                        break;
                }
            }
        }
        return headVersion;
    }

    private PdfCatalogWrapper CreateCatalog()
    {
        // The wrapper is registered in PdfObjects in place of the raw catalog dictionary, and the
        // pending-change check runs on the wrapper.
        PdfCatalogWrapper catalog = new PdfCatalogWrapper(this, CrossTable.DocumentCatalog);
        PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
            CheckPendingChanges(dictionary);
        return catalog;
    }

    private void CheckPendingChanges(PdfDictionary catalog)
    {
        // Two catalog entries are checked. Each may be a reference or an inline dictionary, and
        // the flag is set if either holds one of its two keys. The second check is skipped once
        // the first has set the flag.
        if (catalog.ContainsKey(""))
        {
            PdfDictionary entry = null;
            if (catalog.GetValue("") is PdfReference)
                entry = (catalog.GetValue("") as PdfReference).Object as PdfDictionary;
            else if (catalog.GetValue("") is PdfDictionary)
                entry = catalog.GetValue("") as PdfDictionary;

            if (entry != null && (entry.ContainsKey("") || entry.ContainsKey("")))
                HasPendingChanges = true;
        }

        if (!HasPendingChanges && catalog.ContainsKey(""))
        {
            PdfDictionary entry = null;
            if (catalog.GetValue("") is PdfReference)
                entry = (catalog.GetValue("") as PdfReference).Object as PdfDictionary;
            else if (catalog.GetValue("") is PdfDictionary)
                entry = catalog.GetValue("") as PdfDictionary;

            if (entry != null && (entry.ContainsKey("") || entry.ContainsKey("")))
                HasPendingChanges = true;
        }
    }

    // Reads the information dictionary and brings it in line with the XMP metadata
    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.DocumentTrailer.GetValue("Info");

        // Retrieve the information catalog
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                info = PdfCrossTable.Dereference(reference) as PdfDictionary;
            }
        }

        // This block runs only for encrypted documents that have XMP metadata. Each information
        // entry that already exists is overwritten with the XMP value when that value is non-empty
        // and differs, and no new entries are added.
        if (info != null && isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey("") && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.Items != null
                && metadata.DublinCoreSchema.Title.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Title.Items[0] != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.DublinCoreSchema.Title.Items[0]));
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Description.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Description.DefaultText != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.DublinCoreSchema.Description.DefaultText));
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateTool != string.Empty
                && metadata.BasicSchema.CreateTool != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.BasicSchema.CreateTool));
            }

            // The comparison uses the default ToString of the date, but the stored value is
            // formatted with an explicit format.
            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.BasicSchema.CreateDate.ToString("")));
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(metadata.BasicSchema.ModifyDate.ToString("")));
            }
        }

        // The wrapper's element is registered in place of the raw dictionary, so references to
        // Info resolve to it when saving.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReregisterReference(info, ((IPdfWrapper)documentInformation).Element);
        }
    }

    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.DocumentTrailer;
        PdfDictionary encryptionDictionary = CrossTable.EncryptionDictionary;

        if (encryptionDictionary != null)
        {
            // A missing password is treated as empty, so an encrypted document that accepts an
            // empty password opens without one.
            if (password == null)
                password = string.Empty;

            IPdfPrimitive id = trailer.GetValue("");
            if (id == null)
                throw new PdfDocumentException("");

            // The first element of the trailer's ID array is the document identifier passed to the
            // password check. A missing ID raises an error before any encryptor is built.
            PdfArray ids = id as PdfArray;
            PdfString documentId = ids[0] as PdfString;
            encrypted = true;

            PdfEncryptor encryptor = new PdfEncryptor();
            if (encryptionDictionary.ContainsKey(""))
                encryptor.EncryptMetadata = (encryptionDictionary.GetValue("") as PdfBoolean).Value;
            encryptor.ReadFromDictionary(encryptionDictionary);

            if (!encryptor.CheckPassword(password, documentId))
            {
                // The document is closed before the exception, so a rejected password releases the
                // source stream.
                Close(true);
                throw new PdfDocumentException("");
            }

            // The encryption dictionary is marked not to be encrypted itself. The same encryptor
            // goes to Security and to the cross table for reading and writing objects.
            encryptionDictionary.Encrypt = false;
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            Security = security;
            CrossTable.Encryptor = encryptor;
        }
        return encrypted;
    }

    private PdfDictionary GetFormDictionary()
    {
        PdfCatalogWrapper catalog = Catalog;
        PdfDictionary form = PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
        PdfArray fields = new PdfArray();

        // fields stays an empty array when there is no form or it lacks the key, and that empty
        // array triggers the fallback to the other catalog entry.
        if (form != null && form.ContainsKey(""))
            fields = form.GetValue("") as PdfArray;

        if (catalog.ContainsKey("") && fields.Count == 0)
            form = PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;

        return form;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalogWrapper catalog = Catalog;
        // Null when the catalog entry is missing or does not resolve to a dictionary.
        PdfDictionary dictionary = PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
        return dictionary;
    }

    #endregion

    #region Writing

    private void Write(PdfWriter writer)
    {
        writer.Document = this;

        // Page labels are rebuilt before the cross table serializes, so the new Nums array is
        // included in this write.
        if (pageNumbersChanged)
            AddPageNumberCollection();

        CrossTable.Save(writer);
        DocumentSavedEventArgs args = new DocumentSavedEventArgs(writer);
        // The event is raised after serialization, with the writer, so subscribers can act on the
        // finished output.
        OnDocumentSaved(args);
    }

    /// <summary>
    /// Copies the source file to the writer.
    /// </summary>
    private void CopyFromSource(PdfWriter writer)
    {
        // The whole source is read at once through an int-sized length, leaving its position at
        // the end.
        long length = sourceStream.Length;
        byte[] pdfdata = new byte[length];
        sourceStream.Position = 0;
        sourceStream.Read(pdfdata, 0, (int)length);
        writer.Write(pdfdata);
    }

    private Stream GetCorrectedFileStream(Stream fileStream)
    {
        byte[] buffer = new byte[fileStream.Length];
        fileStream.Position = 0;
        fileStream.Read(buffer, 0, buffer.Length);
        // Trailing zero bytes are trimmed. A 10-byte input ending in three zeros stops at index 6
        // and keeps 7 bytes, and an all-zero input gives an empty stream. The returned stream is
        // left at its end after Write.
        int index = buffer.Length - 1;
        while (index >= 0 && buffer[index] == 0)
            index--;
        byte[] newBuffer = new byte[index + 1];
        Array.Copy(buffer, newBuffer, index + 1);
        MemoryStream stream = new MemoryStream();
        stream.Write(newBuffer, 0, newBuffer.Length);
        return stream;
    }

    #endregion

    #region Overrided Methods

    internal override PdfForm GetForm()
    {
        // A form that is missing or not a PdfFormWidget leads to InitSignatureFields, and Form is
        // read again so the cached widget is returned.
        if (Form as PdfFormWidget == null)
        {
            //Create Form Widget
            InitSignatureFields();
        }

        return Form;
    }

    /// <summary>
    /// Releases all resources used by this <see cref="PdfFileDocument"/> object.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        // Finalization is suppressed so the finalizer does not run Dispose(false) after a full
        // dispose.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the unmanaged resources used by this <see cref="PdfFileDocument"/> object and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    void Dispose(bool disposing)
    {
        // isClosing is set before any work, so repeated or reentrant calls return at once. Close,
        // the finalizer and a failed password check can all reach here.
        if (isClosing)
            return;

        isClosing = true;

        // Render pages are disposed only on an explicit dispose. The finalizer path leaves other
        // managed objects alone.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                var renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
            }
        }

        // Only sources opened from a file name or byte array are closed here. The trimmed copy
        // made for the public Stream constructor is simply released.
        if (loadedFromFile && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }

        // Clearing these references lets the stream, form, pages and bookmarks be collected.
        sourceStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Closes the current stream and releases any resources (such as sockets and file handles) associated with the current stream.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    public override void Close(bool disposing)
    {
        // Sections are cleared before the base close, and the public Dispose then releases the
        // stream and suppresses finalization.
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Creates a shallow copy of the document.
    /// </summary>
    public override object Clone()
    {
        // MemberwiseClone shares the source stream, cross table, catalog and cached collections
        // with the original, so disposing either copy closes a stream used by both when
        // loadedFromFile is set.
        return this.MemberwiseClone();
    }

    #endregion
}
