/*
 * Turns a 32-bit password and a salt into a key by iterated SHA-1 hashing, and supplies random
 * bytes from the platform's cryptographic generator.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Spire.CompoundFile.Doc;

[CLSCompliant(false)]
internal class PasswordHasher
{
    internal const int HashIterations = 100000;
    internal const string RsaFullProviderName = "rsaFull";
    internal const string HashAlgorithmName = "hash";
    internal const string TypeAnyName = "typeAny";
    internal const int BlockSize = 4;

    internal PasswordHasher()
    {
    }

    internal byte[] DeriveKey(byte[] salt, uint password)
    {
        byte[] passwordBytes = new byte[4];
        for (int i = 0; i < 4; i++)
        {
            // Splits the value into bytes, low byte first: 0x12345678 gives 78, 56, 34, 12.
            passwordBytes[i] = Convert.ToByte((password & (0xFFu << (i * 8))) >> (i * 8));
        }

        string text = string.Empty;
        for (int i = 0; i < 4; i++)
        {
            text += passwordBytes[i].ToString(ClipboardData.GetString("", 18));
        }
        // Whitespace and any byte-order-mark characters are stripped and letters are upper-cased
        // before the text is encoded.
        text = text.Trim().Trim(new char[] { '\uFEFF' });
        text = text.ToUpper();

        byte[] textBytes = Encoding.Unicode.GetBytes(text);
        // The salt comes first and the UTF-16 text follows; one SHA-1 pass over them gives the
        // 20-byte starting hash.
        byte[] hash = this.Combine(salt, textBytes);
        SHA1 sha = new SHA1Managed();
        hash = sha.ComputeHash(hash);

        // Holds the 20-byte hash followed by a BlockSize-byte counter, 24 bytes in all.
        byte[] buffer = new byte[24];
        for (int iteration = 0; iteration < HashIterations; iteration++)
        {
            hash.CopyTo(buffer, 0);
            int counter = iteration;
            // The iteration number is appended low byte first, so iteration 258 writes 02, 01, 00,
            // 00.
            for (int j = 0; j < BlockSize; j++)
            {
                buffer[hash.Length + j] = (byte) counter;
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
        // A zero or negative length throws before any buffer is allocated.
        if (length <= 0)
        {
            throw new ArgumentOutOfRangeException(ClipboardData.GetString("", 17));
        }
        byte[] bytes = new byte[length];
        using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
        {
            generator.GetBytes(bytes);
        }
        return bytes;
    }
}
