/*
 * Loads an existing PDF from a file path, a byte array or a stream, parses its cross-reference
 * data, checks any encryption, and builds the catalog, document information and version state.
 * Every constructor ends in Load, which must run before any other member, because it sets
 * m_stream, the cross table, the security object and the catalog that everything else reads.
 * Attachments, form fields, bookmarks and the conformance level are built lazily on first access
 * and then cached in fields. Saving either appends an incremental update after a byte copy of the
 * loaded content or rewrites the whole document through a temporary cross table. The signature
 * helpers find signature fields in the form and check their byte ranges against m_stream.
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
/// Document backed by parsed content held in m_stream; the lazily built wrappers are cached in the
/// fields below, and ReleaseResources clears them.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set to true only by CheckCatalog during loading, or by callers through SetDirty.
    /// </summary>
    private bool m_dirty;
    private PdfPageNumber m_defaultPageNumber;
    /// <summary>
    /// Created on the first AddPageNumber call; BuildPageNumbers reads it by kid index.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Once true, every later WriteDocument call rebuilds the page-number array in the catalog.
    /// </summary>
    private bool m_pageNumbersChanged;
    /// <summary>
    /// The password constructors store the password here through SetLabel.
    /// </summary>
    private string m_label;
    private PdfAttachmentCollection m_attachments;
    /// <summary>
    /// Holds only RGB, CMYK or GrayScale, because SetColorSpace maps every other value to RGB.
    /// </summary>
    private PdfColorSpace m_colorSpace;
    /// <summary>
    /// When true, the Form getter creates and registers an empty form if the catalog yields no form
    /// dictionary.
    /// </summary>
    private bool m_readOnly;
    private PdfFormWidget m_form;
    /// <summary>
    /// Guards LoadFormFields so that a document without a form scans its pages at most once.
    /// </summary>
    private bool m_fieldsLoaded;
    private PdfBookmarkCollection m_bookmarks;
    private DocumentContext m_documentContext;
    /// <summary>
    /// None means "not determined yet", so the Conformance getter recomputes on every read until it
    /// finds a level.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// When true, ReleaseResources closes m_stream; the path, byte-array and single-stream
    /// constructors set it, but the two-argument stream-and-password constructor does not.
    /// </summary>
    private bool m_closeStream;
    /// <summary>
    /// Set only by the path constructors; SaveToFile writes back to disk only when it is non-empty.
    /// </summary>
    private string m_filePath;
    /// <summary>
    /// Target of the full-rewrite branch in SaveToFile.
    /// </summary>
    private MemoryStream m_buffer = new MemoryStream();
    /// <summary>
    /// InitializeSecurity replaces null with an empty string before it tries to authenticate.
    /// </summary>
    private string m_password;
    /// <summary>
    /// The in-memory copy made by TrimTrailingZeros and assigned in Load; copying the original,
    /// reading signed bytes and reading the header version all use it.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Result of InitializeSecurity; Save compares it with Security.Enabled to decide whether an
    /// incremental update is possible.
    /// </summary>
    private bool m_encrypted;
    /// <summary>
    /// Makes ReleaseResources run only once, whether it is reached from Dispose, Close or the
    /// finalizer.
    /// </summary>
    private bool m_disposed;
    /// <summary>
    /// Filled by SyncDocumentInformation during loading when the trailer has an information
    /// dictionary; otherwise the DocumentInfo getter fills it on first read.
    /// </summary>
    private PdfDocumentInformation m_documentInformation;

    internal bool IsDirty
    {
        get
        {
            return this.m_dirty;
        }
    }

    internal void SetDirty(bool value)
    {
        this.m_dirty = value;
    }

    public override PdfPageNumber DefaultPageNumber
    {
        get
        {
            return this.m_defaultPageNumber;
        }
    }

    /// <summary>
    /// Adding a page number only records it; the catalog is rewritten later, when WriteDocument
    /// sees m_pageNumbersChanged and calls BuildPageNumbers.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber pageNumber)
    {
        if (this.m_pageNumbers == null)
        {
            this.m_pageNumbers = new PdfPageNumberCollection();
        }

        this.m_pageNumbersChanged = true;
        this.m_pageNumbers.Add(pageNumber);
    }

    internal string GetLabel()
    {
        return this.m_label;
    }

    internal void SetLabel(string value)
    {
        this.m_label = value;
    }

    /// <summary>
    /// On first access this wraps an existing names dictionary and registers it with the catalog,
    /// or, when the catalog has none, CreateAttachments makes an empty collection and assigns
    /// m_attachments itself; later reads return the cached object.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (this.m_attachments == null)
            {
                PdfDictionary2 names = this.GetNamesDictionary();

                if (names == null)
                {
                    this.CreateAttachments();
                }
                else
                {
                    this.m_attachments = new PdfAttachmentCollection(names, this.CrossTable);
                    this.Catalog.SetAttachments(this.m_attachments);
                }
            }

            return this.m_attachments;
        }
    }

    /// <summary>
    /// A stored value outside the three supported spaces reads back as RGB, so the getter never
    /// returns any other value.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (this.m_colorSpace == PdfColorSpace.RGB || this.m_colorSpace == PdfColorSpace.CMYK || this.m_colorSpace == PdfColorSpace.GrayScale)
            {
                return this.m_colorSpace;
            }

            return PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// For example, passing any enum member other than RGB, CMYK or GrayScale stores RGB, and the
    /// ColorSpace getter then reports RGB.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
        {
            this.m_colorSpace = value;
        }
        else
        {
            this.m_colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return this.m_readOnly;
        }
    }

    public void SetReadOnly(bool value)
    {
        this.m_readOnly = value;
    }

    /// <summary>
    /// Resolution order: the cached form, then a form dictionary found by GetCatalogPages, then an
    /// empty form for read-only documents, and finally a single scan of page annotations; the
    /// result may still be null.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            const int key = 19;

            if (this.m_form != null)
            {
                return this.m_form;
            }

            PdfDictionary2 formDictionary = this.GetCatalogPages();

            if (formDictionary != null)
            {
                // The form wraps the dictionary and is registered with the catalog before any page
                // loads its field widgets.
                this.m_form = new PdfFormWidget(formDictionary, this.CrossTable);
                this.Catalog.SetForm(this.m_form);

                // When field loading is not skipped, every page of the document that owns the
                // form's cross table loads its field widgets; pages that are not PdfPageWidget are
                // passed over.
                if (!PdfPageBase.SkipFieldLoading)
                {
                    for (int i = 0; i < (this.m_form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
                    {
                        PdfPageWidget page = (this.m_form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget;
                        if (page != null)
                        {
                            page.LoadFieldWidgets();
                        }
                    }
                }
            }
            else if (this.IsReadOnly)
            {
                // For read-only documents with no form dictionary, an empty form is created, a
                // reference to it is stored in the catalog, and it is registered so later reads
                // return it from the cache.
                this.m_form = new PdfFormWidget(this.CrossTable);
                this.Catalog.SetEntry(PdfNamedAction.b("", key), new PdfReferenceHolder((IPdfWrapper)this.m_form));
                this.Catalog.SetForm(this.m_form);
            }

            // Setting m_fieldsLoaded before the scan means a document whose pages hold no field
            // annotations does not rescan on later reads, even though m_form stays null.
            if (this.m_form == null && !this.m_fieldsLoaded)
            {
                this.m_fieldsLoaded = true;
                this.LoadFormFields();
            }

            return this.m_form;
        }
    }

    /// <summary>
    /// The first PdfFormWidget is used only for its field factory; the real m_form is created on
    /// the first annotation that yields a field, so a document without field annotations keeps a
    /// null form.
    /// </summary>
    private void LoadFormFields()
    {
        PdfFormWidget formWidget = new PdfFormWidget(this.CrossTable);
        PdfField field = null;

        // Returns before scanning when field loading is skipped; because the caller has already
        // set m_fieldsLoaded, no scan is tried later either.
        if (PdfPageBase.SkipFieldLoading)
        {
            return;
        }

        for (int i = 0; i < this.Pages.Count; i++)
        {
            PdfPageWidget page = this.Pages[i] as PdfPageWidget;
            if (page == null)
            {
                continue;
            }

            // Each terminal annotation dictionary of every widget page is offered to CreateField,
            // which returns null for annotations that are not fields.
            foreach (PdfDictionary2 annotation in page.TerminalAnnotation)
            {
                field = formWidget.FieldsWidget.CreateField(annotation);
                if (field == null)
                {
                    continue;
                }

                if (this.m_form == null)
                {
                    this.m_form = new PdfFormWidget(this.CrossTable);
                    this.Catalog.SetForm(this.m_form);
                }

                // The annotation dictionary and the field built from it are added in the same
                // order, so TerminalFields and FieldsWidget grow together.
                this.m_form.TerminalFields.Add(annotation);
                this.m_form.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// When the catalog holds an outline entry, the first read wraps the dereferenced dictionary
    /// and initializes it; without one, CreateBookmarks makes an empty collection referenced from
    /// the catalog, and later reads return the cached object.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            const int key = 2;

            if (this.Catalog.ContainsKey2(PdfNamedAction.b("", key)) && this.m_bookmarks == null)
            {
                PdfDictionary2 outlines = PdfCrossTable.Dereference(this.Catalog.GetItem(PdfNamedAction.b("", key))) as PdfDictionary2;
                this.m_bookmarks = new PdfBookmarkCollection(outlines, this.CrossTable);
                this.m_bookmarks.Initialize();
            }

            if (this.m_bookmarks == null)
            {
                this.m_bookmarks = this.CreateBookmarks();
            }

            return this.m_bookmarks;
        }
    }

    /// <summary>
    /// Created on first request and reused afterwards, so every caller shares one DocumentContext.
    /// </summary>
    internal DocumentContext GetDocumentContext()
    {
        if (this.m_documentContext == null)
        {
            this.m_documentContext = new DocumentContext(this);
        }

        return this.m_documentContext;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        this.m_conformanceLevel = value;
    }

    /// <summary>
    /// A level already found is returned at once. Otherwise the intents array in the catalog is
    /// checked first, and then the XMP metadata, which decides the final answer for Pdf_A1B.
    /// </summary>
    public override PdfConformanceLevel Conformance
    {
        get
        {
            const int key = 16;

            if (this.m_conformanceLevel != PdfConformanceLevel.None)
            {
                return this.m_conformanceLevel;
            }

            PdfArray intents = this.Catalog.GetItem(PdfNamedAction.b("", key)) as PdfArray;

            if (intents != null)
            {
                // Entries that are not dictionaries are skipped; the loop stops at the first
                // intent that sets a level.
                for (int index = 0; index < intents.GetCount(); index++)
                {
                    PdfDictionary2 intent = intents.GetItem(index) as PdfDictionary2;
                    if (intent == null)
                    {
                        continue;
                    }

                    PdfName subtype = intent.GetItem(PdfNamedAction.b("", key)) as PdfName;

                    // A first subtype match sets Pdf_A1B; a second match sets Pdf_X1A2001, but
                    // only when the information dictionary also holds a version string with the
                    // expected value.
                    if (subtype.GetValue() == PdfNamedAction.b("", key))
                    {
                        this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.GetValue() == PdfNamedAction.b("", key) && this.DocumentInformation.Dictionary.ContainsKey2(PdfNamedAction.b("", key)))
                    {
                        PdfString version = this.DocumentInformation.Dictionary.GetItem(PdfNamedAction.b("", key)) as PdfString;
                        if (version.GetValue() == PdfNamedAction.b("", key))
                        {
                            this.m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // This runs when the catalog has no intents array or when the intents gave Pdf_A1B, so
            // XMP has to confirm A1B; if the intents gave Pdf_X1A2001, this block is skipped.
            if (intents == null | this.m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = PdfNamedAction.b("", key);
                string conformanceName = PdfNamedAction.b("", key);
                XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;

                // Walks two levels below the xmpmeta element, the child nodes and their children,
                // and stops at the first match.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        // The part and conformance values are checked first as attributes of the
                        // node, and then as child elements.
                        XmlAttribute part = child.Attributes[partName];
                        XmlAttribute conformance = child.Attributes[conformanceName];

                        if (part != null && conformance != null && part.Value == PdfNamedAction.b("", key) && conformance.Value == PdfNamedAction.b("", key))
                        {
                            this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }

                        // The element checks run only for nodes whose inner XML contains a given
                        // marker text; other nodes are skipped.
                        if (!child.InnerXml.Contains(PdfNamedAction.b("", key)))
                        {
                            continue;
                        }

                        if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", key)
                            && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", key))
                        {
                            this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }

                        // The second element check differs only in the values it expects, and it
                        // yields Pdf_A1A instead of Pdf_A1B.
                        if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", key)
                            && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", key))
                        {
                            this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }

                // Without an XMP match the level becomes None, even if the intents said Pdf_A1B,
                // so the next read of the property runs the whole check again.
                if (!found)
                {
                    this.m_conformanceLevel = PdfConformanceLevel.None;
                }
            }

            return this.m_conformanceLevel;
        }
    }

    /// <summary>
    /// OpenFile's stream goes to the constructor that copies it into memory and then disposes it,
    /// so the file handle is not kept; m_filePath is kept so SaveToFile can write back.
    /// </summary>
    public PdfFileDocument(string path) : this(OpenFile(path), true)
    {
        this.m_closeStream = true;
        this.m_filePath = path;
    }

    /// <summary>
    /// Besides the password used for loading, the password is also stored as the label.
    /// </summary>
    public PdfFileDocument(string path, string password) : this(OpenFile(path), password)
    {
        this.m_closeStream = true;
        this.SetLabel(password);
        this.m_filePath = path;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, copied by TrimTrailingZeros and then disposed, so
    /// the document works on its own copy of the bytes.
    /// </summary>
    public PdfFileDocument(byte[] array) : this(CreateStream(array), true)
    {
        this.m_closeStream = true;
    }

    public PdfFileDocument(byte[] array, string password) : this(CreateStream(array), password)
    {
        this.SetLabel(password);
        this.m_closeStream = true;
    }

    /// <summary>
    /// The source stream is only read into a trimmed in-memory copy, so it can be disposed before
    /// Load parses the copy.
    /// </summary>
    internal PdfFileDocument(Stream stream, bool disposeStream)
    {
        const int key = 9;

        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        Stream content = this.TrimTrailingZeros(stream);

        if (disposeStream)
        {
            stream.Dispose();
        }

        this.Load(content);
    }

    internal PdfFileDocument(Stream stream, string password, bool disposeStream)
    {
        const int key = 11;

        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        Stream content = this.TrimTrailingZeros(stream);

        if (disposeStream)
        {
            stream.Dispose();
        }

        // The password must be stored before Load, because InitializeSecurity reads m_password
        // while loading.
        this.m_password = password;
        this.Load(content);
    }

    /// <summary>
    /// The caller's stream is copied and never disposed here; m_closeStream applies only to the
    /// in-memory copy held in m_stream.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        const int key = 17;

        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        Stream content = this.TrimTrailingZeros(stream);
        this.Load(content);
        this.m_closeStream = true;
    }

    /// <summary>
    /// A null password is rejected here, unlike the internal overload, and m_password is set before
    /// Load so authentication can use it.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        const int key = 1;

        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        this.m_password = password;
        Stream content = this.TrimTrailingZeros(stream);
        this.Load(content);
    }

    /// <summary>
    /// Finalization passes false, so page renderers are not touched; only the stream is closed and
    /// the cached references are cleared.
    /// </summary>
    ~PdfFileDocument()
    {
        this.ReleaseResources(false);
    }

    /// <summary>
    /// Throws when the path is null or the file does not exist. Read-only files are opened with
    /// OpenRead; other files are opened for reading with FileShare.Read, with a retry through
    /// OpenRead if that throws an IOException.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        const int key = 5;

        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        }

        FileInfo fileInfo = new FileInfo(path);
        bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;

        if (readOnly)
        {
            return fileInfo.OpenRead();
        }

        FileStream fileStream;
        try
        {
            fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            fileStream = fileInfo.OpenRead();
        }

        return fileStream;
    }

    /// <summary>
    /// A null array is rejected; otherwise the array is wrapped in a MemoryStream for the
    /// constructor chain.
    /// </summary>
    private static Stream CreateStream(byte[] array)
    {
        const int key = 18;

        if (array == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        return new MemoryStream(array);
    }

    /// <summary>
    /// Uses the same security and incremental-update tests as Save, except that m_stream.CanWrite
    /// takes the place of the version comparison.
    /// </summary>
    public void SaveToFile()
    {
        const int key = 13;

        this.m_stream.Position = 0L;

        if (!this.m_stream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", key));
        }

        OutputWriter writer = new OutputWriter(this.m_stream);

        try
        {
            // When these tests pass, the document is saved straight into m_stream from position 0,
            // and the method returns without touching the file on disk.
            if (this.Security.Enabled == this.m_encrypted
                && (!this.m_encrypted || !this.Security.Encryptor.IsChanged())
                && this.FileStructure.IncrementalUpdate
                && this.m_stream.CanWrite)
            {
                writer.Seek(0L);
                this.Save(this.m_stream);
                return;
            }

            // Otherwise the full document is written into m_buffer; without a file path the method
            // stops there.
            this.Save(this.m_buffer);

            if (string.IsNullOrEmpty(this.m_filePath))
            {
                return;
            }

            // FileMode.Open requires the file at m_filePath to exist already; it is opened for
            // writing only.
            FileStream fileStream = new FileStream(this.m_filePath, FileMode.Open, FileAccess.Write);

            try
            {
                int length = (int)this.m_stream.Length;
                this.m_stream.Position = 0L;
                byte[] buffer = new byte[length];
                this.m_stream.Read(buffer, 0, length);
                fileStream.Write(buffer, 0, length);
                fileStream.Flush();
            }
            finally
            {
                if (fileStream != null)
                {
                    ((IDisposable)fileStream).Dispose();
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }

    /// <summary>
    /// Does nothing if a form already exists; otherwise it creates an empty form, stores a
    /// reference to it in the catalog and registers it, so the Form getter returns it from then on.
    /// </summary>
    public void EnsureForm()
    {
        const int key = 17;

        if (this.m_form == null)
        {
            this.m_form = new PdfFormWidget(this.CrossTable);
            this.Catalog.SetEntry(PdfNamedAction.b("", key), new PdfReferenceHolder((IPdfWrapper)this.m_form));
            this.Catalog.SetForm(this.m_form);
        }
    }

    /// <summary>
    /// Rejects null or empty names and forms without fields, finds the named signature field,
    /// verifies its signature over the bytes in its byte range, and then requires that range to end
    /// exactly at the end of m_stream.
    /// </summary>
    internal override bool VerifySignature(string fieldName)
    {
        const int key = 10;

        if (fieldName == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }

        if (fieldName == string.Empty)
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }

        PdfFormWidget formWidget = (PdfFormWidget)this.Form;

        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", key));
            }

            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", key));
            }
        }

        PdfSignatureFieldWidget sigFieldWidget = this.FindSignatureField(formWidget, fieldName);

        if (sigFieldWidget == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", key), fieldName));
        }

        PdfDictionary2 sigFormDictionary = sigFieldWidget.Dictionary;

        try
        {
            PdfDictionary2 sigFieldDictionary;

            // The signature dictionary may be stored directly in the field or behind an indirect
            // reference; both forms are accepted, and a missing dictionary gives false instead of
            // an exception.
            if (sigFormDictionary.GetItem(PdfNamedAction.b("", key)) is PdfReferenceHolder)
            {
                sigFieldDictionary = (sigFormDictionary.GetItem(PdfNamedAction.b("", key)) as PdfReferenceHolder).GetObject() as PdfDictionary2;
            }
            else
            {
                sigFieldDictionary = sigFormDictionary.GetItem(PdfNamedAction.b("", key)) as PdfDictionary2;
            }

            if (sigFieldDictionary == null)
            {
                return false;
            }

            PdfArray byteRange = sigFieldDictionary.GetItem(PdfNamedAction.b("", key)) as PdfArray;
            byte[] data = this.ReadSignedBytes(byteRange);
            bool verified = PdfSignatureReader.FromDictionary(sigFieldDictionary).Verify(data);

            if (verified)
            {
                // Any content after the last signed range makes the result false. For example,
                // ByteRange [0 840 960 2000] ends at 960 + 2000 = 2960, so a 3100-byte stream
                // fails even though the signature itself verified.
                int signedLength = 0;

                if (byteRange.GetCount() >= 2)
                {
                    int start = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                    int length = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                    signedLength = start + length;
                }

                if (this.m_stream.Length != signedLength)
                {
                    verified = false;
                }
            }

            return verified;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), fieldName));
        }
    }

    /// <summary>
    /// Simply the negation of VerifySignature, so it throws in the same cases.
    /// </summary>
    internal bool IsSignatureInvalid(string fieldName)
    {
        return !this.VerifySignature(fieldName);
    }

    /// <summary>
    /// Returns the first signature field whose Signature name matches, or else the first whose
    /// dictionary holds a string entry equal to the name; it returns null when neither is found.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string fieldName)
    {
        const int key = 7;

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;

            if (field == null)
            {
                continue;
            }

            PdfDictionary2 currentDictionary = field.Dictionary;

            if (field.Signature != null && field.Signature.SignatureName == fieldName)
            {
                return field;
            }

            if (currentDictionary == null || currentDictionary.GetItem(PdfNamedAction.b("", key)) == null)
            {
                continue;
            }

            if ((currentDictionary.GetItem(PdfNamedAction.b("", key)) as PdfString).GetValue() == fieldName)
            {
                return field;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true if any signature field holds an array of dictionaries in which one entry
    /// resolves to a given string; otherwise the answer depends on whether a dictionary referenced
    /// from the catalog contains a given key.
    /// </summary>
    internal bool HasSignatures()
    {
        const int key = 10;

        PdfFormWidget form = (PdfFormWidget)this.Form;

        if (form != null)
        {
            if (form.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", key));
            }

            if (form.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", key));
            }
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;

            if (field == null)
            {
                continue;
            }

            PdfDictionary2 signDictionary = field.Dictionary;

            if (!signDictionary.ContainsKey2(PdfNamedAction.b("", key)))
            {
                continue;
            }

            PdfArray array = PdfCrossTable.Dereference(signDictionary.GetItem(PdfNamedAction.b("", key))) as PdfArray;

            // Each element of the dereferenced array is expected to be a dictionary; elements
            // without the looked-up key are skipped.
            foreach (PdfDictionary2 signSecDictionary in array)
            {
                if (!signSecDictionary.ContainsKey2(PdfNamedAction.b("", key)))
                {
                    continue;
                }

                if ((PdfCrossTable.Dereference(signSecDictionary.GetItem(PdfNamedAction.b("", key))) as PdfString).GetValue() == PdfNamedAction.b("", key))
                {
                    return true;
                }
            }
        }

        PdfDictionary2 permissions = PdfCrossTable.Dereference(this.Catalog.GetItem(PdfNamedAction.b("", key))) as PdfDictionary2;

        if (permissions == null)
        {
            return false;
        }

        return permissions.ContainsKey2(PdfNamedAction.b("", key));
    }

    /// <summary>
    /// Removes from the form the signature fields that HasSignatures would count, using the same
    /// array and string test, and then removes the key from the catalog dictionary that
    /// HasSignatures checks last.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        const int key = 5;

        PdfFormWidget formWidget = (PdfFormWidget)this.Form;

        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", key));
            }

            if (formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", key));
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget sigFieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;

            if (sigFieldWidget == null)
            {
                continue;
            }

            PdfDictionary2 dictionary = sigFieldWidget.Dictionary;

            if (!dictionary.ContainsKey2(PdfNamedAction.b("", key)))
            {
                continue;
            }

            PdfArray array = PdfCrossTable.Dereference(dictionary.GetItem(PdfNamedAction.b("", key))) as PdfArray;

            foreach (PdfDictionary2 signSecDictionary in array)
            {
                if (!signSecDictionary.ContainsKey2(PdfNamedAction.b("", key)))
                {
                    continue;
                }

                if ((PdfCrossTable.Dereference(signSecDictionary.GetItem(PdfNamedAction.b("", key))) as PdfString).GetValue() == PdfNamedAction.b("", key))
                {
                    formWidget.FieldsWidget.Remove(sigFieldWidget);
                }
            }
        }

        PdfDictionary2 permissions = PdfCrossTable.Dereference(this.Catalog.GetItem(PdfNamedAction.b("", key))) as PdfDictionary2;

        // Nothing more happens when the catalog dictionary is missing or lacks the key.
        if (permissions == null || !permissions.ContainsKey2(PdfNamedAction.b("", key)))
        {
            return;
        }

        permissions.RemoveKey(PdfNamedAction.b("", key));
    }

    /// <summary>
    /// Returns null when no signature dictionary matches the name, when the looked-up entry is a
    /// PDF null, or when reading the digest throws; otherwise the digest comes from the signature
    /// reader.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName)
    {
        const int key = 7;
        byte[] digest = null;

        PdfDictionary2 currentDictionary = this.FindSignatureDictionary(signatureName);

        if (currentDictionary == null)
        {
            return null;
        }

        try
        {
            IPdfPrimitive item = currentDictionary.GetItem(PdfNamedAction.b("", key));

            if (item is PdfNull)
            {
                digest = null;
            }
            else
            {
                digest = PdfSignatureReader.FromDictionary(currentDictionary).GetDigest();
            }
        }
        catch
        {
            return null;
        }

        return digest;
    }

    /// <summary>
    /// Returns null when the name matches no signature, and otherwise the bytes of a string entry;
    /// a missing entry or one of the wrong type becomes an ArgumentException that names the
    /// signature.
    /// </summary>
    internal byte[] GetSignatureData(string signatureName)
    {
        const int key = 16;
        byte[] data;

        PdfDictionary2 signature = this.FindSignatureDictionary(signatureName);

        if (signature == null)
        {
            return null;
        }

        try
        {
            data = (signature.GetItem(PdfNamedAction.b("", key)) as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), signatureName));
        }

        return data;
    }

    /// <summary>
    /// Uses the same name checks and empty-form checks as VerifySignature, matches fields by a
    /// string entry in their dictionary, and returns the linked dictionary, whether it is
    /// referenced or direct.
    /// </summary>
    internal PdfDictionary2 FindSignatureDictionary(string signatureName)
    {
        const int key = 8;

        if (signatureName == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }

        if (signatureName == string.Empty)
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }

        PdfFormWidget form = (PdfFormWidget)this.Form;

        if (form != null)
        {
            if (form.FieldsWidget == null)
            {
                throw new ApplicationException(PdfNamedAction.b("", key));
            }

            if (form.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", key));
            }
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget widget = form.FieldsWidget[i] as PdfSignatureFieldWidget;

            if (widget == null)
            {
                continue;
            }

            PdfDictionary2 dictionary = widget.Dictionary;

            if (dictionary == null || dictionary.GetItem(PdfNamedAction.b("", key)) == null)
            {
                continue;
            }

            // Fields whose name entry differs are skipped, so the first field with an equal name
            // is the one returned.
            if ((dictionary.GetItem(PdfNamedAction.b("", key)) as PdfString).GetValue() != signatureName)
            {
                continue;
            }

            if (dictionary.GetItem(PdfNamedAction.b("", key)) is PdfReferenceHolder)
            {
                return (dictionary.GetItem(PdfNamedAction.b("", key)) as PdfReferenceHolder).GetObject() as PdfDictionary2;
            }

            // Gives null when the entry is neither a reference nor a dictionary.
            return dictionary.GetItem(PdfNamedAction.b("", key)) as PdfDictionary2;
        }

        return null;
    }

    /// <summary>
    /// The byte range is read as (start, length) pairs, and a trailing element of an odd-length
    /// array is ignored. A first pass checks that each pair lies inside m_stream and adds up the
    /// lengths; for example, [0 100 150 50] gives 150, which sizes the result buffer.
    /// </summary>
    private byte[] ReadSignedBytes(PdfArray byteRange)
    {
        int offset = 0;
        long streamLength = this.m_stream.Length;
        long total = 0L;

        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            long start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
            long length = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();

            // A negative start or length, a range ending past the stream, or a total longer than
            // the stream all throw before any memory is allocated.
            if (start < 0L || length < 0L || start + length > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }

            total += length;

            if (total > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }

        offset = (int)total;

        byte[] data = new byte[offset];
        offset = 0;

        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            this.ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue());
            offset = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
        }

        return data;
    }

    /// <summary>
    /// Saves and restores the stream position, so reading a signed segment does not move m_stream
    /// for other readers; the return value is the count that Read reports.
    /// </summary>
    private int ReadAt(byte[] data, int dataStartPos, int arrayOffset, int length)
    {
        long currentPosition = this.m_stream.Position;
        this.m_stream.Seek(dataStartPos, SeekOrigin.Begin);
        int read = this.m_stream.Read(data, arrayOffset, length);
        this.m_stream.Seek(currentPosition, SeekOrigin.Begin);

        return read;
    }

    /// <summary>
    /// Replaces any cached collection, makes sure the catalog has a names dictionary, and attaches
    /// the new collection as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        this.m_attachments = new PdfAttachmentCollection();
        this.Catalog.CreateNames();
        this.Catalog.GetNames().SetEmbeddedFiles(this.m_attachments);

        return this.m_attachments;
    }

    /// <summary>
    /// Replaces any cached collection and stores a reference to the new one in the catalog, so it
    /// is written out with the document.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        const int key = 11;

        this.m_bookmarks = new PdfBookmarkCollection();
        this.Catalog.SetEntry(PdfNamedAction.b("", key), new PdfReferenceHolder((IPdfWrapper)this.m_bookmarks));

        return this.m_bookmarks;
    }

    /// <summary>
    /// PrepareSave runs first. An incremental update is used only when the encryption state matches
    /// the one found at load, the encryptor is unchanged, incremental updates are allowed, and the
    /// header version still equals FileStructure.Version.
    /// </summary>
    public override void Save(Stream stream)
    {
        PdfCrossTable crossTable = null;
        OutputWriter writer = new OutputWriter(stream);

        try
        {
            this.PrepareSave();

            // For example, a document loaded as 1.4 whose FileStructure.Version is then set to 1.7
            // fails the last test and is rewritten in full; passing false keeps ReadVersion from
            // changing IncrementalUpdate here.
            bool incremental = this.Security.Enabled == this.m_encrypted
                && (!this.m_encrypted || !this.Security.Encryptor.IsChanged())
                && this.FileStructure.IncrementalUpdate
                && this.ReadVersion(false) == this.FileStructure.Version;

            if (incremental)
            {
                // The incremental path first writes every original byte, and then the new and
                // changed objects after them.
                this.CopyOriginal(writer);
                this.WriteDocument(writer);
            }
            else
            {
                crossTable = this.CrossTable;
                // A full rewrite swaps in a fresh cross table over the same source and encrypt
                // dictionary, so all objects are written again; the finally block restores the
                // original table even when writing throws.
                base.SetCrossTable(new PdfCrossTable(crossTable.GetSource(), crossTable.GetEncryptDictionary()));
                this.CrossTable.SetDocument(this);

                try
                {
                    this.WriteDocument(writer);
                }
                finally
                {
                    base.SetCrossTable(crossTable);
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to add; each field is then added
    /// along with the page it belongs to.
    /// </summary>
    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fieldsWidget)
    {
        if (fieldsWidget.Count > 0)
        {
            if (this.Form == null)
            {
                this.EnsureForm();
            }
        }

        for (int i = 0, count = fieldsWidget.Count; i < count; i++)
        {
            PdfField field = fieldsWidget[i];
            this.Form.Fields.AddField(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> annotsClone)
    {
        return this.Pages.ClonePage(doc, page, annotsClone);
    }

    /// <summary>
    /// Usually already filled by SyncDocumentInformation during Load; otherwise the trailer's
    /// information dictionary is wrapped, and if there is none the base class's DocumentInformation
    /// is used.
    /// </summary>
    public override PdfDocumentInformation DocumentInfo
    {
        get
        {
            const int key = 2;

            if (this.m_documentInformation == null)
            {
                PdfDictionary2 trailer = this.CrossTable.GetTrailer();
                PdfDictionary2 info = PdfCrossTable.Dereference(trailer.GetItem(PdfNamedAction.b("", key))) as PdfDictionary2;

                if (info == null)
                {
                    this.m_documentInformation = base.DocumentInformation;
                }
                else
                {
                    this.m_documentInformation = new PdfDocumentInformation(info, this.Catalog);
                }
            }

            return this.m_documentInformation;
        }
    }

    /// <summary>
    /// Because EnsureForm fills m_form and the Form getter returns the cached value first, this
    /// never returns null, unlike the Form property.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = this.Form as PdfFormWidget;

        if (formWidget == null)
        {
            this.EnsureForm();
        }

        return this.Form;
    }

    /// <summary>
    /// Releases managed resources and suppresses the finalizer, since ReleaseResources has already
    /// run.
    /// </summary>
    public override void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// Runs only once. Page renderers are disposed only on an explicit dispose, the stream is
    /// closed only when m_closeStream is set, and the cached stream, form, pages and bookmarks are
    /// always cleared.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (this.m_disposed)
        {
            return;
        }

        this.m_disposed = true;

        if (disposing && this.Pages.Count > 0)
        {
            for (int i = 0; i < this.Pages.Count; i++)
            {
                PdfPageBase page = this.Pages[i];
                IRenderOptions renderer = page.RenderPage;

                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }

        if (this.m_closeStream && this.m_stream != null)
        {
            this.m_stream.Close();
            this.m_stream.Dispose();
        }

        this.m_stream = null;
        this.m_form = null;
        this.MPages = null;
        this.m_bookmarks = null;
    }

    /// <summary>
    /// Clears the sections before the base close, then disposes, so the document cannot be used
    /// again.
    /// </summary>
    public override void Close(bool disposing)
    {
        this.m_sections = null;
        base.Close(disposing);
        this.Dispose();
    }

    /// <summary>
    /// MemberwiseClone copies only references, so the clone shares m_stream, the cross table and
    /// the cached wrappers; disposing either copy clears its own fields and may close the shared
    /// stream.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Gets or creates a dictionary in the catalog, puts a new number array in it, and fills that
    /// array with one pair per kid of the page tree root: the index of the kid's first page, then
    /// its page-number element.
    /// </summary>
    internal void BuildPageNumbers()
    {
        const int key = 14;

        PdfDictionary2 dictionary = this.Catalog.GetItem(PdfNamedAction.b("", key)) as PdfDictionary2;

        if (dictionary == null)
        {
            dictionary = new PdfDictionary2();
            this.Catalog.SetItem(PdfNamedAction.b("", key), dictionary);
        }

        PdfArray numbers = new PdfArray();
        dictionary.SetItem(PdfNamedAction.b("", key), numbers);

        IPdfPrimitive item = this.Catalog.GetItem(PdfNamedAction.b("", key));
        PdfDictionary2 reference = this.CrossTable.GetObject(item) as PdfDictionary2;
        PdfArray kidsArray = reference.GetItem(PdfNamedAction.b("", key)) as PdfArray;
        int totalCount = 0;

        // For example, kids holding 3 and 5 pages give [0 e0 3 e1], since totalCount grows by the
        // size of each kid's array; a null page number is replaced by a default PdfPageNumber.
        for (int i = 0; i < kidsArray.GetCount(); i++)
        {
            PdfPageNumber pageNumber = this.m_pageNumbers[i];

            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }

            numbers.Add(new PdfNumber(totalCount));
            PdfReferenceHolder kid = kidsArray.GetItem(i) as PdfReferenceHolder;
            PdfDictionary2 list = this.CrossTable.GetObject(kid) as PdfDictionary2;
            PdfArray array = list.GetItem(PdfNamedAction.b("", key)) as PdfArray;
            totalCount += array.GetCount();
            numbers.Add(((IPdfWrapper)pageNumber).GetElement());
        }
    }

    internal override bool WasEncrypted
    {
        get
        {
            return this.m_encrypted;
        }
    }

    /// <summary>
    /// The order matters. The cross table must be set before InitializeSecurity reads it, the
    /// encryptor is attached before the catalog is created, and SyncDocumentInformation needs both
    /// the catalog and m_encrypted.
    /// </summary>
    private void Load(Stream stream)
    {
        const int key = 0;

        // Parsing needs random access, so a stream that cannot both read and seek is rejected.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        }

        this.m_stream = stream;
        PdfObjectCollection objects = new PdfObjectCollection();
        base.SetObjects(objects);
        this.m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, this);

        // When the reader reports the cross-reference data as invalid, the object offsets are
        // rebuilt by scanning the whole stream, and the reader uses them instead.
        if (!crossTable.GetReader().IsValid)
        {
            ObjectScanner scanner = new ObjectScanner(stream, crossTable.GetReader());
            Dictionary<long, CrossRefReader.ObjectReference> offsets = scanner.Scan();
            crossTable.GetReader().SetObjectOffsets(offsets, crossTable);
        }

        base.SetCrossTable(crossTable);
        this.m_encrypted = this.InitializeSecurity();
        base.SetCatalog(this.CreateCatalog());
        this.SyncDocumentInformation();
        this.LoadVersion();
        this.LoadTaggedState();
    }

    /// <summary>
    /// Sets TaggedPdf from a boolean in a dictionary of the document catalog; if the dictionary or
    /// the key is missing, the current value is kept.
    /// </summary>
    private void LoadTaggedState()
    {
        const int key = 11;

        PdfDictionary2 markInfo = this.CrossTable.GetDocumentCatalog().GetItem(PdfNamedAction.b("", key)) as PdfDictionary2;

        if (markInfo == null || !markInfo.ContainsKey2(PdfNamedAction.b("", key)))
        {
            return;
        }

        PdfBoolean marked = markInfo.GetItem(PdfNamedAction.b("", key)) as PdfBoolean;
        this.FileStructure.TaggedPdf = marked.GetValue();
    }

    /// <summary>
    /// LoadFile is true only while Version is set from the file, and ReadVersion is called with
    /// true so that it may change IncrementalUpdate.
    /// </summary>
    private void LoadVersion()
    {
        this.FileStructure.LoadFile = true;
        this.FileStructure.Version = this.ReadVersion(true);
        this.FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the first header token from position 0, takes the second token as the version, and
    /// replaces it with the catalog's version string when the header's string sorts before it. A
    /// header that does not start with the expected prefix, or a token not found in the map, gives
    /// Version1_5.
    /// </summary>
    private PdfVersion ReadVersion(bool loading)
    {
        const int key = 12;

        PdfVersion result = PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(this.m_stream);
        reader.SetPosition(0L);
        string header = reader.ReadToken();
        string catalogVersion = string.Empty;

        if (this.Catalog != null && this.Catalog.ContainsKey2(PdfNamedAction.b("", key)))
        {
            IPdfPrimitive item = this.Catalog.GetItem(PdfNamedAction.b("", key));

            if (item is PdfReferenceHolder)
            {
                item = (item as PdfReferenceHolder).GetObject();
            }

            catalogVersion = PdfNamedAction.b("", key) + (item as PdfName).GetValue();
        }

        if (!header.StartsWith(PdfNamedAction.b("", key)))
        {
            return result;
        }

        header = reader.ReadToken();

        if (header == null)
        {
            return result;
        }

        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }

        // The map with eight version tokens and indexes 0 to 7 is built on first use and kept in
        // the shared CharacterMaps.VersionMap for all later calls.
        if (CharacterMaps.VersionMap == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add(PdfNamedAction.b("", key), 0);
            dictionary.Add(PdfNamedAction.b("", key), 1);
            dictionary.Add(PdfNamedAction.b("", key), 2);
            dictionary.Add(PdfNamedAction.b("", key), 3);
            dictionary.Add(PdfNamedAction.b("", key), 4);
            dictionary.Add(PdfNamedAction.b("", key), 5);
            dictionary.Add(PdfNamedAction.b("", key), 6);
            dictionary.Add(PdfNamedAction.b("", key), 7);
            CharacterMaps.VersionMap = dictionary;
        }

        int index;
        if (!CharacterMaps.VersionMap.TryGetValue(header, out index))
        {
            return result;
        }

        switch (index)
        {
            case 0:
                result = PdfVersion.Version1_0;
                break;
            case 1:
                result = PdfVersion.Version1_1;
                break;
            case 2:
                result = PdfVersion.Version1_2;
                // A Version1_2 file read while loading turns off incremental updates, so the next
                // Save rewrites the whole document.
                if (loading)
                {
                    this.FileStructure.IncrementalUpdate = false;
                }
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
    /// Wraps the cross table's catalog dictionary, links the two, and lets CheckCatalog mark the
    /// document dirty.
    /// </summary>
    private DocumentInfo CreateCatalog()
    {
        DocumentInfo catalog = new DocumentInfo(this, this.CrossTable.GetDocumentCatalog());
        PdfObjects.Link((IPdfPrimitive)this.CrossTable.GetDocumentCatalog(), (IPdfPrimitive)catalog);
        this.CheckCatalog(catalog);

        return catalog;
    }

    /// <summary>
    /// Marks the document dirty when a catalog entry, reached directly or through a reference,
    /// contains certain keys; the second catalog entry is checked only if the first did not already
    /// mark it.
    /// </summary>
    private void CheckCatalog(PdfDictionary2 catalog)
    {
        const int key = 14;

        if (catalog.ContainsKey2(PdfNamedAction.b("", key)))
        {
            if (catalog.GetItem(PdfNamedAction.b("", key)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.GetItem(PdfNamedAction.b("", key)) as PdfReferenceHolder;
                PdfDictionary2 target = holder.GetObject() as PdfDictionary2;

                if (target != null && target.ContainsKey2(PdfNamedAction.b("", key)))
                {
                    this.SetDirty(true);
                }
            }
            else if (catalog.GetItem(PdfNamedAction.b("", key)) is PdfDictionary2)
            {
                PdfDictionary2 direct = catalog.GetItem(PdfNamedAction.b("", key)) as PdfDictionary2;

                if (direct.ContainsKey2(PdfNamedAction.b("", key)) || direct.ContainsKey2(PdfNamedAction.b("", key)))
                {
                    this.SetDirty(true);
                }
            }
        }

        if (this.IsDirty || !catalog.ContainsKey2(PdfNamedAction.b("", key)))
        {
            return;
        }

        if (catalog.GetItem(PdfNamedAction.b("", key)) is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog.GetItem(PdfNamedAction.b("", key)) as PdfReferenceHolder;
            PdfDictionary2 target = holder.GetObject() as PdfDictionary2;

            if (target != null && (target.ContainsKey2(PdfNamedAction.b("", key)) || target.ContainsKey2(PdfNamedAction.b("", key))))
            {
                this.SetDirty(true);
            }
        }
        else if (catalog.GetItem(PdfNamedAction.b("", key)) is PdfDictionary2)
        {
            PdfDictionary2 direct = catalog.GetItem(PdfNamedAction.b("", key)) as PdfDictionary2;

            if (direct.ContainsKey2(PdfNamedAction.b("", key)) || direct.ContainsKey2(PdfNamedAction.b("", key)))
            {
                this.SetDirty(true);
            }
        }
    }

    private void SyncDocumentInformation()
    {
        const int key = 5;

        PdfDictionary2 info = null;
        // A trailer entry that is not a reference is wrapped in a holder, and the resolved
        // dictionary is added to the cross table's object list so it is written with the other
        // objects.
        IPdfPrimitive item = this.CrossTable.GetTrailer().GetItem(PdfNamedAction.b("", key));

        if (item != null)
        {
            if (item is PdfReferenceHolder)
            {
                info = PdfCrossTable.Dereference(item) as PdfDictionary2;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(item);
                info = PdfCrossTable.Dereference(holder) as PdfDictionary2;

                if (info != null)
                {
                    this.CrossTable.GetObjectList().Add(info);
                }
            }
        }

        // Only for encrypted documents with XMP metadata: each information entry that exists is
        // overwritten with the XMP value when that value is non-empty and differs, covering
        // producer, creator, title, creator tool, creation date and modification date.
        if (info != null && this.m_encrypted && this.Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = this.Catalog.GetMetadata();

            if (info.ContainsKey2(PdfNamedAction.b("", key))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.b("", key)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", key), new PdfString(metadata.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey2(PdfNamedAction.b("", key))
                && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetItem(PdfNamedAction.b("", key)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", key), new PdfString(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }

            if (info.ContainsKey2(PdfNamedAction.b("", key))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetItem(PdfNamedAction.b("", key)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", key), new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (info.ContainsKey2(PdfNamedAction.b("", key))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.b("", key)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", key), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey2(PdfNamedAction.b("", key))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.b("", key)) as PdfString).GetValue())
            {
                // Dates are compared by their default ToString form, but written with an explicit
                // format string.
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.SetItem(PdfNamedAction.b("", key), new PdfString(createDate.ToString(PdfNamedAction.b("", key))));
            }

            if (info.ContainsKey2(PdfNamedAction.b("", key))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.b("", key)) as PdfString).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetItem(PdfNamedAction.b("", key), new PdfString(modifyDate.ToString(PdfNamedAction.b("", key))));
            }
        }

        // The wrapper is linked to the raw dictionary, so the DocumentInfo getter later returns
        // this object instead of building a new one.
        if (info != null)
        {
            this.m_documentInformation = new PdfDocumentInformation(info, this.Catalog);
            PdfObjects.Link((IPdfPrimitive)info, ((IPdfWrapper)this.m_documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Returns false for documents without an encrypt dictionary. Otherwise the trailer array's
    /// first string and the password, empty when none was given, must pass Authenticate; a missing
    /// array or a failed authentication throws PdfDocumentException.
    /// </summary>
    private bool InitializeSecurity()
    {
        const int key = 7;

        PdfDictionary2 trailer = this.CrossTable.GetTrailer();
        PdfDictionary2 encryptDictionary = this.CrossTable.GetEncryptDictionary();

        if (encryptDictionary == null)
        {
            return false;
        }

        if (this.m_password == null)
        {
            this.m_password = string.Empty;
        }

        IPdfPrimitive item = trailer.GetItem(PdfNamedAction.b("", key));

        if (item == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", key));
        }

        PdfArray array = item as PdfArray;
        PdfString helperString = array.GetItem(0) as PdfString;
        PdfEncryptor encryptor = new PdfEncryptor();

        if (encryptDictionary.ContainsKey2(PdfNamedAction.b("", key)))
        {
            // The metadata-encryption flag is set from the encrypt dictionary before
            // ReadFromDictionary reads the other settings.
            encryptor.SetEncryptMetadata((encryptDictionary.GetItem(PdfNamedAction.b("", key)) as PdfBoolean).GetValue());
        }

        encryptor.ReadFromDictionary(encryptDictionary);

        if (!encryptor.Authenticate(this.m_password, helperString))
        {
            throw new PdfDocumentException(PdfNamedAction.b("", key));
        }

        // After authentication the encryptor becomes the document's security object and is
        // attached to the cross table, so the catalog read next can be decrypted.
        encryptDictionary.SetDirect(false);

        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.SetSecurity(security);
        this.CrossTable.SetEncryptor(encryptor);

        return true;
    }

    /// <summary>
    /// Dereferences a catalog entry as a dictionary; when it has no non-empty array under the
    /// looked-up key and the catalog has that key, the dictionary is taken again from the catalog.
    /// The Form getter uses the result as the form root.
    /// </summary>
    internal PdfDictionary2 GetCatalogPages()
    {
        const int key = 6;

        DocumentInfo catalog = this.Catalog;
        PdfDictionary2 dictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", key))) as PdfDictionary2;
        PdfArray fields = new PdfArray();

        if (dictionary != null && dictionary.ContainsKey2(PdfNamedAction.b("", key)))
        {
            fields = dictionary.GetItem(PdfNamedAction.b("", key)) as PdfArray;
        }

        if (catalog.ContainsKey2(PdfNamedAction.b("", key)) && fields.GetCount() == 0)
        {
            dictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", key))) as PdfDictionary2;
        }

        return dictionary;
    }

    /// <summary>
    /// Null when the catalog lacks the entry or it does not resolve to a dictionary; the
    /// Attachments getter then creates a new collection.
    /// </summary>
    private PdfDictionary2 GetNamesDictionary()
    {
        const int key = 1;

        DocumentInfo catalog = this.Catalog;
        PdfDictionary2 names = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", key))) as PdfDictionary2;

        return names;
    }

    /// <summary>
    /// Page numbers are rebuilt before the cross table is saved so the new array is included, and
    /// the trailer writer is set only after the objects have been written.
    /// </summary>
    private void WriteDocument(OutputWriter writer)
    {
        writer.SetDocument(this);

        if (this.m_pageNumbersChanged)
        {
            this.BuildPageNumbers();
        }

        this.CrossTable.Save(writer);

        PdfIncrementalWriter trailerWriter = new PdfIncrementalWriter(writer);
        base.SetTrailerWriter(trailerWriter);
    }

    /// <summary>
    /// Copies the whole of m_stream from position 0 into the writer; this forms the first part of
    /// an incremental save.
    /// </summary>
    private void CopyOriginal(OutputWriter writer)
    {
        long length = this.m_stream.Length;
        byte[] array = new byte[length];
        this.m_stream.Position = 0L;
        this.m_stream.Read(array, 0, (int)length);
        writer.Write(array);
    }

    /// <summary>
    /// Copies the whole stream from position 0 into memory, drops trailing zero bytes and returns a
    /// new MemoryStream; for example, 10 bytes ending in three zeros give a 7-byte stream, and the
    /// source's position is left at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] content = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(content, 0, content.Length);
        int last = content.Length - 1;

        while (content[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(content, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);

        return result;
    }
}
