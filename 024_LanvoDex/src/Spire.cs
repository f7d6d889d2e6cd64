/// <summary>
/// Extracts text from a WMF metafile, and models metafile pens and shape text layout. WmfTextReader
/// plays a metafile and collects the text of comment escapes and ExtTextOut records into a string
/// collection. PenObject is filled from 16-bit or 32-bit pen or brush records, and turns its style
/// bits into a PenDefinition with dash, cap and join settings. RectangleProvider and
/// ShapeTextLayout give a builder its layout areas and layouters through IResultProvider.
/// ShapeTextLayout must run Layout before Build, because Build rotates the result using the
/// document and bounds that Layout stored, and AnchoringAdapter maps chart anchoring values onto
/// the layout's anchoring type.
/// </summary>
internal class WmfTextReader : BoundsCalculator3
{
  /// <summary>
  /// Escape function number whose payload is read as comment text; other escape functions are
  /// skipped.
  /// </summary>
  private const int CommentEscape = 15;
  /// <summary>
  /// ProcessRecord adds to this while the metafile plays, so ReadStrings must create it before Play
  /// starts.
  /// </summary>
  private System.Collections.Specialized.StringCollection strings;

  private WmfTextReader(byte[] A_0)
    : base(new Bounds3(A_0))
  {
  }

  /// <summary>
  /// Builds a reader over the metafile bytes and returns the strings found during one playback.
  /// </summary>
  internal static System.Collections.Specialized.StringCollection Load(byte[] A_0)
  {
    return new WmfTextReader(A_0).ReadStrings();
  }

  /// <summary>
  /// The collection is replaced first, so each call starts from an empty list. Play is given an
  /// empty size and false, and the strings come from ProcessRecord as records are played.
  /// </summary>
  private System.Collections.Specialized.StringCollection ReadStrings()
  {
    this.strings = new System.Collections.Specialized.StringCollection();
    ((MetafilePlayer) this).Play(new System.Drawing.SizeF(), false);
    return this.strings;
  }

  protected override bool ProcessRecord()
  {
    if (this.GetRecord().GetRecordType() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfEscape)
    {
      // Escape record layout: a signed 16-bit function number, then an unsigned 16-bit byte count,
      // then the payload.
      int escapeFunction = this.GetReader().ReadInt16();
      int byteCount = this.GetReader().ReadUInt16();
      if (escapeFunction == CommentEscape)
      {
        // The payload is decoded as ASCII and its last character is dropped, so a 6-byte payload
        // of five letters and a trailing terminator yields the five letters.
        string str = System.Text.Encoding.ASCII.GetString(this.GetReader().ReadBytes(byteCount));
        this.strings.Add(str.Substring(0, str.Length - 1));
      }
    }
    else if (this.GetRecord().GetRecordType() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfExtTextOut)
    {
      // ExtTextOut layout: the reference point is read and discarded, then the string length, then
      // the option flags.
      this.GetReader().ReadPointF();
      int length = this.GetReader().ReadUInt16();
      int options = this.GetReader().ReadInt16();
      // Any nonzero option value means a rectangle comes before the characters, so the reader must
      // move past it first.
      if (options != 0)
        this.GetReader().ReadRectangleLTRB();
      // A zero length adds nothing, so empty text runs leave no empty entries.
      if (length != 0)
        this.strings.Add(System.Text.Encoding.ASCII.GetString(this.GetReader().ReadBytes(length)));
    }
    // True is returned for every record, including record types this reader ignores.
    return true;
  }
}
/// <summary>
/// Holds the state of one GDI pen read from a metafile record and turns it into a PenDefinition for
/// drawing; the handle is stored but not interpreted here.
/// </summary>
internal class PenObject : IGdiObject
{
  /// <summary>
  /// Used as the pen color, and as the first color of the hatch brush for hatched pens.
  /// </summary>
  private ColorValue2 color;
  private int handle;
  private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle hatchStyle;
  /// <summary>
  /// Decoded pattern image, set only for DibPatternPt brushes and used by the Brushed pen type.
  /// </summary>
  private byte[] imageData;
  /// <summary>
  /// Chooses which brush CreateDrawPen builds; None makes it return null.
  /// </summary>
  private PenObject.PenType penType;
  /// <summary>
  /// Raw style bits; the style, end-cap and join masks pick out the dash, cap and join parts.
  /// </summary>
  private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle penStyle;
  private float width;

