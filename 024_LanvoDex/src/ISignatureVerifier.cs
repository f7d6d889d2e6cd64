/*
 * A signature contract. It exposes the signer name, the reason and the signed state. It verifies a
 * byte array, signs data into an output stream with an options string, and returns the certificate
 * and the raw signature bytes.
 */
using LanvoDex.Native;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.SessionState;

internal interface ISignatureVerifier
{
	string SignerName();

	string Reason();

	bool IsSigned();

	bool Verify(byte[] data);

	string Sign(byte[] data, Stream output, string options);

	X509Certificate Certificate();

	byte[] Signature();
}
