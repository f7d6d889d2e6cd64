/*
 * Immutable rectangle given by a top-left corner, a width and height, and horizontal and vertical
 * resolutions. The private constructor sets both resolutions to 96 and raises the default flag
 * when either one is zero, so the point and pixel conversions through MathUtil never get a zero
 * resolution. Right and Bottom are derived from position plus size. The Create overloads either
 * take the size directly or derive it from corner coordinates.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class BoxDimensions {
    private readonly int height;
    private readonly double horizontalDpi;
    private readonly bool isDefaultDpi;
    private readonly int left;
    private readonly int top;
    private readonly double verticalDpi;
    private readonly int width;

    private BoxDimensions(int x, int y, int w, int h, double resolutionX, double resolutionY)
    {
        left = x;
        top = y;
        width = w;
        height = h;
        horizontalDpi = resolutionX;
        verticalDpi = resolutionY;
        // A zero on either axis resets both axes: resolutions 0 and 72 become 96 and 96.
        if (resolutionX == 0.0 || resolutionY == 0.0)
        {
            isDefaultDpi = true;
            this.horizontalDpi = 96.0;
            this.verticalDpi = 96.0;
        }
    }

    [SpecialName]
    public int Left()
    {
        return this.left;
    }

    [SpecialName]
    public int Top()
    {
        return this.top;
    }

    /// <summary>
    /// With Create(10, 20, 110, 70, ...), the width is 100, so Right returns 110 and Bottom
    /// likewise returns 70.
    /// </summary>
    [SpecialName]
    public int Right()
    {
        return this.Left() + this.Width();
    }

    [SpecialName]
    public int Bottom()
    {
        return this.Top() + this.Height();
    }

    [SpecialName]
    public int Width()
    {
        return this.width;
    }

    [SpecialName]
    public int Height()
    {
        return this.height;
    }

    [SpecialName]
    public double HorizontalDpi()
    {
        return this.horizontalDpi;
    }

    [SpecialName]
    public double VerticalDpi()
    {
        return this.verticalDpi;
    }

    [SpecialName]
    public bool IsDefaultDpi()
    {
        return this.isDefaultDpi;
    }

    [SpecialName]
    public double HorizontalPoints()
    {
        return MathUtil.alxt((double) this.width, this.horizontalDpi);
    }

    [SpecialName]
    public double VerticalPoints()
    {
        return MathUtil.alxt((double) this.height, this.verticalDpi);
    }

    [SpecialName]
    public int HorizontalPixels()
    {
        return MathUtil.alym(this.HorizontalPoints());
    }

    [SpecialName]
    public int VerticalPixels()
    {
        return MathUtil.alym(this.VerticalPoints());
    }

    [SpecialName]
    public int WidthPixels()
    {
        return MathUtil.alxu((double) this.Width(), this.HorizontalDpi());
    }

    [SpecialName]
    public int HeightPixels()
    {
        return MathUtil.alxu((double) this.Height(), this.VerticalDpi());
    }

    [SpecialName]
    public Size Size()
    {
        return new Size(this.width, this.height);
    }

    [SpecialName]
    public SizeF SizeF()
    {
        return new SizeF((float) this.width, (float) this.height);
    }

    /// <summary>
    /// All zeros, so the resolutions default to 96 and IsDefaultDpi is true.
    /// </summary>
    public static BoxDimensions Create()
    {
        return new BoxDimensions(0, 0, 0, 0, 0.0, 0.0);
    }

    public static BoxDimensions Create(int w, int h, double resolutionX, double resolutionY)
    {
        return new BoxDimensions(0, 0, w, h, resolutionX, resolutionY);
    }

    public static BoxDimensions Create(int x, int y, int xr, int yr, double resolutionX, double resolutionY)
    {
        // The size is xr - x by yr - y; if xr is less than x the width comes out negative and is
        // kept as is.
        int w = xr - x;
        int h = yr - y;
        return new BoxDimensions(x, y, w, h, resolutionX, resolutionY);
    }

    /// <summary>
    /// Calls with int resolution arguments resolve to this overload rather than the double one. A
    /// zero numer or denom gives a resolution of 0, which the constructor turns into 96 on both
    /// axes.
    /// </summary>
    public static BoxDimensions Create(int x, int y, int xr, int yr, int numer, int denom)
    {
        int w = xr - x;
        int h = yr - y;
        double resolutionX = numer == 0 ? 0.0 : w / MathUtil.alyl(numer);
        double resolutionY = denom == 0 ? 0.0 : h / MathUtil.alyl(denom);
        return new BoxDimensions(x, y, w, h, resolutionX, resolutionY);
    }
}
