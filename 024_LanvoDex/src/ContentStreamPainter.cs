/*
 * Dispatches operator names to handler methods through a shared name-to-index table that is built
 * once, and runs each handler against the values reached through ᜃ(). Drawing handlers turn those
 * values into line and curve segments with SegmentFactory and pass them to a CanvasWriter built
 * over the surface given at construction. Other handlers compute a value, such as a comparison, a
 * selection, a table slot or a reordering, and hand it back through ᜃ().ᜀ. Several handlers share
 * the operands scratch array through DrainOperands. The pushCount and tableValues fields carry
 * state from one operator to the next until Initialize resets them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Interprets glyph program operators and passes the resulting outline segments to a canvas writer.
/// </summary>
internal class ContentStreamPainter : spr⁀
{
    #region Fields
    /// <summary>
    /// Static, so one table serves every painter; the static constructor fills it before the type
    /// is first used.
    /// </summary>
    private static GlyphTable glyphTable;

    private CanvasWriter canvasWriter;
    private spr᪺ pathBuffer;
    private ResourceStore resources;
    private PageInfo pageMetrics;
    /// <summary>
    /// Scratch copy filled by DrainOperands; its contents mean something only between that call and
    /// the end of the handler that made it.
    /// </summary>
    private double[] operands;
    /// <summary>
    /// Thirty-two slots written by StoreTableValue and read by LoadTableValue; they keep their
    /// values across operators until Initialize replaces the array.
    /// </summary>
    private double[] tableValues;
    /// <summary>
    /// Created on first use by PaintWidthStroke, so painters that never run that operator never
    /// allocate it.
    /// </summary>
    private Random random;
    /// <summary>
    /// Counts the value pairs read by the pair-reading handlers; it only grows, across calls, until
    /// Initialize sets it back to zero.
    /// </summary>
    private int pushCount;
    private OperandReader operandReader;
    private CanvasSurface surface;
    #endregion

    #region Construction
    /// <summary>
    /// Fields are assigned before Initialize runs because Initialize builds the CanvasWriter from
    /// surface; reversing that order would hand CanvasWriter a null surface.
    /// </summary>
    public ContentStreamPainter(RenderContext3 context, ResourceStore resources, PageInfo pageMetrics, CanvasSurface surface)
        : base(context)
    {
        pathBuffer = new spr᪺();
        this.resources = resources;
        this.pageMetrics = pageMetrics;
        this.surface = surface;
        Initialize();
    }

    /// <summary>
    /// A static constructor runs once per application domain, so glyphTable.ᜀ() is done a single
    /// time no matter how many painters are created.
    /// </summary>
    static ContentStreamPainter()
    {
        glyphTable = new GlyphTable();
        glyphTable.ᜀ();
    }

    /// <summary>
    /// Public, so calling it again discards the scratch arrays, table slots, pushCount and writer,
    /// and starts from a fresh state over the same surface.
    /// </summary>
    public void Initialize()
    {
        ᜂ().ᜀ().ᜀ(new PointValue(0d, 0d));
        canvasWriter = new CanvasWriter(surface);
        // Sized 48, so DrainOperands can hold at most 48 values at once.
        operands = new double[48];
        tableValues = new double[32];
        pushCount = 0;
        // The reader is bound to the object returned by ᜃ() at this moment; the range checks in
        // the handlers go through it.
        operandReader = new OperandReader(ᜃ());
    }
    #endregion

    #region Properties
    /// <summary>
    /// Returns the surface passed to the constructor. PaintGlyph reads its ᜈ() and ᜇ() to place an
    /// accent.
    /// </summary>
    public CanvasSurface Canvas()
    {
        return surface;
    }
    #endregion

    #region Dispatch
    /// <summary>
    /// A null name and a name missing from the table both return without effect. Otherwise the
    /// index stored for the name selects exactly one handler in the switch below.
    /// </summary>
    public override void ExecuteOperator(string name)
    {
        if (name == null)
            return;

        // The table is built on the first call and then stored in AlignContentKeywords.ᢐ, so later
        // calls only look up the name; the capacity of 48 matches the indexes 0 through 47.
        if (AlignContentKeywords.ᢐ == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(48);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 0);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 1);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 2);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 3);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 4);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 5);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 6);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 7);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 8);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 9);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 10);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 11);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 12);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 13);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 14);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 15);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 16);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 17);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 18);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 19);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 20);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 21);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 22);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 23);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 24);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 25);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 26);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 27);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 28);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 29);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 30);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 31);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 32);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 33);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 34);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 35);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 36);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 37);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 38);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 39);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 40);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 41);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 42);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 43);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 44);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 45);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 46);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 47);
            AlignContentKeywords.ᢐ = table;
        }

        int index;
        // Names that are not in the table are ignored, not reported.
        if (!AlignContentKeywords.ᢐ.TryGetValue(name, out index))
            return;

        switch (index)
        {
            case 0:
                PaintClipPath();
                break;
            case 1:
                PaintMatrixOperator();
                break;
            case 2:
                PaintArcSegment();
                break;
            case 3:
                FinishStroke();
                break;
            case 4:
                FillPathNonZero();
                break;
            case 5:
                FillPathEvenOdd();
                break;
            case 6:
                StrokeShape();
                break;
            case 7:
                PaintTextExtent();
                break;
            case 8:
                NoOpOperator();
                break;
            case 9:
                EndGlyph();
                break;
            case 10:
                PaintTextRunBreak();
                break;
            case 11:
                PaintTextPosition();
                break;
            case 12:
                PaintGlyphRun();
                break;
            case 13:
                PaintRectangle();
                break;
            case 14:
                PaintLine();
                break;
            case 15:
                PaintShadedPath();
                break;
            case 16:
                PaintDashedLine();
                break;
            case 17:
                PaintDoubleStroke();
                break;
            case 18:
                PaintCubicCurve();
                break;
            case 19:
                PaintEllipse();
                break;
            case 20:
                PaintRunExtent();
                break;
            case 21:
                StrokeBezierOpen();
                break;
            case 22:
                StrokeOutline();
                break;
            case 23:
                PaintDiagnosticRing();
                break;
            case 24:
                PaintCrosshair();
                break;
            case 25:
                PaintMarker();
                break;
            case 26:
                PaintRadialLine();
                break;
            case 27:
                PaintRotatedLabel();
                break;
            case 28:
                PaintAngleLine();
                break;
            case 29:
                PaintOffsetPath();
                break;
            case 30:
                PaintScaledStroke();
                break;
            case 31:
                PaintEqualityMark();
                break;
            case 32:
                ReadPagePosition();
                break;
            case 33:
                StoreTableValue();
                break;
            case 34:
                LoadTableValue();
                break;
            case 35:
                PaintClipRectangle();
                break;
            case 36:
                PaintWidthStroke();
                break;
            case 37:
                PaintCircleArc();
                break;
            case 38:
                PaintScaledLabel();
                break;
            case 39:
                DuplicateCursor();
                break;
            case 40:
                SwapCursorValues();
                break;
            case 41:
                PaintSampledImage();
                break;
            case 42:
                PaintRasterRow();
                break;
            case 43:
                PaintSkewedQuad();
                break;
            case 44:
                PaintCompositePath();
                break;
            case 45:
                PaintTransformedQuad();
                break;
            case 46:
                PaintComplexPath();
                break;
            case 47:
                ResetTextMatrix();
                break;
        }
    }
    #endregion

    #region Glyph operators
    /// <summary>
    /// Flushes pending state first, then lets PaintGlyph take four values if that many are present.
    /// A single value left after that becomes the advance width before the writer's ᜀ() is called.
    /// </summary>
    public void EndGlyph()
    {
        FlushPendingState();
        if (ᜃ().ᜇ() >= 4)
        {
            PaintGlyph();
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetAdvanceWidth(ᜃ().ᜄ());
        }
        canvasWriter.ᜀ();
    }

    public void PaintGlyph()
    {
        // The four values are read in the order accent code, base code, Y offset, X offset, so the
        // last of the four read is the X offset.
        int accentCode = (int)ᜃ().ᜄ();
        int baseCode = (int)ᜃ().ᜄ();
        double offsetY = ᜃ().ᜄ();
        double offsetX = ᜃ().ᜄ();

        // While a call holds both codes in this collection, a nested call naming either code
        // returns at once. That stops a glyph from drawing itself through its own components.
        if (resources.ᜋ().Contains(accentCode) || resources.ᜋ().Contains(baseCode))
            return;

        resources.ᜋ().Add(accentCode);
        resources.ᜋ().Add(baseCode);
        try
        {
            // The cast to ushort wraps the code into 0 to 65535, so -1 becomes 65535 and 65536
            // becomes 0 before the table lookup.
            GlyphKey accentKey = new GlyphReference(glyphTable.ᜀ((int)(ushort)accentCode));
            CanvasSurface accent = resources.ᜁ(accentKey);
            GlyphKey baseKey = new GlyphReference(glyphTable.ᜀ((int)(ushort)baseCode));
            CanvasSurface baseGlyph = resources.ᜁ(baseKey);
            double x = 0d;
            double y = 0d;
            // The accent keeps position (0, 0) unless the base glyph resolves. For example, a
            // canvas at (100, 50) with offsets (10, 20) places the accent at (110, 70).
            if (baseGlyph != null)
            {
                x = Canvas().ᜈ() + offsetX;
                y = Canvas().ᜇ() + offsetY;
            }
            if (accent != null)
            {
                canvasWriter.ᜀ(accent.ᜀ(), x, y);
            }
            if (baseGlyph != null)
            {
                canvasWriter.ᜀ(baseGlyph.ᜀ());
            }
        }
        finally
        {
            // Runs even if drawing throws, so the codes never stay marked as in progress.
            resources.ᜋ().Remove(accentCode);
            resources.ᜋ().Remove(baseCode);
        }
    }

    /// <summary>
    /// Takes dy and then dx, uses one extra remaining value as the advance width, and sends
    /// SegmentFactory.ᜂ(this, dx, dy) to the writer. When operandReader.ᜀ() fails, ᜅ().ᜀ gets a
    /// message and nothing is drawn.
    /// </summary>
    public void PaintRectangle()
    {
        FlushPendingState();
        if (!operandReader.ᜀ())
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        else
        {
            double dy = ᜃ().ᜄ();
            double dx = ᜃ().ᜄ();
            if (ᜃ().ᜇ() == 1)
            {
                SetAdvanceWidth(ᜃ().ᜄ());
            }
            PathCommand command = SegmentFactory.ᜂ(this, dx, dy);
            canvasWriter.ᜀ(command);
        }
        // Reached on both branches, so ᜃ().ᜅ() runs whether or not a segment was drawn.
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Like PaintRectangle, but takes a single value as dx with dy fixed at 0, and is guarded by
    /// operandReader.ᜁ() instead.
    /// </summary>
    public void PaintLine()
    {
        FlushPendingState();
        if (!operandReader.ᜁ())
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        else
        {
            double dx = ᜃ().ᜄ();
            if (ᜃ().ᜇ() == 1)
            {
                SetAdvanceWidth(ᜃ().ᜄ());
            }
            PathCommand command = SegmentFactory.ᜂ(this, dx, 0d);
            canvasWriter.ᜀ(command);
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Adds delta to pageMetrics.ᜁ().ᜁ. For example, 500 plus -20 gives a width of 480, written
    /// with a second argument of 0.
    /// </summary>
    private void SetAdvanceWidth(double delta)
    {
        double width = pageMetrics.ᜁ().ᜁ + delta;
        canvasWriter.ᜀ(width, 0d);
    }

    /// <summary>
    /// Mirror of PaintLine on the other axis: the single value read becomes dy and dx is 0.
    /// </summary>
    public void PaintArcSegment()
    {
        FlushPendingState();
        if (!operandReader.ᜁ())
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        else
        {
            double dy = ᜃ().ᜄ();
            if (ᜃ().ᜇ() == 1)
            {
                SetAdvanceWidth(ᜃ().ᜄ());
            }
            PathCommand command = SegmentFactory.ᜂ(this, 0d, dy);
            canvasWriter.ᜀ(command);
        }
        ᜃ().ᜅ();
    }

    public void FinishStroke()
    {
        PaintPolyline(0);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Turns the drained values into (dx, dy) line segments, two at a time, stopping before the
    /// last trailing values. Those trailing values are then passed back to ᜃ().ᜀ in their operands
    /// order so a following handler can use them.
    /// </summary>
    public void PaintPolyline(int trailing)
    {
        int count = DrainOperands();
        int index = 0;
        while (index < count - trailing)
        {
            double dx = operands[index++];
            double dy = operands[index++];
            sprᲁ segment = SegmentFactory.ᜀ((RenderContext3)this, dx, dy);
            canvasWriter.ᜀ(segment);
        }
        if (trailing <= 0)
            return;
        for (int remaining = trailing; remaining > 0; remaining--)
        {
            // Skips any trailing slot that would fall before index 0 when fewer values than
            // trailing were drained.
            if (count - remaining >= 0)
            {
                ᜃ().ᜀ(operands[count - remaining]);
            }
        }
    }

    public void FillPathNonZero()
    {
        PaintAlternatingLines(true);
        ᜃ().ᜅ();
    }

    public void FillPathEvenOdd()
    {
        PaintAlternatingLines(false);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Each value is one line along a single axis, and the axis alternates. For example, with
    /// horizontal true, values 5, 3 and 2 give (5,0), (0,3) and (2,0).
    /// </summary>
    private void PaintAlternatingLines(bool horizontal)
    {
        int count = DrainOperands();
        int index = 0;
        while (index < count)
        {
            double delta = operands[index++];
            sprᲁ segment;
            if (horizontal)
            {
                segment = SegmentFactory.ᜀ((RenderContext3)this, delta, 0d);
            }
            else
            {
                segment = SegmentFactory.ᜀ((RenderContext3)this, 0d, delta);
            }
            canvasWriter.ᜀ(segment);
            horizontal = !horizontal;
        }
    }

    public void StrokeShape()
    {
        PaintRoundedShape(0);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Reads six values per curve: two control points and an end point, all relative. With trailing
    /// set, the last trailing values are handed back through ᜃ().ᜀ as in PaintPolyline.
    /// </summary>
    public void PaintRoundedShape(int trailing)
    {
        int count = DrainOperands();
        int index = 0;
        while (index < count - trailing)
        {
            double x1 = operands[index++];
            double y1 = operands[index++];
            double x2 = operands[index++];
            double y2 = operands[index++];
            double x3 = operands[index++];
            double y3 = operands[index++];
            CurveSegment segment = SegmentFactory.ᜀ((RenderContext3)this, x1, y1, x2, y2, x3, y3);
            canvasWriter.ᜀ(segment);
        }
        if (trailing <= 0)
            return;
        for (int remaining = trailing; remaining > 0; remaining--)
        {
            if (count - remaining >= 0)
            {
                ᜃ().ᜀ(operands[count - remaining]);
            }
        }
    }

    /// <summary>
    /// Each curve takes four values x1, x2, y2, x3, with y3 = 0. When count is not a multiple of
    /// four, the first value becomes y1 of the first curve only. For example, 5 values give one
    /// curve that starts with y1.
    /// </summary>
    public void PaintEllipse()
    {
        int count = DrainOperands();
        int index = 0;
        while (index < count)
        {
            double y1 = 0d;
            double y3 = 0d;
            if (index == 0 && count % 4 > 0)
            {
                y1 = operands[index++];
            }
            double x1 = operands[index++];
            double x2 = operands[index++];
            double y2 = operands[index++];
            double x3 = operands[index++];
            CurveSegment segment = SegmentFactory.ᜀ((RenderContext3)this, x1, y1, x2, y2, x3, y3);
            canvasWriter.ᜀ(segment);
        }
        ᜃ().ᜅ();
    }

    public void StrokeOutline()
    {
        PaintBezierPath(true);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Curves alternate between starting vertically (y1, x2, y2, x3) and horizontally (x1, x2, y2,
    /// y3) in groups of four. horizontalFirst decides which form group 0 uses.
    /// </summary>
    public void PaintBezierPath(bool horizontalFirst)
    {
        // With exactly six values, five are read and kept, one more is read and dropped, and the
        // five are passed back in the order they were read. This happens before the values are
        // drained.
        if (ᜃ().ᜇ() == 6)
        {
            double[] values = new double[5];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = ᜃ().ᜄ();
            }
            ᜃ().ᜄ();
            for (int i = 0; i < values.Length; i++)
            {
                ᜃ().ᜀ(values[i]);
            }
        }

        int count = DrainOperands();
        int index = 0;
        while (index < count)
        {
            double x1, y1, x2, y2, x3, y3;
            // index / 4 is the group number. With horizontalFirst false, groups 0, 2, 4 start
            // vertically and groups 1, 3 start horizontally.
            bool verticalStart = horizontalFirst ? index / 4 % 2 != 0 : index / 4 % 2 == 0;
            if (verticalStart)
            {
                x1 = 0d;
                y3 = 0d;
                y1 = operands[index++];
                x2 = operands[index++];
                y2 = operands[index++];
                x3 = operands[index++];
                // An odd fifth value is used only at the very end. For example, with count 9 and
                // horizontalFirst false, the second group reaches index 8 = count - 1, and
                // operands[8] becomes its x3.
                if (index == count - 1 && count % 4 > 0)
                {
                    y3 = operands[index++];
                }
            }
            else
            {
                y1 = 0d;
                x3 = 0d;
                x1 = operands[index++];
                x2 = operands[index++];
                y2 = operands[index++];
                y3 = operands[index++];
                if (index == count - 1 && count % 4 > 0)
                {
                    x3 = operands[index++];
                }
            }
            CurveSegment segment = SegmentFactory.ᜀ((RenderContext3)this, x1, y1, x2, y2, x3, y3);
            canvasWriter.ᜀ(segment);
        }
    }

    /// <summary>
    /// PaintRoundedShape(2) builds the curves and leaves the final two values for PaintPolyline(0),
    /// which draws them as one line. For example, 8 values give one curve followed by one line.
    /// </summary>
    public void PaintDashedLine()
    {
        PaintRoundedShape(2);
        PaintPolyline(0);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// The reverse pairing: lines from all but the last six values, then those six become one
    /// curve. For example, 10 values give two lines and one curve.
    /// </summary>
    public void PaintDoubleStroke()
    {
        PaintPolyline(6);
        PaintRoundedShape(0);
        ᜃ().ᜅ();
    }

    public void StrokeBezierOpen()
    {
        PaintBezierPath(false);
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Counterpart of PaintEllipse with the axes swapped: each group is y1, x2, y2, y3 with x3 = 0,
    /// and an extra leading value becomes x1 of the first curve.
    /// </summary>
    public void PaintCubicCurve()
    {
        int count = DrainOperands();
        int index = 0;
        while (index < count)
        {
            double x1 = 0d;
            double x3 = 0d;
            if (index == 0 && count % 4 > 0)
            {
                x1 = operands[index++];
            }
            double y1 = operands[index++];
            double x2 = operands[index++];
            double y2 = operands[index++];
            double y3 = operands[index++];
            CurveSegment segment = SegmentFactory.ᜀ((RenderContext3)this, x1, y1, x2, y2, x3, y3);
            canvasWriter.ᜀ(segment);
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Needs 13 values. The first one read is dropped, and the remaining twelve fill two full
    /// curves from y6 back to x1.
    /// </summary>
    public void PaintCompositePath()
    {
        if (operandReader.ᜀ(13))
        {
            ᜃ().ᜄ();
            double y6 = ᜃ().ᜄ();
            double x6 = ᜃ().ᜄ();
            double y5 = ᜃ().ᜄ();
            double x5 = ᜃ().ᜄ();
            double y4 = ᜃ().ᜄ();
            double x4 = ᜃ().ᜄ();
            double y3 = ᜃ().ᜄ();
            double x3 = ᜃ().ᜄ();
            double y2 = ᜃ().ᜄ();
            double x2 = ᜃ().ᜄ();
            double y1 = ᜃ().ᜄ();
            double x1 = ᜃ().ᜄ();
            CurveSegment segment = SegmentFactory.ᜀ((RenderContext3)this, x1, y1, x2, y2, x3, y3);
            canvasWriter.ᜀ(segment);
            segment = SegmentFactory.ᜀ((RenderContext3)this, x4, y4, x5, y5, x6, y6);
            canvasWriter.ᜀ(segment);
        }
        else
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Takes seven values and builds two curves in which only x2 and y2 vary on the vertical axis.
    /// The other y coordinates are 0 and the first value read becomes x6.
    /// </summary>
    public void PaintSkewedQuad()
    {
        if (operandReader.ᜀ(7))
        {
            double y6 = 0d;
            double x6 = ᜃ().ᜄ();
            double y5 = 0d;
            double x5 = ᜃ().ᜄ();
            double y4 = 0d;
            double x4 = ᜃ().ᜄ();
            double y3 = 0d;
            double x3 = ᜃ().ᜄ();
            double y2 = ᜃ().ᜄ();
            double x2 = ᜃ().ᜄ();
            double y1 = 0d;
            double x1 = ᜃ().ᜄ();
            CurveSegment segment = SegmentFactory.ᜀ((RenderContext3)this, x1, y1, x2, y2, x3, y3);
            canvasWriter.ᜀ(segment);
            segment = SegmentFactory.ᜀ((RenderContext3)this, x4, y4, x5, y5, x6, y6);
            canvasWriter.ᜀ(segment);
        }
        else
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Takes nine values for two curves. y3, y4 and y6 are fixed at 0, and the first value read
    /// becomes x6.
    /// </summary>
    public void PaintTransformedQuad()
    {
        if (operandReader.ᜀ(9))
        {
            double y6 = 0d;
            double x6 = ᜃ().ᜄ();
            double y5 = ᜃ().ᜄ();
            double x5 = ᜃ().ᜄ();
            double y4 = 0d;
            double x4 = ᜃ().ᜄ();
            double y3 = 0d;
            double x3 = ᜃ().ᜄ();
            double y2 = ᜃ().ᜄ();
            double x2 = ᜃ().ᜄ();
            double y1 = ᜃ().ᜄ();
            double x1 = ᜃ().ᜄ();
            CurveSegment segment = SegmentFactory.ᜀ((RenderContext3)this, x1, y1, x2, y2, x3, y3);
            canvasWriter.ᜀ(segment);
            segment = SegmentFactory.ᜀ((RenderContext3)this, x4, y4, x5, y5, x6, y6);
            canvasWriter.ᜀ(segment);
        }
        else
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        ᜃ().ᜅ();
    }

    public void PaintComplexPath()
    {
        // This value is read before the range check, so it is consumed even when the check fails.
        double last = ᜃ().ᜄ();
        if (!operandReader.ᜀ(10))
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        else
        {
            double y6 = 0d;
            double x6 = 0d;
            double y5 = ᜃ().ᜄ();
            double x5 = ᜃ().ᜄ();
            double y4 = ᜃ().ᜄ();
            double x4 = ᜃ().ᜄ();
            double y3 = ᜃ().ᜄ();
            double x3 = ᜃ().ᜄ();
            double y2 = ᜃ().ᜄ();
            double x2 = ᜃ().ᜄ();
            double y1 = ᜃ().ᜄ();
            double x1 = ᜃ().ᜄ();
            double sumX = x1 + x2 + x3 + x4 + x5;
            double sumY = y1 + y2 + y3 + y4 + y5;
            // The final point goes on the axis with the larger travel. For example, x values
            // summing to 10 and y values summing to 3 make x6 = last. A tie sets y6.
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                x6 = last;
            }
            else
            {
                y6 = last;
            }
            CurveSegment segment = SegmentFactory.ᜀ((RenderContext3)this, x1, y1, x2, y2, x3, y3);
            canvasWriter.ᜀ(segment);
            segment = SegmentFactory.ᜀ((RenderContext3)this, x4, y4, x5, y5, x6, y6);
            canvasWriter.ᜀ(segment);
        }
        ᜃ().ᜅ();
    }
    #endregion

    #region Hint operators
    /// <summary>
    /// Reads a first pair, then further pairs while at least two values remain, without keeping any
    /// of them. A single leftover value then becomes the advance width.
    /// </summary>
    public void PaintClipPath()
    {
        if (operandReader.ᜀ())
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
            SetAdvanceWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
    }

    public void PaintMatrixOperator()
    {
        if (operandReader.ᜀ())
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
            SetAdvanceWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Same reading as PaintClipPath, but each pair read also adds one to pushCount, which
    /// PaintTextPosition and PaintGlyphRun later turn into a value.
    /// </summary>
    public void PaintTextRunBreak()
    {
        if (operandReader.ᜀ())
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            pushCount++;
            while (ᜃ().ᜇ() >= 2)
            {
                ᜃ().ᜄ();
                ᜃ().ᜄ();
                pushCount++;
            }
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetAdvanceWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
    }

    public void PaintShadedPath()
    {
        if (operandReader.ᜀ())
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            pushCount++;
            while (ᜃ().ᜇ() >= 2)
            {
                ᜃ().ᜄ();
                ᜃ().ᜄ();
                pushCount++;
            }
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetAdvanceWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
    }

    /// <summary>
    /// Reads pairs while more than one value remains, counting each in pushCount. After ᜃ().ᜅ(), it
    /// hands back (pushCount + 7) &gt;&gt; 3, the pair count divided by 8 and rounded up: 10 pairs
    /// give 17 &gt;&gt; 3 = 2.
    /// </summary>
    public void PaintTextPosition()
    {
        while (ᜃ().ᜇ() > 1)
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            pushCount++;
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetAdvanceWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
        ᜃ().ᜀ((double)((pushCount + 7) >> 3));
    }

    /// <summary>
    /// Identical to PaintTextPosition, including the rounded-up pushCount / 8 result handed back
    /// after ᜃ().ᜅ().
    /// </summary>
    public void PaintGlyphRun()
    {
        while (ᜃ().ᜇ() > 1)
        {
            ᜃ().ᜄ();
            ᜃ().ᜄ();
            pushCount++;
        }
        if (ᜃ().ᜇ() == 1)
        {
            SetAdvanceWidth(ᜃ().ᜄ());
        }
        ᜃ().ᜅ();
        ᜃ().ᜀ((double)((pushCount + 7) >> 3));
    }

    public void ResetTextMatrix()
    {
        ᜃ().ᜅ();
    }
    #endregion

    #region Arithmetic operators
    /// <summary>
    /// Replaces one value with MathHelper.ᜂ(value). When operandReader.ᜁ() fails, ᜅ().ᜀ gets a
    /// message and nothing is handed back.
    /// </summary>
    public void PaintRadialLine()
    {
        if (operandReader.ᜁ())
        {
            double value = ᜃ().ᜄ();
            ᜃ().ᜀ(MathHelper.ᜂ(value));
            return;
        }
        ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// The second value read is the right-hand argument. MathHelper.ᜃ receives (first, second) in
    /// the order the values were supplied, not the order they were read.
    /// </summary>
    public void PaintRotatedLabel()
    {
        if (!operandReader.ᜀ())
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 2));
            return;
        }
        double second = ᜃ().ᜄ();
        double first = ᜃ().ᜄ();
        ᜃ().ᜀ(MathHelper.ᜃ(first, second));
    }

    public void PaintAngleLine()
    {
        if (operandReader.ᜀ())
        {
            double second = ᜃ().ᜄ();
            double first = ᜃ().ᜄ();
            ᜃ().ᜀ(MathHelper.ᜂ(first, second));
            return;
        }
        ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    public void PaintOffsetPath()
    {
        if (operandReader.ᜀ())
        {
            double second = ᜃ().ᜄ();
            double first = ᜃ().ᜄ();
            ᜃ().ᜀ(MathHelper.ᜁ(first, second));
            return;
        }
        ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    public void PaintScaledStroke()
    {
        if (operandReader.ᜁ())
        {
            double value = ᜃ().ᜄ();
            ᜃ().ᜀ(MathHelper.ᜁ(value));
            return;
        }
        ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    /// <summary>
    /// Random.NextDouble returns a value in [0, 1), and the loop retries on exactly 0, so the value
    /// handed back lies strictly between 0 and 1.
    /// </summary>
    public void PaintWidthStroke()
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
        ᜃ().ᜀ(value);
    }

    public void PaintCircleArc()
    {
        if (operandReader.ᜀ())
        {
            double second = ᜃ().ᜄ();
            double first = ᜃ().ᜄ();
            ᜃ().ᜀ(MathHelper.ᜀ(first, second));
            return;
        }
        ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    public void PaintScaledLabel()
    {
        if (operandReader.ᜁ())
        {
            double value = ᜃ().ᜄ();
            ᜃ().ᜀ(MathHelper.ᜀ(value));
            return;
        }
        ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }
    #endregion

    #region Stack and storage operators
    /// <summary>
    /// Reads one value and discards it.
    /// </summary>
    public void ReadPagePosition()
    {
        ᜃ().ᜄ();
    }

    /// <summary>
    /// Reads two values and hands them back in reverse order, so the one read first is handed back
    /// first.
    /// </summary>
    public void SwapCursorValues()
    {
        double first = ᜃ().ᜄ();
        double second = ᜃ().ᜄ();
        ᜃ().ᜀ(first);
        ᜃ().ᜀ(second);
    }

    /// <summary>
    /// The position counts back from the newest drained value. For example, with count 4, position
    /// 0 selects operands[3] and position 3 selects operands[0]. Negative positions act as 0, and a
    /// position past the end hands back 0 without draining.
    /// </summary>
    public void PaintSampledImage()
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
        int count = DrainOperands();
        // All drained values are handed back unchanged before the selected copy is added after
        // them.
        double value = operands[count - 1 - position];
        for (int i = 0; i < count; i++)
        {
            ᜃ().ᜀ(operands[i]);
        }
        ᜃ().ᜀ(value);
    }

    /// <summary>
    /// Rotates the last size drained values by shift places. Values at index last and below are
    /// handed back first and stay untouched. Sizes of 0 or less, or larger than the count, return
    /// after only the shift and size values have been read.
    /// </summary>
    public void PaintRasterRow()
    {
        long shift = (long)ᜃ().ᜄ();
        long size = (long)ᜃ().ᜄ();
        if (size <= 0L || size > ᜃ().ᜇ())
            return;
        // C# % keeps the sign of the dividend, so a shift of -4 with size 3 becomes -1 and takes
        // the negative branch below.
        shift %= size;

        int count = DrainOperands();
        long last = count - 1 - size;
        for (long i = 0L; i <= last; i++)
        {
            ᜃ().ᜀ(operands[i]);
        }
        if (shift >= 0L)
        {
            // For example, count 5, size 3, shift 1 gives last 1: operands[0] and [1], then [4],
            // then [2] and [3], so the final three are rotated by one.
            for (long i = count - shift; i < count; i++)
            {
                ᜃ().ᜀ(operands[i]);
            }
            for (long i = last + 1L; i < count - shift; i++)
            {
                ᜃ().ᜀ(operands[i]);
            }
        }
        else
        {
            // For example, count 5, size 3, shift -1 gives start 3: operands[3] and [4], then [2].
            long start = last + (int)Math.Abs(shift) + 1L;
            for (long i = start; i < count; i++)
            {
                ᜃ().ᜀ(operands[i]);
            }
            for (long i = last + 1L; i < start; i++)
            {
                ᜃ().ᜀ(operands[i]);
            }
        }
    }

    /// <summary>
    /// Reads one value and hands it back twice.
    /// </summary>
    public void DuplicateCursor()
    {
        double value = ᜃ().ᜄ();
        ᜃ().ᜀ(value);
        ᜃ().ᜀ(value);
    }

    public void StoreTableValue()
    {
        if (!operandReader.ᜁ())
            return;
        // The cast truncates toward zero, so 2.9 selects slot 2 and -0.5 selects slot 0. An index
        // outside 0 to 31 drops the value silently.
        int index = (int)ᜃ().ᜄ();
        double value = ᜃ().ᜄ();
        if (index < 0 || index >= tableValues.Length)
            return;
        tableValues[index] = value;
    }

    public void LoadTableValue()
    {
        if (!operandReader.ᜁ())
            return;
        // Truncates the index the same way as StoreTableValue; a slot outside the table reads as 0
        // and is not an error.
        int index = (int)ᜃ().ᜄ();
        if (index < 0 || index >= tableValues.Length)
        {
            ᜃ().ᜀ(0d);
            return;
        }
        ᜃ().ᜀ(tableValues[index]);
    }
    #endregion

    #region Logic operators
    /// <summary>
    /// Hands back 1 only when both values are nonzero, and 0 otherwise.
    /// </summary>
    public void PaintDiagnosticRing()
    {
        if (!operandReader.ᜀ())
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 14));
            return;
        }
        double second = ᜃ().ᜄ();
        double first = ᜃ().ᜄ();
        if (first == 0d || second == 0d)
        {
            ᜃ().ᜀ(0d);
            return;
        }
        ᜃ().ᜀ(1d);
    }

    /// <summary>
    /// Hands back 1 when either value is nonzero, and 0 when both are zero.
    /// </summary>
    public void PaintCrosshair()
    {
        if (!operandReader.ᜀ())
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11));
            return;
        }
        double second = ᜃ().ᜄ();
        double first = ᜃ().ᜄ();
        if (first != 0d || second != 0d)
        {
            ᜃ().ᜀ(1d);
            return;
        }
        ᜃ().ᜀ(0d);
    }

    /// <summary>
    /// Hands back 1 for an exact 0 and 0 for any other value.
    /// </summary>
    public void PaintMarker()
    {
        if (!operandReader.ᜁ())
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18));
            return;
        }
        double value = ᜃ().ᜄ();
        if (value == 0d)
        {
            ᜃ().ᜀ(1d);
            return;
        }
        ᜃ().ᜀ(0d);
    }

    /// <summary>
    /// Uses exact double comparison, so 0.1 + 0.2 against 0.3 gives 0, and NaN never equals itself.
    /// </summary>
    public void PaintEqualityMark()
    {
        if (!operandReader.ᜀ())
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18));
            return;
        }
        double second = ᜃ().ᜄ();
        double first = ᜃ().ᜄ();
        if (first != second)
        {
            ᜃ().ᜀ(0d);
            return;
        }
        ᜃ().ᜀ(1d);
    }

    /// <summary>
    /// Picks between two values. chosen is handed back when test &lt;= limit, and otherwise is
    /// handed back in every other case, including when either compared value is NaN.
    /// </summary>
    public void PaintClipRectangle()
    {
        if (!operandReader.ᜀ(4))
        {
            ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 5));
            return;
        }
        double limit = ᜃ().ᜄ();
        double test = ᜃ().ᜄ();
        double otherwise = ᜃ().ᜄ();
        double chosen = ᜃ().ᜄ();
        if (!(test <= limit))
        {
            ᜃ().ᜀ(otherwise);
            return;
        }
        ᜃ().ᜀ(chosen);
    }
    #endregion

    #region Subroutines
    /// <summary>
    /// The value read is offset by pageMetrics.ᜀ().ᜀ() before it selects an entry. An index at or
    /// past pageMetrics.ᜃ().ᜅ() returns without running anything.
    /// </summary>
    public void PaintTextExtent()
    {
        if (!operandReader.ᜁ())
            return;
        int index = (int)ᜃ().ᜄ();
        index += pageMetrics.ᜀ().ᜀ();
        if (index >= pageMetrics.ᜃ().ᜅ())
            return;
        try
        {
            int offset, length;
            pageMetrics.ᜃ().ᜀ(index, out offset, out length);
            // pathBuffer is loaded with the slice at offset and length and passed to the inherited
            // ᜀ. The finally block calls pathBuffer.ᜁ() even if that run throws.
            pathBuffer.ᜀ(pageMetrics.ᜃ().ᜀ(), offset, length);
            ᜀ(pathBuffer);
        }
        finally
        {
            pathBuffer.ᜁ();
        }
    }

    /// <summary>
    /// Same steps as PaintTextExtent, but the offset and entries come from resources.ᜍ() instead of
    /// pageMetrics.
    /// </summary>
    public void PaintRunExtent()
    {
        if (!operandReader.ᜁ())
            return;
        int index = (int)ᜃ().ᜄ();
        index += resources.ᜍ().ᜅ().ᜀ();
        if (index >= resources.ᜍ().ᜈ().ᜅ())
            return;
        try
        {
            int offset, length;
            resources.ᜍ().ᜈ().ᜀ(index, out offset, out length);
            pathBuffer.ᜀ(resources.ᜍ().ᜈ().ᜀ(), offset, length);
            ᜀ(pathBuffer);
        }
        finally
        {
            pathBuffer.ᜁ();
        }
    }

    public void NoOpOperator()
    {
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Returns the count held at entry. The index operands[ᜃ().ᜇ() - 1] is computed before ᜃ().ᜄ()
    /// runs, so the first value read lands in the highest slot and the last lands in slot 0.
    /// </summary>
    private int DrainOperands()
    {
        int count = ᜃ().ᜇ();
        while (ᜃ().ᜇ() > 0)
        {
            operands[ᜃ().ᜇ() - 1] = ᜃ().ᜄ();
        }
        return count;
    }

    /// <summary>
    /// SegmentFactory.ᜀ(this) may return null, and only a non-null command reaches the writer.
    /// Drawing handlers call this first so it goes out ahead of their own segments.
    /// </summary>
    public void FlushPendingState()
    {
        PaintCommand command = SegmentFactory.ᜀ((RenderContext3)this);
        if (command != null)
        {
            canvasWriter.ᜀ(command);
        }
    }
    #endregion
}
