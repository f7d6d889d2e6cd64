#if !ncoll
/// <summary>
/// AES（ECB）加解密辅助
/// </summary>
internal class RijndaelEcb
{
    public static System.Security.Cryptography.ICryptoTransform CreateDecryptor2(byte[] key)
    {
        return CreateAlgorithm(key).CreateDecryptor();
    }
    public static System.Security.Cryptography.ICryptoTransform CreateEncryptor2(byte[] key)
    {
        return CreateAlgorithm(key).CreateEncryptor();
    }
    private static System.Security.Cryptography.RijndaelManaged CreateAlgorithm(byte[] key)
    {
        System.Security.Cryptography.RijndaelManaged algorithm = new System.Security.Cryptography.RijndaelManaged();
        algorithm.BlockSize = 128;
        algorithm.KeySize = key.Length * 8;
        algorithm.Key = key;
        algorithm.IV = key;
        algorithm.Mode = System.Security.Cryptography.CipherMode.ECB;
        algorithm.Padding = System.Security.Cryptography.PaddingMode.None;
        return algorithm;
    }

    public static void TransformStream(System.IO.Stream input, System.IO.Stream output, System.Security.Cryptography.ICryptoTransform transform)
    {
        System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(input, transform, System.Security.Cryptography.CryptoStreamMode.Read);
        DataUtilities.CopyStream(cryptoStream, output);
    }
}
#endif
