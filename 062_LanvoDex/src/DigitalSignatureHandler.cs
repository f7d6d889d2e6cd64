/*
 * Wraps a signature, held as the base Asn1Element content, together with the signer's certificate
 * bytes, and exposes them through IPayloadCodec. Encode signs data: it hashes the bytes with
 * SHA-1, signs the hash with RSA PKCS#1 using the first private key read from a password-protected
 * PFX stream, and returns the signature as a hex ASN.1 OCTET STRING. FormatHex verifies: it
 * rebuilds an RSA public key from the stored certificate and checks the stored signature against
 * the SHA-1 hash of the given bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using LanvoDex.Actions;
using LanvoDex.Security;

#region Digital Signature Handler
internal class DigitalSignatureHandler : Asn1Element, IPayloadCodec
{
	private readonly byte[] _certificate;

	public DigitalSignatureHandler()
	{
	}

	/// <summary>
	/// Both strings pass through Asn1Element.StringToBytes; the signature bytes become the base
	/// content that FormatHex later compares against.
	/// </summary>
	public DigitalSignatureHandler(string signature, string certificate) : base(Asn1Element.StringToBytes(signature))
	{
		_certificate = Asn1Element.StringToBytes(certificate);
	}

	public string Name
	{
		get
		{
			int key = 15;
			return PdfNamedAction.DecryptString("", key);
		}
	}

	public string Version
	{
		get
		{
			int key = 13;
			return PdfNamedAction.DecryptString("", key);
		}
	}

	public X509Certificate GetX509Certificate()
	{
		return new X509Certificate(_certificate);
	}

	byte[] IPayloadCodec.Payload()
	{
		return _certificate;
	}

	string IPayloadCodec.Name()
	{
		return Name;
	}

	string IPayloadCodec.Version()
	{
		return Version;
	}

	public bool CheckCertificate() { return false; }

	public bool CanVerify()
	{
		return this.CheckCertificate();
	}

	/// <summary>
	/// The PFX stream must contain at least one private key that can be cast to RSA, because Sign
	/// uses element zero.
	/// </summary>
	public string Encode(byte[] strToHash, Stream pfxStore, string password)
	{
		return this.Sign(strToHash, new PfxCertificateReader(pfxStore, password));
	}

	private string Sign(byte[] strToHash, PfxCertificateReader certStore)
	{
		//Calculate SHA1 hash of the data
		Sha1Hasher sha1 = new Sha1Hasher();
		byte[] Hasharray = sha1.ComputeHash(strToHash);

		//Load the RSA key from the pfx store
		RSAPKCS1SignatureFormatter Signer = new RSAPKCS1SignatureFormatter((RSA)certStore.PrivateKeys()[0]);
		// The name must match the SHA-1 hash computed above, or the digest identifier in the
		// signature won't describe the hashed bytes.
		Signer.SetHashAlgorithm("SHA1");

		//Create the signature and encode it with ASN1 format
		byte[] HashValue = Signer.CreateSignature(Hasharray);
		// Only the raw signature value is wrapped here, so the result carries no certificate or
		// signed attributes.
		Asn1Element EncodedValue = new Asn1Element(ASN1Tag.OCTET_STRING, HashValue);
		return EncodedValue.ToHexString(0);
	}

	public bool FormatHex(byte[] strToSign)
	{
		try
		{
			//Create the public RSA certificate parameter
			X509Certificate certificate = new X509Certificate(_certificate);

			// The public key bytes are split into two values, which are used below as the modulus
			// and the exponent.
			PdfFileId publickeydata = new PdfFileId(certificate.GetPublicKey());

			RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
			RSAParameters publickeyparameters = new RSAParameters();

			publickeyparameters.Modulus = publickeydata.FirstValue();
			publickeyparameters.Exponent = publickeydata.SecondValue();
			provider.ImportParameters(publickeyparameters);

			RSAPKCS1SignatureDeformatter V = new RSAPKCS1SignatureDeformatter(provider);

			V.SetHashAlgorithm("SHA1");
			Sha1Hasher sha1 = new Sha1Hasher();
			byte[] originalhasharray = sha1.ComputeHash(strToSign);
			// The hash is checked against the content bytes handed to the base constructor, which
			// is the decoded signature string.
			bool result = V.VerifySignature(originalhasharray, GetContentBytes());
			return result;
		}
		catch
		{
			// Any exception, such as a malformed certificate or key, yields false, so callers
			// can't tell bad input from a signature that doesn't match.
			return false;
		}
	}
}
#endregion
