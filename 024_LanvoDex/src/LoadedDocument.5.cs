/*
 * Reads an existing PDF from a path, a byte array or a stream and holds it as an in-memory copy
 * with trailing zero bytes removed. On that copy it builds, in a fixed order, the cross-reference
 * reader, security, catalog, document information, file version and tagged flag. Form, bookmarks,
 * attachments, document information and conformance level are built on first request and cached in
 * fields. Saving either appends to a copy of the original bytes or rewrites through a fresh
 * cross-reference reader. Signature methods find signature fields in the form and check their byte
 * ranges against the same in-memory copy.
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
/// Represents a PDF document loaded from a file, a byte buffer or a stream.
/// </summary>
internal class LoadedDocument : PdfDocumentBase, IDisposable
{
    #region Fields
    /// <summary>
    /// Password given to a constructor that takes one; LoadSecurity turns null into an empty string
    /// before checking it.
    /// </summary>
    private string password;
    /// <summary>
    /// The trimmed in-memory copy set by LoadDocument; signature reads, version detection,
    /// CopyOriginalContent and SaveToFile all go through it.
    /// </summary>
    private Stream fileStream;
    /// <summary>
    /// Result of LoadSecurity; Save and SaveToFile compare it with Security.Enabled to decide
    /// whether an incremental save is allowed.
    /// </summary>
    private bool isEncrypted;
    /// <summary>
    /// Cached form, filled by GetFormWidget, InitializeForm or CollectWidgetFields and cleared by
    /// Dispose.
    /// </summary>
    private PdfFormWidget formWidget;
    /// <summary>
    /// Makes CollectWidgetFields run at most once when no form dictionary was found in the catalog.
    /// </summary>
    private bool formInitialized;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, Dispose closes fileStream; every public constructor sets it except the one taking
    /// a stream and a password.
    /// </summary>
    private bool isNewDocument;
    private bool isDisposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Target of the non-incremental branch of SaveToFile.
    /// </summary>
    private MemoryStream memoryBuffer = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string userPassword;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Labels appended by SetPageNumber; WritePageLabels reads them by the index of each kid of the
    /// page tree root.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by SetPageNumber so that WriteDocument writes the page labels before saving.
    /// </summary>
    private bool pageNumbersChanged;
    /// <summary>
    /// Set during loading by DetectPendingChanges when certain catalog entries are present.
    /// </summary>
    private bool hasPendingChanges;
    /// <summary>
    /// Set only by the path constructors; SaveToFile writes to this file only when it is non-empty.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Either set explicitly or cached by GetConformanceLevel; None makes the getter detect it
    /// again.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    private bool isWritten;
    /// <summary>
    /// When true and the catalog has no form dictionary, GetFormWidget creates an empty form
    /// instead of returning null.
    /// </summary>
    private bool isLocked;
    private PdfDocumentFacade documentFacade;
    #endregion

    #region Constructor
    /// <summary>
    /// Loads an existing document from a file.
    /// </summary>
    /// <param name="filePath">Path to the document to load</param>
    public LoadedDocument(string filePath)
        : this(OpenFile(filePath), true)
    {
        // Lets Dispose close the in-memory copy.
        isNewDocument = true;
        this.filePath = filePath;
    }

    /// <summary>
    /// Loads an existing password protected document from a file.
    /// </summary>
    /// <param name="filePath">Path to the document to load</param>
    /// <param name="password">Password of the document</param>
    public LoadedDocument(string filePath, string password)
        : this(OpenFile(filePath), password, true)
    {
        isNewDocument = true;
        // Kept apart from the password field, which LoadSecurity may change from null to empty.
        SetUserPassword(password);
        this.filePath = filePath;
    }

    /// <summary>
    /// Loads an existing document from a byte buffer.
    /// </summary>
    /// <param name="data">Byte array with the document to load</param>
    public LoadedDocument(byte[] data)
        : this(CreateStream(data), true)
    {
        isNewDocument = true;
    }

    /// <summary>
    /// Loads an existing password protected document from a byte buffer.
    /// </summary>
    /// <param name="data">Byte array with the document to load</param>
    /// <param name="password">Password of the document</param>
    public LoadedDocument(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        SetUserPassword(password);
        isNewDocument = true;
    }

    /// <summary>
    /// Copies the source into a trimmed buffer first, so the source can be disposed before
    /// LoadDocument reads anything.
    /// </summary>
    internal LoadedDocument(Stream stream, bool closeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeText("", 7));
        }
        // TrimStream reads from position 0, so whatever position the caller left the stream at
        // does not matter.
        Stream buffer = TrimStream(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        LoadDocument(buffer);
    }

    /// <summary>
    /// Same as the two-argument internal constructor, except that the password is stored before
    /// loading.
    /// </summary>
    internal LoadedDocument(Stream stream, string password, bool closeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeText("", 18));
        }
        Stream buffer = TrimStream(stream);
        if (closeStream)
        {
            stream.Dispose();
        }
        // Must come before LoadDocument, since LoadSecurity checks this password while the
        // document is loading.
        this.password = password;
        LoadDocument(buffer);
    }

    /// <summary>
    /// Loads an existing document from a stream.
    /// </summary>
    /// <param name="stream">A stream containing the document</param>
    public LoadedDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeText("", 10));
        }
        Stream buffer = TrimStream(stream);
        LoadDocument(buffer);
        isNewDocument = true;
    }

    /// <summary>
    /// Loads an existing password protected document from a stream.
    /// </summary>
    /// <param name="stream">A stream containing the document</param>
    /// <param name="password">Password of the document</param>
    public LoadedDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeText("", 17));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeText("", 17));
        }
        // Stored before LoadDocument, because the password is checked during loading.
        this.password = password;
        Stream buffer = TrimStream(stream);
        LoadDocument(buffer);
    }

    /// <summary>
    /// Passes false so that page renderers are not touched from the finalizer thread.
    /// </summary>
    ~LoadedDocument()
    {
        Dispose(false);
    }
    #endregion

    #region Properties
    internal bool GetPendingChanges()
    {
        return hasPendingChanges;
    }

    internal void SetPendingChanges(bool value)
    {
        hasPendingChanges = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Each call appends one label, so the nth call supplies the label for the nth kid of the page
    /// tree root; three calls give entries 0, 1 and 2.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (pageNumbers == null)
        {
            pageNumbers = new PdfPageNumberCollection();
        }
        pageNumbersChanged = true;
        pageNumbers.Add(value);
    }

    internal string GetUserPassword()
    {
        return userPassword;
    }

    internal void SetUserPassword(string value)
    {
        userPassword = value;
    }

    /// <summary>
    /// On first use, wraps the dictionary returned by GetNamesDictionary and registers it with the
    /// catalog; when that lookup yields nothing, CreateAttachments builds an empty collection and
    /// catalog entries instead.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        if (attachments == null)
        {
            PdfDictionary embeddedFiles = GetNamesDictionary();
            if (embeddedFiles == null)
            {
                CreateAttachments();
            }
            else
            {
                attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                Catalog.SetAttachments(attachments);
            }
        }
        return attachments;
    }

    /// <summary>
    /// Any stored value other than RGB, CMYK or GrayScale is reported as RGB, so the getter only
    /// ever returns one of those three.
    /// </summary>
    public override PdfColorSpace GetColorSpace()
    {
        if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
        {
            return colorSpace;
        }
        return PdfColorSpace.RGB;
    }

    /// <summary>
    /// Values outside the three supported spaces are stored as RGB.
    /// </summary>
    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
        {
            colorSpace = value;
        }
        else
        {
            colorSpace = PdfColorSpace.RGB;
        }
    }

    public bool IsLocked()
    {
        return isLocked;
    }

    public void SetLocked(bool value)
    {
        isLocked = value;
    }

    /// <summary>
    /// First resolves the form dictionary; if one exists, it is wrapped and, unless
    /// SkipWidgetLoading is set, widgets are loaded on every widget page. Without one, a locked
    /// document gets an empty form that is registered in the catalog. If the form is still null,
    /// CollectWidgetFields is tried once. A non-null form is cached, but while it stays null every
    /// call repeats the dictionary lookup.
    /// </summary>
    public override PdfForm GetFormWidget()
    {
        if (formWidget == null)
        {
            PdfDictionary acroForm = GetAcroFormDictionary();
            if (acroForm != null)
            {
                formWidget = new PdfFormWidget(acroForm, CrossTable);
                Catalog.SetForm(formWidget);
                if (!PdfPageBase.SkipWidgetLoading)
                {
                    // The pages come from the document that owns the form's cross table, not
                    // directly from this instance.
                    LoadedDocument owner = formWidget.CrossTable.GetDocument() as LoadedDocument;
                    for (int i = 0; i < owner.Pages.Count; i++)
                    {
                        PdfPageWidget page = owner.Pages[i] as PdfPageWidget;
                        if (page != null)
                        {
                            page.LoadWidgets();
                        }
                    }
                }
            }
            else if (IsLocked())
            {
                formWidget = new PdfFormWidget(CrossTable);
                Catalog.SetReference(PdfNamedAction.DecodeText("", 18), new PdfReferenceHolder((IPdfElement)formWidget));
                Catalog.SetForm(formWidget);
            }

            // formInitialized is set before scanning, so a document without field annotations is
            // scanned only once.
            if (formWidget == null && !formInitialized)
            {
                formInitialized = true;
                CollectWidgetFields();
            }
        }
        return formWidget;
    }

    /// <summary>
    /// When the catalog has the outline entry, the collection is read from it and loaded; otherwise
    /// an empty collection is created and registered. Either result is cached, so later calls
    /// return it directly.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        if (Catalog.ContainsKey(PdfNamedAction.DecodeText("", 10)) && bookmarks == null)
        {
            PdfDictionary outlines = PdfFileReader.Dereference(Catalog.GetItem(PdfNamedAction.DecodeText("", 10))) as PdfDictionary;
            bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
            bookmarks.Load();
        }
        else if (bookmarks == null)
        {
            bookmarks = CreateBookmarks();
        }
        return bookmarks;
    }

    /// <summary>
    /// Created on first request and reused after that.
    /// </summary>
    internal PdfDocumentFacade GetDocumentFacade()
    {
        if (documentFacade == null)
        {
            documentFacade = new PdfDocumentFacade(this);
        }
        return documentFacade;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// An explicitly set level wins. Otherwise, each output intent is checked in order and null
    /// entries are skipped. A matching subtype gives Pdf_A1B; a second subtype together with a
    /// matching version string in the document information gives Pdf_X1A2001.
    /// </summary>
    public override PdfConformanceLevel GetConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
        {
            return conformanceLevel;
        }

        PdfArray outputIntents = Catalog.GetItem(PdfNamedAction.DecodeText("", 12)) as PdfArray;
        if (outputIntents != null)
        {
            for (int i = 0; i < outputIntents.GetCount(); i++)
            {
                PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }
                PdfName subtype = intent.GetItem(PdfNamedAction.DecodeText("", 12)) as PdfName;
                if (subtype.GetValue() == PdfNamedAction.DecodeText("", 12))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.GetValue() == PdfNamedAction.DecodeText("", 12)
                    && GetDocumentInformation().Dictionary.ContainsKey(PdfNamedAction.DecodeText("", 12)))
                {
                    PdfString version = GetDocumentInformation().Dictionary.GetItem(PdfNamedAction.DecodeText("", 12)) as PdfString;
                    if (version.GetValue() == PdfNamedAction.DecodeText("", 12))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // XMP metadata is consulted when there are no output intents or when they suggested
        // Pdf_A1B; if XMP gives no match, the result is reset to None, so Pdf_A1B from output
        // intents survives only when XMP confirms it.
        if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string partName = PdfNamedAction.DecodeText("", 12);
            string conformanceName = PdfNamedAction.DecodeText("", 12);
            XmlElement xmpmeta = GetDocumentInformation().XmpMetadata.Xmpmeta;
            bool found = false;
            // Looks only at the grandchildren of the xmpmeta element; the found flag exits both
            // loops on the first match.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    // The part and conformance values may appear either as attributes on the node
                    // or as child elements, and both forms are tested.
                    XmlAttribute partAttribute = child.Attributes[partName];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.DecodeText("", 12)
                        && conformanceAttribute.Value == PdfNamedAction.DecodeText("", 12))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    // The element-form checks are reached only when the node's inner XML contains
                    // a marker string.
                    if (!child.InnerXml.Contains(PdfNamedAction.DecodeText("", 12)))
                    {
                        continue;
                    }
                    if (child[partName] != null && child[partName].InnerText == PdfNamedAction.DecodeText("", 12)
                        && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.DecodeText("", 12))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                    if (child[partName] != null && child[partName].InnerText == PdfNamedAction.DecodeText("", 12)
                        && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.DecodeText("", 12))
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
            // Clearing to None lets a later call repeat the detection.
            if (!found)
            {
                conformanceLevel = PdfConformanceLevel.None;
            }
        }
        return conformanceLevel;
    }

    /// <summary>
    /// Usually already set by SyncDocumentInformation during loading; otherwise it is built from
    /// the trailer's information entry, or taken from the base class when that entry does not
    /// resolve to a dictionary.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        if (documentInformation == null)
        {
            PdfDictionary trailer = CrossTable.GetTrailer();
            PdfDictionary info = PdfFileReader.Dereference(trailer.GetItem(PdfNamedAction.DecodeText("", 15))) as PdfDictionary;
            if (info == null)
            {
                documentInformation = base.GetDocumentInformation();
            }
            else
            {
                documentInformation = new PdfDocumentInformation(info, Catalog);
            }
        }
        return documentInformation;
    }

    internal override bool GetIsEncrypted()
    {
        return isEncrypted;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Builds fields from the terminal annotations of each widget page, using a scratch form only
    /// as a field factory. The real form is created when the first annotation yields a field, so a
    /// document with no field annotations keeps formWidget null.
    /// </summary>
    private void CollectWidgetFields()
    {
        PdfFormWidget collector = new PdfFormWidget(CrossTable);
        PdfField field = null;
        // The scratch form is still built before this early return, but nothing is added to any
        // form.
        if (PdfPageBase.SkipWidgetLoading)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = collector.FieldsWidget.CreateField(annotation);
                if (field == null)
                {
                    continue;
                }
                if (formWidget == null)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.SetForm(formWidget);
                }
                // The annotation and its field are added together, which keeps TerminalFields and
                // FieldsWidget in the same order.
                formWidget.TerminalFields.Add(annotation);
                formWidget.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// Throws ArgumentNullException for null and ArgumentException for a missing file. A read-only
    /// file is opened with OpenRead. Any other file is opened read-only with read sharing, and
    /// OpenRead is tried again if that open throws an IOException.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeText("", 3));
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.DecodeText("", 3), PdfNamedAction.DecodeText("", 3));
        }
        FileInfo info = new FileInfo(path);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }
        FileStream stream;
        try
        {
            stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    /// <summary>
    /// Throws on null; the returned stream reads the caller's array directly.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeText("", 3));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves the document back to the stream or the file it was loaded from.
    /// </summary>
    public void SaveToFile()
    {
        fileStream.Position = 0L;
        if (!fileStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.DecodeText("", 17));
        }
        using (PdfStreamWriter writer = new PdfStreamWriter(fileStream))
        {
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && fileStream.CanWrite)
            {
                // Rewinds so that Save can copy the original bytes from the start before appending
                // the update.
                writer.Seek(0L);
                Save(fileStream);
                return;
            }

            Save(memoryBuffer);
            // Documents loaded from bytes or a stream have no path, so their rewritten result
            // stays only in memoryBuffer.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
            {
                // The length is cast to int, which limits this copy to buffers under 2 GB.
                int length = (int)fileStream.Length;
                fileStream.Position = 0L;
                byte[] data = new byte[length];
                fileStream.Read(data, 0, length);
                file.Write(data, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Creates and registers an empty form only when none is cached; later calls change nothing.
    /// </summary>
    public void InitializeForm()
    {
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetReference(PdfNamedAction.DecodeText("", 19), new PdfReferenceHolder((IPdfElement)formWidget));
            Catalog.SetForm(formWidget);
        }
    }

    /// <summary>
    /// Verifies the signature of the named signature field.
    /// </summary>
    /// <param name="name">Name of the signature</param>
    /// <returns>True if the signature is valid and covers the whole file</returns>
    internal override bool VerifySignature(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException(PdfNamedAction.DecodeText("", 10));
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecodeText("", 10));
        }

        PdfSignatureFieldWidget field = FindSignatureField(form, name);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.DecodeText("", 10), name));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            PdfDictionary signature;
            // The entry may hold a reference to the signature dictionary or the dictionary itself,
            // and both forms are resolved.
            if (fieldDictionary.GetItem(PdfNamedAction.DecodeText("", 10)) is PdfReferenceHolder)
            {
                signature = (fieldDictionary.GetItem(PdfNamedAction.DecodeText("", 10)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.GetItem(PdfNamedAction.DecodeText("", 10)) as PdfDictionary;
            }

            if (signature == null)
            {
                result = false;
            }
            else
            {
                PdfArray byteRange = signature.GetItem(PdfNamedAction.DecodeText("", 10)) as PdfArray;
                byte[] signedBytes = GetSignedBytes(byteRange);
                bool valid = PdfStreamDecoder.Create(signature).Verify(signedBytes);
                if (valid)
                {
                    // Only the last offset and length pair counts for the end check, because that
                    // pair is the one that reaches the end of the signed data.
                    long coveredLength = 0;
                    if (byteRange.GetCount() >= 2)
                    {
                        long offset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfInteger).GetValue();
                        long length = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfInteger).GetValue();
                        coveredLength = offset + length;
                    }
                    // fileStream is the trimmed copy, so zero bytes that were trailing in the
                    // source do not count towards its length.
                    if (fileStream.Length != coveredLength)
                    {
                        valid = false;
                    }
                }
                result = valid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.DecodeText("", 10), name));
        }
        return result;
    }

    /// <summary>
    /// Inverse of VerifySignature, so it throws in the same cases.
    /// </summary>
    internal bool IsSignatureInvalid(string name)
    {
        return !VerifySignature(name);
    }

    /// <summary>
    /// Walks the fields in order and returns the first signature field that matches the name. It
    /// first compares against the signature's SignatureName, then against a string entry in the
    /// field dictionary; it returns null when nothing matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == name)
            {
                return field;
            }
            if (dictionary != null
                && dictionary.GetItem(PdfNamedAction.DecodeText("", 19)) != null
                && (dictionary.GetItem(PdfNamedAction.DecodeText("", 19)) as PdfString).GetValue() == name)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as an entry in any signature field's reference array holds the expected
    /// string. Otherwise the result depends only on whether the form dictionary from the catalog
    /// contains a particular key. Each element of the reference array is cast to PdfDictionary
    /// during iteration.
    /// </summary>
    internal bool HasSignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecodeText("", 11));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.DecodeText("", 11)))
            {
                continue;
            }
            PdfArray references = PdfFileReader.Dereference(dictionary.GetItem(PdfNamedAction.DecodeText("", 11))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.DecodeText("", 11))
                    && (PdfFileReader.Dereference(reference.GetItem(PdfNamedAction.DecodeText("", 11))) as PdfString).GetValue() == PdfNamedAction.DecodeText("", 11))
                {
                    return true;
                }
            }
        }

        PdfDictionary acroForm = PdfFileReader.Dereference(Catalog.GetItem(PdfNamedAction.DecodeText("", 11))) as PdfDictionary;
        if (acroForm == null)
        {
            return false;
        }
        if (!acroForm.ContainsKey(PdfNamedAction.DecodeText("", 11)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes from FieldsWidget every signature field whose reference array has an entry with the
    /// expected string, then deletes one key from the catalog's form dictionary if it is present.
    /// </summary>
    internal void RemoveEmptySignatureFields()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecodeText("", 12));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.DecodeText("", 12)))
            {
                continue;
            }
            PdfArray references = PdfFileReader.Dereference(dictionary.GetItem(PdfNamedAction.DecodeText("", 12))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.DecodeText("", 12))
                    && (PdfFileReader.Dereference(reference.GetItem(PdfNamedAction.DecodeText("", 12))) as PdfString).GetValue() == PdfNamedAction.DecodeText("", 12))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary acroForm = PdfFileReader.Dereference(Catalog.GetItem(PdfNamedAction.DecodeText("", 12))) as PdfDictionary;
        if (acroForm.ContainsKey(PdfNamedAction.DecodeText("", 12)))
        {
            acroForm.Remove(PdfNamedAction.DecodeText("", 12));
        }
    }

    /// <summary>
    /// Gets the raw content of the named signature.
    /// </summary>
    internal byte[] GetSignatureBytes(string name)
    {
        PdfDictionary signature = FindSignatureDictionary(name);
        if (signature == null)
        {
            return null;
        }
        byte[] bytes;
        try
        {
            PdfObject contents = signature.GetItem(PdfNamedAction.DecodeText("", 0));
            if (contents is PdfNull)
            {
                bytes = null;
            }
            else
            {
                bytes = PdfStreamDecoder.Create(signature).GetBytes();
            }
        }
        catch
        {
            return null;
        }
        return bytes;
    }

    /// <summary>
    /// Returns the raw bytes of a string entry in the signature dictionary; a missing or non-string
    /// entry becomes an ArgumentException that names the signature.
    /// </summary>
    internal byte[] GetSignatureContents(string name)
    {
        PdfDictionary signature = FindSignatureDictionary(name);
        if (signature == null)
        {
            return null;
        }
        byte[] contents;
        try
        {
            contents = (signature.GetItem(PdfNamedAction.DecodeText("", 13)) as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.DecodeText("", 13), name));
        }
        return contents;
    }

    /// <summary>
    /// Has the same preconditions as VerifySignature but matches only the string entry in the field
    /// dictionary, not SignatureName. It returns the referenced or inline dictionary of the first
    /// match, or null.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException(PdfNamedAction.DecodeText("", 19));
        }

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.DecodeText("", 19));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetItem(PdfNamedAction.DecodeText("", 19)) == null)
            {
                continue;
            }
            if ((dictionary.GetItem(PdfNamedAction.DecodeText("", 19)) as PdfString).GetValue() != name)
            {
                continue;
            }
            if (dictionary.GetItem(PdfNamedAction.DecodeText("", 19)) is PdfReferenceHolder)
            {
                return (dictionary.GetItem(PdfNamedAction.DecodeText("", 19)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            return dictionary.GetItem(PdfNamedAction.DecodeText("", 19)) as PdfDictionary;
        }
        return null;
    }

    /// <summary>
    /// Checks every offset and length pair before allocating, so no buffer is made for bad input.
    /// Each range must be non-negative and lie inside the stream, and the total must not exceed the
    /// stream length or int.MaxValue. With [0 100 300 700] on 1000 bytes, the total is 800; 100
    /// bytes from 0 go to offset 0, then 700 bytes from 300 go to offset 100. An odd trailing
    /// element is ignored because of the integer division.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        long streamLength = fileStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            long start = (byteRange.GetItem(2 * i) as PdfInteger).GetValue();
            long rangeLength = (byteRange.GetItem(2 * i + 1) as PdfInteger).GetValue();
            if (start < 0 || rangeLength < 0 || start + rangeLength > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
            total += rangeLength;
            if (total > streamLength || total > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }

        byte[] data = new byte[(int)total];
        int offset = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int length = (byteRange.GetItem(2 * i + 1) as PdfInteger).GetValue();
            ReadBytes(data, (byteRange.GetItem(2 * i) as PdfInteger).GetValue(), offset, length);
            offset += length;
        }
        return data;
    }

    /// <summary>
    /// Saves and restores the stream position around the read, so callers that also use fileStream
    /// keep their place; returns the count that Read actually delivered.
    /// </summary>
    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        long savedPosition = fileStream.Position;
        fileStream.Seek((long)position, SeekOrigin.Begin);
        int read = fileStream.Read(buffer, offset, count);
        fileStream.Seek(savedPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection, creates the catalog's names dictionary and registers the new
    /// collection as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached collection and points the catalog's outline entry at the new, empty
    /// collection.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetReference(PdfNamedAction.DecodeText("", 14), new PdfReferenceHolder((IPdfElement)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Saves the document to the specified stream.
    /// </summary>
    /// <param name="stream">The target stream</param>
    public override void Save(Stream stream)
    {
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            PrepareSave();
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.HasChanged())
                && FileStructure.IncrementalUpdate
                && GetFileVersion(false) == FileStructure.Version)
            {
                CopyOriginalContent(writer);
                isWritten = true;
                WriteDocument(writer);
            }
            else
            {
                PdfFileReader crossTable = CrossTable;
                SetCrossTable(new PdfFileReader(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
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
    /// A form is created only when there is at least one field to add and none exists yet; each
    /// field is added with the given page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            InitializeForm();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection's Import with the source document and the given arrays.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
    {
        return Pages.Import(document, page, arrays);
    }

    /// <summary>
    /// Creates a form when the current one is missing or is not a PdfFormWidget, so a form is
    /// returned after InitializeForm has run.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            InitializeForm();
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
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// The isDisposed flag makes repeated calls harmless. Page renderers are released only when
    /// disposing is true, and fileStream is closed only when isNewDocument is set. Cached
    /// references are cleared in every case.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;

        // Skipped from the finalizer, because the pages may already have been finalized.
        if (disposing && Pages.Count > 0)
        {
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

        if (isNewDocument && fileStream != null)
        {
            fileStream.Close();
            fileStream.Dispose();
        }

        fileStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections, lets the base class close, then disposes this document, so the instance
    /// is unusable afterwards.
    /// </summary>
    public override void Close(bool closeStream)
    {
        m_sections = null;
        base.Close(closeStream);
        Dispose();
    }

    /// <summary>
    /// Makes a shallow copy, so the clone shares fileStream, the catalog and the caches; disposing
    /// either copy can close the stream both of them use.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Gets or creates the page-label dictionary in the catalog and replaces its number array. For
    /// each kid i of the page tree root, it adds the page index at which that kid starts, then the
    /// label from pageNumbers[i] or a default one. Kids with 3 and 2 pages give [0, label0, 3,
    /// label1].
    /// </summary>
    internal void WritePageLabels()
    {
        PdfDictionary labels = Catalog.GetItem(PdfNamedAction.DecodeText("", 6)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.SetItem(PdfNamedAction.DecodeText("", 6), labels);
        }

        PdfArray nums = new PdfArray();
        labels.SetItem(PdfNamedAction.DecodeText("", 6), nums);
        PdfObject pagesReference = Catalog.GetItem(PdfNamedAction.DecodeText("", 6));
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages.GetItem(PdfNamedAction.DecodeText("", 6)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            nums.Add(new PdfInteger(pageIndex));
            PdfReferenceHolder kid = kids.GetItem(i) as PdfReferenceHolder;
            PdfDictionary kidDictionary = CrossTable.GetObject(kid) as PdfDictionary;
            PdfArray kidPages = kidDictionary.GetItem(PdfNamedAction.DecodeText("", 6)) as PdfArray;
            // Advances by the number of entries in this kid's own array, so the next label starts
            // after all of them.
            pageIndex += kidPages.GetCount();
            nums.Add(((IPdfElement)number).GetElement());
        }
    }

    /// <summary>
    /// The stream must be readable and seekable. The order matters: the cross table is set before
    /// LoadSecurity installs the encryptor, and that happens before the catalog is read.
    /// SyncDocumentInformation needs both isEncrypted and Catalog, and LoadFileVersion reads the
    /// catalog.
    /// </summary>
    private void LoadDocument(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.DecodeText("", 13), PdfNamedAction.DecodeText("", 13));
        }

        fileStream = stream;
        PdfTrailer trailer = new PdfTrailer();
        SetTrailer(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfFileReader reader = new PdfFileReader(stream, this);
        // When the reader could not load the cross-reference table itself, the entries are read
        // with a dedicated reader and handed back to the table.
        if (!reader.GetCrossReferenceTable().IsLoaded)
        {
            PdfCrossReferenceReader crossReferenceReader = new PdfCrossReferenceReader(stream, reader.GetCrossReferenceTable());
            var entries = crossReferenceReader.ReadEntries();
            reader.GetCrossReferenceTable().SetEntries(entries, reader);
        }

        SetCrossTable(reader);
        isEncrypted = LoadSecurity();
        SetCatalog(LoadCatalog());
        SyncDocumentInformation();
        LoadFileVersion();
        ReadTaggedFlag();
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf only when the mark-information dictionary and its flag both
    /// exist; otherwise the setting is left untouched.
    /// </summary>
    private void ReadTaggedFlag()
    {
        PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetItem(PdfNamedAction.DecodeText("", 9)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecodeText("", 9)))
        {
            PdfBoolean marked = markInfo.GetItem(PdfNamedAction.DecodeText("", 9)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// LoadFile stays true only while the version is read, and that call may turn off incremental
    /// update.
    /// </summary>
    private void LoadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = GetFileVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Defaults to 1.5. It reads the first token from the start of fileStream; if that token lacks
    /// the expected prefix, the default is returned. Otherwise the next token is compared with the
    /// catalog's version entry, and the catalog value is used when it compares greater. The result
    /// is then mapped to a PdfVersion, and any unmatched text keeps the default.
    /// </summary>
    private PdfVersion GetFileVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfTokenReader reader = new PdfTokenReader(fileStream);
        reader.Seek(0L);
        string header = reader.ReadToken();
        string catalogVersion = string.Empty;

        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.DecodeText("", 11)))
        {
            PdfObject versionEntry = Catalog.GetItem(PdfNamedAction.DecodeText("", 11));
            if (versionEntry is PdfReferenceHolder)
            {
                versionEntry = (versionEntry as PdfReferenceHolder).GetObject();
            }
            // A prefix is added to the catalog's name value so that it has the same form as the
            // header token it is compared with.
            catalogVersion = string.Concat(PdfNamedAction.DecodeText("", 11), (versionEntry as PdfName).GetValue());
        }

        if (!header.StartsWith(PdfNamedAction.DecodeText("", 11)))
        {
            return version;
        }
        header = reader.ReadToken();
        if (header == null)
        {
            return version;
        }
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }

        if (header == PdfNamedAction.DecodeText("", 11))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.DecodeText("", 11))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.DecodeText("", 11))
        {
            version = PdfVersion.Version1_2;
            // Only when called from LoadFileVersion does this version turn off incremental update
            // for all later saves.
            if (updateStructure)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.DecodeText("", 11))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.DecodeText("", 11))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.DecodeText("", 11))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.DecodeText("", 11))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.DecodeText("", 11))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    /// <summary>
    /// Replaces the raw catalog dictionary in the object registry with the PdfCatalog wrapper, then
    /// checks the catalog for pending changes.
    /// </summary>
    private PdfCatalog LoadCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
        PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            DetectPendingChanges(catalogDictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Examines two catalog entries, each of which may be a reference or an inline dictionary, and
    /// sets the pending flag when the target holds certain keys. The second entry is examined only
    /// if the first did not already set the flag.
    /// </summary>
    private void DetectPendingChanges(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.DecodeText("", 13)))
        {
            if (catalog.GetItem(PdfNamedAction.DecodeText("", 13)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.GetItem(PdfNamedAction.DecodeText("", 13)) as PdfReferenceHolder;
                PdfDictionary target = holder.GetObject() as PdfDictionary;
                if (target != null && target.ContainsKey(PdfNamedAction.DecodeText("", 13)))
                {
                    SetPendingChanges(true);
                }
            }
            else if (catalog.GetItem(PdfNamedAction.DecodeText("", 13)) is PdfDictionary)
            {
                PdfDictionary target = catalog.GetItem(PdfNamedAction.DecodeText("", 13)) as PdfDictionary;
                if (target.ContainsKey(PdfNamedAction.DecodeText("", 13)))
                {
                    SetPendingChanges(true);
                }
                else if (target.ContainsKey(PdfNamedAction.DecodeText("", 13)))
                {
                    SetPendingChanges(true);
                }
            }
        }

        if (GetPendingChanges() || !catalog.ContainsKey(PdfNamedAction.DecodeText("", 13)))
        {
            return;
        }

        if (catalog.GetItem(PdfNamedAction.DecodeText("", 13)) is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog.GetItem(PdfNamedAction.DecodeText("", 13)) as PdfReferenceHolder;
            PdfDictionary target = holder.GetObject() as PdfDictionary;
            if (target != null && target.ContainsKey(PdfNamedAction.DecodeText("", 13)))
            {
                SetPendingChanges(true);
            }
            else if (target != null && target.ContainsKey(PdfNamedAction.DecodeText("", 13)))
            {
                SetPendingChanges(true);
            }
        }
        else if (catalog.GetItem(PdfNamedAction.DecodeText("", 13)) is PdfDictionary)
        {
            PdfDictionary target = catalog.GetItem(PdfNamedAction.DecodeText("", 13)) as PdfDictionary;
            if (target.ContainsKey(PdfNamedAction.DecodeText("", 13)))
            {
                SetPendingChanges(true);
            }
            else if (target.ContainsKey(PdfNamedAction.DecodeText("", 13)))
            {
                SetPendingChanges(true);
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's information entry. A direct object is wrapped in a reference holder
    /// and registered with the object registry. If the document is encrypted and has XMP metadata,
    /// information entries that already exist are overwritten with non-empty XMP values that
    /// differ. The dictionary is then wrapped as documentInformation and replaces the raw one in
    /// the registry.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary info = null;
        PdfObject infoEntry = CrossTable.GetTrailer().GetItem(PdfNamedAction.DecodeText("", 16));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceHolder)
            {
                info = PdfFileReader.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
                info = PdfFileReader.Dereference(holder) as PdfDictionary;
                if (info != null)
                {
                    CrossTable.GetObjectRegistry().Register(info);
                }
            }
        }

        if (info != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey(PdfNamedAction.DecodeText("", 16))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.DecodeText("", 16)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.DecodeText("", 16), new PdfString(metadata.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey(PdfNamedAction.DecodeText("", 16))
                && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetItem(PdfNamedAction.DecodeText("", 16)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.DecodeText("", 16), new PdfString(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }

            if (info.ContainsKey(PdfNamedAction.DecodeText("", 16))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetItem(PdfNamedAction.DecodeText("", 16)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.DecodeText("", 16), new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (info.ContainsKey(PdfNamedAction.DecodeText("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.DecodeText("", 16)) as PdfString).GetValue())
            {
                info.SetItem(PdfNamedAction.DecodeText("", 16), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey(PdfNamedAction.DecodeText("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.DecodeText("", 16)) as PdfString).GetValue())
            {
                // Dates are rewritten with an explicit format string rather than the default
                // DateTime text used in the comparison.
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.SetItem(PdfNamedAction.DecodeText("", 16), new PdfString(createDate.ToString(PdfNamedAction.DecodeText("", 16))));
            }

            if (info.ContainsKey(PdfNamedAction.DecodeText("", 16))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.DecodeText("", 16)) as PdfString).GetValue())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.SetItem(PdfNamedAction.DecodeText("", 16), new PdfString(modifyDate.ToString(PdfNamedAction.DecodeText("", 16))));
            }
        }

        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfElement)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Returns false when there is no encryption dictionary. Otherwise the trailer must have the ID
    /// entry, and its first element is used with the password in the check; a missing ID or a
    /// failed check throws PdfDocumentException. On success, the encryption dictionary is marked
    /// unchanged and the encryptor is installed in both the security object and the cross table.
    /// </summary>
    private bool LoadSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryption = CrossTable.GetEncryptionDictionary();
        if (encryption == null)
        {
            return encrypted;
        }

        if (password == null)
        {
            // An empty string lets documents that open without a password load without one.
            password = string.Empty;
        }

        PdfObject id = trailer.GetItem(PdfNamedAction.DecodeText("", 5));
        if (id == null)
        {
            throw new PdfDocumentException(PdfNamedAction.DecodeText("", 5));
        }

        PdfArray ids = id as PdfArray;
        PdfString firstId = ids.GetItem(0) as PdfString;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryption.ContainsKey(PdfNamedAction.DecodeText("", 5)))
        {
            encryptor.SetEncryptMetadata((encryption.GetItem(PdfNamedAction.DecodeText("", 5)) as PdfBoolean).GetValue());
        }
        encryptor.ReadFrom(encryption);
        if (!encryptor.CheckPassword(password, firstId))
        {
            throw new PdfDocumentException(PdfNamedAction.DecodeText("", 5));
        }

        encryption.SetChanged(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Resolves the form dictionary from the catalog, starting from an empty fields array. When the
    /// fields array turns out empty and the catalog has the second entry, the result is resolved
    /// from that entry instead.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary acroForm = PdfFileReader.Dereference(catalog.GetItem(PdfNamedAction.DecodeText("", 3))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.DecodeText("", 3)))
        {
            fields = acroForm.GetItem(PdfNamedAction.DecodeText("", 3)) as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.DecodeText("", 3)) && fields.GetCount() == 0)
        {
            acroForm = PdfFileReader.Dereference(catalog.GetItem(PdfNamedAction.DecodeText("", 3))) as PdfDictionary;
        }
        return acroForm;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary, which
    /// makes GetAttachments build fresh attachments.
    /// </summary>
    private PdfDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfFileReader.Dereference(catalog.GetItem(PdfNamedAction.DecodeText("", 13))) as PdfDictionary;
    }

    /// <summary>
    /// Page labels are written before CrossTable.Save so they are part of the output; the save
    /// context is assigned only after the save.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.SetDocument(this);
        if (pageNumbersChanged)
        {
            WritePageLabels();
        }
        CrossTable.Save(writer);
        PdfSaveContext context = new PdfSaveContext(writer);
        SetSaveContext(context);
    }

    /// <summary>
    /// Copies the whole in-memory buffer from position 0 into the writer, so the update is appended
    /// after the original bytes.
    /// </summary>
    private void CopyOriginalContent(PdfStreamWriter writer)
    {
        long length = fileStream.Length;
        byte[] data = new byte[length];
        fileStream.Position = 0L;
        fileStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole source from position 0, drops trailing zero bytes and returns a new
    /// MemoryStream holding the rest. For example, 10 bytes ending in three zeros give a 7-byte
    /// buffer. The returned stream is left positioned at its end.
    /// </summary>
    private Stream TrimStream(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream buffer = new MemoryStream();
        buffer.Write(trimmed, 0, trimmed.Length);
        return buffer;
    }
    #endregion
}
