/*
 * Derives key or initialization-vector bytes from an owner key and a user key by repeated hashing.
 * GetKey and GetInitVector each pass a static diversifier to DeriveBytes. DeriveBytes picks the
 * hash from HashAlgorithmName, repeats both keys into 64-byte blocks and builds the output one
 * digest at a time, using AddBlock to change the input between digests. HashAlgorithmName,
 * RoundCount and the keys must be set before either getter is called.
 */
using System;
using System.Security.Cryptography;
using LanvoDex.Actions;

internal class EncryptionKeyGenerator
{
    private static byte[] keyDiversifier;
    private static byte[] ivDiversifier;
    private string hashAlgorithmName;
    private int roundCount;
    private byte[] ownerKey;
    private byte[] userKey;

    public string HashAlgorithmName
    {
        get { return hashAlgorithmName; }
        set { hashAlgorithmName = value; }
    }

    public int RoundCount
    {
        get { return roundCount; }
        set { roundCount = value; }
    }

    public byte[] OwnerKey
    {
        get { return ownerKey; }
        set { ownerKey = value; }
    }

    public byte[] UserKey
    {
        get { return userKey; }
        set { userKey = value; }
    }

    /// <summary>
    /// Adds block plus one into the equal-length slice of target that starts at offset, reading
    /// both as big-endian unsigned numbers. Each position keeps the low byte and carries the rest
    /// to the left, and a carry out of the first byte is dropped. For example, a last byte 0xFF in
    /// block and 0x00 in target sum to 0x100, which stores 0x00 and carries 1.
    /// </summary>
    private void AddBlock(byte[] target, int offset, byte[] block)
    {
        int carry = (block[block.Length - 1] & 255) + (target[offset + block.Length - 1] & 255) + 1;
        target[offset + block.Length - 1] = (byte)carry;
        carry >>= 8;
        for (int index = block.Length - 2; index >= 0; index--)
        {
            carry += (block[index] & 255) + (target[offset + index] & 255);
            target[offset + index] = (byte)carry;
            carry >>= 8;
        }
    }

    private byte[] DeriveBytes(byte[] diversifier, int length)
    {
        int key = 16;
        HashAlgorithm hash;
        string name = hashAlgorithmName.ToLower();
        if (name == PdfNamedAction.b("", key))
        {
            hash = new Sha1Hasher();
        }
        else
        {
            hash = HashAlgorithm.Create(hashAlgorithmName);
        }

        // HashSize is in bits, so a 160-bit digest gives 20 bytes.
        int hashSize = hash.HashSize >> 3;
        int blockSize = 64;
        byte[] result = new byte[length];

        byte[] userBlock;
        if (userKey == null || userKey.Length == 0)
        {
            userBlock = new byte[0];
        }
        else
        {
            // The key is repeated to fill a whole number of 64-byte blocks, so a 10-byte key
            // becomes 64 bytes and a 70-byte key becomes 128; a null or empty key adds nothing.
            userBlock = new byte[blockSize * ((userKey.Length + blockSize - 1) / blockSize)];
            for (int index = 0; index != userBlock.Length; index++)
            {
                userBlock[index] = userKey[index % userKey.Length];
            }
        }

        byte[] ownerBlock;
        if (ownerKey == null || ownerKey.Length == 0)
        {
            ownerBlock = new byte[0];
        }
        else
        {
            ownerBlock = new byte[blockSize * ((ownerKey.Length + blockSize - 1) / blockSize)];
            for (int index = 0; index != ownerBlock.Length; index++)
            {
                ownerBlock[index] = ownerKey[index % ownerKey.Length];
            }
        }

        byte[] input = new byte[userBlock.Length + ownerBlock.Length];
        Buffer.BlockCopy(userBlock, 0, input, 0, userBlock.Length);
        Buffer.BlockCopy(ownerBlock, 0, input, userBlock.Length, ownerBlock.Length);
        byte[] block = new byte[blockSize];
        // This is the number of digests needed, rounded up: a length of 24 with 20-byte digests
        // gives 2.
        int count = (length + hashSize - 1) / hashSize;

        for (int step = 1; step <= count; step++)
        {
            hash.TransformBlock(diversifier, 0, diversifier.Length, diversifier, 0);
            hash.TransformFinalBlock(input, 0, input.Length);
            byte[] digest = hash.Hash;
            // Initialize resets the hash so the ComputeHash calls below and the next step start
            // fresh.
            hash.Initialize();
            // With roundCount n, the digest is hashed n times in total, counting the first hash.
            for (int round = 1; round != roundCount; round++)
            {
                digest = hash.ComputeHash(digest, 0, digest.Length);
            }
            for (int index = 0; index != block.Length; index++)
            {
                block[index] = digest[index % digest.Length];
            }
            // Adding the repeated digest plus one into every 64-byte block of input makes the next
            // step hash different data; with both keys empty there are no blocks, so every step
            // gives the same digest.
            for (int index = 0; index != input.Length / blockSize; index++)
            {
                AddBlock(input, index * blockSize, block);
            }
            if (step != count)
            {
                Buffer.BlockCopy(digest, 0, result, (step - 1) * hashSize, digest.Length);
            }
            else
            {
                // The last step copies only what fits: for a length of 24 and 20-byte digests it
                // copies 4 bytes at offset 20, and a length of 0 gives no steps and an empty
                // result.
                Buffer.BlockCopy(digest, 0, result, (step - 1) * hashSize, result.Length - (step - 1) * hashSize);
            }
        }
        return result;
    }

    public byte[] GetKey(int length)
    {
        return DeriveBytes(keyDiversifier, length);
    }

    public byte[] GetInitVector(int length)
    {
        return DeriveBytes(ivDiversifier, length);
    }

    public EncryptionKeyGenerator()
    {
    }

    static EncryptionKeyGenerator()
    {
        keyDiversifier = new byte[] { };
        ivDiversifier = new byte[] { };
    }

    public enum Purpose
    {
        Key = 0,
        IV = 1,
    }
}
