/*
 * Opens an existing PDF from a path, a byte array or a stream and exposes its catalog-backed
 * parts: the form, bookmarks, attachments, document information and conformance level, each read
 * lazily from the catalog and cached in a field. Loading runs in a fixed order: the source stream
 * is checked, the object collection, sections and cross-table reader are attached, encryption is
 * checked with the stored password, and then the catalog, document information, header version and
 * mark info are read. Saving either rewrites the whole document through a fresh reader or copies
 * the original bytes and appends new output after them. The signature helpers find signature
 * fields by name among the form's fields and read signed byte ranges straight from the source
 * stream. Disposal releases page renderers and closes the source stream only when this class
 * opened it.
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

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set only by the two-argument stream constructor; CheckEncryption turns a null value into an
    /// empty string before testing it, so an encrypted file can still be opened without a password
    /// when the empty string is accepted.
    /// </summary>
    private string password;
    /// <summary>
    /// Source the document was parsed from. Load requires it to be readable and seekable, and
    /// ReadByteRange, ReadAt, ParseVersion, CopyOriginalBytes and SaveToFile all read it or write
    /// it again after loading.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Result of CheckEncryption during Load. Save compares it with Security.Enabled, and any
    /// difference forces a full rewrite instead of an appended update.
    /// </summary>
    private bool isEncrypted;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// True only for the path and byte-array constructors, and set after the chained constructor
    /// has run. Dispose closes the stream only when it is set, so a caller who passes their own
    /// Stream keeps ownership of it.
    /// </summary>
    private bool isFileBased;
    private bool isDisposed;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// SaveToFile calls Save into this buffer before writing to the source stream; nothing else in
    /// this class reads it.
    /// </summary>
    private MemoryStream memoryBuffer = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string title;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by SetPageNumber so that WriteDocument rebuilds the page-label tree only when labels
    /// were actually added.
    /// </summary>
    private bool pageNumbersChanged;
    /// <summary>
    /// Set to true by CheckCatalog when the catalog entry it inspects holds either of its two keys;
    /// GetIsDirty exposes it.
    /// </summary>
    private bool isDirty;
    /// <summary>
    /// Set only by the path constructors. SaveToFile writes the saved bytes back to this path only
    /// when it is non-empty, so documents built from bytes or streams are never written to disk.
    /// </summary>
    private string filePath;
    /// <summary>
    /// Cache for DetectConformanceLevel; any value other than None is returned as is without
    /// scanning the document again.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;

    internal bool GetIsDirty()
    {
        return isDirty;
    }

    internal void SetIsDirty(bool value)
    {
        isDirty = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Each call appends to the collection instead of replacing an entry, and BuildPageNumbers
    /// later reads the entries by position, one per kid of the root page tree.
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

    internal string GetTitle()
    {
        return title;
    }

    internal void SetTitle(string value)
    {
        title = value;
    }

    /// <summary>
    /// Built on first access from the catalog's attachments dictionary and cached. The result stays
    /// null when there is no such dictionary, and the lookup is tried again on every get while it
    /// is null. CreateAttachments makes a new collection when none exists.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
                if (attachmentsDictionary != null)
                {
                    attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    Catalog.ᜀ(attachments);
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are kept; any other stored value reads as RGB, and
            // SetColorSpace applies the same rule when storing.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
    }

    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
        {
            colorSpace = value;
            return;
        }
        colorSpace = PdfColorSpace.RGB;
    }

    /// <summary>
    /// Built lazily from the catalog's form dictionary and left null when the document has none.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                PdfDictionary formDictionary = GetFormDictionary();
                if (formDictionary != null)
                {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.ᜀ(form);
                    // While the static PdfPageBase.pla flag is false, each page of the document
                    // that owns the form's cross table that is a PdfPageWidget has pmn called on
                    // it. Pages of other types are skipped.
                    if (!PdfPageBase.pla)
                    {
                        for (int i = 0; i < (form.CrossTable.ᜍ() as PdfFileDocument).Pages.Count; i++)
                        {
                            PdfPageWidget page = (form.CrossTable.ᜍ() as PdfFileDocument).Pages[i] as PdfPageWidget;
                            if (page != null)
                            {
                                page.pmn();
                            }
                        }
                    }
                }
            }
            return form;
        }
    }

    /// <summary>
    /// With an outline entry in the catalog, the resolved dictionary is wrapped and ᜇ is called on
    /// the new collection. Without one, CreateBookmarks adds a new entry to the catalog, so just
    /// reading this property can change the document.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ᜆ(PdfNamedAction.b("", 5)))
                {
                    PdfDictionary outlines = PdfReader.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 5))) as PdfDictionary;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.ᜇ();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }
            return bookmarks;
        }
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// A level set through SetConformanceLevel, or one found by an earlier call, is returned
    /// without scanning.
    /// </summary>
    public override PdfConformanceLevel DetectConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
        {
            return conformanceLevel;
        }

        // The output intents are scanned first: the first intent whose subtype matches gives
        // Pdf_A1B. Otherwise Pdf_X1A2001 is chosen when the information dictionary holds a
        // matching version string. Entries that are not dictionaries are skipped.
        PdfArray outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 15)) as PdfArray;
        if (outputIntents != null)
        {
            for (int i = 0; i < outputIntents.ᜈ(); i++)
            {
                PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }
                PdfName subtype = intent.ᜈ(PdfNamedAction.b("", 15)) as PdfName;
                if (subtype.ᜅ() == PdfNamedAction.b("", 15))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.ᜅ() == PdfNamedAction.b("", 15) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 15)))
                {
                    PdfString version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfString;
                    if (version.ᜆ() == PdfNamedAction.b("", 15))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // When output intents exist but did not give Pdf_A1B, the result of that scan (possibly
        // None) is final. In every other case, including Pdf_A1B found in the intents, the XMP
        // metadata is scanned next, and Pdf_A1B survives only if the XMP confirms it.
        if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
        {
            return conformanceLevel;
        }

        string partName = PdfNamedAction.b("", 15);
        string conformanceName = PdfNamedAction.b("", 15);
        XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
        bool found = false;
        // The scan looks two levels deep under the xmpmeta element. A child matches when its part
        // and conformance attributes both carry the expected values, or when its inner XML
        // contains a marker and the matching child elements carry them. The first match ends both
        // loops.
        foreach (XmlNode node in xmpmeta.ChildNodes)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlAttribute part = child.Attributes[partName];
                XmlAttribute conformance = child.Attributes[conformanceName];
                if (part != null && conformance != null
                    && part.Value == PdfNamedAction.b("", 15)
                    && conformance.Value == PdfNamedAction.b("", 15))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
                if (child.InnerXml.Contains(PdfNamedAction.b("", 15))
                    && child[partName].InnerText == PdfNamedAction.b("", 15)
                    && child[conformanceName].InnerText == PdfNamedAction.b("", 15))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
            }
            if (found)
            {
                break;
            }
        }

        // No XMP match resets the cached level to None, even when the output intents had suggested
        // Pdf_A1B.
        if (!found)
        {
            conformanceLevel = PdfConformanceLevel.None;
        }
        return conformanceLevel;
    }

    /// <summary>
    /// The chained stream constructor trims the opened file into a MemoryStream and disposes the
    /// file stream, so the document works from memory and filePath is used only by SaveToFile.
    /// </summary>
    public PdfFileDocument(string filename)
        : this(OpenFile(filename))
    {
        isFileBased = true;
        filePath = filename;
    }

    /// <summary>
    /// Unlike the single-argument path constructor, this chain keeps the FileStream from OpenFile
    /// as the source stream without trimming it, so SaveToFile writes through it directly.
    /// </summary>
    public PdfFileDocument(string filename, string password)
        : this(OpenFile(filename), password)
    {
        isFileBased = true;
        SetTitle(password);
        filePath = filename;
    }

    /// <summary>
    /// No filePath is set here, so SaveToFile updates only the in-memory stream.
    /// </summary>
    public PdfFileDocument(byte[] data)
        : this(CreateStream(data))
    {
        isFileBased = true;
    }

    public PdfFileDocument(byte[] data, string password)
        : this(CreateStream(data), password)
    {
        SetTitle(password);
        isFileBased = true;
    }

    /// <summary>
    /// Trailing zero bytes are dropped before parsing. The stored stream is the new MemoryStream,
    /// and the caller's stream is disposed by TrimTrailingZeros.
    /// </summary>
    public PdfFileDocument(Stream input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        Stream trimmed = TrimTrailingZeros(input);
        Load(trimmed);
    }

    /// <summary>
    /// This overload loads the caller's stream directly, with no trimming and no copy.
    /// </summary>
    public PdfFileDocument(Stream input, string password)
    {
        if (input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        this.password = password;
        Load(input);
    }

    /// <summary>
    /// A finalizer pass runs Dispose(false), which skips the page renderers but still closes a
    /// stream this class opened.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Read-only files are opened for reading only. Other files are opened read-write while
    /// allowing others to read, and fall back to read-only when that open fails with an
    /// IOException, for example because the file is locked elsewhere.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
        }

        FileInfo info = new FileInfo(path);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }

        Stream fileStream;
        try
        {
            fileStream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            fileStream = info.OpenRead();
        }
        return fileStream;
    }

    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Save into memoryBuffer runs first. SaveToFile then requires a writable source stream and
    /// throws a PdfException when it cannot write.
    /// </summary>
    public void SaveToFile()
    {
        Save(memoryBuffer);
        if (!stream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 19));
        }

        using (PdfWriter writer = new PdfWriter(stream))
        {
            // In incremental mode the writer is given writer.ᜅ() and only WriteDocument output is
            // added. Otherwise it is given 0 and the whole document is saved over the stream.
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                Save(stream);
            }

            // After saving, the whole stream is copied into the file at filePath and the file is
            // cut to that length, so a shorter result leaves no old bytes at the end.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)stream.Length;
                    stream.Position = 0L;
                    byte[] buffer = new byte[length];
                    stream.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.SetLength(length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists. Otherwise it stores a new form widget in the
    /// catalog through a reference holder so it is written with the document.
    /// </summary>
    public void CreateForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 14), (IPdfPrimitive)new PdfReferenceHolder((IPdfWrapper)form));
            Catalog.ᜀ(form);
        }
    }

    /// <summary>
    /// Throws on a null or empty name, and throws an ApplicationException when the form has no
    /// fields or no signature field has that name.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 18));
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 18));
            }
        }

        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 18), signatureName));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        // Inside the try, any failure (missing entries, a bad byte range, verifier errors) becomes
        // an ArgumentException naming the signature.
        try
        {
            // The signature dictionary may be stored indirectly through a reference holder or
            // directly in the field, so both forms are handled.
            PdfDictionary signature;
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) is PdfReferenceHolder)
            {
                signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
            }

            // The byte range is looked up again as a second try when the first lookup does not
            // yield an array.
            PdfArray byteRange = signature.ᜈ(PdfNamedAction.b("", 18)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = signature.ᜈ(PdfNamedAction.b("", 18)) as PdfArray;
            }

            byte[] signedBytes = ReadByteRange(byteRange);
            // When the following signature field carries a different name, its byte range is the
            // one verified. The last field, or a lookup that lands on the same name, falls back to
            // the bytes of the named field.
            PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
            PdfDictionary nextDictionary = nextField.Dictionary;
            if (nextDictionary != null
                && nextDictionary.ᜈ(PdfNamedAction.b("", 18)) != null
                && (nextDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfString).ᜆ() != signatureName)
            {
                byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfArray;
                if (byteRange == null)
                {
                    byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfArray;
                }
                byte[] nextBytes = ReadByteRange(byteRange);
                return PdfSignatureVerifier.ᜀ(signature).ᜀ(nextBytes);
            }

            return PdfSignatureVerifier.ᜀ(signature).ᜀ(signedBytes);
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 18), signatureName));
        }
    }

    /// <summary>
    /// Linear search over the form's fields, skipping non-signature fields and fields with no name
    /// entry, that returns the first exact name match or null.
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
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 11)) == null)
            {
                continue;
            }
            if ((dictionary.ᜈ(PdfNamedAction.b("", 11)) as PdfString).ᜆ() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Example: with signature fields A, B and C, asking for B returns C (cast, so null if C is not
    /// a signature field), and asking for C returns C itself. With no name match, the result is
    /// whatever the last iteration assigned.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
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
            if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 11)) == null)
            {
                continue;
            }
            if ((dictionary.ᜈ(PdfNamedAction.b("", 11)) as PdfString).ᜆ() == signatureName)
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
    /// Same name lookup as VerifySignature, but it returns the verifier's ᜄ result for the first
    /// matching field. It returns null when no field matches, and rewraps failures as an
    /// ArgumentException.
    /// </summary>
    internal byte[] ReadSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 3));
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 3));
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 3)) == null)
            {
                continue;
            }
            if ((dictionary.ᜈ(PdfNamedAction.b("", 3)) as PdfString).ᜆ() != signatureName)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.ᜈ(PdfNamedAction.b("", 3)) is PdfReferenceHolder)
                {
                    signature = (dictionary.ᜈ(PdfNamedAction.b("", 3)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.ᜈ(PdfNamedAction.b("", 3)) as PdfDictionary;
                }
                return PdfSignatureVerifier.ᜀ(signature).ᜄ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 3), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup again. For the first matching field it returns the bytes of a string entry in
    /// the signature dictionary, and null when no field matches.
    /// </summary>
    internal byte[] ReadSignatureValue(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 3));
        }

        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null)
        {
            if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
            {
                throw new ApplicationException(PdfNamedAction.b("", 3));
            }
        }

        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 3)) == null)
            {
                continue;
            }
            if ((dictionary.ᜈ(PdfNamedAction.b("", 3)) as PdfString).ᜆ() != signatureName)
            {
                continue;
            }

            try
            {
                PdfDictionary signature;
                if (dictionary.ᜈ(PdfNamedAction.b("", 3)) is PdfReferenceHolder)
                {
                    signature = (dictionary.ᜈ(PdfNamedAction.b("", 3)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
                }
                else
                {
                    signature = dictionary.ᜈ(PdfNamedAction.b("", 3)) as PdfDictionary;
                }
                return (signature.ᜈ(PdfNamedAction.b("", 3)) as PdfString).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 3), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// The array holds (start, length) pairs; an odd trailing element is ignored because the count
    /// is halved. The first pass checks every pair before anything is allocated. Example: stream
    /// length 400 and range [0, 100, 300, 50] pass because 0+100 ≤ 400 and 300+50 ≤ 400; the total
    /// is 150, so a 150-byte buffer is filled with bytes 0–99 at offset 0 and bytes 300–349 at
    /// offset 100.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = stream.Length;
        long total = 0;
        for (int i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            int start = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
            int length = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            if (start < 0 || length < 0 || (long)start + length > streamLength)
            {
                throw new ArgumentException();
            }
            total += length;
        }
        // The sum is checked against both the stream length and int.MaxValue before the cast to
        // int used for the buffer size.
        if (total > streamLength || total > int.MaxValue)
        {
            throw new ArgumentException();
        }

        byte[] buffer = new byte[(int)total];
        int offset = 0;
        for (int i = 0; i < byteRange.ᜈ() / 2; i++)
        {
            int length = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            ReadAt(buffer, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), offset, length);
            offset += length;
        }
        return buffer;
    }

    /// <summary>
    /// Restores the stream position afterward, so reads done here do not disturb whatever else is
    /// reading the shared stream.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long current = stream.Position;
        stream.Seek(position, SeekOrigin.Begin);
        int read = stream.Read(buffer, offset, count);
        stream.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any existing collection, then calls ᜇ on the catalog and hands the new collection
    /// to the object that catalog's ᜁ returns.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces the cached collection and stores it under its catalog key through a reference
    /// holder.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 10), (IPdfPrimitive)new PdfReferenceHolder((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    public override void Save(Stream output)
    {
        using (PdfWriter writer = new PdfWriter(output))
        {
            ᜠ();
            // A full rewrite is needed when encryption was switched on or off since load, when the
            // encryptor's nbq is true on an encrypted file, when incremental update is off, or
            // when the version differs from the file header. ParseVersion(false) re-reads the
            // header without touching IncrementalUpdate.
            bool rewrite = Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.nbq())
                || !FileStructure.IncrementalUpdate
                || ParseVersion(false) != FileStructure.Version;

            if (rewrite)
            {
                // For a rewrite, the cross table is swapped for a new reader built from the old
                // one's ᜉ and ᜇ. The finally block puts the original back, so the document keeps
                // its loaded reader even when writing fails.
                PdfReader reader = CrossTable;
                base.ᜀ(new PdfReader(reader.ᜉ(), reader.ᜇ()));
                CrossTable.ᜂ((PdfDocumentBase)this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(reader);
                }
            }
            else
            {
                // Appended update: the original bytes are written unchanged first, and the new
                // objects follow them.
                CopyOriginalBytes(writer);
                WriteDocument(writer);
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to add. Each field is then added to
    /// the form together with the target page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            CreateForm();
        }

        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
    {
        PdfPageBase clonedPage = Pages.ᜀ(document, page, destinations);
        return clonedPage;
    }

    /// <summary>
    /// Usually already set by SyncDocumentInformation during Load. Otherwise it is read from the
    /// trailer's info dictionary, or falls back to the base implementation when the trailer has
    /// none.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                PdfDictionary trailer = CrossTable.ᜋ();
                PdfDictionary info = PdfReader.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 12))) as PdfDictionary;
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

    /// <summary>
    /// Unlike Form, this never returns null for lack of a form dictionary; it creates an empty form
    /// first.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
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

    /// <summary>
    /// Explicit interface path that sends using-statements to the public override, so both routes
    /// share the isDisposed guard.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((PdfDocumentBase)this).Dispose();
    }

    /// <summary>
    /// Idempotent through isDisposed. Page renderers are disposed only on an explicit Dispose,
    /// never from the finalizer. The stream is closed only when this class opened it, and the
    /// cached references are cleared in every case.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;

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
                page = null;
            }
        }

        if (isFileBased && stream != null)
        {
            stream.Close();
            stream.Dispose();
        }

        stream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections before the base close runs, then disposes, so a closed document cannot
    /// be used again.
    /// </summary>
    public override void Close(bool disposing)
    {
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    /// <summary>
    /// Shallow copy: the clone shares the stream, cross table, catalog and cached collections, so
    /// disposing either one clears or closes what both rely on.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rebuilds the page-label number tree from scratch, making the labels dictionary when missing
    /// and replacing its array on every call. The array gets one (start index, label) pair per kid
    /// of the root page tree. Example: kids with 3 and 2 pages yield [0, label0, 3, label1].
    /// pageNumbers is expected to hold an entry for each kid, and a null entry gets a default
    /// PdfPageNumber.
    /// </summary>
    internal void BuildPageNumbers()
    {
        PdfDictionary pageLabels = Catalog.ᜈ(PdfNamedAction.b("", 16)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("", 16), (IPdfPrimitive)pageLabels);
        }

        PdfArray nums = new PdfArray();
        pageLabels.ᜀ(PdfNamedAction.b("", 16), (IPdfPrimitive)nums);
        IPdfPrimitive pagesReference = Catalog.ᜈ(PdfNamedAction.b("", 16));
        PdfDictionary pagesDictionary = CrossTable.ᜄ(pagesReference) as PdfDictionary;
        PdfArray kids = pagesDictionary.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;

        int pageIndex = 0;
        for (int i = 0; i < kids.ᜈ(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            nums.ᜃ((IPdfPrimitive)new PdfNumber(pageIndex));
            PdfReferenceHolder kidReference = kids.ᜂ(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as PdfDictionary;
            PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
            // The running index grows by each kid's own page count, so the next label starts where
            // the previous kid's pages end.
            pageIndex += kidPages.ᜈ();
            nums.ᜃ(((IPdfWrapper)number).ᜀ());
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    /// <summary>
    /// The source must be readable and seekable, since later reads jump around the file.
    /// </summary>
    private void Load(Stream input)
    {
        if (!input.CanRead || !input.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
        }

        stream = input;
        PdfMainObjectCollection objects = new PdfMainObjectCollection();
        base.ᜀ(objects);
        m_sections = new PdfSectionCollection(this);
        // The reader is tied to this document and attached before CheckEncryption, which reads the
        // trailer and the encrypt dictionary through it.
        PdfReader reader = new PdfReader(input);
        reader.ᜂ((PdfDocumentBase)this);
        base.ᜀ(reader);
        // Encryption is set up before ReadCatalog, so the encryptor handed to the cross table is
        // in place before the catalog is read. SyncDocumentInformation needs both isEncrypted and
        // the catalog, so it follows them.
        isEncrypted = CheckEncryption();
        base.ᜀ(ReadCatalog());
        SyncDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// TaggedPdf is changed only when the root dictionary holds a mark-info dictionary with the
    /// checked key; otherwise the existing value stays.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 3)) as PdfDictionary;
        if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 3)))
        {
            PdfBooleanValue marked = markInfo.ᜈ(PdfNamedAction.b("", 3)) as PdfBooleanValue;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    private void ReadVersion()
    {
        FileStructure.Version = ParseVersion(true);
    }

    /// <summary>
    /// Reads the header from the start of the stream. A missing prefix on the first line, a missing
    /// second line or an unmatched line leaves the default Version1_5. Only the line mapped to
    /// Version1_2 turns off incremental update, and only when resetIncrementalUpdate is true, as it
    /// is during Load.
    /// </summary>
    private PdfVersion ParseVersion(bool resetIncrementalUpdate)
    {
        PdfVersion version = PdfVersion.Version1_5;
        PdfLineReader reader = new PdfLineReader(stream);
        reader.ᜀ(0L);
        string line = reader.ᜂ();
        if (!line.StartsWith(PdfNamedAction.b("", 14)))
        {
            return version;
        }

        line = reader.ᜂ();
        if (line == null)
        {
            return version;
        }

        if (line == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_0;
        }
        else if (line == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_1;
        }
        else if (line == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_2;
            if (resetIncrementalUpdate)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (line == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_3;
        }
        else if (line == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_4;
        }
        else if (line == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_5;
        }
        else if (line == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_6;
        }
        else if (line == PdfNamedAction.b("", 14))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    /// <summary>
    /// Wraps the root dictionary in a PdfCatalog and passes the pair to PdfObjects.ᜀ before
    /// checking it.
    /// </summary>
    private PdfCatalog ReadCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            CheckCatalog(catalogDictionary);
        }
        return catalog;
    }

    /// <summary>
    /// Looks up one catalog entry, resolving it when it is a reference. When the resolved
    /// dictionary holds either of two keys the document is marked dirty; an absent entry leaves the
    /// flag unchanged.
    /// </summary>
    private void CheckCatalog(PdfDictionary catalog)
    {
        if (!catalog.ᜆ(PdfNamedAction.b("", 14)))
        {
            return;
        }

        if (catalog.ᜈ(PdfNamedAction.b("", 14)) is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog.ᜈ(PdfNamedAction.b("", 14)) as PdfReferenceHolder;
            PdfDictionary referenced = holder.ᜅ() as PdfDictionary;
            if (referenced != null
                && (referenced.ᜆ(PdfNamedAction.b("", 14)) || referenced.ᜆ(PdfNamedAction.b("", 14))))
            {
                SetIsDirty(true);
            }
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 14)) is PdfDictionary)
        {
            PdfDictionary direct = catalog.ᜈ(PdfNamedAction.b("", 14)) as PdfDictionary;
            if (direct.ᜆ(PdfNamedAction.b("", 14)) || direct.ᜆ(PdfNamedAction.b("", 14)))
            {
                SetIsDirty(true);
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's info entry. A value that is not already a reference holder is wrapped
    /// in one first so the same resolve call handles both.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoReference = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 4));
        if (infoReference != null)
        {
            if (infoReference is PdfReferenceHolder)
            {
                info = PdfReader.ᜂ(infoReference) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(infoReference);
                info = PdfReader.ᜂ((IPdfPrimitive)holder) as PdfDictionary;
            }
        }

        // Only for encrypted files whose catalog has XMP metadata, each info entry that exists is
        // overwritten with its XMP counterpart when the XMP value is non-empty and differs from
        // the stored string.
        if (info != null && isEncrypted && Catalog.ᜉ() != null)
        {
            XmpMetadata metadata = Catalog.ᜉ();

            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfString).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfString(metadata.PDFSchema.ᜅ()));
            }

            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfString).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfString).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (info.ᜆ(PdfNamedAction.b("", 4))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfString).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfString(metadata.BasicSchema.ᜌ()));
            }

            // Creation and modification dates are compared as DateTime.ToString() text but written
            // back using a fixed format string.
            if (info.ᜆ(PdfNamedAction.b("", 4)) && metadata.BasicSchema != null)
            {
                DateTime created = metadata.BasicSchema.ᜅ();
                if (created.ToString() != string.Empty)
                {
                    DateTime createdAgain = metadata.BasicSchema.ᜅ();
                    if (createdAgain.ToString() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfString).ᜆ())
                    {
                        DateTime createdValue = metadata.BasicSchema.ᜅ();
                        info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfString(createdValue.ToString(PdfNamedAction.b("", 4))));
                    }
                }
            }

            if (info.ᜆ(PdfNamedAction.b("", 4)) && metadata.BasicSchema != null)
            {
                DateTime modified = metadata.BasicSchema.ᜋ();
                if (modified.ToString() != string.Empty)
                {
                    DateTime modifiedAgain = metadata.BasicSchema.ᜋ();
                    if (modifiedAgain.ToString() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfString).ᜆ())
                    {
                        DateTime modifiedValue = metadata.BasicSchema.ᜋ();
                        info.ᜀ(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfString(modifiedValue.ToString(PdfNamedAction.b("", 4))));
                    }
                }
            }
        }

        // The wrapper and its dictionary are passed to PdfObjects.ᜀ, so the DocumentInformation
        // getter finds the cached wrapper instead of reading the trailer again.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ((IPdfPrimitive)info, ((IPdfWrapper)documentInformation).ᜀ());
        }
    }

    /// <summary>
    /// Returns false without touching the password when there is no encrypt dictionary. An
    /// encrypted file must carry an ID array in its trailer, whose first element is passed to the
    /// encryptor along with the password.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary encryptDictionary = CrossTable.ᜇ();
        if (encryptDictionary == null)
        {
            return encrypted;
        }

        if (password == null)
        {
            password = string.Empty;
        }

        IPdfPrimitive id = trailer.ᜈ(PdfNamedAction.b("", 2));
        if (id == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 2));
        }

        PdfArray idArray = id as PdfArray;
        PdfString firstId = idArray.ᜂ(0) as PdfString;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        // The optional boolean entry is applied to the encryptor before the encrypt dictionary
        // itself.
        if (encryptDictionary.ᜆ(PdfNamedAction.b("", 2)))
        {
            encryptor.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 2)) as PdfBooleanValue).ᜃ());
        }
        encryptor.ᜁ(encryptDictionary);

        // A rejected password closes the document before the PdfDocumentException is thrown, so
        // the partly loaded object is not left open.
        if (!encryptor.ᜀ(password, firstId))
        {
            Close(true);
            throw new PdfDocumentException(PdfNamedAction.b("", 2));
        }

        // On success the encryptor is stored in a new PdfSecurity and also given to the cross
        // table.
        encryptDictionary.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.ᜀ(security);
        CrossTable.ᜀ(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary; the Form
    /// getter treats that as no form.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary formDictionary = PdfReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 6))) as PdfDictionary;
        return formDictionary;
    }

    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary attachmentsDictionary = PdfReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 17))) as PdfDictionary;
        return attachmentsDictionary;
    }

    /// <summary>
    /// The writer is tied to this document first. Page labels are rebuilt only when SetPageNumber
    /// was called, before the cross table writes its objects, and the writer context is created
    /// last.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ((PdfDocumentBase)this);
        if (pageNumbersChanged)
        {
            BuildPageNumbers();
        }
        CrossTable.ᜅ(writer);
        PdfWriterContext context = new PdfWriterContext(writer);
        base.ᜀ(context);
    }

    /// <summary>
    /// Loads the whole source into memory and writes it out unchanged, so everything WriteDocument
    /// adds afterwards follows the original file's last byte.
    /// </summary>
    private void CopyOriginalBytes(PdfWriter writer)
    {
        long length = stream.Length;
        byte[] buffer = new byte[length];
        stream.Position = 0L;
        stream.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Scans back from the end past zero bytes. Example: 10 bytes whose last two are zero give last
    /// = 7 and an 8-byte copy. The input is disposed, and the returned MemoryStream is left
    /// positioned at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream input)
    {
        byte[] data = new byte[input.Length];
        input.Position = 0L;
        input.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        input.Dispose();
        return result;
    }
}
