/// <summary>
/// Looks up byte values by index, either directly or through ranges.
/// </summary>
internal class TableLookup
{

	#region Fields
	private byte[] data;
	private byte flag;

	/// <summary>
	/// Start of the last matched range.
	/// </summary>
	public uint RangeStart;

	/// <summary>
	/// Length of the last matched range.
	/// </summary>
	public uint RangeLength;
	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the table data.
	/// </summary>
	public byte[] Data
	{
		get { return data; }
		set { data = value; }
	}

	/// <summary>
	/// Gets or sets the table format flag.
	/// </summary>
	public byte Flag
	{
		get { return flag; }
		set { flag = value; }
	}

	/// <summary>
	/// Value of the last matched range.
	/// </summary>
	public byte Format;

	#endregion

	#region Methods

	/// <summary>
	/// Checks if a value is available for the index.
	/// <param name="index">Index to check</param>
	/// </summary>
	internal bool IsAvailable(int index)
	{
		if (flag != 0)
		{
			return true;
		}

		return index < data.Length;
	}

	/// <summary>
	/// Gets the value for the index.
	/// <param name="index">Index to look up</param>
	/// </summary>
	public byte Lookup(int index)
	{
		byte result = 0;
		int position = 0;

		if (flag == 0)
		{
			return data[index];
		}

		if (flag != 3)
		{
			return result;
		}

		if ((uint)(index - RangeStart) < RangeLength)
		{
			return Format;
		}

		int length = data.Length;
		byte value = 0;
		uint rangeStart = 0;
		uint rangeEnd = 0;
		position += 2;

		while (index >= rangeStart)
		{
			value = data[position];
			position++;
			rangeEnd = (uint)((ushort)(data[position] << 8) | data[position + 1]);
			position += 2;

			if (index < rangeEnd)
			{
				result = value;
				RangeStart = rangeStart;
				RangeLength = rangeEnd - rangeStart;
				Format = value;
				return result;
			}

			rangeStart = rangeEnd;
			if (position >= length)
			{
				break;
			}
		}

		return result;
	}

	#endregion
}
