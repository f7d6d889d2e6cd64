/*
 * Loads a PDF from a path, a byte array or a stream into a private in-memory copy with trailing
 * zero bytes trimmed. Loading rebuilds the cross-reference table when it is invalid, then reads
 * security, the catalog, the file version and the tagged flag. Forms, bookmarks, attachments, page
 * labels and the conformance level are built lazily from the catalog and cached in fields. Saving
 * either copies the original bytes and appends an incremental update, or writes a full document
 * through a temporary cross table. Signature helpers find signature fields through the form and
 * check signed byte ranges against the loaded copy; Dispose and Close release page renderers and
 * the owned streams.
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

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Password handed by reference to Security.Load during Load; the stream-and-password
    /// constructors set it before Load runs.
    /// </summary>
    private string password;
    /// <summary>
    /// Trimmed in-memory copy installed by Load; version sniffing, signed-byte reads, incremental
    /// copies and SaveToFile all read or write it.
    /// </summary>
    private Stream documentStream;
    /// <summary>
    /// Result of Security.Load; Save compares it with Security.Enabled to decide whether an
    /// incremental update is still possible.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget form;
    /// <summary>
    /// Guarantees the page-annotation scan in GetFormWidget runs at most once, even when it finds
    /// no fields.
    /// </summary>
    private bool fieldsLoaded;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, Dispose closes documentStream; every public constructor sets it, but
    /// documentStream is always the trimmed copy and never the caller's stream.
    /// </summary>
    private bool ownsStream;
    private bool disposed;
    /// <summary>
    /// Receives the full rewrite in SaveToFile when the incremental path cannot be taken; Dispose
    /// closes it.
    /// </summary>
    private MemoryStream outputStream;
    /// <summary>
    /// Holds only RGB, CMYK or GrayScale once SetColorSpace has run, because the setter maps any
    /// other value to RGB.
    /// </summary>
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Kept apart from password; the path and byte-array constructors store the caller's password
    /// here and GetPassword returns it.
    /// </summary>
    private string userPassword;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Labels are read back by page-tree kid index in BuildPageLabelTree, so the first added label
    /// belongs to the first kid.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by AddPageNumber; WriteDocument rebuilds the page-label tree only when this is true.
    /// </summary>
    private bool pageLabelsChanged;
    /// <summary>
    /// Raised by DetectChanges while the catalog is created; nothing here clears it.
    /// </summary>
    private bool dirty;
    /// <summary>
    /// Set only by the path constructors; SaveToFile writes back to disk only when it is non-empty.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Cache for GetConformanceLevel; None makes the next call run detection again.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// Set when Save takes the incremental path.
    /// </summary>
    private bool saved;
    /// <summary>
    /// When true, GetFormWidget creates an empty form if the catalog has no form dictionary.
    /// </summary>
    private bool hybridMode;
    private PdfInfoHelper infoHelper;

    internal bool GetDirtyFlag()
    {
        return dirty;
    }

    internal void SetDirtyFlag(bool value)
    {
        dirty = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// The collection is created on first use and labels are appended in call order; raising
    /// pageLabelsChanged makes the next save rebuild the label tree.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber value)
    {
        if (pageNumbers == null)
        {
            pageNumbers = new PdfPageNumberCollection();
        }
        pageLabelsChanged = true;
        pageNumbers.Add(value);
    }

    internal string GetPassword()
    {
        return userPassword;
    }

    internal void SetPassword(string value)
    {
        userPassword = value;
    }

    /// <summary>
    /// Cached after the first call: an existing embedded-files dictionary is wrapped and attached
    /// to the catalog, otherwise CreateAttachments builds an empty collection under the names
    /// dictionary.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        if (attachments == null)
        {
            IPdfObjectWriter embeddedFiles = GetEmbeddedFiles();
            if (embeddedFiles != null)
            {
                attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                if (attachments != null)
                {
                    Catalog.Attach(attachments);
                }
            }
            else
            {
                CreateAttachments();
            }
        }
        return attachments;
    }

    public override PdfColorSpace GetColorSpace()
    {
        // Any other stored value is reported as RGB without changing the field.
        if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
        {
            return colorSpace;
        }
        return PdfColorSpace.RGB;
    }

    public override void SetColorSpace(PdfColorSpace value)
    {
        // Unsupported values are stored as RGB, so the field and the getter agree after any set.
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
        {
            colorSpace = value;
            return;
        }
        colorSpace = PdfColorSpace.RGB;
    }

    public bool IsHybridMode()
    {
        return hybridMode;
    }

    public void SetHybridMode(bool value)
    {
        hybridMode = value;
    }

    public override PdfForm GetFormWidget()
    {
        // Steps run in order: return the cached form, wrap an existing catalog form dictionary,
        // create an empty form in hybrid mode, then fall back to scanning page annotations.
        if (form != null)
        {
            return form;
        }

        IPdfObjectWriter formDictionary = GetOrCreatePageTree();
        if (formDictionary != null)
        {
            form = new PdfFormWidget(formDictionary, CrossTable);
            if (form != null)
            {
                Catalog.Attach(form);
            }
        }
        else if (IsHybridMode())
        {
            form = new PdfFormWidget(CrossTable);
            // The new form is linked into the catalog by reference so it is written on save.
            Catalog.SetProperty(PdfNamedAction.GetString("", 8), new PdfObjectReference(form));
            Catalog.Attach(form);
        }

        // LoadFields may create the form itself when an annotation yields a field; the flag stops
        // later calls from rescanning pages that produced nothing.
        if (form == null && !fieldsLoaded)
        {
            fieldsLoaded = true;
            LoadFields();
        }

        // Only a form wrapped from an existing dictionary takes its NeedAppearances value from
        // that dictionary; a missing or non-boolean entry means false.
        if (formDictionary != null && form != null)
        {
            if (formDictionary.ContainsKey(PdfNamedAction.GetString("", 8))
                && formDictionary.GetValue(PdfNamedAction.GetString("", 8)) is PdfBoolean)
            {
                form.SetNeedAppearances((formDictionary.GetValue(PdfNamedAction.GetString("", 8)) as PdfBoolean).GetValue());
            }
            else
            {
                form.SetNeedAppearances(false);
            }
        }
        return form;
    }

    private void LoadFields()
    {
        // loadedForm serves only as a field factory; found fields go into the real form, which is
        // created on the first hit.
        PdfFormWidget loadedForm = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // A global switch on PdfPageBase turns off field discovery, leaving form null.
        if (PdfPageBase.FieldLoadingDisabled)
        {
            return;
        }

        for (int index = 0; index < Pages.Count; index++)
        {
            // Only loaded page widgets carry terminal annotations; other page types are skipped.
            if (!(Pages[index] is PdfPageWidget))
            {
                continue;
            }

            PdfPageWidget page = Pages[index] as PdfPageWidget;
            foreach (IPdfObjectWriter annotation in page.TerminalAnnotation)
            {
                field = loadedForm.FieldsWidget.CreateField(annotation);
                // Annotations that do not produce a field are ignored, so a document with none
                // leaves form null.
                if (field == null)
                {
                    continue;
                }
                if (form == null)
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.Attach(form);
                }
                // The annotation and its field are added together so the terminal list and the
                // field list stay in step.
                form.TerminalFields.Add(annotation);
                form.FieldsWidget.AddField(field);
            }
        }
    }

    public override PdfBookmarkCollection GetBookmarks()
    {
        // The outline is built once and cached; a catalog entry is resolved through any reference
        // and loaded, otherwise CreateBookmarks registers an empty collection.
        if (bookmarks == null)
        {
            if (Catalog.ContainsKey(PdfNamedAction.GetString("", 10)))
            {
                IPdfObjectWriter result = ObjectResolver.Resolve(Catalog.GetValue(PdfNamedAction.GetString("", 10))) as IPdfObjectWriter;
                bookmarks = new PdfBookmarkCollection(result, CrossTable);
                bookmarks.Load();
            }
            else
                bookmarks = CreateBookmarks();
        }

        return bookmarks;
    }

    internal PdfInfoHelper GetInfoHelper()
    {
        // Created on first request and reused afterwards.
        if (infoHelper == null)
        {
            infoHelper = new PdfInfoHelper(this);
        }

        return infoHelper;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    public override PdfConformanceLevel GetConformanceLevel()
    {
        // An explicitly set level always wins over detection.
        if (conformanceLevel != PdfConformanceLevel.None)
        {
            return conformanceLevel;
        }

        // Detection first scans the catalog's output-intent array; a missing array skips straight
        // to the XMP check.
        PdfArrayObject outputIntents = Catalog.GetValue(PdfNamedAction.GetString("", 17)) as PdfArrayObject;
        if (outputIntents != null)
        {
            for (int index = 0; index < outputIntents.GetCount(); index++)
            {
                IPdfObjectWriter outputIntent = outputIntents.GetElement(index) as IPdfObjectWriter;
                // Array elements that are not dictionaries are skipped.
                if (outputIntent == null)
                {
                    continue;
                }

                PdfNameObject subtype = outputIntent.GetValue(PdfNamedAction.GetString("", 17)) as PdfNameObject;
                if (subtype.GetText() == PdfNamedAction.GetString("", 17))
                {
                    // The first subtype match gives PDF/A-1b, though the XMP check below can still
                    // reset it.
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }

                // The second subtype also needs a matching version string in the document
                // information dictionary before PDF/X-1a:2001 is chosen.
                if (subtype.GetText() == PdfNamedAction.GetString("", 17)
                    && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.GetString("", 17)))
                {
                    PdfByteString foundVersion = DocumentInformation.Dictionary.GetValue(PdfNamedAction.GetString("", 17)) as PdfByteString;
                    if (foundVersion.GetString() == PdfNamedAction.GetString("", 17))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // Any result other than PDF/A-1b from the output intents, None included, is returned as
        // is; a PDF/A-1b result must still be confirmed by XMP metadata.
        if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
        {
            return conformanceLevel;
        }

        string nameAttribute = PdfNamedAction.GetString("", 17);
        string valueAttribute = PdfNamedAction.GetString("", 17);
        XmlElement element = DocumentInformation.XmpMetadata.Xmpmeta;
        bool found = false;

        // The outer loop visits XMP description nodes and the inner loop their children; the found
        // flag ends both loops.
        foreach (XmlNode description in element.ChildNodes)
        {
            foreach (XmlNode node in description.ChildNodes)
            {
                // The conformance part and level are checked first as attributes of the node.
                XmlAttribute partAttribute = node.Attributes[nameAttribute];
                XmlAttribute conformanceAttribute = node.Attributes[valueAttribute];
                if (partAttribute != null && conformanceAttribute != null
                    && partAttribute.Value == PdfNamedAction.GetString("", 17)
                    && conformanceAttribute.Value == PdfNamedAction.GetString("", 17))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }

                // Nodes whose inner XML lacks the marker text are skipped before the child-element
                // checks.
                if (!node.InnerXml.Contains(PdfNamedAction.GetString("", 17)))
                {
                    continue;
                }

                // Same pair of checks, this time against child elements named like the attributes;
                // a match gives PDF/A-1b.
                if (node[nameAttribute] != null && node[nameAttribute].InnerText == PdfNamedAction.GetString("", 17)
                    && node[valueAttribute] != null && node[valueAttribute].InnerText == PdfNamedAction.GetString("", 17))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }

                // A different part value in the element form gives PDF/A-1a.
                if (node[nameAttribute] != null && node[nameAttribute].InnerText == PdfNamedAction.GetString("", 17)
                    && node[valueAttribute] != null && node[valueAttribute].InnerText == PdfNamedAction.GetString("", 17))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                    found = true;
                    break;
                }
            }

            if (found)
            {
                break;
            }
        }

        // Without XMP confirmation the level falls back to None, which drops a PDF/A-1b guess from
        // the output intents and makes the next call detect again.
        if (!found)
        {
            conformanceLevel = PdfConformanceLevel.None;
        }
        return conformanceLevel;
    }

    #region Constructors

    /// <summary>
    /// Actual file is NOT kept locked, the file is loaded into memory.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    public PdfFileDocument(string filePath) :
        this(OpenFile(filePath), true)
    {
        // The chained constructor has already copied and disposed the file stream, so this flag
        // governs only the in-memory copy.
        ownsStream = true;
        // Recorded so SaveToFile can write the result back to the same path.
        this.filePath = filePath;
    }

    /// <summary>
    /// Actual file is NOT kept locked, the file is loaded into memory.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <param name="pdfUserPassword">user password</param>
    public PdfFileDocument(string filePath, string pdfUserPassword) :
        this(OpenFile(filePath), pdfUserPassword)
    {
        // The chained stream-and-password constructor stores the password for Security.Load before
        // loading.
        ownsStream = true;
        // The same value is also kept in userPassword for GetPassword.
        SetPassword(pdfUserPassword);
        this.filePath = filePath;
    }

    /// <summary>
    /// Actual file is NOT kept locked, the file is loaded into memory.
    /// </summary>
    /// <param name="data">data stored in bytes.</param>
    public PdfFileDocument(byte[] data) :
        this(OpenFile(data), true)
    {
        // The chained constructor disposes the temporary MemoryStream after trimming, so the
        // caller's array is no longer used.
        ownsStream = true;
    }

    /// <summary>
    /// Actual file is NOT kept locked, the file is loaded into memory.
    /// </summary>
    /// <param name="data">data stored in bytes.</param>
    /// <param name="pdfUserPassword">user password</param>
    public PdfFileDocument(byte[] data, string pdfUserPassword) :
        this(OpenFile(data), pdfUserPassword)
    {
        // The password reaches Security.Load through the chained constructor; this copy is what
        // GetPassword returns.
        SetPassword(pdfUserPassword);
        ownsStream = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PdfFileDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="isClosingStream">set it to true if the created PdfFileDocument should close the stream after done; otherwise set it to false.</param>
    internal PdfFileDocument(Stream stream, bool isClosingStream)
    {
        // Every constructor creates the output buffer up front for SaveToFile's full-save path.
        this.outputStream = new MemoryStream();
        Stream modifiedStream;
        if (stream != null)
        {
            // TrimStream copies the content into a new MemoryStream, which makes it possible to
            // dispose the caller's stream right away.
            modifiedStream = TrimStream(stream);
            if (isClosingStream)
            {
                stream.Dispose();
            }
        }
        else
        {
            // A null stream throws before anything is loaded.
            throw new ArgumentNullException(PdfNamedAction.GetString("", 8));
        }
        Load(modifiedStream);
    }

    internal PdfFileDocument(Stream stream, string password, bool isClosingStream)
    {
        this.outputStream = new MemoryStream();
        Stream modifiedStream;
        if (stream != null)
        {
            modifiedStream = TrimStream(stream);
            if (isClosingStream)
            {
                stream.Dispose();
            }
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 14));
        }
        // Must be set before Load, which passes password to Security.Load by reference.
        this.password = password;
        Load(modifiedStream);
    }

    /// <summary>
    /// The content of the stream is loaded into memory.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public PdfFileDocument(Stream stream)
    {
        this.outputStream = new MemoryStream();
        Stream modifiedStream;
        if (stream != null)
        {
            modifiedStream = TrimStream(stream);
            // Loading works on the trimmed copy; the caller's stream stays open and is never
            // disposed by this object.
            Load(modifiedStream);
            ownsStream = true;
        }
        else
            throw new ArgumentNullException(PdfNamedAction.GetString("", 6));
    }

    /// <summary>
    /// The content of the stream is loaded into memory.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="pdfUserPassword">user password</param>
    public PdfFileDocument(Stream stream, string pdfUserPassword)
    {
        this.outputStream = new MemoryStream();
        Stream modifiedStream;
        if (stream != null)
        {
            // A null password is rejected here; unprotected documents use the single-argument
            // stream constructor.
            if (pdfUserPassword != null)
            {
                this.password = pdfUserPassword;
                modifiedStream = TrimStream(stream);
                Load(modifiedStream);
            }
            else
                throw new ArgumentNullException(PdfNamedAction.GetString("", 11));
        }
        else
            throw new ArgumentNullException(PdfNamedAction.GetString("", 11));

    }
    #endregion

    ~PdfFileDocument()
    {
        // The finalizer path skips page renderers but still closes an owned documentStream and the
        // output buffer.
        Dispose(false);
    }

    #region helper methods

    /// <summary>
    /// Open file as a stream.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>The opened file stream.</returns>
    private static Stream OpenFile(string filePath)
    {
        // Argument checks run before the file is opened: null throws ArgumentNullException and a
        // missing file throws ArgumentException.
        if (filePath == null)
            throw new ArgumentNullException(PdfNamedAction.GetString("", 11));

        if (!File.Exists(filePath))
            throw new ArgumentException(PdfNamedAction.GetString("", 11), PdfNamedAction.GetString("", 11));

        bool isReadOnly;
        FileInfo file;
        file = new FileInfo(filePath);
        // Read-only files are opened with a plain OpenRead.
        isReadOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;
        if (isReadOnly)
        { return file.OpenRead(); }

        FileStream fs;
        try
        {
            // Other files are opened for reading with FileShare.Read; if that throws an
            // IOException, a plain OpenRead is tried.
            fs = file.Open(FileMode.Open, System.IO.FileAccess.Read, FileShare.Read);
        }
        catch (System.IO.IOException)
        {
            fs = file.OpenRead();
        }
        return fs;
    }

    /// <summary>
    /// Open file as a stream.
    /// </summary>
    /// <param name="fileData">The file data.</param>
    /// <returns>The opened byte stream.</returns>
    private static Stream OpenFile(byte[] fileData)
    {
        // A null array throws; otherwise the array is wrapped without copying and trimmed later by
        // the constructor.
        if (fileData == null)
            throw new ArgumentNullException(PdfNamedAction.GetString("", 11));

        return new MemoryStream(fileData);
    }

    public void SaveToFile()
    {
        // Rewinds the loaded copy first and throws PdfException if it cannot be written.
        documentStream.Position = 0;
        if (!documentStream.CanWrite)
            throw new PdfException(PdfNamedAction.GetString("", 19));

        using (PdfWriter writer = new PdfWriter(documentStream))
        {
            // Incremental update requires four things: encryption state unchanged since load, an
            // encryptor that does not need a full rewrite, IncrementalUpdate enabled, and a
            // writable stream; the update is then saved into documentStream itself.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.RequiresFullSave())
                && FileStructure.IncrementalUpdate
                && documentStream.CanWrite)
            {
                writer.Seek(0);
                Save(documentStream);
                return;
            }

            // Otherwise a full save goes to outputStream; without a file path nothing more is
            // done.
            Save(outputStream);
            if (string.IsNullOrEmpty(filePath))
                return;

            // FileMode.Open does not truncate, so the bytes of documentStream are written over the
            // start of the existing file.
            using (FileStream fStream = new FileStream(filePath, FileMode.Open, System.IO.FileAccess.Write))
            {
                // The int cast limits this copy to streams shorter than 2 GB.
                int fileLength = (int)documentStream.Length;
                documentStream.Position = 0;
                byte[] fileData = new byte[fileLength];
                documentStream.Read(fileData, 0, fileLength);
                fStream.Write(fileData, 0, fileLength);
                fStream.Flush();
            }
        }
    }

    /// <summary>
    /// Update document hold fields
    /// </summary>
    public void EnsureFormWidget()
    {
        // Creates an empty form only when none is cached, links it into the catalog by reference
        // and attaches it; the catalog's existing form dictionary is not consulted.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.GetString("", 14), new PdfObjectReference(form));
            Catalog.Attach(form);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // A null or empty name throws, and so does a form with no field list or no fields.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.GetString("", 12));

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.GetString("", 12));
            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.GetString("", 12));
        }

        PdfSignatureFieldWidget signatureField = FindSignatureField(formWidget, signatureName);
        if (signatureField == null)
            throw new ApplicationException(string.Format(PdfNamedAction.GetString("", 12), signatureName));

        IPdfObjectWriter fieldDictionary = signatureField.Dictionary;
        try
        {
            IPdfObjectWriter signature;
            // The signature value may be an indirect reference or a direct dictionary; either way
            // a missing signature returns false.
            if (fieldDictionary.GetValue(PdfNamedAction.GetString("", 12)) is PdfObjectReference)
                signature = (fieldDictionary.GetValue(PdfNamedAction.GetString("", 12)) as PdfObjectReference).Dereference() as IPdfObjectWriter;
            else
                signature = fieldDictionary.GetValue(PdfNamedAction.GetString("", 12)) as IPdfObjectWriter;

            if (signature == null)
                return false;

            PdfArrayObject byteRange = signature.GetValue(PdfNamedAction.GetString("", 12)) as PdfArrayObject;
            // The bytes covered by the byte-range array are gathered and checked by the verifier
            // built from the signature dictionary.
            byte[] signedBytes = GetSignedBytes(byteRange);
            bool valid = SignatureVerifier.FromDictionary(signature).Verify(signedBytes);
            if (valid)
            {
                // A valid signature must also reach the end of the file: with ranges [0 100 300
                // 200], coverage ends at 300+200=500, so a 600-byte stream is reported invalid.
                int coveredLength = 0;
                // With fewer than two range elements coveredLength stays 0, so any non-empty
                // stream fails this check.
                if (byteRange.GetCount() >= 2)
                {
                    int start = (byteRange.GetElement(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                    int length = (byteRange.GetElement(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                    coveredLength = start + length;
                }
                if (documentStream.Length != coveredLength)
                    valid = false;
            }
            return valid;
        }
        catch (Exception)
        {
            // Any failure inside the block, including bad byte ranges, becomes an
            // ArgumentException naming the signature.
            throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 12), signatureName));
        }
    }

    internal bool HasInvalidSignature(string signatureName)
    {
        // Simple negation; exceptions from VerifySignature pass through unchanged.
        return !VerifySignature(signatureName);
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        // Fields are searched in list order and the first match wins: first by the attached
        // signature's name, then by a string entry in the field dictionary; null means no match.
        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            IPdfObjectWriter dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
                return field;

            if (dictionary != null
                && dictionary.GetValue(PdfNamedAction.GetString("", 11)) != null
                && (dictionary.GetValue(PdfNamedAction.GetString("", 11)) as PdfByteString).GetString() == signatureName)
                return field;
        }
        return null;
    }

    internal bool HasSignedFields()
    {
        // Same form validation as the other signature helpers.
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.GetString("", 10));
            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.GetString("", 10));
        }

        // Signature fields that have a reference array are scanned, and a referenced dictionary
        // whose resolved string equals a fixed marker means the document is signed.
        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            IPdfObjectWriter fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.GetString("", 10)))
                continue;

            PdfArrayObject references = ObjectResolver.Resolve(fieldDictionary.GetValue(PdfNamedAction.GetString("", 10))) as PdfArrayObject;
            foreach (IPdfObjectWriter reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.GetString("", 10))
                    && (ObjectResolver.Resolve(reference.GetValue(PdfNamedAction.GetString("", 10))) as PdfByteString).GetString() == PdfNamedAction.GetString("", 10))
                {
                    return true;
                }
            }
        }

        // With no such field, the answer falls back to the catalog's permissions dictionary: true
        // only when it resolves and holds the checked key.
        IPdfObjectWriter permissions = ObjectResolver.Resolve(Catalog.GetValue(PdfNamedAction.GetString("", 10))) as IPdfObjectWriter;
        if (permissions == null)
            return false;
        if (!permissions.ContainsKey(PdfNamedAction.GetString("", 10)))
            return false;
        return true;
    }

    internal void RemoveSignatureFields()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.GetString("", 13));
            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.GetString("", 13));
        }

        // Runs the same scan as HasSignedFields, but removes each matching signature field instead
        // of returning.
        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            IPdfObjectWriter fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.GetString("", 13)))
                continue;

            PdfArrayObject references = ObjectResolver.Resolve(fieldDictionary.GetValue(PdfNamedAction.GetString("", 13))) as PdfArrayObject;
            foreach (IPdfObjectWriter reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.GetString("", 13))
                    && (ObjectResolver.Resolve(reference.GetValue(PdfNamedAction.GetString("", 13))) as PdfByteString).GetString() == PdfNamedAction.GetString("", 13))
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }

        // Afterwards the checked entry is removed from the catalog's permissions dictionary when
        // present.
        IPdfObjectWriter permissions = ObjectResolver.Resolve(Catalog.GetValue(PdfNamedAction.GetString("", 13))) as IPdfObjectWriter;
        if (permissions.ContainsKey(PdfNamedAction.GetString("", 13)))
            permissions.Remove(PdfNamedAction.GetString("", 13));
    }

    internal byte[] GetSignatureContents(string signatureName)
    {
        // Name validation and the field search run outside the try block, so their exceptions
        // reach the caller.
        IPdfObjectWriter signature = FindSignatureDictionary(signatureName);
        if (signature == null)
            return null;

        try
        {
            IPdfPrimitive contents = signature.GetValue(PdfNamedAction.GetString("", 0));
            // A contents value stored as a stream object yields null, and so does any failure
            // while extracting contents.
            if (contents is PdfStreamObject)
                return null;

            return SignatureVerifier.FromDictionary(signature).GetContents();
        }
        catch
        {
            return null;
        }
    }

    internal byte[] GetSignatureData(string signatureName)
    {
        // Null when no signature dictionary matches; a missing or non-string entry turns into an
        // ArgumentException naming the signature.
        IPdfObjectWriter signature = FindSignatureDictionary(signatureName);
        if (signature != null)
        {
            try
            {
                return (signature.GetValue(PdfNamedAction.GetString("", 6)) as PdfByteString).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 6), signatureName));
            }
        }
        return null;
    }

    internal IPdfObjectWriter FindSignatureDictionary(string signatureName)
    {
        // Same validation as VerifySignature; the match is by a byte-string entry in each
        // signature field's dictionary.
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(PdfNamedAction.GetString("", 16));

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null)
                throw new ApplicationException(PdfNamedAction.GetString("", 16));
            if (formWidget.FieldsWidget.Count == 0)
                throw new ApplicationException(PdfNamedAction.GetString("", 16));
        }

        for (int index = 0; index < formWidget.FieldsWidget.Count; index++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[index] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            IPdfObjectWriter dictionary = field.Dictionary;
            if (dictionary == null)
                continue;
            if (dictionary.GetValue(PdfNamedAction.GetString("", 16)) == null)
                continue;
            if ((dictionary.GetValue(PdfNamedAction.GetString("", 16)) as PdfByteString).GetString() != signatureName)
                continue;

            // The signature value is dereferenced when it is indirect, so callers always receive a
            // dictionary or null.
            if (dictionary.GetValue(PdfNamedAction.GetString("", 16)) is PdfObjectReference)
                return (dictionary.GetValue(PdfNamedAction.GetString("", 16)) as PdfObjectReference).Dereference() as IPdfObjectWriter;
            return dictionary.GetValue(PdfNamedAction.GetString("", 16)) as IPdfObjectWriter;
        }
        return null;
    }

    private byte[] GetSignedBytes(PdfArrayObject byteRange)
    {
        // The array holds (start, length) pairs; a trailing odd element is ignored because the
        // loops run GetCount()/2 times.
        byte[] data;
        int offset = 0;
        long total = 0;
        long streamLength = documentStream.Length;

        for (int index = 0; index < byteRange.GetCount() / 2; index++)
        {
            int start = (byteRange.GetElement(2 * index) as PdfNumber).GetIntValue();
            int length = (byteRange.GetElement(2 * index + 1) as PdfNumber).GetIntValue();
            // Every pair must lie inside the loaded stream, and the summed lengths must not exceed
            // its size; otherwise ArgumentOutOfRangeException is thrown.
            if (start < 0 || length < 0 || (long)start + length > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += length;
        }

        if (total > streamLength)
            throw new ArgumentOutOfRangeException("byteRange");

        data = new byte[total];
        offset = 0;

        // For [0 100 300 200], bytes 0..99 fill data[0..99], offset becomes 100, and bytes
        // 300..499 fill data[100..299].
        for (int index = 0; index < byteRange.GetCount() / 2; index++)
        {
            ReadBytes(data, (byteRange.GetElement(2 * index) as PdfNumber).GetIntValue(), offset, (byteRange.GetElement(2 * index + 1) as PdfNumber).GetIntValue());
            offset = (byteRange.GetElement(2 * index + 1) as PdfNumber).GetIntValue();
        }
        return data;
    }

    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        // The stream position is saved and restored, so callers keep their own read position; the
        // return value is the count actually read.
        long current = documentStream.Position;
        documentStream.Seek(position, SeekOrigin.Begin);
        int result = documentStream.Read(buffer, offset, count);
        documentStream.Seek(current, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Update document hold attachments
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        // Replaces any cached collection and makes sure the catalog's names dictionary exists
        // before attaching to it.
        attachments = new PdfAttachmentCollection();
        Catalog.EnsureNames();
        Catalog.GetNames().Attach(attachments);
        return attachments;
    }

    /// <summary>
    /// Update document hold bookmarks
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached outline and links the new collection into the catalog by reference.
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.GetString("", 9), new PdfObjectReference(bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // PrepareForSaving runs before either save path is chosen.
            PrepareForSaving();
            // Incremental saving uses the same conditions as SaveToFile, plus a header version,
            // re-read without side effects, that still equals FileStructure.Version.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.RequiresFullSave())
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version)
            {
                // The original bytes go first and the update is appended after them.
                CopyOriginalData(writer);
                saved = true;
                WriteDocument(writer);
                return;
            }

            // For a full save a fresh cross table over the same stream replaces the current one,
            // and only trailer entries whose lowercased key equals one fixed name are carried
            // over.
            ObjectResolver originalCrossTable = CrossTable;
            base.SetCrossTable(new ObjectResolver(originalCrossTable.GetStream(), originalCrossTable.GetDocument()));
            CrossTable.SetDocument(this);
            if (originalCrossTable.GetTrailer() != null)
            {
                foreach (KeyValuePair<PdfNameObject, IPdfPrimitive> entry in originalCrossTable.GetTrailer().GetItems())
                {
                    if (entry.Key == null)
                        continue;
                    if (entry.Key.GetText().ToLower() != PdfNamedAction.GetString("", 15))
                        continue;
                    CrossTable.GetTrailer().GetItems().Add(entry.Key, entry.Value);
                }
            }

            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // The original cross table is restored even when writing throws, so the document
                // stays usable after a failed save.
                base.SetCrossTable(originalCrossTable);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase doc, PdfPageBase originalPage, List<PdfField> originalFields)
    {
        // A form is created only when there are fields to add; an empty list changes nothing.
        if (originalFields.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }

        int i = 0;
        int count = originalFields.Count;
        while (i < count)
        {
            PdfField field = originalFields[i];
            Form.Fields.Add(field, originalPage);
            i++;
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase originalPage, List<PdfArrayObject> originalFields)
    {
        // Page import, including the field arrays, is delegated to the page collection.
        PdfPageBase result = Pages.ImportPage(doc, originalPage, originalFields);
        return result;
    }

    public override PdfDocumentInformation GetDocumentInformation()
    {
        return base.DocumentInformation;
    }

    internal override PdfForm GetForm()
    {
        // EnsureFormWidget creates a form only when the cached field is null, so a non-widget Form
        // is returned unchanged.
        var fWidget = Form as PdfFormWidget;
        if (fWidget == null)
        {
            EnsureFormWidget();
        }

        return Form;
    }

    public override void Dispose()
    {
        // The public path also disposes page renderers and stops the finalizer from running again.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }
    #endregion

    private void Dispose(bool disposing)
    {
        // The flag is set before any cleanup, so repeated calls and the later finalizer do
        // nothing.
        if (disposed)
            return;
        disposed = true;

        if (disposing)
        {
            // Page renderers are managed objects, so they are disposed only on the explicit
            // Dispose path.
            if (Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    PageRenderer content = page.RenderPage;
                    if (content != null)
                        content.Dispose();
                }
            }
        }

        if (ownsStream && documentStream != null)
        {
            documentStream.Close();
            documentStream.Dispose();
        }

        // The output buffer is closed on both paths and dropped.
        if (outputStream != null)
        {
            outputStream.Close();
            outputStream = null;
        }

        // Cleared references make the cached form, pages and bookmarks unusable after disposal.
        documentStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool createPdfAFile)
    {
        // Sections are dropped before the base close, and the object is disposed afterwards, so it
        // cannot be reused.
        m_sections = null;
        base.Close(createPdfAFile);
        Dispose();
    }

    public override object Clone()
    {
        // A shallow copy: the clone shares documentStream, the cross table and cached objects, so
        // disposing either one closes a stream the other still uses.
        return MemberwiseClone();
    }

    internal void BuildPageLabelTree()
    {
        // The page-label dictionary is taken from the catalog or created there, and its number
        // array is replaced on every rebuild.
        IPdfObjectWriter pageLabels = Catalog.GetValue(PdfNamedAction.GetString("", 7)) as IPdfObjectWriter;
        if (pageLabels == null)
        {
            pageLabels = new IPdfObjectWriter();
            Catalog.SetValue(PdfNamedAction.GetString("", 7), pageLabels);
        }

        PdfArrayObject nums = new PdfArrayObject();
        pageLabels.SetValue(PdfNamedAction.GetString("", 7), nums);
        IPdfPrimitive pagesReference = Catalog.GetValue(PdfNamedAction.GetString("", 7));
        IPdfObjectWriter pages = CrossTable.Dereference(pagesReference) as IPdfObjectWriter;
        PdfArrayObject kids = pages.GetValue(PdfNamedAction.GetString("", 7)) as PdfArrayObject;
        int count = 0;

        // One entry pair is written per kid of the root page node: the starting page index, then
        // the label; kids with 3 and 2 children give [0 label0 3 label1].
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                // A kid without a stored label gets a default PdfPageNumber, so the pairs stay
                // aligned.
                number = new PdfPageNumber();
            }

            nums.Add(new PdfNumber(count));
            PdfObjectReference kid = kids.GetElement(i) as PdfObjectReference;
            IPdfObjectWriter label = CrossTable.Dereference(kid) as IPdfObjectWriter;
            PdfArrayObject labelKids = label.GetValue(PdfNamedAction.GetString("", 7)) as PdfArrayObject;
            count += labelKids.GetCount();
            nums.Add(((IPdfWrapper)number).GetElement());
        }
    }

    internal override bool IsEncrypted()
    {
        return isEncrypted;
    }

    private void Load(Stream data)
    {
        // Loading needs a readable, seekable stream because later steps seek back to the header
        // and to byte ranges.
        if (!data.CanRead || !data.CanSeek)
            throw new ArgumentException(PdfNamedAction.GetString("", 3), PdfNamedAction.GetString("", 3));

        documentStream = data;

        DocumentStructure fileStructure = new DocumentStructure();
        base.SetFileStructure(fileStructure);

        m_sections = new PdfSectionCollection(this);
        ObjectResolver cCross = new ObjectResolver(data, this);

        // An invalid cross-reference section is rebuilt from entries read directly out of the
        // stream.
        if (!cCross.GetCrossReferences().IsValid)
        {
            CrossReferenceReader reader = new CrossReferenceReader(data, cCross.GetCrossReferences());
            Dictionary<long, XrefEntry> entries = reader.ReadEntries();
            cCross.GetCrossReferences().Rebuild(entries, cCross);
        }

        base.SetCrossTable(cCross);
        // Security loads only after the cross table is installed and before the catalog is
        // created; the encryption result is cached for the save paths.
        isEncrypted = Security.Load(ref password);

        base.SetCatalog(CreateCatalog());
        ReadFileVersion();
        ReadTaggedFlag();
    }

    private void ReadTaggedFlag()
    {
        // TaggedPdf stays unchanged when the nested dictionary or its boolean key is missing.
        IPdfObjectWriter fTags = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.GetString("", 5)) as IPdfObjectWriter;
        if (fTags != null)
        {
            if (fTags.ContainsKey(PdfNamedAction.GetString("", 5)))
            {
                PdfBoolean tagged = fTags.GetValue(PdfNamedAction.GetString("", 5)) as PdfBoolean;
                FileStructure.TaggedPdf = tagged.GetValue();
            }
        }
    }

    private void ReadFileVersion()
    {
        // LoadFile is true only while the version is read fully, and that full read is what lets a
        // 1.2 file turn off incremental updates.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetVersion(bool m_readFully)
    {
        // Version 1.5 is returned whenever the header cannot be read or its version is not in the
        // table.
        PdfVersion catalogVersion = PdfVersion.Version1_5;
        PdfLexer buffReader = new PdfLexer(documentStream);
        buffReader.Seek(0);
        string fileVersion = buffReader.NextToken();
        string catalogDictVers = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.GetString("", 0)))
        {
            IPdfPrimitive versionValue = Catalog.GetValue(PdfNamedAction.GetString("", 0));
            if (versionValue is PdfObjectReference)
                versionValue = (versionValue as PdfObjectReference).Dereference();
            // The catalog version gets the same prefix as the header token so the two compare in
            // the same form.
            catalogDictVers = string.Concat(PdfNamedAction.GetString("", 0), (versionValue as PdfNameObject).GetText());
        }

        if (!fileVersion.StartsWith(PdfNamedAction.GetString("", 0)))
            return catalogVersion;

        fileVersion = buffReader.NextToken();
        if (fileVersion == null)
            return catalogVersion;

        if (catalogDictVers != string.Empty)
        {
            // When string.Compare places the header version before the catalog version, the
            // catalog version is used.
            int compare = string.Compare(fileVersion, catalogDictVers);
            if (compare < 0)
                fileVersion = catalogDictVers;
        }

        // The eight-entry table mapping version tokens to 0–7 is built once and cached in a static
        // field.
        if (PdfVersionParser.Versions == null)
        {
            Dictionary<string, int> univesalVersion = new Dictionary<string, int>(8);
            univesalVersion.Add(PdfNamedAction.GetString("", 0), 0);
            univesalVersion.Add(PdfNamedAction.GetString("", 0), 1);
            univesalVersion.Add(PdfNamedAction.GetString("", 0), 2);
            univesalVersion.Add(PdfNamedAction.GetString("", 0), 3);
            univesalVersion.Add(PdfNamedAction.GetString("", 0), 4);
            univesalVersion.Add(PdfNamedAction.GetString("", 0), 5);
            univesalVersion.Add(PdfNamedAction.GetString("", 0), 6);
            univesalVersion.Add(PdfNamedAction.GetString("", 0), 7);
            PdfVersionParser.Versions = univesalVersion;
        }

        int result;
        if (!PdfVersionParser.Versions.TryGetValue(fileVersion, out result))
            return catalogVersion;

        switch (result)
        {
            case 0:
                catalogVersion = PdfVersion.Version1_0;
                break;
            case 1:
                catalogVersion = PdfVersion.Version1_1;
                break;
            case 2:
                catalogVersion = PdfVersion.Version1_2;
                // Only in a full read does a 1.2 file disable incremental updates, which forces
                // later saves to rewrite the whole file.
                if (m_readFully)
                    FileStructure.IncrementalUpdate = false;
                break;
            case 3:
                catalogVersion = PdfVersion.Version1_3;
                break;
            case 4:
                catalogVersion = PdfVersion.Version1_4;
                break;
            case 5:
                catalogVersion = PdfVersion.Version1_5;
                break;
            case 6:
                catalogVersion = PdfVersion.Version1_6;
                break;
            case 7:
                catalogVersion = PdfVersion.Version1_7;
                break;
        }

        return catalogVersion;
    }

    private DocumentCatalog CreateCatalog()
    {
        // The catalog wrapper is registered against the raw catalog dictionary, then checked for
        // changes that mark the document dirty.
        DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Register(CrossTable.GetDocumentCatalog(), catalog);
        IPdfObjectWriter dictionary = catalog;
        if (dictionary != null)
            DetectChanges(dictionary);

        return catalog;
    }

    private void DetectChanges(IPdfObjectWriter diff)
    {
        // Two catalog entries are checked, and each may be a reference or a direct dictionary; the
        // second check runs only when the first did not set the flag.
        if (diff.ContainsKey(PdfNamedAction.GetString("", 18)))
        {
            if (diff.GetValue(PdfNamedAction.GetString("", 18)) is PdfObjectReference)
            {
                PdfObjectReference reference = diff.GetValue(PdfNamedAction.GetString("", 18)) as PdfObjectReference;
                IPdfObjectWriter dictionary = reference.Dereference() as IPdfObjectWriter;
                if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.GetString("", 18)))
                    SetDirtyFlag(true);
            }
            else if (diff.GetValue(PdfNamedAction.GetString("", 18)) is IPdfObjectWriter)
            {
                IPdfObjectWriter dictionary = diff.GetValue(PdfNamedAction.GetString("", 18)) as IPdfObjectWriter;
                if (dictionary.ContainsKey(PdfNamedAction.GetString("", 18))
                    || dictionary.ContainsKey(PdfNamedAction.GetString("", 18)))
                    SetDirtyFlag(true);
            }
        }

        if (GetDirtyFlag())
            return;
        if (!diff.ContainsKey(PdfNamedAction.GetString("", 18)))
            return;

        if (diff.GetValue(PdfNamedAction.GetString("", 18)) is PdfObjectReference)
        {
            PdfObjectReference reference = diff.GetValue(PdfNamedAction.GetString("", 18)) as PdfObjectReference;
            IPdfObjectWriter dictionary = reference.Dereference() as IPdfObjectWriter;
            if (dictionary != null
                && (dictionary.ContainsKey(PdfNamedAction.GetString("", 18))
                    || dictionary.ContainsKey(PdfNamedAction.GetString("", 18))))
                SetDirtyFlag(true);
        }
        else if (diff.GetValue(PdfNamedAction.GetString("", 18)) is IPdfObjectWriter)
        {
            IPdfObjectWriter dictionary = diff.GetValue(PdfNamedAction.GetString("", 18)) as IPdfObjectWriter;
            if (dictionary.ContainsKey(PdfNamedAction.GetString("", 18))
                || dictionary.ContainsKey(PdfNamedAction.GetString("", 18)))
                SetDirtyFlag(true);
        }
    }

    internal IPdfObjectWriter GetOrCreatePageTree()
    {
        DocumentCatalog catalog = Catalog;
        // Resolves a catalog entry to a dictionary and reads its array; when the catalog has the
        // key but the array is empty, the entry is resolved again, and nothing is added to the
        // catalog.
        IPdfObjectWriter result = ObjectResolver.Resolve(catalog.GetValue(PdfNamedAction.GetString("", 13))) as IPdfObjectWriter;
        PdfArrayObject fields = new PdfArrayObject();
        if (result != null && result.ContainsKey(PdfNamedAction.GetString("", 13)))
            fields = result.GetValue(PdfNamedAction.GetString("", 13)) as PdfArrayObject;

        if (catalog.ContainsKey(PdfNamedAction.GetString("", 13)) && fields.GetCount() == 0)
            result = ObjectResolver.Resolve(catalog.GetValue(PdfNamedAction.GetString("", 13))) as IPdfObjectWriter;

        return result;
    }

    private IPdfObjectWriter GetEmbeddedFiles()
    {
        DocumentCatalog catalog = Catalog;
        // Null when the catalog entry is missing or does not resolve to a dictionary.
        return ObjectResolver.Resolve(catalog.GetValue(PdfNamedAction.GetString("", 7))) as IPdfObjectWriter;
    }

    private void WriteDocument(PdfWriter writer)
    {
        writer.SetDocument(this);
        // Page labels are rebuilt before the cross table is written so they reach the output, and
        // the save state is recorded afterwards.
        if (pageLabelsChanged)
            BuildPageLabelTree();

        CrossTable.Save(writer);
        SavedDocumentState state = new SavedDocumentState(writer);
        base.SetSaveState(state);
    }

    private void CopyOriginalData(PdfWriter writer)
    {
        // The whole loaded copy is written first, so the incremental update follows the original
        // bytes; the int cast limits this to 2 GB.
        long length = documentStream.Length;
        byte[] data = new byte[length];
        documentStream.Position = 0;
        documentStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    private Stream TrimStream(Stream stream)
    {
        // The whole stream is read from position 0 and trailing zero bytes are dropped: 10 bytes
        // ending in three zeros become 7.
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
            last--;

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        // The returned stream is left positioned at its end; the readers here set their own
        // position before reading.
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
