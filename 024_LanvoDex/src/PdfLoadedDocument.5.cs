/// <summary>
/// Opens a PDF from a file path, byte array or stream, copies it into memory without its trailing
/// zero bytes, and parses it into a cross-reference resolver, encryption state, catalog, document
/// information and version, in that order. Form, bookmarks, attachments, document information,
/// conformance level and document handle are built on first access and cached in fields. The
/// signature methods find signature fields in the form and pass byte ranges read from the in-memory
/// copy to PdfSecurityHandler. Save either writes the original bytes followed by WriteDocument's
/// output or rewrites everything through a fresh resolver, and SaveToFile pushes the result back
/// into the in-memory copy and, for path loads, to the file. ReleaseResources, reached from
/// Dispose, Close or the finalizer, runs once and drops the stream and cached parts.
/// </summary>
internal class PdfLoadedDocument : LanvoDex.PdfDocumentBase, System.IDisposable {
    /// <summary>
    /// Password that CheckEncryption passes to the encryptor at load time; a null value is replaced
    /// there with an empty string before use.
    /// </summary>
    private string m_userPassword;
    /// <summary>
    /// The in-memory copy produced by TrimStream in every constructor, never the caller's stream;
    /// byte ranges, the original bytes for incremental saves and the version header are all read
    /// from it.
    /// </summary>
    private System.IO.Stream m_stream;
    /// <summary>
    /// Set once by CheckEncryption during Load; Save compares it with Security.Enabled to decide
    /// whether the file must be rewritten rather than appended to.
    /// </summary>
    private bool m_isEncrypted;
    private LanvoDex.Widget.PdfFormWidget m_form;
    /// <summary>
    /// Ensures GetInteractiveForm scans page annotations for fields at most once, even when that
    /// scan finds no fields and m_form stays null.
    /// </summary>
    private bool m_formCreated;
    private LanvoDex.Bookmarks.PdfBookmarkCollection m_bookmarks;
    /// <summary>
    /// When true, ReleaseResources closes m_stream; it is set by the path, byte-array and
    /// single-stream constructors but left false by the stream-plus-password one.
    /// </summary>
    private bool m_closeStream;
    /// <summary>
    /// Makes ReleaseResources idempotent, so Dispose followed by the finalizer, or repeated Close
    /// calls, release nothing twice.
    /// </summary>
    private bool m_isReleased;
    private LanvoDex.PdfDocumentInformation m_documentInformation;
    /// <summary>
    /// Created in every constructor; SaveToFile first saves into it before writing to m_stream.
    /// </summary>
    private System.IO.MemoryStream m_saveBuffer;
    private LanvoDex.Graphics.PdfColorSpace m_colorSpace;
    private LanvoDex.Attachments.PdfAttachmentCollection m_attachments;
    private string m_password;
    private LanvoDex.PdfPageNumber m_pageNumber;
    /// <summary>
    /// Labels appended by SetPageNumber; BuildPageNumbers reads them by index, one per kid of the
    /// page tree root.
    /// </summary>
    private LanvoDex.PdfPageNumberCollection m_pageNumbers;
    /// <summary>
    /// Tells WriteDocument to rebuild the page label entries before the cross table is written.
    /// </summary>
    private bool m_hasPageNumbers;
    /// <summary>
    /// Returned by GetIsDisposed; CheckCatalog sets it during load when certain catalog entries are
    /// present.
    /// </summary>
    private bool m_isDisposed;
    /// <summary>
    /// Set only by the path constructors; SaveToFile copies the saved bytes to this file when it is
    /// non-empty.
    /// </summary>
    private string m_filePath;
    /// <summary>
    /// Cache for GetConformanceLevel; None means nothing has been detected yet, so the detection
    /// runs again on the next call.
    /// </summary>
    private LanvoDex.PdfConformanceLevel m_conformanceLevel;
    private bool m_isSigned;
    private DocumentHandle m_documentHandle;

    internal bool GetIsDisposed() {
        return m_isDisposed;
    }
    
    internal void SetIsDisposed(bool value) {
        m_isDisposed = value;
    }
        
    public override LanvoDex.PdfPageNumber GetPageNumber() {
        return m_pageNumber;
    }

    /// <summary>
    /// Does not change m_pageNumber; each call appends another label to m_pageNumbers, creating the
    /// collection on first use, and flags that labels must be written on save.
    /// </summary>
    public override void SetPageNumber(LanvoDex.PdfPageNumber value) {
        if (m_pageNumbers == null) {
            m_pageNumbers = new LanvoDex.PdfPageNumberCollection();
        }
        m_hasPageNumbers = true;
        m_pageNumbers.Add(value);
    }
    
    internal string GetPassword() {
        return m_password;
    }

    internal void SetPassword(string value) {
        m_password = value;
    }
        
