/*
 * Turns dotted object identifiers into their ASN.1 content bytes and maps a fixed set of them to
 * display names. EncodeObjectIdentifier parses the text, packs the first two arcs into one byte,
 * and writes each later arc through WriteBase128, which uses BitLength to size it. LookupName
 * reads a static dictionary that the static constructor fills once, before any member of the class
 * is first used.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class ObjectIdentifierCodec
{
	/// <summary>
	/// These are in the dotted-decimal form that EncodeObjectIdentifier parses; only some of them
	/// are also keys in the name table below.
	/// </summary>
	public const string RsaSha256SignatureOid = "1.2.840.113549.1.1.11";
	public const string RsaEncryptionOid = "1.2.840.113549.1.1.1";
	public const string RsaSha1SignatureOid = "1.2.840.113549.1.1.5";
	public const string PkcsDataContentOid = "1.2.840.113549.1.7.1";
	public const string PkcsSignedDataContentOid = "1.2.840.113549.1.7.2";
	public const string PkcsEncryptedDataContentOid = "1.2.840.113549.1.7.6";
	public const string Sha1DigestOid = "1.3.14.3.2.26";
	public const string Sha256DigestOid = "2.16.840.1.101.3.4.2.1";
	public const string Sha384DigestOid = "2.16.840.1.101.3.4.2.2";
	public const string Sha512DigestOid = "2.16.840.1.101.3.4.2.3";
	public const string Md5DigestOid = "1.2.840.113549.2.5";
	public const string Pkcs12CertBagOid = "1.2.840.113549.1.12.10.1.1";
	public const string Pkcs12KeyBagOid = "1.2.840.113549.1.12.10.1.2";
	public const string Pkcs12ShroudedKeyBagOid = "1.2.840.113549.1.12.10.1.3";
	public const string X509CertificateBagOid = "1.2.840.113549.1.9.22.1";
	public const string Pkcs12PbeSha1And3KeyOid = "1.2.840.113549.1.12.1.3";
	public const string PbeMd2DesCbcOid = "1.2.840.113549.1.5.1";
	public const string PbeMd5DesCbcOid = "1.2.840.113549.1.5.3";
	public const string PbeSha1Rc2Cbc40Oid = "1.2.840.113549.1.5.4";
	public const string PbeSha1Rc2Cbc128Oid = "1.2.840.113549.1.5.6";
	public const string PbeSha1Rc4Cbc40Oid = "1.2.840.113549.1.5.10";
	public const string PbeSha1Rc4Cbc128Oid = "1.2.840.113549.1.5.11";
	public const string Pkcs12Rc4Oid = "1.2.840.113549.1.12.1.1";
	public const string Pkcs12Rc2Oid = "1.2.840.113549.1.12.1.2";
	public const string Pkcs12Des3Oid = "1.2.840.113549.1.12.1.4";
	public const string Pkcs12Des2Oid = "1.2.840.113549.1.12.1.5";
	public const string Pkcs12Sha1Oid = "1.2.840.113549.1.12.1.6";
	public const string SmimeContentTypeOid = "1.2.840.113549.1.9.16.2.12";
	public const string SmimeSigningCertificateOid = "1.2.840.113549.1.9.16.2.47";
	public const string PkixAuthorityInfoAccessOid = "1.3.6.1.5.5.7.1.1";
	public const string PkixCodeSigningOid = "1.3.6.1.5.5.7.3.4";
	public const string PkixOcspOid = "1.3.6.1.5.5.7.48.1";
	public const string PkixOcspBasicOid = "1.3.6.1.5.5.7.48.1.1";
	public const string PkcsPkcs9Oid = "1.2.840.113549.1.9";
	public const string SmimeCertificateAttributeOid = "1.2.840.113549.1.9.16.1.4";
	public const string SmimeSigningCertificateV2Oid = "1.2.840.113549.1.9.16.2.14";
	public const string NetscapeCertTypeOid = "1.2.840.113583.1.1.8";
	public const string PkixTimeStampingOid = "1.3.6.1.5.5.7.3.8";
	
	/// <summary>
	/// Binary search for the count of significant bits, valid for values under 2^32. For val=5 the
	/// range narrows 0..32, 0..16, 0..8, 0..4, 2..4, 2..3 and returns 3.
	/// </summary>
	static public int BitLength(ulong val)
	{
		int low = 0, high = 32, r = 0;
		if (val == 0) return 0;
		while (high-low > 1)
		{
			// Shifting val by r leaves zero exactly when every set bit lies below position r.
			r = (low + high) >> 1;
			if ((val >> r) == 0) high = r;
			else low = r;
		}
		return high;
	}
	
	/// <summary>
	/// Writes big-endian 7-bit groups with the 0x80 flag on every byte but the last. For 113549 (17
	/// bits) it writes 0x86, 0xF7, 0x0D.
	/// </summary>
	static public void WriteBase128(MemoryStream os, ulong val)
	{
		// Gives the count of flagged leading bytes. For val=0 this is (0-1)/7, which truncates to
		// 0, so a single zero byte is written.
		int length = (BitLength(val) - 1)/7;
		while (length > 0)
		{
			os.WriteByte((byte)(0x80 | ((val >> (length * 7)) & 0x7f)));
			length--;
		}
		os.WriteByte((byte)(val & 0x7f));
	}
	
	/// <summary>
	/// Returns only the content octets, with no tag or length. The string needs at least two
	/// numeric arcs: a non-number makes ulong.Parse throw, and a single arc fails on digits[1].
	/// </summary>
	static public byte[] EncodeObjectIdentifier(string obj_identifier)
	{
		MemoryStream buffer = new MemoryStream();
		string[] digitStrings = obj_identifier.Split(new char[]{'.'});
		int arraySize = digitStrings.Length;
		ulong[] digits = new ulong[arraySize];
		for (int index = 0; index < digitStrings.Length; index++)
			digits[index] = ulong.Parse(digitStrings[index]);
		// Merges the first two arcs as first*40+second, for example "1.2" gives 42 and "2.16"
		// gives 96. The byte cast keeps only the low eight bits.
		buffer.WriteByte((byte)((int)(digits[0]*40 + digits[1])));
		for (int index = 2; index < digits.Length; ++index)
		{
			WriteBase128(buffer, digits[index]);
		}
		return buffer.ToArray();
		
	}
	
	
	/// <summary>
	/// Null and unlisted identifiers both give "OID not known". The match is on the exact string.
	/// </summary>
	public static string LookupName(string oid)
	{
		string handler = null;
		if (oid == null)
			return "OID not known";
		if(!oids.TryGetValue(oid, out handler))
			return "OID not known";

		return handler;
	}

	private static Dictionary<string, String> oids = null;
	
	/// <summary>
	/// The static constructor runs before the first use of the class, so oids is still null here
	/// and the table is built once. Add throws on a repeated key, so each identifier may appear
	/// only once.
	/// </summary>
	static ObjectIdentifierCodec()
	{
		if (oids == null)
		{
			oids = new Dictionary<string, string>(37);
			oids.Add("1.2.840.113549.1.1.1", "RSA");
			oids.Add("1.2.840.113549.1.1.2", "MD2");
			oids.Add("1.2.840.113549.1.1.3", "MD4");
			oids.Add("1.2.840.113549.1.1.4", "MD5");
			oids.Add("1.2.840.113549.1.1.5", "SHA-1");
			oids.Add("1.2.840.113549.1.9.16.2.14", "SET-HashedRootKey");
			oids.Add("1.2.840.113549.1.9.16.2.47", "SET-Certificate");
			oids.Add("1.2.840.113549.1.9.16.1.4", "SET-EncryptContent");
			oids.Add("2.16.840.1.101.3.4.2.1", "SHA-256");
			oids.Add("2.16.840.1.101.3.4.2.2", "SHA-384");
			oids.Add("2.16.840.1.101.3.4.2.3", "SHA-512");
			oids.Add("1.3.6.1.5.5.7.48.1", "OID.1.3.6.1.5.5.7.48.1");
			oids.Add("1.3.6.1.5.5.7.48.1.1", "OID.");
			oids.Add("2.16.840.1.101.3.4.1.2", "AESWRAP-128");
			oids.Add("2.16.840.1.101.3.4.1.22", "AESWRAP-192");
			oids.Add("2.16.840.1.101.3.4.1.42", "AESWRAP-128");
			oids.Add("1.3.6.1.5.5.7.1.1", "OID.1.3.6.1.5.5.7.1.1");
			oids.Add("1.3.6.1.5.2.3", "OID.1.3.6.1.5.2.3");
			oids.Add("1.3.6.1.5.2.3.2", "OID.1.3.6.1.5.2.3.2");
			oids.Add("2.16.840.1.113730.4.1", "Verisign");
			oids.Add("1.3.6.1.4.1.311.20.2.2", "Microsoft");
			oids.Add("1.2.840.113583.1.1.8", "OID.1.2.840.113583.1.1.8");
			oids.Add("1.3.6.1.5.5.7.3.4", "PDF for Signing");
			oids.Add("1.3.6.1.4.1.311._.3.4", "Microsoft Time");
			oids.Add("1.2.840.113549.1.9", "PKCS #9");
			oids.Add("1.3.6.1.5.5.7.3.8", "TimeStamps");
		}
		
	}
}
