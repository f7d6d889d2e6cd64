/*
 * Interprets a sequence of operator names against a numeric operand stack to build one glyph's
 * outline. WriteText maps each name to a handler through a shared dictionary that is built on
 * first use. Most handlers check the operand count with CountChecker, pop their operands from the
 * stack reached through the base Transform(), and then either report through the base Layer() or
 * pass relative moves, lines and curves from PathOperations into a ContentStream2. InitializeState
 * creates a fresh stream, path builder and coordinate buffer, and the width-setting handlers call
 * it again, so they restart the outline. SetGraphicsState runs stored subroutine data through
 * ApplyState, and ShowGlyphs merges the contours of two other glyphs into this one.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

/// <summary>
/// Operands come off the stack last-pushed first, so a handler's first Pop returns the operand
/// written just before its operator.
/// </summary>
internal class ContentInterpreter : ForwardingNode
{
  /// <summary>
  /// Receives each outline piece. InitializeState replaces it, so handlers always append to the
  /// stream that was created most recently.
  /// </summary>
  private ContentStream2 stream;
  /// <summary>
  /// Collects points while IsOpen is true. RenderTextArray selector 1 opens it, and selector 0
  /// finishes it and flushes its segments into stream.
  /// </summary>
  private PathBuilder2 pathBuilder;
  /// <summary>
  /// Accumulates values popped by RenderTextArray selectors 12 and 13. Selector 13 also hands its X
  /// and Y values to the stream.
  /// </summary>
  private CoordinateBuffer coordinates;
  /// <summary>
  /// SetGraphicsState appends one item before ApplyState and removes the last item in a finally
  /// block, so each call takes out what it added even if ApplyState throws.
  /// </summary>
  private SegmentedByteArray subroutineData;
  private PageFontBase font;
  /// <summary>
  /// Built over the same operand stack that the handlers pop from, so its checks see the operands
  /// that are still pending.
  /// </summary>
  private CountChecker operandCheck;
  /// <summary>
  /// Shared by all instances and built once by the static constructor. ShowGlyphs uses it to turn a
  /// numeric code into a glyph name.
  /// </summary>
  private static CacheEntry nameCache;
  /// <summary>
  /// The glyph whose outline is being built. It is handed to each new ContentStream2 and returned
  /// by Context.
  /// </summary>
  private GlyphInfo glyph;

  /// <summary>
  /// font and glyph must be assigned before InitializeState runs, because it reads both of them.
  /// </summary>
  public ContentInterpreter(ContentNode node, PageFontBase font, GlyphInfo glyph)
    : base(node)
  {
    this.subroutineData = new SegmentedByteArray();
    this.font = font;
    this.glyph = glyph;
    this.operandCheck = new CountChecker(((ForwardingNode) this).Transform());
    this.InitializeState();
  }

  static ContentInterpreter()
  {
    ContentInterpreter.nameCache = new CacheEntry();
    ContentInterpreter.nameCache.Initialize();
  }

  /// <summary>
  /// A null name or a name not in the table is ignored without any report. A known name runs
  /// exactly one handler.
  /// </summary>
  public override void WriteText(string operatorName)
  {
    string name = operatorName;
    if (name != null)
    {
      int index;
      // The table is kept in a static field of LookupTables, so later calls from any instance
      // reuse it.
      if (LookupTables.StringCodeTable40 == null)
      {
        // The capacity of 25 matches the 25 names added, with indices 0 through 24. Each index
        // selects one case of the switch below.
        Dictionary<string, int> dictionary = new Dictionary<string, int>(25);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 0);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 1);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 2);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 3);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 4);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 5);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 6);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 7);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 8);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 9);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 10);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 11);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 12);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 13);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 14);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 15);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 16);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 17);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 18);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 19);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 20);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 21);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 22);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 23);
        dictionary.Add(PdfNamedAction.DecryptString("", 13), 24);
        LookupTables.StringCodeTable40 = dictionary;
      }
      if (LookupTables.StringCodeTable40.TryGetValue(name, out index))
      {
        switch (index)
        {
          case 0:
            this.MoveAlongLine();
            return;
          case 1:
            this.StrokeLineTo();
            return;
          case 2:
            this.StrokeEllipse();
            return;
          case 3:
            this.FillEllipse();
            return;
          case 4:
            this.Layer();
            return;
          case 5:
            this.FillArc();
            return;
          case 6:
            this.AppendBezier();
            return;
          case 7:
            this.PaintShading();
            return;
          case 8:
            this.SetGraphicsState();
            return;
          case 9:
            this.NoOp();
            return;
          case 10:
            this.StrokeLine();
            return;
          case 11:
            this.IsOpen();
            return;
          case 12:
            this.DrawCircle();
            return;
          case 13:
            this.GetItemList();
            return;
          case 14:
            this.AppendCurveSegment();
            return;
          case 15:
            this.CurveTo();
            return;
          case 16:
            this.Transform();
            return;
          case 17:
            this.SkipOperands();
            return;
          case 18:
            this.ConsumeOperands();
            return;
          case 19:
            this.ShowGlyphs();
            return;
          case 20:
            this.DrawRectangle();
            return;
          case 21:
            this.Mode();
            return;
          case 22:
            this.RenderTextArray();
            return;
          case 23:
            this.Clip();
            return;
          case 24:
            this.ReadTextOffset();
            return;
        }
      }
    }
  }

  /// <summary>
  /// Replaces stream, pathBuilder and coordinates. It adds a RangeMapping built from the font's
  /// hints only when the resource entries do not already contain that type, so repeated calls add
  /// it at most once.
  /// </summary>
  private void InitializeState()
  {
    this.stream = new ContentStream2(this.glyph);
    this.pathBuilder = new PathBuilder2(this);
    this.coordinates = new CoordinateBuffer();
    if (this.font.GetResources().GetEntries().Contains(typeof (RangeMapping)))
      return;
    this.font.GetResources().GetEntries().Add((Entry2) new RangeMapping(this.font.Glyphs.GetHints().Xs(), this.font.Glyphs.GetHints().Ys(), this.font.Glyphs.GetHints().Offset(), this.font.Glyphs.GetHints().Spacing()));
  }

  public GlyphInfo Context()
  {
    return this.glyph;
  }

  /// <summary>
  /// Resets the existing stream in place, while InitializeState swaps in a new one.
  /// </summary>
  public new void IsOpen()
  {
    this.stream.Reset();
  }

  /// <summary>
  /// Expects two operands, side bearing then width. For example, pushing 50 and then 500 gives an
  /// origin of (50, 0), a position of (50, 0) and a size of (500, 0).
  /// </summary>
  public void StrokeLine()
  {
    if (!this.operandCheck.HasMultiple())
    {
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 16));
    }
    else
    {
      double width = ((ForwardingNode) this).Transform().Pop();
      double sideBearing = ((ForwardingNode) this).Transform().Pop();
      double originX = sideBearing;
      // Must run before the origin, position and size are set, so that these values land on the
      // new stream and not on the one being discarded.
      this.InitializeState();
      ((ForwardingNode) this).IsOpen().GetState().SetOrigin(new PointD(originX, 0.0));
      this.stream.SetPosition(sideBearing, 0.0);
      this.stream.SetSize(width, 0.0);
    }
  }

  /// <summary>
  /// Pops five operands, which in push order are side bearing, X offset, Y offset, base code and
  /// accent code.
  /// </summary>
  public void ShowGlyphs()
  {
    double accentCode = ((ForwardingNode) this).Transform().Pop();
    double baseCode = ((ForwardingNode) this).Transform().Pop();
    double offsetY = ((ForwardingNode) this).Transform().Pop();
    double offsetX = ((ForwardingNode) this).Transform().Pop();
    double sideBearing = ((ForwardingNode) this).Transform().Pop();
    // GetPageList acts as an in-progress set. Both codes are listed during the merge and removed
    // in finally, so a nested merge that reaches either code again returns at once.
    if (this.font.GetPageList.Contains((object) accentCode) || this.font.GetPageList.Contains((object) baseCode))
      return;
    this.font.GetPageList.Add((object) accentCode);
    this.font.GetPageList.Add((object) baseCode);
    try
    {
      // The code is converted to a 16-bit value before nameCache maps it to a name, so a
      // fractional 197.6 becomes 197.
      EquatableKey accentKey = new NameKey(ContentInterpreter.nameCache.GetName((int) (ushort) accentCode));
      GlyphInfo accent = this.font.GetGlyph(accentKey);
      EquatableKey baseKey = new NameKey(ContentInterpreter.nameCache.GetName((int) (ushort) baseCode));
      GlyphInfo baseGlyph = this.font.GetGlyph(baseKey);
      double shiftX = 0.0;
      double shiftY = 0.0;
      // The shift stays at (0, 0) without a base glyph. Otherwise shiftX = MinX + offsetX −
      // sideBearing; for example, MinX 10, offset 200 and side bearing 30 give 180. shiftY = MinY
      // + offsetY.
      if (baseGlyph != null)
      {
        shiftX = this.Context().MinX + offsetX - sideBearing;
        shiftY = this.Context().MinY + offsetY;
      }
      // Accent contours are appended shifted, and base contours follow them without any shift.
      if (accent != null)
        this.stream.AppendOffset(accent.Contours, shiftX, shiftY);
      if (baseGlyph != null)
        this.stream.AppendAll(baseGlyph.Contours);
    }
    finally
    {
      this.font.GetPageList.Remove((object) accentCode);
      this.font.GetPageList.Remove((object) baseCode);
    }
  }

  /// <summary>
  /// Four-operand form of StrokeLine. In push order the operands are side bearing X and Y, then
  /// width X and Y, so both the origin and the size get a vertical part.
  /// </summary>
  public void DrawRectangle()
  {
    if (!this.operandCheck.HasAtLeast(4))
    {
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 3));
    }
    else
    {
      double widthY = ((ForwardingNode) this).Transform().Pop();
      double widthX = ((ForwardingNode) this).Transform().Pop();
      double sideBearingY = ((ForwardingNode) this).Transform().Pop();
      double sideBearingX = ((ForwardingNode) this).Transform().Pop();
      double originX = sideBearingX;
      double originY = sideBearingY;
      this.InitializeState();
      ((ForwardingNode) this).IsOpen().GetState().SetOrigin(new PointD(originX, originY));
      this.stream.SetPosition(originX, originY);
      this.stream.SetSize(widthX, widthY);
    }
  }

  /// <summary>
  /// Pops nothing. It hands this node to ConvertMoveSegments and adds the resulting bounds to the
  /// stream.
  /// </summary>
  public void PaintShading()
  {
    Bounds2 bounds = PathOperations.ConvertMoveSegments((ContentNode) this);
    this.stream.AddGlyph(bounds);
  }

  /// <summary>
  /// Uses one operand as a horizontal relative line (dx, 0).
  /// </summary>
  public new void Layer()
  {
    if (!this.operandCheck.HasAny())
    {
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 9));
    }
    else
    {
      double dx = ((ForwardingNode) this).Transform().Pop();
      LineOffset segment = PathOperations.RelativeLine((ContentNode) this, dx, 0.0);
      this.stream.AddSegment(segment);
    }
  }

  /// <summary>
  /// Horizontal move from one operand. While the path builder is open, the delta is collected as a
  /// point instead of becoming a new block in the stream.
  /// </summary>
  public new void GetItemList()
  {
    if (this.operandCheck.HasAny())
    {
      double dx = ((ForwardingNode) this).Transform().Pop();
      if (this.pathBuilder.IsOpen)
      {
        this.pathBuilder.AddPoint(dx, 0.0);
      }
      else
      {
        Point2D point = PathOperations.RelativeMove(this, dx, 0.0);
        this.stream.AddBlock(point);
      }
    }
    else
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 8));
  }

  /// <summary>
  /// Four operands a, b, c, d in push order become the relative curve (a, 0, b, c, 0, d), so the
  /// first step is horizontal and the last step is vertical.
  /// </summary>
  public void CurveTo()
  {
    if (!this.operandCheck.HasAtLeast(4))
    {
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 12));
    }
    else
    {
      double value1 = ((ForwardingNode) this).Transform().Pop();
      double value2 = ((ForwardingNode) this).Transform().Pop();
      double value3 = ((ForwardingNode) this).Transform().Pop();
      double value4 = ((ForwardingNode) this).Transform().Pop();
      ReadOnlyMatrix curve = PathOperations.RelativeCurve((ContentNode) this, value4, 0.0, value3, value2, 0.0, value1);
      this.stream.AddShape(curve);
    }
  }

  /// <summary>
  /// Two operands dx and dy, in push order, form a relative line.
  /// </summary>
  public void FillEllipse()
  {
    if (!this.operandCheck.HasMultiple())
    {
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 6));
    }
    else
    {
      double dy = ((ForwardingNode) this).Transform().Pop();
      double dx = ((ForwardingNode) this).Transform().Pop();
      LineOffset segment = PathOperations.RelativeLine((ContentNode) this, dx, dy);
      this.stream.AddSegment(segment);
    }
  }

  /// <summary>
  /// Two-operand counterpart of GetItemList. It follows the same open-builder rule.
  /// </summary>
  public void DrawCircle()
  {
    if (this.operandCheck.HasMultiple())
    {
      double dy = ((ForwardingNode) this).Transform().Pop();
      double dx = ((ForwardingNode) this).Transform().Pop();
      if (this.pathBuilder.IsOpen)
      {
        this.pathBuilder.AddPoint(dx, dy);
      }
      else
      {
        Point2D point = PathOperations.RelativeMove(this, dx, dy);
        this.stream.AddBlock(point);
      }
    }
    else
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 16));
  }

  /// <summary>
  /// Six operands are passed to RelativeCurve in their push order.
  /// </summary>
  public void AppendBezier()
  {
    if (!this.operandCheck.HasAtLeast(6))
    {
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 17));
    }
    else
    {
      double value1 = ((ForwardingNode) this).Transform().Pop();
      double value2 = ((ForwardingNode) this).Transform().Pop();
      double value3 = ((ForwardingNode) this).Transform().Pop();
      double value4 = ((ForwardingNode) this).Transform().Pop();
      double value5 = ((ForwardingNode) this).Transform().Pop();
      double value6 = ((ForwardingNode) this).Transform().Pop();
      ReadOnlyMatrix curve = PathOperations.RelativeCurve((ContentNode) this, value6, value5, value4, value3, value2, value1);
      this.stream.AddShape(curve);
    }
  }

  /// <summary>
  /// Four operands a, b, c, d in push order become (0, a, b, c, d, 0), so the first step is
  /// vertical and the last step is horizontal.
  /// </summary>
  public void AppendCurveSegment()
  {
    if (this.operandCheck.HasAtLeast(4))
    {
      double value1 = ((ForwardingNode) this).Transform().Pop();
      double value2 = ((ForwardingNode) this).Transform().Pop();
      double value3 = ((ForwardingNode) this).Transform().Pop();
      double value4 = ((ForwardingNode) this).Transform().Pop();
      ReadOnlyMatrix curve = PathOperations.RelativeCurve((ContentNode) this, 0.0, value4, value3, value2, value1, 0.0);
      this.stream.AddShape(curve);
    }
    else
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 18));
  }

  /// <summary>
  /// Uses one operand as a vertical relative line (0, dy).
  /// </summary>
  public void FillArc()
  {
    if (this.operandCheck.HasAny())
    {
      double dy = ((ForwardingNode) this).Transform().Pop();
      LineOffset segment = PathOperations.RelativeLine((ContentNode) this, 0.0, dy);
      this.stream.AddSegment(segment);
    }
    else
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 8));
  }

  /// <summary>
  /// Vertical move (0, dy). Unlike GetItemList and DrawCircle, it goes straight to the stream
  /// whatever the path builder's state.
  /// </summary>
  public void StrokeEllipse()
  {
    if (this.operandCheck.HasAny())
    {
      double dy = ((ForwardingNode) this).Transform().Pop();
      Point2D point = PathOperations.RelativeMove(this, 0.0, dy);
      this.stream.AddBlock(point);
    }
    else
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 1));
  }

  /// <summary>
  /// Consumes no operands. Because `new` hides the base Transform(), the handlers reach the operand
  /// stack by casting to ForwardingNode.
  /// </summary>
  public new void Transform()
  {
  }

  /// <summary>
  /// Two operands are passed to AddShiftedPoint with the first-pushed operand first.
  /// </summary>
  public void MoveAlongLine()
  {
    if (this.operandCheck.HasMultiple())
    {
      double first = ((ForwardingNode) this).Transform().Pop();
      double second = ((ForwardingNode) this).Transform().Pop();
      this.stream.AddShiftedPoint(second, first);
    }
    else
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 1));
  }

  /// <summary>
  /// Discards six operands without reading them.
  /// </summary>
  public void ConsumeOperands()
  {
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
  }

  /// <summary>
  /// Same operand order as MoveAlongLine, but it goes through AddOffsetPoint.
  /// </summary>
  public void StrokeLineTo()
  {
    if (!this.operandCheck.HasMultiple())
    {
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 1));
    }
    else
    {
      double first = ((ForwardingNode) this).Transform().Pop();
      double second = ((ForwardingNode) this).Transform().Pop();
      this.stream.AddOffsetPoint(second, first);
    }
  }

  /// <summary>
  /// Discards six operands without reading them.
  /// </summary>
  public void SkipOperands()
  {
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
  }

  /// <summary>
  /// Replaces the top two operands with Arithmetic.Divide(dividend, divisor). For example, pushing
  /// 10 and then 4 passes (10, 4).
  /// </summary>
  public new void Mode()
  {
    if (this.operandCheck.HasMultiple())
    {
      double divisor = ((ForwardingNode) this).Transform().Pop();
      double dividend = ((ForwardingNode) this).Transform().Pop();
      double result = Arithmetic.Divide(dividend, divisor);
      ((ForwardingNode) this).Transform().Push(result);
    }
    else
      ((ForwardingNode) this).Layer().Report(PdfNamedAction.DecryptString("", 18));
  }

  /// <summary>
  /// Pops a selector and then a count, but only when at least two operands exist. With fewer it
  /// returns without reporting. Any selector without a case only consumes those two values.
  /// </summary>
  public void RenderTextArray()
  {
    if (!this.operandCheck.HasMultiple())
      return;
    double value = ((ForwardingNode) this).Transform().Pop();
    // The cast truncates toward zero, so 13.7 selects case 13.
    int index = (int) value;
    double count = ((ForwardingNode) this).Transform().Pop();
    switch (index)
    {
      case 0:
        this.pathBuilder.Finish();
        ReadOnlyMatrix[] segments = this.pathBuilder.Segments;
        for (int i = 0; i < segments.Length; ++i)
          this.stream.AddShape(segments[i]);
        break;
      case 1:
        this.pathBuilder.Open();
        break;
      case 3:
        this.stream.StartNewBlock();
        break;
      case 12:
      case 13:
        // The count is truncated as well. A count of zero or less pops nothing more.
        int valueCount = (int) count;
        for (int i = 0; i < valueCount; ++i)
          this.coordinates.AddValue(((ForwardingNode) this).Transform().Pop());
        // Selector 12 stops after adding the values. Only 13 opens the buffer and passes its X and
        // Y values to the stream.
        if (index == 13)
        {
          this.coordinates.Open();
          this.stream.MultiplyMatrices(this.coordinates.XValues(), this.coordinates.YValues());
        }
        break;
    }
  }

  /// <summary>
  /// Pops a subroutine index and ignores any index outside the base Mode() Items array. For
  /// example, with three items, indices 0 to 2 run while 3 returns.
  /// </summary>
  public void SetGraphicsState()
  {
    double value = ((ForwardingNode) this).Transform().Pop();
    int index = (int) value;
    if (index < 0 || index >= ((ForwardingNode) this).Mode().Items.Length)
      return;
    try
    {
      // The item's data is made available to ApplyState through subroutineData, and the finally
      // block removes it whether ApplyState returns or throws.
      this.subroutineData.Append(((ForwardingNode) this).Mode().Items[index].GetData());
      this.ApplyState(this.subroutineData);
    }
    finally
    {
      this.subroutineData.RemoveLast();
    }
  }

  /// <summary>
  /// Pops a value and pushes it straight back, leaving the stack unchanged.
  /// </summary>
  public new void Clip()
  {
    double val = ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Push(val);
  }

  public void NoOp()
  {
  }

  /// <summary>
  /// Discards two operands.
  /// </summary>
  public void ReadTextOffset()
  {
    ((ForwardingNode) this).Transform().Pop();
    ((ForwardingNode) this).Transform().Pop();
  }
}
