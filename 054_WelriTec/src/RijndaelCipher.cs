/*
 * Creates Rijndael encryptors or decryptors from a raw key and streams data through them.
 */
using System.IO;
using System.Security.Cryptography;
using Spire.License;

internal class RijndaelCipher
{
	public static ICryptoTransform CreateDecryptor2(byte[] A_0)
	{
		return CreateAlgorithm(A_0).CreateDecryptor();
	}

	public static ICryptoTransform CreateEncryptor2(byte[] A_0)
	{
		return CreateAlgorithm(A_0).CreateEncryptor();
	}

	/// <summary>
	/// The key size comes from the key's length, so the key must be a length Rijndael accepts. With
	/// a 128-bit block and no padding, input must be a multiple of 16 bytes.
	/// </summary>
	private static RijndaelManaged CreateAlgorithm(byte[] A_0)
	{
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.BlockSize = 128;
		rijndaelManaged.KeySize = A_0.Length * 8;
		rijndaelManaged.Key = A_0;
		rijndaelManaged.IV = A_0;
		rijndaelManaged.Mode = CipherMode.ECB;
		rijndaelManaged.Padding = PaddingMode.None;
		return rijndaelManaged;
	}

	/// <summary>
	/// Bytes are transformed as they are read from A_0 and then written to A_1. Neither stream is
	/// disposed here.
	/// </summary>
	public static void CopyTransformed(Stream A_0, Stream A_1, ICryptoTransform A_2)
	{
		CryptoStream A_3 = new CryptoStream(A_0, A_2, CryptoStreamMode.Read);
		Utilities2.CopyStream(A_3, A_1);
	}
}
