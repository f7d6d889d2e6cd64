/*
 * Opens an existing PDF from a file path, byte array or stream. It copies the input into an
 * in-memory stream with trailing zero bytes removed, then parses the cross-reference table,
 * authenticates security, wraps the catalog and reads the version and tagging flag. The form,
 * attachments, bookmarks, viewer preferences and conformance level are built from catalog entries
 * on first access and cached in fields. Saving either copies the original bytes and appends the
 * changes, or writes through a temporary resolver over the same stream and then restores the
 * previous one. Signature helpers find signature fields in the form and check signed byte ranges
 * against the loaded bytes.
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
    /// Handed to Security.Authenticate by reference during Load, so authentication may change the
    /// value held here.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// The trimmed in-memory copy made by TrimStream, not the caller's stream. Signature checks,
    /// version detection and incremental saves all read from it.
    /// </summary>
    private Stream source;
    private bool isEncrypted;
    private PdfFormWidget formWidget;
    /// <summary>
    /// Makes sure the scan of page annotations in CollectFields runs at most once, even when it
    /// finds no fields and formWidget stays null.
    /// </summary>
    private bool fieldsCollected;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// When true, Dispose closes and disposes source.
    /// </summary>
    private bool ownsStream;
    private bool isDisposed;
    /// <summary>
    /// Receives the full rewrite when CommitToFile cannot save incrementally. Dispose closes it and
    /// sets it to null.
    /// </summary>
    private MemoryStream buffer = new MemoryStream();
    private PdfColorSpace colorSpace;
    private PdfAttachmentCollection attachments;
    private string password;
    private PdfPageNumber pageNumber;
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// Set by each PageNumber assignment. While true, every WriteDocument call rebuilds the
    /// page-label tree from pageNumbers.
    /// </summary>
    private bool pageNumbersDirty;
    private bool isModified;
    private string filePath;
    private PdfConformanceLevel conformanceLevel;
    private bool isSaved;
    private bool needsFormRebuild;
    private PdfViewerPreferences viewerPreferences;

    internal bool IsModified
    {
        get { return isModified; }
        set { isModified = value; }
    }

    public override PdfPageNumber PageNumber
    {
        get { return pageNumber; }
        // Each assignment appends to pageNumbers rather than replacing a value. The i-th value
        // assigned is paired with the i-th kid of the pages root when RebuildPageLabels runs.
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbersDirty = true;
            pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get { return password; }
        set { password = value; }
    }

    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // The collection is built once. It wraps the existing catalog dictionary when there is
            // one; otherwise InitializeAttachments creates an empty collection and registers it
            // under the catalog's names.
            if (attachments == null)
            {
                ITiffTagSink dictionary = GetAttachmentsDictionary();
                if (dictionary == null)
                {
                    InitializeAttachments();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.Attach(attachments);
                }
            }
            return attachments;
        }
    }

    public override PdfColorSpace ColorSpace
    {
        get
        {
            // Only RGB, CMYK and GrayScale are reported. Any other stored value reads back as RGB.
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }
        set
        {
            // The setter coerces the same way: assigning any other color space stores RGB.
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                colorSpace = value;
            }
            else
            {
                colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    public bool NeedsFormRebuild
    {
        get { return needsFormRebuild; }
        set { needsFormRebuild = value; }
    }

    public override PdfForm Form
    {
        get
        {
            // After the first successful build the cached widget is returned directly, so the
            // appearance flag below is read only on that first build.
            if (formWidget != null)
            {
                return formWidget;
            }
            // GetPagesRoot returns null when the catalog has no usable form dictionary. Null leads
            // to one of the fallbacks below.
            ITiffTagSink formDictionary = GetPagesRoot();
            if (formDictionary != null)
            {
                formWidget = new PdfFormWidget(formDictionary, CrossTable);
                Catalog.Attach(formWidget);
            }
            else if (NeedsFormRebuild)
            {
                formWidget = new PdfFormWidget(CrossTable);
                Catalog.SetItem(PdfNamedAction.ResolveString("", 1), new PdfReferenceHolder((IPdfElement)formWidget));
                Catalog.Attach(formWidget);
            }
            // Last resort: scan page annotations for fields. The guard flag keeps a document
            // without fields from being rescanned on every get.
            if (formWidget == null && !fieldsCollected)
            {
                fieldsCollected = true;
                CollectFields();
            }
            // A form built by CollectFields or by the rebuild path has no source dictionary to
            // read the appearance flag from, so it is returned as is.
            if (formDictionary == null || formWidget == null)
            {
                return formWidget;
            }
            // The flag is copied only when the entry exists and holds a boolean. A missing or
            // non-boolean entry sets it to false.
            if (formDictionary.ContainsKey(PdfNamedAction.ResolveString("", 1)) && formDictionary.GetValue(PdfNamedAction.ResolveString("", 1)) is PdfBoolean)
            {
                formWidget.SetNeedAppearances((formDictionary.GetValue(PdfNamedAction.ResolveString("", 1)) as PdfBoolean).GetValue());
            }
            else
            {
                formWidget.SetNeedAppearances(false);
            }
            return formWidget;
        }
    }

    private void CollectFields()
    {
        // The scratch form is used only to turn annotation dictionaries into PdfField objects.
        // Fields are added to formWidget, never to the scratch form.
        PdfFormWidget scratchForm = new PdfFormWidget(CrossTable);
        if (PdfPageBase.IsFieldLoadingDisabled)
        {
            return;
        }
        // Only pages loaded as PdfPageWidget are scanned. Other page types are skipped.
        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (ITiffTagSink annotation in page.TerminalAnnotation)
            {
                PdfField field = scratchForm.FieldsWidget.CreateField(annotation);
                if (field == null)
                {
                    continue;
                }
                // The real form is created lazily, when the first annotation yields a field. A
                // document whose annotations produce no fields keeps formWidget null.
                if (formWidget == null)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.Attach(formWidget);
                }
                formWidget.TerminalFields.Add(annotation);
                formWidget.FieldsWidget.AddField(field);
            }
        }
    }

    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            // When the catalog has the entry, it is dereferenced and wrapped, and Initialize is
            // called to load the tree. Otherwise an empty collection is created and registered in
            // the catalog.
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey(PdfNamedAction.ResolveString("", 16)))
                {
                    ITiffTagSink outlines = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.ResolveString("", 16))) as ITiffTagSink;
                    bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarks.Initialize();
                }
                else
                {
                    bookmarks = InitializeBookmarks();
                }
            }
            return bookmarks;
        }
    }

    internal PdfViewerPreferences ViewerPreferences
    {
        get
        {
            if (viewerPreferences == null)
            {
                viewerPreferences = new PdfViewerPreferences(this);
            }
            return viewerPreferences;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A level other than None is cached and returned. None is not cached, so each get
            // repeats the search below.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }
            IPdfPrimitive intentsValue = Catalog.GetValue(PdfNamedAction.ResolveString("", 14));
            if (intentsValue is PdfReferenceHolder)
            {
                intentsValue = (intentsValue as PdfReferenceHolder).GetObject();
            }
            // The catalog entry may be a direct array or a reference to one. Each item may also be
            // a dictionary or a reference, and items that resolve to neither are skipped.
            PdfArray intents = intentsValue as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.GetCount(); i++)
                {
                    ITiffTagSink intent = intents.GetItem(i) as ITiffTagSink;
                    if (intent == null && intents.GetItem(i) is PdfReferenceHolder)
                    {
                        intent = (intents.GetItem(i) as PdfReferenceHolder).GetObject() as ITiffTagSink;
                    }
                    if (intent == null)
                    {
                        continue;
                    }
                    PdfName subtype = intent.GetValue(PdfNamedAction.ResolveString("", 14)) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.ResolveString("", 14))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The X-1a level is chosen only when the subtype matches and the document
                    // information dictionary holds a version string equal to the expected value.
                    if (subtype.GetValue() == PdfNamedAction.ResolveString("", 14) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.ResolveString("", 14)))
                    {
                        PdfString version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.ResolveString("", 14)) as PdfString;
                        if (version.GetValue() == PdfNamedAction.ResolveString("", 14))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The non-short-circuit OR evaluates both operands. The XMP search runs when there is
            // no intents array, or when the intents step chose A1B.
            if (intents == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = PdfNamedAction.ResolveString("", 14);
                string conformanceName = PdfNamedAction.ResolveString("", 14);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Walks two levels below the xmpmeta element. Each child is matched first on its
                // attributes, then on its child elements, and the first match ends both loops.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        XmlAttribute partAttribute = child.Attributes[partName];
                        XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                        if (partAttribute != null && conformanceAttribute != null
                            && partAttribute.Value == PdfNamedAction.ResolveString("", 14)
                            && conformanceAttribute.Value == PdfNamedAction.ResolveString("", 14))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (!child.InnerXml.Contains(PdfNamedAction.ResolveString("", 14)))
                        {
                            continue;
                        }
                        if (child[partName] != null && child[partName].InnerText == PdfNamedAction.ResolveString("", 14)
                            && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.ResolveString("", 14))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (child[partName] != null && child[partName].InnerText == PdfNamedAction.ResolveString("", 14)
                            && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.ResolveString("", 14))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                        if (child[partName] != null && child[partName].InnerText == PdfNamedAction.ResolveString("", 14)
                            && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.ResolveString("", 14))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A2A;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                // When nothing matches, the level becomes None, even if the intents step had set
                // A1B.
                if (!found)
                {
                    conformanceLevel = PdfConformanceLevel.None;
                }
            }
            return conformanceLevel;
        }
        set
        {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Chains to the internal constructor with closeSource true, so the opened file stream is
    /// disposed once its bytes have been copied.
    /// </summary>
    public PdfFileDocument(string filename) : this(OpenFile(filename), true)
    {
        ownsStream = true;
        filePath = filename;
    }

    /// <summary>
    /// Chains to the public (Stream, string) constructor, which rejects a null password.
    /// </summary>
    public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        ownsStream = true;
        Password = password;
        filePath = filename;
    }

    public PdfFileDocument(byte[] file) : this(CreateStream(file), true)
    {
        ownsStream = true;
    }

    public PdfFileDocument(byte[] file, string password) : this(CreateStream(file), password)
    {
        Password = password;
        ownsStream = true;
    }

    /// <summary>
    /// The caller's stream is copied by TrimStream before it is optionally disposed. Load therefore
    /// works only on the copy.
    /// </summary>
    internal PdfFileDocument(Stream file, bool closeSource)
    {
        if (file == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 15));
        }
        Stream data = TrimStream(file);
        if (closeSource)
        {
            file.Dispose();
        }
        Load(data);
    }

    internal PdfFileDocument(Stream file, string password, bool closeSource)
    {
        if (file == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 5));
        }
        Stream data = TrimStream(file);
        if (closeSource)
        {
            file.Dispose();
        }
        userPassword = password;
        Load(data);
    }

    /// <summary>
    /// The caller's stream is not disposed. Setting ownsStream afterwards means Dispose closes the
    /// internal copy held in source.
    /// </summary>
    public PdfFileDocument(Stream file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 4));
        }
        Stream data = TrimStream(file);
        Load(data);
        ownsStream = true;
    }

    /// <summary>
    /// Both arguments are checked for null before anything is read.
    /// </summary>
    public PdfFileDocument(Stream file, string password)
    {
        if (file == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 1));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 1));
        }
        userPassword = password;
        Stream data = TrimStream(file);
        Load(data);
    }

    /// <summary>
    /// Finalizer path: page renderers are skipped, but an owned source and the buffer are still
    /// closed.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    private static Stream OpenFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 18));
        }
        if (!File.Exists(filename))
        {
            throw new ArgumentException(PdfNamedAction.ResolveString("", 18), PdfNamedAction.ResolveString("", 18));
        }
        FileInfo info = new FileInfo(filename);
        // A file marked read-only is opened with OpenRead directly.
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }
        Stream stream;
        try
        {
            // Opens for reading while letting others read. An IOException here, such as a sharing
            // conflict, causes a retry with OpenRead.
            stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }
        return stream;
    }

    private static Stream CreateStream(byte[] file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 3));
        }
        return new MemoryStream(file);
    }

    public void CommitToFile()
    {
        // Rewinds first so the writable check and the write both start from the beginning of the
        // in-memory copy.
        source.Position = 0L;
        if (!source.CanWrite)
        {
            throw new PdfException(PdfNamedAction.ResolveString("", 7));
        }
        using (PdfStreamWriter writer = new PdfStreamWriter(source))
        {
            // Same conditions as the incremental path in Save: the encryption state matches how
            // the file was loaded, the encryptor is unchanged when encrypted, and incremental
            // update is enabled.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && source.CanWrite)
            {
                writer.SetPosition(0L);
                Save(source);
                return;
            }
            // Otherwise the document is saved into buffer. When a file path is known, the file is
            // opened for writing, without truncation, and the bytes of source are written from its
            // start.
            Save(buffer);
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)source.Length;
                    source.Position = 0L;
                    byte[] data = new byte[length];
                    source.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }
    }

    public void EnsureFormWidget()
    {
        // Creates and registers an empty form only when none is cached. It does not check the
        // catalog for an existing form dictionary.
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetItem(PdfNamedAction.ResolveString("", 18), new PdfReferenceHolder((IPdfElement)formWidget));
            Catalog.Attach(formWidget);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.ResolveString("", 1));
        }
        // Reading Form may build the form and scan page annotations. A form that exists but has no
        // fields raises ApplicationException.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.ResolveString("", 1));
        }
        PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.ResolveString("", 1), signatureName));
        }
        ITiffTagSink fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            ITiffTagSink signatureDictionary;
            // The signature value may be stored directly or behind a reference. A missing or
            // non-dictionary value makes the result false rather than an exception.
            if (fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 1)) is PdfReferenceHolder)
            {
                signatureDictionary = (fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 1)) as PdfReferenceHolder).GetObject() as ITiffTagSink;
            }
            else
            {
                signatureDictionary = fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 1)) as ITiffTagSink;
            }
            if (signatureDictionary == null)
            {
                result = false;
            }
            else
            {
                PdfArray byteRange = signatureDictionary.GetValue(PdfNamedAction.ResolveString("", 1)) as PdfArray;
                byte[] signedBytes = GetSignedBytes(byteRange);
                // A cryptographically valid signature still fails if the byte ranges do not reach
                // the end of the loaded data. For example, ranges [0, 840, 960, 240] cover 960 +
                // 240 = 1200 bytes, so the check passes only when source.Length is 1200; a
                // 1500-byte file, such as one with a later incremental update, gives false.
                bool valid = PdfSignatureVerifier.FromDictionary(signatureDictionary).Verify(signedBytes);
                if (valid)
                {
                    int coveredLength = 0;
                    if (byteRange.GetCount() >= 2)
                    {
                        int lastOffset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                        int lastLength = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                        coveredLength = lastOffset + lastLength;
                    }
                    if (source.Length != coveredLength)
                    {
                        valid = false;
                    }
                }
                result = valid;
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.ResolveString("", 1), signatureName));
        }
        return result;
    }

    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        // Fields are searched in form order and the first match wins. A field matches by its
        // parsed Signature name first, then by a string entry in its dictionary.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            ITiffTagSink fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (fieldDictionary != null
                && fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 9)) != null
                && (fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 9)) as PdfString).GetValue() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    internal bool HasSignatures()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.ResolveString("", 10));
        }
        // Returns true at the first signature field whose referenced array holds a dictionary with
        // the expected string value.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            ITiffTagSink fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.ResolveString("", 10)))
            {
                continue;
            }
            PdfArray references = PdfObjectResolver.Dereference(fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 10))) as PdfArray;
            foreach (ITiffTagSink reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.ResolveString("", 10))
                    && (PdfObjectResolver.Dereference(reference.GetValue(PdfNamedAction.ResolveString("", 10))) as PdfString).GetValue() == PdfNamedAction.ResolveString("", 10))
                {
                    return true;
                }
            }
        }
        // If no field qualifies, the result depends only on whether the dictionary behind the
        // catalog entry contains the key.
        ITiffTagSink permissions = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.ResolveString("", 10))) as ITiffTagSink;
        if (permissions == null || !permissions.ContainsKey(PdfNamedAction.ResolveString("", 10)))
        {
            return false;
        }
        return true;
    }

    internal void RemoveSignatureField()
    {
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.ResolveString("", 3));
        }
        // Uses the same test as HasSignatures and removes each qualifying field from the form's
        // field list.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            ITiffTagSink fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.ResolveString("", 3)))
            {
                continue;
            }
            PdfArray references = PdfObjectResolver.Dereference(fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 3))) as PdfArray;
            foreach (ITiffTagSink reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.ResolveString("", 3))
                    && (PdfObjectResolver.Dereference(reference.GetValue(PdfNamedAction.ResolveString("", 3))) as PdfString).GetValue() == PdfNamedAction.ResolveString("", 3))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }
        // The key is then deleted from the catalog dictionary, if present, so HasSignatures no
        // longer reports true through that route.
        ITiffTagSink permissions = PdfObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.ResolveString("", 3))) as ITiffTagSink;
        if (permissions != null && permissions.ContainsKey(PdfNamedAction.ResolveString("", 3)))
        {
            permissions.Remove(PdfNamedAction.ResolveString("", 3));
        }
    }

    internal byte[] GetSignatureContents(string signatureName)
    {
        // Null is returned when no signature dictionary is found, when the entry holds PdfNull, or
        // when reading the contents throws.
        byte[] contents = null;
        ITiffTagSink signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        try
        {
            IPdfPrimitive value = signature.GetValue(PdfNamedAction.ResolveString("", 0));
            if (value is PdfNull)
            {
                contents = null;
            }
            else
            {
                contents = PdfSignatureVerifier.FromDictionary(signature).GetContents();
            }
        }
        catch
        {
            return null;
        }
        return contents;
    }

    internal byte[] GetSignatureData(string signatureName)
    {
        ITiffTagSink signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }
        byte[] data;
        try
        {
            // Unlike GetSignatureContents, a missing or non-string entry is rethrown as
            // ArgumentException instead of returning null.
            data = (signature.GetValue(PdfNamedAction.ResolveString("", 12)) as PdfString).GetBytes();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.ResolveString("", 12), signatureName));
        }
        return data;
    }

    internal ITiffTagSink FindSignatureDictionary(string signatureName)
    {
        // Applies the same argument and empty-form checks as VerifySignature. Null is returned
        // when no signature field's string entry equals the name.
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.ResolveString("", 2));
        }
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.ResolveString("", 2));
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            ITiffTagSink fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 2)) == null)
            {
                continue;
            }
            if ((fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 2)) as PdfString).GetValue() != signatureName)
            {
                continue;
            }
            // The value may be a reference, which is resolved, or a direct dictionary.
            if (fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 2)) is PdfReferenceHolder)
            {
                return (fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 2)) as PdfReferenceHolder).GetObject() as ITiffTagSink;
            }
            return fieldDictionary.GetValue(PdfNamedAction.ResolveString("", 2)) as ITiffTagSink;
        }
        return null;
    }

    private byte[] GetSignedBytes(PdfArray byteRange)
    {
        long total = 0;
        // The array is read as (start, length) pairs, and an odd trailing element is ignored.
        // Every pair is validated before anything is allocated: negative values, a range past the
        // end of source, or a total longer than source throw ArgumentException.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
            int length = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            if (start < 0 || length < 0 || (long)start + length > source.Length)
            {
                throw new ArgumentException();
            }
            total += length;
        }
        if (total > source.Length)
        {
            throw new ArgumentException();
        }
        byte[] data = new byte[total];
        int offset = 0;
        // Ranges are copied back to back. For example, [0, 100, 300, 50] yields 150 bytes: source
        // bytes 0 to 99, followed by bytes 300 to 349 at offset 100.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int length = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            ReadSource(data, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, length);
            offset += length;
        }
        return data;
    }

    private int ReadSource(byte[] data, int position, int offset, int count)
    {
        // The previous position is restored so that other readers of the shared source stream are
        // not disturbed by the seek.
        long previous = source.Position;
        source.Seek(position, SeekOrigin.Begin);
        int read = source.Read(data, offset, count);
        source.Seek(previous, SeekOrigin.Begin);
        return read;
    }

    public PdfAttachmentCollection InitializeAttachments()
    {
        // Creates the catalog names dictionary before registering the collection as its embedded
        // files.
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    public PdfBookmarkCollection InitializeBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem(PdfNamedAction.ResolveString("", 3), new PdfReferenceHolder((IPdfElement)bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            BeginSave();
            // The incremental path also requires the current header version to match
            // FileStructure.Version. It copies the original bytes first, then appends the changes.
            // GetVersion(false) leaves IncrementalUpdate untouched.
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.IsChanged())
                && FileStructure.IncrementalUpdate
                && GetVersion(false) == FileStructure.Version)
            {
                CopySource(writer);
                isSaved = true;
                WriteDocument(writer);
                return;
            }
            // Full rewrite: a fresh resolver over the same stream is swapped in. Trailer entries
            // whose lower-cased key equals one specific name are carried over into the new
            // trailer.
            PdfObjectResolver crossTable = CrossTable;
            base.SetCrossTable(new PdfObjectResolver(crossTable.GetStream(), crossTable.GetDocument()));
            CrossTable.SetDocument(this);
            if (crossTable.GetTrailer() != null)
            {
                foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in crossTable.GetTrailer().GetItems())
                {
                    if (entry.Key != null && entry.Key.GetValue().ToLower() == PdfNamedAction.ResolveString("", 8))
                    {
                        CrossTable.GetTrailer().GetItems().Add(entry.Key, entry.Value);
                    }
                }
            }
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                // The original cross table is restored even when writing throws, so the document
                // remains usable after a failed save.
                base.SetCrossTable(crossTable);
            }
        }
    }

    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created only when there are fields to add. Each field is then added together
        // with its page.
        if (fields.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> fieldArrays)
    {
        // Delegates to the page collection, passing along the arrays that collect field references
        // for the clone.
        PdfPageBase clone = Pages.ClonePage(document, page, fieldArrays);
        return clone;
    }

    public override PdfDocumentInformation DocumentInformation
    {
        get { return base.DocumentInformation; }
    }

    internal override PdfForm GetForm()
    {
        // Unlike Form, this never returns null: when Form yields nothing, an empty registered form
        // is created.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureFormWidget();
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

    private void Dispose(bool disposing)
    {
        // Repeated calls do nothing. The flag is set before any cleanup, so a throw part-way does
        // not cause a second attempt.
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        // Page renderers are disposed only on an explicit Dispose, never from the finalizer.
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
        if (ownsStream && source != null)
        {
            source.Close();
            source.Dispose();
        }
        // The buffer is closed on both paths and set to null, so it cannot be used afterwards.
        if (buffer != null)
        {
            buffer.Close();
            buffer = null;
        }
        source = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool dispose)
    {
        // The sections are cleared before the base close. Dispose then releases the streams and
        // suppresses finalization.
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    public override object Clone()
    {
        // MemberwiseClone is shallow. The clone shares source, buffer, the cross table and every
        // cached collection with this instance.
        return MemberwiseClone();
    }

    /// <summary>
    /// Called only while pageNumbersDirty is set, so pageNumbers exists. It rebuilds the label
    /// array from scratch on every call.
    /// </summary>
    internal void RebuildPageLabels()
    {
        ITiffTagSink labels = Catalog.GetValue(PdfNamedAction.ResolveString("", 6)) as ITiffTagSink;
        if (labels == null)
        {
            labels = new ITiffTagSink();
            Catalog.SetValue(PdfNamedAction.ResolveString("", 6), labels);
        }
        PdfArray numbers = new PdfArray();
        labels.SetValue(PdfNamedAction.ResolveString("", 6), numbers);
        IPdfPrimitive pagesReference = Catalog.GetValue(PdfNamedAction.ResolveString("", 6));
        ITiffTagSink pagesDictionary = CrossTable.GetObject(pagesReference) as ITiffTagSink;
        PdfArray kids = pagesDictionary.GetValue(PdfNamedAction.ResolveString("", 6)) as PdfArray;
        // Each kid adds a pair: the index of its first page, then its label. For example, kids
        // with 3 and 5 pages give [0, label0, 3, label1]. A null entry gets a default
        // PdfPageNumber.
        int startPage = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
            {
                number = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(startPage));
            PdfReferenceHolder kidReference = kids.GetItem(i) as PdfReferenceHolder;
            ITiffTagSink kid = CrossTable.GetObject(kidReference) as ITiffTagSink;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.ResolveString("", 6)) as PdfArray;
            startPage += kidPages.GetCount();
            numbers.Add(((IPdfElement)number).GetElement());
        }
    }

    internal override bool IsEncrypted
    {
        get { return isEncrypted; }
    }

    private void Load(Stream stream)
    {
        // This check sees the trimmed MemoryStream returned by TrimStream, not the caller's
        // stream.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.ResolveString("", 18), PdfNamedAction.ResolveString("", 18));
        }
        source = stream;
        PdfFileWriter fileWriter = new PdfFileWriter();
        base.SetFileWriter(fileWriter);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver resolver = new PdfObjectResolver(stream, this);
        // When the resolver could not load the cross-reference table itself, the table is rebuilt
        // by parsing the stream and then loaded into the resolver.
        if (!resolver.GetCrossReferenceTable().IsLoaded)
        {
            PdfCrossReferenceParser parser = new PdfCrossReferenceParser(stream, resolver.GetCrossReferenceTable());
            Dictionary<long, XrefEntry> entries = parser.Parse();
            resolver.GetCrossReferenceTable().Load(entries, resolver);
        }
        // Order matters: the cross table must be set before CreateCatalog reads the document
        // catalog from it, and the catalog must exist before LoadVersion compares the header with
        // the catalog's version entry.
        base.SetCrossTable(resolver);
        isEncrypted = Security.Authenticate(ref userPassword);
        base.SetCatalog(CreateCatalog());
        LoadVersion();
        LoadMarkInfo();
        if (Catalog.ContainsKey(PdfNamedAction.ResolveString("", 18)))
        {
            IPdfPrimitive needAppearances = Catalog.GetValue(PdfNamedAction.ResolveString("", 18));
            if (needAppearances is PdfBoolean && (needAppearances as PdfBoolean).GetValue())
            {
                OnNeedAppearances();
            }
        }
    }

    private void OnNeedAppearances()
    {
    }

    private void LoadMarkInfo()
    {
        // The tagged flag is set only when the entry is a dictionary that contains the key.
        // Otherwise FileStructure.TaggedPdf keeps its prior value.
        ITiffTagSink markInfo = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.ResolveString("", 9)) as ITiffTagSink;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.ResolveString("", 9)))
        {
            PdfBoolean marked = markInfo.GetValue(PdfNamedAction.ResolveString("", 9)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void LoadVersion()
    {
        // LoadFile is true only for the duration of this GetVersion(true) call.
        FileStructure.LoadFile = true;
        FileStructure.Version = GetVersion(true);
        FileStructure.LoadFile = false;
    }

    private PdfVersion GetVersion(bool loading)
    {
        // Version 1.5 is the default when the header lacks the expected prefix, has no second
        // token, or matches none of the known values.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(source);
        reader.SetPosition(0L);
        string header = reader.GetNextToken();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.ResolveString("", 6)))
        {
            IPdfPrimitive value = Catalog.GetValue(PdfNamedAction.ResolveString("", 6));
            if (value is PdfReferenceHolder)
            {
                value = (value as PdfReferenceHolder).GetObject();
            }
            catalogVersion = PdfNamedAction.ResolveString("", 6) + (value as PdfName).GetValue();
        }
        if (!header.StartsWith(PdfNamedAction.ResolveString("", 6)))
        {
            return version;
        }
        header = reader.GetNextToken();
        if (header == null)
        {
            return version;
        }
        // When the catalog names a version that sorts after the header token under string.Compare,
        // the catalog version is used instead.
        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }
        if (header == PdfNamedAction.ResolveString("", 6))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.ResolveString("", 6))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.ResolveString("", 6))
        {
            version = PdfVersion.Version1_2;
            // Only during loading, a 1.2 file turns off incremental update, which sends later
            // saves down the full-rewrite path.
            if (loading)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.ResolveString("", 6))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.ResolveString("", 6))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.ResolveString("", 6))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.ResolveString("", 6))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.ResolveString("", 6))
        {
            version = PdfVersion.Version1_7;
        }
        return version;
    }

    private PdfCatalog CreateCatalog()
    {
        // The raw catalog dictionary is replaced by the wrapper through PdfObjects.ReplaceObject.
        // CheckCatalogChanges may then set IsModified.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.ReplaceObject(CrossTable.GetDocumentCatalog(), catalog);
        CheckCatalogChanges(catalog);
        return catalog;
    }

    private void CheckCatalogChanges(ITiffTagSink catalog)
    {
        // The entry may be a reference to a dictionary or a direct dictionary. Either form can
        // mark the document modified.
        if (catalog.ContainsKey(PdfNamedAction.ResolveString("", 14)))
        {
            if (catalog.GetValue(PdfNamedAction.ResolveString("", 14)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.GetValue(PdfNamedAction.ResolveString("", 14)) as PdfReferenceHolder;
                ITiffTagSink dictionary = holder.GetObject() as ITiffTagSink;
                if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.ResolveString("", 14)))
                {
                    IsModified = true;
                }
            }
            else if (catalog.GetValue(PdfNamedAction.ResolveString("", 14)) is ITiffTagSink)
            {
                ITiffTagSink dictionary = catalog.GetValue(PdfNamedAction.ResolveString("", 14)) as ITiffTagSink;
                if (dictionary.ContainsKey(PdfNamedAction.ResolveString("", 14)) || dictionary.ContainsKey(PdfNamedAction.ResolveString("", 14)))
                {
                    IsModified = true;
                }
            }
        }
        // The second check is skipped once the first has already set IsModified.
        if (IsModified)
        {
            return;
        }
        if (!catalog.ContainsKey(PdfNamedAction.ResolveString("", 14)))
        {
            return;
        }
        if (catalog.GetValue(PdfNamedAction.ResolveString("", 14)) is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog.GetValue(PdfNamedAction.ResolveString("", 14)) as PdfReferenceHolder;
            ITiffTagSink dictionary = holder.GetObject() as ITiffTagSink;
            if (dictionary != null && (dictionary.ContainsKey(PdfNamedAction.ResolveString("", 14)) || dictionary.ContainsKey(PdfNamedAction.ResolveString("", 14))))
            {
                IsModified = true;
            }
        }
        else if (catalog.GetValue(PdfNamedAction.ResolveString("", 14)) is ITiffTagSink)
        {
            ITiffTagSink dictionary = catalog.GetValue(PdfNamedAction.ResolveString("", 14)) as ITiffTagSink;
            if (dictionary.ContainsKey(PdfNamedAction.ResolveString("", 14)) || dictionary.ContainsKey(PdfNamedAction.ResolveString("", 14)))
            {
                IsModified = true;
            }
        }
    }

    internal ITiffTagSink GetPagesRoot()
    {
        PdfCatalog catalog = Catalog;
        // Returns null when the catalog entry is missing or does not resolve to a dictionary. Form
        // treats that as "no existing form".
        ITiffTagSink dictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.ResolveString("", 10))) as ITiffTagSink;
        PdfArray fields = new PdfArray();
        if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.ResolveString("", 10)))
        {
            fields = dictionary.GetValue(PdfNamedAction.ResolveString("", 10)) as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.ResolveString("", 10)) && fields.GetCount() == 0)
        {
            dictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.ResolveString("", 10))) as ITiffTagSink;
        }
        return dictionary;
    }

    private ITiffTagSink GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        ITiffTagSink dictionary = PdfObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.ResolveString("", 5))) as ITiffTagSink;
        return dictionary;
    }

    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.SetDocument(this);
        // pageNumbersDirty is not cleared here, so every save after a PageNumber assignment
        // rebuilds the label tree.
        if (pageNumbersDirty)
        {
            RebuildPageLabels();
        }
        // The save context is created only after the cross table has been written.
        CrossTable.Save(writer);
        PdfSaveContext context = new PdfSaveContext(writer);
        base.SetSaveContext(context);
    }

    private void CopySource(PdfStreamWriter writer)
    {
        // Writes the whole original file first, so that objects written afterwards are appended to
        // it.
        long length = source.Length;
        byte[] data = new byte[length];
        source.Position = 0L;
        source.Read(data, 0, (int)length);
        writer.Write(data);
    }

    private Stream TrimStream(Stream stream)
    {
        // The whole stream is read from position 0 into memory. The result is a separate copy, and
        // its position is left at the end.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        // Trailing zero bytes are dropped. For example, a 10-byte input whose last 3 bytes are
        // zero yields a 7-byte copy.
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
