/*
 * Loads an existing PDF from a path, byte array or stream into a private in-memory copy, then
 * parses its cross-reference table, encryption, catalog, document information, version and
 * tagging, in that order. Forms, bookmarks, attachments, document information and conformance
 * level are built lazily on first request and cached in fields. Saving either appends new objects
 * after the original bytes or rewrites the whole file through a temporary cross-reference table.
 * The signature members find signature fields by name, read the signed byte ranges back from the
 * loaded copy and pass them to SignatureHelper for checking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Security;
using LanvoDex.Exceptions;
using LanvoDex.Xmp;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Graphics;

/// <summary>
/// Everything reads from m_stream, the trimmed copy made at construction, so the caller's stream or
/// file is never read again after the constructor returns.
/// </summary>
internal class SignablePdfDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Read by InitializeSecurity; when it is still null at that point, it is replaced by an empty
    /// string before authentication.
    /// </summary>
    private string password;
    /// <summary>
    /// The trimmed MemoryStream produced by CreateDocument and set in Init. It is the source for
    /// incremental saves and for signature byte ranges, and Dispose closes it only when fromfile is
    /// set.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Result of InitializeSecurity. Both save paths compare it with Security.Enabled to decide
    /// whether the security state is unchanged.
    /// </summary>
    private bool encrypted;
    /// <summary>
    /// Cached form, filled by GetInteractiveForm, LoadFormFields or EnsureFormWidget, and cleared
    /// by Dispose.
    /// </summary>
    private PdfFormWidget form;
    /// <summary>
    /// Makes the annotation scan in LoadFormFields run at most once when the catalog holds no form
    /// dictionary.
    /// </summary>
    private bool formLoaded;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, Dispose closes m_stream. The constructors that take a path, a byte array or a
    /// plain stream set it after Init.
    /// </summary>
    private bool fromfile;
    private bool m_disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the full rewrite in SaveToFile. It is created before any argument check and is
    /// always closed by Dispose.
    /// </summary>
    private MemoryStream modifiedStream;
    private PdfColorSpace pageColorSpace;
    private PdfAttachmentCollection attachments;
    private string language;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Filled by SetPageNumber in call order and read by BuildPageLabels by position.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Once true, every WriteDocument call rebuilds the page-label dictionary.
    /// </summary>
    private bool hasPageLabels;
    /// <summary>
    /// Only CheckPermissions sets this, and only ever to true.
    /// </summary>
    private bool isModified;
    /// <summary>
    /// Set only by the path constructors. SaveToFile writes back to this file when it is not empty.
    /// </summary>
    private string fileName;
    /// <summary>
    /// PdfConformanceLevel.None means "not determined", so GetConformanceLevel recomputes whenever
    /// this still holds None.
    /// </summary>
    private PdfConformanceLevel conformance;
    /// <summary>
    /// When true, GetInteractiveForm creates an empty form if the catalog has no form dictionary.
    /// </summary>
    private bool isLocked;
    private DocumentFormHelper formHelper;
    #endregion

    #region Properties
    internal bool GetIsModified()
    {
        return isModified;
    }

    internal void SetIsModified(bool value)
    {
        isModified = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Each call appends a label. The j-th label later applies to the j-th kid of the page tree
    /// root in BuildPageLabels, so calls must follow the kid order.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (pageNumbers == null)
            pageNumbers = new PdfPageNumberCollection();
        hasPageLabels = true;
        pageNumbers.Add(value);
    }

    internal string GetLanguage()
    {
        return language;
    }

    internal void SetLanguage(string value)
    {
        language = value;
    }

    /// <summary>
    /// Built on first call and cached. Without a names dictionary in the catalog, a new empty
    /// collection is registered through CreateAttachmentCollection. Otherwise the existing names
    /// dictionary is wrapped and attached to the catalog.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        if (attachments == null)
        {
            PdfDictionary names = GetNamesDictionary();
            if (names == null)
            {
                CreateAttachmentCollection();
            }
            else
            {
                attachments = new PdfAttachmentCollection(names, CrossTable);
                Catalog.AttachElement(attachments);
            }
        }
        return attachments;
    }

    public override PdfColorSpace GetColorSpace()
    {
        // Any stored value other than RGB, CMYK or GrayScale reads back as RGB.
        if (pageColorSpace == PdfColorSpace.RGB || pageColorSpace == PdfColorSpace.CMYK || pageColorSpace == PdfColorSpace.GrayScale)
            return pageColorSpace;
        return PdfColorSpace.RGB;
    }

    public override void SetColorSpace(PdfColorSpace value)
    {
        // The setter applies the same rule, so an unsupported value is stored as RGB.
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            pageColorSpace = value;
        else
            pageColorSpace = PdfColorSpace.RGB;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    /// <summary>
    /// Takes one of three paths when nothing is cached. An existing catalog form dictionary is
    /// wrapped, and the widgets of every widget page are loaded. A locked document with no
    /// dictionary gets a new empty form referenced from the catalog. Otherwise the page annotations
    /// are scanned once by LoadFormFields, which may leave the form null.
    /// </summary>
    public override PdfForm GetInteractiveForm()
    {
        if (form != null)
            return form;

        PdfDictionary formDictionary = GetOrCreatePagesTree();
        if (formDictionary != null)
        {
            form = new PdfFormWidget(formDictionary, CrossTable);
            Catalog.AttachElement(form);
            // Widget loading can be switched off globally through
            // PdfPageBase.SuppressWidgetLoading, and the wrapped form is still returned in that
            // case.
            if (!PdfPageBase.SuppressWidgetLoading)
            {
                // The pages walked are those of the document that owns the form's cross table,
                // found through CrossTable.GetDocument.
                SignablePdfDocument owner = form.CrossTable.GetDocument() as SignablePdfDocument;
                for (int i = 0; i < owner.Pages.Count; i++)
                {
                    PdfPageWidget page = owner.Pages[i] as PdfPageWidget;
                    if (page != null)
                        page.LoadWidgets();
                }
            }
        }
        else if (GetIsLocked())
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 12), new PdfReference(form));
            Catalog.AttachElement(form);
        }

        // formLoaded is set before scanning, so a document with no field annotations is not
        // rescanned on later calls and keeps returning null.
        if (form == null && !formLoaded)
        {
            formLoaded = true;
            LoadFormFields();
        }
        return form;
    }

    /// <summary>
    /// Builds a form from terminal annotations when the catalog has none. The real form is created
    /// only when the first annotation converts to a field, so a document without such annotations
    /// leaves form null.
    /// </summary>
    private void LoadFormFields()
    {
        // Used only as a factory for CreateField. Its fields are never kept.
        PdfFormWidget fieldSource = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.SuppressWidgetLoading)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            // Pages that are not PdfPageWidget have no TerminalAnnotation list and are skipped.
            if (!(Pages[i] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = fieldSource.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.AttachElement(form);
                }
                // Each annotation is recorded both as a raw terminal dictionary and as a converted
                // field, so the two lists stay in step.
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// Built once and cached. An outline entry in the catalog is dereferenced and populated into
    /// the collection. Otherwise a new empty collection is created and referenced from the catalog.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        if (bookmarks == null)
        {
            if (Catalog.ContainsKey(PdfNamedAction.b("", 11)))
            {
                PdfDictionary outlines = CrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 11))) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.Populate();
            }
            else
                bookmarks = CreateBookmarkCollection();
        }
        return bookmarks;
    }

    internal DocumentFormHelper GetFormHelper()
    {
        if (formHelper == null)
            formHelper = new DocumentFormHelper(this);
        return formHelper;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformance = value;
    }

    /// <summary>
    /// An explicitly set level is returned as is. Otherwise the catalog's output-intent array is
    /// checked first, then the XMP metadata, and the result is stored in conformance.
    /// </summary>
    public override PdfConformanceLevel GetConformanceLevel()
    {
        if (conformance != PdfConformanceLevel.None)
            return conformance;

        PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 18)) as PdfArray;
        if (outputIntents != null)
        {
            for (int i = 0; i < outputIntents.GetCount(); i++)
            {
                PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                // Output-intent entries that are not dictionaries are skipped.
                if (intent == null)
                    continue;
                PdfNameObject subtype = intent.GetValue(PdfNamedAction.b("", 18)) as PdfNameObject;
                if (subtype.GetName() == PdfNamedAction.b("", 18))
                {
                    conformance = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.GetName() == PdfNamedAction.b("", 18) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 18)))
                {
                    PdfString value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 18)) as PdfString;
                    if (value.GetText() == PdfNamedAction.b("", 18))
                    {
                        conformance = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        // Any output-intent result other than Pdf_A1B returns here, whether it is Pdf_X1A2001 or
        // None. A Pdf_A1B result still has to pass the XMP scan below, which resets it to None
        // when nothing matches.
        if (outputIntents != null && conformance != PdfConformanceLevel.Pdf_A1B)
            return conformance;

        string partName = PdfNamedAction.b("", 18);
        string conformanceName = PdfNamedAction.b("", 18);
        XmlElement xmpMetadata = DocumentInformation.XmpMetadata.Xmpmeta;
        bool xmpValidated = false;
        // Searches only the grandchildren of the XMP root element. A node matches through two
        // attributes first, then through two child elements. The first match ends both loops.
        foreach (XmlNode childNode in xmpMetadata.ChildNodes)
        {
            foreach (XmlNode node in childNode.ChildNodes)
            {
                XmlAttribute part = node.Attributes[partName];
                XmlAttribute conf = node.Attributes[conformanceName];
                if (part != null && conf != null && part.Value == PdfNamedAction.b("", 18) && conf.Value == PdfNamedAction.b("", 18))
                {
                    conformance = PdfConformanceLevel.Pdf_A1B;
                    xmpValidated = true;
                    break;
                }
                // The child-element checks run only for nodes whose inner XML contains a fixed
                // marker string.
                if (!node.InnerXml.Contains(PdfNamedAction.b("", 18)))
                    continue;
                if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 18)
                    && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 18))
                {
                    conformance = PdfConformanceLevel.Pdf_A1B;
                    xmpValidated = true;
                    break;
                }
                if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 18)
                    && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 18))
                {
                    conformance = PdfConformanceLevel.Pdf_A1A;
                    xmpValidated = true;
                    break;
                }
            }
            if (xmpValidated)
                break;
        }
        // With no XMP match the result is None, which is also the "not determined" value, so the
        // next call repeats the whole search.
        if (!xmpValidated)
            conformance = PdfConformanceLevel.None;
        return conformance;
    }

    internal override bool GetIsEncrypted()
    {
        return encrypted;
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the SignablePdfDocument class from the specified path.
    /// </summary>
    /// <param name="filename">A string that contains the path of the PDF file.</param>
    public SignablePdfDocument(String filename) : this(SignablePdfDocument.OpenRead(filename), true)
    {
        fromfile = true;
        // Kept so that SaveToFile can write the result back to the same path.
        fileName = filename;
    }

    /// <summary>
    /// Initializes a new instance of the SignablePdfDocument class from the specified path.
    /// </summary>
    /// <param name="filename">A string that contains the path of the PDF file.</param>
    /// <param name="password">A string that contains a Password.</param>
    public SignablePdfDocument(String filename, String password) : this(SignablePdfDocument.OpenRead(filename), password)
    {
        fromfile = true;
        SetLanguage(password);
        // Kept so that SaveToFile can write the result back to the same path.
        fileName = filename;
    }

    /// <summary>
    /// Initializes a new instance of the SignablePdfDocument class from the specified byte array.
    /// </summary>
    /// <param name="document">A byte array contains the PDF raw data.</param>
    public SignablePdfDocument(Byte[] document) : this(SignablePdfDocument.OpenRead(document), true)
    {
        // The MemoryStream wraps the caller's array. CreateDocument copies it, and
        // disposeStreamOnClose then disposes the wrapper.
        fromfile = true;
    }

    /// <summary>
    /// Initializes a new instance of the SignablePdfDocument class from the specified byte array.
    /// </summary>
    /// <param name="document">A byte array contains the PDF raw data.</param>
    /// <param name="password">A string that contains a Password.</param>
    public SignablePdfDocument(Byte[] document, String password) : this(SignablePdfDocument.OpenRead(document), password)
    {
        SetLanguage(password);
        fromfile = true;
    }

    /// <summary>
    /// CreateDocument copies the input before the caller's stream may be disposed, so Init and all
    /// later reads use only the copy.
    /// </summary>
    internal SignablePdfDocument(Stream document, bool disposeStreamOnClose)
    {
        modifiedStream = new MemoryStream();
        if (document == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        Stream newStream = CreateDocument(document);
        if (disposeStreamOnClose)
            document.Dispose();
        Init(newStream);
    }

    /// <summary>
    /// The password must be stored before Init, because InitializeSecurity reads it while parsing.
    /// </summary>
    internal SignablePdfDocument(Stream document, String password, bool disposeStreamOnClose)
    {
        modifiedStream = new MemoryStream();
        if (document == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));

        Stream newStream = CreateDocument(document);
        if (disposeStreamOnClose)
            document.Dispose();
        this.password = password;
        Init(newStream);
    }

    /// <summary>
    ///  Initializes a new instance of the SignablePdfDocument class from the specified stream.
    /// </summary>
    /// <param name="document">A Stream contains the PDF document.</param>
    public SignablePdfDocument(Stream document)
    {
        modifiedStream = new MemoryStream();

        if (document == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("", 12));
        Stream newStream = CreateDocument(document);
        Init(newStream);
        fromfile = true;
    }

    /// <summary>
    ///  Initializes a new instance of the SignablePdfDocument class from the specified stream.
    /// </summary>
    /// <param name="document">A Stream contains the PDF document.</param>
    /// <param name="password">A string that contains a Password.</param>
    public SignablePdfDocument(Stream document, String password)
    {
        modifiedStream = new MemoryStream();

        if (document == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("", 10));
        if (password == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("", 10));
        this.password = password;

        Stream newStream = CreateDocument(document);
        Init(newStream);
    }

    /// <summary>
    /// Passes false, so page renderers are not disposed when the finalizer runs.
    /// </summary>
    ~SignablePdfDocument()
    {
        Dispose(false);
    }
    #endregion

    #region init stream
    /// <summary>
    /// Throws ArgumentNullException for a null path and ArgumentException for a missing file.
    /// Read-only files are opened with OpenRead directly. Other files are first tried with shared
    /// read access, and an IOException there falls back to OpenRead.
    /// </summary>
    static Stream OpenRead(String file)
    {
        if (file == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("", 9));
        if (!System.IO.File.Exists(file))
            throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));

        System.IO.FileInfo fi = new System.IO.FileInfo(file);
        bool isReadOnly = ((fi.Attributes & System.IO.FileAttributes.ReadOnly) != 0);
        if (isReadOnly)
            return fi.OpenRead();

        Stream stream;
        try
        {
            stream = fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = fi.OpenRead();
        }
        return stream;
    }

    /// <summary>
    /// A null array throws. Otherwise the returned stream reads straight from the caller's array.
    /// </summary>
    static Stream OpenRead(Byte[] documentDataStream)
    {
        if (documentDataStream == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("", 8));
        System.IO.MemoryStream stream = new System.IO.MemoryStream(documentDataStream);
        return stream;
    }

    /// <summary>
    /// Reads the whole input from position 0 with a single Read call, then drops trailing zero
    /// bytes. For example, a 10-byte buffer whose last three bytes are zero ends with last = 6, so
    /// 7 bytes are copied. The returned stream is left positioned at its end, and later readers
    /// seek before reading.
    /// </summary>
    Stream CreateDocument(Stream document)
    {
        byte[] data = new byte[document.Length];
        document.Position = 0;
        document.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0)
            last--;

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        MemoryStream stream = new MemoryStream();
        stream.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return stream;
    }
    #endregion

    #region Saving
    /// <summary>
    /// Saves into the loaded copy rather than straight to disk. A non-writable copy throws. When
    /// security is unchanged and incremental update is on, the result goes back into m_stream and
    /// the file is not touched. Otherwise the document is fully saved into modifiedStream, and then
    /// the bytes of m_stream are written over fileName when one is known.
    /// </summary>
    public void SaveToFile()
    {
        m_stream.Position = 0;
        if (!m_stream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 8));

        PdfWriter writer = new PdfWriter(m_stream);
        try
        {
            // Example: a document loaded unencrypted with security still disabled gives true. One
            // loaded encrypted whose encryptor settings have since changed gives false.
            bool securityUnchanged = Security.Enabled == encrypted
                && (!encrypted || !Security.Encryptor.HasSettingsChanged());
            if (securityUnchanged && FileStructure.IncrementalUpdate && m_stream.CanWrite)
            {
                writer.Seek(0L);
                Save(m_stream);
                return;
            }

            Save(this.modifiedStream);
            if (!string.IsNullOrEmpty(this.fileName))
            {
                // FileMode.Open requires that the file already exists.
                FileStream mywriter = new FileStream(this.fileName, FileMode.Open, FileAccess.Write);
                try
                {
                    int l = (int)m_stream.Length;
                    m_stream.Position = 0;
                    byte[] doc = new byte[l];
                    m_stream.Read(doc, 0, l);
                    mywriter.Write(doc, 0, l);
                    mywriter.Flush();
                }
                finally
                {
                    if (mywriter != null)
                        mywriter.Dispose();
                }
            }
        }
        finally
        {
            if (writer != null)
                writer.Dispose();
        }
    }

    /// <summary>
    /// Creates an empty form referenced from the catalog only when no form is cached. An existing
    /// cached form is left as it is.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (this.form == null)
        {
            this.form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 10), new PdfReference(this.form));
            Catalog.AttachElement(this.form);
        }
    }

    /// <summary>
    /// Saves the PDF document to the specified stream.
    /// </summary>
    /// <param name="stream">Stream, where the document is to be saved.</param>
    public override void Save(System.IO.Stream stream)
    {
        CrossReferenceTable crossTable = null;
        PdfWriter writer = new PdfWriter(stream);
        try
        {
            this.BeforeSave();

            bool securityUnchanged = Security.Enabled == encrypted
                && (!encrypted || !Security.Encryptor.HasSettingsChanged());
            if (securityUnchanged && FileStructure.IncrementalUpdate && GetPdfVersion(false) == FileStructure.Version)
            {
                WriteOriginalContent(writer);
                WriteDocument(writer);
            }
            else
            {
                crossTable = CrossTable;
                // The full-rewrite path swaps in a fresh cross-reference table built on the same
                // stream and encrypt dictionary, so every object is written anew.
                SetCrossTable(new CrossReferenceTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // Restoring in finally puts the loaded table back even when writing throws, so
                    // the document stays usable after a failed save.
                    SetCrossTable(crossTable);
                }
            }
        }
        finally
        {
            if (writer != null)
                writer.Dispose();
        }
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is saved so they are part of the written
    /// output. The xref writer is installed afterwards.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (hasPageLabels)
            BuildPageLabels();
        CrossTable.Save(writer);
        PdfXrefWriter xrefWriter = new PdfXrefWriter(writer);
        SetXrefWriter(xrefWriter);
    }

    /// <summary>
    /// Copies every byte of the loaded copy to the writer, so an incremental save starts with the
    /// document exactly as it was loaded.
    /// </summary>
    private void WriteOriginalContent(PdfWriter writer)
    {
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0;
        m_stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Gets or creates the page-label dictionary in the catalog and replaces its number array on
    /// every call. Each kid of the page tree root adds a start index and a label. For example, kids
    /// holding 3 and 2 pages give [0, label0, 3, label1]. Only the kid's direct array is counted.
    /// </summary>
    internal void BuildPageLabels()
    {
        PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.b("", 12)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetValue(PdfNamedAction.b("", 12), pageLabels);
        }

        PdfArray nums = new PdfArray();
        pageLabels.SetValue(PdfNamedAction.b("", 12), nums);
        PdfObject pagesObject = Catalog.GetValue(PdfNamedAction.b("", 12));
        PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.b("", 12)) as PdfArray;

        int currentNumber = 0;
        for (int j = 0; j < kids.GetCount(); j++)
        {
            PdfPageNumber startPageNumber = this.pageNumbers[j];
            // A null label is replaced by a default PdfPageNumber, so every kid still gets a pair
            // in the array.
            if (startPageNumber == null)
                startPageNumber = new PdfPageNumber();

            nums.Add(new PdfNumber(currentNumber));
            PdfReference kidReference = kids.GetItem(j) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.b("", 12)) as PdfArray;
            currentNumber += kidPages.GetCount();
            nums.Add(((IPdfElement)startPageNumber).GetElement());
        }
    }
    #endregion

    #region Signatures
    /// <summary>
    /// The argument is matched as a signature name. The signature dictionary may be inline or
    /// referenced. A missing dictionary gives false. The signed ranges are checked by
    /// SignatureHelper, and a valid result is kept only if the last range ends exactly at the
    /// stream's end. Any exception in this part is rethrown as ArgumentException.
    /// </summary>
    internal override bool VerifySignature(String fileName)
    {
        if (fileName == null || fileName == "")
            throw new System.ArgumentException(PdfNamedAction.b("", 18));

        PdfFormWidget widget = (PdfFormWidget)this.Form;
        // A form that exists but has no fields throws, which is distinct from the "field not
        // found" error below.
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
            throw new System.ApplicationException(PdfNamedAction.b("", 18));

        PdfSignatureFieldWidget field = FindSignatureField(widget, fileName);
        if (field == null)
            throw new System.ApplicationException(String.Format(PdfNamedAction.b("", 18), fileName));

        PdfDictionary fieldDict = field.Dictionary;
        try
        {
            PdfDictionary sigDict;
            if (fieldDict.GetValue(PdfNamedAction.b("", 18)) is PdfReference)
                sigDict = (fieldDict.GetValue(PdfNamedAction.b("", 18)) as PdfReference).GetObject() as PdfDictionary;
            else
                sigDict = fieldDict.GetValue(PdfNamedAction.b("", 18)) as PdfDictionary;

            if (sigDict == null)
                return false;

            PdfArray byteRange = sigDict.GetValue(PdfNamedAction.b("", 18)) as PdfArray;
            byte[] document = GetSignedBytes(byteRange);
            bool result = SignatureHelper.GetInstance(sigDict).VerifySignedBytes(document);
            if (result)
            {
                int length = 0;
                // Example: ByteRange [0, 840, 960, 240] gives 960 + 240 = 1200. If the loaded copy
                // is 1500 bytes long because data follows the signed part, the result becomes
                // false.
                if (byteRange.GetCount() >= 2)
                {
                    int l0 = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                    int l1 = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                    length = l0 + l1;
                }
                if (this.m_stream.Length != length)
                    result = false;
            }
            return result;
        }
        catch (System.Exception)
        {
            throw new System.ArgumentException(String.Format(PdfNamedAction.b("", 18), fileName));
        }
    }

    /// <summary>
    /// Exceptions from VerifySignature propagate unchanged; only a normal false result is inverted.
    /// </summary>
    internal bool IsSignatureInvalid(String fileName)
    {
        return !this.VerifySignature(fileName);
    }

    /// <summary>
    /// Returns the first signature field, in field order, whose Signature.SignatureName or string
    /// entry in its dictionary equals the name. Non-signature fields are skipped, and no match
    /// gives null.
    /// </summary>
    PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, String fileName)
    {
        PdfSignatureFieldWidget widget = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;
            PdfDictionary signDict = widget.Dictionary;
            if (widget.Signature != null && widget.Signature.SignatureName == fileName)
                return widget;
            if (signDict != null && signDict.GetValue(PdfNamedAction.b("", 12)) != null
                && (signDict.GetValue(PdfNamedAction.b("", 12)) as PdfString).GetText() == fileName)
                return widget;
        }
        return null;
    }

    /// <summary>
    /// Returns true when any signature field has an array entry holding a dictionary whose string
    /// entry equals a fixed value. Otherwise the answer depends on whether the catalog's
    /// permissions dictionary has a given key, and is false when that dictionary is missing. A form
    /// with no fields throws.
    /// </summary>
    internal bool HasSignatureFields()
    {
        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
            throw new System.ApplicationException(PdfNamedAction.b("", 3));

        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDict = field.Dictionary;
            if (!fieldDict.ContainsKey(PdfNamedAction.b("", 3)))
                continue;
            PdfArray references = CrossReferenceTable.Dereference(fieldDict.GetValue(PdfNamedAction.b("", 3))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 3))
                    && (CrossReferenceTable.Dereference(reference.GetValue(PdfNamedAction.b("", 3))) as PdfString).GetText() == PdfNamedAction.b("", 3))
                    return true;
            }
        }

        PdfDictionary permissions = CrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 3))) as PdfDictionary;
        if (permissions == null)
            return false;
        return permissions.ContainsKey(PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// Uses the same matching as HasSignatureFields to remove signature fields, then deletes the
    /// matching key from the catalog's permissions dictionary when it is present.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
            throw new System.ApplicationException(PdfNamedAction.b("", 9));

        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDict = field.Dictionary;
            if (!fieldDict.ContainsKey(PdfNamedAction.b("", 9)))
                continue;
            PdfArray references = CrossReferenceTable.Dereference(fieldDict.GetValue(PdfNamedAction.b("", 9))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 9))
                    && (CrossReferenceTable.Dereference(reference.GetValue(PdfNamedAction.b("", 9))) as PdfString).GetText() == PdfNamedAction.b("", 9))
                    widget.FieldsWidget.Remove(field);
            }
        }

        PdfDictionary permissions = CrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 9))) as PdfDictionary;
        if (permissions.ContainsKey(PdfNamedAction.b("", 9)))
            permissions.Remove(PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// Returns null in three cases: no matching signature dictionary, a contents entry that is
    /// PdfNullValue, or any exception while reading, which is swallowed.
    /// </summary>
    internal byte[] GetSignatureBytes(String fileName)
    {
        PdfDictionary signDict = FindSignatureDictionary(fileName);
        if (signDict == null)
            return null;
        byte[] signature;
        try
        {
            PdfObject contents = signDict.GetValue(PdfNamedAction.b("", 8));
            if (contents is PdfNullValue)
                signature = null;
            else
                signature = SignatureHelper.GetInstance(signDict).GetSignatureBytes();
        }
        catch
        {
            return null;
        }
        return signature;
    }

    /// <summary>
    /// Unlike GetSignatureBytes, a read failure here throws ArgumentException with the name. Only a
    /// missing dictionary gives null.
    /// </summary>
    internal Byte[] ReadSignatureValue(String fileName)
    {
        PdfDictionary sigDict = FindSignatureDictionary(fileName);
        if (sigDict == null)
            return null;
        Byte[] signedData;
        try
        {
            signedData = (sigDict.GetValue(PdfNamedAction.b("", 13)) as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(String.Format(PdfNamedAction.b("", 13), fileName));
        }
        return signedData;
    }

    /// <summary>
    /// Throws for a null or empty name and for a form with no fields. Each signature field's string
    /// entry is compared with the name, and the first match returns its signature dictionary,
    /// resolved through a reference when needed. No match gives null.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(String fileName)
    {
        if (fileName == null || fileName == "")
            throw new System.ArgumentException(PdfNamedAction.b("", 14));

        PdfFormWidget widget = (PdfFormWidget)Form;
        if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
            throw new System.ApplicationException(PdfNamedAction.b("", 14));

        for (int i = 0; i < widget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDict = field.Dictionary;
            if (fieldDict == null || fieldDict.GetValue(PdfNamedAction.b("", 14)) == null)
                continue;
            if ((fieldDict.GetValue(PdfNamedAction.b("", 14)) as PdfString).GetText() != fileName)
                continue;
            if (fieldDict.GetValue(PdfNamedAction.b("", 14)) is PdfReference)
                return (fieldDict.GetValue(PdfNamedAction.b("", 14)) as PdfReference).GetObject() as PdfDictionary;
            return fieldDict.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// The first pass checks every start/length pair against the stream length and against the
    /// running total before anything is allocated. An odd trailing item is ignored by the integer
    /// division, so 5 items give 2 pairs.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        long streamLength = m_stream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
            int rangeLength = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            if (start < 0 || rangeLength < 0 || (long)start + rangeLength > streamLength)
                throw new PdfException("Signature byte range lies outside the document.");
            length += rangeLength;
            if (length > streamLength)
                throw new PdfException("Signature byte range lies outside the document.");
        }

        // Example: [0, 100, 200, 50] on a 300-byte copy passes both checks and yields a 150-byte
        // buffer. The first range fills offsets 0 to 99 and the second starts at offset 100.
        byte[] buffer = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            ReadFromDocument(buffer, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue());
            offset = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
        }
        return buffer;
    }

    /// <summary>
    /// Saves and restores the stream position, so reading a range does not move any caller's
    /// position.
    /// </summary>
    int ReadFromDocument(Byte[] buffer, int pos, int offset, int length)
    {
        long rpos = m_stream.Position;
        m_stream.Seek(pos, SeekOrigin.Begin);
        int read = m_stream.Read(buffer, offset, length);
        m_stream.Seek(rpos, SeekOrigin.Begin);
        return read;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Creates PdfAttachmentCollection
    /// </summary>
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        attachments = new PdfAttachmentCollection();
        this.Catalog.InitializeCatalog();
        this.Catalog.Names.AddAttachments(attachments);
        return attachments;
    }

    /// <summary>
    /// Creates PdfBookmarkCollection
    /// </summary>
    public PdfBookmarkCollection CreateBookmarkCollection()
    {
        bookmarks = new PdfBookmarkCollection();
        this.Catalog.SetProperty(PdfNamedAction.b("", 7), new PdfReference(this.bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// A form is created only when there is at least one field and none exists yet, so an empty
    /// list changes nothing. Fields are added to the target page in list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
    {
        int n, count;
        PdfField field;
        if (fields.Count > 0 && this.Form == null)
            this.EnsureFormWidget();
        n = 0;
        count = fields.Count;
        while (n < count)
        {
            field = fields[n];
            this.Form.Fields.Add(field, page);
            ++n;
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase source,
                                              List<PdfArray> removedAnnotations)
    {
        return this.Pages.Add(doc, source, removedAnnotations);
    }

    /// <summary>
    /// Gets the file information about this PDF document.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        if (this.documentInformation == null)
        {
            PdfDictionary trailer = CrossTable.GetTrailer();
            PdfDictionary info = CrossReferenceTable.Dereference(trailer.GetValue(PdfNamedAction.b("", 19))) as PdfDictionary;
            if (info == null)
                this.documentInformation = base.DocumentInformation;
            else
                this.documentInformation = new PdfDocumentInformation(info, this.Catalog);
        }
        return this.documentInformation;
    }

    /// <summary>
    /// Makes sure a form exists by calling EnsureFormWidget when Form is not a PdfFormWidget, then
    /// returns Form.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
        {
            EnsureFormWidget();
        }
        return Form;
    }

    /// <summary>
    /// Dereferences a catalog entry and returns it as a dictionary, or null when the entry is
    /// missing or is not a dictionary. GetInteractiveForm treats a non-null result as the existing
    /// form dictionary.
    /// </summary>
    internal PdfDictionary GetOrCreatePagesTree()
    {
        PdfTrailer catalog = Catalog;
        PdfDictionary formDictionary = CrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 13))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.b("", 13)))
            fields = formDictionary.GetValue(PdfNamedAction.b("", 13)) as PdfArray;
        if (catalog.ContainsKey(PdfNamedAction.b("", 13)) && fields.GetCount() == 0)
            formDictionary = CrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 13))) as PdfDictionary;
        return formDictionary;
    }

    /// <summary>
    /// Returns null when the catalog lacks the entry or it does not resolve to a dictionary, which
    /// leads GetAttachments to create a new collection.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfTrailer catalog = Catalog;
        return CrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 3))) as PdfDictionary;
    }

    /// <summary>
    /// Clears all resources used by this document.
    /// </summary>
    public override void Dispose2()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// m_disposed makes repeated calls do nothing. Page renderers are disposed only on explicit
    /// disposal, not from the finalizer. m_stream is closed only for documents that own it, and the
    /// caches are dropped so they are rebuilt if the object is touched again.
    /// </summary>
    void Dispose(bool disposing)
    {
        if (this.m_disposed)
            return;
        this.m_disposed = true;

        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderer renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
                page = null;
            }
        }

        if (this.fromfile && m_stream != null)
        {
            m_stream.Close();
            m_stream.Dispose();
        }

        if (modifiedStream != null)
        {
            modifiedStream.Close();
            modifiedStream = null;
        }

        m_stream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Closes the Document.
    /// </summary>
    public override void Close(bool completing)
    {
        m_sections = null;
        base.Close(completing);
        this.Dispose();
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }
    #endregion

    #region Loading
    /// <summary>
    /// Requires a readable and seekable stream. The cross-reference table comes first, merged with
    /// object-stream entries when its references are incomplete. Security is initialised from that
    /// table, and the encryptor is installed before the catalog is loaded. Document information
    /// needs both the encrypted flag and the catalog, and version detection reads the catalog.
    /// </summary>
    void Init(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));

        m_stream = stream;
        PdfXrefSection xrefSection = new PdfXrefSection();
        SetXrefSection(xrefSection);
        m_sections = new PdfSectionCollection(this);
        CrossReferenceTable crossTable = new CrossReferenceTable(stream, this);
        if (!crossTable.GetReferences().IsComplete)
        {
            ObjectStreamParser parser = new ObjectStreamParser(stream, crossTable.GetReferences());
            Dictionary<long, XrefEntry> entries = parser.Parse();
            crossTable.GetReferences().Merge(entries, crossTable);
        }

        SetCrossTable(crossTable);
        encrypted = InitializeSecurity();
        SetCatalog(LoadCatalog());
        LoadDocumentInformation();
        LoadFileVersion();
        LoadTaggedPdf();
    }

    /// <summary>
    /// FileStructure.TaggedPdf is set only when the catalog holds a dictionary with the flag key.
    /// Otherwise it keeps its current value.
    /// </summary>
    void LoadTaggedPdf()
    {
        PdfDictionary markInfo = CrossTable.GetCatalog().GetValue(PdfNamedAction.b("", 3)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 3)))
        {
            PdfBoolean marked = markInfo.GetValue(PdfNamedAction.b("", 3)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// FileStructure.LoadFile is true only while the version is read with parse true, which is the
    /// only mode that may turn IncrementalUpdate off.
    /// </summary>
    void LoadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = GetPdfVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Returns 1.5 when the header prefix is missing, when no second line follows it, or when the
    /// text is not one of the eight known strings. A catalog version entry replaces the header
    /// value when string.Compare ranks the header value lower. Index 2 turns incremental update off
    /// only when parse is true.
    /// </summary>
    PdfVersion GetPdfVersion(bool parse)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(m_stream);
        reader.Seek(0L);
        string docVersion = reader.ReadLine();
        string strversionInComparison = string.Empty;

        if (this.Catalog != null && this.Catalog.ContainsKey(PdfNamedAction.b("", 12)))
        {
            PdfObject versionObject = this.Catalog.GetValue(PdfNamedAction.b("", 12));
            if (versionObject is PdfReference)
                versionObject = (versionObject as PdfReference).GetObject();
            strversionInComparison = string.Concat(PdfNamedAction.b("", 12), (versionObject as PdfNameObject).GetName());
        }

        if (!docVersion.StartsWith(PdfNamedAction.b("", 12)))
            return version;
        docVersion = reader.ReadLine();
        if (docVersion == null)
            return version;

        if (strversionInComparison != string.Empty && string.Compare(docVersion, strversionInComparison) < 0)
            docVersion = strversionInComparison;

        // The lookup table is static and shared by all instances. It is built on the first call
        // and reused afterwards.
        if (PdfVersionTable.Versions == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(8);
            versions.Add(PdfNamedAction.b("", 12), 0);
            versions.Add(PdfNamedAction.b("", 12), 1);
            versions.Add(PdfNamedAction.b("", 12), 2);
            versions.Add(PdfNamedAction.b("", 12), 3);
            versions.Add(PdfNamedAction.b("", 12), 4);
            versions.Add(PdfNamedAction.b("", 12), 5);
            versions.Add(PdfNamedAction.b("", 12), 6);
            versions.Add(PdfNamedAction.b("", 12), 7);
            PdfVersionTable.Versions = versions;
        }

        int index;
        if (!PdfVersionTable.Versions.TryGetValue(docVersion, out index))
            return version;

        switch (index)
        {
            case 0:
                version = PdfVersion.Version1_0;
                break;

            case 1:
                version = PdfVersion.Version1_1;
                break;

            case 2:
                version = PdfVersion.Version1_2;
                if (parse)
                    FileStructure.IncrementalUpdate = false;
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

    /// <summary>
    /// Wraps the raw catalog dictionary in a PdfTrailer and registers the wrapper in its place
    /// through PdfObjects.ReplaceObject, then marks the document as modified if CheckPermissions
    /// finds the keys it looks for.
    /// </summary>
    PdfTrailer LoadCatalog()
    {
        PdfTrailer catalog = new PdfTrailer(this, CrossTable.GetCatalog());
        PdfObjects.ReplaceObject(CrossTable.GetCatalog(), catalog);
        CheckPermissions(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets isModified when a catalog entry, inline or referenced, holds any of the checked keys.
    /// The second block runs only when the first did not already set the flag. The flag is never
    /// cleared here.
    /// </summary>
    void CheckPermissions(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.b("", 14)))
        {
            if (catalog.GetValue(PdfNamedAction.b("", 14)) is PdfReference)
            {
                PdfReference reference = catalog.GetValue(PdfNamedAction.b("", 14)) as PdfReference;
                PdfDictionary permissions = reference.GetObject() as PdfDictionary;
                if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 14)))
                    SetIsModified(true);
            }
            else if (catalog.GetValue(PdfNamedAction.b("", 14)) is PdfDictionary)
            {
                PdfDictionary permissions = catalog.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
                if (permissions.ContainsKey(PdfNamedAction.b("", 14)) || permissions.ContainsKey(PdfNamedAction.b("", 14)))
                    SetIsModified(true);
            }
        }

        if (GetIsModified() || !catalog.ContainsKey(PdfNamedAction.b("", 14)))
            return;

        if (catalog.GetValue(PdfNamedAction.b("", 14)) is PdfReference)
        {
            PdfReference reference = catalog.GetValue(PdfNamedAction.b("", 14)) as PdfReference;
            PdfDictionary entries = reference.GetObject() as PdfDictionary;
            if (entries != null && (entries.ContainsKey(PdfNamedAction.b("", 14)) || entries.ContainsKey(PdfNamedAction.b("", 14))))
                SetIsModified(true);
        }
        else if (catalog.GetValue(PdfNamedAction.b("", 14)) is PdfDictionary)
        {
            PdfDictionary entries = catalog.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
            if (entries.ContainsKey(PdfNamedAction.b("", 14)) || entries.ContainsKey(PdfNamedAction.b("", 14)))
                SetIsModified(true);
        }
    }

    /// <summary>
    /// A referenced info dictionary is dereferenced. A direct one is wrapped in a new reference and
    /// registered in the object collection. For encrypted documents with XMP metadata, each
    /// existing info entry is overwritten by a non-empty, differing XMP value. The result is
    /// wrapped in PdfDocumentInformation and swapped in for the raw dictionary.
    /// </summary>
    void LoadDocumentInformation()
    {
        PdfDictionary info = null;
        PdfObject infoObject = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 0));
        if (infoObject != null)
        {
            if (infoObject is PdfReference)
            {
                info = CrossReferenceTable.Dereference(infoObject) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoObject);
                info = CrossReferenceTable.Dereference(reference) as PdfDictionary;
                if (info != null)
                    CrossTable.GetObjectCollection().Register(info);
            }
        }

        if (info != null && encrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            // Entries are only overwritten, never added: each rule first requires that the info
            // dictionary already contains the key.
            if (info.ContainsKey(PdfNamedAction.b("", 0)) && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetText())
                info.SetValue(PdfNamedAction.b("", 0), new PdfString(metadata.PDFSchema.GetProducer()));

            if (info.ContainsKey(PdfNamedAction.b("", 0)) && metadata.DublinCoreSchema.GetCreator().GetValues() != null
                && metadata.DublinCoreSchema.GetCreator().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetValues()[0] != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetText())
                info.SetValue(PdfNamedAction.b("", 0), new PdfString(metadata.DublinCoreSchema.GetCreator().GetValues()[0]));

            if (info.ContainsKey(PdfNamedAction.b("", 0)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultValue() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultValue() != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetText())
                info.SetValue(PdfNamedAction.b("", 0), new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultValue()));

            if (info.ContainsKey(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetText())
                info.SetValue(PdfNamedAction.b("", 0), new PdfString(metadata.BasicSchema.GetCreatorTool()));

            if (info.ContainsKey(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null)
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                // Dates are written with a fixed format string, while the comparison uses the
                // default ToString text.
                if (createDate.ToString() != string.Empty
                    && createDate.ToString() != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetText())
                    info.SetValue(PdfNamedAction.b("", 0), new PdfString(createDate.ToString(PdfNamedAction.b("", 0))));
            }

            if (info.ContainsKey(PdfNamedAction.b("", 0)) && metadata.BasicSchema != null)
            {
                DateTime modDate = metadata.BasicSchema.GetModifyDate();
                if (modDate.ToString() != string.Empty
                    && modDate.ToString() != (info.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetText())
                    info.SetValue(PdfNamedAction.b("", 0), new PdfString(modDate.ToString(PdfNamedAction.b("", 0))));
            }
        }

        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReplaceObject(info, ((IPdfElement)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// An unencrypted document returns false without touching the password. Otherwise a null
    /// password becomes an empty string. The trailer's ID array must exist, and its first string is
    /// the document ID passed to Authenticate. Authentication failure throws PdfDocumentException.
    /// On success the encryptor is installed on both the document's security and the cross table.
    /// </summary>
    bool InitializeSecurity()
    {
        bool isEncrypted = false;
        PdfDictionary trailerDictionary = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        if (encryptDictionary == null)
            return isEncrypted;

        if (password == null)
            password = string.Empty;

        PdfObject idObject = trailerDictionary.GetValue(PdfNamedAction.b("", 3));
        if (idObject == null)
            throw new PdfDocumentException(PdfNamedAction.b("", 3));

        PdfArray id = idObject as PdfArray;
        PdfString documentId = id.GetItem(0) as PdfString;
        isEncrypted = true;
        PdfEncryptionHandler security = new PdfEncryptionHandler();
        if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 3)))
            security.SetEncryptMetadata((encryptDictionary.GetValue(PdfNamedAction.b("", 3)) as PdfBoolean).GetValue());
        security.ReadDictionary(encryptDictionary);
        if (!security.Authenticate(password, documentId))
            throw new PdfDocumentException(PdfNamedAction.b("", 3));

        // SetEncrypt(false) is called on the encrypt dictionary before the handler is put into
        // use.
        encryptDictionary.SetEncrypt(false);
        PdfSecurity pdfSecurity = new PdfSecurity();
        pdfSecurity.Encryptor = security;
        SetSecurity(pdfSecurity);
        CrossTable.SetEncryptor(security);
        security.SetEnabled(isEncrypted);
        return isEncrypted;
    }
    #endregion
}