  /// <summary>
  /// These defaults give a solid black pen one unit wide with horizontal hatching. They apply until
  /// a Read or Set call replaces them.
  /// </summary>
  internal PenObject()
  {
    this.penStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Solid;
    this.width = 1f;
    this.color = ColorValue2.Black;
    this.hatchStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle.Horizontal;
    this.penType = PenObject.PenType.Solid;
  }

  /// <summary>
  /// The type only ever changes to None, and only when the style part of the bits equals Null. Any
  /// other style keeps the current type, so this must run after the reads that set penType.
  /// </summary>
  private void UpdatePenType()
  {
    if ((this.penStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.StyleMask) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Null)
      this.penType = PenObject.PenType.None;
  }

  /// <summary>
  /// Style values not listed here leave the definition's dash style unchanged.
  /// </summary>
  private static void ApplyDashStyle(PenDefinition A_0, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle A_1)
  {
    switch (A_1)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Dot:
        A_0.SetDashStyle(System.Drawing.Drawing2D.DashStyle.Dot);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Dash:
        A_0.SetDashStyle(System.Drawing.Drawing2D.DashStyle.Dash);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.DashDot:
        A_0.SetDashStyle(System.Drawing.Drawing2D.DashStyle.DashDot);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Solid:
        A_0.SetDashStyle(System.Drawing.Drawing2D.DashStyle.Solid);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.DashDotDot:
        A_0.SetDashStyle(System.Drawing.Drawing2D.DashStyle.DashDotDot);
        break;
    }
  }

  /// <summary>
  /// The Solid value under the end-cap mask gives round caps. Any value other than Solid,
  /// EndCapSquare or EndCapFlat throws, so CreateDrawPen fails on such bits. Both ends always get
  /// the same cap.
  /// </summary>
  private static void ApplyLineCap(PenDefinition A_0, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle A_1)
  {
    System.Drawing.Drawing2D.LineCap cap;
    if (A_1 == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Solid)
      cap = System.Drawing.Drawing2D.LineCap.Round;
    else if (A_1 == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.EndCapSquare)
      cap = System.Drawing.Drawing2D.LineCap.Square;
    else if (A_1 == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.EndCapFlat)
      cap = System.Drawing.Drawing2D.LineCap.Flat;
    else
      throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("MfInvalidEnumerationValue", 7));
    A_0.SetStartCap(cap);
    A_0.SetEndCap(cap);
  }

  /// <summary>
  /// Follows the same pattern as the caps: Solid under the join mask gives round joins, JoinBevel
  /// and JoinMiter map directly, and any other value throws.
  /// </summary>
  private static void ApplyLineJoin(PenDefinition A_0, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle A_1)
  {
    if (A_1 == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.Solid)
    {
      A_0.SetLineJoin(System.Drawing.Drawing2D.LineJoin.Round);
      return;
    }
    if (A_1 == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.JoinBevel)
    {
      A_0.SetLineJoin(System.Drawing.Drawing2D.LineJoin.Bevel);
      return;
    }
    if (A_1 == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.JoinMiter)
    {
      A_0.SetLineJoin(System.Drawing.Drawing2D.LineJoin.Miter);
      return;
    }
    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("MfInvalidEnumerationValue", 17));
  }

  /// <summary>
  /// Setting Null style bits turns the pen type to None.
  /// </summary>
  internal void SetPenStyle(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle A_0)
  {
    this.penStyle = A_0;
    this.UpdatePenType();
  }

  /// <summary>
  /// Only the color is replaced; the pen type and hatch style stay unchanged.
  /// </summary>
  internal void SetBrush(ColorValue2 A_0)
  {
    this.color = A_0;
  }

  LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType IGdiObject.GetObjectType()
  {
    return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Pen;
  }

  public int GetHandle()
  {
    return this.handle;
  }

  public void SetHandle(int A_0)
  {
    this.handle = A_0;
  }

  /// <summary>
  /// The 16-bit record holds the style, the width, an ignored 16-bit value, then an RGB color; no
  /// handle is read. Width is raised to at least 1, so a stored 0 gives a 1-unit pen.
  /// </summary>
  internal void ReadPen16(FontDataReader3 A_0)
  {
    this.penStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle) A_0.ReadInt16();
    this.width = (float) System.Math.Max((int) A_0.ReadInt16(), 1);
    A_0.ReadInt16();
    this.color = A_0.ReadRgbColor();
    this.UpdatePenType();
  }

  /// <summary>
  /// Like ReadPen16, but with 32-bit fields and a leading handle; a width of -3 or 0 becomes 1.
  /// </summary>
  internal void ReadPen32(EmfPlusStreamReader A_0)
  {
    this.handle = A_0.ReadInt32();
    this.penStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle) A_0.ReadInt32();
    this.width = (float) System.Math.Max(A_0.ReadInt32(), 1);
    A_0.ReadInt32();
    this.color = A_0.ReadRgbColor();
    this.UpdatePenType();
  }

  /// <summary>
  /// Field order is the handle, an ignored value, two values kept for image decoding, another
  /// ignored value, and then the style, width and brush style.
  /// </summary>
  internal void ReadBrushRecord(EmfPlusStreamReader A_0)
  {
    this.handle = A_0.ReadInt32();
    A_0.ReadInt32();
    int num1 = A_0.ReadInt32();
    A_0.ReadInt32();
    int num2 = A_0.ReadInt32();
    this.penStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle) (int) A_0.ReadUInt32();
    this.width = (float) System.Math.Max(A_0.ReadInt32(), 1);
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle brushStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle) (int) A_0.ReadUInt32();
    // Only solid and hatched brushes carry a color here. For other brush styles the 4-byte field
    // is skipped and the previous color stays.
    if (brushStyle == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Solid || brushStyle == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Hatched)
      this.color = A_0.ReadRgbColor();
    else
      A_0.ReadInt32();
    this.hatchStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle) A_0.ReadInt32();
    // This test checks for the Hatched bits, while the color test above needs an exact match.
    if ((brushStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Hatched) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Hatched)
      this.penType = PenObject.PenType.Hatched;
    // The counted integer array is read and discarded, which keeps the stream position right for
    // the fields that follow.
    A_0.ReadCountedInt32Array();
    if (brushStyle == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.DibPatternPt)
    {
      this.penType = PenObject.PenType.Brushed;
      A_0.ReadInt32();
      // The two values read near the start of the record are passed to the image decoder together
      // with the reader.
      this.imageData = ImageDecoder.Decode((System.IO.BinaryReader) A_0, num1, num2);
    }
    // Runs last, so Null style bits override the hatched or brushed type with None.
    this.UpdatePenType();
  }

  /// <summary>
  /// A_0 is the second color of the hatch brush and is unused for the other types. Dash, cap and
  /// join are applied after the brush is chosen. A None pen returns null before any of them, so its
  /// style bits never throw.
  /// </summary>
  internal PenDefinition CreateDrawPen(ColorValue2 A_0)
  {
    PenDefinition aobVar;
    switch (this.penType)
    {
      case PenObject.PenType.None:
        return null;
      case PenObject.PenType.Hatched:
        BrushBase xmVar = new HatchBrush2((System.Drawing.Drawing2D.HatchStyle) this.hatchStyle, this.color, A_0);
        aobVar = new PenDefinition(xmVar, this.width);
        break;
      case PenObject.PenType.Brushed:
        BrushBase textureBrush = new TextureBrush2(this.imageData, System.Drawing.Drawing2D.WrapMode.Tile);
        aobVar = new PenDefinition(textureBrush, this.width);
        break;
      default:
        aobVar = new PenDefinition(this.color, this.width);
        break;
    }
    // Each helper gets only its own masked part of the style bits.
    PenObject.ApplyDashStyle(aobVar, this.penStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.StyleMask);
    PenObject.ApplyLineCap(aobVar, this.penStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.EndCapMask);
    PenObject.ApplyLineJoin(aobVar, this.penStyle & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPenStyle.JoinMask);
    return aobVar;
  }

  /// <summary>
  /// None is the zero default, but the constructor starts every pen as Solid.
  /// </summary>
  private enum PenType
  {
    None,
    Solid,
    Hatched,
    Brushed,
  }
}
/// <summary>
/// Gives the builder one fixed rectangular area with a single column and no spacing between
/// columns.
/// </summary>
internal class RectangleProvider : IResultProvider
{
  private readonly ILayoutArea area;

