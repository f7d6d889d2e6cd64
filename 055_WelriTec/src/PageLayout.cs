using System.Drawing;

/// <summary>
/// Position and size of an area in pixels together with its resolution.
/// </summary>
internal class PageLayout
{
	#region Fields
	/// <summary>
	/// Height in pixels.
	/// </summary>
	private readonly int height;

	/// <summary>
	/// Dpi X.
	/// </summary>
	private readonly double horizontalDpi;

	/// <summary>
	/// True when the default resolution is used.
	/// </summary>
	private readonly bool usesDefaultDpi;

	/// <summary>
	/// Left position.
	/// </summary>
	private readonly int originX;

	/// <summary>
	/// Top position.
	/// </summary>
	private readonly int originY;

	/// <summary>
	/// Dpi Y
	/// </summary>
	private readonly double verticalDpi;

	/// <summary>
	/// Width in pixels.
	/// </summary>
	private readonly int width;
	#endregion

	#region Constructor
	/// <summary>
	/// Constructor of the class
	/// </summary>
	/// <param name="left">
	/// Left position
	/// </param>
	/// <param name="top">
	/// Top position
	/// </param>
	/// <param name="sizeX">
	/// Width in pixels
	/// </param>
	/// <param name="sizeY">
	/// Height in pixels
	/// </param>
	/// <param name="dpiX">
	/// Horizontal DPI
	/// </param>
	/// <param name="dpiY">
	/// Vertical DPI
	/// </param>
	private  PageLayout(
		int left,
		int top,
		int sizeX,
		int sizeY,
		double dpiX,
		double dpiY)
	{
		originX = left;
		originY = top;
		width = sizeX;
		height = sizeY;
		horizontalDpi = dpiX;
		verticalDpi = dpiY;
		// A zero on either axis resets both axes to 96 dpi, so a layout never keeps one real and
		// one default resolution; the flag lets callers tell this apart from a real 96 dpi.
		if (dpiX == 0 || dpiY == 0)
		{
			usesDefaultDpi = true;
			horizontalDpi = 96d;
			verticalDpi = 96d;
		}
	}

	#endregion Constructor

	#region Properties

	/// <summary>
	/// Left position
	/// </summary>
	public int OriginX
	{
		get { return originX; }
	}

	/// <summary>
	/// Top position
	/// </summary>
	public int OriginY
	{
		get { return originY; }
	}

	/// <summary>
	/// Right edge
	/// </summary>
	public int Right
	{
		// Sum of position and size, so it can overflow for values near the int limits.
		get { return OriginX + Width; }
	}

	/// <summary>
	/// Bottom edge
	/// </summary>
	public int Bottom
	{
		get { return OriginY + Height; }
	}

	/// <summary>
	/// Width in pixels
	/// </summary>
	public int Width
	{
		get { return width; }
	}

	/// <summary>
	/// Height in pixels
	/// </summary>
	public int Height
	{
		get { return height; }
	}

	/// <summary>
	/// Horizontal DPI
	/// </summary>
	public double HorizontalDpi
	{
		get { return horizontalDpi; }
	}

	/// <summary>
	/// Vertical DPI
	/// </summary>
	public double VerticalDpi
	{
		get { return verticalDpi; }
	}

	/// <summary>
	/// True when the default resolution is used.
	/// </summary>
	public bool UsesDefaultDpi
	{
		get { return usesDefaultDpi; }
	}

	/// <summary>
	/// Width in inches
	/// </summary>
	public double HorizontalInches
	{
		// Uses the stored resolution, which is 96 whenever a zero was given, so this never divides
		// by zero.
		get	{ return MathUtil.PixelsToInches(width, horizontalDpi); }
	}

	/// <summary>
	/// Height in inches
	/// </summary>
	public double VerticalInches
	{
		get	{ return MathUtil.PixelsToInches(height, verticalDpi); }
	}

