/*
 * Decrypts a password-protected package held in an EncryptedPackageInfo storage tree. Load must
 * run first: it keeps the root, parses the encryption descriptor and checks the data space and
 * transform headers. CheckPassword then derives keys from the password, tests the verifier and
 * stores the package key in m_keyValue. DecryptPackage and VerifyIntegrity both need that key.
 * DecryptPackage reads the encrypted stream, checks its HMAC and decrypts it in 4096-byte segments
 * through DecryptBlocks, which does chained block decryption with a key size taken from the
 * descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using WelriTec;

[CLSCompliant(false)]
internal class DocumentDecryptor
{
    #region Constants...

    // Block size for encryption.
    const int BlockSize = 4096;

    #endregion

    #region Fields...

    // Helper for hashing, padding and comparing byte arrays.
    EncryptionInfo csp = new EncryptionInfo();

    // Package header read from the encryption storage.
    PackageReader m_encryptionIdentifierAttribute;

    // Encryption descriptor.
    ContentDescriptor m_encryptionVerifier;

    // Root storage of the encrypted document.
    EncryptedPackageInfo m_root;

    // Encryption key of the password.
    byte[] m_keyValue;

    #endregion

    #region Methods...

    #region IsSha512

    /// <summary>
    /// Picks SHA-512 over SHA-1 for every hash and HMAC in this class; it reads false until Load
    /// has set the descriptor, so SHA-1 is the default.
    /// </summary>
    bool IsSha512
    {
        get
        {
            if (m_encryptionVerifier == null)
                return false;

            return m_encryptionVerifier.ᜁ().ᜂ().ᜀ().ᜊ() == CSSDefinitions.STRING_DXA;
        }
    }

    #endregion

    #region DecryptPackage

    /// <summary>
    /// Decrypts the encrypted package.
    /// </summary>
    /// <returns>Decrypted package stream.</returns>
    internal Stream DecryptPackage()
    {
        // CheckPassword must have run first; without the package key nothing here can be
        // decrypted.
        if (m_keyValue == null)
            throw new InvalidOperationException(BookmarkStart.b("", 4));

        MemoryStream memoryStream = new MemoryStream();
        KeyInfo keyInfo = m_encryptionVerifier.ᜁ().ᜁ();
        bool isSha512 = IsSha512;
        HashAlgorithm sha = null;

        if (!isSha512)
            sha = new SHA1Managed();
        else
            sha = new SHA512Managed();

        // Get encrypted stream.
        using (Stream stream = m_root.ᜁ(BookmarkStart.b("", 4)))
        {
            // The first eight bytes hold the plain package size, but only the low four are read as
            // a signed Int32, so a value with the top bit set comes out negative and is rejected
            // below.
            byte[] buf = new byte[8];
            stream.Read(buf, 0, 8);
            int unencryptedPackageSize = BitConverter.ToInt32(buf, 0);
            if (unencryptedPackageSize < 0)
                throw new Exception("error when decrypting Storage!");

            // Rounds the size up to a whole number of cipher blocks, using the same value that
            // DecryptBlocks receives as its block size. With a size of 10001 and blocks of 16, the
            // remainder is 1 and the padded size is 10001 + 16 - 1 = 10016; a size of 10000 stays
            // as it is.
            int sizeExtra = unencryptedPackageSize % keyInfo.ᜁ();
            long paddedSize;
            if (sizeExtra > 0)
                paddedSize = (long)unencryptedPackageSize + keyInfo.ᜁ() - sizeExtra;
            else
                paddedSize = unencryptedPackageSize;

            // The sum is done in long so that a size near int.MaxValue cannot wrap; a seekable
            // stream must also still hold that many bytes.
            if (paddedSize > int.MaxValue || (stream.CanSeek && paddedSize > stream.Length - stream.Position))
                throw new Exception("error when decrypting Storage!");

            int encryptedSize = (int)paddedSize;

            byte[] intervalBlock = new byte[encryptedSize];
            stream.Read(intervalBlock, 0, encryptedSize);

            // The HMAC is taken over a value built from the eight size bytes and the encrypted
            // bytes, and it must match before any decryption happens.
            byte[] encryptedWithSize = csp.ᜁ(buf, intervalBlock);
            if (!VerifyIntegrity(encryptedWithSize))
                throw new Exception("error when decrypting Storage!");

            byte[] decrypted = new byte[unencryptedPackageSize];

            // Rounds up: 10016 bytes give 2 full segments plus one of 1824 bytes, so 3 segments.
            int blockCount;
            if (encryptedSize % BlockSize == 0)
                blockCount = encryptedSize / BlockSize;
            else
                blockCount = encryptedSize / BlockSize + 1;

            for (int index = 0; index < blockCount; index = index + 1)
            {
                // The last block may be shorter than 4096.
                int length = Math.Min(BlockSize, encryptedSize - (index * BlockSize));

                byte[] block = new byte[length];
                byte[] decryptBlock = new byte[length];
                Buffer.BlockCopy(intervalBlock, index * BlockSize, block, 0, length);

                // Each segment gets its own vector, hashed from keyInfo.ᜂ() and the segment index
                // as four little-endian bytes, so segment 2 uses 02 00 00 00 and each segment
                // decrypts without the others.
                byte[] blockKey = sha.ComputeHash(csp.ᜁ(keyInfo.ᜂ(), BitConverter.GetBytes(index)));
                decryptBlock = DecryptBlocks(block, keyInfo.ᜁ(), m_keyValue, blockKey, length);

                // The last block carries the padding.
                int count;
                // Only the last segment drops the padding bytes: in the example above it keeps
                // 1824 - (10016 - 10001) = 1809 bytes, and 8192 + 1809 gives back the 10001-byte
                // size.
                if (index == blockCount - 1)
                    count = length - (encryptedSize - unencryptedPackageSize);
                else
                    count = length;

                Buffer.BlockCopy(decryptBlock, 0, decrypted, index * BlockSize, count);
            }

            memoryStream.Write(decrypted, 0, unencryptedPackageSize);
            // Rewinds so the caller reads the decrypted package from its start.
            memoryStream.Position = 0;
        }

        return memoryStream;
    }

    #endregion

    #region CheckPassword

    /// <summary>
    /// Returns whether the password passes the verifier and, as a side effect, stores the decrypted
    /// package key in m_keyValue even when the check fails, so callers must act on the return value
    /// before decrypting.
    /// </summary>
    internal bool CheckPassword(string pass)
    {
        KeyInfo keyInfo = m_encryptionVerifier.ᜁ().ᜁ();
        CryptoParams keyEncryptor = m_encryptionVerifier.ᜁ().ᜂ().ᜀ();
        bool isSha512 = IsSha512;

        // A byte array of block keys which used to encrypt encryptedVerifierHashInput.
        byte[] verifierHashInputBlockKey = new byte[] { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };

        // All three keys come from the same password and the same descriptor values, differing
        // only in the eight-byte block key; the length argument turns the key size in bits into
        // bytes, so 256 >> 3 gives 32.
        byte[] verifierInputKey = csp.ᜀ(pass, keyEncryptor.ᜄ(), verifierHashInputBlockKey,
            keyEncryptor.ᜆ() >> 3, keyEncryptor.ᜋ(), isSha512);
        // The decrypted verifier input is not compared directly; its hash is compared against the
        // decrypted stored hash.
        byte[] verifierInput = DecryptBlocks(keyEncryptor.ᜅ(), keyEncryptor.ᜂ(), verifierInputKey,
            keyEncryptor.ᜄ(), keyEncryptor.ᜉ());

        // A byte array of block keys which used to encrypt encryptedVerifierHash value.
        byte[] verifierHashValueBlockKey = new byte[] { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e };

        byte[] frameVerifierHashValue = csp.ᜀ(pass, keyEncryptor.ᜄ(), verifierHashValueBlockKey,
            keyEncryptor.ᜆ() >> 3, keyEncryptor.ᜋ(), isSha512);
        byte[] decryptVerifierHashValue = DecryptBlocks(keyEncryptor.ᜀ(), keyEncryptor.ᜂ(),
            frameVerifierHashValue, keyEncryptor.ᜄ(), keyEncryptor.ᜁ());

        HashAlgorithm sha = null;
        if (!isSha512)
            sha = new SHA1Managed();
        else
            sha = new SHA512Managed();

        byte[] hashVerifierInputValue = sha.ComputeHash(verifierInput);
        // The comparison result is held rather than returned here, because the package key below
        // is derived whatever the outcome.
        bool isSucceeded = csp.ᜀ(decryptVerifierHashValue, hashVerifierInputValue);

        //
        // The encryptionKey is used to encrypt data.
        //
        byte[] blockKey = new byte[] { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 };
        byte[] encryptionKey = csp.ᜀ(pass, keyEncryptor.ᜄ(), blockKey, keyEncryptor.ᜆ() >> 3, keyEncryptor.ᜋ(), isSha512);

        // The package key is cut to keyInfo.ᜇ() / 8 bytes, which converts a bit count to bytes as
        // above.
        m_keyValue = DecryptBlocks(keyEncryptor.ᜃ(), keyEncryptor.ᜂ(), encryptionKey, keyEncryptor.ᜄ(),
            keyInfo.ᜇ() / 8);
        return isSucceeded;
    }

    #endregion

    #region VerifyIntegrity

    /// <summary>
    /// Recomputes the HMAC of the given data and compares it with the stored value; the HMAC key
    /// and the stored value are both decrypted with the package key, so m_keyValue must already be
    /// set.
    /// </summary>
    private bool VerifyIntegrity(byte[] data)
    {
        byte[] hmacKey = null;
        HMAC hmac = null;
        KeyInfo keyInfo = m_encryptionVerifier.ᜁ().ᜁ();
        HashParams dataIntegrity = m_encryptionVerifier.ᜁ().ᜀ();
        bool isSha512 = IsSha512;
        HashAlgorithm sha = null;

        if (!isSha512)
            sha = new SHA1Managed();
        else
            sha = new SHA512Managed();

        //
        // Decrypt the key of the integrity check.
        //
        byte[] blockKey = new byte[] { 0x5f, 0xb2, 0xad, 0x01, 0x0c, 0xb9, 0xe1, 0xf6 };
        // Each of the two vectors is hashed from keyInfo.ᜂ() and its own eight-byte block key,
        // then passed through csp.ᜀ with the value used as block size and a zero byte.
        byte[] keyVector = sha.ComputeHash(csp.ᜁ(keyInfo.ᜂ(), blockKey));
        keyVector = csp.ᜀ(keyVector, keyInfo.ᜁ(), (byte)0x00);
        hmacKey = DecryptBlocks(dataIntegrity.ᜁ(), keyInfo.ᜁ(), m_keyValue, keyVector, keyInfo.ᜀ());

        if (!isSha512)
            hmac = new HMACSHA1();
        else
            hmac = new HMACSHA512();

        // The decrypted key is passed through csp.ᜀ with keyInfo.ᜀ(), the same value that limits
        // the decrypted length above.
        hmac.Key = csp.ᜀ(hmacKey, keyInfo.ᜀ(), (byte)0x00);
        byte[] computedValue = hmac.ComputeHash(data);

        //
        // Decrypt the stored value of the integrity check.
        //
        blockKey = new byte[] { 0xa0, 0x67, 0x7f, 0x02, 0xb2, 0x2c, 0x84, 0x33 };
        byte[] valueVector = sha.ComputeHash(csp.ᜁ(keyInfo.ᜂ(), blockKey));
        valueVector = csp.ᜀ(valueVector, keyInfo.ᜁ(), (byte)0x00);
        byte[] storedValue = DecryptBlocks(dataIntegrity.ᜀ(), keyInfo.ᜁ(), m_keyValue, valueVector, keyInfo.ᜀ());

        // The outcome rests only on csp.ᜀ applied to the computed and stored values.
        bool isSucceeded = csp.ᜀ(computedValue, storedValue);
        return isSucceeded;
    }

    #endregion

    #region DecryptBlocks

    /// <summary>
    /// Decrypts data in chained blocks of blockSize bytes. The decryption output of each block is
    /// combined with the previous ciphertext block, or with vector for the first block, and the
    /// result is cut to length bytes when it is longer. vector must hold at least blockSize bytes.
    /// </summary>
    private byte[] DecryptBlocks(byte[] data, int blockSize, byte[] key, byte[] vector, int length)
    {
        int dataLength = data.Length;
        byte[] final = new byte[dataLength];
        byte[] block = new byte[blockSize];
        byte[] decrypted = new byte[blockSize];
        byte[] previous = new byte[blockSize];

        // The key size comes from the descriptor, not from key.Length: 192 and 256 select those
        // sizes, and any other value, 128 included, falls back to 128 bits.
        int keyBits = m_encryptionVerifier.ᜁ().ᜂ().ᜀ().ᜆ();
        AesCipher.KeySize keySize = AesCipher.KeySize.Bits128;

        switch (keyBits)
        {
            case 192:
                keySize = AesCipher.KeySize.Bits192;
                break;
            case 256:
                keySize = AesCipher.KeySize.Bits256;
                break;
            default:
                keySize = AesCipher.KeySize.Bits128;
                break;
        }

        AesCipher crypto = new AesCipher(keySize, key);

        byte[] source;
        // Input that is not a whole number of blocks is extended first: 20 bytes with blocks of 16
        // give a dataLength of 32.
        if (dataLength % blockSize == 0)
        {
            source = data;
        }
        else
        {
            dataLength = (dataLength / blockSize + 1) * blockSize;
            source = csp.ᜀ(data, dataLength, (byte)0x00);
        }

        for (int offset = 0; offset < dataLength; offset += blockSize)
        {
            // The previous source block, still held in block from the last pass, becomes the
            // chaining value before block is overwritten, so these copies must come in this order.
            if (offset != 0)
                Buffer.BlockCopy(block, 0, previous, 0, blockSize);
            else
                Buffer.BlockCopy(vector, 0, previous, 0, blockSize);

            Buffer.BlockCopy(source, offset, block, 0, blockSize);
            crypto.ᜀ(block, decrypted);
            decrypted = csp.ᜂ(decrypted, previous);
            Buffer.BlockCopy(decrypted, 0, final, offset, blockSize);
        }

        // Truncate the array if the count is more then the requested length.
        if (final.Length > length)
        {
            byte[] truncated = new byte[length];
            Buffer.BlockCopy(final, 0, truncated, 0, length);
            final = truncated;
        }

        return final;
    }

    #endregion

    #region ReadPackageHeader

    /// <summary>
    /// Read the package header from the encryption storage.
    /// </summary>
    /// <param name="thisRoot">the storage containing encryption data</param>
    void ReadPackageHeader(EncryptedPackageInfo thisRoot)
    {
        if (thisRoot == null)
            throw new ArgumentNullException(BookmarkStart.b("", 7));

        // Reads the stream named by CSSDefinitions.STRING_NEWLINE; the header object keeps what it
        // parsed, and the stream is closed right after.
        using (Stream encryptionHeader = thisRoot.ᜁ(CSSDefinitions.STRING_NEWLINE))
        {
            m_encryptionIdentifierAttribute = new PackageReader(encryptionHeader);
        }
    }

    #endregion

    #region ReadDataSpaceInfo

    /// <summary>
    /// Follows the header's single entry to a name list that must hold exactly one storage name,
    /// then opens that storage and checks its transform headers. Any other count throws.
    /// </summary>
    private void ReadDataSpaceInfo(EncryptedPackageInfo root)
    {
        List<ArchiveEntry> streams = m_encryptionIdentifierAttribute.ᜀ();
        if (streams.Count != 1)
            throw new Exception("data stream name only is 'EncryptedPackage'!");
        ArchiveEntry entry = streams[0];
        String streamName = entry.ᜁ();
        String storageName = null;

        using (EncryptedPackageInfo mapRoot = root.ᜅ(BookmarkStart.b("", 14)))
        {
            using (Stream stream = mapRoot.ᜁ(streamName))
            {
                NameListReader reader = new NameListReader(stream);
                List<string> names = reader.ᜀ();
                if (names.Count != 1)
                    throw new Exception(BookmarkStart.b("", 14));
                storageName = names[0];
            }
        }

        using (EncryptedPackageInfo infoRoot = root.ᜅ(BookmarkStart.b("", 14)))
        {
            using (EncryptedPackageInfo subRoot = infoRoot.ᜅ(storageName))
            {
                CheckProtectDocument(subRoot);
            }
        }
    }

    #endregion

    #region Load

    /// <summary>
    /// Reads the encryption headers of the document.
    /// </summary>
    internal void Load(EncryptedPackageInfo root)
    {
        if (root == null)
            throw new ArgumentNullException(CSSDefinitions.STRING_NEWLINE);

        this.m_root = root;
        using (Stream encryptionHeaderStream = root.ᜁ(CSSDefinitions.STRING_NEWLINE))
        {
            m_encryptionVerifier = new ContentDescriptor(encryptionHeaderStream);
        }

        // Both readers work on the sub-storage, and ReadPackageHeader must run first because
        // ReadDataSpaceInfo uses the entries it parsed.
        using (EncryptedPackageInfo subRoot = root.ᜅ(CSSDefinitions.STRING_NEWLINE))
        {
            this.ReadPackageHeader(subRoot);
            this.ReadDataSpaceInfo(subRoot);
        }
    }
    #endregion

    #region CheckProtectDocument

    /// <summary>
    /// Parses a TransformHeader and then a VersionHeader from one stream, in that order because
    /// both read it sequentially. The results are discarded, and any exception from either one
    /// propagates after the stream is disposed.
    /// </summary>
    void CheckProtectDocument(EncryptedPackageInfo root)
    {
        Stream documentSummary = root.ᜁ(CSSDefinitions.STRING_ENCRYPT);
        try
        {
            TransformHeader Summary = new TransformHeader(documentSummary);
            new VersionHeader(documentSummary);
        }
        finally
        {
            if (documentSummary != null)
                documentSummary.Dispose();
        }
    }

    #endregion

    #endregion
}
