/*
 * Loads an existing PDF from a file path, byte array or stream and exposes its parts (attachments,
 * form fields, bookmarks, document information, conformance level) lazily, building each one on
 * first access and caching it. Every constructor first copies the input into an in-memory stream
 * without its trailing zero bytes, then calls Load. Load installs the object registry, cross
 * table, security and catalog in that order, because each later step reads components set by the
 * earlier ones. Save either appends an incremental update after a verbatim copy of the original
 * bytes or rewrites the whole file through a temporary cross table. The signature helpers find
 * signature fields in the form and check their signed byte ranges against the held stream. Dispose
 * releases page renderers and, when m_closeStream is set, the held stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Bookmarks;
using LanvoDex.Attachments;
using LanvoDex.Widget;
using LanvoDex.Fields;
using LanvoDex.Exceptions;
using LanvoDex.Security;
using LanvoDex.Xmp;

internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    #region Field

    /// <summary>
    /// Set only by CheckReconstruction during loading and never cleared there; exposed through
    /// IsReconstructed.
    /// </summary>
    private bool m_isReconstructed;
    private PdfPageNumber m_pageNumber;
    /// <summary>
    /// Page numbering entries in the order they were assigned; BuildPageLabels pairs entry i with
    /// the i-th kid of the root page tree node.
    /// </summary>
    private PdfPageNumberCollection m_pageNumberCollection;
    /// <summary>
    /// Once any numbering is assigned, WriteDocument rebuilds the PageLabels entry on every save.
    /// </summary>
    private bool m_isAddPageNumber;
    private string m_password;
    private PdfAttachmentCollection m_Attachments;
    private PdfColorSpace m_documentColorSpace;
    /// <summary>
    /// When true and the catalog has no AcroForm, the Form getter creates a new empty form instead
    /// of scanning page annotations.
    /// </summary>
    private bool m_isModified;
    private PdfFormWidget m_form;
    /// <summary>
    /// Keeps LoadPageFields to a single run, even when the scan finds no field and m_form stays
    /// null.
    /// </summary>
    private bool m_fieldsLoaded;
    private PdfBookmarkCollection m_bookmarks;
    private PdfPageTree m_pageTree;
    private PdfConformanceLevel m_conformance;
    /// <summary>
    /// Decides whether Dispose closes mStream; the stream-only constructor and the byte and path
    /// constructors set it, the stream-and-password constructor leaves it false.
    /// </summary>
    private bool m_closeStream;
    /// <summary>
    /// Path used by SaveToFile to write back; it stays null for documents opened from bytes or
    /// streams, and SaveToFile then skips the file write.
    /// </summary>
    private string m_FileName;
    /// <summary>
    /// Target of the full rewrite in SaveToFile when an incremental save is not possible.
    /// </summary>
    private MemoryStream m_tempStream = new MemoryStream();
    /// <summary>
    /// Checked in CheckEncryption; a null value is replaced by an empty string there before the
    /// check.
    /// </summary>
    private string m_decryptionPassword;
    /// <summary>
    /// The trimmed in-memory copy of the input, not the caller's stream; the version header,
    /// signature byte ranges and incremental copies are all read from it.
    /// </summary>
    private Stream mStream;
    private bool m_isEncrypted;
    private bool m_disposed;
    /// <summary>
    /// Cached document information, normally filled by SynchronizeDocumentInformation during Load,
    /// otherwise on the first DocumentInformation read.
    /// </summary>
    private PdfDocumentInformation info;
    /// <summary>
    /// Set when Save took the incremental path.
    /// </summary>
    internal bool m_savedIncrementally;

    #endregion

    internal bool IsReconstructed
    {
        get
        {
            return m_isReconstructed;
        }
        set
        {
            m_isReconstructed = value;
        }
    }

    public override PdfPageNumber PageNumbering
    {
        get
        {
            return m_pageNumber;
        }
        set
        {
            // Each assignment appends a new entry instead of replacing the last one, so the n-th
            // assignment supplies the label for the n-th page tree kid in BuildPageLabels.
            if (m_pageNumberCollection == null)
            {
                m_pageNumberCollection = new PdfPageNumberCollection();
            }
            m_isAddPageNumber = true;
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

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // Built once: from the catalog's Names dictionary when one exists, otherwise as a new
            // empty collection hooked into a newly created Names dictionary, so the catalog gains
            // a Names entry on the first read.
            if (m_Attachments == null)
            {
                PdfDictionary namesArray = GetNamesEntry();
                if (namesArray != null)
                {
                    m_Attachments = new PdfAttachmentCollection(namesArray, this.CrossTable);
                    Catalog.Register(m_Attachments);
                }
                else
                {
                    CreateAttachmentCollection();
                }
            }
            return m_Attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, GrayScale and CMYK are kept; any other value is stored and reported as
            // RGB. Setting an unsupported space and reading it back therefore returns RGB.
            if (m_documentColorSpace == PdfColorSpace.RGB || m_documentColorSpace == PdfColorSpace.GrayScale || m_documentColorSpace == PdfColorSpace.CMYK)
                return m_documentColorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
                m_documentColorSpace = value;
            else
                m_documentColorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsModified
    {
        get
        {
            return m_isModified;
        }
        set
        {
            m_isModified = value;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // On first access the form comes from one of three sources: the catalog's AcroForm
            // dictionary, a new empty form when the document is marked modified, or a scan of page
            // annotations when neither applies.
            if (null == m_form)
            {
                PdfDictionary acroFormDictionary = GetAcroFormDictionary();
                if (acroFormDictionary != null)
                {
                    m_form = new PdfFormWidget(acroFormDictionary, this.CrossTable);
                    Catalog.Register(m_form);
                    // Unless widget loading is skipped globally, every page that is a
                    // PdfPageWidget loads its widgets right after the form is wrapped. The
                    // document is taken from the form's cross table rather than from this
                    // instance.
                    if (!PdfPageBase.SkipWidgetLoading)
                    {
                        PdfLoadedDocument document = m_form.CrossTable.GetDocument() as PdfLoadedDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                            {
                                (document.Pages[i] as PdfPageWidget).LoadWidgets();
                            }
                        }
                    }
                }
                else if (IsModified)
                {
                    // A modified document without an AcroForm gets one here, written into the
                    // catalog as a reference, so later saves carry a form.
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetItem("AcroForm", new PdfReference(m_form));
                    Catalog.Register(m_form);
                }
                // Reached only when no AcroForm exists and IsModified is false. m_fieldsLoaded
                // keeps later reads from rescanning the pages when the scan finds nothing and
                // m_form is still null.
                if (m_form == null && !m_fieldsLoaded)
                {
                    m_fieldsLoaded = true;
                    LoadPageFields();
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// Tries to turn each terminal annotation of each widget page into a field through a scratch
    /// form. For each success it creates m_form on first need and records both the annotation and
    /// the field in it. When widget loading is skipped it returns at once and m_form stays null.
    /// For example, two widget pages with one field-forming annotation each give a form holding two
    /// fields.
    /// </summary>
    private void LoadPageFields()
    {
        PdfFormWidget pageForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.SkipWidgetLoading)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i] is PdfPageWidget)
            {
                PdfPageWidget page = Pages[i] as PdfPageWidget;
                foreach (PdfDictionary annotation in page.TerminalAnnotation)
                {
                    field = pageForm.FieldsWidget.Add(annotation);
                    if (field != null)
                    {
                        if (m_form == null)
                        {
                            m_form = new PdfFormWidget(CrossTable);
                            Catalog.Register(m_form);
                        }
                        m_form.TerminalFields.Add(annotation);
                        m_form.FieldsWidget.Add(field);
                    }
                }
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // Existing outlines are wrapped and loaded once. Without an Outlines entry,
            // CreateBookmarks adds an empty outline and sets that entry, so the catalog has
            // Outlines after the first read.
            if (Catalog.ContainsKey("Outlines") && m_bookmarks == null)
            {
                PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetItem("Outlines")) as PdfDictionary;
                m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                m_bookmarks.LoadBookmarks();
            }
            else if (m_bookmarks == null)
            {
                m_bookmarks = CreateBookmarks();
            }
            return m_bookmarks;
        }
    }

    internal PdfPageTree PageTreeRoot
    {
        get
        {
            // Built on first use and shared by later callers.
            if (m_pageTree == null)
            {
                m_pageTree = new PdfPageTree(this);
            }
            return m_pageTree;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Detection runs only while the cached value is None: a found or assigned level is
            // returned without rereading, and a None result is recomputed on every read. The
            // output intents are checked first, then the XMP metadata.
            if (m_conformance == PdfConformanceLevel.None)
            {
                PdfArray outputIntents = Catalog.GetItem("") as PdfArray;
                if (outputIntents != null)
                {
                    for (int i = 0; i < outputIntents.GetCount(); i++)
                    {
                        PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                        if (intent == null)
                        {
                            continue;
                        }
                        PdfName subtype = intent.GetItem("") as PdfName;
                        if (subtype.GetValue() == "")
                        {
                            m_conformance = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.GetValue() == "" && DocumentInformation.Dictionary.ContainsKey(""))
                        {
                            PdfString version = DocumentInformation.Dictionary.GetItem("") as PdfString;
                            if (version.GetValue() == "")
                            {
                                m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // The XMP pass runs when there are no output intents or when the intent pass gave
                // A1B. If that pass finds no match, the level goes back to None, even if the
                // intent pass had set it.
                if (outputIntents == null || m_conformance == PdfConformanceLevel.Pdf_A1B)
                {
                    string partName = "";
                    string conformanceName = "";
                    XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;
                    // Looks two levels deep, at each child of the xmpmeta element and each
                    // grandchild. It matches attributes first, then child elements with the same
                    // names.
                    foreach (XmlNode node in xmpmeta.ChildNodes)
                    {
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            XmlAttribute partAttribute = child.Attributes[partName];
                            XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                            if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == "" && conformanceAttribute.Value == "")
                            {
                                m_conformance = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                            if (child.InnerXml.Contains(""))
                            {
                                if (child[partName] != null && child[partName].InnerText == ""
                                    && child[conformanceName] != null && child[conformanceName].InnerText == "")
                                {
                                    m_conformance = PdfConformanceLevel.Pdf_A1B;
                                    found = true;
                                    break;
                                }
                                if (child[partName] != null && child[partName].InnerText == ""
                                    && child[conformanceName] != null && child[conformanceName].InnerText == "")
                                {
                                    m_conformance = PdfConformanceLevel.Pdf_A1A;
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                    if (!found)
                    {
                        m_conformance = PdfConformanceLevel.None;
                    }
                }
            }
            return m_conformance;
        }
        set
        {
            m_conformance = value;
        }
    }

    /// <summary>
    /// The file stream opened here goes to the constructor with disposeInput true, so it is
    /// disposed once its bytes are copied. m_closeStream then lets Dispose close the in-memory
    /// copy.
    /// </summary>
    public PdfLoadedDocument(string fileName)
        : this(GetFileStream(fileName), true)
    {
        m_closeStream = true;
        m_FileName = fileName;
    }

    /// <summary>
    /// Delegates to the public stream-and-password constructor, then records the password and path
    /// on this instance.
    /// </summary>
    public PdfLoadedDocument(string fileName, string password)
        : this(GetFileStream(fileName), password)
    {
        m_closeStream = true;
        Password = password;
        m_FileName = fileName;
    }

    /// <summary>
    /// The byte array is wrapped in a MemoryStream that is disposed after the trimmed copy is made.
    /// </summary>
    public PdfLoadedDocument(byte[] byteArray)
        : this(GetFileStream(byteArray), true)
    {
        m_closeStream = true;
    }

    public PdfLoadedDocument(byte[] byteArray, string password)
        : this(GetFileStream(byteArray), password)
    {
        Password = password;
        m_closeStream = true;
    }

    /// <summary>
    /// The copy is made before the input is disposed, so Load works only on the copy and the
    /// caller's stream can be released at once.
    /// </summary>
    internal PdfLoadedDocument(Stream inputStream, bool disposeInput)
    {
        if ((inputStream == null))
        {
            throw new ArgumentNullException("inputStream");
        }
        Stream stream = TrimTrailingZeros(inputStream);
        if (disposeInput)
        {
            inputStream.Dispose();
        }
        Load(stream);
    }

    /// <summary>
    /// The password must be stored before Load, because CheckEncryption reads m_decryptionPassword
    /// while loading.
    /// </summary>
    internal PdfLoadedDocument(Stream inputStream, string password, bool disposeInput)
    {
        if ((inputStream == null))
        {
            throw new ArgumentNullException("inputStream");
        }
        Stream stream = TrimTrailingZeros(inputStream);
        if (disposeInput)
        {
            inputStream.Dispose();
        }
        m_decryptionPassword = password;
        Load(stream);
    }

    /// <summary>
    /// The caller's stream is left open; only the trimmed copy is held, and m_closeStream lets
    /// Dispose close that copy.
    /// </summary>
    public PdfLoadedDocument(Stream inputStream)
    {
        if ((inputStream == null))
        {
            throw new ArgumentNullException("inputStream");
        }
        Stream stream = TrimTrailingZeros(inputStream);
        Load(stream);
        m_closeStream = true;
    }

    /// <summary>
    /// A null password is rejected here, whereas CheckEncryption accepts null from other paths as
    /// empty. The password is stored before Load because loading checks it.
    /// </summary>
    public PdfLoadedDocument(Stream inputStream, string password)
    {
        if ((inputStream == null))
        {
            throw new ArgumentNullException("inputStream");
        }
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        m_decryptionPassword = password;
        Stream stream = TrimTrailingZeros(inputStream);
        Load(stream);
    }

    /// <summary>
    /// The finalizer passes false, so page renderers are left alone and only the stream and cached
    /// references are released.
    /// </summary>
    ~PdfLoadedDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A writable file is opened for reading with read sharing; if that throws IOException, it
    /// falls back to OpenRead. A read-only file goes straight to OpenRead, and a missing file
    /// throws ArgumentException naming fileName.
    /// </summary>
    private static Stream GetFileStream(string fileName)
    {
        bool readOnly;
        FileInfo info;
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }
        if ((File.Exists(fileName)))
        {
            info = new FileInfo(fileName);

            readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
            if (readOnly == false)
            {
                try
                {
                    return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (IOException)
                {
                    return info.OpenRead();
                }
            }
            else
            {
                return info.OpenRead();
            }
        }
        throw new ArgumentException("bookHandle", "fileName");
    }

    /// <summary>
    /// Wraps the array without copying it here; TrimTrailingZeros makes the copy that is actually
    /// held.
    /// </summary>
    private static Stream GetFileStream(byte[] byteArray)
    {
        if (byteArray == null)
        {
            throw new ArgumentNullException("byteArray");
        }
        MemoryStream stream = new MemoryStream(byteArray);
        return stream;
    }

    /// <summary>
    /// Writes the document back to its own source. mStream is rewound first, because both branches
    /// start writing from position zero.
    /// </summary>
    public void SaveToFile()
    {
        mStream.Position = 0L;
        if (!mStream.CanWrite)
        {
            throw new PdfException("");
        }
        PdfWriter2 writer = new PdfWriter2(mStream);
        try
        {
            // The same incremental conditions as Save: encryption state unchanged, no encryptor
            // changes and incremental updates enabled. The version check is replaced here by
            // stream writability, and this branch saves straight into mStream.
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.HasChanges())
                && FileStructure.IncrementalUpdate
                && mStream.CanWrite)
            {
                writer.Seek(0L);
                Save(mStream);
                return;
            }
            // Otherwise the document is saved in full into the scratch stream. For a document
            // opened from a path, the file is then opened for writing (not truncated) and the
            // bytes copied below are written to it.
            Save(m_tempStream);
            if (!string.IsNullOrEmpty(m_FileName))
            {
                using (FileStream file = new FileStream(m_FileName, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)mStream.Length;
                    mStream.Position = 0L;
                    byte[] data = new byte[length];
                    mStream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
        finally
        {
            // The writer is disposed even when saving throws.
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }

    public void CreateFormWidget()
    {
        // Checks the cached field rather than the Form property, so it never triggers the form
        // loading logic. It adds an AcroForm reference to the catalog only when no form is cached.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetItem("AcroForm", new PdfReference(m_form));
            Catalog.Register(m_form);
        }
    }

    /// <summary>
    /// Rejects an empty name and a loaded form with no fields. It then finds the field, resolves
    /// its signature dictionary (inline or by reference) and gathers the bytes its byte range
    /// covers. The decoder checks those bytes, and the last range must end exactly at the stream
    /// length. Example: range [0, 1000, 3000, 500] gives signedLength 3500, so a 3600-byte stream
    /// yields false because bytes were appended after signing. Exceptions inside the try come out
    /// as ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("");
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("");
            }
        }
        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format("", signatureName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.GetItem("") is PdfReference)
            {
                signature = (fieldDictionary.GetItem("") as PdfReference).GetObject() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.GetItem("") as PdfDictionary;
            }
            if (signature == null)
            {
                return false;
            }
            PdfArray byteRange = signature.GetItem("") as PdfArray;
            byte[] data = ReadByteRange(byteRange);
            bool valid = PdfStreamDecoder.Create(signature).Verify(data);
            if (valid)
            {
                // With fewer than two range entries signedLength stays 0, so any non-empty stream
                // fails this length check.
                int signedLength = 0;
                if (byteRange.GetCount() >= 2)
                {
                    int lastOffset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).IntValue();
                    int lastLength = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).IntValue();
                    signedLength = lastOffset + lastLength;
                }
                if (mStream.Length != signedLength)
                {
                    valid = false;
                }
            }
            return valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("", signatureName));
        }
    }

    /// <summary>
    /// A plain negation of VerifySignature; its exceptions pass through unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field in form order whose widget signature name matches. Failing
    /// that, it returns the first one whose name string in the field dictionary matches.
    /// Non-signature fields are skipped, and null means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dic = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (dic == null || dic.GetItem("") == null)
            {
                continue;
            }
            if ((dic.GetItem("") as PdfString).GetValue() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true when a signature field has a kid whose resolved string entry equals the checked
    /// value. Otherwise the result depends only on whether the dictionary the catalog entry
    /// resolves to contains the checked key. A loaded form with no fields throws instead of
    /// returning false.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("");
            }
        }
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dic = field.Dictionary;
            if (!dic.ContainsKey(""))
            {
                continue;
            }
            PdfArray kids = PdfCrossTable.Dereference(dic.GetItem("")) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("") && (PdfCrossTable.Dereference(kid.GetItem("")) as PdfString).GetValue() == "")
                {
                    return true;
                }
            }
        }
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem("")) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }
        if (!permissions.ContainsKey(""))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Walks the same kids test as HasSignatures and drops each matching signature field from the
    /// form's field list. It then removes the checked key from the dictionary the catalog entry
    /// resolves to.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("");
            }
        }
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dic = field.Dictionary;
            if (!dic.ContainsKey(""))
            {
                continue;
            }
            PdfArray kids = PdfCrossTable.Dereference(dic.GetItem("")) as PdfArray;
            foreach (PdfDictionary kid in kids)
            {
                if (kid.ContainsKey("") && (PdfCrossTable.Dereference(kid.GetItem("")) as PdfString).GetValue() == "")
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem("")) as PdfDictionary;
        if (permissions.ContainsKey(""))
        {
            permissions.Remove("");
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary matches, when the checked entry is a stream
    /// object, or when decoding throws; otherwise it returns the decoder's contents.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        PdfDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            IPdfPrimitive value = signature.GetItem("");
            if (value is PdfStreamObject)
            {
                contents = null;
            }
            else
            {
                contents = PdfStreamDecoder.Create(signature).GetContents();
            }
        }
        catch
        {
            return null;
        }
        return contents;
    }

    /// <summary>
    /// Returns the raw bytes of the signature dictionary's string entry; a missing or non-string
    /// entry comes out as ArgumentException naming the signature.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        PdfDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        try
        {
            return (signature.GetItem("") as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format("", signatureName));
        }
    }

    /// <summary>
    /// Unlike FindSignatureField, it matches only on the name string stored in the field
    /// dictionary, not on the widget's Signature object. It returns the first match's signature
    /// dictionary, whether stored inline or by reference.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("");
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
            {
                throw new ApplicationException("");
            }
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dic = field.Dictionary;
            if (dic == null || dic.GetItem("") == null)
            {
                continue;
            }
            if ((dic.GetItem("") as PdfString).GetValue() != signatureName)
            {
                continue;
            }
            if (dic.GetItem("") is PdfReference)
            {
                return (dic.GetItem("") as PdfReference).GetObject() as PdfDictionary;
            }
            return dic.GetItem("") as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Works in two passes. The first checks every start/length pair against the stream length and
    /// keeps the running total within both the stream length and int.MaxValue. The second allocates
    /// the buffer and copies each range back to back. Example: [0, 100, 200, 50] on a 300-byte
    /// stream gives a 150-byte buffer: bytes 0–99, then bytes 200–249 at offset 100. An odd
    /// trailing element is ignored because pairs is count / 2.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = mStream.Length;
        int pairs = byteRange.GetCount() / 2;
        long length = 0;
        for (int i = 0; i < pairs; i++)
        {
            PdfNumber start = byteRange.GetItem(2 * i) as PdfNumber;
            PdfNumber size = byteRange.GetItem(2 * i + 1) as PdfNumber;
            if (start == null || size == null)
            {
                throw new PdfException("");
            }
            long startValue = start.IntValue();
            long sizeValue = size.IntValue();
            if (startValue < 0 || sizeValue < 0 || startValue + sizeValue > streamLength)
            {
                throw new PdfException("");
            }
            length += sizeValue;
            // Bounding the total as well as each range keeps the (int) cast below from
            // overflowing.
            if (length > streamLength || length > int.MaxValue)
            {
                throw new PdfException("");
            }
        }
        byte[] data = new byte[(int)length];
        int offset = 0;
        for (int i = 0; i < pairs; i++)
        {
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue();
            ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumber).IntValue(), offset, count);
            offset += count;
        }
        return data;
    }

    /// <summary>
    /// Restores the stream position afterwards, so reading a byte range does not disturb any other
    /// position-based reading of mStream.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long current = mStream.Position;
        mStream.Seek(position, SeekOrigin.Begin);
        int read = mStream.Read(buffer, offset, count);
        mStream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Create embedded file collection.
    /// </summary>
    /// <returns>Embedded file collection.</returns>
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        // Replaces any cached collection and creates the names dictionary that stores it as the
        // embedded files.
        m_Attachments = new PdfAttachmentCollection();
        Catalog.CreateNamesDictionary();
        Catalog.GetNamesDictionary().SetEmbeddedFiles(m_Attachments);
        return m_Attachments;
    }

    /// <summary>
    /// Create document outline.
    /// </summary>
    /// <returns>Bookmarks collection.</returns>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Overwrites the catalog's Outlines entry, so bookmarks already present are no longer
        // referenced from the catalog.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem("Outlines", new PdfReference(m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        PdfCrossTable xTable = null;
        PdfWriter2 writer = new PdfWriter2(stream);
        try
        {
            // Runs before choosing a path, so both the incremental and full writes see the
            // prepared state.
            PrepareSave();
            // The incremental path needs unchanged encryption, incremental updates enabled and a
            // header version equal to the loaded one. A 1.2 file already had IncrementalUpdate
            // turned off in GetVersion while loading, so it always takes the full path.
            if (Security.Enabled == m_isEncrypted
                && (!m_isEncrypted || !Security.Encryptor.HasChanges())
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version)
            {
                // The original bytes go out first, so the changed objects that WriteDocument
                // writes follow them as an appended update.
                CopyOriginal(writer);
                m_savedIncrementally = true;
                WriteDocument(writer);
            }
            else
            {
                xTable = CrossTable;
                // The full rewrite runs through a new cross table over the same source stream and
                // encryption dictionary. The loaded table is restored in finally, so the document
                // stays usable after the save, even a failed one.
                this.SetComponent(new PdfCrossTable(xTable.GetStream(), xTable.GetEncryptionDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    this.SetComponent(xTable);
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
    /// An empty list changes nothing; otherwise a form is created when missing and each source
    /// field is added, tied to the new page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase sourceDocument, PdfPageBase newPage, List<PdfField> lsSourceFormFields)
    {
        if (lsSourceFormFields.Count > 0)
        {
            if (Form == null)
            {
                CreateFormWidget();
            }
            for (int i = 0, len = lsSourceFormFields.Count; i < len; i++)
            {
                var field = lsSourceFormFields[i];
                Form.Fields.Add(field, newPage);
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase sourceDocument, PdfPageBase sourcePage, List<PdfArray> collection)
    {
        return this.Pages.Add(sourceDocument, sourcePage, collection);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        // Normally already cached by SynchronizeDocumentInformation. When the trailer has no Info
        // dictionary, the base class information is used instead.
        get
        {
            PdfDictionary dic = null;
            if (info == null)
            {
                PdfDictionary trailer = CrossTable.GetTrailer();
                dic = PdfCrossTable.Dereference(trailer.GetItem("Info")) as PdfDictionary;
                if (dic == null)
                {
                    info = base.DocumentInformation;
                }
                else
                {
                    info = new PdfDocumentInformation(dic, this.Catalog);
                }
            }
            return info;
        }
    }

    /// <summary>
    /// Makes sure a form exists. After CreateFormWidget, Form returns the cached m_form without
    /// reloading.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget pdfForm = Form as PdfFormWidget;

        if (pdfForm == null)
        {
            CreateFormWidget();
        }
        return Form;
    }

    /// <summary>
    /// The public disposal entry: full cleanup, then the finalizer is suppressed because nothing is
    /// left for it to do.
    /// </summary>
    public override void Dispose3()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // Repeated calls return at once, so the stream is closed only once.
        if (m_disposed)
            return;
        m_disposed = true;
        if (disposing)
        {
            // Page renderers are released only on explicit disposal, never from the finalizer.
            // This loop must run before MPages is cleared below, since it reads Pages.
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        // A stream the caller supplied together with a password is left open unless m_closeStream
        // was set.
        if (m_closeStream && (mStream != null))
        {
            mStream.Close();
            mStream.Dispose();
        }

        mStream = null;

        m_form = null;

        MPages = null;

        m_bookmarks = null;
    }

    /// <summary>
    /// Closes the document and releases its resources.
    /// </summary>
    /// <param name="saveBeforeClosing">Determines need save changes or not.</param>
    public override void Close(bool saveBeforeClosing)
    {
        // Sections are dropped before the base close, and the document is disposed afterwards.
        m_sections = null;
        base.Close(saveBeforeClosing);
        Dispose();
    }

    /// <summary>
    /// Clone this instance.
    /// </summary>
    public override object Clone()
    {
        // Shallow copy: the clone shares mStream, the cross table and every cached collection with
        // the original, so changes to or disposal of shared parts affect both.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the Nums array from scratch, replacing any existing one. For each kid of the root
    /// page tree node it adds the running start index, then that kid's label element. Example: kids
    /// holding 3 and 2 entries give Nums = [0, label0, 3, label1]. A null label entry gets a
    /// default PdfPageNumber.
    /// </summary>
    internal void BuildPageLabels()
    {
        PdfDictionary pageLabels = Catalog.GetItem("PageLabels") as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty("PageLabels", pageLabels);
        }
        PdfArray outlines = new PdfArray();
        pageLabels.SetProperty("Nums", outlines);
        IPdfPrimitive pages = Catalog.GetItem("");
        PdfDictionary pagesDictionary = CrossTable.GetObject(pages) as PdfDictionary;
        PdfArray kids = pagesDictionary.GetItem("") as PdfArray;
        Int32 lastIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pageNumber = m_pageNumberCollection[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            outlines.Add(new PdfNumber(lastIndex));
            PdfReference kid = kids.GetItem(i) as PdfReference;
            PdfDictionary kidDictionary = CrossTable.GetObject(kid) as PdfDictionary;
            PdfArray kidPages = kidDictionary.GetItem("") as PdfArray;
            lastIndex += kidPages.GetCount();
            outlines.Add(pageNumber.GetElement());
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return m_isEncrypted;
        }
    }

    private void Load(Stream inputStream)
    {
        // Seeking is required because parsing jumps around the file. The constructors always pass
        // the MemoryStream made by TrimTrailingZeros.
        if (!inputStream.CanRead || !inputStream.CanSeek)
        {
            throw new ArgumentException("Stream should support seek operation.", "inputStream");
        }
        mStream = inputStream;
        PdfObjectRegistry registry = new PdfObjectRegistry();
        this.SetComponent(registry);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(inputStream, this);
        // An invalid cross-reference table is repaired from entries the loader scans directly from
        // the stream, before the table is installed as a component.
        if (!crossTable.GetXrefTable().IsValid)
        {
            PdfCrossTableLoader loader = new PdfCrossTableLoader(inputStream, crossTable.GetXrefTable());
            var entries = loader.LoadEntries();
            crossTable.GetXrefTable().ApplyEntries(entries, crossTable);
        }
        this.SetComponent(crossTable);
        // Must follow installing the cross table, since it reads the trailer and encryption
        // dictionary, and must precede loading the catalog so that dictionary can be read with the
        // encryptor in place.
        m_isEncrypted = CheckEncryption();
        this.SetComponent(LoadCatalog());
        SynchronizeDocumentInformation();
        LoadFileVersion();
        LoadTaggedState();
    }

    /// <summary>
    /// Sets TaggedPdf from a boolean entry in the catalog's mark info dictionary; if the entry is
    /// absent the flag is left as it was.
    /// </summary>
    private void LoadTaggedState()
    {
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetItem("") as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBoolean marked = markInfo.GetItem("") as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void LoadFileVersion()
    {
        // LoadFile is raised only while the version is assigned, letting FileStructure distinguish
        // a version read from the file from one set by a caller.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Reads the first line and checks a prefix, then takes the next line as the header. It returns
    /// 1.5 when the prefix does not match or no second line exists. A catalog Version name
    /// (resolved if it is a reference) replaces the header when the header sorts before it under
    /// string.Compare. Unmatched strings keep 1.5, and when loading a 1.2 match also turns off
    /// incremental updates.
    /// </summary>
    private PdfVersion GetVersion(bool loading)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(mStream);
        reader.Seek(0L);
        string header = reader.ReadLine();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey("Version"))
        {
            IPdfPrimitive value = Catalog.GetItem("Version");
            if (value is PdfReference)
            {
                value = (value as PdfReference).GetObject();
            }
            catalogVersion = string.Concat("", (value as PdfName).GetValue());
        }
        if (!header.StartsWith(""))
        {
            return version;
        }
        header = reader.ReadLine();
        if (header == null)
        {
            return version;
        }
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (header == "")
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_2;
            if (loading)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == "")
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private PdfCatalog LoadCatalog()
    {
        // The catalog wrapper is mapped to its dictionary in PdfObjects before the reconstruction
        // check.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
        PdfObjects.Add(CrossTable.GetCatalogDictionary(), catalog);
        CheckReconstruction(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets IsReconstructed when either of two catalog entries, inline or by reference, holds one
    /// of the checked keys. The second entry is examined only when the first gave no result.
    /// </summary>
    private void CheckReconstruction(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(""))
        {
            if (catalog.GetItem("") is PdfReference)
            {
                PdfDictionary target = (catalog.GetItem("") as PdfReference).GetObject() as PdfDictionary;
                if (target != null && target.ContainsKey(""))
                {
                    IsReconstructed = true;
                }
            }
            else if (catalog.GetItem("") is PdfDictionary)
            {
                PdfDictionary target = catalog.GetItem("") as PdfDictionary;
                if (target.ContainsKey("") || target.ContainsKey(""))
                {
                    IsReconstructed = true;
                }
            }
        }
        if (IsReconstructed || !catalog.ContainsKey(""))
        {
            return;
        }
        if (catalog.GetItem("") is PdfReference)
        {
            PdfDictionary target = (catalog.GetItem("") as PdfReference).GetObject() as PdfDictionary;
            if (target != null && (target.ContainsKey("") || target.ContainsKey("")))
            {
                IsReconstructed = true;
            }
        }
        else if (catalog.GetItem("") is PdfDictionary)
        {
            PdfDictionary target = catalog.GetItem("") as PdfDictionary;
            if (target.ContainsKey("") || target.ContainsKey(""))
            {
                IsReconstructed = true;
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's Info entry; an inline dictionary is wrapped in a reference and
    /// registered in the object collection. For encrypted files with XMP metadata, each existing
    /// info string that differs from a non-empty metadata value is overwritten by that value. The
    /// info wrapper is then cached and mapped in PdfObjects.
    /// </summary>
    private void SynchronizeDocumentInformation()
    {
        PdfDictionary information = null;
        IPdfPrimitive infoValue = CrossTable.GetTrailer().GetItem("Info");
        if (infoValue != null)
        {
            if (infoValue is PdfReference)
            {
                information = PdfCrossTable.Dereference(infoValue) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoValue);
                information = PdfCrossTable.Dereference(reference) as PdfDictionary;
                if (information != null)
                {
                    CrossTable.GetObjectCollection().Register(information);
                }
            }
        }
        if (information != null && m_isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();
            if (information.ContainsKey("") && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (information.GetItem("") as PdfString).GetValue())
            {
                information.SetProperty("", new PdfString(metadata.PDFSchema.GetProducer()));
            }
            if (information.ContainsKey("") && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (information.GetItem("") as PdfString).GetValue())
            {
                information.SetProperty("", new PdfString(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
            }
            if (information.ContainsKey("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetText() != (information.GetItem("") as PdfString).GetValue())
            {
                information.SetProperty("", new PdfString(metadata.DublinCoreSchema.GetCreator().GetText()));
            }
            if (information.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (information.GetItem("") as PdfString).GetValue())
            {
                information.SetProperty("", new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }
            if (information.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (information.GetItem("") as PdfString).GetValue())
            {
                information.SetProperty("", new PdfString(metadata.BasicSchema.GetCreateDate().ToString("")));
            }
            if (information.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (information.GetItem("") as PdfString).GetValue())
            {
                information.SetProperty("", new PdfString(metadata.BasicSchema.GetModifyDate().ToString("")));
            }
        }
        if (information != null)
        {
            info = new PdfDocumentInformation(information, Catalog);
            PdfObjects.Add(information, info.GetElement());
        }
    }

    /// <summary>
    /// Does nothing for files without an encryption dictionary and then returns false, leaving
    /// Security untouched. Otherwise the password is checked against the first trailer ID string. A
    /// missing ID or a failed check throws PdfDocumentException.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptionDictionary();
        if (encryptDictionary != null)
        {
            if (m_decryptionPassword == null)
            {
                m_decryptionPassword = string.Empty;
            }
            IPdfPrimitive id = trailer.GetItem("");
            if (id == null)
            {
                throw new PdfDocumentException("");
            }
            PdfArray idArray = id as PdfArray;
            PdfString firstId = idArray.GetItem(0) as PdfString;
            encrypted = true;
            PdfEncryptionHandler handler = new PdfEncryptionHandler();
            if (encryptDictionary.ContainsKey(""))
            {
                // The optional boolean setting is applied before the full dictionary
                // configuration, in that order.
                handler.Configure((encryptDictionary.GetItem("") as PdfBoolean).GetValue());
            }
            handler.Configure(encryptDictionary);
            if (!handler.CheckPassword(m_decryptionPassword, firstId))
            {
                throw new PdfDocumentException("");
            }
            // After a correct password, the encryption dictionary itself is marked as not
            // encrypted. The handler then becomes the security encryptor and is handed to the
            // cross table.
            encryptDictionary.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = handler;
            this.SetComponent(security);
            CrossTable.SetEncryptor(handler);
        }
        return encrypted;
    }

    /// <summary>
    /// Resolves AcroForm. When its field array is missing or empty and the catalog has the
    /// alternative entry, that entry is used instead. Returns null when neither entry resolves to a
    /// dictionary.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary acroForm = PdfCrossTable.Dereference(catalog.GetItem("AcroForm")) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (acroForm != null && acroForm.ContainsKey(""))
        {
            fields = acroForm.GetItem("") as PdfArray;
        }
        if (catalog.ContainsKey("") && fields.GetCount() == 0)
        {
            acroForm = PdfCrossTable.Dereference(catalog.GetItem("")) as PdfDictionary;
        }
        return acroForm;
    }

    /// <summary>
    /// Null when the catalog has no Names entry or it does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetNamesEntry()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary names = PdfCrossTable.Dereference(catalog.GetItem("Names")) as PdfDictionary;
        return names;
    }

    /// <summary>
    /// Page labels are rebuilt before the cross table is saved so they are written with it. The
    /// trailer writer is installed as a component afterwards.
    /// </summary>
    private void WriteDocument(PdfWriter2 writer)
    {
        writer.SetDocument(this);
        if (m_isAddPageNumber)
        {
            BuildPageLabels();
        }
        CrossTable.Save(writer);
        PdfTrailerWriter trailerWriter = new PdfTrailerWriter(writer);
        this.SetComponent(trailerWriter);
    }

    /// <summary>
    /// Writes every byte of mStream from the start, so the appended update follows the unchanged
    /// original content.
    /// </summary>
    private void CopyOriginal(PdfWriter2 writer)
    {
        long length = mStream.Length;
        byte[] data = new byte[length];
        mStream.Position = 0L;
        mStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole input from position 0 into memory, walks back from the last byte over zero
    /// bytes and copies the remainder into a new MemoryStream. Example: 10 bytes ending in two
    /// zeros give an 8-byte stream. The input's own position is moved to its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream inputStream)
    {
        byte[] data = new byte[inputStream.Length];
        inputStream.Position = 0L;
        inputStream.Read(data, 0, data.Length);
        int end = data.Length - 1;
        while (data[end] == 0)
        {
            end--;
        }
        byte[] trimmed = new byte[end + 1];
        Array.Copy(data, trimmed, end + 1);
        MemoryStream stream = new MemoryStream();
        stream.Write(trimmed, 0, trimmed.Length);
        return stream;
    }
}
