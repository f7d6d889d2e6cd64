/*
 * Holds a blip's image bytes, either given directly or fetched lazily from the stream. Reading
 * consumes the jxm header and a compression byte, stores the data's position and length in a
 * LazyDataReader, and skips to the record's end. The bytes are read only when the data getter is
 * first called, and writing calls that getter first.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class PictureBlipData : PictureData
{
	private class LazyDataReader
	{
		private BinaryReader reader;
		private int offset;
		private int length;
		private FormatType format;

		internal LazyDataReader(BinaryReader reader, int offset, int length, FormatType format)
		{
			this.reader = reader;
			this.offset = offset;
			this.length = length;
			this.format = format;
		}

		internal byte[] ReadData()
		{
			// The reader is shared, so the position is reset before every read.
			reader.BaseStream.Position = offset;
			if (format == FormatType.Dib)
			{
				return PictureCodec.joi(reader, length);
			}
			return reader.ReadBytes(length);
		}
	}

	private LazyDataReader lazyReader;
	private byte[] imageData;
	private CompressionType compression;

	internal PictureBlipData()
	{
	}

	internal PictureBlipData(Guid uid, byte[] data, CompressionType compression)
		: base(uid)
	{
		this.compression = compression;
		// Only Jpeg, Png and Dib pass the switch below; any other detected format throws.
		jxm(jxo(PictureCodec.jof(data)));
		switch (jxn())
		{
		default:
			throw new InvalidOperationException("Unkown format type.");
		case FormatType.Jpeg:
		case FormatType.Png:
		case FormatType.Dib:
			imageData = data;
			break;
		}
	}

	protected override void __n5feceb66ffc86f38d952786c(BinaryReader reader)
	{
		int start = (int)reader.BaseStream.Position;
		jxm(reader);
		compression = (CompressionType)reader.ReadByte();
		int headerLength = (int)reader.BaseStream.Position - start;
		// For example, a record length of 1000 with 20 header bytes consumed leaves 980 data
		// bytes.
		int dataLength = fqp().tky() - headerLength;
		lazyReader = new LazyDataReader(reader, (int)reader.BaseStream.Position, dataLength, jxn());
		// Jumps to the record's end without reading the data, leaving the stream at the next
		// record.
		reader.BaseStream.Position = start + fqp().tky();
	}

	protected override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
	{
		// Forces the lazy load before writing, while the original reader is still needed.
		__n5feceb66ffc86f38d952786c();
		jxp(writer);
		writer.Write((byte)compression);
		if (jxn() == FormatType.Dib)
		{
			// The first 14 bytes are dropped, so a 1000-byte buffer writes 986 bytes.
			writer.Write(imageData, 14, imageData.Length - 14);
		}
		else
		{
			writer.Write(imageData);
		}
	}

	[SpecialName]
	internal override byte[] __n5feceb66ffc86f38d952786c()
	{
		// Loads once and caches the result; with neither data nor a lazy reader, null is returned.
		if (imageData == null && lazyReader != null)
		{
			imageData = lazyReader.ReadData();
		}
		return imageData;
	}

	[SpecialName]
	internal override CompressionType Compression()
	{
		return compression;
	}
}
