/// <summary>
/// Maps a code to a byte. Format 0 indexes Data directly, and format 3 scans ranges stored in Data,
/// caching the last hit in FirstCode, CodeCount and DefaultValue. Other formats give 0.
/// </summary>
internal class CMapTable
{
	private byte[] data;

	private byte format;

	public uint FirstCode;

	public uint CodeCount;

	public byte DefaultValue;

	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public byte Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	public byte Lookup(int code)
	{
		byte result = 0;
		int index = 0;
		byte currentFormat = format;
		if (currentFormat == 0)
		{
			result = data[code];
			return result;
		}
		if (currentFormat != 3)
		{
			return result;
		}
		// The unsigned wrap also rejects codes below FirstCode; e.g. FirstCode 10 and CodeCount 5
		// hit only codes 10 to 14.
		if ((uint)(code - (long)FirstCode) < CodeCount)
		{
			result = DefaultValue;
			return result;
		}
		int length = data.Length;
		byte value = 0;
		uint first = 0u;
		uint next = 0u;
		// Two leading bytes are skipped; each entry then holds a value byte and a big-endian
		// 16-bit exclusive upper bound.
		index += 2;
		while (code >= first)
		{
			value = data[index];
			index++;
			next = (uint)(ushort)(data[index] << 8) | (uint)data[index + 1];
			index += 2;
			if (code < next)
			{
				result = value;
				FirstCode = first;
				CodeCount = next - first;
				DefaultValue = value;
				return result;
			}
			first = next;
			if (index >= length)
			{
				break;
			}
		}
		return result;
	}
}
