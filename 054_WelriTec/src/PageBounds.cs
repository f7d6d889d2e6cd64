/*
 * Holds a page rectangle in pixels with its horizontal and vertical resolution. Instances come
 * only from the static factories, and each factory feeds the private constructor. That constructor
 * puts 96 in both resolutions when either is zero and records that it did so. As a result, the
 * point, twip and size properties below never receive a zero resolution.
 */
using System.Drawing;

/// <summary>
/// Represents the bounds of a page in pixels together with its resolution.
/// </summary>
internal class PageBounds
{
    private readonly int height;
    private readonly double resolutionX;
    private readonly bool usesDefaultResolution;
    private readonly int left;
    private readonly int top;
    private readonly double resolutionY;
    private readonly int width;

    private PageBounds(int bodyLeft, int bodyTop, int width, int height, double resolutionX, double resolutionY)
    {
        left = bodyLeft;
        top = bodyTop;
        this.width = width;
        this.height = height;

        this.resolutionX = resolutionX;
        this.resolutionY = resolutionY;
        // If either value is zero, both are replaced, even the nonzero one: (150, 0) becomes (96,
        // 96) with usesDefaultResolution true. Negative values pass through unchanged.
        if (resolutionX == 0 || resolutionY == 0)
        {
            usesDefaultResolution = true;
            this.resolutionX = this.resolutionY = 96;
        }
    }

    /// <summary>
    /// Gets the left edge in pixels.
    /// </summary>
    public int X
    {
        get { return left; }
    }

    /// <summary>
    /// Gets the top edge in pixels.
    /// </summary>
    public int Y
    {
        get { return top; }
    }

    /// <summary>
    /// Gets the right edge in pixels.
    /// </summary>
    public int Right
    {
        // Derived rather than stored: X 10 and Width 100 give Right 110.
        get { return X + Width; }
    }

    /// <summary>
    /// Gets the bottom edge in pixels.
    /// </summary>
    public int Bottom
    {
        get { return Y + Height; }
    }

    /// <summary>
    /// Gets the width in pixels.
    /// </summary>
    public int Width
    {
        get { return width; }
    }

    /// <summary>
    /// Gets the height in pixels.
    /// </summary>
    public int Height
    {
        get { return height; }
    }

    public double HorizontalResolution
    {
        get { return resolutionX; }
    }

    public double VerticalResolution
    {
        get { return resolutionY; }
    }

    public bool UsesDefaultResolution
    {
        get { return usesDefaultResolution; }
    }

    /// <summary>
    /// Each axis is converted with its own resolution, so HeightInPoints uses resolutionY.
    /// </summary>
    public double WidthInPoints
    {
        get { return UnitConverter.ToPointsFromDpi(width, resolutionX); }
    }

    public double HeightInPoints
    {
        get { return UnitConverter.ToPointsFromDpi(height, resolutionY); }
    }

    public int RoundedWidthInPoints
    {
        get { return UnitConverter.PointsToEmu(WidthInPoints); }
    }

    public int RoundedHeightInPoints
    {
        get { return UnitConverter.PointsToEmu(HeightInPoints); }
    }

    /// <summary>
    /// Reads the public properties, so the same defaulted resolution applies here as for the point
    /// values.
    /// </summary>
    public int WidthAtResolution
    {
        get { return UnitConverter.ToTwipsRounded(Width, HorizontalResolution); }
    }

    public int HeightAtResolution
    {
        get { return UnitConverter.ToTwipsRounded(Height, VerticalResolution); }
    }

    public Size PixelSize
    {
        get { return new Size(width, height); }
    }

    public SizeF PixelSizeF
    {
        get { return new SizeF(width, height); }
    }

    public static PageBounds Empty()
    {
        // Zero resolutions mean the result reports UsesDefaultResolution and 96 on both axes.
        return new PageBounds(0, 0, 0, 0, 0.0, 0.0);
    }

    public static PageBounds Create(int width, int height, double resolutionX, double resolutionY)
    {
        return new PageBounds(0, 0, width, height, resolutionX, resolutionY);
    }

    /// <summary>
    /// There is no ordering check: a right edge left of the left edge yields a negative width,
    /// passed through as is. Example: left 10, right 110 gives width 100.
    /// </summary>
    public static PageBounds FromCorners(int left, int top, int right, int bottom, double resolutionX, double resolutionY)
    {
        int width = right - left;
        int height = bottom - top;
        return new PageBounds(left, top, width, height, resolutionX, resolutionY);
    }

    /// <summary>
    /// Resolution is pixels per inch of the given physical size. If EmuToInches returns 10 for
    /// widthEmu and the width is 960 pixels, resolutionX is 96. A zero EMU size leaves that axis at
    /// 0, which the constructor then replaces with the default on both axes.
    /// </summary>
    public static PageBounds FromCornersAndResolution(int left, int top, int right, int bottom, int widthEmu, int heightEmu)
    {
        int width = right - left;
        int height = bottom - top;
        double resolutionX = 0.0;
        if (widthEmu != 0)
            resolutionX = width / UnitConverter.EmuToInches(widthEmu);
        double resolutionY = 0.0;
        if (heightEmu != 0)
            resolutionY = height / UnitConverter.EmuToInches(heightEmu);
        return new PageBounds(left, top, width, height, resolutionX, resolutionY);
    }
}
