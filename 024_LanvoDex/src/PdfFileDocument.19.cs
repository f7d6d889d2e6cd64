/// <summary>
/// Loads a PDF from a path, a byte array or a stream and exposes its forms, signatures, bookmarks,
/// attachments, metadata and conformance, then writes it back. Every constructor first copies the
/// input into an in-memory stream with trailing zero bytes removed. Load then installs the
/// cross-reference resolver, decrypts, and reads the catalog, document information, version and
/// tagged flag, in that order. Most object-model members are created lazily on first access and
/// cached in fields. Save either appends an incremental update after the original bytes or rewrites
/// the whole file through a temporary resolver that is restored afterwards. Dispose releases page
/// render contexts and the owned streams.
/// </summary>
internal class PdfFileDocument : LanvoDex.PdfDocumentBase, System.IDisposable {
    /// <summary>
    /// When true, ReleaseResources closes m_stream. The path and byte-array constructors set it,
    /// and so does the single-argument stream constructor.
    /// </summary>
    private bool m_closeStream;
    private bool m_disposed;
    private LanvoDex.PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Target of CommitChanges when an incremental save is not possible. ReleaseResources always
    /// closes it and sets it to null.
    /// </summary>
    private System.IO.MemoryStream m_changesStream;
    private LanvoDex.Graphics.PdfColorSpace m_colorSpace;
    private LanvoDex.Attachments.PdfAttachmentCollection m_attachments;
    private string m_password;
    private LanvoDex.PdfPageNumber m_pageLabel;
    private LanvoDex.PdfPageNumberCollection m_pageLabels;
    /// <summary>
    /// Set only by the PageLabels setter. BeginWrite checks it and calls RebuildPageTree only when
    /// labels were added, so m_pageLabels is non-null whenever that method runs.
    /// </summary>
    private bool m_pageLabelsChanged;
    /// <summary>
    /// Set by CheckSignatures while the catalog is read, when the catalog entries it inspects
    /// contain the keys it tests for.
    /// </summary>
    private bool m_isDirty;
    private string m_fileName;
    private LanvoDex.PdfConformanceLevel m_conformance;
    /// <summary>
    /// Set by Save after it takes the incremental path, that is, after the original bytes were
    /// copied and the update was appended.
    /// </summary>
    private bool m_incrementalSaved;
    private bool m_isTagged;
    private DocumentHelper m_documentHelper;
    /// <summary>
    /// Passed by reference to Security.ded during Load, so the security handler can change it while
    /// decrypting.
    /// </summary>
    private string m_userPassword;
    /// <summary>
    /// The in-memory copy made by TrimTrailingZeros, not the caller's stream. Signature checks and
    /// incremental saves read their original bytes from it.
    /// </summary>
    private System.IO.Stream m_stream;
    private bool m_isEncrypted;
    private LanvoDex.Widget.PdfFormWidget m_form;
    /// <summary>
    /// Guards LoadFormFromPages so the page scan runs at most once, even when the scan finds no
    /// fields and m_form stays null.
    /// </summary>
    private bool m_formLoaded;
    private LanvoDex.Bookmarks.PdfBookmarkCollection m_bookmarks;

    internal bool IsDirty {
        get {
            return m_isDirty;
        }
        set {
            m_isDirty = value;
        }
    }

    /// <summary>
    /// The getter returns m_pageLabel, while the setter never replaces it. Each assignment appends
    /// another label to m_pageLabels and marks the labels as changed, so assigning twice queues two
    /// labels.
    /// </summary>
    public override LanvoDex.PdfPageNumber PageLabels {
        get {
            return m_pageLabel;
        }
        set {
            if (m_pageLabels == null) {
                m_pageLabels = new LanvoDex.PdfPageNumberCollection();
            }

            m_pageLabelsChanged = true;
            m_pageLabels.Add(value);
        }
    }

    internal string Password {
        get {
            return m_password;
        }
        set {
            m_password = value;
        }
    }

