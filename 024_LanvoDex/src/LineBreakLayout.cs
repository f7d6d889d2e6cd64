/// <summary>
/// Adjusts the base LineBreaker in four ways. BreakLine spans end a line, and spans wider than the
/// line are split before being measured. Trailing-space trimming is skipped once a line overflows,
/// and the width test allows 0.02 of slack.
/// </summary>
internal class LineBreakLayout : LineBreaker
{
    public LineBreakLayout(IFontSource fontSource) : base(fontSource)
    {
    }

    protected override void TrimTrailingSpaces()
    {
        if (this.currentWidth > this.maxWidth)
        {
            return;
        }
        base.TrimTrailingSpaces();
    }

    protected override bool ProcessSpan()
    {
        LayoutBase span = (LayoutBase)this.spans[this.spanIndex];
        if (span.GetSpanType() == LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.BreakLine)
        {
            this.currentWidth = this.currentWidth + span.GetWidth();
            this.spanIndex = this.spanIndex + 1;
            // True is returned only for BreakLine spans, and the break's width is still counted.
            return true;
        }
        if (span.GetWidth() > this.maxWidth)
        {
            this.SplitSpan(this.maxWidth);
        }
        // This entry is read again after SplitSpan instead of reusing span, so the entry now at
        // spanIndex is the one measured.
        LayoutBase next = (LayoutBase)this.spans[this.spanIndex];
        this.currentWidth = this.currentWidth + next.GetWidth();
        this.spanIndex = this.spanIndex + 1;
        return false;
    }

    private static PaintContext[] SplitToFit(PaintContext token, double maxWidth)
    {
        // A space token is returned whole, with a null second part.
        if (token.GetTokenType() == LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.Space)
        {
            PaintContext[] single = new PaintContext[2];
            single[0] = token;
            return single;
        }

        System.Text.StringBuilder head = new System.Text.StringBuilder();
        System.Text.StringBuilder tail = new System.Text.StringBuilder();
        bool overflow = false;
        foreach (int code in new CharEnumerable(token.ToString()))
        {
            if (overflow)
            {
                tail.Append(CharFormatter.FromCodePoint(code));
                continue;
            }
            PaintContext candidate = CreateToken(token, head.ToString() + CharFormatter.FromCodePoint(code));
            double width = candidate.GetWidth();
            // Characters are added while the head plus the next code point still fits within
            // maxWidth.
            if (width <= maxWidth)
            {
                head.Append(CharFormatter.FromCodePoint(code));
                continue;
            }
            // The first character that does not fit goes to the tail, unless the head is empty;
            // then it is forced into the head so each split makes progress.
            if (head.Length != 0)
            {
                tail.Append(CharFormatter.FromCodePoint(code));
            }
            else
            {
                head.Append(CharFormatter.FromCodePoint(code));
            }
            overflow = true;
        }

        PaintContext[] parts = new PaintContext[2];
        parts[0] = CreateToken(token, head.ToString());
        PaintContext rest = null;
        // When every character fit, the second part stays null.
        if (tail.Length != 0)
        {
            rest = CreateToken(token, tail.ToString());
        }
        parts[1] = rest;
        return parts;
    }

    private static PaintContext CreateToken(PaintContext token, string text)
    {
        return new TextTokenLayout(token.GetFont(), text, token.GetTokenType());
    }

    protected override bool ExceedsWidth(double width)
    {
        // The 0.02 margin absorbs rounding: with maxWidth 100, a currentWidth of 99.5 and a width
        // of 0.51 give 100.01, which still fits.
        return this.currentWidth + width > this.maxWidth + 0.02;
    }
}
