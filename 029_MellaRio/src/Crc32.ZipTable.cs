// Written from its callers (ZipEntry.cs writing and checking entry data, EntrySource.cs counting the bytes of a
// part it compresses): the CRC-32 of a zip entry (ISO 3309 / the zip file format's APPNOTE: polynomial 0xEDB88320,
// reflected, value inverted before and after), carried on from the running value given (0 to start), over count bytes of
// buffer from offset. (The instance checksum of Crc32.cs is another, most-significant-bit-first checksum.)
internal partial class Crc32
{
	private static uint[] s_zipTable;

	internal static uint ZipChecksum(byte[] buffer, int offset, int count, uint crc)
	{
		if (s_zipTable == null)
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			s_zipTable = table;
		}

		crc = ~crc;
		for (int i = offset; i < offset + count; i++)
			crc = s_zipTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
		return ~crc;
	}
}
