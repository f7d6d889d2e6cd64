/// <summary>
/// Reads a structure through AsnReader. The constructor takes a version byte from element 0, a name
/// from the first child of element 1, a body from element 2 and, when there is an element 3, its
/// children into Entries. CreateRsa parses Body again, needs at least nine elements, and imports
/// elements 1 to 8 as RSA key parameters.
/// </summary>
internal class RsaKeyParser
{
	private int version;

	private string name;

	private byte[] body;

	private System.Collections.ArrayList entries = new System.Collections.ArrayList();

	public int Version
	{
		get
		{
			return version;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public System.Collections.ArrayList Entries
	{
		get
		{
			return entries;
		}
	}

	public byte[] Body
	{
		get
		{
			return body;
		}
	}

	/// <summary>
	/// Drops one leading zero byte if there is one; for example 00 C3 5A becomes C3 5A, and C3 5A
	/// stays unchanged. An empty array throws IndexOutOfRangeException at value[0].
	/// </summary>
	private byte[] TrimLeadingZero(byte[] value)
	{
		int start = value[0] == 0 ? 1 : 0;
		byte[] result = new byte[value.Length - start];
		System.Array.Copy(value, start, result, 0, result.Length);
		return result;
	}

	/// <summary>
	/// An equal length passes through unchanged, a longer value loses one leading zero through
	/// TrimLeadingZero, and a shorter one is right-aligned with zero bytes on the left; for
	/// example, 3 bytes fitted to 5 end up at indexes 2 to 4.
	/// </summary>
	private byte[] PadToLength(byte[] value, int length)
	{
		if (value.Length == length)
		{
			return value;
		}
		if (value.Length > length)
		{
			return TrimLeadingZero(value);
		}
		byte[] result = new byte[length];
		System.Array.Copy(value, 0, result, length - value.Length, value.Length);
		return result;
	}

	public System.Security.Cryptography.RSA CreateRsa
	{
		get
		{
			AsnReader reader = new AsnReader(Body);
			if (reader.jpb() < 9)
			{
				throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
			}
			System.Security.Cryptography.RSAParameters parameters = default(System.Security.Cryptography.RSAParameters);
			parameters.Modulus = TrimLeadingZero(reader.jpa(1).jov());
			// The trimmed modulus sets every size: a 257-byte modulus with a leading zero trims to
			// 256, so D is fitted to 256 bytes and P, Q, DP, DQ and InverseQ to 128, the lengths
			// RSA.ImportParameters expects.
			int modulusLength = parameters.Modulus.Length;
			int halfLength = modulusLength >> 1;
			parameters.D = PadToLength(reader.jpa(3).jov(), modulusLength);
			parameters.DP = PadToLength(reader.jpa(6).jov(), halfLength);
			parameters.DQ = PadToLength(reader.jpa(7).jov(), halfLength);
			parameters.Exponent = TrimLeadingZero(reader.jpa(2).jov());
			parameters.InverseQ = PadToLength(reader.jpa(8).jov(), halfLength);
			parameters.P = PadToLength(reader.jpa(4).jov(), halfLength);
			parameters.Q = PadToLength(reader.jpa(5).jov(), halfLength);
			System.Security.Cryptography.RSA rsa = System.Security.Cryptography.RSA.Create();
			rsa.ImportParameters(parameters);
			return rsa;
		}
	}

	public RsaKeyParser(byte[] data)
	{
		AsnReader reader = new AsnReader(data);
		// Only the first byte of element 0 becomes the version.
		version = reader.jpa(0).jov()[0];
		AsnReader algorithm = reader.jpa(1);
		name = algorithm.jpa(0).jpg();
		AsnReader keyData = reader.jpa(2);
		body = keyData.jov();
		// Element 3 is optional; without it Entries stays empty.
		if (reader.jpb() > 3)
		{
			AsnReader attributes = reader.jpa(3);
			for (int i = 0; i < attributes.jpb(); i++)
			{
				entries.Add(attributes.jpa(i));
			}
		}
	}
}
