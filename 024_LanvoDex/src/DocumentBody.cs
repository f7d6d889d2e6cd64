/*
 * Reads and writes a document body: a required header, an always-present trailer, and optional
 * records, most of which appear only when their template matches the stream. ReadFields and
 * WriteFields walk the records in one fixed order, so both must change together. On write, the
 * header serves as a length prefix: it is emitted first as a placeholder and rewritten once
 * everything after it is written.
 */
using System.IO;
using LanvoDex.Actions;

class DocumentBody : RecordBase
{
  private ClientData header;
  private ContentRecord content;
  private TrailerRecord trailer;
  private ResourceRecord resources;
  private FontRecord fonts;
  private AnnotationRecord annotations;
  private PageRecord pages;
  private OutlineRecord outlines;
  private ImageRecord images;
  private TaggedRecord colors;
  private SignatureRecord links;
  private AnnotationRecord bookmarks;
  private PageRecord tags;

  public ClientData Header
  {
    get => this.header;
    set => this.header = value;
  }

  public ContentRecord Content
  {
    get => this.content;
    set => this.content = value;
  }

  public TrailerRecord Trailer
  {
    get => this.trailer;
    set => this.trailer = value;
  }

  public ResourceRecord Resources
  {
    get => this.resources;
    set => this.resources = value;
  }

  public FontRecord Fonts
  {
    get => this.fonts;
    set => this.fonts = value;
  }

  public AnnotationRecord Annotations
  {
    get => this.annotations;
    set => this.annotations = value;
  }

  public PageRecord Pages
  {
    get => this.pages;
    set => this.pages = value;
  }

  public OutlineRecord Outlines
  {
    get => this.outlines;
    set => this.outlines = value;
  }

  public ImageRecord Images
  {
    get => this.images;
    set => this.images = value;
  }

  public TaggedRecord Colors
  {
    get => this.colors;
    set => this.colors = value;
  }

  public SignatureRecord Links
  {
    get => this.links;
    set => this.links = value;
  }

  public AnnotationRecord Bookmarks
  {
    get => this.bookmarks;
    set => this.bookmarks = value;
  }

  public PageRecord Tags
  {
    get => this.tags;
    set => this.tags = value;
  }

  /// <summary>
  /// Builds the three-value template that ReadFields checks the stream against and that WriteFields
  /// turns into the Header, so a change here alters both the accepted and the emitted form.
  /// </summary>
  public static KeyValueSet CreateDefaultHeader()
  {
    KeyValueSet header = new KeyValueSet();
    header.SetAltShort((short) 15);
    header.SetShort(0);
    header.SetInt(61444);
    return header;
  }

  protected override void ReadFields(BinaryReader reader)
  {
    // The stream must open with this template; otherwise reading stops with an exception before
    // any field is filled.
    if (!KeyValueSet.ReadFrom(DocumentBody.CreateDefaultHeader(), reader))
      throw new System.Exception(PdfNamedAction.DecodeString("RSUtQ_SPVo", 4));
    this.Header.Read(reader);
    // Each optional record is created and read only when ReadFrom reports a match for its
    // template; otherwise the property keeps its current value.
    if (KeyValueSet.ReadFrom(ContentRecord.CreateHeader(), reader))
    {
      this.Content = new ContentRecord();
      this.Content.Read(reader);
    }
    // The trailer is read unconditionally, and its flags decide whether a resource record follows:
    // only when it has resources and is not detached.
    this.Trailer.Read(reader);
    if (this.Trailer.HasResources() && !this.Trailer.IsDetached())
    {
      this.Resources = new ResourceRecord();
      this.Resources.Read(reader);
    }
    if (KeyValueSet.ReadFrom(FontRecord.CreateHeader(), reader))
    {
      this.Fonts = new FontRecord();
      this.Fonts.Read(reader);
    }
    if (KeyValueSet.ReadFrom(AnnotationRecord.CreateHeader(), reader))
    {
      this.Annotations = new AnnotationRecord();
      this.Annotations.Read(reader);
    }
    if (KeyValueSet.ReadFrom(PageRecord.CreateHeader(), reader))
    {
      this.Pages = new PageRecord();
      this.Pages.Read(reader);
    }
    if (KeyValueSet.ReadFrom(OutlineRecord.CreateHeader(), reader))
    {
      this.Outlines = new OutlineRecord();
      this.Outlines.Read(reader);
    }
    if (KeyValueSet.ReadFrom(ImageRecord.CreateHeader(), reader))
    {
      this.Images = new ImageRecord();
      this.Images.Read(reader);
    }
    if (KeyValueSet.ReadFrom(TaggedRecord.BuildTemplate(), reader))
    {
      this.Colors = new TaggedRecord();
      this.Colors.Read(reader);
    }
    if (KeyValueSet.ReadFrom(SignatureRecord.BuildSignature(), reader))
    {
      this.Links = new SignatureRecord();
      this.Links.Read(reader);
    }
    if (KeyValueSet.ReadFrom(AnnotationRecord.CreateHeader(), reader))
    {
      this.Bookmarks = new AnnotationRecord();
      this.Bookmarks.Read(reader);
    }
    if (KeyValueSet.ReadFrom(PageRecord.CreateHeader(), reader))
    {
      this.Tags = new PageRecord();
      this.Tags.Read(reader);
    }
  }

  protected override void WriteFields(BinaryWriter writer)
  {
    // The header is rebuilt from the default template on every write, then written once as a
    // placeholder whose length is not yet known.
    this.Header = DocumentBody.CreateDefaultHeader().BuildKey();
    long position1 = writer.BaseStream.Position;
    this.Header.Write(writer);
    // Optional records are written only when non-null, in the same order ReadFields expects them.
    if (this.Content != null)
      this.Content.Write(writer);
    this.Trailer.Write(writer);
    if (this.Resources != null)
      this.Resources.Write(writer);
    if (this.Fonts != null)
      this.Fonts.Write(writer);
    if (this.Annotations != null)
      this.Annotations.Write(writer);
    if (this.Pages != null)
      this.Pages.Write(writer);
    if (this.Outlines != null)
      this.Outlines.Write(writer);
    if (this.Images != null)
      this.Images.Write(writer);
    if (this.Colors != null)
      this.Colors.Write(writer);
    if (this.Links != null)
      this.Links.Write(writer);
    if (this.Bookmarks != null)
      this.Bookmarks.Write(writer);
    if (this.Tags != null)
      this.Tags.Write(writer);
    // Seeks back to rewrite the header with the byte count after its first 8 bytes: a header
    // starting at 100 with the body ending at 500 stores 392. The stream must be seekable, and the
    // position is restored to the end afterwards.
    long position2 = writer.BaseStream.Position;
    writer.BaseStream.Position = position1;
    this.Header.SetLength(position2 - position1 - 8L);
    this.Header.Write(writer);
    writer.BaseStream.Position = position2;
  }

  /// <summary>
  /// Only header and trailer are created here because both are read and written unconditionally;
  /// the optional records start null.
  /// </summary>
  public DocumentBody()
  {
    this.header = new ClientData();
    this.trailer = new TrailerRecord();
  }
}
