// Written from its callers (062 PfxCertificateReader: encrypted safe contents; EncryptedPayloadHeader, also named sprṥ: shrouded key
// bags): the PKCS#12 password-based decryptor, new(password as BMPString bytes, algorithm OID, salt, iterations, encrypted data).
// Decrypt() derives key and IV with the PKCS#12 SHA-1 key derivation (RFC 7292 appendix B.2; diversifier 1 = key, 2 = IV) and
// decrypts with the cipher the PKCS#12 PBE OID names (RFC 7292 appendix C: 3-key/2-key Triple DES, 128/40-bit RC2, all CBC).
using System;
using System.Security.Cryptography;

internal class PbeCipher
{
    private readonly byte[] password;
    private readonly string algorithm;
    private readonly byte[] salt;
    private readonly int iterations;
    private readonly byte[] data;

    public PbeCipher(byte[] password, string algorithm, byte[] salt, int iterations, byte[] data)
    {
        this.password = password;
        this.algorithm = algorithm;
        this.salt = salt;
        this.iterations = iterations;
        this.data = data;
    }

    public byte[] Decrypt()
    {
        SymmetricAlgorithm cipher;
        int keyLength;
        switch (algorithm)
        {
            case "1.2.840.113549.1.12.1.3": cipher = TripleDES.Create(); keyLength = 24; break;
            case "1.2.840.113549.1.12.1.4": cipher = TripleDES.Create(); keyLength = 16; break;
            case "1.2.840.113549.1.12.1.5": cipher = RC2.Create(); keyLength = 16; break;
            case "1.2.840.113549.1.12.1.6": cipher = RC2.Create(); keyLength = 5; break;
            default: throw new NotSupportedException(algorithm);
        }
        using (cipher)
        {
            cipher.Mode = CipherMode.CBC;
            cipher.Padding = PaddingMode.PKCS7;
            if (cipher is RC2)
            {
                cipher.KeySize = keyLength * 8;
                ((RC2)cipher).EffectiveKeySize = keyLength * 8;
            }
            byte[] key = Derive(1, keyLength);
            byte[] iv = Derive(2, 8);
            using (ICryptoTransform transform = cipher.CreateDecryptor(key, iv))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }

    // RFC 7292 B.2 with SHA-1 (u = 20, v = 64).
    private byte[] Derive(byte id, int length)
    {
        const int v = 64;
        byte[] d = new byte[v];
        for (int i = 0; i < v; i++)
        {
            d[i] = id;
        }
        byte[] s = Fill(salt, v);
        byte[] p = Fill(password, v);
        byte[] input = new byte[s.Length + p.Length];
        Buffer.BlockCopy(s, 0, input, 0, s.Length);
        Buffer.BlockCopy(p, 0, input, s.Length, p.Length);
        byte[] result = new byte[length];
        using (SHA1 sha = SHA1.Create())
        {
            for (int offset = 0; offset < length;)
            {
                byte[] block = new byte[v + input.Length];
                Buffer.BlockCopy(d, 0, block, 0, v);
                Buffer.BlockCopy(input, 0, block, v, input.Length);
                byte[] a = sha.ComputeHash(block);
                for (int n = 1; n < iterations; n++)
                {
                    a = sha.ComputeHash(a);
                }
                int count = Math.Min(a.Length, length - offset);
                Buffer.BlockCopy(a, 0, result, offset, count);
                offset += count;
                if (offset >= length)
                {
                    break;
                }
                byte[] b = Fill(a, v);
                for (int j = 0; j < input.Length; j += v)
                {
                    int carry = 1;
                    for (int k = v - 1; k >= 0; k--)
                    {
                        carry += input[j + k] + b[k];
                        input[j + k] = (byte)carry;
                        carry >>= 8;
                    }
                }
            }
        }
        return result;
    }

    private static byte[] Fill(byte[] source, int v)
    {
        if (source == null || source.Length == 0)
        {
            return new byte[0];
        }
        byte[] result = new byte[v * ((source.Length + v - 1) / v)];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = source[i % source.Length];
        }
        return result;
    }
}
