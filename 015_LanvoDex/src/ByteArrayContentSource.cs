/// <summary>
/// Wraps a byte array as content and hands it out as one stream part built from that same array.
/// </summary>
internal class ByteArrayContentSource : ByteContentSource
{
	private readonly byte[] data;

	public ByteArrayContentSource(byte[] data)
	{
		this.data = data;
	}

	public byte[] Data
	{
		get
		{
			return data;
		}
	}

	internal override StreamSource[] GetParts()
	{
		return new StreamSource[1]
		{
			new StreamContentSource(data)
		};
	}
}
