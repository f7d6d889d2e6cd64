internal partial class TextLayoutWriter {
    /// <summary>
    /// Shear written into the text matrix by SetTextMatrix when the font's ndk() is true; otherwise
    /// the shear is 0.
    /// </summary>
    private const float ItalicSkew = 0.34906587f;
    private const float DefaultStrokeWidth = 0.5f;
    /// <summary>
    /// The static constructor sets this to an empty array; while it stays empty, ContainsIgnoreCase
    /// returns false for every name.
    /// </summary>
    private static string[] fontNames;
    private DocumentContext context;
    /// <summary>
    /// Set by StartNewLine and cleared at the end of WriteSpan; while true, UpdatePosition writes a
    /// full text matrix instead of a relative move.
    /// </summary>
    private bool newLineStarted;
    /// <summary>
    /// Set by BeginText and cleared by FlushPending, so a flush writes only once per BeginText,
    /// however often WriteSpan calls it.
    /// </summary>
    private bool textObjectOpen;
    /// <summary>
    /// lineOrigin is the point that relative moves are measured from; currentPosition is advanced
    /// by each span's width, so an adjacent span needs no move.
    /// </summary>
    private System.Drawing.PointF lineOrigin;
    private System.Drawing.PointF currentPosition;
    /// <summary>
    /// Written by FlushPending and then reset; StartNewLine and UpdatePosition replace it.
    /// </summary>
    private string pendingOperator;
    private float strokeWidth;
    private TextLayoutWriter() {
    }
    /// <summary>
    /// Lowercases the name and compares it with each entry using exact Equals, so entries must
    /// already be lowercase to match; a null name throws at Replace.
    /// </summary>
    internal bool ContainsIgnoreCase(string name) {
        int key = 14;
        string normalized = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", key), "");
        normalized = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", key), "");
        foreach (string entry in fontNames) {
            if (entry.Equals(normalized.ToLower())) {
                return true;
            }
        }
        return false;
    }
    internal TextLayoutWriter(DocumentContext context, ContentWriter writer) {
        this.context = context;
        xqr = writer;
    }
    internal void WriteSpan(TextElement element) {
        int key = 1;
        // Compared with ==, not as a flag test, so a style such as Bold|Strikeout skips this line.
        // The line runs from (hym, hyl − height/3) to (hym + width, same y): with hym 10, hyl 100,
        // width 60 and height 12, it runs from (10, 96) to (70, 96).
        if (element.hyd().whf() == System.Drawing.FontStyle.Strikeout) {
            context.anwv().aaga(xqr);
            context.anwv().aaga(element.hyd().whl() / 25.4f, xqr);
            xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)NumberFormatter2.aafo(element.hyf().ydk()), (object)LanvoDex.Actions.PdfNamedAction.b("", key));
            xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)NumberFormatter2.aafo(element.hym()), (object)NumberFormatter2.aafo(element.hyl() - element.hyj().Height / 3f));
            xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)NumberFormatter2.aafo(element.hym() + element.hyj().Width), (object)NumberFormatter2.aafo(element.hyl() - element.hyj().Height / 3f));
            xqr.nbj(LanvoDex.Actions.PdfNamedAction.b("", key));
            context.anwv().aafz(xqr);
        }
        // Called before any state is written, so newLineStarted is true and UpdatePosition below
        // sets a full text matrix for this span.
        StartNewLine();
        bool embedFont = true;
        if (context.anwp().ajxu() == LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfCompliance.PdfA1b) {
            embedFont = true;
        }
        FontInfo fontInfo = element.hyd();
        TextStyle2 font = context.anwq().nbx(fontInfo.whk(), fontInfo.whf(), embedFont);
        // Must be assigned before SetRenderMode runs, because SetRenderMode writes this width.
        strokeWidth = element.hyo();
        // Writes the same command as the hxr and hxq branches below with a value of 0, so a span
        // with neither does not keep the previous span's value.
        if (!element.hxr && !element.hxq) {
            xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)0, (object)LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        SetFont(font, fontInfo.whl());
        UpdatePosition(font, element);
        // Simulated styling uses render mode 1 or 2 with a stroke width and stroke colour.
        // Otherwise the span is plain fill in mode 0.
        bool simulateStyle = !element.hyg().ydi() || font.ndl();
        if (simulateStyle) {
            FlushPending();
            if (element.hyf().ydi()) {
                SetRenderMode(1);
            } else {
                SetRenderMode(2);
                context.anwv().aaga(element.hyf().ydk(), false, xqr);
            }
            if (!font.ndl()) {
                xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)NumberFormatter2.aafo(DefaultStrokeWidth));
                context.anwv().aaga(element.hyg().ydk(), true, xqr);
            } else {
                // Outline width scales with font size: size 15 gives 0.5.
                float outlineWidth = element.hyd().whl() / 30f;
                xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)NumberFormatter2.aafo(outlineWidth));
                System.Drawing.Color strokeColor = element.hyf().ydi() ? element.hyg().ydk() : element.hyf().ydk();
                context.anwv().aaga(strokeColor, true, xqr);
            }
        } else {
            // Flushes only on a new line, a changed fill colour or a non-zero aahb(); otherwise
            // the open state carries over from the previous span.
            if (newLineStarted || context.anwv().aaga().aagx() != element.hyf().ydk() || context.anwv().aaga().aahb() != 0) {
                FlushPending();
            }
            SetRenderMode(0);
            context.anwv().aaga(element.hyf().ydk(), false, xqr);
        }
        if (element.hxr) {
            // The rise is 10% of font size (size 20 gives 2); the hxq branch below uses 60% (size
            // 20 gives 12).
            float lowRise = element.hyd().whl() * 0.1f;
            xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)NumberFormatter2.aafo(lowRise), (object)LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        if (element.hxq) {
            float highRise = element.hyd().whl() * 0.6f;
            xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)NumberFormatter2.aafo(highRise), (object)LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        WriteText(element, font, embedFont);
        // Advancing by the span width lets a span that starts exactly here hit the early return in
        // UpdatePosition and write no move.
        currentPosition.X += element.hyj().Width;
        newLineStarted = false;
        EndTextBlock();
    }
    internal void StartNewLine() {
        int key = 10;
        xqr.nbj(LanvoDex.Actions.PdfNamedAction.b("", key));
        newLineStarted = true;
        pendingOperator = LanvoDex.Actions.PdfNamedAction.b("", key);
    }
    internal void EndTextBlock() {
        int key = 14;
        FlushPending();
        xqr.nbj(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    /// <summary>
    /// Chooses the cheapest positioning. A new line, or an ndk() font on either side, needs a full
    /// matrix. An unchanged position needs nothing. Otherwise the offset from lineOrigin is used.
    /// With lineOrigin (10,100) and the element at (40,112), the offsets are 30 and 12, and the
    /// move is written as 30, −12. Y is negated because SetTextMatrix flips the vertical axis.
    /// </summary>
    private void UpdatePosition(TextStyle2 font, TextElement element) {
        int key = 17;
        if (newLineStarted || font.ndk() || context.anwv().aaga().aaha().ndk()) {
            FlushPending();
            SetTextMatrix(font, element);
            return;
        }
        if (element.hye() == currentPosition) {
            return;
        }
        FlushPending();
        float offsetX = element.hye().X - lineOrigin.X;
        float offsetY = element.hye().Y - lineOrigin.Y;
        // A new vertical offset is stored in the state (aagz or aafz), so later lines at the same
        // spacing take the cheaper branches below.
        if (offsetY != context.anwv().aaga().aagy()) {
            if (element.hye().X != lineOrigin.X) {
                xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("M", key), (object)NumberFormatter2.aafo(offsetX), (object)NumberFormatter2.aafo(-offsetY));
                context.anwv().aaga().aagz(offsetY);
            } else {
                context.anwv().aafz(offsetY, xqr);
                pendingOperator = LanvoDex.Actions.PdfNamedAction.b("", key);
            }
        } else if (element.hye().X != lineOrigin.X) {
            xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)NumberFormatter2.aafo(offsetX), (object)NumberFormatter2.aafo(-offsetY));
        } else {
            pendingOperator = LanvoDex.Actions.PdfNamedAction.b("", key);
        }
        // Both points are reset so the next span measures from here.
        lineOrigin = element.hye();
        currentPosition = element.hye();
    }
    /// <summary>
    /// Flushes first so the previous pending state is closed before the mode and width change.
    /// </summary>
    private void SetRenderMode(int mode) {
        FlushPending();
        context.anwv().aafz(mode, xqr);
        context.anwv().aagb(strokeWidth, xqr);
    }
    private void SetFont(TextStyle2 font, float size) {
        FlushPending();
        context.anwv().aaga(font, size, xqr);
    }
    /// <summary>
    /// Writes [1 0 shear −1 x y]; the −1 flips y so element coordinates grow downward. An element
    /// at (50,200) with a non-ndk font gives 1 0 0 −1 50 200.
    /// </summary>
    private void SetTextMatrix(TextStyle2 font, TextElement element) {
        int key = 16;
        float scaleX = 1f;
        float shearY = 0f;
        float shearX = font.ndk() ? ItalicSkew : 0f;
        float scaleY = -1f;
        float offsetX = element.hye().X;
        float offsetY = element.hye().Y;
        xqr.nbh(scaleX, shearY, shearX, scaleY, offsetX, offsetY, LanvoDex.Actions.PdfNamedAction.b("cm", key));
        lineOrigin = element.hye();
        currentPosition = element.hye();
    }
    /// <summary>
    /// Opens the text object if needed, then writes bytes from anvy when embedFont is set, or hands
    /// the text to the run otherwise.
    /// </summary>
    private void WriteText(TextElement element, TextStyle2 font, bool embedFont) {
        BeginText();
        if (embedFont) {
            WriteEncodedText(element, (ImageElement)(object)font);
            return;
        }
        WriteTextRun(element, (TextRun)(object)font);
    }
    private void BeginText() {
        int key = 9;
        if (textObjectOpen) {
            return;
        }
        xqr.nbi(LanvoDex.Actions.PdfNamedAction.b("", key));
        textObjectOpen = true;
    }
    /// <summary>
    /// Does nothing while no text object is open. Otherwise it writes pendingOperator, resets it
    /// and marks the object closed.
    /// </summary>
    private void FlushPending() {
        int key = 8;
        if (!textObjectOpen) {
            return;
        }
        xqr.nbk(LanvoDex.Actions.PdfNamedAction.b("", key), (object)pendingOperator);
        pendingOperator = LanvoDex.Actions.PdfNamedAction.b("", key);
        textObjectOpen = false;
    }
    private void WriteTextRun(TextElement element, TextRun run) {
        // anwj receives the text before it is written, so the run sees every string written
        // through this path.
        run.anwj(element.__n2ac878b0e2180616993b4b6a());
        xqr.nbk(element.__n2ac878b0e2180616993b4b6a());
    }
    private void WriteEncodedText(TextElement element, ImageElement encoder) {
        byte[] encoded = encoder.anvy(element.__n2ac878b0e2180616993b4b6a());
        xqr.nbh(encoded);
    }
    /// <summary>
    /// Starts the list empty rather than null, so the loop in ContainsIgnoreCase never throws on
    /// it.
    /// </summary>
    static TextLayoutWriter() {
        fontNames = new string[0];
    }
}
