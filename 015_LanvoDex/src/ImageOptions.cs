/*
 * Holds an image format and a quality byte for rendering. Both are set only through the
 * constructors and are read-only after that, so any value not passed to a constructor stays at its
 * default.
 */
using System.Windows.Markup;
using System.Windows;
using System.Windows.Threading;

using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class ImageOptions : RenderOptionsBase
{
	private ImageFormat _imageFormat;
	private byte _quality;
	public ImageOptions() : base() { }

	public ImageOptions(ImageFormat imageFormat)
	{
		_imageFormat = imageFormat;
	}

	public ImageOptions(ImageFormat imageFormat, byte quality)
		: this(imageFormat)
	{
		_quality = quality;
	}

	public ImageFormat Format
	{
		get
		{
			return _imageFormat;
		}
	}

	public byte Quality
	{
		get
		{
			return _quality;
		}
	}
}
