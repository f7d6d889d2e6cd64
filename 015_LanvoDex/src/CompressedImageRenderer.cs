/*
 * Renders an image, trying a second decoding of its bytes when the options allow it. If kms()
 * yields no data, or the options are off, the base rendering is used. Direct rendering plays the
 * raw bytes through a WmfPlayer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class CompressedImageRenderer : ImageBuilder
{
	public CompressedImageRenderer(RenderContext6 context, LayoutCache cache) : base(context, cache)
	{
	}

	public override DrawingElement Render(System.Drawing.SizeF size, MetafileRenderingOptions options)
	{
		if (options.Enabled())
		{
			ImageBytes imageBytes = new ImageBytes(this.kmx());
			byte[] rawImageData = imageBytes.kms();
			// A null result means the bytes held nothing usable, so control falls through to the
			// base rendering below.
			if (rawImageData != null)
			{
				ImageBuilder builder = ImageBuilder.kmy(rawImageData, this.kmv);
				return builder.kmx(size, options);
			}
		}
		return base.kmx(size, options);
	}

	protected override DrawingElement RenderDirect(System.Drawing.SizeF size, MetafileRenderingOptions options)
	{
		WmfPlayer player = new WmfPlayer(this.kmx(), this.kmv);
		return player.kld(size, options.IsVectorWithFallback());
	}
}
