/*
 * Opens an existing PDF from a file path, a byte array or a stream, and saves it back. Every
 * constructor ends in Load, which builds a trailer, a section collection and a cross-reference
 * table over the stream. It then reads encryption, builds the catalog, copies the information
 * dictionary, and reads the version and mark info, in that order. Getters for attachments, form,
 * bookmarks and document information wrap catalog or trailer entries on first use and cache them
 * in fields. Save either appends new objects after the original bytes or writes a whole file
 * through a temporary cross-reference table. Dispose closes the stream only when this object
 * opened it.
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
///  Represents the PDF document.
/// </summary>
internal class PdfDocumentImpl : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Document stream
    /// </summary>
    private Stream m_stream;

    /// <summary>
    /// Scratch target for the first Save call in SaveToFile; that call runs BeginSave and
    /// WriteDocument before anything is written to m_stream.
    /// </summary>
    private MemoryStream m_saveBuffer = new MemoryStream();

    /// <summary>
    /// Input file
    /// </summary>
    private string m_filename;

    /// <summary>
    /// Read by ReadSecurity during Load, so the (Stream, string) constructor assigns it before
    /// calling Load; a null value becomes the empty string when an enabled encrypt dictionary is
    /// found.
    /// </summary>
    private string m_filePassword;

    /// <summary>
    /// Exposed through GetTitle and SetTitle; the password-taking path and byte-array constructors
    /// assign it the password they were given.
    /// </summary>
    private string m_title;

    /// <summary>
    /// True only for the path and byte-array constructors, and set after Load has returned; Dispose
    /// closes m_stream only when it is true.
    /// </summary>
    private bool m_ownsStream;

    /// <summary>
    /// Set on the first Dispose call so that later calls, including the finalizer's, return at
    /// once.
    /// </summary>
    private bool m_isDisposed;

    /// <summary>
    /// Result of ReadSecurity; Save compares it with Security.Enabled to decide whether an
    /// incremental write is still possible.
    /// </summary>
    private bool m_isEncryptedDocument;

    /// <summary>
    /// Set to true by CheckFormDictionary when the catalog's form dictionary contains either of the
    /// two keys it checks.
    /// </summary>
    private bool m_hasChanges;

    /// <summary>
    /// Set by SetPageNumber; while it is true, every WriteDocument call rebuilds the page-label
    /// tree from m_pageNumbers.
    /// </summary>
    private bool m_alreadyChanged;

    /// <summary>
    /// Document page Number
    /// </summary>
    private PdfPageNumber m_pageNumber;

    /// <summary>
    /// One entry per SetPageNumber call, read by position in RebuildPageNumbers, where entry i
    /// labels kid i of the page tree root.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;

    /// <summary>
    /// Cache filled by GetAttachments or replaced by CreateAttachments; stays null while the
    /// catalog has no names dictionary.
    /// </summary>
    private PdfAttachmentCollection m_attachments;

    /// <summary>
    /// Holds only CMYK, RGB or GrayScale, because SetColorSpace turns any other value into RGB.
    /// </summary>
    private PdfColorSpace m_userColorSpace;

    /// <summary>
    /// Cache for the form wrapper, filled by GetInteractiveForm from an existing dictionary or by
    /// InitializeForm with an empty form.
    /// </summary>
    private PdfFormWidget m_acroForm;

    /// <summary>
    /// Cache filled by GetBookmarks or CreateBookmarks; Dispose clears it.
    /// </summary>
    private PdfBookmarkCollection m_bookMarks;

    /// <summary>
    /// None means not yet determined, so GetConformanceLevel scans the document again on every call
    /// until it finds a level.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;

    /// <summary>
    /// Filled during Load by UpdateDocumentInformation, or later on demand by
    /// GetDocumentInformation.
    /// </summary>
    private PdfDocumentInformation m_doumentInformation;

    #endregion

    #region Ctor

    /// <summary>
    /// The file opened by ReadFile passes through the Stream constructor, which copies it into
    /// memory without trailing zero bytes and disposes the file stream; m_filename later lets
    /// SaveToFile copy the result back to this path.
    /// </summary>
    public PdfDocumentImpl(string filename)
        : this(ReadFile(filename))
    {
        m_ownsStream = true;
        m_filename = filename;
    }

    /// <summary>
    /// Unlike the path-only constructor, this chain goes through the (Stream, string) constructor,
    /// so the opened file stream is loaded as is, without trimming.
    /// </summary>
    public PdfDocumentImpl(string filename, string password)
        : this(ReadFile(filename), password)
    {
        m_ownsStream = true;
        SetTitle(password);
        m_filename = filename;
    }

    /// <summary>
    /// The array is wrapped by ReadFile and then copied and trimmed by the Stream constructor, so
    /// later changes to the caller's array do not reach the loaded document.
    /// </summary>
    public PdfDocumentImpl(byte[] buffer)
        : this(ReadFile(buffer))
    {
        m_ownsStream = true;
    }

    public PdfDocumentImpl(byte[] buffer, string password)
        : this(ReadFile(buffer), password)
    {
        SetTitle(password);
        m_ownsStream = true;
    }

    /// <summary>
    /// Loads a trimmed in-memory copy rather than the caller's stream, which RemoveNull disposes;
    /// m_ownsStream stays false, yet the copy is what m_stream holds.
    /// </summary>
    public PdfDocumentImpl(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        Stream data = RemoveNull(stream);
        Load(data);
    }

    /// <summary>
    /// Loads the caller's stream directly, so it must be readable and seekable; the password is
    /// stored first because Load reads it through ReadSecurity.
    /// </summary>
    public PdfDocumentImpl(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        m_filePassword = password;
        Load(stream);
    }

    /// <summary>
    /// Dispose(bool) does not look at its argument, so finalization also closes an owned stream.
    /// </summary>
    ~PdfDocumentImpl()
    {
        Dispose(false);
    }

    #endregion

    #region Properties

    internal bool GetHasChanges()
    {
        return m_hasChanges;
    }

    internal void SetHasChanges(bool value)
    {
        m_hasChanges = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return m_pageNumber;
    }

    /// <summary>
    /// Does not change m_pageNumber; each call appends one label, and the order of calls decides
    /// which page-tree kid each label applies to at the next save.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (m_pageNumbers == null)
            m_pageNumbers = new PdfPageNumberCollection();
        m_alreadyChanged = true;
        m_pageNumbers.Add(value);
    }

    internal string GetTitle()
    {
        return m_title;
    }

    internal void SetTitle(string value)
    {
        m_title = value;
    }

    /// <summary>
    /// Returns null while the catalog has no names dictionary, and a later call then tries again;
    /// once built, the collection is also registered on the catalog so saving includes it.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        if (m_attachments == null)
        {
            DictionaryObject dict = GetNamesDictionary();
            if (dict != null)
            {
                m_attachments = new PdfAttachmentCollection(dict, CrossTable);
                Catalog.SetAttachments(m_attachments);
            }
        }
        return m_attachments;
    }

    /// <summary>
    /// Anything outside the three supported spaces reads back as RGB, so callers always get a
    /// usable value.
    /// </summary>
    public override PdfColorSpace GetColorSpace()
    {
        switch (m_userColorSpace)
        {
            case PdfColorSpace.CMYK:
            case PdfColorSpace.RGB:
            case PdfColorSpace.GrayScale:
                return m_userColorSpace;
            default:
                return PdfColorSpace.RGB;
        }
    }

    public override void SetColorSpace(PdfColorSpace value)
    {
        switch (value)
        {
            case PdfColorSpace.CMYK:
            case PdfColorSpace.RGB:
            case PdfColorSpace.GrayScale:
                m_userColorSpace = value;
                break;
            default:
                m_userColorSpace = PdfColorSpace.RGB;
                break;
        }
    }

    /// <summary>
    /// Only on the call that first wraps the dictionary, and unless field loading is suppressed,
    /// every page that is a PdfPageWidget gets BeginSave. The pages are reached through the
    /// document owning the form's cross-reference table.
    /// </summary>
    public override PdfForm GetInteractiveForm()
    {
        if (m_acroForm == null)
        {
            DictionaryObject dict = GetAcroFormDictionary();
            if (dict != null)
            {
                m_acroForm = new PdfFormWidget(dict, CrossTable);
                Catalog.SetForm(m_acroForm);

                if (!PdfPageBase.SuppressFieldLoading)
                {
                    //For all pages check PdfPageWidget
                    for (int i = 0; i < (m_acroForm.CrossTable.GetDocument() as PdfDocumentImpl).Pages.Count; i++)
                    {
                        if ((m_acroForm.CrossTable.GetDocument() as PdfDocumentImpl).Pages[i] is PdfPageWidget)
                        {
                            ((PdfPageWidget)(m_acroForm.CrossTable.GetDocument() as PdfDocumentImpl).Pages[i]).BeginSave();
                        }
                    }
                }
            }
        }
        return m_acroForm;
    }

    /// <summary>
    /// An existing outline entry is dereferenced, wrapped and initialized once; without one, a new
    /// empty collection is created and registered in the catalog, so the first call may add an
    /// entry to the document.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        if (Catalog.ContainsKey(PdfNamedAction.b("", 18)) && m_bookMarks == null)
        {
            DictionaryObject dict = XrefTable.Dereference(Catalog.GetItem(PdfNamedAction.b("", 18))) as DictionaryObject;
            m_bookMarks = new PdfBookmarkCollection(dict, CrossTable);
            m_bookMarks.Initialize();
            return m_bookMarks;
        }

        if (m_bookMarks == null)
        {
            m_bookMarks = CreateBookmarks();
        }
        return m_bookMarks;
    }

    /// <summary>
    /// Output intents are checked first: one subtype match gives Pdf_A1B, and a second match plus
    /// an information entry gives Pdf_X1A2001. The XMP identification then decides Pdf_A1B or None.
    /// </summary>
    public override PdfConformanceLevel GetConformanceLevel()
    {
        if (m_conformanceLevel != PdfConformanceLevel.None)
            return m_conformanceLevel;

        ArrayObject outputIntents = Catalog.GetItem(PdfNamedAction.b("", 14)) as ArrayObject;
        if (outputIntents != null)
        {
            for (int i = 0; i < outputIntents.GetCount(); i++)
            {
                DictionaryObject intent = outputIntents.GetItem(i) as DictionaryObject;
                if (intent == null)
                    continue;

                ScalarValue subtype = intent.GetItem(PdfNamedAction.b("", 14)) as ScalarValue;
                if (subtype.GetValue() == PdfNamedAction.b("", 14))
                {
                    m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }

                if (subtype.GetValue() == PdfNamedAction.b("", 14)
                    && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 14)))
                {
                    NameValue value = DocumentInformation.Dictionary.GetItem(PdfNamedAction.b("", 14)) as NameValue;
                    if (value.GetValue() == PdfNamedAction.b("", 14))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // For example, when an output intent gave Pdf_X1A2001 this test is false and that level is
        // returned without looking at XMP; a Pdf_A1B from output intents is kept only if XMP also
        // matches.
        if (outputIntents == null | m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string pdfaidStr = PdfNamedAction.b("", 14);
            string partStr = PdfNamedAction.b("", 14);
            XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;

            bool hasAid = false;
            // Only grandchildren of the xmpmeta element are inspected, matching either attribute
            // values or child elements with the same two names.
            foreach (XmlNode xNode in root.ChildNodes)
            {
                foreach (XmlNode cNode in xNode.ChildNodes)
                {
                    XmlAttribute ta = cNode.Attributes[pdfaidStr];
                    XmlAttribute tb = cNode.Attributes[partStr];
                    if (ta != null && tb != null
                        && ta.Value == PdfNamedAction.b("", 14)
                        && tb.Value == PdfNamedAction.b("", 14))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        hasAid = true;
                        break;
                    }

                    if (cNode.InnerXml.Contains(PdfNamedAction.b("", 14))
                        && cNode[pdfaidStr].InnerText == PdfNamedAction.b("", 14)
                        && cNode[partStr].InnerText == PdfNamedAction.b("", 14))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        hasAid = true;
                        break;
                    }
                }

                if (hasAid)
                    break;
            }

            if (!hasAid)
            {
                m_conformanceLevel = PdfConformanceLevel.None;
            }
        }

        return m_conformanceLevel;
    }

    /// <summary>
    /// Uses the trailer's information entry when it resolves to a dictionary, and otherwise falls
    /// back to the base class object; the result is cached either way.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        if (m_doumentInformation == null)
        {
            DictionaryObject trailer = CrossTable.GetTrailer();
            DictionaryObject dictionary = XrefTable.Dereference(trailer.GetItem(PdfNamedAction.b("", 1))) as DictionaryObject;
            if (dictionary == null)
                m_doumentInformation = base.DocumentInformation;
            else
                m_doumentInformation = new PdfDocumentInformation(dictionary, Catalog);
        }
        return m_doumentInformation;
    }

    internal override bool GetIsEncrypted()
    {
        return m_isEncryptedDocument;
    }

    #endregion

    #region Interface implementations

    /// <summary>
    /// Finalization is suppressed because the same cleanup has just run.
    /// </summary>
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
    /// Closes all streams
    /// and frees resources.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (m_isDisposed)
            return;

        m_isDisposed = true;
        if (m_ownsStream)
        {
            m_stream.Close();
        }
        m_stream = null;
        m_acroForm = null;
        MPages = null;
        m_bookMarks = null;
    }

    /// <summary>
    /// Closes the file and all disposable resources associated with it.
    /// </summary>
    /// <param name="completely">in true - Every object will be disposed, otherwise only that allows multi-open. </param>
    public override void Close(bool completely)
    {
        m_sections = null;

        base.Close(completely);
        Dispose();
    }

    #endregion

    #region ICloneable Members
    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the stream, cross-reference table and cached
    /// wrappers, and disposing either copy can close the shared stream.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }
    #endregion

    #region Static members

    /// <summary>
    /// A read-only file is opened for reading only; otherwise read-write access is tried with
    /// readers allowed, and an IOException there, such as a file held open elsewhere, falls back to
    /// read-only.
    /// </summary>
    private static Stream ReadFile(string path)
    {
        if (path == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));

        if (!File.Exists(path))
            throw new ArgumentException(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11));

        FileInfo fl = new FileInfo(path);
        bool isReadOnly = (fl.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
            return fl.OpenRead();

        FileStream fs;
        try
        {
            fs = fl.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            fs = fl.OpenRead();
        }

        return fs;
    }

    /// <summary>
    /// Reads the PDF document from byte array.
    /// </summary>
    /// <param name="buffer">Byte array.</param>
    /// <returns>Steam.</returns>
    /// <exception cref="ArgumentNullException"></exception>
    private static Stream ReadFile(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        // MemoryStream wraps the caller's array without copying it.
        return new MemoryStream(buffer);
    }

    #endregion

    /// <summary>
    /// Saves document to file.
    /// </summary>
    public void SaveToFile()
    {
        Save(m_saveBuffer);
        if (!m_stream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 8));

        using (PdfWriter writer = new PdfWriter(m_stream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                WriteDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(m_stream);
            }

            if (!string.IsNullOrEmpty(m_filename))
            {
                // FileMode.Open needs the file to still exist; the stream's full length is read in
                // one call and written from the start of the file.
                using (FileStream outputFileStream = new FileStream(m_filename, FileMode.Open, FileAccess.Write))
                {
                    int streamLength = (int)m_stream.Length;
                    m_stream.Position = 0L;
                    byte[] fileData = new byte[streamLength];
                    m_stream.Read(fileData, 0, streamLength);
                    outputFileStream.Write(fileData, 0, streamLength);
                    outputFileStream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists; otherwise the new form is both referenced from the
    /// catalog and set as the catalog's form object.
    /// </summary>
    public void InitializeForm()
    {
        if (m_acroForm == null)
        {
            m_acroForm = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 10), new PdfReference(m_acroForm));
            Catalog.SetForm(m_acroForm);
        }
    }

    /// <summary>
    /// Creates the attachment collection for pdf document.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.AddNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Creates the bookmark collection for pdf document.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookMarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 6), new PdfReference(m_bookMarks));
        return m_bookMarks;
    }

    /// <summary>
    /// Saves the document into the target file or stream.
    /// </summary>
    /// <param name="stream">Target</param>
    public override void Save(Stream stream)
    {
        XrefTable crossTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            BeginSave();

            if (Security.Enabled == m_isEncryptedDocument
                && (!m_isEncryptedDocument || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate)
            {
                // The original bytes go first, so the objects written next form an appended
                // update.
                WriteDocumentStream(writer);
                WriteDocument(writer);
            }
            else
            {
                crossTable = CrossTable;
                // The full rewrite uses a new cross-reference table over the same stream and
                // encrypt dictionary; the finally block restores the original, so the loaded
                // document keeps its table even if writing throws.
                base.SetCrossTable(new XrefTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.SetCrossTable(crossTable);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to add; fields are inserted in list
    /// order under parent.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase parent, List<PdfField> fieldList)
    {
        if (fieldList.Count > 0 && Form == null)
        {
            InitializeForm();
        }

        for (int j = 0, count = fieldList.Count; j < count; j++)
        {
            PdfField field = fieldList[j];
            Form.Fields.insert(field, parent);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase parent, List<ArrayObject> pages)
    {
        return Pages.ClonePage(doc, parent, pages);
    }

    /// <summary>
    /// Ensures a form object exists before it is returned, creating an empty one when Form is not a
    /// PdfFormWidget.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget widget = Form as PdfFormWidget;
        if (widget == null)
        {
            InitializeForm();
        }
        return Form;
    }

    /// <summary>
    /// Builds a new number array in the labels dictionary from pairs of starting page index and
    /// label, one pair per kid of the page tree root. For example, kids with 3 and 2 entries
    /// produce 0, label0, 3, label1; a missing label becomes a default PdfPageNumber.
    /// </summary>
    internal void RebuildPageNumbers()
    {
        DictionaryObject labels = Catalog.GetItem(PdfNamedAction.b("", 12)) as DictionaryObject;
        if (labels == null)
        {
            labels = new DictionaryObject();
            Catalog.SetItem(PdfNamedAction.b("", 12), labels);
        }

        ArrayObject numbers = new ArrayObject();
        labels.SetItem(PdfNamedAction.b("", 12), numbers);

        PdfObject pagesObject = Catalog.GetItem(PdfNamedAction.b("", 12));
        DictionaryObject pagesDictionary = CrossTable.GetObject(pagesObject) as DictionaryObject;
        ArrayObject kids = pagesDictionary.GetItem(PdfNamedAction.b("", 12)) as ArrayObject;

        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pageNumber = m_pageNumbers[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }

            numbers.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            DictionaryObject kid = CrossTable.GetObject(kidReference) as DictionaryObject;
            ArrayObject kidPages = kid.GetItem(PdfNamedAction.b("", 12)) as ArrayObject;
            pageIndex += kidPages.GetCount();
            numbers.Add(((PdfWrapper)pageNumber).GetElement());
        }
    }

    #region Document loading

    /// <summary>
    /// Loads the specified stream.
    /// </summary>
    /// <param name="stream"></param>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }

        m_stream = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        XrefTable crossTable = new XrefTable(stream);
        crossTable.SetDocument(this);
        base.SetCrossTable(crossTable);
        m_isEncryptedDocument = ReadSecurity();
        base.SetCatalog(CreateCatalog());
        UpdateDocumentInformation();
        UpdateVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Copies the boolean in the root's mark-info dictionary into FileStructure.TaggedPdf; without
    /// that entry the current setting stays.
    /// </summary>
    private void ReadMarkInfo()
    {
        DictionaryObject markInfo = CrossTable.GetRoot().GetItem(PdfNamedAction.b("", 12)) as DictionaryObject;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 12)))
        {
            BooleanValue marked = markInfo.GetItem(PdfNamedAction.b("", 12)) as BooleanValue;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// Updates the information about document version.
    /// </summary>
    private void UpdateVersion()
    {
        StreamReader reader = new StreamReader(m_stream);
        reader.SetPosition(0L);
        string line = reader.ReadLine();
        if (!line.StartsWith(PdfNamedAction.b("", 17)))
            return;

        line = reader.ReadLine();
        if (line == null)
            return;

        switch (line)
        {
            case "1.4":
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case "1.0":
                FileStructure.Version = PdfVersion.Version1_0;
                break;
            case "1.1":
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case "1.2":
                FileStructure.Version = PdfVersion.Version1_2;
                FileStructure.IncrementalUpdate = false;
                break;
            case "1.3":
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case "1.5":
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case "1.6":
                FileStructure.Version = PdfVersion.Version1_6;
                break;
        }
    }

    /// <summary>
    /// The root dictionary is registered in PdfObjects with its wrapper, so later lookups of the
    /// root resolve to this catalog object.
    /// </summary>
    private ObjectCollection CreateCatalog()
    {
        ObjectCollection catalog = new ObjectCollection(this, CrossTable.GetRoot());
        PdfObjects.Add(CrossTable.GetRoot(), catalog);
        CheckFormDictionary(catalog);
        return catalog;
    }

    /// <summary>
    /// The form entry may be an indirect reference or a direct dictionary, and both forms are
    /// checked the same way.
    /// </summary>
    private void CheckFormDictionary(DictionaryObject catalog)
    {
        if (!catalog.ContainsKey(PdfNamedAction.b("", 18)))
            return;

        if (catalog.GetItem(PdfNamedAction.b("", 18)) is PdfReference)
        {
            PdfReference reference = catalog.GetItem(PdfNamedAction.b("", 18)) as PdfReference;
            DictionaryObject form = reference.GetObject() as DictionaryObject;
            if (form != null
                && (form.ContainsKey(PdfNamedAction.b("", 18)) || form.ContainsKey(PdfNamedAction.b("", 18))))
            {
                SetHasChanges(true);
            }
        }
        else if (catalog.GetItem(PdfNamedAction.b("", 18)) is DictionaryObject)
        {
            DictionaryObject form = catalog.GetItem(PdfNamedAction.b("", 18)) as DictionaryObject;
            if (form.ContainsKey(PdfNamedAction.b("", 18)) || form.ContainsKey(PdfNamedAction.b("", 18)))
            {
                SetHasChanges(true);
            }
        }
    }

    /// <summary>
    /// The trailer's information entry is wrapped in a reference and resolved. Only for an
    /// encrypted document with XMP metadata, each of six entries is overwritten with the XMP value
    /// when that value is present, non-empty and different; dates are written with the given format
    /// string.
    /// </summary>
    private void UpdateDocumentInformation()
    {
        DictionaryObject dictionary = null;
        PdfObject info = CrossTable.GetTrailer().GetItem(PdfNamedAction.b("", 0));
        if (info != null)
        {
            PdfReference reference = new PdfReference(info);
            dictionary = XrefTable.Dereference(reference) as DictionaryObject;
        }

        if (dictionary != null && m_isEncryptedDocument && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (dictionary.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (dictionary.GetItem(PdfNamedAction.b("", 0)) as NameValue).GetValue())
            {
                dictionary.SetItem(PdfNamedAction.b("", 0), new NameValue(metadata.PDFSchema.GetProducer()));
            }

            if (dictionary.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (dictionary.GetItem(PdfNamedAction.b("", 0)) as NameValue).GetValue())
            {
                dictionary.SetItem(PdfNamedAction.b("", 0), new NameValue(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
            }

            if (dictionary.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetText() != (dictionary.GetItem(PdfNamedAction.b("", 0)) as NameValue).GetValue())
            {
                dictionary.SetItem(PdfNamedAction.b("", 0), new NameValue(metadata.DublinCoreSchema.GetCreator().GetText()));
            }

            if (dictionary.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (dictionary.GetItem(PdfNamedAction.b("", 0)) as NameValue).GetValue())
            {
                dictionary.SetItem(PdfNamedAction.b("", 0), new NameValue(metadata.BasicSchema.GetCreatorTool()));
            }

            if (dictionary.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (dictionary.GetItem(PdfNamedAction.b("", 0)) as NameValue).GetValue())
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                dictionary.SetItem(PdfNamedAction.b("", 0), new NameValue(createDate.ToString(PdfNamedAction.b("", 0))));
            }

            if (dictionary.ContainsKey(PdfNamedAction.b("", 0))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (dictionary.GetItem(PdfNamedAction.b("", 0)) as NameValue).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                dictionary.SetItem(PdfNamedAction.b("", 0), new NameValue(modifyDate.ToString(PdfNamedAction.b("", 0))));
            }
        }

        // The information dictionary is registered in PdfObjects with the new wrapper's element,
        // so saving writes the wrapper's content.
        if (dictionary != null)
        {
            m_doumentInformation = new PdfDocumentInformation(dictionary, Catalog);
            PdfObjects.Add(dictionary, ((PdfWrapper)m_doumentInformation).GetElement());
        }
    }

    /// <summary>
    /// A boolean entry in the encrypt dictionary can turn encryption off. Otherwise a missing
    /// password is tried as the empty string, the trailer must have an ID array, and its first
    /// element feeds the password check; true is returned only when an enabled encrypt dictionary
    /// accepted the password.
    /// </summary>
    private bool ReadSecurity()
    {
        bool encrypted = false;
        DictionaryObject trailer = CrossTable.GetTrailer();
        DictionaryObject encryptDictionary = CrossTable.GetEncryptDictionary();
        bool enabled = true;

        if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfNamedAction.b("", 10)))
        {
            enabled = (encryptDictionary.GetItem(PdfNamedAction.b("", 10)) as BooleanValue).GetValue();
        }

        if (encryptDictionary != null && enabled)
        {
            if (m_filePassword == null)
            {
                m_filePassword = string.Empty;
            }

            PdfObject id = trailer.GetItem(PdfNamedAction.b("", 10));
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 10));
            }

            ArrayObject idArray = id as ArrayObject;
            NameValue firstId = idArray.GetItem(0) as NameValue;
            encrypted = true;
            Encryptor encryptor = new Encryptor();
            encryptor.Initialize(encryptDictionary);
            if (!encryptor.CheckPassword(m_filePassword, firstId))
            {
                // The document is closed before the exception is thrown.
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 10));
            }

            // The encrypt dictionary is not itself encrypted; the encryptor goes to the security
            // object and the cross-reference table, which decrypts objects read later.
            encryptDictionary.SetEncrypt(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }

        return encrypted;
    }

    #endregion

    #region Catalog Info

    /// <summary>
    /// Null when the catalog has no such entry or it does not resolve to a dictionary.
    /// </summary>
    private DictionaryObject GetAcroFormDictionary()
    {
        ObjectCollection catalog = Catalog;
        return XrefTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 7))) as DictionaryObject;
    }

    /// <summary>
    /// Null when the catalog has no such entry or it does not resolve to a dictionary.
    /// </summary>
    private DictionaryObject GetNamesDictionary()
    {
        ObjectCollection catalog = Catalog;
        return XrefTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 6))) as DictionaryObject;
    }

    #endregion

    /// <summary>
    /// Page labels are rebuilt before the cross-reference table writes its objects, so they are
    /// included; the section writer is installed only after that write.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (m_alreadyChanged)
        {
            RebuildPageNumbers();
        }
        CrossTable.Save(writer);
        SectionWriter sectionWriter = new SectionWriter(writer);
        base.SetSectionWriter(sectionWriter);
    }

    /// <summary>
    /// Copies the whole original stream into the writer with a single Read call from position zero.
    /// </summary>
    private void WriteDocumentStream(PdfWriter writer)
    {
        long streamLength = m_stream.Length;
        byte[] array = new byte[streamLength];
        m_stream.Position = 0L;
        m_stream.Read(array, 0, (int)streamLength);
        writer.Write(array);
    }

    /// <summary>
    /// Reads the whole stream and keeps bytes up to the last non-zero byte; for example, 10 bytes
    /// ending in three zeros give a 7-byte copy. The input stream is disposed and the copy is
    /// returned in a new MemoryStream.
    /// </summary>
    private Stream RemoveNull(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int stop = data.Length - 1;

        while (data[stop] == 0)
            stop--;

        byte[] trimmed = new byte[stop + 1];
        Array.Copy(data, trimmed, stop + 1);

        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        return result;
    }
}
