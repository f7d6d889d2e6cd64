/*
 * Writes a PDF document to a stream. Construction writes the header and fills document info from
 * the settings. BeginPage and EndPage bracket one page at a time, and each page is written when it
 * ends. Close then writes resources, info, catalog, any security handler, the cross-reference
 * table and the trailer. A DocumentContext4 built around this writer is shared with the info,
 * catalog and pages, so calls must run in the order constructor, pages, Close.
 */
using System;
using LanvoDex.Actions;

internal class DocumentWriter2
{
  private ContentWriter2 writer;
  /// <summary>
  /// True only when this writer created the stream from a path, so Close closes it; a caller's
  /// stream stays open.
  /// </summary>
  private bool ownsStream;
  private PdfDocumentInfo info;
  private PdfCatalog catalog;
  private PdfPage2 currentPage;
  private PageResources pageResources;
  private DocumentContext4 context;
  private PdfResources resources;
  private PdfFontSet fonts;
  /// <summary>
  /// Two fresh GUIDs, 16 bytes each, written as hex in the trailer's ID line.
  /// </summary>
  private byte[] firstId;
  private byte[] secondId;
  private PdfSecurityHandler securityHandler;

  public DocumentWriter2(string path, PageResources settings) => this.Initialize(System.IO.File.Create(path), settings, true);

  public DocumentWriter2(System.IO.Stream stream, PageResources settings) => this.Initialize(stream, settings, false);

  public DocumentWriter2(PageResources settings)
    : this(new System.IO.MemoryStream(), settings)
  {
  }

  public void Close()
  {
    // Every object is written before the cross-reference table, so the table can list them; the
    // table's returned offset goes into the trailer's last line.
    this.resources.Write(this.writer);
    this.info.Write(this.writer);
    this.catalog.Write(this.writer);
    // The handler is written only when one was set through SetSecurityHandler.
    if (this.SecurityHandler() != null)
      ((PdfWritableObject) this.SecurityHandler()).Write(this.writer);
    int crossReferenceOffset = this.writer.WriteCrossReferenceTable();
    this.WriteTrailer(crossReferenceOffset);
    this.writer.Write(PdfNamedAction.b("", 8));
    if (this.ownsStream)
      this.writer.Close();
  }

  public void BeginPage(float width, float height)
  {
    // Pages cannot nest: a second BeginPage before EndPage throws.
    if (this.currentPage != null)
      throw new InvalidOperationException(PdfNamedAction.b("", 12));
    this.currentPage = new PdfPage2(this.context, width, height);
    // The page's label joins the catalog's page list now, while its content is written only at
    // EndPage.
    this.catalog.Pages().Add(this.currentPage.IndexLabel());
  }

  public void BeginPage(System.Drawing.SizeF size)
  {
    this.BeginPage(size.Width, size.Height);
  }

  public void EndPage()
  {
    if (this.currentPage == null)
      throw new InvalidOperationException(PdfNamedAction.b("", 12));
    // Finish completes the page before it is written, and clearing currentPage afterwards lets the
    // next BeginPage proceed.
    this.currentPage.Finish();
    ((PdfWritableObject) this.currentPage).Write(this.writer);
    this.currentPage = null;
  }

