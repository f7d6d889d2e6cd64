/*
 * Positions and sizes one chart area, such as a plot area, legend, title or data label, inside a
 * page preview. Placement is stored in abstract units and converted to preview pixels as reference
 * size times value divided by the unit count, then converted back with rounding. UpdateBounds
 * rebuilds Bounds from OriginalBounds on every call, applying manual offsets and clamping to the
 * preview. ApplyBounds paints the result through the brush factory and line format. The font and
 * brush factory are owned and released by Dispose.
 */
using System;
using System.Drawing;

internal partial class CellViewport : ITextLayout
{
    private PagePreview preview;
    private BrushFactory brushFactory;
    private LineFormat lineFormat;
    private Font font;
    /// <summary>
    /// While true, Color() ignores the stored colour field and asks the style host instead; the
    /// first Color(value) call clears it for good.
    /// </summary>
    private bool useDefaultColor;
    private Color color;
    /// <summary>
    /// Raw placement in units; the Width, Height and Left getters and GetLineCount may clamp these,
    /// but GetBounds returns them unclamped.
    /// </summary>
    private int width;
    private int height;
    private int left;
    private int top;
    private object source;
    private AreaKind kind;
    /// <summary>
    /// Reference sizes and the unit count are consulted only for kinds outside the fixed lists in
    /// GetReferenceWidth, GetReferenceHeight and GetUnits; a units value of zero makes the pixel
    /// conversions throw on integer division.
    /// </summary>
    private int referenceWidth;
    private int referenceHeight;
    private int units;
    /// <summary>
    /// Pixel rectangle rebuilt from OriginalBounds by UpdateBounds, so edits made to it, such as
    /// the trim in ApplyBounds, do not carry over to the next update.
    /// </summary>
    internal Rectangle Bounds = Rectangle.Empty;
    internal Rectangle OriginalBounds = Rectangle.Empty;
    /// <summary>
    /// Auto flags stay true until a setter or SetBounds stores a manual value; UpdateBounds applies
    /// a manual position or size only while its flag is false.
    /// </summary>
    private bool leftAuto = true;
    private bool topAuto = true;
    private bool sizeAuto = true;
    private bool visible = true;
    private bool childContainer = true;
    /// <summary>
    /// Only read for a centre-aligned data label with relative placement: false subtracts the pixel
    /// left offset instead of adding it.
    /// </summary>
    private bool forwardOffset = true;
    private bool disposed = false;
    /// <summary>
    /// Starts at zero size with empty rectangles and a default colour; the colour fetched here is
    /// stored but not returned while useDefaultColor stays true.
    /// </summary>
    internal CellViewport(PagePreview preview, object source, AreaKind kind, BrushStyle brushStyle)
    {
        this.preview = preview;
        this.left = 0;
        this.top = 0;
        this.width = 0;
        this.height = 0;
        this.brushFactory = new BrushFactory(preview, source, kind);
        this.lineFormat = new LineFormat(preview, brushStyle);
        this.useDefaultColor = true;
        this.color = preview.StyleSetHost().qcd().akix("Control");
        this.Bounds = Rectangle.Empty;
        this.OriginalBounds = Rectangle.Empty;
        this.source = source;
        this.kind = kind;
    }

    internal PagePreview Preview()
    {
            return this.preview;
        }

    internal object Source
    {
        get
        {
            return this.source;
        }
    }

    internal BrushFactory Fill()
    {
            return this.brushFactory;
        }

    /// <summary>
    /// Exposes the same brush factory as Fill(), typed as BrushHost for the interface.
    /// </summary>
    public BrushHost Parent
    {
        get
        {
            return this.brushFactory;
        }
    }

    internal LineFormat Line
    {
        get
        {
            return this.lineFormat;
        }
    }

    /// <summary>
    /// Exposes the same line format as Line, typed as BorderWriter.
    /// </summary>
    public BorderWriter ChildScrolls
    {
        get
        {
            return this.lineFormat;
        }
    }

