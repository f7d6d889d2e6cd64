/*
 * Loads an existing PDF from a file path, byte array or seekable stream, parses its
 * cross-reference data, unlocks encryption, builds the catalog and document information, then
 * reads the header version and tagged state. Form, bookmarks, attachments, document information
 * and conformance level are built on first access and cached in fields. Save either rewrites all
 * objects through a new ObjectParser built from the current one, or copies the original bytes and
 * writes the changes after them. SaveToSource writes back into the source stream and, when a path
 * was given, into that file; Dispose closes the source stream only when this object opened it.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;


internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Read by CheckEncryption during Load; only the stream-and-password constructor sets it, and
    /// the path and byte-array password overloads chain to that constructor.
    /// </summary>
    private string userPassword;

    /// <summary>
    /// Stream the document was parsed from; CopySource and SaveToSource read and write it after
    /// loading, so it must stay open until Dispose.
    /// </summary>
    private Stream sourceStream;

    /// <summary>
    /// Result of CheckEncryption; Save compares it with Security.Enabled to decide whether an
    /// incremental save is still possible.
    /// </summary>
    private bool isEncrypted;

    private PdfFormWidget form;

    private PdfBookmarkCollection bookmarks;

    /// <summary>
    /// Set only by the path and byte-array constructors, after the chained constructor has finished
    /// loading; Dispose closes sourceStream only when it is true.
    /// </summary>
    private bool ownsStream;

    private bool disposed;

    private PdfDocumentInformation documentInformation;

    /// <summary>
    /// SaveToSource saves into this buffer before it rewrites the source stream.
    /// </summary>
    private MemoryStream sourceCopy = new MemoryStream();

    private PdfColorSpace colorSpace;

    private PdfAttachmentCollection attachments;

    /// <summary>
    /// Set by the password constructors after loading; decryption itself uses userPassword.
    /// </summary>
    private string password;

    private PdfPageNumber pageNumber;

    private PdfPageNumberCollection pageNumbers;

    /// <summary>
    /// Set by the PageNumber setter; WriteDocument rebuilds the page-number array only when it is
    /// true.
    /// </summary>
    private bool pageNumbersChanged;

    /// <summary>
    /// Set by DetectForm while loading when the catalog's AcroForm dictionary passes its key test.
    /// </summary>
    private bool allowClose;

    /// <summary>
    /// Set only by the path constructors; SaveToSource copies the saved bytes into this file when
    /// it is present.
    /// </summary>
    private string filePath;

    /// <summary>
    /// None means not yet detected, so the ConformanceLevel getter scans the metadata again on
    /// every call until a level is found.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;

    internal bool AllowClose
    {
        get
        {
            return allowClose;
        }
        set
        {
            allowClose = value;
        }
    }

    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        // Values accumulate in order; UpdatePageNumbers pairs the z-th queued entry with the z-th
        // kid of the root page tree.
        set
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }

            pageNumbersChanged = true;
            pageNumbers.Add(value);
        }
    }

    internal string Password
    {
        get
        {
            return password;
        }
        set
        {
            password = value;
        }
    }

    /// <summary>
    /// Returns the cached collection, or builds one from GetAttachmentsDictionary and registers it
    /// with the catalog; when that lookup gives null the result stays null and the next call tries
    /// again.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments != null)
            {
                return attachments;
            }

            DictionaryObject b = GetAttachmentsDictionary();
            if (b != null)
            {
                attachments = new PdfAttachmentCollection(b, CrossTable);
                Catalog.ᜀ(attachments);
            }

            return attachments;
        }
    }

    /// <summary>
    /// Only RGB, GrayScale and CMYK are kept; any other value, whether being set or already stored,
    /// reads back as RGB.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK)
            {
                return colorSpace;
            }

            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
            {
                colorSpace = value;
            }
            else
            {
                colorSpace = PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// Built once from GetFormDictionary and registered with the catalog. Unless PdfPageBase.iy is
    /// set, every page of the document returned by the form's CrossTable that is a PdfPageWidget
    /// then has ᜎ called on it. With no dictionary the result is null and later reads retry.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (form == null)
            {
                DictionaryObject b = GetFormDictionary();
                if (b != null)
                {
                    form = new PdfFormWidget(b, CrossTable);
                    Catalog.ᜀ(form);
                    if (!PdfPageBase.iy)
                    {
                        for (int i = 0; i < (form.CrossTable.ᜌ() as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((form.CrossTable.ᜌ() as PdfFileDocument).Pages[i] is PdfPageWidget)
                            {
                                ((form.CrossTable.ᜌ() as PdfFileDocument).Pages[i] as PdfPageWidget).ᜎ();
                            }
                        }
                    }
                }
            }

            return form;
        }
    }

    /// <summary>
    /// With an Outlines entry, the resolved dictionary becomes the collection and ᜇ is called on
    /// it; otherwise CreateBookmarks runs, so merely reading this property adds an outline entry to
    /// a catalog that had none.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                if (Catalog.ᜆ("Outlines"))
                {
                    DictionaryObject b = ObjectParser.ᜂ(Catalog.ᜈ("Outlines")) as DictionaryObject;
                    bookmarks = new PdfBookmarkCollection(b, CrossTable);
                    bookmarks.ᜇ();
                }
                else
                {
                    bookmarks = CreateBookmarks();
                }
            }

            return bookmarks;
        }
    }

    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // A cached level other than None is returned without scanning.
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }

            // The first pass runs only when Metadata is an array; entries that are not
            // dictionaries are skipped, and the first match sets Pdf_A1B or Pdf_X1A2001 and ends
            // the loop.
            PdfArray metadata = Catalog.ᜈ("Metadata") as PdfArray;
            if (metadata != null)
            {
                for (int i = 0; i < metadata.ᜈ(); i++)
                {
                    DictionaryObject entry = metadata.ᜂ(i) as DictionaryObject;
                    if (entry == null)
                    {
                        continue;
                    }

                    NamedValue name = entry.ᜈ(PdfNamedAction.b("", 2)) as NamedValue;
                    if (name.ᜅ() == PdfNamedAction.b("", 2))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (name.ᜅ() == PdfNamedAction.b("", 2) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 2)))
                    {
                        PdfStringObject value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 2)) as PdfStringObject;
                        if (value.ᜋ() == PdfNamedAction.b("", 2))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // The XMP pass runs when there was no metadata array or the first pass gave Pdf_A1B.
            // It looks at the grandchildren of the xmpmeta element and accepts the first whose Typ
            // and Subtype match, either as attributes or as child elements.
            if (metadata == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string partName = "Typ";
                string conformanceName = "Subtype";
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        XmlAttribute part = child.Attributes[partName];
                        XmlAttribute conformance = child.Attributes[conformanceName];
                        if (part != null && conformance != null && part.Value == "uuid:" && conformance.Value == "Resource")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }

                        if (child.InnerXml.Contains("pdf") && child[partName].InnerText == "XMP" && child[conformanceName].InnerText == "Metadata")
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }

                // Finding nothing resets the level to None, which also discards a Pdf_A1B from the
                // first pass and makes the next call scan again.
                if (!found)
                {
                    conformanceLevel = PdfConformanceLevel.None;
                }
            }

            return conformanceLevel;
        }
    }

    /// <summary>
    /// The chained stream constructor trims the data into a MemoryStream and disposes the
    /// FileStream, so the file on disk changes only when SaveToSource copies the result back
    /// through filePath.
    /// </summary>
    public PdfFileDocument(string filename) : this(OpenFile(filename))
    {
        ownsStream = true;
        filePath = filename;
    }

    /// <summary>
    /// This overload chains to the stream-and-password constructor, which skips trimming, so here
    /// the FileStream itself stays the source stream.
    /// </summary>
    public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
    {
        ownsStream = true;
        Password = password;
        filePath = filename;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream and then copied again by TrimTrailingZeros in the
    /// chained constructor.
    /// </summary>
    public PdfFileDocument(byte[] bytes) : this(FromBytes(bytes))
    {
        ownsStream = true;
    }

    public PdfFileDocument(byte[] bytes, string password) : this(FromBytes(bytes), password)
    {
        Password = password;
        ownsStream = true;
    }

    /// <summary>
    /// Trailing zero bytes are cut off before parsing; the caller's stream is disposed and replaced
    /// by an in-memory copy, so the caller cannot use it afterwards.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException("inputStream");
        }

        Stream a = TrimTrailingZeros(stream);
        Load(a);
    }

    /// <summary>
    /// Unlike the one-argument overload, the stream is parsed as given without trimming and stays
    /// the source stream. The password must be non-null and is stored before Load so
    /// CheckEncryption can use it.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException("inputStream");
        }

        if (password == null)
        {
            throw new System.ArgumentNullException("inputStream");
        }
        else
        {
            userPassword = password;
        }

        Load(stream);
    }

    /// <summary>
    /// Runs only if Dispose was never called, since Dispose suppresses finalization.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Read-only files are opened for reading only. Other files are opened read-write with shared
    /// reading so SaveToSource can write to them, falling back to read-only access when that open
    /// throws an IOException.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        if (path == null)
        {
            throw new System.ArgumentNullException("path");
        }

        if (!File.Exists(path))
        {
            throw new ArgumentException("error3", "error3");
        }

        FileInfo a = new FileInfo(path);
        bool b = (a.Attributes & FileAttributes.ReadOnly) != 0;
        if (b)
        {
            return a.OpenRead();
        }

        FileStream c;
        try
        {
            c = a.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            c = a.OpenRead();
        }

        return c;
    }

    /// <summary>
    /// MemoryStream wraps the given array without copying it, so the caller's array is the initial
    /// backing store.
    /// </summary>
    private static Stream FromBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new System.ArgumentNullException(nameof(bytes));
        }
        else
        {
            MemoryStream a = new MemoryStream(bytes);
            return a;
        }
    }

    /// <summary>
    /// Saves once into sourceCopy, then rewrites sourceStream. With IncrementalUpdate, writer.ᜅ()
    /// is passed to writer.ᜁ before WriteDocument; otherwise 0 is passed and a full Save runs into
    /// the same stream.
    /// </summary>
    public void SaveToSource()
    {
        Save((Stream)sourceCopy);
        // The check follows the first Save, so the save into sourceCopy happens even when the
        // method then throws for a read-only stream.
        if (sourceStream.CanWrite == false)
        {
            throw new PdfException("You can not save the pdf because of the source is read-only stream.");
        }

        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                Save(sourceStream);
            }

            // When the document came from a path, the whole source stream is copied over the file
            // from its start; FileMode.Open requires the file to exist.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    // The length is cast to int, so this copy handles sources only up to
                    // int.MaxValue bytes.
                    int length = (int)sourceStream.Length;
                    sourceStream.Position = 0;
                    byte[] h = new byte[length];
                    sourceStream.Read(h, 0, length);
                    file.Write(h, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Tests only the cached field, so on a file whose form was never read through Form, a new form
    /// replaces the catalog's AcroForm entry by indirect reference.
    /// </summary>
    public void CreateForm()
    {
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.ᜁ("AcroForm", new PdfIndirectRef((IPdfElement)form));
            Catalog.ᜀ(form);
        }
    }

    /// <summary>
    /// Always replaces any cached collection, calls Catalog.ᜇ, then hands the new collection to the
    /// object returned by Catalog.ᜁ().
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Links a new empty collection into the catalog under Outlines by indirect reference,
    /// replacing any existing entry; the Bookmarks getter uses this when Outlines is missing.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ("Outlines", new PdfIndirectRef((IPdfElement)bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter b = new PdfWriter(stream))
        {
            this.ᜢ();
            // A full rewrite is needed when encryption was added or removed, when an encrypted
            // file's encryptor reports bur(), or when incremental update is off, as it is for PDF
            // 1.2 files. CrossTable is swapped for a new parser only while WriteDocument runs and
            // is restored in finally even if writing throws.
            if (Security.Enabled != isEncrypted || (isEncrypted && Security.Encryptor.bur()) || !FileStructure.IncrementalUpdate)
            {
                ObjectParser c = CrossTable;
                base.ᜀ(new ObjectParser(c.ᜈ(), c.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(b);
                }
                finally
                {
                    base.ᜀ(c);
                }
            }
            else
            {
                // Incremental branch: the original bytes go first and the document's objects are
                // written after them.
                CopySource(b);
                WriteDocument(b);
            }
        }
    }

    /// <summary>
    /// An empty list leaves the document untouched; otherwise a form is created if none exists and
    /// each field is added with the given page, in list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                CreateForm();
            }

            for (int i = 0; i < fields.Count; i++)
            {
                PdfField b = fields[i];
                Form.Fields.ᜀ(b, page);
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
    {
        PdfPageBase b = Pages.ᜀ(document, page, arrays);
        return b;
    }

    /// <summary>
    /// Resolves the trailer's Info entry, falling back to the base class's information object when
    /// it is not a dictionary. Load usually sets the field earlier through SyncDocumentInformation.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                DictionaryObject e = CrossTable.ᜊ();
                DictionaryObject b = ObjectParser.ᜂ(e.ᜈ("Info")) as DictionaryObject;
                if (b == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(b, Catalog);
                }
            }

            return documentInformation;
        }
    }

    /// <summary>
    /// Unlike Form, this creates a form first when none exists, so callers get a form instead of
    /// null.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget a = Form as PdfFormWidget;
        if (a == null)
        {
            CreateForm();
        }

        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// The disposed flag makes later calls and the finalizer no-ops; the disposing argument is not
    /// consulted, so finalization also closes an owned stream.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed == true)
        {
            return;
        }

        disposed = true;

        if (ownsStream)
        {
            sourceStream.Close();
        }

        // Fields are nulled after closing, so later members that read them find null.
        sourceStream = null;

        form = null;

        MPages = null;

        bookmarks = null;
    }

    /// <summary>
    /// When CheckEncryption calls this for a wrong password during Load, ownsStream is still false,
    /// so the source stream stays open.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    /// <summary>
    /// Shallow copy: the clone shares the source stream, cross table, catalog and cached
    /// collections, so disposing one closes a stream the other still uses when ownsStream is set.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// For each kid of the root page tree, appends the running page index and then the element of
    /// the matching queued PdfPageNumber, using a default one when the entry is null, and adds that
    /// kid's Kids count to the index. Example: kids holding 3 and 2 pages give 0, label, 3, label.
    /// </summary>
    internal void UpdatePageNumbers()
    {
        // The number array goes into the dictionary found under Pages, or into a new dictionary
        // added to the catalog when there is none.
        DictionaryObject b = Catalog.ᜈ("Pages") as DictionaryObject;
        if (b == null)
        {
            b = new DictionaryObject();
            Catalog.ᜀ(PdfNamedAction.b("", 13), b);
        }

        PdfArray numbers = new PdfArray();
        b.ᜀ(PdfNamedAction.b("", 13), numbers);
        IPdfObject pagesObject = Catalog.ᜈ("Pages");
        DictionaryObject pages = CrossTable.ᜄ(pagesObject) as DictionaryObject;
        PdfArray kids = pages.ᜈ("Kids") as PdfArray;
        int pageIndex = 0;
        int z = 0;
        while (z < kids.ᜈ())
        {
            PdfPageNumber k = pageNumbers[z];
            if (k == null)
            {
                k = new PdfPageNumber();
            }

            numbers.ᜃ(new PdfNumber(pageIndex));
            PdfIndirectRef kidReference = kids.ᜂ(z) as PdfIndirectRef;
            // Each kid is expected to resolve to a dictionary with its own Kids array.
            DictionaryObject h = CrossTable.ᜄ(kidReference) as DictionaryObject;
            PdfArray childKids = h.ᜈ("Kids") as PdfArray;
            pageIndex += childKids.ᜈ();
            numbers.ᜃ(((IPdfElement)k).ᜀ());
            z++;
        }
    }

    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }

    /// <summary>
    /// Parsing and later saves reposition the stream, so it must be readable and seekable.
    /// </summary>
    private void Load(Stream stream)
    {
        if (stream.CanRead == false)
        {
            throw new System.ArgumentException("error4", "error4");
        }

        if (stream.CanSeek == false)
        {
            throw new System.ArgumentException("error4", "error4");
        }

        // Order matters: the parser must be installed before CheckEncryption reads the trailer,
        // and CheckEncryption gives the encryptor to the parser before CreateCatalog reads
        // anything. SyncDocumentInformation needs both the catalog and isEncrypted, and
        // ReadVersion may turn off incremental update, which Save checks.
        sourceStream = stream;
        base.ᜀ(new CrossRefStore());
        m_sections = new PdfSectionCollection(this);
        ObjectParser b = new ObjectParser(stream);
        b.ᜂ(this);
        base.ᜀ(b);
        isEncrypted = CheckEncryption();
        base.ᜀ(CreateCatalog());
        SyncDocumentInformation();
        ReadVersion();
        ReadTaggedState();
    }

    /// <summary>
    /// Reads the same dictionary that CreateCatalog wraps; TaggedPdf changes only when its
    /// Extensions dictionary has a Kids entry.
    /// </summary>
    private void ReadTaggedState()
    {
        DictionaryObject a = CrossTable.ᜉ().ᜈ("Extensions") as DictionaryObject;
        if (a != null && a.ᜆ("Kids"))
        {
            PdfBooleanObject b = a.ᜈ("ExtensionLevel") as PdfBooleanObject;
            FileStructure.TaggedPdf = b.ᜃ();
        }
    }

    /// <summary>
    /// After ᜀ(0L), two reads are taken from the header reader; the first must start with the
    /// expected prefix and the second is matched against the version strings.
    /// </summary>
    private void ReadVersion()
    {
        HeaderReader a = new HeaderReader(sourceStream);
        a.ᜀ(0L);
        string b = a.ᜂ();
        if (!b.StartsWith(PdfNamedAction.b("", 19)))
        {
            return;
        }

        b = a.ᜂ();
        if (b == null)
        {
            return;
        }

        // Unlisted versions leave FileStructure.Version unchanged; only 1.2 also turns off
        // incremental update, forcing full rewrites in Save.
        switch (b)
        {
            case "%PDF-1.4":
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case "%PDF-1.0":
                FileStructure.Version = PdfVersion.Version1_0;
                break;
            case "%PDF-1.1":
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case "%PDF-1.2":
                FileStructure.Version = PdfVersion.Version1_2;
                FileStructure.IncrementalUpdate = false;
                break;
            case "%PDF-1.3":
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case "%PDF-1.5":
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case "%PDF-1.6":
                FileStructure.Version = PdfVersion.Version1_6;
                break;
        }
    }

    /// <summary>
    /// Wraps the cross table's catalog dictionary, records the pair with PdfObjects.ᜀ and checks it
    /// for a form before Load installs it as the catalog.
    /// </summary>
    private ObjectRegistry CreateCatalog()
    {
        ObjectRegistry a = new ObjectRegistry(this, CrossTable.ᜉ());
        PdfObjects.ᜀ(CrossTable.ᜉ(), a);
        DetectForm(a);
        return a;
    }

    /// <summary>
    /// AcroForm may be stored by reference or inline, and both branches apply the same key test; a
    /// reference that does not resolve to a dictionary, or a missing entry, leaves AllowClose
    /// unchanged.
    /// </summary>
    private void DetectForm(DictionaryObject catalog)
    {
        if (!catalog.ᜆ("AcroForm"))
        {
            return;
        }

        if (catalog.ᜈ("AcroForm") is PdfIndirectRef)
        {
            PdfIndirectRef b = catalog.ᜈ("AcroForm") as PdfIndirectRef;
            DictionaryObject c = b.ᜅ() as DictionaryObject;
            if (c != null && (c.ᜆ(PdfNamedAction.b("", 15)) || c.ᜆ(PdfNamedAction.b("", 15))))
            {
                AllowClose = true;
            }
        }
        else if (catalog.ᜈ("AcroForm") is DictionaryObject)
        {
            DictionaryObject e = catalog.ᜈ("AcroForm") as DictionaryObject;
            if (e.ᜆ(PdfNamedAction.b("", 15)) || e.ᜆ(PdfNamedAction.b("", 15)))
            {
                AllowClose = true;
            }
        }
    }

    /// <summary>
    /// Only for an encrypted file with XMP metadata is each existing Info entry overwritten with
    /// the matching XMP value when that value is non-empty and differs; entries missing from Info
    /// are never added.
    /// </summary>
    private void SyncDocumentInformation()
    {
        DictionaryObject info = null;
        IPdfObject infoObject = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 15));
        if (infoObject != null)
        {
            PdfIndirectRef reference = new PdfIndirectRef(infoObject);
            info = ObjectParser.ᜂ(reference) as DictionaryObject;
        }

        if (info != null && isEncrypted && Catalog.ᜉ() != null)
        {
            XmpMetadata metadata = Catalog.ᜉ();

            if (info.ᜆ(PdfNamedAction.b("", 15)) && metadata.PDFSchema != null && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfStringObject).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfStringObject(metadata.PDFSchema.ᜅ()));
            }

            // This check reads element 0 of the Dublin Core list, so it expects at least one
            // entry.
            if (info.ᜆ(PdfNamedAction.b("", 15)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfStringObject).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfStringObject(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (info.ᜆ(PdfNamedAction.b("", 15)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfStringObject).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfStringObject(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (info.ᜆ(PdfNamedAction.b("", 15)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfStringObject).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfStringObject(metadata.BasicSchema.ᜌ()));
            }

            // The value is compared in its plain ToString() form but stored through ToString with
            // a format argument, so the stored text may differ from the compared one.
            if (info.ᜆ(PdfNamedAction.b("", 15)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfStringObject).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfStringObject(metadata.BasicSchema.ᜅ().ToString(PdfNamedAction.b("", 15))));
            }

            if (info.ᜆ(PdfNamedAction.b("", 15)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfStringObject).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfStringObject(metadata.BasicSchema.ᜋ().ToString(PdfNamedAction.b("", 15))));
            }
        }

        // When an Info dictionary was found it becomes documentInformation, replacing any earlier
        // value.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ(info, ((IPdfElement)documentInformation).ᜀ());
        }
    }

    /// <summary>
    /// The dictionary from CrossTable.ᜇ() counts only when its flag entry is absent or true. A null
    /// password becomes an empty string, and a missing trailer entry throws before any decryption
    /// attempt.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        DictionaryObject trailer = CrossTable.ᜊ();
        DictionaryObject encryptDictionary = CrossTable.ᜇ();
        bool enabled = true;
        if (encryptDictionary != null && encryptDictionary.ᜆ(PdfNamedAction.b("", 4)))
        {
            enabled = (encryptDictionary.ᜈ(PdfNamedAction.b("", 4)) as PdfBooleanObject).ᜃ();
        }

        if (encryptDictionary != null && enabled)
        {
            if (userPassword == null)
            {
                userPassword = string.Empty;
            }

            IPdfObject idObject = trailer.ᜈ(PdfNamedAction.b("", 4));
            if (idObject == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 4));
            }

            PdfArray id = idObject as PdfArray;
            PdfStringObject firstId = id.ᜂ(0) as PdfStringObject;
            encrypted = true;
            StandardEncryptor encryptor = new StandardEncryptor();
            encryptor.ᜁ(encryptDictionary);
            // A rejected password closes the document and throws PdfDocumentException, so the
            // constructor fails.
            if (!encryptor.ᜀ(userPassword, firstId))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 4));
            }

            // On success the encryptor is stored in a new PdfSecurity and handed to the cross
            // table for later reads.
            encryptDictionary.ᜃ(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.ᜀ(security);
            CrossTable.ᜀ(encryptor);
        }

        return encrypted;
    }

    /// <summary>
    /// Returns the resolved catalog entry only when it is a dictionary, otherwise null, which keeps
    /// the Form getter null.
    /// </summary>
    private DictionaryObject GetFormDictionary()
    {
        ObjectRegistry a = Catalog;
        return ObjectParser.ᜂ(a.ᜈ("Encryption")) as DictionaryObject;
    }

    /// <summary>
    /// Same lookup pattern as GetFormDictionary; null here leaves Attachments null.
    /// </summary>
    private DictionaryObject GetAttachmentsDictionary()
    {
        ObjectRegistry a = Catalog;
        return ObjectParser.ᜂ(a.ᜈ("Encrypt")) as DictionaryObject;
    }

    /// <summary>
    /// Registers this document with the writer, rebuilds page numbers only after PageNumber was
    /// set, passes the writer to CrossTable.ᜅ, then installs a new SaveHandler for it.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);
        if (pageNumbersChanged)
        {
            UpdatePageNumbers();
        }

        CrossTable.ᜅ(writer);
        SaveHandler a = new SaveHandler(writer);
        base.ᜀ(a);
    }

    /// <summary>
    /// Buffers the entire source in memory from position 0 so Save's incremental branch can write
    /// changes after the unchanged original.
    /// </summary>
    private void CopySource(PdfWriter writer)
    {
        long b = sourceStream.Length;
        byte[] c = new byte[b];
        sourceStream.Position = 0;
        sourceStream.Read(c, 0, (int)b);
        writer.ᜀ(c);
    }

    /// <summary>
    /// Reads the whole stream, walks back from the last byte past zero bytes and copies the rest
    /// into a new MemoryStream; for bytes 7 8 0 0 the result holds 2 bytes. The input is disposed
    /// and the returned stream's position is left at its end.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] b = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(b, 0, b.Length);
        int e = b.Length - 1;
        while (b[e] == 0)
        {
            e--;
        }

        byte[] g = new byte[e + 1];
        Array.Copy(b, g, e + 1);
        MemoryStream s = new MemoryStream();
        s.Write(g, 0, g.Length);
        stream.Dispose();
        return s;
    }
}
