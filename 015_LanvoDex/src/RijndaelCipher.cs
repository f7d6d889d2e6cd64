/*
 * Builds Rijndael encryptors and decryptors with 128-bit blocks, ECB mode and no padding from a
 * raw key, and pipes one stream through a given transform into another.
 */
using System.IO;
using System.Security.Cryptography;

internal class RijndaelCipher
{
    public static ICryptoTransform CreateDecryptor2(byte[] key)
    {
        return CreateAlgorithm(key).CreateDecryptor();
    }

    public static ICryptoTransform CreateEncryptor2(byte[] key)
    {
        return CreateAlgorithm(key).CreateEncryptor();
    }

    private static RijndaelManaged CreateAlgorithm(byte[] key)
    {
        RijndaelManaged algorithm = new RijndaelManaged();
        algorithm.BlockSize = 128;
        // The key size follows the array length, so a 16-byte key sets 128 bits.
        algorithm.KeySize = key.Length * 8;
        algorithm.Key = key;
        algorithm.IV = key;
        algorithm.Mode = CipherMode.ECB;
        // Without padding, input must be a whole number of 16-byte blocks.
        algorithm.Padding = PaddingMode.None;
        return algorithm;
    }

    public static void TransformStream(Stream input, Stream output, ICryptoTransform transform)
    {
        CryptoStream cryptoStream = new CryptoStream(input, transform, CryptoStreamMode.Read);
        CommonHelpers.CopyStream(cryptoStream, output);
    }
}
