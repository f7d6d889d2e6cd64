/*
 * Builds Rijndael encryptors and decryptors from a raw key, then streams input through a transform
 * into output. Each call makes a fresh RijndaelManaged with a 128-bit block, the key also used as
 * the IV, ECB mode and no padding.
 */
using System.Security.Cryptography;
using System.IO;
internal class RijndaelCipher
{
    public static System.Security.Cryptography.ICryptoTransform CreateDecryptor2(byte[] key)
    {
        return RijndaelCipher.CreateAlgorithm(key).CreateDecryptor();
    }
    public static System.Security.Cryptography.ICryptoTransform CreateEncryptor2(byte[] key)
    {
        return RijndaelCipher.CreateAlgorithm(key).CreateEncryptor();
    }
    private static System.Security.Cryptography.RijndaelManaged CreateAlgorithm(byte[] key)
    {
        System.Security.Cryptography.RijndaelManaged result = new System.Security.Cryptography.RijndaelManaged();
        result.BlockSize = 128;
        // Key size follows the key length, so a 16-byte key gives 128 bits. Lengths Rijndael
        // rejects throw here.
        result.KeySize = key.Length * 8;
        result.Key = key;
        result.IV = key;
        result.Mode = CipherMode.ECB;
        // Without padding, the data must be a whole number of 16-byte blocks.
        result.Padding = PaddingMode.None;
        return result;
    }
    public static void Transform(System.IO.Stream input, System.IO.Stream output, System.Security.Cryptography.ICryptoTransform transform)
    {
        // The CryptoStream transforms data as it is read from input, and abqi then takes it along
        // with output.
        System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(input, transform, System.Security.Cryptography.CryptoStreamMode.Read);
        FontNameHelper.abqi(cryptoStream, output);
    }
}
