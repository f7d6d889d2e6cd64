/// <summary>
/// Reads and writes integer arrays as a sequence of runs, each opened by a marker. When reading,
/// marker 64 or 65 takes its run length from the next value read, while markers 176–183 and 184–191
/// carry the length themselves, so 179 gives 179 − 176 + 1 = 4 values. The first unrecognised
/// marker ends the array, and the stream is stepped back one position so that marker is left for
/// the next reader. Writing always uses marker 65 and splits the input into runs of at most 255, so
/// 300 values become runs of 255 and 45.
/// </summary>
internal class ArrayCodec
{
	private const short ByteRunMarker = 64;

	private const short WordRunMarker = 65;

	private const short ShortByteRunFirst = 176;

	private const short ShortByteRunLast = 183;

	private const short ShortWordRunFirst = 184;

	private const short ShortWordRunLast = 191;

	internal static int[] ReadIntArray(BinaryInput reader)
	{
		IntArrayBuilder builder = new IntArrayBuilder();
		while (true)
		{
			short marker = reader.abru();
			bool isWord;
			int count;
			if (marker == ByteRunMarker)
			{
				isWord = false;
				count = reader.abru();
			}
			else if (marker == WordRunMarker)
			{
				isWord = true;
				count = reader.abru();
			}
			else if (marker >= ShortByteRunFirst && marker <= ShortByteRunLast)
			{
				isWord = false;
				count = marker - ShortByteRunFirst + 1;
			}
			else if (marker >= ShortWordRunFirst && marker <= ShortWordRunLast)
			{
				isWord = true;
				count = marker - ShortWordRunFirst + 1;
			}
			else
			{
				reader.abrm().Position -= 1L;
				return builder.atqg();
			}
			for (int i = 0; i < count; i++)
			{
				int value = isWord ? reader.abrq() : reader.abru();
				builder.atqf(value);
			}
		}
	}

	public static void WriteShortArray(ByteWriter writer, short[] values)
	{
		int count;
		for (int start = 0; start < values.Length; start += count)
		{
			count = System.Math.Min(255, values.Length - start);
			WriteRunHeader(writer, count);
			for (int i = 0; i < count; i++)
			{
				writer.abrh(values[start + i]);
			}
		}
	}

	private static void WriteRunHeader(ByteWriter writer, int count)
	{
		writer.abrh((byte)WordRunMarker);
		writer.abrh((byte)count);
	}
}
