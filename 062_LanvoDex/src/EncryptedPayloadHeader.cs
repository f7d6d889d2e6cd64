/// <summary>
/// Parses ASN.1 data on construction: the root's first child holds an object identifier, kept as
/// the title, and an optional second child whose first two entries give the salt and iteration
/// count; the root's second child supplies the key bytes. Without that parameter child, salt stays
/// null and iterations zero. Decrypt passes input data and these four values to sprṥ and returns
/// its result.
/// </summary>
internal class EncryptedPayloadHeader
{
	private string title;

	private byte[] key;

	private byte[] salt;

	private int iterations;

	[System.Runtime.CompilerServices.SpecialName]
	public string Title()
	{
		return this.title;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Key()
	{
		return this.key;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Salt()
	{
		return this.salt;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Iterations()
	{
		return this.iterations;
	}

	public byte[] Decrypt(byte[] data)
	{
		sprṥ decryptor = new sprṥ(data, this.Title(), this.Salt(), this.Iterations(), this.Key());
		return decryptor.Decrypt();
	}

	public EncryptedPayloadHeader(byte[] data)
	{
		Asn1Element root = new Asn1Element(data);
		Asn1Element header = root.GetChild(0);
		this.title = header.GetChild(0).GetObjectIdentifier();
		if (header.ChildCount() > 1L)
		{
			Asn1Element parameters = header.GetChild(1);
			this.salt = parameters.GetChild(0).GetContentBytes();
			this.iterations = parameters.GetChild(1).ToInt32();
		}
		this.key = root.GetChild(1).GetContentBytes();
	}
}
