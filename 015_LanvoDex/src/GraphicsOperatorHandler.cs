/*
 * Interprets named operators against an operand stack and draws paths and glyph content onto a
 * target document. ResolveOperatorCode maps each name through a lazily built shared table to one
 * of 25 codes and dispatches to one handler. Most handlers check the operand count through
 * operandCheck, then pop from Images(), and write a log entry instead when too few values are
 * present. Relative moves and curves are built by ShapePathBuilder and drawn by painter.
 * pathBuilder and sampleMatrix collect points and samples for ExecuteOperands to draw later.
 * MoveToPoint and MoveTextPosition call Initialize to start each outline with fresh drawing state.
 */
using System;
using LanvoDex.Actions;

internal class GraphicsOperatorHandler : ContentProcessorBase
{
    /// <summary>
    /// Replaced by Initialize, so it is only valid for the outline begun by the latest MoveToPoint
    /// or MoveTextPosition call.
    /// </summary>
    private Painter3 painter;
    /// <summary>
    /// Collects points while it reports dirty. ApplyLineCap and SetLineWidth add to it instead of
    /// drawing, and ExecuteOperands either resets it or turns it into segments.
    /// </summary>
    private PathBuilder pathBuilder;

    /// <summary>
    /// Receives samples popped by ExecuteOperands for codes 12 and 13.
    /// </summary>
    private SampleMatrix sampleMatrix;

    /// <summary>
    /// Reused by every RunSection call and rewound after each one.
    /// </summary>
    private SegmentedBuffer buffer;

    private FontFile2 fontFile;
    /// <summary>
    /// Wraps the same operand stack that handlers pop from, so its counts show what remains before
    /// each pop.
    /// </summary>
    private PageCountChecker operandCheck;
    /// <summary>
    /// Static and shared by all instances. ShowText uses it to turn a numeric code into a glyph
    /// reference.
    /// </summary>
    private static NamedActionTable actionTable;
    private Document3 document;

    public GraphicsOperatorHandler(IDocumentParts parts, FontFile2 font, Document3 target) : base(parts)
    {
        // fontFile and document must be assigned before Initialize runs, because Initialize reads
        // both of them.
        buffer = new SegmentedBuffer();
        fontFile = font;
        document = target;
        operandCheck = new PageCountChecker(Images());
        Initialize();
    }

    static GraphicsOperatorHandler()
    {
        // Runs once per type, before first use, so every instance sees the same populated table.
        actionTable = new NamedActionTable();
        actionTable.PopulateDefaults();
    }

