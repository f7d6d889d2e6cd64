// Written from its caller ShapeImporter.WriteShapeOptions (the picture of a VML fill, stored on the shape as
// property 4111) and the same statement in its renderings: ImageHolder.NormalizeImageBytes (ShapeAttributeMapper.2:60, also
// ImageHolder.SetRawBytes), ColorModeResolver.Resolve (ShapeImporter2.3:63) and 055 ImageStreamHelper.ConvertImageBytes (its
// Data setter). ImageHolder and ImageStreamHelper are out (LanvoDex image internals), ColorModeResolver is held nowhere.
// As they do: image bytes of the formats a Word document keeps as they are (EMF, WMF, PICT, JPEG, PNG) are returned unchanged,
// bytes of any other format are converted to PNG (here with System.Drawing; the format found by the built ImageHelper).
// Left out: the twins' orientation step for the kept formats (055 ImageFormatDetector.HasOrientation/ApplyOrientation,
// ImageHolder ImageIo.CheckHeaderBytes/LoadImageAs/LoadBlankStreamBytes): the two renderings do not agree and ImageHolder's
// is garbled, so a kept image keeps its bytes unrotated.
using System.Drawing;
using System.IO;
using ImageFormat = WelriTec.Documents.ImageFormat;

internal class FormatResolver
{
	private FormatResolver()
	{
	}

	/// <summary>
	/// Keeps image data of the formats a document holds natively and converts data of other formats to PNG.
	/// </summary>
	internal static byte[] FromImageBytes(byte[] bytes)
	{
		if (IsNativeFormat(ImageHelper.GetImageFormat(bytes)))
		{
			return bytes;
		}
		using (MemoryStream source = new MemoryStream(bytes))
		{
			using (Image image = Image.FromStream(source))
			{
				using (MemoryStream stream = new MemoryStream())
				{
					image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
					bytes = stream.ToArray();
				}
			}
		}
		return bytes;
	}

	private static bool IsNativeFormat(ImageFormat format)
	{
		switch (format)
		{
			case ImageFormat.Emf:
			case ImageFormat.Wmf:
			case ImageFormat.Pict:
			case ImageFormat.Jpeg:
			case ImageFormat.Png:
				return true;
			default:
				return false;
		}
	}
}
