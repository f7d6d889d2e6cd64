/*
 * Opens an existing PDF from a path, a byte array or a stream, copies it into memory and loads it.
 * Loading runs a fixed sequence: build a PdfObjectConverter over the copy, check encryption with
 * the given password, wrap the catalog, then read document information, file structure and mark
 * info. Properties such as the form, bookmarks, attachments, document information and conformance
 * level are resolved lazily from the catalog and cached, and an empty one is created where the
 * catalog has none. Signature helpers find signature fields in the form and pass bytes read from
 * the loaded stream to PdfSignatureValidator. Saving either appends an incremental update after
 * the original bytes or rewrites the whole document through a temporary cross table.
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
/// Represents an existing PDF document and provide proprties and methods to
/// manipulate the PDF file.
/// Inherits <see cref="PdfDocumentBase"/>
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Static cache shared by all instances, filled on the first GetVersion call; an entry's
    /// position in the array picks the PdfVersion in GetVersion's switch, from index 0 for
    /// Version1_0 up to index 7 for Version1_7.
    /// </summary>
    private static string[] VersionNames;

    /// <summary>
    /// The password used to open an encrypted document.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// The in-memory copy made by ConvertFromStream and assigned in Load. GetVersion, ReadByteRange
    /// and AppendOriginal read from it, SaveToFile writes to it, and Dispose closes it only when
    /// isFromFile is set.
    /// </summary>
    private Stream fileStream;
    /// <summary>
    /// A value indicating whether encrypted or not.
    /// </summary>
    private bool isEncrypted;
    /// <summary>
    /// Cached form, filled by the Form getter, by EnsureFormWidget or by CollectWidgetFields;
    /// Dispose clears it.
    /// </summary>
    private PdfFormWidget form;
    /// <summary>
    /// Set the first time the Form getter falls back to CollectWidgetFields, so later reads that
    /// still find no form do not scan every page again.
    /// </summary>
    private bool formsRegistered;
    /// <summary>
    /// Cached bookmark collection, either loaded from the catalog or created empty by
    /// CreateBookmarkCollection.
    /// </summary>
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// Set by the path, byte-array and single-stream constructors but not by the
    /// stream-and-password one; only when it is set does Dispose close fileStream.
    /// </summary>
    private bool isFromFile;
    /// <summary>
    /// A value indicating whether disposed or not.
    /// </summary>
    private bool isDisposed;
    /// <summary>
    /// Filled during Load by ReadDocumentInformation when the trailer has an information
    /// dictionary, otherwise lazily by the DocumentInformation getter.
    /// </summary>
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the first Save call in SaveToFile, before the document is written into fileStream.
    /// </summary>
    private MemoryStream memoryBuffer = new MemoryStream();
    /// <summary>
    /// Holds only RGB, CMYK or GrayScale, because the ColorSpace setter maps every other value to
    /// RGB.
    /// </summary>
    private PdfColorSpace colorSpace;
    /// <summary>
    /// Cached attachment collection, built lazily by the Attachments getter or replaced by
    /// CreateAttachmentCollection.
    /// </summary>
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Filled after loading by the path and byte-array constructors that take a password;
    /// CheckEncryption reads userPassword, not this field.
    /// </summary>
    private string password;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Grows by one entry on each PageNumber assignment; BuildPageTree reads entry i for the i-th
    /// child of the page tree.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Becomes true on the first PageNumber assignment and makes SaveDocument rebuild the page
    /// labels with BuildPageTree.
    /// </summary>
    private bool hasPageNumbers;
    /// <summary>
    /// Backing value of Modified; CheckModification sets it while the catalog is built during Load.
    /// </summary>
    private bool isDirty;
    private string filePath;
    /// <summary>
    /// Cached result of the ConformanceLevel getter; while it is None, every read of the getter
    /// runs detection again.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// When true, the Form getter creates and registers an empty form if the catalog has no form
    /// dictionary.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Created on first access of ViewerPreferences and kept for the life of the document.
    /// </summary>
    private DocumentViewerPreferences viewerPreferences;

    #endregion

    #region Properties

    /// <summary>
    /// Reports and changes isDirty, which CheckModification sets to true when the catalog carries
    /// the entries it looks for.
    /// </summary>
    internal bool Modified
    {
        get
        {
            return isDirty;
        }
        set
        {
            isDirty = value;
        }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        // Each assignment appends to pageNumbers instead of replacing an earlier value, so the
        // order of assignments decides which page-tree child each number is paired with in
        // BuildPageTree.
        set
        {
            // The collection is created on the first assignment, so BuildPageTree only ever runs
            // after at least one entry exists.
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            hasPageNumbers = true;
            pageNumbers.Add(value);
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
    /// Resolves the attachment collection once: it wraps the catalog's existing dictionary when
    /// there is one, otherwise it creates a fresh collection and registers it in the catalog's
    /// names.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary dictionary = GetAttachmentsDictionary();
                if (dictionary == null)
                {
                    // CreateAttachmentCollection assigns the attachments field itself, so the
                    // return below picks up the new collection.
                    CreateAttachmentCollection();
                }
                else
                {
                    // Wraps the existing dictionary with the cross table so entries resolve
                    // through it, then registers the wrapper on the catalog.
                    attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    if (attachments != null)
                    {
                        Catalog.SetAttachments(attachments);
                    }
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        // Any stored value other than the three supported spaces reads back as RGB.
        get
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // Only RGB, CMYK and GrayScale are kept; any other value is stored as RGB, so setting
            // another space and reading it back gives RGB.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
            }
            else
            {
                colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public bool IsLoaded
    {
        get
        {
            return isLoaded;
        }
        set
        {
            isLoaded = value;
        }
    }

    /// <summary>
    /// Resolution order: wrap the catalog's form dictionary; else create an empty form when
    /// IsLoaded is set; else, once per document, build a form from page annotations through
    /// CollectWidgetFields.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    // The wrapper reads its fields through the document's cross table, so it has
                    // to exist before the pages below can parse their widgets against it.
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    if (form != null)
                    {
                        Catalog.SetForm(form);
                        // Unless the static SkipWidgets flag is set, every page that is a
                        // PdfPageWidget parses its widgets once the form is registered; the pages
                        // are reached through the form's cross table document.
                        if (!PdfPageBase.SkipWidgets)
                        {
                            for (int i = 0; i < (form.CrossTable.Document as PdfFileDocument).Pages.Count; i++)
                            {
                                if ((form.CrossTable.Document as PdfFileDocument).Pages[i] is PdfPageWidget)
                                {
                                    ((form.CrossTable.Document as PdfFileDocument).Pages[i] as PdfPageWidget).ParseWidgets();
                                }
                            }
                        }
                    }
                }
                else if (IsLoaded)
                {
                    // With no form dictionary in the catalog, a loaded document gets an empty form
                    // that is referenced from the catalog and registered, so later field additions
                    // have a place to go.
                    form = new PdfFormWidget(CrossTable);
                    Catalog.SetItem(PdfNamedAction.b("", 19), new PdfReference(form));
                    Catalog.SetForm(form);
                }
                // Runs only while no form was found and only once; CollectWidgetFields may assign
                // form itself, and if it finds no field the getter returns null.
                if (form == null && !formsRegistered)
                {
                    formsRegistered = true;
                    CollectWidgetFields();
                }
            }
            return form;
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // The catalog entry is loaded into a collection only while none is cached; later reads
            // return the same instance.
            if (Catalog.ContainsKey(PdfNamedAction.b("", 7)) && bookmarks == null)
            {
                PdfDictionary outlines = PdfObjectConverter.Dereference(Catalog[PdfNamedAction.b("", 7)]) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                // Load fills the collection from the outline dictionary it was built from; without
                // it the collection stays empty.
                bookmarks.Load();
            }
            if (bookmarks == null)
            {
                // When the catalog has no entry, or the loaded collection is still null, an empty
                // collection is created and referenced from the catalog.
                bookmarks = CreateBookmarkCollection();
            }
            return bookmarks;
        }
    }

    internal DocumentViewerPreferences ViewerPreferences
    {
        get
        {
            // Created on first access and bound to this document; later reads return the same
            // instance.
            if (viewerPreferences == null)
            {
                viewerPreferences = new DocumentViewerPreferences(this);
            }
            return viewerPreferences;
        }
    }

    /// <summary>
    /// Gets the Compliance Level of a Documnets Conforms to.
    /// </summary>
    /// <value>The Conformance Level.</value>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Detection runs only while the cached value is None, first over the catalog's
            // output-intent array and then, in some cases, over the XMP metadata.
            if (conformanceLevel == PdfConformanceLevel.None)
            {
                PdfArray outputIntents = Catalog[PdfNamedAction.b("", 19)] as PdfArray;
                if (outputIntents != null)
                {
                    // Entries that are not dictionaries are skipped; the first entry whose subtype
                    // matches the first value gives Pdf_A1B, and one matching the second value
                    // together with a matching version string in the information dictionary gives
                    // Pdf_X1A2001.
                    for (int i = 0; i < outputIntents.Count; i++)
                    {
                        PdfDictionary intent = outputIntents[i] as PdfDictionary;
                        if (intent == null)
                        {
                            continue;
                        }
                        PdfName subtype = intent[PdfNamedAction.b("", 19)] as PdfName;
                        if (subtype.Value == PdfNamedAction.b("", 19))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.Value == PdfNamedAction.b("", 19) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 19)))
                        {
                            PdfString version = DocumentInformation.Dictionary[PdfNamedAction.b("", 19)] as PdfString;
                            if (version.Value == PdfNamedAction.b("", 19))
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // The XMP check runs when there is no output-intent array or when the first stage
                // gave Pdf_A1B; a Pdf_A1B found from output intents is kept only if the XMP also
                // declares it, otherwise the level falls back to None.
                if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    #region check PDF/A
                    string partName = PdfNamedAction.b("", 19);
                    string conformanceName = PdfNamedAction.b("", 19);
                    XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;
                    // Walks two levels below the xmpmeta element and accepts the part and
                    // conformance values either as attributes of a child node or as child elements
                    // whose inner text matches.
                    foreach (XmlNode node in xmpmeta.ChildNodes)
                    {
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            XmlAttribute part = child.Attributes[partName];
                            XmlAttribute conformance = child.Attributes[conformanceName];
                            if (part != null && conformance != null
                                && part.Value == PdfNamedAction.b("", 19)
                                && conformance.Value == PdfNamedAction.b("", 19))
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                            if (child.InnerXml.Contains(PdfNamedAction.b("", 19))
                                && child[partName] != null
                                && child[partName].InnerText == PdfNamedAction.b("", 19)
                                && child[conformanceName] != null
                                && child[conformanceName].InnerText == PdfNamedAction.b("", 19))
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                        }
                        // Stops the outer loop once an inner match is found, so the first matching
                        // node wins.
                        if (found)
                        {
                            break;
                        }
                    }
                    // No match resets the level to None, which also undoes a Pdf_A1B taken from
                    // the output intents.
                    if (!found)
                    {
                        conformanceLevel = PdfConformanceLevel.None;
                    }
                    #endregion
                }
            }
            return conformanceLevel;
        }
        set
        {
            // Setting None makes the next read run detection again; any other value is returned as
            // set.
            conformanceLevel = value;
        }
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Resolved once: the trailer's information dictionary is wrapped when present, and the
            // base class value is used when the trailer has none.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = PdfObjectConverter.Dereference(trailer[PdfNamedAction.b("", 14)]) as PdfDictionary;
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

    internal override bool IsEncrypted
    {
        // Set during Load by CheckEncryption; it is true only when an encryption dictionary
        // existed and the password was accepted.
        get
        {
            return isEncrypted;
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="filename">String that contains the path to the PDF file to open.</param>
    public PdfFileDocument(String filename)
        : this(GetInputStream(filename), true)
    {
        // Runs after the chained constructor has loaded the copy and disposed the stream opened on
        // the file; filePath lets SaveToFile write the result back to the same path.
        isFromFile = true;
        filePath = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="filename">String that contains the path to the PDF file to open.</param>
    /// <param name="password">User or owner password assigned to the PDF file to open.</param>
    public PdfFileDocument(String filename, String password)
        : this(GetInputStream(filename), password)
    {
        // The chained constructor has already used the password through userPassword to decrypt;
        // storing it in Password keeps it available after loading.
        isFromFile = true;
        Password = password;
        filePath = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="byteArray">An array of 8-bit unsigned integers that represents a PDF file to be opened.</param>
    public PdfFileDocument(byte[] byteArray)
        : this(GetInputStream(byteArray), true)
    {
        // The chained constructor disposes the MemoryStream wrapped around the array after copying
        // it, so the document owns only its own copy.
        isFromFile = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="byteArray">An array of 8-bit unsigned integers that represents a PDF file to be opened.</param>
    /// <param name="password">User or owner password assigned to the PDF file to open.</param>
    public PdfFileDocument(byte[] byteArray, String password)
        : this(GetInputStream(byteArray), password)
    {
        // Password is stored only after the chained constructor has loaded and decrypted with the
        // same value.
        Password = password;
        isFromFile = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="stream">A Stream containing a PDF file to be opened.</param>
    /// <param name="ownStream">Owns the stream or not.</param>
    private PdfFileDocument(Stream stream, bool ownStream)
    {
        // A null stream is rejected before any reading takes place.
        if (stream == null)
            throw new ArgumentNullException("Argument can not be null.");

        // The input is copied into a new MemoryStream first, so disposing the source below does
        // not affect the data that Load keeps.
        Stream data = ConvertFromStream(stream);
        if (ownStream)
        {
            // Only streams opened by GetInputStream are disposed here; this releases the file
            // handle as soon as the copy exists.
            stream.Dispose();
        }
        Load(data);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="stream">A Stream containing a PDF file to be opened.</param>
    public PdfFileDocument(Stream stream)
    {
        // The caller's stream is copied but neither closed nor disposed, so the caller keeps
        // ownership of it; Dispose closes only the internal copy.
        if (stream == null)
            throw new ArgumentNullException("Argument can not be null.");

        Stream data = ConvertFromStream(stream);
        Load(data);
        isFromFile = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
    /// </summary>
    /// <param name="stream">A Stream containing a PDF file to be opened.</param>
    /// <param name="password">User or owner password assigned to the PDF file to open.</param>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
            throw new ArgumentNullException("Argument can not be null.");
        // A null password is rejected here, while an empty string is passed on to CheckEncryption
        // unchanged.
        if (password == null)
            throw new ArgumentNullException("Argument can not be null.");

        // userPassword must be set before Load, because CheckEncryption reads it while the cross
        // table is being set up.
        this.userPassword = password;
        Stream data = ConvertFromStream(stream);
        Load(data);
    }

    ~PdfFileDocument()
    {
        // The finalizer passes false, so page renderers are not disposed from the finalizer
        // thread; only the stream and cached references are released.
        Dispose(false);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Builds a form from page annotations when the catalog has none. A temporary form acts only as
    /// a field factory; each terminal annotation of each PdfPageWidget page that yields a field is
    /// added to the cached form, which is created and registered on the catalog at the first
    /// success. If no annotation yields a field, form stays null.
    /// </summary>
    private void CollectWidgetFields()
    {
        PdfFormWidget widgetForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (!PdfPageBase.SkipWidgets)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                if (!(Pages[i] is PdfPageWidget))
                {
                    continue;
                }
                PdfPageWidget page = Pages[i] as PdfPageWidget;
                foreach (PdfDictionary annotation in page.TerminalAnnotation)
                {
                    field = widgetForm.FieldsWidget.CreateField(annotation);
                    if (field != null)
                    {
                        if (form == null)
                        {
                            form = new PdfFormWidget(CrossTable);
                            Catalog.SetForm(form);
                        }
                        form.TerminalFields.Add(annotation);
                        form.FieldsWidget.AddField(field);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null name throws ArgumentNullException and a missing file throws ArgumentException; a file
    /// with the read-only attribute is opened with OpenRead, otherwise a shared-read open is tried
    /// and OpenRead is the fallback when it throws IOException.
    /// </summary>
    private static Stream GetInputStream(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        if (!File.Exists(filename))
        {
            throw new ArgumentException(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
        }
        FileInfo file = new FileInfo(filename);
        bool readOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return file.OpenRead();
        }
        Stream stream;
        try
        {
            stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = file.OpenRead();
        }
        return stream;
    }

    /// <summary>
    /// Wraps the caller's array without copying; ConvertFromStream makes the copy that the document
    /// keeps.
    /// </summary>
    private static Stream GetInputStream(byte[] byteArray)
    {
        if (byteArray == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        MemoryStream stream = new MemoryStream(byteArray);
        return stream;
    }

    /// <summary>
    /// Writes changes back to the loaded stream and then to filePath. The document is first saved
    /// into memoryBuffer; after that an incremental update is appended at the end of fileStream, or
    /// the whole document is saved into fileStream from position 0, depending on
    /// FileStructure.IncrementalUpdate. Throws PdfException when fileStream cannot be written.
    /// </summary>
    public void SaveToFile()
    {
        Save(memoryBuffer);
        if (!fileStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 1));
        }
        using (PdfWriter writer = new PdfWriter(fileStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                // Positioning at the current length keeps the original bytes intact, so the new
                // objects and cross-reference data follow them.
                writer.Position = writer.Length;
                SaveDocument(writer);
            }
            else
            {
                writer.Position = 0L;
                Save(fileStream);
            }
            // Only documents opened from a path have filePath set; for those, the whole of
            // fileStream is copied over the file, which must already exist because FileMode.Open
            // is used.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    // The whole stream is read into one array, so its length has to fit in an int.
                    int length = (int)fileStream.Length;
                    fileStream.Position = 0L;
                    byte[] data = new byte[length];
                    fileStream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates, references from the catalog and registers an empty form only when none is cached;
    /// it does not look at the catalog's own form dictionary, so callers use it after Form has
    /// returned null.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetItem(PdfNamedAction.b("", 19), new PdfReference(form));
            Catalog.SetForm(form);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // Lenient check: passes false as the strict flag to PdfSignatureValidator.Create.
        return VerifySignatureCore(signatureName, false);
    }

    internal bool VerifySignatureStrict(string signatureName)
    {
        // Same lookup and byte-range handling as VerifySignature, with true passed as the strict
        // flag.
        return VerifySignatureCore(signatureName, true);
    }

    /// <summary>
    /// An empty name throws ArgumentException, a form without fields or a name with no matching
    /// field throws ApplicationException, and any failure inside the try block, including an
    /// invalid byte range or a validator error, is rethrown as ArgumentException naming the
    /// signature. Otherwise the result is the validator's verdict over bytes read from the loaded
    /// stream.
    /// </summary>
    internal bool VerifySignatureCore(string signatureName, bool strict)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 8));
        }
        // Reading Form can create a form or collect widget fields as a side effect, so this check
        // already sees those fields.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 8));
        }
        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 8), signatureName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            // The signature dictionary may be stored inline or behind a reference; both forms are
            // resolved here, and anything else leaves it null and makes the result false.
            if (fieldDictionary[PdfNamedAction.b("", 8)] is PdfReference)
            {
                signature = (fieldDictionary[PdfNamedAction.b("", 8)] as PdfReference).Object as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary[PdfNamedAction.b("", 8)] as PdfDictionary;
            }
            if (signature == null)
            {
                result = false;
            }
            else
            {
                PdfArray byteRange = signature[PdfNamedAction.b("", 8)] as PdfArray;
                if (byteRange == null)
                {
                    // A second lookup is tried when the first one yields no array.
                    byteRange = signature[PdfNamedAction.b("", 8)] as PdfArray;
                }
                byte[] data = ReadByteRange(byteRange);
                // If the field after this one has a different name and its own byte range, that
                // range's bytes are verified against this signature instead. For fields A, B and
                // signature A, B's range is used; for the last field FindNextSignatureField
                // returns the field itself, so its own range is used.
                PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
                PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
                if (nextDictionary != null
                    && nextDictionary[PdfNamedAction.b("", 8)] != null
                    && (nextDictionary[PdfNamedAction.b("", 8)] as PdfString).Value != signatureName)
                {
                    PdfArray nextByteRange = nextDictionary[PdfNamedAction.b("", 8)] as PdfArray;
                    if (nextByteRange == null)
                    {
                        nextByteRange = nextDictionary[PdfNamedAction.b("", 8)] as PdfArray;
                    }
                    if (nextByteRange != null)
                    {
                        byte[] nextData = ReadByteRange(nextByteRange);
                        result = PdfSignatureValidator.Create(signature, strict).Verify(nextData);
                    }
                    else
                    {
                        result = PdfSignatureValidator.Create(signature, strict).Verify(data);
                    }
                }
                else
                {
                    result = PdfSignatureValidator.Create(signature, strict).Verify(data);
                }
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 8), signatureName));
        }
        return result;
    }

    /// <summary>
    /// Returns the first signature field whose Signature name or dictionary name string equals
    /// signatureName; fields that are not PdfSignatureFieldWidget are skipped, and null is returned
    /// when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (dictionary != null
                && dictionary[PdfNamedAction.b("", 7)] != null
                && (dictionary[PdfNamedAction.b("", 7)] as PdfString).Value == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true when any signature field has an array of reference dictionaries in which one
    /// entry holds the expected value; otherwise the answer is whether a catalog dictionary
    /// contains a given key, and false when that dictionary is missing. Throws ApplicationException
    /// when the form has no fields.
    /// </summary>
    internal bool ContainsSignature()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 7));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 7)))
            {
                continue;
            }
            // The dereferenced value is enumerated as dictionaries, so every element of the array
            // is treated as a reference dictionary.
            PdfArray references = PdfObjectConverter.Dereference(dictionary[PdfNamedAction.b("", 7)]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 7))
                    && (PdfObjectConverter.Dereference(reference[PdfNamedAction.b("", 7)]) as PdfString).Value == PdfNamedAction.b("", 7))
                {
                    return true;
                }
            }
        }
        // Reached only when no field matched: the result then depends on the catalog alone.
        PdfDictionary permissions = PdfObjectConverter.Dereference(Catalog[PdfNamedAction.b("", 7)]) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        return permissions.ContainsKey(PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// Drops each signature field whose reference array contains an entry with the expected value,
    /// then removes one key from a catalog dictionary when that dictionary has it. Throws
    /// ApplicationException when the form has no fields.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 16));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 16)))
            {
                continue;
            }
            PdfArray references = PdfObjectConverter.Dereference(dictionary[PdfNamedAction.b("", 16)]) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 16))
                    && (PdfObjectConverter.Dereference(reference[PdfNamedAction.b("", 16)]) as PdfString).Value == PdfNamedAction.b("", 16))
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }
        // The catalog step runs even when no field was removed.
        PdfDictionary permissions = PdfObjectConverter.Dereference(Catalog[PdfNamedAction.b("", 16)]) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 16)))
        {
            permissions.Remove(PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// Returns the field right after the first match, cast to PdfSignatureFieldWidget and so null
    /// when it is another field type, or the matched field itself when it is last. With fields A,
    /// B, C: A gives B and C gives C; with no match, the value left from the last loop pass is
    /// returned.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            // A match by dictionary name string is tried first, then a match by
            // Signature.SignatureName.
            bool matches = dictionary != null
                && dictionary[PdfNamedAction.b("", 6)] != null
                && (dictionary[PdfNamedAction.b("", 6)] as PdfString).Value == signatureName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            }
            if (matches)
            {
                if (i != formWidget.FieldsWidget.Count - 1)
                {
                    return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Returns the contents of the first signature field that matches by dictionary name or by
    /// Signature name, taken from PdfSignatureValidator.GetContents. A null contents entry yields
    /// null; an exception on one field moves on to the next, and null comes back when none
    /// succeeds.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 1));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 1));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary[PdfNamedAction.b("", 1)] != null
                && (dictionary[PdfNamedAction.b("", 1)] as PdfString).Value == signatureName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            }
            if (!matches)
            {
                continue;
            }
            try
            {
                PdfDictionary signature;
                // The signature value is resolved whether it is inline or behind a reference
                // before its contents entry is read.
                if (dictionary[PdfNamedAction.b("", 1)] is PdfReference)
                {
                    signature = (dictionary[PdfNamedAction.b("", 1)] as PdfReference).Object as PdfDictionary;
                }
                else
                {
                    signature = dictionary[PdfNamedAction.b("", 1)] as PdfDictionary;
                }
                IPdfPrimitive contents = signature[PdfNamedAction.b("", 1)];
                if (contents is PdfNull)
                {
                    return null;
                }
                return PdfSignatureValidator.Create(signature).GetContents();
            }
            catch
            {
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSignatureContents, it matches only by the dictionary name string and returns the
    /// raw bytes of a string entry from the signature dictionary. Any failure on the matching field
    /// becomes ArgumentException, and a name with no match yields null.
    /// </summary>
    internal byte[] GetSignatureData(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 8));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 8));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            // Fields that do not match are skipped, so only the first match is read.
            if (dictionary == null
                || dictionary[PdfNamedAction.b("", 8)] == null
                || (dictionary[PdfNamedAction.b("", 8)] as PdfString).Value != signatureName)
            {
                continue;
            }
            try
            {
                PdfDictionary signature;
                if (dictionary[PdfNamedAction.b("", 8)] is PdfReference)
                {
                    signature = (dictionary[PdfNamedAction.b("", 8)] as PdfReference).Object as PdfDictionary;
                }
                else
                {
                    signature = dictionary[PdfNamedAction.b("", 8)] as PdfDictionary;
                }
                return (signature[PdfNamedAction.b("", 8)] as PdfString).Bytes;
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 8), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the bytes covered by a byte-range array of offset and count pairs from the loaded
    /// stream. Each pair must lie inside the stream and the total must not exceed its length,
    /// otherwise PdfException is thrown. Example: [0, 100, 200, 50] gives 150 bytes, file bytes 0
    /// to 99 at index 0 and 200 to 249 at index 100. A trailing unpaired element is ignored.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long fileLength = fileStream.Length;
        long total = 0L;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            long offset = (byteRange[2 * i] as PdfNumber).IntValue;
            long count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            if (offset < 0L || count < 0L || offset + count > fileLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
            // The running total is also checked against the stream length, so the buffer allocated
            // below is never larger than the file.
            total += count;
            if (total > fileLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
        }
        byte[] data = new byte[total];
        int length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            ReadFileBytes(data, (byteRange[2 * i] as PdfNumber).IntValue, length, (byteRange[2 * i + 1] as PdfNumber).IntValue);
            length = (byteRange[2 * i + 1] as PdfNumber).IntValue;
        }
        return data;
    }

    /// <summary>
    /// Saves the current position, reads count bytes from the given offset into the buffer, then
    /// restores the position so other readers of fileStream are unaffected; returns the number of
    /// bytes read.
    /// </summary>
    private int ReadFileBytes(byte[] buffer, int offset, int index, int count)
    {
        long position = fileStream.Position;
        fileStream.Seek((long)offset, SeekOrigin.Begin);
        int read = fileStream.Read(buffer, index, count);
        fileStream.Seek(position, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection with an empty one and attaches it to the catalog's names,
    /// which are created first so there is a place for the embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarkCollection()
    {
        // Replaces any cached collection with an empty one and references it from the catalog, so
        // a later save writes it.
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem(PdfNamedAction.b("", 8), new PdfReference(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Saves to the stream.
    /// </summary>
    /// <param name="stream">A <see cref="Stream"/> object to which to save the document.</param>
    public override void Save(Stream stream)
    {
        // Chooses between an incremental save and a full rewrite. A rewrite happens when security
        // was turned on or off, when an encrypted document's encryptor changed, when incremental
        // updates are off, or when the version read from the file differs from
        // FileStructure.Version. For example, securing a file that was opened unencrypted forces a
        // rewrite.
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // PrepareSave runs before the decision, so both paths write the prepared state.
            PrepareSave();
            bool rewrite = Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.HasChanged())
                || !FileStructure.IncrementalUpdate
                || GetVersion(false) != FileStructure.Version;
            if (!rewrite)
            {
                // The incremental path copies the loaded bytes unchanged first, then appends the
                // objects written by SaveDocument.
                AppendOriginal(writer);
                SaveDocument(writer);
            }
            else
            {
                PdfObjectConverter crossTable = CrossTable;
                // The rewrite uses a fresh cross table over the same stream and encryption
                // dictionary, bound to this document, so every object is written out again.
                SetCrossTable(new PdfObjectConverter(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
                CrossTable.SetMainDocument(this);
                try
                {
                    SaveDocument(writer);
                }
                finally
                {
                    // The original cross table is restored in finally, so the loaded document
                    // stays usable even when saving throws.
                    SetCrossTable(crossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase loadedPage, List<PdfField> loadedFieldList)
    {
        // A form is created only when there are fields to add; an empty list leaves the document
        // unchanged.
        if (loadedFieldList.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }
        int NoOfResults = loadedFieldList.Count;
        for (int i = 0; i < NoOfResults; i++)
        {
            PdfField field = loadedFieldList[i];
            // Each field is added to the form together with the page it was loaded from.
            Form.Fields.Add(field, loadedPage);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
    {
        // Importing is delegated to the page collection, which receives the source document, the
        // page and the reference arrays.
        PdfPageBase clone = Pages.ImportPage(document, page, references);
        return clone;
    }

    internal override PdfForm GetForm()
    {
        // Unlike Form, this never returns null: an empty form is created and registered when Form
        // yields none.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    public override void Dispose()
    {
        // Releases managed resources as well and suppresses the finalizer, which would otherwise
        // run Dispose(false) again.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        // Routes the interface call to the public override, so both entry points share one path.
        Dispose();
    }

    /// <summary>
    /// Releases all resources used by this instance.
    /// </summary>
    /// <param name="disposing">
    /// <c>True</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources
    /// </param>
    private void Dispose(bool disposing)
    {
        // The flag is set before any release, so a second call, including one from the finalizer,
        // returns at once.
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        // Page renderers are disposed only on an explicit Dispose; the finalizer path skips them.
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
        // The stream is closed only when isFromFile is set, but the reference and the cached form,
        // pages and bookmarks are cleared in every case.
        if (isFromFile && fileStream != null)
        {
            fileStream.Close();
            fileStream.Dispose();
        }
        fileStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Close the document.
    /// </summary>
    public override void Close(bool lastClose)
    {
        // Sections are dropped before the base close, and Dispose then releases the stream and
        // caches; a later Dispose does nothing.
        m_sections = null;
        base.Close(lastClose);
        Dispose();
    }

    /// <summary>
    /// Creates a duplicate object.
    /// </summary>
    /// <returns>The copy of the object</returns>
    public override object Clone()
    {
        // The copy is shallow: it shares fileStream, the cross table and every cached collection,
        // so disposing either instance closes the stream for both.
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page-label number array in the catalog. For each child of the page tree it adds
    /// the child's starting page index, then the element of the page number paired with it.
    /// Example: children holding 3 and 2 pages give [0, n0, 3, n1]. A null entry in pageNumbers is
    /// replaced by a default PdfPageNumber.
    /// </summary>
    internal void BuildPageTree()
    {
        PdfDictionary pageLabels = Catalog[PdfNamedAction.b("", 12)] as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty(PdfNamedAction.b("", 12), pageLabels);
        }
        // A new array is set each time, so labels from an earlier save are replaced rather than
        // extended.
        PdfArray numbers = new PdfArray();
        pageLabels.SetProperty(PdfNamedAction.b("", 12), numbers);
        IPdfPrimitive pagesReference = Catalog[PdfNamedAction.b("", 12)];
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages[PdfNamedAction.b("", 12)] as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids[i] as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid[PdfNamedAction.b("", 12)] as PdfArray;
            // The start index advances by the number of entries in the child's own array, which is
            // how the second child starts at 3 in the example above.
            pageIndex += kidPages.Count;
            numbers.Add(((IPdfWrapper)number).GetElement());
        }
    }

    /// <summary>
    ///Loads the data from a stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    private void Load(Stream stream)
    {
        // The stream must be readable and seekable, because the cross table, version and signature
        // readers all move its position.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
        }
        fileStream = stream;
        PdfMainObjectCollection objects = new PdfMainObjectCollection();
        SetObjects(objects);
        m_sections = new PdfSectionCollection(this);
        PdfObjectConverter crossTable = new PdfObjectConverter(stream, this);
        // When the parser reports its cross-reference data as incomplete, entries are read from
        // the stream and added to the parser before the cross table is used.
        if (!crossTable.GetParser().IsComplete)
        {
            PdfObjectStreamWriter streamReader = new PdfObjectStreamWriter(stream, crossTable.GetParser());
            Dictionary<long, PdfXrefEntry> entries = streamReader.ReadEntries();
            crossTable.GetParser().AddEntries(entries, crossTable);
        }
        SetCrossTable(crossTable);
        // Encryption is checked before the catalog is built, so the catalog and later objects are
        // read with the encryptor already set on the cross table.
        isEncrypted = CheckEncryption();
        SetCatalog(CreateCatalog());
        ReadDocumentInformation();
        ReadFileStructure();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // Copies a boolean from a catalog dictionary into FileStructure.TaggedPdf when that
        // dictionary has the key; otherwise the flag keeps its default.
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog()[PdfNamedAction.b("", 10)] as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 10)))
        {
            PdfMarkInfo marked = markInfo[PdfNamedAction.b("", 10)] as PdfMarkInfo;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadFileStructure()
    {
        // LoadFile is set only around the version read, and GetVersion(true) may turn off
        // incremental updates for one version.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the header line from position 0; if it lacks the expected prefix, the default
    /// Version1_5 is returned. Otherwise the next line read is taken as the version name, replaced
    /// by the catalog's version when that sorts after it. A name not found in VersionNames also
    /// leaves Version1_5.
    /// </summary>
    private PdfVersion GetVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfLineReader reader = new PdfLineReader(fileStream);
        reader.Position = 0L;
        string header = reader.ReadLine();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 4)))
        {
            IPdfPrimitive value = Catalog[PdfNamedAction.b("", 4)];
            if (value is PdfReference)
            {
                value = (value as PdfReference).Object;
            }
            // The catalog value is prefixed so it can be compared with, and substituted for, the
            // line read from the file.
            catalogVersion = PdfNamedAction.b("", 4) + (value as PdfName).Value;
        }
        if (!header.StartsWith(PdfNamedAction.b("", 4)))
        {
            return version;
        }
        header = reader.ReadLine();
        if (header == null)
        {
            return version;
        }
        // string.Compare is used, so the catalog's version replaces the file's only when it
        // compares greater.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (VersionNames == null)
        {
            VersionNames = new string[]
            {
                PdfNamedAction.b("", 4),
                PdfNamedAction.b("", 4),
                PdfNamedAction.b("", 4),
                PdfNamedAction.b("", 4),
                PdfNamedAction.b("", 4),
                PdfNamedAction.b("", 4),
                PdfNamedAction.b("", 4),
                PdfNamedAction.b("", 4)
            };
        }
        // Array.IndexOf returns -1 for an unknown name, which matches no case and keeps the
        // default.
        switch (Array.IndexOf(VersionNames, header))
        {
            case 0:
                version = PdfVersion.Version1_0;
                break;
            case 1:
                version = PdfVersion.Version1_1;
                break;
            case 2:
                version = PdfVersion.Version1_2;
                // Only during Load does this version turn off incremental updates; Save calls with
                // false so the comparison does not change the setting.
                if (loading)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                version = PdfVersion.Version1_3;
                break;
            case 4:
                version = PdfVersion.Version1_4;
                break;
            case 5:
                version = PdfVersion.Version1_5;
                break;
            case 6:
                version = PdfVersion.Version1_6;
                break;
            case 7:
                version = PdfVersion.Version1_7;
                break;
        }
        return version;
    }

    private PdfTrailer CreateCatalog()
    {
        // The catalog dictionary is wrapped and the wrapper replaces it in the object collection,
        // so later lookups through PdfObjects return the wrapper.
        PdfTrailer catalog = new PdfTrailer(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);
        if (catalog != null)
        {
            CheckModification(catalog);
        }
        return catalog;
    }

    /// <summary>
    /// Sets Modified when either of two catalog entries, inline or behind a reference, is a
    /// dictionary holding one of two keys; the second entry is checked only if the first did not
    /// already set the flag.
    /// </summary>
    private void CheckModification(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.b("", 16)))
        {
            PdfDictionary permissions = null;
            if (catalog[PdfNamedAction.b("", 16)] is PdfReference)
            {
                permissions = (catalog[PdfNamedAction.b("", 16)] as PdfReference).Object as PdfDictionary;
            }
            else if (catalog[PdfNamedAction.b("", 16)] is PdfDictionary)
            {
                permissions = catalog[PdfNamedAction.b("", 16)] as PdfDictionary;
            }
            if (permissions != null
                && (permissions.ContainsKey(PdfNamedAction.b("", 16)) || permissions.ContainsKey(PdfNamedAction.b("", 16))))
            {
                Modified = true;
            }
        }
        if (!Modified && catalog.ContainsKey(PdfNamedAction.b("", 16)))
        {
            PdfDictionary dictionary = null;
            if (catalog[PdfNamedAction.b("", 16)] is PdfReference)
            {
                dictionary = (catalog[PdfNamedAction.b("", 16)] as PdfReference).Object as PdfDictionary;
            }
            else if (catalog[PdfNamedAction.b("", 16)] is PdfDictionary)
            {
                dictionary = catalog[PdfNamedAction.b("", 16)] as PdfDictionary;
            }
            if (dictionary != null
                && (dictionary.ContainsKey(PdfNamedAction.b("", 16)) || dictionary.ContainsKey(PdfNamedAction.b("", 16))))
            {
                Modified = true;
            }
        }
    }

    /// <summary>
    /// Reads the trailer's information entry: a reference is dereferenced, while a direct value is
    /// wrapped in a new reference and the resulting dictionary is added to the cross table's
    /// objects. For encrypted documents with XMP metadata, existing entries are overwritten with
    /// XMP values that are non-empty and differ. The dictionary is then wrapped and the wrapper
    /// replaces it in PdfObjects.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoValue = CrossTable.GetTrailer()[PdfNamedAction.b("", 13)];
        if (infoValue != null)
        {
            if (infoValue is PdfReference)
            {
                info = PdfObjectConverter.Dereference(infoValue) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoValue);
                info = PdfObjectConverter.Dereference(reference) as PdfDictionary;
                CrossTable.GetObjects().Add(info);
            }
        }
        // The metadata step needs an information dictionary, an encrypted document and XMP
        // metadata on the catalog; each entry is updated only when it already exists.
        if (info != null && isEncrypted && Catalog.GetXmpMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetXmpMetadata();
            if (info.ContainsKey(PdfNamedAction.b("", 13))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info[PdfNamedAction.b("", 13)] as PdfString).Value)
            {
                info.SetProperty(PdfNamedAction.b("", 13), new PdfString(metadata.PDFSchema.GetProducer()));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 13))
                && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info[PdfNamedAction.b("", 13)] as PdfString).Value)
            {
                info.SetProperty(PdfNamedAction.b("", 13), new PdfString(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 13))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetText() != (info[PdfNamedAction.b("", 13)] as PdfString).Value)
            {
                info.SetProperty(PdfNamedAction.b("", 13), new PdfString(metadata.DublinCoreSchema.GetCreator().GetText()));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 13))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info[PdfNamedAction.b("", 13)] as PdfString).Value)
            {
                info.SetProperty(PdfNamedAction.b("", 13), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }
            // The dates are compared through ToString and written back using the format string
            // passed to ToString.
            if (info.ContainsKey(PdfNamedAction.b("", 13))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info[PdfNamedAction.b("", 13)] as PdfString).Value)
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.SetProperty(PdfNamedAction.b("", 13), new PdfString(createDate.ToString(PdfNamedAction.b("", 13))));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 13))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info[PdfNamedAction.b("", 13)] as PdfString).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetProperty(PdfNamedAction.b("", 13), new PdfString(modifyDate.ToString(PdfNamedAction.b("", 13))));
            }
        }
        // Replacing the raw dictionary with the wrapper's element means later saves write the
        // wrapper's contents.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Runs only when the cross table has an encryption dictionary. A null password counts as
    /// empty, the trailer must carry an ID array whose first element goes to CheckPassword, and a
    /// missing ID or a rejected password throws PdfDocumentException. On success the encryptor is
    /// installed on the security object and the cross table, and true is returned.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        if (encryptDictionary != null)
        {
            if (userPassword == null)
            {
                userPassword = string.Empty;
            }
            IPdfPrimitive id = trailer[PdfNamedAction.b("", 15)];
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 15));
            }
            PdfArray ids = id as PdfArray;
            PdfString firstId = ids[0] as PdfString;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            // EncryptMetadata is read before ReadDictionary, and only when the dictionary carries
            // it; otherwise the encryptor keeps its default.
            if (encryptDictionary.ContainsKey("EncryptMetadata"))
            {
                encryptor.EncryptMetadata = (encryptDictionary["EncryptMetadata"] as PdfMarkInfo).Value;
            }
            encryptor.ReadDictionary(encryptDictionary);
            if (!encryptor.CheckPassword(userPassword, firstId))
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 15));
            }
            // The encryption dictionary is marked so it is not itself encrypted when objects are
            // written.
            encryptDictionary.SetEncrypt(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return encrypted;
    }

    /// <summary>
    /// Dereferences a catalog entry and returns the dictionary, or null when it is absent or not a
    /// dictionary; the Form getter treats null as no form.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfTrailer catalog = Catalog;
        PdfDictionary formDictionary = PdfObjectConverter.Dereference(catalog[PdfNamedAction.b("", 6)]) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.b("", 6)))
        {
            fields = formDictionary[PdfNamedAction.b("", 6)] as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.b("", 6)) && fields.Count == 0)
        {
            formDictionary = PdfObjectConverter.Dereference(catalog[PdfNamedAction.b("", 6)]) as PdfDictionary;
        }
        return formDictionary;
    }

    /// <summary>
    /// Returns the dereferenced catalog entry as a dictionary, or null, which makes Attachments
    /// create an empty collection.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfTrailer catalog = Catalog;
        PdfDictionary dictionary = PdfObjectConverter.Dereference(catalog[PdfNamedAction.b("", 11)]) as PdfDictionary;
        return dictionary;
    }

    /// <summary>
    /// Binds the writer to this document, rebuilds page labels only when a page number was
    /// assigned, writes through the cross table and then stores a new writer context.
    /// </summary>
    private void SaveDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (hasPageNumbers)
        {
            BuildPageTree();
        }
        CrossTable.Save(writer);
        PdfWriterContext context = new PdfWriterContext(writer);
        SetWriterContext(context);
    }

    private void AppendOriginal(PdfWriter writer)
    {
        // The whole loaded stream is copied from position 0, so its length has to fit in an int.
        long length = fileStream.Length;
        byte[] data = new byte[length];
        fileStream.Position = 0L;
        fileStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Converts Stream to MemoryStream
    /// </summary>
    private static Stream ConvertFromStream(Stream s)
    {
        // Reads the whole input from position 0, so it needs a seekable stream with a known
        // Length. Trailing zero bytes are dropped before the copy: a 10-byte input whose last 3
        // bytes are zero becomes 7 bytes.
        byte[] inputBytes;

        inputBytes = new byte[s.Length];

        s.Position = 0;

        s.Read(inputBytes, 0, inputBytes.Length);

        int i = inputBytes.Length - 1;


        while (i >= 0 && inputBytes[i] == 0)
            --i;

        var outputBytes = new byte[i + 1];

        Array.Copy(inputBytes, outputBytes, i + 1);

        inputBytes = null;

        // The returned copy is left positioned at its end; the readers in Load set their own
        // positions.
        MemoryStream mStream = new MemoryStream();
        mStream.Write(outputBytes, 0, outputBytes.Length);
        outputBytes = null;

        return mStream;
    }

    #endregion
}
