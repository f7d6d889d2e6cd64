using System;
using System.Collections;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ActionCode : TextCursor
{
  public static ActionCode Action01 = new ActionCode(spr3215.ail(2000324324236542L, 7));
  public static ActionCode Action02 = new ActionCode(spr3215.ail(2000324328530813L, 7));
  public static ActionCode Action03 = new ActionCode(spr3215.ail(2000324324302931L, 7));
  public static ActionCode Action04 = new ActionCode(spr3215.ail(2000324324040784L, 7));
  public static ActionCode Action05 = new ActionCode(spr3215.ail(2000324328335083L, 7));
  public static ActionCode Action06 = new ActionCode(spr3215.ail(2000324331218601L, 7));
  public static ActionCode Action07 = new ActionCode(spr3215.ail(2000324324434956L, 7));
  public static ActionCode Action08 = new ActionCode(spr3215.ail(2000324330170323L, 7));
  public static ActionCode Action09 = new ActionCode(spr3215.ail(2000324330498059L, 7));
  public static ActionCode Action10 = new ActionCode(spr3215.ail(2000324326565836L, 7));
  public static ActionCode Action11 = new ActionCode(spr3215.ail(2000324326958105L, 7));
  public static ActionCode Action12 = new ActionCode(spr3215.ail(2000324330826853L, 7));
  public static ActionCode Action13 = new ActionCode(spr3215.ail(2000324330958433L, 7));
  public static ActionCode Action14 = new ActionCode(spr3215.ail(2000324325975779L, 7));
  public static ActionCode Action15 = new ActionCode(spr3215.ail(2000324326434177L, 7));
  public static ActionCode Action16 = new ActionCode(spr3215.ail(2000324327352933L, 7));
  public static ActionCode Action17 = new ActionCode(spr3215.ail(2000324331086091L, 7));
  public static ActionCode Action18 = new ActionCode(spr3215.ail(2000324323843933L, 7));
  public static ActionCode Action19 = new ActionCode(spr3215.ail(2000324327877219L, 7));
  public static ActionCode Action20 = new ActionCode(spr3215.ail(2000324323650761L, 7));
  public static ActionCode Action21 = new ActionCode(spr3215.ail(2000324327745893L, 7));
  public static ActionCode Action22 = new ActionCode(spr3215.ail(2000324330695163L, 7));
  public static ActionCode Action23 = new ActionCode(spr3215.ail(2000324327876661L, 7));
  public static ActionCode Action24 = new ActionCode(spr3215.ail(2000324327810183L, 7));
  public static ActionCode Action25 = new ActionCode(spr3215.ail(2000324323455884L, 7));
  public static ActionCode Action26 = new ActionCode(spr3215.ail(2000324328333523L, 7));
  public static ActionCode Action27 = new ActionCode(spr3215.ail(2000324327745376L, 7));
  public static ActionCode Action28 = new ActionCode(spr3215.ail(2000324325910738L, 7));
  public static ActionCode Action29 = new ActionCode(spr3215.ail(2000324323782322L, 7));
  public static ActionCode Action30 = new ActionCode(spr3215.ail(2000324331413192L, 7));
  public static int PrimaryLevel = 1;
  public static int SecondaryLevel = 2;
  public static int TertiaryLevel = 3;
  public static int DefaultKind = 1;
  public static int AltKind = 2;
  public static bool IsEnabled = false;
  public static int BaseOffset = 0;
  public static int StepSize = 1;
  public static int MaxDepth = 16;
  public static int MinDepth = 0;
  public static bool IsLocked = false;
  public static ActionCode Action31 = new ActionCode(spr3215.ail(2000324323652811L, 7));
  public static ActionCode Action32 = new ActionCode(spr3215.ail(2000324324171920L, 7));
  public static ActionCode Action33 = new ActionCode(spr3215.ail(2000324324238618L, 7));
  public static ActionCode Action34 = new ActionCode(spr3215.ail(2000324327483904L, 7));
  public static ActionCode Action35 = new ActionCode(spr3215.ail(2000324323847545L, 7));
  public static ActionCode Action36 = new ActionCode(spr3215.ail(2000324324301271L, 7));
  public string label = "";
  public ActionCode(string name)
    : base(name)
  {
  }
}