    /// <summary>
    /// Built on first access. If the catalog resolves an attachments dictionary, the collection
    /// wraps it and is registered with the catalog. Otherwise CreateAttachmentCollection makes an
    /// empty one, so the getter does not return null.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments {
        get {
            DictionaryObject v2308;
            if (m_attachments == null) {
                v2308 = GetAttachmentsDictionary();
                if (v2308 == null) {
                    CreateAttachmentCollection();
                } else {
                    m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection(v2308, CrossTable);
                    Catalog.anbz(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    /// <summary>
    /// The getter and the setter both fold any value other than CMYK or GrayScale into RGB. For
    /// example, an unset field or any other enum value reads back as RGB, and CMYK round-trips
    /// unchanged.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace {
        get {
            if (m_colorSpace != (LanvoDex.Graphics.PdfColorSpace.CMYK) &&
              m_colorSpace != LanvoDex.Graphics.PdfColorSpace.GrayScale) {
                return LanvoDex.Graphics.PdfColorSpace.RGB;
            }
            return m_colorSpace;
        }
        set {
            LanvoDex.Graphics.PdfColorSpace A_0 = value;
            if ((A_0 != LanvoDex.Graphics.PdfColorSpace.CMYK) &&
              (A_0 != LanvoDex.Graphics.PdfColorSpace.GrayScale) &&
              (A_0 != LanvoDex.Graphics.PdfColorSpace.RGB)) {
                A_0 = LanvoDex.Graphics.PdfColorSpace.RGB;
            }

            m_colorSpace = A_0;
        }
    }

    public bool IsTagged {
        get {
            return m_isTagged;
        }
        set {
            m_isTagged = value;
        }
    }

    /// <summary>
    /// Looks for a form in three places, in order. First it wraps the dictionary from
    /// GetPagesDictionary. If there is none and the document is tagged, it creates a new form and
    /// links it into the catalog by reference. If the form is still null, it scans the page
    /// annotations once. A non-null result is cached, but a null one is not, so later calls repeat
    /// the first two checks.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form {
        get {
            DictionaryObject v2308;
            if (m_form == null) {
                v2308 = GetPagesDictionary();
                if (v2308 != null) {
                    m_form = new LanvoDex.Widget.PdfFormWidget(v2308, CrossTable);
                    Catalog.anbz(m_form);
                } else if (IsTagged) {
                    m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.jkw(LanvoDex.Actions.PdfNamedAction.b("", 5), new IndirectReference(m_form));
                    Catalog.anbz(m_form);
                }

                if (m_form == null && !m_formLoaded) {
                    m_formLoaded = true;
                    LoadFormFromPages();
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// Collects form fields from the annotation dictionaries on loaded pages. A scratch form widget
    /// turns each dictionary into a field. The real form is created, and registered with the
    /// catalog, only when the first dictionary yields a field. If no page produces a field, m_form
    /// stays null.
    /// </summary>
    private void LoadFormFromPages() {
        LanvoDex.Widget.PdfFormWidget formWidget = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        LanvoDex.Fields.PdfField field = null;
        // When this static flag is set, the scan returns before touching any page, leaving m_form
        // null.
        if (LanvoDex.PdfPageBase.coa) {
            return;
        }

        for (int i = 0; i < Pages.Count; ++i) {
            // Only PdfPageWidget pages carry the loaded annotation dictionaries, so other page
            // kinds are skipped.
            if (!(Pages[i] is LanvoDex.PdfPageWidget)) {
                continue;
            }

            foreach (DictionaryObject dic in (Pages[i] as LanvoDex.PdfPageWidget).TerminalAnnotation)
            {
                field = formWidget.FieldsWidget.avym(dic);
                if (field == null) {
                    continue;
                }

                if (m_form == null)
                {
                    m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    Catalog.anbz(m_form);
                }

                // Both the raw dictionary and the parsed field are added, so the terminal list and
                // the field widgets stay in step.
                m_form.TerminalFields.Add(dic);
                m_form.FieldsWidget.avym(field);
            }
        }
    }

    /// <summary>
    /// If the catalog has the outline key and nothing is cached, the resolved dictionary is wrapped
    /// and atkc is called on the new collection. When the key is absent, CreateBookmarkCollection
    /// builds an empty collection and links it into the catalog. Either way the result is non-null
    /// and cached.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks {
        get {
            DictionaryObject v2308;
            if (m_bookmarks == null && Catalog.jkz(LanvoDex.Actions.PdfNamedAction.b("", 0))) {
                v2308 = (ObjectResolver.agat(Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 0))) as DictionaryObject);
                m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(v2308, CrossTable);
                m_bookmarks.atkc();
            }

            if (m_bookmarks == null) {
                m_bookmarks = CreateBookmarkCollection();
            }
            return m_bookmarks;
        }
    }

    /// <summary>
    /// Created on first use with this document as its owner, and then reused.
    /// </summary>
    internal DocumentHelper DocumentHelper {
        get {
            if (m_documentHelper == null) {
                m_documentHelper = new DocumentHelper(this);
            }

            return m_documentHelper;
        }
    }

    /// <summary>
    /// A non-None value, whether set by a caller or found earlier, is returned at once. Otherwise
    /// the getter checks the dictionaries in a catalog array first, then the XMP metadata. When
    /// nothing matches it stores None, so every later read repeats the search.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel Conformance {
        set {
            m_conformance = value;
        }
        get {
            ArrayObject v4122;
            int v1;
            DictionaryObject v2308;
            NameObject v3427;
            StringObject v664;

            string u;
            string v;

            if (m_conformance != LanvoDex.PdfConformanceLevel.None) {
                return m_conformance;
            }

            v4122 = Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 19)) as ArrayObject;
            // Each dictionary in the array has its name entry compared with fixed strings. The
            // first match ends the loop. The second test also needs the document information
            // dictionary to hold a matching string before it reports the X-1a level.
            if (v4122 != null) {

                for (v1 = 0; v1 < v4122.anbk(); v1++) {
                    v2308 = v4122.anbj(v1) as DictionaryObject;
                    if (v2308 == null) {
                        continue;
                    }

                    v3427 = v2308.jko(LanvoDex.Actions.PdfNamedAction.b("", 19)) as NameObject;
                    if (v3427.aciz() == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                        m_conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (v3427.aciz() == LanvoDex.Actions.PdfNamedAction.b("", 19) &&
                        DocumentInformation.Dictionary.jkz(LanvoDex.Actions.PdfNamedAction.b("", 19))) {
                        v664 = DocumentInformation.Dictionary.jko(LanvoDex.Actions.PdfNamedAction.b("", 19)) as StringObject;
                        if (v664.lqj() == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                            m_conformance = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }

                // A level found in the array is returned directly, except Pdf_A1B, which falls
                // through to the XMP check below. That check can confirm Pdf_A1B, change it to
                // Pdf_A1A, or reset it to None.
                if (m_conformance != LanvoDex.PdfConformanceLevel.Pdf_A1B) {
                    return m_conformance;
                }
            }

            u = LanvoDex.Actions.PdfNamedAction.b("", 19);
            v = LanvoDex.Actions.PdfNamedAction.b("", 19);
            System.Xml.XmlElement xmlElement = DocumentInformation.XmpMetadata.Xmpmeta;
            bool isok = false;

            // Walks the grandchildren of the XMP root. A match can come from two attributes, or
            // from two child elements whose text equals fixed strings. The isok flag lets the
            // outer loop stop as soon as an inner match breaks out.
            foreach (System.Xml.XmlNode xmlNode in xmlElement.ChildNodes) {
                foreach (System.Xml.XmlNode xmlNodeChild in xmlNode.ChildNodes) {
                    System.Xml.XmlAttribute prefix = xmlNodeChild.Attributes[u];
                    System.Xml.XmlAttribute prefixid = xmlNodeChild.Attributes[v];

                    if (prefix != null && prefixid != null &&
                        prefix.Value == LanvoDex.Actions.PdfNamedAction.b("", 19) &&
                        prefixid.Value == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                        m_conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        isok = true;
                        break;
                    }

                    // Children whose inner XML lacks the marker text skip the element-based tests
                    // but have already had the attribute test applied.
                    if (!xmlNodeChild.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 19))) {
                        continue;
                    }

                    if (xmlNodeChild[u] != null && xmlNodeChild[u].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 19) &&
                        xmlNodeChild[v] != null && xmlNodeChild[v].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                        m_conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        isok = true;
                        break;
                    }

                    if (xmlNodeChild[u] != null && xmlNodeChild[u].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 19) &&
                        xmlNodeChild[v] != null && xmlNodeChild[v].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
                        m_conformance = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                        isok = true;
                        break;
                    }
                }

                if (isok) {
                    break;
                }
            }

            if (!isok) {
                m_conformance = LanvoDex.PdfConformanceLevel.None;
            }

            return m_conformance;
        }
    }

    /// <summary>
    /// The file is opened read-only and handed to the stream constructor with the dispose flag set.
    /// The opened file stream is therefore disposed once its bytes are copied, and the document
    /// keeps only the in-memory copy.
    /// </summary>
    public PdfFileDocument(string A_0) : this(OpenFileStream(A_0), true) {

        m_closeStream = true;
        m_fileName = A_0;
    }
    /// <summary>
    /// Chains to the public stream-and-password constructor, which stores the password as the user
    /// password for decryption. This constructor also stores it in Password and records the file
    /// name for CommitChanges.
    /// </summary>
    public PdfFileDocument(string A_0, string A_1) : this(OpenFileStream(A_0), A_1) {
        m_closeStream = true;
        this.Password = A_1;
        m_fileName = A_0;
    }
    /// <summary>
    /// The byte array is wrapped in a MemoryStream over the same array, and that wrapper is
    /// disposed after TrimTrailingZeros copies it.
    /// </summary>
    public PdfFileDocument(byte[] A_0) : this(CreateMemoryStream(A_0), true) {
        m_closeStream = true;
    }
    public PdfFileDocument(byte[] A_0, string A_1) : this(CreateMemoryStream(A_0), A_1) {
        Password = A_1;
        m_closeStream = true;
    }
    /// <summary>
    /// Shared path for the path and byte-array constructors. The input is copied first and disposed
    /// only when A_1 is true, so the caller's stream is never read again after construction.
    /// </summary>
    internal PdfFileDocument(System.IO.Stream A_0, bool A_1) {

        m_changesStream = new System.IO.MemoryStream();
        System.IO.Stream streamWraper;
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        } else {
            streamWraper = this.TrimTrailingZeros(A_0);
            if (A_1) {
                A_0.Dispose();
            }
        }

        Load(streamWraper);
    }
    /// <summary>
    /// Same as the constructor above, but also stores A_1 as the user password before Load, so
    /// decryption during Load can use it.
    /// </summary>
    internal PdfFileDocument(System.IO.Stream A_0, string A_1, bool A_2) {
        m_changesStream = new System.IO.MemoryStream();
        System.IO.Stream streamWraper;
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        } else {
            streamWraper = this.TrimTrailingZeros(A_0);
            if (A_2) {
                A_0.Dispose();
            }
        }

        m_userPassword = A_1;
        Load(streamWraper);
    }
    /// <summary>
    /// The caller's stream is only read, not disposed. The document works on its trimmed copy, and
    /// m_closeStream here refers to that copy.
    /// </summary>
    public PdfFileDocument(System.IO.Stream A_0) {

        m_changesStream = new System.IO.MemoryStream();
        System.IO.Stream streamWraper;
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }

        streamWraper = this.TrimTrailingZeros(A_0);
        Load(streamWraper);
        m_closeStream = true;
    }
    /// <summary>
    /// Both the stream and the password must be non-null. The password is stored before Load
    /// because Security.ded reads it during loading.
    /// </summary>
    public PdfFileDocument(System.IO.Stream A_0, string A_1) {
        m_changesStream = new System.IO.MemoryStream();
        if (A_0 == null || A_1 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }

        m_userPassword = A_1;

        System.IO.Stream streamWraper = this.TrimTrailingZeros(A_0);
        Load(streamWraper);
    }

    /// <summary>
    /// Runs only if Dispose was not called, since Dispose suppresses finalization. It passes false,
    /// so page render contexts are not touched from the finalizer.
    /// </summary>
    ~PdfFileDocument() {
        ReleaseResources(false);
    }

    /// <summary>
    /// Throws ArgumentNullException for a null path and ArgumentException when the file does not
    /// exist. A read-only file is opened with OpenRead. Otherwise the file is opened for reading
    /// with FileShare.Read, and on an IOException it retries with OpenRead.
    /// </summary>
    private static System.IO.Stream OpenFileStream(string A_0)
    {
        System.IO.FileInfo v1 = default;
        bool v2 = default;
        if (A_0 == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        if (System.IO.File.Exists(A_0)) {
            v1 = new System.IO.FileInfo(A_0);
            v2 = !((v1.Attributes & System.IO.FileAttributes.ReadOnly) == 0);
            if (v2) return v1.OpenRead();
            System.IO.Stream result;
            try {
                result = v1.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            } catch (System.IO.IOException) {
                result = v1.OpenRead();
            }
            return result;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3), LanvoDex.Actions.PdfNamedAction.b("", 3));
    }
    /// <summary>
    /// The returned MemoryStream is built over the caller's array, not over a copy of it.
    /// </summary>
    private static System.IO.Stream CreateMemoryStream(byte[] A_0) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        return new System.IO.MemoryStream(A_0);
    }

    /// <summary>
    /// The in-memory stream must be writable, otherwise a PdfException is thrown. When the
    /// incremental conditions hold, the document saves into m_stream itself. Otherwise it saves to
    /// m_changesStream and, if the document came from a file path, writes the whole current content
    /// of m_stream over that file. Byte-array and stream documents have no file name and stop after
    /// the save.
    /// </summary>
    public void CommitChanges() {
        PdfStreamWriter v6323;
        System.IO.FileStream v3;
        int charcount;
        byte[] v5;

        m_stream.Position = 0;
        if (!m_stream.CanWrite) {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        v6323 = new PdfStreamWriter(m_stream);
        try {
            // These are the same conditions Save checks, except that the version test is replaced
            // by a writability test on m_stream.
            if (Security.Enabled == m_isEncrypted &&
                !(m_isEncrypted && Security.Encryptor.aosm()) &&
                FileStructure.IncrementalUpdate && m_stream.CanWrite) {
                v6323.adqp(0L);
                Save(m_stream);
                return;
            }

            Save(m_changesStream);
            if (string.IsNullOrEmpty(m_fileName)) return;
            v3 = null;
            try {
                v3 = new System.IO.FileStream(m_fileName, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                // The whole stream is read in one Read call into an int-sized buffer, then written
                // and flushed. The FileStream is disposed in the inner finally block even if the
                // write fails.
                charcount = (int)m_stream.Length;
                m_stream.Position = 0;
                v5 = new byte[charcount];
                m_stream.Read(v5, 0, charcount);
                v3.Write(v5, 0, charcount);
                v3.Flush();
            } finally {
                if (null != v3) {
                    v3.Dispose();
                }
            }
        } finally {
            if (null != v6323) {
                v6323.Dispose();
            }
        }
    }

    /// <summary>
    /// Does nothing if a form already exists. Otherwise it creates an empty form, stores a
    /// reference to it in the catalog and registers it, so later Form reads return this object.
    /// </summary>
    public void InitializeForm() {
        if (m_form == null) {
            m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.jkw(LanvoDex.Actions.PdfNamedAction.b("", 19), new IndirectReference(m_form));
            Catalog.anbz(m_form);
        }
    }

    /// <summary>
    /// Returns true only when the signature verifier accepts the bytes covered by the signature's
    /// range array and that range ends exactly at the end of the document stream. An empty or null
    /// name throws ArgumentException. An existing form with no fields throws ApplicationException.
    /// An unknown field name throws ApplicationException. Any exception inside the try block is
    /// rethrown as ArgumentException.
    /// </summary>
    internal override bool VerifySignature(string A_0)
    {
        if (A_0 == null || A_0 == "") throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
            if (form.FieldsWidget.Count == 0) throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, A_0);
        if (field == null)
            throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), A_0));

        DictionaryObject dic = field.Dictionary;
        bool signed;
        try {
            DictionaryObject sigNsi;
            // The signature value may be stored inline or by indirect reference, so both forms are
            // resolved to a dictionary. A field without a value dictionary counts as unsigned.
            if (dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 12)) is IndirectReference) {
                sigNsi = (dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 12)) as IndirectReference).ajti() as DictionaryObject;
            } else {
                sigNsi = dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 12)) as DictionaryObject;
            }

            if (sigNsi == null) {
                return false;
            }

            ArrayObject v4122 = sigNsi.jko(LanvoDex.Actions.PdfNamedAction.b("", 12)) as ArrayObject;
            byte[] buffer = this.ReadSignedBytes(v4122);
            signed = SignatureVerifier.omb(sigNsi).__nef2d127de37b942baad06145(buffer);
            if (!signed) {
                return signed;
            }

            // The last pair in the range array gives the start and length of the final signed
            // span. Their sum is where coverage ends. For example, for [0 100 200 50] the size is
            // 250, so a 250-byte stream passes and a 300-byte stream, which has bytes appended
            // after signing, returns false.
            int size = 0;

            if (v4122.anbk() >= 2) {
                IntegerObject num = (IntegerObject)v4122.anbj(v4122.anbk() - 2);
                IntegerObject num2 = (IntegerObject)v4122.anbj(v4122.anbk() - 1);
                size = num.acin() + num2.acin();
            }
            if (m_stream.Length != size) {
                signed = false;
            }

            return signed;
        } catch(System.Exception) {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), A_0));
        }
    }

    /// <summary>
    /// Simply negates VerifySignature, so its exceptions propagate unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string A_0) {
        return !VerifySignature(A_0);
    }

    /// <summary>
    /// A field matches when its parsed Signature has the requested name, or otherwise when its
    /// dictionary holds a string entry equal to that name. Non-signature fields and fields without
    /// a dictionary are skipped. The first match in field order wins.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget A_0, string A_1)
    {
        LanvoDex.Widget.PdfSignatureFieldWidget sig = null;
        for (int i = 0; i < A_0.FieldsWidget.Count; ++i) {
            sig = A_0.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (sig == null) continue;
            DictionaryObject dic = sig.Dictionary;
            if (sig.Signature != null && sig.Signature.SignatureName == A_1) return sig;
            if (dic == null) continue;
            if (dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 10)) == null) continue;
            if ((dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 10)) as StringObject).lqj() == A_1)
            {
                return sig;
            }
        }

        return null;
    }
    

    /// <summary>
    /// Returns true when any signature field's array holds a child dictionary whose string entry
    /// equals a fixed value. Failing that, it returns true when a dictionary resolved from the
    /// catalog contains a particular key. The same empty-form checks as VerifySignature throw
    /// ApplicationException.
    /// </summary>
    internal bool ContainsSignatures()
    {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) { throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3)); }
            if (form.FieldsWidget.Count == 0) { throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3)); }
        }

        for (int i = 0; i < form.FieldsWidget.Count; ++i) {
            LanvoDex.Widget.PdfSignatureFieldWidget sig = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (sig == null) continue;
            DictionaryObject dic = sig.Dictionary;
            if (!dic.jkz(LanvoDex.Actions.PdfNamedAction.b("", 3))) continue;

            // The array may be stored by reference, so it is resolved first. Each element is
            // iterated as a DictionaryObject.
            ArrayObject fields = ObjectResolver.agat(dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 3))) as ArrayObject;
            foreach (DictionaryObject child in fields) {
                if (child.jkz(LanvoDex.Actions.PdfNamedAction.b("", 3)) == false) continue;
                if ((ObjectResolver.agat(child.jko(LanvoDex.Actions.PdfNamedAction.b("", 3))) as StringObject).lqj()
                    == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
                    return true;
                }
            }
        }

        DictionaryObject catalog = ObjectResolver.agat(this.Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 3))) as DictionaryObject;
        if (catalog == null) { return false; }
        if (!catalog.jkz(LanvoDex.Actions.PdfNamedAction.b("", 3))) { return false; }

        return true;
    }

    /// <summary>
    /// Uses the same matching as ContainsSignatures. Each matching signature field is removed from
    /// the form's field widgets, and the tested key is then deleted from the catalog dictionary if
    /// that dictionary contains it.
    /// </summary>
    internal void RemoveSignatureFields() {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null) {
            if (form.FieldsWidget == null) { throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 9)); }
            if (form.FieldsWidget.Count == 0) { throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 9)); }
        }

        for (int i = 0; i < form.FieldsWidget.Count; ++i) {
            LanvoDex.Widget.PdfSignatureFieldWidget sig = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (sig == null) continue;
            DictionaryObject dic = sig.Dictionary;
            if (!dic.jkz(LanvoDex.Actions.PdfNamedAction.b("", 9))) continue;

            ArrayObject fields = ObjectResolver.agat(dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 9))) as ArrayObject;

            foreach (DictionaryObject child in fields)
            {
                if (child.jkz(LanvoDex.Actions.PdfNamedAction.b("", 9)) == false) continue;
                if ((ObjectResolver.agat(child.jko(LanvoDex.Actions.PdfNamedAction.b("", 9))) as StringObject).lqj()
                    == LanvoDex.Actions.PdfNamedAction.b("", 9))
                {
                    form.FieldsWidget.Remove(sig);
                }
            }
        }

        DictionaryObject catalog = ObjectResolver.agat(Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 9))) as DictionaryObject;
        if (!catalog.jkz(LanvoDex.Actions.PdfNamedAction.b("", 9))) { return; }

        catalog.jla(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// Returns null when no signature dictionary matches, when its contents entry is a PDF null
    /// object, or when resolving or decoding throws, because exceptions are swallowed here.
    /// Otherwise the verifier built from the dictionary supplies the bytes.
    /// </summary>
    internal byte[] GetSignatureContents(string A_0)
    {
        DictionaryObject dic = FindSignatureDictionary(A_0);

        if (dic != null) {
            try {
                PdfObject contents = dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 3));
                if (contents is NullObject) {
                    return null;
                } else {
                    return SignatureVerifier.omb(dic).__n19581e27de7ced00ff1ce50b();
                }
            }
            catch { }
        }

        return null;
    }

    /// <summary>
    /// Returns null for an unknown signature name. If the entry is missing or is not a string, the
    /// resulting exception becomes an ArgumentException that carries the name.
    /// </summary>
    internal byte[] ReadSignatureValue(string A_0) {
        byte[] result = default;
        DictionaryObject dic = FindSignatureDictionary(A_0);

        if (dic == null) {
            return null;
        }

        try {
            result = (dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as StringObject).lqo();
        } catch {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 13), A_0));
        }

        return result;
    }

    /// <summary>
    /// Finds the signature field whose dictionary has a string entry equal to A_0, then returns the
    /// dictionary it refers to, resolving an indirect reference if needed. Unlike
    /// FindSignatureField, it does not look at the parsed Signature name. It returns null when
    /// nothing matches, or when the entry is neither a reference nor a dictionary.
    /// </summary>
    internal DictionaryObject FindSignatureDictionary(string A_0)
    {
        if (A_0 == null || A_0 == "") throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null)
        {
            if (form.FieldsWidget == null) throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
            if (form.FieldsWidget.Count == 0) throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

        for (int i = 0; i < form.FieldsWidget.Count; ++i)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget sig = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (sig == null) continue;

            DictionaryObject dic = sig.Dictionary;
            if (dic == null) continue;
            if (dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) == null) continue;
            if ((dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as StringObject).lqj()
                == A_0)
            {
                if (dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) is IndirectReference)
                {
                    DictionaryObject child = (dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as IndirectReference).ajti() as DictionaryObject;
                    return child;
                }
                else
                {
                    DictionaryObject child = dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as DictionaryObject;
                    return child;
                }
            }
        }

        return null;
    }
        
    /// <summary>
    /// The array holds start and length pairs. The first loop sums every odd-indexed length to size
    /// the buffer. For example, [0 100 200 50] gives a 150-byte buffer. The second loop reads each
    /// span from its file offset into the buffer at the position held in start. An odd trailing
    /// element is ignored because of the integer division.
    /// </summary>
    private byte[] ReadSignedBytes(ArrayObject A_0)
    {
        byte[] contents = null;
        int start = 0;
        for (int i = 0; i < A_0.anbk() / 2; ++i)
        {
            start += ((IntegerObject)A_0.anbj(2 * i + 1)).acin();
        }

        contents = new byte[start];
        start = 0;
        for (int i = 0; i < A_0.anbk() / 2; ++i)
        {
            this.ReadAt(contents, ((IntegerObject)A_0.anbj(2 * i)).acin(), start, ((IntegerObject)A_0.anbj(2 * i + 1)).acin());
            start = ((IntegerObject)A_0.anbj(2 * i + 1)).acin();
        }
        return contents;
    }

    /// <summary>
    /// Seeks to A_1, reads up to A_3 bytes into A_0 at A_2, then restores the previous stream
    /// position so other readers of m_stream are not disturbed. The return value can be smaller
    /// than A_3, as Stream.Read allows.
    /// </summary>
    private int ReadAt(byte[] A_0, int A_1, int A_2, int A_3)
    {
        long v1 = m_stream.Position;
        m_stream.Seek(A_1, System.IO.SeekOrigin.Begin);
        int v2 = m_stream.Read(A_0, A_2, A_3);
        m_stream.Seek(v1, System.IO.SeekOrigin.Begin);
        return v2;
    }
        
    /// <summary>
    /// Replaces any cached collection with a new empty one. It calls Catalog.ancj, then hands the
    /// collection to the object returned by Catalog.ancc.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachmentCollection() {
        m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ancj();
        Catalog.ancc().rvh(m_attachments);

        return m_attachments;
    }

    /// <summary>
    /// Replaces any cached collection and stores a reference to the new one in the catalog, so the
    /// next save writes an empty outline.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarkCollection() {

        m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.jkw(LanvoDex.Actions.PdfNamedAction.b("", 6), new IndirectReference(m_bookmarks));

        return m_bookmarks;
    }

    /// <summary>
    /// The incremental path needs four things: the security state unchanged, no special encryptor
    /// condition, incremental update enabled, and a version freshly read from the stream that
    /// equals FileStructure.Version. It then copies the original bytes unchanged and appends the
    /// changes. Otherwise a full rewrite runs against a temporary resolver. ReadVersion(false) is
    /// used so this check cannot turn off incremental update.
    /// </summary>
    public override void Save(System.IO.Stream A_0) {
        ObjectResolver v3895;
        PdfStreamWriter v6323 = new PdfStreamWriter(A_0);
        try {
            cks();
            if (Security.Enabled == m_isEncrypted &&
                !(m_isEncrypted && Security.Encryptor.aosm()) &&
                FileStructure.IncrementalUpdate &&
                this.ReadVersion(false) == FileStructure.Version) {
                this.WriteOriginalContents(v6323);
                m_incrementalSaved = true;
                BeginWrite(v6323);
                return;
            }

            // The loaded resolver is kept so it can be restored. A new one is built from its agar
            // and agay values and installed for the rewrite.
            v3895 = CrossTable;
            this.cke(new ObjectResolver(v3895.agar(), v3895.agay()));
            CrossTable.agat(this);
            if (v3895.agav() != null) {
                // Only trailer entries whose lower-cased key equals one fixed name are carried
                // into the new resolver's trailer. Other old trailer entries are not copied.
                foreach (System.Collections.Generic.KeyValuePair<NameObject, PdfObject> entry in v3895.agav().jky()) {
                    if (entry.Key != null) {
                        if (entry.Key.aciz().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            CrossTable.agav().jky().Add(entry.Key, entry.Value);
                        }
                    }
                }
            }

            try {
                BeginWrite(v6323);
            } finally {
                // Restoring the loaded resolver in a finally block means the document keeps
                // working with its loaded objects even if writing throws.
                this.cke(v3895);
            }
        } finally {
            if (null != v6323) {
                v6323.Dispose();
            }
        }
    }

    /// <summary>
    /// A form is created only when there are fields to add, so an empty list leaves the document
    /// unchanged. Each field is added to the form together with the target page A_1. The source
    /// document A_0 is not used here.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<LanvoDex.Fields.PdfField> A_2) {
        if (A_2.Count > 0) {
            if (Form == null) {
                InitializeForm();
            }
        }

        int startPos = 0;
        int endPos = A_2.Count;
        while (startPos < endPos) {
            LanvoDex.Fields.PdfField field;
            field = A_2[startPos];
            Form.Fields.evc(field, A_1);
            startPos++;
        }
    }

    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1,System.Collections.Generic.List<ArrayObject> A_2){
        LanvoDex.PdfPageBase page = Pages.Add(A_0, A_1, A_2);
        return page;
    }
        
    /// <summary>
    /// Reads the trailer entry on first access and wraps the resolved dictionary with the catalog.
    /// If the entry is missing or is not a dictionary, the base class's default information object
    /// is used. ReadDocumentInformation may already have filled the cache during Load.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation DocumentInformation {
        get {
            DictionaryObject info;
            if (m_documentInformation == null) {
                DictionaryObject trailer = CrossTable.agav();
                info = ObjectResolver.agat(trailer.jko(LanvoDex.Actions.PdfNamedAction.b("", 7))) as DictionaryObject;
                if (info == null) {
                    m_documentInformation = base.DocumentInformation;
                } else {
                    m_documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
                }
            }
            return m_documentInformation;
        }
    }

    /// <summary>
    /// Creates an empty form when none can be found, so callers always get a form object.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm() {

        LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
        if (form == null) {
            InitializeForm();
        }

        return Form;
    }

    public override void Dispose() {
        ReleaseResources(true);

        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The m_disposed flag makes repeated calls, or a finalizer run after Dispose, do nothing. Page
    /// render contexts are disposed only when A_0 is true, that is, only from Dispose. The owned
    /// document stream is closed only when m_closeStream is set, and the changes stream is always
    /// closed.
    /// </summary>
    private void ReleaseResources(bool A_0) {
        if (!m_disposed) {
            m_disposed = true;

            if (A_0) {
                if (Pages.Count > 0) {
                    LanvoDex.PdfPageBase page;
                    for (int i = 0; i < Pages.Count; ++i) {
                        page = Pages[i];
                        PageRenderContext p = page.RenderPage;
                        if (p != null) {
                            p.Dispose();
                        }
                        page = null;
                    }
                }
            }

            if (m_closeStream) {
                if (m_stream != null) {
                    m_stream.Close();
                    m_stream.Dispose();
                }
            }

            if (m_changesStream != null) {
                m_changesStream.Close();
                m_changesStream = null;
            }

            // These references are cleared even when the stream is not closed, so the object
            // cannot be used again after disposal.
            m_stream = null;
            m_form = null;
            MPages = null;
            m_bookmarks = null;
        }
    }

    /// <summary>
    /// Clears the sections before the base close runs, then disposes this document.
    /// </summary>
    public override void Close(bool A_0) {
        m_sections = null;
        base.Close(A_0);
        Dispose();
    }
 
    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the same stream, resolver and cached
    /// collections. Disposing either object closes the streams both of them use.
    /// </summary>
    public override object Clone() {
        return MemberwiseClone();
    }
    
    /// <summary>
    /// Rebuilds a catalog array as pairs of start index and label reference. Its dictionary is
    /// created in the catalog if absent, and any previous array is replaced. For each page-tree
    /// entry, n is the index of its first page. For example, entries holding 3 and 2 kids give the
    /// pairs (0, label 0) and (3, label 1). A missing label falls back to a default PdfPageNumber.
    /// </summary>
    internal void RebuildPageTree() {
        DictionaryObject resDic = Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 3)) as DictionaryObject;
        if (resDic == null) {
            resDic = new DictionaryObject();
            Catalog.jkn(LanvoDex.Actions.PdfNamedAction.b("", 3), resDic);
        }

        ArrayObject kids = new ArrayObject();
        resDic.jkn(LanvoDex.Actions.PdfNamedAction.b("", 3), kids);

        PdfObject o = Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 3));
        DictionaryObject p = CrossTable.agba(o) as DictionaryObject;
        ArrayObject katids = p.jko(LanvoDex.Actions.PdfNamedAction.b("", 3)) as ArrayObject;

        int n = 0;

        LanvoDex.PdfPageNumber pn;
        for (int v1 = 0; v1 < katids.anbk(); ++v1) {
            pn = m_pageLabels[v1];
            if (pn == null) {
                pn = new LanvoDex.PdfPageNumber();
            }

            kids.Add(new IntegerObject(n));
            IndirectReference i119 = katids.anbj(v1) as IndirectReference;
            DictionaryObject info = CrossTable.agba(i119) as DictionaryObject;
            ArrayObject imcid = info.jko(LanvoDex.Actions.PdfNamedAction.b("", 3)) as ArrayObject;

            n += imcid.anbk();
            kids.Add(((ReferenceBase)pn).__n6b86b273ff34fce19d6b804e());
        }
    }

    internal override bool IsEncrypted {
        get {
            return m_isEncrypted;
        }
    }
    

    /// <summary>
    /// The stream must be readable and seekable, because the resolver and the signature code seek
    /// freely. The order matters. The resolver must be installed before decryption. Decryption must
    /// come before the catalog is read. The catalog must exist before the document information,
    /// version and tagged status are read, since all three consult it.
    /// </summary>
    private void Load(System.IO.Stream A_0) {
        ObjectResolver cache;
        if (!A_0.CanRead) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        if (!A_0.CanSeek) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        m_stream = A_0;
        CrossReferenceTable lexer = new CrossReferenceTable();
        // A fresh cross-reference table is installed before the real resolver is built, so the
        // document has a table while the resolver is being constructed.
        this.cke(lexer);
        m_sections = new LanvoDex.PdfSectionCollection(this);

        cache = new ObjectResolver(A_0, this);

        // When the flag is false, object offsets are read with ObjectStreamReader and merged into
        // the offset table before the resolver is installed.
        if (!cache.agaq().gns) {
            ObjectStreamReader reader = new ObjectStreamReader(A_0, cache.agaq());
            System.Collections.Generic.Dictionary<long, ObjectOffsetTable.ar> entr = reader.gpa();
            cache.agaq().gob(entr, cache);
        }

        this.cke(cache);
        // Records whether the document is encrypted. Save and CommitChanges compare this value
        // with Security.Enabled to decide whether an incremental update is allowed.
        m_isEncrypted = Security.ded(ref m_userPassword);
        this.cke(ReadCatalog());

        ReadDocumentInformation();
        ReadFileVersion();
        ReadTaggedStatus();

        if (Catalog.jkz(LanvoDex.Actions.PdfNamedAction.b("", 7))) {
            PdfObject prime = Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if ((prime is BooleanObject) && (prime as BooleanObject).aacc())
            {
                HandleCatalogFlag();
            }
        }
    }

    private void HandleCatalogFlag() {
    }

    /// <summary>
    /// Sets FileStructure.TaggedPdf from a boolean inside a dictionary found in the trailer. It
    /// does not change the IsTagged property that Form consults. If the entry is absent, TaggedPdf
    /// is left as it was.
    /// </summary>
    private void ReadTaggedStatus() {
        DictionaryObject dic = CrossTable.agan().jko(LanvoDex.Actions.PdfNamedAction.b("", 17)) as DictionaryObject;
        if (dic != null && dic.jkz(LanvoDex.Actions.PdfNamedAction.b("", 17)) == true) {
            BooleanObject num = (dic.jko(LanvoDex.Actions.PdfNamedAction.b("", 17)) as BooleanObject);
            FileStructure.TaggedPdf = num.aacc();
        }
    }

    /// <summary>
    /// LoadFile is true only while the version is read. Passing true lets ReadVersion switch off
    /// incremental updates for a Version1_2 file.
    /// </summary>
    private void ReadFileVersion() {
        FileStructure.LoadFile = true;
        FileStructure.Version = this.ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Returns Version1_5 unless the header can be read. The lexer starts at offset 0. If the first
    /// token lacks the expected prefix, or there is no second token, the default is returned. When
    /// the catalog carries a version, the string that string.Compare ranks higher wins. A string
    /// outside the eight-entry table also falls back to the default.
    /// </summary>
    private LanvoDex.PdfVersion ReadVersion(bool A_0) {
        LanvoDex.PdfVersion result = LanvoDex.PdfVersion.Version1_5;
        PdfLexer num1 = new PdfLexer(m_stream);
        num1.adqw(0L);
        string fileVersionString = num1.adqy();
        string catalogueVersionString = string.Empty;
        int result2;
        if (Catalog != null && Catalog.jkz(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            PdfObject num2 = Catalog.jko(LanvoDex.Actions.PdfNamedAction.b("", 8));
            if (num2 is IndirectReference)
            {
                num2 = (num2 as IndirectReference).ajti();
            }
            // The catalog's name value is given the same prefix so it can be compared with the
            // header token.
            catalogueVersionString = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 8), (num2 as NameObject).aciz());
        }

        if (!fileVersionString.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            return result;
        }

        fileVersionString = num1.adqy();
        if (fileVersionString == null)
        {
            return result;
        }

        if (catalogueVersionString != string.Empty)
        {
            result2 = string.Compare(fileVersionString, catalogueVersionString);
            if (result2 < 0)
            {
                fileVersionString = catalogueVersionString;
            }
        }

        // The lookup table is static, built on first use and then shared by every document, so it
        // is not rebuilt on each call.
        if (VersionLookup.arkl == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 0);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 1);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 2);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 3);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 4);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 5);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 6);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 7);
            VersionLookup.arkl = dictionary;
        }

        int num4;
        if (!VersionLookup.arkl.TryGetValue(fileVersionString, out num4))
        {
            return result;
        }

        switch (num4)
        {
            case 0:
                result = LanvoDex.PdfVersion.Version1_0;
                break;
            case 1:
                result = LanvoDex.PdfVersion.Version1_1;
                break;
            case 2:
                result = LanvoDex.PdfVersion.Version1_2;
                // Only the load-time call (A_0 true) changes FileStructure.IncrementalUpdate.
                // Save's check passes false so comparing versions has no side effect.
                if (A_0)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                result = LanvoDex.PdfVersion.Version1_3;
                break;
            case 4:
                result = LanvoDex.PdfVersion.Version1_4;
                break;
            case 5:
                result = LanvoDex.PdfVersion.Version1_5;
                break;
            case 6:
                result = LanvoDex.PdfVersion.Version1_6;
                break;
            case 7:
                result = LanvoDex.PdfVersion.Version1_7;
                break;
        }
        return result;
    }
    /// <summary>
    /// Wraps the trailer's root dictionary as the catalog and passes both to PdfObjects.jlp, then
    /// runs CheckSignatures on the new catalog before it is installed.
    /// </summary>
    private CatalogRegistration ReadCatalog() {
        CatalogRegistration result = new CatalogRegistration(this,CrossTable.agan());
        PdfObjects.jlp(CrossTable.agan(), result);
        DictionaryObject trailer = result;
        {
            this.CheckSignatures(trailer);
        }
        return result;
    }

    /// <summary>
    /// Sets IsDirty when a catalog entry, whether inline or by reference, points to a dictionary
    /// that holds one of the tested keys. A second entry is examined only if the first did not
    /// already set the flag. Entries of any other type are ignored.
    /// </summary>
    private void CheckSignatures(DictionaryObject A_0)
    {
        if (A_0.jkz(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
            if (A_0.jko(LanvoDex.Actions.PdfNamedAction.b("", 15)) is IndirectReference) {
                IndirectReference signRef = (A_0.jko(LanvoDex.Actions.PdfNamedAction.b("", 15)) as IndirectReference);
                DictionaryObject sign = (signRef.ajti() as DictionaryObject);
                if (sign != null && sign.jkz(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
                    this.IsDirty = true;
                }
            }
            else if (A_0.jko(LanvoDex.Actions.PdfNamedAction.b("", 15)) is DictionaryObject) {
                DictionaryObject acroForm = (A_0.jko(LanvoDex.Actions.PdfNamedAction.b("", 15)) as DictionaryObject);
                if (acroForm.jkz(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
                    this.IsDirty = true;
                } else if (acroForm.jkz(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
                    this.IsDirty = true;
                }
            }
        }

        if (this.IsDirty) {
            return;
        }

        if (!A_0.jkz(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
            return;
        }

        if (A_0.jko(LanvoDex.Actions.PdfNamedAction.b("", 15)) is IndirectReference) {
            IndirectReference childRef = (A_0.jko(LanvoDex.Actions.PdfNamedAction.b("", 15)) as IndirectReference);
            DictionaryObject dic = (childRef.ajti() as DictionaryObject);
            if (dic != null && dic.jkz(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
                this.IsDirty = true;
                return;
            }
            if (dic != null && dic.jkz(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
                this.IsDirty = true;
                return;
            }
        }
        else if (A_0.jko(LanvoDex.Actions.PdfNamedAction.b("", 15)) is DictionaryObject) {
            DictionaryObject dic = (A_0.jko(LanvoDex.Actions.PdfNamedAction.b("", 15)) as DictionaryObject);
            if (dic.jkz(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
                this.IsDirty = true;
                return;
            }
            if (dic.jkz(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
                this.IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's information entry. An inline dictionary is wrapped in a new indirect
    /// reference and registered with the cross table. For an encrypted document with catalog XMP
    /// metadata, each information entry that exists and differs from a non-empty XMP value is
    /// overwritten with that value. Dates are written using a fixed format string. The result is
    /// cached as the document information.
    /// </summary>
    private void ReadDocumentInformation() {
        LanvoDex.Xmp.XmpMetadata meta;
        DictionaryObject info = null;
        PdfObject infoObject = CrossTable.agav().jko(LanvoDex.Actions.PdfNamedAction.b("", 13));
        if (infoObject != null) {
            if (infoObject is IndirectReference) {
                info = ObjectResolver.agat(infoObject) as DictionaryObject;
            } else {
                info = ObjectResolver.agat(new IndirectReference(infoObject)) as DictionaryObject;
                if (info != null) {
                    CrossTable.agau().jlq(info);
                }
            }
        }

        if (info != null && m_isEncrypted && Catalog.anci() != null) {
            meta = Catalog.anci();

            if (info.jkz(LanvoDex.Actions.PdfNamedAction.b("", 13)) && meta.PDFSchema != null) {
                if (meta.PDFSchema.ajsv() != string.Empty) {
                    if (meta.PDFSchema.ajsv() != (info.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as StringObject).lqj()) {
                        info.jkn(LanvoDex.Actions.PdfNamedAction.b("", 13),
                                        new StringObject(meta.PDFSchema.ajsv()));
                    }
                }
            }

            if (info.jkz(LanvoDex.Actions.PdfNamedAction.b("", 13)) && meta.DublinCoreSchema.olr().ahre() != null) {
                if (meta.DublinCoreSchema.olr().ahre()[0] != string.Empty) {
                    if (meta.DublinCoreSchema.olr().ahre()[0]
                        != (info.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as StringObject).lqj()) {
                        info.jkn(LanvoDex.Actions.PdfNamedAction.b("", 13)
                            , new StringObject(meta.DublinCoreSchema.olr().ahre()[0]));
                    }
                }
            }

            if (info.jkz(LanvoDex.Actions.PdfNamedAction.b("", 13)) && meta.DublinCoreSchema != null) {
                if (meta.DublinCoreSchema.olz().amze() != string.Empty) {
                    if (meta.DublinCoreSchema.olz().amze() !=
                        (info.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as StringObject).lqj()) {
                        info.jkn(LanvoDex.Actions.PdfNamedAction.b("", 13),
                                        new StringObject(meta.DublinCoreSchema.olz().amze()));
                    }
                }
            }

            if (info.jkz(LanvoDex.Actions.PdfNamedAction.b("", 13)) && meta.BasicSchema != null) {
                if (meta.BasicSchema.amyx() != string.Empty) {
                    if (meta.BasicSchema.amyx() != (info.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as StringObject).lqj()) {
                        info.jkn(LanvoDex.Actions.PdfNamedAction.b("", 13),
                                        new StringObject(meta.BasicSchema.amyx()));
                    }
                }
            }

            System.DateTime dT;
            if (info.jkz(LanvoDex.Actions.PdfNamedAction.b("", 13)) && meta.BasicSchema != null) {
                dT = meta.BasicSchema.amyy();
                // A DateTime always produces a non-empty ToString, so in practice the comparison
                // with the stored string decides whether the date is rewritten.
                if (dT.ToString() != string.Empty) {
                    dT = meta.BasicSchema.amyy();
                    if (dT.ToString() != (info.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as StringObject).lqj()) {
                        dT = meta.BasicSchema.amyy();
                        info.jkn(LanvoDex.Actions.PdfNamedAction.b("", 13)
                            , new StringObject(dT.ToString(LanvoDex.Actions.PdfNamedAction.b("", 13))));
                    }
                }
            }

            if (info.jkz(LanvoDex.Actions.PdfNamedAction.b("", 13)) && meta.BasicSchema != null) {
                dT = meta.BasicSchema.amza();
                if (dT.ToString() != string.Empty) {
                    dT = meta.BasicSchema.amza();
                    if (dT.ToString() != (info.jko(LanvoDex.Actions.PdfNamedAction.b("", 13)) as StringObject).lqj()) {
                        dT = meta.BasicSchema.amza();
                        info.jkn(LanvoDex.Actions.PdfNamedAction.b("", 13)
                            , new StringObject(dT.ToString(LanvoDex.Actions.PdfNamedAction.b("", 13))));
                    }
                }
            }
        }

        if (info != null) {
            m_documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
            PdfObjects.jlp(info, ((ReferenceBase)m_documentInformation).__n6b86b273ff34fce19d6b804e());
        }
    }

    /// <summary>
    /// Resolves the form dictionary from the catalog. Its array is read only when the key is
    /// present. If the catalog holds the key but the array is empty, the entry is resolved again
    /// and that result is returned. It returns null when the entry is missing or is not a
    /// dictionary.
    /// </summary>
    internal DictionaryObject GetPagesDictionary() {
        DictionaryObject info;
        CatalogRegistration trailer = Catalog;
        info = (ObjectResolver.agat(trailer.jko(LanvoDex.Actions.PdfNamedAction.b("", 9))) as DictionaryObject);
        ArrayObject ids = new ArrayObject();
        if (info != null && info.jkz(LanvoDex.Actions.PdfNamedAction.b("", 9))) {
            ids = info.jko(LanvoDex.Actions.PdfNamedAction.b("", 9)) as ArrayObject;
        }

        if (trailer.jkz(LanvoDex.Actions.PdfNamedAction.b("", 9)) && ids.anbk() == 0) {
            info = (ObjectResolver.agat(trailer.jko(LanvoDex.Actions.PdfNamedAction.b("", 9))) as DictionaryObject);
        }

        return info;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary. The
    /// Attachments getter uses that null to create an empty collection.
    /// </summary>
    private DictionaryObject GetAttachmentsDictionary() {
        CatalogRegistration trailer = Catalog;
        DictionaryObject info;
        info = (ObjectResolver.agat(trailer.jko(LanvoDex.Actions.PdfNamedAction.b("", 6))) as DictionaryObject);
        return info;
    }

    /// <summary>
    /// Page labels are rebuilt after the writer's first call and before the cross table is written,
    /// so the new label array is part of the output. A new CrossReferenceStream is then installed
    /// for the document.
    /// </summary>
    private void BeginWrite(PdfStreamWriter A_0) {
        A_0.__n4e07408562bedb8b60ce05c1(this);
        if (m_pageLabelsChanged) {
            RebuildPageTree();
        }

        CrossTable.agaw(A_0);
        CrossReferenceStream walker = new CrossReferenceStream(A_0);
        this.cke(walker);
    }
    /// <summary>
    /// Copies the whole loaded stream to the writer from position 0. That leaves m_stream
    /// positioned at its end. This serves as the unchanged prefix of an incremental save.
    /// </summary>
    private void WriteOriginalContents(PdfStreamWriter A_0) {
        long length = m_stream.Length;

        byte[] contents = new byte[length];
        m_stream.Position = 0;
        m_stream.Read(contents, 0, (int)length);
        A_0.adqo(contents);
    }
    /// <summary>
    /// Copies the entire stream into memory and drops trailing zero bytes. For example, ten bytes
    /// ending in two zeros give an eight-byte stream. An all-zero or empty input gives an empty
    /// stream. The returned MemoryStream is left positioned after the data written to it.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream A_0) {
        byte[] bts = new byte[A_0.Length];
        A_0.Position = 0;
        A_0.Read(bts, 0, bts.Length);
        int iend = bts.Length - 1;

        while (iend >= 0) {
            if (bts[iend] != 0) {
                break;
            }
            iend--;
        }
        byte[] btsNew = new byte[iend + 1];
        System.Array.Copy(bts, btsNew, iend + 1);
        bts = null;
        System.IO.MemoryStream mem = new System.IO.MemoryStream();
        mem.Write(btsNew, 0, btsNew.Length);
        btsNew = null;
        return mem;
    }
}
