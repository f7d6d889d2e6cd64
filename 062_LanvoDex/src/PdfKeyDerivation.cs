/*
 * Derives key or IV bytes of a requested length from the Password and Secret bytes, using the hash
 * named by HashName and repeated Iterations times. GetKey and GetIv both call PDFHash, each with
 * its own fixed purpose prefix. PDFHash pads salt and password to 64-byte blocks and hashes the
 * prefix plus that input once for each output block. Between rounds, xor adds the round's digest
 * into every block of the input.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security;
using LanvoDex.Actions;

///<summary>
///Derives keys and initialization vectors from a password.
///</summary>
internal class PdfKeyDerivation
{
    private static byte[] s_keyPurpose = new byte[] { };

    private static byte[] s_ivPurpose = new byte[] { };

    private byte[] m_password;

    private byte[] m_secret;
    ///<summary>
    ///Defines the hash algorithm name.
    ///</summary>
    private String m_hashName;

    private int m_iterations;

    #region Public Proprties

    public String HashName
    {
        get { return m_hashName; }
        set { m_hashName = value; }
    }

    public int Iterations
    {
        get { return m_iterations; }
        set { m_iterations = value; }
    }

    public byte[] Password
    {
        get { return m_password; }
        set { m_password = value; }
    }

    public byte[] Secret
    {
        get { return m_secret; }
        set { m_secret = value; }
    }

    #endregion

    public enum Purpose
    {
        Key,
        IV
    }

    public byte[] GetKey(int keylen)
    {
        return PDFHash(s_keyPurpose, keylen);
    }

    public byte[] GetIv(int keylen)
    {
        return PDFHash(s_ivPurpose, keylen);
    }

    /// <summary>
    /// Treats the segment of first at offset as a big-endian number and adds second plus one to it,
    /// carrying from the last byte toward the front. Any carry out of the first byte is dropped.
    /// Example: 0xFF + 0x00 + 1 stores 0x00 and carries 1.
    /// </summary>
    void xor(byte[] first, int offset, byte[] second)
    {
        int n = 0;

        n += ((int)second[second.Length-1] & 0xFF) + ((int)first[offset+second.Length-1] & 0xFF) + 1;
        first[offset+second.Length-1] = (byte)n;
        n >>= 8;

        for (int i = second.Length - 2; i >= 0; --i)
        {
            n += ((int)second[i] & 0xFF) + ((int)first[offset+i] & 0xFF);
            first[offset + i] = (byte)n;
            n >>= 8;
        }

    }

    private byte[] PDFHash(byte[] bytesIn, int keylen)
    {
        HashAlgorithm hash;
        // If the lowercased name matches a fixed name, Sha1Hasher is used; any other name goes to
        // HashAlgorithm.Create.
        if (m_hashName.ToLower() == PdfNamedAction.DecryptString("", 4))
            hash = new Sha1Hasher();
        else
            hash = HashAlgorithm.Create(m_hashName);

        // keysize is the digest length in bytes; q is the block size that salt and password are
        // padded to.
        int keysize = hash.HashSize / 8;
        int q = 64;

        byte[] data = new byte[keylen];

        byte[] salt;
        if (m_secret == null || m_secret.Length == 0)
        {
            salt = new byte[0];
        }
        else
        {
            // The secret is repeated until it fills whole 64-byte blocks, so a 10-byte secret
            // gives 64 bytes and a 70-byte secret gives 128.
            salt = new byte[q * ((m_secret.Length + q - 1) / q)];
            for (int i = 0; i != salt.Length; i++)
                salt[i] = m_secret[i % m_secret.Length];
        }

        byte[] password;
        if (m_password == null || m_password.Length == 0)
        {
            password = new byte[0];
        }
        else
        {
            password = new byte[q * ((m_password.Length + q - 1) / q)];
            for (int i = 0; i != password.Length; i++)
                password[i] = m_password[i % m_password.Length];
        }

        byte[] input = new byte[salt.Length + password.Length];
        System.Buffer.BlockCopy(salt, 0, input, 0, salt.Length);
        System.Buffer.BlockCopy(password, 0, input, salt.Length, password.Length);

        byte[] block = new byte[q];
        // Number of digest-sized blocks needed, rounded up; keylen 32 with a 20-byte digest gives
        // 2.
        int count = (keylen + keysize - 1) / keysize;

        for (int n = 1; n <= count; n++)
        {
            hash.TransformBlock(bytesIn, 0, bytesIn.Length, bytesIn, 0);
            hash.TransformFinalBlock(input, 0, input.Length);
            byte[] digest = hash.Hash;
            hash.Initialize();

            // With Iterations at 1, this loop runs zero times and the first digest is used as is.
            for (int i = 1; i != m_iterations; i++)
                digest = hash.ComputeHash(digest, 0, digest.Length);

            for (int i = 0; i != block.Length; i++)
                block[i] = digest[i % digest.Length];

            // Each 64-byte block of input is changed before the next round, so every round hashes
            // different input.
            for (int i = 0; i != input.Length / q; i++)
                xor(input, i * q, block);

            // The last block copies only the bytes still needed; in the 32/20 example that is 12
            // bytes.
            if (n != count)
                System.Buffer.BlockCopy(digest, 0, data, (n - 1) * keysize, digest.Length);
            else
                System.Buffer.BlockCopy(digest, 0, data, (n - 1) * keysize, data.Length - (n - 1) * keysize);
        }

        return data;
    }
}
