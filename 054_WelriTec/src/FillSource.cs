// Written from its callers: ShapeLayout.2 (BuildFillTransform/ApplyTile: the size of the picture a
// fill maps onto the shape) and BorderCache.2 (LoadResourceBytes: a 1x1 picture at 96 dpi the art-border images are read
// into). The twins name the same type FillImage (ShapeTransformer.2) and ImageBrushSource (GradientBrushBuilder, BorderCache,
// ImageFillMapper); no folder holds it. Only the members the built callers use: the pixel size and Create.
using System.Drawing;

internal class FillSource
{
	private readonly int width;

	private readonly int height;

	private readonly double dpiX;

	private readonly double dpiY;

	private FillSource(int width, int height, double dpiX, double dpiY)
	{
		this.width = width;
		this.height = height;
		this.dpiX = dpiX;
		this.dpiY = dpiY;
	}

	/// <summary>
	/// A picture of that size in pixels at that resolution (dots per inch across and down).
	/// </summary>
	internal static FillSource Create(int width, int height, double dpiX, double dpiY)
	{
		return new FillSource(width, height, dpiX, dpiY);
	}

	internal int GetWidth()
	{
		return this.width;
	}

	internal int GetHeight()
	{
		return this.height;
	}

	internal Size GetSize()
	{
		return new Size(this.width, this.height);
	}

}
