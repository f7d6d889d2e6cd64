using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Caption label that lazily takes its font and colour from the owning chart and derives spacing in
/// pixels from the font height.
/// </summary>
internal partial class CaptionLabel : ControlBase
{
    private ChartView chartView;

    private Font font;

    private Color foreColor;

    private ElementStyle textLayout;

    private bool visible;

    private bool italic;

    private bool wrapped;

    private bool underlined;

    internal Rectangle bounds;

    private ElementCollection2 children;

    private int padding;

    private int margin;

    private bool disposed;

    private System.Drawing.Size size = System.Drawing.Size.Empty;

    internal CaptionLabel(ChartView A_0)
    {
        chartView = A_0;
        foreColor = Color.Black;
        textLayout = new ElementStyle(A_0);
        visible = true;
        italic = true;
        wrapped = true;
        underlined = true;
        bounds = Rectangle.Empty;
        children = new ElementCollection2(A_0);
    }
    internal ChartView Owner() => chartView;
    public Font GetFont()
    {
        // The first read clones the chart font and also resets the fore colour to the chart
        // colour, overwriting any colour set earlier.
        if (font == null)
        {
            font = DrawingUtils.CloneFont(chartView.GetChartFont());
            SetForeColor(chartView.GetChartColor());
        }
        return font;
    }
    public void SetFont(Font A_0)
    {
        font = A_0;
    }
    public Color ForeColor() => foreColor;
    public void SetForeColor(Color A_0)
    {
        foreColor = A_0;
    }
    internal ElementStyle TextLayout() => textLayout;
    public BorderWriter Alignment() => textLayout;
    public bool Visible() => visible;
    public void SetVisible(bool A_0)
    {
        visible = A_0;
    }
    public bool IsItalic() => italic;
    public void Locked(bool A_0)
    {
        italic = A_0;
    }
    public bool IsWrapped() => wrapped;
    public void Wrapped(bool A_0)
    {
        wrapped = A_0;
    }
    public bool IsUnderlined() => underlined;
    public void SetUnderlined(bool A_0)
    {
        underlined = A_0;
    }
    internal int PreferredWidth()
    {
        if (GetFont() == null)
        {
            return 0;
        }
        // A quarter of the font height, rounded half up, with a floor of 4; a height of 20 gives 5
        // and a height of 12 gives 4.
        int num = DrawingUtils.RoundHalfUp(FontHeight() * 0.25f);
        return (num >= 4) ? num : 4;
    }
    internal int PreferredHeight()
    {
        if (GetFont() == null)
        {
            return 0;
        }
        // A fifth of the font height with a floor of 4; a height of 30 gives 6.
        int num = DrawingUtils.RoundHalfUp(FontHeight() * 0.2f);
        return (num >= 4) ? num : 4;
    }
    internal int BaselineOffset()
    {
        if (GetFont() == null)
        {
            return 0;
        }
        // Same ratio as PreferredHeight but with no floor, so small fonts can give values below 4.
        return DrawingUtils.RoundHalfUp(FontHeight() * 0.2f);
    }
    internal int LineCount()
    {
        ElementList series = chartView.GetDataSeries();
        int num = 0;
        // The source of the count depends on whether the chart's data series contains a leaf.
        num = ((!series.ContainsLeaf()) ? chartView.GetChartBorder().GetMarkerSize() : chartView.GetChartBorder().GetPadding());
        return num;
    }
    internal int ColumnCount()
    {
        float num2;
        // GetFont() is tested for null before its Size is read.
        if (GetFont() != null && GetFont().Size <= 6f)
        {
            num2 = 0.6f;
        }
        else
        {
            num2 = 0.465f;
        }
        if (GetFont() == null)
        {
            return 0;
        }
        // A font height of 20 at sizes above 6 gives 9.3, which rounds to 9; the result never
        // drops below 3.
        int num = DrawingUtils.RoundHalfUp(FontHeight() * num2);
        return (num >= 3) ? num : 3;
    }
    internal ElementCollection2 Children()
    {
        return children;
    }
    /// <summary>
    /// Rounded up so that the ratios above start from a whole height.
    /// </summary>
    internal float FontHeight() => DrawingUtils.RoundUp(Owner().GetRenderContext().Context()
            .GetFontHeight(GetFont()));
    internal System.Drawing.Size Size() => size;
    internal void SetSize(System.Drawing.Size A_0)
    {
        size = A_0;
    }
    internal int Padding() => padding;
    internal void SetPadding(int A_0)
    {
        padding = A_0;
    }
    internal int Margin() => margin;
    internal void Margin(int A_0)
    {
        margin = A_0;
    }
    /// <summary>
    /// The finalizer passes false, so it never touches the managed font or the children.
    /// </summary>
    ~CaptionLabel()
    {
        Dispose(false);
    }
    public void Dispose()
    {
        Dispose(true);
        // Once disposal is done explicitly, the finalizer is no longer needed.
        GC.SuppressFinalize(this);
    }
    protected virtual void Dispose(bool A_0)
    {
        // Repeated calls do nothing after the first.
        if (disposed)
        {
            return;
        }
        if (A_0)
        {
            // This disposes the font even when it was assigned through SetFont, so a caller who
            // shares the font loses it too.
            if (font != null)
            {
                font.Dispose();
            }
            if (children != null)
            {
                foreach (TextCell cell in children)
                {
                    cell.Dispose();
                }
            }
        }
        disposed = true;
    }
}
