/*
 * PdfLoadedDocument opens an existing PDF from a file path, a byte array or a stream. Every
 * constructor first copies the source into a private MemoryStream with trailing zero bytes
 * removed, and Init then parses the cross-reference data, loads encryption, builds the catalog,
 * syncs the info dictionary and reads the version and tagged state. Form, Bookmarks, Attachments,
 * DocumentInformation and PDFConformance are built from the catalog on first access and cached in
 * fields. Save either copies the original bytes and appends an incremental update, or rewrites the
 * whole file through a temporary cross table that is restored afterwards. The signature helpers
 * find fields through Form and read signed byte ranges from the loaded copy.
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
using LanvoDex.Xmp;

/// <summary>
/// Represents a loaded PDF document.
/// </summary>
internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// The stream.
    /// </summary>
    Stream stream;
    /// <summary>
    /// Stream where the PDF will be written.
    /// </summary>
    MemoryStream newDocumentStream;
    /// <summary>
    /// Passed by reference to Security.LoadEncryption in Init, which may change it; it is set
    /// before Init by the password constructors.
    /// </summary>
    string openPassword;
    /// <summary>
    /// Result of Security.LoadEncryption at load time; Save compares it with Security.Enabled to
    /// decide whether an incremental save is allowed.
    /// </summary>
    bool isEncrypted;
    /// <summary>
    /// Cached form, filled by Form, EnsureFormWidget or AddFieldsToForm; it stays null for an
    /// unmodified document with no form dictionary and no field annotations.
    /// </summary>
    PdfFormWidget form;
    /// <summary>
    /// Makes the page-annotation scan in AddFieldsToForm run at most once per document, even when
    /// it finds no fields.
    /// </summary>
    bool fieldsCollected;
    PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Set by the filename, byte-array and single-argument stream constructors; Dispose closes the
    /// loaded stream only when it is true.
    /// </summary>
    bool isImportDocument;
    bool isDisposed;
    /// <summary>
    /// Usually set by SyncDocumentInformation during Init, otherwise filled lazily by
    /// DocumentInformation.
    /// </summary>
    PdfDocumentInformation documentInformation;
    PdfColorSpace colorSpace;
    PdfAttachmentCollection attachments;
    string password;
    PdfPageNumber pdfPageNumber;
    /// <summary>
    /// Created on the first LogicalPage assignment; UpdatePageTree reads entry n for the n-th kid
    /// of the page tree root.
    /// </summary>
    PdfPageNumberCollection pdfPageNumberCollection;
    /// <summary>
    /// When true, WriteDocument rebuilds the page label array before saving.
    /// </summary>
    bool isLogicalPageSet;
    bool preserveState;
    /// <summary>
    /// Path used by SaveToFile to write back; it stays null for documents loaded from bytes or
    /// streams.
    /// </summary>
    string originalFile;
    /// <summary>
    /// Cached conformance level; None means PDFConformance recomputes it from the catalog and XMP
    /// metadata on each read.
    /// </summary>
    PdfConformanceLevel pdfConformanceLevel;
    /// <summary>
    /// Set only by the incremental branch of Save.
    /// </summary>
    bool isIncrementallySaved;
    /// <summary>
    /// Lets Form create a new, empty form when the catalog has no form dictionary.
    /// </summary>
    bool isModified;
    PdfStateManager stateManager;
    #endregion

    #region Property
    /// <summary>
    /// Set during catalog creation by DetectPreserveState when certain catalog entries are present.
    /// </summary>
    internal bool PreserveState
    {
        get
        {
            return preserveState;
        }
        set
        {
            preserveState = value;
        }
    }

    /// <summary>
    /// Gets or sets the logical page number of this PDF.
    /// </summary>
    public override PdfPageNumber LogicalPage
    {
        get
        {
            return pdfPageNumber;
        }
        set
        {
            // Each assignment appends to the collection rather than replacing a value, so the
            // order of assignments decides which label goes to which kid in UpdatePageTree.
            if (pdfPageNumberCollection == null)
            {
                pdfPageNumberCollection = new PdfPageNumberCollection();
            }
            // Marks the document so that the next WriteDocument call runs UpdatePageTree.
            isLogicalPageSet = true;
            pdfPageNumberCollection.Add(value);
        }
    }

    internal string Password
    {
        get
        {
            return password;
        }
        set
        {
            password = value;
        }
    }

    /// <summary>
    /// Gets the attachments atached to this PDF file if any.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // On first access the collection comes from the catalog's names dictionary; when there
            // is none, CreateAttachmentCollection builds an empty one and registers it in a new
            // names tree. Later calls return the cached collection.
            if (attachments == null)
            {
                PdfDictionary names = GetDocumentEmbeddedFiles();
                if (names == null)
                {
                    CreateAttachmentCollection();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(names, CrossTable);
                    Catalog.Attach(attachments);
                }
            }

            return attachments;
        }
    }

    /// <summary>
    /// Gets or sets the color space for document generation.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any value other than GrayScale or CMYK reads back as RGB, and the setter stores it
            // that way too; setting a third enum value and reading it returns RGB.
            if (this.colorSpace != PdfColorSpace.GrayScale
                && this.colorSpace != PdfColorSpace.CMYK)
            {
                return PdfColorSpace.RGB;
            }

            return this.colorSpace;
        }
        set
        {
            if (value != PdfColorSpace.GrayScale
                && value != PdfColorSpace.CMYK)
            {
                this.colorSpace = PdfColorSpace.RGB;
                return;
            }

            this.colorSpace = value;
        }
    }

    public bool IsModified
    {
        get
        {
            return isModified;
        }
        set
        {
            isModified = value;
        }
    }

    /// <summary>
    /// Gets the document level form.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // The form dictionary comes from GetPagesTree; when it is missing, a new form is
            // created and referenced from the catalog only if IsModified is set. If the form is
            // still null, the page annotations are scanned once by AddFieldsToForm, so the result
            // can still be null.
            if (form == null)
            {
                PdfDictionary formDictionary = GetPagesTree();
                if (formDictionary == null)
                {
                    if (IsModified)
                    {
                        form = new PdfFormWidget(CrossTable);
                        Catalog.SetProperty("", new PdfReference(form));
                        Catalog.Attach(form);
                    }
                }
                else
                {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.Attach(form);
                }

                if (form == null && !fieldsCollected)
                {
                    fieldsCollected = true;
                    AddFieldsToForm();
                }
            }

            return form;
        }
    }

    /// <summary>
    /// A temporary PdfFormWidget serves only as the factory for CreateField; each annotation that
    /// yields a field goes into the real form, which is created when the first field is found.
    /// Pages that are not PdfPageWidget instances are skipped, and nothing happens when
    /// PdfPageBase.IgnoreFields is set.
    /// </summary>
    private void AddFieldsToForm()
    {
        PdfFormWidget fieldsForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.IgnoreFields)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            if (page == null)
            {
                continue;
            }
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = fieldsForm.FieldsWidget.CreateField(annotation);
                if (field == null)
                {
                    continue;
                }
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.Attach(form);
                }
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.Add(field);
            }
        }
    }

    /// <summary>
    /// Gets the bookmarks shown in this PDF.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When the catalog holds the outline entry, the collection is built from that
            // dictionary and initialized; otherwise an empty one is created and referenced from
            // the catalog. Dispose clears the cache, so a later read rebuilds it.
            if (Catalog.ContainsKey("") && bookmarks == null)
            {
                PdfDictionary dic = PdfCrossTable.Dereference(Catalog.GetValue("")) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(dic, CrossTable);
                bookmarks.Initialize();
            }
            if (bookmarks == null)
            {
                bookmarks = CreateBookmarkCollection();
            }
            return bookmarks;
        }
    }

    /// <summary>
    /// Created on first access and then reused, so each document has one state manager.
    /// </summary>
    internal PdfStateManager GetStateManager
    {
        get
        {
            if (stateManager == null)
            {
                stateManager = new PdfStateManager(this);
            }
            return stateManager;
        }
    }

    public override PdfConformanceLevel PDFConformance
    {
        get
        {
            // A level that is not None, whether cached or assigned through the setter, is returned
            // without checking the document again.
            if (pdfConformanceLevel != PdfConformanceLevel.None)
            {
                return pdfConformanceLevel;
            }

            // The catalog's output intents are scanned in order; one subtype gives Pdf_A1B, and
            // another gives Pdf_X1A2001 only when the info dictionary also has a matching entry.
            // The first match ends the scan.
            PdfArray outputIntents = Catalog.GetValue("") as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary outputIntent = outputIntents[i] as PdfDictionary;
                    if (outputIntent == null)
                    {
                        continue;
                    }
                    PdfName subType = outputIntent.GetValue("") as PdfName;
                    if (subType.Value == "")
                    {
                        pdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subType.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        ComplexScriptHelper value = DocumentInformation.Dictionary.GetValue("") as ComplexScriptHelper;
                        if (value.Value == "")
                        {
                            pdfConformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // With output intents present, any result other than Pdf_A1B, including None, is
            // returned here; an A1B result still goes through the XMP check below, which sets the
            // final value.
            if (outputIntents != null && pdfConformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return pdfConformanceLevel;
            }

            string partName = "";
            string conformanceName = "";
            XmlElement element = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isXmp = false;

            // Each grandchild of the XMP root is checked for a part and conformance pair, given
            // either as attributes or as child elements; the first match stops both loops.
            foreach (XmlNode node in element.ChildNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    XmlAttribute attri = childNode.Attributes[partName];
                    XmlAttribute attri1 = childNode.Attributes[conformanceName];
                    if (attri != null && attri1 != null && attri.Value == "" && attri1.Value == "")
                    {
                        pdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isXmp = true;
                        break;
                    }
                    // Nodes whose inner XML lacks a fixed marker are skipped before the
                    // child-element checks.
                    if (!childNode.InnerXml.Contains(""))
                    {
                        continue;
                    }
                    if (childNode[partName] != null && childNode[partName].InnerText == ""
                        && childNode[conformanceName] != null && childNode[conformanceName].InnerText == "")
                    {
                        pdfConformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isXmp = true;
                        break;
                    }
                    if (childNode[partName] != null && childNode[partName].InnerText == ""
                        && childNode[conformanceName] != null && childNode[conformanceName].InnerText == "")
                    {
                        pdfConformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        isXmp = true;
                        break;
                    }
                }
                if (isXmp)
                {
                    break;
                }
            }

            // When no XMP node matched, the level becomes None even if an output intent had set it
            // earlier.
            if (!isXmp)
            {
                pdfConformanceLevel = PdfConformanceLevel.None;
            }
            return pdfConformanceLevel;
        }
        set
        {
            pdfConformanceLevel = value;
        }
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // The info entry of the trailer is resolved to a dictionary; when there is none, the
            // base class supplies a default information object.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary info = PdfCrossTable.Dereference(trailer.GetValue("")) as PdfDictionary;
                if (info == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(info, Catalog);
                }
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Reports whether the document was encrypted when it was loaded.
    /// </summary>
    internal override bool IsLoadingMergeMode
    {
        get
        {
            return isEncrypted;
        }
    }
    #endregion

    #region ClassSpecificMethods
    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/>.
    /// </summary>
    public PdfLoadedDocument(string filename)
        : this(LoadFromFile(filename), true)
    {
        // The chained constructor copies the file into memory and closes the file stream it
        // opened.
        isImportDocument = true;
        originalFile = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/>.
    /// </summary>
    public PdfLoadedDocument(string filename, string password)
        : this(LoadFromFile(filename), password)
    {
        // Password is stored after the chained constructor has already used the same password to
        // open the document.
        isImportDocument = true;
        this.Password = password;
        originalFile = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/>.
    /// </summary>
    public PdfLoadedDocument(byte[] data)
        : this(LoadFromBytes(data), true)
    {
        isImportDocument = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/>.
    /// </summary>
    public PdfLoadedDocument(byte[] data, string password)
        : this(LoadFromBytes(data), password)
    {
        this.Password = password;
        isImportDocument = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/>.
    /// </summary>
    /// <param name="stream">The stream data.</param>
    /// <param name="close">if set to true, the source stream is closed after it is copied.</param>
    internal PdfLoadedDocument(Stream stream, bool close)
    {
        // The document works on a copy of the source, so later changes to the caller's stream have
        // no effect; the source is closed only when close is true.
        newDocumentStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream clonedStream = CloneStream(stream);
        if (close)
        {
            stream.Close();
        }
        Init(clonedStream);
    }

    internal PdfLoadedDocument(Stream stream, string password, bool close)
    {
        newDocumentStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream clonedStream = CloneStream(stream);
        if (close)
        {
            stream.Close();
        }
        // The password must be set before Init, because Init passes it to Security.LoadEncryption.
        openPassword = password;
        Init(clonedStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="stream">Stream with PDF document</param>        
    public PdfLoadedDocument(Stream stream)
    {
        // The caller's stream is not closed; only the in-memory copy is kept.
        newDocumentStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream clonedStream = CloneStream(stream);

        Init(clonedStream);
        this.isImportDocument = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
    /// </summary>
    /// <param name="stream">Stream with PDF document</param>        
    public PdfLoadedDocument(Stream stream, string password)
    {
        newDocumentStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // Unlike the other overloads, a null password is rejected here before any bytes are read.
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        openPassword = password;
        Stream clonedStream = CloneStream(stream);
        Init(clonedStream);
    }

    /// <summary>
    /// Runs Dispose(false), which skips the page renderers but still closes the loaded and output
    /// streams.
    /// </summary>
    ~PdfLoadedDocument()
    {
        Dispose(false);
    }

    #region static members

    /// <summary>
    /// Load PDF from the file.
    /// </summary>
    /// <param name="filename">Name of the PDF file</param>
    /// <returns>The stream</returns>
    private static Stream LoadFromFile(string filename)
    {
        // Read-only files are opened with OpenRead directly. Other files are opened with shared
        // read access, and an IOException falls back to OpenRead. A missing file throws
        // ArgumentException.
        if (filename == null)
        {
            throw new ArgumentNullException("filename");
        }
        if (File.Exists(filename))
        {
            FileInfo fileInfo = new FileInfo(filename);
            if ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0)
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
        else
        {
            throw new ArgumentException("", "");
        }
    }

    /// <summary>
    /// Load PDF from the array of bytes.
    /// </summary>
    /// <param name="data">The data array</param>
    /// <returns>The stream</returns>
    private static Stream LoadFromBytes(byte[] data)
    {
        // The MemoryStream wraps the array, but the constructor then copies it with CloneStream,
        // so the document does not keep the caller's array.
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Stream clonedStream = new MemoryStream(data);
        return clonedStream;
    }

    #endregion

    #region Public methods
    /// <summary>
    /// Saves the PDF document back to the file it was loaded from.
    /// </summary>
    public void SaveToFile()
    {
        // stream is the in-memory copy made by CloneStream, which is writable, so the CanWrite
        // check fails only for other stream types.
        stream.Position = 0;
        if (!stream.CanWrite)
        {
            throw new PdfException("");
        }
        using (PdfFileWriter writer = new PdfFileWriter(stream))
        {
            // The same conditions as in Save: the encryption state matches the one at load, an
            // encrypted document's encryptor is unchanged, and incremental update is enabled. In
            // that case the update is appended to the in-memory copy.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanged)
                && FileStructure.IncrementalUpdate
                && stream.CanWrite)
            {
                writer.Position = 0;
                Save(stream);
                return;
            }

            Save(newDocumentStream);
            // Documents loaded from bytes or streams have no original file, so the method returns
            // after the full save.
            if (string.IsNullOrEmpty(originalFile))
            {
                return;
            }
            using (FileStream file = new FileStream(originalFile, FileMode.Open, FileAccess.Write))
            {
                int length = (int)stream.Length;
                stream.Position = 0;
                byte[] data = new byte[length];
                stream.Read(data, 0, length);
                file.Write(data, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Only the cached field is checked, not the catalog. The callers here read Form first, which
    /// loads any existing form dictionary into the field.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("", new PdfReference(form));
            Catalog.Attach(form);
        }
    }

    /// <summary>
    /// The field is found by name, and its value dictionary is resolved whether it is direct or
    /// indirect. The offset and length pairs read from it select the signed bytes, and the verifier
    /// checks them. A valid result is then kept only if the last range ends exactly at the end of
    /// the loaded data. Ranges [0, 100, 200, 50] give an end of 250, so a 300-byte document reports
    /// false. Any exception inside the try block becomes an ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string fieldName)
    {
        if (fieldName == null || fieldName == "")
            throw new ArgumentException("The field cannot be null");

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("Not exist form");

        PdfSignatureFieldWidget signature = FindSignatureField(formWidget, fieldName);
        if (signature == null)
            throw new ApplicationException(string.Format("", fieldName));

        PdfDictionary dictionary = signature.Dictionary;
        bool result;
        try
        {
            PdfDictionary dic;
            if (dictionary.GetValue("V") is PdfReference)
                dic = (dictionary.GetValue("V") as PdfReference).Object as PdfDictionary;
            else
                dic = dictionary.GetValue("V") as PdfDictionary;

            // A field without a value dictionary reports false instead of throwing.
            if (dic == null)
                return false;

            PdfArray array = dic.GetValue("Contents") as PdfArray;
            byte[] signed = GetSignedBytes(array);
            result = PdfSignatureVerifier.Create(dic).Verify(signed);
            if (result)
            {
                int dSize = 0;
                if (array.Count >= 2)
                {
                    int offset = (array[array.Count - 2] as PdfNumber).IntValue;
                    int length = (array[array.Count - 1] as PdfNumber).IntValue;
                    dSize = offset + length;
                }
                if (stream.Length != dSize)
                {
                    result = false;
                }
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("The field {0} is not a signature field", fieldName));
        }

        return result;
    }

    /// <summary>
    /// Exceptions from VerifySignature reach the caller unchanged; only the boolean result is
    /// inverted.
    /// </summary>
    internal bool IsSignatureInvalid(string fieldName)
    {
        return !VerifySignature(fieldName);
    }

    /// <summary>
    /// A field matches when either its signature name or a string entry of its dictionary equals
    /// fieldName; the first match in field order is returned, and null if none matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string fieldName)
    {
        PdfSignatureFieldWidget signature = null;

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signature = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null)
                continue;

            PdfDictionary dictionary = signature.Dictionary;
            if (signature.Signature != null && signature.Signature.SignatureName == fieldName)
                return signature;

            if (dictionary != null && dictionary.GetValue("") != null
                && (dictionary.GetValue("") as ComplexScriptHelper).Value == fieldName)
                return signature;
        }
        return null;
    }

    /// <summary>
    /// Returns null when no signature dictionary matches, when its contents entry is a PDF null
    /// object, or when computing the digest throws. An invalid name throws from
    /// FindSignatureDictionary before the try block and is not caught.
    /// </summary>
    internal byte[] ComputeSignatureDigest(string fieldName)
    {
        PdfDictionary signature = FindSignatureDictionary(fieldName);
        if (signature == null)
        {
            return null;
        }
        byte[] digest;
        try
        {
            PdfObject contents = signature.GetValue("");
            if (contents is PdfNullObject)
            {
                digest = null;
            }
            else
            {
                digest = PdfSignatureVerifier.Create(signature).GetDigest();
            }
        }
        catch
        {
            return null;
        }
        return digest;
    }

    /// <summary>
    /// Returns true when any signature field has a kid whose entry has the fixed value, or when the
    /// catalog's permissions dictionary contains a given key. A form with no fields throws
    /// ApplicationException instead of returning false.
    /// </summary>
    internal bool HasSignatureFields()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signature = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null)
                continue;
            PdfDictionary dictionary = signature.Dictionary;
            if (!dictionary.ContainsKey(""))
                continue;
            PdfArray kids = PdfCrossTable.Dereference(dictionary.GetValue("")) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("")
                    && (PdfCrossTable.Dereference(kid.GetValue("")) as ComplexScriptHelper).Value == "")
                {
                    return true;
                }
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue("")) as PdfDictionary;
        if (permissions == null || !permissions.ContainsKey(""))
            return false;
        return true;
    }

    /// <summary>
    /// Uses the same kid test as HasSignatureFields to remove matching signature fields from the
    /// form, then deletes the entry from the catalog's permissions dictionary.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signature = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null)
                continue;
            PdfDictionary dictionary = signature.Dictionary;
            if (!dictionary.ContainsKey(""))
                continue;
            PdfArray kids = PdfCrossTable.Dereference(dictionary.GetValue("")) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("")
                    && (PdfCrossTable.Dereference(kid.GetValue("")) as ComplexScriptHelper).Value == "")
                {
                    formWidget.FieldsWidget.Remove(signature);
                }
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue("")) as PdfDictionary;
        if (permissions.ContainsKey(""))
        {
            permissions.Remove("");
        }
    }

    /// <summary>
    /// Returns the raw bytes of the signature's string entry, or null when no signature dictionary
    /// matches; a read failure becomes an ArgumentException that names the field.
    /// </summary>
    internal byte[] GetSignatureContents(string fieldName)
    {
        PdfDictionary signature = FindSignatureDictionary(fieldName);
        if (signature == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            contents = (signature.GetValue("") as ComplexScriptHelper).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format("", fieldName));
        }
        return contents;
    }

    /// <summary>
    /// Scans the form's signature fields in order and returns the value dictionary of the first one
    /// whose name entry equals fieldName, following an indirect reference if needed. Fields with no
    /// dictionary or no name entry are skipped.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string fieldName)
    {
        if (fieldName == null || fieldName == "")
            throw new ArgumentException("");

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signature = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signature == null)
                continue;
            PdfDictionary dictionary = signature.Dictionary;
            if (dictionary == null || dictionary.GetValue("") == null)
                continue;
            if ((dictionary.GetValue("") as ComplexScriptHelper).Value != fieldName)
                continue;

            if (dictionary.GetValue("") is PdfReference)
                return (dictionary.GetValue("") as PdfReference).Object as PdfDictionary;
            return dictionary.GetValue("") as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// The first pass checks each offset and length pair: both must be non-negative, each range
    /// must end within the loaded data, and the running total must not pass its length; otherwise
    /// PdfException is thrown. For [0, 100, 200, 50] on a 300-byte document the buffer is 150
    /// bytes. An odd last element is ignored, because only Count / 2 pairs are read.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray array)
    {
        long total = 0;
        long streamLength = stream.Length;
        for (int i = 0; i < array.Count / 2; i++)
        {
            int rangeOffset = (array[2 * i] as PdfNumber).IntValue;
            int rangeLength = (array[2 * i + 1] as PdfNumber).IntValue;
            if (rangeOffset < 0 || rangeLength < 0 || (long)rangeOffset + rangeLength > streamLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
            total += rangeLength;
            if (total > streamLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
        }

        byte[] result = new byte[total];
        int position = 0;
        // The second pass copies each range out of the loaded stream with ReadBytes.
        for (int i = 0; i < array.Count / 2; i++)
        {
            ReadBytes(result, (array[2 * i] as PdfNumber).IntValue, position, (array[2 * i + 1] as PdfNumber).IntValue);
            position = (array[2 * i + 1] as PdfNumber).IntValue;
        }
        return result;
    }

    /// <summary>
    /// Saves and restores the stream position so that callers keep their place. It returns the
    /// count from Stream.Read, which may be less than the count requested.
    /// </summary>
    private int ReadBytes(byte[] buffer, int offset, int index, int count)
    {
        long position = stream.Position;
        stream.Seek(offset, SeekOrigin.Begin);
        int bytesRead = stream.Read(buffer, index, count);
        stream.Seek(position, SeekOrigin.Begin);
        return bytesRead;
    }

    /// <summary>
    /// Creates the embedded file collection of the PDF file.
    /// </summary>
    /// <returns>Attachment collection</returns>
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        // Replaces any cached collection, creates the names dictionary if needed and registers the
        // new collection as its embedded files.
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Creates the bookmark collection of the PDF file.
    /// </summary>
    /// <returns>Bookmark collection</returns>
    public PdfBookmarkCollection CreateBookmarkCollection()
    {
        // Replaces any cached collection and points the catalog's outline entry at the new empty
        // one.
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("", new PdfReference(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Saves the document to the specified stream.
    /// </summary>
    /// <param name="stream"></param>
    public override void Save(Stream stream)
    {
        PdfCrossTable crossTable = null;
        using (PdfFileWriter writer = new PdfFileWriter(stream))
        {
            // The PDF/X structure check runs before both the incremental and the full save paths.
            CheckPDFXStructure();

            // An incremental save needs an encryption state unchanged since load, incremental
            // update enabled, and a header version equal to FileStructure.Version.
            // GetHeaderVersion(false) is used so that this check does not turn off incremental
            // update. The original bytes are written first, then the changes are appended.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanged)
                && FileStructure.IncrementalUpdate
                && GetHeaderVersion(false) == FileStructure.Version)
            {
                CopyOriginalDocument(writer);
                isIncrementallySaved = true;
                WriteDocument(writer);
                return;
            }

            // For a full rewrite, a new cross table over the same source temporarily replaces the
            // loaded one. Only trailer entries whose key is "extensions", in any case, are carried
            // over.
            crossTable = CrossTable;
            SetCrossTable(new PdfCrossTable(crossTable.Stream, crossTable.Document));
            CrossTable.Document = this;
            if (crossTable.Trailer != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> item in crossTable.Trailer.Items)
                {
                    if (item.Key == null)
                    {
                        continue;
                    }
                    if (item.Key.Value.ToLower() == "extensions")
                    {
                        CrossTable.Trailer.Items.Add(item.Key, item.Value);
                    }
                }
            }

            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // Restoring the loaded cross table in finally keeps the document's object graph
                // usable even if writing throws.
                SetCrossTable(crossTable);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when at least one field is to be added and none exists yet.
        if (fields.Count > 0 && this.Form == null)
        {
            EnsureFormWidget();
        }
        int index = 0;
        int count = fields.Count;
        while (index < count)
        {
            PdfField fld = fields[index];
            this.Form.Fields.AddFromPage(fld, page);
            index++;
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> fieldWidgets)
    {
        PdfPageBase dst = this.Pages.Add(document, page, fieldWidgets);
        return dst;
    }

    /// <summary>
    /// EnsureFormWidget fills the cached field when no form exists, so the Form read that follows
    /// returns a non-null form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// isDisposed is set first, so repeated or nested calls return at once. Page renderers are
    /// disposed only on explicit disposal. The loaded stream is closed only for documents flagged
    /// by isImportDocument, while the output stream is always closed. The cached objects are then
    /// cleared.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;

        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }

        if (isImportDocument && stream != null)
        {
            stream.Close();
            stream.Dispose();
        }

        if (newDocumentStream != null)
        {
            newDocumentStream.Close();
            newDocumentStream = null;
        }

        stream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Closes a PDF document.
    /// </summary>
    /// <param name="disposing">Indicates the disposing mode</param>
    public override void Close(bool disposing)
    {
        // Sections are cleared before the base close runs, and Dispose releases the streams
        // afterwards.
        m_sections = null;

        base.Close(disposing);

        Dispose();
    }

    /// <summary>
    /// Return a copy of the instance.
    /// </summary>
    /// <returns>A copy of the instance</returns>
    public override object Clone()
    {
        // MemberwiseClone copies only the references, so the copy shares the stream, cross table
        // and cached objects. When isImportDocument is set, disposing either instance closes the
        // stream that both use.
        PdfLoadedDocument document = (PdfLoadedDocument)MemberwiseClone();

        return document;
    }

    #endregion

    /// <summary>
    /// Builds a fresh array of start index and label pairs for the kids of the page tree root,
    /// replacing any earlier array. The index grows by the size of each kid's array entry; kids
    /// holding 3 and 2 entries give [0, L0, 3, L1]. Null labels are replaced by a default
    /// PdfPageNumber. It is called only after LogicalPage was set, so the collection exists.
    /// </summary>
    internal void UpdatePageTree()
    {
        PdfDictionary labels = Catalog.GetValue("") as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetValue("", labels);
        }

        PdfArray array = new PdfArray();
        labels.SetValue("", array);
        PdfObject pagesObject = Catalog.GetValue("");
        PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        PdfArray kids = pages.GetValue("") as PdfArray;
        int index = 0;
        for (int countIndex = 0; countIndex < kids.Count; countIndex++)
        {
            PdfPageNumber number = pdfPageNumberCollection[countIndex];
            if (number == null)
            {
                number = new PdfPageNumber();
            }

            array.Add(new PdfNumber(index));
            PdfReference kidReference = kids[countIndex] as PdfReference;
            PdfDictionary dic = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray arrayItem = dic.GetValue("") as PdfArray;
            index = index + arrayItem.Count;

            array.Add(((PdfElement)number).Element);
        }
    }
    #endregion

    #region Helper Functions

    /// <summary>
    /// Order matters here. The cross table must exist before encryption is loaded. The catalog is
    /// built after encryption. SyncDocumentInformation needs both isEncrypted and the catalog, and
    /// the version and tagged-state reads also look at the catalog. When the parser finds no valid
    /// cross-reference data, object offsets are recovered by scanning the stream and applied to the
    /// table.
    /// </summary>
    private void Init(Stream documentStream)
    {
        if (!documentStream.CanRead || !documentStream.CanSeek)
        {
            throw new ArgumentException("", "");
        }

        stream = documentStream;
        PdfFileStructure fileStructure = new PdfFileStructure();
        SetFileStructure(fileStructure);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(documentStream, this);
        if (!crossTable.Parser.HasValidXref)
        {
            PdfObjectLoader loader = new PdfObjectLoader(documentStream, crossTable.Parser);
            Dictionary<long, PdfObjectOffsets.ObjectInfo> offsets = loader.LoadObjectOffsets();
            crossTable.Parser.ApplyObjectOffsets(offsets, crossTable);
        }

        SetCrossTable(crossTable);
        isEncrypted = Security.LoadEncryption(ref openPassword);
        SetCatalog(CreateCatalog());
        SyncDocumentInformation();
        ReadVersion();
        ReadTaggedState();
    }

    /// <summary>
    /// TaggedPdf changes only when the mark-info dictionary has a boolean flag; otherwise the file
    /// structure default stays.
    /// </summary>
    private void ReadTaggedState()
    {
        PdfDictionary markInfo = CrossTable.DocumentCatalog.GetValue("") as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBoolean marked = markInfo.GetValue("") as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    /// <summary>
    /// The LoadFile flag is set only while the version is assigned. The argument true lets a file
    /// of version 1.2 turn off incremental update.
    /// </summary>
    private void ReadVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = GetHeaderVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to Version1_5, both when the header does not start with the expected prefix and
    /// when no branch below matches. A version entry in the catalog replaces the line read from the
    /// file when it compares greater. Only the Version1_2 branch, and only with
    /// resetIncrementalUpdate set, turns off incremental update.
    /// </summary>
    private PdfVersion GetHeaderVersion(bool resetIncrementalUpdate)
    {
        PdfVersion toReturn = PdfVersion.Version1_5;

        PdfStreamReader st = new PdfStreamReader(stream);
        st.Position = 0;
        string headLine = st.ReadLine();
        string catalogHead = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(""))
        {
            PdfObject obj = Catalog.GetValue("");
            if (obj is PdfReference)
            {
                obj = (obj as PdfReference).Object;
            }
            catalogHead = string.Concat("", (obj as PdfName).Value);
        }

        if (!headLine.StartsWith(""))
        {
            return toReturn;
        }

        headLine = st.ReadLine();
        if (headLine == null)
        {
            return toReturn;
        }

        if (catalogHead != string.Empty && string.Compare(headLine, catalogHead) < 0)
        {
            headLine = catalogHead;
        }

        if (headLine == "")
        {
            toReturn = PdfVersion.Version1_0;
        }
        else if (headLine == "")
        {
            toReturn = PdfVersion.Version1_1;
        }
        else if (headLine == "")
        {
            toReturn = PdfVersion.Version1_2;
            if (resetIncrementalUpdate)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (headLine == "")
        {
            toReturn = PdfVersion.Version1_3;
        }
        else if (headLine == "")
        {
            toReturn = PdfVersion.Version1_4;
        }
        else if (headLine == "")
        {
            toReturn = PdfVersion.Version1_5;
        }
        else if (headLine == "")
        {
            toReturn = PdfVersion.Version1_6;
        }
        else if (headLine == "")
        {
            toReturn = PdfVersion.Version1_7;
        }
        return toReturn;
    }

    /// <summary>
    /// Wraps the cross table's catalog dictionary, binds the dictionary to the wrapper, then checks
    /// for state that must be preserved.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.Bind(CrossTable.DocumentCatalog, catalog);
        DetectPreserveState(catalog);
        return catalog;
    }

    /// <summary>
    /// Two catalog entries are checked in turn, each either as a reference or as a direct
    /// dictionary, for marker keys. The first hit sets PreserveState and skips the second check;
    /// with no hit the flag keeps its value.
    /// </summary>
    private void DetectPreserveState(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(""))
        {
            if (catalog.GetValue("") is PdfReference)
            {
                PdfDictionary dictionary = (catalog.GetValue("") as PdfReference).Object as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(""))
                {
                    PreserveState = true;
                }
            }
            else if (catalog.GetValue("") is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.GetValue("") as PdfDictionary;
                if (dictionary.ContainsKey("") || dictionary.ContainsKey(""))
                {
                    PreserveState = true;
                }
            }
        }

        if (PreserveState || !catalog.ContainsKey(""))
        {
            return;
        }

        if (catalog.GetValue("") is PdfReference)
        {
            PdfDictionary dictionary = (catalog.GetValue("") as PdfReference).Object as PdfDictionary;
            if (dictionary != null && (dictionary.ContainsKey("") || dictionary.ContainsKey("")))
            {
                PreserveState = true;
            }
        }
        else if (catalog.GetValue("") is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.GetValue("") as PdfDictionary;
            if (dictionary.ContainsKey("") || dictionary.ContainsKey(""))
            {
                PreserveState = true;
            }
        }
    }

    /// <summary>
    /// A direct info dictionary is wrapped in a reference and registered in the cross table's
    /// objects. For encrypted documents with XMP metadata, each info entry that already exists is
    /// overwritten with the non-empty, different XMP value for producer, creator, title, creator
    /// tool, creation date or modification date. Without an info dictionary, documentInformation
    /// stays null until DocumentInformation supplies a default.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary info = null;
        PdfObject infoObject = CrossTable.Trailer.GetValue("");
        if (infoObject != null)
        {
            if (infoObject is PdfReference)
            {
                info = PdfCrossTable.Dereference(infoObject) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoObject);
                info = PdfCrossTable.Dereference(reference) as PdfDictionary;
                if (info != null)
                {
                    CrossTable.Objects.Register(info);
                }
            }
        }

        if (info != null && isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey("") && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.GetValue("") as ComplexScriptHelper).Value)
            {
                info.SetValue("", new ComplexScriptHelper(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema.Creator.ToArray() != null
                && metadata.DublinCoreSchema.Creator.ToArray()[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.ToArray()[0] != (info.GetValue("") as ComplexScriptHelper).Value)
            {
                info.SetValue("", new ComplexScriptHelper(metadata.DublinCoreSchema.Creator.ToArray()[0]));
            }

            if (info.ContainsKey("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (info.GetValue("") as ComplexScriptHelper).Value)
            {
                info.SetValue("", new ComplexScriptHelper(metadata.DublinCoreSchema.Title.DefaultText));
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.GetValue("") as ComplexScriptHelper).Value)
            {
                info.SetValue("", new ComplexScriptHelper(metadata.BasicSchema.CreatorTool));
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.GetValue("") as ComplexScriptHelper).Value)
            {
                info.SetValue("", new ComplexScriptHelper(metadata.BasicSchema.CreateDate.ToString("")));
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.GetValue("") as ComplexScriptHelper).Value)
            {
                info.SetValue("", new ComplexScriptHelper(metadata.BasicSchema.ModifyDate.ToString("")));
            }
        }

        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Bind(info, ((PdfElement)documentInformation).Element);
        }
    }

    /// <summary>
    /// Resolves a catalog entry to a dictionary. When that dictionary has no entries in its field
    /// array and the catalog has a second entry, the second entry's dictionary is returned instead.
    /// </summary>
    internal PdfDictionary GetPagesTree()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary dictionary = PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (dictionary != null && dictionary.ContainsKey(""))
        {
            fields = dictionary.GetValue("") as PdfArray;
        }
        if (catalog.ContainsKey("") && fields.Count == 0)
        {
            dictionary = PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
        }
        return dictionary;
    }

    /// <summary>
    /// Returns null when the catalog's names entry is missing or is not a dictionary.
    /// </summary>
    private PdfDictionary GetDocumentEmbeddedFiles()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary names = PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// Page labels are rebuilt only after LogicalPage has been set. The cross table writes all
    /// objects before the xref section is recorded for the writer.
    /// </summary>
    private void WriteDocument(PdfFileWriter writer)
    {
        writer.Initialize(this);
        if (isLogicalPageSet)
        {
            UpdatePageTree();
        }
        CrossTable.Save(writer);
        PdfXrefSection xrefSection = new PdfXrefSection(writer);
        SetXrefSection(xrefSection);
    }

    /// <summary>
    /// Writes the whole loaded stream, so an incremental update starts right after the original
    /// bytes.
    /// </summary>
    private void CopyOriginalDocument(PdfFileWriter writer)
    {
        long length = stream.Length;
        byte[] data = new byte[length];
        stream.Position = 0;
        stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// The source must be seekable, since it is read from position 0 for its full Length. Trailing
    /// zero bytes are cut off, so a 10-byte source ending in two zeros gives an 8-byte copy. The
    /// returned MemoryStream is left positioned at its end.
    /// </summary>
    private Stream CloneStream(Stream source)
    {
        byte[] data = new byte[source.Length];
        source.Position = 0;
        source.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        MemoryStream clonedStream = new MemoryStream();
        clonedStream.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return clonedStream;
    }
    #endregion
}
