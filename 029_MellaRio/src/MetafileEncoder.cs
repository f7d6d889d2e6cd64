/*
 * Compresses bytes with zlib and inflates them back into a buffer that can start with a 22-byte
 * placeable header or 512 zero bytes, filling in the header's fields from the image size and
 * resolution.
 */
using System;
using System.IO;

internal class MetafileEncoder
{
	private const uint PlaceableKey = 0x9AC6CDD7;
	private const ushort ChecksumSeed = 0x5711;
	private const int PlaceableHeaderSize = 22;
	private const int BlankHeaderSize = 512;

	public MetafileEncoder()
	{
	}

	internal static byte[] CompressData(byte[] data)
	{
		MemoryStream output = new MemoryStream();
		ZlibDataStream compressor = new ZlibDataStream(output, System.IO.Compression.CompressionMode.Compress, true);
		compressor.Write(data, 0, data.Length);
		// Close must come before ToArray so every compressed byte is flushed into output.
		compressor.Close();
		data = output.ToArray();
		output.Close();
		return data;
	}

	internal static byte[] WrapMetafileHeader(bool addPlaceableHeader, bool addBlankHeader, int width, int height, int dpi, byte[] compressed, int length)
	{
		MemoryStream input = new MemoryStream(compressed);
		ZlibDataStream decompressor = new ZlibDataStream(input, System.IO.Compression.CompressionMode.Decompress);
		int offset = 0;
		if (addPlaceableHeader)
		{
			offset = PlaceableHeaderSize;
		}
		else if (addBlankHeader)
		{
			offset = BlankHeaderSize;
		}

		// Reads until the stream ends or the length bytes after the header are filled; header
		// bytes stay zero unless written below.
		byte[] result = new byte[offset + length];
		while (true)
		{
			int read = decompressor.Read(result, offset, result.Length - offset);
			if (read <= 0 || offset + read >= result.Length)
			{
				break;
			}
			offset += read;
		}

		if (addPlaceableHeader)
		{
			Array.Copy(BitConverter.GetBytes(PlaceableKey), 0, result, 0, 4);
			ushort checksum = ChecksumSeed;
			int position = 10;
			// Sizes are scaled from 96 dpi and rounded, so width 100 at dpi 192 gives 200; the
			// checksum XORs each written word into the seed.
			ushort value = (ushort)(width * dpi / 96f + 0.5);
			Array.Copy(BitConverter.GetBytes(value), 0, result, position, 2);
			checksum ^= value;
			value = (ushort)(height * dpi / 96f + 0.5);
			Array.Copy(BitConverter.GetBytes(value), 0, result, position + 2, 2);
			checksum ^= value;
			position += 4;
			value = (ushort)dpi;
			Array.Copy(BitConverter.GetBytes(value), 0, result, position, 2);
			checksum ^= value;
			position += 2;
			position += 4;
			Array.Copy(BitConverter.GetBytes(checksum), 0, result, position, 2);
		}
		return result;
	}
}
