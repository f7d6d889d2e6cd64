/*
 * Maps shape and line-style enumerations to their System.Drawing.Drawing2D counterparts, and
 * prepares a picture's bytes for output. GetPictureBytes returns the stored bytes unchanged after
 * any of three early checks on the image info, the image record or the computed size. Otherwise
 * EMF and WMF data is first rendered to PNG. The bytes are then reloaded, given the color mode,
 * brightness and contrast built by GetImageInfo, and re-encoded in the format chosen by
 * ToFileFormat.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Images;

internal class FormatMapper
{
	/// <summary>
	/// Returns true when either dimension is zero: 5×0 gives true, 5×3 gives false.
	/// </summary>
	internal static bool IsEmptySize(SizeF size)
	{
		if (size.Width != 0f)
		{
			return size.Height == 0f;
		}
		return true;
	}

	internal static bool IsImageShape(ShapeObject shape)
	{
		ShapeType type = shape.ShapeType;
		return type == ShapeType.OleObject || type == ShapeType.Image || type == ShapeType.OleControl;
	}

	internal static LineJoin ToLineJoin(Align join)
	{
		switch (join)
		{
		case Align.Bevel:
			return LineJoin.Bevel;
		case Align.Miter:
			return LineJoin.Miter;
		case Align.Round:
			return LineJoin.Round;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	internal static LineCap ToLineCap(EffectType cap)
	{
		switch (cap)
		{
		case EffectType.Flat:
			return LineCap.Flat;
		case EffectType.Round:
			return LineCap.Round;
		case EffectType.Square:
			return LineCap.Square;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// DashCap has no square cap, so Square maps to Flat, the same as Flat does; any value not
	/// listed throws.
	/// </summary>
	internal static DashCap ToDashCap(EffectType cap)
	{
		switch (cap)
		{
		case EffectType.Flat:
			return DashCap.Flat;
		case EffectType.Round:
			return DashCap.Round;
		case EffectType.Square:
			return DashCap.Flat;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	internal static byte[] GetPictureBytes(DocPicture picture)
	{
		byte[] bytes = picture.ImageBytes;
		ImageInfo info = GetImageInfo(picture);
		if (info.__n4e07408562bedb8b60ce05c1())
		{
			return bytes;
		}
		if (!picture.ImageRecord.lqp())
		{
			return bytes;
		}
		SizeF size = picture.Size;
		// Each dimension is truncated to int before the multiplication, so fractions are dropped:
		// a width of 10.7 becomes 10 * 12700 = 127000.
		ImageSize imageSize = new ImageSize((int)size.Width * 12700, (int)size.Height * 12700);
		if (ImageLoader.__n5feceb66ffc86f38d952786c(imageSize.WidthPixels, imageSize.HeightPixels))
		{
			return bytes;
		}
		ImageFormatKind format = BlobCodec.jli(picture.ImageRecord.lqm());
		Codec codec = ColorModeResolver.uaz(format);
		// Metafiles are rendered using the image size's resolutions and are then treated as PNG,
		// so the re-encode step writes a raster format.
		if (codec == Codec.Emf || codec == Codec.Wmf)
		{
			bytes = GraphicsFactory.__n5feceb66ffc86f38d952786c(bytes, new SizeF((float)imageSize.HorizontalResolution, (float)imageSize.VerticalResolution));
			format = ImageFormatKind.Png;
		}
		using (ImageLoader2 loader = new ImageLoader2(bytes))
		{
			// The loader gets the color mode, brightness and contrast first, then writes into the
			// memory stream, whose contents replace bytes.
			loader.__nef2d127de37b942baad06145(info);
			using (MemoryStream stream = new MemoryStream())
			{
				loader.__nef2d127de37b942baad06145((Stream)stream, ToFileFormat(format));
				bytes = FileHelper.__n5feceb66ffc86f38d952786c((Stream)stream);
			}
		}
		return bytes;
	}

	/// <summary>
	/// Jpeg, Png and Tiff each get their own file format, and every other kind shares the default
	/// branch.
	/// </summary>
	private static FileFormat ToFileFormat(ImageFormatKind format)
	{
		switch (format)
		{
		case ImageFormatKind.Jpeg:
			return (FileFormat)5;
		case ImageFormatKind.Png:
			return (FileFormat)6;
		case ImageFormatKind.Tiff:
			return (FileFormat)8;
		default:
			return (FileFormat)7;
		}
	}

	/// <summary>
	/// BiLevel takes precedence over GrayScale when both are set, and neither leaves the default
	/// mode 0. Brightness and contrast come from picture properties 265 and 264, and each passes
	/// through two unit conversions.
	/// </summary>
	private static ImageInfo GetImageInfo(DocPicture picture)
	{
		ImageColorModeCore colorMode = (ImageColorModeCore)0;
		if (picture.BiLevel)
		{
			colorMode = (ImageColorModeCore)2;
		}
		else if (picture.GrayScale)
		{
			colorMode = (ImageColorModeCore)1;
		}
		float brightness = (float)UnitConverter2.__n4e07408562bedb8b60ce05c1((double)UnitConverter3.abnu((int)picture.__nd4735e3a265e16eee03f5971(265)));
		float contrast = (float)UnitConverter2.__n6b86b273ff34fce19d6b804e((double)UnitConverter3.abnu((int)picture.__nd4735e3a265e16eee03f5971(264)));
		return new ImageInfo(colorMode, brightness, contrast);
	}
}
