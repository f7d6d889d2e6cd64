/*
 * Loads a PDF from a path, byte array or stream into a trimmed in-memory copy, then parses its
 * cross-reference data, decrypts it, wraps the catalog and reads the version and tagged flag.
 * Form, bookmarks, attachments and the form access helper are built lazily on first request from
 * the catalog entries that exist, or created empty. Conformance is detected from output intents
 * and XMP metadata and cached. Saving either copies the original bytes and appends changes, or
 * rewrites everything through a temporary fresh resolver. Signature methods find signature fields
 * by name and verify them against byte ranges read from the in-memory copy.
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
using LanvoDex.Widget;

/// <summary>
/// Represents a loaded PDF document.
/// </summary>
internal class SignedPdfDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Passed by reference to Security.Decrypt during loading, so it must be set before
    /// LoadDocument runs and may be replaced by the decryption step.
    /// </summary>
    private string encryptionPassword;
    /// <summary>
    /// The in-memory copy returned by LoadStream(Stream). Version reads, signature byte ranges and
    /// incremental saves all read from it, and VerifySignature compares its length with the end of
    /// the signed range.
    /// </summary>
    private Stream sourceStream;
    private bool isEncrypted;
    private PdfFormWidget formWidget;
    /// <summary>
    /// Ensures the page-annotation scan in GetFormWidget runs at most once, even when it finds no
    /// fields and formWidget stays null.
    /// </summary>
    private bool widgetsLoaded;
    private PdfBookmarkCollection bookmarks;
    private bool isFileBased;
    private bool isDisposed;
    /// <summary>
    /// Target of the full-rewrite save in SaveToFile. Dispose always closes it, whatever way the
    /// document was loaded.
    /// </summary>
    private MemoryStream memoryBuffer = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Only stored and returned through SetPassword and GetPassword. Decryption uses
    /// encryptionPassword instead.
    /// </summary>
    private string password;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Labels queued by SetPageNumber. RebuildPageTree reads them by position, one for each kid of
    /// the root page tree node.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by SetPageNumber. WriteDocument rebuilds the page labels only when this is true.
    /// </summary>
    private bool pageNumbersChanged;
    /// <summary>
    /// Set by CheckModifications while loading, when the catalog holds DocMDP or UR3 permissions or
    /// an AcroForm with SigFlags or XFA entries.
    /// </summary>
    private bool isModified;
    private string filePath;
    /// <summary>
    /// A value other than None, whether set explicitly or found earlier, makes
    /// DetectConformanceLevel return it without reading the file again.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    private bool isSaved;
    /// <summary>
    /// When true, GetFormWidget creates an empty AcroForm for a document that has none, instead of
    /// scanning page annotations.
    /// </summary>
    private bool autoFlatten;
    private PdfFormAccess formAccess;

    #endregion

    #region Properties

    internal bool GetModified()
    {
        return isModified;
    }

    internal void SetModified(bool value)
    {
        isModified = value;
    }

    /// <summary>
    /// Page number of next page.
    /// </summary>
    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Creates the collection on first use. Each call appends one label rather than replacing
    /// earlier ones, and marks the labels for rebuilding on the next save.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (pageNumbers == null)
            pageNumbers = new PdfPageNumberCollection();
        pageNumbersChanged = true;
        pageNumbers.Add(value);
    }

    internal string GetPassword()
    {
        return password;
    }

    internal void SetPassword(string value)
    {
        password = value;
    }

    /// <summary>
    /// Gets the attachments.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        // With no Names dictionary, CreateAttachments builds an empty collection and registers it.
        // Otherwise the existing Names data is wrapped and handed to the catalog. Later calls
        // return the cached collection.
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
                Catalog.SetAttachments(attachments);
            }
        }
        return attachments;
    }

    public override PdfColorSpace GetColorSpace()
    {
        // Only RGB, CMYK and GrayScale are reported as they are. Any other stored value reads back
        // as RGB.
        if (colorSpace == PdfColorSpace.RGB
          || colorSpace == PdfColorSpace.CMYK
          || colorSpace == PdfColorSpace.GrayScale)
        {
            return colorSpace;
        }
        else return PdfColorSpace.RGB;
    }

    public override void SetColorSpace(PdfColorSpace value)
    {
        // Same filter as the getter: assigning any other color space stores RGB.
        if (value == PdfColorSpace.RGB
          || value == PdfColorSpace.CMYK
          || value == PdfColorSpace.GrayScale)
        {
            colorSpace = value;
        }
        else colorSpace = PdfColorSpace.RGB;
    }

    public bool GetAutoFlatten()
    {
        return autoFlatten;
    }

    public void SetAutoFlatten(bool value)
    {
        autoFlatten = value;
    }

    /// <summary>
    /// Represents form that is included in the document.
    /// </summary>
    public override PdfForm GetFormWidget()
    {
        // Chooses the form source in order. An AcroForm dictionary is wrapped if present.
        // Otherwise, with auto flatten on, a new empty form is referenced from the catalog.
        // Otherwise the pages' field annotations are scanned once. The result is cached once it is
        // non-null.
        if (formWidget == null)
        {
            PdfDictionary formDictionary = GetPageTreeRoot();
            if (formDictionary != null)
            {
                formWidget = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.SetFormWidget(formWidget);
            }
            else if (GetAutoFlatten())
            {
                formWidget = new PdfFormWidget(CrossTable);
                Catalog.SetProperty(PdfDictionary.AcroFormKey, new PdfReference(formWidget));
                Catalog.SetFormWidget(formWidget);
            }

            // Reached only when no AcroForm exists and auto flatten is off. The flag stops the
            // scan from repeating on later calls that still find no form.
            if (formWidget == null && !widgetsLoaded)
            {
                widgetsLoaded = true;
                CollectPageWidgets();
            }

            // NeedAppearances is copied from the form dictionary only when its value is a
            // PrimitiveState. A missing or differently typed value sets it to false.
            if (formDictionary != null && formWidget != null)
            {
                if (formDictionary.ContainsKey(PdfDictionary.NeedAppearancesKey)
                    && formDictionary.GetItem(PdfDictionary.NeedAppearancesKey) is PrimitiveState)
                {
                    formWidget.SetNeedAppearances((formDictionary.GetItem(PdfDictionary.NeedAppearancesKey) as PrimitiveState).Enabled);
                }
                else
                {
                    formWidget.SetNeedAppearances(false);
                }
            }
        }
        return formWidget;
    }

    /// <summary>
    /// Collects the form fields from the annotations of the pages.
    /// </summary>
    private void CollectPageWidgets()
    {
        // The temporary form only converts annotations into fields. The real form is created on
        // the first annotation that yields a field, so a document whose annotations give no fields
        // keeps formWidget null.
        PdfFormWidget tempWidget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // When annotation parsing is switched off globally, no page is examined and formWidget
        // stays null.
        if (PdfPageBase.SkipAnnotationParsing)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            // Only PdfPageWidget pages expose TerminalAnnotation, so other page types are passed
            // over.
            if (!(Pages[i] is PdfPageWidget))
                continue;

            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = tempWidget.FieldsWidget.AddField(annotation);
                if (field == null)
                    continue;

                if (formWidget == null)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.SetFormWidget(formWidget);
                }
                // The raw annotation dictionary and the converted field are both recorded on the
                // real form.
                formWidget.TerminalFields.Add(annotation);
                formWidget.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// Represents bookmarks that is included in the document.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        // An existing Outlines entry is dereferenced and loaded once. Without one, CreateBookmarks
        // adds an empty outline to the catalog. Later calls find bookmarks set and return the
        // cached collection either way.
        if (Catalog.ContainsKey(PdfDictionary.OutlineKey) && bookmarks == null)
        {
            PdfDictionary dictionary = ObjectResolver2.Dereference(Catalog.GetItem(PdfDictionary.OutlineKey)) as PdfDictionary;
            bookmarks = new PdfBookmarkCollection(dictionary, CrossTable);
            bookmarks.Load();
        }
        else if (bookmarks == null)
        {
            bookmarks = CreateBookmarks();
        }
        return bookmarks;
    }

    /// <summary>
    /// Created on first request and reused afterwards. It is given this document.
    /// </summary>
    internal PdfFormAccess GetFormAccess()
    {
        if (formAccess == null)
            formAccess = new PdfFormAccess(this);
        return formAccess;
    }

    /// <summary>
    /// Sets conformance level for PDF/A standard.
    /// </summary>
    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// Gets conformance level for PDF/A standard.
    /// </summary>
    public override PdfConformanceLevel DetectConformanceLevel()
    {
        // Detection writes its result into conformanceLevel, so after a call finds a level, later
        // calls return that level at once.
        if (conformanceLevel != PdfConformanceLevel.None)
            return conformanceLevel;

        // OutputIntents may be stored directly or through a reference, so one level of reference
        // is resolved before the array test.
        PdfObject2 intents = Catalog.GetItem(PdfDictionary.OutputIntentsKey);
        if (intents is PdfReference)
            intents = (intents as PdfReference).GetObject();

        PdfArray intentArray = intents as PdfArray;
        if (intentArray != null)
        {
            // Each intent entry may be a dictionary or a reference to one. The first entry with
            // the PDF/A subtype gives a provisional A1B.
            for (int i = 0; i < intentArray.GetCount(); i++)
            {
                PdfDictionary intent = intentArray.GetAt(i) as PdfDictionary;
                if (intent == null && intentArray.GetAt(i) is PdfReference)
                    intent = (intentArray.GetAt(i) as PdfReference).GetObject() as PdfDictionary;
                if (intent == null)
                    continue;

                PdfName subtype = intent.GetItem(PdfDictionary.SKey) as PdfName;
                if (subtype.GetValue() == PdfDictionary.PdfAOutputIntentName)
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                // A PDF/X intent counts only when the Info dictionary also has GTS_PDFXVersion
                // equal to the X-1a:2001 name. Any other version text leaves the level unchanged
                // and the loop continues.
                if (subtype.GetValue() == PdfDictionary.PdfXOutputIntentName
                    && DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion"))
                {
                    PdfString version = DocumentInformation.Dictionary.GetItem("GTS_PDFXVersion") as PdfString;
                    if (version.GetValue() == PdfDictionary.PdfX1A2001VersionName)
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // The non-short-circuit OR makes XMP decide both when there is no OutputIntents array and
        // when the intents suggested PDF/A-1b. For example, a PDF/A intent with no matching pdfaid
        // data in XMP ends as None. A PDF/X result from the intents skips this block and is kept.
        if (intentArray == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string partName = "pdfaid:part";
            string conformanceName = "pdfaid:conformance";
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;

            // Walks two levels under xmpmeta, which in XMP are normally rdf:RDF and its
            // rdf:Description nodes, looking for pdfaid properties.
            foreach (XmlNode node in xmpMeta.ChildNodes)
            {
                foreach (XmlNode description in node.ChildNodes)
                {
                    // Attribute form first. Only part "1" with conformance "B" is recognized this
                    // way.
                    XmlAttribute partAttribute = description.Attributes[partName];
                    XmlAttribute conformanceAttribute = description.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == "1" && conformanceAttribute.Value == "B")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    // Element form is checked only when the description's inner XML mentions the
                    // PDF/A identification schema. It recognizes 1/B, 1/A and 2/A, so a
                    // combination such as 2/B matches nothing and falls through.
                    if (!description.InnerXml.Contains(PdfDictionary.PdfAIdentificationSchema))
                        continue;

                    if (description[partName] != null && description[partName].InnerText == "1"
                        && description[conformanceName] != null && description[conformanceName].InnerText == "B")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (description[partName] != null && description[partName].InnerText == "1"
                        && description[conformanceName] != null && description[conformanceName].InnerText == "A")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                    if (description[partName] != null && description[partName].InnerText == "2"
                        && description[conformanceName] != null && description[conformanceName].InnerText == "A")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A2A;
                        found = true;
                        break;
                    }
                }
                // Carries the inner break out of the outer loop once a level has been found.
                if (found)
                    break;
            }

            // Clears any provisional A1B from the output intents when XMP does not confirm a
            // level.
            if (!found)
                conformanceLevel = PdfConformanceLevel.None;
        }
        return conformanceLevel;
    }

    /// <summary>
    /// Gets document information.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        return base.DocumentInformation;
    }

    internal override bool GetIsEncrypted()
    {
        return isEncrypted;
    }

    #endregion

    #region Constructors and destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="SignedPdfDocument"/> class.
    /// </summary>
    /// <param name="filename">The filename.</param>
    public SignedPdfDocument(string filename)
        : this(LoadStream(filename), true)
    {
        // Set only after the chained constructor has loaded the document from the file's stream.
        isFileBased = true;
        filePath = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignedPdfDocument"/> class.
    /// </summary>
    /// <param name="filename">The filename.</param>
    /// <param name="password">Password that is used for encrypting/decrypting.</param>
    public SignedPdfDocument(string filename, string password)
        : this(LoadStream(filename), password)
    {
        isFileBased = true;
        // The chained constructor has already used the password for decryption. This also records
        // it for GetPassword.
        SetPassword(password);
        filePath = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignedPdfDocument"/> class.
    /// </summary>
    /// <param name="fileData">Byte array that represents document data.</param>
    public SignedPdfDocument(byte[] fileData)
        : this(LoadStream(fileData), true)
    {
        isFileBased = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignedPdfDocument"/> class.
    /// </summary>
    /// <param name="fileData">Byte array that represents document data.</param>
    /// <param name="password">Password that is used for encrypting/decrypting.</param>
    public SignedPdfDocument(byte[] fileData, string password)
        : this(LoadStream(fileData), password)
    {
        SetPassword(password);
        isFileBased = true;
    }

    /// <summary>
    /// Constructor of <see cref="SignedPdfDocument"/> class. Only for internal use.
    /// </summary>
    /// <param name="stream">Inner stream.</param>
    /// <param name="disposeStream">Flag that indicates whether dispose stream after load is completed.</param>
    internal SignedPdfDocument(Stream stream, bool disposeStream)
    {
        // The data is copied into memory before the caller's stream is disposed, so when
        // disposeStream is true the document keeps only its own copy.
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream str1 = LoadStream(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        LoadDocument(str1);
    }

    /// <summary>
    /// Constructor of <see cref="SignedPdfDocument"/> class. Only for internal use.
    /// </summary>
    /// <param name="stream">Inner stream.</param>
    /// <param name="password">Password that is used for encrypting/decrypting.</param>
    /// <param name="disposeStream">Flag that indicates whether dispose stream after document has been loaded.</param>
    internal SignedPdfDocument(Stream stream, string password, bool disposeStream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream str1 = LoadStream(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        // Stored before LoadDocument because the decryption step inside it reads this field.
        encryptionPassword = password;
        LoadDocument(str1);
    }

    /// <summary>
    /// Constructor of <see cref="SignedPdfDocument"/> class.
    /// </summary>
    /// <param name="stream">Stream with data.</param>
    public SignedPdfDocument(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        // The caller's stream is left open. The document works only on the copy made here.
        Stream str1 = LoadStream(stream);
        LoadDocument(str1);
        isFileBased = true;
    }

    /// <summary>
    /// Constructor of <see cref="SignedPdfDocument"/> class.
    /// </summary>
    /// <param name="stream">Stream with data.</param>
    /// <param name="password">Password that is used for encrypting/decrypting.</param>
    public SignedPdfDocument(Stream stream, string password)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        // This public overload rejects a null password. The internal overload accepts one.
        if (password == null)
            throw new ArgumentNullException("password");
        encryptionPassword = password;
        Stream str1 = LoadStream(stream);
        LoadDocument(str1);
    }

    ~SignedPdfDocument()
    {
        // Finalizer path: page renderers are left alone, but the stream fields are still released.
        Dispose(false);
    }

    #endregion

    #region Methods

    private static Stream LoadStream(string fileName)
    {
        // Fails early on a null name or a missing file before any handle is opened.
        if (fileName == null)
            throw new ArgumentNullException("fileName");
        if (!File.Exists(fileName))
            throw new ArgumentException(PdfExceptionMessages.FileNotFoundException, "fileName");

        FileInfo info = new FileInfo(fileName);
        // A read-only file is opened with OpenRead directly. Other files are first tried with
        // FileShare.Read, and on IOException the code falls back to OpenRead.
        bool flag = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (flag)
        {
            return info.OpenRead();
        }
        try
        {
            return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return info.OpenRead();
        }
    }

    private static Stream LoadStream(byte[] arr)
    {
        // The exception names the parameter "data", not "arr".
        if (arr == null)
            throw new ArgumentNullException("data");
        // Wraps the caller's array in a MemoryStream. The constructor it is handed to then copies
        // it again through LoadStream(Stream).
        MemoryStream stream = new MemoryStream(arr);
        return stream;
    }

    /// <summary>
    /// Copies the stream into memory without its trailing zero bytes.
    /// </summary>
    private Stream LoadStream(Stream stream)
    {
        // Needs a seekable stream with a known Length and reads from position 0, whatever the
        // caller's position was.
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);

        // Trailing zero bytes are dropped. For example, a 1000-byte stream whose last 24 bytes are
        // zero yields 976 bytes, and an all-zero stream yields an empty copy.
        int last = data.Length - 1;
        while (last >= 0 && data[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        // The copy is an expandable, writable MemoryStream, which is why SaveToFile's CanWrite
        // test passes for documents loaded through these constructors.
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }

    /// <summary>
    /// Saves the file.
    /// </summary>
    public void SaveToFile()
    {
        // Rewinds the source first. A source that cannot be written is refused with a
        // PdfException.
        sourceStream.Position = 0;
        if (!sourceStream.CanWrite)
            throw new PdfException(PdfExceptionMessages.StreamIsReadOnly);

        using (ParseContext context = new ParseContext(sourceStream))
        {
            // The incremental path is chosen when the encryption state is unchanged, the encryptor
            // has not changed, and incremental update is enabled. The new revision is then saved
            // into the source stream itself.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && sourceStream.CanWrite)
            {
                context.SetPosition(0L);
                Save(sourceStream);
                return;
            }

            // Otherwise the whole document is written into memoryBuffer. Documents loaded from
            // bytes or streams have no filePath and stop here.
            Save(memoryBuffer);
            if (string.IsNullOrEmpty(filePath))
                return;

            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                // Writes the full contents of sourceStream into the file from offset zero. The int
                // cast limits this to streams under 2 GB.
                int length = (int)sourceStream.Length;
                sourceStream.Position = 0;
                byte[] data = new byte[length];
                sourceStream.Read(data, 0, length);
                file.Write(data, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Creates an empty form when the document has none.
    /// </summary>
    public void CreateFormWidget()
    {
        // Does nothing if a form already exists. Otherwise it creates an empty form, references it
        // from the catalog's AcroForm key and registers it with the catalog.
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfDictionary.AcroFormKey, new PdfReference(formWidget));
            Catalog.SetFormWidget(formWidget);
        }
    }

    #endregion

    #region Signature Methods

    internal override bool VerifySignature(string SignatureName)
    {
        // A null or empty name is rejected before the form is touched.
        if (SignatureName == null || SignatureName == "")
            throw new ArgumentException(PdfExceptionMessages.SignatureNameEmpty);

        PdfFormWidget widget = (PdfFormWidget)Form;
        // A form that exists but holds no fields is reported as "form does not exist".
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfExceptionMessages.FormNotExist);

        PdfSignatureFieldWidget field = GetSignatureField(widget, SignatureName);
        if (field == null)
            throw new ApplicationException(string.Format(PdfExceptionMessages.FormNotFoundBySEG, SignatureName));

        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signatureDictionary;
            // The signature value (V) may be direct or a reference. A field with no dictionary
            // value is unsigned and returns false.
            if (fieldDictionary.GetItem(PdfDictionary.VKey) is PdfReference)
                signatureDictionary = (fieldDictionary.GetItem(PdfDictionary.VKey) as PdfReference).GetObject() as PdfDictionary;
            else
                signatureDictionary = fieldDictionary.GetItem(PdfDictionary.VKey) as PdfDictionary;

            if (signatureDictionary == null)
                return false;

            PdfArray byteRange = signatureDictionary.GetItem(PdfDictionary.ByteRangeKey) as PdfArray;
            // The signed bytes come from the in-memory copy of the loaded file, not from any later
            // saved output.
            byte[] signedData = ReadSignedBytes(byteRange);
            bool valid = PdfSignatureVerifier.Create(signatureDictionary).Verify(signedData);
            if (valid)
            {
                // After the cryptographic check passes, the last byte range must end exactly at
                // the end of the loaded data. For example, with ByteRange [0 840 960 240] the
                // signed data ends at 1200, so a 1200-byte file passes and a 1500-byte file with
                // appended revisions reports false.
                int coveredLength = 0;
                if (byteRange.GetCount() >= 2)
                {
                    int start = (byteRange.GetAt(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                    int length = (byteRange.GetAt(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                    coveredLength = start + length;
                }
                if (sourceStream.Length != coveredLength)
                    valid = false;
            }
            return valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfExceptionMessages.FormNotFoundBySEG, SignatureName));
        }
    }

    internal bool IsSignatureInvalid(string SignatureName)
    {
        // Negates VerifySignature. Its exceptions pass through unchanged.
        return !VerifySignature(SignatureName);
    }

    /// <summary>
    /// Find SignatureWidget in the Widget according to SignatureName.
    /// </summary>
    /// <param name="widget">The form holding the signature.</param>
    /// <param name="SignatureName">Search Signature by SignatureName.</param>
    /// <returns>Find the signature.</returns>
    private PdfSignatureFieldWidget GetSignatureField(PdfFormWidget widget, string SignatureName)
    {
        // Returns the first signature field whose signature name or /T string equals the given
        // name. Fields of other types are skipped.
        for (int index = 0; index < widget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == SignatureName)
                return field;

            if (fieldDictionary != null
                && fieldDictionary.GetItem(PdfDictionary.TKey) != null
                && (fieldDictionary.GetItem(PdfDictionary.TKey) as PdfString).GetValue() == SignatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Checks whether the document holds field or document modification permissions.
    /// </summary>
    internal bool HasSignedFields()
    {
        // True when any signature field has a FieldMDP transform in its /Reference entries, or
        // when the catalog's Perms dictionary holds DocMDP.
        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfExceptionMessages.FormNotExist);

        for (int index = 0; index < widget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfDictionary.ReferenceKey))
                continue;

            PdfArray references = ObjectResolver2.Dereference(fieldDictionary.GetItem(PdfDictionary.ReferenceKey)) as PdfArray;
            // Each /Reference entry is treated as a dictionary and examined for its transform
            // method.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfDictionary.TransformMethodKey)
                    && (ObjectResolver2.Dereference(reference.GetItem(PdfDictionary.TransformMethodKey)) as PdfString).GetValue() == PdfDictionary.FieldMdpName)
                    return true;
            }
        }

        PdfDictionary permissions = ObjectResolver2.Dereference(Catalog.GetItem(PdfDictionary.PermsKey)) as PdfDictionary;
        if (permissions == null || !permissions.ContainsKey(PdfDictionary.DocMdpKey))
            return false;
        return true;
    }

    /// <summary>
    /// Removes the signature fields that lock other fields and the document permission.
    /// </summary>
    internal void RemoveSignatureField()
    {
        // Removes the signature fields whose /Reference entries use the FieldMDP transform, then
        // drops DocMDP from the catalog's Perms dictionary if present.
        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfExceptionMessages.FormNotExist);

        for (int index = 0; index < widget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfDictionary.ReferenceKey))
                continue;

            PdfArray references = ObjectResolver2.Dereference(fieldDictionary.GetItem(PdfDictionary.ReferenceKey)) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfDictionary.TransformMethodKey)
                    && (ObjectResolver2.Dereference(reference.GetItem(PdfDictionary.TransformMethodKey)) as PdfString).GetValue() == PdfDictionary.FieldMdpName)
                    widget.FieldsWidget.Remove(field);
            }
        }

        PdfDictionary permissions = ObjectResolver2.Dereference(Catalog.GetItem(PdfDictionary.PermsKey)) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(PdfDictionary.DocMdpKey))
            permissions.Remove(PdfDictionary.DocMdpKey);
    }

    /// <summary>
    /// Reads the contents of the signature with the given name.
    /// </summary>
    internal byte[] ReadSignatureContents(string SignatureName)
    {
        // Returns null when no field matches, when Contents is an ObjectState, or when reading
        // fails. This differs from GetSignatureValue, which throws on failure.
        PdfDictionary signature = FindSignatureDictionary(SignatureName);
        if (signature == null)
            return null;

        try
        {
            PdfObject2 contents = signature.GetItem(PdfDictionary.ContentsKey);
            if (contents is ObjectState)
                return null;
            return PdfSignatureVerifier.Create(signature).GetContents();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Gets the raw signature value of the signature with the given name.
    /// </summary>
    internal byte[] GetSignatureValue(string SignatureName)
    {
        PdfDictionary signature = FindSignatureDictionary(SignatureName);
        if (signature == null)
            return null;

        try
        {
            // Returns the raw bytes of the Contents string. A missing or non-string Contents
            // becomes an ArgumentException.
            return (signature.GetItem(PdfDictionary.ContentsKey) as PdfString).GetRawBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfExceptionMessages.FormNotFoundBySEG, SignatureName));
        }
    }

    /// <summary>
    /// Finds the signature dictionary of the field with the given name.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string SignatureName)
    {
        // Matches only on the field's /T string, unlike GetSignatureField, which also checks the
        // signature name. It returns the first match's value dictionary, or null when that value
        // is not a dictionary.
        if (SignatureName == null || SignatureName == "")
            throw new ArgumentException(PdfExceptionMessages.SignatureNameEmpty);

        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfExceptionMessages.FormNotExist);

        for (int index = 0; index < widget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.GetItem(PdfDictionary.TKey) == null)
                continue;
            if ((fieldDictionary.GetItem(PdfDictionary.TKey) as PdfString).GetValue() != SignatureName)
                continue;

            if (fieldDictionary.GetItem(PdfDictionary.VKey) is PdfReference)
                return (fieldDictionary.GetItem(PdfDictionary.VKey) as PdfReference).GetObject() as PdfDictionary;
            return fieldDictionary.GetItem(PdfDictionary.VKey) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Reads the bytes covered by the byte range of a signature.
    /// </summary>
    private byte[] ReadSignedBytes(PdfArray byteRange)
    {
        // The byte range is read as (start, count) pairs, and an odd trailing element is ignored.
        // Every range must lie inside the source and the total must not exceed its length, so
        // nothing is allocated for impossible ranges. For example, [0 100 300 50] on 400 bytes
        // passes with a total of 150.
        long sourceLength = sourceStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            long start = (byteRange.GetAt(2 * i) as PdfNumber).GetIntValue();
            long count = (byteRange.GetAt(2 * i + 1) as PdfNumber).GetIntValue();
            if (start < 0 || count < 0 || start + count > sourceLength)
                throw new ArgumentException("The byte range lies outside the document.", "byteRange");
            length += count;
            if (length > sourceLength)
                throw new ArgumentException("The byte range lies outside the document.", "byteRange");
        }

        byte[] data = new byte[(int)length];
        int offset = 0;
        // The second pass copies each range into the buffer one after another, so the signed data
        // is the concatenation of the ranges in array order.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int count = (byteRange.GetAt(2 * i + 1) as PdfNumber).GetIntValue();
            ReadSource(data, (byteRange.GetAt(2 * i) as PdfNumber).GetIntValue(), offset, count);
            offset += count;
        }
        return data;
    }

    private int ReadSource(byte[] buffer, int start, int offset, int count)
    {
        // Saves and restores the stream position, so reading signature data leaves the source
        // where other readers expect it.
        long position = sourceStream.Position;
        sourceStream.Seek(start, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, offset, count);
        sourceStream.Seek(position, SeekOrigin.Begin);
        return read;
    }

    #endregion

    #region Document structure

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection. The catalog dictionary returned by GetFormDictionary is
        // initialized first and then holds the new collection as its embedded files.
        attachments = new PdfAttachmentCollection();
        Catalog.InitializeFormDictionary();
        Catalog.GetFormDictionary().SetEmbeddedFiles(attachments);
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // The new empty outline replaces any existing Outlines entry in the catalog.
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfDictionary.OutlineKey, new PdfReference(bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (ParseContext context = new ParseContext(stream))
        {
            // PrepareSave runs before the save mode is chosen.
            PrepareSave();
            // The save is incremental when encryption is unchanged, incremental update is enabled
            // and the header version read without side effects equals FileStructure.Version. The
            // original bytes are then written first and the changes appended.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version)
            {
                CopySource(context);
                isSaved = true;
                WriteDocument(context);
                return;
            }

            // A full rewrite swaps in a fresh resolver over the same stream so every object is
            // written anew. The old cross table is restored in the finally block even if writing
            // throws.
            ObjectResolver2 crossTable = CrossTable;
            SetCrossTable(new ObjectResolver2(crossTable.GetStream(), crossTable.GetDocument()));
            CrossTable.SetDocument(this);
            if (crossTable.GetTrailer() != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject2> entry in crossTable.GetTrailer().GetItems())
                {
                    // Only trailer entries whose lower-cased key equals the ID key are carried
                    // into the new trailer, so the document keeps its file identifier.
                    if (entry.Key != null && entry.Key.GetValue().ToLower() == PdfDictionary.TrailerIdKey)
                        CrossTable.GetTrailer().GetItems().Add(entry.Key, entry.Value);
                }
            }

            try
            {
                WriteDocument(context);
            }
            finally
            {
                SetCrossTable(crossTable);
            }
        }
    }

    /// <summary>
    /// Adds the field.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <param name="page">The page.</param>
    /// <param name="list">The list.</param>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> list)
    {
        // A form is created only when there is at least one field to add. Each field is then added
        // together with its target page.
        if (list.Count > 0 && Form == null)
        {
            CreateFormWidget();
        }
        int index = 0;
        for (int count = list.Count; index < count; index++)
        {
            PdfField field = list[index];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase srcPage, List<PdfArray> childNodes)
    {
        // Delegates to the page collection, which receives the document, the source page and its
        // child nodes.
        return base.Pages.Add(document, srcPage, childNodes);
    }

    internal override PdfForm GetForm()
    {
        // Ensures a form exists before returning Form. CreateFormWidget does nothing when
        // formWidget is already set.
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
        {
            CreateFormWidget();
        }
        return Form;
    }

    public override void Dispose2()
    {
        // Disposal is done explicitly, so the finalizer is suppressed.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // The flag turns repeated calls, and the finalizer after an explicit dispose, into no-ops.
        if (isDisposed)
            return;
        isDisposed = true;

        // Page renderers are disposed only on explicit disposal, because a finalizer must not
        // touch other managed objects.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageRenderer renderer = Pages[i].RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }

        // The source stream is closed only when isFileBased was set. The memory buffer is always
        // closed.
        if (isFileBased && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }

        if (memoryBuffer != null)
        {
            memoryBuffer.Close();
            memoryBuffer = null;
        }

        sourceStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool completing)
    {
        // Clears the sections, runs the base close, and then disposes this document.
        m_sections = null;
        base.Close(completing);
        Dispose();
    }

    public override object Clone()
    {
        // A shallow copy shares the streams, cross table and cached collections with the original,
        // so disposing either one closes the streams the other uses.
        return MemberwiseClone();
    }

    /// <summary>
    /// Writes the page labels of the document.
    /// </summary>
    internal void RebuildPageTree()
    {
        // Writes /PageLabels /Nums as (first page index, label) pairs, one pair for each kid of
        // the root Pages node, each kid being a section with its own Kids. For example, kids with
        // 3 and 5 pages give [0 label0 3 label1]. A missing label becomes a default PdfPageNumber.
        PdfDictionary labels = Catalog.GetItem(PdfDictionary.PageLabelsKey) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetValue(PdfDictionary.PageLabelsKey, labels);
        }

        // A new Nums array replaces any existing one, so labels already in the file are not
        // merged.
        PdfArray nums = new PdfArray();
        labels.SetValue(PdfDictionary.NumsKey, nums);
        PdfObject2 pagesReference = Catalog.GetItem(PdfDictionary.PageKey);
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages.GetItem(PdfDictionary.KidsKey) as PdfArray;

        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();

            nums.Add(new PdfNumber(pageIndex));
            PdfReference reference = kids.GetAt(i) as PdfReference;
            PdfDictionary section = CrossTable.GetObject(reference) as PdfDictionary;
            PdfArray sectionKids = section.GetItem(PdfDictionary.KidsKey) as PdfArray;
            pageIndex += sectionKids.GetCount();
            nums.Add(((IPdfWrapper)number).GetElement());
        }
    }

    /// <summary>
    /// Loads the document structure from the stream.
    /// </summary>
    private void LoadDocument(Stream stream)
    {
        // Parsing needs random access, so the stream must be both readable and seekable.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfExceptionMessages.StreamNotReadable, "stream");

        sourceStream = stream;
        PdfCrossReference crossReference = new PdfCrossReference();
        SetCrossReference(crossReference);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver2 resolver = new ObjectResolver2(stream, this);
        // When the cross-reference table is not valid, its entries are rebuilt by reading the
        // object streams and loaded back into the resolver.
        if (!resolver.GetCrossReferenceTable().isValid)
        {
            PdfObjectStreamReader reader = new PdfObjectStreamReader(stream, resolver.GetCrossReferenceTable());
            Dictionary<long, CrossReferenceTable.XrefEntry> entries = reader.ReadEntries();
            resolver.GetCrossReferenceTable().LoadEntries(entries, resolver);
        }

        SetCrossTable(resolver);
        // The cross table is installed before decryption and catalog creation, which follow it.
        // The result of Decrypt becomes the encryption flag.
        isEncrypted = Security.Decrypt(ref encryptionPassword);
        // The catalog must exist before LoadVersion, because ReadVersion consults its /Version
        // entry.
        SetCatalog(CreateCatalog());
        LoadVersion();
        LoadTaggedFlag();
    }

    private void LoadTaggedFlag()
    {
        // Copies /MarkInfo /Marked into the file structure's tagged flag. Without that entry the
        // flag keeps its current value.
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetItem(PdfDictionary.MarkInfoKey) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfDictionary.MarkedKey))
        {
            PrimitiveState marked = markInfo.GetItem(PdfDictionary.MarkedKey) as PrimitiveState;
            FileStructure.TaggedPdf = marked.Enabled;
        }
    }

    private void LoadVersion()
    {
        // LoadFile is raised only while the version is read at load time, and ReadVersion(true)
        // may also turn off incremental update.
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the PDF version from the file header and the catalog.
    /// </summary>
    private PdfVersion ReadVersion(bool updateStructure)
    {
        // The default of 1.5 is returned when the header does not match or its version text is not
        // recognized.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReaderStream reader = new PdfReaderStream(sourceStream);
        reader.Seek(0L);
        string str = reader.ReadString();
        string headerPdfDesc = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(PdfDictionary.VersionKey))
        {
            PdfObject2 value = Catalog.GetItem(PdfDictionary.VersionKey);
            if (value is PdfReference)
                value = (value as PdfReference).GetObject();
            headerPdfDesc = string.Concat(PdfConstants.PdfVersionHeader, (value as PdfName).GetValue());
        }

        // The first string read must start with the version header. The string read after it is
        // the one compared against each header-plus-version text.
        if (!str.StartsWith(PdfConstants.PdfVersionHeader))
            return version;

        str = reader.ReadString();
        if (str == null)
            return version;

        // A catalog /Version that compares greater than the header wins. For example, a 1.4 header
        // with a catalog /Version of 1.7 gives 1.7.
        if (headerPdfDesc != string.Empty && string.Compare(str, headerPdfDesc) < 0)
            str = headerPdfDesc;

        if (str == $"{PdfConstants.PdfVersionHeader}{PdfVersion.Version1_0.GetDescription()}")
        {
            version = PdfVersion.Version1_0;
        }
        else if (str == $"{PdfConstants.PdfVersionHeader}{PdfVersion.Version1_1.GetDescription()}")
        {
            version = PdfVersion.Version1_1;
        }
        else if (str == $"{PdfConstants.PdfVersionHeader}{PdfVersion.Version1_2.GetDescription()}")
        {
            version = PdfVersion.Version1_2;
            // Only version 1.2, and only during loading, turns off incremental update. The check
            // made by Save passes false and changes nothing.
            if (updateStructure)
                FileStructure.IncrementalUpdate = false;
        }
        else if (str == $"{PdfConstants.PdfVersionHeader}{PdfVersion.Version1_3.GetDescription()}")
        {
            version = PdfVersion.Version1_3;
        }
        else if (str == $"{PdfConstants.PdfVersionHeader}{PdfVersion.Version1_4.GetDescription()}")
        {
            version = PdfVersion.Version1_4;
        }
        else if (str == $"{PdfConstants.PdfVersionHeader}{PdfVersion.Version1_5.GetDescription()}")
        {
            version = PdfVersion.Version1_5;
        }
        else if (str == $"{PdfConstants.PdfVersionHeader}{PdfVersion.Version1_6.GetDescription()}")
        {
            version = PdfVersion.Version1_6;
        }
        else if (str == $"{PdfConstants.PdfVersionHeader}{PdfVersion.Version1_7.GetDescription()}")
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private DocumentCatalog CreateCatalog()
    {
        // Wraps the raw catalog dictionary and replaces it in the object table, so references to
        // the catalog resolve to the wrapper. Modification flags are checked on the wrapper.
        DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.GetCatalogDictionary());
        PdfObjects.ReplaceObject(CrossTable.GetCatalogDictionary(), catalog);
        CheckModifications(catalog);
        return catalog;
    }

    /// <summary>
    /// Marks the document as modified when the catalog holds permissions or signature data.
    /// </summary>
    private void CheckModifications(PdfDictionary catalog)
    {
        // A referenced Perms dictionary marks the document modified only for DocMDP. A direct one
        // marks it for DocMDP or UR3.
        if (catalog.ContainsKey(PdfDictionary.PermsKey))
        {
            if (catalog.GetItem(PdfDictionary.PermsKey) is PdfReference)
            {
                PdfReference reference = catalog.GetItem(PdfDictionary.PermsKey) as PdfReference;
                PdfDictionary permissions = reference.GetObject() as PdfDictionary;
                if (permissions != null && permissions.ContainsKey(PdfDictionary.DocMdpKey))
                    SetModified(true);
            }
            else if (catalog.GetItem(PdfDictionary.PermsKey) is PdfDictionary)
            {
                PdfDictionary permissions = catalog.GetItem(PdfDictionary.PermsKey) as PdfDictionary;
                if (permissions.ContainsKey(PdfDictionary.DocMdpKey))
                    SetModified(true);
                else if (permissions.ContainsKey(PdfDictionary.UR3Key))
                    SetModified(true);
            }
        }

        // The AcroForm check runs only when permissions did not already mark the document.
        // SigFlags or XFA then mark it, whether the form is direct or referenced.
        if (GetModified() || !catalog.ContainsKey(PdfDictionary.AcroFormKey))
            return;

        if (catalog.GetItem(PdfDictionary.AcroFormKey) is PdfReference)
        {
            PdfReference reference = catalog.GetItem(PdfDictionary.AcroFormKey) as PdfReference;
            PdfDictionary form = reference.GetObject() as PdfDictionary;
            if (form != null && (form.ContainsKey(PdfDictionary.SigFlagsKey) || form.ContainsKey(PdfDictionary.XfaKey)))
                SetModified(true);
        }
        else if (catalog.GetItem(PdfDictionary.AcroFormKey) is PdfDictionary)
        {
            PdfDictionary form = catalog.GetItem(PdfDictionary.AcroFormKey) as PdfDictionary;
            if (form.ContainsKey(PdfDictionary.SigFlagsKey) || form.ContainsKey(PdfDictionary.XfaKey))
                SetModified(true);
        }
    }

    internal PdfDictionary GetPageTreeRoot()
    {
        DocumentCatalog catalog = Catalog;
        // Returns the dereferenced AcroForm dictionary, or null when the catalog has none. A form
        // with no Fields entry is still returned.
        PdfDictionary form = ObjectResolver2.Dereference(catalog.GetItem(PdfDictionary.AcroFormKey)) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (form != null && form.ContainsKey(PdfDictionary.FieldsKey))
            fields = form.GetItem(PdfDictionary.FieldsKey) as PdfArray;

        if (catalog.ContainsKey(PdfDictionary.AcroFormKey) && fields.GetCount() == 0)
            form = ObjectResolver2.Dereference(catalog.GetItem(PdfDictionary.AcroFormKey)) as PdfDictionary;
        return form;
    }

    private PdfDictionary GetNamesDictionary()
    {
        DocumentCatalog catalog = Catalog;
        // Null when the catalog has no Names entry or it does not resolve to a dictionary.
        return ObjectResolver2.Dereference(catalog.GetItem(PdfDictionary.NamesKey)) as PdfDictionary;
    }

    private void WriteDocument(ParseContext context)
    {
        context.SetDocument(this);
        // Page labels are rebuilt before the cross table is saved, so they are written with this
        // save. The saved event is raised afterwards with the same context.
        if (pageNumbersChanged)
            RebuildPageTree();
        CrossTable.Save(context);
        ContextEventArgs args = new ContextEventArgs(context);
        OnDocumentSaved(args);
    }

    private void CopySource(ParseContext context)
    {
        // Writes the whole original file into the output first, so an incremental save appends
        // after the unchanged bytes and existing signature byte ranges still cover the same data.
        long length = sourceStream.Length;
        byte[] data = new byte[length];
        sourceStream.Position = 0;
        sourceStream.Read(data, 0, (int)length);
        context.Write(data);
    }

    #endregion
}
