/*
 * Interprets a stack-based glyph program and turns its path operators into outline segments on a
 * DrawingSurface that feeds the GlyphOutline sink. ExecuteOperator looks an operator name up in a
 * lazily built name-to-index table and dispatches to one handler per index. Path handlers drain
 * the operand stack into a reusable buffer, emit line and curve segments relative to the current
 * point, and clear the stack. Hint operators only consume values and count stem pairs for the mask
 * operators. Arithmetic and storage operators work on the same stack, and the subroutine calls
 * re-enter Execute on that stack, so values flow between a caller and its subroutines.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Actions;

#pragma warning disable

internal partial class ContentPainter : CharStringInterpreter
{
    /// <summary>
    /// Name-to-index map shared by every instance; it is filled on the first ExecuteOperator call
    /// and reused after that.
    /// </summary>
    private static Dictionary<String, Int32> operatorTable;

    /// <summary>
    /// outputSink must be assigned before Reset runs, because Reset builds the DrawingSurface from
    /// it.
    /// </summary>
    public ContentPainter(GlyphContext context, FontResources fontResources, GraphicsState state, GlyphOutline sink)
        : base(context)
    {
        pathBuilder = new PathBuilder();
        resources = fontResources;
        graphicsState = state;
        outputSink = sink;
        Reset();
    }

    /// <summary>
    /// Returns the interpreter to a fresh glyph: cursor at the origin, new surface, empty registers
    /// and a zero stem-pair count. DrainOperands copies the whole stack into the 48-slot operands
    /// buffer, so the stack depth must not exceed 48.
    /// </summary>
    public void Reset()
    {
        State().Cursor().Set(new Vector2(0d, 0d));
        canvas = new DrawingSurface(outputSink);
        operands = new Double[48];
        registers = new Double[32];
        opCount = 0;
        tokenReader = new TokenReader(Stack());
    }

    /// <summary>
    /// Runs once per type, so glyphTable is ready before any instance calls DrawAccentedCharacter.
    /// </summary>
    static ContentPainter()
    {
        glyphTable = new GlyphTable2();
        glyphTable.Initialize();
    }

    public GlyphOutline OutputSink()
    {
        return outputSink;
    }

    /// <summary>
    /// Returns quietly for a null name and for any name not in the table, so unknown operators
    /// leave the stack as it is.
    /// </summary>
    public override void ExecuteOperator(String A_0)
    {
        Int32 index;
        if (A_0 == null)
            return;
        if (operatorTable == null)
        {
            // The same key is passed to every Decode call while building the table; each entry's
            // value is the switch index below.
            Int32 key = 5;
            Dictionary<String, Int32> table = new Dictionary<String, Int32>(48);
            table.Add(PdfNamedAction.Decode("A3", key), 0);
            table.Add(PdfNamedAction.Decode("A3", key), 1);
            table.Add(PdfNamedAction.Decode("A3", key), 2);
            table.Add(PdfNamedAction.Decode("A3", key), 3);
            table.Add(PdfNamedAction.Decode("A3", key), 4);
            table.Add(PdfNamedAction.Decode("A3", key), 5);
            table.Add(PdfNamedAction.Decode("A3", key), 6);
            table.Add(PdfNamedAction.Decode("A3", key), 7);
            table.Add(PdfNamedAction.Decode("A3", key), 8);
            table.Add(PdfNamedAction.Decode("A3", key), 9);
            table.Add(PdfNamedAction.Decode("A3", key), 10);
            table.Add(PdfNamedAction.Decode("A3", key), 11);
            table.Add(PdfNamedAction.Decode("A3", key), 12);
            table.Add(PdfNamedAction.Decode("A3", key), 13);
            table.Add(PdfNamedAction.Decode("A3", key), 14);
            table.Add(PdfNamedAction.Decode("A3", key), 15);
            table.Add(PdfNamedAction.Decode("A3", key), 16);
            table.Add(PdfNamedAction.Decode("A3", key), 17);
            table.Add(PdfNamedAction.Decode("A3", key), 18);
            table.Add(PdfNamedAction.Decode("A3", key), 19);
            table.Add(PdfNamedAction.Decode("A3", key), 20);
            table.Add(PdfNamedAction.Decode("A3", key), 21);
            table.Add(PdfNamedAction.Decode("A3", key), 22);
            table.Add(PdfNamedAction.Decode("A3", key), 23);
            table.Add(PdfNamedAction.Decode("A3", key), 24);
            table.Add(PdfNamedAction.Decode("A3", key), 25);
            table.Add(PdfNamedAction.Decode("A3", key), 26);
            table.Add(PdfNamedAction.Decode("A3", key), 27);
            table.Add(PdfNamedAction.Decode("A3", key), 28);
            table.Add(PdfNamedAction.Decode("A3", key), 29);
            table.Add(PdfNamedAction.Decode("A3", key), 30);
            table.Add(PdfNamedAction.Decode("A3", key), 31);
            table.Add(PdfNamedAction.Decode("A3", key), 32);
            table.Add(PdfNamedAction.Decode("A3", key), 33);
            table.Add(PdfNamedAction.Decode("A3", key), 34);
            table.Add(PdfNamedAction.Decode("A3", key), 35);
            table.Add(PdfNamedAction.Decode("A3", key), 36);
            table.Add(PdfNamedAction.Decode("A3", key), 37);
            table.Add(PdfNamedAction.Decode("A3", key), 38);
            table.Add(PdfNamedAction.Decode("A3", key), 39);
            table.Add(PdfNamedAction.Decode("A3", key), 40);
            table.Add(PdfNamedAction.Decode("A3", key), 41);
            table.Add(PdfNamedAction.Decode("A3", key), 42);
            table.Add(PdfNamedAction.Decode("A3", key), 43);
            table.Add(PdfNamedAction.Decode("A3", key), 44);
            table.Add(PdfNamedAction.Decode("A3", key), 45);
            table.Add(PdfNamedAction.Decode("A3", key), 46);
            table.Add(PdfNamedAction.Decode("A3", key), 47);
            operatorTable = table;
        }
        // The table holds only the indices 0 to 47, so each lookup that succeeds reaches one of
        // the cases.
        if (!operatorTable.TryGetValue(A_0, out index))
            return;
        switch (index)
        {
            case 0:
                HStem();
                break;
            case 1:
                VStem();
                break;
            case 2:
                VMoveTo();
                break;
            case 3:
                RLineTo();
                break;
            case 4:
                HLineTo();
                break;
            case 5:
                VLineTo();
                break;
            case 6:
                RRCurveTo();
                break;
            case 7:
                CallSubr();
                break;
            case 8:
                Return();
                break;
            case 9:
                EndChar();
                break;
            case 10:
                HStemHm();
                break;
            case 11:
                HintMask();
                break;
            case 12:
                CntrMask();
                break;
            case 13:
                RMoveTo();
                break;
            case 14:
                HMoveTo();
                break;
            case 15:
                VStemHm();
                break;
            case 16:
                RCurveLine();
                break;
            case 17:
                RLineCurve();
                break;
            case 18:
                VVCurveTo();
                break;
            case 19:
                HHCurveTo();
                break;
            case 20:
                CallGSubr();
                break;
            case 21:
                VHCurveTo();
                break;
            case 22:
                HVCurveTo();
                break;
            case 23:
                And();
                break;
            case 24:
                Or();
                break;
            case 25:
                Not();
                break;
            case 26:
                Abs();
                break;
            case 27:
                Add();
                break;
            case 28:
                Sub();
                break;
            case 29:
                Div();
                break;
            case 30:
                Neg();
                break;
            case 31:
                Eq();
                break;
            case 32:
                Drop();
                break;
            case 33:
                Put();
                break;
            case 34:
                Get();
                break;
            case 35:
                IfElse();
                break;
            case 36:
                Random();
                break;
            case 37:
                Mul();
                break;
            case 38:
                Sqrt();
                break;
            case 39:
                Dup();
                break;
            case 40:
                Exch();
                break;
            case 41:
                Index();
                break;
            case 42:
                Roll();
                break;
            case 43:
                HFlex();
                break;
            case 44:
                Flex();
                break;
            case 45:
                HFlex1();
                break;
            case 46:
                Flex1();
                break;
            case 47:
                DotSection();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The open subpath is closed before anything else. Four or more values on the stack are read
    /// as an accent composition. A single value left after that is the advance width. Example:
    /// stack [w, dx, dy, base, accent] has five values, so DrawAccentedCharacter takes the top four
    /// and w then becomes the width.
    /// </summary>
    public void EndChar()
    {
        ClosePath();
        if (Stack().Count() >= 4)
            DrawAccentedCharacter();
        if (Stack().Count() == 1)
            SetWidth(Stack().Pop());
        canvas.Finish();
    }

    /// <summary>
    /// Pops from the top in the order accent code, base code, dy, dx. resources.Subsets() serves as
    /// an in-progress set. If either code is already in it, the method returns without drawing,
    /// which stops a component glyph from composing itself again through nested calls. Both codes
    /// are removed in the finally block only after they were added.
    /// </summary>
    public void DrawAccentedCharacter()
    {
        Int32 accentCode;
        Int32 baseCode;
        Double dy;
        Double dx;
        accentCode = (Int32)Stack().Pop();
        baseCode = (Int32)Stack().Pop();
        dy = Stack().Pop();
        dx = Stack().Pop();
        // Returning here adds nothing to the set, so nothing needs to be removed.
        if (resources.Subsets().Contains(accentCode))
            return;
        if (resources.Subsets().Contains(baseCode))
            return;
        resources.Subsets().Add(accentCode);
        resources.Subsets().Add(baseCode);
        try
        {
            GlyphKey accentKey = new GlyphNameKey(glyphTable[(UInt16)accentCode]);
            GlyphOutline accentGlyph = resources.FindGlyph(accentKey);
            GlyphKey baseKey = new GlyphNameKey(glyphTable[(UInt16)baseCode]);
            GlyphOutline baseGlyph = resources.FindGlyph(baseKey);
            Double x = 0d;
            Double y = 0d;
            // The accent is shifted by the sink offsets plus (dx, dy) only when the base glyph was
            // found. Otherwise it is drawn at (0, 0).
            if (baseGlyph != null)
            {
                x = OutputSink().OffsetX() + dx;
                y = OutputSink().OffsetY() + dy;
            }
            // The accent segments go onto the surface before the base segments.
            if (accentGlyph != null)
                canvas.Append(accentGlyph.Segments(), x, y);
            if (baseGlyph != null)
                canvas.Append(baseGlyph.Segments());
        }
        finally
        {
            resources.Subsets().Remove(accentCode);
            resources.Subsets().Remove(baseCode);
        }
    }

    /// <summary>
    /// Closes the current subpath so each move starts a new one. dy is on top of the stack, so it
    /// is popped before dx. Example: [w, 10, 20] gives dx 10, dy 20 and width w. The stack is
    /// cleared on both branches, including after a warning.
    /// </summary>
    public void RMoveTo()
    {
        Double dy;
        Double dx;
        ClosePath();
        if (!tokenReader.HasArguments())
        {
            Log().Warn(PdfNamedAction.Decode("", 4));
        }
        else
        {
            dy = Stack().Pop();
            dx = Stack().Pop();
            if (Stack().Count() == 1)
                SetWidth(Stack().Pop());
            canvas.Add(SegmentFactory.MoveTo(this, dx, dy));
        }
        Stack().Clear();
    }

    /// <summary>
    /// Same pattern as RMoveTo, with one delta along x and a zero y delta.
    /// </summary>
    public void HMoveTo()
    {
        Double dx;
        ClosePath();
        if (!tokenReader.HasArgument())
        {
            Log().Warn(PdfNamedAction.Decode("", 7));
        }
        else
        {
            dx = Stack().Pop();
            if (Stack().Count() == 1)
                SetWidth(Stack().Pop());
            canvas.Add(SegmentFactory.MoveTo(this, dx, 0d));
        }
        Stack().Clear();
    }

    /// <summary>
    /// The advance is the private dictionary's NominalWidthX plus the stored value. Example:
    /// nominal 500 and value 30 give an advance of 530, with a vertical advance of 0.
    /// </summary>
    private void SetWidth(Double A_0)
    {
        Double width = graphicsState.PrivateDict().NominalWidthX + A_0;
        canvas.SetAdvance(width, 0d);
    }

    /// <summary>
    /// Same pattern as RMoveTo, with one delta along y and a zero x delta.
    /// </summary>
    public void VMoveTo()
    {
        Double dy;
        ClosePath();
        if (!tokenReader.HasArgument())
        {
            Log().Warn(PdfNamedAction.Decode("", 2));
        }
        else
        {
            dy = Stack().Pop();
            if (Stack().Count() == 1)
                SetWidth(Stack().Pop());
            canvas.Add(SegmentFactory.MoveTo(this, 0d, dy));
        }
        Stack().Clear();
    }

    public void RLineTo()
    {
        AddLines(0);
        Stack().Clear();
    }

    /// <summary>
    /// Draws a line for each (dx, dy) pair and leaves the last `reserved` operands for the next
    /// handler. The pushback runs k from reserved down to 1 and pushes operands[count - k], which
    /// keeps their original order. Example: with count 8 and reserved 6, one line uses operands 0
    /// and 1, then operands 2 to 7 go back on the stack.
    /// </summary>
    public void AddLines(Int32 reserved)
    {
        Int32 count = DrainOperands();
        Int32 i = 0;
        while (i < count - reserved)
        {
            Double dx = operands[i++];
            Double dy = operands[i++];
            canvas.Add(SegmentFactory.LineTo(this, dx, dy));
        }
        for (Int32 k = reserved; k > 0; k--)
        {
            if (count - k >= 0)
                Stack().Push(operands[count - k]);
        }
    }

    public void HLineTo()
    {
        AddAlternatingLines(true);
        Stack().Clear();
    }

    public void VLineTo()
    {
        AddAlternatingLines(false);
        Stack().Clear();
    }

    /// <summary>
    /// Each operand is one line whose direction flips after every segment. Example: [10, 20, 30]
    /// starting horizontal gives (10, 0), (0, 20), (30, 0).
    /// </summary>
    private void AddAlternatingLines(Boolean horizontal)
    {
        Int32 count = DrainOperands();
        Int32 i = 0;
        while (i < count)
        {
            Double delta = operands[i++];
            LineSegment line;
            if (horizontal)
                line = SegmentFactory.LineTo(this, delta, 0d);
            else
                line = SegmentFactory.LineTo(this, 0d, delta);
            canvas.Add(line);
            horizontal = !horizontal;
        }
    }

    public void RRCurveTo()
    {
        AddCurves(0);
        Stack().Clear();
    }

    /// <summary>
    /// Consumes six operands per curve (two control points and an end point, all relative) and
    /// pushes back the last `reserved` operands in order, the same way AddLines does.
    /// </summary>
    public void AddCurves(Int32 reserved)
    {
        Int32 count = DrainOperands();
        Int32 i = 0;
        while (i < count - reserved)
        {
            Double dx1 = operands[i++];
            Double dy1 = operands[i++];
            Double dx2 = operands[i++];
            Double dy2 = operands[i++];
            Double dx3 = operands[i++];
            Double dy3 = operands[i++];
            canvas.Add(SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
        }
        for (Int32 k = reserved; k > 0; k--)
        {
            if (count - k >= 0)
                Stack().Push(operands[count - k]);
        }
    }

    /// <summary>
    /// Each curve reads four operands and has dy3 fixed at 0. When the count is not a multiple of
    /// four, the first operand is the dy1 of the first curve only. Example: five operands [dy1,
    /// dx1, dx2, dy2, dx3] make one curve.
    /// </summary>
    public void HHCurveTo()
    {
        Int32 count = DrainOperands();
        Int32 i = 0;
        while (i < count)
        {
            Double dy1 = 0d;
            Double dy3 = 0d;
            if (i == 0 && count % 4 > 0)
                dy1 = operands[i++];
            Double dx1 = operands[i++];
            Double dx2 = operands[i++];
            Double dy2 = operands[i++];
            Double dx3 = operands[i++];
            canvas.Add(SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
        }
        Stack().Clear();
    }

    public void HVCurveTo()
    {
        AddAlternatingCurves(true);
        Stack().Clear();
    }

    /// <summary>
    /// With exactly six values on the stack, the value at the bottom is discarded and the other
    /// five are pushed back before draining.
    /// </summary>
    public void AddAlternatingCurves(Boolean startHorizontal)
    {
        if (Stack().Count() == 6)
        {
            Double[] saved = new Double[5];
            for (Int32 k = 0; k < saved.Length; k++)
                saved[k] = Stack().Pop();
            Stack().Pop();
            for (Int32 k = 0; k < saved.Length; k++)
                Stack().Push(saved[k]);
        }
        Int32 count = DrainOperands();
        Int32 i = 0;
        while (i < count)
        {
            Double dx1;
            Double dy1;
            Double dx2;
            Double dy2;
            Double dx3;
            Double dy3;
            Boolean vertical;
            // The direction flips every four operands, read from i / 4 % 2. With startHorizontal,
            // the first curve starts horizontal (dy1 = 0) and ends vertical (dx3 = 0). The other
            // branch is the mirror image.
            if (startHorizontal)
                vertical = !(i / 4 % 2 == 0);
            else
                vertical = i / 4 % 2 == 0;
            if (!vertical)
            {
                dy1 = 0d;
                dx3 = 0d;
                dx1 = operands[i++];
                dx2 = operands[i++];
                dy2 = operands[i++];
                dy3 = operands[i++];
                // One extra operand left at the very end becomes the final curve's otherwise-zero
                // end delta. Example: count 5 starting horizontal; after four reads i is 4, which
                // equals count - 1, and 5 % 4 = 1, so dx3 = operands[4].
                if (i == count - 1 && count % 4 > 0)
                    dx3 = operands[i++];
            }
            else
            {
                dx1 = 0d;
                dy3 = 0d;
                dy1 = operands[i++];
                dx2 = operands[i++];
                dy2 = operands[i++];
                dx3 = operands[i++];
                if (i == count - 1 && count % 4 > 0)
                    dy3 = operands[i++];
            }
            canvas.Add(SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
        }
    }

    /// <summary>
    /// AddCurves(2) keeps the last two operands on the stack, and AddLines(0) then draws them as
    /// the closing line. Example: eight operands give one curve and one line.
    /// </summary>
    public void RCurveLine()
    {
        AddCurves(2);
        AddLines(0);
        Stack().Clear();
    }

    /// <summary>
    /// AddLines(6) keeps the last six operands, and AddCurves(0) draws them as the closing curve.
    /// Example: eight operands give one line and one curve.
    /// </summary>
    public void RLineCurve()
    {
        AddLines(6);
        AddCurves(0);
        Stack().Clear();
    }

    public void VHCurveTo()
    {
        AddAlternatingCurves(false);
        Stack().Clear();
    }

    /// <summary>
    /// Mirror image of HHCurveTo. Curves run vertically with dx3 = 0, and an odd leading operand is
    /// the first curve's dx1.
    /// </summary>
    public void VVCurveTo()
    {
        Int32 count = DrainOperands();
        Int32 i = 0;
        while (i < count)
        {
            Double dx1 = 0d;
            Double dx3 = 0d;
            if (i == 0 && count % 4 > 0)
                dx1 = operands[i++];
            Double dy1 = operands[i++];
            Double dx2 = operands[i++];
            Double dy2 = operands[i++];
            Double dy3 = operands[i++];
            canvas.Add(SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
        }
        Stack().Clear();
    }

    /// <summary>
    /// Of the thirteen values, the top one is popped and discarded. The remaining twelve are popped
    /// top first, so dy6 comes out before dx1, and they form two curves.
    /// </summary>
    public void Flex()
    {
        if (tokenReader.HasArguments(13))
        {
            Stack().Pop();
            Double dy6 = Stack().Pop();
            Double dx6 = Stack().Pop();
            Double dy5 = Stack().Pop();
            Double dx5 = Stack().Pop();
            Double dy4 = Stack().Pop();
            Double dx4 = Stack().Pop();
            Double dy3 = Stack().Pop();
            Double dx3 = Stack().Pop();
            Double dy2 = Stack().Pop();
            Double dx2 = Stack().Pop();
            Double dy1 = Stack().Pop();
            Double dx1 = Stack().Pop();
            canvas.Add(SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
            canvas.Add(SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6));
        }
        else
        {
            Log().Warn(PdfNamedAction.Decode("", 2));
        }
        Stack().Clear();
    }

    /// <summary>
    /// Seven values. Only dy2 carries a vertical offset, and every other y delta of both curves is
    /// zero.
    /// </summary>
    public void HFlex()
    {
        if (tokenReader.HasArguments(7))
        {
            Double dx6 = Stack().Pop();
            Double dx5 = Stack().Pop();
            Double dx4 = Stack().Pop();
            Double dx3 = Stack().Pop();
            Double dy2 = Stack().Pop();
            Double dx2 = Stack().Pop();
            Double dx1 = Stack().Pop();
            canvas.Add(SegmentFactory.CurveTo(this, dx1, 0d, dx2, dy2, dx3, 0d));
            canvas.Add(SegmentFactory.CurveTo(this, dx4, 0d, dx5, 0d, dx6, 0d));
        }
        else
        {
            Log().Warn(PdfNamedAction.Decode("", 8));
        }
        Stack().Clear();
    }

    /// <summary>
    /// Nine values. The first curve ends and the second starts with a zero y delta, and the second
    /// ends with a zero y delta.
    /// </summary>
    public void HFlex1()
    {
        if (tokenReader.HasArguments(9))
        {
            Double dx6 = Stack().Pop();
            Double dy5 = Stack().Pop();
            Double dx5 = Stack().Pop();
            Double dx4 = Stack().Pop();
            Double dx3 = Stack().Pop();
            Double dy2 = Stack().Pop();
            Double dx2 = Stack().Pop();
            Double dy1 = Stack().Pop();
            Double dx1 = Stack().Pop();
            canvas.Add(SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, 0d));
            canvas.Add(SegmentFactory.CurveTo(this, dx4, 0d, dx5, dy5, dx6, 0d));
        }
        else
        {
            Log().Warn(PdfNamedAction.Decode("", 9));
        }
        Stack().Clear();
    }

    /// <summary>
    /// The final value is popped before the argument check, so it is consumed even when a warning
    /// is logged. It becomes dx6 when the summed x travel of the first five points is larger in
    /// magnitude than the summed y travel, and dy6 otherwise, with ties going to dy6. Example: sums
    /// of 100 and 20 put it in dx6.
    /// </summary>
    public void Flex1()
    {
        Double last = Stack().Pop();
        if (tokenReader.HasArguments(10))
        {
            Double dy6 = 0d;
            Double dx6 = 0d;
            Double dy5 = Stack().Pop();
            Double dx5 = Stack().Pop();
            Double dy4 = Stack().Pop();
            Double dx4 = Stack().Pop();
            Double dy3 = Stack().Pop();
            Double dx3 = Stack().Pop();
            Double dy2 = Stack().Pop();
            Double dx2 = Stack().Pop();
            Double dy1 = Stack().Pop();
            Double dx1 = Stack().Pop();
            Double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            Double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            if (Math.Abs(sumX) > Math.Abs(sumY))
                dx6 = last;
            else
                dy6 = last;
            canvas.Add(SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3));
            canvas.Add(SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6));
        }
        else
        {
            Log().Warn(PdfNamedAction.Decode("", 3));
        }
        Stack().Clear();
    }

    /// <summary>
    /// Stem pairs are popped and thrown away because hints do not change the outline. An odd value
    /// left at the bottom is the width.
    /// </summary>
    public void HStem()
    {
        if (tokenReader.HasArguments())
        {
            Stack().Pop();
            Stack().Pop();
            while (Stack().Count() >= 2)
            {
                Stack().Pop();
                Stack().Pop();
            }
        }
        if (Stack().Count() == 1)
            SetWidth(Stack().Pop());
        Stack().Clear();
    }

    public void VStem()
    {
        if (tokenReader.HasArguments())
        {
            Stack().Pop();
            Stack().Pop();
            while (Stack().Count() >= 2)
            {
                Stack().Pop();
                Stack().Pop();
            }
        }
        if (Stack().Count() == 1)
            SetWidth(Stack().Pop());
        Stack().Clear();
    }

    /// <summary>
    /// Counts each popped stem pair in opCount, which HintMask and CntrMask use to size their
    /// masks.
    /// </summary>
    public void HStemHm()
    {
        if (tokenReader.HasArguments())
        {
            Stack().Pop();
            Stack().Pop();
            opCount++;
            while (Stack().Count() >= 2)
            {
                Stack().Pop();
                Stack().Pop();
                opCount++;
            }
        }
        if (Stack().Count() == 1)
            SetWidth(Stack().Pop());
        Stack().Clear();
    }

    public void VStemHm()
    {
        if (tokenReader.HasArguments())
        {
            Stack().Pop();
            Stack().Pop();
            opCount++;
            while (Stack().Count() >= 2)
            {
                Stack().Pop();
                Stack().Pop();
                opCount++;
            }
        }
        if (Stack().Count() == 1)
            SetWidth(Stack().Pop());
        Stack().Clear();
    }

    /// <summary>
    /// Values still on the stack are counted as further stem pairs before the width check. The
    /// pushed result is (opCount + 7) &gt;&gt; 3, the number of bytes needed for one bit per
    /// counted pair; `+` binds tighter than `&gt;&gt;`. Example: nine pairs give 16 &gt;&gt; 3 = 2.
    /// </summary>
    public void HintMask()
    {
        while (Stack().Count() > 1)
        {
            Stack().Pop();
            Stack().Pop();
            opCount++;
        }
        if (Stack().Count() == 1)
            SetWidth(Stack().Pop());
        Stack().Clear();
        Stack().Push((Double)(opCount + 7 >> 3));
    }

    /// <summary>
    /// Works the same way as HintMask: pairs left on the stack are counted and one bit per pair is
    /// rounded up to whole bytes.
    /// </summary>
    public void CntrMask()
    {
        while (Stack().Count() > 1)
        {
            Stack().Pop();
            Stack().Pop();
            opCount++;
        }
        if (Stack().Count() == 1)
            SetWidth(Stack().Pop());
        Stack().Clear();
        Stack().Push((Double)(opCount + 7 >> 3));
    }

    public void DotSection()
    {
        Stack().Clear();
    }

    /// <summary>
    /// Each unary operator leaves the stack unchanged and only logs a warning when tokenReader
    /// reports no argument.
    /// </summary>
    public void Abs()
    {
        if (tokenReader.HasArgument())
        {
            Double a = Stack().Pop();
            Stack().Push(MathHelper.Abs(a));
            return;
        }
        Log().Warn(PdfNamedAction.Decode("", 17));
    }

    /// <summary>
    /// The top value is the right-hand operand. Sub, Div and Mul below use the same order, so [10,
    /// 3] with Sub yields 10 - 3 = 7.
    /// </summary>
    public void Add()
    {
        if (!tokenReader.HasArguments())
        {
            Log().Warn(PdfNamedAction.Decode("", 12));
            return;
        }
        Double a = Stack().Pop();
        Double b = Stack().Pop();
        Stack().Push(MathHelper.Add(b, a));
    }

    public void Sub()
    {
        if (tokenReader.HasArguments())
        {
            Double a = Stack().Pop();
            Double b = Stack().Pop();
            Stack().Push(MathHelper.Subtract(b, a));
            return;
        }
        Log().Warn(PdfNamedAction.Decode("", 13));
    }

    public void Div()
    {
        if (tokenReader.HasArguments())
        {
            Double a = Stack().Pop();
            Double b = Stack().Pop();
            Stack().Push(MathHelper.Divide(b, a));
            return;
        }
        Log().Warn(PdfNamedAction.Decode("", 16));
    }

    public void Neg()
    {
        if (!tokenReader.HasArgument())
        {
            Log().Warn(PdfNamedAction.Decode("", 13));
            return;
        }
        Double a = Stack().Pop();
        Stack().Push(MathHelper.Negate(a));
    }

    /// <summary>
    /// The generator is created on first use and kept for the instance. NextDouble returns values
    /// in [0, 1), and the loop rejects 0, so the pushed value lies in (0, 1).
    /// </summary>
    public void Random()
    {
        if (random == null)
            random = new System.Random();
        Double value = 0d;
        while (value == 0d)
            value = random.NextDouble();
        Stack().Push(value);
    }

    public void Mul()
    {
        if (!tokenReader.HasArguments())
        {
            Log().Warn(PdfNamedAction.Decode("", 4));
            return;
        }
        Double a = Stack().Pop();
        Double b = Stack().Pop();
        Stack().Push(MathHelper.Multiply(b, a));
    }

    public void Sqrt()
    {
        if (!tokenReader.HasArgument())
        {
            Log().Warn(PdfNamedAction.Decode("", 19));
            return;
        }
        Double a = Stack().Pop();
        Stack().Push(MathHelper.Sqrt(a));
    }

    /// <summary>
    /// Drop, Exch and Dup do no argument check before popping.
    /// </summary>
    public void Drop()
    {
        Stack().Pop();
    }

    public void Exch()
    {
        Double a = Stack().Pop();
        Double b = Stack().Pop();
        Stack().Push(a);
        Stack().Push(b);
    }

    /// <summary>
    /// Index 0 copies the top value and 1 copies the one below it. Example: [a, b, c] with index 1
    /// reads operands[3 - 1 - 1], which is b, restores a, b, c and then pushes b. An index outside
    /// the remaining depth pushes 0 after the index itself has been popped.
    /// </summary>
    public void Index()
    {
        Int64 position = (Int64)Stack().Pop();
        if (position < 0L || position >= Stack().Count())
        {
            Stack().Push(0d);
            return;
        }
        Int32 count = DrainOperands();
        Double value = operands[count - 1 - position];
        for (Int32 i = 0; i < count; i++)
            Stack().Push(operands[i]);
        Stack().Push(value);
    }

    /// <summary>
    /// The shift is popped first, then the span. The top `span` values rotate by `shift`, with
    /// positive shifts moving toward the top. Example: [a, b, c, d, e] with span 3 and shift 1
    /// gives below = 1, so a and b stay put and the result is [a, b, e, c, d]. A shift of -1 uses
    /// split = 3 and gives [a, b, d, e, c]. A span of zero or less returns after consuming both
    /// values.
    /// </summary>
    public void Roll()
    {
        Int64 shift = (Int64)Stack().Pop();
        Int64 span = (Int64)Stack().Pop();
        if (span <= 0L)
            return;
        Int32 count = DrainOperands();
        Int64 below = count - 1 - span;
        for (Int64 i = 0L; i <= below; i++)
            Stack().Push(operands[i]);
        if (shift >= 0L)
        {
            for (Int64 i = count - shift; i < count; i++)
                Stack().Push(operands[i]);
            for (Int64 i = below + 1L; i < count - shift; i++)
                Stack().Push(operands[i]);
        }
        else
        {
            Int64 split = below + (Int32)Math.Abs(shift) + 1L;
            for (Int64 i = split; i < count; i++)
                Stack().Push(operands[i]);
            for (Int64 i = below + 1L; i < split; i++)
                Stack().Push(operands[i]);
        }
    }

    public void Dup()
    {
        Double a = Stack().Pop();
        Stack().Push(a);
        Stack().Push(a);
    }

    /// <summary>
    /// Pops the slot index, then the value. A slot outside 0 to 31 drops both without storing.
    /// Registers keep their values through subroutine calls until Reset.
    /// </summary>
    public void Put()
    {
        if (!tokenReader.HasArguments())
            return;
        Int32 slot = (Int32)Stack().Pop();
        Double value = Stack().Pop();
        if (slot < 0 || slot >= registers.Length)
            return;
        registers[slot] = value;
    }

    /// <summary>
    /// A slot outside the register range pushes 0 so the stack depth stays what the program
    /// expects.
    /// </summary>
    public void Get()
    {
        if (!tokenReader.HasArgument())
            return;
        Int32 slot = (Int32)Stack().Pop();
        if (slot < 0 || slot >= registers.Length)
        {
            Stack().Push(0d);
            return;
        }
        Stack().Push(registers[slot]);
    }

    /// <summary>
    /// The logical operators push 1 or 0, and any nonzero value counts as true.
    /// </summary>
    public void And()
    {
        if (!tokenReader.HasArguments())
        {
            Log().Warn(PdfNamedAction.Decode("", 15));
            return;
        }
        Double a = Stack().Pop();
        Double b = Stack().Pop();
        if (b == 0d || a == 0d)
        {
            Stack().Push(0d);
            return;
        }
        Stack().Push(1d);
    }

    public void Or()
    {
        if (!tokenReader.HasArguments())
        {
            Log().Warn(PdfNamedAction.Decode("", 15));
            return;
        }
        Double a = Stack().Pop();
        Double b = Stack().Pop();
        if (b != 0d || a != 0d)
        {
            Stack().Push(1d);
            return;
        }
        Stack().Push(0d);
    }

    public void Not()
    {
        if (!tokenReader.HasArgument())
        {
            Log().Warn(PdfNamedAction.Decode("", 6));
            return;
        }
        Double a = Stack().Pop();
        if (a == 0d)
        {
            Stack().Push(1d);
            return;
        }
        Stack().Push(0d);
    }

    public void Eq()
    {
        if (!tokenReader.HasArguments())
        {
            Log().Warn(PdfNamedAction.Decode("", 1));
            return;
        }
        Double a = Stack().Pop();
        Double b = Stack().Pop();
        if (b != a)
        {
            Stack().Push(0d);
            return;
        }
        Stack().Push(1d);
    }

    /// <summary>
    /// Pops v2, v1, s2, s1 from the top and pushes s1 when v1 &lt;= v2, otherwise s2. Example: s1
    /// 5, s2 7, v1 3, v2 2 pushes 7. A NaN comparison fails the test and also selects s2.
    /// </summary>
    public void IfElse()
    {
        if (!tokenReader.HasArguments(4))
        {
            Log().Warn(PdfNamedAction.Decode("", 18));
            return;
        }
        Double v2 = Stack().Pop();
        Double v1 = Stack().Pop();
        Double s2 = Stack().Pop();
        Double s1 = Stack().Pop();
        if (!(v1 <= v2))
        {
            Stack().Push(s2);
            return;
        }
        Stack().Push(s1);
    }

    /// <summary>
    /// The popped operand is offset by the local bias before the range check, so with a bias of 107
    /// the operand -107 selects subroutine 0. An index out of range is ignored after the operand is
    /// popped. Execute runs the subroutine's byte range on the same stack and surface, and Leave in
    /// the finally block pairs each Enter even if Execute throws.
    /// </summary>
    public void CallSubr()
    {
        Int32 start;
        Int32 end;
        if (!tokenReader.HasArgument())
            return;
        Int32 index = (Int32)Stack().Pop();
        index += graphicsState.LocalBias().Value();
        if (index < 0 || index >= graphicsState.LocalSubrs().Count())
            return;
        try
        {
            graphicsState.LocalSubrs().GetRange(index, out start, out end);
            pathBuilder.Enter(graphicsState.LocalSubrs().Data(), start, end);
            Execute(pathBuilder);
        }
        finally
        {
            pathBuilder.Leave();
        }
    }

    /// <summary>
    /// Same flow as CallSubr, but the bias and subroutine table come from the shared font data
    /// instead of the graphics state.
    /// </summary>
    public void CallGSubr()
    {
        Int32 start;
        Int32 end;
        if (!tokenReader.HasArgument())
            return;
        Int32 index = (Int32)Stack().Pop();
        index += resources.FontData().GlobalBias().Value();
        if (index < 0 || index >= resources.FontData().GlobalSubrs().Count())
            return;
        try
        {
            resources.FontData().GlobalSubrs().GetRange(index, out start, out end);
            pathBuilder.Enter(resources.FontData().GlobalSubrs().Data(), start, end);
            Execute(pathBuilder);
        }
        finally
        {
            pathBuilder.Leave();
        }
    }

    /// <summary>
    /// Has no body of its own; the calling CallSubr or CallGSubr resumes once Execute returns.
    /// </summary>
    public void Return()
    {
    }

    /// <summary>
    /// Pops from the top into operands[Count - 1], so index 0 ends up holding the bottom value and
    /// the stack is left empty. The array index is evaluated before Pop runs. Example: [a, b, c]
    /// stores c at 2, then b at 1, then a at 0, and returns 3.
    /// </summary>
    private Int32 DrainOperands()
    {
        Int32 count = Stack().Count();
        while (Stack().Count() > 0)
        {
            operands[Stack().Count() - 1] = Stack().Pop();
        }
        return count;
    }

    /// <summary>
    /// SegmentFactory.Close can return null, in which case nothing is added to the surface. Every
    /// move and EndChar goes through here first.
    /// </summary>
    public void ClosePath()
    {
        Operand closing = SegmentFactory.Close(this);
        if (closing != null)
            canvas.Add(closing);
    }
}
