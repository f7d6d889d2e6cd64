/*
 * Renders a ShapeElement into a stream, either as a vector metafile or as a raster image.
 * RenderImage checks its arguments and picks a path by ImageType. Emf and Metafile go through
 * WriteMetafile. Bitmap, Png, Jpeg and Tiff are drawn by CreateBitmap and then saved. Both paths
 * get their pixel size from SizeCalculator.GetPixelSize and draw through DrawShape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Net;
using WelriTec.Documents;
internal class ImageWriter
{
	internal static void RenderImage(ShapeElement shape, SizeF size, Stream stream, ImageType type, ExportOptions options)
	{
		if (shape == null)
		{
			throw new ArgumentNullException(ClipboardData.Decode("兣円囥坧埩堫堭埯塱垳壵堷壹坻埽垿堡", 17));
		}
		if (stream == null)
		{
			throw new ArgumentNullException(ClipboardData.Decode("兣円囥坧埩堫堭埯塱垳壵堷壹坻埽垿堡", 17));
		}
		ImageType imageType = type;
		switch (imageType)
		{
		case ImageType.Emf:
		case ImageType.Metafile:
			WriteMetafile(shape, size, options, stream);
			break;
		case ImageType.Bitmap:
		{
			// Each raster case disposes the converter after saving. Bitmap and Png save without
			// options, while Jpeg and Tiff pass encoder options taken from ExportOptions.
			ImageConverter metafile = CreateBitmap(shape, size, options);
			using (metafile)
			{
				metafile.SaveBmp(stream);
			}
			break;
		}
		case ImageType.Png:
		{
			using ImageConverter metafile = CreateBitmap(shape, size, options);
			metafile.SavePng(stream);
			break;
		}
		case ImageType.Jpeg:
		{
			using ImageConverter metafile = CreateBitmap(shape, size, options);
			metafile.Save(stream, options.GetJpegOptions());
			break;
		}
		// Pict, Xaml, DrawingGroup and any unlisted value throw, so output is produced only for
		// the six handled types.
		default:
			throw new InvalidOperationException(ClipboardData.Decode("兣円囥坧埩堫堭埯塱垳壵堷壹坻埽垿堡", 17));
		case ImageType.Tiff:
		{
			using ImageConverter metafile = CreateBitmap(shape, size, options);
			metafile.Save(stream, options.GetTiffOptions());
			break;
		}
		case ImageType.Pict:
		case ImageType.Xaml:
		case ImageType.DrawingGroup:
			throw new InvalidOperationException(ClipboardData.Decode("兣円囥坧埩堫堭埯塱垳壵堷壹坻埽垿堡", 17));
		}
	}

	internal static ImageConverter CreateBitmap(ShapeElement shape, SizeF pageSize, ExportOptions options)
	{
		// The same resolution is used both for the pixel size and for the horizontal and vertical
		// DPI of the image.
		Size size = SizeCalculator.GetPixelSize(pageSize, options.GetScale(), options.GetResolution());
		ImageConverter metafile = new ImageConverter(size.Width, size.Height, options.GetResolution(), options.GetResolution(), options.GetPixelFormat());
		// The canvas is disposed before ApplySettings, so drawing is finished first. The converter
		// is returned undisposed and the caller owns it.
		using (GraphicsCanvas gr = new GraphicsCanvas(metafile))
		{
			DrawShape(shape, gr, size, options);
		}
		metafile.ApplySettings(new EncoderSettings(options.GetEncoderQuality(), options.GetEncoderCompression(), options.GetEncoderColorDepth()));
		return metafile;
	}

	private static void WriteMetafile(ShapeElement shape, SizeF pageSize, ExportOptions options, Stream stream)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		nint hdc = IntPtr.Zero;
		Metafile metafile = null;
		try
		{
			// A 1x1 bitmap at 96 DPI supplies the reference device context. The size below also
			// uses 96, so the metafile frame in pixels matches that reference.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(96f, 96f);
			graphics = GraphicsFactory.FromImage(bitmap);
			hdc = graphics.GetHdc();
			Size size = SizeCalculator.GetPixelSize(pageSize, options.GetScale(), 96.0);
			metafile = new Metafile(stream, hdc, new RectangleF(0f, 0f, size.Width, size.Height), MetafileFrameUnit.Pixel, options.GetEmfType());
			using (GraphicsCanvas gr = new GraphicsCanvas(metafile))
			{
				DrawShape(shape, gr, size, options);
			}
		}
		finally
		{
			// Cleanup runs in reverse order of creation: the metafile is disposed before the HDC
			// is released, and the HDC is released before its Graphics is disposed.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (hdc != IntPtr.Zero && graphics != null)
			{
				graphics.ReleaseHdc(hdc);
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
		if (stream == null)
		{
			throw new ArgumentNullException(ClipboardData.Decode("兣円囥坧埩堫堭埯塱垳壵堷壹坻埽垿堡", 11));
		}
	}

	private static void DrawShape(ShapeElement shape, GraphicsCanvas canvas, Size size, ExportOptions options)
	{
		if (shape == null)
		{
			throw new ArgumentNullException(ClipboardData.Decode("兣円囥坧埩堫堭埯塱垳壵堷壹坻埽垿堡", 0));
		}
		if (canvas == null)
		{
			throw new ArgumentNullException(ClipboardData.Decode("兣円囥坧埩堫堭埯塱垳壵堷壹坻埽垿堡", 0));
		}
		// Reset comes first, so the antialiasing, clearing and transform below all apply to a
		// freshly reset canvas.
		canvas.Reset();
		if (options.IsAntiAliasing())
		{
			canvas.EnableAntiAliasing();
		}
		if (options.IsClearRequired())
		{
			canvas.Clear();
		}
		// The background is filled before ScaleTransform, so it covers the full unscaled pixel
		// area. The shape is drawn after scaling, on top of it.
		canvas.FillRectangle(options.GetBackgroundColor(), 0f, 0f, size.Width, size.Height);
		canvas.ScaleTransform(options.GetScale());
		ContentWriter writer = new ContentWriter();
		writer.ihg(shape, canvas.GetContext());
	}
}
