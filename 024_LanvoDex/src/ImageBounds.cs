/*
 * Immutable rectangle with per-axis resolution, built only through the Create overloads. They turn
 * edge coordinates into width and height, and the density form derives the resolutions from the
 * size. Scaled and resolved sizes go through UnitConverter. A zero resolution on either axis is
 * replaced by 96 on both.
 */
using System.Drawing;

internal class ImageBounds
{
	private readonly int height;

	private readonly double horizontalResolution;

	private readonly bool usesDefaultResolution;

	private readonly int left;

	private readonly int top;

	private readonly double verticalResolution;

	private readonly int width;

	private ImageBounds(int left, int top, int width, int height, double horizontalResolution, double verticalResolution)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		this.horizontalResolution = horizontalResolution;
		this.verticalResolution = verticalResolution;
		// One zero axis resets both, so resolutions 0 and 72 end up as 96 and 96 with
		// UsesDefaultResolution true. The converters below therefore never receive a zero
		// resolution.
		if (horizontalResolution == 0.0 || verticalResolution == 0.0)
		{
			usesDefaultResolution = true;
			this.horizontalResolution = 96.0;
			this.verticalResolution = 96.0;
		}
	}

	public int Left()
	{
		return left;
	}

	public int Top()
	{
		return top;
	}

	/// <summary>
	/// Right and Bottom are rebuilt from the stored width and height rather than kept separately.
	/// </summary>
	public int Right()
	{
		return Left() + Width();
	}

	public int Bottom()
	{
		return Top() + Height();
	}

	public int Width()
	{
		return width;
	}

	public int Height()
	{
		return height;
	}

	public double HorizontalResolution()
	{
		return horizontalResolution;
	}

	public double VerticalResolution()
	{
		return verticalResolution;
	}

	public bool UsesDefaultResolution()
	{
		return usesDefaultResolution;
	}

	public double ScaledWidth()
	{
		return UnitConverter.aler(width, horizontalResolution);
	}

	public double ScaledHeight()
	{
		return UnitConverter.aler(height, verticalResolution);
	}

	public int RoundedScaledWidth()
	{
		return UnitConverter.alfk(ScaledWidth());
	}

	public int RoundedScaledHeight()
	{
		return UnitConverter.alfk(ScaledHeight());
	}

	public int ResolvedWidth()
	{
		return UnitConverter.ales(Width(), HorizontalResolution());
	}

	public int ResolvedHeight()
	{
		return UnitConverter.ales(Height(), VerticalResolution());
	}

	public Size Size()
	{
		return new Size(width, height);
	}

	public SizeF SizeF()
	{
		return new SizeF(width, height);
	}

	/// <summary>
	/// All inputs are zero, so the result is an empty box at the origin flagged as using the
	/// default 96 resolution.
	/// </summary>
	public static ImageBounds Create()
	{
		return new ImageBounds(0, 0, 0, 0, 0.0, 0.0);
	}

	public static ImageBounds Create(int width, int height, double horizontalResolution, double verticalResolution)
	{
		return new ImageBounds(0, 0, width, height, horizontalResolution, verticalResolution);
	}

	/// <summary>
	/// This overload takes edges, not sizes: left 50 and right 150 give width 100. Resolutions must
	/// be passed as doubles, since a call with all int arguments binds to the density overload
	/// below.
	/// </summary>
	public static ImageBounds Create(int left, int top, int right, int bottom, double horizontalResolution, double verticalResolution)
	{
		int width = right - left;
		int height = bottom - top;
		return new ImageBounds(left, top, width, height, horizontalResolution, verticalResolution);
	}

	public static ImageBounds Create(int left, int top, int right, int bottom, int horizontalDensity, int verticalDensity)
	{
		int width = right - left;
		int height = bottom - top;
		double horizontalResolution = 0.0;
		if (horizontalDensity != 0)
		{
			// The resolution is the width divided by alfj of the density. A zero density leaves 0,
			// which the constructor then replaces with 96.
			horizontalResolution = width / UnitConverter.alfj(horizontalDensity);
		}
		double verticalResolution = 0.0;
		if (verticalDensity != 0)
		{
			verticalResolution = height / UnitConverter.alfj(verticalDensity);
		}
		return new ImageBounds(left, top, width, height, horizontalResolution, verticalResolution);
	}
}
