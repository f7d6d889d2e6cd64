/*
 * Describes how a chart tile is filled: a mode plus two colors, with a hatch painter that builds
 * the actual brushes. In mode None both colors read as Color.Empty, and gradient, texture and
 * picture modes count as fills. Non-fill styles are compared by mode and colors, while fill styles
 * are compared by rendering both brushes to bitmaps. Dispose releases the painter once, and the
 * finalizer runs the same path without touching it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class TileStyle : BrushHost
{
    private ChartView owner;
    private Color primaryColor;
    private HatchBrushPainter renderer;
    private Color secondaryColor;
    private TextAlign mode;
    private bool isCustom;
    internal bool IsDefault;
    private bool disposed;

    internal TileStyle(ChartView owner)
    {
        this.owner = owner;
        this.secondaryColor = Color.White;
        this.primaryColor = Color.White;
        this.isCustom = false;
        this.IsDefault = true;
        this.mode = TextAlign.Solid;
        this.renderer = new HatchBrushPainter(this);
    }

    ~TileStyle()
    {
        Dispose19(false);
    }

    #region Properties

    public bool IsCustom
    {
        get
        {
            return this.isCustom;
        }
        set
        {
            this.isCustom = value;
            // Any assignment, even false, clears IsDefault, so the style stops counting as
            // default.
            this.IsDefault = false;
        }
    }

    public Color PrimaryColor
    {
        get
        {
            // Only the getter masks the color: the stored value is kept and returns if the mode
            // leaves None.
            if (this.mode == TextAlign.None)
                return Color.Empty;

            return this.primaryColor;
        }
        set
        {
            this.primaryColor = value;
        }
    }

    public Color SecondaryColor
    {
        get
        {
            if (this.mode == TextAlign.None)
                return Color.Empty;

            return this.secondaryColor;
        }
        set
        {
            this.secondaryColor = value;
        }
    }

    internal bool ShowsFill
    {
        get
        {
            return this.mode == TextAlign.Gradient
                || this.mode == TextAlign.Texture
                || this.mode == TextAlign.Picture;
        }
    }

    internal bool IsTransparent
    {
        get
        {
            if (ShowsFill)
                return false;
            if (this.mode == TextAlign.None)
                return true;
            // Reads the field directly, so A=255 is opaque while A=250 or lower is transparent.
            return this.secondaryColor.A <= 250;
        }
    }

    public TextAlign Mode
    {
        get
        {
            return this.mode;
        }
    }

    #endregion
    #region Methods

    internal ChartView GetTileSource()
    {
        return this.owner;
    }

    internal HatchBrushPainter GetRenderer()
    {
        return this.renderer;
    }

    public GradientBuilder GetSurface()
    {
        return this.renderer;
    }

    internal void ApplySecondaryColor(Color color)
    {
        // Outside Solid mode the call is ignored and the stored secondary color stays unchanged.
        if (this.mode == TextAlign.Solid)
            SecondaryColor = color;
    }

    public void SetMode(TextAlign value)
    {
        this.mode = value;
    }

    public bool IsSameAppearance(TileStyle brush)
    {
        // Compares through the properties, so two None styles match whatever colors they store,
        // since both read as Empty.
        if (!ShowsFill && !brush.ShowsFill)
        {
            if (Mode != brush.Mode)
                return false;
            if (!PrimaryColor.Equals(brush.PrimaryColor))
                return false;
            if (!SecondaryColor.Equals(brush.SecondaryColor))
                return false;
            return true;
        }

        // One fill style and one non-fill style never match.
        if (ShowsFill != brush.ShowsFill)
            return false;

        bool res = true;

        // Both are fills here: each brush paints a 100x100 bitmap over the same rectangle, and the
        // pixel comparison decides the result.
        Bitmap bitmap1 = new Bitmap(100, 100);
        System.Drawing.Graphics g1 = System.Drawing.Graphics.FromImage(bitmap1);
        RectangleF rect = new RectangleF(0, 0, 100, 100);
        using (System.Drawing.Brush b1 = GetRenderer().CreateBrush(rect))
        {
            g1.FillRectangle(b1, rect);
        }

        Bitmap bitmap2 = new Bitmap(100, 100);
        System.Drawing.Graphics g2;
        g2 = System.Drawing.Graphics.FromImage(bitmap2);
        using (System.Drawing.Brush b2 =
            brush.GetRenderer().CreateBrush(rect))
        {
            g2.FillRectangle(b2, rect);
        }

        ImageComparer comparer = new ImageComparer();
        res = comparer.CompareBitmaps(bitmap1, bitmap2);

        g1.Dispose();
        g2.Dispose();
        bitmap1.Dispose();
        bitmap2.Dispose();

        return res;
    }

    public void Dispose()
    {
        Dispose19(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose19(bool disposing)
    {
        // Repeated Dispose calls do nothing after the first.
        if (this.disposed)
            return;

        // The finalizer passes false, so the painter is released only through an explicit Dispose.
        if (disposing && this.renderer != null)
            this.renderer.Dispose();

        this.disposed = true;
    }

    #endregion
}
