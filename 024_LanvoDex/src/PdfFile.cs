/*
 * Loads an existing PDF from a path, a byte array or a stream into an in-memory copy with its
 * trailing zero bytes removed. Load then parses the cross-reference data, security, catalog,
 * header version and tagging flag. Form, bookmark, attachment and signature-handler wrappers are
 * built lazily on first access and cached in fields until Dispose clears them. Signature queries
 * find signature fields in the form and read the signed byte ranges straight from the in-memory
 * source. Save either copies the original bytes and writes after them through the cross table, or
 * rewrites the whole document through a temporary cross table that is restored afterwards.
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

internal class PdfFile : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password passed by reference to Security.Load during Load, which may replace it. The
    /// stream-and-password constructors set it before Load runs.
    /// </summary>
    private string m_password;
    /// <summary>
    /// In-memory copy produced by TrimTrailingZeros, never the caller's stream or file. Every read
    /// for signatures, versions and saves goes through it, and Dispose sets it to null.
    /// </summary>
    private Stream m_sourceStream;
    /// <summary>
    /// Result of Security.Load. Both save paths compare it with Security.Enabled to decide whether
    /// an incremental write is still possible.
    /// </summary>
    private bool m_isEncrypted;
    /// <summary>
    /// Cached form. It stays null when the catalog has no form dictionary, the form is not flagged
    /// as flattened, and no terminal annotation yields a field.
    /// </summary>
    private PdfFormWidget __formWrapper;
    /// <summary>
    /// Keeps LoadTerminalFields to at most one run, so a document without fields is not rescanned
    /// on every InteractiveForm read.
    /// </summary>
    private bool m_fieldsLoaded;
    private PdfBookmarkCollection __outlineWrapper;
    /// <summary>
    /// Decides whether Dispose closes m_sourceStream. The path, byte-array and single-stream public
    /// constructors set it only after the chained constructor or Load has finished.
    /// </summary>
    private bool m_closeStream;
    private bool m_disposed;
    /// <summary>
    /// Target of the full rewrite in SaveChanges. Dispose closes and drops it whether or not
    /// m_closeStream is set.
    /// </summary>
    private MemoryStream m_modifiedStream;
    /// <summary>
    /// Holds only RGB, CMYK or GrayScale when set through ColorSpace, because the setter maps every
    /// other value to RGB.
    /// </summary>
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection __attachmentCollectionWrapper;
    private string m_userPassword;
    private PdfPageNumber m_pageNumberTemplate;
    /// <summary>
    /// Templates appended by the PageNumber setter. WritePageNumbers pairs the entry at index i
    /// with the i-th direct child of the page-tree root.
    /// </summary>
    private PdfPageNumberCollection m_pageNumberTemplatesRange;
    /// <summary>
    /// Makes WriteDocument call WritePageNumbers. The first PageNumber assignment sets it and
    /// nothing here clears it.
    /// </summary>
    private bool m_useRange;
    private bool m_modified;
    /// <summary>
    /// Set only by the path constructors. SaveChanges writes back to disk only when this is
    /// non-empty.
    /// </summary>
    private string m_sourceFilePath;
    /// <summary>
    /// Cached detection result. None means not yet detected or not conforming, so the getter
    /// repeats detection on each read while it is None.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// Lets InteractiveForm create a new empty form when the catalog has no form dictionary.
    /// </summary>
    private bool m_formFlattened;
    private PdfSignatureHandler m_signatureHandler;

    /// <summary>
    /// Gets or sets whether the loaded document is marked as modified.
    /// </summary>
    internal bool Modified
    {
        get { return m_modified; }
        set { m_modified = value; }
    }

    /// <summary>
    /// Page number template.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumberTemplate; }
        set
        {
            // Each assignment appends rather than replaces. Setting it twice leaves two templates,
            // which WritePageNumbers applies to the first and second child of the page tree.
            if (m_pageNumberTemplatesRange == null)
                m_pageNumberTemplatesRange = new PdfPageNumberCollection();
            m_useRange = true;
            m_pageNumberTemplatesRange.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the user password.
    /// </summary>
    internal string UserPassword
    {
        get { return m_userPassword; }
        set { m_userPassword = value; }
    }

    /// <summary>
    /// Gets the loaded document attachment.
    /// </summary>
    /// <value>Attachments.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once and then served from the cache.
            if (__attachmentCollectionWrapper == null)
            {
                // An existing attachment dictionary from the catalog is wrapped together with the
                // cross table and registered with the catalog.
                ContentWriter attachments = GetAttachmentDictionary();
                if (attachments != null)
                {
                    __attachmentCollectionWrapper = new PdfAttachmentCollection(attachments, CrossTable);
                    Catalog.SetAttachments(__attachmentCollectionWrapper);
                }
                else
                {
                    // CreateAttachments stores the new collection in the cache field itself, so
                    // its return value is not needed here.
                    CreateAttachments();
                }
            }
            return __attachmentCollectionWrapper;
        }
    }

    /// <summary>
    /// Gets or sets the color space of the document.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value outside the three supported spaces reads back as RGB.
            if (m_colorSpace == PdfColorSpace.RGB
                || m_colorSpace == PdfColorSpace.CMYK
                || m_colorSpace == PdfColorSpace.GrayScale)
            {
                return m_colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // For example, assigning any space other than RGB, CMYK or GrayScale stores RGB, so a
            // later get returns RGB.
            if (value == PdfColorSpace.RGB
                || value == PdfColorSpace.CMYK
                || value == PdfColorSpace.GrayScale)
            {
                m_colorSpace = value;
                return;
            }
            m_colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Gets or sets whether the form is flattened.
    /// </summary>
    public bool IsFormFlattened
    {
        get { return m_formFlattened; }
        set { m_formFlattened = value; }
    }

    /// <summary>
    /// Gets the interactive form of the document.
    /// </summary>
    public override PdfForm InteractiveForm
    {
        get
        {
            // Returns early once a form has been built, so the appearance flag further down is
            // applied only on that first build.
            if (__formWrapper != null)
                return __formWrapper;

            // GetPagesDictionary resolves the form dictionary from the catalog; null means the
            // catalog has none.
            ContentWriter formDictionary = GetPagesDictionary();
            if (formDictionary != null)
            {
                __formWrapper = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.SetForm(__formWrapper);
            }
            else if (IsFormFlattened)
            {
                __formWrapper = new PdfFormWidget(CrossTable);
                Catalog.SetProperty(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10), new PdfObjectReference(__formWrapper));
                Catalog.SetForm(__formWrapper);
            }

            // Fallback that builds a form from page annotations. m_fieldsLoaded is set before the
            // scan, so a scan that finds nothing is not repeated and later reads return null.
            if (__formWrapper == null && !m_fieldsLoaded)
            {
                m_fieldsLoaded = true;
                LoadTerminalFields();
            }

            // Applied only to a wrapper built from an existing dictionary. A boolean entry passes
            // its own value; a missing or non-boolean entry gives false.
            if (formDictionary != null && __formWrapper != null)
            {
                if (formDictionary.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10))
                    && formDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10)) is PdfBoolean)
                {
                    __formWrapper.SetNeedAppearances((formDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10)) as PdfBoolean).GetValue());
                }
                else
                {
                    __formWrapper.SetNeedAppearances(false);
                }
            }
            return __formWrapper;
        }
    }

    /// <summary>
    /// Builds the form from the terminal annotations of the pages.
    /// </summary>
    private void LoadTerminalFields()
    {
        // The local form serves only as a factory through FieldsWidget.CreateField. Fields are
        // stored in __formWrapper, which is created on the first non-null field, so a document
        // whose annotations yield no field keeps a null form.
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // The static IgnoreTerminalFields flag skips the whole scan, leaving __formWrapper as it
        // was.
        if (PdfPageBase.IgnoreTerminalFields)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            // Only PdfPageWidget pages expose TerminalAnnotation; other page kinds are skipped.
            if (!(Pages[i] is PdfPageWidget))
                continue;

            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (ContentWriter annotation in page.TerminalAnnotation)
            {
                field = form.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;

                if (__formWrapper == null)
                {
                    __formWrapper = new PdfFormWidget(CrossTable);
                    Catalog.SetForm(__formWrapper);
                }
                // The raw annotation and the field created from it are added together, which keeps
                // TerminalFields and FieldsWidget in step.
                __formWrapper.TerminalFields.Add(annotation);
                __formWrapper.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// Gets the bookmarks.
    /// </summary>
    /// <value>The bookmarks.</value>
    public override PdfBookmarkCollection BookmarkTree
    {
        get
        {
            if (__outlineWrapper == null)
            {
                // An existing outline entry is dereferenced, wrapped and loaded. Load is called
                // only on this path; the collection from CreateBookmarks is not loaded.
                if (Catalog.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 16)))
                {
                    ContentWriter outlines = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 16))) as ContentWriter;
                    __outlineWrapper = new PdfBookmarkCollection(outlines, CrossTable);
                    __outlineWrapper.Load();
                }
                else
                {
                    // CreateBookmarks also assigns __outlineWrapper, so this assignment stores the
                    // same reference again.
                    __outlineWrapper = CreateBookmarks();
                }
            }
            return __outlineWrapper;
        }
    }

    /// <summary>
    /// Gets the signature handler of the document.
    /// </summary>
    internal PdfSignatureHandler SignatureHandler
    {
        get
        {
            // Created on first access with this document and reused afterwards.
            if (m_signatureHandler == null)
            {
                m_signatureHandler = new PdfSignatureHandler(this);
            }
            return m_signatureHandler;
        }
    }

    /// <summary>
    /// Gets or sets the conformance level of the pdf document.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A previously detected or assigned level other than None is returned without
            // rescanning.
            if (m_conformanceLevel != PdfConformanceLevel.None)
            {
                return m_conformanceLevel;
            }

            // First source is an array in the catalog. Its items may be direct dictionaries or
            // references to them; anything else is skipped.
            PdfObjectArray outputIntents = Catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)) as PdfObjectArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    ContentWriter intent = outputIntents.GetItem(i) as ContentWriter;
                    if (intent == null && outputIntents.GetItem(i) is PdfObjectReference)
                    {
                        intent = (outputIntents.GetItem(i) as PdfObjectReference).GetObject() as ContentWriter;
                    }
                    if (intent == null)
                    {
                        continue;
                    }

                    // An intent whose subtype matches the first test ends the scan with Pdf_A1B.
                    PdfName subtype = intent.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    // The second test also needs a matching text entry in the document information
                    // dictionary, and gives Pdf_X1A2001.
                    if (subtype.GetValue() == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)))
                    {
                        PdfByteArrayValue propVal = DocumentInformation.Dictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)) as PdfByteArrayValue;
                        if (propVal.GetText() == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When the array exists and did not give Pdf_A1B, its result is final, so Pdf_X1A2001
            // or None returns here. The XMP metadata is consulted only when the array is missing
            // or gave Pdf_A1B.
            if (outputIntents != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return m_conformanceLevel;
            }

            // Second source is the XMP packet, searched two levels below the root: each child of
            // the root and each child of those.
            string nsPref = PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4);
            string pdfaid = PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isConform = false;

            foreach (XmlNode description in xmpMeta.ChildNodes)
            {
                foreach (XmlNode info in description.ChildNodes)
                {
                    // For each node, matching is tried first on a pair of attributes. Then, only
                    // for nodes whose inner XML contains a marker string, it is tried on a pair of
                    // child elements. The first match stops both loops through isConform.
                    XmlAttribute attrHref = info.Attributes[nsPref];
                    XmlAttribute attrParseType = info.Attributes[pdfaid];

                    if (attrHref != null && attrParseType != null
                        && attrHref.Value == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)
                        && attrParseType.Value == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isConform = true;
                        break;
                    }

                    if (!info.InnerXml.Contains(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)))
                    {
                        continue;
                    }

                    if (info[nsPref] != null
                        && info[nsPref].InnerText == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)
                        && info[pdfaid] != null
                        && info[pdfaid].InnerText == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        isConform = true;
                        break;
                    }

                    if (info[nsPref] != null
                        && info[nsPref].InnerText == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)
                        && info[pdfaid] != null
                        && info[pdfaid].InnerText == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))
                    {
                        // The second element test is the only way to get Pdf_A1A.
                        m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        isConform = true;
                        break;
                    }
                }

                if (isConform)
                {
                    break;
                }
            }

            if (isConform)
            {
                return m_conformanceLevel;
            }

            // No XMP match resets the level to None, which is not cached, so the next read repeats
            // the whole detection. This also discards a Pdf_A1B that came only from the array.
            m_conformanceLevel = PdfConformanceLevel.None;

            return m_conformanceLevel;
        }
        set
        {
            // Assigning None forces detection on the next read; any other value is returned as is.
            m_conformanceLevel = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFile"/> class.
    /// </summary>
    /// <param name="filePath">The file name which is ready for load.</param>
    public PdfFile(string filePath)
        : this(Sample(filePath), true)
    {
        // The chained constructor has already copied the file into memory and, since closeSource
        // is true, disposed the file stream. This flag only makes Dispose close the in-memory
        // copy.
        m_closeStream = true;
        m_sourceFilePath = filePath;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFile"/> class.
    /// </summary>
    /// <param name="filePath">The file name which is ready for load.</param>
    /// <param name="password">The password.</param>
    public PdfFile(string filePath, string password)
        : this(Sample(filePath), password)
    {
        // Chains to the public stream-and-password constructor, so a null password throws
        // ArgumentNullException there. UserPassword keeps the given value alongside m_password.
        m_closeStream = true;
        UserPassword = password;
        m_sourceFilePath = filePath;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFile"/> class.
    /// </summary>
    /// <param name="byteInput">The byte array to load PDF document.</param>
    public PdfFile(byte[] byteInput)
        : this(Sample(byteInput), true)
    {
        // Sample wraps the array without copying, but TrimTrailingZeros then copies it, so later
        // changes to the caller's array do not affect the document.
        m_closeStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFile"/> class.
    /// </summary>
    /// <param name="byteInput">The byte array to load PDF document.</param>
    /// <param name="password">The password.</param>
    public PdfFile(byte[] byteInput, string password)
        : this(Sample(byteInput), password)
    {
        // Chains to the public stream-and-password constructor, so a null password throws
        // ArgumentNullException before these assignments run.
        UserPassword = password;
        m_closeStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFile"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="closeSource">if set to <c>true</c> the source stream is disposed.</param>
    internal PdfFile(Stream stream, bool closeSource)
    {
        m_modifiedStream = new MemoryStream();
        if (stream != null)
        {
            // The source is read into memory first, which is why it can be disposed at once when
            // closeSource is true. Load then works only on the copy.
            Stream data = TrimTrailingZeros(stream);
            if (closeSource)
            {
                stream.Dispose();
            }

            Load(data);
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 15));
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFile"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="password">The password.</param>
    /// <param name="closeSource">if set to <c>true</c> the source stream is disposed.</param>
    internal PdfFile(Stream stream, string password, bool closeSource)
    {
        m_modifiedStream = new MemoryStream();
        if (stream != null)
        {
            Stream data = TrimTrailingZeros(stream);
            if (closeSource)
            {
                stream.Dispose();
            }

            // Must be set before Load, which passes it to Security.Load.
            m_password = password;
            Load(data);
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 16));
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFile"/> class
    /// </summary>
    /// <param name="stream">The stream to load PDF document.</param>
    public PdfFile(Stream stream)
    {
        m_modifiedStream = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 1));
        }

        // The caller's stream is copied and left open. m_closeStream, set after loading, affects
        // only the in-memory copy.
        Stream data = TrimTrailingZeros(stream);
        Load(data);
        m_closeStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfFile"/> class.
    /// </summary>
    /// <param name="stream">Stream.</param>
    /// <param name="password">String value used as password.</param>
    public PdfFile(Stream stream, string password)
    {
        m_modifiedStream = new MemoryStream();
        if (stream != null)
        {
            // A null stream and a null password both throw ArgumentNullException before anything
            // is read.
            if (password == null)
            {
                throw new ArgumentNullException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 3));
            }
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 3));
        }
        m_password = password;
        Stream data = TrimTrailingZeros(stream);
        Load(data);
    }

    /// <summary>
    /// Releases the resources of the document.
    /// </summary>
    protected override void ReleaseResources()
    {
        // Passes false, so page renderers are left alone. The streams are still closed and the
        // cached wrappers cleared.
        Dispose(false);
    }

    /// <summary>
    /// Opens the specified file for reading.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns></returns>
    private static Stream Sample(string filePath)
    {
        FileStream getStream;
        if (filePath == null)
            throw new ArgumentNullException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 19));
        // A missing file throws ArgumentException before any open is attempted.
        if (!File.Exists(filePath))
        {
            throw new ArgumentException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 19), PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 19));
        }
        FileInfo fi = new FileInfo(filePath);
        // Read-only files are opened with OpenRead directly.
        bool isRO = (fi.Attributes & FileAttributes.ReadOnly) != 0;
        if (isRO)
        {
            getStream = fi.OpenRead();
            return getStream;
        }
        // Other files first try a shared-read open; any IOException falls back to OpenRead.
        try
        {
            getStream = fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            getStream = fi.OpenRead();
        }

        return getStream;
    }

    /// <summary>
    /// Wraps the specified bytes array into a stream.
    /// </summary>
    /// <param name="byteInput">The byte array input.</param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException">
    /// </exception>
    private static Stream Sample(byte[] byteInput)
    {
        if (byteInput == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 1));
        }
        // The array is wrapped without copying; the constructor copies it afterwards through
        // TrimTrailingZeros.
        MemoryStream getStream = new MemoryStream(byteInput);
        return getStream;
    }

    /// <summary>
    /// Saves the changes of the document into its source.
    /// </summary>
    public void SaveChanges()
    {
        // Precondition: the document is not disposed, because m_sourceStream is null afterwards.
        // This stream is the in-memory copy, so writing to it changes memory, not the file.
        m_sourceStream.Position = 0;
        if (!m_sourceStream.CanWrite)
            throw new PdfException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 9));

        using (ObjectWriter writer = new ObjectWriter(m_sourceStream))
        {
            // Incremental path: encryption is unchanged in its on/off state and, when encrypted,
            // in its settings, and IncrementalUpdate is enabled. The output goes back into the
            // in-memory source.
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && m_sourceStream.CanWrite)
            {
                writer.Seek(0);
                Save(m_sourceStream);
                return;
            }

            // Otherwise the document is rewritten into m_modifiedStream. Documents loaded from a
            // byte array or stream stop here.
            Save(m_modifiedStream);
            if (string.IsNullOrEmpty(m_sourceFilePath))
                return;

            // For documents loaded from a path, the bytes of the in-memory source are written into
            // the file, which is opened with FileMode.Open and write access.
            using (FileStream file = new FileStream(m_sourceFilePath, FileMode.Open, FileAccess.Write))
            {
                int bufferLen = (int)m_sourceStream.Length;
                m_sourceStream.Position = 0;
                byte[] entireFile = new byte[bufferLen];
                m_sourceStream.Read(entireFile, 0, bufferLen);
                file.Write(entireFile, 0, bufferLen);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Creates the form when the document has none.
    /// </summary>
    public void InitializeForm()
    {
        // Does nothing when a form is already cached, so it never replaces a loaded form. A new
        // form is linked into the catalog by reference and registered.
        if (__formWrapper == null)
        {
            __formWrapper = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 18), new PdfObjectReference(__formWrapper));
            Catalog.SetForm(__formWrapper);
        }
    }

    /// <summary>
    /// Verifies the signature with the specified name.
    /// </summary>
    /// <param name="signatureName">The signature name.</param>
    /// <returns>true if the signature is valid.</returns>
    internal override bool VerifySignature(string signatureName)
    {
        // Null and empty names both throw ArgumentException.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8));

        PdfFormWidget form = (PdfFormWidget)Form;
        // A form that exists but has no fields throws ApplicationException before any search.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8));

        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        // An unknown name throws ApplicationException with the name formatted into the message.
        if (field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8), signatureName));

        ContentWriter fieldDictionary = field.Dictionary;
        try
        {
            ContentWriter signature;
            // The signature entry may be an indirect reference or a direct dictionary. A missing
            // or non-dictionary entry returns false.
            if (fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8)) is PdfObjectReference)
                signature = (fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8)) as PdfObjectReference).GetObject() as ContentWriter;
            else
                signature = fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8)) as ContentWriter;

            if (signature == null)
                return false;

            PdfObjectArray byteRange = signature.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8)) as PdfObjectArray;
            byte[] signedBytes = ReadSignedBytes(byteRange);
            // The cryptographic check runs over the bytes the byte range names, using a decoder
            // created from the signature dictionary.
            bool isValid = PdfSignatureDecoder.Create(signature).Verify(signedBytes);
            if (isValid)
            {
                // Coverage check: the last pair's offset plus length must equal the source length.
                // For example, the byte range [0, 100, 300, 700] covers 1000 bytes, so a 1000-byte
                // source stays valid, while 1200 bytes after an appended update turns the result
                // to false.
                int coveredLength = 0;
                if (byteRange.GetCount() >= 2)
                {
                    int offset = (byteRange.GetItem(byteRange.GetCount() - 2) as NumberObject).GetIntValue();
                    int length = (byteRange.GetItem(byteRange.GetCount() - 1) as NumberObject).GetIntValue();
                    coveredLength = offset + length;
                }
                if (m_sourceStream.Length != coveredLength)
                    isValid = false;
            }
            return isValid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8), signatureName));
        }
    }

    /// <summary>
    /// Checks whether the signature with the specified name is invalid.
    /// </summary>
    internal bool HasInvalidSignature(string signatureName)
    {
        // Plain negation, so every exception from VerifySignature passes through unchanged.
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Finds the signature field with the specified name.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        // Non-signature fields are skipped. The first field whose parsed Signature name, or whose
        // text entry in the field dictionary, equals signatureName is returned; otherwise null.
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            ContentWriter fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;

            if (fieldDictionary != null
                && fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 17)) != null
                && (fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 17)) as PdfByteArrayValue).GetText() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Checks whether the document contains a signature field.
    /// </summary>
    internal bool ContainsSignatureField()
    {
        // Same precondition as VerifySignature: a form without fields throws ApplicationException.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 5));

        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            ContentWriter fieldDictionary = field.Dictionary;
            // Only signature fields that carry an array entry are inspected. Each child dictionary
            // is tested for a text entry equal to a fixed string, and the first hit returns true.
            if (!fieldDictionary.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 5)))
                continue;

            PdfObjectArray kids = PdfObjectResolver.Dereference(fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 5))) as PdfObjectArray;
            foreach (ContentWriter kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 5))
                    && (PdfObjectResolver.Dereference(kid.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 5))) as PdfByteArrayValue).GetText() == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 5))
                {
                    return true;
                }
            }
        }

        // Fallback: returns true when the catalog entry resolves to a dictionary carrying a given
        // key, even if no field matched.
        ContentWriter acroForm = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 5))) as ContentWriter;
        if (acroForm == null || !acroForm.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 5)))
            return false;
        return true;
    }

    /// <summary>
    /// Removes the signature fields of the document.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        // Same precondition as VerifySignature: a form without fields throws ApplicationException.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4));

        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            ContentWriter fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)))
                continue;

            PdfObjectArray kids = PdfObjectResolver.Dereference(fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))) as PdfObjectArray;
            foreach (ContentWriter kid in kids)
            {
                if (kid.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))
                    && (PdfObjectResolver.Dereference(kid.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))) as PdfByteArrayValue).GetText() == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))
                {
                    // The field is removed for each child that passes the text test, using the
                    // same kind of child check as ContainsSignatureField.
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        // Afterwards a key is removed from the dictionary that the catalog entry resolves to, when
        // that key is present.
        ContentWriter acroForm = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4))) as ContentWriter;
        if (acroForm.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4)))
            acroForm.Remove(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 4));
    }

    /// <summary>
    /// Gets the contents of the signature with the specified name.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        // Null means no signature dictionary carries that name.
        ContentWriter signature = GetSignatureDictionary(signatureName);
        if (signature == null)
            return null;

        byte[] contents;
        try
        {
            IPdfPrimitive value = signature.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 17));
            // A stream-valued entry gives null contents, and any decoding failure also returns
            // null instead of throwing, unlike GetSignatureValue.
            if (value is PdfStreamObject)
                contents = null;
            else
                contents = PdfSignatureDecoder.Create(signature).GetContents();
        }
        catch
        {
            return null;
        }
        return contents;
    }

    /// <summary>
    /// Gets the raw value of the signature with the specified name.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName)
    {
        ContentWriter signature = GetSignatureDictionary(signatureName);
        if (signature == null)
            return null;

        byte[] value;
        try
        {
            // The entry is read as raw bytes. A missing or differently typed entry throws inside
            // the try and surfaces as ArgumentException.
            value = (signature.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 15)) as PdfByteArrayValue).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 15), signatureName));
        }
        return value;
    }

    /// <summary>
    /// Gets the signature dictionary with the specified name.
    /// </summary>
    internal ContentWriter GetSignatureDictionary(string signatureName)
    {
        // Validation matches VerifySignature: an empty name throws ArgumentException, and a form
        // without fields throws ApplicationException.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 7));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 7));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            ContentWriter fieldDictionary = field.Dictionary;
            // Fields are matched by a text entry on their dictionary; fields without that entry
            // are skipped.
            if (fieldDictionary == null || fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 7)) == null)
                continue;

            if ((fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 7)) as PdfByteArrayValue).GetText() != signatureName)
                continue;

            // The signature entry is returned dereferenced when it is a reference. Null is
            // returned when no field matches.
            if (fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 7)) is PdfObjectReference)
                return (fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 7)) as PdfObjectReference).GetObject() as ContentWriter;
            return fieldDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 7)) as ContentWriter;
        }
        return null;
    }

    /// <summary>
    /// Reads the bytes covered by the byte range of a signature.
    /// </summary>
    private byte[] ReadSignedBytes(PdfObjectArray byteRange)
    {
        // The first pass checks every start/count pair against the in-memory source before
        // anything is allocated. A negative value, a pair running past the end, or a running total
        // above the source length throws ArgumentOutOfRangeException. An odd trailing item is
        // ignored because both loops run count/2 times.
        long sourceLength = m_sourceStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as NumberObject).GetIntValue();
            int count = (byteRange.GetItem(2 * i + 1) as NumberObject).GetIntValue();
            if (start < 0 || count < 0 || (long)start + count > sourceLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += count;
            if (total > sourceLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }

        int length = (int)total;
        byte[] data = new byte[length];
        length = 0;
        // The second pass copies each pair, writing it at a destination offset equal to the count
        // of the pair before it. For example, [0, 100, 300, 700] copies bytes 0–99 into
        // data[0..99] and bytes 300–999 into data[100..799].
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            ReadBytes(data, (byteRange.GetItem(2 * i) as NumberObject).GetIntValue(), length, (byteRange.GetItem(2 * i + 1) as NumberObject).GetIntValue());
            length = (byteRange.GetItem(2 * i + 1) as NumberObject).GetIntValue();
        }
        return data;
    }

    /// <summary>
    /// Reads bytes from the source stream without changing its position.
    /// </summary>
    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        // The position is saved and restored, so a reader positioned on the shared source is not
        // moved.
        long currentPosition = m_sourceStream.Position;
        m_sourceStream.Seek(position, SeekOrigin.Begin);
        int read = m_sourceStream.Read(buffer, offset, count);
        m_sourceStream.Seek(currentPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Add attachment.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection. CreateNames runs before GetNames, and the new collection
        // is added to the catalog's names.
        __attachmentCollectionWrapper = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().AddAttachments(__attachmentCollectionWrapper);

        return __attachmentCollectionWrapper;
    }

    /// <summary>
    /// Add bookmark.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached outline, and the catalog entry points at the new collection by
        // reference.
        __outlineWrapper = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8), new PdfObjectReference(__outlineWrapper));
        return __outlineWrapper;
    }

    /// <summary>
    /// Saves the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public override void Save(Stream stream)
    {
        using (ObjectWriter fileWriter = new ObjectWriter(stream))
        {
            // PrepareSave runs before the path is chosen, so both branches write the prepared
            // state.
            PrepareSave();

            // Incremental only when encryption is unchanged, IncrementalUpdate is on, and
            // re-reading the header with GetVersion(false) still gives FileStructure.Version.
            // Passing false keeps the re-read from changing IncrementalUpdate.
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version)
            {
                // The original bytes are copied unchanged and WriteDocument writes after them.
                CopySource(fileWriter);
                WriteDocument(fileWriter);
                return;
            }

            // Full rewrite: a fresh resolver over the same stream and document temporarily
            // replaces the cross table.
            PdfObjectResolver savingCrossTable = CrossTable;
            base.SetCrossTable(new PdfObjectResolver(savingCrossTable.GetStream(), savingCrossTable.GetDocument()));
            CrossTable.SetDocument(this);

            if (savingCrossTable.GetTrailer() != null)
            {
                foreach (KeyValuePair<PdfName, IPdfPrimitive> value in savingCrossTable.GetTrailer().GetEntries())
                {
                    if (value.Key != null)
                    {
                        // Only trailer entries whose lower-cased key name equals one fixed string
                        // are carried into the new trailer.
                        if (value.Key.GetValue().ToLower() == PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 5))
                        {
                            CrossTable.GetTrailer().GetEntries().Add(value.Key, value.Value);
                        }
                    }
                }
            }

            try
            {
                WriteDocument(fileWriter);
            }
            finally
            {
                base.SetCrossTable(savingCrossTable);
            }
        }
    }

    /// <summary>
    /// Adds the fields to the form of the document.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <param name="page">The page.</param>
    /// <param name="fields">The fields.</param>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is something to add; an empty list leaves the document
        // unchanged.
        if (fields.Count > 0 && Form == null)
        {
            InitializeForm();
        }

        for (int i = 0; i < fields.Count; i++)
        {
            PdfField field = fields[i];
            // Each field is added to the form together with the target page.
            Form.Fields.AddField(field, page);
        }
    }

    /// <summary>
    /// Saves prepared copy of Page into output [cloned] document.
    /// </summary>
    /// <param name="document">The out doc.</param>
    /// <param name="page">The loaded page.</param>
    /// <param name="annotations">The annotations.</param>
    /// <returns>Page prepared for clone.</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfObjectArray> annotations)
    {
        // Delegates to the page collection, which prepares the copy for the target document.
        PdfPageBase result = Pages.ClonePage(document, page, annotations);
        return result;
    }

    /// <summary>
    /// Gets the document information.
    /// </summary>
    /// <value>The document information.</value>
    public override PdfDocumentInformation DocumentInformation
    {
        get { return base.DocumentInformation; }
    }

    /// <summary>
    /// Gets the PDF form.
    /// </summary>
    /// <returns></returns>
    internal override PdfForm GetForm()
    {
        // Creates an empty form through InitializeForm when Form is not a PdfFormWidget, then
        // returns whatever Form gives afterwards.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            InitializeForm();
        }
        return Form;
    }

    public override void Dispose()
    {
        // Finalization is suppressed after a full release.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        // The explicit interface member forwards to the public override, so both routes share the
        // m_disposed guard.
        this.Dispose();
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    private void Dispose(bool disposing)
    {
        // m_disposed is set before anything is released, so repeated or re-entrant calls return at
        // once.
        if (m_disposed)
            return;

        m_disposed = true;
        if (disposing)
        {
            // Page renderers are disposed only on an explicit Dispose. This happens before MPages
            // is cleared below, because the pages are reached through Pages.
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderPage = page.RenderPage;
                if (renderPage != null)
                {
                    renderPage.Dispose();
                }
            }
        }

        // The in-memory source is closed only when m_closeStream is set. The internal constructors
        // and the stream-and-password constructor leave it false, and the reference is dropped
        // either way below.
        if (m_closeStream && m_sourceStream != null)
        {
            m_sourceStream.Close();
            m_sourceStream.Dispose();
        }

        if (m_modifiedStream != null)
        {
            m_modifiedStream.Close();
            m_modifiedStream = null;
        }

        // Cached wrappers and the page collection are dropped together with the source, so this
        // instance no longer refers to them.
        m_sourceStream = null;
        __formWrapper = null;
        MPages = null;
        __outlineWrapper = null;
    }

    public override void Close(bool closeStream)
    {
        // Sections are cleared before base.Close, then Dispose releases the streams. A later
        // Dispose call returns at once because of m_disposed.
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }

    /// <summary>
    /// Clone this instance.
    /// </summary>
    /// <returns>The Clone.</returns>
    public override object Clone()
    {
        // Shallow copy: the clone shares the source stream, cross table and cached wrappers.
        // Disposing either instance closes the stream the other still refers to when m_closeStream
        // is set.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Writes the page number templates into the catalog.
    /// </summary>
    internal void WritePageNumbers()
    {
        // Reuses or creates the catalog dictionary, then replaces its array with a new one, so
        // entries from an earlier write are discarded.
        ContentWriter numTreeNode = Catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 3)) as ContentWriter;
        if (numTreeNode == null)
        {
            numTreeNode = new ContentWriter();
            Catalog.SetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 3), numTreeNode);
        }

        PdfObjectArray numTree = new PdfObjectArray();
        numTreeNode.SetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 3), numTree);
        // Walks only the direct children of the page-tree root. Each child's start index is paired
        // with the template at the same index, and a null template becomes a default
        // PdfPageNumber.
        IPdfPrimitive pagesRef = Catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 3));
        ContentWriter pagesDic = CrossTable.GetObject(pagesRef) as ContentWriter;
        PdfObjectArray kids = pagesDic.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 3)) as PdfObjectArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pageNumber = m_pageNumberTemplatesRange[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }

            numTree.Add(new NumberObject(pageIndex));
            PdfObjectReference kidRef = kids.GetItem(i) as PdfObjectReference;
            ContentWriter kid = CrossTable.GetObject(kidRef) as ContentWriter;
            PdfObjectArray kidPages = kid.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 3)) as PdfObjectArray;
            // The start index grows by the count of each child's own array. For example, two
            // children with 3 and 2 entries give the array [0, t0, 3, t1].
            pageIndex += kidPages.GetCount();
            numTree.Add(((IPdfPrimitive2)pageNumber).GetElement());
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is encrypted.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is encrypted; otherwise, <c>false</c>.
    /// </value>
    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }

    /// <summary>
    /// Loads the document structure from the stream.
    /// </summary>
    private void Load(Stream stream)
    {
        // Requires a readable, seekable stream. The in-memory copy that every constructor passes
        // meets this.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 1), PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 1));
        }

        // Order matters: the source, trailer and sections are set first, the resolver takes care
        // of the cross references, and only then are security and the catalog read, since
        // CreateCatalog reads through CrossTable.
        m_sourceStream = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(stream, this);
        // Cross-reference entries are read explicitly only when the resolver has not already
        // parsed them.
        if (!crossTable.GetCrossReferences().IsParsed)
        {
            CrossReferenceReader xrefReader = new CrossReferenceReader(stream, crossTable.GetCrossReferences());
            Dictionary<long, CrossReferenceEntry> entries = xrefReader.Read();
            crossTable.GetCrossReferences().Load(entries, crossTable);
        }

        base.SetCrossTable(crossTable);
        // Security.Load may update m_password through ref, and its result decides the
        // incremental-save checks.
        m_isEncrypted = Security.Load(ref m_password);
        base.SetCatalog(CreateCatalog());
        // ReadVersion comes after SetCatalog because GetVersion consults Catalog.
        ReadVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Reads whether the document is tagged.
    /// </summary>
    private void ReadMarkInfo()
    {
        ContentWriter markInfo = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 16)) as ContentWriter;
        // Only a boolean entry inside that dictionary changes FileStructure.TaggedPdf; otherwise
        // the flag keeps its value.
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 16)))
        {
            PdfBoolean marked = markInfo.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 16)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// Reads the version of the document.
    /// </summary>
    private void ReadVersion()
    {
        // LoadFile is raised only around GetVersion(true), the one call allowed to turn off
        // IncrementalUpdate.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetVersion(bool readAndParse)
    {
        // Version1_5 is returned whenever the header cannot be matched: a first line without the
        // expected prefix, no following line, or a string missing from the table.
        PdfVersion value = PdfVersion.Version1_5;
        ObjectReader fileReader = new ObjectReader(m_sourceStream);
        fileReader.Seek(0L);
        string versionLine = fileReader.ReadLine();
        string getVersion = string.Empty;

        // A version entry in the catalog, direct or referenced, is turned into a string of the
        // same form as the header line.
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10)))
        {
            IPdfPrimitive data = Catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10));
            if (data is PdfObjectReference)
            {
                data = (data as PdfObjectReference).GetObject();
            }
            getVersion = PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10) + (data as PdfName).GetValue();
        }

        if (!versionLine.StartsWith(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10)))
        {
            return value;
        }

        versionLine = fileReader.ReadLine();
        if (versionLine == null)
        {
            return value;
        }

        // The two strings are compared with string.Compare and the greater is kept, so a catalog
        // version that orders above the header line overrides it.
        if (getVersion != string.Empty)
        {
            int comparison_res = string.Compare(versionLine, getVersion);
            if (comparison_res < 0)
            {
                versionLine = getVersion;
            }
        }

        // The lookup table is static and built once, by the first call that gets this far. Each of
        // its eight strings maps to an index from 0 to 7, which the switch turns into a
        // PdfVersion.
        if (PdfVersionTable.Versions == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(8);
            versions.Add(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10), 0);
            versions.Add(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10), 1);
            versions.Add(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10), 2);
            versions.Add(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10), 3);
            versions.Add(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10), 4);
            versions.Add(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10), 5);
            versions.Add(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10), 6);
            versions.Add(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10), 7);
            PdfVersionTable.Versions = versions;
        }

        int versionIndex;
        if (!PdfVersionTable.Versions.TryGetValue(versionLine, out versionIndex))
        {
            return value;
        }

        switch (versionIndex)
        {
            case 0:
                value = PdfVersion.Version1_0;
                break;
            case 1:
                value = PdfVersion.Version1_1;
                break;
            case 2:
                value = PdfVersion.Version1_2;
                // Only during loading does this version turn off incremental updates. The re-read
                // in Save passes false and leaves the flag alone.
                if (readAndParse)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                value = PdfVersion.Version1_3;
                break;
            case 4:
                value = PdfVersion.Version1_4;
                break;
            case 5:
                value = PdfVersion.Version1_5;
                break;
            case 6:
                value = PdfVersion.Version1_6;
                break;
            case 7:
                value = PdfVersion.Version1_7;
                break;
            default:
                break;
        }

        return value;
    }

    /// <summary>
    /// Creates the catalog of the document.
    /// </summary>
    private PdfPageTree CreateCatalog()
    {
        // The catalog dictionary is wrapped in a PdfPageTree, and PdfObjects.Replace swaps the raw
        // dictionary for the wrapper.
        PdfPageTree result = new PdfPageTree(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), result);
        // CheckModified inspects the wrapper before it becomes Catalog.
        CheckModified(result);
        return result;
    }

    /// <summary>
    /// Marks the document as modified when the catalog holds changed entries.
    /// </summary>
    /// <param name="catalog">The catalog.</param>
    private void CheckModified(ContentWriter catalog)
    {
        // First test: a catalog entry, referenced or direct, holding certain keys sets Modified.
        if (catalog.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)))
        {
            if (catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)) is PdfObjectReference)
            {
                ContentWriter entry = (catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)) as PdfObjectReference).GetObject() as ContentWriter;
                if (entry != null && entry.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)))
                    Modified = true;
            }
            else if (catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)) is ContentWriter)
            {
                ContentWriter entry = catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)) as ContentWriter;
                if (entry.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13))
                    || entry.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)))
                    Modified = true;
            }
        }

        // The second test runs only if the first left Modified false and the catalog has the
        // entry, and it uses the same reference-or-direct lookup. Modified is never reset here, so
        // a value set earlier stays.
        if (Modified || !catalog.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)))
            return;

        if (catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)) is PdfObjectReference)
        {
            ContentWriter entry = (catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)) as PdfObjectReference).GetObject() as ContentWriter;
            if (entry != null
                && (entry.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13))
                    || entry.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13))))
                Modified = true;
        }
        else if (catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)) is ContentWriter)
        {
            ContentWriter entry = catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)) as ContentWriter;
            if (entry.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13))
                || entry.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 13)))
                Modified = true;
        }
    }

    /// <summary>
    /// Gets the form dictionary of the catalog.
    /// </summary>
    /// <returns></returns>
    internal ContentWriter GetPagesDictionary()
    {
        PdfPageTree catalog = Catalog;
        // Resolves a catalog entry to a dictionary and takes its fields array when present.
        ContentWriter formDictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10))) as ContentWriter;
        PdfObjectArray fields = new PdfObjectArray();
        if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10)))
        {
            fields = formDictionary.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10)) as PdfObjectArray;
        }
        // When the catalog carries a given key and that array is empty, the dictionary is resolved
        // again from a catalog entry. Null means no dictionary was found.
        if (catalog.ContainsKey(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10)) && fields.GetCount() == 0)
        {
            formDictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 10))) as ContentWriter;
        }
        return formDictionary;
    }

    /// <summary>
    /// Gets the attachment dictionary of the catalog.
    /// </summary>
    private ContentWriter GetAttachmentDictionary()
    {
        PdfPageTree catalog = Catalog;
        // Null when the entry is missing or does not resolve to a dictionary, which makes
        // Attachments create a new collection.
        ContentWriter attachments = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.Sample("pdf-objects/pdf-actions/named-action", 8))) as ContentWriter;
        return attachments;
    }

    /// <summary>
    /// Writes the document objects.
    /// </summary>
    /// <param name="writer">The writer.</param>
    private void WriteDocument(ObjectWriter writer)
    {
        // Binds the writer to this document before anything is written.
        writer.SetDocument(this);
        // Page labels are rebuilt only after a PageNumber template has been set.
        if (m_useRange)
        {
            WritePageNumbers();
        }
        CrossTable.Save(writer);
        // The saved state is recorded only after CrossTable.Save has finished writing.
        PdfSavedState savedState = new PdfSavedState(writer);
        base.SetSavedState(savedState);
    }

    /// <summary>
    /// Copies the source document into the writer.
    /// </summary>
    private void CopySource(ObjectWriter writer)
    {
        // Reads the whole in-memory source from position 0 into one array and writes it in a
        // single call, leaving the position at the end of the bytes read.
        long length = m_sourceStream.Length;
        byte[] entireFile = new byte[length];
        m_sourceStream.Position = 0;
        m_sourceStream.Read(entireFile, 0, (int)length);
        writer.Write(entireFile);
    }

    /// <summary>
    /// Copies the stream into memory without its trailing zero bytes.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <returns></returns>
    private Stream TrimTrailingZeros(Stream stream)
    {
        // Reads the entire stream from position 0 into one buffer, so the stream must report a
        // Length and allow setting Position.
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(buffer, 0, buffer.Length);
        // Scans backwards past zero bytes. For example, a 1000-byte buffer whose last two bytes
        // are 0 gives num = 997 and a 998-byte copy.
        int num = buffer.Length - 1;
        while (buffer[num] == 0)
        {
            num--;
        }

        byte[] newByte = new byte[num + 1];
        Array.Copy(buffer, newByte, num + 1);
        buffer = null;

        // The returned stream is left positioned at its end after Write.
        MemoryStream getStream = new MemoryStream();
        getStream.Write(newByte, 0, newByte.Length);
        newByte = null;
        return getStream;
    }
}
