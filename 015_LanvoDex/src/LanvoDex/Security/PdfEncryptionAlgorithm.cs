/*
 * Encryption algorithm choice: RC4 is 1 and AES is 2.
 */
namespace LanvoDex.Security
{
	public enum PdfEncryptionAlgorithm
	{
		RC4 = 1,
		AES
	}
}
