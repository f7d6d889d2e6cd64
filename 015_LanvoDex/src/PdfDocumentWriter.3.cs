/*
 * Writes a PDF file in one forward pass over a PdfWriter. Initialize emits an opening line, adds a
 * PDF/A binary line when asked, and fills the DocumentInfo. Callers then alternate SetPageSize and
 * EndPage, and each page canvas is serialized as soon as it ends. Close writes the registered
 * resources, the info object, the page tree and any stored security handler, then the trailer,
 * which carries the value returned by agns. Only one canvas is open at a time, held in aetd. The
 * two random ids made at start end up in the trailer.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.IO;
using System.Text;

internal partial class PdfDocumentWriter
{
    private PdfWriter writer;

    /// <summary>
    /// True only for the file-name constructor. In that case Close also calls aabb on the writer.
    /// Streams passed in by the caller are left to the caller.
    /// </summary>
    private bool ownsStream;

    private PageTreeRoot pageTreeRoot;

    private DocumentOptions options;

    private PdfPageContext context;

    private ResourceRegistry resourceRegistry;

    /// <summary>
    /// Both ids come from new GUIDs, so each is 16 bytes and becomes 32 hex digits in the trailer.
    /// </summary>
    private byte[] firstId;

    private byte[] secondId;

    private StandardSecurityHandler securityHandler;

    public PdfDocumentWriter(string fileName, DocumentOptions options)
    {
        // File.Create truncates any existing file of that name, and this writer owns the resulting
        // stream.
        this.Initialize(File.Create(fileName), options, true);
    }

    public PdfDocumentWriter(Stream stream, DocumentOptions options)
    {
        this.Initialize(stream, options, false);
    }

    /// <summary>
    /// Writes into a new MemoryStream with ownsStream false, so the bytes can still be read through
    /// OutputStream after Close.
    /// </summary>
    public PdfDocumentWriter(DocumentOptions options)
        : this(new MemoryStream(), options)
    {
    }

    public void Close()
    {
        // The bodies are written before agns is read and the trailer is emitted, because the
        // trailer refers to the info and page tree ids and to that value.
        this.resourceRegistry.WriteAll(this.writer);
        this.aetb.WriteTo(this.writer);
        this.pageTreeRoot.WriteTo(this.writer);
        // The object stored through Form is written only when one has been set.
        if (this.Form() != null)
        {
            ((PdfResource)this.Form()).WriteTo(this.writer);
        }
        int num = this.writer.agns();
        this.WriteTrailer(num);
        this.writer.aabf(PdfNamedAction.b("troQpmltp}", 6));
        if (this.ownsStream)
        {
            this.writer.aabb();
        }
    }

    public void SetPageSize(float width, float height)
    {
        // Only one page can be open at a time, so calling SetPageSize again before EndPage throws.
        if (this.aetd != null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("voljFksxwupwp4o~|", 19));
        }
        this.aetd = new PdfPageCanvas(this.context, width, height);
        // The canvas id is added to the page tree node at once, so the page is listed even though
        // EndPage writes its content later.
        this.pageTreeRoot.antt().ajsh(this.aetd.IdText());
    }

    public void SetPageSize(SizeF size)
    {
        this.SetPageSize(size.Width, size.Height);
    }

    public void EndPage()
    {
        if (this.aetd == null)
        {
            // EndPage without a prior SetPageSize also throws.
            throw new InvalidOperationException(PdfNamedAction.b("\\vt|NhkkiorzC`wzusqFcryvC\\tzytsK", 9));
        }
        this.aetd.ResetDrawState();
        this.aetd.WriteTo(this.writer);
        // Clearing the canvas lets the next SetPageSize succeed.
        this.aetd = null;
    }

    private void Initialize(Stream stream, DocumentOptions options, bool ownsStream)
    {
        this.ownsStream = ownsStream;
        this.options = options;
        this.context = new PdfPageContext(this);
        this.writer = new PdfWriter(stream);
        this.writer.agno = options.ajsj;
        this.resourceRegistry = new ResourceRegistry();
        this.aetb = new DocumentInfo(this.context);
        this.pageTreeRoot = new PageTreeRoot(this.context);
        // This line is written during construction, so bytes reach the stream before any page
        // exists.
        this.writer.aabd(PdfNamedAction.b("tqvtuvvuttrpJ", 15));
        if (this.options.ajtw() == LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfCompliance.PdfA1b)
        {
            this.writer.aabf(PdfNamedAction.b("tpwqvttrqlvp", 15));
            // For PDF/A-1b, the four bytes 200 to 203 are all above 127 and are followed by CR LF.
            // This is the binary marker line that PDF/A expects near the start of the file.
            this.writer.aabc((byte)200);
            this.writer.aabc((byte)201);
            this.writer.aabc((byte)202);
            this.writer.aabc((byte)203);
            this.writer.aabc((byte)13);
            this.writer.aabc((byte)10);
        }
        this.aetb.pjj(options.ajts());
        this.aetb.pjh(options.ajtr());
        this.aetb.pjl(options.ajth());
        this.aetb.pjg(CommonHelpers.GetDefaultText());
        this.aetb.pjl(DateTime.UtcNow);
        this.aetb.pjm(options.ajtu());
        this.firstId = Guid.NewGuid().ToByteArray();
        this.secondId = Guid.NewGuid().ToByteArray();
    }

    private string BytesToHex(byte[] bytes)
    {
        StringBuilder stringBuilder = new StringBuilder(bytes.Length);
        byte[] array = bytes;
        int num = 0;
        while (num < array.Length)
        {
            byte b = array[num];
            // Each byte becomes two zero-padded hex digits, and the result is upper-cased at the
            // end. For example, {0x0A, 0xFF} gives "0a" + "ff", which is returned as "0AFF".
            stringBuilder.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
            num++;
        }
        return stringBuilder.ToString().ToUpper();
    }

    private void WriteTrailer(int startXref)
    {
        this.writer.aabd(PdfNamedAction.b("tUuUp_J", 4));
        this.writer.aabh();
        // Entries come in a fixed order between aabh and aabi: the writer's agnq value, the info
        // id, the page tree root id, the id pair, and the security entry.
        this.writer.aabc(PdfNamedAction.b("tUuUq_J", 4), this.writer.agnq());
        this.writer.aabd(PdfNamedAction.b("tUuUr_J", 4), this.aetb.IdText());
        this.writer.aabd(PdfNamedAction.b("tUuUs_J", 4), this.pageTreeRoot.IdText());
        string text = this.BytesToHex(this.FirstId());
        string text2 = this.BytesToHex(this.SecondId());
        // The two hex ids sit between three copies of the same token, forming one line that holds
        // both.
        this.writer.aabd(PdfNamedAction.b("tUuUt_J", 4) + text + PdfNamedAction.b("tUuUt_J", 4) + text2 + PdfNamedAction.b("tUuUt_J", 4));
        // The id of context.antq() is added only when antj().ajty() is non-null.
        if (this.context.antj().ajty() != null)
        {
            this.writer.aabd(PdfNamedAction.b("tUuUotrqlttrqlwOvsoo_J", 4), this.context.antq().IdText());
        }
        this.writer.aabi();
        this.writer.aabg();
        this.writer.aabd(PdfNamedAction.b("tUuU_JrrqlutrqlvQvt`_JrrqlrrqlwpquPJ", 4));
        // The startXref value passed in by Close is written last, after the closing token.
        this.writer.aabd(startXref.ToString());
    }

    public PdfWriter Writer()
    {
        return this.writer;
    }

    public Stream OutputStream()
    {
        return this.writer.aaba();
    }

    public DocumentInfo Info()
    {
        return this.aetb;
    }

    public DocumentOptions Options()
    {
        return this.options;
    }

    public void Options(DocumentOptions value)
    {
        this.options = value;
    }

    public PdfPageCanvas CurrentPage()
    {
        return this.aetd;
    }

    internal ResourceRegistry2 SecurityHandler()
    {
        return this.PageTree().ajsi();
    }

    internal ResourceRegistry XrefTable()
    {
        return this.resourceRegistry;
    }

    internal ResourceStack PageList()
    {
        return this.pageTreeRoot.__n4523540f1504cd17100c4835();
    }

    internal PageTreeNode PageTree()
    {
        return this.pageTreeRoot.antt();
    }

    internal OutlineCollection Outlines()
    {
        return this.aeth;
    }

    internal PdfPageContext Context()
    {
        return this.context;
    }

    internal byte[] FirstId()
    {
        return this.firstId;
    }

    internal byte[] SecondId()
    {
        return this.secondId;
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity.PdfSecurityOptions SecurityOptions()
    {
        return this.options.ajty();
    }

    internal StandardSecurityHandler Form()
    {
        // Close checks this value and writes the object only when it is non-null.
        return this.securityHandler;
    }

    internal void Form(StandardSecurityHandler value)
    {
        this.securityHandler = value;
    }
}