    /// <summary>
    /// Creates the font lazily on first read: chart areas get 10 pt Arial, other kinds derive from
    /// the preview font, and for those kinds the preview colour is applied too. If a font was
    /// assigned first, that colour step never runs.
    /// </summary>
    public Font Font()
    {
            if (this.font == null)
            {
                if (this.kind == AreaKind.ChartArea)
                {
                    this.font = RenderHelpers.CreateFontSafe("Arial", 10f, FontStyle.Regular);
                }
                else
                {
                    Font baseFont = this.Preview().FontValue();
                    switch (this.kind)
                    {
                    case AreaKind.ChartTitle:
                        // Titles are 1.2 times the base size and bold, so a 10 pt base gives 12 pt
                        // bold.
                        this.font = RenderHelpers.CreateFontSafe(baseFont.Name, baseFont.Size * 1.2f, baseFont.Style | FontStyle.Bold);
                        break;
                    case AreaKind.AxisTitle:
                        this.font = RenderHelpers.CreateFontSafe(baseFont.Name, baseFont.Size, baseFont.Style | FontStyle.Bold);
                        break;
                    default:
                        this.font = RenderHelpers.CreateFontSafe(baseFont.Name, baseFont.Size, baseFont.Style);
                        break;
                    }

                    this.Color(this.Preview().ColorValue());
                }
            }

            return this.font;
        }

    public void Font(Font value)
    {
            this.font = value;
        }

    internal void SetFont(Font value)
    {
        this.font = value;
    }

    /// <summary>
    /// Returns the explicitly set colour if there is one; otherwise both paths fetch the style
    /// host's "Window" value on every call.
    /// </summary>
    public Color Color()
    {
            if (!this.useDefaultColor)
            {
                return this.color;
            }

            if (this.Preview().ActivePage() > 40)
            {
                return this.Preview().StyleSetHost().qcd().akix("Window");
            }

            return this.Preview().StyleSetHost().qcd().akix("Window");
        }

    public void Color(Color value)
    {
            this.useDefaultColor = false;
            this.color = value;
        }

    /// <summary>
    /// Plot areas and legends with automatic size are clipped so Left plus Width stays within 4000
    /// units: with Left 3000 and width 1500 this returns 1000.
    /// </summary>
    public virtual int Width
    {
        get
        {
            if ((this.kind == AreaKind.PlotArea || this.kind == AreaKind.Legend) && !this.IsEnabled() && this.width + this.Left > 4000)
            {
                return 4000 - this.Left;
            }

            return this.width;
        }

        set
        {
            this.width = value;
            this.sizeAuto = false;
        }
    }

    public virtual int Height
    {
        get
        {
            // Same 4000-unit limit vertically, measured from the top value that GetLineCount
            // returns.
            if ((this.kind == AreaKind.PlotArea || this.kind == AreaKind.Legend) && !this.IsEnabled() && this.height + this.GetLineCount() > 4000)
            {
                return 4000 - this.GetLineCount();
            }

            return this.height;
        }

        set
        {
            this.height = value;
            this.sizeAuto = false;
        }
    }

    public virtual int Left
    {
        get
        {
            // Plot areas and legends never report a negative position; other kinds return the
            // stored value even when negative.
            if ((this.kind == AreaKind.PlotArea || this.kind == AreaKind.Legend) && this.left < 0)
            {
                return 0;
            }

            return this.left;
        }

        set
        {
            this.left = value;
            this.leftAuto = false;
        }
    }

    public virtual int GetLineCount()
    {
        if ((this.kind == AreaKind.PlotArea || this.kind == AreaKind.Legend) && this.top < 0)
        {
            return 0;
        }

        return this.top;
    }

    public virtual void SetLineCount(int value)
    {
        this.top = value;
        this.topAuto = false;
    }

    /// <summary>
    /// Returns the stored fields directly, bypassing the clamping in the Width, Height and Left
    /// getters.
    /// </summary>
    public virtual Rectangle GetBounds()
    {
        return new Rectangle(this.left, this.top, this.width, this.height);
    }

    /// <summary>
    /// Assigning a whole rectangle marks position and size as manual at once.
    /// </summary>
    public virtual void SetBounds(Rectangle value)
    {
        this.left = value.X;
        this.top = value.Y;
        this.width = value.Width;
        this.height = value.Height;
        this.leftAuto = false;
        this.topAuto = false;
        this.sizeAuto = false;
    }

