/// <summary>
/// Reads and writes a container record: a required header and trailer, then up to eleven optional
/// child records in a fixed order. ReadFields first checks the stream against the signature from
/// CreateDefault, then creates each optional child only when RecordBuilder.IsNext matches it.
/// WriteFields writes whichever children are non-null, in the same order. The header's length is
/// unknown until the children are written, so WriteFields writes the header twice and fills in the
/// byte count the second time. The constructor creates the header and trailer, so they are null
/// only if a setter clears them.
/// </summary>
internal class RecordContainer : OperationBase
{
  private RecordHeader header;
  private RecordBody body;
  private RecordTrailer trailer;
  private TableRecord2 table;
  private EntryRecord entries;
  private IndexRecord index;
  private MetadataRecord metadata;
  private ExtraRecord extras;
  private LinkRecord links;
  private OutlineRecord outline;
  private PageRecord pages;
  /// <summary>
  /// This is the second IndexRecord slot, filled only when another IndexRecord follows the pages
  /// position in the stream.
  /// </summary>
  private IndexRecord resources;
  private MetadataRecord annotations;

  public RecordHeader GetHeader()
  {
    return this.header;
  }

  public void SetHeader(RecordHeader value)
  {
    this.header = value;
  }

  public RecordBody GetBody()
  {
    return this.body;
  }

  public void SetBody(RecordBody value)
  {
    this.body = value;
  }

  public RecordTrailer GetTrailer()
  {
    return this.trailer;
  }

  public void SetTrailer(RecordTrailer value)
  {
    this.trailer = value;
  }

  public TableRecord2 GetTable()
  {
    return this.table;
  }

  public void SetTable(TableRecord2 value)
  {
    this.table = value;
  }

  public EntryRecord GetEntries()
  {
    return this.entries;
  }

  public void SetEntries(EntryRecord value)
  {
    this.entries = value;
  }

  public IndexRecord GetIndex()
  {
    return this.index;
  }

  public void SetIndex(IndexRecord value)
  {
    this.index = value;
  }

  public MetadataRecord GetMetadata()
  {
    return this.metadata;
  }

  public void SetMetadata(MetadataRecord value)
  {
    this.metadata = value;
  }

  public ExtraRecord GetExtras()
  {
    return this.extras;
  }

  public void SetExtras(ExtraRecord value)
  {
    this.extras = value;
  }

  public LinkRecord GetLinks()
  {
    return this.links;
  }

  public void SetLinks(LinkRecord value)
  {
    this.links = value;
  }

  public OutlineRecord GetOutline()
  {
    return this.outline;
  }

  public void SetOutline(OutlineRecord value)
  {
    this.outline = value;
  }

  public PageRecord GetPages()
  {
    return this.pages;
  }

  public void SetPages(PageRecord value)
  {
    this.pages = value;
  }

  public IndexRecord GetResources()
  {
    return this.resources;
  }

  public void SetResources(IndexRecord value)
  {
    this.resources = value;
  }

  public MetadataRecord GetAnnotations()
  {
    return this.annotations;
  }

  public void SetAnnotations(MetadataRecord value)
  {
    this.annotations = value;
  }

  /// <summary>
  /// Builds the signature that ReadFields uses to recognize this record and that WriteFields uses
  /// to make a fresh header. The version, instance and type values are all part of that match.
  /// </summary>
  public static RecordBuilder CreateDefault()
  {
    RecordBuilder builder = new RecordBuilder();
    builder.SetVersion(15);
    builder.SetInstance((short) 0);
    builder.SetType(61444);
    return builder;
  }

