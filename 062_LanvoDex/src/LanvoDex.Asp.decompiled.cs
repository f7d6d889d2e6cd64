using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// Holds a backing array plus a separate count, and only the first count entries are treated as
/// contents.
/// </summary>
internal class DoubleVector
{
  private double[] values;
  private int count;

  public override string ToString()
  {
    StringBuilder stringBuilder = new StringBuilder();
    // Joins the first count values with tab separators and adds no trailing tab. For example,
    // count 3 over {1.5, 2, 3} gives "1.5\t2\t3", and count 0 gives an empty string.
    for (int index = 0; index < this.count; ++index)
    {
      stringBuilder.Append(this.values[index]);
      if (index != this.count - 1)
        stringBuilder.Append('\t');
    }
    return stringBuilder.ToString();
  }

  internal int Count => this.count;

  /// <summary>
  /// Reads the backing array directly and never checks the index against Count, so only the array's
  /// own bounds raise an error.
  /// </summary>
  internal double this[int index] => this.values[index];
}
internal class FormatApplier : ElementList3
{
  internal override void AddChild(ElementList3 child)
  {
    // The child type is checked before anything else happens, so a rejected child leaves this
    // element unchanged.
    if (!(child is FlowGroup))
      throw new ArgumentException(PdfNamedAction.DecryptString("惉䔫失縭㭯䱱䱳䵵", 12));
    // A nonzero left margin from this element's format is pushed into the child as a
    // StyledContainer before the child is attached. A margin of zero adds nothing.
    if (this.Format().Contains(FormatAttributeEnum.LeftMargin))
    {
      float margin = (float) this.Format().GetValue(FormatAttributeEnum.LeftMargin);
      if (margin != 0f)
        child.AddChild(new StyledContainer(margin, false));
    }
    base.AddChild(child);
    // After attaching, the child's format receives this element's horizontal alignment, if one is
    // set. A child with no alignment of its own therefore inherits it.
    if (!this.Format().Contains(FormatAttributeEnum.HorizontalAlignment))
      return;
    child.Format().Add(FormatAttributeEnum.HorizontalAlignment, this.Format().GetValue(FormatAttributeEnum.HorizontalAlignment));
  }

  internal override void WriteTo(DocumentRenderer renderer)
  {
    // The pen comes from this element's format before any child renders, so every child draws with
    // it. BeginGroup is called only after all children have written.
    renderer.SetPen(this.Format());
    foreach (ElementList3 child in this)
      child.WriteTo(renderer);
    renderer.BeginGroup();
  }
}
internal class PageBlock : ElementList3
{
  internal override void WriteTo(DocumentRenderer renderer)
  {
    // Every child's output is placed between one BeginPage call and one EndPage call on the
    // renderer.
    renderer.BeginPage();
    foreach (ElementList3 child in this)
      child.WriteTo(renderer);
    renderer.EndPage();
  }
}
/// <summary>
/// Places list items into lists held in the shared container, or creates new lists there. New lists
/// are named from a counter kept per builder.
/// </summary>
internal class ListBuilder
{
  private int listCounter;
  private readonly ListContainer container;

  internal ListBuilder(ListContainer container) => this.container = container;

  internal LeafNode BuildList(ListItemSource source, out int level)
  {
    LeafNode list = null;
    level = source.Level();
    bool addLevelBlock = false;
    FormatAttributes format = this.CreateFormat(source);
    bool found = false;
    // Candidates are scanned in container order, and the first acceptable one takes the item.
    foreach (LeafNode candidate in this.container)
    {
      if (!source.BelongsTo(candidate.ListId()))
        continue;
      // When the item's level is at or beyond the candidate's level count, the item always joins
      // that list. NeedsNewLevel then decides whether a new level block is appended afterwards.
      if (source.Level() >= candidate.LevelCount())
      {
        addLevelBlock = source.NeedsNewLevel(candidate.ListId());
        found = true;
      }
      else
      {
        // For a level the candidate already has, the existing block there must be compatible with
        // the new format. Bullet lists are flagged to the check.
        ListLevelBlock levelBlock = (ListLevelBlock) candidate.GetLevel(source.Level());
        if (levelBlock.IsCompatible(format, candidate.Kind() == ListType.BulletList))
          found = true;
      }
      if (found)
      {
        list = candidate;
        candidate.Append(source);
        break;
      }
    }
    // When nothing matched, a new named list is initialized with the format and added to the
    // container. Level blocks are only appended to lists the item joined.
    if (!found)
    {
      list = new LeafNode(this.NextListName(), source);
      list.Initialize(format, source);
      this.container.AddChild(list);
    }
    else if (addLevelBlock)
    {
      list.AddChild(new ListLevelBlock(format, source));
    }
    return list;
  }

