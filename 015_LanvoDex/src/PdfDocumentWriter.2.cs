/*
 * Writes a PDF document to a stream in a fixed order. Initialize writes the header and fills the
 * document info from the options. Pages are written one at a time between BeginPage and EndPage,
 * and each page goes out as soon as it ends. WriteDocument then writes the registry objects, the
 * info, the catalog and an optional security object. It finishes with the cross-reference table
 * and the trailer that points to it. The writer is closed at the end only when this class opened
 * the file itself.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity;
using System.IO;

internal class PdfDocumentWriter
{
    ContentWriter writer;
    /// <summary>
    /// True only for the file-name constructor. WriteDocument closes the writer only when this is
    /// set.
    /// </summary>
    bool ownsStream;
    DocumentInfo info;
    DocumentCatalog catalog;
    PageObject currentPage;
    WriterOptions options;
    PdfDocument context;
    ObjectRegistry registry;
    PageLayoutSettings pageLayout;
    /// <summary>
    /// Random GUID bytes are generated once per writer and written as hex into the trailer.
    /// </summary>
    byte[] documentId;
    byte[] instanceId;
    SecurityHandler security;

    public PdfDocumentWriter(string fileName, WriterOptions writerOptions)
    {
        Initialize(File.Create(fileName), writerOptions, true);
    }

    public PdfDocumentWriter(Stream stream, WriterOptions writerOptions)
    {
        Initialize(stream, writerOptions, false);
    }

    /// <summary>
    /// Writes to an in-memory stream that OutputStream exposes. Because ownsStream is false,
    /// WriteDocument leaves it open.
    /// </summary>
    public PdfDocumentWriter(WriterOptions writerOptions) : this(new MemoryStream(), writerOptions) { }

    /// <summary>
    /// Call this once after the last EndPage. All objects are written before the cross-reference
    /// table, and the offset that table returns is handed to the trailer.
    /// </summary>
    public void WriteDocument()
    {
        this.registry.FlushTo(this.writer);
        this.info.WriteTo(this.writer);
        this.catalog.WriteTo(this.writer);

        if (Security != null)
        {
            ((WritableObject)this.Security).WriteTo(this.writer);
        }

        int xrefOffset = this.writer.WriteCrossReferenceTable();
        WriteTrailer(xrefOffset);

        this.writer.Write("trailer");

        if (this.ownsStream)
        {
            this.writer.Close();
        }
    }

    /// <summary>
    /// Throws while a page is still open. The new page's reference joins the catalog's page tree
    /// before any content is written.
    /// </summary>
    public void BeginPage(float width, float height)
    {
        if (this.currentPage != null)
        {
            throw new InvalidOperationException("下¨ょ€Άꁈ¿ꁀŰ'㥌ᝎ¼ꁀし㥌။Ӑ");
        }

        this.currentPage = new PageObject(this.context, width, height);
        this.catalog.GetPageTree().Add(this.currentPage.Reference());
    }

    public void BeginPage(SizeF pageSize)
    {
        BeginPage(pageSize.Width, pageSize.Height);
    }

    /// <summary>
    /// Throws when no page is open. It finishes the page, writes it at once and clears currentPage,
    /// so the next BeginPage is allowed.
    /// </summary>
    public void EndPage()
    {
        if (this.currentPage == null)
        {
            throw new InvalidOperationException("·ꁗ¨厑");
        }

        this.currentPage.Finish();

        ((WritableObject)this.currentPage).WriteTo(this.writer);

        this.currentPage = null;
    }

    /// <summary>
    /// All constructors share this setup. It builds the document context, a content writer using
    /// the compression from the options, the object registry, the info and the catalog. It then
    /// writes the header, copies the metadata from the options, stamps the creation time in UTC and
    /// generates both ids.
    /// </summary>
    private void Initialize(Stream stream, WriterOptions writerOptions, bool ownsStream)
    {
        this.ownsStream = ownsStream;
        this.options = writerOptions;
        this.context = new PdfDocument(this);
        this.writer = new ContentWriter(stream);
        this.writer.Compression = writerOptions.Compression;
        this.registry = new ObjectRegistry();
        this.info = new DocumentInfo(this.context);
        this.catalog = new DocumentCatalog(this.context);
        this.writer.WriteLine("PDF");

        // Only under PDF/A-1b compliance does the writer add a header line with four fixed bytes
        // followed by CR LF.
        if (this.options.GetCompliance() == PdfCompliance.PdfA1b)
        {
            this.writer.Write("%PDF-");
            this.writer.WriteByte(0xc8);
            this.writer.WriteByte(0xc9);
            this.writer.WriteByte(0xca);
            this.writer.WriteByte(0xcb);
            this.writer.WriteByte(0xd);
            this.writer.WriteByte(0xa);
        }

        this.info.SetTitle(writerOptions.GetTitle());
        this.info.SetSubject(writerOptions.GetSubject());
        this.info.SetAuthor(writerOptions.GetAuthor());
        this.info.SetProducer(StreamHelper.GetProducer());
        this.info.SetCreationDate(DateTime.UtcNow);
        this.info.SetCreator(writerOptions.GetCreator());

        this.documentId = Guid.NewGuid().ToByteArray();
        this.instanceId = Guid.NewGuid().ToByteArray();
    }

    public WriterOptions Options
    {
        get { return this.options; }
    }

    /// <summary>
    /// Replaces only what later reads see. The compression, header and metadata applied in
    /// Initialize stay unchanged.
    /// </summary>
    public void SetOptions(WriterOptions value)
    {
        this.options = value;
    }

    internal SecurityHandler Security
    {
        get { return this.security; }
    }

    /// <summary>
    /// A handler set before WriteDocument is written as its own object ahead of the cross-reference
    /// table.
    /// </summary>
    internal void SetSecurity(SecurityHandler value)
    {
        this.security = value;
    }

    public ContentWriter Writer
    {
        get { return this.writer; }
    }

    public Stream OutputStream
    {
        get { return this.writer.GetBaseStream(); }
    }

    public PageObject CurrentPage
    {
        get { return this.currentPage; }
    }

    internal PdfDocument Context
    {
        get { return this.context; }
    }

    /// <summary>
    /// Each byte becomes two hex digits, padded with a leading zero, and the whole string is then
    /// upper-cased. Example: bytes 0x0A and 0xFF give "0a" and "ff", returned as "0AFF".
    /// </summary>
    private string ToHex(byte[] bytes)
    {
        StringBuilder sb = new StringBuilder(bytes.Length);

        for (int i = 0; i < bytes.Length; i++)
        {
            byte b = bytes[i];
            sb.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
        }

        return sb.ToString().ToUpper();
    }

    public DocumentInfo Info
    {
        get { return this.info; }
    }

    internal PageCollection Pages
    {
        get { return this.ResourceList.GetPages(); }
    }

    /// <summary>
    /// WriteDocument flushes this same registry before anything else.
    /// </summary>
    internal ObjectRegistry FontRegistry
    {
        get { return this.registry; }
    }

    internal ResourceIndex ResourceMap
    {
        get { return this.catalog.GetResourceMap(); }
    }

    internal PageTree ResourceList
    {
        get { return this.catalog.GetPageTree(); }
    }

    internal PageLayoutSettings PageLayout
    {
        get { return this.pageLayout; }
    }

    internal byte[] DocumentId
    {
        get { return this.documentId; }
    }

    internal byte[] InstanceId
    {
        get { return this.instanceId; }
    }

    internal PdfSecurityOptions SecurityOptions
    {
        get { return this.options.GetSecurityOptions(); }
    }

    /// <summary>
    /// Writes the trailer dictionary with the Info and Root references and both ids in hex. An
    /// encryption reference is added only when the settings carry encryption. It ends with
    /// startxref and the given offset.
    /// </summary>
    void WriteTrailer(int xrefOffset)
    {
        this.writer.WriteLine("trailer");
        this.writer.BeginDictionary();
        this.writer.WriteNumberEntry("Prev", this.writer.ObjectCount());

        this.writer.WriteReferenceEntry("Info", this.info.Reference());

        this.writer.WriteReferenceEntry("Root", this.catalog.Reference());

        string documentHex = ToHex(DocumentId);
        string instanceHex = ToHex(InstanceId);
        this.writer.WriteLine("<" + documentHex + ">" + "˜ꀀ<<را" + instanceHex + ">" + "ʘꂀ");

        if (this.context.GetSettings().GetEncryption() != null)
        {
            this.writer.WriteReferenceEntry("<<トꀀ", this.context.GetEncryptionDictionary().Reference());
        }

        this.writer.EndDictionary();
        this.writer.WriteNewLine();

        this.writer.WriteLine("startxref");
        this.writer.WriteLine(xrefOffset.ToString());
    }
}
