/*
 * Parses an ASN.1 sequence into a version, a label, a payload and an optional item list, and can
 * turn the payload into an RSA key. The constructor reads the outer sequence once; ToRsa later
 * parses the payload as a second sequence of at least nine elements and maps positions 1 to 8 onto
 * RSAParameters in the RSAPrivateKey order n, e, d, p, q, dp, dq, qinv. StripLeadingZero and
 * PadToLength fit the integer byte lengths to what ImportParameters accepts.
 */
using System;
internal class PrivateKeyBlob : Object
{
	private int version;
	private String label;
	/// <summary>
	/// Filled only when the outer sequence has more than three elements; otherwise stays empty.
	/// </summary>
	private System.Collections.ArrayList items = new System.Collections.ArrayList();
	private byte[] payload;
	[System.Runtime.CompilerServices.SpecialName]
	public int Version()
	{
		return version;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public String Label()
	{
		return label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.ArrayList Items()
	{
		return items;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Payload()
	{
		return payload;
	}

	/// <summary>
	/// ASN.1 integers gain a 0x00 byte when their top bit is set; this drops one such byte, so 257
	/// bytes starting with zero become 256.
	/// </summary>
	private byte[] StripLeadingZero(byte[] value)
	{
		int offset = value[0] == 0 ? 1 : 0;
		byte[] result = new byte[value.Length - offset];
		System.Array.Copy((System.Array)value, (Int32)offset, (System.Array)result, (Int32)0, (Int32)result.Length);
		return result;
	}

	/// <summary>
	/// Left-pads a shorter value with zeros to exactly length, so 127 bytes become 128; a longer
	/// value loses at most one leading zero byte.
	/// </summary>
	private byte[] PadToLength(byte[] value, int length)
	{
		if(value.Length == length)
		{
			return value;
		}
		if(value.Length > length)
		{
			return StripLeadingZero(value);
		}
		byte[] result = new byte[length];
		System.Array.Copy((System.Array)value, (Int32)0, (System.Array)result, (Int32)(length - value.Length), (Int32)(length - (length - value.Length)));
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Security.Cryptography.RSA ToRsa()
	{
		Asn1Element sequence = new Asn1Element(Payload());
		if(sequence.klt() < 9)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b(new byte[]{(Byte)0x21,(Byte)0x28,(Byte)0x2b,(Byte)0x36,(Byte)0x2e,(Byte)0x3c,(Byte)0xcb,(Byte)0xc0,(Byte)0xcf,(Byte)0xc2,(Byte)0xc2,(Byte)0xcf,(Byte)0xc9,(Byte)0xcf,(Byte)0xc2,(Byte)0xc6,(Byte)0xc5,(Byte)0xcd,(Byte)0xc4}, 5));
		}
		System.Security.Cryptography.RSAParameters parameters = new System.Security.Cryptography.RSAParameters();
		parameters.Modulus = StripLeadingZero(sequence.klr(1).klm());
		int modulusLength = parameters.Modulus.Length;
		// ImportParameters expects D as long as Modulus and the CRT values half as long; with a
		// 256-byte modulus those are 256 and 128.
		int halfLength = modulusLength >> 1;
		parameters.D = PadToLength(sequence.klr(3).klm(), modulusLength);
		parameters.DP = PadToLength(sequence.klr(6).klm(), halfLength);
		parameters.DQ = PadToLength(sequence.klr(7).klm(), halfLength);
		parameters.Exponent = StripLeadingZero(sequence.klr(2).klm());
		parameters.InverseQ = PadToLength(sequence.klr(8).klm(), halfLength);
		parameters.P = PadToLength(sequence.klr(4).klm(), halfLength);
		parameters.Q = PadToLength(sequence.klr(5).klm(), halfLength);
		System.Security.Cryptography.RSA rsa = System.Security.Cryptography.RSA.Create();
		rsa.ImportParameters(parameters);
		return rsa;
	}

	public PrivateKeyBlob(byte[] data)
	 : base()
	{
		Asn1Element sequence = new Asn1Element(data);
		// The version is only the first content byte of element 0.
		version = sequence.klr(0).klm()[0];
		Asn1Element labelSequence = sequence.klr(1);
		label = labelSequence.klr(0).kly();
		Asn1Element payloadElement = sequence.klr(2);
		payload = payloadElement.klm();
		if(sequence.klt() > 3)
		{
			Asn1Element itemList = sequence.klr(3);
			for(int i = 0; i < itemList.klt(); i++)
			{
				items.Add((Object)itemList.klr(i));
			}
		}
	}

}
