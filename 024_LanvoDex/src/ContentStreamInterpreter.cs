/*
 * Interprets a sequence of named operators over a shared stack of double values, turning them into
 * relative points, lines, curves and glyph placements that an AnnotationPainter queues.
 * ExecuteOperator looks each name up in a lazily built table and runs one handler. Path handlers
 * check the value count through the CountGuard, take their values, let PathBuilder3 turn the
 * relative deltas into points or curves, queue the result on the painter and finish with amwt().
 * Other handlers do arithmetic, logic and stack reordering in place, keep a 32-slot store and a
 * running pair count, or run a stored byte range through the shared buffer. ResetState must run
 * before any operator; the constructor calls it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

/// <summary>
/// The code treats the object returned by __n4a44dc15364204a80fe80e90() as the value stack: amws()
/// gives the count, amwx() takes the top value and amwu() pushes one, as the handlers below use
/// them.
/// </summary>
internal class ContentStreamInterpreter : ContentOperatorBase
{
    /// <summary>
    /// Receives every point, curve and offset the handlers produce. ResetState replaces it, so
    /// anything queued before a reset is dropped with the old instance.
    /// </summary>
    private AnnotationPainter painter;
    private TrueTypeFont font;
    private FontContext fontContext;
    /// <summary>
    /// Scratch copy of the whole stack, filled by CollectOperands with index 0 as the bottom value.
    /// Its 48 entries bound how many values a collecting handler can take at once.
    /// </summary>
    private double[] operands;
    /// <summary>
    /// Slots written by StoreTableValue and read by LoadTableValue; indexes outside 0..31 are
    /// ignored on store and read as 0 on load.
    /// </summary>
    private double[] storage;
    /// <summary>
    /// Created on the first SetRandomValue call and kept for the life of the instance. ResetState
    /// does not clear it.
    /// </summary>
    private Random random;
    /// <summary>
    /// Counts value pairs consumed by the four pair-counting handlers. It only grows between
    /// resets, so counts from separate operators add up.
    /// </summary>
    private int stemCount;
    /// <summary>
    /// Bound in ResetState to the stack object returned at that moment; every count check below
    /// goes through it before values are taken.
    /// </summary>
    private CountGuard countGuard;
    /// <summary>
    /// Shared by all instances and set up once in the static constructor; DrawGlyphs maps numeric
    /// codes through it to build lookup keys.
    /// </summary>
    private static EncodingMap encodingMap;
    private DocumentModel document;
    /// <summary>
    /// Shared by both DrawFontGlyphs variants; each call appends a byte range before running it and
    /// pops it in a finally block.
    /// </summary>
    private SegmentedByteBuffer buffer = new SegmentedByteBuffer();

    public ContentStreamInterpreter(IContentHost host, TrueTypeFont font, FontContext fontContext, DocumentModel document) : base(host)
    {
        // All three fields are assigned before ResetState runs because ResetState builds the
        // painter from document.
        this.font = font;
        this.fontContext = fontContext;
        this.document = document;
        ResetState();
    }

    /// <summary>
    /// Returns the interpreter to a starting state: it passes the origin point to the adiu call,
    /// replaces the painter and both arrays, zeroes the pair count and rebinds the guard. Calling
    /// it between runs discards everything they queued or stored.
    /// </summary>
    public void ResetState()
    {
        __n19581e27de7ced00ff1ce50b().rfl().adiu(new PointD(0d, 0d));
        painter = new AnnotationPainter(document);
        operands = new double[48];
        storage = new double[32];
        stemCount = 0;
        // Created after the other fields so the guard wraps the stack object current at reset
        // time; a later stack object would not be seen by it.
        countGuard = new CountGuard(__n4a44dc15364204a80fe80e90());
    }

    static ContentStreamInterpreter()
    {
        encodingMap = new EncodingMap();
        // Runs once per process before any instance uses encodingMap.
        encodingMap.akrg();
    }

    public DocumentModel CurrentState()
    {
        return document;
    }

    /// <summary>
    /// Dispatches one operator. A null name or one missing from the table returns without touching
    /// the stack, so unknown operators are skipped rather than rejected.
    /// </summary>
    public override void ExecuteOperator(string name)
    {
        int index;
        if (name == null)
        {
            return;
        }
        // The table is built only on the first call and cached in the shared KeywordTables field;
        // later calls go straight to the lookup.
        if (KeywordTables.LookupTable038 == null)
        {
            // Each key maps to the case number of the switch below, 0 through 47, so adding an
            // operator needs both a table entry and a matching case.
            Dictionary<string, int> table = new Dictionary<string, int>(48);
            table.Add(PdfNamedAction.b("", 12), 0);
            table.Add(PdfNamedAction.b("", 12), 1);
            table.Add(PdfNamedAction.b("", 12), 2);
            table.Add(PdfNamedAction.b("", 12), 3);
            table.Add(PdfNamedAction.b("", 12), 4);
            table.Add(PdfNamedAction.b("", 12), 5);
            table.Add(PdfNamedAction.b("", 12), 6);
            table.Add(PdfNamedAction.b("", 12), 7);
            table.Add(PdfNamedAction.b("", 12), 8);
            table.Add(PdfNamedAction.b("", 12), 9);
            table.Add(PdfNamedAction.b("", 12), 10);
            table.Add(PdfNamedAction.b("", 12), 11);
            table.Add(PdfNamedAction.b("", 12), 12);
            table.Add(PdfNamedAction.b("", 12), 13);
            table.Add(PdfNamedAction.b("", 12), 14);
            table.Add(PdfNamedAction.b("", 12), 15);
            table.Add(PdfNamedAction.b("", 12), 16);
            table.Add(PdfNamedAction.b("", 12), 17);
            table.Add(PdfNamedAction.b("", 12), 18);
            table.Add(PdfNamedAction.b("", 12), 19);
            table.Add(PdfNamedAction.b("", 12), 20);
            table.Add(PdfNamedAction.b("", 12), 21);
            table.Add(PdfNamedAction.b("", 12), 22);
            table.Add(PdfNamedAction.b("", 12), 23);
            table.Add(PdfNamedAction.b("", 12), 24);
            table.Add(PdfNamedAction.b("", 12), 25);
            table.Add(PdfNamedAction.b("", 12), 26);
            table.Add(PdfNamedAction.b("", 12), 27);
            table.Add(PdfNamedAction.b("", 12), 28);
            table.Add(PdfNamedAction.b("", 12), 29);
            table.Add(PdfNamedAction.b("", 12), 30);
            table.Add(PdfNamedAction.b("", 12), 31);
            table.Add(PdfNamedAction.b("", 12), 32);
            table.Add(PdfNamedAction.b("", 12), 33);
            table.Add(PdfNamedAction.b("", 12), 34);
            table.Add(PdfNamedAction.b("", 12), 35);
            table.Add(PdfNamedAction.b("", 12), 36);
            table.Add(PdfNamedAction.b("", 12), 37);
            table.Add(PdfNamedAction.b("", 12), 38);
            table.Add(PdfNamedAction.b("", 12), 39);
            table.Add(PdfNamedAction.b("", 12), 40);
            table.Add(PdfNamedAction.b("", 12), 41);
            table.Add(PdfNamedAction.b("", 12), 42);
            table.Add(PdfNamedAction.b("", 12), 43);
            table.Add(PdfNamedAction.b("", 12), 44);
            table.Add(PdfNamedAction.b("", 12), 45);
            table.Add(PdfNamedAction.b("", 12), 46);
            table.Add(PdfNamedAction.b("", 12), 47);
            KeywordTables.LookupTable038 = table;
        }
        // TryGetValue keeps a missing name from throwing; such a name ends the call here.
        if (!KeywordTables.LookupTable038.TryGetValue(name, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                MoveToNextLine();
                break;
            case 1:
                AppendLineSegment();
                break;
            case 2:
                MoveVertical();
                break;
            case 3:
                ResetAdvance();
                break;
            case 4:
                FillWithNonZeroRule();
                break;
            case 5:
                FillWithEvenOddRule();
                break;
            case 6:
                CurveToOperator();
                break;
            case 7:
                DrawFontGlyphs();
                break;
            case 8:
                ResetOperatorFlag();
                break;
            case 9:
                ProcessTextOperand();
                break;
            case 10:
                IncrementLineCounter();
                break;
            case 11:
                AppendCurveToPoint();
                break;
            case 12:
                AppendTextPosition();
                break;
            case 13:
                MoveTextLine();
                break;
            case 14:
                MoveTextOffset();
                break;
            case 15:
                AppendRectPath();
                break;
            case 16:
                ClosePathWithCap();
                break;
            case 17:
                ApplyLineWidth();
                break;
            case 18:
                AppendVerticalCurve();
                break;
            case 19:
                AppendQuadCurves();
                break;
            case 20:
                DrawFontGlyphsAlt();
                break;
            case 21:
                AppendRelativeCurve();
                break;
            case 22:
                AppendClosedCurve();
                break;
            case 23:
                SetOneOrZero();
                break;
            case 24:
                SetZeroOrOne();
                break;
            case 25:
                SetFlagOperand();
                break;
            case 26:
                SetScaledValue();
                break;
            case 27:
                SetAngledValue();
                break;
            case 28:
                SetNegatedValue();
                break;
            case 29:
                SetInvertedValue();
                break;
            case 30:
                SetSquaredValue();
                break;
            case 31:
                SetEqualityFlag();
                break;
            case 32:
                ReadOperandValue();
                break;
            case 33:
                StoreTableValue();
                break;
            case 34:
                LoadTableValue();
                break;
            case 35:
                SetRangeCheck();
                break;
            case 36:
                SetRandomValue();
                break;
            case 37:
                SetRatioValue();
                break;
            case 38:
                SetReciprocalValue();
                break;
            case 39:
                DuplicateOperand();
                break;
            case 40:
                SwapOperands();
                break;
            case 41:
                ApplyStoredOperands();
                break;
            case 42:
                ReadIndexedValues();
                break;
            case 43:
                AppendHalfMatrix();
                break;
            case 44:
                AppendFullMatrix();
                break;
            case 45:
                AppendMatrixTwo();
                break;
            case 46:
                AppendQuadraticPath();
                break;
            case 47:
                ClearClipping();
                break;
        }
    }

    /// <summary>
    /// Queues the last point as an offset, then, with four or more values, places a composed glyph
    /// through DrawGlyphs. A single remaining value is taken as a width, and the painter is
    /// finished in all cases.
    /// </summary>
    public void ProcessTextOperand()
    {
        AddElement();
        // The count is tested again after DrawGlyphs so a fifth value left below its four is
        // handled as a width.
        if (__n4a44dc15364204a80fe80e90().amws() >= 4)
        {
            DrawGlyphs();
        }
        if (__n4a44dc15364204a80fe80e90().amws() == 1)
        {
            ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
        }
        painter.Finish();
    }

    /// <summary>
    /// Places an accent glyph over a base glyph. From top to bottom the stack holds the accent
    /// code, the base code, the y offset and the x offset; all four are taken even if nothing is
    /// drawn.
    /// </summary>
    public void DrawGlyphs()
    {
        int accentCode = (int)__n4a44dc15364204a80fe80e90().amwx();
        int baseCode = (int)__n4a44dc15364204a80fe80e90().amwx();
        double offsetY = __n4a44dc15364204a80fe80e90().amwx();
        double offsetX = __n4a44dc15364204a80fe80e90().amwx();
        // Acts as a re-entry guard: if either code is already being drawn, this call returns
        // rather than resolving it again, which stops a glyph that refers to itself from recursing
        // without end.
        if (font.Listeners().Contains(accentCode) || font.Listeners().Contains(baseCode))
        {
            return;
        }
        font.Listeners().Add(accentCode);
        font.Listeners().Add(baseCode);
        // The finally block removes both codes even if a lookup or queueing call throws, so later
        // calls are not blocked by a stale entry.
        try
        {
            ComparableElement accentKey = new CharWrapper(encodingMap.akrg((ushort)accentCode));
            DocumentModel accent = font.__n6b51d431df5d7f141cbececc(accentKey);
            ComparableElement baseKey = new CharWrapper(encodingMap.akrg((ushort)baseCode));
            DocumentModel baseGlyph = font.__n6b51d431df5d7f141cbececc(baseKey);
            // The accent is placed at 0,0 unless the base glyph exists, in which case its position
            // is the current state's ujn/ujo values plus the given offsets; for example ujn 100
            // and offsetX 20 give x 120.
            double x = 0d;
            double y = 0d;
            if (baseGlyph != null)
            {
                x = CurrentState().ujn() + offsetX;
                y = CurrentState().ujo() + offsetY;
            }
            // The accent is queued before the base glyph, and only the accent is translated; the
            // base glyph's elements are queued as they are.
            if (accent != null)
            {
                painter.QueueAllTranslated(accent.ujk(), x, y);
            }
            if (baseGlyph != null)
            {
                painter.QueueAll(baseGlyph.ujk());
            }
        }
        finally
        {
            font.Listeners().Remove(accentCode);
            font.Listeners().Remove(baseCode);
        }
    }

    /// <summary>
    /// Takes dy from the top and dx below it, then queues a relative offset point. With fewer than
    /// two values it makes the __n5feceb66ffc86f38d952786c call instead; in both branches the call
    /// ends with amwt().
    /// </summary>
    public void MoveTextLine()
    {
        AddElement();
        if (!countGuard.HasAtLeastTwo())
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 15));
        }
        else
        {
            double dy = __n4a44dc15364204a80fe80e90().amwx();
            double dx = __n4a44dc15364204a80fe80e90().amwx();
            // The width check runs after dx and dy are taken, so for the stack w, dx, dy the
            // bottom value w becomes the width.
            if (__n4a44dc15364204a80fe80e90().amws() == 1)
            {
                ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
            }
            OffsetPoint point = PathBuilder3.AddOffsetPoint(this, dx, dy);
            painter.QueueSize(point);
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Same flow as MoveTextLine with only a horizontal delta; the y delta is fixed at 0.
    /// </summary>
    public void MoveTextOffset()
    {
        AddElement();
        if (!countGuard.HasItems())
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 18));
        }
        else
        {
            double dx = __n4a44dc15364204a80fe80e90().amwx();
            if (__n4a44dc15364204a80fe80e90().amws() == 1)
            {
                ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
            }
            OffsetPoint point = PathBuilder3.AddOffsetPoint(this, dx, 0d);
            painter.QueueSize(point);
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Shifts the painter horizontally by the font context's asyw value plus the given width; for
    /// asyw 500 and width 30 the offset is 530, 0.
    /// </summary>
    private void ApplyWidth(double width)
    {
        double offset = fontContext.amyv().asyw + width;
        painter.SetOffset(offset, 0d);
    }

    /// <summary>
    /// Same flow as MoveTextLine with only a vertical delta; the x delta is fixed at 0.
    /// </summary>
    public void MoveVertical()
    {
        AddElement();
        if (!countGuard.HasItems())
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 3));
        }
        else
        {
            double dy = __n4a44dc15364204a80fe80e90().amwx();
            if (__n4a44dc15364204a80fe80e90().amws() == 1)
            {
                ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
            }
            OffsetPoint point = PathBuilder3.AddOffsetPoint(this, 0d, dy);
            painter.QueueSize(point);
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    public void ResetAdvance()
    {
        AppendSegments(0);
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Turns the values, read from the bottom in dx, dy pairs, into relative points and keeps the
    /// top trailing values for a later handler. They are pushed back deepest first, so their order
    /// is unchanged.
    /// </summary>
    public void AppendSegments(int trailing)
    {
        int count = CollectOperands();
        int index = 0;
        // With trailing 6 and ten values, pairs 0-1 and 2-3 become points and values 4 to 9 go
        // back on the stack for AppendCurves.
        while (index < count - trailing)
        {
            double dx = operands[index++];
            double dy = operands[index++];
            Extent2D point = PathBuilder3.AddRelativePoint(this, dx, dy);
            painter.QueuePoint(point);
        }
        // Each kept value is pushed from operands[count - rest], so rest running from trailing
        // down to 1 restores the deepest kept value first.
        for (int rest = trailing; rest > 0; rest--)
        {
            if (count - rest >= 0)
            {
                __n4a44dc15364204a80fe80e90().amwu(operands[count - rest]);
            }
        }
    }

    /// <summary>
    /// Queues alternating relative lines that start horizontal.
    /// </summary>
    public void FillWithNonZeroRule()
    {
        AppendAlternatingLines(true);
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Queues alternating relative lines that start vertical.
    /// </summary>
    public void FillWithEvenOddRule()
    {
        AppendAlternatingLines(false);
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Each value becomes one line and the direction flips after each; starting horizontal, the
    /// values 10, 20, 30 give the deltas 10,0 then 0,20 then 30,0.
    /// </summary>
    private void AppendAlternatingLines(bool horizontal)
    {
        int count = CollectOperands();
        int index = 0;
        while (index < count)
        {
            double value = operands[index++];
            Extent2D point;
            if (horizontal)
            {
                point = PathBuilder3.AddRelativePoint(this, value, 0d);
            }
            else
            {
                point = PathBuilder3.AddRelativePoint(this, 0d, value);
            }
            painter.QueuePoint(point);
            horizontal = !horizontal;
        }
    }

    public void CurveToOperator()
    {
        AppendCurves(0);
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Reads the values in groups of six from the bottom as three relative points, the two controls
    /// and the end, and queues one curve per group. The top trailing values are kept on the stack
    /// in their order, as in AppendSegments.
    /// </summary>
    public void AppendCurves(int trailing)
    {
        int count = CollectOperands();
        int index = 0;
        while (index < count - trailing)
        {
            double dx1 = operands[index++];
            double dy1 = operands[index++];
            double dx2 = operands[index++];
            double dy2 = operands[index++];
            double dx3 = operands[index++];
            double dy3 = operands[index++];
            CurveSegment curve = PathBuilder3.AddRelativeCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            painter.QueueRectangle(curve);
        }
        for (int rest = trailing; rest > 0; rest--)
        {
            if (count - rest >= 0)
            {
                __n4a44dc15364204a80fe80e90().amwu(operands[count - rest]);
            }
        }
    }

    /// <summary>
    /// Builds curves that start and end horizontally: each group of four gives dx1, dx2, dy2, dx3,
    /// and dy3 stays 0.
    /// </summary>
    public void AppendQuadCurves()
    {
        int count = CollectOperands();
        int index = 0;
        while (index < count)
        {
            double dy1 = 0d;
            double dy3 = 0d;
            // A count that is not a multiple of four carries one extra leading value, taken as dy1
            // of the first curve only; with five values v0 to v4, dy1 is v0 and the curve uses v1
            // to v4.
            if (index == 0 && count % 4 > 0)
            {
                dy1 = operands[index++];
            }
            double dx1 = operands[index++];
            double dx2 = operands[index++];
            double dy2 = operands[index++];
            double dx3 = operands[index++];
            CurveSegment curve = PathBuilder3.AddRelativeCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            painter.QueueRectangle(curve);
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Queues a chain of curves whose start direction alternates, beginning horizontal.
    /// </summary>
    public void AppendClosedCurve()
    {
        AppendCurveSegments(true);
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Builds curves from groups of four values. The group position selects whether a curve starts
    /// vertical or horizontal, and the direction at its end is the other one.
    /// </summary>
    public void AppendCurveSegments(bool horizontalFirst)
    {
        // When exactly six values are present, the bottom one is discarded before the values are
        // collected.
        if (__n4a44dc15364204a80fe80e90().amws() == 6)
        {
            double[] values = new double[5];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = __n4a44dc15364204a80fe80e90().amwx();
            }
            __n4a44dc15364204a80fe80e90().amwx();
            for (int i = 0; i < values.Length; i++)
            {
                __n4a44dc15364204a80fe80e90().amwu(values[i]);
            }
        }
        int count = CollectOperands();
        int index = 0;
        while (index < count)
        {
            bool vertical;
            if (horizontalFirst)
            {
                // index / 4 % 2 is 0 for the first group, 1 for the second and so on, so the
                // direction flips from group to group; horizontalFirst decides which parity is
                // vertical.
                vertical = index / 4 % 2 != 0;
            }
            else
            {
                vertical = index / 4 % 2 == 0;
            }
            double dx1, dy1, dx2, dy2, dx3, dy3;
            if (vertical)
            {
                dx1 = 0d;
                dy3 = 0d;
                dy1 = operands[index++];
                dx2 = operands[index++];
                dy2 = operands[index++];
                dx3 = operands[index++];
                // A single value left over after the last group of four is taken as the end delta
                // along the other axis; with five values starting horizontal, v0, v1, v2, v3 fill
                // dx1, dx2, dy2, dy3 and v4 becomes dx3.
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
            CurveSegment curve = PathBuilder3.AddRelativeCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            painter.QueueRectangle(curve);
        }
    }

    /// <summary>
    /// Splits the stack into curves followed by one final line: with eight values, 0 to 5 form a
    /// curve and 6 and 7 are put back and become a line.
    /// </summary>
    public void ClosePathWithCap()
    {
        AppendCurves(2);
        AppendSegments(0);
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Splits the stack into lines followed by one final curve: all but the top six values become
    /// lines, and those six become the curve.
    /// </summary>
    public void ApplyLineWidth()
    {
        AppendSegments(6);
        AppendCurves(0);
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Same chain of curves as AppendClosedCurve but beginning vertical.
    /// </summary>
    public void AppendRelativeCurve()
    {
        AppendCurveSegments(false);
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Mirror of AppendQuadCurves for curves that start and end vertically: each group gives dy1,
    /// dx2, dy2, dy3, and a leading extra value becomes dx1 of the first curve.
    /// </summary>
    public void AppendVerticalCurve()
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
            CurveSegment curve = PathBuilder3.AddRelativeCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            painter.QueueRectangle(curve);
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Needs 13 values. The top one is discarded, and the other twelve, read upward from dx1,
    /// describe two consecutive curves with every delta given.
    /// </summary>
    public void AppendFullMatrix()
    {
        if (countGuard.HasAtLeast(13))
        {
            __n4a44dc15364204a80fe80e90().amwx();
            double dy6 = __n4a44dc15364204a80fe80e90().amwx();
            double dx6 = __n4a44dc15364204a80fe80e90().amwx();
            double dy5 = __n4a44dc15364204a80fe80e90().amwx();
            double dx5 = __n4a44dc15364204a80fe80e90().amwx();
            double dy4 = __n4a44dc15364204a80fe80e90().amwx();
            double dx4 = __n4a44dc15364204a80fe80e90().amwx();
            double dy3 = __n4a44dc15364204a80fe80e90().amwx();
            double dx3 = __n4a44dc15364204a80fe80e90().amwx();
            double dy2 = __n4a44dc15364204a80fe80e90().amwx();
            double dx2 = __n4a44dc15364204a80fe80e90().amwx();
            double dy1 = __n4a44dc15364204a80fe80e90().amwx();
            // dx1 is taken last, so it is the deepest of the twelve values, which keeps the stack
            // order equal to the curve order.
            double dx1 = __n4a44dc15364204a80fe80e90().amwx();
            CurveSegment curve = PathBuilder3.AddRelativeCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            painter.QueueRectangle(curve);
            curve = PathBuilder3.AddRelativeCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
            painter.QueueRectangle(curve);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 4));
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Needs seven values, from the bottom dx1, dx2, dy2, dx3, dx4, dx5, dx6. Only dy2 moves
    /// vertically; all other y deltas are 0.
    /// </summary>
    public void AppendHalfMatrix()
    {
        if (countGuard.HasAtLeast(7))
        {
            double dy6 = 0d;
            double dx6 = __n4a44dc15364204a80fe80e90().amwx();
            double dy5 = 0d;
            double dx5 = __n4a44dc15364204a80fe80e90().amwx();
            double dy4 = 0d;
            double dx4 = __n4a44dc15364204a80fe80e90().amwx();
            double dy3 = 0d;
            double dx3 = __n4a44dc15364204a80fe80e90().amwx();
            double dy2 = __n4a44dc15364204a80fe80e90().amwx();
            double dx2 = __n4a44dc15364204a80fe80e90().amwx();
            double dy1 = 0d;
            double dx1 = __n4a44dc15364204a80fe80e90().amwx();
            CurveSegment curve = PathBuilder3.AddRelativeCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            painter.QueueRectangle(curve);
            curve = PathBuilder3.AddRelativeCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
            painter.QueueRectangle(curve);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 3));
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Needs nine values, from the bottom dx1, dy1, dx2, dy2, dx3, dx4, dx5, dy5, dx6. The first
    /// curve ends and the second starts with no vertical change.
    /// </summary>
    public void AppendMatrixTwo()
    {
        if (countGuard.HasAtLeast(9))
        {
            double dy6 = 0d;
            double dx6 = __n4a44dc15364204a80fe80e90().amwx();
            double dy5 = __n4a44dc15364204a80fe80e90().amwx();
            double dx5 = __n4a44dc15364204a80fe80e90().amwx();
            double dy4 = 0d;
            double dx4 = __n4a44dc15364204a80fe80e90().amwx();
            double dy3 = 0d;
            double dx3 = __n4a44dc15364204a80fe80e90().amwx();
            double dy2 = __n4a44dc15364204a80fe80e90().amwx();
            double dx2 = __n4a44dc15364204a80fe80e90().amwx();
            double dy1 = __n4a44dc15364204a80fe80e90().amwx();
            double dx1 = __n4a44dc15364204a80fe80e90().amwx();
            CurveSegment curve = PathBuilder3.AddRelativeCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            painter.QueueRectangle(curve);
            curve = PathBuilder3.AddRelativeCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
            painter.QueueRectangle(curve);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 4));
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Takes the top value first, then needs ten more for the first five points of two curves; the
    /// last value becomes the final delta along the axis with the larger total movement.
    /// </summary>
    public void AppendQuadraticPath()
    {
        double last = __n4a44dc15364204a80fe80e90().amwx();
        // The check counts only the values left after the top one was already taken, so eleven
        // values in all are needed.
        if (!countGuard.HasAtLeast(10))
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 18));
        }
        else
        {
            double dy6 = 0d;
            double dx6 = 0d;
            double dy5 = __n4a44dc15364204a80fe80e90().amwx();
            double dx5 = __n4a44dc15364204a80fe80e90().amwx();
            double dy4 = __n4a44dc15364204a80fe80e90().amwx();
            double dx4 = __n4a44dc15364204a80fe80e90().amwx();
            double dy3 = __n4a44dc15364204a80fe80e90().amwx();
            double dx3 = __n4a44dc15364204a80fe80e90().amwx();
            double dy2 = __n4a44dc15364204a80fe80e90().amwx();
            double dx2 = __n4a44dc15364204a80fe80e90().amwx();
            double dy1 = __n4a44dc15364204a80fe80e90().amwx();
            double dx1 = __n4a44dc15364204a80fe80e90().amwx();
            double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            // For deltas totalling 50 in x and 10 in y, the last value becomes dx6 and dy6 stays
            // 0; on a tie it goes to dy6.
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                dx6 = last;
            }
            else
            {
                dy6 = last;
            }
            CurveSegment curve = PathBuilder3.AddRelativeCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            painter.QueueRectangle(curve);
            curve = PathBuilder3.AddRelativeCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
            painter.QueueRectangle(curve);
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Discards values in pairs from the top until fewer than two remain; a single leftover value,
    /// the bottom one when the count is odd, is applied as a width.
    /// </summary>
    public void MoveToNextLine()
    {
        if (countGuard.HasAtLeastTwo())
        {
            __n4a44dc15364204a80fe80e90().amwx();
            __n4a44dc15364204a80fe80e90().amwx();
            while (__n4a44dc15364204a80fe80e90().amws() >= 2)
            {
                __n4a44dc15364204a80fe80e90().amwx();
                __n4a44dc15364204a80fe80e90().amwx();
            }
        }
        if (__n4a44dc15364204a80fe80e90().amws() == 1)
        {
            ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Same flow as MoveToNextLine: pairs are discarded and an odd bottom value becomes a width.
    /// </summary>
    public void AppendLineSegment()
    {
        if (countGuard.HasAtLeastTwo())
        {
            __n4a44dc15364204a80fe80e90().amwx();
            __n4a44dc15364204a80fe80e90().amwx();
            while (__n4a44dc15364204a80fe80e90().amws() >= 2)
            {
                __n4a44dc15364204a80fe80e90().amwx();
                __n4a44dc15364204a80fe80e90().amwx();
            }
        }
        if (__n4a44dc15364204a80fe80e90().amws() == 1)
        {
            ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Like MoveToNextLine, but each discarded pair adds one to stemCount; five values add two and
    /// leave the bottom one as a width.
    /// </summary>
    public void IncrementLineCounter()
    {
        if (countGuard.HasAtLeastTwo())
        {
            __n4a44dc15364204a80fe80e90().amwx();
            __n4a44dc15364204a80fe80e90().amwx();
            stemCount++;
            while (__n4a44dc15364204a80fe80e90().amws() >= 2)
            {
                __n4a44dc15364204a80fe80e90().amwx();
                __n4a44dc15364204a80fe80e90().amwx();
                stemCount++;
            }
        }
        if (__n4a44dc15364204a80fe80e90().amws() == 1)
        {
            ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Same pair counting as IncrementLineCounter, with the same width rule for an odd value.
    /// </summary>
    public void AppendRectPath()
    {
        if (countGuard.HasAtLeastTwo())
        {
            __n4a44dc15364204a80fe80e90().amwx();
            __n4a44dc15364204a80fe80e90().amwx();
            stemCount++;
            while (__n4a44dc15364204a80fe80e90().amws() >= 2)
            {
                __n4a44dc15364204a80fe80e90().amwx();
                __n4a44dc15364204a80fe80e90().amwx();
                stemCount++;
            }
        }
        if (__n4a44dc15364204a80fe80e90().amws() == 1)
        {
            ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
        }
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Counts remaining pairs into stemCount, applies a single leftover value as a width, then
    /// pushes (stemCount + 7) &gt;&gt; 3, the total rounded up to whole groups of eight: 9 gives 2
    /// and 8 gives 1.
    /// </summary>
    public void AppendCurveToPoint()
    {
        while (__n4a44dc15364204a80fe80e90().amws() > 1)
        {
            __n4a44dc15364204a80fe80e90().amwx();
            __n4a44dc15364204a80fe80e90().amwx();
            stemCount++;
        }
        if (__n4a44dc15364204a80fe80e90().amws() == 1)
        {
            ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
        }
        __n4a44dc15364204a80fe80e90().amwt();
        // This push comes after amwt(), so it is what a following handler finds on the stack.
        __n4a44dc15364204a80fe80e90().amwu((stemCount + 7) >> 3);
    }

    /// <summary>
    /// Same counting and push as AppendCurveToPoint; the result depends on every pair counted since
    /// the last reset.
    /// </summary>
    public void AppendTextPosition()
    {
        while (__n4a44dc15364204a80fe80e90().amws() > 1)
        {
            __n4a44dc15364204a80fe80e90().amwx();
            __n4a44dc15364204a80fe80e90().amwx();
            stemCount++;
        }
        if (__n4a44dc15364204a80fe80e90().amws() == 1)
        {
            ApplyWidth(__n4a44dc15364204a80fe80e90().amwx());
        }
        __n4a44dc15364204a80fe80e90().amwt();
        __n4a44dc15364204a80fe80e90().amwu((stemCount + 7) >> 3);
    }

    public void ClearClipping()
    {
        __n4a44dc15364204a80fe80e90().amwt();
    }

    /// <summary>
    /// Replaces the top value with CurveMath.asyi of it. With no value it makes the
    /// __n5feceb66ffc86f38d952786c call and pushes nothing.
    /// </summary>
    public void SetScaledValue()
    {
        if (countGuard.HasItems())
        {
            double value = __n4a44dc15364204a80fe80e90().amwx();
            __n4a44dc15364204a80fe80e90().amwu(CurveMath.asyi(value));
            return;
        }
        __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 1));
    }

    /// <summary>
    /// Takes the top as the second argument and the one below as the first, then pushes one result
    /// for CurveMath.asyh; the two-argument handlers below all keep this order.
    /// </summary>
    public void SetAngledValue()
    {
        if (countGuard.HasAtLeastTwo())
        {
            double second = __n4a44dc15364204a80fe80e90().amwx();
            double first = __n4a44dc15364204a80fe80e90().amwx();
            double result = CurveMath.asyh(first, second);
            __n4a44dc15364204a80fe80e90().amwu(result);
            return;
        }
        __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 10));
    }

    public void SetNegatedValue()
    {
        if (countGuard.HasAtLeastTwo())
        {
            double second = __n4a44dc15364204a80fe80e90().amwx();
            double first = __n4a44dc15364204a80fe80e90().amwx();
            double result = CurveMath.asyi(first, second);
            __n4a44dc15364204a80fe80e90().amwu(result);
            return;
        }
        __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 5));
    }

    public void SetInvertedValue()
    {
        if (countGuard.HasAtLeastTwo())
        {
            double second = __n4a44dc15364204a80fe80e90().amwx();
            double first = __n4a44dc15364204a80fe80e90().amwx();
            double result = CurveMath.asyj(first, second);
            __n4a44dc15364204a80fe80e90().amwu(result);
            return;
        }
        __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 17));
    }

    public void SetSquaredValue()
    {
        if (countGuard.HasItems())
        {
            double value = __n4a44dc15364204a80fe80e90().amwx();
            double result = CurveMath.asyj(value);
            __n4a44dc15364204a80fe80e90().amwu(result);
            return;
        }
        __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// Pushes a random value greater than 0 and below 1; NextDouble can return 0, so the loop draws
    /// again until the value is nonzero.
    /// </summary>
    public void SetRandomValue()
    {
        if (random == null)
        {
            random = new Random();
        }
        double value = 0d;
        while (value == 0d)
        {
            value = random.NextDouble();
        }
        __n4a44dc15364204a80fe80e90().amwu(value);
    }

    public void SetRatioValue()
    {
        if (countGuard.HasAtLeastTwo())
        {
            double second = __n4a44dc15364204a80fe80e90().amwx();
            double first = __n4a44dc15364204a80fe80e90().amwx();
            double result = CurveMath.asyk(first, second);
            __n4a44dc15364204a80fe80e90().amwu(result);
            return;
        }
        __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 18));
    }

    /// <summary>
    /// Replaces the top value with CurveMath.asyk of it, the one-argument overload.
    /// </summary>
    public void SetReciprocalValue()
    {
        if (countGuard.HasItems())
        {
            double value = __n4a44dc15364204a80fe80e90().amwx();
            double result = CurveMath.asyk(value);
            __n4a44dc15364204a80fe80e90().amwu(result);
            return;
        }
        __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Drops the top value without using it.
    /// </summary>
    public void ReadOperandValue()
    {
        __n4a44dc15364204a80fe80e90().amwx();
    }

    /// <summary>
    /// Exchanges the top two values: the old top is pushed first, so it ends up second from the
    /// top.
    /// </summary>
    public void SwapOperands()
    {
        double top = __n4a44dc15364204a80fe80e90().amwx();
        double below = __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwu(top);
        __n4a44dc15364204a80fe80e90().amwu(below);
    }

    /// <summary>
    /// Takes a position counted from the top, with 0 as the new top, and pushes a copy of the value
    /// there above the others. For a, b, c and position 0 the stack becomes a, b, c, c; position 2
    /// copies a.
    /// </summary>
    public void ApplyStoredOperands()
    {
        long position = (long)__n4a44dc15364204a80fe80e90().amwx();
        // The range is checked against the values left after the position was taken; an
        // out-of-range or negative position pushes 0 and leaves the rest alone.
        if (position < 0L || position >= __n4a44dc15364204a80fe80e90().amws())
        {
            __n4a44dc15364204a80fe80e90().amwu(0d);
            return;
        }
        int count = CollectOperands();
        // operands[0] is the bottom value after CollectOperands, so count - 1 - position counts
        // down from the top.
        double value = operands[count - 1 - position];
        for (int i = 0; i < count; i++)
        {
            __n4a44dc15364204a80fe80e90().amwu(operands[i]);
        }
        __n4a44dc15364204a80fe80e90().amwu(value);
    }

    /// <summary>
    /// Takes a shift and then a count from the top, returns at once when the count is zero or
    /// negative, and otherwise drains the rest and pushes parts of it back in an order chosen by
    /// the sign of the shift.
    /// </summary>
    public void ReadIndexedValues()
    {
        long shift = (long)__n4a44dc15364204a80fe80e90().amwx();
        long count = (long)__n4a44dc15364204a80fe80e90().amwx();
        if (count <= 0L)
        {
            return;
        }
        int total = CollectOperands();
        long start = total - 1 - count;
        for (long i = 0L; i < start; i++)
        {
            __n4a44dc15364204a80fe80e90().amwu(operands[i]);
        }
        if (shift >= 0L)
        {
            for (long i = total - 1 - shift; i < total; i++)
            {
                __n4a44dc15364204a80fe80e90().amwu(operands[i]);
            }
            for (long i = start + 1L; i < total - 1 - shift; i++)
            {
                __n4a44dc15364204a80fe80e90().amwu(operands[i]);
            }
        }
        else
        {
            for (long i = start + Math.Abs(shift) + 1L; i < total; i++)
            {
                __n4a44dc15364204a80fe80e90().amwu(operands[i]);
            }
            for (long i = start + 1L; i < start + Math.Abs(shift) + 1L; i++)
            {
                __n4a44dc15364204a80fe80e90().amwu(operands[i]);
            }
        }
    }

    /// <summary>
    /// Pushes the top value back twice, so it appears two times where it was once.
    /// </summary>
    public void DuplicateOperand()
    {
        double value = __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwu(value);
        __n4a44dc15364204a80fe80e90().amwu(value);
    }

    /// <summary>
    /// Takes the slot index from the top and the value below it; an out-of-range slot drops the
    /// value after both are taken.
    /// </summary>
    public void StoreTableValue()
    {
        if (countGuard.HasItems())
        {
            int slot = (int)__n4a44dc15364204a80fe80e90().amwx();
            double value = __n4a44dc15364204a80fe80e90().amwx();
            if (slot >= 0 && slot < storage.Length)
            {
                storage[slot] = value;
            }
        }
    }

    /// <summary>
    /// Replaces the top index with the stored value, or with 0 when the index is outside the 32
    /// slots.
    /// </summary>
    public void LoadTableValue()
    {
        if (countGuard.HasItems())
        {
            int slot = (int)__n4a44dc15364204a80fe80e90().amwx();
            if (slot >= 0 && slot < storage.Length)
            {
                __n4a44dc15364204a80fe80e90().amwu(storage[slot]);
            }
            else
            {
                __n4a44dc15364204a80fe80e90().amwu(0d);
            }
        }
    }

    /// <summary>
    /// Pushes 1 only when both of the top two values are nonzero, else 0.
    /// </summary>
    public void SetOneOrZero()
    {
        if (!countGuard.HasAtLeastTwo())
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 5));
            return;
        }
        double second = __n4a44dc15364204a80fe80e90().amwx();
        double first = __n4a44dc15364204a80fe80e90().amwx();
        if (first == 0d || second == 0d)
        {
            __n4a44dc15364204a80fe80e90().amwu(0d);
            return;
        }
        __n4a44dc15364204a80fe80e90().amwu(1d);
    }

    /// <summary>
    /// Pushes 1 when either of the top two values is nonzero, 0 only when both are zero.
    /// </summary>
    public void SetZeroOrOne()
    {
        if (!countGuard.HasAtLeastTwo())
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 10));
            return;
        }
        double second = __n4a44dc15364204a80fe80e90().amwx();
        double first = __n4a44dc15364204a80fe80e90().amwx();
        if (first != 0d || second != 0d)
        {
            __n4a44dc15364204a80fe80e90().amwu(1d);
            return;
        }
        __n4a44dc15364204a80fe80e90().amwu(0d);
    }

    /// <summary>
    /// Replaces the top value with 1 when it is zero and with 0 otherwise.
    /// </summary>
    public void SetFlagOperand()
    {
        if (!countGuard.HasItems())
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 12));
            return;
        }
        double value = __n4a44dc15364204a80fe80e90().amwx();
        if (value == 0d)
        {
            __n4a44dc15364204a80fe80e90().amwu(1d);
            return;
        }
        __n4a44dc15364204a80fe80e90().amwu(0d);
    }

    /// <summary>
    /// Pushes 1 when the top two values are exactly equal; the comparison uses no tolerance, so 0.1
    /// + 0.2 against 0.3 pushes 0.
    /// </summary>
    public void SetEqualityFlag()
    {
        if (!countGuard.HasAtLeastTwo())
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 3));
            return;
        }
        double second = __n4a44dc15364204a80fe80e90().amwx();
        double first = __n4a44dc15364204a80fe80e90().amwx();
        if (first != second)
        {
            __n4a44dc15364204a80fe80e90().amwu(0d);
            return;
        }
        __n4a44dc15364204a80fe80e90().amwu(1d);
    }

    /// <summary>
    /// From the top the stack holds second, first, otherwise and chosen; chosen is pushed when
    /// first &lt;= second, otherwise the otherwise value. For chosen 5, otherwise 7, first 1,
    /// second 2 the result is 5.
    /// </summary>
    public void SetRangeCheck()
    {
        if (!countGuard.HasAtLeast(4))
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 4));
            return;
        }
        double second = __n4a44dc15364204a80fe80e90().amwx();
        double first = __n4a44dc15364204a80fe80e90().amwx();
        double otherwise = __n4a44dc15364204a80fe80e90().amwx();
        double chosen = __n4a44dc15364204a80fe80e90().amwx();
        // Written as a negated <= so a NaN operand selects the otherwise value.
        if (!(first <= second))
        {
            __n4a44dc15364204a80fe80e90().amwu(otherwise);
            return;
        }
        __n4a44dc15364204a80fe80e90().amwu(chosen);
    }

    /// <summary>
    /// Runs a stored byte range: the top value plus the bias from fontContext.amyw().amyp() picks
    /// an entry, and numbers at or past the entry count return without running anything.
    /// </summary>
    public void DrawFontGlyphs()
    {
        int offset;
        int length;
        if (!countGuard.HasItems())
        {
            return;
        }
        int number = (int)__n4a44dc15364204a80fe80e90().amwx();
        number += fontContext.amyw().amyp();
        if (number >= fontContext.amyx().aqdh())
        {
            return;
        }
        try
        {
            // aqdg gives the start and length of the entry, and that slice is appended to the
            // shared buffer before __n7902699be42c8a8e46fbbb45 runs it.
            fontContext.amyx().aqdg(number, out offset, out length);
            buffer.Append(fontContext.amyx().aqdi(), offset, length);
            __n7902699be42c8a8e46fbbb45(buffer);
        }
        finally
        {
            buffer.Pop();
        }
    }

    /// <summary>
    /// Same flow as DrawFontGlyphs, but the bias and the entries come from the font's CharMap
    /// instead of the font context.
    /// </summary>
    public void DrawFontGlyphsAlt()
    {
        int offset;
        int length;
        if (!countGuard.HasItems())
        {
            return;
        }
        int number = (int)__n4a44dc15364204a80fe80e90().amwx();
        number += font.CharMap().aapt().aiqa();
        if (number >= font.CharMap().aapy().aqdh())
        {
            return;
        }
        try
        {
            font.CharMap().aapy().aqdg(number, out offset, out length);
            buffer.Append(font.CharMap().aapy().aqdi(), offset, length);
            __n7902699be42c8a8e46fbbb45(buffer);
        }
        finally
        {
            buffer.Pop();
        }
    }

    /// <summary>
    /// Accepts the operator and does nothing, so the values stay on the stack for the next handler.
    /// </summary>
    public void ResetOperatorFlag()
    {
    }

    /// <summary>
    /// Moves every value into operands, filling from the top index down so operands[0] ends as the
    /// bottom value, and returns the original count. The loop ends only because each amwx() call
    /// lowers amws(), and an empty stack returns 0.
    /// </summary>
    private int CollectOperands()
    {
        int count = __n4a44dc15364204a80fe80e90().amws();
        while (__n4a44dc15364204a80fe80e90().amws() > 0)
        {
            operands[__n4a44dc15364204a80fe80e90().amws() - 1] = __n4a44dc15364204a80fe80e90().amwx();
        }
        return count;
    }

    /// <summary>
    /// Clones the last path point; when there is none, nothing is queued. The text and glyph
    /// handlers call this first so the current point is queued before their own output.
    /// </summary>
    public void AddElement()
    {
        Size2D point = PathBuilder3.CloneLastPoint(this);
        if (point != null)
        {
            painter.QueueOffset(point);
        }
    }
}
