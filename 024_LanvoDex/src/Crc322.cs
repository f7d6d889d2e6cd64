/// <summary>
/// Computes a table-driven 32-bit CRC over bytes, either passed in chunks to Update or read block
/// by block from a stream by Compute, which can also copy each block it reads to a second stream.
/// The running value starts at all ones, and Checksum and Compute return its bitwise complement
/// cast to int. The static constructor fills the 256-entry lookup table once, before any instance
/// is used.
/// </summary>
internal class Crc322
{
	private const int BufferSize = 8192;

	private static readonly uint[] table;

	private uint runningCrc = uint.MaxValue;

	private long totalBytes;

	public long TotalBytes
	{
		get
		{
			return totalBytes;
		}
	}

	public int Checksum
	{
		get
		{
			return (int)(~runningCrc);
		}
	}

	public int Compute(System.IO.Stream input)
	{
		return Compute(input, null);
	}

	public int Compute(System.IO.Stream input, System.IO.Stream output)
	{
		if (input == null)
		{
			throw new CorruptDataException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		byte[] array = new byte[BufferSize];
		int num = BufferSize;
		totalBytes = 0L;
		int num2 = input.Read(array, 0, num);
		if (output != null)
		{
			output.Write(array, 0, num2);
		}
		totalBytes += num2;
		while (num2 > 0)
		{
			Update(array, 0, num2);
			num2 = input.Read(array, 0, num);
			if (output != null)
			{
				output.Write(array, 0, num2);
			}
			totalBytes += num2;
		}
		return (int)(~runningCrc);
	}

	public int ComputeByte(int crc, byte value)
	{
		return ComputeByte((uint)crc, value);
	}

	internal int ComputeByte(uint crc, byte value)
	{
		return (int)table[(crc ^ value) & 0xFFu] ^ (int)(crc >> 8);
	}

	public void Update(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			throw new CorruptDataException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		for (int num = 0; num < count; num++)
		{
			int num2 = offset + num;
			// Each byte is folded in low bit first: the running value's low byte XOR the input
			// byte indexes the table, and that entry is XORed with the running value shifted right
			// by 8.
			runningCrc = (runningCrc >> 8) ^ table[(buffer[num2] ^ (runningCrc & 0xFFu)) & 0xFFu];
		}
		totalBytes += count;
	}

	static Crc322()
	{
		uint num = 3988292384u;
		table = new uint[256];
		for (uint num2 = 0u; num2 < 256; num2++)
		{
			uint num3 = num2;
			// Eight shifts per index, XORing the constant whenever the bit shifted out is 1, give
			// that byte value's table entry.
			for (uint bit = 8u; bit > 0; bit--)
			{
				if ((num3 & 1) == 1)
				{
					num3 = (num3 >> 1) ^ num;
				}
				else
				{
					num3 >>= 1;
				}
			}
			table[num2] = num3;
		}
	}
}
