/*
 * Holds an immutable pixel rectangle together with a horizontal and a vertical DPI, and derives
 * its right and bottom edges, point sizes and rounded unit sizes through UnitConverter. The
 * factories differ only in how they get position, size and DPI: Empty uses all zeros, Create puts
 * the origin at 0,0, CreateFromCorners takes the size from corner differences, and CreateScaled
 * works out DPI from a pixel extent and an EMU extent. Every path goes through the private
 * constructor, so the default-DPI rule applies to all instances.
 */
using System.Drawing;

internal class Dimensions
{
	private readonly int height;

	private readonly double dpiX;

	private readonly bool usesDefaultDpi;

	private readonly int x;

	private readonly int y;

	private readonly double dpiY;

	private readonly int width;

	/// <summary>
	/// If either DPI is exactly zero, both axes are set to 96 and the flag is raised. For example,
	/// DPI arguments (300, 0) give dpiX 96 and dpiY 96, not 300 and 96.
	/// </summary>
	private Dimensions(int A_0, int A_1, int A_2, int A_3, double A_4, double A_5)
	{
		x = A_0;
		y = A_1;
		width = A_2;
		height = A_3;
		dpiX = A_4;
		dpiY = A_5;
		if (A_4 == 0.0 || A_5 == 0.0)
		{
			usesDefaultDpi = true;
			dpiX = 96.0;
			dpiY = 96.0;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int X()
	{
		return x;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Y()
	{
		return y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Right()
	{
		// Right and Bottom are exclusive edges, so x 10 with width 100 gives 110.
		return X() + Width();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Bottom()
	{
		return Y() + Height();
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
	public double WidthInPoints()
	{
		// Reads the fields, so a zero DPI passed in has already been replaced by 96 here.
		return UnitConverter.PixelsToPoints(width, dpiX);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double HeightInPoints()
	{
		return UnitConverter.PixelsToPoints(height, dpiY);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int WidthInTwips()
	{
		// Goes through the point size first, so DPI takes effect before PointsToEmusRounded
		// rounds.
		return UnitConverter.PointsToEmusRounded(WidthInPoints());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int HeightInTwips()
	{
		return UnitConverter.PointsToEmusRounded(HeightInPoints());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int WidthInEmus()
	{
		// Unlike the Twips getters, this passes pixels and DPI to UnitConverter directly, with no
		// step through points.
		return UnitConverter.ToTwipsRounded(Width(), DpiX());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int HeightInEmus()
	{
		return UnitConverter.ToTwipsRounded(Height(), DpiY());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Size SizeInPixels()
	{
		return new Size(width, height);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SizeF SizeFInPixels()
	{
		return new SizeF(width, height);
	}

	public static Dimensions Empty()
	{
		return new Dimensions(0, 0, 0, 0, 0.0, 0.0);
	}

	public static Dimensions Create(int A_0, int A_1, double A_2, double A_3)
	{
		return new Dimensions(0, 0, A_0, A_1, A_2, A_3);
	}

	public static Dimensions CreateFromCorners(int A_0, int A_1, int A_2, int A_3, double A_4, double A_5)
	{
		// Corners (10, 20) and (110, 70) give width 100 and height 50. A second corner to the left
		// of or above the first gives a negative size, which is stored as it is.
		int a_ = A_2 - A_0;
		int b_ = A_3 - A_1;
		return new Dimensions(A_0, A_1, a_, b_, A_4, A_5);
	}

	public static Dimensions CreateScaled(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
	{
		int a = A_2 - A_0;
		int b = A_3 - A_1;
		// The DPI is pixels divided by inches, so 100 pixels over an extent that EmusToInches
		// turns into 0.5 gives 200. A zero EMU extent gives DPI 0, which the constructor turns
		// into 96 on both axes.
		double num = ((A_4 != 0) ? ((double)a / UnitConverter.EmusToInches(A_4)) : 0.0);
		double num2 = ((A_5 != 0) ? ((double)b / UnitConverter.EmusToInches(A_5)) : 0.0);
		return new Dimensions(A_0, A_1, a, b, num, num2);
	}
}
