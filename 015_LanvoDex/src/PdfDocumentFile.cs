/*
 * Opens a PDF from a path, byte array or stream and copies its bytes, with trailing zero bytes
 * removed, into an in-memory stream before handing them to the loader. Forms, attachments and
 * bookmarks are created lazily on first access and registered in the catalog. Saving either
 * appends an incremental update after the untouched original bytes or writes a full document with
 * a temporary cross-reference version. Dispose is idempotent; it releases page renderers and, when
 * m_closeStream is set, the underlying stream, and it clears the cached form, pages and bookmarks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal partial class PdfDocumentFile : PdfDocumentBase, IDisposable {
        internal bool IsLocked {
            get {
                return m_isLocked;
            }
            set {
                m_isLocked = value;
            }
        }

        /// <summary>
        /// The setter does not replace m_pageNumber; each assignment appends the value to
        /// m_pageNumbers and sets m_hasPageNumbers, which makes WriteDocument call hzs during
        /// saving.
        /// </summary>
        public override PdfPageNumber PageNumber {
            get {
                return m_pageNumber;
            }
            set {
                if (m_pageNumbers == null) {
                    m_pageNumbers = new PdfPageNumberCollection();
                }
                m_hasPageNumbers = true;
                m_pageNumbers.Add(value);
            }
        }

        internal string Password {
            get {
                return m_password;
            }
            set {
                m_password = value;
            }
        }

        /// <summary>
        /// Built once and cached: if the lookup returns an existing tree, it is wrapped and
        /// registered in the catalog; otherwise an empty collection is created through
        /// CreateAttachmentCollection.
        /// </summary>
        public override PdfAttachmentCollection Attachments {
            get {
                if (m_attachments == null) {
                    DestinationNameTree nameTree = ᜀ();
                    if (nameTree != null) {
                        m_attachments = new PdfAttachmentCollection(nameTree, CrossTable);
                        Catalog.ᜀ(m_attachments);
                    } else {
                        CreateAttachmentCollection();
                    }
                }
                return m_attachments;
            }
        }

        /// <summary>
        /// Only GrayScale and CMYK are kept as set; any other value reads and stores as RGB, so
        /// assigning an undefined enum value such as (PdfColorSpace)99 yields RGB.
        /// </summary>
        public override PdfColorSpace ColorSpace {
            get {
                if (m_colorSpace != PdfColorSpace.RGB) {
                    if (m_colorSpace == PdfColorSpace.GrayScale || m_colorSpace == PdfColorSpace.CMYK) {
                        return m_colorSpace;
                    }
                }
                return PdfColorSpace.RGB;
            }
            set {
                if (value != PdfColorSpace.RGB) {
                    if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK) {
                        m_colorSpace = value;
                        return;
                    }
                }
                m_colorSpace = PdfColorSpace.RGB;
            }
        }

        public bool IsEditable {
            get {
                return m_isEditable;
            }
            set {
                m_isEditable = value;
            }
        }

        /// <summary>
        /// Resolution order is an existing form found in the document, then a new empty form when
        /// IsEditable is true, then a single scan of page annotations guarded by m_formLoaded, so a
        /// document without fields is scanned only once and later calls return null without
        /// rescanning.
        /// </summary>
        public override PdfForm Form {
            get {
                if (m_form == null) {
                    DestinationNameTree formDictionary = ᜁ();
                    if (formDictionary != null) {
                        m_form = new PdfFormWidget(formDictionary, CrossTable);
                        Catalog.ᜀ(m_form);
                        // Unless PdfPageBase.cto is set, every page that is a PdfPageWidget in the
                        // document reached through the form's cross table gets cvg called once the
                        // form is attached.
                        if (!PdfPageBase.cto) {
                            for (int i = 0; i < (m_form.CrossTable.ᜍ() as PdfDocumentFile).Pages.Count; i++) {
                                if ((m_form.CrossTable.ᜍ() as PdfDocumentFile).Pages[i] is PdfPageWidget) {
                                    ((m_form.CrossTable.ᜍ() as PdfDocumentFile).Pages[i] as PdfPageWidget).cvg();
                                }
                            }
                        }
                    } else if (IsEditable) {
                        m_form = new PdfFormWidget(CrossTable);
                        Catalog.ᜁ(PdfNamedAction.b("", 19), new DestinationValueWrapper(m_form));
                        Catalog.ᜀ(m_form);
                    }
                    if (m_form == null && !m_formLoaded) {
                        m_formLoaded = true;
                        LoadFormFields();
                    }
                }
                return m_form;
            }
        }

        /// <summary>
        /// The local formWidget only parses annotations; the real form is created on the first
        /// annotation that parses to a field, so m_form stays null when no page has field
        /// annotations.
        /// </summary>
        private void LoadFormFields() {
            PdfFormWidget formWidget = new PdfFormWidget(CrossTable);
            PdfField field = null;
            if (PdfPageBase.cto) {
                return;
            }
            for (int i = 0; i < Pages.Count; i++) {
                if (Pages[i] is PdfPageWidget) {
                    foreach (DestinationNameTree annotation in (Pages[i] as PdfPageWidget).TerminalAnnotation) {
                        field = formWidget.FieldsWidget.ᜀ(annotation);
                        if (field != null) {
                            if (m_form == null) {
                                m_form = new PdfFormWidget(CrossTable);
                                Catalog.ᜀ(m_form);
                            }
                            m_form.TerminalFields.Add(annotation);
                            m_form.FieldsWidget.ᜀ(field);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lazily creates one DocumentHelper per document and returns the same instance on later
        /// calls.
        /// </summary>
        internal DocumentHelper GetDocumentHelper() {
            if (m_documentHelper == null) {
                m_documentHelper = new DocumentHelper(this);
            }
            return m_documentHelper;
        }

        public override PdfConformanceLevel ConformanceLevel {
            set {
                m_conformanceLevel = value;
            }
        }

        /// <summary>
        /// Path and byte-array constructors pass true for disposeSource, so the stream from
        /// OpenFile or CreateStream is disposed once its bytes have been copied by TrimStream.
        /// </summary>
        public PdfDocumentFile(string fileName)
            : this(OpenFile(fileName), true) {
            m_closeStream = true;
            m_fileName = fileName;
        }

        /// <summary>
        /// Chains to the public stream-and-password constructor, which throws ArgumentNullException
        /// when password is null.
        /// </summary>
        public PdfDocumentFile(string fileName, string password)
            : this(OpenFile(fileName), password) {
            m_closeStream = true;
            Password = password;
            m_fileName = fileName;
        }

        public PdfDocumentFile(byte[] data)
            : this(CreateStream(data), true) {
            m_closeStream = true;
        }

        public PdfDocumentFile(byte[] data, string password)
            : this(CreateStream(data), password) {
            Password = password;
            m_closeStream = true;
        }

        /// <summary>
        /// The caller's stream is read in full by TrimStream, and only the trimmed copy is passed
        /// on, so disposing the source afterwards does not affect the loaded document.
        /// </summary>
        internal PdfDocumentFile(Stream stream, bool disposeSource) {
            m_saveStream = new MemoryStream();
            if (stream != null) {
                Stream trimmed = TrimStream(stream);
                if (disposeSource) {
                    stream.Dispose();
                }
                ᜁ(trimmed);
                return;
            }
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        internal PdfDocumentFile(Stream stream, string password, bool disposeSource) {
            m_saveStream = new MemoryStream();
            if (stream != null) {
                Stream trimmed = TrimStream(stream);
                if (disposeSource) {
                    stream.Dispose();
                }
                m_openPassword = password;
                ᜁ(trimmed);
                return;
            }
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        /// <summary>
        /// The caller's stream is not disposed here; only its trimmed copy is used.
        /// </summary>
        public PdfDocumentFile(Stream stream) {
            m_saveStream = new MemoryStream();
            if (stream == null) {
                throw new ArgumentNullException(PdfNamedAction.b("", 18));
            }
            Stream trimmed = TrimStream(stream);
            ᜁ(trimmed);
            m_closeStream = true;
        }

        /// <summary>
        /// Both stream and password must be non-null; m_openPassword is stored before loading so it
        /// is already set when the copied bytes are processed.
        /// </summary>
        public PdfDocumentFile(Stream stream, string password) {
            m_saveStream = new MemoryStream();
            if (stream != null && password != null) {
                m_openPassword = password;
                Stream trimmed = TrimStream(stream);
                ᜁ(trimmed);
                return;
            }
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        /// <summary>
        /// Finalizer path: Dispose(false) skips page renderers and only handles the stream and
        /// references.
        /// </summary>
        ~PdfDocumentFile() {
            Dispose(false);
        }

        /// <summary>
        /// Read-only files are opened with OpenRead; others are first opened with FileShare.Read,
        /// and if that throws IOException, OpenRead is tried instead. A missing file throws
        /// ArgumentException and a null path ArgumentNullException.
        /// </summary>
        private static Stream OpenFile(string fileName) {
            FileInfo fileInfo = default(FileInfo);
            bool flag = default(bool);
            if (fileName != null) {
                if (File.Exists(fileName)) {
                    fileInfo = new FileInfo(fileName);
                    flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
                    if (flag) {
                        FileStream result= fileInfo.OpenRead();
                        return result;
                    } else {
                        try {
                            FileStream result2= fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                            return result2;
                        } catch (IOException) {
                            FileStream result=fileInfo.OpenRead();
                            return result;
                        }
                    }
                }
                throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
            }
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        private static Stream CreateStream(byte[] data) {
            if (data == null) {
                throw new ArgumentNullException(PdfNamedAction.b("", 5));
            }
            MemoryStream result = new MemoryStream(data);
            return result;
        }

        /// <summary>
        /// Throws PdfException when m_stream is not writable.
        /// </summary>
        public void WriteToFile() {
            m_stream.Position = 0L;
            if (m_stream.CanWrite) {
                sprῂ writer = new sprῂ(m_stream);
                try {
                    // Writes in place only when the security setting matches the loaded encryption
                    // state, the document is not encrypted or Security.Encryptor.rxj returns
                    // false, and incremental update is enabled; any other case goes through the
                    // full save into m_saveStream.
                    if (Security.Enabled == m_isEncrypted) {
                        if (!m_isEncrypted || !Security.Encryptor.rxj()) {
                            if (FileStructure.IncrementalUpdate && m_stream.CanWrite) {
                                writer.ᜁ(0L);
                                Save(m_stream);
                                return;
                            }
                        }
                    }
                    Save(m_saveStream);
                    if (!string.IsNullOrEmpty(m_fileName)) {
                        FileStream fileStream = new FileStream(m_fileName, FileMode.Open, FileAccess.Write);
                        try {
                            int num = (int)m_stream.Length;
                            m_stream.Position = 0L;
                            byte[] array = new byte[num];
                            m_stream.Read(array, 0, num);
                            fileStream.Write(array, 0, num);
                            fileStream.Flush();
                        } finally {
                            if (fileStream != null) {
                                fileStream.Dispose();
                            }
                        }
                    }
                    return;
                } finally {
                    if (writer != null) {
                        writer.Dispose();
                    }
                }
            }
            throw new PdfException(PdfNamedAction.b("", 9));
        }

        /// <summary>
        /// Does nothing when a form already exists; otherwise creates an empty form and registers
        /// it in the catalog under a named entry and through Catalog.ᜀ.
        /// </summary>
        public void EnsureFormWidget() {
            if (m_form == null) {
                m_form = new PdfFormWidget(CrossTable);
                Catalog.ᜁ(PdfNamedAction.b("", 2), new DestinationValueWrapper(m_form));
                Catalog.ᜀ(m_form);
            }
        }

        /// <summary>
        /// True exactly when VerifySignature returns false for the given name.
        /// </summary>
        internal bool HasInvalidSignature(string signatureName) {
            return !VerifySignature(signatureName);
        }

        /// <summary>
        /// ranges holds pairs of entries, position then length; the first pass sums the lengths to
        /// size the buffer, so pairs (0, 100) and (200, 50) give a 150-byte buffer.
        /// </summary>
        private byte[] ReadSegments(ByteSegmentList ranges) {
            int num = 0;
            byte[] buffer = null;
            for (int i = 0; i < ranges.ᜉ() / 2; i++) {
                num += (ranges[2 * i + 1] as RangeEntry).ᜀ();
            }
            buffer = new byte[num];
            num = 0;
            for (int j = 0; j < ranges.ᜉ() / 2; j++) {
                ReadAt(buffer, (ranges[2 * j] as RangeEntry).ᜀ(), num, (ranges[2 * j + 1] as RangeEntry).ᜀ());
                num = (ranges[2 * j + 1] as RangeEntry).ᜀ();
            }
            return buffer;
        }

        /// <summary>
        /// Restores the stream's previous position after reading, so callers can read ranges
        /// without disturbing the current read position; returns the byte count reported by Read.
        /// </summary>
        private int ReadAt(byte[] buffer, int position, int offset, int count) {
            long previous = m_stream.Position;
            m_stream.Seek(position, SeekOrigin.Begin);
            int result = m_stream.Read(buffer, offset, count);
            m_stream.Seek(previous, SeekOrigin.Begin);
            return result;
        }

        /// <summary>
        /// Replaces any existing m_attachments with a new empty collection and attaches it to the
        /// catalog.
        /// </summary>
        public PdfAttachmentCollection CreateAttachmentCollection() {
            m_attachments = new PdfAttachmentCollection();
            Catalog.ᜇ();
            Catalog.ᜁ().ᜀ(m_attachments);
            return m_attachments;
        }

        /// <summary>
        /// Each call creates a new empty collection and registers it in the catalog, replacing any
        /// previously returned one.
        /// </summary>
        public PdfBookmarkCollection GetBookmarkCollection() {
            m_bookmarks = new PdfBookmarkCollection();
            Catalog.ᜁ(PdfNamedAction.b("", 2), new DestinationValueWrapper(m_bookmarks));
            return m_bookmarks;
        }

        /// <summary>
        /// Incremental saving requires the same security conditions as WriteToFile plus a version
        /// from this.ᜀ(false) equal to FileStructure.Version; it copies the original bytes first
        /// and then writes the update after them, setting m_incrementalSaved.
        /// </summary>
        public override void Save(Stream stream) {
            VersionInfo crossTable = null;
            sprῂ writer = new sprῂ(stream);
            try {
                ᜩ();
                if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.rxj())) {
                    if (FileStructure.IncrementalUpdate && this.ᜀ(false) == FileStructure.Version) {
                        WriteOriginalContent(writer);
                        m_incrementalSaved = true;
                        WriteDocument(writer);
                        return;
                    }
                }
                // For a full save, a new VersionInfo built from the current cross table is passed
                // to the base class, and the original is handed back in the finally block, so it
                // is restored even when writing throws.
                crossTable = CrossTable;
                base.ᜀ(new VersionInfo(crossTable.ᜉ(), crossTable.ᜇ()));
                CrossTable.ᜂ(this);
                try {
                    WriteDocument(writer);
                } finally {
                    base.ᜀ(crossTable);
                }
            } finally {
                if (writer != null) {
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// An empty field list does nothing; otherwise a form is created if needed and each field
        /// is added with the target page.
        /// </summary>
        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields) {
            if (fields.Count > 0) {
                if (Form == null) {
                    EnsureFormWidget();
                }
                for (int i = 0; i < fields.Count; i++) {
                    Form.Fields.ᜀ(fields[i], page);
                }
            }
        }

        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ByteSegmentList> segments) {
            PdfPageBase result = Pages.ᜀ(document, page, segments);
            return result;
        }

        /// <summary>
        /// Ensures a form object exists before returning Form; EnsureFormWidget only creates one
        /// when m_form is null.
        /// </summary>
        internal override PdfForm GetForm() {
            if (!(Form is PdfFormWidget)) {
                EnsureFormWidget();
            }
            return Form;
        }

        /// <summary>
        /// Suppressing finalization after the full dispose prevents the finalizer from running
        /// Dispose(false) a second time.
        /// </summary>
        public override void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void IDisposable.Dispose() {
            Dispose();
        }

        /// <summary>
        /// m_disposed is set first, so repeated calls return immediately; references are cleared on
        /// both the explicit and the finalizer path.
        /// </summary>
        private void Dispose(bool disposing) {
            if (m_disposed) {
                return;
            }
            m_disposed = true;
            if (disposing) {
                if (Pages.Count > 0) {
                    for (int i = 0; i < Pages.Count; i++) {
                        PdfPageBase val = Pages[i];
                        PageRenderer val2 = val.RenderPage;
                        if (val2 != null) {
                            val2.Dispose();
                        }
                    }
                }
            }
            // The stream is closed only when a constructor marked it as owned by setting
            // m_closeStream.
            if (m_closeStream) {
                if (m_stream != null) {
                    m_stream.Close();
                    m_stream.Dispose();
                }
            }
            m_stream = null;
            m_form = null;
            MPages = null;
            m_bookmarks = null;
        }

        /// <summary>
        /// Calls Dispose after the base close, so the document cannot be used after Close
        /// regardless of closeStream.
        /// </summary>
        public override void Close(bool closeStream) {
            m_sections = null;
            base.Close(closeStream);
            Dispose();
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the same stream, form, pages and
        /// collections with the original.
        /// </summary>
        public override object Clone() {
            return MemberwiseClone();
        }

        internal override bool IsEncrypted {
            get {
                return m_isEncrypted;
            }
        }

        /// <summary>
        /// FileStructure.LoadFile is true only while the version is computed and is reset to false
        /// afterwards.
        /// </summary>
        private void UpdateVersion() {
            FileStructure.LoadFile = true;
            FileStructure.Version = this.ᜀ(true);
            FileStructure.LoadFile = false;
        }

        /// <summary>
        /// The new ObjectStore is registered in PdfObjects under the key from CrossTable.ᜊ() before
        /// being passed to this.ᜀ.
        /// </summary>
        private ObjectStore CreateObjectStore() {
            ObjectStore obj = new ObjectStore(this, CrossTable.ᜊ());
            PdfObjects.ᜀ(CrossTable.ᜊ(), obj);
            DestinationNameTree nameTree = obj;
            if (nameTree != null) {
                this.ᜀ(nameTree);
            }
            return obj;
        }

        /// <summary>
        /// Steps run in a fixed order: the writer is bound to this document, page numbers are
        /// applied when any were set, then the cross table is written, and the trailer last.
        /// </summary>
        private void WriteDocument(sprῂ writer) {
            writer.ᜀ(this);
            if (m_hasPageNumbers) {
                hzs();
            }
            CrossTable.ᜅ(writer);
            TrailerWriter trailer = new TrailerWriter(writer);
            base.ᜀ(trailer);
        }

        /// <summary>
        /// Copies the whole of m_stream from position 0 into the writer, so an incremental update
        /// is appended after the unchanged original bytes.
        /// </summary>
        private void WriteOriginalContent(sprῂ writer) {
            long num = m_stream.Length;
            byte[] array = new byte[num];
            m_stream.Position = 0L;
            m_stream.Read(array, 0, (int)num);
            writer.ᜀ(array);
        }

        /// <summary>
        /// Reads the entire stream from position 0 and drops trailing zero bytes: a 10-byte stream
        /// whose last 3 bytes are zero becomes a 7-byte MemoryStream. The returned stream is left
        /// positioned at its end after the write.
        /// </summary>
        private Stream TrimStream(Stream stream) {
            byte[] array = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(array, 0, array.Length);
            int num = array.Length - 1;
            while (array[num] == 0) {
                num--;
            }
            byte[] array2 = new byte[num + 1];
            Array.Copy(array, array2, num + 1);
            array = null;
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(array2, 0, array2.Length);
            array2 = null;
            return memoryStream;
        }
    }
