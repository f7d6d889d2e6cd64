/*
 * Parses a signature record from the reader and checks its RSA signature against an MD5 digest of
 * the supplied data plus the stored timestamp. It returns a signature object carrying the
 * timestamp, the certificate and the verdict. Any exception during parsing or checking, including
 * a zero-length certificate, is caught, and the signature is then marked invalid.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using WelriTec;
using WelriTec.Fields.Shape;

internal class SignatureReader
{
	private SignatureReader()
	{
	}

	internal static DigitalSignature ReadDigitalSignature(BinaryReader reader, byte[] data)
	{
		DigitalSignature digitalSignature = new DigitalSignature(DigitalSignatureType.CryptoApi);
		bool valid = false;
		try
		{
			int firstNameLength = reader.ReadInt32();
			int secondNameLength = reader.ReadInt32();
			// This call consumes eight bytes. The timestamp stored on the signature comes from the
			// next eight bytes, read high word first; for example, high 1 and low 2 give
			// 0x0000000100000002.
			SignatureReader.ReadFileTime(reader);
			uint high = reader.ReadUInt32();
			uint low = reader.ReadUInt32();
			long fileTime = (long)((ulong)high);
			fileTime <<= 32;
			fileTime |= (long)((ulong)low);
			digitalSignature.ᜀ(DateTime.FromFileTimeUtc(fileTime));
			reader.ReadInt32();
			int signatureLength = reader.ReadInt32();
			int certificateLength = reader.ReadInt32();
			reader.ReadInt32();
			int count = reader.ReadInt32();
			int count2 = reader.ReadInt32();
			reader.ReadInt32();
			// Each name length is scaled as two-byte units plus one extra unit, so a length of 5
			// skips 12 bytes.
			sprᢉ.ᜃ(reader, (firstNameLength + 1) * 2);
			sprᢉ.ᜃ(reader, (secondNameLength + 1) * 2);
			byte[] signatureBytes = reader.ReadBytes(signatureLength);
			byte[] certificateBytes = reader.ReadBytes(certificateLength);
			reader.ReadBytes(count);
			reader.ReadBytes(count2);
			if (certificateLength == 0)
			{
				throw new InvalidOperationException(BookmarkStart.b("", 10));
			}
			X509Certificate2 x509Certificate = new X509Certificate2(certificateBytes);
			digitalSignature.ᜀ(x509Certificate);
			System.Security.Cryptography.RSACryptoServiceProvider rsacryptoServiceProvider = (System.Security.Cryptography.RSACryptoServiceProvider)x509Certificate.PublicKey.Key;
			System.Security.Cryptography.RSAParameters rsaparameters = rsacryptoServiceProvider.ExportParameters(false);
			// The signature bytes are reversed in place before conversion and before decryption
			// with the certificate's modulus and exponent.
			Array.Reverse(signatureBytes);
			byte[] encoded = sprℼ.ᜀ(signatureBytes);
			Rsa rsa = new Rsa(rsaparameters.Modulus, rsaparameters.Exponent);
			byte[] decrypted = sprℼ.ᜀ(rsa, encoded);
			// The decrypted value is sized to the modulus ᜆ() value shifted right by 3 (divided by
			// 8, e.g. 1024 gives 128). Its last 16 bytes are then taken as the expected hash.
			byte[] padded = sprℼ.ᜀ(decrypted, rsa.Modulus.ᜆ() >> 3);
			byte[] hash = new byte[16];
			Array.Copy(padded, padded.Length - 16, hash, 0, 16);
			WelriTec.Fields.Shape.MD5 md = new WelriTec.Fields.Shape.MD5();
			// The digest covers the data, then the low and high timestamp words, each four bytes
			// in BitConverter's platform byte order.
			md.Update(data, data.Length);
			md.Update(BitConverter.GetBytes(low), 4);
			md.Update(BitConverter.GetBytes(high), 4);
			md.FinalUpdate();
			// The signature is valid exactly when ap.ᜂ reports a match between the two 16-byte
			// arrays.
			valid = ap.ᜂ(hash, md.Digest);
		}
		catch (Exception)
		{
			valid = false;
		}
		digitalSignature.ᜂ(valid);
		return digitalSignature;
	}

	private static DateTime ReadFileTime(BinaryReader reader)
	{
		long value = reader.ReadUInt32();
		value <<= 32;
		value |= reader.ReadUInt32();
		return DateTime.FromFileTimeUtc(value);
	}

	private const int HashLength = 16;
}
