/// <summary>
/// Builds Rijndael encryptors and decryptors from a raw key, using a 128-bit block, ECB mode and no
/// padding. CopyTransformed pulls an input stream through such a transform and writes the result to
/// an output stream.
/// </summary>
internal class StreamCipher {
    public static System.Security.Cryptography.ICryptoTransform CreateDecryptor2(byte[] key) {
        return CreateAlgorithm(key).CreateDecryptor();
    }

    public static System.Security.Cryptography.ICryptoTransform CreateEncryptor2(byte[] key) {
        return CreateAlgorithm(key).CreateEncryptor();
    }

    private static System.Security.Cryptography.RijndaelManaged CreateAlgorithm(byte[] key) {
        var algorithm = new System.Security.Cryptography.RijndaelManaged();
        algorithm.BlockSize = 128;
        // The key size in bits comes from the key's byte length, so 16 bytes give 128. The array
        // length must therefore be one that Rijndael accepts.
        algorithm.KeySize = key.Length*8;
        algorithm.Key = key;
        algorithm.IV = key;
        algorithm.Mode = System.Security.Cryptography.CipherMode.ECB;
        // With no padding, the data passed through must be a whole number of 16-byte blocks.
        algorithm.Padding = System.Security.Cryptography.PaddingMode.None;
        return algorithm;
    }

    public static void CopyTransformed(System.IO.Stream input, System.IO.Stream output, 
                         System.Security.Cryptography.ICryptoTransform transform) {
        // In read mode the transform is applied as sprᾘ.CopyStream pulls bytes from input.
        var cryptoStream = new System.Security.Cryptography.CryptoStream(input, transform, 
                                                                        System.Security.Cryptography.CryptoStreamMode
                                                                               .Read);
        sprᾘ.CopyStream(cryptoStream, output);
        return;
    }
}
