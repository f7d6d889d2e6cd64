/*
 * Loads an existing PDF from a file path, byte array or stream into an in-memory copy, parses its
 * cross-reference data and catalog, and exposes the document's form, bookmarks, attachments, color
 * space, conformance level and signatures on top of that copy. Every constructor goes through
 * TrimTrailingZeros and then LoadDocument, which stores the copy in inputStream. The lazy getters,
 * the signature checks and both save paths all read from that one stream. Save either appends an
 * incremental update after the original bytes or rewrites the document through a temporary cross
 * table, and WriteToFile drives Save back toward the source. ReleaseResources, reached from
 * Dispose, Close or the finalizer, tears the shared state down once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password passed to Security.Authenticate by reference during LoadDocument; the password
    /// constructors set it before loading.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// In-memory copy of the loaded bytes, assigned only in LoadDocument and cleared on release;
    /// signature byte ranges, version reads and incremental saves all index into it.
    /// </summary>
    private Stream inputStream;
    /// <summary>
    /// Result of Security.Authenticate at load time; Save and WriteToFile compare it with
    /// Security.Enabled to decide whether an incremental update is allowed.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget formWidget;
    /// <summary>
    /// Makes InteractiveForm attempt MergeWidgetAnnotations at most once, even when that pass finds
    /// no fields.
    /// </summary>
    private bool formCreated;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Decides whether ReleaseResources closes inputStream; the stream-and-password constructors
    /// leave it false.
    /// </summary>
    private bool isFileBased;
    private bool isDisposed;
    /// <summary>
    /// Target of the full save in WriteToFile; every constructor creates it and release closes it.
    /// </summary>
    private MemoryStream memoryBuffer;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string filePath;
    private PdfPageNumber startingPageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Raised by SetStartingPageNumber so WriteDocument rebuilds the page label array before
    /// writing.
    /// </summary>
    private bool pageNumbersChanged;
    private bool isLocked;
    /// <summary>
    /// Path given to the file-name constructors; WriteToFile writes back to it only when it is
    /// non-empty.
    /// </summary>
    private string sourceFile;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Set only after the original bytes have been copied in the incremental path of Save.
    /// </summary>
    private bool isSaved;
    /// <summary>
    /// Consulted by InteractiveForm: a signed document without a form dictionary gets a fresh form
    /// registered in the catalog.
    /// </summary>
    private bool isSigned;
    private SecurityHandler securityHandler;

    /// <summary>
    /// Holds the flag that DetectLockedContent raises while the catalog is created at load time.
    /// </summary>
    internal bool IsLocked()
    {
        return isLocked;
    }

    internal void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    public override PdfPageNumber StartingPageNumber
    {
        get
        {
            return startingPageNumber;
        }
    }

    /// <summary>
    /// Each call appends another page number to pageNumbers rather than replacing one, and creates
    /// the collection on first use. RebuildCrossReference later pairs entry i with the i-th kid of
    /// the page tree, so call order matters. Because the flag is raised here, pageNumbers is
    /// non-null whenever the rebuild runs.
    /// </summary>
    public override void SetStartingPageNumber(PdfPageNumber value)
    {
        if (pageNumbers == null)
        {
            pageNumbers = new PdfPageNumberCollection();
        }
        pageNumbersChanged = true;
        pageNumbers.Add(value);
    }

    internal string FilePath()
    {
        return filePath;
    }

    internal void SetFilePath(string value)
    {
        filePath = value;
    }

    /// <summary>
    /// Built lazily on first access and cached afterwards. When the catalog holds an attachments
    /// dictionary, it is wrapped together with the cross table and handed back to the catalog.
    /// Otherwise CreateAttachments makes an empty collection and registers it under the catalog's
    /// names tree.
    /// </summary>
    public override PdfAttachmentCollection Attachments()
    {
        if (attachments == null)
        {
            PdfDictionary dictionary = GetAttachmentsDictionary();
            if (dictionary == null)
            {
                CreateAttachments();
            }
            else
            {
                attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                Catalog.SetAttachments(attachments);
            }
        }
        return attachments;
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are reported; any other stored value reads back as RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace == PdfColorSpace.RGB
                || colorSpace == PdfColorSpace.CMYK
                || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Uses the same three-way filter as the getter, so passing any member of PdfColorSpace other
    /// than RGB, CMYK or GrayScale leaves the document in RGB.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value == PdfColorSpace.RGB
            || value == PdfColorSpace.CMYK
            || value == PdfColorSpace.GrayScale)
        {
            colorSpace = value;
            return;
        }
        colorSpace = PdfColorSpace.RGB;
    }

    public bool IsSigned()
    {
        return isSigned;
    }

    public void SetIsSigned(bool value)
    {
        isSigned = value;
    }

    /// <summary>
    /// Returns the cached form once one has been resolved. Until then every call resolves again,
    /// but the widget-merge pass is attempted only once.
    /// </summary>
    public override PdfForm InteractiveForm
    {
        get
        {
            if (formWidget != null)
            {
                return formWidget;
            }
            // The dictionary found by GetPageTreeRoot is wrapped and registered as the catalog's
            // form.
            PdfDictionary acroForm = GetPageTreeRoot();
            if (acroForm != null)
            {
                formWidget = new PdfFormWidget(acroForm, CrossTable);
                Catalog.SetForm(formWidget);
            }
            else if (IsSigned())
            {
                // A signed document without that dictionary still needs a form to hold its
                // signature fields, so a new one is created and stored in the catalog through a
                // reference holder.
                formWidget = new PdfFormWidget(CrossTable);
                Catalog.SetProperty(PdfNamedAction.b("", 18), new PdfReferenceHolder(formWidget));
                Catalog.SetForm(formWidget);
            }
            // Reached only when neither source produced a form. formCreated is raised before
            // merging, so a document with no widget fields does not rescan its pages on every
            // access.
            if (formWidget == null && !formCreated)
            {
                formCreated = true;
                MergeWidgetAnnotations();
            }
            // Applies only to forms wrapped from an existing dictionary: a boolean entry there is
            // copied into SetNeedAppearances, and a missing or non-boolean entry gives false.
            if (acroForm != null && formWidget != null)
            {
                if (acroForm.ContainsKey(PdfNamedAction.b("", 18))
                    && acroForm.GetItem(PdfNamedAction.b("", 18)) is PdfBoolean)
                {
                    formWidget.SetNeedAppearances((acroForm.GetItem(PdfNamedAction.b("", 18)) as PdfBoolean).GetValue());
                }
                else
                {
                    formWidget.SetNeedAppearances(false);
                }
            }
            return formWidget;
        }
    }

    /// <summary>
    /// Builds a form from widget annotations on loaded pages. The local form serves only as a
    /// factory for CreateField. formWidget itself is created and registered in the catalog on the
    /// first annotation that yields a field, so a document whose annotations yield no field keeps a
    /// null form. Each accepted annotation is recorded both as a terminal field and as a field. The
    /// static PdfPageBase.SkipWidgetMerge switch turns the whole pass off for every document.
    /// </summary>
    private void MergeWidgetAnnotations()
    {
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.SkipWidgetMerge)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            // Only PdfPageWidget pages expose TerminalAnnotation; other page types are skipped.
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = form.FieldsWidget.CreateField(annotation);
                if (field != null)
                {
                    if (formWidget == null)
                    {
                        formWidget = new PdfFormWidget(CrossTable);
                        Catalog.SetForm(formWidget);
                    }
                    formWidget.TerminalFields.Add(annotation);
                    formWidget.FieldsWidget.AddField(field);
                }
            }
        }
    }

    /// <summary>
    /// Lazy and cached. If the catalog has the entry, its dereferenced dictionary is wrapped and
    /// Initialize reads the existing items. Otherwise CreateBookmarks registers an empty collection
    /// in the catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey(PdfNamedAction.b("", 13)))
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.b("", 13))) as PdfDictionary;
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

    /// <summary>
    /// Created on first request with this document as its owner and reused afterwards.
    /// </summary>
    internal SecurityHandler GetSecurityHandler()
    {
        if (securityHandler == null)
        {
            securityHandler = new SecurityHandler(this);
        }
        return securityHandler;
    }

    /// <summary>
    /// A level other than None set here is returned directly by ConformanceLevel and skips all
    /// detection; setting None makes the next call detect again.
    /// </summary>
    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// Detects the level once and caches it in conformanceLevel, so later calls return any non-None
    /// result directly. The catalog's output intents array is scanned first: a matching subtype
    /// gives Pdf_A1B, or a matching subtype together with a matching document-information string
    /// gives Pdf_X1A2001. A Pdf_X1A2001 result skips the XMP scan. When there is no array, or
    /// Pdf_A1B was found, the XMP metadata is scanned two levels deep.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
        {
            return conformanceLevel;
        }
        PdfArray outputIntents = Catalog.GetItem(PdfNamedAction.b("", 7)) as PdfArray;
        if (outputIntents != null)
        {
            for (int i = 0; i < outputIntents.Count(); i++)
            {
                // Entries that are not dictionaries are ignored.
                PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }
                PdfName subtype = intent.GetItem(PdfNamedAction.b("", 7)) as PdfName;
                if (subtype.GetValue() == PdfNamedAction.b("", 7))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.GetValue() == PdfNamedAction.b("", 7)
                    && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 7)))
                {
                    PdfString version = DocumentInformation.Dictionary.GetItem(PdfNamedAction.b("", 7)) as PdfString;
                    if (version.GetValue() == PdfNamedAction.b("", 7))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string partKey = PdfNamedAction.b("", 7);
            string conformanceKey = PdfNamedAction.b("", 7);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Each grandchild of the XMP root is tested in two ways. First its attributes are
            // checked. Then, if its inner XML contains the marker text, the inner text of its
            // child elements is compared. The attribute match and the first element match give
            // Pdf_A1B; the second element match gives Pdf_A1A.
            foreach (XmlNode node in xmpMeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[partKey];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceKey];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("", 7)
                        && conformanceAttribute.Value == PdfNamedAction.b("", 7))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (!child.InnerXml.Contains(PdfNamedAction.b("", 7)))
                    {
                        continue;
                    }
                    if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.b("", 7)
                        && child[conformanceKey] != null && child[conformanceKey].InnerText == PdfNamedAction.b("", 7))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.b("", 7)
                        && child[conformanceKey] != null && child[conformanceKey].InnerText == PdfNamedAction.b("", 7))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                }
                // The inner break only leaves the grandchild loop, so found carries the match out
                // of the outer loop.
                if (found)
                {
                    break;
                }
            }
            // Resets to None even when the output intents produced Pdf_A1B, so that result holds
            // only if the XMP scan also matches.
            if (!found)
            {
                conformanceLevel = PdfConformanceLevel.None;
            }
        }
        return conformanceLevel;
    }

    /// <summary>
    /// The file is opened, copied into memory by TrimTrailingZeros and then disposed because
    /// disposeSource is true, so the file is not held open while the document is in use. sourceFile
    /// is kept for WriteToFile.
    /// </summary>
    public PdfFileDocument(string filename) : this(OpenFile(filename), true)
    {
        isFileBased = true;
        sourceFile = filename;
    }

    /// <summary>
    /// Opens the file and loads it through the stream-and-password constructor, which rejects a
    /// null password; sourceFile lets WriteToFile target the file.
    /// </summary>
    public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        isFileBased = true;
        SetFilePath(password);
        sourceFile = filename;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, copied, and the wrapper disposed. No source file is
    /// recorded, so WriteToFile has no file to write to.
    /// </summary>
    public PdfFileDocument(byte[] data) : this(CreateStream(data), true)
    {
        isFileBased = true;
    }

    /// <summary>
    /// Works like the array constructor, but the password goes through the stream-and-password
    /// constructor, which throws on null.
    /// </summary>
    public PdfFileDocument(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        SetFilePath(password);
        isFileBased = true;
    }

    /// <summary>
    /// Shared by the file and array constructors. The source is copied before it may be disposed,
    /// so disposing it cannot affect the loaded document.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool disposeSource)
    {
        memoryBuffer = new MemoryStream();
        Stream content = null;
        if (stream == null)
        {
            throw (new ArgumentNullException(PdfNamedAction.b("", 8)));
        }
        content = TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        LoadDocument(content);
    }

    /// <summary>
    /// Same as the two-argument form, but the password is stored before LoadDocument hands it to
    /// Security.Authenticate.
    /// </summary>
    internal PdfFileDocument(Stream stream, string password, bool disposeSource)
    {
        memoryBuffer = new MemoryStream();
        Stream content = null;
        if (stream == null)
        {
            throw (new ArgumentNullException(PdfNamedAction.b("", 10)));
        }
        content = TrimTrailingZeros(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }
        userPassword = password;
        LoadDocument(content);
    }

    /// <summary>
    /// The caller's stream is copied and never disposed here, so the caller keeps ownership of it.
    /// isFileBased is set after loading, so ReleaseResources later closes the internal copy.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        memoryBuffer = new MemoryStream();
        Stream content = null;
        if (stream == null)
        {
            throw (new ArgumentNullException(PdfNamedAction.b("", 12)));
        }
        content = TrimTrailingZeros(stream);
        LoadDocument(content);
        isFileBased = true;
    }

    /// <summary>
    /// Both arguments must be non-null, and the password is stored before loading so authentication
    /// can use it. isFileBased stays false, so ReleaseResources does not close inputStream for
    /// documents built this way.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        memoryBuffer = new MemoryStream();
        Stream content = null;
        if (stream == null) { throw (new ArgumentNullException(PdfNamedAction.b("", 10))); }
        if (password == null) { throw (new ArgumentNullException(PdfNamedAction.b("", 10))); }
        userPassword = password;
        content = TrimTrailingZeros(stream);
        LoadDocument(content);
    }

    /// <summary>
    /// The finalizer passes false so page renderers, which are managed objects, are not touched
    /// during finalization.
    /// </summary>
    ~PdfFileDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// Opens the file for reading only. A null path throws ArgumentNullException and a missing file
    /// throws ArgumentException before any open is tried. A read-only file is opened with OpenRead.
    /// Any other file is opened while letting other readers share it, falling back to OpenRead if
    /// that open throws an IOException.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        else if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
        }
        FileInfo info = new FileInfo(path);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }
        else
        {
            FileStream stream;
            try
            {
                stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                stream = info.OpenRead();
            }
            return stream;
        }
    }

    /// <summary>
    /// Wraps the array without copying it; TrimTrailingZeros makes the copy that the document
    /// keeps.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        MemoryStream stream = new MemoryStream(data);
        return stream;
    }

    /// <summary>
    /// Writes the document back to its source.
    /// </summary>
    public void WriteToFile()
    {
        PdfWriter pdfDocumentWriter = null;
        FileStream fileStream = null;

        // Rewinds the shared copy. Documents loaded through these constructors hold a writable
        // MemoryStream from TrimTrailingZeros, so the CanWrite check passes for them.
        inputStream.Position = 0;
        if (inputStream.CanWrite)
        {
            pdfDocumentWriter = new PdfWriter(inputStream);
        }
        else
        {
            throw new PdfException(PdfNamedAction.b("", 10));
        }
        try
        {
            // Uses the same incremental conditions as Save, minus the version check. The update
            // goes into inputStream itself, and nothing is written to disk on this path.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate
                && inputStream.CanWrite)
            {
                pdfDocumentWriter.SetPosition(0);
                Save(inputStream);
                return;
            }

            // Otherwise a full save goes into memoryBuffer; without a recorded source file, the
            // method stops there.
            Save(memoryBuffer);
            if (string.IsNullOrEmpty(sourceFile))
            {
                return;
            }
            // FileMode.Open requires the file to still exist. It is opened for writing without
            // truncation, and the current bytes of inputStream are written from its start.
            fileStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Write);
            try
            {
                int dataLength = (int)inputStream.Length;
                inputStream.Position = 0;
                byte[] dataBytes = new byte[dataLength];
                inputStream.Read(dataBytes, 0, dataLength);
                fileStream.Write(dataBytes, 0, dataLength);
                fileStream.Flush();
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Dispose();
            }
        }
        finally
        {
            if (pdfDocumentWriter != null)
                pdfDocumentWriter.Dispose();
        }
    }

    #region FormFields
    /// <summary>
    /// Adds a form widget to the catalog if none exists.
    /// </summary>
    public void EnsureFormWidget()
    {
        // Does nothing once formWidget is set. Otherwise the new form is stored in the catalog
        // through a reference holder and registered as the catalog's form, as InteractiveForm does
        // for signed documents.
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 10), new PdfReferenceHolder(formWidget));
            Catalog.SetForm(formWidget);
        }
    }

    /// <summary>
    /// Locates the named signature field, resolves its signature dictionary (direct or through a
    /// reference holder) and verifies the bytes selected by its byte-range array with
    /// SignatureHelper. Null or empty names throw ArgumentException. A form with no fields, or no
    /// matching field, throws ApplicationException. A missing signature dictionary returns false. A
    /// signature that verifies is still reported invalid unless the last range ends exactly at the
    /// end of inputStream.
    /// </summary>
    internal override bool VerifySignature(string signName)
    {
        if (signName == null || signName == "")
            throw new ArgumentException(PdfNamedAction.b("", 15));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw (new ApplicationException(PdfNamedAction.b("", 15)));
        PdfSignatureFieldWidget field = FindSignatureField(form, signName);
        if (field == null)
            throw (new ApplicationException(string.Format(PdfNamedAction.b("", 15), signName)));
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.GetItem(PdfNamedAction.b("", 15)) is PdfReferenceHolder)
                signature = (fieldDictionary.GetItem(PdfNamedAction.b("", 15)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            else
                signature = fieldDictionary.GetItem(PdfNamedAction.b("", 15)) as PdfDictionary;
            if (signature == null)
                return false;
            PdfArray byteRange = signature.GetItem(PdfNamedAction.b("", 15)) as PdfArray;
            byte[] signedBytes = GetSignedBytes(byteRange);
            bool valid = SignatureHelper.Create(signature).Verify(signedBytes);
            if (valid)
            {
                // Example: ranges [0, 840, 960, 240] end at 960 + 240 = 1200, so the result stays
                // true only for a 1200-byte stream; bytes appended after signing make it false.
                int coveredLength = 0;
                if (byteRange.Count() >= 2)
                {
                    int start = (byteRange.GetItem(byteRange.Count() - 2) as PdfNumber).IntValue();
                    int length = (byteRange.GetItem(byteRange.Count() - 1) as PdfNumber).IntValue();
                    coveredLength = start + length;
                }
                if (inputStream.Length != coveredLength)
                    valid = false;
            }
            return valid;
        }
        catch (Exception)
        {
            // Any failure inside the try, including an out-of-range byte range from
            // GetSignedBytes, is reported as an ArgumentException naming the signature.
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 15), signName));
        }
    }

    internal bool HasInvalidSignature(string signName)
    {
        // Plain negation of VerifySignature, so its exceptions propagate unchanged.
        return !VerifySignature(signName);
    }

    /// <summary>
    /// Returns the first signature field whose Signature object carries the name or, failing that,
    /// whose dictionary holds a string entry equal to it. Non-signature fields are skipped, and
    /// null means no match. Comparisons are exact and case-sensitive.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signName)
            {
                return field;
            }
            if (dictionary != null
                && dictionary.GetItem(PdfNamedAction.b("", 2)) != null
                && (dictionary.GetItem(PdfNamedAction.b("", 2)) as PdfString).GetValue() == signName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as a signature field has a child dictionary whose string entry equals
    /// the name from PdfNamedAction.b. If none does, the answer depends only on whether a
    /// dictionary under the catalog contains a particular entry. A form that exists but has no
    /// fields throws ApplicationException.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw (new ApplicationException(PdfNamedAction.b("", 5)));
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 5)))
                continue;
            PdfArray kids = PdfCrossTable.Dereference(dictionary.GetItem(PdfNamedAction.b("", 5))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 5))
                    && (PdfCrossTable.Dereference(kid.GetItem(PdfNamedAction.b("", 5))) as PdfString).GetValue() == PdfNamedAction.b("", 5))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.b("", 5))) as PdfDictionary;
        if (permissions == null || !permissions.ContainsKey(PdfNamedAction.b("", 5)))
            return false;
        return true;
    }

    /// <summary>
    /// Removes each signature field that has a child dictionary whose string entry matches a fixed
    /// name. It then deletes an entry from a dictionary under the catalog when that entry is
    /// present. A form that exists but has no fields throws ApplicationException.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw (new ApplicationException(PdfNamedAction.b("", 13)));
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 13)))
                continue;
            PdfArray kids = PdfCrossTable.Dereference(dictionary.GetItem(PdfNamedAction.b("", 13))) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.b("", 13))
                    && (PdfCrossTable.Dereference(kid.GetItem(PdfNamedAction.b("", 13))) as PdfString).GetValue() == PdfNamedAction.b("", 13))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.b("", 13))) as PdfDictionary;
        if (permissions.ContainsKey(PdfNamedAction.b("", 13)))
        {
            permissions.Remove(PdfNamedAction.b("", 13));
        }
    }

    /// <summary>
    /// Returns the encoded signature from SignatureHelper. It returns null when the name matches
    /// nothing, when the contents entry is an explicit PDF null, or when reading or encoding fails,
    /// because failures are swallowed here rather than thrown.
    /// </summary>
    internal byte[] GetSignatureBytes(string signName)
    {
        PdfDictionary signature = FindSignatureDictionary(signName);
        byte[] result = null;
        if (signature == null)
        {
            return null;
        }
        try
        {
            IPdfPrimitive contents = signature.GetItem(PdfNamedAction.b("", 11));
            if (contents is PdfNullValue)
            {
                result = null;
            }
            else
                result = SignatureHelper.Create(signature).GetEncoded();
        }
        catch
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Unlike GetSignatureBytes, a failure to read the string entry (missing or of the wrong type)
    /// throws an ArgumentException naming the signature; an unknown name still returns null.
    /// </summary>
    internal byte[] GetSignatureValue(string signName)
    {
        PdfDictionary signature = FindSignatureDictionary(signName);
        byte[] result;
        if (signature != null)
        {
            try
            {
                result = (signature.GetItem(PdfNamedAction.b("", 4)) as PdfString).GetBytes();
            }
            catch
            {
                throw (new ArgumentException(string.Format(PdfNamedAction.b("", 4), signName)));
            }
            return result;
        }
        return null;
    }

    /// <summary>
    /// Shared lookup for GetSignatureBytes and GetSignatureValue. It validates the name the way
    /// VerifySignature does, then scans signature fields for one whose dictionary carries a string
    /// entry equal to the name. It returns the resolved signature dictionary, following a reference
    /// holder when the entry is indirect. The first matching field wins, and a match whose entry is
    /// neither a reference holder nor a dictionary yields null without trying later fields.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signName)
    {
        if (signName == null || signName == "")
            throw new ArgumentException(PdfNamedAction.b("", 0));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw (new ApplicationException(PdfNamedAction.b("", 0)));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetItem(PdfNamedAction.b("", 0)) == null)
                continue;
            if ((dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfString).GetValue() != signName)
                continue;
            if (dictionary.GetItem(PdfNamedAction.b("", 0)) is PdfReferenceHolder)
                return (dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            return dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Makes two passes over the byte-range array, read as start/length pairs. The first pass
    /// rejects negative values, ranges reaching past the end of inputStream and a total larger than
    /// the stream, all before allocating; the sum uses long so start + length cannot overflow int.
    /// The second pass copies the ranges back to back. Example: [0, 840, 960, 240] gives a
    /// 1080-byte buffer holding bytes 0–839 followed by bytes 960–1199. An odd trailing element is
    /// ignored because the loop count is Count() / 2.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        int offset = 0;
        byte[] buffer = null;
        long streamLength = inputStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.Count() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).IntValue();
            int length = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue();
            if (start < 0 || length < 0 || (long)start + length > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += length;
            if (total > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }
        buffer = new byte[(int)total];
        offset = 0;
        for (int i = 0; i < byteRange.Count() / 2; i++)
        {
            int length = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue();
            ReadBytes(
                buffer,
                (byteRange.GetItem(2 * i) as PdfNumber).IntValue(),
                offset,
                length);
            offset += length;
        }
        return buffer;
    }

    /// <summary>
    /// Seeks to the absolute position, reads into the buffer at offset and restores the previous
    /// position, so callers reading inputStream elsewhere are not moved. Returns the count that
    /// Read reported.
    /// </summary>
    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        long current = inputStream.Position;
        inputStream.Seek(position, SeekOrigin.Begin);
        int read = inputStream.Read(buffer, offset, count);
        inputStream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    #region Attachments
    /// <summary>
    /// Replaces any cached collection with an empty one and registers it as the embedded-files
    /// entry of the catalog's names tree, creating that tree through CreateNames first.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }
    #endregion

    #region Bookmarks
    /// <summary>
    /// Replaces any cached collection with an empty one and stores it in the catalog through a
    /// reference holder.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 5), new PdfReferenceHolder(bookmarks));
        return bookmarks;
    }
    #endregion

    #region Save
    /// <summary>
    /// PrepareSave runs first on both paths. The incremental path applies only when the document's
    /// encryption is enabled exactly as it was at load (and, if encrypted, the encryptor is
    /// unmodified), FileStructure.IncrementalUpdate is on, and the version read now matches the one
    /// recorded at load. That path copies the original bytes and then writes the changes after
    /// them. Otherwise the document is rewritten through a fresh cross table over the same stream.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareSave();
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsModified())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version)
            {
                WriteOriginalContent(writer);
                isSaved = true;
                WriteDocument(writer);
                return;
            }
            PdfCrossTable originalTable = CrossTable;
            base.SetCrossTable(new PdfCrossTable(originalTable.GetStream(), originalTable.GetDocument()));
            // The new table is pointed at this document before anything is written to it.
            CrossTable.SetDocument(this);
            if (originalTable.GetTrailer() != null)
            {
                // Carries over only trailer entries whose lower-cased key matches one fixed name;
                // all other trailer entries of the loaded file are left behind.
                foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in originalTable.GetTrailer().GetItems())
                {
                    if (entry.Key != null && entry.Key.GetValue().ToLower() == PdfNamedAction.b("", 4))
                        CrossTable.GetTrailer().GetItems().Add(entry.Key, entry.Value);
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // The original cross table is restored in finally, so the document keeps working
                // against it after a full save, even when writing throws.
                base.SetCrossTable(originalTable);
            }
        }
    }
    #endregion

    internal override void AddFields(
        PdfDocumentBase document,
        PdfPageBase page,
        List<PdfField> fields)
    {
        // An empty list is a no-op. Otherwise a form is created first if none exists, then each
        // field is added to it with the given page, in list order.
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                EnsureFormWidget();
            }

            for (int i = 0, n = fields.Count; i < n; i++)
            {
                PdfField field = fields[i];
                Form.Fields.AddField(field, page);
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
    {
        // Delegates to Pages.ImportPage with the source document, page and reference list
        // unchanged.
        return Pages.ImportPage(document, page, references);
    }

    /// <summary>
    /// Get document information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    /// <summary>
    /// Get form of document.
    /// </summary>
    internal override PdfForm GetForm()
    {
        // When Form is not a PdfFormWidget, EnsureFormWidget creates one only if formWidget is
        // still null; the value returned is whatever Form reports afterwards.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }

    #endregion

    #region Dispose

    public override void Dispose()
    {
        // Releases resources once and suppresses the finalizer, whose only work is the same
        // release.
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        // Routes interface calls to the public override, so both entry points share the isDisposed
        // guard.
        this.Dispose();
    }

    /// <summary>
    /// Guarded by isDisposed, so repeated calls do nothing. Page renderers are disposed only when
    /// called from Dispose, and inputStream is closed only for documents flagged isFileBased.
    /// memoryBuffer is closed whenever it exists. Then the stream, form, page collection and
    /// bookmark references are cleared.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (!isDisposed)
        {
            isDisposed = true;
            if (disposing)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    PageRenderer renderer = page.RenderPage;
                    if (renderer != null)
                    {
                        renderer.Dispose();
                    }
                }
            }
            if (isFileBased && inputStream != null)
            {
                inputStream.Close();
                inputStream.Dispose();
            }
            if (memoryBuffer != null)
            {
                memoryBuffer.Close();
                memoryBuffer = null;
            }
            inputStream = null;
            formWidget = null;
            MPages = null;
            bookmarks = null;
        }
    }
    #endregion

    public override void Close(bool disposing)
    {
        // Clears the sections, lets the base class close, then disposes this document, releasing
        // its streams.
        m_sections = null;
        base.Close(disposing);
        this.Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow: the clone shares inputStream, memoryBuffer, the form and the
        // bookmark objects with this document, so disposing either one closes streams the other
        // still references.
        object clone = MemberwiseClone();
        return clone;
    }

    /// <summary>
    /// Builds the page label number array from pageNumbers. For each kid of the page tree entry, it
    /// adds the running page offset followed by the label element for that kid. It creates the
    /// labels dictionary in the catalog if missing and replaces its number array on each call.
    /// Example: kids holding 3 and 2 pages give [0, label0, 3, label1]. A null entry gets a default
    /// PdfPageNumber. WriteDocument calls it only when pageNumbersChanged is set, which guarantees
    /// pageNumbers exists.
    /// </summary>
    internal void RebuildCrossReference()
    {
        PdfDictionary labels = Catalog.GetItem(PdfNamedAction.b("", 14)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetItem(PdfNamedAction.b("", 14), labels);
        }
        PdfArray numbers = new PdfArray();
        labels.SetItem(PdfNamedAction.b("", 14), numbers);
        IPdfPrimitive pagesEntry = Catalog.GetItem(PdfNamedAction.b("", 14));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetItem(PdfNamedAction.b("", 14)) as PdfArray;
        int offset = 0;
        for (int i = 0; i < kids.Count(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(offset));
            PdfReferenceHolder kidReference = kids.GetItem(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetItem(PdfNamedAction.b("", 14)) as PdfArray;
            offset += kidPages.Count();
            numbers.Add(((IPdfWrapper)number).GetElement());
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// Requires a readable, seekable stream and keeps it as inputStream. Order matters. The cross
    /// table is built first; when its cross-reference data is incomplete, PdfXrefStreamParser
    /// parses the stream and its entries are merged in. The table must be installed before
    /// Security.Authenticate, which may update userPassword through ref. The catalog must exist
    /// before LoadVersion, because ReadVersion consults it.
    /// </summary>
    private void LoadDocument(Stream stream)
    {
        if (!stream.CanRead)
        {
            throw new ArgumentException(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
        }
        else if (!stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
        }
        inputStream = stream;
        CrossReferenceTable references = new CrossReferenceTable();
        base.SetCrossReferenceTable(references);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, this);
        if (!crossTable.GetCrossReference().IsComplete)
        {
            PdfXrefStreamParser parser = new PdfXrefStreamParser(stream, crossTable.GetCrossReference());
            Dictionary<long, XrefEntry> entries = parser.Parse();
            crossTable.GetCrossReference().MergeEntries(entries, crossTable);
        }
        base.SetCrossTable(crossTable);
        isEncrypted = Security.Authenticate(ref userPassword);
        base.SetCatalog(CreateCatalog());
        this.LoadVersion();
        this.LoadMarkInfo();
    }

    private void LoadMarkInfo()
    {
        // Copies a boolean from a dictionary under the catalog into FileStructure.TaggedPdf; when
        // the dictionary or entry is missing, the flag is left as it was.
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetItem(PdfNamedAction.b("", 16)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 16)))
        {
            PdfBoolean marked = markInfo.GetItem(PdfNamedAction.b("", 16)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void LoadVersion()
    {
        // LoadFile is raised only around the read. loading is passed as true, so a Version1_2
        // result turns off FileStructure.IncrementalUpdate. The result becomes the baseline that
        // Save compares against.
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the first two tokens from the start of inputStream and maps the version token to
    /// PdfVersion. When the catalog has a version entry, its value is prefixed with a fixed string,
    /// and if that sorts after the header token it wins. A header without the expected prefix, a
    /// missing token or an unrecognised value all give the Version1_5 default. Only the Version1_2
    /// branch has a side effect, and only when loading.
    /// </summary>
    private PdfVersion ReadVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(inputStream);
        reader.SetPosition(0);
        string header = reader.ReadToken();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 14)))
        {
            IPdfPrimitive entry = Catalog.GetItem(PdfNamedAction.b("", 14));
            if (entry is PdfReferenceHolder)
            {
                entry = (entry as PdfReferenceHolder).GetObject();
            }
            catalogVersion = string.Concat(PdfNamedAction.b("", 14), (entry as PdfName).GetValue());
        }
        if (!header.StartsWith(PdfNamedAction.b("", 14)))
        {
            return version;
        }
        string versionText = reader.ReadToken();
        if (versionText == null)
        {
            return version;
        }
        if (catalogVersion != string.Empty && string.Compare(versionText, catalogVersion) < 0)
        {
            versionText = catalogVersion;
        }
        if (versionText == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_0;
        }
        else if (versionText == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_1;
        }
        else if (versionText == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_2;
            if (loading)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (versionText == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_3;
        }
        else if (versionText == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_4;
        }
        else if (versionText == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_5;
        }
        else if (versionText == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_6;
        }
        else if (versionText == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        // Wraps the raw catalog dictionary in PdfCatalog and swaps the wrapper in with
        // PdfObjects.ReplaceObject in place of the raw dictionary; lock detection then runs
        // against the wrapper.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.ReplaceObject(CrossTable.GetDocumentCatalog(), catalog);
        this.DetectLockedContent(catalog);
        return catalog;
    }

    /// <summary>
    /// Raises the locked flag when a catalog entry, stored directly or behind a reference holder,
    /// holds a dictionary containing one of the checked entries. A second, similar check runs only
    /// if the first did not lock the document. The flag is raised here and never cleared.
    /// </summary>
    private void DetectLockedContent(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.b("", 15)))
        {
            if (catalog.GetItem(PdfNamedAction.b("", 15)) is PdfReferenceHolder)
            {
                PdfDictionary referenced = (catalog.GetItem(PdfNamedAction.b("", 15)) as PdfReferenceHolder).GetObject() as PdfDictionary;
                if (referenced != null && referenced.ContainsKey(PdfNamedAction.b("", 15)))
                {
                    SetIsLocked(true);
                }
            }
            else if (catalog.GetItem(PdfNamedAction.b("", 15)) is PdfDictionary)
            {
                PdfDictionary direct = catalog.GetItem(PdfNamedAction.b("", 15)) as PdfDictionary;
                if (direct.ContainsKey(PdfNamedAction.b("", 15)) || direct.ContainsKey(PdfNamedAction.b("", 15)))
                {
                    SetIsLocked(true);
                }
            }
        }
        if (IsLocked())
        {
            return;
        }
        if (!catalog.ContainsKey(PdfNamedAction.b("", 15)))
        {
            return;
        }
        if (catalog.GetItem(PdfNamedAction.b("", 15)) is PdfReferenceHolder)
        {
            PdfDictionary referenced = (catalog.GetItem(PdfNamedAction.b("", 15)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            if (referenced != null
                && (referenced.ContainsKey(PdfNamedAction.b("", 15)) || referenced.ContainsKey(PdfNamedAction.b("", 15))))
            {
                SetIsLocked(true);
            }
        }
        else if (catalog.GetItem(PdfNamedAction.b("", 15)) is PdfDictionary)
        {
            PdfDictionary direct = catalog.GetItem(PdfNamedAction.b("", 15)) as PdfDictionary;
            if (direct.ContainsKey(PdfNamedAction.b("", 15)) || direct.ContainsKey(PdfNamedAction.b("", 15)))
            {
                SetIsLocked(true);
            }
        }
    }

    /// <summary>
    /// Dereferences a catalog entry as a dictionary and reads an array from it. If that array is
    /// empty, or the entry holding it is absent, and the catalog has the fallback entry, the
    /// dictionary is looked up again from the catalog. InteractiveForm uses the result as the form
    /// dictionary, and null means none was found.
    /// </summary>
    internal PdfDictionary GetPageTreeRoot()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary root = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 15))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (root != null && root.ContainsKey(PdfNamedAction.b("", 15)))
        {
            fields = root.GetItem(PdfNamedAction.b("", 15)) as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.b("", 15)) && fields.Count() == 0)
        {
            root = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 15))) as PdfDictionary;
        }
        return root;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Null when the catalog entry is missing or is not a dictionary, which sends Attachments
        // down the CreateAttachments path.
        PdfDictionary dictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 15))) as PdfDictionary;
        return dictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        // Page labels are rebuilt before CrossTable.Save, so the new array is part of what gets
        // written; the save context is installed only after the write completes.
        writer.SetDocument(this);
        if (pageNumbersChanged)
        {
            RebuildCrossReference();
        }
        CrossTable.Save(writer);
        DocumentSaveContext context = new DocumentSaveContext(writer);
        base.SetSaveContext(context);
    }

    private void WriteOriginalContent(PdfWriter writer)
    {
        // Copies the whole loaded file into the writer, so an incremental update lands after the
        // original bytes and leaves them unchanged.
        long length = inputStream.Length;
        byte[] data = new byte[length];
        inputStream.Position = 0;
        inputStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    private Stream TrimTrailingZeros(Stream stream)
    {
        // Reads the whole source stream from position 0 into a new writable MemoryStream, dropping
        // every trailing zero byte. Example: content ending with a newline and three zero bytes
        // loses only the three zeros. A stream of only zero bytes gives an empty copy, since last
        // ends at -1. The source's position is moved, and the returned stream is left positioned
        // at its end.
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (last >= 0 && data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }
}