internal class SampledRange : IRangeChecker
{
  private double[] values;
  private double[] weights;
  private double minimum;
  private double maximum;

  public SampledRange(double[] values, double[] weights, double minimum, double maximum)
  {
    if (values != null)
      this.values = (double[]) values.Clone();
    if (weights != null)
      this.weights = (double[]) weights.Clone();
    this.minimum = minimum;
    this.maximum = maximum;
  }

  public double[] Values
  {
    get
    {
      return this.values;
    }
  }

  public double[] Weights
  {
    get
    {
      return this.weights;
    }
  }

  public double Minimum
  {
    get
    {
      return this.minimum;
    }
  }

  public double Maximum
  {
    get
    {
      return this.maximum;
    }
  }

  public bool IsInRange(double value)
  {
    for (int index = 0; index < this.values.Length; index += 2)
    {
      double first = this.values[index];
      double second = this.values[index + 1];
      if (value >= first - SolverSettings.GetInstance().GetRatio() && value <= second + SolverSettings.GetInstance().GetRatio())
        return true;
      if (value <= first + SolverSettings.GetInstance().GetRatio() && value >= second - SolverSettings.GetInstance().GetRatio())
        return true;
    }
    for (int index = 0; index < this.weights.Length; index += 2)
    {
      double first = this.weights[index];
      double second = this.weights[index + 1];
      if (value >= first - SolverSettings.GetInstance().GetRatio() && value <= second + SolverSettings.GetInstance().GetRatio())
        return true;
      if (value <= first + SolverSettings.GetInstance().GetRatio() && value >= second - SolverSettings.GetInstance().GetRatio())
        return true;
    }
    return false;
  }

  public double Identity(double value)
  {
    return value;
  }
}

internal class BinaryEntry
{
  private string name;
  private byte[] data;

  public string Name
  {
    get
    {
      return this.name;
    }
    set
    {
      this.name = value;
    }
  }

  public byte[] Data
  {
    get
    {
      return this.data;
    }
    set
    {
      this.data = value;
    }
  }
}

internal class TypedItem
{
  private object value;
  private ArrayItemTypeEnum kind;
  private int index;

  public object Value
  {
    get
    {
      return this.value;
    }
    set
    {
      this.value = value;
    }
  }

  public int Index
  {
    get
    {
      return this.index;
    }
    set
    {
      this.index = value;
    }
  }

  public ArrayItemTypeEnum Kind
  {
    get
    {
      return this.kind;
    }
    set
    {
      this.kind = value;
    }
  }
}

internal class TypedItemList : CollectionBase
{
  public TypedItem this[int index]
  {
    get
    {
      return (TypedItem) this.List[index];
    }
    set
    {
      this.List[index] = value;
    }
  }

  public void Add(TypedItem item)
  {
    this.List.Add(item);
  }
}

#if LANVODEX_015_TYPE1_OBJECT_PARSER
// Out: a Type 1 font object parser (with its charstring writer Type1CharstringWriter.cs, LanvoDex.Front.props) named by no compiled file.
internal class Type1ObjectParser : SourcedNode, ContainerNode, IByteWriter
{
  private TypedItem currentItem;
  private ArrayList items;
  private Stack pendingNames;

  public Type1ObjectParser(FontContext context, SourcedNode parent)
    : base(context, parent)
  {
    byte[] bytes = Encoding.ASCII.GetBytes(spr3215.ail(6597069768239L, 12));
    this.StartMarkers = new byte[][] { bytes };
    this.EndMarkers = new byte[][] { Encoding.ASCII.GetBytes(spr3215.ail(3799912186503178L, 12)), Encoding.ASCII.GetBytes(spr3215.ail(3799912186899407L, 12)), Encoding.ASCII.GetBytes(spr3215.ail(3799912186633264L, 12)), Encoding.ASCII.GetBytes(spr3215.ail(3799912186765723L, 12)), Encoding.ASCII.GetBytes(spr3215.ail(3799912186701164L, 12)), Encoding.ASCII.GetBytes(spr3215.ail(3799912186368351L, 12)), Encoding.ASCII.GetBytes(spr3215.ail(3799912186168734L, 12)) };
    this.SetChildren(new PatternNode[3]
    {
      new NumberCaptureFilter(this, context.agnj()),
      new AsciiTextWriter2(this, context.agnj()),
      new Type1CharstringWriter(context, this)
    });
  }

