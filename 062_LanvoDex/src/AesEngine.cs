// The one-block AES cipher 062 AesCipherMode (the CBC cipher of the AESV2/AESV3 stream encryption) chains; held by no folder. Written over .NET's AES (ECB, no padding: one block per call).
using System;
using System.Security.Cryptography;

internal class AesEngine
{
    internal enum KeySize
    {
        Bits128,
        Bits256
    }

    private const int BlockSize = 16;

    private readonly ICryptoTransform encryptor;
    private readonly ICryptoTransform decryptor;

    internal AesEngine(KeySize keySize, byte[] key)
    {
        Aes aes = Aes.Create();
        aes.KeySize = keySize == KeySize.Bits128 ? 128 : 256;
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.None;
        aes.Key = key;
        encryptor = aes.CreateEncryptor();
        decryptor = aes.CreateDecryptor();
    }

    // Encrypts the first block of input into output at outputOffset; returns the block size.
    internal int ᜁ(byte[] input, byte[] output, int outputOffset)
    {
        return encryptor.TransformBlock(input, 0, BlockSize, output, outputOffset);
    }

    // Decrypts the first block of input into output at outputOffset; returns the block size.
    internal int ᜀ(byte[] input, byte[] output, int outputOffset)
    {
        return decryptor.TransformBlock(input, 0, BlockSize, output, outputOffset);
    }
}
