/*
 * Loads an existing PDF from a file, byte array or stream by copying it into an in-memory stream
 * with trailing zero bytes trimmed, then building the cross-reference resolver, decrypting,
 * wrapping the catalog and reading Info, version and MarkInfo in that order. Form, attachments,
 * bookmarks, document information and conformance are built lazily on first access and cached in
 * fields, mostly by wrapping the catalog entries that already exist or creating and registering
 * new ones. Saving either appends an incremental update after the original bytes or rewrites
 * everything through a temporary resolver. Signature helpers locate signature fields by name and
 * check their byte ranges against the loaded stream, and Dispose releases page renderers and, for
 * documents the class opened itself, the stream.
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
/// A PDF document loaded from an existing file, byte array or stream.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Password passed to the security handler in DecryptDocument; it must be set before Initialize
    /// runs, and a null value is treated there as the empty string.
    /// </summary>
    internal string password;
    /// <summary>
    /// The in-memory copy produced by Preprocess, not the caller's stream; all reads, signature
    /// checks and incremental saves use it.
    /// </summary>
    internal Stream stream;
    /// <summary>
    /// True only when the trailer has an Encrypt dictionary and authentication succeeded.
    /// </summary>
    internal bool isEncrypted;
    /// <summary>
    /// Cached form wrapper; null until the Form getter, BuildFormWidgets or ImportPageWidgetFields
    /// creates it.
    /// </summary>
    internal PdfFormWidget formWidget;
    /// <summary>
    /// Set once the Form getter has tried importing fields from page annotations, so that scan runs
    /// at most once per document.
    /// </summary>
    internal bool formModified;
    internal PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Controls whether Dispose closes the stream; every public constructor except the
    /// stream-and-password one sets it.
    /// </summary>
    internal bool isNewDocument;
    internal bool isDisposed;
    internal PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the full-rewrite branch of Encrypt.
    /// </summary>
    internal MemoryStream memoryBuffer;
    internal PdfColorSpace colorSpace;
    internal PdfAttachmentCollection attachments;
    internal string sourcePath;
    internal PdfPageNumber pageNumber;
    internal PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the PageNumber setter; makes WriteDocument rebuild the PageLabels tree.
    /// </summary>
    internal bool pageNumbersChanged;
    /// <summary>
    /// Set while loading when the catalog holds outlines with entries or an AcroForm with Fields or
    /// XFA.
    /// </summary>
    internal bool flushPending;
    internal string filePath;
    /// <summary>
    /// None means not yet detected; the Conformance getter rescans on every access while it stays
    /// None.
    /// </summary>
    internal PdfConformanceLevel conformance;
    /// <summary>
    /// When true, the Form getter creates an empty AcroForm if the catalog has none.
    /// </summary>
    internal bool hasSignatures;
    internal PdfXmpWriter xmpWriter;

    #endregion

    #region Properties

    internal bool IsFlushPending()
    {
        return flushPending;
    }

    internal void SetFlushPending(bool value)
    {
        flushPending = value;
    }

    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        // The setter does not store value in pageNumber. Each assignment appends another entry to
        // pageNumbers, and BuildPageTree later reads those entries by the index of the root Pages
        // kids.
        set
        {
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    internal string GetSourcePath()
    {
        return sourcePath;
    }

    internal void SetSourcePath(string value)
    {
        sourcePath = value;
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // With a Names dictionary present the existing embedded files are wrapped; otherwise
            // CreateAttachments adds a new Names dictionary to the catalog.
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
                    Catalog.RegisterWrapper(attachments);
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        // Only RGB, CMYK and GrayScale are kept; any other stored or assigned value is reported
        // and stored as RGB.
        get
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
                return colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool GetHasSignatures()
    {
        return hasSignatures;
    }

    public void SetHasSignatures(bool value)
    {
        hasSignatures = value;
    }

    public override PdfForm Form
    {
        // Tried in order: wrap an existing AcroForm (or Form) dictionary, create an empty one when
        // hasSignatures is set, and finally collect fields from page widget annotations. The
        // result can still be null when none of these apply.
        get
        {
            if (formWidget == null)
            {
                PdfDictionary formDictionary = GetSignatureDictionary();
                if (formDictionary == null)
                {
                    if (GetHasSignatures())
                    {
                        formWidget = new PdfFormWidget(CrossTable);
                        // The new form is linked into the catalog under AcroForm, so it is written
                        // out with the document.
                        Catalog.SetItem("AcroForm", new PdfReference(formWidget));
                        Catalog.RegisterWrapper(formWidget);
                    }
                }
                else
                {
                    formWidget = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.RegisterWrapper(formWidget);
                    // Widget annotations are loaded on every page widget so that their fields are
                    // tied to the form just wrapped.
                    if (!PdfPageBase.IsWidgetLoadingDisabled)
                    {
                        for (int i = 0; i < (formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages[i] is PdfPageWidget)
                                ((formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget).LoadAnnotations();
                        }
                    }
                }

                // Reached only when no form dictionary exists and hasSignatures is false;
                // formModified makes this fallback run a single time.
                if (formWidget == null && !formModified)
                {
                    formModified = true;
                    ImportPageWidgetFields();
                }
            }
            return formWidget;
        }
    }

    /// <summary>
    /// Field detection on pages without an AcroForm. A throwaway form does the conversion of each
    /// terminal annotation dictionary into a field. The real formWidget is created only when the
    /// first annotation yields a field, so a document whose annotations are not fields keeps a null
    /// form. The form built here is registered as a wrapper but is not set as the catalog's
    /// AcroForm entry.
    /// </summary>
    private void ImportPageWidgetFields()
    {
        PdfFormWidget tempForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.IsWidgetLoadingDisabled)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
                continue;
            PdfPageWidget pageWidget = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in pageWidget.TerminalAnnotation)
            {
                field = tempForm.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;
                // Created lazily so pages with no field annotations leave formWidget null.
                if (formWidget == null)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.RegisterWrapper(formWidget);
                }
                // Both the raw annotation dictionary and the built field are recorded, keeping
                // TerminalFields and FieldsWidget aligned by position.
                formWidget.TerminalFields.Add(annotation);
                formWidget.FieldsWidget.Add(field);
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                // An existing Outlines tree is wrapped and initialized from the file; otherwise
                // CreateBookmarks adds a new Outlines entry to the catalog.
                if (Catalog.ContainsKey("Outlines"))
                {
                    PdfDictionary outlines = PdfObjectResolver.Dereference(Catalog.Get("Outlines")) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.Initialize();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    internal PdfXmpWriter GetXmpWriter()
    {
        // Created on first request and reused afterwards.
        if (xmpWriter == null)
            xmpWriter = new PdfXmpWriter(this);
        return xmpWriter;
    }

    public override PdfConformanceLevel Conformance
    {
        get
        {
            // Detection runs in two stages: the OutputIntents array first, then the XMP pdfaid
            // properties. The XMP stage runs when there is no OutputIntents array or when an
            // intent reported PDF/A-1b. If that XMP scan finds no pdfaid match, the level is reset
            // to None, even when an output intent had already suggested PDF/A-1b.
            if (conformance == PdfConformanceLevel.None)
            {
                PdfArray arry = Catalog.Get("OutputIntents") as PdfArray;
                if (arry != null)
                {
                    for (int i = 0; i < arry.GetCount(); i++)
                    {
                        PdfDictionary dic4 = arry.Get(i) as PdfDictionary;
                        if (dic4 == null)
                            continue;
                        PdfName subtype = dic4.Get("S") as PdfName;
                        // An intent with subtype GTS_PDFA1 marks PDF/A-1b and stops the scan.
                        if (subtype.GetValue() == "GTS_PDFA1")
                        {
                            conformance = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        // PDF/X-1a:2001 needs both a GTS_PDFX intent and the matching
                        // GTS_PDFXVersion string in the Info dictionary.
                        if (subtype.GetValue() == "GTS_PDFX"
                            && DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion")
                            && (DocumentInformation.Dictionary.Get("GTS_PDFXVersion") as PdfString).GetValue() == "PDF/X-1a:2001")
                        {
                            conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }

                // This is a non-short-circuit OR; both comparisons are evaluated, which has no
                // effect here because neither has side effects.
                if (arry == null | conformance == PdfConformanceLevel.Pdf_A1B)
                {
                    string key = "pdfaid:part";
                    string nom = "pdfaid:conformance";
                    XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool isEdited = false;
                    // Travel each child node
                    foreach (XmlNode xmlChild in root.ChildNodes)
                    {
                        foreach (XmlNode node in xmlChild.ChildNodes)
                        {
                            // pdfaid values may be written either as attributes of a description
                            // node or as child elements; the attribute form is checked first.
                            XmlAttribute att = node.Attributes[key];
                            XmlAttribute att2 = node.Attributes[nom];
                            // Part "1" with conformance "B" given as attributes means PDF/A-1b.
                            if (att != null && att2 != null && att.Value == "1" && att2.Value == "B")
                            {
                                conformance = PdfConformanceLevel.Pdf_A1B;
                                isEdited = true;
                                break;
                            }
                            // Nodes whose content never mentions pdfaid are skipped before the
                            // element lookups.
                            if (!node.InnerXml.Contains("pdfaid"))
                                continue;
                            if (node[key] != null && node[key].InnerText == "1"
                                && node[nom] != null && node[nom].InnerText == "B")
                            {
                                conformance = PdfConformanceLevel.Pdf_A1B;
                                isEdited = true;
                                break;
                            }
                            // Part "1" with conformance "A" given as child elements means
                            // PDF/A-1a; the attribute form only recognizes level B.
                            if (node[key] != null && node[key].InnerText == "1"
                                && node[nom] != null && node[nom].InnerText == "A")
                            {
                                conformance = PdfConformanceLevel.Pdf_A1A;
                                isEdited = true;
                                break;
                            }
                        }
                        // The break above leaves only the inner loop, so this flag ends the outer
                        // loop too.
                        if (isEdited)
                            break;
                    }

                    if (isEdited == false)
                        conformance = PdfConformanceLevel.None;
                }
            }
            return conformance;
        }
        // An assigned value other than None is returned as is, without detection.
        set { conformance = value; }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    #endregion

    #region Construction /destruction

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"></see> class.
    /// </summary>
    /// <param name="fileName"></param>
    public PdfFileDocument(string fileName) : this(OpenFile(fileName), true)
    {
        isNewDocument = true;
        filePath = fileName;
    }

    /// <summary>
    /// The password is stored before Initialize so DecryptDocument can authenticate with it.
    /// </summary>
    public PdfFileDocument(string fileName, string password) : this(OpenFile(fileName), password, true)
    {
        isNewDocument = true;
        // Stores the password value in sourcePath.
        SetSourcePath(password);
        filePath = fileName;
    }

    /// <summary>
    /// The byte array is wrapped in a MemoryStream, and that wrapper is closed after being copied.
    /// </summary>
    public PdfFileDocument(byte[] bytes) : this(CreateStream(bytes), true)
    {
        isNewDocument = true;
    }

    public PdfFileDocument(byte[] bytes, string password) : this(CreateStream(bytes), password)
    {
        SetSourcePath(password);
        isNewDocument = true;
    }

    /// <summary>
    /// Preprocess copies the whole input, so the caller's stream can be closed right away when
    /// requiredClosing is true. Initialize then works only on the copy.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool requiredClosing)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream modifiedStream = Preprocess(stream);
        if (requiredClosing)
            stream.Close();
        Initialize(modifiedStream);
    }

    /// <summary>
    /// Same as the two-argument form, except password is set before Initialize so decryption can
    /// use it.
    /// </summary>
    internal PdfFileDocument(Stream stream, string password, bool requiredClosing)
    {
        memoryBuffer = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream modifiedStream = Preprocess(stream);
        if (requiredClosing)
            stream.Close();
        this.password = password;
        Initialize(modifiedStream);
    }

    /// <summary>
    /// The caller's stream is copied but left open, because the caller still owns it.
    /// </summary>
    public PdfFileDocument(Stream inputStream)
    {
        memoryBuffer = new MemoryStream();
        if (inputStream == null)
            throw new ArgumentNullException("stream");
        Stream modifiedStream = Preprocess(inputStream);
        Initialize(modifiedStream);
        isNewDocument = true;
    }

    /// <summary>
    /// Null is rejected for both arguments here; other constructors accept a missing password and
    /// DecryptDocument then uses the empty string.
    /// </summary>
    public PdfFileDocument(Stream inputStream, string password)
    {
        memoryBuffer = new MemoryStream();
        if (inputStream == null)
        {
            throw new ArgumentNullException("inputStream");
        }
        if (password == null)
            throw new ArgumentNullException("inputStream");
        this.password = password;
        Stream modifiedStream = Preprocess(inputStream);
        Initialize(modifiedStream);
    }

    /// <summary>
    /// The finalizer passes false so Dispose skips page renderers, which may already have been
    /// finalized.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Throws for a null name or a missing file. Files with the ReadOnly attribute are opened with
    /// OpenRead. Other files are first opened for reading with FileShare.Read, and if that throws
    /// an IOException, OpenRead is tried instead.
    /// </summary>
    private static Stream OpenFile(string filename)
    {
        if (filename == null)
            throw new System.ArgumentNullException("fileName");

        if (!System.IO.File.Exists(filename))
            throw new ArgumentException("Invalid argument.", "fileName");

        FileInfo fileInfo = new FileInfo(filename);

        bool isWriteOperationRequired = (fileInfo.Attributes & FileAttributes.ReadOnly) == 0;
        if (!isWriteOperationRequired)
        {
            return fileInfo.OpenRead();
        }

        try
        {
            return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return fileInfo.OpenRead();
        }
    }

    private static Stream CreateStream(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new System.ArgumentNullException("bytes");
        }
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Requires a writable document stream. It uses the same test as Save to choose between writing
    /// into the document stream itself and saving into memoryBuffer.
    /// </summary>
    public void Encrypt()
    {
        stream.Position = 0;
        if (!stream.CanWrite)
            throw new PdfException("The document stream is not writable.");

        using (PdfWriter writer = new PdfWriter(stream))
        {
            if (Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && stream.CanWrite)
            {
                writer.SetPosition(0);
                Save(stream);
            }
            else
            {
                Save(memoryBuffer);
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The file at filePath is opened for writing without truncation, and the bytes
                    // of the document stream are written over it from the start.
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                    {
                        int length = (int)stream.Length;
                        stream.Position = 0;
                        byte[] data = new byte[length];
                        stream.Read(data, 0, length);
                        fileStream.Write(data, 0, length);
                        fileStream.Flush();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates an empty AcroForm, links it into the catalog and registers it; it does nothing when
    /// a form already exists.
    /// </summary>
    public void BuildFormWidgets()
    {
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetItem("AcroForm", new PdfReference(formWidget));
            Catalog.RegisterWrapper(formWidget);
        }
    }

    #region Signatures

    /// <summary>
    /// Finds the signature field by signature name or T title, resolves its V dictionary and
    /// verifies the bytes its ByteRange covers. A field without a V dictionary yields false. Any
    /// exception raised during the check, including an invalid byte range, is rethrown as an
    /// ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("signatureName");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            // A form that exists but holds no fields is reported as an error instead of a missing
            // signature.
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("The document has no form fields.");
        }

        PdfSignatureFieldWidget field = FindSignatureWidget(form, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format("The signature {0} was not found.", signatureName));

        PdfDictionary fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.Get("V") is PdfReference)
                signature = (fieldDictionary.Get("V") as PdfReference).GetObject() as PdfDictionary;
            else
                signature = fieldDictionary.Get("V") as PdfDictionary;

            if (signature == null)
            {
                result = false;
            }
            else
            {
                PdfArray byteRange = signature.Get("ByteRange") as PdfArray;
                byte[] data = BuildByteRangeData(byteRange);
                bool isValid = PdfFilterDecoder.Create(signature).Verify(data);
                if (isValid)
                {
                    // A valid signature must also reach the end of the stream. For ByteRange [0,
                    // 100, 200, 50] the covered end is 200 + 50 = 250. A 250-byte stream passes,
                    // while a 300-byte stream, which has bytes after the signed area, yields
                    // false.
                    int coveredLength = 0;
                    if (byteRange.GetCount() >= 2)
                    {
                        int start = (byteRange.Get(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                        int length = (byteRange.Get(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                        coveredLength = start + length;
                    }
                    if (stream.Length != coveredLength)
                        isValid = false;
                }
                result = isValid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("The signature {0} could not be verified.", signatureName));
        }
        return result;
    }

    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field whose signature name or T entry equals signatureName; the
    /// signature name is checked first. Returns null when no field matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureWidget(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;
            if (dictionary == null || dictionary.Get("T") == null)
                continue;
            if ((dictionary.Get("T") as PdfString).GetValue() == signatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Detects certification (DocMDP) in two places: a signature field whose Reference array has a
    /// TransformMethod of DocMDP, or a DocMDP entry in the catalog Perms dictionary. It returns
    /// true on the first DocMDP reference found. It throws when a form exists but has no fields.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("The document has no form fields.");
        }

        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            // Fields without a Reference array cannot carry a DocMDP transform and are skipped.
            if (!dictionary.ContainsKey("Reference"))
                continue;
            PdfArray references = PdfObjectResolver.Dereference(dictionary.Get("Reference")) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey("TransformMethod")
                    && (PdfObjectResolver.Dereference(reference.Get("TransformMethod")) as PdfString).GetValue() == "DocMDP")
                {
                    return true;
                }
            }
        }

        // When no field carries DocMDP, the catalog Perms dictionary is checked next.
        PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.Get("Perms")) as PdfDictionary;
        if (permissions == null)
            return false;
        if (!permissions.ContainsKey("DocMDP"))
            return false;
        return true;
    }

    /// <summary>
    /// Removes every signature field whose Reference array names the DocMDP transform, then deletes
    /// the DocMDP entry from Perms. It uses the same search as HasSignatures.
    /// </summary>
    internal void RemoveInvalidSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("The document has no form fields.");
        }

        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey("Reference"))
                continue;
            PdfArray references = PdfObjectResolver.Dereference(dictionary.Get("Reference")) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey("TransformMethod")
                    && (PdfObjectResolver.Dereference(reference.Get("TransformMethod")) as PdfString).GetValue() == "DocMDP")
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.Get("Perms")) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey("DocMDP"))
            permissions.Remove("DocMDP");
    }

    /// <summary>
    /// Returns null when the signature is not found, when Contents is a stream object, or when
    /// decoding throws. Otherwise it returns the decoded signature data.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        PdfDictionary signature = FindSignatureField(signatureName);
        if (signature == null)
            return null;
        byte[] data;
        try
        {
            PdfObject contents = signature.Get("Contents");
            if (contents is PdfStreamObject)
                data = null;
            else
                data = PdfFilterDecoder.Create(signature).Decode();
        }
        catch
        {
            return null;
        }
        return data;
    }

    /// <summary>
    /// Returns the raw bytes of the Contents string. Unlike GetSignatureBytes, a failure to read
    /// them throws instead of returning null.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        PdfDictionary signature = FindSignatureField(signatureName);
        if (signature == null)
            return null;
        byte[] data;
        try
        {
            data = (signature.Get("Contents") as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format("The contents of signature {0} could not be read.", signatureName));
        }
        return data;
    }

    /// <summary>
    /// Matches by T title only and returns the V value, resolving it when it is a reference.
    /// Returns null when no title matches. Empty or null names are rejected.
    /// </summary>
    internal PdfDictionary FindSignatureField(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("signatureName");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
                throw new ApplicationException("The document has no form fields.");
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.Get("T") == null)
                continue;
            if ((dictionary.Get("T") as PdfString).GetValue() != signatureName)
                continue;
            if (dictionary.Get("V") is PdfReference)
                return (dictionary.Get("V") as PdfReference).GetObject() as PdfDictionary;
            return dictionary.Get("V") as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Collects the bytes covered by a signature's ByteRange, given as pairs of start and length.
    /// Each pair is checked to lie inside the stream, and the total length must not exceed the
    /// stream length. An odd trailing element is ignored because the loops stop at GetCount() / 2.
    /// </summary>
    private byte[] BuildByteRangeData(PdfArray byteRange)
    {
        long streamLength = stream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int rangeStart = (byteRange.Get(i * 2) as PdfNumber).GetIntValue();
            int rangeLength = (byteRange.Get(i * 2 + 1) as PdfNumber).GetIntValue();
            // The sum uses long so that a start and length near int.MaxValue cannot wrap around
            // and slip past the bounds check.
            if (rangeStart < 0 || rangeLength < 0 || (long)rangeStart + rangeLength > streamLength)
                throw new PdfException("The signature byte range is invalid.");
            length += rangeLength;
        }
        if (length > streamLength)
            throw new PdfException("The signature byte range is invalid.");

        // Example: [0, 100, 200, 50] on a 250-byte stream passes both checks and gives a 150-byte
        // buffer.
        byte[] byteArray = new byte[(int)length];
        int newPosition = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int position = (byteRange.Get(i * 2) as PdfNumber).GetIntValue();
            int buffferLength = (byteRange.Get(i * 2 + 1) as PdfNumber).GetIntValue();
            ReadRaw(byteArray, position, newPosition, buffferLength);
            newPosition = buffferLength;
        }
        return byteArray;
    }

    /// <summary>
    /// The stream position is restored after reading so other code sharing the stream keeps its
    /// place; the return value is the byte count Stream.Read reported.
    /// </summary>
    private int ReadRaw(byte[] buffer, int position, int offset, int length)
    {
        long initialPosition = stream.Position;
        stream.Seek(position, SeekOrigin.Begin);
        int data = stream.Read(buffer, offset, length);
        stream.Seek(initialPosition, SeekOrigin.Begin);
        return data;
    }

    #endregion

    /// <summary>
    /// Replaces any cached collection with an empty one and ties it to a newly created Names
    /// dictionary as the embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// The new outline root is referenced from the catalog, so it is written with the document.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem("Outlines", new PdfReference(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// The incremental path applies only when encryption is neither switched on or off nor changed,
    /// IncrementalUpdate is set, and the file's version equals the target version. That path copies
    /// the original bytes and appends the changes. Otherwise a fresh resolver built from the
    /// current object table and Encrypt dictionary writes the whole document.
    /// </summary>
    public override void Save(Stream stream)
    {
        PdfObjectResolver backupTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareSave();
            if (Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version)
            {
                CopyOriginal(writer);
                WriteDocument(writer);
            }
            else
            {
                backupTable = CrossTable;
                SetCrossTable(new PdfObjectResolver(backupTable.GetObjectTable(), backupTable.GetEncryptDictionary()));
                CrossTable.PrepareForSave(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // Restored in finally so the document keeps its loaded resolver even when
                    // writing throws.
                    SetCrossTable(backupTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // An empty list leaves the form untouched, so no AcroForm is created.
        if (fields.Count > 0)
        {
            if (Form == null)
                BuildFormWidgets();

            for (int i = 0; i < fields.Count; i++)
            {
                PdfField field = fields[i];
                Form.Fields.Add(field, page);
            }
        }
    }

    /// <summary>
    /// Delegates to the page collection, which imports the page together with the given
    /// annotations.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
    {
        PdfPageBase clonedPage = Pages.ImportPage(document, page, annotations);
        return clonedPage;
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Built once from the trailer's Info dictionary, or taken from the base class when the
            // trailer has none.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary infoDictionary = PdfObjectResolver.Dereference(trailer.Get("Info")) as PdfDictionary;
                if (infoDictionary == null)
                    documentInformation = base.DocumentInformation;
                else
                    documentInformation = new PdfDocumentInformation(infoDictionary, Catalog);
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Unlike the Form property, this creates an empty AcroForm when none can be found or imported.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            BuildFormWidgets();
        return Form;
    }

    #region IDisposable Members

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
    /// isDisposed is set first, so repeated calls, and the finalizer after a manual Dispose, do
    /// nothing. Page renderers are released only on explicit disposal. The stream is closed only
    /// for documents whose constructor set isNewDocument; it is dropped in every case.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
            return;
        isDisposed = true;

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

        if (isNewDocument && stream != null)
        {
            stream.Close();
            stream.Dispose();
        }
        stream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    #endregion

    /// <summary>
    /// Close PdfDocument
    /// <param name="saveForms">Determines whether forms will be saved.</param>
    /// </summary>
    public override void Close(bool saveForms)
    {
        // Sections are cleared before the base close runs; Dispose afterwards releases the
        // renderers and the stream.
        m_sections = null;
        base.Close(saveForms);
        Dispose();
    }

    #region ICloneable Members

    /// <summary>
    /// Creates a copy of current object. 
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>A new object that is a copy of this instance.</returns>
    public override object Clone()
    {
        // MemberwiseClone is shallow, so the copy shares the stream, catalog, resolver and cached
        // wrappers with this instance.
        return MemberwiseClone();
    }

    #endregion

    /// <summary>
    /// Rebuilds the catalog PageLabels tree from pageNumbers, one label per kid of the root Pages
    /// node. Each kid is expected to be an intermediate node with its own Kids array. Any existing
    /// Nums array is replaced.
    /// </summary>
    internal void BuildPageTree()
    {
        PdfDictionary labels = Catalog.Get("PageLabels") as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetProperty("PageLabels", labels);
        }

        PdfArray nums = new PdfArray();
        labels.SetProperty("Nums", nums);
        PdfObject pagesObject = Catalog.Get("Pages");
        PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        PdfArray kids = pages.Get("Kids") as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            // A null entry gets a default page number, so every kid still receives a label.
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();
            // Nums holds pairs of starting page index and label. For kids with 3 and 2 pages it
            // becomes [0, label0, 3, label1].
            nums.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.Get(i) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.Get("Kids") as PdfArray;
            pageIndex += kidPages.GetCount();
            nums.Add(((PdfObjectWrapper)number).GetElement());
        }
    }

    #endregion

    #region FileDocument

    /// <summary>
    /// The order of steps matters. The resolver must be set before DecryptDocument reads the
    /// Encrypt dictionary and trailer. ProcessInformation needs both isEncrypted and Catalog, and
    /// ProcessVersion reads the catalog Version entry.
    /// </summary>
    private void Initialize(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException("Invalid argument.", "stream");

        this.stream = stream;
        PdfTrailer trailer = new PdfTrailer();
        SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(stream, this);
        // When the cross-reference data did not load, entries are read from the stream by the
        // object stream reader and merged in.
        if (!crossTable.GetCrossReference().IsLoaded)
        {
            PdfObjectStreamReader reader = new PdfObjectStreamReader(stream, crossTable.GetCrossReference());
            Dictionary<long, PdfXrefEntry> entries = reader.ReadEntries();
            crossTable.GetCrossReference().Merge(entries, crossTable);
        }

        SetCrossTable(crossTable);
        isEncrypted = DecryptDocument();
        SetCatalog(CreateCatalog());
        ProcessInformation();
        ProcessVersion();
        ProcessMarkInfo();
    }

    private void ProcessMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().Get("MarkInfo") as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey("Marked"))
        {
            PdfBoolean marked = markInfo.Get("Marked") as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void ProcessVersion()
    {
        // LoadFile is set only while the version is read and then cleared again.
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to 1.5 when the header does not start with "%PDF-", when no further token follows,
    /// or when the token matches no case. A catalog Version entry wins when its "%PDF-" form sorts
    /// before the header token. With updateStructure true, a 1.2 file also turns off incremental
    /// update.
    /// </summary>
    private PdfVersion ReadVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(stream);
        reader.SetPosition(0);
        string head = reader.ReadToken();
        string indtr = string.Empty;
        if (Catalog != null && Catalog.ContainsKey("Version"))
        {
            PdfObject xmp = Catalog.Get("Version");
            if (xmp is PdfReference)
            {
                xmp = (xmp as PdfReference).GetObject();
            }
            indtr = string.Concat("%PDF-", (xmp as PdfName).GetValue());
        }

        if (!head.StartsWith("%PDF-"))
            return version;
        head = reader.ReadToken();
        if (head == null)
            return version;

        if (indtr != string.Empty)
        {
            // Compare here is culture-sensitive, not ordinal. Example: header "%PDF-1.4" against
            // catalog /Version /1.7 gives "%PDF-1.7".
            int number = String.Compare(head, indtr);
            if (number < 0)
            {
                head = indtr;
            }
        }

        switch (head)
        {
            case "%PDF-1.0":
                version = PdfVersion.Version1_0;
                break;
            case "%PDF-1.1":
                version = PdfVersion.Version1_1;
                break;
            case "%PDF-1.2":
                version = PdfVersion.Version1_2;
                if (updateStructure)
                    FileStructure.IncrementalUpdate = false;
                break;
            case "%PDF-1.3":
                version = PdfVersion.Version1_3;
                break;
            case "%PDF-1.4":
                version = PdfVersion.Version1_4;
                break;
            case "%PDF-1.5":
                version = PdfVersion.Version1_5;
                break;
            case "%PDF-1.6":
                version = PdfVersion.Version1_6;
                break;
            case "%PDF-1.7":
                version = PdfVersion.Version1_7;
                break;
        }
        return version;
    }

    /// <summary>
    /// The wrapper replaces the raw catalog dictionary in the object collection, so later lookups
    /// of that object find the wrapper.
    /// </summary>
    private PdfCrossReferenceTable CreateCatalog()
    {
        PdfCrossReferenceTable catalog = new PdfCrossReferenceTable(this, CrossTable.GetCatalogDictionary());
        PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
        CheckCatalogEntries(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets flushPending when the outlines have entries or an AcroForm holds Fields or XFA. A
    /// referenced outline counts only with a First entry, while a direct one counts with First or
    /// Count. Once flushPending is set, the AcroForm checks are skipped.
    /// </summary>
    private void CheckCatalogEntries(PdfDictionary catalog)
    {
        if (catalog.ContainsKey("Outlines"))
        {
            if (catalog.Get("Outlines") is PdfReference)
            {
                PdfReference reference = catalog.Get("Outlines") as PdfReference;
                PdfDictionary outlines = reference.GetObject() as PdfDictionary;
                if (outlines != null && outlines.ContainsKey("First"))
                    SetFlushPending(true);
            }
            else if (catalog.Get("Outlines") is PdfDictionary)
            {
                PdfDictionary outlines = catalog.Get("Outlines") as PdfDictionary;
                if (outlines.ContainsKey("First"))
                    SetFlushPending(true);
                else if (outlines.ContainsKey("Count"))
                    SetFlushPending(true);
            }
        }

        if (IsFlushPending() || !catalog.ContainsKey("AcroForm"))
            return;

        if (catalog.Get("AcroForm") is PdfReference)
        {
            PdfReference reference = catalog.Get("AcroForm") as PdfReference;
            PdfDictionary form = reference.GetObject() as PdfDictionary;
            if (form == null)
                return;
            if (form.ContainsKey("Fields"))
            {
                SetFlushPending(true);
                return;
            }
            if (form.ContainsKey("XFA"))
            {
                SetFlushPending(true);
                return;
            }
        }
        else if (catalog.Get("AcroForm") is PdfDictionary)
        {
            PdfDictionary form = catalog.Get("AcroForm") as PdfDictionary;
            if (form.ContainsKey("Fields"))
            {
                SetFlushPending(true);
                return;
            }
            if (form.ContainsKey("XFA"))
                SetFlushPending(true);
        }
    }

    /// <summary>
    /// A direct Info dictionary is wrapped in a new reference and registered in the object
    /// collection. For encrypted files that have XMP metadata, each Info entry that exists and
    /// differs from its XMP counterpart is overwritten. The dictionary is then replaced by the
    /// element of a PdfDocumentInformation wrapper.
    /// </summary>
    private void ProcessInformation()
    {
        PdfDictionary info = null;
        PdfObject infoObject = CrossTable.GetTrailer().Get("Info");
        if (infoObject != null)
        {
            if (infoObject is PdfReference)
            {
                info = PdfObjectResolver.Dereference(infoObject) as PdfDictionary;
            }
            else
            {
                PdfReference infoReference = new PdfReference(infoObject);
                info = PdfObjectResolver.Dereference(infoReference) as PdfDictionary;
                if (info != null)
                    CrossTable.GetObjectCollection().Register(info);
            }
        }

        if (info != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey("Producer") && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.Get("Producer") as PdfString).GetValue())
            {
                info.SetProperty("Producer", new PdfString(metadata.PDFSchema.GetProducer()));
            }

            // Author takes the first creator in the XMP Dublin Core creators list.
            if (info.ContainsKey("Author") && metadata.DublinCoreSchema.GetCreators().GetItems() != null
                && metadata.DublinCoreSchema.GetCreators().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreators().GetItems()[0] != (info.Get("Author") as PdfString).GetValue())
            {
                info.SetProperty("Author", new PdfString(metadata.DublinCoreSchema.GetCreators().GetItems()[0]));
            }

            if (info.ContainsKey("Title") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.Get("Title") as PdfString).GetValue())
            {
                info.SetProperty("Title", new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (info.ContainsKey("Creator") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.Get("Creator") as PdfString).GetValue())
            {
                info.SetProperty("Creator", new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey("CreationDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.Get("CreationDate") as PdfString).GetValue())
            {
                DateTime creationDate = metadata.BasicSchema.GetCreateDate();
                // The format gives "D:" followed by fourteen digits for year, month, day, hour,
                // minute and second.
                info.SetProperty("CreationDate", new PdfString(creationDate.ToString("D:yyyyMMddHHmmss")));
            }

            if (info.ContainsKey("ModDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.Get("ModDate") as PdfString).GetValue())
            {
                DateTime modificationDate = metadata.BasicSchema.GetModifyDate();
                info.SetProperty("ModDate", new PdfString(modificationDate.ToString("D:yyyyMMddHHmmss")));
            }
        }

        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((PdfObjectWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Returns false without an Encrypt dictionary. Otherwise it needs the trailer ID, whose first
    /// element identifies the file, and authenticates the password against it, throwing on failure.
    /// The handler is then installed both as the document security and as the resolver's encryptor.
    /// </summary>
    private bool DecryptDocument()
    {
        bool result = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encrypt = CrossTable.GetEncryptDictionary();
        if (encrypt == null)
            return result;

        if (password == null)
        {
            password = string.Empty;
        }

        PdfObject ids = trailer.Get("ID");
        if (ids == null)
            throw new PdfDocumentException("The document identifier is missing.");

        PdfArray idArray = ids as PdfArray;
        PdfString fileId = idArray.Get(0) as PdfString;
        result = true;
        PdfEncryptorState securityHandler = new PdfEncryptorState();
        // EncryptMetadata is applied before Load.
        if (encrypt.ContainsKey("EncryptMetadata"))
            securityHandler.SetEncryptMetadata((encrypt.Get("EncryptMetadata") as PdfBoolean).GetValue());
        securityHandler.Load(encrypt);
        if (!securityHandler.Authenticate(password, fileId))
            throw new PdfDocumentException("Cannot decrypt the document.");

        // Its modified flag is cleared.
        encrypt.SetModified(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = securityHandler;
        SetSecurity(security);
        CrossTable.SetEncryptor(securityHandler);
        return result;
    }

    /// <summary>
    /// Returns the AcroForm dictionary, except that a catalog Form entry is used instead when
    /// AcroForm is missing or its Fields array is empty. Example: an AcroForm with no Fields and a
    /// Form entry present resolves to Form.
    /// </summary>
    internal PdfDictionary GetSignatureDictionary()
    {
        PdfCrossReferenceTable catalog = Catalog;
        PdfDictionary form = PdfObjectResolver.Dereference(catalog.Get("AcroForm")) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (form != null && form.ContainsKey("Fields"))
            fields = form.Get("Fields") as PdfArray;
        if (catalog.ContainsKey("Form") && fields.GetCount() == 0)
            form = PdfObjectResolver.Dereference(catalog.Get("Form")) as PdfDictionary;
        return form;
    }

    private PdfDictionary GetNamesDictionary()
    {
        PdfCrossReferenceTable catalog = Catalog;
        PdfDictionary names = PdfObjectResolver.Dereference(catalog.Get("Names")) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// The page labels are rebuilt before the resolver writes its objects, so the new PageLabels
    /// tree is part of the output.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (pageNumbersChanged)
            BuildPageTree();
        CrossTable.Save(writer);
        PdfCatalogSetup catalogSetup = new PdfCatalogSetup(writer);
        SetCatalogSetup(catalogSetup);
    }

    /// <summary>
    /// Writing the original bytes first makes everything WriteDocument emits follow them as an
    /// appended update.
    /// </summary>
    private void CopyOriginal(PdfWriter writer)
    {
        long length = stream.Length;
        byte[] data = new byte[length];
        stream.Position = 0;
        stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Copies the whole input from position 0 into a new MemoryStream without the trailing zero
    /// bytes. For 10 bytes ending in two zeros the copy has 8 bytes, and all-zero input gives an
    /// empty stream.
    /// </summary>
    private Stream Preprocess(Stream inputStream)
    {
        byte[] data = new byte[inputStream.Length];
        inputStream.Position = 0;
        inputStream.Read(data, 0, data.Length);
        int end = data.Length - 1;
        while (end >= 0 && data[end] == 0)
            end--;

        byte[] trimmed = new byte[end + 1];
        Array.Copy(data, trimmed, end + 1);
        data = null;
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }

    #endregion
}