  public Stack PendingNames
  {
    get
    {
      return this.pendingNames;
    }
    set
    {
      this.pendingNames = value;
    }
  }

  public TypedItem CurrentItem
  {
    get
    {
      return this.currentItem;
    }
    set
    {
      this.currentItem = value;
    }
  }

  public override void __n0e17daca5f3e175f448bacac()
  {
    this.pendingNames = new Stack();
    this.currentItem = new TypedItem();
    this.items = new ArrayList();
    this.Reset();
  }

  protected override byte[] ReadItemBytes(int position, out int length)
  {
    byte[] segment = this.ExtractSegment(position, out length);
    if (segment != null)
    {
      if (ByteArrayHelper.BytesEqual(segment, Encoding.ASCII.GetBytes(spr3215.ail(2611687370383L, 14))) || ByteArrayHelper.BytesEqual(segment, Encoding.ASCII.GetBytes(spr3215.ail(2611687369598L, 14))) || ByteArrayHelper.BytesEqual(segment, Encoding.ASCII.GetBytes(spr3215.ail(2611687368945L, 14))) || ByteArrayHelper.BytesEqual(segment, Encoding.ASCII.GetBytes(spr3215.ail(2611687368159L, 14))))
        this.currentItem.Kind = ArrayItemTypeEnum.PSProcedureItem;
      else
        this.currentItem.Kind = ArrayItemTypeEnum.EncodingItem;
    }
    return segment;
  }

  protected override void RecordItem(int index)
  {
    this.items.Add(this.Data[index]);
    base.AdvancePosition(index);
  }

  public override void HandleToken(object token)
  {
    NumberCaptureFilter numberFilter = token as NumberCaptureFilter;
    Type1CharstringWriter charstringWriter = token as Type1CharstringWriter;
    AsciiTextWriter2 textWriter = token as AsciiTextWriter2;
    if (numberFilter != null)
    {
      this.currentItem.Index = (int) numberFilter.NumericValue;
      this.PendingNames.Push(numberFilter.NumericValue);
    }
    else if (charstringWriter != null)
    {
      this.currentItem.Value = charstringWriter.GetEncodedData;
    }
    else if (textWriter != null)
    {
      this.currentItem.Value = Encoding.ASCII.GetBytes(textWriter.Text);
    }
    base.__n5feceb66ffc86f38d952786c(token);
  }
}
#endif

internal class CoefficientSet
{
  private double[] coefficients;

  public double[] Coefficients
  {
    get
    {
      return this.coefficients;
    }
    set
    {
      this.coefficients = value;
    }
  }

  public double[] phs() { return Coefficients; }
}

internal class ParseException2 : FontException2
{
  public ParseException2()
  {
  }

  public ParseException2(string message)
    : base(message)
  {
  }

  public ParseException2(string message, Exception innerException)
    : base(message, innerException)
  {
  }

  public ParseException2(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    : base(info, context)
  {
  }
}

internal class FontParseException4 : ParseException2
{
  public FontParseException4()
  {
  }

  public FontParseException4(string message)
    : base(message)
  {
  }

  public FontParseException4(string message, Exception innerException)
    : base(message, innerException)
  {
  }

  public FontParseException4(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    : base(info, context)
  {
  }
}

internal class GlyphIndexMap : CmapSubtable
{
  private ushort firstCode;
  private ushort entryCount;
  private ushort[] glyphIds;

  public GlyphIndexMap()
    : base((ushort) 3, (ushort) 1)
  {
  }

  public GlyphIndexMap(ushort platformId, ushort encodingId)
    : base(platformId, encodingId)
  {
  }

