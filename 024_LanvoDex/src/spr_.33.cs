/// <summary>
/// Loads an existing document from a file path, a byte array or a stream by copying the input into
/// a memory stream without its trailing zero bytes, then building the cross table, security flag,
/// catalog, document information, version and tagged flag, in that order. Form, attachment,
/// bookmark and document-information accessors build their objects from catalog or trailer entries
/// on first use and cache them in fields; several of them create empty collections and register
/// them in the catalog when the entry is missing. Save either appends new output after the original
/// bytes or rewrites everything through a temporary cross table that is put back afterward.
/// Dispose, Close and the finalizer share one release routine, which a flag limits to a single run.
/// </summary>
internal class sprរ : LanvoDex.PdfDocumentBase
{
    internal bool ᜏ()
    {
        return aih;
    }

    internal void ᜄ(bool A_0)
    {
        aih = A_0;
    }

    public override LanvoDex.PdfPageNumber __nb90eea43b1018d208bd0d121()
    {
        return aie;
    }

    /// <summary>
    /// Creates the collection on the first call and sets aig, so that WriteDocument rebuilds the
    /// page-label array through aip on the next save.
    /// </summary>
    public override void ᜀ(LanvoDex.PdfPageNumber A_0)
    {
        if (aif == null)
        {
            aif = new LanvoDex.PdfPageNumberCollection();
        }
        aig = true;
        aif.Add(A_0);
    }

    internal string ᜍ()
    {
        return aid;
    }

    internal void ᜁ(string A_0)
    {
        aid = A_0;
    }

    /// <summary>
    /// Resolved once. An attachment dictionary in the catalog is wrapped and registered with the
    /// catalog. Without one, aio stores an empty collection in aic, and that collection is what
    /// gets returned here.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection ᜐ()
    {
        if (aic == null)
        {
            sprធ attachments = GetAttachmentDictionary();
            if (attachments != null)
            {
                aic = new LanvoDex.Attachments.PdfAttachmentCollection(attachments, CrossTable);
                Catalog.ᜀ(aic);
            }
            else
            {
                aio();
            }
        }
        return aic;
    }

    /// <summary>
    /// Only GrayScale, CMYK and RGB are kept, so any other stored value reads back as RGB.
    /// </summary>
    public override LanvoDex.Graphics.PdfColorSpace ᜈ()
    {
        if (aib != LanvoDex.Graphics.PdfColorSpace.GrayScale && aib != LanvoDex.Graphics.PdfColorSpace.CMYK && aib != LanvoDex.Graphics.PdfColorSpace.RGB)
        {
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }
        return aib;
    }

    public override void ᜀ(LanvoDex.Graphics.PdfColorSpace A_0)
    {
        // The setter applies the same rule, so assigning any other space stores RGB.
        if (A_0 != LanvoDex.Graphics.PdfColorSpace.GrayScale && A_0 != LanvoDex.Graphics.PdfColorSpace.CMYK && A_0 != LanvoDex.Graphics.PdfColorSpace.RGB)
        {
            aib = LanvoDex.Graphics.PdfColorSpace.RGB;
            return;
        }
        aib = A_0;
    }

    public bool aim()
    {
        return aik;
    }

    public void ᜃ(bool A_0)
    {
        aik = A_0;
    }