  private void Initialize(System.IO.Stream stream, PageResources settings, bool ownsStream)
  {
    this.ownsStream = ownsStream;
    this.pageResources = settings;
    // The context is created first because the info and catalog constructors take it.
    this.context = new DocumentContext4(this);
    this.writer = new ContentWriter2(stream);
    this.writer.Compression = settings.Compression;
    this.resources = new PdfResources();
    this.info = new PdfDocumentInfo(this.context);
    this.catalog = new PdfCatalog(this.context);
    this.writer.WriteLine(PdfNamedAction.b("", 18));
    // Only PdfA1b compliance adds a second header line of four fixed bytes ending in carriage
    // return and line feed.
    if (this.pageResources.Compliance() == LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfCompliance.PdfA1b)
    {
      this.writer.Write(PdfNamedAction.b("", 18));
      this.writer.WriteByte((byte) 200);
      this.writer.WriteByte((byte) 201);
      this.writer.WriteByte((byte) 202);
      this.writer.WriteByte((byte) 203);
      this.writer.WriteByte((byte) 13);
      this.writer.WriteByte((byte) 10);
    }
    this.info.SetTitle(this.pageResources.Title());
    this.info.SetAuthor(this.pageResources.Author());
    this.info.SetSubject(this.pageResources.Subject());
    this.info.SetProducer(NameComparer.ProductName());
    this.info.SetCreationDate(DateTime.UtcNow);
    this.info.SetKeywords(this.pageResources.Keywords());
    this.firstId = Guid.NewGuid().ToByteArray();
    this.secondId = Guid.NewGuid().ToByteArray();
  }

  private string ToHex(byte[] bytes)
  {
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(bytes.Length);
    foreach (byte value in bytes)
      stringBuilder.Append(Convert.ToString(value, 16).PadLeft(2, '0'));
    return stringBuilder.ToString().ToUpper();
  }

  private void WriteTrailer(int crossReferenceOffset)
  {
    this.writer.WriteLine(PdfNamedAction.b("", 12));
    this.writer.BeginDictionary();
    // The entries follow in order: the writer's object count, then references to the info and
    // catalog objects.
    this.writer.WriteNumberEntry(PdfNamedAction.b("", 12), this.writer.ObjectCount());
    this.writer.WriteReferenceEntry(PdfNamedAction.b("", 12), this.info.IndexLabel());
    this.writer.WriteReferenceEntry(PdfNamedAction.b("", 12), this.catalog.IndexLabel());
    string str1 = this.ToHex(this.FirstId());
    string str2 = this.ToHex(this.SecondId());
    this.writer.WriteLine(PdfNamedAction.b("", 12) + str1 + PdfNamedAction.b("", 12) + str2 + PdfNamedAction.b("", 12));
    // The security reference depends on the settings' security options being present.
    if (this.context.PageSettings().SecurityOptions() != null)
      this.writer.WriteReferenceEntry(PdfNamedAction.b("", 12), this.context.SecurityHandler().IndexLabel());
    this.writer.EndDictionary();
    this.writer.WriteNewLine();
    this.writer.WriteLine(PdfNamedAction.b("", 12));
    // The cross-reference offset closes the trailer as decimal text.
    this.writer.WriteLine(crossReferenceOffset.ToString());
  }

  public ContentWriter2 Writer()
  {
    return this.writer;
  }

  public System.IO.Stream OutputStream()
  {
    return this.writer.BaseStream();
  }

  public PdfDocumentInfo DocumentInfo()
  {
    return this.info;
  }

  public PageResources GetPageResources()
  {
    return this.pageResources;
  }

  public void SetPageResources(PageResources value)
  {
    // Replacing the settings does not refresh the metadata that Initialize already copied into
    // document info.
    this.pageResources = value;
  }

  public PdfPage2 CurrentPage()
  {
    return this.currentPage;
  }

  internal PdfContentStream ContentStream()
  {
    return this.Pages().ContentStream();
  }

  internal PdfResources Resources()
  {
    return this.resources;
  }

  internal PdfObjectTree ObjectTree()
  {
    return this.catalog.ObjectTree();
  }

  internal PdfPageList Pages()
  {
    return this.catalog.Pages();
  }

  internal PdfFontSet Fonts()
  {
    return this.fonts;
  }

  internal DocumentContext4 Context()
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
    return this.pageResources.SecurityOptions();
  }

  internal PdfSecurityHandler SecurityHandler()
  {
    return this.securityHandler;
  }

  internal void SetSecurityHandler(PdfSecurityHandler value)
  {
    this.securityHandler = value;
  }
}
