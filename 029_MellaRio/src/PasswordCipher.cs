/*
 * Derives a key from a password and salt with SHA1, rekeys a shared cipher context for each
 * 1024-byte block, and processes byte ranges at absolute stream positions. Create builds an
 * instance with a random salt and produces the Verifier and Digest pair that VerifyDigest later
 * checks. PrepareBlock keys Cipher for a block number. EncryptAt and DecryptAt each remember where
 * their last range ended, so the next call can advance the context with SkipKeystream instead of
 * always rekeying. ResetOffsets sets both ends back to zero.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class PasswordCipher
{
    /// <summary>
    /// Bytes per keyed block; because 0x400 is 1024, position &gt;&gt; 10 gives the block number
    /// and position % BlockSize the offset inside it.
    /// </summary>
    private const uint BlockSize = 0x400;
    private const byte FillerByte = 0xcc;

    public byte[] DerivedKey;

    internal uint AlgorithmId;
    private uint hashAlgorithmId;
    private uint keySize;
    private uint providerType;
    internal uint KeyLength;
    internal string Label;
    internal SHA1 Hasher;
    /// <summary>
    /// Set in the constructor from Label and decides whether PrepareBlock keys through
    /// Rc4Cipher.Decrypt or Rc4Cipher.Encrypt.
    /// </summary>
    private bool decryptMode;
    internal CipherContext Cipher;
    internal byte[] Salt;
    internal byte[] Verifier;
    internal byte[] Digest;
    /// <summary>
    /// Absolute position just past the last EncryptAt range; decryptOffset plays the same role for
    /// DecryptAt.
    /// </summary>
    private uint encryptOffset;
    private uint decryptOffset;

    /// <summary>
    /// Replaced by every HashConcat call, so after construction it is the same array as DerivedKey.
    /// </summary>
    public byte[] HashBuffer = new byte[0x14];

    /// <summary>
    /// Create stores this 16-byte value in Salt and also passes it to the constructor for key
    /// derivation.
    /// </summary>
    private static byte[] NewSalt()
    {
        // random salt value
        byte[] salt = new byte[0x10];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(salt);
        }
        return salt;
    }

    /// <summary>
    /// Any other stretch value keeps the initial label. keyLength reaches the constructor's last
    /// argument and becomes KeyLength, which PrepareBlock divides by 8. Values above 160 make its
    /// copy out of the 20-byte hash throw.
    /// </summary>
    internal static PasswordCipher Create(string password, PictureStretch stretch, int keyLength)
    {
        byte[] salt = NewSalt();
        string label = "";
        switch (stretch)
        {
            case PictureStretch.Stretch:
                label = RecordTableEnumerator.b("", 17);
                break;

            case PictureStretch.Tile:
                label = RecordTableEnumerator.b("", 17);
                break;
        }
        PasswordCipher result = new PasswordCipher(password, salt, label, 1, 0, 0x8004, 0x6801, (uint)keyLength);
        result.Salt = salt;
        result.Verifier = new byte[0x10];
        result.Digest = new byte[20];
        // Block 0 is keyed once, and the 16 verifier bytes and then the 20 digest bytes pass
        // through the context in that order; VerifyDigest repeats the same order.
        result.PrepareBlock(0);
        Rc4Cipher.DecryptBlock(result.Cipher, salt, 0, 0x10, result.Verifier, 0, 0x10);
        // Digest is SHA1 of the unprocessed salt, 20 bytes.
        Array.Copy(result.Hasher.ComputeHash(result.Salt), result.Digest, 20);
        Rc4Cipher.DecryptBlock(result.Cipher, result.Digest, 0, 20, result.Digest, 0, 20);
        return result;
    }

    public PasswordCipher(string password, byte[] salt, string szKeySalt, uint algId, uint algIdHash, uint keySize, uint encryptionProviderType, uint fipsAlgIdHash)
    {
        // Null, empty and over-15-character passwords are rejected. UTF-16 encoding then gives at
        // most 30 password bytes.
        if (password == null || password.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 2));
        }
        if (password.Length > 15)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 2));
        }
        byte[] bytes = Encoding.Unicode.GetBytes(password);
        this.AlgorithmId = algId;
        this.hashAlgorithmId = algIdHash;
        this.keySize = keySize;
        this.providerType = encryptionProviderType;
        this.KeyLength = fipsAlgIdHash;
        this.Label = szKeySalt;
        this.Hasher = new SHA1CryptoServiceProvider();
        // DerivedKey is SHA1 over salt followed by password bytes, always 20 bytes.
        this.DerivedKey = this.HashConcat(bytes, salt);
        this.Cipher = Rc4Cipher.CreateContext(CipherAlgorithm2.Rc4, ErrorCode4.Default);
        if (this.DerivedKey == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 2));
        }
        this.decryptMode = this.Label.Equals(RecordTableEnumerator.b("", 2))
            || this.Label.Equals(RecordTableEnumerator.b("", 2))
            || this.Label.Equals(RecordTableEnumerator.b("", 2))
            || this.Label.Equals(RecordTableEnumerator.b("", 2));
    }

    public void ResetOffsets()
    {
        this.encryptOffset = 0;
        this.decryptOffset = 0;
    }

    /// <summary>
    /// Salt comes first, then password. For example, 16 salt bytes and a 4-character password give
    /// a 24-byte buffer.
    /// </summary>
    public byte[] HashConcat(byte[] password, byte[] salt)
    {
        byte[] buffer = new byte[password.Length + salt.Length];
        Array.Copy(salt, 0, buffer, 0, salt.Length);
        Array.Copy(password, 0, buffer, salt.Length, password.Length);
        this.HashBuffer = this.Hasher.ComputeHash(buffer);
        return this.HashBuffer;
    }

    /// <summary>
    /// Hashes DerivedKey followed by the block number in little-endian order, so block 1 appends 01
    /// 00 00 00, and keys Cipher with the leading KeyLength/8 bytes. Always returns true.
    /// </summary>
    internal bool PrepareBlock(uint block)
    {
        byte[] buffer = new byte[4];
        buffer[0] = (byte)(block & 0xffL);
        buffer[1] = (byte)((block & 0xff00L) >> 8);
        buffer[2] = (byte)((block & 0xff0000L) >> 0x10);
        buffer[3] = (byte)((block & 0xff000000L) >> 0x18);
        byte[] sourceArray = new byte[4 + this.DerivedKey.Length];
        Array.Copy(this.DerivedKey, 0, sourceArray, 0, this.DerivedKey.Length);
        Array.Copy(buffer, 0, sourceArray, this.DerivedKey.Length, 4);
        byte[] array = this.Hasher.ComputeHash(sourceArray);
        byte[] destinationArray = new byte[20];
        // With KeyLength 40 only 5 hash bytes are copied and the other 15 stay zero. The same
        // KeyLength/8 count is passed on as the key length.
        Array.Copy(array, 0, destinationArray, 0, (int)(this.KeyLength / 8));
        if (this.decryptMode)
        {
            Rc4Cipher.Decrypt(this.Cipher, CipherAlgorithm.Rc4, destinationArray, this.KeyLength / 8, null, 0);
        }
        else
        {
            Rc4Cipher.Encrypt(this.Cipher, CipherAlgorithm.Rc4, destinationArray, this.KeyLength / 8, null, 0);
        }
        return true;
    }

    /// <summary>
    /// Both caller arrays are overwritten in place. Matching rekeys block 0, runs the verifier,
    /// hashes it, runs the digest, and compares the two 20-byte values through their hex strings.
    /// </summary>
    internal bool VerifyDigest(byte[] verifier, byte[] digest)
    {
        byte[] buffer;
        uint num = 0x10;
        this.PrepareBlock(0);
        Rc4Cipher.EncryptBlock(this.Cipher, verifier, 0, num, verifier, 0, num);
        buffer = this.Hasher.ComputeHash(verifier);
        Rc4Cipher.EncryptBlock(this.Cipher, digest, 0, 20, digest, 0, 20);
        return BitConverter.ToString(digest).Equals(BitConverter.ToString(buffer));
    }

    /// <summary>
    /// Runs count filler bytes through Cipher and discards the output, which moves the context
    /// forward by count positions. A count of 0 processes an empty array.
    /// </summary>
    private void SkipKeystream(uint count)
    {
        byte[] filler = new byte[count];
        for (int i = 0; i < filler.Length; i++)
        {
            filler[i] = FillerByte;
        }
        Rc4Cipher.EncryptBlock(this.Cipher, filler, 0, (uint)filler.Length, filler, 0, (uint)filler.Length);
    }

    internal byte[] EncryptAt(byte[] data, uint position)
    {
        uint current = position;
        uint length = (uint)data.Length;
        // Distance from the previous end. After the previous range ends at 100, a call at 300
        // gives a gap of 200.
        uint gap = position - this.encryptOffset;
        // True when the previous end lies on a block boundary. After ResetOffsets, a call at 500
        // gives gap 500 and 500 % 1024 = 500, so block 0 is keyed before skipping 500 bytes.
        if (position % BlockSize == gap)
        {
            this.PrepareBlock(position >> 10);
        }
        // The gap stays in the current block. Otherwise, with an end of 1000 and a position of
        // 1100, it skips 24 bytes to finish block 0, keys block 1, and skips 76 bytes.
        if (gap + this.encryptOffset % BlockSize <= BlockSize)
        {
            this.SkipKeystream(gap);
        }
        else
        {
            this.SkipKeystream(BlockSize - this.encryptOffset % BlockSize);
            this.PrepareBlock(position >> 10);
            this.SkipKeystream(position % BlockSize);
        }
        // The whole range fits before the block end, which is strictly less than 1024.
        if (position % BlockSize + length < BlockSize)
        {
            byte[] single = new byte[length];
            for (int i = 0; i < length; i++)
            {
                single[i] = data[i];
            }
            // For a range starting exactly on a boundary, the block is keyed again right before
            // the data is processed.
            if (position % BlockSize == 0)
            {
                this.PrepareBlock(position >> 10);
            }
            Rc4Cipher.EncryptBlock(this.Cipher, single, 0, (uint)single.Length, single, 0, (uint)single.Length);
            this.encryptOffset = position + length;
            return single;
        }
        // The first chunk finishes the current block. Position 1000 with length 100 gives 24 bytes
        // here and leaves 76.
        uint done = BlockSize - position % BlockSize;
        uint remaining = length - done;
        byte[] output = new byte[length];
        byte[] chunk = new byte[done];
        for (int i = 0; i < done; i++)
        {
            chunk[i] = data[i];
        }
        Rc4Cipher.EncryptBlock(this.Cipher, chunk, 0, (uint)chunk.Length, chunk, 0, (uint)chunk.Length);
        Array.Copy(chunk, 0, output, 0, (int)done);
        current += done;
        // Each further chunk starts at a block boundary, so its block is keyed first and at most
        // 1024 bytes are taken. The 76 left above are processed under block 1.
        while (remaining > 0)
        {
            this.PrepareBlock(current >> 10);
            uint size = remaining > BlockSize ? BlockSize : remaining;
            chunk = new byte[size];
            for (int i = 0; i < size; i++)
            {
                chunk[i] = data[done + i];
            }
            Rc4Cipher.EncryptBlock(this.Cipher, chunk, 0, (uint)chunk.Length, chunk, 0, (uint)chunk.Length);
            Array.Copy(chunk, 0, output, (int)done, (int)size);
            remaining -= size;
            current += size;
            done += size;
        }
        // Recording the end lets the next call at this position skip nothing and continue the same
        // context.
        this.encryptOffset = position + length;
        return output;
    }

    /// <summary>
    /// Follows the same steps as EncryptAt using decryptOffset, and processes every chunk through
    /// Rc4Cipher.EncryptBlock.
    /// </summary>
    internal byte[] DecryptAt(byte[] data, uint position)
    {
        uint current = position;
        uint length = (uint)data.Length;
        uint gap = position - this.decryptOffset;
        if (position % BlockSize == gap)
        {
            this.PrepareBlock(position >> 10);
        }
        if (gap + this.decryptOffset % BlockSize <= BlockSize)
        {
            this.SkipKeystream(gap);
        }
        else
        {
            this.SkipKeystream(BlockSize - this.decryptOffset % BlockSize);
            this.PrepareBlock(position >> 10);
            this.SkipKeystream(position % BlockSize);
        }
        if (position % BlockSize + length < BlockSize)
        {
            byte[] single = new byte[length];
            for (int i = 0; i < length; i++)
            {
                single[i] = data[i];
            }
            if (position % BlockSize == 0)
            {
                this.PrepareBlock(position >> 10);
            }
            Rc4Cipher.EncryptBlock(this.Cipher, single, 0, (uint)single.Length, single, 0, (uint)single.Length);
            this.decryptOffset = position + length;
            return single;
        }
        uint done = BlockSize - position % BlockSize;
        uint remaining = length - done;
        byte[] output = new byte[length];
        byte[] chunk = new byte[done];
        for (int i = 0; i < done; i++)
        {
            chunk[i] = data[i];
        }
        Rc4Cipher.EncryptBlock(this.Cipher, chunk, 0, (uint)chunk.Length, chunk, 0, (uint)chunk.Length);
        Array.Copy(chunk, 0, output, 0, (int)done);
        current += done;
        while (remaining > 0)
        {
            this.PrepareBlock(current >> 10);
            uint size = remaining > BlockSize ? BlockSize : remaining;
            chunk = new byte[size];
            for (int i = 0; i < size; i++)
            {
                chunk[i] = data[done + i];
            }
            Rc4Cipher.EncryptBlock(this.Cipher, chunk, 0, (uint)chunk.Length, chunk, 0, (uint)chunk.Length);
            Array.Copy(chunk, 0, output, (int)done, (int)size);
            remaining -= size;
            current += size;
            done += size;
        }
        this.decryptOffset = position + length;
        return output;
    }
}
