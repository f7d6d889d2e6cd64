internal partial class Crc32
{
	private uint[] table;
	private uint checksum;

	internal uint Checksum
	{
		get
		{
			return checksum;
		}
	}

	internal Crc32()
	{
		table = new uint[256];
		BuildTable();
	}

	/// <summary>
	/// Each index is moved into the top byte and shifted left eight times, with a constant xored in
	/// whenever the high bit was set; only the low 16 bits are kept.
	/// </summary>
	internal void BuildTable()
	{
		for (int index = 0; index < 256; index++)
		{
			uint value = (uint)index;
			value <<= 24;
			for (int bit = 0; bit < 8; bit++)
			{
				if ((value & 0x80000000u) == 0)
				{
					value <<= 1;
				}
				else
				{
					value <<= 1;
					value ^= 0xAF;
				}
			}
			value &= 0xFFFF;
			table[index] = value;
		}
	}

	/// <summary>
	/// The checksum starts at zero and keeps accumulating across calls. For each byte, the top
	/// checksum byte xored with it picks the table entry to fold in.
	/// </summary>
	internal void Update(byte[] data)
	{
		for (int i = 0; i < data.Length; i++)
		{
			byte b = data[i];
			uint index = checksum;
			index >>= 24;
			index ^= b;
			checksum <<= 8;
			checksum ^= table[index];
		}
	}
}
