/// <summary>
/// Stores a pixel source, fill and stroke flags and a color space given to the constructor, and
/// exposes the two flags and the color space through accessor methods.
/// </summary>
internal class LayerStyle : LayerBase
{
	private PixelSource pixelSource;

	private bool filled;

	private bool stroked;

	private LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace;

	public LayerStyle(PixelSource pixelSource, bool filled, bool stroked, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace)
	{
		this.pixelSource = pixelSource;
		this.stroked = stroked;
		this.filled = filled;
		this.colorSpace = colorSpace;
	}

	public bool IsFilled()
	{
		return filled;
	}

	public bool IsStroked()
	{
		return stroked;
	}

	public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace()
	{
		return colorSpace;
	}
}
