/// <summary>
/// Holds a byte array, returning it directly from Data and, from CreateSources, as a one-element
/// list holding a ByteSource built from it.
/// </summary>
internal class ByteArrayContent : ContentSourceBase
{
	private readonly byte[] data;

	public ByteArrayContent(byte[] data)
	{
		this.data = data;
	}

	public byte[] Data()
	{
		return this.data;
	}

	internal override ContentSource[] CreateSources()
	{
		return new ContentSource[]
		{
			new ByteSource(this.data)
		};
	}
}
