/// <summary>
/// Runs a stack-based glyph outline program one operator at a time. WriteText maps each operator
/// name to a handler through a static table that is built on first use. Handlers pop operands from
/// the stack that the base class returns from Transform() and turn them into relative moves, lines
/// and curves on a DrawingContext bound to the GlyphOutline. Other handlers count stem pairs, do
/// arithmetic and logic on the stack, or run subroutine bytes through ApplyState. The calls cast to
/// ForwardingNode reach that base stack; this class's own Transform() and IsOpen() are operator
/// handlers. Clip resets all per-glyph state and is called by the constructor.
/// </summary>
internal class RenderPipeline : ForwardingNode {
 private DrawingContext drawing;
 /// <summary>
 /// Holds the bytes of each subroutine while it runs. Append comes before ApplyState and RemoveLast
 /// runs in a finally block, so nested calls unwind in order even when one throws.
 /// </summary>
 private SegmentedByteArray subroutineBuffer;
 private FontBase2 font;
 private ParseState2 parseState;
 /// <summary>
 /// Scratch array that DrainStack fills bottom-first, so a handler can walk the operands front to
 /// back in fixed-size groups. Clip sizes it to 48 slots.
 /// </summary>
 private double[] operands;
 /// <summary>
 /// Storage for StoreRegister and LoadRegister. Indices outside 0..31 are ignored on store and read
 /// back as 0 on load.
 /// </summary>
 private double[] registers;
 /// <summary>
 /// Created on first use by DrawCrossHatch and kept for later calls.
 /// </summary>
 private System.Random random;
 /// <summary>
 /// Number of stem pairs the hint handlers have consumed. DrawTriangle and Transform turn it into a
 /// byte count.
 /// </summary>
 private int stemCount;
 /// <summary>
 /// Wraps the same operand stack. Handlers ask it whether enough operands are present before they
 /// pop anything.
 /// </summary>
 private CountChecker argumentChecker;
 /// <summary>
 /// Static and loaded once by the static constructor. DrawGlyphs uses it to turn glyph codes into
 /// names.
 /// </summary>
 private static CacheEntry glyphNames;
 private GlyphOutline outline;

 public RenderPipeline(CharStringProcessor source, FontBase2 font, ParseState2 parseState, GlyphOutline outline) : base(source) {
 subroutineBuffer = new SegmentedByteArray();
 this.font = font;
 this.parseState = parseState;
 this.outline = outline;
 Clip();
 }

 /// <summary>
 /// Resets everything a new glyph needs: the pen origin goes to (0, 0), and it creates a fresh
 /// drawing context, operand array and register array, a zero stem count, and a checker over the
 /// current stack.
 /// </summary>
 public void Clip() {
 ((ForwardingNode)this).IsOpen().Origin().Set(new PointD(0d, 0d));
 drawing = new DrawingContext(outline);
 operands = new double[48];
 registers = new double[32];
 stemCount = 0;
 argumentChecker = new CountChecker(((ForwardingNode)this).Transform());
 }

 static RenderPipeline() {
 glyphNames = new CacheEntry();
 glyphNames.Load();
 }

 public GlyphOutline Graphics() {
 return outline;
 }