	/// <summary>
	/// Rounded width in inches
	/// </summary>
	public int RoundedHorizontalInches
	{
		// Rounds the unrounded inch value; small areas may round to 0.
		get	{ return MathUtil.RoundToInt(HorizontalInches); }
	}

	/// <summary>
	/// Rounded height in inches
	/// </summary>
	public int RoundedVerticalInches
	{
		get { return MathUtil.RoundToInt(VerticalInches); }
	}

	/// <summary>
	/// Width in units
	/// </summary>
	public int HorizontalUnits
	{
		get { return MathUtil.PixelsToUnits(Width, HorizontalDpi); }
	}

	/// <summary>
	/// Height in units
	/// </summary>
	public int VerticalUnits
	{
		get { return MathUtil.PixelsToUnits(Height, VerticalDpi); }
	}

	/// <summary>
	/// Size in pixels
	/// </summary>
	public Size Size
	{
		get { return new Size(width, height); }
	}

	/// <summary>
	/// Size in pixels
	/// </summary>
	public SizeF SizeF
	{
		get { return new SizeF(width, height); }
	}

	#endregion Properties

	#region Factory functions

	/// <summary>
	/// empty layout
	/// </summary>
	/// <returns>
	/// Created layout.
	/// </returns>
	public static PageLayout Empty()
	{
		// All zero resolution makes this layout report the default 96 dpi.
		return new PageLayout(0,0,0,0,0,0);
	}

	/// <summary>
	/// Places the area at the origin, so Right and Bottom equal Width and Height.
	/// </summary>
	public static PageLayout FromSizeAndDpi(int sizeX, int sizeY, double dpiX, double dpiY)
	{
		return new PageLayout(0, 0, sizeX, sizeY, dpiX, dpiY);
	}

	/// <summary>
	/// Creates a layout from its corners
	/// </summary>
	/// <param name="left">
	/// Left.
	/// </param>
	/// <param name="top">
	/// Top
	/// </param>
	/// <param name="right">
	/// Right
	/// </param>
	/// <param name="bottom">
	/// Bottom
	/// </param>
	/// <param name="dpiX">
	/// Horizontal DPI
	/// </param>
	/// <param name="dpiY">
	/// Vertical DPI
	/// </param>
	/// <returns>
	/// created layout
	/// </returns>
	public static PageLayout FromCorners(
		int left,
		int top,
		int right,
		int bottom,
		double dpiX,
		double dpiY)
	{
		// Size is right minus left, so the right and bottom edges are exclusive: corners 10 and
		// 110 give a width of 100, and Right returns 110 again.
		int a = right - left;
		int b = bottom - top;
		return new PageLayout(left, top, a, b,dpiX, dpiY);
	}

	/// <summary>
	/// Creates a layout from its corners and its size in units
	/// </summary>
	/// <param name="left">
	/// Left.
	/// </param>
	/// <param name="top">
	/// Top
	/// </param>
	/// <param name="right">
	/// Right
	/// </param>
	/// <param name="bottom">
	/// Bottom
	/// </param>
	/// <param name="widthUnits">
	/// Width in units
	/// </param>
	/// <param name="heightUnits">
	/// Height in units
	/// </param>
	/// <returns>
	/// created layout
	/// </returns>
	public static PageLayout FromCornersWithDpi(
		int left,
		int top,
		int right,
		int bottom,
		int widthUnits,
		int heightUnits)
	{
		int a = right - left;
		int b = bottom - top;

		// Resolution is pixels per inch of the given unit size, e.g. 960 pixels over a width that
		// converts to 10 inches gives 96 dpi; a zero unit size passes 0 so the constructor applies
		// the 96 dpi default instead of dividing by zero.
		double c = widthUnits == 0 ? 0 : a / MathUtil.UnitsToInches(widthUnits);
		double d = heightUnits == 0 ? 0 : b / MathUtil.UnitsToInches(heightUnits);
		return new PageLayout(left, top, a, b, c, d);
	}

	#endregion Factory functions
}
