/*
 * Holds an immutable pixel rectangle with separate horizontal and vertical DPI, and converts its
 * size to inches, EMU and twips through UnitConverter3 using the DPI of each axis. Factory methods
 * build it from a plain size, from bounds, or from corners plus a frame size from which the DPI is
 * derived. The constructor replaces a zero DPI with a default of 96, so the conversions never
 * receive zero.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class ImageExtent
{
    private readonly int height;

    private readonly double horizontalDpi;

    private readonly bool usesDefaultDpi;

    private readonly int left;

    private readonly int top;

    private readonly double verticalDpi;

    private readonly int width;

    private ImageExtent(int left, int top, int width, int height, double horizontalDpi, double verticalDpi)
    {
        this.left = left;
        this.top = top;
        this.width = width;
        this.height = height;
        this.horizontalDpi = horizontalDpi;
        this.verticalDpi = verticalDpi;
        // If either axis has zero DPI, both are reset to 96 and the flag is set, so one missing
        // value also discards the other.
        if (horizontalDpi == 0.0 || verticalDpi == 0.0)
        {
            usesDefaultDpi = true;
            this.horizontalDpi = 96.0;
            this.verticalDpi = 96.0;
        }
    }

    [SpecialName]
    public int Left()
    {
        return left;
    }

    [SpecialName]
    public int Top()
    {
        return top;
    }

    /// <summary>
    /// Right and Bottom are not stored; they are recomputed from the origin and size.
    /// </summary>
    [SpecialName]
    public int Right()
    {
        return Left() + Width();
    }

    [SpecialName]
    public int Bottom()
    {
        return Top() + Height();
    }

    [SpecialName]
    public int Width()
    {
        return width;
    }

    [SpecialName]
    public int Height()
    {
        return height;
    }

    [SpecialName]
    public double HorizontalDpi()
    {
        return horizontalDpi;
    }

    [SpecialName]
    public double VerticalDpi()
    {
        return verticalDpi;
    }

    [SpecialName]
    public bool UsesDefaultDpi()
    {
        return usesDefaultDpi;
    }

    [SpecialName]
    public double WidthInches()
    {
        return UnitConverter3.PixelsToInches(width, horizontalDpi);
    }

    [SpecialName]
    public double HeightInches()
    {
        return UnitConverter3.PixelsToInches(height, verticalDpi);
    }

    /// <summary>
    /// EMU is derived from the inch value, so it follows the DPI of the same axis.
    /// </summary>
    [SpecialName]
    public int WidthEmu()
    {
        return UnitConverter3.InchesToEmu(WidthInches());
    }

    [SpecialName]
    public int HeightEmu()
    {
        return UnitConverter3.InchesToEmu(HeightInches());
    }

    [SpecialName]
    public int WidthTwips()
    {
        return UnitConverter3.PixelsToTwips(Width(), HorizontalDpi());
    }

    [SpecialName]
    public int HeightTwips()
    {
        return UnitConverter3.PixelsToTwips(Height(), VerticalDpi());
    }

    [SpecialName]
    public Size Size()
    {
        return new Size(width, height);
    }

    [SpecialName]
    public SizeF SizeF()
    {
        return new SizeF(width, height);
    }

    /// <summary>
    /// All-zero input, so the result reports default DPI of 96.
    /// </summary>
    public static ImageExtent Empty()
    {
        return new ImageExtent(0, 0, 0, 0, 0.0, 0.0);
    }

    public static ImageExtent Create(int width, int height, double horizontalDpi, double verticalDpi)
    {
        return new ImageExtent(0, 0, width, height, horizontalDpi, verticalDpi);
    }

    public static ImageExtent CreateFromBounds(int left, int top, int right, int bottom, double horizontalDpi, double verticalDpi)
    {
        // Size is the difference of the edges, with no range check: left 10 and right 110 give
        // width 100, and right below left gives a negative width.
        int num = right - left;
        int num2 = bottom - top;
        return new ImageExtent(left, top, num, num2, horizontalDpi, verticalDpi);
    }

    public static ImageExtent CreateFromCorners(int left, int top, int right, int bottom, int frameWidth, int frameHeight)
    {
        int num2 = right - left;
        int num4 = bottom - top;
        // DPI is the pixel span divided by the frame size converted by ToInches: a span of 200
        // over a frame that converts to 2 inches gives 100; a zero frame gives 0, which the
        // constructor turns into 96.
        double num = ((frameWidth != 0) ? (num2 / UnitConverter3.ToInches(frameWidth)) : 0.0);
        double num3;
        if (frameHeight != 0)
        {
            num3 = num4 / UnitConverter3.ToInches(frameHeight);
        }
        else
        {
            num3 = 0.0;
        }
        return new ImageExtent(left, top, num2, num4, num, num3);
    }
}