    /// <summary>
    /// Reports and sets the leftAuto flag.
    /// </summary>
    public bool IsWrapped()
    {
            return this.leftAuto;
        }

    public void IsWrapped(bool value)
    {
            this.leftAuto = value;
        }

    /// <summary>
    /// Reports and sets the topAuto flag.
    /// </summary>
    public bool IsVisible()
    {
            return this.topAuto;
        }

    public void IsVisible(bool value)
    {
            this.topAuto = value;
        }

    /// <summary>
    /// Reports and sets the sizeAuto flag, which the Width and Height getters check before
    /// clamping.
    /// </summary>
    public bool IsEnabled()
    {
            return this.sizeAuto;
        }

    public void IsEnabled(bool value)
    {
            this.sizeAuto = value;
        }

    internal Size GetPixelSize()
    {
        // Multiplication happens before the integer division, which truncates: width 1000 units,
        // reference 800 px and 4000 units give 1000*800/4000 = 200 px.
        int pixelWidth = this.Width * this.GetReferenceWidth() / this.GetUnits();
        int pixelHeight = this.Height * this.GetReferenceHeight() / this.GetUnits();
        return new Size(pixelWidth, pixelHeight);
    }

    internal int GetPixelWidth()
    {
        return this.Width * this.GetReferenceWidth() / this.GetUnits();
    }

    internal int GetPixelHeight()
    {
        return this.Height * this.GetReferenceHeight() / this.GetUnits();
    }

    internal int GetPixelLeft()
    {
        return this.Left * this.GetReferenceWidth() / this.GetUnits();
    }

    internal int GetPixelTop()
    {
        return this.GetLineCount() * this.GetReferenceHeight() / this.GetUnits();
    }

    public bool Visible
    {
        get
        {
            return this.visible;
        }

        set
        {
            this.visible = value;
        }
    }

    /// <summary>
    /// Recomputes Bounds in pixels, called by Refresh, IsBoundsEmpty and GetScaledBounds before
    /// they read it.
    /// </summary>
    internal void UpdateBounds()
    {
        int newLeft;
        int newTop;
        PatternKind2 token;
        bool relative;
        // Reset from OriginalBounds first so offsets are applied once per update rather than
        // accumulating.
        this.Bounds.X = this.OriginalBounds.X;
        this.Bounds.Y = this.OriginalBounds.Y;
        this.Bounds.Width = this.OriginalBounds.Width;
        this.Bounds.Height = this.OriginalBounds.Height;
        token = PatternKind2.TopLeft;
        // Only data labels take an alignment token, from their series or from the parent host's
        // axis; every other kind keeps TopLeft.
        if (this.kind == AreaKind.DataLabel)
        {
            if (this.source is ChartSeries2)
            {
                token = ((ChartSeries2)this.source).LastToken();
            }
            else
            {
                token = ((LayoutNode)this.source).GetParentHost().Axis.LastToken();
            }
        }

        // Hidden labels and titles treat the manual position as an offset from the original pixel
        // position rather than an absolute one.
        relative = !this.visible && (this.kind == AreaKind.DataLabel || this.kind == AreaKind.TrendlineLabel || this.kind == AreaKind.ChartTitle || this.kind == AreaKind.AxisTitle);
        if (!this.leftAuto)
        {
            if (relative)
            {
                newLeft = this.Bounds.X;
                // Example: original X 300 and pixel offset 50 give 350, or 250 for a centred label
                // with forwardOffset false.
                if (token == PatternKind2.Center && this.kind == AreaKind.DataLabel && !this.forwardOffset)
                {
                    newLeft -= this.GetPixelLeft();
                }
                else
                {
                    newLeft += this.GetPixelLeft();
                }

                this.Bounds.X = newLeft >= 0 ? newLeft : 0;
                // Pulls the box back so its right edge meets the preview edge; if the box is wider
                // than the preview, X ends up negative.
                if (this.Bounds.Right > this.preview.Width())
                {
                    this.Bounds.X = this.preview.Width() - this.Bounds.Width;
                }

                // The relative branch marks the size automatic again as a side effect.
                this.sizeAuto = true;
            }
            else if (this.kind != AreaKind.PlotArea)
            {
                // Absolute placement for every kind except the plot area, whose X stays at the
                // original value.
                newLeft = this.GetPixelLeft();
                this.Bounds.X = newLeft >= 0 ? newLeft : 0;
                if (this.Bounds.Right > this.preview.Width())
                {
                    this.Bounds.X = this.preview.Width() - this.Bounds.Width;
                }
            }
        }

        if (!this.topAuto)
        {
            if (relative)
            {
                newTop = this.Bounds.Y;
                newTop += this.GetPixelTop();
                this.Bounds.Y = newTop >= 0 ? newTop : 0;
                if (this.Bounds.Bottom > this.preview.Height())
                {
                    this.Bounds.Y = this.preview.Height() - this.Bounds.Height;
                }
            }
            else if (this.kind != AreaKind.PlotArea)
            {
                newTop = this.GetPixelTop();
                this.Bounds.Y = newTop >= 0 ? newTop : 0;
                if (this.Bounds.Bottom > this.preview.Height())
                {
                    this.Bounds.Y = this.preview.Height() - this.Bounds.Height;
                }
            }
        }

        // Only legends with a manual size have their pixel size replaced; other kinds keep the
        // original width and height.
        if (!this.sizeAuto && this.kind == AreaKind.Legend)
        {
            Size size = this.GetPixelSize();
            this.Bounds.Width = size.Width;
            this.Bounds.Height = size.Height;
        }
    }

