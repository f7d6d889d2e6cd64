/// <summary>
/// Reads a name, an optional salt and iteration count, and a payload from the child nodes of a
/// TlvNode built from the given bytes. Salt stays null and iterations stay zero when the header
/// holds only one entry. Encode hands these values, with new data, to TokenBuilder.
/// </summary>
internal class ContainerInfo
{
	private string name;

	private byte[] payload;

	private byte[] salt;

	private int iterations;

	public string Name
	{
		get
		{
			return this.name;
		}
	}

	public byte[] Payload
	{
		get
		{
			return this.payload;
		}
	}

	public byte[] Salt
	{
		get
		{
			return this.salt;
		}
	}

	public int Iterations
	{
		get
		{
			return this.iterations;
		}
	}

	public byte[] Encode(byte[] data)
	{
		return new TokenBuilder(data, this.Name, this.Salt, this.Iterations, this.Payload).ohp();
	}

	public ContainerInfo(byte[] data)
	{
		TlvNode root = new TlvNode(data);
		TlvNode header = root.jgx(0);
		this.name = header.jgx(0).jhd();
		if (header.jgy() > 1L)
		{
			TlvNode parameters = header.jgx(1);
			this.salt = parameters.jgx(0).jgs();
			this.iterations = parameters.jgx(1).jhe();
		}
		this.payload = root.jgx(1).jgs();
	}
}
