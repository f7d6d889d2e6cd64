/*
 * Writes bitmaps as TIFF through the GDI+ encoder, optionally with several pages. Save encodes the
 * first frame and keeps the image and encoder parameters. AppendFrame then adds pages and Commit
 * finishes the file, so calls must run Save, any AppendFrame calls, then Commit. CCITT compression
 * needs bilevel images, so frames are binarized first except on Mono.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Drawing.Images;

internal class TiffImageWriter : IDisposable
{
	/// <summary>
	/// Only the five listed compression values have an entry; for any other value the lookup
	/// returns null and the cast in GetEncoderValue fails.
	/// </summary>
	private static readonly Hashtable compressionValues;

	private TiffCompressionCore compression;

	private EncoderParameters encoderParameters;

	private Image image;

	private bool ownsImage;

	static TiffImageWriter()
	{
		compressionValues = new Hashtable();
		compressionValues.Add(TiffCompressionCore.None, EncoderValue.CompressionNone);
		compressionValues.Add(TiffCompressionCore.Rle, EncoderValue.CompressionRle);
		compressionValues.Add(TiffCompressionCore.Lzw, EncoderValue.CompressionLZW);
		compressionValues.Add(TiffCompressionCore.Ccitt3, EncoderValue.CompressionCCITT3);
		compressionValues.Add(TiffCompressionCore.Ccitt4, EncoderValue.CompressionCCITT4);
	}

	public void Dispose()
	{
		if (ownsImage && image != null)
		{
			image.Dispose();
			image = null;
		}
		GC.SuppressFinalize(this);
	}

	public void Save(Bitmap bitmap, Stream stream, TiffCompressionCore compression, bool multiFrame)
	{
		this.compression = compression;
		image = PrepareBitmap(bitmap, compression);
		// When the bitmap was binarized, the copy is owned here and freed by Dispose; the caller's
		// bitmap is never disposed.
		ownsImage = (image != bitmap);
		ImageCodecInfo imageCodecInfo = ImageCodecs.GetEncoder(ImageFormat.Tiff);
		encoderParameters = CreateEncoderParameters(compression, multiFrame);
		image.Save(stream, imageCodecInfo, encoderParameters);
	}

	public void AppendFrame(BitmapImage frame)
	{
		Bitmap source = frame.GetBitmap();
		Bitmap page = PrepareBitmap(source, compression);
		// With multiFrame, slot 0 holds the SaveFlag; switching it to FrameDimensionPage makes
		// SaveAdd append this page.
		encoderParameters.Param[0] = new EncoderParameter(encoderParameters.Param[0].Encoder, (long)EncoderValue.FrameDimensionPage);
		image.SaveAdd(page, encoderParameters);
		// A binarized page is a temporary copy, so it is disposed once it has been written.
		if (page != source)
		{
			page.Dispose();
		}
	}

	public void Commit()
	{
		// Flush closes the multi-frame file, so it must follow the last AppendFrame.
		encoderParameters.Param[0] = new EncoderParameter(encoderParameters.Param[0].Encoder, (long)EncoderValue.Flush);
		image.SaveAdd(encoderParameters);
	}

	private static Bitmap PrepareBitmap(Bitmap bitmap, TiffCompressionCore compression)
	{
		switch (compression)
		{
		case TiffCompressionCore.Ccitt3:
		case TiffCompressionCore.Ccitt4:
			// Any pixel format other than 1bpp indexed is converted by ImageBinarizer.
			if (!PlatformInfo.IsMono() && bitmap.PixelFormat != PixelFormat.Format1bppIndexed)
			{
				bitmap = new ImageBinarizer().ToBinaryBitmap(bitmap);
			}
			break;
		}
		return bitmap;
	}

	private static EncoderParameters CreateEncoderParameters(TiffCompressionCore compression, bool multiFrame)
	{
		EncoderParameter encoderParameter = new EncoderParameter(Encoder.Compression, (long)GetEncoderValue(compression));
		if (multiFrame)
		{
			// The SaveFlag goes in slot 0 because AppendFrame and Commit overwrite Param[0] and
			// leave the compression in slot 1.
			return new EncoderParameters(2)
			{
				Param = 
				{
					[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame),
					[1] = encoderParameter
				}
			};
		}
		return new EncoderParameters
		{
			Param = 
			{
				[0] = encoderParameter
			}
		};
	}

	private static EncoderValue GetEncoderValue(TiffCompressionCore compression)
	{
		return (EncoderValue)compressionValues[compression];
	}
}
