/*
 * Renders a page into an EMF metafile written to a caller-supplied stream, then rescales the
 * header fields of the written stream from the reference device's resolution to the DPI in the
 * converter settings. Convert creates a metafile over the device context of a 1x1 bitmap, installs
 * its Graphics as the drawing backend and lets the context render into it. When
 * ConvertToProfessional is set, that first recording goes to a memory stream instead. It is loaded
 * back as an image and redrawn at a DPI-scaled size into a second metafile on the output stream.
 * Either way, the header rewrite runs before the output stream is rewound for the caller.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class EmfPageExporter : EmfExporterBase
{
	/// <summary>
	/// EmfOnly makes every metafile created here record plain EMF records.
	/// </summary>
	private static readonly EmfType emfType = EmfType.EmfOnly;

	private int width;
	private int height;
	private ConverterSetting setting;
	private Stream outputStream;
	private ConverterContext sink;
	private bool isCancelled;
	private Graphics targetGraphics;

	internal EmfPageExporter(int width, int height, ConverterSetting setting, Stream outputStream, ConverterContext sink)
	{
		this.outputStream = outputStream;
		this.width = width;
		this.height = height;
		// A null setting is replaced by defaults, so later reads of XDpi, YDpi and
		// ConvertToProfessional need no null checks.
		this.setting = setting ?? new ConverterSetting();
		this.sink = sink;
	}

	public override void Convert()
	{
		// With no output stream nothing is recorded and OnConverted is not raised.
		if (outputStream == null)
		{
			return;
		}
		MemoryStream destTiff = null;
		Bitmap bitmap = null;
		Graphics standardGraphics = null;
		IntPtr handle = IntPtr.Zero;
		Metafile metafile = null;
		try
		{
			// The 1x1 bitmap only supplies a reference device context whose handle each Metafile
			// constructor needs.
			bitmap = new Bitmap(1, 1);
			standardGraphics = Graphics.FromImage(bitmap);
			handle = standardGraphics.GetHdc();
			if (!isCancelled && setting.ConvertToProfessional)
			{
				destTiff = new MemoryStream();
				metafile = new Metafile(destTiff, handle, RectangleF.FromLTRB(0, 0, width, height), MetafileFrameUnit.Pixel, emfType);
			}
			else
			{
				metafile = new Metafile(outputStream, handle, RectangleF.FromLTRB(0, 0, width, height), MetafileFrameUnit.Pixel, emfType);
			}
			targetGraphics = Graphics.FromImage(metafile);
			// The backend must be set before sink.Render, because rendering draws through it into
			// the metafile.
			SetBackend(new GraphicsTarget(targetGraphics));
			// Color.Empty has all channels zero, so this fill covers the full page rectangle with
			// a transparent colour.
			targetGraphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, width, height);
			sink.Render();
		}
		finally
		{
			// The metafile is disposed before the stream is read or rewritten, which ends its
			// recording first.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (handle != IntPtr.Zero)
			{
				standardGraphics.ReleaseHdc(handle);
			}
			if (standardGraphics != null)
			{
				standardGraphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			// The professional path rewinds the memory stream so Image.FromStream reads it from
			// the start. The plain path rescales the output header instead.
			if (!isCancelled && setting.ConvertToProfessional)
			{
				destTiff.Seek(0, SeekOrigin.Begin);
			}
			else
			{
				ResizeOrinialStream(outputStream);
				outputStream.Seek(0, SeekOrigin.Begin);
			}
			OnConverted();
		}

		if (isCancelled || !setting.ConvertToProfessional || destTiff == null)
		{
			return;
		}

		Graphics g = null;
		try
		{
			bitmap = new Bitmap(1, 1);
			standardGraphics = Graphics.FromImage(bitmap);
			handle = standardGraphics.GetHdc();
			Image image = Image.FromStream(destTiff);
			// For example, an 800-pixel-wide image with XDpi 300 and a bitmap resolution of 96
			// gives 800*300/96 + 0.5 = 2500.5, truncated to 2500.
			int imageWidth = (int) (image.Width*setting.XDpi/bitmap.HorizontalResolution + 0.5f);
			int imageHeight = (int) (image.Height*setting.YDpi/bitmap.VerticalResolution + 0.5f);
			metafile = new Metafile(outputStream, handle, RectangleF.FromLTRB(0, 0, imageWidth, imageHeight),
				MetafileFrameUnit.Pixel, emfType);

			g = Graphics.FromImage(metafile);
			g.DrawImage(image, 0, 0, imageWidth, imageHeight);
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (handle != IntPtr.Zero)
			{
				standardGraphics.ReleaseHdc(handle);
			}
			if (standardGraphics != null)
			{
				standardGraphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}

			ResizeOrinialStream(outputStream);
			outputStream.Seek(0, SeekOrigin.Begin);

			if (g != null)
			{
				g.Dispose();
				g = null;
			}
			if (destTiff != null)
			{
				destTiff.Close();
				destTiff = null;
			}
		}
	}

	/// <summary>
	/// Reads four ints at byte offset 8, four at offset 24 and two pairs at offsets 72 and 80 of
	/// the EMF header. From the pairs it derives the reference device's pixels per inch. The ints
	/// at 8 and 24 are multiplied by the ratio of that resolution to the setting DPI, and the pair
	/// at 72 is divided by it.
	/// </summary>
	private void ResizeOrinialStream(Stream stream)
	{
		stream.Seek(8, SeekOrigin.Begin);
		byte[] buffer = new byte[16];
		stream.Read(buffer, 0, 16);

		int ilOrigWidth = BitConverter.ToInt32(buffer, 0);
		int ilOrigHeight = BitConverter.ToInt32(buffer, 4);
		int ilImgWidthInPixel = BitConverter.ToInt32(buffer, 8);
		int ilImgHeightInPixel = BitConverter.ToInt32(buffer, 12);
		stream.Seek(24, SeekOrigin.Begin);
		byte[] buffer2 = new byte[16];
		stream.Read(buffer2, 0, 16);

		int ilX = BitConverter.ToInt32(buffer2, 0);
		int ilY = BitConverter.ToInt32(buffer2, 4);
		int ilWidth = BitConverter.ToInt32(buffer2, 8);
		int ilHeight = BitConverter.ToInt32(buffer2, 12);

		stream.Seek(72, SeekOrigin.Begin);
		byte[] buffer3 = new byte[8];
		stream.Read(buffer3, 0, 8);

		int ilDesWidth1 = BitConverter.ToInt32(buffer3, 0);
		int ilDesHeight1 = BitConverter.ToInt32(buffer3, 4);

		byte[] buffer4 = new byte[8];
		stream.Read(buffer4, 0, 8);

		int ilDesWidth2 = BitConverter.ToInt32(buffer4, 0);
		int ilDesHeight2 = BitConverter.ToInt32(buffer4, 4);

		// For example, 1920 units over 508 gives 1920 / (508/25.4) = 96. With XDpi 192 the ratio
		// is 0.5, so a value of 400 at offset 8 becomes 200 and the 1920 at offset 72 becomes
		// 3840.
		float fckX = ilDesWidth1 / (ilDesWidth2 / 25.4f);
		float fckY = ilDesHeight1 / (ilDesHeight2 / 25.4f);

		float fckRatioX = fckX / setting.XDpi;
		float fckRatioY = fckY / setting.YDpi;


		stream.Seek(8, SeekOrigin.Begin);
		stream.Write(BitConverter.GetBytes((int)(ilOrigWidth * fckRatioX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)(ilOrigHeight * fckRatioY)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)(ilImgWidthInPixel * fckRatioX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)(ilImgHeightInPixel * fckRatioY)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)(ilX * fckRatioX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)(ilY * fckRatioY)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)(ilWidth * fckRatioX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)(ilHeight * fckRatioY)), 0, 4);


		stream.Seek(72, SeekOrigin.Begin);
		stream.Write(BitConverter.GetBytes((int)(ilDesWidth1 / fckRatioX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)(ilDesHeight1 / fckRatioY)), 0, 4);
	}

	/// <summary>
	/// Always throws, because this exporter only yields a metafile stream and never a bitmap.
	/// </summary>
	public override Bitmap GetBitmap()
	{
		throw new InvalidOperationException(CellsColor.b("ΜΓȼӘܔࠚ", 4));
	}

	/// <summary>
	/// Releases the Graphics created over the metafile in Convert. Nulling it makes repeated calls
	/// do nothing.
	/// </summary>
	public override void DisposeGraphics()
	{
		if (targetGraphics != null)
		{
			targetGraphics.Dispose();
			targetGraphics = null;
		}
	}

	public override void Finish()
	{
		FinishCore();
	}
}