    public override void ResolveOperatorCode(string operatorName)
    {
        string name;
        int code;

        // A null name is ignored with no error.
        if ((name = operatorName) == null)
        {
            return;
        }

        // Built on the first call and stored in a static field, so later calls and other instances
        // reuse it. Dictionary.Add throws if two decoded names are equal, so each of the 25 names
        // must be distinct.
        if (ActionCodeTable.OperatorCodes == null)
        {
            var codes = new System.Collections.Generic.Dictionary<string, int>(25);
            codes.Add(PdfNamedAction.b("", 16), 0);
            codes.Add(PdfNamedAction.b("", 16), 1);
            codes.Add(PdfNamedAction.b("", 16), 2);
            codes.Add(PdfNamedAction.b("", 16), 3);
            codes.Add(PdfNamedAction.b("", 16), 4);
            codes.Add(PdfNamedAction.b("", 16), 5);
            codes.Add(PdfNamedAction.b("", 16), 6);
            codes.Add(PdfNamedAction.b("", 16), 7);
            codes.Add(PdfNamedAction.b("", 16), 8);
            codes.Add(PdfNamedAction.b("", 16), 9);
            codes.Add(PdfNamedAction.b("", 16), 10);
            codes.Add(PdfNamedAction.b("", 16), 11);
            codes.Add(PdfNamedAction.b("", 16), 12);
            codes.Add(PdfNamedAction.b("", 16), 13);
            codes.Add(PdfNamedAction.b("", 16), 14);
            codes.Add(PdfNamedAction.b("", 16), 15);
            codes.Add(PdfNamedAction.b("", 16), 16);
            codes.Add(PdfNamedAction.b("", 16), 17);
            codes.Add(PdfNamedAction.b("", 16), 18);
            codes.Add(PdfNamedAction.b("", 16), 19);
            codes.Add(PdfNamedAction.b("", 16), 20);
            codes.Add(PdfNamedAction.b("", 16), 21);
            codes.Add(PdfNamedAction.b("", 16), 22);
            codes.Add(PdfNamedAction.b("", 16), 23);
            codes.Add(PdfNamedAction.b("", 16), 24);
            ActionCodeTable.OperatorCodes = codes;
        }

        // Unknown names return silently and leave the operand stack untouched.
        if (!ActionCodeTable.OperatorCodes.TryGetValue(name, out code))
        {
            return;
        }

        switch (code)
        {
            case 0:
                {
                    SetMiterLimit();
                    return;
                }
            case 1:
                {
                    RestoreState();
                    return;
                }
            case 2:
                {
                    FillPath();
                    return;
                }
            case 3:
                {
                    LineTo();
                    return;
                }
            case 4:
                {
                    DrawCircle();
                    return;
                }
            case 5:
                {
                    ClosePath();
                    return;
                }
            case 6:
                {
                    AppendCurve();
                    return;
                }
            case 7:
                {
                    ShowCurrentObject();
                    return;
                }
            case 8:
                {
                    RunSection();
                    return;
                }
            case 9:
                {
                    EndPath();
                    return;
                }
            case 10:
                {
                    MoveToPoint();
                    return;
                }
            case 11:
                {
                    Stroke();
                    return;
                }
            case 12:
                {
                    SetLineWidth();
                    return;
                }
            case 13:
                {
                    ApplyLineCap();
                    return;
                }
            case 14:
                {
                    AppendRectangle();
                    return;
                }
            case 15:
                {
                    CurveTo();
                    return;
                }
            case 16:
                {
                    BeginText();
                    return;
                }
            case 17:
                {
                    ClipPath();
                    return;
                }
            case 18:
                {
                    SaveState();
                    return;
                }
            case 19:
                {
                    ShowText();
                    return;
                }
            case 20:
                {
                    MoveTextPosition();
                    return;
                }
            case 21:
                {
                    SetFlatness();
                    return;
                }
            case 22:
                {
                    ExecuteOperands();
                    return;
                }
            case 23:
                {
                    SetDashPattern();
                    return;
                }
            case 24:
                {
                    SetColor();
                    return;
                }
        }
    }

    /// <summary>
    /// Runs from the constructor and again at each outline start, discarding any partly built path
    /// and collected samples.
    /// </summary>
    private void Initialize()
    {
        painter = new Painter3(document);
        pathBuilder = new PathBuilder(this);
        sampleMatrix = new SampleMatrix();

        // Only one CurveInterpolator is registered per font file, whatever the number of handlers
        // or Initialize calls. It is built from the font's bounds in left, bottom, right, top
        // order.
        if (!fontFile.Interpolators().Registry().Contains(typeof(CurveInterpolator)))
        {
            CurveInterpolator interpolator;
            interpolator = new CurveInterpolator(fontFile.Info().Bounds().Left(), fontFile.Info().Bounds().Bottom(), fontFile.Info().Bounds().Right(), fontFile.Info().Bounds().Top());
            fontFile.Interpolators().Registry().Add(interpolator);
        }
    }

    public Document3 Page()
    {
        return document;
    }

    /// <summary>
    /// Starts the painter without a position, unlike the two-argument Start used in MoveToPoint and
    /// MoveTextPosition.
    /// </summary>
    public void Stroke()
    {
        painter.Start();
    }

    public void MoveToPoint()
    {
        double width;
        double sideBearing;
        double x;

        // Takes two operands. The topmost is width and the next is sideBearing, so for the pushed
        // operands 30 500, width is 500 and sideBearing is 30.
        if (operandCheck.HasAtLeastTwo())
        {
            width = Images().Pop();
            sideBearing = Images().Pop();
            x = sideBearing;
            // Resets drawing state before the cursor moves, so nothing from an earlier outline
            // carries into this one.
            Initialize();
            Fonts().Cursor().MoveTo(new PathSegment(x, 0));

            painter.Start(sideBearing, 0);
            painter.SetAdvance(width, 0);
        }
        else
        {
            this.Log().Write(PdfNamedAction.b("", 14));
        }
    }

