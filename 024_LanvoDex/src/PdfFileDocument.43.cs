/*
 * Loads an existing PDF from a path, byte array or stream into an in-memory copy, parses its
 * cross-reference table (rebuilding it when the parser reports it invalid), unlocks encryption
 * with any supplied password, and exposes the catalog's form, bookmarks, attachments, information
 * dictionary and conformance level through lazily built, cached wrappers. Load runs its steps in a
 * fixed order: cross table, then security, catalog, information sync, version and mark info. Save
 * either appends an incremental update after the original bytes or rewrites the whole document
 * through a temporary fresh cross table. Signature helpers find signature fields by name, read the
 * signed bytes named by a byte-range array from the source copy and pass them to a verifier. The
 * source copy is shared by loading, signature reads, version detection and saving, and Dispose
 * releases it.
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
    /// <summary>
    /// Password given to the stream-and-password constructor; InitializeSecurity reads it during
    /// Load and uses an empty string when none was given.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// The in-memory copy produced by CheckStream(Stream), not the caller's stream; byte-range
    /// reads, version detection, incremental copying and SaveToFile all work against it.
    /// </summary>
    private Stream sourceStream;
    /// <summary>
    /// Set once by Load from InitializeSecurity; Save compares it with the current security state
    /// to decide whether an incremental append is allowed.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget formWidget;
    /// <summary>
    /// Guards LinkFormFields so the annotation scan in the Form getter runs at most once, even when
    /// it finds no fields and Form stays null.
    /// </summary>
    private bool formLinked;
    private PdfBookmarkCollection bookmarks;
    private bool isNewDocument;
    private bool isDisposed;
    private PdfDocumentInformation documentInformation;
    private MemoryStream memoryBuffer = new MemoryStream();
    private PdfColorSpace colorSpace = PdfColorSpace.RGB;
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Holds the password passed to the path or byte-array constructors; it is assigned only after
    /// loading has already used userPassword.
    /// </summary>
    private string passwordValue;
    private PdfPageNumber pageNumbers;
    /// <summary>
    /// Labels in assignment order; WritePageLabels pairs entry i with the i-th child of the root
    /// pages node.
    /// </summary>
    private PdfPageNumberCollection pageNumberList;
    /// <summary>
    /// Only when this is true does WriteDocument rebuild the page label array.
    /// </summary>
    private bool pageNumbersModified;
    private bool hasChanges;
    private string filePath;
    /// <summary>
    /// None means not yet determined; the Conformance getter treats any other value as a cached
    /// result.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    private bool flattened;
    private PdfObjectBinder objectBinder;

    internal bool HasChanges
    {
        get
        {
            return hasChanges;
        }
        set
        {
            hasChanges = value;
        }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumbers;
        }
        // Each assignment appends a label instead of replacing one, and marks labels for writing
        // on the next save.
        set
        {
            if (this.pageNumberList == null)
                this.pageNumberList = new PdfPageNumberCollection();

            pageNumbersModified = true;
            this.pageNumberList.Add(value);
        }
    }

    internal string InputPassword
    {
        get
        {
            return passwordValue;
        }
        set
        {
            passwordValue = value;
        }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built on first access: an existing dictionary in the catalog is wrapped and
            // registered; otherwise CreateAttachments builds an empty collection, attaches it to
            // the catalog's names and stores it in the field, so later calls return the same
            // object.
            if (attachments == null)
            {
                PdfDictionary names = GetDocumentAttachments();
                if (names != null)
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.Register(attachments);
                }
                else
                {
                    CreateAttachments();
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any value outside RGB, GrayScale and CMYK reads back as RGB, so callers only ever
            // see those three spaces.
            if (colorSpace != PdfColorSpace.RGB && colorSpace != PdfColorSpace.GrayScale && colorSpace != PdfColorSpace.CMYK)
            {
                return PdfColorSpace.RGB;
            }
            return colorSpace;
        }
        set
        {
            // Unsupported spaces are stored as RGB rather than rejected.
            if (value != PdfColorSpace.RGB && value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
                colorSpace = PdfColorSpace.RGB;
            else
                colorSpace = value;
        }
    }

    public bool IsFlattened
    {
        get
        {
            return flattened;
        }
        set
        {
            flattened = value;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // The cached form is returned as soon as one exists, so the page field initialization
            // below happens once per document.
            if (formWidget != null)
                return formWidget;

            PdfDictionary acroForm = GetAcroFormDictionary();
            if (acroForm != null)
            {
                formWidget = new PdfFormWidget(acroForm, CrossTable);
                Catalog.Register(formWidget);
                // After an existing form dictionary is wrapped, every loaded page that is a
                // PdfPageWidget gets its fields initialized, unless the global SkipFieldLoading
                // switch is on.
                if (!PdfPageBase.SkipFieldLoading)
                {
                    PdfFileDocument document = formWidget.CrossTable.GetDocument() as PdfFileDocument;
                    for (int index = 0; index < document.Pages.Count; index++)
                    {
                        if (document.Pages[index] is PdfPageWidget)
                        {
                            (document.Pages[index] as PdfPageWidget).InitializeFields();
                        }
                    }
                }
            }
            else if (IsFlattened)
            {
                // With no form dictionary but the document flagged as flattened, an empty form is
                // created and linked into the catalog under AcroForm.
                formWidget = new PdfFormWidget(CrossTable);
                Catalog.SetProperty("AcroForm", new PdfReference(formWidget));
                Catalog.Register(formWidget);
            }

            // Pages can hold field annotations even without a form dictionary; the one-time scan
            // collects them into a form built on demand.
            if (formWidget == null && !formLinked)
            {
                formLinked = true;
                LinkFormFields();
            }
            return formWidget;
        }
    }

    /// <summary>
    /// Walks the terminal annotations of each loaded page and asks a scratch form's field factory
    /// to turn each one into a field; annotations that yield null are skipped. The real form is
    /// created only when the first field is found, so a document without field annotations keeps
    /// formWidget null. Unlike CreateForm, the form built here is registered but not stored in the
    /// catalog under AcroForm.
    /// </summary>
    private void LinkFormFields()
    {
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.SkipFieldLoading)
            return;

        for (int index = 0; index < Pages.Count; index++)
        {
            if (!(Pages[index] is PdfPageWidget))
                continue;

            PdfPageWidget page = Pages[index] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = form.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;

                if (formWidget == null)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.Register(formWidget);
                }
                formWidget.TerminalFields.Add(annotation);
                formWidget.FieldsWidget.Add(field);
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing outline tree is wrapped once and positioned on its first outline.
            // Without outlines, CreateBookMarks links a new empty collection into the catalog, so
            // after the first call the catalog has an Outlines entry either way and later calls
            // return the cached collection.
            if (Catalog.HasValue("Outlines") && bookmarks == null)
            {
                PdfDictionary dictionary = PdfCrossTable.Dereference(Catalog.GetItem("Outlines")) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(dictionary, CrossTable);
                bookmarks.FirstOutline();
                return bookmarks;
            }
            if (bookmarks == null)
            {
                bookmarks = CreateBookMarks();
            }
            return bookmarks;
        }
    }

    internal PdfObjectBinder ObjectBinder
    {
        get
        {
            // Created on first use and then shared for the rest of the document's lifetime.
            if (objectBinder == null)
            {
                objectBinder = new PdfObjectBinder(this);
            }
            return objectBinder;
        }
    }

    public override PdfConformanceLevel Conformance
    {
        get
        {
            // A previously detected or assigned level is returned without rescanning; a None
            // result is recomputed on every call.
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            // Output intents are checked first. An intent whose subtype matches the first fixed
            // name gives PDF/A-1B. The PDF/X level also needs the information dictionary's
            // GTS_PDFXVersion string to equal "PDF/X". Entries that are not dictionaries are
            // skipped.
            PdfArray outputIntents = Catalog.GetItem("") as PdfArray;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.Count; index++)
                {
                    PdfDictionary intent = outputIntents[index] as PdfDictionary;
                    if (intent == null)
                        continue;

                    PdfName subtype = intent.GetItem("") as PdfName;
                    if (subtype.Value == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.Value == "" && DocumentInformation.Dictionary.HasValue("GTS_PDFXVersion"))
                    {
                        PdfString version = DocumentInformation.Dictionary.GetItem("GTS_PDFXVersion") as PdfString;
                        if (version.Value == "PDF/X")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // XMP metadata gives the final answer whenever there are no output intents or they
            // suggested PDF/A-1B. If no description node confirms it, the level is reset to None,
            // so an output intent alone never yields PDF/A-1B.
            if (outputIntents == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = "pdfaid:part";
                string conformanceName = "";
                XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool flag = false;
                // A description node is accepted in one of two ways: through its pdfaid part and
                // conformance attributes, or, when its inner XML mentions the PDF/A identification
                // namespace, through child elements with the same names. In both cases the part
                // must be "1".
                foreach (XmlNode node in xmpMeta.ChildNodes)
                {
                    foreach (XmlNode retDescription in node.ChildNodes)
                    {
                        XmlAttribute partAttr = retDescription.Attributes[partName];
                        XmlAttribute conformanceAttr = retDescription.Attributes[conformanceName];
                        if (partAttr != null && conformanceAttr != null && partAttr.Value == "1" && conformanceAttr.Value == "")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                        if (retDescription.InnerXml.Contains("http://www.aiim.org/pdfa/ns/id/")
                            && retDescription[partName] != null && retDescription[partName].InnerText == "1"
                            && retDescription[conformanceName] != null && retDescription[conformanceName].InnerText == "")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                        break;
                }
                if (!flag)
                {
                    conformanceLevel = PdfConformanceLevel.None;
                }
            }
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Path overloads open the file through CheckStream. The private constructor then copies its
    /// bytes into memory and disposes the file stream before parsing.
    /// </summary>
    public PdfFileDocument(string filePath)
        : this(CheckStream(filePath), true)
    {
        this.isNewDocument = true;
        this.filePath = filePath;
    }

    /// <summary>
    /// The password goes to the stream-and-password constructor, which stores it as userPassword
    /// before Load so decryption can use it.
    /// </summary>
    public PdfFileDocument(string filePath, string password)
        : this(CheckStream(filePath), password)
    {
        this.isNewDocument = true;
        this.InputPassword = password;
        this.filePath = filePath;
    }

    public PdfFileDocument(byte[] bytes)
        : this(CheckStream(bytes), true)
    {
        this.isNewDocument = true;
    }

    public PdfFileDocument(byte[] bytes, string partialPassword)
        : this(CheckStream(bytes), partialPassword)
    {
        this.InputPassword = partialPassword;
        this.isNewDocument = true;
    }

    /// <summary>
    /// The stream is copied into memory first, so disposing the original afterwards (when
    /// isAutoDispose is set) leaves the loaded document independent of it.
    /// </summary>
    private PdfFileDocument(Stream stream, bool isAutoDispose)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream stream2 = CheckStream(stream);
        if (isAutoDispose)
        {
            stream.Dispose();
        }
        Load(stream2);
    }

    /// <summary>
    /// The caller's stream is copied and not closed here; isNewDocument only governs the in-memory
    /// copy at disposal.
    /// </summary>
    public PdfFileDocument(Stream s)
    {
        if (s == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream stream2 = CheckStream(s);
        Load(stream2);
        isNewDocument = true;
    }

    /// <summary>
    /// Because userPassword is set before Load, InitializeSecurity checks this password against the
    /// encryption dictionary, and a rejected one makes loading throw.
    /// </summary>
    public PdfFileDocument(Stream stream, string partialPassword)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (partialPassword == null)
        {
            throw new ArgumentNullException("stream");
        }
        this.userPassword = partialPassword;
        Stream pdfStream = CheckStream(stream);
        Load(pdfStream);
    }

    /// <summary>
    /// On the finalizer path, Dispose(false) skips page render states and releases only the source
    /// stream.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    private static Stream CheckStream(string filePath)
    {
        if (filePath == null)
        {
            throw new ArgumentNullException("filePath");
        }
        // A missing file is reported as ArgumentException before any open is attempted.
        if (!File.Exists(filePath))
        {
            throw new ArgumentException("", "filePath");
        }
        FileInfo fileInfo = new FileInfo(filePath);
        bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        // Read-only files are opened with OpenRead. Other files are opened for reading with read
        // sharing, falling back to OpenRead if that open raises IOException.
        if (isReadOnly)
        {
            return fileInfo.OpenRead();
        }
        else
        {
            Stream stream;
            try
            {
                stream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                stream = fileInfo.OpenRead();
            }
            return stream;
        }
    }

    private static Stream CheckStream(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException("bytes");
        }
        // MemoryStream wraps the caller's array, and the private constructor then copies it again
        // through CheckStream(Stream).
        MemoryStream stream = new MemoryStream(bytes);
        return stream;
    }

    /// <summary>
    /// Writes the current document back into the in-memory source copy and, when the document was
    /// loaded from a path, copies that buffer into the file.
    /// </summary>
    public void SaveToFile()
    {
        Save(memoryBuffer);
        if (!sourceStream.CanWrite)
        {
            throw new PdfException("");
        }
        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            // With incremental update the new objects are appended after the existing bytes;
            // otherwise Save rewrites the whole document from offset 0.
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0;
                Save(sourceStream);
            }

            // Byte-array and stream documents have no path, so saving stops once the in-memory
            // copy is updated.
            if (string.IsNullOrEmpty(filePath))
                return;

            FileStream file = null;
            try
            {
                file = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                // The whole updated buffer is read back from the start and written to the file in
                // one block.
                int fileLength = (int)sourceStream.Length;
                sourceStream.Position = 0;
                byte[] streamInByte = new byte[fileLength];
                sourceStream.Read(streamInByte, 0, fileLength);
                file.Write(streamInByte, 0, fileLength);
                file.Flush();
            }
            finally
            {
                if (file != null)
                    file.Dispose();
            }
        }
    }

    public void CreateForm()
    {
        // Does nothing when a form already exists, so repeated calls keep the same form object and
        // catalog entry.
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("AcroForm", new PdfReference(formWidget));
            Catalog.Register(formWidget);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        return VerifySignature(signatureName, false);
    }

    internal bool VerifySignatureStrict(string signatureName)
    {
        return VerifySignature(signatureName, true);
    }

    /// <summary>
    /// Finds the named signature field and reads its value dictionary, directly or through a
    /// reference. It gathers the signed bytes named by the byte-range array and passes them to a
    /// verifier created with the strict flag. Null or empty names are rejected, an existing form
    /// with no fields throws "no signature", and an unknown name throws. A field without a value
    /// dictionary returns false. Any failure inside the try block, including an invalid byte range,
    /// is rethrown as ArgumentException.
    /// </summary>
    internal bool VerifySignature(string signatureName, bool strict)
    {
        if (signatureName == null)
            throw new ArgumentException("");
        if (signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null) throw new ApplicationException("no signature");
            if (form.FieldsWidget.Count == 0) throw new ApplicationException("no signature");
        }

        PdfSignatureFieldWidget signToVerify = GetSignatureField(form, signatureName);
        if (signToVerify == null)
        {
            throw new ApplicationException(string.Format("No signature has the name: {0}", signatureName));
        }
        PdfDictionary dict = signToVerify.Dictionary;
        try
        {
            PdfDictionary signature;
            if (dict.GetItem("V") is PdfReference)
                signature = (dict.GetItem("V") as PdfReference).Object as PdfDictionary;
            else
                signature = dict.GetItem("V") as PdfDictionary;

            if (signature == null)
                return false;

            PdfArray byteRange = signature.GetItem("") as PdfArray;
            if (byteRange == null)
                byteRange = signature.GetItem("") as PdfArray;
            byte[] signedData = ReadByteRange(byteRange);

            // When the field after the named one has a name entry different from the requested
            // name and a byte range of its own, the signature is checked against the bytes that
            // following field covers instead of its own.
            PdfSignatureFieldWidget nextField = GetNextSignatureField(form, signatureName);
            PdfDictionary nextDict = nextField != null ? nextField.Dictionary : null;
            if (nextDict != null && nextDict.GetItem("") != null && (nextDict.GetItem("") as PdfString).Value != signatureName)
            {
                byteRange = nextDict.GetItem("") as PdfArray;
                if (byteRange == null)
                    byteRange = nextDict.GetItem("") as PdfArray;
                if (byteRange != null)
                {
                    byte[] nextData = ReadByteRange(byteRange);
                    return PdfSignatureVerifier.Create(signature, strict).Verify(nextData);
                }
            }
            return PdfSignatureVerifier.Create(signature, strict).Verify(signedData);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("", signatureName));
        }
    }

    /// <summary>
    /// Scans fields in order and returns the first signature field whose Signature name or name
    /// entry equals the requested name, or null when none matches.
    /// </summary>
    private PdfSignatureFieldWidget GetSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget sigField = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            sigField = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            PdfDictionary dict = sigField.Dictionary;
            if (sigField.Signature != null && sigField.Signature.SignatureName == signatureName)
                return sigField;
            if (dict != null && dict.GetItem("") != null && (dict.GetItem("") as PdfString).Value == signatureName)
                return sigField;
        }
        return null;
    }

    /// <summary>
    /// Returns the signature field listed right after the match, or the match itself when it is
    /// last. The element after the match is cast with as, so a non-signature field there gives
    /// null. When nothing matches, the loop leaves sigField as the last list item cast, which is
    /// null if that item is not a signature field.
    /// </summary>
    private PdfSignatureFieldWidget GetNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget sigField = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            sigField = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            PdfDictionary dict = sigField.Dictionary;
            bool matches = false;
            if (dict != null && dict.GetItem("") != null && (dict.GetItem("") as PdfString).Value == signatureName)
                matches = true;
            else if (sigField.Signature != null && sigField.Signature.SignatureName == signatureName)
                matches = true;

            if (matches)
            {
                if (index != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[index + 1] as PdfSignatureFieldWidget;
                return sigField;
            }
        }
        return sigField;
    }

    /// <summary>
    /// True when any signature field has a Reference array with an entry whose TransformMethod is
    /// DocMDP. Failing that, it is true when the catalog's Perms dictionary has a DocMDP entry.
    /// </summary>
    internal bool IsCertified()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null) throw new ApplicationException("no signature");
            if (form.FieldsWidget.Count == 0) throw new ApplicationException("no signature");
        }
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget sigField = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            PdfDictionary dict = sigField.Dictionary;
            if (!dict.HasValue("Reference"))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dict.GetItem("Reference")) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.HasValue("TransformMethod")
                    && (PdfCrossTable.Dereference(reference.GetItem("TransformMethod")) as PdfString).Value == "DocMDP")
                {
                    return true;
                }
            }
        }
        PdfDictionary perms = PdfCrossTable.Dereference(Catalog.GetItem("Perms")) as PdfDictionary;
        if (perms == null)
            return false;
        return perms.HasValue("DocMDP");
    }

    /// <summary>
    /// Uses the same tests as IsCertified: removes each signature field whose references include a
    /// DocMDP transform, then deletes DocMDP from the catalog's Perms dictionary.
    /// </summary>
    internal void RemoveCertification()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null) throw new ApplicationException("no signature");
            if (form.FieldsWidget.Count == 0) throw new ApplicationException("no signature");
        }
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget sigField = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (sigField == null)
                continue;

            PdfDictionary dict = sigField.Dictionary;
            if (!dict.HasValue("Reference"))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dict.GetItem("Reference")) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.HasValue("TransformMethod")
                    && (PdfCrossTable.Dereference(reference.GetItem("TransformMethod")) as PdfString).Value == "DocMDP")
                {
                    form.FieldsWidget.Remove(sigField);
                }
            }
        }
        PdfDictionary perms = PdfCrossTable.Dereference(Catalog.GetItem("Perms")) as PdfDictionary;
        if (perms != null && perms.HasValue("DocMDP"))
        {
            perms.Remove("DocMDP");
        }
    }

    /// <summary>
    /// Matches fields by name entry or Signature name, like GetSignatureField. A signature whose
    /// contents item is a raw stream gives null. Any failure on one field moves on to the next, and
    /// null is returned when no field yields certificate data.
    /// </summary>
    internal byte[] GetCertificate(string signatureName)
    {
        if (signatureName == null)
            throw new ArgumentException("");
        if (signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget acroForm = (PdfFormWidget)Form;
        if (acroForm != null)
        {
            if (acroForm.FieldsWidget == null) throw new ApplicationException("no signature");
            if (acroForm.FieldsWidget.Count == 0) throw new ApplicationException("no signature");
        }
        for (int index = 0; index < acroForm.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget sigF = acroForm.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (sigF == null)
                continue;

            PdfDictionary dict = sigF.Dictionary;
            bool matches = dict != null && dict.GetItem("") != null && (dict.GetItem("") as PdfString).Value == signatureName;
            if (!matches && (sigF.Signature == null || sigF.Signature.SignatureName != signatureName))
                continue;

            try
            {
                PdfDictionary signature;
                if (dict.GetItem("V") is PdfReference)
                    signature = (dict.GetItem("V") as PdfReference).Object as PdfDictionary;
                else
                    signature = dict.GetItem("V") as PdfDictionary;

                IPdfPrimitive contents = signature.GetItem("");
                if (contents is PdfRawStream)
                    return null;
                return PdfSignatureVerifier.Create(signature).CertificateData;
            }
            catch
            {
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetCertificate, this matches only on the field dictionary's name entry and rethrows
    /// any failure as ArgumentException. It returns the bytes of a string item in the value
    /// dictionary, or null when no field matches.
    /// </summary>
    internal byte[] RetrieveDigitalSignature(string signatureName)
    {
        if (signatureName == null)
            throw new ArgumentException("");
        if (signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget acroForm = (PdfFormWidget)Form;
        if (acroForm != null)
        {
            if (acroForm.FieldsWidget == null) throw new ApplicationException("no signature");
            if (acroForm.FieldsWidget.Count == 0) throw new ApplicationException("no signature");
        }
        for (int index = 0; index < acroForm.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget sigF = acroForm.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (sigF == null)
                continue;

            PdfDictionary dict = sigF.Dictionary;
            if (dict == null || dict.GetItem("") == null)
                continue;
            if ((dict.GetItem("") as PdfString).Value != signatureName)
                continue;

            try
            {
                PdfDictionary signature;
                if (dict.GetItem("V") is PdfReference)
                    signature = (dict.GetItem("V") as PdfReference).Object as PdfDictionary;
                else
                    signature = dict.GetItem("V") as PdfDictionary;

                return (signature.GetItem("") as PdfString).Bytes;
            }
            catch
            {
                throw new ArgumentException(string.Format("", signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Treats the array as (start, length) pairs and ignores an odd trailing element. Every pair is
    /// checked against the source length before anything is allocated, then the segments are joined
    /// in order. For example, [0, 1000, 3000, 500] passes both checks on a 4000-byte source and
    /// yields 1500 bytes: offsets 0 to 999, then 3000 to 3499.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long sourceLength = sourceStream.Length;
        long length = 0;
        for (int index = 0; index < byteRange.Count / 2; index++)
        {
            PdfInteger start = byteRange[2 * index] as PdfInteger;
            PdfInteger count = byteRange[2 * index + 1] as PdfInteger;
            // The sum is taken in long so start plus length cannot wrap before it is compared with
            // the source length.
            if (start == null || count == null || start.Value < 0 || count.Value < 0
                || (long)start.Value + count.Value > sourceLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
            length += count.Value;
        }
        if (length > sourceLength)
        {
            throw new PdfException("Invalid signature byte range.");
        }
        byte[] data = new byte[length];
        int offset = 0;
        for (int index = 0; index < byteRange.Count / 2; index++)
        {
            int count = (byteRange[2 * index + 1] as PdfInteger).Value;
            ReadSource(data, (byteRange[2 * index] as PdfInteger).Value, offset, count);
            offset += count;
        }
        return data;
    }

    /// <summary>
    /// Saves and restores the stream position around the read, so a caller in the middle of parsing
    /// is not moved.
    /// </summary>
    private int ReadSource(byte[] buffer, int position, int offset, int count)
    {
        long oldPosition = sourceStream.Position;
        sourceStream.Seek(position, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, offset, count);
        sourceStream.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and attaches it to the catalog's names
    /// dictionary.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Links a new empty collection into the catalog under Outlines, in place of any existing
    /// outline entry.
    /// </summary>
    public PdfBookmarkCollection CreateBookMarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("Outlines", new PdfReference(bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareSave();
            // Incremental save requires four things since loading: encryption was neither switched
            // on nor off, an encrypted document's encryptor is unchanged, incremental update is
            // enabled, and the version computed now equals the loaded one. The original bytes are
            // then copied and the update appended.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.Changed)
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version)
            {
                CopySourceTo(writer);
                WriteDocument(writer);
                return;
            }

            // For a full rewrite, a new cross table over the same source stream and encryption
            // dictionary does the writing. The original is restored in finally, so the document
            // stays usable whether writing succeeds or throws.
            PdfCrossTable crossTable = CrossTable;
            SetCrossTable(new PdfCrossTable(crossTable.Stream, crossTable.EncryptDictionary));
            CrossTable.SetDocument(this);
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

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there are fields to add; the loop then adds each field to
        // that form together with the target page.
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        for (int index = 0, count = fields.Count; index < count; index++)
        {
            PdfField field = fields[index];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
    {
        PdfPageBase newPage = Pages.AddClone(document, page, destinations);
        return newPage;
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Built once from the trailer's information dictionary, falling back to the base class
            // information when that is missing. Load usually fills this field already in
            // SynchronizeDocumentInformation.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary info = PdfCrossTable.Dereference(trailer.GetItem("")) as PdfDictionary;
                if (info == null)
                    documentInformation = base.DocumentInformation;
                else
                    documentInformation = new PdfDocumentInformation(info, Catalog);
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Guarantees a form: if the Form getter finds or builds none, CreateForm creates one, which
    /// Form then returns from its cache.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            CreateForm();
        }
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // Repeated calls return at once, so the finalizer and Dispose cannot release twice.
        if (isDisposed)
            return;

        isDisposed = true;
        // Page render states are released only on the explicit Dispose path, never from the
        // finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int index = 0; index < Pages.Count; index++)
            {
                PdfPageBase page = Pages[index];
                PdfPageRenderState renderState = page.RenderPage;
                if (renderState != null)
                {
                    renderState.Dispose();
                }
            }
        }
        // The source stream is closed only when isNewDocument is set. Every public constructor
        // sets it except the stream-and-password one when it is called directly.
        if (isNewDocument && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }
        // These references are dropped even when the stream was left open.
        sourceStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool dispose)
    {
        // Sections are cleared before the base close, and Dispose runs last.
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    public override object Clone()
    {
        // A shallow copy: the clone shares the source stream, cross table, catalog and cached
        // wrappers with this instance.
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the label array from scratch on each call, as a start index and a label for each
    /// child of the root pages node. The start index advances by the number of kids in each child,
    /// so children with 3 and 2 kids give [0, label0, 3, label1]. Null labels are written as
    /// default PdfPageNumber objects.
    /// </summary>
    internal void WritePageLabels()
    {
        PdfDictionary pageLabels = Catalog.GetItem("") as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetItem("", pageLabels);
        }
        PdfArray numbers = new PdfArray();
        pageLabels.SetItem("", numbers);

        IPdfPrimitive pagesItem = Catalog.GetItem("");
        PdfDictionary pages = CrossTable.GetObject(pagesItem) as PdfDictionary;
        PdfArray kids = pages.GetItem("") as PdfArray;
        int pageIndex = 0;
        for (int index = 0; index < kids.Count; index++)
        {
            PdfPageNumber pageNumber = pageNumberList[index];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.Add(new PdfInteger(pageIndex));
            PdfReference kid = kids[index] as PdfReference;
            PdfDictionary node = CrossTable.GetObject(kid) as PdfDictionary;
            PdfArray nodeKids = node.GetItem("") as PdfArray;
            pageIndex += nodeKids.Count;
            numbers.Add(((IPdfWrapper)pageNumber).Element);
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }

    /// <summary>
    /// Requires a readable, seekable stream. If the parser finds the cross-reference data invalid,
    /// objects are located by scanning the file and the table is rebuilt from them. Security runs
    /// before the catalog is created, so the cross table already holds the encryptor when the
    /// catalog and information dictionary are read. Version and mark info come last.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead)
        {
            throw new ArgumentException("", "");
        }
        if (!stream.CanSeek)
        {
            throw new ArgumentException("", "");
        }
        sourceStream = stream;
        PdfTrailerObject trailer = new PdfTrailerObject();
        SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, this);
        if (!crossTable.Parser.IsCrossReferenceValid)
        {
            PdfObjectWriter objectWriter = new PdfObjectWriter(stream, crossTable.Parser);
            var objects = objectWriter.FindObjects();
            crossTable.Parser.RebuildCrossReference(objects, crossTable);
        }
        SetCrossTable(crossTable);
        isEncrypted = InitializeSecurity();
        SetCatalog(CreateCatalog());
        SynchronizeDocumentInformation();
        ReadFileVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // TaggedPdf changes only when the mark dictionary holds the boolean entry; otherwise the
        // current value is kept.
        PdfDictionary markInfo = CrossTable.DocumentCatalog.GetItem("") as PdfDictionary;
        if (markInfo != null && markInfo.HasValue(""))
        {
            PdfBoolean marked = markInfo.GetItem("") as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadFileVersion()
    {
        // LoadFile is true only while the version is read during loading.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the first line of the source and, only if it starts with the expected prefix, takes
    /// the next line as the header. A catalog version, built from a fixed prefix and the catalog's
    /// version name, replaces the header when it sorts higher by string comparison. The result maps
    /// to a PdfVersion, and an unmatched header keeps the 1.5 default. Only during loading does the
    /// 1.2 match turn off incremental update, so the call from Save leaves that setting alone.
    /// </summary>
    private PdfVersion GetVersion(bool isLoading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(sourceStream);
        reader.Position = 0;
        string header = reader.ReadLine();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.HasValue(""))
        {
            IPdfPrimitive value = Catalog.GetItem("");
            if (value is PdfReference)
            {
                value = (value as PdfReference).Object;
            }
            catalogVersion = string.Concat("", (value as PdfName).Value);
        }

        if (!header.StartsWith(""))
            return version;

        header = reader.ReadLine();
        if (header == null)
            return version;

        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }

        if (header == "")
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_2;
            if (isLoading)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private CatalogObject CreateCatalog()
    {
        CatalogObject catalog = new CatalogObject(this, CrossTable.DocumentCatalog);
        PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, catalog);
        CheckForChanges(catalog);
        return catalog;
    }

    /// <summary>
    /// Each of two catalog entries may be a reference or a direct dictionary. If either resolves to
    /// a dictionary holding one of two entries, HasChanges is set, and the second lookup is skipped
    /// once the first has set it.
    /// </summary>
    private void CheckForChanges(PdfDictionary catalog)
    {
        if (catalog.HasValue(""))
        {
            PdfDictionary first = null;
            if (catalog.GetItem("") is PdfReference)
                first = (catalog.GetItem("") as PdfReference).Object as PdfDictionary;
            else if (catalog.GetItem("") is PdfDictionary)
                first = catalog.GetItem("") as PdfDictionary;

            if (first != null && (first.HasValue("") || first.HasValue("")))
            {
                HasChanges = true;
            }
        }

        if (HasChanges)
            return;

        if (catalog.HasValue(""))
        {
            PdfDictionary second = null;
            if (catalog.GetItem("") is PdfReference)
                second = (catalog.GetItem("") as PdfReference).Object as PdfDictionary;
            else if (catalog.GetItem("") is PdfDictionary)
                second = catalog.GetItem("") as PdfDictionary;

            if (second != null && (second.HasValue("") || second.HasValue("")))
            {
                HasChanges = true;
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's information item; a direct dictionary is wrapped in a new reference
    /// and added to the cross table's objects. For encrypted documents with XMP metadata, each
    /// existing information entry is overwritten from the matching nonempty metadata value when the
    /// two differ, so only keys already present are updated. The result becomes the cached
    /// documentInformation.
    /// </summary>
    private void SynchronizeDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoItem = CrossTable.Trailer.GetItem("");
        if (infoItem != null)
        {
            if (infoItem is PdfReference)
            {
                info = PdfCrossTable.Dereference(infoItem) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoItem);
                info = PdfCrossTable.Dereference(reference) as PdfDictionary;
                CrossTable.Objects.Add(info);
            }
        }

        if (info != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();
            if (info.HasValue("") && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.GetItem("") as PdfString).Value)
            {
                info.SetItem("", new PdfString(metadata.PDFSchema.Producer));
            }
            if (info.HasValue("") && metadata.DublinCoreSchema.Title.Values != null
                && metadata.DublinCoreSchema.Title.Values[0] != string.Empty
                && metadata.DublinCoreSchema.Title.Values[0] != (info.GetItem("") as PdfString).Value)
            {
                info.SetItem("", new PdfString(metadata.DublinCoreSchema.Title.Values[0]));
            }
            if (info.HasValue("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Description.Value != string.Empty
                && metadata.DublinCoreSchema.Description.Value != (info.GetItem("") as PdfString).Value)
            {
                info.SetItem("", new PdfString(metadata.DublinCoreSchema.Description.Value));
            }
            if (info.HasValue("") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.GetItem("") as PdfString).Value)
            {
                info.SetItem("", new PdfString(metadata.BasicSchema.CreatorTool));
            }
            if (info.HasValue("") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.GetItem("") as PdfString).Value)
            {
                info.SetItem("", new PdfString(metadata.BasicSchema.CreateDate.ToString("")));
            }
            if (info.HasValue("") && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.GetItem("") as PdfString).Value)
            {
                info.SetItem("", new PdfString(metadata.BasicSchema.ModifyDate.ToString("")));
            }
        }

        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReregisterReference(info, ((IPdfWrapper)documentInformation).Element);
        }
    }

    /// <summary>
    /// Returns false without touching security when there is no encryption dictionary. Otherwise
    /// the trailer must have an identifier array, and its first string feeds the password check. A
    /// missing identifier or a rejected password throws PdfDocumentException. On success the
    /// encryptor is installed in a new PdfSecurity and on the cross table.
    /// </summary>
    private bool InitializeSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
        if (encryptDictionary == null)
            return encrypted;

        if (userPassword == null)
        {
            userPassword = string.Empty;
        }
        IPdfPrimitive id = trailer.GetItem("");
        if (id == null)
        {
            throw new PdfDocumentException("");
        }
        PdfArray idArray = id as PdfArray;
        PdfString firstId = idArray[0] as PdfString;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary.HasValue(""))
        {
            encryptor.EncryptMetadata = (encryptDictionary.GetItem("") as PdfBoolean).Value;
        }
        encryptor.ReadFromDictionary(encryptDictionary);
        if (!encryptor.CheckPassword(userPassword, firstId))
        {
            throw new PdfDocumentException("");
        }
        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.Encryptor = encryptor;
        return encrypted;
    }

    /// <summary>
    /// Returns the dereferenced AcroForm dictionary, or null when the entry is absent or not a
    /// dictionary.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        CatalogObject catalog = Catalog;
        PdfDictionary form = PdfCrossTable.Dereference(catalog.GetItem("AcroForm")) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (form != null && form.HasValue(""))
        {
            fields = form.GetItem("") as PdfArray;
        }
        if (catalog.HasValue("AcroForm") && fields.Count == 0)
        {
            form = PdfCrossTable.Dereference(catalog.GetItem("AcroForm")) as PdfDictionary;
        }
        return form;
    }

    private PdfDictionary GetDocumentAttachments()
    {
        CatalogObject catalog = Catalog;
        // Null when the catalog entry is missing or not a dictionary, which makes the Attachments
        // getter create a new collection.
        PdfDictionary names = PdfCrossTable.Dereference(catalog.GetItem("")) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// Page labels are rewritten only after a PageNumber assignment. The cross table then saves
    /// through the writer, followed by a cross-reference stream built from that writer.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (pageNumbersModified)
        {
            WritePageLabels();
        }
        CrossTable.Save(writer);
        PdfXrefStream xrefStream = new PdfXrefStream(writer);
        SetXrefStream(xrefStream);
    }

    /// <summary>
    /// Copies the entire original buffer into the writer as the prefix that an incremental update
    /// is appended to.
    /// </summary>
    private void CopySourceTo(PdfWriter writer)
    {
        long length = sourceStream.Length;
        byte[] buffer = new byte[length];
        sourceStream.Position = 0;
        sourceStream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    /// <summary>
    /// Reads the whole stream from the start into memory, strips trailing zero bytes and returns
    /// the rest in a new MemoryStream. For example, a 100-byte stream ending in three zero bytes
    /// stops the scan at index 96, so 97 bytes are copied. The caller's stream is not written to.
    /// </summary>
    private Stream CheckStream(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int index = data.Length - 1;
        while (data[index] == 0)
        {
            index--;
        }
        byte[] bytes = new byte[index + 1];
        Array.Copy(data, bytes, index + 1);
        MemoryStream newStream = new MemoryStream();
        newStream.Write(bytes, 0, bytes.Length);
        return newStream;
    }
}
