/*
 * Loads a PDF from a path, byte array or stream into an in-memory copy with trailing zero bytes
 * removed. It then reads the cross-reference table, decryption settings, catalog, document
 * information and file version, in that order. Forms, bookmarks, attachments and document
 * information are built lazily on first access and attached to the catalog so that they are
 * written on save. Signature checks read the signed byte ranges straight from the kept source
 * copy. Saving either rewrites the whole document through a temporary cross table, or copies the
 * source bytes and appends the changes, depending on security, version and the incremental-update
 * setting.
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
/// The document object of a PDF file. 
/// </summary>
class PdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set only by the stream-and-password constructor; OpenEncryption turns a null value into an
    /// empty password before checking it.
    /// </summary>
    private string m_password;
    /// <summary>
    /// In-memory copy made by TrimTrailingZeros. Signature byte ranges, file-version detection,
    /// incremental saves and SaveToFile all read it, so it has to stay open until Dispose.
    /// </summary>
    private Stream m_sourceStream;
    private bool m_isEncrypted;
    private PdfFormWidget m_form;
    /// <summary>
    /// Guards LoadFormFromAnnotations so the page annotation scan runs at most once, even when it
    /// finds no fields and Form stays null.
    /// </summary>
    private bool m_formFieldsLoaded;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, Dispose closes m_sourceStream. Every public constructor sets it except the
    /// stream-and-password one.
    /// </summary>
    private bool m_dctFastOpen;
    private bool m_disposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Scratch stream created by every constructor; SaveToFile saves the document into it before
    /// writing the source copy.
    /// </summary>
    private MemoryStream m_szOutputPath;
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_title;
    private PdfPageNumber m_pageNumber;
    private PdfPageNumberCollection m_pageNumberCollection;
    /// <summary>
    /// Set by the PageNumber setter; SaveDocument rebuilds the page label entries only when this is
    /// true.
    /// </summary>
    private bool flag;
    private bool m_bflag;
    private string _fileName;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Backs IsIncremental; when true and the catalog has no form, Form creates and registers an
    /// empty one.
    /// </summary>
    private bool turnMode;
    private PdfDocumentHelper m_documentHelper;

    internal bool IsRepaired
    {
        get { return m_bflag; }
        set { m_bflag = value; }
    }

    /// <summary>
    /// Gets or sets the page number items used in the PDF file.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get { return m_pageNumber; }
        set 
        {
            // Each assignment appends to the collection rather than replacing an entry;
            // BuildPageNumbers later reads entries by page-tree child index.
            if (m_pageNumberCollection == null)
            {
                m_pageNumberCollection = new PdfPageNumberCollection();
            }
            flag = true;
            m_pageNumberCollection.Add(value); 

        }
    }

    internal string Title
    {
        get { return m_title; }
        set { m_title = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Wraps the catalog's embedded-files dictionary when present. Otherwise
            // CreateAttachments builds an empty collection and registers it, so after the first
            // call this getter never returns null.
            if (m_attachments == null)
            {
                PdfDictionary embeddedFiles = GetEmbeddedFilesDictionary();
                if (embeddedFiles != null)
                {
                    m_attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                    Catalog.Attach(m_attachments);
                }
                else
                {
                    CreateAttachments();
                }
            }

            return m_attachments;
        }
    }

    /// <summary>
    /// Set the PdfColorspace. RGB,GrayScale or CMYK
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get 
        {
            // Any stored value other than GrayScale or CMYK reads back as RGB. The setter applies
            // the same rule, so assigning any other member stores RGB.
            if (this.m_colorSpace == PdfColorSpace.GrayScale || this.m_colorSpace == PdfColorSpace.CMYK)
                return this.m_colorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set 
        {
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                this.m_colorSpace = value;
            }
            else
            {
                this.m_colorSpace = PdfColorSpace.RGB; 
            }
        }
    }

    public bool IsIncremental
    {
        get { return turnMode; }
        set { turnMode = value; }
    }

    /// <summary>
    /// Get the PdfForm of the document.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // Tries three sources in order: the catalog's form dictionary, then a new empty form
            // when IsIncremental is set, then a one-time scan of page annotations. A non-null
            // result is cached; a null result is looked up again on each access, but the
            // annotation scan is not repeated.
            if (m_form == null)
            {
                PdfDictionary acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    m_form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.Attach(m_form);
                    // Makes each page widget gather its terminal annotations right after the form
                    // is wrapped. This is skipped when pages are set to skip annotations.
                    if (!PdfPageBase.SkipAnnotations)
                    {
                        for (int page = 0; page < (m_form.CrossTable.GetDocument() as PdfDocument).Pages.Count; page++)
                        {
                            PdfDocument document = m_form.CrossTable.GetDocument() as PdfDocument;
                            if (document.Pages[page] is PdfPageWidget)
                                (document.Pages[page] as PdfPageWidget).GetTerminalAnnotation();
                        }
                    }
                }
                else if (IsIncremental)
                {
                    // The new empty form is referenced from the catalog so that it is written out
                    // with the document.
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty(PdfNamedAction.b("", 0), new PdfReference(m_form));
                    Catalog.Attach(m_form);
                }
                // Runs only when neither earlier source produced a form; the flag is set before
                // the scan so that a scan which finds nothing is not repeated.
                if (m_form == null && !m_formFieldsLoaded)
                {
                    m_formFieldsLoaded = true;
                    LoadFormFromAnnotations();
                }
            }
            return m_form;
        }
    }

    private void LoadFormFromAnnotations()
    {
        // The scratch form only turns annotation dictionaries into fields. The document form is
        // created on the first annotation that yields a field, so a document with no field
        // annotations keeps a null form.
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        if (PdfPageBase.SkipAnnotations)
            return;
        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
                continue;
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                PdfField field = form.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;
                if (m_form == null)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.Attach(m_form);
                }
                // Both the raw annotation and the wrapped field are recorded, keeping
                // TerminalFields and FieldsWidget in step.
                m_form.TerminalFields.Add(annotation);
                m_form.FieldsWidget.Add(field);
            }
        }
    }

    /// <summary>
    /// To get PdfBookmarkCollection object.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When the catalog holds the entry, its dictionary is wrapped and parsed by
            // AnalyzBookmarks. Otherwise CreateBookmarks registers a fresh empty collection, so
            // the getter never returns null.
            if (null == m_bookmarks)
            {
                if (Catalog.ContainsKey(PdfNamedAction.b("", 10)))
                {
                    PdfDictionary baseitem = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.b("", 10))) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(baseitem, CrossTable);
                    m_bookmarks.AnalyzBookmarks();
                }
                else
                {
                    m_bookmarks = CreateBookmarks();
                }
            }

            return m_bookmarks;
        }
    }

    internal PdfDocumentHelper GetDocumentHelper()
    {
        // Created once per document and reused on later calls.
        if (m_documentHelper == null)
        {
            m_documentHelper = new PdfDocumentHelper(this);
        }
        return m_documentHelper;
    }

    /// <summary>
    /// Get/Set the conformance level of the document
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level other than None is cached and returned at once; None causes a fresh scan on
            // every read.
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            // First pass over the dictionaries in a catalog array. One name match sets Pdf_A1B;
            // another match, combined with a matching string in the information dictionary, sets
            // Pdf_X1A2001.
            PdfArray outputIntents = Catalog.GetItem(PdfNamedAction.b("", 6)) as PdfArray;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.GetCount(); index++)
                {
                    PdfDictionary intent = outputIntents.GetItem(index) as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent.GetItem(PdfNamedAction.b("", 6)) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.b("", 6))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == PdfNamedAction.b("", 6)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 6)))
                    {
                        PdfString trapped = DocumentInformation.Dictionary.GetItem(PdfNamedAction.b("", 6)) as PdfString;
                        if (trapped.GetValue() == PdfNamedAction.b("", 6))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When the array exists, any result other than Pdf_A1B is final, including None. A
            // Pdf_A1B found there still has to be confirmed by the XMP scan below, or it is reset
            // to None.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return conformanceLevel;

            string chosen_item = "chosen_item";
            string pdfaid = "pdfaid";
            XmlElement element = DocumentInformation.XmpMetadata.Xmpmeta;
            bool metadataFound = false;
            // Searches the grandchildren of the XMP root. Either attributes pdfaid="1" and
            // chosen_item="B", or child elements with matching text, mark the document Pdf_A1B and
            // end both loops.
            foreach (XmlNode node in element.ChildNodes)
            {
                if (metadataFound)
                    break;
                foreach (XmlNode chosen in node.ChildNodes)
                {
                    XmlAttribute pdfaidAttr = chosen.Attributes[pdfaid];
                    XmlAttribute chosen_itemAttr = chosen.Attributes[chosen_item];
                    if (pdfaidAttr != null && pdfaidAttr.Value == "1" && chosen_itemAttr != null && chosen_itemAttr.Value == "B")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        metadataFound = true;
                        break;
                    }
                    if (chosen.InnerXml.Contains(PdfNamedAction.b("", 6))
                        && chosen[pdfaid] != null && chosen[pdfaid].InnerText == PdfNamedAction.b("", 6)
                        && chosen[chosen_item] != null && chosen[chosen_item].InnerText == PdfNamedAction.b("", 6))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        metadataFound = true;
                        break;
                    }
                }
            }
            if (!metadataFound)
                conformanceLevel = PdfConformanceLevel.None;
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocument"/> class.
    /// </summary>
    /// <param name="fileName">The file path.</param>
    public PdfDocument(string fileName)
        : this(OpenFile(fileName), true)
    {
        // The file stream from OpenFile has already been copied and closed by the chained
        // constructor; this flag lets Dispose close the in-memory copy.
        m_dctFastOpen = true;
        _fileName = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocument"/> class.
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <param name="password">The password.</param>
    public PdfDocument(string fileName, string password)
        : this(OpenFile(fileName), password)
    {
        m_dctFastOpen = true;
        Title = password;
        _fileName = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocument"/> class.
    /// </summary>
    /// <param name="bytes">The bytes.</param>
    public PdfDocument(byte[] bytes)
        : this(OpenBytes(bytes), true)
    {
        m_dctFastOpen = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocument"/> class.
    /// </summary>
    /// <param name="bytes">The bytes.</param>
    /// <param name="password">The Password.</param>
    public PdfDocument(byte[] bytes, string password)
        : this(OpenBytes(bytes), password)
    {
        Title = password;
        m_dctFastOpen = true;
    }

    private PdfDocument(Stream stream, bool isCloseStream)
    {
        // The stream is copied, with trailing zeros removed, before the original is optionally
        // closed, so later reads touch only the copy.
        m_szOutputPath = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        Stream s = this.TrimTrailingZeros(stream);
        if (isCloseStream)
        {
            stream.Close();
        }
        LoadFromStream(s);
    }

    public PdfDocument(Stream content)
    {
        m_szOutputPath = new MemoryStream();
        if (content == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        // The caller's stream is only read here and is left open; the document works on the
        // trimmed copy.
        Stream s = this.TrimTrailingZeros(content);
        LoadFromStream(s);
        m_dctFastOpen = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocument"/> class.
    /// </summary>
    /// <param name="content">The document content.</param>
    /// <param name="password">The password.</param>
    public PdfDocument(Stream content, string password)
    {
        m_szOutputPath = new MemoryStream();

        if (content == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        // Both arguments are required, but an empty string is accepted as a password.
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        m_password = password;
        Stream s = this.TrimTrailingZeros(content);

        LoadFromStream(s);
    }

    ~PdfDocument()
    {
        // The finalizer passes false, so page renderers are not disposed and only the source
        // stream may be released.
        Dispose(false);
    }

    /// <summary>
    /// Rejects null and missing paths, then opens the file for reading while allowing other
    /// readers. If that open throws IOException, or the file is read-only, it falls back to
    /// FileInfo.OpenRead.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        if (!File.Exists(fileName))
        {
            throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
        }
        FileInfo fileInfo = new FileInfo(fileName);
        bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (!readOnly)
        {
            try { return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read); }
            catch (IOException) { return fileInfo.OpenRead(); }
        }
        return fileInfo.OpenRead();
    }

    private static Stream OpenBytes(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        // The array is wrapped as a stream; TrimTrailingZeros then makes the working copy.
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Requires a writable source copy. With incremental updates on, the new sections are appended
    /// at the end of the copy; otherwise the whole document is rewritten from position 0 through
    /// Save. If the document came from a path, the copy is then written back to that file.
    /// </summary>
    public void SaveToFile()
    {
        Save(m_szOutputPath);
        if (!m_sourceStream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 14));
        using (PdfWriter writer = new PdfWriter(m_sourceStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.Seek(writer.GetLength());
                SaveDocument(writer);
            }
            else
            {
                writer.Seek(0L);
                Save(m_sourceStream);
            }
            if (!string.IsNullOrEmpty(_fileName))
            {
                using (FileStream fileStream = new FileStream(_fileName, FileMode.Open, FileAccess.Write))
                {
                    // The int cast limits this write-back to sources shorter than int.MaxValue
                    // bytes.
                    int length = (int)m_sourceStream.Length;
                    m_sourceStream.Position = 0L;
                    byte[] data = new byte[length];
                    m_sourceStream.Read(data, 0, length);
                    fileStream.Write(data, 0, length);
                    fileStream.Flush();
                }
            }
        }
    }

    public void CreateForm()
    {
        // Does nothing when a form already exists; otherwise it registers a new empty form in the
        // catalog by reference.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.b("", 10), new PdfReference(m_form));
            Catalog.Attach(m_form);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // Differs from IsSignatureValid only in passing false for the certificate check.
        return CheckSignature(signatureName, false);
    }

    internal bool IsSignatureValid(string signatureName)
    {
        return CheckSignature(signatureName, true);
    }

    /// <summary>
    /// Rejects a null or empty name and a form without fields, and throws when no signature field
    /// carries the name. The verification outcome comes from PdfSignatureHelper over bytes read
    /// from the source copy.
    /// </summary>
    internal bool CheckSignature(string signatureName, bool checkCertificate)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 13));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 13));
        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 13), signatureName));
        PdfDictionary fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            // The signature value may be stored directly or by reference; both are resolved to a
            // dictionary, and a missing one gives false instead of an exception.
            if (fieldDictionary.GetItem(PdfNamedAction.b("", 13)) is PdfReference)
                signature = (fieldDictionary.GetItem(PdfNamedAction.b("", 13)) as PdfReference).GetObject() as PdfDictionary;
            else
                signature = fieldDictionary.GetItem(PdfNamedAction.b("", 13)) as PdfDictionary;

            if (signature == null)
            {
                result = false;
            }
            else
            {
                // The byte range array is read under one key with a second key as fallback;
                // ReadByteRange then pulls those bytes from the source copy.
                PdfArray byteRange = signature.GetItem(PdfNamedAction.b("", 13)) as PdfArray;
                if (byteRange == null)
                    byteRange = signature.GetItem(PdfNamedAction.b("", 13)) as PdfArray;
                byte[] signedData = ReadByteRange(byteRange);
                PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
                PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
                // When the following signature field carries a name different from the requested
                // one, its own byte range is read and verified instead. If that field has no
                // range, this signature's bytes are used.
                if (nextDictionary != null
                    && nextDictionary.GetItem(PdfNamedAction.b("", 13)) != null
                    && (nextDictionary.GetItem(PdfNamedAction.b("", 13)) as PdfString).GetValue() != signatureName)
                {
                    PdfArray nextRange = nextDictionary.GetItem(PdfNamedAction.b("", 13)) as PdfArray;
                    if (nextRange == null)
                        nextRange = nextDictionary.GetItem(PdfNamedAction.b("", 13)) as PdfArray;
                    if (nextRange == null)
                    {
                        result = PdfSignatureHelper.Create(signature, checkCertificate).Verify(signedData);
                    }
                    else
                    {
                        byte[] nextData = ReadByteRange(nextRange);
                        result = PdfSignatureHelper.Create(signature, checkCertificate).Verify(nextData);
                    }
                }
                else
                {
                    result = PdfSignatureHelper.Create(signature, checkCertificate).Verify(signedData);
                }
            }
        }
        catch (Exception)
        {
            // Any failure, including an out-of-range byte range, surfaces as ArgumentException
            // with the signature name formatted into the message.
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 13), signatureName));
        }
        return result;
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        // Matches either the parsed Signature's name or a name string in the field dictionary, and
        // returns the first match in field order, or null.
        PdfSignatureFieldWidget field = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;
            if (dictionary != null
                && dictionary.GetItem(PdfNamedAction.b("", 11)) != null
                && (dictionary.GetItem(PdfNamedAction.b("", 11)) as PdfString).GetValue() == signatureName)
                return field;
        }
        return null;
    }

    internal bool HasSignatures()
    {
        // Returns true as soon as a signature field has, inside an array entry, a dictionary whose
        // string entry equals a fixed value. Otherwise it is true only when a catalog dictionary
        // exists and holds a particular key.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 11));
        PdfSignatureFieldWidget field = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 11)))
                continue;
            PdfArray references = PdfCrossTable.Dereference(dictionary.GetItem(PdfNamedAction.b("", 11))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 11))
                    && (PdfCrossTable.Dereference(reference.GetItem(PdfNamedAction.b("", 11))) as PdfString).GetValue() == PdfNamedAction.b("", 11))
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.b("", 11))) as PdfDictionary;
        if (permissions == null)
            return false;
        if (!permissions.ContainsKey(PdfNamedAction.b("", 11)))
            return false;
        return true;
    }

    internal void RemoveSignatures()
    {
        // Removes from the form each signature field whose array entry holds a dictionary with a
        // matching string. It then deletes one key from a catalog dictionary when that key is
        // present.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 8));
        PdfSignatureFieldWidget field = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.b("", 8)))
                continue;
            PdfArray references = PdfCrossTable.Dereference(dictionary.GetItem(PdfNamedAction.b("", 8))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 8))
                    && (PdfCrossTable.Dereference(reference.GetItem(PdfNamedAction.b("", 8))) as PdfString).GetValue() == PdfNamedAction.b("", 8))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.b("", 8))) as PdfDictionary;
        if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 8)))
            permissions.Remove(PdfNamedAction.b("", 8));
    }

    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        // Returns the field that follows the match, which is null when that field is not a
        // signature field, or the match itself when it is last. Without a match it returns the
        // last field's cast. For example, with fields [S1, text, S2], asking for S1 gives null.
        PdfSignatureFieldWidget field = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            bool found = dictionary != null
                && dictionary.GetItem(PdfNamedAction.b("", 17)) != null
                && (dictionary.GetItem(PdfNamedAction.b("", 17)) as PdfString).GetValue() == signatureName;
            if (!found)
            {
                if (field.Signature == null || field.Signature.SignatureName != signatureName)
                    continue;
            }
            if (index != form.FieldsWidget.Count - 1)
                return form.FieldsWidget[index + 1] as PdfSignatureFieldWidget;
            return field;
        }
        return field;
    }

    internal byte[] GetSignatureContents(string signatureName)
    {
        // Scans for the first field matched by dictionary name or parsed Signature name. A null
        // contents object gives null, and an exception while reading moves on to the next field,
        // so null also means nothing readable was found.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 1));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 1));
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            bool named = dictionary != null
                && dictionary.GetItem(PdfNamedAction.b("", 1)) != null
                && (dictionary.GetItem(PdfNamedAction.b("", 1)) as PdfString).GetValue() == signatureName;
            if (!named && (field.Signature == null || field.Signature.SignatureName != signatureName))
                continue;
            try
            {
                PdfDictionary signature;
                if (dictionary.GetItem(PdfNamedAction.b("", 1)) is PdfReference)
                    signature = (dictionary.GetItem(PdfNamedAction.b("", 1)) as PdfReference).GetObject() as PdfDictionary;
                else
                    signature = dictionary.GetItem(PdfNamedAction.b("", 1)) as PdfDictionary;
                IPdfPrimitive contents = signature.GetItem(PdfNamedAction.b("", 1));
                if (contents is PdfNullObject)
                    return null;
                return PdfSignatureHelper.Create(signature).GetContents();
            }
            catch
            {
            }
        }
        return null;
    }

    internal byte[] GetSignatureData(string signatureName)
    {
        // Matches only by the name string in the field dictionary and returns the raw bytes of one
        // string in the signature dictionary. Unlike GetSignatureContents, a read failure throws
        // ArgumentException.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.b("", 0));
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 0));
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null
                || dictionary.GetItem(PdfNamedAction.b("", 0)) == null
                || (dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfString).GetValue() != signatureName)
                continue;
            try
            {
                PdfDictionary signature;
                if (dictionary.GetItem(PdfNamedAction.b("", 0)) is PdfReference)
                    signature = (dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfReference).GetObject() as PdfDictionary;
                else
                    signature = dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfDictionary;
                return (signature.GetItem(PdfNamedAction.b("", 0)) as PdfString).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 0), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Treats the array as (start, count) pairs over the source copy. For [0, 100, 300, 50] and a
    /// 400-byte source, both pairs pass validation and the buffer is 150 bytes long.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long sourceLength = m_sourceStream.Length;
        long total = 0;
        // This validation pass runs before anything is allocated; an odd trailing element is
        // ignored by the integer division.
        for (int index = 0; index < byteRange.GetCount() / 2; index++)
        {
            long start = (byteRange.GetItem(2 * index) as PdfNumber).GetIntValue();
            long count = (byteRange.GetItem(2 * index + 1) as PdfNumber).GetIntValue();
            if (start < 0 || count < 0 || start + count > sourceLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += count;
            // The running total is capped by both the source length and int.MaxValue, because the
            // result is a single byte array.
            if (total > sourceLength || total > int.MaxValue)
                throw new ArgumentOutOfRangeException("byteRange");
        }
        int length = (int)total;
        byte[] data = new byte[length];
        length = 0;
        for (int index = 0; index < byteRange.GetCount() / 2; index++)
        {
            // The second pass reads each validated pair from the source copy through
            // ReadFromSource.
            ReadFromSource(data, (byteRange.GetItem(2 * index) as PdfNumber).GetIntValue(), length, (byteRange.GetItem(2 * index + 1) as PdfNumber).GetIntValue());
            length = (byteRange.GetItem(2 * index + 1) as PdfNumber).GetIntValue();
        }
        return data;
    }

    private int ReadFromSource(byte[] buffer, int position, int offset, int count)
    {
        // Saves and restores the source position, so other readers of m_sourceStream see no
        // change. The returned count comes from Stream.Read and can be smaller than the requested
        // count.
        long oldPosition = m_sourceStream.Position;
        m_sourceStream.Seek((long)position, SeekOrigin.Begin);
        int read = m_sourceStream.Read(buffer, offset, count);
        m_sourceStream.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any existing collection and registers it as the catalog's embedded files,
        // creating the names dictionary first.
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any existing collection and references the new one from the catalog, so it is
        // written on save.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 8), new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // PrepareSave runs first, so the conditions below see the document's final state.
            PrepareSave();
            // A full rewrite is needed when encryption was switched on or off, the encryptor
            // changed, incremental updates are off, or the target version differs from the one
            // read from the file.
            if (Security.Enabled != m_isEncrypted
                || (m_isEncrypted && Security.Encryptor.HasChanged())
                || !FileStructure.IncrementalUpdate
                || GetFileVersion(false) != FileStructure.Version)
            {
                PdfCrossTable crossTable = CrossTable;
                // A fresh cross table over the same source stream and encrypt dictionary is used
                // for the full write. The finally block restores the original, so the document
                // stays usable after a save or a failed save.
                base.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    SaveDocument(writer);
                }
                finally
                {
                    base.SetCrossTable(crossTable);
                }
            }
            else
            {
                // Incremental path: the original bytes are written first, then SaveDocument
                // appends the changes after them.
                CopySourceTo(writer);
                SaveDocument(writer);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase pd, PdfPageBase pg, List<PdfField> list)
    {
        // A form is created only when there are fields to add; each field is then added against
        // the given page.
        if (list.Count > 0 && Form == null)
        {
            CreateForm();
        }
        for (int index = 0; index < list.Count; ++index)
            Form.Fields.Add(list[index], pg);
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase pd, PdfPageBase pg, List<PdfArray> dtlist)
    {
        return Pages.Clone(pd, pg, dtlist);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (m_documentInformation == null)
            {
                // Built once from the trailer's information dictionary; when that is missing, the
                // base class default is used and cached.
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = PdfCrossTable.Dereference(trailer.GetItem(PdfNamedAction.b("", 12))) as PdfDictionary;
                if (info != null)
                    m_documentInformation = new PdfDocumentInformation(info, Catalog);
                else
                    m_documentInformation = base.DocumentInformation;
            }
            return m_documentInformation;
        }
    }

    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        // CreateForm stores a new form, so the following Form read returns it from the cache
        // instead of null.
        if (form == null)
        {
            CreateForm();
        }
        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Idempotent through m_disposed. Page renderers are disposed only on an explicit Dispose, and
    /// the source copy is closed only when m_dctFastOpen is set; cached references are cleared in
    /// every case.
    /// </summary>
    private void Dispose(bool isDisposing)
    {
        if (m_disposed)
            return;
        m_disposed = true;
        if (isDisposing && Pages.Count > 0)
        {
            for (int index = 0; index < Pages.Count; index++)
            {
                PdfPageBase page = Pages[index];
                var renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
            }
        }
        if (m_dctFastOpen && m_sourceStream != null)
        {
            m_sourceStream.Close();
            m_sourceStream.Dispose();
        }
        m_sourceStream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Close this document.
    /// </summary>
    /// <param name="closeStream">Whether to close stream or not.</param> 
    public override void Close(bool closeStream)
    {
        // Sections are cleared before the base close, and Dispose then releases the source copy
        // and cached objects.
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow: the clone shares the source stream, cross table and cached
        // objects with this document.
        return this.MemberwiseClone();
    }

    internal void BuildPageNumbers()
    {
        // Creates the catalog's label dictionary if absent and gives it a new number array,
        // replacing any previous one.
        PdfDictionary pageLabels = Catalog.GetItem(PdfNamedAction.b("", 5)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetItem(PdfNamedAction.b("", 5), pageLabels);
        }
        PdfArray nums = new PdfArray();
        pageLabels.SetItem(PdfNamedAction.b("", 5), nums);
        IPdfPrimitive pagesEntry = Catalog.GetItem(PdfNamedAction.b("", 5));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetItem(PdfNamedAction.b("", 5)) as PdfArray;
        int pageIndex = 0;
        // Walks the direct children of the page tree root, not individual pages. Each child adds a
        // start index followed by its label, and the index advances by the size of that child's
        // array. With children holding 3 and 2 pages, the array becomes [0, label0, 3, label1].
        for (int index = 0; index < kids.GetCount(); index++)
        {
            PdfPageNumber pageNumber = m_pageNumberCollection[index];
            if (pageNumber == null)
            {
                // A missing entry gets a default page number object, so every child still produces
                // a label.
                pageNumber = new PdfPageNumber();
            }
            nums.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(index) as PdfReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetItem(PdfNamedAction.b("", 5)) as PdfArray;
            pageIndex += kidPages.GetCount();
            nums.Add(((IPdfWrapper)pageNumber).GetElement());
        }
    }

    internal override bool IsEncrypted
    {
        get { return m_isEncrypted; }
    }

    private void LoadFromStream(Stream stream)
    {
        // The stream must be readable and seekable, because signature checks and version detection
        // later seek back into it.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        m_sourceStream = stream;
        PdfMainObjectCollection objects = new PdfMainObjectCollection();
        base.SetObjects(objects);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, this);
        // If the cross-reference table could not be loaded from the file, PdfXrefReader scans the
        // stream and the table is rebuilt from the entries it finds.
        if (!crossTable.GetXrefTable().IsLoaded)
        {
            PdfXrefReader xrefReader = new PdfXrefReader(stream, crossTable.GetXrefTable());
            var entries = xrefReader.Read();
            crossTable.GetXrefTable().Rebuild(entries, crossTable);
        }
        base.SetCrossTable(crossTable);
        // OpenEncryption must run before CreateCatalog and ReadDocumentInformation, because it
        // installs the encryptor on the cross table they read through.
        m_isEncrypted = OpenEncryption();
        base.SetCatalog(CreateCatalog());
        ReadDocumentInformation();
        // Runs after the catalog exists, because GetFileVersion also reads a version entry from
        // it.
        LoadFileVersion();
        CheckTaggedPdf();
    }

    private void CheckTaggedPdf()
    {
        // Copies a boolean from a catalog dictionary into FileStructure.TaggedPdf when the key is
        // present; otherwise the setting is left unchanged.
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetItem(PdfNamedAction.b("", 13)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 13)))
        {
            PdfBoolean marked = markInfo.GetItem(PdfNamedAction.b("", 13)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void LoadFileVersion()
    {
        // The version assignment is bracketed by LoadFile being true, and it passes true so the
        // detected version may also change the structure settings.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetFileVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetFileVersion(bool updateStructure)
    {
        // Version1_5 is the default whenever the header cannot be matched.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(m_sourceStream);
        reader.Seek(0L);
        string header = reader.ReadLine();
        // The catalog's version entry, resolved if stored by reference, is prefixed with the same
        // text the file header uses, so the two can be compared directly.
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 17)))
        {
            IPdfPrimitive versionEntry = Catalog.GetItem(PdfNamedAction.b("", 17));
            if (versionEntry is PdfReference)
                versionEntry = (versionEntry as PdfReference).GetObject();
            catalogVersion = string.Concat(PdfNamedAction.b("", 17), (versionEntry as PdfName).GetValue());
        }
        // Returns the default when the first line lacks the expected prefix or no further line
        // exists.
        if (!header.StartsWith(PdfNamedAction.b("", 17)))
            return version;
        header = reader.ReadLine();
        if (header == null)
            return version;
        // When the catalog supplies a version that sorts after the line read from the file, the
        // catalog value wins; string.Compare makes this a textual comparison.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

        if (header == PdfNamedAction.b("", 17))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", 17))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", 17))
        {
            version = PdfVersion.Version1_2;
            // This is the only branch that turns off incremental updates, and only while loading.
            // Save passes false, so checking the version never changes the setting.
            if (updateStructure)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == PdfNamedAction.b("", 17))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", 17))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", 17))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", 17))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", 17))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        // The raw catalog dictionary is wrapped and replaced in the object collection, so
        // references to it resolve to the wrapper.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            CheckRepaired(dictionary);
        }
        return catalog;
    }

    private void CheckRepaired(PdfDictionary catalog)
    {
        // Two catalog entries, each stored either by reference or directly, are checked for either
        // of two keys; the second check is skipped once IsRepaired is set.
        if (catalog.ContainsKey(PdfNamedAction.b("", 15)))
        {
            if (catalog.GetItem(PdfNamedAction.b("", 15)) is PdfReference)
            {
                PdfDictionary dictionary = (catalog.GetItem(PdfNamedAction.b("", 15)) as PdfReference).GetObject() as PdfDictionary;
                if (dictionary != null
                    && (dictionary.ContainsKey(PdfNamedAction.b("", 15)) || dictionary.ContainsKey(PdfNamedAction.b("", 15))))
                    IsRepaired = true;
            }
            else if (catalog.GetItem(PdfNamedAction.b("", 15)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.GetItem(PdfNamedAction.b("", 15)) as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.b("", 15)) || dictionary.ContainsKey(PdfNamedAction.b("", 15)))
                    IsRepaired = true;
            }
        }
        if (IsRepaired)
            return;
        if (catalog.ContainsKey(PdfNamedAction.b("", 15)))
        {
            if (catalog.GetItem(PdfNamedAction.b("", 15)) is PdfReference)
            {
                PdfDictionary dictionary = (catalog.GetItem(PdfNamedAction.b("", 15)) as PdfReference).GetObject() as PdfDictionary;
                if (dictionary != null
                    && (dictionary.ContainsKey(PdfNamedAction.b("", 15)) || dictionary.ContainsKey(PdfNamedAction.b("", 15))))
                    IsRepaired = true;
            }
            else if (catalog.GetItem(PdfNamedAction.b("", 15)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.GetItem(PdfNamedAction.b("", 15)) as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.b("", 15)) || dictionary.ContainsKey(PdfNamedAction.b("", 15)))
                    IsRepaired = true;
            }
        }
    }

    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        // The information entry may be a reference or a direct object.
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetItem(PdfNamedAction.b("", 1));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                // A direct object is wrapped in a reference and added to the document objects.
                PdfReference reference = new PdfReference(infoEntry);
                info = PdfCrossTable.Dereference(reference) as PdfDictionary;
                CrossTable.GetDocumentObjects().Add(info);
            }
        }
        // Only for encrypted documents with XMP metadata: each existing information string that
        // differs from its non-empty XMP counterpart is overwritten with the XMP value, and dates
        // are written with a fixed format string.
        if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();
            if (info.ContainsKey(PdfNamedAction.b("", 1))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", 1), new PdfString(metadata.PDFSchema.GetProducer()));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 1))
                && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetItem(PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", 1), new PdfString(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 1))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetValue() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetValue() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", 1), new PdfString(metadata.DublinCoreSchema.GetCreator().GetValue()));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 1))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.b("", 1), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 1))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.SetItem(PdfNamedAction.b("", 1), new PdfString(createDate.ToString(PdfNamedAction.b("", 1))));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 1))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.b("", 1)) as PdfString).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetItem(PdfNamedAction.b("", 1), new PdfString(modifyDate.ToString(PdfNamedAction.b("", 1))));
            }
        }
        if (info != null)
        {
            // The wrapper's element replaces the raw dictionary in the object collection, so later
            // lookups reach the wrapper.
            m_documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfWrapper)m_documentInformation).GetElement());
        }
    }

    private bool OpenEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        if (encryptDictionary != null)
        {
            // A missing password is tried as an empty string, so documents whose user password is
            // empty open without one.
            if (m_password == null)
                m_password = string.Empty;
            IPdfPrimitive idEntry = trailer.GetItem(PdfNamedAction.b("", 12));
            // An encrypted document without the trailer ID entry cannot be opened.
            if (idEntry == null)
                throw new PdfDocumentException(PdfNamedAction.b("", 12));
            PdfArray ids = idEntry as PdfArray;
            // Only the first element of the ID array is passed to the password check.
            PdfString documentId = ids.GetItem(0) as PdfString;
            encrypted = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            // The optional metadata-encryption flag is applied before the rest of the dictionary
            // is read.
            if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 12)))
                encryptor.SetEncryptMetadata((encryptDictionary.GetItem(PdfNamedAction.b("", 12)) as PdfBoolean).GetValue());
            encryptor.ReadFromDictionary(encryptDictionary);
            // A wrong password stops loading with PdfDocumentException.
            if (!encryptor.CheckPassword(m_password, documentId))
                throw new PdfDocumentException(PdfNamedAction.b("", 12));
            // The encrypt dictionary itself is marked as not encrypted, and the encryptor is
            // installed both in the document security and in the cross table.
            encryptDictionary.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
        }
        return encrypted;
    }

    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        // When the resolved dictionary is missing or has no field entries, the form dictionary is
        // looked up again from the catalog.
        PdfDictionary form = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 19))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (form != null && form.ContainsKey(PdfNamedAction.b("", 19)))
            fields = form.GetItem(PdfNamedAction.b("", 19)) as PdfArray;
        if (catalog.ContainsKey(PdfNamedAction.b("", 19)) && fields.GetCount() == 0)
            form = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 19))) as PdfDictionary;
        return form;
    }

    private PdfDictionary GetEmbeddedFilesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Returns null when the catalog has no such entry or it does not resolve to a dictionary.
        return PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("", 9))) as PdfDictionary;
    }

    private void SaveDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        // Page labels are rebuilt only after PageNumber has been assigned at least once.
        if (flag)
        {
            BuildPageNumbers();
        }
        CrossTable.Save(writer);
        PdfIncrementalWriter incrementalWriter = new PdfIncrementalWriter(writer);
        // A new PdfIncrementalWriter around this writer is stored on each save.
        base.SetIncrementalWriter(incrementalWriter);
    }

    private void CopySourceTo(PdfWriter writer)
    {
        // The whole source is buffered in memory; the int cast limits this to sources shorter than
        // int.MaxValue bytes.
        long length = m_sourceStream.Length;
        byte[] data = new byte[length];
        m_sourceStream.Position = 0L;
        m_sourceStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Copies the whole stream, drops trailing zero bytes and returns a new MemoryStream positioned
    /// at its end. A 10-byte input ending in two zero bytes gives an 8-byte stream. The input
    /// stream itself is not closed.
    /// </summary>
    private Stream TrimTrailingZeros(Stream s)
    {
        Stream outPut;
        long length = s.Length;
        byte[] byteCopy = new byte[length];
        s.Position = 0;
        s.Read(byteCopy, 0, byteCopy.Length);
        int lastIndex = (byteCopy.Length - 1);

        while (byteCopy[lastIndex] == 0x0)
        {
            --lastIndex;
        }
        byte[] trimmed = new byte[lastIndex + 1];
        Array.Copy(byteCopy, trimmed, lastIndex + 1);
        byteCopy = null;

        outPut = new MemoryStream();
        outPut.Write(trimmed, 0, (int)trimmed.Length);
        trimmed = null;
        return outPut;
    }
}
