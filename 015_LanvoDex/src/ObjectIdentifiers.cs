/*
 * Converts dotted-decimal object identifier strings into the content bytes that ASN.1 DER uses for
 * an OID, and maps names through a lookup table built on first use. EncodeOid splits the string
 * and packs the first two arcs into one byte. It passes each later arc to WriteEncodedValue, which
 * asks GetBitLength how many 7-bit groups that arc needs. MapName fills the static dictionary
 * SymbolTables.NameIndex08 on its first call and reuses it afterwards, so every call shares that
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;

internal class ObjectIdentifiers
{
	/// <summary>
	/// Each constant is a dotted-decimal string in the form EncodeOid parses; the methods in this
	/// class do not read them.
	/// </summary>
	public const string Sha256WithRsaOid = "1.2.840.113549.1.1.11";

	public const string RsaEncryptionOid = "1.2.840.113549.1.1.1";

	public const string Sha1WithRsaOid = "1.2.840.113549.1.1.5";

	public const string DataOid = "1.2.840.113549.1.7.1";

	public const string SignedDataOid = "1.2.840.113549.1.7.2";

	public const string EncryptedDataOid = "1.2.840.113549.1.7.6";

	public const string Sha1Oid = "1.3.14.3.2.26";

	public const string Sha256Oid = "2.16.840.1.101.3.4.2.1";

	public const string Sha384Oid = "2.16.840.1.101.3.4.2.2";

	public const string Sha512Oid = "2.16.840.1.101.3.4.2.3";

	public const string Md5Oid = "1.2.840.113549.2.5";

	public const string KeyBagOid = "1.2.840.113549.1.12.10.1.1";

	public const string ShroudedKeyBagOid = "1.2.840.113549.1.12.10.1.2";

	public const string CertBagOid = "1.2.840.113549.1.12.10.1.3";

	public const string X509CertificateOid = "1.2.840.113549.1.9.22.1";

	public const string Pbe3KeyTripleDesOid = "1.2.840.113549.1.12.1.3";

	public const string PbeWithMd2AndDesOid = "1.2.840.113549.1.5.1";

	public const string PbeWithMd5AndDesOid = "1.2.840.113549.1.5.3";

	public const string PbeWithMd2AndRc2Oid = "1.2.840.113549.1.5.4";

	public const string PbeWithSha1AndDesOid = "1.2.840.113549.1.5.6";

	public const string PbeWithSha1AndRc2Oid = "1.2.840.113549.1.5.10";

	public const string PbeWithSha1AndRc4Oid = "1.2.840.113549.1.5.11";

	public const string Pbe128Rc4Oid = "1.2.840.113549.1.12.1.1";

	public const string Pbe40Rc4Oid = "1.2.840.113549.1.12.1.2";

	public const string Pbe128Rc2Oid = "1.2.840.113549.1.12.1.4";

	public const string Pbe40Rc2Oid = "1.2.840.113549.1.12.1.5";

	public const string Pbe40BitRc2CbcOid = "1.2.840.113549.1.12.1.6";

	public const string SigningCertificateOid = "1.2.840.113549.1.9.16.2.12";

	public const string SigningCertificateV2Oid = "1.2.840.113549.1.9.16.2.47";

	public const string AuthorityInfoAccessOid = "1.3.6.1.5.5.7.1.1";

	public const string EmailProtectionOid = "1.3.6.1.5.5.7.3.4";

	public const string OcspOid = "1.3.6.1.5.5.7.48.1";

	public const string OcspBasicOid = "1.3.6.1.5.5.7.48.1.1";

	public const string PkcsEmailOid = "1.2.840.113549.1.9";

	public const string ReceiptOid = "1.2.840.113549.1.9.16.1.4";

	public const string CounterSignatureOid = "1.2.840.113549.1.9.16.2.14";

	public const string MicrosoftOid = "1.2.840.113583.1.1.8";

	public const string TimeStampingOid = "1.3.6.1.5.5.7.3.8";

	/// <summary>
	/// Returns the number of significant bits in value by binary search on the shift amount, so a
	/// nonzero value below 2^32 takes about five loop passes.
	/// </summary>
	public static int GetBitLength(ulong value)
	{
		if (value == 0)
		{
			return 0;
		}
		// Invariant: value >> low is nonzero and value >> high is zero; the loop narrows the gap
		// until the two are adjacent.
		int low = 0;
		int high = 32;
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
		// Example for 5 (binary 101): high goes 32, 16, 8, 4; low becomes 2; high becomes 3; the
		// method returns 3.
		return high;
	}

	/// <summary>
	/// Writes value in base 128, most significant group first, setting the top bit on every byte
	/// except the last to mark that more bytes follow.
	/// </summary>
	public static void WriteEncodedValue(MemoryStream stream, ulong value)
	{
		// Counts the groups before the final byte. For 840 (10 bits) this is (10 - 1) / 7 = 1. For
		// 0 it is (0 - 1) / 7, which is 0 under C# truncating division, so zero is written as a
		// single 0x00 byte.
		int groups = (GetBitLength(value) - 1) / 7;
		while (groups > 0)
		{
			// For 840 with one leading group: 0x80 | (840 >> 7) = 0x80 | 6 = 0x86.
			stream.WriteByte((byte)(0x80 | ((value >> groups * 7) & 0x7F)));
			groups--;
		}
		// The last byte has its top bit clear, which ends the value; for 840 this is 840 & 0x7F =
		// 0x48, giving 86 48.
		stream.WriteByte((byte)(value & 0x7F));
	}

	/// <summary>
	/// Returns only the content bytes, with no tag or length prefix. The string needs at least two
	/// arcs, or indexing array2[1] throws.
	/// </summary>
	public static byte[] EncodeOid(string oid)
	{
		MemoryStream memoryStream = new MemoryStream();
		string[] array = oid.Split(new char[1] { '.' });
		ulong[] array2 = new ulong[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			// ulong.Parse throws on an empty arc, such as one produced by a leading, trailing or
			// doubled dot, and on any non-numeric text.
			array2[i] = ulong.Parse(array[i]);
		}
		// The first two arcs share one byte as 40 × first + second; for "1.2.840..." this is 1 ×
		// 40 + 2 = 42 (0x2A).
		memoryStream.WriteByte((byte)(array2[0] * 40 + array2[1]));
		// Arcs from the third onward each get their own variable-length encoding, in order.
		for (int i = 2; i < array2.Length; i++)
		{
			WriteEncodedValue(memoryStream, array2[i]);
		}
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Maps name to a result picked through the shared table. A null name, or a name not in the
	/// table, gets the result of the final return.
	/// </summary>
	public static string MapName(string name)
	{
		int key = 17;
		string gClass = name;
		if (gClass != null)
		{
			int num;
			// The table is built only while the static field is still null, so later calls skip
			// the 37 b calls and reuse the stored entries.
			if (SymbolTables.NameIndex08 == null)
			{
				SymbolTables.NameIndex08 = new Dictionary<string, int>(37)
				{
					{ PdfNamedAction.b("", key), 0 },
					{ PdfNamedAction.b("", key), 1 },
					{ PdfNamedAction.b("", key), 2 },
					{ PdfNamedAction.b("", key), 3 },
					{ PdfNamedAction.b("", key), 4 },
					{ PdfNamedAction.b("", key), 5 },
					{ PdfNamedAction.b("", key), 6 },
					{ PdfNamedAction.b("", key), 7 },
					{ PdfNamedAction.b("", key), 8 },
					{ PdfNamedAction.b("", key), 9 },
					{ PdfNamedAction.b("", key), 10 },
					{ PdfNamedAction.b("", key), 11 },
					{ PdfNamedAction.b("", key), 12 },
					{ PdfNamedAction.b("", key), 13 },
					{ PdfNamedAction.b("", key), 14 },
					{ PdfNamedAction.b("", key), 15 },
					{ PdfNamedAction.b("", key), 16 },
					{ PdfNamedAction.b("", key), 17 },
					{ PdfNamedAction.b("", key), 18 },
					{ PdfNamedAction.b("", key), 19 },
					{ PdfNamedAction.b("", key), 20 },
					{ PdfNamedAction.b("", key), 21 },
					{ PdfNamedAction.b("", key), 22 },
					{ PdfNamedAction.b("", key), 23 },
					{ PdfNamedAction.b("", key), 24 },
					{ PdfNamedAction.b("", key), 25 },
					{ PdfNamedAction.b("", key), 26 },
					{ PdfNamedAction.b("", key), 27 },
					{ PdfNamedAction.b("", key), 28 },
					{ PdfNamedAction.b("", key), 29 },
					{ PdfNamedAction.b("", key), 30 },
					{ PdfNamedAction.b("", key), 31 },
					{ PdfNamedAction.b("", key), 32 },
					{ PdfNamedAction.b("", key), 33 },
					{ PdfNamedAction.b("", key), 34 },
					{ PdfNamedAction.b("", key), 35 },
					{ PdfNamedAction.b("", key), 36 }
				};
			}
			// A hit yields the index stored beside the matching key, and that index selects the
			// return value below.
			if (SymbolTables.NameIndex08.TryGetValue(gClass, out num))
			{
				// There is one case for each index 0 through 36 stored in the table; all of them
				// pass the same key, 17, to b.
				switch (num)
				{
				case 0:
					return PdfNamedAction.b("", key);
				case 1:
					return PdfNamedAction.b("", key);
				case 2:
					return PdfNamedAction.b("", key);
				case 3:
					return PdfNamedAction.b("", key);
				case 4:
					return PdfNamedAction.b("", key);
				case 5:
					return PdfNamedAction.b("", key);
				case 6:
					return PdfNamedAction.b("", key);
				case 7:
					return PdfNamedAction.b("", key);
				case 8:
					return PdfNamedAction.b("", key);
				case 9:
					return PdfNamedAction.b("", key);
				case 10:
					return PdfNamedAction.b("", key);
				case 11:
					return PdfNamedAction.b("", key);
				case 12:
					return PdfNamedAction.b("", key);
				case 13:
					return PdfNamedAction.b("", key);
				case 14:
					return PdfNamedAction.b("", key);
				case 15:
					return PdfNamedAction.b("", key);
				case 16:
					return PdfNamedAction.b("", key);
				case 17:
					return PdfNamedAction.b("", key);
				case 18:
					return PdfNamedAction.b("", key);
				case 19:
					return PdfNamedAction.b("", key);
				case 20:
					return PdfNamedAction.b("", key);
				case 21:
					return PdfNamedAction.b("", key);
				case 22:
					return PdfNamedAction.b("", key);
				case 23:
					return PdfNamedAction.b("", key);
				case 24:
					return PdfNamedAction.b("", key);
				case 25:
					return PdfNamedAction.b("", key);
				case 26:
					return PdfNamedAction.b("", key);
				case 27:
					return PdfNamedAction.b("", key);
				case 28:
					return PdfNamedAction.b("", key);
				case 29:
					return PdfNamedAction.b("", key);
				case 30:
					return PdfNamedAction.b("", key);
				case 31:
					return PdfNamedAction.b("", key);
				case 32:
					return PdfNamedAction.b("", key);
				case 33:
					return PdfNamedAction.b("", key);
				case 34:
					return PdfNamedAction.b("", key);
				case 35:
					return PdfNamedAction.b("", key);
				case 36:
					return PdfNamedAction.b("", key);
				}
			}
		}
		// Reached for a null name or a failed lookup.
		return PdfNamedAction.b("", key);
	}
}
