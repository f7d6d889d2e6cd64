/*
 * Loads a PDF from a file path, byte array or stream into memory, serves lazily built views of it
 * (attachments, form, bookmarks, document information, conformance level) and writes it back out.
 * Every constructor copies the input into a fresh MemoryStream through TrimStream and passes it to
 * Load. Load installs the cross-reference reader, sets the encryption state from the open
 * password, builds the catalog and reads the header version, and later members depend on the
 * sourceStream, CrossTable and Catalog it sets. Save either appends changes after a copy of the
 * original bytes or rewrites the whole document, and SaveToFile drives Save. Signature helpers
 * find signature fields in the form and check signed byte ranges against sourceStream.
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
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class LoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// The dirty flag is raised by CheckRestrictions during Load when the catalog holds certain
    /// entries; in the code here only MarkDirty(false) can clear it.
    /// </summary>
    internal bool IsDirty() {
        return dirty;
    }
    internal void MarkDirty(bool value) {
        dirty = value;
    }
    /// <summary>
    /// The setter does not replace the value the getter returns: each assignment appends to
    /// pageNumbers, creating the collection on first use, and sets pageNumbersChanged so that
    /// WriteDocument rebuilds the page labels through BuildPageReferences.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get {
            return pageNumber;
        }
        set {
            if (pageNumbers == null) {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }
    internal string Password() {
        return password;
    }
    internal void SetPassword(string value) {
        password = value;
    }
    /// <summary>
    /// Built on first read. If GetNamesDictionary resolves a dictionary, the collection wraps it
    /// and is handed to the catalog; otherwise CreateAttachments makes an empty one. Later reads
    /// return the cached instance.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary dictionary = GetNamesDictionary();
                if (dictionary != null)
                {
                    attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.anee(attachments);
                }
                else
                {
                    CreateAttachments();
                }
            }
            return attachments;
        }
    }
    /// <summary>
    /// Only GrayScale, CMYK and RGB are kept; any other value, whether assigned or already stored,
    /// comes back as RGB, so the getter never returns another space.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get {
            if ((colorSpace == PdfColorSpace.GrayScale) || (colorSpace == PdfColorSpace.CMYK) || (colorSpace == PdfColorSpace.RGB))
            {
                return colorSpace;
            }
            else
            {
                return PdfColorSpace.RGB;
            }
        }
        set {
            if ((value == PdfColorSpace.GrayScale) || (value == PdfColorSpace.CMYK) || (value == PdfColorSpace.RGB))
            {
                colorSpace = value;
            }
            else
            {
                colorSpace = PdfColorSpace.RGB;
            }
        }
    }
    /// <summary>
    /// Form reads this flag when GetPagesRoot finds no form dictionary; only when it is true does
    /// the getter create an empty form and link it into the catalog.
    /// </summary>
    public bool IsReadOnly()
    {
        return readOnly;
    }
    public void SetReadOnly(bool value)
    {
        readOnly = value;
    }
    /// <summary>
    /// Resolved lazily in three steps: wrap the dictionary from GetPagesRoot if there is one; else,
    /// for a read-only document, create an empty form and store a reference to it in the catalog;
    /// else scan page annotations once through CollectFormFields. The result can still be null when
    /// no page yields a field.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionary formDictionary = GetPagesRoot();
                if (formDictionary != null)
                {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.anee(form);
                }
                else if (IsReadOnly())
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.jmx(PdfNamedAction.b("skupa158Q128", 8), new PdfReference(form));
                    Catalog.anee(form);
                }
                if (form == null && !formCollected)
                {
                    // Set before the scan, so later reads do not scan again even when this scan
                    // finds nothing and form stays null.
                    formCollected = true;
                    CollectFormFields();
                }
            }
            return form;
        }
    }
    /// <summary>
    /// Builds a form from widgets found on the pages when the catalog supplies none. The scratch
    /// fieldSource is used only to turn each terminal annotation dictionary into a field; the real
    /// form is created on the first hit and then receives both the widget dictionary and the field.
    /// </summary>
    private void CollectFormFields()
    {
        PdfFormWidget fieldSource = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // When the static PdfPageBase.col flag is set the scan is skipped and form stays null.
        if (PdfPageBase.col)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            // Only PdfPageWidget pages expose TerminalAnnotation; pages of any other type are
            // passed over.
            if (Pages[i] is PdfPageWidget)
            {
                PdfPageWidget page = Pages[i] as PdfPageWidget;
                foreach (PdfDictionary widget in page.TerminalAnnotation)
                {
                    field = fieldSource.FieldsWidget.awej(widget);
                    // A null result means this annotation produced no field, and it is skipped.
                    if (field != null)
                    {
                        if (form == null)
                        {
                            form = new PdfFormWidget(CrossTable);
                            Catalog.anee(form);
                        }
                        form.TerminalFields.Add(widget);
                        form.FieldsWidget.awej(field);
                    }
                }
            }
        }
    }
    /// <summary>
    /// When the catalog holds the entry tested here, it is resolved through PdfReader.agch and
    /// wrapped; otherwise CreateBookmarks makes an empty collection and links it into the catalog.
    /// Either way the instance is cached for later reads.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get {
            if (bookmarks == null)
            {
                if (Catalog.jna(PdfNamedAction.b("skupa158Q128", 11)))
                {
                    PdfDictionary dictionary = PdfReader.agch(Catalog.jmp(PdfNamedAction.b("skupa158Q128", 11))) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(dictionary, CrossTable);
                    bookmarks.atmj();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }
    /// <summary>
    /// Created on first call with this document and reused afterwards.
    /// </summary>
    internal FieldsHelper GetFieldsHelper() {
        if (fieldsHelper == null)
        {
            fieldsHelper = new FieldsHelper(this);
        }
        return fieldsHelper;
    }
    /// <summary>
    /// Computed only while the cached value is None, so a value given through the setter, or found
    /// earlier, is returned without re-reading. Detection walks the catalog array read into
    /// outputIntents, then checks the XMP metadata when that array is missing or gave Pdf_A1B. If
    /// the XMP search finds nothing, the level is reset to None.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (conformanceLevel == PdfConformanceLevel.None)
            {
                PdfArray outputIntents = Catalog.jmp(PdfNamedAction.b("skupa158Q128", 18)) as PdfArray;
                if (outputIntents != null)
                {
                    // Entries that are not dictionaries are skipped; the first matching intent
                    // ends the loop.
                    for (int i = 0; i < outputIntents.andp(); i++)
                    {
                        PdfDictionary intent = outputIntents.ando(i) as PdfDictionary;
                        if (intent == null)
                        {
                            continue;
                        }
                        PdfName key = intent.jmp(PdfNamedAction.b("skupa158Q128", 18)) as PdfName;
                        if (key.ackq() == PdfNamedAction.b("skupa158Q128", 18))
                        {
                            // A Pdf_A1B found here is still provisional: the XMP check below runs
                            // for it and can reset it to None.
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        // The Pdf_X1A2001 result also requires the document information dictionary
                        // to hold a string with the tested value.
                        if (key.ackq() == PdfNamedAction.b("skupa158Q128", 18) && DocumentInformation.Dictionary.jna(PdfNamedAction.b("skupa158Q128", 18)))
                        {
                            PdfString docInfoValue = DocumentInformation.Dictionary.jmp(PdfNamedAction.b("skupa158Q128", 18)) as PdfString;
                            if (docInfoValue.lsd() == PdfNamedAction.b("skupa158Q128", 18))
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // The non-short-circuit | evaluates both sides. Either a missing array or a
                // Pdf_A1B result sends the lookup on to XMP, so a Pdf_X1A2001 result from the
                // intents is kept as it is.
                if (outputIntents == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    string partName = PdfNamedAction.b("skupa158Q128", 18);
                    string conformanceName = PdfNamedAction.b("skupa158Q128", 18);
                    XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool find = false;
                    // Searches two levels below the xmpmeta element: each child node, then each of
                    // its children, testing attributes first and then child elements named
                    // partName and conformanceName.
                    foreach (XmlNode node in xmpmeta.ChildNodes)
                    {
                        foreach (XmlNode schemas in node.ChildNodes)
                        {
                            XmlAttribute partAttribute = schemas.Attributes[partName];
                            XmlAttribute conformanceAttribute = schemas.Attributes[conformanceName];
                            // Attribute form: both attributes must exist and both values must
                            // match.
                            if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b("skupa158Q128", 18) && conformanceAttribute.Value == PdfNamedAction.b("skupa158Q128", 18))
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                find = true;
                                break;
                            }
                            // Nodes whose inner XML lacks the tested text are skipped before the
                            // element checks.
                            if (!schemas.InnerXml.Contains(PdfNamedAction.b("skupa158Q128", 18)))
                            {
                                continue;
                            }
                            if (schemas[partName] != null && schemas[partName].InnerText == PdfNamedAction.b("skupa158Q128", 18) && schemas[conformanceName] != null && schemas[conformanceName].InnerText == PdfNamedAction.b("skupa158Q128", 18))
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                find = true;
                                break;
                            }
                            // The element form is tested for Pdf_A1B before Pdf_A1A, so a node
                            // that passes both tests yields Pdf_A1B.
                            if (schemas[partName] != null && schemas[partName].InnerText == PdfNamedAction.b("skupa158Q128", 18) && schemas[conformanceName] != null && schemas[conformanceName].InnerText == PdfNamedAction.b("skupa158Q128", 18))
                            {
                                conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                                find = true;
                                break;
                            }
                        }
                        // find breaks the outer loop as well, so the first match wins.
                        if (find)
                        {
                            break;
                        }
                    }
                    // Also clears a Pdf_A1B taken from the output intents when the metadata does
                    // not confirm it.
                    if (!find)
                    {
                        conformanceLevel = PdfConformanceLevel.None;
                    }
                }
            }
            return conformanceLevel;
        }
        set {
            conformanceLevel = value;
        }
    }
    /// <summary>
    /// Opens the file and hands the stream to the internal constructor with disposeStream true, so
    /// the file handle is disposed once TrimStream has copied its bytes. fileName is kept for
    /// SaveToFile.
    /// </summary>
    public LoadedDocument(string fileName) : this(OpenFile(fileName), true) {
        closeStreams = true;
        this.fileName = fileName;
    }
    /// <summary>
    /// Routes through the public stream-and-password constructor, which throws on a null password
    /// before loading. The password is then also kept through SetPassword, and fileName is kept for
    /// SaveToFile.
    /// </summary>
    public LoadedDocument(string fileName, string password) : this(OpenFile(fileName), password) {
        closeStreams = true;
        SetPassword(password);
        this.fileName = fileName;
    }
    /// <summary>
    /// CreateStream wraps the array and throws ArgumentNullException on null. The wrapper is
    /// disposed after TrimStream copies it.
    /// </summary>
    public LoadedDocument(byte[] data) : this(CreateStream(data), true) {
        closeStreams = true;
    }
    public LoadedDocument(byte[] data, string password) : this(CreateStream(data), password) {
        SetPassword(password);
        closeStreams = true;
    }
    /// <summary>
    /// Shared by the file and byte-array paths. The caller's stream is read in full into a new
    /// MemoryStream before it is disposed, so Load works only on that copy.
    /// </summary>
    internal LoadedDocument(Stream stream, bool disposeStream) {
        outputStream = new MemoryStream();
        if (stream == null) {
            throw new ArgumentNullException(PdfNamedAction.b("skupa158Q128", 16));
        } else {
            Stream byteStream = TrimStream(stream);
            if (disposeStream) stream.Dispose();
            Load(byteStream);
        }
    }
    /// <summary>
    /// openPassword is set before Load, because Load passes it to Security.deu by reference.
    /// </summary>
    internal LoadedDocument(Stream stream, string password, bool disposeStream) {
        outputStream = new MemoryStream();
        if (stream == null) {
            throw new ArgumentNullException(PdfNamedAction.b("skupa158Q128", 2));
        } else {
            Stream byteStream = TrimStream(stream);
            if (disposeStream) stream.Dispose();
            openPassword = password;
            Load(byteStream);
        }
    }
    /// <summary>
    /// The caller's stream is copied and left open. closeStreams is set only after Load succeeds,
    /// and it applies to the internal copy that becomes sourceStream.
    /// </summary>
    public LoadedDocument(Stream stream) {
        outputStream = new MemoryStream();
        if (stream == null) throw new ArgumentNullException(PdfNamedAction.b("skupa158Q128", 10));
        Stream byteStream = TrimStream(stream);
        Load(byteStream);
        closeStreams = true;
    }
    /// <summary>
    /// Both arguments are checked before anything is read. openPassword must be in place before
    /// Load, which passes it to Security.deu.
    /// </summary>
    public LoadedDocument(Stream stream, string password) {
        outputStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("skupa158Q128", 3));
        if (password == null)
            throw new ArgumentNullException(PdfNamedAction.b("skupa158Q128", 3));
        openPassword = password;
        Stream byteStream = TrimStream(stream);
        Load(byteStream);
    }
    /// <summary>
    /// Runs Dispose(false), which skips the page renderers but still closes the streams.
    /// </summary>
    ~LoadedDocument() {
        Dispose(false);
    }
    /// <summary>
    /// A path that does not exist throws ArgumentException. A read-only file is opened with
    /// OpenRead. Otherwise a read with FileShare.Read is tried first, and on IOException OpenRead
    /// is tried instead.
    /// </summary>
    private static Stream OpenFile(String fileName)
    {
        if (null == fileName)
        {
            throw new ArgumentNullException(PdfNamedAction.b("skupa158Q128", 4));
        }

        if (File.Exists(fileName))
        {
            FileInfo fileInfo = new FileInfo(fileName);
            bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;

            if (isReadOnly)
            {
                return fileInfo.OpenRead();
            }
            else
            {
                try
                {
                    return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (IOException)
                {
                    return fileInfo.OpenRead();
                }
            }
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("skupa158Q128", 4), PdfNamedAction.b("skupa158Q128", 4));
        }
    }
    /// <summary>
    /// MemoryStream wraps the caller's array without copying it, but TrimStream copies the bytes
    /// before Load, so later changes to the array do not reach the document.
    /// </summary>
    private static Stream CreateStream(Byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("skupa158Q128", 9));
        }
        else
        {
            return new MemoryStream(data);
        }
    }

    /// <summary>
    /// Writes changes back through sourceStream, which must be writable. When the security state is
    /// unchanged, the encryptor's aour check is false and incremental update is on, Save appends to
    /// sourceStream directly. Otherwise the document is saved to outputStream and, if a fileName is
    /// known, the bytes of sourceStream are copied into that file.
    /// </summary>
    public void SaveToFile()
    {
        sourceStream.Position = 0;
        if (!sourceStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("skupa158Q128", 4));
        }
        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            if (Security.Enabled == encrypted && !(encrypted && Security.Encryptor.aour()) && FileStructure.IncrementalUpdate && sourceStream.CanWrite)
            {
                writer.adsg(0);
                Save(sourceStream);
                return;
            }
            Save(outputStream);
            // Documents loaded from a stream or a byte array never set fileName, so for them the
            // method stops after saving to outputStream.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            // FileMode.Open throws if the file no longer exists; writing starts at offset zero of
            // the file.
            Stream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Write);
            try
            {
                // Example: a 1,000-byte sourceStream is read from position 0 into a 1,000-byte
                // buffer and written to the file starting at offset 0.
                int length = (int)sourceStream.Length;
                sourceStream.Position = 0;
                byte[] data = new byte[length];
                sourceStream.Read(data, 0, length);
                fileStream.Write(data, 0, length);
                fileStream.Flush();
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Dispose();
            }
        }
    }
    /// <summary>
    /// Acts only when no form is cached: it creates an empty form, stores a reference to it in the
    /// catalog and hands it to the catalog. AddFields and GetForm call this when they find no form.
    /// </summary>
    public void EnsureForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.jmx(PdfNamedAction.b("skupa158Q128", 11), new PdfReference(form));
            Catalog.anee(form);
        }
    }
    /// <summary>
    /// Checks one named signature. It finds the field, resolves its value dictionary directly or
    /// through a reference, gathers the bytes named by the byte-range array, and passes them to the
    /// object returned by SignatureUtil.onu. A passing result is still turned false unless the last
    /// range ends exactly at the end of sourceStream. Any exception raised inside the try is
    /// rethrown as ArgumentException carrying the name.
    /// </summary>
    internal override bool VerifySignature(string name)
    {
        if (name == null)
            throw new ArgumentException(PdfNamedAction.b("skupa158Q128", 14));
        if (name == "")
            throw new ArgumentException(PdfNamedAction.b("skupa158Q128", 14));
        PdfFormWidget widgetForm = (PdfFormWidget)Form;
        // A form that exists but has no fields is an error here, not a false result.
        if (widgetForm != null && (widgetForm.FieldsWidget == null || widgetForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("skupa158Q128", 14));
        PdfSignatureFieldWidget signatureWidget = FindSignatureWidget(widgetForm, name);
        if (null == signatureWidget)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("skupa158Q128", 14), name));
        }
        PdfDictionary dict = signatureWidget.Dictionary;
        try
        {
            PdfDictionary valDict;
            if (dict.jmp(PdfNamedAction.b("skupa158Q128", 14)) is PdfReference)
            {
                valDict = (dict.jmp(PdfNamedAction.b("skupa158Q128", 14)) as PdfReference).ajvb() as PdfDictionary;
            }
            else
            {
                valDict = dict.jmp(PdfNamedAction.b("skupa158Q128", 14)) as PdfDictionary;
            }
            if (valDict == null)
            {
                return false;
            }
            PdfArray byteRange = valDict.jmp(PdfNamedAction.b("skupa158Q128", 14)) as PdfArray;
            byte[] rawData = GetSignedBytes(byteRange);
            bool sigFlag = SignatureUtil.onu(valDict).__nef2d127de37b942baad06145(rawData);
            if (sigFlag)
            {
                // Example: a byte range [0 840 960 500] gives offset 960 and length 500, so the
                // signature must cover exactly 1,460 bytes. A 1,460-byte source passes; a longer
                // one, for example with bytes appended after signing, fails. With fewer than two
                // numbers, coveredLength stays 0 and any non-empty source fails.
                int coveredLength = 0;
                if (byteRange.andp() >= 2)
                {
                    int offset = (byteRange.ando(byteRange.andp() - 2) as PdfNumber).acke();
                    int length = (byteRange.ando(byteRange.andp() - 1) as PdfNumber).acke();
                    coveredLength = offset + length;
                }
                if (sourceStream.Length != coveredLength)
                {
                    sigFlag = false;
                }
            }
            return sigFlag;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("skupa158Q128", 14), name));
        }
    }
    /// <summary>
    /// Also true when the signature check fails; exceptions from VerifySignature pass through
    /// unchanged.
    /// </summary>
    internal bool HasNoValidSignature(string name)
    {
        return !VerifySignature(name);
    }
    /// <summary>
    /// Returns the first signature field whose Signature.SignatureName equals name, or whose
    /// dictionary holds a string under the tested key equal to name. Fields that are not signature
    /// fields are skipped, and null means no match. The comparison is exact and case-sensitive.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureWidget(PdfFormWidget widgetForm, string name)
    {
        PdfSignatureFieldWidget returnWidget = null;
        for (int i = 0; i < widgetForm.FieldsWidget.Count; i++)
        {
            returnWidget = widgetForm.FieldsWidget[i] as PdfSignatureFieldWidget;

            if (null == returnWidget)
                continue;
            PdfDictionary dictionary = returnWidget.Dictionary;
            if (returnWidget.Signature != null && returnWidget.Signature.SignatureName == name)
            {
                return returnWidget;
            }
            if (dictionary != null && dictionary.jmp(PdfNamedAction.b("skupa158Q128", 17)) != null && (dictionary.jmp(PdfNamedAction.b("skupa158Q128", 17)) as PdfString).lsd() == name)
            {
                return returnWidget;
            }
        }
        return null;
    }
    /// <summary>
    /// True when any signature field's array holds a dictionary with a matching string. Failing
    /// that, it is true when the dictionary resolved from the catalog contains the tested key. As
    /// in VerifySignature, a form that exists but has no fields throws.
    /// </summary>
    internal bool HasSignatureFields()
    {
        PdfFormWidget widgetForm = (PdfFormWidget)Form;
        if (widgetForm != null && (widgetForm.FieldsWidget == null || widgetForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("skupa158Q128", 9));
        for (int i = 0; i < widgetForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget widget = widgetForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;
            PdfDictionary dict = widget.Dictionary;
            if (!dict.jna(PdfNamedAction.b("skupa158Q128", 9)))
                continue;
            PdfArray arr = PdfReader.agch(dict.jmp(PdfNamedAction.b("skupa158Q128", 9))) as PdfArray;
            // foreach casts every element to PdfDictionary, so an element of another type throws
            // InvalidCastException.
            foreach (PdfDictionary item in arr)
            {
                if (item.jna(PdfNamedAction.b("skupa158Q128", 9)) && (PdfReader.agch(item.jmp(PdfNamedAction.b("skupa158Q128", 9))) as PdfString).lsd() == PdfNamedAction.b("skupa158Q128", 9))
                    return true;
            }
        }
        PdfDictionary catalog = PdfReader.agch(Catalog.jmp(PdfNamedAction.b("skupa158Q128", 9))) as PdfDictionary;
        if (catalog == null || !catalog.jna(PdfNamedAction.b("skupa158Q128", 9)))
            return false;
        return true;
    }
    /// <summary>
    /// Removes from the form each signature field whose array holds a dictionary with the matching
    /// string. It then calls jnb with the tested key on the dictionary resolved from the catalog,
    /// when that key is present.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget widgetForm = (PdfFormWidget)Form;
        if (widgetForm != null && (widgetForm.FieldsWidget == null || widgetForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("skupa158Q128", 4));
        for (int i = 0; i < widgetForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget widget = widgetForm.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (widget == null)
                continue;
            PdfDictionary dict = widget.Dictionary;
            if (!dict.jna(PdfNamedAction.b("skupa158Q128", 4)))
                continue;
            PdfArray arr = PdfReader.agch(dict.jmp(PdfNamedAction.b("skupa158Q128", 4))) as PdfArray;
            foreach (PdfDictionary item in arr)
            {
                if (item.jna(PdfNamedAction.b("skupa158Q128", 4)) && (PdfReader.agch(item.jmp(PdfNamedAction.b("skupa158Q128", 4))) as PdfString).lsd() == PdfNamedAction.b("skupa158Q128", 4))
                {
                    widgetForm.FieldsWidget.Remove(widget);
                }
            }
        }
        PdfDictionary catalog = PdfReader.agch(Catalog.jmp(PdfNamedAction.b("skupa158Q128", 4))) as PdfDictionary;
        if (catalog != null && catalog.jna(PdfNamedAction.b("skupa158Q128", 4)))
        {
            catalog.jnb(PdfNamedAction.b("skupa158Q128", 4));
        }
    }
    /// <summary>
    /// Returns null when no field matches name. A matched dictionary without a string under the key
    /// read here causes a NullReferenceException inside the try, which surfaces as
    /// ArgumentException naming the field.
    /// </summary>
    internal byte[] GetSignatureContents(string name)
    {
        PdfDictionary dictionary = FindFieldDictionary(name);
        if (null == dictionary)
        {
            return null;
        }

        try
        {
            return (dictionary.jmp(PdfNamedAction.b("skupa158Q128", 6)) as PdfString).lsi();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("skupa158Q128", 6), name));
        }
    }
    /// <summary>
    /// Null or empty names throw ArgumentException. Signature fields without the tested entry are
    /// skipped. On a string match the entry is returned as a dictionary, resolved through ajvb when
    /// it is a PdfReference.
    /// </summary>
    internal PdfDictionary FindFieldDictionary(string name)
    {
        if (name == null)
            throw new ArgumentException(PdfNamedAction.b("skupa158Q128", 7));
        if (name == "")
            throw new ArgumentException(PdfNamedAction.b("skupa158Q128", 7));
        PdfFormWidget widgetForm = (PdfFormWidget)Form;
        if (widgetForm != null && (widgetForm.FieldsWidget == null || widgetForm.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("skupa158Q128", 7));

        for (int i = 0; i < widgetForm.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget widget = (widgetForm.FieldsWidget[i] as PdfSignatureFieldWidget);
            if (widget == null)
                continue;
            PdfDictionary dict = widget.Dictionary;
            if (dict == null || dict.jmp(PdfNamedAction.b("skupa158Q128", 7)) == null)
                continue;
            if ((dict.jmp(PdfNamedAction.b("skupa158Q128", 7)) as PdfString).lsd() == name)
            {
                if (dict.jmp(PdfNamedAction.b("skupa158Q128", 7)) is PdfReference)
                {
                    return (dict.jmp(PdfNamedAction.b("skupa158Q128", 7)) as PdfReference).ajvb() as PdfDictionary;
                }
                return dict.jmp(PdfNamedAction.b("skupa158Q128", 7)) as PdfDictionary;
            }
        }
        return null;
    }

    /// <summary>
    /// The byte-range array is read as (start, count) pairs, and an odd trailing number is ignored.
    /// The first pass checks every pair against the source length and sums the counts, so the
    /// buffer has its exact size before any read. The second pass copies each range into it back to
    /// back. Example: [0 100 200 50] on a 300-byte source yields 150 bytes: source bytes 0 to 99,
    /// then 200 to 249.
    /// </summary>
    private Byte[] GetSignedBytes(PdfArray byteRange)
    {
        Byte[] data;
        int length = 0;
        int i;
        int j;
        long sourceLength = sourceStream.Length;
        long total = 0;
        for (j = 0; j < byteRange.andp() / 2; ++j)
        {
            int start = ((PdfNumber)byteRange.ando(2 * j)).acke();
            int count = ((PdfNumber)byteRange.ando(2 * j + 1)).acke();
            // The long cast keeps start + count from wrapping when both values are near
            // int.MaxValue.
            if (start < 0 || count < 0 || (long)start + count > sourceLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += count;
            // The running total is capped as well, so overlapping ranges cannot ask for a buffer
            // larger than the source.
            if (total > sourceLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }
        length = (int)total;
        data = new Byte[length];
        length = 0;
        for (i = 0; i < byteRange.andp() / 2; ++i)
        {
            this.ReadSource(data, ((PdfNumber)byteRange.ando(2 * i)).acke(), length, ((PdfNumber)byteRange.ando(2 * i + 1)).acke());
            length += ((PdfNumber)byteRange.ando(2 * i + 1)).acke();
        }
        return data;
    }
    /// <summary>
    /// Reads count bytes from an absolute source offset into the buffer at bufferOffset, then
    /// restores the earlier position so callers that track sourceStream.Position are not disturbed.
    /// It returns the count that Read reports.
    /// </summary>
    private int ReadSource(Byte[] buffer, int sourceOffset, int bufferOffset, int count)
    {
        long position = sourceStream.Position;
        sourceStream.Seek(sourceOffset, System.IO.SeekOrigin.Begin);
        int ret = sourceStream.Read(buffer, bufferOffset, count);
        sourceStream.Seek(position, SeekOrigin.Begin);

        return ret;
    }
    /// <summary>
    /// Always replaces the cached collection with an empty one, which is then handed to the object
    /// returned by Catalog.aneh after Catalog.aneo runs.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.aneo();
        Catalog.aneh().rwx(attachments);
        return attachments;
    }
    /// <summary>
    /// Always creates a new empty collection and stores a reference to it in the catalog under the
    /// key used here.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.jmx(PdfNamedAction.b("skupa158Q128", 10), new PdfReference(bookmarks));
        return bookmarks;
    }
    /// <summary>
    /// Two paths. When the security state matches the loaded one, the encryptor's aour check is
    /// false, incremental update is on and the header version still equals FileStructure.Version,
    /// the original bytes are copied first and the changes are written after them. Otherwise
    /// CrossTable is swapped for a fresh PdfReader built from the old one's agcf and agcm values,
    /// the whole document is written, and the old reader is restored in finally even when writing
    /// throws.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfWriter sfile = new PdfWriter(stream))
        {
            cle();
            // GetFileVersion(false) rereads the header without touching IncrementalUpdate, so a
            // FileStructure.Version changed since loading forces a full rewrite.
            if (Security.Enabled == encrypted && !(encrypted && Security.Encryptor.aour()) && FileStructure.IncrementalUpdate && this.GetFileVersion(false) == FileStructure.Version)
            {
                CopySource(sfile);
                incrementalSaved = true;
                WriteDocument(sfile);
                return;
            }
            PdfReader sctable = CrossTable;
            this.ckq(new PdfReader(sctable.agcf(), sctable.agcm()));
            CrossTable.agch(this);
            if (sctable.agcj() != null)
            {
                foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in sctable.agcj().jmz())
                {
                    // Only trailer entries whose key, lowercased, equals the tested name are
                    // carried into the new reader's trailer.
                    if (entry.Key != null && entry.Key.ackq().ToLower() == PdfNamedAction.b("skupa158Q128", 1))
                    {
                        CrossTable.agcj().jmz().Add(entry.Key, entry.Value);
                    }
                }
            }
            try
            {
                WriteDocument(sfile);
            }
            finally
            {
                this.ckq(sctable);
            }
        }
    }
    /// <summary>
    /// A form is ensured only when there is something to add. Each field is then added with its
    /// page through Form.Fields.eyj, in list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0)
        {
            if (Form == null)
                EnsureForm();
        }
        for (int i = 0, len = fields.Count; i < len; i++)
        {
            PdfField field = fields[i];
            Form.Fields.eyj(field, page);
        }
    }
    /// <summary>
    /// Delegates to the page collection, passing document, page and items through unchanged.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> items)
    {
        return Pages.Add(document, page, items);
    }
    /// <summary>
    /// Usually already set by UpdateDocumentInformation during Load. If it is not, the trailer
    /// entry is resolved here; when that entry is not a dictionary, the base class supplies the
    /// information object.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.agcj();
                PdfDictionary docInfoDict = PdfReader.agch(trailer.jmp(PdfNamedAction.b("skupa158Q128", 2))) as PdfDictionary;
                if (docInfoDict == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(docInfoDict, Catalog);
                }
            }
            return documentInformation;
        }
    }
    /// <summary>
    /// Returns the form, calling EnsureForm first when the Form getter yields no PdfFormWidget.
    /// </summary>
    internal override PdfForm GetForm()
    {
        if ((Form as PdfFormWidget) == null)
            EnsureForm();
        return Form;
    }

    /// <summary>
    /// Full disposal: page renderers are released too, and the finalizer is suppressed.
    /// </summary>
    public override void Dispose2()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs only once, because disposed is set first and a second call returns at once.
    /// sourceStream is closed only when closeStreams is set, while outputStream is closed whenever
    /// present. The stream, form, pages and bookmarks references are then cleared.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        // Pages are touched only when disposing is true, which keeps the finalizer path from
        // calling into other managed objects.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }
        if (closeStreams && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }
        if (outputStream != null)
        {
            outputStream.Close();
            outputStream = null;
        }
        sourceStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }
    /// <summary>
    /// m_sections is cleared before the base class closes, and the document is disposed afterwards.
    /// </summary>
    public override void Close(bool value)
    {
        m_sections = null;
        base.Close(value);
        this.Dispose();
    }
    /// <summary>
    /// Clones this document.
    /// </summary>
    /// <returns>A new cloned document.</returns>
    public override object Clone()
    {
        // The copy is shallow: it refers to the same stream, form, bookmarks and other objects as
        // this document. When closeStreams is set, disposing either one closes the stream object
        // the other still refers to.
        return this.MemberwiseClone();
    }
    /// <summary>
    /// Rebuilds the catalog's page-label array from pageNumbers. A fresh array replaces the old
    /// one, and for each kid of the pages root it adds the running start index followed by that
    /// slot's page-number object, or a default PdfPageNumber when the slot is null. The index grows
    /// by the size of each kid's own array, so kids with 3 and 2 entries give 0, label, 3, label.
    /// </summary>
    internal void BuildPageReferences()
    {
        PdfDictionary PageLabels = Catalog.jmp(PdfNamedAction.b("skupa158Q128", 2)) as PdfDictionary;
        // Creates the label dictionary in the catalog when it is absent, so documents without
        // labels are handled too.
        if (PageLabels == null)
        {
            PageLabels = new PdfDictionary();
            Catalog.jmo(PdfNamedAction.b("skupa158Q128", 2), PageLabels);
        }
        PdfArray items = new PdfArray();
        PageLabels.jmo(PdfNamedAction.b("skupa158Q128", 2), items);
        IPdfPrimitive pagesEntry = Catalog.jmp(PdfNamedAction.b("skupa158Q128", 2));
        PdfDictionary pages = CrossTable.agco(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.jmp(PdfNamedAction.b("skupa158Q128", 2)) as PdfArray;
        int pos = 0;
        for (int num = 0; num < kids.andp(); num++)
        {
            PdfPageNumber current = pageNumbers[num];
            if (current == null)
            {
                current = new PdfPageNumber();
            }
            items.Add(new PdfNumber(pos));
            PdfReference kidReference = kids.ando(num) as PdfReference;
            PdfDictionary kid = CrossTable.agco(kidReference) as PdfDictionary;
            PdfArray next = kid.jmp(PdfNamedAction.b("skupa158Q128", 2)) as PdfArray;
            pos = pos + next.andp();
            items.Add(((IPdfWrapper)current).__n6b86b273ff34fce19d6b804e());
        }
    }
    /// <summary>
    /// Set in Load from the result of Security.deu.
    /// </summary>
    internal override bool IsEncrypted
    {
        get
        {
            return encrypted;
        }
    }
    /// <summary>
    /// Requires a seekable, readable stream and throws ArgumentException otherwise. A
    /// TrailerDictionary is installed first, then the real PdfReader. When the reader's agce().gpy
    /// is false, a PdfParser scans the stream for offsets before that reader is installed.
    /// Security.deu runs before CreateCatalog, and UpdateDocumentInformation and ReadFileVersion
    /// come after it because both read Catalog.
    /// </summary>
    private void Load(Stream stream)
    {
        if (stream.CanSeek && stream.CanRead)
        {
            sourceStream = stream;
            TrailerDictionary xtable = new TrailerDictionary();
            this.ckq(xtable);
            m_sections = new PdfSectionCollection(this);
            PdfReader docTable = new PdfReader(stream, this);
            if (!docTable.agce().gpy)
            {
                PdfParser parser = new PdfParser(stream, docTable.agce());
                var offsets = parser.grg();
                docTable.agce().gqh(offsets, docTable);
            }
            this.ckq(docTable);
            encrypted = Security.deu(ref openPassword);
            this.ckq(CreateCatalog());
            UpdateDocumentInformation();
            ReadFileVersion();
            ReadTaggedFlag();
            if (Catalog.jna(PdfNamedAction.b("skupa158Q128", 14)))
            {
                IPdfPrimitive flag = Catalog.jmp(PdfNamedAction.b("skupa158Q128", 14));
                // Only a PdfBoolean that is true leads to HandleNeedsRendering; a value of any
                // other type is ignored.
                if (flag is PdfBoolean && (flag as PdfBoolean).aadt())
                {
                    HandleNeedsRendering();
                }
            }
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("skupa158Q128", 14), PdfNamedAction.b("skupa158Q128", 14));
        }
    }
    private void HandleNeedsRendering()
    {
    }
    /// <summary>
    /// Reads a boolean from a dictionary nested in the root object and copies it to
    /// FileStructure.TaggedPdf. Without that dictionary or key, the setting is left as it was.
    /// </summary>
    private void ReadTaggedFlag()
    {
        PdfDictionary info = CrossTable.agcb().jmp(PdfNamedAction.b("skupa158Q128", 2)) as PdfDictionary;
        if (info != null)
        {
            if (info.jna(PdfNamedAction.b("skupa158Q128", 2)))
            {
                PdfBoolean marked = info.jmp(PdfNamedAction.b("skupa158Q128", 2)) as PdfBoolean;
                FileStructure.TaggedPdf = marked.aadt();
            }
        }
    }
    /// <summary>
    /// LoadFile is true only while the version is being read during loading.
    /// </summary>
    private void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = this.GetFileVersion(true);
        FileStructure.LoadFile = false;
    }
    /// <summary>
    /// Version1_5 is the default result. The first text read by adsp must start with the tested
    /// prefix, and the second read supplies the version text; a null from that read returns the
    /// default. A catalog version name, prefixed the same way, replaces header text that
    /// string.Compare sorts lower, so the higher of the two is matched. Text matching no branch
    /// keeps the default.
    /// </summary>
    private PdfVersion GetFileVersion(bool loading)
    {
        PdfVersion pdfversion = PdfVersion.Version1_5;
        PdfLineReader pdfRead_Stream = new PdfLineReader(sourceStream);
        pdfRead_Stream.adsn(0);
        string str = pdfRead_Stream.adsp();
        string prestr = string.Empty;
        if (Catalog != null)
        {
            if (Catalog.jna(PdfNamedAction.b("skupa158Q128", 7)))
            {
                IPdfPrimitive obj = Catalog.jmp(PdfNamedAction.b("skupa158Q128", 7));
                if (obj is PdfReference)
                {
                    obj = (obj as PdfReference).ajvb();
                }
                prestr = PdfNamedAction.b("skupa158Q128", 7) + (obj as PdfName).ackq();
            }
        }
        if (!str.StartsWith(PdfNamedAction.b("skupa158Q128", 7)))
        {
            return pdfversion;
        }
        str = pdfRead_Stream.adsp();
        if (str == null)
        {
            return pdfversion;
        }
        if (prestr != string.Empty && string.Compare(str, prestr) < 0)
        {
            str = prestr;
        }
        if (str == PdfNamedAction.b("skupa158Q128", 7))
        {
            pdfversion = PdfVersion.Version1_0;
        }
        else if (str == PdfNamedAction.b("skupa158Q128", 7))
        {
            pdfversion = PdfVersion.Version1_1;
        }
        else if (str == PdfNamedAction.b("skupa158Q128", 7))
        {
            pdfversion = PdfVersion.Version1_2;
            // Only during loading does a Version1_2 match turn incremental update off; Save passes
            // false and leaves that setting alone.
            if (loading)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (str == PdfNamedAction.b("skupa158Q128", 7))
        {
            pdfversion = PdfVersion.Version1_3;
        }
        else if (str == PdfNamedAction.b("skupa158Q128", 7))
        {
            pdfversion = PdfVersion.Version1_4;
        }
        else if (str == PdfNamedAction.b("skupa158Q128", 7))
        {
            pdfversion = PdfVersion.Version1_5;
        }
        else if (str == PdfNamedAction.b("skupa158Q128", 7))
        {
            pdfversion = PdfVersion.Version1_6;
        }
        else if (str == PdfNamedAction.b("skupa158Q128", 7))
        {
            pdfversion = PdfVersion.Version1_7;
        }
        return pdfversion;
    }
    /// <summary>
    /// Wraps the reader's root dictionary in a DocumentCatalog, registers the pair through
    /// PdfObjects.jnq and runs CheckRestrictions on the new catalog.
    /// </summary>
    private DocumentCatalog CreateCatalog()
    {
        DocumentCatalog saveTable = new DocumentCatalog(this, CrossTable.agcb());
        PdfObjects.jnq(CrossTable.agcb(), saveTable);
        PdfDictionary catalogDictionary = saveTable;
        if (catalogDictionary != null)
        {
            CheckRestrictions(catalogDictionary);
        }
        return saveTable;
    }
    /// <summary>
    /// Marks the document dirty when the first tested catalog entry, taken directly or through a
    /// reference, holds one of the tested keys. Only while the document is still clean is a second
    /// entry tested the same way. Nothing here clears dirty.
    /// </summary>
    private void CheckRestrictions(PdfDictionary catalog)
    {
        if (catalog.jna(PdfNamedAction.b("skupa158Q128", 4)))
        {
            if (catalog.jmp(PdfNamedAction.b("skupa158Q128", 4)) is PdfReference)
            {
                PdfReference eRef = catalog.jmp(PdfNamedAction.b("skupa158Q128", 4)) as PdfReference;
                PdfDictionary eDict = eRef.ajvb() as PdfDictionary;
                if (eDict != null && eDict.jna(PdfNamedAction.b("skupa158Q128", 4)))
                {
                    MarkDirty(true);
                }
            }
            else if (catalog.jmp(PdfNamedAction.b("skupa158Q128", 4)) is PdfDictionary)
            {
                PdfDictionary eDict = catalog.jmp(PdfNamedAction.b("skupa158Q128", 4)) as PdfDictionary;
                if (eDict.jna(PdfNamedAction.b("skupa158Q128", 4)) || eDict.jna(PdfNamedAction.b("skupa158Q128", 4)))
                {
                    MarkDirty(true);
                }
            }
        }
        if (IsDirty()) return;
        if (!catalog.jna(PdfNamedAction.b("skupa158Q128", 4))) return;
        PdfDictionary pDict = null;
        if (catalog.jmp(PdfNamedAction.b("skupa158Q128", 4)) is PdfReference)
        {
            PdfReference pRef = catalog.jmp(PdfNamedAction.b("skupa158Q128", 4)) as PdfReference;
            pDict = pRef.ajvb() as PdfDictionary;
        }
        else if (catalog.jmp(PdfNamedAction.b("skupa158Q128", 4)) is PdfDictionary)
        {
            pDict = catalog.jmp(PdfNamedAction.b("skupa158Q128", 4)) as PdfDictionary;
        }
        if (pDict != null && (pDict.jna(PdfNamedAction.b("skupa158Q128", 4)) || pDict.jna(PdfNamedAction.b("skupa158Q128", 4))))
        {
            MarkDirty(true);
        }
    }
    /// <summary>
    /// Resolves the trailer's information entry; a direct dictionary is wrapped in a new
    /// PdfReference and passed to the reader's jnr. For encrypted documents with XMP metadata, each
    /// tested entry present in the dictionary is overwritten when the XMP value is non-empty and
    /// differs, so XMP wins. The dictionary then becomes documentInformation.
    /// </summary>
    private void UpdateDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.agcj().jmp(PdfNamedAction.b("skupa158Q128", 16));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = PdfReader.agch(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference infoReference = new PdfReference(infoEntry);
                info = PdfReader.agch(infoReference) as PdfDictionary;
                if (info != null)
                {
                    CrossTable.agci().jnr(info);
                }
            }
        }
        if (info != null && encrypted && Catalog.anen() != null)
        {
            XmpMetadata metadata = Catalog.anen();
            if (info.jna(PdfNamedAction.b("skupa158Q128", 16)) && metadata.PDFSchema != null && metadata.PDFSchema.ajuo() != string.Empty
                && metadata.PDFSchema.ajuo() != (info.jmp(PdfNamedAction.b("skupa158Q128", 16)) as PdfString).lsd())
            {
                info.jmo(PdfNamedAction.b("skupa158Q128", 16), new PdfString(metadata.PDFSchema.ajuo()));
            }
            // Only the first entry of the list is compared and copied.
            if (info.jna(PdfNamedAction.b("skupa158Q128", 16)) && metadata.DublinCoreSchema.onk().ahsu() != null && metadata.DublinCoreSchema.onk().ahsu()[0] != string.Empty
                && metadata.DublinCoreSchema.onk().ahsu()[0] != (info.jmp(PdfNamedAction.b("skupa158Q128", 16)) as PdfString).lsd())
            {
                info.jmo(PdfNamedAction.b("skupa158Q128", 16), new PdfString(metadata.DublinCoreSchema.onk().ahsu()[0]));
            }
            if (info.jna(PdfNamedAction.b("skupa158Q128", 16)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.ons().anbj() != string.Empty
                && metadata.DublinCoreSchema.ons().anbj() != (info.jmp(PdfNamedAction.b("skupa158Q128", 16)) as PdfString).lsd())
            {
                info.jmo(PdfNamedAction.b("skupa158Q128", 16), new PdfString(metadata.DublinCoreSchema.ons().anbj()));
            }
            if (info.jna(PdfNamedAction.b("skupa158Q128", 16)) && metadata.BasicSchema != null && metadata.BasicSchema.anbc() != string.Empty
                && metadata.BasicSchema.anbc() != (info.jmp(PdfNamedAction.b("skupa158Q128", 16)) as PdfString).lsd())
            {
                info.jmo(PdfNamedAction.b("skupa158Q128", 16), new PdfString(metadata.BasicSchema.anbc()));
            }
            // Dates are compared by their default ToString text but written with the format string
            // passed below, so the stored text can differ from the text compared.
            if (info.jna(PdfNamedAction.b("skupa158Q128", 16)) && metadata.BasicSchema != null && metadata.BasicSchema.anbd().ToString() != string.Empty
                && metadata.BasicSchema.anbd().ToString() != (info.jmp(PdfNamedAction.b("skupa158Q128", 16)) as PdfString).lsd())
            {
                info.jmo(PdfNamedAction.b("skupa158Q128", 16), new PdfString(metadata.BasicSchema.anbd().ToString(PdfNamedAction.b("skupa158Q128", 16))));
            }
            if (info.jna(PdfNamedAction.b("skupa158Q128", 16)) && metadata.BasicSchema != null && metadata.BasicSchema.anbf().ToString() != string.Empty
                && metadata.BasicSchema.anbf().ToString() != (info.jmp(PdfNamedAction.b("skupa158Q128", 16)) as PdfString).lsd())
            {
                info.jmo(PdfNamedAction.b("skupa158Q128", 16), new PdfString(metadata.BasicSchema.anbf().ToString(PdfNamedAction.b("skupa158Q128", 16))));
            }
        }
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.jnq(info, ((IPdfWrapper)documentInformation).__n6b86b273ff34fce19d6b804e());
        }
    }
    /// <summary>
    /// Resolves a dictionary from the catalog and reads an array from it. namesId starts as an
    /// empty array, so when the dictionary or array is missing and the catalog holds the tested
    /// entry, that entry is resolved again and returned. Form treats a null result as having no
    /// form dictionary.
    /// </summary>
    internal PdfDictionary GetPagesRoot() {
        DocumentCatalog catalog = Catalog;
        PdfDictionary catalogDict = PdfReader.agch(catalog.jmp(PdfNamedAction.b("skupa158Q128", 4))) as PdfDictionary;
        PdfArray namesId = new PdfArray();
        if (catalogDict != null && catalogDict.jna(PdfNamedAction.b("skupa158Q128", 4))) {
            namesId = catalogDict.jmp(PdfNamedAction.b("skupa158Q128", 4)) as PdfArray;
        }
        if (catalog.jna(PdfNamedAction.b("skupa158Q128", 4)) && namesId.andp() == 0) {
            catalogDict = PdfReader.agch(catalog.jmp(PdfNamedAction.b("skupa158Q128", 4))) as PdfDictionary;
        }
        return catalogDict;
    }
    /// <summary>
    /// Null when the resolved entry is not a dictionary, which sends Attachments to
    /// CreateAttachments.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        DocumentCatalog catalog = Catalog;
        return PdfReader.agch(catalog.jmp(PdfNamedAction.b("skupa158Q128", 15))) as PdfDictionary;
    }
    /// <summary>
    /// Page labels are rebuilt before the cross-reference data is written through agck, so the
    /// rebuilt array is part of that write. A CrossReferenceWriter over the writer is installed
    /// afterwards through ckq.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (pageNumbersChanged)
        {
            BuildPageReferences();
        }
        CrossTable.agck(writer);
        CrossReferenceWriter fcross = new CrossReferenceWriter(writer);
        this.ckq(fcross);
    }

    /// <summary>
    /// Copies all of the original bytes into the writer, so the incremental path in Save writes its
    /// changes after them.
    /// </summary>
    private void CopySource(PdfWriter writer)
    {
        Stream stream = sourceStream;
        long len = stream.Length;
        byte[] data = new byte[len];
        stream.Position = 0;
        stream.Read(data, 0, (int)len);
        writer.adsf(data);
    }
    /// <summary>
    /// Reads the whole stream from position 0 and returns a new MemoryStream without the trailing
    /// zero bytes. Example: a 1,024-byte input whose last 24 bytes are zero yields a 1,000-byte
    /// stream. The input is left positioned where the read stopped, and the result at its end.
    /// </summary>
    private Stream TrimStream(Stream stream)
    {
        byte[] pdfData = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(pdfData, 0, pdfData.Length);
        int offset = pdfData.Length - 1;
        while (pdfData[offset] == 0)
        {
            offset -= 1;
        }
        byte[] pdfDataCopy = new byte[offset + 1];
        System.Array.Copy(pdfData, pdfDataCopy, offset + 1);
        pdfData = null;
        MemoryStream pdfStream = new MemoryStream();
        pdfStream.Write(pdfDataCopy, 0, pdfDataCopy.Length);
        pdfDataCopy = null;
        return pdfStream;
    }
}
