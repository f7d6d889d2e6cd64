/*
 * Describes an image's placement and pixel size together with its horizontal and vertical
 * resolution, and derives point, rounded and scaled sizes from them through UnitConverter.
 * Instances come only from the static factories. These either take a size, take edges and compute
 * width and height, or derive resolutions from resolution values. The private constructor then
 * applies one rule for missing resolution.
 */
using System.Drawing;

internal class ImageMetrics
{
    private readonly int height;
    private readonly double dpiX;
    private readonly bool usesDefaultDpi;
    private readonly int x;
    private readonly int y;
    private readonly double dpiY;
    private readonly int width;

    private ImageMetrics(int x, int y, int width, int height, double dpiX, double dpiY)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
        this.dpiX = dpiX;
        this.dpiY = dpiY;

        // If either resolution is zero, both become 96 and UsesDefaultDpi is set, so a valid value
        // is dropped too: dpiX 300 with dpiY 0 ends as 96 by 96.
        if (dpiX == 0d || dpiY == 0d)
        {
            usesDefaultDpi = true;
            this.dpiX = 96d;
            this.dpiY = 96d;
        }
    }

    public int X
    {
        get { return x; }
    }

    public int Y
    {
        get { return y; }
    }

    /// <summary>
    /// Right and Bottom rebuild the far edges from position plus size, so Create(10, 20, 110, 70,
    /// ...) gives back Right 110 and Bottom 70.
    /// </summary>
    public int Right
    {
        get { return X + Width; }
    }

    public int Bottom
    {
        get { return Y + Height; }
    }

    public int Width
    {
        get { return width; }
    }

    public int Height
    {
        get { return height; }
    }

    public double DpiX
    {
        get { return dpiX; }
    }

    public double DpiY
    {
        get { return dpiY; }
    }

    public bool UsesDefaultDpi
    {
        get { return usesDefaultDpi; }
    }

    public double WidthInPoints
    {
        get { return UnitConverter.ToPointsAtDpi(width, dpiX); }
    }

    public double HeightInPoints
    {
        get { return UnitConverter.ToPointsAtDpi(height, dpiY); }
    }

    public int WidthInPixels
    {
        get { return UnitConverter.PointsToRoundedEmus(WidthInPoints); }
    }

    public int HeightInPixels
    {
        get { return UnitConverter.PointsToRoundedEmus(HeightInPoints); }
    }

    public int WidthAtDpi
    {
        get { return UnitConverter.RoundedTwipsAtDpi(Width, DpiX); }
    }

    public int HeightAtDpi
    {
        get { return UnitConverter.RoundedTwipsAtDpi(Height, DpiY); }
    }

    public Size Size
    {
        get { return new Size(width, height); }
    }

    public SizeF SizeF
    {
        get { return new SizeF(width, height); }
    }

    public static ImageMetrics Empty()
    {
        return new ImageMetrics(0, 0, 0, 0, 0d, 0d);
    }

    public static ImageMetrics Create(int width, int height, double dpiX, double dpiY)
    {
        return new ImageMetrics(0, 0, width, height, dpiX, dpiY);
    }

    public static ImageMetrics Create(int left, int top, int right, int bottom, double dpiX, double dpiY)
    {
        int width = right - left;
        int height = bottom - top;
        return new ImageMetrics(left, top, width, height, dpiX, dpiY);
    }

    /// <summary>
    /// Called with int resolutions, this overload is chosen over the double one. A zero resolution
    /// yields 0 dpi, which the constructor turns into the 96 default.
    /// </summary>
    public static ImageMetrics Create(int left, int top, int right, int bottom, int resolutionX, int resolutionY)
    {
        int width, height;
        double c, d;
        width = right - left;
        height = bottom - top;
        if (resolutionX == 0)
        {
            c = 0d;
        }
        else
        {
            // Width is divided by the inch measure that EmusToInches returns for resolutionX,
            // giving a per-inch density for that axis.
            c = width / UnitConverter.EmusToInches(resolutionX);
        }

        if (resolutionY == 0)
        {
            d = 0d;
        }
        else
        {
            d = height / UnitConverter.EmusToInches(resolutionY);
        }

        return new ImageMetrics(left, top, width, height, c, d);
    }

}
