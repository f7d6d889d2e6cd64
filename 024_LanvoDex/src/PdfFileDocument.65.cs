/*
 * Loads an existing PDF from a path, a byte array or a stream, and writes it back either by
 * appending an update or by rewriting the whole file. Every constructor ends in Load, which must
 * run in a fixed order: the trailer and section objects are created first, then the reader is
 * installed as the cross table. Encryption is checked next, then the catalog and information
 * dictionary are built, and finally the version and tagging flags are read. Form, Bookmarks,
 * Attachments and DocumentInformation build their wrappers from the catalog on first use and cache
 * them in fields, which Dispose clears. The signature methods find a signature field by its T
 * entry, read the byte ranges it names from the source stream, and pass them to SignatureHelper.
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
/// Represents the Pdf document
/// You can load and save existing Pdf documents
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set directly only by the stream-and-password constructor, which the path and byte-array
    /// password overloads chain to; CheckEncryption turns null into an empty string before testing
    /// it.
    /// </summary>
    private string password;
    /// <summary>
    /// Assigned in Load. GetVersion, CopyOriginalData, SaveToFile and the signature byte-range
    /// reads all use it, and Dispose closes it only when ownsStream is set.
    /// </summary>
    private Stream sourceStream;
    private bool isEncrypted;
    private PdfFormWidget formWidget;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Set to true by the path and byte-array constructors after the chained constructor has
    /// loaded, because they opened the stream themselves; the Stream constructors leave it false.
    /// </summary>
    private bool ownsStream;
    private bool isDisposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Created by both Stream constructors, which every other constructor chains to, so SaveToFile
    /// can always render into it first.
    /// </summary>
    private MemoryStream memoryBuffer;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string fileName;
    private PdfPageNumber currentPageNumber;
    /// <summary>
    /// Labels collected through the CurrentPageNumber setter; RebuildPageNumbers reads them by
    /// section index when the document is written.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Tells WriteDocument whether the PageLabels tree must be rebuilt; it becomes true on the
    /// first assignment to CurrentPageNumber and stays true.
    /// </summary>
    private bool hasPageNumbers;
    /// <summary>
    /// Set during loading by CheckReadiness; nothing in this class resets it.
    /// </summary>
    private bool isReady;
    private string filePath;
    /// <summary>
    /// Caches a detected level; None means it has not been detected yet, so the getter searches
    /// again.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;

    #region properties

    internal bool IsReady
    {
        get
        {
            return isReady;
        }
        set
        {
            isReady = value;
        }
    }

    public override PdfPageNumber CurrentPageNumber
    {
        get
        {
            return currentPageNumber;
        }
        // Each assignment appends another label rather than replacing one, so the nth assignment
        // becomes the label of the nth section in RebuildPageNumbers.
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            hasPageNumbers = true;
            pageNumbers.Add(value);
        }
    }

    internal string FileName
    {
        get
        {
            return fileName;
        }

        set
        {
            fileName = value;
        }
    }

    /// <summary>
    /// Attachment in the document.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        // Built lazily from the catalog's Names dictionary and registered on the catalog so it is
        // written back. It stays null, and is looked up again on the next call, when the catalog
        // has no Names dictionary.
        get
        {
            if (attachments == null)
            {
                PdfDictionary names = GetNamesDictionary();
                if (names != null)
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.Attachments = attachments;
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Gets or sets PDF document colorspace.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only GrayScale, RGB and CMYK are kept; the getter and the setter both map any other
            // value to RGB, so an unset field also reads as RGB.
            if (colorSpace != PdfColorSpace.GrayScale
                && colorSpace != PdfColorSpace.RGB
                && colorSpace != PdfColorSpace.CMYK)
            {
                return PdfColorSpace.RGB;
            }
            else
            {
                return colorSpace;
            }
        }
        set
        {
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.RGB
                || value == PdfColorSpace.CMYK)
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
            // Wraps the catalog's AcroForm dictionary on first access and returns null when there
            // is none. The page cleanup below runs only on the call that creates the wrapper.
            if (formWidget == null)
            {
                PdfDictionary acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    formWidget = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.Fields = formWidget;
                    // When widget annotations are not to be saved, each page that is a
                    // PdfPageWidget drops its form widgets once the form wrapper exists.
                    if (!PdfPageBase.s_bSaveWidgetAnnot)
                    {
                        PdfFileDocument document = formWidget.CrossTable.Document as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                            {
                                (document.Pages[i] as PdfPageWidget).RemoveFormWidget();
                            }
                        }
                    }
                }
            }
            return formWidget;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // Without an Outlines entry, CreateBookmarks makes an empty collection and adds it to
            // the catalog, so simply reading this property changes what will be saved.
            if (bookmarks == null) //Not Accessed Yet.
            {
                if (Catalog.ContainsKey("Outlines"))
                {
                    PdfDictionary outlines = PdfFileReader.Dereference(Catalog.Get("Outlines")) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    // The outline tree is walked once here, so later reads return the cached
                    // collection without parsing again.
                    bookmarks.ExtractBookmarksFromOutlinesDictionary();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Gets or sets Pdf document Conformance.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            // First pass: inspect each OutputIntents dictionary by its S subtype. Entries that are
            // not dictionaries are skipped.
            PdfArray outputIntents = Catalog.Get("OutputIntents") as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary reference = outputIntents.Get(i) as PdfDictionary;
                    if (reference == null)
                    {
                        continue;
                    }
                    PdfName subtype = reference.Get("S") as PdfName;
                    if (subtype.Value == "GTS_PDFA1")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // A PDF/X intent counts only when the information dictionary also holds a
                    // matching string entry.
                    if (subtype.Value == "GTS_PDFX"
                        && DocumentInformation.Dictionary.ContainsKey(PdfResetAction.b("", 13))
                        && (DocumentInformation.Dictionary.Get(PdfResetAction.b("", 13)) as PdfString).Value == PdfResetAction.b("", 13))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
            // Any result other than PDF/A-1b from the output intents is returned as it stands,
            // including None. A PDF/A-1b claim, or a file with no OutputIntents at all, goes on to
            // the XMP check below.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return conformanceLevel;
            }

            const string DcConformance = "http://www.aiim.org/pdfa/ns/id/#part";
            const string DcLevel = "http://www.aiim.org/pdfa/ns/id/#conformance";
            XmlElement wrappedXmpMetadata = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isConformanceCorrect = false;
            // Searches two levels below the xmpmeta element for a part and conformance pair, given
            // either as attributes or as child elements; the first match stops both loops.
            foreach (XmlNode node in wrappedXmpMetadata.ChildNodes)
            {
                foreach (XmlNode nodes in node.ChildNodes)
                {
                    XmlAttribute confAttr = nodes.Attributes[DcConformance];
                    XmlAttribute levelAttr = nodes.Attributes[DcLevel];
                    if (confAttr != null && levelAttr != null
                        && confAttr.Value == PdfResetAction.b("", 13)
                        && levelAttr.Value == PdfResetAction.b("", 13))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isConformanceCorrect = true;
                        break;
                    }
                    if (nodes.InnerXml.Contains(DcConformance)
                        && nodes[DcConformance].InnerText == PdfResetAction.b("", 13)
                        && nodes[DcLevel].InnerText == PdfResetAction.b("", 13))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isConformanceCorrect = true;
                        break;
                    }
                }
                if (isConformanceCorrect)
                {
                    break;
                }
            }
            // When XMP does not confirm the level, the result is None, even if OutputIntents had
            // claimed PDF/A-1b.
            if (!isConformanceCorrect)
            {
                conformanceLevel = PdfConformanceLevel.None;
            }
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // This is normally already set by UpdateDocumentInformation during loading. The
            // fallback reads the trailer entry, or uses the base default when that entry does not
            // resolve to a dictionary.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary docInfoDic = PdfFileReader.Dereference(trailer.Get(PdfResetAction.b("", 11))) as PdfDictionary;
                if (docInfoDic == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(docInfoDic, this.Catalog);
                }
            }
            return documentInformation;
        }
    }

    #endregion
    #region constructors

    /// <summary>
    /// Create PDF document from fileName.
    /// </summary>
    /// <param name="fileName">PDFFileName</param>
    public PdfFileDocument(string fileName)
        : this(Create(fileName))
    {
        // Runs after the chained constructor has loaded the stream. The document owns the
        // FileStream it opened, and filePath lets SaveToFile copy the result back to disk.
        ownsStream = true;
        filePath = fileName;
    }

    /// <summary>
    /// Loads the PDF document from a file at the specified path.
    /// </summary>
    /// <param name="fileName">The specified file path of a PDF document.</param>
    /// <param name="password">The user password of the specified PDF document.</param>
    public PdfFileDocument(string fileName, string password)
        : this(Create(fileName), password)
    {
        ownsStream = true;
        FileName = password;
        filePath = fileName;
    }

    /// <summary>
    /// Create PDF document based on existing PDF data
    /// </summary>
    /// <param name="sourcePdfData">存在的PDF数据</param>
    public PdfFileDocument(byte[] sourcePdfData)
        : this(Create(sourcePdfData))
    {
        // The MemoryStream over the caller's array was created here, so the document owns it.
        ownsStream = true;
    }

    public PdfFileDocument(byte[] sourcePdfData, string password)
        : this(Create(sourcePdfData), password)
    {
        FileName = password;
        ownsStream = true;
    }

    /// <summary>
    /// Create PDF document based on existing PDF stream
    /// </summary>
    /// <param name="sourcePdfStream">存在的PDF stream数据</param>
    public PdfFileDocument(Stream sourcePdfStream)
    {
        // Allocated before argument checks, so SaveToFile always has a scratch target.
        memoryBuffer = new MemoryStream();
        if (sourcePdfStream == null)
            throw new ArgumentNullException("sourcePdfStream");

        Stream stream;
        // Preprocess copies the data into a new MemoryStream and disposes the caller's stream, so
        // the document never reads the passed stream after this point.
        stream = Preprocess(sourcePdfStream);
        Load(stream);
    }

    public PdfFileDocument(Stream sourcePdfStream, string password)
    {
        memoryBuffer = new MemoryStream();
        // Both arguments are required, but an empty password is accepted and is what
        // CheckEncryption tries for unprotected files. This overload loads the stream as given,
        // without Preprocess.
        if (sourcePdfStream == null || password == null)
            throw new ArgumentNullException(PdfResetAction.b("", 16));
        this.password = password;

        Load(sourcePdfStream);
    }

    /// <summary>
    /// The finalizer passes false, so page renderers are left alone, but an owned source stream is
    /// still closed.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    #endregion

    #region helpers

    /// <summary>
    /// Opens the file read-write when it can, so SaveToFile is able to write into the same stream.
    /// FileShare.Read still lets other readers open the file.
    /// </summary>
    private static Stream Create(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException("fileName");
        if (!File.Exists(fileName))
            throw new ArgumentException(PdfResetAction.b("", 11), PdfResetAction.b("", 11));

        FileInfo file = new FileInfo(fileName);
        bool isReadOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;

        // A read-only file, or an IOException such as another process holding a write lock, falls
        // back to read-only access; SaveToFile then throws because the stream cannot be written.
        if (isReadOnly)
            return file.OpenRead();

        try
        {
            return file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            // Readability is preferable to writability.
            return file.OpenRead();
        }
    }

    private static Stream Create(byte[] sourcePdfData)
    {
        // The array is wrapped in a MemoryStream rather than copied into a file.
        if (sourcePdfData == null)
            throw new ArgumentNullException("sourcePdfData");
        return new MemoryStream(sourcePdfData);
    }

    /// <summary>
    /// Reads the entire stream from position 0 and removes trailing zero bytes. For example, a
    /// 1000-byte input whose last 24 bytes are zero gives a 976-byte stream.
    /// </summary>
    private Stream Preprocess(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int end = data.Length - 1;
        while (data[end] == 0)
        {
            end--;
        }
        byte[] trimmed = new byte[end + 1];
        Array.Copy(data, trimmed, end + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        // The input stream is disposed here, and the document keeps only the trimmed copy.
        stream.Dispose();
        return result;
    }

    /// <summary>
    /// Follows at most one indirect reference and returns null when the value is not a dictionary.
    /// </summary>
    private static PdfDictionary ResolveDictionary(IPdfObject value)
    {
        if (value is ObjectReference)
        {
            return (value as ObjectReference).Object as PdfDictionary;
        }
        return value as PdfDictionary;
    }

    #endregion

    #region Save function

    /// <summary>
    /// Save this document back to its source.
    /// </summary>
    public void SaveToFile()
    {
        // The document is first rendered into memoryBuffer; that call also runs PreSave before the
        // real write below.
        Save(memoryBuffer);
        if (!sourceStream.CanWrite)
            throw new PdfException("Save file failed.");

        using (PdfFileWriter writer = new PdfFileWriter(sourceStream))
        {
            // In incremental mode the update is appended after the current end of the source
            // stream. Otherwise Save rewrites the stream from position 0.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Seek(writer.Length);
                WriteDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(sourceStream);
            }

            // Only documents opened from a path have filePath set. For them, the whole source
            // stream is copied into the file on disk.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)sourceStream.Length;
                    sourceStream.Position = 0L;
                    byte[] data = new byte[length];
                    sourceStream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Saves the entire document to the specified Stream.
    /// </summary>
    /// <param name="stream">The stream to which to save.</param>
    public override void Save(Stream stream)
    {
        PdfFileWriter writer = new PdfFileWriter(stream);
        PdfFileReader fileCrossReferenceTable = null;
        try
        {
            PreSave();
            // Appending is chosen only when all of these hold: the encryption state is unchanged,
            // an existing encryptor has not been modified, incremental update is on, and the
            // header version still equals FileStructure.Version. A file with a 1.2 header
            // therefore always gets a full rewrite, because loading turned incremental update off.
            bool appendOnly = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version;

            if (appendOnly)
            {
                // The loaded bytes are copied unchanged first, so the appended cross-reference
                // section can point at their existing offsets.
                CopyOriginalData(writer);
                WriteDocument(writer);
            }
            else
            {
                // A fresh reader over the same stream and encrypt dictionary stands in as the
                // cross table while every object is written as a new file. The finally block puts
                // the loaded reader back, so the document keeps working after the save.
                fileCrossReferenceTable = CrossTable;
                SetCrossTable(new PdfFileReader(fileCrossReferenceTable.Stream, fileCrossReferenceTable.EncryptDictionary));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    SetCrossTable(fileCrossReferenceTable);
                }
            }
        }
        finally
        {
            // The writer is disposed even when writing throws.
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached. Otherwise it creates an empty AcroForm,
    /// references it from the catalog, and sets it as the catalog's fields.
    /// </summary>
    public void CreateForm()
    {
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.AddItem("AcroForm", new ObjectReference((IPdfWrapper)formWidget));
            Catalog.Fields = formWidget;
        }
    }

    #region signatures

    /// <summary>
    /// Returns the result of SignatureHelper's Verify. An empty name or a form without fields
    /// throws before the search, and any later failure becomes an ArgumentException naming the
    /// field.
    /// </summary>
    internal override bool VerifySignature(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException("Name cannot be null.");
        }
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("Pdf is no signature field.");
        }
        PdfSignatureFieldWidget fw = FindSignatureField(form, name);
        if (fw == null)
        {
            throw new ApplicationException(string.Format(PdfResetAction.b("", 5), name));
        }
        PdfDictionary fieldDictionary = fw.Dictionary;

        try
        {
            // The field's V entry, direct or referenced, is the signature dictionary whose
            // byte-range array selects the signed bytes.
            PdfDictionary signature = ResolveDictionary(fieldDictionary.Get("V"));
            PdfArray byteRange = signature.Get(PdfResetAction.b("", 5)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = signature.Get(PdfResetAction.b("", 5)) as PdfArray;
            }
            byte[] signedContent = GetSignedContent(byteRange);

            // When the field after the named one in FieldsWidget is a signature field with a
            // different T, this signature is checked against the bytes that field's own range
            // selects. When it is not a signature field, the null dictionary access lands in the
            // catch.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(form, name);
            PdfDictionary nextDictionary = nextField.Dictionary;
            if (nextDictionary != null
                && nextDictionary.Get("T") != null
                && (nextDictionary.Get("T") as PdfString).Value != name)
            {
                byteRange = nextDictionary.Get(PdfResetAction.b("", 5)) as PdfArray;
                if (byteRange == null)
                {
                    byteRange = nextDictionary.Get(PdfResetAction.b("", 5)) as PdfArray;
                }
                byte[] nextContent = GetSignedContent(byteRange);
                return SignatureHelper.FromDictionary(signature).Verify(nextContent);
            }
            return SignatureHelper.FromDictionary(signature).Verify(signedContent);
        }
        catch
        {
            throw new ArgumentException(string.Format("Id: {0}, Object not found.", name));
        }
    }

    /// <summary>
    /// Matches signature fields on their T string; fields that are not signature fields are
    /// skipped.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string strFieldName)
    {
        PdfSignatureFieldWidget fw = null;
        for (int nIndex = 0; nIndex < form.FieldsWidget.Count; nIndex++)
        {
            fw = form.FieldsWidget[nIndex] as PdfSignatureFieldWidget;
            if (fw == null)
            {
                continue;
            }
            PdfDictionary fwDict = fw.Dictionary;
            if (fwDict != null && fwDict.Get("T") != null
                && (fwDict.Get("T") as PdfString).Value == strFieldName)
            {
                return fw;
            }
        }
        return fw;
    }

    /// <summary>
    /// Returns the entry after the match, cast to a signature field (null if it is some other field
    /// type), or the match itself when it is the last entry.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string strFieldName)
    {
        PdfSignatureFieldWidget fw = null;
        for (int nIndex = 0; nIndex < form.FieldsWidget.Count; nIndex++)
        {
            fw = form.FieldsWidget[nIndex] as PdfSignatureFieldWidget;
            if (fw == null)
            {
                continue;
            }
            PdfDictionary fwDict = fw.Dictionary;
            if (fwDict != null && fwDict.Get("T") != null
                && (fwDict.Get("T") as PdfString).Value == strFieldName)
            {
                if (nIndex != form.FieldsWidget.Count - 1)
                {
                    return form.FieldsWidget[nIndex + 1] as PdfSignatureFieldWidget;
                }
                return fw;
            }
        }
        return fw;
    }

    /// <summary>
    /// Like FindSignatureField, but it returns the field's dictionary and returns null when no
    /// field matches.
    /// </summary>
    private PdfDictionary FindSignatureFieldDictionary(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException("name cannot be null.");
        }
        PdfFormWidget form = (PdfFormWidget)this.Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("Pdf is no signature field.");
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget fw = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (fw == null)
            {
                continue;
            }
            PdfDictionary fwDict = fw.Dictionary;
            if (fwDict != null && fwDict.Get("T") != null
                && (fwDict.Get("T") as PdfString).Value == name)
            {
                return fwDict;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for an unknown field name. Resolving or parsing failures become an
    /// ArgumentException.
    /// </summary>
    internal byte[] GetSignatureBytes(string name)
    {
        PdfDictionary fwDict = FindSignatureFieldDictionary(name);
        if (fwDict == null)
        {
            return null;
        }
        try
        {
            PdfDictionary signatureDictionary = ResolveDictionary(fwDict.Get("V"));
            return SignatureHelper.FromDictionary(signatureDictionary).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format("Id: {0}, Object not found.", name));
        }
    }

    /// <summary>
    /// Returns the raw bytes of one string entry of the signature dictionary. A missing entry makes
    /// the cast yield null, which ends in the ArgumentException.
    /// </summary>
    internal byte[] GetSignatureContents(string name)
    {
        PdfDictionary fwDict = FindSignatureFieldDictionary(name);
        if (fwDict == null)
        {
            return null;
        }
        try
        {
            PdfDictionary signatureDictionary = ResolveDictionary(fwDict.Get("V"));
            return (signatureDictionary.Get(PdfResetAction.b("", 10)) as PdfString).Bytes;
        }
        catch
        {
            throw new ArgumentException(string.Format("Id: {0}, Object not found.", name));
        }
    }

    /// <summary>
    /// The ranges come in start/count pairs, and a trailing odd element is ignored. Every pair is
    /// checked against the stream length before the buffer is allocated, so negative or oversized
    /// values throw instead of allocating. For [0 100 300 50] over a 400-byte stream, the total is
    /// 150: bytes 0–99 fill content[0..99], then bytes 300–349 fill content[100..149].
    /// </summary>
    private byte[] GetSignedContent(PdfArray byteRange)
    {
        long streamLength = sourceStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange.Get(2 * i) as PdfNumber).IntValue;
            int count = (byteRange.Get(2 * i + 1) as PdfNumber).IntValue;
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new PdfException("Invalid byte range.");
            }
            total += count;
            if (total > streamLength)
            {
                throw new PdfException("Invalid byte range.");
            }
        }
        byte[] content = new byte[total];
        int length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            GetOffset(content, (byteRange.Get(2 * i) as PdfNumber).IntValue, length, (byteRange.Get(2 * i + 1) as PdfNumber).IntValue);
            length = (byteRange.Get(2 * i + 1) as PdfNumber).IntValue;
        }
        return content;
    }

    /// <summary>
    /// Reads at an absolute position and then restores the stream position, so the parser's place
    /// in the stream is not disturbed. It returns the number of bytes actually read.
    /// </summary>
    private int GetOffset(byte[] data, int position, int offset, int length)
    {
        long streamPos = sourceStream.Position;
        sourceStream.Seek(position, SeekOrigin.Begin);
        int r = sourceStream.Read(data, offset, length);
        sourceStream.Seek(streamPos, SeekOrigin.Begin);
        return r;
    }

    #endregion

    /// <summary>
    /// Create Attachment Collection
    /// </summary>
    /// <returns></returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection and registers the new one in the catalog's Names tree.
        attachments = new PdfAttachmentCollection();
        Catalog.CreateArray();
        Catalog.Names.AddToCollection(attachments);
        return attachments;
    }

    /// <summary>
    /// Create CatalogBookmark 
    /// </summary>
    /// <returns></returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached collection and stores a reference to it in the catalog.
        bookmarks = new PdfBookmarkCollection();
        Catalog.AddItem(PdfResetAction.b("", 14), new ObjectReference((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    #region internal functions

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there are fields to add, so an empty list leaves the catalog
        // unchanged.
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }

        for (int index = 0; index < fields.Count; ++index)
            Form.Fields.AddField(fields[index], page);
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase pageToImport, List<PdfArray> fieldsReferences)
    {
        return Pages.ImportPage(doc, pageToImport, fieldsReferences);
    }

    internal override PdfForm GetForm()
    {
        // Returns a form in either case, because CreateForm caches the new widget that the Form
        // getter then returns.
        PdfFormWidget form = this.Form as PdfFormWidget;
        if (form == null)
        {
            CreateForm();
        }
        return this.Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// isDisposed makes repeated calls harmless. Renderers are disposed only on explicit disposal,
    /// because a finalizer should not touch other managed objects.
    /// </summary>
    private void Dispose(bool explicitDisposing)
    {
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        if (explicitDisposing && Pages.Count > 0)
        {
            for (int index = 0; index < Pages.Count; index++)
            {
                PdfPageBase page = Pages[index];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        // A stream the caller passed in is not closed. An owned one is closed on both the explicit
        // path and the finalizer path.
        if (ownsStream && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }
        sourceStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Also reached from CheckEncryption on a wrong password. The document cannot be used after
    /// this, since Dispose clears the stream, form, pages and bookmarks.
    /// </summary>
    public override void Close(bool bespire)
    {
        m_sections = null;
        base.Close(bespire);
        Dispose();
    }

    #endregion

    /// <summary>
    /// override Clone. you can call Document.Clone() to create new one same as Document.
    /// </summary>
    /// <returns>return document.Clone() Object</returns>
    public override object Clone()
    {
        // MemberwiseClone makes a shallow copy, so the clone shares the source stream, cross table
        // and cached wrappers. Disposing either one with ownsStream set closes the stream for
        // both.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Replaces the PageLabels number array. Each kid of the page-tree root is treated as a section
    /// whose own Kids count advances the page index. With sections of 3 and 5 pages, the array
    /// becomes [0, label0, 3, label1]. A null label is replaced with a default PdfPageNumber.
    /// </summary>
    internal void RebuildPageNumbers()
    {
        PdfDictionary pageLabels = Catalog.Get("PageLabels") as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty("PageLabels", pageLabels);
        }
        PdfArray numArray = new PdfArray();
        pageLabels.SetProperty(PdfResetAction.b("", 10), numArray);
        IPdfObject pagesReference = Catalog.Get(PdfResetAction.b("", 10));
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages.Get(PdfResetAction.b("", 10)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber pageNumber = pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numArray.Add(new PdfNumber(pageIndex));
            ObjectReference sectionReference = kids.Get(i) as ObjectReference;
            PdfDictionary section = CrossTable.GetObject(sectionReference) as PdfDictionary;
            PdfArray sectionKids = section.Get(PdfResetAction.b("", 10)) as PdfArray;
            pageIndex += sectionKids.Count;
            numArray.Add(((IPdfWrapper)pageNumber).Element);
        }
    }

    #region loading

    /// <summary>
    /// Load Document stream 
    /// </summary>
    /// <param name="stream"></param>
    private void Load(Stream stream)
    {
        if (!stream.CanSeek)
        {
            throw new ArgumentException(PdfResetAction.b("", 16), PdfResetAction.b("", 16));
        }
        if (!stream.CanRead)
        {
            throw new ArgumentException(PdfResetAction.b("", 16), PdfResetAction.b("", 16));
        }
        sourceStream = stream;
        TrailerSection trailer = new TrailerSection();
        SetTrailerSection(trailer);
        this.m_sections = new PdfSectionCollection(this);
        PdfFileReader reader = new PdfFileReader(stream);
        reader.SetDocument(this);
        SetCrossTable(reader);
        isEncrypted = CheckEncryption();
        SetCatalog(CreateCatalog());
        UpdateDocumentInformation();
        DetermineVersion();
        DetermineTaggedPDF();
    }

    /// <summary>
    /// Sets TaggedPdf from a boolean in a catalog sub-dictionary. When that dictionary or key is
    /// missing, the flag is left as it was.
    /// </summary>
    private void DetermineTaggedPDF()
    {
        PdfDictionary markInfoDict = CrossTable.DocumentCatalog.Get(PdfResetAction.b("", 1)) as PdfDictionary;
        if (markInfoDict != null && markInfoDict.ContainsKey(PdfResetAction.b("", 1)))
        {
            PdfBoolean marked = markInfoDict.Get(PdfResetAction.b("", 1)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void DetermineVersion()
    {
        FileStructure.Version = GetVersion(true);
    }

    /// <summary>
    /// Reads the header tokens from the start of the source stream. A missing marker or an unlisted
    /// version string gives 1.5.
    /// </summary>
    private PdfVersion GetVersion(bool checkHeader)
    {
        PdfVersion localVersion = PdfVersion.Version1_5;
        PdfTokenReader reader = new PdfTokenReader(sourceStream);
        reader.Position = 0L;
        string token = reader.ReadToken();
        if (token.StartsWith(PdfResetAction.b("", 3)))
        {
            token = reader.ReadToken();
            if (token != null)
            {
                switch (token)
                {
                    case "1.0":
                        localVersion = PdfVersion.Version1_0;
                        break;
                    case "1.1":
                        localVersion = PdfVersion.Version1_1;
                        break;
                    case "1.2":
                        localVersion = PdfVersion.Version1_2;
                        // Only the call made while loading turns incremental update off for 1.2
                        // files. The comparison call from Save passes false and leaves the setting
                        // alone.
                        if (checkHeader)
                        {
                            FileStructure.IncrementalUpdate = false;
                        }
                        break;
                    case "1.3":
                        localVersion = PdfVersion.Version1_3;
                        break;
                    case "1.4":
                        localVersion = PdfVersion.Version1_4;
                        break;
                    case "1.5":
                        localVersion = PdfVersion.Version1_5;
                        break;
                    case "1.6":
                        localVersion = PdfVersion.Version1_6;
                        break;
                    case "1.7":
                        localVersion = PdfVersion.Version1_7;
                        break;
                }
            }
        }
        return localVersion;
    }

    /// <summary>
    /// The raw catalog dictionary is replaced in PdfObjects by its wrapper, so later lookups of
    /// that object yield the PdfCatalog.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.Replace(CrossTable.DocumentCatalog, catalog);
        CheckReadiness(catalog);
        return catalog;
    }

    /// <summary>
    /// IsReady becomes true only when a catalog entry, direct or referenced, resolves to a
    /// dictionary holding the checked key. Every other shape leaves it unchanged.
    /// </summary>
    private void CheckReadiness(PdfDictionary catalog)
    {
        if (!catalog.ContainsKey(PdfResetAction.b("", 15)))
        {
            return;
        }
        PdfDictionary target;
        if (catalog.Get(PdfResetAction.b("", 15)) is ObjectReference)
        {
            ObjectReference reference = catalog.Get(PdfResetAction.b("", 15)) as ObjectReference;
            target = reference.Object as PdfDictionary;
        }
        else if (catalog.Get(PdfResetAction.b("", 15)) is PdfDictionary)
        {
            target = catalog.Get(PdfResetAction.b("", 15)) as PdfDictionary;
        }
        else
        {
            return;
        }
        if (target != null
            && (target.ContainsKey(PdfResetAction.b("", 15)) || target.ContainsKey(PdfResetAction.b("", 15))))
        {
            IsReady = true;
        }
    }

    /// <summary>
    /// For encrypted files that have XMP metadata, each information entry that exists is
    /// overwritten with the XMP value when that value is non-empty and differs. In every case where
    /// an information dictionary exists, it is then wrapped and swapped into PdfObjects.
    /// </summary>
    private void UpdateDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfObject infoObject = CrossTable.Trailer.Get(PdfResetAction.b("", 18));
        if (infoObject != null)
        {
            // The trailer value is wrapped in an ObjectReference before dereferencing, and
            // anything that does not resolve to a dictionary leaves info null.
            ObjectReference reference = new ObjectReference(infoObject);
            info = PdfFileReader.Dereference(reference) as PdfDictionary;
        }

        if (info != null && isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey(PdfResetAction.b("", 18))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.Get(PdfResetAction.b("", 18)) as PdfString).Value)
            {
                info.SetProperty(PdfResetAction.b("", 18), new PdfString(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey(PdfResetAction.b("", 18))
                && metadata.DublinCoreSchema.Title.Values != null
                && metadata.DublinCoreSchema.Title.Values[0] != string.Empty
                && metadata.DublinCoreSchema.Title.Values[0] != (info.Get(PdfResetAction.b("", 18)) as PdfString).Value)
            {
                info.SetProperty(PdfResetAction.b("", 18), new PdfString(metadata.DublinCoreSchema.Title.Values[0]));
            }

            if (info.ContainsKey(PdfResetAction.b("", 18))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Creator.Text != string.Empty
                && metadata.DublinCoreSchema.Creator.Text != (info.Get(PdfResetAction.b("", 18)) as PdfString).Value)
            {
                info.SetProperty(PdfResetAction.b("", 18), new PdfString(metadata.DublinCoreSchema.Creator.Text));
            }

            if (info.ContainsKey(PdfResetAction.b("", 18))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.Get(PdfResetAction.b("", 18)) as PdfString).Value)
            {
                info.SetProperty(PdfResetAction.b("", 18), new PdfString(metadata.BasicSchema.CreatorTool));
            }

            if (info.ContainsKey(PdfResetAction.b("", 18))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.Get(PdfResetAction.b("", 18)) as PdfString).Value)
            {
                DateTime createDate = metadata.BasicSchema.CreateDate;
                info.SetProperty(PdfResetAction.b("", 18), new PdfString(createDate.ToString(PdfResetAction.b("", 18))));
            }

            if (info.ContainsKey(PdfResetAction.b("", 18))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.Get(PdfResetAction.b("", 18)) as PdfString).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.ModifyDate;
                info.SetProperty(PdfResetAction.b("", 18), new PdfString(modifyDate.ToString(PdfResetAction.b("", 18))));
            }
        }

        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfWrapper)documentInformation).Element);
        }
    }

    /// <summary>
    /// Returns false when there is no encrypt dictionary. Otherwise the trailer's ID array is
    /// required, and its first element is checked together with the password.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
        if (encryptDictionary == null)
        {
            return encrypted;
        }
        if (password == null)
        {
            password = string.Empty;
        }
        IPdfObject idObject = trailer.Get(PdfResetAction.b("", 1));
        if (idObject == null)
        {
            throw new PdfDocumentException(PdfResetAction.b("", 1));
        }
        PdfArray id = idObject as PdfArray;
        PdfString firstId = id.Get(0) as PdfString;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary.ContainsKey(PdfResetAction.b("", 1)))
        {
            encryptor.SetEncryptMetadata((encryptDictionary.Get(PdfResetAction.b("", 1)) as PdfBoolean).Value);
        }
        encryptor.ReadFromDictionary(encryptDictionary);
        // A wrong password closes the document before throwing, so the owned stream is released.
        if (!encryptor.CheckPassword(password, firstId))
        {
            Close(true);
            throw new PdfDocumentException(PdfResetAction.b("", 1));
        }
        // Once the password is accepted, the encryptor is shared by the new PdfSecurity object and
        // the cross table.
        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.Encryptor = encryptor;
        return encrypted;
    }

    /// <summary>
    /// Returns null when AcroForm is absent or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfFileReader.Dereference(catalog.Get("AcroForm")) as PdfDictionary;
    }

    /// <summary>
    /// Returns null when Names is absent or does not resolve to a dictionary; Attachments relies on
    /// this.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfFileReader.Dereference(catalog.Get("Names")) as PdfDictionary;
    }

    #endregion

    #region writing

    /// <summary>
    /// Page labels are rebuilt before the cross table is saved, so they are part of the output. The
    /// object stream section is attached to the writer after the save.
    /// </summary>
    private void WriteDocument(PdfFileWriter writer)
    {
        writer.SetDocument(this);
        if (hasPageNumbers)
        {
            RebuildPageNumbers();
        }
        CrossTable.Save(writer);
        ObjectStreamSection section = new ObjectStreamSection(writer);
        SetObjectStreamSection(section);
    }

    /// <summary>
    /// The whole source stream is buffered in memory and written at the start of the output, which
    /// the appended update then follows.
    /// </summary>
    private void CopyOriginalData(PdfFileWriter writer)
    {
        long length = sourceStream.Length;
        byte[] data = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    #endregion
}
