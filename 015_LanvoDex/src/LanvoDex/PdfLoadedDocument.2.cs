/*
 * Loads an existing PDF from a path, a byte array or a stream. It then exposes the document's
 * form, bookmarks, attachments, information dictionary, conformance level and signatures through
 * lazily built members whose results are cached in fields, and writes the document back out. Every
 * constructor funnels into Load, which needs a readable, seekable stream and runs in a fixed
 * order: object collection and sections, cross table, password check, catalog (which also sets the
 * signed flag), information dictionary, header version and tagged flag. Later members read the
 * catalog and cross table that Load installed, so whatever the first access builds is what later
 * calls see. Save either copies the original bytes and appends an incremental revision, or
 * rewrites everything through a temporary fresh cross table. Dispose and the finalizer share one
 * guarded release routine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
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
    /// Represents the Adobe document object model for a PDF file. It contains several members that are used to create and manipulate PDF documents.
    /// </summary>
    internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
    {
        /// <summary>
        /// Shared by all instances and filled on the first GetFileVersion call. It maps each header
        /// version token to an index from 0 to 7, which GetFileVersion's switch turns into a
        /// PdfVersion value.
        /// </summary>
        private static Dictionary<string, int> s_versionIndices;

        /// <summary>
        /// Password checked by InitializeSecurity during Load. Only the stream-and-password
        /// constructor sets it before Load runs. A null value is checked as an empty string.
        /// </summary>
        private string m_openPassword;
        /// <summary>
        /// Source stream kept for the document's whole lifetime. ReadByteRange, ReadAt,
        /// CopyOriginal and GetFileVersion seek in it again after loading, so it must stay open and
        /// seekable until ReleaseResources clears it.
        /// </summary>
        private Stream m_stream;
        /// <summary>
        /// Result of InitializeSecurity. Save compares it with Security.Enabled to decide whether
        /// the original bytes can be copied and extended incrementally.
        /// </summary>
        private bool m_isEncrypted;
        private PdfFormWidget m_form;
        private PdfBookmarkCollection m_bookmarks;
        /// <summary>
        /// Set by the constructors that take a path or a byte array. ReleaseResources closes
        /// m_stream only when this is true.
        /// </summary>
        private bool m_closeStream;
        private bool m_isDisposed;
        private PdfDocumentInformation m_documentInformation;
        /// <summary>
        /// Created by both stream constructors. SaveToFile runs a full Save into it before it
        /// writes to m_stream.
        /// </summary>
        private MemoryStream m_cachedStream;
        private PdfColorSpace m_colorSpace;
        private PdfAttachmentCollection m_attachments;
        private string m_password;
        /// <summary>
        /// Returned by the PageLabels getter. The setter fills m_pageLabels instead and never
        /// assigns this field.
        /// </summary>
        private PdfPageNumber m_pageLabel;
        /// <summary>
        /// Page labels collected by the PageLabels setter, in order. WritePageLabels pairs entry i
        /// with the i-th kid of the page tree.
        /// </summary>
        private PdfPageNumberCollection m_pageLabels;
        /// <summary>
        /// Set by the PageLabels setter. When true, WriteDocument calls WritePageLabels before the
        /// cross table is saved.
        /// </summary>
        private bool m_hasPageLabels;
        /// <summary>
        /// Set to true by CheckSignatures while Load builds the catalog. Nothing in this class sets
        /// it back to false.
        /// </summary>
        private bool m_isSigned;
        /// <summary>
        /// Set only by the path constructors. When it is not empty, SaveToFile copies the whole
        /// saved stream back to this file.
        /// </summary>
        private string m_filePath;
        /// <summary>
        /// None means "not determined yet", so the Conformance getter recomputes on every read
        /// while the field holds None.
        /// </summary>
        private PdfConformanceLevel m_conformance;

        internal bool IsSigned
        {
            get
            {
            	return m_isSigned;
            }
            set
            {
            	m_isSigned = value;
            }
        }

        /// <summary>
        /// Gets or sets the page label of the document.
        /// </summary>
        public override PdfPageNumber PageLabels
        {
            get
            {
                return m_pageLabel;
            }
            // Each assignment appends to m_pageLabels rather than replacing it. Setting the
            // property twice therefore gives the first two page-tree kids their own labels, and it
            // also turns on label writing during save.
            set
            {
                if (m_pageLabels == null)
                {
                    m_pageLabels = new PdfPageNumberCollection();
                }
                m_hasPageLabels = true;
                m_pageLabels.Add(value);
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
        /// Gets the attachments of the document.
        /// </summary>
        public override PdfAttachmentCollection Attachments
        {
            // Lazy lookup. A cached collection is returned as is. Otherwise the dictionary from
            // GetNamesDictionary is wrapped and registered with the catalog, so the wrapper built
            // on the first successful read is the one the catalog writes.
            get
            {
                if (m_attachments != null)
                {
                    return m_attachments;
                }
                PdfDictionary names = GetNamesDictionary();
                if (names == null)
                {
                    // m_attachments is still null here, so callers get null and the next read
                    // tries again. CreateAttachmentCollection is how an empty collection is
                    // started.
                    return m_attachments;
                }
                // The collection is built from the resolved dictionary and this document's cross
                // table, so it reads existing entries through the same table as everything else.
                m_attachments = new PdfAttachmentCollection(names, CrossTable);
                Catalog.SetAttachments(m_attachments);
                return m_attachments;
            }
        }

        /// <summary>
        /// Gets or sets the color space that will be used while printing the document. Invalid values become PdfColorSpace.RGB.
        /// </summary>
        /// <value>A PdfColorSpace that represents the color space that will be used while ptinting the document.</value>
        public override PdfColorSpace ColorSpace
        {
            get
            {
                // Only RGB, GrayScale and CMYK are ever returned. Any other enum value, such as an
                // integer cast to PdfColorSpace, reads back as RGB.
                if (m_colorSpace != PdfColorSpace.RGB && m_colorSpace != PdfColorSpace.GrayScale && m_colorSpace != PdfColorSpace.CMYK)
                {
                    return PdfColorSpace.RGB;
                }
                return m_colorSpace;
            }
            set
            {
                // Normalizes at write time as well, so after a set the field holds one of the
                // three supported values. The getter check covers a field value that was never set
                // through this setter.
                if (value != PdfColorSpace.RGB && value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
                {
                    m_colorSpace = PdfColorSpace.RGB;
                    return;
                }
                m_colorSpace = value;
            }
        }

        /// <summary>
        /// Gets an instance of the PdfDocumentInformation class.
        /// </summary>
        /// <value>A reference to the <see cref="T:LanvoDex.PdfDocumentInformation">PdfDocumentInformation</see> that containing document information.</value>
        public override PdfDocumentInformation DocumentInformation
        {
            get
            {
                // Load's ReadDocumentInformation normally fills the field already. This branch
                // runs only when the trailer entry did not resolve to a dictionary at load time or
                // the field was cleared.
                if (m_documentInformation == null)
                {
                    PdfDictionary trailer = CrossTable.GetTrailer();
                    // Dereference resolves the trailer value whether it is stored inline or by
                    // reference. Anything that is not a dictionary falls back to the base
                    // implementation below.
                    PdfDictionary information = PdfCrossTable.Dereference(trailer.GetValue(PdfNamedAction.b("", 10))) as PdfDictionary;
                    if (information != null)
                    {
                        m_documentInformation = new PdfDocumentInformation(information, Catalog);
                    }
                    else
                    {
                        m_documentInformation = base.DocumentInformation;
                    }
                }
                return m_documentInformation;
            }
        }

        /// <summary>
        /// Gets a reference to widget form of the document.
        /// </summary>
        /// <value>A <see cref="T:LanvoDex.Fields.PdfForm">PdfForm</see> that containing form field in the PDF document.</value>
        public override PdfForm Form
        {
            get
            {
                // A cached form is returned directly, so widget loading below happens once per
                // document unless m_form is cleared.
                if (m_form != null)
                {
                    return m_form;
                }
                PdfDictionary acroForm = GetAcroFormDictionary();
                // With no form dictionary in the catalog the getter returns null and caches
                // nothing. AddFields and GetForm react to that null by calling Initializa.
                if (acroForm == null)
                {
                    return m_form;
                }
                m_form = new PdfFormWidget(acroForm, CrossTable);
                Catalog.SetForm(m_form);
                // When page widgets are ignored globally, the form is returned without touching
                // the pages, so the pages' widgets stay unloaded.
                if (PdfPageBase.IgnoreWidgets)
                {
                    return m_form;
                }
                // Load bound the cross table to this instance through SetDocument, so this
                // normally yields the document itself. Every PdfPageWidget page then loads its
                // widgets, which makes the first access cost grow with the page count.
                PdfLoadedDocument document = m_form.CrossTable.GetDocument() as PdfLoadedDocument;
                for (int i = 0; i < document.Pages.Count; i++)
                {
                    PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                    if (page != null)
                    {
                        page.LoadWidgets();
                    }
                }
                return m_form;
            }
        }

        /// <summary>
        /// Gets the bookmarks of the current PDF document.
        /// </summary>
        /// <value>A <see cref="T:LanvoDex.Bookmarks.PdfBookmarkCollection">PdfBookmarkCollection</see> containing the bookmarks.</value>
        public override PdfBookmarkCollection Bookmarks
        {
            get
            {
                // The existing tree is loaded only when the catalog has the entry checked here and
                // nothing is cached yet. The dictionary is resolved whether it is inline or
                // referenced, then wrapped and loaded once.
                if (Catalog.ContainsKey(PdfNamedAction.b("", 17)) && m_bookmarks == null)
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 17))) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.Load();
                    return m_bookmarks;
                }
                // Without that catalog entry, CreateBookmarks builds an empty collection and adds
                // a reference to the catalog. Merely reading Bookmarks on a document without one
                // therefore changes the catalog that the next save writes.
                if (m_bookmarks == null)
                {
                    m_bookmarks = CreateBookmarks();
                }
                return m_bookmarks;
            }
        }

        /// <summary>
        /// Gets the <see cref="T:LanvoDex.PdfConformanceLevel">conformance level </see>of the PDF document.
        /// </summary>
        public override PdfConformanceLevel Conformance
        {
            get
            {
                // Any value other than None is final. It was computed earlier or assigned through
                // the setter, and no rescan happens.
                if (m_conformance != PdfConformanceLevel.None)
                {
                    return m_conformance;
                }
                // The first source is an array in the catalog. If the entry is missing or is not
                // an array, only the XMP scan below decides.
                PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 17)) as PdfArray;
                if (outputIntents != null)
                {
                    // Elements that are not dictionaries are skipped. The first element whose
                    // subtype matches the first value gives Pdf_A1B. One matching the second value
                    // gives Pdf_X1A2001, but only when the document information dictionary also
                    // holds the expected string, and the loop stops at the first hit.
                    for (int i = 0; i < outputIntents.GetCount(); i++)
                    {
                        PdfDictionary outputIntent = outputIntents.GetElement(i) as PdfDictionary;
                        if (outputIntent == null)
                        {
                            continue;
                        }
                        PdfName subtype = outputIntent.GetValue(PdfNamedAction.b("", 17)) as PdfName;
                        if (subtype.GetValue() == PdfNamedAction.b("", 17))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.GetValue() == PdfNamedAction.b("", 17)
                            && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 17)))
                        {
                            PdfString value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 17)) as PdfString;
                            if (value.GetValue() == PdfNamedAction.b("", 17))
                            {
                                m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // When the array exists and yields anything other than Pdf_A1B, including None,
                // that result is returned without reading XMP. A Pdf_A1B result continues into the
                // XMP scan below, which resets it to None unless a matching XMP node is found.
                if (outputIntents != null && m_conformance != PdfConformanceLevel.Pdf_A1B)
                {
                    return m_conformance;
                }
                // Names used both as attribute names and as child element names when matching XMP
                // nodes below.
                string pdfid = PdfNamedAction.b("", 17);
                string conform = PdfNamedAction.b("", 17);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool flag = false;
                // Walks two levels: every child of the xmpmeta element, then every child of that
                // child. A node matches either through two attributes with the expected values, or
                // through child elements with the expected inner text. The flag then ends both
                // loops.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        XmlAttribute attribute = childNode.Attributes[pdfid];
                        XmlAttribute attribute2 = childNode.Attributes[conform];
                        if (attribute != null && attribute2 != null
                            && attribute.Value == PdfNamedAction.b("", 17)
                            && attribute2.Value == PdfNamedAction.b("", 17))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                        // Element form: a substring test on InnerXml comes first, then the two
                        // child elements are fetched with the XmlNode name indexer and their
                        // InnerText compared.
                        if (childNode.InnerXml.Contains(PdfNamedAction.b("", 17))
                            && childNode[pdfid].InnerText == PdfNamedAction.b("", 17)
                            && childNode[conform].InnerText == PdfNamedAction.b("", 17))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
                // Without a match the field goes back to None, so the next read of Conformance
                // repeats the whole scan.
                if (!flag)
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

        internal override bool IsEncrypted
        {
            get
            {
                return m_isEncrypted;
            }
        }

        /// <summary>
        /// Creates a new PDFDocument object instance by loading it from the specified file path.
        /// </summary>
        /// <param name="filePath">The PDF file path.</param>
        public PdfLoadedDocument(string filePath)
            : this(OpenFile(filePath))
        {
            // The Stream constructor has already copied the file into a MemoryStream and disposed
            // the file stream. m_filePath is therefore the only link back to the file, and
            // SaveToFile rewrites the file through it.
            m_closeStream = true;
            m_filePath = filePath;
        }
        /// <summary>
        /// Creates a new PDFDocument object instance by loading it from the specified file path.
        /// </summary>
        /// <param name="filePath">The PDF file path.</param>
        /// <param name="password">The password.</param>
        public PdfLoadedDocument(string filePath, string password)
            : this(OpenFile(filePath), password)
        {
            // The chained constructor keeps the opened FileStream itself as m_stream, possibly
            // read-write as OpenFile chose. The file stays open until disposal, and SaveToFile can
            // write through it directly.
            m_closeStream = true;
            Password = password;
            m_filePath = filePath;
        }
        /// <summary>
        /// Creates a new PDFDocument object instance by loading it from the specified byte array.
        /// </summary>
        /// <param name="byteArray">A byte array representing the PDF document.</param>
        public PdfLoadedDocument(byte[] byteArray)
            : this(CreateStream(byteArray))
        {
            // The wrapper around the array is copied again by TrimTrailingZeros, so later changes
            // to the caller's array do not reach the document.
            m_closeStream = true;
        }
        /// <summary>
        /// Creates a new PDFDocument object instance by loading it from the specified byte array.
        /// </summary>
        /// <param name="byteArray">A byte array representing the PDF document.</param>
        /// <param name="password">The password.</param>
        public PdfLoadedDocument(byte[] byteArray, string password)
            : this(CreateStream(byteArray), password)
        {
            // Password only records the value. The open password was already checked during Load
            // through m_openPassword.
            Password = password;
            m_closeStream = true;
        }
        /// <summary>
        /// Creates a new PDFDocument object instance by loading it from the specified stream.
        /// </summary>
        /// <param name="stream"> A stream containing the PDF file content.</param>
        public PdfLoadedDocument(Stream stream)
        {
            m_cachedStream = new MemoryStream();
            if (stream == null)
            {
                throw new ArgumentNullException(PdfNamedAction
                                                    .b("", 12));
            }
            // The caller's stream is read in full from position 0, copied without its trailing
            // zero bytes, and then disposed. The document works on the copy from here on, so the
            // caller must not rely on its stream afterwards.
            Stream stm = TrimTrailingZeros(stream);
            Load(stm);
        }
        /// <summary>
        /// Creates a new PDFDocument object instance by loading it from the specified stream.
        /// </summary>
        /// <param name="stream"> A stream containing the PDF file content.</param>
        /// <param name="password">The password.</param>
        public PdfLoadedDocument(Stream stream, string password)
        {
            // This constructor does no trimming. The caller's stream becomes m_stream as is and
            // must stay open and seekable for the document's lifetime.
            m_cachedStream = new MemoryStream();
            if (stream == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 1));
            }
            if (password == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 1));
            }
            // Must be set before Load, because InitializeSecurity reads it while the cross table
            // is set up.
            m_openPassword = password;
            Load(stream);
        }
        /// <summary>
        /// Releases the resources used by the document.
        /// </summary>
        ~PdfLoadedDocument()
        {
            // Passes false, so page render objects are not disposed from the finalizer thread. An
            // owned stream is still closed.
            ReleaseResources(false);
        }
        /// <summary>
        /// When the read-only attribute is clear, the file is first opened read-write while still
        /// letting others read. If that open throws IOException, for example when another process
        /// holds the file, it falls back to a read-only open. Read-only files are opened read-only
        /// straight away.
        /// </summary>
        private static Stream OpenFile(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(PdfNamedAction
                                                    .b("", 5));
            }
            // A path that does not exist throws here, before FileInfo is created, so callers see
            // an ArgumentException rather than a file-not-found error.
            if (!File.Exists(filePath))
            {
                throw new ArgumentException(PdfNamedAction.b("", 5),
                                            PdfNamedAction.b("", 5));
            }
            FileInfo fileInfo = new FileInfo(filePath);
            bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            if (!flag)
            {
                try
                {
                    FileStream result = fileInfo.Open(FileMode.Open,
                                                      FileAccess.ReadWrite,
                                                      FileShare.Read);
                    return result;
                }
                catch (IOException)
                {
                    FileStream result2 = fileInfo.OpenRead();
                    return result2;
                }
            }
            FileStream result3 = fileInfo.OpenRead();
            return result3;
        }
        /// <summary>
        /// The MemoryStream wraps the caller's array without copying it. The copy is made later,
        /// when TrimTrailingZeros reads it.
        /// </summary>
        private static Stream CreateStream(byte[] byteArray)
        {
            if (byteArray == null)
            {
                throw new ArgumentNullException(PdfNamedAction
                                                    .b("", 2));
            }
            MemoryStream result = new MemoryStream(byteArray);
            return result;
        }
        /// <summary>
        /// Saves the PDF document to file.
        /// </summary>
        public void SaveToFile()
        {
            // A full Save into the cached memory stream runs first, which also runs PrepareSave,
            // before anything is written to the source stream.
            Save(m_cachedStream);
            // Writing goes back into the source stream. The in-memory copy made by the trimming
            // constructor is an expandable, writable MemoryStream, while a stream that was opened
            // or supplied read-only fails here.
            if (!m_stream.CanWrite)
            {
                throw new PdfException(PdfNamedAction.b("", 0));
            }
            using (PdfWriter writer = new PdfWriter(m_stream))
            {
                // An incremental update appends the new revision after the existing bytes.
                // Otherwise Save rewrites the document from position 0 of the same stream.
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
                // For documents loaded from a path, the whole stream is copied back over the file
                // in one buffer as long as the stream.
                if (!string.IsNullOrEmpty(m_filePath))
                {
                    using (FileStream fileStream = new FileStream(m_filePath, FileMode.Open,
                                                                  FileAccess.Write))
                    {
                        int num = (int) m_stream.Length;
                        m_stream.Position = 0L;
                        byte[] array = new byte[num];
                        m_stream.Read(array, 0, num);
                        fileStream.Write(array, 0, num);
                        fileStream.Flush();
                    }
                }
            }
        }
        /// <summary>
        /// Creates the form of the document if it does not exist yet.
        /// </summary>
        public void Initializa()
        {
            // Does nothing when a form is cached. Otherwise it creates an empty widget form,
            // stores a reference to it in the catalog under the key that num selects, and
            // registers it with the catalog. AddFields and GetForm read Form first, so an existing
            // form is loaded before this check runs.
            int num = 13;
            if (m_form == null)
            {
                m_form = new PdfFormWidget(CrossTable);
                Catalog.SetProperty(PdfNamedAction.b("", num),
                          new PdfReferenceHolder(m_form));
                Catalog.SetForm(m_form);
            }
        }
        /// <summary>
        /// Checks the name, requires a form that has fields, finds the named signature field, and
        /// resolves its signature dictionary, which may be inline or referenced. It reads the bytes
        /// its ranges cover from the source stream and verifies them. If the field after it in
        /// FieldsWidget has a different name, the ranges come from that next field's dictionary
        /// instead. Any exception inside becomes an ArgumentException that includes the field name.
        /// </summary>
        internal override bool VerifySignature(string fieldName)
        {
            if (fieldName == null || fieldName == "")
            {
                throw new ArgumentException(PdfNamedAction.b("", 1));
            }
            // Reading Form here can trigger the first form load, including widget loading on every
            // page.
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 1));
            }
            // When no name matches, FindSignatureField returns the last FieldsWidget entry cast to
            // a signature field. This check therefore catches only the case where that cast gives
            // null.
            PdfSignatureFieldWidget signatureField = FindSignatureField(form, fieldName);
            if (signatureField == null)
            {
                throw new ApplicationException(string.Format(PdfNamedAction.b("", 1), fieldName));
            }
            PdfDictionary fieldDictionary = signatureField.Dictionary;
            try
            {
                PdfDictionary signature;
                if (fieldDictionary.GetValue(PdfNamedAction.b("", 1)) is PdfReferenceHolder)
                {
                    signature = (fieldDictionary.GetValue(PdfNamedAction.b("", 1)) as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                else
                {
                    signature = fieldDictionary.GetValue(PdfNamedAction.b("", 1)) as PdfDictionary;
                }
                // A second lookup is tried when the first one gives no array.
                PdfArray byteRange = signature.GetValue(PdfNamedAction.b("", 1)) as PdfArray;
                if (byteRange == null)
                {
                    byteRange = signature.GetValue(PdfNamedAction.b("", 1)) as PdfArray;
                }
                // ReadByteRange validates each start and length pair against the source stream
                // length before it allocates the buffer.
                byte[] signedBytes = ReadByteRange(byteRange);
                PdfSignatureFieldWidget nextField = FindNextSignatureField(form, fieldName);
                PdfDictionary nextDictionary = nextField.Dictionary;
                // The next field counts only when it has a name entry and that name differs from
                // fieldName. When FindNextSignatureField returns the named field itself, its own
                // ranges are used below.
                if (nextDictionary != null
                    && nextDictionary.GetValue(PdfNamedAction.b("", 1)) != null
                    && (nextDictionary.GetValue(PdfNamedAction.b("", 1)) as PdfString).GetValue() != fieldName)
                {
                    byteRange = nextDictionary.GetValue(PdfNamedAction.b("", 1)) as PdfArray;
                    if (byteRange == null)
                    {
                        byteRange = nextDictionary.GetValue(PdfNamedAction.b("", 1)) as PdfArray;
                    }
                    byte[] nextBytes = ReadByteRange(byteRange);
                    // The signature dictionary of the named field verifies the bytes covered by
                    // the next field's ranges.
                    return PdfSignatureValidator.FromDictionary(signature).Verify(nextBytes);
                }
                return PdfSignatureValidator.FromDictionary(signature).Verify(signedBytes);
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 1), fieldName));
            }
        }
        /// <summary>
        /// Loops over FieldsWidget in order and returns the first signature field whose name entry
        /// equals fieldName. Entries that are not signature fields are skipped, but each one still
        /// overwrites result.
        /// </summary>
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string fieldName)
        {
            PdfSignatureFieldWidget result = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                result = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (result == null)
                {
                    continue;
                }
                PdfDictionary dictionary = result.Dictionary;
                if (dictionary != null
                    && dictionary.GetValue(PdfNamedAction.b("", 17)) != null
                    && (dictionary.GetValue(PdfNamedAction.b("", 17)) as PdfString).GetValue() == fieldName)
                {
                    return result;
                }
            }
            return result;
        }
        /// <summary>
        /// For a name match at index i that is not the last entry, it returns entry i + 1 cast to a
        /// signature field, which is null when that entry is not one. A match at the last index
        /// returns the matched field itself. For example, with fields [A, B], "A" yields B and "B"
        /// yields B.
        /// </summary>
        private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string fieldName)
        {
            PdfSignatureFieldWidget result = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                result = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (result == null)
                {
                    continue;
                }
                PdfDictionary dictionary = result.Dictionary;
                if (dictionary != null
                    && dictionary.GetValue(PdfNamedAction.b("", 18)) != null
                    && (dictionary.GetValue(PdfNamedAction.b("", 18)) as PdfString).GetValue() == fieldName)
                {
                    if (i != form.FieldsWidget.Count - 1)
                    {
                        return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                    }
                    return result;
                }
            }
            return result;
        }
        /// <summary>
        /// Same scan as FindSignatureField, but only exact name matches count. The first match's
        /// signature dictionary is passed to PdfSignatureValidator.GetData. Unlike VerifySignature,
        /// an unmatched name returns null instead of throwing.
        /// </summary>
        internal byte[] GetSignatureData(string fieldName)
        {
            if (fieldName == null || fieldName == "")
            {
                throw new ArgumentException(PdfNamedAction.b("", 19));
            }
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 19));
            }
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                {
                    continue;
                }
                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (fieldDictionary == null
                    || fieldDictionary.GetValue(PdfNamedAction.b("", 19)) == null
                    || (fieldDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfString).GetValue() != fieldName)
                {
                    continue;
                }
                try
                {
                    PdfDictionary signature;
                    // The signature value may be stored as a reference or inline, so both forms
                    // are resolved to a dictionary.
                    if (fieldDictionary.GetValue(PdfNamedAction.b("", 19)) is PdfReferenceHolder)
                    {
                        signature = (fieldDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfReferenceHolder).GetObject() as PdfDictionary;
                    }
                    else
                    {
                        signature = fieldDictionary.GetValue(PdfNamedAction.b("", 19)) as PdfDictionary;
                    }
                    byte[] result = PdfSignatureValidator.FromDictionary(signature).GetData();
                    return result;
                }
                catch
                {
                    throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), fieldName));
                }
            }
            return null;
        }
        /// <summary>
        /// Finds the first signature field with this exact name and returns the raw bytes of a
        /// string entry in its signature dictionary through PdfString.GetBytes. It returns null
        /// when no signature field matches and throws ArgumentException when the entry cannot be
        /// read.
        /// </summary>
        internal byte[] GetSignatureContents(string fieldName)
        {
            if (fieldName == null || fieldName == "")
            {
                throw new ArgumentException(PdfNamedAction.b("", 0));
            }
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 0));
            }
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                {
                    continue;
                }
                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (fieldDictionary == null
                    || fieldDictionary.GetValue(PdfNamedAction.b("", 0)) == null
                    || (fieldDictionary.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetValue() != fieldName)
                {
                    continue;
                }
                try
                {
                    PdfDictionary signature;
                    if (fieldDictionary.GetValue(PdfNamedAction.b("", 0)) is PdfReferenceHolder)
                    {
                        signature = (fieldDictionary.GetValue(PdfNamedAction.b("", 0)) as PdfReferenceHolder).GetObject() as PdfDictionary;
                    }
                    else
                    {
                        signature = fieldDictionary.GetValue(PdfNamedAction.b("", 0)) as PdfDictionary;
                    }
                    byte[] result = (signature.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetBytes();
                    return result;
                }
                catch
                {
                    throw new ArgumentException(string.Format(PdfNamedAction.b("", 0), fieldName));
                }
            }
            return null;
        }
        /// <summary>
        /// The array holds start and length pairs, and a trailing odd element is ignored because
        /// the count is halved with integer division. Each pair must lie inside the stream. The
        /// test start &gt; streamLength - length avoids the overflow that start + length could
        /// produce. For example, a length of 1000 with the pair (900, 200) gives 900 &gt; 800,
        /// which throws.
        /// </summary>
        private byte[] ReadByteRange(PdfArray byteRange)
        {
            long streamLength = m_stream.Length;
            long total = 0L;
            for (int i = 0; i < byteRange.GetCount() / 2; i++)
            {
                int start = (byteRange.GetElement(2 * i) as PdfNumber).GetIntValue();
                int length = (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
                if (start < 0 || length < 0 || start > streamLength - length)
                {
                    throw new ArgumentOutOfRangeException("byteRange");
                }
                total += length;
            }
            // The summed lengths are also bounded by the stream length and int.MaxValue before
            // allocating, so a range list that adds up to more than fits in one array throws
            // instead of allocating.
            if (total > streamLength || total > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            int num = (int) total;
            byte[] array = new byte[num];
            num = 0;
            // Each range is read through ReadAt, which restores the stream position afterwards.
            for (int j = 0; j < byteRange.GetCount() / 2; j++)
            {
                ReadAt(array, (byteRange.GetElement(2 * j) as PdfNumber).GetIntValue(), num, (byteRange.GetElement(2 * j + 1) as PdfNumber).GetIntValue());
                num = (byteRange.GetElement(2 * j + 1) as PdfNumber).GetIntValue();
            }
            return array;
        }
        /// <summary>
        /// Saves and restores m_stream.Position so that reading signed ranges does not disturb
        /// other code that shares the stream. It returns the count Stream.Read reported, which may
        /// be smaller than count.
        /// </summary>
        private int ReadAt(byte[] buffer, int position, int offset, int count)
        {
            long oldPosition = m_stream.Position;
            m_stream.Seek(position, SeekOrigin.Begin);
            int result = m_stream.Read(buffer, offset, count);
            m_stream.Seek(oldPosition, SeekOrigin.Begin);
            return result;
        }
        /// <summary>
        /// Creates a new attachment collection.Before creating a new attachment, use the Attachments property to get or initializa members of the PdfAttachmentCollection.
        /// </summary>
        /// <returns>The new <see cref="T:LanvoDex.Attachments.PdfAttachmentCollection">PdfAttachmentCollection</see>.</returns>
        public PdfAttachmentCollection CreateAttachmentCollection()
        {
            // Replaces any cached collection with an empty one. CreateNames runs first, and the
            // new collection is then attached as embedded files through GetNames, so the
            // Attachments getter returns this collection afterwards.
            m_attachments = new PdfAttachmentCollection();
            Catalog.CreateNames();
            Catalog.GetNames().SetEmbeddedFiles(m_attachments);
            return m_attachments;
        }
        /// <summary>
        /// Creates a new bookmark collection.
        /// </summary>
        /// <returns>The new <see cref="T:LanvoDex.Bookmarks.PdfBookmarkCollection">PdfBookmarkCollection</see>.</returns>
        public PdfBookmarkCollection CreateBookmarks()
        {
            // Replaces any cached collection with an empty one and stores a reference to it in the
            // catalog. The Bookmarks getter also calls this, so an existing outline that was never
            // loaded is superseded in the catalog.
            m_bookmarks = new PdfBookmarkCollection();
            Catalog.SetProperty(PdfNamedAction.b("", 2), new PdfReferenceHolder(m_bookmarks));
            return m_bookmarks;
        }
        /// <summary>
        /// Saves a document to the specified stream.
        /// </summary>
        /// <param name="stream">The destination stream.</param>
        public override void Save(Stream stream)
        {
            using (PdfWriter writer = new PdfWriter(stream))
            {
                PrepareSave();
                // The original bytes are copied and a new revision appended only when four things
                // hold. The security state matches the load-time encryption, an encrypted document
                // has an unmodified encryptor, incremental update is on, and the header version
                // equals FileStructure.Version. GetFileVersion(false) reads the header without
                // switching incremental update off. For example, a 1.2 file had incremental update
                // disabled during Load, so it is always fully rewritten.
                if (Security.Enabled == m_isEncrypted
                    && (!m_isEncrypted || !Security.Encryptor.IsModified())
                    && FileStructure.IncrementalUpdate
                    && GetFileVersion(false) == FileStructure.Version)
                {
                    CopyOriginal(writer);
                    WriteDocument(writer);
                    return;
                }
                PdfCrossTable crossTable = CrossTable;
                // A full rewrite uses a fresh cross table over the same source stream and
                // encryption dictionary. The finally block puts the original table back even when
                // writing throws, so the loaded document keeps working after a failed save.
                SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    SetCrossTable(crossTable);
                }
            }
        }

        /// <summary>
        /// Adds every field in A_2, in list order, to this document's form on page A_1. A non-empty
        /// list creates an empty form first when none exists, and an empty list changes nothing.
        /// </summary>
        internal override void AddFields(
            PdfDocumentBase A_0,
            PdfPageBase A_1,
            List<PdfField> A_2)
        {
            if (A_2.Count > 0 && Form == null)
            {
                Initializa();
            }
            int num = 0;
            int num2 = A_2.Count;
            while (num < num2)
            {
                PdfField field = A_2[num++];
                Form.Fields.Add(field, A_1);
            }
        }

        /// <summary>
        /// Passes the source document, page and arrays unchanged to Pages.ImportPage and returns
        /// the imported page.
        /// </summary>
        internal override PdfPageBase ClonePage(
            PdfDocumentBase A_0,
            PdfPageBase A_1,
            List<PdfArray> A_2)
        {
            PdfPageBase result = Pages.ImportPage(
                                             A_0,
                                             A_1,
                                             A_2);
            return result;
        }
        /// <summary>
        /// Reading Form loads an existing form first. The cast is null only when no form exists,
        /// and in that case Initializa creates one, so callers always get a form.
        /// </summary>
        internal override PdfForm GetForm()
        {
            if (Form as PdfFormWidget == null)
            {
                Initializa();
            }
            return Form;
        }
        /// <summary>
        ///  Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // SuppressFinalize stops the finalizer from running ReleaseResources again. The guard
            // inside ReleaseResources would skip it anyway.
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }
       
        /// <summary>
        /// The cast to the base type still dispatches virtually, so this interface call reaches the
        /// public Dispose override above.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((PdfDocumentBase)this).Dispose();
        }
        
        /// <summary>
        /// The flag is set before any work, so a repeated call returns at once, including the
        /// Dispose that Close makes after base.Close. After release, m_stream is null, so members
        /// that read the source stream again can no longer be used.
        /// </summary>
        private void ReleaseResources(bool disposing)
        {
            if (m_isDisposed)
            {
                return;
            }
            m_isDisposed = true;
            // Only on explicit disposal is each page's RenderPage disposed. The finalizer path
            // skips this.
            if (disposing && Pages.Count > 0)
            {
                for (int num = 0; num < Pages.Count; num++)
                {
                    PdfPageBase page = Pages[num];
                    var renderPage = page.RenderPage;
                    if (renderPage != null)
                    {
                        renderPage.Dispose();
                    }
                    page = null;
                }
            }
            // Only a stream this object created is closed. A caller's stream passed to the
            // stream-and-password constructor is left open, although the reference is still
            // dropped.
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

        /// <summary>
        /// Close the loaded PDF document
        /// </summary>
        public override void Close(bool isDisposing)
        {
            // Sections are cleared before the base close, and Dispose then releases pages and the
            // stream. InitializeSecurity also reaches this method when the password check fails.
            m_sections = null;
            base.Close(isDisposing);
            Dispose();
        }
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            // MemberwiseClone copies references only. The clone shares the stream, cross table,
            // catalog and cached form with this instance, so disposing either one closes an owned
            // stream that both of them use.
            return MemberwiseClone();
        }

        /// <summary>
        /// Rebuilds the number array in the catalog's page label dictionary, creating the
        /// dictionary if the catalog has none. For each kid of the root page tree node, it appends
        /// the index of that kid's first page and then the label's element. The start index grows
        /// by the number of entries in each kid's own array. Kids with 3 and 2 entries give [0, L0,
        /// 3, L1].
        /// </summary>
        internal void WritePageLabels()
        {
            PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.b("", 7)) as PdfDictionary;
            if (pageLabels == null)
            {
                pageLabels = new PdfDictionary();
                Catalog.SetValue(PdfNamedAction.b("", 7), pageLabels);
            }
            PdfArray numbers = new PdfArray();
            pageLabels.SetValue(PdfNamedAction.b("", 7), numbers);
            IPdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.b("", 7));
            PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
            PdfArray kids = pages.GetValue(PdfNamedAction.b("", 7)) as PdfArray;
            int num = 0;
            int num2 = 0;
            while (num2 < kids.GetCount())
            {
                PdfPageNumber pageNumber = m_pageLabels[num2];
                // An entry that reads as null is replaced by a default PdfPageNumber, so every kid
                // still gets a label element.
                if (pageNumber == null)
                {
                    pageNumber = new PdfPageNumber();
                }
                numbers.Add(new PdfNumber(num));
                PdfReferenceHolder kidReference = kids.GetElement(num2) as PdfReferenceHolder;
                PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
                PdfArray kidPages = kid.GetValue(PdfNamedAction.b("", 7)) as PdfArray;
                num += kidPages.GetCount();
                numbers.Add(((IPdfWrapper)pageNumber).GetElement());
                num2++;
            }
        }
        /// <summary>
        /// The order matters. The cross table is bound to this document and installed before
        /// InitializeSecurity, because that method reads its trailer and encryption dictionary and
        /// puts the encryptor on it. Security is set up before the catalog is created. The catalog
        /// must exist before ReadDocumentInformation, which reads its metadata.
        /// </summary>
        private void Load(Stream stream)
        {
            if (!stream.CanRead || !stream.CanSeek)
            {
                throw new ArgumentException(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            m_stream = stream;
            PdfMainObjectCollection objects = new PdfMainObjectCollection();
            SetPdfObjects(objects);
            m_sections =
                new PdfSectionCollection(this);
            PdfCrossTable crossTable = new PdfCrossTable(stream);
            crossTable.SetDocument(this);
            SetCrossTable(crossTable);
            m_isEncrypted = InitializeSecurity();
            SetCatalog(CreateCatalog());
            ReadDocumentInformation();
            ReadVersion();
            ReadTaggedFlag();
        }

        /// <summary>
        /// FileStructure.TaggedPdf is taken from a boolean inside a catalog dictionary. When the
        /// dictionary or the key is missing, FileStructure keeps its current value.
        /// </summary>
        private void ReadTaggedFlag()
        {
            PdfDictionary markInfo =
                CrossTable.GetCatalogDictionary().GetValue(PdfNamedAction.b("", 0)) as PdfDictionary;
            if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 0)))
            {
                PdfBoolean marked = markInfo.GetValue(PdfNamedAction.b("", 0)) as PdfBoolean;
                FileStructure.TaggedPdf = marked.GetValue();
            }
        }

        /// <summary>
        /// Passing true means that a 1.2 header also turns off incremental update for this
        /// document.
        /// </summary>
        private void ReadVersion()
        {
            FileStructure.Version = GetFileVersion(true);
        }

        /// <summary>
        /// Reads the first token from position 0 of the shared source stream. If it lacks the
        /// expected prefix, or the next token is missing or not in the table, the result is version
        /// 1.5. Otherwise the table index picks versions 1.0 to 1.7. Only index 2, with
        /// disableIncrementalUpdate true, changes FileStructure.
        /// </summary>
        private PdfVersion GetFileVersion(bool disableIncrementalUpdate)
        {
            PdfVersion result = PdfVersion.Version1_5;
            PdfReader reader = new PdfReader(m_stream);
            reader.SetPosition(0L);
            string text = reader.GetNextToken();
            if (!text.StartsWith(PdfNamedAction.b("", 2)))
            {
                return result;
            }
            text = reader.GetNextToken();
            if (text == null)
            {
                return result;
            }
            if (s_versionIndices == null)
            {
                Dictionary<string, int> versionIndices = new Dictionary<string, int>(8);
                versionIndices.Add(PdfNamedAction.b("", 2), 0);
                versionIndices.Add(PdfNamedAction.b("", 2), 1);
                versionIndices.Add(PdfNamedAction.b("", 2), 2);
                versionIndices.Add(PdfNamedAction.b("", 2), 3);
                versionIndices.Add(PdfNamedAction.b("", 2), 4);
                versionIndices.Add(PdfNamedAction.b("", 2), 5);
                versionIndices.Add(PdfNamedAction.b("", 2), 6);
                versionIndices.Add(PdfNamedAction.b("", 2), 7);
                s_versionIndices = versionIndices;
            }
            int num;
            if (!s_versionIndices.TryGetValue(text, out num))
            {
                return result;
            }
            switch (num)
            {
                case 0:
                    result = PdfVersion.Version1_0;
                    break;
                case 1:
                    result = PdfVersion.Version1_1;
                    break;
                case 2:
                    result = PdfVersion.Version1_2;
                    if (disableIncrementalUpdate)
                    {
                        FileStructure.IncrementalUpdate = false;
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
        /// The raw catalog dictionary is replaced in the object collection by its PdfCatalog
        /// wrapper, so later lookups resolve to the wrapper. The signed flag is computed from it
        /// before it is returned.
        /// </summary>
        private PdfCatalog CreateCatalog()
        {
            PdfCatalog catalog = new PdfCatalog(
                                          this,
                                          CrossTable.GetCatalogDictionary());
            PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
            PdfDictionary catalogDictionary = catalog;
            if (catalogDictionary != null)
            {
                CheckSignatures(catalogDictionary);
            }
            return catalog;
        }

        /// <summary>
        /// Marks the document as signed when one of two catalog entries, stored inline or by
        /// reference, is a dictionary that holds one of the keys tested here. The second entry is
        /// examined only when the first did not already set IsSigned. A reference that does not
        /// resolve to a dictionary is ignored.
        /// </summary>
        private void CheckSignatures(PdfDictionary catalog)
        {
            if (catalog.ContainsKey(PdfNamedAction.b("", 6)))
            {
                if (catalog.GetValue(PdfNamedAction.b("", 6)) is PdfReferenceHolder)
                {
                    PdfReferenceHolder reference = catalog.GetValue(PdfNamedAction.b("", 6)) as PdfReferenceHolder;
                    PdfDictionary dictionary = reference.GetObject() as PdfDictionary;
                    if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 6)))
                    {
                        IsSigned = true;
                    }
                    else if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 6)))
                    {
                        IsSigned = true;
                    }
                }
                else if (catalog.GetValue(PdfNamedAction.b("", 6)) is PdfDictionary)
                {
                    PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 6)) as PdfDictionary;
                    if (dictionary.ContainsKey(PdfNamedAction.b("", 6)))
                    {
                        IsSigned = true;
                    }
                    else if (dictionary.ContainsKey(PdfNamedAction.b("", 6)))
                    {
                        IsSigned = true;
                    }
                }
            }
            if (IsSigned || !catalog.ContainsKey(PdfNamedAction.b("", 6)))
            {
                return;
            }
            if (catalog.GetValue(PdfNamedAction.b("", 6)) is PdfReferenceHolder)
            {
                PdfReferenceHolder reference = catalog.GetValue(PdfNamedAction.b("", 6)) as PdfReferenceHolder;
                PdfDictionary permissions = reference.GetObject() as PdfDictionary;
                if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 6)))
                {
                    IsSigned = true;
                }
                else if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 6)))
                {
                    IsSigned = true;
                }
            }
            else if (catalog.GetValue(PdfNamedAction.b("", 6)) is PdfDictionary)
            {
                PdfDictionary permissions = catalog.GetValue(PdfNamedAction.b("", 6)) as PdfDictionary;
                if (permissions.ContainsKey(PdfNamedAction.b("", 6)))
                {
                    IsSigned = true;
                }
                else if (permissions.ContainsKey(PdfNamedAction.b("", 6)))
                {
                    IsSigned = true;
                }
            }
        }

        /// <summary>
        /// Resolves the trailer entry, wrapping an inline value in PdfReferenceHolder so
        /// Dereference handles both forms. For encrypted documents with XMP metadata, each
        /// information entry that already exists is overwritten by a non-empty, different XMP value
        /// from GetProducer, the first GetCreator item, the GetTitle default text, GetCreatorTool,
        /// GetCreateDate or GetModifyDate. Entries that are absent are not added.
        /// </summary>
        private void ReadDocumentInformation()
        {
            PdfDictionary information = null;
            IPdfPrimitive informationEntry = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 10));
            if (informationEntry != null)
            {
                if (informationEntry is PdfReferenceHolder)
                {
                    information = PdfCrossTable.Dereference(informationEntry) as PdfDictionary;
                }
                else
                {
                    PdfReferenceHolder holder = new PdfReferenceHolder(informationEntry);
                    information = PdfCrossTable.Dereference(holder) as PdfDictionary;
                }
            }
            if (information != null && m_isEncrypted && Catalog.GetMetadata() != null)
            {
                XmpMetadata metadata = Catalog.GetMetadata();
                if (information.ContainsKey(PdfNamedAction.b("", 10))
                    && metadata.PDFSchema != null
                    && metadata.PDFSchema.GetProducer() != string.Empty
                    && metadata.PDFSchema.GetProducer() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfString).GetValue())
                {
                    information.SetValue(PdfNamedAction.b("", 10),
                                         new PdfString(metadata.PDFSchema.GetProducer()));
                }
                if (information.ContainsKey(PdfNamedAction.b("", 10))
                    && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                    && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                    && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (information.GetValue(PdfNamedAction.b("", 10)) as PdfString).GetValue())
                {
                    information.SetValue(PdfNamedAction.b("", 10),
                                         new PdfString(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
                }
                if (information.ContainsKey(PdfNamedAction.b("", 10))
                    && metadata.DublinCoreSchema != null
                    && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                    && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfString).GetValue())
                {
                    information.SetValue(PdfNamedAction.b("", 10),
                                         new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
                }
                if (information.ContainsKey(PdfNamedAction.b("", 10))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.GetCreatorTool() != string.Empty
                    && metadata.BasicSchema.GetCreatorTool() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfString).GetValue())
                {
                    information.SetValue(PdfNamedAction.b("", 10),
                                         new PdfString(metadata.BasicSchema.GetCreatorTool()));
                }
                if (information.ContainsKey(PdfNamedAction.b("", 10))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                    && metadata.BasicSchema.GetCreateDate().ToString() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfString).GetValue())
                {
                    // Dates are compared as their default ToString text but stored using the
                    // format string passed to ToString here.
                    information.SetValue(PdfNamedAction.b("", 10),
                                         new PdfString(metadata.BasicSchema.GetCreateDate().ToString(PdfNamedAction.b("", 10))));
                }
                if (information.ContainsKey(PdfNamedAction.b("", 10))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                    && metadata.BasicSchema.GetModifyDate().ToString() != (information.GetValue(PdfNamedAction.b("", 10)) as PdfString).GetValue())
                {
                    information.SetValue(PdfNamedAction.b("", 10),
                                         new PdfString(metadata.BasicSchema.GetModifyDate().ToString(PdfNamedAction.b("", 10))));
                }
            }
            // The raw dictionary is replaced in the object collection by the wrapper's element, so
            // later writes go through the PdfDocumentInformation instance cached here.
            if (information != null)
            {
                m_documentInformation = new PdfDocumentInformation(information, Catalog);
                PdfObjects.Replace(information, ((IPdfWrapper)m_documentInformation).GetElement());
            }
        }

        /// <summary>
        /// Reads the encryption settings of the document and checks the password.
        /// </summary>
        /// <returns>True if the document is encrypted.</returns>
        private bool InitializeSecurity()
        {
            bool result = false;
            PdfDictionary trailer = CrossTable.GetTrailer();
            PdfDictionary encryptionDictionary = CrossTable.GetEncryptionDictionary();
            if (encryptionDictionary == null)
            {
                // A document without an encryption dictionary returns false and leaves security
                // and the cross table untouched.
                return result;
            }
            if (m_openPassword == null)
            {
                m_openPassword = string.Empty;
            }
            // Encrypted documents must have this trailer entry, otherwise loading throws. Its
            // first element is passed as the file identifier to the password check.
            IPdfPrimitive id = trailer.GetValue(PdfNamedAction.b("", 17));
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 17));
            }
            PdfArray idArray = id as PdfArray;
            PdfString fileId = idArray.GetElement(0) as PdfString;
            result = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            if (encryptionDictionary.ContainsKey(PdfNamedAction.b("", 17)))
            {
                encryptor.SetEncryptMetadata((encryptionDictionary.GetValue(PdfNamedAction.b("", 17)) as PdfBoolean).GetValue());
            }
            encryptor.ReadFromDictionary(encryptionDictionary);
            // On a wrong password the document closes itself, which disposes it and closes an
            // owned stream, before the exception leaves the constructor.
            if (!encryptor.CheckPassword(m_openPassword, fileId))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 17));
            }
            // After a successful check the encryptor is installed both as the document's security
            // and on the cross table, so later reads and writes through the table use it.
            encryptionDictionary.SetEncrypt(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
            return result;
        }

        /// <summary>
        /// Returns null when the catalog entry is missing or does not resolve to a dictionary. Form
        /// treats that null as "no form yet".
        /// </summary>
        private PdfDictionary GetAcroFormDictionary()
        {
            PdfCatalog catalog = Catalog;
            PdfDictionary acroForm = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 18))) as PdfDictionary;
            PdfArray fields = new PdfArray();
            if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.b("", 18)))
            {
                fields = acroForm.GetValue(PdfNamedAction.b("", 18)) as PdfArray;
            }
            if (catalog.ContainsKey(PdfNamedAction.b("", 18)) && fields.GetCount() == 0)
            {
                acroForm = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 18))) as PdfDictionary;
            }
            return acroForm;
        }

        /// <summary>
        /// Null when the catalog entry is missing or is not a dictionary. The Attachments getter
        /// then returns null.
        /// </summary>
        private PdfDictionary GetNamesDictionary()
        {
            PdfCatalog catalog = Catalog;
            PdfDictionary names = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 6))) as PdfDictionary;
            return names;
        }

        /// <summary>
        /// Page labels are written into the catalog before CrossTable.Save, so they are part of the
        /// output. The save info is recorded only after the table has been written.
        /// </summary>
        private void WriteDocument(PdfWriter writer)
        {
            writer.SetDocument(this);
            if (m_hasPageLabels)
            {
                WritePageLabels();
            }
            CrossTable.Save(writer);
            PdfSaveInfo saveInfo = new PdfSaveInfo(writer);
            SetSaveInfo(saveInfo);
        }

        /// <summary>
        /// Copies the whole source stream from position 0 into the writer in one buffer as long as
        /// the stream. In the incremental path the new revision is then appended directly after
        /// these bytes.
        /// </summary>
        private void CopyOriginal(PdfWriter writer)
        {
            long length = m_stream.Length;
            byte[] array = new byte[length];
            m_stream.Position = 0L;
            m_stream.Read(array,
                     0,
                     (int) length);
            writer.Write(array);
        }

        /// <summary>
        /// Reads the whole stream from position 0 into an array of its length and walks backwards
        /// past zero bytes. It copies everything up to the last non-zero byte into a new
        /// MemoryStream and disposes the input. For example, ten bytes ending in two zeros become
        /// an eight-byte copy.
        /// </summary>
        private Stream TrimTrailingZeros(Stream stream)
        {
            byte[] array = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(array, 0, array.Length);
            int num = array.Length - 1;
            while (array[num] == 0)
            {
                num--;
            }
            byte[] trimmed = new byte[num + 1];
            Array.Copy(array, trimmed, num + 1);
            MemoryStream result = new MemoryStream();
            result.Write(trimmed, 0, trimmed.Length);
            stream.Dispose();
            return result;
        }
    }
}