  internal override void Read(BigEndianReader reader)
  {
    reader.ReadUInt16();
    reader.ReadUInt16();
    this.firstCode = reader.ReadUInt16();
    this.entryCount = reader.ReadUInt16();
    this.glyphIds = new ushort[this.entryCount];
    for (int index = 0; index < this.entryCount; ++index)
      this.glyphIds[index] = reader.ReadUInt16();
    base.Read(reader);
  }

  public override int GetGlyphIndex(char character)
  {
    if (character >= this.firstCode && character < this.firstCode + this.entryCount)
      return this.glyphIds[character - this.firstCode];
    return 0;
  }
}

internal class EncodingException : InvalidFontException
{
  public EncodingException()
  {
  }

  public EncodingException(string message)
    : base(message)
  {
  }

  public EncodingException(string message, Exception innerException)
    : base(message, innerException)
  {
  }

  public EncodingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    : base(info, context)
  {
  }
}

internal class ParseState
{
  public int start;
  public int end;
  public int depth;
  public int level;
  public int count;
  public short tag;
  public char opening;
  public char closing;
  public object payload;

  public ParseState()
  {
    this.depth = 0;
    this.level = 0;
    this.count = 0;
    this.tag = 0;
    this.opening = char.MinValue;
    this.closing = char.MinValue;
    this.payload = null;
    this.start = 0;
    this.end = 0;
  }
}

internal class Point2D : EntryItem
{
  private double x;
  private double y;
  private TokenRuleCollection owner;

  public Point2D(double x, double y)
  {
    this.x = x;
    this.y = y;
  }

  public double X
  {
    get
    {
      return this.x;
    }
    set
    {
      this.x = value;
    }
  }

  public double Y
  {
    get
    {
      return this.y;
    }
    set
    {
      this.y = value;
    }
  }

  public TokenRuleCollection Tag
  {
    get
    {
      return this.owner;
    }
    set
    {
      this.owner = value;
    }
  }

  public EntryItem Duplicate()
  {
    return new Point2D(this.x, this.y);
  }

  public void Offset(double dx, double dy)
  {
    this.x += dx;
    this.y += dy;
  }

  public void Transform(AffineMatrix matrix)
  {
    matrix.Transform(this.x, this.y, out this.x, out this.y);
  }

  public object Clone()
  {
    return new Point2D(this.x, this.y);
  }
}

internal class ResourceHolder2
{
  private TableOptions resource;

  public ResourceHolder2()
  {
    this.resource = new TableOptions();
  }

  public TableOptions Resource
  {
    get
    {
      return this.resource;
    }
  }
}

internal class Size2D : Coordinate2
{
  private double width;
  private double height;

  public Size2D(double width, double height)
  {
    this.width = width;
    this.height = height;
  }

  public double Width
  {
    get
    {
      return this.width;
    }
  }

  public double Height
  {
    get
    {
      return this.height;
    }
  }
}

internal partial struct BigEndianUInt16
{
  private ushort value;

  public static BigEndianUInt16 FromUInt16(ushort value)
  {
    return new BigEndianUInt16()
    {
      value = (ushort) ((value & 0xFF) << 8 | value >> 8)
    };
  }

  public static ushort ToUInt16(BigEndianUInt16 number)
  {
    return number.value;
  }
}

internal struct BigEndianUInt32
{
  private uint value;

  public static BigEndianUInt32 FromUInt32(uint value)
  {
    return new BigEndianUInt32()
    {
      value = (value & 0xFFu) << 24 | (value & 0xFF00u) << 8 | (value & 0xFF0000u) >> 8 | value >> 24
    };
  }

  public static uint ToUInt32(BigEndianUInt32 number)
  {
    return number.value;
  }

  public static byte[] ToBytes(BigEndianUInt32 number)
  {
    byte[] bytes = new byte[4];
    long raw = number.value;
    bytes[3] = (byte) (raw & 0xFF);
    bytes[2] = (byte) (raw >> 8 & 0xFF);
    bytes[1] = (byte) (raw >> 16 & 0xFF);
    bytes[0] = (byte) (raw >> 24 & 0xFF);
    return bytes;
  }
}
