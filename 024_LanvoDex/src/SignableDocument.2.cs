internal partial class SignableDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
    /// <summary>
    /// Set to true only by InspectCatalog while the document is being opened. InspectCatalog also
    /// reads it, to skip its second check once the first one has matched.
    /// </summary>
    internal bool HasDynamicContent
    {
        get
        {
            return m_hasDynamicContent;
        }
        set
        {
            m_hasDynamicContent = value;
        }
    }

    /// <summary>
    /// The getter and setter use different fields. Each assignment appends the value to
    /// m_pageNumbers, creating the collection on first use, and leaves m_firstPageNumber as it was.
    /// It also sets m_pageLabelsChanged, so the next WriteDocument calls WritePageLabels, which
    /// pairs the i-th appended number with the i-th kid of the page tree.
    /// </summary>
    public override LanvoDex.PdfPageNumber FirstPageNumber
    {
        get
        {
            return m_firstPageNumber;
        }
        set
        {
            if (m_pageNumbers == null)
            {
                m_pageNumbers = new LanvoDex.PdfPageNumberCollection();
            }
            m_pageLabelsChanged = true;
            m_pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Filled by the password-taking public constructors after the document has been opened.
    /// Decryption in Initialize uses m_openPassword, not this value.
    /// </summary>
    internal string Password
    {
        get
        {
            return m_password;
        }
        set
        {
            m_password = value;
        }
    }

    /// <summary>
    /// Builds the collection on first access and caches it in m_attachments. When
    /// GetAttachmentsDictionary finds no dictionary, CreateAttachments makes an empty collection
    /// and registers it through the catalog's names. Otherwise the existing dictionary is wrapped
    /// over the cross table.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        get
        {
            if (m_attachments == null)
            {
                IContentWriter A_0 = this.GetAttachmentsDictionary();
                if (A_0 == null)
                {
                    this.CreateAttachments();
                }
                else
                {
                    m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection(A_0, CrossTable);
                    // Only the wrapper over existing data is attached here. The new collection is
                    // linked by CreateAttachments through SetEmbeddedFiles instead.
                    Catalog.Attach(m_attachments);
                }
            }
            return m_attachments;
        }
    }

    /// <summary>
    /// Only CMYK and GrayScale are kept as given. The setter stores any other value as RGB, and the
    /// getter reports RGB for anything else, so assigning a third colour space and reading it back
    /// yields RGB.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        get
        {
            if (m_colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK || m_colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale)
            {
                return m_colorSpace;
            }
            else
            {
                return LanvoDex.Graphics.PdfColorSpace.RGB;
            }
        }
        set
        {
            if (value == LanvoDex.Graphics.PdfColorSpace.CMYK || value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
            {
                m_colorSpace = value;
            }
            else
            {
                m_colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// Read only by the Form getter, and only when the catalog has no form dictionary and no form
    /// is cached yet.
    /// </summary>
    public bool CreateFormIfMissing
    {
        get
        {
            return m_createFormIfMissing;
        }
        set
        {
            m_createFormIfMissing = value;
        }
    }

    /// <summary>
    /// Resolves the form lazily, trying three sources in turn. First it wraps an existing form
    /// dictionary. If there is none and CreateFormIfMissing is set, it creates an empty form.
    /// Otherwise it builds a form from page annotations. If none of these produces a form, m_form
    /// stays null and every later access repeats the dictionary lookup.
    /// </summary>
    public override LanvoDex.Fields.PdfForm Form
    {
        get
        {
            if (m_form == null)
            {
                IContentWriter A_0 = this.GetFormDictionary();
                if (A_0 != null)
                {
                    m_form = new LanvoDex.Widget.PdfFormWidget(A_0, CrossTable);
                    Catalog.Attach(m_form);
                }
                else if (this.CreateFormIfMissing)
                {
                    m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                    // The new form is stored under the same catalog key that GetFormDictionary
                    // reads, so the next lookup finds this form rather than building another one.
                    Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.r2(212130319), new PdfReferenceHolder(m_form));
                    Catalog.Attach(m_form);
                }
                // m_fieldsLoaded limits the annotation scan to one run per instance, even though
                // m_form can remain null and this getter can run again.
                if (m_form == null && !m_fieldsLoaded)
                {
                    m_fieldsLoaded = true;
                    this.LoadFieldsFromAnnotations();
                }
                // Applies only to a form loaded from an existing dictionary. The dictionary's
                // entry under r2(212130276) is passed to SetNeedAppearances when it is a
                // PdfBoolean; a missing or non-boolean entry passes false.
                if (A_0 != null && m_form != null)
                {
                    if (!A_0.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130276)) || !(A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130276)) is PdfBoolean))
                    {
                        m_form.SetNeedAppearances(false);
                    }
                    else
                    {
                        m_form.SetNeedAppearances(((PdfBoolean)A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130276))).GetValue());
                    }
                }
            }
            return m_form;
        }
    }

    /// <summary>
    /// Recovers fields from page annotations when the catalog has no form dictionary. A temporary
    /// PdfFormWidget serves only to look up GetField for each terminal annotation of each
    /// PdfPageWidget page. The first annotation that resolves to a field creates and attaches
    /// m_form, and every match is then added to both TerminalFields and FieldsWidget. Pages of
    /// other types are skipped.
    /// </summary>
    private void LoadFieldsFromAnnotations()
    {
        LanvoDex.Widget.PdfFormWidget A_0 = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        LanvoDex.Fields.PdfField A_1 = null;
        // The temporary form has already been built when this flag makes the method return without
        // scanning anything.
        if (LanvoDex.PdfPageBase.SkipFormFields)
        {
            return;
        }
        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is LanvoDex.PdfPageWidget))
            {
                continue;
            }
            LanvoDex.PdfPageWidget A_2 = Pages[i] as LanvoDex.PdfPageWidget;
            // The enumerator is a struct, so it is disposed explicitly in the finally block below.
            System.Collections.Generic.List<IContentWriter>.Enumerator A_3 = A_2.TerminalAnnotation.GetEnumerator();
            try
            {
                while (A_3.MoveNext())
                {
                    IContentWriter A_4 = A_3.Current;
                    A_1 = A_0.FieldsWidget.GetField(A_4);
                    if (A_1 != null)
                    {
                        if (m_form == null)
                        {
                            m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                            Catalog.Attach(m_form);
                        }
                        m_form.TerminalFields.Add(A_4);
                        m_form.FieldsWidget.AddField(A_1);
                    }
                }
            }
            finally
            {
                A_3.Dispose();
            }
        }
    }

    /// <summary>
    /// Lazily creates the collection and caches it in m_bookmarks. If the catalog holds an entry
    /// under r2(212130270), that entry is dereferenced, wrapped and initialised. Otherwise
    /// CreateBookmarks stores a new empty collection under the same key.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (m_bookmarks == null)
            {
                if (Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130270)))
                {
                    IContentWriter A_0 = CrossTableHandle.Dereference(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130270))) as IContentWriter;
                    m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(A_0, CrossTable);
                    m_bookmarks.Initialize();
                }
                else
                {
                    m_bookmarks = this.CreateBookmarks();
                }
            }
            return m_bookmarks;
        }
    }

    /// <summary>
    /// Created on first use and passed this document; later calls return the same instance.
    /// </summary>
    internal DocumentHelper Helper
    {
        get
        {
            if (m_helper == null)
            {
                m_helper = new DocumentHelper(this);
            }
            return m_helper;
        }
    }

    /// <summary>
    /// Any stored value other than None is returned at once, whether it came from the setter or
    /// from an earlier detection. Otherwise detection runs in two stages. First the catalog array
    /// under r2(212130265) is scanned; each element is used directly or through its reference, and
    /// elements that are not dictionaries are skipped. Then, in some cases, the XMP metadata is
    /// checked.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel Conformance
    {
        get
        {
            if (m_conformance != LanvoDex.PdfConformanceLevel.None)
            {
                return m_conformance;
            }
            PdfArray A_0 = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130265)) as PdfArray;
            if (A_0 != null)
            {
                for (int A_1 = 0; A_1 < A_0.Count(); A_1++)
                {
                    IContentWriter A_2 = A_0.GetElement(A_1) as IContentWriter;
                    if (A_2 == null && A_0.GetElement(A_1) is PdfReferenceHolder)
                    {
                        A_2 = (A_0.GetElement(A_1) as PdfReferenceHolder).GetObject() as IContentWriter;
                    }
                    if (A_2 == null)
                    {
                        continue;
                    }
                    PdfName A_3 = A_2.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130271)) as PdfName;
                    // A name match here selects Pdf_A1B. The Pdf_X1A2001 branch below also needs
                    // the document information dictionary to hold a matching string under
                    // r2(212130278). The first match ends the scan.
                    if (A_3.GetValue() == LanvoDex.Actions.PdfNamedAction.r2(212130274))
                    {
                        m_conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (A_3.GetValue() == LanvoDex.Actions.PdfNamedAction.r2(212130277) && DocumentInformation.Dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130278)))
                    {
                        PdfString A_4 = DocumentInformation.Dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130278)) as PdfString;
                        if (A_4.GetValue() == LanvoDex.Actions.PdfNamedAction.r2(212130279))
                        {
                            m_conformance = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // When the array exists, any result other than Pdf_A1B (Pdf_X1A2001 or None) is
            // returned without looking at XMP. A Pdf_A1B found in the array falls through, so it
            // survives only if the XMP check below also matches; otherwise it is reset to None.
            if (A_0 != null && m_conformance != LanvoDex.PdfConformanceLevel.Pdf_A1B)
            {
                return m_conformance;
            }
            string A_5 = LanvoDex.Actions.PdfNamedAction.r2(212130280);
            string A_6 = LanvoDex.Actions.PdfNamedAction.r2(212130281);
            // Walks two levels of child nodes under the xmpmeta element. Each grandchild is tested
            // three ways: as an attribute pair named A_5 and A_6, as child elements with those
            // names (plus a text check on its inner XML), and as child elements matching the
            // Pdf_A1A values. A_8 ends both loops at the first match.
            System.Xml.XmlElement A_7 = DocumentInformation.XmpMetadata.Xmpmeta;
            bool A_8 = false;
            foreach (System.Xml.XmlNode A_9 in A_7.ChildNodes)
            {
                foreach (System.Xml.XmlNode A_10 in A_9.ChildNodes)
                {
                    System.Xml.XmlAttribute A_11 = A_10.Attributes[A_5];
                    System.Xml.XmlAttribute A_12 = A_10.Attributes[A_6];
                    if (A_11 != null && A_12 != null && A_11.Value == LanvoDex.Actions.PdfNamedAction.r2(212130284) && A_12.Value == LanvoDex.Actions.PdfNamedAction.r2(212130286))
                    {
                        m_conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        A_8 = true;
                        break;
                    }
                    if (A_10.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.r2(212130283)) && A_10[A_5] != null && A_10[A_5].InnerText == LanvoDex.Actions.PdfNamedAction.r2(212130285) && A_10[A_6] != null && A_10[A_6].InnerText == LanvoDex.Actions.PdfNamedAction.r2(212130287))
                    {
                        m_conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        A_8 = true;
                        break;
                    }
                    if (A_10[A_5] != null && A_10[A_5].InnerText == LanvoDex.Actions.PdfNamedAction.r2(212130289) && A_10[A_6] != null && A_10[A_6].InnerText == LanvoDex.Actions.PdfNamedAction.r2(212130290))
                    {
                        m_conformance = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                        A_8 = true;
                        break;
                    }
                }
                if (A_8)
                {
                    break;
                }
            }
            // None is not cached, so a document with no match repeats this whole scan on every
            // read.
            if (!A_8)
            {
                m_conformance = LanvoDex.PdfConformanceLevel.None;
            }
            return m_conformance;
        }
        // Storing any value other than None bypasses detection. Storing None makes the next read
        // detect again.
        set
        {
            m_conformance = value;
        }
    }

    /// <summary>
    /// Opens the file and chains to the internal (Stream, bool) constructor with true. That
    /// constructor copies the content into a trimmed MemoryStream and disposes the file stream.
    /// m_ownsStream lets ReleaseResources close the copy, and m_fileName is what SaveChanges writes
    /// back to.
    /// </summary>
    public SignableDocument(string A_0) : this(OpenFile(A_0), true)
    {
        m_ownsStream = true;
        m_fileName = A_0;
    }

    /// <summary>
    /// Chains to the public (Stream, string) overload, which stores m_openPassword before
    /// Initialize decrypts. Password is copied afterwards.
    /// </summary>
    public SignableDocument(string A_0, string A_1) : this(OpenFile(A_0), A_1)
    {
        m_ownsStream = true;
        this.Password = A_1;
        m_fileName = A_0;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, trimmed into a new stream, and the wrapper is then
    /// disposed by the chained constructor. m_fileName stays unset, so SaveChanges does not write
    /// to a file.
    /// </summary>
    public SignableDocument(byte[] A_0) : this(OpenData(A_0), true)
    {
        m_ownsStream = true;
    }

    /// <summary>
    /// Same chain as the password path constructor, but from memory; no file name is kept.
    /// </summary>
    public SignableDocument(byte[] A_0, string A_1) : this(OpenData(A_0), A_1)
    {
        this.Password = A_1;
        m_ownsStream = true;
    }

    /// <summary>
    /// m_saveStream is allocated before the null check. With A_1 true, the caller's stream is
    /// disposed right after TrimStream has copied it; Initialize then reads only the copy.
    /// </summary>
    internal SignableDocument(System.IO.Stream A_0, bool A_1)
    {
        m_saveStream = new System.IO.MemoryStream();
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        else
        {
            System.IO.Stream A_2 = this.TrimStream(A_0);
            if (A_1)
            {
                A_0.Dispose();
            }
            this.Initialize(A_2);
        }
    }

    /// <summary>
    /// m_openPassword must be set before Initialize, because Initialize calls Security.Decrypt with
    /// that field by reference.
    /// </summary>
    internal SignableDocument(System.IO.Stream A_0, string A_1, bool A_2)
    {
        m_saveStream = new System.IO.MemoryStream();
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        else
        {
            System.IO.Stream A_3 = this.TrimStream(A_0);
            if (A_2)
            {
                A_0.Dispose();
            }
            m_openPassword = A_1;
            this.Initialize(A_3);
        }
    }

    /// <summary>
    /// The caller's stream is copied and left open. m_ownsStream refers to the trimmed copy held in
    /// m_stream, not to the caller's stream.
    /// </summary>
    public SignableDocument(System.IO.Stream A_0)
    {
        m_saveStream = new System.IO.MemoryStream();
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        else
        {
            System.IO.Stream A_1 = this.TrimStream(A_0);
            this.Initialize(A_1);
            m_ownsStream = true;
        }
    }

    /// <summary>
    /// A null password is rejected here, while the path and byte-array overloads pass their
    /// password straight through to this overload.
    /// </summary>
    public SignableDocument(System.IO.Stream A_0, string A_1)
    {
        m_saveStream = new System.IO.MemoryStream();
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        if (A_1 == null)
        {
            throw new System.ArgumentNullException("password");
        }
        else
        {
            m_openPassword = A_1;
            System.IO.Stream A_2 = this.TrimStream(A_0);
            this.Initialize(A_2);
        }
    }

    /// <summary>
    /// Passes false, so ReleaseResources leaves page render handles alone and only releases the
    /// streams and clears the fields.
    /// </summary>
    ~SignableDocument()
    {
        this.ReleaseResources(false);
    }

    // Stream conversion
    private static System.IO.Stream OpenFile(string A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("fileName");
        }
        if (!System.IO.File.Exists(A_0))
        {
            throw new System.ArgumentException("Invalid file path", "fileName");
        }
        System.IO.FileInfo A_1 = new System.IO.FileInfo(A_0);
        // Files marked read-only are opened with OpenRead. Other files are first opened for
        // reading with FileShare.Read, and an IOException from that attempt falls back to
        // OpenRead.
        bool A_2 = ((A_1.Attributes & System.IO.FileAttributes.ReadOnly) != 0);
        if (A_2)
        {
            return A_1.OpenRead();
        }
        else
        {
            try
            {
                return A_1.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            }
            catch (System.IO.IOException)
            {
                return A_1.OpenRead();
            }
        }
    }

    private static System.IO.Stream OpenData(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("data");
        }

        // Wraps the caller's array without further checks; the constructors then trim it into a
        // separate MemoryStream.
        return new System.IO.MemoryStream(A_0);
    }

    /// <summary>
    /// Saves the document.
    /// </summary>
    public void SaveChanges()
    {
        // m_stream is the trimmed MemoryStream built by TrimStream, so it normally passes the
        // CanWrite check.
        m_stream.Position = 0;
        if (!m_stream.CanWrite)
        {
            throw new LanvoDex.Exceptions.PdfException("Document read only!");
        }
        PdfWriter A_0 = new PdfWriter(m_stream);
        try
        {
            // The incremental path is taken when four things hold: the security state matches how
            // the file was opened, no custom encryption filter is in use,
            // FileStructure.IncrementalUpdate is set, and the stream is writable. Save then writes
            // straight into m_stream.
            if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.HasCustomFilter()) && FileStructure.IncrementalUpdate && m_stream.CanWrite)
            {
                A_0.SetPosition(0);
                Save(m_stream);
                return;
            }
            // Otherwise the full rewrite goes to m_saveStream. When the document was opened from a
            // path, the file is then opened for writing and receives all bytes of m_stream, whose
            // length is cast to int.
            this.Save((System.IO.Stream)m_saveStream);
            if (!string.IsNullOrEmpty(m_fileName))
            {
                System.IO.FileStream A_1 = new System.IO.FileStream(m_fileName, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                try
                {
                    int A_2 = (int)m_stream.Length;
                    m_stream.Position = 0;
                    byte[] A_3 = new byte[A_2];
                    m_stream.Read(A_3, 0, A_2);
                    A_1.Write(A_3, 0, A_2);
                    A_1.Flush();
                }
                finally
                {
                    ((System.IDisposable)A_1).Dispose();
                }
            }
        }
        finally
        {
            ((System.IDisposable)A_0).Dispose();
        }
    }

    /// <summary>
    /// Creates the form of the document if there is none.
    /// </summary>
    public void CreateForm()
    {
        // Tests the m_form field rather than the Form property, so no lazy lookup runs. The new
        // form's reference is stored in the catalog under r2(212130271) before it is attached.
        if (m_form == null)
        {
            m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.r2(212130271), new PdfReferenceHolder(m_form));
            Catalog.Attach(m_form);
        }
    }

    /// <summary>
    /// A name is required. The form must have at least one field, and the named signature field
    /// must exist; each failure throws. The field's entry under r2(212130292), used directly or
    /// through its reference, supplies the dictionary whose r2(212130293) array is the byte range.
    /// The bytes it covers go to SignatureHelper's Verify. Any exception inside the try becomes an
    /// ArgumentException about invalid format.
    /// </summary>
    internal override bool VerifySignature(string A_0)
    {
        if (A_0 == null || A_0 == "")
        {
            throw new System.ArgumentException("Signature name can only be omitted if there is only one signature in the document.");
        }
        LanvoDex.Widget.PdfFormWidget A_1 = (LanvoDex.Widget.PdfFormWidget)Form;
        if (A_1 == null || A_1.FieldsWidget == null || A_1.FieldsWidget.Count == 0)
        {
            throw new System.ApplicationException("There is no signature in this document.");
        }
        LanvoDex.Widget.PdfSignatureFieldWidget A_2 = this.FindSignatureField(A_1, A_0);
        if (A_2 == null)
        {
            throw new System.ApplicationException(string.Format("Signature \"{0}\" not found.", A_0));
        }
        IContentWriter A_3 = A_2.Dictionary;
        bool A_4;
        try
        {
            IContentWriter A_5;
            if (A_3.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130292)) is PdfReferenceHolder)
            {
                A_5 = (A_3.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130292)) as PdfReferenceHolder).GetObject() as IContentWriter;
            }
            else
            {
                A_5 = A_3.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130292)) as IContentWriter;
            }
            if (A_5 == null)
            {
                // A field without this dictionary is reported as unverified, not as an error.
                return false;
            }
            PdfArray A_6 = A_5.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130293)) as PdfArray;
            byte[] A_7 = this.ReadByteRange(A_6);
            A_4 = SignatureHelper.Create(A_5).Verify(A_7);
            if (A_4)
            {
                // Even a valid signature counts as false unless the last byte-range pair ends
                // exactly at the end of the stream. For example, with ranges [0 100 300 500] the
                // end is 800, so a stream of 900 bytes gives false because data follows the signed
                // region.
                int A_8 = 0;
                if (A_6.Count() >= 2)
                {
                    int A_9 = (A_6.GetElement(A_6.Count() - 2) as PdfNumber).IntValue();
                    int A_10 = (A_6.GetElement(A_6.Count() - 1) as PdfNumber).IntValue();
                    A_8 = A_9 + A_10;
                }
                if (m_stream.Length != A_8)
                {
                    A_4 = false;
                }
            }
        }
        catch (System.Exception)
        {
            throw new System.ArgumentException(string.Format("Signature \"{0}\" has invalid format.", A_0));
        }
        return A_4;
    }

    /// <summary>
    /// Negates VerifySignature; the exceptions VerifySignature throws for a missing name, form or
    /// signature reach the caller unchanged.
    /// </summary>
    internal bool IsSignatureBroken(string A_0)
    {
        return !(VerifySignature(A_0));
    }

    /// <summary>
    /// Scans the fields in order and skips those that are not signature fields. Each signature
    /// field matches first on Signature.SignatureName, then on the string under r2(212130295) in
    /// its dictionary. The first match is returned, and null when none matches.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget A_0, string A_1)
    {
        LanvoDex.Widget.PdfSignatureFieldWidget A_2 = null;
        for (int A_3 = 0; A_3 < A_0.FieldsWidget.Count; A_3++)
        {
            A_2 = A_0.FieldsWidget[A_3] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (A_2 == null)
            {
                continue;
            }
            IContentWriter A_4 = A_2.Dictionary;
            if (A_2.Signature != null)
            {
                if (A_2.Signature.SignatureName == A_1)
                {
                    return A_2;
                }
            }
            if (A_4 == null || A_4.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130295)) == null)
            {
                continue;
            }
            if ((A_4.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130295)) as PdfString).GetValue() == A_1)
            {
                return A_2;
            }
        }
        return null;
    }

    /// <summary>
    /// Throws when the form has no fields. Returns true when any signature field holds an array
    /// under r2(212130296) with a dictionary whose dereferenced string under r2(212130297) equals
    /// that same r2 value. Failing that, returns true when the catalog dictionary under
    /// r2(212130294) contains r2(212130298).
    /// </summary>
    internal bool IsCertified()
    {
        LanvoDex.Widget.PdfFormWidget A_0 = (LanvoDex.Widget.PdfFormWidget)Form;
        if (A_0 == null || A_0.FieldsWidget == null || A_0.FieldsWidget.Count == 0)
        {
            throw new System.ApplicationException("There is no signature in this document.");
        }
        for (int A_1 = 0; A_1 < A_0.FieldsWidget.Count; A_1++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget A_2 = A_0.FieldsWidget[A_1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (A_2 == null)
            {
                continue;
            }
            IContentWriter A_3 = A_2.Dictionary;
            if (A_3.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130296)))
            {
                PdfArray A_4 = CrossTableHandle.Dereference(A_3.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130296))) as PdfArray;
                // foreach casts every array element to IContentWriter, so an element of any other
                // type throws InvalidCastException.
                foreach (IContentWriter A_5 in A_4)
                {
                    if (A_5.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130297)))
                    {
                        if ((CrossTableHandle.Dereference(A_5.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130297))) as PdfString).GetValue() == LanvoDex.Actions.PdfNamedAction.r2(212130297))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        IContentWriter A_6 = CrossTableHandle.Dereference(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130294))) as IContentWriter;
        if (A_6 == null || !A_6.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130298)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the same tests as IsCertified. Matching signature fields are removed from FieldsWidget,
    /// and the r2(212130298) entry is removed from the catalog dictionary under r2(212130294). The
    /// changes reach the file only through a later save.
    /// </summary>
    internal void RemoveCertification()
    {
        LanvoDex.Widget.PdfFormWidget A_0 = (LanvoDex.Widget.PdfFormWidget)Form;
        if (A_0 == null || A_0.FieldsWidget == null || A_0.FieldsWidget.Count == 0)
        {
            throw new System.ApplicationException("There is no signature in this document.");
        }
        for (int A_1 = 0; A_1 < A_0.FieldsWidget.Count; A_1++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget A_2 = A_0.FieldsWidget[A_1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (A_2 == null)
            {
                continue;
            }
            IContentWriter A_3 = A_2.Dictionary;
            if (A_3.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130296)))
            {
                PdfArray A_4 = CrossTableHandle.Dereference(A_3.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130296))) as PdfArray;
                foreach (IContentWriter A_5 in A_4)
                {
                    if (A_5.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130297)))
                    {
                        if ((CrossTableHandle.Dereference(A_5.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130297))) as PdfString).GetValue() == LanvoDex.Actions.PdfNamedAction.r2(212130297))
                        {
                            A_0.FieldsWidget.Remove(A_2);
                        }
                    }
                }
            }
        }
        IContentWriter A_6 = CrossTableHandle.Dereference(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130294))) as IContentWriter;
        if (A_6 != null && A_6.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130298)))
        {
            A_6.Remove(LanvoDex.Actions.PdfNamedAction.r2(212130298));
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary matches the name, when its r2(212130293) entry is
    /// an EncodedStream, or when SignatureHelper throws. Exceptions from GetSignatureDictionary
    /// itself occur outside the try and reach the caller.
    /// </summary>
    internal byte[] GetCertificateData(string A_0)
    {
        byte[] A_2 = null;
        IContentWriter A_1 = this.GetSignatureDictionary(A_0);
        if (A_1 == null)
        {
            return null;
        }
        try
        {
            if (!(A_1.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130293)) is EncodedStream))
            {
                A_2 = SignatureHelper.Create(A_1).GetCertificateData();
            }
        }
        catch
        {
            A_2 = null;
        }
        return A_2;
    }

    /// <summary>
    /// Returns the bytes of the string under r2(212130275). If that entry is missing or is not a
    /// PdfString, the resulting exception becomes an ArgumentException naming the signature.
    /// </summary>
    internal byte[] GetSignatureContents(string A_0)
    {
        IContentWriter A_1 = this.GetSignatureDictionary(A_0);
        if (A_1 == null)
        {
            return null;
        }
        else
        {
            byte[] A_2;
            try
            {
                A_2 = (A_1.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130275)) as PdfString).GetBytes();
            }
            catch
            {
                throw new System.ArgumentException(string.Format("No signature data for signature named {0} found.", A_0));
            }
            return A_2;
        }
    }

    /// <summary>
    /// Unlike FindSignatureField, this matches only on the field dictionary's string under
    /// r2(212130295), never on Signature.SignatureName. It returns the entry under r2(212130293),
    /// dereferenced when it is a reference. It throws on an empty name or an empty form, and
    /// returns null when no field matches.
    /// </summary>
    internal IContentWriter GetSignatureDictionary(string A_0)
    {
        if (A_0 == null || A_0 == "")
        {
            throw new System.ArgumentException("There is no signature with such name");
        }
        LanvoDex.Widget.PdfFormWidget A_1 = (LanvoDex.Widget.PdfFormWidget)Form;
        if (A_1 == null || A_1.FieldsWidget == null || A_1.FieldsWidget.Count == 0)
        {
            throw new System.ApplicationException("No signatures present in the document.");
        }
        for (int A_2 = 0; A_2 < A_1.FieldsWidget.Count; A_2++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget A_3 = A_1.FieldsWidget[A_2] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (A_3 == null)
            {
                continue;
            }
            IContentWriter A_4 = A_3.Dictionary;
            if (A_4 == null || A_4.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130295)) == null)
            {
                continue;
            }
            if ((A_4.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130295)) as PdfString).GetValue() == A_0)
            {
                if (A_4.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130293)) is PdfReferenceHolder)
                {
                    return (A_4.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130293)) as PdfReferenceHolder).GetObject() as IContentWriter;
                }
                else
                {
                    return A_4.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130293)) as IContentWriter;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Treats the array as (offset, length) pairs and ignores a trailing odd element. The first
    /// pass rejects negative values, any pair that extends past the stream, and a total larger than
    /// the stream. The second pass copies each pair's bytes back to back. Example: [0 100 300 500]
    /// on an 800-byte stream yields 600 bytes, with bytes 300 to 799 placed from index 100 on.
    /// </summary>
    private byte[] ReadByteRange(PdfArray A_0)
    {
        long A_1 = 0;
        long A_6 = m_stream.Length;
        for (int A_2 = 0; A_2 < A_0.Count() / 2; A_2++)
        {
            long A_7 = (A_0.GetElement(2 * A_2) as PdfNumber).IntValue();
            long A_8 = (A_0.GetElement(2 * A_2 + 1) as PdfNumber).IntValue();
            if (A_7 < 0 || A_8 < 0 || A_7 + A_8 > A_6)
            {
                throw new System.ArgumentException("Byte range is outside the document.");
            }
            A_1 += A_8;
            if (A_1 > A_6)
            {
                throw new System.ArgumentException("Byte range is outside the document.");
            }
        }
        byte[] A_3 = new byte[A_1];
        int A_4 = 0;
        for (int A_5 = 0; A_5 < A_0.Count() / 2; A_5++)
        {
            this.ReadAt(A_3, (A_0.GetElement(2 * A_5) as PdfNumber).IntValue(), A_4, (A_0.GetElement(2 * A_5 + 1) as PdfNumber).IntValue());
            A_4 += (A_0.GetElement(2 * A_5 + 1) as PdfNumber).IntValue();
        }
        return A_3;
    }

    /// <summary>
    /// Saves and restores m_stream's position around the read, so other code reading the stream
    /// sequentially keeps its place. Returns the count that Read reports.
    /// </summary>
    private int ReadAt(byte[] A_0, int A_1, int A_2, int A_3)
    {
        long A_4 = m_stream.Position;
        m_stream.Seek(A_1, System.IO.SeekOrigin.Begin);
        int A_5 = m_stream.Read(A_0, A_2, A_3);
        m_stream.Seek(A_4, System.IO.SeekOrigin.Begin);
        return A_5;
    }

    /// <summary>
    /// Return attachmentCollection of document.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
    {
        // Always replaces m_attachments with an empty collection, even if one was already loaded,
        // and registers it as the embedded files of the catalog's names, creating the names first.
        m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        this.Catalog.CreateNames();
        this.Catalog.GetNames().SetEmbeddedFiles(m_attachments);
        return m_attachments;
    }

    /// <summary>
    /// Returns Bookmarks of the document.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
    {
        // Replaces any cached collection and stores its reference under r2(212130270), the key the
        // Bookmarks getter checks.
        m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.r2(212130270), new PdfReferenceHolder(m_bookmarks));
        return m_bookmarks;
    }

    /// <summary>
    /// Saves the document to the specified stream.
    /// </summary>
    public override void Save(System.IO.Stream A_0)
    {
        // PrepareForSave runs before either path. The incremental path adds one condition to
        // SaveChanges' test: the header version, detected without touching IncrementalUpdate, must
        // still equal FileStructure.Version. On that path the original bytes are copied out before
        // the new objects are appended, and m_incrementalSaved is set.
        CrossTableHandle A_2;
        PdfWriter A_1 = new PdfWriter(A_0);
        try
        {
            this.PrepareForSave();
            if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.HasCustomFilter()) && FileStructure.IncrementalUpdate && this.DetectVersion(false) == FileStructure.Version)
            {
                this.WriteOriginalData(A_1);
                m_incrementalSaved = true;
                this.WriteDocument(A_1);
                return;
            }
            A_2 = CrossTable;
            // For a full rewrite, a fresh cross table over the same stream and reader context is
            // swapped in. Trailer entries whose lowercased key equals r2(212130299) are copied
            // into it.
            base.SetCrossTable(new CrossTableHandle(A_2.GetStream(), A_2.GetReaderContext()));
            CrossTable.SetDocument(this);
            if (A_2.GetTrailer() != null)
            {
                System.Collections.Generic.Dictionary<PdfName, IPdfObject>.Enumerator A_3 = A_2.GetTrailer().GetItems().GetEnumerator();
                try
                {
                    while (A_3.MoveNext())
                    {
                        System.Collections.Generic.KeyValuePair<PdfName, IPdfObject> A_4 = A_3.Current;
                        if (A_4.Key != null && A_4.Key.GetValue().ToLower() == LanvoDex.Actions.PdfNamedAction.r2(212130299))
                        {
                            CrossTable.GetTrailer().GetItems().Add(A_4.Key, A_4.Value);
                        }
                    }
                }
                finally
                {
                    A_3.Dispose();
                }
            }
            try
            {
                this.WriteDocument(A_1);
            }
            finally
            {
                // Restores the original cross table even if writing throws, so the document keeps
                // working after a failed or finished full save.
                base.SetCrossTable(A_2);
            }
        }
        finally
        {
            ((System.IDisposable)A_1).Dispose();
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field. Each field is then added to
    /// Form.Fields together with page A_1, in list order.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<LanvoDex.Fields.PdfField> A_2)
    {
        if (A_2.Count > 0)
        {
            // If the Form getter finds nothing, CreateForm fills m_form, and the next Form access
            // returns that cached field.
            if (Form == null)
            {
                this.CreateForm();
            }
        }
        int A_3 = 0;
        int A_4 = A_2.Count;
        while (A_3 < A_4)
        {
            LanvoDex.Fields.PdfField A_5 = A_2[A_3];
            Form.Fields.AddField(A_5, A_1);
            A_3++;
        }
    }

    /// <summary>
    /// Delegates to Pages.ImportPage with the same arguments.
    /// </summary>
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<PdfArray> A_2)
    {
        return Pages.ImportPage(A_0, A_1, A_2);
    }

    public override LanvoDex.PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    /// <summary>
    /// Always returns a form: if the getter yields null, CreateForm sets m_form, which the second
    /// Form read returns.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        if (Form == null)
        {
            this.CreateForm();
        }
        return Form;
    }

    /// <summary>
    /// Free all resources used by this instance.
    /// </summary>
    public override void Dispose()
    {
        this.ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    void System.IDisposable.Dispose()
    {
        this.Dispose();
    }

    // Free resources
    private void ReleaseResources(bool A_0)
    {
        // m_disposed makes every call after the first do nothing, whether it comes from Dispose,
        // Close or the finalizer.
        if (m_disposed)
        {
            return;
        }
        m_disposed = true;
        // Page render handles are disposed only on the explicit path; the finalizer's call skips
        // them.
        if (A_0 && Pages.Count > 0)
        {
            for (int i = 0; i < this.Pages.Count; i++)
            {
                LanvoDex.PdfPageBase A_1 = this.Pages[i];
                PageRenderHandle A_2 = A_1.RenderPage;
                if (A_2 != null)
                {
                    A_2.Dispose();
                }
            }
        }
        // m_stream is closed only when this instance owns it, while m_saveStream is always closed.
        // All references are cleared afterwards either way.
        if (this.m_ownsStream)
        {
            if (m_stream != null)
            {
                m_stream.Close();
                m_stream.Dispose();
            }
        }
        if (m_saveStream != null)
        {
            m_saveStream.Close();
            m_saveStream = null;
        }
        m_stream = null;
        m_form = null;
        MPages = null;
        m_bookmarks = null;
    }

    /// <summary>
    /// Closes and releases all resources used by this instance.
    /// </summary>
    public override void Close(bool A_0)
    {
        // Clears the sections, lets the base class close, then disposes, so the instance cannot be
        // used afterwards.
        m_sections = null;
        base.Close(A_0);
        Dispose();
    }

    #region ICloneable Members

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public override object Clone()
    {
        // MemberwiseClone makes a shallow copy: the clone shares m_stream, the catalog and the
        // cached collections. Since m_ownsStream is copied too, disposing either object closes the
        // stream the other one reads.
        return this.MemberwiseClone();
    }
    #endregion

    /// <summary>
    /// Rebuilds the page label array under r2(212130293) in the catalog dictionary under
    /// r2(212130298), creating that dictionary if needed. For each kid of the page tree root it
    /// adds a start index and then the label of m_pageNumbers at the same position, so there must
    /// be one entry per kid. A null entry is replaced by a default PdfPageNumber.
    /// </summary>
    internal void WritePageLabels()
    {
        IContentWriter A_0 = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130298)) as IContentWriter;
        if (A_0 == null)
        {
            A_0 = new IContentWriter();
            Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.r2(212130298), A_0);
        }
        PdfArray A_1 = new PdfArray();
        A_0.SetItem(LanvoDex.Actions.PdfNamedAction.r2(212130293), A_1);
        IPdfObject A_2 = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130322));
        IContentWriter A_3 = CrossTable.GetObject(A_2) as IContentWriter;
        PdfArray A_4 = A_3.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130323)) as PdfArray;
        int A_5 = 0;
        for (int A_6 = 0; A_6 < A_4.Count(); A_6++)
        {
            LanvoDex.PdfPageNumber A_7 = m_pageNumbers[A_6];
            if (A_7 == null)
            {
                A_7 = new LanvoDex.PdfPageNumber();
            }
            A_1.Add(new PdfNumber(A_5));
            PdfReferenceHolder A_8 = A_4.GetElement(A_6) as PdfReferenceHolder;
            IContentWriter A_9 = CrossTable.GetObject(A_8) as IContentWriter;
            PdfArray A_10 = A_9.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130323)) as PdfArray;
            // The start index grows by the size of each kid's own r2(212130323) array. Kids with 3
            // and 2 entries give [0 label0 3 label1].
            A_5 += A_10.Count();
            A_1.Add(((IPdfWrapper)A_7).GetElement());
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            // Holds the result of Security.Decrypt from Initialize.
            return m_isEncrypted;
        }
    }

    // Init document
    private void Initialize(System.IO.Stream A_0)
    {
        // The stream must be readable and seekable. m_stream is set before parsing because later
        // steps, such as DetectVersion, read from it.
        if (!A_0.CanRead || !A_0.CanSeek)
        {
            throw new System.ArgumentException("The stream must be in read and seek mode", "stream");
        }
        m_stream = A_0;
        CrossReferenceTable A_1 = new CrossReferenceTable();
        base.SetObjectTable(A_1);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        CrossTableHandle A_2 = new CrossTableHandle(A_0, this);
        // When the parser reports the cross-reference data as invalid, the entries are read again
        // and the table is rebuilt before it is installed.
        if (!A_2.GetParser().IsValid)
        {
            XRefReader A_3 = new XRefReader(A_0, A_2.GetParser());
            System.Collections.Generic.Dictionary<long, XRefParser.Entry> A_4 = A_3.ReadEntries();
            A_2.GetParser().RebuildCrossTable(A_4, A_2);
        }
        base.SetCrossTable(A_2);
        // Decryption needs the installed cross table, and must happen before the catalog is built.
        // LoadVersion reads Catalog, so it has to come after SetCatalog.
        m_isEncrypted = Security.Decrypt(ref m_openPassword);
        base.SetCatalog(this.CreateCatalog());
        this.LoadVersion();
        this.LoadTaggedFlag();
    }

    private void LoadTaggedFlag()
    {
        // Reads the raw catalog from the cross table, not the Catalog wrapper, and copies the
        // boolean under r2(212130302) into FileStructure.TaggedPdf.
        IContentWriter A_0 = CrossTable.GetDocumentCatalog().GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130298)) as IContentWriter;
        if (A_0 != null && A_0.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130302)))
        {
            PdfBoolean A_1 = A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130302)) as PdfBoolean;
            FileStructure.TaggedPdf = A_1.GetValue();
        }
    }

    private void LoadVersion()
    {
        // LoadFile is set only for the duration of the detection. Passing true allows
        // DetectVersion to turn off incremental updates.
        FileStructure.LoadFile = true;
        FileStructure.Version = this.DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Falls back to Version1_5 in three cases: the first line lacks the prefix r2(212130311), the
    /// next read returns null, or the resulting string is not in the table. A name under
    /// r2(212130277) in the catalog, prefixed with r2(212130312), replaces the header string when
    /// the header string sorts before it in string.Compare.
    /// </summary>
    private LanvoDex.PdfVersion DetectVersion(bool A_0)
    {
        LanvoDex.PdfVersion A_1 = LanvoDex.PdfVersion.Version1_5;
        PdfReader A_2 = new PdfReader(m_stream);
        A_2.SetPosition(0);
        string A_3 = A_2.ReadLine();
        string A_4 = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130277)))
        {
            IPdfObject A_5 = Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130277));
            if (A_5 is PdfReferenceHolder)
            {
                A_5 = (A_5 as PdfReferenceHolder).GetObject();
            }
            A_4 = string.Concat(LanvoDex.Actions.PdfNamedAction.r2(212130312), (A_5 as PdfName).GetValue());
        }
        if (!A_3.StartsWith(LanvoDex.Actions.PdfNamedAction.r2(212130311)))
        {
            return A_1;
        }
        A_3 = A_2.ReadLine();
        if (A_3 == null)
        {
            return A_1;
        }
        if (A_4 != string.Empty)
        {
            int A_6 = string.Compare(A_3, A_4);
            if (A_6 < 0)
            {
                A_3 = A_4;
            }
        }
        // The shared lookup table is built once, on first use, with eight strings mapped to 0
        // through 7.
        if (PdfVersionLookup.Versions == null)
        {
            PdfVersionLookup.Versions = new System.Collections.Generic.Dictionary<string, int>(8) { { LanvoDex.Actions.PdfNamedAction.r2(212130303), 0 }, { LanvoDex.Actions.PdfNamedAction.r2(212130304), 1 }, { LanvoDex.Actions.PdfNamedAction.r2(212130305), 2 }, { LanvoDex.Actions.PdfNamedAction.r2(212130306), 3 }, { LanvoDex.Actions.PdfNamedAction.r2(212130307), 4 }, { LanvoDex.Actions.PdfNamedAction.r2(212130308), 5 }, { LanvoDex.Actions.PdfNamedAction.r2(212130309), 6 }, { LanvoDex.Actions.PdfNamedAction.r2(212130310), 7 } };
        }
        int A_7;
        if (!PdfVersionLookup.Versions.TryGetValue(A_3, out A_7))
        {
            return A_1;
        }
        switch (A_7)
        {
            case 0:
                A_1 = LanvoDex.PdfVersion.Version1_0;
                break;
            case 1:
                A_1 = LanvoDex.PdfVersion.Version1_1;
                break;
            case 2:
                A_1 = LanvoDex.PdfVersion.Version1_2;
                // Version1_2 disables incremental updates only during loading; Save calls with
                // false, so detection there changes nothing.
                if (A_0)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case 3:
                A_1 = LanvoDex.PdfVersion.Version1_3;
                break;
            case 4:
                A_1 = LanvoDex.PdfVersion.Version1_4;
                break;
            case 5:
                A_1 = LanvoDex.PdfVersion.Version1_5;
                break;
            case 6:
                A_1 = LanvoDex.PdfVersion.Version1_6;
                break;
            case 7:
                A_1 = LanvoDex.PdfVersion.Version1_7;
                break;
        }

        return A_1;
    }

    #region p13n
    /// <summary>
    /// Wraps the cross table's raw catalog dictionary in a PdfCatalog and puts the wrapper in its
    /// place in PdfObjects, then scans it for dynamic content.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog A_0 = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.Replace(CrossTable.GetDocumentCatalog(), A_0);
        IContentWriter A_1 = A_0;
        this.InspectCatalog(A_1);
        return A_0;
    }

    /// <summary>
    /// Sets HasDynamicContent in two cases. The first is an entry under r2(212130313) that is
    /// either a referenced dictionary containing r2(212130314) or a direct dictionary containing
    /// r2(212130314) or r2(212130315). Failing that, it checks a dictionary under r2(212130316),
    /// direct or referenced, containing r2(212130317) or r2(212130318).
    /// </summary>
    private void InspectCatalog(IContentWriter A_0)
    {
        if (A_0.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130313)))
        {
            if (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130313)) is PdfReferenceHolder)
            {
                IContentWriter A_1 = (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130313)) as PdfReferenceHolder).GetObject() as IContentWriter;
                if (A_1 != null && A_1.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130314)))
                {
                    this.HasDynamicContent = true;
                }
            }
            else if (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130313)) is IContentWriter)
            {
                IContentWriter A_2 = A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130313)) as IContentWriter;
                if (A_2.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130314)) || A_2.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130315)))
                {
                    this.HasDynamicContent = true;
                }
            }
        }
        if (this.HasDynamicContent)
        {
            return;
        }
        if (A_0.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130316)))
        {
            IContentWriter A_3 = null;
            if (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130316)) is PdfReferenceHolder)
            {
                A_3 = (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130316)) as PdfReferenceHolder).GetObject() as IContentWriter;
            }
            else if (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130316)) is IContentWriter)
            {
                A_3 = A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130316)) as IContentWriter;
            }
            if (A_3 != null && (A_3.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130317)) || A_3.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130318))))
            {
                this.HasDynamicContent = true;
            }
        }
    }

    /// <summary>
    /// Returns the dereferenced catalog entry under r2(212130319) when it is a dictionary,
    /// otherwise null. The array under r2(212130320) is only used to decide whether to look the
    /// same entry up again.
    /// </summary>
    internal IContentWriter GetFormDictionary()
    {
        PdfCatalog A_0 = Catalog;
        IContentWriter A_1 = CrossTableHandle.Dereference(A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130319))) as IContentWriter;
        PdfArray A_2 = new PdfArray();
        if (A_1 != null && A_1.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130320)))
        {
            A_2 = A_1.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130320)) as PdfArray;
        }
        if (A_0.ContainsKey(LanvoDex.Actions.PdfNamedAction.r2(212130324)) && A_2.Count() == 0)
        {
            A_1 = CrossTableHandle.Dereference(A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130319))) as IContentWriter;
        }

        return A_1;
    }

    /// <summary>
    /// Returns the dereferenced catalog entry under r2(212130321); the as-cast gives null when the
    /// result is not a dictionary.
    /// </summary>
    private IContentWriter GetAttachmentsDictionary()
    {
        PdfCatalog A_0 = Catalog;
        IContentWriter A_1 = CrossTableHandle.Dereference(A_0.GetItem(LanvoDex.Actions.PdfNamedAction.r2(212130321))) as IContentWriter;
        return A_1;
    }
    #endregion
    #region Load-Save

    /// <summary>
    /// Page labels are written before CrossTable.Save, so the label dictionary goes out with the
    /// other objects. A new save context is recorded only after writing succeeds.
    /// </summary>
    private void WriteDocument(PdfWriter A_0)
    {
        A_0.Initialize(this);
        if (m_pageLabelsChanged)
        {
            this.WritePageLabels();
        }
        CrossTable.Save(A_0);
        PdfSaveContext A_1 = new PdfSaveContext(A_0);
        base.SetSaveContext(A_1);
    }

    /// <summary>
    /// Copies all current bytes of m_stream into the writer. An incremental save therefore begins
    /// with the unchanged original file, and the updates follow it.
    /// </summary>
    private void WriteOriginalData(PdfWriter A_0)
    {
        long A_1 = m_stream.Length;
        byte[] A_2 = new byte[A_1];
        m_stream.Position = 0;
        m_stream.Read(A_2, 0, (int)A_1);
        A_0.Write(A_2);
    }

    /// <summary>
    /// Reads the whole stream from position 0 and drops trailing zero bytes. The result is a new
    /// MemoryStream holding the rest; for example, content followed by three zero bytes loses those
    /// three. The source must support Length and setting Position.
    /// </summary>
    private System.IO.Stream TrimStream(System.IO.Stream A_0)
    {
        byte[] A_1 = new byte[A_0.Length];
        A_0.Position = 0;
        A_0.Read(A_1, 0, A_1.Length);
        int A_2 = A_1.Length - 1;
        while (A_1[A_2] == 0)
        {
            A_2--;
        }
        byte[] A_3 = new byte[A_2 + 1];
        System.Array.Copy(A_1, A_3, A_2 + 1);
        A_1 = null;
        System.IO.MemoryStream A_4 = new System.IO.MemoryStream();
        A_4.Write(A_3, 0, A_3.Length);
        A_3 = null;
        return A_4;
    }
    #endregion
}
