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

/// <summary>
/// Represents a PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
    private bool m_modified;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumberlist;
    private bool m_hasDocumentPageNumber;
    private string m_documentName;
    private PdfAttachmentCollection m_attachments;
    private PdfColorSpace m_colorspace;
    private PdfFormWidget m_form;
    private PdfBookmarkCollection m_bookmarks;
    private PdfConformanceLevel m_conformance;
    private bool m_isLoadedFromFile;
    private string m_fileName;
    private MemoryStream m_restOfData;
    private string m_openPassword;
    private Stream m_stream;
    private bool isClosed;
    private bool m_isEncrypted;
    private PdfDocumentInformation m_info;

    /// <summary>
    /// Gets or sets a value indicating whether the loaded document has changes of its own.
    /// </summary>
    internal bool Modified
    {
        get
        {
            return m_modified;
        }
        set
        {
            m_modified = value;
        }
    }

    /// <summary>
    /// Gets or sets the page number of this document. Each value set is added to the page number list.
    /// </summary>
    /// <value></value>
    /// <remarks></remarks>
    public override PdfPageNumber PageLabel
    {
        get
        {
            return m_pageNumber;
        }
        set
        {
            if (m_pageNumberlist == null)
            {
                m_pageNumberlist = new PdfPageNumberCollection();
            }
            m_hasDocumentPageNumber = true;
            m_pageNumberlist.Add(value);
        }
    }

    /// <summary>
    /// Gets or sets the document name.
    /// </summary>
    /// <value></value>
    /// <remarks></remarks>
    internal string DocumentName
    {
        get
        {
            return m_documentName;
        }
        set
        {
            m_documentName = value;
        }
    }

    /// <summary>
    /// Gets the <see cref="PdfAttachmentCollection">attachments</see> files for this document.
    /// </summary>
    /// <value></value>
    /// <remarks></remarks>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (m_attachments == null)
            {
                PdfDictionary NamesDic = GetNamesDictionary();
                if (NamesDic != null)
                {
                    m_attachments = new PdfAttachmentCollection(NamesDic, CrossTable);
                    Catalog.RegisterWrapper(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    /// <summary>
    /// Gets or sets the <see cref="PdfColorSpace">color space</see> of this document.
    /// </summary>
    /// <value></value>
    /// <remarks></remarks>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (m_colorspace == PdfColorSpace.GrayScale || m_colorspace == PdfColorSpace.CMYK)
            {
                return m_colorspace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                m_colorspace = value;
            }
            else
            {
                m_colorspace = PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// Gets the <see cref="PdfForm">form</see> for this document.
    /// </summary>
    /// <value></value>
    /// <remarks></remarks>
    public override PdfForm AcroForm
    {
        get
        {
            if (m_form == null)
            {
                PdfDictionary AcroFormDic = GetAcroFormDictionary();
                if (AcroFormDic != null)
                {
                    m_form = new PdfFormWidget(AcroFormDic, CrossTable);
                    Catalog.RegisterWrapper(m_form);
                    if (!PdfPageBase.SkipFieldLoading)
                    {
                        for (int i = 0; i < (m_form.CrossTable.Document as LoadedPdfDocument).Pages.Count; i++)
                        {
                            if ((m_form.CrossTable.Document as LoadedPdfDocument).Pages[i] is PdfPageWidget)
                            {
                                ((m_form.CrossTable.Document as LoadedPdfDocument).Pages[i] as PdfPageWidget).InitializeFields();
                            }
                        }
                    }
                }
            }

            return m_form;
        }
    }

    /// <summary>
    /// Gets the <see cref="PdfBookmarkCollection">bookmarks</see> of this document.
    /// </summary>
    /// <value></value>
    /// <remarks></remarks>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (m_bookmarks == null)
            {
                if (Catalog.ContainsKey("Outlines"))
                {
                    PdfDictionary dict = PdfParser.Dereference(Catalog.GetValue("Outlines")) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(dict, CrossTable);
                    m_bookmarks.Initialize();
                }
                else
                {
                    m_bookmarks = new PdfBookmarkCollection();
                }
            }
            return m_bookmarks;
        }
    }

    /// <summary>
    /// Gets the PDF conformance level of the document.
    /// </summary>
    /// <value></value>
    /// <remarks></remarks>
    public override PdfConformanceLevel Conformance
    {
        get
        {
            int num;
            string pdfConformance;
            string conformance;
            PdfDictionary dictOutputIntent;
            PdfArray outputIntents;
            PdfNameObject intentType;
            PdfString conformanceValue;
            bool isFindPDFAAID;
            XmlElement xmpMeta;
            XmlAttribute pdfaConformanceAttr, descriptionAboutAttr;

            if (m_conformance != PdfConformanceLevel.None)
            {
                return m_conformance;
            }

            outputIntents = Catalog.GetValue("OutputIntents") as PdfArray;
            if (outputIntents != null)
            {
                for (num = 0; num < outputIntents.Count; num++)
                {
                    dictOutputIntent = outputIntents.GetItem(num) as PdfDictionary;
                    if (dictOutputIntent == null)
                    {
                        continue;
                    }
                    intentType = dictOutputIntent.GetValue("S") as PdfNameObject;
                    if (intentType.Value == "GTS_PDFA1")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (intentType.Value == "" && DocumentInformation.Dictionary.ContainsKey("GTS_PDFXConformance"))
                    {
                        conformanceValue = DocumentInformation.Dictionary.GetValue("GTS_PDFXConformance") as PdfString;
                        if (conformanceValue.Value == "")
                        {
                            m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            if (outputIntents != null && m_conformance != PdfConformanceLevel.Pdf_A1B)
            {
                return m_conformance;
            }

            pdfConformance = "pdfaid:conformance";
            conformance = "pdfaid:part";
            xmpMeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
            isFindPDFAAID = false;
            foreach (XmlNode rdfMeta in xmpMeta.ChildNodes)
            {
                foreach (XmlNode descriptionMeta in rdfMeta.ChildNodes)
                {
                    pdfaConformanceAttr = descriptionMeta.Attributes[pdfConformance];
                    descriptionAboutAttr = descriptionMeta.Attributes[conformance];

                    if (pdfaConformanceAttr != null && descriptionAboutAttr != null
                        && pdfaConformanceAttr.Value == "B" && descriptionAboutAttr.Value == "1")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        isFindPDFAAID = true;
                        break;
                    }
                    if (descriptionMeta.InnerXml.Contains("pdfaid")
                        && descriptionMeta[pdfConformance].InnerText == "B"
                        && descriptionMeta[conformance].InnerText == "1")
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        isFindPDFAAID = true;
                        break;
                    }
                }

                if (isFindPDFAAID)
                {
                    break;
                }
            }

            if (!isFindPDFAAID)
            {
                m_conformance = PdfConformanceLevel.None;
            }

            return m_conformance;
        }
    }

    /// <overload>
    /// Initializes a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// </overload>
    /// <summary>
    ///  Initializes a new instance of the <see cref="LoadedPdfDocument"/> class.
    ///  Open a PDF file from the physical path name.
    /// </summary>
    /// <param name="FileName">The physical name of the PDF document.</param>
    public LoadedPdfDocument(String FileName)
        : this(OpenFile(FileName))
    {
        m_isLoadedFromFile = true;
        m_fileName = FileName;
    }

    /// <summary>
    ///  Initializes a new instance of the <see cref="LoadedPdfDocument"/> class.
    ///  Open a PDF file from the physical path name and the open password.
    /// </summary>
    /// <param name="FileName">The physical name of the PDF document.</param>
    /// <param name="openPassword">The password of the PDF document to be opened.</param>
    public LoadedPdfDocument(String FileName, String openPassword)
        : this(OpenFile(FileName), openPassword)
    {
        m_isLoadedFromFile = true;
        DocumentName = openPassword;
        m_fileName = FileName;
    }

    /// <summary>
    ///  Initializes a new instance of the <see cref="LoadedPdfDocument"/> class.
    ///  Open a PDF file from the byte array.
    /// </summary>
    /// <param name="arrPdfBytes">A PDF document in as an array of bytes.</param>
    public LoadedPdfDocument(byte[] arrPdfBytes)
        : this(OpenFile(arrPdfBytes))
    {
        m_isLoadedFromFile = true;
    }

    /// <summary>
    ///  Initializes a new instance of the <see cref="LoadedPdfDocument"/> class.
    ///  Open a PDF file from the byte array and the open password.
    /// </summary>
    /// <param name="arrPdfBytes">A PDF document in as an array of bytes.</param>
    /// <param name="openPassword">The password of the PDF document to be opened.</param>
    public LoadedPdfDocument(byte[] arrPdfBytes, String openPassword)
        : this(OpenFile(arrPdfBytes), openPassword)
    {
        DocumentName = openPassword;
        m_isLoadedFromFile = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// Open a PDF file from the input stream.
    /// </summary>
    /// <param name="stramPdf">stream of a PDF document.</param>
    public LoadedPdfDocument(Stream stramPdf)
    {
        m_restOfData = new MemoryStream();
        if (stramPdf == null)
            throw new ArgumentNullException("Pdf");
        Stream stream = RemoveTrailingZeros(stramPdf);
        Open(stream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadedPdfDocument"/> class.
    /// Open a PDF file from the input stream and open password.
    /// </summary>
    /// <param name="stramPdf">stream of a PDF document.</param>
    /// <param name="openPassword">The password of the PDF document to be opened.</param>
    public LoadedPdfDocument(Stream stramPdf, string openPassword)
    {
        m_restOfData = new MemoryStream();
        if (stramPdf == null)
            throw new ArgumentNullException("Pdf");
        if (openPassword == null)
            throw new ArgumentNullException("Pdf");
        m_openPassword = openPassword;
        Open(stramPdf);
    }

    /// <summary>
    /// Releases the resources of this document when it is collected.
    /// </summary>
    ~LoadedPdfDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Creates the stream of an opened pdf file.
    /// </summary>
    /// <param name="FileName">the name of the file.</param>
    /// <returns>a stream of the opened pdf file.</returns>
    private static Stream OpenFile(String FileName)
    {
        if (FileName == null)
        {
            throw new ArgumentNullException(PdfDocumentException.ExceptionSource[5]);
        }
        else
        {
            if (File.Exists(FileName))
            {
                FileInfo fi = new FileInfo(FileName);
                bool isReadOnly = (((fi.Attributes & FileAttributes.ReadOnly) > 0));
                if (!isReadOnly)
                {
                    try
                    {
                        return fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                    }
                    catch (IOException)
                    {
                        return fi.OpenRead();
                    }
                }
                else
                {
                    return fi.OpenRead();
                }
            }
            throw new ArgumentException(PdfDocumentException.ExceptionSource[5], PdfDocumentException.ExceptionSource[5]);
        }
    }

    /// <summary>
    /// Creates a memory stream of an opened pdf from a byte array.
    /// </summary>
    /// <param name="arrPdfBytes">an array of bytes that stores a PDF document</param>
    /// <returns>a <see cref="Stream"/> value</returns>
    private static Stream OpenFile(byte[] arrPdfBytes)
    {
        if (arrPdfBytes == null)
        {
            throw new ArgumentNullException(PdfDocumentException.ExceptionSource[11]);
        }
        Stream stream = new MemoryStream(arrPdfBytes);
        return stream;
    }

    /// <summary>
    /// Creates a new <see cref="PdfForm"/> for this pdf document.
    /// </summary>
    public void CreateFormWidget()
    {
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetItem(_DictionaryProperties.AcroForm, new PdfReference(m_form));
            Catalog.RegisterWrapper(m_form);
        }
    }

    /// <summary>
    /// Creates a new <see cref="PdfAttachmentCollection"/> for this pdf document.
    /// </summary>
    /// <returns>the created PdfAttachmentCollection</returns>
    public PdfAttachmentCollection ResetAttachments()
    {
        m_attachments = new PdfAttachmentCollection();
        Catalog.ObtainNamesDictionary();
        Catalog.Names.ModifyEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Creates a new <see cref="PdfBookmarkCollection"/> for this pdf document.
    /// </summary>
    /// <returns>the created PdfBookmarkCollection</returns>
    public PdfBookmarkCollection ResetBookmarks()
    {
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem("Outlines", new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// Saves this document to a <see cref="Stream"/>.
    /// </summary>
    public override void Save(Stream stream)
    {
        PdfParser originalCrossTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            Modify();

            // Append only the changes when security and file structure allow it.
            if (Security.Enabled == m_isEncrypted
                && !(m_isEncrypted && Security.Encryptor.Changed)
                && FileStructure.IncrementalUpdate)
            {
                CopyOriginal(writer);
                SaveDocument(writer);
                return;
            }

            originalCrossTable = CrossTable;
            base.CrossTable = new PdfParser(originalCrossTable.Stream, originalCrossTable.EncryptDictionary);
            CrossTable.Document = this;
            try
            {
                SaveDocument(writer);
            }
            finally
            {
                base.CrossTable = originalCrossTable;
            }
        }
    }

    /// <summary>
    /// Adds a collection of fields to the form of this document.
    /// </summary>
    /// <param name="PDFDocument">the document in which the operation will be done.</param>
    /// <param name="UserPage">the page to which the fields belong.</param>
    /// <param name="Fields">the collection of the fields to be inserted.</param>
    internal override void AddFields(PdfDocumentBase PDFDocument, PdfPageBase UserPage, List<PdfField> Fields)
    {
        int i;
        int num;
        PdfField field;

        if (Fields.Count > 0)
        {
            if (this.Form == null)
            {
                this.CreateFormWidget();
            }

            for (i = 0, num = Fields.Count; i < num; i++)
            {
                field = (PdfField)Fields[i];

                this.Form.Fields.Add(field, UserPage);
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase PDFDocument, PdfPageBase UserPage, List<PdfArray> list)
    {
        PdfPageBase page = Pages.ClonePage(PDFDocument, UserPage, list);
        return page;
    }

    /// <summary>
    /// Gets the document information of PDF.
    /// </summary>
    /// <value></value>
    /// <remarks></remarks>
    public override PdfDocumentInformation DocumentInfo
    {
        get
        {
            if (m_info == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary info = PdfParser.Dereference(trailer.GetValue("")) as PdfDictionary;

                if (info == null)
                {
                    m_info = base.DocumentInformation;
                }
                else
                {
                    m_info = new PdfDocumentInformation(info, Catalog);
                }

            }
            return m_info;
        }
    }

    /// <summary>
    /// Gets the <see cref="PdfForm">form</see> for this document, creating it when missing.
    /// </summary>
    /// <value></value>
    /// <remarks></remarks>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            CreateFormWidget();
        }
        return Form;
    }

    #region IDisposable Members
    /// <summary>
    /// Closes the PDF document and releases all resources.
    /// </summary>
    public override void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    #endregion


    #region Private Methods

    /// <summary>
    /// Releases the resources used by this document once.
    ///</summary>
    ///<param name="disposing">If this is called by a user's code, it is true; otherwise, it is called by runtime.</param>
    private void Dispose(bool disposing)
    {
        if (!isClosed)
        {
            isClosed = true;
            if (m_isLoadedFromFile)
            {
                m_stream.Close();
            }
            m_stream = null;
            m_form = null;
            MPages = null;
            m_bookmarks = null;
        }
    }

    /// <summary>
    ///  Closes the document and its stream.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Writes the page number entries of every page tree node into the catalog.
    /// </summary>
    internal void BuildPageDestinations()
    {
        PdfDictionary pnCollection;
        PdfArray pnCollections;
        IPdfPrimitive pagesReference;
        PdfDictionary pages;
        PdfArray kids;
        int pageIndex;
        int i;
        PdfPageNumber ppn;
        PdfReference kidReference;
        PdfDictionary kid;
        PdfArray kidPages;

        pnCollection = Catalog.GetValue("Nums") as PdfDictionary;
        if (pnCollection == null)
        {
            pnCollection = new PdfDictionary();
            Catalog.SetProperty("Nums", pnCollection);
        }
        pnCollections = new PdfArray();
        pnCollection.SetProperty("Nums", pnCollections);
        pagesReference = Catalog.GetValue("Pages");
        pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        kids = pages.GetValue("Kids") as PdfArray;
        pageIndex = 0;
        for (i = 0; i < kids.Count; i++)
        {
            ppn = m_pageNumberlist[i];
            if (ppn == null)
            {
                ppn = new PdfPageNumber();
            }
            pnCollections.Add(new PdfInteger(pageIndex));
            kidReference = kids.GetItem(i) as PdfReference;
            kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            kidPages = kid.GetValue("Kids") as PdfArray;
            pageIndex += kidPages.Count;
            pnCollections.Add(((PdfObjectWrapper)ppn).GetElement());
        }
    }

    /// <summary>
    /// Gets a value indicating whether the document is encrypted.
    /// </summary>
    internal override bool WasEncrypted
    {
        get
        {
            return m_isEncrypted;
        }
    }

    /// <summary>
    /// Open a PDF File
    /// </summary>
    /// <param name="stream">PDF file stream</param>
    private void Open(Stream stream)
    {
        PdfObjectCollection objects;
        PdfParser crossTable;
        if (!stream.CanRead)
        {
            throw new ArgumentException(PdfDocumentException.ExceptionSource[18], PdfDocumentException.ExceptionSource[18]);
        }
        else
        {
            if (!stream.CanSeek)
            {
                throw new ArgumentException(PdfDocumentException.ExceptionSource[13], PdfDocumentException.ExceptionSource[13]);
            }
            else
            {
                m_stream = stream;
                objects = new PdfObjectCollection();
                base.PdfObjects = objects;
                m_sections = new PdfSectionCollection(this);
                crossTable = new PdfParser(stream);
                crossTable.Document = this;
                base.CrossTable = crossTable;

                m_isEncrypted = CheckEncryption();

                base.Catalog = GetCatalog();

                ReadMetaData();

                GetFileVersion();

                GetTaggedPdf();
            }
        }
    }

    /// <summary>
    /// Reads whether the document is tagged.
    /// </summary>
    private void GetTaggedPdf()
    {
        PdfDictionary markInfo = CrossTable.RootDictionary.GetValue("MarkInfo") as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey("Marked"))
        {
            PdfBoolean mark = markInfo.GetValue("Marked") as PdfBoolean;
            FileStructure.TaggedPdf = mark.Value;
        }
    }

    /// <summary>
    /// Gets the file version.
    /// </summary>
    private void GetFileVersion()
    {
        string fileHeader;
        string version;
        Int32 keyIndex;
        PdfTokenReader reader;

        reader = new PdfTokenReader(m_stream);
        reader.SetPosition(0);
        fileHeader = reader.GetNextToken();

        if (!fileHeader.StartsWith(PdfDocumentKeyWord.ClsPdfA))
        {
            return;
        }
        version = reader.GetNextToken();
        if (version == null)
        {
            return;
        }

        if (VersionLookup.hshStand == null)
        {
            Dictionary<String, Int32> hshStand = new Dictionary<String, Int32>(7);
            hshStand.Add("1.0", 0);
            hshStand.Add("1.1", 1);
            hshStand.Add("1.2", 2);
            hshStand.Add("1.3", 3);
            hshStand.Add("1.4", 4);
            hshStand.Add("1.5", 5);
            hshStand.Add("1.6", 6);

            VersionLookup.hshStand = hshStand;
        }

        if (!VersionLookup.hshStand.TryGetValue(version, out keyIndex))
        {
            return;
        }

        switch (keyIndex)
        {
            case 0:
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case 1:
                FileStructure.Version = PdfVersion.Version1_0;
                break;
            case 2:
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case 3:
                FileStructure.Version = PdfVersion.Version1_2;
                FileStructure.IncrementalUpdate = false;
                break;
            case 4:
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case 5:
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case 6:
                FileStructure.Version = PdfVersion.Version1_6;
                break;
        }
    }

    /// <summary>
    /// Creates the catalog of the pdf file.
    /// </summary>
    /// <returns>catalog dictionary</returns>
    private PdfCatalog GetCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.RootDictionary);
        PdfObjects.Register(CrossTable.RootDictionary, catalog);
        CheckCatalogChanges(catalog);
        return catalog;
    }

    /// <summary>
    /// Marks the document as modified when the catalog holds entries that need rewriting.
    /// </summary>
    /// <param name="catalog">catalog dictionary</param>
    private void CheckCatalogChanges(PdfDictionary catalog)
    {
        PdfReference reference;
        PdfDictionary referenced;
        PdfDictionary nested;

        if (!catalog.ContainsKey(""))
        {
            return;
        }

        if (catalog.GetValue("") is PdfReference)
        {
            reference = catalog.GetValue("") as PdfReference;
            referenced = reference.Object as PdfDictionary;
            if (referenced != null && referenced.ContainsKey(""))
            {
                Modified = true;
                return;
            }
            if (referenced != null && referenced.ContainsKey(""))
            {
                Modified = true;
            }
            return;
        }

        if (catalog.GetValue("") is PdfDictionary)
        {
            nested = catalog.GetValue("") as PdfDictionary;
            if (nested.ContainsKey(""))
            {
                Modified = true;
                return;
            }
            if (nested.ContainsKey(""))
            {
                Modified = true;
            }
        }
    }

    /// <summary>
    /// Checks the encryption of the document and opens it with the password.
    /// </summary>
    /// <returns>encryption flag</returns>
    private bool CheckEncryption()
    {
        bool isEncrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
        bool encryptionEnabled = true;

        if (encryptDictionary != null && encryptDictionary.ContainsKey(""))
        {
            encryptionEnabled = (encryptDictionary.GetValue("") as PdfBoolean).Value;
        }

        if (encryptDictionary != null && encryptionEnabled)
        {
            if (m_openPassword == null)
            {
                m_openPassword = string.Empty;
            }

            IPdfPrimitive primitive = trailer.GetValue("");
            if (primitive == null)
            {
                throw new PdfDocumentException(PdfDocumentException.ExceptionSource[3]);
            }

            PdfArray idArray = primitive as PdfArray;
            PdfString documentId = idArray.GetItem(0) as PdfString;
            isEncrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            encryptor.ReadDictionary(encryptDictionary);
            if (!encryptor.CheckPassword(m_openPassword, documentId))
            {
                this.Close(true);
                throw new PdfDocumentException(PdfDocumentException.ExceptionSource[3]);
            }

            encryptDictionary.Encrypt = false;
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.Security = security;
            CrossTable.Encryptor = encryptor;
        }

        return isEncrypted;
    }

    /// <summary>
    /// Reads the document information and, for encrypted documents, updates it from the XMP metadata.
    /// </summary>
    private void ReadMetaData()
    {
        PdfDictionary info = null;
        XmpMetadata xmp;
        IPdfPrimitive infoReference = CrossTable.Trailer.GetValue("");

        if (infoReference != null)
        {
            info = PdfParser.Dereference(new PdfReference(infoReference)) as PdfDictionary;
        }

        if (info != null && m_isEncrypted && Catalog.Metadata != null)
        {
            xmp = Catalog.Metadata;

            if (info.ContainsKey("") && xmp.PDFSchema != null
                && xmp.PDFSchema.Producer != string.Empty
                && xmp.PDFSchema.Producer != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(xmp.PDFSchema.Producer));
            }

            if (info.ContainsKey("") && xmp.DublinCoreSchema.Creator.Items != null
                && xmp.DublinCoreSchema.Creator.Items[0] != string.Empty
                && xmp.DublinCoreSchema.Creator.Items[0] != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(xmp.DublinCoreSchema.Creator.Items[0]));
            }

            if (info.ContainsKey("") && xmp.DublinCoreSchema != null
                && xmp.DublinCoreSchema.Title.DefaultText != string.Empty
                && xmp.DublinCoreSchema.Title.DefaultText != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(xmp.DublinCoreSchema.Title.DefaultText));
            }

            if (info.ContainsKey("") && xmp.BasicSchema != null
                && xmp.BasicSchema.CreatorTool != string.Empty
                && xmp.BasicSchema.CreatorTool != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(xmp.BasicSchema.CreatorTool));
            }

            if (info.ContainsKey("") && xmp.BasicSchema != null
                && xmp.BasicSchema.CreateDate.ToString() != string.Empty
                && xmp.BasicSchema.CreateDate.ToString() != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(xmp.BasicSchema.CreateDate.ToString("")));
            }

            if (info.ContainsKey("") && xmp.BasicSchema != null
                && xmp.BasicSchema.ModifyDate.ToString() != string.Empty
                && xmp.BasicSchema.ModifyDate.ToString() != (info.GetValue("") as PdfString).Value)
            {
                info.SetProperty("", new PdfString(xmp.BasicSchema.ModifyDate.ToString("")));
            }
        }

        if (info != null)
        {
            m_info = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Register(info, ((PdfObjectWrapper)m_info).GetElement());
        }
    }

    /// <summary>
    /// Gets the AcroForm dictionary of the catalog.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary acroForm = PdfParser.Dereference(catalog.GetValue(_DictionaryProperties.AcroForm)) as PdfDictionary;
        return acroForm;
    }

    /// <summary>
    /// Gets the names dictionary of the catalog.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary names = PdfParser.Dereference(catalog.GetValue(_DictionaryProperties.Names)) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// Writes the objects of the document.
    /// </summary>
    /// <param name="writer">PdfWriter object.</param>
    private void SaveDocument(PdfWriter writer)
    {
        writer.Document = this;
        if (m_hasDocumentPageNumber)
        {
            this.BuildPageDestinations();
        }
        CrossTable.Save(writer);
        PdfCrossReference crossReference = new PdfCrossReference(writer);
        base.CrossReference = crossReference;
    }

    /// <summary>
    /// Copies the original file data to the writer.
    /// </summary>
    /// <param name="writer">PdfWriter object.</param>
    private void CopyOriginal(PdfWriter writer)
    {
        long length = m_stream.Length;
        byte[] data = new byte[length];
        m_stream.Position = 0;
        m_stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Copies the stream without the zero bytes at its end and disposes the original stream.
    /// </summary>
    private Stream RemoveTrailingZeros(Stream stream)
    {
        byte[] data = new byte[stream.Length];

        stream.Position = 0;

        stream.Read(data, 0, data.Length);

        int position = data.Length - 1;

        while (data[position] == 0)
        {
            position--;
        }

        byte[] data1 = new byte[position + 1];

        Array.Copy(data, data1, position + 1);


        MemoryStream tempStream = new MemoryStream();

        tempStream.Write(data1, 0, data1.Length);

        stream.Dispose();

        return tempStream;

    }

    #endregion

}
