/*
 * Turns a stream of named operators and numeric operands into drawing commands on a CanvasWriter.
 * ExecuteOperator maps each name through a shared, lazily built table to one of 48 handlers.
 * Handlers take numbers from the base class operand stack and then do one of three things: add
 * move, line or curve commands, set the advance width, or push computed values back for later
 * operators. Path handlers that accept variable-length operand runs first drain the stack into the
 * args buffer with CollectOperands and read it bottom-up through ArgAt. The two subroutine
 * handlers feed nested byte segments back through RunSubroutine, capped at ten levels deep, and
 * Render closes the shape and finishes the canvas.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;

class PageRenderer : ContentOperatorBase
{
    /// <summary>
    /// Shared by every instance; the static constructor creates and loads it once, before the first
    /// use of the class. DrawGlyphs uses it to turn numeric glyph codes into names.
    /// </summary>
    private static GlyphMapper glyphMapper;

    private CanvasWriter canvas;
    private ByteSegment subroutine;
    private ResourceStore resources;
    private PageLayout layout;
    /// <summary>
    /// Scratch copy of the operand stack filled by CollectOperands, with index 0 holding the
    /// deepest operand. It starts at 48 slots and grows when more operands are pending. Slots past
    /// the collected count keep values from earlier calls.
    /// </summary>
    private double[] args;
    /// <summary>
    /// Slot store written by ApplyMatrixStore and read by ApplyMatrixLoad; out-of-range slot
    /// numbers are ignored on store and read as 0 on load.
    /// </summary>
    private double[] storage;
    /// <summary>
    /// Created on the first ApplyRandomOperand call, not in Initialize, so instances that never use
    /// it never allocate one.
    /// </summary>
    private Random random;
    /// <summary>
    /// Counts operand pairs consumed by ApplyArcSequence, ApplyClosedPath, ApplyLineBatch and
    /// ApplyRelativeLine; ApplyLineBatch and ApplyRelativeLine turn it into a byte count.
    /// </summary>
    private int hintCount;
    /// <summary>
    /// Current nesting of subroutine calls, raised before and lowered after each call in a finally
    /// block so that an exception inside a subroutine still restores it.
    /// </summary>
    private int subroutineDepth;
    private const int MaxSubroutineDepth = 10;
    /// <summary>
    /// Wraps the same operand stack the handlers pop from, so its HasOne/HasTwo/HasAtLeast answers
    /// reflect the live stack at the moment of each check.
    /// </summary>
    private OperandChecker checker;
    private RenderSettings settings;

    public PageRenderer(ContentHost host, ResourceStore resources, PageLayout layout, RenderSettings settings)
        : base(host)
    {
        this.subroutine = new ByteSegment();
        this.resources = resources;
        this.layout = layout;
        this.settings = settings;
        // Initialize runs last because it reads this.settings to build the canvas.
        this.Initialize();
    }

    /// <summary>
    /// Resets per-page drawing state: pen position at the origin, a new canvas, fresh args and
    /// storage buffers, and a zero hint count. It can be called again to start over with the same
    /// resources and layout.
    /// </summary>
    public void Initialize()
    {
        this.State().Position().Set(new PointD(0.0, 0.0));
        this.canvas = new CanvasWriter(this.settings);
        this.args = new double[48];
        this.storage = new double[32];
        this.hintCount = 0;
        // Built after the canvas and buffers so it binds to the operand stack the handlers will
        // use.
        this.checker = new OperandChecker(this.Operands());
    }

    static PageRenderer()
    {
        glyphMapper = new GlyphMapper();
        glyphMapper.Load();
    }

    public RenderSettings Settings()
    {
        return settings;
    }

    /// <summary>
    /// Dispatches one operator by name. Null names and names missing from the table return
    /// silently, so unknown operators leave the operand stack untouched rather than cleared.
    /// </summary>
    public override void ExecuteOperator(string name)
    {
        if (name == null)
        {
            return;
        }
        // The table is built once and stored in the static NamedActionTable.Operators, so all
        // instances share it. Dictionary.Add throws on a repeated key, so the 48 generated names
        // must be distinct. Each name is paired with the case number handled in the switch below.
        if (NamedActionTable.Operators == null)
        {
            int seed = 16;
            Dictionary<string, int> dictionary = new Dictionary<string, int>(48);
            dictionary.Add(PdfNamedAction.b("", seed), 0);
            dictionary.Add(PdfNamedAction.b("", seed), 1);
            dictionary.Add(PdfNamedAction.b("", seed), 2);
            dictionary.Add(PdfNamedAction.b("", seed), 3);
            dictionary.Add(PdfNamedAction.b("", seed), 4);
            dictionary.Add(PdfNamedAction.b("", seed), 5);
            dictionary.Add(PdfNamedAction.b("", seed), 6);
            dictionary.Add(PdfNamedAction.b("", seed), 7);
            dictionary.Add(PdfNamedAction.b("", seed), 8);
            dictionary.Add(PdfNamedAction.b("", seed), 9);
            dictionary.Add(PdfNamedAction.b("", seed), 10);
            dictionary.Add(PdfNamedAction.b("", seed), 11);
            dictionary.Add(PdfNamedAction.b("", seed), 12);
            dictionary.Add(PdfNamedAction.b("", seed), 13);
            dictionary.Add(PdfNamedAction.b("", seed), 14);
            dictionary.Add(PdfNamedAction.b("", seed), 15);
            dictionary.Add(PdfNamedAction.b("", seed), 16);
            dictionary.Add(PdfNamedAction.b("", seed), 17);
            dictionary.Add(PdfNamedAction.b("", seed), 18);
            dictionary.Add(PdfNamedAction.b("", seed), 19);
            dictionary.Add(PdfNamedAction.b("", seed), 20);
            dictionary.Add(PdfNamedAction.b("", seed), 21);
            dictionary.Add(PdfNamedAction.b("", seed), 22);
            dictionary.Add(PdfNamedAction.b("", seed), 23);
            dictionary.Add(PdfNamedAction.b("", seed), 24);
            dictionary.Add(PdfNamedAction.b("", seed), 25);
            dictionary.Add(PdfNamedAction.b("", seed), 26);
            dictionary.Add(PdfNamedAction.b("", seed), 27);
            dictionary.Add(PdfNamedAction.b("", seed), 28);
            dictionary.Add(PdfNamedAction.b("", seed), 29);
            dictionary.Add(PdfNamedAction.b("", seed), 30);
            dictionary.Add(PdfNamedAction.b("", seed), 31);
            dictionary.Add(PdfNamedAction.b("", seed), 32);
            dictionary.Add(PdfNamedAction.b("", seed), 33);
            dictionary.Add(PdfNamedAction.b("", seed), 34);
            dictionary.Add(PdfNamedAction.b("", seed), 35);
            dictionary.Add(PdfNamedAction.b("", seed), 36);
            dictionary.Add(PdfNamedAction.b("", seed), 37);
            dictionary.Add(PdfNamedAction.b("", seed), 38);
            dictionary.Add(PdfNamedAction.b("", seed), 39);
            dictionary.Add(PdfNamedAction.b("", seed), 40);
            dictionary.Add(PdfNamedAction.b("", seed), 41);
            dictionary.Add(PdfNamedAction.b("", seed), 42);
            dictionary.Add(PdfNamedAction.b("", seed), 43);
            dictionary.Add(PdfNamedAction.b("", seed), 44);
            dictionary.Add(PdfNamedAction.b("", seed), 45);
            dictionary.Add(PdfNamedAction.b("", seed), 46);
            dictionary.Add(PdfNamedAction.b("", seed), 47);
            NamedActionTable.Operators = dictionary;
        }
        int num;
        // An unmatched name falls out here with its operands still pending.
        if (!NamedActionTable.Operators.TryGetValue(name, out num))
        {
            return;
        }
        switch (num)
        {
            case 0:
                this.ApplyPointPath();
                return;
            case 1:
                this.ApplyLineSequence();
                return;
            case 2:
                this.ApplyPairCurve();
                return;
            case 3:
                this.ApplyDefaultStroke();
                return;
            case 4:
                this.EnableDashing();
                return;
            case 5:
                this.DisableDashing();
                return;
            case 6:
                this.ApplyDefaultWidth();
                return;
            case 7:
                this.ApplyClipFromSource();
                return;
            case 8:
                this.ApplyNoOp();
                return;
            case 9:
                this.Render();
                return;
            case 10:
                this.ApplyArcSequence();
                return;
            case 11:
                this.ApplyLineBatch();
                return;
            case 12:
                this.ApplyRelativeLine();
                return;
            case 13:
                this.ApplyDoubleCurve();
                return;
            case 14:
                this.ApplySingleCurve();
                return;
            case 15:
                this.ApplyClosedPath();
                return;
            case 16:
                this.ApplyThreeStep();
                return;
            case 17:
                this.ApplyCenteredPath();
                return;
            case 18:
                this.DrawBezierPair();
                return;
            case 19:
                this.DrawCubicPath();
                return;
            case 20:
                this.ApplyClipFromResource();
                return;
            case 21:
                this.ApplyNonDashedCurves();
                return;
            case 22:
                this.ApplyDashedStroke();
                return;
            case 23:
                this.ApplyConditionalFill();
                return;
            case 24:
                this.ApplyConditionalStroke();
                return;
            case 25:
                this.ApplyLinearStep();
                return;
            case 26:
                this.ApplyInverseCurve();
                return;
            case 27:
                this.ApplyCombinedCurve();
                return;
            case 28:
                this.ApplyCurveReflect();
                return;
            case 29:
                this.ApplyCurveCompound();
                return;
            case 30:
                this.ApplyCurveScalar();
                return;
            case 31:
                this.ApplyEqualityCheck();
                return;
            case 32:
                this.ApplyPopOperand();
                return;
            case 33:
                this.ApplyMatrixStore();
                return;
            case 34:
                this.ApplyMatrixLoad();
                return;
            case 35:
                this.ApplyRangeCheck();
                return;
            case 36:
                this.ApplyRandomOperand();
                return;
            case 37:
                this.ApplyOperandTransform();
                return;
            case 38:
                this.ApplyUnaryTransform();
                return;
            case 39:
                this.ApplyDuplicateOperand();
                return;
            case 40:
                this.ApplyPairSwap();
                return;
            case 41:
                this.ApplyArrayRead();
                return;
            case 42:
                this.ApplyLoopDraw();
                return;
            case 43:
                this.ApplyHalfCurve();
                return;
            case 44:
                this.ApplyCurveSequence();
                return;
            case 45:
                this.ApplyOperandCurve();
                return;
            case 46:
                this.ApplyFourCurve();
                return;
            case 47:
                this.ApplyStrokeEnd();
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Ends the current glyph. Any open shape is closed first. With four or more pending operands,
    /// the top four describe an accent composite. A single remaining operand is then taken as a
    /// width. Finish is always called last, including when no glyphs were drawn.
    /// </summary>
    public void Render()
    {
        this.EnsureShape();
        if (this.Operands().Count() >= 4)
        {
            this.DrawGlyphs();
        }
        if (this.Operands().Count() == 1)
        {
            this.SetWidth(this.Operands().Pop());
        }
        this.canvas.Finish();
    }

    /// <summary>
    /// Draws a base glyph plus an accent from four operands, popped in this order: accent code
    /// (top), base code, y offset, x offset. Both codes are placed in ActiveGlyphs for the
    /// duration, so if either glyph is already being drawn further up the call chain, the method
    /// returns. The four operands are consumed even in that case.
    /// </summary>
    public void DrawGlyphs()
    {
        int accentCode = (int)this.Operands().Pop();
        int baseCode = (int)this.Operands().Pop();
        double offsetY = this.Operands().Pop();
        double offsetX = this.Operands().Pop();
        if (this.resources.ActiveGlyphs().Contains(accentCode))
        {
            return;
        }
        if (this.resources.ActiveGlyphs().Contains(baseCode))
        {
            return;
        }
        // Marking both codes before lookup blocks a glyph outline from pulling itself in through
        // another composite. The finally block removes the marks on every exit path, including
        // exceptions.
        this.resources.ActiveGlyphs().Add(accentCode);
        this.resources.ActiveGlyphs().Add(baseCode);
        try
        {
            GlyphSequence accentName = new GlyphRun(glyphMapper.NameOf((ushort)accentCode));
            RenderSettings accent = this.resources.FindGlyph(accentName);
            GlyphSequence baseName = new GlyphRun(glyphMapper.NameOf((ushort)baseCode));
            RenderSettings baseGlyph = this.resources.FindGlyph(baseName);
            double x = 0.0;
            double y = 0.0;
            // The offset is applied only when the base glyph exists. If the base glyph is missing,
            // the accent is placed at (0, 0). Example: origin (10, 0) with offsets (50, 200)
            // places the accent at (60, 200).
            if (baseGlyph != null)
            {
                x = this.Settings().OriginX() + offsetX;
                y = this.Settings().OriginY() + offsetY;
            }
            if (accent != null)
            {
                this.canvas.Add(accent.Outline(), x, y);
            }
            if (baseGlyph != null)
            {
                // The base outline is added with no offset, so only the accent is shifted.
                this.canvas.Add(baseGlyph.Outline());
            }
        }
        finally
        {
            this.resources.ActiveGlyphs().Remove(accentCode);
            this.resources.ActiveGlyphs().Remove(baseCode);
        }
    }

    /// <summary>
    /// Closes any open shape, then starts a new point from two operands (dy on top, dx beneath). If
    /// exactly one operand remains under them, it is taken as the width. With fewer than two
    /// operands a warning is logged and nothing is drawn. The stack is cleared on both paths.
    /// </summary>
    public void ApplyDoubleCurve()
    {
        this.EnsureShape();
        if (this.checker.HasTwo())
        {
            double dy = this.Operands().Pop();
            double dx = this.Operands().Pop();
            if (this.Operands().Count() == 1)
            {
                this.SetWidth(this.Operands().Pop());
            }
            DrawCommand move = CommandFactory.CreateMove(this, dx, dy);
            this.canvas.Add(move);
        }
        else
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 8));
        }
        this.Operands().Clear();
    }

    /// <summary>
    /// Same pattern as ApplyDoubleCurve with a single operand that moves along x only. A second
    /// operand, if present, sets the width.
    /// </summary>
    public void ApplySingleCurve()
    {
        this.EnsureShape();
        if (this.checker.HasOne())
        {
            double dx = this.Operands().Pop();
            if (this.Operands().Count() == 1)
            {
                this.SetWidth(this.Operands().Pop());
            }
            DrawCommand move = CommandFactory.CreateMove(this, dx, 0.0);
            this.canvas.Add(move);
        }
        else
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 11));
        }
        this.Operands().Clear();
    }

    /// <summary>
    /// The operand is added to the layout's nominal width, so the advance value is relative.
    /// Example: nominal width 500 and operand -20 give an advance of 480 horizontally and 0
    /// vertically.
    /// </summary>
    private void SetWidth(double value)
    {
        double W = this.layout.Metrics().NominalWidth + value;
        this.canvas.SetAdvance(W, 0.0);
    }

    /// <summary>
    /// Single-operand move along y only; the x component is fixed at 0. An extra operand beneath
    /// sets the width, as in the other move handlers.
    /// </summary>
    public void ApplyPairCurve()
    {
        this.EnsureShape();
        if (this.checker.HasOne())
        {
            double dy = this.Operands().Pop();
            if (this.Operands().Count() == 1)
            {
                this.SetWidth(this.Operands().Pop());
            }
            DrawCommand move = CommandFactory.CreateMove(this, 0.0, dy);
            this.canvas.Add(move);
        }
        else
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 4));
        }
        this.Operands().Clear();
    }

    public void ApplyDefaultStroke()
    {
        this.DrawArrayPath(0);
        this.Operands().Clear();
    }

    /// <summary>
    /// Consumes operands bottom-up in (dx, dy) pairs, one line per pair. The last `reserved` values
    /// are not drawn; they are pushed back in their original order for a following call to use.
    /// Example: 8 operands with reserved 6 draw one line from args[0..1] and push args[2..7] back.
    /// </summary>
    public void DrawArrayPath(int reserved)
    {
        int count = this.CollectOperands();
        int index = 0;
        // The condition is checked before each pair, so an odd number of drawable values reads one
        // value past the run through ArgAt.
        while (index < count - reserved)
        {
            double dx = this.ArgAt(index++);
            double dy = this.ArgAt(index++);
            LineCommand line = CommandFactory.CreateLine(this, dx, dy);
            this.canvas.Add(line);
        }
        // Pushes args[count-reserved] first and args[count-1] last, so the restored stack has the
        // same top as before. The count check skips negative indices when fewer than `reserved`
        // values were present.
        for (int rest = reserved; rest > 0; rest--)
        {
            if (count - rest >= 0)
            {
                this.Operands().Push(this.args[count - rest]);
            }
        }
    }

    public void EnableDashing()
    {
        this.DrawAlternatingLines(true);
        this.Operands().Clear();
    }

    public void DisableDashing()
    {
        this.DrawAlternatingLines(false);
        this.Operands().Clear();
    }

    /// <summary>
    /// Each operand draws one line along a single axis, and the axis flips after every operand.
    /// Example: operands a, b, c starting horizontal give lines (a,0), (0,b), (c,0). Starting
    /// vertical gives (0,a), (b,0), (0,c).
    /// </summary>
    private void DrawAlternatingLines(bool horizontal)
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            double value = this.ArgAt(index++);
            LineCommand line;
            if (horizontal)
            {
                line = CommandFactory.CreateLine(this, value, 0.0);
            }
            else
            {
                line = CommandFactory.CreateLine(this, 0.0, value);
            }
            this.canvas.Add(line);
            horizontal = !horizontal;
        }
    }

    public void ApplyDefaultWidth()
    {
        this.DrawDashPath(0);
        this.Operands().Clear();
    }

    /// <summary>
    /// Curve counterpart of DrawArrayPath. Each group of six operands, read bottom-up, forms one
    /// curve from three relative (dx, dy) points. The last `reserved` values are pushed back in
    /// order for a following call.
    /// </summary>
    public void DrawDashPath(int reserved)
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count - reserved)
        {
            double dx1 = this.ArgAt(index++);
            double dy1 = this.ArgAt(index++);
            double dx2 = this.ArgAt(index++);
            double dy2 = this.ArgAt(index++);
            double dx3 = this.ArgAt(index++);
            double dy3 = this.ArgAt(index++);
            AffineTransform curve = CommandFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.canvas.Add(curve);
        }
        for (int rest = reserved; rest > 0; rest--)
        {
            if (count - rest >= 0)
            {
                this.Operands().Push(this.args[count - rest]);
            }
        }
    }

    /// <summary>
    /// Reads groups of four operands for curves whose final y component is 0. When the count is not
    /// a multiple of 4, the first operand is taken alone before the first group and passed as the
    /// second CreateCurve argument; later groups pass 0 there. Example: 9 operands give one extra
    /// plus two groups of four.
    /// </summary>
    public void DrawCubicPath()
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            double dy1 = 0.0;
            // index == 0 holds only on the first pass, so the extra leading value is read at most
            // once.
            if (index == 0 && count % 4 > 0)
            {
                dy1 = this.ArgAt(index++);
            }
            double dx1 = this.ArgAt(index++);
            double dx2 = this.ArgAt(index++);
            double dy2 = this.ArgAt(index++);
            double dx3 = this.ArgAt(index++);
            AffineTransform curve = CommandFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, 0.0);
            this.canvas.Add(curve);
        }
        this.Operands().Clear();
    }

    public void ApplyDashedStroke()
    {
        this.DrawConditionalCurves(true);
        this.Operands().Clear();
    }

    /// <summary>
    /// Draws curves whose starting and ending directions alternate between axes every four
    /// operands. `invert` chooses which axis the first curve starts on. An optional final operand,
    /// present when the count is not a multiple of 4, sets the last curve's otherwise-zero end
    /// component.
    /// </summary>
    public void DrawConditionalCurves(bool invert)
    {
        // With exactly six operands, the deepest one is discarded. The other five are popped and
        // pushed back in pop order, top first, before the whole stack is collected below.
        if (this.Operands().Count() == 6)
        {
            double[] saved = new double[5];
            for (int k = 0; k < saved.Length; k++)
            {
                saved[k] = this.Operands().Pop();
            }
            this.Operands().Pop();
            for (int k = 0; k < saved.Length; k++)
            {
                this.Operands().Push(saved[k]);
            }
        }
        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            // index advances by 4 per group, so index / 4 counts groups. Even-numbered groups
            // start vertical unless inverted. Example: 9 operands, not inverted: group 0 starts
            // vertical, group 1 starts horizontal. At index 8, index == count - 1 and 9 % 4 == 1,
            // so args[8] becomes the final dx3.
            bool verticalFirst = index / 4 % 2 == 0;
            if (invert)
            {
                verticalFirst = !verticalFirst;
            }
            double dx1;
            double dy1;
            double dx2;
            double dy2;
            double dx3;
            double dy3;
            if (verticalFirst)
            {
                dx1 = 0.0;
                dy3 = 0.0;
                dy1 = this.ArgAt(index++);
                dx2 = this.ArgAt(index++);
                dy2 = this.ArgAt(index++);
                dx3 = this.ArgAt(index++);
                // The extra value is taken only when exactly one operand remains after this group
                // and the total leaves a remainder mod 4, so it can belong only to the last curve.
                if (index == count - 1 && count % 4 > 0)
                {
                    dy3 = this.ArgAt(index++);
                }
            }
            else
            {
                dy1 = 0.0;
                dx3 = 0.0;
                dx1 = this.ArgAt(index++);
                dx2 = this.ArgAt(index++);
                dy2 = this.ArgAt(index++);
                dy3 = this.ArgAt(index++);
                if (index == count - 1 && count % 4 > 0)
                {
                    dx3 = this.ArgAt(index++);
                }
            }
            AffineTransform curve = CommandFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.canvas.Add(curve);
        }
    }

    /// <summary>
    /// Order matters: DrawDashPath(2) draws curves from all but the last two operands and pushes
    /// those two back. DrawArrayPath(0) then collects them and draws them as one closing line.
    /// </summary>
    public void ApplyThreeStep()
    {
        this.DrawDashPath(2);
        this.DrawArrayPath(0);
        this.Operands().Clear();
    }

    /// <summary>
    /// The reverse split: lines are drawn from all but the last six operands. Those six are pushed
    /// back and drawn as one final curve by DrawDashPath(0).
    /// </summary>
    public void ApplyCenteredPath()
    {
        this.DrawArrayPath(6);
        this.DrawDashPath(0);
        this.Operands().Clear();
    }

    public void ApplyNonDashedCurves()
    {
        this.DrawConditionalCurves(false);
        this.Operands().Clear();
    }

    /// <summary>
    /// Mirror of DrawCubicPath with the axes swapped. Each group of four draws a curve whose final
    /// x is 0. An optional leading operand, present when the count is not a multiple of 4, becomes
    /// the first curve's dx1.
    /// </summary>
    public void DrawBezierPair()
    {
        int count = this.CollectOperands();
        int index = 0;
        while (index < count)
        {
            double dx1 = 0.0;
            if (index == 0 && count % 4 > 0)
            {
                dx1 = this.ArgAt(index++);
            }
            double dy1 = this.ArgAt(index++);
            double dx2 = this.ArgAt(index++);
            double dy2 = this.ArgAt(index++);
            double dy3 = this.ArgAt(index++);
            AffineTransform curve = CommandFactory.CreateCurve(this, dx1, dy1, dx2, dy2, 0.0, dy3);
            this.canvas.Add(curve);
        }
        this.Operands().Clear();
    }

    /// <summary>
    /// Requires at least 13 operands. The topmost is discarded and the next twelve form two curves
    /// of three relative points each, popped in reverse so dx1 is the deepest. Fewer operands log a
    /// warning instead; the stack is cleared either way.
    /// </summary>
    public void ApplyCurveSequence()
    {
        if (this.checker.HasAtLeast(13))
        {
            this.Operands().Pop();
            double dy6 = this.Operands().Pop();
            double dx6 = this.Operands().Pop();
            double dy5 = this.Operands().Pop();
            double dx5 = this.Operands().Pop();
            double dy4 = this.Operands().Pop();
            double dx4 = this.Operands().Pop();
            double dy3 = this.Operands().Pop();
            double dx3 = this.Operands().Pop();
            double dy2 = this.Operands().Pop();
            double dx2 = this.Operands().Pop();
            double dy1 = this.Operands().Pop();
            double dx1 = this.Operands().Pop();
            AffineTransform curve = CommandFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.canvas.Add(curve);
            curve = CommandFactory.CreateCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.canvas.Add(curve);
        }
        else
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 10));
        }
        this.Operands().Clear();
    }

    /// <summary>
    /// Seven operands give two curves that mostly stay level: the only non-zero y is dy2 in the
    /// first curve, so the pair starts and ends at the same height.
    /// </summary>
    public void ApplyHalfCurve()
    {
        if (this.checker.HasAtLeast(7))
        {
            double dx6 = this.Operands().Pop();
            double dx5 = this.Operands().Pop();
            double dx4 = this.Operands().Pop();
            double dx3 = this.Operands().Pop();
            double dy2 = this.Operands().Pop();
            double dx2 = this.Operands().Pop();
            double dx1 = this.Operands().Pop();
            AffineTransform curve = CommandFactory.CreateCurve(this, dx1, 0.0, dx2, dy2, dx3, 0.0);
            this.canvas.Add(curve);
            curve = CommandFactory.CreateCurve(this, dx4, 0.0, dx5, 0.0, dx6, 0.0);
            this.canvas.Add(curve);
        }
        else
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 3));
        }
        this.Operands().Clear();
    }

    /// <summary>
    /// Nine operands give two curves whose final y components are forced to 0. The first curve has
    /// its own dy1 and dy2, and the second has only dy5.
    /// </summary>
    public void ApplyOperandCurve()
    {
        if (this.checker.HasAtLeast(9))
        {
            double dx6 = this.Operands().Pop();
            double dy5 = this.Operands().Pop();
            double dx5 = this.Operands().Pop();
            double dx4 = this.Operands().Pop();
            double dx3 = this.Operands().Pop();
            double dy2 = this.Operands().Pop();
            double dx2 = this.Operands().Pop();
            double dy1 = this.Operands().Pop();
            double dx1 = this.Operands().Pop();
            AffineTransform curve = CommandFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, 0.0);
            this.canvas.Add(curve);
            curve = CommandFactory.CreateCurve(this, dx4, 0.0, dx5, dy5, dx6, 0.0);
            this.canvas.Add(curve);
        }
        else
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 18));
        }
        this.Operands().Clear();
    }

    /// <summary>
    /// The top operand is popped before the count check, so HasAtLeast(10) applies to the ten
    /// values beneath it. That top value is popped even when the check fails and a warning is
    /// logged.
    /// </summary>
    public void ApplyFourCurve()
    {
        double last = this.Operands().Pop();
        if (this.checker.HasAtLeast(10))
        {
            double dx6 = 0.0;
            double dy6 = 0.0;
            double dy5 = this.Operands().Pop();
            double dx5 = this.Operands().Pop();
            double dy4 = this.Operands().Pop();
            double dx4 = this.Operands().Pop();
            double dy3 = this.Operands().Pop();
            double dx3 = this.Operands().Pop();
            double dy2 = this.Operands().Pop();
            double dx2 = this.Operands().Pop();
            double dy1 = this.Operands().Pop();
            double dx1 = this.Operands().Pop();
            double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            // The last value goes to the axis that moved less over the first five points. Example:
            // sumX 30 and sumY -50 give |30| <= |50|, so it becomes dy6 and dx6 stays 0. Ties also
            // go to y.
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                dx6 = last;
            }
            else
            {
                dy6 = last;
            }
            AffineTransform curve = CommandFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.canvas.Add(curve);
            curve = CommandFactory.CreateCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.canvas.Add(curve);
        }
        else
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 8));
        }
        this.Operands().Clear();
    }

    /// <summary>
    /// Discards operands in pairs without drawing. After the pairs are gone, a single leftover from
    /// an odd count is taken as the width. Example: five operands drop two pairs and set the width
    /// from the deepest one.
    /// </summary>
    public void ApplyPointPath()
    {
        if (this.checker.HasTwo())
        {
            this.Operands().Pop();
            this.Operands().Pop();
            while (this.Operands().Count() >= 2)
            {
                this.Operands().Pop();
                this.Operands().Pop();
            }
        }
        if (this.Operands().Count() == 1)
        {
            this.SetWidth(this.Operands().Pop());
        }
        this.Operands().Clear();
    }

    public void ApplyLineSequence()
    {
        if (this.checker.HasTwo())
        {
            this.Operands().Pop();
            this.Operands().Pop();
            while (this.Operands().Count() >= 2)
            {
                this.Operands().Pop();
                this.Operands().Pop();
            }
        }
        if (this.Operands().Count() == 1)
        {
            this.SetWidth(this.Operands().Pop());
        }
        this.Operands().Clear();
    }

    /// <summary>
    /// Like ApplyPointPath but counts each discarded pair in hintCount, which ApplyLineBatch and
    /// ApplyRelativeLine later turn into a byte count.
    /// </summary>
    public void ApplyArcSequence()
    {
        if (this.checker.HasTwo())
        {
            this.Operands().Pop();
            this.Operands().Pop();
            this.hintCount++;
            while (this.Operands().Count() >= 2)
            {
                this.Operands().Pop();
                this.Operands().Pop();
                this.hintCount++;
            }
        }
        if (this.Operands().Count() == 1)
        {
            this.SetWidth(this.Operands().Pop());
        }
        this.Operands().Clear();
    }

    public void ApplyClosedPath()
    {
        if (this.checker.HasTwo())
        {
            this.Operands().Pop();
            this.Operands().Pop();
            this.hintCount++;
            while (this.Operands().Count() >= 2)
            {
                this.Operands().Pop();
                this.Operands().Pop();
                this.hintCount++;
            }
        }
        if (this.Operands().Count() == 1)
        {
            this.SetWidth(this.Operands().Pop());
        }
        this.Operands().Clear();
    }

    /// <summary>
    /// Counts remaining operand pairs into hintCount, optionally sets the width from a leftover
    /// operand, and replaces the stack with a single value: the number of bytes needed at one bit
    /// per counted pair.
    /// </summary>
    public void ApplyLineBatch()
    {
        while (this.Operands().Count() > 1)
        {
            this.Operands().Pop();
            this.Operands().Pop();
            this.hintCount++;
        }
        if (this.Operands().Count() == 1)
        {
            this.SetWidth(this.Operands().Pop());
        }
        this.Operands().Clear();
        // + binds tighter than >>, so this is (hintCount + 7) / 8 rounded up. Example: 10 pairs
        // give 17 >> 3 = 2 bytes, and 8 pairs give exactly 1.
        this.Operands().Push((double)(this.hintCount + 7 >> 3));
    }

    /// <summary>
    /// Same counting and byte-count push as ApplyLineBatch.
    /// </summary>
    public void ApplyRelativeLine()
    {
        while (this.Operands().Count() > 1)
        {
            this.Operands().Pop();
            this.Operands().Pop();
            this.hintCount++;
        }
        if (this.Operands().Count() == 1)
        {
            this.SetWidth(this.Operands().Pop());
        }
        this.Operands().Clear();
        this.Operands().Push((double)(this.hintCount + 7 >> 3));
    }

    public void ApplyStrokeEnd()
    {
        this.Operands().Clear();
    }

    /// <summary>
    /// Replaces the top operand with NumberMath.UnaryC of it. Unlike the path handlers, the rest of
    /// the stack is kept, so the result can feed later operators. An empty stack only logs a
    /// warning.
    /// </summary>
    public void ApplyInverseCurve()
    {
        if (this.checker.HasOne())
        {
            double value = this.Operands().Pop();
            this.Operands().Push(NumberMath.UnaryC(value));
            return;
        }
        this.Diagnostics().Warn(PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// Binary operators pop the right operand from the top and the left from beneath, then push one
    /// result. The stack is shorter by one on success and unchanged on a warning.
    /// </summary>
    public void ApplyCombinedCurve()
    {
        if (this.checker.HasTwo())
        {
            double right = this.Operands().Pop();
            double left = this.Operands().Pop();
            double result = NumberMath.BinaryD(left, right);
            this.Operands().Push(result);
            return;
        }
        this.Diagnostics().Warn(PdfNamedAction.b("", 1));
    }

    public void ApplyCurveReflect()
    {
        if (this.checker.HasTwo())
        {
            double right = this.Operands().Pop();
            double left = this.Operands().Pop();
            double result = NumberMath.BinaryC(left, right);
            this.Operands().Push(result);
            return;
        }
        this.Diagnostics().Warn(PdfNamedAction.b("", 9));
    }

    public void ApplyCurveCompound()
    {
        if (this.checker.HasTwo())
        {
            double right = this.Operands().Pop();
            double left = this.Operands().Pop();
            double result = NumberMath.BinaryB(left, right);
            this.Operands().Push(result);
            return;
        }
        this.Diagnostics().Warn(PdfNamedAction.b("", 13));
    }

    public void ApplyCurveScalar()
    {
        if (this.checker.HasOne())
        {
            double value = this.Operands().Pop();
            double result = NumberMath.UnaryB(value);
            this.Operands().Push(result);
            return;
        }
        this.Diagnostics().Warn(PdfNamedAction.b("", 18));
    }

    /// <summary>
    /// Pushes a value from Random.NextDouble, retried while it is exactly 0, so the result lies
    /// strictly between 0 and 1.
    /// </summary>
    public void ApplyRandomOperand()
    {
        if (this.random == null)
        {
            this.random = new Random();
        }
        double value = 0.0;
        while (value == 0.0)
        {
            value = this.random.NextDouble();
        }
        this.Operands().Push(value);
    }

    public void ApplyOperandTransform()
    {
        if (this.checker.HasTwo())
        {
            double right = this.Operands().Pop();
            double left = this.Operands().Pop();
            double result = NumberMath.BinaryA(left, right);
            this.Operands().Push(result);
            return;
        }
        this.Diagnostics().Warn(PdfNamedAction.b("", 10));
    }

    public void ApplyUnaryTransform()
    {
        if (this.checker.HasOne())
        {
            double value = this.Operands().Pop();
            double result = NumberMath.UnaryA(value);
            this.Operands().Push(result);
            return;
        }
        this.Diagnostics().Warn(PdfNamedAction.b("", 6));
    }

    public void ApplyPopOperand()
    {
        this.Operands().Pop();
    }

    /// <summary>
    /// Exchanges the top two operands: the old top is pushed first and ends up second.
    /// </summary>
    public void ApplyPairSwap()
    {
        double first = this.Operands().Pop();
        double second = this.Operands().Pop();
        this.Operands().Push(first);
        this.Operands().Push(second);
    }

    /// <summary>
    /// The popped value picks an operand counted from the top, 0 being the current top, and pushes
    /// a copy of it. Negative positions clamp to 0. A position at or beyond the remaining count
    /// pushes 0. Example: stack a, b, c with position 0 selects args[2] = c and leaves a, b, c, c.
    /// </summary>
    public void ApplyArrayRead()
    {
        long position = (long)this.Operands().Pop();
        if (position < 0L)
        {
            position = 0L;
        }
        if (position >= this.Operands().Count())
        {
            this.Operands().Push(0.0);
            return;
        }
        int count = this.CollectOperands();
        double selected = this.args[count - 1 - position];
        // CollectOperands emptied the stack, so every value is pushed back bottom-first before the
        // selected copy goes on top.
        for (int k = 0; k < count; k++)
        {
            this.Operands().Push(this.args[k]);
        }
        this.Operands().Push(selected);
    }

    /// <summary>
    /// Pops shift (top) and amount, then reorders a block of operands near the top according to the
    /// sign of shift. An amount of zero or less, or one larger than the remaining stack, returns
    /// with both control values consumed and the rest untouched.
    /// </summary>
    public void ApplyLoopDraw()
    {
        long shift = (long)this.Operands().Pop();
        long amount = (long)this.Operands().Pop();
        if (amount <= 0L || amount > this.Operands().Count())
        {
            return;
        }
        // C# % keeps the sign of the dividend, so a negative shift stays negative and takes the
        // second branch. Example: shift -5 with amount 3 becomes -2.
        shift %= amount;
        int count = this.CollectOperands();
        long bottom = count - 1 - amount;
        for (long k = 0L; k < bottom; k++)
        {
            this.Operands().Push(this.args[k]);
        }
        if (shift >= 0L)
        {
            for (long k = count - 1 - shift; k < count; k++)
            {
                this.Operands().Push(this.args[k]);
            }
            for (long k = bottom + 1L; k < count - 1 - shift; k++)
            {
                this.Operands().Push(this.args[k]);
            }
        }
        else
        {
            for (long k = bottom + (int)Math.Abs(shift) + 1L; k < count; k++)
            {
                this.Operands().Push(this.args[k]);
            }
            for (long k = bottom + 1L; k < bottom + (int)Math.Abs(shift) + 1L; k++)
            {
                this.Operands().Push(this.args[k]);
            }
        }
    }

    public void ApplyDuplicateOperand()
    {
        double value = this.Operands().Pop();
        this.Operands().Push(value);
        this.Operands().Push(value);
    }

    /// <summary>
    /// Pops a slot number (top) and the value beneath it and stores the value in that slot.
    /// Out-of-range slots are ignored, but both operands are still consumed.
    /// </summary>
    public void ApplyMatrixStore()
    {
        if (this.checker.HasOne())
        {
            int slot = (int)this.Operands().Pop();
            double value = this.Operands().Pop();
            if (slot >= 0 && slot < this.storage.Length)
            {
                this.storage[slot] = value;
            }
        }
    }

    /// <summary>
    /// Replaces the top operand, read as a slot number, with the stored value, or with 0 when the
    /// slot is out of range.
    /// </summary>
    public void ApplyMatrixLoad()
    {
        if (this.checker.HasOne())
        {
            int slot = (int)this.Operands().Pop();
            if (slot >= 0 && slot < this.storage.Length)
            {
                this.Operands().Push(this.storage[slot]);
            }
            else
            {
                this.Operands().Push(0.0);
            }
        }
    }

    /// <summary>
    /// Logical AND on numbers: pushes 1.0 when both popped values are non-zero, else 0.0.
    /// </summary>
    public void ApplyConditionalFill()
    {
        if (!this.checker.HasTwo())
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 6));
            return;
        }
        double right = this.Operands().Pop();
        double left = this.Operands().Pop();
        if (left != 0.0 && right != 0.0)
        {
            this.Operands().Push(1.0);
            return;
        }
        this.Operands().Push(0.0);
    }

    /// <summary>
    /// Logical OR: pushes 1.0 when either popped value is non-zero.
    /// </summary>
    public void ApplyConditionalStroke()
    {
        if (!this.checker.HasTwo())
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 5));
            return;
        }
        double right = this.Operands().Pop();
        double left = this.Operands().Pop();
        if (left != 0.0 || right != 0.0)
        {
            this.Operands().Push(1.0);
            return;
        }
        this.Operands().Push(0.0);
    }

    /// <summary>
    /// Logical NOT: pushes 1.0 only for an exact 0.0.
    /// </summary>
    public void ApplyLinearStep()
    {
        if (!this.checker.HasOne())
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 12));
            return;
        }
        double value = this.Operands().Pop();
        if (value == 0.0)
        {
            this.Operands().Push(1.0);
            return;
        }
        this.Operands().Push(0.0);
    }

    /// <summary>
    /// Exact floating-point comparison: pushes 1.0 only when the two values are bit-for-bit equal
    /// numbers, so 0.1 + 0.2 against 0.3 gives 0.0.
    /// </summary>
    public void ApplyEqualityCheck()
    {
        if (!this.checker.HasTwo())
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 5));
            return;
        }
        double right = this.Operands().Pop();
        double left = this.Operands().Pop();
        if (left != right)
        {
            this.Operands().Push(0.0);
            return;
        }
        this.Operands().Push(1.0);
    }

    /// <summary>
    /// Pops four values: limit (top), value, otherwise, chosen. Pushes chosen when value &lt;=
    /// limit, else otherwise. Example: stack 7, 9, 2, 5 has 2 &lt;= 5, so 7 is left on the stack.
    /// </summary>
    public void ApplyRangeCheck()
    {
        if (!this.checker.HasAtLeast(4))
        {
            this.Diagnostics().Warn(PdfNamedAction.b("", 19));
            return;
        }
        double limit = this.Operands().Pop();
        double value = this.Operands().Pop();
        double otherwise = this.Operands().Pop();
        double chosen = this.Operands().Pop();
        if (value <= limit)
        {
            this.Operands().Push(chosen);
            return;
        }
        this.Operands().Push(otherwise);
    }

    /// <summary>
    /// Calls a local subroutine. The popped number plus the layout's bias gives the index.
    /// Out-of-range indices and calls beyond MaxSubroutineDepth return silently with the number
    /// consumed. The subroutine runs against the current operand stack and canvas.
    /// </summary>
    public void ApplyClipFromSource()
    {
        if (!this.checker.HasOne())
        {
            return;
        }
        int index = (int)this.Operands().Pop();
        index += this.layout.LocalBias().Value();
        if (index < 0 || index >= this.layout.LocalSubroutines().Count())
        {
            return;
        }
        if (this.subroutineDepth >= MaxSubroutineDepth)
        {
            return;
        }
        this.subroutineDepth++;
        try
        {
            int offset;
            int length;
            this.layout.LocalSubroutines().Locate(index, out offset, out length);
            // A single ByteSegment instance holds the running subroutine's bytes. Reset in the
            // finally block clears it whether the call completes or throws.
            this.subroutine.Load(this.layout.LocalSubroutines().Data(), offset, length);
            this.RunSubroutine(this.subroutine);
        }
        finally
        {
            this.subroutine.Reset();
            this.subroutineDepth--;
        }
    }

    /// <summary>
    /// Global counterpart of ApplyClipFromSource: the index is biased and bounds-checked against
    /// the font's global subroutine set instead of the layout's local one, with the same depth
    /// limit.
    /// </summary>
    public void ApplyClipFromResource()
    {
        if (!this.checker.HasOne())
        {
            return;
        }
        int index = (int)this.Operands().Pop();
        index += this.resources.Font().GlobalBias().Value();
        if (index < 0 || index >= this.resources.Font().GlobalSubroutines().Count())
        {
            return;
        }
        if (this.subroutineDepth >= MaxSubroutineDepth)
        {
            return;
        }
        this.subroutineDepth++;
        try
        {
            int offset;
            int length;
            this.resources.Font().GlobalSubroutines().Locate(index, out offset, out length);
            this.subroutine.Load(this.resources.Font().GlobalSubroutines().Data(), offset, length);
            this.RunSubroutine(this.subroutine);
        }
        finally
        {
            this.subroutine.Reset();
            this.subroutineDepth--;
        }
    }

    public void ApplyNoOp()
    {
    }

    /// <summary>
    /// Drains the operand stack into args: each popped value goes to the slot matching its depth,
    /// so args[0] ends up as the deepest operand and args[count-1] as the former top. Returns the
    /// count and leaves the stack empty. args is replaced by a larger array when needed, never
    /// shrunk.
    /// </summary>
    private int CollectOperands()
    {
        int count = this.Operands().Count();
        if (count > this.args.Length)
        {
            this.args = new double[count];
        }
        while (this.Operands().Count() > 0)
        {
            this.args[this.Operands().Count() - 1] = this.Operands().Pop();
        }
        return count;
    }

    /// <summary>
    /// Indices outside the args array read as 0, so a short operand run becomes zeros rather than
    /// throwing. Indices past the collected count but inside the array return whatever an earlier
    /// call left there.
    /// </summary>
    private double ArgAt(int index)
    {
        return index >= 0 && index < this.args.Length ? this.args[index] : 0.0;
    }

    /// <summary>
    /// Adds a close command to the canvas only when the factory returns one. Move and end handlers
    /// call it first so a new shape does not continue the previous one.
    /// </summary>
    public void EnsureShape()
    {
        PathCommand close = CommandFactory.CreateClose(this);
        if (close != null)
        {
            this.canvas.Add(close);
        }
    }
}