    /// <summary>
    /// Built once: from the catalog's resolved names dictionary when there is one, otherwise
    /// through CreateAttachments, which installs an empty collection.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection GetAttachments() {
        if (m_attachments == null) {
            PdfDictionary namesDictionary = this.GetNamesDictionary();

            if (namesDictionary == null) {
                CreateAttachments();
            } else {
                // The collection wraps the existing names dictionary and shares the document's
                // cross table, so it resolves references against the loaded file.
                m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection(namesDictionary, CrossTable);
                Catalog.ᜀ(m_attachments);
            }
        }
        return m_attachments;
    }
    
    /// <summary>
    /// Any stored value other than CMYK or GrayScale reads back as RGB, so an unset field still
    /// reports RGB.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace GetColorSpace() {
        if (m_colorSpace != LanvoDex.Graphics.PdfColorSpace.CMYK && m_colorSpace != LanvoDex.Graphics.PdfColorSpace.GrayScale) {
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        return m_colorSpace;
    }

    /// <summary>
    /// Normalises on the way in as well: passing anything but CMYK or GrayScale stores RGB.
    /// </summary>
    public override void SetColorSpace(LanvoDex.Graphics.PdfColorSpace value) {
        if (value != LanvoDex.Graphics.PdfColorSpace.CMYK && value != LanvoDex.Graphics.PdfColorSpace.GrayScale) {
            value = LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        m_colorSpace = value;
    }
    
    public bool GetIsSigned() {
        return m_isSigned;
    }

    public void SetIsSigned(bool value) {
        m_isSigned = value;
    }
        
    /// <summary>
    /// Resolves the form lazily in three stages: the catalog's form dictionary if present, else an
    /// empty form when the document is marked signed, else a one-time scan of page annotations. The
    /// result is cached in m_form and may remain null.
    /// </summary>
    public override LanvoDex.Fields.PdfForm GetInteractiveForm() {
        if (m_form == null) {
            PdfDictionary formDictionary = this.GetAcroFormDictionary();

            if (formDictionary != null) {
                m_form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);

                if (m_form != null) {
                    Catalog.ᜀ(m_form);

                    // Unless PdfPageBase.auc is set, every PdfPageWidget of the document that owns
                    // the form's cross table gets avl called once the form is registered.
                    if (!LanvoDex.PdfPageBase.auc) {
                        for (int i = 0; i < (m_form.CrossTable.ᜌ() as PdfLoadedDocument).Pages.Count; i++) {
                            if ((m_form.CrossTable.ᜌ() as PdfLoadedDocument).Pages[i] is LanvoDex.PdfPageWidget) {
                                ((m_form.CrossTable.ᜌ() as PdfLoadedDocument).Pages[i] as LanvoDex.PdfPageWidget).avl();
                            }
                        }
                    }
                }
            } else if (GetIsSigned()) {
                m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                Catalog.ᜁ(LanvoDex.Actions.PdfDocumentActions.b("", 0), new PdfIndirectReference((sprᮨ) m_form));
                Catalog.ᜀ(m_form);
            }

            // Only runs when neither stage above produced a form; setting the flag first keeps a
            // failed scan from repeating on later calls.
            if (m_form == null && !m_formCreated) {
                m_formCreated = true;
                CreateFormFromAnnotations();
            }
        }
        
        return m_form;
    }
    
    /// <summary>
    /// Walks every PdfPageWidget's terminal annotations and uses a scratch form to turn each into a
    /// field; m_form is created only when the first field appears, so a document without field
    /// annotations keeps m_form null.
    /// </summary>
    private void CreateFormFromAnnotations() {
        LanvoDex.Widget.PdfFormWidget form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        LanvoDex.Fields.PdfField field = null;

        // When PdfPageBase.auc is set no scan happens at all, matching the page loop skipped in
        // GetInteractiveForm.
        if (LanvoDex.PdfPageBase.auc) {
            return;
        }

        for (int i = 0; i < Pages.Count; i++) {
            if (Pages[i] is LanvoDex.PdfPageWidget) {
                LanvoDex.PdfPageWidget page = Pages[i] as LanvoDex.PdfPageWidget;
                foreach (PdfDictionary annotation in page.TerminalAnnotation) {
                    field = form.FieldsWidget.ᜀ(annotation);

                    if (field != null) {
                        if (m_form == null) {
                            m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                            Catalog.ᜀ(m_form);
                        }

                        // The raw annotation dictionary and the field built from it are both
                        // recorded, keeping TerminalFields and FieldsWidget in step.
                        m_form.TerminalFields.Add(annotation);
                        m_form.FieldsWidget.ᜀ(field);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the catalog's outline entry when it exists, resolving it and letting the collection run
    /// ᜉ on it; otherwise CreateBookmarks installs a new empty collection in the catalog.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection GetBookmarks() {
        if (m_bookmarks == null) {
            if (Catalog.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 5))) {
                PdfDictionary outlines = ObjectResolver.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 5))) as PdfDictionary;
                m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                m_bookmarks.ᜉ();
            }
            
            if (m_bookmarks == null) {
                m_bookmarks = CreateBookmarks();
            }
        }
        
        return m_bookmarks;
    }
    
    /// <summary>
    /// One handle per document, created on first request and reused afterwards.
    /// </summary>
    internal DocumentHandle GetDocumentHandle() {
        if (m_documentHandle == null) {
            m_documentHandle = new DocumentHandle(this);
        }
        return m_documentHandle;
    }
    
    /// <summary>
    /// An explicit level set here wins over detection, except None, which makes the getter detect
    /// again.
    /// </summary>
    public override void SetConformanceLevel(LanvoDex.PdfConformanceLevel value) {
        m_conformanceLevel = value;
    }

    /// <summary>
    /// Detects conformance first from the catalog's output-intent array and then from the XMP
    /// metadata; a detected level is cached, while None is recomputed on each call.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel GetConformanceLevel() {
        if (m_conformanceLevel != LanvoDex.PdfConformanceLevel.None) {
            return m_conformanceLevel;
        }

        sprᶍ outputIntents = Catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) as sprᶍ;

        if (outputIntents != null) {
            // Entries that are not dictionaries are skipped; the first intent whose subtype
            // matches one of the fixed strings decides the level and stops the loop.
            for (int i = 0; i < outputIntents.ᜅ(); i++) {
                PdfDictionary intent = outputIntents.ᜃ(i) as PdfDictionary;

                if (intent == null) {
                    continue;
                }

                sprử subtype = intent.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) as sprử;

                if (subtype.ᜅ() == LanvoDex.Actions.PdfDocumentActions.b("", 9)) {
                    m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                    break;
                }

                // The second match also needs a particular document information entry to hold a
                // fixed value before Pdf_X1A2001 is chosen.
                if (subtype.ᜅ() == LanvoDex.Actions.PdfDocumentActions.b("", 9)
                    && DocumentInformation.Dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9))) {
                    PdfString value = DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) as PdfString;

                    if (value.ᜎ() == LanvoDex.Actions.PdfDocumentActions.b("", 9)) {
                        m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // With output intents present, any result except Pdf_A1B (including None) is returned
        // without looking at XMP; Pdf_A1B, or no intent array, falls through to the XMP scan.
        if (outputIntents != null && m_conformanceLevel != LanvoDex.PdfConformanceLevel.Pdf_A1B) {
            return m_conformanceLevel;
        }

        string partKey = LanvoDex.Actions.PdfDocumentActions.b("", 9);
        string conformanceKey = LanvoDex.Actions.PdfDocumentActions.b("", 9);
        System.Xml.XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
        bool found = false;

        // Searches the children of each XMP root child, accepting the part and conformance values
        // either as attributes or as child elements. A match sets Pdf_A1B or Pdf_A1A; no match
        // resets the level to None, even after an output-intent match.
        foreach (System.Xml.XmlNode node in xmpMeta.ChildNodes) {
            foreach (System.Xml.XmlNode child in node.ChildNodes) {
                System.Xml.XmlAttribute partAttribute = child.Attributes[partKey];
                System.Xml.XmlAttribute conformanceAttribute = child.Attributes[conformanceKey];

                if (partAttribute != null && conformanceAttribute != null
                    && partAttribute.Value == LanvoDex.Actions.PdfDocumentActions.b("", 9)
                    && conformanceAttribute.Value == LanvoDex.Actions.PdfDocumentActions.b("", 9)) {
                    m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }

                // The element-form checks run only for children whose inner XML contains a fixed
                // marker; others are skipped after the attribute check.
                if (!child.InnerXml.Contains(LanvoDex.Actions.PdfDocumentActions.b("", 9))) {
                    continue;
                }

                if (child[partKey] != null && child[partKey].InnerText == LanvoDex.Actions.PdfDocumentActions.b("", 9)
                    && child[conformanceKey] != null && child[conformanceKey].InnerText == LanvoDex.Actions.PdfDocumentActions.b("", 9)) {
                    m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }

                if (child[partKey] != null && child[partKey].InnerText == LanvoDex.Actions.PdfDocumentActions.b("", 9)
                    && child[conformanceKey] != null && child[conformanceKey].InnerText == LanvoDex.Actions.PdfDocumentActions.b("", 9)) {
                    m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                    found = true;
                    break;
                }
            }

            // Ends the outer loop too once an inner match is found, so the first matching child
            // decides.
            if (found) {
                break;
            }
        }

        if (!found) {
            m_conformanceLevel = LanvoDex.PdfConformanceLevel.None;
        }

        return m_conformanceLevel;
    }

    /// <summary>
    /// The chained constructor trims the file stream into memory, disposes the file stream and
    /// loads the copy; this body runs after loading, so m_filePath and m_closeStream are set only
    /// once parsing succeeded.
    /// </summary>
    public PdfLoadedDocument(string path) : this(OpenFile(path), true) {
        m_closeStream = true;
        m_filePath = path;
    }
    
    /// <summary>
    /// Chains to the public stream-plus-password constructor, which throws on a null password; the
    /// password is also kept through SetPassword once loading has finished.
    /// </summary>
    public PdfLoadedDocument(string path, string password) : this(OpenFile(path), password) {
        m_closeStream = true;
        SetPassword(password);
        m_filePath = path;
    }
    
    /// <summary>
    /// CreateStream wraps the array in a MemoryStream, which the chained constructor disposes after
    /// copying it.
    /// </summary>
    public PdfLoadedDocument(byte[] data) : this(CreateStream(data), true) {
        m_closeStream = true;
    }
    
    /// <summary>
    /// Same route as the path-plus-password constructor, but from an in-memory stream over the
    /// array.
    /// </summary>
    public PdfLoadedDocument(byte[] data, string password) : this(CreateStream(data), password) {
        SetPassword(password);
        m_closeStream = true;
    }
        
    /// <summary>
    /// Copies the stream with TrimStream before optionally disposing it, so the document only ever
    /// reads its own copy; a null stream throws ArgumentNullException.
    /// </summary>
    internal PdfLoadedDocument(System.IO.Stream stream, bool disposeStream) {
        this.m_saveBuffer = new System.IO.MemoryStream();

        if (stream != null) {
            System.IO.Stream trimmed = TrimStream(stream);
            
            if (disposeStream) {
                stream.Dispose();
            }
            
            Load(trimmed);
        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfDocumentActions.b("", 0));
        }
    }
    
    /// <summary>
    /// Same as the constructor above, except the password is stored before Load, because
    /// CheckEncryption inside Load reads it.
    /// </summary>
    internal PdfLoadedDocument(System.IO.Stream stream, string password, bool disposeStream) {
        this.m_saveBuffer = new System.IO.MemoryStream();

        if (stream != null) {
            System.IO.Stream trimmed = TrimStream(stream);
            
            if (disposeStream) {
                stream.Dispose();
            }
            
            m_userPassword = password;
            Load(trimmed);
        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfDocumentActions.b("", 19));
        }
    }
    
    /// <summary>
    /// The caller's stream is read but never disposed here; m_closeStream refers to the internal
    /// copy that Load keeps in m_stream.
    /// </summary>
    public PdfLoadedDocument(System.IO.Stream stream) {
        this.m_saveBuffer = new System.IO.MemoryStream();

        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfDocumentActions.b("", 5));
        }
        
        System.IO.Stream trimmed = TrimStream(stream);
        Load(trimmed);
        m_closeStream = true;
    }
    
    /// <summary>
    /// Both stream and password are required; the password must be stored before Load so
    /// CheckEncryption can use it, and m_closeStream stays false.
    /// </summary>
    public PdfLoadedDocument(System.IO.Stream stream, string password) {
        this.m_saveBuffer = new System.IO.MemoryStream();

        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfDocumentActions.b("", 0));
        } else if (password == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfDocumentActions.b("", 0));
        }
        
        m_userPassword = password;
        System.IO.Stream trimmed = TrimStream(stream);
        Load(trimmed);
    }

    /// <summary>
    /// Finalizer path: passes false so page render objects, which may already be finalized, are
    /// left alone.
    /// </summary>
    ~PdfLoadedDocument() {
        ReleaseResources(false);
    }
    
    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException.
    /// Read-only files use OpenRead directly; others try a read-only open with FileShare.Read and
    /// fall back to OpenRead if that raises IOException.
    /// </summary>
    private static System.IO.Stream OpenFile(string path) {
        if (path == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfDocumentActions.b("", 4));
        } else if (System.IO.File.Exists(path)) {
            System.IO.FileInfo file = new System.IO.FileInfo(path);
            bool isReadOnly = (file.Attributes & System.IO.FileAttributes.ReadOnly) != 0;

            if (isReadOnly) {
                return file.OpenRead();
            }

            try {
                return file.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            } catch (System.IO.IOException) {
                return file.OpenRead();
            }
        } else {
            throw new System.ArgumentException(LanvoDex.Actions.PdfDocumentActions.b("", 4), LanvoDex.Actions.PdfDocumentActions.b("", 4));
        }
    }
    
    /// <summary>
    /// A null array throws ArgumentNullException; otherwise the array is wrapped without further
    /// checks.
    /// </summary>
    private static System.IO.Stream CreateStream(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfDocumentActions.b("", 19));
        }
        
        return new System.IO.MemoryStream(data);
    }
    
    /// <summary>
    /// Saves into m_saveBuffer first, then writes into m_stream, either appending after its current
    /// content for incremental updates or rewriting it from position zero. When the document came
    /// from a path, the whole of m_stream is then copied into that file.
    /// </summary>
    public void SaveToFile() {
        Save(m_saveBuffer);

        // The in-memory copy must accept writes; otherwise a PdfException is thrown before
        // anything is written to it.
        if (!m_stream.CanWrite) {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfDocumentActions.b("", 8));
        }

        using (sprṀ writer = new sprṀ(m_stream)) {
            if (FileStructure.IncrementalUpdate) {
                writer.ᜀ(writer.ᜅ());
                WriteDocument(writer);
            } else {
                writer.ᜀ(0L);
                Save(m_stream);
            }

            // The file is opened for writing without truncation and receives every byte of
            // m_stream starting at position zero.
            if (!string.IsNullOrEmpty(m_filePath)) {
                using (System.IO.FileStream file = new System.IO.FileStream(m_filePath, System.IO.FileMode.Open, System.IO.FileAccess.Write)) {
                    int length = (int) m_stream.Length;
                    m_stream.Position = 0L;
                    byte[] buffer = new byte[length];
                    m_stream.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
            }
        }
    }
    
    /// <summary>
    /// Does nothing when a form already exists; otherwise installs an empty form referenced
    /// indirectly from the catalog and registers it with the catalog.
    /// </summary>
    public void CreateForm() {
        if (m_form == null) {
            m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.ᜁ(LanvoDex.Actions.PdfDocumentActions.b("", 8), new PdfIndirectReference((sprᮨ) m_form));
            Catalog.ᜀ(m_form);
        }
    }

    /// <summary>
    /// Non-strict verification; VerifySignatureStrict is the same path with the strict flag passed
    /// on to PdfSecurityHandler.
    /// </summary>
    internal override bool VerifySignature(string signatureName) {
        return VerifySignatureInternal(signatureName, false);
    }
    
    internal bool VerifySignatureStrict(string signatureName) {
        return VerifySignatureInternal(signatureName, true);
    }

    /// <summary>
    /// A null or empty name throws ArgumentException, and a form without field entries throws
    /// ApplicationException. The matching field's signature dictionary is resolved, its byte range
    /// is read from the in-memory copy, and PdfSecurityHandler checks those bytes. Exceptions
    /// inside the verification block are rethrown as ArgumentException carrying the name.
    /// </summary>
    internal bool VerifySignatureInternal(string signatureName, bool strict) {
        if (signatureName == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfDocumentActions.b("", 18));
        }

        if (signatureName == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfDocumentActions.b("", 18));
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget) Form;

        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 18));
            } else if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 18));
            }
        }

        // An unknown name throws ApplicationException; a field without a signature dictionary
        // returns false.
        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);

        if (field == null) {
            throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfDocumentActions.b("", 18), signatureName));
        }

        PdfDictionary fieldDictionary = field.Dictionary;

        try {
            PdfDictionary signatureDictionary;

            // The signature value may be stored directly or behind an indirect reference; both
            // forms end up as a PdfDictionary or null.
            if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) is PdfIndirectReference) {
                signatureDictionary = (fieldDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as PdfIndirectReference).ᜃ() as PdfDictionary;
            } else {
                signatureDictionary = fieldDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as PdfDictionary;
            }

            if (signatureDictionary == null) {
                return false;
            }

            sprᶍ byteRange = signatureDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as sprᶍ;

            // When the first lookup yields no array, a second lookup is tried before the range is
            // read.
            if (byteRange == null) {
                byteRange = signatureDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as sprᶍ;
            }

            // ReadByteRange throws ArgumentOutOfRangeException for ranges outside the stream,
            // which the catch below turns into ArgumentException.
            byte[] signedBytes = this.ReadByteRange(byteRange);
            LanvoDex.Widget.PdfSignatureFieldWidget nextField = this.FindNextSignatureField(form, signatureName);
            PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;

            // If the following signature field carries a different name and its own byte range,
            // this signature's dictionary is checked against that field's bytes instead. With
            // fields [sigA, sigB], verifying sigA uses sigB's range; with [sigA, textField],
            // FindNextSignatureField yields null and sigA's own range is used.
            if (nextDictionary != null
                && nextDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) != null
                && (nextDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as PdfString).ᜎ() != signatureName) {
                byteRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as sprᶍ;

                if (byteRange == null) {
                    byteRange = nextDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as sprᶍ;
                }

                if (byteRange != null) {
                    byte[] nextBytes = this.ReadByteRange(byteRange);
                    return PdfSecurityHandler.ᜀ(signatureDictionary, strict).ᜀ(nextBytes);
                }
            }

            return PdfSecurityHandler.ᜀ(signatureDictionary, strict).ᜀ(signedBytes);
        } catch (System.Exception) {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfDocumentActions.b("", 18), signatureName));
        }
    }

    /// <summary>
    /// Returns the first signature field whose Signature name or dictionary name entry equals the
    /// requested name, or null; non-signature fields are skipped.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName) {
        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field =
                form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;

            if (field == null) {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;

            if (field.Signature != null && field.Signature.SignatureName == signatureName) {
                return field;
            }

            if (dictionary != null && dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 3)) != null
                && (dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 3)) as PdfString).ᜎ() == signatureName) {
                return field;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Returns true as soon as a signature field has an array entry holding a dictionary whose
    /// resolved string equals a fixed value. Otherwise it returns whether a dictionary resolved
    /// from the catalog contains a certain entry, or false when that dictionary is absent. No
    /// cryptographic check is made here.
    /// </summary>
    internal bool HasValidSignature() {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget) Form;

        if (form != null) {
            if (form.FieldsWidget == null) {
                // An existing form without field entries throws ApplicationException, as in the
                // other signature methods.
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 8));
            } else if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 8));
            }
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field =
                form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;

            if (field == null) {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;

            if (dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 8))) {
                sprᶍ references = ObjectResolver.ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8))) as sprᶍ;

                foreach (PdfDictionary reference in references) {
                    if (reference.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 8)) && ((ObjectResolver.ᜂ(reference.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8))) as PdfString).ᜎ() == LanvoDex.Actions.PdfDocumentActions.b("", 8))) {
                        return true;
                    }
                }
            }
        }

        PdfDictionary permissions = ObjectResolver.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8))) as PdfDictionary;

        if (permissions == null) {
            return false;
        }

        return permissions.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 8));
    }
    
    /// <summary>
    /// Removes every signature field whose referenced dictionaries carry a matching value, then
    /// deletes a certain entry from a dictionary resolved from the catalog when it is present.
    /// </summary>
    internal void RemoveSignatureFields() {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget) Form;

        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 2));
            } else if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 2));
            }
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field =
                form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;

            if (field == null) {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;

            if (dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 2))) {
                sprᶍ references = ObjectResolver.ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 2))) as sprᶍ;

                foreach (PdfDictionary reference in references) {
                    if (reference.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 2))
                        && (ObjectResolver.ᜂ(reference.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 2))) as PdfString).ᜎ() ==
                            LanvoDex.Actions.PdfDocumentActions.b("", 2)) {
                        form.FieldsWidget.Remove(field);
                    }
                }
            }
        }

        PdfDictionary permissions = ObjectResolver.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 2))) as PdfDictionary;

        if (permissions.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 2))) {
            permissions.ᜆ(LanvoDex.Actions.PdfDocumentActions.b("", 2));
        }
    }

    /// <summary>
    /// Finds the field matching the name by dictionary entry or Signature name and returns the
    /// entry after it cast as a signature field, which is null when that entry is another field
    /// type. A match in last position returns itself, and no match returns the last entry's cast,
    /// possibly null.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName) {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;

        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;

            if (field == null) {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 11)) != null
                && (dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 11)) as PdfString).ᜎ() == signatureName;

            if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName)) {
                continue;
            }

            if (i != form.FieldsWidget.Count - 1) {
                return form.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            }
            return field;
        }
        return field;
    }
    
    /// <summary>
    /// Uses the same name checks and matching as VerifySignatureInternal but goes on past failures:
    /// a field whose dictionary cannot be read is skipped and the next match tried. Returns null
    /// when the contents are a PDF null object or no field yields a result.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName) {
        if (signatureName == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfDocumentActions.b("", 18));
        }

        if (signatureName == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfDocumentActions.b("", 18));
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget) Form;

        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 18));
            } else if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 18));
            }
        }
        
        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field =
                form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;

            if (field == null) {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null
                && dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) != null
                && (dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as PdfString).ᜎ() == signatureName;

            if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName)) {
                continue;
            }

            try {
                PdfDictionary signatureDictionary;

                if (dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) is PdfIndirectReference) {
                    signatureDictionary = (dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as PdfIndirectReference).ᜃ() as PdfDictionary;
                } else {
                    signatureDictionary = dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18)) as PdfDictionary;
                }

                IPdfPrimitive contents = signatureDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 18));

                // An explicit null contents entry ends the search with null rather than trying
                // later fields.
                if (contents is PdfNullObject) {
                    return null;
                }

                return PdfSecurityHandler.ᜀ(signatureDictionary).ᜄ();
            } catch {
                continue;
            }
        }
        
        return null;
    }
            
    /// <summary>
    /// Matches only on the field dictionary's name entry, ignoring the Signature object, and
    /// returns the bytes of a string entry from the signature dictionary; failure while reading a
    /// match throws ArgumentException with the name.
    /// </summary>
    internal byte[] GetSignatureRange(string signatureName) {
        if (signatureName == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfDocumentActions.b("", 8));
        }

        if (signatureName == "") {
            throw new System.ArgumentException(LanvoDex.Actions.PdfDocumentActions.b("", 8));
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget) Form;

        if (form != null) {
            if (form.FieldsWidget == null) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 8));
            } else if (form.FieldsWidget.Count == 0) {
                throw new System.ApplicationException(LanvoDex.Actions.PdfDocumentActions.b("", 8));
            }
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++) {
            LanvoDex.Widget.PdfSignatureFieldWidget field =
                form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;

            if (field == null) {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;

            if (dictionary == null || dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8)) == null) {
                continue;
            }

            if ((dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8)) as PdfString).ᜎ() != signatureName) {
                continue;
            }

            try {
                PdfDictionary signatureDictionary;

                if (dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8)) is PdfIndirectReference) {
                    signatureDictionary = (dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8)) as PdfIndirectReference).ᜃ() as PdfDictionary;
                } else {
                    signatureDictionary = dictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8)) as PdfDictionary;
                }

                return (signatureDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8)) as PdfString).ᜊ();
            } catch {
                throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfDocumentActions.b("", 8), signatureName));
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Treats the array as (start, count) pairs, checks each against the stream length, then fills
    /// one buffer with the pieces in order; a trailing odd element is ignored by the halving. For
    /// [0, 100, 150, 50] on a 200-byte stream, the pairs pass (150 &gt; 200 - 50 is false) and the
    /// 150-byte buffer holds bytes 0–99 followed by 150–199.
    /// </summary>
    private byte[] ReadByteRange(sprᶍ byteRange) {
        long streamLength = m_stream.Length;
        long length = 0;
        for (int i = 0; i < byteRange.ᜅ() / 2; i++) {
            int start = (byteRange.ᜃ(2 * i) as PdfNumber).ᜁ();
            int count = (byteRange.ᜃ(2 * i + 1) as PdfNumber).ᜁ();

            // Written as start > length - count rather than start + count > length, so the sum of
            // two large values cannot overflow past the check.
            if (start < 0 || count < 0 || start > streamLength - count) {
                throw new System.ArgumentOutOfRangeException("byteRange");
            }

            length += count;
        }

        // Overlapping pairs can each fit while their total exceeds the stream, for example [0,
        // 150, 50, 150] on 200 bytes totals 300, so the sum is checked separately.
        if (length > streamLength) {
            throw new System.ArgumentOutOfRangeException("byteRange");
        }

        byte[] buffer = new byte[length];
        int offset = 0;
        for (int i = 0; i < byteRange.ᜅ() / 2; i++) {
            int count = (byteRange.ᜃ(2 * i + 1) as PdfNumber).ᜁ();
            ReadBytes(buffer, (byteRange.ᜃ(2 * i) as PdfNumber).ᜁ(), offset, count);
            offset += count;
        }

        return buffer;
    }
    
    /// <summary>
    /// Saves and restores the stream position around a single Read so parsers sharing m_stream see
    /// no change; returns the count that Read reports.
    /// </summary>
    private int ReadBytes(byte[] buffer, int position, int offset, int count) {
        long a = m_stream.Position;
        m_stream.Seek(position, System.IO.SeekOrigin.Begin);
        int b = m_stream.Read(buffer, offset, count);
        m_stream.Seek(a, System.IO.SeekOrigin.Begin);
        
        return b;
    }
    
    /// <summary>
    /// Replaces any existing attachment collection with an empty one and hands it to the catalog
    /// through ᜄ and ᜃ.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
        m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ᜄ();
        Catalog.ᜃ().ᜀ(m_attachments);
        return m_attachments;
    }
    
    /// <summary>
    /// Replaces any existing bookmark collection with an empty one and stores it in the catalog as
    /// an indirect reference, so a later GetBookmarks reads the catalog entry.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
        m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.ᜁ(LanvoDex.Actions.PdfDocumentActions.b("", 10), new PdfIndirectReference((sprᮨ) m_bookmarks));
        
        return m_bookmarks;
    }
    
    /// <summary>
    /// Calls ᜡ, then chooses between a rewrite and an incremental append. A rewrite is needed when
    /// encryption was switched on or off since loading, the encryptor's nfm reports true,
    /// incremental update is off, or the header version differs from FileStructure.Version. The
    /// writer is disposed in finally whichever path runs.
    /// </summary>
    public override void Save(System.IO.Stream stream) {
        sprṀ output = new sprṀ(stream);
        try {
            ᜡ();

            bool rewrite = Security.Enabled != m_isEncrypted
                || (m_isEncrypted && Security.Encryptor.nfm())
                || !FileStructure.IncrementalUpdate
                || this.GetFileVersion(false) != FileStructure.Version;

            if (rewrite) {
                ObjectResolver crossTable = CrossTable;
                // The rewrite runs against a new resolver built from the current one's parts, and
                // the finally block puts the original resolver back even if writing throws, so the
                // loaded document stays usable.
                base.ᜀ(new ObjectResolver(crossTable.ᜎ(), crossTable.ᜐ()));
                CrossTable.ᜂ(this);

                try {
                    WriteDocument(output);
                } finally {
                    base.ᜀ(crossTable);
                }
            } else {
                // Incremental path: the loaded bytes are copied unchanged and WriteDocument's
                // output follows them.
                this.WriteOriginal(output);
                WriteDocument(output);
            }
        } finally {
            if (output != null) {
                ((System.IDisposable) output).Dispose();
            }
        }
    }
    
    /// <summary>
    /// Creates a form only when there is at least one field to add and none exists; an empty list
    /// adds nothing. Each field is added with the target page in list order.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page,
        System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields) {
        if (fields.Count > 0) {
            if (Form == null) {
                CreateForm();
            }
        }
            
        int a = 0, b = fields.Count;
        while (a < b) {
            LanvoDex.Fields.PdfField c = fields[a];
            Form.Fields.ᜀ(c, page);
            ++a;
        }
    }
    
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page,
        System.Collections.Generic.List<sprᶍ> references) {
        return Pages.ᜀ(document, page, references);
    }

    /// <summary>
    /// Built on first use from the trailer's resolved information dictionary, falling back to the
    /// base class's information when the trailer has none; ReadDocumentInformation may already have
    /// filled the field during Load.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation GetDocumentInformation() {
        if (m_documentInformation == null) {
            PdfDictionary trailer = CrossTable.bqn();
            PdfDictionary infoDictionary = ObjectResolver.ᜂ(trailer.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 11))) as PdfDictionary;

            if (infoDictionary == null) {
                m_documentInformation = base.DocumentInformation;
            } else {
                m_documentInformation = new LanvoDex.PdfDocumentInformation(infoDictionary, Catalog);
            }
        }
        
        return m_documentInformation;
    }
    
    /// <summary>
    /// When Form is not a PdfFormWidget, including null, CreateForm is called; it only acts when
    /// m_form is null.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm() {
        LanvoDex.Widget.PdfFormWidget a = Form as LanvoDex.Widget.PdfFormWidget;
        
        if (a == null) {
            CreateForm();
        }
        
        return Form;
    }

    /// <summary>
    /// Releases managed resources and suppresses finalization, so the finalizer's unmanaged-only
    /// path does not run afterwards.
    /// </summary>
    public override void Dispose() {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    void System.IDisposable.Dispose() {
        Dispose();
    }
        
    /// <summary>
    /// Runs once per instance. Only the disposing path touches page render objects; both paths
    /// close the stream when this instance owns it and drop the stream, form, pages and bookmarks,
    /// so later lazy getters rebuild from the catalog.
    /// </summary>
    private void ReleaseResources(bool disposing) {
        if (m_isReleased) {
            return;
        }

        m_isReleased = true;

        if (disposing) {
            if (Pages.Count > 0) {
                for (int a = 0; a < Pages.Count; a++) {
                    LanvoDex.PdfPageBase b = Pages[a];
                    sprỄ renderPage = b.RenderPage;

                    if (renderPage != null) {
                        renderPage.Dispose();
                    }
                }
            }
        }
        
        if (m_closeStream && m_stream != null) {
            m_stream.Close();
            m_stream.Dispose();
        }

        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }
    
    /// <summary>
    /// Clears the section collection, lets the base class close, then disposes, which releases this
    /// document's stream.
    /// </summary>
    public override void Close(bool disposing) {
        m_sections = null;
        base.Close(disposing);
        Dispose();
    }
    
    /// <summary>
    /// Shallow copy: the clone shares m_stream, the cross table, form and every other reference, so
    /// releasing one instance closes the stream the other still reads.
    /// </summary>
    public override object Clone() {
        return MemberwiseClone();
    }
    
    /// <summary>
    /// Rewrites the page label array from m_pageNumbers, one label per kid of the page tree root,
    /// paired with the index of that kid's first page. Kids holding 3 and 2 pages give [0, label0,
    /// 3, label1]. Expects at least as many labels as kids; a null label becomes a default
    /// PdfPageNumber.
    /// </summary>
    internal void BuildPageNumbers() {
        PdfDictionary labels = Catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 15)) as PdfDictionary;
        
        if (labels == null) {
            labels = new PdfDictionary();
            Catalog.ᜀ(LanvoDex.Actions.PdfDocumentActions.b("", 15), labels);
        }
        
        // A fresh array replaces any earlier one in the labels dictionary, so repeated saves do
        // not accumulate entries.
        sprᶍ nums = new sprᶍ();
        labels.ᜀ(LanvoDex.Actions.PdfDocumentActions.b("", 15), nums);

        IPdfPrimitive pagesEntry = Catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 15));
        PdfDictionary pages = CrossTable.ᜃ(pagesEntry) as PdfDictionary;
        sprᶍ kids = pages.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 15)) as sprᶍ;
        
        int pageIndex = 0;
        int i = 0;

        while (i < kids.ᜅ()) {
            LanvoDex.PdfPageNumber page = m_pageNumbers[i];

            if (page == null) {
                page = new LanvoDex.PdfPageNumber();
            }
            
            nums.ᜁ(new PdfNumber(pageIndex));
            PdfIndirectReference kidReference = kids.ᜃ(i) as PdfIndirectReference;
            PdfDictionary kid = CrossTable.ᜃ(kidReference) as PdfDictionary;
            sprᶍ kidPages = kid.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 15)) as sprᶍ;
            // The running start index advances by the size of each kid's array, so every label
            // starts at the first page of its own kid.
            pageIndex += kidPages.ᜅ();
            nums.ᜁ(((sprᮨ) page).ᜀ());
            ++i;
        }
    }
            
    internal override bool IsEncrypted() {
        return m_isEncrypted;
    }
    
    /// <summary>
    /// Requires a readable, seekable stream and throws ArgumentException otherwise. The steps are
    /// ordered: the resolver is installed before CheckEncryption reads the trailer, encryption is
    /// set up before the catalog is loaded, and document information and version are read after the
    /// catalog because both use it.
    /// </summary>
    private void Load(System.IO.Stream stream) {
        if (!stream.CanRead || !stream.CanSeek) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfDocumentActions.b("", 2),
                LanvoDex.Actions.PdfDocumentActions.b("", 2));
        }

        m_stream = stream;
        sprᮂ sections = new sprᮂ();
        base.ᜀ(sections);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        ObjectResolver crossTable = new ObjectResolver(stream, (LanvoDex.PdfDocumentBase) this);

        // When the resolver's ᜍ flag is false, the cross-reference entries are parsed with sprắ
        // and handed back to the resolver before it is installed.
        if (!crossTable.ᜋ().ᜍ) {
            sprắ parser = new sprắ(stream, crossTable.ᜋ());
            System.Collections.Generic.Dictionary<long, PdfXrefEntry> entries = parser.ᜀ();
            crossTable.ᜋ().ᜀ(entries, crossTable);
        }

        base.ᜀ(crossTable);
        m_isEncrypted = this.CheckEncryption();
        base.ᜀ(LoadCatalog());
        ReadDocumentInformation();
        ReadVersion();
        ReadMarkInfo();

        // The handler called for a true boolean catalog entry currently returns without doing
        // anything.
        if (Catalog.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 2))) {
            IPdfPrimitive flag = Catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 2));

            if (flag is PdfBooleanObject && (flag as PdfBooleanObject).ᜂ()) {
                OnRenderingFlagSet();
            }
        }
    }
    
    private void OnRenderingFlagSet() {
        return;
    }
    
    /// <summary>
    /// Copies a boolean from the root dictionary's mark-information dictionary into
    /// FileStructure.TaggedPdf when both the dictionary and the entry exist; otherwise TaggedPdf
    /// keeps its previous value.
    /// </summary>
    private void ReadMarkInfo() {
        PdfDictionary markInfo = CrossTable.ᜑ().ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 6)) as PdfDictionary;
        
        if (markInfo != null) {
            if (markInfo.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 6))) {
                PdfBooleanObject _pdfBoolean =
                    markInfo.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 6)) as PdfBooleanObject;
                FileStructure.TaggedPdf = _pdfBoolean.ᜂ();
            }
        }
    }
    
    /// <summary>
    /// LoadFile is true only while the loaded version is read and stored, then reset.
    /// </summary>
    private void ReadVersion() {
        FileStructure.LoadFile = true;
        FileStructure.Version = this.GetFileVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Starts from Version1_5 and returns it when the first header line lacks the expected prefix,
    /// the next line is null, or the version text is not in the lookup table. A catalog version
    /// that compares greater than the header text replaces it before lookup.
    /// </summary>
    private LanvoDex.PdfVersion GetFileVersion(bool isLoading) {
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(m_stream);
        reader.ᜁ(0L);
        string header = reader.ᜂ();
        string catalogVersion = string.Empty;

        if (Catalog != null) {
            if (Catalog.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 11))) {
                IPdfPrimitive versionEntry = Catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 11));

                if (versionEntry is PdfIndirectReference) {
                    versionEntry = (versionEntry as PdfIndirectReference).ᜃ();
                }

                // The catalog's version name is prefixed so it can be compared with, and looked up
                // like, the header text.
                catalogVersion = string.Concat(LanvoDex.Actions.PdfDocumentActions.b("", 11), (versionEntry as sprử).ᜅ());
            }
        }

        if (!header.StartsWith(LanvoDex.Actions.PdfDocumentActions.b("", 11))) {
            return version;
        }

        header = reader.ᜂ();

        if (header == null) {
            return version;
        }

        if (catalogVersion != string.Empty) {
            if (string.Compare(header, catalogVersion) < 0) {
                header = catalogVersion;
            }
        }
        
        // The eight-entry table mapping version text to 0–7 is built once and kept in
        // OperatorTable.ᦛ for later calls.
        if (OperatorTable.ᦛ == null) {
            System.Collections.Generic.Dictionary<string, int> _dictionary;
            _dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
            _dictionary.Add(LanvoDex.Actions.PdfDocumentActions.b("", 11), 0);
            _dictionary.Add(LanvoDex.Actions.PdfDocumentActions.b("", 11), 1);
            _dictionary.Add(LanvoDex.Actions.PdfDocumentActions.b("", 11), 2);
            _dictionary.Add(LanvoDex.Actions.PdfDocumentActions.b("", 11), 3);
            _dictionary.Add(LanvoDex.Actions.PdfDocumentActions.b("", 11), 4);
            _dictionary.Add(LanvoDex.Actions.PdfDocumentActions.b("", 11), 5);
            _dictionary.Add(LanvoDex.Actions.PdfDocumentActions.b("", 11), 6);
            _dictionary.Add(LanvoDex.Actions.PdfDocumentActions.b("", 11), 7);
            OperatorTable.ᦛ = _dictionary;
        }

        int index;

        if (!OperatorTable.ᦛ.TryGetValue(header, out index)) {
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
                // A file matching the Version1_2 entry turns off incremental update during
                // loading, so a later Save rewrites the whole file; calls from Save pass false and
                // leave the setting alone.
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
            default:
                break;
        }
        
        return version;
    }
    
    /// <summary>
    /// Wraps the resolver's root dictionary in a PdfCatalog, registers the pair through
    /// PdfObjects.ᜀ and runs CheckCatalog before returning it.
    /// </summary>
    private PdfCatalog LoadCatalog() {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜑ());
        PdfObjects.ᜀ((IPdfPrimitive) CrossTable.ᜑ(), (IPdfPrimitive) catalog);
        PdfDictionary catalogDictionary = catalog;

        if (catalogDictionary != null) {
            CheckCatalog(catalogDictionary);
        }

        return catalog;
    }

    /// <summary>
    /// Sets the IsDisposed flag when certain catalog entries, stored directly or behind an indirect
    /// reference, contain certain keys. The second check runs only when the first has not already
    /// set the flag.
    /// </summary>
    private void CheckCatalog(PdfDictionary catalog) {
        if (catalog.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9))) {
            if (catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) is PdfIndirectReference) {
                PdfIndirectReference reference = catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) as PdfIndirectReference;
                PdfDictionary dictionary = reference.ᜃ() as PdfDictionary;

                if (dictionary != null && dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9))) {
                    SetIsDisposed(true);
                }
            } else if (catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) is PdfDictionary) {
                PdfDictionary dictionary = catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) as PdfDictionary;

                if (dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9))
                    || dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9))) {
                    SetIsDisposed(true);
                }
            }
        }

        if (GetIsDisposed()) {
            return;
        }

        if (!catalog.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9))) {
            return;
        }

        if (catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) is PdfIndirectReference) {
            PdfIndirectReference reference = catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) as PdfIndirectReference;
            PdfDictionary dictionary = reference.ᜃ() as PdfDictionary;

            if (dictionary != null
                && (dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9))
                    || dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9)))) {
                SetIsDisposed(true);
            }
        } else if (catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) is PdfDictionary) {
            PdfDictionary dictionary = catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9)) as PdfDictionary;

            if (dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9))
                || dictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 9))) {
                SetIsDisposed(true);
            }
        }
    }
            
    /// <summary>
    /// Finds the trailer's information entry, resolving an indirect one or wrapping a direct one in
    /// a new indirect reference that is registered with the resolver. For encrypted files with
    /// catalog XMP metadata, each of six existing entries is overwritten by the XMP value when that
    /// value is non-empty and different.
    /// </summary>
    private void ReadDocumentInformation() {
        PdfDictionary documentInfo = null;
        IPdfPrimitive infoEntry = CrossTable.bqn().ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 14));

        if (infoEntry != null) {
            if (infoEntry is PdfIndirectReference) {
                documentInfo = ObjectResolver.ᜂ(infoEntry) as PdfDictionary;
            } else {
                PdfIndirectReference reference = new PdfIndirectReference(infoEntry);
                documentInfo = ObjectResolver.ᜂ((IPdfPrimitive) reference) as PdfDictionary;
                CrossTable.ᜍ().ᜁ((IPdfPrimitive) documentInfo);
            }
        }

        if (documentInfo != null && m_isEncrypted && Catalog.ᜈ() != null) {
            LanvoDex.Xmp.XmpMetadata _metadata = Catalog.ᜈ();

            if (documentInfo.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 14))
                && _metadata.PDFSchema != null
                && _metadata.PDFSchema.ᜃ() != string.Empty
                && _metadata.PDFSchema.ᜃ() != (documentInfo.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 14)) as PdfString).ᜎ()) {
                documentInfo.ᜀ(LanvoDex.Actions.PdfDocumentActions.b("", 14),
                    new PdfString(_metadata.PDFSchema.ᜃ()));
            }

            if (documentInfo.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 14))
                && _metadata.DublinCoreSchema.ᜈ().ᜄ() != null
                && _metadata.DublinCoreSchema.ᜈ().ᜄ()[0] != string.Empty
                && _metadata.DublinCoreSchema.ᜈ().ᜄ()[0] != (documentInfo.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 14)) as PdfString).ᜎ()) {
                documentInfo.ᜀ(LanvoDex.Actions.PdfDocumentActions.b("", 14),
                    new PdfString(_metadata.DublinCoreSchema.ᜈ().ᜄ()[0]));
            }

            if (documentInfo.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 14))
                && _metadata.DublinCoreSchema != null
                && _metadata.DublinCoreSchema.ᜄ().ᜀ() != string.Empty
                && _metadata.DublinCoreSchema.ᜄ().ᜀ() != (documentInfo.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 14)) as PdfString).ᜎ()) {
                documentInfo.ᜀ(LanvoDex.Actions.PdfDocumentActions.b("", 14),
                    new PdfString(_metadata.DublinCoreSchema.ᜄ().ᜀ()));
            }

            if (documentInfo.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 14))
                && _metadata.BasicSchema != null
                && _metadata.BasicSchema.ᜆ() != string.Empty
                && _metadata.BasicSchema.ᜆ() != (documentInfo.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 14)) as PdfString).ᜎ()) {
                documentInfo.ᜀ(LanvoDex.Actions.PdfDocumentActions.b("", 14),
                    new PdfString(_metadata.BasicSchema.ᜆ()));
            }

            if (documentInfo.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 14))
                && _metadata.BasicSchema != null
                && _metadata.BasicSchema.ᜀ().ToString() != string.Empty
                && _metadata.BasicSchema.ᜀ().ToString() != (documentInfo.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 14)) as PdfString).ᜎ()) {
                // Both XMP dates are written back as strings using the same fixed format.
                System.DateTime createdDate = _metadata.BasicSchema.ᜀ();
                documentInfo.ᜀ(LanvoDex.Actions.PdfDocumentActions.b("", 14),
                    new PdfString(createdDate.ToString(LanvoDex.Actions.PdfDocumentActions.b("", 14))));
            }

            if (documentInfo.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 14))
                && _metadata.BasicSchema != null
                && _metadata.BasicSchema.ᜊ().ToString() != string.Empty
                && _metadata.BasicSchema.ᜊ().ToString() != (documentInfo.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 14)) as PdfString).ᜎ()) {
                System.DateTime modifiedDate = _metadata.BasicSchema.ᜊ();
                documentInfo.ᜀ(LanvoDex.Actions.PdfDocumentActions.b("", 14),
                    new PdfString(modifiedDate.ToString(LanvoDex.Actions.PdfDocumentActions.b("", 14))));
            }
        }

        // The information object is rebuilt from the updated dictionary and registered with
        // PdfObjects so both refer to the same content.
        if (documentInfo != null) {
            m_documentInformation = new LanvoDex.PdfDocumentInformation(documentInfo, Catalog);
            PdfObjects.ᜀ((IPdfPrimitive) documentInfo, ((sprᮨ) m_documentInformation).ᜀ());
        }
    }
        
    /// <summary>
    /// Returns false when there is no encrypt dictionary. Otherwise the trailer's ID array must
    /// exist (PdfDocumentException if not) and its first element serves as the document id. A
    /// password the encryptor rejects throws PdfDocumentException; on acceptance a PdfSecurity
    /// holding the encryptor is installed and the resolver receives the encryptor.
    /// </summary>
    private bool CheckEncryption() {
        bool cryptDictionaryPresent = false;
        
        PdfDictionary trailer = CrossTable.bqn();
        PdfDictionary encryptDictionary = CrossTable.ᜐ();

        if (encryptDictionary == null) {
            return cryptDictionaryPresent;
        }

        // A missing password becomes an empty string, so files that open without a password still
        // pass through the encryptor.
        if (m_userPassword == null) {
            m_userPassword = string.Empty;
        }

        IPdfPrimitive id = trailer.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 19));

        if (id == null) {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfDocumentActions.b("", 19));
        }

        sprᶍ array = id as sprᶍ;
        PdfString documentId = array.ᜃ(0) as PdfString;
        cryptDictionaryPresent = true;
        PdfEncryptor encryptor = new PdfEncryptor();

        // An optional boolean in the encrypt dictionary is forwarded to the encryptor before it
        // reads the dictionary itself.
        if (encryptDictionary.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 19))) {
            encryptor.ᜀ((encryptDictionary.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 19)) as PdfBooleanObject).ᜂ());
        }

        encryptor.ᜁ(encryptDictionary);

        if (encryptor.ᜀ(m_userPassword, documentId)) {
            encryptDictionary.ᜂ(false);
            LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
            security.Encryptor = encryptor;
            base.ᜀ(security);
            CrossTable.ᜀ(encryptor);
        } else {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfDocumentActions.b("", 19));
        }
        
        return cryptDictionaryPresent;
    }

    /// <summary>
    /// Resolves the form dictionary from the catalog and, when its field array is missing or empty
    /// and the catalog holds the entry, resolves the catalog entry again; the result is null when
    /// no PdfDictionary is found.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary() {
        PdfCatalog catalog = Catalog;
        PdfDictionary acroformDict = ObjectResolver.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8))) as PdfDictionary;
        sprᶍ fields = new sprᶍ();

        if (acroformDict != null && acroformDict.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 8))) {
            fields = acroformDict.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8)) as sprᶍ;
        }

        if (catalog.ᜉ(LanvoDex.Actions.PdfDocumentActions.b("", 8)) && fields.ᜅ() == 0) {
            acroformDict = ObjectResolver.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 8))) as PdfDictionary;
        }

        return acroformDict;
    }

    /// <summary>
    /// Returns the catalog's resolved names dictionary, or null when the resolved value is not a
    /// PdfDictionary.
    /// </summary>
    private PdfDictionary GetNamesDictionary() {
        PdfCatalog catalog = Catalog;
        PdfDictionary pdfDictionaryAttachment = ObjectResolver.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfDocumentActions.b("", 9))) as PdfDictionary;
        return pdfDictionaryAttachment;
    }
    
    /// <summary>
    /// Page labels are rebuilt before the cross table is written so they are part of the output; a
    /// new PdfSaveState is installed on the base class afterwards.
    /// </summary>
    private void WriteDocument(sprṀ writer) {
        writer.ᜀ((LanvoDex.PdfDocumentBase) this);

        if (m_hasPageNumbers) {
            BuildPageNumbers();
        }

        CrossTable.ᜅ(writer);
        PdfSaveState saveState = new PdfSaveState(writer);
        base.ᜀ(saveState);
    }
    
    /// <summary>
    /// Copies every byte of m_stream from position zero into the writer, placing the original
    /// document ahead of the incremental section.
    /// </summary>
    private void WriteOriginal(sprṀ writer) {
        long b = m_stream.Length;
        byte[] buffer = new byte[b];
        m_stream.Position = 0L;
        m_stream.Read(buffer, 0, (int) b);
        writer.ᜀ(buffer);
    }
    
    /// <summary>
    /// Reads the whole stream from position zero, drops trailing zero bytes and returns them in a
    /// new MemoryStream; 10 bytes ending in three zeros give a 7-byte copy. Because the copy is
    /// independent, the constructors may dispose the source afterwards.
    /// </summary>
    private System.IO.Stream TrimStream(System.IO.Stream stream) {
        byte[] headerBytes = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(headerBytes, 0, headerBytes.Length);
        int nNonBlankCount = headerBytes.Length - 1;
        
        while (headerBytes[nNonBlankCount] == 0) {
            nNonBlankCount--;
        }
        
        byte[] headerBytes2 = new byte[nNonBlankCount + 1];
        System.Array.Copy(headerBytes, headerBytes2, nNonBlankCount + 1);
        headerBytes = null;
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        memoryStream.Write(headerBytes2, 0, headerBytes2.Length);
        headerBytes2 = null;
        return memoryStream;
    }
}
