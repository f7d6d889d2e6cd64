internal partial class LoadedPdfDocument : LanvoDex.PdfDocumentBase, System.IDisposable {
    /// <summary>
    /// Returns the fub flag; DetectChanges sets it to true during Load when the catalog holds
    /// certain entries, and nothing in this class clears it.
    /// </summary>
    internal bool IsModified() => fub;

    internal void SetModified(bool modified) => fub = modified;

    /// <summary>
    /// Each assignment appends the value to ftz, creating the collection on first use, so repeated
    /// sets build up entries rather than replace one. BuildPageTree later reads them by the
    /// position of each kid of the root page node.
    /// </summary>
    public override LanvoDex.PdfPageNumber PageNumber {
        get => fty;
        set {
            if (ftz == null) {
                ftz = new LanvoDex.PdfPageNumberCollection();
            }
            // Setting fua makes WriteDocument call BuildPageTree on the next save, so page labels
            // are rebuilt only after this setter has been used.
            fua = true;
            ftz.Add(value);
        }
    }

    internal string Password() => ftx;

    internal void SetPassword(string password) => ftx = password;

    /// <summary>
    /// Built lazily from a dictionary found in the catalog. When the catalog has no such
    /// dictionary, ftw stays null, null is returned and the lookup repeats on the next read.
    /// CreateAttachments is the way to get an empty collection instead.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments {
        get {
            if (ftw == null) {
                PdfDictionaryObject attachmentDictionary = GetAttachmentDictionary();
                if (attachmentDictionary != null) {
                    ftw = new LanvoDex.Attachments.PdfAttachmentCollection(attachmentDictionary, CrossTable);
                    Catalog.ᜀ(ftw);
                }
            }
            return ftw;
        }
    }

    /// <summary>
    /// GrayScale, CMYK and the enum's default value are kept as they are, and every other value
    /// becomes RGB. Setting RGB stores RGB, and any other member is also read back as RGB. The
    /// getter applies the same mapping to whatever ftv holds.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace {
        get {
            if (ftv == default(LanvoDex.Graphics.PdfColorSpace)) return ftv;
            if (ftv == LanvoDex.Graphics.PdfColorSpace.GrayScale) return ftv;
            if (ftv == LanvoDex.Graphics.PdfColorSpace.CMYK) return ftv;
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        set {
            if (value == default(LanvoDex.Graphics.PdfColorSpace)) ftv = value;
            else if (value == LanvoDex.Graphics.PdfColorSpace.GrayScale) {
                ftv = value;
            }
            else if (value == LanvoDex.Graphics.PdfColorSpace.CMYK) {
                ftv = value;
            }
            else ftv = LanvoDex.Graphics.PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Cached in ftp after the first successful build. If GetAcroForm finds no form dictionary,
    /// null is returned without caching, so a later read tries again, and CreateForm can still
    /// install an empty form.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form {
        get {
            if (ftp != null) return ftp;
            PdfDictionaryObject formDictionary = GetAcroForm();
            if (formDictionary == null) return ftp;
            ftp = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
            Catalog.ᜀ(ftp);
            // Unless the static PdfPageBase.qoe flag is set, the first build calls qpp on every
            // page of the document reached through the form's cross table, but only on pages that
            // are PdfPageWidget instances.
            if (!LanvoDex.PdfPageBase.qoe) {
                for (int index = 0; index < (ftp.CrossTable.ᜍ() as LoadedPdfDocument).Pages.Count; index++) {
                    if ((ftp.CrossTable.ᜍ() as LoadedPdfDocument).Pages[index] is LanvoDex.PdfPageWidget) {
                        ((ftp.CrossTable.ᜍ() as LoadedPdfDocument).Pages[index] as LanvoDex.PdfPageWidget).qpp();
                    }
                }
            }
            return ftp;
        }
    }

    /// <summary>
    /// Cached in ftq. When the catalog lacks the outline key, CreateBookmarks runs instead, so
    /// reading this property on a document without bookmarks adds a new empty collection and a
    /// catalog reference to it.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks {
        get {
            if (ftq != null) return ftq;
            if (!Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 11))) {
                return CreateBookmarks();
            }
            // The catalog value is resolved through sprᯭ.ᜂ, so both a direct dictionary and an
            // indirect reference give the outline dictionary.
            PdfDictionaryObject outlines = sprᯭ.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11))) as PdfDictionaryObject;
            ftq = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
            ftq.ᜈ();
            return ftq;
        }
    }

    /// <summary>
    /// A value other than the enum default is returned at once, whether it came from the setter or
    /// from an earlier detection. Detection first scans an array from the catalog, then XMP
    /// metadata, and falls back to None.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel {
        get {
            if (fud != default(LanvoDex.PdfConformanceLevel)) {
                return fud;
            }
            PdfArrayObject outputIntents = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArrayObject;
            if (outputIntents != null) {
                for (int index = 0; index < outputIntents.ᜈ(); index++) {
                    PdfDictionaryObject intent = outputIntents.ᜂ(index) as PdfDictionaryObject;
                    // Entries of the array that are not dictionaries are skipped.
                    if (intent == null) continue;
                    sprặ subtype = intent.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as sprặ;
                    if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                        fud = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    // The second match also needs the document information dictionary to hold a
                    // given key and a string value equal to the expected text. Only then is the
                    // level Pdf_X1A2001, and the loop stops.
                    if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 17) && DocumentInformation.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                        PdfStringObject version = DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfStringObject;
                        if (version.ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                            fud = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When the array exists, any result other than Pdf_A1B is final, including an fud
            // still at its default. A Pdf_A1B hit, or a missing array, goes on to the XMP scan. So
            // a Pdf_A1B found in the array is kept only if the XMP scan confirms it, and becomes
            // None otherwise.
            if (outputIntents != null && fud != LanvoDex.PdfConformanceLevel.Pdf_A1B) {
                return fud;
            }
            string partName = LanvoDex.Actions.PdfNamedAction.b("", 17);
            string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 17);
            System.Xml.XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Searches two levels: each child of the xmpmeta root, then each of its children. A
            // match counts either as a pair of attributes or, when the node's inner XML contains a
            // marker text, as a pair of child elements. The found flag breaks the outer loop as
            // well.
            foreach (System.Xml.XmlNode node in xmpmeta.ChildNodes) {
                foreach (System.Xml.XmlNode child in node.ChildNodes) {
                    // XmlAttributeCollection's string indexer returns null for a missing
                    // attribute, so a node without both attributes falls through to the element
                    // check below.
                    System.Xml.XmlAttribute partAttribute = child.Attributes[partName];
                    System.Xml.XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null) {
                        if (partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 17) && conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                            fud = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                    }
                    if (child.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                        if (child[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 17) && child[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                            fud = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                    }
                }
                if (found) {
                    break;
                }
            }
            // Reached only when neither the attribute form nor the element form matched in any
            // node.
            if (!found) {
                fud = LanvoDex.PdfConformanceLevel.None;
            }
            return fud;
        }
        // Stores the value as given. Any value other than the default then skips detection on
        // every later read.
        set => fud = value;
    }

    /// <summary>
    /// The chain goes through the private constructor with disposeSource true, so the FileStream is
    /// disposed as soon as its bytes have been copied, and ftn becomes the trimmed in-memory copy.
    /// ftr marks that this instance owns ftn, and fuc keeps the path for SaveToFile. Both are set
    /// after Load has already run.
    /// </summary>
    public LoadedPdfDocument(string filename) : this(OpenFileStream(filename), true) {
        ftr = true;
        fuc = filename;
    }

    /// <summary>
    /// This overload chains to the public stream-and-password constructor, which neither trims nor
    /// disposes. ftn is therefore the opened file stream itself, and ftr makes ReleaseResources
    /// close it. SetPassword stores into ftx, while decryption during Load used ftm.
    /// </summary>
    public LoadedPdfDocument(string filename, string password) : this(OpenFileStream(filename), password) {
        ftr = true;
        SetPassword(password);
        fuc = filename;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream. The private constructor then copies its bytes into a
    /// trimmed stream and disposes the wrapper.
    /// </summary>
    public LoadedPdfDocument(byte[] data) : this(CreateMemoryStream(data), true) => ftr = true;

    public LoadedPdfDocument(byte[] data, string password) : this(CreateMemoryStream(data), password) {
        SetPassword(password);
        ftr = true;
    }

    /// <summary>
    /// ftu is created before the null check, so it exists even when the constructor throws. The
    /// trimmed copy is made before the source is disposed because TrimTrailingZeros reads the whole
    /// source.
    /// </summary>
    private LoadedPdfDocument(System.IO.Stream stream, bool disposeSource) {
        ftu = new System.IO.MemoryStream();
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        // Load receives the copy, not the caller's stream, so every later read, including
        // signature byte ranges, works on the trimmed bytes.
        System.IO.Stream trimmedStream = this.TrimTrailingZeros(stream);
        if (disposeSource) {
            stream.Dispose();
        }
        Load(trimmedStream);
    }

    /// <summary>
    /// The caller keeps ownership of stream. It is only read, from position 0 to the end, and ftr
    /// stays false, so ReleaseResources does not close ftn. The stream must support Length and
    /// Position because TrimTrailingZeros uses them.
    /// </summary>
    public LoadedPdfDocument(System.IO.Stream stream) {
        ftu = new System.IO.MemoryStream();
        if (stream == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        System.IO.Stream trimmedStream = this.TrimTrailingZeros(stream);
        Load(trimmedStream);
    }

    /// <summary>
    /// No trimming is done here. The caller's stream becomes ftn directly, so it must stay open,
    /// readable and seekable for the document's lifetime; Load checks the last two.
    /// </summary>
    public LoadedPdfDocument(System.IO.Stream stream, string password) {
        ftu = new System.IO.MemoryStream();
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        if (password == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        // ftm must be set before Load because CheckEncryption reads it to open an encrypted file.
        // A null password is rejected just above, while the other constructors leave ftm null,
        // which CheckEncryption turns into an empty string.
        ftm = password;
        Load(stream);
    }

    /// <summary>
    /// The finalizer passes false, so page render handles are left alone. ftn is still closed when
    /// ftr is set, unless Dispose already ran and suppressed finalization.
    /// </summary>
    ~LoadedPdfDocument() {
        ReleaseResources(false);
    }

    /// <summary>
    /// Tries read-write access with FileShare.Read so that the stream can be written back later. It
    /// falls back to read-only access when the file has the ReadOnly attribute or when the
    /// read-write open throws IOException, for example when another process holds the file. Other
    /// exceptions, such as UnauthorizedAccessException, pass through.
    /// </summary>
    private static System.IO.Stream OpenFileStream(string filename) {
        if (filename == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        if (!System.IO.File.Exists(filename)) throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);
        bool isReadOnly = ((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0);
        if (isReadOnly) {
            return fileInfo.OpenRead();
        }
        else {
            try {
                System.IO.FileStream writableFileStream = fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
                return writableFileStream;
            }
            catch (System.IO.IOException) {
                return fileInfo.OpenRead();
            }
        }
    }

    private static System.IO.Stream CreateMemoryStream(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data);
        return memoryStream;
    }

    /// <summary>
    /// Saves into ftu first, then requires ftn to be writable. With incremental update, the writer
    /// is positioned from its own state and WriteDocument appends. Otherwise the whole document is
    /// saved over ftn from offset 0. A file opened read-only through the password constructor has a
    /// read-only ftn and throws here.
    /// </summary>
    public void SaveToFile() {
        Save(ftu);
        if (!ftn.CanWrite) throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        PdfWriteContext writer = new PdfWriteContext(ftn);
        try {
            if (FileStructure.IncrementalUpdate) {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else {
                writer.ᜁ(0L);
                Save(ftn);
            }
            // Documents not opened from a path have no fuc, so the result stays only in ftn.
            if (string.IsNullOrEmpty(fuc)) {
                return;
            }
            // FileMode.Open requires the file to still exist. The whole of ftn is then copied over
            // it from the start, and the int cast limits this copy to streams shorter than 2 GB.
            System.IO.FileStream fileStream = new System.IO.FileStream(fuc, System.IO.FileMode.Open, System.IO.FileAccess.Write);
            try {
                int length = (int)ftn.Length;
                ftn.Position = 0L;
                byte[] bytes = new byte[length];
                ftn.Read(bytes, 0, length);
                fileStream.Write(bytes, 0, length);
                fileStream.Flush();
            }
            finally {
                if (fileStream != null) {
                    ((System.IDisposable)fileStream).Dispose();
                }
            }
        }
        finally {
            if (writer != null) {
                ((System.IDisposable)writer).Dispose();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached. Otherwise it creates an empty form widget and
    /// stores a reference to it in the catalog, so the Form getter returns this widget from now on.
    /// </summary>
    public void CreateForm() {
        if (ftp != null) return;
        ftp = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 9), (IPdfObject)new PdfObjectReference((IPdfElement)ftp));
        Catalog.ᜀ(ftp);
    }

    /// <summary>
    /// Validates the name and builds Form if needed; when a form exists, its field list must be
    /// non-empty. It then locates the named signature field and resolves its signature dictionary,
    /// whether direct or indirect. It reads the bytes covered by the byte range array from ftn and
    /// passes them to the verifier built from that dictionary. Any failure inside the try block
    /// becomes an ArgumentException naming the signature.
    /// </summary>
    internal override bool VerifySignature(string signatureName) {
        if (signatureName == null) throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        if (signatureName == "") throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            if (form.FieldsWidget.Count == 0) throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null) throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), signatureName));
        PdfDictionaryObject fieldDictionary = field.Dictionary;
        try {
            PdfDictionaryObject signature;
            if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) is PdfObjectReference) {
                signature = (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfObjectReference).ᜅ() as PdfDictionaryObject;
            }
            else signature = fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfDictionaryObject;
            // If the first key gives no array, a second key is tried, so either key can hold the
            // byte range.
            PdfArrayObject byteRange = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfArrayObject;
            if (byteRange == null) {
                byteRange = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfArrayObject;
            }
            byte[] signedBytes = this.ReadByteRange(byteRange);
            // When the field after the match carries a name different from signatureName, its byte
            // range is read instead. Those bytes go to the verifier built from the first field's
            // signature dictionary.
            LanvoDex.Widget.PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
            PdfDictionaryObject nextDictionary = nextField.Dictionary;
            if (nextDictionary != null && nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) != null) {
                if ((nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfStringObject).ᜆ() != signatureName) {
                    byteRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfArrayObject;
                    if (byteRange == null) {
                        byteRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfArrayObject;
                    }
                    byte[] nextBytes = this.ReadByteRange(byteRange);
                    return PdfSignatureVerifier.ᜀ(signature).ᜀ(nextBytes);
                }
            }
            return PdfSignatureVerifier.ᜀ(signature).ᜀ(signedBytes);
        }
        catch {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), signatureName));
        }
    }

    /// <summary>
    /// Linear scan in field order, where the first match wins. It skips widgets that are not
    /// signature fields and fields without a dictionary or name entry, and returns null when
    /// nothing matches.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string name) {
        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) continue;
            PdfDictionaryObject dictionary = field.Dictionary;
            if (dictionary == null) continue;
            if (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) == null) continue;
            if ((dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfStringObject).ᜆ() == name) {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the field after the match, or the match itself when it is the last field. If the
    /// next entry is not a signature widget, the as cast gives null. With no match at all, the
    /// result is the cast of the final entry, which may be null.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(LanvoDex.Widget.PdfFormWidget form, string name) {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) continue;
            PdfDictionaryObject dictionary = field.Dictionary;
            if (dictionary == null) continue;
            if (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) == null) continue;
            if ((dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfStringObject).ᜆ() == name) {
                if (i == form.FieldsWidget.Count - 1) return field;
                return form.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            }
        }
        return field;
    }

    /// <summary>
    /// Finds the named field with the same rules as FindSignatureField and returns the verifier's
    /// ᜄ() result for the first match. The result is null when no field matches, and a failure
    /// while reading the matched field becomes an ArgumentException.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName) {
        if (signatureName == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        if (signatureName == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
            }
            if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
            }
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) continue;
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (fieldDictionary == null) continue;
            if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 15)) == null) continue;
            if ((fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfStringObject).ᜆ() != signatureName) continue;
            try {
                PdfDictionaryObject signature;
                if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfObjectReference) signature = (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfObjectReference).ᜅ() as PdfDictionaryObject;
                else signature = fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfDictionaryObject;
                return PdfSignatureVerifier.ᜀ(signature).ᜄ();
            }
            catch {
                throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 15), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetSignatureContents, but it returns the bytes of a string entry read
    /// straight from the signature dictionary, without building a verifier.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName) {
        if (signatureName == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        if (signatureName == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
            }
            if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
            }
        }
        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) continue;
            PdfDictionaryObject fieldDictionary = field.Dictionary;
            if (fieldDictionary == null) continue;
            if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) == null) continue;
            if ((fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfStringObject).ᜆ() != signatureName) continue;
            try {
                PdfDictionaryObject signature;
                if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfObjectReference) signature = (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfObjectReference).ᜅ() as PdfDictionaryObject;
                else signature = fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfDictionaryObject;
                return (signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfStringObject).ᜎ();
            }
            catch {
                throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 1), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the array as start and length pairs; integer division ignores an odd trailing element.
    /// A first pass checks every pair against ftn's length and sums the lengths before anything is
    /// allocated, and a second pass concatenates the ranges. For example, [0, 100, 300, 50] on a
    /// 400-byte stream gives 150 bytes: bytes 0 to 99, then 300 to 349.
    /// </summary>
    private byte[] ReadByteRange(PdfArrayObject byteRange) {
        long streamLength = ftn.Length;
        long totalLength = 0;
        for (int i = 0; i < byteRange.ᜈ() / 2; i++) {
            int start = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
            int length = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            if (start < 0 || length < 0 || (long)start + length > streamLength) {
                throw new System.ArgumentOutOfRangeException("byteRange");
            }
            totalLength += length;
            // The total is capped by the stream length and int.MaxValue, so overlapping or
            // repeated ranges can't force a huge allocation. For example, [0, 300, 0, 300] on a
            // 400-byte stream sums to 600 and throws.
            if (totalLength > streamLength || totalLength > int.MaxValue) {
                throw new System.ArgumentOutOfRangeException("byteRange");
            }
        }
        byte[] result = new byte[(int)totalLength];
        int bufferOffset = 0;
        for (int i = 0; i < byteRange.ᜈ() / 2; i++) {
            int length = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            this.ReadAt(result, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), bufferOffset, length);
            bufferOffset += length;
        }
        return result;
    }

    /// <summary>
    /// Saves and restores ftn's position around the read, so callers that read ftn sequentially are
    /// not disturbed.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count) {
        long streamPos = ftn.Position;
        ftn.Seek(position, System.IO.SeekOrigin.Begin);
        int reads = ftn.Read(buffer, offset, count);
        ftn.Seek(streamPos, System.IO.SeekOrigin.Begin);
        return reads;
    }

    /// <summary>
    /// Replaces any cached attachment collection with a new empty one and registers it through the
    /// catalog. Attachments loaded earlier are no longer returned by the Attachments property.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
        ftw = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(ftw);
        return ftw;
    }

    /// <summary>
    /// Replaces ftq and overwrites the catalog entry with a reference to the new empty collection.
    /// The Bookmarks getter calls this when the catalog has no outlines.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
        ftq = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 5), (IPdfObject)new PdfObjectReference((IPdfElement)ftq));
        return ftq;
    }

    /// <summary>
    /// Chooses between a full rewrite and an incremental append. A rewrite happens when the
    /// security setting differs from the loaded encryption state, when the encryptor of an
    /// encrypted file asks for it, when incremental update is off, or when the header version
    /// differs from FileStructure.Version. For example, a 1.4 file whose FileStructure.Version was
    /// set to 1.7 is rewritten.
    /// </summary>
    public override void Save(System.IO.Stream stream) {
        PdfWriteContext writer = new PdfWriteContext(stream);
        try {
            ᜠ();
            bool rewrite = Security.Enabled != fto;
            if (!rewrite && fto) rewrite = Security.Encryptor.oal();
            if (!rewrite) rewrite = !FileStructure.IncrementalUpdate;
            // Passing false reads the header again without changing IncrementalUpdate.
            if (!rewrite) rewrite = this.GetFileVersion(false) != FileStructure.Version;
            if (rewrite) {
                sprᯭ crossTable = CrossTable;
                // A fresh cross table built from the current one is used only for this write. The
                // finally block restores the original, so the document stays usable and can be
                // saved again.
                base.ᜀ(new sprᯭ(crossTable.ᜉ(), crossTable.ᜇ()));
                CrossTable.ᜂ((LanvoDex.PdfDocumentBase)this);
                try {
                    WriteDocument(writer);
                }
                finally {
                    base.ᜀ(crossTable);
                }
            }
            else {
                // The incremental path copies the original bytes unchanged, and WriteDocument then
                // appends the new objects after them.
                this.CopyOriginal(writer);
                WriteDocument(writer);
            }
        }
        finally {
            if (writer != null) {
                ((System.IDisposable)writer).Dispose();
            }
        }
    }

    /// <summary>
    /// An empty form is created only when there is at least one field to add and none exists. Each
    /// field is added together with the page it belongs to.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields) {
        if (fields.Count > 0 && Form == null) CreateForm();
        for (int i = 0; i < fields.Count; i++) {
            LanvoDex.Fields.PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArrayObject> annotations) {
        LanvoDex.PdfPageBase clonedPage = Pages.ᜀ(document, page, annotations);
        return clonedPage;
    }

    /// <summary>
    /// Usually already set by SyncXmpMetadata during Load when the trailer has an information
    /// dictionary. Otherwise the trailer entry is resolved here, and the base implementation is
    /// used when it is absent.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation DocumentInformation {
        get {
            if (ftt != null) return ftt;
            PdfDictionaryObject trailer = CrossTable.ᜋ();
            PdfDictionaryObject info = sprᯭ.ᜂ(trailer.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfDictionaryObject;
            if (info == null) {
                ftt = base.DocumentInformation;
            }
            else {
                ftt = new LanvoDex.PdfDocumentInformation(info, Catalog);
            }
            return ftt;
        }
    }

    /// <summary>
    /// Unlike Form, this never returns null: it creates an empty form when the catalog has none.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm() {
        LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
        if (form == null) {
            CreateForm();
        }
        return Form;
    }

    /// <summary>
    /// Release first, then suppress the finalizer, which would only find fts already set.
    /// </summary>
    public override void Dispose() {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    void System.IDisposable.Dispose() {
        Dispose();
    }

    /// <summary>
    /// The fts guard makes repeated calls do nothing, which matters because Close calls Dispose and
    /// CheckEncryption calls Close. Page render handles are disposed only on an explicit dispose.
    /// The stream is closed only when ftr shows that this instance opened it, while references are
    /// cleared in both cases.
    /// </summary>
    private void ReleaseResources(bool disposing) {
        if (fts) return;
        fts = true;
        if (disposing) {
            if (Pages.Count > 0) {
                for (int i = 0; i < Pages.Count; i++) {
                    LanvoDex.PdfPageBase page = Pages[i];
                    PdfResourceHandle renderPage = page.RenderPage;
                    if (renderPage != null) {
                        renderPage.Dispose();
                    }
                }
            }
        }
        if (ftr) {
            if (ftn != null) {
                ftn.Close();
                ftn.Dispose();
            }
        }
        ftn = null;
        ftp = null;
        MPages = null;
        ftq = null;
    }

    /// <summary>
    /// Closing also disposes, so a closed document can't be used again.
    /// </summary>
    public override void Close(bool completely) {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    /// <summary>
    /// A shallow copy shares ftn, the cross table, the catalog, the caches and the fts flag.
    /// Disposing either copy closes the stream both rely on when ftr is set.
    /// </summary>
    public override object Clone() {
        return MemberwiseClone();
    }

    /// <summary>
    /// Reuses or creates a page-label dictionary in the catalog and replaces its number array. For
    /// each kid of the root page node, it appends the starting page index and then the matching ftz
    /// entry, or a new default PdfPageNumber when that entry is null. For example, kids holding 3
    /// and 2 pages give [0, label0, 3, label1].
    /// </summary>
    internal void BuildPageTree() {
        PdfDictionaryObject pageLabels = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfDictionaryObject;
        if (pageLabels == null) {
            pageLabels = new PdfDictionaryObject();
            Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfObject)pageLabels);
        }
        PdfArrayObject numbers = new PdfArrayObject();
        pageLabels.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfObject)numbers);
        IPdfObject pagesReference = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16));
        PdfDictionaryObject pages = CrossTable.ᜄ(pagesReference) as PdfDictionaryObject;
        PdfArrayObject kids = pages.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfArrayObject;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜈ(); i++) {
            LanvoDex.PdfPageNumber pageNumber = ftz[i];
            if (pageNumber == null) {
                pageNumber = new LanvoDex.PdfPageNumber();
            }
            numbers.ᜃ((IPdfObject)new PdfNumber(pageIndex));
            PdfObjectReference kidReference = kids.ᜂ(i) as PdfObjectReference;
            PdfDictionaryObject kid = CrossTable.ᜄ((IPdfObject)kidReference) as PdfDictionaryObject;
            PdfArrayObject kidPages = kid.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfArrayObject;
            pageIndex += kidPages.ᜈ();
            numbers.ᜃ(((IPdfElement)pageNumber).ᜀ());
        }
    }

    /// <summary>
    /// Set once by CheckEncryption during Load; true only when the file has an encryption
    /// dictionary and the password was accepted.
    /// </summary>
    internal override bool IsEncrypted {
        get => fto;
    }

    /// <summary>
    /// The order matters. ftn must be assigned first, because GetFileVersion and the signature
    /// methods read it. The encryptor must be handed to the cross table before CreateCatalog reads
    /// the catalog. SyncXmpMetadata needs the catalog. ReadVersion may turn off incremental update,
    /// so it must follow creation of the file structure.
    /// </summary>
    private void Load(System.IO.Stream stream) {
        if (!stream.CanRead) throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Actions.PdfNamedAction.b("", 16));
        if (!stream.CanSeek) throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Actions.PdfNamedAction.b("", 16));
        ftn = stream;
        sprὣ structure = new sprὣ();
        base.ᜀ(structure);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        sprᯭ crossTable = new sprᯭ(stream);
        crossTable.ᜂ((LanvoDex.PdfDocumentBase)this);
        base.ᜀ(crossTable);
        fto = this.CheckEncryption();
        base.ᜀ(CreateCatalog());
        SyncXmpMetadata();
        ReadVersion();
        ReadTaggedPdf();
    }

    /// <summary>
    /// TaggedPdf changes only when the mark dictionary and its key are both present; otherwise it
    /// keeps its default.
    /// </summary>
    private void ReadTaggedPdf() {
        PdfDictionaryObject markInfo = CrossTable.ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfDictionaryObject;
        if (markInfo == null) return;
        if (markInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
            PdfBoolean marked = markInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    private void ReadVersion() {
        FileStructure.Version = this.GetFileVersion(true);
    }

    /// <summary>
    /// Reads the header from the start of ftn and defaults to 1.5 when the first token lacks the
    /// expected prefix, there is no second token, or the token is not in the table. The table is
    /// built once and kept in a static field shared by all instances.
    /// </summary>
    private LanvoDex.PdfVersion GetFileVersion(bool updateStructure) {
        LanvoDex.PdfVersion result = LanvoDex.PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(ftn);
        reader.ᜀ(0L);
        string headerVersion = reader.ᜂ();
        if (!headerVersion.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
            return result;
        }
        headerVersion = reader.ᜂ();
        if (headerVersion == null) {
            return result;
        }
        if (PdfVersionTable.oyn == null) {
            System.Collections.Generic.Dictionary<string, int> versions = new System.Collections.Generic.Dictionary<string, int>(8);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 0);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 1);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 2);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 3);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 4);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 5);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 6);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 7);
            PdfVersionTable.oyn = versions;
        }
        int value;
        if (PdfVersionTable.oyn.TryGetValue(headerVersion, out value)) {
            switch (value) {
            case 0: result = LanvoDex.PdfVersion.Version1_0; break;
            case 1: result = LanvoDex.PdfVersion.Version1_1; break;
            case 2:
                result = LanvoDex.PdfVersion.Version1_2;
                // For the 1.2 header, when called from ReadVersion, incremental update is turned
                // off, so Save always rewrites such files.
                if (updateStructure) {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3: result = LanvoDex.PdfVersion.Version1_3; break;
            case 4: result = LanvoDex.PdfVersion.Version1_4; break;
            case 5: result = LanvoDex.PdfVersion.Version1_5; break;
            case 6: result = LanvoDex.PdfVersion.Version1_6; break;
            case 7: result = LanvoDex.PdfVersion.Version1_7; break;
            }
        }
        return result;
    }

    /// <summary>
    /// Wraps the root dictionary from the cross table and records the pair in PdfObjects. It then
    /// runs DetectChanges, so the modified flag is known once loading ends.
    /// </summary>
    private sprᷥ CreateCatalog() {
        sprᷥ catalog = new sprᷥ(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfObject)CrossTable.ᜊ(), (IPdfObject)catalog);
        this.DetectChanges(catalog);
        return catalog;
    }

    /// <summary>
    /// Two passes, each checking one catalog entry. The entry may be an indirect reference resolved
    /// to a dictionary or a direct dictionary, and the flag is set when it contains either of two
    /// keys. The second pass is skipped once the first has set the flag, and nothing here clears
    /// it.
    /// </summary>
    private void DetectChanges(PdfDictionaryObject catalog) {
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
            if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfObjectReference) {
                PdfObjectReference reference = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfObjectReference;
                PdfDictionaryObject entry = reference.ᜅ() as PdfDictionaryObject;
                if (entry != null && entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
                    SetModified(true);
                }
                else if (entry != null && entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
                    SetModified(true);
                }
            }
            else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfDictionaryObject) {
                PdfDictionaryObject entry = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionaryObject;
                if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
                    SetModified(true);
                }
                else if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
                    SetModified(true);
                }
            }
        }
        if (IsModified()) return;
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
            if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfObjectReference) {
                PdfObjectReference reference = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfObjectReference;
                PdfDictionaryObject entry = reference.ᜅ() as PdfDictionaryObject;
                if (entry != null && entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
                    SetModified(true);
                }
                else if (entry != null && entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
                    SetModified(true);
                }
            }
            else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfDictionaryObject) {
                PdfDictionaryObject entry = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionaryObject;
                if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
                    SetModified(true);
                }
                else if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
                    SetModified(true);
                }
            }
        }
    }

    /// <summary>
    /// Resolves the information dictionary from the trailer; a direct value is wrapped in a new
    /// reference before resolution. Only for encrypted files with XMP metadata, each info string
    /// present in the dictionary is overwritten with the XMP value when that value is non-empty and
    /// differs. ftt is then built from the dictionary whether or not the file is encrypted.
    /// </summary>
    private void SyncXmpMetadata() {
        PdfDictionaryObject info = null;
        IPdfObject infoObject = CrossTable.ᜋ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16));
        if (infoObject != null) {
            if (infoObject is PdfObjectReference) {
                info = sprᯭ.ᜂ(infoObject) as PdfDictionaryObject;
            }
            else {
                PdfObjectReference reference = new PdfObjectReference(infoObject);
                info = sprᯭ.ᜂ((IPdfObject)reference) as PdfDictionaryObject;
            }
        }
        if (info != null && fto && Catalog.ᜊ() != null) {
            LanvoDex.Xmp.XmpMetadata metadata = Catalog.ᜊ();
            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)) && metadata.PDFSchema != null) {
                if (metadata.PDFSchema.ᜅ() != string.Empty) {
                    if (metadata.PDFSchema.ᜅ() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ()) {
                        info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfObject)new PdfStringObject(metadata.PDFSchema.ᜅ()));
                    }
                }
            }
            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null) {
                if (metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty) {
                    if (metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ()) {
                        info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfObject)new PdfStringObject(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
                    }
                }
            }
            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)) && metadata.DublinCoreSchema != null) {
                if (metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty) {
                    if (metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ()) {
                        info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfObject)new PdfStringObject(metadata.DublinCoreSchema.ᜂ().ᜀ()));
                    }
                }
            }
            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)) && metadata.BasicSchema != null) {
                if (metadata.BasicSchema.ᜌ() != string.Empty) {
                    if (metadata.BasicSchema.ᜌ() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ()) {
                        info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfObject)new PdfStringObject(metadata.BasicSchema.ᜌ()));
                    }
                }
            }
            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)) && metadata.BasicSchema != null) {
                // Dates are compared using DateTime.ToString() but written with an explicit format
                // string, so the stored text follows that format.
                System.DateTime dateTime = metadata.BasicSchema.ᜅ();
                if (dateTime.ToString() != string.Empty) {
                    if (dateTime.ToString() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ()) {
                        info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfObject)new PdfStringObject(metadata.BasicSchema.ᜅ().ToString(LanvoDex.Actions.PdfNamedAction.b("", 16))));
                    }
                }
            }
            if (info.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)) && metadata.BasicSchema != null) {
                System.DateTime dateTime = metadata.BasicSchema.ᜋ();
                if (dateTime.ToString() != string.Empty) {
                    if (dateTime.ToString() != (info.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringObject).ᜆ()) {
                        info.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), (IPdfObject)new PdfStringObject(metadata.BasicSchema.ᜋ().ToString(LanvoDex.Actions.PdfNamedAction.b("", 16))));
                    }
                }
            }
        }
        if (info != null) {
            ftt = new LanvoDex.PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ((IPdfObject)info, ((IPdfElement)ftt).ᜀ());
        }
    }

    /// <summary>
    /// Returns false and installs nothing when there is no encryption dictionary. A null ftm
    /// becomes an empty string, so the constructors without a password can still open files whose
    /// password check accepts an empty string. The trailer's ID array is required, and its first
    /// element is used.
    /// </summary>
    private bool CheckEncryption() {
        bool result = false;
        PdfDictionaryObject trailer = CrossTable.ᜋ();
        PdfDictionaryObject encryptDictionary = CrossTable.ᜇ();
        if (encryptDictionary == null) {
            return result;
        }
        if (ftm == null) {
            ftm = string.Empty;
        }
        IPdfObject documentId = trailer.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7));
        if (documentId == null) {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        PdfArrayObject documentIdArray = documentId as PdfArrayObject;
        PdfStringObject firstId = documentIdArray.ᜂ(0) as PdfStringObject;
        result = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 7))) {
            encryptor.ᜁ((encryptDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfBoolean).ᜃ());
        }
        encryptor.ᜁ(encryptDictionary);
        // On a rejected password, the document is closed and disposed before throwing, so the
        // constructor fails and ftn is released when this instance owns it.
        if (!encryptor.ᜀ(ftm, firstId)) {
            Close(true);
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        // On success, the encryptor is kept both in a new PdfSecurity, which Save compares against
        // fto, and in the cross table.
        encryptDictionary.ᜃ(false);
        LanvoDex.Security.PdfSecurity pdfSecurity = new LanvoDex.Security.PdfSecurity();
        pdfSecurity.Encryptor = encryptor;
        base.ᜀ(pdfSecurity);
        CrossTable.ᜀ(encryptor);
        return result;
    }

    /// <summary>
    /// Resolves the form from a catalog entry and reads its field array. When the catalog has a
    /// second entry and the field array is empty, the form is taken from that second entry instead.
    /// Because fields starts as an empty array, this also applies when the first lookup found
    /// nothing.
    /// </summary>
    private PdfDictionaryObject GetAcroForm() {
        sprᷥ catalog = Catalog;
        PdfDictionaryObject form = sprᯭ.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16))) as PdfDictionaryObject;
        PdfArrayObject fields = new PdfArrayObject();
        if (form != null) {
            if (form.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))) {
                fields = form.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfArrayObject;
            }
        }
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))) {
            if (fields.ᜈ() == 0) {
                form = sprᯭ.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16))) as PdfDictionaryObject;
            }
        }
        return form;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary; the
    /// Attachments getter relies on that.
    /// </summary>
    private PdfDictionaryObject GetAttachmentDictionary() {
        sprᷥ catalog = Catalog;
        PdfDictionaryObject attachmentDictionary = sprᯭ.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1))) as PdfDictionaryObject;
        return attachmentDictionary;
    }

    /// <summary>
    /// Page labels are rebuilt only if PageNumber was set. Then the cross table is written through
    /// the writer, and the trailer writer is created last, after the objects it follows.
    /// </summary>
    private void WriteDocument(PdfWriteContext writer) {
        writer.ᜀ((LanvoDex.PdfDocumentBase)this);
        if (fua) {
            BuildPageTree();
        }
        CrossTable.ᜅ(writer);
        sprṁ trailerWriter = new sprṁ(writer);
        base.ᜀ(trailerWriter);
    }

    /// <summary>
    /// Reads all of ftn from offset 0 in one call into a buffer sized to its length, so the int
    /// cast limits this to streams shorter than 2 GB. It leaves ftn's position at the end.
    /// </summary>
    private void CopyOriginal(PdfWriteContext writer) {
        long length = ftn.Length;
        byte[] bytes = new byte[length];
        ftn.Position = 0;
        ftn.Read(bytes, 0, (int)length);
        writer.ᜀ(bytes);
    }

    /// <summary>
    /// Loads the whole stream into memory, drops trailing zero bytes, and returns a new
    /// MemoryStream holding the rest. For example, a 10-byte stream whose last 3 bytes are zero
    /// becomes a 7-byte stream. The returned stream's position is left at its end by the Write
    /// call.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream) {
        byte[] bytes = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(bytes, 0, bytes.Length);
        int lastIndex = bytes.Length - 1;
        while (bytes[lastIndex] == 0) {
            lastIndex--;
        }
        byte[] trimmed = new byte[lastIndex + 1];
        System.Array.Copy(bytes, trimmed, lastIndex + 1);
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        memoryStream.Write(trimmed, 0, trimmed.Length);
        return memoryStream;
    }
}
