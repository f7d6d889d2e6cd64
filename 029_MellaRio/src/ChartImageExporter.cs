/*
 * Renders a chart canvas into a metafile written to the given stream, drawing in points on a white
 * background, then rewinds the stream.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal class ChartImageExporter
{
	internal static void WriteMetafile(ImageRenderer renderer, Stream stream, ChartCanvas canvas, ConverterSetting setting)
	{
		int[] size = new int[2] { 1, 1 };
		Bitmap image = ImageHelper.CreateArgbBitmap(1, 1);
		// Scales the margin by 96, adds just under one, truncates, then adds one: 2.5 gives
		// 240.999, then 240, then 241 pixels.
		size[0] = (int)(renderer.LeftMargin * 96.0 + 0.9990000128746033) + 1;
		size[1] = (int)(renderer.TopMargin * 96.0 + 0.9990000128746033) + 1;
		Rectangle frameRect = new Rectangle(0, 0, size[0], size[1]);
		Graphics graphics = Graphics.FromImage(image);
		IntPtr hdc = graphics.GetHdc();
		Metafile metafile = new Metafile(stream, hdc, frameRect, MetafileFrameUnit.Pixel);
		Graphics graphics2 = Graphics.FromImage(metafile);
		graphics2.PageUnit = GraphicsUnit.Point;
		graphics2.Clear(Color.White);
		ChartPainter2 painter = (ChartPainter2)canvas;
		painter.IsMetafileOutput = true;
		painter.ImageFormat = setting.ChartImageType;
		painter.Render(renderer, graphics2);
		canvas.Complete();
		graphics2.Save();
		graphics2.Dispose();
		metafile.Dispose();
		// The device context is released only after the metafile created from it has been
		// disposed.
		graphics.ReleaseHdc(hdc);
		graphics.Dispose();
		image.Dispose();
		stream.Seek(0L, SeekOrigin.Begin);
	}
}
