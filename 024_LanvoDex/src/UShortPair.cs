/// <summary>
/// Holds two ushort values, set through the constructor or the properties. Its virtual hooks do
/// nothing by default: Apply ignores the reader, Serialize yields an empty array and a length of
/// zero, Resize ignores its arguments, and Classify returns 0 for every character.
/// </summary>
internal class UShortPair
{
	private ushort first;

	private ushort second;

	public UShortPair()
	{
	}

	public UShortPair(ushort first, ushort second)
	{
		this.first = first;
		this.second = second;
	}

	public ushort First
	{
		get { return this.first; }
		set { this.first = value; }
	}

	public ushort Second
	{
		get { return this.second; }
		set { this.second = value; }
	}

	internal virtual void Apply(ByteReader reader)
	{
	}

	internal virtual void Serialize(out byte[] data, out uint length)
	{
		data = new byte[0];
		length = 0u;
	}

	internal virtual void Resize(ushort first, ushort second)
	{
	}

	public virtual int Classify(char value)
	{
		return 0;
	}
}
