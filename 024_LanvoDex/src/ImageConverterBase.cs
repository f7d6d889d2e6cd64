/*
 * Makes image bytes fit a format that a derived class accepts. NormalizeImage passes supported
 * bytes through unchanged; otherwise it decodes them and re-encodes them through ConvertStream.
 * TransformBytes runs optional attribute-driven processing and then re-encodes the result. The
 * base accepts no format, so derived classes override IsSupportedFormat to choose which formats
 * are kept.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Base;

internal abstract class ImageConverterBase
{
	/// <summary>
	/// The only constructor always replaces this initializer with its argument.
	/// </summary>
	private readonly int quality = 95;

	private readonly IWarningSink warningSink;

	private readonly WarningSourceCore warningSource;

	protected ImageConverterBase(int quality, IWarningSink warningSink, WarningSourceCore warningSource)
	{
		this.quality = quality;
		this.warningSink = warningSink;
		this.warningSource = warningSource;
	}

	internal byte[] NormalizeImage(byte[] data)
	{
		if (!IsSupportedData(data))
		{
			try
			{
				using (BitmapImage image = new BitmapImage(data))
				{
					return ConvertStream(image);
				}
			}
			catch
			{
				// Any decode or conversion failure returns bytes from ReadEmbeddedResourceBytes
				// instead of throwing.
				return GeneralUtils.ReadEmbeddedResourceBytes();
			}
		}
		return data;
	}

	internal byte[] ConvertStream(BitmapImage image)
	{
		MemoryStream memoryStream = new MemoryStream();
		// A supported source format is kept as it is. GIF becomes PNG when PNG is supported.
		// Anything else becomes JPEG at the configured quality.
		if (IsSupportedFormat(image.GetFormat()))
		{
			image.SaveToStream(memoryStream, image.GetFormat());
		}
		else if (image.GetFormat() == FileFormat.Gif && IsSupportedFormat(FileFormat.Png))
		{
			image.SaveToStream(memoryStream, FileFormat.Png);
		}
		else
		{
			image.SaveAsJpeg(memoryStream, quality);
			if (image.GetFormat() != FileFormat.Unknown)
			{
				FileExtensionMapper.mne(image.GetFormat());
			}
		}
		return GeneralUtils.ReadStreamToBytes(memoryStream);
	}

	internal byte[] TransformBytes(byte[] data, ImageAttributes2 attributes)
	{
		try
		{
			// Processing runs only when attributes are given and adso() reports true.
			if (attributes != null && attributes.adso())
			{
				using (BitmapImage image = attributes.adsq(data))
				{
					data = ConvertStream(image);
				}
			}
		}
		catch (Exception)
		{
		}
		// If processing fails, the exception is swallowed and the input bytes are returned
		// unchanged.
		return data;
	}

	internal virtual bool IsSupportedData(byte[] data)
	{
		FileFormat format = ImageFormatHelper.DetectFormat(data);
		return IsSupportedFormat(format);
	}

	internal virtual bool IsSupportedFormat(FileFormat format)
	{
		return false;
	}
}
