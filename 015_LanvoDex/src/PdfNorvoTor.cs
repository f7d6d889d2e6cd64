/*
 * Loads an existing PDF from a file path, byte array or stream, and writes it back either as an
 * incremental update appended to the original bytes or as a full rewrite. Loading runs in a fixed
 * order: the stream is checked for read and seek support, a reference resolver is attached,
 * encryption is checked and the password verified, then the catalog, document information, header
 * version and tagged flag are read. The form, attachments, bookmarks, document information and
 * conformance level are built from the catalog on first access and cached in fields. The signature
 * helpers find signature fields in the form and read signed byte ranges straight from the
 * underlying stream, so that stream has to stay open until the document is disposed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Xmp;
using LanvoDex.General;
using LanvoDex.Exceptions;
using LanvoDex.Widget;
using LanvoDex.Fields;
using LanvoDex.Security;
using LanvoDex.Attachments;
using LanvoDex.Graphics;

/// <summary>
/// Represents the whole PDF document. Used to load and save the PDF file.
/// </summary>
internal class PdfNorvoTor : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password checked against the encryption dictionary in CheckEncryption. Only the
    /// password-taking stream constructor sets it, and that constructor rejects null; otherwise
    /// CheckEncryption substitutes an empty string.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// The stream that ReadVersion, ReadByteRange, CopyOriginalFile and SaveToFile read from and
    /// write to. Load assigns it, and Dispose closes it only when ownsStream is set.
    /// </summary>
    private Stream file;
    private bool encrypted;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// The path, byte-array and password constructors set this after loading. The plain stream
    /// constructors leave it false, so Dispose does not close the stream they hold.
    /// </summary>
    private bool ownsStream;
    private bool disposed;
    private PdfDocumentInformation documentInformation;
    private MemoryStream saveBuffer = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string password;
    private PdfPageNumber lastPageNumber;
    /// <summary>
    /// Filled only through the LastPageNumber setter and read by position in BuildPageTree.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by the LastPageNumber setter. It makes WriteDocument rebuild the page labels before the
    /// cross table is written.
    /// </summary>
    private bool pageLabelsChanged;
    /// <summary>
    /// Set by CheckIncrementalUpdate from the AcroForm contents. This is separate from the
    /// encrypted field, which reflects the trailer's encryption dictionary.
    /// </summary>
    private bool isEncrypted;
    private string filePath;
    /// <summary>
    /// Cached result of ConformanceLevel. The value None counts as "not yet determined", so the
    /// getter evaluates again.
    /// </summary>
    private PdfConformanceLevel conformance;

    #region constructors

    /// <summary>
    /// OpenFile runs first, and the chained constructor loads the whole document before this body
    /// runs. Marking the stream as owned afterwards makes Dispose close it. Keeping the path lets
    /// SaveToFile copy the saved bytes back to disk.
    /// </summary>
    public PdfNorvoTor(string filename)
        : this(OpenFile(filename))
    {
        ownsStream = true;
        filePath = filename;
    }

    /// <summary>
    /// The chained constructor verifies the password during loading, so a wrong password throws
    /// before the Password property is set here.
    /// </summary>
    public PdfNorvoTor(string filename, string password)
        : this(OpenFile(filename), password)
    {
        ownsStream = true;
        Password = password;
        filePath = filename;
    }

    /// <summary>
    /// CreateStream wraps the array in a MemoryStream and throws ArgumentNullException for null
    /// before anything is loaded.
    /// </summary>
    public PdfNorvoTor(byte[] data)
        : this(CreateStream(data))
    {
        ownsStream = true;
    }

    public PdfNorvoTor(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        Password = password;
        ownsStream = true;
    }

    /// <summary>
    /// The whole stream is copied into memory with trailing zero bytes removed. The given stream is
    /// disposed and the copy is loaded. For example, a 10-byte stream whose last three bytes are
    /// zero is loaded as a 7-byte MemoryStream.
    /// </summary>
    public PdfNorvoTor(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        Stream trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
    }

    /// <summary>
    /// Unlike the one-argument constructor, this one loads the stream as given, without trimming.
    /// Because a null password is rejected, CheckEncryption always receives the caller's string
    /// here.
    /// </summary>
    public PdfNorvoTor(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        if (password == null)
        {
            throw new ArgumentNullException("");
        }
        userPassword = password;
        Load(stream);
    }

    /// <summary>
    /// Passes false, so page images are left to their own finalization and only the owned stream is
    /// closed.
    /// </summary>
    ~PdfNorvoTor()
    {
        Dispose(false);
    }

    #endregion

    #region internal properties

    internal bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
        set
        {
            isEncrypted = value;
        }
    }

    internal string Password
    {
        get
        {
            return password;
        }
        set
        {
            password = value;
        }
    }

    #endregion

    #region overrides

    /// <summary>
    /// Each assignment appends a new entry and does not replace an earlier one, so assigning twice
    /// leaves two entries. The collection is created on first use.
    /// </summary>
    public override PdfPageNumber LastPageNumber
    {
        get
        {
            return lastPageNumber;
        }
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageLabelsChanged = true;

            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Built on first access from the catalog's Names dictionary and registered with the catalog.
    /// When the catalog has no Names dictionary, the result stays null and the next access tries
    /// again. CreateAttachments builds a new collection instead.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary namesDic = GetNamesDictionary();
                if (namesDic != null)
                {
                    attachments = new PdfAttachmentCollection(namesDic, CrossTable);
                    Catalog.SetAttachments(attachments);
                }
            }
            return attachments;
        }
    }

    /// <summary>
    /// Only RGB, GrayScale and CMYK are kept. Any other value is stored as RGB by the setter, and
    /// the getter also reports RGB for any other stored value.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace != PdfColorSpace.RGB && colorSpace != PdfColorSpace.GrayScale && colorSpace != PdfColorSpace.CMYK)
            {
                return PdfColorSpace.RGB;
            }
            return colorSpace;
        }
        set
        {
            if (value != PdfColorSpace.RGB && value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
            {
                colorSpace = PdfColorSpace.RGB;
                return;
            }
            colorSpace = value;
        }
    }

    /// <summary>
    /// Wraps the AcroForm dictionary on first access and registers it with the catalog. Unless
    /// SkipFieldInitialization is set, every page that is a PdfPageWidget then initializes its
    /// fields; the pages are reached through the document that owns the form's cross table. With no
    /// AcroForm the result is null and each access tries again.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionary acroForm = GetFormDictionary();
                if (acroForm != null)
                {
                    form = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.SetForm(form);
                    if (!PdfPageBase.SkipFieldInitialization)
                    {
                        for (int i = 0; i < ((form.CrossTable.GetDocument() as PdfNorvoTor).Pages).Count; i++)
                        {
                            if (((form.CrossTable.GetDocument() as PdfNorvoTor).Pages[i] is PdfPageWidget))
                            {
                                ((PdfPageWidget)((form.CrossTable.GetDocument() as PdfNorvoTor).Pages[i])).InitializeFields();
                            }
                        }
                    }
                }
            }
            return form;
        }
    }

    /// <summary>
    /// When the catalog has an Outlines entry, the dereferenced dictionary is wrapped and
    /// initialized once. Otherwise CreateBookmarks is called, so even reading this property on a
    /// document without outlines adds an empty Outlines entry to the catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (Catalog.ContainsKey(PdfName.Outlines) && bookmarks == null)
            {
                PdfDictionary temp = PdfReferenceResolver.Dereference(Catalog.GetValue(PdfName.Outlines)) as PdfDictionary;
                bookmarks = new PdfBookmarkCollection(temp, CrossTable);
                bookmarks.Initialize();
            }
            else if (bookmarks == null)
            {
                bookmarks = this.CreateBookmarks();
            }

            return bookmarks;
        }
    }

    /// <summary>
    /// A cached value other than None is returned at once. Otherwise each dictionary in
    /// OutputIntents is examined and non-dictionary entries are skipped. One value of its S name
    /// gives PDF/A-1b. GTS_PDFX gives PDF/X-1a:2001, but only when the information dictionary's
    /// Metadata string equals the same name.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (conformance != PdfConformanceLevel.None)
            {
                return conformance;
            }

            PdfArray aArray = Catalog.GetValue(PdfName.OutputIntents) as PdfArray;

            if (aArray != null)
            {
                for (int i = 0; i < aArray.Count; i++)
                {
                    PdfDictionary dict = aArray[i] as PdfDictionary;
                    if (dict == null)
                    {
                        continue;
                    }

                    NameEntry mkName = dict.GetValue(PdfName.S) as NameEntry;
                    if (mkName.Value == "")
                    {
                        conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (mkName.Value == PdfName.GTS_PDFX
                        && DocumentInformation.Dictionary.ContainsKey(PdfName.Metadata))
                    {
                        FileEntry stringName = DocumentInformation.Dictionary.GetValue(PdfName.Metadata) as FileEntry;
                        if (stringName.Value == PdfName.GTS_PDFX)
                        {
                            conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP scan runs when there is no OutputIntents array or when PDF/A-1b was found,
            // so a PDF/X result skips it. The scan looks two levels deep into the XMP root. If no
            // child element matches, the result is reset to None, so a PDF/A-1b found from the
            // output intents is dropped unless the XMP confirms it.
            if (aArray == null || conformance == PdfConformanceLevel.Pdf_A1B)
            {
                string Type = PdfName.Type;
                string Subtype = PdfName.Subtype;
                XmlElement Xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool succeed = false;
                foreach (XmlNode element in Xmpmeta.ChildNodes)
                {
                    foreach (XmlNode childElement in element.ChildNodes)
                    {
                        XmlAttribute typeName = childElement.Attributes[Type];
                        XmlAttribute subtypeName = childElement.Attributes[Subtype];
                        // A child whose Type attribute equals the Metadata name and whose Subtype
                        // attribute equals the Subtype name confirms PDF/A-1b.
                        if (typeName != null && subtypeName != null
                            && typeName.Value == PdfName.Metadata
                            && subtypeName.Value == PdfName.Subtype)
                        {
                            conformance = PdfConformanceLevel.Pdf_A1B;
                            succeed = true;
                            break;
                        }
                        if (childElement.InnerXml.Contains("")
                            && childElement[Type].InnerText == ""
                            && childElement[Subtype].InnerText == "")
                        {
                            conformance = PdfConformanceLevel.Pdf_A1B;
                            succeed = true;
                            break;
                        }
                    }
                    // Leaves the outer loop as well once an inner match has been found.
                    if (succeed)
                    {
                        break;
                    }
                }
                // Storing None means the next call repeats the whole scan.
                if (!succeed)
                {
                    conformance = PdfConformanceLevel.None;
                }
            }
            return conformance;
        }
        set
        {
            conformance = value;
        }
    }

    /// <summary>
    /// Usually already set by LoadDocumentInformation. If it is not, the trailer's Info entry is
    /// looked up, and the base class's information is used when that entry is missing or is not a
    /// dictionary.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                PdfDictionary trailerDictionary = CrossTable.GetTrailer();

                PdfDictionary info = PdfReferenceResolver.Dereference(trailerDictionary.GetValue(PdfName.Info)) as PdfDictionary;
                if (info == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(info, Catalog);
                }
            }
            return documentInformation;
        }
    }

    internal override bool Encrypted
    {
        get
        {
            return encrypted;
        }
    }

    /// <summary>
    /// Creates an empty AcroForm only when the document has no form. CreateForm does nothing if a
    /// form is already cached.
    /// </summary>
    internal override PdfForm GetForm()
    {
        if ((Form as PdfFormWidget) == null)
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
    /// The flag is set first, so a second Dispose call, or the finalizer after Dispose, does
    /// nothing. Rendered page images are released only on an explicit dispose. The owned stream is
    /// closed on both paths. The cached fields are cleared so the lazy properties cannot hand out
    /// objects tied to the closed stream.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
            return;

        disposed = true;

        if (disposing)
        {
            if (Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase pageTemp = Pages[i];

                    PdfRenderedImage imageTemp = pageTemp.RenderPage;

                    if (imageTemp != null)
                    {
                        imageTemp.Dispose();
                    }
                }
            }
        }
        if (ownsStream)
        {
            if (file != null)
            {
                file.Close();
                file.Dispose();
            }
        }

        file = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections, lets the base class close, and then disposes, which also suppresses
    /// finalization.
    /// </summary>
    public override void Close(bool disposing)
    {
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares the stream, cross table, catalog
    /// and cached wrappers with this instance.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// PrepareSave runs before the write mode is chosen. An incremental write needs four things:
    /// security enabled exactly when the file was loaded encrypted, an unchanged encryptor for
    /// encrypted files, IncrementalUpdate set, and a header version equal to FileStructure.Version.
    /// For example, a file with a 1.4 header whose FileStructure.Version was changed to 1.7 is
    /// rewritten in full.
    /// </summary>
    public override void Save(Stream stream)
    {
        PdfReferenceResolver crossTable = null;
        using (PdfFileWriter writer = new PdfFileWriter(stream))
        {
            PrepareSave();

            if (Security.Enabled == encrypted
                && (!encrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && ReadVersion(false) == FileStructure.Version)
            {
                // The original bytes are copied first, so the objects written next are appended
                // after them as an update.
                CopyOriginalFile(writer);
                WriteDocument(writer);
            }
            else
            {
                // A full rewrite uses a new resolver over the same stream and encryption
                // dictionary. The finally block restores the loaded resolver, even when writing
                // throws, so the document keeps working afterwards.
                crossTable = CrossTable;
                CrossTable = new PdfReferenceResolver(crossTable.GetStream(), crossTable.GetEncryptionDictionary());
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    CrossTable = crossTable;
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there are fields to add, so an empty list does not add an
    /// AcroForm entry. Each field is added together with its target page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }
        for (int i = 0; i < fields.Count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
    {
        PdfPageBase result = Pages.Import(document, page, arrays);
        return result;
    }

    /// <summary>
    /// Rejects an empty name, and also a form that has no field widgets. The signature dictionary
    /// is resolved whether the field holds it indirectly or directly. The bytes named by its byte
    /// range are then read from the loaded stream. Any failure inside the try block is rethrown as
    /// ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string signName)
    {
        if (string.IsNullOrEmpty(signName))
        {
            throw new ArgumentException("");
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException("");
        }

        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signName);
        if (field == null)
        {
            throw new ApplicationException(string.Format("", signName));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.GetValue("") is PdfReference)
            {
                signature = (fieldDictionary.GetValue("") as PdfReference).Resolve() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.GetValue("") as PdfDictionary;
            }

            PdfArray byteRange = signature.GetValue("") as PdfArray;
            if (byteRange == null)
            {
                byteRange = signature.GetValue("") as PdfArray;
            }

            byte[] signedData = ReadByteRange(byteRange);
            // When the field after the named one carries a different name, the bytes of that
            // field's byte range are passed to Verify instead of the named field's own bytes.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signName);
            PdfDictionary nextDictionary = nextField.Dictionary;
            if (nextDictionary != null
                && nextDictionary.GetValue("") != null
                && (nextDictionary.GetValue("") as FileEntry).Value != signName)
            {
                byteRange = nextDictionary.GetValue("") as PdfArray;
                if (byteRange == null)
                {
                    byteRange = nextDictionary.GetValue("") as PdfArray;
                }
                byte[] nextData = ReadByteRange(byteRange);
                return PdfSignatureValidator.FromDictionary(signature).Verify(nextData);
            }
            return PdfSignatureValidator.FromDictionary(signature).Verify(signedData);
        }
        catch
        {
            throw new ArgumentException(string.Format("", signName));
        }
    }

    /// <summary>
    /// Ensures the catalog has a PageLabels dictionary and gives it a new Nums array. The array is
    /// then filled with pairs, each a start value followed by a label dictionary.
    /// </summary>
    internal void BuildPageTree()
    {
        PdfArray newLabels = null;
        PdfDictionary numsDirectory;

        numsDirectory = Catalog.GetValue(PdfName.PageLabels) as PdfDictionary;
        if (numsDirectory == null)
        {
            numsDirectory = new PdfDictionary();
            Catalog.SetProperty(PdfName.PageLabels, numsDirectory);
        }

        newLabels = new PdfArray();
        numsDirectory.SetProperty(PdfName.Nums, newLabels);

        IPdfPrimitive labelsEntry = Catalog.GetValue(PdfName.PageLabels);
        PdfDictionary oldLabelsDirectory = CrossTable.GetObject(labelsEntry) as PdfDictionary;
        PdfArray oldLabels = oldLabelsDirectory.GetValue(PdfName.Nums) as PdfArray;

        int addCount = 0;

        for (int j = 0; j < oldLabels.Count; j++)
        {
            PdfPageNumber pageNumber = pageNumbers[j];
            // A missing entry is replaced by a default PdfPageNumber, so every pair still gets a
            // label dictionary.
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }

            // Each start value is the running total of the Nums counts of the label dictionaries
            // referenced before it. For example, if the first referenced dictionary's Nums has 4
            // entries, the second pair starts at 4.
            newLabels.Add(new PdfNumber(addCount));
            PdfReference TempOleds = oldLabels[j] as PdfReference;
            PdfDictionary pageLabelDirectory = CrossTable.GetObject(TempOleds) as PdfDictionary;
            PdfArray pageLabel = pageLabelDirectory.GetValue(PdfName.Nums) as PdfArray;
            addCount += pageLabel.Count;
            newLabels.Add(((IPdfWrapper)pageNumber).Element);
        }
    }

    #endregion

    #region methods

    /// <summary>
    /// Throws PdfException when the loaded stream is not writable. In incremental mode the update
    /// is appended at the current end of the stream. Otherwise the writer is rewound and the whole
    /// document is saved over the stream.
    /// </summary>
    public void SaveToFile()
    {
        Save(saveBuffer);

        if (!file.CanWrite)
        {
            throw new PdfException("");
        }

        using (PdfFileWriter writer = new PdfFileWriter(file))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.Position = writer.Length;
                WriteDocument(writer);
            }
            else
            {
                writer.Position = 0;
                Save(file);
            }

            // When the document was opened from a path, the whole stream content is copied over
            // that file. FileMode.Open requires the file to still exist.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream output = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)file.Length;
                    file.Position = 0;
                    byte[] buffer = new byte[length];
                    file.Read(buffer, 0, length);
                    output.Write(buffer, 0, length);
                    output.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached. Otherwise it adds an AcroForm reference to the
    /// new form in the catalog and registers the form.
    /// </summary>
    public void CreateForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetValue(PdfName.AcroForm, new PdfReference(form));
            Catalog.SetForm(form);
        }
    }

    /// <summary>
    /// Always replaces the cached collection with a new empty one. The catalog's names tree is
    /// created and its embedded files point at the new collection.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Always creates a new empty collection and points the catalog's Outlines entry at it,
    /// replacing any earlier outline.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetValue(PdfName.Outlines, new PdfReference(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Uses the same name match as FindSignatureField and returns the signed data of the first
    /// matching field. It returns null when no signature field matches. Errors after a match are
    /// rethrown as ArgumentException.
    /// </summary>
    internal byte[] GetSignedData(string signName)
    {
        if (string.IsNullOrEmpty(signName))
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

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null
                || dictionary.GetValue("") == null
                || (dictionary.GetValue("") as FileEntry).Value != signName)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.GetValue("") is PdfReference)
                {
                    signature = (dictionary.GetValue("") as PdfReference).Resolve() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.GetValue("") as PdfDictionary;
                }
                return PdfSignatureValidator.FromDictionary(signature).GetSignedData();
            }
            catch
            {
                throw new ArgumentException(string.Format("", signName));
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the field the same way as GetSignedData, but returns the raw bytes of a string entry
    /// in the signature dictionary rather than asking the validator. It returns null when no field
    /// matches.
    /// </summary>
    internal byte[] GetSignatureHash(string signName)
    {
        if (string.IsNullOrEmpty(signName))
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

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null
                || dictionary.GetValue("") == null
                || (dictionary.GetValue("") as FileEntry).Value != signName)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.GetValue("") is PdfReference)
                {
                    signature = (dictionary.GetValue("") as PdfReference).Resolve() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.GetValue("") as PdfDictionary;
                }
                return (signature.GetValue("") as FileEntry).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format("", signName));
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first signature field whose name entry equals signName, or null. Fields without
    /// a dictionary or without that entry are skipped.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetValue("") == null)
            {
                continue;
            }

            if ((dictionary.GetValue("") as FileEntry).Value == signName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// After a match, returns the next widget, which is null if that widget is not a signature
    /// field. The match itself is returned when it is the last widget. Without a match, whatever
    /// the loop cast last is returned.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetValue("") == null)
            {
                continue;
            }

            if ((dictionary.GetValue("") as FileEntry).Value == signName)
            {
                if (i != formWidget.FieldsWidget.Count - 1)
                {
                    return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Byte ranges are start and count pairs; an odd trailing element is ignored because of Count /
    /// 2. The first pass checks every pair and the total against the stream length, so it throws
    /// before any buffer is allocated. For example, [0, 100, 300, 50] in a 1000-byte file gives a
    /// 150-byte buffer, with the second range copied to offset 100.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long fileLength = file.Length;
        long length = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange[2 * i] as PdfNumber).IntValue;
            int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            if (start < 0 || count < 0 || (long)start + count > fileLength)
            {
                throw new PdfException("");
            }
            length += count;
            if (length > fileLength)
            {
                throw new PdfException("");
            }
        }

        byte[] data = new byte[(int)length];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            ReadFileRange(data, (byteRange[2 * i] as PdfNumber).IntValue, offset, (byteRange[2 * i + 1] as PdfNumber).IntValue);
            offset = (byteRange[2 * i + 1] as PdfNumber).IntValue;
        }
        return data;
    }

    /// <summary>
    /// Saves the stream position and restores it afterwards, so callers keep their place in the
    /// stream. It returns the count from a single Read call, which may be smaller than the count
    /// requested.
    /// </summary>
    private int ReadFileRange(byte[] buffer, int position, int offset, int count)
    {
        long oldPosition = file.Position;
        file.Seek(position, SeekOrigin.Begin);
        int read = file.Read(buffer, offset, count);
        file.Seek(oldPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException. A
    /// read-only file gets a read-only stream. Otherwise read/write access is tried while still
    /// letting others read, and an IOException, such as a sharing conflict, falls back to
    /// read-only. With a read-only stream, SaveToFile later throws.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException("");
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException("", "");
        }

        FileInfo info = new FileInfo(path);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }

        Stream stream;
        try
        {
            stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// The order matters. The resolver must be in place before CheckEncryption reads the trailer.
    /// The encryptor is installed before the catalog is read. The catalog must exist before
    /// LoadDocumentInformation reads its metadata. The parameter hides the field, which is why
    /// this.file is assigned explicitly.
    /// </summary>
    private void Load(Stream file)
    {
        PdfObjectCollection xref;

        if (!file.CanRead)
        {
            throw new ArgumentException("File must be readable.", "stream");
        }
        if (!file.CanSeek)
        {
            throw new ArgumentException("File must be seekable.", "stream");
        }

        this.file = file;

        xref = new PdfObjectCollection();

        PdfObjects = xref;

        m_sections = new PdfSectionCollection(this);

        PdfReferenceResolver pdfStreamReader = new PdfReferenceResolver(file);
        pdfStreamReader.SetDocument(this);

        CrossTable = pdfStreamReader;

        encrypted = CheckEncryption();

        Catalog = CreateCatalog();

        LoadDocumentInformation();

        LoadVersion();

        LoadTaggedInfo();
    }

    /// <summary>
    /// Reads MarkInfo from a Root entry inside the catalog dictionary returned by the resolver, and
    /// copies its boolean into FileStructure.TaggedPdf.
    /// </summary>
    private void LoadTaggedInfo()
    {
        PdfDictionary Root = CrossTable.GetDocumentCatalog().GetValue(PdfName.Root) as PdfDictionary;
        if (Root != null && Root.ContainsKey(PdfName.MarkInfo))
        {
            PdfBoolean markInfo = null;
            markInfo = Root.GetValue(PdfName.MarkInfo) as PdfBoolean;
            FileStructure.TaggedPdf = markInfo.Value;
        }
    }

    private void LoadVersion()
    {
        FileStructure.Version = this.ReadVersion(true);
    }

    /// <summary>
    /// The default is version 1.5. The first token from position 0 is compared with the 1.0 header
    /// prefix. If it matches, the next token selects the version, and an unrecognised token keeps
    /// 1.5. The stream is left just after the tokens that were read.
    /// </summary>
    private PdfVersion ReadVersion(bool loadFromFile)
    {
        PdfVersion version = PdfVersion.Version1_5;

        PdfFileReader baseStream = new PdfFileReader(file);
        baseStream.Position = 0;

        string header = baseStream.ReadToken();

        if (header.StartsWith(PdfHeader.FOR_1_0))
        {
            header = baseStream.ReadToken();

            if (header == PdfHeader.FOR_1_0)
            {
                version = PdfVersion.Version1_0;
            }
            else if (header == PdfHeader.FOR_1_1)
            {
                version = PdfVersion.Version1_1;
            }
            else if (header == PdfHeader.FOR_1_2)
            {
                version = PdfVersion.Version1_2;
                // When loading, a 1.2 header turns off incremental updates, so Save does a full
                // rewrite for such files.
                if (loadFromFile)
                {
                    FileStructure.IncrementalUpdate = false;
                }
            }
            else if (header == PdfHeader.FOR_1_3)
            {
                version = PdfVersion.Version1_3;
            }
            else if (header == PdfHeader.FOR_1_4)
            {
                version = PdfVersion.Version1_4;
            }
            else if (header == PdfHeader.FOR_1_5)
            {
                version = PdfVersion.Version1_5;
            }
            else if (header == PdfHeader.FOR_1_6)
            {
                version = PdfVersion.Version1_6;
            }
            else if (header == PdfHeader.FOR_1_7)
            {
                version = PdfVersion.Version1_7;
            }
        }
        return version;
    }

    /// <summary>
    /// The catalog is wrapped in a PdfCrossTable and the original dictionary is replaced in the
    /// object collection, so later lookups of the catalog get the wrapper.
    /// </summary>
    private PdfCrossTable CreateCatalog()
    {
        PdfCrossTable catalog = new PdfCrossTable(this, CrossTable.GetDocumentCatalog());

        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);

        PdfDictionary catalogDictionary = catalog;

        if (catalogDictionary != null)
        {
            this.CheckIncrementalUpdate(catalogDictionary);
        }

        return catalog;
    }

    /// <summary>
    /// Sets IsEncrypted when the AcroForm, whether indirect or direct, contains SigFlags or Fields.
    /// Both keys lead to the same result, and the flag is never cleared here.
    /// </summary>
    private void CheckIncrementalUpdate(PdfDictionary catlog)
    {
        if (!catlog.ContainsKey(PdfName.AcroForm))
        {
            return;
        }

        if (catlog.GetValue(PdfName.AcroForm) is PdfReference)
        {
            PdfReference acroDictionaryRef = catlog.GetValue(PdfName.AcroForm) as PdfReference;
            PdfDictionary acroDictionary = acroDictionaryRef.Resolve() as PdfDictionary;
            if (acroDictionary != null && acroDictionary.ContainsKey(PdfName.SigFlags))
            {
                IsEncrypted = true;
                return;
            }
            if (acroDictionary != null && acroDictionary.ContainsKey(PdfName.Fields))
            {
                IsEncrypted = true;
            }
        }
        else if (catlog.GetValue(PdfName.AcroForm) is PdfDictionary)
        {
            PdfDictionary acroDictionary = catlog.GetValue(PdfName.AcroForm) as PdfDictionary;
            if (acroDictionary.ContainsKey(PdfName.SigFlags))
            {
                IsEncrypted = true;
            }
            else if (acroDictionary.ContainsKey(PdfName.Fields))
            {
                IsEncrypted = true;
            }
        }
    }

    /// <summary>
    /// The Info entry is dereferenced whether the trailer holds a reference or a direct dictionary;
    /// a direct one is wrapped in a reference first. At the end, the wrapper replaces the raw
    /// dictionary in the object collection.
    /// </summary>
    private void LoadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue(PdfName.Info);

        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = PdfReferenceResolver.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference infoReference = new PdfReference(infoEntry);
                info = PdfReferenceResolver.Dereference(infoReference) as PdfDictionary;
            }
        }

        // Only for encrypted files with XMP metadata: Producer, Title, Author, Creator,
        // CreationDate and ModifyDate are each overwritten with the XMP value when that value is
        // non-empty and differs from the current one. Keys absent from Info are never added.
        if (info != null && encrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata XmpTemp = Catalog.GetMetadata();

            if (info.ContainsKey(PdfName.Producer)
                && XmpTemp.PDFSchema != null
                && XmpTemp.PDFSchema.GetProducer() != string.Empty
                && XmpTemp.PDFSchema.GetProducer() != (info.GetValue(PdfName.Producer) as FileEntry).Value)
            {
                info.SetProperty(PdfName.Producer, new FileEntry(XmpTemp.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey(PdfName.Title)
                && XmpTemp.DublinCoreSchema.GetTitle().GetItems() != null
                && XmpTemp.DublinCoreSchema.GetTitle().GetItems()[0] != string.Empty
                && XmpTemp.DublinCoreSchema.GetTitle().GetItems()[0] != (info.GetValue(PdfName.Title) as FileEntry).Value)
            {
                info.SetProperty(PdfName.Title, new FileEntry(XmpTemp.DublinCoreSchema.GetTitle().GetItems()[0]));
            }

            if (info.ContainsKey(PdfName.Author)
                && XmpTemp.DublinCoreSchema != null
                && XmpTemp.DublinCoreSchema.GetCreator().GetText() != string.Empty
                && XmpTemp.DublinCoreSchema.GetCreator().GetText() != (info.GetValue(PdfName.Author) as FileEntry).Value)
            {
                info.SetProperty(PdfName.Author, new FileEntry(XmpTemp.DublinCoreSchema.GetCreator().GetText()));
            }

            if (info.ContainsKey(PdfName.Creator)
                && XmpTemp.BasicSchema != null
                && XmpTemp.BasicSchema.GetCreatorTool() != string.Empty
                && XmpTemp.BasicSchema.GetCreatorTool() != (info.GetValue(PdfName.Creator) as FileEntry).Value)
            {
                info.SetProperty(PdfName.Creator, new FileEntry(XmpTemp.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey(PdfName.CreationDate)
                && XmpTemp.BasicSchema != null
                && XmpTemp.BasicSchema.GetCreateDate().ToString() != string.Empty
                && XmpTemp.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfName.CreationDate) as FileEntry).Value)
            {
                // XMP dates are written in DateFormat, not in their default string form.
                info.SetProperty(PdfName.CreationDate, new FileEntry(XmpTemp.BasicSchema.GetCreateDate().
                    ToString(DateFormat)));
            }

            if (info.ContainsKey(PdfName.ModifyDate)
                && XmpTemp.BasicSchema != null
                && XmpTemp.BasicSchema.GetModifyDate().ToString() != string.Empty
                && XmpTemp.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfName.ModifyDate) as FileEntry).Value)
            {
                info.SetProperty(PdfName.ModifyDate, new FileEntry(XmpTemp.BasicSchema.GetModifyDate().
                    ToString(DateFormat)));
            }
        }

        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfWrapper)documentInformation).Element);
        }
    }

    /// <summary>
    /// Returns false when there is no encryption dictionary. Otherwise the trailer must have an ID
    /// array, whose first element is passed to the password check, and a missing password is tried
    /// as an empty string.
    /// </summary>
    private bool CheckEncryption()
    {
        bool Encrypted = false;

        PdfDictionary Trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptionDictionary();

        if (encryptDictionary != null)
        {
            if (userPassword == null)
            {
                userPassword = string.Empty;
            }

            IPdfPrimitive idEntry = Trailer.GetValue("");
            if (idEntry == null)
            {
                throw new PdfDocumentException("Document has encrypted info, but the trailer doesn't have the ecnrypt entry.");
            }

            PdfArray ids = idEntry as PdfArray;
            FileEntry ID = ids[0] as FileEntry;
            Encrypted = true;

            PdfEncryptor encryptor = new PdfEncryptor();
            if (encryptDictionary.ContainsKey(PdfName.XmlMetadata))
            {
                encryptor.SetEncryptMetadata((encryptDictionary.GetValue(PdfName.XmlMetadata) as PdfBoolean).Value);
            }
            encryptor.ReadFromDictionary(encryptDictionary);

            if (!encryptor.CheckPassword(userPassword, ID))
            {
                // A wrong password closes and disposes the document before the exception is
                // thrown.
                Close(true);
                throw new PdfDocumentException("Cannot decrypt the document.  It's either corrupted or you "
                    + "passed the wrong password in the constructor.");
            }

            // On success, Security is replaced by a new object holding this encryptor. Save later
            // compares that object's Enabled flag with the value returned here.
            encryptDictionary.SetEncrypt(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            Security = security;
            CrossTable.SetEncryptor(encryptor);
        }
        return Encrypted;
    }

    /// <summary>
    /// Returns null when the AcroForm entry is missing or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfCrossTable catalog = Catalog;
        PdfDictionary acroForm = PdfReferenceResolver.Dereference(catalog.GetValue(PdfName.AcroForm)) as PdfDictionary;

        return acroForm;
    }

    /// <summary>
    /// Returns null when the Names entry is missing or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCrossTable catalog = Catalog;
        PdfDictionary Names = PdfReferenceResolver.Dereference(catalog.GetValue(PdfName.Names)) as PdfDictionary;

        return Names;
    }

    /// <summary>
    /// Page labels are rebuilt only after LastPageNumber has been assigned. The save context is
    /// created after the cross table has been written.
    /// </summary>
    private void WriteDocument(PdfFileWriter writer)
    {
        writer.SetDocument(this);
        if (pageLabelsChanged)
        {
            BuildPageTree();
        }

        CrossTable.Save(writer);
        PdfSaveContext context = new PdfSaveContext(writer);
        base.SetSaveContext(context);
    }

    /// <summary>
    /// Reads the whole stream from its start with a single Read and writes those bytes first. This
    /// way an incremental save begins with the file exactly as it was loaded.
    /// </summary>
    private void CopyOriginalFile(PdfFileWriter writer)
    {
        long streamLength = file.Length;
        byte[] streamBuffer = new byte[streamLength];

        file.Position = 0;
        file.Read(streamBuffer, 0, (int)streamLength);

        writer.Write(streamBuffer);
    }

    /// <summary>
    /// Scans back from the last byte while the bytes are zero and copies everything up to the last
    /// non-zero byte into a new MemoryStream. The source stream is disposed, and the new stream is
    /// left positioned at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream result)
    {
        byte[] resultBuffer;
        int j;
        byte[] buffer = new byte[result.Length];
        result.Position = 0;
        result.Read(buffer, 0, buffer.Length);

        j = buffer.Length - 1;
        while (buffer[j] == 0)
        {
            j--;
        }

        resultBuffer = new byte[j + 1];
        Array.Copy(buffer, resultBuffer, j + 1);

        MemoryStream resultStream = new MemoryStream();
        resultStream.Write(resultBuffer, 0, resultBuffer.Length);

        result.Dispose();
        return resultStream;
    }

    #endregion
}
