/*
 * Loads an existing PDF from a path, a byte array or a stream, and exposes lazily built wrappers
 * over its catalog for attachments, form, bookmarks, document information and conformance level,
 * each cached in a field on first read. Load runs the setup in a fixed order: stream and object
 * resolver first, then the encryption check, the catalog, the document information, the header
 * version and the mark info. Save either writes a full copy through a temporary resolver or copies
 * the original bytes and appends new content, depending on the security state and the
 * incremental-update flag. SaveToFile writes back into the loaded stream and, when a path was
 * given, into that file. Dispose and the finalizer share ReleaseResources, which does its work
 * once and closes the loaded stream only when the document was built from a path or a byte array.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Bookmarks;
using LanvoDex.Attachments;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Fields;
using LanvoDex.Xmp;
using LanvoDex.Graphics;
using LanvoDex.Actions;

internal partial class PdfFileDocument : LanvoDex.PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Backed by anv, which CheckPermissions sets to true when the catalog's Perms entry holds
    /// DocMDP or SigQ; it is separate from the anm guard that ReleaseResources uses.
    /// </summary>
    internal bool IsDisposed
    {
        get { return anv; }
        set { anv = value; }
    }
    /// <summary>
    /// The getter returns ans, while the setter leaves ans alone and appends the value to the ant
    /// collection instead.
    /// </summary>
    public override PdfPageNumber CurrentPageNumber
    {
        get { return ans; }
        set
        {
            if (ant == null) { ant = new PdfPageNumberCollection(); }
            // Marks the page numbers as changed so that WriteDocument calls RebuildPageTree on the
            // next save.
            anu = true;
            ant.Add(value);
        }
    }
    internal string DocumentTitle
    {
        get { return anr; }
        set { anr = value; }
    }
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            // When the catalog has no attachment dictionary, anq stays null, so every later read
            // tries again; CreateAttachmentCollection is the way to get an empty collection.
            if (anq == null)
            {
                PdfDictionary dictionary = ReadAttachmentDictionary();
                if (dictionary != null)
                {
                    anq = new PdfAttachmentCollection(dictionary, CrossTable);
                    Catalog.ᜀ(anq);
                }
            }
            return anq;
        }
    }
    public override PdfColorSpace ColorSpace
    {
        get
        {
            // The getter normalizes as well, so whatever anp holds is reported as GrayScale, CMYK
            // or RGB, and any other stored value reads back as RGB.
            if (anp != PdfColorSpace.GrayScale && anp != PdfColorSpace.CMYK) { return PdfColorSpace.RGB; }
            return anp;
        }
        set
        {
            // Any value other than GrayScale or CMYK is stored as RGB, so the field only ever
            // receives one of those three values through this setter.
            if (value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK) { value = PdfColorSpace.RGB; }
            anp = value;
        }
    }
    public override PdfForm InteractiveForm
    {
        get
        {
            if (anj == null)
            {
                PdfDictionary dictionary = ReadFormDictionary();
                if (dictionary != null)
                {
                    anj = new LanvoDex.Widget.PdfFormWidget(dictionary, CrossTable);
                    Catalog.ᜀ(anj);
                    // The loop over pages runs only while PdfPageBase.iy is false, and it calls ᜎ
                    // on each page of the owning document that is a PdfPageWidget, once, when the
                    // form is first created.
                    if (!PdfPageBase.iy)
                    {
                        for (int i = 0; i < (anj.CrossTable.ᜌ() as PdfFileDocument).Pages.Count; i++)
                        {
                            if ((anj.CrossTable.ᜌ() as PdfFileDocument).Pages[i] is PdfPageWidget)
                            {
                                ((PdfPageWidget)(anj.CrossTable.ᜌ() as PdfFileDocument).Pages[i]).ᜎ();
                            }
                        }
                    }
                }
            }
            return anj;
        }
    }
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (ank == null)
            {
                // Without an Outlines entry, CreateBookmarkCollection is used, which also writes a
                // new Outlines reference into the catalog, so merely reading Bookmarks can change
                // the saved file.
                if (Catalog.ᜆ("Outlines"))
                {
                    PdfDictionary dictionary = PdfObjectResolver.ᜂ(Catalog.ᜈ("Outlines")) as PdfDictionary;
                    ank = new PdfBookmarkCollection(dictionary, CrossTable);
                    ank.ᜇ();
                }
                else ank = CreateBookmarkCollection();
            }
            return ank;
        }
    }
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            // Only a level other than None is cached; a None result is computed again on every
            // read.
            if (anx != PdfConformanceLevel.None) { return anx; }
            PdfArray intents = Catalog.ᜈ("Metadata") as PdfArray;
            if (intents != null)
            {
                for (int i = 0; i < intents.ᜈ(); i++)
                {
                    PdfDictionary intent = intents.ᜂ(i) as PdfDictionary;
                    if (intent == null) { continue; }
                    PdfName type = intent.ᜈ("Type") as PdfName;
                    if (type.ᜅ() == "Metadata")
                    {
                        anx = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (type.ᜅ() == "Metadata" && DocumentInformation.Dictionary.ᜆ("Subtype"))
                    {
                        PdfString subtype = DocumentInformation.Dictionary.ᜈ("Subtype") as PdfString;
                        if (subtype.ᜋ() == "XML")
                        {
                            anx = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP scan runs when the catalog entry is not an array, or when the array pass
            // already chose Pdf_A1B, and it decides the final value in that case.
            if (intents == null || anx == PdfConformanceLevel.Pdf_A1B)
            {
                string aboutName = "rdf:about";
                string idNamespaceName = "xmlns:pdfaid";
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool found = false;
                // Looks two levels deep below the xmpmeta element and matches either by the about
                // and pdfaid namespace attributes or by the element text; the first match stops
                // both loops through the found flag.
                foreach (XmlNode node in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        XmlAttribute about = child.Attributes[aboutName];
                        XmlAttribute idNamespace = child.Attributes[idNamespaceName];
                        if (about != null && idNamespace != null
                            && about.Value == PdfNamedAction.b("", 2)
                            && idNamespace.Value == "http://www.aiim.org/pdfa/ns/id/")
                        {
                            anx = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                        if (child.InnerXml.Contains("http://www.aiim.org/pdfa/ns/id/")
                            && child[aboutName].InnerText == PdfNamedAction.b("", 2)
                            && child[idNamespaceName].InnerText == PdfNamedAction.b("", 2))
                        {
                            anx = PdfConformanceLevel.Pdf_A1B;
                            found = true;
                            break;
                        }
                    }
                    if (found) { break; }
                }
                // With no XMP match the level is reset to None, which also overrides a Pdf_A1B
                // chosen by the array pass above.
                if (!found)
                {
                    anx = PdfConformanceLevel.None;
                }
            }
            return anx;
        }
    }
    /// <summary>
    /// The path constructors set anl so that ReleaseResources closes the loaded stream, and keep
    /// the path in anw for SaveToFile.
    /// </summary>
    public PdfFileDocument(string path) : this(OpenFile(path)) { anl = true; anw = path; }
    public PdfFileDocument(string path, string password) : this(OpenFile(path), password) { anl = true; DocumentTitle = password; anw = path; }
    public PdfFileDocument(byte[] data) : this(CreateStream(data)) { anl = true; }
    public PdfFileDocument(byte[] data, string password) : this(CreateStream(data), password) { DocumentTitle = password; anl = true; }
    /// <summary>
    /// The whole input is copied into a new MemoryStream without its trailing zero bytes, and the
    /// caller's stream is disposed. Because the path constructor without a password chains here,
    /// its file handle is released right away and anh is the in-memory copy.
    /// </summary>
    public PdfFileDocument(Stream stream)
    {
        // ano is the scratch stream that SaveToFile saves a full copy into before writing.
        ano = new MemoryStream();
        if (stream == null) { throw new ArgumentNullException("stream"); }
        Stream trimmed = TrimTrailingZeros(stream);
        Load(trimmed);
    }
    /// <summary>
    /// Unlike the other stream constructor, this one keeps the caller's stream as anh without
    /// copying or trimming it. The password must be stored in ang before Load, because
    /// CheckEncryption reads it during Load.
    /// </summary>
    public PdfFileDocument(Stream stream, string password)
    {
        ano = new MemoryStream();
        if (stream == null) { throw new ArgumentNullException("stream"); }
        if (password == null) { throw new ArgumentNullException("stream"); }
        ang = password;
        Load(stream);
    }
    /// <summary>
    /// The finalizer shares the once-only guard in ReleaseResources, so it does nothing after an
    /// explicit Dispose.
    /// </summary>
    ~PdfFileDocument()
    {
        ReleaseResources(false);
    }
    /// <summary>
    /// A writable file is opened for read/write while others may still read it; if that open throws
    /// an IOException, for example because the file is locked, it falls back to a read-only stream.
    /// File.Exists returns false for a null path, so null reaches the ArgumentNullException and a
    /// missing file reaches the ArgumentException.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        Stream stream;
        if (File.Exists(path))
        {
            FileInfo info;
            bool readOnly;
            info = new FileInfo(path);
            readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
            if (!readOnly)
            {
                try
                {
                    stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    stream = info.OpenRead();
                }
                return stream;
            }
            return info.OpenRead();
        }
        else if (path == null)
        {
            throw new ArgumentNullException("path");
        }
        throw new ArgumentException(PdfNamedAction.b("", 4), "path");
    }
    private static Stream CreateStream(byte[] data)
    {
        if (data == null) { throw new ArgumentNullException("content"); }
        // The MemoryStream wraps the given array without copying it; the Stream constructor then
        // copies it while trimming.
        MemoryStream stream = new MemoryStream(data);
        return stream;
    }
    public void SaveToFile()
    {
        Save(ano);
        // A read-only file opened through OpenFile gives a stream that cannot write, so saving
        // back into it is rejected here.
        if (!anh.CanWrite)
        {
            throw new PdfException("The file is read-only.");
        }
        PdfWriter writer = new PdfWriter(anh);
        try
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else
            {
                // Without incremental update, the whole document is saved again into anh instead
                // of appending to it.
                writer.ᜁ(0L);
                Save(anh);
            }
            // When the document came from a path, the full content of anh is written over the file
            // from its start.
            if (!String.IsNullOrEmpty(anw))
            {
                FileStream file = new FileStream(anw, FileMode.Open, FileAccess.Write);
                try
                {
                    // The whole stream is buffered in one array, so its length must fit in an int.
                    int length = (int)anh.Length;
                    anh.Position = 0;
                    byte[] buffer = new byte[length];
                    anh.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
                finally
                {
                    if (file != null) { ((IDisposable)file).Dispose(); }
                }
            }
        }
        finally
        {
            if (writer != null) ((IDisposable)writer).Dispose();
        }
    }
    public void EnsureFormWidget()
    {
        // Does nothing when a form already exists; otherwise it creates an empty form and stores a
        // reference to it under AcroForm in the catalog.
        if (anj == null)
        {
            anj = new PdfFormWidget(CrossTable);
            Catalog.ᜁ("AcroForm", new PdfReference((PdfWrapper)anj));
            Catalog.ᜀ(anj);
        }
    }
    public PdfAttachmentCollection CreateAttachmentCollection()
    {
        // Replaces any cached attachment collection without checking for an existing one.
        anq = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(anq);
        return anq;
    }
    public PdfBookmarkCollection CreateBookmarkCollection()
    {
        // Overwrites any existing Outlines entry in the catalog with the new, empty collection.
        ank = new PdfBookmarkCollection();
        Catalog.ᜁ("Outlines", new PdfReference((PdfWrapper)ank));
        return ank;
    }
    public override void Save(Stream stream)
    {
        PdfObjectResolver crossTable = null;
        PdfWriter writer = new PdfWriter(stream);
        try
        {
            ᜢ();
            // A full rewrite happens when the security setting differs from the state found at
            // load (for example, a file loaded unencrypted with Security.Enabled turned on
            // afterwards), when an encrypted file's Encryptor.bue() is true, or when incremental
            // update is off.
            if (Security.Enabled != ani || (ani && Security.Encryptor.bue()) || !FileStructure.IncrementalUpdate)
            {
                crossTable = CrossTable;
                // The write goes through a fresh resolver built from the current one; the finally
                // block puts the loaded resolver back even if writing throws.
                base.ᜀ(new PdfObjectResolver(crossTable.ᜈ(), crossTable.ᜇ()));
                CrossTable.ᜂ(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    base.ᜀ(crossTable);
                }
            }
            else
            {
                // The original bytes go out first, so the output of WriteDocument is appended
                // after them.
                this.CopyOriginal(writer);
                WriteDocument(writer);
            }
        }
        finally
        {
            if (writer != null) ((IDisposable)writer).Dispose();
        }
    }
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
    {
        // An empty list does nothing and does not create a form; otherwise the form is created on
        // demand and the fields are added in list order with the given page.
        if (fields.Count > 0)
        {
            if (Form == null) { this.EnsureFormWidget(); }
            int index = 0;
            int count = fields.Count;
            while (index < count)
            {
                LanvoDex.Fields.PdfField field = fields[index];
                Form.Fields.ᜀ(field, page);
                index++;
            }
        }
    }
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
    {
        PdfPageBase clone = Pages.ᜀ(document, page, arrays);
        return clone;
    }
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            // Load normally fills ann already when the trailer has an Info dictionary; this path
            // covers documents without one by falling back to the base implementation.
            if (ann == null)
            {
                PdfDictionary trailer = CrossTable.ᜊ();
                PdfDictionary info = PdfObjectResolver.ᜂ(trailer.ᜈ("Info")) as PdfDictionary;
                if (info == null)
                {
                    ann = base.DocumentInformation;
                }
                else
                {
                    ann = new PdfDocumentInformation(info, Catalog);
                }
            }
            return ann;
        }
    }
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null) { this.EnsureFormWidget(); }
        return Form;
    }

    public override void Dispose()
    {
        this.ReleaseResources(true);
        // Suppresses the finalizer so that ReleaseResources is not reached a second time through
        // it.
        GC.SuppressFinalize(this);
    }
    void IDisposable.Dispose()
    {
        Dispose();
    }
    private void ReleaseResources(bool disposing)
    {
        // The anm flag makes repeated calls no-ops. Only the form, the pages and the bookmarks are
        // cleared; other cached fields such as anq and ann keep their values.
        if (!anm)
        {
            anm = true;
            if (anl)
            {
                // The stream is closed only for documents built from a path or a byte array; a
                // stream passed in with a password stays open for the caller.
                anh.Close();
            }
            anh = null;
            anj = null;
            MPages = null;
            ank = null;
        }
    }
    /// <summary>
    /// After Close the document is disposed, and CheckEncryption also calls this with true before
    /// throwing on a wrong password.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }
    public override object Clone()
    {
        // The copy is shallow, so both objects share anh, the cross table and all caches;
        // disposing either one can close the stream used by the other.
        return MemberwiseClone();
    }
    internal void RebuildPageTree()
    {
        // When the catalog's Pages entry is not a direct dictionary, a new dictionary is created
        // and stored in the catalog under another key.
        PdfDictionary numberDictionary = Catalog.ᜈ("Pages") as PdfDictionary;
        if (numberDictionary == null)
        {
            numberDictionary = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("", 9), numberDictionary);
        }
        PdfArray numbers = new PdfArray();
        numberDictionary.ᜀ(PdfNamedAction.b("", 9), numbers);
        IPdfObject pagesObject = Catalog.ᜈ("Pages");
        PdfDictionary pages = CrossTable.ᜄ(pagesObject) as PdfDictionary;
        PdfArray kids = pages.ᜈ("Kids") as PdfArray;
        // Builds pairs of a running start index and a page-number object, one pair per top-level
        // kid. For example, two kids with 3 and 2 children of their own give the entries 0,
        // ant[0], 3, ant[1].
        int pageIndex = 0;
        int i = 0;
        while (i < kids.ᜈ())
        {
            PdfPageNumber pageNumber = ant[i];
            // A missing entry in ant is replaced by a default PdfPageNumber, so each top-level kid
            // still gets a pair.
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.ᜃ(new PdfIntegerValue(pageIndex));
            PdfReference kidReference = kids.ᜂ(i) as PdfReference;
            PdfDictionary kid = CrossTable.ᜄ(kidReference) as PdfDictionary;
            PdfArray kidKids = kid.ᜈ("Kids") as PdfArray;
            // The running index counts only the direct children of each top-level kid, not deeper
            // levels of the tree.
            pageIndex = pageIndex + kidKids.ᜈ();
            numbers.ᜃ(((PdfWrapper)pageNumber).ᜀ());
            i++;
        }
    }
    internal override bool IsEncrypted
    {
        // Set once in Load from the result of CheckEncryption.
        get { return ani; }
    }
    private void Load(Stream stream)
    {
        // Both abilities are needed, because the resolver and ReadVersion reposition the stream.
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException("The document needs to be seekable and readable", PdfNamedAction.b("", 15));
        }
        // anh must be set before ReadVersion, which reads the header from it, and before any save,
        // which copies or rewrites it.
        anh = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.ᜀ(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver crossTable = new PdfObjectResolver(stream);
        crossTable.ᜂ(this);
        base.ᜀ(crossTable);
        // The encryption check runs before the catalog is loaded, so a wrong password throws
        // before any catalog is read.
        ani = CheckEncryption();
        base.ᜀ(LoadCatalog());
        this.ReadDocumentInformation();
        this.ReadVersion();
        this.ReadMarkInfo();
    }
    private void ReadMarkInfo()
    {
        PdfDictionary root = CrossTable.ᜉ().ᜈ("Root") as PdfDictionary;
        // TaggedPdf is set only when Root has a MarkInfo entry; otherwise its current value is
        // kept.
        if (root != null && root.ᜆ("MarkInfo"))
        {
            PdfBooleanValue marked = root.ᜈ("MarkInfo") as PdfBooleanValue;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }
    private void ReadVersion()
    {
        // Reads from offset 0 of the loaded stream; if the first token does not start with the
        // expected prefix, the version is left unchanged.
        PdfTokenReader reader = new PdfTokenReader(anh);
        reader.ᜀ(0L);
        String header = reader.ᜂ();
        if (!header.StartsWith(PdfNamedAction.b("", 12))) { return; }
        header = reader.ᜂ();
        if (header == null) { return; }
        // The header table is built once and kept in a static field, so all documents share it.
        if (PdfVersionLookup.អ == null)
        {
            Dictionary<string, int> version = new Dictionary<string, int>(7);
            version.Add("%PDF-1.0", 0);
            version.Add("%PDF-1.1", 1);
            version.Add("%PDF-1.2", 2);
            version.Add("%PDF-1.3", 3);
            version.Add("%PDF-1.4", 4);
            version.Add("%PDF-1.5", 5);
            version.Add("%PDF-1.6", 6);
            PdfVersionLookup.អ = version;
        }
        int index;
        // A header outside the seven known strings leaves FileStructure.Version unchanged.
        if (!PdfVersionLookup.អ.TryGetValue(header, out index)) { return; }
        switch (index)
        {
            case 0:
                FileStructure.Version = PdfVersion.Version1_4;
                break;
            case 1:
                FileStructure.Version = PdfVersion.Version1_0;
                break;
            case 2:
                FileStructure.Version = PdfVersion.Version1_1;
                break;
            case 3:
                FileStructure.Version = PdfVersion.Version1_2;
                // This is the only case that also turns off incremental update, which sends both
                // Save and SaveToFile down the full-rewrite path.
                FileStructure.IncrementalUpdate = false;
                break;
            case 4:
                FileStructure.Version = PdfVersion.Version1_3;
                break;
            case 5:
                FileStructure.Version = PdfVersion.Version1_5;
                break;
            case 6:
                FileStructure.Version = PdfVersion.Version1_6;
                break;
        }
    }
    private PageTree LoadCatalog()
    {
        // The catalog is registered with PdfObjects and then checked for permissions before it is
        // returned to Load.
        PageTree catalog = new PageTree(this, CrossTable.ᜉ());
        PdfObjects.ᜀ(CrossTable.ᜉ(), catalog);
        PdfDictionary dictionary = catalog;
        if (dictionary != null)
        {
            this.CheckPermissions(dictionary);
        }
        return catalog;
    }
    private void CheckPermissions(PdfDictionary catalog)
    {
        // Perms may be stored as a reference or as a direct dictionary; in both forms, having
        // DocMDP or SigQ sets IsDisposed, and a missing Perms entry leaves it unchanged.
        if (!catalog.ᜆ("Perms"))
        {
            return;
        }
        if (catalog.ᜈ("Perms") is PdfReference)
        {
            PdfReference reference = catalog.ᜈ("Perms") as PdfReference;
            PdfDictionary referenced = reference.ᜅ() as PdfDictionary;
            if (referenced != null && referenced.ᜆ("DocMDP"))
            {
                IsDisposed = true;
                return;
            }
            if (referenced != null && referenced.ᜆ("SigQ"))
            {
                IsDisposed = true;
            }
            return;
        }
        if (catalog.ᜈ("Perms") is PdfDictionary)
        {
            PdfDictionary permissions = catalog.ᜈ("Perms") as PdfDictionary;
            if (permissions.ᜆ("DocMDP"))
            {
                IsDisposed = true;
                return;
            }
            if (permissions.ᜆ("SigQ"))
            {
                IsDisposed = true;
            }
        }
    }
    private void ReadDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfObject infoObject = CrossTable.ᜊ().ᜈ("Info");
        if (infoObject != null)
        {
            PdfReference reference = new PdfReference(infoObject);
            info = PdfObjectResolver.ᜂ(reference) as PdfDictionary;
        }
        // The XMP sync runs only for encrypted documents whose catalog has XMP metadata. Each step
        // overwrites the same Info entry when the XMP value is non-empty and differs, and later
        // steps compare against the value written by earlier ones, so the last step that applies
        // wins.
        if (info != null && ani && Catalog.ᜉ() != null)
        {
            LanvoDex.Xmp.XmpMetadata metadata = Catalog.ᜉ();
            if (info.ᜆ(PdfNamedAction.b("", 15))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfString).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfString(metadata.PDFSchema.ᜅ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 15))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfString).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (info.ᜆ(PdfNamedAction.b("", 15))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfString).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 15))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfString).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 15), new PdfString(metadata.BasicSchema.ᜌ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 15))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfString).ᜋ())
            {
                DateTime created = metadata.BasicSchema.ᜅ();
                info.ᜀ(PdfNamedAction.b("", 15), new PdfString(created.ToString(PdfNamedAction.b("", 15))));
            }
            if (info.ᜆ(PdfNamedAction.b("", 15))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 15)) as PdfString).ᜋ())
            {
                DateTime modified = metadata.BasicSchema.ᜋ();
                info.ᜀ(PdfNamedAction.b("", 15), new PdfString(modified.ToString(PdfNamedAction.b("", 15))));
            }
        }
        if (info != null)
        {
            // Caching the wrapper in ann lets the DocumentInformation getter return it without
            // reading the trailer again.
            ann = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ(info, ((PdfWrapper)ann).ᜀ());
        }
    }
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜊ();
        PdfDictionary encryption = CrossTable.ᜇ();
        bool required = true;
        // An encryption dictionary whose flag entry is false is treated as unencrypted, and the
        // method returns false.
        if (encryption != null && encryption.ᜆ(PdfNamedAction.b("", 17)))
        {
            required = (encryption.ᜈ(PdfNamedAction.b("", 17)) as PdfBooleanValue).ᜃ();
        }
        if (encryption == null || !required) { return encrypted; }
        // Constructors without a password leave ang null, so an empty password is tried; a file
        // encrypted with an empty user password therefore opens without one.
        if (ang == null) { ang = string.Empty; }
        IPdfObject entry = trailer.ᜈ("Encrypt");
        // An encryption dictionary without an Encrypt entry in the trailer is rejected with an
        // exception.
        if (entry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 17));
        }
        PdfArray entryArray = entry as PdfArray;
        PdfString firstEntry = entryArray.ᜂ(0) as PdfString;
        encrypted = true;
        PdfSecurityHandler handler = new PdfSecurityHandler();
        handler.ᜁ(encryption);
        // If the handler rejects the password, the document is closed before throwing, so no
        // half-loaded stream stays open.
        if (!handler.ᜀ(ang, firstEntry))
        {
            Close(true);
            throw new PdfDocumentException("Document is encrypted.");
        }
        encryption.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = handler;
        // On success, the handler becomes the document's encryptor and is also passed to the cross
        // table.
        base.ᜀ(security);
        CrossTable.ᜀ(handler);
        return encrypted;
    }
    private PdfDictionary ReadFormDictionary()
    {
        PageTree catalog = Catalog;
        PdfDictionary dictionary = PdfObjectResolver.ᜂ(catalog.ᜈ("OCProperties")) as PdfDictionary;
        return dictionary;
    }
    private PdfDictionary ReadAttachmentDictionary()
    {
        PageTree catalog = Catalog;
        // A missing entry, or one that does not resolve to a dictionary, gives null, which leaves
        // Attachments null.
        PdfDictionary dictionary = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 7))) as PdfDictionary;
        return dictionary;
    }
    private void WriteDocument(PdfWriter writer)
    {
        writer.ᜀ(this);
        // The page tree is rebuilt only when CurrentPageNumber was set since loading.
        if (anu) { RebuildPageTree(); }
        CrossTable.ᜅ(writer);
        PdfXrefStream xrefStream = new PdfXrefStream(writer);
        base.ᜀ(xrefStream);
    }
    private void CopyOriginal(PdfWriter writer)
    {
        long length = anh.Length;
        // The whole stream is buffered in memory, and Position is reset first so the copy starts
        // at the file header no matter where earlier reads stopped.
        byte[] buffer = new byte[length];
        anh.Position = 0;
        anh.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] content = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(content, 0, content.Length);
        // Scans back to the last non-zero byte. For example, 10 bytes ending in two zeros keep 8
        // bytes, and an empty or all-zero stream gives an empty result.
        int last = content.Length - 1;
        while (last >= 0 && content[last] == 0) last--;
        byte[] trimmed = new byte[last + 1];
        Array.Copy(content, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        // The caller's stream is disposed here, so it cannot be used after the constructor
        // returns.
        stream.Dispose();
        return result;
    }
}
