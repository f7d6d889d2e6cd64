/*
 * Maps an operator name to one of 48 handlers and runs it against the numbers reachable through
 * ᜃ(). Drawing handlers read those numbers as relative offsets, build line and curve segments
 * through ContentFactory and hand them to a ContentWriter. Other handlers combine, compare or
 * rearrange the numbers and pass results back with ᜃ().ᜀ(). Shared per-instance state is the
 * operands scratch array, the 32 colorValues slots, the pendingZalnenor counter and the writer,
 * and ResetState puts all of it back to its starting values. Two handlers load a slice, chosen by
 * an index plus an offset, into pathBuffer and hand it to the inherited ᜀ method.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class PdfContentParser : spr‿
{
    private ContentWriter writer;

    /// <summary>
    /// Reused by both index-driven handlers. Each one loads a slice into it, passes it to the
    /// inherited ᜀ and then calls ᜁ() in a finally block. It is created once in the constructor,
    /// and ResetState does not replace it.
    /// </summary>
    private spr᪺ pathBuffer;

    private ResourceDictionary resources;

    private PageBoxInfo pageBox;

    /// <summary>
    /// Scratch copy filled by CollectOperands, with room for 48 values. Slots at and above the
    /// latest count keep values from earlier calls, and ResetState replaces the whole array with
    /// zeros.
    /// </summary>
    private double[] operands;

    /// <summary>
    /// Thirty-two slots written by StoreColorArrayValue and read by LoadColorArrayValue. They are
    /// all zero after every ResetState and keep their values between operators until the next one.
    /// </summary>
    private double[] colorValues;

    private Random randomSource;

    /// <summary>
    /// Counts value pairs read by the four counting handlers and is reset only by ResetState, so it
    /// grows across calls. ApplyCurveWithLength and ApplyCurveWithSpacing pass it back as a total
    /// divided by eight and rounded up.
    /// </summary>
    private int pendingZalnenor;

    /// <summary>
    /// Built over ᜃ() in ResetState, so it is rebuilt together with the writer and buffers. Most
    /// handlers consult it before reading values and take the ᜅ() path or return when it gives
    /// false.
    /// </summary>
    private OperandCounter operandTally;

    /// <summary>
    /// Shared by every instance and filled once by the static constructor. ShowGlyphRun looks codes
    /// up in it to build GlyphNameToken values.
    /// </summary>
    private static GlyphNameTable glyphNames;

    /// <summary>
    /// The same object given to the constructor. The writer is built around it, and ShowGlyphRun
    /// reads its ᜈ() and ᜇ() when placing a glyph.
    /// </summary>
    internal GraphicsState stateStore;

    /// <summary>
    /// Only pathBuffer is created here, and everything else a run changes is set by ResetState.
    /// stateStore must be assigned before ResetState runs, because ResetState passes it to the new
    /// writer.
    /// </summary>
    public PdfContentParser(ContentContext context, ResourceDictionary resourceDictionary, PageBoxInfo pageBoxInfo, GraphicsState state)
        : base(context)
    {
        pathBuffer = new spr᪺();
        resources = resourceDictionary;
        pageBox = pageBoxInfo;
        stateStore = state;
        ResetState();
    }

    /// <summary>
    /// Point (0,0) is handed to ᜂ().ᜀ().ᜀ first. Then the writer, both buffers, the counter and
    /// operandTally are replaced. randomSource, pathBuffer and resources are left as they are.
    /// </summary>
    public void ResetState()
    {
        ᜂ().ᜀ().ᜀ(new PointValue(0d, 0d));
        writer = new ContentWriter(stateStore);
        operands = new double[48];
        colorValues = new double[32];
        pendingZalnenor = 0;
        operandTally = new OperandCounter(ᜃ());
    }

    /// <summary>
    /// Runs once before the first instance or static use, so all parsers share one filled
    /// glyphNames table.
    /// </summary>
    static PdfContentParser()
    {
        glyphNames = new GlyphNameTable();
        glyphNames.ᜀ();
    }

    public GraphicsState CurrentGraphicsState()
    {
        return stateStore;
    }

    /// <summary>
    /// A null name, or a name missing from the table, is ignored without reading or writing any
    /// values.
    /// </summary>
    public override void DispatchOperator(string operatorName)
    {
        if (operatorName == null)
        {
            return;
        }
        // The table lives in a static field of ConformanceLookup and is built on the first call
        // only; every later call from any instance reuses it. Each entry maps a name to a case in
        // the switch below, so a new operator needs both an entry and a case.
        if (ConformanceLookup.operatorCodes == null)
        {
            Dictionary<string, int> codes = new Dictionary<string, int>(48);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 0);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 1);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 2);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 3);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 4);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 5);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 6);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 7);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 8);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 9);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 10);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 11);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 12);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 13);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 14);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 15);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 16);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 17);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 18);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 19);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 20);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 21);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 22);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 23);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 24);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 25);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 26);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 27);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 28);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 29);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 30);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 31);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 32);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 33);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 34);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 35);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 36);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 37);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 38);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 39);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 40);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 41);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 42);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 43);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 44);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 45);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 46);
            codes.Add(PdfNamedAction.b("\x0\x8\x10", 18), 47);
            ConformanceLookup.operatorCodes = codes;
        }
        int code;
        if (!ConformanceLookup.operatorCodes.TryGetValue(operatorName, out code))
        {
            return;
        }
        switch (code)
        {
            case 0:
                ApplyMoveAndLine();
                break;
            case 1:
                ApplyCurveFromTwoPoints();
                break;
            case 2:
                ApplyHorizontalLine();
                break;
            case 3:
                DrawPolylineSegments();
                break;
            case 4:
                DrawArcClockwise();
                break;
            case 5:
                DrawArcCounterclockwise();
                break;
            case 6:
                AppendCurveTo();
                break;
            case 7:
                ApplyClipPathBlock();
                break;
            case 8:
                NoOperation();
                break;
            case 9:
                ApplyStackedOperands();
                break;
            case 10:
                ApplyCurveAccumulate();
                break;
            case 11:
                ApplyCurveWithLength();
                break;
            case 12:
                ApplyCurveWithSpacing();
                break;
            case 13:
                ApplyLineFromOperands();
                break;
            case 14:
                ApplyVerticalLine();
                break;
            case 15:
                ApplyCurveWithCount();
                break;
            case 16:
                DrawCurveWithEndCap();
                break;
            case 17:
                DrawPathWithJoin();
                break;
            case 18:
                AppendCurveFromStack();
                break;
            case 19:
                ApplyCurveFromOperands();
                break;
            case 20:
                ApplyClipPathFromRecord();
                break;
            case 21:
                DrawBezierPathFilled();
                break;
            case 22:
                StrokeRectangle();
                break;
            case 23:
                ApplyTernaryCheck();
                break;
            case 24:
                ApplyTernaryTest();
                break;
            case 25:
                ApplyStrokeAngle();
                break;
            case 26:
                ApplyAngleFromOperand();
                break;
            case 27:
                ApplyArcAngle();
                break;
            case 28:
                ApplyRotationAngle();
                break;
            case 29:
                ApplyLengthFromStack();
                break;
            case 30:
                ApplyInverseAngle();
                break;
            case 31:
                ApplyEqualityTest();
                break;
            case 32:
                PopOperandValue();
                break;
            case 33:
                StoreColorArrayValue();
                break;
            case 34:
                LoadColorArrayValue();
                break;
            case 35:
                ApplyCompareTest();
                break;
            case 36:
                ApplyRandomValue();
                break;
            case 37:
                ApplyQuadrantAngle();
                break;
            case 38:
                ApplyScaleAngle();
                break;
            case 39:
                DuplicateTopOperand();
                break;
            case 40:
                SwapTwoOperands();
                break;
            case 41:
                ApplyArrayOperands();
                break;
            case 42:
                ApplyRangeLoop();
                break;
            case 43:
                ApplyCurveSegmentsFromStack();
                break;
            case 44:
                ApplyCurveFromStack();
                break;
            case 45:
                ApplyCurveSegmentsTwo();
                break;
            case 46:
                ApplyCurveWithTangent();
                break;
            case 47:
                PopAndEmit();
                break;
        }
    }

    /// <summary>
    /// Emits the base element first. With four or more values available it draws a combined glyph
    /// from four read values, and a single leftover value is taken as a width. writer.ᜀ() is called
    /// last in every case.
    /// </summary>
    public void ApplyStackedOperands()
    {
        EmitBaseElement();
        if (ᜃ().ᜇ() >= 4)
        {
            ShowGlyphRun();
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetGlyphWidth(ᜃ().ᜄ());
        }
        writer.ᜀ();
    }

    /// <summary>
    /// Reads four values in the order accent code, base code, y offset, x offset, then writes the
    /// accent glyph, shifted, followed by the base glyph.
    /// </summary>
    public void ShowGlyphRun()
    {
        int accentCode = (int)ᜃ().ᜄ();
        int baseCode = (int)ᜃ().ᜄ();
        double offsetY = ᜃ().ᜄ();
        double offsetX = ᜃ().ᜄ();
        // The two codes sit in resources.ᜋ() only while this call runs. Any call reached with
        // either code while they are present, for example through the lookups below, returns here
        // instead of recursing. The finally block removes the codes even when a lookup throws.
        if (resources.ᜋ().Contains(accentCode) || resources.ᜋ().Contains(baseCode))
        {
            return;
        }
        resources.ᜋ().Add(accentCode);
        resources.ᜋ().Add(baseCode);
        try
        {
            // The cast to ushort keeps the low 16 bits of the code in the default unchecked
            // context, so 65537 is looked up as 1 and -1 as 65535.
            NameToken accentName = new GlyphNameToken(glyphNames.ᜀ((int)(ushort)accentCode));
            GraphicsState accentGlyph = resources.ᜁ(accentName);
            NameToken baseName = new GlyphNameToken(glyphNames.ᜀ((int)(ushort)baseCode));
            GraphicsState baseGlyph = resources.ᜁ(baseName);
            double shiftX = 0d;
            double shiftY = 0d;
            // The shift is computed only when the base glyph exists, so without a base glyph the
            // accent is written at a shift of (0,0). Example: state values ᜈ() = 100 and ᜇ() = 20
            // with offsets 30 and 5 give a shift of (130, 25).
            if (baseGlyph != null)
            {
                shiftX = CurrentGraphicsState().ᜈ() + offsetX;
                shiftY = CurrentGraphicsState().ᜇ() + offsetY;
            }
            if (accentGlyph != null)
            {
                // The accent goes to the writer before the base, and only the accent receives the
                // shift.
                writer.ᜀ(accentGlyph.ᜀ(), shiftX, shiftY);
            }
            if (baseGlyph != null)
            {
                writer.ᜀ(baseGlyph.ᜀ());
            }
        }
        finally
        {
            resources.ᜋ().Remove(accentCode);
            resources.ᜋ().Remove(baseCode);
        }
    }

    /// <summary>
    /// Reads dy before dx, so the second value read becomes the x offset, and a single value left
    /// after both is taken as a width. When operandTally.ᜀ() returns false nothing is read and the
    /// ᜅ() call runs instead. ᜃ().ᜅ() follows in both cases.
    /// </summary>
    public void ApplyLineFromOperands()
    {
        EmitBaseElement();
        if (operandTally.ᜀ())
        {
            double dy = ᜃ().ᜄ();
            double dx = ᜃ().ᜄ();
            if (ᜃ().ᜇ() == 1)
            {
                SetGlyphWidth(ᜃ().ᜄ());
            }
            PathSegment segment = ContentFactory.ᜂ(this, dx, dy);
            writer.ᜀ(segment);
        }
        else
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 18));
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// The one value read becomes the x offset with y fixed at zero. ApplyHorizontalLine is the
    /// mirror and puts its value on y.
    /// </summary>
    public void ApplyVerticalLine()
    {
        EmitBaseElement();
        if (operandTally.ᜁ())
        {
            double dx = ᜃ().ᜄ();
            if (ᜃ().ᜇ() == 1)
            {
                SetGlyphWidth(ᜃ().ᜄ());
            }
            PathSegment segment = ContentFactory.ᜂ(this, dx, 0d);
            writer.ᜀ(segment);
        }
        else
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 17));
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Adds value to pageBox.ᜁ().ᜁ and passes the sum, with zero as the second argument, to
    /// writer.ᜀ. For example, ᜁ = 500 and value = -20 give 480.
    /// </summary>
    private void SetGlyphWidth(double value)
    {
        double width = pageBox.ᜁ().ᜁ + value;
        writer.ᜀ(width, 0d);
    }

    /// <summary>
    /// One value becomes the y offset with x at zero. ᜃ().ᜅ() follows whether or not
    /// operandTally.ᜁ() allowed the read.
    /// </summary>
    public void ApplyHorizontalLine()
    {
        EmitBaseElement();
        if (operandTally.ᜁ())
        {
            double dy = ᜃ().ᜄ();
            if (ᜃ().ᜇ() == 1)
            {
                SetGlyphWidth(ᜃ().ᜄ());
            }
            PathSegment segment = ContentFactory.ᜂ(this, 0d, dy);
            writer.ᜀ(segment);
        }
        else
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 2));
        }
        ᜃ().ᜅ();
    }

    public void DrawPolylineSegments()
    {
        DrawPolylineFrom(0);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Drains all values into operands and turns pairs from the front into line segments. It then
    /// passes the last keepCount values back through ᜃ().ᜀ in their slot order. With 8 values and
    /// keepCount 6, one line is built from slots 0 and 1, and slots 2 to 7 are handed back for the
    /// next step. The pairing expects count minus keepCount to be even.
    /// </summary>
    public void DrawPolylineFrom(int keepCount)
    {
        int count = CollectOperands();
        int index = 0;
        while (index < count - keepCount)
        {
            double dx = operands[index++];
            double dy = operands[index++];
            ShapeElement2 line = ContentFactory.ᜀ((ContentContext)this, dx, dy);
            writer.ᜀ(line);
        }
        // The count - remaining >= 0 test skips slots that would fall before slot 0 when fewer
        // than keepCount values were drained.
        for (int remaining = keepCount; remaining > 0; remaining--)
        {
            if (count - remaining >= 0)
            {
                ᜃ().ᜀ(operands[count - remaining]);
            }
        }
    }

    public void DrawArcClockwise()
    {
        DrawAlternatingLines(true);
        ᜃ().ᜅ();
    }

    public void DrawArcCounterclockwise()
    {
        DrawAlternatingLines(false);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Each value gives one line, and the axis flips after every value: starting horizontal, values
    /// 3, 4, 5 give offsets (3,0), (0,4), (5,0). DrawArcClockwise starts on x and
    /// DrawArcCounterclockwise starts on y.
    /// </summary>
    private void DrawAlternatingLines(bool horizontal)
    {
        int count = CollectOperands();
        int index = 0;
        while (index < count)
        {
            double delta = operands[index++];
            ShapeElement2 line;
            if (horizontal)
            {
                line = ContentFactory.ᜀ((ContentContext)this, delta, 0d);
            }
            else
            {
                line = ContentFactory.ᜀ((ContentContext)this, 0d, delta);
            }
            writer.ᜀ(line);
            horizontal = !horizontal;
        }
    }

    public void AppendCurveTo()
    {
        DrawCurveSegments(0);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Works like DrawPolylineFrom but consumes six values per curve: two control offsets and an
    /// end offset, each as x then y. The loop expects count minus keepCount to be a multiple of
    /// six.
    /// </summary>
    public void DrawCurveSegments(int keepCount)
    {
        int count = CollectOperands();
        int index = 0;
        while (index < count - keepCount)
        {
            double dx1 = operands[index++];
            double dy1 = operands[index++];
            double dx2 = operands[index++];
            double dy2 = operands[index++];
            double dx3 = operands[index++];
            double dy3 = operands[index++];
            CurveSegment curve = ContentFactory.ᜀ((ContentContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.ᜀ(curve);
        }
        for (int remaining = keepCount; remaining > 0; remaining--)
        {
            if (count - remaining >= 0)
            {
                ᜃ().ᜀ(operands[count - remaining]);
            }
        }
    }

    /// <summary>
    /// Groups of four become curves filling dx1, dx2, dy2, dx3, with dy1 and dy3 at zero. When the
    /// count is not a multiple of four, the first value is taken as dy1 of the first curve only.
    /// With 5 values, slot 0 is dy1 and slots 1 to 4 fill the rest.
    /// </summary>
    public void ApplyCurveFromOperands()
    {
        int count = CollectOperands();
        int index = 0;
        while (index < count)
        {
            double dy1 = 0d;
            double dy3 = 0d;
            if (index == 0 && count % 4 > 0)
            {
                dy1 = operands[index++];
            }
            double dx1 = operands[index++];
            double dx2 = operands[index++];
            double dy2 = operands[index++];
            double dx3 = operands[index++];
            CurveSegment curve = ContentFactory.ᜀ((ContentContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.ᜀ(curve);
        }
        ᜃ().ᜅ();
    }

    public void StrokeRectangle()
    {
        DrawBezierPath(true);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Builds curves from groups of four whose orientation alternates. A horizontal group fills
    /// dx1, dx2, dy2, dy3, and a vertical group fills dy1, dx2, dy2, dx3. With startHorizontal
    /// true, group 0 is horizontal; StrokeRectangle passes true and DrawBezierPathFilled passes
    /// false.
    /// </summary>
    public void DrawBezierPath(bool startHorizontal)
    {
        // When exactly six values are available, five are read and kept and the sixth read is
        // dropped. The five are passed back in the order they were read, and only then are the
        // values drained.
        if (ᜃ().ᜇ() == 6)
        {
            double[] kept = new double[5];
            for (int i = 0; i < kept.Length; i++)
            {
                kept[i] = ᜃ().ᜄ();
            }
            ᜃ().ᜄ();
            for (int i = 0; i < kept.Length; i++)
            {
                ᜃ().ᜀ(kept[i]);
            }
        }
        int count = CollectOperands();
        int index = 0;
        while (index < count)
        {
            double dx1, dy1, dx2, dy2, dx3, dy3;
            // index / 4 picks the group. With startHorizontal true, groups 0, 2 and 4 take the
            // horizontal branch and groups 1 and 3 the vertical one.
            bool verticalStart = startHorizontal ? index / 4 % 2 != 0 : index / 4 % 2 == 0;
            if (verticalStart)
            {
                dx1 = 0d;
                dy3 = 0d;
                dy1 = operands[index++];
                dx2 = operands[index++];
                dy2 = operands[index++];
                dx3 = operands[index++];
                // A trailing single value is absorbed by the last group only. With 9 values, group
                // 1 ends at index 8, which equals count - 1 while 9 % 4 is 1, so slot 8 becomes
                // that group's end offset that would otherwise be zero.
                if (index == count - 1 && count % 4 > 0)
                {
                    dy3 = operands[index++];
                }
            }
            else
            {
                dy1 = 0d;
                dx3 = 0d;
                dx1 = operands[index++];
                dx2 = operands[index++];
                dy2 = operands[index++];
                dy3 = operands[index++];
                if (index == count - 1 && count % 4 > 0)
                {
                    dx3 = operands[index++];
                }
            }
            CurveSegment curve = ContentFactory.ᜀ((ContentContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.ᜀ(curve);
        }
    }

    /// <summary>
    /// Curves are built from all but the last two values. Those two are handed back and drawn as
    /// one final line by DrawPolylineFrom(0).
    /// </summary>
    public void DrawCurveWithEndCap()
    {
        DrawCurveSegments(2);
        DrawPolylineFrom(0);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Lines are built first from all but the last six values. Those six are handed back and become
    /// one final curve.
    /// </summary>
    public void DrawPathWithJoin()
    {
        DrawPolylineFrom(6);
        DrawCurveSegments(0);
        ᜃ().ᜅ();
    }

    public void DrawBezierPathFilled()
    {
        DrawBezierPath(false);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// The mirror of ApplyCurveFromOperands: groups of four fill dy1, dx2, dy2, dy3 with dx1 and
    /// dx3 at zero. When the count is not divisible by four, the first value becomes dx1 of the
    /// first curve.
    /// </summary>
    public void AppendCurveFromStack()
    {
        int count = CollectOperands();
        int index = 0;
        while (index < count)
        {
            double dx1 = 0d;
            double dx3 = 0d;
            if (index == 0 && count % 4 > 0)
            {
                dx1 = operands[index++];
            }
            double dy1 = operands[index++];
            double dx2 = operands[index++];
            double dy2 = operands[index++];
            double dy3 = operands[index++];
            CurveSegment curve = ContentFactory.ᜀ((ContentContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.ᜀ(curve);
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// When operandTally.ᜀ(13) returns true, thirteen values are read. The first is discarded and
    /// the next twelve fill two curves from the end backwards, so the last value read is dx1 of the
    /// first curve.
    /// </summary>
    public void ApplyCurveFromStack()
    {
        if (operandTally.ᜀ(13))
        {
            ᜃ().ᜄ();
            double dy6 = ᜃ().ᜄ();
            double dx6 = ᜃ().ᜄ();
            double dy5 = ᜃ().ᜄ();
            double dx5 = ᜃ().ᜄ();
            double dy4 = ᜃ().ᜄ();
            double dx4 = ᜃ().ᜄ();
            double dy3 = ᜃ().ᜄ();
            double dx3 = ᜃ().ᜄ();
            double dy2 = ᜃ().ᜄ();
            double dx2 = ᜃ().ᜄ();
            double dy1 = ᜃ().ᜄ();
            double dx1 = ᜃ().ᜄ();
            CurveSegment curve = ContentFactory.ᜀ((ContentContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.ᜀ(curve);
            curve = ContentFactory.ᜀ((ContentContext)this, dx4, dy4, dx5, dy5, dx6, dy6);
            writer.ᜀ(curve);
        }
        else
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 3));
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Seven reads feed two curves. dy2 is the only y offset taken from the values; dy1, dy3, dy4,
    /// dy5 and dy6 stay zero.
    /// </summary>
    public void ApplyCurveSegmentsFromStack()
    {
        if (operandTally.ᜀ(7))
        {
            double dy6 = 0d;
            double dx6 = ᜃ().ᜄ();
            double dy5 = 0d;
            double dx5 = ᜃ().ᜄ();
            double dy4 = 0d;
            double dx4 = ᜃ().ᜄ();
            double dy3 = 0d;
            double dx3 = ᜃ().ᜄ();
            double dy2 = ᜃ().ᜄ();
            double dx2 = ᜃ().ᜄ();
            double dy1 = 0d;
            double dx1 = ᜃ().ᜄ();
            CurveSegment curve = ContentFactory.ᜀ((ContentContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.ᜀ(curve);
            curve = ContentFactory.ᜀ((ContentContext)this, dx4, dy4, dx5, dy5, dx6, dy6);
            writer.ᜀ(curve);
        }
        else
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 6));
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Nine reads fill two curves. dy1, dy2 and dy5 come from the values, while dy3, dy4 and dy6
    /// stay zero.
    /// </summary>
    public void ApplyCurveSegmentsTwo()
    {
        if (operandTally.ᜀ(9))
        {
            double dy6 = 0d;
            double dx6 = ᜃ().ᜄ();
            double dy5 = ᜃ().ᜄ();
            double dx5 = ᜃ().ᜄ();
            double dy4 = 0d;
            double dx4 = ᜃ().ᜄ();
            double dy3 = 0d;
            double dx3 = ᜃ().ᜄ();
            double dy2 = ᜃ().ᜄ();
            double dx2 = ᜃ().ᜄ();
            double dy1 = ᜃ().ᜄ();
            double dx1 = ᜃ().ᜄ();
            CurveSegment curve = ContentFactory.ᜀ((ContentContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.ᜀ(curve);
            curve = ContentFactory.ᜀ((ContentContext)this, dx4, dy4, dx5, dy5, dx6, dy6);
            writer.ᜀ(curve);
        }
        else
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 17));
        }
        ᜃ().ᜅ();
    }

    public void ApplyCurveWithTangent()
    {
        // This read happens before the operandTally check, so the value is consumed even when the
        // check fails.
        double last = ᜃ().ᜄ();
        if (operandTally.ᜀ(10))
        {
            double dy6 = 0d;
            double dx6 = 0d;
            double dy5 = ᜃ().ᜄ();
            double dx5 = ᜃ().ᜄ();
            double dy4 = ᜃ().ᜄ();
            double dx4 = ᜃ().ᜄ();
            double dy3 = ᜃ().ᜄ();
            double dx3 = ᜃ().ᜄ();
            double dy2 = ᜃ().ᜄ();
            double dx2 = ᜃ().ᜄ();
            double dy1 = ᜃ().ᜄ();
            double dx1 = ᜃ().ᜄ();
            double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            // The final value goes on the axis with the larger absolute total of the first five
            // offsets. Totals of 10 for dx and 3 for dy put last into dx6, and a tie puts it into
            // dy6.
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                dx6 = last;
            }
            else
            {
                dy6 = last;
            }
            CurveSegment curve = ContentFactory.ᜀ((ContentContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
            writer.ᜀ(curve);
            curve = ContentFactory.ᜀ((ContentContext)this, dx4, dy4, dx5, dy5, dx6, dy6);
            writer.ᜀ(curve);
        }
        else
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 4));
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Pairs are read and discarded while two or more values remain, so only a single leftover
    /// value has an effect, through SetGlyphWidth. ApplyCurveFromTwoPoints has the same body.
    /// </summary>
    public void ApplyMoveAndLine()
    {
        if (operandTally.ᜀ())
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            while (ᜃ().ᜇ() >= 2)
            {
                ᜃ().ᜄ();
                ᜃ().ᜄ();
            }
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetGlyphWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
    }

    public void ApplyCurveFromTwoPoints()
    {
        if (operandTally.ᜀ())
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            while (ᜃ().ᜇ() >= 2)
            {
                ᜃ().ᜄ();
                ᜃ().ᜄ();
            }
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetGlyphWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Reads values the same way as ApplyMoveAndLine, but each discarded pair adds one to
    /// pendingZalnenor. ApplyCurveWithCount has the same body.
    /// </summary>
    public void ApplyCurveAccumulate()
    {
        if (operandTally.ᜀ())
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            pendingZalnenor++;
            while (ᜃ().ᜇ() >= 2)
            {
                ᜃ().ᜄ();
                ᜃ().ᜄ();
                pendingZalnenor++;
            }
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetGlyphWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
    }

    public void ApplyCurveWithCount()
    {
        if (operandTally.ᜀ())
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            pendingZalnenor++;
            while (ᜃ().ᜇ() >= 2)
            {
                ᜃ().ᜄ();
                ᜃ().ᜄ();
                pendingZalnenor++;
            }
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetGlyphWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Reads pairs without an operandTally check, counting each one in pendingZalnenor. It then
    /// passes back the running total divided by eight and rounded up. ApplyCurveWithSpacing has the
    /// same body.
    /// </summary>
    public void ApplyCurveWithLength()
    {
        while (ᜃ().ᜇ() > 1)
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            pendingZalnenor++;
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetGlyphWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
        // Addition binds tighter than >>, so this is (pendingZalnenor + 7) / 8 rounded down, which
        // is the total over eight rounded up: 8 gives 1, 9 gives 2 and 0 gives 0. Because
        // pendingZalnenor persists, the total includes pairs from earlier calls.
        ᜃ().ᜀ((double)(pendingZalnenor + 7 >> 3));
    }

    public void ApplyCurveWithSpacing()
    {
        while (ᜃ().ᜇ() > 1)
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            pendingZalnenor++;
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetGlyphWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
        ᜃ().ᜀ((double)(pendingZalnenor + 7 >> 3));
    }

    public void PopAndEmit()
    {
        ᜃ().ᜅ();
    }

    /// <summary>
    /// One value is read and replaced by AngleMath.ᜂ of it. Unlike the drawing handlers, no ᜃ().ᜅ()
    /// call follows.
    /// </summary>
    public void ApplyAngleFromOperand()
    {
        if (operandTally.ᜁ())
        {
            double value = ᜃ().ᜄ();
            ᜃ().ᜀ(AngleMath.ᜂ(value));
            return;
        }
        ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 14));
    }

    public void ApplyArcAngle()
    {
        if (operandTally.ᜀ())
        {
            double first = ᜃ().ᜄ();
            double second = ᜃ().ᜄ();
            // The two values are passed in the reverse of the order read, second first.
            // ApplyRotationAngle, ApplyLengthFromStack and ApplyQuadrantAngle use the same order.
            double result = AngleMath.ᜃ(second, first);
            ᜃ().ᜀ(result);
            return;
        }
        ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 5));
    }

    public void ApplyRotationAngle()
    {
        if (operandTally.ᜀ())
        {
            double first = ᜃ().ᜄ();
            double second = ᜃ().ᜄ();
            double result = AngleMath.ᜂ(second, first);
            ᜃ().ᜀ(result);
            return;
        }
        ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 19));
    }

    public void ApplyLengthFromStack()
    {
        if (operandTally.ᜀ())
        {
            double first = ᜃ().ᜄ();
            double second = ᜃ().ᜄ();
            double result = AngleMath.ᜁ(second, first);
            ᜃ().ᜀ(result);
            return;
        }
        ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 15));
    }

    public void ApplyInverseAngle()
    {
        if (operandTally.ᜁ())
        {
            double value = ᜃ().ᜄ();
            double result = AngleMath.ᜁ(value);
            ᜃ().ᜀ(result);
            return;
        }
        ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 3));
    }

    /// <summary>
    /// Random is created on first use and then kept, since ResetState does not replace it.
    /// </summary>
    public void ApplyRandomValue()
    {
        if (randomSource == null)
        {
            randomSource = new Random();
        }
        double value = 0d;
        // NextDouble can return 0, so the loop draws again until it does not. This keeps the value
        // passed back in the open interval (0, 1).
        while (value == 0d)
        {
            value = randomSource.NextDouble();
        }
        ᜃ().ᜀ(value);
    }

    public void ApplyQuadrantAngle()
    {
        if (operandTally.ᜀ())
        {
            double first = ᜃ().ᜄ();
            double second = ᜃ().ᜄ();
            double result = AngleMath.ᜀ(second, first);
            ᜃ().ᜀ(result);
            return;
        }
        ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 13));
    }

    public void ApplyScaleAngle()
    {
        if (operandTally.ᜁ())
        {
            double value = ᜃ().ᜄ();
            double result = AngleMath.ᜀ(value);
            ᜃ().ᜀ(result);
            return;
        }
        ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 14));
    }

    public void PopOperandValue()
    {
        ᜃ().ᜄ();
    }

    /// <summary>
    /// The two values go back in the order they were read, first then second.
    /// </summary>
    public void SwapTwoOperands()
    {
        double first = ᜃ().ᜄ();
        double second = ᜃ().ᜄ();
        ᜃ().ᜀ(first);
        ᜃ().ᜀ(second);
    }

    /// <summary>
    /// Reads a position, truncates it (1.7 becomes 1) and clamps negatives to zero. If the position
    /// is below the remaining count, it passes back all drained values unchanged, followed by a
    /// copy of the value that many slots below the last. With slots a, b, c, position 0 copies c
    /// and position 2 copies a. Position 3 or more passes back 0 and drains nothing.
    /// </summary>
    public void ApplyArrayOperands()
    {
        long position = (long)ᜃ().ᜄ();
        if (position < 0L)
        {
            position = 0L;
        }
        if (position >= ᜃ().ᜇ())
        {
            ᜃ().ᜀ(0d);
            return;
        }
        int count = CollectOperands();
        double picked = operands[count - 1 - position];
        for (int i = 0; i < count; i++)
        {
            ᜃ().ᜀ(operands[i]);
        }
        ᜃ().ᜀ(picked);
    }

    /// <summary>
    /// Reads a shift and then a span, and rotates the last span drained values by shift places,
    /// leaving the earlier slots in front unchanged. With slots a, b, c, d, e, span 3 and shift 1
    /// give a, b, e, c, d, and shift -1 gives a, b, d, e, c. A span of zero or less, or one larger
    /// than the remaining count, ends the call after the two reads.
    /// </summary>
    public void ApplyRangeLoop()
    {
        long shift = (long)ᜃ().ᜄ();
        long span = (long)ᜃ().ᜄ();
        if (span <= 0L || span > ᜃ().ᜇ())
        {
            return;
        }
        // C# keeps the sign of the dividend, so -4 % 3 is -1, and the negative branch below still
        // sees a shift smaller than span in size.
        shift %= span;
        int count = CollectOperands();
        long lastBelow = count - 1 - span;
        for (long i = 0L; i <= lastBelow; i++)
        {
            ᜃ().ᜀ(operands[i]);
        }
        if (shift >= 0L)
        {
            for (long i = count - shift; i < count; i++)
            {
                ᜃ().ᜀ(operands[i]);
            }
            for (long i = lastBelow + 1L; i < count - shift; i++)
            {
                ᜃ().ᜀ(operands[i]);
            }
        }
        else
        {
            long split = lastBelow + (int)Math.Abs(shift) + 1L;
            for (long i = split; i < count; i++)
            {
                ᜃ().ᜀ(operands[i]);
            }
            for (long i = lastBelow + 1L; i < split; i++)
            {
                ᜃ().ᜀ(operands[i]);
            }
        }
    }

    public void DuplicateTopOperand()
    {
        double value = ᜃ().ᜄ();
        ᜃ().ᜀ(value);
        ᜃ().ᜀ(value);
    }

    /// <summary>
    /// Reads an index and then a value. The index is truncated toward zero, so 2.9 stores in slot 2
    /// and -0.5 in slot 0, and an index outside 0 to 31 drops the value.
    /// </summary>
    public void StoreColorArrayValue()
    {
        if (operandTally.ᜁ())
        {
            int index = (int)ᜃ().ᜄ();
            double value = ᜃ().ᜄ();
            if (index >= 0 && index < colorValues.Length)
            {
                colorValues[index] = value;
            }
        }
    }

    /// <summary>
    /// Passes back the slot's value, or 0 when the index is out of range. When operandTally.ᜁ() is
    /// false, nothing is read or passed back.
    /// </summary>
    public void LoadColorArrayValue()
    {
        if (operandTally.ᜁ())
        {
            int index = (int)ᜃ().ᜄ();
            if (index >= 0 && index < colorValues.Length)
            {
                ᜃ().ᜀ(colorValues[index]);
            }
            else
            {
                ᜃ().ᜀ(0d);
            }
        }
    }

    /// <summary>
    /// Passes back 1 only when both values are nonzero, and 0 otherwise; NaN counts as nonzero
    /// here.
    /// </summary>
    public void ApplyTernaryCheck()
    {
        if (!operandTally.ᜀ())
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 6));
            return;
        }
        double first = ᜃ().ᜄ();
        double second = ᜃ().ᜄ();
        if (second == 0d || first == 0d)
        {
            ᜃ().ᜀ(0d);
        }
        else
        {
            ᜃ().ᜀ(1d);
        }
    }

    /// <summary>
    /// Passes back 1 when either value is nonzero, and 0 only when both are zero.
    /// </summary>
    public void ApplyTernaryTest()
    {
        if (!operandTally.ᜀ())
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 8));
            return;
        }
        double first = ᜃ().ᜄ();
        double second = ᜃ().ᜄ();
        if (second != 0d || first != 0d)
        {
            ᜃ().ᜀ(1d);
        }
        else
        {
            ᜃ().ᜀ(0d);
        }
    }

    /// <summary>
    /// Passes back 1 for zero and 0 for any other value, NaN included.
    /// </summary>
    public void ApplyStrokeAngle()
    {
        if (!operandTally.ᜁ())
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 7));
            return;
        }
        double value = ᜃ().ᜄ();
        if (value == 0d)
        {
            ᜃ().ᜀ(1d);
        }
        else
        {
            ᜃ().ᜀ(0d);
        }
    }

    /// <summary>
    /// The comparison is exact, so 0.1 + 0.2 against 0.3 gives 0, and NaN never equals itself.
    /// </summary>
    public void ApplyEqualityTest()
    {
        if (!operandTally.ᜀ())
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 19));
            return;
        }
        double first = ᜃ().ᜄ();
        double second = ᜃ().ᜄ();
        if (second != first)
        {
            ᜃ().ᜀ(0d);
        }
        else
        {
            ᜃ().ᜀ(1d);
        }
    }

    /// <summary>
    /// Reads four values in the order limit, value, otherwise, chosen. chosen is passed back when
    /// value &lt;= limit, and otherwise in every other case, including when either compared value
    /// is NaN.
    /// </summary>
    public void ApplyCompareTest()
    {
        if (!operandTally.ᜀ(4))
        {
            ᜅ().ᜀ(PdfNamedAction.b("\x0\x8\x10", 7));
            return;
        }
        double limit = ᜃ().ᜄ();
        double value = ᜃ().ᜄ();
        double otherwise = ᜃ().ᜄ();
        double chosen = ᜃ().ᜄ();
        if (!(value <= limit))
        {
            ᜃ().ᜀ(otherwise);
        }
        else
        {
            ᜃ().ᜀ(chosen);
        }
    }

    /// <summary>
    /// Reads one index and adds the offset from pageBox.ᜀ().ᜀ(). The call returns without effect
    /// when the sum falls outside 0 to pageBox.ᜃ().ᜅ() - 1; with an offset of 10, an index of -3
    /// selects entry 7. A valid entry's start and length select a slice that is loaded into
    /// pathBuffer and handed to the inherited ᜀ.
    /// </summary>
    public void ApplyClipPathBlock()
    {
        if (!operandTally.ᜁ())
        {
            return;
        }
        int index = (int)ᜃ().ᜄ();
        index += pageBox.ᜀ().ᜀ();
        if (index < 0 || index >= pageBox.ᜃ().ᜅ())
        {
            return;
        }
        // The finally block makes sure pathBuffer gets its ᜁ() call after being loaded, whether or
        // not ᜀ(pathBuffer) completes.
        try
        {
            int start;
            int length;
            pageBox.ᜃ().ᜀ(index, out start, out length);
            pathBuffer.ᜀ(pageBox.ᜃ().ᜀ(), start, length);
            ᜀ(pathBuffer);
        }
        finally
        {
            pathBuffer.ᜁ();
        }
    }

    /// <summary>
    /// Takes the same steps as ApplyClipPathBlock, but the offset, the bound and the slice all come
    /// from resources.ᜍ() instead of pageBox.
    /// </summary>
    public void ApplyClipPathFromRecord()
    {
        if (!operandTally.ᜁ())
        {
            return;
        }
        int index = (int)ᜃ().ᜄ();
        index += resources.ᜍ().ᜅ().ᜀ();
        if (index < 0 || index >= resources.ᜍ().ᜈ().ᜅ())
        {
            return;
        }
        try
        {
            int start;
            int length;
            resources.ᜍ().ᜈ().ᜀ(index, out start, out length);
            pathBuffer.ᜀ(resources.ᜍ().ᜈ().ᜀ(), start, length);
            ᜀ(pathBuffer);
        }
        finally
        {
            pathBuffer.ᜁ();
        }
    }

    public void NoOperation()
    {
    }

    /// <summary>
    /// Drains every value into operands and returns how many there were, leaving ᜃ().ᜇ() at zero.
    /// The loop ends only if each ᜄ() call lowers ᜇ().
    /// </summary>
    private int CollectOperands()
    {
        int count = ᜃ().ᜇ();
        while (ᜃ().ᜇ() > 0)
        {
            // The index is evaluated before the right-hand read, so each value lands at slot ᜇ() -
            // 1 as it stood before that read. With three values, the first read fills slot 2 and
            // the last fills slot 0.
            operands[ᜃ().ᜇ() - 1] = ᜃ().ᜄ();
        }
        return count;
    }

    /// <summary>
    /// ContentFactory.ᜀ can return null, and then nothing is written. The glyph and single-line
    /// handlers call this before reading their own values.
    /// </summary>
    public void EmitBaseElement()
    {
        ContentElement element = ContentFactory.ᜀ((ContentContext)this);
        if (element != null)
        {
            writer.ᜀ(element);
        }
    }
}