  private FormatAttributes CreateFormat(ListItemSource source)
  {
    FormatAttributes format = new FormatAttributes();
    // The font face, size and style come from the source element. The list level comes from the
    // item itself.
    format.Add(FormatAttributeEnum.FontFace, source.Element().Caption());
    format.Add(FormatAttributeEnum.FontSize, source.Element().Spacing());
    format.Add(FormatAttributeEnum.FontStyle, source.Element().TextStyle());
    format.Add(FormatAttributeEnum.ListLevel, source.Level());
    // For numbering style 0, the number format is the element text minus its last character, so
    // "1." becomes "1". An empty text makes Substring throw.
    if (source.NumberingStyle() == 0)
      format.Add(FormatAttributeEnum.ListNumberFormat, source.Element().Text().Substring(0, source.Element().Text().Length - 1));
    // The page is three Parent() steps up. The element's top-left corner is mapped into page
    // coordinates through ComputeOffset.
    LayoutElement page = source.Element().Parent().Parent().Parent();
    RectangleF bounds = source.Element().Bounds();
    PointF origin = page.ComputeOffset(new PointF(bounds.Left, bounds.Top));
    // The number sits at the mapped X position. The text and tab positions sit after the element's
    // width plus the item's indent. For example, X 72, width 10 and indent 8 give 90.
    format.Add(FormatAttributeEnum.ListNumberPosition, origin.X);
    format.Add(FormatAttributeEnum.ListTextPosition, origin.X + bounds.Width + source.Indent());
    format.Add(FormatAttributeEnum.ListTabPosition, origin.X + bounds.Width + source.Indent());
    return format;
  }

  private string NextListName()
  {
    // The counter is incremented before use, so the first list name ends in 1.
    ++this.listCounter;
    return PdfNamedAction.DecryptString("瀃娅䐇䌉䌋䔍堏䀑", 7) + this.listCounter.ToString();
  }
}
/// <summary>
/// The item count must be set through SetCount before Read, because Read loads exactly that many
/// items.
/// </summary>
internal class ItemListRecord : RecordBase
{
  private ArrayList items = new ArrayList();
  private ushort count;

  internal ArrayList Items() => this.items;

  internal ushort Count() => this.count;

  internal void SetCount(ushort value) => this.count = value;

  protected override void Read(BinaryReader reader)
  {
    // A leading 16-bit word is read and discarded. Then count items are loaded in order, and a
    // count of 0 reads nothing more.
    reader.ReadUInt16();
    int remaining = this.count;
    while (remaining > 0)
    {
      ItemRecord item = new ItemRecord();
      item.Load(reader);
      this.items.Add(item);
      --remaining;
    }
  }

  protected override void Write(BinaryWriter writer)
  {
    // Writes the constant 4 as the leading word, then each item in list order.
    writer.Write((ushort) 4);
    foreach (ItemRecord item in this.Items())
      item.Save(writer);
  }
}
internal class CellStyleRecord : RecordBase
{
  private PresetBorder foreColor = new PresetBorder();
  private PresetBorder backColor = new PresetBorder();
  private Ipat pattern;

  internal PresetBorder ForeColor() => this.foreColor;

  internal void SetForeColor(PresetBorder value) => this.foreColor = value;

  internal PresetBorder BackColor() => this.backColor;

  internal void SetBackColor(PresetBorder value) => this.backColor = value;

  internal Ipat Pattern() => this.pattern;

  internal void SetPattern(Ipat value) => this.pattern = value;

  /// <summary>
  /// Empty means both colour styles equal 31 and the pattern is Nil.
  /// </summary>
  internal bool IsEmpty()
  {
    return this.foreColor.Style() == 31 && this.backColor.Style() == 31 && this.pattern == Ipat.Nil;
  }

  protected override void Read(BinaryReader reader)
  {
    // The single word is packed as bits 0–4 for the fore style, bits 5–9 for the back style and
    // bits 10–15 for the pattern. For example, 0x0C41 gives fore 1, back 2 and pattern 3.
    ushort num = reader.ReadUInt16();
    this.ForeColor().Style((byte) (num & 31));
    this.BackColor().Style((byte) (num >> 5 & 31));
    this.SetPattern((Ipat) (num >> 10));
  }

  internal ShadingInfo ToShadingInfo()
  {
    ShadingInfo instance = new ShadingInfo();
    instance.SetBackColor(this.BackColor().BuildPreset());
    instance.SetForeColor(this.ForeColor().BuildPreset());
    instance.SetPattern(this.Pattern());
    return instance;
  }

  protected override void Write(BinaryWriter writer)
  {
    // Packs the same bit layout that Read unpacks, so values produced by Read round-trip.
    writer.Write((ushort) (this.ForeColor().Style() | this.BackColor().Style() << 5 | (int) this.Pattern() << 10));
  }
}
internal class TypedValueRecord : ArrayRecord
{
  internal TypedValueRecord(long size)
    : base(size)
  {
    // Each array item occupies 4 bytes.
    this.SetItemSize(4L);
  }

