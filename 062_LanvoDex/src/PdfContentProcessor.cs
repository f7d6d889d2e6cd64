/*
 * Runs a stack-based drawing program: callers push numbers onto the operand stack (from
 * ContentProcessorBase) and then call ExecuteOperator with an operator name, which maps to one of
 * 48 handlers. Drawing handlers usually copy the whole stack into argumentBuffer with DrainStack,
 * turn the values into move, line or curve shapes from ShapeFactory, pass each one to the shared
 * TextRenderer, and clear the stack. Arithmetic, logic and stack-shuffling handlers leave their
 * results on the stack for later operators. Two handlers look up a byte range by a biased index
 * and run it recursively through Execute with the shared pathBuilder. Initialize must run before
 * any operator, because it creates the renderer, the buffers and the operandReader that the
 * handlers rely on.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class PdfContentProcessor : ContentProcessorBase
{
    /// <summary>
    /// The three fields are assigned before Initialize because Initialize builds the TextRenderer
    /// from glyph; setting glyph afterwards would give the renderer a null glyph.
    /// </summary>
    public PdfContentProcessor(IObjectModel owner, FontBase font, PageStateSource pageState, Glyph glyph) : base(owner)
    {
        pathBuilder = new PathBuilder();
        this.font = font;
        this.pageState = pageState;
        this.glyph = glyph;
        Initialize();
    }

    /// <summary>
    /// Resets the per-run state: current point at the origin, a new renderer, a 48-slot argument
    /// buffer, 32 storage slots, a zero hint counter and an operand reader over the current stack.
    /// It can be called again to start a new program from a clean state.
    /// </summary>
    public void Initialize()
    {
        State().CurrentPoint().Set(new Point2D(0.0, 0.0));
        renderer = new TextRenderer(glyph);
        // DrainStack writes every stack entry into this array, so the stack must never hold more
        // than 48 values at once.
        argumentBuffer = new double[48];
        // Only indexes 0 to 31 are usable; StoreIndexedValue and LoadIndexedValue ignore anything
        // outside that range.
        storage = new double[32];
        hintCount = 0;
        operandReader = new OperandReader(Stack());
    }

    /// <summary>
    /// The glyph table is shared by every instance and is loaded once, the first time the type is
    /// used, before any DrawGlyphs lookup.
    /// </summary>
    static PdfContentProcessor()
    {
        glyphTable = new GlyphTable();
        glyphTable.Load();
    }

    /// <summary>
    /// Returns the glyph supplied to the constructor; DrawGlyphs reads its origin from it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public Glyph Matrix()
    {
        return glyph;
    }

    /// <summary>
    /// Null and unrecognised names do nothing, so unknown operators are skipped silently and their
    /// operands stay on the stack.
    /// </summary>
    public override void ExecuteOperator(string name)
    {
        if (name == null)
        {
            return;
        }
        // The name-to-code table is built on the first call and then reused for every later call
        // and every instance. Each decoded name maps to a distinct code from 0 to 47, and the
        // switch below relies on those codes.
        if (OperatorCodeTable.Codes == null)
        {
            OperatorCodeTable.Codes = new Dictionary<string, int>(48)
            {
                { PdfNamedAction.DecryptString("\b", 8), 0 },
                { PdfNamedAction.DecryptString("\b\u0004", 8), 1 },
                { PdfNamedAction.DecryptString("\b\n", 8), 2 },
                { PdfNamedAction.DecryptString("\b\u000e", 8), 3 },
                { PdfNamedAction.DecryptString("\b\u0018", 8), 4 },
                { PdfNamedAction.DecryptString("\b\"", 8), 5 },
                { PdfNamedAction.DecryptString("\b\u0011", 8), 6 },
                { PdfNamedAction.DecryptString("\b\u001b", 8), 7 },
                { PdfNamedAction.DecryptString("\b%", 8), 8 },
                { PdfNamedAction.DecryptString("\b,", 8), 9 },
                { PdfNamedAction.DecryptString("\b\0", 8), 10 },
                { PdfNamedAction.DecryptString("\b\u0005", 8), 11 },
                { PdfNamedAction.DecryptString("\b\u0011\0", 8), 12 },
                { PdfNamedAction.DecryptString("\b\u0017\b", 8), 13 },
                { PdfNamedAction.DecryptString("\b\u001e\t", 8), 14 },
                { PdfNamedAction.DecryptString("\b#\n", 8), 15 },
                { PdfNamedAction.DecryptString("\b'\b", 8), 16 },
                { PdfNamedAction.DecryptString("\b\u0002", 8), 17 },
                { PdfNamedAction.DecryptString("\b\u0001\0", 8), 18 },
                { PdfNamedAction.DecryptString("\b\0\u0001", 8), 19 },
                { PdfNamedAction.DecryptString("\b\n\u0001", 8), 20 },
                { PdfNamedAction.DecryptString("\b\b\u0001", 8), 21 },
                { PdfNamedAction.DecryptString("\b(\u0001", 8), 22 },
                { PdfNamedAction.DecryptString("\n\u0003", 8), 23 },
                { PdfNamedAction.DecryptString("\n\n", 8), 24 },
                { PdfNamedAction.DecryptString("\n\u001a", 8), 25 },
                { PdfNamedAction.DecryptString("\n\u0011", 8), 26 },
                { PdfNamedAction.DecryptString("\n\b", 8), 27 },
                { PdfNamedAction.DecryptString("\n#", 8), 28 },
                { PdfNamedAction.DecryptString("\n\u001b", 8), 29 },
                { PdfNamedAction.DecryptString("\n\u0002", 8), 30 },
                { PdfNamedAction.DecryptString("\n\u0007", 8), 31 },
                { PdfNamedAction.DecryptString("\0\u0003", 8), 32 },
                { PdfNamedAction.DecryptString("\0\n", 8), 33 },
                { PdfNamedAction.DecryptString("\0\u000e", 8), 34 },
                { PdfNamedAction.DecryptString("\0\u0013", 8), 35 },
                { PdfNamedAction.DecryptString("\0\u0018", 8), 36 },
                { PdfNamedAction.DecryptString("\0\u0016", 8), 37 },
                { PdfNamedAction.DecryptString("\0\u001c", 8), 38 },
                { PdfNamedAction.DecryptString("\0!", 8), 39 },
                { PdfNamedAction.DecryptString("\0%", 8), 40 },
                { PdfNamedAction.DecryptString("\u0011\u0003", 8), 41 },
                { PdfNamedAction.DecryptString("\u0011\n", 8), 42 },
                { PdfNamedAction.DecryptString("\u0011\u0011", 8), 43 },
                { PdfNamedAction.DecryptString("\u0017\u0003", 8), 44 },
                { PdfNamedAction.DecryptString("\u000f\n", 8), 45 },
                { PdfNamedAction.DecryptString("\b\u0002\u000e", 8), 46 },
                { PdfNamedAction.DecryptString("\0\u0002\u0011", 8), 47 }
            };
        }
        int code;
        // TryGetValue keeps an unknown name from throwing; the method just returns.
        if (!OperatorCodeTable.Codes.TryGetValue(name, out code))
        {
            return;
        }
        switch (code)
        {
            case 0:
                SetLineWidth();
                return;
            case 1:
                SetLineCap();
                return;
            case 2:
                AddVerticalSegment();
                return;
            case 3:
                FlushPath();
                return;
            case 4:
                FillPath();
                return;
            case 5:
                StrokePath();
                return;
            case 6:
                EmitPathsDefault();
                return;
            case 7:
                DrawImageAt();
                return;
            case 8:
                NoOp();
                return;
            case 9:
                ShowText();
                return;
            case 10:
                SetLineJoin();
                return;
            case 11:
                SetFlatness();
                return;
            case 12:
                SetRenderingIntent();
                return;
            case 13:
                AddLineSegment();
                return;
            case 14:
                AddPointSegment();
                return;
            case 15:
                SetMiterLimit();
                return;
            case 16:
                SetStyleAndEmit();
                return;
            case 17:
                SetStyleAndEmitAlt();
                return;
            case 18:
                AddQuadraticCurve();
                return;
            case 19:
                AddCubicCurve();
                return;
            case 20:
                DrawImageFromResources();
                return;
            case 21:
                StrokeCurrentPath();
                return;
            case 22:
                EmitFlaggedShapes();
                return;
            case 23:
                SetOperandFlag();
                return;
            case 24:
                SetOperandDefault();
                return;
            case 25:
                SetDoubleOperand();
                return;
            case 26:
                SetGrayValue();
                return;
            case 27:
                SetRgbColor();
                return;
            case 28:
                SetGrayFill();
                return;
            case 29:
                SetCmykColor();
                return;
            case 30:
                SetGrayColor();
                return;
            case 31:
                CompareOperands();
                return;
            case 32:
                SkipOperand();
                return;
            case 33:
                StoreIndexedValue();
                return;
            case 34:
                LoadIndexedValue();
                return;
            case 35:
                SetLinearOperands();
                return;
            case 36:
                SetRandomGray();
                return;
            case 37:
                SetHsbColor();
                return;
            case 38:
                SetGrayFillValue();
                return;
            case 39:
                DuplicateOperand();
                return;
            case 40:
                SwapOperands();
                return;
            case 41:
                SetOperandsFromArray();
                return;
            case 42:
                CopyOperandsRange();
                return;
            case 43:
                AddCubicCurveRelative();
                return;
            case 44:
                EmitTwoCurves();
                return;
            case 45:
                AddCurveRelativeY();
                return;
            case 46:
                AddTransformedCurve();
                return;
            case 47:
                ClearClipping();
                return;
        }
    }

    /// <summary>
    /// Adds the pending element first, then reads operands from the top down: four or more values
    /// go to DrawGlyphs, which pops the top four. If exactly one value remains after that, it
    /// becomes the advance width. For example, five operands draw the glyph pair and use the bottom
    /// value as the width. The renderer is finished in every case.
    /// </summary>
    public void ShowText()
    {
        AppendCurrentElement();
        if (Stack().Count() >= 4)
        {
            DrawGlyphs();
        }
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        renderer.Finish();
    }

    /// <summary>
    /// Pops four values from the top: accent code, base code, then the y and x offsets.
    /// font.Pending records the codes currently being resolved. If either code is already there,
    /// the call returns at once with the operands already consumed, which stops a glyph from
    /// drawing itself recursively.
    /// </summary>
    public void DrawGlyphs()
    {
        int accentCode = (int)Stack().Pop();
        int baseCode = (int)Stack().Pop();
        double offsetY = Stack().Pop();
        double offsetX = Stack().Pop();
        if (font.Pending().Contains(accentCode))
        {
            return;
        }
        if (font.Pending().Contains(baseCode))
        {
            return;
        }
        font.Pending().Add(accentCode);
        font.Pending().Add(baseCode);
        try
        {
            // Each code is cast to ushort, looked up in the shared glyph table and resolved
            // through the font; either glyph may come back null.
            GlyphKey accentKey = new StandardGlyphKey(glyphTable.Lookup((ushort)accentCode));
            Glyph accentGlyph = font.ResolveGlyph(accentKey);
            GlyphKey baseKey = new StandardGlyphKey(glyphTable.Lookup((ushort)baseCode));
            Glyph baseGlyph = font.ResolveGlyph(baseKey);
            double x = 0.0;
            double y = 0.0;
            // The offset is applied only when the base glyph exists; otherwise the accent is
            // placed at (0, 0).
            if (baseGlyph != null)
            {
                x = Matrix().OriginX() + offsetX;
                y = Matrix().OriginY() + offsetY;
            }
            if (accentGlyph != null)
            {
                renderer.AddOutline(accentGlyph.Outline(), x, y);
            }
            if (baseGlyph != null)
            {
                renderer.AddOutline(baseGlyph.Outline());
            }
        }
        finally
        {
            font.Pending().Remove(accentCode);
            font.Pending().Remove(baseCode);
        }
    }

    /// <summary>
    /// Needs at least two operands. When there are fewer, it logs a warning and empties the stack
    /// instead of drawing.
    /// </summary>
    public void AddLineSegment()
    {
        AppendCurrentElement();
        if (!operandReader.HasTwo())
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\0\u0003", 5));
            Stack().Clear();
            return;
        }
        // The top value is dy and the one below it is dx. A single value still left under them is
        // treated as the advance width.
        double dy = Stack().Pop();
        double dx = Stack().Pop();
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        PathShape shape = ShapeFactory.CreateMove(this, dx, dy);
        renderer.Add(shape);
        Stack().Clear();
    }

    /// <summary>
    /// A one-operand move along x with a y delta of zero. A single leftover value below the delta
    /// is taken as the advance width.
    /// </summary>
    public void AddPointSegment()
    {
        AppendCurrentElement();
        if (!operandReader.HasOne())
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\u0011\u0003", 0));
            Stack().Clear();
            return;
        }
        double dx = Stack().Pop();
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        PathShape shape = ShapeFactory.CreateMove(this, dx, 0.0);
        renderer.Add(shape);
        Stack().Clear();
    }

    /// <summary>
    /// The operand is an offset from the table's nominal width: with NominalWidth 500 and an
    /// operand of 20, the advance becomes 520, with a zero y component.
    /// </summary>
    private void SetAdvanceWidth(double width)
    {
        double advance = pageState.Table().NominalWidth + width;
        renderer.SetAdvance(advance, 0.0);
    }

    /// <summary>
    /// Same pattern as AddPointSegment, but the single delta is applied to y and x stays zero.
    /// </summary>
    public void AddVerticalSegment()
    {
        AppendCurrentElement();
        if (!operandReader.HasOne())
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\u0007", 7));
            Stack().Clear();
            return;
        }
        double dy = Stack().Pop();
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        PathShape shape = ShapeFactory.CreateMove(this, 0.0, dy);
        renderer.Add(shape);
        Stack().Clear();
    }

    /// <summary>
    /// Draws one straight line for each (dx, dy) pair across the whole stack and keeps nothing
    /// back.
    /// </summary>
    public void FlushPath()
    {
        EmitPathSegments(0);
        Stack().Clear();
    }

    /// <summary>
    /// Draws lines from consecutive pairs, stopping `trailing` values before the end, then pushes
    /// those last values back in their original order. For example, 10 values with trailing 6 give
    /// two lines from values 0 to 3 and leave values 4 to 9 on the stack for the next handler.
    /// </summary>
    public void EmitPathSegments(int trailing)
    {
        int count = DrainStack();
        int index = 0;
        // The loop steps by two, so with trailing 0 an odd count reads one slot past the drained
        // values.
        while (index < count - trailing)
        {
            double dx = argumentBuffer[index++];
            double dy = argumentBuffer[index++];
            LineSegment segment = ShapeFactory.CreateLine(this, dx, dy);
            renderer.Add(segment);
        }
        if (trailing <= 0)
        {
            return;
        }
        for (int remaining = trailing; remaining > 0; remaining--)
        {
            // The guard skips positions before the start of the buffer when fewer than `trailing`
            // values were on the stack.
            if (count - remaining >= 0)
            {
                Stack().Push(argumentBuffer[count - remaining]);
            }
        }
    }

    /// <summary>
    /// Draws lines that alternate axes, starting with a horizontal one.
    /// </summary>
    public void FillPath()
    {
        EmitAlternatingSegments(true);
        Stack().Clear();
    }

    /// <summary>
    /// Draws lines that alternate axes, starting with a vertical one.
    /// </summary>
    public void StrokePath()
    {
        EmitAlternatingSegments(false);
        Stack().Clear();
    }

    /// <summary>
    /// Each value is one delta, and the axis flips after every segment. With horizontal true and
    /// values 10, 20, 30, the lines are (10, 0), (0, 20), (30, 0).
    /// </summary>
    private void EmitAlternatingSegments(bool horizontal)
    {
        int count = DrainStack();
        int index = 0;
        while (index < count)
        {
            double delta = argumentBuffer[index++];
            LineSegment segment;
            if (horizontal)
            {
                segment = ShapeFactory.CreateLine(this, delta, 0.0);
            }
            else
            {
                segment = ShapeFactory.CreateLine(this, 0.0, delta);
            }
            renderer.Add(segment);
            horizontal = !horizontal;
        }
    }

    /// <summary>
    /// Draws one curve from every six values on the stack and keeps nothing back.
    /// </summary>
    public void EmitPathsDefault()
    {
        EmitTransformedSegments(0);
        Stack().Clear();
    }

    /// <summary>
    /// Reads six values per curve (three x/y pairs) until `trailing` values remain, then pushes
    /// those remaining values back in order for the next step.
    /// </summary>
    public void EmitTransformedSegments(int trailing)
    {
        int count = DrainStack();
        int index = 0;
        while (index < count - trailing)
        {
            double x1 = argumentBuffer[index++];
            double y1 = argumentBuffer[index++];
            double x2 = argumentBuffer[index++];
            double y2 = argumentBuffer[index++];
            double x3 = argumentBuffer[index++];
            double y3 = argumentBuffer[index++];
            CurveSegment curve = ShapeFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
            renderer.Add(curve);
        }
        if (trailing <= 0)
        {
            return;
        }
        for (int remaining = trailing; remaining > 0; remaining--)
        {
            if (count - remaining >= 0)
            {
                Stack().Push(argumentBuffer[count - remaining]);
            }
        }
    }

    /// <summary>
    /// Consumes four values per curve. When the count is not a multiple of four, the first curve
    /// takes one extra leading value as y1. For example, with five values v0 to v4, y1 = v0, x1 =
    /// v1, x2 = v2, y2 = v3, x3 = v4, and y3 is zero. Every other curve has y1 = 0 and y3 = 0.
    /// </summary>
    public void AddCubicCurve()
    {
        int count = DrainStack();
        int index = 0;
        while (index < count)
        {
            double y1 = 0.0;
            double y3 = 0.0;
            if (index == 0 && count % 4 > 0)
            {
                y1 = argumentBuffer[index++];
            }
            double x1 = argumentBuffer[index++];
            double x2 = argumentBuffer[index++];
            double y2 = argumentBuffer[index++];
            double x3 = argumentBuffer[index++];
            CurveSegment curve = ShapeFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
            renderer.Add(curve);
        }
        Stack().Clear();
    }

    /// <summary>
    /// Curves alternate their orientation, starting with the horizontal-first form.
    /// </summary>
    public void EmitFlaggedShapes()
    {
        EmitShapes(true);
        Stack().Clear();
    }

    /// <summary>
    /// Builds curves in groups of four values whose orientation alternates every group. The
    /// horizontal-first form reads x1, x2, y2, y3 and the vertical-first form reads y1, x2, y2, x3.
    /// The last group may take one extra value for the remaining end coordinate.
    /// </summary>
    public void EmitShapes(bool startHorizontal)
    {
        // With exactly six operands, the bottom value is dropped before draining, so five values
        // reach the curve loop.
        if (Stack().Count() == 6)
        {
            double[] saved = new double[5];
            for (int i = 0; i < saved.Length; i++)
            {
                saved[i] = Stack().Pop();
            }
            Stack().Pop();
            for (int i = 0; i < saved.Length; i++)
            {
                Stack().Push(saved[i]);
            }
        }
        int count = DrainStack();
        int index = 0;
        while (index < count)
        {
            bool verticalFirst;
            if (startHorizontal)
            {
                // index / 4 counts whole groups from the start: indexes 0 to 3 form group 0, 4 to
                // 7 form group 1, and so on, and the group's parity picks the orientation.
                verticalFirst = index / 4 % 2 != 0;
            }
            else
            {
                verticalFirst = index / 4 % 2 == 0;
            }
            double x1;
            double y1;
            double x2;
            double y2;
            double x3;
            double y3;
            if (verticalFirst)
            {
                x1 = 0.0;
                y3 = 0.0;
                y1 = argumentBuffer[index++];
                x2 = argumentBuffer[index++];
                y2 = argumentBuffer[index++];
                x3 = argumentBuffer[index++];
                // The extra end coordinate is read only when it is the single value left in the
                // buffer and the total count is not a multiple of four.
                if (index == count - 1 && count % 4 > 0)
                {
                    y3 = argumentBuffer[index++];
                }
            }
            else
            {
                y1 = 0.0;
                x3 = 0.0;
                x1 = argumentBuffer[index++];
                x2 = argumentBuffer[index++];
                y2 = argumentBuffer[index++];
                y3 = argumentBuffer[index++];
                if (index == count - 1 && count % 4 > 0)
                {
                    x3 = argumentBuffer[index++];
                }
            }
            CurveSegment curve = ShapeFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
            renderer.Add(curve);
        }
    }

    /// <summary>
    /// Draws curves from all but the last two values, which are pushed back and then drawn as one
    /// line. For example, 14 values give two curves and one line.
    /// </summary>
    public void SetStyleAndEmit()
    {
        EmitTransformedSegments(2);
        EmitPathSegments(0);
        Stack().Clear();
    }

    /// <summary>
    /// Draws lines from all but the last six values, which are pushed back and then drawn as one
    /// curve. For example, 10 values give two lines and one curve.
    /// </summary>
    public void SetStyleAndEmitAlt()
    {
        EmitPathSegments(6);
        EmitTransformedSegments(0);
        Stack().Clear();
    }

    /// <summary>
    /// The same alternating curves as EmitFlaggedShapes, but starting with the vertical-first form.
    /// </summary>
    public void StrokeCurrentPath()
    {
        EmitShapes(false);
        Stack().Clear();
    }

    /// <summary>
    /// Mirrors AddCubicCurve with the axes swapped. An extra leading value becomes x1 of the first
    /// curve, each group reads y1, x2, y2, y3, and x3 stays zero.
    /// </summary>
    public void AddQuadraticCurve()
    {
        int count = DrainStack();
        int index = 0;
        while (index < count)
        {
            double x1 = 0.0;
            double x3 = 0.0;
            if (index == 0 && count % 4 > 0)
            {
                x1 = argumentBuffer[index++];
            }
            double y1 = argumentBuffer[index++];
            double x2 = argumentBuffer[index++];
            double y2 = argumentBuffer[index++];
            double y3 = argumentBuffer[index++];
            CurveSegment curve = ShapeFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
            renderer.Add(curve);
        }
        Stack().Clear();
    }

    /// <summary>
    /// Needs at least 13 operands. The topmost value is discarded, and the twelve below it form two
    /// curves with every coordinate given. Fewer operands produce a warning; the stack is cleared
    /// either way.
    /// </summary>
    public void EmitTwoCurves()
    {
        if (operandReader.HasAtLeast(13))
        {
            Stack().Pop();
            double y6 = Stack().Pop();
            double x6 = Stack().Pop();
            double y5 = Stack().Pop();
            double x5 = Stack().Pop();
            double y4 = Stack().Pop();
            double x4 = Stack().Pop();
            double y3 = Stack().Pop();
            double x3 = Stack().Pop();
            double y2 = Stack().Pop();
            double x2 = Stack().Pop();
            double y1 = Stack().Pop();
            double x1 = Stack().Pop();
            CurveSegment curve = ShapeFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
            renderer.Add(curve);
            curve = ShapeFactory.CreateCurve(this, x4, y4, x5, y5, x6, y6);
            renderer.Add(curve);
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\u0010", 16));
        }
        Stack().Clear();
    }

    /// <summary>
    /// Needs at least seven operands and reads x1, x2, y2, x3, x4, x5, x6 from the bottom up. Every
    /// other y coordinate stays zero, so only the first curve changes y.
    /// </summary>
    public void AddCubicCurveRelative()
    {
        if (operandReader.HasAtLeast(7))
        {
            double y6 = 0.0;
            double x6 = Stack().Pop();
            double y5 = 0.0;
            double x5 = Stack().Pop();
            double y4 = 0.0;
            double x4 = Stack().Pop();
            double y3 = 0.0;
            double x3 = Stack().Pop();
            double y2 = Stack().Pop();
            double x2 = Stack().Pop();
            double y1 = 0.0;
            double x1 = Stack().Pop();
            CurveSegment curve = ShapeFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
            renderer.Add(curve);
            curve = ShapeFactory.CreateCurve(this, x4, y4, x5, y5, x6, y6);
            renderer.Add(curve);
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\u0011", 17));
        }
        Stack().Clear();
    }

    /// <summary>
    /// Needs at least nine operands and reads x1, y1, x2, y2, x3, x4, x5, y5, x6. y3, y4 and y6
    /// stay zero.
    /// </summary>
    public void AddCurveRelativeY()
    {
        if (operandReader.HasAtLeast(9))
        {
            double y6 = 0.0;
            double x6 = Stack().Pop();
            double y5 = Stack().Pop();
            double x5 = Stack().Pop();
            double y4 = 0.0;
            double x4 = Stack().Pop();
            double y3 = 0.0;
            double x3 = Stack().Pop();
            double y2 = Stack().Pop();
            double x2 = Stack().Pop();
            double y1 = Stack().Pop();
            double x1 = Stack().Pop();
            CurveSegment curve = ShapeFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
            renderer.Add(curve);
            curve = ShapeFactory.CreateCurve(this, x4, y4, x5, y5, x6, y6);
            renderer.Add(curve);
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\n", 10));
        }
        Stack().Clear();
    }

    /// <summary>
    /// The top value is popped before the count check, so the check requires ten more values below
    /// it. On failure, that popped value is lost along with the rest of the stack.
    /// </summary>
    public void AddTransformedCurve()
    {
        double last = Stack().Pop();
        if (!operandReader.HasAtLeast(10))
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\u0013", 19));
            Stack().Clear();
            return;
        }
        double y6 = 0.0;
        double x6 = 0.0;
        double y5 = Stack().Pop();
        double x5 = Stack().Pop();
        double y4 = Stack().Pop();
        double x4 = Stack().Pop();
        double y3 = Stack().Pop();
        double x3 = Stack().Pop();
        double y2 = Stack().Pop();
        double x2 = Stack().Pop();
        double y1 = Stack().Pop();
        double x1 = Stack().Pop();
        // The axis of the final value depends on the net movement of the first five points. For
        // example, sums of x = 30 and y = 10 make the last value x6 with y6 = 0. On a tie, it
        // becomes y6.
        double sumX = x1 + x2 + x3 + x4 + x5;
        double sumY = y1 + y2 + y3 + y4 + y5;
        if (Math.Abs(sumX) > Math.Abs(sumY))
        {
            x6 = last;
        }
        else
        {
            y6 = last;
        }
        CurveSegment curve = ShapeFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
        renderer.Add(curve);
        curve = ShapeFactory.CreateCurve(this, x4, y4, x5, y5, x6, y6);
        renderer.Add(curve);
        Stack().Clear();
    }

    /// <summary>
    /// Discards operands in pairs while at least two remain. An odd value left at the bottom
    /// becomes the advance width, and the stack is then emptied.
    /// </summary>
    public void SetLineWidth()
    {
        if (operandReader.HasTwo())
        {
            do
            {
                Stack().Pop();
                Stack().Pop();
            }
            while (Stack().Count() >= 2);
        }
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        Stack().Clear();
    }

    /// <summary>
    /// Same behaviour as SetLineWidth: operand pairs are dropped, and an odd bottom value sets the
    /// advance width.
    /// </summary>
    public void SetLineCap()
    {
        if (operandReader.HasTwo())
        {
            do
            {
                Stack().Pop();
                Stack().Pop();
            }
            while (Stack().Count() >= 2);
        }
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        Stack().Clear();
    }

    /// <summary>
    /// Like SetLineWidth, but every discarded pair also increments hintCount, which SetFlatness and
    /// SetRenderingIntent later use.
    /// </summary>
    public void SetLineJoin()
    {
        if (operandReader.HasTwo())
        {
            do
            {
                Stack().Pop();
                Stack().Pop();
                hintCount++;
            }
            while (Stack().Count() >= 2);
        }
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        Stack().Clear();
    }

    /// <summary>
    /// Same behaviour as SetLineJoin: every consumed pair adds one to hintCount.
    /// </summary>
    public void SetMiterLimit()
    {
        if (operandReader.HasTwo())
        {
            do
            {
                Stack().Pop();
                Stack().Pop();
                hintCount++;
            }
            while (Stack().Count() >= 2);
        }
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        Stack().Clear();
    }

    /// <summary>
    /// Counts the remaining pairs into hintCount, handles an odd leftover as the width, then leaves
    /// only the number of bytes needed to hold one bit per counted pair. For example, hintCount 9
    /// gives (9 + 7) &gt;&gt; 3 = 2.
    /// </summary>
    public void SetFlatness()
    {
        while (Stack().Count() > 1)
        {
            Stack().Pop();
            Stack().Pop();
            hintCount++;
        }
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        Stack().Clear();
        // The result is pushed after the clear, so it is the only value on the stack.
        Stack().Push((double)(hintCount + 7 >> 3));
    }

    /// <summary>
    /// Same behaviour as SetFlatness, including the byte count pushed from the accumulated
    /// hintCount.
    /// </summary>
    public void SetRenderingIntent()
    {
        while (Stack().Count() > 1)
        {
            Stack().Pop();
            Stack().Pop();
            hintCount++;
        }
        if (Stack().Count() == 1)
        {
            SetAdvanceWidth(Stack().Pop());
        }
        Stack().Clear();
        Stack().Push((double)(hintCount + 7 >> 3));
    }

    public void ClearClipping()
    {
        Stack().Clear();
    }

    /// <summary>
    /// Replaces the top value with the result of MathZalnenor.Abs. With an empty stack, it logs a
    /// warning and changes nothing.
    /// </summary>
    public void SetGrayValue()
    {
        if (operandReader.HasOne())
        {
            double value = Stack().Pop();
            Stack().Push(MathZalnenor.Abs(value));
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\0\u0014", 13));
        }
    }

    /// <summary>
    /// Pops two values and pushes MathZalnenor.Add applied to the lower value then the upper one.
    /// </summary>
    public void SetRgbColor()
    {
        if (operandReader.HasTwo())
        {
            double second = Stack().Pop();
            double first = Stack().Pop();
            double result = MathZalnenor.Add(first, second);
            Stack().Push(result);
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\u0017\b", 11));
        }
    }

    /// <summary>
    /// Operand order matters here: `first` is the lower of the two values, so the result is
    /// MathZalnenor.Subtract(lower, upper).
    /// </summary>
    public void SetGrayFill()
    {
        if (operandReader.HasTwo())
        {
            double second = Stack().Pop();
            double first = Stack().Pop();
            double result = MathZalnenor.Subtract(first, second);
            Stack().Push(result);
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\0\u0003", 1));
        }
    }

    /// <summary>
    /// Pushes MathZalnenor.Divide(lower, upper); how a zero divisor behaves depends on that helper.
    /// </summary>
    public void SetCmykColor()
    {
        if (operandReader.HasTwo())
        {
            double second = Stack().Pop();
            double first = Stack().Pop();
            double result = MathZalnenor.Divide(first, second);
            Stack().Push(result);
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\0\u000e", 1));
        }
    }

    /// <summary>
    /// Replaces the top value with MathZalnenor.Negate of it; with an empty stack it only warns.
    /// </summary>
    public void SetGrayColor()
    {
        if (operandReader.HasOne())
        {
            double value = Stack().Pop();
            double result = MathZalnenor.Negate(value);
            Stack().Push(result);
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("\0\u0005", 1));
        }
    }

    /// <summary>
    /// The Random instance is created on first use and kept for later calls. Draws that return
    /// exactly 0.0 are retried, so the pushed value always lies strictly between 0 and 1.
    /// </summary>
    public void SetRandomGray()
    {
        if (random == null)
        {
            random = new Random();
        }
        double value = 0.0;
        while (value == 0.0)
        {
            value = random.NextDouble();
        }
        Stack().Push(value);
    }

    /// <summary>
    /// Pops two values and pushes MathZalnenor.Multiply(lower, upper), or only warns when fewer
    /// than two are present.
    /// </summary>
    public void SetHsbColor()
    {
        if (operandReader.HasTwo())
        {
            double second = Stack().Pop();
            double first = Stack().Pop();
            double result = MathZalnenor.Multiply(first, second);
            Stack().Push(result);
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("", 10));
        }
    }

    /// <summary>
    /// Replaces the top value with MathZalnenor.Sqrt of it; what happens for negative input depends
    /// on that helper.
    /// </summary>
    public void SetGrayFillValue()
    {
        if (operandReader.HasOne())
        {
            double value = Stack().Pop();
            double result = MathZalnenor.Sqrt(value);
            Stack().Push(result);
        }
        else
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("", 14));
        }
    }

    /// <summary>
    /// Discards the top operand.
    /// </summary>
    public void SkipOperand()
    {
        Stack().Pop();
    }

    /// <summary>
    /// Exchanges the top two operands: for a stack of a, b (b on top), the result is b, a.
    /// </summary>
    public void SwapOperands()
    {
        double first = Stack().Pop();
        double second = Stack().Pop();
        Stack().Push(first);
        Stack().Push(second);
    }

    /// <summary>
    /// Copies the entry `position` steps down from the top onto the top. For a stack a, b, c,
    /// position 0 pushes c and position 2 pushes a. Negative positions count as 0, and a position
    /// past the remaining depth pushes 0.
    /// </summary>
    public void SetOperandsFromArray()
    {
        long position = (long)Stack().Pop();
        if (position < 0L)
        {
            position = 0L;
        }
        if (position >= Stack().Count())
        {
            Stack().Push(0.0);
            return;
        }
        int count = DrainStack();
        // DrainStack keeps bottom-to-top order, so count - 1 - position counts down from the top.
        double value = argumentBuffer[count - 1 - position];
        for (int i = 0; i < count; i++)
        {
            Stack().Push(argumentBuffer[i]);
        }
        Stack().Push(value);
    }

    /// <summary>
    /// Pops a shift and then a size, and rotates the top `size` entries by `shift`. If size is not
    /// positive or exceeds the remaining depth, both popped values are simply lost. For example, a,
    /// b, c, d with size 3 and shift 1 becomes a, d, b, c, and shift -1 gives a, c, d, b.
    /// </summary>
    public void CopyOperandsRange()
    {
        long shift = (long)Stack().Pop();
        long size = (long)Stack().Pop();
        if (size <= 0L || size > Stack().Count())
        {
            return;
        }
        // C# remainder keeps the sign of the shift, so the result lies strictly between -size and
        // size and picks one of the two branches below.
        shift %= size;
        int count = DrainStack();
        // `below` is the index of the highest entry that is not rotated; entries up to and
        // including it are pushed back unchanged.
        long below = count - 1 - size;
        for (long i = 0L; i <= below; i++)
        {
            Stack().Push(argumentBuffer[i]);
        }
        if (shift >= 0L)
        {
            for (long i = count - shift; i < count; i++)
            {
                Stack().Push(argumentBuffer[i]);
            }
            for (long i = below + 1L; i < count - shift; i++)
            {
                Stack().Push(argumentBuffer[i]);
            }
        }
        else
        {
            for (long i = below + (int)Math.Abs(shift) + 1L; i < count; i++)
            {
                Stack().Push(argumentBuffer[i]);
            }
            for (long i = below + 1L; i < below + (int)Math.Abs(shift) + 1L; i++)
            {
                Stack().Push(argumentBuffer[i]);
            }
        }
    }

    /// <summary>
    /// Pushes a second copy of the top value.
    /// </summary>
    public void DuplicateOperand()
    {
        double value = Stack().Pop();
        Stack().Push(value);
        Stack().Push(value);
    }

    /// <summary>
    /// Pops an index, then the value beneath it, and stores the value in that storage slot. Indexes
    /// outside 0 to 31 drop both operands without storing anything.
    /// </summary>
    public void StoreIndexedValue()
    {
        if (!operandReader.HasOne())
        {
            return;
        }
        int index = (int)Stack().Pop();
        double value = Stack().Pop();
        if (index < 0 || index >= storage.Length)
        {
            return;
        }
        storage[index] = value;
    }

    /// <summary>
    /// Replaces the top index with the value stored in that slot. Out-of-range indexes push 0, and
    /// slots never written hold 0 after Initialize.
    /// </summary>
    public void LoadIndexedValue()
    {
        if (!operandReader.HasOne())
        {
            return;
        }
        int index = (int)Stack().Pop();
        if (index < 0 || index >= storage.Length)
        {
            Stack().Push(0.0);
            return;
        }
        Stack().Push(storage[index]);
    }

    /// <summary>
    /// Logical AND on two operands: pushes 1 only when both are nonzero, otherwise 0.
    /// </summary>
    public void SetOperandFlag()
    {
        if (!operandReader.HasTwo())
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("", 2));
            return;
        }
        double second = Stack().Pop();
        double first = Stack().Pop();
        if (first == 0.0 || second == 0.0)
        {
            Stack().Push(0.0);
            return;
        }
        Stack().Push(1.0);
    }

    /// <summary>
    /// Logical OR on two operands: pushes 1 when either is nonzero, and 0 only when both are zero.
    /// </summary>
    public void SetOperandDefault()
    {
        if (!operandReader.HasTwo())
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("", 7));
            return;
        }
        double second = Stack().Pop();
        double first = Stack().Pop();
        if (first != 0.0 || second != 0.0)
        {
            Stack().Push(1.0);
            return;
        }
        Stack().Push(0.0);
    }

    /// <summary>
    /// Logical NOT: pushes 1 for a zero operand and 0 for any other value.
    /// </summary>
    public void SetDoubleOperand()
    {
        if (!operandReader.HasOne())
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("", 19));
            return;
        }
        double value = Stack().Pop();
        if (value == 0.0)
        {
            Stack().Push(1.0);
            return;
        }
        Stack().Push(0.0);
    }

    /// <summary>
    /// Pushes 1 when the two top values are exactly equal and 0 otherwise; NaN never compares
    /// equal.
    /// </summary>
    public void CompareOperands()
    {
        if (!operandReader.HasTwo())
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("", 8));
            return;
        }
        double second = Stack().Pop();
        double first = Stack().Pop();
        if (first != second)
        {
            Stack().Push(0.0);
            return;
        }
        Stack().Push(1.0);
    }

    /// <summary>
    /// Pops four values, top first. If the second-from-top is less than or equal to the top, the
    /// bottom value of the four is pushed; otherwise the third one is. A NaN in the comparison
    /// makes the test false, so the third value is pushed.
    /// </summary>
    public void SetLinearOperands()
    {
        if (!operandReader.HasAtLeast(4))
        {
            Diagnostics().Warn(PdfNamedAction.DecryptString("", 9));
            return;
        }
        double limit = Stack().Pop();
        double value = Stack().Pop();
        double otherwise = Stack().Pop();
        double chosen = Stack().Pop();
        if (!(value <= limit))
        {
            Stack().Push(otherwise);
            return;
        }
        Stack().Push(chosen);
    }

    /// <summary>
    /// Pops an index, adds the bias from pageState.Position, and runs the matching byte range from
    /// pageState.Block as a nested program through Execute. Indexes outside the block after biasing
    /// are ignored.
    /// </summary>
    public void DrawImageAt()
    {
        if (!operandReader.HasOne())
        {
            return;
        }
        int index = (int)Stack().Pop();
        index += pageState.Position().Bias();
        if (index < 0 || index >= pageState.Block().Count())
        {
            return;
        }
        try
        {
            int offset;
            int length;
            pageState.Block().GetRange(index, out offset, out length);
            pathBuilder.Load(pageState.Block().Data(), offset, length);
            // Execute shares this processor's stack and state, so the nested program sees and
            // leaves operands on the same stack.
            Execute(pathBuilder);
        }
        finally
        {
            // Resetting in finally leaves the shared pathBuilder empty even when the nested
            // program throws.
            pathBuilder.Reset();
        }
    }

    /// <summary>
    /// Same pattern as DrawImageAt, but the bias, the range check and the bytes all come from the
    /// font's global subroutine index.
    /// </summary>
    public void DrawImageFromResources()
    {
        if (!operandReader.HasOne())
        {
            return;
        }
        int index = (int)Stack().Pop();
        index += font.GlyphMetrics().GlobalSubroutineInfo().Bias();
        if (index < 0 || index >= font.GlyphMetrics().GlobalSubroutineIndex().Count())
        {
            return;
        }
        try
        {
            int offset;
            int length;
            font.GlyphMetrics().GlobalSubroutineIndex().GetRange(index, out offset, out length);
            pathBuilder.Load(font.GlyphMetrics().GlobalSubroutineIndex().Data(), offset, length);
            Execute(pathBuilder);
        }
        finally
        {
            pathBuilder.Reset();
        }
    }

    public void NoOp()
    {
    }

    /// <summary>
    /// Moves every stack value into argumentBuffer, keeping bottom-to-top order (the bottom value
    /// goes to index 0), and returns how many were moved. The index on the left is evaluated before
    /// Pop, so the top value lands at count - 1.
    /// </summary>
    private int DrainStack()
    {
        int count = Stack().Count();
        while (Stack().Count() > 0)
        {
            argumentBuffer[Stack().Count() - 1] = Stack().Pop();
        }
        return count;
    }

    /// <summary>
    /// Asks ShapeFactory for the element for the current state and adds it to the renderer only
    /// when one is returned. The move handlers and ShowText call this before touching their
    /// operands.
    /// </summary>
    public void AppendCurrentElement()
    {
        ContentElement element = ShapeFactory.CreateElement(this);
        if (element != null)
        {
            renderer.Add(element);
        }
    }
}
