using System;

using System.IO;
using System.Drawing.Drawing2D;

#if LANVODEX_015_JBIG2_COPY
// Out: the JBIG2 page-information segment of an outside JBIG2 decoder copy (JBIG2 decodes through PdfPig.Filters.Jbig2.PdfboxJbig2); no compiled file names it. The classes below stay.
internal class StreamHeader2 : ReaderBase
{
    private ChecksumCalculator calculator;
    private int striping;
    private ByteImage segment;
    private DefaultRegionFlags flags;
    private int height;
    private int width;
    private int yResolution;
    private int xResolution;

    internal StreamHeader2(Jbig2Decoder fvb)
      : base(fvb)
    {
      this.calculator = new ChecksumCalculator();
      this.flags = new DefaultRegionFlags();
    }

    internal DefaultRegionFlags Flags3
    {
      get
      {
        return this.flags;
      }
    }

    internal ByteImage Segment
    {
      get
      {
        return this.segment;
      }
    }

    public override void Render()
    {
      int length;
      int num = 7;
      short[] values = new short[4];
      this.Source.ReadShorts(values);
      this.width = this.calculator.ToInt32(values);
      values = new short[4];
      this.Source.ReadShorts(values);
      this.height = this.calculator.ToInt32(values);
      values = new short[4];
      this.Source.ReadShorts(values);
      this.xResolution = this.calculator.ToInt32(values);
      values = new short[4];
      this.Source.ReadShorts(values);
      this.yResolution = this.calculator.ToInt32(values);
      short flagBits = this.Source.ReadShort();
      this.flags.setFlags(flagBits);
      values = new short[2];
      this.Source.ReadShorts(values);
      this.striping = this.calculator.ToInt16(values);
      int linkValue = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
      if (this.height != -1)
        length = this.height;
      else
        length = this.striping & 32767;
      this.segment = new ByteImage(this.width, length, this.Buffer, this.Cursor, this.Table);
      this.segment.ApplyFlagValue(linkValue);
    }

    internal int PageWidth
    {
      get
      {
        return this.height;
      }
    }
  }
#endif

#if LANVODEX_015_UNNAMED_DRAWING_RECORDS
// Out: a drawing container record (header, body, footer) that no compiled file names; EncryptionEntry below stays.
  internal class ContainerRecord3 : SerializableBase
  {
    private PairRecord2 header;
    private BinaryRecord3 body;
    private RecordContainer footer;

    internal PairRecord2 Header
    {
      get
      {
        return this.header;
      }
      set
      {
        this.header = value;
      }
    }

    internal BinaryRecord3 Body
    {
      get
      {
        return this.body;
      }
      set
      {
        this.body = value;
      }
    }

    internal RecordContainer Footer
    {
      get
      {
        return this.footer;
      }
      set
      {
        this.footer = value;
      }
    }

    protected override void SerializeBody(BinaryReader A_0)
    {
      this.header.Read(A_0);
      this.Body.Read(A_0);
      this.Footer.RecordType = this.header.Head.RecordType;
      IShortVisitor visitor = this.Footer.Payload as IShortVisitor;
      visitor.Visit((short) this.header.Head.Instance);
      this.Footer.Read(A_0);
    }

    protected override void SerializeBody(BinaryWriter A_0)
    {
      this.header.Write(A_0);
      this.Body.Write(A_0);
      this.Footer.Write(A_0);
    }

    /// <summary>
    /// 默认构造函数;
    /// </summary>
    public ContainerRecord3()
    {
      this.header = new PairRecord2();
      this.body = new BinaryRecord3();
      this.footer = new RecordContainer();
    }
  }

#endif

#if LANVODEX_015_UNNAMED_DRAWING_RECORDS
// Out: a copy of the drawing property entry 015 AttributeRecord (14-bit id, two flags, complex-data record); 062 Frame's RecordEntry is its record header (RecordHeader).
  internal partial class RecordEntry : SerializableBase
  {
    private int code;
    private SerializableBase parent;
    private bool isLocked;
    private bool isVisible;

    /// <summary>
    /// 标志;
    /// </summary>
    public int Code
    {
      get
      {
        return this.code;
      }
      set
      {
        this.code = value;
      }
    }

    public bool IsLocked
    {
      get
      {
        return this.isLocked;
      }
      set
      {
        this.isLocked = value;
      }
    }

    public bool IsVisible
    {
      get
      {
        return this.isVisible;
      }
      set
      {
        this.isVisible = value;
      }
    }

    /// <summary>
    /// 访问属性标志;
    /// </summary>
    public Properties Attributes
    {
      get
      {
        return (Properties) (this.Code & (int) ushort.MaxValue);
      }
    }

    /// <summary>
    /// 返回节点;
    /// </summary>
    public SerializableBase Parent
    {
      get
      {
        return this.parent;
      }
      set
      {
        this.parent = value;
      }
    }

    protected override void SerializeBody(BinaryReader A_0)
    {
      int num = BinaryHelper.ReadUInt16Value(A_0);
      this.Code = num & 16383;
      this.IsLocked = (num >> 14 & 1) == 1;
      this.IsVisible = (num >> 15 & 1) == 1;
    }

    protected override void SerializeBody(BinaryWriter A_0)
    {
      int i = this.Code | (this.IsLocked ? 16384 : 0) | (this.IsVisible ? 32768 : 0);
      BinaryHelper.WriteInt16FromInt(A_0, i);
    }

    /// <summary>
    /// 类的构造函数;
    /// </summary>
    public RecordEntry()
    {
    }
  }
