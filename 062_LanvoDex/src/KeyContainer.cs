/*
 * Reads an ASN.1 structure in which child 0 gives the version byte, child 1 the object identifier
 * name, child 2 the payload bytes, and an optional child 3 a list of items. RsaKey later parses
 * the payload as a nine-or-more-element sequence. It turns that sequence into an imported RSA key.
 */
#region Using directives

using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.Authentication;
using LanvoDex.Actions;

#endregion

internal class KeyContainer
{
	private int version;
	private string name;
	private byte[] payload;
	private ArrayList items = new ArrayList();

	public KeyContainer(byte[] data)
	{
		Asn1Element root = new Asn1Element(data);
		version = root.GetChild(0).GetContentBytes()[0];
		Asn1Element identifier = root.GetChild(1);
		name = identifier.GetChild(0).GetObjectIdentifier();
		Asn1Element content = root.GetChild(2);
		payload = content.GetContentBytes();
		if (root.ChildCount() > 3L)
		{
			Asn1Element list = root.GetChild(3);
			for (int i = 0; i < list.ChildCount(); i++)
			{
				items.Add(list.GetChild(i));
			}
		}
	}

	public int Version()
	{
		return version;
	}

	public string Name()
	{
		return name;
	}

	public ArrayList Items()
	{
		return items;
	}

	public byte[] Payload()
	{
		return payload;
	}

	private byte[] TrimLeadingZero(byte[] value)
	{
		// Drops a single leading zero byte only, such as the sign byte of an ASN.1 INTEGER. A
		// non-empty array is required.
		int num = (value[0] == 0) ? 1 : 0;
		byte[] array = new byte[value.Length - num];
		Array.Copy(value, num, array, 0, array.Length);
		return array;
	}

	/// <summary>
	/// Shorter values are left-padded with zeros, so 63 bytes become 64. Longer values only lose
	/// one leading zero, so a 65-byte value with a leading zero becomes 64.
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
		byte[] array = new byte[length];
		Array.Copy(value, 0, array, length - value.Length, length - (length - value.Length));
		return array;
	}

	public RSA RsaKey()
	{
		int num = 2;
		Asn1Element obj = new Asn1Element(Payload());
		if (obj.ChildCount() < 9L)
		{
			throw new Exception(PdfNamedAction.DecryptString("0F07\u19C2ᦅઌᱍ౩\u0C5Fഥ෵\u1821ၝᲛ\u19DDᣏᬐᵃᴕ\u1C68ᕣᥛ", num));
		}
		RSAParameters parameters = default(RSAParameters);
		parameters.Modulus = TrimLeadingZero(obj.GetChild(1).GetContentBytes());
		int num3 = parameters.Modulus.Length;
		// Children 1 to 8 follow the PKCS#1 RSAPrivateKey order. RSA.ImportParameters needs D to
		// match the modulus length and the prime-related values to be half of it, so a 256-byte
		// modulus gives 128.
		int num4 = num3 >> 1;
		parameters.D = PadToLength(obj.GetChild(3).GetContentBytes(), num3);
		parameters.DP = PadToLength(obj.GetChild(6).GetContentBytes(), num4);
		parameters.DQ = PadToLength(obj.GetChild(7).GetContentBytes(), num4);
		parameters.Exponent = TrimLeadingZero(obj.GetChild(2).GetContentBytes());
		parameters.InverseQ = PadToLength(obj.GetChild(8).GetContentBytes(), num4);
		parameters.P = PadToLength(obj.GetChild(4).GetContentBytes(), num4);
		parameters.Q = PadToLength(obj.GetChild(5).GetContentBytes(), num4);
		RSA rSA = RSA.Create();
		rSA.ImportParameters(parameters);
		return rSA;
	}
}
