internal partial class PdfFileDocument : LanvoDex.PdfDocumentBase, System.IDisposable {
    /// <summary>
    /// Set to true only by DetectModification while the catalog is built during Load; SetIsModified
    /// is the only other writer.
    /// </summary>
    internal bool GetIsModified() {
        return isModified;
    }

    internal void SetIsModified(bool value) {
        isModified = value;
    }

    /// <summary>
    /// Returns the single pageNumber field. This is separate from the pageNumbers collection that
    /// AddPageNumber fills and BuildPageNumbers writes out.
    /// </summary>
    public override LanvoDex.PdfPageNumber GetPageNumber() {
        return pageNumber;
    }

    /// <summary>
    /// Creates the collection on first use and raises pageNumbersChanged. WriteDocument then
    /// rebuilds the page label array on the next save; without the flag, added numbers would never
    /// reach the file.
    /// </summary>
    public override void AddPageNumber(LanvoDex.PdfPageNumber number) {
        if (pageNumbers == null) {
            pageNumbers = new LanvoDex.PdfPageNumberCollection();
        }
        pageNumbersChanged = true;
        pageNumbers.Add(number);
    }

    /// <summary>
    /// Returns whatever SetFilePath last stored. The password constructors pass their
    /// documentPassword argument to SetFilePath, while the opened path itself is kept in
    /// sourcePath.
    /// </summary>
    internal string GetFilePath() {
        return filePath;
    }

    internal void SetFilePath(string value) {
        filePath = value;
    }

    /// <summary>
    /// Lazy. The first call resolves a catalog entry. If it is absent or not a dictionary,
    /// CreateAttachments builds and registers an empty collection. Otherwise the existing
    /// dictionary is wrapped and the wrapper is handed back to the catalog. Later calls return the
    /// cached collection.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection GetAttachments() {
        if (attachmentCollection == null) {
            PdfDictionary attachments = GetAttachmentDictionary();
            if (attachments == null) {
                CreateAttachments();
            } else {
                attachmentCollection = new LanvoDex.Attachments.PdfAttachmentCollection(attachments, CrossTable);
                Catalog.SetAttachments(attachmentCollection);
            }
        }

