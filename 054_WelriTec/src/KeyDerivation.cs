/*
 * Derives a 20-byte key from a salt and a 32-bit password with SHA-1. The password becomes
 * uppercased UTF-16 text that is hashed after the salt, and the digest is then rehashed 100000
 * times with the round index appended. GenerateRandomBytes fills a buffer from the system random
 * generator.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using WelriTec.Collections;

[CLSCompliant(false)]
internal class KeyDerivation
{
    internal const int MaxIterations = 100000;
    internal const string ProviderName = "rsaFull";
    internal const string HashName = "hash";
    internal const string ProviderType = "typeAny";
    internal const int SaltLength = 4;

    internal KeyDerivation()
    {
    }

    internal byte[] DeriveKey(byte[] salt, uint password)
    {
        byte[] passwordBytes = new byte[4];
        // Splits the password least significant byte first, so 0x12345678 gives 78, 56, 34, 12.
        // The masked value always fits in a byte, so Convert.ToByte never throws.
        for (int i = 0; i < 4; i++)
        {
            passwordBytes[i] = Convert.ToByte((password & (255u << i * 8)) >> i * 8);
        }

        string text = string.Empty;
        for (int i = 0; i < 4; i++)
        {
            text += passwordBytes[i].ToString(ColumnCollection.b("", 12));
        }
        text = text.Trim();
        text = text.Trim(new char[] { '\uFEFF' });
        text = text.ToUpper();

        byte[] textBytes = Encoding.Unicode.GetBytes(text);
        byte[] hash = Combine(salt, textBytes);
        SHA1 sha = new SHA1Managed();
        hash = sha.ComputeHash(hash);

        // Holds the 20-byte SHA-1 digest plus 4 bytes for the round index in little-endian order;
        // round 1, for example, appends 01 00 00 00.
        byte[] buffer = new byte[24];
        for (int iteration = 0; iteration < MaxIterations; iteration++)
        {
            hash.CopyTo(buffer, 0);
            int counter = iteration;
            for (int i = 0; i < 4; i++)
            {
                buffer[hash.Length + i] = (byte)counter;
                counter >>= 8;
            }
            hash = sha.ComputeHash(buffer);
        }
        return hash;
    }

    private byte[] Combine(byte[] first, byte[] second)
    {
        byte[] result = new byte[first.Length + second.Length];
        Buffer.BlockCopy(first, 0, result, 0, first.Length);
        Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
        return result;
    }

    internal byte[] GenerateRandomBytes(int length)
    {
        // Zero and negative lengths are rejected before any generator is created.
        if (length <= 0)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 7));
        }
        byte[] bytes = new byte[length];
        using (RandomNumberGenerator random = RandomNumberGenerator.Create())
        {
            random.GetBytes(bytes);
        }
        return bytes;
    }
}