 /// <summary>
 /// Dispatches one operator by name. A null name or a name not in the table does nothing.
 /// </summary>
 public override void WriteText(string name) {
 int index;
 // Passed as the second argument to every DecryptString call that fills the table.
 int key = 7;
 if (name == null) {
 return;
 }
 // The table lives in a static field, so every instance shares it and it is built only on the
 // first call. The value of each entry is its case number in the switch below.
 if (LookupTables.StringCodeTable30 == null) {
 System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(48);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 0);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 1);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 2);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 3);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 4);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 5);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 6);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 7);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 8);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 9);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 10);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 11);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 12);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 13);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 14);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 15);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 16);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 17);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 18);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 19);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 20);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 21);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 22);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 23);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 24);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 25);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 26);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 27);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 28);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 29);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 30);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 31);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 32);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 33);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 34);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 35);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 36);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 37);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 38);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 39);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 40);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 41);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 42);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 43);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 44);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 45);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 46);
 table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), 47);
 LookupTables.StringCodeTable30 = table;
 }
 if (!LookupTables.StringCodeTable30.TryGetValue(name, out index)) {
 return;
 }
 // Cases 12 and 14 call this class's void Transform() and IsOpen() handlers, not the base-class
 // members with the same names.
 switch (index) {
 case 0:
 ProcessTextRun();
 return;
 case 1:
 StrokeRectangle();
 return;
 case 2:
 AppendHorizontalCurve();
 return;
 case 3:
 ClosePath();
 return;
 case 4:
 FillPath();
 return;
 case 5:
 StrokePath();
 return;
 case 6:
 ReadCurves();
 return;
 case 7:
 ProcessInlineImage();
 return;
 case 8:
 NoOperation();
 return;
 case 9:
 Layer();
 return;
 case 10:
 ProcessSkewPath();
 return;
 case 11:
 DrawTriangle();
 return;
 case 12:
 Transform();
 return;
 case 13:
 AppendCurve();
 return;
 case 14:
 IsOpen();
 return;
 case 15:
 ProcessMitredPath();
 return;
 case 16:
 DrawDashedPath();
 return;
 case 17:
 DrawCurvedBorder();
 return;
 case 18:
 AppendQuadCurve();
 return;
 case 19:
 AppendCubicCurve();
 return;
 case 20:
 ProcessXObject();
 return;
 case 21:
 StrokeBezierPath();
 return;
 case 22:
 FillBezierPath();
 return;
 case 23:
 ProcessGradient();
 return;
 case 24:
 ProcessShading();
 return;
 case 25:
 ProcessClipPath();
 return;
 case 26:
 DrawRadialLine();
 return;
 case 27:
 DrawCircleSegment();
 return;
 case 28:
 DrawLineSegment();
 return;
 case 29:
 DrawArcSegment();
 return;
 case 30:
 DrawSquare();
 return;
 case 31:
 ProcessPatternFill();
 return;
 case 32:
 SaveState();
 return;
 case 33:
 StoreRegister();
 return;
 case 34:
 LoadRegister();
 return;
 case 35:
 ProcessAxialShading();
 return;
 case 36:
 DrawCrossHatch();
 return;
 case 37:
 Mode();
 return;
 case 38:
 DrawPie();
 return;
 case 39:
 DuplicateTop();
 return;
 case 40:
 RestoreState();
 return;
 case 41:
 ProcessFontData();
 return;
 case 42:
 ProcessImageData();
 return;
 case 43:
 DrawRectangle();
 return;
 case 44:
 GetItemList();
 return;
 case 45:
 DrawEllipse();
 return;
 case 46:
 DrawRoundedRect();
 return;
 case 47:
 ResetPath();
 return;
 }
 }

 /// <summary>
 /// Ends the glyph. EmitShape first closes any open shape. Four or more operands mean an accent
 /// composed onto a base glyph, and a single remaining operand is the width. For example, [w, dx,
 /// dy, base, accent]: DrawGlyphs pops four, one value is left, so SetWidth(w) runs. Flush comes
 /// last.
 /// </summary>
 public void Layer() {
 EmitShape();
 // DrawGlyphs uses only the top four values, so any extra values lower down stay on the stack.
 if (((ForwardingNode)this).Transform().Count() >= 4) {
 DrawGlyphs();
 }
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 drawing.Flush();
 }

 /// <summary>
 /// Pops four values, top first: accent code, base code, y offset, x offset. font.GlyphIdType()
 /// serves as a set of codes that are currently being composed. If either code is already in it,
 /// nothing is drawn; this stops a glyph from composing itself again.
 /// </summary>
 public void DrawGlyphs() {
 int accentCode = (int)((ForwardingNode)this).Transform().Pop();
 int baseCode = (int)((ForwardingNode)this).Transform().Pop();
 double offsetY = ((ForwardingNode)this).Transform().Pop();
 double offsetX = ((ForwardingNode)this).Transform().Pop();
 if (font.GlyphIdType().Contains(accentCode)) {
 return;
 }
 if (font.GlyphIdType().Contains(baseCode)) {
 return;
 }
 // Both codes are added before either glyph is looked up and removed in the finally block, so a
 // lookup that throws still leaves the set as it was.
 font.GlyphIdType().Add(accentCode);
 font.GlyphIdType().Add(baseCode);
 try {
 EquatableKey accentKey = new GlyphNameKey(glyphNames.GetName((ushort)accentCode));
 GlyphOutline accent = font.GetGlyph2(accentKey);
 EquatableKey baseKey = new GlyphNameKey(glyphNames.GetName((ushort)baseCode));
 GlyphOutline baseGlyph = font.GetGlyph2(baseKey);
 double x = 0d;
 double y = 0d;
 // The offsets apply only when the base glyph is found. Without it, the accent is placed at (0,
 // 0).
 if (baseGlyph != null) {
 x = Graphics().MinX() + offsetX;
 y = Graphics().MinY() + offsetY;
 }
 if (accent != null) {
 // Only the accent is shifted, to this outline's minimum corner plus the offsets. For example,
 // MinX 10, MinY -5, offset (100, 200) gives a shift of (110, 195). The base contours are added
 // unshifted.
 drawing.AddRangeTranslated(accent.Contours(), x, y);
 }
 if (baseGlyph != null) {
 drawing.AddRange(baseGlyph.Contours());
 }
 } finally {
 font.GlyphIdType().Remove(accentCode);
 font.GlyphIdType().Remove(baseCode);
 }
 }

 /// <summary>
 /// Relative move by (dx, dy). EmitShape closes the previous shape before the move. y is popped
 /// before x because it is on top. If exactly one value is left below the pair, it is the width.
 /// Clear then drops anything else.
 /// </summary>
 public void AppendCurve() {
 EmitShape();
 if (argumentChecker.HasMultiple()) {
 double y = ((ForwardingNode)this).Transform().Pop();
 double x = ((ForwardingNode)this).Transform().Pop();
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 Point2D point = PathOperations.RelativeMove(this, x, y);
 drawing.AddMarker(point);
 } else {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Relative move by (dx, 0). One value below it, if present, is taken as the width.
 /// </summary>
 public void IsOpen() {
 EmitShape();
 if (argumentChecker.HasAny()) {
 double x = ((ForwardingNode)this).Transform().Pop();
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 Point2D point = PathOperations.RelativeMove(this, x, 0d);
 drawing.AddMarker(point);
 } else {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// The operand is a difference from the nominal width. For example, NominalWidth 500 and value -20
 /// pass (480, 0) to SetScale.
 /// </summary>
 private void SetWidth(double value) {
 double width = parseState.Body2().NominalWidth + value;
 drawing.SetScale(width, 0d);
 }

 /// <summary>
 /// Despite its name, this moves by (0, dy), a vertical-only relative move. One value left below it
 /// is the width.
 /// </summary>
 public void AppendHorizontalCurve() {
 EmitShape();
 if (argumentChecker.HasAny()) {
 double y = ((ForwardingNode)this).Transform().Pop();
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 Point2D point = PathOperations.RelativeMove(this, 0d, y);
 drawing.AddMarker(point);
 } else {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Every operand pair becomes one relative line segment.
 /// </summary>
 public void ClosePath() {
 DrawPolyline(0);
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Draws a line for each (dx, dy) pair until reserved operands are left at the end, then pushes
 /// those back in their original order. For example, with count 8 and reserved 6, operands 0 and 1
 /// give one line, and operands 2..7 go back onto the stack for the next step.
 /// </summary>
 public void DrawPolyline(int reserved) {
 int count = DrainStack();
 int index = 0;
 while (index < count - reserved) {
 double x = operands[index++];
 double y = operands[index++];
 LineSegment line = PathOperations.RelativeLine((CharStringProcessor)this, x, y);
 drawing.AddPoint(line);
 }
 if (reserved <= 0) {
 return;
 }
 for (int remaining = reserved; remaining > 0; remaining--) {
 // Skips slots that would fall before the first operand when fewer than reserved values were on
 // the stack.
 if (count - remaining >= 0) {
 ((ForwardingNode)this).Transform().Push(operands[count - remaining]);
 }
 }
 }

 /// <summary>
 /// Alternating lines that start horizontal. For example, [10, 20, 30] gives (10, 0), (0, 20), (30,
 /// 0).
 /// </summary>
 public void FillPath() {
 AlternatingLines(true);
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Alternating lines that start vertical. For example, [10, 20] gives (0, 10), (20, 0).
 /// </summary>
 public void StrokePath() {
 AlternatingLines(false);
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Each operand is one line along the current axis, and the axis flips after every operand.
 /// </summary>
 private void AlternatingLines(bool horizontal) {
 int count = DrainStack();
 int index = 0;
 while (index < count) {
 double value = operands[index++];
 LineSegment line;
 if (horizontal) {
 line = PathOperations.RelativeLine((CharStringProcessor)this, value, 0d);
 } else {
 line = PathOperations.RelativeLine((CharStringProcessor)this, 0d, value);
 }
 drawing.AddPoint(line);
 horizontal = !horizontal;
 }
 }

 public void ReadCurves() {
 EmitCurves(0);
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Reads six operands per curve: two control deltas and an end delta, all relative. The last
 /// reserved operands are pushed back in order, in the same way as DrawPolyline.
 /// </summary>
 public void EmitCurves(int reserved) {
 int count = DrainStack();
 int index = 0;
 while (index < count - reserved) {
 double x1 = operands[index++];
 double y1 = operands[index++];
 double x2 = operands[index++];
 double y2 = operands[index++];
 double x3 = operands[index++];
 double y3 = operands[index++];
 ReadOnlyMatrix curve = PathOperations.RelativeCurve((CharStringProcessor)this, x1, y1, x2, y2, x3, y3);
 drawing.AddCurve(curve);
 }
 if (reserved <= 0) {
 return;
 }
 for (int remaining = reserved; remaining > 0; remaining--) {
 if (count - remaining >= 0) {
 ((ForwardingNode)this).Transform().Push(operands[count - remaining]);
 }
 }
 }

 /// <summary>
 /// Draws curves that start and end horizontally, four operands each (dx1, dx2, dy2, dx3). When the
 /// count is not a multiple of 4, one extra leading operand is the first curve's dy1. For example,
 /// count 9: the first curve takes operands 0..4 and the second takes 5..8.
 /// </summary>
 public void AppendCubicCurve() {
 int count = DrainStack();
 int index = 0;
 while (index < count) {
 double y1 = 0d;
 double y3 = 0d;
 if (index == 0 && count % 4 > 0) {
 y1 = operands[index++];
 }
 double x1 = operands[index++];
 double x2 = operands[index++];
 double y2 = operands[index++];
 double x3 = operands[index++];
 ReadOnlyMatrix curve = PathOperations.RelativeCurve((CharStringProcessor)this, x1, y1, x2, y2, x3, y3);
 drawing.AddCurve(curve);
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Alternating curves whose first segment starts horizontally.
 /// </summary>
 public void FillBezierPath() {
 DrawBezierPath(true);
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// With exactly six operands, the bottom one is discarded before the stack is drained.
 /// </summary>
 public void DrawBezierPath(bool startHorizontal) {
 if (((ForwardingNode)this).Transform().Count() == 6) {
 double[] held = new double[5];
 for (int position = 0; position < held.Length; position++) {
 held[position] = ((ForwardingNode)this).Transform().Pop();
 }
 ((ForwardingNode)this).Transform().Pop();
 for (int position = 0; position < held.Length; position++) {
 ((ForwardingNode)this).Transform().Push(held[position]);
 }
 }
 int count = DrainStack();
 int index = 0;
 while (index < count) {
 // The direction flips every four operands. With startHorizontal, groups 0, 2, 4 are
 // horizontal-start and groups 1, 3 are vertical-start. This works because index stays a multiple
 // of 4 until the final extra operand.
 bool vertical = startHorizontal ? index / 4 % 2 != 0 : index / 4 % 2 == 0;
 double x1, y1, x2, y2, x3, y3;
 if (vertical) {
 x1 = 0d;
 y3 = 0d;
 y1 = operands[index++];
 x2 = operands[index++];
 y2 = operands[index++];
 x3 = operands[index++];
 // One operand left over after this group, on a count that is not a multiple of 4, becomes the
 // last curve's otherwise-zero end coordinate. For example, count 9: index reaches 8, which equals
 // count - 1, so operands[8] is used.
 if (index == count - 1 && count % 4 > 0) {
 y3 = operands[index++];
 }
 } else {
 y1 = 0d;
 x3 = 0d;
 x1 = operands[index++];
 x2 = operands[index++];
 y2 = operands[index++];
 y3 = operands[index++];
 if (index == count - 1 && count % 4 > 0) {
 x3 = operands[index++];
 }
 }
 ReadOnlyMatrix curve = PathOperations.RelativeCurve((CharStringProcessor)this, x1, y1, x2, y2, x3, y3);
 drawing.AddCurve(curve);
 }
 }

 /// <summary>
 /// Curves first, keeping the last two operands, then one line from those two. For example, count 8
 /// gives a curve from operands 0..5 and a line from operands 6 and 7.
 /// </summary>
 public void DrawDashedPath() {
 EmitCurves(2);
 DrawPolyline(0);
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Lines first, keeping the last six operands, then one curve from those six.
 /// </summary>
 public void DrawCurvedBorder() {
 DrawPolyline(6);
 EmitCurves(0);
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Alternating curves whose first segment starts vertically.
 /// </summary>
 public void StrokeBezierPath() {
 DrawBezierPath(false);
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Draws curves that start and end vertically, four operands each (dy1, dx2, dy2, dy3). When the
 /// count is not a multiple of 4, one extra leading operand is the first curve's dx1.
 /// </summary>
 public void AppendQuadCurve() {
 int count = DrainStack();
 int index = 0;
 while (index < count) {
 double x1 = 0d;
 double x3 = 0d;
 if (index == 0 && count % 4 > 0) {
 x1 = operands[index++];
 }
 double y1 = operands[index++];
 double x2 = operands[index++];
 double y2 = operands[index++];
 double y3 = operands[index++];
 ReadOnlyMatrix curve = PathOperations.RelativeCurve((CharStringProcessor)this, x1, y1, x2, y2, x3, y3);
 drawing.AddCurve(curve);
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 public void GetItemList() {
 // Two full curves from twelve operands. The topmost of the thirteen is popped first and thrown
 // away. Pops run top-down, so the last values popped are the first curve's start deltas.
 if (argumentChecker.HasAtLeast(13)) {
 ((ForwardingNode)this).Transform().Pop();
 double y6 = ((ForwardingNode)this).Transform().Pop();
 double x6 = ((ForwardingNode)this).Transform().Pop();
 double y5 = ((ForwardingNode)this).Transform().Pop();
 double x5 = ((ForwardingNode)this).Transform().Pop();
 double y4 = ((ForwardingNode)this).Transform().Pop();
 double x4 = ((ForwardingNode)this).Transform().Pop();
 double y3 = ((ForwardingNode)this).Transform().Pop();
 double x3 = ((ForwardingNode)this).Transform().Pop();
 double y2 = ((ForwardingNode)this).Transform().Pop();
 double x2 = ((ForwardingNode)this).Transform().Pop();
 double y1 = ((ForwardingNode)this).Transform().Pop();
 double x1 = ((ForwardingNode)this).Transform().Pop();
 ReadOnlyMatrix curve = PathOperations.RelativeCurve((CharStringProcessor)this, x1, y1, x2, y2, x3, y3);
 drawing.AddCurve(curve);
 curve = PathOperations.RelativeCurve((CharStringProcessor)this, x4, y4, x5, y5, x6, y6);
 drawing.AddCurve(curve);
 } else {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Two curves from seven operands. The first curve rises by y2 only. Every y delta of the second
 /// curve is zero, so the pair ends at the height where it started.
 /// </summary>
 public void DrawRectangle() {
 if (argumentChecker.HasAtLeast(7)) {
 double y6 = 0d;
 double x6 = ((ForwardingNode)this).Transform().Pop();
 double y5 = 0d;
 double x5 = ((ForwardingNode)this).Transform().Pop();
 double y4 = 0d;
 double x4 = ((ForwardingNode)this).Transform().Pop();
 double y3 = 0d;
 double x3 = ((ForwardingNode)this).Transform().Pop();
 double y2 = ((ForwardingNode)this).Transform().Pop();
 double x2 = ((ForwardingNode)this).Transform().Pop();
 double y1 = 0d;
 double x1 = ((ForwardingNode)this).Transform().Pop();
 ReadOnlyMatrix curve = PathOperations.RelativeCurve((CharStringProcessor)this, x1, y1, x2, y2, x3, y3);
 drawing.AddCurve(curve);
 curve = PathOperations.RelativeCurve((CharStringProcessor)this, x4, y4, x5, y5, x6, y6);
 drawing.AddCurve(curve);
 } else {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Two curves from nine operands, with y3, y4 and y6 fixed at zero.
 /// </summary>
 public void DrawEllipse() {
 if (argumentChecker.HasAtLeast(9)) {
 double y6 = 0d;
 double x6 = ((ForwardingNode)this).Transform().Pop();
 double y5 = ((ForwardingNode)this).Transform().Pop();
 double x5 = ((ForwardingNode)this).Transform().Pop();
 double y4 = 0d;
 double x4 = ((ForwardingNode)this).Transform().Pop();
 double y3 = 0d;
 double x3 = ((ForwardingNode)this).Transform().Pop();
 double y2 = ((ForwardingNode)this).Transform().Pop();
 double x2 = ((ForwardingNode)this).Transform().Pop();
 double y1 = ((ForwardingNode)this).Transform().Pop();
 double x1 = ((ForwardingNode)this).Transform().Pop();
 ReadOnlyMatrix curve = PathOperations.RelativeCurve((CharStringProcessor)this, x1, y1, x2, y2, x3, y3);
 drawing.AddCurve(curve);
 curve = PathOperations.RelativeCurve((CharStringProcessor)this, x4, y4, x5, y5, x6, y6);
 drawing.AddCurve(curve);
 } else {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// The topmost operand is popped before the count check and is placed as the final delta later.
 /// After the five popped deltas of each axis are summed, the last delta goes on the axis whose sum
 /// has the larger absolute value. For example, sumX 40 and sumY -60 put it in y6. A tie also goes
 /// to y.
 /// </summary>
 public void DrawRoundedRect() {
 double last = ((ForwardingNode)this).Transform().Pop();
 if (argumentChecker.HasAtLeast(10)) {
 double y6 = 0d;
 double x6 = 0d;
 double y5 = ((ForwardingNode)this).Transform().Pop();
 double x5 = ((ForwardingNode)this).Transform().Pop();
 double y4 = ((ForwardingNode)this).Transform().Pop();
 double x4 = ((ForwardingNode)this).Transform().Pop();
 double y3 = ((ForwardingNode)this).Transform().Pop();
 double x3 = ((ForwardingNode)this).Transform().Pop();
 double y2 = ((ForwardingNode)this).Transform().Pop();
 double x2 = ((ForwardingNode)this).Transform().Pop();
 double y1 = ((ForwardingNode)this).Transform().Pop();
 double x1 = ((ForwardingNode)this).Transform().Pop();
 double sumX = x1 + x2 + x3 + x4 + x5;
 double sumY = y1 + y2 + y3 + y4 + y5;
 if (System.Math.Abs(sumX) > System.Math.Abs(sumY)) {
 x6 = last;
 } else {
 y6 = last;
 }
 ReadOnlyMatrix curve = PathOperations.RelativeCurve((CharStringProcessor)this, x1, y1, x2, y2, x3, y3);
 drawing.AddCurve(curve);
 curve = PathOperations.RelativeCurve((CharStringProcessor)this, x4, y4, x5, y5, x6, y6);
 drawing.AddCurve(curve);
 } else {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Counts stem pairs. Each pair is popped and discarded, and stemCount goes up by one. One value
 /// left at the end is the width. For example, [w, a, b, c, d] adds 2 stems and then sets the width
 /// from w.
 /// </summary>
 public void ProcessTextRun() {
 if (argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 while (((ForwardingNode)this).Transform().Count() >= 2) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 }
 }
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Same stem-pair counting as ProcessTextRun: each pair popped adds one to stemCount, and one
 /// leftover value is the width.
 /// </summary>
 public void StrokeRectangle() {
 if (argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 while (((ForwardingNode)this).Transform().Count() >= 2) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 }
 }
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Same stem-pair counting as ProcessTextRun.
 /// </summary>
 public void ProcessSkewPath() {
 if (argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 while (((ForwardingNode)this).Transform().Count() >= 2) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 }
 }
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Same stem-pair counting as ProcessTextRun.
 /// </summary>
 public void ProcessMitredPath() {
 if (argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 while (((ForwardingNode)this).Transform().Count() >= 2) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 }
 }
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Counts any pending stem pairs, then leaves ceil(stemCount / 8) as the only stack value. For
 /// example, 10 stems gives (10 + 7) &gt;&gt; 3 = 2.
 /// </summary>
 public void DrawTriangle() {
 while (((ForwardingNode)this).Transform().Count() > 1) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 }
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 ((ForwardingNode)this).Transform().Clear();
 ((ForwardingNode)this).Transform().Push((stemCount + 7) >> 3);
 }

 /// <summary>
 /// Same as DrawTriangle: counts pending pairs, takes a single leftover as the width, and leaves
 /// the stem count rounded up to whole bytes on the stack.
 /// </summary>
 public void Transform() {
 while (((ForwardingNode)this).Transform().Count() > 1) {
 ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Pop();
 stemCount++;
 }
 if (((ForwardingNode)this).Transform().Count() == 1) {
 SetWidth(((ForwardingNode)this).Transform().Pop());
 }
 ((ForwardingNode)this).Transform().Clear();
 ((ForwardingNode)this).Transform().Push((stemCount + 7) >> 3);
 }

 /// <summary>
 /// Drops all operands without drawing.
 /// </summary>
 public void ResetPath() {
 ((ForwardingNode)this).Transform().Clear();
 }

 /// <summary>
 /// Replaces the top value with its absolute value. On too few operands, the handlers from here on
 /// log a warning and leave the stack unchanged.
 /// </summary>
 public void DrawRadialLine() {
 if (!argumentChecker.HasAny()) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
 return;
 }
 double value = ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Push(CharStringMath.Abs(value));
 }

 /// <summary>
 /// Pops two values and pushes their sum. right is the top value and left is the one below it.
 /// </summary>
 public void DrawCircleSegment() {
 if (!argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
 return;
 }
 double right = ((ForwardingNode)this).Transform().Pop();
 double left = ((ForwardingNode)this).Transform().Pop();
 double result = CharStringMath.Add(left, right);
 ((ForwardingNode)this).Transform().Push(result);
 }

 /// <summary>
 /// Pushes left minus right, where left is the deeper value. For example, [7, 3] gives 4.
 /// </summary>
 public void DrawLineSegment() {
 if (!argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
 return;
 }
 double right = ((ForwardingNode)this).Transform().Pop();
 double left = ((ForwardingNode)this).Transform().Pop();
 double result = CharStringMath.Subtract(left, right);
 ((ForwardingNode)this).Transform().Push(result);
 }

 /// <summary>
 /// Pushes left divided by right, where right is the top value.
 /// </summary>
 public void DrawArcSegment() {
 if (!argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
 return;
 }
 double right = ((ForwardingNode)this).Transform().Pop();
 double left = ((ForwardingNode)this).Transform().Pop();
 double result = CharStringMath.Divide(left, right);
 ((ForwardingNode)this).Transform().Push(result);
 }

 /// <summary>
 /// Despite its name, this replaces the top value with its negation.
 /// </summary>
 public void DrawSquare() {
 if (argumentChecker.HasAny()) {
 double value = ((ForwardingNode)this).Transform().Pop();
 double result = CharStringMath.Negate(value);
 ((ForwardingNode)this).Transform().Push(result);
 return;
 }
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
 }

 /// <summary>
 /// Pushes a random value. NextDouble returns values in [0, 1), and zero is redrawn, so the result
 /// is always strictly between 0 and 1.
 /// </summary>
 public void DrawCrossHatch() {
 if (random == null) {
 random = new System.Random();
 }
 double value = 0d;
 while (value == 0d) {
 value = random.NextDouble();
 }
 ((ForwardingNode)this).Transform().Push(value);
 }

 /// <summary>
 /// Despite its name, this pushes the product of the top two values.
 /// </summary>
 public void Mode() {
 if (!argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
 return;
 }
 double right = ((ForwardingNode)this).Transform().Pop();
 double left = ((ForwardingNode)this).Transform().Pop();
 double result = CharStringMath.Multiply(left, right);
 ((ForwardingNode)this).Transform().Push(result);
 }

 /// <summary>
 /// Replaces the top value with its square root.
 /// </summary>
 public void DrawPie() {
 if (argumentChecker.HasAny()) {
 double value = ((ForwardingNode)this).Transform().Pop();
 double result = CharStringMath.Sqrt(value);
 ((ForwardingNode)this).Transform().Push(result);
 return;
 }
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
 }

 /// <summary>
 /// Discards the top value.
 /// </summary>
 public void SaveState() {
 ((ForwardingNode)this).Transform().Pop();
 }

 /// <summary>
 /// Swaps the top two values. For example, [a, b] becomes [b, a].
 /// </summary>
 public void RestoreState() {
 double first = ((ForwardingNode)this).Transform().Pop();
 double second = ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Push(first);
 ((ForwardingNode)this).Transform().Push(second);
 }

 /// <summary>
 /// Pops an index i and copies the value i places below the top onto the top, where 0 means the top
 /// itself. For example, [5, 6, 7] with i = 1 becomes [5, 6, 7, 6]. An out-of-range index pushes 0
 /// instead.
 /// </summary>
 public void ProcessFontData() {
 long position = (long)((ForwardingNode)this).Transform().Pop();
 if (position < 0L || position >= ((ForwardingNode)this).Transform().Count()) {
 ((ForwardingNode)this).Transform().Push(0d);
 return;
 }
 int count = DrainStack();
 double value = operands[count - 1 - position];
 for (int index = 0; index < count; index++) {
 ((ForwardingNode)this).Transform().Push(operands[index]);
 }
 ((ForwardingNode)this).Transform().Push(value);
 }

 /// <summary>
 /// Pops a shift and then a length. If the length is zero or less, it returns at once, with both
 /// values already removed. Otherwise it rebuilds the stack from the drained operands.
 /// </summary>
 public void ProcessImageData() {
 long shift = (long)((ForwardingNode)this).Transform().Pop();
 long length = (long)((ForwardingNode)this).Transform().Pop();
 if (length <= 0L) {
 return;
 }
 int count = DrainStack();
 long below = count - 1 - length;
 for (long index = 0L; index < below; index++) {
 ((ForwardingNode)this).Transform().Push(operands[index]);
 }
 // A non-negative shift and a negative shift rebuild the moved range in different orders.
 if (shift >= 0L) {
 for (long index = count - 1 - shift; index < count; index++) {
 ((ForwardingNode)this).Transform().Push(operands[index]);
 }
 for (long index = below + 1L; index < count - 1 - shift; index++) {
 ((ForwardingNode)this).Transform().Push(operands[index]);
 }
 } else {
 for (long index = below + System.Math.Abs(shift) + 1L; index < count; index++) {
 ((ForwardingNode)this).Transform().Push(operands[index]);
 }
 for (long index = below + 1L; index < below + System.Math.Abs(shift) + 1L; index++) {
 ((ForwardingNode)this).Transform().Push(operands[index]);
 }
 }
 }

 /// <summary>
 /// Pushes a second copy of the top value.
 /// </summary>
 public void DuplicateTop() {
 double value = ((ForwardingNode)this).Transform().Pop();
 ((ForwardingNode)this).Transform().Push(value);
 ((ForwardingNode)this).Transform().Push(value);
 }

 /// <summary>
 /// Pops an index and then a value. If the index is out of range, the value is dropped and no
 /// register changes.
 /// </summary>
 public void StoreRegister() {
 if (!argumentChecker.HasAny()) {
 return;
 }
 int index = (int)((ForwardingNode)this).Transform().Pop();
 double value = ((ForwardingNode)this).Transform().Pop();
 if (index < 0 || index >= registers.Length) {
 return;
 }
 registers[index] = value;
 }

 /// <summary>
 /// Pushes the register at the popped index, or 0 if the index is out of range.
 /// </summary>
 public void LoadRegister() {
 if (!argumentChecker.HasAny()) {
 return;
 }
 int index = (int)((ForwardingNode)this).Transform().Pop();
 if (index < 0 || index >= registers.Length) {
 ((ForwardingNode)this).Transform().Push(0d);
 return;
 }
 ((ForwardingNode)this).Transform().Push(registers[index]);
 }

 /// <summary>
 /// Logical AND: pushes 1 when both values are nonzero, otherwise 0.
 /// </summary>
 public void ProcessGradient() {
 if (!argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
 return;
 }
 double first = ((ForwardingNode)this).Transform().Pop();
 double second = ((ForwardingNode)this).Transform().Pop();
 if (first == 0d || second == 0d) {
 ((ForwardingNode)this).Transform().Push(0d);
 return;
 }
 ((ForwardingNode)this).Transform().Push(1d);
 }

 /// <summary>
 /// Logical OR: pushes 1 when either value is nonzero.
 /// </summary>
 public void ProcessShading() {
 if (!argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
 return;
 }
 double first = ((ForwardingNode)this).Transform().Pop();
 double second = ((ForwardingNode)this).Transform().Pop();
 if (second != 0d || first != 0d) {
 ((ForwardingNode)this).Transform().Push(1d);
 return;
 }
 ((ForwardingNode)this).Transform().Push(0d);
 }

 /// <summary>
 /// Logical NOT: pushes 1 for zero and 0 for anything else.
 /// </summary>
 public void ProcessClipPath() {
 if (!argumentChecker.HasAny()) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
 return;
 }
 double value = ((ForwardingNode)this).Transform().Pop();
 if (value == 0d) {
 ((ForwardingNode)this).Transform().Push(1d);
 return;
 }
 ((ForwardingNode)this).Transform().Push(0d);
 }

 /// <summary>
 /// Equality: pushes 1 when the two values are equal, otherwise 0.
 /// </summary>
 public void ProcessPatternFill() {
 if (!argumentChecker.HasMultiple()) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
 return;
 }
 double first = ((ForwardingNode)this).Transform().Pop();
 double second = ((ForwardingNode)this).Transform().Pop();
 if (second != first) {
 ((ForwardingNode)this).Transform().Push(0d);
 return;
 }
 ((ForwardingNode)this).Transform().Push(1d);
 }

 /// <summary>
 /// Pops four values. If firstLimit &lt;= secondLimit, it pushes firstValue, otherwise secondValue.
 /// For example, values 1 and 2 with limits 3 and 5 push 1. A NaN limit fails the comparison and
 /// selects secondValue.
 /// </summary>
 public void ProcessAxialShading() {
 if (!argumentChecker.HasAtLeast(4)) {
 ((ForwardingNode)this).Layer().Warning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
 return;
 }
 double secondLimit = ((ForwardingNode)this).Transform().Pop();
 double firstLimit = ((ForwardingNode)this).Transform().Pop();
 double secondValue = ((ForwardingNode)this).Transform().Pop();
 double firstValue = ((ForwardingNode)this).Transform().Pop();
 if (!(firstLimit <= secondLimit)) {
 ((ForwardingNode)this).Transform().Push(secondValue);
 return;
 }
 ((ForwardingNode)this).Transform().Push(firstValue);
 }

 /// <summary>
 /// Calls a subroutine from parseState's index. The popped number is offset by the bias from
 /// Cursor2. For example, -107 with a bias of 107 selects entry 0. An out-of-range result does
 /// nothing.
 /// </summary>
 public void ProcessInlineImage() {
 int start, length;
 if (!argumentChecker.HasAny()) {
 return;
 }
 int index = (int)((ForwardingNode)this).Transform().Pop();
 index += parseState.Cursor2().Value();
 if (index < 0 || index >= parseState.Index2().Count()) {
 return;
 }
 try {
 // The entry's byte range is appended, executed through ApplyState, and then removed in the
 // finally block even if execution throws.
 parseState.Index2().GetRange(index, out start, out length);
 subroutineBuffer.Append(parseState.Index2().Data(), start, length);
 ApplyState(subroutineBuffer);
 } finally {
 subroutineBuffer.RemoveLast();
 }
 }

 /// <summary>
 /// Calls a subroutine from the font target's index in the same way as ProcessInlineImage, using
 /// that index's own bias and count.
 /// </summary>
 public void ProcessXObject() {
 int start, length;
 if (!argumentChecker.HasAny()) {
 return;
 }
 int index = (int)((ForwardingNode)this).Transform().Pop();
 index += font.Target().Bias().Value();
 if (index < 0 || index >= font.Target().SubroutineIndex().Count()) {
 return;
 }
 try {
 font.Target().SubroutineIndex().GetRange(index, out start, out length);
 subroutineBuffer.Append(font.Target().SubroutineIndex().Data(), start, length);
 ApplyState(subroutineBuffer);
 } finally {
 subroutineBuffer.RemoveLast();
 }
 }

 public void NoOperation() {
 }

 /// <summary>
 /// Empties the stack into operands, bottom-first, and returns the original depth. Each popped
 /// value goes to slot count - 1. For example, [a, b, c] pops c into slot 2, b into slot 1 and a
 /// into slot 0.
 /// </summary>
 private int DrainStack() {
 int count = ((ForwardingNode)this).Transform().Count();
 while (((ForwardingNode)this).Transform().Count() > 0) {
 operands[((ForwardingNode)this).Transform().Count() - 1] = ((ForwardingNode)this).Transform().Pop();
 }
 return count;
 }

 /// <summary>
 /// Called before every move and at the end of the glyph. If PathOperations reports a finished
 /// shape, its bounds are added to the drawing. A null result adds nothing.
 /// </summary>
 public void EmitShape() {
 Bounds2 bounds = PathOperations.ConvertMoveSegments((CharStringProcessor)this);
 if (bounds != null) {
 drawing.AddText(bounds);
 }
 }
}
