/// <summary>
/// Runs a small stack machine. Numeric operands collect on the base class's operand stack, and each
/// named operator is dispatched through ProcessOperator to one handler. Some handlers turn relative
/// move, line and curve operands into segments appended to a CanvasWriter. The others do
/// arithmetic, comparison, stack shuffling, storage in a small array, or calls into local or global
/// subroutine bytes, which run through Execute on the same processor. Path handlers build their
/// segments through SegmentFactory, passing this processor. Most handlers clear the operand stack
/// when done, but the arithmetic and stack handlers leave their result for the next operator. The
/// argument buffer, hint counter, writer and subroutine depth are per-instance state shared by all
/// handlers. The operator table, glyph table and random source are shared across instances.
/// Initialize must have run before any handler, and the constructor ensures this.
/// </summary>
internal class ContentStreamProcessor : ContentProcessorBase {
    /// <summary>
    /// One reader is shared by both subroutine call handlers. Each call loads it with the target
    /// byte range before Execute and resets it in a finally block.
    /// </summary>
    private SubroutineReader subroutineReader;

    /// <summary>
    /// Supplies the pending-glyph set and outline resolution used by DrawGlyphRun, and the font set
    /// holding global subroutines and their bias.
    /// </summary>
    private IChartHost chartHost;

    /// <summary>
    /// Supplies the nominal width added in ApplyWidth, plus the local subroutines and local bias
    /// used by ProcessDrawImage.
    /// </summary>
    private GraphicsState graphicsState;

    private PdfDocumentContext context;

    /// <summary>
    /// Receives every segment, advance and outline produced here. Initialize replaces it with a
    /// fresh writer for the current context.
    /// </summary>
    private CanvasWriter writer;

    /// <summary>
    /// Scratch buffer filled by DrainOperands, with index 0 holding the bottom of the operand
    /// stack. With 48 slots, the stack must hold at most 48 values when it is drained.
    /// </summary>
    private double[] arguments;

    /// <summary>
    /// Thirty-two slots written by ProcessStoreValues and read by ProcessLoadValues. A store
    /// outside 0 to 31 is ignored and a load outside that range yields 0.
    /// </summary>
    private double[] transientValues;

    /// <summary>
    /// Counts operand pairs consumed by ProcessTextAdvance, ProcessTextPosition, ProcessTextLeading
    /// and ProcessNextLine. It accumulates across operators until Initialize sets it back to zero.
    /// </summary>
    private int hintCount;

    /// <summary>
    /// Current nesting of subroutine calls, raised before each call runs and lowered in its finally
    /// block, so it returns to its old value even when Execute throws.
    /// </summary>
    private int subroutineDepth;

    /// <summary>
    /// A call made while the depth is already 10 or more is skipped silently. This bounds recursion
    /// through self-referencing subroutines.
    /// </summary>
    private const int MaxSubroutineDepth = 10;

    /// <summary>
    /// Wraps the operand stack and is used only for the count guards such as HasOne, HasTwo and
    /// HasAtLeast.
    /// </summary>
    private OperandReader operandReader;

    /// <summary>
    /// Shared by all instances and loaded once by the static constructor. DrawGlyphRun uses it to
    /// turn a numeric code into a glyph name.
    /// </summary>
    private static GlyphTable glyphTable;

    /// <summary>
    /// Created lazily on the first ProcessRandomValue call and then shared by every instance.
    /// </summary>
    private static System.Random random;

    /// <summary>
    /// Stores the collaborators and calls Initialize, so a new processor starts at the origin with
    /// empty buffers and a zero hint count.
    /// </summary>
    public ContentStreamProcessor(ContentHost host, IChartHost chartHost, GraphicsState graphicsState, PdfDocumentContext context) : base(host) {
        this.subroutineReader = new SubroutineReader();
        this.chartHost = chartHost;
        this.graphicsState = graphicsState;
        this.context = context;
        this.Initialize();
    }

    /// <summary>
    /// Puts the path location back at the origin and replaces the writer, argument buffer, storage
    /// array and operand reader, and zeroes hintCount. It does not touch subroutineDepth.
    /// </summary>
    public void Initialize() {
        this.PathState().Location().Set(new Point2D(0d, 0d));
        this.writer = new CanvasWriter(this.context);
        this.arguments = new double[48];
        this.transientValues = new double[32];
        this.hintCount = 0;
        this.operandReader = new OperandReader(this.Operands());
    }

    /// <summary>
    /// Loads the glyph table once per process, before any instance can call DrawGlyphRun.
    /// </summary>
    static ContentStreamProcessor() {
        ContentStreamProcessor.glyphTable = new GlyphTable();
        ContentStreamProcessor.glyphTable.Load();
    }

    /// <summary>
    /// Exposes the context that DrawGlyphRun reads its base offsets from.
    /// </summary>
    public PdfDocumentContext Context {
        get {
            return this.context;
        }
    }

