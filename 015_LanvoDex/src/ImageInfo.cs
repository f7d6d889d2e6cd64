/// <summary>
/// Immutable pixel rectangle with a horizontal and a vertical resolution. It derives right and
/// bottom edges, inch sizes and rounded and pixel sizes through UnitConverter. A zero resolution on
/// either axis replaces both axes with 96 and sets UsesDefaultDpi. The static factories build it
/// from a size, from two corners, or from corners plus scale values.
/// </summary>
internal class ImageInfo
{
	private readonly int height;

	private readonly double dpiX;

	private readonly bool usesDefaultDpi;

	private readonly int left;

	private readonly int top;

	private readonly double dpiY;

	private readonly int width;

	private ImageInfo(int A_0, int A_1, int A_2, int A_3, double A_4, double A_5)
	{
		left = A_0;
		top = A_1;
		width = A_2;
		height = A_3;
		dpiX = A_4;
		dpiY = A_5;
		// One zero axis is enough to reset both axes. For example, (300, 0) becomes 96 by 96, so
		// the two axes never mix a real value with the default.
		if (A_4 == 0.0 || A_5 == 0.0)
		{
			usesDefaultDpi = true;
			dpiX = 96.0;
			dpiY = 96.0;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Left()
	{
		return left;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Top()
	{
		return top;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Right()
	{
		// Right is derived from the stored width rather than stored itself, so it always agrees
		// with Left and Width.
		return Left() + Width();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Bottom()
	{
		return Top() + Height();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Height()
	{
		return height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double DpiX()
	{
		return dpiX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double DpiY()
	{
		return dpiY;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool UsesDefaultDpi()
	{
		return usesDefaultDpi;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double WidthInches()
	{
		return UnitConverter.ahnq(width, dpiX);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double HeightInches()
	{
		return UnitConverter.ahnq(height, dpiY);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int RoundedWidthInches()
	{
		return UnitConverter.ahoj(WidthInches());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int RoundedHeightInches()
	{
		return UnitConverter.ahoj(HeightInches());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int WidthInPixels()
	{
		return UnitConverter.ahnr(Width(), DpiX());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int HeightInPixels()
	{
		return UnitConverter.ahnr(Height(), DpiY());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Size Size()
	{
		return new System.Drawing.Size(width, height);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.SizeF SizeF()
	{
		return new System.Drawing.SizeF(width, height);
	}

	public static ImageInfo Empty()
	{
		// All zeros, so the result reports 96 by 96 dpi and UsesDefaultDpi is true.
		return new ImageInfo(0, 0, 0, 0, 0.0, 0.0);
	}

	public static ImageInfo FromSize(int A_0, int A_1, double A_2, double A_3)
	{
		return new ImageInfo(0, 0, A_0, A_1, A_2, A_3);
	}

	public static ImageInfo FromCorners(int A_0, int A_1, int A_2, int A_3, double A_4, double A_5)
	{
		// Corners (10, 20) and (110, 70) give a width of 100 and a height of 50. Reversed corners
		// give negative sizes.
		int num = A_2 - A_0;
		int num2 = A_3 - A_1;
		return new ImageInfo(A_0, A_1, num, num2, A_4, A_5);
	}

	public static ImageInfo FromCornersScaled(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
	{
		int num = A_2 - A_0;
		int num2 = A_3 - A_1;
		// A zero scale value yields a resolution of 0, which the constructor then replaces with
		// 96.
		double num3 = ((A_4 == 0) ? 0.0 : ((double)num / UnitConverter.ahoi(A_4)));
		double num4 = ((A_5 == 0) ? 0.0 : ((double)num2 / UnitConverter.ahoi(A_5)));
		return new ImageInfo(A_0, A_1, num, num2, num3, num4);
	}
}
