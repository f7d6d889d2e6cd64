/// <summary>
/// Builds Rijndael encryptors and decryptors with a 128-bit block from a raw key, and runs a stream
/// through any such transform.
/// </summary>
internal class RijndaelUtil
{
    public static System.Security.Cryptography.ICryptoTransform CreateDecryptor2(byte[] key)
    {
        return CreateRijndael(key).CreateDecryptor();
    }

    public static System.Security.Cryptography.ICryptoTransform CreateEncryptor2(byte[] key)
    {
        return CreateRijndael(key).CreateEncryptor();
    }

    /// <summary>
    /// The key size follows the key array's length times 8, and the same array is assigned as the
    /// IV, which ECB mode does not use. Because padding is off, data passed through the transform
    /// must fill whole 16-byte blocks.
    /// </summary>
    private static System.Security.Cryptography.RijndaelManaged CreateRijndael(byte[] key)
    {
        System.Security.Cryptography.RijndaelManaged
        rijndael = new System.Security.Cryptography.RijndaelManaged();
        rijndael.BlockSize = 128;
        rijndael.KeySize = key.Length * 8;
        rijndael.Key = key;
        rijndael.IV = key;
        rijndael.Mode = System.Security.Cryptography.CipherMode.ECB;
        rijndael.Padding = System.Security.Cryptography.PaddingMode.None;
        return rijndael;
    }

    public static void TransformStream(System.IO.Stream input, System.IO.Stream output, System.Security.Cryptography.ICryptoTransform transform)
    {
        // In read mode the data is transformed only as bytes are pulled from the CryptoStream,
        // which is what StringHelper.ᜀ receives together with output. The CryptoStream is not
        // disposed here.
        System.Security.Cryptography.CryptoStream
        cryptoStream = new System.Security.Cryptography.CryptoStream(input, transform, System.Security.Cryptography.CryptoStreamMode.Read);
        StringHelper.ᜀ(cryptoStream, output);
    }

    public RijndaelUtil()
    {
    }
}
