/*
 * Decodes an EMF+ image object from the stream reader into a BitmapRecord or a MetafileRecord.
 * ReadImage chooses a path from the image data type. Uncompressed bitmap pixels are checked,
 * paired with a palette when the format is indexed, and re-encoded through Bitmap2. Compressed
 * bitmaps and metafiles are copied as raw bytes up to the caller's end offset. Every read advances
 * the shared reader, so the fields must be read in the order shown.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusImageParser
{
	private readonly EmfPlusStreamReader reader;

	private readonly ImageResources resources;

	public EmfPlusImageParser(EmfPlusStreamReader reader, ImageResources resources)
	{
		this.reader = reader;
		this.resources = resources;
	}

	/// <summary>
	/// end is the absolute stream position where the object stops. An unknown type returns null and
	/// any unrecognised value throws.
	/// </summary>
	public ImageObject2 ReadImage(long end)
	{
		reader.ReadInt32();
		EmfPlusImageDataType emfPlusImageDataType = (EmfPlusImageDataType)reader.ReadInt32();
		switch (emfPlusImageDataType)
		{
		case EmfPlusImageDataType.ImageDataTypeUnknown:
			return null;
		case EmfPlusImageDataType.ImageDataTypeBitmap:
			return BitmapData(end);
		case EmfPlusImageDataType.ImageDataTypeMetafile:
			return EmfPlusMetafileData(end);
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	private BitmapRecord BitmapData(long end)
	{
		int width = reader.ReadInt32();
		int height = reader.ReadInt32();
		int stride = reader.ReadInt32();
		PixelFormat pixelFormat = (PixelFormat)reader.ReadInt32();
		EmfPlusBitmapDataType emfPlusBitmapDataType = (EmfPlusBitmapDataType)reader.ReadInt32();
		switch (emfPlusBitmapDataType)
		{
		case EmfPlusBitmapDataType.BitmapDataTypePixel:
			return new BitmapRecord(CopyBits(width, height, stride, pixelFormat));
		case EmfPlusBitmapDataType.BitmapDataTypeCompressed:
			return new BitmapRecord(CopyBitsCompressed(end));
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	private byte[] CopyBitsCompressed(long end)
	{
		return reader.ReadBytes((int)(end - reader.BaseStream.Position));
	}

	private byte[] CopyBits(int width, int height, int stride, PixelFormat pixelFormat)
	{
		if (width < 0 || height < 0 || stride < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		// Each row must fit in stride. For example, width 10 at 24 bits per pixel needs 240 bits,
		// so stride must be at least 30 bytes. The long arithmetic prevents overflow.
		if ((long)width * System.Drawing.Image.GetPixelFormatSize(pixelFormat) > (long)stride * 8L)
		{
			throw new ArgumentOutOfRangeException();
		}
		ColorValue2[] palette = null;
		if ((pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed)
		{
			palette = ReadPalette();
		}
		// The total pixel size is checked against what is left in the whole stream, not against
		// end.
		long size = (long)height * stride;
		if (size > RemainingBytes())
		{
			throw new ArgumentOutOfRangeException();
		}
		byte[] bits = reader.ReadBytes((int)size);
		using (Bitmap2 bitmap = new Bitmap2(width, height, stride, pixelFormat, bits, palette))
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// Re-encoding the pixels gives BitmapRecord a self-contained image byte array.
				bitmap.Save(memoryStream);
				memoryStream.Position = 0L;
				return memoryStream.ToArray();
			}
		}
	}

	private ColorValue2[] ReadPalette()
	{
		reader.ReadInt32();
		int count = reader.ReadInt32();
		// The count is limited to one entry per four remaining bytes before the array is
		// allocated.
		if (count < 0 || count > RemainingBytes() / 4L)
		{
			throw new ArgumentOutOfRangeException();
		}
		ColorValue2[] palette = new ColorValue2[count];
		for (int i = 0; i < count; i++)
		{
			palette[i] = reader.ReadColor();
		}
		return palette;
	}

	private long RemainingBytes()
	{
		return reader.BaseStream.Length - reader.BaseStream.Position;
	}

	private MetafileRecord EmfPlusMetafileData(long end)
	{
		EmfPlusMetafileDataType metafileDataType = (EmfPlusMetafileDataType)reader.ReadInt32();
		reader.ReadInt32();
		// Everything from here up to end is the metafile payload.
		int size = (int)(end - reader.BaseStream.Position);
		byte[] array;
		if (metafileDataType == EmfPlusMetafileDataType.WmfPlaceable)
		{
			array = MetafileSignature(size);
			if (array == null)
			{
				return null;
			}
		}
		else
		{
			array = reader.ReadBytes(size);
		}
		return new MetafileRecord(array, metafileDataType, resources);
	}

	private byte[] MetafileSignature(int length)
	{
		// A payload under 24 bytes makes the caller return null instead of a record.
		if (length < 24)
		{
			return null;
		}
		// The first 22 bytes are kept, the next 2 are dropped and the rest is copied, so the
		// result is length minus 2 bytes.
		using (MemoryStream memoryStream = new MemoryStream(length - 2))
		{
			byte[] array = reader.ReadBytes(22);
			memoryStream.Write(array, 0, array.Length);
			reader.ReadBytes(2);
			array = reader.ReadBytes(length - 22 - 2);
			memoryStream.Write(array, 0, array.Length);
			return memoryStream.ToArray();
		}
	}
}
