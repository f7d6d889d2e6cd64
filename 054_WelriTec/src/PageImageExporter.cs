/*
 * Renders a page into an image stream. Raster formats go through a bitmap that is sized from the
 * options and then encoded for the chosen format, while EMF and WMF record the drawing into a
 * metafile on the stream. Both paths share DrawPage, which sets up the graphics context and then
 * hands it to a page writer. Gif, Icon and any unlisted format throw.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DocImageFormat = WelriTec.Documents.ImageFormat;

internal class PageImageExporter
{
	internal static void Export(sprᮡ page, SizeF size, Stream stream, DocImageFormat format, ExportOptions options)
	{
		if (page == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("斊翫糭禯縱笳丷业䵻佽便倁", 16));
		}
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("斊翫糭禯縱笳丷业䵻佽便倁", 16));
		}
		switch (format)
		{
		case DocImageFormat.Bmp:
		{
			using (PageBitmap bitmap = RenderPage(page, size, options))
			{
				bitmap.ᜂ(stream);
			}
			break;
		}
		case DocImageFormat.Png:
		{
			using (PageBitmap bitmap = RenderPage(page, size, options))
			{
				bitmap.ᜁ(stream);
			}
			break;
		}
		// Jpeg and Tiff use the same two-argument encode call but pass different option values.
		case DocImageFormat.Jpeg:
		{
			using (PageBitmap bitmap = RenderPage(page, size, options))
			{
				bitmap.ᜀ(stream, options.ᜋ());
			}
			break;
		}
		case DocImageFormat.Tiff:
		{
			using (PageBitmap bitmap = RenderPage(page, size, options))
			{
				bitmap.ᜀ(stream, options.ᜇ());
			}
			break;
		}
		case DocImageFormat.Emf:
		case DocImageFormat.Wmf:
		{
			ExportMetafile(page, size, options, stream);
			break;
		}
		case DocImageFormat.Gif:
		case DocImageFormat.Icon:
		default:
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("娩䩫ᑭ摯捱歳᭵歷䱹医劽", 16));
		}
	}

	internal static PageBitmap RenderPage(sprᮡ page, SizeF size, ExportOptions options)
	{
		// options.ᜅ() is the target DPI here and also both resolutions of the bitmap, so the
		// horizontal and vertical resolutions always match.
		Size pixelSize = UnitConverter.ScaleSizeToDpi(size, options.ᜂ(), options.ᜅ());
		PageBitmap bitmap = new PageBitmap(pixelSize.Width, pixelSize.Height, options.ᜅ(), options.ᜅ(), options.ᜃ());
		using (GraphicsContext context = new GraphicsContext(bitmap))
		{
			DrawPage(page, context, pixelSize, options);
		}
		// This runs only after the drawing context is disposed, passing a colour built from three
		// option values.
		bitmap.ᜀ(new PageColor(options.ᜉ(), options.ᜁ(), options.ᜆ()));
		return bitmap;
	}

	private static void ExportMetafile(sprᮡ page, SizeF size, ExportOptions options, Stream stream)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		try
		{
			// The 1×1 bitmap at 96 DPI only supplies a device context as the metafile's reference,
			// so the frame is scaled at 96 DPI as well.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(96f, 96f);
			graphics = GraphicsFactory.ᜀ((Image)bitmap);
			hdc = graphics.GetHdc();
			Size pixelSize = UnitConverter.ScaleSizeToDpi(size, options.ᜂ(), 96.0);
			metafile = new Metafile(stream, hdc, new RectangleF(0f, 0f, pixelSize.Width, pixelSize.Height), MetafileFrameUnit.Pixel, options.ᜈ());
			using (GraphicsContext context = new GraphicsContext(metafile))
			{
				DrawPage(page, context, pixelSize, options);
			}
		}
		finally
		{
			// The metafile is disposed first, and the HDC is released on its own Graphics before
			// that Graphics is disposed.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (graphics != null)
			{
				if (hdc != IntPtr.Zero)
				{
					graphics.ReleaseHdc(hdc);
				}
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("斊翫糭禯縱笳丷业䵻佽便倁", 14));
		}
	}

	private static void DrawPage(sprᮡ page, GraphicsContext context, Size pixelSize, ExportOptions options)
	{
		if (page == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("斊翫糭禯縱笳丷业䵻佽便倁", 18));
		}
		if (context == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("敕榖瑲簪紪㥬", 18));
		}
		context.ᜅ();
		if (options.ᜀ())
		{
			context.ᜀ();
		}
		if (options.ᜊ())
		{
			context.ᜃ();
		}
		// After the optional context switches, options.ᜄ() is applied over the full pixel
		// rectangle from the origin.
		context.ᜀ(options.ᜄ(), 0f, 0f, pixelSize.Width, pixelSize.Height);
		context.ᜀ(options.ᜂ());
		// The page content is written last, after all context setup.
		new PageWriter().ᜀ(page, context.ᜆ());
	}
}