#endif

#if LANVODEX_015_UNNAMED_DRAWING_RECORDS
// Out: a drawing record chain (dictionary, object and stream records) that no compiled file names.
  internal class ActionChain : SerializableBase
  {
    private TableWriter dictionaryRecord;
    private HeaderRecord3 objectRecord;
    private TableDirectory2 streamRecord;
    private TextBlock2 arrayRecord;
    private CompositeRecord nameRecord;
    private DrawingRecordHeader listHolder;
    private DocumentRecord trailerRecord;

    internal TableWriter DictionaryRecordProperty
    {
      get
      {
        return this.dictionaryRecord;
      }
      set
      {
        this.dictionaryRecord = value;
      }
    }

    internal HeaderRecord3 ObjectRecordProperty
    {
      get
      {
        return this.objectRecord;
      }
      set
      {
        this.objectRecord = value;
      }
    }

    internal TableDirectory2 StreamRecordProperty
    {
      get
      {
        return this.streamRecord;
      }
      set
      {
        this.streamRecord = value;
      }
    }

    internal TextBlock2 ArrayRecordProperty
    {
      get
      {
        return this.arrayRecord;
      }
      set
      {
        this.arrayRecord = value;
      }
    }

    internal CompositeRecord NameRecordProperty
    {
      get
      {
        return this.nameRecord;
      }
      set
      {
        this.nameRecord = value;
      }
    }

    internal DrawingRecordHeader ListHolderProperty
    {
      get
      {
        return this.listHolder;
      }
      set
      {
        this.listHolder = value;
      }
    }

    internal DocumentRecord TrailerRecordProperty
    {
      get
      {
        return this.trailerRecord;
      }
      set
      {
        this.trailerRecord = value;
      }
    }

    /// <summary>
    /// 头内容;
    /// </summary>
    public static ValueStore CreateHeader()
    {
      ValueStore progID = new ValueStore();
      progID.ReplaceExtraShort(15);
      progID.ReplaceShort((short) 0);
      progID.ReplaceInt(61440);
      return progID;
    }

    protected override void SerializeBody(BinaryReader A_0)
    {
      int num = 1;
      if (!ValueStore.ReadAndMatch(ActionChain.CreateHeader(), A_0))
        throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
      this.ListHolderProperty.Read(A_0);
      if (ValueStore.ReadAndMatch(TableDirectory2.CreateHeader(), A_0))
      {
        this.StreamRecordProperty = new TableDirectory2();
        this.StreamRecordProperty.Read(A_0);
      }
      if (ValueStore.ReadAndMatch(TableWriter.CreateDefaultHeader(), A_0))
      {
        this.DictionaryRecordProperty = new TableWriter();
        this.DictionaryRecordProperty.Read(A_0);
      }
      if (ValueStore.ReadAndMatch(TextBlock2.CreateHeader(), A_0))
      {
        this.ArrayRecordProperty = new TextBlock2();
        this.ArrayRecordProperty.Read(A_0);
      }
      if (ValueStore.ReadAndMatch(CompositeRecord.CreateTag(), A_0))
      {
        this.NameRecordProperty = new CompositeRecord();
        this.NameRecordProperty.Read(A_0);
      }
      if (ValueStore.ReadAndMatch(HeaderRecord3.CreateDefaultHeader(), A_0))
      {
        this.ObjectRecordProperty = new HeaderRecord3();
        this.ObjectRecordProperty.Read(A_0);
      }
      if (ValueStore.ReadAndMatch(DocumentRecord.CreateDefault(), A_0))
      {
        this.TrailerRecordProperty = new DocumentRecord();
        this.TrailerRecordProperty.Read(A_0);
      }
    }

    protected override void SerializeBody(BinaryWriter A_0)
    {
      ValueStore progID = ActionChain.CreateHeader();
      this.ListHolderProperty = progID.BuildValueRecord();
      long position1 = A_0.BaseStream.Position;
      this.ListHolderProperty.Write(A_0);
      if (this.StreamRecordProperty != null)
        this.StreamRecordProperty.Write(A_0);
      if (this.DictionaryRecordProperty != null)
        this.DictionaryRecordProperty.Write(A_0);
      if (this.ArrayRecordProperty != null)
        this.ArrayRecordProperty.Write(A_0);
      if (this.NameRecordProperty != null)
        this.NameRecordProperty.Write(A_0);
      if (this.ObjectRecordProperty != null)
        this.ObjectRecordProperty.Write(A_0);
      if (this.TrailerRecordProperty != null)
        this.TrailerRecordProperty.Write(A_0);
      long position2 = A_0.BaseStream.Position;
      A_0.BaseStream.Position = position1;
      this.ListHolderProperty.Offset = position2 - position1 - 8L;
      this.ListHolderProperty.Write(A_0);
      A_0.BaseStream.Position = position2;
    }

    /// <summary>
    /// 默认构造函数;
    /// </summary>
    public ActionChain()
    {
      this.listHolder = new DrawingRecordHeader();
    }
  }

