/// <summary>
/// Reads a 16-byte header of a four-character signature and three integers from an EndianReader,
/// and Write emits them in the same order, each signature character as one byte. ComputeChecksum
/// adds the bytes from offset as big-endian 32-bit words, then adds up to three leftover bytes as a
/// final word padded with zeros.
/// </summary>
internal class PackageHeader
{
	internal const int BlockSize = 16;

	internal string Signature;

	internal int Version;

	internal int Revision;

	internal int Length;

	internal PackageHeader(EndianReader reader)
	{
		Signature = new string(reader.ReadChars(4));
		Version = reader.ReadInt();
		Revision = reader.ReadInt();
		Length = reader.ReadInt();
	}

	internal void Write(EndianWriter writer)
	{
		for (int num = 0; num < Signature.Length; num++)
		{
			writer.WriteByte((byte)Signature[num]);
		}
		writer.WriteInt(Version);
		writer.WriteInt(Revision);
		writer.WriteInt(Length);
	}

	internal static int ComputeChecksum(byte[] data, int offset, int length)
	{
		int sum = 0;
		int position = offset;
		int wordCount = length / 4;
		for (int word = 0; word < wordCount; word++)
		{
			int byte0 = data[position++];
			int byte1 = data[position++];
			int byte2 = data[position++];
			int byte3 = data[position++];
			sum += byte3 | byte2 << 8 | byte1 << 16 | byte0 << 24;
		}
		int tail0 = position < length ? data[position++] : 0;
		int tail1 = position < length ? data[position++] : 0;
		int tail2 = position < length ? data[position++] : 0;
		sum += tail2 << 8 | tail1 << 16 | tail0 << 24;
		return sum;
	}
}
