/*
 * Opens an existing PDF from a path, byte array or stream by copying its bytes into a private
 * in-memory stream, then builds the cross-reference table from that copy. If the parser reports
 * the table invalid, it rebuilds the table by scanning for objects, and it installs an encryptor
 * when the file is encrypted. The form, bookmarks, attachments, document information and
 * conformance level are built on first property access and registered on the catalog. Save either
 * copies the original bytes and appends changes, or rewrites every object through a temporary
 * cross table. The signature helpers find signature fields in the form and read signed byte ranges
 * back from the in-memory copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;
namespace LanvoDex
{
    /// <summary>
    /// Represents a PDF document.
    /// </summary>
    internal class PdfDocument : PdfDocumentBase, IDisposable
    {
        /// <summary>
        /// Password checked by SecurityEnable during InitializeDocument, so it must be assigned
        /// before that call; only the stream-and-password constructor sets it, and the path and
        /// buffer password constructors reach it through that constructor.
        /// </summary>
        private string m_userPassWord;
        /// <summary>
        /// The in-memory copy made by CloneStreamToMemory, never the caller's stream; GetVersion,
        /// ReadByteRange, WriteOriginalContent and SaveToFile all read or write this copy.
        /// </summary>
        private Stream m_fileStream;
        /// <summary>
        /// Set once by SecurityEnable while loading; Save compares it with Security.Enabled to
        /// decide whether an incremental append is still possible.
        /// </summary>
        private bool m_isEncrypted;
        private PdfFormWidget m_form;
        /// <summary>
        /// Guards ConvertFormFields so that the Form getter runs it at most once, even when it
        /// finds no fields and m_form stays null.
        /// </summary>
        private bool m_formConverted;
        private PdfBookmarkCollection m_bookmarks;
        /// <summary>
        /// Dispose closes m_fileStream only when this is true; every public constructor sets it
        /// except the stream-and-password one.
        /// </summary>
        private bool m_bDecrypted;
        /// <summary>
        /// Set on the first Dispose call so that later calls, including the finalizer, return at
        /// once.
        /// </summary>
        private bool m_bclosedFlag;
        private PdfDocumentInformation m_info;
        /// <summary>
        /// SaveToFile runs a full Save into this stream before it writes to m_fileStream.
        /// </summary>
        private MemoryStream m_tempStream = new MemoryStream();
        private LanvoDex.Graphics.PdfColorSpace m_colorSpace;
        private PdfAttachmentCollection m_attachmentCollection;
        private string m_password;
        private PdfPageNumber m_pageNumber;
        private PdfPageNumberCollection m_pageNumberCollection;
        /// <summary>
        /// Becomes true on the first PageNumber assignment; WriteDocument then calls ModifyNames on
        /// every save.
        /// </summary>
        private bool m_bPageNumber;
        /// <summary>
        /// Raised by InspectCatalog when the catalog holds certain entries, and never cleared in
        /// this class.
        /// </summary>
        private bool m_bCFormSetValue;
        private string m_file;
        private PdfConformanceLevel m_conformanceLevel;
        /// <summary>
        /// When true, the Form getter creates and registers an empty form if the document has no
        /// AcroForm dictionary.
        /// </summary>
        private bool m_bNeedRename;
        private PdfDocumentContext m_context;

        internal bool CFormSetValue
        {
            get
            {
                return m_bCFormSetValue;
            }
            set { m_bCFormSetValue = value; }
        }
        #region Public Properites
         
        /// <summary>
        /// Each assignment appends the value to m_pageNumberCollection, which ModifyNames reads by
        /// the index of each top-level page tree kid, so the n-th assignment labels the n-th kid.
        /// </summary>
        public override PdfPageNumber PageNumber
        {
            get
            {
                return m_pageNumber;
            }
            set
            {
                if (m_pageNumberCollection == null)
                {
                    m_pageNumberCollection = new PdfPageNumberCollection();
                }
                m_bPageNumber = true;
                m_pageNumberCollection.Add(value);
            }
        }

        internal string Password
        {
            get
            {
                return m_password;
            }
            set
            {
                m_password = value;
            }
        }

        /// <summary>
        /// Built on first read: an existing collection dictionary in the catalog is wrapped and
        /// attached. Otherwise NewAttachmentCollection adds a new collection to the catalog, so
        /// reading this property can change the saved file.
        /// </summary>
        public override PdfAttachmentCollection Attachments
        {
            get
            {
                if (m_attachmentCollection == null)
                {
                    PdfDictionary collection = GetCollectionDictionary();
                    if (collection == null)
                    {
                        NewAttachmentCollection();
                    }
                    else
                    {
                        m_attachmentCollection = new PdfAttachmentCollection(collection, CrossTable);
                        Catalog.SetAttachments(m_attachmentCollection);
                    }
                }

                return m_attachmentCollection;
            }
        }

        /// <summary>
        /// Gets the color space.
        /// </summary>
        /// <value>The color space.</value>
        public override LanvoDex.Graphics.PdfColorSpace ColorSpace
        {
            // Only CMYK and GrayScale are ever stored; any other value reads back as RGB.
            get
            {
                switch (m_colorSpace)
                {
                    case LanvoDex.Graphics.PdfColorSpace.CMYK:
                        {
                            return m_colorSpace;
                        }
                    case LanvoDex.Graphics.PdfColorSpace.GrayScale:
                        {
                            return m_colorSpace;
                        }
                    default:
                        {
                            return LanvoDex.Graphics.PdfColorSpace.RGB;
                        }
                }

            }
            set
            {
                // Setting any value other than CMYK or GrayScale stores RGB, so the getter and
                // setter agree.
                switch (value)
                {
                    case LanvoDex.Graphics.PdfColorSpace.CMYK:
                        {
                            m_colorSpace = value;
                            break;
                        }
                    case LanvoDex.Graphics.PdfColorSpace.GrayScale:
                        {
                            m_colorSpace = value;
                            break;
                        }
                    default:
                        {
                            m_colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
                            break;
                        }
                }

            }
        }

        /// <summary>
        /// Read by the Form getter to decide whether a missing form should be created empty rather
        /// than reconstructed from page annotations.
        /// </summary>
        public bool NeedRename
        {
            get
            {
                return m_bNeedRename;
            }
            set
            {
                m_bNeedRename = value;
            }
        }
        /// <summary>
        /// Gets an interactive form (AcroForm) for this document.
        /// </summary>
        /// <value></value>
        /// <remarks>May return null if no form.</remarks>
        public override LanvoDex.Fields.PdfForm Form
        {
            // Resolution order on first access: wrap the AcroForm dictionary and, unless
            // DisableFormCheck is set, make every PdfPageWidget page load its form fields. If
            // there is no AcroForm dictionary and NeedRename is set, create an empty registered
            // form. If the form is still null, try once to rebuild it from page annotations. The
            // result can still be null.
            get
            {
                if (m_form == null)
                {
                    PdfDictionary formDictionary = GetAcroFormDictionary();
                    if (formDictionary != null)
                    {
                        m_form = new PdfFormWidget(formDictionary, CrossTable);
                        Catalog.SetForm(m_form);
                        if (!PdfPageBase.DisableFormCheck)
                        {
                            // Iterates the pages of the document owning the form's cross table, so
                            // each page binds its widgets to the form just registered on the
                            // catalog.
                            PdfDocument document = m_form.CrossTable.Document as PdfDocument;
                            for (int i = 0; i < document.Pages.Count; i++)
                            {
                                if (document.Pages[i] is PdfPageWidget)
                                {
                                    (document.Pages[i] as PdfPageWidget).LoadFormFields();
                                }
                            }
                        }
                    }
                    else if (NeedRename)
                    {
                        m_form = new PdfFormWidget(CrossTable);
                        Catalog.SetProperty(PdfDictionary.Keys.AcroForm, new PdfReferenceHolder(m_form));
                        Catalog.SetForm(m_form);
                    }

                    // The flag is set before the call, so a document with no convertible widgets
                    // is scanned only once and later reads return null without rescanning.
                    if (m_form == null && !m_formConverted)
                    {
                        m_formConverted = true;
                        ConvertFormFields();
                    }
                }

                return m_form;
            }
        }

        /// <summary>
        /// When the catalog has an Outlines entry, it is wrapped and loaded on first access.
        /// Otherwise CreateBookmarks adds a new Outlines entry to the catalog, so reading this
        /// property on a file without bookmarks adds one.
        /// </summary>
        public override PdfBookmarkCollection Bookmarks
        {
            get
            {
                if (Catalog.ContainsKey(PdfDictionary.Keys.Outlines) && m_bookmarks == null)
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(Catalog[PdfDictionary.Keys.Outlines]) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.LoadOutline();
                }
                if (m_bookmarks == null)
                {
                    m_bookmarks = CreateBookmarks();
                }
                return m_bookmarks;
            }
        }

        internal PdfDocumentContext Context
        {
            get
            {
                // Created on demand and kept for the document's lifetime.
                if (m_context == null)
                {
                    m_context = new PdfDocumentContext(this);
                }
                return m_context;
            }
        }

        /// <summary>
        /// Gets and sets conformance level of document.
        /// </summary>
        public override PdfConformanceLevel ConformanceLevel
        {
            // Detection runs only while the cached level is None, so a None result is recomputed
            // on every read. It scans the output intents for a PDF/A-1 or PDF/X subtype, where
            // PDF/X also needs a Trapped string equal to a fixed value. It then confirms PDF/A
            // through the XMP metadata.
            get
            {
                if (m_conformanceLevel == PdfConformanceLevel.None)
                {
                    PdfArray outputIntents = Catalog[StringTokens.OutputIntent] as PdfArray;
                    if (outputIntents != null)
                    {
                        for (int i = 0; i < outputIntents.Count; i++)
                        {
                            PdfDictionary intent = outputIntents[i] as PdfDictionary;
                            if (intent == null)
                            {
                                continue;
                            }
                            PdfName type = intent[StringTokens.SubType] as PdfName;
                            if (type.Value == StringTokens.GTS_PDFA1)
                            {
                                m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                break;
                            }
                            // PDF/X-1a:2001 is chosen only when the Info dictionary has a Trapped
                            // entry and its string matches the constant; otherwise the loop moves
                            // to the next intent.
                            if (type.Value == StringTokens.GTS_PDFX
                                && DocumentInformation.Dictionary.ContainsKey(StringTokens.Trapped))
                            {
                                PdfString trapped = DocumentInformation.Dictionary[StringTokens.Trapped] as PdfString;
                                if (trapped.Value == StringTokens.False)
                                {
                                    m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                                    break;
                                }
                            }
                        }
                    }

                    // Runs when there is no output intents array or when PDF/A-1b was found. A
                    // PDF/A-1b level taken from an output intent is dropped back to None unless
                    // the XMP also holds the PDF/A identification.
                    if (outputIntents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
                    {
                        XmlElement el = DocumentInformation.XmpMetadata.Xmpmeta;
                        bool pdfAIdExist = false;
                        // Walks two levels below the XMP root and accepts a node when the resource
                        // and about values appear either as attributes or as child elements.
                        foreach (XmlNode node in el.ChildNodes)
                        {
                            foreach (XmlNode nd in node.ChildNodes)
                            {
                                XmlAttribute resource = nd.Attributes[StringTokens.Resource];
                                XmlAttribute about = nd.Attributes[StringTokens.About];
                                if (resource != null && about != null
                                    && resource.Value == StringTokens.PdfAIdNamespace
                                    && about.Value == StringTokens.PdfAIdValue)
                                {
                                    m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                    pdfAIdExist = true;
                                    break;
                                }
                                if (nd.InnerXml.Contains(StringTokens.PdfAIdNamespacePrefix)
                                    && nd[StringTokens.Resource] != null
                                    && nd[StringTokens.Resource].InnerText == StringTokens.PdfAIdNamespace
                                    && nd[StringTokens.About] != null
                                    && nd[StringTokens.About].InnerText == StringTokens.PdfAIdValue)
                                {
                                    m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                    pdfAIdExist = true;
                                    break;
                                }
                            }
                            if (pdfAIdExist)
                            {
                                break;
                            }
                        }
                        // Without a matching XMP identification the level is reset, so a PDF/A-1b
                        // match from the output intents alone is not kept.
                        if (!pdfAIdExist)
                        {
                            m_conformanceLevel = PdfConformanceLevel.None;
                        }
                    }
                }
                return m_conformanceLevel;
            }
            set
            {
                // An explicit value is kept while it is not None; assigning None makes the next
                // read detect the level again.
                m_conformanceLevel = value;
            }
        }

        public override PdfDocumentInformation DocumentInformation
        {
            get
            {
                // UpdateInformationFromXmp usually fills m_info while the document loads, so this
                // branch mostly runs when the trailer has no usable Info dictionary and the base
                // implementation supplies one.
                if (m_info == null)
                {
                    PdfDictionary trailer = CrossTable.Trailer;
                    PdfDictionary information = PdfCrossTable.Dereference(trailer[PdfDictionary.Keys.Info]) as PdfDictionary;
                    if (information == null)
                    {
                        m_info = base.DocumentInformation;
                    }
                    else
                    {
                        m_info = new PdfDocumentInformation(information, Catalog);
                    }
                }
                return m_info;
            }
        }

        /// <summary>
        /// Reflects the state found when the document was loaded, not the current Security
        /// settings.
        /// </summary>
        internal override bool IsEncrypted
        {
            get
            {
                return m_isEncrypted;
            }
        }

        #endregion
        
        /// <summary>
        /// Uses a throwaway form only for its FieldsWidget.GetField, which recognises which
        /// terminal annotations on each PdfPageWidget page are fields. The first match creates
        /// m_form and registers it with Catalog.SetForm, without setting an AcroForm entry as
        /// CreateForm does. Each match is added to both TerminalFields and FieldsWidget. Nothing
        /// happens when DisableFormCheck is set.
        /// </summary>
        private void ConvertFormFields()
        {
            PdfFormWidget form = new PdfFormWidget(CrossTable);
            PdfField field = null;
            if (!PdfPageBase.DisableFormCheck)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    if (Pages[i] is PdfPageWidget)
                    {
                        PdfPageWidget page = Pages[i] as PdfPageWidget;
                        foreach (PdfDictionary fieldWidget in page.TerminalAnnotation)
                        {
                            field = form.FieldsWidget.GetField(fieldWidget);
                            if (field != null)
                            {
                                if (m_form == null)
                                {
                                    m_form = new PdfFormWidget(CrossTable);
                                    Catalog.SetForm(m_form);
                                }
                                m_form.TerminalFields.Add(fieldWidget);
                                m_form.FieldsWidget.AddField(field);
                            }
                        }
                    }
                }
            }
        }

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        public PdfDocument(string filename)
            : this(OpenFile(filename), true)
        {
            // The private constructor copies the file into memory and disposes the file stream, so
            // the file is not held open; the path is kept so SaveToFile can write back to it.
            m_bDecrypted = true;
            m_file = filename;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="password">The password.</param>
        public PdfDocument(string fileName, string password)
            : this(OpenFile(fileName), password)
        {
            // Delegates to the stream-and-password constructor, where the password is checked
            // while loading; Password and the path are recorded only after that check succeeded.
            m_bDecrypted = true;
            Password = password;
            m_file = fileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        public PdfDocument(byte[] buffer)
            : this(OpenFile(buffer), true)
        {
            // OpenFile wraps the buffer and the private constructor copies it, so later changes to
            // the caller's array do not affect the document.
            m_bDecrypted = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="password">The password.</param>
        public PdfDocument(byte[] buffer, string password)
            : this(OpenFile(buffer), password)
        {
            Password = password;
            m_bDecrypted = true;
        }
        /// <summary>
        /// Copies the source into memory before parsing. When disposeStream is true the source is
        /// disposed right after the copy, which is how the path and buffer constructors release
        /// their temporary streams.
        /// </summary>
        private PdfDocument(Stream stream, bool disposeStream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            Stream newStream = CloneStreamToMemory(stream);
            if (disposeStream)
            {
                stream.Dispose();
            }
            InitializeDocument(newStream);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// Opens an existing document from a System.IO.Stream.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        public PdfDocument(Stream stream)
        {
            // The caller's stream stays open and remains the caller's to dispose; only the
            // in-memory copy is parsed. The source must support Length and Position, because
            // CloneStreamToMemory reads it from offset zero.
            if (stream == null)
                throw new ArgumentNullException("stream");
            Stream newStream = CloneStreamToMemory(stream);
            InitializeDocument(newStream);
            m_bDecrypted = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <param name="password">The password.</param>
        public PdfDocument(Stream stream, string password)
        {
            // A null password is rejected here, while a missing password on the other constructors
            // becomes an empty password during the encryption check.
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (password == null)
                throw new ArgumentNullException("password");
            // Must be stored before InitializeDocument, because SecurityEnable reads it to check
            // the password.
            m_userPassWord = password;
            Stream newStream = CloneStreamToMemory(stream);

            InitializeDocument(newStream);
        }

        ~PdfDocument()
        {
            // The finalizer passes false, so the graphics of the pages are not touched; only the
            // stream is closed and references are dropped.
            Dispose(false);
        }

        /// <summary>
        /// A missing file raises ArgumentException. A read-only file is opened with OpenRead. Any
        /// other file is opened for reading while allowing other readers, and if that open throws
        /// an IOException it falls back to OpenRead.
        /// </summary>
        private static Stream OpenFile(string filename)
        {
            if (filename == null)
                throw new ArgumentNullException("filename");
            if (!File.Exists(filename))
                throw new ArgumentException("", "");

            FileInfo fi = new FileInfo(filename);
            bool isReadOnly = (fi.Attributes & FileAttributes.ReadOnly) != 0;
            if (isReadOnly)
            {
                return fi.OpenRead();
            }
            try
            {
                return fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                return fi.OpenRead();
            }
        }

        private static Stream OpenFile(byte[] buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            // The wrapping stream is a temporary source; the private constructor copies it and
            // then disposes it.
            return new MemoryStream(buffer);
        }

        /// <summary>
        /// Saves this document to file.
        /// </summary>
        public void SaveToFile()
        {
            // Writes a full save into m_tempStream first, then requires m_fileStream to be
            // writable. With incremental update it appends the changes at the end of the in-memory
            // copy; otherwise it rewrites the copy from offset zero. If the document came from a
            // path, the whole copy is then written over that file.
            Save(m_tempStream);
            if (!m_fileStream.CanWrite)
            {
                throw new PdfException(PdfDocumentBase.SavingFileMes);
            }
            using (PdfStreamWriter writer = new PdfStreamWriter(m_fileStream))
            {
                if (FileStructure.IncrementalUpdate)
                {
                    // Seeking to the writer's length places the new objects and cross table after
                    // the original bytes, which is what makes this an incremental update.
                    writer.Seek(writer.Length);
                    WriteDocument(writer);
                }
                else
                {
                    writer.Seek(0);
                    Save(m_fileStream);
                }

                // Documents opened from a buffer or stream have no path, so the saved result stays
                // only in the in-memory copy.
                if (string.IsNullOrEmpty(m_file))
                {
                    return;
                }
                using (FileStream fs = new FileStream(m_file, FileMode.Open, FileAccess.Write))
                {
                    // The content is copied through one buffer sized from the stream length cast
                    // to int, so the document must fit in an int-sized array.
                    int length = (int)m_fileStream.Length;
                    m_fileStream.Position = 0L;
                    byte[] op = new byte[length];
                    m_fileStream.Read(op, 0, length);
                    fs.Write(op, 0, length);
                    fs.Flush();
                }
            }
        }

        /// <summary>
        /// Creates an empty form if the document has none.
        /// </summary>
        public void CreateForm()
        {
            if (m_form == null)
            {
                m_form = new PdfFormWidget(CrossTable);
                Catalog.SetProperty(PdfDictionary.Keys.AcroForm, new PdfReferenceHolder(m_form));
                Catalog.SetForm(m_form);
            }
        }

        /// <summary>
        /// Saves this document to a stream.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        public override void Save(Stream stream)
        {
            // An incremental save needs three things. Encryption must be in the same state as when
            // the file was loaded, and, if encrypted, with an unchanged encryptor. Incremental
            // update must be enabled. The computed version must equal FileStructure.Version. For
            // example, a file detected as Version1_2 has incremental update switched off while
            // loading, so it always takes the full-rewrite branch.
            PdfCrossTable cTable = null;
            using (PdfStreamWriter writer = new PdfStreamWriter(stream))
            {
                BeginSave();
                bool incremental = Security.Enabled == m_isEncrypted
                    && (!m_isEncrypted || !Security.Encryptor.IsChanged())
                    && FileStructure.IncrementalUpdate
                    && GetVersion(false) == FileStructure.Version;
                if (incremental)
                {
                    WriteOriginalContent(writer);
                    WriteDocument(writer);
                }
                else
                {
                    cTable = CrossTable;
                    // The temporary table is sized from the old object count and keeps the old
                    // encryptor dictionary, so the rewritten objects are encrypted the same way.
                    SetCrossTable(new PdfCrossTable(cTable.Count, cTable.EncryptorDictionary));
                    CrossTable.SetDocument(this);
                    try
                    {
                        WriteDocument(writer);
                    }
                    finally
                    {
                        // Restoring in finally leaves the document on its original cross table
                        // even when the write throws, so later saves and reads still work.
                        SetCrossTable(cTable);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any previous attachment collection and the catalog's collection object, so
        /// attachments already in the document are no longer reachable through Attachments.
        /// </summary>
        public PdfAttachmentCollection NewAttachmentCollection()
        {
            m_attachmentCollection = new PdfAttachmentCollection();
            Catalog.NewCollection();
            Catalog.Collection.SetAttachmentCollection(m_attachmentCollection);
            return m_attachmentCollection;
        }

        /// <summary>
        /// Replaces the catalog's Outlines entry with an empty bookmark collection, discarding
        /// existing outlines from the catalog.
        /// </summary>
        public PdfBookmarkCollection CreateBookmarks()
        {
            m_bookmarks = new PdfBookmarkCollection();
            Catalog.SetProperty(PdfDictionary.Keys.Outlines, new PdfReferenceHolder(m_bookmarks));
            return m_bookmarks;
        }

        #endregion
        #region Not Public

        /// <summary>
        /// Verifies the signature.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        internal override bool VerifySignature(String fieldName)
        {
            // Same check as VerifySignatureChangeLog, except that the cryptographer is told not to
            // generate a log.
            return VerifySignatureInternal(fieldName, false);
        }
        internal bool VerifySignatureChangeLog(string fieldName)
        {
            return VerifySignatureInternal(fieldName, true);
        }

        /// <summary>
        /// Requires a non-empty field name and throws when the form has no fields or the named
        /// signature field is missing. It resolves the field's V entry, whether it is a reference
        /// or a direct dictionary, and returns false when there is no signature dictionary.
        /// Otherwise it reads the signed bytes from the in-memory copy and passes them to
        /// SignatureCryptographer. Any failure inside is reported as a corrupted field.
        /// </summary>
        internal bool VerifySignatureInternal(string fieldName, bool generateLog)
        {
            bool res = false;
            if (fieldName == null || fieldName == "")
                throw new ArgumentException(PdfDocumentMessages.FieldNameNull);
            PdfFormWidget form = Form as PdfFormWidget;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfDocumentMessages.DocNotContainsForm);
            PdfSignatureFieldWidget sigField = FindSignatureField(form, fieldName);
            if (sigField == null)
                throw new ApplicationException(string.Format(PdfDocumentMessages.FieldNotFound, fieldName));

            PdfDictionary field = sigField.Dictionary;
            try
            {
                PdfDictionary sigDict;
                if (field[PdfDictionary.Keys.V] is PdfReferenceHolder)
                {
                    sigDict = (field[PdfDictionary.Keys.V] as PdfReferenceHolder).Object as PdfDictionary;
                }
                else
                {
                    sigDict = field[PdfDictionary.Keys.V] as PdfDictionary;
                }

                if (sigDict == null)
                {
                    res = false;
                }
                else
                {
                    // The same lookup is repeated as a fallback; if the array is still null,
                    // ReadByteRange fails and the catch turns that into the corrupted-field
                    // exception.
                    PdfArray byteRange = sigDict[""] as PdfArray;
                    if (byteRange == null)
                    {
                        byteRange = sigDict[""] as PdfArray;
                    }
                    byte[] sig = ReadByteRange(byteRange);
                    // For example, with signature fields A then B, verifying A finds B. Because
                    // B's name differs, the array read from B's field dictionary, when present,
                    // replaces A's range for the bytes passed to VerifySignature.
                    PdfSignatureFieldWidget nextField = FindNextSignatureField(form, fieldName);
                    PdfDictionary next = nextField != null ? nextField.Dictionary : null;
                    if (next != null && next[PdfDictionary.Keys.T] != null
                        && (next[PdfDictionary.Keys.T] as PdfString).Value != fieldName)
                    {
                        PdfArray nextRange = next[""] as PdfArray;
                        if (nextRange == null)
                        {
                            nextRange = next[""] as PdfArray;
                        }
                        if (nextRange != null)
                        {
                            sig = ReadByteRange(nextRange);
                        }
                    }
                    // The generateLog flag is passed only to SignatureCryptographer.Default; the
                    // verification input is the same in both modes.
                    res = SignatureCryptographer.Default(sigDict, generateLog).VerifySignature(sig);
                }
            }
            catch (Exception)
            {
                throw new ArgumentException(String.Format(PdfDocumentMessages.FieldIsCorrupted, fieldName));
            }
            return res;
        }

        /// <summary>
        /// Returns the first signature widget whose signature name or T string equals the name,
        /// checking the signature name first; other field types are skipped, and null means no
        /// match.
        /// </summary>
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
        {
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget sigField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (sigField == null)
                {
                    continue;
                }
                PdfDictionary field = sigField.Dictionary;
                if (sigField.Signature != null && sigField.Signature.SignatureName == name)
                {
                    return sigField;
                }
                if (field != null && field[PdfDictionary.Keys.T] != null
                    && (field[PdfDictionary.Keys.T] as PdfString).Value == name)
                {
                    return sigField;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on the T string first and then on the signature name. For a match it returns the
        /// next entry in FieldsWidget cast to a signature widget, which is null when that entry is
        /// another field type, or the match itself when it is last. Without any match it returns
        /// whatever the final entry cast to, which may be null.
        /// </summary>
        private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string name)
        {
            PdfSignatureFieldWidget sigField = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                sigField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (sigField == null)
                {
                    continue;
                }
                PdfDictionary field = sigField.Dictionary;
                bool found = field != null && field[PdfDictionary.Keys.T] != null
                    && (field[PdfDictionary.Keys.T] as PdfString).Value == name;
                if (!found)
                {
                    found = sigField.Signature != null && sigField.Signature.SignatureName == name;
                }
                if (!found)
                {
                    continue;
                }
                if (i != form.FieldsWidget.Count - 1)
                {
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }
                return sigField;
            }
            return sigField;
        }

        /// <summary>
        /// Returns true when any signature field has an array entry whose referenced dictionaries
        /// include one carrying a specific string value. Failing that, it returns true when the
        /// catalog holds a dictionary with a specific key. It throws when the form exists but has
        /// no fields.
        /// </summary>
        internal bool IsCertified()
        {
            PdfFormWidget form = Form as PdfFormWidget;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfDocumentMessages.DocNotContainsForm);
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget sigField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (sigField == null)
                {
                    continue;
                }
                PdfDictionary field = sigField.Dictionary;
                if (!field.ContainsKey(""))
                {
                    continue;
                }
                PdfArray references = PdfCrossTable.Dereference(field[""]) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey("")
                        && (PdfCrossTable.Dereference(reference[""]) as PdfString).Value == "")
                    {
                        return true;
                    }
                }
            }
            PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[""]) as PdfDictionary;
            return permissions != null && permissions.ContainsKey("");
        }

        /// <summary>
        /// Uses the same search as IsCertified, but removes each matching signature field from
        /// FieldsWidget and deletes the matching key from the catalog's dictionary, so IsCertified
        /// then returns false for those entries.
        /// </summary>
        internal void RemoveCertification()
        {
            PdfFormWidget form = Form as PdfFormWidget;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfDocumentMessages.DocNotContainsForm);
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget sigField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (sigField == null)
                {
                    continue;
                }
                PdfDictionary field = sigField.Dictionary;
                if (!field.ContainsKey(""))
                {
                    continue;
                }
                PdfArray references = PdfCrossTable.Dereference(field[""]) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey("")
                        && (PdfCrossTable.Dereference(reference[""]) as PdfString).Value == "")
                    {
                        form.FieldsWidget.Remove(sigField);
                    }
                }
            }
            PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[""]) as PdfDictionary;
            if (permissions != null && permissions.ContainsKey(""))
            {
                permissions.Remove("");
            }
        }

        /// <summary>
        /// Matches on the T string and then on the signature name. It returns null when a specific
        /// entry of the signature dictionary is PdfNull, and otherwise the certificate bytes from
        /// SignatureCryptographer. An exception on one field moves on to the next matching field,
        /// and null is returned when none yields a certificate.
        /// </summary>
        internal byte[] GetSignatureCertificate(string fieldName)
        {
            if (fieldName == null || fieldName == "")
                throw new ArgumentException(PdfDocumentMessages.FieldNameNull);
            PdfFormWidget form = Form as PdfFormWidget;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfDocumentMessages.DocNotContainsForm);
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget sigField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (sigField == null)
                {
                    continue;
                }
                PdfDictionary field = sigField.Dictionary;
                bool found = field != null && field[PdfDictionary.Keys.T] != null
                    && (field[PdfDictionary.Keys.T] as PdfString).Value == fieldName;
                if (!found)
                {
                    found = sigField.Signature != null && sigField.Signature.SignatureName == fieldName;
                }
                if (!found)
                {
                    continue;
                }
                try
                {
                    PdfDictionary sigDict;
                    if (field[PdfDictionary.Keys.V] is PdfReferenceHolder)
                    {
                        sigDict = (field[PdfDictionary.Keys.V] as PdfReferenceHolder).Object as PdfDictionary;
                    }
                    else
                    {
                        sigDict = field[PdfDictionary.Keys.V] as PdfDictionary;
                    }
                    IPdfPrimitive value = sigDict[""];
                    if (value is PdfNull)
                    {
                        return null;
                    }
                    return SignatureCryptographer.Default(sigDict).GetCertificate();
                }
                catch
                {
                    continue;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the other lookups this matches only the T string, not the signature name. It
        /// returns the raw bytes of the signature dictionary's Contents string; a missing or
        /// malformed value becomes the corrupted-field ArgumentException, and null means no field
        /// matched.
        /// </summary>
        internal byte[] GetSignatureContents(string fieldName)
        {
            if (fieldName == null || fieldName == "")
                throw new ArgumentException(PdfDocumentMessages.FieldNameNull);
            PdfFormWidget form = Form as PdfFormWidget;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfDocumentMessages.DocNotContainsForm);
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget sigField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (sigField == null)
                {
                    continue;
                }
                PdfDictionary field = sigField.Dictionary;
                if (field == null || field[PdfDictionary.Keys.T] == null
                    || (field[PdfDictionary.Keys.T] as PdfString).Value != fieldName)
                {
                    continue;
                }
                try
                {
                    PdfDictionary sigDict;
                    if (field[PdfDictionary.Keys.V] is PdfReferenceHolder)
                    {
                        sigDict = (field[PdfDictionary.Keys.V] as PdfReferenceHolder).Object as PdfDictionary;
                    }
                    else
                    {
                        sigDict = field[PdfDictionary.Keys.V] as PdfDictionary;
                    }
                    return (sigDict[PdfDictionary.Keys.Contents] as PdfString).Bytes;
                }
                catch
                {
                    throw new ArgumentException(String.Format(PdfDocumentMessages.FieldIsCorrupted, fieldName));
                }
            }
            return null;
        }

        /// <summary>
        /// Treats the array as pairs of start and count; an odd trailing element is ignored because
        /// of Count / 2. The first pass checks that each pair lies inside the in-memory copy and
        /// that the total does not exceed its length. The second pass concatenates the slices.
        /// Example: [0, 100, 200, 50] on a 300-byte copy gives 150 bytes, 0–99 followed by 200–249.
        /// </summary>
        private byte[] ReadByteRange(PdfArray byteRange)
        {
            long streamLength = m_fileStream.Length;
            long length = 0;
            for (int i = 0; i < byteRange.Count / 2; i++)
            {
                int start = (byteRange[2 * i] as PdfNumber).IntValue;
                int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
                // The long addition keeps a start near int.MaxValue plus its count from wrapping
                // before it is compared with the stream length.
                if (start < 0 || count < 0 || (long)start + count > streamLength)
                {
                    throw new ArgumentOutOfRangeException("byteRange");
                }
                length += count;
                if (length > streamLength)
                {
                    throw new ArgumentOutOfRangeException("byteRange");
                }
            }
            byte[] data = new byte[(int)length];
            int offset = 0;
            for (int i = 0; i < byteRange.Count / 2; i++)
            {
                int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
                ReadFromStream(data, (byteRange[2 * i] as PdfNumber).IntValue, offset, count);
                offset += count;
            }
            return data;
        }

        /// <summary>
        /// Saves and restores the stream position, so callers that rely on the current position,
        /// such as parsers reading the same copy, are not moved by this read.
        /// </summary>
        private int ReadFromStream(byte[] buffer, int position, int offset, int count)
        {
            long oldPosition = m_fileStream.Position;
            m_fileStream.Seek((long)position, SeekOrigin.Begin);
            int read = m_fileStream.Read(buffer, offset, count);
            m_fileStream.Seek(oldPosition, SeekOrigin.Begin);
            return read;
        }

        /// <summary>
        /// A form is created only when there is at least one field to add and Form is null; each
        /// field is then added to Form.Fields together with the target page.
        /// </summary>
        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
        {
            if (fields.Count > 0 && Form == null)
            {
                CreateForm();
            }
            int count = fields.Count;
            for (int i = 0; i < count; i++)
            {
                PdfField field = fields[i];
                Form.Fields.Add(field, page);
            }
        }

        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
        {
            // Delegates entirely to the page collection, which handles the annotations list.
            PdfPageBase newPage = Pages.ClonePage(document, page, annotations);
            return newPage;
        }

        /// <summary>
        /// Guarantees a non-null form: reading Form first wraps or rebuilds an existing one, and
        /// CreateForm runs only if that still yields nothing.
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
            // Suppressing finalization is safe to skip the finalizer only after Dispose(true) has
            // run, so the order of these two calls matters.
            GC.SuppressFinalize(this);
        }

        void IDisposable.Dispose()
        {
            // Forwards the explicit interface call to the public override, so both paths share the
            // m_bclosedFlag guard.
            Dispose();
        }

        /// <summary>
        /// The flag is set first, so a second call or the finalizer does nothing. Page graphics are
        /// disposed only when disposing is true. The stream is closed only when m_bDecrypted is
        /// set. The form, pages and bookmarks are dropped so they cannot be used afterwards.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_bclosedFlag)
            {
                return;
            }
            m_bclosedFlag = true;

            if (disposing && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    PdfGraphics graphics = page.RenderPage;
                    if (graphics != null)
                    {
                        graphics.Dispose();
                    }
                }
            }
            if (m_bDecrypted && m_fileStream != null)
            {
                m_fileStream.Close();
                m_fileStream.Dispose();
            }
            m_fileStream = null;
            m_form = null;
            MPages = null;
            m_bookmarks = null;
        }

        /// <summary>
        /// Closes the document and releases all resources.
        /// </summary>
        public override void Close(bool completeDispose)
        {
            // Sections are cleared before the base close, and Dispose then releases the stream;
            // the document cannot be used after this.
            m_sections = null;
            base.Close(completeDispose);
            Dispose();
        }

        public override Object Clone()
        {
            // MemberwiseClone copies references, so the clone shares the in-memory stream, cross
            // table and catalog; disposing either instance closes the stream for both when
            // m_bDecrypted is set.
            return MemberwiseClone();
        }

        /// <summary>
        /// Rebuilds the page-label number array from scratch. For each kid of the root pages node
        /// it adds the start index, then the page-number element assigned for that kid, or a
        /// default one when the slot is null. The start index advances by that kid's own child
        /// count. Example: kids holding 3 and 2 pages give entries 0, label 1, 3, label 2.
        /// </summary>
        internal void ModifyNames()
        {
            PdfDictionary pageLabels = Catalog[""] as PdfDictionary;
            if (pageLabels == null)
            {
                pageLabels = new PdfDictionary();
                Catalog[""] = pageLabels;
            }
            PdfArray array = new PdfArray();
            pageLabels[""] = array;
            IPdfPrimitive pages = Catalog[PdfDictionary.Keys.Pages];
            PdfDictionary pagesDictionary = CrossTable.GetObject(pages) as PdfDictionary;
            PdfArray kids = pagesDictionary[""] as PdfArray;
            int l = 0;
            for (int i = 0; i < kids.Count; i++)
            {
                PdfPageNumber pagenumber = m_pageNumberCollection[i];
                if (pagenumber == null)
                {
                    pagenumber = new PdfPageNumber();
                }
                array.Add(new PdfNumber(l));
                PdfReferenceHolder rh = kids[i] as PdfReferenceHolder;
                PdfDictionary section = CrossTable.GetObject(rh) as PdfDictionary;
                PdfArray sectionKids = section[""] as PdfArray;
                l = l + sectionKids.Count;
                array.Add((pagenumber as IPdfWrapper).Element);
            }
        }

        /// <summary>
        /// The order matters. The cross table must be set before SecurityEnable reads the trailer
        /// and encryption dictionary. m_isEncrypted must be known before UpdateInformationFromXmp
        /// checks it. The catalog must exist before SetVersion reads its version entry and
        /// LoadTaggedPdf reads its mark info.
        /// </summary>
        private void InitializeDocument(Stream stream)
        {
            // Seekability is required because the cross table, the version reader and the
            // byte-range reader all jump to absolute offsets in this stream.
            if (!stream.CanRead || !stream.CanSeek)
            {
                throw new ArgumentException("", "");
            }

            m_fileStream = stream;
            FileStructure fileStructure = new FileStructure();
            FileStructure = fileStructure;
            m_sections = new PdfSectionCollection(this);
            PdfCrossTable crossTable = new PdfCrossTable(stream, this);
            if (!crossTable.Parser.IsValid)
            {
                // A damaged or unparseable cross-reference section is replaced by scanning the
                // whole stream for object headers and rebuilding the table from the objects found.
                PdfObjectScanner scanner = new PdfObjectScanner(stream, crossTable.Parser);
                Dictionary<long, PdfParser.ObjectInfo> objects = scanner.FindObjects();
                crossTable.Parser.Rebuild(objects, crossTable);
            }

            SetCrossTable(crossTable);
            m_isEncrypted = SecurityEnable();
            SetCatalog(CreateCatalog());
            UpdateInformationFromXmp();
            SetVersion();
            LoadTaggedPdf();
        }

        private void LoadTaggedPdf()
        {
            // Only a MarkInfo dictionary with a Marked entry changes TaggedPdf; the entry is read
            // as PdfBoolean, so it must hold a boolean value.
            PdfDictionary markInfo = CrossTable.DocumentCatalog["MarkInfo"] as PdfDictionary;
            if (markInfo != null && markInfo.ContainsKey("Marked"))
            {
                PdfBoolean boolean = markInfo["Marked"] as PdfBoolean;
                FileStructure.TaggedPdf = boolean.Value;
            }
        }

        private void SetVersion()
        {
            // Passing true lets a file detected as Version1_2 switch incremental update off for
            // the document.
            FileStructure.Version = GetVersion(true);
        }

        /// <summary>
        /// Defaults to Version1_5, which is also returned when the first token lacks the expected
        /// prefix or no second token follows. The second token of the file header is compared with
        /// the catalog's version name, resolved through a reference if needed, and the catalog
        /// value wins when the header compares lower. The winning string is then mapped to an enum
        /// value, and an unmatched string keeps the default.
        /// </summary>
        private PdfVersion GetVersion(bool resetIncrementalUpdate)
        {
            PdfVersion version = PdfVersion.Version1_5;
            PdfStreamReader reader = new PdfStreamReader(m_fileStream);
            reader.SeekToken(0);
            String documentVersion = reader.ReadToken();
            String headerVersion = String.Empty;
            if (Catalog != null && Catalog.ContainsKey(PdfDictionary.Keys.Version))
            {
                IPdfPrimitive item = Catalog[PdfDictionary.Keys.Version];
                if (item is PdfReferenceHolder)
                    item = ((PdfReferenceHolder) item).Object;

                headerVersion = "" + (item as PdfName).Value;
            }

            if (!documentVersion.StartsWith(""))
            {
                return version;
            }
            documentVersion = reader.ReadToken();
            if (documentVersion == null)
            {
                return version;
            }
            if (headerVersion != String.Empty)
            {
                // String.Compare orders the two version strings, and only a header that compares
                // lower is replaced, so the catalog can raise the version but never lower it.
                int compare = String.Compare(documentVersion, headerVersion);
                if (compare < 0)
                {
                    documentVersion = headerVersion;
                }
            }

            if (documentVersion == "")
            {
                version = PdfVersion.Version1_0;
            }
            else if (documentVersion == "")
            {
                version = PdfVersion.Version1_1;
            }
            else if (documentVersion == "")
            {
                version = PdfVersion.Version1_2;
                // Only this branch touches the flag, and only when called from SetVersion; Save
                // calls GetVersion(false), so its comparison never changes the file structure.
                if (resetIncrementalUpdate)
                {
                    FileStructure.IncrementalUpdate = false;
                }
            }
            else if (documentVersion == "")
            {
                version = PdfVersion.Version1_3;
            }
            else if (documentVersion == "")
            {
                version = PdfVersion.Version1_4;
            }
            else if (documentVersion == "")
            {
                version = PdfVersion.Version1_5;
            }
            else if (documentVersion == "")
            {
                version = PdfVersion.Version1_6;
            }
            else if (documentVersion == "")
            {
                version = PdfVersion.Version1_7;
            }
            return version;
        }

        private PdfCatalog CreateCatalog()
        {
            // The wrapper replaces the raw catalog dictionary in the object registry, so later
            // lookups of the catalog reach the wrapper.
            PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
            PdfObjects.ReplaceObject(CrossTable.DocumentCatalog, catalog);
            InspectCatalog(catalog);
            return catalog;
        }

        /// <summary>
        /// Each of the two catalog entries may be a direct dictionary or a reference to one. If
        /// either contains one of its two keys, CFormSetValue is raised. The second entry is
        /// checked only when the first did not already raise it.
        /// </summary>
        private void InspectCatalog(PdfDictionary catalog)
        {
            if (catalog.ContainsKey(""))
            {
                if (catalog[""] is PdfReferenceHolder)
                {
                    PdfDictionary names = (catalog[""] as PdfReferenceHolder).Object as PdfDictionary;
                    if (names != null && names.ContainsKey(""))
                    {
                        CFormSetValue = true;
                    }
                    else if (names != null && names.ContainsKey(""))
                    {
                        CFormSetValue = true;
                    }
                }
                else if (catalog[""] is PdfDictionary)
                {
                    PdfDictionary names = catalog[""] as PdfDictionary;
                    if (names.ContainsKey(""))
                    {
                        CFormSetValue = true;
                    }
                    else if (names.ContainsKey(""))
                    {
                        CFormSetValue = true;
                    }
                }
            }

            if (CFormSetValue)
            {
                return;
            }

            if (catalog.ContainsKey(""))
            {
                if (catalog[""] is PdfReferenceHolder)
                {
                    PdfDictionary actions = (catalog[""] as PdfReferenceHolder).Object as PdfDictionary;
                    if (actions != null && actions.ContainsKey(""))
                    {
                        CFormSetValue = true;
                    }
                    else if (actions != null && actions.ContainsKey(""))
                    {
                        CFormSetValue = true;
                    }
                }
                else if (catalog[""] is PdfDictionary)
                {
                    PdfDictionary actions = catalog[""] as PdfDictionary;
                    if (actions.ContainsKey(""))
                    {
                        CFormSetValue = true;
                    }
                    else if (actions.ContainsKey(""))
                    {
                        CFormSetValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the trailer's Info entry; a direct dictionary is wrapped in a reference holder
        /// and added to the cross table objects. For encrypted documents with XMP metadata, each
        /// existing Info entry that differs from a non-empty XMP value is overwritten with that
        /// value. The result then becomes m_info.
        /// </summary>
        private void UpdateInformationFromXmp()
        {
            PdfDictionary information = null;
            IPdfPrimitive info = CrossTable.Trailer[PdfDictionary.Keys.Info];
            if (info != null)
            {
                if (info is PdfReferenceHolder)
                {
                    information = PdfCrossTable.Dereference(info) as PdfDictionary;
                }
                else
                {
                    PdfReferenceHolder holder = new PdfReferenceHolder(info);
                    information = PdfCrossTable.Dereference(holder) as PdfDictionary;
                    CrossTable.Objects.Add(information);
                }
            }

            if (information != null && m_isEncrypted && Catalog.XmpMetadata != null)
            {
                XmpMetadata metadata = Catalog.XmpMetadata;
                if (information.ContainsKey("") && metadata.PDFSchema != null
                    && metadata.PDFSchema.Producer != string.Empty
                    && metadata.PDFSchema.Producer != (information[""] as PdfString).Value)
                {
                    information[""] = new PdfString(metadata.PDFSchema.Producer);
                }
                if (information.ContainsKey("") && metadata.DublinCoreSchema.Title.Values != null
                    && metadata.DublinCoreSchema.Title.Values[0] != string.Empty
                    && metadata.DublinCoreSchema.Title.Values[0] != (information[""] as PdfString).Value)
                {
                    information[""] = new PdfString(metadata.DublinCoreSchema.Title.Values[0]);
                }
                if (information.ContainsKey("") && metadata.DublinCoreSchema != null
                    && metadata.DublinCoreSchema.Creator.Value != string.Empty
                    && metadata.DublinCoreSchema.Creator.Value != (information[""] as PdfString).Value)
                {
                    information[""] = new PdfString(metadata.DublinCoreSchema.Creator.Value);
                }
                if (information.ContainsKey("") && metadata.BasicSchema != null
                    && metadata.BasicSchema.CreatorTool != string.Empty
                    && metadata.BasicSchema.CreatorTool != (information[""] as PdfString).Value)
                {
                    information[""] = new PdfString(metadata.BasicSchema.CreatorTool);
                }
                if (information.ContainsKey("") && metadata.BasicSchema != null
                    && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                    && metadata.BasicSchema.CreateDate.ToString() != (information[""] as PdfString).Value)
                {
                    // Dates are compared by their default string form but stored with a fixed
                    // format string, so the stored value can differ from the value it was compared
                    // against.
                    information[""] = new PdfString(metadata.BasicSchema.CreateDate.ToString(""));
                }
                if (information.ContainsKey("") && metadata.BasicSchema != null
                    && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                    && metadata.BasicSchema.ModifyDate.ToString() != (information[""] as PdfString).Value)
                {
                    information[""] = new PdfString(metadata.BasicSchema.ModifyDate.ToString(""));
                }
            }

            if (information != null)
            {
                m_info = new PdfDocumentInformation(information, Catalog);
                // The wrapper's element replaces the raw Info dictionary in the object registry,
                // so edits through DocumentInformation reach the saved file.
                PdfObjects.ReplaceObject(information, (m_info as IPdfWrapper).Element);
            }
        }

        /// <summary>
        /// Does nothing and returns false when there is no encryption dictionary. Otherwise it
        /// requires a document ID in the trailer and uses the first element of its array. The
        /// encryptor is configured from the dictionary and must accept the password, or a
        /// PdfDocumentException is thrown. The encryptor is then installed on both Security and the
        /// cross table.
        /// </summary>
        private bool SecurityEnable()
        {
            bool res = false;
            PdfDictionary trailer = CrossTable.Trailer;
            PdfDictionary encryptDictionary = CrossTable.EncryptorDictionary;
            if (encryptDictionary != null)
            {
                if (m_userPassWord == null)
                {
                    // A document opened without a password is checked with string.Empty, so an
                    // encrypted file opens without a password only when the encryptor accepts that
                    // empty value.
                    m_userPassWord = string.Empty;
                }
                IPdfPrimitive id = trailer[""];
                if (id == null)
                    throw new PdfDocumentException("");

                PdfArray array = id as PdfArray;
                PdfString documentId = array[0] as PdfString;
                res = true;
                PdfEncryptor encryptor = new PdfEncryptor();
                if (encryptDictionary.ContainsKey(""))
                {
                    encryptor.EncryptMetadata = (encryptDictionary[""] as PdfBoolean).Value;
                }
                encryptor.ReadFromDictionary(encryptDictionary);
                if (!encryptor.CheckPassword(m_userPassWord, documentId))
                    throw new PdfDocumentException("");

                // The encryption dictionary itself is marked not to be encrypted.
                encryptDictionary.SetEncrypt(false);
                PdfSecurity security = new PdfSecurity();
                security.Encryptor = encryptor;
                Security = security;
                CrossTable.SetEncryptor(encryptor);
            }
            return res;
        }

        /// <summary>
        /// Returns the dereferenced AcroForm dictionary, or null when absent. When the form has no
        /// fields and the catalog holds a particular other entry, that entry's dictionary is
        /// returned instead, which replaces an empty form.
        /// </summary>
        private PdfDictionary GetAcroFormDictionary()
        {
            PdfCatalog catalog = Catalog;
            PdfDictionary form = PdfCrossTable.Dereference(catalog[PdfDictionary.Keys.AcroForm]) as PdfDictionary;
            PdfArray fields = new PdfArray();
            if (form != null && form.ContainsKey(""))
            {
                fields = form[""] as PdfArray;
            }
            if (catalog.ContainsKey("") && fields.Count == 0)
            {
                form = PdfCrossTable.Dereference(catalog[""]) as PdfDictionary;
            }
            return form;
        }

        private PdfDictionary GetCollectionDictionary()
        {
            PdfCatalog catalog = Catalog;
            // Returns null when the catalog has no collection entry or it does not resolve to a
            // dictionary; the Attachments getter relies on that null to create a new collection.
            PdfDictionary collection = PdfCrossTable.Dereference(catalog[PdfDictionary.Keys.Collection]) as PdfDictionary;
            return collection;
        }

        /// <summary>
        /// Binds the writer to this document and rewrites page labels if any PageNumber was
        /// assigned. It then writes all objects through the current cross table, which Save may
        /// have swapped for a temporary one, and raises the saved event with the writer.
        /// </summary>
        private void WriteDocument(PdfStreamWriter writer)
        {
            writer.SetDocument(this);
            if (m_bPageNumber)
            {
                ModifyNames();
            }
            CrossTable.Save(writer);
            OnDocumentSaved(new DocumentSavedEventArgs(writer));
        }

        private void WriteOriginalContent(PdfStreamWriter writer)
        {
            // Copies the whole in-memory original ahead of the appended changes, in one buffer, so
            // the original must fit in an int-sized array.
            long length = m_fileStream.Length;
            byte[] buffer = new byte[length];
            m_fileStream.Position = 0L;
            m_fileStream.Read(buffer, 0, (int)length);
            writer.Write(buffer);
        }

        /// <summary>
        /// Reads the entire source from offset zero with one Read call and drops trailing zero
        /// bytes. For example, a 10-byte source ending in two zero bytes becomes an 8-byte copy. An
        /// empty or all-zero source drives the index below zero and throws
        /// IndexOutOfRangeException. The returned MemoryStream is left positioned at its end.
        /// </summary>
        private Stream CloneStreamToMemory(Stream stream)
        {
            byte[] buffer = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(buffer, 0, buffer.Length);
            int end = buffer.Length - 1;
            while (buffer[end] == 0)
            {
                end--;
            }
            byte[] content = new byte[end + 1];
            Array.Copy(buffer, content, end + 1);
            buffer = null;
            MemoryStream newStream = new MemoryStream();
            newStream.Write(content, 0, content.Length);
            content = null;
            return newStream;
        }
        #endregion
    }
}
