/*
 * Holds a rectangle's origin and size in whole units plus horizontal and vertical DPI, and derives
 * scaled sizes from them through UnitConverter. The factory methods build it from a size, from
 * edges, or from edges plus extents that set the DPI; all go through one constructor that puts in
 * a default DPI when either value is zero.
 */
using System.Drawing;

internal class TileMetrics
{
    // Fields
    private readonly int height;
    private readonly double dpiX;
    private readonly bool usesDefaultDpi;
    private readonly int originX;
    private readonly int originY;
    private readonly double dpiY;
    private readonly int width;

    // Methods
    private TileMetrics(int originX, int originY, int width, int height, double dpiX, double dpiY)
    {
        this.originX = originX;
        this.originY = originY;
        this.width = width;
        this.height = height;
        this.dpiX = dpiX;
        this.dpiY = dpiY;
        // A zero on either axis replaces both values with 96 and sets usesDefaultDpi, so the
        // scaling methods never get a zero DPI from an instance.
        if ((dpiX == 0.0) || (dpiY == 0.0))
        {
            this.usesDefaultDpi = true;
            this.dpiX = 96;
            this.dpiY = 96;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int OriginX() => 
        this.originX;

    [System.Runtime.CompilerServices.SpecialName]
    public int OriginY() => 
        this.originY;

    /// <summary>
    /// Origin plus size, so edges passed to Create come back out: Create(10, 20, 110, 70, 96.0,
    /// 96.0) gives width 100, height 50, Right 110 and Bottom 70.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int Right() => 
        (this.OriginX() + this.Width());

    [System.Runtime.CompilerServices.SpecialName]
    public int Bottom() => 
        (this.OriginY() + this.Height());

    [System.Runtime.CompilerServices.SpecialName]
    public int Width() => 
        this.width;

    [System.Runtime.CompilerServices.SpecialName]
    public int Height() => 
        this.height;

    [System.Runtime.CompilerServices.SpecialName]
    public double DpiX() => 
        this.dpiX;

    [System.Runtime.CompilerServices.SpecialName]
    public double DpiY() => 
        this.dpiY;

    [System.Runtime.CompilerServices.SpecialName]
    public bool UsesDefaultDpi() => 
        this.usesDefaultDpi;

    /// <summary>
    /// Passes the raw width and dpiX to UnitConverter.ScaleToPoints; PixelWidth rounds this result
    /// through PointsToEmuRounded, while LayoutWidth starts again from the width and DPI.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public double ScaledWidth() => 
        UnitConverter.ScaleToPoints((double) this.width, this.dpiX);

    [System.Runtime.CompilerServices.SpecialName]
    public double ScaledHeight() => 
        UnitConverter.ScaleToPoints((double) this.height, this.dpiY);

    [System.Runtime.CompilerServices.SpecialName]
    public int PixelWidth() => 
        UnitConverter.PointsToEmuRounded(this.ScaledWidth());

    [System.Runtime.CompilerServices.SpecialName]
    public int PixelHeight() => 
        UnitConverter.PointsToEmuRounded(this.ScaledHeight());

    [System.Runtime.CompilerServices.SpecialName]
    public int LayoutWidth() => 
        UnitConverter.ToTwipsRounded((double) this.Width(), this.DpiX());

    [System.Runtime.CompilerServices.SpecialName]
    public int LayoutHeight() => 
        UnitConverter.ToTwipsRounded((double) this.Height(), this.DpiY());

    [System.Runtime.CompilerServices.SpecialName]
    public Size ToSize() => 
        new Size(this.width, this.height);

    [System.Runtime.CompilerServices.SpecialName]
    public SizeF ToSizeF() => 
        new SizeF((float) this.width, (float) this.height);

    /// <summary>
    /// All zeros, so the constructor falls back to 96 DPI and sets usesDefaultDpi.
    /// </summary>
    public static TileMetrics Create() => 
        new TileMetrics(0, 0, 0, 0, 0.0, 0.0);

    public static TileMetrics Create(int width, int height, double dpiX, double dpiY) => 
        new TileMetrics(0, 0, width, height, dpiX, dpiY);

    public static TileMetrics Create(int left, int top, int right, int bottom, double dpiX, double dpiY)
    {
        int a = right - left;
        int b = bottom - top;
        return new TileMetrics(left, top, a, b, dpiX, dpiY);
    }

    /// <summary>
    /// Each DPI is the span divided by UnitConverter.EmuToInches of its extent; a zero extent gives
    /// 0 instead of dividing, which the constructor turns into 96 on both axes.
    /// </summary>
    public static TileMetrics Create(int left, int top, int right, int bottom, int extentX, int extentY)
    {
        double d;
        double num2;
        int num = right - left;
        int num3 = bottom - top;
        if (extentX != 0)
        {
            num2 = num / UnitConverter.EmuToInches(extentX);
        }
        else
        {
            num2 = 0.0;
        }
        if (extentY != 0)
        {
            d = num3 / UnitConverter.EmuToInches(extentY);
        }
        else
        {
            d = 0.0;
        }
        return new TileMetrics(left, top, num, num3, num2, d);
    }
}
