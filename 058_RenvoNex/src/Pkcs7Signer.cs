// Written from its callers (MailMessage2 Sign/VerifySignedContent/ExtractSignedContent/ExtractSigned; the EmailMessage
// rendering names it TaldarenUtility, declared nowhere either): S/MIME signed data over System.Security.Cryptography.Pkcs.
// The signature carries the content (application/pkcs7-mime; smime-type=signed-data), so Verify gives the content back.
// As MailMessage2's detached-signature check, only the signature value is checked, not the certificate chain.
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

internal static class Pkcs7Signer
{
	internal static byte[] Sign(byte[] content, CmsSigner signer)
	{
		SignedCms signedCms = new SignedCms(new ContentInfo(content), false);
		signedCms.ComputeSignature(signer);
		return signedCms.Encode();
	}

	internal static byte[] Sign(byte[] content, X509Certificate2 certificate)
	{
		return Sign(content, new CmsSigner(certificate));
	}

	/// <summary>
	/// One signature per certificate.
	/// </summary>
	internal static byte[] Sign(byte[] content, X509Certificate2[] certificates)
	{
		SignedCms signedCms = new SignedCms(new ContentInfo(content), false);
		foreach (X509Certificate2 certificate in certificates)
		{
			signedCms.ComputeSignature(new CmsSigner(certificate));
		}
		return signedCms.Encode();
	}

	/// <summary>
	/// Throws CryptographicException when a signature does not match; gives the signed content.
	/// </summary>
	internal static byte[] Verify(byte[] data)
	{
		return Verify(data, null);
	}

	/// <summary>
	/// As Verify(data); a certificate, when given, is also searched for the signer's certificate.
	/// </summary>
	internal static byte[] Verify(byte[] data, X509Certificate2 certificate)
	{
		SignedCms signedCms = new SignedCms();
		signedCms.Decode(data);
		if (certificate != null)
		{
			signedCms.CheckSignature(new X509Certificate2Collection(certificate), true);
		}
		else
		{
			signedCms.CheckSignature(true);
		}
		return signedCms.ContentInfo.Content;
	}
}
