/// <summary>
/// Stores a low and a high ushort bound, set by the constructor and changeable through properties;
/// their order isn't checked.
/// </summary>
internal class UShortRange : EncodingSource
{
	private ushort low;

	private ushort high;

	public UShortRange(ushort low, ushort high)
	{
		Low = low;
		High = high;
	}

	public ushort Low
	{
		get
		{
			return low;
		}
		set
		{
			low = value;
		}
	}

	public ushort High
	{
		get
		{
			return high;
		}
		set
		{
			high = value;
		}
	}
}
