/*
 * Derives a 20-byte value from a salt and a 32-bit key by repeated SHA-1, and makes random salts.
 * HashPassword turns the key into uppercase hex text and hashes the salt followed by that text's
 * UTF-16 bytes. It then rehashes the digest together with a round counter 100,000 times. The class
 * keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

[CLSCompliant(false)]

internal class PasswordHasher
{
    internal const int IterationCount = 100000;
    internal const string CryptProviderName = "rsaFull";
    internal const string HashAlgorithmName = "hash";
    internal const string AnyTypeName = "typeAny";
    internal const int ByteLength = 4;
    internal PasswordHasher()
    {
    }
    internal byte[] HashPassword(byte[] salt, uint key)
    {
        string keyText;
        byte[] keyBytes = new byte[4];
        // Bytes come out lowest first, so 0x0A0B0C01 gives 01, 0C, 0B, 0A.
        for (int i = 0; i < 4; i++) { keyBytes[i] = Convert.ToByte((key & (uint)(0xFF << (i * 8))) >> (i * 8)); }
        keyText = string.Empty;
        for (int i = 0; i < 4; i++)
        {
            // Format "x" adds no zero padding, so those bytes become "1cba", then "1CBA", not
            // "010C0B0A"; any change to the format alters every hash.
            keyText += keyBytes[i].ToString("x");
        }
        keyText = keyText.Trim().Trim('\ufeff');
        keyText = keyText.ToUpper();
        byte[] userPassUnicode = Encoding.Unicode.GetBytes(keyText);
        byte[] bufferPoint = CombineBytes(salt, userPassUnicode);
        byte[] bufferCat;
        SHA1 sha1 = new SHA1Managed();
        bufferPoint = sha1.ComputeHash(bufferPoint);
            bufferCat = new byte[24];
            for (uint rehash_i = 0; rehash_i < IterationCount; rehash_i++)
            {
                bufferPoint.CopyTo(bufferCat, 0);
                uint rehash_val = rehash_i;
                // Each round hashes the 20-byte digest plus the round number as four little-endian
                // bytes, which together fill the 24-byte buffer.
                for (int i = 0; i < 4; i++) { bufferCat[bufferPoint.Length + i] = (byte)rehash_val; rehash_val >>= 8; }
                bufferPoint = sha1.ComputeHash(bufferCat);
            }
            return bufferPoint;
    }
    private byte[] CombineBytes(byte[] first, byte[] second)
    {
        byte[] result;
        result = new byte[first.Length + second.Length];
        Buffer.BlockCopy(first, 0, result, 0, first.Length);
        Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
        return result;
    }
    internal byte[] GenerateSalt(int length)
    {
        byte[] result;
        RandomNumberGenerator random;
        // Zero or negative lengths throw rather than producing an empty salt.
        if (length<=0)
        {
            throw new ArgumentOutOfRangeException(nameof(length));
        }
        result=new byte[length];
        random=RandomNumberGenerator.Create();
        random.GetBytes(result);
        return result;
    }
}
