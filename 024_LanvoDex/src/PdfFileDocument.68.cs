internal partial class PdfFileDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
    /// <summary>
    /// Lazily built, static map shared by every instance. ReadVersion fills it on first use, and
    /// each value is a case index for the switch that picks FileStructure.Version.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> versionTable;

    // Methods
    internal bool HasScript
    {
        // Within this code only CheckScripts assigns this, during catalog creation in
        // LoadDocument, so it stays false unless one of the checked catalog entries is found.
        get
        {
            return this.hasScript;
        }
        set
        {
            this.hasScript = value;
        }
    }
    
    public override LanvoDex.PdfPageNumber PageNumber
    {
        get
        {
            return this.pageNumber;
        }
        // The setter does not replace a single value. It appends to pageNumbers, creating the
        // collection on first use, and raises pageNumbersChanged so the next WriteUpdate rebuilds
        // the page labels through UpdatePageLabels.
        set
        {
            if (this.pageNumbers == null)
            {
                this.pageNumbers = new LanvoDex.PdfPageNumberCollection();
            }
            this.pageNumbersChanged = true;
            this.pageNumbers.Add(value);
        }
    }
    
    internal string Password
    {
        get
        {
            return this.password;
        }
        // The password constructors assign this after loading has already finished; the password
        // actually checked during load is openPassword.
        set
        {
            this.password = value;
        }
    }
    
    public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
    {
        // Loaded lazily from the catalog and cached once built. When the catalog has no matching
        // dictionary the getter returns null and repeats the lookup on the next call;
        // CreateAttachments builds a new collection instead.
        get
        {
            if (this.attachments == null)
            {
                PdfDictionary loc1;
                if ((loc1 = this.GetAttachmentsDictionary()) != null)
                {
                    this.attachments = new LanvoDex.Attachments.PdfAttachmentCollection(loc1, this.CrossTable);
                    this.Catalog.SetAttachments(this.attachments);
                }
            }
            return this.attachments;
        }
    }
    
    public override LanvoDex.Graphics.PdfColorSpace ColorSpace
    {
        // Only RGB, GrayScale and CMYK are kept. Any other stored value reads back as RGB.
        get
        {
            if (this.colorSpace != LanvoDex.Graphics.PdfColorSpace.RGB && this.colorSpace != LanvoDex.Graphics.PdfColorSpace.GrayScale && this.colorSpace != LanvoDex.Graphics.PdfColorSpace.CMYK)
            {
                return LanvoDex.Graphics.PdfColorSpace.RGB;
            }
            return this.colorSpace;
        }
        set
        {
            // Assigning any other color space stores RGB, so the field only ever holds one of the
            // three supported values.
            if (value != LanvoDex.Graphics.PdfColorSpace.RGB && value != LanvoDex.Graphics.PdfColorSpace.GrayScale && value != LanvoDex.Graphics.PdfColorSpace.CMYK)
            {
                this.colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
                return;
            }
            this.colorSpace = value;
        }
    }
    
    public override LanvoDex.Fields.PdfForm Form
    {
        // Built on first access from the catalog's form dictionary and registered with the
        // catalog. It stays null when that dictionary is missing; GetForm and CreateForm create an
        // empty form in that case.
        get
        {
            if (this.form == null)
            {
                int loc1 = default;
                PdfDictionary loc2;
                if ((loc2 = this.GetFormDictionary()) != null)
                {
                    this.form = new LanvoDex.Widget.PdfFormWidget(loc2, this.CrossTable);
                    this.Catalog.SetForm(this.form);
                    // Unless widget loading is switched off globally, every page of the document
                    // that owns the form's cross table is visited, and the pages that are
                    // PdfPageWidget get their widgets loaded so fields attach to pages.
                    if (!LanvoDex.PdfPageBase.DisableWidgetLoading)
                    {
                        for (loc1 = 0; loc1 < (this.form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; loc1++)
                        {
                            if ((this.form.CrossTable.GetDocument() as PdfFileDocument).Pages[loc1] is LanvoDex.PdfPageWidget)
                            {
                                ((this.form.CrossTable.GetDocument() as PdfFileDocument).Pages[loc1] as LanvoDex.PdfPageWidget).LoadWidgets();
                            }
                        }
                    }
                }
            }
            return this.form;
        }
    }
    
    public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
    {
        get
        {
            // If the catalog holds the entry and nothing is cached yet, the bookmark tree is read
            // from the file. Otherwise a missing collection is created empty through
            // CreateBookmarks, which also registers it in the catalog. After the first call the
            // cached collection is returned unchanged.
            PdfDictionary loc1 = null;
            int loc2 = 9;
            if (this.Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, loc2)) && this.bookmarks == null)
            {
                loc1 = (PdfObjectHelper.Dereference(this.Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, loc2))) as PdfDictionary);
                this.bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(loc1, this.CrossTable);
                this.bookmarks.Load();
            }
            else if (this.bookmarks == null)
            {
                this.bookmarks = this.CreateBookmarks();
            }
            return this.bookmarks;
        }
    }
    
    public override LanvoDex.PdfConformanceLevel Conformance
    {
        get
        {
            int loc1 = default;
            PdfArray loc2 = null;
            PdfDictionary loc3 = null;
            PdfName loc4 = null;
            PdfStringObject loc5 = null;
            // Detection runs only while the cached value is None, so a positive result is computed
            // once, while a None result repeats the whole scan on every get.
            if (this.conformance == LanvoDex.PdfConformanceLevel.None)
            {
                loc2 = (this.Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6)) as PdfArray);
                if (loc2 != null)
                {
                    // Walks the array taken from the catalog, skipping entries that are not
                    // dictionaries, and compares each dictionary's name value with fixed strings
                    // to choose a level.
                    for (loc1 = 0; loc1 < loc2.Count(); loc1++)
                    {
                        if ((loc3 = (loc2.GetItem(loc1) as PdfDictionary)) == null)
                        {
                            continue;
                        }
                        loc4 = (loc3.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6)) as PdfName);
                        if (loc4.GetValue() == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6))
                        {
                            this.conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        // This second match also needs a specific document-information string to
                        // equal a fixed value before Pdf_X1A2001 is chosen; otherwise the loop
                        // moves on to the next entry.
                        if (loc4.GetValue() == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6) && this.DocumentInformation.Dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6)))
                        {
                            loc5 = (this.DocumentInformation.Dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6)) as PdfStringObject);
                            if (loc5.GetValue() == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6))
                            {
                                this.conformance = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // The XMP pass runs when the catalog array is missing or the first pass chose
                // Pdf_A1B. It must confirm Pdf_A1B from metadata, otherwise the level is reset to
                // None at the end.
                if (loc2 == null || this.conformance == LanvoDex.PdfConformanceLevel.Pdf_A1B)
                {
                    string loc6 = LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6);
                    string loc7 = LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6);
                    System.Xml.XmlElement loc8 = this.DocumentInformation.XmpMetadata.Xmpmeta;
                    bool loc9 = false;
                    // Searches two levels of XMP child nodes. loc9 records a match so that the
                    // outer loop stops as well as the inner one.
                    foreach (System.Xml.XmlNode loc10 in loc8.ChildNodes)
                    {
                        foreach (System.Xml.XmlNode loc12 in loc10.ChildNodes)
                        {
                            // First form of a match: both values are present as attributes of the
                            // node and equal the expected strings.
                            System.Xml.XmlAttribute loc13 = loc12.Attributes[loc6];
                            System.Xml.XmlAttribute loc14 = loc12.Attributes[loc7];
                            if (loc13 != null && loc14 != null && loc13.Value == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6) && loc14.Value == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6))
                            {
                                this.conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                loc9 = true;
                                break;
                            }
                            // Second form of a match: the same two values stored as child elements
                            // and compared through their InnerText.
                            if (loc12.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6)) && loc12[loc6].InnerText == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6) && loc12[loc7].InnerText == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6))
                            {
                                this.conformance = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                                loc9 = true;
                                break;
                            }
                        }
                        if (loc9)
                        {
                            break;
                        }
                    }
                    // No confirming node was found, so even a Pdf_A1B found in the catalog array
                    // is replaced by None here.
                    if (!loc9)
                    {
                        this.conformance = LanvoDex.PdfConformanceLevel.None;
                    }
                }
            }
            return this.conformance;
        }
    }

    public PdfFileDocument(string A_0) : 
            this(PdfFileDocument.OpenFile(A_0))
    {
        // ownsStream is set only after the chained constructor has loaded the document, and
        // filePath lets SaveChanges copy the saved bytes back to the same file.
        this.ownsStream = true;
        this.filePath = A_0;
    }
    
    public PdfFileDocument(string A_0, string A_1) : 
            this(PdfFileDocument.OpenFile(A_0), A_1)
    {
        this.ownsStream = true;
        this.Password = A_1;
        this.filePath = A_0;
    }
    
    public PdfFileDocument(byte[] A_0) : 
            this(PdfFileDocument.CreateStream(A_0))
    {
        this.ownsStream = true;
    }
    
    public PdfFileDocument(byte[] A_0, string A_1) : 
            this(PdfFileDocument.CreateStream(A_0), A_1)
    {
        this.Password = A_1;
        this.ownsStream = true;
    }
    
    /// <summary>
    /// The saveStream buffer is allocated before validation. The caller's stream is copied without
    /// its trailing zero bytes and then disposed, so the document loads, and later saves, into the
    /// in-memory copy rather than the stream that was passed in.
    /// </summary>
    public PdfFileDocument(System.IO.Stream A_0) {
		this.saveStream = new System.IO.MemoryStream();
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 18));
		}
		var loc1 = this.TrimTrailingZeros(A_0);
		this.LoadDocument(loc1);
    }
    
    /// <summary>
    /// Unlike the single-argument constructor, this one does not trim trailing zeros: the caller's
    /// stream itself becomes the document stream. A null password is rejected here, rather than
    /// falling back to the empty string as CheckEncryption does.
    /// </summary>
    public PdfFileDocument(System.IO.Stream A_0, string A_1) {
		this.saveStream = new System.IO.MemoryStream();
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 16));
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 16));
		}
		this.openPassword = A_1;
		this.LoadDocument(A_0);
    }
    
    ~PdfFileDocument()
    {
        // Passing false skips releasing page render resources, because other managed objects may
        // already be finalized; only an owned stream is closed.
        this.DisposeCore(false);
    }
    
    /// <summary>
    /// Throws ArgumentNullException for null and ArgumentException when the file does not exist. A
    /// file without the read-only attribute is opened read-write with FileShare.Read so that
    /// SaveChanges can write into the same stream. If that open fails with an IOException, for
    /// example because another process holds the file, it falls back to a read-only stream, and
    /// SaveChanges will then throw.
    /// </summary>
    private static System.IO.Stream OpenFile(string A_0) {
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6));
		}
		if (System.IO.File.Exists(A_0))
		{
		    var loc1 = new System.IO.FileInfo(A_0);
		    var loc2 = (loc1.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
		
		    if (!loc2)
		    {
		        System.IO.Stream loc3;
		        try
		        {
		            loc3 = loc1.Open(
		                System.IO.FileMode.Open,
		                System.IO.FileAccess.ReadWrite,
		                System.IO.FileShare.Read
		            );
		        }
		        catch (System.IO.IOException)
		        {
		            loc3 = loc1.OpenRead();
		        }
		        return loc3;
		    }
		    else
		    {
		        return loc1.OpenRead();
		    }
		}
		else
		{
		    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 6));
		}
    }
    
    private static System.IO.Stream CreateStream(byte[] A_0) {
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 16));
		}
        // Wraps the array without copying it. The (Stream) constructor reads this wrapper once in
        // TrimTrailingZeros and then disposes it.
        var loc1 = new System.IO.MemoryStream(A_0);
        return loc1;
    }
    
    /// <summary>
    /// Save runs into saveStream first, before the writability check, so that step happens even
    /// when the call then throws. With incremental update the new section is appended after the
    /// existing bytes; otherwise the whole document is rewritten from position 0. For documents
    /// opened from a path, the resulting stream is then copied to the file.
    /// </summary>
    public void SaveChanges() {
		this.Save(this.saveStream);
		if (this.stream.CanWrite == false)
		{
		    throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13));
		}
		var loc4 = new PdfStreamWriter(this.stream);
		try
		{
		    if (this.FileStructure.IncrementalUpdate)
		    {
		        // Positioning at the current length keeps the original bytes intact and appends
		        // only the update section after them.
		        loc4.SetPosition(loc4.GetLength());
		        this.WriteUpdate(loc4);
		    }
		    else
		    {
		        // Save opens its own writer on this.stream; positioning to 0 here starts the
		        // rewrite at the beginning of the stream.
		        loc4.SetPosition(0);
		        this.Save(this.stream);
		    }
		    if (!string.IsNullOrEmpty(this.filePath))
		    {
				System.IO.FileStream loc1 = new System.IO.FileStream(this.filePath, System.IO.FileMode.Open, System.IO.FileAccess.Write);
		        try
		        {
		            // The whole document stream is read into a single buffer from position 0 and
		            // written to the file from its start.
		            var loc2 = (int) this.stream.Length;
		            this.stream.Position = 0;
		            var loc3 = new byte[loc2];
		            this.stream.Read(loc3, 0, loc2);
		            loc1.Write(loc3, 0, loc2);
		            loc1.Flush();
		        }
		        finally
		        {
		            if (loc1 != null)
		            {
		                (loc1 as System.IDisposable).Dispose();
		            }
		        }
		    }
		}
		finally
		{
		    if (loc4 != null)
		    {
		        (loc4 as System.IDisposable).Dispose();
		    }
		}
    }
    
    /// <summary>
    /// Does nothing when a form already exists. Otherwise it creates an empty form, stores a
    /// reference to it in the catalog and registers it, which is how GetForm and AddFields obtain a
    /// form for documents that lack one.
    /// </summary>
    public void CreateForm() {
		if (this.form == null)
		{
		    this.form = new LanvoDex.Widget.PdfFormWidget(this.CrossTable);
		    this.Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 5), new PdfReference((IPdfWrapper)this.form));
		    this.Catalog.SetForm(this.form);
		}
    }
    
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
		// Any existing collection is replaced. CreateNames runs before GetNames so that the names
		// dictionary exists before the embedded files are linked to it.
		this.attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
		this.Catalog.CreateNames();
		this.Catalog.GetNames().SetEmbeddedFiles(this.attachments);
		return this.attachments;
    }
    
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
		// Always replaces the cached collection and stores a reference to it in the catalog, so
		// that the new collection, not the old tree, is what gets written.
		this.bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
		this.Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 16), new PdfReference((IPdfWrapper)this.bookmarks));
		return this.bookmarks;
    }
    
    public override void Save(System.IO.Stream A_0) {
        using (var loc1 = new PdfStreamWriter(A_0))
        {
            // A full rewrite is needed when the security state differs from what was loaded, when
            // the loaded encryptor was modified, or when incremental update is off; in every other
            // case the original bytes are copied and an update is appended.
            this.PrepareForSave();
			if (this.Security.Enabled != this.encrypted
			    || (this.encrypted && this.Security.Encryptor.IsModified())
			    || !this.FileStructure.IncrementalUpdate)
			{
			    var loc3 = this.CrossTable;
			    // A fresh cross table over the same reader and encryption dictionary makes
			    // WriteUpdate emit the complete object set instead of an update. The finally block
			    // restores the original table, so the document keeps working from its loaded state
			    // even if writing throws.
			    base.SetCrossTable(new PdfObjectHelper(loc3.GetReader(), loc3.GetEncryptDictionary()));
			    this.CrossTable.SetDocument(this);
			    try
			    {
			        this.WriteUpdate(loc1);
			    }
			    finally
			    {
			        base.SetCrossTable(loc3);
			    }
			}
			else
			{
			    // The output is the complete original file followed by the update section that
			    // WriteUpdate produces.
			    this.CopyOriginal(loc1);
			    this.WriteUpdate(loc1);
			}
        }
        return;
    }
    
    internal override void AddFields(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<LanvoDex.Fields.PdfField> A_2) {
        int loc7 = default;
        int loc8 = default;
        LanvoDex.Fields.PdfField loc9 = null;
        // A form is created only when there is at least one field to add, so an empty list leaves
        // the document untouched.
        if ((A_2.Count > 0) && (this.Form == null))
        {
            this.CreateForm();
        }
        loc8 = A_2.Count;
        for (loc7 = 0; loc7 < loc8; loc7++)
        {
            loc9 = A_2[loc7];
            // Each field is added with the same target page, A_1.
            this.Form.Fields.AddField(loc9, A_1);
        }
    }
    
    internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase A_0, LanvoDex.PdfPageBase A_1, System.Collections.Generic.List<PdfArray> A_2) {
        // Delegates the whole import to the page collection, which receives the source document,
        // the page and the array list.
        var loc1 = this.Pages.ImportPage(A_0, A_1, A_2);
        return loc1;
    }
    
    public override LanvoDex.PdfDocumentInformation DocumentInfo
    {
        get
        {
            // Normally already set by UpdateDocumentInformation during load. Otherwise it is read
            // from the trailer, with base.DocumentInformation as the fallback when the trailer
            // entry is missing or is not a dictionary.
            if (this.documentInfo == null)
            {
			    var loc2 = this.CrossTable.GetTrailer();
			    var loc1 = PdfObjectHelper.Dereference(loc2.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1))) as PdfDictionary;
			    if (loc1 != null)
			    {
			        this.documentInfo = new LanvoDex.PdfDocumentInformation(loc1, this.Catalog);
			    }
			    else
			    {
			        this.documentInfo = base.DocumentInformation;
			    }
            }
            return this.documentInfo;
        }
    }
    
    internal override LanvoDex.Fields.PdfForm GetForm() {
        LanvoDex.Widget.PdfFormWidget loc1;
        // A form is created when Form yields null or something that is not a PdfFormWidget. After
        // CreateForm the field is non-null, so the second read of Form returns it without
        // reloading.
        if ((loc1 = this.Form as LanvoDex.Widget.PdfFormWidget) == null)
        {
            this.CreateForm();
        }
        return this.Form;
    }
    
    public override void Dispose() {
        this.DisposeCore(true);
        // Finalization is suppressed because DisposeCore(true) has already done all the work the
        // finalizer would do.
        System.GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Routes through the base type's Dispose, which is overridden above, so both entry points
    /// reach DisposeCore(true).
    /// </summary>
    void System.IDisposable.Dispose() {
        ((LanvoDex.PdfDocumentBase)this).Dispose();
    }

    private void DisposeCore(bool A_0) {
		// The disposed flag makes repeated calls, from Dispose, Close or the finalizer, do nothing
		// after the first one.
		if (this.disposed)
		{
			return;
		}
		this.disposed = true;
		// Page render resources are released only on explicit disposal, because pages are managed
		// objects that must not be touched from the finalizer.
		if (A_0 && this.Pages.Count > 0)
		{
			LanvoDex.PdfPageBase loc2 = null;
			for(var i = 0; i < this.Pages.Count; i++)
			{
			    loc2 = this.Pages[i];
			    var loc3 = loc2.RenderPage;
			    if(loc3 != null)
			    {
			        loc3.Release();
			    }
			}
		}
		// Only a stream that this object opened or created is closed. A stream passed to the
		// (Stream, string) constructor is left open for the caller, although the field is cleared
		// either way.
		if (this.ownsStream && this.stream != null)
		{
		    this.stream.Close();
		    this.stream.Dispose();
		}
        this.stream = null;
        this.form = null;
        this.MPages = null;
        this.bookmarks = null;
    }
    
    /// <summary>
    /// Clearing the sections and running the base close come before Dispose. CheckEncryption calls
    /// this with true when the password is wrong, so a failed constructor still cleans up.
    /// </summary>
    public override void Close(bool A_0) {
        this.m_sections = null;
        base.Close(A_0);
        this.Dispose();
    }
    
    public override object Clone() {
        // MemberwiseClone is a shallow copy: the clone shares the stream, catalog, cross table and
        // collections, so disposing either object closes the stream for both.
        return this.MemberwiseClone();
    }
    
    internal void UpdatePageLabels() {
        LanvoDex.PdfPageNumber loc8 = null;
        // The catalog dictionary is created and stored when it is missing. A new array then
        // replaces its previous contents, so the labels are rebuilt from scratch on each call.
        var loc1 = this.Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13)) as PdfDictionary;
        if (loc1 == null)
        {
            loc1 = new PdfDictionary();
            this.Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13), loc1);
        }
        var loc2 = new PdfArray();
        loc1.SetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13), loc2);
        var loc3 = this.Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13));
        var loc4 = this.CrossTable.GetObject(loc3) as PdfDictionary;
        var loc5 = loc4.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13)) as PdfArray;
        var loc6 = 0;
        // Each entry i of the array read through the catalog contributes a pair: the running start
        // index, then the i-th label. The start index grows by the length of the array inside that
        // entry. For example, entries holding 3 and 2 items give the pairs (0, label0) and (3,
        // label1).
        for (var i = 0; i < loc5.Count(); i++)
        {
            loc8 = this.pageNumbers[i];
            if (loc8 == null)
            {
                // A missing label falls back to a default PdfPageNumber, so every entry still
                // yields a pair.
                loc8 = new LanvoDex.PdfPageNumber();
            }
            loc2.Add(new PdfNumber(loc6));
            var loc9 = this.CrossTable.GetObject(loc5.GetItem(i) as PdfReference) as PdfDictionary;
            var loc10 = loc9.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13)) as PdfArray;
            loc6 += loc10.Count();
            loc2.Add(((IPdfWrapper)loc8).GetElement());
        }
    }
    
    internal override bool IsEncrypted
    {
        get
        {
            // Fixed by CheckEncryption at load time. It stays true after a successful password
            // check, even though objects are then read through the installed encryptor.
            return this.encrypted;
        }
    }
    
    private void LoadDocument(System.IO.Stream A_0) {
        // Loading needs random access and reading, so both are checked before any state is stored.
        if (!A_0.CanSeek)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 12), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 12));
        }
        if (!A_0.CanRead)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 12), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 12));
        }
        this.stream = A_0;
        var loc1 = new PdfHeaderWriter();
        base.SetHeaderWriter(loc1);
        this.m_sections = new LanvoDex.PdfSectionCollection(this);
        // The catalog is read on the new cross table before it is installed on the document.
        var loc2 = new PdfObjectHelper(A_0);
        loc2.SetDocument(this);
        loc2.GetDocumentCatalog();
        base.SetCrossTable(loc2);
        // The order matters here. The encryptor must be installed before the catalog wrapper is
        // created, and UpdateDocumentInformation reads both the encrypted flag and the Catalog, so
        // it runs after both. ReadVersion reads this.stream directly.
        this.encrypted = this.CheckEncryption();
        base.SetCatalog(this.CreateCatalog());
        this.UpdateDocumentInformation();
        this.ReadVersion();
        this.ReadTaggedFlag();
    }
    
    private void ReadTaggedFlag() {
        PdfDictionary loc1 = null;
        PdfBooleanObject loc2 = null;
        // FileStructure.TaggedPdf is copied only when the catalog holds the dictionary and that
        // dictionary contains the flag; otherwise the current value is kept.
        if (((loc1 = (this.CrossTable.GetDocumentCatalog().GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 16)) as PdfDictionary)) != null) && loc1.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 16)))
        {
            loc2 = (loc1.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 16)) as PdfBooleanObject);
            this.FileStructure.TaggedPdf = loc2.GetValue();
        }
    }
    
    private void ReadVersion() {
        // A separate reader seeks to offset 0 of the document stream, which works independently of
        // the cross table's position.
        var loc4 = new PdfReader(this.stream);
        loc4.SetPosition(0);
        var loc1 = loc4.ReadLine();
        // The second line is examined only when the first line starts with the expected prefix. A
        // null second line, or a line that does not exactly equal a table key, leaves the version
        // unchanged.
        if (loc1.StartsWith(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)))
        {
            loc1 = loc4.ReadLine();
            if (loc1 == null)
            {
                return;
            }
            if (PdfFileDocument.versionTable == null)
            {
                var loc2 = new System.Collections.Generic.Dictionary<string, int>(7);
                loc2.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 0);
                loc2.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 1);
                loc2.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 2);
                loc2.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 3);
                loc2.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 4);
                loc2.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 5);
                loc2.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 6);
                PdfFileDocument.versionTable = loc2;
            }
            int loc5 = default;
            if (PdfFileDocument.versionTable.TryGetValue(loc1, out loc5))
            {
                switch (loc5)
                {
                    case 0:
                    {
                        this.FileStructure.Version = LanvoDex.PdfVersion.Version1_4;
                        break;
                    }
                    case 1:
                    {
                        this.FileStructure.Version = LanvoDex.PdfVersion.Version1_0;
                        break;
                    }
                    case 2:
                    {
                        this.FileStructure.Version = LanvoDex.PdfVersion.Version1_1;
                        break;
                    }
                    // Besides setting the version, this case turns incremental update off, which
                    // makes Save and SaveChanges always do a full rewrite for such files.
                    case 3:
                    {
                        this.FileStructure.Version = LanvoDex.PdfVersion.Version1_2;
                        this.FileStructure.IncrementalUpdate = false;
                        break;
                    }
                    case 4:
                    {
                        this.FileStructure.Version = LanvoDex.PdfVersion.Version1_3;
                        break;
                    }
                    case 5:
                    {
                        this.FileStructure.Version = LanvoDex.PdfVersion.Version1_5;
                        break;
                    }
                    case 6:
                    {
                        this.FileStructure.Version = LanvoDex.PdfVersion.Version1_6;
                        break;
                    }
                }
            }
        }
    }
    
    private PdfCatalogObject CreateCatalog() {
	    // The parsed catalog is wrapped and the raw object is replaced by the wrapper in the
	    // shared object registry, so later lookups of the catalog reach the wrapper. Scripts are
	    // then checked on the wrapper.
	    var loc1 = new PdfCatalogObject(this, this.CrossTable.GetDocumentCatalog());
	    PdfObjects.Replace(this.CrossTable.GetDocumentCatalog(), loc1);
		this.CheckScripts(loc1);
        return loc1;
    }
    
    private void CheckScripts(PdfDictionary A_0) {
        PdfDictionary loc1 = null;
        PdfDictionary loc2 = null;
        // The entry may hold either a reference, which is resolved first, or a direct dictionary.
        // In both cases HasScript is set when the dictionary contains one of the checked keys; any
        // other kind of entry is ignored.
        if (A_0.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)))
        {
            if ((A_0.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)) is PdfReference))
            {
                var loc3 = (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)) as PdfReference);
                loc1 = (loc3.Resolve() as PdfDictionary);
                if (loc1 != null && loc1.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)))
                {
                    this.HasScript = true;
                    return;
                }
                if (loc1 != null && loc1.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)))
                {
                    this.HasScript = true;
                    return;
                }
            }
            else
            {
                if ((A_0.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)) is PdfDictionary))
                {
                    loc2 = (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)) as PdfDictionary);
                    if (loc2.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)))
                    {
                        this.HasScript = true;
                        return;
                    }
                    if (loc2.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1)))
                    {
                        this.HasScript = true;
                    }
                }
            }
        }
    }
    
    private void UpdateDocumentInformation() {
        LanvoDex.Xmp.XmpMetadata loc4 = null;
		PdfDictionary loc1 = null;
		// Takes the trailer entry and dereferences it through a new PdfReference. loc1 stays null
		// when the entry is missing or does not resolve to a dictionary, and in that case no
		// information object is built.
		var loc2 = this.CrossTable.GetTrailer().GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15));
		if (loc2 != null)
		{
		    var loc3 = new PdfReference(loc2);
		    loc1 = (PdfObjectHelper.Dereference(loc3) as PdfDictionary);
		}
		// Info strings are synced from XMP metadata only for encrypted documents that have
		// metadata. Each value is overwritten only when the XMP value is non-empty and differs:
		// XMP "A" against info "B" stores "A", while an empty XMP value leaves the info entry as
		// it was.
		if (loc1 != null && this.encrypted && this.Catalog.GetXmpMetadata() != null)
		{
		    loc4 = this.Catalog.GetXmpMetadata();
		    if (loc1.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) && loc4.PDFSchema != null)
		    {
		        if (loc4.PDFSchema.GetProducer() != string.Empty)
		        {
		            if (loc4.PDFSchema.GetProducer() != (loc1.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) as PdfStringObject).GetValue())
		            {
		                loc1.SetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15), new PdfStringObject(loc4.PDFSchema.GetProducer()));
		            }
		        }
		    }
		    if (loc1.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) && loc4.DublinCoreSchema.GetTitle().GetValues() != null)
		    {
		        if (loc4.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty)
		        {
		            if (loc4.DublinCoreSchema.GetTitle().GetValues()[0] != (loc1.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) as PdfStringObject).GetValue())
		            {
		                loc1.SetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15), new PdfStringObject(loc4.DublinCoreSchema.GetTitle().GetValues()[0]));
		            }
		        }
		    }
		    if (loc1.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) && loc4.DublinCoreSchema != null)
		    {
		        if (loc4.DublinCoreSchema.GetDescription().GetValue() != string.Empty)
		        {
		            if (loc4.DublinCoreSchema.GetDescription().GetValue() != (loc1.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) as PdfStringObject).GetValue())
		            {
		                loc1.SetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15), new PdfStringObject(loc4.DublinCoreSchema.GetDescription().GetValue()));
		            }
		        }
		    }
		    if (loc1.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) && loc4.BasicSchema != null)
		    {
		        if (loc4.BasicSchema.GetCreatorTool() != string.Empty)
		        {
		            if (loc4.BasicSchema.GetCreatorTool() != (loc1.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) as PdfStringObject).GetValue())
		            {
		                loc1.SetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15), new PdfStringObject(loc4.BasicSchema.GetCreatorTool()));
		            }
		        }
		    }
		    if (loc1.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) && loc4.BasicSchema != null)
		    {
		        var loc5 = loc4.BasicSchema.GetCreateDate();
		        // Dates are compared through ToString, and when they differ they are written back
		        // using the format string passed to ToString.
		        if (loc5.ToString() != string.Empty)
		        {
		            if (loc4.BasicSchema.GetCreateDate().ToString() != (loc1.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) as PdfStringObject).GetValue())
		            {
		                loc1.SetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15), new PdfStringObject(loc4.BasicSchema.GetCreateDate().ToString(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15))));
		            }
		        }
		    }
		    if (loc1.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) && loc4.BasicSchema != null)
		    {
		        var loc6 = loc4.BasicSchema.GetModifyDate();
		        if (loc6.ToString() != string.Empty)
		        {
		            if (loc4.BasicSchema.GetModifyDate().ToString() != (loc1.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15)) as PdfStringObject).GetValue())
		            {
		                loc1.SetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15), new PdfStringObject(loc4.BasicSchema.GetModifyDate().ToString(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15))));
		            }
		        }
		    }
		}
		if (loc1 != null)
		{
		    // The wrapper replaces the raw dictionary in the object registry, so saving writes the
		    // wrapper's element in its place.
		    this.documentInfo = new LanvoDex.PdfDocumentInformation(loc1, this.Catalog);
		    PdfObjects.Replace(loc1, ((IPdfWrapper)this.documentInfo).GetElement());
		}
    }
    
    private bool CheckEncryption() {
        var loc1 = false;
        var loc3 = this.CrossTable.GetTrailer();
        var loc6 = this.CrossTable.GetEncryptDictionary();
        IPdfPrimitive loc7 = null;
        // Defaults to true, so an encryption dictionary without the flag is still treated as
        // encrypted.
        bool loc8 = true;
        PdfStringObject loc10 = null;
        PdfEncryptor loc11 = null;
        if (loc6 != null)
        {
            if (loc6.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 12)))
            {
                loc8 = (loc6.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 12)) as PdfBooleanObject).GetValue();
            }
            if (loc8)
            {
                // An unset password is tried as the empty string.
                if (this.openPassword == null)
                {
                    this.openPassword = string.Empty;
                }
                loc7 = loc3.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 12));
                // Encrypted documents must carry this trailer array. Its first element is the
                // string that the encryptor uses to check the password.
                if (loc7 == null)
                {
                    throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 12));
                }
                loc10 = (loc7 as PdfArray).GetItem(0) as PdfStringObject;
                loc1 = true;
                loc11 = new PdfEncryptor();
                loc11.ReadFrom(loc6);
                // On a wrong password the document is closed and disposed before the exception
                // leaves the constructor.
                if (loc11.CheckPassword(this.openPassword, loc10) == false)
                {
                    this.Close(true);
                    throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 12));
                }
                else
                {
                    // On success the encryption dictionary is marked as not to be encrypted
                    // itself, and the same encryptor is installed in both the security settings
                    // and the cross table.
                    loc6.SetEncrypt(false);
                    var loc12 = new LanvoDex.Security.PdfSecurity();
                    loc12.Encryptor = loc11;
                    base.SetSecurity(loc12);
                    this.CrossTable.SetEncryptor(loc11);
                }
            }
        }
        return loc1;
    }
    
    private PdfDictionary GetFormDictionary() {
        var loc1 = this.Catalog;
        // Returns null when the catalog has no entry or the entry does not resolve to a
        // dictionary, which the Form getter treats as "no form".
        var loc2 = PdfObjectHelper.Dereference(loc1.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 5))) as PdfDictionary;
        return loc2;
    }
    
    private PdfDictionary GetAttachmentsDictionary() {
        var loc1 = this.Catalog;
        // Returns null under the same conditions, which leaves Attachments null until
        // CreateAttachments is called.
        var loc2 = PdfObjectHelper.Dereference(loc1.GetItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 11))) as PdfDictionary;
        return loc2;
    }
    
    private void WriteUpdate(PdfStreamWriter A_0) {
        A_0.SetDocument(this);
        // Page labels are rebuilt only after the PageNumber setter has run; the cross table is
        // written after that step so that the rebuilt labels go into the output.
        if (this.pageNumbersChanged == true)
        {
            this.UpdatePageLabels();
        }
        this.CrossTable.Write(A_0);
        // A new cross-reference writer is installed on the document after each write.
        var loc1 = new PdfCrossRefWriter(A_0);
        base.SetCrossRefWriter(loc1);
    }
    
    private void CopyOriginal(PdfStreamWriter A_0) {
        // The whole source stream is buffered in memory from position 0 and written to the output
        // writer, leaving the source positioned after the bytes it read.
        var loc1 = this.stream.Length;
        var loc2 = new byte[loc1];
        this.stream.Position = 0;
        this.stream.Read(loc2, 0, (int) loc1);
        A_0.Write(loc2);
    }
    
    /// <summary>
    /// Reads the whole stream from position 0 and scans backwards to the last non-zero byte. For
    /// example, the bytes [25, 45, 0, 0] keep 2 bytes. An all-zero or empty input leaves loc2 at -1
    /// and yields an empty stream. The copy is returned positioned at its end, and the input stream
    /// is disposed.
    /// </summary>
    private System.IO.Stream TrimTrailingZeros(System.IO.Stream A_0) {
        var loc1 = new byte[A_0.Length];
        A_0.Position = 0;
        A_0.Read(loc1, 0, loc1.Length);
        var loc2 = loc1.Length - 1;
        for (; loc2 >= 0;)
        {
            if (loc1[loc2] != 0)
            {
                break;
            }
            --loc2;
        }
        var loc3 = new byte[loc2 + 1];
        System.Array.Copy(loc1, loc3, loc2 + 1);
        var loc4 = new System.IO.MemoryStream();
        loc4.Write(loc3, 0, loc3.Length);
        A_0.Dispose();
        return loc4;
    }
}
