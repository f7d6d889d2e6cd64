using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Security;
using LanvoDex.Attachments;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Xmp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Represents a PDF document.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// File path;
    /// </summary>
    private string m_strName;
    /// <summary>
    /// Pdf stream.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Pdf forms.
    /// </summary>
    private PdfFormWidget m_Forms;
    /// <summary>
    /// Bookmarks.
    /// </summary>
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// Output stream.
    /// </summary>
    private MemoryStream m_outputStream = new MemoryStream();
    /// <summary>
    /// Determines if document has been read from file.
    /// </summary>
    private bool m_isLoaded;
    /// <summary>
    /// File is released.
    /// </summary>
    private bool m_isReleased;
    /// <summary>
    /// Document information.
    /// </summary>
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Open password.
    /// </summary>
    private string m_openPassword;
    /// <summary>
    /// Password given when the document was opened.
    /// </summary>
    private string m_password;
    /// <summary>
    /// Indicates that the document has pending changes.
    /// </summary>
    private bool m_hasChanges;
    /// <summary>
    /// Page number.
    /// </summary>
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Page numbers to be written as page labels.
    /// </summary>
    private PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Indicates that page numbers were added.
    /// </summary>
    private bool m_pageNumbersChanged;
    /// <summary>
    /// Attachments.
    /// </summary>
    private PdfAttachmentCollection m_attachments;
    /// <summary>
    /// Color space.
    /// </summary>
    private PdfColorSpace m_colorSpace;
    /// <summary>
    /// Conformance level.
    /// </summary>
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// Is document encrypted.
    /// </summary>
    private bool m_isEncrypted;
    #endregion

    #region API

    /// <summary>
    /// Opens an existing PDF file.
    /// </summary>
    /// <param name="filePath">Full path to a PDF file.</param>
    public PdfFileDocument(string filePath)
        : this(getStream(filePath))
    {
        m_isLoaded = true;
        m_strName = filePath;
    }
    /// <summary>
    /// Opens an existing encrypted PDF file using the password.
    /// </summary>
    /// <param name="filePath">Full path to a PDF file.</param>
    /// <param name="openPassword">The password to open the PDF file.</param>
    public PdfFileDocument(string filePath, string openPassword)
        : this(getStream(filePath), openPassword)
    {
        m_isLoaded = true;
        SetPassword(openPassword);
        m_strName = filePath;
    }
    /// <summary>
    /// Opens an existing PDF document from a byte array.
    /// </summary>
    /// <param name="pdfInBytes">File as bytes.</param>
    public PdfFileDocument(byte[] pdfInBytes)
        : this(getStream(pdfInBytes))
    {
        m_isLoaded = true;
    }
    /// <summary>
    /// Opens an existing encrypted PDF document from a byte array using the password.
    /// </summary>
    /// <param name="pdfInBytes">File as bytes.</param>
    /// <param name="openPassword">The password to open the PDF file.</param>
    public PdfFileDocument(byte[] pdfInBytes, string openPassword)
        : this(getStream(pdfInBytes), openPassword)
    {
        SetPassword(openPassword);
        m_isLoaded = true;
    }
    /// <summary>
    /// Opens an existing PDF document from the stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream stream1 = SkipZeroBytes(stream);
        this.Load(stream1);
    }
    /// <summary>
    /// Opens an existing encrypted PDF document from the stream using the password.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="openPassword">The password to open the PDF file.</param>
    public PdfFileDocument(Stream stream, string openPassword)
    {
        if (stream == null || openPassword == null)
            throw new ArgumentNullException("stream");
        m_openPassword = openPassword;
        this.Load(stream);
    }

    /// <summary>
    /// Ensures that all the memory used by this <see cref="PdfFileDocument" /> is freed.
    /// </summary>
    protected override void Finalize()
    {
        try
        {
            Dispose(false);
        }
        finally
        {
            base.Finalize();
        }
    }

    /// <summary>
    /// Gets whether the document has pending changes.
    /// </summary>
    internal bool GetHasChanges()
    {
        return m_hasChanges;
    }

    /// <summary>
    /// Sets whether the document has pending changes.
    /// </summary>
    internal void SetHasChanges(bool value)
    {
        m_hasChanges = value;
    }

    /// <summary>
    /// Gets the page number.
    /// </summary>
    public override PdfPageNumber GetPageNumber()
    {
        return m_pageNumber;
    }

    /// <summary>
    /// Adds a page number to be written as page label.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (m_pageNumbers == null)
            m_pageNumbers = new PdfPageNumberCollection();
        m_pageNumbersChanged = true;
        m_pageNumbers.Add(value);
    }

    /// <summary>
    /// Gets the password.
    /// </summary>
    internal string GetPassword()
    {
        return m_password;
    }

    /// <summary>
    /// Sets the password.
    /// </summary>
    internal void SetPassword(string value)
    {
        m_password = value;
    }

    /// <summary>
    /// Gets the stream by the given file.
    /// </summary>
    /// <param name="filePath">File to open.</param>
    /// <returns>Resultant stream.</returns>
    static Stream getStream(string filePath)
    {
        if (filePath == null)
            throw new ArgumentNullException("filePath");
        bool read_only = false;
        {
            if (File.Exists(filePath))
            {
                // Opens an existing PDF document from the specified file path.
                FileInfo file_info = new FileInfo(filePath);
                read_only = (file_info.Attributes & FileAttributes.ReadOnly) != 0;
            }
            else
                throw new ArgumentException("File specified wasn't found!", filePath);
        }

        if (read_only)
        {
            return new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        else
        {
            try
            {
                return new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                return new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
        }

    }

    /// <summary>
    /// Gets the stream.
    /// </summary>
    /// <param name="fileInBytes">Memory stream.</param>
    /// <returns>Resultant stream.</returns>
    static Stream getStream(byte[] fileInBytes)
    {
        if (fileInBytes == null)
            throw new ArgumentNullException("fileInBytes");
        return new MemoryStream(fileInBytes);
    }

    /// <summary>
    /// Saves the changes back to the source stream and file.
    /// </summary>
    public void SaveChanges()
    {
        Save(m_outputStream);

        if (m_stream.CanWrite == false)
            throw new PdfException("The source stream is not writable.");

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

            if (string.IsNullOrEmpty(m_strName))
                return;

            Stream fileStream = null;
            try
            {
                fileStream = new FileStream(m_strName, FileMode.Open, FileAccess.Write);

                int length = (int)m_stream.Length;
                m_stream.Position = 0L;
                byte[] buffer = new byte[length];
                m_stream.Read(buffer, 0, length);
                fileStream.Write(buffer, 0, length);
                fileStream.Flush();
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Dispose();
            }
        }
    }

    #region PdfFormWidget

    /// <summary>
    /// Creates the form widget if it does not exist.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (m_Forms == null)
        {
            m_Forms = new PdfFormWidget(CrossTable);

            Catalog.SetItem("AcroForm", new PdfIndirectReference(m_Forms));

            Catalog.SetAcroForm(m_Forms);
        }
    }
    /// <summary>
    /// Gets Document Acroform.
    /// </summary>
    /// <returns>Acroform.</returns>
    internal override PdfForm GetForm()
    {
        PdfFormWidget Forms = this.Form as PdfFormWidget;
        if (Forms == null)
            this.EnsureFormWidget();
        return this.Form;
    }

    /// <summary>
    /// Gets pdf forms.
    /// </summary>
    public override PdfForm GetPdfForm()
    {
        if (m_Forms == null)
        {
            DictionaryObject acroForm = GetAcroFormDictionary();
            if (acroForm != null)
            {
                m_Forms = new PdfFormWidget(acroForm, CrossTable);
                if (m_Forms != null)
                {
                    Catalog.SetAcroForm(m_Forms);
                    if (!PdfPageBase.SuppressWidgetProcessing)
                    {
                        for (int i = 0; i < ((PdfFileDocument)this.m_Forms.CrossTable.GetDocument()).Pages.Count; i++)
                            if (((PdfFileDocument)this.m_Forms.CrossTable.GetDocument()).Pages[i] is PdfPageWidget)
                                (((PdfFileDocument)this.m_Forms.CrossTable.GetDocument()).Pages[i] as PdfPageWidget).ProcessPageWidget();
                    }
                }
            }
        }
        return m_Forms;
    }

    #endregion

    #region PdfAttachmentCollection

    /// <summary>
    /// Gets collection of attachments.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        if (m_attachments == null)
        {
            DictionaryObject namesDictionary = GetNamesDictionary();
            if (namesDictionary != null)
            {
                m_attachments = new PdfAttachmentCollection(namesDictionary, CrossTable);
                if (m_attachments != null)
                    Catalog.SetAttachments(m_attachments);
            }
        }

        return this.m_attachments;
    }

    /// <summary>
    /// Creates collection of attachments
    /// </summary>
    /// <returns>Collection of attachments <see cref="T:LanvoDex.Attachments.PdfAttachmentCollection"/></returns>
    public PdfAttachmentCollection CreateAttachments()
    {

        m_attachments = new PdfAttachmentCollection();
        Catalog.SetNames();
        Catalog.GetNames().SetAttachment(m_attachments);


        return this.m_attachments;

    }
    #endregion

    #region Pdf Bookmarks
    /// <summary>
    /// Gets the bookmarks.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        if (Catalog.ContainsKey("Outlines") && m_bookmarks == null)
        {
            DictionaryObject outlines = PdfReader.Dereference(Catalog.GetProperty("Outlines")) as DictionaryObject;
            m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
            m_bookmarks.InitCollection();
        }

        if (m_bookmarks == null)
            m_bookmarks = new PdfBookmarkCollection();

        return m_bookmarks;
    }

    /// <summary>
    /// Creates an empty bookmark collection.
    /// </summary>
    /// <returns>Resultant collection.</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem("Outlines", new PdfIndirectReference(m_bookmarks));
        return m_bookmarks;
    }
    #endregion
    #region PdfConformanceLevel

    /// <summary>
    /// Gets the conformance level.
    /// </summary>
    public override PdfConformanceLevel GetConformanceLevel()
    {
        if (m_conformance != PdfConformanceLevel.None)
            return m_conformance;

        PdfArrayObject array = Catalog.GetProperty("OutputIntents") as PdfArrayObject;
        if (array != null)
        {
            for (int i = 0; i < array.GetCount(); i++)
            {
                DictionaryObject dic = array.GetItem(i) as DictionaryObject;
                if (dic == null)
                    continue;
                PdfNameObject subType = dic.GetProperty("S") as PdfNameObject;
                if (subType.GetValue() == "GTS_PDFA1")
                {
                    m_conformance = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subType.GetValue() == "GTS_PDFX" && DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion"))
                {
                    PdfStringObject value = DocumentInformation.Dictionary.GetProperty("GTS_PDFXVersion") as PdfStringObject;
                    if (value.GetValue() == "PDF/X-1a:2001")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        //check the XMP metadata stream
        if (array == null || m_conformance == PdfConformanceLevel.Pdf_A1B)
        {
            string id = "pdfaid";
            string conformance = "conformance";

            XmlNode xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool foundPart = false;
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode playtype in node.ChildNodes)
                {
                    XmlAttribute attrId = playtype.Attributes[id];
                    XmlAttribute attrConformance = playtype.Attributes[conformance];
                    if (attrId != null && attrConformance != null && attrId.Value == "GTS_PDFA1" && attrConformance.Value == "B")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        foundPart = true;
                        break;
                    }

                    if (playtype.InnerXml.Contains("GTS_PDFXVersion")
                        && playtype[id].InnerText == "GTS_PDFXVersion"
                        && playtype[conformance].InnerText == "PDF/X-1a:2001")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        foundPart = true;
                        break;
                    }
                }

                if (foundPart)
                    break;
            }

            if (!foundPart)
                m_conformance = PdfConformanceLevel.None;
        }

        return m_conformance;
    }
    #endregion

    #region Color Space

    /// <summary>
    /// Gets the color space.
    /// </summary>
    public override PdfColorSpace GetColorSpace()
    {
        if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
            return m_colorSpace;

        return PdfColorSpace.RGB;
    }

    /// <summary>
    /// Sets the color space.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            m_colorSpace = value;
        else
            m_colorSpace = PdfColorSpace.RGB;
    }
    #endregion
    #region PdfDocumentInformation

    /// <summary>
    /// Gets the document information.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        if (m_documentInformation == null)
        {
            DictionaryObject trailer = CrossTable.GetTrailer();
            DictionaryObject documentInfo = PdfReader.Dereference(trailer.GetProperty("Info")) as DictionaryObject;

            if (documentInfo == null)
                m_documentInformation = base.DocumentInformation;
            else
                m_documentInformation = new PdfDocumentInformation(documentInfo, Catalog);
        }

        return m_documentInformation;
    }

    #endregion

    #region Actions
    /// <summary>
    /// Saves Pdf file into stream.
    /// </summary>
    /// <param name="stream">Output stream.</param>
    public override void Save(Stream stream)
    {
        PdfReader crossTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareForSave();
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate)
            {
                WriteOriginalContent(writer);
                WriteDocument(writer);
            }
            else
            {
                crossTable = CrossTable;
                SetCrossTable(new PdfReader(crossTable.GetSource(), crossTable.GetEncryptDictionary()));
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
    }
    /// <summary>
    /// Closes document and releases all resource.
    /// </summary>
    public override void Close(bool completing)
    {
        //Remove xrefs collection to force the different instance of the cross table be created if Load is called again.
        m_sections = null;
        base.Close(completing);
        Dispose();
    }
    #endregion

    #endregion

    #region Implementation

    #region Creation

    /// <summary>
    /// Adds form fields.
    /// </summary>
    /// <param name="document">Acroform.</param>
    /// <remarks>Add field logic moved from PdfField.</remarks>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
            this.EnsureFormWidget();
        // Add action widget annotations to acroform

        for (int i = 0; i < fields.Count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.AppendKid(field, page);
        }
    }

    /// <summary>
    /// Clones page between documents.
    /// </summary>
    /// <param name="document">Dest document.</param>
    /// <param name="page">Page.</param>
    /// <returns>Resultant page.</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayObject> fields)
    {
        // Clone page and its dependencies
        return Pages.Clone(document, page, fields);
    }

    /// <summary>
    /// Writes the page labels of the added page numbers.
    /// </summary>
    internal void BuildPageNumberTree()
    {
        DictionaryObject pageLabels = Catalog.GetProperty("PageLabels") as DictionaryObject;
        if (pageLabels == null)
        {
            pageLabels = new DictionaryObject();
            Catalog.SetProperty("PageLabels", pageLabels);
        }

        PdfArrayObject numbers = new PdfArrayObject();
        pageLabels.SetProperty("Nums", numbers);
        PdfObjectBase pagesObject = Catalog.GetProperty("Pages");
        DictionaryObject pages = CrossTable.GetObject(pagesObject) as DictionaryObject;
        PdfArrayObject kids = pages.GetProperty("Kids") as PdfArrayObject;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = m_pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();

            numbers.Add(new PdfNumberObject(pageIndex));
            PdfIndirectReference reference = kids.GetItem(i) as PdfIndirectReference;
            DictionaryObject kid = CrossTable.GetObject(reference) as DictionaryObject;
            PdfArrayObject kidPages = kid.GetProperty("Kids") as PdfArrayObject;
            pageIndex += kidPages.GetCount();
            numbers.Add(((PdfObjectWrapper)number).GetElement());
        }
    }

    #endregion

    #region Implementation Other

    #region IDisposable Members
    /// <summary>
    /// Implements IDisposable.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    private void Dispose(bool disposing)
    {
        if (m_isReleased)
            return;

        m_isReleased = true;
        if (m_isLoaded == true)
            m_stream.Close();
        m_stream = null;
        m_Forms = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Creates a shallow copy of this instance.
    /// </summary>
    /// <returns>
    ///<para>A System.Object that is a copy of this instance.</para>
    ///</returns>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    #endregion

    /// <summary>
    /// Is document encrypted.
    /// </summary>
    internal override bool GetIsEncrypted()
    {
        return m_isEncrypted;
    }

    private void Load(Stream stream)
    {
        if (!stream.CanSeek)
            throw new ArgumentException("Seekable source stream is required!", "stream");

        if (!stream.CanRead)
            throw new ArgumentException("Source stream must be readable", "stream");

        m_stream = stream;

        PdfObjectRegistry registry = new PdfObjectRegistry();
        SetObjectRegistry(registry);

        m_sections = new PdfSectionCollection(this);

        PdfReader reader = new PdfReader(stream);
        reader.SetDocument(this);
        SetCrossTable(reader);

        m_isEncrypted = DecryptDocument();

        SetCatalog(CreateCatalog());

        SynchronizeDocumentInformation();

        CheckPDFVersion();

        CheckTaggedPDF();
    }

    private void CheckTaggedPDF()
    {
        DictionaryObject dict = CrossTable.GetRootDictionary().GetProperty("MarkInfo") as DictionaryObject;
        if (dict != null && dict.ContainsKey("Marked"))
        {
            PdfBooleanObject isTagged = dict.GetProperty("Marked") as PdfBooleanObject;
            FileStructure.TaggedPdf = isTagged.GetValue();
        }
    }

    private void CheckPDFVersion()
    {
        PdfStreamReader lex = new PdfStreamReader(m_stream);
        lex.SeekPosition(0);
        string s = lex.ReadLine();
        if (!s.StartsWith("%PDF"))
            return;
        s = lex.ReadLine();
        switch (s)
        {
            case "%PDF-1.0":
                FileStructure.Version = PdfVersion.Version1_0;
                break;
            case "%PDF-1.1":
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case "%PDF-1.2":
                FileStructure.Version = PdfVersion.Version1_2;
                FileStructure.IncrementalUpdate = false;
                break;
            case "%PDF-1.3":
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case "%PDF-1.4":
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case "%PDF-1.5":
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case "%PDF-1.6":
                FileStructure.Version = PdfVersion.Version1_6;
                break;
        }
    }

    /// <summary>
    /// Creates the catalog over the root dictionary.
    /// </summary>
    /// <returns>Catalog.</returns>
    private CatalogObject CreateCatalog()
    {
        CatalogObject catalog = new CatalogObject(this, CrossTable.GetRootDictionary());
        PdfObjects.Replace(CrossTable.GetRootDictionary(), catalog);
        if (catalog != null)
            DetectChanges(catalog);
        return catalog;
    }

    /// <summary>
    /// Marks the document as changed when the form requires it.
    /// </summary>
    /// <param name="catalog">Catalog dictionary.</param>
    private void DetectChanges(DictionaryObject catalog)
    {
        if (!catalog.ContainsKey("AcroForm"))
            return;

        if (catalog.GetProperty("AcroForm") is PdfIndirectReference)
        {
            PdfIndirectReference reference = catalog.GetProperty("AcroForm") as PdfIndirectReference;
            DictionaryObject acroForm = reference.GetObject() as DictionaryObject;
            if (acroForm != null && (acroForm.ContainsKey("XFA") || acroForm.ContainsKey("NeedAppearances")))
                SetHasChanges(true);
        }
        else if (catalog.GetProperty("AcroForm") is DictionaryObject)
        {
            DictionaryObject acroForm = catalog.GetProperty("AcroForm") as DictionaryObject;
            if (acroForm.ContainsKey("XFA") || acroForm.ContainsKey("NeedAppearances"))
                SetHasChanges(true);
        }
    }

    /// <summary>
    /// Updates the document information from the XMP metadata and registers it.
    /// </summary>
    private void SynchronizeDocumentInformation()
    {
        DictionaryObject info = PdfReader.Dereference(CrossTable.GetTrailer().GetProperty("Info")) as DictionaryObject;

        if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey("Producer") && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetProperty("Producer") as PdfStringObject).GetValue())
                info.SetProperty("Producer", new PdfStringObject(metadata.PDFSchema.GetProducer()));

            if (info.ContainsKey("Title") && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetProperty("Title") as PdfStringObject).GetValue())
                info.SetProperty("Title", new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));

            if (info.ContainsKey("Author") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetText() != (info.GetProperty("Author") as PdfStringObject).GetValue())
                info.SetProperty("Author", new PdfStringObject(metadata.DublinCoreSchema.GetCreator().GetText()));

            if (info.ContainsKey("Creator") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetProperty("Creator") as PdfStringObject).GetValue())
                info.SetProperty("Creator", new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));

            if (info.ContainsKey("ModDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetProperty("ModDate") as PdfStringObject).GetValue())
                info.SetProperty("ModDate", new PdfStringObject(metadata.BasicSchema.GetModifyDate().ToString("yyyyMMddHHmmss")));

            if (info.ContainsKey("CreationDate") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetProperty("CreationDate") as PdfStringObject).GetValue())
                info.SetProperty("CreationDate", new PdfStringObject(metadata.BasicSchema.GetCreateDate().ToString("yyyyMMddHHmmss")));
        }

        if (info != null)
        {
            m_documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((PdfObjectWrapper)m_documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Decrypts the document.
    /// </summary>
    /// <returns>True if the document is encrypted.</returns>
    private bool DecryptDocument()
    {
        bool isEncrypted = false;
        DictionaryObject trailer = CrossTable.GetTrailer();
        DictionaryObject encryptDictionary = CrossTable.GetEncryptDictionary();
        bool encryptMetadata = true;

        if (encryptDictionary != null && encryptDictionary.ContainsKey("EncryptMetadata"))
            encryptMetadata = (encryptDictionary.GetProperty("EncryptMetadata") as PdfBooleanObject).GetValue();

        if (encryptDictionary != null && encryptMetadata)
        {
            if (m_openPassword == null)
                m_openPassword = string.Empty;

            PdfObjectBase id = trailer.GetProperty("ID");
            if (id == null)
                throw new PdfDocumentException("The document identifier is missing.");

            PdfArrayObject idArray = id as PdfArrayObject;
            PdfStringObject firstId = idArray.GetItem(0) as PdfStringObject;
            isEncrypted = true;
            PdfStandardEncryptor encryptor = new PdfStandardEncryptor();
            encryptor.ReadEncryptionDictionary(encryptDictionary);
            if (!encryptor.Authenticate(m_openPassword, firstId))
            {
                Close(true);
                throw new PdfDocumentException("The password is incorrect.");
            }

            encryptDictionary.SetEncrypted(false);
            PdfSecurity pdfSecurity = new PdfSecurity();
            pdfSecurity.Encryptor = encryptor;
            SetSecurity(pdfSecurity);
            CrossTable.SetEncryptor(encryptor);
        }
        return isEncrypted;
    }
    #endregion
    #region Clone Helpers

    /// <summary>
    /// Gets the AcroForm dictionary for the current document.
    /// </summary>
    /// <returns></returns>
    private DictionaryObject GetAcroFormDictionary()
    {
        CatalogObject catalog = Catalog;
        return PdfReader.Dereference(catalog.GetProperty("AcroForm")) as DictionaryObject;
    }

    /// <summary>
    /// Gets the names dictionary for the current document.
    /// </summary>
    /// <returns></returns>
    private DictionaryObject GetNamesDictionary()
    {
        CatalogObject catalog = Catalog;
        return PdfReader.Dereference(catalog.GetProperty("Names")) as DictionaryObject;
    }
    #endregion

    #region Writing

    /// <summary>
    /// Writes the document objects and the cross reference.
    /// </summary>
    /// <param name="writer">Writer.</param>
    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        if (m_pageNumbersChanged)
            BuildPageNumberTree();

        CrossTable.Write(writer);
        CrossReferenceWriter xrefWriter = new CrossReferenceWriter(writer);
        SetCrossReferenceWriter(xrefWriter);
    }

    /// <summary>
    /// Writes the original file content.
    /// </summary>
    /// <param name="writer">Writer.</param>
    private void WriteOriginalContent(PdfWriter writer)
    {
        long length = m_stream.Length;
        byte[] buffer = new byte[length];
        m_stream.Position = 0L;
        m_stream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    /// <summary>
    /// Copies the stream without its trailing zero bytes.
    /// </summary>
    /// <param name="stream">Source stream.</param>
    /// <returns>Resultant stream.</returns>
    private Stream SkipZeroBytes(Stream stream)
    {
        byte[] buffer = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(buffer, 0, buffer.Length);
        int index = buffer.Length - 1;
        while (buffer[index] == 0)
            index--;

        byte[] content = new byte[index + 1];
        Array.Copy(buffer, content, index + 1);
        MemoryStream result = new MemoryStream();
        result.Write(content, 0, content.Length);
        stream.Dispose();
        return result;
    }
    #endregion

    #endregion
}