        return attachmentCollection;
    }

    /// <summary>
    /// Only GrayScale, CMYK and RGB are reported as stored. Any other value in the field reads back
    /// as RGB, so callers never see a fourth color space.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace GetColorSpace() {
        if (colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale ||
            colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK ||
            colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB) {
            return colorSpace;
        }
        else
            return LanvoDex.Graphics.PdfColorSpace.RGB;
    }

    /// <summary>
    /// Uses the same normalization as GetColorSpace, so SetColorSpace with any unsupported value
    /// stores RGB rather than throwing.
    /// </summary>
    public override void SetColorSpace(LanvoDex.Graphics.PdfColorSpace value) {
        if (value == LanvoDex.Graphics.PdfColorSpace.GrayScale ||
            value == LanvoDex.Graphics.PdfColorSpace.CMYK ||
            value == LanvoDex.Graphics.PdfColorSpace.RGB)
            colorSpace = value;
        else colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
    }

    /// <summary>
    /// LoadForm reads this flag when the catalog has no form dictionary. A flattened document still
    /// gets an empty form registered in the catalog.
    /// </summary>
    public bool GetIsFlattened() {
        return isFlattened;
    }

    public void SetIsFlattened(bool value) {
        isFlattened = value;
    }

    /// <summary>
    /// Lazy. The cached form is returned once set. There are three ways to build it: wrap the
    /// catalog's form dictionary, create an empty form for a flattened document, or scan page
    /// annotations through LoadFormFields.
    /// </summary>
    public override LanvoDex.Fields.PdfForm LoadForm() {
        if (formWidget == null) {
            PdfDictionary acroForm = GetAcroFormDictionary();
            if (acroForm != null) {
                formWidget = new LanvoDex.Widget.PdfFormWidget(acroForm, CrossTable);
                Catalog.SetForm(formWidget);
                // SkipFieldLoading is a static flag on PdfPageBase, so it affects every document.
                // When set, pages keep their fields uninitialized.
                if (!LanvoDex.PdfPageBase.SkipFieldLoading) {
                    // Pages are reached through the document owning the form's cross table, and
                    // each is cast to PdfFileDocument. Pages that are not PdfPageWidget are
                    // skipped.
                    for (int i = 0; i < (formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++) {
                        LanvoDex.PdfPageWidget page = (formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as LanvoDex.PdfPageWidget;
                        if (page != null) {
                            page.InitializeFields();
                        }
                    }
                }
            } else if (GetIsFlattened()) {
                formWidget = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("520:58d8a8f70594b0231f6f7234", 10), new PdfReferenceHolder(formWidget));
                Catalog.SetForm(formWidget);
            }

            // The annotation scan runs at most once per document. isFormInitialized stays true
            // even when the scan finds no fields and formWidget remains null, so later calls
            // return null without rescanning.
            if (formWidget == null && !isFormInitialized) {
                isFormInitialized = true;
                LoadFormFields();
            }
        }

        return formWidget;
    }

    /// <summary>
    /// A throwaway form serves only as a factory for CreateField. The real formWidget is created
    /// and registered with the catalog on the first annotation that yields a field. If no
    /// annotation does, formWidget stays null.
    /// </summary>
    private void LoadFormFields() {
        LanvoDex.Widget.PdfFormWidget form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        LanvoDex.Fields.PdfField field = null;
        if (LanvoDex.PdfPageBase.SkipFieldLoading) {
            return;
        }

        for (int i = 0; i < Pages.Count; i++) {
            LanvoDex.PdfPageWidget page = Pages[i] as LanvoDex.PdfPageWidget;
            if (page == null) {
                continue;
            }

            // Each terminal annotation that CreateField turns into a field is recorded twice: as a
            // raw dictionary in TerminalFields and as a field object in FieldsWidget.
            foreach (PdfDictionary annotation in page.TerminalAnnotation) {
                field = form.FieldsWidget.CreateField(annotation);
                if (field == null) {
                    continue;
                }

                if (formWidget == null) {
                    formWidget = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.SetForm(formWidget);
                }
                formWidget.TerminalFields.Add(annotation);
                formWidget.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// Lazy. If the catalog holds the entry, the resolved dictionary is wrapped and Load reads the
    /// existing items. If the entry resolves to something other than a dictionary, null is passed
    /// to the collection. If the entry is absent, CreateBookmarks makes and registers an empty
    /// collection.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection GetBookmarks() {
        if (bookmarkCollection == null) {
            if (Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("521:05513dca402b43cf246cfd76", 16))) {
                PdfDictionary outlines = PdfObjectResolver.Resolve(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("521:05513dca402b43cf246cfd76", 16))) as PdfDictionary;
                bookmarkCollection = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                bookmarkCollection.Load();
            } else {
                bookmarkCollection = CreateBookmarks();
            }
        }

        return bookmarkCollection;
    }

    /// <summary>
    /// One cache per document, created on first request and bound to this instance.
    /// </summary>
    internal PdfFormCache GetFormCache() {
        if (formCache == null) {
            formCache = new PdfFormCache(this);
        }

        return formCache;
    }

    /// <summary>
    /// Any value other than None makes GetConformanceLevel return it directly, without inspecting
    /// output intents or XMP.
    /// </summary>
    public override void SetConformanceLevel(LanvoDex.PdfConformanceLevel value) {
        conformanceLevel = value;
    }

    /// <summary>
    /// Stored-level check: a level set earlier, or found by an earlier call, short-circuits the
    /// whole inspection below.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel GetConformanceLevel() {
        if (conformanceLevel != LanvoDex.PdfConformanceLevel.None) {
            return conformanceLevel;
        }

        // First pass over the catalog's output intents array. Only dictionary elements are
        // examined, and the first match stops the loop with Pdf_A1B or Pdf_X1A2001.
        PdfArray outputIntents = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)) as PdfArray;
        if (outputIntents != null) {
            for (int i = 0; i < outputIntents.GetCount(); i++) {
                PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
                if (intent == null) {
                    continue;
                }

                PdfStringObject subtype = intent.GetItem(LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)) as PdfStringObject;
                if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)) {
                    conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                    break;
                }

                // Pdf_X1A2001 needs two things: a matching subtype, and a document information
                // entry whose name value matches.
                if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)
                    && DocumentInformation.Dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8))) {
                    PdfNameObject version = DocumentInformation.Dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)) as PdfNameObject;
                    if (version.GetValue() == LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)) {
                        conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        if (outputIntents != null && conformanceLevel != LanvoDex.PdfConformanceLevel.Pdf_A1B) {
            return conformanceLevel;
        }

        // Second pass over the grandchildren of the XMP meta element. A node matches when its part
        // and conformance values sit either in attributes or in child elements. The attribute form
        // and the first element form give Pdf_A1B, and the second element form gives Pdf_A1A.
        string partName = LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8);
        string conformanceName = LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8);
        System.Xml.XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
        bool found = false;
        foreach (System.Xml.XmlNode node in xmpMeta.ChildNodes) {
            foreach (System.Xml.XmlNode child in node.ChildNodes) {
                System.Xml.XmlAttribute partAttribute = child.Attributes[partName];
                System.Xml.XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                if (partAttribute != null && conformanceAttribute != null
                    && partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)
                    && conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)) {
                    conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }

                // Nodes whose inner XML lacks the marker text skip the element-based checks.
                if (!child.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8))) {
                    continue;
                }

                if (child[partName] != null && child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)
                    && child[conformanceName] != null && child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)) {
                    conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }

                if (child[partName] != null && child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)
                    && child[conformanceName] != null && child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("521:63633d2f6fc409f657bbf1c8", 8)) {
                    conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                    found = true;
                    break;
                }
            }

            // found exits the outer loop too, so the first matching node decides the level.
            if (found) break;
        }

        // No match in XMP means None, even if the output intents had suggested Pdf_A1B.
        if (!found) {
            conformanceLevel = LanvoDex.PdfConformanceLevel.None;
        }

        return conformanceLevel;
    }

    /// <summary>
    /// Opens the file and chains to the internal constructor with closeStream true. The file handle
    /// is disposed once TrimTrailingZeros has copied its bytes into memory. isOpened lets
    /// ReleaseResources close the in-memory source, and sourcePath is where SaveToFile writes.
    /// </summary>
    public PdfFileDocument(string path) : this(OpenFile(path), true) {
        isOpened = true;
        sourcePath = path;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, which throws ArgumentNullException for
    /// a null password.
    /// </summary>
    public PdfFileDocument(string path, string documentPassword) : this(OpenFile(path), documentPassword) {
        isOpened = true;
        SetFilePath(documentPassword);
        sourcePath = path;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, which is disposed after copying. sourcePath stays
    /// null, so SaveToFile writes nothing to disk for this instance.
    /// </summary>
    public PdfFileDocument(byte[] data) : this(CreateStream(data), true) {
        isOpened = true;
    }

    public PdfFileDocument(byte[] data, string documentPassword) : this(CreateStream(data), documentPassword) {
        SetFilePath(documentPassword);
        isOpened = true;
    }

    /// <summary>
    /// memoryBuffer is created before the null check and later receives full rewrites in
    /// SaveToFile. The caller's stream can be disposed before Load because Load keeps only the
    /// trimmed copy. isOpened is not set here; the callers set it afterwards.
    /// </summary>
    internal PdfFileDocument(System.IO.Stream stream, bool closeStream) {
        memoryBuffer = new System.IO.MemoryStream();
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("522:3bfee5250b141fd852ca2984", 1));
        }

        System.IO.Stream source = TrimTrailingZeros(stream);
        if (closeStream) stream.Dispose();
        Load(source);
    }

    /// <summary>
    /// The password must be stored before Load, because InitializeSecurity inside Load reads it to
    /// unlock an encrypted file.
    /// </summary>
    internal PdfFileDocument(System.IO.Stream stream, string documentPassword, bool closeStream) {
        memoryBuffer = new System.IO.MemoryStream();
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("522:c60fea1acd81499cfb6bca2c", 17));
        }

        System.IO.Stream source = TrimTrailingZeros(stream);
        if (closeStream) stream.Dispose();
        password = documentPassword;
        Load(source);
    }

    /// <summary>
    /// The caller keeps ownership of the passed stream, which is never disposed here. Only the
    /// trimmed in-memory copy becomes sourceStream, and isOpened lets Dispose close that copy.
    /// </summary>
    public PdfFileDocument(System.IO.Stream stream) {
        memoryBuffer = new System.IO.MemoryStream();
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("523:06c34538c2a123a26e3d1b90", 17));
        }

        System.IO.Stream source = TrimTrailingZeros(stream);
        Load(source);
        isOpened = true;
    }

    /// <summary>
    /// Both arguments are required. The password is assigned before Load for InitializeSecurity.
    /// isOpened is left false, so ReleaseResources does not close sourceStream unless a chaining
    /// constructor sets the flag.
    /// </summary>
    public PdfFileDocument(System.IO.Stream stream, string documentPassword) {
        memoryBuffer = new System.IO.MemoryStream();
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("524:e87b852c41f7d50d4adf4544", 18));
        }

        if (documentPassword == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("524:e87b852c41f7d50d4adf4544", 18));
        }

        password = documentPassword;
        System.IO.Stream source = TrimTrailingZeros(stream);
        Load(source);
    }

    /// <summary>
    /// The finalizer path passes false, so page renderers are not touched. The source stream is
    /// still closed when isOpened is set.
    /// </summary>
    ~PdfFileDocument() {
        ReleaseResources(false);
    }

    /// <summary>
    /// Null or nonexistent paths throw before any handle is opened. Read-only files go straight to
    /// OpenRead. Other files are opened for reading with read sharing, and an IOException from that
    /// attempt falls back to OpenRead.
    /// </summary>
    private static System.IO.Stream OpenFile(string path) {
        if (path == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("525:9ef97536bdf15bb27edc9a42", 9));
        }

        if (!System.IO.File.Exists(path)) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("525:1fc7d51cd1e4df565b442b3e", 9), LanvoDex.Actions.PdfNamedAction.b("525:1fc7d51cd1e4df565b442b3e", 9));
        }

        System.IO.FileInfo info = new System.IO.FileInfo(path);
        bool isReadOnly = (info.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
        if (isReadOnly) {
            return info.OpenRead();
        }

        try {
            return info.Open(System.IO.FileMode.Open,
            System.IO.FileAccess.Read,
            System.IO.FileShare.Read);
        } catch (System.IO.IOException) {
            return info.OpenRead();
        }
    }

    /// <summary>
    /// Wraps the caller's array directly. The wrapper is only read once by TrimTrailingZeros, which
    /// makes its own copy.
    /// </summary>
    private static System.IO.Stream CreateStream(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("526:9bf09048e860f95a966af43b", 6));
        }

        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
        return stream;
    }

    /// <summary>
    /// Rewinds the in-memory source and requires it to be writable. The incremental branch uses the
    /// same conditions as Save and writes back into sourceStream. Otherwise the document is saved
    /// into memoryBuffer, and the bytes of sourceStream are then written over the file at
    /// sourcePath.
    /// </summary>
    public void SaveToFile() {
        sourceStream.Position = 0L;
        if (!sourceStream.CanWrite) {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        using (PdfStreamWriter writer = new PdfStreamWriter(sourceStream)) {
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.RequiresRewrite())
                && FileStructure.IncrementalUpdate
                && sourceStream.CanWrite) {
                writer.SetPosition(0L);
                Save(sourceStream);
                return;
            }

            Save(memoryBuffer);
            // Only path-based constructors set sourcePath, so documents loaded from bytes or
            // streams skip the file write.
            if (!string.IsNullOrEmpty(sourcePath)) {
                using (System.IO.FileStream file = new System.IO.FileStream(sourcePath,
                System.IO.FileMode.Open,
                System.IO.FileAccess.Write)) {
                    // The length is cast to int, so the copy handles at most int.MaxValue bytes in
                    // a single buffer.
                    int length = (int)sourceStream.Length;
                    sourceStream.Position = 0L;
                    byte[] buffer = new byte[length];
                    sourceStream.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates an empty form only when none exists. It stores it in the catalog both as a
    /// reference-held property and through SetForm, so the form is written on save and returned by
    /// later lookups.
    /// </summary>
    public void EnsureForm() {
        if (formWidget == null) {
            formWidget = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("527:bd69b6bc682d0c6bff872b5b", 1), new PdfReferenceHolder(formWidget));
            Catalog.SetForm(formWidget);
        }
    }

    /// <summary>
    /// Validation order: an empty name gives ArgumentException. A form with no fields gives
    /// ApplicationException. An unknown name gives ApplicationException with the name formatted in.
    /// Failures inside the try block are all rethrown as ArgumentException naming the signature.
    /// </summary>
    internal override bool VerifySignature(string signatureName) {
        if (signatureName == null || signatureName == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("530:5bc12b8c1cbf9c418faf4091", 16));
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("528:7b3c882027a2c5362e6fb9b1", 16));
        }

        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null) {
            throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("530:58ac3ac0f7e55b324d0a0e8c", 16),
            signatureName));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        try {
            PdfDictionary signature;
            // The signature value may be stored inline or behind a reference, and both forms are
            // resolved to a dictionary. Anything else yields false rather than an exception.
            if (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("529:5661e6323941fc710ac4a3fc", 16)) is PdfReferenceHolder) {
                signature = (fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("529:5661e6323941fc710ac4a3fc", 16)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            } else {
                signature = fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("529:5661e6323941fc710ac4a3fc", 16)) as PdfDictionary;
            }

            if (signature == null) {
                return false;
            }

            PdfArray byteRange = signature.GetItem(LanvoDex.Actions.PdfNamedAction.b("529:5661e6323941fc710ac4a3fc", 16)) as PdfArray;
            byte[] signedBytes = GetSignedBytes(byteRange);
            bool isValid = PdfSignatureVerifier.Create(signature).Verify(signedBytes);
            // A cryptographically valid signature must also cover the whole file. The last
            // byte-range pair's offset plus length has to equal the source length. For example,
            // range [0 100 200 300] covers 500 bytes: a 500-byte file stays valid, while a
            // 600-byte file with appended data becomes invalid.
            if (isValid) {
                int coveredLength = 0;
                if (byteRange.GetCount() >= 2) {
                    int lastOffset = (byteRange.GetElement(byteRange.GetCount() - 2) as PdfIntegerObject).GetValue();
                    int lastLength = (byteRange.GetElement(byteRange.GetCount() - 1) as PdfIntegerObject).GetValue();
                    coveredLength = lastOffset + lastLength;
                }

                if (sourceStream.Length != coveredLength) {
                    isValid = false;
                }
            }

            return isValid;
        } catch (System.Exception) {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("529:d0cb4fc99442c31ffda3028f", 16), signatureName));
        }
    }

    /// <summary>
    /// Plain negation, so every exception from VerifySignature propagates unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName) {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Scans fields in order and returns the first signature field that matches, either by its
    /// Signature object's name or by a name entry in its dictionary. Non-signature fields are
    /// skipped, and null means no match.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName) {
        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName) {
                return field;
            }

            if (dictionary != null
                && dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("531:ab282735594c0fed92d9338e", 17)) != null
                && (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("531:ab282735594c0fed92d9338e", 17)) as PdfNameObject).GetValue() == signatureName) {
                return field;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true when any signature field carries an array of reference dictionaries with an
    /// entry whose resolved name equals a fixed value. Otherwise the result depends on whether the
    /// resolved catalog dictionary contains a key. A form with no fields throws
    /// ApplicationException.
    /// </summary>
    internal bool HasSignatures() {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("532:daca998d0dc864076ef24a70", 17));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("533:b4fb90eb4cf090e0411a46f4", 17))) {
                continue;
            }

            PdfArray references = PdfObjectResolver.Resolve(fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("533:b4fb90eb4cf090e0411a46f4", 17))) as PdfArray;
            foreach (PdfDictionary reference in references) {
                if (reference.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("533:b4fb90eb4cf090e0411a46f4", 17))
                    && (PdfObjectResolver.Resolve(reference.GetItem(LanvoDex.Actions.PdfNamedAction.b("533:b4fb90eb4cf090e0411a46f4", 17))) as PdfNameObject).GetValue() == LanvoDex.Actions.PdfNamedAction.b("533:b4fb90eb4cf090e0411a46f4", 17)) {
                    return true;
                }
            }
        }

        PdfDictionary permissions = PdfObjectResolver.Resolve(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("533:b4fb90eb4cf090e0411a46f4", 17))) as PdfDictionary;
        if (permissions == null) {
            return false;
        }

        return permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("533:b4fb90eb4cf090e0411a46f4", 17));
    }

    /// <summary>
    /// Uses the same reference-array test as HasSignatures to decide which signature fields to
    /// remove from the form. It then removes one key from the resolved catalog dictionary.
    /// </summary>
    internal void RemoveSignatureField() {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("534:80ad9ae9c98f4c6114c35e66", 12));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("535:bca9f7c699324df7c1f21e9f", 12))) {
                continue;
            }

            PdfArray references = PdfObjectResolver.Resolve(fieldDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("535:bca9f7c699324df7c1f21e9f", 12))) as PdfArray;
            foreach (PdfDictionary reference in references) {
                if (reference.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("535:bca9f7c699324df7c1f21e9f", 12))
                    && (PdfObjectResolver.Resolve(reference.GetItem(LanvoDex.Actions.PdfNamedAction.b("535:bca9f7c699324df7c1f21e9f", 12))) as PdfNameObject).GetValue() == LanvoDex.Actions.PdfNamedAction.b("535:bca9f7c699324df7c1f21e9f", 12)) {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary permissions = PdfObjectResolver.Resolve(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("535:bca9f7c699324df7c1f21e9f", 12))) as PdfDictionary;
        if (permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("535:bca9f7c699324df7c1f21e9f", 12))) {
            permissions.Remove(LanvoDex.Actions.PdfNamedAction.b("535:bca9f7c699324df7c1f21e9f", 12));
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary matches, when the contents entry is a PDF null
    /// object, or when anything inside the try throws. Argument and empty-form exceptions from
    /// FindFieldDictionary still propagate.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName) {
        PdfDictionary signature = FindFieldDictionary(signatureName);
        if (signature == null) {
            return null;
        }

        try {
            IPdfObject contents = signature.GetItem(LanvoDex.Actions.PdfNamedAction.b("537:7decde7b63479a9c49e24e6e", 10));
            if (contents is PdfNullObject) {
                return null;
            }

            return PdfSignatureVerifier.Create(signature).GetContents();
        } catch {
            return null;
        }
    }

    /// <summary>
    /// Returns the raw bytes of one name entry of the signature dictionary. A missing or non-name
    /// entry causes a failure that is rethrown as ArgumentException with the signature name.
    /// </summary>
    internal byte[] GetSignedData(string signatureName) {
        PdfDictionary signature = FindFieldDictionary(signatureName);
        byte[] data;
        if (signature == null) {
            return null;
        }

        try {
            data = (signature.GetItem(LanvoDex.Actions.PdfNamedAction.b("538:37c20ec9f73f91d2c951ae52", 6)) as PdfNameObject).GetBytes();
        } catch {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("538:37c20ec9f73f91d2c951ae52", 6), signatureName));
        }

        return data;
    }

    /// <summary>
    /// Rejects an empty name, then throws ApplicationException for a form with no fields. It
    /// returns the value dictionary of the first signature field whose name entry matches,
    /// resolving a reference if needed. Null means no field matched.
    /// </summary>
    internal PdfDictionary FindFieldDictionary(string signatureName) {
        if (signatureName == null || signatureName == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("539:138f9002f24f21a99ec70bfb", 1));
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("539:475aa0d75c40c56ba8bf68f9", 1));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("539:475aa0d75c40c56ba8bf68f9", 1)) == null) {
                continue;
            }

            if ((dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("539:475aa0d75c40c56ba8bf68f9", 1)) as PdfNameObject).GetValue() != signatureName) {
                continue;
            }

            if (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("539:475aa0d75c40c56ba8bf68f9", 1)) is PdfReferenceHolder) {
                return (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("539:475aa0d75c40c56ba8bf68f9", 1)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }

            return dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("539:475aa0d75c40c56ba8bf68f9", 1)) as PdfDictionary;
        }

        return null;
    }

    /// <summary>
    /// Two passes. The first checks every (start, length) pair: no negatives, inside the source,
    /// and a running total within both the source length and int range. The second copies each
    /// range back to back. For example, [0 100 200 300] gives a 400-byte buffer with source bytes 0
    /// to 99, then 200 to 499.
    /// </summary>
    private byte[] GetSignedBytes(PdfArray byteRange) {
        long sourceLength = sourceStream.Length;
        long total = 0;
        // Integer division ignores a trailing unpaired element, so an odd-length array contributes
        // only its complete pairs.
        for (int i = 0; i < byteRange.GetCount() / 2; i++) {
            int start = (byteRange.GetElement(2 * i) as PdfIntegerObject).GetValue();
            int length = (byteRange.GetElement(2 * i + 1) as PdfIntegerObject).GetValue();
            if (start < 0 || length < 0 || (long)start + length > sourceLength) {
                throw new System.ArgumentOutOfRangeException("byteRange");
            }

            total += length;
            if (total > sourceLength || total > int.MaxValue) {
                throw new System.ArgumentOutOfRangeException("byteRange");
            }
        }

        byte[] buffer = new byte[(int)total];
        int offset = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++) {
            // The return value of ReadSource is ignored, so a short read leaves the rest of that
            // slice zero-filled.
            ReadSource(buffer, (byteRange.GetElement(2 * i) as PdfIntegerObject).GetValue(), offset, (byteRange.GetElement(2 * i + 1) as PdfIntegerObject).GetValue());
            offset += (byteRange.GetElement(2 * i + 1) as PdfIntegerObject).GetValue();
        }

        return buffer;
    }

    /// <summary>
    /// Saves and restores the stream position so callers reading sourceStream sequentially are not
    /// disturbed. A single Read call may return fewer than count bytes.
    /// </summary>
    private int ReadSource(byte[] buffer, int position, int index, int count) {
        long current = sourceStream.Position;
        sourceStream.Seek(position, System.IO.SeekOrigin.Begin);
        int read = sourceStream.Read(buffer, index, count);
        sourceStream.Seek(current, System.IO.SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Always replaces any cached collection with a new empty one. It makes sure the catalog's
    /// names tree exists before registering the collection as its embedded files.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
        attachmentCollection = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachmentCollection);
        return attachmentCollection;
    }

    /// <summary>
    /// Always replaces the cached collection and points the catalog entry at the new empty one
    /// through a reference holder.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
        bookmarkCollection = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("540:bce40bebd00299d3f7c2e565", 19), new PdfReferenceHolder(bookmarkCollection));
        return bookmarkCollection;
    }

    /// <summary>
    /// PrepareForSaving runs first. The incremental branch copies the original bytes and appends
    /// changes. It needs four things: an unchanged encryption state, an encryptor that needs no
    /// rewrite, incremental update enabled, and the header version still equal to
    /// FileStructure.Version. Changing the version therefore forces a full rewrite.
    /// </summary>
    public override void Save(System.IO.Stream stream) {
        PdfObjectResolver crossTable = null;
        using (PdfStreamWriter writer = new PdfStreamWriter(stream)) {
            PrepareForSaving();
            if (Security.Enabled == isEncrypted
                && (!isEncrypted || !Security.Encryptor.RequiresRewrite())
                && FileStructure.IncrementalUpdate
                && ReadHeaderVersion(false) == FileStructure.Version) {
                CopySource(writer);
                isSaved = true;
                WriteDocument(writer);
            } else {
                // A full rewrite runs against a fresh cross table built over the same source
                // stream and encryption dictionary. The finally block restores the original table,
                // so the document stays usable after the write whether or not it throws.
                crossTable = CrossTable;
                base.SetCrossTable(new PdfObjectResolver(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
                CrossTable.SetDocument(this);
                try {
                    WriteDocument(writer);
                } finally {
                    base.SetCrossTable(crossTable);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to add. Each field is then attached
    /// to the given page in order.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields) {
        if (fields.Count > 0 && Form == null) {
            EnsureForm();
        }

        for (int i = 0, count = fields.Count; i < count; i++) {
            LanvoDex.Fields.PdfField field = fields[i];
            Form.Fields.Add(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, which also receives the destinations list from the caller.
    /// </summary>
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> destinations) {
        LanvoDex.PdfPageBase clone = Pages.ImportPage(document, page, destinations);
        return clone;
    }

    /// <summary>
    /// Usually already set by SyncMetadataToInformation during Load. Otherwise it resolves the
    /// trailer entry, wrapping it with the catalog, or falls back to the base implementation when
    /// the entry is absent.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation DocumentInformation {
        get {
            if (documentInformation == null) {
                PdfDictionary trailer = CrossTable.GetTrailer();
                PdfDictionary info = PdfObjectResolver.Resolve(trailer.GetItem(LanvoDex.Actions.PdfNamedAction.b("542:336fbd2de257a7f963df298a", 19))) as PdfDictionary;
                if (info != null) {
                    documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
                } else {
                    documentInformation = base.DocumentInformation;
                }
            }

            return documentInformation;
        }
    }

    /// <summary>
    /// Makes sure a form exists, then returns Form rather than the local cast, so the returned
    /// object is whatever the Form property now yields.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm() {
        LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
        if (form == null) {
            EnsureForm();
        }

        return Form;
    }

    /// <summary>
    /// Suppressing finalization keeps the finalizer from running ReleaseResources a second time.
    /// </summary>
    public override void Dispose() {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    void System.IDisposable.Dispose() {
        Dispose();
    }

    /// <summary>
    /// Idempotent through isDisposed. Page renderers are disposed only on an explicit Dispose. The
    /// source stream is closed only for instances marked isOpened. The cleared references mean any
    /// later method that reads sourceStream or pages will fail.
    /// </summary>
    private void ReleaseResources(bool disposing) {
        if (isDisposed) {
            return;
        }

        isDisposed = true;
        if (disposing && Pages.Count > 0) {
            for (int i = 0; i < Pages.Count; i++) {
                LanvoDex.PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null) {
                    renderer.Dispose();
                }
            }
        }

        if (isOpened && sourceStream != null) {
            sourceStream.Close();
            sourceStream.Dispose();
        }

        sourceStream = null;
        formWidget = null;
        MPages = null;
        bookmarkCollection = null;
    }

    /// <summary>
    /// Clears the sections, lets the base class close, then disposes. Disposing releases the source
    /// stream and page renderers as well.
    /// </summary>
    public override void Close(bool disposing) {
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }

    /// <summary>
    /// Shallow copy: the clone shares sourceStream, the cross table, the form and every other
    /// reference field with this instance.
    /// </summary>
    public override object Clone() {
        return MemberwiseClone();
    }

    /// <summary>
    /// Rewrites the page label number array from scratch on each call. For each kid of the root
    /// pages node, it adds the kid's starting page index and then a label. For example, kids
    /// holding 3 and 2 pages give [0, label0, 3, label1]. Labels come from pageNumbers by kid
    /// index, and a null entry gets a default PdfPageNumber.
    /// </summary>
    internal void BuildPageNumbers() {
        PdfDictionary pageLabels = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("543:d2447c6ee8e98846186ed454", 10)) as PdfDictionary;
        if (pageLabels == null) {
            pageLabels = new PdfDictionary();
            Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.b("543:d2447c6ee8e98846186ed454", 10), pageLabels);
        }

        PdfArray numbers = new PdfArray();
        pageLabels.SetItem(LanvoDex.Actions.PdfNamedAction.b("543:d2447c6ee8e98846186ed454", 10), numbers);
        IPdfObject pagesReference = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("543:d2447c6ee8e98846186ed454", 10));
        PdfDictionary pages = CrossTable.Dereference(pagesReference) as PdfDictionary;
        PdfArray kids = pages.GetItem(LanvoDex.Actions.PdfNamedAction.b("543:d2447c6ee8e98846186ed454", 10)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.GetCount(); i++) {
            LanvoDex.PdfPageNumber number = pageNumbers[i];
            if (number == null) {
                number = new LanvoDex.PdfPageNumber();
            }

            numbers.Add(new PdfIntegerObject(pageIndex));
            PdfReferenceHolder kidReference = kids.GetElement(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.Dereference(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetItem(LanvoDex.Actions.PdfNamedAction.b("543:d2447c6ee8e98846186ed454", 10)) as PdfArray;
            pageIndex += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)number).GetElement());
        }
    }

    internal override bool GetIsEncrypted() {
        return isEncrypted;
    }

    /// <summary>
    /// The stream must be readable and seekable. The steps run in this order: parse the cross
    /// table, rebuilding it by scanning the stream if invalid; unlock security so the encryptor is
    /// set before objects are read; build the catalog; sync metadata, which needs the catalog; read
    /// the version, which consults the catalog; read mark info.
    /// </summary>
    private void Load(System.IO.Stream stream) {
        if (!stream.CanRead || !stream.CanSeek) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("545:222694af9598e6c2928701d3", 16), LanvoDex.Actions.PdfNamedAction.b("545:222694af9598e6c2928701d3", 16));
        }

        sourceStream = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.SetTrailer(trailer);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(stream, this);
        if (!crossTable.GetXRefTable().IsValid) {
            PdfXRefReader reader = new PdfXRefReader(stream, crossTable.GetXRefTable());
            System.Collections.Generic.Dictionary<long, PdfXRefEntry> entries = reader.ReadEntries();
            crossTable.GetXRefTable().Rebuild(entries, crossTable);
        }

        base.SetCrossTable(crossTable);
        isEncrypted = InitializeSecurity();
        base.SetCatalog(CreateCatalog());
        SyncMetadataToInformation();
        ReadVersion();
        ReadMarkInfo();
    }

    /// <summary>
    /// Reads the raw catalog dictionary. TaggedPdf is only assigned when the boolean entry is
    /// present, so an absent entry leaves the prior setting.
    /// </summary>
    private void ReadMarkInfo() {
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetItem(LanvoDex.Actions.PdfNamedAction.b("546:44b68b94c5e8f97cba64dc8a", 4)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("546:44b68b94c5e8f97cba64dc8a", 4))) {
            PdfBooleanObject marked = markInfo.GetItem(LanvoDex.Actions.PdfNamedAction.b("546:44b68b94c5e8f97cba64dc8a", 4)) as PdfBooleanObject;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// LoadFile is true only while Version is assigned from the file header, and false afterwards.
    /// </summary>
    private void ReadVersion() {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadHeaderVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// The default is Version1_5 and is returned when the first token lacks the expected prefix,
    /// when no second token exists, or when the version string is unknown. A catalog version that
    /// compares greater than the header's replaces it, so the later of the two wins.
    /// </summary>
    private LanvoDex.PdfVersion ReadHeaderVersion(bool isLoading) {
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        PdfTextReader reader = new PdfTextReader(sourceStream);
        reader.SetPosition(0L);
        string header = reader.ReadNext();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17))) {
            IPdfObject entry = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17));
            if (entry is PdfReferenceHolder) {
                entry = (entry as PdfReferenceHolder).GetObject();
            }

            catalogVersion = string.Concat(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17), (entry as PdfStringObject).GetValue());
        }

        if (!header.StartsWith(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17))) {
            return version;
        }

        header = reader.ReadNext();
        if (header == null) {
            return version;
        }

        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0) {
            header = catalogVersion;
        }

        // The lookup table is built once into the static PdfVersionTable.Versions and shared by
        // all documents, mapping eight strings to indices 0 to 7.
        if (PdfVersionTable.Versions == null) {
            System.Collections.Generic.Dictionary<string, int> versions = new System.Collections.Generic.Dictionary<string, int>(8);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17), 0);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17), 1);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17), 2);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17), 3);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17), 4);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17), 5);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17), 6);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("547:7c65716fb16f128edf05a428", 17), 7);
            PdfVersionTable.Versions = versions;
        }

        int index;
        if (!PdfVersionTable.Versions.TryGetValue(header, out index)) {
            return version;
        }

        switch (index) {
            case 0:
                version = LanvoDex.PdfVersion.Version1_0;
                break;
            case 1:
                version = LanvoDex.PdfVersion.Version1_1;
                break;
            case 2:
                version = LanvoDex.PdfVersion.Version1_2;
                // For this version, loading turns incremental update off, so later saves take the
                // full-rewrite path. The check from Save passes false and leaves the setting
                // alone.
                if (isLoading) {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                version = LanvoDex.PdfVersion.Version1_3;
                break;
            case 4:
                version = LanvoDex.PdfVersion.Version1_4;
                break;
            case 5:
                version = LanvoDex.PdfVersion.Version1_5;
                break;
            case 6:
                version = LanvoDex.PdfVersion.Version1_6;
                break;
            case 7:
                version = LanvoDex.PdfVersion.Version1_7;
                break;
        }

        return version;
    }

    /// <summary>
    /// Wraps the raw catalog dictionary and replaces it in the object collection, so references
    /// that point to the raw dictionary now resolve to the wrapper. It then checks catalog entries
    /// for modification markers.
    /// </summary>
    private PdfCatalog CreateCatalog() {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), catalog);
        DetectModification(catalog);
        return catalog;
    }

    /// <summary>
    /// Two independent checks, each accepting a direct dictionary or a reference to one. The second
    /// runs only when the first did not already mark the document modified and its catalog key
    /// exists.
    /// </summary>
    private void DetectModification(PdfDictionary catalog) {
        if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7))) {
            if (catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7)) is PdfReferenceHolder) {
                PdfReferenceHolder reference = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7)) as PdfReferenceHolder;
                PdfDictionary dictionary = reference.GetObject() as PdfDictionary;
                if (dictionary != null && dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7))) {
                    SetIsModified(true);
                }
            } else if (catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7)) is PdfDictionary) {
                PdfDictionary dictionary = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7)) as PdfDictionary;
                if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7))
                    || dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7))) {
                    SetIsModified(true);
                }
            }
        }

        if (GetIsModified() || !catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7))) {
            return;
        }

        if (catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7)) is PdfReferenceHolder) {
            PdfReferenceHolder reference = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7)) as PdfReferenceHolder;
            PdfDictionary dictionary = reference.GetObject() as PdfDictionary;
            if (dictionary != null
                && (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7))
                    || dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7)))) {
                SetIsModified(true);
            }
        } else if (catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7)) is PdfDictionary) {
            PdfDictionary dictionary = catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7)) as PdfDictionary;
            if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7))
                || dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("548:8a69c8d0de4cb40d6228984f", 7))) {
                SetIsModified(true);
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's information entry. A direct value is wrapped in a reference and added
    /// to the cross table objects, so it can be written as an indirect object. The information
    /// wrapper then replaces the raw dictionary.
    /// </summary>
    private void SyncMetadataToInformation() {
        PdfDictionary info = null;
        IPdfObject infoEntry = CrossTable.GetTrailer().GetItem(LanvoDex.Actions.PdfNamedAction.b("549:e0b251dc3f838ea112a9eb20", 0));
        if (infoEntry != null) {
            if (infoEntry is PdfReferenceHolder) {
                info = PdfObjectResolver.Resolve(infoEntry) as PdfDictionary;
            } else {
                PdfReferenceHolder reference = new PdfReferenceHolder(infoEntry);
                info = PdfObjectResolver.Resolve(reference) as PdfDictionary;
                CrossTable.GetObjects().Add(info);
            }
        }

        // Only encrypted documents with XMP metadata are synced. Each existing information entry
        // is overwritten when its XMP counterpart (producer, creator, title, creator tool, create
        // or modify date) is non-empty and differs.
        if (info != null && isEncrypted && Catalog.GetMetadata() != null) {
            LanvoDex.Xmp.XmpMetadata metadata = Catalog.GetMetadata();
            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("550:f92d13edd84c272caa9f9eaf", 0))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.GetProducer() != string.Empty
                && metadata.PDFSchema.GetProducer() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.b("550:f92d13edd84c272caa9f9eaf", 0)) as PdfNameObject).GetValue()) {
                info.SetItem(LanvoDex.Actions.PdfNamedAction.b("550:f92d13edd84c272caa9f9eaf", 0), new PdfNameObject(metadata.PDFSchema.GetProducer()));
            }

            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("553:a72ecfac635bd653507fbd47", 0))
                && metadata.DublinCoreSchema.GetCreator().GetItems() != null
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
                && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetItem(LanvoDex.Actions.PdfNamedAction.b("553:a72ecfac635bd653507fbd47", 0)) as PdfNameObject).GetValue()) {
                info.SetItem(LanvoDex.Actions.PdfNamedAction.b("553:a72ecfac635bd653507fbd47", 0), new PdfNameObject(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
            }

            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("550:e0c872e605b43e59f49dff2c", 0))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.b("550:e0c872e605b43e59f49dff2c", 0)) as PdfNameObject).GetValue()) {
                info.SetItem(LanvoDex.Actions.PdfNamedAction.b("550:e0c872e605b43e59f49dff2c", 0), new PdfNameObject(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("550:d15261dba2604c996e6ba971", 0))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreatorTool() != string.Empty
                && metadata.BasicSchema.GetCreatorTool() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.b("550:d15261dba2604c996e6ba971", 0)) as PdfNameObject).GetValue()) {
                info.SetItem(LanvoDex.Actions.PdfNamedAction.b("550:d15261dba2604c996e6ba971", 0), new PdfNameObject(metadata.BasicSchema.GetCreatorTool()));
            }

            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("550:3a7954e748ff68c23e17da8a", 0))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.b("550:3a7954e748ff68c23e17da8a", 0)) as PdfNameObject).GetValue()) {
                // Dates are compared using their default string form but written using an explicit
                // format string.
                info.SetItem(LanvoDex.Actions.PdfNamedAction.b("550:3a7954e748ff68c23e17da8a", 0), new PdfNameObject(metadata.BasicSchema.GetCreateDate().ToString(LanvoDex.Actions.PdfNamedAction.b("551:342493d1d47860a8IdeadBeef", 0))));
            }

            if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("550:cfe65c19e850e789fbb85b93", 0))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(LanvoDex.Actions.PdfNamedAction.b("550:cfe65c19e850e789fbb85b93", 0)) as PdfNameObject).GetValue()) {
                info.SetItem(LanvoDex.Actions.PdfNamedAction.b("550:cfe65c19e850e789fbb85b93", 0), new PdfNameObject(metadata.BasicSchema.GetModifyDate().ToString(LanvoDex.Actions.PdfNamedAction.b("550:342493d1d47860a8IdeadBeef", 0))));
            }
        }

        if (info != null) {
            documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Returns false when there is no encryption dictionary. A null password is treated as the
    /// empty string. A trailer without an identifier entry throws. The first identifier element and
    /// the password are checked against the dictionary, and a mismatch throws PdfDocumentException.
    /// </summary>
    private bool InitializeSecurity() {
        bool isProtected = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
        if (encryptDictionary == null) {
            return isProtected;
        }

        if (password == null) {
            password = string.Empty;
        }

        IPdfObject idEntry = trailer.GetItem(LanvoDex.Actions.PdfNamedAction.b("554:60c1354de1b022752ef6d772", 5));
        if (idEntry == null) {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("579:9b9bf2ef17cd45e088372036", 5));
        }

        PdfArray ids = idEntry as PdfArray;
        PdfNameObject firstId = ids.GetElement(0) as PdfNameObject;
        isProtected = true;
        PdfStandardEncryptor encryptor = new PdfStandardEncryptor();
        // The optional boolean entry is applied before ReadDictionary, so the encryptor knows
        // whether metadata is encrypted when it reads the remaining parameters.
        if (encryptDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("554:60c1354de1b022752ef6d772", 5))) {
            encryptor.SetEncryptMetadata((encryptDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("554:60c1354de1b022752ef6d772", 5)) as PdfBooleanObject).GetValue());
        }

        encryptor.ReadDictionary(encryptDictionary);
        if (!encryptor.CheckPassword(password, firstId)) {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("580:42728c9f4536e970f3358a2c", 5));
        }

        // After a successful check, the encryption dictionary itself is marked unencrypted. The
        // encryptor is installed in both the security object and the cross table, so later object
        // reads are decrypted.
        encryptDictionary.SetIsEncrypted(false);
        LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
        security.Encryptor = encryptor;
        base.SetSecurity(security);
        CrossTable.SetEncryptor(encryptor);
        return isProtected;
    }

    /// <summary>
    /// Resolves the catalog's form entry and its fields array, which defaults to empty. When a
    /// second catalog key exists and no fields were found, the dictionary resolved from that key is
    /// returned instead.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary() {
        PdfCatalog catalog = Catalog;
        PdfDictionary acroForm = PdfObjectResolver.Resolve(catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("581:69debb015fb7054d310c1c99", 8))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (acroForm != null && acroForm.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("581:44334d4725f5c5e1aff5a820", 8))) {
            fields = acroForm.GetItem(LanvoDex.Actions.PdfNamedAction.b("581:44334d4725f5c5e1aff5a820", 8)) as PdfArray;
        }

        if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("582:3d3a73702bb394ad768f893c", 8)) && fields.GetCount() == 0) {
            acroForm = PdfObjectResolver.Resolve(catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("582:3d3a73702bb394ad768f893c", 8))) as PdfDictionary;
        }

        return acroForm;
    }

    /// <summary>
    /// Null when the catalog entry is absent or does not resolve to a dictionary. GetAttachments
    /// then creates new attachments.
    /// </summary>
    private PdfDictionary GetAttachmentDictionary() {
        PdfCatalog catalog = Catalog;
        PdfDictionary attachments = PdfObjectResolver.Resolve(catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b("583:beb7eb7377bca74c243f128f", 5))) as PdfDictionary;
        return attachments;
    }

    /// <summary>
    /// Page labels are rebuilt only after AddPageNumber has been called. The writer state is
    /// recorded after the cross table has written every object.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer) {
        writer.SetDocument(this);
        if (pageNumbersChanged) {
            BuildPageNumbers();
        }

        CrossTable.Save(writer);
        PdfWriterState state = new PdfWriterState(writer);
        base.SetWriterState(state);
    }

    /// <summary>
    /// Reads the entire source into one array in a single Read call and writes it unchanged, so
    /// incremental changes are appended after the original bytes.
    /// </summary>
    private void CopySource(PdfStreamWriter writer) {
        long length = sourceStream.Length;
        byte[] buffer = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(buffer, 0, (int)length);
        writer.Write(buffer);
    }

    /// <summary>
    /// Reads the whole stream from position 0 and drops trailing zero bytes; for example, data
    /// ending 0A 00 00 is cut after 0A. The result is a new MemoryStream left positioned at its
    /// end, and later readers set their own positions.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream) {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0) {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        System.Array.Copy(data, trimmed, last + 1);
        data = null;
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }
}
