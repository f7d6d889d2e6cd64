/*
 * Holds an image format and a byte value, both read-only after construction. The parameterless
 * constructor leaves both at their defaults.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class ImageLayerOptions : ImageLayerBase
{
	private ImageFormat imageFormat;
	private byte bitsPerPixel;


	public ImageLayerOptions()
	{
	}

	public ImageLayerOptions(ImageFormat imageFormat)
	{
		this.imageFormat = imageFormat;
	}

	public ImageLayerOptions(ImageFormat imageFormat, byte bitsPerPixel) : this(imageFormat)
	{
		this.bitsPerPixel = bitsPerPixel;
	}


	public ImageFormat Format
	{
		get { return imageFormat; }
	}

	/// <summary>
	/// Returns the bitsPerPixel field.
	/// </summary>
	public byte Quality
	{
		get { return bitsPerPixel; }
	}

}
