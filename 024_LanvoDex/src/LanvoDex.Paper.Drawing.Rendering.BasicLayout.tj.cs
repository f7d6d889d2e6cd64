/// <summary>
/// Splits a rectangle into equal-width columns separated by a fixed gap, and fills them one at a
/// time. Draw lays text into the current column. When the text does not fit, Draw moves to the next
/// column and tries again, reporting success or failure through SetResult on the graphics object.
/// The column index only moves forward, so a later Draw continues where the last one stopped.
/// AnchorText shifts every column vertically by one shared offset.
/// </summary>
internal class TextBlockLayout : ITextFrame
{
    private System.Drawing.RectangleF bounds;

    private readonly TextLine[] lines;

    private int currentIndex;

    public TextBlockLayout(int columnCount, double gap, System.Drawing.RectangleF area)
    {
        bounds = default(System.Drawing.RectangleF);
        bounds = area;
        // A count of zero becomes one column, which keeps the width division from dividing by
        // zero.
        if (columnCount == 0)
        {
            columnCount = 1;
        }
        // Gaps lie only between columns, so there are columnCount - 1 of them. For example, width
        // 300, gap 10 and 3 columns give (300 - 20) / 3 ≈ 93.33 each, at X, X + 103.33 and X +
        // 206.67.
        double width = (bounds.Width - gap * (columnCount - 1)) / columnCount;
        lines = new TextLine[columnCount];
        for (int i = 0; i < columnCount; i++)
        {
            TextLine line = new TextLine();
            line.Height = (double)bounds.Height;
            line.Width = width;
            line.X = bounds.X + (width + gap) * i;
            line.Y = (double)bounds.Y;
            lines[i] = line;
        }
    }

    public void Draw(Graphics2 graphics, PaintStyle style, double leftPadding, double rightPadding, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment)
    {
        Draw(graphics, style, leftPadding, rightPadding, alignment, false);
    }

    /// <summary>
    /// Draw reports false once no column is left. A column that fails TryLayout is skipped for
    /// good.
    /// </summary>
    public void Draw(Graphics2 graphics, PaintStyle style, double leftPadding, double rightPadding, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment, bool flag)
    {
        if (CurrentLine == null)
        {
            graphics.SetResult(false);
            return;
        }
        if (!CurrentLine.TryLayout(graphics, style))
        {
            currentIndex++;
            // The retry passes on the caller's flag.
            Draw(graphics, style, leftPadding, rightPadding, alignment, flag);
            return;
        }
        CurrentLine.Layout(graphics, style, flag);
        graphics.SetResult(true);
        // Alignment runs between the column's left edge plus leftPadding and its right edge minus
        // rightPadding.
        Align(graphics, CurrentLine, alignment, leftPadding, rightPadding);
    }

    private void Align(Graphics2 graphics, TextLine line, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment, double leftPadding, double rightPadding)
    {
        graphics.AlignText(alignment, line.X + leftPadding, line.X + line.Width - rightPadding);
    }

    /// <summary>
    /// Once every column is used, indent and spacing calls do nothing.
    /// </summary>
    public void SetCurrentIndent(double value)
    {
        if (CurrentLine == null)
        {
            return;
        }
        CurrentLine.SetIndent(value);
    }

    public void SetCurrentSpacing(double value)
    {
        if (CurrentLine == null)
        {
            return;
        }
        CurrentLine.SetSpacing(value);
    }

    public void AnchorText(LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType anchoring)
    {
        // The offset comes from the tallest column's content, so all columns stay level.
        double contentHeight = GetMaxContentHeight();
        double offset = 0.0;
        // Any value not listed keeps offset 0, the same as Top.
        switch (anchoring)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top:
                offset = 0.0;
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Center:
                // With bounds height 200 and tallest content 120, Center gives 40 and Bottom gives
                // 80.
                offset = (bounds.Height - contentHeight) / 2.0;
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Bottom:
                offset = bounds.Height - contentHeight;
                break;
        }
        TextLine[] array = lines;
        for (int i = 0; i < array.Length; i++)
        {
            TextLine line = array[i];
            line.SetTop(bounds.Y + offset);
        }
    }

    private double GetMaxContentHeight()
    {
        double max = 0.0;
        TextLine[] array = lines;
        for (int i = 0; i < array.Length; i++)
        {
            TextLine line = array[i];
            if (max < line.ContentHeight)
            {
                max = line.ContentHeight;
            }
        }
        return max;
    }

    /// <summary>
    /// The constructor always creates at least one column, even for a count of zero.
    /// </summary>
    public double FirstLineWidth
    {
        get
        {
            return lines[0].Width;
        }
    }

    public TextLine[] Lines
    {
        get
        {
            return lines;
        }
    }

    /// <summary>
    /// Null once currentIndex passes the last column; callers test for null to detect that.
    /// </summary>
    private TextLine CurrentLine
    {
        get
        {
            if (currentIndex < lines.Length)
            {
                return lines[currentIndex];
            }
            return null;
        }
    }
}
