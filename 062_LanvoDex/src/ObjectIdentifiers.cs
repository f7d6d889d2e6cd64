/*
 * Holds object identifiers as dotted-decimal string constants and turns such strings into the
 * content bytes of a BER/DER object identifier. EncodeObjectIdentifier splits the string and
 * parses each arc, packs the first two arcs into one byte and hands each later arc to WriteVarInt,
 * which uses BitLength to size its output. GetOidName maps a string to a result string through a
 * lookup table. It builds that table on its first call, stores it in the shared
 * LookupTables.StringCodeTable07 field and reuses it on later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;

internal class ObjectIdentifiers
{
	/// <summary>
	/// Each constant is an object identifier in dotted-decimal form, the input format that
	/// EncodeObjectIdentifier expects.
	/// </summary>
	public const string RsaEncryption = "1.2.840.113549.1.1.1";

	public const string Sha1WithRsaSignature = "1.2.840.113549.1.1.5";

	public const string DataContent = "1.2.840.113549.1.7.1";

	public const string SignedDataContent = "1.2.840.113549.1.7.2";

	public const string EncryptedDataContent = "1.2.840.113549.1.7.6";

	public const string Sha1Digest = "1.3.14.3.2.26";

	public const string Sha256Digest = "2.16.840.1.101.3.4.2.1";

	public const string Sha384Digest = "2.16.840.1.101.3.4.2.2";

	public const string Sha512Digest = "2.16.840.1.101.3.4.2.3";

	public const string Md5Digest = "1.2.840.113549.2.5";

	public const string KeyBag = "1.2.840.113549.1.12.10.1.1";

	public const string ShroudedKeyBag = "1.2.840.113549.1.12.10.1.2";

	public const string CertificateBag = "1.2.840.113549.1.12.10.1.3";

	public const string X509CertificateType = "1.2.840.113549.1.9.22.1";

	public const string TripleDesKeyAgreement = "1.2.840.113549.1.12.1.3";

	public const string PbeMd2DesScheme = "1.2.840.113549.1.5.1";

	public const string PbeMd5DesScheme = "1.2.840.113549.1.5.3";

	public const string PbeRc4Scheme = "1.2.840.113549.1.5.4";

	public const string PbeRc2Scheme = "1.2.840.113549.1.5.6";

	public const string PbeSha1Rc2Scheme = "1.2.840.113549.1.5.10";

	public const string PbeSha1Rc4Scheme = "1.2.840.113549.1.5.11";

	public const string Rc4Encryption40Bit = "1.2.840.113549.1.12.1.1";

	public const string Rc2Encryption40Bit = "1.2.840.113549.1.12.1.2";

	public const string TripleDesEncryption = "1.2.840.113549.1.12.1.4";

	public const string Rc2Encryption128Bit = "1.2.840.113549.1.12.1.5";

	public const string Aes128Encryption = "1.2.840.113549.1.12.1.6";

	public const string SmimeEncryptionKeys = "1.2.840.113549.1.9.16.2.12";

	public const string SmimeCapabilities = "1.2.840.113549.1.9.16.2.47";

	public const string AuthorityInfoAccess = "1.3.6.1.5.5.7.1.1";

	public const string TimeStamping = "1.3.6.1.5.5.7.3.4";

	public const string OcspAccessMethod = "1.3.6.1.5.5.7.48.1";

	public const string OcspBasicResponse = "1.3.6.1.5.5.7.48.1.1";

	public const string PkcsEmailAttributes = "1.2.840.113549.1.9";

	public const string FriendlyNameAttribute = "1.2.840.113549.1.9.16.1.4";

	public const string SigningCertificateAttribute = "1.2.840.113549.1.9.16.2.14";

	public const string NetscapeCertType = "1.2.840.113583.1.1.8";

	public const string CodeSigning = "1.3.6.1.5.5.7.3.8";

	/// <summary>
	/// Returns how many bits value needs by binary search for the smallest shift that leaves
	/// nothing: low always holds a shift that still leaves bits and high one that leaves none. Only
	/// shifts from 0 to 32 are tried, so results lie between 0 and 32. For 5 (binary 101), high
	/// goes 32, 16, 8, 4, then low moves to 2, high moves to 3, and 3 is returned.
	/// </summary>
	public static int BitLength(ulong value)
	{
		// Zero has no set bit, and returning here keeps the loop's assumption that value >> 0 is
		// nonzero.
		if (value == 0)
		{
			return 0;
		}
		int low = 0;
		int high = 32;
		while (high - low > 1)
		{
			int middle = (low + high) / 2;
			if ((value >> middle) == 0)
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

	/// <summary>
	/// Writes value in base 128, most significant 7-bit group first, and sets 0x80 on every byte
	/// except the last to show that more bytes follow. For 840, which has 10 bits, shift starts at
	/// 1, so the bytes are 0x86 then 0x48.
	/// </summary>
	public static void WriteVarInt(MemoryStream stream, ulong value)
	{
		// shift is the index of the highest 7-bit group. For 0, BitLength gives 0 and (0 - 1) / 7
		// truncates to 0 in C#, so a single 0x00 byte is written.
		int shift = (BitLength(value) - 1) / 7;
		while (shift > 0)
		{
			stream.WriteByte((byte)(0x80 | ((value >> shift * 7) & 0x7F)));
			shift--;
		}
		// The lowest group goes out without the continuation bit, which ends the number.
		stream.WriteByte((byte)(value & 0x7F));
	}

	/// <summary>
	/// Returns only the content bytes, with no tag or length in front. The string needs at least
	/// two arcs, and each arc must parse as a ulong; otherwise indexing or ulong.Parse throws. For
	/// 1.2.840.113549 the output is 2A 86 48 86 F7 0D.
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
		// The first two arcs share one byte as first * 40 + second, so 1 and 2 give 42 (0x2A). The
		// cast keeps only the low eight bits of that sum.
		memoryStream.WriteByte((byte)(array2[0] * 40 + array2[1]));
		// Each arc from the third onward is written as its own base-128 byte sequence.
		for (int j = 2; j < array2.Length; j++)
		{
			WriteVarInt(memoryStream, array2[j]);
		}
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Maps a string to a result string through a numbered table. Every returned string and every
	/// table key comes from PdfNamedAction.DecryptString, with num as the second argument. A null
	/// input, an input missing from the table and each index from 0 to 35 each have their own
	/// return statement.
	/// </summary>
	public static string GetOidName(string oid)
	{
		int num = 11;
		string text = oid;
		if (text == null)
		{
			return PdfNamedAction.DecryptString("", num);
		}
		// The table is built only while the shared field is null, and later calls reuse it. The
		// switch below relies on each key's index matching its position in this Add sequence, 0 to
		// 35.
		if (LookupTables.StringCodeTable07 == null)
		{
			// A capacity of 36 matches the number of entries added, so the dictionary does not
			// have to grow while it is filled.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(36);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 0);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 1);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 2);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 3);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 4);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 5);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 6);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 7);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 8);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 9);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 10);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 11);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 12);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 13);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 14);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 15);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 16);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 17);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 18);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 19);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 20);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 21);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 22);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 23);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 24);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 25);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 26);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 27);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 28);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 29);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 30);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 31);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 32);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 33);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 34);
			dictionary.Add(PdfNamedAction.DecryptString("", num), 35);
			LookupTables.StringCodeTable07 = dictionary;
		}
		int index;
		// An input that is not in the table skips the switch and gets the fallback string.
		if (!LookupTables.StringCodeTable07.TryGetValue(text, out index))
		{
			return PdfNamedAction.DecryptString("", num);
		}
		switch (index)
		{
		case 0:
			return PdfNamedAction.DecryptString("", num);
		case 1:
			return PdfNamedAction.DecryptString("", num);
		case 2:
			return PdfNamedAction.DecryptString("", num);
		case 3:
			return PdfNamedAction.DecryptString("", num);
		case 4:
			return PdfNamedAction.DecryptString("", num);
		case 5:
			return PdfNamedAction.DecryptString("", num);
		case 6:
			return PdfNamedAction.DecryptString("", num);
		case 7:
			return PdfNamedAction.DecryptString("", num);
		case 8:
			return PdfNamedAction.DecryptString("", num);
		case 9:
			return PdfNamedAction.DecryptString("", num);
		case 10:
			return PdfNamedAction.DecryptString("", num);
		case 11:
			return PdfNamedAction.DecryptString("", num);
		case 12:
			return PdfNamedAction.DecryptString("", num);
		case 13:
			return PdfNamedAction.DecryptString("", num);
		case 14:
			return PdfNamedAction.DecryptString("", num);
		case 15:
			return PdfNamedAction.DecryptString("", num);
		case 16:
			return PdfNamedAction.DecryptString("", num);
		case 17:
			return PdfNamedAction.DecryptString("", num);
		case 18:
			return PdfNamedAction.DecryptString("", num);
		case 19:
			return PdfNamedAction.DecryptString("", num);
		case 20:
			return PdfNamedAction.DecryptString("", num);
		case 21:
			return PdfNamedAction.DecryptString("", num);
		case 22:
			return PdfNamedAction.DecryptString("", num);
		case 23:
			return PdfNamedAction.DecryptString("", num);
		case 24:
			return PdfNamedAction.DecryptString("", num);
		case 25:
			return PdfNamedAction.DecryptString("", num);
		case 26:
			return PdfNamedAction.DecryptString("", num);
		case 27:
			return PdfNamedAction.DecryptString("", num);
		case 28:
			return PdfNamedAction.DecryptString("", num);
		case 29:
			return PdfNamedAction.DecryptString("", num);
		case 30:
			return PdfNamedAction.DecryptString("", num);
		case 31:
			return PdfNamedAction.DecryptString("", num);
		case 32:
			return PdfNamedAction.DecryptString("", num);
		case 33:
			return PdfNamedAction.DecryptString("", num);
		case 34:
			return PdfNamedAction.DecryptString("", num);
		case 35:
			return PdfNamedAction.DecryptString("", num);
		default:
			return PdfNamedAction.DecryptString("", num);
		}
	}
}
