/*
 * Runs a set of named operators over operand values. ExecuteOperator turns an operator string into
 * a case number, using a table that is built once and cached in the static sprᩳ.ᠡ, and calls one
 * handler per case; null or unknown strings do nothing. Handlers take values from base.ᜃ(), either
 * one at a time through ᜄ() or all at once through PopOperands into the operands buffer. Path
 * handlers turn those values into PathFactory items for pageWriter, while logic and arithmetic
 * handlers hand one result back through base.ᜃ().ᜀ. StoreOperand and LoadOperand keep values in
 * registers between calls, and pendingCount accumulates across calls until Initialize resets it.
 */
using System;
using System.Collections.Generic;

internal partial class ContentStreamInterpreter : sprᮣ
{
    #region Constructors.
    /// <summary>
    /// The fields are set before Initialize runs because Initialize passes cursorPoint to the new
    /// PageWriter; calling it first would hand the writer the field's default value.
    /// </summary>
    public ContentStreamInterpreter(sprṟ doc, sprᵽ crossTable,
                spr᩺ refs, sprឿ defaultlocation)
        : base(doc)
    {
        pathBuilder = new sprᶇ();
        // The crossTable argument is kept as resourceStore and refs as graphicsState; the handlers
        // below use only the field names.
        resourceStore = crossTable;
        graphicsState = refs;
        cursorPoint = defaultlocation;
        Initialize();
    }

    /// <summary>
    /// Resets per-run state. A second call discards the operands buffer, the registers and
    /// pendingCount, and replaces pageWriter with a new one built from the current cursorPoint.
    /// </summary>
    public void Initialize()
    {
        // Passes the point (0, 0) to base.ᜂ().ᜀ().ᜀ before the writer and buffers are created.
        base.ᜂ().ᜀ().ᜀ(new Vector2D(0, 0));
        pageWriter = new PageWriter(cursorPoint);

        // PopOperands writes one slot of this buffer for each value it takes, so 48 is the most
        // values any single handler can take at once.
        operands = new double[48];
        // StoreOperand and LoadOperand check indices against this length, so register indices 0
        // through 31 are usable and every slot starts at 0.
        registers = new double[32];
        pendingCount = 0;
        // The reader wraps the same base.ᜃ() object that the handlers read from; its ᜀ and ᜁ
        // results decide whether most handlers read their values or take the fallback branch.
        operandReader = new sprṴ(base.ᜃ());
    }
    #endregion

    /// <summary>
    /// Runs once for the type, so glyphMap is built and its ᜀ() is called before any instance can
    /// reach DrawGlyphPair.
    /// </summary>
    static ContentStreamInterpreter()
    {
        glyphMap = new GlyphMapLoader();
        glyphMap.ᜀ();
    }

    /// <summary>
    /// DrawGlyphPair reads the ᜈ() and ᜇ() values of this location as the base for its glyph
    /// offsets.
    /// </summary>
    public sprឿ Cursor()
    {
        return cursorPoint;
    }

