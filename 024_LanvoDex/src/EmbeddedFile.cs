/// <summary>
/// Pairs a name with a byte array, each exposed through paired getter and setter methods.
/// </summary>
internal class EmbeddedFile
{
	private string name;

	private byte[] data;

	public string Name()
	{
		return name;
	}

	public void Name(string value)
	{
		name = value;
	}

	public byte[] Data()
	{
		return data;
	}

	public void Data(byte[] value)
	{
		data = value;
	}
}
