/*
 * Unpacks a big-endian container: a format byte that must be 3, an ignored 24-bit field, then two
 * 24-bit end offsets that split the rest into header, dictionary and data sections, each decoded
 * by SectionDecoder before SectionDecompressor combines them.
 */
using System.IO;
using System;

/// <summary>
/// Uncompress the byte data.
/// </summary>
internal class CompressedData
{
	public static byte[] Decompress(byte[] compressed)
	{
		int headerSize;
		int dictionarySize;
		byte[] uncompressedData = default;

		using (var stream = new MemoryStream(compressed))
		{
			var file = new BigEndianReader2(stream);

			short code = file.ReadByteValue();
			if (code != 3)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("ᜧᜋᜆᜂᜎ", 3));
			}

			// Unknown bytes
			file.ReadUInt24();

			headerSize = file.ReadUInt24();
			dictionarySize = file.ReadUInt24();

			// The header must end before the dictionary, and the dictionary must end inside the
			// buffer.
			if (headerSize > dictionarySize || dictionarySize >= compressed.Length)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("ᜧᜋᜆᜂᜎ", 3));
			}

			// Offsets count from the buffer start, so each length is an end offset minus the
			// current position, e.g. headerSize 40 read at position 10 takes 30 bytes.
			byte[] header = SectionDecoder.Decode(file.ReadByteArray(headerSize - (int) stream.Position));
			byte[] dictionary = SectionDecoder.Decode(file.ReadByteArray(dictionarySize - (int) stream.Position));
			byte[] data = SectionDecoder.Decode(file.ReadByteArray(compressed.Length - (int) stream.Position));

			uncompressedData = SectionDecompressor.Decompress(header, dictionary, data);
		}

		return uncompressedData;
	}
}
