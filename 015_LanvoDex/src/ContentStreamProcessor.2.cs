/*
 * Interprets a sequence of operator names against one shared stack of double operands, reached
 * through Images(). DispatchOperator maps each name through a lazily built table to an index and
 * calls exactly one handler for it. Path handlers pop relative offsets, turn them into points or
 * curves through ShapePathBuilder and pass each result to the Painter held in m_operators.
 * Arithmetic, comparison and stack handlers pop operands and push results back. Two handlers copy
 * a byte range from an indexed table into m_buffer and Attach it, so processing can nest.
 * CollectOperands empties the stack into m_num, the scratch array that the multi-segment handlers
 * read in push order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class ContentStreamProcessor : ContentProcessorBase
{
    /// <summary>
    /// Receives every point, curve, glyph and width these handlers produce. Initialize replaces it,
    /// so anything given to the old instance is not carried over.
    /// </summary>
    private Painter m_operators;
    private GraphicsContext m_engine;
    private DataSource m_exec;
    
    private Document3 m_file;
    /// <summary>
    /// Scratch for CollectOperands, which can hold up to 48 operands. Index 0 holds the earliest
    /// pushed value, so handlers read it front to back in the order the operands were written.
    /// </summary>
    private double[] m_num;
    /// <summary>
    /// A 32-slot store written by SetStrokeColor and read by GetStrokeColor. Writes to an
    /// out-of-range index are dropped, and reads from one give 0.
    /// </summary>
    private double[] m_patterns;
    /// <summary>
    /// Created on the first RandomNumber call and reused after that.
    /// </summary>
    private Random m_random;
    /// <summary>
    /// A running count of the operand pairs consumed by ShowTextArray, MoveNextLine,
    /// ShowTextNextLine and ShowTextSpaced. Only Initialize resets it, so the count builds up
    /// across those calls.
    /// </summary>
    private int m_scount;
    /// <summary>
    /// Built over the same Images() stack, so its HasAny, HasAtLeastTwo and HasAtLeast(n) checks
    /// see the live operand count.
    /// </summary>
    private PageCountChecker m_tokenizer;
    /// <summary>
    /// Shared by ShowSpecialText and ShowTextFromResource. Each call rewinds it in a finally block
    /// after Attach, even when Attach throws.
    /// </summary>
    private SegmentedBuffer m_buffer = new SegmentedBuffer();

    /// <summary>
    /// Static, so all instances share it. DrawImage indexes it with the low 16 bits of a popped
    /// code.
    /// </summary>
    private static NamedActionTable s_op_hash;
    
    /// <summary>
    /// The three fields are assigned before Initialize runs, because Initialize builds the Painter
    /// from m_file.
    /// </summary>
    public ContentStreamProcessor(IDocumentParts state, DataSource exe, GraphicsContext stack, Document3 fste)
        : base(state)
    {
        this.m_exec = exe;
        this.m_engine = stack;
        this.m_file = fste;
        this.Initialize();
    }

    /// <summary>
    /// Resets per-run state: a PathSegment at (0, 0) is stored through Fonts().pin().zyj, the
    /// Painter and both scratch arrays are replaced, and m_scount goes back to zero. Because it is
    /// public, calling it again resets these fields mid-run.
    /// </summary>
    public void Initialize()
    {
        this.Fonts().pin().zyj(new PathSegment(0.0, 0.0));
        this.m_operators = new Painter(this.m_file);
        this.m_num = new double[48];
        this.m_patterns = new double[32];
        this.m_scount = 0;
        this.m_tokenizer = new PageCountChecker(this.Images());
    }

    static ContentStreamProcessor()
    {
        // Runs once per type, before any instance is used, so s_op_hash is already filled when
        // DrawImage reads it.
        s_op_hash = new NamedActionTable();
        s_op_hash.PopulateDefaults();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Document3 GetPage()
    {
        return m_file;
    }
    
    /// <summary>
    /// A null name or a name missing from the table returns at once and leaves the operand stack
    /// untouched. Otherwise the name selects one handler, and nothing is returned to the caller.
    /// </summary>
    public override void DispatchOperator(string inp)
    {
        string s;
        int index;
        
        s = inp;
        if (s == null)
        {
            return;
        }
        // The table is static on ActionCodeTable. It is built on the first call from any instance
        // and reused after that, with keys produced by PdfNamedAction.b using selector 5 and
        // mapped to indices 0 through 47.
        if (ActionCodeTable.aoyw == null)
        {
            ActionCodeTable.aoyw = new Dictionary<string, int>(48)
            {
                { LanvoDex.Actions.PdfNamedAction.b("ãµ“âˆ„??", 5), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("â‰ƒâ¬?", 5), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("âªê¤Ž", 5), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("âµŒãǒ", 5), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("é•·", 5), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("âŒ", 5), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("è¤·", 5), 6 },
                { LanvoDex.Actions.PdfNamedAction.b("â¤¶", 5), 7 },
                { LanvoDex.Actions.PdfNamedAction.b("å¼“", 5), 8 },
                { LanvoDex.Actions.PdfNamedAction.b("ë¬˜â„", 5), 9 },
                { LanvoDex.Actions.PdfNamedAction.b("âµä¤”?", 5), 10 },
                { LanvoDex.Actions.PdfNamedAction.b("æ¤€", 5), 11 },
                { LanvoDex.Actions.PdfNamedAction.b("Ê®", 5), 12 },
                { LanvoDex.Actions.PdfNamedAction.b("â‚ŽâœäŽ¾?", 5), 13 },
                { LanvoDex.Actions.PdfNamedAction.b("?", 5), 14 },
                { LanvoDex.Actions.PdfNamedAction.b("â¨å¤‹Ú’á‹", 5), 15 },
                { LanvoDex.Actions.PdfNamedAction.b("â˜êÔ’á‹", 5), 16 },
                { LanvoDex.Actions.PdfNamedAction.b("â¨?", 5), 17 },
                { LanvoDex.Actions.PdfNamedAction.b("âŒ›â§ç¦”Ú—ä¤”?", 5), 18 },
                { LanvoDex.Actions.PdfNamedAction.b("â¤", 5), 19 },
                { LanvoDex.Actions.PdfNamedAction.b("ãã‡ê¥ç¨", 5), 20 },
                { LanvoDex.Actions.PdfNamedAction.b("ì­‹â‡", 5), 21 },
                { LanvoDex.Actions.PdfNamedAction.b("â¤çœ•â–", 5), 22 },
                { LanvoDex.Actions.PdfNamedAction.b("â´?", 5), 23 },
                { LanvoDex.Actions.PdfNamedAction.b("ãâ¹—â½\u0091", 5), 24 },
                { LanvoDex.Actions.PdfNamedAction.b("ë´—â~", 5), 25 },
                { LanvoDex.Actions.PdfNamedAction.b("ë”™Ê®`", 5), 26 },
                { LanvoDex.Actions.PdfNamedAction.b("ìë­‰", 5), 27 },
                { LanvoDex.Actions.PdfNamedAction.b("ë®‰â˜ê„‰â¿†", 5), 28 },
                { LanvoDex.Actions.PdfNamedAction.b("ë»‰ç‘ê˜ž", 5), 29 },
                { LanvoDex.Actions.PdfNamedAction.b("ìŸ‰âã€?", 5), 30 },
                { LanvoDex.Actions.PdfNamedAction.b("ë³‚â·", 5), 31 },
                { LanvoDex.Actions.PdfNamedAction.b("èœŒď¥—á“ºÊ®i", 5), 32 },
                { LanvoDex.Actions.PdfNamedAction.b("Ê¦ê±–", 5), 33 },
                { LanvoDex.Actions.PdfNamedAction.b("âœÐâŒˆá• ", 5), 34 },
                { LanvoDex.Actions.PdfNamedAction.b("çœ‚?", 5), 35 },
                { LanvoDex.Actions.PdfNamedAction.b("á‘,`w}", 5), 36 },
                { LanvoDex.Actions.PdfNamedAction.b("Ê©\u06ac\u05ec", 5), 37 },
                { LanvoDex.Actions.PdfNamedAction.b("è§€", 5), 38 },
                { LanvoDex.Actions.PdfNamedAction.b("âˆ€`â¨ƒÄµá•ŠÄ¤á´¾Äº", 5), 39 },
                { LanvoDex.Actions.PdfNamedAction.b("ãŒ‚ç Žê™—Ä·ÙcÄ¨", 5), 40 },
                { LanvoDex.Actions.PdfNamedAction.b("âˆ”ë å¹–ë‰—â¥˜ç Žê™—Ä¦â¨’â¬ÙcÄ¨", 5), 41 },
                { LanvoDex.Actions.PdfNamedAction.b("ä¤”â¹…ğ˜¶”â‚™?💔", 5), 42 },
                { LanvoDex.Actions.PdfNamedAction.b("âˆ”ë å¹–ë‰—â¥˜ç Žê˜—â¤šÙcÄ¨", 5), 43 },
                { LanvoDex.Actions.PdfNamedAction.b("âˆ”ë å¹–ë‰—ⱙç Žê™—\u2a12⬒Ùcá®”á‡•á¤”—", 5), 44 },
                { LanvoDex.Actions.PdfNamedAction.b("âˆ‚ê å¹„â‘–â¨Žê ‰â¥Cêš•â¼›â©‹â¬Cá®”á‡•á¤”—", 5), 45 },
                { LanvoDex.Actions.PdfNamedAction.b("âµ—âË?🐾", 5), 46 },
                { LanvoDex.Actions.PdfNamedAction.b("ã½Ö¢ê¡¾á Žâˆ¼âœˆá©’â˜‰â€œâ±", 5), 47 }
            };
        }
        // Only names that are keys in the table reach the switch.
        if (!ActionCodeTable.aoyw.TryGetValue(s, out index))
        {
            return;
        }
        // Each index calls one handler and returns. The meaning of an index comes only from the
        // handler it calls here.
        switch (index)
        {
            case 0:
                this.BeginText();
                return;
            case 1:
                this.SetCharacterSpacing();
                return;
            case 2:
                this.VerticalLine();
                return;
            case 3:
                this.ClosePathAll();
                return;
            case 4:
                this.StrokeFill();
                return;
            case 5:
                this.FillPath();
                return;
            case 6:
                this.ClipPath();
                return;
            case 7:
                this.ShowSpecialText();
                return;
            case 8:
                this.NoOp();
                return;
            case 9:
                this.DrainOperators();
                return;
            case 10:
                this.ShowTextArray();
                return;
            case 11:
                this.ShowTextNextLine();
                return;
            case 12:
                this.ShowTextSpaced();
                return;
            case 13:
                this.MoveToPoint();
                return;
            case 14:
                this.HorizontalLine();
                return;
            case 15:
                this.MoveNextLine();
                return;
            case 16:
                this.FillEvenOdd();
                return;
            case 17:
                this.CloseAndFill();
                return;
            case 18:
                this.CurveVertical();
                return;
            case 19:
                this.CurveWithControls();
                return;
            case 20:
                this.ShowTextFromResource();
                return;
            case 21:
                this.DrawArcShape();
                return;
            case 22:
                this.StrokeEvenOdd();
                return;
            case 23:
                this.SetGrayFill();
                return;
            case 24:
                this.SetFillColor();
                return;
            case 25:
                this.SetCustomColor();
                return;
            case 26:
                this.SetColorSpace();
                return;
            case 27:
                this.SetLineCap();
                return;
            case 28:
                this.SetLineJoin();
                return;
            case 29:
                this.SetMiterLimit();
                return;
            case 30:
                this.RandomValue();
                return;
            case 31:
                this.SetColorDifference();
                return;
            case 32:
                this.SetGray();
                return;
            case 33:
                this.SetStrokeColor();
                return;
            case 34:
                this.GetStrokeColor();
                return;
            case 35:
                this.ClipRectangle();
                return;
            case 36:
                this.RandomNumber();
                return;
            case 37:
                this.SetDashArray();
                return;
            case 38:
                this.SetFlatness();
                return;
            case 39:
                this.DuplicateTwice();
                return;
            case 40:
                this.DuplicateTop();
                return;
            case 41:
                this.CopyStackRange();
                return;
            case 42:
                this.CopyRangeWithOffset();
                return;
            case 43:
                this.CurveToV();
                return;
            case 44:
                this.CurveTo();
                return;
            case 45:
                this.CurveToY();
                return;
            case 46:
                this.CurveToFour();
                return;
            case 47:
                this.EndText();
                return;
        }
    }
    
    /// <summary>
    /// Emits any item from BuildGraphicsState first. Example, bottom to top [w, x, y, b, a]: five
    /// operands is at least four, so DrawImage pops a, b, y and x; one value is left, so
    /// SetWidth(w) runs; then the Painter's no-argument piy is called.
    /// </summary>
    public void DrainOperators()
    {
        this.BuildGraphicsState();
        if (this.Images().aiim() >= 4)
        {
            this.DrawImage();
        }
        if (this.Images().aiim() == 1)
        {
            this.SetWidth(this.Images().aiiq());
        }
        this.m_operators.piy();
    }

    /// <summary>
    /// Pops four values, top first: the accent code, the base code, the y offset, then the x
    /// offset. Nothing is pushed back.
    /// </summary>
    public void DrawImage()
    {
        int accent;
        int baseChar;
        double offsetY;
        double offsetX;
        ValueEquatable accentRef;
        Document3 accentGlyph;
        ValueEquatable baseRef;
        Document3 baseGlyph;
        double x;
        double y;
        
        accent = (int)this.Images().aiiq();
        baseChar = (int)this.Images().aiiq();
        offsetY = this.Images().aiiq();
        offsetX = this.Images().aiiq();
        
        // A code already in m_exec.ailm() ends the call. Both codes are added before the glyphs
        // are resolved and removed in the finally block, so a nested DrawImage on the same code
        // returns early instead of recursing.
        if (this.m_exec.ailm().Contains(accent) || this.m_exec.ailm().Contains(baseChar))
        {
            return;
        }
        this.m_exec.ailm().Add(accent);
        this.m_exec.ailm().Add(baseChar);
        try
        {
            // Only the low 16 bits of each code choose the s_op_hash entry. For example, 0x10041
            // and 0x41 pick the same entry.
            accentRef = new GlyphReference(s_op_hash[accent & 0xFFFF]);
            accentGlyph = this.m_exec.__n6b51d431df5d7f141cbececc(accentRef);
            baseRef = new GlyphReference(s_op_hash[baseChar & 0xFFFF]);
            baseGlyph = this.m_exec.__n6b51d431df5d7f141cbececc(baseRef);
            x = 0.0;
            y = 0.0;
            // The offsets are applied only when the base glyph resolves. Otherwise x and y stay 0
            // and the accent is placed at (0, 0).
            if (baseGlyph != null)
            {
                x = this.GetPage().saz() + offsetX;
                y = this.GetPage().sba() + offsetY;
            }
            // The accent goes to the Painter with its position before the base glyph, which is
            // passed without coordinates.
            if (accentGlyph != null)
            {
                this.m_operators.piy(accentGlyph.saw(), x, y);
            }
            if (baseGlyph != null)
            {
                this.m_operators.piy(baseGlyph.saw());
            }
        }
        finally
        {
            this.m_exec.ailm().Remove(accent);
            this.m_exec.ailm().Remove(baseChar);
        }
    }

    /// <summary>
    /// Needs two operands, popped as dy (top) then dx, so they were pushed as dx, dy. A third,
    /// lower operand left over is treated as a width.
    /// </summary>
    public void MoveToPoint()
    {
        double dy;
        double dx;
        Vector2D region;
        
        this.BuildGraphicsState();
        // With fewer than two operands, nothing is moved, and the __n5fe… call on __n6b…() runs
        // instead.
        if (this.m_tokenizer.HasAtLeastTwo())
        {
            dy = this.Images().aiiq();
            dx = this.Images().aiiq();
            if (this.Images().aiim() == 1)
            {
                this.SetWidth(this.Images().aiiq());
            }
            region = ShapePathBuilder.MoveRelative(this, dx, dy);
            this.m_operators.piy(region);
        }
        else
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        // The stack is cleared on both branches, so extra operands never carry over to the next
        // operator.
        this.Images().aiin();
    }

    /// <summary>
    /// Same as MoveToPoint with one operand used as dx and dy fixed at 0. A second, lower operand
    /// becomes the width.
    /// </summary>
    public void HorizontalLine()
    {
        double dx;
        Vector2D region;
        
        this.BuildGraphicsState();
        if (this.m_tokenizer.HasAny())
        {
            dx = this.Images().aiiq();
            if (this.Images().aiim() == 1)
            {
                this.SetWidth(this.Images().aiiq());
            }
            region = ShapePathBuilder.MoveRelative(this, dx, 0.0);
            this.m_operators.piy(region);
        }
        else
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Adds the popped value to m_engine.aikp().anrs and passes the sum with 0.0. Example: anrs 500
    /// and value -20 give piy(480, 0.0).
    /// </summary>
    private void SetWidth(double value)
    {
        double width;
        
        width = this.m_engine.aikp().anrs + value;
        this.m_operators.piy(width, 0.0);
    }

    /// <summary>
    /// Mirror of HorizontalLine: the single operand is dy and dx is 0.
    /// </summary>
    public void VerticalLine()
    {
        double dy;
        Vector2D region;
        
        this.BuildGraphicsState();
        if (this.m_tokenizer.HasAny())
        {
            dy = this.Images().aiiq();
            if (this.Images().aiim() == 1)
            {
                this.SetWidth(this.Images().aiiq());
            }
            region = ShapePathBuilder.MoveRelative(this, 0.0, dy);
            this.m_operators.piy(region);
        }
        else
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Turns every operand pair into a relative point, then clears the stack.
    /// </summary>
    public void ClosePathAll()
    {
        this.ApplyDashPattern(0);
        this.Images().aiin();
    }

    /// <summary>
    /// Reads pairs (dx, dy) from m_num as relative points, stopping before the last `remaining`
    /// operands, then pushes those back in their original order. Example: count 8 with remaining 6
    /// draws one point from m_num[0..1], then pushes m_num[2] through m_num[7].
    /// </summary>
    public void ApplyDashPattern(int remaining)
    {
        int count;
        int i;
        int k;
        double dx;
        double dy;
        FixedPoint point;
        
        count = this.CollectOperands();
        i = 0;
        // The loop checks the bound before reading each pair, so it runs once per full pair ahead
        // of the kept tail.
        while (i < count - remaining)
        {
            dx = this.m_num[i++];
            dy = this.m_num[i++];
            point = ShapePathBuilder.MoveRelativeTo((IDocumentParts)this, dx, dy);
            this.m_operators.piy(point);
        }
        if (remaining <= 0)
        {
            return;
        }
        // k counts down, so count - k rises, and the kept values are pushed back oldest first.
        for (k = remaining; k > 0; k--)
        {
            // Skips the slots that would fall below index 0 when fewer than `remaining` operands
            // were present.
            if (count - k >= 0)
            {
                this.Images().aiio(this.m_num[count - k]);
            }
        }
    }

    /// <summary>
    /// The first operand moves along x, and the direction then alternates.
    /// </summary>
    public void StrokeFill()
    {
        this.DrawAlternatingLines(true);
        this.Images().aiin();
    }

    /// <summary>
    /// The first operand moves along y, and the direction then alternates.
    /// </summary>
    public void FillPath()
    {
        this.DrawAlternatingLines(false);
        this.Images().aiin();
    }

    /// <summary>
    /// Each operand is one relative point, and the axis flips after every point. Example:
    /// horizontal true with [10, 20, 30] gives (10, 0), (0, 20), (30, 0).
    /// </summary>
    private void DrawAlternatingLines(bool horizontal)
    {
        int count;
        int i;
        double delta;
        FixedPoint point;
        
        count = this.CollectOperands();
        i = 0;
        while (i < count)
        {
            delta = this.m_num[i++];
            if (horizontal)
            {
                point = ShapePathBuilder.MoveRelativeTo((IDocumentParts)this, delta, 0.0);
            }
            else
            {
                point = ShapePathBuilder.MoveRelativeTo((IDocumentParts)this, 0.0, delta);
            }
            this.m_operators.piy(point);
            horizontal = !horizontal;
        }
    }

    public void ClipPath()
    {
        this.DrawClippedPath(0);
        this.Images().aiin();
    }

    /// <summary>
    /// Takes six operands per curve, passed as three relative offset pairs to CurveRelative,
    /// leaving the last `remaining` operands, which are pushed back in order just as in
    /// ApplyDashPattern.
    /// </summary>
    public void DrawClippedPath(int remaining)
    {
        int count;
        int i;
        int k;
        double dx1;
        double dy1;
        double dx2;
        double dy2;
        double dx3;
        double dy3;
        CurveSegment curve;
        
        count = this.CollectOperands();
        i = 0;
        while (i < count - remaining)
        {
            dx1 = this.m_num[i++];
            dy1 = this.m_num[i++];
            dx2 = this.m_num[i++];
            dy2 = this.m_num[i++];
            dx3 = this.m_num[i++];
            dy3 = this.m_num[i++];
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.m_operators.piy(curve);
        }
        if (remaining <= 0)
        {
            return;
        }
        for (k = remaining; k > 0; k--)
        {
            if (count - k >= 0)
            {
                this.Images().aiio(this.m_num[count - k]);
            }
        }
    }

    /// <summary>
    /// Takes four operands per curve. When the count is not a multiple of four, the first operand
    /// becomes dy1 of the first curve only. Example: [a, b, c, d, e] gives the curve (b, a, c, d,
    /// e, 0).
    /// </summary>
    public void CurveWithControls()
    {
        int count;
        int i;
        double dx1;
        double dy1;
        double dx2;
        double dy2;
        double dx3;
        double dy3;
        CurveSegment curve;
        
        count = this.CollectOperands();
        i = 0;
        while (i < count)
        {
            dy1 = 0.0;
            dy3 = 0.0;
            // Only the first group can take the extra operand, because i is 0 only at the start.
            if (i == 0 && count % 4 > 0)
            {
                dy1 = this.m_num[i++];
            }
            dx1 = this.m_num[i++];
            dx2 = this.m_num[i++];
            dy2 = this.m_num[i++];
            dx3 = this.m_num[i++];
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.m_operators.piy(curve);
        }
        this.Images().aiin();
    }

    public void StrokeEvenOdd()
    {
        this.StrokeWithDash(true);
        this.Images().aiin();
    }

    /// <summary>
    /// Groups of four operands form curves whose orientation alternates every group.
    /// startHorizontal true makes the first group start along x. A single extra operand left after
    /// a group's four becomes that curve's final dx3 or dy3.
    /// </summary>
    public void StrokeWithDash(bool startHorizontal)
    {
        double[] saved;
        int i;
        int count;
        int index;
        bool verticalFirst;
        double dx1;
        double dy1;
        double dx2;
        double dy2;
        double dx3;
        double dy3;
        CurveSegment curve;
        
        // With exactly six operands, five are popped (top first), the sixth is discarded and the
        // five are pushed back. Example, bottom to top [a, b, c, d, e, f]: the stack becomes [f,
        // e, d, c, b].
        if (this.Images().aiim() == 6)
        {
            saved = new double[5];
            for (i = 0; i < saved.Length; i++)
            {
                saved[i] = this.Images().aiiq();
            }
            this.Images().aiiq();
            for (i = 0; i < saved.Length; i++)
            {
                this.Images().aiio(saved[i]);
            }
        }
        count = this.CollectOperands();
        index = 0;
        while (index < count)
        {
            if (startHorizontal)
            {
                // index / 4 uses the index at the start of a group, so groups 0, 1, 2… alternate.
                // For example, index 4 gives group 1, which is vertical-first when startHorizontal
                // is true.
                verticalFirst = index / 4 % 2 != 0;
            }
            else
            {
                verticalFirst = index / 4 % 2 == 0;
            }
            // Vertical-first groups give the curve (0, dy1), (dx2, dy2), (dx3, optional dy3).
            if (verticalFirst)
            {
                dx1 = 0.0;
                dy3 = 0.0;
                dy1 = this.m_num[index++];
                dx2 = this.m_num[index++];
                dy2 = this.m_num[index++];
                dx3 = this.m_num[index++];
                // Takes the extra operand only when exactly one remains and the total is not a
                // multiple of four. Example: count 9, with index 8 after the second group, takes
                // m_num[8].
                if (index == count - 1 && count % 4 > 0)
                {
                    dy3 = this.m_num[index++];
                }
            }
            else
            {
                // Horizontal-first groups give the curve (dx1, 0), (dx2, dy2), (optional dx3,
                // dy3).
                dy1 = 0.0;
                dx3 = 0.0;
                dx1 = this.m_num[index++];
                dx2 = this.m_num[index++];
                dy2 = this.m_num[index++];
                dy3 = this.m_num[index++];
                if (index == count - 1 && count % 4 > 0)
                {
                    dx3 = this.m_num[index++];
                }
            }
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.m_operators.piy(curve);
        }
    }

    /// <summary>
    /// DrawClippedPath(2) draws curves from all but the last two operands and pushes those two
    /// back. ApplyDashPattern(0) then turns them into one point. Example: 8 operands give one curve
    /// from m_num[0..5], then a point from the last pair.
    /// </summary>
    public void FillEvenOdd()
    {
        this.DrawClippedPath(2);
        this.ApplyDashPattern(0);
        this.Images().aiin();
    }

    /// <summary>
    /// The reverse pairing: points from all but the last six operands, then one curve from those
    /// six after they are pushed back.
    /// </summary>
    public void CloseAndFill()
    {
        this.ApplyDashPattern(6);
        this.DrawClippedPath(0);
        this.Images().aiin();
    }

    /// <summary>
    /// Same as StrokeEvenOdd, except that the first group starts vertical.
    /// </summary>
    public void DrawArcShape()
    {
        this.StrokeWithDash(false);
        this.Images().aiin();
    }

    /// <summary>
    /// Mirror of CurveWithControls: an optional leading operand becomes dx1, and each curve ends
    /// with dx3 = 0, giving (dx1, dy1, dx2, dy2, 0, dy3).
    /// </summary>
    public void CurveVertical()
    {
        int count;
        int i;
        double dx1;
        double dy1;
        double dx2;
        double dy2;
        double dx3;
        double dy3;
        CurveSegment curve;
        
        count = this.CollectOperands();
        i = 0;
        while (i < count)
        {
            dx1 = 0.0;
            dx3 = 0.0;
            if (i == 0 && count % 4 > 0)
            {
                dx1 = this.m_num[i++];
            }
            dy1 = this.m_num[i++];
            dx2 = this.m_num[i++];
            dy2 = this.m_num[i++];
            dy3 = this.m_num[i++];
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.m_operators.piy(curve);
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Needs 13 operands. The top one is popped and discarded, then twelve are popped in reverse,
    /// so they were pushed as dx1, dy1 through dx6, dy6 and form two curves.
    /// </summary>
    public void CurveTo()
    {
        double dx1, dy1, dx2, dy2, dx3, dy3, dx4, dy4, dx5, dy5, dx6, dy6;
        CurveSegment curve;
        
        if (this.m_tokenizer.HasAtLeast(13))
        {
            this.Images().aiiq();
            dy6 = this.Images().aiiq();
            dx6 = this.Images().aiiq();
            dy5 = this.Images().aiiq();
            dx5 = this.Images().aiiq();
            dy4 = this.Images().aiiq();
            dx4 = this.Images().aiiq();
            dy3 = this.Images().aiiq();
            dx3 = this.Images().aiiq();
            dy2 = this.Images().aiiq();
            dx2 = this.Images().aiiq();
            dy1 = this.Images().aiiq();
            dx1 = this.Images().aiiq();
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.m_operators.piy(curve);
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.m_operators.piy(curve);
        }
        else
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Needs 7 operands, pushed as dx1, dx2, dy2, dx3, dx4, dx5, dx6. Every other y is 0, which
    /// gives the curves (dx1, 0, dx2, dy2, dx3, 0) and (dx4, 0, dx5, 0, dx6, 0).
    /// </summary>
    public void CurveToV()
    {
        double dx1, dy1, dx2, dy2, dx3, dy3, dx4, dy4, dx5, dy5, dx6, dy6;
        CurveSegment curve;
        
        if (this.m_tokenizer.HasAtLeast(7))
        {
            dy6 = 0.0;
            dx6 = this.Images().aiiq();
            dy5 = 0.0;
            dx5 = this.Images().aiiq();
            dy4 = 0.0;
            dx4 = this.Images().aiiq();
            dy3 = 0.0;
            dx3 = this.Images().aiiq();
            dy2 = this.Images().aiiq();
            dx2 = this.Images().aiiq();
            dy1 = 0.0;
            dx1 = this.Images().aiiq();
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.m_operators.piy(curve);
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.m_operators.piy(curve);
        }
        else
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Needs 9 operands, pushed as dx1, dy1, dx2, dy2, dx3, dx4, dx5, dy5, dx6, which gives the
    /// curves (dx1, dy1, dx2, dy2, dx3, 0) and (dx4, 0, dx5, dy5, dx6, 0).
    /// </summary>
    public void CurveToY()
    {
        double dx1, dy1, dx2, dy2, dx3, dy3, dx4, dy4, dx5, dy5, dx6, dy6;
        CurveSegment curve;
        
        if (this.m_tokenizer.HasAtLeast(9))
        {
            dy6 = 0.0;
            dx6 = this.Images().aiiq();
            dy5 = this.Images().aiiq();
            dx5 = this.Images().aiiq();
            dy4 = 0.0;
            dx4 = this.Images().aiiq();
            dy3 = 0.0;
            dx3 = this.Images().aiiq();
            dy2 = this.Images().aiiq();
            dx2 = this.Images().aiiq();
            dy1 = this.Images().aiiq();
            dx1 = this.Images().aiiq();
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.m_operators.piy(curve);
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.m_operators.piy(curve);
        }
        else
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Pops the final operand before the count check, so it is consumed even when fewer than ten
    /// others remain. The stack is cleared afterwards either way.
    /// </summary>
    public void CurveToFour()
    {
        double dx1, dy1, dx2, dy2, dx3, dy3, dx4, dy4, dx5, dy5, dx6, dy6;
        double last;
        double sumX;
        double sumY;
        CurveSegment curve;
        
        last = this.Images().aiiq();
        if (this.m_tokenizer.HasAtLeast(10))
        {
            dy6 = 0.0;
            dx6 = 0.0;
            dy5 = this.Images().aiiq();
            dx5 = this.Images().aiiq();
            dy4 = this.Images().aiiq();
            dx4 = this.Images().aiiq();
            dy3 = this.Images().aiiq();
            dx3 = this.Images().aiiq();
            dy2 = this.Images().aiiq();
            dx2 = this.Images().aiiq();
            dy1 = this.Images().aiiq();
            dx1 = this.Images().aiiq();
            sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            // The final operand goes on the axis with the larger total travel over the first five
            // pairs. Example: an x sum of 30 and a y sum of -10 give dx6 = last. A tie uses dy6.
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                dx6 = last;
            }
            else
            {
                dy6 = last;
            }
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx1, dy1, dx2, dy2, dx3, dy3);
            this.m_operators.piy(curve);
            curve = ShapePathBuilder.CurveRelative((IDocumentParts)this, dx4, dy4, dx5, dy5, dx6, dy6);
            this.m_operators.piy(curve);
        }
        else
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Discards operands in pairs while at least two remain. A single leftover becomes the width,
    /// then the stack is cleared. Nothing is drawn.
    /// </summary>
    public void BeginText()
    {
        if (this.m_tokenizer.HasAtLeastTwo())
        {
            this.Images().aiiq();
            this.Images().aiiq();
            while (this.Images().aiim() >= 2)
            {
                this.Images().aiiq();
                this.Images().aiiq();
            }
        }
        if (this.Images().aiim() == 1)
        {
            this.SetWidth(this.Images().aiiq());
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Same pair-discarding and width rule as BeginText.
    /// </summary>
    public void SetCharacterSpacing()
    {
        if (this.m_tokenizer.HasAtLeastTwo())
        {
            this.Images().aiiq();
            this.Images().aiiq();
            while (this.Images().aiim() >= 2)
            {
                this.Images().aiiq();
                this.Images().aiiq();
            }
        }
        if (this.Images().aiim() == 1)
        {
            this.SetWidth(this.Images().aiiq());
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Like BeginText, but each discarded pair also adds one to m_scount.
    /// </summary>
    public void ShowTextArray()
    {
        if (this.m_tokenizer.HasAtLeastTwo())
        {
            this.Images().aiiq();
            this.Images().aiiq();
            this.m_scount++;
            while (this.Images().aiim() >= 2)
            {
                this.Images().aiiq();
                this.Images().aiiq();
                this.m_scount++;
            }
        }
        if (this.Images().aiim() == 1)
        {
            this.SetWidth(this.Images().aiiq());
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Identical to ShowTextArray: pairs are counted into m_scount and an odd leftover becomes the
    /// width.
    /// </summary>
    public void MoveNextLine()
    {
        if (this.m_tokenizer.HasAtLeastTwo())
        {
            this.Images().aiiq();
            this.Images().aiiq();
            this.m_scount++;
            while (this.Images().aiim() >= 2)
            {
                this.Images().aiiq();
                this.Images().aiiq();
                this.m_scount++;
            }
        }
        if (this.Images().aiim() == 1)
        {
            this.SetWidth(this.Images().aiiq());
        }
        this.Images().aiin();
    }

    /// <summary>
    /// Counts the remaining pairs into m_scount and takes a leftover single as the width. After
    /// clearing, it pushes ceil(m_scount / 8) computed as (m_scount + 7) &gt;&gt; 3. Example:
    /// m_scount 10 pushes 2, and 0 pushes 0.
    /// </summary>
    public void ShowTextNextLine()
    {
        while (this.Images().aiim() > 1)
        {
            this.Images().aiiq();
            this.Images().aiiq();
            this.m_scount++;
        }
        if (this.Images().aiim() == 1)
        {
            this.SetWidth(this.Images().aiiq());
        }
        this.Images().aiin();
        this.Images().aiio((double)((this.m_scount + 7) >> 3));
    }

    /// <summary>
    /// Same as ShowTextNextLine, so the pushed value includes pairs counted by every earlier
    /// counting handler.
    /// </summary>
    public void ShowTextSpaced()
    {
        while (this.Images().aiim() > 1)
        {
            this.Images().aiiq();
            this.Images().aiiq();
            this.m_scount++;
        }
        if (this.Images().aiim() == 1)
        {
            this.SetWidth(this.Images().aiiq());
        }
        this.Images().aiin();
        this.Images().aiio((double)((this.m_scount + 7) >> 3));
    }

    /// <summary>
    /// Only clears the operand stack.
    /// </summary>
    public void EndText()
    {
        this.Images().aiin();
    }

    /// <summary>
    /// Replaces the top value with its absolute value through DoubleMath.Abs. The other operands
    /// stay.
    /// </summary>
    public void SetColorSpace()
    {
        double value;
        
        if (this.m_tokenizer.HasAny())
        {
            value = this.Images().aiiq();
            this.Images().aiio(DoubleMath.Abs(value));
            return;
        }
        this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }

    /// <summary>
    /// Pops two values and pushes first + second, where first is the one pushed earlier.
    /// </summary>
    public void SetLineCap()
    {
        double second;
        double first;
        double result;
        
        if (this.m_tokenizer.HasAtLeastTwo())
        {
            second = this.Images().aiiq();
            first = this.Images().aiiq();
            result = DoubleMath.Add(first, second);
            this.Images().aiio(result);
            return;
        }
        this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// Order matters: pushing 7 then 3 leaves 4, because it computes first - second.
    /// </summary>
    public void SetLineJoin()
    {
        double second;
        double first;
        double result;
        
        if (this.m_tokenizer.HasAtLeastTwo())
        {
            second = this.Images().aiiq();
            first = this.Images().aiiq();
            result = DoubleMath.Subtract(first, second);
            this.Images().aiio(result);
            return;
        }
        this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Pushes first / second through DoubleMath.Divide, with first being the earlier-pushed value.
    /// </summary>
    public void SetMiterLimit()
    {
        double second;
        double first;
        double result;
        
        if (this.m_tokenizer.HasAtLeastTwo())
        {
            second = this.Images().aiiq();
            first = this.Images().aiiq();
            result = DoubleMath.Divide(first, second);
            this.Images().aiio(result);
            return;
        }
        this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }

    /// <summary>
    /// Replaces the top value with its negation.
    /// </summary>
    public void RandomValue()
    {
        double value;
        double result;
        
        if (this.m_tokenizer.HasAny())
        {
            value = this.Images().aiiq();
            result = DoubleMath.Negate(value);
            this.Images().aiio(result);
            return;
        }
        this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 0));
    }

    /// <summary>
    /// NextDouble returns a value in [0, 1), and the loop rejects 0, so the pushed value is
    /// strictly between 0 and 1. No operand is consumed.
    /// </summary>
    public void RandomNumber()
    {
        double value;
        
        if (this.m_random == null)
        {
            this.m_random = new Random();
        }
        value = 0.0;
        while (value == 0.0)
        {
            value = this.m_random.NextDouble();
        }
        this.Images().aiio(value);
    }

    /// <summary>
    /// Pushes the product of the top two values.
    /// </summary>
    public void SetDashArray()
    {
        double second;
        double first;
        double result;
        
        if (this.m_tokenizer.HasAtLeastTwo())
        {
            second = this.Images().aiiq();
            first = this.Images().aiiq();
            result = DoubleMath.Multiply(first, second);
            this.Images().aiio(result);
            return;
        }
        this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }

    /// <summary>
    /// Replaces the top value with DoubleMath.Sqrt of it.
    /// </summary>
    public void SetFlatness()
    {
        double value;
        double result;
        
        if (this.m_tokenizer.HasAny())
        {
            value = this.Images().aiiq();
            result = DoubleMath.Sqrt(value);
            this.Images().aiio(result);
            return;
        }
        this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    /// <summary>
    /// Pops and discards one value without checking the count.
    /// </summary>
    public void SetGray()
    {
        this.Images().aiiq();
    }

    /// <summary>
    /// Swaps the top two values: bottom to top, [a, b] becomes [b, a].
    /// </summary>
    public void DuplicateTop()
    {
        double first = this.Images().aiiq();
        double second = this.Images().aiiq();
        this.Images().aiio(first);
        this.Images().aiio(second);
    }

    /// <summary>
    /// Pops n, then pushes a copy of the value n places below the new top, with 0 meaning the top.
    /// Example [a, b, c]: n 0 pushes c, and n 2 pushes a. If n is not below the remaining count, 0
    /// is pushed instead.
    /// </summary>
    public void CopyStackRange()
    {
        long position;
        int count;
        double value;
        int i;
        
        position = (long)this.Images().aiiq();
        if (position >= this.Images().aiim())
        {
            this.Images().aiio(0.0);
            return;
        }
        // The stack is emptied into m_num and pushed back unchanged before the selected value goes
        // on top.
        count = this.CollectOperands();
        value = this.m_num[count - 1 - position];
        for (i = 0; i < count; i++)
        {
            this.Images().aiio(this.m_num[i]);
        }
        this.Images().aiio(value);
    }

    /// <summary>
    /// Pops shift (top) then count and rotates the top count values. If count is zero or negative,
    /// it returns with both consumed and the rest untouched.
    /// </summary>
    public void CopyRangeWithOffset()
    {
        long shift;
        long count;
        int total;
        long start;
        long i;
        
        shift = (long)this.Images().aiiq();
        count = (long)this.Images().aiiq();
        if (count <= 0)
        {
            return;
        }
        total = this.CollectOperands();
        start = total - 1 - count;
        // Values at indices below start are pushed back first, in their original order.
        for (i = 0; i < start; i++)
        {
            this.Images().aiio(this.m_num[i]);
        }
        // A non-negative shift brings the last shift + 1 values of the range to the front. A
        // negative shift moves the first |shift| values of the range to the end.
        if (shift >= 0)
        {
            for (i = total - 1 - shift; i < total; i++)
            {
                this.Images().aiio(this.m_num[i]);
            }
            for (i = start + 1; i < total - 1 - shift; i++)
            {
                this.Images().aiio(this.m_num[i]);
            }
        }
        else
        {
            for (i = start + Math.Abs(shift) + 1; i < total; i++)
            {
                this.Images().aiio(this.m_num[i]);
            }
            for (i = start + 1; i < start + Math.Abs(shift) + 1; i++)
            {
                this.Images().aiio(this.m_num[i]);
            }
        }
    }

    /// <summary>
    /// Duplicates the top value, so the stack grows by one.
    /// </summary>
    public void DuplicateTwice()
    {
        double value = this.Images().aiiq();
        this.Images().aiio(value);
        this.Images().aiio(value);
    }

    /// <summary>
    /// The check requires only one operand, but two are popped: the index (top) and then the value.
    /// An index outside 0 to 31 drops both.
    /// </summary>
    public void SetStrokeColor()
    {
        int index;
        double value;
        
        if (!this.m_tokenizer.HasAny())
        {
            return;
        }
        index = (int)this.Images().aiiq();
        value = this.Images().aiiq();
        if (index < 0 || index >= this.m_patterns.Length)
        {
            return;
        }
        this.m_patterns[index] = value;
    }

    /// <summary>
    /// Pops an index and pushes the stored value, or 0 when the index is outside 0 to 31.
    /// </summary>
    public void GetStrokeColor()
    {
        int index;
        
        if (!this.m_tokenizer.HasAny())
        {
            return;
        }
        index = (int)this.Images().aiiq();
        if (index < 0 || index >= this.m_patterns.Length)
        {
            this.Images().aiio(0.0);
            return;
        }
        this.Images().aiio(this.m_patterns[index]);
    }

    /// <summary>
    /// Pushes 1 only when both popped values are non-zero, and 0 otherwise.
    /// </summary>
    public void SetGrayFill()
    {
        double second;
        double first;
        
        if (!this.m_tokenizer.HasAtLeastTwo())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 17));
            return;
        }
        second = this.Images().aiiq();
        first = this.Images().aiiq();
        if (first == 0.0 || second == 0.0)
        {
            this.Images().aiio(0.0);
            return;
        }
        this.Images().aiio(1.0);
    }

    /// <summary>
    /// Pushes 1 when either popped value is non-zero, and 0 when both are zero.
    /// </summary>
    public void SetFillColor()
    {
        double second;
        double first;
        
        if (!this.m_tokenizer.HasAtLeastTwo())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 9));
            return;
        }
        second = this.Images().aiiq();
        first = this.Images().aiiq();
        if (first != 0.0 || second != 0.0)
        {
            this.Images().aiio(1.0);
            return;
        }
        this.Images().aiio(0.0);
    }

    /// <summary>
    /// Pushes 1 when the popped value is exactly 0, and 0 otherwise.
    /// </summary>
    public void SetCustomColor()
    {
        double value;
        
        if (!this.m_tokenizer.HasAny())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 1));
            return;
        }
        value = this.Images().aiiq();
        if (value == 0.0)
        {
            this.Images().aiio(1.0);
            return;
        }
        this.Images().aiio(0.0);
    }

    /// <summary>
    /// Pushes 1 when the two popped values are exactly equal, and 0 otherwise.
    /// </summary>
    public void SetColorDifference()
    {
        double second;
        double first;
        
        if (!this.m_tokenizer.HasAtLeastTwo())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 1));
            return;
        }
        second = this.Images().aiiq();
        first = this.Images().aiiq();
        if (first != second)
        {
            this.Images().aiio(0.0);
            return;
        }
        this.Images().aiio(1.0);
    }

    /// <summary>
    /// Pops four values, top first: limit2, limit1, choice2, choice1. It pushes choice1 when limit1
    /// &lt;= limit2 and choice2 otherwise. Because the test is written as !(&lt;=), a NaN limit
    /// selects choice2.
    /// </summary>
    public void ClipRectangle()
    {
        double limit2;
        double limit1;
        double choice2;
        double choice1;
        
        if (!this.m_tokenizer.HasAtLeast(4))
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 2));
            return;
        }
        limit2 = this.Images().aiiq();
        limit1 = this.Images().aiiq();
        choice2 = this.Images().aiiq();
        choice1 = this.Images().aiiq();
        if (!(limit1 <= limit2))
        {
            this.Images().aiio(choice2);
            return;
        }
        this.Images().aiio(choice1);
    }

    public void ShowSpecialText()
    {
        int index;
        int offset;
        int length;
        
        if (!this.m_tokenizer.HasAny())
        {
            return;
        }
        // The popped index is shifted by m_engine.aikq().aikj() before the range check, so a
        // negative operand can still select a valid entry.
        index = (int)this.Images().aiiq();
        index += this.m_engine.aikq().aikj();
        if (index < 0 || index >= this.m_engine.aikr().alas())
        {
            return;
        }
        try
        {
            // The first alar call gives the entry's offset and length within the data returned by
            // the second call. Only that slice is appended, and Attach processes it before the
            // buffer is rewound.
            this.m_engine.aikr().alar(index, out offset, out length);
            this.m_buffer.AppendRange(this.m_engine.aikr().alar(), offset, length);
            this.Attach(this.m_buffer);
        }
        finally
        {
            this.m_buffer.Rewind();
        }
    }

    /// <summary>
    /// Same flow as ShowSpecialText, but the bias and the table come through m_exec.aili() instead
    /// of m_engine. Like ShowSpecialText, it does not clear the stack.
    /// </summary>
    public void ShowTextFromResource()
    {
        int index;
        int offset;
        int length;
        
        if (!this.m_tokenizer.HasAny())
        {
            return;
        }
        index = (int)this.Images().aiiq();
        index += this.m_exec.aili().xjr().aerx();
        if (index < 0 || index >= this.m_exec.aili().xjw().alas())
        {
            return;
        }
        try
        {
            this.m_exec.aili().xjw().alar(index, out offset, out length);
            this.m_buffer.AppendRange(this.m_exec.aili().xjw().alar(), offset, length);
            this.Attach(this.m_buffer);
        }
        finally
        {
            this.m_buffer.Rewind();
        }
    }

    /// <summary>
    /// Index 8 maps here, so that operator leaves the stack and path unchanged.
    /// </summary>
    public void NoOp()
    {
    }

    /// <summary>
    /// Empties the stack into m_num with the earliest-pushed operand at index 0, and returns how
    /// many there were. Example [a, b, c]: c goes to m_num[2], then b, then a. Each pop lowers
    /// aiim(), so the target slot walks down.
    /// </summary>
    private int CollectOperands()
    {
        int count;
        
        count = this.Images().aiim();
        while (this.Images().aiim() > 0)
        {
            this.m_num[this.Images().aiim() - 1] = this.Images().aiiq();
        }
        return count;
    }

    /// <summary>
    /// Asks ShapePathBuilder.GetLastPoint for an item and hands it to the Painter only when one is
    /// returned. Path handlers call it before reading operands, so that item is emitted ahead of
    /// their new segments.
    /// </summary>
    public void BuildGraphicsState()
    {
        DrawItem item;
        
        item = ShapePathBuilder.GetLastPoint((IDocumentParts)this);
        if (item != null)
        {
            this.m_operators.piy(item);
        }
    }
}
