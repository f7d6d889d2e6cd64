/*
 * Interprets a stream of named operators that work on a shared operand stack, reached through
 * __n4a44dc15364204a80fe80e90(), and turns them into path segments written through a
 * GraphicsWriter. ExecuteOperator maps each name to an index in a lazily built table and
 * dispatches to one handler. Drawing handlers either pop a fixed number of values after a
 * reader.aecb or reader.aecc check, or drain the whole stack into the operands array with
 * DrainOperands and walk it from the bottom. Most drawing handlers end by calling ukq on the
 * stack. Other handlers do arithmetic, logic and stack shuffling, keep values in a 32-slot storage
 * array, or run a nested operand source taken from a subroutine table.
 */
using System;
using System.Collections.Generic;

internal class ContentStreamInterpreter : ActionHandlerBase {
    private GraphicsWriter writer;

    private ResourceDictionary resources;

    private PageGeometry geometry;

    /// <summary>
    /// Scratch array filled by DrainOperands, with the deepest stack value at index 0; it has room
    /// for 48 values, so any handler that drains the stack assumes at most 48 entries.
    /// </summary>
    private double[] operands;

    /// <summary>
    /// Slots written by StoreIndexedValue and read by LoadIndexedValue; only indices 0 to 31 are
    /// used, and other indices are ignored on store and read as 0 on load.
    /// </summary>
    private double[] storage;

    /// <summary>
    /// Created on the first PushRandomNumber call and then reused.
    /// </summary>
    private Random random;

    /// <summary>
    /// Counts value pairs consumed by the four pair-counting handlers; it keeps growing across
    /// operators and is cleared only by InitializeState.
    /// </summary>
    private int stemCount;

    private OperandReader reader;

    /// <summary>
    /// Shared by every instance; it is built and prepared once in the static constructor and then
    /// maps glyph codes to names in PaintGlyphPair.
    /// </summary>
    private static NameTable nameTable;

    private CacheBase cache;

    /// <summary>
    /// One source object reused by both subroutine handlers; each call loads it with a slice of a
    /// table and resets it with ojz in a finally block.
    /// </summary>
    private PostScriptSource subroutineSource = new PostScriptSource();

    /// <summary>
    /// Keeps the three collaborators and then runs InitializeState, so every field used by the
    /// handlers is set before the first operator arrives.
    /// </summary>
    public ContentStreamInterpreter(DocumentContext2 context, ResourceDictionary resources, PageGeometry geometry, CacheBase cache)
        : base(context) {
        this.resources = resources;
        this.geometry = geometry;
        this.cache = cache;
        InitializeState();
    }

    /// <summary>
    /// Public, so it can be called again to reset the writer, both arrays, the pair counter and the
    /// reader; the random generator and the storage contents from before are not kept, because new
    /// arrays replace them.
    /// </summary>
    public void InitializeState() {
        __n19581e27de7ced00ff1ce50b().ibr().zpx(new Point2D(0d, 0d));
        this.writer = new GraphicsWriter(cache);
        // These sizes set the limits that DrainOperands and the storage handlers rely on: 48 stack
        // entries and 32 storage slots.
        operands = new double[48];
        storage = new double[32];
        stemCount = 0;
        // The reader wraps the same stack object that the handlers pop from, so its checks see the
        // current stack.
        this.reader = new OperandReader(__n4a44dc15364204a80fe80e90());
    }

