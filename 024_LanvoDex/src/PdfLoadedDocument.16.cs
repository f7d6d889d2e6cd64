internal partial class PdfLoadedDocument : LanvoDex.PdfDocumentBase, System.IDisposable {
    /// <summary>
    /// Set to true only by DetectLoadedState, when the catalog entry it inspects carries either of
    /// two keys; nothing in this class sets it back to false.
    /// </summary>
    internal bool IsLoaded {
        get {
            return loaded;
        }
        set {
            loaded = value;
        }
    }
    
    /// <summary>
    /// Reading returns the pageNumber field, but assigning never changes that field. Each assigned
    /// value is appended to pageNumbers, which is created on first use, and pageNumbersDirty then
    /// makes WriteDocument call BuildPageTree on the next save.
    /// </summary>
    public override LanvoDex.PdfPageNumber PageNumber {
        get {
            return pageNumber;
        }
        set {
            if (pageNumbers == null) {
                pageNumbers = new LanvoDex.PdfPageNumberCollection();
            }
            pageNumbersDirty = true;
            pageNumbers.Add(value);
        }
    }
    
    /// <summary>
    /// The two password constructors store the password here as well as in the password field.
    /// </summary>
    internal string Subject {
        get {
            return subject;
        }
        set {
            subject = value;
        }
    }
    
    /// <summary>
    /// Built lazily and cached once built. While GetAttachmentDictionary returns null, the field
    /// stays null, so every read repeats the lookup and returns null.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments {
        get {
            if (attachments == null) {
                PdfDictionary entryDict = GetAttachmentDictionary();
                if (entryDict != null) {
                    attachments = new LanvoDex.Attachments.PdfAttachmentCollection(entryDict, CrossTable);
                    if (attachments != null) {
                        Catalog.ᜀ(attachments);
                    }
                }
            }
            return attachments;
        }
    }
    
    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept. Any other value is stored as RGB, and a field holding
    /// anything else still reads back as RGB.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace {
        get {
            if (((colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB) 
                        || (colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK) 
                        || (colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale))) {
                return colorSpace;
            }
            else {
                return LanvoDex.Graphics.PdfColorSpace.RGB;
            }
        }
        set {
            if (((value == LanvoDex.Graphics.PdfColorSpace.RGB) 
                        || (value == LanvoDex.Graphics.PdfColorSpace.CMYK) 
                        || (value == LanvoDex.Graphics.PdfColorSpace.GrayScale))) {
                colorSpace = value;
            }
            else {
                colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
            }
        }
    }
    
    /// <summary>
    /// Built lazily from the catalog's form dictionary and cached. A document without one keeps
    /// returning null. Read AddFields or GetForm if a form must exist.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form {
        get {
            if (form == null) {
                PdfDictionary formDict = GetFormDictionary();
                if ((formDict != null)) {
                    form = new LanvoDex.Widget.PdfFormWidget(formDict, CrossTable);
                    if (form != null) {
                        Catalog.ᜀ(form);
                        // Only when this static flag is false, every page of the document reached
                        // through the form's cross table that is a PdfPageWidget gets ᜎ called
                        // once, right after the form is created.
                        if (LanvoDex.PdfPageBase.iz == false) {
                            for (int i = 0; (i 
                                        < (form.CrossTable.ᜌ() as PdfLoadedDocument).Pages.Count); i = (i + 1)) {
                                if (((form.CrossTable.ᜌ() as PdfLoadedDocument).Pages[i] is LanvoDex.PdfPageWidget)) {
                                    ((form.CrossTable.ᜌ() as PdfLoadedDocument).Pages[i] as LanvoDex.PdfPageWidget).ᜎ();
                                }
                            }
                        }
                    }
                }
            }
            return form;
        }
    }
    
    /// <summary>
    /// The first branch runs only when the catalog has the key and no collection is cached, and it
    /// builds the collection from the stored dictionary. Otherwise, the first read creates an empty
    /// collection through CreateBookmarks, which also writes a new entry into the catalog.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks {
        get {
            if ((Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 1)) != false) && (bookmarks == null)) {
                PdfDictionary bDict = PdfCrossReference.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1))) as PdfDictionary;
                bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(bDict, CrossTable);
                bookmarks.ᜇ();
            }
            else if (bookmarks == null) {
                bookmarks = CreateBookmarks();
            }
            return bookmarks;
        }
    }
    
    /// <summary>
    /// Recomputed on each read while the field is still None, because None is both the result for a
    /// plain file and the marker for "not yet computed". Any other result is cached.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel {
        get {
            if ((conformanceLevel == LanvoDex.PdfConformanceLevel.None)) {
                PdfArray fileIDArray = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfArray;
                if (fileIDArray != null) {
                    // Entries that are not dictionaries are skipped. The first match ends the
                    // loop: the first test gives Pdf_A1B, and the second also needs a string from
                    // the document information dictionary.
                    for (int i = 0; (i 
                                < fileIDArray.ᜈ()); i = (i + 1)) {
                        PdfDictionary idDict = fileIDArray.ᜂ(i) as PdfDictionary;
                        if (idDict == null) {
                            continue;
                        }
                        PdfName stringID = idDict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfName;
                        if ((stringID.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 0))) {
                            conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if ((stringID.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 0)) 
                                    && (DocumentInformation.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 0)) != false)) {
                            PdfString nameString = DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfString;
                            if ((nameString.ᜋ() == LanvoDex.Actions.PdfNamedAction.b("", 0))) {
                                conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // The XMP check runs when the catalog has no such array, or when the array loop
                // produced Pdf_A1B. A Pdf_X1A2001 found in the array is returned without it.
                if ((fileIDArray == null) | (conformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1B)) {
                    string xmpNsRdf = LanvoDex.Actions.PdfNamedAction.b("", 0);
                    string xmpNsPdfaIdf = LanvoDex.Actions.PdfNamedAction.b("", 0);
                    System.Xml.XmlElement xRoot = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool part_conformance = false;
                    // Only the children and grandchildren of the XMP root are searched.
                    // part_conformance carries a match out of the inner loop so that the outer
                    // loop stops too.
                    foreach (System.Xml.XmlNode rootNode in xRoot.ChildNodes) {
                        foreach (System.Xml.XmlNode node in rootNode.ChildNodes) {
                            System.Xml.XmlAttribute attConform = node.Attributes[xmpNsRdf];
                            System.Xml.XmlAttribute attPart = node.Attributes[xmpNsPdfaIdf];
                            if ((attConform != null) 
                                        && (attPart != null) 
                                        && (attConform.Value == LanvoDex.Actions.PdfNamedAction.b("", 0))
                                        && (attPart.Value == LanvoDex.Actions.PdfNamedAction.b("", 0)))
                            {
                                conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                part_conformance = true;
                                break;
                            }
                            // Same test as above, but with the two values written as child
                            // elements' inner text instead of as attributes on the node.
                            if ((node.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 0)) 
                                        && (node[xmpNsRdf].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 0))
                                        && (node[xmpNsPdfaIdf].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 0))))
                            {
                                conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                part_conformance = true;
                                break;
                            }
                        }
                        if (part_conformance == true) {
                            break;
                        }
                    }
                    // No XMP match resets the level to None. A Pdf_A1B taken from the catalog
                    // array alone is therefore not kept. Example: the array matches but the XMP
                    // has neither form, so the getter returns None and tries again on the next
                    // read.
                    if (part_conformance == false) {
                        conformanceLevel = LanvoDex.PdfConformanceLevel.None;
                    }
                }
            }
            return conformanceLevel;
        }
    }
    
    /// <summary>
    /// The file is opened by GetStream. It is then copied by the stream constructor's TrimStream,
    /// which disposes the file handle, so the document reads from an in-memory copy. filePath lets
    /// SaveToFile write that copy back to disk.
    /// </summary>
    public PdfLoadedDocument(string filename) : 
            this(GetStream(filename)) {
        ownsSourceStream = true;
        filePath = filename;
    }
    
    /// <summary>
    /// This path skips TrimStream, so the FileStream from GetStream stays open as the source
    /// stream. ownsSourceStream makes Dispose close it.
    /// </summary>
    public PdfLoadedDocument(string filename, string password) : 
            this(GetStream(filename), password) {
        ownsSourceStream = true;
        Subject = password;
        filePath = filename;
    }
    
    /// <summary>
    /// Goes through the stream constructor, so the wrapped array is copied without trailing zero
    /// bytes before loading.
    /// </summary>
    public PdfLoadedDocument(byte[] file) : 
            this(GetStream(file)) {
        ownsSourceStream = true;
    }
    
    public PdfLoadedDocument(byte[] file, string password) : 
            this(GetStream(file), password) {
        Subject = password;
        ownsSourceStream = true;
    }
    
    /// <summary>
    /// The caller's stream is copied into a new MemoryStream and then disposed by TrimStream, so it
    /// cannot be used after this constructor returns. The copy is not marked as owned, so Dispose
    /// does not close it.
    /// </summary>
    public PdfLoadedDocument(System.IO.Stream file) {
        memoryBuffer = new System.IO.MemoryStream();
        if ((file == null)) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        System.IO.Stream copyStream = TrimStream(file);
        Load(copyStream);
    }
    
    /// <summary>
    /// Unlike the one-argument constructor, this loads the caller's stream directly, without
    /// copying or disposing it. The password must be stored before Load, because CheckEncryption
    /// reads it there.
    /// </summary>
    public PdfLoadedDocument(System.IO.Stream file, string password) {
        memoryBuffer = new System.IO.MemoryStream();
        if ((file == null)) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        if ((password == null)) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        this.password = password;
        Load(file);
    }
    
    /// <summary>
    /// Runs only when Dispose was never called, since Dispose suppresses finalization.
    /// </summary>
    ~PdfLoadedDocument() {
        Dispose(false);
    }
    
    /// <summary>
    /// A null name throws ArgumentNullException, and a missing file throws ArgumentException. A
    /// file with the read-only attribute is opened for reading only. Other files are tried
    /// read/write with FileShare.Read, falling back to read-only if that open throws IOException,
    /// for example when another process holds the file.
    /// </summary>
    private static System.IO.Stream GetStream(string filename) {
        if ((filename == null)) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        if (System.IO.File.Exists(filename)) {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);
            bool isReadOnly = (0 
                        != (fileInfo.Attributes & System.IO.FileAttributes.ReadOnly));
            if (isReadOnly) {
                return fileInfo.OpenRead();
            }
            else {
                try {
                    return fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
                }
                catch (System.IO.IOException ) {
                    return fileInfo.OpenRead();
                }
            }
        }
        else {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }
    
    /// <summary>
    /// The MemoryStream wraps the caller's array directly; the constructor that calls this copies
    /// it in TrimStream.
    /// </summary>
    private static System.IO.Stream GetStream(byte[] file) {
        if ((file == null)) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        return new System.IO.MemoryStream(file);
    }
    
    /// <summary>
    /// Saves into memoryBuffer first, and only then requires a writable source stream. An
    /// incremental update positions the writer at the value returned by ᜅ and appends through
    /// WriteDocument. Otherwise the whole document is saved again from offset 0. When the document
    /// came from a path, the full source stream is then copied onto that file. This is the only way
    /// changes reach disk for the path constructor, whose source stream is an in-memory copy.
    /// </summary>
    public void SaveToFile() {
        Save(memoryBuffer);
        if ((sourceStream.CanWrite == false)) {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        PdfWriter fStream = new PdfWriter(sourceStream);
        try {
            if (FileStructure.IncrementalUpdate) {
                fStream.ᜁ(fStream.ᜅ());
                WriteDocument(fStream);
            }
            else {
                fStream.ᜁ(0L);
                Save(sourceStream);
            }
            if ((string.IsNullOrEmpty(filePath) == false)) {
                System.IO.FileStream destinationStreamForIncremental;
                destinationStreamForIncremental = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                try {
                    // The length is cast to int, and the whole stream is buffered in a single
                    // array before writing.
                    int sourceLenght = ((int)(sourceStream.Length));
                    sourceStream.Position = 0;
                    byte[] buffer = new byte[sourceLenght];
                    sourceStream.Read(buffer, 0, sourceLenght);
                    destinationStreamForIncremental.Write(buffer, 0, sourceLenght);
                    destinationStreamForIncremental.Flush();
                }
                finally {
                    if ((destinationStreamForIncremental != null)) {
                        ((System.IDisposable)(destinationStreamForIncremental)).Dispose();
                    }
                }
            }
        }
        finally {
            ((System.IDisposable)(fStream)).Dispose();
        }
    }
    
    /// <summary>
    /// Only the form field is tested, so a form already created or loaded is left alone. The new
    /// form is registered in the catalog as an indirect reference before ᜀ is called with it.
    /// </summary>
    public void InitializeForm() {
        if ((form == null)) {
            form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 12), new PdfIndirectReference(((IPdfElement)(form))));
            Catalog.ᜀ(form);
        }
    }
    
    /// <summary>
    /// Each call replaces any cached attachment collection with a new empty one.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
        attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }
    
    /// <summary>
    /// Each call replaces the cached bookmarks and points the catalog entry at the new, empty
    /// collection through an indirect reference.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
        bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 2), new PdfIndirectReference(((IPdfElement)(bookmarks))));
        return bookmarks;
    }
    
    /// <summary>
    /// Three cases force a full rewrite: the security Enabled state differs from what was loaded,
    /// the encryptor test passes for an encrypted file, or incremental updating is off. ReadVersion
    /// turns incremental updating off for Version1_2 files, so those files always take this path.
    /// </summary>
    public override void Save(System.IO.Stream stream) {
        using (PdfWriter fStream = new PdfWriter(stream)) {
            this.ᜢ();
            if ((Security.Enabled != encrypted) 
                        || ((encrypted == true) && Security.Encryptor.bue()) 
                        || (FileStructure.IncrementalUpdate == false)) {
                // A fresh PdfCrossReference, built from the current one's members, is swapped in
                // only for this write. The finally block restores the original, so the document
                // keeps reading through it after saving or after a failed write.
                PdfCrossReference tempReference = CrossTable;
                base.ᜀ(new PdfCrossReference(tempReference.ᜈ(), tempReference.ᜇ()));
                CrossTable.ᜂ(this);
                try {
                    WriteDocument(fStream);
                }
                finally {
                    base.ᜀ(tempReference);
                }
            }
            else {
                // Incremental path: the unchanged source bytes go out first, and WriteDocument
                // then appends the update after them.
                WriteOriginalContent(fStream);
                WriteDocument(fStream);
            }
        }
    }
    
    /// <summary>
    /// Because &amp;&amp; short-circuits, an empty list never reads Form. With fields present,
    /// reading Form first loads any form already in the file, so InitializeForm only runs when
    /// there is none. Every field is then added together with the given page.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields) {
        if (((0 < fields.Count) 
                    && Form == null)) {
            InitializeForm();
        }
        int count = fields.Count;
        for (int i = 0; (i < count); i = (i + 1)) {
            LanvoDex.Fields.PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }
    
    /// <summary>
    /// All cloning work is delegated to the page collection; the destinations list is passed
    /// through unchanged.
    /// </summary>
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> destinations) {
        LanvoDex.PdfPageBase returnPb = Pages.ᜀ(document, page, destinations);
        return returnPb;
    }
    
    /// <summary>
    /// ReadDocumentInformation normally fills the field during Load. This lazy path only runs when
    /// that left it null, and then it falls back to the base implementation if the trailer yields
    /// no dictionary.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation DocumentInformation {
        get {
            if ((documentInformation == null)) {
                PdfDictionary trailerDict = CrossTable.ᜊ();
                PdfDictionary infoDict = PdfCrossReference.ᜂ(trailerDict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16))) as PdfDictionary;
                if ((infoDict != null)) {
                    documentInformation = new LanvoDex.PdfDocumentInformation(infoDict, Catalog);
                }
                else {
                    documentInformation = base.DocumentInformation;
                }
            }
            return documentInformation;
        }
    }
    
    /// <summary>
    /// Guarantees a non-null form: reading Form loads an existing one, and InitializeForm creates
    /// one only when that read gives null.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm() {
        LanvoDex.Widget.PdfFormWidget bForm = Form as LanvoDex.Widget.PdfFormWidget;
        if (bForm == null) {
            InitializeForm();
        }
        return Form;
    }
    
    /// <summary>
    /// Dispose(bool) marks the object disposed first, so a second call to Dispose or Close does
    /// nothing.
    /// </summary>
    public override void Dispose() {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Routes the interface call to the public override, so both paths share the same cleanup.
    /// </summary>
    void System.IDisposable.Dispose() {
        ((LanvoDex.PdfDocumentBase)(this)).Dispose();
    }
    
    private void Dispose(bool disposing) {
        if ((disposed == false)) {
            disposed = true;
            // Only streams opened from a path or wrapped from a byte array are closed here. A
            // stream passed in by the caller stays open, and the reference is dropped either way.
            if (ownsSourceStream) {
                sourceStream.Close();
            }
            sourceStream = null;
            form = null;
            MPages = null;
            bookmarks = null;
        }
    }
    
    /// <summary>
    /// Sections are cleared before the base close, and Dispose then releases the source stream and
    /// cached collections.
    /// </summary>
    public override void Close(bool completely) {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }
    
    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares the source stream, cross table,
    /// catalog and cached collections with the original. Disposing either copy closes a stream that
    /// both use, if it is owned.
    /// </summary>
    public override object Clone() {
        return MemberwiseClone();
    }
    
    /// <summary>
    /// The first catalog lookup makes sure a dictionary exists for the key. Its entry is then
    /// replaced by a new kids array, which is filled with pairs from the section array. Each pair
    /// holds the running total before that section, then the element of that section's
    /// PdfPageNumber. A missing label becomes a default PdfPageNumber. Example: if the first two
    /// sections yield 3 and 5, kids becomes 0, label0, 3, label1, and the total reaches 8.
    /// </summary>
    internal void BuildPageTree() {
        PdfDictionary pageTreeRoot = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfDictionary;
        if ((pageTreeRoot == null)) {
            pageTreeRoot = new PdfDictionary();
            Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 13), (IPdfObject)pageTreeRoot);
        }
        PdfArray kids = new PdfArray();
        pageTreeRoot.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 13), (IPdfObject)kids);
        IPdfObject pagesAndSections = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13));
        PdfDictionary pagesAndSectionsDic = CrossTable.ᜄ(pagesAndSections) as PdfDictionary;
        PdfArray pagesArray = pagesAndSectionsDic.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfArray;
        int previousCount = 0;
        int childIndex = 0;
        for (
        ; (childIndex < pagesArray.ᜈ()); childIndex = (childIndex + 1)) {
            LanvoDex.PdfPageNumber nextPageLabel = pageNumbers[childIndex];
            if ((nextPageLabel == null)) {
                nextPageLabel = new LanvoDex.PdfPageNumber();
            }
            kids.ᜃ(new PdfNumber(previousCount));
            PdfIndirectReference sectionPages = pagesArray.ᜂ(childIndex) as PdfIndirectReference;
            PdfDictionary sectionPagesDict = CrossTable.ᜄ(sectionPages) as PdfDictionary;
            PdfArray sectionKids = sectionPagesDict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfArray;
            previousCount = (previousCount + sectionKids.ᜈ());
            kids.ᜃ(((IPdfElement)(nextPageLabel)).ᜀ());
        }
    }
    
    /// <summary>
    /// Fixed during Load by CheckEncryption and never changed afterwards.
    /// </summary>
    internal override bool IsEncrypted {
        get {
            return encrypted;
        }
    }
    
    /// <summary>
    /// Seeking is required because ReadVersion and WriteOriginalContent reposition the stream. The
    /// order matters. sourceStream is set before anything reads it. A default PdfXRefTable is
    /// installed before the sections are created, and then the real cross table replaces it.
    /// CheckEncryption gives the decryptor to the cross table before the catalog and information
    /// are read.
    /// </summary>
    private void Load(System.IO.Stream file) {
        if ((file.CanRead == false)) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        if ((file.CanSeek == false)) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        sourceStream = file;
        PdfXRefTable defaultCrossTable = new PdfXRefTable();
        base.ᜀ(defaultCrossTable);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        PdfCrossReference crossTable = new PdfCrossReference(file);
        crossTable.ᜂ(this);
        base.ᜀ(crossTable);
        encrypted = CheckEncryption();
        base.ᜀ(ReadCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadTaggedState();
    }
    
    /// <summary>
    /// TaggedPdf is set only when the entry is a dictionary holding the key. Otherwise
    /// FileStructure keeps its default.
    /// </summary>
    private void ReadTaggedState() {
        PdfDictionary metadataDictionary = CrossTable.ᜉ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfDictionary;
        if (metadataDictionary != null) {
            if (metadataDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 9)) != false) {
                PdfBoolean tagged = metadataDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfBoolean;
                FileStructure.TaggedPdf = tagged.ᜃ();
            }
        }
    }
    
    /// <summary>
    /// Reads tokens from the very start of the stream. The version is examined only when the first
    /// token starts with the expected prefix, and a missing second token ends the method. A token
    /// matching none of the branches leaves FileStructure.Version unchanged.
    /// </summary>
    private void ReadVersion() {
        PdfStreamReader tokenizer = new PdfStreamReader(sourceStream);
        tokenizer.ᜀ(0L);
        string line = tokenizer.ᜂ();
        if (line.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 19))) {
            string version = tokenizer.ᜂ();
            if (version == null) {
                return;
            }
            if (version == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                FileStructure.Version = LanvoDex.PdfVersion.Version1_4;
            }
            else if (version == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                FileStructure.Version = LanvoDex.PdfVersion.Version1_0;
            }
            else if (version == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                FileStructure.Version = LanvoDex.PdfVersion.Version1_1;
            }
            else if (version == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                FileStructure.Version = LanvoDex.PdfVersion.Version1_2;
                // This is the only branch that also changes the save mode. It forces Save to
                // rewrite the whole file for these documents.
                FileStructure.IncrementalUpdate = false;
            }
            else if (version == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                FileStructure.Version = LanvoDex.PdfVersion.Version1_3;
            }
            else if (version == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                FileStructure.Version = LanvoDex.PdfVersion.Version1_5;
            }
            else if (version == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                FileStructure.Version = LanvoDex.PdfVersion.Version1_6;
            }
        }
    }
    
    /// <summary>
    /// The object returned by CrossTable.ᜉ is wrapped in a PdfCatalog and paired with that wrapper
    /// in PdfObjects. DetectLoadedState is then run on it.
    /// </summary>
    private PdfCatalog ReadCatalog() {
        PdfCatalog stream = new PdfCatalog(this, CrossTable.ᜉ());
        PdfObjects.ᜀ((IPdfObject)CrossTable.ᜉ(), (IPdfObject)stream);
        PdfDictionary catalogDict = stream;
        if ((catalogDict != null)) {
            DetectLoadedState(catalogDict);
        }
        return stream;
    }
    
    /// <summary>
    /// The entry may be stored either as an indirect reference or as a direct dictionary, so both
    /// forms are checked for the same two keys. An indirect reference whose target is not a
    /// dictionary is ignored.
    /// </summary>
    private void DetectLoadedState(PdfDictionary catalog) {
        if ((catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 8)) != false)) {
            if ((catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfIndirectReference)) {
                PdfIndirectReference viewerSettings = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfIndirectReference;
                PdfDictionary otherSettings = viewerSettings.ᜅ() as PdfDictionary;
                if ((otherSettings != null) 
                            && ((otherSettings.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 8)) != false) 
                                || (otherSettings.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 8)) != false))) {
                    IsLoaded = true;
                }
            }
            else if ((catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfDictionary)) {
                PdfDictionary preferences = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfDictionary;
                if ((preferences.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 8)) != false) 
                            || (preferences.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 8)) != false)) {
                    IsLoaded = true;
                }
            }
        }
    }
    
    /// <summary>
    /// The trailer entry is wrapped in a PdfIndirectReference and kept only if PdfCrossReference.ᜂ
    /// yields a dictionary.
    /// </summary>
    private void ReadDocumentInformation() {
        LanvoDex.Xmp.XmpMetadata xmpdata = null;
        PdfDictionary dict = null;
        IPdfObject infoDict = CrossTable.ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11));
        if ((infoDict != null)) {
            PdfIndirectReference infoRef = new PdfIndirectReference(infoDict);
            dict = PdfCrossReference.ᜂ((IPdfObject)infoRef) as PdfDictionary;
        }
        // Only for encrypted files with XMP metadata, each information string is overwritten by
        // its XMP value. This happens when the key is already present, the XMP value is not empty,
        // and the value differs from the stored string. Keys that are absent are never added.
        if ((dict != null) && (encrypted == true) && (Catalog.ᜉ() != null)) {
            xmpdata = Catalog.ᜉ();
            if ((dict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 11)) != false) 
                        && (xmpdata.PDFSchema != null) 
                        && (xmpdata.PDFSchema.ᜅ() != string.Empty) 
                        && (xmpdata.PDFSchema.ᜅ() != (dict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfString).ᜋ())) {
                dict.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11), (IPdfObject)new PdfString(xmpdata.PDFSchema.ᜅ()));
            }
            if ((dict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 11)) != false) 
                        && (xmpdata.DublinCoreSchema.ᜍ().ᜄ() != null) 
                        && (xmpdata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty) 
                        && (xmpdata.DublinCoreSchema.ᜍ().ᜄ()[0] != (dict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfString).ᜋ())) {
                dict.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11), (IPdfObject)new PdfString(xmpdata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if ((dict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 11)) != false) 
                        && (xmpdata.DublinCoreSchema != null) 
                        && (xmpdata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty) 
                        && (xmpdata.DublinCoreSchema.ᜂ().ᜀ() != (dict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfString).ᜋ())) {
                dict.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11), (IPdfObject)new PdfString(xmpdata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if ((dict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 11)) != false) 
                        && (xmpdata.BasicSchema != null) 
                        && (xmpdata.BasicSchema.ᜌ() != string.Empty) 
                        && (xmpdata.BasicSchema.ᜌ() != (dict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfString).ᜋ())) {
                dict.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11), (IPdfObject)new PdfString(xmpdata.BasicSchema.ᜌ()));
            }
            if ((dict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 11)) != false) 
                        && (xmpdata.BasicSchema != null)) {
                // Dates are compared using their default ToString text, but the value written uses
                // an explicit format string.
                System.DateTime modDate = xmpdata.BasicSchema.ᜅ();
                if (((modDate.ToString() != string.Empty) 
                            && (modDate.ToString() != (dict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfString).ᜋ()))) {
                    dict.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11), (IPdfObject)new PdfString(modDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", 11))));
                }
            }
            if ((dict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 11)) != false) 
                        && (xmpdata.BasicSchema != null)) {
                System.DateTime createDate = xmpdata.BasicSchema.ᜋ();
                if (((createDate.ToString() != string.Empty) 
                            && (createDate.ToString() != (dict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfString).ᜋ()))) {
                    dict.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11), (IPdfObject)new PdfString(createDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", 11))));
                }
            }
        }
        // Without an information dictionary, documentInformation stays null, and the
        // DocumentInformation getter later falls back to the base value.
        if ((dict != null)) {
            documentInformation = new LanvoDex.PdfDocumentInformation(dict, Catalog);
            PdfObjects.ᜀ((IPdfObject)dict, ((IPdfElement)(documentInformation)).ᜀ());
        }
    }
    
    /// <summary>
    /// A false boolean in the encryption dictionary makes the document count as unencrypted. In
    /// that case no password check runs and no security object is installed.
    /// </summary>
    private bool CheckEncryption() {
        bool encrypted = false;
        PdfDictionary trailerDict = CrossTable.ᜊ();
        PdfDictionary encryptionDict = CrossTable.ᜇ();
        bool encryptMetadata = true;
        if ((encryptionDict != null)) {
            if (encryptionDict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 5)) != false) {
                encryptMetadata = (encryptionDict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfBoolean).ᜃ();
            }
        }
        if (((encryptionDict != null) 
                    && encryptMetadata)) {
            // The constructors without a password leave this null, so the check runs with an empty
            // string in place of a password.
            if ((password == null)) {
                password = string.Empty;
            }
            // The trailer entry must be present, and its first element is passed to the password
            // check along with the password.
            IPdfObject idElement = trailerDict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if ((idElement == null)) {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            PdfArray idArray = idElement as PdfArray;
            PdfString id1 = idArray.ᜂ(0) as PdfString;
            encrypted = true;
            PdfStandardEncryptor decrypt = new PdfStandardEncryptor();
            decrypt.ᜁ(encryptionDict);
            // A rejected password closes the document, releasing an owned source stream, before
            // the exception is thrown.
            if ((decrypt.ᜀ(password, id1) == false)) {
                Close(true);
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            // On success, the same encryptor becomes the Encryptor of the document's PdfSecurity
            // and is passed to the cross table, so the objects read after this point go through
            // it.
            encryptionDict.ᜃ(false);
            LanvoDex.Security.PdfSecurity pdfsecurity = new LanvoDex.Security.PdfSecurity();
            pdfsecurity.Encryptor = decrypt;
            base.ᜀ(pdfsecurity);
            CrossTable.ᜀ(decrypt);
        }
        return encrypted;
    }
    
    /// <summary>
    /// The as cast yields null when the resolved object is not a dictionary. The Form getter treats
    /// that as no form in the file.
    /// </summary>
    private PdfDictionary GetFormDictionary() {
        PdfCatalog catalog = Catalog;
        PdfDictionary formDictRef = PdfCrossReference.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2))) as PdfDictionary;
        return formDictRef;
    }
    
    /// <summary>
    /// Same pattern as GetFormDictionary; a null result leaves the Attachments getter returning
    /// null.
    /// </summary>
    private PdfDictionary GetAttachmentDictionary() {
        PdfCatalog catalog = Catalog;
        PdfDictionary attachment = PdfCrossReference.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfDictionary;
        return attachment;
    }
    
    /// <summary>
    /// The page tree is rebuilt before CrossTable.ᜅ runs, so label changes made through PageNumber
    /// are part of what gets written. A PdfUpdateSection for this writer is recorded only after
    /// that call.
    /// </summary>
    private void WriteDocument(PdfWriter writer) {
        writer.ᜀ(this);
        if ((pageNumbersDirty == true)) {
            BuildPageTree();
        }
        CrossTable.ᜅ(writer);
        PdfUpdateSection xRef = new PdfUpdateSection(writer);
        base.ᜀ(xRef);
    }
    
    /// <summary>
    /// Copies the whole source from offset 0, whatever its current position, so an incremental
    /// update is appended after the complete original bytes.
    /// </summary>
    private void WriteOriginalContent(PdfWriter writer) {
        long fileLength = sourceStream.Length;
        byte[] documentResources = new byte[fileLength];
        sourceStream.Position = 0;
        sourceStream.Read(documentResources, 0, ((int)(fileLength)));
        writer.ᜀ(documentResources);
    }
    
    /// <summary>
    /// Needs a stream with a known Length, and buffers all of it. The loop walks back from the last
    /// byte past every zero byte. Example: a 10-byte stream ending in two zeros gives length 7, so
    /// 8 bytes are copied. An all-zero stream gives -1 and an empty copy. The input is disposed, so
    /// only the returned MemoryStream stays usable.
    /// </summary>
    private System.IO.Stream TrimStream(System.IO.Stream file) {
        byte[] buffer = new byte[file.Length];
        file.Position = 0;
        file.Read(buffer, 0, buffer.Length);
        int length = (buffer.Length - 1);
        for (
        ; (length >= 0) && (buffer[length] == 0); 
            length--) {
        }
        byte[] trimed_buffer = new byte[(length + 1)];
        System.Array.Copy(buffer, trimed_buffer, (length + 1));
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        stream.Write(trimed_buffer, 0, trimed_buffer.Length);
        file.Dispose();
        return stream;
    }
}
