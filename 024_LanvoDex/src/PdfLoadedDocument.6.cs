/*
 * Loads an existing PDF from a file path, a byte array or a readable, seekable stream, and
 * prepares it for editing and saving. Construction runs Load, which sets the source stream,
 * trailer, cross table, encryption, catalog, document information, version and mark info, in that
 * order, and every other member reads that state. Forms, attachments, bookmarks and the
 * conformance level are built lazily on first access and linked into the catalog. Save either
 * copies the original bytes and appends the changes, or rewrites everything through a temporary
 * cross table, and SaveToFile writes the result back into the source stream and file. Signature
 * helpers find signature fields by name in the form and read the signed byte ranges from the
 * source stream.
 */
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Disposal closes the source stream only when a constructor opened it (file path or byte array),
/// tracked by m_closeStream.
/// </summary>
internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true only by DetectCaching during load, when the catalog entries it inspects carry
    /// one of the keys it looks for.
    /// </summary>
    private bool m_isCached;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Filled by AddPageNumber. UpdatePageReferences indexes it by the position of each kid in the
    /// page tree root, so it needs an entry for every kid once m_hasPageNumbers is set.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Makes WriteDocument rebuild the page-label array before saving. Once set it stays true.
    /// </summary>
    private bool m_hasPageNumbers;
    /// <summary>
    /// Set after loading by the password constructors. CheckEncryption reads the base m_password
    /// instead, which the stream-and-password constructor assigns before Load.
    /// </summary>
    private string m_openPassword;
    private PdfAttachmentCollection m_attachments;
    private PdfColorSpace m_colorSpace;
    private PdfBookmarkCollection m_bookmarks;
    private PdfConformanceLevel m_conformanceLevel;
    private string m_fileName;
    /// <summary>
    /// True when this class created the source stream itself. Stream constructors leave it false,
    /// so ReleaseResources does not close a stream it does not own.
    /// </summary>
    private bool m_closeStream;
    /// <summary>
    /// An in-memory target created by both stream constructors before any validation. SaveToFile
    /// saves into it before writing to the source stream.
    /// </summary>
    private Stream m_saveStream;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Guards ReleaseResources so that Dispose, Close and the finalizer clean up only once, in
    /// whatever order they run.
    /// </summary>
    private bool m_disposed;

    internal bool IsCached
    {
        get => this.m_isCached;
        set => this.m_isCached = value;
    }

    public override PdfPageNumber CurrentPageNumber => this.m_pageNumber;

    /// <summary>
    /// Creates the collection on first use and turns on page-label rewriting for every later
    /// WriteDocument call.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber pageNumber)
    {
        if (this.m_pageNumbers == null)
            this.m_pageNumbers = new PdfPageNumberCollection();
        this.m_hasPageNumbers = true;
        this.m_pageNumbers.Add(pageNumber);
    }

    internal string Password
    {
        get => this.m_openPassword;
        set => this.m_openPassword = value;
    }

    /// <summary>
    /// Returns null when the catalog has no attachments dictionary. Because null is not cached,
    /// each such call looks the dictionary up again. On success the collection is registered with
    /// the catalog, so it is written on save.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (this.m_attachments == null)
            {
                PdfDictionaryObject attachmentsDictionary = this.GetAttachmentsDictionary();
                if (attachmentsDictionary != null)
                {
                    this.m_attachments = new PdfAttachmentCollection(attachmentsDictionary, this.CrossTable);
                    this.Catalog.SetAttachments(this.m_attachments);
                }
            }
            return this.m_attachments;
        }
    }

    /// <summary>
    /// Only RGB, GrayScale and CMYK are kept. Any other value is stored and reported as RGB, so
    /// setting another value and reading it back gives RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (this.m_colorSpace == PdfColorSpace.RGB || this.m_colorSpace == PdfColorSpace.GrayScale || this.m_colorSpace == PdfColorSpace.CMYK)
                return this.m_colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                this.m_colorSpace = value;
            }
            else
            {
                this.m_colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// Null when the catalog has no form dictionary. On the first successful load, unless
    /// SkipWidgetInitialization is set, every page of the owning document that is a PdfPageWidget
    /// gets its widgets initialized, so building the form costs one pass over all pages.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (this.m_form == null)
            {
                PdfDictionaryObject formDictionary = this.GetFormDictionary();
                if (formDictionary != null)
                {
                    this.m_form = new PdfFormWidget(formDictionary, this.CrossTable);
                    this.Catalog.SetForm(this.m_form);
                    if (!PdfPageBase.SkipWidgetInitialization)
                    {
                        for (int index = 0; index < (this.m_form.CrossTable.Document as PdfLoadedDocument).Pages.Count; ++index)
                        {
                            if ((this.m_form.CrossTable.Document as PdfLoadedDocument).Pages[index] is PdfPageWidget)
                                ((this.m_form.CrossTable.Document as PdfLoadedDocument).Pages[index] as PdfPageWidget).InitializeWidgets();
                        }
                    }
                }
            }
            return this.m_form;
        }
    }

    /// <summary>
    /// An existing outline found in the catalog is wrapped and initialized. Otherwise
    /// CreateBookmarks makes an empty collection and links it into the catalog, so this getter does
    /// not return null, but reading it on a document without an outline adds a catalog entry.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (this.m_bookmarks == null && this.Catalog.ContainsKey(Pdf3DRendermode.b("", 9)))
            {
                this.m_bookmarks = new PdfBookmarkCollection(PdfObjectConverter.Dereference(this.Catalog[Pdf3DRendermode.b("", 9)]) as PdfDictionaryObject, this.CrossTable);
                this.m_bookmarks.Initialize();
            }
            if (this.m_bookmarks == null)
                this.m_bookmarks = this.CreateBookmarks();
            return this.m_bookmarks;
        }
    }

    /// <summary>
    /// A level other than None is returned without checking again. For None, the output intents are
    /// scanned, and when needed the XMP metadata too. Because a None result is not remembered, each
    /// such read repeats the scan, and setting None forces a new detection.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (this.m_conformanceLevel != PdfConformanceLevel.None)
                return this.m_conformanceLevel;
            PdfArrayObject outputIntents = this.Catalog[Pdf3DRendermode.b("", 12)] as PdfArrayObject;
            // The first output intent whose subtype matches gives Pdf_A1B. The X-1a branch also
            // needs a version string in the information dictionary with the expected value.
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.Count; ++index)
                {
                    PdfDictionaryObject outputIntent = outputIntents[index] as PdfDictionaryObject;
                    if (outputIntent == null)
                        continue;
                    PdfNameObject subtype = outputIntent[Pdf3DRendermode.b("", 12)] as PdfNameObject;
                    if (subtype.Value == Pdf3DRendermode.b("", 12))
                    {
                        this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == Pdf3DRendermode.b("", 12) && this.DocumentInformation.Dictionary.ContainsKey(Pdf3DRendermode.b("", 12)))
                    {
                        PdfStringObject version = this.DocumentInformation.Dictionary[Pdf3DRendermode.b("", 12)] as PdfStringObject;
                        if (version.Value == Pdf3DRendermode.b("", 12))
                        {
                            this.m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // With output intents present, a level other than Pdf_A1B (X-1a or None) is final. A
            // Pdf_A1B found from output intents still goes through the XMP scan, and that scan's
            // result, Pdf_A1B or None, replaces it.
            if (outputIntents != null && this.m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return this.m_conformanceLevel;
            string firstName = Pdf3DRendermode.b("", 12);
            string secondName = Pdf3DRendermode.b("", 12);
            XmlElement xmlElement = this.DocumentInformation.XmpMetadata.Xmpmeta;
            bool flag = false;
            // Searches two levels below the xmpmeta element for a node that carries both
            // identifying values, either as attributes or as the inner text of child elements. The
            // first hit sets Pdf_A1B and ends both loops.
            foreach (XmlNode childNode1 in xmlElement.ChildNodes)
            {
                foreach (XmlNode childNode2 in childNode1.ChildNodes)
                {
                    XmlAttribute attribute1 = childNode2.Attributes[firstName];
                    XmlAttribute attribute2 = childNode2.Attributes[secondName];
                    if (attribute1 != null && attribute2 != null && attribute1.Value == Pdf3DRendermode.b("", 12) && attribute2.Value == Pdf3DRendermode.b("", 12))
                    {
                        this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag = true;
                        break;
                    }
                    if (childNode2.InnerXml.Contains(Pdf3DRendermode.b("", 12)) && childNode2[firstName].InnerText == Pdf3DRendermode.b("", 12) && childNode2[secondName].InnerText == Pdf3DRendermode.b("", 12))
                    {
                        this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        flag = true;
                        break;
                    }
                }
                if (flag)
                    break;
            }
            if (!flag)
                this.m_conformanceLevel = PdfConformanceLevel.None;
            return this.m_conformanceLevel;
        }
        set => this.m_conformanceLevel = value;
    }

    /// <summary>
    /// OpenFile opens the file, the Stream constructor copies it into memory and loads it, and then
    /// the stream is marked as owned. The stored file name lets SaveToFile write back to the same
    /// path.
    /// </summary>
    public PdfLoadedDocument(string fileName)
      : this(PdfLoadedDocument.OpenFile(fileName))
    {
        this.m_closeStream = true;
        this.m_fileName = fileName;
    }

    /// <summary>
    /// Chains to the Stream-and-password constructor, which loads the file stream directly without
    /// trimming trailing zeros. The file stream therefore stays the source stream and is closed on
    /// disposal.
    /// </summary>
    public PdfLoadedDocument(string fileName, string password)
      : this(PdfLoadedDocument.OpenFile(fileName), password)
    {
        this.m_closeStream = true;
        this.Password = password;
        this.m_fileName = fileName;
    }

    /// <summary>
    /// The byte array is wrapped in a MemoryStream, and TrimTrailingZeros then replaces it with its
    /// own copy.
    /// </summary>
    public PdfLoadedDocument(byte[] bytes)
      : this(PdfLoadedDocument.CreateStream(bytes))
    {
        this.m_closeStream = true;
    }

    public PdfLoadedDocument(byte[] bytes, string password)
      : this(PdfLoadedDocument.CreateStream(bytes), password)
    {
        this.Password = password;
        this.m_closeStream = true;
    }

    /// <summary>
    /// TrimTrailingZeros reads the caller's stream fully, disposes it, and loads from an in-memory
    /// copy, so the caller's stream is unusable after construction.
    /// </summary>
    public PdfLoadedDocument(Stream stream)
    {
        this.m_saveStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(Pdf3DRendermode.b("", 13));
        Stream trimmedStream = this.TrimTrailingZeros(stream);
        this.Load(trimmedStream);
    }

    /// <summary>
    /// Unlike the single-argument constructor, this one loads the given stream as is. The password
    /// is stored before Load so that CheckEncryption can test it.
    /// </summary>
    public PdfLoadedDocument(Stream stream, string password)
    {
        this.m_saveStream = new MemoryStream();
        if (stream == null || password == null)
            throw new ArgumentNullException(Pdf3DRendermode.b("", 16));
        this.m_password = password;
        this.Load(stream);
    }

    /// <summary>
    /// Passes false so page renderers, which are managed objects, are not touched during
    /// finalization. An owned stream is still closed.
    /// </summary>
    ~PdfLoadedDocument()
    {
        this.ReleaseResources(false);
    }

    /// <summary>
    /// A read-only file is opened read-only. Otherwise it is opened read-write with read sharing so
    /// the same stream can take saved output. If another process prevents that and an IOException
    /// results, it falls back to read-only, and a later SaveToFile on that stream then throws
    /// because the stream cannot be written.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException(Pdf3DRendermode.b("", 11));
        if (!File.Exists(fileName))
            throw new ArgumentException(Pdf3DRendermode.b("", 11), Pdf3DRendermode.b("", 11));
        FileInfo fileInfo = new FileInfo(fileName);
        bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
            return fileInfo.OpenRead();
        try
        {
            return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            return fileInfo.OpenRead();
        }
    }

    private static Stream CreateStream(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException(Pdf3DRendermode.b("", 10));
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Saves into m_saveStream first, then writes into the source stream. With incremental update
    /// on, WriteDocument appends at the end of the existing bytes. Otherwise a full Save overwrites
    /// from position 0. When a file name is known, the whole source stream is then copied into that
    /// file.
    /// </summary>
    public void SaveToFile()
    {
        this.Save(this.m_saveStream);
        if (!this.m_stream.CanWrite)
            throw new PdfException(Pdf3DRendermode.b("", 0));
        PdfStreamWriter writer = new PdfStreamWriter(this.m_stream);
        try
        {
            if (this.FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                this.WriteDocument(writer);
            }
            else
            {
                writer.Position = 0L;
                this.Save(this.m_stream);
            }
            if (!string.IsNullOrEmpty(this.m_fileName))
            {
                FileStream fileStream = new FileStream(this.m_fileName, FileMode.Open, FileAccess.Write);
                try
                {
                    // The cast to int limits this copy to streams under 2 GB, and one buffer holds
                    // the whole stream.
                    int length = (int)this.m_stream.Length;
                    this.m_stream.Position = 0L;
                    byte[] buffer = new byte[length];
                    this.m_stream.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                    fileStream.Flush();
                }
                finally
                {
                    fileStream?.Dispose();
                }
            }
        }
        finally
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Does nothing when a form already exists. Otherwise it creates an empty form and links it
    /// into the catalog as an indirect reference, so the form is written on save.
    /// </summary>
    public void CreateFormWidget()
    {
        if (this.m_form != null)
            return;
        this.m_form = new PdfFormWidget(this.CrossTable);
        this.Catalog.SetItem(Pdf3DRendermode.b("", 1), new PdfReferenceObject((IPdfElement)this.m_form));
        this.Catalog.SetForm(this.m_form);
    }

    /// <summary>
    /// An empty or null name throws ArgumentException, and a form with no fields or no field of
    /// that name throws ApplicationException. The signature dictionary is resolved whether it is
    /// stored by reference or inline. Its byte range is read from the source stream and passed to
    /// the validator. Any failure inside the try block, including a missing entry, becomes
    /// ArgumentException naming the signature.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DRendermode.b("", 6));
        PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
        if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DRendermode.b("", 6));
        PdfSignatureFieldWidget signatureField = this.FindSignatureField(pdfFormWidget, signatureName);
        if (signatureField == null)
            throw new ApplicationException(string.Format(Pdf3DRendermode.b("", 6), (object)signatureName));
        PdfDictionaryObject fieldDictionary = signatureField.Dictionary;
        bool flag;
        try
        {
            PdfDictionaryObject signatureDictionary;
            if (fieldDictionary[Pdf3DRendermode.b("", 6)] is PdfReferenceObject)
                signatureDictionary = (fieldDictionary[Pdf3DRendermode.b("", 6)] as PdfReferenceObject).Object as PdfDictionaryObject;
            else
                signatureDictionary = fieldDictionary[Pdf3DRendermode.b("", 6)] as PdfDictionaryObject;
            PdfArrayObject byteRange = signatureDictionary[Pdf3DRendermode.b("", 6)] as PdfArrayObject;
            if (byteRange == null)
                byteRange = signatureDictionary[Pdf3DRendermode.b("", 6)] as PdfArrayObject;
            byte[] signedData = this.ReadByteRange(byteRange);
            // When the field returned after the match carries a different name, the byte range is
            // read from that field's dictionary instead, and that data is what gets verified.
            PdfSignatureFieldWidget nextField = this.FindNextSignatureField(pdfFormWidget, signatureName);
            PdfDictionaryObject nextDictionary = nextField.Dictionary;
            if (nextDictionary != null && nextDictionary[Pdf3DRendermode.b("", 6)] != null && (nextDictionary[Pdf3DRendermode.b("", 6)] as PdfStringObject).Value != signatureName)
            {
                byteRange = nextDictionary[Pdf3DRendermode.b("", 6)] as PdfArrayObject;
                if (byteRange == null)
                    byteRange = nextDictionary[Pdf3DRendermode.b("", 6)] as PdfArrayObject;
                signedData = this.ReadByteRange(byteRange);
            }
            flag = PdfSignatureValidator.Create(signatureDictionary).Verify(signedData);
        }
        catch
        {
            throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 6), (object)signatureName));
        }
        return flag;
    }

    /// <summary>
    /// Skips fields that are not signature fields and returns the first whose name entry equals
    /// signatureName, or null when none does.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        for (int index = 0; index < form.FieldsWidget.Count; ++index)
        {
            PdfSignatureFieldWidget signatureFieldWidget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureFieldWidget == null)
                continue;
            PdfDictionaryObject fieldDictionary = signatureFieldWidget.Dictionary;
            if (fieldDictionary != null && fieldDictionary[Pdf3DRendermode.b("", 7)] != null && (fieldDictionary[Pdf3DRendermode.b("", 7)] as PdfStringObject).Value == signatureName)
                return signatureFieldWidget;
        }
        return null;
    }

    /// <summary>
    /// Returns the field after the match, cast to a signature field, which is null when that field
    /// is of another type. A match in the last position returns itself. Example: for signature
    /// fields [S1, S2], the name S1 gives S2 and the name S2 gives S2. With no match, it returns
    /// the cast of the final field.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget signatureFieldWidget = null;
        for (int index = 0; index < form.FieldsWidget.Count; ++index)
        {
            signatureFieldWidget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (signatureFieldWidget == null)
                continue;
            PdfDictionaryObject fieldDictionary = signatureFieldWidget.Dictionary;
            if (fieldDictionary != null && fieldDictionary[Pdf3DRendermode.b("", 18)] != null && (fieldDictionary[Pdf3DRendermode.b("", 18)] as PdfStringObject).Value == signatureName)
            {
                if (index != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[index + 1] as PdfSignatureFieldWidget;
                return signatureFieldWidget;
            }
        }
        return signatureFieldWidget;
    }

    /// <summary>
    /// Uses the same name lookup as FindSignatureField. It returns the validator's signed data for
    /// the first matching field, null when nothing matches, and turns any failure into
    /// ArgumentException.
    /// </summary>
    internal byte[] ReadSignatureData(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DRendermode.b("", 15));
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DRendermode.b("", 15));
        for (int index = 0; index < form.FieldsWidget.Count; ++index)
        {
            PdfSignatureFieldWidget fieldsWidget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (fieldsWidget == null)
                continue;
            PdfDictionaryObject fieldDictionary = fieldsWidget.Dictionary;
            if (fieldDictionary == null || fieldDictionary[Pdf3DRendermode.b("", 15)] == null || (fieldDictionary[Pdf3DRendermode.b("", 15)] as PdfStringObject).Value != signatureName)
                continue;
            try
            {
                PdfDictionaryObject signatureDictionary;
                if (fieldDictionary[Pdf3DRendermode.b("", 15)] is PdfReferenceObject)
                    signatureDictionary = (fieldDictionary[Pdf3DRendermode.b("", 15)] as PdfReferenceObject).Object as PdfDictionaryObject;
                else
                    signatureDictionary = fieldDictionary[Pdf3DRendermode.b("", 15)] as PdfDictionaryObject;
                return PdfSignatureValidator.Create(signatureDictionary).GetSignedData();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 15), (object)signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup and error handling as ReadSignatureData, but it returns the raw bytes of a
    /// string entry of the signature dictionary rather than going through the validator.
    /// </summary>
    internal byte[] ReadSignatureBytes(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DRendermode.b("", 2));
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DRendermode.b("", 2));
        for (int index = 0; index < form.FieldsWidget.Count; ++index)
        {
            PdfSignatureFieldWidget fieldsWidget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (fieldsWidget == null)
                continue;
            PdfDictionaryObject fieldDictionary = fieldsWidget.Dictionary;
            if (fieldDictionary == null || fieldDictionary[Pdf3DRendermode.b("", 2)] == null || (fieldDictionary[Pdf3DRendermode.b("", 2)] as PdfStringObject).Value != signatureName)
                continue;
            try
            {
                PdfDictionaryObject signatureDictionary;
                if (fieldDictionary[Pdf3DRendermode.b("", 2)] is PdfReferenceObject)
                    signatureDictionary = (fieldDictionary[Pdf3DRendermode.b("", 2)] as PdfReferenceObject).Object as PdfDictionaryObject;
                else
                    signatureDictionary = fieldDictionary[Pdf3DRendermode.b("", 2)] as PdfDictionaryObject;
                return (signatureDictionary[Pdf3DRendermode.b("", 2)] as PdfStringObject).Bytes;
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 2), (object)signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// The array holds start and length pairs, and an unpaired last element is ignored by Count /
    /// 2. The first pass checks that each segment lies inside the stream and that the total does
    /// not exceed its length. Example: with a stream of 300 bytes, start 200 and length 150 throws
    /// because 200 &gt; 300 - 150.
    /// </summary>
    private byte[] ReadByteRange(PdfArrayObject byteRange)
    {
        long streamLength = this.m_stream.Length;
        long total = 0L;
        for (int index = 0; index < byteRange.Count / 2; ++index)
        {
            int start = (byteRange[2 * index] as PdfNumberObject).IntValue;
            int length = (byteRange[2 * index + 1] as PdfNumberObject).IntValue;
            if (start < 0 || length < 0 || (long)start > streamLength - length)
                throw new PdfException("Invalid ByteRange entry.");
            total += length;
            if (total > streamLength)
                throw new PdfException("Invalid ByteRange entry.");
        }
        // Example: the range [0, 100, 200, 50] gives a 150-byte buffer. Bytes 0 to 99 fill offsets
        // 0 to 99. The next write offset is set to the previous segment's length, 100, so bytes
        // 200 to 249 fill offsets 100 to 149.
        byte[] buffer = new byte[total];
        int offset = 0;
        for (int index = 0; index < byteRange.Count / 2; ++index)
        {
            this.ReadBytes(buffer, (byteRange[2 * index] as PdfNumberObject).IntValue, offset, (byteRange[2 * index + 1] as PdfNumberObject).IntValue);
            offset = (byteRange[2 * index + 1] as PdfNumberObject).IntValue;
        }
        return buffer;
    }

    /// <summary>
    /// Restores the stream position afterwards so callers that depend on the current position are
    /// unaffected. It returns the count actually read, which can be less than requested, and
    /// ReadByteRange does not check it.
    /// </summary>
    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        long oldPosition = this.m_stream.Position;
        this.m_stream.Seek((long)position, SeekOrigin.Begin);
        int num = this.m_stream.Read(buffer, offset, count);
        this.m_stream.Seek(oldPosition, SeekOrigin.Begin);
        return num;
    }

    /// <summary>
    /// Replaces any existing attachment collection with an empty one and makes sure the catalog has
    /// a Names dictionary to hold it.
    /// </summary>
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        this.m_attachments = new PdfAttachmentCollection();
        this.Catalog.CreateNames();
        this.Catalog.Names.SetEmbeddedFiles(this.m_attachments);
        return this.m_attachments;
    }

    /// <summary>
    /// Replaces any existing bookmarks with an empty collection and links it into the catalog by
    /// reference.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        this.m_bookmarks = new PdfBookmarkCollection();
        this.Catalog.SetItem(Pdf3DRendermode.b("", 8), new PdfReferenceObject((IPdfElement)this.m_bookmarks));
        return this.m_bookmarks;
    }

    /// <summary>
    /// The incremental path needs four things: the security setting still matches the loaded
    /// encryption state, the encryptor is unchanged when the file is encrypted, incremental update
    /// is on, and the header version still equals FileStructure.Version. Then the original bytes
    /// are copied and the changes appended. Otherwise everything is rewritten.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            this.PrepareSave();
            if (this.Security.Enabled == this.m_isEncrypted && (!this.m_isEncrypted || !this.Security.Encryptor.HasChanged()) && this.FileStructure.IncrementalUpdate && this.GetFileVersion(false) == this.FileStructure.Version)
            {
                this.CopyOriginalStream(writer);
                this.WriteDocument(writer);
            }
            else
            {
                // A full rewrite uses a fresh cross table over the same base stream and encryption
                // dictionary. The finally block restores the loaded one so the document can be
                // edited and saved again.
                PdfObjectConverter crossTable = this.CrossTable;
                this.SetCrossTable(new PdfObjectConverter(crossTable.BaseStream, crossTable.EncryptionDictionary));
                this.CrossTable.Document = this;
                try
                {
                    this.WriteDocument(writer);
                }
                finally
                {
                    this.SetCrossTable(crossTable);
                }
            }
        }
    }

    internal override void AddFields(
      PdfDocumentBase document,
      PdfPageBase page,
      List<PdfField> fields)
    {
        // A form is created only when there are fields to add, so an empty list leaves the catalog
        // unchanged.
        if (fields.Count > 0 && this.Form == null)
            this.CreateFormWidget();
        int num = 0;
        for (int count = fields.Count; num < count; ++num)
        {
            PdfField field = fields[num];
            this.Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(
      PdfDocumentBase document,
      PdfPageBase page,
      List<PdfArrayObject> destinations)
    {
        return this.Pages.Import(document, page, destinations);
    }

    /// <summary>
    /// Normally set during load by ReadDocumentInformation. If it is still null, the trailer's
    /// information entry is resolved here, falling back to the base implementation when there is no
    /// information dictionary.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (this.m_documentInformation == null)
            {
                PdfDictionaryObject trailer = this.CrossTable.Trailer;
                PdfDictionaryObject infoDictionary = PdfObjectConverter.Dereference(trailer[Pdf3DRendermode.b("", 18)]) as PdfDictionaryObject;
                this.m_documentInformation = infoDictionary == null ? base.DocumentInformation : new PdfDocumentInformation(infoDictionary, this.Catalog);
            }
            return this.m_documentInformation;
        }
    }

    /// <summary>
    /// Unlike the Form property, this never returns null for lack of a form dictionary, because it
    /// creates an empty form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        if (this.Form == null)
            this.CreateFormWidget();
        return this.Form;
    }

    public override void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize((object)this);
    }

    void IDisposable.Dispose() => this.Dispose();

    /// <summary>
    /// When disposing, it first releases each page's renderer, then closes an owned stream. It
    /// clears the stream, form, pages and bookmarks in every case, so members that need them stop
    /// working after disposal.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (this.m_disposed)
            return;
        this.m_disposed = true;
        if (disposing && this.Pages.Count > 0)
        {
            for (int index = 0; index < this.Pages.Count; ++index)
            {
                PdfPageBase page = this.Pages[index];
                PdfPageRenderer renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
            }
        }
        if (this.m_closeStream && this.m_stream != null)
        {
            this.m_stream.Close();
            this.m_stream.Dispose();
        }
        this.m_stream = (Stream)null;
        this.m_form = (PdfFormWidget)null;
        this.MPages = (PdfPageBaseCollection)null;
        this.m_bookmarks = (PdfBookmarkCollection)null;
    }

    /// <summary>
    /// Sections are cleared before the base Close runs. CheckEncryption also calls this method
    /// during construction when the password is wrong.
    /// </summary>
    public override void Close(bool completely)
    {
        this.m_sections = (PdfSectionCollection)null;
        base.Close(completely);
        this.Dispose();
    }

    /// <summary>
    /// A shallow copy, so the clone shares the stream, cross table and catalog. Disposing either
    /// one closes an owned stream for both.
    /// </summary>
    public override object Clone() => this.MemberwiseClone();

    /// <summary>
    /// Makes sure the catalog has a page-labels dictionary and replaces its number array. For each
    /// kid of the page tree root, it adds the index of that kid's first page and then the label
    /// element, using a default PdfPageNumber where the entry is null. Example: kids with 3 and 2
    /// pages give [0, label0, 3, label1].
    /// </summary>
    internal void UpdatePageReferences()
    {
        PdfDictionaryObject pageLabels = this.Catalog[Pdf3DRendermode.b("", 15)] as PdfDictionaryObject;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionaryObject();
            this.Catalog.SetProperty(Pdf3DRendermode.b("", 15), pageLabels);
        }
        PdfArrayObject numbers = new PdfArrayObject();
        pageLabels.SetProperty(Pdf3DRendermode.b("", 15), numbers);
        IPdfPrimitive pagesEntry = this.Catalog[Pdf3DRendermode.b("", 15)];
        PdfDictionaryObject pages = this.CrossTable.GetObject(pagesEntry) as PdfDictionaryObject;
        PdfArrayObject kids = pages[Pdf3DRendermode.b("", 15)] as PdfArrayObject;
        int pageIndex = 0;
        for (int number = 0; number < kids.Count; ++number)
        {
            PdfPageNumber pageNumber = this.m_pageNumbers[number];
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();
            numbers.Add(new PdfNumberObject(pageIndex));
            PdfReferenceObject kidReference = kids[number] as PdfReferenceObject;
            PdfDictionaryObject kid = this.CrossTable.GetObject(kidReference) as PdfDictionaryObject;
            PdfArrayObject kidPages = kid[Pdf3DRendermode.b("", 15)] as PdfArrayObject;
            // The running index grows by each kid's own child count, so a kid holding nested page
            // trees counts only its direct children.
            pageIndex += kidPages.Count;
            numbers.Add(((IPdfElement)pageNumber).Element);
        }
    }

    internal override bool IsEncrypted => this.m_isEncrypted;

    /// <summary>
    /// CheckEncryption runs before ReadCatalog, so the encryptor is already set on the cross table
    /// when the catalog and information dictionary are read. ReadVersion comes after
    /// ReadDocumentInformation and can turn incremental update off.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(Pdf3DRendermode.b("", 9), Pdf3DRendermode.b("", 9));
        this.m_stream = stream;
        PdfTrailerObject trailer = new PdfTrailerObject();
        this.SetTrailer(trailer);
        this.m_sections = new PdfSectionCollection(this);
        PdfObjectConverter crossTable = new PdfObjectConverter(stream);
        crossTable.Document = this;
        this.SetCrossTable(crossTable);
        this.m_isEncrypted = this.CheckEncryption();
        this.SetCatalog(this.ReadCatalog());
        this.ReadDocumentInformation();
        this.ReadVersion();
        this.ReadMarkInfo();
    }

    /// <summary>
    /// Copies the mark-info flag into FileStructure.TaggedPdf. When the dictionary or the entry is
    /// missing, the previous value stays.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionaryObject markInfo = this.CrossTable.DocumentCatalog[Pdf3DRendermode.b("", 10)] as PdfDictionaryObject;
        if (markInfo == null || !markInfo.ContainsKey(Pdf3DRendermode.b("", 10)))
            return;
        PdfMarkInfoObject marked = markInfo[Pdf3DRendermode.b("", 10)] as PdfMarkInfoObject;
        this.FileStructure.TaggedPdf = marked.Value;
    }

    private void ReadVersion() => this.FileStructure.Version = this.GetFileVersion(true);

    /// <summary>
    /// Version 1.5 is the default when the header prefix is missing or the version token is not in
    /// the map. The eight-entry map is static and is built on the first call. Only with
    /// updateFileStructure set does the index 2 case turn incremental update off, so the check in
    /// Save can call this without side effects.
    /// </summary>
    private PdfVersion GetFileVersion(bool updateFileStructure)
    {
        PdfVersion pdfVersion = PdfVersion.Version1_5;
        PdfTokenReader reader = new PdfTokenReader(this.m_stream);
        reader.Position = 0L;
        string token = reader.ReadToken();
        if (token.StartsWith(Pdf3DRendermode.b("", 16)))
        {
            token = reader.ReadToken();
            if (token != null)
            {
                if (PdfVersionMap.VersionLookup == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                    dictionary.Add(Pdf3DRendermode.b("", 16), 0);
                    dictionary.Add(Pdf3DRendermode.b("", 16), 1);
                    dictionary.Add(Pdf3DRendermode.b("", 16), 2);
                    dictionary.Add(Pdf3DRendermode.b("", 16), 3);
                    dictionary.Add(Pdf3DRendermode.b("", 16), 4);
                    dictionary.Add(Pdf3DRendermode.b("", 16), 5);
                    dictionary.Add(Pdf3DRendermode.b("", 16), 6);
                    dictionary.Add(Pdf3DRendermode.b("", 16), 7);
                    PdfVersionMap.VersionLookup = dictionary;
                }
                int index;
                if (PdfVersionMap.VersionLookup.TryGetValue(token, out index))
                {
                    switch (index)
                    {
                        case 0:
                            pdfVersion = PdfVersion.Version1_0;
                            break;
                        case 1:
                            pdfVersion = PdfVersion.Version1_1;
                            break;
                        case 2:
                            pdfVersion = PdfVersion.Version1_2;
                            if (updateFileStructure)
                                this.FileStructure.IncrementalUpdate = false;
                            break;
                        case 3:
                            pdfVersion = PdfVersion.Version1_3;
                            break;
                        case 4:
                            pdfVersion = PdfVersion.Version1_4;
                            break;
                        case 5:
                            pdfVersion = PdfVersion.Version1_5;
                            break;
                        case 6:
                            pdfVersion = PdfVersion.Version1_6;
                            break;
                        case 7:
                            pdfVersion = PdfVersion.Version1_7;
                            break;
                    }
                }
            }
        }
        return pdfVersion;
    }

    /// <summary>
    /// Replacing the raw catalog dictionary in PdfObjects with its wrapper makes later writes emit
    /// the wrapper and its changes.
    /// </summary>
    private PdfCatalogObject ReadCatalog()
    {
        PdfCatalogObject catalog = new PdfCatalogObject(this, this.CrossTable.DocumentCatalog);
        this.PdfObjects.Replace(this.CrossTable.DocumentCatalog, catalog);
        this.DetectCaching(catalog);
        return catalog;
    }

    /// <summary>
    /// Checks one catalog entry, whether stored by reference or inline, for the keys that mark
    /// caching. Only if that does not set the flag is a second entry checked the same way. An entry
    /// that is neither a reference nor a dictionary is ignored.
    /// </summary>
    private void DetectCaching(PdfDictionaryObject catalog)
    {
        if (catalog.ContainsKey(Pdf3DRendermode.b("", 14)))
        {
            if (catalog[Pdf3DRendermode.b("", 14)] is PdfReferenceObject)
            {
                PdfReferenceObject reference = catalog[Pdf3DRendermode.b("", 14)] as PdfReferenceObject;
                PdfDictionaryObject target = reference.Object as PdfDictionaryObject;
                if (target != null && target.ContainsKey(Pdf3DRendermode.b("", 14)))
                    this.IsCached = true;
                else if (target != null && target.ContainsKey(Pdf3DRendermode.b("", 14)))
                    this.IsCached = true;
            }
            else if (catalog[Pdf3DRendermode.b("", 14)] is PdfDictionaryObject)
            {
                PdfDictionaryObject target = catalog[Pdf3DRendermode.b("", 14)] as PdfDictionaryObject;
                if (target.ContainsKey(Pdf3DRendermode.b("", 14)))
                    this.IsCached = true;
                else if (target.ContainsKey(Pdf3DRendermode.b("", 14)))
                    this.IsCached = true;
            }
        }
        if (this.IsCached || !catalog.ContainsKey(Pdf3DRendermode.b("", 14)))
            return;
        if (catalog[Pdf3DRendermode.b("", 14)] is PdfReferenceObject)
        {
            PdfReferenceObject reference = catalog[Pdf3DRendermode.b("", 14)] as PdfReferenceObject;
            PdfDictionaryObject target = reference.Object as PdfDictionaryObject;
            if (target != null && (target.ContainsKey(Pdf3DRendermode.b("", 14)) || target.ContainsKey(Pdf3DRendermode.b("", 14))))
                this.IsCached = true;
        }
        else if (catalog[Pdf3DRendermode.b("", 14)] is PdfDictionaryObject)
        {
            PdfDictionaryObject target = catalog[Pdf3DRendermode.b("", 14)] as PdfDictionaryObject;
            if (target.ContainsKey(Pdf3DRendermode.b("", 14)) || target.ContainsKey(Pdf3DRendermode.b("", 14)))
                this.IsCached = true;
        }
    }

    /// <summary>
    /// A direct information value is wrapped in a reference before dereferencing, so both forms end
    /// as a dictionary or null.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionaryObject info = null;
        IPdfPrimitive infoEntry = this.CrossTable.Trailer[Pdf3DRendermode.b("", 7)];
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceObject)
            {
                info = PdfObjectConverter.Dereference(infoEntry) as PdfDictionaryObject;
            }
            else
            {
                PdfReferenceObject reference = new PdfReferenceObject(infoEntry);
                info = PdfObjectConverter.Dereference(reference) as PdfDictionaryObject;
            }
        }
        // Only for encrypted files with XMP metadata: each checked information entry that already
        // exists is overwritten with the matching XMP value when that value is non-empty and
        // differs. The values are PDF-schema keywords, the first Dublin Core creator, the
        // description, the creator tool and the two dates, which are formatted with a fixed
        // pattern.
        if (info != null && this.m_isEncrypted && this.Catalog.Metadata != null)
        {
            XmpMetadata metadata = this.Catalog.Metadata;
            if (info.ContainsKey(Pdf3DRendermode.b("", 7)) && metadata.PDFSchema != null && metadata.PDFSchema.Keywords != string.Empty && metadata.PDFSchema.Keywords != (info[Pdf3DRendermode.b("", 7)] as PdfStringObject).Value)
                info.SetProperty(Pdf3DRendermode.b("", 7), new PdfStringObject(metadata.PDFSchema.Keywords));
            if (info.ContainsKey(Pdf3DRendermode.b("", 7)) && metadata.DublinCoreSchema.Creator.Items != null && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty && metadata.DublinCoreSchema.Creator.Items[0] != (info[Pdf3DRendermode.b("", 7)] as PdfStringObject).Value)
                info.SetProperty(Pdf3DRendermode.b("", 7), new PdfStringObject(metadata.DublinCoreSchema.Creator.Items[0]));
            if (info.ContainsKey(Pdf3DRendermode.b("", 7)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.Description.DefaultText != string.Empty && metadata.DublinCoreSchema.Description.DefaultText != (info[Pdf3DRendermode.b("", 7)] as PdfStringObject).Value)
                info.SetProperty(Pdf3DRendermode.b("", 7), new PdfStringObject(metadata.DublinCoreSchema.Description.DefaultText));
            if (info.ContainsKey(Pdf3DRendermode.b("", 7)) && metadata.BasicSchema != null && metadata.BasicSchema.CreatorTool != string.Empty && metadata.BasicSchema.CreatorTool != (info[Pdf3DRendermode.b("", 7)] as PdfStringObject).Value)
                info.SetProperty(Pdf3DRendermode.b("", 7), new PdfStringObject(metadata.BasicSchema.CreatorTool));
            if (info.ContainsKey(Pdf3DRendermode.b("", 7)) && metadata.BasicSchema != null && metadata.BasicSchema.CreateDate.ToString() != string.Empty && metadata.BasicSchema.CreateDate.ToString() != (info[Pdf3DRendermode.b("", 7)] as PdfStringObject).Value)
            {
                DateTime createDate = metadata.BasicSchema.CreateDate;
                info.SetProperty(Pdf3DRendermode.b("", 7), new PdfStringObject(createDate.ToString(Pdf3DRendermode.b("", 7))));
            }
            if (info.ContainsKey(Pdf3DRendermode.b("", 7)) && metadata.BasicSchema != null && metadata.BasicSchema.ModifyDate.ToString() != string.Empty && metadata.BasicSchema.ModifyDate.ToString() != (info[Pdf3DRendermode.b("", 7)] as PdfStringObject).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.ModifyDate;
                info.SetProperty(Pdf3DRendermode.b("", 7), new PdfStringObject(modifyDate.ToString(Pdf3DRendermode.b("", 7))));
            }
        }
        // The wrapper replaces the raw dictionary in PdfObjects so that edits through
        // DocumentInformation are what get saved.
        if (info != null)
        {
            this.m_documentInformation = new PdfDocumentInformation(info, this.Catalog);
            this.PdfObjects.Replace(info, ((IPdfElement)this.m_documentInformation).Element);
        }
    }

    /// <summary>
    /// Returns false, with no security set, when there is no encryption dictionary. A null password
    /// becomes an empty string before checking. A trailer without an ID entry throws. The first ID
    /// string is used to check the password. On failure the document is closed, which closes an
    /// owned stream, before the exception is thrown.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionaryObject trailer = this.CrossTable.Trailer;
        PdfDictionaryObject encryptDictionary = this.CrossTable.EncryptionDictionary;
        if (encryptDictionary == null)
            return encrypted;
        if (this.m_password == null)
            this.m_password = string.Empty;
        IPdfPrimitive idEntry = trailer[Pdf3DRendermode.b("", 6)];
        if (idEntry == null)
            throw new PdfDocumentException(Pdf3DRendermode.b("", 6));
        PdfArrayObject ids = idEntry as PdfArrayObject;
        PdfStringObject firstId = ids[0] as PdfStringObject;
        encrypted = true;
        PdfEncryptorObject encryptor = new PdfEncryptorObject();
        if (encryptDictionary.ContainsKey(Pdf3DRendermode.b("", 6)))
            encryptor.EncryptMetadata = (encryptDictionary[Pdf3DRendermode.b("", 6)] as PdfMarkInfoObject).Value;
        encryptor.ReadDictionary(encryptDictionary);
        if (!encryptor.CheckPassword(this.m_password, firstId))
        {
            this.Close(true);
            throw new PdfDocumentException(Pdf3DRendermode.b("", 6));
        }
        // After a successful check, the encryptor is installed on both the security object and the
        // cross table, so later object reads and writes go through it.
        encryptDictionary.Encrypt = false;
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        this.SetSecurity(security);
        this.CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Resolves the form dictionary from the catalog and reads its fields array. When the catalog
    /// contains the checked key but no fields were found, the dictionary is resolved from the
    /// catalog again. The result is null when no dictionary is found.
    /// </summary>
    private PdfDictionaryObject GetFormDictionary()
    {
        PdfCatalogObject catalog = this.Catalog;
        PdfDictionaryObject formDictionary = PdfObjectConverter.Dereference(catalog[Pdf3DRendermode.b("", 5)]) as PdfDictionaryObject;
        PdfArrayObject fields = new PdfArrayObject();
        if (formDictionary != null && formDictionary.ContainsKey(Pdf3DRendermode.b("", 5)))
            fields = formDictionary[Pdf3DRendermode.b("", 5)] as PdfArrayObject;
        if (catalog.ContainsKey(Pdf3DRendermode.b("", 5)) && fields.Count == 0)
            formDictionary = PdfObjectConverter.Dereference(catalog[Pdf3DRendermode.b("", 5)]) as PdfDictionaryObject;
        return formDictionary;
    }

    private PdfDictionaryObject GetAttachmentsDictionary()
    {
        PdfCatalogObject catalog = this.Catalog;
        return PdfObjectConverter.Dereference(catalog[Pdf3DRendermode.b("", 10)]) as PdfDictionaryObject;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table saves so the new array is included. A new
    /// cross-reference writer is registered after each save.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.Document = this;
        if (this.m_hasPageNumbers)
            this.UpdatePageReferences();
        this.CrossTable.Save(writer);
        PdfCrossReferenceWriter crossReferenceWriter = new PdfCrossReferenceWriter(writer);
        this.SetCrossReferenceWriter(crossReferenceWriter);
    }

    /// <summary>
    /// Reads the whole source stream into one buffer, which limits it to streams under 2 GB, and
    /// leaves the stream position at the end.
    /// </summary>
    private void CopyOriginalStream(PdfStreamWriter writer)
    {
        long length = this.m_stream.Length;
        byte[] numArray = new byte[length];
        this.m_stream.Position = 0L;
        this.m_stream.Read(numArray, 0, (int)length);
        writer.Write(numArray);
    }

    /// <summary>
    /// Reads the stream fully, drops trailing zero bytes and returns a new MemoryStream holding the
    /// rest, then disposes the input. Example: bytes ending in 0x0A, 0, 0 are cut to end at 0x0A.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] bytes = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(bytes, 0, bytes.Length);
        int index = bytes.Length - 1;
        while (bytes[index] == (byte)0)
            --index;
        byte[] trimmed = new byte[index + 1];
        Array.Copy((Array)bytes, (Array)trimmed, index + 1);
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        return memoryStream;
    }
}
