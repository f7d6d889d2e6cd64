/// <summary>
/// Holds an optional byte array; DataLength reports its length, or 0 when none is set.
/// </summary>
internal class DataBlock
{
	private byte[] data;

	internal byte[] Data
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

	internal int DataLength
	{
		get
		{
			if (Data != null)
			{
				return Data.Length;
			}
			return 0;
		}
	}
}