  protected override object ReadEntry(BinaryReader reader) => BinaryHelper.ReadUInt32(reader);

  protected override object ReadBlock(BinaryReader reader)
  {
    // The start position is remembered so that, after the header loads, the stream is repositioned
    // to exactly one item size further on. This holds however many bytes Load consumed.
    long position = reader.BaseStream.Position;
    RecordHeader2 instance = new RecordHeader2();
    instance.Load(reader);
    reader.BaseStream.Position = position + this.GetItemSize();
    return instance;
  }

  protected override void WriteEntry(BinaryWriter writer, object value) => BinaryHelper.WriteUInt32(writer, (long) value);

  protected override void WriteBlock(BinaryWriter writer, object value)
  {
    RecordHeader2 header = (RecordHeader2) value;
    header.Save(writer);
  }
}
internal class FlaggedRecord : RecordBase
{
  private bool flag;
  private ContainerRecord container;

  internal bool Flag() => this.flag;

  internal void SetFlag(bool value) => this.flag = value;

  internal ContainerRecord Container() => this.container;

  internal void SetContainer(ContainerRecord value) => this.container = value;

  protected override void Read(BinaryReader reader)
  {
    // Only a byte value of 1 counts as true, and any other value is false. Write emits 1 or 0.
    this.SetFlag(reader.ReadByte() == (byte) 1);
    // A container is loaded only when the following data matches the container header. Otherwise
    // Container stays null.
    if (MatchCriteria.Matches(ContainerRecord.CreateContainerHeader(), reader))
    {
      this.SetContainer(new ContainerRecord());
      this.Container().Load(reader);
    }
  }

  protected override void Write(BinaryWriter writer)
  {
    writer.Write(this.Flag() ? (byte) 1 : (byte) 0);
    // A null container writes only the flag byte.
    if (this.Container() != null)
      this.Container().Save(writer);
  }
}
internal class OffsetRecord : RecordBase
{
  private PropertyValue property = new PropertyValue();
  private long offset;

  public long Offset() => this.offset;

  public void SetOffset(long value) => this.offset = value;

  public PropertyValue Property() => this.property;

  public void SetProperty(PropertyValue value) => this.property = value;

  public OffsetRecord()
  {
  }

  /// <summary>
  /// Fills the property's id, blip flag and complex flag, alongside the offset that is written
  /// after the property.
  /// </summary>
  public OffsetRecord(long offset, int id, bool isBlipId, bool isComplex)
  {
    this.offset = offset;
    this.property.SetId(id);
    this.property.SetIsBlipId(isBlipId);
    this.property.SetIsComplex(isComplex);
  }

  protected override void Read(BinaryReader reader)
  {
    this.Property().Load(reader);
    this.SetOffset(BinaryHelper.ReadUInt32(reader));
  }

  protected override void Write(BinaryWriter writer)
  {
    this.Property().Save(writer);
    BinaryHelper.WriteUInt32(writer, this.Offset());
  }
}
internal class DrawingGroupRecord : RecordBase
{
  private ClusterList clusters = new ClusterList();
  private LongMetrics metrics = new LongMetrics();
  private sprỪ header = new sprỪ();

  internal ClusterList Clusters() => this.clusters;

  internal LongMetrics Metrics() => this.metrics;

  internal sprỪ Header() => this.header;

  internal void SetHeader(sprỪ value) => this.header = value;

  /// <summary>
  /// Read and Write share these header criteria: flag 0, code 0 and id 61446.
  /// </summary>
  public static MatchCriteria CreateHeader()
  {
    MatchCriteria instance = new MatchCriteria();
    instance.SetShortFlag(0);
    instance.SetShortCode(0);
    instance.SetIntId(61446);
    return instance;
  }

  protected override void Read(BinaryReader reader)
  {
    // The data must match the header criteria or an exception is thrown. Header, metrics and
    // clusters then load in the same order that Write saves them.
    if (!MatchCriteria.Matches(DrawingGroupRecord.CreateHeader(), reader))
      throw new Exception(PdfNamedAction.DecryptString("氁尣娅堇崉博䴍嘏䠑䰓䜕", 7));
    this.Header().Load(reader);
    this.Metrics().Load(reader);
    this.Clusters().Load(reader);
  }

  protected override void Write(BinaryWriter writer)
  {
    // The header is rebuilt from the criteria on every write, replacing any header that was
    // loaded.
    this.SetHeader(DrawingGroupRecord.CreateHeader().BuildEntry());
    // The offset is 16 plus 8 for each beta value beyond the first. For example, a beta of 3 gives
    // 32.
    this.Header().Offset(16L + (this.Metrics().GetBeta() - 1L) * 8L);
    this.Header().Save(writer);
    this.Metrics().Save(writer);
    this.Clusters().Save(writer);
  }
}
