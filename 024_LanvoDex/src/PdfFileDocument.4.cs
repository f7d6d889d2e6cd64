internal partial class PdfFileDocument : LanvoDex.PdfDocumentBase, System.IDisposable {
    /// <summary>
    /// Only DetectPendingChanges sets this to true, and only when the catalog entries it checks are
    /// present; nothing shown resets it to false.
    /// </summary>
    internal bool PendingChanges {
        get {
            return jrr;
        }
        set {
            jrr = value;
        }
    }
    /// <summary>
    /// The setter does not change what the getter returns. It appends the value to jrp, which is
    /// created on first use, and sets jrq so that the next WriteIncrementalUpdate calls
    /// RebuildPageTree. That method reads the values in order, one per kid of the page tree root.
    /// </summary>
    public override LanvoDex.PdfPageNumber PageNumber {
        get {
            return jro;
        }
        set {
            if (jrp == null) {
                jrp = new LanvoDex.PdfPageNumberCollection();
            }
            jrq = true;
            jrp.Add(value);
        }
    }
    internal string Password {
        get {
            return jrn;
        }
        set {
            jrn = value;
        }
    }
    /// <summary>
    /// The collection is built once and cached in jrm. An existing catalog dictionary is wrapped
    /// and handed to the catalog. When there is none, CreateAttachments builds an empty collection
    /// instead, so the getter never returns null after the first read.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments {
        get {
            if (jrm == null) {
                IObjectWriter attachmentsDictionary = FindAttachmentsDictionary();
                if (attachmentsDictionary != null) {
                    jrm = new LanvoDex.Attachments.PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    Catalog.ᜀ(jrm);
                } else {
                    CreateAttachments();
                }
            }

            return jrm;
        }
    }
    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept. The setter stores RGB for any other value, and the
    /// getter also reports RGB if jrl holds anything else, for example an unset default.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace {
        get {
            if (jrl == LanvoDex.Graphics.PdfColorSpace.RGB || jrl == LanvoDex.Graphics.PdfColorSpace.CMYK || jrl == LanvoDex.Graphics.PdfColorSpace.GrayScale) {
                return jrl;
            }

            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        set {
            if (value != LanvoDex.Graphics.PdfColorSpace.GrayScale && value != LanvoDex.Graphics.PdfColorSpace.RGB && value != LanvoDex.Graphics.PdfColorSpace.CMYK) {
                jrl = LanvoDex.Graphics.PdfColorSpace.RGB;
            } else {
                jrl = value;
            }
        }
    }
    /// <summary>
    /// The Form getter reads this flag only when the catalog yields no form dictionary. In that
    /// case true makes the getter create an empty form and register it in the catalog.
    /// </summary>
    public bool HasFormFields {
        get {
            return jrv;
        }
        set {
            jrv = value;
        }
    }
    /// <summary>
    /// The form is cached in jre and is resolved in this order: wrap the dictionary from
    /// GetCatalogDictionary; else create an empty form if HasFormFields is true; else scan page
    /// annotations, at most once per document because of jrf. If all three leave jre null, later
    /// reads repeat the first two steps but skip the scan.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form {
        get {
            if (jre == null) {
                IObjectWriter formDictionary = GetCatalogDictionary();

                if (formDictionary != null) {
                    jre = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
                    Catalog.ᜀ(jre);
                } else if (HasFormFields) {
                    jre = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfReference(jre));
                    Catalog.ᜀ(jre);
                }
                if (jre == null && !jrf) {
                    jrf = true;
                    ImportFieldsFromAnnotations();
                }
                // This runs only for a form wrapped from an existing dictionary. A boolean entry
                // in that dictionary is passed to jre.ᜄ; a missing or non-boolean entry passes
                // false.
                if (formDictionary != null && jre != null) {
                    if (formDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 4)) && formDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) is PdfBoolean) {
                        jre.ᜄ((formDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfBoolean).ᜃ());
                    } else {
                        jre.ᜄ(false);
                    }
                }
            }

            return jre;
        }
    }
    /// <summary>
    /// The scratch form only turns each annotation into a field. The real form is created on the
    /// first annotation that yields a field, so a document with no such annotations keeps jre null.
    /// Each match adds both the annotation dictionary and the field object to the real form.
    /// </summary>
    private void ImportFieldsFromAnnotations() {
        LanvoDex.Widget.PdfFormWidget scratchForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        LanvoDex.Fields.PdfField field = null;
        // When PdfPageBase.efd is set, no annotations are scanned, and jre is left as it was.
        if (LanvoDex.PdfPageBase.efd) {
            return;
        }
        for (int pageIndex = 0; pageIndex < Pages.Count; pageIndex++) {
            // Pages that are not PdfPageWidget instances have no annotation list to read and are
            // skipped.
            LanvoDex.PdfPageWidget page = Pages[pageIndex] as LanvoDex.PdfPageWidget;
            if (page == null) {
                continue;
            }
            foreach (IObjectWriter annotation in page.TerminalAnnotation) {
                field = scratchForm.FieldsWidget.ᜀ(annotation);
                if (field == null) {
                    continue;
                }
                if (jre == null) {
                    jre = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.ᜀ(jre);
                }
                jre.TerminalFields.Add(annotation);
                jre.FieldsWidget.ᜀ(field);
            }
        }
    }
    /// <summary>
    /// If the catalog has an "Outlines" entry, the resolved object is wrapped and jrg.ᜈ is called
    /// once on the new collection. Without that entry, CreateBookmarks builds an empty collection
    /// and registers it in the catalog, so the result is never null.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks {
        get {
            if (jrg == null && Catalog.ᜆ("Outlines")) {
                IObjectWriter outlines = PdfCrossTable.ᜂ(Catalog.ᜈ("Outlines")) as IObjectWriter;
                jrg = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                jrg.ᜈ();
            }
            if (jrg == null) {
                jrg = CreateBookmarks();
            }

            return jrg;
        }
    }
    /// <summary>
    /// One helper is created per document on first access and then reused.
    /// </summary>
    internal PdfDocumentHelper GetDocumentHelper {
        get {
            if (jrw == null) {
                jrw = new PdfDocumentHelper(this);
            }

            return jrw;
        }
    }
    /// <summary>
    /// Any cached value other than None is returned without reading the file, whether it was set or
    /// detected earlier. A None result does not count as cached, so each read re-runs the output
    /// intent scan and the XMP scan until something matches.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel {
        get {
            if (jrt != LanvoDex.PdfConformanceLevel.None) {
                return jrt;
            }
            IPdfObject outputIntentsObject = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11));
            // The output intents entry may be stored inline or behind a reference, so a reference
            // is resolved before the cast to an array.
            if (outputIntentsObject is PdfReference) {
                outputIntentsObject = (outputIntentsObject as PdfReference).ᜅ();
            }
            PdfArray outputIntents = outputIntentsObject as PdfArray;

            if (outputIntents != null) {
                for (int index = 0; index < outputIntents.ᜊ(); index++) {
                    IObjectWriter intent = outputIntents.ᜂ(index) as IObjectWriter;
                    // Each array element may be an inline dictionary or a reference to one.
                    // Elements that are neither are skipped.
                    if (intent == null && outputIntents.ᜂ(index) is PdfReference) {
                        intent = (outputIntents.ᜂ(index) as PdfReference).ᜅ() as IObjectWriter;
                    }
                    if (intent == null) {
                        continue;
                    }
                    PdfName subtype = intent.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfName;
                    // The first test needs only the subtype and picks Pdf_A1B. The second test
                    // also needs a version string in the document information dictionary and picks
                    // Pdf_X1A2001. Either match ends the loop.
                    if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                        jrt = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 11) && DocumentInformation.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 11))) {
                        PdfString version = DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfString;
                        if (version.ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            jrt = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP scan runs when the catalog has no output intent array, or when the intent
            // scan chose Pdf_A1B. If no XMP node matches, jrt is reset to None, and this also
            // discards a Pdf_A1B taken from the output intents.
            if (outputIntents == null || jrt == LanvoDex.PdfConformanceLevel.Pdf_A1B) {
                string partName = LanvoDex.Actions.PdfNamedAction.b("", 11);
                string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 11);
                System.Xml.XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;

                // The scan goes two levels deep: each child of the xmpmeta element, then each
                // child of that child. A node is first tested by its attributes, then by its child
                // elements. The first match sets found and leaves both loops.
                foreach (System.Xml.XmlNode description in xmpmeta.ChildNodes) {
                    foreach (System.Xml.XmlNode node in description.ChildNodes) {
                        System.Xml.XmlAttribute partAttribute = node.Attributes[partName];
                        System.Xml.XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
                        if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 11) && conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            jrt = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        // The tests on child elements run only when the node's inner XML contains
                        // the given text. Other nodes are skipped after the attribute test.
                        if (!node.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 11))) {
                            continue;
                        }
                        if (node[partName] != null && node[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 11) && node[conformanceName] != null && node[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            jrt = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (node[partName] != null && node[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 11) && node[conformanceName] != null && node[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            jrt = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                            found = true;
                            break;
                        }
                        if (node[partName] != null && node[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 11) && node[conformanceName] != null && node[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            jrt = LanvoDex.PdfConformanceLevel.Pdf_A2A;
                            found = true;
                            break;
                        }
                    }
                    if (found) {
                        break;
                    }
                }
                if (!found) {
                    jrt = LanvoDex.PdfConformanceLevel.None;
                }
            }

            return jrt;
        }
        set {
            jrt = value;
        }
    }
    /// <summary>
    /// The file is opened and passed on with true, so the file stream is disposed once its bytes
    /// are copied. jrh makes Dispose close the copy in jrc, and jrs keeps the path for SaveToFile.
    /// </summary>
    public PdfFileDocument(string A_0) : this(OpenFile(A_0), true) {
        jrh = true;
        jrs = A_0;
    }
    /// <summary>
    /// The password reaches LoadDocument through jrb in the chained constructor. It is also kept in
    /// Password once loading has finished.
    /// </summary>
    public PdfFileDocument(string A_0, string A_1) : this(OpenFile(A_0), A_1, true) {
        jrh = true;
        Password = A_1;
        jrs = A_0;
    }
    /// <summary>
    /// The array is wrapped in a MemoryStream that is disposed after copying. jrs stays unset, so
    /// SaveToFile returns after saving into jrk and writes no file.
    /// </summary>
    public PdfFileDocument(byte[] A_0) : this(CreateStream(A_0), true) {
        jrh = true;
    }
    /// <summary>
    /// This chains to the public (Stream, string) constructor, so a null password throws
    /// ArgumentNullException before anything is loaded.
    /// </summary>
    public PdfFileDocument(byte[] A_0, string A_1) : this(CreateStream(A_0), A_1) {
        Password = A_1;
        jrh = true;
    }
    /// <summary>
    /// The source is copied into a new MemoryStream before loading, so the document reads only its
    /// own copy. A_1 decides whether the caller's stream is disposed. A null stream throws before
    /// anything is allocated except jrk.
    /// </summary>
    internal PdfFileDocument(System.IO.Stream A_0, bool A_1) {
        jrk = new System.IO.MemoryStream();
        if (A_0 != null) {
            System.IO.Stream content = CopyStream(A_0);
            if (A_1)
                A_0.Dispose();
            LoadDocument(content);
        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

    }
    /// <summary>
    /// jrb must be set before LoadDocument, because LoadDocument passes it by reference to
    /// Security.ᜀ.
    /// </summary>
    internal PdfFileDocument(System.IO.Stream A_0, string A_1, bool A_2) {
        jrk = new System.IO.MemoryStream();
        if (A_0 != null) {
            System.IO.Stream content = CopyStream(A_0);
            if (A_2) {
                A_0.Dispose();
            }

            jrb = A_1;
            LoadDocument(content);
        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

    }
    /// <summary>
    /// The caller keeps ownership of A_0, which is copied but not disposed. jrh is set after
    /// loading, so Dispose will close the internal copy in jrc.
    /// </summary>
    public PdfFileDocument(System.IO.Stream A_0) {
        jrk = new System.IO.MemoryStream();
        if (A_0 != null) {
            System.IO.Stream content = CopyStream(A_0);
            LoadDocument(content);
        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        jrh = true;
    }
    /// <summary>
    /// Both the stream and the password must be non-null. The password is stored in jrb before the
    /// copy is loaded.
    /// </summary>
    public PdfFileDocument(System.IO.Stream A_0, string A_1) {
        jrk = new System.IO.MemoryStream();
        if (A_0 != null) {
            if (A_1 != null) {
                jrb = A_1;
                System.IO.Stream content = CopyStream(A_0);
                LoadDocument(content);
            } else {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }

        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

    }
    /// <summary>
    /// The finalizer passes false, so the page renderers are skipped, but the owned streams are
    /// still released.
    /// </summary>
    ~PdfFileDocument() {
        Dispose(false);
    }
    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException. A file
    /// without the read-only attribute is opened for reading with shared read access, and OpenRead
    /// is tried once more if that raises IOException. A read-only file goes straight to OpenRead.
    /// </summary>
    private static System.IO.Stream OpenFile(string A_0) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

        if (System.IO.File.Exists(A_0)) {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(A_0);

            bool isReadOnly = (fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
            if (!isReadOnly) {
                System.IO.FileStream stream;

                try {
                    stream = fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                } catch (System.IO.IOException) {
                    stream = fileInfo.OpenRead();
                }

                return stream;
            }
            System.IO.FileStream readOnlyStream = fileInfo.OpenRead();
            return readOnlyStream;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13));
    }
    /// <summary>
    /// The MemoryStream wraps the caller's array directly; the constructors then copy it through
    /// CopyStream before loading.
    /// </summary>
    private static System.IO.Stream CreateStream(byte[] A_0) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        System.IO.MemoryStream stream = new System.IO.MemoryStream(A_0);
        return stream;
    }
    /// <summary>
    /// jrc must be writable, or a PdfException is thrown. Under the same conditions that make Save
    /// write incrementally, the update is written straight into jrc. Otherwise the document is
    /// saved into jrk, and when a source path is known, jrc's bytes are written to that file.
    /// FileMode.Open requires the file to still exist.
    /// </summary>
    public void SaveToFile() {
        jrc.Position = 0L;
        if (!jrc.CanWrite) {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }

        using (PdfWriter writer = new PdfWriter(jrc)) {
            if (Security.Enabled == jrd && (!jrd || !Security.Encryptor.vcl()) && FileStructure.IncrementalUpdate && jrc.CanWrite) {
                writer.ᜁ(0L);
                Save(jrc);
                return;
            }

            Save(jrk);
            if (string.IsNullOrEmpty(jrs)) {
                return;
            }

            using (System.IO.FileStream file = new System.IO.FileStream(jrs, System.IO.FileMode.Open, System.IO.FileAccess.Write)) {
                int length = (int)jrc.Length;
                jrc.Position = 0L;
                byte[] buffer = new byte[length];
                jrc.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }
    /// <summary>
    /// This does nothing when a form is already cached. Otherwise it creates an empty form, stores
    /// a reference to it in the catalog and hands it to the catalog. GetForm and AddFields rely on
    /// this to make Form non-null.
    /// </summary>
    public void EnsureFormWidget() {
        if (jre == null) {
            jre = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 6), new PdfReference(jre));
            Catalog.ᜀ(jre);
        }
    }
    /// <summary>
    /// An empty or null name throws ArgumentException, and a form with no fields throws
    /// ApplicationException. The named field's signature dictionary may be inline or referenced; if
    /// it is missing, the result is false. The bytes covered by the byte range are checked with
    /// SignatureHelper. A valid result also needs the last range to end exactly at jrc's length, so
    /// bytes after it give false. Example: [0 100 300 50] covers up to 350, so a 360-byte stream
    /// gives false.
    /// </summary>
    internal override bool VerifySignature(string A_0) {
        if (A_0 == null || A_0 == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, A_0);
        if (field == null) {
            throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), A_0));
        }

        IObjectWriter fieldDictionary = field.Dictionary;

        try {
            IObjectWriter signature;
            if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) is PdfReference) {
                signature = (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfReference).ᜅ() as IObjectWriter;
            } else {
                signature = fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as IObjectWriter;
            }
            if (signature == null) {
                return false;
            }

            PdfArray byteRange = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfArray;
            byte[] signedBytes = ReadSignedBytes(byteRange);
            bool isValid = SignatureHelper.ᜀ(signature).ᜀ(signedBytes);
            if (isValid) {
                int coveredLength = 0;
                // With fewer than two range entries, coveredLength stays 0, and a valid signature
                // then passes only for an empty stream.
                if (byteRange.ᜊ() >= 2) {
                    int lastOffset = (byteRange.ᜂ(byteRange.ᜊ() - 2) as PdfNumber).ᜀ();
                    int lastLength = (byteRange.ᜂ(byteRange.ᜊ() - 1) as PdfNumber).ᜀ();
                    coveredLength = lastOffset + lastLength;
                }
                if (jrc.Length != coveredLength) {
                    isValid = false;
                }
            }
            return isValid;
        } catch (System.Exception) {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), A_0));
        }
    }
    internal bool FailsVerification(string A_0) {
        return !VerifySignature(A_0);
    }
    /// <summary>
    /// This returns the first signature field whose Signature.SignatureName equals A_1, or whose
    /// dictionary string entry equals A_1. Fields of other types are skipped, and null is returned
    /// when nothing matches.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget A_0, string A_1) {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int index = 0; index < A_0.FieldsWidget.Count; index++) {
            field = A_0.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) {
                continue;
            }
            IObjectWriter dictionary = field.Dictionary;

            if (field.Signature != null && field.Signature.SignatureName == A_1) {
                return field;
            }
            if (dictionary != null && dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) != null && (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfString).ᜆ() == A_1) {
                return field;
            }
        }
        return null;
    }
    /// <summary>
    /// This returns true as soon as a signature field holds an array entry containing a dictionary
    /// whose string entry equals a given value. It also returns true when the resolved catalog
    /// dictionary has a given key. A form with no fields throws ApplicationException.
    /// </summary>
    internal bool HasSignatures() {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }

        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++) {
            field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) {
                continue;
            }
            IObjectWriter dictionary = field.Dictionary;
            if (!dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 4))) {
                continue;
            }

            PdfArray entries = PdfCrossTable.ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4))) as PdfArray;
            foreach (IObjectWriter entry in entries) {
                if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 4)) && (PdfCrossTable.ᜂ(entry.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4))) as PdfString).ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 4)) {
                    return true;
                }
            }
        }

        IObjectWriter permissions = PdfCrossTable.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4))) as IObjectWriter;
        if (permissions == null || !permissions.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 4))) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// This uses the same match as HasSignatures and removes each matching signature field from
    /// FieldsWidget. It then deletes a key from the catalog dictionary it resolves when that key is
    /// present.
    /// </summary>
    internal void RemoveSignatureFields() {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }

        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++) {
            field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) {
                continue;
            }
            IObjectWriter dictionary = field.Dictionary;
            if (!dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
                continue;
            }

            PdfArray entries = PdfCrossTable.ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfArray;
            foreach (IObjectWriter entry in entries) {
                if (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 5)) && (PdfCrossTable.ᜂ(entry.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfString).ᜆ() == LanvoDex.Actions.PdfNamedAction.b("", 5)) {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        IObjectWriter permissions = PdfCrossTable.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5))) as IObjectWriter;
        if (permissions.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
            permissions.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }
    /// <summary>
    /// A field matches when its dictionary string entry or its Signature.SignatureName equals A_1.
    /// For the first match, the next entry is returned, cast to a signature field, so it is null if
    /// that entry is not one. A match in the last position returns itself. With no match, the
    /// result of casting the last field is returned, which is null unless that field is a signature
    /// field.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(LanvoDex.Widget.PdfFormWidget A_0, string A_1) {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int index = 0; index < A_0.FieldsWidget.Count; index++) {
            field = A_0.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) {
                continue;
            }
            IObjectWriter dictionary = field.Dictionary;

            bool matches = dictionary != null && dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) != null && (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfString).ᜆ() == A_1;
            if (!matches) {
                if (field.Signature == null || field.Signature.SignatureName != A_1) {
                    continue;
                }
            }
            if (index != A_0.FieldsWidget.Count - 1) {
                return A_0.FieldsWidget[index + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            }
            return field;
        }
        return field;
    }
    /// <summary>
    /// This returns null when no dictionary is found, when the entry is a stream object, or when
    /// SignatureHelper throws. Otherwise it returns the bytes that SignatureHelper extracts.
    /// </summary>
    internal byte[] ReadSignatureContents(string A_0) {
        IObjectWriter signature = FindSignatureDictionary(A_0);
        if (signature == null) {
            return null;
        }

        try {
            IPdfObject contents = signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if (contents is PdfStreamObject) {
                return null;
            }
            byte[] data = SignatureHelper.ᜀ(signature).ᜄ();
            return data;
        } catch {
            return null;
        }

    }
    /// <summary>
    /// This returns null when no dictionary matches the name. A missing or non-string entry makes
    /// the conversion fail, which is reported as ArgumentException naming the field.
    /// </summary>
    internal byte[] GetSignatureValue(string A_0) {
        IObjectWriter signature = FindSignatureDictionary(A_0);
        if (signature != null) {
            byte[] value;
            try {
                value = (signature.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfString).ᜎ();
            } catch {
                throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), A_0));
            }
            return value;
        }
        return null;
    }
    /// <summary>
    /// The name must be non-empty and the form must have fields; otherwise this throws. The first
    /// signature field whose string entry equals A_0 supplies the dictionary, with any reference
    /// resolved. Null is returned when nothing matches.
    /// </summary>
    internal IObjectWriter FindSignatureDictionary(string A_0) {
        if (A_0 == null || A_0 == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null) {
                continue;
            }
            IObjectWriter dictionary = field.Dictionary;
            if (dictionary == null || dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) == null) {
                continue;
            }
            if ((dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).ᜆ() != A_0) {
                continue;
            }
            if (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReference) {
                return (dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).ᜅ() as IObjectWriter;
            }
            return dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 17)) as IObjectWriter;
        }
        return null;
    }
    /// <summary>
    /// The array is read as offset/length pairs, and a trailing odd element is ignored. Example: [0
    /// 100 300 50] gives a 150-byte buffer: bytes 0–99 are read into positions 0–99, then bytes
    /// 300–349 into positions 100–149.
    /// </summary>
    private byte[] ReadSignedBytes(PdfArray A_0) {
        int totalLength = 0;
        for (int index = 0; index < A_0.ᜊ() / 2; index++) {
            totalLength += (A_0.ᜂ(2 * index + 1) as PdfNumber).ᜀ();
        }

        byte[] buffer = new byte[totalLength];

        int offset = 0;
        for (int index = 0; index < A_0.ᜊ() / 2; index++) {
            ReadAt(buffer, (A_0.ᜂ(2 * index) as PdfNumber).ᜀ(), offset, (A_0.ᜂ(2 * index + 1) as PdfNumber).ᜀ());
            offset = (A_0.ᜂ(2 * index + 1) as PdfNumber).ᜀ();
        }
        return buffer;
    }
    /// <summary>
    /// jrc's position is saved before the seek and restored after the read, so reads here do not
    /// move the position that other code relies on.
    /// </summary>
    private int ReadAt(byte[] A_0, int A_1, int A_2, int A_3) {
        long position = jrc.Position;
        jrc.Seek(A_1, System.IO.SeekOrigin.Begin);
        int read = jrc.Read(A_0, A_2, A_3);
        jrc.Seek(position, System.IO.SeekOrigin.Begin);
        return read;
    }
    /// <summary>
    /// This replaces any cached collection with an empty one and registers it through the catalog.
    /// The Attachments getter calls it when no dictionary exists.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
        jrm = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(jrm);
        return jrm;
    }
    /// <summary>
    /// This replaces any cached collection and stores a reference to the new one in the catalog.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
        jrg = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 2), new PdfReference(jrg));
        return jrg;
    }
    /// <summary>
    /// An incremental save needs four things: an unchanged security state, the encryptor check
    /// passing, incremental update enabled, and a detected version equal to FileStructure.Version.
    /// DetectVersion is called with false so that it cannot turn incremental update off here. In
    /// that case the original bytes are copied verbatim, then the update is appended.
    /// </summary>
    public override void Save(System.IO.Stream A_0) {
        using (PdfWriter writer = new PdfWriter(A_0)) {
            ᜪ();
            if (Security.Enabled == jrd && (!jrd || !Security.Encryptor.vcl()) && FileStructure.IncrementalUpdate && DetectVersion(false) == FileStructure.Version) {
                WriteOriginalContents(writer);
                jru = true;
                WriteIncrementalUpdate(writer);
                return;
            }

            // For a full rewrite, a fresh cross table built from the old one's values replaces it
            // while writing. Dictionary entries whose lower-cased key equals a given name are
            // carried over. The finally block restores the original table even when writing fails.
            PdfCrossTable crossTable = CrossTable;
            base.ᜀ(new PdfCrossTable(crossTable.ᜉ(), crossTable.ᜇ()));
            CrossTable.ᜂ(this);
            if (crossTable.ᜋ() != null) {
                foreach (System.Collections.Generic.KeyValuePair<PdfName, IPdfObject> entry in crossTable.ᜋ().hkt()) {
                    if (entry.Key != null) {
                        if (entry.Key.ᜅ().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                            CrossTable.ᜋ().hkt().Add(entry.Key, entry.Value);
                        }

                    }
                }
            }

            try {
                WriteIncrementalUpdate(writer);
            } finally {
                base.ᜀ(crossTable);
            }
        }

    }
    /// <summary>
    /// A form is created only when there are fields to add. Each field is then added to Form.Fields
    /// together with the page A_1.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<LanvoDex.Fields.PdfField> A_2) {
        if (A_2.Count > 0 && Form == null) {
            EnsureFormWidget();
        }

        for (int index = 0, count = A_2.Count; index < count; index++) {
            LanvoDex.Fields.PdfField field = A_2[index];
            Form.Fields.ᜀ(field, A_1);
        }

    }
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<PdfArray> A_2) {
        LanvoDex.PdfPageBase page = Pages.ᜀ(A_0, A_1, A_2);
        return page;
    }
    public override LanvoDex.PdfDocumentInformation DocumentInformation {
        get {
            return base.DocumentInformation;
        }
    }
    /// <summary>
    /// This ensures a form exists, then reads Form, which returns the cached jre created by
    /// EnsureFormWidget.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm() {
        LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
        if (form == null) {
            EnsureFormWidget();
        }

        return Form;
    }
    public override void Dispose() {
        Dispose(true);
        System.GC.SuppressFinalize(this);
        return;
    }
    void System.IDisposable.Dispose() {
        ((LanvoDex.PdfDocumentBase)this).Dispose();
    }
    /// <summary>
    /// jri makes repeated calls do nothing. Page renderers are disposed only when the method is
    /// called from Dispose, not from the finalizer. jrc is closed only when jrh is set, jrk is
    /// always closed, and the cached references are cleared.
    /// </summary>
    private void Dispose(bool A_0) {
        if (jri) {
            return;
        }

        jri = true;
        if (A_0) {
            for (int index = 0; index < Pages.Count; index++) {
                LanvoDex.PdfPageBase page = Pages[index];
                PageRenderer renderer = page.RenderPage;

                if (renderer != null) {
                    renderer.Dispose();
                }

            }
        }

        if (jrh && jrc != null) {
            jrc.Close();
            jrc.Dispose();
        }

        if (jrk != null) {
            jrk.Close();
            jrk = null;
        }

        jrc = null;
        jre = null;
        MPages = null;
        jrg = null;
    }
    /// <summary>
    /// After Close the document is disposed, so its streams and cached objects can no longer be
    /// used.
    /// </summary>
    public override void Close(bool A_0) {
        m_sections = null;
        base.Close(A_0);
        Dispose();
        return;
    }
    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares streams, cross table and caches with this
    /// instance, and disposing either one closes the streams both use.
    /// </summary>
    public override object Clone() {
        return MemberwiseClone();
    }
    /// <summary>
    /// The page labels dictionary is created if the catalog lacks one, and its number array is
    /// replaced on each call. For each kid of the root pages node, the running start index is
    /// appended, then the element of jrp[index], or a default page number when that entry is null.
    /// Example: kids with 3 and 2 pages give 0, label0, 3, label1.
    /// </summary>
    internal void RebuildPageTree() {
        IObjectWriter pageLabels = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as IObjectWriter;
        if (pageLabels == null) {
            pageLabels = new IObjectWriter();
            Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 2), pageLabels);
        }

        PdfArray numbers = new PdfArray();
        pageLabels.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 2), numbers);
        IPdfObject pagesReference = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2));
        IObjectWriter pages = CrossTable.ᜄ(pagesReference) as IObjectWriter;
        PdfArray kids = pages.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfArray;
        int pageOffset = 0;
        for (int index = 0; index < kids.ᜊ(); index++) {
            LanvoDex.PdfPageNumber pageNumber = jrp[index];
            if (pageNumber == null) {
                pageNumber = new LanvoDex.PdfPageNumber();
            }
            numbers.ᜃ(new PdfNumber(pageOffset));
            PdfReference kidReference = kids.ᜂ(index) as PdfReference;
            IObjectWriter kid = CrossTable.ᜄ(kidReference) as IObjectWriter;
            PdfArray kidPages = kid.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfArray;
            pageOffset += kidPages.ᜊ();
            numbers.ᜃ(((PdfElement)pageNumber).ᜀ());
        }

    }
    /// <summary>
    /// This reports the value that Security.ᜀ returned while the document was loading.
    /// </summary>
    internal override bool IsEncrypted {
        get {
            return jrd;
        }
    }
    /// <summary>
    /// The order matters. The cross table is built from the stream, and when ᜌ().ᜍ is false its
    /// entries are filled in with CrossReferenceReader. Security then runs with jrb, passed by
    /// reference so it may change. The catalog comes next, because DetectVersion and ReadTaggedFlag
    /// read the catalog and cross table afterwards. The stream must be readable and seekable, or
    /// ArgumentException is thrown.
    /// </summary>
    private void LoadDocument(System.IO.Stream A_0) {
        if (!A_0.CanRead || !A_0.CanSeek) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        jrc = A_0;
        PdfDocumentContext context = new PdfDocumentContext();
        base.ᜀ(context);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(A_0, this);
        if (!crossTable.ᜌ().ᜍ) {
            CrossReferenceReader reader = new CrossReferenceReader(A_0, crossTable.ᜌ());
            System.Collections.Generic.Dictionary<long, CrossReference.XrefEntry> entries = reader.ᜀ();
            crossTable.ᜌ().ᜀ(entries, crossTable);
        }

        base.ᜀ(crossTable);
        jrd = Security.ᜀ(ref jrb);
        base.ᜀ(CreateCatalog());
        ReadFileVersion();
        ReadTaggedFlag();
    }
    /// <summary>
    /// This reads from the same dictionary that CreateCatalog wraps. FileStructure.TaggedPdf
    /// changes only when that dictionary and its boolean key are present.
    /// </summary>
    private void ReadTaggedFlag() {
        IObjectWriter markInfo = CrossTable.ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) as IObjectWriter;
        if (markInfo == null) {
            return;
        }

        if (markInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 5))) {
            PdfBoolean tagged = markInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfBoolean;
            FileStructure.TaggedPdf = tagged.ᜃ();
        }
    }
    /// <summary>
    /// LoadFile is true only while the version is detected during loading.
    /// </summary>
    private void ReadFileVersion() {
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }
    /// <summary>
    /// The default is Version1_5. It is kept when the first token lacks the expected prefix, when
    /// there is no second token, or when the text is not in the table. A prefixed catalog version
    /// replaces the header text when the header text compares lower. The table is built once and
    /// kept in the static OperatorLookup.wfr.
    /// </summary>
    private LanvoDex.PdfVersion DetectVersion(bool A_0) {
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(jrc);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
            IPdfObject versionObject = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12));
            if (versionObject is PdfReference) {
                versionObject = (versionObject as PdfReference).ᜅ();
            }

            catalogVersion = LanvoDex.Actions.PdfNamedAction.b("", 12) + (versionObject as PdfName).ᜅ();
        }
        if (!header.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
            return version;
        }

        header = reader.ᜂ();
        if (header == null) {
            return version;
        }

        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0) {
            header = catalogVersion;
        }

        if (OperatorLookup.wfr == null) {
            System.Collections.Generic.Dictionary<string, int> versionTable = new System.Collections.Generic.Dictionary<string, int>(8);
            versionTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 0);
            versionTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 1);
            versionTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 2);
            versionTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 3);
            versionTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 4);
            versionTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 5);
            versionTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 6);
            versionTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 7);
            OperatorLookup.wfr = versionTable;
        }

        int versionIndex;
        if (!OperatorLookup.wfr.TryGetValue(header, out versionIndex)) {
            return version;
        }

        switch (versionIndex) {
            case 0:
                version = LanvoDex.PdfVersion.Version1_0;
                break;
            case 1:
                version = LanvoDex.PdfVersion.Version1_1;
                break;
            case 2:
                version = LanvoDex.PdfVersion.Version1_2;
                // Only detection during load, with A_0 true, turns incremental update off for this
                // version. Save calls with false, so its comparison has no side effect.
                if (A_0) {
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
    /// The catalog is created over the dictionary returned by CrossTable.ᜊ and registered with
    /// PdfObjects before its entries are checked for pending changes.
    /// </summary>
    private CatalogObject CreateCatalog() {
        CatalogObject catalog = new CatalogObject(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        DetectPendingChanges(catalog);
        return catalog;
    }
    /// <summary>
    /// Two catalog entries are checked in turn, and each may be a reference or an inline
    /// dictionary. The second check is skipped once the first has set the flag, and neither ever
    /// sets it to false.
    /// </summary>
    private void DetectPendingChanges(IObjectWriter A_0) {
        if (A_0.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))) {
            if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) is PdfReference) {
                PdfReference reference = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfReference;
                IObjectWriter dictionary = reference.ᜅ() as IObjectWriter;
                if (dictionary != null && dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))) {
                    PendingChanges = true;
                }
            } else if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) is IObjectWriter) {
                IObjectWriter dictionary = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as IObjectWriter;
                if (dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18)) || dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))) {
                    PendingChanges = true;
                }
            }
        }

        if (PendingChanges || !A_0.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))) {
            return;
        }

        if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) is PdfReference) {
            PdfReference reference = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfReference;
            IObjectWriter dictionary = reference.ᜅ() as IObjectWriter;
            if (dictionary != null && (dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18)) || dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18)))) {
                PendingChanges = true;
            }
        } else if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) is IObjectWriter) {
            IObjectWriter dictionary = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18)) as IObjectWriter;
            if (dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18)) || dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 18))) {
                PendingChanges = true;
            }
        }
    }
    /// <summary>
    /// The first catalog entry is resolved. If the catalog has another given key and the resolved
    /// dictionary has no entries in its array, that key's entry is resolved instead. A missing
    /// array also counts as empty, because fields starts as a new empty array.
    /// </summary>
    internal IObjectWriter GetCatalogDictionary() {
        CatalogObject catalog = Catalog;
        IObjectWriter formDictionary = PdfCrossTable.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as IObjectWriter;
        PdfArray fields = new PdfArray();
        if (formDictionary != null && formDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19))) {
            fields = formDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfArray;
        }

        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 19)) && fields.ᜊ() == 0) {
            formDictionary = PdfCrossTable.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as IObjectWriter;
        }

        return formDictionary;
    }
    /// <summary>
    /// The result is null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private IObjectWriter FindAttachmentsDictionary() {
        CatalogObject catalog = Catalog;
        IObjectWriter dictionary = PdfCrossTable.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 14))) as IObjectWriter;
        return dictionary;
    }
    /// <summary>
    /// Both Save paths end here. The writer is first given this document, page labels are rebuilt
    /// only if PageNumber was set, the cross table writes its objects, and the base then receives a
    /// PdfIncrementalWriter over the same writer.
    /// </summary>
    private void WriteIncrementalUpdate(PdfWriter A_0) {
        A_0.ᜀ(this);
        if (jrq) {
            RebuildPageTree();
        }

        CrossTable.ᜅ(A_0);
        PdfIncrementalWriter incrementalWriter = new PdfIncrementalWriter(A_0);
        base.ᜀ(incrementalWriter);
        return;
    }
    /// <summary>
    /// The whole of jrc, from position 0, is written before the update, so the incremental objects
    /// follow the original bytes.
    /// </summary>
    private void WriteOriginalContents(PdfWriter A_0) {
        long length = jrc.Length;
        byte[] buffer = new byte[length];
        jrc.Position = 0L;
        jrc.Read(buffer, 0, (int)length);
        A_0.ᜀ(buffer);
        return;
    }
    /// <summary>
    /// The whole source is read from position 0, so it must support Length and seeking. Trailing
    /// zero bytes are dropped; for example, a buffer ending in the file's last line followed by two
    /// zero bytes loses those two. The returned stream is left positioned at its end.
    /// </summary>
    private System.IO.Stream CopyStream(System.IO.Stream A_0) {
        byte[] buffer = new byte[A_0.Length];
        A_0.Position = 0;
        A_0.Read(buffer, 0, buffer.Length);
        int end = buffer.Length - 1;
        while (buffer[end] == 0) {
            end--;
        }
        byte[] trimmed = new byte[end + 1];
        System.Array.Copy(buffer, trimmed, end + 1);
        buffer = null;
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }
}