  public RectangleProvider(System.Drawing.RectangleF A_0)
  {
    // The arguments follow the order used in ShapeTextLayout: column count, spacing between
    // columns, then bounds.
    this.area = new TransformMatrix4(1, 0.0, A_0);
  }

  /// <summary>
  /// Each call returns a new TextLineLayouter that refers to this provider.
  /// </summary>
  public LayoutBase Acquire()
  {
    return new TextLineLayouter(this);
  }

  /// <summary>
  /// Returns the same area on every call.
  /// </summary>
  public ILayoutArea Release()
  {
    return this.area;
  }
}
/// <summary>
/// Exposes a chart option set's anchoring as the layout's anchoring type.
/// </summary>
internal class AnchoringAdapter : SpanSet
{
  private readonly ChartOptionSet options;

  public AnchoringAdapter(ChartOptionSet A_0)
  {
    this.options = A_0;
  }

  LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType SpanSet.GetTextAnchoring()
  {
    return AnchoringAdapter.ConvertAnchor(this.options.GetAnchor());
  }

  /// <summary>
  /// Top, Center and Bottom map one to one; Justified, Distributed and any other value fall back to
  /// Top.
  /// </summary>
  private static LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType ConvertAnchor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType A_0)
  {
    switch (A_0)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Center:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Center;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Bottom:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Bottom;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Justified:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Distributed:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
    }
    return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
  }
}
/// <summary>
/// Lays out a shape's text in its body rectangle. The result is then turned for vertical text and
/// by the body rotation.
/// </summary>
internal class ShapeTextLayout : IResultProvider
{
  /// <summary>
  /// Build reads this builder's result from the most recent Layout.
  /// </summary>
  private readonly RecordBuilder builder;
  private readonly CacheHost cache;
  /// <summary>
  /// Text box after the scene transform, with width and height swapped for vertical text;
  /// ApplyTransform relies on that swap.
  /// </summary>
  private System.Drawing.RectangleF bounds;
  private Document2 document;
  private TransformMatrix4 area;

