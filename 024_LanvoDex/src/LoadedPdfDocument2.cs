/*
 * Opens a PDF from a file path, a byte array or a stream. Init reads the cross-reference data, the
 * encryption settings, the catalog, the document information, the header version and the mark
 * info. Form, bookmarks, attachments and document information are built on first access and cached
 * in fields. Saving either rebuilds the whole file through a fresh object converter or copies the
 * source bytes and appends an incremental update. The signature helpers find signature fields in
 * the form by name, read the signed byte ranges from sourceStream and hand them to
 * PdfSignatureValidator, so sourceStream must stay open and seekable until Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;


internal class LoadedPdfDocument2 : PdfDocumentBase, IDisposable
{
    #region fields

    /// <summary>
    /// Password given to the stream-and-password constructor; CheckEncryption turns null into an
    /// empty string before testing it, so it must be set before Init runs.
    /// </summary>
    private string ownerPassword;
    /// <summary>
    /// Stream the document is read from, set by Init; signature reading, version detection,
    /// CopySource and Save all seek in it.
    /// </summary>
    private Stream sourceStream;
    /// <summary>
    /// Result of CheckEncryption during Init; Save compares it with Security.Enabled to decide
    /// whether the file must be rebuilt.
    /// </summary>
    private bool isEncryptedDocument;
    /// <summary>
    /// Cached form wrapper, filled by the Form getter or CreateForm and cleared in Dispose.
    /// </summary>
    private PdfFormWidget formWidget;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// True for the path and byte-array constructors only; Dispose closes sourceStream only when it
    /// is set.
    /// </summary>
    private bool isFromPath;
    private bool isDisposed;
    /// <summary>
    /// Set during Init when the trailer has an information entry; otherwise the DocumentInformation
    /// getter fills it on first read.
    /// </summary>
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Save() writes a full copy of the document here before it writes back to the source.
    /// </summary>
    private MemoryStream memoryBuffer = new MemoryStream();
    /// <summary>
    /// Holds only RGB, CMYK or GrayScale; the property setter maps any other value to RGB.
    /// </summary>
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Read and written only through the UserPassword property.
    /// </summary>
    private string documentTitle;
    /// <summary>
    /// Returned by the PageNumber getter; the setter adds to pageNumbers and never assigns this
    /// field.
    /// </summary>
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Labels collected by the PageNumber setter; CreateLabels reads them by the position of each
    /// kid in the page tree.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set once a page number has been added, so that WriteDocument calls CreateLabels.
    /// </summary>
    private bool hasPendingPages;
    /// <summary>
    /// Set by CheckChanges while the catalog is read.
    /// </summary>
    private bool isDirty;
    /// <summary>
    /// Set only by the path constructors; Save() copies the saved bytes back to this file when it
    /// is not empty.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Cached result of the ConformanceLevel getter; while it is None the getter checks the
    /// document again on every read.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;

    #endregion

    #region Constructors
    /// <summary>
    /// Open document from the specified file.
    /// </summary>
    /// <param name="fileName">Pdf file name.</param>
    public LoadedPdfDocument2(string fileName)
        : this(OpenInputStream(fileName))
    {
        // The chained constructor has already run Init by the time this body runs, so these fields
        // are set only after the document has been read.
        isFromPath = true;
        filePath = fileName;
    }


    /// <summary>
    /// Open document from the specified file, with password.
    /// </summary>
    /// <param name="fileName">Pdf file name.</param>
    /// <param name="password">Pdf file password.</param>
    public LoadedPdfDocument2(string fileName, string password)
        : this(OpenInputStream(fileName), password)
    {
        // Init has already checked the password through the chained stream constructor; here it is
        // also stored as UserPassword.
        isFromPath = true;
        UserPassword = password;
        filePath = fileName;
    }


    /// <summary>
    /// Create new instance of <see cref="LoadedPdfDocument2"/> class from the specified file data.
    /// </summary>
    /// <param name="fileData">Pdf file data.</param>
    public LoadedPdfDocument2(byte[] fileData)
        :this(OpenInputStream(fileData)) 
    {
        // Marked as coming from a path so that Dispose closes the in-memory stream built by Load.
        isFromPath = true;
    }


    /// <summary>
    /// Create new instance of <see cref="LoadedPdfDocument2"/> class from the specified file data using password.
    /// </summary>
    /// <param name="fileData">Pdf file data.</param>
    /// <param name="password">Pdf file password.</param>
    public LoadedPdfDocument2(byte[] fileData, string password)
        :this(OpenInputStream( fileData), password)
    {
        // Init has already run through the stream-and-password constructor, which does not call
        // Load on the array stream.
        UserPassword = password;
        isFromPath = true;
    }


    /// <summary>
    /// Create new instance of <see cref="LoadedPdfDocument2"/> class, 
    /// using specified <see cref="Stream"/> class instance.
    /// </summary>
    /// <param name="s">The stream, containing pdf bytes.</param>
    public LoadedPdfDocument2(Stream s)
    {
        if (s == null)
            throw new ArgumentNullException("s");

        // Load copies the whole stream into memory without its trailing zero bytes and disposes
        // the caller's stream, so Init works on the copy.
        Stream stream = Load(s);

        Init(stream);
    }


    /// <summary>
    /// Create new instance of <see cref="LoadedPdfDocument2"/> class, 
    /// using specified <see cref="Stream"/> class instance and password.
    /// </summary>
    /// <param name="s">The stream, containing pdf bytes.</param>
    /// <param name="password">Pdf file password.</param>
    public LoadedPdfDocument2(Stream s, string password)
    {
        if (s == null)
            throw new ArgumentNullException("s");
        if (password == null)
            throw new ArgumentNullException("password");

        // Must be set before Init, because CheckEncryption reads it while the cross table is being
        // read.
        ownerPassword = password;
        // This overload passes the caller's stream straight to Init without Load, so that stream
        // itself becomes sourceStream and must be readable and seekable.
        Init(s);
    }

    /// <summary>
    /// Calls Dispose(false), which skips the page render resources but still closes sourceStream
    /// when isFromPath is set.
    /// </summary>
    ~LoadedPdfDocument2()
    {
        Dispose(false);
    }

    #endregion

    #region properties

    internal bool IsDirty
    {
        get
        {
            return isDirty;
        }
        set
        {
            isDirty = value;
        }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            // The collection is created on the first assignment; every later assignment appends
            // another entry to it.
            if (pageNumbers == null)
                pageNumbers = new PdfPageNumberCollection();
            // Makes the next WriteDocument rebuild the page label entry in the catalog.
            hasPendingPages = true;
            pageNumbers.Add(value);
        }
    }

    internal string UserPassword
    {
        get
        {
            return documentTitle;
        }
        set
        {
            documentTitle = value;
        }
    }

    ///<summary> 
    /// Gets the collection of attachments of the document. 
    ///</summary> 
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // If the catalog has no embedded-files dictionary the field stays null, so the getter
            // looks again on each read; CreateAttachment makes an empty collection instead.
            if (this.attachments == null)
            {
                PdfDictionaryObject embeddedFiles = GetAttachmentsDictionary();
                if (embeddedFiles != null)
                {
                    this.attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                    // Registers the wrapper with the catalog so that saving writes the
                    // collection's state.
                    Catalog.SetAttachments(this.attachments);
                }
            }
            return this.attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Any stored value outside the three supported spaces reads as RGB.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
                return colorSpace;
            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                colorSpace = value;
            else
                colorSpace = PdfColorSpace.RGB;
        }
    }

    public override PdfForm Form
    {
        get
        {
            // Built once from the catalog's form dictionary; returns null when GetFormDictionary
            // finds none, and the getter then looks again on the next read.
            if (formWidget == null)
            {
                PdfDictionaryObject formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    formWidget = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(formWidget);
                    // Unless widget loading is suppressed globally, each page that is a
                    // PdfPageWidget loads its widgets once the form exists, so field widgets and
                    // page annotations are bound together.
                    if (!PdfPageBase.SuppressWidgetLoading)
                    {
                        for (int i = 0; i < (formWidget.CrossTable.GetDocument() as LoadedPdfDocument2).Pages.Count; i++)
                        {
                            PdfPageWidget page = (formWidget.CrossTable.GetDocument() as LoadedPdfDocument2).Pages[i] as PdfPageWidget;
                            if (page != null)
                                page.LoadWidgets();
                        }
                    }
                }
            }
            return formWidget;
        }
    }

    /// <summary>
    /// Gets bookmarks collection.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                // If the catalog already has the entry, its dictionary is wrapped and initialized;
                // otherwise CreateBookmark adds a new empty collection to the catalog, so reading
                // this property on a document without bookmarks changes the catalog.
                if (Catalog.ContainsKey(Pdf3DRendermode.GetString("", 5)))
                {
                    PdfDictionaryObject d = PdfObjectConverter.Dereference(Catalog.GetValue(Pdf3DRendermode.GetString("", 5))) as PdfDictionaryObject;
                    bookmarks = new PdfBookmarkCollection(d, CrossTable);
                    bookmarks.Initialize();
                }
                else
                {
                    bookmarks = CreateBookmark();
                }
            }
            return bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level found earlier is returned without checking again.
            if (conformanceLevel != PdfConformanceLevel.None)
                return conformanceLevel;

            // Scans the output intents array; the first intent dictionary whose subtype matches
            // gives Pdf_A1B, while a second subtype match together with a matching
            // document-information string gives Pdf_X1A2001; either match ends the scan.
            PdfArrayObject outputIntents = Catalog.GetValue(Pdf3DRendermode.GetString("", 4)) as PdfArrayObject;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    PdfDictionaryObject intent = outputIntents.GetItem(i) as PdfDictionaryObject;
                    // Array items that are not dictionaries are skipped.
                    if (intent == null)
                        continue;

                    PdfNameValue subtype = intent.GetValue(Pdf3DRendermode.GetString("", 4)) as PdfNameValue;
                    if (subtype.GetValue() == Pdf3DRendermode.GetString("", 4))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.GetValue() == Pdf3DRendermode.GetString("", 4)
                        && DocumentInformation.Dictionary.ContainsKey(Pdf3DRendermode.GetString("", 4)))
                    {
                        PdfStringObject value = DocumentInformation.Dictionary.GetValue(Pdf3DRendermode.GetString("", 4)) as PdfStringObject;
                        if (value.GetValue() == Pdf3DRendermode.GetString("", 4))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP check runs when there is no output intents array, or when Pdf_A1B came from
            // an output intent and must still be confirmed. If no XMP node matches, the level
            // falls back to None: an intent match with no XMP match reads as None, while a
            // Pdf_X1A2001 match skips this block and is cached.
            if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string firstName = Pdf3DRendermode.GetString("", 4);
                string secondName = Pdf3DRendermode.GetString("", 4);
                XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool confirmed = false;
                // Walks two levels below the xmpmeta element; on each node the two attributes are
                // tested first, then child elements with the same names.
                foreach (XmlNode description in xmpMeta.ChildNodes)
                {
                    foreach (XmlNode node in description.ChildNodes)
                    {
                        XmlAttribute first = node.Attributes[firstName];
                        XmlAttribute second = node.Attributes[secondName];
                        if (first != null && second != null
                            && first.Value == Pdf3DRendermode.GetString("", 4)
                            && second.Value == Pdf3DRendermode.GetString("", 4))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            confirmed = true;
                            break;
                        }
                        if (node.InnerXml.Contains(Pdf3DRendermode.GetString("", 4))
                            && node[firstName].InnerText == Pdf3DRendermode.GetString("", 4)
                            && node[secondName].InnerText == Pdf3DRendermode.GetString("", 4))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            confirmed = true;
                            break;
                        }
                    }
                    if (confirmed)
                        break;
                }
                // Without a match the level stays None, so the next read repeats the whole check.
                if (!confirmed)
                    conformanceLevel = PdfConformanceLevel.None;
            }
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Gets document information.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Used when Init found no information dictionary; if the trailer still has none, the
            // base class supplies a default.
            if (documentInformation == null)
            {
                PdfDictionaryObject trailer = CrossTable.GetTrailer();
                PdfDictionaryObject infoDictionary = PdfObjectConverter.Dereference(trailer.GetValue("Info")) as PdfDictionaryObject;
                if (infoDictionary == null)
                    documentInformation = base.DocumentInformation;
                else
                    documentInformation = new PdfDocumentInformation(infoDictionary, Catalog);
            }
            return documentInformation;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return isEncryptedDocument;
        }
    }

    #endregion

    #region static methods

    /// <summary>
    /// Open the file stream.
    /// </summary>
    /// <param name="fileName">File name.</param>
    /// <returns>File stream.</returns>
    private static Stream OpenInputStream(string fileName)
    {
        // Chosen over the byte-array overload by the path constructors before the chained stream
        // constructor runs.
        if (null == fileName)
            throw new ArgumentNullException("fileName");

        if (System.IO.File.Exists(fileName) == false)
            throw new ArgumentException("File doesn't exist", Pdf3DRendermode.GetString("", 19));

        FileInfo fi = new FileInfo(fileName);
        // A read-only file gets a read-only stream, but Load copies it into memory, and Save()
        // later writes the bytes back to filePath.
        bool isReadOnly = (fi.Attributes & FileAttributes.ReadOnly) != 0;

        if(isReadOnly)
        {
            return fi.OpenRead();
        }

        // A read-write handle that lets others only read is tried first; an IOException, for
        // example when another process holds the file, falls back to a plain read-only open.
        try
        {
            return fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            return fi.OpenRead();
        }
    }

    /// <summary>
    /// Open the file stream.
    /// </summary>
    /// <param name="fileData">File data.</param>
    /// <returns>File stream.</returns>
    private static Stream OpenInputStream(
        byte[] fileData)
    {
        if (fileData == null)
            throw new ArgumentNullException(Pdf3DRendermode.GetString("", 16));
        // MemoryStream wraps the caller's array without copying it; Load then copies its bytes
        // into a new stream.
        MemoryStream ms = new MemoryStream(fileData);
        return ms;
    }
    #endregion

    #region Save methods

    /// <summary>
    /// Save the document back to its source.
    /// </summary>
    public void Save()
    {
        // Writes the whole document into memoryBuffer first; this runs PrepareForSave and the
        // rebuild choice before the writability check below.
        Save(memoryBuffer);

        // Stream constructors may be given a read-only stream; only then does this throw.
        if (!sourceStream.CanWrite)
        {
            throw new PdfException("Please use Save(String), because the file open mode is not write");
        }

        using (PdfWriterContext writer = new PdfWriterContext(sourceStream))
        {
            // With incremental update the new objects are appended after the existing bytes;
            // otherwise the stream is rewound and the full document is written over it by
            // Save(Stream).
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                WriteDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(sourceStream);
            }

            // The path constructors read the file into a MemoryStream through Load, so edits land
            // in memory; this block copies the whole stream back to the file on disk.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    // The full length is read in a single Read call into a buffer of the same
                    // size.
                    int length = (int)sourceStream.Length;
                    sourceStream.Position = 0L;
                    byte[] data = new byte[length];
                    sourceStream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Save the document to the specified stream.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfWriterContext writer = new PdfWriterContext(stream))
        {
            // Pending changes are prepared before the rebuild test, which reads Security and
            // FileStructure.
            PrepareForSave();

            // Rebuilds when encryption was switched on or off, when the encryptor changed, when
            // incremental update is off, or when the header version differs from
            // FileStructure.Version. For example, a header read as Version1_4 with
            // FileStructure.Version set to Version1_7 forces a full rewrite.
            bool rebuild = Security.Enabled != isEncryptedDocument
                || (isEncryptedDocument && Security.Encryptor.HasChanged())
                || !FileStructure.IncrementalUpdate
                || DetectVersion(false) != FileStructure.Version;

            if (rebuild)
            {
                // A fresh converter over the same objects and encryption dictionary writes every
                // object as a new file; the finally block puts the original converter back even
                // when writing throws.
                PdfObjectConverter crossTable = CrossTable;
                base.SetCrossTable(new PdfObjectConverter(crossTable.GetObjects(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.SetCrossTable(crossTable);
                }
            }
            else
            {
                // For an incremental save the original bytes are copied first and the new update
                // is appended after them.
                CopySource(writer);
                WriteDocument(writer);
            }
        }
    }

    #endregion

    #region internal methods

    /// <summary>
    /// Does nothing when a form already exists; otherwise it builds an empty form, stores a
    /// reference to it in the catalog and registers it.
    /// </summary>
    public void CreateForm()
    {
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetItem(Pdf3DRendermode.GetString("", 19), new PdfReferenceObject((IPdfReferenceTarget)formWidget));
            Catalog.SetForm(formWidget);
        }
    }

    /// <summary>
    /// Finds the named signature field, reads the bytes covered by its byte range from sourceStream
    /// and asks a validator built from the signature dictionary to verify them. Any failure inside
    /// the try block, including a byte range that does not fit the stream, is rethrown as
    /// ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DRendermode.GetString("", 13));

        PdfFormWidget form = (PdfFormWidget)Form;
        // A form with no fields is rejected before any lookup.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DRendermode.GetString("", 13));

        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
            throw new ApplicationException(string.Format(Pdf3DRendermode.GetString("", 13), signatureName));

        PdfDictionaryObject fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionaryObject signature;
            // The signature value may be an indirect reference or a direct dictionary; both forms
            // are accepted.
            if (fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 13)) is PdfReferenceObject)
                signature = (fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 13)) as PdfReferenceObject).GetTarget() as PdfDictionaryObject;
            else
                signature = fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 13)) as PdfDictionaryObject;

            // If the first lookup does not give an array, a second lookup is tried.
            PdfArrayObject byteRange = signature.GetValue(Pdf3DRendermode.GetString("", 13)) as PdfArrayObject;
            if (byteRange == null)
                byteRange = signature.GetValue(Pdf3DRendermode.GetString("", 13)) as PdfArrayObject;

            byte[] signedData = ReadByteRange(byteRange);
            // Gives the field right after the matching one, or the matching field itself when it
            // is last in the list.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
            PdfDictionaryObject nextDictionary = nextField.Dictionary;

            // When the following field has a name that differs from signatureName, a byte range is
            // taken from that field's dictionary and this signature is verified against those
            // bytes instead of its own range.
            if (nextDictionary != null
                && nextDictionary.GetValue(Pdf3DRendermode.GetString("", 13)) != null
                && (nextDictionary.GetValue(Pdf3DRendermode.GetString("", 13)) as PdfStringObject).GetValue() != signatureName)
            {
                byteRange = nextDictionary.GetValue(Pdf3DRendermode.GetString("", 13)) as PdfArrayObject;
                if (byteRange == null)
                    byteRange = nextDictionary.GetValue(Pdf3DRendermode.GetString("", 13)) as PdfArrayObject;
                byte[] nextData = ReadByteRange(byteRange);
                return PdfSignatureValidator.Create(signature).Verify(nextData);
            }

            return PdfSignatureValidator.Create(signature).Verify(signedData);
        }
        catch
        {
            throw new ArgumentException(string.Format(Pdf3DRendermode.GetString("", 13), signatureName));
        }
    }

    /// <summary>
    /// Linear search that returns the first signature field whose name string equals signatureName,
    /// or null when none matches.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionaryObject dictionary = field.Dictionary;
            if (dictionary != null
                && dictionary.GetValue(Pdf3DRendermode.GetString("", 6)) != null
                && (dictionary.GetValue(Pdf3DRendermode.GetString("", 6)) as PdfStringObject).GetValue() == signatureName)
                return field;
        }
        return null;
    }

    /// <summary>
    /// Returns the item after the first match, cast to a signature field, which is null when that
    /// item is another kind of field. When nothing matches, it returns whatever the cast of the
    /// last item gave.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionaryObject dictionary = field.Dictionary;
            if (dictionary != null
                && dictionary.GetValue(Pdf3DRendermode.GetString("", 6)) != null
                && (dictionary.GetValue(Pdf3DRendermode.GetString("", 6)) as PdfStringObject).GetValue() == signatureName)
            {
                if (i != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                return field;
            }
        }
        return field;
    }

    /// <summary>
    /// Returns the certificate bytes the validator extracts from the first signature field with the
    /// given name, or null when no field has that name.
    /// </summary>
    internal byte[] GetSignatureBytes(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DRendermode.GetString("", 3));

        PdfFormWidget form = (PdfFormWidget)Form;
        // As in VerifySignature, an empty form is rejected before the search.
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DRendermode.GetString("", 3));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (fieldDictionary == null
                || fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 3)) == null
                || (fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 3)) as PdfStringObject).GetValue() != signatureName)
                continue;

            try
            {
                PdfDictionaryObject signature;
                if (fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 3)) is PdfReferenceObject)
                    signature = (fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 3)) as PdfReferenceObject).GetTarget() as PdfDictionaryObject;
                else
                    signature = fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 3)) as PdfDictionaryObject;
                return PdfSignatureValidator.Create(signature).GetCertificate();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DRendermode.GetString("", 3), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the raw bytes of a string entry in the signature dictionary of the first field with
    /// the given name, or null when no field has that name.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
            throw new ArgumentException(Pdf3DRendermode.GetString("", 18));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DRendermode.GetString("", 18));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (fieldDictionary == null
                || fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 18)) == null
                || (fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 18)) as PdfStringObject).GetValue() != signatureName)
                continue;

            try
            {
                PdfDictionaryObject signature;
                if (fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 18)) is PdfReferenceObject)
                    signature = (fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 18)) as PdfReferenceObject).GetTarget() as PdfDictionaryObject;
                else
                    signature = fieldDictionary.GetValue(Pdf3DRendermode.GetString("", 18)) as PdfDictionaryObject;
                return (signature.GetValue(Pdf3DRendermode.GetString("", 18)) as PdfStringObject).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DRendermode.GetString("", 18), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// The array holds start and length pairs; all pairs are checked against the stream length
    /// before any allocation, then each range is read into one buffer in order. For [0 100 200 50]
    /// on a 300-byte stream the buffer is 150 bytes: bytes 0 to 99 go to offset 0 and bytes 200 to
    /// 249 go to offset 100. An odd last element is ignored by the integer division.
    /// </summary>
    private byte[] ReadByteRange(PdfArrayObject byteRange)
    {
        long streamLength = sourceStream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumberObject).GetValue();
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumberObject).GetValue();
            // The long cast keeps start plus count from overflowing int before it is compared.
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new PdfException("Invalid signature byte range.");
            total += count;
            // A running total larger than the stream also rejects ranges that overlap or repeat.
            if (total > streamLength)
                throw new PdfException("Invalid signature byte range.");
        }

        byte[] data = new byte[(int)total];
        int offset = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int count = (byteRange.GetItem(2 * i + 1) as PdfNumberObject).GetValue();
            ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumberObject).GetValue(), offset, count);
            offset += count;
        }
        return data;
    }

    /// <summary>
    /// Reads at an absolute position and then restores the previous position, so other readers of
    /// sourceStream keep their place; the returned count may be smaller than requested.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int index, int count)
    {
        long current = sourceStream.Position;
        sourceStream.Seek(position, SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, index, count);
        sourceStream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// create new AttachmentCollection
    /// </summary>
    public PdfAttachmentCollection CreateAttachment()
    {
        // Replaces any existing collection with an empty one and links it into the catalog's names
        // dictionary, which is created first if it is missing.
        this.attachments = new PdfAttachmentCollection();
        Catalog.EnsureNames();
        Catalog.GetNames().SetEmbeddedFiles(this.attachments);
        return this.attachments;
    }

    /// <summary>
    /// create new BookmarkCollection
    /// </summary>
    public PdfBookmarkCollection CreateBookmark()
    {
        // Replaces any existing collection and stores a reference to the new one in the catalog.
        this.bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem(Pdf3DRendermode.GetString("", 4), new PdfReferenceObject((IPdfReferenceTarget)this.bookmarks));
        return this.bookmarks;
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fieldCollection)
    {
        // The form is created only when there is at least one field to add; an empty list with no
        // form changes nothing.
        if (fieldCollection.Count > 0)
        {
            if (Form == null)
                CreateForm();
        }
        for (int i = 0, count = fieldCollection.Count; i < count; i++)
        {
            PdfField field = fieldCollection[i];
            // Form returns the cached widget on each pass after the first read, so every field
            // goes into the same form.
            Form.Fields.AddField(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase sourceDocument, PdfPageBase sourcePage, List<PdfArrayObject> inheritableKeys)
    {
        PdfPageBase clonePage = this.Pages.ClonePage(sourceDocument, sourcePage, inheritableKeys);
        return clonePage;
    }

    /// <summary>
    /// Always returns a form, creating an empty one when the document has none.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            CreateForm();
        return Form;
    }
    #endregion

    /// <summary>
    /// Releases all resources used by this <see cref="LoadedPdfDocument2"/> object
    /// </summary>
    public override void Dispose()
    {
        // Suppressing finalization stops the finalizer from running Dispose(false) later.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// isDisposed is set before any work, so the nested call from Close and any repeated call
    /// return at once.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
            return;

        isDisposed = true;
        // Page render resources are released only on an explicit dispose, not from the finalizer.
        if (disposing && this.Pages.Count > 0)
        {
            for (int i = 0; i < this.Pages.Count; i++)
            {
                PdfPageBase page = this.Pages[i];
                PdfRenderResource resource = page.RenderPage;
                if (resource != null)
                    resource.Dispose();
            }
        }

        // Only streams built by the path and byte-array constructors are closed; the stream
        // constructors do not close sourceStream here.
        if (isFromPath && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }

        // After this, sourceStream is null, so saving and signature reading can no longer work on
        // this instance.
        sourceStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Closes the document and releases its resources.
    /// </summary>
    public override void Close(bool disposing)
    {
        // Clears the sections, lets the base class close, then disposes; CheckEncryption also
        // calls this when the password is wrong during construction.
        this.m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    /// <summary>
    /// Creates a Clone of this object..
    /// </summary>
    /// <returns>The new object, which is a Clone of this object.</returns>
    public override Object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares sourceStream, the catalog and the cached
        // collections, and disposing either one closes the stream for both.
        return MemberwiseClone();
    }

    #region private parts

    /// <summary>
    /// create label for a list of page number object
    /// </summary>
    internal void CreateLabels()
    {
        // Rebuilds the page label array from scratch on each call. Each kid of the page tree root
        // adds its starting page index and a label, and the index then grows by that kid's own
        // kids count. For kids holding 3 and 2 pages the array becomes 0, label 0, 3, label 1.
        PdfDictionaryObject pageLabels = Catalog.GetValue(Pdf3DRendermode.GetString("", 11)) as PdfDictionaryObject;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionaryObject();
            Catalog.SetValue(Pdf3DRendermode.GetString("", 11), pageLabels);
        }

        PdfArrayObject nums = new PdfArrayObject();
        pageLabels.SetValue(Pdf3DRendermode.GetString("", 11), nums);

        IPdfPrimitive pagesEntry = Catalog.GetValue(Pdf3DRendermode.GetString("", 11));
        PdfDictionaryObject pagesDictionary = CrossTable.GetObject(pagesEntry) as PdfDictionaryObject;
        PdfArrayObject kids = pagesDictionary.GetValue(Pdf3DRendermode.GetString("", 11)) as PdfArrayObject;

        int index = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            // A missing entry for this kid position falls back to a default page number.
            if (number == null)
                number = new PdfPageNumber();

            nums.Add(new PdfNumberObject(index));
            PdfReferenceObject kidReference = kids.GetItem(i) as PdfReferenceObject;
            PdfDictionaryObject kidDictionary = CrossTable.GetObject(kidReference) as PdfDictionaryObject;
            PdfArrayObject kidPages = kidDictionary.GetValue(Pdf3DRendermode.GetString("", 11)) as PdfArrayObject;
            index += kidPages.GetCount();
            nums.Add(((IPdfReferenceTarget)number).GetElement());
        }
    }

    private void Init(Stream stream)
    {
        // Signature reading and version detection seek back and forth in the stream, so a stream
        // that cannot read or seek is rejected here.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(Pdf3DRendermode.GetString("", 2), Pdf3DRendermode.GetString("", 2));

        sourceStream = stream;
        // The object table and cross table must exist before the encryption check, which reads the
        // trailer and the encryption dictionary through them.
        PdfCrossReferenceTable objects = new PdfCrossReferenceTable();
        base.SetPdfObjects(objects);
        m_sections = new PdfSectionCollection(this);
        PdfObjectConverter crossTable = new PdfObjectConverter(stream);
        crossTable.SetDocument(this);
        base.SetCrossTable(crossTable);
        // Encryption is set up before the catalog is read, so the encryptor is installed in the
        // cross table before catalog objects are read through it.
        isEncryptedDocument = CheckEncryption();
        base.SetCatalog(ReadCatalog());
        // Follows ReadCatalog because it reads the XMP metadata through the catalog.
        ReadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    private void ReadMarkInfo()
    {
        // Copies the boolean in the catalog's mark-info dictionary, when present, to
        // FileStructure.TaggedPdf.
        PdfDictionaryObject markInfo = CrossTable.GetRoot().GetValue(Pdf3DRendermode.GetString("", 10)) as PdfDictionaryObject;
        if (markInfo != null && markInfo.ContainsKey(Pdf3DRendermode.GetString("", 10)))
        {
            PdfBooleanObject marked = markInfo.GetValue(Pdf3DRendermode.GetString("", 10)) as PdfBooleanObject;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void ReadVersion()
    {
        // Called only from Init with updateStructure true, so a Version1_2 match there also turns
        // off incremental update.
        FileStructure.Version = DetectVersion(true);
    }

    /// <summary>
    /// Defaults to Version1_5 and reads the stream from its start. If the first line lacks the
    /// expected prefix, or there is no second line, the default is kept; otherwise the second line
    /// is compared with eight strings in turn and the first equal one picks the version. Save
    /// passes false, so its check leaves FileStructure unchanged.
    /// </summary>
    private PdfVersion DetectVersion(bool updateStructure)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfLineReader reader = new PdfLineReader(sourceStream);
        reader.SetPosition(0L);
        string line = reader.ReadLine();
        if (!line.StartsWith(Pdf3DRendermode.GetString("", 5)))
            return version;

        line = reader.ReadLine();
        if (line == null)
            return version;

        if (line == Pdf3DRendermode.GetString("", 5))
        {
            version = PdfVersion.Version1_0;
        }
        else if (line == Pdf3DRendermode.GetString("", 5))
        {
            version = PdfVersion.Version1_1;
        }
        else if (line == Pdf3DRendermode.GetString("", 5))
        {
            version = PdfVersion.Version1_2;
            // Only the Version1_2 match affects the file structure, and only when asked to.
            if (updateStructure)
                FileStructure.IncrementalUpdate = false;
        }
        else if (line == Pdf3DRendermode.GetString("", 5))
        {
            version = PdfVersion.Version1_3;
        }
        else if (line == Pdf3DRendermode.GetString("", 5))
        {
            version = PdfVersion.Version1_4;
        }
        else if (line == Pdf3DRendermode.GetString("", 5))
        {
            version = PdfVersion.Version1_5;
        }
        else if (line == Pdf3DRendermode.GetString("", 5))
        {
            version = PdfVersion.Version1_6;
        }
        else if (line == Pdf3DRendermode.GetString("", 5))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private PdfCatalogObject ReadCatalog()
    {
        // The root dictionary is wrapped as a catalog and replaced in the object table, so later
        // lookups of the root find the wrapper.
        PdfCatalogObject catalog = new PdfCatalogObject(this, CrossTable.GetRoot());
        PdfObjects.ReplaceObject(CrossTable.GetRoot(), catalog);
        CheckChanges(catalog);
        return catalog;
    }

    /// <summary>
    /// Marks the document dirty when either of two catalog entries is a dictionary, direct or
    /// referenced, holding one of the checked keys; the second check is skipped once the first has
    /// set IsDirty.
    /// </summary>
    private void CheckChanges(PdfDictionaryObject catalog)
    {
        if (catalog.ContainsKey(Pdf3DRendermode.GetString("", 7)))
        {
            PdfDictionaryObject entry;
            if (catalog.GetValue(Pdf3DRendermode.GetString("", 7)) is PdfReferenceObject)
                entry = (catalog.GetValue(Pdf3DRendermode.GetString("", 7)) as PdfReferenceObject).GetTarget() as PdfDictionaryObject;
            else
                entry = catalog.GetValue(Pdf3DRendermode.GetString("", 7)) as PdfDictionaryObject;

            if (entry != null && (entry.ContainsKey(Pdf3DRendermode.GetString("", 7)) || entry.ContainsKey(Pdf3DRendermode.GetString("", 7))))
                IsDirty = true;
        }

        if (IsDirty || !catalog.ContainsKey(Pdf3DRendermode.GetString("", 7)))
            return;

        PdfDictionaryObject other;
        if (catalog.GetValue(Pdf3DRendermode.GetString("", 7)) is PdfReferenceObject)
            other = (catalog.GetValue(Pdf3DRendermode.GetString("", 7)) as PdfReferenceObject).GetTarget() as PdfDictionaryObject;
        else
            other = catalog.GetValue(Pdf3DRendermode.GetString("", 7)) as PdfDictionaryObject;

        if (other != null && (other.ContainsKey(Pdf3DRendermode.GetString("", 7)) || other.ContainsKey(Pdf3DRendermode.GetString("", 7))))
            IsDirty = true;
    }

    private void ReadDocumentInformation()
    {
        PdfDictionaryObject info = null;
        // The trailer's entry may be a reference or a direct value; a direct value is wrapped in a
        // new reference so both go through Dereference.
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue(Pdf3DRendermode.GetString("", 10));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceObject)
                info = PdfObjectConverter.Dereference(infoEntry) as PdfDictionaryObject;
            else
                info = PdfObjectConverter.Dereference(new PdfReferenceObject(infoEntry)) as PdfDictionaryObject;
        }

        // XMP values are copied into the information dictionary only for encrypted documents that
        // carry XMP metadata. Each of the six checked entries is overwritten only when the
        // dictionary already has it and the XMP value is non-empty and different.
        if (info != null && isEncryptedDocument && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();

            if (info.ContainsKey(Pdf3DRendermode.GetString("", 10))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetValue(Pdf3DRendermode.GetString("", 10)) as PdfStringObject).GetValue())
            {
                info.SetValue(Pdf3DRendermode.GetString("", 10), new PdfStringObject(metadata.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey(Pdf3DRendermode.GetString("", 10))
                && metadata.DublinCoreSchema.GetTitle().GetValues() != null
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetValue(Pdf3DRendermode.GetString("", 10)) as PdfStringObject).GetValue())
            {
                info.SetValue(Pdf3DRendermode.GetString("", 10), new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
            }

            if (info.ContainsKey(Pdf3DRendermode.GetString("", 10))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetCreator().GetValue() != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetValue() != (info.GetValue(Pdf3DRendermode.GetString("", 10)) as PdfStringObject).GetValue())
            {
                info.SetValue(Pdf3DRendermode.GetString("", 10), new PdfStringObject(metadata.DublinCoreSchema.GetCreator().GetValue()));
            }

            if (info.ContainsKey(Pdf3DRendermode.GetString("", 10))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetValue(Pdf3DRendermode.GetString("", 10)) as PdfStringObject).GetValue())
            {
                info.SetValue(Pdf3DRendermode.GetString("", 10), new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey(Pdf3DRendermode.GetString("", 10))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(Pdf3DRendermode.GetString("", 10)) as PdfStringObject).GetValue())
            {
                // Creation and modification dates are written back as strings formatted with a
                // format string from Pdf3DRendermode.
                DateTime created = metadata.BasicSchema.GetCreateDate();
                info.SetValue(Pdf3DRendermode.GetString("", 10), new PdfStringObject(created.ToString(Pdf3DRendermode.GetString("", 10))));
            }

            if (info.ContainsKey(Pdf3DRendermode.GetString("", 10))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(Pdf3DRendermode.GetString("", 10)) as PdfStringObject).GetValue())
            {
                DateTime modified = metadata.BasicSchema.GetModifyDate();
                info.SetValue(Pdf3DRendermode.GetString("", 10), new PdfStringObject(modified.ToString(Pdf3DRendermode.GetString("", 10))));
            }
        }

        if (info != null)
        {
            // The wrapper replaces the raw dictionary in the object table, so saving writes the
            // wrapper's element in its place.
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReplaceObject(info, ((IPdfReferenceTarget)documentInformation).GetElement());
        }
    }

    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionaryObject trailer = CrossTable.GetTrailer();
        PdfDictionaryObject encryptDictionary = CrossTable.GetEncryptDictionary();
        // A document without an encryption dictionary is treated as unencrypted, and the owner
        // password is never checked.
        if (encryptDictionary == null)
            return encrypted;

        if (ownerPassword == null)
            ownerPassword = string.Empty;

        IPdfPrimitive idEntry = trailer.GetValue(Pdf3DRendermode.GetString("", 12));
        // An encrypted document must carry a trailer identifier array; its first element is passed
        // to CheckPassword.
        if (idEntry == null)
            throw new PdfDocumentException(Pdf3DRendermode.GetString("", 12));

        PdfArrayObject ids = idEntry as PdfArrayObject;
        PdfStringObject firstId = ids.GetItem(0) as PdfStringObject;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary.ContainsKey(Pdf3DRendermode.GetString("", 12)))
            encryptor.SetEncryptMetadata((encryptDictionary.GetValue(Pdf3DRendermode.GetString("", 12)) as PdfBooleanObject).GetValue());
        encryptor.ReadFrom(encryptDictionary);

        // On a wrong password the half-opened document is closed before the exception leaves the
        // constructor.
        if (!encryptor.CheckPassword(ownerPassword, firstId))
        {
            Close(true);
            throw new PdfDocumentException(Pdf3DRendermode.GetString("", 12));
        }

        // After a successful check the encryptor is installed in both the security settings and
        // the cross table, so objects read later are decrypted.
        encryptDictionary.SetEncrypted(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Takes the form dictionary from one catalog entry; when that gives no fields array entries
    /// and the catalog has a second entry, the dictionary found through the second entry is used
    /// instead.
    /// </summary>
    private PdfDictionaryObject GetFormDictionary()
    {
        PdfCatalogObject catalog = Catalog;
        PdfDictionaryObject form = PdfObjectConverter.Dereference(catalog.GetValue(Pdf3DRendermode.GetString("", 13))) as PdfDictionaryObject;
        PdfArrayObject fields = new PdfArrayObject();
        if (form != null && form.ContainsKey(Pdf3DRendermode.GetString("", 13)))
            fields = form.GetValue(Pdf3DRendermode.GetString("", 13)) as PdfArrayObject;

        if (catalog.ContainsKey(Pdf3DRendermode.GetString("", 13)) && fields.GetCount() == 0)
            form = PdfObjectConverter.Dereference(catalog.GetValue(Pdf3DRendermode.GetString("", 13))) as PdfDictionaryObject;
        return form;
    }

    private PdfDictionaryObject GetAttachmentsDictionary()
    {
        PdfCatalogObject catalog = Catalog;
        // Returns null when the catalog entry is missing or is not a dictionary, which leaves
        // Attachments null.
        PdfDictionaryObject embeddedFiles = PdfObjectConverter.Dereference(catalog.GetValue(Pdf3DRendermode.GetString("", 7))) as PdfDictionaryObject;
        return embeddedFiles;
    }

    private void WriteDocument(PdfWriterContext writer)
    {
        // Page labels are rebuilt before the cross table is saved so that the new catalog entry is
        // written with the other objects.
        writer.SetDocument(this);
        if (hasPendingPages)
            CreateLabels();
        CrossTable.Save(writer);
        // A trailer built from the writer is stored on the base document once every object has
        // been written.
        PdfTrailerObject trailer = new PdfTrailerObject(writer);
        base.SetTrailer(trailer);
    }

    private void CopySource(PdfWriterContext writer)
    {
        // Copies the whole source into memory and writes it unchanged ahead of an incremental
        // update.
        long length = sourceStream.Length;
        byte[] data = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(data, 0, (int)length);
        writer.Write(data);
    }

    /// <summary>
    /// Reads the whole stream from its start, drops trailing zero bytes and returns a new
    /// MemoryStream with the rest; the input stream is disposed. For a 10-byte input ending in two
    /// zero bytes, last moves from 9 to 7 and 8 bytes are kept.
    /// </summary>
    private Stream Load(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0)
            last--;

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        return result;
    }
    #endregion
}
