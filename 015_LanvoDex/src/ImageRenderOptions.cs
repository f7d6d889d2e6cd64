/// <summary>
/// Carries an image format and quality for export; both are set only through the constructors and
/// cannot change afterwards.
/// </summary>
internal class ImageRenderOptions : ExportOptions
{
	private LanvoDex.General.Render.ViewLayer.IndependentLayer.ImageFormat format;

	private byte quality;

	public LanvoDex.General.Render.ViewLayer.IndependentLayer.ImageFormat Format
	{
		get
		{
			return format;
		}
	}

	public byte Quality
	{
		get
		{
			return quality;
		}
	}

	/// <summary>
	/// Leaves format at its default value and quality at 0.
	/// </summary>
	public ImageRenderOptions()
	{
	}

	public ImageRenderOptions(LanvoDex.General.Render.ViewLayer.IndependentLayer.ImageFormat format)
	{
		this.format = format;
	}

	public ImageRenderOptions(LanvoDex.General.Render.ViewLayer.IndependentLayer.ImageFormat format, byte quality)
		: this(format)
	{
		this.quality = quality;
	}
}