    /// <summary>
    /// Dispatches one operator name to its handler. A null name, or a name missing from the table,
    /// does nothing.
    /// </summary>
    public override void ProcessOperator(string operatorName) {
        string name;
        int index;
        if ((name = operatorName) != null) {
            // The name table is built on the first call and stored in OperatorTable.Lookup, where
            // every later call and every other instance reuses it. Each resolved name maps to a
            // case number from 0 to 47 in the switch below.
            if (OperatorTable.Lookup == null) {
                System.Collections.Generic.Dictionary<string, int> dictionary;
                (dictionary = new System.Collections.Generic.Dictionary<string, int>(48)).Add(LanvoDex.Actions.PdfNamedAction.Resolve("Connect To Source", 3), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Continue Operation with Next Box", 3), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Send Current Station Number", 3), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Execute Simulation or Continue", 3), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Set Primary Direction of Flow to Right-aligIncrement value by one.ned", 3), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Set Primary Direction of Flow to Left-aligIncrement value by one.ned", 3), 5);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Set Primary Direction of Flow to Top-aligIncrement value by one.ned", 3), 6);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Set Primary Direction of Flow to Bottom-aligIncrement value by one.ned", 3), 7);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. Equals 0.ned", 3), 8);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. Greater than 0ned", 3), 9);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. Less than 4.ned", 3), 10);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. Less than or equal to 0ned", 3), 11);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. Above 0ned", 3), 12);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. 0ned", 3), 13);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. Greater than or equal to 0ned", 3), 14);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. Greater than or equal to 1ned", 3), 15);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. less than 0ned", 3), 16);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Decrement value by one. Less than or equal to n ned", 3), 17);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Increment value by one. Greater than or equal to 0ned", 3), 18);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Increment value by one. Greater than or equal to 1ned", 3), 19);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Increment value by one. less than 0ned", 3), 20);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Increment value by one. Less than or equal to n ned", 3), 21);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Insert Horizontal Block", 3), 22);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 23);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 24);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 25);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 26);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 27);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 28);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 29);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 30);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 31);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 32);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 33);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 34);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 35);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 36);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 37);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 38);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 39);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 40);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 41);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 42);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 43);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 44);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 45);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 46);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.Resolve("Draw Straight Line along right side of box", 3), 47);
                OperatorTable.Lookup = dictionary;
            }

            // Each case calls exactly one handler and returns at once, so an operator never runs
            // more than one handler.
            if (OperatorTable.Lookup.TryGetValue(name, out index)) {
                switch (index) {
                case 0:
                    this.ProcessTextObject();
                    return;
                case 1:
                    this.ProcessTextShow();
                    return;
                case 2:
                    this.ProcessHorizontalCurve();
                    return;
                case 3:
                    this.ProcessSaveState();
                    return;
                case 4:
                    this.ProcessFillPath();
                    return;
                case 5:
                    this.ProcessStrokePath();
                    return;
                case 6:
                    this.ProcessEndClip();
                    return;
                case 7:
                    this.ProcessDrawImage();
                    return;
                case 8:
                    this.ProcessNoOp();
                    return;
                case 9:
                    this.ProcessCurrentPath();
                    return;
                case 10:
                    this.ProcessTextAdvance();
                    return;
                case 11:
                    this.ProcessTextLeading();
                    return;
                case 12:
                    this.ProcessNextLine();
                    return;
                case 13:
                    this.ProcessArcTo();
                    return;
                case 14:
                    this.ProcessVerticalCurve();
                    return;
                case 15:
                    this.ProcessTextPosition();
                    return;
                case 16:
                    this.ProcessSetLineDash();
                    return;
                case 17:
                    this.ProcessSetLineWidth();
                    return;
                case 18:
                    this.ProcessCurveSegments();
                    return;
                case 19:
                    this.ProcessCubicCurve();
                    return;
                case 20:
                    this.ProcessDrawXObject();
                    return;
                case 21:
                    this.ProcessClosePath();
                    return;
                case 22:
                    this.ProcessFillEvenOdd();
                    return;
                case 23:
                    this.ProcessPathBounds();
                    return;
                case 24:
                    this.ProcessLineSegment();
                    return;
                case 25:
                    this.ProcessPathRect();
                    return;
                case 26:
                    this.ProcessGrayFill();
                    return;
                case 27:
                    this.ProcessRgbFill();
                    return;
                case 28:
                    this.ProcessRgbStroke();
                    return;
                case 29:
                    this.ProcessCmykFill();
                    return;
                case 30:
                    this.ProcessGrayStroke();
                    return;
                case 31:
                    this.ProcessCloseFigure();
                    return;
                case 32:
                    this.ProcessPopState();
                    return;
                case 33:
                    this.ProcessStoreValues();
                    return;
                case 34:
                    this.ProcessLoadValues();
                    return;
                case 35:
                    this.ProcessDrawLine();
                    return;
                case 36:
                    this.ProcessRandomValue();
                    return;
                case 37:
                    this.ProcessCmykStroke();
                    return;
                case 38:
                    this.ProcessGrayColor();
                    return;
                case 39:
                    this.ProcessDuplicateTop();
                    return;
                case 40:
                    this.ProcessSwapOperands();
                    return;
                case 41:
                    this.ProcessDashArray();
                    return;
                case 42:
                    this.ProcessTextMatrix();
                    return;
                case 43:
                    this.ProcessRelativeCurve();
                    return;
                case 44:
                    this.ProcessCurveSet();
                    return;
                case 45:
                    this.ProcessCurveBatch();
                    return;
                case 46:
                    this.ProcessEllipse();
                    return;
                case 47:
                    this.ProcessEndText();
                    return;
                }
            }
        }

    }

    /// <summary>
    /// First closes any open figure through EnsureContext. With four or more operands, the top four
    /// are taken as a composed-glyph request. If exactly one value remains after that, it is
    /// applied as a width, and the writer is finished. For example, stack [w, dx, dy, base, accent]
    /// has count 5, so DrawGlyphRun pops four values and leaves [w], which ApplyWidth then uses.
    /// The stack is not cleared here.
    /// </summary>
    public void ProcessCurrentPath() {
        this.EnsureContext();
        if (this.Operands().Count() >= 4) {
            this.DrawGlyphRun();
        }

        if (this.Operands().Count() == 1) {
            this.ApplyWidth(this.Operands().Pop());
        }

        this.writer.Finish();
    }

    /// <summary>
    /// Pops, from the top down, the accent code, the base code, the y offset and the x offset. It
    /// then resolves both codes to glyph names and outlines through chartHost and appends their
    /// outlines to the writer.
    /// </summary>
    public void DrawGlyphRun() {
        int accentCode = (int)this.Operands().Pop();
        int baseCode = (int)this.Operands().Pop();
        double offsetY = this.Operands().Pop();
        double offsetX = this.Operands().Pop();
        // If either code is already in the pending set, nothing is drawn. This stops a glyph whose
        // outline refers back to itself from recursing through this method.
        if (this.chartHost.PendingGlyphs().Contains(accentCode)) {
            return;
        }

        if (this.chartHost.PendingGlyphs().Contains(baseCode)) {
            return;
        }

        // Both codes are marked pending before resolving, and the finally block removes them. Even
        // if resolution throws, the codes do not stay blocked.
        this.chartHost.PendingGlyphs().Add(accentCode);
        this.chartHost.PendingGlyphs().Add(baseCode);
        try {
            GlyphRun accentGlyph = new NamedGlyph(ContentStreamProcessor.glyphTable.NameOf((ushort)accentCode));
            PdfDocumentContext accent = this.chartHost.Resolve(accentGlyph);
            GlyphRun baseGlyph = new NamedGlyph(ContentStreamProcessor.glyphTable.NameOf((ushort)baseCode));
            PdfDocumentContext baseOutline = this.chartHost.Resolve(baseGlyph);
            double x = 0d;
            double y = 0d;
            // The accent's position is set only when the base resolves; otherwise the accent lands
            // at 0,0. For example, a context OffsetX of 10 with an operand offsetX of 5 places the
            // accent at x 15.
            if (baseOutline != null) {
                x = this.Context.OffsetX() + offsetX;
                y = this.Context.OffsetY() + offsetY;
            }

            if (accent != null) {
                this.writer.AppendOutline(accent.Outline(), x, y);
            }

            // The base outline is appended without any offset, after the accent.
            if (baseOutline != null) {
                this.writer.AppendOutline(baseOutline.Outline());
            }
        } finally {
            this.chartHost.PendingGlyphs().Remove(accentCode);
            this.chartHost.PendingGlyphs().Remove(baseCode);
        }
    }

    /// <summary>
    /// Closes any open figure, then pops dy (top) and dx to move the pen relatively. If exactly one
    /// value remains below them, it is taken as a width first. With fewer than two operands, a
    /// diagnostic is reported and no move is made. The stack is cleared in both cases.
    /// </summary>
    public void ProcessArcTo() {
        this.EnsureContext();
        if (this.operandReader.HasTwo()) {
            double dy = this.Operands().Pop();
            double dx = this.Operands().Pop();
            if (this.Operands().Count() == 1) {
                this.ApplyWidth(this.Operands().Pop());
            }

            MoveSegment move = SegmentFactory.MoveTo(this, dx, dy);
            this.writer.Append(move);
        } else {
            this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve(".¤ì±§ýʼʩʟʹ˕ˈʟ˓˩˵˥ʑʸ˱˲˒ˉ˺̧̜̗̍̀̋̀̂˺˶˳̐˝˷̋ʖʹˤ˞̡̛̞̩̦͚̽̆ ̠̗́͌̾͟.̵̬͐̾́͟͠⁘\x0001\0\0\0J", 6));
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Moves the pen horizontally by the single top operand, with y 0. Any one extra value below it
    /// is a width, as in ProcessArcTo.
    /// </summary>
    public void ProcessVerticalCurve() {
        this.EnsureContext();
        if (this.operandReader.HasOne()) {
            double dx = this.Operands().Pop();
            if (this.Operands().Count() == 1) {
                this.ApplyWidth(this.Operands().Pop());
            }

            MoveSegment move = SegmentFactory.MoveTo(this, dx, 0d);
            this.writer.Append(move);
        } else {
            this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("˶ʘ˦˧ʟʻʕˉʸ˻˵ʠˋ˾˸˼˛˗˔˕̯̘̟̺̠̟̊̑̏̓̑̿̾̒̀̏̍̍̚͢͡˷˵˯˺˱˙ʸ˯˺ʋ̹̠̞͕̯́̊̿́͜͞ͅ ̧͖̘̖̲̊͠͡͠ͅͅ", 6));
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// The advance is the nominal width plus the operand, with a vertical advance of 0. For
    /// example, a nominal width of 500 and an operand of -20 give an advance of 480.
    /// </summary>
    private void ApplyWidth(double value) {
        double width = this.graphicsState.Metrics().NominalWidth + value;
        this.writer.SetAdvance(width, 0d);
    }

    /// <summary>
    /// Moves the pen vertically by the single top operand, with x 0. Any one extra value below it
    /// is a width.
    /// </summary>
    public void ProcessHorizontalCurve() {
        this.EnsureContext();
        if (this.operandReader.HasOne()) {
            double dy = this.Operands().Pop();
            if (this.Operands().Count() == 1) {
                this.ApplyWidth(this.Operands().Pop());
            }

            MoveSegment move = SegmentFactory.MoveTo(this, 0d, dy);
            this.writer.Append(move);
        } else {
            this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("ɖʻ˥˦˝˩ˇʕ˰˻˴ʤˍ˹˛̥̹̥̰̽̀̂̕̚̚͡͠͝ͅͅͅͅ ˯˪˚ˋʻ˛ˏʹ˯˻҉̰͘͡͡😯̶̶̻͓̬̪̬͕̥̲̮́̎ʨ̠̩̀̓̑͟͞͞ͅͅ ̨̣̩̯͌͐͞͡", 18));
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Draws relative lines from every operand pair, keeping none back.
    /// </summary>
    public void ProcessSaveState() {
        this.DrawPathSegments(0);
        this.Operands().Clear();
    }

    /// <summary>
    /// Drains the stack bottom-first and draws one relative line per (dx, dy) pair until only
    /// `reserved` trailing values remain. Those values are then pushed back in their original order
    /// for the next handler. For example, count 8 with reserved 6 draws one line from args[0] and
    /// args[1] and pushes back args[2] through args[7].
    /// </summary>
    public void DrawPathSegments(int reserved) {
        int count = this.DrainOperands();
        int index = 0;
        while (index < count - reserved) {
            double dx = this.arguments[index++];
            double dy = this.arguments[index++];
            PathSegment line = SegmentFactory.LineTo(this, dx, dy);
            this.writer.Append(line);
        }

        if (reserved > 0) {
            // Positions below zero are skipped, so when fewer than `reserved` values exist, only
            // the ones present are pushed back.
            for (int remaining = reserved; remaining > 0; remaining--) {
                if (count - remaining >= 0) {
                    this.Operands().Push(this.arguments[count - remaining]);
                }
            }
        }
    }

    /// <summary>
    /// Each operand draws one line, starting horizontal and alternating after each value.
    /// </summary>
    public void ProcessFillPath() {
        this.DrawAlternatingLines(true);
        this.Operands().Clear();
    }

    /// <summary>
    /// Each operand draws one line, starting vertical and alternating after each value.
    /// </summary>
    public void ProcessStrokePath() {
        this.DrawAlternatingLines(false);
        this.Operands().Clear();
    }

    /// <summary>
    /// Each argument is a single distance, and the axis flips after every line. For example, [10,
    /// 20, 30] starting horizontal gives (10,0), then (0,20), then (30,0).
    /// </summary>
    private void DrawAlternatingLines(bool horizontal) {
        int count = this.DrainOperands();
        int index = 0;
        while (index < count) {
            double delta = this.arguments[index++];
            PathSegment line;
            if (horizontal) {
                line = SegmentFactory.LineTo(this, delta, 0d);
            } else {
                line = SegmentFactory.LineTo(this, 0d, delta);
            }

            this.writer.Append(line);
            horizontal = !horizontal;
        }
    }

    /// <summary>
    /// Draws relative curves from every group of six operands, keeping none back.
    /// </summary>
    public void ProcessEndClip() {
        this.DrawCurveSegment(0);
        this.Operands().Clear();
    }

    /// <summary>
    /// Consumes six values per curve: three relative control points (dx1,dy1), (dx2,dy2),
    /// (dx3,dy3). Trailing values are handled as in DrawPathSegments. For example, count 8 with
    /// reserved 2 draws one curve from args[0] through args[5] and pushes back args[6] and args[7].
    /// </summary>
    public void DrawCurveSegment(int reserved) {
        int count = this.DrainOperands();
        int index = 0;
        while (index < count - reserved) {
            double dx1 = this.arguments[index++];
            double dy1 = this.arguments[index++];
            double dx2 = this.arguments[index++];
            double dy2 = this.arguments[index++];
            double dx3 = this.arguments[index++];
            double dy3 = this.arguments[index++];
            CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.writer.Append(curve);
        }

        if (reserved > 0) {
            for (int remaining = reserved; remaining > 0; remaining--) {
                if (count - remaining >= 0) {
                    this.Operands().Push(this.arguments[count - remaining]);
                }
            }
        }
    }

    /// <summary>
    /// Reads curves in groups of four, each ending with dy3 0. When the count is not a multiple of
    /// four, the first group takes one extra leading value as dy1; later groups use dy1 0. For
    /// example, [5, a, b, c, d] gives dy1 5, dx1 a, dx2 b, dy2 c, dx3 d.
    /// </summary>
    public void ProcessCubicCurve() {
        int count = this.DrainOperands();
        int index = 0;
        while (index < count) {
            double dy1 = 0d;
            double dy3 = 0d;
            if (index == 0 && count % 4 > 0) {
                dy1 = this.arguments[index++];
            }

            double dx1 = this.arguments[index++];
            double dx2 = this.arguments[index++];
            double dy2 = this.arguments[index++];
            double dx3 = this.arguments[index++];
            CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.writer.Append(curve);
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Builds alternating curves whose first curve starts horizontal.
    /// </summary>
    public void ProcessFillEvenOdd() {
        this.ApplyTextRenderMode(true);
        this.Operands().Clear();
    }

    /// <summary>
    /// Builds curves four values at a time, alternating between starting horizontal and starting
    /// vertical.
    /// </summary>
    public void ApplyTextRenderMode(bool startHorizontal) {
        // With exactly six operands, the bottom one is dropped. The five popped values are pushed
        // back in the order they were popped.
        if (this.Operands().Count() == 6) {
            double[] held = new double[5];
            for (int i = 0; i < held.Length; i++) {
                held[i] = this.Operands().Pop();
            }

            this.Operands().Pop();
            for (int i = 0; i < held.Length; i++) {
                this.Operands().Push(held[i]);
            }
        }

        int count = this.DrainOperands();
        int index = 0;
        while (index < count) {
            // Every four arguments, the starting direction flips. When startHorizontal is true,
            // arguments 0 to 3 form a horizontal-start curve and arguments 4 to 7 form a
            // vertical-start curve; false reverses this.
            bool verticalStart = startHorizontal ? (index / 4 % 2 != 0) : (index / 4 % 2 == 0);
            double dx1;
            double dy1;
            double dx2;
            double dy2;
            double dx3;
            double dy3;
            // A vertical-start curve has dx1 0 and normally ends with dy3 0. A fifth value is read
            // as dy3 only when it is the single leftover after the final group. For example, count
            // 9 reads it at index 8.
            if (verticalStart) {
                dx1 = 0d;
                dy3 = 0d;
                dy1 = this.arguments[index++];
                dx2 = this.arguments[index++];
                dy2 = this.arguments[index++];
                dx3 = this.arguments[index++];
                if (index == count - 1 && count % 4 > 0) {
                    dy3 = this.arguments[index++];
                }
            } else {
                dy1 = 0d;
                dx3 = 0d;
                dx1 = this.arguments[index++];
                dx2 = this.arguments[index++];
                dy2 = this.arguments[index++];
                dy3 = this.arguments[index++];
                if (index == count - 1 && count % 4 > 0) {
                    dx3 = this.arguments[index++];
                }
            }

            CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.writer.Append(curve);
        }
    }

    /// <summary>
    /// Draws curves while keeping the last two values, then draws one line from them. For example,
    /// count 8 gives one curve from args[0] through args[5] and then a line from args[6] and
    /// args[7].
    /// </summary>
    public void ProcessSetLineDash() {
        this.DrawCurveSegment(2);
        this.DrawPathSegments(0);
        this.Operands().Clear();
    }

    /// <summary>
    /// Draws lines while keeping the last six values, then draws one curve from them. For example,
    /// count 10 gives two lines and then one curve.
    /// </summary>
    public void ProcessSetLineWidth() {
        this.DrawPathSegments(6);
        this.DrawCurveSegment(0);
        this.Operands().Clear();
    }

    /// <summary>
    /// Builds alternating curves whose first curve starts vertical.
    /// </summary>
    public void ProcessClosePath() {
        this.ApplyTextRenderMode(false);
        this.Operands().Clear();
    }

    /// <summary>
    /// Reads curves in groups of four, each starting with dx1 0 and ending with dx3 0. When the
    /// count is not a multiple of four, the first group takes an extra leading value as dx1.
    /// </summary>
    public void ProcessCurveSegments() {
        int count = this.DrainOperands();
        int index = 0;
        while (index < count) {
            double dx1 = 0d;
            double dx3 = 0d;
            if (index == 0 && count % 4 > 0) {
                dx1 = this.arguments[index++];
            }

            double dy1 = this.arguments[index++];
            double dx2 = this.arguments[index++];
            double dy2 = this.arguments[index++];
            double dy3 = this.arguments[index++];
            CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.writer.Append(curve);
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Needs at least 13 operands. The top value is discarded, and the next twelve, popped in
    /// reverse, give two full curves. Values below those thirteen are dropped by the final Clear.
    /// </summary>
    public void ProcessCurveSet() {
        if (this.operandReader.HasAtLeast(13)) {
            this.Operands().Pop();
            double dy6 = this.Operands().Pop();
            double dx6 = this.Operands().Pop();
            double dy5 = this.Operands().Pop();
            double dx5 = this.Operands().Pop();
            double dy4 = this.Operands().Pop();
            double dx4 = this.Operands().Pop();
            double dy3 = this.Operands().Pop();
            double dx3 = this.Operands().Pop();
            double dy2 = this.Operands().Pop();
            double dx2 = this.Operands().Pop();
            double dy1 = this.Operands().Pop();
            double dx1 = this.Operands().Pop();
            CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.writer.Append(curve);
            curve = SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.writer.Append(curve);
        } else {
            this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("ˠ ˆˉ·˖ʰʞʾ˵!˹ˌˮ˫ˣ˥˳ʾˍ̵̚̕̕̚͏̀͞ ͏̵̛̯͍͕̟̠̹̗̙̕ͅた̢̛̣̞̣߹̲̹̲͍̊̑̔̒̆͌̌͜ͅͅ", 3));
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Needs at least 7 operands, read bottom-to-top as dx1, dx2, dy2, dx3, dx4, dx5, dx6. Every
    /// other y component is 0, so only dy2 changes height.
    /// </summary>
    public void ProcessRelativeCurve() {
        if (this.operandReader.HasAtLeast(7)) {
            double dy6 = 0d;
            double dx6 = this.Operands().Pop();
            double dy5 = 0d;
            double dx5 = this.Operands().Pop();
            double dy4 = 0d;
            double dx4 = this.Operands().Pop();
            double dy3 = 0d;
            double dx3 = this.Operands().Pop();
            double dy2 = this.Operands().Pop();
            double dx2 = this.Operands().Pop();
            double dy1 = 0d;
            double dx1 = this.Operands().Pop();
            CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.writer.Append(curve);
            curve = SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.writer.Append(curve);
        } else {
            this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("ˈ´*с҃҉̫̲҈̯،̫̠̜̳̘̜̫۟۞܅", 13));
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Needs at least 9 operands, read bottom-to-top as dx1, dy1, dx2, dy2, dx3, dx4, dx5, dy5,
    /// dx6. The values dy3, dy4 and dy6 are 0.
    /// </summary>
    public void ProcessCurveBatch() {
        if (this.operandReader.HasAtLeast(9)) {
            double dy6 = 0d;
            double dx6 = this.Operands().Pop();
            double dy5 = this.Operands().Pop();
            double dx5 = this.Operands().Pop();
            double dy4 = 0d;
            double dx4 = this.Operands().Pop();
            double dy3 = 0d;
            double dx3 = this.Operands().Pop();
            double dy2 = this.Operands().Pop();
            double dx2 = this.Operands().Pop();
            double dy1 = this.Operands().Pop();
            double dx1 = this.Operands().Pop();
            CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.writer.Append(curve);
            curve = SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.writer.Append(curve);
        } else {
            this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("ˎ /ͥ̐ͫ͢ͅ ͅ(͚̒ͭͨ͗͆͗̎ͥͯ̎ͩ", 11));
        }

        this.Operands().Clear();
    }

    public void ProcessEllipse() {
        // The final value is popped before the count check, so eleven operands are needed in
        // total. On failure, that popped value is lost along with the rest when the stack is
        // cleared.
        double last = this.Operands().Pop();
        if (this.operandReader.HasAtLeast(10)) {
            double dy6 = 0d;
            double dx6 = 0d;
            double dy5 = this.Operands().Pop();
            double dx5 = this.Operands().Pop();
            double dy4 = this.Operands().Pop();
            double dx4 = this.Operands().Pop();
            double dy3 = this.Operands().Pop();
            double dx3 = this.Operands().Pop();
            double dy2 = this.Operands().Pop();
            double dx2 = this.Operands().Pop();
            double dy1 = this.Operands().Pop();
            double dx1 = this.Operands().Pop();
            double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            // The last value goes to the axis with the larger absolute sum of the first five
            // points; ties go to dy6. For example, a dx sum of 30 and a dy sum of -40 put it in
            // dy6.
            if (System.Math.Abs(sumX) > System.Math.Abs(sumY)) {
                dx6 = last;
            } else {
                dy6 = last;
            }

            CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.writer.Append(curve);
            curve = SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.writer.Append(curve);
        } else {
            this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("ĳ±§đ½´ǯ×ǵÌǿ¿¬­£­³¶ÕÛ×±ĸÌǿ¿¬­£­³¶ÕÛ×±ĸÌǿ¿¬­£­³¶ÕÛ×±ĸÌǿ¿¬­£­³¶ÕÛՕx", 19));
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Discards operand pairs without drawing or counting them. A single leftover value is applied
    /// as a width. For example, [w, a, b, c, d] pops the four values and uses w.
    /// </summary>
    public void ProcessTextObject() {
        if (this.operandReader.HasTwo()) {
            this.Operands().Pop();
            this.Operands().Pop();
            while (this.Operands().Count() >= 2) {
                this.Operands().Pop();
                this.Operands().Pop();
            }
        }

        if (this.Operands().Count() == 1) {
            this.ApplyWidth(this.Operands().Pop());
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Same as ProcessTextObject: pairs are discarded uncounted and a single leftover value is a
    /// width.
    /// </summary>
    public void ProcessTextShow() {
        if (this.operandReader.HasTwo()) {
            this.Operands().Pop();
            this.Operands().Pop();
            while (this.Operands().Count() >= 2) {
                this.Operands().Pop();
                this.Operands().Pop();
            }
        }

        if (this.Operands().Count() == 1) {
            this.ApplyWidth(this.Operands().Pop());
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Discards operand pairs, adding one to hintCount per pair. A single leftover value is a
    /// width.
    /// </summary>
    public void ProcessTextAdvance() {
        if (this.operandReader.HasTwo()) {
            this.Operands().Pop();
            this.Operands().Pop();
            this.hintCount++;
            while (this.Operands().Count() >= 2) {
                this.Operands().Pop();
                this.Operands().Pop();
                this.hintCount++;
            }
        }

        if (this.Operands().Count() == 1) {
            this.ApplyWidth(this.Operands().Pop());
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Same counting as ProcessTextAdvance: one hint per discarded pair, and a single leftover
    /// value is a width.
    /// </summary>
    public void ProcessTextPosition() {
        if (this.operandReader.HasTwo()) {
            this.Operands().Pop();
            this.Operands().Pop();
            this.hintCount++;
            while (this.Operands().Count() >= 2) {
                this.Operands().Pop();
                this.Operands().Pop();
                this.hintCount++;
            }
        }

        if (this.Operands().Count() == 1) {
            this.ApplyWidth(this.Operands().Pop());
        }

        this.Operands().Clear();
    }

    /// <summary>
    /// Counts remaining pairs into hintCount and applies a single leftover value as a width. It
    /// then leaves hintCount divided by eight, rounded up, as the only stack value. For example,
    /// hintCount 10 gives 17 &gt;&gt; 3 = 2.
    /// </summary>
    public void ProcessTextLeading() {
        while (this.Operands().Count() > 1) {
            this.Operands().Pop();
            this.Operands().Pop();
            this.hintCount++;
        }

        if (this.Operands().Count() == 1) {
            this.ApplyWidth(this.Operands().Pop());
        }

        this.Operands().Clear();
        this.Operands().Push((double)((this.hintCount + 7) >> 3));
    }

    /// <summary>
    /// Same as ProcessTextLeading: it counts pairs, applies a width, and leaves the rounded-up
    /// eighth of hintCount on the stack.
    /// </summary>
    public void ProcessNextLine() {
        while (this.Operands().Count() > 1) {
            this.Operands().Pop();
            this.Operands().Pop();
            this.hintCount++;
        }

        if (this.Operands().Count() == 1) {
            this.ApplyWidth(this.Operands().Pop());
        }

        this.Operands().Clear();
        this.Operands().Push((double)((this.hintCount + 7) >> 3));
    }

    /// <summary>
    /// Only clears the operand stack.
    /// </summary>
    public void ProcessEndText() {
        this.Operands().Clear();
    }

    /// <summary>
    /// Replaces the top value with its absolute value. With no operand, a diagnostic is reported
    /// and the stack is left as it was.
    /// </summary>
    public void ProcessGrayFill() {
        if (this.operandReader.HasOne()) {
            double value = this.Operands().Pop();
            this.Operands().Push(ArithmeticHelper.Abs(value));
            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("ɬ˫̰̭͘.", 0));
    }

    /// <summary>
    /// Adds the top two values. The value below the top is the left operand; for example, [4, 3]
    /// gives 7.
    /// </summary>
    public void ProcessRgbFill() {
        if (this.operandReader.HasTwo()) {
            double right = this.Operands().Pop();
            double left = this.Operands().Pop();
            double result = ArithmeticHelper.Add(left, right);
            this.Operands().Push(result);
            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("ʴʡʤʼ˃җԃͯͲ͋", 10));
    }

    /// <summary>
    /// Subtracts the top value from the one below it; for example, [10, 3] gives 7.
    /// </summary>
    public void ProcessRgbStroke() {
        if (this.operandReader.HasTwo()) {
            double right = this.Operands().Pop();
            double left = this.Operands().Pop();
            double result = ArithmeticHelper.Subtract(left, right);
            this.Operands().Push(result);
            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("ɬ˫̰̭͘.", 0));
    }

    /// <summary>
    /// Divides the value below the top by the top value through ArithmeticHelper.Divide; for
    /// example, [10, 4] gives 2.5.
    /// </summary>
    public void ProcessCmykFill() {
        if (this.operandReader.HasTwo()) {
            double right = this.Operands().Pop();
            double left = this.Operands().Pop();
            double result = ArithmeticHelper.Divide(left, right);
            this.Operands().Push(result);
            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("ɬ˫̰̭͘.", 3));
    }

    /// <summary>
    /// Replaces the top value with its negation.
    /// </summary>
    public void ProcessGrayStroke() {
        if (this.operandReader.HasOne()) {
            double value = this.Operands().Pop();
            double result = ArithmeticHelper.Negate(value);
            this.Operands().Push(result);
            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("˿ʮʭ˦ˣ˲ʥʹ˼ҝ˶ۋݺ", 0));
    }

    /// <summary>
    /// Pushes a random value. The loop repeats while NextDouble returns exactly 0, so the pushed
    /// value is always greater than 0 and less than 1.
    /// </summary>
    public void ProcessRandomValue() {
        if (ContentStreamProcessor.random == null) {
            ContentStreamProcessor.random = new System.Random();
        }

        double value = 0d;
        while (value == 0d) {
            value = ContentStreamProcessor.random.NextDouble();
        }

        this.Operands().Push(value);
    }

    /// <summary>
    /// Multiplies the top two values; for example, [6, 7] gives 42.
    /// </summary>
    public void ProcessCmykStroke() {
        if (this.operandReader.HasTwo()) {
            double right = this.Operands().Pop();
            double left = this.Operands().Pop();
            double result = ArithmeticHelper.Multiply(left, right);
            this.Operands().Push(result);
            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("˶ʥʝʷ˟ˢˠʔˋʴ˴̂̚ͅͅង់με͚ܶ̚", 5));
    }

    /// <summary>
    /// Replaces the top value with the result of ArithmeticHelper.Sqrt.
    /// </summary>
    public void ProcessGrayColor() {
        if (this.operandReader.HasOne()) {
            double value = this.Operands().Pop();
            double result = ArithmeticHelper.Sqrt(value);
            this.Operands().Push(result);
            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("£̻͘͘͏̴̢̞̣̪̯͍̯̳̘̳̙͐͐͆ᷳᷳ͝ͅっυ̸͏̷͔͚̞̙̬ͰǠ˵̶̞̬̯̠͕̠̞̦͉̔̂͟͞͞ͅ", 0));
    }

    /// <summary>
    /// Discards the top value.
    /// </summary>
    public void ProcessPopState() {
        this.Operands().Pop();
    }

    /// <summary>
    /// Swaps the top two values.
    /// </summary>
    public void ProcessSwapOperands() {
        double first = this.Operands().Pop();
        double second = this.Operands().Pop();
        this.Operands().Push(first);
        this.Operands().Push(second);
    }

    /// <summary>
    /// Pops a position and copies the value that many places below the top onto the top, where 0
    /// means the top itself. If the position is at least the remaining count, 0 is pushed instead.
    /// For example, [a, b, c] with position 1 gives [a, b, c, b].
    /// </summary>
    public void ProcessDashArray() {
        long position = (long)this.Operands().Pop();
        if (position >= this.Operands().Count()) {
            this.Operands().Push(0d);
            return;
        }

        int count = this.DrainOperands();
        // After draining, the top of the stack sits at args[count - 1], so the index counts down
        // from there.
        double value = this.arguments[count - 1 - position];
        for (int index = 0; index < count; index++) {
            this.Operands().Push(this.arguments[index]);
        }

        this.Operands().Push(value);
    }

    /// <summary>
    /// Pops shift, then span. A span of zero or less leaves the rest of the stack as it was.
    /// Otherwise, values at indexes below `below` are pushed back unchanged, and the span values
    /// above that point are rearranged.
    /// </summary>
    public void ProcessTextMatrix() {
        long shift = (long)this.Operands().Pop();
        long span = (long)this.Operands().Pop();
        if (span <= 0L) {
            return;
        }

        int count = this.DrainOperands();
        long below = count - 1 - span;
        for (long index = 0L; index < below; index++) {
            this.Operands().Push(this.arguments[index]);
        }

        // When shift is at least 0, the top shift + 1 values go first, followed by the rest of the
        // group. For example, a group [x, y, z] with shift 1 becomes [y, z, x].
        if (shift >= 0L) {
            for (long index = count - 1 - shift; index < count; index++) {
                this.Operands().Push(this.arguments[index]);
            }

            for (long index = below + 1L; index < count - 1 - shift; index++) {
                this.Operands().Push(this.arguments[index]);
            }
        } else {
            // When shift is negative, the group is split after its first |shift| values, and the
            // later part is pushed before the earlier part.
            for (long index = below + (int)System.Math.Abs(shift) + 1L; index < count; index++) {
                this.Operands().Push(this.arguments[index]);
            }

            for (long index = below + 1L; index < below + (int)System.Math.Abs(shift) + 1L; index++) {
                this.Operands().Push(this.arguments[index]);
            }
        }
    }

    /// <summary>
    /// Pushes a second copy of the top value.
    /// </summary>
    public void ProcessDuplicateTop() {
        double value = this.Operands().Pop();
        this.Operands().Push(value);
        this.Operands().Push(value);
    }

    /// <summary>
    /// Pops an index (top) and then the value below it, and stores the value in transientValues.
    /// Both are popped even when the index is out of range and nothing is stored.
    /// </summary>
    public void ProcessStoreValues() {
        if (this.operandReader.HasOne()) {
            int index = (int)this.Operands().Pop();
            double value = this.Operands().Pop();
            if (index >= 0 && index < this.transientValues.Length) {
                this.transientValues[index] = value;
            }
        }
    }

    /// <summary>
    /// Pops an index and pushes the stored value, or 0 for an index outside 0 to 31.
    /// </summary>
    public void ProcessLoadValues() {
        if (this.operandReader.HasOne()) {
            int index = (int)this.Operands().Pop();
            if (index >= 0 && index < this.transientValues.Length) {
                this.Operands().Push(this.transientValues[index]);
            } else {
                this.Operands().Push(0d);
            }
        }
    }

    /// <summary>
    /// Pushes 1 when both top values are nonzero, otherwise 0.
    /// </summary>
    public void ProcessPathBounds() {
        if (this.operandReader.HasTwo()) {
            double first = this.Operands().Pop();
            double second = this.Operands().Pop();
            if (second == 0d || first == 0d) {
                this.Operands().Push(0d);
            } else {
                this.Operands().Push(1d);
            }

            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("", 12));
    }

    /// <summary>
    /// Pushes 1 when either of the top two values is nonzero, otherwise 0.
    /// </summary>
    public void ProcessLineSegment() {
        if (this.operandReader.HasTwo()) {
            double first = this.Operands().Pop();
            double second = this.Operands().Pop();
            if (second != 0d || first != 0d) {
                this.Operands().Push(1d);
            } else {
                this.Operands().Push(0d);
            }

            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("", 14));
    }

    /// <summary>
    /// Pushes 1 for a zero operand and 0 for any other value.
    /// </summary>
    public void ProcessPathRect() {
        if (this.operandReader.HasOne()) {
            double value = this.Operands().Pop();
            this.Operands().Push(value == 0d ? 1d : 0d);
            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("", 19));
    }

    /// <summary>
    /// Pushes 1 when the top two values are equal, otherwise 0.
    /// </summary>
    public void ProcessCloseFigure() {
        if (this.operandReader.HasTwo()) {
            double first = this.Operands().Pop();
            double second = this.Operands().Pop();
            this.Operands().Push(second == first ? 1d : 0d);
            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("", 14));
    }

    /// <summary>
    /// Pops limit, test, otherwise and chosen, from the top down, and pushes chosen when test &lt;=
    /// limit, else otherwise. For example, [7, 9, 2, 5] pushes 7. A NaN in test or limit selects
    /// otherwise.
    /// </summary>
    public void ProcessDrawLine() {
        if (this.operandReader.HasAtLeast(4)) {
            double limit = this.Operands().Pop();
            double test = this.Operands().Pop();
            double otherwise = this.Operands().Pop();
            double chosen = this.Operands().Pop();
            if (!(test <= limit)) {
                this.Operands().Push(otherwise);
            } else {
                this.Operands().Push(chosen);
            }

            return;
        }

        this.Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.Resolve("", 4));
    }

    /// <summary>
    /// Calls a local subroutine. The popped number plus the local bias gives the index; for
    /// example, an operand of -5 with a bias of 100 gives index 95. An index out of range, or a
    /// depth already at the limit, returns silently with the operand consumed.
    /// </summary>
    public void ProcessDrawImage() {
        if (!this.operandReader.HasOne()) {
            return;
        }

        int index = (int)this.Operands().Pop();
        index += this.graphicsState.LocalBias().Value();
        if (index < 0 || index >= this.graphicsState.LocalSubroutines().Count()) {
            return;
        }

        if (this.subroutineDepth >= MaxSubroutineDepth) {
            return;
        }

        int offset;
        int length;
        // Depth is raised before Execute runs, so nested calls made inside the subroutine see the
        // higher value.
        this.subroutineDepth++;
        try {
            this.graphicsState.LocalSubroutines().GetRange(index, out offset, out length);
            this.subroutineReader.Load(this.graphicsState.LocalSubroutines().Data(), offset, length);
            this.Execute(this.subroutineReader);
        } finally {
            this.subroutineReader.Reset();
            this.subroutineDepth--;
        }
    }

    /// <summary>
    /// Calls a global subroutine in the same way as ProcessDrawImage, but uses the font set's
    /// global bias and global subroutines.
    /// </summary>
    public void ProcessDrawXObject() {
        if (!this.operandReader.HasOne()) {
            return;
        }

        int index = (int)this.Operands().Pop();
        index += this.chartHost.FontSet().GlobalBias().Value();
        if (index < 0 || index >= this.chartHost.FontSet().GlobalSubroutines().Count()) {
            return;
        }

        if (this.subroutineDepth >= MaxSubroutineDepth) {
            return;
        }

        int offset;
        int length;
        this.subroutineDepth++;
        try {
            this.chartHost.FontSet().GlobalSubroutines().GetRange(index, out offset, out length);
            this.subroutineReader.Load(this.chartHost.FontSet().GlobalSubroutines().Data(), offset, length);
            this.Execute(this.subroutineReader);
        } finally {
            this.subroutineReader.Reset();
            this.subroutineDepth--;
        }
    }

    /// <summary>
    /// The operator is accepted and ignored; its operands stay on the stack.
    /// </summary>
    public void ProcessNoOp() {
    }

    /// <summary>
    /// Moves every operand into the argument buffer in bottom-to-top order and returns how many
    /// there were. For example, stack [a, b, c] gives args[0] a, args[1] b, args[2] c. The stack is
    /// empty afterwards.
    /// </summary>
    private int DrainOperands() {
        int count = this.Operands().Count();
        while (this.Operands().Count() > 0) {
            // Each popped value is written at the stack's new count, which is exactly its position
            // counted from the bottom.
            this.arguments[this.Operands().Count() - 1] = this.Operands().Pop();
        }

        return count;
    }

    /// <summary>
    /// Appends a closing segment only when SegmentFactory returns one. Moves call this first, so
    /// the previous figure is closed before a new one starts.
    /// </summary>
    public void EnsureContext() {
        ClosingSegment segment = SegmentFactory.ClosePath(this);
        if (segment != null) {
            this.writer.Append(segment);
        }
    }
}
