/*
 * Turns named operators into path pieces and computed values. ExecuteOperator maps each name to
 * one of 48 indices through a dictionary it builds on first use, then calls the matching handler.
 * Path handlers collect numbers, either all at once through PopOperands into lop or one at a time
 * through base.ᜃ().ᜄ(). They build pieces with PathFactory and give them to the GraphicsPainter in
 * lol. Other handlers compute a number and return it through base.ᜃ().ᜀ. The constructor calls
 * Initialize, which creates lol, lop, loq and lot, so every handler depends on it having run.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class PdfPageContentProcessor : ContentProcessorBase
{
    /// <summary>
    /// Stores the font, source and canvas first, because Initialize reads lov to build the
    /// GraphicsPainter. lom is created here only, so Initialize leaves it alone.
    /// </summary>
    public PdfPageContentProcessor(PdfPageContext context, SimpleFont font, sprᬃ source, Glyph canvas)
        : base(context)
    {
        lom = new spr᪽();
        lon = font;
        loo = source;
        lov = canvas;
        Initialize();
    }

    /// <summary>
    /// Replaces lol, lop, loq, lot and sets los to zero. Calling it again therefore clears the loq
    /// slots and the los count.
    /// </summary>
    public void Initialize()
    {
        base.ᜂ().ᜀ().ᜀ(new PointD(0d, 0d));
        lol = new GraphicsPainter(lov);
        // Starting capacity for lop; PopOperands makes a larger array when more values are
        // waiting.
        lop = new double[48];
        // Fixed 32 slots, so StoreArrayOperand and LoadArrayOperand accept only indices 0 to 31.
        loq = new double[32];
        los = 0;
        lot = new FontResolver(base.ᜃ());
    }

    /// <summary>
    /// lou is static, so one GlyphMapper is shared by every instance, and its ᜀ() runs once per
    /// type load.
    /// </summary>
    static PdfPageContentProcessor()
    {
        lou = new GlyphMapper();
        lou.ᜀ();
    }

    public Glyph Canvas => lov;

    /// <summary>
    /// A null or unrecognised name returns without doing anything and without a message.
    /// </summary>
    public override void ExecuteOperator(string operatorName)
    {
        if (operatorName == null)
        {
            return;
        }

        // The name-to-index table is built once and cached in the static CssKeywordTable.ᢐ, so
        // every later call and every instance uses the same dictionary.
        if (CssKeywordTable.ᢐ == null)
        {
            Dictionary<string, int> dictionary
                = new System.Collections.Generic.Dictionary<string, int>(48);
            dictionary.Add(PdfNamedAction.b("", 15), 0);
            dictionary.Add(PdfNamedAction.b("", 15), 1);
            dictionary.Add(PdfNamedAction.b("", 15), 2);
            dictionary.Add(PdfNamedAction.b("", 15), 3);
            dictionary.Add(PdfNamedAction.b("", 15), 4);
            dictionary.Add(PdfNamedAction.b("", 15), 5);
            dictionary.Add(PdfNamedAction.b("", 15), 6);
            dictionary.Add(PdfNamedAction.b("", 15), 7);
            dictionary.Add(PdfNamedAction.b("", 15), 8);
            dictionary.Add(PdfNamedAction.b("", 15), 9);
            dictionary.Add(PdfNamedAction.b("", 15), 10);
            dictionary.Add(PdfNamedAction.b("", 15), 11);
            dictionary.Add(PdfNamedAction.b("", 15), 12);
            dictionary.Add(PdfNamedAction.b("", 15), 13);
            dictionary.Add(PdfNamedAction.b("", 15), 14);
            dictionary.Add(PdfNamedAction.b("", 15), 15);
            dictionary.Add(PdfNamedAction.b("", 15), 16);
            dictionary.Add(PdfNamedAction.b("", 15), 17);
            dictionary.Add(PdfNamedAction.b("", 15), 18);
            dictionary.Add(PdfNamedAction.b("", 15), 19);
            dictionary.Add(PdfNamedAction.b("", 15), 20);
            dictionary.Add(PdfNamedAction.b("", 15), 21);
            dictionary.Add(PdfNamedAction.b("", 15), 22);
            dictionary.Add(PdfNamedAction.b("", 15), 23);
            dictionary.Add(PdfNamedAction.b("", 15), 24);
            dictionary.Add(PdfNamedAction.b("", 15), 25);
            dictionary.Add(PdfNamedAction.b("", 15), 26);
            dictionary.Add(PdfNamedAction.b("", 15), 27);
            dictionary.Add(PdfNamedAction.b("", 15), 28);
            dictionary.Add(PdfNamedAction.b("", 15), 29);
            dictionary.Add(PdfNamedAction.b("", 15), 30);
            dictionary.Add(PdfNamedAction.b("", 15), 31);
            dictionary.Add(PdfNamedAction.b("", 15), 32);
            dictionary.Add(PdfNamedAction.b("", 15), 33);
            dictionary.Add(PdfNamedAction.b("", 15), 34);
            dictionary.Add(PdfNamedAction.b("", 15), 35);
            dictionary.Add(PdfNamedAction.b("", 15), 36);
            dictionary.Add(PdfNamedAction.b("", 15), 37);
            dictionary.Add(PdfNamedAction.b("", 15), 38);
            dictionary.Add(PdfNamedAction.b("", 15), 39);
            dictionary.Add(PdfNamedAction.b("", 15), 40);
            dictionary.Add(PdfNamedAction.b("", 15), 41);
            dictionary.Add(PdfNamedAction.b("", 15), 42);
            dictionary.Add(PdfNamedAction.b("", 15), 43);
            dictionary.Add(PdfNamedAction.b("", 15), 44);
            dictionary.Add(PdfNamedAction.b("", 15), 45);
            dictionary.Add(PdfNamedAction.b("", 15), 46);
            dictionary.Add(PdfNamedAction.b("", 15), 47);
            CssKeywordTable.ᢐ = dictionary;
        }

        // Each index from 0 to 47 in the table matches exactly one case below.
        if (!CssKeywordTable.ᢐ.TryGetValue(operatorName, out int operatorIndex))
        {
            return;
        }

        switch (operatorIndex)
        {
            case 0:
                ApplyTextMatrixOp();
                break;
            case 1:
                ApplyTextLeading();
                break;
            case 2:
                ApplyCurveFromStart();
                break;
            case 3:
                ShowTextWithOffset();
                break;
            case 4:
                EnableStroke();
                break;
            case 5:
                DisableStroke();
                break;
            case 6:
                ApplyTextPosition();
                break;
            case 7:
                ApplyFormXObject();
                break;
            case 8:
                ApplyNoOp();
                break;
            case 9:
                RunContentLoop();
                break;
            case 10:
                ApplyRenderingIntent();
                break;
            case 11:
                ApplyLineWidth();
                break;
            case 12:
                ApplyDashPattern();
                break;
            case 13:
                ApplyCurveToFinal();
                break;
            case 14:
                ApplyCurveFromInitial();
                break;
            case 15:
                ApplyTextOffset();
                break;
            case 16:
                ApplyLineStyleTwo();
                break;
            case 17:
                ApplyLineStyleSix();
                break;
            case 18:
                ApplyCurveTrio();
                break;
            case 19:
                ApplyCurveFour();
                break;
            case 20:
                ApplyImageXObject();
                break;
            case 21:
                ApplyFillRule();
                break;
            case 22:
                EnableFill();
                break;
            case 23:
                ApplyLineCap();
                break;
            case 24:
                ApplyLineJoin();
                break;
            case 25:
                ApplyColorSpace();
                break;
            case 26:
                ApplyRotation();
                break;
            case 27:
                ApplyAngleOperator();
                break;
            case 28:
                ApplyAngleInverse();
                break;
            case 29:
                ApplyClipAngle();
                break;
            case 30:
                ApplyScaleOne();
                break;
            case 31:
                ApplyGray();
                break;
            case 32:
                ApplyPopState();
                break;
            case 33:
                StoreArrayOperand();
                break;
            case 34:
                LoadArrayOperand();
                break;
            case 35:
                ApplyRgbPair();
                break;
            case 36:
                ApplyRandomOffset();
                break;
            case 37:
                ApplyAngleBlend();
                break;
            case 38:
                ApplyScaleOffset();
                break;
            case 39:
                ApplyDuplicateOperand();
                break;
            case 40:
                ApplyMatrixPair();
                break;
            case 41:
                ApplyArrayOperands();
                break;
            case 42:
                ApplyImageRows();
                break;
            case 43:
                ApplyCurveSet();
                break;
            case 44:
                ApplyTwoCurves();
                break;
            case 45:
                ApplyCurveSingle();
                break;
            case 46:
                ApplyMatrixBlock();
                break;
            case 47:
                ApplyEndPath();
                break;
        }
    }

    /// <summary>
    /// Calls CreateGraphicsState first. When at least four values are waiting, PaintGlyphRun takes
    /// four of them. If exactly one value is left, it becomes the width delta. lol.ᜀ() always runs
    /// last.
    /// </summary>
    public void RunContentLoop()
    {
        CreateGraphicsState();
        if (base.ᜃ().ᜇ() >= 4)
        {
            PaintGlyphRun();
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            ApplyWidth(base.ᜃ().ᜄ());
        }

        lol.ᜀ();
    }

    /// <summary>
    /// Reads four values in this order: accent code, base code, Y offset, X offset. The two codes
    /// are cast from double, so fractions are truncated.
    /// </summary>
    public void PaintGlyphRun()
    {
        int accentCode = (int)base.ᜃ().ᜄ();
        int baseCode = (int)base.ᜃ().ᜄ();
        double offsetY = base.ᜃ().ᜄ();
        double offsetX = base.ᜃ().ᜄ();
        // Returns early if lon.Items already holds either code. The codes are added before lookup
        // and removed in finally, so a nested call with the same codes cannot recurse through
        // here.
        if (lon.Items.Contains(accentCode) || lon.Items.Contains(baseCode))
        {
            return;
        }

        lon.Items.Add(accentCode);
        lon.Items.Add(baseCode);
        try
        {
            // The ushort cast keeps only the low 16 bits of each code before lou maps it.
            CharCode accentName = new GlyphName(lou.ᜀ((ushort)accentCode));
            Glyph accentGlyph = lon.GetGlyphByCode(accentName);
            CharCode baseName = new GlyphName(lou.ᜀ((ushort)baseCode));
            Glyph baseGlyph = lon.GetGlyphByCode(baseName);
            double x = 0.0;
            double y = 0.0;
            // x and y take the canvas position plus the offsets only when a base glyph was found.
            // If the base is missing, the accent is drawn at 0,0.
            if (baseGlyph != null)
            {
                x = Canvas.ᜈ() + offsetX;
                y = Canvas.ᜇ() + offsetY;
            }

            if (accentGlyph != null)
            {
                lol.ᜀ(accentGlyph.ᜀ(), x, y);
            }

            if (baseGlyph != null)
            {
                lol.ᜀ(baseGlyph.ᜀ());
            }
        }
        finally
        {
            lon.Items.Remove(accentCode);
            lon.Items.Remove(baseCode);
        }
    }

    /// <summary>
    /// Only when lot.ᜀ() is true, it reads dy and then dx and makes a move to (dx, dy). A single
    /// leftover value is first used as the width delta. Otherwise a string goes to base.ᜅ().ᜀ.
    /// base.ᜃ().ᜅ() runs on both paths.
    /// </summary>
    public void ApplyCurveToFinal()
    {
        CreateGraphicsState();
        if (lot.ᜀ())
        {
            double dy = base.ᜃ().ᜄ();
            double dx = base.ᜃ().ᜄ();
            if (base.ᜃ().ᜇ() == 1)
            {
                ApplyWidth(base.ᜃ().ᜄ());
            }

            PathOperand moveTo = PathFactory.ᜂ(this, dx, dy);
            lol.ᜀ(moveTo);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 0));
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Same pattern as ApplyCurveToFinal, but guarded by lot.ᜁ() and reading one value, so the move
    /// is (dx, 0).
    /// </summary>
    public void ApplyCurveFromInitial()
    {
        CreateGraphicsState();
        if (lot.ᜁ())
        {
            double dx = base.ᜃ().ᜄ();
            if (base.ᜃ().ᜇ() == 1)
            {
                ApplyWidth(base.ᜃ().ᜄ());
            }

            PathOperand moveTo = PathFactory.ᜂ(this, dx, 0.0);
            lol.ᜀ(moveTo);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 13));
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Adds delta to loo.ᜁ().ᜁ and passes the sum to lol.ᜀ with 0 as the second argument. For
    /// example, a base of 500 and a delta of -20 gives 480.
    /// </summary>
    private void ApplyWidth(double delta)
    {
        double width = loo.ᜁ().ᜁ + delta;
        lol.ᜀ(width, 0d);
    }

    /// <summary>
    /// Vertical counterpart of ApplyCurveFromInitial: the single value read is dy, so the move is
    /// (0, dy).
    /// </summary>
    public void ApplyCurveFromStart()
    {
        CreateGraphicsState();
        if (lot.ᜁ())
        {
            double dy = base.ᜃ().ᜄ();
            if (base.ᜃ().ᜇ() == 1)
            {
                ApplyWidth(base.ᜃ().ᜄ());
            }

            PathOperand moveTo = PathFactory.ᜂ(this, 0.0, dy);
            lol.ᜀ(moveTo);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 8));
        }

        base.ᜃ().ᜅ();
    }

    public void ShowTextWithOffset()
    {
        ShowGlyphs(0);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Takes all waiting values into lop and turns them into pairs (dx, dy) from the front, each
    /// passed to lol. It stops before the last trailingCount values and hands those back through
    /// base.ᜃ().ᜀ in their lop order. For example, with count 8 and trailingCount 6, one pair uses
    /// lop[0] and lop[1], and lop[2] to lop[7] are handed back. An odd leftover value is neither
    /// drawn nor returned.
    /// </summary>
    public void ShowGlyphs(int trailingCount)
    {
        int count = PopOperands();
        int index = 0;
        while (index + 2 <= count - trailingCount)
        {
            double dx = lop[index++];
            double dy = lop[index++];
            sprᲃ segment = PathFactory.ᜀ(this, dx, dy);
            lol.ᜀ(segment);
        }

        for (int remaining = trailingCount; remaining > 0; remaining--)
        {
            if (count - remaining >= 0)
            {
                base.ᜃ().ᜀ(lop[count - remaining]);
            }
        }
    }

    public void EnableStroke()
    {
        ApplyAlternatingLines(true);
        base.ᜃ().ᜅ();
    }

    public void DisableStroke()
    {
        ApplyAlternatingLines(false);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Each value moves along one axis only, and the axis alternates after every value. For
    /// example, three values d0, d1, d2 with horizontal true give (d0,0), (0,d1), (d2,0).
    /// </summary>
    private void ApplyAlternatingLines(bool horizontal)
    {
        int count = PopOperands();
        int index = 0;
        while (index < count)
        {
            double delta = lop[index++];
            sprᲃ segment;
            if (horizontal)
            {
                segment = PathFactory.ᜀ(this, delta, 0.0);
            }
            else
            {
                segment = PathFactory.ᜀ(this, 0.0, delta);
            }

            lol.ᜀ(segment);
            horizontal = !horizontal;
        }
    }

    public void ApplyTextPosition()
    {
        ApplyPathOperands(0);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Same layout as ShowGlyphs, but in groups of six, with each group making one CurveSegment.
    /// Incomplete groups before the trailing part are dropped.
    /// </summary>
    public void ApplyPathOperands(int trailingCount)
    {
        int count = PopOperands();
        int index = 0;
        while (index + 6 <= count - trailingCount)
        {
            double dx1 = lop[index++];
            double dy1 = lop[index++];
            double dx2 = lop[index++];
            double dy2 = lop[index++];
            double dx3 = lop[index++];
            double dy3 = lop[index++];
            CurveSegment segment = PathFactory.ᜀ(this, dx1, dy1, dx2, dy2, dx3, dy3);
            lol.ᜀ(segment);
        }

        for (int remaining = trailingCount; remaining > 0; remaining--)
        {
            if (count - remaining >= 0)
            {
                base.ᜃ().ᜀ(lop[count - remaining]);
            }
        }
    }

    /// <summary>
    /// If the value count is not a multiple of four, the first value becomes dy1 of the first curve
    /// only, because dy1 is set back to zero on each pass. Every curve ends with dy3 at zero. For
    /// example, count 9 makes curves from lop[0..4] and lop[5..8]. The loop stops when fewer than
    /// four values remain.
    /// </summary>
    public void ApplyCurveFour()
    {
        int count = PopOperands();
        int index = 0;
        while (index < count)
        {
            double dy1 = 0.0;
            double dy3 = 0.0;
            if (index == 0 && count % 4 > 0)
            {
                dy1 = lop[index++];
            }

            if (index + 4 > count)
            {
                break;
            }

            double dxa = lop[index++];
            double dxb = lop[index++];
            double dyb = lop[index++];
            double dxc = lop[index++];
            CurveSegment segment = PathFactory.ᜀ(this, dxa, dy1, dxb, dyb, dxc, dy3);
            lol.ᜀ(segment);
        }

        base.ᜃ().ᜅ();
    }

    public void EnableFill()
    {
        ApplyDrawMode(true);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// If exactly six values are waiting, five are read, a sixth is discarded, and the five are
    /// handed back in the order they were read. This leaves five values for the loop.
    /// </summary>
    public void ApplyDrawMode(bool horizontalFirst)
    {
        if (base.ᜃ().ᜇ() == 6)
        {
            double[] values = new double[5];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = base.ᜃ().ᜄ();
            }

            base.ᜃ().ᜄ();
            for (int i = 0; i < values.Length; i++)
            {
                base.ᜃ().ᜀ(values[i]);
            }
        }

        int count = PopOperands();
        int index = 0;
        // Groups of four alternate between horizontal-start and vertical-start curves. With
        // horizontalFirst true, groups 0, 2, 4 are horizontal and 1, 3 are vertical; false
        // reverses this. A single extra value left after the last full group becomes the final end
        // offset: dy3 for a vertical group, dx3 for a horizontal one.
        while (index + 4 <= count)
        {
            bool vertical;
            if (horizontalFirst)
            {
                vertical = index / 4 % 2 != 0;
            }
            else
            {
                vertical = index / 4 % 2 == 0;
            }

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
                dy1 = lop[index++];
                dx2 = lop[index++];
                dy2 = lop[index++];
                dx3 = lop[index++];
                if (index == count - 1 && count % 4 > 0)
                {
                    dy3 = lop[index++];
                }
            }
            else
            {
                dy1 = 0.0;
                dx3 = 0.0;
                dx1 = lop[index++];
                dx2 = lop[index++];
                dy2 = lop[index++];
                dy3 = lop[index++];
                if (index == count - 1 && count % 4 > 0)
                {
                    dx3 = lop[index++];
                }
            }

            CurveSegment segment = PathFactory.ᜀ(this, dx1, dy1, dx2, dy2, dx3, dy3);
            lol.ᜀ(segment);
        }
    }

    /// <summary>
    /// Uses every full group of six except that the last two values are kept back. ShowGlyphs then
    /// draws those two as one line.
    /// </summary>
    public void ApplyLineStyleTwo()
    {
        ApplyPathOperands(2);
        ShowGlyphs(0);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Keeps the last six values back while drawing lines from the rest. ApplyPathOperands then
    /// turns those six into one curve.
    /// </summary>
    public void ApplyLineStyleSix()
    {
        ShowGlyphs(6);
        ApplyPathOperands(0);
        base.ᜃ().ᜅ();
    }

    public void ApplyFillRule()
    {
        ApplyDrawMode(false);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Mirror of ApplyCurveFour with the axes swapped. An extra first value becomes dx1 of the
    /// first curve, each curve ends with dx3 at zero, and the fourth value of each group is the
    /// final dy.
    /// </summary>
    public void ApplyCurveTrio()
    {
        int count = PopOperands();
        int index = 0;
        while (index < count)
        {
            double dx1 = 0.0;
            double dx3 = 0.0;
            if (index == 0 && count % 4 > 0)
            {
                dx1 = lop[index++];
            }

            if (index + 4 > count)
            {
                break;
            }

            double dya = lop[index++];
            double dxb = lop[index++];
            double dyb = lop[index++];
            double dyc = lop[index++];
            CurveSegment segment = PathFactory.ᜀ(this, dx1, dya, dxb, dyb, dx3, dyc);
            lol.ᜀ(segment);
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Requires lot.ᜀ(13). The first value read is discarded and the next twelve are assigned from
    /// dy6 back to dx1. They make two full six-value curves.
    /// </summary>
    public void ApplyTwoCurves()
    {
        if (lot.ᜀ(13))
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
            CurveSegment segment = PathFactory.ᜀ(this, dx1, dy1, dx2, dy2, dx3, dy3);
            lol.ᜀ(segment);
            segment = PathFactory.ᜀ(this, dx4, dy4, dx5, dy5, dx6, dy6);
            lol.ᜀ(segment);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 19));
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Seven values, read from dx6 back to dx1, make two curves. Every Y offset is zero except dy2,
    /// so the second curve is purely horizontal.
    /// </summary>
    public void ApplyCurveSet()
    {
        if (lot.ᜀ(7))
        {
            double dx6 = base.ᜃ().ᜄ();
            double dx5 = base.ᜃ().ᜄ();
            double dx4 = base.ᜃ().ᜄ();
            double dx3 = base.ᜃ().ᜄ();
            double dy2 = base.ᜃ().ᜄ();
            double dx2 = base.ᜃ().ᜄ();
            double dx1 = base.ᜃ().ᜄ();
            CurveSegment segment = PathFactory.ᜀ(this, dx1, 0.0, dx2, dy2, dx3, 0.0);
            lol.ᜀ(segment);
            segment = PathFactory.ᜀ(this, dx4, 0.0, dx5, 0.0, dx6, 0.0);
            lol.ᜀ(segment);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 3));
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Nine values make two curves. Only dy1, dy2 and dy5 are read, and both curves end with a zero
    /// Y offset.
    /// </summary>
    public void ApplyCurveSingle()
    {
        if (lot.ᜀ(9))
        {
            double dx6 = base.ᜃ().ᜄ();
            double dy5 = base.ᜃ().ᜄ();
            double dx5 = base.ᜃ().ᜄ();
            double dx4 = base.ᜃ().ᜄ();
            double dx3 = base.ᜃ().ᜄ();
            double dy2 = base.ᜃ().ᜄ();
            double dx2 = base.ᜃ().ᜄ();
            double dy1 = base.ᜃ().ᜄ();
            double dx1 = base.ᜃ().ᜄ();
            CurveSegment segment = PathFactory.ᜀ(this, dx1, dy1, dx2, dy2, dx3, 0.0);
            lol.ᜀ(segment);
            segment = PathFactory.ᜀ(this, dx4, 0.0, dx5, dy5, dx6, 0.0);
            lol.ᜀ(segment);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 3));
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// last is read before the guard, so it is consumed even when lot.ᜀ(10) fails. When the guard
    /// passes, last goes to the larger axis of the summed first five offsets. For example, sumX 10
    /// and sumY -3 put last in dx6. A tie puts it in dy6.
    /// </summary>
    public void ApplyMatrixBlock()
    {
        double last = base.ᜃ().ᜄ();
        if (lot.ᜀ(10))
        {
            double dx6 = 0.0;
            double dy6 = 0.0;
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
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                dx6 = last;
            }
            else
            {
                dy6 = last;
            }

            CurveSegment segment = PathFactory.ᜀ(this, dx1, dy1, dx2, dy2, dx3, dy3);
            lol.ᜀ(segment);
            segment = PathFactory.ᜀ(this, dx4, dy4, dx5, dy5, dx6, dy6);
            lol.ᜀ(segment);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 1));
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// When lot.ᜀ() is true, values are read in pairs until fewer than two remain. These pairs are
    /// not counted in los. A single leftover value becomes the width delta.
    /// </summary>
    public void ApplyTextMatrixOp()
    {
        if (lot.ᜀ())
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
            ApplyWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
    }

    public void ApplyTextLeading()
    {
        if (lot.ᜀ())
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
            ApplyWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Like ApplyTextMatrixOp, but los goes up by one for each pair read. For example, five waiting
    /// values add 2 to los and leave one value for the width.
    /// </summary>
    public void ApplyRenderingIntent()
    {
        if (lot.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            los++;
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
                los++;
            }
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            ApplyWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
    }

    public void ApplyTextOffset()
    {
        if (lot.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            los++;
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
                los++;
            }
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            ApplyWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// No guard. Pairs are read while more than one value remains, and each adds one to los. After
    /// base.ᜃ().ᜅ(), the running total los is rounded up to whole bytes and handed back.
    /// </summary>
    public void ApplyLineWidth()
    {
        while (base.ᜃ().ᜇ() > 1)
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            los++;
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            ApplyWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
        // Rounds los up to groups of eight: 0 gives 0, 8 gives 1, 9 gives 2. The int result is
        // then stored as a double.
        double maskBytes = (los + 7) >> 3;
        base.ᜃ().ᜀ(maskBytes);
    }

    public void ApplyDashPattern()
    {
        while (base.ᜃ().ᜇ() > 1)
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            los++;
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            ApplyWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
        double maskBytes = (los + 7) >> 3;
        base.ᜃ().ᜀ(maskBytes);
    }

    public void ApplyEndPath()
    {
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// The unary handlers below use lot.ᜁ() as their guard, and the binary ones use lot.ᜀ(). When
    /// the guard passes, the result is handed back and the method returns. When it fails, only the
    /// string is sent to base.ᜅ().ᜀ, and no value is handed back.
    /// </summary>
    public void ApplyRotation()
    {
        if (lot.ᜁ())
        {
            double value = base.ᜃ().ᜄ();
            base.ᜃ().ᜀ(GeometryHelper.ᜂ(value));
            return;
        }

        base.ᜅ().ᜀ(PdfNamedAction.b("", 13));
    }

    public void ApplyAngleOperator()
    {
        if (lot.ᜀ())
        {
            // second is read before first, and the helper receives them as (first, second).
            double second = base.ᜃ().ᜄ();
            double first = base.ᜃ().ᜄ();
            double result = GeometryHelper.ᜃ(first, second);
            base.ᜃ().ᜀ(result);
            return;
        }

        base.ᜅ().ᜀ(PdfNamedAction.b("", 16));
    }

    public void ApplyAngleInverse()
    {
        if (lot.ᜀ())
        {
            double second = base.ᜃ().ᜄ();
            double first = base.ᜃ().ᜄ();
            double result = GeometryHelper.ᜂ(first, second);
            base.ᜃ().ᜀ(result);
            return;
        }

        base.ᜅ().ᜀ(PdfNamedAction.b("", 3));
    }

    public void ApplyClipAngle()
    {
        if (lot.ᜀ())
        {
            double second = base.ᜃ().ᜄ();
            double first = base.ᜃ().ᜄ();
            double result = GeometryHelper.ᜁ(first, second);
            base.ᜃ().ᜀ(result);
            return;
        }

        base.ᜅ().ᜀ(PdfNamedAction.b("", 5));
    }

    public void ApplyScaleOne()
    {
        if (lot.ᜁ())
        {
            double value = base.ᜃ().ᜄ();
            double result = GeometryHelper.ᜁ(value);
            base.ᜃ().ᜀ(result);
            return;
        }

        base.ᜅ().ᜀ(PdfNamedAction.b("", 3));
    }

    public void ApplyRandomOffset()
    {
        if (lor == null)
        {
            lor = new Random();
        }

        double value = 0.0;
        // System.Random.NextDouble returns values in [0, 1), and zero is drawn again, so the value
        // handed back is strictly between 0 and 1. lor is created on first use and kept.
        while (value == 0.0)
        {
            value = lor.NextDouble();
        }

        base.ᜃ().ᜀ(value);
    }

    public void ApplyAngleBlend()
    {
        if (lot.ᜀ())
        {
            double second = base.ᜃ().ᜄ();
            double first = base.ᜃ().ᜄ();
            double result = GeometryHelper.ᜀ(first, second);
            base.ᜃ().ᜀ(result);
            return;
        }

        base.ᜅ().ᜀ(PdfNamedAction.b("", 18));
    }

    public void ApplyScaleOffset()
    {
        if (lot.ᜁ())
        {
            double value = base.ᜃ().ᜄ();
            double result = GeometryHelper.ᜀ(value);
            base.ᜃ().ᜀ(result);
            return;
        }

        base.ᜅ().ᜀ(PdfNamedAction.b("", 13));
    }

    public void ApplyPopState()
    {
        base.ᜃ().ᜄ();
    }

    /// <summary>
    /// Hands the two values back in the order they were read: first, then second.
    /// </summary>
    public void ApplyMatrixPair()
    {
        double first = base.ᜃ().ᜄ();
        double second = base.ᜃ().ᜄ();
        base.ᜃ().ᜀ(first);
        base.ᜃ().ᜀ(second);
    }

    /// <summary>
    /// A negative position is treated as 0. A position at or beyond the number of waiting values
    /// hands back 0.0 and leaves the rest untouched. Otherwise every value is restored and
    /// lop[count-1-position] is added again. For example, position 0 repeats lop[count-1].
    /// </summary>
    public void ApplyArrayOperands()
    {
        long position = (long)base.ᜃ().ᜄ();
        if (position < 0)
        {
            position = 0;
        }

        if (position >= base.ᜃ().ᜇ())
        {
            base.ᜃ().ᜀ(0.0);
            return;
        }

        int count = PopOperands();
        double value = lop[count - 1 - position];
        for (int index = 0; index < count; index++)
        {
            base.ᜃ().ᜀ(lop[index]);
        }

        base.ᜃ().ᜀ(value);
    }

    /// <summary>
    /// Reads shift and then span, and returns without further change when span is not between 1 and
    /// the number of waiting values.
    /// </summary>
    public void ApplyImageRows()
    {
        long shift = (long)base.ᜃ().ᜄ();
        long span = (long)base.ᜃ().ᜄ();
        if (span <= 0 || span > base.ᜃ().ᜇ())
        {
            return;
        }

        // The C# remainder keeps the sign of shift, so a negative shift stays negative and goes to
        // the else branch.
        shift %= span;
        int count = PopOperands();
        long start = count - 1 - span;
        for (long index = 0; index < start; index++)
        {
            base.ᜃ().ᜀ(lop[index]);
        }

        if (shift >= 0)
        {
            for (long index = count - 1 - shift; index < count; index++)
            {
                base.ᜃ().ᜀ(lop[index]);
            }

            for (long index = start + 1; index < count - 1 - shift; index++)
            {
                base.ᜃ().ᜀ(lop[index]);
            }
        }
        else
        {
            for (long index = start + Math.Abs(shift) + 1; index < count; index++)
            {
                base.ᜃ().ᜀ(lop[index]);
            }

            for (long index = start + 1; index < start + Math.Abs(shift) + 1; index++)
            {
                base.ᜃ().ᜀ(lop[index]);
            }
        }
    }

    public void ApplyDuplicateOperand()
    {
        double value = base.ᜃ().ᜄ();
        base.ᜃ().ᜀ(value);
        base.ᜃ().ᜀ(value);
    }

    /// <summary>
    /// Reads the index and then the value. An index outside 0 to 31 is ignored without a message,
    /// and the value is still consumed.
    /// </summary>
    public void StoreArrayOperand()
    {
        if (lot.ᜁ())
        {
            int index = (int)base.ᜃ().ᜄ();
            double value = base.ᜃ().ᜄ();
            if (index >= 0 && index < loq.Length)
            {
                loq[index] = value;
            }
        }
    }

    public void LoadArrayOperand()
    {
        if (lot.ᜁ())
        {
            int index = (int)base.ᜃ().ᜄ();
            // Any index outside 0 to 31 returns 0.0 instead of a slot value.
            base.ᜃ().ᜀ(index >= 0 && index < loq.Length ? loq[index] : 0.0);
        }
    }

    /// <summary>
    /// Returns 1.0 only when both values are nonzero, like a logical AND. NaN counts as nonzero.
    /// </summary>
    public void ApplyLineCap()
    {
        if (!lot.ᜀ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 13));
            return;
        }

        double first = base.ᜃ().ᜄ();
        double second = base.ᜃ().ᜄ();
        if (second == 0.0 || first == 0.0)
        {
            base.ᜃ().ᜀ(0.0);
            return;
        }

        base.ᜃ().ᜀ(1.0);
    }

    /// <summary>
    /// Returns 1.0 when either value is nonzero, like a logical OR. It returns 0.0 only when both
    /// equal zero, including -0.0.
    /// </summary>
    public void ApplyLineJoin()
    {
        if (!lot.ᜀ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 16));
            return;
        }

        double first = base.ᜃ().ᜄ();
        double second = base.ᜃ().ᜄ();
        if (second != 0.0 || first != 0.0)
        {
            base.ᜃ().ᜀ(1.0);
            return;
        }

        base.ᜃ().ᜀ(0.0);
    }

    /// <summary>
    /// Returns 1.0 for zero and 0.0 otherwise, like a logical NOT. NaN gives 0.0.
    /// </summary>
    public void ApplyColorSpace()
    {
        if (!lot.ᜁ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 2));
            return;
        }

        double value = base.ᜃ().ᜄ();
        if (value == 0.0)
        {
            base.ᜃ().ᜀ(1.0);
            return;
        }

        base.ᜃ().ᜀ(0.0);
    }

    /// <summary>
    /// Returns 1.0 only when the two values are equal. NaN never equals anything, so it gives 0.0.
    /// </summary>
    public void ApplyGray()
    {
        if (!lot.ᜀ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 8));
            return;
        }

        double first = base.ᜃ().ᜄ();
        double second = base.ᜃ().ᜄ();
        if (second != first)
        {
            base.ᜃ().ᜀ(0.0);
            return;
        }

        base.ᜃ().ᜀ(1.0);
    }

    public void ApplyRgbPair()
    {
        if (!lot.ᜀ(4))
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 7));
            return;
        }

        double limit = base.ᜃ().ᜄ();
        double value = base.ᜃ().ᜄ();
        double whenGreater = base.ᜃ().ᜄ();
        double otherwise = base.ᜃ().ᜄ();
        // The negated test is also true when either value is NaN, so NaN input selects
        // whenGreater.
        if (!(value <= limit))
        {
            base.ᜃ().ᜀ(whenGreater);
            return;
        }

        base.ᜃ().ᜀ(otherwise);
    }

    /// <summary>
    /// The value read plus the offset from loo.ᜀ().ᜀ() must lie within loo.ᜃ().ᜅ(). Otherwise the
    /// call returns silently. The chosen range is loaded into lom and passed to ᜀ, and lom.ᜁ() runs
    /// in finally even if that call throws.
    /// </summary>
    public void ApplyFormXObject()
    {
        if (!lot.ᜁ())
        {
            return;
        }

        int index = (int)base.ᜃ().ᜄ();
        index += loo.ᜀ().ᜀ();
        if (index < 0 || index >= loo.ᜃ().ᜅ())
        {
            return;
        }

        try
        {
            loo.ᜃ().ᜀ(index, out int offset, out int length);
            lom.ᜀ(loo.ᜃ().ᜀ(), offset, length);
            ᜀ(lom);
        }
        finally
        {
            lom.ᜁ();
        }
    }

    /// <summary>
    /// Same steps as ApplyFormXObject, but the offset, the bounds and the data come from lon.Cmap.
    /// </summary>
    public void ApplyImageXObject()
    {
        if (!lot.ᜁ())
        {
            return;
        }

        int index = (int)base.ᜃ().ᜄ();
        index += lon.Cmap.ᜅ().ᜀ();
        if (index < 0 || index >= lon.Cmap.ᜈ().ᜅ())
        {
            return;
        }

        try
        {
            lon.Cmap.ᜈ().ᜀ(index, out int offset, out int length);
            lom.ᜀ(lon.Cmap.ᜈ().ᜀ(), offset, length);
            ᜀ(lom);
        }
        finally
        {
            lom.ᜁ();
        }
    }

    public void ApplyNoOp()
    {
    }

    /// <summary>
    /// Captures the count first, then fills lop from index count-1 down to 0. Each value read is
    /// stored at the current ᜇ()-1, which keeps the order that ᜇ() reports. lop grows when count
    /// exceeds its length and is never shrunk, so entries past count can hold values from earlier
    /// calls.
    /// </summary>
    private int PopOperands()
    {
        int count = base.ᜃ().ᜇ();
        if (count > lop.Length)
        {
            lop = new double[count];
        }

        while (base.ᜃ().ᜇ() > 0)
        {
            lop[base.ᜃ().ᜇ() - 1] = base.ᜃ().ᜄ();
        }

        return count;
    }

    /// <summary>
    /// Gives lol the result of PathFactory.ᜀ(this) only when it is not null.
    /// </summary>
    public void CreateGraphicsState()
    {
        PdfObjectReference state = PathFactory.ᜀ(this);
        if (state != null)
        {
            lol.ᜀ(state);
        }
    }
}