  protected override void ReadFields(System.IO.BinaryReader reader)
  {
    // Reading stops with an exception when the stream does not start with this container's
    // signature.
    if (!RecordBuilder.IsNext(RecordContainer.CreateDefault(), reader))
      throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
    this.GetHeader().Read(reader);
    if (RecordBuilder.IsNext(RecordBody.CreateDefault(), reader))
    {
      this.SetBody(new RecordBody());
      this.GetBody().Read(reader);
    }
    this.GetTrailer().Read(reader);
    // A table is read only for a trailer that is a group but not the root.
    if (this.GetTrailer().IsGroup() && !this.GetTrailer().IsRoot())
    {
      this.SetTable(new TableRecord2());
      this.GetTable().Read(reader);
    }
    // Each remaining child is optional and checked in this fixed order, so a child that appears
    // earlier in the stream than its place here is not read by this method.
    if (RecordBuilder.IsNext(EntryRecord.CreateDefault(), reader))
    {
      this.SetEntries(new EntryRecord());
      this.GetEntries().Read(reader);
    }
    if (RecordBuilder.IsNext(IndexRecord.CreateDefault(), reader))
    {
      this.SetIndex(new IndexRecord());
      this.GetIndex().Read(reader);
    }
    if (RecordBuilder.IsNext(MetadataRecord.CreateDefault(), reader))
    {
      this.SetMetadata(new MetadataRecord());
      this.GetMetadata().Read(reader);
    }
    if (RecordBuilder.IsNext(ExtraRecord.CreateDefault(), reader))
    {
      this.SetExtras(new ExtraRecord());
      this.GetExtras().Read(reader);
    }
    if (RecordBuilder.IsNext(LinkRecord.CreateDefault(), reader))
    {
      this.SetLinks(new LinkRecord());
      this.GetLinks().Read(reader);
    }
    if (RecordBuilder.IsNext(OutlineRecord.CreateDefault(), reader))
    {
      this.SetOutline(new OutlineRecord());
      this.GetOutline().Read(reader);
    }
    if (RecordBuilder.IsNext(PageRecord.CreateDefault(), reader))
    {
      this.SetPages(new PageRecord());
      this.GetPages().Read(reader);
    }
    // IndexRecord is tested a second time: the first match went to index, so a second one here
    // becomes resources. Metadata and annotations below follow the same rule.
    if (RecordBuilder.IsNext(IndexRecord.CreateDefault(), reader))
    {
      this.SetResources(new IndexRecord());
      this.GetResources().Read(reader);
    }
    if (RecordBuilder.IsNext(MetadataRecord.CreateDefault(), reader))
    {
      this.SetAnnotations(new MetadataRecord());
      this.GetAnnotations().Read(reader);
    }
  }

  protected override void WriteFields(System.IO.BinaryWriter writer)
  {
    // The header is replaced by a freshly built one, so any header read earlier is not written
    // back.
    this.SetHeader(RecordContainer.CreateDefault().Build());
    // position1 marks where the header starts so the header can be rewritten once the length is
    // known, which needs a seekable stream.
    long position1 = writer.BaseStream.Position;
    this.GetHeader().Write(writer);
    if (this.GetBody() != null)
      this.GetBody().Write(writer);
    this.GetTrailer().Write(writer);
    // The table is written whenever it is set, without checking the trailer flags that ReadFields
    // uses to decide whether to read one.
    if (this.GetTable() != null)
      this.GetTable().Write(writer);
    if (this.GetEntries() != null)
      this.GetEntries().Write(writer);
    if (this.GetIndex() != null)
      this.GetIndex().Write(writer);
    if (this.GetMetadata() != null)
      this.GetMetadata().Write(writer);
    if (this.GetExtras() != null)
      this.GetExtras().Write(writer);
    if (this.GetLinks() != null)
      this.GetLinks().Write(writer);
    if (this.GetOutline() != null)
      this.GetOutline().Write(writer);
    if (this.GetPages() != null)
      this.GetPages().Write(writer);
    if (this.GetResources() != null)
      this.GetResources().Write(writer);
    if (this.GetAnnotations() != null)
      this.GetAnnotations().Write(writer);
    long position2 = writer.BaseStream.Position;
    writer.BaseStream.Position = position1;
    // The stored length leaves out the first 8 bytes written. For example, a header at 100 and an
    // end at 180 stores 72.
    this.GetHeader().SetLength(position2 - position1 - 8L);
    this.GetHeader().Write(writer);
    // Restores the end position so that later writes follow this record instead of overwriting it.
    writer.BaseStream.Position = position2;
  }

  public RecordContainer()
  {
    this.header = new RecordHeader();
    this.trailer = new RecordTrailer();
  }
}
