/*
 * Loads an existing PDF from a path, byte array or stream into an in-memory copy with trailing
 * zero bytes removed. From that copy it builds the cross table, security, catalog, document
 * information, version and tagging flag, in that order. Form, Attachments, Bookmarks,
 * DocumentInformation and ConformanceLevel are built from catalog or trailer entries on first
 * access and cached in fields. The signature helpers find signature fields through Form and read
 * signed byte ranges straight from the loaded copy. Save either appends changes after a copy of
 * the original bytes or rewrites the whole file through a temporary cross table.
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
/// The shared document state (cross table, catalog, security, objects) is installed through
/// SetCrossTable, SetCatalog, SetSecurity and SetObjects during Load, so every lazy property below
/// depends on Load having completed.
/// </summary>
internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    #region Private Filed
    /// <summary>
    /// Set by DetectLoaded when the catalog holds an entry whose dictionary contains one of the
    /// checked keys.
    /// </summary>
    private bool isLoaded;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Filled by the PageNumber setter and read by RebuildPageNumbers, which indexes it by position
    /// in the root page tree's kids.
    /// </summary>
    private PdfPageNumberCollection pageNumberlist;
    /// <summary>
    /// When true, WriteDocument rebuilds the page label entries before the cross table is written.
    /// </summary>
    private bool hasWidgetPageNumber;
    private string sourceFileName;
    private PdfAttachmentCollection attachmentCollection;
    private PdfColorSpace colorSpace;
    private bool isModified;
    private PdfFormWidget form;
    /// <summary>
    /// Makes MergeWidgetFields run at most once, even when it finds no fields and form stays null.
    /// </summary>
    private bool widgetFieldsMerged;
    private PdfBookmarkCollection bookmarkCollection;
    private PdfSectionList sections;
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Decides whether Dispose closes the in-memory copy held in stream.
    /// </summary>
    private bool closeStream;
    private string fileName;
    private string password;
    /// <summary>
    /// Target of the non-incremental branch of SaveToFile.
    /// </summary>
    private MemoryStream saveStream = new MemoryStream();
    /// <summary>
    /// The trimmed in-memory copy assigned in Load; version detection, signature byte ranges and
    /// incremental copying all read from it.
    /// </summary>
    private Stream stream;
    private bool isEncrypted;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Guards Dispose(bool) so a second call, or the finalizer after Dispose, does nothing.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Set only on the incremental path of Save.
    /// </summary>
    private bool isIncrementalSaved;
    #endregion

    #region IsLoaded
    internal bool IsLoaded
    {
        get { return isLoaded; }
        set { isLoaded = value; }
    }
    #endregion

    #region PageNumber
    /// <summary>
    /// The setter never assigns pageNumber. Each assignment appends the value to pageNumberlist and
    /// flags a page-label rebuild on save, while the getter returns the separate field.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            if (this.pageNumberlist == null)
                this.pageNumberlist = new PdfPageNumberCollection();
            this.hasWidgetPageNumber = true;
            this.pageNumberlist.Add(value);
        }
    }
    #endregion

    #region SourceFileName
    internal string SourceFileName
    {
        get { return sourceFileName; }
        set { sourceFileName = value; }
    }
    #endregion

    #region Attachments
    /// <summary>
    /// Gets the attachments of the PDF document
    /// </summary>
    /// <value>A collection of embedded files contained in PDF document.</value>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // On first access an existing attachments dictionary is wrapped and handed to the
            // catalog. If there is none, CreateAttachments builds an empty collection and
            // registers it in the catalog's names.
            if (attachmentCollection == null)
            {
                PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
                if (attachmentsDictionary == null)
                {
                    CreateAttachments();
                }
                else
                {
                    attachmentCollection = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    Catalog.CloneAttachment(attachmentCollection);
                }
            }
            return attachmentCollection;
        }
    }
    #endregion

    #region ColorSpace
    /// <summary>
    /// Gets or sets the color space that will be used by this document.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value other than these three is reported as RGB.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK)
                return colorSpace;
            else
                return PdfColorSpace.RGB;
        }
        set
        {
            // Only GrayScale and CMYK are kept; every other value is stored as RGB.
            if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }
    #endregion

    #region IsModified
    public bool IsModified
    {
        get { return isModified; }
        set { isModified = value; }
    }
    #endregion

    #region Form
    /// <summary>
    /// Gets the form.
    /// </summary>
    /// <value>The form.</value>
    public override PdfForm Form
    {
        get
        {
            // The form is resolved in this order: an existing form dictionary is wrapped; if there
            // is none and the document is modified, a new form is created and registered; if form
            // is still null, page widget annotations are merged once.
            if (form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.FormCloneAttachment(form);
                    // Reloading each page's fields rebinds page widgets to the new form object.
                    // The static SkipFieldReload flag turns this off.
                    if (!PdfPageBase.SkipFieldReload)
                    {
                        // The pages walked here come from the document that owns the form's cross
                        // table.
                        PdfLoadedDocument document = form.CrossTable.Document as PdfLoadedDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                            if (page != null)
                                page.ReloadFields();
                        }
                    }
                }
                else if (IsModified)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty(PdfNamedAction.Decrypt("", 16), new PdfIndirectReference(form));
                    Catalog.FormCloneAttachment(form);
                }
                // The flag is set before merging, so later accesses do not rescan the pages even
                // when the scan finds nothing and form remains null.
                if (form == null && !widgetFieldsMerged)
                {
                    widgetFieldsMerged = true;
                    MergeWidgetFields();
                }
            }
            return form;
        }
    }

    /// <summary>
    /// widgetForm is only a factory for CreateField and is never registered. The real form is
    /// created on the first annotation that yields a field, so a document with no usable widget
    /// annotations keeps a null form.
    /// </summary>
    private void MergeWidgetFields()
    {
        PdfFormWidget widgetForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.SkipFieldReload)
            return;
        for (int i = 0; i < Pages.Count; i++)
        {
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            if (page == null)
                continue;
            // Every terminal annotation that produces a field is recorded twice: the raw
            // dictionary in TerminalFields and the wrapper in FieldsWidget.
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = widgetForm.FieldsWidget.CreateField(annotation);
                if (field == null)
                    continue;
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.FormCloneAttachment(form);
                }
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.AddField(field);
            }
        }
    }
    #endregion

    #region GetOutlines
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // An existing outline dictionary is dereferenced, wrapped and initialized. Otherwise
            // CreateBookmarks creates an empty collection and links it into the catalog.
            if (bookmarkCollection == null)
            {
                if (Catalog.ContainsKey(PdfDictionary.DictionaryProperties.Outlines))
                {
                    PdfDictionary cloneBookMarksDic = PdfCrossTable.Dereference(Catalog.Get(PdfDocument.DictionaryProperties.Outlines)) as PdfDictionary;
                    bookmarkCollection = new PdfBookmarkCollection(cloneBookMarksDic, CrossTable);
                    bookmarkCollection.Initialize();
                }
                else
                {
                    bookmarkCollection = CreateBookmarks();
                }
            }

            return bookmarkCollection;
        }
    }
    #endregion

    #region Sections
    internal PdfSectionList Sections
    {
        get
        {
            // Created on first use and cached.
            if (sections == null)
                sections = new PdfSectionList(this);
            return sections;
        }
    }
    #endregion

    #region ConformanceLevel
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Once a level other than None is cached, including one assigned through the setter,
            // it is returned without rescanning.
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            // The first pass looks at the output intent dictionaries in the catalog, and the first
            // matching intent ends the loop. Entries that are not dictionaries are skipped.
            PdfArray outputIntents = Catalog.Get(PdfNamedAction.Decrypt("", 9)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Count; i++)
                {
                    PdfDictionary intent = outputIntents[i] as PdfDictionary;
                    if (intent == null)
                        continue;
                    PdfName subtype = intent.Get(PdfNamedAction.Decrypt("", 9)) as PdfName;
                    if (subtype.Value == PdfNamedAction.Decrypt("", 9))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second level also requires a matching entry in the document information
                    // dictionary.
                    if (subtype.Value == PdfNamedAction.Decrypt("", 9)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.Decrypt("", 9)))
                    {
                        TextEncoder2 version = DocumentInformation.Dictionary.Get(PdfNamedAction.Decrypt("", 9)) as TextEncoder2;
                        if (version.Value == PdfNamedAction.Decrypt("", 9))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When output intents exist but did not yield A1B, the level found there (X1A2001 or
            // None) is returned without looking at XMP. An A1B found in the intents still goes
            // through the XMP scan below.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return conformanceLevel;

            string partName = PdfNamedAction.Decrypt("", 9);
            string conformanceName = PdfNamedAction.Decrypt("", 9);
            XmlElement Xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool judPdfa = false;
            // The scan goes two levels deep into the XMP root. For each description node it checks
            // attributes first, then child elements, and a match breaks both loops through
            // judPdfa.
            foreach (XmlNode node in Xmpmeta.ChildNodes)
            {
                foreach (XmlNode desNode in node.ChildNodes)
                {
                    XmlAttribute partAttribute = desNode.Attributes[partName];
                    XmlAttribute conformanceAttribute = desNode.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.Decrypt("", 9)
                        && conformanceAttribute.Value == PdfNamedAction.Decrypt("", 9))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        judPdfa = true;
                        break;
                    }
                    // The child-element checks only run for nodes whose inner XML contains the
                    // marker string.
                    if (!desNode.InnerXml.Contains(PdfNamedAction.Decrypt("", 9)))
                        continue;
                    if (desNode[partName] != null && desNode[partName].InnerText == PdfNamedAction.Decrypt("", 9)
                        && desNode[conformanceName] != null && desNode[conformanceName].InnerText == PdfNamedAction.Decrypt("", 9))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        judPdfa = true;
                        break;
                    }
                    if (desNode[partName] != null && desNode[partName].InnerText == PdfNamedAction.Decrypt("", 9)
                        && desNode[conformanceName] != null && desNode[conformanceName].InnerText == PdfNamedAction.Decrypt("", 9))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        judPdfa = true;
                        break;
                    }
                }
                if (judPdfa)
                    break;
            }

            // Without an XMP match the result is None, even if the output intent pass had set A1B.
            if (!judPdfa)
                conformanceLevel = PdfConformanceLevel.None;
            return conformanceLevel;
        }
        set
        {
            // Any value is stored, and a non-None value then short-circuits the getter.
            conformanceLevel = value;
        }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// disposeSource is true, so the file handle is released right after its bytes are copied.
    /// closeStream then refers to the in-memory copy.
    /// </summary>
    public PdfLoadedDocument(string fileName)
        : this(OpenFileStream(fileName), true)
    {
        closeStream = true;
        this.fileName = fileName;
    }

    public PdfLoadedDocument(string fileName, string password)
        : this(OpenFileStream(fileName), password)
    {
        closeStream = true;
        SourceFileName = password;
        this.fileName = fileName;
    }

    public PdfLoadedDocument(byte[] data)
        : this(CreateMemoryStream(data), true)
    {
        closeStream = true;
    }

    public PdfLoadedDocument(byte[] data, string password)
        : this(CreateMemoryStream(data), password)
    {
        SourceFileName = password;
        closeStream = true;
    }

    /// <summary>
    /// TrimTrailingZeros copies the content before the source may be disposed, so Load only works
    /// on the copy.
    /// </summary>
    internal PdfLoadedDocument(Stream file, bool disposeSource)
    {
        if (file == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 3));
        Stream content = TrimTrailingZeros(file);
        if (disposeSource)
            file.Dispose();
        // A null password reaches CheckEncryption as null and is replaced with an empty string
        // there.
        Load(content);
    }

    internal PdfLoadedDocument(Stream file, string password, bool disposeSource)
    {
        if (file == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 2));
        Stream content = TrimTrailingZeros(file);
        if (disposeSource)
            file.Dispose();
        this.password = password;
        Load(content);
    }

    /// <summary>
    /// The caller's stream is read but never disposed here. closeStream applies to the trimmed copy
    /// only.
    /// </summary>
    public PdfLoadedDocument(Stream file)
    {
        if (file == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 15));
        Stream content = TrimTrailingZeros(file);
        Load(content);
        closeStream = true;
    }

    /// <summary>
    /// This overload requires a non-null password and leaves closeStream false.
    /// </summary>
    public PdfLoadedDocument(Stream file, string password)
    {
        if (file == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 6));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 6));
        this.password = password;
        Stream content = TrimTrailingZeros(file);
        Load(content);
    }

    /// <summary>
    /// Passes false so page renderers are not touched during finalization; only the stream and
    /// references are released.
    /// </summary>
    ~PdfLoadedDocument()
    {
        Dispose(false);
    }
    #endregion

    /// <summary>
    /// A path that is null or does not exist is rejected before opening. Read-only files are opened
    /// with OpenRead; other files are opened for reading with FileShare.Read, and an IOException
    /// from that open falls back to OpenRead.
    /// </summary>
    private static Stream OpenFileStream(string path)
    {
        if (path == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 3));
        if (!File.Exists(path))
            throw new ArgumentException(PdfNamedAction.Decrypt("", 3), PdfNamedAction.Decrypt("", 3));
        FileInfo info = new FileInfo(path);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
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

    /// <summary>
    /// Wraps the caller's array in a MemoryStream, which the constructor then copies through
    /// TrimTrailingZeros.
    /// </summary>
    private static Stream CreateMemoryStream(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 18));
        return new MemoryStream(data);
    }

    public void SaveToFile()
    {
        stream.Position = 0;
        // The trimmed copy made by TrimTrailingZeros is an expandable MemoryStream, so it is
        // writable.
        if (!stream.CanWrite)
            throw new PdfException(PdfNamedAction.Decrypt("", 1));
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // Incremental saving requires three things: the security enabled state matches how the
            // file was loaded, an encrypted file's encryptor is unchanged, and FileStructure
            // allows incremental update.
            bool incremental = Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && stream.CanWrite;
            if (incremental)
            {
                // On the incremental path the document is saved back into the loaded stream
                // itself.
                writer.Position = 0;
                Save(stream);
            }
            else
            {
                // On this branch the full document is written into saveStream.
                Save(saveStream);
                if (!string.IsNullOrEmpty(fileName))
                {
                    using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Write))
                    {
                        int length = (int)stream.Length;
                        stream.Position = 0;
                        byte[] buffer = new byte[length];
                        stream.Read(buffer, 0, length);
                        file.Write(buffer, 0, length);
                        file.Flush();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached. Otherwise the new form is linked into the
    /// catalog by indirect reference and handed to the catalog.
    /// </summary>
    public void CreateForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.Decrypt("", 13), new PdfIndirectReference(form));
            Catalog.FormCloneAttachment(form);
        }
    }

    #region Signatures
    /// <summary>
    /// Steps: validate the name, require a form with fields, find the field, resolve its signature
    /// dictionary (direct or through a reference), read the signed byte ranges, verify them, and
    /// finally require that the last range ends exactly at the end of the loaded data.
    /// </summary>
    internal override bool VerifySignature(string signName)
    {
        if (signName == null || signName == "")
            throw new ArgumentException(PdfNamedAction.Decrypt("", 15));
        PdfFormWidget widgetForm = (PdfFormWidget)Form;
        if (widgetForm != null && (widgetForm.FieldsWidget == null || widgetForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.Decrypt("", 15));
        PdfSignatureFieldWidget field = FindSignatureField(widgetForm, signName);
        if (field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.Decrypt("", 15), signName));
        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            if (fieldDictionary.Get(PdfNamedAction.Decrypt("", 15)) is PdfIndirectReference)
                signature = (fieldDictionary.Get(PdfNamedAction.Decrypt("", 15)) as PdfIndirectReference).Object as PdfDictionary;
            else
                signature = fieldDictionary.Get(PdfNamedAction.Decrypt("", 15)) as PdfDictionary;
            if (signature == null)
                return false;

            PdfArray byteRange = signature.Get(PdfNamedAction.Decrypt("", 15)) as PdfArray;
            byte[] signedData = ReadByteRange(byteRange);
            bool valid = SignatureValidator.Create(signature).Verify(signedData);
            if (valid)
            {
                // The last pair gives the end of the covered region. For ranges [0, 100, 300,
                // 700], coveredLength is 300 + 700 = 1000, so a 1000-byte document passes while a
                // 1200-byte one, with bytes added after signing, fails.
                int coveredLength = 0;
                if (byteRange.Count >= 2)
                {
                    int start = (byteRange[byteRange.Count - 2] as PdfNumber).IntValue;
                    int length = (byteRange[byteRange.Count - 1] as PdfNumber).IntValue;
                    coveredLength = start + length;
                }
                if (stream.Length != coveredLength)
                    valid = false;
            }
            return valid;
        }
        catch (Exception)
        {
            // Any exception from resolving, reading or validating is replaced by an
            // ArgumentException that carries signName.
            throw new ArgumentException(string.Format(PdfNamedAction.Decrypt("", 15), signName));
        }
    }

    /// <summary>
    /// Simple negation, so exceptions from VerifySignature reach the caller unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string signName)
    {
        return !VerifySignature(signName);
    }

    /// <summary>
    /// Only signature fields are considered. A field matches on its parsed signature name or on a
    /// string entry in its dictionary, and the first match in field order wins.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget widgetForm, string signName)
    {
        for (int i = 0; i < widgetForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widgetForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signName)
                return field;
            if (fieldDictionary != null
                && fieldDictionary.Get(PdfNamedAction.Decrypt("", 14)) != null
                && (fieldDictionary.Get(PdfNamedAction.Decrypt("", 14)) as TextEncoder2).Value == signName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as any signature field holds an array entry containing a dictionary
    /// whose string value matches. Otherwise it falls back to whether a catalog dictionary contains
    /// a given key, and returns false when that dictionary is absent.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget widgetForm = (PdfFormWidget)Form;
        if (widgetForm != null && (widgetForm.FieldsWidget == null || widgetForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.Decrypt("", 3));
        for (int i = 0; i < widgetForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widgetForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.Decrypt("", 3)))
                continue;
            PdfArray references = PdfCrossTable.Dereference(fieldDictionary.Get(PdfNamedAction.Decrypt("", 3))) as PdfArray;
            // The foreach casts each array element to PdfDictionary, so every element must be a
            // dictionary.
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.Decrypt("", 3))
                    && (PdfCrossTable.Dereference(reference.Get(PdfNamedAction.Decrypt("", 3))) as TextEncoder2).Value == PdfNamedAction.Decrypt("", 3))
                    return true;
            }
        }
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.Decrypt("", 3))) as PdfDictionary;
        if (permissions == null)
            return false;
        return permissions.ContainsKey(PdfNamedAction.Decrypt("", 3));
    }

    /// <summary>
    /// Uses the same matching rule as HasSignatures, but removes each matching field from
    /// FieldsWidget instead of returning. It then deletes the key from the catalog dictionary when
    /// that key is present.
    /// </summary>
    internal void RemoveSignatureField()
    {
        PdfFormWidget widgetForm = (PdfFormWidget)Form;
        if (widgetForm != null && (widgetForm.FieldsWidget == null || widgetForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.Decrypt("", 8));
        for (int i = 0; i < widgetForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widgetForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.Decrypt("", 8)))
                continue;
            PdfArray references = PdfCrossTable.Dereference(fieldDictionary.Get(PdfNamedAction.Decrypt("", 8))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.Decrypt("", 8))
                    && (PdfCrossTable.Dereference(reference.Get(PdfNamedAction.Decrypt("", 8))) as TextEncoder2).Value == PdfNamedAction.Decrypt("", 8))
                    widgetForm.FieldsWidget.Remove(field);
            }
        }
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.Decrypt("", 8))) as PdfDictionary;
        if (permissions.ContainsKey(PdfNamedAction.Decrypt("", 8)))
            permissions.Remove(PdfNamedAction.Decrypt("", 8));
    }

    /// <summary>
    /// Returns null in three cases: no matching field, a contents entry that is a PDF null object,
    /// or any exception while extracting. Otherwise the validator supplies the contents bytes.
    /// </summary>
    internal byte[] GetSignedBytes(string signName)
    {
        PdfDictionary signature = FindFieldByName(signName);
        if (signature == null)
            return null;
        byte[] data;
        try
        {
            PdfResourceEntry contents = signature.Get(PdfNamedAction.Decrypt("", 1));
            if (contents is PdfNullObject)
                data = null;
            else
                data = SignatureValidator.Create(signature).GetContents();
        }
        catch
        {
            return null;
        }
        return data;
    }

    /// <summary>
    /// Returns the raw bytes of a string entry of the signature dictionary. A missing or non-string
    /// entry is rethrown as an ArgumentException naming signName.
    /// </summary>
    internal byte[] GetSignatureData(string signName)
    {
        PdfDictionary signature = FindFieldByName(signName);
        if (signature == null)
            return null;
        byte[] data;
        try
        {
            data = (signature.Get(PdfNamedAction.Decrypt("", 13)) as TextEncoder2).Bytes;
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.Decrypt("", 13), signName));
        }
        return data;
    }

    /// <summary>
    /// Returns the resolved signature dictionary of the first signature field whose string entry
    /// equals signName. Fields without a dictionary or without that entry are skipped.
    /// </summary>
    internal PdfDictionary FindFieldByName(string signName)
    {
        if (signName == null || signName == "")
            throw new ArgumentException(PdfNamedAction.Decrypt("", 15));
        PdfFormWidget widgetForm = (PdfFormWidget)Form;
        if (widgetForm != null && (widgetForm.FieldsWidget == null || widgetForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.Decrypt("", 15));
        for (int i = 0; i < widgetForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = widgetForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;
            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.Get(PdfNamedAction.Decrypt("", 15)) == null)
                continue;
            if ((fieldDictionary.Get(PdfNamedAction.Decrypt("", 15)) as TextEncoder2).Value != signName)
                continue;
            if (fieldDictionary.Get(PdfNamedAction.Decrypt("", 15)) is PdfIndirectReference)
                return (fieldDictionary.Get(PdfNamedAction.Decrypt("", 15)) as PdfIndirectReference).Object as PdfDictionary;
            return fieldDictionary.Get(PdfNamedAction.Decrypt("", 15)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Byte ranges are read as (start, count) pairs, and an odd trailing element is ignored. Every
    /// pair is validated before any byte is copied.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = stream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int start = (byteRange[2 * i] as PdfNumber).IntValue;
            int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            // The check is written as start > length - count so start + count is never computed
            // and cannot overflow int.
            if (start < 0 || count < 0 || start > streamLength - count)
                throw new ArgumentOutOfRangeException("byteRange");
            total += count;
            if (total > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }
        // Example: [0, 100, 300, 700] on 1000 bytes gives total 800. The loop below copies 100
        // bytes to offset 0, then 700 bytes from position 300 to offset 100.
        byte[] data = new byte[total];
        int offset = 0;
        for (int i = 0; i < byteRange.Count / 2; i++)
        {
            int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            ReadFromStream(data, (byteRange[2 * i] as PdfNumber).IntValue, offset, count);
            offset += count;
        }
        return data;
    }

    /// <summary>
    /// The stream position is restored after the read, so reading a byte range does not move the
    /// shared stream.
    /// </summary>
    private int ReadFromStream(byte[] buffer, int position, int offset, int count)
    {
        long savedPosition = stream.Position;
        stream.Seek(position, SeekOrigin.Begin);
        int read = stream.Read(buffer, offset, count);
        stream.Seek(savedPosition, SeekOrigin.Begin);
        return read;
    }
    #endregion

    /// <summary>
    /// Replaces any cached collection, creates the catalog's names dictionary if it is missing, and
    /// registers the new collection as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachmentCollection = new PdfAttachmentCollection();
        Catalog.CreateNamesIfNone();
        Catalog.Names.SetEmbeddedFiles(attachmentCollection);
        return attachmentCollection;
    }

    /// <summary>
    /// Replaces any cached collection and links the new one into the catalog's outlines entry by
    /// indirect reference.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarkCollection = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfDocument.DictionaryProperties.Outlines, new PdfIndirectReference(bookmarkCollection));
        return bookmarkCollection;
    }

    public override void Save(Stream output)
    {
        using (PdfWriter writer = new PdfWriter(output))
        {
            BeginSave();
            // Compared with SaveToFile, this check also requires the version re-read from the
            // header and catalog to equal FileStructure.Version. Passing false keeps that re-read
            // from changing IncrementalUpdate.
            bool incremental = Security.Enabled == isEncrypted
                && !(isEncrypted && Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && GetFileVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The original bytes are written first, so WriteDocument's output is appended
                // after them as an update.
                CopyOriginal(writer);
                isIncrementalSaved = true;
                WriteDocument(writer);
                return;
            }
            // For a full rewrite, a fresh cross table over the same source and encryption
            // dictionary is installed while writing. The finally block restores the original, even
            // on failure, so the document stays usable afterwards.
            PdfCrossTable crossTable = CrossTable;
            SetCrossTable(new PdfCrossTable(crossTable.Stream, crossTable.EncryptorDictionary));
            CrossTable.Document = this;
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

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there is at least one field to add. Each field is then added
        // along with its page.
        if (fields.Count > 0 && Form == null)
            CreateForm();
        for (int i = 0, count = fields.Count; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
    {
        return Pages.ImportPage(document, page, destinations);
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Built from the trailer's info dictionary when it resolves to one, otherwise from the
            // base implementation. SyncDocumentInformation may already have filled the cache
            // during Load.
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary cloneDocumentInformationDic = PdfCrossTable.Dereference(trailer.Get(PdfDocument.DictionaryProperties.Info)) as PdfDictionary;
                if (cloneDocumentInformationDic != null)
                {
                    documentInformation = new PdfDocumentInformation(cloneDocumentInformationDic, Catalog);
                }
                else
                    documentInformation = base.DocumentInformation;
            }
            return documentInformation;
        }
    }

    /// <summary>
    /// Guarantees a form exists and returns it through the Form property.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = this.Form as PdfFormWidget;
        if (form == null)
            CreateForm();
        return this.Form;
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

    private void Dispose(bool disposing)
    {
        if (disposed)
            return;
        // The flag is set before any cleanup, so a repeated call returns at once.
        disposed = true;
        // Page renderers are disposed only on an explicit Dispose, never from the finalizer.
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
        // The stream is closed only when this object owns it, but the references below are cleared
        // in every case.
        if (closeStream && stream != null)
        {
            stream.Close();
            stream.Dispose();
        }
        stream = null;
        form = null;
        MPages = null;
        bookmarkCollection = null;
    }

    /// <summary>
    /// Clears the sections, lets the base close run, then disposes, so the document cannot be used
    /// afterwards.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    /// <summary>
    /// A shallow copy, so the clone shares stream, cross table, catalog and collections with this
    /// instance.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rewrites the page label number array from scratch, creating the labels dictionary if the
    /// catalog lacks one. For each kid of the root page tree it adds the starting page index, then
    /// that kid's label. Kids holding 3 and 2 pages give [0, label0, 3, label1].
    /// </summary>
    internal void RebuildPageNumbers()
    {
        PdfDictionary pageLabels = Catalog.Get(PdfNamedAction.Decrypt("", 19)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetItem(PdfNamedAction.Decrypt("", 19), pageLabels);
        }
        PdfArray numbers = new PdfArray();
        pageLabels.SetItem(PdfNamedAction.Decrypt("", 19), numbers);
        PdfResourceEntry pagesEntry = Catalog.Get(PdfNamedAction.Decrypt("", 19));
        PdfDictionary pagesDictionary = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pagesDictionary.Get(PdfNamedAction.Decrypt("", 19)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber number = pageNumberlist[i];
            // A null entry in pageNumberlist is replaced by a default PdfPageNumber.
            if (number == null)
                number = new PdfPageNumber();
            numbers.Add(new PdfNumber(pageIndex));
            PdfIndirectReference kidReference = kids[i] as PdfIndirectReference;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.Get(PdfNamedAction.Decrypt("", 19)) as PdfArray;
            // The running index advances by the count of the kid's own child array.
            pageIndex += kidPages.Count;
            numbers.Add(((IPdfWrapper)number).Element);
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    #region Loading
    /// <summary>
    /// The stream must be readable and seekable because parsing, version detection and signature
    /// checks all seek within it.
    /// </summary>
    private void Load(Stream file)
    {
        if (!file.CanRead || !file.CanSeek)
            throw new ArgumentException(PdfNamedAction.Decrypt("", 18), PdfNamedAction.Decrypt("", 18));
        stream = file;
        PdfMainObjectCollection objects = new PdfMainObjectCollection();
        SetObjects(objects);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(file, this);
        // When the parser reports an invalid cross-reference structure, object offsets are rebuilt
        // by scanning the data with ObjectTableReader.
        if (!crossTable.Parser.IsValid)
        {
            ObjectTableReader reader = new ObjectTableReader(file, crossTable.Parser);
            Dictionary<long, ObjectDocument.ObjectReference> offsets = reader.ReadObjectOffsets();
            crossTable.Parser.SetOffsets(offsets, crossTable);
        }
        SetCrossTable(crossTable);
        // The order matters here. CheckEncryption reads the trailer and encryptor dictionary of
        // the installed cross table and sets its encryptor before the catalog is created.
        // SyncDocumentInformation and ReadVersion then read from the catalog.
        isEncrypted = CheckEncryption();
        SetCatalog(CreateCatalog());
        SyncDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Copies the boolean from the catalog's mark-info dictionary into FileStructure.TaggedPdf. It
    /// does nothing when that dictionary or entry is missing.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.DocumentCatalog.Get(PdfNamedAction.Decrypt("", 18)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.Decrypt("", 18)))
        {
            PdfBoolean marked = markInfo.Get(PdfNamedAction.Decrypt("", 18)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.Value;
        }
    }

    private void ReadVersion()
    {
        // LoadFile is true only while the version read at load time is applied to FileStructure.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetFileVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Starts from Version1_5 and keeps it when the first header token lacks the expected prefix or
    /// there is no second token. Unrecognized version tokens also leave it in place.
    /// </summary>
    private PdfVersion GetFileVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(stream);
        reader.Position = 0;
        string header = reader.GetNextToken();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.Decrypt("", 7)))
        {
            PdfResourceEntry entry = Catalog.Get(PdfNamedAction.Decrypt("", 7));
            if (entry is PdfIndirectReference)
                entry = (entry as PdfIndirectReference).Object;
            catalogVersion = string.Concat(PdfNamedAction.Decrypt("", 7), (entry as PdfName).Value);
        }
        if (!header.StartsWith(PdfNamedAction.Decrypt("", 7)))
            return version;
        header = reader.GetNextToken();
        if (header == null)
            return version;
        // When the catalog names a version that string.Compare ranks above the header's, the
        // catalog version wins.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            header = catalogVersion;
        if (header == null)
            return version;

        if (header == PdfNamedAction.Decrypt("", 7))
            version = PdfVersion.Version1_0;
        else if (header == PdfNamedAction.Decrypt("", 7))
            version = PdfVersion.Version1_1;
        else if (header == PdfNamedAction.Decrypt("", 7))
        {
            version = PdfVersion.Version1_2;
            // Only this version, and only on the load-time call, turns incremental updating off.
            if (updateStructure)
                FileStructure.IncrementalUpdate = false;
        }
        else if (header == PdfNamedAction.Decrypt("", 7))
            version = PdfVersion.Version1_3;
        else if (header == PdfNamedAction.Decrypt("", 7))
            version = PdfVersion.Version1_4;
        else if (header == PdfNamedAction.Decrypt("", 7))
            version = PdfVersion.Version1_5;
        else if (header == PdfNamedAction.Decrypt("", 7))
            version = PdfVersion.Version1_6;
        else if (header == PdfNamedAction.Decrypt("", 7))
            version = PdfVersion.Version1_7;
        return version;
    }

    /// <summary>
    /// Wraps the parsed catalog dictionary and registers the wrapper in its place in PdfObjects,
    /// then checks the catalog for loaded-form markers.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
            DetectLoaded(catalogDictionary);
        return catalog;
    }

    /// <summary>
    /// IsLoaded becomes true when a checked catalog entry, direct or through a reference, holds one
    /// of the tested keys. The second group of checks runs only if the first did not already set
    /// it.
    /// </summary>
    private void DetectLoaded(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.Decrypt("", 1)))
        {
            if (catalog.Get(PdfNamedAction.Decrypt("", 1)) is PdfIndirectReference)
            {
                PdfIndirectReference reference = catalog.Get(PdfNamedAction.Decrypt("", 1)) as PdfIndirectReference;
                PdfDictionary dictionary = reference.Object as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.Decrypt("", 1)))
                    IsLoaded = true;
            }
            else if (catalog.Get(PdfNamedAction.Decrypt("", 1)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.Get(PdfNamedAction.Decrypt("", 1)) as PdfDictionary;
                if (dictionary.ContainsKey(PdfNamedAction.Decrypt("", 1)) || dictionary.ContainsKey(PdfNamedAction.Decrypt("", 1)))
                    IsLoaded = true;
            }
        }
        if (IsLoaded || !catalog.ContainsKey(PdfNamedAction.Decrypt("", 1)))
            return;
        if (catalog.Get(PdfNamedAction.Decrypt("", 1)) is PdfIndirectReference)
        {
            PdfIndirectReference reference = catalog.Get(PdfNamedAction.Decrypt("", 1)) as PdfIndirectReference;
            PdfDictionary dictionary = reference.Object as PdfDictionary;
            if (dictionary != null
                && (dictionary.ContainsKey(PdfNamedAction.Decrypt("", 1)) || dictionary.ContainsKey(PdfNamedAction.Decrypt("", 1))))
                IsLoaded = true;
        }
        else if (catalog.Get(PdfNamedAction.Decrypt("", 1)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.Get(PdfNamedAction.Decrypt("", 1)) as PdfDictionary;
            if (dictionary.ContainsKey(PdfNamedAction.Decrypt("", 1)) || dictionary.ContainsKey(PdfNamedAction.Decrypt("", 1)))
                IsLoaded = true;
        }
    }

    /// <summary>
    /// A trailer info entry that is not a reference is wrapped in a new reference, dereferenced,
    /// and added to the cross table's object list.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary info = null;
        PdfResourceEntry infoEntry = CrossTable.Trailer.Get(PdfNamedAction.Decrypt("", 8));
        if (infoEntry != null)
        {
            if (infoEntry is PdfIndirectReference)
            {
                info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfIndirectReference reference = new PdfIndirectReference(infoEntry);
                info = PdfCrossTable.Dereference(reference) as PdfDictionary;
                CrossTable.ObjectList.Add(info);
            }
        }

        // For encrypted documents with XMP metadata, each info entry that already exists is
        // overwritten with the XMP value when that value is non-empty and differs. Entries missing
        // from the info dictionary are never added.
        if (info != null && isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;

            if (info.ContainsKey(PdfNamedAction.Decrypt("", 8)) && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (info.Get(PdfNamedAction.Decrypt("", 8)) as TextEncoder2).Value)
            {
                info.SetItem(PdfNamedAction.Decrypt("", 8), new TextEncoder2(metadata.PDFSchema.Producer));
            }

            if (info.ContainsKey(PdfNamedAction.Decrypt("", 8)) && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (info.Get(PdfNamedAction.Decrypt("", 8)) as TextEncoder2).Value)
            {
                info.SetItem(PdfNamedAction.Decrypt("", 8), new TextEncoder2(metadata.DublinCoreSchema.Creator.Items[0]));
            }

            if (info.ContainsKey(PdfNamedAction.Decrypt("", 8)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (info.Get(PdfNamedAction.Decrypt("", 8)) as TextEncoder2).Value)
            {
                info.SetItem(PdfNamedAction.Decrypt("", 8), new TextEncoder2(metadata.DublinCoreSchema.Title.DefaultText));
            }

            if (info.ContainsKey(PdfNamedAction.Decrypt("", 8)) && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (info.Get(PdfNamedAction.Decrypt("", 8)) as TextEncoder2).Value)
            {
                info.SetItem(PdfNamedAction.Decrypt("", 8), new TextEncoder2(metadata.BasicSchema.CreatorTool));
            }

            if (info.ContainsKey(PdfNamedAction.Decrypt("", 8)) && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (info.Get(PdfNamedAction.Decrypt("", 8)) as TextEncoder2).Value)
            {
                DateTime createDate = metadata.BasicSchema.CreateDate;
                // Dates are stored as text produced by DateTime.ToString with the format string
                // passed here.
                info.SetItem(PdfNamedAction.Decrypt("", 8), new TextEncoder2(createDate.ToString(PdfNamedAction.Decrypt("", 8))));
            }

            if (info.ContainsKey(PdfNamedAction.Decrypt("", 8)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (info.Get(PdfNamedAction.Decrypt("", 8)) as TextEncoder2).Value)
            {
                DateTime modifyDate = metadata.BasicSchema.ModifyDate;
                info.SetItem(PdfNamedAction.Decrypt("", 8), new TextEncoder2(modifyDate.ToString(PdfNamedAction.Decrypt("", 8))));
            }
        }

        // The wrapper replaces the raw info dictionary in PdfObjects, so later lookups reach the
        // wrapper.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReregisterReference(info, ((IPdfWrapper)documentInformation).Element);
        }
    }

    /// <summary>
    /// Returns false when there is no encryption dictionary. Otherwise the trailer must carry an ID
    /// array, whose first element is used with the password check; a missing ID or a wrong password
    /// throws PdfDocumentException.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.Trailer;
        PdfDictionary encryptDictionary = CrossTable.EncryptorDictionary;
        if (encryptDictionary == null)
            return encrypted;
        // A null password is treated as empty, so files that open without a user password still
        // pass the check.
        if (password == null)
            password = string.Empty;
        PdfResourceEntry idEntry = trailer.Get(PdfNamedAction.Decrypt("", 18));
        if (idEntry == null)
            throw new PdfDocumentException(PdfNamedAction.Decrypt("", 18));
        PdfArray idArray = idEntry as PdfArray;
        TextEncoder2 firstId = idArray[0] as TextEncoder2;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary.ContainsKey(PdfNamedAction.Decrypt("", 18)))
            encryptor.EncryptMetadata = (encryptDictionary.Get(PdfNamedAction.Decrypt("", 18)) as PdfBoolean).Value;
        encryptor.ReadFromDictionary(encryptDictionary);
        if (!encryptor.CheckPassword(password, firstId))
            throw new PdfDocumentException(PdfNamedAction.Decrypt("", 18));
        // After a successful check, the encryptor is installed both in a new PdfSecurity and on
        // the cross table.
        encryptDictionary.Encrypt = false;
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.Encryptor = encryptor;
        return encrypted;
    }

    /// <summary>
    /// Resolves the form dictionary from the catalog, starting from an empty fields array. When the
    /// catalog has the entry but the fields array is empty, the same catalog entry is dereferenced
    /// again.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.Decrypt("", 5))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.Decrypt("", 5)))
            fields = formDictionary.Get(PdfNamedAction.Decrypt("", 5)) as PdfArray;
        if (catalog.ContainsKey(PdfNamedAction.Decrypt("", 5)) && fields.Count == 0)
            formDictionary = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.Decrypt("", 5))) as PdfDictionary;
        return formDictionary;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.Decrypt("", 16))) as PdfDictionary;
    }
    #endregion

    #region Writing
    /// <summary>
    /// The writer is bound to this document before the cross table writes. The DocumentSaved event
    /// fires only after CrossTable.Save returns.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.Document = this;
        if (hasWidgetPageNumber)
            RebuildPageNumbers();
        CrossTable.Save(writer);
        DocumentSavedEventArgs args = new DocumentSavedEventArgs(writer);
        OnDocumentSaved(args);
    }

    /// <summary>
    /// Reads the whole loaded stream from position 0 and writes it unchanged, so an incremental
    /// update follows the original bytes.
    /// </summary>
    private void CopyOriginal(PdfWriter writer)
    {
        long length = stream.Length;
        byte[] data = new byte[length];
        stream.Position = 0;
        stream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole source from position 0 and drops trailing zero bytes; a 10-byte input whose
    /// last 3 bytes are zero becomes 7 bytes. The returned MemoryStream is left positioned at its
    /// end after Write.
    /// </summary>
    private Stream TrimTrailingZeros(Stream file)
    {
        byte[] data = new byte[file.Length];
        file.Position = 0;
        file.Read(data, 0, data.Length);
        int end = data.Length - 1;
        while (data[end] == 0)
            end--;
        byte[] trimmed = new byte[end + 1];
        Array.Copy(data, trimmed, end + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
    #endregion
}
