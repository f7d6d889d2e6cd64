/*
 * Loads an existing PDF from a file path, a byte array or a readable, seekable stream, and exposes
 * its parts while supporting saving back. Every constructor ends in Load, which keeps the source
 * stream in aml, installs a reader, runs CheckEncryption, creates the catalog, syncs document
 * information and reads the version and mark info, in that order. Later steps read through the
 * reader and the encryption result set up by earlier ones. Attachments, form, bookmarks and
 * conformance are built on first access and cached in fields. Save either appends new objects
 * after a copy of the original bytes or rewrites the whole document through a temporary reader,
 * and anc saves into the source stream and, for documents opened from a path, into that file.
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

internal partial class PdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Returns amz, which within this document only InspectCatalogEntry sets, through ᜁ(bool), when
    /// the inspected catalog entry holds either of two keys.
    /// </summary>
    internal bool ᜎ()
    {
        return this.amz;
    }

    internal void ᜁ(bool value)
    {
        this.amz = value;
    }

    public override PdfPageNumber __ne22aa5195d3e052c35b9387e()
    {
        return this.amw;
    }

    /// <summary>
    /// Appends the value to amx, creating the collection on first use, and sets amy so that
    /// WriteDocument calls anf to rebuild the label number array before writing; the getter above
    /// returns amw, which this setter does not touch.
    /// </summary>
    public override void ᜀ(PdfPageNumber value)
    {
        if (this.amx == null)
        {
            this.amx = new PdfPageNumberCollection();
        }
        this.amy = true;
        this.amx.Add(value);
    }

    /// <summary>
    /// amv is filled by the path and byte-array constructors that take a password, while the stream
    /// constructor keeps its password in amk.
    /// </summary>
    internal string ᜌ()
    {
        return this.amv;
    }

    internal void ᜁ(string value)
    {
        this.amv = value;
    }

    /// <summary>
    /// Builds the collection only once GetAttachmentsDictionary finds a dictionary; while it
    /// returns null, amu stays null, null is returned, and the next call looks again.
    /// </summary>
    public override PdfAttachmentCollection ᜏ()
    {
        if (this.amu == null)
        {
            PdfDictionary attachments = this.GetAttachmentsDictionary();
            if (attachments != null)
            {
                this.amu = new PdfAttachmentCollection(attachments, base.CrossTable);
                Catalog.ᜀ(this.amu);
            }
        }
        return this.amu;
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are passed through; any other stored value reads back as RGB.
    /// </summary>
    public override PdfColorSpace ᜇ()
    {
        if (this.amt == PdfColorSpace.RGB || this.amt == PdfColorSpace.CMYK || this.amt == PdfColorSpace.GrayScale)
        {
            return this.amt;
        }
        return PdfColorSpace.RGB;
    }

    /// <summary>
    /// Mirrors the getter: an unsupported color space is stored as RGB instead of being rejected.
    /// </summary>
    public override void ᜀ(PdfColorSpace value)
    {
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
        {
            this.amt = value;
            return;
        }
        this.amt = PdfColorSpace.RGB;
    }

    /// <summary>
    /// Wraps the form dictionary in a PdfFormWidget once and caches it in amn; with no dictionary,
    /// null is returned and nothing is cached. Unless the static PdfPageBase.iz is set, the first
    /// creation also calls ᜎ on every page that is a PdfPageWidget, reaching the pages through the
    /// document owning the form's cross table.
    /// </summary>
    public override PdfForm ᜑ()
    {
        if (this.amn != null)
        {
            return this.amn;
        }
        PdfDictionary formDictionary = this.GetFormDictionary();
        if (formDictionary == null)
        {
            return this.amn;
        }
        this.amn = new PdfFormWidget(formDictionary, base.CrossTable);
        if (this.amn == null)
        {
            return this.amn;
        }
        Catalog.ᜀ(this.amn);
        if (PdfPageBase.iz)
        {
            return this.amn;
        }
        for (int i = 0; i < (this.amn.CrossTable.ᜌ() as PdfDocument).Pages.Count; i++)
        {
            if ((this.amn.CrossTable.ᜌ() as PdfDocument).Pages[i] is PdfPageWidget)
            {
                ((this.amn.CrossTable.ᜌ() as PdfDocument).Pages[i] as PdfPageWidget).ᜎ();
            }
        }
        return this.amn;
    }

    /// <summary>
    /// If the catalog has the key, the resolved dictionary is wrapped in a collection and ᜇ is
    /// called on it; otherwise ᜍ creates a new collection and passes a reference to it to
    /// Catalog.ᜁ. Either result is cached in amo.
    /// </summary>
    public override PdfBookmarkCollection __n72e339a6c48df2d7f70e5ceb()
    {
        if (this.amo == null)
        {
            if (base.Catalog.ᜆ(PdfNamedAction.b("", 19)))
            {
                PdfDictionary outlines = PdfReader.ᜂ(base.Catalog.ᜈ(PdfNamedAction.b("", 19))) as PdfDictionary;
                this.amo = new PdfBookmarkCollection(outlines, base.CrossTable);
                this.amo.ᜇ();
            }
            else
            {
                this.amo = this.ᜍ();
            }
        }
        return this.amo;
    }

    /// <summary>
    /// A cached level other than None is returned at once. Otherwise the intent array is scanned,
    /// skipping entries that are not dictionaries, and the scan stops at the first match for
    /// Pdf_A1B, or for Pdf_X1A2001 when the information dictionary also holds a matching string. If
    /// there is no array, or the scan found Pdf_A1B, the XMP search below decides: a Pdf_A1B from
    /// the intents is replaced by None when the XMP has no match. A None result is not treated as
    /// cached, so it is recomputed on each call.
    /// </summary>
    public override PdfConformanceLevel ᜋ()
    {
        if (this.anb != PdfConformanceLevel.None)
        {
            return this.anb;
        }
        PdfArray intents = Catalog.ᜈ(PdfNamedAction.b("", 2)) as PdfArray;
        if (intents != null)
        {
            for (int i = 0; i < intents.ᜈ(); i++)
            {
                PdfDictionary intent = intents.ᜂ(i) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }
                PdfName subtype = intent.ᜈ(PdfNamedAction.b("", 2)) as PdfName;
                if (subtype.ᜅ() == PdfNamedAction.b("", 2))
                {
                    this.anb = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                if (subtype.ᜅ() == PdfNamedAction.b("", 2) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 2)))
                {
                    PdfString value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 2)) as PdfString;
                    if (value.ᜋ() == PdfNamedAction.b("", 2))
                    {
                        this.anb = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        if (intents != null && this.anb != PdfConformanceLevel.Pdf_A1B)
        {
            return this.anb;
        }
        string firstKey = PdfNamedAction.b("", 2);
        string secondKey = PdfNamedAction.b("", 2);
        XmlElement xmpMetaElement = DocumentInformation.XmpMetadata.Xmpmeta;
        bool found = false;
        // Walks two levels, each child of the xmpmeta element and then each of its children,
        // matching either a pair of attributes or a pair of child elements with the same two
        // names; found carries the inner break out to the outer loop.
        foreach (XmlNode description in xmpMetaElement.ChildNodes)
        {
            foreach (XmlNode node in description.ChildNodes)
            {
                XmlAttribute attribute = node.Attributes[firstKey];
                XmlAttribute attribute2 = node.Attributes[secondKey];
                if (attribute != null && attribute2 != null
                    && attribute.Value == PdfNamedAction.b("", 2) && attribute2.Value == PdfNamedAction.b("", 2))
                {
                    this.anb = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
                if (node.InnerXml.Contains(PdfNamedAction.b("", 2))
                    && node[firstKey].InnerText == PdfNamedAction.b("", 2)
                    && node[secondKey].InnerText == PdfNamedAction.b("", 2))
                {
                    this.anb = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
            }
            if (found)
            {
                break;
            }
        }
        if (!found)
        {
            this.anb = PdfConformanceLevel.None;
        }
        return this.anb;
    }

    /// <summary>
    /// The one-argument stream constructor copies the file's bytes and disposes the FileStream, so
    /// aml becomes a memory copy. amp lets Dispose close it, and ana lets anc write saved bytes
    /// back to the file.
    /// </summary>
    public PdfDocument(string path) : this(OpenFileStream(path))
    {
        this.amp = true;
        this.ana = path;
    }

    /// <summary>
    /// The password reaches amk through the stream constructor and amv through ᜁ(string); the file
    /// stream is loaded as opened, without trimming.
    /// </summary>
    public PdfDocument(string path, string password) : this(OpenFileStream(path), password)
    {
        this.amp = true;
        this.ᜁ(password);
        this.ana = path;
    }

    /// <summary>
    /// amp is set because the wrapping MemoryStream belongs to this document.
    /// </summary>
    public PdfDocument(byte[] data) : this(CreateStream(data))
    {
        this.amp = true;
    }

    public PdfDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        this.ᜁ(password);
        this.amp = true;
    }

    /// <summary>
    /// ams starts empty and receives the first save in anc. The input is fully read, copied without
    /// its trailing zero bytes into a new MemoryStream, and disposed, so the caller's stream cannot
    /// be used afterwards.
    /// </summary>
    public PdfDocument(Stream stream)
    {
        this.ams = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        Stream trimmed = this.TrimTrailingZeros(stream);
        this.Load(trimmed);
    }

    /// <summary>
    /// Unlike the single-argument form, the stream is loaded as given, with no trimming or copying,
    /// so it stays in use as aml for ReadVersion, CopyOriginal and anc; amp stays false, so Dispose
    /// does not close it.
    /// </summary>
    public PdfDocument(Stream stream, string password)
    {
        this.ams = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        this.amk = password;
        this.Load(stream);
    }

    /// <summary>
    /// The finalizer passes false, but Dispose(bool) clears the same fields on both paths.
    /// </summary>
    ~PdfDocument()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException. A
    /// read-only file is opened for reading only; otherwise read-write access with FileShare.Read
    /// is tried, and an IOException, for instance from a file held by another process, makes it
    /// fall back to a read-only open.
    /// </summary>
    private static Stream OpenFileStream(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        }
        FileInfo info = new FileInfo(path);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }
        FileStream stream;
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

    /// <summary>
    /// A null array throws ArgumentNullException; otherwise the MemoryStream is built over the
    /// given array.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves into ams first, then requires aml to be writable. With incremental update the writer's
    /// ᜁ gets ᜅ() and only WriteDocument runs; otherwise ᜁ gets 0 and the whole document is saved
    /// into aml again. When ana holds a path, all of aml is read from position 0 into one buffer
    /// and written to that file.
    /// </summary>
    public void anc()
    {
        Save(this.ams);
        if (!this.aml.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", 3));
        }
        using (PdfStreamWriter writer = new PdfStreamWriter(this.aml))
        {
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                this.WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                Save(this.aml);
            }
            if (!string.IsNullOrEmpty(this.ana))
            {
                using (FileStream file = new FileStream(this.ana, FileMode.Open, FileAccess.Write))
                {
                    int length = (int) this.aml.Length;
                    this.aml.Position = 0L;
                    byte[] buffer = new byte[length];
                    this.aml.Read(buffer, 0, length);
                    file.Write(buffer, 0, length);
                    file.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates an empty form only when none is cached, hands a reference to it to Catalog.ᜁ and
    /// then the form to Catalog.ᜀ; repeated calls keep the existing form.
    /// </summary>
    public void ᜐ()
    {
        if (this.amn == null)
        {
            this.amn = new PdfFormWidget(base.CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 2), new PdfReference((IPdfWrapper) this.amn));
            Catalog.ᜀ(this.amn);
        }
    }

    /// <summary>
    /// Always replaces amu with a new empty collection, discarding whatever ᜏ had cached.
    /// </summary>
    public PdfAttachmentCollection ane()
    {
        this.amu = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(this.amu);
        return this.amu;
    }

    /// <summary>
    /// Also replaces amo unconditionally; the bookmark getter calls it when the catalog lacks its
    /// key.
    /// </summary>
    public PdfBookmarkCollection ᜍ()
    {
        this.amo = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 5), new PdfReference((IPdfWrapper) this.amo));
        return this.amo;
    }

    /// <summary>
    /// ᜢ runs first. The incremental path needs three things: Security.Enabled must equal amm, the
    /// value CheckEncryption returned at load; it must not be both encrypted and reporting btj()
    /// from the encryptor; and IncrementalUpdate must be on. Otherwise a new PdfReader is built
    /// from the current one's ᜈ() and ᜇ() for a full write, and the finally block puts the original
    /// reader back even if writing throws.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfStreamWriter writer = new PdfStreamWriter(stream))
        {
            this.ᜢ();
            if (Security.Enabled == this.amm
                && !(this.amm && Security.Encryptor.btj())
                && FileStructure.IncrementalUpdate)
            {
                this.CopyOriginal(writer);
                this.WriteDocument(writer);
            }
            else
            {
                PdfReader crossTable = CrossTable;
                base.ᜀ(new PdfReader(crossTable.ᜈ(), crossTable.ᜇ()));
                CrossTable.ᜂ((PdfDocumentBase) this);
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
    /// ᜐ runs only when there are fields and no form, so an empty list never creates a form; fields
    /// are passed with their page to Form.Fields.ᜀ in list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            this.ᜐ();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            Form.Fields.ᜀ(field, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> list)
    {
        return Pages.ᜀ(document, page, list);
    }

    /// <summary>
    /// Resolves the trailer's info entry once; when it does not give a dictionary, the base class's
    /// information object is used. Load already sets amr through SyncDocumentInformation whenever
    /// the dictionary resolves.
    /// </summary>
    public override PdfDocumentInformation __nb90eea43b1018d208bd0d121()
    {
        if (this.amr == null)
        {
            PdfDictionary trailer = CrossTable.ᜊ();
            PdfDictionary info = PdfReader.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 16))) as PdfDictionary;
            if (info == null)
            {
                this.amr = base.DocumentInformation;
            }
            else
            {
                this.amr = new PdfDocumentInformation(info, Catalog);
            }
        }
        return this.amr;
    }

    /// <summary>
    /// Returns the current form if it is a PdfFormWidget; otherwise ᜐ runs, which creates a form
    /// only when amn is null.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            this.ᜐ();
        }
        return Form;
    }

    public override void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// amq makes repeated calls do nothing. aml is closed only when amp shows this document created
    /// the stream; the stream constructors leave amp false.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (this.amq)
        {
            return;
        }
        this.amq = true;
        if (this.amp)
        {
            this.aml.Close();
        }
        this.aml = null;
        this.amn = null;
        this.MPages = null;
        this.amo = null;
    }

    /// <summary>
    /// m_sections is cleared before the base close, and Dispose then runs and suppresses
    /// finalization.
    /// </summary>
    public override void Close(bool closeAll)
    {
        this.m_sections = null;
        base.Close(closeAll);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the stream, reader, catalog and cached
    /// collections with this document.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Replaces the label dictionary's number array. For each kid of the page tree root it appends
    /// the running page index, then the page number object stored at that position in amx, or a
    /// default PdfPageNumber when that slot is null. Example: two kids holding 3 and 2 pages give
    /// 0, label0, 3, label1, because the length of each kid's own kids array advances the index.
    /// </summary>
    internal void anf()
    {
        PdfDictionary labels = Catalog.ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.ᜀ(PdfNamedAction.b("", 8), labels);
        }
        PdfArray numbers = new PdfArray();
        labels.ᜀ(PdfNamedAction.b("", 8), numbers);
        IPdfPrimitive pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 8));
        PdfDictionary pages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.ᜈ(PdfNamedAction.b("", 8)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜈ(); i++)
        {
            PdfPageNumber pageNumber = this.amx[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }
            numbers.ᜃ(new PdfNumber(pageIndex));
            PdfReference kid = kids.ᜂ(i) as PdfReference;
            PdfDictionary section = CrossTable.ᜄ(kid) as PdfDictionary;
            PdfArray sectionKids = section.ᜈ(PdfNamedAction.b("", 8)) as PdfArray;
            pageIndex += sectionKids.ᜈ();
            numbers.ᜃ(((IPdfWrapper) pageNumber).ᜀ());
        }
    }

    /// <summary>
    /// Returns amm, the result CheckEncryption gave during Load.
    /// </summary>
    internal override bool __n9ba8e90e2376b82eff7294a5()
    {
        return this.amm;
    }

    /// <summary>
    /// Non-readable or non-seekable streams are rejected because the reader, ReadVersion and
    /// CopyOriginal all reposition the stream.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }
        this.aml = stream;
        PdfFileHeader header = new PdfFileHeader();
        base.ᜀ(header);
        this.m_sections = new PdfSectionCollection(this);
        PdfReader reader = new PdfReader(stream);
        reader.ᜂ((PdfDocumentBase) this);
        base.ᜀ(reader);
        // CheckEncryption runs before the catalog is created, so the reader has already received
        // the encryptor through CrossTable.ᜀ when catalog objects are read.
        this.amm = this.CheckEncryption();
        base.ᜀ(this.CreateCatalog());
        this.SyncDocumentInformation();
        this.ReadVersion();
        this.ReadMarkInfo();
    }

    /// <summary>
    /// Does nothing unless the mark-info dictionary exists and holds the flag key; the flag then
    /// sets FileStructure.TaggedPdf.
    /// </summary>
    private void ReadMarkInfo()
    {
        PdfDictionary markInfo = CrossTable.ᜉ().ᜈ(PdfNamedAction.b("", 2)) as PdfDictionary;
        if (markInfo == null || !markInfo.ᜆ(PdfNamedAction.b("", 2)))
        {
            return;
        }
        PdfMarkInfo marked = markInfo.ᜈ(PdfNamedAction.b("", 2)) as PdfMarkInfo;
        FileStructure.TaggedPdf = marked.ᜃ();
    }

    /// <summary>
    /// Reads from byte 0 of aml. The first token must start with the expected prefix, and the next
    /// token is compared with the version strings; an unknown token leaves FileStructure.Version
    /// unchanged. The Version1_2 branch also turns off IncrementalUpdate, which Save and anc
    /// consult.
    /// </summary>
    private void ReadVersion()
    {
        PdfStreamReader reader = new PdfStreamReader(this.aml);
        reader.ᜀ(0L);
        string token = reader.ᜂ();
        if (!token.StartsWith(PdfNamedAction.b("", 15)))
        {
            return;
        }
        token = reader.ᜂ();
        if (token == null)
        {
            return;
        }
        if (token == PdfNamedAction.b("", 15))
        {
            FileStructure.Version = PdfVersion.Version1_4;
        }
        else if (token == PdfNamedAction.b("", 15))
        {
            FileStructure.Version = PdfVersion.Version1_0;
        }
        else if (token == PdfNamedAction.b("", 15))
        {
            FileStructure.Version = PdfVersion.Version1_1;
        }
        else if (token == PdfNamedAction.b("", 15))
        {
            FileStructure.Version = PdfVersion.Version1_2;
            FileStructure.IncrementalUpdate = false;
        }
        else if (token == PdfNamedAction.b("", 15))
        {
            FileStructure.Version = PdfVersion.Version1_3;
        }
        else if (token == PdfNamedAction.b("", 15))
        {
            FileStructure.Version = PdfVersion.Version1_5;
        }
        else if (token == PdfNamedAction.b("", 15))
        {
            FileStructure.Version = PdfVersion.Version1_6;
        }
    }

    /// <summary>
    /// The catalog is registered in PdfObjects against the reader's root dictionary before it is
    /// inspected.
    /// </summary>
    private PdfCatalog CreateCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, base.CrossTable.ᜉ());
        base.PdfObjects.ᜀ(base.CrossTable.ᜉ(), catalog);
        this.InspectCatalogEntry(catalog);
        return catalog;
    }

    /// <summary>
    /// The entry may be a reference or a direct dictionary; any other type, or a reference that
    /// does not resolve to a dictionary, returns with no change. Either of two keys in it sets the
    /// flag through ᜁ(true).
    /// </summary>
    private void InspectCatalogEntry(PdfDictionary catalog)
    {
        if (!catalog.ᜆ(PdfNamedAction.b("", 10)))
        {
            return;
        }
        PdfDictionary entry;
        if (catalog.ᜈ(PdfNamedAction.b("", 10)) is PdfReference)
        {
            PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 10)) as PdfReference;
            entry = reference.ᜅ() as PdfDictionary;
        }
        else if (catalog.ᜈ(PdfNamedAction.b("", 10)) is PdfDictionary)
        {
            entry = catalog.ᜈ(PdfNamedAction.b("", 10)) as PdfDictionary;
        }
        else
        {
            return;
        }
        if (entry == null)
        {
            return;
        }
        if (entry.ᜆ(PdfNamedAction.b("", 10)) || entry.ᜆ(PdfNamedAction.b("", 10)))
        {
            this.ᜁ(true);
        }
    }

    /// <summary>
    /// Resolves the trailer's info entry. Only for an encrypted document whose catalog has
    /// metadata, each info string already present is overwritten with the XMP value when that value
    /// is non-empty and differs: the PDF schema value, two Dublin Core values, and three
    /// basic-schema values, two of them dates.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 6));
        if (infoEntry != null)
        {
            PdfReference reference = new PdfReference(infoEntry);
            info = PdfReader.ᜂ(reference) as PdfDictionary;
        }
        if (info != null && this.amm && Catalog.ᜉ() != null)
        {
            XmpMetadata metadata = Catalog.ᜉ();
            if (info.ᜆ(PdfNamedAction.b("", 6))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ᜅ() != string.Empty
                && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 6)) as PdfString).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 6), new PdfString(metadata.PDFSchema.ᜅ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 6))
                && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 6)) as PdfString).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 6), new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }
            if (info.ᜆ(PdfNamedAction.b("", 6))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 6)) as PdfString).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 6), new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 6))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.ᜌ() != string.Empty
                && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 6)) as PdfString).ᜋ())
            {
                info.ᜀ(PdfNamedAction.b("", 6), new PdfString(metadata.BasicSchema.ᜌ()));
            }
            if (info.ᜆ(PdfNamedAction.b("", 6)) && metadata.BasicSchema != null)
            {
                // The dates are compared using DateTime's default ToString, but the replacement is
                // written with the format string passed to ToString.
                DateTime created = metadata.BasicSchema.ᜅ();
                if (created.ToString() != string.Empty)
                {
                    DateTime current = metadata.BasicSchema.ᜅ();
                    if (current.ToString() != (info.ᜈ(PdfNamedAction.b("", 6)) as PdfString).ᜋ())
                    {
                        DateTime value = metadata.BasicSchema.ᜅ();
                        info.ᜀ(PdfNamedAction.b("", 6), new PdfString(value.ToString(PdfNamedAction.b("", 6))));
                    }
                }
            }
            if (info.ᜆ(PdfNamedAction.b("", 6)) && metadata.BasicSchema != null)
            {
                DateTime modified = metadata.BasicSchema.ᜋ();
                if (modified.ToString() != string.Empty)
                {
                    DateTime current = metadata.BasicSchema.ᜋ();
                    if (current.ToString() != (info.ᜈ(PdfNamedAction.b("", 6)) as PdfString).ᜋ())
                    {
                        DateTime value = metadata.BasicSchema.ᜋ();
                        info.ᜀ(PdfNamedAction.b("", 6), new PdfString(value.ToString(PdfNamedAction.b("", 6))));
                    }
                }
            }
        }
        // Whenever the info dictionary resolves, amr is built on it and registered in PdfObjects,
        // so the information getter returns it without resolving again.
        if (info != null)
        {
            this.amr = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ(info, ((IPdfWrapper) this.amr).ᜀ());
        }
    }

    /// <summary>
    /// Returns false without touching security when there is no encrypt dictionary or its flag
    /// entry is false. Otherwise a null password becomes empty, the trailer must have an ID entry
    /// or PdfDocumentException is thrown, and the first ID string goes with the password to the
    /// encryptor. If the encryptor rejects them, the document is closed before the exception is
    /// thrown. On success the encryptor is placed on a new PdfSecurity and on the reader, and true
    /// is returned and stored in amm.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜊ();
        PdfDictionary encryptDictionary = CrossTable.ᜇ();
        bool encryptMetadata = true;
        if (encryptDictionary != null && encryptDictionary.ᜆ(PdfNamedAction.b("", 4)))
        {
            encryptMetadata = (encryptDictionary.ᜈ(PdfNamedAction.b("", 4)) as PdfMarkInfo).ᜃ();
        }
        if (encryptDictionary == null || !encryptMetadata)
        {
            return encrypted;
        }
        if (this.amk == null)
        {
            this.amk = string.Empty;
        }
        IPdfPrimitive idEntry = trailer.ᜈ(PdfNamedAction.b("", 4));
        if (idEntry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 4));
        }
        PdfArray ids = idEntry as PdfArray;
        PdfString firstId = ids.ᜂ(0) as PdfString;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        encryptor.ᜁ(encryptDictionary);
        if (!encryptor.ᜀ(this.amk, firstId))
        {
            Close(true);
            throw new PdfDocumentException(PdfNamedAction.b("", 4));
        }
        encryptDictionary.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.ᜀ(security);
        CrossTable.ᜀ(encryptor);
        return encrypted;
    }

    /// <summary>
    /// A missing entry or one that does not resolve to a dictionary gives null, which ᜑ treats as
    /// having no form.
    /// </summary>
    private PdfDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 16))) as PdfDictionary;
    }

    /// <summary>
    /// Null here makes ᜏ return null and try again on its next call.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        PdfCatalog catalog = Catalog;
        return PdfReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 9))) as PdfDictionary;
    }

    /// <summary>
    /// anf runs only after page numbers were added through ᜀ(PdfPageNumber). Once the cross table
    /// is written, the base receives a new PdfCrossReferenceLoader built on this writer.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.ᜀ((PdfDocumentBase) this);
        if (this.amy)
        {
            this.anf();
        }
        CrossTable.ᜅ(writer);
        PdfCrossReferenceLoader loader = new PdfCrossReferenceLoader(writer);
        base.ᜀ(loader);
    }

    /// <summary>
    /// Copies all of aml from position 0 into the writer, so the incremental update follows the
    /// untouched original bytes; the length is cast to int for Read.
    /// </summary>
    private void CopyOriginal(PdfStreamWriter writer)
    {
        long length = this.aml.Length;
        byte[] buffer = new byte[length];
        this.aml.Position = 0L;
        this.aml.Read(buffer, 0, (int) length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Reads the whole stream from position 0 and drops trailing zero bytes; a 10-byte stream
    /// ending in three zeros gives a 7-byte copy. The input is disposed, and the returned
    /// MemoryStream is left positioned at its end after the Write.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        stream.Dispose();
        return result;
    }
}
