/// <summary>
/// Huffman table.
/// </summary>
class HuffmanTable
{
	private bool _optimized;
	private readonly byte[] _bits = new byte[17];
	private readonly byte[] _values = new byte[256];

	internal HuffmanTable() { }

	/// <summary>
	/// Number of codes of each length.
	/// </summary>
	internal byte[] Bits
	{
		get
		{
			return _bits;
		}
	}

	/// <summary>
	/// Symbol values of the table.
	/// </summary>
	internal byte[] Values
	{
		get
		{
			return _values;
		}
	}

	/// <summary>
	/// Property for whether the HuffmanTable is optimized.
	/// </summary>
	public bool IsOptimized 
	{
		get
		{
			return _optimized;
		}
		set 
		{
			_optimized = value;
		}
	}
}
