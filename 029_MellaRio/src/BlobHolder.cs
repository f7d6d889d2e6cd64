/// <summary>
/// Holds a byte array; DataLength reports its length, or 0 when null.
/// </summary>
internal class BlobHolder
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
			if (Data == null)
			{
				return 0;
			}
			return Data.Length;
		}
	}
}
