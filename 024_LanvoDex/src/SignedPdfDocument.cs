internal partial class SignedPdfDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
    /// <summary>
    /// Backing flag pcc. Nothing in this class clears it; InspectCatalog only ever sets it to true,
    /// when the loaded catalog carries one of the entries it checks for.
    /// </summary>
    internal bool ChangesPending
    {
        get
        {
            return pcc;
        }

        set
        {
            pcc = value;
        }
    }

    /// <summary>
    /// The setter does not replace anything. It appends each assigned value to pca, creating the
    /// collection on first use, and raises pcb. BuildPageLabelTree later uses the values in
    /// assignment order, the first for the first page-tree kid, and so on.
    /// </summary>
    public override LanvoDex.PdfPageNumber Numbering
    {
        get
        {
            return pbz;
        }

        set
        {
            if (pca == null)
            {
                pca = new LanvoDex.PdfPageNumberCollection();
            }

            // pcb makes WriteDocument call BuildPageLabelTree before the cross table is written.
            // pca is created just above, so that method can rely on it being non-null whenever pcb
            // is true.
            pcb = true;
            pca.Add(value);
        }
    }

    /// <summary>
    /// Holds the password passed to the file-name and byte-array constructors. The password that
    /// actually drives decryption travels separately in pbm.
    /// </summary>
    internal string Label
    {
        get
        {
            return pby;
        }

        set
        {
            pby = value;
        }
    }

    /// <summary>
    /// Built once and then cached in pbx. An attachment dictionary already in the catalog is
    /// wrapped and registered with the catalog. Otherwise CreateAttachments makes an empty
    /// collection and hooks it into the catalog's AcroForm. Either way, later reads return the same
    /// instance.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        get
        {
            if (pbx == null)
            {
                var dictionary = GetAttachmentDictionary();
                if (dictionary != null)
                {
                    pbx = new LanvoDex.Attachments.PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.Attachments(pbx);
                }
                else
                {
                    CreateAttachments();
                }
            }

            return pbx;
        }
    }

    /// <summary>
    /// Only CMYK, GrayScale and RGB are ever reported. A stored value outside those three reads
    /// back as RGB, so the getter never exposes any other member.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        get
        {
            if (pbw == LanvoDex.Graphics.PdfColorSpace.CMYK || pbw == LanvoDex.Graphics.PdfColorSpace.GrayScale || pbw == LanvoDex.Graphics.PdfColorSpace.RGB)
            {
                return pbw;
            }

            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }

        // Any assigned value other than CMYK, GrayScale or RGB is stored as RGB. Assigning another
        // member and reading it back therefore gives RGB.
        set
        {
            if (value == LanvoDex.Graphics.PdfColorSpace.CMYK || value == LanvoDex.Graphics.PdfColorSpace.GrayScale || value == LanvoDex.Graphics.PdfColorSpace.RGB)
            {
                pbw = value;
                return;
            }

            pbw = LanvoDex.Graphics.PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Read by the FormWidget getter. When the catalog has no form dictionary and this is true,
    /// that getter creates an empty form and links it into the catalog instead of returning null.
    /// </summary>
    public bool FormsVisible
    {
        get
        {
            return pcg;
        }

        set
        {
            pcg = value;
        }
    }

    /// <summary>
    /// The result is cached in pbp, so the lookup runs only until a form exists. A form dictionary
    /// found through GetPageTreeRoot is wrapped first. If there is none and FormsVisible is set, a
    /// new form is created. If neither happens, the pages are scanned once for field annotations.
    /// </summary>
    public override LanvoDex.Fields.PdfForm FormWidget
    {
        get
        {
            if (pbp != null)
            {
                return pbp;
            }

            PdfDictionary formDictionary = GetPageTreeRoot();
            if (formDictionary != null)
            {
                pbp = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
                Catalog.FormWidget(pbp);
            }
            else if (FormsVisible)
            {
                pbp = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                Catalog.jqs(LanvoDex.Actions.PdfNamedAction.b("", 2), new PdfReference(pbp));
                Catalog.FormWidget(pbp);
            }

            // pbq makes the page scan a one-time attempt. A document with no field annotations
            // keeps returning null without rescanning its pages on every read.
            if (pbp == null && !pbq)
            {
                pbq = true;
                LoadFieldsFromPages();
            }

            // This runs only on the call that wrapped an existing dictionary. An early return from
            // the cache skips it, so the flag is copied from the dictionary just once.
            if (formDictionary != null && pbp != null)
            {
                // The boolean entry is passed to azs when present. A missing entry, or one of any
                // other type, passes false instead.
                if (formDictionary.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)) && formDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfBoolean)
                {
                    pbp.azs((formDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfBoolean).abdt());
                }
                else
                {
                    pbp.azs(false);
                }
            }

            return pbp;
        }
    }

    /// <summary>
    /// A throwaway form tempForm is used only to turn annotation dictionaries into fields. The real
    /// form pbp is created lazily at the first annotation that yields a field. Only pages that are
    /// PdfPageWidget instances are examined, and the whole scan is skipped while the static
    /// PdfPageBase.cxn flag is set.
    /// </summary>
    private void LoadFieldsFromPages()
    {
        var tempForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
        LanvoDex.Fields.PdfField field = null;
        if (LanvoDex.PdfPageBase.cxn)
        {
            return;
        }

        for (int pageIndex = 0; pageIndex < Pages.Count; pageIndex++)
        {
            if (Pages[pageIndex] is LanvoDex.PdfPageWidget)
            {
                LanvoDex.PdfPageWidget page = Pages[pageIndex] as LanvoDex.PdfPageWidget;
                foreach (PdfDictionary annotation in page.TerminalAnnotation)
                {
                    // A null result means the annotation is not a field and it is skipped. Only
                    // annotations that yield a field reach the real form.
                    field = tempForm.FieldsWidget.axql(annotation);
                    if (field == null)
                    {
                        continue;
                    }

                    // Creating the form here, rather than before the loop, keeps pbp null for
                    // documents whose pages hold no field annotations.
                    if (pbp == null)
                    {
                        pbp = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                        Catalog.FormWidget(pbp);
                    }

                    // Both the raw annotation dictionary and the field built from it are added to
                    // the real form. The field goes through the same axql member that produced it
                    // from the temporary form.
                    pbp.TerminalFields.Add(annotation);
                    pbp.FieldsWidget.axql(field);
                }
            }
        }
    }

    /// <summary>
    /// Cached in pbr. When the catalog has the outline entry, its value is resolved through
    /// PdfReferenceResolver.ahif (it may be indirect) and wrapped, and then avfb is called on the
    /// new collection. Otherwise CreateBookmarks makes an empty collection and links it into the
    /// catalog.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (pbr == null)
            {
                if (Catalog.jqv(LanvoDex.Actions.PdfNamedAction.b("", 3)))
                {
                    var outlines = PdfReferenceResolver.ahif(Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfDictionary;
                    pbr = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                    pbr.avfb();
                }
                else
                {
                    pbr = CreateBookmarks();
                }
            }

            return pbr;
        }
    }

    /// <summary>
    /// Creates one LayerManager per document on first call, bound to this instance, and returns
    /// that same object on every later call.
    /// </summary>
    internal LayerManager GetDocumentHelper()
    {
        if (pch == null)
        {
            pch = new LayerManager(this);
        }

        return pch;
    }

    /// <summary>
    /// pce doubles as cache and "not yet known" marker. Any value other than None is returned at
    /// once, while None triggers the full check again on every read. Assigning None through the
    /// setter therefore forces a re-check, and assigning any other value fixes the answer.
    /// </summary>
    public override LanvoDex.PdfConformanceLevel ConformanceLevel
    {
        get
        {
            if (pce != LanvoDex.PdfConformanceLevel.None)
            {
                return pce;
            }

            PdfObject entriesObject = Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 8));
            // The catalog value may be an indirect object, so it is resolved through algz before
            // being treated as an array. A value that is still not an array skips the array scan.
            if (entriesObject is PdfReference)
            {
                entriesObject = (entriesObject as PdfReference).algz();
            }

            PdfArray entries = entriesObject as PdfArray;
            if (entries != null)
            {
                for (int index = 0; index < entries.aovm(); index++)
                {
                    // Array elements can be dictionaries or references to dictionaries. Anything
                    // that resolves to neither is skipped by the check below.
                    PdfDictionary entry = entries.aovl(index) as PdfDictionary;
                    if (entry == null && entries.aovl(index) is PdfReference)
                    {
                        entry = (entries.aovl(index) as PdfReference).algz() as PdfDictionary;
                    }

                    if (entry == null)
                    {
                        continue;
                    }

                    PdfName entryName = entry.jqk(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfName;
                    if (entryName.EncodedName() == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        pce = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    // This level also needs a matching string in the document information
                    // dictionary. A matching name alone does not set it.
                    if (entryName.EncodedName() == LanvoDex.Actions.PdfNamedAction.b("", 8)
                        && DocumentInformation.Dictionary.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                    {
                        PdfString infoValue = DocumentInformation.Dictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfString;
                        if (infoValue.lyc() == LanvoDex.Actions.PdfNamedAction.b("", 8))
                        {
                            pce = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When the array exists, any result except A1B is final here, including None. An A1B
            // result, or a missing array, goes on to the XMP scan. That scan's outcome replaces
            // pce, and pce becomes None when nothing there matches.
            if (entries != null && pce != LanvoDex.PdfConformanceLevel.Pdf_A1B)
            {
                return pce;
            }

            string partName = LanvoDex.Actions.PdfNamedAction.b("", 8);
            string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 8);
            // Walks two levels of the XMP packet, the schemas under the root and then their child
            // nodes. The first node that matches sets the level and ends both loops.
            System.Xml.XmlElement xmpRoot = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            foreach (System.Xml.XmlNode schema in xmpRoot.ChildNodes)
            {
                foreach (System.Xml.XmlNode node in schema.ChildNodes)
                {
                    // The part and conformance values are first looked for as attributes on the
                    // node. The checks below look for them as child elements instead.
                    System.Xml.XmlAttribute partAttribute = node.Attributes[partName];
                    System.Xml.XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 8)
                        && conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        pce = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    // Nodes whose inner XML lacks the marker text skip the element-based checks
                    // and move on to the next node.
                    if (!node.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                    {
                        continue;
                    }

                    if (node[partName] != null && node[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8)
                        && node[conformanceName] != null && node[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        pce = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (node[partName] != null && node[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8)
                        && node[conformanceName] != null && node[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        pce = LanvoDex.PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }

                    if (node[partName] != null && node[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8)
                        && node[conformanceName] != null && node[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 8))
                    {
                        pce = LanvoDex.PdfConformanceLevel.Pdf_A2A;
                        found = true;
                        break;
                    }
                }

                // The inner break only leaves the node loop. This check carries the match out of
                // the schema loop as well.
                if (found)
                {
                    break;
                }
            }

            if (!found)
            {
                pce = LanvoDex.PdfConformanceLevel.None;
            }

            return pce;
        }

        set
        {
            pce = value;
        }
    }

    /// <summary>
    /// The file is opened and handed to the internal constructor with disposeStream true, so the
    /// file handle is released once its bytes are copied into memory. pcd keeps the path for
    /// SaveToFile, and pbs makes ReleaseResources close the in-memory copy.
    /// </summary>
    public SignedPdfDocument(string fileName) : this(OpenFileStream(fileName), true)
    {
        pbs = true;
        pcd = fileName;
    }

    /// <summary>
    /// The password reaches pbm through the chained constructor before Load runs. Label keeps
    /// another copy of it.
    /// </summary>
    public SignedPdfDocument(string fileName, string password) : this(OpenFileStream(fileName), password)
    {
        pbs = true;
        Label = password;
        pcd = fileName;
    }

    /// <summary>
    /// No path is kept, so a later full-rewrite SaveToFile has no file to copy into. The byte array
    /// is wrapped by CreateStream and then copied by TrimTrailingZeros.
    /// </summary>
    public SignedPdfDocument(byte[] data) : this(CreateStream(data), true)
    {
        pbs = true;
    }

    public SignedPdfDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        Label = password;
        pbs = true;
    }

    /// <summary>
    /// pbv is the scratch stream that SaveToFile uses for a full rewrite. The input is copied into
    /// a new memory stream before Load, which is why the caller's stream can be disposed here right
    /// away.
    /// </summary>
    internal SignedPdfDocument(System.IO.Stream stream, bool disposeStream)
    {
        pbv = new System.IO.MemoryStream();
        System.IO.Stream trimmed;
        if (stream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }

        trimmed = TrimTrailingZeros(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }

        Load(trimmed);
    }

    /// <summary>
    /// pbm must be set before Load, because Load passes it by reference to Security.dnp when the
    /// document's security is read.
    /// </summary>
    internal SignedPdfDocument(System.IO.Stream stream, string password, bool disposeStream)
    {
        pbv = new System.IO.MemoryStream();
        System.IO.Stream trimmed;
        if (stream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        trimmed = TrimTrailingZeros(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }

        pbm = password;
        Load(trimmed);
    }

    /// <summary>
    /// The caller's stream is copied but never disposed here, so the caller keeps ownership of it.
    /// pbs is set after Load, and it makes ReleaseResources close the loaded copy.
    /// </summary>
    public SignedPdfDocument(System.IO.Stream stream)
    {
        pbv = new System.IO.MemoryStream();
        System.IO.Stream trimmed;
        if (stream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }

        trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
        pbs = true;
    }

    /// <summary>
    /// Both arguments are checked before any reading starts. pbm is stored before Load, so
    /// decryption can use it.
    /// </summary>
    public SignedPdfDocument(System.IO.Stream stream, string password)
    {
        pbv = new System.IO.MemoryStream();
        System.IO.Stream trimmed;
        if (stream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        if (password == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        pbm = password;
        trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
    }

    /// <summary>
    /// Passes false, so page renderers are not touched from the finalizer. Only the streams are
    /// closed and the fields cleared.
    /// </summary>
    ~SignedPdfDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// A null name throws ArgumentNullException, and a path that does not exist throws
    /// ArgumentException. A file with the read-only attribute is opened with OpenRead directly.
    /// Others are opened for reading with read sharing, and an IOException there falls back to
    /// OpenRead.
    /// </summary>
    private static System.IO.Stream OpenFileStream(string fileName)
    {
        if (fileName == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        if (!System.IO.File.Exists(fileName))
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        var fileInfo = new System.IO.FileInfo(fileName);
        bool readOnly = (fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return fileInfo.OpenRead();
        }

        System.IO.FileStream fileStream;
        try
        {
            fileStream = fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
        }
        catch (System.IO.IOException)
        {
            fileStream = fileInfo.OpenRead();
        }

        return fileStream;
    }

    /// <summary>
    /// Null data throws ArgumentNullException. Otherwise the array is wrapped in a memory stream,
    /// which TrimTrailingZeros then reads from position zero.
    /// </summary>
    private static System.IO.Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        var stream = new System.IO.MemoryStream(data);
        return stream;
    }

    /// <summary>
    /// pbn is the in-memory copy made at load. In the incremental case the update is written into
    /// pbn itself. Otherwise the document is saved into pbv, and, when the document was opened from
    /// a path, pbn is then copied from position zero over its full length into that file.
    /// </summary>
    public void SaveToFile()
    {
        pbn.Position = 0L;
        // The writer is created on pbn on both paths, so pbn must be writable. Otherwise a
        // PdfException is thrown before anything is written.
        if (!pbn.CanWrite)
        {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        PdfStreamWriter writer = new PdfStreamWriter(pbn);
        try
        {
            // Incremental saving needs four things: the security state must match what was found
            // at load, the document must not be both encrypted and flagged by the encryptor's aqmp
            // check, incremental update must be enabled, and pbn must be writable.
            if (Security.Enabled == pbo
                && !(pbo && Security.Encryptor.aqmp())
                && FileStructure.IncrementalUpdate
                && pbn.CanWrite)
            {
                writer.aeto(0L);
                Save(pbn);
                return;
            }

            Save(pbv);
            if (!string.IsNullOrEmpty(pcd))
            {
                var fileStream = new System.IO.FileStream(pcd, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                try
                {
                    int length = (int)pbn.Length;
                    pbn.Position = 0L;
                    var buffer = new byte[length];
                    pbn.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                    fileStream.Flush();
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Dispose();
                    }
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form already exists. Otherwise it creates an empty form, links it into
    /// the catalog by reference and registers it, so later Form lookups find it.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (pbp == null)
        {
            pbp = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.jqs(LanvoDex.Actions.PdfNamedAction.b("", 5), new PdfReference(pbp));
            Catalog.FormWidget(pbp);
        }
    }

    /// <summary>
    /// The name must be non-empty, and the document must have a form with fields that contains a
    /// signature field of that name. Each failure throws before the try block. Inside it, a missing
    /// signature dictionary returns false, and any exception is rethrown as ArgumentException
    /// naming the signature.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
        {
            throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 1), signatureName));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signatureDictionary;
            if (fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfReference)
            {
                signatureDictionary = (fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfReference).algz() as PdfDictionary;
            }
            else
            {
                signatureDictionary = fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfDictionary;
            }

            if (signatureDictionary == null)
            {
                return false;
            }

            PdfArray byteRange = signatureDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfArray;
            // Gathers the bytes covered by the signature's byte range. Those bytes, together with
            // the signature dictionary, are what the verifier checks.
            byte[] signedContent = ReadByteRange(byteRange);
            bool valid = SignatureVerifier.oxt(signatureDictionary).__nef2d127de37b942baad06145(signedContent);
            if (valid)
            {
                // A valid signature must also cover the file to its end. For a range [0 100 300
                // 700] the covered length is 300 + 700 = 1000. A 1000-byte stream keeps true,
                // while a 1200-byte stream, with data appended after signing, gives false.
                int coveredLength = 0;
                if (byteRange.aovm() >= 2)
                {
                    int lastOffset = (byteRange.aovl(byteRange.aovm() - 2) as PdfNumber).adkv();
                    int lastLength = (byteRange.aovl(byteRange.aovm() - 1) as PdfNumber).adkv();
                    coveredLength = lastOffset + lastLength;
                }

                if (pbn.Length != coveredLength)
                {
                    valid = false;
                }
            }

            return valid;
        }
        catch (System.Exception)
        {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 1), signatureName));
        }
    }

    /// <summary>
    /// Simply negates VerifySignature, so its exceptions for a bad name, an empty form or an
    /// unknown field reach the caller unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Fields that are not signature widgets are skipped. The first signature widget whose
    /// Signature name, or whose name string in its dictionary, equals signatureName is returned,
    /// and null when none matches.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName)
    {
        LanvoDex.Widget.PdfSignatureFieldWidget widget = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            widget = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (widget == null)
            {
                continue;
            }

            PdfDictionary dictionary = widget.Dictionary;
            if (widget.Signature != null && widget.Signature.SignatureName == signatureName)
            {
                return widget;
            }

            if (dictionary != null && dictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 6)) != null)
            {
                if ((dictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfString).lyc() == signatureName)
                {
                    return widget;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true at the first signature field whose array holds a dictionary with the expected
    /// string value. When no field matches, the answer comes from whether the catalog's permissions
    /// dictionary has the checked key. A form without fields throws ApplicationException.
    /// </summary>
    internal bool HasSignedFields()
    {
        var form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            var field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.jqv(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                continue;
            }

            var references = PdfReferenceResolver.ahif(fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jqv(LanvoDex.Actions.PdfNamedAction.b("", 0)))
                {
                    if ((PdfReferenceResolver.ahif(reference.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0))) as PdfString).lyc() == LanvoDex.Actions.PdfNamedAction.b("", 0))
                    {
                        return true;
                    }
                }
            }
        }

        var permissions = PdfReferenceResolver.ahif(Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0))) as PdfDictionary;
        if (permissions == null || !permissions.jqv(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the same field test as HasSignedFields, but removes each matching field from the form's
    /// field collection. Afterwards the checked key is deleted from the catalog dictionary, which
    /// is expected to resolve; a null result there is not handled.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        var form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            var field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.jqv(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                continue;
            }

            var references = PdfReferenceResolver.ahif(fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jqv(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    if ((PdfReferenceResolver.ahif(reference.jqk(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfString).lyc() == LanvoDex.Actions.PdfNamedAction.b("", 5))
                    {
                        form.FieldsWidget.Remove(field);
                    }
                }
            }
        }

        var permissions = PdfReferenceResolver.ahif(Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfDictionary;
        if (permissions.jqv(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            permissions.jqw(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }

    /// <summary>
    /// Finds the first signature widget matching signatureName, by dictionary string first and then
    /// by Signature name, and returns the field after it. That field is cast to a signature widget,
    /// so it can be null. A match in the last position returns the match itself. For [sigA, sigB,
    /// text], "A" gives sigB and "B" gives null.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget GetNextSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName)
    {
        LanvoDex.Widget.PdfSignatureFieldWidget widget = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            widget = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (widget == null)
            {
                continue;
            }

            PdfDictionary dictionary = widget.Dictionary;
            bool matched = dictionary != null
                && dictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 19)) != null
                && (dictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfString).lyc() == signatureName;
            if (!matched)
            {
                matched = widget.Signature != null && widget.Signature.SignatureName == signatureName;
            }

            if (matched)
            {
                if (index == form.FieldsWidget.Count - 1)
                {
                    return widget;
                }

                return form.FieldsWidget[index + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            }
        }

        // With no match, this is the result of the final loop iteration: the last field cast to a
        // signature widget, or null if it is some other kind of field.
        return widget;
    }

    /// <summary>
    /// Returns null when no signature dictionary matches the name. Any failure while reading its
    /// contents string as bytes, such as a missing entry, is rethrown as ArgumentException naming
    /// the signature.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        PdfDictionary signatureDictionary = FindSignatureDictionary(signatureName);
        if (signatureDictionary == null)
        {
            return null;
        }

        byte[] contents;
        try
        {
            contents = (signatureDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfString).lyi();
        }
        catch
        {
            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 0), signatureName));
        }

        return contents;
    }

    /// <summary>
    /// Throws on a null or empty name, and throws when the form has no fields. The first signature
    /// field whose name string equals signatureName yields its signature entry, resolved through
    /// algz when it is a reference. Null is returned when no field matches.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        var form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            var field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 7)) == null)
            {
                continue;
            }

            if ((fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfString).lyc() != signatureName)
            {
                continue;
            }

            if (fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 7)) is PdfReference)
            {
                return (fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfReference).algz() as PdfDictionary;
            }

            return fieldDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfDictionary;
        }

        return null;
    }

    /// <summary>
    /// A byte range holds (offset, length) pairs. The first pass sums the lengths to size the
    /// buffer, so [0 100 300 700] gives 800 bytes. A trailing unpaired element is ignored by the
    /// integer division.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        int offset = 0;
        for (int index = 0; index < byteRange.aovm() / 2; index++)
        {
            offset += (byteRange.aovl(2 * index + 1) as PdfNumber).adkv();
        }

        byte[] buffer = new byte[offset];
        offset = 0;
        // Each pair's bytes are read from its file offset in pbn into the buffer through ReadAt.
        for (int index = 0; index < byteRange.aovm() / 2; index++)
        {
            ReadAt(buffer, (byteRange.aovl(2 * index) as PdfNumber).adkv(), offset, (byteRange.aovl(2 * index + 1) as PdfNumber).adkv());
            offset = (byteRange.aovl(2 * index + 1) as PdfNumber).adkv();
        }

        return buffer;
    }

    /// <summary>
    /// Saves and restores pbn's position around the read, so a caller that keeps a position in pbn
    /// is unaffected. The returned count can be less than count.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long previousPosition = pbn.Position;
        pbn.Seek(position, System.IO.SeekOrigin.Begin);
        int read = pbn.Read(buffer, offset, count);
        pbn.Seek(previousPosition, System.IO.SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection with a new empty one. EnsureAcroForm runs first, because the
    /// collection is attached through the AcroForm object that it guarantees.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
    {
        pbx = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.EnsureAcroForm();
        Catalog.AcroForm().sky(pbx);
        return pbx;
    }

    /// <summary>
    /// Replaces the cached collection and stores a reference to it in the catalog, so it is written
    /// out with the document.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
    {
        pbr = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.jqs(LanvoDex.Actions.PdfNamedAction.b("", 12), new PdfReference(pbr));
        return pbr;
    }

    /// <summary>
    /// cug always runs first. If the incremental conditions hold and the file's version is
    /// unchanged, the original bytes are copied and the update is written after them with pcf set.
    /// Otherwise a fresh cross table built from the current one is swapped in for a full rewrite,
    /// and the original table is restored in a finally block, so the document stays usable even
    /// when writing throws.
    /// </summary>
    public override void Save(System.IO.Stream stream)
    {
        PdfStreamWriter writer = new PdfStreamWriter(stream);
        try
        {
            cug();
            if (Security.Enabled == pbo
                && !(pbo && Security.Encryptor.aqmp())
                && FileStructure.IncrementalUpdate
                && DetectVersion(false) == FileStructure.Version)
            {
                CopyOriginal(writer);
                pcf = true;
                WriteDocument(writer);
                return;
            }

            PdfReferenceResolver original = CrossTable;
            this.ctq(new PdfReferenceResolver(original.ahid(), original.ahik()));
            CrossTable.ahif(this);
            if (original.ahih() != null)
            {
                // Of the old trailer's entries, only those whose lower-cased name equals the
                // checked name are carried into the new cross table. Every other entry is rebuilt
                // by the writer.
                foreach (System.Collections.Generic.KeyValuePair<PdfName, PdfObject> entry in original.ahih().jqu())
                {
                    if (entry.Key != null && entry.Key.EncodedName().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 14))
                    {
                        CrossTable.ahih().jqu().Add(entry.Key, entry.Value);
                    }
                }
            }

            try
            {
                WriteDocument(writer);
            }
            finally
            {
                this.ctq(original);
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// An empty list changes nothing. Otherwise a form is created first if none exists, and each
    /// field is added in list order together with the page it belongs to.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            EnsureFormWidget();
        }

        for (int index = 0, count = fields.Count; index < count; index++)
        {
            LanvoDex.Fields.PdfField field = fields[index];
            Form.Fields.bai(field, page);
        }
    }

    /// <summary>
    /// Delegates to the page collection, passing the source document, the page and the reference
    /// arrays, and returns the page it creates in this document.
    /// </summary>
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> references)
    {
        LanvoDex.PdfPageBase clonedPage = Pages.Add(document, page, references);
        return clonedPage;
    }

    public override LanvoDex.PdfDocumentInformation DocumentInformation
    {
        get
        {
            return base.DocumentInformation;
        }
    }

    /// <summary>
    /// Creates a form when Form is not a PdfFormWidget, null included, and then returns Form.
    /// </summary>
    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        var form = Form as LanvoDex.Widget.PdfFormWidget;
        if (form == null)
        {
            EnsureFormWidget();
        }

        return Form;
    }

    /// <summary>
    /// ReleaseResources(true) also disposes the page renderers. Suppressing finalization afterwards
    /// keeps the finalizer from running a second release.
    /// </summary>
    public override void Dispose5()
    {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// pbt guards the release, so only the first call does any work and later calls are no-ops.
    /// Page renderers are disposed only on the disposing path. pbn is closed only when pbs was set
    /// by the constructor, while pbv is always closed.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (!pbt)
        {
            pbt = true;
            if (disposing)
            {
                if (Pages.Count > 0)
                {
                    for (int index = 0; index < Pages.Count; index++)
                    {
                        LanvoDex.PdfPageBase page = Pages[index];
                        PageImageRenderer renderer = page.RenderPage;
                        if (renderer != null)
                        {
                            renderer.Dispose();
                        }
                    }
                }
            }

            if (pbs && pbn != null)
            {
                pbn.Close();
                pbn.Dispose();
            }

            if (pbv != null)
            {
                pbv.Close();
                pbv = null;
            }

            pbn = null;
            pbp = null;
            MPages = null;
            pbr = null;
        }
    }

    /// <summary>
    /// Clears the sections, lets the base class close, and then disposes this document, in that
    /// order.
    /// </summary>
    public override void Close(bool disposing)
    {
        m_sections = null;
        base.Close(disposing);
        this.Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow. The copy shares pbn, pbv, the catalog and the cached collections
    /// with this document, so releasing either one closes streams the other still uses.
    /// </summary>
    public override object Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Creates the label dictionary in the catalog if it is missing, and always replaces its number
    /// array. For each page-tree kid it appends the kid's starting page index followed by the
    /// matching pca entry, or a default numbering when that entry is null. Kids with 3 and 5 pages
    /// give [0, n0, 3, n1].
    /// </summary>
    internal void BuildPageLabelTree()
    {
        var labels = Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.jqj(LanvoDex.Actions.PdfNamedAction.b("", 2), labels);
        }

        var numbers = new PdfArray();
        labels.jqj(LanvoDex.Actions.PdfNamedAction.b("", 2), numbers);
        var pagesObject = Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2));
        var pagesDictionary = CrossTable.ahim(pagesObject) as PdfDictionary;
        var kids = pagesDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfArray;
        int pageCount = 0;
        for (int index = 0; index < kids.aovm(); index++)
        {
            LanvoDex.PdfPageNumber pageNumber = pca[index];
            if (pageNumber == null)
            {
                pageNumber = new LanvoDex.PdfPageNumber();
            }

            numbers.Add(new PdfNumber(pageCount));
            var kidReference = kids.aovl(index) as PdfReference;
            var kid = CrossTable.ahim(kidReference) as PdfDictionary;
            var kidPages = kid.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfArray;
            // The start index for the next kid grows by the size of this kid's array, so the
            // indexes are running totals rather than kid positions.
            pageCount += kidPages.aovm();
            numbers.Add(((IPdfWrapper)pageNumber).__n6b86b273ff34fce19d6b804e());
        }
    }

    /// <summary>
    /// Set by Load from Security.dnp, and not changed anywhere else in this class.
    /// </summary>
    internal override bool IsEncrypted
    {
        get
        {
            return pbo;
        }
    }

    /// <summary>
    /// The order matters. Security is installed first, then the cross table is parsed and
    /// installed, then decryption is set up with the password, and only then is the catalog built.
    /// The version and tagged reads need that catalog and cross table.
    /// </summary>
    private void Load(System.IO.Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14), LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

        pbn = stream;
        DocumentSecurity security = new DocumentSecurity();
        this.ctq(security);
        m_sections = new LanvoDex.PdfSectionCollection(this);
        PdfReferenceResolver resolver = new PdfReferenceResolver(stream, this);
        // When the xref flag grf is not set, ObjectParser scans the whole stream for object
        // offsets and hands them to the xref table before the resolver is used.
        if (!resolver.ahic().grf)
        {
            ObjectParser parser = new ObjectParser(stream, resolver.ahic());
            System.Collections.Generic.Dictionary<long, XrefTable.ObjectOffset> offsets = parser.gsn();
            resolver.ahic().gro(offsets, resolver);
        }

        this.ctq(resolver);
        pbo = Security.dnp(ref pbm);
        this.ctq(CreateCatalog());
        ReadFileVersion();
        ReadTaggedState();
        // Tagged-content handling runs only when the checked catalog entry is a boolean with a
        // true value.
        if (Catalog.jqv(LanvoDex.Actions.PdfNamedAction.b("", 14)))
        {
            PdfObject value = Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 14));
            if (value is PdfBoolean && (value as PdfBoolean).abdt())
            {
                HandleTaggedContent();
            }
        }
    }

    private void HandleTaggedContent()
    {
        return;
    }

    /// <summary>
    /// Copies the boolean flag from the dictionary read through CrossTable.ahhz into
    /// FileStructure.TaggedPdf. If the dictionary or the key is missing, the flag is left as it is.
    /// </summary>
    private void ReadTaggedState()
    {
        var markInfo = CrossTable.ahhz().jqk(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfDictionary;
        if (markInfo != null && markInfo.jqv(LanvoDex.Actions.PdfNamedAction.b("", 1)))
        {
            PdfBoolean marked = markInfo.jqk(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.abdt();
        }
    }

    /// <summary>
    /// LoadFile is set only while the version is detected. DetectVersion(true) may also switch
    /// IncrementalUpdate off for one version.
    /// </summary>
    private void ReadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// The default is Version1_5. If the first line lacks the expected marker, or the next read
    /// returns null, the default is returned. A catalog version that sorts after the header version
    /// under string.Compare takes its place. An unknown string also returns the default.
    /// </summary>
    private LanvoDex.PdfVersion DetectVersion(bool updateStructure)
    {
        LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        // The reader is positioned at zero on pbn, so pbn's position moves. CopyOriginal and
        // ReadAt set or restore the position themselves.
        var pdfStream = new LineReader(pbn);
        pdfStream.aetv(0L);
        string stringFileVersion = pdfStream.aetx();
        string documentVersion = string.Empty;
        if (Catalog != null && Catalog.jqv(LanvoDex.Actions.PdfNamedAction.b("", 12)))
        {
            PdfObject versionObject = Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 12));
            if (versionObject is PdfReference)
            {
                versionObject = (versionObject as PdfReference).algz();
            }

            documentVersion = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 12), (versionObject as PdfName).EncodedName());
        }

        if (!stringFileVersion.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 12)))
        {
            return version;
        }

        stringFileVersion = pdfStream.aetx();
        if (stringFileVersion == null)
        {
            return version;
        }

        if (documentVersion != string.Empty && string.Compare(stringFileVersion, documentVersion) < 0)
        {
            stringFileVersion = documentVersion;
        }

        // The lookup table is static and built on first use, so every document shares it. It maps
        // eight version strings to the indexes 0 to 7 used in the switch.
        if (ActionIndex.atjp == null)
        {
            var versions = new System.Collections.Generic.Dictionary<string, int>(8);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 0);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 1);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 2);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 3);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 4);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 5);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 6);
            versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 7);
            ActionIndex.atjp = versions;
        }

        int result;
        if (ActionIndex.atjp.TryGetValue(stringFileVersion, out result))
        {
            switch (result)
            {
                case 0:
                    version = LanvoDex.PdfVersion.Version1_0;
                    break;
                case 1:
                    version = LanvoDex.PdfVersion.Version1_1;
                    break;
                case 2:
                    version = LanvoDex.PdfVersion.Version1_2;
                    // Only the load-time call passes true. For this version it turns incremental
                    // update off, so a later Save does a full rewrite.
                    if (updateStructure)
                    {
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
        }

        return version;
    }

    /// <summary>
    /// Wraps the dictionary returned by CrossTable.ahhz as the catalog and registers the pair with
    /// PdfObjects.jrm. InspectCatalog then runs before the catalog is returned.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        var catalog = new PdfCatalog(this, CrossTable.ahhz());
        PdfObjects.jrm(CrossTable.ahhz(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            InspectCatalog(catalogDictionary);
        }

        return catalog;
    }

    /// <summary>
    /// Checks two catalog entries, each either a direct dictionary or a reference to one, and sets
    /// ChangesPending when the resolved dictionary has one of the checked keys. The second check
    /// runs only if the first did not set the flag, and nothing here resets it to false.
    /// </summary>
    private void InspectCatalog(PdfDictionary catalog)
    {
        if (catalog.jqv(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            if (catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfReference)
            {
                var entry = (catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfReference).algz() as PdfDictionary;
                if (entry != null && entry.jqv(LanvoDex.Actions.PdfNamedAction.b("", 15)))
                {
                    ChangesPending = true;
                }
            }
            else if (catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfDictionary)
            {
                var entry = catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfDictionary;
                if (entry.jqv(LanvoDex.Actions.PdfNamedAction.b("", 15)) || entry.jqv(LanvoDex.Actions.PdfNamedAction.b("", 15)))
                {
                    ChangesPending = true;
                }
            }
        }

        if (ChangesPending || !catalog.jqv(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            return;
        }

        if (catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfReference)
        {
            var entry = (catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfReference).algz() as PdfDictionary;
            if (entry != null && (entry.jqv(LanvoDex.Actions.PdfNamedAction.b("", 15)) || entry.jqv(LanvoDex.Actions.PdfNamedAction.b("", 15))))
            {
                ChangesPending = true;
            }
        }
        else if (catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfDictionary)
        {
            var entry = catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfDictionary;
            if (entry.jqv(LanvoDex.Actions.PdfNamedAction.b("", 15)) || entry.jqv(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                ChangesPending = true;
            }
        }
    }

    /// <summary>
    /// Resolves a catalog entry to a dictionary and reads its array. If the catalog has the checked
    /// key and that array is empty, the root is resolved again from the catalog. The result is the
    /// form dictionary used by FormWidget, and it may be null.
    /// </summary>
    internal PdfDictionary GetPageTreeRoot()
    {
        var catalog = Catalog;
        var root = PdfReferenceResolver.ahif(catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2))) as PdfDictionary;
        var fields = new PdfArray();
        if (root != null && root.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
        {
            fields = root.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfArray;
        }

        if (catalog.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)) && fields.aovm() == 0)
        {
            root = PdfReferenceResolver.ahif(catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2))) as PdfDictionary;
        }

        return root;
    }

    /// <summary>
    /// Resolves the catalog entry through PdfReferenceResolver.ahif. The result is null when the
    /// entry is missing or does not resolve to a dictionary, and the Attachments getter then
    /// creates a new collection.
    /// </summary>
    private PdfDictionary GetAttachmentDictionary()
    {
        var catalog = Catalog;
        var dictionary = PdfReferenceResolver.ahif(catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfDictionary;
        return dictionary;
    }

    /// <summary>
    /// The writer first writes the document. The page label tree is rebuilt only when Numbering was
    /// assigned, and then the cross table is written. Last, a trailer built over the same writer is
    /// installed on the document through ctq.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (pcb)
        {
            BuildPageLabelTree();
        }

        CrossTable.ahii(writer);
        DocumentTrailer trailer = new DocumentTrailer(writer);
        this.ctq(trailer);
    }

    /// <summary>
    /// Reads all of pbn from position zero and writes it out unchanged, so the incremental update
    /// lands after a byte-for-byte copy of the loaded file.
    /// </summary>
    private void CopyOriginal(PdfStreamWriter writer)
    {
        long length = pbn.Length;
        byte[] buffer = new byte[length];
        pbn.Position = 0L;
        pbn.Read(buffer, 0, (int)length);
        writer.aetn(buffer);
    }

    /// <summary>
    /// Reads the whole stream from position zero and drops the run of zero bytes at its end. A
    /// stream ending "…0x0A 00 00" loses two bytes. The rest is written into a new memory stream,
    /// which is left positioned at its end.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream)
    {
        var buffer = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(buffer, 0, buffer.Length);
        int last = buffer.Length - 1;
        while (buffer[last] == 0)
        {
            last--;
        }

        var trimmed = new byte[last + 1];
        System.Array.Copy(buffer, trimmed, last + 1);
        buffer = null;
        var result = new System.IO.MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        trimmed = null;
        return result;
    }
}
