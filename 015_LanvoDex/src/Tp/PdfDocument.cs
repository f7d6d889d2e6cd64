/*
 * Loads an existing PDF from a file, byte array or stream into an in-memory copy with its trailing
 * zero bytes trimmed, builds the cross-reference table (recovering it when invalid), checks any
 * encryption against the password, and wraps the catalog and document information. Form,
 * attachments, bookmarks, document information and conformance are read from the catalog on first
 * access and cached in fields. Saving either appends an incremental update after the original
 * bytes or rewrites the whole document through a temporary cross table, and writes page labels
 * first when a page number was set. Signature and certification helpers find signature fields in
 * the form, read their dictionaries and pull signed byte ranges out of the in-memory copy. Dispose
 * closes that copy when the document owns it and drops the cached objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

namespace Tp
{
    #region Classes

    /// <summary>
    /// Represents a Pdf document.
    /// </summary>
    internal class PdfDocument : PdfDocumentBase, IDisposable
    {
        #region fields

        /// <summary>
        /// Password checked by Detect_encryption while the document loads, so it must be set before
        /// Prepare runs; null is treated as the empty password.
        /// </summary>
        private string m_password;
        /// <summary>
        /// The MemoryStream built by Remove_Tails, never the caller's stream; it backs parsing,
        /// version detection, signature byte ranges and incremental saves.
        /// </summary>
        private Stream m_stream;
        private bool m_isEncrypted;
        private PdfForm m_form;
        private PdfBookmarkCollection m_bookmarks;
        /// <summary>
        /// When true, Dispose closes m_stream; the constructors that set it are the ones whose copy
        /// belongs only to this document.
        /// </summary>
        private bool m_closeStream;
        private bool m_disposed;
        private PdfDocumentInformation m_documentInformation;
        /// <summary>
        /// Scratch target for the first Save in SaveToSource; it is kept across calls and not
        /// rewound here.
        /// </summary>
        private MemoryStream m_tempStream = new MemoryStream();
        private PdfColorSpace m_colorSpace;
        private PdfAttachmentCollection m_attachments;
        /// <summary>
        /// Stored after loading for later use; the password that actually opened the document is
        /// m_password.
        /// </summary>
        private string m_openPassword;
        private PdfPageNumber m_pageNumber;
        /// <summary>
        /// Filled by the PageNumber setter, one entry per assignment, and read by index in
        /// ApplyPageNumbers.
        /// </summary>
        private PdfPageNumberCollection m_pageNumbersCollection;
        /// <summary>
        /// Set by the PageNumber setter; SaveDocument calls ApplyPageNumbers only when this is
        /// true.
        /// </summary>
        private bool m_hasPageNumbers;
        private bool m_hasJavaScript;
        /// <summary>
        /// Set only by the file-name constructors; SaveToSource copies the saved bytes back to this
        /// path when it is non-empty.
        /// </summary>
        private string m_filePath;
        /// <summary>
        /// Cached result of the Conformance getter; None is not treated as cached, so the catalog
        /// and XMP are scanned again on the next read.
        /// </summary>
        private PdfConformanceLevel m_conformance;
        private bool m_allowCreateForm;

        #endregion

        #region constructors

        /// <summary>
        /// The FileStream from OpenFile is copied by Remove_Tails and then disposed by the private
        /// constructor, so the file itself is not held open after loading.
        /// </summary>
        public PdfDocument(string filename)
            : this(OpenFile(filename), true)
        {
            m_closeStream = true;
            m_filePath = filename;
        }

        /// <summary>
        /// Chains to the public stream-and-password constructor, so m_password is already set when
        /// the encryption check runs; OpenPassword is only recorded afterwards.
        /// </summary>
        public PdfDocument(string filename, string password)
            : this(OpenFile(filename), password)
        {
            m_closeStream = true;
            OpenPassword = password;
            m_filePath = filename;
        }

        /// <summary>
        /// The array is wrapped in a MemoryStream, copied by Remove_Tails and then disposed; the
        /// document does not keep a reference to the caller's array through m_stream.
        /// </summary>
        public PdfDocument(byte[] data)
            : this(CreateStream(data), true)
        {
            m_closeStream = true;
        }

        /// <summary>
        /// Same path as the file-and-password constructor: the password is checked during Prepare,
        /// then kept in OpenPassword.
        /// </summary>
        public PdfDocument(byte[] data, string password)
            : this(CreateStream(data), password)
        {
            OpenPassword = password;
            m_closeStream = true;
        }

        /// <summary>
        /// Remove_Tails must run before the source is disposed because it reads the whole source
        /// into a new MemoryStream; Prepare then works only on that copy.
        /// </summary>
        private PdfDocument(Stream stream, bool disposeSource)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            Stream documentStream = Remove_Tails(stream);
            if (disposeSource)
                stream.Dispose();
            Prepare(documentStream);
        }

        /// <summary>
        /// The caller's stream is copied but neither closed nor disposed here; m_closeStream refers
        /// to the internal copy.
        /// </summary>
        public PdfDocument(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            Stream documentStream = Remove_Tails(stream);
            Prepare(documentStream);
            m_closeStream = true;
        }

        /// <summary>
        /// m_password has to be assigned before Prepare, because Prepare calls Detect_encryption,
        /// which compares it with the encryption dictionary. m_closeStream stays false in this
        /// constructor, so Dispose leaves m_stream open for documents built through it.
        /// </summary>
        public PdfDocument(Stream stream, string password)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (password == null)
                throw new ArgumentNullException("password");
            m_password = password;
            Stream documentStream = Remove_Tails(stream);
            Prepare(documentStream);
        }

        /// <summary>
        /// Passes false so that finalization skips the page render objects and only handles the
        /// stream and cached fields.
        /// </summary>
        ~PdfDocument()
        {
            Dispose(false);
        }

        /// <summary>
        /// Opens the file for copying: files marked read-only are opened for reading; otherwise
        /// read-write with shared read is tried first, and an IOException, for example from another
        /// process holding the file, falls back to a plain read.
        /// </summary>
        private static Stream OpenFile(string filename)
        {
            if (filename == null)
                throw new ArgumentNullException("filename");
            if (!File.Exists(filename))
                throw new ArgumentException("File doesn't exist.", "filename");

            FileInfo fileInfo = new FileInfo(filename);
            bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            if (isReadOnly)
                return fileInfo.OpenRead();

            FileStream stream;
            try
            {
                stream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                stream = fileInfo.OpenRead();
            }
            return stream;
        }

        /// <summary>
        /// Wraps the caller's array without copying it; the later Remove_Tails call makes the
        /// independent copy.
        /// </summary>
        private static Stream CreateStream(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            MemoryStream stream = new MemoryStream(data);
            return stream;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the page number portion of the document.
        /// </summary>
        public override PdfPageNumber PageNumber
        {
            get
            {
                return m_pageNumber;
            }
            // Each assignment appends the value to the collection and marks the document as having
            // page numbers; the Nth assignment becomes the label for the Nth entry under the root
            // page tree's Kids when ApplyPageNumbers runs.
            set
            {
                if (m_pageNumbersCollection == null)
                {
                    m_pageNumbersCollection = new PdfPageNumberCollection();
                }

                m_hasPageNumbers = true;
                m_pageNumbersCollection.Add(value);
            }
        }

        /// <summary>
        /// Set during loading by Detect_JavaScript when the Names tree or OpenAction carries a
        /// JavaScript entry.
        /// </summary>
        internal bool HasJavaScript
        {
            get
            {
                return m_hasJavaScript;
            }
            set
            {
                m_hasJavaScript = value;
            }
        }

        internal string OpenPassword
        {
            get
            {
                return m_openPassword;
            }
            set
            {
                m_openPassword = value;
            }
        }

        /// <summary>
        /// Gets the document's embeded attached files.
        /// </summary>
        public override PdfAttachmentCollection Attachments
        {
            // Built once: an existing Names dictionary is wrapped and attached to the catalog;
            // without one, CreateAttachments adds a Names dictionary to the catalog with an empty
            // embedded-files collection, so the result is not null.
            get
            {
                if (m_attachments == null)
                {
                    PdfDictionary names = GetNamesDictionary();
                    if (names != null)
                    {
                        m_attachments = new PdfAttachmentCollection(names, CrossTable);
                        Catalog.Attachments = m_attachments;
                    }
                    else
                    {
                        this.CreateAttachments();
                    }
                }

                return m_attachments;
            }
        }

        /// <summary>
        /// <para>Gets or sets the document color space.</para>
        /// </summary>
        public override PdfColorSpace ColorSpace
        {
            // Only RGB, GrayScale and CMYK are kept; any other stored value reads back as RGB, and
            // setting any other value stores RGB.
            get
            {
                if (m_colorSpace == PdfColorSpace.RGB ||
                    m_colorSpace == PdfColorSpace.GrayScale ||
                    m_colorSpace == PdfColorSpace.CMYK)
                    return m_colorSpace;
                return PdfColorSpace.RGB;
            }
            set
            {
                if (value == PdfColorSpace.RGB ||
                    value == PdfColorSpace.GrayScale ||
                    value == PdfColorSpace.CMYK)
                    m_colorSpace = value;
                else
                    m_colorSpace = PdfColorSpace.RGB;
            }
        }

        /// <summary>
        /// <para>Gets or sets a value indicating whether a new form is created when the document has none.</para>
        /// </summary>
        public bool AllowCreateForm
        {
            get
            {
                return m_allowCreateForm;
            }
            set
            {
                m_allowCreateForm = value;
            }
        }

        /// <summary>
        /// Gets the document's interactive form.
        /// </summary>
        public override PdfForm Form
        {
            // Cached after the first successful build. With no AcroForm and AllowCreateForm false
            // this returns null and repeats the lookup on every read.
            get
            {
                if (m_form == null)
                {
                    PdfDictionary formDictionary = GetAcroFormDictionary();
                    if (formDictionary != null)
                    {
                        m_form = new PdfFormWidget(formDictionary, CrossTable);
                        Catalog.Form = m_form;
                        // Unless disabled globally, each page that is a PdfPageWidget re-links its
                        // widget annotations to their parent fields now that the form object
                        // exists.
                        if (!PdfPageBase.DisableWidgetParentUpdate)
                        {
                            for (int i = 0; i < (m_form.CrossTable.Document as PdfDocument).Pages.Count; i++)
                            {
                                if ((m_form.CrossTable.Document as PdfDocument).Pages[i] is PdfPageWidget)
                                {
                                    ((m_form.CrossTable.Document as PdfDocument).Pages[i] as PdfPageWidget).SetWidgetAnnotationParent();
                                }
                            }
                        }
                    }
                    else if (AllowCreateForm)
                    {
                        // A new empty form is written into the catalog as the AcroForm entry, so
                        // it is saved with the document.
                        m_form = new PdfFormWidget(CrossTable);
                        Catalog["AcroForm"] = new PdfReferenceHolder((IPdfWrapper)m_form);
                        Catalog.Form = m_form;
                    }
                }

                return m_form;
            }
        }

        /// <summary>
        /// Returns document's bookmarks. If no bookmarks exist, a new empty collection will be returned.
        /// </summary>
        public override PdfBookmarkCollection Bookmarks
        {
            // When the catalog has Outlines, the tree is read once and its list generated;
            // otherwise CreateBookmarkRoot adds an Outlines entry, so every later call takes the
            // first branch and reuses m_bookmarks.
            get
            {
                if (Catalog.ContainsKey("Outlines"))
                {
                    if (m_bookmarks == null)
                    {
                        PdfDictionary outlines = PdfCrossTable.Dereference(Catalog["Outlines"]) as PdfDictionary;

                        m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);

                        m_bookmarks.GenBookmarksList();
                    }
                }
                else if (m_bookmarks == null)
                    m_bookmarks = CreateBookmarkRoot();

                return m_bookmarks;
            }
        }

        /// <summary>
        /// Gets or sets the PDF conformance level.
        /// </summary>
        public override PdfConformanceLevel Conformance
        {
            // Detection order: OutputIntents first, then the XMP metadata. A non-None value is
            // returned from cache immediately.
            get
            {
                if (m_conformance != PdfConformanceLevel.None)
                    return m_conformance;

                PdfArray outputIntents = Catalog["OutputIntents"] as PdfArray;
                if (outputIntents != null)
                {
                    for (int i = 0; i < outputIntents.Count; i++)
                    {
                        PdfDictionary intent = outputIntents[i] as PdfDictionary;
                        if (intent == null)
                            continue;

                        PdfName subtype = intent["S"] as PdfName;
                        // GTS_PDFA1 maps to PDF/A-1b; GTS_PDFX counts only when the Info
                        // dictionary names PDF/X-1a:2001 as its version.
                        if (subtype.Value == "GTS_PDFA1")
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }

                        if (subtype.Value == "GTS_PDFX" && DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion"))
                        {
                            PdfString version = DocumentInformation.Dictionary["GTS_PDFXVersion"] as PdfString;
                            if (version.Value == "PDF/X-1a:2001")
                            {
                                m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }

                // Returns here when OutputIntents exist and no PDF/A-1b intent was found, so the
                // XMP is consulted only when there are no OutputIntents or a PDF/A-1b intent was
                // seen; in the second case an A-1b result stands only if the XMP also declares
                // part 1 and conformance B, otherwise it becomes None.
                if (!(outputIntents == null || m_conformance == PdfConformanceLevel.Pdf_A1B))
                    return m_conformance;

                string partName = "pdfaid:part";
                string conformanceName = "pdfaid:conformance";
                XmlElement element = DocumentInformation.XmpMetadata.Xmpmeta;
                bool hasMatch = false;

                // Looks at each grandchild of the xmpmeta element, accepting pdfaid:part and
                // pdfaid:conformance either as attributes or as child elements; the first match
                // ends both loops.
                foreach (XmlNode node in element.ChildNodes)
                {
                    foreach (XmlNode curNode in node.ChildNodes)
                    {
                        XmlAttribute part = curNode.Attributes[partName];
                        XmlAttribute conformance = curNode.Attributes[conformanceName];

                        if (part != null && conformance != null &&
                            part.Value == "1" && conformance.Value == "B")
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            hasMatch = true;
                            break;
                        }

                        if (curNode.InnerXml.Contains("pdfaid") &&
                            curNode[partName].InnerText == "1" &&
                            curNode[conformanceName].InnerText == "B")
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            hasMatch = true;
                            break;
                        }
                    }

                    if (hasMatch)
                        break;
                }

                if (!hasMatch)
                {
                    m_conformance = PdfConformanceLevel.None;
                }

                return m_conformance;
            }
            set
            {
                m_conformance = value;
            }
        }

        /// <summary>
        /// Gets the document's information.
        /// </summary>
        public override PdfDocumentInformation DocumentInformation
        {
            // Read_DocumentInfo usually fills this during loading; otherwise the trailer's Info
            // dictionary is wrapped, or the base class supplies its default when there is none.
            get
            {
                if (m_documentInformation == null)
                {
                    PdfDictionary trailer = CrossTable.Trailer;
                    PdfDictionary info = PdfCrossTable.Dereference(trailer["Info"]) as PdfDictionary;
                    if (info != null)
                    {
                        m_documentInformation = new PdfDocumentInformation(info, Catalog);
                    }
                    else
                    {
                        m_documentInformation = base.DocumentInformation;
                    }
                }

                return m_documentInformation;
            }
        }

        internal override bool IsEncrypted
        {
            get
            {
                return m_isEncrypted;
            }
        }

        /// <summary>
        /// Unlike Form, this creates an empty form when none exists, even when AllowCreateForm is
        /// false.
        /// </summary>
        internal override PdfForm GetForm()
        {
            PdfFormWidget formWidget = Form as PdfFormWidget;
            if (formWidget == null)
            {
                CreateForm();
            }
            return Form;
        }

        #endregion

        #region dispose

        /// <summary>
        /// Releases the document and the stream it was loaded from.
        /// </summary>
        public override void Dispose()
        {
            // Suppressing finalization is needed because Dispose(true) has already done the
            // finalizer's work.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// The m_disposed flag makes repeated calls, including Close followed by Dispose, do
        /// nothing. Page render objects are released only on an explicit Dispose; the stream is
        /// closed in both paths but only when this document owns it, and the cached form, pages and
        /// bookmarks are dropped so they are rebuilt if touched again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            m_disposed = true;
            if (disposing)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    var renderPage = page.RenderPage;
                    if (renderPage != null)
                        renderPage.Dispose();
                }
            }

            if (m_closeStream && m_stream != null)
            {
                m_stream.Close();
                m_stream.Dispose();
            }
            m_stream = null;
            m_form = null;
            MPages = null;
            m_bookmarks = null;
        }

        #endregion

        #region override

        /// <summary>
        /// <para>Closes the document.</para>
        /// </summary>
        public override void Close(bool completely)
        {
            // Sections are cleared before the base close, and Dispose runs last, so the stream is
            // released after the base class has finished with the document.
            m_sections = null;
            base.Close(completely);
            Dispose();
        }

        /// <summary>
        /// <para>Creates a new object that is a copy of the current document.</para>
        /// </summary>
        public override object Clone()
        {
            // A shallow copy: the clone shares m_stream, the cross table, catalog and cached
            // objects, so disposing either instance closes the stream both use.
            return MemberwiseClone();
        }

        /// <summary>
        /// Save File
        /// </summary>
        public override void Save(Stream stream)
        {
            // PrepareForSave runs before the choice of path because it may change state that the
            // save writes.
            using (PdfWriter writer = new PdfWriter(stream))
            {
                PrepareForSave();

                // The incremental path needs security to match what was loaded (on only if the
                // file was encrypted, with an unchanged encryptor), incremental updates enabled,
                // and a header version equal to FileStructure.Version; Retrieve_Version(false)
                // reads the header without altering the file-structure flags. Original bytes are
                // written first so SaveDocument appends after them.
                if (Security.Enabled == m_isEncrypted &&
                    (!m_isEncrypted || !Security.Encryptor.Changed) &&
                    FileStructure.IncrementalUpdate &&
                    Retrieve_Version(false) == FileStructure.Version)
                {
                    Write_Original(writer);
                    SaveDocument(writer);
                    return;
                }

                // Full rewrite: a fresh cross table over the same stream and encryption dictionary
                // collects objects for this save, and finally restores the loaded table so the
                // open document stays usable even if writing throws.
                PdfCrossTable crossTable = CrossTable;
                SetCrossTable(new PdfCrossTable(crossTable.Stream, crossTable.EncryptionDictionary));
                //Set document to cross table once in order to pass it in XmlMetadata.
                CrossTable.Document = this;
                try
                {
                    SaveDocument(writer);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
        }

        /// <summary>
        /// A form is created only when there are fields to add; each field is then added to the
        /// form together with the page it belongs to.
        /// </summary>
        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
        {
            if (fields.Count > 0 && Form == null)
            {
                CreateForm();
            }

            for (int i = 0, count = fields.Count; i < count; i++)
            {
                PdfField field = fields[i];
                Form.Fields.Add(field, page);
            }
        }

        internal override PdfPageBase ClonePage(PdfDocumentBase toDoc, PdfPageBase page, List<PdfArray> fields)
        {
            return Pages.Add(toDoc, page, fields);
        }

        /// <summary>
        /// Throws for an empty name, for a form with no fields, and for an unknown signature;
        /// returns false when the field has no signature value. Any failure while reading or
        /// verifying becomes an ArgumentException.
        /// </summary>
        internal override bool VerifySignature(string signName)
        {
            if (signName == null || signName == "")
                throw new ArgumentException("The signature name can't be null or empty.");

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException("The document doesn't contain any fields.");

            PdfSignatureFieldWidget signatureField = FindSignatureField(form, signName);
            if (signatureField == null)
                throw new ApplicationException(string.Format("The signature field {0} can't be found.", signName));

            PdfDictionary fieldDictionary = signatureField.Dictionary;
            try
            {
                PdfDictionary signature;
                // The signature value may be stored directly or behind a reference, so both shapes
                // are accepted.
                if (fieldDictionary["V"] is PdfReferenceHolder)
                    signature = (fieldDictionary["V"] as PdfReferenceHolder).Object as PdfDictionary;
                else
                    signature = fieldDictionary["V"] as PdfDictionary;

                if (signature == null)
                    return false;

                PdfArray byteRange = signature["ByteRange"] as PdfArray;
                if (byteRange == null)
                    byteRange = signature["ByteRange"] as PdfArray;

                // The signed bytes are read from the in-memory copy using the ByteRange pairs.
                byte[] signedData = GetSignedData(byteRange);
                PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signName);
                PdfDictionary nextDictionary = nextField == null ? null : nextField.Dictionary;

                // When a following signature field has a different title, the data to verify is
                // taken from the ByteRange in that field's dictionary instead of from this
                // signature's range.
                if (nextDictionary != null && nextDictionary["T"] != null &&
                    (nextDictionary["T"] as PdfString).Value != signName)
                {
                    byteRange = nextDictionary["ByteRange"] as PdfArray;
                    if (byteRange == null)
                        byteRange = nextDictionary["ByteRange"] as PdfArray;

                    byte[] data = GetSignedData(byteRange);
                    return SignatureVerifier.FromDictionary(signature).Verify(data);
                }

                return SignatureVerifier.FromDictionary(signature).Verify(signedData);
            }
            catch (Exception)
            {
                throw new ArgumentException(string.Format("The signature {0} can't be verified.", signName));
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Saves the document into its source stream and, if it was loaded from a file, back to that file.
        /// </summary>
        public void SaveToSource()
        {
            // The first Save goes to scratch storage, which runs PrepareForSave and the save event
            // before the source stream is touched.
            Save(m_tempStream);
            if (!m_stream.CanWrite)
                throw new PdfException("The document stream is read-only.");

            using (PdfWriter writer = new PdfWriter(m_stream))
            {
                // Incremental mode appends only the new objects at the end of the in-memory copy;
                // otherwise the document is rewritten from position zero through Save.
                if (FileStructure.IncrementalUpdate)
                {
                    writer.Position = writer.Length;
                    SaveDocument(writer);
                }
                else
                {
                    writer.Position = 0;
                    Save(m_stream);
                }

                // For documents loaded from a file, the whole in-memory copy is written to the
                // start of that file.
                if (!string.IsNullOrEmpty(m_filePath))
                {
                    using (FileStream file = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
                    {
                        int length = (int)m_stream.Length;
                        m_stream.Position = 0;
                        byte[] data = new byte[length];
                        m_stream.Read(data, 0, length);
                        file.Write(data, 0, length);
                        file.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when a form already exists; a new one is registered in the catalog under
        /// AcroForm so it is saved.
        /// </summary>
        public void CreateForm()
        {
            if (m_form == null)
            {
                m_form = new PdfFormWidget(CrossTable);
                Catalog["AcroForm"] = new PdfReferenceHolder((IPdfWrapper)m_form);
                Catalog.Form = m_form;
            }
        }

        /// <summary>
        /// Replaces any cached collection and makes sure the catalog has a Names dictionary to hold
        /// the embedded files.
        /// </summary>
        public PdfAttachmentCollection CreateAttachments()
        {
            m_attachments = new PdfAttachmentCollection();
            Catalog.CreateNamesIfNone();
            Catalog.Names.EmbeddedFiles = m_attachments;
            return m_attachments;
        }

        /// <summary>
        /// Writes an Outlines reference into the catalog, which is what makes the Bookmarks getter
        /// take its reading branch afterwards.
        /// </summary>
        public PdfBookmarkCollection CreateBookmarkRoot()
        {
            m_bookmarks = new PdfBookmarkCollection();
            Catalog["Outlines"] = new PdfReferenceHolder((IPdfWrapper)m_bookmarks);
            return m_bookmarks;
        }

        /// <summary>
        /// Checks whether the document is certified.
        /// </summary>
        internal bool IsCertified()
        {
            // Certified means some signature field has a Reference entry whose TransformMethod is
            // DocMDP, or the catalog's Perms dictionary has a DocMDP key. A form with no fields
            // throws instead of returning false.
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException("The document doesn't contain any fields.");

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (!fieldDictionary.ContainsKey("Reference"))
                    continue;

                PdfArray references = PdfCrossTable.Dereference(fieldDictionary["Reference"]) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey("TransformMethod") &&
                        (PdfCrossTable.Dereference(reference["TransformMethod"]) as PdfString).Value == "DocMDP")
                    {
                        return true;
                    }
                }
            }

            PdfDictionary perms = PdfCrossTable.Dereference(Catalog["Perms"]) as PdfDictionary;
            if (perms == null)
                return false;
            return perms.ContainsKey("DocMDP");
        }

        /// <summary>
        /// Removes the certification of the document.
        /// </summary>
        internal void RemoveCertification()
        {
            // Removes every signature field carrying a DocMDP reference from the form, then the
            // DocMDP entry of Perms, using the same tests as IsCertified.
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException("The document doesn't contain any fields.");

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (!fieldDictionary.ContainsKey("Reference"))
                    continue;

                PdfArray references = PdfCrossTable.Dereference(fieldDictionary["Reference"]) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey("TransformMethod") &&
                        (PdfCrossTable.Dereference(reference["TransformMethod"]) as PdfString).Value == "DocMDP")
                    {
                        form.FieldsWidget.Remove(signatureField);
                    }
                }
            }

            PdfDictionary perms = PdfCrossTable.Dereference(Catalog["Perms"]) as PdfDictionary;
            if (perms != null && perms.ContainsKey("DocMDP"))
                perms.Remove("DocMDP");
        }

        /// <summary>
        /// Matches a field by its T title first and then by the signature's name. Returns null when
        /// the signature Contents is a PDF null or no field matches; a field whose signature cannot
        /// be read is skipped and the search continues.
        /// </summary>
        internal byte[] GetCertificate(string signName)
        {
            if (signName == null || signName == "")
                throw new ArgumentException("The signature name can't be null or empty.");

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException("The document doesn't contain any fields.");

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary fieldDictionary = signatureField.Dictionary;
                bool found = fieldDictionary != null && fieldDictionary["T"] != null &&
                    (fieldDictionary["T"] as PdfString).Value == signName;
                if (!found)
                    found = signatureField.Signature != null && signatureField.Signature.SignatureName == signName;
                if (!found)
                    continue;

                try
                {
                    PdfDictionary signature;
                    if (fieldDictionary["V"] is PdfReferenceHolder)
                        signature = (fieldDictionary["V"] as PdfReferenceHolder).Object as PdfDictionary;
                    else
                        signature = fieldDictionary["V"] as PdfDictionary;

                    IPdfPrimitive contents = signature["Contents"];
                    if (contents is PdfNull)
                        return null;
                    return SignatureVerifier.FromDictionary(signature).GetCertificate();
                }
                catch
                {
                    continue;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches only on the field's T title and returns the raw Contents bytes of its signature;
        /// a matching field whose signature cannot be read throws rather than being skipped.
        /// </summary>
        internal byte[] GetSignatureContent(string signName)
        {
            if (signName == null || signName == "")
                throw new ArgumentException("The signature name can't be null or empty.");

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException("The document doesn't contain any fields.");

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (fieldDictionary == null || fieldDictionary["T"] == null)
                    continue;
                if ((fieldDictionary["T"] as PdfString).Value != signName)
                    continue;

                try
                {
                    PdfDictionary signature;
                    if (fieldDictionary["V"] is PdfReferenceHolder)
                        signature = (fieldDictionary["V"] as PdfReferenceHolder).Object as PdfDictionary;
                    else
                        signature = fieldDictionary["V"] as PdfDictionary;

                    return (signature["Contents"] as PdfString).Bytes;
                }
                catch
                {
                    throw new ArgumentException(string.Format("The signature {0} can't be read.", signName));
                }
            }
            return null;
        }

        #endregion

        #region private methodes

        /// <summary>
        /// Returns the first signature field whose signature name or T title equals the name,
        /// checking the signature name first; null when none matches.
        /// </summary>
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signName)
        {
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (signatureField.Signature != null && signatureField.Signature.SignatureName == signName)
                    return signatureField;

                if (fieldDictionary != null && fieldDictionary["T"] != null &&
                    (fieldDictionary["T"] as PdfString).Value == signName)
                    return signatureField;
            }
            return null;
        }

        /// <summary>
        /// Returns the field right after the match (null when that entry is not a signature field),
        /// or the match itself when it is last. With no match, the value left from the final loop
        /// step is returned, which is null unless the last entry is a signature field.
        /// </summary>
        private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signName)
        {
            PdfSignatureFieldWidget signatureField = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary fieldDictionary = signatureField.Dictionary;
                bool found = fieldDictionary != null && fieldDictionary["T"] != null &&
                    (fieldDictionary["T"] as PdfString).Value == signName;
                if (!found)
                    found = signatureField.Signature != null && signatureField.Signature.SignatureName == signName;
                if (!found)
                    continue;

                if (i != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                return signatureField;
            }
            return signatureField;
        }

        /// <summary>
        /// Reads the bytes covered by a signature byte range.
        /// </summary>
        private byte[] GetSignedData(PdfArray byteRange)
        {
            // ByteRange holds start/length pairs; an odd trailing element is ignored. Every pair
            // must lie inside the stream and the total may not exceed its length. Example: [0 100
            // 300 50] on a 400-byte stream gives 150 bytes, 0–99 followed by 300–349.
            long streamLength = m_stream.Length;
            long total = 0;
            for (int i = 0; i < byteRange.Count / 2; i++)
            {
                long start = (byteRange[2 * i] as PdfNumber).IntValue;
                long count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
                if (start < 0 || count < 0 || start + count > streamLength)
                    throw new PdfException("The signature byte range is outside the document.");
                total += count;
                if (total > streamLength)
                    throw new PdfException("The signature byte range is outside the document.");
            }

            // The first loop has already checked every pair, so the buffer size and offsets below
            // stay in range.
            byte[] data = new byte[total];
            int length = 0;
            for (int i = 0; i < byteRange.Count / 2; i++)
            {
                int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
                ReadBytes(data, (byteRange[2 * i] as PdfNumber).IntValue, length, count);
                length += count;
            }
            return data;
        }

        /// <summary>
        /// Restores the stream position afterwards, so other code reading m_stream is not moved by
        /// signature checks.
        /// </summary>
        private int ReadBytes(byte[] buffer, int offset, int bufferOffset, int count)
        {
            long position = m_stream.Position;
            m_stream.Seek(offset, SeekOrigin.Begin);
            int read = m_stream.Read(buffer, bufferOffset, count);
            m_stream.Seek(position, SeekOrigin.Begin);
            return read;
        }

        /// <summary>
        /// Rebuilds PageLabels/Nums from scratch on each save: for each child of the root Pages
        /// node it adds the running page index and that child's label. Example: two children
        /// holding 3 and 2 pages give Nums [0, label0, 3, label1]; a null label becomes a default
        /// PdfPageNumber.
        /// </summary>
        internal void ApplyPageNumbers()
        {
            PdfDictionary pageLabels = Catalog["PageLabels"] as PdfDictionary;
            if (pageLabels == null)
            {
                pageLabels = new PdfDictionary();
                Catalog.SetProperty("PageLabels", pageLabels);
            }

            PdfArray nums = new PdfArray();
            pageLabels.SetProperty("Nums", nums);
            IPdfPrimitive pagesReference = Catalog["Pages"];
            PdfDictionary pagesDic = CrossTable.GetObject(pagesReference) as PdfDictionary;
            PdfArray pagesKids = pagesDic["Kids"] as PdfArray;
            int count = 0;
            for (int i = 0; i < pagesKids.Count; i++)
            {
                PdfPageNumber pageNumber = m_pageNumbersCollection[i];
                if (pageNumber == null)
                {
                    pageNumber = new PdfPageNumber();
                }

                nums.Add(new PdfNumber(count));
                PdfReferenceHolder kidHolder = pagesKids[i] as PdfReferenceHolder;
                PdfDictionary kid = CrossTable.GetObject(kidHolder) as PdfDictionary;
                PdfArray pageKid = kid["Kids"] as PdfArray;
                count += pageKid.Count;
                nums.Add(((IPdfWrapper)pageNumber).Element);
            }
        }

        /// <summary>
        /// Prepare the PDF document for loading.
        /// </summary>
        private void Prepare(Stream stream)
        {
            // Seeking is required because the cross table, recovery and version check jump around
            // the stream.
            if (!stream.CanRead)
                throw new ArgumentException("Stream must be readable", "PdfDocument stream");

            if (!stream.CanSeek)
                throw new ArgumentException("Stream must support reading, writing, and seeking", "PdfDocument stream");

            m_stream = stream;

            PdfMainObjectCollection objects = new PdfMainObjectCollection();
            SetMainObjectCollection(objects);

            // We will need to load the sections before we fix the cross table.
            m_sections = new PdfSectionCollection(this);

            // An invalid cross-reference table is rebuilt by scanning the stream for objects
            // before it is installed on the document.
            PdfCrossTable pdfCrossTable = new PdfCrossTable(stream, this);
            if (!pdfCrossTable.CrossReference.IsValid)
            {
                PdfCrossReferenceRecovery recovery = new PdfCrossReferenceRecovery(stream, pdfCrossTable.CrossReference);
                Dictionary<long, PdfCrossReference.ObjectInformation> recoveredObjects = recovery.Recover();
                pdfCrossTable.CrossReference.ApplyObjects(recoveredObjects, pdfCrossTable);
            }

            SetCrossTable(pdfCrossTable);

            //Detect encrypted document
            m_isEncrypted = Detect_encryption();
            SetCatalog(Create_Catalog());

            // Must follow SetCatalog because it reads the catalog's XMP metadata.
            Read_DocumentInfo();
            //Check document version
            Read_Version();
            Retrieve_TaggedPdf();
        }

        /// <summary>
        /// Creates a MemoryStream from the document without the zero bytes at its end.
        /// </summary>
        private Stream Remove_Tails(Stream stream)
        {
            // The whole source is read into memory and trailing zero bytes are dropped; for
            // example 1000 bytes ending in 24 zeros give a 976-byte copy. The returned stream is
            // left positioned at its end.
            byte[] dataArray = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(dataArray, 0, dataArray.Length);

            int index = dataArray.Length - 1;
            while (dataArray[index] == 0)
            {
                index--;
            }

            byte[] newData = new byte[index + 1];
            Array.Copy(dataArray, newData, index + 1);
            MemoryStream ms = new MemoryStream();
            ms.Write(newData, 0, newData.Length);
            dataArray = null;
            newData = null;
            return ms;
        }

        /// <summary>
        /// Reads whether the document is a tagged PDF.
        /// </summary>
        private void Retrieve_TaggedPdf()
        {
            // Sets TaggedPdf only when MarkInfo has a Marked entry; otherwise the current value is
            // kept.
            PdfDictionary markInfo = CrossTable.DocumentCatalog["MarkInfo"] as PdfDictionary;
            if (markInfo != null && markInfo.ContainsKey("Marked"))
            {
                PdfBoolean marked = markInfo["Marked"] as PdfBoolean;
                FileStructure.TaggedPdf = marked.Value;
            }
        }

        private void Read_Version()
        {
            FileStructure.Version = Retrieve_Version(true);
        }

        /// <summary>
        /// Retrives the document's version from the file content
        /// </summary>
        private PdfVersion Retrieve_Version(bool updateFileStructure)
        {
            // Defaults to 1.5 when the header is missing or its version is not one of those
            // listed, for example 2.0.
            PdfVersion version = PdfVersion.Version1_5;
            PdfReader reader = new PdfReader(m_stream);
            reader.Position = 0;
            string token = reader.GetNextToken();
            if (token.StartsWith("%PDF-"))
            {
                token = reader.GetNextToken();
                if (token != null)
                {
                    switch (token)
                    {
                        case "%PDF-1.0":
                            version = PdfVersion.Version1_0;
                            break;
                        case "%PDF-1.1":
                            version = PdfVersion.Version1_1;
                            break;
                        case "%PDF-1.2":
                            version = PdfVersion.Version1_2;
                            // A 1.2 header turns off incremental updates, but only while loading;
                            // the save-time check passes false.
                            if (updateFileStructure)
                                FileStructure.IncrementalUpdate = false;
                            break;
                        case "%PDF-1.3":
                            version = PdfVersion.Version1_3;
                            break;
                        case "%PDF-1.4":
                            version = PdfVersion.Version1_4;
                            break;
                        case "%PDF-1.5":
                            version = PdfVersion.Version1_5;
                            break;
                        case "%PDF-1.6":
                            version = PdfVersion.Version1_6;
                            break;
                        case "%PDF-1.7":
                            version = PdfVersion.Version1_7;
                            break;
                    }
                }
            }
            return version;
        }

        private PdfCatalog Create_Catalog()
        {
            // Re-registering the catalog dictionary makes references to it resolve to this wrapper
            // rather than the raw dictionary.
            PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
            PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, catalog);
            Detect_JavaScript(catalog);
            return catalog;
        }

        private void Detect_JavaScript(PdfDictionary catalog)
        {
            // The Names dictionary may be direct or referenced; a JavaScript or JS entry there is
            // enough and skips the OpenAction check.
            if (catalog.ContainsKey("Names"))
            {
                PdfDictionary names;
                if (catalog["Names"] is PdfReferenceHolder)
                    names = (catalog["Names"] as PdfReferenceHolder).Object as PdfDictionary;
                else
                    names = catalog["Names"] as PdfDictionary;

                if (names != null && (names.ContainsKey("JavaScript") || names.ContainsKey("JS")))
                    HasJavaScript = true;
            }

            if (HasJavaScript)
                return;

            if (!catalog.ContainsKey("OpenAction"))
                return;

            PdfDictionary openAction;
            // An OpenAction that is not a dictionary, such as a destination array, yields null and
            // leaves the flag unset.
            if (catalog["OpenAction"] is PdfReferenceHolder)
                openAction = (catalog["OpenAction"] as PdfReferenceHolder).Object as PdfDictionary;
            else
                openAction = catalog["OpenAction"] as PdfDictionary;

            if (openAction != null && (openAction.ContainsKey("JS") || openAction.ContainsKey("JavaScript")))
                HasJavaScript = true;
        }

        /// <summary>
        /// Reads the document information and, for encrypted documents, updates it from the XMP metadata.
        /// </summary>
        private void Read_DocumentInfo()
        {
            PdfDictionary info = null;
            // Info may be a reference or a direct object; a direct one is wrapped in a holder so
            // Dereference returns it as a dictionary.
            IPdfPrimitive infoPrimitive = CrossTable.Trailer["Info"];
            if (infoPrimitive != null)
            {
                if (infoPrimitive is PdfReferenceHolder)
                    info = PdfCrossTable.Dereference(infoPrimitive) as PdfDictionary;
                else
                    info = PdfCrossTable.Dereference(new PdfReferenceHolder(infoPrimitive)) as PdfDictionary;
            }

            // For encrypted files with XMP metadata, each Info key already present is overwritten
            // with the XMP value when that value is non-empty and differs. Dates are written in
            // the PDF D:yyyyMMddHHmmss form.
            if (info != null && m_isEncrypted && Catalog.Metadata != null)
            {
                XmpMetadata metadata = Catalog.Metadata;

                if (info.ContainsKey("Producer") && metadata.PDFSchema != null &&
                    metadata.PDFSchema.Producer != string.Empty &&
                    metadata.PDFSchema.Producer != (info["Producer"] as PdfString).Value)
                {
                    info.SetProperty("Producer", new PdfString(metadata.PDFSchema.Producer));
                }

                if (info.ContainsKey("Author") && metadata.DublinCoreSchema.Creator.Items != null &&
                    metadata.DublinCoreSchema.Creator.Items[0] != string.Empty &&
                    metadata.DublinCoreSchema.Creator.Items[0] != (info["Author"] as PdfString).Value)
                {
                    info.SetProperty("Author", new PdfString(metadata.DublinCoreSchema.Creator.Items[0]));
                }

                if (info.ContainsKey("Title") && metadata.DublinCoreSchema != null &&
                    metadata.DublinCoreSchema.Title.DefaultText != string.Empty &&
                    metadata.DublinCoreSchema.Title.DefaultText != (info["Title"] as PdfString).Value)
                {
                    info.SetProperty("Title", new PdfString(metadata.DublinCoreSchema.Title.DefaultText));
                }

                if (info.ContainsKey("Creator") && metadata.BasicSchema != null &&
                    metadata.BasicSchema.CreatorTool != string.Empty &&
                    metadata.BasicSchema.CreatorTool != (info["Creator"] as PdfString).Value)
                {
                    info.SetProperty("Creator", new PdfString(metadata.BasicSchema.CreatorTool));
                }

                if (info.ContainsKey("CreationDate") && metadata.BasicSchema != null &&
                    metadata.BasicSchema.CreateDate.ToString() != string.Empty &&
                    metadata.BasicSchema.CreateDate.ToString() != (info["CreationDate"] as PdfString).Value)
                {
                    DateTime createDate = metadata.BasicSchema.CreateDate;
                    info.SetProperty("CreationDate", new PdfString(createDate.ToString("'D:'yyyyMMddHHmmss")));
                }

                if (info.ContainsKey("ModDate") && metadata.BasicSchema != null &&
                    metadata.BasicSchema.ModifyDate.ToString() != string.Empty &&
                    metadata.BasicSchema.ModifyDate.ToString() != (info["ModDate"] as PdfString).Value)
                {
                    DateTime modifyDate = metadata.BasicSchema.ModifyDate;
                    info.SetProperty("ModDate", new PdfString(modifyDate.ToString("'D:'yyyyMMddHHmmss")));
                }
            }

            // The wrapper is re-registered in place of the raw Info dictionary, so the
            // DocumentInformation getter finds it already set.
            if (info != null)
            {
                m_documentInformation = new PdfDocumentInformation(info, Catalog);
                PdfObjects.ReregisterReference(info, ((IPdfWrapper)m_documentInformation).Element);
            }
        }

        /// <summary>
        /// Check whether document is encrypted,if so,check the password
        /// </summary>
        private bool Detect_encryption()
        {
            // Documents without an encryption dictionary are reported unencrypted and skip the
            // password check.
            bool isEncrypted = false;
            PdfDictionary trailer = CrossTable.Trailer;
            PdfDictionary encryptDictionary = CrossTable.EncryptionDictionary;
            if (encryptDictionary == null)
                return isEncrypted;

            // A null password becomes empty, which opens files that have no user password.
            if (m_password == null)
                m_password = string.Empty;

            IPdfPrimitive id = trailer["ID"];
            if (id == null)
                throw new PdfDocumentException("The encrypted document has no ID.");

            // The first element of the trailer ID array takes part in checking the password.
            PdfArray idArray = id as PdfArray;
            PdfString firstId = idArray[0] as PdfString;
            isEncrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            // EncryptMetadata is read before the rest of the dictionary is applied to the
            // encryptor.
            if (encryptDictionary.ContainsKey("EncryptMetadata"))
            {
                encryptor.EncryptMetadata = (encryptDictionary["EncryptMetadata"] as PdfBoolean).Value;
            }

            encryptor.ReadFromDictionary(encryptDictionary);
            if (!encryptor.CheckPassword(m_password, firstId))
            {
                // A wrong password closes the document, releasing the in-memory copy, before the
                // exception leaves the constructor.
                Close(true);
                throw new PdfDocumentException("Can't open an encrypted document. The password is invalid.");
            }

            // The encryption dictionary itself is marked as not encrypted; the same encryptor is
            // then shared by the document's security and the cross table.
            encryptDictionary.Encrypt = false;
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            CrossTable.Encryptor = encryptor;
            return isEncrypted;
        }

        private PdfDictionary GetAcroFormDictionary()
        {
            PdfCatalog catalog = Catalog;
            // Returns the dereferenced AcroForm dictionary, or null when the catalog has none or
            // it is not a dictionary.
            PdfDictionary acroForm = PdfCrossTable.Dereference(catalog["AcroForm"]) as PdfDictionary;
            PdfArray fields = new PdfArray();
            if (acroForm != null && acroForm.ContainsKey("Fields"))
            {
                fields = acroForm["Fields"] as PdfArray;
            }

            if (catalog.ContainsKey("AcroForm") && fields.Count == 0)
            {
                acroForm = PdfCrossTable.Dereference(catalog["AcroForm"]) as PdfDictionary;
            }
            return acroForm;
        }

        /// <summary> 
        /// Retrieving the Names dictionary 
        /// </summary> 
        private PdfDictionary GetNamesDictionary()
        {
            PdfCatalog catalog = Catalog;
            // Null when the catalog has no Names entry or it does not resolve to a dictionary.
            PdfDictionary names = PdfCrossTable.Dereference(catalog["Names"]) as PdfDictionary;
            return names;
        }

        private void SaveDocument(PdfWriter writer)
        {
            // Page labels are rebuilt before the cross table writes objects, so they are part of
            // this save; DocumentSaved fires after the writing.
            writer.Document = this;
            if (m_hasPageNumbers)
            {
                ApplyPageNumbers();
            }

            CrossTable.Save(writer);
            DocumentSavedEventArgs args = new DocumentSavedEventArgs(writer);
            OnDocumentSaved(args);
        }

        /// <summary>
        /// Writes the original document content before an incremental update.
        /// </summary>
        private void Write_Original(PdfWriter writer)
        {
            // Copies the full in-memory copy to the writer so the incremental section written by
            // SaveDocument follows the original bytes.
            long length = m_stream.Length;
            byte[] data = new byte[length];
            m_stream.Position = 0;
            m_stream.Read(data, 0, (int)length);
            writer.Write(data);
        }

        #endregion
    }

    #endregion
}
