/*
 * Loads a PDF from a path, a byte array or a stream into an in-memory copy, builds its
 * cross-reference table, authenticates encryption and creates the catalog, then exposes views over
 * that catalog (form, attachments, bookmarks, conformance level) that are built on first read.
 * Every constructor ends in the private Open(Stream), so Catalog and CrossTable exist before any
 * property is read. Saving either copies the source bytes and appends an incremental update, or
 * rewrites the whole file through a temporary cross table that is restored afterwards. The
 * signature helpers find signature fields in the form and check the signed byte ranges against the
 * loaded copy. Dispose releases page render contexts and the held streams once.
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
using LanvoDex.Widget;

/// <summary>
/// Represents a loaded PDF document.
/// </summary>
internal class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password handed by reference to Security.Authenticate in Open. It is set only by the
    /// password constructors and is kept apart from the userPassword behind the Password property.
    /// </summary>
    private string passWord;
    /// <summary>
    /// The in-memory copy built by RetrieveActualStream. Signature checks, version detection and
    /// incremental saves all read from it.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Result of Security.Authenticate during Open. Save and SaveToFile compare it with
    /// Security.Enabled to decide whether an incremental update is allowed.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget form;
    /// <summary>
    /// Makes the page scan in CheckForm run at most once when the catalog has no form dictionary.
    /// </summary>
    private bool formChecked;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Set by the path, byte-array and single-argument stream constructors. DisposeCore closes the
    /// in-memory copy only when this is true.
    /// </summary>
    private bool isflattenAnnotation;
    private bool disposed;
    /// <summary>
    /// Target buffer for a full save in SaveToFile before its bytes are copied to filePath.
    /// </summary>
    private MemoryStream @byte;
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string userPassword;
    private PdfPageNumber pageNumbers;
    private PdfPageNumberCollection pageNumbersCollection;
    /// <summary>
    /// Set by the PageNumber setter. WriteDocument rebuilds the page labels only when it is true.
    /// </summary>
    private bool hasPageNumbers;
    private bool isInitialized;
    /// <summary>
    /// Set only by the path constructors. SaveToFile writes a full save back to disk only when it
    /// is set.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Cached detection result. None means the ConformanceLevel getter runs detection again.
    /// </summary>
    private PdfConformanceLevel conformance;
    private bool isSaved;
    private bool isRecovered;
    private DocumentHelper readerHelper;

    #region Properties

    internal bool IsInitialized
    { get { return isInitialized; } set { isInitialized = value; } }

    public override PdfPageNumber PageNumber
    {
        get { return pageNumbers; }
        // Each assignment appends to pageNumbersCollection rather than replacing a value, and it
        // marks the document so that the next WriteDocument calls BuildPageNumbers.
        set
        {
            if (this.pageNumbersCollection == null)
                this.pageNumbersCollection = new PdfPageNumberCollection();
            this.hasPageNumbers = true;
            this.pageNumbersCollection.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the password used to open the document.
    /// </summary>
    internal string Password
    { get { return userPassword; } set { userPassword = value; } }

    /// <summary>
    /// Gets the Attachments
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        // Built on first read. When the catalog has no attachments dictionary, CreateAttachments
        // registers an empty collection in the catalog names, so merely reading this property can
        // change the catalog.
        get
        {
            if (this.attachments == null)
            {
                PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
                if (attachmentsDictionary != null)
                {
                    this.attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    Catalog.PopulatePdfDocumentAttachments(attachments);
                }
                else
                    CreateAttachments();
            }

            return this.attachments;
        }
    }

    /// <summary>
    /// Gets or sets the color space of a document.
    /// </summary>
    /// <value>Returns PdfColorSpace object.</value>
    public override PdfColorSpace ColorSpace
    {
        // Any value other than GrayScale or CMYK is reported, and in the setter stored, as RGB.
        get
        {
            if (this.colorSpace != PdfColorSpace.GrayScale && this.colorSpace != PdfColorSpace.CMYK)
                return PdfColorSpace.RGB;
            else
                return this.colorSpace;
        }

        set
        {
            if (value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
                this.colorSpace = PdfColorSpace.RGB;
            else
                this.colorSpace = value;
        }
    }

    public bool IsRecovered
    {
        get { return isRecovered; }
        set { isRecovered = value; }
    }

    /// <summary>
    /// Gets the Form.
    /// </summary>
    public override PdfForm Form
    {
        // Resolution order: the dictionary from GetCatalogDictionary; otherwise, for a recovered
        // document, a new empty form registered under AcroForm; otherwise a single page scan by
        // CheckForm. Any of these can still leave the form null.
        get
        {
            if (this.form == null)
            {
                PdfDictionary acroFormObj = GetCatalogDictionary();
                if (acroFormObj != null)
                {
                    this.form = new PdfFormWidget(acroFormObj, CrossTable);
                    Catalog.SetForm(this.form);
                }
                else if (IsRecovered)
                {
                    this.form = new PdfFormWidget(CrossTable);
                    Catalog.SetValue(PdfNamedAction.AcroForm, new PdfReference((IAutomaticFieldCollection)this.form));
                    Catalog.SetForm(this.form);
                }

                // formChecked stops a document that really has no fields from being rescanned on
                // every read, so later reads just return null.
                if (this.form == null && !formChecked)
                {
                    formChecked = true;
                    CheckForm();
                }

                // NeedAppearances is taken from a boolean entry of the catalog form dictionary and
                // falls back to false when the entry is missing or is not a boolean. It is set
                // only when the form came from that dictionary.
                if (acroFormObj != null && this.form != null)
                {
                    if (acroFormObj.ContainsKey("") && acroFormObj.GetValue("") is PdfBoolean)
                        this.form.NeedAppearances = (acroFormObj.GetValue("") as PdfBoolean).Value;
                    else
                        this.form.NeedAppearances = false;
                }
            }

            return this.form;
        }
    }

    /// <summary>
    /// Rebuilds a form from page annotations when the catalog has none. formWidget is a scratch
    /// instance used only to turn annotation dictionaries into fields, and the real form is created
    /// and registered at the first annotation that resolves to a field.
    /// </summary>
    private void CheckForm()
    {
        PdfFormWidget formWidget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // When form fields are skipped globally, the scan is skipped too and the form stays null.
        if (PdfPageBase.SkipFormFields)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            // Only loaded pages carry TerminalAnnotation, so any other page type is passed over.
            if (!(Pages[i] is PdfPageWidget))
                continue;

            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = formWidget.FieldsWidget.GetField(annotation);
                if (field != null)
                {
                    if (this.form == null)
                    {
                        this.form = new PdfFormWidget(CrossTable);
                        Catalog.SetForm(this.form);
                    }
                    this.form.TerminalFields.Add(annotation);
                    this.form.FieldsWidget.AddField(field);
                }
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing outline tree is wrapped only once. Without one, CreateBookmarks writes a
            // new Outlines reference into the catalog, so reading this property can change the
            // catalog.
            if (Catalog.ContainsKey(PdfNamedAction.Outlines) && this.bookmarks == null)
            {
                PdfDictionary cat = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.Outlines)) as PdfDictionary;
                this.bookmarks = new PdfBookmarkCollection(cat, CrossTable);
                this.bookmarks.SetDocument();
            }

            if (this.bookmarks == null)
                this.bookmarks = CreateBookmarks();

            return this.bookmarks;
        }
    }

    internal DocumentHelper ReaderHelper
    {
        get
        {
            if (readerHelper == null)
                readerHelper = new DocumentHelper(this);
            return readerHelper;
        }
    }

    /// <summary>
    /// Gets or sets conformance level that the document is intended to meet.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        set { this.conformance = value; }
        // A value set explicitly always wins over detection. Detection looks first at an array
        // under a catalog key, whose entries may be direct dictionaries or references, and then at
        // the XMP metadata.
        get
        {
            if (this.conformance != PdfConformanceLevel.None)
                return this.conformance;

            IStatusHolder p = Catalog.GetValue("");
            if (p is PdfReference)
                p = (p as PdfReference).Object;
            PdfArray intents = p as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.Count; i++)
                {
                    PdfDictionary intent = intents[i] as PdfDictionary;
                    if (intent == null && intents[i] is PdfReference)
                        intent = (intents[i] as PdfReference).Object as PdfDictionary;
                    if (intent == null)
                        continue;

                    // The first condition gives Pdf_A1B at once. The second also needs a matching
                    // string in the document information dictionary before it gives Pdf_X1A2001.
                    PdfName name = intent.GetValue("") as PdfName;
                    if (name.Value == "")
                    {
                        this.conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (name.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        PdfString real = DocumentInformation.Dictionary.GetValue("") as PdfString;
                        if (real.Value == "")
                        {
                            this.conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When the catalog array exists, the result is final unless it is Pdf_A1B. A Pdf_A1B
            // found there still falls through to the XMP scan, which keeps it, replaces it, or
            // resets it to None when nothing matches.
            if (intents != null && this.conformance != PdfConformanceLevel.Pdf_A1B)
                return this.conformance;

            string xpathQuery = "";
            string xpathQuery2 = "";
            // The XMP scan looks two levels below the xmpmeta root. Each node is checked first for
            // a matching pair of attributes, then, if its inner XML holds the marker, for matching
            // pairs of child elements.
            XmlElement xmlDocument = DocumentInformation.XmpMetadata.Xmpmeta;
            bool andified = false;
            foreach (XmlNode description in xmlDocument.ChildNodes)
            {
                foreach (XmlNode node in description.ChildNodes)
                {
                    XmlAttribute partAttribute = node.Attributes[xpathQuery];
                    XmlAttribute conformanceAttribute = node.Attributes[xpathQuery2];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == "" && conformanceAttribute.Value == "")
                    {
                        this.conformance = PdfConformanceLevel.Pdf_A1B;
                        andified = true;
                        break;
                    }
                    if (!node.InnerXml.Contains(""))
                        continue;
                    if ((node[xpathQuery] != null) && (node[xpathQuery].InnerText == "")
                        && (node[xpathQuery2] != null) && (node[xpathQuery2].InnerText == ""))
                    {
                        this.conformance = PdfConformanceLevel.Pdf_A1B;
                        andified = true;
                        break;
                    }
                    if ((node[xpathQuery] != null) && (node[xpathQuery].InnerText == "")
                        && (node[xpathQuery2] != null) && (node[xpathQuery2].InnerText == ""))
                    {
                        this.conformance = PdfConformanceLevel.Pdf_A1A;
                        andified = true;
                        break;
                    }
                    if ((node[xpathQuery] != null) && (node[xpathQuery].InnerText == "")
                        && (node[xpathQuery2] != null) && (node[xpathQuery2].InnerText == ""))
                    {
                        this.conformance = PdfConformanceLevel.Pdf_A2A;
                        andified = true;
                        break;
                    }
                }
                // A match ends both loops, so the first matching node decides the level.
                if (andified)
                    break;
            }

            // With no XMP match the cached value is reset to None, so the next read runs detection
            // again.
            if (!andified)
                this.conformance = PdfConformanceLevel.None;
            return this.conformance;
        }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get { return base.DocumentInformation; }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance using the full path to the file.
    /// </summary>
    /// <param name="path">The full path of the file.</param>
    public LoadedPdfDocument(string path)
        : this(Open(path), true)
    {
        // The file stream opened by Open(path) is copied into memory and then disposed by the
        // chained constructor, because closeStream is true. The flag lets Dispose close the
        // in-memory copy.
        this.isflattenAnnotation = true;
        this.filePath = path;
    }
    public LoadedPdfDocument(string path, string encryptionPassword)
        : this(Open(path), encryptionPassword)
    {
        this.isflattenAnnotation = true;
        // The same password goes both to authentication, through the chained constructor, and to
        // the Password property.
        this.Password = encryptionPassword;
        this.filePath = path;
    }

    /// <summary>
    /// Initializes a new instance from an array of bytes.
    /// </summary>
    /// <param name="data">An array of byte to contain the document.</param>
    public LoadedPdfDocument(byte[] data)
        : this(Open(data), true)
    {
        this.isflattenAnnotation = true;
    }
    public LoadedPdfDocument(byte[] data, string encryptionPassword)
        : this(Open(data), encryptionPassword)
    {
        this.Password = encryptionPassword;
        this.isflattenAnnotation = true;
    }

    /// <summary>
    /// Initializes a new instance from a stream.
    /// </summary>
    /// <param name="stream">The Stream that contains the document.</param>
    internal LoadedPdfDocument(Stream stream, bool closeStream)
    {
        // The save buffer exists before the null check, so an exception here still leaves it
        // allocated.
        this.@byte = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");

        // RetrieveActualStream copies the whole source, which is why the caller's stream can be
        // disposed straight afterwards without affecting the document.
        Stream nonNullStream = this.RetrieveActualStream(stream);
        if (closeStream)
            stream.Dispose();
        Open(nonNullStream);
    }
    internal LoadedPdfDocument(Stream stream, string encryptionPassword, bool clsoeStream)
    {
        this.@byte = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream nonNullStream = this.RetrieveActualStream(stream);
        if (clsoeStream)
            stream.Dispose();
        // passWord has to be set before Open, because Open passes it to Security.Authenticate.
        passWord = encryptionPassword;
        Open(nonNullStream);
    }
    /// <summary>
    /// Initializes a new instance from a stream.
    /// </summary>
    /// <param name="stream">The Stream that contains the document.</param>
    public LoadedPdfDocument(Stream stream)
    {
        this.@byte = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream nonNullStream = this.RetrieveActualStream(stream);
        // The caller's stream is left open here; only the in-memory copy belongs to this instance.
        Open(nonNullStream);
        this.isflattenAnnotation = true;
    }

    /// <summary>
    /// Initializes a new instance from a stream.
    /// </summary>
    /// <param name="stream">The Stream that contains the document.</param>
    /// <param name="encryptionPassword">The password used to open an encrypted pdf document</param>
    public LoadedPdfDocument(Stream stream, string encryptionPassword)
    {
        this.@byte = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException("stream");
        // A null password is rejected here, unlike the internal password constructor.
        if (encryptionPassword == null)
            throw new ArgumentNullException("encryptionPassword");

        passWord = encryptionPassword;

        Stream nonNullStream = this.RetrieveActualStream(stream);
        Open(nonNullStream);
    }

    #endregion Constructors

    ~LoadedPdfDocument()
    {
        // Running from the finalizer passes false, so page render contexts are not touched there.
        DisposeCore(false);
    }

    #region load document
    /// <summary>
    /// Creates a System.IO.FileStream for the specified path name.
    /// </summary>
    /// <param name="path">The full path of the file to load.</param>
    /// <returns>A FileStream for the specified path.</returns>
    static private Stream Open(string path)
    {
        if (path == null)
            throw new ArgumentNullException("path");
        if (!File.Exists(path))
            throw new ArgumentException("cannnot find, paramName could be changed", "path");

        FileInfo fileInfo = new FileInfo(path);

        // Read-only files are opened with OpenRead. Other files are first opened for shared
        // reading and fall back to OpenRead if that open raises an IOException.
        bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;

        if (isReadOnly)
            return fileInfo.OpenRead();
        else
        {
            try
            {
                return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                return fileInfo.OpenRead();
            }
        }
    }

    /// <summary>
    /// Returns a System.IO.MemoryStream from an array of bytes.
    /// </summary>
    /// <param name="data">An array of bytes from which the stream can be obtained.</param>
    /// <returns>A new MemoryStream corresponding to the array of bytes</returns>
    static private Stream Open(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        // The MemoryStream wraps the caller's array. RetrieveActualStream then copies it, so later
        // changes to the array do not reach the document.
        return new MemoryStream(data);
    }
    #endregion

    #region members

    /// <summary>
    /// Saves the document back to its source stream or file.
    /// </summary>
    public void SaveToFile()
    {
        // Rewinds the in-memory copy and requires it to be writable before a writer is built on
        // it.
        this.stream.Position = 0L;
        if (!this.stream.CanWrite)
            throw new PdfException("");

        using (PdfWriter writer = new PdfWriter(this.stream))
        {
            // Same test as the incremental branch of Save, except for the version check: security
            // must be unchanged from load and incremental updates must be allowed.
            bool canUpdateSource = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && this.stream.CanWrite;

            if (canUpdateSource)
            {
                writer.Position = 0L;
                // This branch writes into the in-memory copy only; filePath is not touched.
                this.Save(this.stream);
                return;
            }

            // A full save goes to @byte first and is copied to disk only when the document came
            // from a path; documents loaded from bytes or streams stop here.
            this.Save(this.@byte);
            if (string.IsNullOrEmpty(this.filePath))
                return;

            using (FileStream file = new FileStream(this.filePath, FileMode.Open, FileAccess.Write))
            {
                int length = (int)this.@byte.Length;
                // The buffer must be rewound after Save, otherwise Read would start at its end and
                // copy nothing.
                this.@byte.Position = 0L;
                byte[] buffer = new byte[length];
                this.@byte.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Creates the form of the document if it does not exist yet.
    /// </summary>
    public void EnsureFormWidget()
    {
        // Does nothing once a form object exists. Otherwise it creates an empty form, adds an
        // AcroForm reference to the catalog and registers the form, the same steps Form takes for
        // recovered documents.
        if (this.form != null)
            return;

        this.form = new PdfFormWidget(CrossTable);
        Catalog.SetValue(PdfNamedAction.AcroForm, new PdfReference((IAutomaticFieldCollection)this.form));
        Catalog.SetForm(this.form);
    }

    internal override bool VerifySignature(string signatureName)
    {
        // Null and empty names are rejected before the form is built. A form with no fields raises
        // an exception rather than returning false.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget signatureField = FindSignatureField(formWidget, signatureName);
        if (signatureField == null)
            throw new ApplicationException(string.Format("", signatureName));

        PdfDictionary fieldDictionary = signatureField.Dictionary;
        try
        {
            PdfDictionary signature;
            // The signature dictionary may be stored directly or through a reference. A field
            // without one counts as unsigned and returns false.
            if (fieldDictionary.GetValue("") is PdfReference)
                signature = (fieldDictionary.GetValue("") as PdfReference).Object as PdfDictionary;
            else
                signature = fieldDictionary.GetValue("") as PdfDictionary;

            if (signature == null)
                return false;

            PdfArray byteRange = signature.GetValue("") as PdfArray;
            // The ranges are checked and read by ReadByteRange, then the parsed signature verifies
            // the concatenated bytes.
            byte[] signedBytes = ReadByteRange(byteRange);
            bool isValid = DestinationParser.ReadDestination(signature).Verify(signedBytes);
            if (isValid)
            {
                // A signature that verifies is still reported invalid unless the last range pair
                // ends exactly at the end of the loaded copy. For example, ranges [0, 100, 200,
                // 300] end at 500, so a 520-byte copy fails. The copy has its trailing zero bytes
                // trimmed, so its length excludes them.
                int coveredLength = 0;
                if (byteRange.Count >= 2)
                {
                    int start = (byteRange[byteRange.Count - 2] as NumericPrimitive).IntValue;
                    int length = (byteRange[byteRange.Count - 1] as NumericPrimitive).IntValue;
                    coveredLength = start + length;
                }
                if (this.stream.Length != coveredLength)
                    isValid = false;
            }
            return isValid;
        }
        catch (Exception)
        {
            // Any failure, including a byte range outside the document, becomes an
            // ArgumentException carrying the signature name.
            throw new ArgumentException(string.Format("", signatureName));
        }
    }

    internal bool HasInvalidSignature(string signatureName)
    {
        // Exceptions from VerifySignature pass through unchanged; only a clean false becomes true
        // here.
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field whose signature object carries the name. Otherwise it
    /// returns the first whose dictionary holds a string entry equal to the name, or null if none
    /// does.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;

            if (dictionary == null || dictionary.GetValue("") == null)
                continue;

            if ((dictionary.GetValue("") as PdfString).Value == signatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// True when any signature field's referenced array holds a dictionary whose string entry
    /// matches, or when the catalog dictionary read into permissions contains the checked key.
    /// </summary>
    internal bool ContainsSignature()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionary dictionary = signatureField.Dictionary;
            if (!dictionary.ContainsKey(""))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dictionary.GetValue("")) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (!reference.ContainsKey(""))
                    continue;
                if ((PdfCrossTable.Dereference(reference.GetValue("")) as PdfString).Value == "")
                    return true;
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue("")) as PdfDictionary;
        if (permissions == null)
            return false;
        if (!permissions.ContainsKey(""))
            return false;
        return true;
    }

    /// <summary>
    /// Uses the same match as ContainsSignature, but removes each matching field from the form,
    /// then removes the key from the catalog dictionary if it is there.
    /// </summary>
    internal void RemoveSignatures()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget signatureField = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionary dictionary = signatureField.Dictionary;
            if (!dictionary.ContainsKey(""))
                continue;

            PdfArray references = PdfCrossTable.Dereference(dictionary.GetValue("")) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (!reference.ContainsKey(""))
                    continue;
                if ((PdfCrossTable.Dereference(reference.GetValue("")) as PdfString).Value == "")
                    formWidget.FieldsWidget.Remove(signatureField);
            }
        }

        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue("")) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(""))
            permissions.Remove("");
    }

    /// <summary>
    /// Returns null when no dictionary matches the name, when the entry holds a PDF null value, or
    /// when parsing throws, because the catch swallows the error.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        PdfDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
            return null;

        byte[] result;
        try
        {
            IStatusHolder contents = signature.GetValue("");
            if (contents is PdfNullValue)
                result = null;
            else
                result = DestinationParser.ReadDestination(signature).GetBytes();
        }
        catch
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Unlike GetSignatureBytes, this returns the raw string bytes of the entry, and a failure to
    /// read them becomes an ArgumentException.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName)
    {
        PdfDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
            return null;

        byte[] result;
        try
        {
            result = (signature.GetValue("") as PdfString).Bytes;
        }
        catch
        {
            throw new ArgumentException(string.Format("", signatureName));
        }
        return result;
    }

    /// <summary>
    /// Matches signature fields by the string entry of their dictionary and returns that field's
    /// signature dictionary, resolving a reference if needed. Returns null when no field matches.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionary dictionary = signatureField.Dictionary;
            if (dictionary == null || dictionary.GetValue("") == null)
                continue;

            if ((dictionary.GetValue("") as PdfString).Value != signatureName)
                continue;

            if (dictionary.GetValue("") is PdfReference)
                return (dictionary.GetValue("") as PdfReference).Object as PdfDictionary;
            return dictionary.GetValue("") as PdfDictionary;
        }
        return null;
    }

    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = this.stream.Length;
        long total = 0L;
        // First pass: every pair must be non-negative and lie inside the copy, and the running
        // total must not pass its length. That bounds the buffer size before anything is
        // allocated. A trailing unpaired element is ignored because Count / 2 rounds down.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange[2 * i] as NumericPrimitive).IntValue;
            int count = (byteRange[2 * i + 1] as NumericPrimitive).IntValue;
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new PdfException("Byte range lies outside the document.");
            total += count;
            if (total > streamLength)
                throw new PdfException("Byte range exceeds the document length.");
        }

        int offset = 0;
        byte[] buffer = new byte[(int)total];
        offset = 0;
        // Second pass: concatenates the ranges in order. For example, [0, 10, 20, 5] gives a
        // 15-byte buffer holding bytes 0 to 9, then bytes 20 to 24.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            ReadAt(buffer, (byteRange[2 * i] as NumericPrimitive).IntValue, offset, (byteRange[2 * i + 1] as NumericPrimitive).IntValue);
            offset += (byteRange[2 * i + 1] as NumericPrimitive).IntValue;
        }
        return buffer;
    }

    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        // Saves and restores the stream position, so callers that share this.stream see no
        // movement.
        long current = this.stream.Position;
        this.stream.Seek((long)position, SeekOrigin.Begin);
        int read = this.stream.Read(buffer, offset, count);
        this.stream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Adds the new field to the form.
    /// </summary>
    /// <param name="document">Source document</param>
    /// <param name="page">Source page</param>
    /// <param name="fields">Fields which need to be added to the form.</param>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there are fields to import, so an empty list never adds an
        // AcroForm entry.
        if (fields.Count > 0)
        {
            if (Form == null)
                EnsureFormWidget();
        }

        int i = 0, pos = fields.Count;
        for (i = 0; i < pos; ++i)
        {
            PdfField field = fields[i];
            Form.Fields.ImportField(field, page);
        }
    }

    internal override PdfForm GetForm()
    {
        // The form is created only when none can be found or rebuilt, and is then read back
        // through Form.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }

    /// <summary>
    /// Creates a copy of the page in a specified graphs and adds it to the end of collection.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="page"></param>
    /// <param name="annotations"></param>
    /// <returns>Cloned page.</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
    {
        return Pages.ClonePage(document, page, annotations);
    }

    public override void Dispose()
    {
        DisposeCore(true);
        // Finalization is suppressed because DisposeCore has already run with disposing set.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Sends the interface call to the public Dispose, so both paths share DisposeCore and its
    /// single-run flag.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    private void DisposeCore(bool disposing)
    {
        // The flag is set before any cleanup, so a second call, or the finalizer after Dispose,
        // does nothing.
        if (disposed)
            return;
        disposed = true;

        if (disposing)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                DocumentContext context = page.RenderPage;
                if (context != null)
                    context.Dispose();
            }
        }

        // The in-memory copy is closed only when the constructor set isflattenAnnotation. The
        // field is nulled either way.
        if (isflattenAnnotation && this.stream != null)
        {
            this.stream.Close();
            this.stream.Dispose();
        }

        if (this.@byte != null)
        {
            this.@byte.Close();
            this.@byte = null;
        }

        this.stream = null;
        this.form = null;
        MPages = null;
        this.bookmarks = null;
    }

    public override void Close(bool completely)
    {
        // Sections are cleared before the base close, and Dispose then releases the streams and
        // pages.
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow. The clone shares the stream, catalog and cross table, so
        // disposing either instance closes the stream both use.
        return MemberwiseClone();
    }

    internal void BuildPageNumbers()
    {
        // Makes sure the catalog has a page-labels dictionary, then gives it a fresh Nums array
        // that receives the pairs below.
        PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.PageLabels) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty(PdfNamedAction.PageLabels, pageLabels);
        }

        PdfArray nums = new PdfArray();
        pageLabels.SetProperty(PdfNamedAction.Nums, nums);
        IStatusHolder referense = Catalog.GetValue(PdfNamedAction.PageLabels);
        PdfDictionary real = CrossTable.GetObject(referense) as PdfDictionary;
        PdfArray items = real.GetValue(PdfNamedAction.Nums) as PdfArray;
        int length = 0;
        // Each pair written is a starting page index, then a label element. The index is the
        // running total of the Nums counts of the earlier referenced entries; entries holding 3
        // and 2 items give starts 0 and 3. A missing collection entry becomes a default
        // PdfPageNumber.
        for (int i = 0; i < items.Count; i++)
        {
            PdfPageNumber item = pageNumbersCollection[i];
            if (item == null)
                item = new PdfPageNumber();

            nums.Add(new NumericPrimitive(length));
            PdfReference numbers = items[i] as PdfReference;
            PdfDictionary itemset = CrossTable.GetObject(numbers) as PdfDictionary;
            PdfArray array = itemset.GetValue(PdfNamedAction.Nums) as PdfArray;
            length += array.Count;
            nums.Add(((IAutomaticFieldCollection)item).Element);
        }
    }

    private void Open(Stream streamData)
    {
        // Parsing seeks around the source, so streams that cannot seek or cannot be read are
        // rejected before any state is set.
        if (streamData.CanSeek == false)
            throw new ArgumentException("Steam class should support seeking function", "stream");
        if (streamData.CanRead == false)
            throw new ArgumentException("Steam class should support reading function", "stream");

        this.stream = streamData;
        PdfObjects = new PdfObjectTable();
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable _crossTable = new PdfCrossTable(streamData, this);
        // When the stored cross-reference table cannot be used, the object index is rebuilt by
        // scanning the stream and loaded into the table.
        if (!_crossTable.XrefTable.IsUsable)
        {
            StreamIndexReader reader = new StreamIndexReader(streamData, _crossTable.XrefTable);
            Dictionary<long, CrossReferenceTable.CrossReferenceEntry> entries = reader.ReadObjectIndex();
            _crossTable.XrefTable.InitializeFromEntries(entries, _crossTable);
        }
        CrossTable = _crossTable;
        // The order matters: authentication needs CrossTable, the catalog is created after
        // decryption is set up, and ValidateVersion reads the catalog's version entry.
        isEncrypted = Security.Authenticate(ref passWord);
        Catalog = CreateCatalog();
        this.ValidateVersion();
        this.ValidatePdfTag();
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any existing collection and registers the new, empty one as the embedded files
        // of the catalog names.
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.SetEmbeddedFiles(attachments);

        return this.attachments;
    }

    /// <summary>
    ///  Creates a collection of bookmarks objects.
    /// </summary>
    /// <returns></returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Always replaces the outline tree: the catalog's Outlines entry is overwritten with a
        // reference to the new empty collection.
        bookmarks = new PdfBookmarkCollection();
        this.Catalog.SetValue(PdfNamedAction.Outlines, new PdfReference((IAutomaticFieldCollection)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Save the document to a Stream
    /// </summary>
    /// <param name="stream"></param>
    public override void Save(Stream stream)
    {
        using (PdfWriter writerHandle = new PdfWriter(stream))
        {
            // PrepareForSave runs before the choice between an incremental update and a full
            // rewrite.
            PrepareForSave();

            // Incremental update: security unchanged from load, incremental updates allowed, and
            // the detected version equal to the configured one. The original bytes are copied
            // first and the changes are appended after them.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && this.GetVersion(false) == FileStructure.Version)
            {
                this.CopySourceTo(writerHandle);
                isSaved = true;
                WriteDocument(writerHandle);
                return;
            }

            PdfCrossTable crossTable = CrossTable;
            // Full rewrite: a new cross table is loaded from the same source and used only for
            // this write.
            CrossTable = new PdfCrossTable(crossTable.SourceStream, crossTable.Document);
            CrossTable.Load(this);
            if (crossTable.SignatureCatalog != null)
            {
                foreach (KeyValuePair<PdfName, IStatusHolder> val in crossTable.SignatureCatalog.Sections)
                {
                    if (val.Key != null)
                    {
                        // Only sections whose lowercased key equals Catalog1 are carried over from
                        // the old signature catalog.
                        if (val.Key.Value.ToLower() == PdfNamedAction.Catalog1)
                        {
                            CrossTable.SignatureCatalog.Sections.Add(val.Key, val.Value);
                        }
                    }
                }
            }

            try
            {
                WriteDocument(writerHandle);
            }
            finally
            {
                // Restores the original cross table even when writing throws, so the loaded
                // document stays usable.
                CrossTable = crossTable;
            }
        }
    }

    private void ValidatePdfTag()
    {
        PdfDictionary dict = CrossTable.DocumentCatalog.GetValue(PdfNamedAction.MarkInfo) as PdfDictionary;
        if (dict != null && dict.ContainsKey(""))
        {
            // The TaggedPdf flag follows a boolean entry of the MarkInfo dictionary, when that
            // entry exists.
            PdfBoolean mark = dict.GetValue("") as PdfBoolean;
            FileStructure.TaggedPdf = mark.Value;
        }
    }

    private void ValidateVersion()
    {
        // LoadFile is set only while the version is first detected. Passing true lets GetVersion
        // turn off incremental updates for version 1.2 files.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// get pdfversion
    /// </summary>
    /// <param name="first"></param>
    /// <returns></returns>
    private PdfVersion GetVersion(bool first)
    {
        // Version 1.5 is the fallback for a missing header marker, a missing second token or an
        // unknown version string.
        PdfVersion result = PdfVersion.Version1_5;
        PdfLexer2 lexer = new PdfLexer2(this.stream);
        lexer.Position = 0L;
        string str = lexer.ReadName();
        string version = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.Version))
        {
            IStatusHolder item = Catalog.GetValue(PdfNamedAction.Version);
            if (item is PdfReference)
                item = (item as PdfReference).Object;
            version = string.Concat("", (item as PdfName).Value);
        }

        if (!str.StartsWith(""))
            return result;
        str = lexer.ReadName();
        if (str == null)
            return result;

        // When the catalog names a version and the header token sorts before it, the catalog's
        // string is used, so the later of the two applies.
        if (version != string.Empty)
        {
            int sourceIndex = string.Compare(str, version);
            if (sourceIndex < 0)
                str = version;
        }

        // The lookup table is a shared static cache filled on first use with eight entries, mapped
        // to 0 through 7.
        if (KeywordTable.VersionTable == null)
        {
            Dictionary<string, int> hashtable = new Dictionary<string, int>(8);
            hashtable.Add(PdfNamedAction._PdfVersion1_0, 0);
            hashtable.Add(PdfNamedAction._PdfVersion1_1, 1);
            hashtable.Add(PdfNamedAction._PdfVersion1_2, 2);
            hashtable.Add(PdfNamedAction._PdfVersion1_3, 3);
            hashtable.Add(PdfNamedAction._PdfVersion1_4, 4);
            hashtable.Add(PdfNamedAction._PdfVersion1_5, 5);
            hashtable.Add(PdfNamedAction._PdfVersion1_6, 6);
            hashtable.Add(PdfNamedAction._PdfVersion1_7, 7);
            KeywordTable.VersionTable = hashtable;
        }

        int test;
        if (!KeywordTable.VersionTable.TryGetValue(str, out test))
            return result;

        switch (test)
        {
            case 0:
                result = PdfVersion.Version1_0;
                break;
            case 1:
                result = PdfVersion.Version1_1;
                break;
            case 2:
                result = PdfVersion.Version1_2;
                // Only the first detection, at load, disables incremental updates for 1.2. The
                // check in Save passes false and leaves the setting alone.
                if (first)
                    FileStructure.IncrementalUpdate = false;
                break;
            case 3:
                result = PdfVersion.Version1_3;
                break;
            case 4:
                result = PdfVersion.Version1_4;
                break;
            case 5:
                result = PdfVersion.Version1_5;
                break;
            case 6:
                result = PdfVersion.Version1_6;
                break;
            case 7:
                result = PdfVersion.Version1_7;
                break;
        }
        return result;
    }

    /// <summary>
    /// Creates the document Catalog
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog result = new PdfCatalog(this, CrossTable.DocumentCatalog);
        // Re-registers the loaded catalog dictionary so that the object table maps it to the new
        // PdfCatalog wrapper.
        PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, result);
        PdfDictionary catalog = result;
        if (catalog != null)
            ValidatePdfAidCatalog(catalog);
        return result;
    }

    /// <summary>
    /// Sets IsInitialized when a nested dictionary, direct or referenced, under the first catalog
    /// key contains certain entries. Failing that, a dictionary under a second catalog key is
    /// checked the same way.
    /// </summary>
    private void ValidatePdfAidCatalog(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(""))
        {
            if (catalog.GetValue("") is PdfReference)
            {
                PdfDictionary real = (catalog.GetValue("") as PdfReference).Object as PdfDictionary;
                if (real != null && real.ContainsKey(""))
                    IsInitialized = true;
            }
            else if (catalog.GetValue("") is PdfDictionary)
            {
                PdfDictionary real = catalog.GetValue("") as PdfDictionary;
                if (real.ContainsKey(""))
                    IsInitialized = true;
                else if (real.ContainsKey(""))
                    IsInitialized = true;
            }
        }

        if (IsInitialized || !catalog.ContainsKey(""))
            return;

        PdfDictionary dictionary;
        if (catalog.GetValue("") is PdfReference)
            dictionary = (catalog.GetValue("") as PdfReference).Object as PdfDictionary;
        else
            dictionary = catalog.GetValue("") as PdfDictionary;

        if (dictionary == null)
            return;

        if (dictionary.ContainsKey("") || dictionary.ContainsKey(""))
            IsInitialized = true;
    }

    internal PdfDictionary GetCatalogDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Prefers the dictionary under the first catalog key. If that yields no dictionary or no
        // fields (fields stays an empty array when the entry is absent), it falls back to the
        // dictionary under a second catalog key when one exists.
        PdfDictionary result = PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (result != null && result.ContainsKey(""))
            fields = result.GetValue("") as PdfArray;

        if (catalog.ContainsKey("") && fields.Count == 0)
            result = PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
        return result;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfCrossTable.Dereference(catalog.GetValue("")) as PdfDictionary;
    }

    private void WriteDocument(PdfWriter writer)
    {
        // Page labels are rebuilt before the cross table is saved, so they go out in the same
        // write; the trailer is then taken from the writer.
        writer.Document = this;
        if (hasPageNumbers)
            BuildPageNumbers();
        CrossTable.Save(writer);
        Trailer = new PdfTrailer(writer);
    }

    private void CopySourceTo(PdfWriter writer)
    {
        // Copies the whole in-memory source into the writer, so that an incremental save appends
        // after the original bytes. The stream is left at its end.
        long length = this.stream.Length;
        byte[] buffer = new byte[length];
        this.stream.Position = 0L;
        this.stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    private Stream RetrieveActualStream(Stream stream)
    {
        // Reads the entire source from position 0, whatever the caller's position was, and copies
        // it into a new MemoryStream whose position is left at its end.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        // Trailing zero bytes are dropped. For example, a 1000-byte source whose last 24 bytes are
        // zero yields a 976-byte copy.
        int index = data.Length - 1;
        while (data[index] == 0)
            index--;

        byte[] trimmed = new byte[index + 1];
        Array.Copy(data, trimmed, index + 1);
        data = null;
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }
    #endregion members
}
