/*
 * Loads a PDF from a path, a byte array or a stream into an in-memory copy, then builds the object
 * resolver, decrypts the file if it is protected, and wraps the catalog. The form, attachments,
 * bookmarks and conformance level are built the first time they are read and then kept in fields.
 * Saving either appends to a byte copy of the source or rewrites the file through a temporary
 * resolver, depending on encryption state, the incremental-update setting and the version.
 * Signature members find signature fields in the form, read the signed byte ranges from the input
 * stream and verify them. Init must finish before any member that reads Catalog or CrossTable
 * runs.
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
using LanvoDex.Widget;

/// <summary>
/// Represents PDF document.
/// </summary>
internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
    #region Properties

    /// <summary>
    /// Backed by the isLoading field. CheckCatalog sets it to true when certain catalog entries are
    /// present, and nothing in this class sets it back to false.
    /// </summary>
    internal bool Modified
    {
        get { return isLoading; }
        set { isLoading = value; }
    }

    /// <summary>
    /// Gets the page number after added page into doc
    /// </summary>
    public override PdfPageNumber AddPageNumber
    {
        get
        {
            return pageNumber;
        }
        // Each assignment appends to pageNumbers, duplicates included, and sets hasPageNumbers so
        // WriteDocument calls SetMultiPageNumberCollect. The getter returns the separate
        // pageNumber field, not the collection.
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            hasPageNumbers = true;
            pageNumbers.Add(value);
        }
    }

    internal string EncryptionPassword
    {
        get { return password; }
        set { password = value; }
    }

    /// <summary>
    /// Gets  attachments collection.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            IImageObject attachmentsDictionary = null;
            // Built once and then cached. A dictionary found in the catalog is wrapped and
            // registered with the catalog. Otherwise AddAttachments stores a new empty collection
            // in the attachments field, which is returned below.
            if (attachments == null)
            {
                attachmentsDictionary = GetAttachmentsDictionary();
                if (attachmentsDictionary != null)
                {
                    attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    Catalog.ApplyAttachments(attachments);
                }
                else
                {
                    AddAttachments();
                }

            }
            return attachments;
        }
    }

    /// <summary>
    /// Gets or sets  PDF document outline color space.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value other than RGB, CMYK or GrayScale reads back as RGB.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK
                || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // GrayScale and CMYK are stored as given and every other value is stored as RGB, so
            // the getter's fallback is only reached through the field itself.
            switch (value)
            {
                case PdfColorSpace.GrayScale:
                    this.colorSpace = value;
                    break;
                case PdfColorSpace.CMYK:
                    this.colorSpace = value;
                    break;
                default:
                    this.colorSpace = PdfColorSpace.RGB;
                    break;
            }
               
        }
    }

    /// <summary>
    /// Gets or sets whether an empty form is created when the document has none.
    /// </summary>
    public bool AllowCreateForm
    {
        // Backed by the formReadOnly field. When true, the Form getter builds an empty form if the
        // catalog yields no form dictionary.
        get { return formReadOnly; }
        set { formReadOnly = value; }
    }

    /// <summary>
    /// Gets the PDF form.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            // Resolution order: a form dictionary from GetAcroForm, then an empty form when
            // AllowCreateForm is true, then a scan of page annotations. While form stays null,
            // each call repeats the dictionary lookup but not the scan.
            if (form == null)
            {
                IImageObject acroForm = GetAcroForm();

                if (acroForm != null)
                {
                    form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.ApplyForm(form);
                }
                else if (AllowCreateForm)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty("", new PdfReferenceObject(form));
                    Catalog.ApplyForm(form);
                }

                // formInitialized makes the annotation scan run at most once per instance, even
                // when it finds no fields and form is still null afterwards.
                if (form == null && !formInitialized)
                {
                    formInitialized = true;
                    CollectFormFields();
                }

                // NeedAppearances is copied only when a dictionary was found. A missing entry, or
                // one that is not a boolean, gives false.
                if (acroForm != null && form != null)
                {
                    if (acroForm.ContainsKey("") && acroForm[""] is PdfBooleanObject)
                        form.NeedAppearances = (acroForm[""] as PdfBooleanObject).Value;
                    else
                        form.NeedAppearances = false;
                }
            }

            return form;
        }
    }

    /// <summary>
    /// Builds a form from page annotations when the catalog has none. tempForm serves only to turn
    /// annotations into fields. The real form is created and applied to the catalog on the first
    /// annotation that yields a field, so a document with no field annotations keeps a null form.
    /// </summary>
    private void CollectFormFields()
    {
        PdfFormWidget tempForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // When the static PdfPageBase.SkipFormFields flag is set, no pages are scanned and form
        // stays as it was.
        if (PdfPageBase.SkipFormFields)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            // Only pages loaded as PdfPageWidget expose TerminalAnnotation, so other page types
            // are skipped.
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (IImageObject annotation in page.TerminalAnnotation)
            {
                field = tempForm.FieldsWidget.CreateField(annotation);
                if (field == null)
                {
                    continue;
                }
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.ApplyForm(form);
                }
                // The raw annotation and the field built from it are both recorded, in page order
                // and then annotation order.
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.AddField(field);
            }
        }
    }

    #region BookmarkDictionary

    /// <summary>
    /// Gets the bookmarks collections.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // Built once. When the catalog holds the entry, its dereferenced dictionary is wrapped
            // and EnsureUniqueBookmarks runs on it. Otherwise NewOutLines creates an empty
            // collection and also registers it in the catalog.
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey(""))
                {
                    IImageObject outlines = ObjectResolver.Dereference
                        (Catalog[""])
                        as IImageObject;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.EnsureUniqueBookmarks();
                }
                else
                {
                    bookmarks = NewOutLines();
                }
            }
            return bookmarks;
        }
    }
    #endregion

    internal DocumentWriter xefDoc
    {
        // Creates a single DocumentWriter bound to this document on first access and reuses it
        // afterwards.
        get
        {
            if (documentWriter == null)
                documentWriter = new DocumentWriter(this);
            return documentWriter;
        }
    }

    /// <summary>
    /// Gets or sets the PDF conformance level.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level that is already known, whether from the setter or from an earlier read, is
            // returned without looking at the file again.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }

            // The catalog entry may be stored inline or as an indirect reference, so a reference
            // is resolved before the array cast.
            IPdfPrimitive obj = Catalog[""];
            if (obj is PdfReferenceObject)
            {
                obj = (obj as PdfReferenceObject).GetObject();
            }
            IntegerArrayObject outputIntents = obj as IntegerArrayObject;

            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    // Each intent may be inline or indirect. Entries that resolve to neither a
                    // dictionary nor a reference to one are skipped.
                    IImageObject intent = outputIntents[i] as IImageObject;
                    if (intent == null && outputIntents[i] is PdfReferenceObject)
                    {
                        intent = (outputIntents[i] as PdfReferenceObject).GetObject() as IImageObject;
                    }
                    if (intent == null)
                    {
                        continue;
                    }

                    NameObject subType = intent[""] as NameObject;
                    // The first intent whose subtype matches ends the loop. The second case also
                    // requires a matching version string in the document information dictionary.
                    if (subType.Value == "")
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subType.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                    {
                        PdfStringObject version = DocumentInformation.Dictionary[""] as PdfStringObject;
                        if (version.Value == "")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP stage runs when there is no intents array, or when the intents gave Pdf_A1B.
            // Its result replaces the earlier one: if intents gave Pdf_A1B and the XMP has no
            // match, the level ends as None. When intents exist without an A1B match, this stage
            // is skipped and the result stays None or Pdf_X1A2001.
            if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string strConformance = string.Empty;
                string strPart = string.Empty;
                XmlElement XmpElement = DocumentInformation.XmpMetadata.Xmpmeta;
                bool flag = false;
                // Walks the second-level nodes under the xmpmeta element. The first match stops
                // both loops through flag.
                foreach (XmlNode element1 in XmpElement.ChildNodes)
                {
                    foreach (XmlNode element in element1.ChildNodes)
                    {
                        // Checks the attribute form first, so a node can match here even when its
                        // inner XML lacks the pdfaid text that the element-form check below
                        // requires.
                        XmlAttribute attConf = element.Attributes[strConformance];
                        XmlAttribute attPart = element.Attributes[strPart];

                        if (attConf != null && attPart != null
                            && attConf.Value == "B" && attPart.Value == "1")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }

                        if (!element.InnerXml.Contains("pdfaid:conformance"))
                        {
                            continue;
                        }

                        // Checks child elements for conformance and part pairs: B with 1 gives
                        // A1B, A with 1 gives A1A, and A with 2 gives A2A. Other pairs keep
                        // searching.
                        if (element[strConformance] != null && element[strConformance].InnerText == "B"
                            && element[strPart] != null && element[strPart].InnerText == "1")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                        else if (element[strConformance] != null && element[strConformance].InnerText == "A"
                            && element[strPart] != null && element[strPart].InnerText == "1")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            flag = true;
                            break;
                        }
                        else if (element[strConformance] != null && element[strConformance].InnerText == "A"
                            && element[strPart] != null && element[strPart].InnerText == "2")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A2A;
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
                // No XMP match overwrites any earlier value with None.
                if (!flag)
                {
                    conformanceLevel = PdfConformanceLevel.None;
                }
            }
            return conformanceLevel;
        }
        set
        { conformanceLevel = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the class from the specific file path.
    /// </summary>
    /// <param name="fileName">The path to the file to open.</param>
    public LoadedPdfDocument(string fileName) : this(ReadFile(fileName), true) 
    {
        // Chains to the internal stream constructor with close set to true, so the file stream
        // opened by ReadFile is disposed once it has been copied into memory. ownsStream lets
        // Dispose close that in-memory copy. filePath is kept for UpdateStream.
        ownsStream = true;
        filePath = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the class from the specific file path using the specific password.
    /// </summary>
    /// <param name="fileName">The path to the file to open.</param>
    /// <param name="password">The password to open the PDF file.</param>
    public LoadedPdfDocument(string fileName, string password) : this(ReadFile(fileName), password)
    {
        // The password argument makes this chain to the public (Stream, string) constructor, so a
        // null password throws ArgumentNullException there before this body runs.
        ownsStream = true;
        EncryptionPassword = password;
        filePath = fileName;
    }

    /// <summary>
    /// Initializes a new instance of the class from the specific bytes.
    /// </summary>
    /// <param name="pdfFileBytes">The bytes array of the PDF document.</param>
    public LoadedPdfDocument(byte[] pdfFileBytes) : this(ReadFile(pdfFileBytes), true) 
    {
        // The byte array is wrapped, then copied again into a new MemoryStream by ReadFile(Stream)
        // in the chained constructor.
        ownsStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the class from the specific bytes using the specific password.
    /// </summary>
    /// <param name="pdfFileBytes">The bytes array of the PDF document.</param>
    /// <param name="password">The password to open the PDF file.</param>
    public LoadedPdfDocument(byte[] pdfFileBytes, string password) : this(ReadFile(pdfFileBytes), password) 
    {
        // Chains to the (Stream, string) constructor, which rejects a null password and stores it
        // as ownerPassword for decryption.
        EncryptionPassword = password;
        ownsStream = true;
    }
    
    internal LoadedPdfDocument(Stream stream, bool close)
    {
        // buffer is created before validation. It is the stream UpdateStream saves into when it
        // does not write back into the input.
        buffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // The source is fully copied before it may be disposed, so closing it does not affect the
        // document, which works only on tempStream.
        Stream tempStream = ReadFile(stream);
        if (close)
        {
            stream.Dispose();
        }
        Init(tempStream);
    }

    internal LoadedPdfDocument(Stream stream, string password, bool close)
    {
        buffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // ownerPassword has to be set before Init, because Init passes it by reference to
        // Security.DecryptIfProtected.
        ownerPassword = password;
        Stream tempStream = ReadFile(stream);
        if (close)
        {
            stream.Dispose();
        }
        Init(tempStream);
    }

    /// <summary>
    /// Initializes a new instance of the class from the specific memory stream.
    /// </summary>
    /// <param name="stream">The memory stream of the PDF documemnt.</param>
    public LoadedPdfDocument(Stream stream)
    {
        buffer = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // The caller's stream is read from position 0 but not disposed. ownsStream refers to the
        // in-memory copy created by ReadFile.
        Stream tempStream = ReadFile(stream);

        Init(tempStream);
        ownsStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the class from the specific memory stream using the specific password.
    /// </summary>
    /// <param name="stream">The memory stream of the PDF documemnt.</param>
    /// <param name="password">The password to open the PDF file.</param>
    public LoadedPdfDocument(Stream stream, string password)
    {
        buffer = new MemoryStream();

        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }

        // ownsStream is not set in this constructor. Unless a chaining constructor sets it,
        // Dispose leaves inputStream open.
        ownerPassword = password;
        Stream tempStream = ReadFile(stream);

        Init(tempStream);
    }

    #endregion

    #region Destructor

    ~LoadedPdfDocument()
    {
        // Finalizer path: Dispose(false) skips page render handles but still closes the owned
        // input stream and the buffer.
        this.Dispose(false);
    }

    #endregion

    #region File reading

    /// <summary>
    /// Throws ArgumentNullException for a null path and ArgumentException when the file does not
    /// exist. The file is always opened for reading only.
    /// </summary>
    private static Stream ReadFile(string path)
    {
        // Setting the FileShare parameter to something also means you must specify the other optional parameters up to and including "share".
        if (path == null)
        {
            throw new ArgumentNullException("path");
        }

        if (!File.Exists(path))
        {
            throw new ArgumentException("", "");
        }

        FileInfo fileInfo = new FileInfo(path);

        bool writeable = ((fileInfo.Attributes & FileAttributes.ReadOnly) == 0);

        // A file without the ReadOnly attribute is first opened with FileShare.Read, and OpenRead
        // is the fallback if that open throws IOException. A read-only file goes straight to
        // OpenRead.
        if (writeable)
        {
            FileStream fileStream;
            try
            {
                fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                // The filestream cannot be shared for writing then open it for reading only.
                fileStream = fileInfo.OpenRead();
            }
            return fileStream;
        }
        else
        {
            return fileInfo.OpenRead();
        }
    }

    private static Stream ReadFile(byte[] pdfFileBytes)
    {
        if (pdfFileBytes == null)
        {
            throw new ArgumentNullException("pdfFileBytes");
        }
        // The MemoryStream wraps the given array rather than copying it, but the constructors copy
        // it again through ReadFile(Stream).
        Stream memoryStream = new MemoryStream(pdfFileBytes);

        return memoryStream;
    }

    /// <summary>
    /// Writes the current document back. When encryption state and the incremental-update setting
    /// allow it, the document is saved straight into inputStream. Otherwise it is saved into
    /// buffer, and for path-loaded documents the bytes of inputStream are written to the file.
    /// inputStream must be writable or PdfException is thrown.
    /// </summary>
    public void UpdateStream()
    {
        PdfFileWriter writer = null;
        FileStream fileStream = null;

        this.inputStream.Position = 0;
        if (!this.inputStream.CanWrite)
        {
            throw new PdfException("");
        }
        writer = new PdfFileWriter(inputStream);
        try
        {
            // Same test as the append condition in Save, except that the version comparison is
            // replaced by a check that inputStream is writable.
            bool flag = this.Security.Enabled == this.isEncrypted
                && (!this.isEncrypted || !this.Security.Encryptor.EncryptVerify())
                && FileStructure.IncrementalUpdate
                && this.inputStream.CanWrite;
            if (flag)
            {
                writer.Position = 0;
                this.Save(inputStream);
                return;
            }

            this.Save(this.buffer);

            // filePath is set only by the path constructors, so documents loaded from bytes or
            // streams stop after saving into buffer.
            if (!String.IsNullOrEmpty(this.filePath))
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                try
                {
                    // Copies the whole of inputStream from position 0 into the file opened with
                    // FileMode.Open. The stream is disposed in the finally block even if writing
                    // fails.
                    int length = (int)this.inputStream.Length;
                    this.inputStream.Position = 0;
                    byte[] bytes = new byte[length];
                    this.inputStream.Read(bytes, 0, length);
                    fileStream.Write(bytes, 0, length);
                    fileStream.Flush();
                }
                finally
                {
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
        }
        finally
        {
            // The writer created over inputStream is disposed on every exit path, including the
            // early return after an in-place save.
            if (writer != null)
            { 
                ((IDisposable)writer).Dispose();
                writer = null;
            }
        }
    }

    public void NewForm()
    {
        // Does nothing when a form already exists. Otherwise it creates an empty form, stores a
        // reference to it in the catalog and applies it.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("", new PdfReferenceObject(form));
            Catalog.ApplyForm(form);
        }
    }

    public PdfAttachmentCollection AddAttachments()
    {
        // Each call replaces the cached collection with a new empty one and registers it under the
        // catalog's names dictionary, which CreateNames provides.
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().AddAttachments(attachments);
        return attachments;
    }

    public PdfBookmarkCollection NewOutLines()
    {
        // Replaces any cached bookmarks and points the catalog entry at the new empty collection.
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty("", new PdfReferenceObject(bookmarks));
        return bookmarks;
    }
    #endregion

    #region Signatures

    /// <summary>
    /// Returns true only when the signature data verifies and the last signed range ends exactly at
    /// the end of the input. An empty name, a form without fields or an unknown field name throws
    /// before the try. Any failure inside the try, including an invalid byte range, surfaces as
    /// ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("");
        }

        // Reading Form may create or scan the form as a side effect, as described at the Form
        // getter.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format("", signatureName));
        }

        IImageObject fieldDictionary = field.Dictionary;
        try
        {
            IImageObject signature;
            // The signature value may be an indirect reference or an inline dictionary. If there
            // is none, the result is false.
            if (fieldDictionary[""] is PdfReferenceObject)
            {
                signature = (fieldDictionary[""] as PdfReferenceObject).GetObject() as IImageObject;
            }
            else
            {
                signature = fieldDictionary[""] as IImageObject;
            }

            if (signature == null)
            {
                return false;
            }

            IntegerArrayObject byteRange = signature[""] as IntegerArrayObject;
            byte[] data = ReadByteRange(byteRange);
            bool valid = StreamDecryptor.Create(signature).Verify(data);
            if (valid)
            {
                int length = 0;
                // Coverage check, for example ByteRange [0, 100, 300, 50] ends at 300 + 50 = 350.
                // A 400-byte input fails because bytes follow the signed range. With fewer than
                // two entries the length stays 0, which fails for any non-empty input.
                if (byteRange.Count >= 2)
                {
                    int start = (byteRange[byteRange.Count - 2] as IntegerObject).Value;
                    int size = (byteRange[byteRange.Count - 1] as IntegerObject).Value;
                    length = start + size;
                }
                if (inputStream.Length != length)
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

    internal bool IsDocumentModified(string signatureName)
    {
        // The negation of VerifySignature, so a field with no signature value counts as modified,
        // and exceptions from VerifySignature propagate unchanged.
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Returns the first signature field, in form order, whose parsed Signature name or dictionary
    /// name string equals the argument. Non-signature fields are skipped, and the result is null
    /// when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            IImageObject dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (dictionary != null && dictionary[""] != null
                && (dictionary[""] as PdfStringObject).Value == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true when any signature field has a reference entry whose value matches. Otherwise
    /// it falls back to whether the catalog's permissions dictionary holds the checked entry. A
    /// form without fields throws ApplicationException first.
    /// </summary>
    internal bool IsCertified()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            IImageObject dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(""))
            {
                continue;
            }
            // The reference array may be indirect, so it is dereferenced before its dictionaries
            // are examined.
            IntegerArrayObject references = ObjectResolver.Dereference(dictionary[""]) as IntegerArrayObject;
            foreach (IImageObject reference in references)
            {
                if (reference.ContainsKey("")
                    && (ObjectResolver.Dereference(reference[""]) as PdfStringObject).Value == "")
                {
                    return true;
                }
            }
        }

        IImageObject permissions = ObjectResolver.Dereference(Catalog[""]) as IImageObject;
        if (permissions == null || !permissions.ContainsKey(""))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes every signature field that carries a matching reference entry from the form's field
    /// collection, then deletes the checked entry from the catalog's permissions dictionary if it
    /// is present.
    /// </summary>
    internal void RemoveCertification()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            IImageObject dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(""))
            {
                continue;
            }
            IntegerArrayObject references = ObjectResolver.Dereference(dictionary[""]) as IntegerArrayObject;
            foreach (IImageObject reference in references)
            {
                if (reference.ContainsKey("")
                    && (ObjectResolver.Dereference(reference[""]) as PdfStringObject).Value == "")
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }

        IImageObject permissions = ObjectResolver.Dereference(Catalog[""]) as IImageObject;
        if (permissions.ContainsKey(""))
        {
            permissions.Remove("");
        }
    }

    /// <summary>
    /// Returns null when no matching signature exists, when the value entry is a stream object, or
    /// when certificate extraction throws. Otherwise the certificate bytes come from
    /// StreamDecryptor.
    /// </summary>
    internal byte[] GetSignatureCertificate(string signatureName)
    {
        IImageObject signature = GetSignatureValue(signatureName);
        if (signature == null)
        {
            return null;
        }

        byte[] certificate;
        try
        {
            IPdfPrimitive value = signature[""];
            if (value is PdfStreamObject)
            {
                certificate = null;
            }
            else
            {
                certificate = StreamDecryptor.Create(signature).GetCertificate();
            }
        }
        catch
        {
            return null;
        }
        return certificate;
    }

    /// <summary>
    /// Returns null when the signature is not found. Any failure reading the contents string,
    /// including a missing or non-string entry, is rethrown as ArgumentException naming the
    /// signature.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        IImageObject signature = GetSignatureValue(signatureName);
        if (signature == null)
        {
            return null;
        }

        byte[] contents;
        try
        {
            contents = (signature[""] as PdfStringObject).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format("", signatureName));
        }
        return contents;
    }

    /// <summary>
    /// Matches fields only by the name string in the field dictionary, unlike FindSignatureField,
    /// which also checks the parsed Signature. Fields with no dictionary or no name are skipped.
    /// Returns the signature dictionary of the first match, resolving an indirect reference, or
    /// null.
    /// </summary>
    internal IImageObject GetSignatureValue(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("");
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            IImageObject dictionary = field.Dictionary;
            if (dictionary == null || dictionary[""] == null)
            {
                continue;
            }
            if ((dictionary[""] as PdfStringObject).Value != signatureName)
            {
                continue;
            }
            if (dictionary[""] is PdfReferenceObject)
            {
                return (dictionary[""] as PdfReferenceObject).GetObject() as IImageObject;
            }
            return dictionary[""] as IImageObject;
        }
        return null;
    }

    /// <summary>
    /// Concatenates the (start, size) pairs of the byte range, ignoring an odd trailing element. A
    /// first pass rejects negative values, any pair past the end of the stream, and a combined size
    /// larger than the stream, so the allocation is bounded by the input length.
    /// </summary>
    private byte[] ReadByteRange(IntegerArrayObject byteRange)
    {
        long streamLength = inputStream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange[2 * i] as IntegerObject).Value;
            int size = (byteRange[2 * i + 1] as IntegerObject).Value;
            if (start < 0 || size < 0 || (long)start + size > streamLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
            // The running total is checked against the stream length, so overlapping pairs that
            // each fit cannot produce an oversized buffer.
            length += size;
            if (length > streamLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
        }

        // Example: [0, 100, 300, 50] on a 400-byte input fills data[0..99] from bytes 0 to 99 and
        // data[100..149] from bytes 300 to 349.
        byte[] data = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int size = (byteRange[2 * i + 1] as IntegerObject).Value;
            ReadAt(data, (byteRange[2 * i] as IntegerObject).Value, offset, size);
            offset += size;
        }
        return data;
    }

    private int ReadAt(byte[] data, int position, int offset, int count)
    {
        // Saves and restores the stream position so that reading signed ranges does not disturb
        // other users of inputStream.
        long oldPosition = inputStream.Position;
        inputStream.Seek(position, SeekOrigin.Begin);
        int read = inputStream.Read(data, offset, count);
        inputStream.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    #endregion

    #region saving

    /// <summary>
    /// Save PDF document to the specified stream.
    /// </summary>
    /// <param name="stream">Resulting stream</param>
    public override void Save(System.IO.Stream stream)
    {
        PdfFileWriter pdfWriter = new PdfFileWriter(stream);

        try
        {
            // The append path needs four things: the security state matches the loaded encryption,
            // an encrypted document does not pass EncryptVerify, incremental updates are enabled,
            // and the version read from the file equals FileStructure.Version. For example,
            // changing FileStructure.Version after loading forces a full rewrite.
            BeginSave();

            bool append = Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.EncryptVerify())
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version;
            if (append)
            {
                // The original bytes are copied first and WriteDocument then writes after them.
                // isSaved is set before that write.
                CopySourceTo(pdfWriter);
                isSaved = true;
                WriteDocument(pdfWriter);
                return;
            }

            // A full rewrite runs through a fresh resolver over the same stream and document. The
            // original resolver is restored in the finally block, so the loaded document keeps
            // working even if writing throws.
            ObjectResolver crossTable = CrossTable;
            SetCrossTable(new ObjectResolver(crossTable.GetStream(), crossTable.GetDocument()));
            CrossTable.SetDocument(this);

            if (crossTable.GetTrailer() != null)
            {
                // Only trailer entries whose lowercased key matches are carried into the new
                // resolver's trailer. All others are dropped for this save.
                foreach (KeyValuePair<NameObject, IPdfPrimitive> entry in crossTable.GetTrailer().GetItems())
                {
                    if (entry.Key != null && entry.Key.Value.ToLower() == "")
                    {
                        CrossTable.GetTrailer().GetItems().Add(entry.Key, entry.Value);
                    }
                }
            }

            try
            {
                WriteDocument(pdfWriter);
            }
            finally
            {
                SetCrossTable(crossTable);
            }
        }
        finally
        {
            ((IDisposable)pdfWriter).Dispose();
        }
    }

    private void WriteDocument(PdfFileWriter writer)
    {
        // Page-number labels are written into the catalog before CrossTable.Save, so they are part
        // of the output. The catalog record is created after the objects are written.
        writer.SetDocument(this);
        if (hasPageNumbers)
        {
            SetMultiPageNumberCollect();
        }
        CrossTable.Save(writer);
        PdfCatalogRecord record = new PdfCatalogRecord(writer);
        SetCatalogRecord(record);
    }

    private void CopySourceTo(PdfFileWriter writer)
    {
        // Reads the whole input from position 0 in one read and writes it unchanged. The input
        // position is left at the end.
        long length = inputStream.Length;
        byte[] data = new byte[length];
        inputStream.Position = 0;
        inputStream.Read(data, 0, (int)length);
        writer.Write(data);
    }
    #endregion

    #region Fields

    internal override void AddFields(PdfDocumentBase sourceDoc, PdfPageBase destPage, List<PdfField> fields)
    {
        
        int i = 0;
        int iCount = 0; 
        // A form is created only when there are fields to add. Reading Form may itself build a
        // form from the catalog or the page annotations.
        if (fields.Count > 0 && null == this.Form)
        {
            NewForm();
        }

        PdfField field;

        i = 0;
        iCount = fields.Count;
        while (i < iCount)
        {
            field = fields[i];
            // Fields are added in list order, each bound to destPage.
            this.Form.Fields.Add(field, destPage);
            i++;
        }
    }
    #endregion

    #region PdfPage

    internal override PdfPageBase ClonePage(PdfDocumentBase destDoc, PdfPageBase srcPage, List<IntegerArrayObject> clonedObjects)
    {
        // Delegates to the page collection, which records the cloned objects in clonedObjects.
        return Pages.ClonePage(destDoc, srcPage, clonedObjects);
    }
    #endregion

    internal override bool IsEncrypted
    {
        // Set once in Init from the result of Security.DecryptIfProtected.
        get { return isEncrypted; }
    }

    #region PageNumber

    /// <summary>
    /// Gets the document information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }
    #endregion

    /// <summary>
    /// Returns the form of the document, creating an empty one when the document has none.
    /// </summary>
    internal override PdfForm GetForm()
    {
        // NewForm makes the form field non-null, so the second Form read returns it directly.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            NewForm();
        }
        return Form;
    }

    #region IDisposable Members

    public override void Dispose()
    {
        // Suppressing finalization after the managed dispose prevents a second Dispose(false)
        // pass.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        // The explicit interface implementation forwards to the public Dispose so both paths share
        // the same cleanup.
        Dispose();
    }

    #endregion


    private void Dispose(bool disposing)
    {
        // isDisposed makes repeated calls no-ops, whether they come from Dispose, Close or the
        // finalizer.
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;

        // Page render handles are released only on an explicit dispose, because the finalizer
        // should not touch other managed objects.
        if (disposing && this.Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase pdfPageBase = Pages[i];
                PageRenderHandle factory = pdfPageBase.RenderPage;
                if (factory != null)
                {
                    factory.Dispose();
                }
            }
        }

        // The input stream is closed only when this instance owns it. buffer is always closed, and
        // all cached references are cleared afterwards.
        if (ownsStream && inputStream != null)
        {
            inputStream.Close();
            inputStream.Dispose();
        }

        if (buffer != null)
        {
            buffer.Close();
            buffer = null;
        }

        inputStream = null;
        form = null;
        MPages = null;
        bookmarks = null;              
    }

    /// <summary>
    /// Closes the PDF document.
    /// </summary>
    /// <param name="closeCatalog">If close catalog, then set true; otherwise, set it false.</param>
    public override void Close(bool closeCatalog)
    {
        // Sections are dropped before the base close, and the instance is then disposed, so it
        // cannot be used after Close.
        this.m_sections = null;
        base.Close(closeCatalog);
        this.Dispose();
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>A new clone of this instance</returns>
    public override object Clone()
    {
        // A shallow copy: the clone shares the input stream, the catalog and the cached
        // collections with this instance.
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the catalog's page-number array from scratch. Each child of the pages dictionary
    /// contributes its first page index, then the label from pageNumbers at the same index, or a
    /// default PdfPageNumber when that entry is null. For example, children with 3 and 2 pages give
    /// [0, label0, 3, label1].
    /// </summary>
    internal void SetMultiPageNumberCollect()
    {
        PdfPageNumber tempPageNumber;
        IntegerArrayObject array;
        IImageObject dictMultiPage;
        int PageCounts;
        int index;

        dictMultiPage = Catalog[""] as IImageObject;
        if (dictMultiPage == null)
        {
            dictMultiPage = new IImageObject();
            Catalog[""] = dictMultiPage;
        }

        array = new IntegerArrayObject();
        // A new array replaces any earlier one, so running this again does not duplicate entries.
        dictMultiPage[""] = array;

        IImageObject pagesDictionary = CrossTable.GetObject(Catalog[""]) as IImageObject;
        IntegerArrayObject kids = pagesDictionary[""] as IntegerArrayObject;

        PageCounts = 0;
        index = 0;
        while (index < kids.Count)
        {
            tempPageNumber = this.pageNumbers[index];
            if (tempPageNumber == null)
            {
                tempPageNumber = new PdfPageNumber();
            }
            array.Add(new IntegerObject(PageCounts));
            PdfReferenceObject kidReference = kids[index] as PdfReferenceObject;
            IImageObject kid = CrossTable.GetObject(kidReference) as IImageObject;
            IntegerArrayObject kidPages = kid[""] as IntegerArrayObject;
            // The running start index advances by the size of each child's own array, so the next
            // entry starts where this one ends.
            PageCounts += kidPages.Count;
            array.Add(((IPdfPrimitive2)tempPageNumber).GetElement());
            index++;
        }

    }

    #region File reading

    private void Init(Stream stream)
    {
        // The stream must be readable and seekable, because parsing and signature checks move
        // around in it. Either failure throws ArgumentException.
        if (!stream.CanRead)
            throw new ArgumentException("stream_cannot_read", "stream");
        if (!stream.CanSeek)
            throw new ArgumentException("stream_cannot_read", "stream");

        // Do not dispose the stream we got.
        inputStream = stream;
        PdfTrailer trailer = new PdfTrailer();
        SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);

        ObjectResolver cTable = new ObjectResolver(stream, this);
        // When the parser finds no cross-reference data, CrossTableReader scans the stream for
        // object records and loads them into the resolver.
        if (!cTable.Parser.HasCrossReference)
        {
            CrossTableReader reader = new CrossTableReader(stream, cTable.Parser);
            Dictionary<long, ObjectRecord> records = reader.ReadRecords();
            cTable.Parser.LoadRecords(records, cTable);
        }

        SetCrossTable(cTable);
        // Decryption runs once the resolver is set. CreateCatalog, ReadVersion and ReadMarkInfo
        // come after it, and ReadVersion needs Catalog to be set.
        isEncrypted = Security.DecryptIfProtected(ref ownerPassword);
        SetCatalog(CreateCatalog());
        ReadVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // TaggedPdf is changed only when the dictionary and its boolean entry exist. Otherwise it
        // keeps its current value.
        IImageObject markInfo = CrossTable.GetCatalogDictionary()[""] as IImageObject;
        if (markInfo != null && markInfo.ContainsKey(""))
        {
            PdfBooleanObject marked = markInfo[""] as PdfBooleanObject;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadVersion()
    {
        // LoadFile is set only while the version is read. Passing loading as true lets GetVersion
        // turn off incremental updates for version 1.2.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetVersion(bool loading)
    {
        // Defaults to 1.5, both when the header token lacks the expected prefix and when the
        // version token is unrecognized.
        PdfVersion version = PdfVersion.Version1_5;
        PdfLexer lexer = new PdfLexer(inputStream);
        lexer.Position = 0;
        string header = lexer.NextToken();
        string catalogVersion = string.Empty;

        // The catalog version entry may be indirect. Its name is prefixed to form a string
        // comparable with the header token.
        if (Catalog != null && Catalog.ContainsKey(""))
        {
            IPdfPrimitive value = Catalog[""];
            if (value is PdfReferenceObject)
            {
                value = (value as PdfReferenceObject).GetObject();
            }
            catalogVersion = string.Concat("", (value as NameObject).Value);
        }

        if (!header.StartsWith(""))
        {
            return version;
        }

        header = lexer.NextToken();
        if (header == null)
        {
            return version;
        }

        // When the catalog's version string sorts after the header token, the catalog version
        // takes priority.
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
                // Only while loading does a 1.2 file turn off IncrementalUpdate, which makes Save
                // take the full-rewrite path.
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

    private PdfCatalog CreateCatalog()
    {
        // The catalog dictionary is wrapped, and the wrapper replaces it in PdfObjects so that
        // references resolve to the PdfCatalog instance.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
        PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
        CheckCatalog(catalog);
        return catalog;
    }

    private void CheckCatalog(IImageObject catalog)
    {
        // The entry may be indirect or inline. The indirect branch tests one nested key, while the
        // inline branch accepts either of two keys.
        if (catalog.ContainsKey(""))
        {
            if (catalog[""] is PdfReferenceObject)
            {
                IImageObject dictionary = (catalog[""] as PdfReferenceObject).GetObject() as IImageObject;
                if (dictionary != null && dictionary.ContainsKey(""))
                {
                    Modified = true;
                }
            }
            else if (catalog[""] is IImageObject)
            {
                IImageObject dictionary = catalog[""] as IImageObject;
                if (dictionary.ContainsKey("") || dictionary.ContainsKey(""))
                {
                    Modified = true;
                }
            }
        }

        // The second check runs only when nothing above set Modified and the catalog has the
        // entry. An entry that is neither a reference nor a dictionary is ignored.
        if (Modified || !catalog.ContainsKey(""))
        {
            return;
        }

        IImageObject entry;
        if (catalog[""] is PdfReferenceObject)
        {
            entry = (catalog[""] as PdfReferenceObject).GetObject() as IImageObject;
        }
        else if (catalog[""] is IImageObject)
        {
            entry = catalog[""] as IImageObject;
        }
        else
        {
            return;
        }

        if (entry != null && (entry.ContainsKey("") || entry.ContainsKey("")))
        {
            Modified = true;
        }
    }

    internal IImageObject GetAcroForm()
    {
        PdfCatalog catalog = Catalog;
        // Resolves the catalog entry. fields starts as an empty array, so a missing dictionary or
        // a missing fields entry counts as having no fields.
        IImageObject acroForm = ObjectResolver.Dereference(catalog[""]) as IImageObject;
        IntegerArrayObject fields = new IntegerArrayObject();
        if (acroForm != null && acroForm.ContainsKey(""))
        {
            fields = acroForm[""] as IntegerArrayObject;
        }
        // When the catalog has the checked entry and no fields were found, acroForm is replaced by
        // that entry's dereferenced dictionary, which may be null.
        if (catalog.ContainsKey("") && fields.Count == 0)
        {
            acroForm = ObjectResolver.Dereference(catalog[""]) as IImageObject;
        }
        return acroForm;
    }

    private IImageObject GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Null when the catalog entry is missing or does not resolve to a dictionary.
        IImageObject attachmentsDictionary = ObjectResolver.Dereference(catalog[""]) as IImageObject;
        return attachmentsDictionary;
    }

    /// <summary>
    /// Copies the whole stream from position 0 into a new expandable MemoryStream, dropping
    /// trailing zero bytes. For example, a 10-byte input ending in two zeros moves len from 9 to 7
    /// and keeps 8 bytes. The source stream must report Length and allow setting Position.
    /// </summary>
    private Stream ReadFile(Stream stream)
    {
        byte[] tmpBuffer;
        int len;

        byte[] buff = new byte[stream.Length];

        stream.Position = 0;
        stream.Read(buff, 0, buff.Length);
        len = buff.Length - 1;
        //Remove zero bytes from the document end
        while (buff[len] == 0)
        {
            len--;
        }
        tmpBuffer = new byte[len + 1];
        System.Array.Copy(buff, tmpBuffer, len + 1);
        buff = null;
        MemoryStream memoryStream = new MemoryStream();
        // After the write, the returned stream's position is at its end. Later readers such as
        // GetVersion set their own position before reading.
        memoryStream.Write(tmpBuffer, 0, tmpBuffer.Length);
        tmpBuffer = null;
        return memoryStream;
    }

    #endregion
}