    internal void SetReferenceWidth(int value)
    {
        this.referenceWidth = value;
    }

    internal void SetReferenceHeight(int value)
    {
        this.referenceHeight = value;
    }

    internal void SetUnits(int value)
    {
        this.units = value;
    }

    /// <summary>
    /// These kinds measure against the preview's centered bounds, so SetReferenceWidth has no
    /// effect on them.
    /// </summary>
    private int GetReferenceWidth()
    {
        switch (this.kind)
        {
        case AreaKind.PlotArea:
        case AreaKind.ChartTitle:
        case AreaKind.AxisTitle:
        case AreaKind.Legend:
        case AreaKind.DataLabel:
        case AreaKind.DataTable:
            return this.preview.CenteredBounds().Width;
        }

        return this.referenceWidth;
    }

    private int GetReferenceHeight()
    {
        switch (this.kind)
        {
        case AreaKind.PlotArea:
        case AreaKind.ChartTitle:
        case AreaKind.AxisTitle:
        case AreaKind.Legend:
        case AreaKind.DataLabel:
        case AreaKind.DataTable:
            return this.preview.CenteredBounds().Height;
        }

        return this.referenceHeight;
    }

    /// <summary>
    /// Fixed at 4000 for the listed kinds, TrendlineLabel included even though its reference sizes
    /// come from the fields.
    /// </summary>
    private int GetUnits()
    {
        switch (this.kind)
        {
        case AreaKind.PlotArea:
        case AreaKind.ChartTitle:
        case AreaKind.AxisTitle:
        case AreaKind.Legend:
        case AreaKind.DataLabel:
        case AreaKind.DataTable:
        case AreaKind.TrendlineLabel:
            return 4000;
        }

        return this.units;
    }

    /// <summary>
    /// Bounds are rebuilt before the fill defaults and line theme colour are refreshed.
    /// </summary>
    internal void Refresh()
    {
        this.UpdateBounds();
        this.brushFactory.ApplyStyleDefaults();
        this.lineFormat.UpdateThemeColor();
    }

