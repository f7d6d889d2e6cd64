/*
 * Interprets a stream of named operators, each turning values read through ᜃ() into segments for a
 * SurfaceWriter or into new values pushed back through ᜃ().ᜀ. DispatchOperator maps a name to a
 * numeric code through a dictionary it builds on first use, then calls the one handler for that
 * code; a null or unknown name changes nothing. Path handlers often copy every pending value into
 * the operands buffer through CollectOperands, build segments with SegmentFactory and pass each
 * one to writer. Arithmetic and comparison handlers check their input through argumentCheck and
 * report failures through ᜅ().ᜀ. InitializeState resets writer, both buffers, hintCount and
 * argumentCheck, and DrawPatternFill, ApplyNestedContentRun and ApplyFormXObject reach other
 * sequences through font, glyphData and subroutineRequest.
 */
using System;
using System.Collections.Generic;

internal class PageContentParser : ActionBase
{
    /// <summary>
    /// Shared by every instance and filled once in the static constructor; DrawPatternFill looks up
    /// entries in it by 16-bit codes.
    /// </summary>
    private static OperatorTable operatorTable;
    /// <summary>
    /// Replaced on every InitializeState, so segments written before a reset stay with the earlier
    /// writer instance.
    /// </summary>
    private SurfaceWriter writer;
    /// <summary>
    /// One request object reused by both nested-run handlers; each of them resets it with ᜁ in a
    /// finally block once the run returns or throws.
    /// </summary>
    private ActionRequest subroutineRequest;
    private FontBase font;
    private GlyphData glyphData;
    /// <summary>
    /// Scratch buffer for CollectOperands, which writes at index ᜃ().ᜇ() minus one, so more than 48
    /// pending values raise IndexOutOfRangeException.
    /// </summary>
    private double[] operands;
    /// <summary>
    /// Thirty-two slots written by StoreArrayValue and read by LoadArrayValue; both check the
    /// index, and InitializeState replaces the array with a fresh zero-filled one.
    /// </summary>
    private double[] transientArray;
    /// <summary>
    /// Created on the first PushRandomValue call and kept across InitializeState, so later values
    /// continue the same sequence.
    /// </summary>
    private Random random;
    /// <summary>
    /// Running count of value pairs consumed by the four pair-counting handlers; only
    /// InitializeState sets it back to zero.
    /// </summary>
    private int hintCount;
    /// <summary>
    /// Built from ᜃ() in InitializeState; the results of its ᜀ(), ᜁ() and ᜀ(int) calls decide
    /// whether a handler reads its values or reports a failure.
    /// </summary>
    private sprỂ argumentCheck;
    private DocumentSource source;

    /// <summary>
    /// Stores the three collaborators before calling InitializeState, because that method builds
    /// writer from source and must see it already set.
    /// </summary>
    public PageContentParser(IContext context, FontBase font, GlyphData glyphData, DocumentSource source) :
        base(context)
    {
        this.subroutineRequest = new ActionRequest();
        this.font = font;
        this.glyphData = glyphData;
        this.source = source;
        this.InitializeState();
    }

    /// <summary>
    /// Puts the instance back into its starting state so it can run another sequence; the point
    /// passed through ᜂ().ᜀ().ᜀ is the origin (0, 0).
    /// </summary>
    public void InitializeState()
    {
        ((ActionBase)this).ᜂ().ᜀ().ᜀ(new PointD(0d, 0d));
        // Needs source, so InitializeState must not run before the constructor has stored it.
        this.writer = new SurfaceWriter(this.source);
        // Fresh arrays are allocated here, so values left in them by an earlier sequence are not
        // carried over.
        this.operands = new double[48];
        this.transientArray = new double[32];
        this.hintCount = 0;
        this.argumentCheck = new sprỂ(((ActionBase)this).ᜃ());
    }

    /// <summary>
    /// Runs once for the type before its first use, so DrawPatternFill can always rely on
    /// operatorTable being filled.
    /// </summary>
    static PageContentParser()
    {
        PageContentParser.operatorTable = new OperatorTable();
        PageContentParser.operatorTable.ᜀ();
    }

    /// <summary>
    /// Returns the same source that writer was built from; DrawPatternFill reads ᜈ() and ᜇ() from
    /// it to place an accent.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public DocumentSource GetCanvas()
    {
        return this.source;
    }