  public ShapeTextLayout(CacheHost A_0)
  {
    this.cache = A_0;
    this.builder = new RecordBuilder();
  }

  private bool IsVertical()
  {
    if (!this.IsVertical90())
      return this.IsVertical270();
    return true;
  }

  /// <summary>
  /// Vertical, EastAsianVertical and MongolianVertical all count as the 90-degree case; only
  /// Vertical270 counts as the other direction.
  /// </summary>
  private bool IsVertical90()
  {
    if (this.document.GetBodyProperties().GetTextVerticalType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical)
      return true;
    if (this.document.GetBodyProperties().GetTextVerticalType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.EastAsianVertical)
      return true;
    return this.document.GetBodyProperties().GetTextVerticalType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.MongolianVertical;
  }

  private bool IsVertical270()
  {
    return this.document.GetBodyProperties().GetTextVerticalType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical270;
  }

  /// <summary>
  /// Passes false as the flag handed to the builder.
  /// </summary>
  public void Layout(Document2 A_0, System.Drawing.RectangleF A_1)
  {
    this.Layout(A_0, A_1, false);
  }

  /// <summary>
  /// Stores the document and bounds that Build needs later. The area uses the body's column count
  /// and spacing, and this instance is passed to the builder as its provider.
  /// </summary>
  public void Layout(Document2 A_0, System.Drawing.RectangleF A_1, bool A_2)
  {
    this.document = A_0;
    this.bounds = this.GetTextBounds(A_1);
    this.area = new TransformMatrix4(A_0.GetBodyProperties().GetColumnNumber(), A_0.GetBodyProperties().GetSpaceBetweenColumns(), this.bounds);
    IEntryList a = new WrappedEntryList(A_0, this.cache);
    this.builder.Build(a, (IResultProvider) this, A_2);
  }

