/*
 * Loads a PDF from a file path, byte array or stream into an in-memory copy with trailing zero
 * bytes removed, then builds the cross-reference resolver, security handler, catalog, document
 * information, file version and tagging flag in that order. Accessors for attachments, form,
 * bookmarks, document information and conformance level build their objects from catalog or
 * trailer entries on first call and cache them in fields. Saving either appends an incremental
 * update after the original bytes or writes a full document through a temporary resolver, and
 * WriteToFile sends the result to the source stream or the original path. Signature helpers find
 * signature fields in the form and check signed byte ranges against the loaded source bytes.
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

/// <summary>
/// Is used to load, manage and output PDF documents
/// </summary>
internal class ManagedPdfDocument : PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Open password used by InitializeSecurity; a null value is turned into an empty string there
    /// before the check.
    /// </summary>
    private string m_password;
    /// <summary>
    /// The trimmed in-memory copy kept by LoadFromStream; version detection, byte-range reads and
    /// incremental saves all read from it.
    /// </summary>
    private Stream m_sourceStream;
    /// <summary>
    /// Set by InitializeSecurity; Save and WriteToFile compare it with Security.Enabled to decide
    /// whether an incremental update is still possible.
    /// </summary>
    private bool m_encrypted;
    private PdfFormWidget m_form;
    /// <summary>
    /// Makes the page-annotation scan in GetAcroForm run at most once, even when it finds no fields
    /// and leaves m_form null.
    /// </summary>
    private bool m_widgetFieldsCollected;
    private PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, Dispose closes the source stream; the path, byte-array and plain stream
    /// constructors set it.
    /// </summary>
    private bool m_inline;
    private bool m_disposed;
    private PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Scratch buffer that WriteToFile fills with a full rewrite before copying it to m_path.
    /// </summary>
    private MemoryStream m_stream;
    private PdfColorSpace m_colorSpace;
    private PdfAttachmentCollection m_attachments;
    private string m_userPassword;
    private PdfPageNumber m_number;
    private PdfPageNumberCollection m_numbers;
    /// <summary>
    /// Set by AddPageNumber; makes WriteDocument rebuild the page label entries before writing.
    /// </summary>
    private bool m_isNumbersValid;
    private bool m_isOpened;
    private string m_path;
    /// <summary>
    /// None means not yet determined; GetConformanceLevel then tries to detect a level and stores
    /// the result here.
    /// </summary>
    private PdfConformanceLevel m_conformanceLevel;
    /// <summary>
    /// Set only on the incremental branch of Save.
    /// </summary>
    private bool m_isIncrementalSaved;
    private bool m_hasUnsavedChanges;
    private DocumentSecurity m_documentSecurity;

    #endregion

    #region Properties

    internal bool IsOpened()
    {
        return m_isOpened;
    }

    internal void SetOpened(bool value)
    {
        m_isOpened = value;
    }

    public override PdfPageNumber CurrentPageNumber()
    {
        return m_number;
    }

    public override void AddPageNumber(PdfPageNumber value)
    {
        // The collection is created on the first added number, and every add marks the labels for
        // rebuilding on the next save.
        if (m_numbers == null)
            m_numbers = new PdfPageNumberCollection();
        m_isNumbersValid = true;
        m_numbers.Add(value);
    }

    internal string GetUserPassword()
    {
        return m_userPassword;
    }

    internal void SetUserPassword(string value)
    {
        m_userPassword = value;
    }

    /// <summary>
    ///Gets all PdfAttachments in the Pdf Document
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        // With no embedded files dictionary, CreateAttachments builds an empty collection
        // registered under the catalog names; otherwise the existing dictionary is wrapped and
        // handed to the catalog. Either way the collection is cached for later calls.
        if (m_attachments == null)
        {
            PdfDictionaryObject embeddedFiles = GetEmbeddedFilesDictionary();
            if (embeddedFiles == null)
            {
                CreateAttachments();
            }
            else
            {
                m_attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                Catalog.SetAttachments(m_attachments);
            }
        }
        return m_attachments;
    }

    /// <summary>
    /// The colors used in document
    /// </summary>
    public override PdfColorSpace GetColorSpace()
    {
        // Any value other than GrayScale or CMYK reads as RGB, including the field's default
        // value, so an unset document reports RGB.
        if (m_colorSpace != PdfColorSpace.GrayScale && m_colorSpace != PdfColorSpace.CMYK)
        {
            return PdfColorSpace.RGB;
        }
        else
        {
            return m_colorSpace;
        }
    }

    public override void SetColorSpace(PdfColorSpace value)
    {
        // The setter applies the same rule, so passing any other color space stores RGB.
        if (value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
            m_colorSpace = PdfColorSpace.RGB;
        else
            m_colorSpace = value;
    }

    public bool HasUnsavedChanges()
    {
        return m_hasUnsavedChanges;
    }

    public void SetUnsavedChanges(bool value)
    {
        m_hasUnsavedChanges = value;
    }

    /// <summary>
    /// Gets the Interactive form of pdf document.
    /// </summary>
    public override PdfForm GetAcroForm()
    {
        // Three outcomes on the first call: an existing form dictionary is wrapped and each widget
        // page loads its fields; or, with unsaved changes, a new empty form is created and linked
        // from the catalog; or neither, and page annotations are scanned for fields.
        if (m_form == null)
        {
            PdfDictionaryObject formDictionary = GetPageTreeRoot();
            if (formDictionary != null)
            {
                m_form = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.SetForm(m_form);
                if (!PdfPageBase.IsWidgetLoadingDisabled)
                {
                    // Pages are taken from the document that the form's resolver is attached to,
                    // read back through a cast to this type.
                    ManagedPdfDocument owner = m_form.CrossTable.GetDocument() as ManagedPdfDocument;
                    for (int i = 0; i < owner.Pages.Count; i++)
                    {
                        if (owner.Pages[i] is PdfPageWidget)
                            (owner.Pages[i] as PdfPageWidget).LoadFields();
                    }
                }
            }
            else if (HasUnsavedChanges())
            {
                m_form = new PdfFormWidget(CrossTable);
                Catalog.SetProperty("", new PdfReference((PdfWrapper)m_form));
                Catalog.SetForm(m_form);
            }

            // The flag stops the scan from repeating, so later calls on a document without fields
            // return null without walking the pages again.
            if (m_form == null && !m_widgetFieldsCollected)
            {
                m_widgetFieldsCollected = true;
                CollectPageWidgetFields();
            }
        }
        return m_form;
    }

    private void CollectPageWidgetFields()
    {
        // The temporary form serves only as a field factory; fields it creates are moved into the
        // real form.
        PdfFormWidget tempForm = new PdfFormWidget(CrossTable);
        if (PdfPageBase.IsWidgetLoadingDisabled)
            return;

        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
                continue;

            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionaryObject annotation in page.TerminalAnnotation)
            {
                PdfField field = tempForm.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;

                // The real form is created when the first annotation yields a field, so a document
                // with no field-like annotations keeps m_form null.
                if (m_form == null)
                {
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetForm(m_form);
                }
                // Both the raw annotation and the created field are recorded, so terminal fields
                // and the field list stay in step.
                m_form.TerminalFields.Add(annotation);
                m_form.FieldsWidget.AddField(field);
            }
        }
    }

    public override PdfBookmarkCollection GetBookmarks()
    {
        if (m_bookmarks == null)
        {
            // An existing outline entry is dereferenced and its bookmarks loaded; otherwise
            // CreateBookmarks makes an empty collection and links it into the catalog.
            if (Catalog.ContainsKey(""))
            {
                PdfDictionaryObject outlines = ObjectResolver.Dereference(Catalog.GetValue("")) as PdfDictionaryObject;
                m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                m_bookmarks.Load();
            }
            else
            {
                m_bookmarks = CreateBookmarks();
            }
        }
        return m_bookmarks;
    }

    internal DocumentSecurity GetEncryptionSettings()
    {
        // Created on first call and then reused for the life of the document.
        if (m_documentSecurity == null)
            m_documentSecurity = new DocumentSecurity(this);
        return m_documentSecurity;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        m_conformanceLevel = value;
    }

    public override PdfConformanceLevel GetConformanceLevel()
    {
        // A level set explicitly, or one detected earlier, wins; only None starts detection.
        if (m_conformanceLevel != PdfConformanceLevel.None)
            return m_conformanceLevel;

        // Output intents are checked first: one subtype gives Pdf_A1B at once, and another subtype
        // gives Pdf_X1A2001 only when the document information also has a matching version string.
        PdfArray outputIntents = Catalog.GetValue("") as PdfArray;
        if (outputIntents != null)
        {
            for (int i = 0; i < outputIntents.GetCount(); i++)
            {
                PdfDictionaryObject intent = outputIntents.GetItem(i) as PdfDictionaryObject;
                if (intent == null)
                    continue;

                PdfNameToken subtype = intent.GetValue("") as PdfNameToken;
                if (subtype.GetValue() == "")
                {
                    m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.GetValue() == "" && DocumentInformation.Dictionary.ContainsKey(""))
                {
                    PdfString version = DocumentInformation.Dictionary.GetValue("") as PdfString;
                    if (version.GetValue() == "")
                    {
                        m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // With output intents present, a result other than Pdf_A1B (X1A2001 or None) is returned
        // without looking at XMP. A Pdf_A1B result falls through, and the XMP scan below resets it
        // to None if it finds no match.
        if (outputIntents != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            return m_conformanceLevel;

        string partName = "";
        string conformanceName = "";
        XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
        bool found = false;
        // Walks two levels below the xmpmeta element, testing part and conformance attributes
        // first and then, for nodes whose inner XML holds a marker, child elements; the first
        // match ends both loops, with A1B tested before A1A.
        foreach (XmlNode node in xmpmeta.ChildNodes)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlAttribute partAttribute = child.Attributes[partName];
                XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                if (partAttribute != null && conformanceAttribute != null
                    && partAttribute.Value == "" && conformanceAttribute.Value == "")
                {
                    m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }

                if (!child.InnerXml.Contains(""))
                    continue;

                if (child[partName] != null && child[partName].InnerText == ""
                    && child[conformanceName] != null && child[conformanceName].InnerText == "")
                {
                    m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }

                if (child[partName] != null && child[partName].InnerText == ""
                    && child[conformanceName] != null && child[conformanceName].InnerText == "")
                {
                    m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                    found = true;
                    break;
                }
            }
            if (found)
                break;
        }

        // Without any XMP match the stored level becomes None, so the next call runs detection
        // again.
        if (!found)
            m_conformanceLevel = PdfConformanceLevel.None;
        return m_conformanceLevel;
    }

    #endregion

    #region Constructor

    /// <summary>
    ///Creates an PDF document by opening a PDF file at the specified path.
    /// </summary>
    /// <param name="filePath">A file path</param>
    public ManagedPdfDocument(string filePath) : this(OpenFileForReading(filePath), true)
    {
        // The chained constructor copies the file into memory and disposes the file stream (close
        // is true); m_path lets WriteToFile write back to the same file.
        m_inline = true;
        m_path = filePath;
    }

    /// <summary>
    /// Creates an PDF document by opening a PDF file at the specified path ,
    /// and it is encrypted.
    /// </summary>
    /// <param name="filePath">A file path</param>
    /// <param name="pswd">The open password of this document</param>
    public ManagedPdfDocument(string filePath, string pswd) : this(OpenFileForReading(filePath), pswd)
    {
        // Chains to the stream-and-password constructor, which stores the password before loading
        // so the security check can use it.
        m_inline = true;
        SetUserPassword(pswd);
        m_path = filePath;
    }

    /// <summary>
    /// Creates an PDF document from a byte data.
    /// </summary>
    /// <param name="data">A byte array that represent a PDF document in memory</param>
    public ManagedPdfDocument(byte[] data) : this(OpenBytes(data), true)
    {
        // The temporary stream over the array is disposed after the copy, since close is true.
        m_inline = true;
    }

    /// <summary>
    /// Creates an PDF document from a byte data,
    /// and it is encrypted.
    /// </summary>
    /// <param name="data">A byte array that represent a PDF document in memory</param>
    /// <param name="pswd">The open password of this document</param>
    public ManagedPdfDocument(byte[] data, string pswd) : this(OpenBytes(data), pswd)
    {
        SetUserPassword(pswd);
        m_inline = true;
    }

    internal ManagedPdfDocument(Stream stream, bool close)
    {
        // Each constructor allocates the scratch buffer used later by WriteToFile.
        m_stream = new MemoryStream();

        if (stream == null)
            throw new ArgumentNullException("stream");

        // The whole input is copied from its start into a new memory stream, so loading never
        // reads the caller's stream again.
        Stream newstream = TrimTrailingZeros(stream);
        // Only this copy is kept, so disposing the original here leaves the document usable.
        if (close)
            stream.Dispose();
        LoadFromStream(newstream);
    }

    internal ManagedPdfDocument(Stream stream, string pswd, bool close)
    {
        m_stream = new MemoryStream();

        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream newstream = TrimTrailingZeros(stream);
        if (close)
            stream.Dispose();
        // Stored before loading because InitializeSecurity reads m_password during LoadFromStream.
        m_password = pswd;
        LoadFromStream(newstream);
    }

    /// <summary>
    /// Creates an PDF document from a stream.
    /// </summary>
    /// <param name="stream">A stream that represent a PDF document</param>
    public ManagedPdfDocument(Stream stream)
    {
        m_stream = new MemoryStream();

        if (stream == null)
            throw new ArgumentNullException("stream");

        Stream newstream = TrimTrailingZeros(stream);
        // The caller keeps ownership of the given stream; m_inline is set only after loading, so
        // Dispose closes the in-memory copy, not the caller's stream.
        LoadFromStream(newstream);
        m_inline = true;
    }

    /// <summary>
    /// Creates an PDF document from a stream,
    /// and it is encrypted.
    /// </summary>
    /// <param name="stream">A stream that represent a PDF document</param>
    /// <param name="pswd">The open password of this document</param>
    public ManagedPdfDocument(Stream stream, string pswd)
    {
        m_stream = new MemoryStream();

        if (stream == null)
            throw new ArgumentNullException("stream");
        // Unlike the other password paths, a null password is rejected here instead of becoming
        // empty.
        if (pswd == null)
            throw new ArgumentNullException("");

        m_password = pswd;
        Stream newstream = TrimTrailingZeros(stream);
        LoadFromStream(newstream);
    }

    #endregion

    #region destructor

    ~ManagedPdfDocument()
    {
        // Runs only if Dispose was not called; page renderers are left alone, but an inline source
        // stream is still closed.
        Dispose(false);
    }

    #endregion

    private static Stream OpenFileForReading(string filePath)
    {
        // The path must be non-null and point to an existing file, or an argument exception is
        // thrown.
        if (filePath == null)
            throw new ArgumentNullException("");
        if (!File.Exists(filePath))
            throw new ArgumentException("", "");

        FileInfo info = new FileInfo(filePath);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        // Read-only files are opened with OpenRead; others are opened for reading with read
        // sharing, falling back to OpenRead if that open fails with an IOException.
        if (readOnly)
            return info.OpenRead();

        try
        {
            return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            return info.OpenRead();
        }
    }

    private static Stream OpenBytes(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("");
        // The MemoryStream wraps the caller's array; TrimTrailingZeros then copies its bytes, so
        // later changes to the array do not reach the document.
        return new MemoryStream(data);
    }

    /// <summary>
    /// Writes the document back to the file or stream it was loaded from.
    /// </summary>
    public void WriteToFile()
    {
        // Rewinds the source copy and requires it to be writable before any output is produced.
        m_sourceStream.Position = 0L;
        if (!m_sourceStream.CanWrite)
            throw new PdfException("");

        using (PdfWriter writer = new PdfWriter(m_sourceStream))
        {
            // Same test as in Save: encryption state unchanged since loading and incremental
            // updates enabled; then Save writes straight into the source stream.
            if (Security.Enabled == m_encrypted
                && (!m_encrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && m_sourceStream.CanWrite)
            {
                writer.SetPosition(0L);
                Save(m_sourceStream);
                return;
            }

            // Full rewrite path: the scratch buffer is emptied and refilled by Save. Documents
            // loaded from bytes or a stream have no path, so the output stays in m_stream.
            m_stream.SetLength(0L);
            Save(m_stream);
            if (string.IsNullOrEmpty(m_path))
                return;

            // FileMode.Create truncates the existing file, then the whole rewritten buffer is
            // copied into it in one write.
            using (FileStream file = new FileStream(m_path, FileMode.Create, FileAccess.Write))
            {
                int length = (int)m_stream.Length;
                m_stream.Position = 0L;
                byte[] buffer = new byte[length];
                m_stream.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }

    public void EnsureFormWidget()
    {
        // Creates an empty form, links it from the catalog by reference and registers it, only
        // when no form is cached yet, so repeated calls do nothing more.
        if (m_form == null)
        {
            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("", new PdfReference((PdfWrapper)m_form));
            Catalog.SetForm(m_form);
        }
    }

    #region Signatures

    internal override bool VerifySignature(string signatureName)
    {
        // Flow: check the name, require a form with fields, find the named field, resolve its
        // signature dictionary (reference or direct), read the signed byte ranges, verify them,
        // then check coverage of the file.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget form = (PdfFormWidget)Form;
        // A form that exists but has no fields is reported as an error, not as a missing
        // signature.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        PdfSignatureFieldWidget signatureField = FindSignatureField(form, signatureName);
        if (signatureField == null)
            throw new ApplicationException(string.Format("", signatureName));

        PdfDictionaryObject fieldDictionary = signatureField.Dictionary;
        try
        {
            PdfDictionaryObject signature;
            if (fieldDictionary.GetValue("") is PdfReference)
                signature = (fieldDictionary.GetValue("") as PdfReference).GetObject() as PdfDictionaryObject;
            else
                signature = fieldDictionary.GetValue("") as PdfDictionaryObject;

            if (signature == null)
                return false;

            PdfArray byteRange = signature.GetValue("") as PdfArray;
            byte[] signedBytes = ReadByteRange(byteRange);
            // The decoder built from the signature dictionary checks the bytes gathered from the
            // byte ranges.
            bool valid = PdfStreamDecoder.FromDictionary(signature).Verify(signedBytes);
            if (valid)
            {
                // The end of the last range must equal the source length, so bytes appended after
                // signing make the result false. Example: ranges [0 100 200 300] give 200 + 300 =
                // 500; a 500-byte source stays valid, a 520-byte one does not.
                long coveredLength = 0;
                if (byteRange.GetCount() >= 2)
                {
                    int offset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).IntValue();
                    int length = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).IntValue();
                    coveredLength = (long)offset + length;
                }
                if (m_sourceStream.Length != coveredLength)
                    valid = false;
            }
            return valid;
        }
        catch (Exception)
        {
            // Any failure inside, including a malformed byte range from ReadByteRange, is rethrown
            // as an argument exception naming the signature.
            throw new ArgumentException(string.Format("", signatureName));
        }
    }

    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        // A field matches by its signature's name first and then by a string entry in its
        // dictionary; the first match in field order is returned.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;

            if (fieldDictionary != null && fieldDictionary.GetValue("") != null
                && (fieldDictionary.GetValue("") as PdfString).GetValue() == signatureName)
                return field;
        }
        return null;
    }

    internal bool ContainsSignature()
    {
        // Returns true when a signature field's referenced annotation dictionaries hold a marker
        // string; otherwise the result depends only on whether the catalog's form dictionary has a
        // certain entry.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionaryObject fieldDictionary = signatureField.Dictionary;
            if (!fieldDictionary.ContainsKey(""))
                continue;

            PdfArray references = ObjectResolver.Dereference(fieldDictionary.GetValue("")) as PdfArray;
            foreach (PdfDictionaryObject reference in references)
            {
                if (reference.ContainsKey("")
                    && (ObjectResolver.Dereference(reference.GetValue("")) as PdfString).GetValue() == "")
                    return true;
            }
        }

        PdfDictionaryObject formDictionary = ObjectResolver.Dereference(Catalog.GetValue("")) as PdfDictionaryObject;
        if (formDictionary == null)
            return false;
        return formDictionary.ContainsKey("");
    }

    internal void RemoveSignatureField()
    {
        // Signature fields whose referenced dictionaries hold the marker string are removed from
        // the field list, then one entry is removed from the catalog's form dictionary.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionaryObject fieldDictionary = signatureField.Dictionary;
            if (!fieldDictionary.ContainsKey(""))
                continue;

            PdfArray references = ObjectResolver.Dereference(fieldDictionary.GetValue("")) as PdfArray;
            foreach (PdfDictionaryObject reference in references)
            {
                if (reference.ContainsKey("")
                    && (ObjectResolver.Dereference(reference.GetValue("")) as PdfString).GetValue() == "")
                    form.FieldsWidget.Remove(signatureField);
            }
        }

        PdfDictionaryObject formDictionary = ObjectResolver.Dereference(Catalog.GetValue("")) as PdfDictionaryObject;
        if (formDictionary.ContainsKey(""))
            formDictionary.Remove("");
    }

    internal byte[] GetSignatureBytes(string signatureName)
    {
        // Returns null when there is no signature dictionary, when its content entry is a stream
        // object, or when decoding throws.
        PdfDictionaryObject signature = GetSignatureDictionary(signatureName);
        if (signature == null)
            return null;

        byte[] data;
        try
        {
            IPdfPrimitive contents = signature.GetValue("");
            if (contents is PdfStreamObject)
                data = null;
            else
                data = PdfStreamDecoder.FromDictionary(signature).GetData();
        }
        catch
        {
            return null;
        }
        return data;
    }

    internal byte[] GetSignatureContents(string signatureName)
    {
        // Returns the raw bytes of the content string; a missing or non-string entry becomes an
        // argument exception naming the signature.
        PdfDictionaryObject signature = GetSignatureDictionary(signatureName);
        if (signature == null)
            return null;

        byte[] contents;
        try
        {
            contents = (signature.GetValue("") as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format("", signatureName));
        }
        return contents;
    }

    internal PdfDictionaryObject GetSignatureDictionary(string signatureName)
    {
        // Unlike FindSignatureField, fields are matched only by the string entry in the field
        // dictionary, and the first match's signature value is resolved through a reference when
        // needed.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException("");

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException("");

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (signatureField == null)
                continue;

            PdfDictionaryObject fieldDictionary = signatureField.Dictionary;
            if (fieldDictionary == null || fieldDictionary.GetValue("") == null)
                continue;
            if ((fieldDictionary.GetValue("") as PdfString).GetValue() != signatureName)
                continue;

            if (fieldDictionary.GetValue("") is PdfReference)
                return (fieldDictionary.GetValue("") as PdfReference).GetObject() as PdfDictionaryObject;
            return fieldDictionary.GetValue("") as PdfDictionaryObject;
        }
        return null;
    }

    private byte[] ReadByteRange(PdfArray byteRange)
    {
        // The array holds (start, length) pairs, so an odd count is rejected. A first pass checks
        // each pair is non-negative and lies inside the source, and that the total does not exceed
        // the source length, before anything is allocated.
        if (byteRange == null || byteRange.GetCount() % 2 != 0)
            throw new PdfException("");

        long sourceLength = m_sourceStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).IntValue();
            int length = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue();
            if (start < 0 || length < 0 || (long)start + length > sourceLength)
                throw new PdfException("");
            total += length;
            if (total > sourceLength)
                throw new PdfException("");
        }

        // Second pass copies each range into the buffer back to back. Example: [0 100 200 300]
        // gives 400 bytes, with source bytes 0 to 99 first and then 200 to 499.
        byte[] buffer = new byte[total];
        int offset = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).IntValue();
            int length = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue();
            ReadSourceBytes(buffer, start, offset, length);
            offset += length;
        }
        return buffer;
    }

    private int ReadSourceBytes(byte[] buffer, int position, int offset, int count)
    {
        // The previous position is restored after the read, so reading a range does not move the
        // source stream for other callers.
        long oldPosition = m_sourceStream.Position;
        m_sourceStream.Seek((long)position, SeekOrigin.Begin);
        int read = m_sourceStream.Read(buffer, offset, count);
        m_sourceStream.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    #endregion

    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection and registers the new empty one as the embedded files of
        // a newly created names entry.
        m_attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // The new empty collection is linked from the catalog by reference, so it is written with
        // the document.
        m_bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("", new PdfReference((PdfWrapper)m_bookmarks));
        return m_bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // Preparation runs before the save mode is chosen, on both paths.
            PrepareForSave();

            // Incremental only when encryption is unchanged since loading, incremental updates are
            // enabled, and the version detected from the source still equals
            // FileStructure.Version; changing the version forces a full write.
            if (Security.Enabled == m_encrypted
                && (!m_encrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && DetectVersion(false) == FileStructure.Version)
            {
                // Incremental: the original bytes are copied to the output first and the update is
                // written after them.
                WriteOriginalBytes(writer);
                m_isIncrementalSaved = true;
                WriteDocument(writer);
                return;
            }

            ObjectResolver crossTable = CrossTable;
            // Full write: a fresh resolver over the same source stream and encryption dictionary
            // is used for output; the finally block restores the original resolver even if writing
            // throws.
            SetCrossTable(new ObjectResolver(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
            CrossTable.AttachDocument(this);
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

    #region internal Method

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> list)
    {
        // A form is created only when there are fields to add; each field is then added together
        // with its target page.
        if (list.Count > 0 && Form == null)
            EnsureFormWidget();

        for (int i = 0; i < list.Count; i++)
            Form.Fields.Add(list[i], page);
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> list)
    {
        return Pages.Clone(doc, page, list);
    }

    /// <summary>
    /// Gets the document information
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        // Built once from the trailer's info dictionary, falling back to the base class
        // information when none resolves; loading may already have set it through
        // SyncDocumentInformation.
        if (m_documentInformation == null)
        {
            PdfDictionaryObject dic = CrossTable.GetTrailer();
            PdfDictionaryObject info = ObjectResolver.Dereference(dic.GetValue("")) as PdfDictionaryObject;
            if (info == null)
                m_documentInformation = base.DocumentInformation;
            else
                m_documentInformation = new PdfDocumentInformation(info, Catalog);
        }

        return m_documentInformation;
    }

    /// <summary>
    /// Gets the default interactive form in the Pdf Document
    /// </summary>
    internal override PdfForm GetForm()
    {
        // Always returns a form, creating and linking an empty one when none exists.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            EnsureFormWidget();

        return Form;
    }

    #endregion

    #region Dispose()

    /// <summary>
    ///Disposes a PDF Document object.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    private void Dispose(bool disposing)
    {
        // The flag makes repeated calls, and the finalizer after an explicit Dispose, return at
        // once.
        if (m_disposed)
            return;
        m_disposed = true;

        // Page renderers are disposed only on the explicit path, not from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }

        // Only documents marked inline close their source stream here.
        if (m_inline && m_sourceStream != null)
        {
            m_sourceStream.Close();
            m_sourceStream.Dispose();
        }

        // References are cleared even when the stream was left open.
        m_sourceStream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    #endregion

    /// <summary>
    /// Closes the document with additional cleaning operation.
    /// </summary>
    /// <param name="completing">Indicates if the closing process should gracefully complete.</param>
    public override void Close(bool completing)
    {
        // Sections are cleared before the base close runs, and Dispose follows, so the document is
        // unusable afterwards.
        m_sections = null;
        base.Close(completing);
        Dispose();
    }

    /// <summary>
    /// Creates a new object that is a copy of the current document.
    /// </summary>
    /// <returns>A new object that is a copy of the current document.</returns>
    public override object Clone()
    {
        //Shallow Copy
        return MemberwiseClone();
    }

    /// <summary>
    /// Makes sure the catalog has a page labels dictionary and replaces its number array with pairs
    /// of start index and label, one pair per top-level kid of the page tree root; m_numbers is
    /// read by kid index and needs an entry for each kid.
    /// </summary>
    internal void RebuildPageTree()
    {
        PdfDictionaryObject labels = Catalog.GetValue("") as PdfDictionaryObject;
        if (labels == null)
        {
            labels = new PdfDictionaryObject();
            Catalog.SetValue("", labels);
        }

        PdfArray numbers = new PdfArray();
        labels.SetValue("", numbers);
        IPdfPrimitive pagesEntry = Catalog.GetValue("");
        PdfDictionaryObject pagesDictionary = CrossTable.Resolve(pagesEntry) as PdfDictionaryObject;
        PdfArray kids = pagesDictionary.GetValue("") as PdfArray;
        int pageIndex = 0;
        // Example: two kids holding 3 and 2 entries give [0 label0 3 label1], each start being the
        // running total of earlier kids' page-array counts.
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = m_numbers[i];
            // A null entry in the list gets a default page number.
            if (number == null)
                number = new PdfPageNumber();

            numbers.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.GetItem(i) as PdfReference;
            PdfDictionaryObject kid = CrossTable.Resolve(kidReference) as PdfDictionaryObject;
            PdfArray kidPages = kid.GetValue("") as PdfArray;
            pageIndex += kidPages.GetCount();
            numbers.Add(((PdfWrapper)number).GetElement());
        }
    }

    internal override bool IsEncrypted()
    {
        return m_encrypted;
    }

    #region Loading

    private void LoadFromStream(Stream stream)
    {
        // The resolver seeks freely, so the stream must be both readable and seekable.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException("", "");

        m_sourceStream = stream;
        PdfTrailer trailer = new PdfTrailer();
        SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        ObjectResolver crossTable = new ObjectResolver(stream, (PdfDocumentBase)this);
        // When the cross-reference table is not valid, entries are rebuilt by scanning the stream
        // and loaded into the table before the resolver is used.
        if (!crossTable.GetXrefTable().IsValid)
        {
            PdfXrefWriter xrefReader = new PdfXrefWriter(stream, crossTable.GetXrefTable());
            Dictionary<long, PdfXrefEntry> entries = xrefReader.ReadEntries();
            crossTable.GetXrefTable().SetEntries(entries, crossTable);
        }

        SetCrossTable(crossTable);
        // Security is set up before the catalog is read, since InitializeSecurity installs the
        // handler on the resolver used to fetch later objects.
        m_encrypted = InitializeSecurity();
        SetCatalog(CreateCatalog());
        SyncDocumentInformation();
        // Version detection runs after the catalog exists because DetectVersion reads a catalog
        // entry.
        ReadFileVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // Sets the tagged flag only when the mark info dictionary has the boolean entry; otherwise
        // the flag keeps its current value.
        PdfDictionaryObject markInfo = CrossTable.GetCatalogDictionary().GetValue("") as PdfDictionaryObject;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBoolean marked = markInfo.GetValue("") as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void ReadFileVersion()
    {
        // The LoadFile flag is set only around detection, and the loading argument lets the 1.2
        // branch disable incremental updates.
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion DetectVersion(bool loading)
    {
        // Version 1.5 is returned when the header prefix is missing, no second line exists, or the
        // line matches none of the known values.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(m_sourceStream);
        reader.SetPosition(0L);
        string header = reader.ReadLine();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(""))
        {
            IPdfPrimitive value = Catalog.GetValue("");
            if (value is PdfReference)
                value = (value as PdfReference).GetObject();
            // A version from the catalog, prefixed to match the header form, takes over when the
            // header sorts lower under string.Compare.
            catalogVersion = string.Concat("", (value as PdfNameToken).GetValue());
        }

        if (!header.StartsWith(""))
            return version;

        // The first line only has to start with the prefix; the value compared below is the next
        // line read.
        header = reader.ReadLine();
        if (header == null)
            return version;

        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;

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
            // Only during loading does this branch turn incremental updates off.
            if (loading)
                FileStructure.IncrementalUpdate = false;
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

    private PdfCatalogObject CreateCatalog()
    {
        PdfCatalogObject catalog = new PdfCatalogObject(this, CrossTable.GetCatalogDictionary());
        // The raw catalog dictionary is replaced in the object table by its wrapper, so later
        // lookups and writes use the wrapper.
        PdfObjects.Replace((IPdfPrimitive)CrossTable.GetCatalogDictionary(), (IPdfPrimitive)catalog);
        CheckOpenState(catalog);
        return catalog;
    }

    private void CheckOpenState(PdfDictionaryObject catalog)
    {
        // Marks the document opened when one catalog entry, reference or direct, leads to a
        // dictionary with a given key; if not yet marked, a second catalog entry is checked the
        // same way.
        if (catalog.ContainsKey(""))
        {
            if (catalog.GetValue("") is PdfReference)
            {
                PdfDictionaryObject target = (catalog.GetValue("") as PdfReference).GetObject() as PdfDictionaryObject;
                if (target != null && target.ContainsKey(""))
                    SetOpened(true);
            }
            else if (catalog.GetValue("") is PdfDictionaryObject)
            {
                PdfDictionaryObject target = catalog.GetValue("") as PdfDictionaryObject;
                if (target.ContainsKey(""))
                    SetOpened(true);
                else if (target.ContainsKey(""))
                    SetOpened(true);
            }
        }

        if (IsOpened() || !catalog.ContainsKey(""))
            return;

        if (catalog.GetValue("") is PdfReference)
        {
            PdfDictionaryObject target = (catalog.GetValue("") as PdfReference).GetObject() as PdfDictionaryObject;
            if (target != null && target.ContainsKey(""))
            {
                SetOpened(true);
                return;
            }
            if (target != null && target.ContainsKey(""))
                SetOpened(true);
        }
        else if (catalog.GetValue("") is PdfDictionaryObject)
        {
            PdfDictionaryObject target = catalog.GetValue("") as PdfDictionaryObject;
            if (target.ContainsKey(""))
            {
                SetOpened(true);
                return;
            }
            if (target.ContainsKey(""))
                SetOpened(true);
        }
    }

    private void SyncDocumentInformation()
    {
        PdfDictionaryObject info = null;
        // The info entry may be a reference or a direct dictionary; a direct one is wrapped in a
        // reference and added to the object table so it is written as its own object.
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue("");
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = ObjectResolver.Dereference(infoEntry) as PdfDictionaryObject;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                info = ObjectResolver.Dereference((IPdfPrimitive)reference) as PdfDictionaryObject;
                if (info != null)
                    CrossTable.GetObjectTable().Add(info);
            }
        }

        // Only for encrypted documents with XMP metadata, each info string present that differs
        // from a non-empty XMP value (producer, first creator, default title, creator tool, create
        // and modify dates) is overwritten with the XMP value.
        if (info != null && m_encrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey("") && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetValue("") as PdfString).GetValue())
                info.SetValue("", new PdfString(metadata.PDFSchema.GetProducer()));

            if (info.ContainsKey("") && metadata.DublinCoreSchema.GetCreator().GetValues() != null
                && metadata.DublinCoreSchema.GetCreator().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetValues()[0] != (info.GetValue("") as PdfString).GetValue())
                info.SetValue("", new PdfString(metadata.DublinCoreSchema.GetCreator().GetValues()[0]));

            if (info.ContainsKey("") && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultValue() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultValue() != (info.GetValue("") as PdfString).GetValue())
                info.SetValue("", new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultValue()));

            if (info.ContainsKey("") && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetValue("") as PdfString).GetValue())
                info.SetValue("", new PdfString(metadata.BasicSchema.GetCreatorTool()));

            if (info.ContainsKey("") && metadata.BasicSchema != null)
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                if (createDate.ToString() != string.Empty
                    && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue("") as PdfString).GetValue())
                {
                    DateTime date = metadata.BasicSchema.GetCreateDate();
                    // Dates are compared using their default string form but stored using the
                    // format string given here.
                    info.SetValue("", new PdfString(date.ToString("")));
                }
            }

            if (info.ContainsKey("") && metadata.BasicSchema != null)
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                if (modifyDate.ToString() != string.Empty
                    && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue("") as PdfString).GetValue())
                {
                    DateTime date = metadata.BasicSchema.GetModifyDate();
                    info.SetValue("", new PdfString(date.ToString("")));
                }
            }
        }

        if (info != null)
        {
            // The wrapper replaces the raw info dictionary in the object table, so edits through
            // document information reach the written file.
            m_documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace((IPdfPrimitive)info, ((PdfWrapper)m_documentInformation).GetElement());
        }
    }

    private bool InitializeSecurity()
    {
        bool encrypted = false;
        PdfDictionaryObject trailer = CrossTable.GetTrailer();
        PdfDictionaryObject encryptionDictionary = CrossTable.GetEncryptionDictionary();
        // No encryption dictionary means the document is treated as unencrypted and no handler is
        // installed.
        if (encryptionDictionary == null)
            return encrypted;

        if (m_password == null)
            m_password = string.Empty;

        // Encrypted documents must have a trailer ID; its first element is passed to the password
        // check.
        IPdfPrimitive id = trailer.GetValue("");
        if (id == null)
            throw new PdfDocumentException("");

        PdfArray idArray = id as PdfArray;
        PdfString firstId = idArray.GetItem(0) as PdfString;
        encrypted = true;
        PdfSecurityHandler handler = new PdfSecurityHandler();
        if (encryptionDictionary.ContainsKey(""))
            handler.SetEncryptMetadata((encryptionDictionary.GetValue("") as PdfBoolean).GetValue());

        handler.ReadDictionary(encryptionDictionary);
        // A wrong password stops loading with a document exception.
        if (!handler.CheckPassword(m_password, firstId))
            throw new PdfDocumentException("");

        encryptionDictionary.SetEncrypt(false);
        // The handler is installed both as the document's security encryptor and on the resolver,
        // so objects read afterwards go through it.
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = handler;
        SetSecurity(security);
        CrossTable.SetEncryptor(handler);
        return encrypted;
    }

    internal PdfDictionaryObject GetPageTreeRoot()
    {
        PdfCatalogObject catalog = Catalog;
        // Resolves one catalog entry to a dictionary and reads its field array; when that array is
        // absent or empty and the catalog has another entry, that entry's dictionary is returned
        // instead. The result can be null.
        PdfDictionaryObject formDictionary = ObjectResolver.Dereference(catalog.GetValue("")) as PdfDictionaryObject;
        PdfArray fields = new PdfArray();
        if (formDictionary != null && formDictionary.ContainsKey(""))
            fields = formDictionary.GetValue("") as PdfArray;

        if (catalog.ContainsKey("") && fields.GetCount() == 0)
            formDictionary = ObjectResolver.Dereference(catalog.GetValue("")) as PdfDictionaryObject;

        return formDictionary;
    }

    private PdfDictionaryObject GetEmbeddedFilesDictionary()
    {
        PdfCatalogObject catalog = Catalog;
        return ObjectResolver.Dereference(catalog.GetValue("")) as PdfDictionaryObject;
    }

    #endregion

    #region Writing

    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument((PdfDocumentBase)this);
        // Page labels are rebuilt only when page numbers were added since loading.
        if (m_isNumbersValid)
            RebuildPageTree();

        CrossTable.Save(writer);
        // The resolver writes all objects first, and a new incremental section is created on the
        // writer afterwards.
        PdfIncrementalSection section = new PdfIncrementalSection(writer);
        SetIncrementalSection(section);
    }

    private void WriteOriginalBytes(PdfWriter writer)
    {
        // Copies the whole source copy into the output in one read and one write.
        long length = m_sourceStream.Length;
        byte[] buffer = new byte[length];
        m_sourceStream.Position = 0L;
        m_sourceStream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    private Stream TrimTrailingZeros(Stream stream)
    {
        // Reads the whole stream from its start into an array, scans back past zero bytes at the
        // end, and copies the rest into a new memory stream. Example: a file followed by three
        // zero bytes loses exactly those three.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0)
            last--;

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        data = null;
        // The returned stream's position is left at its end after the write.
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }

    #endregion
}
