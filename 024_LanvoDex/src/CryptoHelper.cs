/*
 * Creates matching Rijndael encryptors and decryptors from one shared configuration and pipes a
 * stream through either; Transform reads the input through a CryptoStream and copies the
 * transformed bytes to the output.
 */
using System.IO;
using System.Security.Cryptography;

internal class CryptoHelper
{
	public static ICryptoTransform CreateDecryptor2(byte[] key)
	{
		return CryptoHelper.CreateRijndael(key).CreateDecryptor();
	}

	public static ICryptoTransform CreateEncryptor2(byte[] key)
	{
		return CryptoHelper.CreateRijndael(key).CreateEncryptor();
	}

	private static RijndaelManaged CreateRijndael(byte[] key)
	{
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.BlockSize = 128;
		// Key size follows the array length, so a 16-byte key gives 128 bits; the length must be
		// one Rijndael accepts.
		rijndaelManaged.KeySize = key.Length * 8;
		rijndaelManaged.Key = key;
		rijndaelManaged.IV = key;
		rijndaelManaged.Mode = CipherMode.ECB;
		// With no padding, the data must fill whole 16-byte blocks.
		rijndaelManaged.Padding = PaddingMode.None;
		return rijndaelManaged;
	}

	public static void Transform(Stream input, Stream output, ICryptoTransform transform)
	{
		CryptoStream cryptoStream = new CryptoStream(input, transform, CryptoStreamMode.Read);
		StreamHelper.Copy(cryptoStream, output);
	}
}
