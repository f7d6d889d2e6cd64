internal partial class PageInfo
{
	/// <summary>
	/// Offset and Size start at -1, so an unset value reads as -1 and stays distinct from a real
	/// zero.
	/// </summary>
	long offset = -1;
	long size = -1;
	/// <summary>
	/// The keys default to zero until they are assigned.
	/// </summary>
	ulong key, parentKey, dataKey, subKey;
	BlockHandle subBlock, block;
	DisplayMode mode;

	public PageInfo()
	{
	}

	public DisplayMode Mode
	{
		get { return mode; }
		set { mode = value; }
	}

	public long Offset
	{
		get { return offset; }
		set { offset = value; }
	}

	public BlockHandle Block
	{
		get { return block; }
		set { block = value; }
	}

	public BlockHandle SubBlock
	{
		get { return subBlock; }
		set { subBlock = value; }
	}

	public ulong SubKey
	{
		get { return subKey; }
		set { subKey = value; }
	}

	public ulong DataKey
	{
		get { return dataKey; }
		set { dataKey = value; }
	}

	public long Size
	{
		get { return size; }
		set { size = value; }
	}

	public ulong ParentKey
	{
		get { return parentKey; }
		set { parentKey = value; }
	}

	public ulong Key
	{
		get { return key; }
		set { key = value; }
	}
}
