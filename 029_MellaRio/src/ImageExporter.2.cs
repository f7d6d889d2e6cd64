/*
 * Writes a rendered sheet bitmap to a stream as an encoded image, or hands it back as a Bitmap.
 * Convert and RenderBitmap both choose between two paths by IncludeBehindSheetObjects. With it
 * set, the vector renderer is drawn into an in-memory EMF through a MetafileExporter with dual
 * EMF+ rendering, and ScaleToDpi later rasterises that EMF at the setting's DPI in place of the
 * bitmap. Without it, the supplied renderer's Render is called and the bitmap is used unchanged.
 * m_emfStream carries the metafile from the render step to ScaleToDpi, so rendering must come
 * first.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ImageExporter : ImageExporterBase
{
	/// <summary>
	/// Bitmap that is encoded or returned; Dispose releases it, and ScaleToDpi may dispose it when
	/// it builds a replacement.
	/// </summary>
	private Bitmap image;
	private ImageFormat imageFormat;
	private ConverterSetting converterSetting;
	/// <summary>
	/// Destination for Convert; when it is null, Convert returns without rendering anything.
	/// </summary>
	private Stream endStream;
	/// <summary>
	/// Set only on the behind-sheet path; ScaleToDpi reads it from the start and closes it.
	/// </summary>
	private Stream m_emfStream;
	private ElementBase m_graphicsRenderer;

	internal ImageExporter( Graphics graphics, Bitmap image, ImageFormat imageFormat, ConverterSetting setting, Stream stream, ElementBase vectorGraphicsRenderer )
		: base( graphics )
	{
		this.image = image;
		this.imageFormat = imageFormat;
		// A null setting is replaced by a default one, so later reads of converterSetting need no
		// null check.
		if ( setting != null )
		{
			converterSetting = setting;
		}
		else
		{
			converterSetting = new ConverterSetting();
		}

		endStream = stream;
		m_emfStream = null;
		m_graphicsRenderer = vectorGraphicsRenderer;
	}

	#region ImageExporterBase Members

	public override void Convert()
	{
		if ( image == null )
		{
			return;
		}
		if ( endStream == null )
		{
			return;
		}
		try
		{
			if ( converterSetting.IncludeBehindSheetObjects )
			{
				m_emfStream = new MemoryStream();
				ConverterSetting emfSetting = null;
				// The EMF is rendered at the bitmap's pixel size, with a null setting, into the
				// memory stream that ScaleToDpi reads back.
				Canvas renderer = ImageExporter2.ExportImage( ImageExporter2.ExportMode, image.Width, image.Height, ImageFormat.Emf, emfSetting, m_emfStream, m_graphicsRenderer );
				((MetafileExporter)renderer).UseEmfPlusDualRender = true;
				renderer.Render();
				ConvertNormalImage( image, endStream );
			}
			else
			{
				m_graphicsRenderer.Render();
				ConvertNormalImage( image, endStream );
			}
		}
		finally
		{
			// Close runs in finally, so it also happens when rendering or encoding throws.
			Close();
		}
	}

	/// <summary>
	/// On the behind-sheet path the result is a new bitmap built from the EMF, and ScaleToDpi
	/// disposes the original image. Otherwise the image field itself is returned.
	/// </summary>
	public override Bitmap RenderBitmap()
	{
		Bitmap result = null;
		if ( image == null )
		{
			return null;
		}

		try
		{
			if ( converterSetting.IncludeBehindSheetObjects )
			{
				m_emfStream = new MemoryStream();
				ConverterSetting emfSetting = null;
				Canvas renderer = ImageExporter2.ExportImage( ImageExporter2.ExportMode, image.Width, image.Height, ImageFormat.Emf, emfSetting, m_emfStream, m_graphicsRenderer );
				((MetafileExporter)renderer).UseEmfPlusDualRender = true;
				renderer.Render();
				result = ScaleToDpi( image );
			}
			else
			{
				m_graphicsRenderer.Render();
				result = image;
			}
		}
		finally
		{
			CloseStream();
		}
		return result;
	}

	public override void DisposeGraphics()
	{
		if ( graphics != null )
		{
			graphics.Dispose();
			graphics = null;
		}
	}

	/// <summary>
	/// Releases the bitmap and the streams; the Graphics is released separately by DisposeGraphics.
	/// </summary>
	public override void Dispose()
	{
		if ( image != null )
		{
			image.Dispose();
			image = null;
		}
		CloseStream();
	}

	#endregion

	/// <summary>
	/// JPEG and TIFF have their own encoders. Any other format is saved through ScaleToDpi. When
	/// ScaleToDpi returns its input unchanged, the Dispose below releases the caller's bitmap
	/// itself.
	/// </summary>
	private void ConvertNormalImage( Bitmap bitmap, Stream stream )
	{
		Bitmap bitmap1 = null;

		if ( imageFormat == ImageFormat.Jpeg )
		{
			ConvertToJepegFormat( bitmap, stream );
		}
		else if ( imageFormat == ImageFormat.Tiff )
		{
			ConvertToTiffFormat( bitmap, stream );
		}
		else
		{
			bitmap1 = ScaleToDpi( bitmap );
			bitmap1.Save( stream, imageFormat );
			bitmap1.Dispose();
		}
	}

	private void ConvertToJepegFormat( Bitmap bitmap, Stream stream )
	{
		ConverterSetting setting = converterSetting;

		int quality = setting.JPEGQuality;

		// Quality must lie between 0 and 100 inclusive; a value outside that range throws before
		// anything is written.
		if ( quality < 0 )
		{
			throw new ArgumentOutOfRangeException( RecordTableEnumerator.b( "", 11 ) );
		}
		if ( quality > 100 )
		{
			throw new ArgumentOutOfRangeException( RecordTableEnumerator.b( "", 11 ) );
		}
		EncoderParameter encoderParam = new EncoderParameter( Encoder.Quality, setting.JPEGQuality );
		// GetEncoder returns null when no installed codec has this MIME type.
		ImageCodecInfo codecInfo = GetEncoder( "image/jpeg" );
		EncoderParameters encoders1 = new EncoderParameters( 1 );
		encoders1.Param[0] = encoderParam;
		Bitmap newBitmap = ScaleToDpi( bitmap );

		newBitmap.Save( stream, codecInfo, encoders1 );
		newBitmap.Dispose();
	}

	private void ConvertToTiffFormat( Bitmap bitmap, Stream stream )
	{
		ConverterSetting setting = converterSetting;
		EncoderValue encoderValue = EncoderValue.CompressionLZW;
		bool flag = false;
		Bitmap bitmap1 = null;
		if ( flag )
		{
			Bitmap bitmap2 = Convert24bppRGBTo32bppARGB( bitmap );
			bitmap1 = Convert32bppARGBTo1bppBW( bitmap2, setting );
		}
		else
		{
			// The bitmap is copied into a 32bpp ARGB bitmap, which is then saved with LZW
			// compression and disposed. The input bitmap is left to the caller.
			bitmap1 = Convert24bppRGBTo32bppARGB( bitmap );
		}

		ImageCodecInfo encoder = GetEncoder( "image/tiff" );
		Encoder encoder1 = Encoder.Compression;
		EncoderParameters encoders1 = new EncoderParameters( 1 );
		EncoderParameter encoderParam = new EncoderParameter( encoder1, (int)encoderValue );
		encoders1.Param[0] = encoderParam;
		bitmap1.Save( stream, encoder, encoders1 );
		bitmap1.Dispose();
	}


	/// <summary>
	/// Returns its input unchanged unless the behind-sheet setting is on and an EMF stream exists.
	/// Otherwise it returns a new 32bpp bitmap drawn from the EMF and disposes the input.
	/// </summary>
	internal Bitmap ScaleToDpi( Bitmap bitmap )
	{
		ConverterSetting setting = converterSetting;
		Stream stream = m_emfStream;
		if ( !setting.IncludeBehindSheetObjects )
		{
			return bitmap;
		}
		if ( stream == null )
		{
			return bitmap;
		}

		// Rewinds so that the metafile is read from its start, wherever rendering left the
		// position.
		stream.Seek( 0, SeekOrigin.Begin );
		Image emfImage = Image.FromStream( stream );

		// The EMF size is rescaled from the screen DPI to the target DPI, and adding 0.5 rounds to
		// nearest. For example, an EMF 1000 wide with XDpi 192 and DpiX 96 gives 1000*192/96+0.5 =
		// 2000.5, so the width is 2000.
		int width = (int)( emfImage.Width * setting.XDpi / graphics.DpiX + 0.5f );
		int height = (int)( emfImage.Height * setting.YDpi / graphics.DpiY + 0.5f );
		Bitmap pngBitmap = new Bitmap( width, height, PixelFormat.Format32bppArgb );
		pngBitmap.SetResolution( setting.XDpi, setting.YDpi );
		Graphics g = Graphics.FromImage( (Image)pngBitmap );
		try
		{
			g.DrawImage( emfImage, 0, 0, pngBitmap.Width, pngBitmap.Height );
		}
		finally
		{
			if ( g != null )
			{
				((IDisposable)g).Dispose();
			}
		}

		// The stream is closed only after drawing, because an Image loaded with FromStream reads
		// from its stream while it is in use.
		stream.Close();
		if ( bitmap != null )
		{
			bitmap.Dispose();
		}

		return pngBitmap;
	}

	/// <summary>
	/// Draws the source unscaled into a new 32bpp ARGB bitmap with the same resolution. The caller
	/// owns the result, and the source is not disposed.
	/// </summary>
	private Bitmap Convert24bppRGBTo32bppARGB( Bitmap bitmap )
	{
		Bitmap newBitmap = new Bitmap( bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb );
		newBitmap.SetResolution( bitmap.HorizontalResolution, bitmap.VerticalResolution );
		Graphics grap = Graphics.FromImage( (Image)newBitmap );
		grap.DrawImageUnscaled( bitmap, 0, 0 );
		grap.Dispose();
		return newBitmap;
	}

	private Bitmap Convert32bppARGBTo1bppBW( Bitmap bitmap, ConverterSetting setting )
	{
		if ( bitmap == null )
		{
			return bitmap;
		}

		Bitmap pieceImage = null;
		if ( bitmap.PixelFormat == PixelFormat.Format32bppArgb )
		{
			pieceImage = bitmap;
		}
		else
		{
			pieceImage = new Bitmap( bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb );
			pieceImage.SetResolution( setting.XDpi, setting.YDpi );
			Graphics g = Graphics.FromImage( (Image)pieceImage );
			try
			{
				g.DrawImageUnscaled( bitmap, 0, 0 );
			}
			finally
			{
				if ( g != null )
				{
					((IDisposable)g).Dispose();
				}
			}
		}

		BitmapData pieceImageData = pieceImage.LockBits( new Rectangle( 0, 0, pieceImage.Width, pieceImage.Height ), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb );
		int size = pieceImageData.Stride * pieceImageData.Height;
		byte[] pieceImageBytes = new byte[size];
		Marshal.Copy( pieceImageData.Scan0, pieceImageBytes, 0, size );
		pieceImage.UnlockBits( pieceImageData );
		Bitmap newbitmap = new Bitmap( pieceImage.Width, pieceImage.Height, PixelFormat.Format1bppIndexed );
		newbitmap.SetResolution( setting.XDpi, setting.YDpi );

		//新图指定区域锁定
		BitmapData newbitmapData = newbitmap.LockBits( new Rectangle( 0, 0, newbitmap.Width, newbitmap.Height ), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed );
		size = newbitmapData.Stride * newbitmapData.Height;
		byte[] newbitmapBytes = new byte[size];
		int pieceImageHeight = pieceImage.Height;
		int pieceImageWidth = pieceImage.Width;
		int threshold = 500;
		for ( int row = 0; row < pieceImageHeight; row++ )
		{
			int sourceOffset = row * pieceImageData.Stride;
			int offset = row * newbitmapData.Stride;
			byte b2 = 0;
			int b = 128;
			for ( int column = 0; column < pieceImageWidth; column++ )
			{
				int grey = pieceImageBytes[sourceOffset + 1] + pieceImageBytes[sourceOffset + 2] + pieceImageBytes[sourceOffset + 3];
				if ( grey > threshold )
				{
					b2 += (byte)b;
				}
				if ( b == 1 )
				{
					newbitmapBytes[offset] = b2;
					offset++;
					b2 = 0;
					b = 128;
				}
				else
				{
					b >>= 1;
				}
				sourceOffset += 4;
			}
			if ( b != 128 )
			{
				newbitmapBytes[offset] = b2;
			}
		}

		Marshal.Copy( newbitmapBytes, 0, newbitmapData.Scan0, size );
		newbitmap.UnlockBits( newbitmapData );
		if ( pieceImage != bitmap )
		{
			pieceImage.Dispose();
		}
		return newbitmap;
	}

	/// <summary>
	/// Searches the installed encoders by exact MIME string and returns the first match, or null if
	/// none matches.
	/// </summary>
	private ImageCodecInfo GetEncoder( string mimeType )
	{
		ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
		for ( int i = 0; i < codecs.Length; i++ )
		{
			if ( codecs[i].MimeType == mimeType )
			{
				return codecs[i];
			}
		}
		return null;
	}
}