    /// <summary>
    /// Pops five operands with no count check, in order firstCode, secondCode, dy, dx, bearing. It
    /// then composes two glyphs that are looked up by code.
    /// </summary>
    public void ShowText()
    {
        double firstCode;
        double secondCode;
        double dy;
        double dx;
        double bearing;
        ValueEquatable firstReference;
        Document3 firstGlyph;
        ValueEquatable secondReference;
        Document3 secondGlyph;
        double offsetX;
        double offsetY;

        firstCode = Images().Pop();
        secondCode = Images().Pop();
        dy = Images().Pop();
        dx = Images().Pop();
        bearing = Images().Pop();

        // If either code is already being expanded, the call returns with its operands already
        // consumed. This stops a glyph from being expanded again while it is still being drawn.
        if (fontFile.GlyphsInUse().Contains(firstCode))
            return;
        if (fontFile.GlyphsInUse().Contains(secondCode))
            return;

        fontFile.GlyphsInUse().Add(firstCode);
        fontFile.GlyphsInUse().Add(secondCode);

        // The finally block removes both codes even if lookup or drawing throws, so a failure does
        // not block those codes for later calls.
        try
        {
            // The double is cast to ushort, which drops any fraction before indexing the table.
            firstReference = new GlyphReference(actionTable[(ushort)firstCode]);
            firstGlyph = fontFile.FindGlyph(firstReference);
            secondReference = new GlyphReference(actionTable[(ushort)secondCode]);
            secondGlyph = fontFile.FindGlyph(secondReference);
            offsetX = 0;
            offsetY = 0;

            // The offset applies only when the second glyph exists. For example, with OriginX 0,
            // dx 100 and bearing 20, offsetX is 0 + 100 - 20 = 80. Without the second glyph, the
            // first glyph is drawn at (0, 0).
            if (secondGlyph != null)
            {
                offsetX = Page().OriginX() + dx - bearing;
                offsetY = Page().OriginY() + dy;
            }

            if (firstGlyph != null)
            {
                painter.Draw(firstGlyph.Content(), offsetX, offsetY);
            }

            if (secondGlyph != null)
            {
                // The second glyph is drawn without an offset, after the first.
                painter.Draw(secondGlyph.Content());
            }
        }
        finally
        {
            fontFile.GlyphsInUse().Remove(firstCode);
            fontFile.GlyphsInUse().Remove(secondCode);
        }
    }

    public void MoveTextPosition()
    {
        double advanceY;
        double advanceX;
        double bearingY;
        double bearingX;
        double x;
        double y;

        // Needs four operands, popped top first. For the pushed operands 10 20 30 40, advanceY is
        // 40, advanceX is 30, bearingY is 20 and bearingX is 10.
        if (operandCheck.HasAtLeast(4))
        {
            advanceY = Images().Pop();
            advanceX = Images().Pop();
            bearingY = Images().Pop();
            bearingX = Images().Pop();
            x = bearingX;
            y = bearingY;
            Initialize();
            Fonts().Cursor().MoveTo(new PathSegment(x, y));

            painter.Start(x, y);
            painter.SetAdvance(advanceX, advanceY);
        }
        else
        {
            this.Log().Write(PdfNamedAction.b("", 17));
        }
    }

    public void ShowCurrentObject()
    {
        DrawItem item;
        item = ShapePathBuilder.GetLastPoint(this);
        painter.Draw(item);
    }

    /// <summary>
    /// Pops one value and draws a horizontal relative move of (dx, 0).
    /// </summary>
    public void DrawCircle()
    {
        double dx;
        FixedPoint point;

        if (operandCheck.HasAny())
        {
            dx = Images().Pop();
            point = ShapePathBuilder.MoveRelativeTo(this, dx, 0);
            painter.Draw(point);
        }
        else
        {
            this.Log().Write(PdfNamedAction.b("", 5));
        }
    }

    public void ApplyLineCap()
    {
        double dx;
        Vector2D vector;

        // Returning after the log leaves the stack unchanged.
        if (!operandCheck.HasAny())
        {
            this.Log().Write(PdfNamedAction.b("", 8));
            return;
        }

        dx = Images().Pop();

        // While pathBuilder is dirty, the offset is only recorded there and nothing is drawn.
        if (pathBuilder.IsDirty())
        {
            pathBuilder.AddPoint(dx, 0);
            return;
        }

        vector = ShapePathBuilder.MoveRelative(this, dx, 0);
        painter.Draw(vector);
    }

    public void CurveTo()
    {
        double dy3;
        double dy2;
        double dx2;
        double dx1;
        CurveSegment curve;

        // The curve's first control offset is horizontal and its end offset vertical. For the
        // pushed operands 10 5 5 10, the call is CurveRelative(10, 0, 5, 5, 0, 10).
        if (operandCheck.HasAtLeast(4))
        {
            dy3 = Images().Pop();
            dy2 = Images().Pop();
            dx2 = Images().Pop();
            dx1 = Images().Pop();
            curve = ShapePathBuilder.CurveRelative(this, dx1, 0, dx2, dy2, 0, dy3);

            painter.Draw(curve);
        }
        else
        {
            this.Log().Write(PdfNamedAction.b("", 19));
        }
    }

