/*
 * Draws a chart page into a metafile written to the output stream. A 1x1 bitmap supplies the
 * reference device context. The frame is sized in pixels from the page's size in inches. After
 * drawing, the output stream is rewound to the start.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class MetafileRenderer
{
	internal static void RenderToMetafile(CellRecordWriter4 page, Stream output, ChartCanvas options, ConverterSetting setting)
	{
		int[] size = new int[2]
		{
			1,
			1
		};
		Bitmap image = BitmapFactory.Create(1, 1);
		// Converts inches to pixels at 96 per inch, rounds up and adds one pixel; for 2.51 inches,
		// 240.96 + 0.999 truncates to 241, and adding one gives 242.
		size[0] = (int)(page.WidthInInches * 96.0 + 0.99900001287460327) + 1;
		size[1] = (int)(page.HeightInInches * 96.0 + 0.99900001287460327) + 1;
		Rectangle rectangle = new Rectangle(0, 0, size[0], size[1]);
		Graphics graphics = Graphics.FromImage(image);
		System.IntPtr hdc = graphics.GetHdc();
		using (Metafile metafile = new Metafile(output, hdc, rectangle, MetafileFrameUnit.Pixel))
		{
			Graphics metafileGraphics = Graphics.FromImage(metafile);
			try
			{
				// The frame is measured in pixels, but the renderer draws in points.
				metafileGraphics.PageUnit = GraphicsUnit.Point;
				metafileGraphics.Clear(Color.White);
				ChartPainter2 renderer = (ChartPainter2)options;
				renderer.IsMetafileOutput = true;
				renderer.ImageFormat = setting.ChartImageType;
				renderer.Render((ChartPageData)page, metafileGraphics);
				options.Complete();
				metafileGraphics.Save();
			}
			finally
			{
				metafileGraphics.Dispose();
			}
		}
		// The device context is released only after the metafile that used it has been disposed.
		graphics.ReleaseHdc(hdc);
		graphics.Dispose();
		image.Dispose();
		// Rewinds the output so it is read from the start, which requires a seekable stream.
		output.Seek(0L, SeekOrigin.Begin);
	}
}
