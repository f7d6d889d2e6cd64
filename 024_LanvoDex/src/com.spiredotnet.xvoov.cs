/// <summary>
/// Reads an ASN.1 element of fixed shape. Child 0 supplies a number from its first encoded byte,
/// and child 1 holds an object identifier, an algorithm identifier and an encoded payload, taken by
/// child index in that order.
/// </summary>
internal class NamedEntry2 : Asn1Element
{
	private int number;
	private string name;
	private AlgorithmIdentifier value;
	private byte[] payload;

	public int Number
	{
		get { return this.number; }
	}

	public string Name
	{
		get { return this.name; }
	}

	public AlgorithmIdentifier Value
	{
		get { return this.value; }
	}

	public byte[] Payload
	{
		get { return this.payload; }
	}

	public NamedEntry2(Asn1Element A_0) : base(A_0)
	{
		this.number = A_0.GetChild(0).GetEncoded()[0];
		Asn1Element content = A_0.GetChild(1);
		this.name = content.GetChild(0).DecodeObjectIdentifier();
		this.value = new AlgorithmIdentifier(content.GetChild(1));
		this.payload = content.GetChild(2).GetEncoded();
	}
}
