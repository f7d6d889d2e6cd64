/*
 * Holds the text styling and layout state of a chart element tied to one ChartData owner: a lazily
 * copied font, a colour, flags, and a renderer exposed as its host view. The measure methods scale
 * the font height, measured through the owner, into margins with fixed floors. GetPadding picks a
 * printer value by a flag on the owner's pictures. Dispose releases the font and each item held.
 */
using System;
using System.Drawing;

internal partial class TextPainter : IScroller
{
    private ChartData owner;

    private Font font = null;

    private Color foreColor;

    private DataSeries renderer;

    private bool visible;

    private bool enabled;

    private bool locked;

    private bool transparent;

    internal Rectangle Bounds = Rectangle.Empty;

    private ColumnSet items;

    private int spacing;

    private int padding;

    private bool disposed;

    private Size size = System.Drawing.Size.Empty;

    /// <summary>
    /// Locked and Transparent start true, unlike the other flags' defaults. The font is left null
    /// so the Font getter fills it on first use.
    /// </summary>
    internal TextPainter(ChartData owner)
    {
        this.owner = owner;
        this.foreColor = Color.Black;
        this.renderer = new DataSeries(owner);
        this.visible = true;
        this.enabled = true;
        this.locked = true;
        this.transparent = true;
        this.Bounds = Rectangle.Empty;
        this.items = new ColumnSet(owner);
    }

    internal ChartData Owner()
    {
        return owner;
    }

    public Font Font
    {
        get
        {
            // The first read copies the owner's font and also overwrites ForeColor with the
            // owner's font colour, so a colour set before that read is lost.
            if (font == null)
            {
                font = ChartRenderHelper.CloneFont(owner.GetFont());
                ForeColor = owner.GetFontColor();
            }
            return font;
        }
        set
        {
            font = value;
        }
    }

    public Color ForeColor
    {
        get
        {
            return this.foreColor;
        }
        set
        {
            this.foreColor = value;
        }
    }

    internal DataSeries Renderer()
    {
        return this.renderer;
    }

    public CanvasView Host
    {
        get
        {
            return this.renderer;
        }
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

    public bool Enabled
    {
        get
        {
            return this.enabled;
        }
        set
        {
            this.enabled = value;
        }
    }

    public bool Locked
    {
        get
        {
            return this.locked;
        }
        set
        {
            this.locked = value;
        }
    }

    public bool Transparent
    {
        get
        {
            return this.transparent;
        }
        set
        {
            this.transparent = value;
        }
    }

    internal int MeasureHeight()
    {
        int num = 0;

        if (Font == null)
            return 0;

        // Takes a quarter of the font height with a floor of 4. A height of 12 gives 3, which is
        // raised to 4, while a height of 20 gives 5.
        num = ChartRenderHelper.RoundToNearestInt(this.GetFontHeight() * 0.25f);
        if (num < 4)
            return 4;
        return num;
    }

    internal int MeasureBaseline()
    {
        int num = 0;
        if (Font == null)
            return 0;

        num = ChartRenderHelper.RoundToNearestInt(this.GetFontHeight() * 0.2f);
        if (num < 4)
            return 4;
        return num;
    }

    internal int MeasureDescent()
    {
        int num = 0;
        if (Font == null)
            return 0;

        num = ChartRenderHelper.RoundToNearestInt(this.GetFontHeight() * 0.2f);
        // Uses the same 20 percent as MeasureBaseline but with no floor, so small fonts can give
        // less than 4.
        return num;
    }

    internal int GetPadding()
    {
        SeriesCollection xlsxSheets = this.Owner().GetPictures();
        // When apaw is false this returns asft, otherwise asfu. This is separate from Padding(),
        // which returns the stored field.
        switch (xlsxSheets.apaw())
        {
            case false:
                return this.Owner().GetPrinter().asft();
            default:
                return this.Owner().GetPrinter().asfu();
        }
    }

    internal int GetFontScale()
    {
        int num = 0;
        float num2 = 0;

        // Fonts of 6 points or less use a larger share of the height. A height of 20 at 0.465
        // gives 9.3 before rounding, and the floor is 3.
        if (this.Font.Size <= 6f)
            num2 = 0.6f;
        else
            num2 = 0.465f;

        if (Font == null)
            return 0;

        num = ChartRenderHelper.RoundToNearestInt(this.GetFontHeight() * num2);
        if (num < 3)
            return 3;
        return num;
    }

    internal ColumnSet Items()
    {
        return this.items;
    }

    internal float GetFontHeight()
    {

        return this.Owner().__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.Font);
    }

    internal Size Size()
    {
        return size;
    }

    internal void Size(Size value)
    {
        size = value;
    }

    internal int Spacing()
    {
        return spacing;
    }

    internal void Spacing(int value)
    {
        spacing = value;
    }

    internal int Padding()
    {
        
            return padding;
    }

    internal void Padding(int value)
    {
        padding = value;
    }

    ~TextPainter()
    {
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// 资源释放方法
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls do nothing. The finalizer passes false, so the
        // font and items are released only on an explicit Dispose, and a font given through the
        // setter is disposed too.
        if (this.disposed)
            return;

        if (disposing)
        {
            if (this.font != null)
                this.font.Dispose();

            if (this.items != null)
            {
                foreach (ChartItem pairRow in this.items)
                    pairRow.Dispose();
            }
        }

        this.disposed = true;
    }
}