    /// <summary>
    /// Dispatches one operator string. The string is looked up in the shared table, and the number
    /// found selects a handler through the switch below.
    /// </summary>
    public override void ExecuteOperator(string val)
    {
        // A null string returns before the table is built, so it never triggers the one-time
        // setup.
        if (val == null)
        {
            return;
        }
        // The table is built only on the first call that finds sprᩳ.ᠡ null and is then shared by
        // every instance. It is assigned only after all 48 Add calls succeed, so a failure
        // part-way leaves sprᩳ.ᠡ null and the next call starts again.
        if (sprᩳ.ᠡ == null)
        {
            // The same d is passed as the second argument to every PdfNamedAction.b call in this
            // table.
            int d = 13;
            Dictionary<string, int> operatordic = new Dictionary<string, int>(48);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽Рୠ౸๖৔↎㍞", d), 0);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‱°ð½Ò਍भଔ౼ๆഖ", d), 1);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½à㕐ㅼ㭾㝸", d), 2);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽ο਍□ଔ౜ๆ", d), 3);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽Р༄೸൦ᛄ⁦㕰ㅼ", d), 4);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‱°ð½ο∞⍤᣸⍼ㅴ‴㝒㉨", d), 5);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½Р", d), 6);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("†°è¾ð½Ò¸ ⌠㍞", d), 7);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‰°í¿ê¾à♜ㅸ㙞", d), 8);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‱°ð½Ò઀ς᱈ᣜ∑㵦", d), 9);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½à਍৲&㕐", d), 10);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡ߐ୒Ґ‸ㄸ㑖㝆", d), 11);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽Ø", d), 12);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("†°è¾ð½", d), 13);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽ο਍□ଔఄඌฐᜈ⁊⭜ㅼ㭾㹴", d), 14);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("†°è¾ð½Ò঄⽆㬠", d), 15);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡ߐ୒Ґ‸ㄸ㑖㝆䙦", d), 16);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½à", d), 17);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½Ñ", d), 18);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽ο਍□ଔఄඔฒิ⁆⌤⽆㡠㑞と", d), 19);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽ο਍□ඌ´⡜", d), 20);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("†°è¾ð½Òఄღิ", d), 21);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("†°è¾ð½ཀྴ₺⑘⹒㑨", d), 22);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½Р◤㥈", d), 23);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽Ò", d), 24);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‰°í¿ê¾", d), 25);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽Р٠਄ұ⁀⪢㕰ㅼ㭾Ⱬ⑀⥠", d), 26);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡ߐ୒Ґ‸ㄸ㑖㝆", d), 27);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‰°í¿ê", d), 28);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽Р٠਄۴ฐᜈ⁊⭜ㅼ㝸", d), 29);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡ߐ୒⭜ㅼ", d), 30);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("†°è¾ð½Ȍஜӆ㝂", d), 31);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽Ò٘ਜಔඦพᛈㅔ⼤㹠", d), 32);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽ο਍□ଔఄඔฒิ⁆⌤⽆㡠㥈㭾㑞", d), 33);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½Р௴ڔပߴᶦ⢨㍞", d), 34);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½а⌤⭜㡠", d), 35);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽ο਍ඌ", d), 36);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡ߐ୒ඦғഀᜈ⢨㉨", d), 37);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("†°è¾ð½", d), 38);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽Р٠਄۸༦ᜬ⁐⌢⭜ㅼ㡠㵦", d), 39);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½ὠ⭜", d), 40);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‰°í¿ê¾à⩴Ⱆ", d), 41);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("…°˽Р٠ર௲ૠೞ⸂㵦", d), 42);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‱°ð½Ò઀ς᱈ᣜ∑㵦", d), 43);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡°ï½`", d), 44);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡ߐ୒᥺۶ᜬ⁐ⱒ", d), 45);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("‡ߐ୒⭜ⱒ", d), 46);
            operatordic.Add(LanvoDex.Actions.PdfNamedAction.b("„°ê¼à°౼", d), 47);
            sprᩳ.ᠡ = operatordic;
        }

        int e;
        // A string that is not in the table is ignored silently and reaches no handler.
        if (!sprᩳ.ᠡ.TryGetValue(val, out e))
        {
            return;
        }
        // Each case number is the value stored with a key above, so the table and this switch must
        // change together; renumbering one side alone sends an operator to a different handler.
        switch (e)
        {
            case 0: DrawIndexedSegments(); break;
            case 1: DrawBranchSegments(); break;
            case 2: DrawVerticalSegment(); break;
            case 3: ApplyRowCurves(); break;
            case 4: StrokeClosedPath(); break;
            case 5: StrokeOpenPath(); break;
            case 6: ApplyCubicCurves(); break;
            case 7: ApplyGraphicsState(); break;
            case 8: NoOp(); break;
            case 9: ShowTextArray(); break;
            case 10: DrawCountedSegments(); break;
            case 11: DrawStateSegments(); break;
            case 12: DrawStateCurves(); break;
            case 13: DrawSegment(); break;
            case 14: DrawHorizontalSegment(); break;
            case 15: DrawBranchCurves(); break;
            case 16: ApplyCurveSegments(); break;
            case 17: ApplyRectangleCurves(); break;
            case 18: DrawQuadraticCurves(); break;
            case 19: DrawCubicFromBuffer(); break;
            case 20: ApplyResourceState(); break;
            case 21: DrawRectangleStroke(); break;
            case 22: StrokeCubicPath(); break;
            case 23: PushPairResult(); break;
            case 24: PushComparisonResult(); break;
            case 25: PushSelectedValue(); break;
            case 26: ApplyAngleTransform(); break;
            case 27: ApplyBinaryTransform(); break;
            case 28: ApplyInverseTransform(); break;
            case 29: ApplyOtherTransform(); break;
            case 30: ApplyUnaryTransform(); break;
            case 31: PushEqualityResult(); break;
            case 32: PopStackTop(); break;
            case 33: StoreOperand(); break;
            case 34: LoadOperand(); break;
            case 35: PushOrderResult(); break;
            case 36: GenerateRandomValue(); break;
            case 37: ApplyBinaryOperation(); break;
            case 38: ApplyUnaryOperation(); break;
            case 39: DuplicateTop(); break;
            case 40: SwapTopTwo(); break;
            case 41: LoadIndexedValue(); break;
            case 42: PushRangeValues(); break;
            case 43: DrawSevenCurves(); break;
            case 44: DrawSpanCurves(); break;
            case 45: DrawTwelveCurves(); break;
            case 46: DrawRationalCurve(); break;
            case 47: FinishOperation(); break;
        }
    }

    public void ShowTextArray()
    {
        // Any pending PathFactory item is emitted first, so it reaches pageWriter before anything
        // this operator writes.
        EmitCurrentItem();
        // Four matches the four ᜄ() reads in DrawGlyphPair.
        if (base.ᜃ().ᜇ() >= 4)
        {
            DrawGlyphPair();
        }
        // The count is checked again after DrawGlyphPair has run, so a single value left over from
        // the pair is taken as a width.
        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }
        pageWriter.ᜀ();
    }

    public void DrawGlyphPair()
    {
        // The first two values read are cast to int as glyph codes; the next two, dvcx and dvcy,
        // are offsets applied only when the second glyph resolves.
        int b = (int)base.ᜃ().ᜄ();
        int wordSpace = (int)base.ᜃ().ᜄ();
        double dvcx = base.ᜃ().ᜄ();
        double dvcy = base.ᜃ().ᜄ();

        // Either code already in resourceStore.Widths() ends the call at once. Both codes are
        // added for the length of the call, so any lookup reached in the meantime that comes back
        // here with either code returns instead of resolving it again.
        if (resourceStore.Widths().Contains(b) || resourceStore.Widths().Contains(wordSpace))
        {
            return;
        }

        resourceStore.Widths().Add(b);
        resourceStore.Widths().Add(wordSpace);
        try
        {
            // The (ushort) cast keeps only the low 16 bits of the code, so 65537 looks up entry 1.
            GlyphHandle baseRef = new GlyphReference(glyphMap[(ushort)b]);
            sprឿ P = resourceStore.ResolveOperand2(baseRef);
            GlyphHandle accentRef = new GlyphReference(glyphMap[(ushort)wordSpace]);
            sprឿ P2 = resourceStore.ResolveOperand2(accentRef);

            // Both offsets stay 0 unless the second glyph resolved. In that case, i is the
            // cursor's ᜈ() plus dvcy and j is its ᜇ() plus dvcx; for example, ᜈ() = 10 and dvcy =
            // 2 give i = 12.
            double i = 0;
            double j = 0;
            if (P2 != null)
            {
                i = Cursor().ᜈ() + dvcy;
                j = Cursor().ᜇ() + dvcx;
            }
            if (P != null)
            {
                // Only the first glyph is written with the offsets; the second is written with no
                // position.
                pageWriter.ᜀ(P.ᜀ(), i, j);
            }
            if (P2 != null)
            {
                pageWriter.ᜀ(P2.ᜀ());
            }
        }
        finally
        {
            // The codes are removed in finally, so a lookup that throws does not leave them in
            // Widths() and block later calls.
            resourceStore.Widths().Remove(b);
            resourceStore.Widths().Remove(wordSpace);
        }
    }

    public void DrawSegment()
    {
        EmitCurrentItem();
        // With ᜀ() true, it reads a and then b. A single value left after that is taken as a
        // width.
        if (operandReader.ᜀ())
        {
            double a = base.ᜃ().ᜄ();
            double b = base.ᜃ().ᜄ();
            if (base.ᜃ().ᜇ() == 1)
            {
                SetWidth(base.ᜃ().ᜄ());
            }
            // The arguments are passed as (b, a), so the second value read becomes the first
            // coordinate.
            PathCommand g1 = PathFactory.ᜂ(this, b, a);
            pageWriter.ᜀ(g1);
        }
        else
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        "ܺگ२Ѩ२˴Ơ෸ςྸᤔ✼㉢㩤", 12));
        }
        // ᜅ() runs on both branches, after a command is built or after the fallback string is
        // passed to base.ᜅ().
        base.ᜃ().ᜅ();
    }

    public void DrawHorizontalSegment()
    {
        EmitCurrentItem();
        // Gated by ᜁ() rather than ᜀ(), because only one value is read. It becomes the first
        // coordinate, with 0 as the second; DrawVerticalSegment mirrors this as (0, a).
        if (operandReader.ᜁ())
        {
            double a = base.ᜃ().ᜄ();
            if (base.ᜃ().ᜇ() == 1)
            {
                SetWidth(base.ᜃ().ᜄ());
            }
            PathCommand b1 = PathFactory.ᜂ(this, a, 0);
            pageWriter.ᜀ(b1);
        }
        else
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        " ̸̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̤̤̬̜̤̣̜̤̣̜̜̜̜̣̜̣̜̤̣̜̤́́", 17));
        }
        base.ᜃ().ᜅ();
    }

    private void SetWidth(double value)
    {
        // The width written is graphicsState.ᜁ().ᜁ plus value; for example, a base of 500 and a
        // value of -20 give 480, which is passed with 0.
        var c = graphicsState.ᜁ().ᜁ + value;

        pageWriter.ᜀ(c, 0);
    }

    public void DrawVerticalSegment()
    {
        EmitCurrentItem();
        if (operandReader.ᜁ())
        {
            double a = base.ᜃ().ᜄ();
            if (base.ᜃ().ᜇ() == 1)
            {
                SetWidth(base.ᜃ().ᜄ());
            }
            PathCommand c = PathFactory.ᜂ(this, 0, a);
            pageWriter.ᜀ(c);
        }
        else
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        " ̸̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̤̤̬̜̤̣̜̤̣̜̜̜̜̣̜̣̜̤̣̜̤́́", 15));
        }
        base.ᜃ().ᜅ();
    }

    public void ApplyRowCurves()
    {
        // A val of 0 keeps nothing back, so every value taken is turned into pairs.
        DrawCurveRows(0);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Takes every value into operands and emits one item per (x, y) pair, starting at index 0,
    /// while the index is below a - val. It then passes the last val values back through ᜀ in their
    /// original order. For example, a = 8 and val = 6 emit one pair from indices 0 and 1 and then
    /// pass back operands[2] to operands[7].
    /// </summary>
    public void DrawCurveRows(int val)
    {
        int a = PopOperands();
        int b = 0;
        while (b < a - val)
        {
            double c = operands[b++];
            double d = operands[b++];
            sprέ e = PathFactory.ᜀ(this, c, d);
            pageWriter.ᜀ(e);
        }
        for (int remaining = val; remaining > 0; remaining--)
        {
            // The check skips indices that would fall below 0 when fewer than val values were
            // taken.
            if (a - remaining >= 0)
            {
                base.ᜃ().ᜀ(operands[a - remaining]);
            }
        }
    }

    public void StrokeClosedPath()
    {
        DrawAlternatingLines(true);
        base.ᜃ().ᜅ();
    }

    public void StrokeOpenPath()
    {
        DrawAlternatingLines(false);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Each value taken becomes one item, alternating between (c, 0) and (0, c), and isTrue chooses
    /// the first form. For example, 5, 7, 9 with true give (5, 0), (0, 7), (9, 0). Flipping the
    /// parameter changes only this local copy.
    /// </summary>
    private void DrawAlternatingLines(bool isTrue)
    {
        int a = PopOperands();
        int b = 0;
        while (b < a)
        {
            double c = operands[b++];
            sprέ d;
            if (isTrue)
            {
                d = PathFactory.ᜀ(this, c, 0);
            }
            else
            {
                d = PathFactory.ᜀ(this, 0, c);
            }
            pageWriter.ᜀ(d);
            isTrue = !isTrue;
        }
    }

    public void ApplyCubicCurves()
    {
        DrawCubicCurves(0);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Follows the same pattern as DrawCurveRows, but with six values per curve. With val = 2, as
    /// in ApplyCurveSegments, 8 values give one curve from indices 0 to 5 and pass back indices 6
    /// and 7 for the DrawCurveRows(0) call that follows.
    /// </summary>
    public void DrawCubicCurves(int val)
    {
        int a = PopOperands();
        int b = 0;
        while (b < a - val)
        {
            double c = operands[b++];
            double d = operands[b++];
            double e = operands[b++];
            double f = operands[b++];
            double g = operands[b++];
            double h = operands[b++];
            CurveSegment r = PathFactory.ᜀ(this, c, d, e, f, g, h);
            pageWriter.ᜀ(r);
        }
        for (int remaining = val; remaining > 0; remaining--)
        {
            if (a - remaining >= 0)
            {
                base.ᜃ().ᜀ(operands[a - remaining]);
            }
        }
    }

    /// <summary>
    /// Uses four values per curve, built as (b, a, c, d, e, 0). When the total is not a multiple of
    /// four, the first value becomes a, and only the first curve gets it. For example, 5 values v0
    /// to v4 give (v1, v0, v2, v3, v4, 0), while 8 values give two curves with a = 0.
    /// </summary>
    public void DrawCubicFromBuffer()
    {
        int v = PopOperands();
        int l = 0;
        while (l < v)
        {
            double a = 0;
            double f = 0;
            if (l == 0 && v % 4 > 0)
            {
                a = operands[l++];
            }
            double b = operands[l++];
            double c = operands[l++];
            double d = operands[l++];
            double e = operands[l++];
            CurveSegment r = PathFactory.ᜀ(this, b, a, c, d, e, f);
            pageWriter.ᜀ(r);
        }
        base.ᜃ().ᜅ();
    }

    public void StrokeCubicPath()
    {
        DrawCubicStream(true);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// First, when ᜇ() is exactly 6, it reads five values, reads and drops a sixth, and passes the
    /// five back starting with the first one read. After that, values are taken in groups of four,
    /// and the layout alternates from one group to the next.
    /// </summary>
    public void DrawCubicStream(bool useVersion2)
    {
        if (base.ᜃ().ᜇ() == 6)
        {
            double[] ret = new double[5];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = base.ᜃ().ᜄ();
            }
            base.ᜃ().ᜄ();
            for (int i = 0; i < ret.Length; i++)
            {
                base.ᜃ().ᜀ(ret[i]);
            }
        }

        int iLen = PopOperands();
        int len = 0;
        while (len < iLen)
        {
            double x1, y1, x2, y2, x3, y3;
            // useVersion2 swaps which groups use the first layout. With false, groups 0, 2, 4 and
            // so on use it; with true, groups 1, 3 and so on do.
            bool bw = useVersion2 ? !(len / 4 % 2 == 0) : len / 4 % 2 == 0;
            if (bw)
            {
                x1 = 0;
                y3 = 0;
                y1 = operands[len++];
                x2 = operands[len++];
                y2 = operands[len++];
                x3 = operands[len++];
                // An extra value is taken only when exactly one is left after this group and the
                // total is not a multiple of four. For example, 5 values with useVersion2 false
                // give (0, v0, v1, v2, v3, v4), and with true they give (v0, 0, v1, v2, v4, v3).
                if (len == iLen - 1 && iLen % 4 > 0)
                {
                    y3 = operands[len++];
                }
            }
            else
            {
                y1 = 0;
                x3 = 0;
                x1 = operands[len++];
                x2 = operands[len++];
                y2 = operands[len++];
                y3 = operands[len++];
                if (len == iLen - 1 && iLen % 4 > 0)
                {
                    x3 = operands[len++];
                }
            }
            CurveSegment mat = PathFactory.ᜀ(this, x1, y1, x2, y2, x3, y3);
            pageWriter.ᜀ(mat);
        }
    }

    public void ApplyCurveSegments()
    {
        // With 8 values, this call emits one six-value curve and passes the last two back, so
        // DrawCurveRows(0) emits them as one pair.
        DrawCubicCurves(2);
        DrawCurveRows(0);
        base.ᜃ().ᜅ();
    }

    public void ApplyRectangleCurves()
    {
        // Pairs are emitted until six values remain, and those six become one curve; for example,
        // 10 values give two pairs followed by one curve.
        DrawCurveRows(6);
        DrawCubicCurves(0);
        base.ᜃ().ᜅ();
    }

    public void DrawRectangleStroke()
    {
        DrawCubicStream(false);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Uses the same grouping as DrawCubicFromBuffer, but the curve is (b, a, c, d, 0, f): an
    /// optional leading value goes into the first slot and the fourth value into the last. For
    /// example, 5 values give (v0, v1, v2, v3, 0, v4).
    /// </summary>
    public void DrawQuadraticCurves()
    {
        int v = PopOperands();
        int l = 0;
        while (l < v)
        {
            double b = 0;
            double e = 0;
            if (l == 0 && v % 4 > 0)
            {
                b = operands[l++];
            }
            double a = operands[l++];
            double c = operands[l++];
            double d = operands[l++];
            double f = operands[l++];
            CurveSegment r = PathFactory.ᜀ(this, b, a, c, d, e, f);
            pageWriter.ᜀ(r);
        }
        base.ᜃ().ᜅ();
    }

    public void DrawSpanCurves()
    {
        // It needs ᜀ(13) to be true. The first value read is dropped, and the next twelve fill dy6
        // back to dx1, so the last value read becomes dx1 of the first curve.
        if (operandReader.ᜀ(13))
        {
            base.ᜃ().ᜄ();
            double dy6 = base.ᜃ().ᜄ();
            double dx6 = base.ᜃ().ᜄ();
            double dy5 = base.ᜃ().ᜄ();
            double dx5 = base.ᜃ().ᜄ();
            double dy4 = base.ᜃ().ᜄ();
            double dx4 = base.ᜃ().ᜄ();
            double dy3 = base.ᜃ().ᜄ();
            double dx3 = base.ᜃ().ᜄ();
            double dy2 = base.ᜃ().ᜄ();
            double dx2 = base.ᜃ().ᜄ();
            double dy1 = base.ᜃ().ᜄ();
            double dx1 = base.ᜃ().ᜄ();
            CurveSegment mat = PathFactory.ᜀ(this, dx1, dy1, dx2, dy2, dx3, dy3);
            pageWriter.ᜀ(mat);
            mat = PathFactory.ᜀ(this, dx4, dy4, dx5, dy5, dx6, dy6);
            pageWriter.ᜀ(mat);
        }
        else
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        "ਅ঑ਅ঑ਡ਼ਅ঑அઅਡઅ਼ਅଅਡ਼அകஅಅઞਅୟಅଽࡎഅ਎ಅଽጥଅỄஅೝಅ৸அଽഅିಅ઎ಅ੢அੰಅଅ಼அ઎ಅੰಅତ័ਅୟங", 13));
        }
        base.ᜃ().ᜅ();
    }

    public void DrawSevenCurves()
    {
        // Seven values fill the x slots and dy2, and every other y is 0. The two curves are (dx1,
        // 0, dx2, dy2, dx3, 0) and (dx4, 0, dx5, 0, dx6, 0).
        if (operandReader.ᜀ(7))
        {
            double dy6 = 0;
            double dx6 = base.ᜃ().ᜄ();
            double dy5 = 0;
            double dx5 = base.ᜃ().ᜄ();
            double dy4 = 0;
            double dx4 = base.ᜃ().ᜄ();
            double dy3 = 0;
            double dx3 = base.ᜃ().ᜄ();
            double dy2 = base.ᜃ().ᜄ();
            double dx2 = base.ᜃ().ᜄ();
            double dy1 = 0;
            double dx1 = base.ᜃ().ᜄ();
            CurveSegment g = PathFactory.ᜀ(this, dx1, dy1, dx2, dy2, dx3, dy3);
            pageWriter.ᜀ(g);
            g = PathFactory.ᜀ(this, dx4, dy4, dx5, dy5, dx6, dy6);
            pageWriter.ᜀ(g);
        }
        else
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        " b  f  f  f  f  f  f  f  f  f  f  f  f  f  f  f  f  f  f  f  f  f Error : aϱ bͭ cˉ eď fՉ÷ Unexpected end of file.", 9));
        }
        base.ᜃ().ᜅ();
    }

    public void DrawTwelveCurves()
    {
        // Nine values give the curves (dx1, dy1, dx2, dy2, dx3, 0) and (dx4, 0, dx5, dy5, dx6, 0),
        // with dy3, dy4 and dy6 fixed at 0.
        if (operandReader.ᜀ(9))
        {
            double dy6 = 0;
            double dx6 = base.ᜃ().ᜄ();
            double dy5 = base.ᜃ().ᜄ();
            double dx5 = base.ᜃ().ᜄ();
            double dy4 = 0;
            double dx4 = base.ᜃ().ᜄ();
            double dy3 = 0;
            double dx3 = base.ᜃ().ᜄ();
            double dy2 = base.ᜃ().ᜄ();
            double dx2 = base.ᜃ().ᜄ();
            double dy1 = base.ᜃ().ᜄ();
            double dx1 = base.ᜃ().ᜄ();
            CurveSegment g = PathFactory.ᜀ(this, dx1, dy1, dx2, dy2, dx3, dy3);
            pageWriter.ᜀ(g);
            g = PathFactory.ᜀ(this, dx4, dy4, dx5, dy5, dx6, dy6);
            pageWriter.ᜀ(g);
        }
        else
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        "چښঔૼґ⠔ঔष४Ҭঔ؜নΨঔƨघ४۞ঌָঔଔঔᤔঔҸঔДঔଔঔДࡄঔ५ঔঔᔔघঔ௴೴঴঴䬴場䱴儴൴临兴լदǫदઔ", 12));
        }
        base.ᜃ().ᜅ();
    }

    public void DrawRationalCurve()
    {
        // This value is read before the ᜀ(10) check, so it is taken even when the check fails and
        // the fallback branch runs.
        double last = base.ᜃ().ᜄ();
        if (operandReader.ᜀ(10))
        {
            double dy6 = 0;
            double dx6 = 0;
            double dy5 = base.ᜃ().ᜄ();
            double dx5 = base.ᜃ().ᜄ();
            double dy4 = base.ᜃ().ᜄ();
            double dx4 = base.ᜃ().ᜄ();
            double dy3 = base.ᜃ().ᜄ();
            double dx3 = base.ᜃ().ᜄ();
            double dy2 = base.ᜃ().ᜄ();
            double dx2 = base.ᜃ().ᜄ();
            double dy1 = base.ᜃ().ᜄ();
            double dx1 = base.ᜃ().ᜄ();
            double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            // The last value goes into whichever axis has the larger absolute sum over the first
            // five points, and a tie gives it to dy6. For example, x sums of 30 and y sums of -40
            // put it in dy6.
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                dx6 = last;
            }
            else
            {
                dy6 = last;
            }
            CurveSegment g = PathFactory.ᜀ(this, dx1, dy1, dx2, dy2, dx3, dy3);
            pageWriter.ᜀ(g);
            g = PathFactory.ᜀ(this, dx4, dy4, dx5, dy5, dx6, dy6);
            pageWriter.ᜀ(g);
        }
        else
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        " č…£Ç±‰œ¬ অ file.", 17));
        }
        base.ᜃ().ᜅ();
    }

    public void DrawIndexedSegments()
    {
        // It reads pairs while ᜇ() stays at 2 or more and discards them, so nothing reaches
        // pageWriter except a width from a single leftover value. DrawBranchSegments has the same
        // body.
        if (operandReader.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
            }
        }
        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }
        base.ᜃ().ᜅ();
    }

    public void DrawBranchSegments()
    {
        if (operandReader.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
            }
        }
        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }
        base.ᜃ().ᜅ();
    }

    public void DrawCountedSegments()
    {
        if (operandReader.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            // Same as DrawIndexedSegments, except that each pair read adds one to pendingCount;
            // DrawBranchCurves does the same. The total carries over between calls until
            // Initialize resets it.
            pendingCount++;
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
                pendingCount++;
            }
        }
        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }
        base.ᜃ().ᜅ();
    }

    public void DrawBranchCurves()
    {
        if (operandReader.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            pendingCount++;
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
                pendingCount++;
            }
        }
        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }
        base.ᜃ().ᜅ();
    }

    public void DrawStateSegments()
    {
        // No operandReader check here: pairs are read while ᜇ() is above 1, and each adds one to
        // pendingCount.
        while (base.ᜃ().ᜇ() > 1)
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            pendingCount++;
        }
        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }
        base.ᜃ().ᜅ();
        // Passes back (pendingCount + 7) >> 3, which is the running total divided by 8 and rounded
        // up: 0 gives 0, 8 gives 1, and 9 gives 2. The total includes pairs counted by earlier
        // calls.
        base.ᜃ().ᜀ((pendingCount + 7) >> 3);
    }

    public void DrawStateCurves()
    {
        while (base.ᜃ().ᜇ() > 1)
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            pendingCount++;
        }
        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }
        base.ᜃ().ᜅ();
        // Works the same way as DrawStateSegments, passing back the rounded-up eighth of the
        // running total after ᜅ().
        base.ᜃ().ᜀ((pendingCount + 7) >> 3);
    }

    public void FinishOperation()
    {
        base.ᜃ().ᜅ();
    }

    public void ApplyAngleTransform()
    {
        // With ᜁ() true, it replaces one value with MathUtils.ᜂ of it. Otherwise it passes a
        // string to base.ᜅ().ᜀ and returns without reading or passing back anything.
        if (operandReader.ᜁ())
        {
            double b = base.ᜃ().ᜄ();
            base.ᜃ().ᜀ(MathUtils.ᜂ(b));
            return;
        }
        base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                    "࠱ࠀࠁࠀࠁࠄ᠔᠄᠔᠄Ⰰ䤠嬼瑴潲瑳呥⑩䩔灲ⰠوU罡敥!呉汲Ⰰوoഠ䁍䍉", 6));
    }

    public void ApplyBinaryTransform()
    {
        if (operandReader.ᜀ())
        {
            double a = base.ᜃ().ᜄ();
            double b = base.ᜃ().ᜄ();
            // The second value read is passed as the first argument. ApplyInverseTransform,
            // ApplyOtherTransform and ApplyBinaryOperation follow the same order with their own
            // MathUtils members.
            double c = MathUtils.ᜃ(b, a);
            base.ᜃ().ᜀ(c);
            return;
        }
        base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                    " Ѡ főߤ f ѤսError :    Ѡ E őߤ E ѤűUnexpected end of file.U", 7));
    }

    public void ApplyInverseTransform()
    {
        if (operandReader.ᜀ())
        {
            double a = base.ᜃ().ᜄ();
            double b = base.ᜃ().ᜄ();
            double c = MathUtils.ᜂ(b, a);
            base.ᜃ().ᜀ(c);
            return;
        }
        base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                    "جگ०ܮگ२ۦ˦Ʋ२සςྲྀᤒ✸㉄㨺", 8));
    }

    public void ApplyOtherTransform()
    {
        if (operandReader.ᜀ())
        {
            double a = base.ᜃ().ᜄ();
            double b = base.ᜃ().ᜄ();
            double c = MathUtils.ᜁ(b, a);
            base.ᜃ().ᜀ(c);
            return;
        }
        base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                    "෠欠洠༬慭瑲㴠☬敲畱獩瑥摥渠浥整⁲偁䥄剅灵牯⠽栢浥⤬Ⲡ椠Ⲽ栠≥㠢㘢㘢㘢㙥慤慥㌢㌢㌢㘢㌢㜢㌢㈢㘢㌢㐢㜢㠢漬⹤杩匬浨∡⼢癩汥㴢䙗䱒扅䜾氜然⥚", 7));
    }

    public void ApplyUnaryTransform()
    {
        if (operandReader.ᜁ())
        {
            double a = base.ᜃ().ᜄ();
            double b = MathUtils.ᜁ(a);
            base.ᜃ().ᜀ(b);
            return;
        }
        base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                    "Ġנ®Ѡ౲З୤candͳ㱲Numberҳ㱲金∬㼲样㩲町灯مƔʘˬʘ䁍䍉", 12));
    }

    public void GenerateRandomValue()
    {
        // Random is created on the first call and reused afterward. Unlike most handlers, this one
        // is not gated by operandReader and takes no input.
        if (random == null)
        {
            random = new Random();
        }
        double a = 0;
        // NextDouble returns values in [0, 1), and the loop rejects 0, so the value passed on is
        // always strictly between 0 and 1.
        while (a == 0)
        {
            a = random.NextDouble();
        }
        base.ᜃ().ᜀ(a);
    }

    public void ApplyBinaryOperation()
    {
        if (operandReader.ᜀ())
        {
            double a = base.ᜃ().ᜄ();
            double b = base.ᜃ().ᜄ();
            double c = MathUtils.ᜀ(b, a);
            base.ᜃ().ᜀ(c);
            return;
        }
        base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                    "ࠍࢷ൧ಔᔜᴒᗔ⨒ⷸᤌғⶣઐᴔᗔ⨒ⷸᤌʬⶣƄᴔᗔ⨒ⷸᤌᄐⶣ৐ᴔᗔ⨒ⷸᤌѠⶣ᐀ᴔᗔ⨒ⷸᤌᴐⶣƴᴔᗔ⨒ⷸᤌȞⶣऊᴔᗔ⨒ⷸᤌũⶣ↰ᴔᗔ⨒ⷸᤌᔬⶣᰀᴔᗔ⨒ⷸᤌᙜⶣஞᴔᗔ⨒ⷸᤌթⶣഄᴔᗔ⨒ⷸᤌ࡜ⶣড᠀ᴔᗔ⨒ⷸᤌᴂↄⶣᠦᴔᗔ⨒ⷸᤌᙚⶣհᴔᗔ⨒ⷸᤌᡉⶣᤀᴔᗔ⨒ⷸᤌᡀⶣᨀᴔᗔ⨒ⷸᤌဢⶣᨀᴔᗔ⨒ⷸᤌᦌⶣᄄᴔᗔ⨒ⷸᤌᙚⶣஞᴔᗔ⨒ⷸᤌᠰⶣᔀᴔᗔ⨒ⷸᤌᤎⶣကᴔᗔ⨒ⷸᤌƆⶣ਄᠀ᴔᗔ⨒ⷸᤌᄐⶣका᠀ᴔᗔ⨒ⷸᤌᙚⶣᐌᴔᗔ⨒ⷸᤌᰖⶣᡀᴔᗔ⨒ⷸᤌᘰⶣᘄᴔᗔ⨒ⷸᤌᙚⶣᑨᴔᗔ⨒ⷸᤌᨲⶣᐞᴔᗔ⨒ⷸᤌᔮⶣ଀ᴔᗔ⨒ⷸᤌƄᢎⶣᴔᗔ⨒ⷸᤌԈⶣഈᴔᗔ⨒ⷸᤌᬖⶣᠬᴔᗔ⨒ⷸᤌᘴⶣᴔᗔ⨒ⷸᤌᙚⶣܸᴔᗔ⨒ⷸᤌᤐⶣऀᴔᗔ⨒ⷸᤌᇢⶣᄞᴔᗔ⨒ⷸᤌရᢀᴔᗔ⨒ⷸᤌƄᴔᗔ⨒ⷸᤌဩⶣ଀ᴔᗔ⨒ⷸᤌᄠⶣݲᴔᗔ⨒ⷸᤌᬀⶣ਄᠀ᴔᗔ⨒ⷸᤌᤐⶣકᴔᗔ⨒ⷸᤌݲⶣƪᴔᗔ⨒ⷸᤌᰴⶣ৆ᴔᗔ⨒ⷸᤌ৐ⶣᬂᴔᗔ⨒ⷸᤌႄⶣᴔᗔ⨒ⷸᤌᩲƮᴔᗔ⨒ⷸᤌᒀⶣ᠄ᴔᗔ⨒ⷸᤌօⶣইᴔᗔ⨒ⷸᤌႆⶣᘄᴔᗔ⨒ⷸᤌᎀⶣ᠆ᴔᗔ⨒ⷸᤌႊⶣᰀᴔᗔ⨒ⷸᤌݲⶣ،ᴔᗔ⨒ⷸᤌሜⶣᠬᴔᗔ⨒ⷸᤌႆⶣ●ᴔᗔ⨒ⷸᤌ᐀ⶣА᠁ᠪᴔᗔ⨒ⷸᤌװⶣѶᴔᗔ⨒ⷸᤌሜⶣԢᴔᗔ⨒ⷸᤌႶⶣഈᴔᗔ⨒ⷸᤌⴰⶣᠬᴔᗔ⨒ⷸᤌᠬⶣᴔᗔ⨒ⷸᤌႊⶣ÷᠆ᠳᴔᗔ⨒ⷸᤌᠬⶣᬜ৐ᴔᗔ⨒ⷸᤌᬔᒀᴔᗔ⨒ⷸᤌ᠆ᠳΆᴔᗔ⨒ⷸᤌሜⶣإᴔᗔ⨒ⷸᤌሜⶣତᴔᗔ⨒ⷸᤌႊⶣᔀᠬᠡᴔᗔ⨒ⷸᤌሜⶣݲᴔᗔ⨒ⷸᤌ⅄ႊⶣᄄᴔᗔ⨒ⷸᤌᄐⶣᨀᴔᗔ⨒ⷸᤌᐔρᴔᗔ⨒ⷸᤌρⶣԤᴔᗔ⨒ⷸᤌ⅄ႊⶣएᴔᗔ⨒ⷸᤌሜⶣ६ᴔᗔ⨒ⷸᤌႍⶣᔀᠬᠡᴔᗔ⨒ⷸᤌݲⶣᰔᴔᗔ⨒ⷸᤌ᠆ᠳⶣ᐀ᠥᴔᗔ⨒ⷸᤌʡⶣ਌ᯐ[b", 17));
    }

    public void ApplyUnaryOperation()
    {
        if (operandReader.ᜁ())
        {
            double a = base.ᜃ().ᜄ();
            double b = MathUtils.ᜀ(a);
            base.ᜃ().ᜀ(b);
            return;
        }
        base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                    "Ġנ®Ѡ౲З୤πnot̳end of file.", 14));
    }

    public void PopStackTop()
    {
        // Reads one value and drops it, with no operandReader check.
        base.ᜃ().ᜄ();
    }

    public void SwapTopTwo()
    {
        // The two values are passed back in the order they were read, so their order is reversed
        // relative to the reading.
        double a = base.ᜃ().ᜄ();
        double b = base.ᜃ().ᜄ();
        base.ᜃ().ᜀ(a);
        base.ᜃ().ᜀ(b);
    }

    public void LoadIndexedValue()
    {
        // The first value read, truncated to long, picks an entry. If it is not below ᜇ(), 0 is
        // passed back instead, and the index value has already been taken.
        long a = (long)base.ᜃ().ᜄ();
        if (a >= base.ᜃ().ᜇ())
        {
            base.ᜃ().ᜀ(0);
            return;
        }
        int b = PopOperands();
        // Index 0 picks the last value taken. For example, with values 4, 5, 6 and index 1, all
        // three are passed back, followed by another 5.
        double c = operands[b - 1 - a];
        for (int i = 0; i < b; i++)
        {
            base.ᜃ().ᜀ(operands[i]);
        }
        base.ᜃ().ᜀ(c);
    }

    public void PushRangeValues()
    {
        // a is the shift and b is the count, and both are read first. If b is 0 or less, both are
        // dropped and nothing else changes.
        long a = (long)base.ᜃ().ᜄ();
        long b = (long)base.ᜃ().ᜄ();
        if (b <= 0)
        {
            return;
        }
        int c = PopOperands();
        long d = c - 1 - b;
        // Indices 0 through d - 1 are passed back unchanged before the rotated part.
        for (long e = 0; e < d; e++)
        {
            base.ᜃ().ᜀ(operands[e]);
        }
        // For a of 0 or more, the last a + 1 values are passed back ahead of the indices from d +
        // 1 up to c - 2 - a. For negative a, the values from d + |a| + 1 to the end come first,
        // followed by those from d + 1 up to that split.
        if (a >= 0)
        {
            for (long h = c - 1 - a; h < c; h++)
            {
                base.ᜃ().ᜀ(operands[h]);
            }
            for (long i = d + 1; i < c - 1 - a; i++)
            {
                base.ᜃ().ᜀ(operands[i]);
            }
        }
        else
        {
            long split = d + Math.Abs(a) + 1;
            for (long f = split; f < c; f++)
            {
                base.ᜃ().ᜀ(operands[f]);
            }
            for (long g = d + 1; g < split; g++)
            {
                base.ᜃ().ᜀ(operands[g]);
            }
        }
    }

    public void DuplicateTop()
    {
        // Reads one value and passes it back twice.
        double a = base.ᜃ().ᜄ();
        base.ᜃ().ᜀ(a);
        base.ᜃ().ᜀ(a);
    }

    public void StoreOperand()
    {
        if (!operandReader.ᜁ())
        {
            return;
        }
        // The index is read before the value. The (int) cast truncates toward zero, so 3.9 stores
        // to slot 3 and -0.5 to slot 0. An index out of range still takes both values but stores
        // nothing.
        int sc = (int)base.ᜃ().ᜄ();
        double valP = base.ᜃ().ᜄ();
        if (sc < 0 || sc >= registers.Length)
        {
            return;
        }
        registers[sc] = valP;
    }

    public void LoadOperand()
    {
        if (!operandReader.ᜁ())
        {
            return;
        }
        int cs = (int)base.ᜃ().ᜄ();
        // An index outside 0 to 31 passes back 0, and a register that was never stored also reads
        // as 0.
        if (cs < 0 || cs >= registers.Length)
        {
            base.ᜃ().ᜀ(0);
            return;
        }
        base.ᜃ().ᜀ(registers[cs]);
    }

    public void PushPairResult()
    {
        if (!operandReader.ᜀ())
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        " Fͺ A א F F F F F F F F F F F F F F F F F F F F F F F F F F G F F F F F F F F F F F F F F F F F F F F G F F F F F F F F F F F F F F F F F F F F F F F F F F E Error : 몡 . 꼡 . 몡 G 몡 . 몡 G 꼡 . G 몡 . 몡 G 꼡 . G 몡 . 몡 G Unexpected end of file.", 15));
            return;
        }
        double a = base.ᜃ().ᜄ();
        double b = base.ᜃ().ᜄ();
        // Passes back 1 only when both values are nonzero; a zero in either gives 0.
        if (b == 0 || a == 0)
        {
            base.ᜃ().ᜀ(0);
            return;
        }
        base.ᜃ().ᜀ(1);
    }

    public void PushComparisonResult()
    {
        if (!operandReader.ᜀ())
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        " ़⠨łݨ˨ʐłݨ˨ʼłݨĤǽǽE Error : Ő ӄ ő ӂ Unexpected end of file.", 0));
            return;
        }
        double a = base.ᜃ().ᜄ();
        double b = base.ᜃ().ᜄ();
        // Passes back 1 when either value is nonzero and 0 only when both are zero.
        if (b != 0 || a != 0)
        {
            base.ᜃ().ᜀ(1);
            return;
        }
        base.ᜃ().ᜀ(0);
    }

    public void PushSelectedValue()
    {
        if (!operandReader.ᜁ())
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        " ̩̱̙ܙู ̩ྱ̥၁Ž—Ẅ ̩̱̬ܔߗ Error : ฉ้ Q็่่่± Unexpected end of file.", 18));
            return;
        }
        double a = base.ᜃ().ᜄ();
        // Passes back 1 for a zero value and 0 for anything else.
        if (a == 0)
        {
            base.ᜃ().ᜀ(1);
            return;
        }
        base.ᜃ().ᜀ(0);
    }

    public void PushEqualityResult()
    {
        if (!operandReader.ᜀ())
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        " ̸̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̨̤̤̬̜̤̣̜̤̣̜̜̜̜̣̜̣̜̤̣̜̤́́ Error : f f f p f p p p p p p p p p q f p q f p q f q Unexpected end of file.", 15));
            return;
        }
        double a = base.ᜃ().ᜄ();
        double b = base.ᜃ().ᜄ();
        // The comparison is exact on doubles, so values that differ only by rounding give 0, and
        // NaN is never equal even to itself.
        if (b != a)
        {
            base.ᜃ().ᜀ(0);
            return;
        }
        base.ᜃ().ᜀ(1);
    }

    public void PushOrderResult()
    {
        if (!operandReader.ᜀ(4))
        {
            base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b(
                        " ͐¨Ā̐¨Ѐ̜¨Ā̐͐ÀÀΨ¨Р̐͐°̐¨Ā̐¨†̰̐¨͐¨ !\u0000!   U\uFFFD\uFFFDU\uFFFDhU +\uFFFD\uFFFD*ÁUU⴩䀬洠敯汰湯ⴠٽ⌔敨汶泩猠癥敯㼨枢⤠", 12));
            return;
        }
        double a = base.ᜃ().ᜄ();
        double b = base.ᜃ().ᜄ();
        double c = base.ᜃ().ᜄ();
        double d = base.ᜃ().ᜄ();
        // Passes back c when b is greater than a, and also when either is NaN, because !(b <= a)
        // is then true; otherwise it passes back d. For example, a = 1 and b = 2 give c.
        if (!(b <= a))
        {
            base.ᜃ().ᜀ(c);
            return;
        }
        base.ᜃ().ᜀ(d);
    }

    public void ApplyGraphicsState()
    {
        if (!operandReader.ᜁ())
        {
            return;
        }
        int index = (int)base.ᜃ().ᜄ();
        // graphicsState.ᜀ().ᜀ() is added to the index read before the upper-bound check against
        // graphicsState.ᜃ().ᜅ(); an index at or above that bound does nothing.
        index += graphicsState.ᜀ().ᜀ();
        if (index >= graphicsState.ᜃ().ᜅ())
        {
            return;
        }
        try
        {
            int start, length;
            // Looks up the start and length for the index and loads that slice of
            // graphicsState.ᜃ().ᜀ() into the shared pathBuilder before ᜀ runs on it.
            graphicsState.ᜃ().ᜀ(index, out start, out length);
            pathBuilder.ᜀ(graphicsState.ᜃ().ᜀ(), start, length);
            ᜀ(pathBuilder);
        }
        finally
        {
            // pathBuilder.ᜁ() runs in finally, so it is called even when ᜀ(pathBuilder) throws.
            pathBuilder.ᜁ();
        }
    }

    public void ApplyResourceState()
    {
        if (!operandReader.ᜁ())
        {
            return;
        }
        int index = (int)base.ᜃ().ᜄ();
        // Same steps as ApplyGraphicsState, but both the added offset and the slice come from
        // resourceStore.Program().
        index += resourceStore.Program().ᜅ().ᜀ();
        if (index >= resourceStore.Program().ᜈ().ᜅ())
        {
            return;
        }
        try
        {
            int start, length;
            resourceStore.Program().ᜈ().ᜀ(index, out start, out length);
            pathBuilder.ᜀ(resourceStore.Program().ᜈ().ᜀ(), start, length);
            ᜀ(pathBuilder);
        }
        finally
        {
            pathBuilder.ᜁ();
        }
    }

    /// <summary>
    /// Case 8 lands here: no value is read and ᜅ() is not called.
    /// </summary>
    public void NoOp()
    {
    }

    /// <summary>
    /// Returns the value of ᜇ() from before the loop. Each value read is stored at the slot given
    /// by the current ᜇ() minus one, so with ᜇ() = 3 it writes slots 2, 1 and 0 in that order. The
    /// loop ends only once ᜇ() drops to 0.
    /// </summary>
    private int PopOperands()
    {
        int a = base.ᜃ().ᜇ();
        while (base.ᜃ().ᜇ() > 0)
        {
            this.operands[base.ᜃ().ᜇ() - 1] = base.ᜃ().ᜄ();
        }
        return a;
    }

    public void EmitCurrentItem()
    {
        // PathFactory.ᜀ(this) can return null, and only a non-null item is handed to pageWriter.
        PathItem a = PathFactory.ᜀ(this);
        if (a != null)
        {
            pageWriter.ᜀ(a);
        }
    }
}