    /// <summary>
    /// When the catalog has a form dictionary, it is wrapped and, unless PdfPageBase.gw is set, ᜏ
    /// is called on every PdfPageWidget of the document that owns the form's cross table. Without a
    /// dictionary, an empty form is created only when aim() is true; otherwise null is returned and
    /// a later call tries again.
    /// </summary>
    public override LanvoDex.Fields.PdfForm __n01485efd6a05ab365aec7ee8()
    {
        if (ahv == null)
        {
            sprធ formDictionary = GetFormDictionary();
            if (formDictionary != null)
            {
                ahv = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
                Catalog.ᜀ(ahv);
                if (!LanvoDex.PdfPageBase.gw)
                {
                    for (int i = 0; i < (ahv.CrossTable.ᜋ() as sprរ).Pages.Count; i++)
                    {
                        if ((ahv.CrossTable.ᜋ() as sprរ).Pages[i] is LanvoDex.PdfPageWidget)
                        {
                            ((ahv.CrossTable.ᜋ() as sprរ).Pages[i] as LanvoDex.PdfPageWidget).ᜏ();
                        }
                    }
                }
            }
            else if (aim())
            {
                ahv = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("",2), (sprញ)new sprᜭ(ahv));
                Catalog.ᜀ(ahv);
            }
        }
        return ahv;
    }

    /// <summary>
    /// If the catalog has the outline key, the value is resolved through sprᝒ.ᜁ, wrapped, and ᜈ is
    /// called on the new collection. Otherwise ᜎ creates an empty collection and stores a reference
    /// to it in the catalog.
    /// </summary>
    public override LanvoDex.Bookmarks.PdfBookmarkCollection __n31947bfb9e0da96472aaac41()
    {
        if (ahw == null)
        {
            if (Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",8)))
            {
                sprធ outlines = sprᝒ.ᜁ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",8))) as sprធ;
                ahw = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
                ahw.ᜈ();
            }
            else
            {
                ahw = ᜎ();
            }
        }
        return ahw;
    }

    /// <summary>
    /// A single instance bound to this document is created on first request.
    /// </summary>
    internal sprᜠ ain()
    {
        if (ail == null)
        {
            ail = new sprᜠ(this);
        }
        return ail;
    }

    public override LanvoDex.PdfConformanceLevel ᜌ()
    {
        return LanvoDex.PdfNewDocument.ConformanceLevel;
    }

    /// <summary>
    /// The file stream opened here is disposed by the private constructor once it has been copied,
    /// so the file is not held open afterwards; the path is kept in aii.
    /// </summary>
    [System.Security.SecurityCritical]
    public sprរ(string A_0) : this(OpenFile(A_0), true)
    {
        ahx = true;
        aii = A_0;
    }

    /// <summary>
    /// The array is wrapped by OpenBytes and then copied by TrimTrailingZeros, so later changes to
    /// the caller's array do not reach the loaded document.
    /// </summary>
    public sprរ(byte[] A_0) : this(OpenBytes(A_0), true)
    {
        ahx = true;
    }

    /// <summary>
    /// A_1 tells whether the source belongs to this object and is disposed after copying. Load only
    /// ever sees the trimmed copy, so disposing the source does not affect parsing.
    /// </summary>
    private sprរ(System.IO.Stream A_0, bool A_1)
    {
        aia = new System.IO.MemoryStream();
        if (A_0 != null)
        {
            // TrimTrailingZeros reads from position 0 up to Length, so the source must support
            // both seeking and a known length.
            System.IO.Stream stream = this.TrimTrailingZeros(A_0);
            if (A_1)
            {
                A_0.Dispose();
            }
            this.Load(stream);
            return;
        }
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",13));
    }

    /// <summary>
    /// The caller keeps ownership of the stream here: it is copied but not disposed. ahx is set
    /// only after Load succeeds.
    /// </summary>
    public sprរ(System.IO.Stream A_0)
    {
        aia = new System.IO.MemoryStream();
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",13));
        }
        System.IO.Stream stream = this.TrimTrailingZeros(A_0);
        this.Load(stream);
        ahx = true;
    }

    ~sprរ()
    {
        this.ReleaseResources(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException. A
    /// read-only file is opened for reading; other files are tried for read/write with shared read
    /// access and fall back to read-only on an IOException such as a sharing violation.
    /// </summary>
    private static System.IO.Stream OpenFile(string A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",16));
        }
        if (!System.IO.File.Exists(A_0))
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",16), LanvoDex.Actions.PdfNamedAction.b("",16));
        }
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(A_0);
        bool flag = (fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly;
        if (flag)
        {
            return fileInfo.OpenRead();
        }
        try
        {
            return fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
        }
        catch (System.IO.IOException)
        {
            return fileInfo.OpenRead();
        }
    }

    /// <summary>
    /// MemoryStream over the array is only a wrapper; the real copy is made later by
    /// TrimTrailingZeros.
    /// </summary>
    private static System.IO.Stream OpenBytes(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",16));
        }
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(A_0);
        return memoryStream;
    }

    /// <summary>
    /// Does nothing when a form already exists; otherwise it creates an empty form, stores a
    /// reference to it in the catalog and registers it with the catalog. AddFields and GetForm rely
    /// on this.
    /// </summary>
    public void ᜑ()
    {
        if (ahv == null)
        {
            ahv = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("",7), (sprញ)new sprᜭ(ahv));
            Catalog.ᜀ(ahv);
        }
    }

    /// <summary>
    /// Replaces any cached attachments with an empty collection, calls Catalog.ᜆ(), and then hands
    /// the collection to the object returned by Catalog.ᜀ().
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection aio()
    {
        aic = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ᜆ();
        Catalog.ᜀ().ᜀ(aic);
        return aic;
    }

    /// <summary>
    /// Replaces any cached bookmarks with an empty collection and stores a reference to it in the
    /// catalog.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection ᜎ()
    {
        ahw = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b("",12), (sprញ)new sprᜭ(ahw));
        return ahw;
    }

    /// <summary>
    /// ᜢ runs before either path. In the full-rewrite path, CrossTable is swapped for a new sprᝒ
    /// built from the old table's ᜇ() and ᜅ() values and is prepared with ᜂ(this). The finally
    /// block puts the loaded table back, so the document stays usable even when writing throws.
    /// </summary>
    public override void Save(System.IO.Stream A_0)
    {
        using (sprᜦ writer = new sprᜦ(A_0))
        {
            this.ᜢ();
            // DetectVersion(false) reads the header again from the loaded stream without changing
            // IncrementalUpdate. If FileStructure.Version was changed after loading, the two
            // versions differ and a full rewrite follows, because the appended path copies the
            // original header bytes unchanged.
            if (FileStructure.IncrementalUpdate && this.DetectVersion(false) == FileStructure.Version)
            {
                this.WriteOriginalData(writer);
                this.WriteDocument(writer);
            }
            else
            {
                sprᝒ crossTable = CrossTable;
                base.ᜀ(new sprᝒ(crossTable.ᜇ(), crossTable.ᜅ()));
                CrossTable.ᜂ(this);
                try
                {
                    this.WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
            }
        }
    }

    /// <summary>
    /// A non-empty list makes sure a form exists first; each field is then added to Form.Fields
    /// together with page A_1. An empty list does nothing.
    /// </summary>
    internal override void AddFields(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<LanvoDex.Fields.PdfField> A_2)
    {
        if (A_2.Count > 0 && Form == null)
        {
            this.ᜑ();
        }
        for (int i = 0; i < A_2.Count; i++)
        {
            LanvoDex.Fields.PdfField field = A_2[i];
            Form.Fields.ᜀ(field, A_1);
        }
    }

    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<sprᝁ> A_2)
    {
        LanvoDex.PdfPageBase result = Pages.ᜀ(A_0, A_1, A_2);
        return result;
    }

    /// <summary>
    /// During load, LoadDocumentInformation may already have filled ahz; if it did not, the trailer
    /// entry is resolved here. A value that is not a dictionary falls back to
    /// base.DocumentInformation.
    /// </summary>
    public override LanvoDex.PdfDocumentInformation __nf49f21b85715087a7275ff65()
    {
        if (ahz == null)
        {
            sprធ trailer = CrossTable.ᜉ();
            sprធ information = sprᝒ.ᜁ(trailer.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",0))) as sprធ;
            if (information == null)
            {
                ahz = base.DocumentInformation;
            }
            else
            {
                ahz = new LanvoDex.PdfDocumentInformation(information, Catalog);
            }
        }
        return ahz;
    }

    internal override LanvoDex.Fields.PdfForm GetForm()
    {
        // ᜑ is called when Form is null or is not a PdfFormWidget, but ᜑ creates a form only while
        // ahv is null.
        if (Form == null || (Form as LanvoDex.Widget.PdfFormWidget) == null)
        {
            this.ᜑ();
        }
        return Form;
    }

    public override void Dispose()
    {
        this.ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The ahy flag makes repeated calls from Dispose, Close and the finalizer harmless. The loaded
    /// stream is closed only when ahx is set, which every public constructor does. After release,
    /// aht is null, so DetectVersion and WriteOriginalData need a document that has not been
    /// disposed.
    /// </summary>
    private void ReleaseResources(bool A_0)
    {
        if (!ahy)
        {
            ahy = true;
            if (ahx && aht != null)
            {
                aht.Close();
                aht.Dispose();
            }
            aht = null;
            ahv = null;
            MPages = null;
            ahw = null;
        }
    }

    /// <summary>
    /// Sections are cleared and the base close runs before this object's own resources are
    /// released.
    /// </summary>
    public override void Close(bool A_0)
    {
        m_sections = null;
        base.Close(A_0);
        this.Dispose();
    }

    /// <summary>
    /// The copy is shallow: it shares the loaded stream, cross table and cached collections with
    /// the original, so disposing either one closes the stream the other uses.
    /// </summary>
    public override object Clone()
    {
        return base.MemberwiseClone();
    }

    /// <summary>
    /// Gets or creates the labels dictionary in the catalog and puts a new number array into it.
    /// Then, for each kid of the pages node, it appends the kid's starting page index followed by
    /// the label object, using a default PdfPageNumber when the aif entry is null. aif needs at
    /// least as many entries as there are kids.
    /// </summary>
    internal void aip()
    {
        sprធ pageLabels = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",9)) as sprធ;
        if (pageLabels == null)
        {
            pageLabels = new sprធ();
            Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b("",9), (sprញ)pageLabels);
        }
        sprᝁ numbers = new sprᝁ();
        pageLabels.ᜀ(LanvoDex.Actions.PdfNamedAction.b("",9), (sprញ)numbers);
        sprញ pagesReference = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",9));
        sprធ pages = CrossTable.ᜃ(pagesReference) as sprធ;
        sprᝁ kids = pages.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",9)) as sprᝁ;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜈ(); i++)
        {
            LanvoDex.PdfPageNumber pageNumber = aif[i];
            if (pageNumber == null)
            {
                pageNumber = new LanvoDex.PdfPageNumber();
            }
            numbers.ᜃ((sprញ)new sprᜏ(pageIndex));
            sprᜭ kidReference = kids.ᜂ(i) as sprᜭ;
            sprធ kid = CrossTable.ᜃ((sprញ)kidReference) as sprធ;
            sprᝁ kidPages = kid.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",9)) as sprᝁ;
            // The start index moves forward by the size of each kid's own array. For kids holding
            // 3 and 2 pages, the starts written are 0 and 3.
            pageIndex += kidPages.ᜈ();
            numbers.ᜃ(((sprᝠ)pageNumber).ᜀ());
        }
    }

    /// <summary>
    /// Returns the result that ReadSecurity stored during Load.
    /// </summary>
    internal override bool __ne22aa5195d3e052c35b9387e()
    {
        return ahu;
    }

    /// <summary>
    /// The stream must be both readable and seekable, or ArgumentException is thrown. The cross
    /// table must be set before the security check and the catalog, because both read through
    /// CrossTable. The version is read last, from the kept stream aht.
    /// </summary>
    private void Load(System.IO.Stream A_0)
    {
        if (!A_0.CanRead)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",13), LanvoDex.Actions.PdfNamedAction.b("",13));
        }
        if (A_0.CanSeek)
        {
            aht = A_0;
            base.ᜀ(new sprន());
            m_sections = new LanvoDex.PdfSectionCollection(this);
            sprᝒ crossTable = new sprᝒ(A_0, this);
            // When the table's ᜊ() reports ᜌ as false, spr៏ scans the stream into an object map
            // keyed by long, and that map is handed back to the table before the table is
            // installed.
            if (!crossTable.ᜊ().ᜌ)
            {
                spr៏ parser = new spr៏(A_0, crossTable.ᜊ());
                System.Collections.Generic.Dictionary<long, q.z> objects = parser.ᜀ();
                crossTable.ᜊ().ᜀ(objects, crossTable);
            }
            base.ᜀ(crossTable);
            ahu = this.ReadSecurity();
            base.ᜀ(this.CreateCatalog());
            this.LoadDocumentInformation();
            this.ReadVersion();
            this.ReadTaggedFlag();
            return;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",13), LanvoDex.Actions.PdfNamedAction.b("",13));
    }

    private void ReadTaggedFlag()
    {
        // If the dictionary or its entry is missing, FileStructure.TaggedPdf is left unchanged.
        sprធ markInfo = CrossTable.ᜈ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("",15)) as sprធ;
        if (markInfo != null && markInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",15)))
        {
            ax marked = markInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",15)) as ax;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    private void ReadVersion()
    {
        FileStructure.Version = this.DetectVersion(true);
    }

    /// <summary>
    /// Reads a string from offset 0 of aht. When it starts with the expected prefix, the next
    /// string is mapped through the table to a version, and anything unmatched stays Version1_5.
    /// Only the load-time call (A_0 true) clears IncrementalUpdate, and only for code 2, which maps
    /// to Version1_2.
    /// </summary>
    private LanvoDex.PdfVersion DetectVersion(bool A_0)
    {
        LanvoDex.PdfVersion result = LanvoDex.PdfVersion.Version1_5;
        sprᝥ reader = new sprᝥ(aht);
        reader.ᜁ(0L);
        string text = reader.ᜂ();
        if (text.StartsWith(LanvoDex.Actions.PdfNamedAction.b("",8)))
        {
            text = reader.ᜂ();
            if (text != null)
            {
                // The lookup table is built on the first call and kept in the static sprង.bgs for
                // reuse by every document.
                if (sprង.bgs == null)
                {
                    System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",8), 0);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",8), 1);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",8), 2);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",8), 3);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",8), 4);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",8), 5);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",8), 6);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",8), 7);
                    sprង.bgs = dictionary;
                }
                int num;
                if (sprង.bgs.TryGetValue(text, out num))
                {
                    switch (num)
                    {
                        case 0:
                            result = LanvoDex.PdfVersion.Version1_0;
                            break;
                        case 1:
                            result = LanvoDex.PdfVersion.Version1_1;
                            break;
                        case 2:
                            result = LanvoDex.PdfVersion.Version1_2;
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
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The catalog wrapper is registered in PdfObjects against the cross table's catalog
    /// dictionary, so later lookups of that dictionary return this same wrapper. Scanning the
    /// catalog then sets the aih flag.
    /// </summary>
    private sprឤ CreateCatalog()
    {
        sprឤ catalog = new sprឤ(this, CrossTable.ᜈ());
        this.PdfObjects.ᜀ(CrossTable.ᜈ(), catalog);
        this.ScanCatalogEntries(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets aih through ᜄ(true) when a catalog entry, whether held directly or through a reference,
    /// is a dictionary containing the looked-up key. The second block runs only if the first did
    /// not already set the flag.
    /// </summary>
    private void ScanCatalogEntries(sprធ A_0)
    {
        if (A_0.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
        {
            if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",7)) is sprᜭ)
            {
                sprᜭ reference = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",7)) as sprᜭ;
                sprធ dictionary = reference.ᜅ() as sprធ;
                if (dictionary != null && dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
                {
                    this.ᜄ(true);
                }
                else if (dictionary != null && dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
                {
                    this.ᜄ(true);
                }
            }
            else if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",7)) is sprធ)
            {
                sprធ dictionary = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",7)) as sprធ;
                if (dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
                {
                    this.ᜄ(true);
                }
                else if (dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
                {
                    this.ᜄ(true);
                }
            }
        }
        if (!this.ᜏ() && A_0.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
        {
            if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",7)) is sprᜭ)
            {
                sprᜭ reference = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",7)) as sprᜭ;
                sprធ dictionary = reference.ᜅ() as sprធ;
                if (dictionary != null && dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
                {
                    this.ᜄ(true);
                }
                else if (dictionary != null && dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
                {
                    this.ᜄ(true);
                }
            }
            else if (A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",7)) is sprធ)
            {
                sprធ dictionary = A_0.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",7)) as sprធ;
                if (dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
                {
                    this.ᜄ(true);
                }
                else if (dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",7)))
                {
                    this.ᜄ(true);
                }
            }
        }
    }

    /// <summary>
    /// A reference value is resolved directly, while a direct value is first wrapped in a new
    /// reference and then resolved. When no dictionary results, ahz stays null and the information
    /// accessor falls back later.
    /// </summary>
    private void LoadDocumentInformation()
    {
        sprធ information = null;
        sprញ value = CrossTable.ᜉ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("",10));
        if (value != null)
        {
            if (value is sprᜭ)
            {
                information = sprᝒ.ᜁ(value) as sprធ;
            }
            else
            {
                sprᜭ reference = new sprᜭ(value);
                information = sprᝒ.ᜁ((sprញ)reference) as sprធ;
            }
        }
        if (information != null)
        {
            ahz = new LanvoDex.PdfDocumentInformation(information, Catalog);
            // Maps the trailer dictionary to the wrapper's own object in PdfObjects, so writing
            // reuses the loaded information.
            this.PdfObjects.ᜀ(information, ((sprᝠ)ahz).ᜀ());
        }
    }

    /// <summary>
    /// Returns true only when the cross table's ᜅ() dictionary exists. In that case ahs defaults to
    /// an empty string, and a missing trailer entry throws PdfDocumentException.
    /// </summary>
    private bool ReadSecurity()
    {
        bool result = false;
        sprធ trailer = CrossTable.ᜉ();
        sprធ security = CrossTable.ᜅ();
        if (security != null)
        {
            if (this.ahs == null)
            {
                this.ahs = string.Empty;
            }
            sprញ value = trailer.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",9));
            if (value == null)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("",9));
            }
            sprᝁ array = value as sprᝁ;
            array.ᜂ(0);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// When the dictionary lacks the array, fields stays an empty array with count 0. In that case,
    /// if the catalog has the key, the dictionary is resolved from the catalog again.
    /// </summary>
    private sprធ GetFormDictionary()
    {
        sprឤ catalog = Catalog;
        sprធ form = sprᝒ.ᜁ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",16))) as sprធ;
        sprᝁ fields = new sprᝁ();
        if (form != null && form.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",16)))
        {
            fields = form.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",16)) as sprᝁ;
        }
        if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("",16)) && fields.ᜈ() == 0)
        {
            form = sprᝒ.ᜁ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",16))) as sprធ;
        }
        return form;
    }

    private sprធ GetAttachmentDictionary()
    {
        sprឤ catalog = Catalog;
        // The as-cast gives null when the resolved value is not a dictionary, and ᜐ then creates
        // an empty collection.
        sprធ attachments = sprᝒ.ᜁ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("",1))) as sprធ;
        return attachments;
    }

    /// <summary>
    /// The writer receives the document first; page labels are rebuilt only when aig is set. The
    /// cross table is written next, and the trailer writer runs last.
    /// </summary>
    private void WriteDocument(sprᜦ A_0)
    {
        A_0.ᜀ(this);
        if (aig)
        {
            this.aip();
        }
        CrossTable.ᜅ(A_0);
        sprᜈ trailerWriter = new sprᜈ(A_0);
        base.ᜀ(trailerWriter);
    }

    private void WriteOriginalData(sprᜦ A_0)
    {
        // The whole trimmed copy is read back in one call, with the length cast to int, and
        // written to the output before the appended objects.
        long num = aht.Length;
        byte[] array = new byte[num];
        aht.Position = 0L;
        aht.Read(array, 0, (int)num);
        A_0.ᜀ(array);
    }

    /// <summary>
    /// Copies the stream into a new one without its trailing zero bytes. A 10-byte input whose last
    /// 3 bytes are zero stops at i = 6 and yields 7 bytes; empty or all-zero input gives i = -1 and
    /// an empty stream. The returned stream is left positioned at its end, so readers such as
    /// WriteOriginalData set Position themselves.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream A_0)
    {
        byte[] array = new byte[A_0.Length];
        A_0.Position = 0L;
        A_0.Read(array, 0, array.Length);
        int i = array.Length - 1;
        while (i >= 0 && array[i] == 0)
        {
            i--;
        }
        byte[] array2 = new byte[i + 1];
        System.Array.Copy(array, array2, i + 1);
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        memoryStream.Write(array2, 0, array2.Length);
        array = null;
        array2 = null;
        return memoryStream;
    }
}
