/*
 * Loads an existing PDF from a path, a byte array or a stream and writes it back out either by
 * appending to the original bytes or by rewriting the whole file. Every constructor copies its
 * input through TrimTrailingZeros into an in-memory stream and hands that copy to Load. Load reads
 * the cross-reference table, encryption, catalog, document information, version and mark info in
 * that order. Forms, bookmarks, attachments and viewer preferences are built lazily on first
 * request and cached in fields. The signature methods find signature fields in the form and check
 * the signed byte ranges against the in-memory copy. The finalizer and Dispose2 both release
 * resources through ReleaseResources, which a flag limits to a single run.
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
using LanvoDex.Xmp;

/// <summary>
/// Represents a loaded .pdf document.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Passed by ref to Security.ReadEncryption in Load, so that call can replace the value; set
    /// before Load by the password constructors.
    /// </summary>
    private string openPassword;
    /// <summary>
    /// The trimmed in-memory copy created by TrimTrailingZeros, not the caller's stream; it
    /// supplies the original bytes for incremental saves, the header for GetVersion and the signed
    /// ranges for signature checks.
    /// </summary>
    private Stream data;
    /// <summary>
    /// Captured once in Load from ReadEncryption; Save and SaveToFile compare it with
    /// Security.Enabled to decide whether an incremental save is possible.
    /// </summary>
    private bool encrypted;
    /// <summary>
    /// Created lazily by GetOrCreateForm, ImportPageFields or EnsureForm, and cleared by
    /// ReleaseResources.
    /// </summary>
    private PdfFormWidget form;
    /// <summary>
    /// Set before the page scan so GetOrCreateForm calls ImportPageFields at most once, even when
    /// that scan finds no fields.
    /// </summary>
    private bool formImported;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// ReleaseResources closes data only when this flag is set.
    /// </summary>
    private bool ownsData;
    /// <summary>
    /// Set at the start of ReleaseResources so a second call from Dispose2 or the finalizer returns
    /// at once.
    /// </summary>
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the full-rewrite branch in SaveToFile; closed and set to null on release.
    /// </summary>
    private MemoryStream saveStream = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachment;
    private string password;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumberFields;
    /// <summary>
    /// Set by SetPageNumber; WriteDocument then rebuilds the page-label entries before the cross
    /// table is saved.
    /// </summary>
    private bool hasPageNumberFields;
    /// <summary>
    /// Raised by CheckRebuild while the catalog is created; nothing in this class sets it back to
    /// false.
    /// </summary>
    private bool rebuilt;
    /// <summary>
    /// Set only by the path constructors; SaveToFile writes to disk only when this is non-empty.
    /// </summary>
    private string filePath;
    /// <summary>
    /// None means nothing was set and nothing was detected yet, so DetectConformanceLevel runs its
    /// scan again.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Set after Save takes the append branch.
    /// </summary>
    private bool savedIncrementally;
    /// <summary>
    /// When true, GetOrCreateForm may create a new form dictionary in the catalog if the file has
    /// none.
    /// </summary>
    private bool incremental;
    private PdfViewerPreferences viewerPreferences;

    #endregion

    #region Constructors

    /// <summary>
    /// The file stream is disposed by the chained constructor after its bytes are copied, so the
    /// file is not held open. ownsData is set only after Load has finished.
    /// </summary>
    public PdfFileDocument(string filePath) : this(GetFileStream(filePath), true)
    {
        ownsData = true;
        this.filePath = filePath;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, which stores the password in
    /// openPassword for decryption. SetPassword also keeps it for GetPassword.
    /// </summary>
    public PdfFileDocument(string filePath, string password) : this(GetFileStream(filePath), password)
    {
        ownsData = true;
        SetPassword(password);
        this.filePath = filePath;
    }

    /// <summary>
    /// MemoryStream(byte[]) wraps the array without copying it. The chained constructor copies its
    /// bytes and then disposes the wrapper, so the caller's array is not used after construction.
    /// </summary>
    public PdfFileDocument(byte[] data) : this(GetByteStream(data), true)
    {
        ownsData = true;
    }

    public PdfFileDocument(byte[] data, string password) : this(GetByteStream(data), password)
    {
        SetPassword(password);
        ownsData = true;
    }

    /// <summary>
    /// disposeSource lets callers hand over their stream; it is disposed only after
    /// TrimTrailingZeros has copied it, so Load never reads it.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool disposeSource)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
        // content is a new MemoryStream, so later parsing, appends and signature reads never touch
        // the source stream.
        Stream content = TrimTrailingZeros(stream);
        if (disposeSource)
            stream.Dispose();
        Load(content);
    }

    /// <summary>
    /// The same flow as the constructor above, except that openPassword is stored before Load so
    /// ReadEncryption can use it.
    /// </summary>
    internal PdfFileDocument(Stream stream, string password, bool disposeSource)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));
        Stream content = TrimTrailingZeros(stream);
        if (disposeSource)
            stream.Dispose();
        openPassword = password;
        Load(content);
    }

    /// <summary>
    /// The caller's stream is read once and left open; ownsData covers only the internal copy held
    /// in data.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
        Stream content = TrimTrailingZeros(stream);
        Load(content);
        ownsData = true;
    }

    /// <summary>
    /// Unlike the other constructors, a null password is rejected here. The password is stored
    /// before Load, and the caller's stream stays open.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        openPassword = password;
        Stream content = TrimTrailingZeros(stream);
        Load(content);
    }

    /// <summary>
    /// Passing false skips disposing the page renderers, because other managed objects may already
    /// be finalized; data and saveStream are still released.
    /// </summary>
    ~PdfFileDocument()
    {
        ReleaseResources(false);
    }

    #endregion

    #region Properties

    internal bool GetRebuilt()
    {
        return rebuilt;
    }

    internal void SetRebuilt(bool value)
    {
        rebuilt = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Each call appends rather than replaces. RebuildPageTree pairs entry i of this collection
    /// with kid i of the page tree, so the n-th call supplies the label for the n-th kid.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (null == pageNumberFields)
        {
            pageNumberFields = new PdfPageNumberCollection();
        }
        hasPageNumberFields = true;
        pageNumberFields.Add(value);
    }

    /// <summary>
    /// Holds the value given to the password constructors, kept apart from openPassword, which
    /// ReadEncryption may change.
    /// </summary>
    internal string GetPassword()
    {
        return password;
    }

    internal void SetPassword(string value)
    {
        password = value;
    }

    #region Attachment
    /// <summary>
    /// Gets the attachment in the document.
    /// </summary>
    /// <returns>Attachment list.</returns>
    public override PdfAttachmentCollection GetAttachments()
    {
        // Built once. If the catalog has a Names dictionary, the collection is read from it and
        // attached to the catalog; otherwise CreateAttachments adds an empty collection to a new
        // Names entry. Either way the catalog can change on the first call.
        if (attachment == null)
        {
            PdfDictionary names = GetNamesDictionary();
            if (names != null)
            {
                attachment = new PdfAttachmentCollection(names, CrossTable);
                if (attachment != null)
                    Catalog.Attach(attachment);
            }
            else
            {
                CreateAttachments();
            }
        }
        return attachment;
    }
    #endregion

    #region ColorSpace
    /// <summary>
    /// Gets color space of the document.
    /// </summary>
    public override PdfColorSpace GetColorSpace()
    {
        // Only GrayScale and CMYK are kept; any other stored value, including the field's default,
        // reads back as RGB.
        if (colorSpace != PdfColorSpace.GrayScale && colorSpace != PdfColorSpace.CMYK)
            return PdfColorSpace.RGB;
        else
            return colorSpace;
    }

    /// <summary>
    /// Sets color space of the document.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        // It normalises the same way as the getter, so passing any value except GrayScale or CMYK
        // stores RGB.
        if (value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
            colorSpace = PdfColorSpace.RGB;
        else
            colorSpace = value;
    }
    #endregion

    public bool IsIncremental()
    {
        return incremental;
    }

    public void SetIncremental(bool value)
    {
        incremental = value;
    }

    #region Fields
    /// <summary>
    /// Gets document form.
    /// </summary>
    /// <returns>The form.</returns>
    public override PdfForm GetOrCreateForm()
    {
        // The form is found in this order: an existing dictionary from GetPagesDictionary; when
        // incremental mode is on, a new empty form registered under the catalog's AcroForm key;
        // otherwise, once only, fields rebuilt from page annotations. The result stays null when
        // none of these produces a form.
        if (form == null)
        {
            PdfDictionary acroForm = GetPagesDictionary();
            if (acroForm != null)
            {
                form = new PdfFormWidget(acroForm, CrossTable);
                if (form != null)
                    Catalog.Attach(form);
            }
            else if (IsIncremental())
            {
                form = new PdfFormWidget(CrossTable);
                Catalog[PdfDictionary.DictionaryProperties.AcroForm] = new PdfReference(form);
                Catalog.Attach(form);
            }

            // formImported is set before the scan, so later calls that still find no form do not
            // walk every page again.
            if (form == null && !formImported)
            {
                formImported = true;
                ImportPageFields();
            }
        }
        return form;
    }

    /// <summary>
    /// A scratch widget parses each terminal annotation. Only annotations it accepts as fields are
    /// copied into form, which is created and attached to the catalog when the first field is
    /// found.
    /// </summary>
    private void ImportPageFields()
    {
        PdfFormWidget widget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // The scratch widget above is built before this check, so the CrossTable property is read
        // even when form fields are ignored.
        if (PdfPageBase.IgnoreFormFields)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i] is PdfPageWidget)
            {
                PdfPageWidget page = Pages[i] as PdfPageWidget;
                foreach (PdfDictionary annotation in page.TerminalAnnotation)
                {
                    // Add returns null for annotations that are not form fields, and those are
                    // skipped.
                    field = widget.FieldsWidget.Add(annotation);
                    if (field != null)
                    {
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
        }
    }
    #endregion

    #region Bookmarks
    /// <summary>
    /// Gets the document bookmarks.
    /// </summary>
    /// <returns>Document bookmarks.</returns>
    public override PdfBookmarkCollection GetBookmarks()
    {
        // The first call resolves the catalog's Outlines entry and builds the tree with
        // InitCollection. Without that entry, CreateBookmarks writes a new empty outline into the
        // catalog, so reading bookmarks can change the file.
        if (bookmarks == null)
        {
            if (Catalog.ContainsKey(PdfDictionary.DictionaryProperties.Outlines))
            {
                PdfDictionary outlines = PdfCrossTable.Dereference(Catalog[PdfDictionary.DictionaryProperties.Outlines]) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.InitCollection();
            }
            else
            {
                // CreateBookmarks also sets the bookmarks field; the assignment here stores the
                // same object.
                bookmarks = CreateBookmarks();
            }
        }
        return bookmarks;
    }
    #endregion

    /// <summary>
    /// Created on first use and then reused, so changes made through the returned object persist.
    /// </summary>
    internal PdfViewerPreferences GetViewerPreferences()
    {
        if (viewerPreferences == null)
            viewerPreferences = new PdfViewerPreferences(this);
        return viewerPreferences;
    }

    #region PDFA Compliant
    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// A value set explicitly or found earlier is returned without another scan. Otherwise the
    /// catalog's intent array is searched first and the XMP metadata second.
    /// </summary>
    public override PdfConformanceLevel DetectConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
            return conformanceLevel;

        // Entries that are not dictionaries are skipped; the first matching subtype decides the
        // level and stops the loop.
        PdfArray intents = Catalog[PdfNamedAction.DecryptString("", 8)] as PdfArray;
        if (intents != null)
        {
            for (int i = 0; i < intents.Count; i++)
            {
                PdfDictionary intent = intents[i] as PdfDictionary;
                if (intent == null)
                    continue;

                PdfName subtype = intent[PdfNamedAction.DecryptString("", 8)] as PdfName;
                if (subtype.Value == PdfNamedAction.DecryptString("", 8))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.Value == PdfNamedAction.DecryptString("", 8)
                    && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 8)))
                {
                    PdfString version = DocumentInformation.Dictionary[PdfNamedAction.DecryptString("", 8)] as PdfString;
                    if (version.Value == PdfNamedAction.DecryptString("", 8))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // XMP is checked when there is no intent array, or when the intents gave Pdf_A1B. If XMP
        // shows no match, the level is reset to None, so an A1B found only in the intents is not
        // kept. An X1A2001 result skips this block.
        if (intents == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string partName = PdfNamedAction.DecryptString("", 8);
            string conformanceName = PdfNamedAction.DecryptString("", 8);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // It searches two levels below xmpmeta: first the part and conformance attributes,
            // then child elements with those names. found breaks both loops on the first match.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute part = child.Attributes[partName];
                    XmlAttribute conformance = child.Attributes[conformanceName];
                    if (part != null && conformance != null
                        && part.Value == PdfNamedAction.DecryptString("", 8)
                        && conformance.Value == PdfNamedAction.DecryptString("", 8))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child.InnerXml.Contains(PdfNamedAction.DecryptString("", 8)))
                    {
                        if (child[partName] != null && child[partName].InnerText == PdfNamedAction.DecryptString("", 8)
                            && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.DecryptString("", 8))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (child[partName] != null && child[partName].InnerText == PdfNamedAction.DecryptString("", 8)
                            && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.DecryptString("", 8))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                    }
                }
                if (found)
                    break;
            }
            // Reached only inside the XMP block, so a level found earlier is overwritten only when
            // XMP does not confirm it.
            if (!found)
                conformanceLevel = PdfConformanceLevel.None;
        }
        return conformanceLevel;
    }
    #endregion

    #region Document Information
    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <returns>The document information.</returns>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        // ReadDocumentInformation normally fills the cache during Load. This path reads the
        // trailer's Info entry again only when that did not happen.
        if (null == documentInformation)
        {
            PdfDictionary dic = CrossTable.Trailer;
            PdfDictionary info = PdfCrossTable.Dereference(dic[PdfDictionary.DictionaryProperties.Info]) as PdfDictionary;
            // Without an Info dictionary, the base class's information object is cached and
            // returned.
            if (info == null)
                documentInformation = base.DocumentInformation;
            else
                documentInformation = new PdfDocumentInformation(info, Catalog);
        }
        return documentInformation;
    }
    #endregion

    internal override bool IsEncrypted()
    {
        return encrypted;
    }

    #endregion

    #region Streams

    /// <summary>
    /// A missing file is rejected before any open attempt, so callers get an ArgumentException
    /// instead of an IO exception.
    /// </summary>
    private static Stream GetFileStream(string filePath)
    {
        if (filePath == null)
            throw new ArgumentNullException("filePath");
        if (!File.Exists(filePath))
            throw new ArgumentException(PdfNamedAction.DecryptString("", 9), PdfNamedAction.DecryptString("", 9));

        FileInfo fi = new FileInfo(filePath);
        bool isReadOnly = (fi.Attributes & FileAttributes.ReadOnly) != 0;
        // Read-only files are opened with OpenRead. Other files are first opened with
        // FileShare.Read, and an IOException there falls back to OpenRead.
        if (isReadOnly)
            return fi.OpenRead();
        else
        {
            try
            {
                return fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                return fi.OpenRead();
            }
        }
    }

    private static Stream GetByteStream(byte[] data)
    {
        if(data == null)
            throw new ArgumentNullException("data");
        MemoryStream stream = new MemoryStream(data);
        return stream;
    }

    /// <summary>
    /// Reads the whole stream from position 0, drops trailing zero bytes and returns the rest in a
    /// new expandable MemoryStream. Example: a 10-byte stream whose last three bytes are 0 stops at
    /// index 6 and gives 7 bytes.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(buffer, 0, buffer.Length);
        int last = buffer.Length - 1;
        // It walks back from the last byte to the last non-zero byte; content keeps the bytes from
        // index 0 through that index.
        while (buffer[last] == 0)
        {
            last--;
        }
        byte[] content = new byte[last + 1];
        Array.Copy(buffer, content, last + 1);
        buffer = null;
        // The default MemoryStream constructor makes the result writable and expandable, which
        // SaveToFile needs for its CanWrite check. The position is left at the end after Write.
        MemoryStream result = new MemoryStream();
        result.Write(content, 0, content.Length);
        content = null;
        return result;
    }

    #endregion

    #region Save

    /// <summary>
    /// Saves the document back to its source.
    /// </summary>
    public void SaveToFile()
    {
        // data is the in-memory copy, so this first branch saves into memory, not into the source
        // file.
        data.Position = 0L;
        if (!data.CanWrite)
            throw new PdfException(PdfNamedAction.DecryptString("", 5));

        using (PdfWriter writer = new PdfWriter(data))
        {
            // The same test as in Save, except that CanWrite replaces the version comparison. The
            // encryption state must match the one read at load, the encryptor must not be
            // decrypting, and incremental update must be on.
            if (Security.Enabled == encrypted
                && (!encrypted || !Security.Encryptor.IsDecrypt())
                && FileStructure.IncrementalUpdate
                && data.CanWrite)
            {
                writer.Seek(0L);
                Save(data);
                return;
            }

            // Full-rewrite path: the document is first rendered into saveStream.
            Save(saveStream);
            // Documents loaded from bytes or streams have no path, so they stop after the
            // in-memory save.
            if (string.IsNullOrEmpty(filePath))
                return;

            FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Write);
            try
            {
                int streamLength = (int)data.Length;
                data.Position = 0;
                byte[] tmp = new byte[streamLength];
                data.Read(tmp, 0, streamLength);
                stream.Write(tmp, 0, streamLength);
                stream.Flush();
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Saves the document to a stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public override void Save(Stream stream)
    {
        // There are two strategies. The append path copies the original bytes and then writes the
        // changes through the current cross table. The rewrite path saves through a fresh cross
        // table built over the same source stream.
        using (PdfWriter writer = new PdfWriter(stream))
        {
            BeginSave();
            // An append is allowed only when encryption is unchanged since load, nothing is being
            // decrypted, incremental update is on, and the header version read again now (with
            // loading false) equals FileStructure.Version.
            if (Security.Enabled == encrypted
                && (!encrypted || !Security.Encryptor.IsDecrypt())
                && FileStructure.IncrementalUpdate
                && this.GetVersion(false) == FileStructure.Version)
            {
                WriteOriginalData(writer);
                savedIncrementally = true;
                WriteDocument(writer);
                return;
            }

            // The original cross table is kept so the finally block can restore it and the
            // document stays usable after saving.
            PdfCrossTable crossTable = CrossTable;
            SetCrossTable(new PdfCrossTable(crossTable.Stream, crossTable.Document));
            CrossTable.Document = this;
            if (crossTable.Trailer != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> de in crossTable.Trailer.Items)
                {
                    // Only trailer entries whose key, lowercased, equals attachments are carried
                    // into the new table's trailer.
                    if (de.Key != null && de.Key.Value.ToLower() == "attachments")
                    {
                        CrossTable.Trailer.Items.Add(de.Key, de.Value);
                    }
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // It runs even when writing throws, so a failed save does not leave the temporary
                // cross table installed.
                SetCrossTable(crossTable);
            }
        }
    }

    /// <summary>
    /// Binds the writer to this document, saves the cross table, and then installs a new
    /// cross-table writer for this writer.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        // The labels must be rebuilt before CrossTable.Save; otherwise the added page numbers
        // would not reach the output.
        if (hasPageNumberFields)
            RebuildPageTree();
        CrossTable.Save(writer);
        PdfCrossTableWriter crossTableWriter = new PdfCrossTableWriter(writer);
        SetCrossTableWriter(crossTableWriter);
    }

    /// <summary>
    /// It reads the whole data stream from the start and writes it unchanged, so the appended
    /// objects follow the original bytes.
    /// </summary>
    private void WriteOriginalData(PdfWriter writer)
    {
        long length = data.Length;
        byte[] buffer = new byte[length];
        data.Position = 0L;
        data.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    #endregion

    #region Form
    /// <summary>
    /// Creates an empty form in the document catalog if none exists.
    /// </summary>
    public void EnsureForm()
    {
        // Unlike GetOrCreateForm, this does not look for an existing dictionary. When the field is
        // null, it creates an empty form and sets the catalog's AcroForm entry to reference it.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog[PdfDictionary.DictionaryProperties.AcroForm] = new PdfReference(form);
            Catalog.Attach(form);
        }
    }

    /// <summary>
    /// Gets form.
    /// </summary>
    /// <returns>The form.</returns>
    internal override PdfForm GetForm()
    {
        // It checks the Form property, not the form field. If that property is not a
        // PdfFormWidget, EnsureForm runs, and Form is then read again for the result.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureForm();
        }
        return Form;
    }

    /// <summary>
    /// Adds fields to the form.
    /// </summary>
    /// <param name="a_Doc">Document to which a page is added.</param>
    /// <param name="a_Page">New page object.</param>
    /// <param name="a_Fields">Form fields objects.</param>
    internal override void AddFields(PdfDocumentBase a_Doc, PdfPageBase a_Page, List<PdfField> a_Fields)
    {
        // EnsureForm runs only when there is at least one field, so an empty list leaves the
        // catalog unchanged. Each field is added together with its target page.
        if (a_Fields.Count > 0 && Form == null)
            EnsureForm();
        for (int index= 0, count = a_Fields.Count; index < count; index++)
        {
            PdfField field = a_Fields[index];
            Form.Fields.Add(field, a_Page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> fields)
    {
        PdfPageBase _page = Pages.Add(doc, page, fields);
        return _page;
    }
    #endregion

    #region Signature
    /// <summary>
    /// Verify the document signature is valid or not.
    /// </summary>
    /// <param name="signatureName">The specified signature name.</param>
    /// <returns>True - The signed file is valid; False - The signed file is invalid.</returns>
    internal override bool VerifySignature(string signatureName)
    {
        // Steps: validate the name, require fields in the form, find the field, take its V
        // dictionary, let the verifier check the bytes named by ByteRange, and finally require the
        // last range to end exactly at the end of the file.
        if(signatureName == null)
            throw new ArgumentException(PdfNamedAction.DecryptString("", 3));
        if(signatureName == "")
            throw new ArgumentException(PdfNamedAction.DecryptString("", 3));

        // When Form is present but holds no fields, an ApplicationException is thrown before any
        // search.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if(form.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.DecryptString("", 3));
            else if(form.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.DecryptString("", 3));
        }
        PdfSignatureFieldWidget field = GetSignatureField(form, signatureName);
        if(field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.DecryptString("", 3), signatureName));
        PdfDictionary sig = field.Dictionary;
        bool result =false;
        try
        {
            PdfDictionary dic = null;
            // V can hold the signature dictionary directly or through an indirect reference; both
            // forms are accepted.
            if(sig[PdfDictionary.DictionaryProperties.V] is PdfReference)
            {
                dic = (sig[PdfDictionary.DictionaryProperties.V] as PdfReference).Object as PdfDictionary;
            }
            else
            {
                dic = sig[PdfDictionary.DictionaryProperties.V] as PdfDictionary;
            }
            if (dic != null)
            {
                PdfArray byteRange = dic[PdfDictionary.DictionaryProperties.ByteRange] as PdfArray;
                byte[] signedBytes = GetSignedBytes(byteRange);
                bool valid = PdfSignatureVerifier.GetInstance(dic).ValidationSignature(signedBytes);
                if (valid)
                {
                    // Example: a ByteRange of [0 100 200 50] ends at 250. If data is 300 bytes
                    // long, the bytes after 250 are not covered, so the signature is reported
                    // invalid.
                    int length = 0;
                    if (byteRange.Count >= 2)
                    {
                        int offset = (byteRange[byteRange.Count - 2] as PdfNumber).IntValue;
                        int count = (byteRange[byteRange.Count - 1] as PdfNumber).IntValue;
                        length = offset + count;
                    }
                    // This also rejects a cryptographically valid signature when more bytes were
                    // appended after signing.
                    if (data.Length != length)
                        valid = false;
                }
                result = valid;
            }
            else
                result = false;
        }
        catch(Exception)
        {
            // Every failure during extraction or verification is rethrown as an ArgumentException
            // naming the signature; the original exception is not attached.
            throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 3), signatureName));
        }
        return result;
    }

    /// <summary>
    /// Checks whether the specified signature is invalid.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Gets the signature field widget object.
    /// </summary>
    /// <param name="form">The pdf form.</param>
    /// <param name="signatureName">The specified signature name.</param>
    /// <returns>The signature field widget.</returns>
    private PdfSignatureFieldWidget GetSignatureField(PdfFormWidget form, string signatureName)
    {
        // Fields are searched in form order, and the first match wins. A field matches on its
        // Signature object's name first, then on a string entry in its dictionary.
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget widget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (widget != null)
            {
                PdfDictionary dictionary = widget.Dictionary;
                if (widget.Signature != null && widget.Signature.SignatureName == signatureName)
                {
                    return widget;
                }
                // This second test covers widgets whose Signature object is null or has a
                // different name, but whose dictionary holds the name.
                if (dictionary != null
                    && dictionary[PdfNamedAction.DecryptString("", 0)] != null
                    && (dictionary[PdfNamedAction.DecryptString("", 0)] as PdfString).Value == signatureName)
                {
                    return widget;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Checks whether the document contains certifying signatures.
    /// </summary>
    internal bool ContainsSignatures()
    {
        // Returns true when any signature field holds a referenced dictionary with the matching
        // string value, or when the catalog's Perms dictionary has a DocMDP entry.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.DecryptString("", 13));
            else if (form.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.DecryptString("", 13));
        }
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget widget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (widget != null)
            {
                PdfDictionary sig = widget.Dictionary;
                if (sig.ContainsKey(PdfNamedAction.DecryptString("", 13)))
                {
                    PdfArray references = PdfCrossTable.Dereference(sig[PdfNamedAction.DecryptString("", 13)]) as PdfArray;
                    foreach (PdfDictionary reference in references)
                    {
                        if (reference.ContainsKey(PdfNamedAction.DecryptString("", 13))
                            && (PdfCrossTable.Dereference(reference[PdfNamedAction.DecryptString("", 13)]) as PdfString).Value == PdfNamedAction.DecryptString("", 13))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        // The field check found nothing, so the answer depends only on whether Perms exists and
        // contains DocMDP.
        PdfDictionary perms = PdfCrossTable.Dereference(Catalog[PdfDictionary.DictionaryProperties.Perms]) as PdfDictionary;
        if (perms == null)
            return false;
        if (!perms.ContainsKey("DocMDP"))
            return false;
        return true;
    }

    /// <summary>
    /// Remove certifying signature fields from the form.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        // Uses the same field matching as ContainsSignatures, but removes the matching widgets
        // from the form, and then removes DocMDP from the catalog's Perms.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.DecryptString("", 7));
            else if (form.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.DecryptString("", 7));
        }
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget widget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (widget != null)
            {
                PdfDictionary sig = widget.Dictionary;
                if (sig.ContainsKey(PdfNamedAction.DecryptString("", 7)))
                {
                    PdfArray references = PdfCrossTable.Dereference(sig[PdfNamedAction.DecryptString("", 7)]) as PdfArray;
                    foreach (PdfDictionary reference in references)
                    {
                        if (reference.ContainsKey(PdfNamedAction.DecryptString("", 7))
                            && (PdfCrossTable.Dereference(reference[PdfNamedAction.DecryptString("", 7)]) as PdfString).Value == PdfNamedAction.DecryptString("", 7))
                        {
                            form.FieldsWidget.Remove(widget);
                        }
                    }
                }
            }
        }
        // DocMDP is removed only when Perms exists as a dictionary and has that key; otherwise the
        // catalog is left unchanged.
        PdfDictionary perms = PdfCrossTable.Dereference(Catalog[PdfDictionary.DictionaryProperties.Perms]) as PdfDictionary;
        if (perms != null && perms.ContainsKey("DocMDP"))
        {
            perms.Remove("DocMDP");
        }
    }

    /// <summary>
    /// Gets the signature contents.
    /// </summary>
    /// <param name="signatureName">The specified signature name.</param>
    /// <returns>The signature contents.</returns>
    internal byte[] GetSignatureContents(string signatureName)
    {
        // Returns null when no field matches. A field whose dictionary has no usable Contents
        // string leads to an ArgumentException naming the signature.
        PdfDictionary field = FindSignatureDictionary(signatureName);
        if (field == null)
            return null;
        try
        {
            // Bytes returns the raw string bytes, so the caller gets the signature container
            // undecoded.
            PdfString certificate = field[PdfDictionary.DictionaryProperties.Contents] as PdfString;
            return certificate.Bytes;
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 6), signatureName));
        }
    }

    /// <summary>
    /// Gets the signature value dictionary of the specified signature.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        // Unlike GetSignatureField, this matches only on the string entry in the field dictionary,
        // not on the widget's Signature name.
        if (signatureName == null)
            throw new ArgumentException(PdfNamedAction.DecryptString("", 1));
        if (signatureName == "")
            throw new ArgumentException(PdfNamedAction.DecryptString("", 1));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.DecryptString("", 1));
            else if (form.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.DecryptString("", 1));
        }
        // The first signature widget whose name entry equals the requested name decides the
        // result; other widget types are skipped.
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget widget = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;
            PdfDictionary dictionary = widget.Dictionary;
            if (dictionary != null
                && dictionary[PdfNamedAction.DecryptString("", 1)] != null
                && (dictionary[PdfNamedAction.DecryptString("", 1)] as PdfString).Value == signatureName)
            {
                // V is dereferenced when it is a reference; a V that is not a dictionary gives
                // null.
                if (dictionary[PdfDictionary.DictionaryProperties.V] is PdfReference)
                    return (dictionary[PdfDictionary.DictionaryProperties.V] as PdfReference).Object as PdfDictionary;
                return dictionary[PdfDictionary.DictionaryProperties.V] as PdfDictionary;
            }
        }
        return null;
    }

    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        // ByteRange is read as (start, length) pairs; with an odd count, the last element is
        // ignored because of Count / 2.
        long total = 0;
        // This first pass checks that every range lies inside data and that the total length never
        // exceeds data.Length, so the buffer size is bounded. Example: [0 100 200 50] on 300 bytes
        // passes with a total of 150.
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            long start = (byteRange[2 * i] as PdfNumber).IntValue;
            long size = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            if (start < 0 || size < 0 || start + size > data.Length)
                throw new ArgumentOutOfRangeException("byteRange");
            total += size;
            if (total > data.Length)
                throw new ArgumentOutOfRangeException("byteRange");
        }
        // The buffer holds the concatenated bytes of all ranges, in the order they appear in the
        // array.
        byte[] buffer = new byte[total];
        int length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            ReadBytes(buffer, (byteRange[2 * i] as PdfNumber).IntValue, length, (byteRange[2 * i + 1] as PdfNumber).IntValue);
            length = (byteRange[2 * i + 1] as PdfNumber).IntValue;
        }
        return buffer;
    }

    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        // The current position is saved and restored, so reading signed bytes does not move data
        // for other readers. The return value is the number of bytes that Read actually delivered.
        long current = data.Position;
        data.Seek(position, SeekOrigin.Begin);
        int read = data.Read(buffer, offset, count);
        data.Seek(current, SeekOrigin.Begin);
        return read;
    }
    #endregion

    #region Attachment
    /// <summary>
    /// Create <see cref="PdfAttachmentCollection"/> collection.
    /// </summary>
    /// <returns>Empty PdfAttachmentCollection collection object.</returns>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection. CreateNames runs first so the Names dictionary exists
        // before the collection is registered in it as embedded files.
        this.attachment = new PdfAttachmentCollection();
        PdfCatalog catalog = Catalog;
        catalog.CreateNames();
        catalog.Names.SetEmbeddedFiles(this.attachment);
        return this.attachment;
    }

    private PdfDictionary GetNamesDictionary()
    {
        // Returns the catalog's Names entry with any reference resolved; a non-dictionary value
        // gives null.
        PdfCatalog catalog = Catalog;
        PdfDictionary names = PdfCrossTable.Dereference(catalog[PdfDictionary.DictionaryProperties.Names]) as PdfDictionary;
        return names;
    }
    #endregion

    #region Bookmarks
    /// <summary>
    /// Create <see cref="PdfBookmarkCollection"/> collection.
    /// </summary>
    /// <returns>Empty PdfBookmarkCollection collection object.</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Overwrites the catalog's Outlines entry with a reference to a new empty collection, and
        // caches it.
        bookmarks = new PdfBookmarkCollection();
        Catalog[PdfDictionary.DictionaryProperties.Outlines] = new PdfReference(bookmarks);
        return bookmarks;
    }
    #endregion

    #region Dispose

    public override void Dispose2()
    {
        ReleaseResources(true);
        // Resources are already released, so the finalizer is suppressed and does not run
        // ReleaseResources again.
        GC.SuppressFinalize(this);
    }

    private void ReleaseResources(bool disposing)
    {
        // The flag is set before any work, so an exception during cleanup still prevents a second
        // attempt.
        if (disposed) return;
        disposed = true;

        // Page renderers are disposed only on an explicit dispose, not from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer render = page.RenderPage;
                if (render != null)
                    render.Dispose();
            }
        }

        // The data stream is closed only when ownsData is set.
        if (ownsData && data != null)
        {
            data.Close();
            data.Dispose();
        }

        // saveStream is always closed and set to null, whether or not data is owned.
        if (saveStream != null)
        {
            saveStream.Close();
            saveStream = null;
        }

        // The references are cleared so later use of this instance fails instead of reading closed
        // streams.
        data = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool completely)
    {
        // The sections are dropped before the base Close runs, and Dispose is called last.
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares data, the cross table, the form and the
        // caches; disposing one affects the other.
        return this.MemberwiseClone();
    }

    #endregion

    #region Internal Method

    internal void RebuildPageTree()
    {
        // A catalog labels dictionary is created when missing. A new number array then replaces
        // any earlier one on every save.
        PdfDictionary labels = Catalog[PdfNamedAction.DecryptString("", 16)] as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetProperty(PdfNamedAction.DecryptString("", 16), labels);
        }
        // The array holds pairs of start page index and label. Example: kids with 3 and 2 pages
        // give [0, label0, 3, label1].
        PdfArray nums = new PdfArray();
        labels.SetProperty(PdfNamedAction.DecryptString("", 16), nums);
        PdfObject pagesObject = Catalog[PdfNamedAction.DecryptString("", 16)];
        PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
        PdfArray kids = pages[PdfNamedAction.DecryptString("", 16)] as PdfArray;
        int pageIndex = 0;
        // Kid i takes label i from pageNumberFields; a null entry is replaced by a default
        // PdfPageNumber.
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumberFields[i];
            if (number == null)
                number = new PdfPageNumber();
            nums.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids[i] as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid[PdfNamedAction.DecryptString("", 16)] as PdfArray;
            // The next start index adds the number of entries in this kid's own array, so the
            // indices stay cumulative.
            pageIndex += kidPages.Count;
            nums.Add(((IPdfWrapper)number).GetElement());
        }
    }

    internal PdfDictionary GetPagesDictionary()
    {
        // GetOrCreateForm treats a non-null result as the file's existing form dictionary. The
        // entry is dereferenced first, so both direct and indirect values are handled.
        PdfCatalog catalog = Catalog;
        PdfDictionary dictionary = PdfCrossTable.Dereference(catalog[PdfNamedAction.DecryptString("", 5)]) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.DecryptString("", 5)))
        {
            fields = dictionary[PdfNamedAction.DecryptString("", 5)] as PdfArray;
        }
        // When the array found in the dictionary is empty, the catalog entry is dereferenced again
        // and that result is returned.
        if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 5)) && fields.Count == 0)
        {
            dictionary = PdfCrossTable.Dereference(catalog[PdfNamedAction.DecryptString("", 5)]) as PdfDictionary;
        }
        return dictionary;
    }

    #endregion

    #region OpenDocument logic

    private void Load(Stream stream)
    {
        // Seeking is required because parsing, header reads and signature checks all jump around
        // in data.
        if (!stream.CanRead)
            throw new ArgumentException(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
        if (!stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));

        // data must be set before the cross table is built, because GetVersion and the signature
        // methods read it.
        data = stream;
        PdfSecurityHandler security = new PdfSecurityHandler();
        SetSecurityHandler(security);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, this);
        // When the cross-reference table is not valid, a reader scans the stream for object
        // entries and installs them in the table.
        if (!crossTable.XrefTable.IsValid)
        {
            PdfXrefReader xrefReader = new PdfXrefReader(stream, crossTable.XrefTable);
            Dictionary<long, PdfXrefTable.PdfXrefEntry> entries = xrefReader.ReadEntries();
            crossTable.XrefTable.SetEntries(entries, crossTable);
        }
        SetCrossTable(crossTable);
        // ReadEncryption runs after SetCrossTable because it reads through the installed table.
        // ReadDocumentInformation later needs its result.
        encrypted = Security.ReadEncryption(ref openPassword);
        // The catalog must exist before the calls below: information, version and mark info all
        // read Catalog or CrossTable.DocumentCatalog.
        SetCatalog(CreateCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // When a boolean entry is present, its value becomes FileStructure.TaggedPdf; otherwise
        // the setting is left as it was.
        PdfDictionary markInfo = CrossTable.DocumentCatalog[PdfNamedAction.DecryptString("", 4)] as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecryptString("", 4)))
        {
            PdfBoolean marked = markInfo[PdfNamedAction.DecryptString("", 4)] as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadVersion()
    {
        // LoadFile is raised only for this call and lowered afterwards.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetVersion(bool loading)
    {
        // Version1_5 is returned when the header does not have the expected prefix or does not
        // match a known token.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(data);
        reader.Seek(0L);
        string header = reader.GetNextToken();
        string catalogVersion = string.Empty;
        // The catalog's version entry, resolved through a reference if needed, is joined to a
        // prefix so it can be compared with the header token.
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.DecryptString("", 6)))
        {
            PdfObject value = Catalog[PdfNamedAction.DecryptString("", 6)];
            if (value is PdfReference)
                value = (value as PdfReference).Object;
            catalogVersion = string.Concat(PdfNamedAction.DecryptString("", 6), (value as PdfName).Value);
        }

        // The token after the prefix is the header's version. When the catalog version sorts after
        // it under string.Compare, the catalog version is used instead.
        if (header.StartsWith(PdfNamedAction.DecryptString("", 6)))
        {
            header = reader.GetNextToken();
            if (header != null)
            {
                if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
                    header = catalogVersion;

                if (header == PdfNamedAction.DecryptString("", 6))
                    version = PdfVersion.Version1_0;
                else if (header == PdfNamedAction.DecryptString("", 6))
                    version = PdfVersion.Version1_1;
                else if (header == PdfNamedAction.DecryptString("", 6))
                {
                    version = PdfVersion.Version1_2;
                    // Only version 1.2, and only while loading, turns off incremental update; Save
                    // calls this with loading false, so the setting is not changed during a save.
                    if (loading)
                        FileStructure.IncrementalUpdate = false;
                }
                else if (header == PdfNamedAction.DecryptString("", 6))
                    version = PdfVersion.Version1_3;
                else if (header == PdfNamedAction.DecryptString("", 6))
                    version = PdfVersion.Version1_4;
                else if (header == PdfNamedAction.DecryptString("", 6))
                    version = PdfVersion.Version1_5;
                else if (header == PdfNamedAction.DecryptString("", 6))
                    version = PdfVersion.Version1_6;
                else if (header == PdfNamedAction.DecryptString("", 6))
                    version = PdfVersion.Version1_7;
            }
        }
        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        // The raw catalog dictionary is wrapped, and the wrapper replaces it in the object
        // registry, so later lookups of the catalog return the wrapper.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.ReplaceObject(CrossTable.DocumentCatalog, catalog);
        if (catalog != null)
            CheckRebuild(catalog);
        return catalog;
    }

    private void CheckRebuild(PdfDictionary catalog)
    {
        // The entry is examined either as an indirect reference or as an inline dictionary;
        // finding the expected keys raises the rebuilt flag.
        if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 18)))
        {
            if (catalog[PdfNamedAction.DecryptString("", 18)] is PdfReference)
            {
                PdfReference reference = catalog[PdfNamedAction.DecryptString("", 18)] as PdfReference;
                PdfDictionary dictionary = reference.Object as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
                    SetRebuilt(true);
            }
            else if (catalog[PdfNamedAction.DecryptString("", 18)] is PdfDictionary)
            {
                PdfDictionary dictionary = catalog[PdfNamedAction.DecryptString("", 18)] as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
                    SetRebuilt(true);
                else if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
                    SetRebuilt(true);
            }
        }

        // The second group of checks runs only when the first group did not set the flag.
        if (GetRebuilt())
            return;
        if (!catalog.ContainsKey(PdfNamedAction.DecryptString("", 18)))
            return;

        if (catalog[PdfNamedAction.DecryptString("", 18)] is PdfReference)
        {
            PdfReference reference = catalog[PdfNamedAction.DecryptString("", 18)] as PdfReference;
            PdfDictionary dictionary = reference.Object as PdfDictionary;
            if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
            {
                SetRebuilt(true);
                return;
            }
            if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
            {
                SetRebuilt(true);
            }
        }
        else if (catalog[PdfNamedAction.DecryptString("", 18)] is PdfDictionary)
        {
            PdfDictionary dictionary = catalog[PdfNamedAction.DecryptString("", 18)] as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
            {
                SetRebuilt(true);
                return;
            }
            if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
            {
                SetRebuilt(true);
            }
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        // Info may be stored directly or as a reference; a missing entry leaves info null and
        // skips every step below.
        PdfObject infoObject = CrossTable.Trailer[PdfDictionary.DictionaryProperties.Info];
        if (infoObject != null)
        {
            if (infoObject is PdfReference)
            {
                info = PdfCrossTable.Dereference(infoObject) as PdfDictionary;
            }
            else
            {
                // A direct Info dictionary is wrapped in a reference and added to the cross
                // table's objects.
                PdfReference reference = new PdfReference(infoObject);
                info = PdfCrossTable.Dereference(reference) as PdfDictionary;
                if (info != null)
                    CrossTable.Objects.AddObject(info);
            }
        }

        // For encrypted files that have XMP metadata, Info values that differ from non-empty XMP
        // values are overwritten with the XMP values. Only keys already present in Info are
        // updated; no key is added.
        if (info != null && encrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            // Each block below follows the same pattern: the key must be present, the XMP value
            // non-empty, and different from the current string before it is replaced.
            if (info.ContainsKey(PdfNamedAction.DecryptString("", 13)))
            {
                if (metadata.PDFSchema != null
                    && metadata.PDFSchema.Producer != string.Empty
                    && metadata.PDFSchema.Producer != (info[PdfNamedAction.DecryptString("", 13)] as PdfString).Value)
                {
                    info.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfString(metadata.PDFSchema.Producer));
                }
            }

            if (info.ContainsKey(PdfNamedAction.DecryptString("", 13)))
            {
                if (metadata.DublinCoreSchema.Creator.Items != null
                    && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                    && metadata.DublinCoreSchema.Creator.Items[0] != (info[PdfNamedAction.DecryptString("", 13)] as PdfString).Value)
                {
                    info.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfString(metadata.DublinCoreSchema.Creator.Items[0]));
                }
            }

            if (info.ContainsKey(PdfNamedAction.DecryptString("", 13)))
            {
                if (metadata.DublinCoreSchema != null
                    && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                    && metadata.DublinCoreSchema.Title.DefaultText != (info[PdfNamedAction.DecryptString("", 13)] as PdfString).Value)
                {
                    info.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfString(metadata.DublinCoreSchema.Title.DefaultText));
                }
            }

            if (info.ContainsKey(PdfNamedAction.DecryptString("", 13)))
            {
                if (metadata.BasicSchema != null
                    && metadata.BasicSchema.CreatorTool != string.Empty
                    && metadata.BasicSchema.CreatorTool != (info[PdfNamedAction.DecryptString("", 13)] as PdfString).Value)
                {
                    info.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfString(metadata.BasicSchema.CreatorTool));
                }
            }

            if (info.ContainsKey(PdfNamedAction.DecryptString("", 13)) && metadata.BasicSchema != null)
            {
                // Dates are compared as DateTime.ToString text against the stored string, and on a
                // mismatch they are stored again using a format string.
                DateTime createDate = metadata.BasicSchema.CreateDate;
                if (createDate.ToString() != string.Empty)
                {
                    DateTime currentCreateDate = metadata.BasicSchema.CreateDate;
                    if (currentCreateDate.ToString() != (info[PdfNamedAction.DecryptString("", 13)] as PdfString).Value)
                    {
                        DateTime newCreateDate = metadata.BasicSchema.CreateDate;
                        info.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfString(newCreateDate.ToString(PdfNamedAction.DecryptString("", 13))));
                    }
                }
            }

            if (info.ContainsKey(PdfNamedAction.DecryptString("", 13)) && metadata.BasicSchema != null)
            {
                DateTime modifyDate = metadata.BasicSchema.ModifyDate;
                if (modifyDate.ToString() != string.Empty)
                {
                    DateTime currentModifyDate = metadata.BasicSchema.ModifyDate;
                    if (currentModifyDate.ToString() != (info[PdfNamedAction.DecryptString("", 13)] as PdfString).Value)
                    {
                        DateTime newModifyDate = metadata.BasicSchema.ModifyDate;
                        info.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfString(newModifyDate.ToString(PdfNamedAction.DecryptString("", 13))));
                    }
                }
            }
        }

        // Setting documentInformation here lets GetDocumentInformation return it without reading
        // the trailer again. The raw dictionary is then replaced in the registry by the wrapper's
        // element.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReplaceObject(info, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    #endregion
}