  /// <summary>
  /// The rotation is added after the builder has laid out the content in the unrotated, swapped
  /// box.
  /// </summary>
  public ContentElement Build()
  {
    ShapeGroup2 A_0 = this.builder.GetResult();
    this.ApplyTransform(A_0);
    return A_0;
  }

  /// <summary>
  /// Example: a scene rectangle 200 wide and 50 tall with vertical text becomes a box 50 wide and
  /// 200 tall at the same corner.
  /// </summary>
  private System.Drawing.RectangleF GetTextBounds(System.Drawing.RectangleF A_0)
  {
    System.Drawing.RectangleF rectangleF1 = this.document.GetBodyProperties().GetScene().Apply(A_0);
    if (this.IsVertical())
    {
      rectangleF1 = new System.Drawing.RectangleF(rectangleF1.X, rectangleF1.Y, rectangleF1.Height, rectangleF1.Width);
    }
    return rectangleF1;
  }

  /// <summary>
  /// The vertical turn is appended before the body rotation. With the 50 by 200 box above,
  /// Vertical90 rotates 90 degrees about the corner and shifts right by the box height, 200.
  /// Vertical270 rotates -90 degrees and shifts down by the box width, 50. In both cases the text
  /// lands back in the original 200 by 50 area.
  /// </summary>
  private void ApplyTransform(ShapeGroup2 A_0)
  {
    // A missing transform is created first, so the appended operations below have a matrix to act
    // on.
    if (A_0.GetTransform() == null)
      A_0.SetTransform(new TransformMatrix3());
    if (this.IsVertical())
    {
      float pDegrees = -90f;
      float pX = 0.0f;
      float pY = this.bounds.Width;
      if (this.IsVertical90())
      {
        pDegrees = 90f;
        pX = this.bounds.Height;
        pY = 0.0f;
      }
      A_0.GetTransform().RotateAt(pDegrees, new System.Drawing.PointF(this.bounds.X, this.bounds.Y), System.Drawing.Drawing2D.MatrixOrder.Append);
      A_0.GetTransform().Translate(pX, pY, System.Drawing.Drawing2D.MatrixOrder.Append);
    }
    // The body rotation turns about the centre of the unswapped area; for vertical text the
    // swapped sides are read back. The 200 by 50 example turns about X+100, Y+25.
    if (this.document.GetBodyProperties().GetRotation().GetAngle() != 0.0)
    {
      A_0.GetTransform().RotateAt((float) this.document.GetBodyProperties().GetRotation().GetAngle(), new System.Drawing.PointF(this.bounds.X + (this.IsVertical() ? this.bounds.Height : this.bounds.Width) / 2f, this.bounds.Y + (this.IsVertical() ? this.bounds.Width : this.bounds.Height) / 2f), System.Drawing.Drawing2D.MatrixOrder.Append);
    }
  }

  /// <summary>
  /// Each call returns a new TextFlowLayout.
  /// </summary>
  LayoutBase IResultProvider.Acquire()
  {
    return new TextFlowLayout();
  }

  /// <summary>
  /// Returns the area built by the most recent Layout, or null before any Layout call.
  /// </summary>
  ILayoutArea IResultProvider.Release()
  {
    return this.area;
  }
}
