internal partial class ManagedPdfDocument : LanvoDex.PdfDocumentBase, System.IDisposable {
    /// <summary>
    /// Set to true only by CheckCached while the catalog is read during loading; nothing in this
    /// class sets it back to false.
    /// </summary>
    internal bool Cached {
        get {
            return apg;
        }
        set {
            apg = value;
        }
    }
    public override LanvoDex.PdfPageNumber PageNumber {
        get {
            return apd;
        }
        // Setting does not replace a single value: it appends to the ape collection, creating it
        // on first use, and raises apf so that WriteDocument calls RebuildPages before the next
        // write.
        set {
            if (ape == null) {
                ape = new LanvoDex.PdfPageNumberCollection();
            }
            apf = true;
            ape.Add(value);
        }
    }
    internal string Password {
        get {
            return apc;
        }
        set {
            apc = value;
        }
    }
    /// <summary>
    /// Built lazily from the catalog's attachments dictionary and registered with the catalog. When
    /// that dictionary is absent the getter returns null and apb stays null, so the lookup is tried
    /// again on the next access.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments {
        get {
            if (apb == null) {
                PdfDictionary div = GetAttachmentsDictionary();
                if (div != null) {
                    apb = new LanvoDex.Attachments.PdfAttachmentCollection(div, CrossTable);
                    Catalog.ᜀ(apb);
                }
            }
            return apb;
        }
    }
    /// <summary>
    /// Only GrayScale and CMYK are kept as they are; any other value is stored and reported as RGB.
    /// For example, setting a value other than those two reads back as RGB.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace {
        get {
            if ((apa == LanvoDex.Graphics.PdfColorSpace.GrayScale) || (apa == LanvoDex.Graphics.PdfColorSpace.CMYK)) {
                return apa;
            }
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        set {
            if ((value == LanvoDex.Graphics.PdfColorSpace.GrayScale) || (value == LanvoDex.Graphics.PdfColorSpace.CMYK)) {
                apa = value;
            }
            else {
                apa = LanvoDex.Graphics.PdfColorSpace.RGB;
            }
        }
    }
    /// <summary>
    /// Built lazily from the catalog's form dictionary and returns null when there is none.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form {
        get {
            if (aou == null) {
                PdfDictionary div = GetFormDictionary();
                if (div != null) {
                    aou = new LanvoDex.Widget.PdfFormWidget(div, CrossTable);
                    Catalog.ᜀ(aou);
                    // On first construction, unless PdfPageBase.kl is set, every page of the
                    // document that owns the form's cross table is visited and each PdfPageWidget
                    // gets ᜎ called on it.
                    if (!LanvoDex.PdfPageBase.kl) {
                        for (int i = 0; i < (aou.CrossTable.ᜌ() as ManagedPdfDocument).Pages.Count; i++) {
                            if ((aou.CrossTable.ᜌ() as ManagedPdfDocument).Pages[i] is LanvoDex.PdfPageWidget) {
                                ((aou.CrossTable.ᜌ() as ManagedPdfDocument).Pages[i] as LanvoDex.PdfPageWidget).ᜎ();
                            }
                        }
                    }
                }
            }
            return aou;
        }
    }
    /// <summary>
    /// Never returns null after the first access. If the catalog has the entry, its resolved
    /// dictionary is wrapped and ᜇ is called on it; otherwise an empty collection is created that
    /// is not linked into the catalog (CreateBookmarks does that linking).
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks {
        get {
            if (aov == null) {
                if (Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 8))) {
                    PdfDictionary nameTreeElement = PdfCrossTable.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 8))) as PdfDictionary;
                    aov = new LanvoDex.Bookmarks.PdfBookmarkCollection(nameTreeElement, CrossTable);
                    aov.ᜇ();
                }
                else {
                    aov = new LanvoDex.Bookmarks.PdfBookmarkCollection();
                }
            }
            return aov;
        }
    }
    /// <summary>
    /// The result is cached in api only when it is not None, so a document that resolves to None is
    /// scanned again on every call.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel {
        get {
            if (api == LanvoDex.PdfConformanceLevel.None) {
                PdfArray nameTreeElement = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfArray;
                if (nameTreeElement != null) {
                    // Entries of the catalog array that are not dictionaries are skipped; the
                    // first matching dictionary decides the level and ends the loop.
                    for (int i = 0; i < nameTreeElement.ᜈ(); i++) {
                        PdfDictionary elem = nameTreeElement.ᜂ(i) as PdfDictionary;
                        if (elem == null) {
                            continue;
                        }
                        PdfName subtype = elem.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfName;
                        if (subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 6)) {
                            api = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        // The X-1a level also requires the document information dictionary to hold
                        // a string equal to the expected value.
                        if ((subtype.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 6)) && DocumentInformation.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 6))) {
                            PdfString version = DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfString;
                            if (version.ᜉ() == LanvoDex.Actions.PdfNamedAction.b("", 6)) {
                                api = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // The XMP check runs when there was no array or when the array gave A-1b. Because
                // api is reset to None when nothing matches, an A-1b result from the array
                // survives only if the XMP metadata also confirms it.
                if (nameTreeElement == null || api == LanvoDex.PdfConformanceLevel.Pdf_A1B) {
                    string paTag = LanvoDex.Actions.PdfNamedAction.b("", 6);
                    string iidTag = LanvoDex.Actions.PdfNamedAction.b("", 6);
                    System.Xml.XmlElement xmp = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool find = false;
                    // Only the children and grandchildren of the XMP root are examined; deeper
                    // nodes are not searched.
                    foreach (System.Xml.XmlNode node in xmp.ChildNodes) {
                        if (find) {
                            break;
                        }
                        foreach (System.Xml.XmlNode node1 in node.ChildNodes) {
                            System.Xml.XmlAttribute attrPA = node1.Attributes[paTag];
                            System.Xml.XmlAttribute attrIID = node1.Attributes[iidTag];
                            if (attrPA != null && attrIID != null && attrPA.Value == LanvoDex.Actions.PdfNamedAction.b("", 6) && attrIID.Value == LanvoDex.Actions.PdfNamedAction.b("", 6)) {
                                api = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                find = true;
                                break;
                            }
                            // This second form matches the two tags written as child elements with
                            // the expected inner text, rather than as attributes.
                            if (node1.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 6)) && node1[paTag].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 6) && node1[iidTag].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 6)) {
                                api = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                find = true;
                                break;
                            }
                        }
                    }
                    if (!find) {
                        api = LanvoDex.PdfConformanceLevel.None;
                    }
                }
            }
            return api;
        }
    }
    /// <summary>
    /// A constructor that takes a path first runs the stream constructor through the chaining, so
    /// the document is already loaded when aow and aph are set. aow makes DisposeCore close the
    /// stream, and aph is the file that SaveToFile writes back to.
    /// </summary>
    public ManagedPdfDocument(string filename) : this(GetFileStream(filename)) {
        aow = true;
        aph = filename;
    }
    /// <summary>
    /// Password is set after loading; decryption during loading used aor, which the chained stream
    /// constructor already assigned.
    /// </summary>
    public ManagedPdfDocument(string filename, string password) : this(GetFileStream(filename), password) {
        aow = true;
        Password = password;
        aph = filename;
    }
    /// <summary>
    /// aow is set here too, so the stream built from the array is closed on dispose.
    /// </summary>
    public ManagedPdfDocument(byte[] data) : this(GetMemoryStream(data)) {
        aow = true;
    }
    public ManagedPdfDocument(byte[] data, string password) : this(GetMemoryStream(data), password) {
        Password = password;
        aow = true;
    }
    /// <summary>
    /// A caller-supplied stream leaves aow false, so disposing the document does not close aos. aoz
    /// is a scratch stream that SaveToFile saves into first.
    /// </summary>
    public ManagedPdfDocument(System.IO.Stream stream) {
        aoz = new System.IO.MemoryStream();
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        // The whole input is copied into a new MemoryStream without trailing zero bytes and the
        // original stream is disposed, so aos ends up being that copy.
        System.IO.Stream trimmed = TrimTrailingZeros(stream);
        LoadDocument(trimmed);
    }
    /// <summary>
    /// Unlike the single-argument form, this constructor does not trim, so aos is the caller's
    /// stream itself. The password must be non-null and is stored in aor before LoadDocument so
    /// that CheckEncryption can use it.
    /// </summary>
    public ManagedPdfDocument(System.IO.Stream stream, string password) {
        aoz = new System.IO.MemoryStream();
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        if (password == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        aor = password;
        LoadDocument(stream);
    }
    /// <summary>
    /// DisposeCore does the same work whatever flag it gets, because its body never reads the flag.
    /// </summary>
    ~ManagedPdfDocument() {
        DisposeCore(false);
    }
    /// <summary>
    /// A file with the read-only attribute is opened for reading only. Otherwise a read-write open
    /// that still lets other readers in is tried, and on IOException, for example when another
    /// process holds the file, it falls back to a read-only open. A missing file raises
    /// ArgumentException.
    /// </summary>
    private static System.IO.Stream GetFileStream(string filename) {
        if (filename == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        System.IO.FileInfo file = default;
        if (System.IO.File.Exists(filename)) {
            file = new System.IO.FileInfo(filename);
        }
        else {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        bool readOnly = !((file.Attributes & System.IO.FileAttributes.ReadOnly) == 0);
        if (readOnly) {
            return file.OpenRead();
        }
        else {
            try {
                return file.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
            }
            catch (System.IO.IOException) {
                return file.OpenRead();
            }
        }
    }
    /// <summary>
    /// The array is not copied here; the stream wraps it, and the stream constructor then copies
    /// its contents while trimming.
    /// </summary>
    private static System.IO.Stream GetMemoryStream(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        return new System.IO.MemoryStream(data);
    }
    /// <summary>
    /// First saves the whole document into the scratch stream aoz, then writes into aos. With
    /// incremental update the writer is positioned at its ᜅ() offset and only WriteDocument output
    /// is added; otherwise it starts at offset 0 and the full Save is rewritten.
    /// </summary>
    public void SaveToFile() {
        Save(aoz);
        // A stream that cannot be written, such as one opened read-only by GetFileStream, makes
        // this method throw PdfException.
        if (aos.CanWrite) {
            PdfWriter msSave = new PdfWriter(aos);
            System.IO.FileStream stream = null;
            try {
                if (FileStructure.IncrementalUpdate) {
                    msSave.ᜁ(msSave.ᜅ());
                    WriteDocument(msSave);
                }
                else {
                    msSave.ᜁ(0L);
                    Save(aos);
                }
                // Only documents opened from a path write back to disk: the whole of aos is
                // buffered into one array and written to the existing file at aph.
                if (!string.IsNullOrEmpty(aph)) {
                    stream = new System.IO.FileStream(aph, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                    try {
                        int len = (int) aos.Length;
                        aos.Position = 0;
                        byte[] buffer = new byte[len];
                        aos.Read(buffer, 0, len);
                        stream.Write(buffer, 0, len);
                        stream.Flush();
                    }
                    finally {
                        if ((stream != null)) {
                            ((System.IDisposable) stream).Dispose();
                        }
                    }
                }
            }
            finally {
                if ((msSave != null)) {
                    ((System.IDisposable) msSave).Dispose();
                }
            }
        }
        else {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
    }
    /// <summary>
    /// Does nothing when a form already exists. Otherwise it creates an empty form widget, stores a
    /// reference to it in the catalog and registers it, so later Form reads return it.
    /// </summary>
    public void AddFormWidget() {
        if (aou == null) {
            aou = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 0), (IPrimitive) new PdfReference((IPdfWrapper) aou));
            Catalog.ᜀ(aou);
        }
    }
    /// <summary>
    /// Replaces any collection held in apb with a new empty one and hands it to the catalog.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
        apb = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(apb);
        return apb;
    }
    /// <summary>
    /// Replaces any existing bookmarks with an empty collection and links it into the catalog
    /// through an indirect reference.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
        aov = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 12), (IPrimitive) new PdfReference((IPdfWrapper) aov));
        return aov;
    }
    /// <summary>
    /// A full rewrite happens when encryption has been turned on or off since loading
    /// (Security.Enabled differs from aot), when an encrypted document's encryptor reports true
    /// from bvm, or when incremental update is off. Otherwise the original bytes are copied and the
    /// changes are appended. Example: an unencrypted file with security still disabled and
    /// incremental update on takes the append path.
    /// </summary>
    public override void Save(System.IO.Stream stream) {
        PdfWriter writer = new PdfWriter(stream);
        try {
            ᜢ();
            if (Security.Enabled != aot || (aot && Security.Encryptor.bvm()) || !FileStructure.IncrementalUpdate) {
                PdfCrossTable cross = CrossTable;
                // A fresh cross table is built from the parts of the current one for this write
                // only; the finally block restores the original table even if writing throws.
                base.ᜀ(new PdfCrossTable(cross.ᜈ(), cross.ᜇ()));
                CrossTable.ᜂ((LanvoDex.PdfDocumentBase) this);
                try {
                    WriteDocument(writer);
                }
                finally {
                    base.ᜀ(cross);
                }
            }
            else {
                WriteOriginalData(writer);
                WriteDocument(writer);
            }
        }
        finally {
            ((System.IDisposable) writer).Dispose();
        }
    }
    /// <summary>
    /// An empty list changes nothing; otherwise a form is created if needed and each field is added
    /// to it together with the page it belongs to.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields) {
        if ((fields.Count > 0)) {
            if (Form == null) {
                AddFormWidget();
            }
            for (int i = 0; (i < fields.Count); i++) {
                LanvoDex.Fields.PdfField field = fields[i];
                Form.Fields.ᜀ(field, page);
            }
        }
    }
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> arrays) {
        LanvoDex.PdfPageBase nPage = Pages.ᜀ(document, page, arrays);
        return nPage;
    }
    /// <summary>
    /// Loading already fills aoy through ReadDocumentInformation when the trailer has an info
    /// entry. This lazy path resolves that entry again and falls back to the base implementation
    /// when it is not a dictionary.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation DocumentInformation {
        get {
            if ((aoy == null)) {
                PdfDictionary nameTreeElement = CrossTable.ᜊ();
                PdfDictionary nameTreeElem = PdfCrossTable.ᜂ(nameTreeElement.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 18))) as PdfDictionary;
                if ((nameTreeElem == null)) {
                    aoy = base.DocumentInformation;
                }
                else {
                    aoy = new LanvoDex.PdfDocumentInformation(nameTreeElem, Catalog);
                }
            }
            return aoy;
        }
    }
    /// <summary>
    /// Never returns null: if no form exists, AddFormWidget assigns aou, and the Form getter then
    /// returns it.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm() {
        LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
        if ((form == null)) {
            AddFormWidget();
        }
        return Form;
    }
    public override void Dispose() {
        DisposeCore(true);
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The explicit interface member forwards to the public override, so both routes suppress
    /// finalization.
    /// </summary>
    void System.IDisposable.Dispose() {
        ((LanvoDex.PdfDocumentBase) this).Dispose();
    }
    /// <summary>
    /// The aox flag turns every call after the first into a no-op. The stream is closed only when
    /// this object owns it (aow); the stream, form, pages and bookmarks are always dropped.
    /// </summary>
    private void DisposeCore(bool disposing) {
        if (!aox) {
            aox = true;
            if (aow) {
                aos.Close();
            }
            aos = null;
            aou = null;
            MPages = null;
            aov = null;
        }
    }
    /// <summary>
    /// Clears the sections, runs the base close and then disposes, so afterwards the document no
    /// longer holds its stream.
    /// </summary>
    public override void Close(bool completely) {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }
    /// <summary>
    /// The copy is shallow: the clone shares streams, the cross table and every cached wrapper, so
    /// disposing either instance affects the other.
    /// </summary>
    public override object Clone() {
        return MemberwiseClone();
    }
    /// <summary>
    /// Rebuilds the numbering array as pairs of a start number and a page number object. The start
    /// number for entry i is the sum of the element counts of the arrays read as mediaBox for
    /// entries 0 to i-1. For example, counts of 3 and 2 give the pairs (0, ape[0]) and (3, ape[1]).
    /// </summary>
    internal void RebuildPages() {
        PdfDictionary nums = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfDictionary;
        if ((nums == null)) {
            nums = new PdfDictionary();
            Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 12), (IPrimitive) nums);
        }
        // Any numbering array already in the dictionary is replaced, so previous entries are
        // discarded.
        PdfArray numsArray = new PdfArray();
        nums.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 12), (IPrimitive) numsArray);
        IPrimitive objNums = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12));
        PdfDictionary nums1 = CrossTable.ᜄ(objNums) as PdfDictionary;
        PdfArray specialArray = nums1.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfArray;
        int count = 0;
        for (int i = 0; (i < specialArray.ᜈ()); i++) {
            // ape is read at the same position i as the referenced entry; a null element is
            // replaced by a default PdfPageNumber.
            LanvoDex.PdfPageNumber page = ape[i];
            if (page == null) {
                page = new LanvoDex.PdfPageNumber();
            }
            numsArray.ᜃ((IPrimitive) new PdfNumber(count));
            PdfReference pageRef = specialArray.ᜂ(i) as PdfReference;
            PdfDictionary dict = CrossTable.ᜄ((IPrimitive) pageRef) as PdfDictionary;
            PdfArray mediaBox = dict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfArray;
            count += mediaBox.ᜈ();
            numsArray.ᜃ(((IPdfWrapper) page).ᜀ());
        }
    }
    /// <summary>
    /// Reflects only the check made while loading, not later changes to Security.
    /// </summary>
    internal override bool IsEncrypted {
        get {
            return aot;
        }
    }
    /// <summary>
    /// The order matters: the parser is bound to this document, and CheckEncryption installs the
    /// encryptor on the cross table before ReadCatalog and ReadDocumentInformation read any
    /// objects. ReadVersion rereads the raw header from aos.
    /// </summary>
    private void LoadDocument(System.IO.Stream stream) {
        if ((!stream.CanRead))
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12));
        if ((!stream.CanSeek))
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12));
        aos = stream;
        PdfFileStructure fileStructure = new PdfFileStructure();
        base.ᜀ(fileStructure);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        PdfCrossTable parser = new PdfCrossTable(stream);
        parser.ᜂ((LanvoDex.PdfDocumentBase) this);
        base.ᜀ(parser);
        aot = CheckEncryption();
        base.ᜀ(ReadCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();
    }
    private void ReadMarkInfo() {
        // If the catalog dictionary holds this entry and the key inside it is present, TaggedPdf
        // takes its boolean value; otherwise TaggedPdf is left unchanged.
        PdfDictionary root = CrossTable.ᜉ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionary;
        if ((root != null)) {
            if ((root.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 2)))) {
                PdfBoolean markInfo = root.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfBoolean;
                FileStructure.TaggedPdf = markInfo.ᜃ();
            }
        }
    }
    /// <summary>
    /// Reads from offset 0. The first line must start with the expected prefix, and the text of the
    /// next line is then looked up in a lazily built static table of seven strings. Text that is
    /// not in the table leaves Version untouched.
    /// </summary>
    private void ReadVersion() {
        PdfReader reader = new PdfReader(aos);
        reader.ᜀ(0L);
        string line = reader.ᜂ();
        int version;
        if ((line.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 18)))) {
            line = reader.ᜂ();
            if ((line != null)) {
                if ((PdfVersionLookup.អ == null)) {
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(7);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 0);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 1);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 2);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 3);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 4);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 5);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 6);
                    PdfVersionLookup.អ = table;
                }
                if ((PdfVersionLookup.អ.TryGetValue(line, out version))) {
                    switch (version) {
                        case 0:
                            FileStructure.Version = LanvoDex.PdfVersion.Version1_4;
                            break;
                        case 1:
                            FileStructure.Version = LanvoDex.PdfVersion.Version1_0;
                            break;
                        case 2:
                            FileStructure.Version = LanvoDex.PdfVersion.Version1_1;
                            break;
                        case 3:
                            FileStructure.Version = LanvoDex.PdfVersion.Version1_2;
                            // Only table code 3 also turns off incremental update, so such files
                            // are always rewritten in full on save.
                            FileStructure.IncrementalUpdate = false;
                            break;
                        case 4:
                            FileStructure.Version = LanvoDex.PdfVersion.Version1_3;
                            break;
                        case 5:
                            FileStructure.Version = LanvoDex.PdfVersion.Version1_5;
                            break;
                        case 6:
                            FileStructure.Version = LanvoDex.PdfVersion.Version1_6;
                            break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// The catalog dictionary is wrapped and the raw-to-wrapper mapping is recorded, so later
    /// lookups of the raw dictionary find this wrapper.
    /// </summary>
    private PdfCatalog ReadCatalog() {
        PdfCatalog root = new PdfCatalog(this, CrossTable.ᜉ());
        PdfObjects.ᜀ((IPrimitive) CrossTable.ᜉ(), (IPrimitive) root);
        CheckCached(root);
        return root;
    }
    private void CheckCached(PdfDictionary catalog) {
        if ((catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)))) {
            // The entry may be an indirect reference, which is resolved first, or a direct
            // dictionary; in either case the presence of either of two keys sets Cached.
            if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) is PdfReference) {
                PdfReference pages = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfReference;
                PdfDictionary pagesObject = pages.ᜅ() as PdfDictionary;
                if ((pagesObject != null)) {
                    if ((pagesObject.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))) || (pagesObject.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)))) {
                        Cached = true;
                    }
                }
            }
            else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) is PdfDictionary) {
                PdfDictionary root = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfDictionary;
                if ((root.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16))) || (root.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 16)))) {
                    Cached = true;
                }
            }
        }
    }
    /// <summary>
    /// The trailer's info entry is wrapped in a reference and resolved. For encrypted files that
    /// have XMP metadata, each of six info strings that is present is overwritten with the XMP
    /// value when that value is non-empty and differs.
    /// </summary>
    private void ReadDocumentInformation() {
        PdfDictionary nameTreeElem = null;
        IPrimitive info = CrossTable.ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1));
        if ((info != null)) {
            PdfReference dj1 = new PdfReference(info);
            nameTreeElem = PdfCrossTable.ᜂ((IPrimitive) dj1) as PdfDictionary;
        }
        if ((nameTreeElem != null) && aot && (Catalog.ᜉ() != null)) {
            LanvoDex.Xmp.XmpMetadata metadata = Catalog.ᜉ();
            if ((nameTreeElem.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 1)))) {
                if ((metadata.PDFSchema != null) && (metadata.PDFSchema.ᜅ() != string.Empty)) {
                    if ((metadata.PDFSchema.ᜅ() != (nameTreeElem.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).ᜉ())) {
                        nameTreeElem.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 1), (IPrimitive) new PdfString(metadata.PDFSchema.ᜅ()));
                    }
                }
            }
            if ((nameTreeElem.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 1)))) {
                // Only element 0 of that XMP list is compared and copied.
                if ((metadata.DublinCoreSchema.ᜍ().ᜄ() != null) && (metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty)) {
                    if ((metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (nameTreeElem.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).ᜉ())) {
                        nameTreeElem.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 1), (IPrimitive) new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
                    }
                }
            }
            if ((nameTreeElem.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 1)))) {
                if ((metadata.DublinCoreSchema != null) && (metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty)) {
                    if ((metadata.DublinCoreSchema.ᜂ().ᜀ() != (nameTreeElem.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).ᜉ())) {
                        nameTreeElem.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 1), (IPrimitive) new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
                    }
                }
            }
            if ((nameTreeElem.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 1)))) {
                if ((metadata.BasicSchema != null) && (metadata.BasicSchema.ᜌ() != string.Empty)) {
                    if ((metadata.BasicSchema.ᜌ() != (nameTreeElem.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).ᜉ())) {
                        nameTreeElem.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 1), (IPrimitive) new PdfString(metadata.BasicSchema.ᜌ()));
                    }
                }
            }
            if ((nameTreeElem.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 1)))) {
                if ((metadata.BasicSchema != null) && (metadata.BasicSchema.ᜅ().ToString() != string.Empty)) {
                    if ((metadata.BasicSchema.ᜅ().ToString() != (nameTreeElem.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).ᜉ())) {
                        nameTreeElem.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 1), (IPrimitive) new PdfString(metadata.BasicSchema.ᜅ().ToString(LanvoDex.Actions.PdfNamedAction.b("", 1))));
                    }
                }
            }
            if ((nameTreeElem.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 1)))) {
                if ((metadata.BasicSchema != null) && (metadata.BasicSchema.ᜋ().ToString() != string.Empty)) {
                    if ((metadata.BasicSchema.ᜋ().ToString() != (nameTreeElem.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).ᜉ())) {
                        nameTreeElem.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 1), (IPrimitive) new PdfString(metadata.BasicSchema.ᜋ().ToString(LanvoDex.Actions.PdfNamedAction.b("", 1))));
                    }
                }
            }
        }
        // The info dictionary is wrapped into aoy and the mapping is recorded, so later
        // resolutions of the dictionary return this wrapper.
        if ((nameTreeElem != null)) {
            aoy = new LanvoDex.PdfDocumentInformation(nameTreeElem, Catalog);
            PdfObjects.ᜀ((IPrimitive) nameTreeElem, ((IPdfWrapper) aoy).ᜀ());
        }
    }
    private bool CheckEncryption() {
        bool isEncrypt = false;
        PdfDictionary trailer = CrossTable.ᜊ();
        PdfDictionary encryptDict = CrossTable.ᜇ();
        bool encryptMetadata = true;
        // When the encryption dictionary has this boolean key set to false, the next block is
        // skipped entirely and the document is treated as not encrypted.
        if ((encryptDict != null) && encryptDict.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 3))) {
            encryptMetadata = (encryptDict.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfBoolean).ᜃ();
        }
        if ((encryptDict != null) && encryptMetadata) {
            // A null password becomes the empty string before authentication.
            if ((aor == null)) {
                aor = string.Empty;
            }
            // The trailer must hold this entry or loading fails; its first array element is passed
            // to the encryptor together with the password.
            IPrimitive fileID = trailer.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if ((fileID == null)) {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            PdfArray fids = fileID as PdfArray;
            PdfString id = fids.ᜂ(0) as PdfString;
            isEncrypt = true;
            PdfEncryptor crypto = new PdfEncryptor();
            crypto.ᜁ(encryptDict);
            // When authentication fails the document is closed and loading stops with
            // PdfDocumentException.
            if ((!crypto.ᜀ(aor, id))) {
                Close(true);
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            encryptDict.ᜃ(false);
            LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
            security.Encryptor = crypto;
            // The encryptor is installed both in the document's security settings and on the cross
            // table, and aot becomes true.
            base.ᜀ(security);
            CrossTable.ᜀ(crypto);
        }
        return isEncrypt;
    }
    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary; the Form
    /// getter relies on that null.
    /// </summary>
    private PdfDictionary GetFormDictionary() {
        PdfCatalog catlog = Catalog;
        PdfDictionary dict = PdfCrossTable.ᜂ(catlog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfDictionary;
        return dict;
    }
    private PdfDictionary GetAttachmentsDictionary() {
        PdfCatalog catlog = Catalog;
        PdfDictionary dict = PdfCrossTable.ᜂ(catlog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 8))) as PdfDictionary;
        return dict;
    }
    /// <summary>
    /// Page numbering is rebuilt only after PageNumber was set. The cross table writes its objects
    /// through the writer before the saver is handed to the base.
    /// </summary>
    private void WriteDocument(PdfWriter writer) {
        writer.ᜀ((LanvoDex.PdfDocumentBase) this);
        if ((apf == true)) {
            RebuildPages();
        }
        CrossTable.ᜅ(writer);
        PdfSaver xref = new PdfSaver(writer);
        base.ᜀ(xref);
    }
    /// <summary>
    /// Copies the whole original stream from its start with a single Read call, so appended objects
    /// follow the untouched original bytes.
    /// </summary>
    private void WriteOriginalData(PdfWriter writer) {
        int length = ((int) aos.Length);
        byte[] data = new byte[length];
        aos.Position = 0;
        aos.Read(data, 0, length);
        writer.ᜀ(data);
    }
    /// <summary>
    /// Scans backwards from the last byte while bytes are zero and copies only the prefix before
    /// them; for example, a stream ending in two zero bytes loses those two bytes. The returned
    /// stream is positioned at its end, and the input stream is disposed.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream) {
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int i = data.Length - 1;
        while ((data[i] == 0)) {
            i--;
        }
        byte[] cleanedData = new byte[i + 1];
        System.Array.Copy(data, cleanedData, i + 1);
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        ms.Write(cleanedData, 0, cleanedData.Length);
        stream.Dispose();
        return ms;
    }
}
