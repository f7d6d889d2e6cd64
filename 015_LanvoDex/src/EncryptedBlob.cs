/*
 * Reads an ASN.1 encoding into an algorithm identifier, optional salt and iteration count, and an
 * encrypted body; Decrypt passes these with a caller's key to CipherEngine.
 */
using System.Security.Cryptography;

internal class EncryptedBlob 
{
	private string algorithm;

	private byte[] data;

	private byte[] salt;

	private int iterations;

	[System.Runtime.CompilerServices.SpecialName]
	public string Algorithm()
	{
		return this.algorithm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Data()
	{
		return this.data;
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

	public byte[] Decrypt(byte[] key)
	{
		// Salt may be null and iterations zero when the header had no parameters.
		return new CipherEngine(key, this.Algorithm(), this.Salt(), this.Iterations(), this.Data()).Process();
	}

	public EncryptedBlob(byte[] encoded)
	{
		Asn1Object root = new Asn1Object(encoded);
		Asn1Object header = root.GetChild(0);
		this.algorithm = header.GetChild(0).GetObjectIdentifier();
		// Parameters are optional: salt is the first child's body, the iteration count the second.
		if (header.GetChildCount() > 1L)
		{
			Asn1Object parameters = header.GetChild(1);
			this.salt = parameters.GetChild(0).EncodeBody();
			this.iterations = parameters.GetChild(1).ReadInteger();
		}
		this.data = root.GetChild(1).EncodeBody();
	}
}
