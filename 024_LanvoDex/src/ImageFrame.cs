/*
 * Describes a pixel rectangle (offset and size) together with its horizontal and vertical
 * resolution, and derives physical and scaled sizes from them through UnitConverter. The factory
 * methods accept a size, a set of edges, or edges plus EMU extents, and all of them go through the
 * private constructor. A zero resolution on either axis is replaced by 96 on both axes and
 * recorded in a flag.
 */
using System.Drawing;

internal class ImageFrame
{
	private readonly int height;

	private readonly double horizontalResolution;

	/// <summary>
	/// Set only by the constructor, when either resolution it receives is zero.
	/// </summary>
	private readonly bool usesDefaultResolution;

	private readonly int offsetX;

	private readonly int offsetY;

	private readonly double verticalResolution;

	private readonly int width;

	private ImageFrame(int offsetX, int offsetY, int width, int height, double horizontalResolution, double verticalResolution)
	{
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.width = width;
		this.height = height;
		this.horizontalResolution = horizontalResolution;
		this.verticalResolution = verticalResolution;
		// Both axes are reset even if only one is zero, so 300 and 0 become 96 and 96 and the 300
		// is discarded.
		if (horizontalResolution == 0.0 || verticalResolution == 0.0)
		{
			usesDefaultResolution = true;
			this.horizontalResolution = 96.0;
			this.verticalResolution = 96.0;
		}
	}

	/// <summary>
	/// Every value is zero, so the result always reports the default 96 resolution.
	/// </summary>
	public static ImageFrame Create()
	{
		return new ImageFrame(0, 0, 0, 0, 0.0, 0.0);
	}

	public static ImageFrame Create(int width, int height, double horizontalResolution, double verticalResolution)
	{
		return new ImageFrame(0, 0, width, height, horizontalResolution, verticalResolution);
	}

	/// <summary>
	/// Width and height are differences of the edges, so left 10 and right 110 give offset 10 and
	/// width 100.
	/// </summary>
	public static ImageFrame Create(int left, int top, int right, int bottom, double horizontalResolution, double verticalResolution)
	{
		int width = right - left;
		int height = bottom - top;
		return new ImageFrame(left, top, width, height, horizontalResolution, verticalResolution);
	}

	/// <summary>
	/// This overload differs from the previous one only in its last two parameter types, so a call
	/// whose last two arguments are both int binds here and treats them as EMU extents rather than
	/// resolutions.
	/// </summary>
	public static ImageFrame Create(int left, int top, int right, int bottom, int widthEmu, int heightEmu)
	{
		int width = right - left;
		int height = bottom - top;
		// The resolution is the pixel width divided by UnitConverter.EmuToInches(widthEmu); a zero
		// extent yields 0, which the constructor then turns into the 96 default.
		double horizontalResolution = ((widthEmu == 0) ? 0.0 : (width / UnitConverter.EmuToInches(widthEmu)));
		double verticalResolution = ((heightEmu == 0) ? 0.0 : (height / UnitConverter.EmuToInches(heightEmu)));
		return new ImageFrame(left, top, width, height, horizontalResolution, verticalResolution);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int OffsetX()
	{
		return offsetX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int OffsetY()
	{
		return offsetY;
	}

	/// <summary>
	/// Offset plus width, so for frames built from edges this returns the original right edge.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int Right()
	{
		return OffsetX() + Width();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Bottom()
	{
		return OffsetY() + Height();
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
	public double HorizontalResolution()
	{
		return horizontalResolution;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double VerticalResolution()
	{
		return verticalResolution;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool UsesDefaultResolution()
	{
		return usesDefaultResolution;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double PhysicalWidth()
	{
		// Uses the stored resolution, which is already 96 when a zero was supplied.
		return UnitConverter.ScaleToPoints(width, horizontalResolution);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double PhysicalHeight()
	{
		return UnitConverter.ScaleToPoints(height, verticalResolution);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int RoundedPhysicalWidth()
	{
		return UnitConverter.PointsToEmuRounded(PhysicalWidth());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int RoundedPhysicalHeight()
	{
		return UnitConverter.PointsToEmuRounded(PhysicalHeight());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ScaledWidth()
	{
		// Uses the size and resolution accessors rather than the fields; the values are the same.
		return UnitConverter.ToTwipsRounded(Width(), HorizontalResolution());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ScaledHeight()
	{
		return UnitConverter.ToTwipsRounded(Height(), VerticalResolution());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Size PixelSize()
	{
		return new Size(width, height);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SizeF PixelSizeF()
	{
		return new SizeF(width, height);
	}
}