    public void LineTo()
    {
        double dy;
        double dx;
        FixedPoint point;

        if (operandCheck.HasAtLeastTwo())
        {
            dy = Images().Pop();
            dx = Images().Pop();
            point = ShapePathBuilder.MoveRelativeTo(this, dx, dy);
            painter.Draw(point);
        }
        else
        {
            this.Log().Write(PdfNamedAction.b("", 13));
        }
    }

    /// <summary>
    /// Works like ApplyLineCap but takes two operands: dy is the top value and dx is the one below
    /// it.
    /// </summary>
    public void SetLineWidth()
    {
        double dy;
        double dx;
        Vector2D vector;

        if (!operandCheck.HasAtLeastTwo())
        {
            this.Log().Write(PdfNamedAction.b("", 17));
            return;
        }

        dy = Images().Pop();
        dx = Images().Pop();

        if (pathBuilder.IsDirty())
        {
            pathBuilder.AddPoint(dx, dy);
            return;
        }

        vector = ShapePathBuilder.MoveRelative(this, dx, dy);
        painter.Draw(vector);
    }

    public void AppendCurve()
    {
        double dy3;
        double dx3;
        double dy2;
        double dx2;
        double dy1;
        double dx1;
        CurveSegment curve;

        // Takes all three offset pairs from the stack. The last-pushed value is dy3, so the pairs
        // end up in push order.
        if (operandCheck.HasAtLeast(6))
        {
            dy3 = Images().Pop();
            dx3 = Images().Pop();
            dy2 = Images().Pop();
            dx2 = Images().Pop();
            dy1 = Images().Pop();
            dx1 = Images().Pop();
            curve = ShapePathBuilder.CurveRelative(this, dx1, dy1, dx2, dy2, dx3, dy3);

            painter.Draw(curve);
        }
        else
        {
            this.Log().Write(PdfNamedAction.b("", 7));
        }
    }

    /// <summary>
    /// The mirror of CurveTo: the curve starts vertically and ends horizontally. For the pushed
    /// operands 4 3 2 1, the call is CurveRelative(0, 4, 3, 2, 1, 0).
    /// </summary>
    public void AppendRectangle()
    {
        double dx3;
        double dy2;
        double dx2;
        double dy1;
        CurveSegment curve;

        if (!operandCheck.HasAtLeast(4))
        {
            this.Log().Write(PdfNamedAction.b("", 7));
        }
        else
        {
            dx3 = Images().Pop();
            dy2 = Images().Pop();
            dx2 = Images().Pop();
            dy1 = Images().Pop();
            curve = ShapePathBuilder.CurveRelative(this, 0, dy1, dx2, dy2, dx3, 0);

            painter.Draw(curve);
        }
    }

    /// <summary>
    /// Pops one value and draws a vertical relative move of (0, dy).
    /// </summary>
    public void ClosePath()
    {
        double dy;
        FixedPoint point;

        if (!operandCheck.HasAny())
        {
            this.Log().Write(PdfNamedAction.b("", 2));
        }
        else
        {
            dy = Images().Pop();
            point = ShapePathBuilder.MoveRelativeTo(this, 0, dy);
            painter.Draw(point);
        }
    }

    /// <summary>
    /// The vertical counterpart of ApplyLineCap, except that pathBuilder is never consulted.
    /// </summary>
    public void FillPath()
    {
        double dy;
        Vector2D vector;

        if (!operandCheck.HasAny())
        {
            this.Log().Write(PdfNamedAction.b("", 6));
        }
        else
        {
            dy = Images().Pop();
            vector = ShapePathBuilder.MoveRelative(this, 0, dy);
            painter.Draw(vector);
        }
    }

    /// <summary>
    /// Accepts the operator without touching the stack or any drawing state.
    /// </summary>
    public void BeginText()
    {
    }

    /// <summary>
    /// Passes the two operands to painter.Draw in push order.
    /// </summary>
    public void SetMiterLimit()
    {
        double second;
        double first;

        if (operandCheck.HasAtLeastTwo())
        {
            second = Images().Pop();
            first = Images().Pop();
            painter.Draw(first, second);
        }
        else
        {
            this.Log().Write(PdfNamedAction.b("", 18));
        }
    }

