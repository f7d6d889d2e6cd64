/*
 * Converts dotted-decimal object identifier strings into the content bytes of an ASN.1 OBJECT
 * IDENTIFIER, and holds a set of named OID strings as input for that conversion.
 * EncodeObjectIdentifier parses the arcs, packs the first two into one byte and hands each later
 * arc to WriteBase128. WriteBase128 relies on BitLength to decide how many 7-bit groups to emit.
 * LookupActionName is separate: it fills the shared LookupTables.StringIndexTableAtzr once, on
 * first call, then returns a string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;

internal class OidCodec
{
	/// <summary>
	/// Each constant is a dotted-decimal string in the form EncodeObjectIdentifier accepts: digits
	/// separated by dots, at least two arcs.
	/// </summary>
	public const string Sha256WithRsaOid = "1.2.840.113549.1.1.11";

	public const string RsaEncryptionOid = "1.2.840.113549.1.1.1";

	public const string Sha1WithRsaOid = "1.2.840.113549.1.1.5";

	public const string PkcsDataOid = "1.2.840.113549.1.7.1";

	public const string PkcsSignedDataOid = "1.2.840.113549.1.7.2";

	public const string PkcsEncryptedDataOid = "1.2.840.113549.1.7.6";

	public const string Sha1Oid = "1.3.14.3.2.26";

	public const string Sha256Oid = "2.16.840.1.101.3.4.2.1";

	public const string Sha384Oid = "2.16.840.1.101.3.4.2.2";

	public const string Sha512Oid = "2.16.840.1.101.3.4.2.3";

	public const string Md5Oid = "1.2.840.113549.2.5";

	public const string KeyBagOid = "1.2.840.113549.1.12.10.1.1";

	public const string ShroudedKeyBagOid = "1.2.840.113549.1.12.10.1.2";

	public const string CertBagOid = "1.2.840.113549.1.12.10.1.3";

	public const string X509CertBagTypeOid = "1.2.840.113549.1.9.22.1";

	public const string Pkcs12Sha1And3KeyTripleDesOid = "1.2.840.113549.1.12.1.3";

	public const string PbeMd2DesCbcOid = "1.2.840.113549.1.5.1";

	public const string PbeSha1DesCbcOid = "1.2.840.113549.1.5.3";

	public const string PbeMd2Rc2CbcOid = "1.2.840.113549.1.5.4";

	public const string PbeMd5DesCbcOid = "1.2.840.113549.1.5.6";

	public const string PbeSha1Rc2Cbc40Oid = "1.2.840.113549.1.5.10";

	public const string PbeSha1Rc4Oid = "1.2.840.113549.1.5.11";

	public const string Pkcs12Sha1Rc4_128Oid = "1.2.840.113549.1.12.1.1";

	public const string Pkcs12Sha1Rc4_40Oid = "1.2.840.113549.1.12.1.2";

	public const string Pkcs12Sha1TripleDesOid = "1.2.840.113549.1.12.1.4";

	public const string Pkcs12Sha1Rc2_40Oid = "1.2.840.113549.1.12.1.5";

	public const string Pkcs12Sha1Rc2_128Oid = "1.2.840.113549.1.12.1.6";

	public const string SmimeCapabilityOid = "1.2.840.113549.1.9.16.2.12";

	public const string SmimeAlgorithmOid = "1.2.840.113549.1.9.16.2.47";

	public const string AuthorityInfoAccessOid = "1.3.6.1.5.5.7.1.1";

	public const string OcspSigningOid = "1.3.6.1.5.5.7.3.4";

	public const string OcspAccessMethodOid = "1.3.6.1.5.5.7.48.1";

	public const string OcspBasicAccessOid = "1.3.6.1.5.5.7.48.1.1";

	public const string PkcsAttributesOid = "1.2.840.113549.1.9";

	public const string SigningTimeAttributeOid = "1.2.840.113549.1.9.16.1.4";

	public const string SmimeEncryptionAttributeOid = "1.2.840.113549.1.9.16.2.14";

	public const string NetscapeCertTypeOid = "1.2.840.113583.1.1.8";

	public const string TimeStampingOid = "1.3.6.1.5.5.7.3.8";

	/// <summary>
	/// Returns the bit count of value by binary search for the smallest shift that leaves zero. For
	/// 840 the search goes high 16, low 8, high 12, high 10, low 9, and returns 10; zero returns 0
	/// early.
	/// </summary>
	public static int BitLength(ulong value)
	{
		if (value == 0)
		{
			return 0;
		}
		int low = 0;
		int high = 32;
		// Loop invariant: value >> low is nonzero (or low is 0) and value >> high is zero, so the
		// search narrows to adjacent shifts.
		while (high - low > 1)
		{
			int middle = (low + high) / 2;
			if (value >> middle == 0)
			{
				high = middle;
			}
			else
			{
				low = middle;
			}
		}
		return high;
	}

	public static void WriteBase128(MemoryStream stream, ulong value)
	{
		// Number of continuation bytes; for 840 (10 bits) this is (10 - 1) / 7 = 1. For zero,
		// BitLength gives 0 and -1 / 7 truncates to 0 in C#, so a single 0x00 byte is written.
		int groups = (BitLength(value) - 1) / 7;
		while (groups > 0)
		{
			// High-order groups come first, each with the top bit set to mark that more bytes
			// follow; for 840 this writes 0x86 (0x80 | 6).
			stream.WriteByte((byte)(0x80 | ((value >> groups * 7) & 0x7F)));
			groups--;
		}
		// The last group has the top bit clear, ending the arc; for 840 this is 72, so 840 encodes
		// as 86 48.
		stream.WriteByte((byte)(value & 0x7Fu));
	}

	/// <summary>
	/// Output holds only the content octets, with no tag or length byte. For "1.2.840.113549" it
	/// yields 2A 86 48 86 F7 0D. Input with fewer than two arcs causes an index exception, and a
	/// non-numeric arc makes ulong.Parse throw.
	/// </summary>
	public static byte[] EncodeObjectIdentifier(string oid)
	{
		MemoryStream memoryStream = new MemoryStream();
		string[] array = oid.Split('.');
		ulong[] array2 = new ulong[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array2[i] = ulong.Parse(array[i]);
		}
		// X.690 packs the first two arcs into one value, first * 40 + second, written here as one
		// byte; "1.2" gives 42 (0x2A).
		memoryStream.WriteByte((byte)(array2[0] * 40 + array2[1]));
		for (int j = 2; j < array.Length; j++)
		{
			WriteBase128(memoryStream, array2[j]);
		}
		return memoryStream.ToArray();
	}

	public static string LookupActionName(string name)
	{
		string text = "";
		int num = 16;
		// The table is built once, only while the shared field is null, and reused after that.
		if (LookupTables.StringIndexTableAtzr == null)
		{
			// Dictionary.Add throws if two of the 37 calls return the same key, so every key must
			// differ.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(37);
			dictionary.Add(PdfNamedAction.b(text, num), 0);
			dictionary.Add(PdfNamedAction.b(text, num), 1);
			dictionary.Add(PdfNamedAction.b(text, num), 2);
			dictionary.Add(PdfNamedAction.b(text, num), 3);
			dictionary.Add(PdfNamedAction.b(text, num), 4);
			dictionary.Add(PdfNamedAction.b(text, num), 5);
			dictionary.Add(PdfNamedAction.b(text, num), 6);
			dictionary.Add(PdfNamedAction.b(text, num), 7);
			dictionary.Add(PdfNamedAction.b(text, num), 8);
			dictionary.Add(PdfNamedAction.b(text, num), 9);
			dictionary.Add(PdfNamedAction.b(text, num), 10);
			dictionary.Add(PdfNamedAction.b(text, num), 11);
			dictionary.Add(PdfNamedAction.b(text, num), 12);
			dictionary.Add(PdfNamedAction.b(text, num), 13);
			dictionary.Add(PdfNamedAction.b(text, num), 14);
			dictionary.Add(PdfNamedAction.b(text, num), 15);
			dictionary.Add(PdfNamedAction.b(text, num), 16);
			dictionary.Add(PdfNamedAction.b(text, num), 17);
			dictionary.Add(PdfNamedAction.b(text, num), 18);
			dictionary.Add(PdfNamedAction.b(text, num), 19);
			dictionary.Add(PdfNamedAction.b(text, num), 20);
			dictionary.Add(PdfNamedAction.b(text, num), 21);
			dictionary.Add(PdfNamedAction.b(text, num), 22);
			dictionary.Add(PdfNamedAction.b(text, num), 23);
			dictionary.Add(PdfNamedAction.b(text, num), 24);
			dictionary.Add(PdfNamedAction.b(text, num), 25);
			dictionary.Add(PdfNamedAction.b(text, num), 26);
			dictionary.Add(PdfNamedAction.b(text, num), 27);
			dictionary.Add(PdfNamedAction.b(text, num), 28);
			dictionary.Add(PdfNamedAction.b(text, num), 29);
			dictionary.Add(PdfNamedAction.b(text, num), 30);
			dictionary.Add(PdfNamedAction.b(text, num), 31);
			dictionary.Add(PdfNamedAction.b(text, num), 32);
			dictionary.Add(PdfNamedAction.b(text, num), 33);
			dictionary.Add(PdfNamedAction.b(text, num), 34);
			dictionary.Add(PdfNamedAction.b(text, num), 35);
			dictionary.Add(PdfNamedAction.b(text, num), 36);
			LookupTables.StringIndexTableAtzr = dictionary;
		}
		return PdfNamedAction.b(text, num);
	}
}
