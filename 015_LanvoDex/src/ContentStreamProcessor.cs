/*
 * Interprets a sequence of named operators against the inherited operand stack returned by Style()
 * and turns them into outline output collected by a ContentWriter. ProcessOperator maps each name
 * to an index and dispatches to one handler. Path handlers pop or drain operands and pass relative
 * coordinates through OutlinePathBuilder into the writer. Other handlers do arithmetic,
 * comparisons and stack shuffling in place, or copy a subroutine's bytes into a buffer and hand it
 * to LoadObject. State shared across calls is the stack, the operands scratch array, the storage
 * slots and hintCount; InitializeState must run before any operator, which the constructor
 * ensures.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

/// <summary>
/// Per-glyph interpreter; one instance works on one GlyphPage and writes into one ContentWriter.
/// </summary>
internal class ContentStreamProcessor : DelegatingWrapper
{
  /// <summary>
  /// Receives every move, line, curve and close produced by the handlers; recreated by
  /// InitializeState.
  /// </summary>
  private ContentWriter writer;
  private PdfFont2 font;
  /// <summary>
  /// Supplies the nominal width for SetWidth and the local subroutine block and its bias.
  /// </summary>
  private TableBuildContext context;
  /// <summary>
  /// Scratch copy of the stack filled by DrainOperands, bottom entry at index 0; its 48 slots bound
  /// how many entries can be drained at once.
  /// </summary>
  private double[] operands;
  /// <summary>
  /// Slots written by StoreMatrixValue and read by LoadMatrixValue; indexes outside 0 to 31 are
  /// ignored on store and read as 0 on load.
  /// </summary>
  private double[] storage;
  private Random random;
  /// <summary>
  /// Running count of coordinate pairs consumed by the counting handlers; only InitializeState
  /// resets it, so it accumulates over the whole glyph.
  /// </summary>
  private int hintCount;
  /// <summary>
  /// Answers stack-depth questions for the current Style() stack so handlers can warn instead of
  /// popping too far.
  /// </summary>
  private ItemCountGuard guard;
  /// <summary>
  /// Shared by all instances; maps the numeric codes used by DrawResourceObjects to names for glyph
  /// lookup.
  /// </summary>
  private static NamedActionTable2 standardNames;
  /// <summary>
  /// Holds subroutine bytes while LoadObject runs; each write is matched by a Pop in a finally
  /// block.
  /// </summary>
  private SegmentedByteBuffer buffer = new SegmentedByteBuffer();
  private GlyphPage glyph;

  public ContentStreamProcessor(IObjectModel model, PdfFont2 font, TableBuildContext context, GlyphPage glyph)
    : base(model)
  {
    this.font = font;
    this.context = context;
    this.glyph = glyph;
    // Called here so a new instance starts with empty counters, a fresh writer and fresh scratch
    // arrays.
    this.InitializeState();
  }

  public void InitializeState()
  {
    this.Bounds().Resource.SetPolicy(new DoublePair(0.0, 0.0));
    this.writer = new ContentWriter(this.glyph);
    // Sized to 48 entries so DrainOperands can copy a full stack of that depth.
    this.operands = new double[48];
    this.storage = new double[32];
    this.hintCount = 0;
    // Built over the Style() stack after the other fields, so later depth checks see the same
    // stack the handlers pop.
    this.guard = new ItemCountGuard(this.Style());
  }

  static ContentStreamProcessor()
  {
    ContentStreamProcessor.standardNames = new NamedActionTable2();
    // Runs once per process before any instance exists, so GetEntry can be used without further
    // checks.
    ContentStreamProcessor.standardNames.InitializeActions();
  }

  public GlyphPage GetPageInfo() => this.glyph;

  /// <summary>
  /// Names that are null or not in the table are ignored and leave the stack untouched.
  /// </summary>
  public override void ProcessOperator(string name)
  {
    if (name == null)
      return;
    // The lookup table is built on first use and kept in a static field, so later calls reuse it.
    if (SymbolTables.NameIndex35 == null)
      SymbolTables.NameIndex35 = ContentStreamProcessor.CreateOperatorTable();
    int index;
    if (!SymbolTables.NameIndex35.TryGetValue(name, out index))
      return;
    switch (index)
    {
      case 0:
        this.ProcessShowText();
        break;
      case 1:
        this.ProcessShowTextArray();
        break;
      case 2:
        this.DrawVerticalOperator();
        break;
      case 3:
        this.FlushPendingOperators();
        break;
      case 4:
        this.EmitFilledPath();
        break;
      case 5:
        this.EmitStrokedPath();
        break;
      case 6:
        this.EmitZeroPath();
        break;
      case 7:
        this.ShowTextRunsDefault();
        break;
      case 8:
        this.ProcessEmptyOperator();
        break;
      case 9:
        this.RunOperandLoop();
        break;
      case 10:
        this.ProcessTextAdvance();
        break;
      case 11:
        this.ProcessInlineImageHeader();
        break;
      case 12:
        this.ProcessInlineImageBody();
        break;
      case 13:
        this.DrawPointOperator();
        break;
      case 14:
        this.DrawHorizontalOperator();
        break;
      case 15:
        this.ProcessTextPositioning();
        break;
      case 16:
        this.EmitClippedPath();
        break;
      case 17:
        this.EmitClipAndFill();
        break;
      case 18:
        this.DrawCurveWithOperands();
        break;
      case 19:
        this.DrawCurveSegments();
        break;
      case 20:
        this.ShowTextRunsFromResources();
        break;
      case 21:
        this.EmitFlaggedPath();
        break;
      case 22:
        this.DrawStrokedCurves();
        break;
      case 23:
        this.CompareZeroPair();
        break;
      case 24:
        this.CompareZeroFlag();
        break;
      case 25:
        this.PushSingleZeroTest();
        break;
      case 26:
        this.ApplyUnaryMathA();
        break;
      case 27:
        this.ApplyBinaryMathA();
        break;
      case 28:
        this.ApplyBinaryMathB();
        break;
      case 29:
        this.ApplyBinaryMathC();
        break;
      case 30:
        this.ApplyUnaryMathB();
        break;
      case 31:
        this.CompareEqualOperands();
        break;
      case 32:
        this.DiscardOperand();
        break;
      case 33:
        this.StoreMatrixValue();
        break;
      case 34:
        this.LoadMatrixValue();
        break;
      case 35:
        this.SelectOperand();
        break;
      case 36:
        this.PushRandomDouble();
        break;
      case 37:
        this.ApplyBinaryMathD();
        break;
      case 38:
        this.ApplyUnaryMathC();
        break;
      case 39:
        this.DuplicateTopOperand();
        break;
      case 40:
        this.ReplayOperands();
        break;
      case 41:
        this.PickStackElement();
        break;
      case 42:
        this.RollOperands();
        break;
      case 43:
        this.DrawCurvePairRight();
        break;
      case 44:
        this.DrawBezierPair();
        break;
      case 45:
        this.DrawCurvePairLeft();
        break;
      case 46:
        this.DrawCurveStrip();
        break;
      case 47:
        this.FinishOperator();
        break;
    }
  }

  /// <summary>
  /// Flushes any pending path, then takes four operands for DrawResourceObjects if at least four
  /// are present. Any single operand left after that is the width. For example, with five operands
  /// the top four go to DrawResourceObjects and the bottom one becomes the width. The writer is
  /// flushed last, after all output for this operator has been added.
  /// </summary>
  public void RunOperandLoop()
  {
    this.FlushCurrentPath();
    if (this.Style().Count() >= 4)
      this.DrawResourceObjects();
    if (this.Style().Count() == 1)
      this.SetWidth(this.Style().Pop());
    this.writer.Flush();
  }

  /// <summary>
  /// Pops, from the top down, an accent code, a base code, a Y offset and an X offset. Both codes
  /// are kept in the font's callback set while their outlines are copied, so a nested request for
  /// either code returns without output. The finally block removes both codes even when a lookup
  /// throws.
  /// </summary>
  public void DrawResourceObjects()
  {
    int accentCode = (int) this.Style().Pop();
    int baseCode = (int) this.Style().Pop();
    double offsetY = this.Style().Pop();
    double offsetX = this.Style().Pop();
    if (this.font.GetCallbacks().Contains(accentCode))
      return;
    if (this.font.GetCallbacks().Contains(baseCode))
      return;
    this.font.GetCallbacks().Add(accentCode);
    this.font.GetCallbacks().Add(baseCode);
    try
    {
      ValueBase accentName = new NameValue(ContentStreamProcessor.standardNames.GetEntry((ushort) accentCode));
      GlyphPage accent = this.font.GetGlyphPage(accentName);
      ValueBase baseName = new NameValue(ContentStreamProcessor.standardNames.GetEntry((ushort) baseCode));
      GlyphPage baseGlyph = this.font.GetGlyphPage(baseName);
      double x = 0.0;
      double y = 0.0;
      // The offset is taken from this instance's own glyph Left and Top, and only when the base
      // outline exists; otherwise the accent is placed at 0,0.
      if (baseGlyph != null)
      {
        x = this.GetPageInfo().Left + offsetX;
        y = this.GetPageInfo().Top + offsetY;
      }
      if (accent != null)
        this.writer.AddAllTransformed(accent.GetElements(), x, y);
      if (baseGlyph != null)
        this.writer.AddAll(baseGlyph.GetElements());
    }
    finally
    {
      this.font.GetCallbacks().Remove(accentCode);
      this.font.GetCallbacks().Remove(baseCode);
    }
  }

  /// <summary>
  /// Needs two operands: dy from the top, then dx. A remaining single operand is the width. Any
  /// pending path is flushed first so the move starts a new segment. The stack is always cleared,
  /// including after the warning.
  /// </summary>
  public void DrawPointOperator()
  {
    this.FlushCurrentPath();
    if (this.guard.HasAtLeastTwo())
    {
      double dy = this.Style().Pop();
      double dx = this.Style().Pop();
      if (this.Style().Count() == 1)
        this.SetWidth(this.Style().Pop());
      this.writer.AddPath(OutlinePathBuilder.MoveRelative(this, dx, dy));
    }
    else
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 19));
    this.Style().Clear();
  }

  /// <summary>
  /// Same pattern as DrawPointOperator with only a horizontal delta; the vertical delta is fixed at
  /// 0.
  /// </summary>
  public void DrawHorizontalOperator()
  {
    this.FlushCurrentPath();
    if (this.guard.HasItems())
    {
      double dx = this.Style().Pop();
      if (this.Style().Count() == 1)
        this.SetWidth(this.Style().Pop());
      this.writer.AddPath(OutlinePathBuilder.MoveRelative(this, dx, 0.0));
    }
    else
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 10));
    this.Style().Clear();
  }

  /// <summary>
  /// The operand is an offset from the table's nominal width. For example, a nominal width of 500
  /// and a delta of -20 give a width of 480.
  /// </summary>
  private void SetWidth(double delta)
  {
    double width = this.context.Table().NominalWidth + delta;
    this.writer.SetSize(width, 0.0);
  }

  /// <summary>
  /// Same pattern as DrawHorizontalOperator with only a vertical delta; the horizontal delta is
  /// fixed at 0.
  /// </summary>
  public void DrawVerticalOperator()
  {
    this.FlushCurrentPath();
    if (this.guard.HasItems())
    {
      double dy = this.Style().Pop();
      if (this.Style().Count() == 1)
        this.SetWidth(this.Style().Pop());
      this.writer.AddPath(OutlinePathBuilder.MoveRelative(this, 0.0, dy));
    }
    else
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 14));
    this.Style().Clear();
  }

  public void FlushPendingOperators()
  {
    this.DrawLineSegments(0);
    this.Style().Clear();
  }

  /// <summary>
  /// Drains the stack and emits one line per dx,dy pair, leaving the last keep operands unconsumed.
  /// Those operands are pushed back in their original order for a following handler. With eight
  /// operands and keep 6, one line is drawn from operands 0 and 1, and operands 2 to 7 go back on
  /// the stack.
  /// </summary>
  public void DrawLineSegments(int keep)
  {
    int count = this.DrainOperands();
    int index = 0;
    while (index < count - keep)
    {
      double dx = this.operands[index++];
      double dy = this.operands[index++];
      this.writer.AddShape(OutlinePathBuilder.MoveToAbsolute(this, dx, dy));
    }
    for (int remaining = keep; remaining > 0; --remaining)
    {
      if (count - remaining >= 0)
        this.Style().Push(this.operands[count - remaining]);
    }
  }

  public void EmitFilledPath()
  {
    this.DrawAlternatingLines(true);
    this.Style().Clear();
  }

  public void EmitStrokedPath()
  {
    this.DrawAlternatingLines(false);
    this.Style().Clear();
  }

  /// <summary>
  /// Each operand is one line whose direction alternates, starting horizontal when the flag is
  /// true. For example, operands a b c with true give lines a,0 then 0,b then c,0.
  /// </summary>
  private void DrawAlternatingLines(bool horizontal)
  {
    int count = this.DrainOperands();
    int index = 0;
    while (index < count)
    {
      double delta = this.operands[index++];
      Size2D line = horizontal ? OutlinePathBuilder.MoveToAbsolute(this, delta, 0.0) : OutlinePathBuilder.MoveToAbsolute(this, 0.0, delta);
      this.writer.AddShape(line);
      horizontal = !horizontal;
    }
  }

  public void EmitZeroPath()
  {
    this.PopIntegers(0);
    this.Style().Clear();
  }

  /// <summary>
  /// Like DrawLineSegments, but each group of six operands becomes one curve. The last keep
  /// operands are pushed back afterwards.
  /// </summary>
  public void PopIntegers(int keep)
  {
    int count = this.DrainOperands();
    int index = 0;
    while (index < count - keep)
    {
      double dx1 = this.operands[index++];
      double dy1 = this.operands[index++];
      double dx2 = this.operands[index++];
      double dy2 = this.operands[index++];
      double dx3 = this.operands[index++];
      double dy3 = this.operands[index++];
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
    }
    for (int remaining = keep; remaining > 0; --remaining)
    {
      if (count - remaining >= 0)
        this.Style().Push(this.operands[count - remaining]);
    }
  }

  /// <summary>
  /// Groups of four operands become curves. When the count is not a multiple of four, the first
  /// operand is a leading dy1 for the first curve only. With five operands, dy1 is operand 0 and
  /// dx1, dx2, dy2, dx3 are operands 1 to 4, with dy3 at 0.
  /// </summary>
  public void DrawCurveSegments()
  {
    int count = this.DrainOperands();
    int index = 0;
    while (index < count)
    {
      double dy1 = 0.0;
      double dy3 = 0.0;
      if (index == 0 && count % 4 > 0)
        dy1 = this.operands[index++];
      double dx1 = this.operands[index++];
      double dx2 = this.operands[index++];
      double dy2 = this.operands[index++];
      double dx3 = this.operands[index++];
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
    }
    this.Style().Clear();
  }

  public void DrawStrokedCurves()
  {
    this.ReadCurveSegments(true);
    this.Style().Clear();
  }

  /// <summary>
  /// With exactly six operands, the bottom operand is dropped and the five popped values are pushed
  /// back in the order they were popped.
  /// </summary>
  public void ReadCurveSegments(bool startHorizontal)
  {
    if (this.Style().Count() == 6)
    {
      double[] saved = new double[5];
      for (int index = 0; index < saved.Length; ++index)
        saved[index] = this.Style().Pop();
      this.Style().Pop();
      for (int index = 0; index < saved.Length; ++index)
        this.Style().Push(saved[index]);
    }
    int count = this.DrainOperands();
    int position = 0;
    while (position < count)
    {
      // Four-operand groups alternate direction, and the group index decides which. With
      // startHorizontal true, groups 0, 2, 4 and so on start horizontally; with false, group 0
      // starts vertically.
      bool vertical = startHorizontal ? position / 4 % 2 != 0 : position / 4 % 2 == 0;
      double dx1;
      double dy1;
      double dx2;
      double dy2;
      double dx3;
      double dy3;
      if (vertical)
      {
        dx1 = 0.0;
        dy3 = 0.0;
        dy1 = this.operands[position++];
        dx2 = this.operands[position++];
        dy2 = this.operands[position++];
        dx3 = this.operands[position++];
        // A single operand left after a group, when the count is not a multiple of four, becomes
        // the final delta of the last curve. For example, with five operands and a horizontal
        // first group, operand 4 becomes dx3.
        if (position == count - 1 && count % 4 > 0)
          dy3 = this.operands[position++];
      }
      else
      {
        dy1 = 0.0;
        dx3 = 0.0;
        dx1 = this.operands[position++];
        dx2 = this.operands[position++];
        dy2 = this.operands[position++];
        dy3 = this.operands[position++];
        if (position == count - 1 && count % 4 > 0)
          dx3 = this.operands[position++];
      }
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
    }
  }

  /// <summary>
  /// With eight operands, one curve uses operands 0 to 5, operands 6 and 7 are pushed back, and
  /// DrawLineSegments turns them into one closing line.
  /// </summary>
  public void EmitClippedPath()
  {
    this.PopIntegers(2);
    this.DrawLineSegments(0);
    this.Style().Clear();
  }

  /// <summary>
  /// Every operand except the last six becomes lines. The last six are pushed back and become one
  /// curve.
  /// </summary>
  public void EmitClipAndFill()
  {
    this.DrawLineSegments(6);
    this.PopIntegers(0);
    this.Style().Clear();
  }

  public void EmitFlaggedPath()
  {
    this.ReadCurveSegments(false);
    this.Style().Clear();
  }

  /// <summary>
  /// Mirror of DrawCurveSegments: an odd leading operand becomes dx1, and each group supplies dy1,
  /// dx2, dy2 and dy3, with dx3 at 0.
  /// </summary>
  public void DrawCurveWithOperands()
  {
    int count = this.DrainOperands();
    int index = 0;
    while (index < count)
    {
      double dx1 = 0.0;
      double dx3 = 0.0;
      if (index == 0 && count % 4 > 0)
        dx1 = this.operands[index++];
      double dy1 = this.operands[index++];
      double dx2 = this.operands[index++];
      double dy2 = this.operands[index++];
      double dy3 = this.operands[index++];
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
    }
    this.Style().Clear();
  }

  /// <summary>
  /// Needs 13 operands. The top one is popped and discarded, and the remaining twelve, in stack
  /// order, form two six-value curves.
  /// </summary>
  public void DrawBezierPair()
  {
    if (this.guard.HasAtLeast(13))
    {
      this.Style().Pop();
      double dy6 = this.Style().Pop();
      double dx6 = this.Style().Pop();
      double dy5 = this.Style().Pop();
      double dx5 = this.Style().Pop();
      double dy4 = this.Style().Pop();
      double dx4 = this.Style().Pop();
      double dy3 = this.Style().Pop();
      double dx3 = this.Style().Pop();
      double dy2 = this.Style().Pop();
      double dx2 = this.Style().Pop();
      double dy1 = this.Style().Pop();
      double dx1 = this.Style().Pop();
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6));
    }
    else
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 10));
    this.Style().Clear();
  }

  /// <summary>
  /// Seven operands, bottom to top dx1 dx2 dy2 dx3 dx4 dx5 dx6, become two curves. Every other Y
  /// delta is 0.
  /// </summary>
  public void DrawCurvePairRight()
  {
    if (this.guard.HasAtLeast(7))
    {
      double dy6 = 0.0;
      double dx6 = this.Style().Pop();
      double dy5 = 0.0;
      double dx5 = this.Style().Pop();
      double dy4 = 0.0;
      double dx4 = this.Style().Pop();
      double dy3 = 0.0;
      double dx3 = this.Style().Pop();
      double dy2 = this.Style().Pop();
      double dx2 = this.Style().Pop();
      double dy1 = 0.0;
      double dx1 = this.Style().Pop();
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6));
    }
    else
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 15));
    this.Style().Clear();
  }

  /// <summary>
  /// Nine operands, bottom to top dx1 dy1 dx2 dy2 dx3 dx4 dx5 dy5 dx6, become two curves. dy3, dy4
  /// and dy6 are 0.
  /// </summary>
  public void DrawCurvePairLeft()
  {
    if (this.guard.HasAtLeast(9))
    {
      double dy6 = 0.0;
      double dx6 = this.Style().Pop();
      double dy5 = this.Style().Pop();
      double dx5 = this.Style().Pop();
      double dy4 = 0.0;
      double dx4 = this.Style().Pop();
      double dy3 = 0.0;
      double dx3 = this.Style().Pop();
      double dy2 = this.Style().Pop();
      double dx2 = this.Style().Pop();
      double dy1 = this.Style().Pop();
      double dx1 = this.Style().Pop();
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6));
    }
    else
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 7));
    this.Style().Clear();
  }

  public void DrawCurveStrip()
  {
    // The top operand is popped before the depth check, so the check for ten counts what lies
    // below it, eleven operands in all.
    double last = this.Style().Pop();
    if (this.guard.HasAtLeast(10))
    {
      double dy6 = 0.0;
      double dx6 = 0.0;
      double dy5 = this.Style().Pop();
      double dx5 = this.Style().Pop();
      double dy4 = this.Style().Pop();
      double dx4 = this.Style().Pop();
      double dy3 = this.Style().Pop();
      double dx3 = this.Style().Pop();
      double dy2 = this.Style().Pop();
      double dx2 = this.Style().Pop();
      double dy1 = this.Style().Pop();
      double dx1 = this.Style().Pop();
      double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
      double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
      // The last operand goes to whichever axis moved further over the first five points. Summed
      // deltas of 30 in X and 10 in Y put it in dx6; a tie puts it in dy6.
      if (Math.Abs(sumX) > Math.Abs(sumY))
        dx6 = last;
      else
        dy6 = last;
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
      this.writer.AddImage(OutlinePathBuilder.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6));
    }
    else
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 1));
    this.Style().Clear();
  }

  /// <summary>
  /// Consumes operands in pairs without output. A single leftover operand, which happens when the
  /// count is odd, is the width. For example, five operands give two pairs and then a width.
  /// </summary>
  public void ProcessShowText()
  {
    if (this.guard.HasAtLeastTwo())
    {
      this.Style().Pop();
      this.Style().Pop();
      while (this.Style().Count() >= 2)
      {
        this.Style().Pop();
        this.Style().Pop();
      }
    }
    if (this.Style().Count() == 1)
      this.SetWidth(this.Style().Pop());
    this.Style().Clear();
  }

  public void ProcessShowTextArray()
  {
    if (this.guard.HasAtLeastTwo())
    {
      this.Style().Pop();
      this.Style().Pop();
      while (this.Style().Count() >= 2)
      {
        this.Style().Pop();
        this.Style().Pop();
      }
    }
    if (this.Style().Count() == 1)
      this.SetWidth(this.Style().Pop());
    this.Style().Clear();
  }

  /// <summary>
  /// Same pair consumption as ProcessShowText, but each consumed pair adds one to hintCount.
  /// </summary>
  public void ProcessTextAdvance()
  {
    if (this.guard.HasAtLeastTwo())
    {
      this.Style().Pop();
      this.Style().Pop();
      ++this.hintCount;
      while (this.Style().Count() >= 2)
      {
        this.Style().Pop();
        this.Style().Pop();
        ++this.hintCount;
      }
    }
    if (this.Style().Count() == 1)
      this.SetWidth(this.Style().Pop());
    this.Style().Clear();
  }

  public void ProcessTextPositioning()
  {
    if (this.guard.HasAtLeastTwo())
    {
      this.Style().Pop();
      this.Style().Pop();
      ++this.hintCount;
      while (this.Style().Count() >= 2)
      {
        this.Style().Pop();
        this.Style().Pop();
        ++this.hintCount;
      }
    }
    if (this.Style().Count() == 1)
      this.SetWidth(this.Style().Pop());
    this.Style().Clear();
  }

  /// <summary>
  /// Counts remaining pairs into hintCount and takes an odd leftover as the width. It then leaves
  /// exactly one value on the stack: hintCount rounded up to a multiple of 8 and divided by 8. For
  /// example, a count of 10 gives (10 + 7) &gt;&gt; 3 = 2.
  /// </summary>
  public void ProcessInlineImageHeader()
  {
    while (this.Style().Count() > 1)
    {
      this.Style().Pop();
      this.Style().Pop();
      ++this.hintCount;
    }
    if (this.Style().Count() == 1)
      this.SetWidth(this.Style().Pop());
    this.Style().Clear();
    this.Style().Push((this.hintCount + 7 >> 3));
  }

  /// <summary>
  /// Identical to ProcessInlineImageHeader, including the value left on the stack.
  /// </summary>
  public void ProcessInlineImageBody()
  {
    while (this.Style().Count() > 1)
    {
      this.Style().Pop();
      this.Style().Pop();
      ++this.hintCount;
    }
    if (this.Style().Count() == 1)
      this.SetWidth(this.Style().Pop());
    this.Style().Clear();
    this.Style().Push((this.hintCount + 7 >> 3));
  }

  public void FinishOperator()
  {
    this.Style().Clear();
  }

  /// <summary>
  /// Replaces the top operand with its absolute value. On an empty stack it warns and changes
  /// nothing.
  /// </summary>
  public void ApplyUnaryMathA()
  {
    if (this.guard.HasItems())
    {
      double value = this.Style().Pop();
      this.Style().Push(Arithmetic.Abs(value));
      return;
    }
    this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 12));
  }

  /// <summary>
  /// The lower operand is the left side. Stack 10 4 gives 14 here, and 6, 2.5 and 40 for the
  /// subtract, divide and multiply handlers.
  /// </summary>
  public void ApplyBinaryMathA()
  {
    if (this.guard.HasAtLeastTwo())
    {
      double right = this.Style().Pop();
      double left = this.Style().Pop();
      this.Style().Push(Arithmetic.Add(left, right));
      return;
    }
    this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 13));
  }

  public void ApplyBinaryMathB()
  {
    if (this.guard.HasAtLeastTwo())
    {
      double right = this.Style().Pop();
      double left = this.Style().Pop();
      this.Style().Push(Arithmetic.Subtract(left, right));
      return;
    }
    this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 16));
  }

  public void ApplyBinaryMathC()
  {
    if (this.guard.HasAtLeastTwo())
    {
      double right = this.Style().Pop();
      double left = this.Style().Pop();
      this.Style().Push(Arithmetic.Divide(left, right));
      return;
    }
    this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 12));
  }

  public void ApplyUnaryMathB()
  {
    if (this.guard.HasItems())
    {
      double value = this.Style().Pop();
      this.Style().Push(Arithmetic.Negate(value));
      return;
    }
    this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 17));
  }

  /// <summary>
  /// The generator is created on first use and kept. Zero is redrawn, so the pushed value is
  /// greater than 0 and less than 1.
  /// </summary>
  public void PushRandomDouble()
  {
    if (this.random == null)
      this.random = new Random();
    double value = 0.0;
    while (value == 0.0)
      value = this.random.NextDouble();
    this.Style().Push(value);
  }

  public void ApplyBinaryMathD()
  {
    if (this.guard.HasAtLeastTwo())
    {
      double right = this.Style().Pop();
      double left = this.Style().Pop();
      this.Style().Push(Arithmetic.Multiply(left, right));
      return;
    }
    this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 14));
  }

  public void ApplyUnaryMathC()
  {
    if (this.guard.HasItems())
    {
      double value = this.Style().Pop();
      this.Style().Push(Arithmetic.Sqrt(value));
      return;
    }
    this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 19));
  }

  public void DiscardOperand()
  {
    this.Style().Pop();
  }

  /// <summary>
  /// Swaps the top two operands: stack a b becomes b a.
  /// </summary>
  public void ReplayOperands()
  {
    double first = this.Style().Pop();
    double second = this.Style().Pop();
    this.Style().Push(first);
    this.Style().Push(second);
  }

  /// <summary>
  /// The popped index counts down from the top, and the index itself is not kept. For stack a b c,
  /// index 0 gives a b c c and index 2 gives a b c a. An index outside the stack pushes 0 instead.
  /// </summary>
  public void PickStackElement()
  {
    long position = (long) this.Style().Pop();
    if (position < 0L || position >= this.Style().Count())
    {
      this.Style().Push(0.0);
      return;
    }
    int count = this.DrainOperands();
    double value = this.operands[count - 1 - position];
    for (int index = 0; index < count; ++index)
      this.Style().Push(this.operands[index]);
    this.Style().Push(value);
  }

  /// <summary>
  /// Pops a shift from the top, then a span below it. Spans of zero or less and out-of-range shifts
  /// return with both values already removed. With stack a b c, span 3 and shift 1, the result is c
  /// a b; with shift -1 it is b c a.
  /// </summary>
  public void RollOperands()
  {
    long shift = (long) this.Style().Pop();
    long span = (long) this.Style().Pop();
    if (span <= 0L)
      return;
    int available = this.Style().Count();
    if (span > available || shift > available - 1 || shift < -span)
      return;
    int count = this.DrainOperands();
    long start = count - 1 - span;
    for (long index = 0L; index < start; ++index)
      this.Style().Push(this.operands[index]);
    if (shift >= 0L)
    {
      for (long index = count - 1 - shift; index < count; ++index)
        this.Style().Push(this.operands[index]);
      for (long index = start + 1L; index < count - 1 - shift; ++index)
        this.Style().Push(this.operands[index]);
    }
    else
    {
      for (long index = start + (int) Math.Abs(shift) + 1L; index < count; ++index)
        this.Style().Push(this.operands[index]);
      for (long index = start + 1L; index < start + (int) Math.Abs(shift) + 1L; ++index)
        this.Style().Push(this.operands[index]);
    }
  }

  public void DuplicateTopOperand()
  {
    double value = this.Style().Pop();
    this.Style().Push(value);
    this.Style().Push(value);
  }

  /// <summary>
  /// Pops a slot index from the top and the value below it. Both are consumed even when the slot is
  /// out of range and nothing is stored.
  /// </summary>
  public void StoreMatrixValue()
  {
    if (!this.guard.HasItems())
      return;
    int slot = (int) this.Style().Pop();
    double value = this.Style().Pop();
    if (slot < 0 || slot >= this.storage.Length)
      return;
    this.storage[slot] = value;
  }

  public void LoadMatrixValue()
  {
    if (!this.guard.HasItems())
      return;
    int slot = (int) this.Style().Pop();
    if (slot < 0 || slot >= this.storage.Length)
    {
      this.Style().Push(0.0);
      return;
    }
    this.Style().Push(this.storage[slot]);
  }

  /// <summary>
  /// Pushes 1 only when both operands are non-zero, and 0 otherwise.
  /// </summary>
  public void CompareZeroPair()
  {
    if (!this.guard.HasAtLeastTwo())
    {
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 9));
      return;
    }
    double right = this.Style().Pop();
    double left = this.Style().Pop();
    if (left == 0.0 || right == 0.0)
      this.Style().Push(0.0);
    else
      this.Style().Push(1.0);
  }

  /// <summary>
  /// Pushes 1 when either operand is non-zero, and 0 only when both are zero.
  /// </summary>
  public void CompareZeroFlag()
  {
    if (!this.guard.HasAtLeastTwo())
    {
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 16));
      return;
    }
    double right = this.Style().Pop();
    double left = this.Style().Pop();
    if (left != 0.0 || right != 0.0)
      this.Style().Push(1.0);
    else
      this.Style().Push(0.0);
  }

  /// <summary>
  /// Pushes 1 for a zero operand and 0 for any other value.
  /// </summary>
  public void PushSingleZeroTest()
  {
    if (!this.guard.HasItems())
    {
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 2));
      return;
    }
    double value = this.Style().Pop();
    if (value == 0.0)
      this.Style().Push(1.0);
    else
      this.Style().Push(0.0);
  }

  /// <summary>
  /// Exact floating-point equality; any difference, however small, pushes 0.
  /// </summary>
  public void CompareEqualOperands()
  {
    if (!this.guard.HasAtLeastTwo())
    {
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 17));
      return;
    }
    double right = this.Style().Pop();
    double left = this.Style().Pop();
    if (left != right)
      this.Style().Push(0.0);
    else
      this.Style().Push(1.0);
  }

  /// <summary>
  /// With stack s1 s2 3 5, 3 &lt;= 5 holds, so s1 is kept. If the test fails, including when either
  /// compared value is NaN, s2 is kept. Either way all four are consumed and one result remains.
  /// </summary>
  public void SelectOperand()
  {
    if (!this.guard.HasAtLeast(4))
    {
      this.Diagnostics().Warn(PdfNamedAction.DecodeString("", 19));
      return;
    }
    double second = this.Style().Pop();
    double first = this.Style().Pop();
    double otherwise = this.Style().Pop();
    double chosen = this.Style().Pop();
    if (!(first <= second))
      this.Style().Push(otherwise);
    else
      this.Style().Push(chosen);
  }

  /// <summary>
  /// The popped number plus the context bias gives the subroutine index. For example, an operand of
  /// -107 with a bias of 107 selects entry 0. Indexes outside the block are ignored after the pop.
  /// The subroutine's bytes are copied into buffer and passed to LoadObject, and the finally block
  /// pops them back off.
  /// </summary>
  public void ShowTextRunsDefault()
  {
    if (!this.guard.HasItems())
      return;
    int subroutine = (int) this.Style().Pop();
    subroutine += this.context.Position().GetBias();
    if (subroutine < 0 || subroutine >= this.context.Block().Count())
      return;
    try
    {
      int offset;
      int length;
      this.context.Block().GetRange(subroutine, out offset, out length);
      this.buffer.WriteRange(this.context.Block().GetData(), offset, length);
      this.LoadObject(this.buffer);
    }
    finally
    {
      this.buffer.Pop();
    }
  }

  /// <summary>
  /// Same flow as ShowTextRunsDefault, but the bias and the subroutine table come from the font's
  /// character map.
  /// </summary>
  public void ShowTextRunsFromResources()
  {
    if (!this.guard.HasItems())
      return;
    int subroutine = (int) this.Style().Pop();
    subroutine += this.font.GetCharMap().Header().GetGlobalBias();
    if (subroutine < 0 || subroutine >= this.font.GetCharMap().GlobalSubroutines().Count())
      return;
    try
    {
      int offset;
      int length;
      this.font.GetCharMap().GlobalSubroutines().GetRange(subroutine, out offset, out length);
      this.buffer.WriteRange(this.font.GetCharMap().GlobalSubroutines().GetData(), offset, length);
      this.LoadObject(this.buffer);
    }
    finally
    {
      this.buffer.Pop();
    }
  }

  /// <summary>
  /// Leaves the stack and all state as they are.
  /// </summary>
  public void ProcessEmptyOperator()
  {
  }

  /// <summary>
  /// Copies the stack into operands with the bottom entry at index 0 and empties the stack. Stack a
  /// b c gives operands a b c and returns 3. Handlers then read the array from the front.
  /// </summary>
  private int DrainOperands()
  {
    int count = this.Style().Count();
    while (this.Style().Count() > 0)
      this.operands[this.Style().Count() - 1] = this.Style().Pop();
    return count;
  }

  /// <summary>
  /// Any pending close from the builder is written before a new move, so the previous segment ends
  /// first.
  /// </summary>
  public void FlushCurrentPath()
  {
    ClosePath path = OutlinePathBuilder.ExtractLastPoint(this);
    if (path != null)
      this.writer.AddText(path);
  }

  /// <summary>
  /// Each of the 48 keys is decoded once when the table is built, and its value is the switch case
  /// index used by ProcessOperator.
  /// </summary>
  private static Dictionary<string, int> CreateOperatorTable() => new Dictionary<string, int>(48)
  {
    {
      PdfNamedAction.DecodeString("3LnVT3AhLgh2otGuwb3Mjwrd", 11),
      0
    },
    {
      PdfNamedAction.DecodeString("i60fbXvBnrtHGzUHDnQTD2yU", 11),
      1
    },
    {
      PdfNamedAction.DecodeString("3qWoAydqy7kjZyV1n9P1FOrP", 11),
      2
    },
    {
      PdfNamedAction.DecodeString("xUd8N3CawkAltkh2qbRvTD6l", 11),
      3
    },
    {
      PdfNamedAction.DecodeString("BOQ2MiuMVDH2byGel24iGMuB", 11),
      4
    },
    {
      PdfNamedAction.DecodeString("ncLjaeW3YxjnhXXaVoGWZYHJ", 11),
      5
    },
    {
      PdfNamedAction.DecodeString("CQMwGmHMaAKNFSVqZEzVXnVH", 11),
      6
    },
    {
      PdfNamedAction.DecodeString("Rye2xHysBtcw6~mfufh53MmA", 11),
      7
    },
    {
      PdfNamedAction.DecodeString("YtSzBCNHDb~0ApKCB2FEZ8Gw", 11),
      8
    },
    {
      PdfNamedAction.DecodeString("BHygf7Gu5pQWkM$eAn1d9uVl", 11),
      9
    },
    {
      PdfNamedAction.DecodeString("3Ch~vwuGfkRDcL9ytFhdRWn8", 11),
      10
    },
    {
      PdfNamedAction.DecodeString("R9ANHNap7yMAFtkRwdM9etM$", 11),
      11
    },
    {
      PdfNamedAction.DecodeString("3g4EnW2Jg$88e0sR2UxIIMdT", 11),
      12
    },
    {
      PdfNamedAction.DecodeString("eThhtOOTkk0lJ2aK1AVpkROf", 11),
      13
    },
    {
      PdfNamedAction.DecodeString("36VVI0TGOTx1w3PUR90e3VAP", 11),
      14
    },
    {
      PdfNamedAction.DecodeString("R30B$PHlypBXZFrw2f36QzBD", 11),
      15
    },
    {
      PdfNamedAction.DecodeString("3LvmCnGVpIW0Ij2bxmLdWtTP", 11),
      16
    },
    {
      PdfNamedAction.DecodeString("hjYi9zp63YXfTbk~WCs3Xlw6", 11),
      17
    },
    {
      PdfNamedAction.DecodeString("3sdzYkYEmeIj9BS37hjY96Nl", 11),
      18
    },
    {
      PdfNamedAction.DecodeString("aciEz5hXtfh6PeljgtH2inOX", 11),
      19
    },
    {
      PdfNamedAction.DecodeString("dZWHkwcNRNossvOL6zS4kj~Z", 11),
      20
    },
    {
      PdfNamedAction.DecodeString("0ka~g4iyurOc9twyMX$mi9XR", 11),
      21
    },
    {
      PdfNamedAction.DecodeString("x~IwUQM8$nPmpeVU3KSEDJUL", 11),
      22
    },
    {
      PdfNamedAction.DecodeString("3kCNFvB6vPRIsFoFCEzHvVk2", 11),
      23
    },
    {
      PdfNamedAction.DecodeString("aoWES6UmV3H9e74tN8sn5APT", 11),
      24
    },
    {
      PdfNamedAction.DecodeString("3RK$zIIjEUsYeHhu3L0PNS6a", 11),
      25
    },
    {
      PdfNamedAction.DecodeString("PIEuBIM22WCqVD6EHmyjvr$4", 11),
      26
    },
    {
      PdfNamedAction.DecodeString("KoqhJOmk3dwvRWO241YTCRkK", 11),
      27
    },
    {
      PdfNamedAction.DecodeString("2Kl16rtDM2K0Og6FPGsLni0N", 11),
      28
    },
    {
      PdfNamedAction.DecodeString("w$quojYuqTvbCIe2iXU7vPOl", 11),
      29
    },
    {
      PdfNamedAction.DecodeString("2DeO5Du1qwAvvVDXsWH9vxVS", 11),
      30
    },
    {
      PdfNamedAction.DecodeString("~mYvDw4JLBBUT$CQa4cyXSh$", 11),
      31
    },
    {
      PdfNamedAction.DecodeString("ScP9q3IVHw8WfLaMCCifJeBG", 11),
      32
    },
    {
      PdfNamedAction.DecodeString("QvAq7Luy$FXOp6AxkRFZAKE4", 11),
      33
    },
    {
      PdfNamedAction.DecodeString("3UAwZKJiqbqD3r4~YKuckMd0", 11),
      34
    },
    {
      PdfNamedAction.DecodeString("3K2$07uYnrN1nH0oX9lL$lDj", 11),
      35
    },
    {
      PdfNamedAction.DecodeString("2ThZCxHj9N5A9BZ3W4a9B8ZP", 11),
      36
    },
    {
      PdfNamedAction.DecodeString("cKT4GCwvQZFUZODN~q2~pzL9", 11),
      37
    },
    {
      PdfNamedAction.DecodeString("ggA5SAvqNIHR72SZZxm1TRlM", 11),
      38
    },
    {
      PdfNamedAction.DecodeString("ZQ72tBfanIYAJRSbAB4ZpyQG", 11),
      39
    },
    {
      PdfNamedAction.DecodeString("3QlvyebkfdsEfsBn7AKXlNCz", 11),
      40
    },
    {
      PdfNamedAction.DecodeString("Xmw2TuyID~Nm90U1iZ9XgWAD", 11),
      41
    },
    {
      PdfNamedAction.DecodeString("PYOp3du5~UfmekQ~e7dYBC4Y", 11),
      42
    },
    {
      PdfNamedAction.DecodeString("SED3geQUKL$m1PnfF$0TRRM2", 11),
      43
    },
    {
      PdfNamedAction.DecodeString("3~1s2tZypj4C1zmz3TGMTbZh", 11),
      44
    },
    {
      PdfNamedAction.DecodeString("3~3RXW6LApSwr51qt3KIJKui", 11),
      45
    },
    {
      PdfNamedAction.DecodeString("31UxTbC7XvcgSBejUWWpDFbn", 11),
      46
    },
    {
      PdfNamedAction.DecodeString("MqvdivchtCLZyFtLeBg~aZhu", 11),
      47
    }
  };
}
