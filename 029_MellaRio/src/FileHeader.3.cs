/// <summary>
/// Reads and writes a header made of four signature characters and three integers: Version, Flags
/// and Count. Write sends each signature character as a single byte. ComputeChecksum adds up
/// big-endian 32-bit words with int arithmetic. The last one to three bytes become the high bytes
/// of a final word, padded with zeros. For example, with length 6, bytes 0–3 form one word, and
/// bytes 4 and 5 fill the top two bytes of the last word. A zero tail still adds 0.
/// </summary>
internal class FileHeader
{
	internal const int HeaderLength = 16;

	internal string Signature;

	internal int Version;

	internal int Flags;

	internal int Count;

	internal FileHeader(RecordReader reader)
	{
		Signature = new string(reader.afjq(4));
		Version = reader.afjq();
		Flags = reader.afjq();
		Count = reader.afjq();
	}

	internal void Write(RecordWriter7 writer)
	{
		for (int i = 0; i < Signature.Length; i++)
		{
			writer.afjm((byte)Signature[i]);
		}
		writer.afjn(Version);
		writer.afjn(Flags);
		writer.afjn(Count);
	}

	internal static int ComputeChecksum(byte[] data, int offset, int length)
	{
		int sum = 0;
		int position = offset;
		int wordCount = length / 4;
		int end = offset + length;
		for (int i = 0; i < wordCount; i++)
		{
			byte b = data[position++];
			byte b2 = data[position++];
			byte b3 = data[position++];
			byte b4 = data[position++];
			int word = b4 | (b3 << 8) | (b2 << 16) | (b << 24);
			sum += word;
		}
		int high = (position < end) ? data[position++] : 0;
		int middle = (position < end) ? data[position++] : 0;
		int low = (position < end) ? data[position++] : 0;
		int lastWord = (low << 8) | (middle << 16) | (high << 24);
		sum += lastWord;
		return sum;
	}
}