    /// <summary>
    /// Converts the current pixel bounds back to units with rounding, the inverse of the pixel
    /// getters.
    /// </summary>
    internal Rectangle GetScaledBounds()
    {
        // Non-container areas, except the plot area, skip the update and return the stored unit
        // fields.
        if (!this.ChildContainer && this.kind != AreaKind.PlotArea)
        {
            return this.GetBounds();
        }

        Rectangle rect;
        PatternKind2 token;
        this.UpdateBounds();
        rect = new Rectangle(this.Bounds.X, this.Bounds.Y, this.Bounds.Width, this.Bounds.Height);
        token = PatternKind2.TopLeft;
        if (this.kind == AreaKind.DataLabel)
        {
            if (this.source is ChartSeries2)
            {
                token = ((ChartSeries2)this.source).LastToken();
            }
            else
            {
                token = ((LayoutNode)this.source).GetParentHost().Axis.LastToken();
            }
        }

        if (this.kind == AreaKind.DataLabel && token == PatternKind2.Center)
        {
            rect.X = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.Y / (double)this.GetReferenceHeight());
            rect.Y = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.X / (double)this.GetReferenceWidth());
        }
        else
        {
            // Example: X 200 px with reference 800 and 4000 units gives round(4000*200/800) =
            // 1000.
            rect.X = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.X / (double)this.GetReferenceWidth());
            rect.Y = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.Y / (double)this.GetReferenceHeight());
        }

        rect.Width = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.Width / (double)this.GetReferenceWidth());
        rect.Height = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.Height / (double)this.GetReferenceHeight());
        return rect;
    }

    /// <summary>
    /// Scales OriginalBounds the same way without running UpdateBounds, so manual offsets are not
    /// included.
    /// </summary>
    internal Rectangle GetScaledOriginalBounds()
    {
        Rectangle rect = new Rectangle(this.OriginalBounds.X, this.OriginalBounds.Y, this.OriginalBounds.Width, this.OriginalBounds.Height);
        rect.X = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.X / (double)this.GetReferenceWidth());
        rect.Y = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.Y / (double)this.GetReferenceHeight());
        rect.Width = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.Width / (double)this.GetReferenceWidth());
        rect.Height = RenderHelpers.RoundToInt((double)this.GetUnits() * (double)rect.Height / (double)this.GetReferenceHeight());
        return rect;
    }

    public bool ChildContainer
    {
        get
        {
            return this.childContainer;
        }

        set
        {
            this.childContainer = value;
        }
    }

    /// <summary>
    /// Rounds the measured height up to a whole pixel; reading Font() may create the font and set
    /// the colour first.
    /// </summary>
    internal float GetFontHeight()
    {
        return RenderHelpers.CeilingToInt(this.Preview().Canvas.Context().GetFontHeight(this.Font()));
    }

    /// <summary>
    /// Refreshes Bounds first, then reports empty when either width or height is zero or negative.
    /// </summary>
    internal bool IsBoundsEmpty()
    {
        this.UpdateBounds();
        if (this.Bounds.Width <= 0)
        {
            return true;
        }

        if (this.Bounds.Height > 0)
        {
            return false;
        }

        return true;
    }

    internal AreaKind Kind
    {
        get
        {
            return this.kind;
        }
    }

    internal bool ForwardOffset
    {
        get
        {
            return this.forwardOffset;
        }

        set
        {
            this.forwardOffset = value;
        }
    }

    /// <summary>
    /// Skips drawing entirely for empty bounds; the check also refreshes Bounds.
    /// </summary>
    internal void ApplyBounds()
    {
        if (this.IsBoundsEmpty())
        {
            return;
        }

        // Trims the width so the right edge stops 2 px short of the preview: preview 500, X 100
        // and width 450 give width 398, ending at 498.
        if (this.Bounds.X + this.Bounds.Width >= this.preview.Width() - 2)
        {
            this.Bounds.Width -= this.Bounds.X + this.Bounds.Width - this.preview.Width() + 2;
        }

        // Fill comes before the outline, so the outline stays on top.
        this.Fill().FillArea(this.Bounds);
        this.Line.DrawRectangle(this.Bounds);
    }

    /// <summary>
    /// Finalization passes false, so the font and brush factory are released only by an explicit
    /// Dispose.
    /// </summary>
    ~CellViewport()
    {
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag turns repeat calls into no-ops.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }

        if (disposing)
        {
            if (this.font != null)
            {
                this.font.Dispose();
            }

            if (this.brushFactory != null)
            {
                this.brushFactory.Dispose();
            }
        }

        this.disposed = true;
    }
}
