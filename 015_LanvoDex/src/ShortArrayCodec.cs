/// <summary>
/// Codes 64 and 65 precede an explicit count, while codes 176–183 and 184–191 carry the count
/// inline; runs under 65 or 184–191 are read with yjm, the rest with yjq.
/// </summary>
internal class ShortArrayCodec
{
	private const short ByteRunCode = 64;

	private const short ShortRunCode = 65;

	private const short InlineByteRunFirst = 176;

	private const short InlineByteRunLast = 183;

	private const short InlineShortRunFirst = 184;

	private const short InlineShortRunLast = 191;

	internal static int[] ReadInts(DataReader reader)
	{
		IntList list = new IntList();
		while (true)
		{
			short code = reader.yjq();
			bool isShort;
			int count;
			if (code == ByteRunCode)
			{
				isShort = false;
				count = reader.yjq();
			}
			else if (code == ShortRunCode)
			{
				isShort = true;
				count = reader.yjq();
			}
			else if (code >= InlineByteRunFirst && code <= InlineByteRunLast)
			{
				isShort = false;
				// The count is the code's offset in the range plus one, so 178 gives 3 values and
				// 183 gives 8.
				count = code - InlineByteRunFirst + 1;
			}
			else if (code >= InlineShortRunFirst && code <= InlineShortRunLast)
			{
				isShort = true;
				count = code - InlineShortRunFirst + 1;
			}
			else
			{
				// Any other code ends the array; stepping back one position leaves that code for
				// the next reader.
				reader.yji().Position -= 1L;
				return list.ToArray();
			}
			for (int i = 0; i < count; i++)
			{
				short value;
				if (isShort)
				{
					value = reader.yjm();
				}
				else
				{
					value = reader.yjq();
				}
				list.Add(value);
			}
		}
	}

	public static void WriteShorts(OutputWriter writer, short[] values)
	{
		int index = 0;
		while (index < values.Length)
		{
			// Runs are capped at 255 so the count fits its byte: 600 values give runs of 255, 255
			// and 90.
			int count = System.Math.Min(255, values.Length - index);
			WriteShortRunHeader(writer, count);
			for (int i = 0; i < count; i++)
			{
				writer.yjg((int)values[index++]);
			}
		}
	}

	private static void WriteShortRunHeader(OutputWriter writer, int count)
	{
		writer.yjd((byte)ShortRunCode);
		writer.yjd((byte)count);
	}

	public ShortArrayCodec()
	{
	}
}
