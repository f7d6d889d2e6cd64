/*
 * Renders one laid-out page using an ImageRenderOptions and a font source held in readonly fields.
 * Each static entry point builds a fresh instance for a single call: Save encodes the page to a
 * stream, CreateImage returns the bitmap and DrawToGraphics paints onto a caller's Graphics.
 * Raster output goes through RenderImage, which sizes a bitmap, draws the page onto it through
 * RenderPage and then applies scaling, while the options' save format picks the encoder in
 * WriteTo.
 */
using System;
using System.Drawing;
using System.IO;

internal partial class PageImageRenderer
{
	private readonly PageContent page;

	private readonly SizeF pageSize;

	private readonly ImageRenderOptions options;

	private readonly IMessageHandler messageHandler;

	private readonly FontSource fontProvider;

	private PageImageRenderer(PageContent page, SizeF pageSize, ImageRenderOptions options, IMessageHandler messageHandler, FontSource fontProvider)
	{
		this.page = page;
		this.pageSize = pageSize;
		this.options = options;
		this.messageHandler = messageHandler;
		this.fontProvider = fontProvider;
	}

	internal static void Save(PageContent page, SizeF pageSize, Stream stream, ImageRenderOptions options, IMessageHandler messageHandler, FontSource fontProvider)
	{
		PageImageRenderer renderer = new PageImageRenderer(page, pageSize, options, messageHandler, fontProvider);
		renderer.WriteTo(stream);
	}

	internal static RasterImage CreateImage(PageContent page, SizeF pageSize, ImageRenderOptions options, IMessageHandler messageHandler, FontSource fontProvider)
	{
		PageImageRenderer renderer = new PageImageRenderer(page, pageSize, options, messageHandler, fontProvider);
		return renderer.RenderImage();
	}

	internal static void DrawToGraphics(PageContent page, SizeF pageSize, Graphics graphics, ImageRenderOptions options, IMessageHandler messageHandler, FontSource fontProvider, float x, float y, float scale)
	{
		PageImageRenderer renderer = new PageImageRenderer(page, pageSize, options, messageHandler, fontProvider);
		renderer.Draw(graphics, x, y, scale);
	}

	private void Draw(Graphics graphics, float x, float y, float scale)
	{
		// Draws straight onto the caller's Graphics at the given offset and scale, without a
		// bitmap, zoom, background fill or the canvas quality flags.
		new PageRenderer((RenderContext)null, options.PageSetup().method_9(fontProvider), (options.Watermark() != null) ? options.Watermark().method_12() : null).Render(page, pageSize, graphics, x, y, scale);
	}

	private void WriteTo(Stream stream)
	{
		// Each raster case renders a fresh bitmap and disposes it after encoding, and the using
		// block disposes it even when the encoder throws.
		switch (options.SaveFormat())
		{
		case Phase.Value0:
		{
			using (RasterImage image = RenderImage())
			{
				image.SavePng(stream);
				return;
			}
		}
		case Phase.Value1:
			SaveMetafile(stream);
			return;
		case Phase.Value2:
		{
			using (RasterImage image = RenderImage())
			{
				image.SaveTiff(stream, options.Smoothing(), options.TextRendering());
				return;
			}
		}
		case Phase.Value3:
		{
			using (RasterImage image = RenderImage())
			{
				image.SaveBmp(stream);
				return;
			}
		}
		// Any Phase without a case here throws InvalidOperationException without writing to the
		// stream.
		default:
			throw new InvalidOperationException("Unexpected image save format requested.");
		case Phase.Value4:
		{
			using (RasterImage image = RenderImage())
			{
				image.SaveJpeg(stream, options.Compression());
				return;
			}
		}
		case Phase.Value5:
		{
			using (RasterImage image = RenderImage())
			{
				image.SaveGif(stream);
				return;
			}
		}
		}
	}

	private RasterImage RenderImage()
	{
		Size size = CalculateImageSize(pageSize, options);
		// The bitmap takes its pixel size from CalculateImageSize and its DPI and pixel format
		// from the options; an unmapped pixel format option throws here, before anything is drawn.
		RasterImage image = new RasterImage(size.Width, size.Height, options.HorizontalResolution(), options.VerticalResolution(), options.PixelFormat());
		using (RasterCanvas canvas = new RasterCanvas((IRasterTarget)image))
		{
			RenderPage(canvas, size);
		}
		// Runs after the canvas block has ended, so the adjustment acts on the fully drawn page;
		// with default options it receives 0.5 for both axes.
		image.ApplyAdjustment(new ImageAdjustment(options.Interpolation(), options.ScaleX(), options.ScaleY()));
		return image;
	}

	private void SaveMetafile(Stream stream)
	{
		// UseGraphics defaults to true, which sends metafile output to method_5.
		if (options.UseGraphics())
		{
			method_5(stream);
		}
		else
		{
			SaveMetafileDirect(stream);
		}
	}

	private void SaveMetafileDirect(Stream stream)
	{
	}

	private void RenderPage(RasterCanvas canvas, Size size)
	{
		// The quality flags are set before any drawing, and the background is filled before
		// SetScale, so the fill rectangle uses the full bitmap size as computed.
		canvas.Begin();
		if (options.method_8())
		{
			canvas.EnableAntiAliasing();
		}
		if (options.method_10())
		{
			canvas.EnableHighQuality();
		}
		if (options.Transparent())
		{
			canvas.FillRectangle(options.Background(), 0f, 0f, size.Width, size.Height);
		}
		canvas.SetScale(options.Zoom());
		new PageRenderer((RenderContext)null, options.PageSetup().method_9(fontProvider), (options.Watermark() != null) ? options.Watermark().method_12() : null).Render(page, canvas.GetGraphics());
	}

	private static Size CalculateImageSize(SizeF pageSize, ImageRenderOptions options)
	{
		// Phase.Value4 is sized by smethod_6 and every other format by smethod_7, both from page
		// size, zoom and the two resolutions.
		if (options.SaveFormat() == Phase.Value4)
		{
			return SizeCalculator.smethod_6(pageSize, options.Zoom(), options.HorizontalResolution(), options.VerticalResolution());
		}
		return SizeCalculator.smethod_7(pageSize, options.Zoom(), options.HorizontalResolution(), options.VerticalResolution());
	}
}
