/// <summary>
/// Pairs a name with a byte array through plain get/set properties.
/// </summary>
internal class ElementData
{
	private string name;

	private byte[] data;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public byte[] Data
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
}