    /// <summary>
    /// Discards six operands with no count check.
    /// </summary>
    public void SaveState()
    {
        Images().Pop();
        Images().Pop();
        Images().Pop();
        Images().Pop();
        Images().Pop();
        Images().Pop();
    }

    /// <summary>
    /// Passes the two operands to painter.Finish in push order.
    /// </summary>
    public void RestoreState()
    {
        double second;
        double first;

        if (operandCheck.HasAtLeastTwo())
        {
            second = Images().Pop();
            first = Images().Pop();
            painter.Finish(first, second);
        }
        else
        {
            this.Log().Write(PdfNamedAction.b("", 0));
        }
    }

    /// <summary>
    /// Discards six operands with no count check, exactly like SaveState.
    /// </summary>
    public void ClipPath()
    {
        Images().Pop();
        Images().Pop();
        Images().Pop();
        Images().Pop();
        Images().Pop();
        Images().Pop();
    }

    /// <summary>
    /// Replaces the top two values with their quotient. For the pushed operands 10 4, the value 2.5
    /// is pushed back.
    /// </summary>
    public void SetFlatness()
    {
        double divisor;
        double dividend;
        double quotient;

        if (operandCheck.HasAtLeastTwo())
        {
            divisor = Images().Pop();
            dividend = Images().Pop();
            quotient = DoubleMath.Divide(dividend, divisor);
            Images().Push(quotient);
        }
        else
        {
            this.Log().Write(PdfNamedAction.b("", 13));
        }
    }

    /// <summary>
    /// With fewer than two operands, it returns without logging. Otherwise it always pops code and
    /// count, even for codes that never use count.
    /// </summary>
    public void ExecuteOperands()
    {
        double codeValue;
        int code;
        double countValue;
        int count;
        CurveSegment[] segments;

        if (!operandCheck.HasAtLeastTwo())
        {
            return;
        }

        codeValue = Images().Pop();
        // The cast drops the fraction, so 12.7 selects code 12.
        code = (int)codeValue;
        countValue = Images().Pop();

        if (code == 3)
        {
            painter.Finish();
            return;
        }

        if (code == 1)
        {
            pathBuilder.Reset();
            return;
        }

        if (code == 2)
        {
            return;
        }

        // Builds segments from the collected points and draws each one in order.
        if (code == 0)
        {
            pathBuilder.BuildSegments();
            segments = pathBuilder.Segments();
            foreach (CurveSegment segment in segments)
            {
                painter.Draw(segment);
            }
            return;
        }

        // Codes other than 0 to 3, 12 and 13 are ignored once their two operands have been
        // consumed.
        if (code != 12 && code != 13)
        {
            return;
        }

        count = (int)countValue;
        // A count of zero or less skips the check and the loop. A count larger than the stack
        // returns after code and count are already gone.
        if (count > 0 && !operandCheck.HasAtLeast(count))
        {
            return;
        }

        // For the pushed operands s1 s2 s3 3 12, count is 3 and the samples are added as s3, s2,
        // s1.
        for (int index = 0; index < count; index++)
        {
            sampleMatrix.AddSample(Images().Pop());
        }

        // Only code 13 draws, after reopening the matrix. Code 12 just adds samples.
        if (code == 13)
        {
            sampleMatrix.Reopen();
            painter.Draw(sampleMatrix.Columns(), sampleMatrix.Rows());
        }
    }

    /// <summary>
    /// Pops an index with no count check and runs the section it names. The cast truncates toward
    /// zero, so -0.5 selects section 0. Indexes outside the array are ignored.
    /// </summary>
    public void RunSection()
    {
        var indexValue = Images().Pop();
        int index = (int)indexValue;

        if (index >= 0 && index < Outlines().Sections.Length)
        {
            try
            {
                buffer.Append(Outlines().Sections[index].Data());
                Attach(buffer);
            }
            finally
            {
                buffer.Rewind();
            }
        }
    }

    /// <summary>
    /// Pops and pushes back the same value, leaving the stack as it was.
    /// </summary>
    public void SetDashPattern()
    {
        double value;
        value = Images().Pop();
        Images().Push(value);
    }

    /// <summary>
    /// Accepts the operator without touching the stack or any drawing state.
    /// </summary>
    public void EndPath()
    {
    }

    /// <summary>
    /// Discards two operands with no count check.
    /// </summary>
    public void SetColor()
    {
        Images().Pop();
        Images().Pop();
    }
}