    /// <summary>
    /// Picks a handler by name; the name is checked first, so a null never reaches the dictionary
    /// lookup, which would throw ArgumentNullException.
    /// </summary>
    public override void DispatchOperator(string operatorName)
    {
        if (operatorName == null)
        {
            return;
        }
        // The table lives in a static field, so the first call from any instance builds it and
        // every later call reuses it.
        if (CssKeywordCache.ᡴ == null)
        {
            CssKeywordCache.ᡴ = new Dictionary<string, int>(48)
            {
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 6 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 7 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 8 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 9 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 10 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 11 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 12 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 13 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 14 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 15 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 16 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 17 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 18 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 19 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 20 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 21 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 22 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 23 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 24 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 25 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 26 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 27 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 28 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 29 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 30 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 31 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 32 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 33 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 34 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 35 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 36 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 37 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 38 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 39 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 40 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 41 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 42 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 43 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 44 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 45 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 46 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 47 }
            };
        }
        // A name absent from the table is ignored silently, leaving every pending value and all
        // state untouched.
        int code;
        if (!CssKeywordCache.ᡴ.TryGetValue(operatorName, out code))
        {
            return;
        }
        // Each code from 0 to 47 calls one handler and returns at once, so at most one handler
        // runs per name.
        switch (code)
        {
            case 0:
                this.ApplyMoveTo();
                return;
            case 1:
                this.ApplyLineTo();
                return;
            case 2:
                this.ApplyCurveV();
                return;
            case 3:
                this.FinishPath();
                return;
            case 4:
                this.EnableStroke();
                return;
            case 5:
                this.DisableStroke();
                return;
            case 6:
                this.ResetLineSettings();
                return;
            case 7:
                this.ApplyNestedContentRun();
                return;
            case 8:
                // This code is accepted but does nothing, so its name is consumed without reading
                // any value.
                this.NoOp();
                return;
            case 9:
                this.ProcessPendingOperands();
                return;
            case 10:
                this.ApplyTextOperator();
                return;
            case 11:
                this.ApplyVerticalLine();
                return;
            case 12:
                this.ApplyLineSegment();
                return;
            case 13:
                this.ApplyCurveOperator();
                return;
            case 14:
                this.ApplyLineOperator();
                return;
            case 15:
                this.ApplyHorizontalLine();
                return;
            case 16:
                this.ClipPathWithRule();
                return;
            case 17:
                this.ApplyNonZeroClip();
                return;
            case 18:
                this.ApplyCubicSequence();
                return;
            case 19:
                this.ApplyBezierSequence();
                return;
            case 20:
                this.ApplyFormXObject();
                return;
            case 21:
                this.PaintWithoutStroke();
                return;
            case 22:
                this.PaintPath();
                return;
            case 23:
                this.ApplyCompareEqual();
                return;
            case 24:
                this.ApplyConditional();
                return;
            case 25:
                this.ApplyIsZero();
                return;
            case 26:
                this.ApplyNegate();
                return;
            case 27:
                this.ApplyAngle();
                return;
            case 28:
                this.ApplyMinMath();
                return;
            case 29:
                this.ApplyMaxMath();
                return;
            case 30:
                this.ApplyAbs();
                return;
            case 31:
                this.ApplyEqualityTest();
                return;
            case 32:
                this.ApplyPopOperand();
                return;
            case 33:
                this.StoreArrayValue();
                return;
            case 34:
                this.LoadArrayValue();
                return;
            case 35:
                this.ApplyLessEqual();
                return;
            case 36:
                this.PushRandomValue();
                return;
            case 37:
                this.ApplyPowerMath();
                return;
            case 38:
                this.ApplyCeilingMath();
                return;
            case 39:
                this.ApplyDuplicateOperand();
                return;
            case 40:
                this.ApplySwapOperands();
                return;
            case 41:
                this.ApplyStackIndexCopy();
                return;
            case 42:
                this.ApplyRotateStack();
                return;
            case 43:
                this.ApplyCurveTo();
                return;
            case 44:
                this.ApplyCurveSequence();
                return;
            case 45:
                this.ApplyBoundedCurve();
                return;
            case 46:
                this.ApplyRoundedRect();
                return;
            case 47:
                this.ApplyEndPath();
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// After emitting any pending shape, four or more pending values are taken by DrawPatternFill,
    /// and a count of exactly 1, checked again after that call, goes to ApplyWidth; the final
    /// writer.ᜀ() call takes no arguments and runs in every case.
    /// </summary>
    public void ProcessPendingOperands()
    {
        this.EmitPendingShape();
        if (((ActionBase)this).ᜃ().ᜇ() >= 4)
        {
            this.DrawPatternFill();
        }
        if (((ActionBase)this).ᜃ().ᜇ() == 1)
        {
            this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
        }
        this.writer.ᜀ();
    }

    /// <summary>
    /// Reads four values in this order: accent code, base code, vertical offset, horizontal offset.
    /// While either code is already in font.Entries(), it returns at once, so a lookup that reaches
    /// this method again for the same code stops there instead of recursing.
    /// </summary>
    public void DrawPatternFill()
    {
        int accentCode = (int)((ActionBase)this).ᜃ().ᜄ();
        int baseCode = (int)((ActionBase)this).ᜃ().ᜄ();
        double offsetY = ((ActionBase)this).ᜃ().ᜄ();
        double offsetX = ((ActionBase)this).ᜃ().ᜄ();
        // This check runs before anything is added, so an early return leaves font.Entries()
        // exactly as it was.
        if (this.font.Entries().Contains((object)accentCode) || this.font.Entries().Contains((object)baseCode))
        {
            return;
        }
        this.font.Entries().Add((object)accentCode);
        this.font.Entries().Add((object)baseCode);
        // The finally block removes both codes even if a lookup or write throws, so one failure
        // does not block those codes later.
        try
        {
            // The cast to ushort keeps the low 16 bits, so in an unchecked context a code of 65537
            // looks up the same entry as 1.
            CacheKey accentKey = new KeyedItem(PageContentParser.operatorTable.ᜀ((int)(ushort)accentCode));
            DocumentSource accentGlyph = this.font.ᜁ(accentKey);
            CacheKey baseKey = new KeyedItem(PageContentParser.operatorTable.ᜀ((int)(ushort)baseCode));
            DocumentSource baseGlyph = this.font.ᜁ(baseKey);
            double _tx = 0d;
            double _ty = 0d;
            // The offset is applied only when the base glyph exists; without it the accent is
            // written at (0, 0).
            if (baseGlyph != null)
            {
                _tx = this.GetCanvas().ᜈ() + offsetX;
                _ty = this.GetCanvas().ᜇ() + offsetY;
            }
            if (accentGlyph != null)
            {
                this.writer.ᜀ(accentGlyph.ᜀ(), _tx, _ty);
            }
            // The base glyph is written with no offset, after the accent, so a base that exists is
            // always drawn after the accent.
            if (baseGlyph != null)
            {
                this.writer.ᜀ(baseGlyph.ᜀ());
            }
        }
        finally
        {
            this.font.Entries().Remove((object)accentCode);
            this.font.Entries().Remove((object)baseCode);
        }
    }

    /// <summary>
    /// Reads y and then x, so the later of the two values is taken first; a single value left over
    /// after that goes to ApplyWidth before the segment is built with SegmentFactory.ᜂ.
    /// </summary>
    public void ApplyCurveOperator()
    {
        this.EmitPendingShape();
        // On failure only the report is made and no value is read, but ᜃ().ᜅ() still runs below in
        // both branches.
        if (!this.argumentCheck.ᜀ())
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        else
        {
            double _y = ((ActionBase)this).ᜃ().ᜄ();
            double _x = ((ActionBase)this).ᜃ().ᜄ();
            if (((ActionBase)this).ᜃ().ᜇ() == 1)
            {
                this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
            }
            CoordinatePair _spr = SegmentFactory.ᜂ(this, _x, _y);
            this.writer.ᜀ(_spr);
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Reads a single value as x and builds the segment with y fixed at 0; a second leftover value
    /// becomes the width first.
    /// </summary>
    public void ApplyLineOperator()
    {
        this.EmitPendingShape();
        if (!this.argumentCheck.ᜁ())
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        else
        {
            double _x = ((ActionBase)this).ᜃ().ᜄ();
            if (((ActionBase)this).ᜃ().ᜇ() == 1)
            {
                this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
            }
            CoordinatePair _spr = SegmentFactory.ᜂ(this, _x, 0d);
            this.writer.ᜀ(_spr);
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Adds glyphData.ᜁ().ᜁ to the value, so a base of 500 and a value of 30 write a width of 530
    /// with 0 as the second argument.
    /// </summary>
    private void ApplyWidth(double value)
    {
        double width = this.glyphData.ᜁ().ᜁ + value;
        this.writer.ᜀ(width, 0d);
    }

    /// <summary>
    /// Mirror of ApplyLineOperator: the single value becomes y while x is fixed at 0.
    /// </summary>
    public void ApplyCurveV()
    {
        this.EmitPendingShape();
        if (!this.argumentCheck.ᜁ())
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        else
        {
            double _y = ((ActionBase)this).ᜃ().ᜄ();
            if (((ActionBase)this).ᜃ().ᜇ() == 1)
            {
                this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
            }
            CoordinatePair _spr = SegmentFactory.ᜂ(this, 0d, _y);
            this.writer.ᜀ(_spr);
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Turns every pending value into point segments and keeps none of them back.
    /// </summary>
    public void FinishPath()
    {
        this.DrawPathSegments(0);
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Consumes values in (x, y) pairs from the bottom of the buffer up to count minus
    /// trailingCount, then pushes the last trailingCount values back in their original order. With
    /// 8 values and 6 kept, one segment is built from indices 0 and 1 and indices 2 to 7 are pushed
    /// back.
    /// </summary>
    public void DrawPathSegments(int trailingCount)
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count - trailingCount)
        {
            double _x = this.operands[index++];
            double _y = this.operands[index++];
            PathSegment segment = SegmentFactory.ᜀ((IContext)this, _x, _y);
            this.writer.ᜀ(segment);
        }
        if (trailingCount <= 0)
        {
            return;
        }
        for (int remaining = trailingCount; remaining > 0; remaining--)
        {
            // Guards a count smaller than trailingCount: with 4 values and 6 kept, the loop above
            // never runs and only indices 0 to 3 are pushed back.
            if (count - remaining >= 0)
            {
                ((ActionBase)this).ᜃ().ᜀ(this.operands[count - remaining]);
            }
        }
    }

    public void EnableStroke()
    {
        this.ApplyAlternatingLines(true);
        ((ActionBase)this).ᜃ().ᜅ();
    }

    public void DisableStroke()
    {
        this.ApplyAlternatingLines(false);
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Each value becomes one segment on a single axis, and the axis flips after every value; with
    /// true and values 10, 20, 30 the segments are (10, 0), (0, 20) and (30, 0).
    /// </summary>
    private void ApplyAlternatingLines(bool horizontal)
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            double delta = this.operands[index++];
            PathSegment segment;
            if (horizontal)
            {
                segment = SegmentFactory.ᜀ((IContext)this, delta, 0d);
            }
            else
            {
                segment = SegmentFactory.ᜀ((IContext)this, 0d, delta);
            }
            this.writer.ᜀ(segment);
            horizontal = !horizontal;
        }
    }

    public void ResetLineSettings()
    {
        this.ApplyRectSegments(0);
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Same consume-then-keep pattern as DrawPathSegments, but six values form each BezierSegment.
    /// </summary>
    public void ApplyRectSegments(int trailingCount)
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count - trailingCount)
        {
            double _x0 = this.operands[index++];
            double _y0 = this.operands[index++];
            double _x1 = this.operands[index++];
            double _y1 = this.operands[index++];
            double _x2 = this.operands[index++];
            double _y2 = this.operands[index++];
            BezierSegment _spr = SegmentFactory.ᜀ((IContext)this, _x0, _y0, _x1, _y1, _x2, _y2);
            this.writer.ᜀ(_spr);
        }
        if (trailingCount <= 0)
        {
            return;
        }
        for (int remaining = trailingCount; remaining > 0; remaining--)
        {
            if (count - remaining >= 0)
            {
                ((ActionBase)this).ᜃ().ᜀ(this.operands[count - remaining]);
            }
        }
    }

    /// <summary>
    /// Takes groups of four as x1, x2, y2, x3 with y1 and y3 at 0; when the count is not a multiple
    /// of 4, the first group takes one extra leading value as y1. With five values a, b, c, d, e
    /// the segment is (b, a, c, d, e, 0).
    /// </summary>
    public void ApplyBezierSequence()
    {
        int _cnt = this.CollectOperands();
        int index = 0;
        while (index < _cnt)
        {
            double _y1 = 0d;
            double _y3 = 0d;
            if (index == 0 && _cnt % 4 > 0)
            {
                _y1 = this.operands[index++];
            }
            double _x1 = this.operands[index++];
            double _x2 = this.operands[index++];
            double _y2 = this.operands[index++];
            double _x3 = this.operands[index++];
            BezierSegment _spr = SegmentFactory.ᜀ((IContext)this, _x1, _y1, _x2, _y2, _x3, _y3);
            this.writer.ᜀ(_spr);
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    public void PaintPath()
    {
        this.PaintPathSegments(true);
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// A count of exactly 6 first drops one value: five are read and saved, the sixth read is
    /// thrown away, and the five are pushed back in the order they were read.
    /// </summary>
    public void PaintPathSegments(bool startVertical)
    {
        if (((ActionBase)this).ᜃ().ᜇ() == 6)
        {
            double[] saved = new double[5];
            for (int i = 0; i < saved.Length; i++)
            {
                saved[i] = ((ActionBase)this).ᜃ().ᜄ();
            }
            ((ActionBase)this).ᜃ().ᜄ();
            for (int i = 0; i < saved.Length; i++)
            {
                ((ActionBase)this).ᜃ().ᜀ(saved[i]);
            }
        }
        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            bool vertical;
            // A true flag makes the group at index 0 use the horizontal form and the group at
            // index 4 the vertical form; false swaps them, and groups keep alternating every four
            // values.
            if (startVertical)
            {
                vertical = index / 4 % 2 != 0;
            }
            else
            {
                vertical = index / 4 % 2 == 0;
            }
            double _x1;
            double _y1;
            double _x2;
            double _y2;
            double _x3;
            double _y3;
            if (vertical)
            {
                _x1 = 0d;
                _y3 = 0d;
                _y1 = this.operands[index++];
                _x2 = this.operands[index++];
                _y2 = this.operands[index++];
                _x3 = this.operands[index++];
                // Only a final group with exactly one extra value takes it as the end coordinate:
                // with 9 values the group at index 4 ends at index 8 == count - 1, and 9 % 4 is 1.
                if (index == count - 1 && count % 4 > 0)
                {
                    _y3 = this.operands[index++];
                }
            }
            else
            {
                _y1 = 0d;
                _x3 = 0d;
                _x1 = this.operands[index++];
                _x2 = this.operands[index++];
                _y2 = this.operands[index++];
                _y3 = this.operands[index++];
                if (index == count - 1 && count % 4 > 0)
                {
                    _x3 = this.operands[index++];
                }
            }
            BezierSegment _spr = SegmentFactory.ᜀ((IContext)this, _x1, _y1, _x2, _y2, _x3, _y3);
            this.writer.ᜀ(_spr);
        }
    }

    /// <summary>
    /// ApplyRectSegments keeps the last two values back, and DrawPathSegments then turns them into
    /// one point segment; 8 values give one curve followed by one point.
    /// </summary>
    public void ClipPathWithRule()
    {
        this.ApplyRectSegments(2);
        this.DrawPathSegments(0);
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Reverse of ClipPathWithRule: points come first and the last six values become one final
    /// curve, so 10 values give two points and then one curve.
    /// </summary>
    public void ApplyNonZeroClip()
    {
        this.DrawPathSegments(6);
        this.ApplyRectSegments(0);
        ((ActionBase)this).ᜃ().ᜅ();
    }

    public void PaintWithoutStroke()
    {
        this.PaintPathSegments(false);
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Mirror of ApplyBezierSequence: an extra leading value goes to x1, each group supplies y1,
    /// x2, y2, y3, and x3 stays 0.
    /// </summary>
    public void ApplyCubicSequence()
    {
        int _cnt = this.CollectOperands();
        int index = 0;
        while (index < _cnt)
        {
            double _x1 = 0d;
            double _x3 = 0d;
            if (index == 0 && _cnt % 4 > 0)
            {
                _x1 = this.operands[index++];
            }
            double _y1 = this.operands[index++];
            double _x2 = this.operands[index++];
            double _y2 = this.operands[index++];
            double _y3 = this.operands[index++];
            BezierSegment _spr = SegmentFactory.ᜀ((IContext)this, _x1, _y1, _x2, _y2, _x3, _y3);
            this.writer.ᜀ(_spr);
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Needs the check to pass with 13; the first value read is discarded and the other twelve are
    /// read from last to first, so the earliest-pushed pair ends up as x1 and y1 of the first
    /// segment.
    /// </summary>
    public void ApplyCurveSequence()
    {
        if (this.argumentCheck.ᜀ(13))
        {
            ((ActionBase)this).ᜃ().ᜄ();
            double _y6 = ((ActionBase)this).ᜃ().ᜄ();
            double _x6 = ((ActionBase)this).ᜃ().ᜄ();
            double _y5 = ((ActionBase)this).ᜃ().ᜄ();
            double _x5 = ((ActionBase)this).ᜃ().ᜄ();
            double _y4 = ((ActionBase)this).ᜃ().ᜄ();
            double _x4 = ((ActionBase)this).ᜃ().ᜄ();
            double _y3 = ((ActionBase)this).ᜃ().ᜄ();
            double _x3 = ((ActionBase)this).ᜃ().ᜄ();
            double _y2 = ((ActionBase)this).ᜃ().ᜄ();
            double _x2 = ((ActionBase)this).ᜃ().ᜄ();
            double _y1 = ((ActionBase)this).ᜃ().ᜄ();
            double _x1 = ((ActionBase)this).ᜃ().ᜄ();
            BezierSegment _spr = SegmentFactory.ᜀ((IContext)this, _x1, _y1, _x2, _y2, _x3, _y3);
            this.writer.ᜀ(_spr);
            _spr = SegmentFactory.ᜀ((IContext)this, _x4, _y4, _x5, _y5, _x6, _y6);
            this.writer.ᜀ(_spr);
        }
        else
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Seven values build two segments; only the second value read back from the start, y2, leaves
    /// the horizontal line, and every other y coordinate is 0.
    /// </summary>
    public void ApplyCurveTo()
    {
        if (this.argumentCheck.ᜀ(7))
        {
            double _y6 = 0d;
            double _x6 = ((ActionBase)this).ᜃ().ᜄ();
            double _y5 = 0d;
            double _x5 = ((ActionBase)this).ᜃ().ᜄ();
            double _y4 = 0d;
            double _x4 = ((ActionBase)this).ᜃ().ᜄ();
            double _y3 = 0d;
            double _x3 = ((ActionBase)this).ᜃ().ᜄ();
            double _y2 = ((ActionBase)this).ᜃ().ᜄ();
            double _x2 = ((ActionBase)this).ᜃ().ᜄ();
            double _y1 = 0d;
            double _x1 = ((ActionBase)this).ᜃ().ᜄ();
            BezierSegment _spr = SegmentFactory.ᜀ((IContext)this, _x1, _y1, _x2, _y2, _x3, _y3);
            this.writer.ᜀ(_spr);
            _spr = SegmentFactory.ᜀ((IContext)this, _x4, _y4, _x5, _y5, _x6, _y6);
            this.writer.ᜀ(_spr);
        }
        else
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Nine values build two segments; y3, y4 and y6 are fixed at 0, while y1, y2 and y5 come from
    /// the input.
    /// </summary>
    public void ApplyBoundedCurve()
    {
        if (this.argumentCheck.ᜀ(9))
        {
            double _y6 = 0d;
            double _x6 = ((ActionBase)this).ᜃ().ᜄ();
            double _y5 = ((ActionBase)this).ᜃ().ᜄ();
            double _x5 = ((ActionBase)this).ᜃ().ᜄ();
            double _y4 = 0d;
            double _x4 = ((ActionBase)this).ᜃ().ᜄ();
            double _y3 = 0d;
            double _x3 = ((ActionBase)this).ᜃ().ᜄ();
            double _y2 = ((ActionBase)this).ᜃ().ᜄ();
            double _x2 = ((ActionBase)this).ᜃ().ᜄ();
            double _y1 = ((ActionBase)this).ᜃ().ᜄ();
            double _x1 = ((ActionBase)this).ᜃ().ᜄ();
            BezierSegment _spr = SegmentFactory.ᜀ((IContext)this, _x1, _y1, _x2, _y2, _x3, _y3);
            this.writer.ᜀ(_spr);
            _spr = SegmentFactory.ᜀ((IContext)this, _x4, _y4, _x5, _y5, _x6, _y6);
            this.writer.ᜀ(_spr);
        }
        else
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// The last value is read before the check, so it is consumed even when the check fails and the
    /// failure is reported.
    /// </summary>
    public void ApplyRoundedRect()
    {
        double last = ((ActionBase)this).ᜃ().ᜄ();
        if (!this.argumentCheck.ᜀ(10))
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        else
        {
            double _y6 = 0d;
            double _x6 = 0d;
            double _y5 = ((ActionBase)this).ᜃ().ᜄ();
            double _x5 = ((ActionBase)this).ᜃ().ᜄ();
            double _y4 = ((ActionBase)this).ᜃ().ᜄ();
            double _x4 = ((ActionBase)this).ᜃ().ᜄ();
            double _y3 = ((ActionBase)this).ᜃ().ᜄ();
            double _x3 = ((ActionBase)this).ᜃ().ᜄ();
            double _y2 = ((ActionBase)this).ᜃ().ᜄ();
            double _x2 = ((ActionBase)this).ᜃ().ᜄ();
            double _y1 = ((ActionBase)this).ᜃ().ᜄ();
            double _x1 = ((ActionBase)this).ᜃ().ᜄ();
            double sumX = _x1 + _x2 + _x3 + _x4 + _x5;
            double sumY = _y1 + _y2 + _y3 + _y4 + _y5;
            // The final value goes to whichever axis moved further across the first five points:
            // sums of 50 in x and -20 in y give x6 = last and y6 = 0, and a tie puts it on y6.
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                _x6 = last;
            }
            else
            {
                _y6 = last;
            }
            BezierSegment _spr = SegmentFactory.ᜀ((IContext)this, _x1, _y1, _x2, _y2, _x3, _y3);
            this.writer.ᜀ(_spr);
            _spr = SegmentFactory.ᜀ((IContext)this, _x4, _y4, _x5, _y5, _x6, _y6);
            this.writer.ᜀ(_spr);
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Discards values in pairs and builds no segments; only a single value left at the end is
    /// used, as a width.
    /// </summary>
    public void ApplyMoveTo()
    {
        if (this.argumentCheck.ᜀ())
        {
            ((ActionBase)this).ᜃ().ᜄ();
            ((ActionBase)this).ᜃ().ᜄ();
            while (((ActionBase)this).ᜃ().ᜇ() >= 2)
            {
                ((ActionBase)this).ᜃ().ᜄ();
                ((ActionBase)this).ᜃ().ᜄ();
            }
        }
        if (((ActionBase)this).ᜃ().ᜇ() == 1)
        {
            this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Same discarding as ApplyMoveTo: pairs are dropped and only a lone leftover value reaches
    /// ApplyWidth.
    /// </summary>
    public void ApplyLineTo()
    {
        if (this.argumentCheck.ᜀ())
        {
            ((ActionBase)this).ᜃ().ᜄ();
            ((ActionBase)this).ᜃ().ᜄ();
            while (((ActionBase)this).ᜃ().ᜇ() >= 2)
            {
                ((ActionBase)this).ᜃ().ᜄ();
                ((ActionBase)this).ᜃ().ᜄ();
            }
        }
        if (((ActionBase)this).ᜃ().ᜇ() == 1)
        {
            this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Like ApplyMoveTo, but each discarded pair adds one to hintCount; five values add 2 and leave
    /// one for the width.
    /// </summary>
    public void ApplyTextOperator()
    {
        if (this.argumentCheck.ᜀ())
        {
            ((ActionBase)this).ᜃ().ᜄ();
            ((ActionBase)this).ᜃ().ᜄ();
            this.hintCount++;
            while (((ActionBase)this).ᜃ().ᜇ() >= 2)
            {
                ((ActionBase)this).ᜃ().ᜄ();
                ((ActionBase)this).ᜃ().ᜄ();
                this.hintCount++;
            }
        }
        if (((ActionBase)this).ᜃ().ᜇ() == 1)
        {
            this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Identical in effect to ApplyTextOperator: pairs add to hintCount and a lone leftover becomes
    /// the width.
    /// </summary>
    public void ApplyHorizontalLine()
    {
        if (this.argumentCheck.ᜀ())
        {
            ((ActionBase)this).ᜃ().ᜄ();
            ((ActionBase)this).ᜃ().ᜄ();
            this.hintCount++;
            while (((ActionBase)this).ᜃ().ᜇ() >= 2)
            {
                ((ActionBase)this).ᜃ().ᜄ();
                ((ActionBase)this).ᜃ().ᜄ();
                this.hintCount++;
            }
        }
        if (((ActionBase)this).ᜃ().ᜇ() == 1)
        {
            this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
        }
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// Drops pairs without consulting argumentCheck, counting each into hintCount, then pushes
    /// hintCount divided by 8 and rounded up: 8 gives 1 and 9 gives 2.
    /// </summary>
    public void ApplyVerticalLine()
    {
        while (((ActionBase)this).ᜃ().ᜇ() > 1)
        {
            ((ActionBase)this).ᜃ().ᜄ();
            ((ActionBase)this).ᜃ().ᜄ();
            this.hintCount++;
        }
        if (((ActionBase)this).ᜃ().ᜇ() == 1)
        {
            this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
        }
        ((ActionBase)this).ᜃ().ᜅ();
        ((ActionBase)this).ᜃ().ᜀ((double)(this.hintCount + 7 >> 3));
    }

    /// <summary>
    /// Same logic as ApplyVerticalLine, including the rounded-up count pushed at the end.
    /// </summary>
    public void ApplyLineSegment()
    {
        while (((ActionBase)this).ᜃ().ᜇ() > 1)
        {
            ((ActionBase)this).ᜃ().ᜄ();
            ((ActionBase)this).ᜃ().ᜄ();
            this.hintCount++;
        }
        if (((ActionBase)this).ᜃ().ᜇ() == 1)
        {
            this.ApplyWidth(((ActionBase)this).ᜃ().ᜄ());
        }
        ((ActionBase)this).ᜃ().ᜅ();
        ((ActionBase)this).ᜃ().ᜀ((double)(this.hintCount + 7 >> 3));
    }

    /// <summary>
    /// Runs only ᜃ().ᜅ() and builds no segment.
    /// </summary>
    public void ApplyEndPath()
    {
        ((ActionBase)this).ᜃ().ᜅ();
    }

    /// <summary>
    /// One value in, one value out through MathZalnenor.ᜂ; when the check fails nothing is read and
    /// a report is made instead.
    /// </summary>
    public void ApplyNegate()
    {
        if (this.argumentCheck.ᜁ())
        {
            double value = ((ActionBase)this).ᜃ().ᜄ();
            ((ActionBase)this).ᜃ().ᜀ(MathZalnenor.ᜂ(value));
            return;
        }
        ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    /// <summary>
    /// Reads right and then left and passes them as (left, right), so the earlier-pushed value is
    /// the first argument of MathZalnenor.ᜃ.
    /// </summary>
    public void ApplyAngle()
    {
        if (this.argumentCheck.ᜀ())
        {
            double right = ((ActionBase)this).ᜃ().ᜄ();
            double left = ((ActionBase)this).ᜃ().ᜄ();
            double result = MathZalnenor.ᜃ(left, right);
            ((ActionBase)this).ᜃ().ᜀ(result);
            return;
        }
        ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// Same read order as ApplyAngle, so the argument order of MathZalnenor.ᜂ(left, right) keeps
    /// the order in which the values were pushed.
    /// </summary>
    public void ApplyMinMath()
    {
        if (this.argumentCheck.ᜀ())
        {
            double right = ((ActionBase)this).ᜃ().ᜄ();
            double left = ((ActionBase)this).ᜃ().ᜄ();
            double result = MathZalnenor.ᜂ(left, right);
            ((ActionBase)this).ᜃ().ᜀ(result);
            return;
        }
        ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    /// <summary>
    /// Same two-value pattern, with its result taken from MathZalnenor.ᜁ(left, right).
    /// </summary>
    public void ApplyMaxMath()
    {
        if (this.argumentCheck.ᜀ())
        {
            double right = ((ActionBase)this).ᜃ().ᜄ();
            double left = ((ActionBase)this).ᜃ().ᜄ();
            double result = MathZalnenor.ᜁ(left, right);
            ((ActionBase)this).ᜃ().ᜀ(result);
            return;
        }
        ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    /// <summary>
    /// Checks first and returns after reporting, so a failed check reads no value.
    /// </summary>
    public void ApplyAbs()
    {
        if (!this.argumentCheck.ᜁ())
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 0));
            return;
        }
        double value = ((ActionBase)this).ᜃ().ᜄ();
        double result = MathZalnenor.ᜁ(value);
        ((ActionBase)this).ᜃ().ᜀ(result);
    }

    /// <summary>
    /// Repeats until the draw is non-zero, and because NextDouble returns values from 0 up to but
    /// not including 1, the pushed value is always strictly between 0 and 1.
    /// </summary>
    public void PushRandomValue()
    {
        if (this.random == null)
        {
            this.random = new Random();
        }
        double value = 0d;
        while (value == 0d)
        {
            value = this.random.NextDouble();
        }
        ((ActionBase)this).ᜃ().ᜀ(value);
    }

    /// <summary>
    /// Same read order as the other two-value handlers, so the earlier-pushed value becomes the
    /// first argument of MathZalnenor.ᜀ.
    /// </summary>
    public void ApplyPowerMath()
    {
        if (this.argumentCheck.ᜀ())
        {
            double right = ((ActionBase)this).ᜃ().ᜄ();
            double left = ((ActionBase)this).ᜃ().ᜄ();
            double result = MathZalnenor.ᜀ(left, right);
            ((ActionBase)this).ᜃ().ᜀ(result);
            return;
        }
        ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// One value in, one value out through MathZalnenor.ᜀ(double).
    /// </summary>
    public void ApplyCeilingMath()
    {
        if (this.argumentCheck.ᜁ())
        {
            double value = ((ActionBase)this).ᜃ().ᜄ();
            double result = MathZalnenor.ᜀ(value);
            ((ActionBase)this).ᜃ().ᜀ(result);
            return;
        }
        ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// Discards one value with no argumentCheck call and no report.
    /// </summary>
    public void ApplyPopOperand()
    {
        ((ActionBase)this).ᜃ().ᜄ();
    }

    /// <summary>
    /// The first read is pushed back first, so the two values come back reversed.
    /// </summary>
    public void ApplySwapOperands()
    {
        double first = ((ActionBase)this).ᜃ().ᜄ();
        double second = ((ActionBase)this).ᜃ().ᜄ();
        ((ActionBase)this).ᜃ().ᜀ(first);
        ((ActionBase)this).ᜃ().ᜀ(second);
    }

    /// <summary>
    /// The cast truncates toward zero, so 1.9 selects 1, and a negative index is clamped to 0. An
    /// index at or beyond ᜃ().ᜇ() pushes 0 instead; otherwise every value is pushed back in order
    /// and the selected one is pushed again, with index 0 copying the most recent value.
    /// </summary>
    public void ApplyStackIndexCopy()
    {
        long index = (long)((ActionBase)this).ᜃ().ᜄ();
        if (index < 0L)
        {
            index = 0L;
        }
        if (index >= ((ActionBase)this).ᜃ().ᜇ())
        {
            ((ActionBase)this).ᜃ().ᜀ(0d);
            return;
        }
        int count = this.CollectOperands();
        double value = this.operands[count - 1 - index];
        for (int i = 0; i < count; i++)
        {
            ((ActionBase)this).ᜃ().ᜀ((double)this.operands[i]);
        }
        ((ActionBase)this).ᜃ().ᜀ(value);
    }

    /// <summary>
    /// Reads the shift first and then the group size; a size of zero or less, or not below ᜃ().ᜇ(),
    /// returns with both already read.
    /// </summary>
    public void ApplyRotateStack()
    {
        long shift = (long)((ActionBase)this).ᜃ().ᜄ();
        long groupSize = (long)((ActionBase)this).ᜃ().ᜄ();
        if (groupSize <= 0L || groupSize >= ((ActionBase)this).ᜃ().ᜇ())
        {
            return;
        }
        // C# remainder keeps the dividend's sign, so a shift of -5 with a group size of 3 becomes
        // -2 and selects the second branch.
        shift %= groupSize;
        int count = this.CollectOperands();
        long bottom = count - 1 - groupSize;
        // Values below the rotated group are pushed back first, unchanged and in their original
        // order.
        for (long i = 0L; i < bottom; i++)
        {
            ((ActionBase)this).ᜃ().ᜀ(this.operands[i]);
        }
        if (shift >= 0L)
        {
            for (long i = count - 1 - shift; i < count; i++)
            {
                ((ActionBase)this).ᜃ().ᜀ(this.operands[i]);
            }
            for (long i = bottom + 1L; i < count - 1 - shift; i++)
            {
                ((ActionBase)this).ᜃ().ᜀ(this.operands[i]);
            }
        }
        else
        {
            for (long i = bottom + (int)Math.Abs(shift) + 1L; i < count; i++)
            {
                ((ActionBase)this).ᜃ().ᜀ(this.operands[i]);
            }
            for (long i = bottom + 1L; i < bottom + (int)Math.Abs(shift) + 1L; i++)
            {
                ((ActionBase)this).ᜃ().ᜀ(this.operands[i]);
            }
        }
    }

    /// <summary>
    /// Reads once and pushes twice, so the count grows by one.
    /// </summary>
    public void ApplyDuplicateOperand()
    {
        double value = ((ActionBase)this).ᜃ().ᜄ();
        ((ActionBase)this).ᜃ().ᜀ(value);
        ((ActionBase)this).ᜃ().ᜀ(value);
    }

    /// <summary>
    /// A failed check returns with no report; otherwise the index is read before the value, and an
    /// index outside 0 to 31 discards both.
    /// </summary>
    public void StoreArrayValue()
    {
        if (!this.argumentCheck.ᜁ())
        {
            return;
        }
        int index = (int)((ActionBase)this).ᜃ().ᜄ();
        double value = ((ActionBase)this).ᜃ().ᜄ();
        if (index < 0 || index >= this.transientArray.Length)
        {
            return;
        }
        this.transientArray[index] = value;
    }

    /// <summary>
    /// An index outside the array still pushes a value, 0, so a result is always added once the
    /// check has passed.
    /// </summary>
    public void LoadArrayValue()
    {
        if (!this.argumentCheck.ᜁ())
        {
            return;
        }
        int index = (int)((ActionBase)this).ᜃ().ᜄ();
        if (index < 0 || index >= this.transientArray.Length)
        {
            ((ActionBase)this).ᜃ().ᜀ(0d);
            return;
        }
        ((ActionBase)this).ᜃ().ᜀ(this.transientArray[index]);
    }

    /// <summary>
    /// Pushes 1 only when both values are non-zero: 3 and -2 give 1, and 0 and 5 give 0; NaN counts
    /// as non-zero.
    /// </summary>
    public void ApplyCompareEqual()
    {
        if (!this.argumentCheck.ᜀ())
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 9));
            return;
        }
        double first = ((ActionBase)this).ᜃ().ᜄ();
        double second = ((ActionBase)this).ᜃ().ᜄ();
        if (second == 0d || first == 0d)
        {
            ((ActionBase)this).ᜃ().ᜀ(0d);
            return;
        }
        ((ActionBase)this).ᜃ().ᜀ(1d);
    }

    /// <summary>
    /// Pushes 1 when either value is non-zero and 0 only when both are 0.
    /// </summary>
    public void ApplyConditional()
    {
        if (!this.argumentCheck.ᜀ())
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 0));
            return;
        }
        double first = ((ActionBase)this).ᜃ().ᜄ();
        double second = ((ActionBase)this).ᜃ().ᜄ();
        if (second != 0d || first != 0d)
        {
            ((ActionBase)this).ᜃ().ᜀ(1d);
            return;
        }
        ((ActionBase)this).ᜃ().ᜀ(0d);
    }

    /// <summary>
    /// Negative zero compares equal to 0d, so -0.0 also pushes 1.
    /// </summary>
    public void ApplyIsZero()
    {
        if (!this.argumentCheck.ᜁ())
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11));
            return;
        }
        double value = ((ActionBase)this).ᜃ().ᜄ();
        if (value == 0d)
        {
            ((ActionBase)this).ᜃ().ᜀ(1d);
            return;
        }
        ((ActionBase)this).ᜃ().ᜀ(0d);
    }

    /// <summary>
    /// Exact double comparison: 0.1 + 0.2 and 0.3 give 0, and NaN never equals itself.
    /// </summary>
    public void ApplyEqualityTest()
    {
        if (!this.argumentCheck.ᜀ())
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 3));
            return;
        }
        double first = ((ActionBase)this).ᜃ().ᜄ();
        double second = ((ActionBase)this).ᜃ().ᜄ();
        if (second != first)
        {
            ((ActionBase)this).ᜃ().ᜀ(0d);
            return;
        }
        ((ActionBase)this).ᜃ().ᜀ(1d);
    }

    /// <summary>
    /// Needs four values. If the second value read is at most the first, command2 is pushed,
    /// otherwise command1; reading 5 and then 3 pushes command2. NaN in either value makes the
    /// comparison false and pushes command1.
    /// </summary>
    public void ApplyLessEqual()
    {
        if (!this.argumentCheck.ᜀ(4))
        {
            ((ActionBase)this).ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 14));
            return;
        }
        double num1 = ((ActionBase)this).ᜃ().ᜄ();
        double num2 = ((ActionBase)this).ᜃ().ᜄ();
        double command1 = ((ActionBase)this).ᜃ().ᜄ();
        double command2 = ((ActionBase)this).ᜃ().ᜄ();
        if (!(num2 <= num1))
        {
            ((ActionBase)this).ᜃ().ᜀ(command1);
            return;
        }
        ((ActionBase)this).ᜃ().ᜀ(command2);
    }

    public void ApplyNestedContentRun()
    {
        if (!this.argumentCheck.ᜁ())
        {
            return;
        }
        int _id = (int)((ActionBase)this).ᜃ().ᜄ();
        // The offset from glyphData.ᜀ().ᜀ() is added before the range check, so a read value of -3
        // with an offset of 10 selects 7.
        _id += this.glyphData.ᜀ().ᜀ();
        // An id out of range returns without a report; the value has already been read.
        if (_id < 0 || _id >= this.glyphData.ᜃ().ᜅ())
        {
            return;
        }
        int cnt;
        int point;
        try
        {
            this.glyphData.ᜃ().ᜀ(_id, out cnt, out point);
            this.subroutineRequest.ᜀ(this.glyphData.ᜃ().ᜀ(), cnt, point);
            // The nested sequence runs on this same instance, so it shares the buffers, hintCount
            // and writer with the caller.
            this.ᜀ(this.subroutineRequest);
        }
        finally
        {
            this.subroutineRequest.ᜁ();
        }
    }

    /// <summary>
    /// Same flow as ApplyNestedContentRun, but the offset, limit and source all come from
    /// font.Tables() through ᜅ() and ᜈ().
    /// </summary>
    public void ApplyFormXObject()
    {
        if (!this.argumentCheck.ᜁ())
        {
            return;
        }
        int _id = (int)((ActionBase)this).ᜃ().ᜄ();
        _id += this.font.Tables().ᜅ().ᜀ();
        if (_id < 0 || _id >= this.font.Tables().ᜈ().ᜅ())
        {
            return;
        }
        int cnt;
        int point;
        try
        {
            this.font.Tables().ᜈ().ᜀ(_id, out cnt, out point);
            this.subroutineRequest.ᜀ(this.font.Tables().ᜈ().ᜀ(), cnt, point);
            this.ᜀ(this.subroutineRequest);
        }
        finally
        {
            this.subroutineRequest.ᜁ();
        }
    }

    /// <summary>
    /// Deliberately empty; code 8 maps here so that its name is recognised yet reads nothing.
    /// </summary>
    public void NoOp()
    {
    }

    /// <summary>
    /// Copies every pending value into operands from the highest index down and returns the
    /// original count; with three values it writes operands[2], [1] and [0] in that order. The loop
    /// ends only because each ᜃ().ᜄ() read lowers ᜃ().ᜇ().
    /// </summary>
    private int CollectOperands()
    {
        int num1 = ((ActionBase)this).ᜃ().ᜇ();
        while (((ActionBase)this).ᜃ().ᜇ() > 0)
        {
            this.operands[((ActionBase)this).ᜃ().ᜇ() - 1] = ((ActionBase)this).ᜃ().ᜄ();
        }
        return num1;
    }

    /// <summary>
    /// Several handlers call this first, so a shape built up by earlier calls is written before
    /// their own segments; a null from SegmentFactory.ᜀ(this) writes nothing.
    /// </summary>
    public void EmitPendingShape()
    {
        LineSegment metric = SegmentFactory.ᜀ((IContext)this);
        if (metric != null)
        {
            this.writer.ᜀ(metric);
        }
    }
}
