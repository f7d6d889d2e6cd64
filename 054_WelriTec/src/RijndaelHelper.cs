/*
 * Creates Rijndael encryptors and decryptors from a raw key and runs a stream through a transform.
 */
using System.IO;
using System.Security.Cryptography;

internal class RijndaelHelper
{
    public static ICryptoTransform GetDecryptor(byte[] A_0)
    {
        return RijndaelHelper.CreateRijndael(A_0).CreateDecryptor();
    }

    public static ICryptoTransform GetEncryptor(byte[] A_0)
    {
        return RijndaelHelper.CreateRijndael(A_0).CreateEncryptor();
    }

    private static RijndaelManaged CreateRijndael(byte[] A_0)
    {
        RijndaelManaged rijndaelManaged = new RijndaelManaged();
        rijndaelManaged.BlockSize = 128;
        // The key size comes from the array length: 16 bytes gives 128 bits. Lengths Rijndael does
        // not accept make the setter throw.
        rijndaelManaged.KeySize = A_0.Length * 8;
        rijndaelManaged.Key = A_0;
        rijndaelManaged.IV = A_0;
        rijndaelManaged.Mode = CipherMode.ECB;
        // With no padding, the input length must be a multiple of the 16-byte block size.
        rijndaelManaged.Padding = PaddingMode.None;
        return rijndaelManaged;
    }

    public static void TransformStream(Stream A_0, Stream A_1, ICryptoTransform A_2)
    {
        // The transform is applied as the data is read from A_0.
        CryptoStream cryptoStream = new CryptoStream(A_0, A_2, CryptoStreamMode.Read);
        StringHelper.gnl(cryptoStream, A_1);
    }
}
