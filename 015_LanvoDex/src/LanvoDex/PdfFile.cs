/*
 * PdfFile opens an existing PDF from a path, a byte array or a stream, keeps that source stream
 * open, and exposes the parsed document through lazily built form, attachment, bookmark,
 * document-information and conformance-level properties. Loading has a fixed order: the
 * cross-reference helper is built over the stream first, then the encryption check installs any
 * decryption handler, then the catalog is wrapped, and only then are the document info, header
 * version and tagged flag read. Saving either copies the original bytes and appends the changes,
 * or rewrites the whole file through a temporary cross-reference helper that is swapped back
 * afterwards. Dispose and Close release the source stream only when this class opened it itself.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Bookmarks;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Exceptions;
using LanvoDex.Security;
using LanvoDex.Xmp;
using LanvoDex.Attachments;

namespace LanvoDex
{
    /// <summary>
    /// This class contains the information about PDF file and processes with PDF model objects.
    /// </summary>
    internal class PdfFile : PdfDocumentBase,IDisposable
    {
        #region Fields

        /// <summary>
        /// Read by CheckEncryption during Load, so the password constructors store it before
        /// calling Load; when the file has an encryption dictionary, a null value is replaced by
        /// string.Empty.
        /// </summary>
        private string m_password;
        /// <summary>
        /// Source stream kept for the object's lifetime, because ReadVersion, CopyOriginalData and
        /// SaveToFile read it again after loading; Load rejects streams that cannot read or seek.
        /// </summary>
        private Stream m_fileStream;
        private bool m_isEncrypted;
        private PdfFormWidget m_acroform;
        private PdfBookmarkCollection m_bookmarks;
        /// <summary>
        /// Set only by the path and byte-array constructors, which create the stream themselves;
        /// with a caller-supplied stream it stays false and Dispose leaves the stream open.
        /// </summary>
        private bool m_closeStream;
        private bool isDisposed = false;
        private PdfDocumentInformation m_documentInfo;
        /// <summary>
        /// Created in both stream constructors; SaveToFile runs a full Save into it before it
        /// writes to the source stream.
        /// </summary>
        private MemoryStream m_redactContentStream;
        private PdfColorSpace m_colorSpace;
        private PdfAttachmentCollection m_attachments;
        private string m_identifier;
        private PdfPageNumber m_pageNumber;
        /// <summary>
        /// Filled only by the PageNumber setter and read by index in BuildPageList, one entry per
        /// kid of the page tree.
        /// </summary>
        private PdfPageNumberCollection m_pageNumbers;
        /// <summary>
        /// Once true it is never reset here, so every later SavePDF rebuilds the page list.
        /// </summary>
        private bool m_pageNumbersChanged;
        /// <summary>
        /// Set to true by CheckDirtyEntries while the catalog is created; nothing in this class
        /// clears it.
        /// </summary>
        private bool m_isDirty;
        /// <summary>
        /// Set only by the path constructors; SaveToFile copies the saved bytes back to this file
        /// only when it is non-empty.
        /// </summary>
        private string fileName;
        /// <summary>
        /// PdfConformanceLevel.None counts as not yet found, so the ConformanceLevel getter scans
        /// the document again on every call until a level is found.
        /// </summary>
        private PdfConformanceLevel m_conformanceLevel;

        #endregion

        #region Properties

        internal bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        /// <summary>
        /// Each assignment appends the value to m_pageNumbers, which is created on first use, and
        /// flags that the page list must be rebuilt on the next save.
        /// </summary>
        public override PdfPageNumber PageNumber
        {
            get { return m_pageNumber; }
            set
            {
                if (m_pageNumbers == null)
                {
                    m_pageNumbers = new PdfPageNumberCollection();
                }
                m_pageNumbersChanged = true;
                m_pageNumbers.Add(value);
            }
        }

        internal string Identifier
        {
            get { return m_identifier; }
            set { m_identifier = value; }
        }

        /// <summary>
        /// Built from the catalog's names dictionary on first access and handed to Catalog.a; when
        /// the catalog has no such dictionary the result is null and the lookup is retried on the
        /// next access.
        /// </summary>
        public override PdfAttachmentCollection Attachments
        {
            get
            {
                if (m_attachments == null)
                {
                    PdfDictionary names = GetNamesDictionary();
                    if (names != null)
                    {
                        m_attachments = new PdfAttachmentCollection(names, CrossTable);
                        if (m_attachments != null)
                        {
                            Catalog.a(m_attachments);
                        }
                    }
                }
                return m_attachments;
            }
        }

        /// <summary>
        /// Only RGB, CMYK and GrayScale are kept. The setter stores any other value as RGB, and the
        /// getter returns RGB if the field holds anything else, such as its default.
        /// </summary>
        public override PdfColorSpace ColorSpace
        {
            get
            {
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
                if (value == PdfColorSpace.RGB
                    || value == PdfColorSpace.CMYK
                    || value == PdfColorSpace.GrayScale)
                {
                    m_colorSpace = value;
                }
                else
                {
                    m_colorSpace = PdfColorSpace.RGB;
                }
            }
        }

        /// <summary>
        /// Wraps the catalog's form dictionary on first access and returns null when there is none;
        /// AddFields and GetForm then call CreateForm.
        /// </summary>
        public override PdfForm Form
        {
            get
            {
                if (m_acroform == null)
                {
                    PdfDictionary acroForm = GetAcroFormDictionary();
                    if (acroForm != null)
                    {
                        m_acroform = new PdfFormWidget(acroForm, CrossTable);
                        Catalog.a(m_acroform);
                        // Unless the static PdfPageBase.xo flag is set, every page of the document
                        // owning the form's cross table is visited, and i() is called on each one
                        // that is a PdfPageWidget.
                        if (!PdfPageBase.xo)
                        {
                            PdfFile document = m_acroform.CrossTable.m() as PdfFile;
                            for (int i = 0; i < document.Pages.Count; i++)
                            {
                                PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                                if (page != null)
                                {
                                    page.i();
                                }
                            }
                        }
                    }
                }
                return m_acroform;
            }
        }

        /// <summary>
        /// Loads the collection from the catalog entry on first access and calls h() on it. When
        /// the entry is absent, an empty collection is cached instead, so the getter never returns
        /// null and does not consult the catalog again.
        /// </summary>
        public override PdfBookmarkCollection Bookmarks
        {
            get
            {
                if (Catalog.g(PdfNamedAction.b("", 8)) && m_bookmarks == null)
                {
                    PdfDictionary outlines = PdfReferenceHelper.c(Catalog.i(PdfNamedAction.b("", 8))) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.h();
                }
                if (m_bookmarks == null)
                {
                    m_bookmarks = new PdfBookmarkCollection();
                }
                return m_bookmarks;
            }
        }

        /// <summary>
        /// Returns a level found earlier. Otherwise it first scans the output-intent array: a
        /// matching subtype gives Pdf_A1B, and a second subtype match confirmed by a
        /// document-information text entry gives Pdf_X1A2001. The XMP metadata is then checked as
        /// described below.
        /// </summary>
        public override PdfConformanceLevel ConformanceLevel
        {
            get
            {
                if (m_conformanceLevel != PdfConformanceLevel.None)
                {
                    return m_conformanceLevel;
                }
                PdfArray intents = Catalog.i(PdfNamedAction.b("", 19)) as PdfArray;
                if (intents != null)
                {
                    for (int i = 0; i < intents.i(); i++)
                    {
                        PdfDictionary intent = intents.c(i) as PdfDictionary;
                        // Array items that are not dictionaries are skipped rather than treated as
                        // a mismatch.
                        if (intent == null)
                        {
                            continue;
                        }
                        PdfName subtype = intent.i(PdfNamedAction.b("", 19)) as PdfName;
                        if (subtype.f() == PdfNamedAction.b("", 19))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.f() == PdfNamedAction.b("", 19)
                            && DocumentInformation.Dictionary.g(PdfNamedAction.b("", 19)))
                        {
                            PdfText trapped = DocumentInformation.Dictionary.i(PdfNamedAction.b("", 19)) as PdfText;
                            if (trapped.j() == PdfNamedAction.b("", 19))
                            {
                                m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // The XMP packet is searched when there is no intents array or when the intents
                // gave Pdf_A1B, so an A1B result from the intents survives only if the XMP
                // confirms it; an X1A2001 result is returned without this check.
                if (intents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    string partName = PdfNamedAction.b("", 19);
                    string conformanceName = PdfNamedAction.b("", 19);
                    XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;
                    // Only two levels below the xmpmeta element are searched, and the first match
                    // stops both loops through the found flag.
                    foreach (XmlNode node in xmpmeta.ChildNodes)
                    {
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            // The part and conformance values are accepted either as attributes on
                            // the child node or, in the next check, as inner text of child
                            // elements with the same names.
                            XmlAttribute partAttribute = child.Attributes[partName];
                            XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                            if (partAttribute != null && conformanceAttribute != null
                                && partAttribute.Value == PdfNamedAction.b("", 19)
                                && conformanceAttribute.Value == PdfNamedAction.b("", 19))
                            {
                                m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                            if (child.InnerXml.Contains(PdfNamedAction.b("", 19))
                                && child[partName].InnerText == PdfNamedAction.b("", 19)
                                && child[conformanceName].InnerText == PdfNamedAction.b("", 19))
                            {
                                m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                    // Resets the level to None, including an A1B level taken from the intents, so
                    // the next call scans the document again.
                    if (!found)
                    {
                        m_conformanceLevel = PdfConformanceLevel.None;
                    }
                }
                return m_conformanceLevel;
            }
        }

        /// <summary>
        /// Load has usually set m_documentInfo already through ReadDocumentInfo. If it has not, the
        /// trailer entry is resolved, and when that is not a dictionary the base class's
        /// DocumentInformation is used instead.
        /// </summary>
        public override PdfDocumentInformation DocumentInfo
        {
            get
            {
                if (m_documentInfo == null)
                {
                    PdfDictionary trailer = CrossTable.k();
                    PdfDictionary info = PdfReferenceHelper.c(trailer.i(PdfNamedAction.b("", 1))) as PdfDictionary;
                    if (info == null)
                    {
                        m_documentInfo = base.DocumentInformation;
                    }
                    else
                    {
                        m_documentInfo = new PdfDocumentInformation(info, Catalog);
                    }
                }
                return m_documentInfo;
            }
        }

        internal override bool IsEncrypted
        {
            get { return m_isEncrypted; }
        }

        #endregion

        #region Constructors


        /// <summary>
        /// Creates an instance of <see cref="PdfFile"/> class.
        /// </summary>
        /// <param name="filePath">An adress in file system where pdf-file is stored.</param>
        public PdfFile(string filePath)
            : this(CreateFileStream(filePath))
        {
            // The stream was opened here from the path, so Dispose must close it; fileName lets
            // SaveToFile write the result back to the file.
            m_closeStream = true;
            fileName = filePath;
        }

        /// <param name="FilePath">An adress in file system where pdf-file is stored.</param>
        /// <param name="password">user password or owner password</param>
        public PdfFile(string FilePath, string password)
            : this(CreateFileStream(FilePath), password)
        {
            m_closeStream = true;
            // The password is also stored as Identifier, after the chained constructor has already
            // loaded the document with it.
            this.Identifier = password;
            fileName = FilePath;
        }
        /// <summary>
        /// Creates an instance of <see cref="PdfFile"/> class.
        /// </summary>
        /// <param name="bytes">An array of bytes containing pdf-file.</param>
        public PdfFile(byte[] bytes) : this(GetStream(bytes))
        {
            // The MemoryStream was created by GetStream, so this object owns it and closes it on
            // dispose.
            m_closeStream = true;
        }

        /// <param name="bytes">An array of bytes containing pdf-file.</param>
        /// <param name="password">user password or owner password</param>
        public PdfFile(byte[] bytes, string password) : this(GetStream(bytes),password)
        {
            m_closeStream = true;
            // As with the path overload, the password is also kept as Identifier.
            Identifier = password;
        }

        /// <summary>
        /// Creates an instance of <see cref="PdfFile"/> class.
        /// </summary>
        /// <param name="stream">Stream containing pdf-file.</param>
        public PdfFile(Stream stream)
        {
            // m_redactContentStream is created before the null check, so it exists even when
            // construction throws.
            m_redactContentStream = new MemoryStream();
            if (stream == null)
            {
                throw new ArgumentNullException(PLSEDDMHSE.GetString(64));
            }
            // The caller's stream is replaced by an in-memory copy without trailing zero bytes,
            // and TrimTrailingZeroBytes disposes the original, so the caller cannot use its stream
            // afterwards. The password overload below skips this step and loads the stream as
            // given.
            stream = TrimTrailingZeroBytes(stream);
            this.Load(stream);

        }

        /// <param name="stream">Stream containing pdf-file.</param>
        /// <param name="password">user password or owner password</param>
        public PdfFile(Stream stream, string password)
        {
            m_redactContentStream = new MemoryStream();
            if (stream == null)
            {
                throw new ArgumentNullException(PLSEDDMHSE.GetString(64));
            }
            if (password == null)
            {
                throw new ArgumentNullException(PLSEDDMHSE.GetString(65));
            }
            // Stored before Load because CheckEncryption reads m_password while the document is
            // being loaded.
            m_password = password;
            this.Load(stream);
        }

        /// <summary>
        /// Dispose(bool) ignores its argument, so finalization also closes the source stream when
        /// m_closeStream is set.
        /// </summary>
        ~PdfFile()
        {
            Dispose(false);
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Creates a Stream from a file on the local file system with read - write settings for other applications
        /// </summary>
        /// <param name="path">A relative or absolute path for the file that the stream should enclose</param>
        /// <returns>Stream containing opened file</returns>
        private static Stream CreateFileStream(string path)
        {
            // A null path throws ArgumentNullException and a path to a missing file throws
            // ArgumentException, before any stream is opened.
            if (path == null)  throw new ArgumentNullException(PLSEDDMHSE.GetString(66));
            bool readonlyFlag = false;
            FileInfo _file;
            if (File.Exists(path))
            {
                _file = new FileInfo(path);
                readonlyFlag = (_file.Attributes & FileAttributes.ReadOnly) != 0;
            }
            else
            {
                throw new ArgumentException(PLSEDDMHSE.GetString(67), PLSEDDMHSE.GetString(68));
            }
            // A file with the read-only attribute gets a read-only stream, and SaveToFile later
            // throws because that stream cannot write.
            if (readonlyFlag)
            {
                return _file.OpenRead();// if file is read-only , return a read-only stream
            }
            else
            {
                try
                {
                    // if file not ready-only , return a readable and writable stream
                    // otherwise , return a read-only stream
                    return _file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    // When the read-write open fails with an IOException, for example because
                    // another process holds the file, the method falls back to a read-only stream
                    // instead of failing.
                    return _file.OpenRead();
                }
            }
        }

        /// <summary>
        /// Gets a stream from the array of bytes.
        /// </summary>
        /// <param name="bytes">An array of bytes containing PDF-file.</param>
        /// <returns>Stream containing supplied array of bytes.</returns>
        private static Stream GetStream(byte[] bytes)
        {
            // A null array throws ArgumentNullException; otherwise the bytes are wrapped in a
            // MemoryStream.
            if (null == bytes)
            {
                throw new ArgumentNullException(PLSEDDMHSE.GetString(69));
            }
            return new MemoryStream(bytes);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Saves this document back to its source stream, fully or incrementally
        /// depending on the file structure settings, and writes the result to the source file if there is one.
        /// </summary>
        public void SaveToFile()
        {
            // The full save into m_redactContentStream runs before the writability check, so it
            // happens even when the method then throws.
            Save(m_redactContentStream);
            if (!m_fileStream.CanWrite)
            {
                throw new PdfException(PLSEDDMHSE.GetString(161));
            }
            using (FileWriter writer = new FileWriter(m_fileStream))
            {
                // In incremental mode writer.f() is passed to writer.b, and SavePDF adds only the
                // model's output. Otherwise 0 is passed and Save writes the whole document into
                // the source stream.
                if (FileStructure.IncrementalUpdate)
                {
                    writer.b(writer.f());
                    SavePDF(writer);
                }
                else
                {
                    writer.b(0L);
                    Save(m_fileStream);
                }
                // Documents opened from bytes or from a caller's stream end here, and the result
                // stays in m_fileStream.
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                // Copies the entire source stream, read from position 0, into the file at
                // fileName.
                using (FileStream _fs = new FileStream(fileName, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)m_fileStream.Length;
                    m_fileStream.Position = 0L;
                    byte[] streambytes = new byte[length];
                    m_fileStream.Read(streambytes, 0, length);
                    _fs.Write(streambytes, 0, length);
                    _fs.Flush();
                }
            }
        }

        /// <summary>
        /// Create a <c>PdfFormWidget</c> and append to the catalog
        /// </summary>
        public void CreateForm()
        {
            // Does nothing when a form is already cached. Callers read Form first, so an existing
            // form dictionary is loaded before this check and is not replaced by an empty one.
            if (null == m_acroform)
            {
                m_acroform = new PdfFormWidget(CrossTable);
                // The new form is put into the catalog as an indirect reference under the key from
                // PLSEDDMHSE.GetString(26) and is also handed to Catalog.a.
                Catalog.b(PLSEDDMHSE.GetString(26), (PdfItem)new PdfReference(m_acroform));
                Catalog.a(m_acroform);
            }
        }

        /// <summary>
        /// Create <c>PdfAttachmentCollection</c> and append to the catalog
        /// </summary>
        public PdfAttachmentCollection CreateAttachments()
        {
            // Each call replaces any cached collection. Catalog.h() runs before the collection is
            // handed to Catalog.b().a.
            m_attachments = new PdfAttachmentCollection();
            Catalog.h();
            Catalog.b().a(m_attachments);
            return m_attachments;
        }

        /// <summary>
        /// Create <c>PdfBookmarkCollection</c> and append to the catalog
        /// </summary>
        public PdfBookmarkCollection CreateBookmarks()
        {
            // Each call replaces any cached collection and stores a reference to it in the catalog
            // under the key from PLSEDDMHSE.GetString(27).
            m_bookmarks = new PdfBookmarkCollection();
            Catalog.b(PLSEDDMHSE.GetString(27), (PdfItem)new PdfReference(m_bookmarks));
            return m_bookmarks;
        }

        /// <summary>
        /// Saves this document to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to save this document to.</param>
        public override void Save(Stream stream)
        {
            using (FileWriter pdfWriter = new FileWriter(stream))
            {
                // ag() runs before the save path is chosen, for both the incremental and the full
                // path.
                ag();
                // The incremental path is taken only when Security.Enabled matches the file's
                // encryption state, the handler's v() is false for an encrypted file, and
                // incremental update is on. For example, enabling security on an unencrypted file
                // causes a mismatch, so the whole file is rewritten.
                if (Security.Enabled == m_isEncrypted
                    && (!m_isEncrypted || !Security.Encryptor.v())
                    && FileStructure.IncrementalUpdate)
                {
                    // The original bytes are written first, and the changed objects are appended
                    // after them.
                    CopyOriginalData(pdfWriter);
                    SavePDF(pdfWriter);
                }
                else
                {
                    PdfReferenceHelper crossTable = CrossTable;
                    // A new cross-reference helper, built from the current one's i() and h(),
                    // stands in during the rewrite. The finally block restores the original helper
                    // even if SavePDF throws, so the loaded document stays usable.
                    base.a(new PdfReferenceHelper(crossTable.i(), crossTable.h()));
                    CrossTable.c((PdfDocumentBase)this);
                    try
                    {
                        SavePDF(pdfWriter);
                    }
                    finally
                    {
                        base.a(crossTable);
                    }
                }
            }
        }

        #region Overrided Methods

        /// <summary>
        /// A form is created only when there is at least one field and none exists. The fields are
        /// then passed in list order, each with page p, to Form.Fields.a.
        /// </summary>
        internal override void AddFields(PdfDocumentBase doc , PdfPageBase p, System.Collections.Generic.List<PdfField> _fields)
        {
            if (_fields.Count > 0 && Form == null)
            {
                CreateForm();
            }
            int formIndex = 0;
            int formCount = _fields.Count;
            while (formIndex < formCount)
            {
                PdfField _tmp = _fields[formIndex];
                Form.Fields.a(_tmp, p);
                formIndex++;
            }
        }

        internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> list)
        {
            // Page cloning is passed to the page collection's a method.
            return Pages.a(doc, page, list);
        }

        /// <summary>
        /// After CreateForm, the Form getter returns the cached m_acroform, so this method returns
        /// a form whenever CreateForm has built one.
        /// </summary>
        internal override PdfForm GetForm()
        {
            if (null == Form as PdfFormWidget)
            {
                CreateForm();
            }
            return Form;
        }
        #endregion

        /// <summary>
        /// Suppressing finalization after an explicit dispose keeps the finalizer from running
        /// Dispose(false) later.
        /// </summary>
        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// The explicit interface call goes through PdfDocumentBase.Dispose, which dispatches to
        /// the override above.
        /// </summary>
        void IDisposable.Dispose()
        {
            (this as PdfDocumentBase).Dispose();
        }

        #endregion IDisposable 成员

        #region Remained members

        /// <summary>
        /// Releases the source stream and the loaded model objects.
        /// </summary>
        /// <param name="disposing"></param>
        void Dispose(bool disposing)
        {
            // The isDisposed guard makes repeated calls do nothing. The stream is closed only when
            // this object opened it, and the model references are cleared so the loaded objects
            // can be released.
            if (!isDisposed)
            {
                isDisposed = true;
                if (m_closeStream)
                {
                    m_fileStream.Close();
                }
                m_fileStream = null;
                m_acroform = null;
                MPages = null;
                m_bookmarks = null;
            }
        }

        /// <summary>
        /// Close original stream , release all resources.
        /// </summary>
        /// <param name="close"></param>
        public override void Close(bool close)
        {
            // m_sections is cleared before the base close, and Dispose then releases the stream,
            // so the object cannot be used after Close.
            m_sections = null;
            base.Close(close);
            Dispose();
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// Note: this is a shallow copy.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // The copy shares the source stream and every cached model object with the original,
            // so disposing either one closes the stream for both when m_closeStream is set.
            return (MemberwiseClone());
        }

        /// <summary>
        /// Rebuilds the page-label number array from scratch. For each kid of the page tree it
        /// appends the kid's starting page index and then its label object; a null entry in
        /// m_pageNumbers gets a default PdfPageNumber. Example: kids holding 3 and 2 pages give [0,
        /// label0, 3, label1].
        /// </summary>
        internal void BuildPageList()
        {
            PdfDictionary labels = Catalog.i(PdfNamedAction.b("", 10)) as PdfDictionary;
            // A missing labels dictionary is created and added to the catalog, so the array always
            // has a parent.
            if (labels == null)
            {
                labels = new PdfDictionary();
                Catalog.a(PdfNamedAction.b("", 10), (PdfItem)labels);
            }
            PdfArray nums = new PdfArray();
            labels.a(PdfNamedAction.b("", 10), (PdfItem)nums);
            PdfItem pagesItem = Catalog.i(PdfNamedAction.b("", 10));
            PdfDictionary pages = CrossTable.e(pagesItem) as PdfDictionary;
            PdfArray kids = pages.i(PdfNamedAction.b("", 10)) as PdfArray;
            int pageIndex = 0;
            for (int i = 0; i < kids.i(); i++)
            {
                PdfPageNumber number = m_pageNumbers[i];
                if (number == null)
                {
                    number = new PdfPageNumber();
                }
                nums.d((PdfItem)new PdfNumberValue(pageIndex));
                PdfReference kidReference = kids.c(i) as PdfReference;
                PdfDictionary kid = CrossTable.e((PdfItem)kidReference) as PdfDictionary;
                PdfArray kidPages = kid.i(PdfNamedAction.b("", 10)) as PdfArray;
                // The running start index grows by the number of items in the kid's own array,
                // which gives the next kid's starting page.
                pageIndex += kidPages.i();
                nums.d(((PdfObject)number).a());
            }
        }

        private void Load(Stream stream)
        {
            // The stream must be seekable because ReadVersion and the save methods read it again
            // from position 0.
            if (!stream.CanRead || !stream.CanSeek)
            {
                throw new ArgumentException(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            m_fileStream = stream;
            DocumentTrailer trailer = new DocumentTrailer();
            base.a(trailer);
            m_sections = new PdfSectionCollection(this);
            // The cross-reference helper is built over the stream and attached to this document
            // before anything else resolves objects.
            PdfReferenceHelper crossTable = new PdfReferenceHelper(stream);
            crossTable.c((PdfDocumentBase)this);
            base.a(crossTable);
            // The encryption check must come before the catalog is created, because it installs
            // the security object and the handler on CrossTable.
            m_isEncrypted = CheckEncryption();
            base.a(CreateCatalog());
            // Document info is read after the catalog exists, because for encrypted files it
            // compares the info entries with the catalog's XMP metadata.
            ReadDocumentInfo();
            ReadVersion();
            ReadTaggedFlag();
        }

        private void ReadTaggedFlag()
        {
            // Reads the dictionary returned by CrossTable.j(), the same one CreateCatalog wraps.
            // FileStructure.TaggedPdf changes only when the entry exists, so otherwise its current
            // value is kept.
            PdfDictionary markInfo = CrossTable.j().i(PdfNamedAction.b("", 16)) as PdfDictionary;
            if (markInfo != null && markInfo.g(PdfNamedAction.b("", 16)))
            {
                PdfBoolean marked = markInfo.i(PdfNamedAction.b("", 16)) as PdfBoolean;
                FileStructure.TaggedPdf = marked.d();
            }
        }

        private void ReadVersion()
        {
            FileReader reader = new FileReader(m_fileStream);
            reader.a(0L);
            // The first header token must start with the expected prefix; if not, or if there is
            // no second token, the version setting is left unchanged.
            string token = reader.c();
            if (!token.StartsWith(PdfNamedAction.b("", 16)))
            {
                return;
            }
            token = reader.c();
            if (token == null)
            {
                return;
            }
            // Each known token maps to one PdfVersion, and an unknown token leaves the current
            // version unchanged.
            if (token == PdfNamedAction.b("", 16))
            {
                FileStructure.Version = PdfVersion.Version1_4;
            }
            else if (token == PdfNamedAction.b("", 16))
            {
                FileStructure.Version = PdfVersion.Version1_0;
            }
            else if (token == PdfNamedAction.b("", 16))
            {
                FileStructure.Version = PdfVersion.Version1_1;
            }
            else if (token == PdfNamedAction.b("", 16))
            {
                FileStructure.Version = PdfVersion.Version1_2;
                // Only this version also turns off incremental update, which sends later Save
                // calls to the full-rewrite path.
                FileStructure.IncrementalUpdate = false;
            }
            else if (token == PdfNamedAction.b("", 16))
            {
                FileStructure.Version = PdfVersion.Version1_3;
            }
            else if (token == PdfNamedAction.b("", 16))
            {
                FileStructure.Version = PdfVersion.Version1_5;
            }
            else if (token == PdfNamedAction.b("", 16))
            {
                FileStructure.Version = PdfVersion.Version1_6;
            }
        }

        private PdfObjectRegistry CreateCatalog()
        {
            // The raw dictionary and its wrapper are passed together to PdfObjects.a before the
            // dirty-entry check runs.
            PdfObjectRegistry catalog = new PdfObjectRegistry(this, CrossTable.j());
            PdfObjects.a((PdfItem)CrossTable.j(), (PdfItem)catalog);
            CheckDirtyEntries(catalog);
            return catalog;
        }

        private void CheckDirtyEntries(PdfDictionary catalog)
        {
            // The entry may be stored as an indirect reference or as a direct dictionary. Either
            // form sets IsDirty when it contains either of the two checked keys, and a missing
            // entry leaves IsDirty unchanged.
            if (!catalog.g(PdfNamedAction.b("", 13)))
            {
                return;
            }
            if (catalog.i(PdfNamedAction.b("", 13)) is PdfReference)
            {
                PdfReference reference = catalog.i(PdfNamedAction.b("", 13)) as PdfReference;
                PdfDictionary entry = reference.f() as PdfDictionary;
                if (entry != null
                    && (entry.g(PdfNamedAction.b("", 13)) || entry.g(PdfNamedAction.b("", 13))))
                {
                    IsDirty = true;
                }
            }
            else if (catalog.i(PdfNamedAction.b("", 13)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.i(PdfNamedAction.b("", 13)) as PdfDictionary;
                if (entry.g(PdfNamedAction.b("", 13)) || entry.g(PdfNamedAction.b("", 13)))
                {
                    IsDirty = true;
                }
            }
        }

        private void ReadDocumentInfo()
        {
            // The XMP values are applied only for encrypted files whose catalog has XMP metadata.
            // Each of the six checks overwrites an info string only when the info has that key and
            // the XMP value is non-empty and different.
            PdfDictionary info = PdfReferenceHelper.c(CrossTable.k().i(PdfNamedAction.b("", 2))) as PdfDictionary;
            if (info != null && m_isEncrypted && Catalog.j() != null)
            {
                XmpMetadata metadata = Catalog.j();
                if (info.g(PdfNamedAction.b("", 2))
                    && metadata.PDFSchema != null
                    && metadata.PDFSchema.f() != string.Empty
                    && metadata.PDFSchema.f() != (info.i(PdfNamedAction.b("", 2)) as PdfText).j())
                {
                    info.a(PdfNamedAction.b("", 2), (PdfItem)new PdfText(metadata.PDFSchema.f()));
                }
                if (info.g(PdfNamedAction.b("", 2))
                    && metadata.DublinCoreSchema.n().e() != null
                    && metadata.DublinCoreSchema.n().e()[0] != string.Empty
                    && metadata.DublinCoreSchema.n().e()[0] != (info.i(PdfNamedAction.b("", 2)) as PdfText).j())
                {
                    info.a(PdfNamedAction.b("", 2), (PdfItem)new PdfText(metadata.DublinCoreSchema.n().e()[0]));
                }
                if (info.g(PdfNamedAction.b("", 2))
                    && metadata.DublinCoreSchema != null
                    && metadata.DublinCoreSchema.c().a() != string.Empty
                    && metadata.DublinCoreSchema.c().a() != (info.i(PdfNamedAction.b("", 2)) as PdfText).j())
                {
                    info.a(PdfNamedAction.b("", 2), (PdfItem)new PdfText(metadata.DublinCoreSchema.c().a()));
                }
                if (info.g(PdfNamedAction.b("", 2))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.m() != string.Empty
                    && metadata.BasicSchema.m() != (info.i(PdfNamedAction.b("", 2)) as PdfText).j())
                {
                    info.a(PdfNamedAction.b("", 2), (PdfItem)new PdfText(metadata.BasicSchema.m()));
                }
                if (info.g(PdfNamedAction.b("", 2))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.f().ToString() != string.Empty
                    && metadata.BasicSchema.f().ToString() != (info.i(PdfNamedAction.b("", 2)) as PdfText).j())
                {
                    // The creation and modification dates are written as text using the format
                    // string from PdfNamedAction.b.
                    DateTime created = metadata.BasicSchema.f();
                    info.a(PdfNamedAction.b("", 2), (PdfItem)new PdfText(created.ToString(PdfNamedAction.b("", 2))));
                }
                if (info.g(PdfNamedAction.b("", 2))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.l().ToString() != string.Empty
                    && metadata.BasicSchema.l().ToString() != (info.i(PdfNamedAction.b("", 2)) as PdfText).j())
                {
                    DateTime modified = metadata.BasicSchema.l();
                    info.a(PdfNamedAction.b("", 2), (PdfItem)new PdfText(modified.ToString(PdfNamedAction.b("", 2))));
                }
            }
            // Without an info dictionary m_documentInfo stays null, and the DocumentInfo getter
            // resolves it again later.
            if (info != null)
            {
                m_documentInfo = new PdfDocumentInformation(info, Catalog);
                PdfObjects.a((PdfItem)info, ((PdfObject)m_documentInfo).a());
            }
        }

        private bool CheckEncryption()
        {
            bool encrypted = false;
            PdfDictionary trailer = CrossTable.k();
            PdfDictionary encryptDictionary = CrossTable.h();
            // Defaults to true; only an explicit flag entry in the encryption dictionary can make
            // it false. In that case the file is treated as unencrypted and no handler is
            // installed.
            bool encryptMetadata = true;
            if (encryptDictionary != null && encryptDictionary.g(PdfNamedAction.b("", 18)))
            {
                encryptMetadata = (encryptDictionary.i(PdfNamedAction.b("", 18)) as PdfBoolean).d();
            }
            if (encryptDictionary != null && encryptMetadata)
            {
                if (m_password == null)
                {
                    m_password = string.Empty;
                }
                PdfItem id = trailer.i(PdfNamedAction.b("", 18));
                // An encrypted file with no trailer ID throws, because the handler needs the ID
                // array's first element to check the password.
                if (id == null)
                {
                    throw new PdfDocumentException(PdfNamedAction.b("", 18));
                }
                PdfArray ids = id as PdfArray;
                PdfText firstId = ids.c(0) as PdfText;
                encrypted = true;
                EncryptionHandler handler = new EncryptionHandler();
                handler.b(encryptDictionary);
                // A password the handler rejects closes the document, which releases a stream it
                // owns, before the exception is thrown.
                if (!handler.a(m_password, firstId))
                {
                    Close(true);
                    throw new PdfDocumentException(PdfNamedAction.b("", 18));
                }
                // After the password is accepted, d(false) is called on the encryption dictionary,
                // and the same handler is given both to a new PdfSecurity set on the document and
                // to CrossTable.
                encryptDictionary.d(false);
                PdfSecurity security = new PdfSecurity();
                security.Encryptor = handler;
                base.a(security);
                CrossTable.a(handler);
            }
            return encrypted;
        }

        private PdfDictionary GetAcroFormDictionary()
        {
            PdfObjectRegistry catalog = Catalog;
            // Returns null when the resolved catalog entry is not a dictionary, which the Form
            // getter treats as a document without a form.
            return PdfReferenceHelper.c(catalog.i(PdfNamedAction.b("", 0))) as PdfDictionary;
        }

        private PdfDictionary GetNamesDictionary()
        {
            PdfObjectRegistry catalog = Catalog;
            // Returns null when the resolved entry is not a dictionary, and the Attachments getter
            // then returns null.
            return PdfReferenceHelper.c(catalog.i(PdfNamedAction.b("", 4))) as PdfDictionary;
        }

        private void SavePDF(FileWriter writer)
        {
            // The page list is rebuilt after the document is passed to the writer and before
            // CrossTable.f(writer), so the rebuilt labels dictionary is in place when the cross
            // table writes.
            writer.a((PdfDocumentBase)this);
            if (m_pageNumbersChanged)
            {
                BuildPageList();
            }
            CrossTable.f(writer);
            XRefWriter xrefWriter = new XRefWriter(writer);
            base.a(xrefWriter);
        }

        private void CopyOriginalData(FileWriter writer)
        {
            // Reads the whole source from position 0 and writes it out first, so an incremental
            // save begins with the original bytes.
            long length = m_fileStream.Length;
            byte[] data = new byte[length];
            m_fileStream.Position = 0L;
            m_fileStream.Read(data, 0, (int)length);
            writer.a(data);
        }

        /// <summary>
        /// Reads the entire stream and walks back from the last byte past every zero byte; for
        /// example, 10 bytes ending in three zeros give a 7-byte MemoryStream. The input stream is
        /// disposed and the new copy is returned.
        /// </summary>
        private Stream TrimTrailingZeroBytes(Stream stream)
        {
            byte[] data = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(data, 0, data.Length);
            int last = data.Length - 1;
            while (data[last] == 0)
            {
                last--;
            }
            byte[] trimmed = new byte[last + 1];
            Array.Copy(data, trimmed, last + 1);
            MemoryStream result = new MemoryStream();
            result.Write(trimmed, 0, trimmed.Length);
            stream.Dispose();
            return result;
        }

        #endregion

    }
}
