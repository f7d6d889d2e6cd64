/*
 * Derives byte strings of any requested length from an owner key, a user key, a hash algorithm
 * name and a round count, all of which are set through properties before GetKey or GetIv is
 * called. Both getters call DeriveBytes and differ only in the static diversifier bytes hashed
 * ahead of the input. DeriveBytes expands each key to whole 64-byte blocks and hashes repeatedly
 * for each output block. Between blocks it changes its concatenated input with AddWithCarry, so
 * each block's digest differs.
 */
using System;
using System.Security.Cryptography;
using LanvoDex.Actions;

internal class EncryptionKeyDeriver
    {
    /// <summary>
    /// The bytes hashed before the input in every block for GetKey; s_ivDiversifier plays the same
    /// role for GetIv.
    /// </summary>
    private static byte[] s_keyDiversifier;
    private static byte[] s_ivDiversifier;
    private string m_stHash;
    /// <summary>
    /// Backs Rounds, the number of hash applications per output block: one first hash plus Rounds -
    /// 1 rehashes.
    /// </summary>
    private int m_revision;
    private byte[] m_key;
    /// <summary>
    /// Backs OwnerKey, which DeriveBytes places first in the hashed input, ahead of m_key
    /// (UserKey).
    /// </summary>
    private byte[] m_oValue;
 
    public enum Purpose
        {
        Key = 0x0,
        IV = 0x1
        }


    #region Properties
    public byte[] OwnerKey
        {
        get
            {
            return this.m_oValue;
            }
        set
            {
            this.m_oValue = value;
            }
        }

    public string AlgorithmName
        {
        get
            {
            return this.m_stHash;
            }
        set
            {
            this.m_stHash = value;
            }
        }

    public byte[] UserKey
        {
        get
            {
            return this.m_key;
            }
        set
            {
            this.m_key = value;
            }
        }

    public int Rounds
        {
        get
            {
            return this.m_revision;
            }
        set
            {
            this.m_revision = value;
            }
        }
    #endregion

    public EncryptionKeyDeriver()
        {
        }

    static EncryptionKeyDeriver()
        {
        s_keyDiversifier = new byte[] { };
        s_ivDiversifier = new byte[] { };
        }

    public byte[] GetKey(int length)
        {
        return DeriveBytes(s_keyDiversifier, length);
        }

    public byte[] GetIv(int length)
        {
        return DeriveBytes(s_ivDiversifier, length);
        }

    /// <summary>
    /// Adds input plus one into the input.Length bytes of buffer starting at offset, treating both
    /// as big-endian unsigned numbers, and drops the final carry. For example, a last buffer byte
    /// of 0xFF and a last input byte of 0x00 give 0x100, which stores 0x00 and carries 1 into the
    /// next byte to the left.
    /// </summary>
    private void AddWithCarry(byte[] buffer, int offset, byte[] input)
        {
        int carry = (input[input.Length - 1] & 0xFF) + (buffer[offset + input.Length - 1] & 0xFF) + 1;
        buffer[offset + input.Length - 1] = (byte)carry;
        carry >>= 8;
        int index = input.Length - 2;
        while (index >= 0)
            {
            carry += (input[index] & 0xFF) + (buffer[offset + index] & 0xFF);
            buffer[offset + index] = (byte)carry;
            carry >>= 8;
            index--;
            }
        }

    private byte[] DeriveBytes(byte[] diversifier, int length)
        {
        HashAlgorithm hash;
        // Only the lowercased name is compared with the PdfNamedAction string that selects
        // Sha1Hasher; HashAlgorithm.Create gets the name as set.
        string name = m_stHash.ToLower();
        if (name != null && name == PdfNamedAction.b("", 3))
            hash = new Sha1Hasher();
        else
            hash = HashAlgorithm.Create(m_stHash);

        // HashSize is in bits, so a 160-bit hash gives 20 digest bytes.
        int hashLength = hash.HashSize >> 3;
        int blockLength = 64;
        byte[] result = new byte[length];

        byte[] salt;
        if (m_oValue != null && m_oValue.Length != 0)
            {
            // Rounds the length up to a multiple of 64 and fills it by repeating OwnerKey, so a
            // 20-byte key becomes 64 bytes: three copies plus its first 4 bytes.
            salt = new byte[blockLength * ((m_oValue.Length + blockLength - 1) / blockLength)];
            for (int i = 0; i != salt.Length; i++)
                salt[i] = m_oValue[i % m_oValue.Length];
            }
        else
            {
            salt = new byte[0];
            }

        byte[] password;
        if (m_key != null && m_key.Length != 0)
            {
            password = new byte[blockLength * ((m_key.Length + blockLength - 1) / blockLength)];
            for (int i = 0; i != password.Length; i++)
                password[i] = m_key[i % m_key.Length];
            }
        else
            {
            password = new byte[0];
            }

        byte[] input = new byte[salt.Length + password.Length];
        Buffer.BlockCopy(salt, 0, input, 0, salt.Length);
        Buffer.BlockCopy(password, 0, input, salt.Length, password.Length);

        byte[] block = new byte[blockLength];
        // Ceiling division: a 32-byte request with 20-byte digests needs 2 blocks.
        int blockCount = (length + hashLength - 1) / hashLength;
        for (int n = 1; n <= blockCount; n++)
            {
            hash.TransformBlock(diversifier, 0, diversifier.Length, diversifier, 0);
            hash.TransformFinalBlock(input, 0, input.Length);
            byte[] digest = hash.Hash;
            hash.Initialize();
            // Runs Rounds - 1 times, so Rounds = 3 hashes the first digest twice more.
            for (int round = 1; round != m_revision; round++)
                digest = hash.ComputeHash(digest, 0, digest.Length);

            for (int i = 0; i != block.Length; i++)
                block[i] = digest[i % digest.Length];

            // Because salt and password lengths are multiples of 64, every 64-byte chunk of input
            // gets the repeated digest plus one added.
            for (int i = 0; i != input.Length / blockLength; i++)
                AddWithCarry(input, i * blockLength, block);

            // The last block copies only what remains, such as 12 bytes of the second digest for a
            // 32-byte request.
            if (n == blockCount)
                Buffer.BlockCopy(digest, 0, result, (n - 1) * hashLength, result.Length - (n - 1) * hashLength);
            else
                Buffer.BlockCopy(digest, 0, result, (n - 1) * hashLength, digest.Length);
            }
        return result;
        }
    }
