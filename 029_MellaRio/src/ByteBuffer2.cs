/// <summary>
/// Holds a replaceable byte array; Length reports zero while no array is set.
/// </summary>
internal class ByteBuffer2
{
	private byte[] bytes;

	internal byte[] Bytes
	{
		get
		{
			return bytes;
		}
		set
		{
			bytes = value;
		}
	}

	internal int Length
	{
		get
		{
			if (Bytes != null)
			{
				return Bytes.Length;
			}
			return 0;
		}
	}
}