#endif

  internal class EncryptionEntry : BlipBinaryRecord
  {
    private short kind;

    public short Kind
    {
      get
      {
        return this.kind;
      }
    }

    public void SetKind(short value)
    {
      this.kind = value;
    }

    /// <summary>
    /// 默认构造函数;
    /// </summary>
    public EncryptionEntry()
    {
      this.Header = new DrawingRecordHeader();
    }

    /// <summary>
    /// 头内容;
    /// </summary>
    public static ValueStore CreateSignature()
    {
      ValueStore progID = new ValueStore();
      progID.ReplaceExtraShort(0);
      progID.AddShort(1130);
      progID.AddShort(1131);
      progID.AddShort(1762);
      progID.AddShort(1763);
      progID.ReplaceInt(61469);
      return progID;
    }

    /// <summary>
    /// 头内容;
    /// </summary>
    public virtual ValueStore CreateBuffer()
    {
      return EncryptionEntry.CreateSignature();
    }

    protected override void SerializeBody(BinaryReader A_0)
    {
      this.ReadPayload(A_0);
      this.Header.Read(A_0);
      this.Extra = A_0.ReadBytes(16);
      if (this.HasExtra)
        this.Trailer = A_0.ReadBytes(16);
      this.SetKind(BinaryHelper.ReadByteAsShort(A_0));
      this.Data = A_0.ReadBytes((int) this.Header.Offset);
    }

    protected override void SerializeBody(BinaryWriter A_0)
    {
      ValueStore progID = this.CreateBuffer();
      progID.ReplaceShort(this.ResolveCategory());
      this.Header = progID.BuildValueRecord();
      long position1 = A_0.BaseStream.Position;
      this.Header.Write(A_0);
      if (this.Extra != null)
        A_0.Write(this.Extra);
      if (this.Trailer != null)
        A_0.Write(this.Trailer);
      BinaryHelper.WriteByteFromShort(A_0, this.Kind);
      long position2 = A_0.BaseStream.Position;
      A_0.Write(this.Data);
      long position3 = A_0.BaseStream.Position;
      A_0.BaseStream.Position = position1;
      this.Header.Offset = position3 - position2 + this.ComputeLength();
      this.Header.Write(A_0);
      A_0.BaseStream.Position = position3;
    }

    protected override bool HasExtra => this.HasValidTag();

    protected virtual bool HasValidTag()
    {
      if (this.Header.Category == 1131)
        return true;
      return this.Header.Category == 1763;
    }

    protected virtual int ComputeLength()
    {
      if ((int) this.Header.Category == 1130 || (int) this.Header.Category == 1762)
        return 17;
      return 33;
    }

    protected virtual short ResolveCategory()
    {
      return this.Header.Category;
    }

    protected override void ReadPayload(BinaryReader A_0) => this.VerifySignature(A_0);

    protected virtual void VerifySignature(BinaryReader A_0)
    {
      int reason = 10;
      if (!ValueStore.ReadAndMatch(EncryptionEntry.CreateSignature(), A_0))
        throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", reason));
    }
  }

  internal class EncryptionEntryV2 : EncryptionEntry
  {
    /// <summary>
    /// 头内容;
    /// </summary>
    public static ValueStore CreateSignatureLegacy()
    {
      ValueStore progID = new ValueStore();
      progID.ReplaceExtraShort(0);
      progID.AddShort(1960);
      progID.AddShort(1961);
      progID.ReplaceInt(61471);
      return progID;
    }

    /// <summary>
    /// 头内容;
    /// </summary>
    public override ValueStore CreateBuffer()
    {
      return EncryptionEntryV2.CreateSignatureLegacy();
    }

    protected override bool HasValidTag()
    {
      return this.Header.Category == 1961;
    }

    protected override int ComputeLength()
    {
      if (this.Header.Category != 1960)
        return 33;
      return 17;
    }

    protected override short ResolveCategory()
    {
      int num1;
      if (this.Extra != null && this.Trailer != null)
        num1 = 1960;
      else
        num1 = 1961;
      return (short) num1;
    }

    protected override void VerifySignature(BinaryReader A_0)
    {
      int reason = 16;
      if (!ValueStore.ReadAndMatch(EncryptionEntryV2.CreateSignatureLegacy(), A_0))
        throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", reason));
    }

    public EncryptionEntryV2()
    {
    }
  }