    /// <summary>
    /// Runs once per process, before any instance exists, so PaintGlyphPair can always use
    /// nameTable.
    /// </summary>
    static ContentStreamInterpreter() {
        nameTable = new NameTable();
        nameTable.rdz();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CacheBase GetContext() {
        return cache;
    }

    /// <summary>
    /// Resolves an operator name to a handler; a null name or a name missing from the table returns
    /// without touching the stack, so unknown operators leave their operands in place.
    /// </summary>
    public override void ExecuteOperator(string name) {
        int index;
        if (name == null) {
            return;
        }

        // The table is stored in a static field on the first call and reused by every later call
        // and every instance.
        if (OperatorTable.aezd == null) {
            Dictionary<string, int> table = new Dictionary<string, int>(48);
            // Keys use the default ordinal comparer, so names that differ only in case, such as
            // "b" and "B", go to different handlers.
            table.Add("b", 0);
            table.Add("b*", 1);
            table.Add("B", 2);
            table.Add("B*", 3);
            table.Add("BDC", 4);
            table.Add("BI", 5);
            table.Add("BMC", 6);
            table.Add("BT", 7);
            table.Add("BX", 8);
            table.Add("c", 9);
            table.Add("cm", 10);
            table.Add("CS", 11);
            table.Add("cs", 12);
            table.Add("d", 13);
            table.Add("d0", 14);
            table.Add("d1", 15);
            table.Add("Do", 16);
            table.Add("DP", 17);
            table.Add("EI", 18);
            table.Add("EMC", 19);
            table.Add("ET", 20);
            table.Add("EX", 21);
            table.Add("f", 22);
            table.Add("F", 23);
            table.Add("f*", 24);
            table.Add("G", 25);
            table.Add("g", 26);
            table.Add("gs", 27);
            table.Add("h", 28);
            table.Add("i", 29);
            table.Add("ID", 30);
            table.Add("J", 31);
            table.Add("j", 32);
            table.Add("K", 33);
            table.Add("k", 34);
            table.Add("l", 35);
            table.Add("m", 36);
            table.Add("M", 37);
            table.Add("MP", 38);
            table.Add("n", 39);
            table.Add("q", 40);
            table.Add("Q", 41);
            table.Add("re", 42);
            table.Add("RG", 43);
            table.Add("rg", 44);
            table.Add("ri", 45);
            table.Add("s", 46);
            table.Add("S", 47);
            OperatorTable.aezd = table;
        }

        if (!OperatorTable.aezd.TryGetValue(name, out index)) {
            return;
        }

        switch (index) {
            case 0:
                ProcessColorOperands();
                break;
            case 1:
                ProcessRgbColor();
                break;
            case 2:
                DrawVerticalLine();
                break;
            case 3:
                EmitZeroAndEnd();
                break;
            case 4:
                EmitTrueAndEnd();
                break;
            case 5:
                EmitFalseAndEnd();
                break;
            case 6:
                EmitDefaultCurveRun();
                break;
            case 7:
                RenderGlyphRun();
                break;
            case 8:
                DoNothing();
                break;
            case 9:
                ReadCommandOperands();
                break;
            case 10:
                ProcessGrayColor();
                break;
            case 11:
                ProcessFillColor();
                break;
            case 12:
                ProcessNonStrokeColor();
                break;
            case 13:
                DrawLineTo();
                break;
            case 14:
                DrawHorizontalLine();
                break;
            case 15:
                ProcessStrokeColor();
                break;
            case 16:
                EmitIndexedCurves();
                break;
            case 17:
                EmitSixAndCurves();
                break;
            case 18:
                EmitCurveSequence();
                break;
            case 19:
                EmitCubicCurves();
                break;
            case 20:
                RenderGlyphRunFromSource();
                break;
            case 21:
                EmitFlaggedCurves();
                break;
            case 22:
                EmitCurveRunWithFlag();
                break;
            case 23:
                EvaluateZeroTest();
                break;
            case 24:
                EvaluateEqualityTest();
                break;
            case 25:
                EvaluateNotZero();
                break;
            case 26:
                ApplyScaledValue();
                break;
            case 27:
                ApplyRatioOperator();
                break;
            case 28:
                ApplyDivisionOperator();
                break;
            case 29:
                ApplyRootOperator();
                break;
            case 30:
                ApplySquareRootOperator();
                break;
            case 31:
                EvaluateNotEqual();
                break;
            case 32:
                DiscardOperand();
                break;
            case 33:
                StoreIndexedValue();
                break;
            case 34:
                LoadIndexedValue();
                break;
            case 35:
                EvaluateLessOrEqual();
                break;
            case 36:
                PushRandomNumber();
                break;
            case 37:
                ApplyPowerOperator();
                break;
            case 38:
                ApplyUnaryOperator();
                break;
            case 39:
                DuplicateTopOperand();
                break;
            case 40:
                SwapOperands();
                break;
            case 41:
                CopyStackValue();
                break;
            case 42:
                RollStack();
                break;
            case 43:
                EmitTwoPointCurves();
                break;
            case 44:
                EmitTwoSixPointCurves();
                break;
            case 45:
                EmitMixedCurves();
                break;
            case 46:
                EmitSmoothCurveSet();
                break;
            case 47:
                FinishOperator();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts a path, draws a glyph pair when at least four values are present, and takes one value
    /// that is left over as a width; the writer's acwv call then runs in every case.
    /// </summary>
    public void ReadCommandOperands() {
        StartNewPath();
        // PaintGlyphPair pops four values, so for a stack of five the check on the next line sees
        // exactly one and treats the bottom value as the width.
        if (__n4a44dc15364204a80fe80e90().ukp() >= 4) {
            PaintGlyphPair();
        }

        if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
            ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
        }

        writer.acwv();
    }

    /// <summary>
    /// Pops, from top down, an accent code, a base code, a y offset and an x offset, and draws the
    /// two glyphs that the resources return for those codes' names. The four values are consumed
    /// even when nothing gets drawn.
    /// </summary>
    public void PaintGlyphPair() {
        int accentCode = (int)__n4a44dc15364204a80fe80e90().uku();
        int baseCode = (int)__n4a44dc15364204a80fe80e90().uku();
        double offsetY = __n4a44dc15364204a80fe80e90().uku();
        double offsetX = __n4a44dc15364204a80fe80e90().uku();
        // Codes already in resources.mls() are in use by an outer call, so a pair that repeats
        // either of them is skipped. This stops a glyph from drawing itself again and again.
        if (!resources.mls().Contains(accentCode)) {
            if (!resources.mls().Contains(baseCode)) {
                resources.mls().Add(accentCode);
                resources.mls().Add(baseCode);
                // Both codes are added before the lookups and removed in the finally block, so the
                // guard set is restored even when a lookup or a draw throws.
                try {
                    Element accentName = new NameReference(nameTable.rdz((ushort)accentCode));
                    CacheBase accentGlyph = resources.__n6b51d431df5d7f141cbececc(accentName);
                    Element baseName = new NameReference(nameTable.rdz((ushort)baseCode));
                    CacheBase baseGlyph = resources.__n6b51d431df5d7f141cbececc(baseName);
                    double x = 0;
                    double y = 0;
                    // The offsets apply only when the base glyph exists; without it the accent is
                    // drawn at (0, 0). For example, with abeg() = 100 and offsetX = 20, x becomes
                    // 120.
                    if (baseGlyph != null) {
                        x = GetContext().abeg() + offsetX;
                        y = GetContext().abeh() + offsetY;
                    }

                    if (accentGlyph != null) {
                        writer.acwu(accentGlyph.abed(), x, y);
                    }

                    // The base glyph is written with no offset; only the accent is placed at (x,
                    // y).
                    if (baseGlyph != null) {
                        writer.acwu(baseGlyph.abed());
                    }
                } finally {
                    resources.mls().Remove(accentCode);
                    resources.mls().Remove(baseCode);
                }
            }
        }
    }

    /// <summary>
    /// After the reader.aecc check, pops dy and then dx, so dx lies deeper in the stack. One value
    /// still left below them is taken as a width. The three draw handlers that share this pattern
    /// differ only in how many deltas they read.
    /// </summary>
    public void DrawLineTo() {
        StartNewPath();
        if (reader.aecc()) {
            double dy = __n4a44dc15364204a80fe80e90().uku();
            double dx = __n4a44dc15364204a80fe80e90().uku();
            if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
                ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
            }

            LineSegment segment = PathFactory.qaw(this, dx, dy);
            writer.acwu(segment);
        } else {
            // When the check fails, no segment is drawn; only the string is passed on, and ukq
            // still runs below.
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("x");
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    public void DrawHorizontalLine() {
        StartNewPath();
        // Only one delta is popped here; the y delta passed to the factory is fixed at 0.
        if (reader.aecb()) {
            double dx = __n4a44dc15364204a80fe80e90().uku();
            if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
                ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
            }

            LineSegment segment = PathFactory.qaw(this, dx, 0d);
            writer.acwu(segment);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("v");
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Adds the given width to the unh value of geometry.ifj() and writes the sum with a y of 0.
    /// </summary>
    private void ApplyWidth(double width) {
        double advance = geometry.ifj().unh + width;
        writer.acwu(advance, 0d);
    }

    public void DrawVerticalLine() {
        StartNewPath();
        // Same pattern as DrawHorizontalLine, but the popped value is used as the y delta and x is
        // fixed at 0.
        if (reader.aecb()) {
            double dy = __n4a44dc15364204a80fe80e90().uku();
            if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
                ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
            }

            LineSegment segment = PathFactory.qaw(this, 0d, dy);
            writer.acwu(segment);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("y");
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    public void EmitZeroAndEnd() {
        EmitLineSegments(0);
        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Drains the stack and turns pairs from the bottom into point segments, leaving the last
    /// reserved values unread. Those values are then pushed back in their stack order for the next
    /// step. For example, with count 8 and reserved 6, one segment uses operands[0] and [1], and
    /// operands[2] to [7] go back on the stack.
    /// </summary>
    public void EmitLineSegments(int reserved) {
        int count = DrainOperands();
        int position = 0;
        while (position < count - reserved) {
            double dx = operands[position++];
            double dy = operands[position++];
            PointSegment segment = PathFactory.qay(this, dx, dy);
            writer.acwu(segment);
        }

        for (int remaining = reserved; remaining > 0; remaining--) {
            // Skips slots that would fall below index 0 when fewer values than reserved were
            // present.
            if (count - remaining >= 0) {
                __n4a44dc15364204a80fe80e90().ukr(operands[count - remaining]);
            }
        }
    }

    public void EmitTrueAndEnd() {
        EmitAlternatingLines(true);
        __n4a44dc15364204a80fe80e90().ukq();
    }

    public void EmitFalseAndEnd() {
        EmitAlternatingLines(false);
        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Each drained value becomes one axis-aligned segment, and the axis flips after every value.
    /// Starting horizontal with three values gives the steps (v0, 0), (0, v1) and (v2, 0).
    /// </summary>
    private void EmitAlternatingLines(bool horizontal) {
        int count = DrainOperands();
        int position = 0;
        while (position < count) {
            double delta = operands[position++];
            PointSegment segment;
            if (horizontal) {
                segment = PathFactory.qay(this, delta, 0d);
            } else {
                segment = PathFactory.qay(this, 0d, delta);
            }

            writer.acwu(segment);
            horizontal = !horizontal;
        }
    }

    public void EmitDefaultCurveRun() {
        EmitCurveRun(0);
        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Like EmitLineSegments, but it reads six values per Bezier segment and pushes back the last
    /// reserved values. With count 8 and reserved 2, one curve uses operands[0] to [5], and [6] and
    /// [7] return to the stack.
    /// </summary>
    public void EmitCurveRun(int reserved) {
        int count = DrainOperands();
        int position = 0;
        while (position < count - reserved) {
            double x1 = operands[position++];
            double y1 = operands[position++];
            double x2 = operands[position++];
            double y2 = operands[position++];
            double x3 = operands[position++];
            double y3 = operands[position++];
            BezierSegment segment = PathFactory.qay(this, x1, y1, x2, y2, x3, y3);
            writer.acwu(segment);
        }

        for (int remaining = reserved; remaining > 0; remaining--) {
            if (count - remaining >= 0) {
                __n4a44dc15364204a80fe80e90().ukr(operands[count - remaining]);
            }
        }
    }

    /// <summary>
    /// Reads groups of four as x1, x2, y2 and x3, with y1 and y3 set to 0. When the count is not a
    /// multiple of four, the extra first value becomes y1 of the first curve only. With count 5, y1
    /// is operands[0] and the curve uses operands[1] to [4].
    /// </summary>
    public void EmitCubicCurves() {
        int count = DrainOperands();
        int position = 0;
        while (position < count) {
            // Declared inside the loop, so y1 goes back to 0 for every curve after the first.
            double y1 = 0;
            double y3 = 0;
            if (position == 0 && count % 4 > 0) {
                y1 = operands[position++];
            }

            double x1 = operands[position++];
            double x2 = operands[position++];
            double y2 = operands[position++];
            double x3 = operands[position++];
            BezierSegment segment = PathFactory.qay(this, x1, y1, x2, y2, x3, y3);
            writer.acwu(segment);
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    public void EmitCurveRunWithFlag() {
        EmitSmoothCurveRun(true);
        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Reads groups of four values whose roles alternate between a vertical-start and a
    /// horizontal-start curve, and startHorizontal flips which one comes first. A single value left
    /// after the last group becomes the end coordinate that would otherwise be 0.
    /// </summary>
    public void EmitSmoothCurveRun(bool startHorizontal) {
        // With exactly six values, the five on top are popped and pushed back in the order they
        // were popped. The sixth, the bottom one, is popped in between and dropped, so five values
        // remain.
        if (__n4a44dc15364204a80fe80e90().ukp() == 6) {
            double[] kept = new double[5];
            for (int index = 0; index < kept.Length; index++) {
                kept[index] = __n4a44dc15364204a80fe80e90().uku();
            }

            __n4a44dc15364204a80fe80e90().uku();
            for (int index = 0; index < kept.Length; index++) {
                __n4a44dc15364204a80fe80e90().ukr(kept[index]);
            }
        }

        int count = DrainOperands();
        int position = 0;
        while (position < count) {
            // The group's position sets its role. For example, with startHorizontal true and nine
            // values, the group at 0 reads x1, x2, y2 and y3, the group at 4 reads y1, x2, y2 and
            // x3, and operands[8] then becomes y3.
            bool vertical = position / 4 % 2 == 0;
            if (startHorizontal) {
                vertical = !vertical;
            }

            double x1, y1, x2, y2, x3, y3;
            if (vertical) {
                x1 = 0;
                y3 = 0;
                y1 = operands[position++];
                x2 = operands[position++];
                y2 = operands[position++];
                x3 = operands[position++];
                // True only when one value is left after this group and the count is not a
                // multiple of four.
                if (position == count - 1 && count % 4 > 0) {
                    y3 = operands[position++];
                }
            } else {
                y1 = 0;
                x3 = 0;
                x1 = operands[position++];
                x2 = operands[position++];
                y2 = operands[position++];
                y3 = operands[position++];
                if (position == count - 1 && count % 4 > 0) {
                    x3 = operands[position++];
                }
            }

            BezierSegment segment = PathFactory.qay(this, x1, y1, x2, y2, x3, y3);
            writer.acwu(segment);
        }
    }

    /// <summary>
    /// Curves come first and the two values held back feed one final line segment through the
    /// stack.
    /// </summary>
    public void EmitIndexedCurves() {
        EmitCurveRun(2);
        EmitLineSegments(0);
        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// The inverse order: lines come first and the last six values, pushed back, feed one final
    /// curve.
    /// </summary>
    public void EmitSixAndCurves() {
        EmitLineSegments(6);
        EmitCurveRun(0);
        __n4a44dc15364204a80fe80e90().ukq();
    }

    public void EmitFlaggedCurves() {
        EmitSmoothCurveRun(false);
        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Mirrors EmitCubicCurves with the axes swapped: each group is y1, x2, y2 and y3, with x1 and
    /// x3 at 0. An extra first value becomes x1 of the first curve only.
    /// </summary>
    public void EmitCurveSequence() {
        int count = DrainOperands();
        int position = 0;
        while (position < count) {
            double x1 = 0;
            double x3 = 0;
            if (position == 0 && count % 4 > 0) {
                x1 = operands[position++];
            }

            double y1 = operands[position++];
            double x2 = operands[position++];
            double y2 = operands[position++];
            double y3 = operands[position++];
            BezierSegment segment = PathFactory.qay(this, x1, y1, x2, y2, x3, y3);
            writer.acwu(segment);
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Pops thirteen values when reader.aecb(13) holds and writes two curves from twelve of them,
    /// read bottom first as dx1, dy1 through dx6, dy6.
    /// </summary>
    public void EmitTwoSixPointCurves() {
        double dx1, dy1, dx2, dy2, dx3, dy3, dx4, dy4, dx5, dy5, dx6, dy6;
        if (reader.aecb(13)) {
            // The topmost value is popped and dropped before the twelve coordinates are read.
            __n4a44dc15364204a80fe80e90().uku();
            dy6 = __n4a44dc15364204a80fe80e90().uku();
            dx6 = __n4a44dc15364204a80fe80e90().uku();
            dy5 = __n4a44dc15364204a80fe80e90().uku();
            dx5 = __n4a44dc15364204a80fe80e90().uku();
            dy4 = __n4a44dc15364204a80fe80e90().uku();
            dx4 = __n4a44dc15364204a80fe80e90().uku();
            dy3 = __n4a44dc15364204a80fe80e90().uku();
            dx3 = __n4a44dc15364204a80fe80e90().uku();
            dy2 = __n4a44dc15364204a80fe80e90().uku();
            dx2 = __n4a44dc15364204a80fe80e90().uku();
            dy1 = __n4a44dc15364204a80fe80e90().uku();
            dx1 = __n4a44dc15364204a80fe80e90().uku();
            BezierSegment segment = PathFactory.qay(this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.acwu(segment);
            segment = PathFactory.qay(this, dx4, dy4, dx5, dy5, dx6, dy6);
            writer.acwu(segment);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("b");
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Pops seven values, bottom first dx1, dx2, dy2, dx3, dx4, dx5 and dx6, and builds two curves.
    /// Every other y delta is 0, so only the second control point of the first curve moves
    /// vertically.
    /// </summary>
    public void EmitTwoPointCurves() {
        double dx1, dy1, dx2, dy2, dx3, dy3, dx4, dy4, dx5, dy5, dx6, dy6;
        if (reader.aecb(7)) {
            dy6 = 0;
            dx6 = __n4a44dc15364204a80fe80e90().uku();
            dy5 = 0;
            dx5 = __n4a44dc15364204a80fe80e90().uku();
            dy4 = 0;
            dx4 = __n4a44dc15364204a80fe80e90().uku();
            dy3 = 0;
            dx3 = __n4a44dc15364204a80fe80e90().uku();
            dy2 = __n4a44dc15364204a80fe80e90().uku();
            dx2 = __n4a44dc15364204a80fe80e90().uku();
            dy1 = 0;
            dx1 = __n4a44dc15364204a80fe80e90().uku();
            BezierSegment segment = PathFactory.qay(this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.acwu(segment);
            segment = PathFactory.qay(this, dx4, dy4, dx5, dy5, dx6, dy6);
            writer.acwu(segment);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("s");
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Pops nine values, bottom first dx1, dy1, dx2, dy2, dx3, dx4, dx5, dy5 and dx6. dy3, dy4 and
    /// dy6 are fixed at 0.
    /// </summary>
    public void EmitMixedCurves() {
        double dx1, dy1, dx2, dy2, dx3, dy3, dx4, dy4, dx5, dy5, dx6, dy6;
        if (reader.aecb(9)) {
            dy6 = 0;
            dx6 = __n4a44dc15364204a80fe80e90().uku();
            dy5 = __n4a44dc15364204a80fe80e90().uku();
            dx5 = __n4a44dc15364204a80fe80e90().uku();
            dy4 = 0;
            dx4 = __n4a44dc15364204a80fe80e90().uku();
            dy3 = 0;
            dx3 = __n4a44dc15364204a80fe80e90().uku();
            dy2 = __n4a44dc15364204a80fe80e90().uku();
            dx2 = __n4a44dc15364204a80fe80e90().uku();
            dy1 = __n4a44dc15364204a80fe80e90().uku();
            dx1 = __n4a44dc15364204a80fe80e90().uku();
            BezierSegment segment = PathFactory.qay(this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.acwu(segment);
            segment = PathFactory.qay(this, dx4, dy4, dx5, dy5, dx6, dy6);
            writer.acwu(segment);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("S");
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Builds two curves from five popped delta pairs plus one more value, the final coordinate,
    /// which is placed on the axis where the first five deltas moved further.
    /// </summary>
    public void EmitSmoothCurveSet() {
        double dx1, dy1, dx2, dy2, dx3, dy3, dx4, dy4, dx5, dy5, dx6, dy6;
        // This value is popped before the reader.aecb(10) check, so it is consumed even when that
        // check fails.
        double last = __n4a44dc15364204a80fe80e90().uku();
        if (reader.aecb(10)) {
            dy6 = 0;
            dx6 = 0;
            dy5 = __n4a44dc15364204a80fe80e90().uku();
            dx5 = __n4a44dc15364204a80fe80e90().uku();
            dy4 = __n4a44dc15364204a80fe80e90().uku();
            dx4 = __n4a44dc15364204a80fe80e90().uku();
            dy3 = __n4a44dc15364204a80fe80e90().uku();
            dx3 = __n4a44dc15364204a80fe80e90().uku();
            dy2 = __n4a44dc15364204a80fe80e90().uku();
            dx2 = __n4a44dc15364204a80fe80e90().uku();
            dy1 = __n4a44dc15364204a80fe80e90().uku();
            dx1 = __n4a44dc15364204a80fe80e90().uku();
            double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            // Ties go to y. For example, x deltas summing to 30 and y deltas summing to -10 put
            // the value in dx6.
            if (Math.Abs(sumX) > Math.Abs(sumY)) {
                dx6 = last;
            } else {
                dy6 = last;
            }

            BezierSegment segment = PathFactory.qay(this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.acwu(segment);
            segment = PathFactory.qay(this, dx4, dy4, dx5, dy5, dx6, dy6);
            writer.acwu(segment);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("x");
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Pops values two at a time while at least two remain and never uses them. A single value
    /// still left is taken as a width. With five values, four are dropped and the bottom one
    /// becomes the width.
    /// </summary>
    public void ProcessColorOperands() {
        if (reader.aecc()) {
            __n4a44dc15364204a80fe80e90().uku();
            __n4a44dc15364204a80fe80e90().uku();
            while (__n4a44dc15364204a80fe80e90().ukp() >= 2) {
                __n4a44dc15364204a80fe80e90().uku();
                __n4a44dc15364204a80fe80e90().uku();
            }
        }

        if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
            ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    public void ProcessRgbColor() {
        if (reader.aecc()) {
            __n4a44dc15364204a80fe80e90().uku();
            __n4a44dc15364204a80fe80e90().uku();
            while (__n4a44dc15364204a80fe80e90().ukp() >= 2) {
                __n4a44dc15364204a80fe80e90().uku();
                __n4a44dc15364204a80fe80e90().uku();
            }
        }

        if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
            ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Same consumption as ProcessColorOperands, but each pair popped adds one to stemCount.
    /// </summary>
    public void ProcessGrayColor() {
        if (reader.aecc()) {
            __n4a44dc15364204a80fe80e90().uku();
            __n4a44dc15364204a80fe80e90().uku();
            stemCount++;
            while (__n4a44dc15364204a80fe80e90().ukp() >= 2) {
                __n4a44dc15364204a80fe80e90().uku();
                __n4a44dc15364204a80fe80e90().uku();
                stemCount++;
            }
        }

        if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
            ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Identical in effect to ProcessGrayColor.
    /// </summary>
    public void ProcessStrokeColor() {
        if (reader.aecc()) {
            __n4a44dc15364204a80fe80e90().uku();
            __n4a44dc15364204a80fe80e90().uku();
            stemCount++;
            while (__n4a44dc15364204a80fe80e90().ukp() >= 2) {
                __n4a44dc15364204a80fe80e90().uku();
                __n4a44dc15364204a80fe80e90().uku();
                stemCount++;
            }
        }

        if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
            ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
        }

        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Pops pairs while more than one value remains, counting each pair in stemCount, with no
    /// reader check first. An odd value left at the bottom becomes a width.
    /// </summary>
    public void ProcessFillColor() {
        while (__n4a44dc15364204a80fe80e90().ukp() > 1) {
            __n4a44dc15364204a80fe80e90().uku();
            __n4a44dc15364204a80fe80e90().uku();
            stemCount++;
        }

        if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
            ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
        }

        __n4a44dc15364204a80fe80e90().ukq();
        // Pushes the ceiling of stemCount divided by 8 after ukq has run. For example, a stemCount
        // of 10 gives 17 >> 3 = 2.
        __n4a44dc15364204a80fe80e90().ukr(stemCount + 7 >> 3);
    }

    /// <summary>
    /// Identical in effect to ProcessFillColor.
    /// </summary>
    public void ProcessNonStrokeColor() {
        while (__n4a44dc15364204a80fe80e90().ukp() > 1) {
            __n4a44dc15364204a80fe80e90().uku();
            __n4a44dc15364204a80fe80e90().uku();
            stemCount++;
        }

        if (__n4a44dc15364204a80fe80e90().ukp() == 1) {
            ApplyWidth(__n4a44dc15364204a80fe80e90().uku());
        }

        __n4a44dc15364204a80fe80e90().ukq();
        __n4a44dc15364204a80fe80e90().ukr(stemCount + 7 >> 3);
    }

    public void FinishOperator() {
        __n4a44dc15364204a80fe80e90().ukq();
    }

    /// <summary>
    /// Replaces the top value with MathOperators.zpr applied to it; when the check fails, nothing
    /// is popped.
    /// </summary>
    public void ApplyScaledValue() {
        if (reader.aecb()) {
            double value = __n4a44dc15364204a80fe80e90().uku();
            __n4a44dc15364204a80fe80e90().ukr(MathOperators.zpr(value));
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("sCMK");
        }
    }

    public void ApplyRatioOperator() {
        if (reader.aecc()) {
            // The top value is the second argument and the one beneath it is the first. The same
            // order holds for the ratio, division, root and power handlers.
            double second = __n4a44dc15364204a80fe80e90().uku();
            double first = __n4a44dc15364204a80fe80e90().uku();
            double result = MathOperators.zpq(first, second);
            __n4a44dc15364204a80fe80e90().ukr(result);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("sCMYK");
        }
    }

    public void ApplyDivisionOperator() {
        if (reader.aecc()) {
            double second = __n4a44dc15364204a80fe80e90().uku();
            double first = __n4a44dc15364204a80fe80e90().uku();
            double result = MathOperators.zpr(first, second);
            __n4a44dc15364204a80fe80e90().ukr(result);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("sCMYK");
        }
    }

    public void ApplyRootOperator() {
        if (reader.aecc()) {
            double second = __n4a44dc15364204a80fe80e90().uku();
            double first = __n4a44dc15364204a80fe80e90().uku();
            double result = MathOperators.zps(first, second);
            __n4a44dc15364204a80fe80e90().ukr(result);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("sCMYK");
        }
    }

    public void ApplySquareRootOperator() {
        if (reader.aecb()) {
            double value = __n4a44dc15364204a80fe80e90().uku();
            double result = MathOperators.zps(value);
            __n4a44dc15364204a80fe80e90().ukr(result);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("sG");
        }
    }

    /// <summary>
    /// Pushes a value from NextDouble, which lies in [0, 1).
    /// </summary>
    public void PushRandomNumber() {
        if (random == null) {
            random = new Random();
        }

        double value = 0;
        // Draws again on an exact 0, so the pushed value is always greater than 0.
        while (value == 0) {
            value = random.NextDouble();
        }

        __n4a44dc15364204a80fe80e90().ukr(value);
    }

    public void ApplyPowerOperator() {
        if (reader.aecc()) {
            double second = __n4a44dc15364204a80fe80e90().uku();
            double first = __n4a44dc15364204a80fe80e90().uku();
            double result = MathOperators.zpt(first, second);
            __n4a44dc15364204a80fe80e90().ukr(result);
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("sCMYK");
        }
    }

    public void ApplyUnaryOperator() {
        if (reader.aecb()) {
            double value = __n4a44dc15364204a80fe80e90().uku();
            __n4a44dc15364204a80fe80e90().ukr(MathOperators.zpt(value));
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("sG");
        }
    }

    /// <summary>
    /// Pops one value and drops it.
    /// </summary>
    public void DiscardOperand() {
        __n4a44dc15364204a80fe80e90().uku();
    }

    /// <summary>
    /// Pushing top first and then below leaves the two values exchanged: a stack ending a, b ends
    /// b, a.
    /// </summary>
    public void SwapOperands() {
        double top = __n4a44dc15364204a80fe80e90().uku();
        double below = __n4a44dc15364204a80fe80e90().uku();
        __n4a44dc15364204a80fe80e90().ukr(top);
        __n4a44dc15364204a80fe80e90().ukr(below);
    }

    /// <summary>
    /// Pops an index and pushes a copy of the value that many places below the top. An index
    /// outside 0 to count minus 1 pushes 0 instead.
    /// </summary>
    public void CopyStackValue() {
        long index = (long)__n4a44dc15364204a80fe80e90().uku();
        if (index < 0 || index >= __n4a44dc15364204a80fe80e90().ukp()) {
            __n4a44dc15364204a80fe80e90().ukr(0d);
            return;
        }

        int count = DrainOperands();
        // Index 0 selects the top. For a stack of a, b, c with index 1, count is 3 and
        // operands[1], which is b, is chosen.
        double value = operands[count - 1 - index];
        for (int position = 0; position < operands.Length; position++) {
            __n4a44dc15364204a80fe80e90().ukr(operands[position]);
        }

        __n4a44dc15364204a80fe80e90().ukr(value);
    }

    /// <summary>
    /// Pops a shift count from the top and then a length, and rebuilds the stack from the drained
    /// array. The sign of the shift selects which of the two rebuild orders is used.
    /// </summary>
    public void RollStack() {
        long shift = (long)__n4a44dc15364204a80fe80e90().uku();
        long length = (long)__n4a44dc15364204a80fe80e90().uku();
        // Both values are already consumed when a length of 0 or less makes the method return.
        if (length <= 0) {
            return;
        }

        int count = DrainOperands();
        long start = count - 1 - length;
        for (long position = 0; position < start; position++) {
            __n4a44dc15364204a80fe80e90().ukr(operands[position]);
        }

        if (shift >= 0) {
            for (long position = count - 1 - shift; position < count; position++) {
                __n4a44dc15364204a80fe80e90().ukr(operands[position]);
            }

            for (long position = start + 1; position < count - 1 - shift; position++) {
                __n4a44dc15364204a80fe80e90().ukr(operands[position]);
            }
        } else {
            long split = start + Math.Abs(shift) + 1;
            for (long position = split; position < count; position++) {
                __n4a44dc15364204a80fe80e90().ukr(operands[position]);
            }

            for (long position = start + 1; position < split; position++) {
                __n4a44dc15364204a80fe80e90().ukr(operands[position]);
            }
        }
    }

    public void DuplicateTopOperand() {
        double value = __n4a44dc15364204a80fe80e90().uku();
        __n4a44dc15364204a80fe80e90().ukr(value);
        __n4a44dc15364204a80fe80e90().ukr(value);
    }

    /// <summary>
    /// Pops an index and then a value. An index outside the storage range drops both values without
    /// storing anything.
    /// </summary>
    public void StoreIndexedValue() {
        if (reader.aecb()) {
            int index = (int)__n4a44dc15364204a80fe80e90().uku();
            double value = __n4a44dc15364204a80fe80e90().uku();
            if (index >= 0 && index < storage.Length) {
                storage[index] = value;
            }
        }
    }

    /// <summary>
    /// Pops an index and pushes the stored value, or 0 for an index outside 0 to 31.
    /// </summary>
    public void LoadIndexedValue() {
        if (reader.aecb()) {
            int index = (int)__n4a44dc15364204a80fe80e90().uku();
            if (index >= 0 && index < storage.Length) {
                __n4a44dc15364204a80fe80e90().ukr(storage[index]);
            } else {
                __n4a44dc15364204a80fe80e90().ukr(0d);
            }
        }
    }

    /// <summary>
    /// Pushes 1 only when both popped values are nonzero, otherwise 0.
    /// </summary>
    public void EvaluateZeroTest() {
        if (reader.aecc()) {
            double first = __n4a44dc15364204a80fe80e90().uku();
            double second = __n4a44dc15364204a80fe80e90().uku();
            if (second != 0 && first != 0) {
                __n4a44dc15364204a80fe80e90().ukr(1d);
            } else {
                __n4a44dc15364204a80fe80e90().ukr(0d);
            }
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("and");
        }
    }

    /// <summary>
    /// Pushes 1 when either popped value is nonzero, and 0 only when both are 0.
    /// </summary>
    public void EvaluateEqualityTest() {
        if (reader.aecc()) {
            double first = __n4a44dc15364204a80fe80e90().uku();
            double second = __n4a44dc15364204a80fe80e90().uku();
            if (second != 0 || first != 0) {
                __n4a44dc15364204a80fe80e90().ukr(1d);
            } else {
                __n4a44dc15364204a80fe80e90().ukr(0d);
            }
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("or");
        }
    }

    /// <summary>
    /// Pushes 1 for a popped 0 and 0 for any other value.
    /// </summary>
    public void EvaluateNotZero() {
        if (reader.aecb()) {
            double value = __n4a44dc15364204a80fe80e90().uku();
            if (value == 0) {
                __n4a44dc15364204a80fe80e90().ukr(1d);
            } else {
                __n4a44dc15364204a80fe80e90().ukr(0d);
            }
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("not");
        }
    }

    /// <summary>
    /// Pushes 1 when the two popped values are equal and 0 when they differ.
    /// </summary>
    public void EvaluateNotEqual() {
        if (reader.aecc()) {
            double first = __n4a44dc15364204a80fe80e90().uku();
            double second = __n4a44dc15364204a80fe80e90().uku();
            if (second != first) {
                __n4a44dc15364204a80fe80e90().ukr(0d);
            } else {
                __n4a44dc15364204a80fe80e90().ukr(1d);
            }
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("eq");
        }
    }

    /// <summary>
    /// Pops four values. Bottom to top they are chosen, otherwise, left and right. It pushes chosen
    /// when left is at most right, else otherwise. With 5, 7, 2 and 3 the result is 5.
    /// </summary>
    public void EvaluateLessOrEqual() {
        if (reader.aecb(4)) {
            double right = __n4a44dc15364204a80fe80e90().uku();
            double left = __n4a44dc15364204a80fe80e90().uku();
            double otherwise = __n4a44dc15364204a80fe80e90().uku();
            double chosen = __n4a44dc15364204a80fe80e90().uku();
            if (left <= right) {
                __n4a44dc15364204a80fe80e90().ukr(chosen);
            } else {
                __n4a44dc15364204a80fe80e90().ukr(otherwise);
            }
        } else {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("if");
        }
    }

    /// <summary>
    /// Pops an index, adds the bias from geometry.ifk(), and runs the matching entry of the
    /// geometry.ifl() table through subroutineSource.
    /// </summary>
    public void RenderGlyphRun() {
        int offset;
        int length;
        if (!reader.aecb()) {
            return;
        }

        int index = (int)__n4a44dc15364204a80fe80e90().uku();
        index += geometry.ifk().yci();
        // Indices at or past the table count return with nothing run; the popped index is still
        // consumed.
        if (index >= geometry.ifl().lfh()) {
            return;
        }

        // Nested operators run inside __n7902699be42c8a8e46fbbb45 and may change the stack and the
        // path. The finally block calls ojz on the shared source even if they throw.
        try {
            geometry.ifl().lfg(index, out offset, out length);
            subroutineSource.ojy(geometry.ifl().lfi(), offset, length);
            __n7902699be42c8a8e46fbbb45(subroutineSource);
        } finally {
            subroutineSource.ojz();
        }
    }

    /// <summary>
    /// Same flow as RenderGlyphRun, but the bias and the table come from resources.mlo().
    /// </summary>
    public void RenderGlyphRunFromSource() {
        int offset;
        int length;
        if (!reader.aecb()) {
            return;
        }

        int index = (int)__n4a44dc15364204a80fe80e90().uku();
        index += resources.mlo().qdz().ycl();
        if (index >= resources.mlo().qee().lfh()) {
            return;
        }

        try {
            resources.mlo().qee().lfg(index, out offset, out length);
            subroutineSource.ojy(resources.mlo().qee().lfi(), offset, length);
            __n7902699be42c8a8e46fbbb45(subroutineSource);
        } finally {
            subroutineSource.ojz();
        }
    }

    /// <summary>
    /// Bound to index 8; its operands stay on the stack.
    /// </summary>
    public void DoNothing() {
    }

    /// <summary>
    /// Pops every value into operands so that operands[0] holds the deepest value, and returns how
    /// many there were. For a stack of a, b, c, the value c goes to [2] first, then b to [1], then
    /// a to [0].
    /// </summary>
    private int DrainOperands() {
        int count = __n4a44dc15364204a80fe80e90().ukp();
        while (__n4a44dc15364204a80fe80e90().ukp() > 0) {
            // The target slot is computed before the pop, and the loop ends only because each uku
            // call lowers ukp by one.
            operands[__n4a44dc15364204a80fe80e90().ukp() - 1] = __n4a44dc15364204a80fe80e90().uku();
        }

        return count;
    }

    /// <summary>
    /// The factory may return null, and a segment is written only when it does not.
    /// </summary>
    public void StartNewPath() {
        MoveToSegment segment = PathFactory.qay(this);
        if (segment != null) {
            writer.acwu(segment);
        }
    }
}
