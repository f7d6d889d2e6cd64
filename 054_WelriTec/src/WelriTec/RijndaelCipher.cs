/*
 * Builds Rijndael transforms with a 128-bit block, ECB mode and no padding from a raw key.
 * Transform reads the input through a CryptoStream using the given transform and copies the result
 * to the output with CommonHelper.CopyStream.
 */
using System.IO;
using System.Security.Cryptography;

namespace WelriTec
{
	internal class RijndaelCipher
	{
		public static ICryptoTransform CreateDecryptor2(byte[] key)
		{
			ICryptoTransform result;
			
			result = RijndaelCipher.CreateRijndael(key).CreateDecryptor();
			return result;
		}

		public static ICryptoTransform CreateEncryptor2(byte[] key)
		{
			ICryptoTransform result;
			
			result = RijndaelCipher.CreateRijndael(key).CreateEncryptor();
			return result;
		}

		private static RijndaelManaged CreateRijndael(byte[] key)
		{
			RijndaelManaged rijndaelManaged;
			rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.BlockSize = 128;
			rijndaelManaged.KeySize = key.Length * 8;
			rijndaelManaged.Key = key;
			// The key also becomes the IV, and with 128-bit blocks the IV must be 16 bytes, so
			// only 16-byte keys are accepted here.
			rijndaelManaged.IV = key;
			rijndaelManaged.Mode = CipherMode.ECB;
			rijndaelManaged.Padding = PaddingMode.None;
			return rijndaelManaged;
		}

		public static void Transform(Stream input, Stream output, ICryptoTransform transform)
		{
			CryptoStream cryptoStream = new CryptoStream(input, transform, CryptoStreamMode.Read);
			CommonHelper.CopyStream(cryptoStream, output);
		}
	}
}
