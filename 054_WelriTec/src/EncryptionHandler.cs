/*
 * Decrypts a password-protected package held in a compound storage. Load must run first: it keeps
 * the root store, parses the encryption info and requires the data-space map to name exactly one
 * data space with exactly one transform. VerifyPassword then derives keys from the password,
 * compares the decrypted verifier hash and stores the decrypted secret key. DecryptToStream uses
 * that key to check the package HMAC through VerifyIntegrity and then decrypts the payload segment
 * by segment. All block-level work goes through the CBC routine DecryptData.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using Spire.CompoundFile.Doc;

#pragma warning disable
#pragma warning disable 1591

[CLSCompliant(false)]
internal class EncryptionHandler
{
    /// <summary>
    /// Ciphertext is decrypted in chunks of this many bytes, and each chunk restarts the chain with
    /// its own IV, so this value must match the chunk size used when the package was encrypted.
    /// </summary>
    const int SegmentLength = 4096;

    /// <summary>
    /// Filled by ReadDataSpaceMap and read by LoadTransform, which requires it to hold exactly one
    /// entry.
    /// </summary>
    EntryDirectory dataSpaceMap;
    /// <summary>
    /// Set by Load; every crypto method reads the salt, block size, hash size and key encryptor
    /// parameters from it.
    /// </summary>
    EncryptionInfoBuilder2 encryptionInfo;
    /// <summary>
    /// Set by Load and used by DecryptToStream to open the encrypted package stream.
    /// </summary>
    IPathStore rootStore;
    AgileCipher cipher = new AgileCipher ();
    /// <summary>
    /// Assigned only by VerifyPassword; DecryptToStream refuses to run while it is null.
    /// </summary>
    byte[] secretKey;

    /// <summary>
    /// Returns a new MemoryStream positioned at 0 that holds exactly size bytes of plaintext; the
    /// package stream is disposed before the method returns.
    /// </summary>
    internal Stream DecryptToStream ()
    {
        if (secretKey == null)
        {
            throw new InvalidOperationException (ClipboardData.GetString ("", 5));
        }

        MemoryStream result = new MemoryStream ();
        CryptoParams keyData = encryptionInfo.Info().KeyData();
        SHA1 sha1 = new SHA1Managed();

        using (CompoundStream package = rootStore.GetStream (ClipboardData.GetString ("", 5)))
        {
            // The 8-byte header holds the plaintext size in its first four bytes, and all eight
            // bytes are also part of the HMAC input.
            byte[] sizeBytes = new byte[8];
            package.Read (sizeBytes, 0, 8);
            int size = BitConverter.ToInt32 (sizeBytes, 0);
            // These are the bytes left after the header; both the declared size and its padded
            // form must fit in them.
            long available = ((Stream)package).Length - sizeBytes.Length;
            if (size < 0 || size > available)
            {
                throw new Exception (ClipboardData.GetString ("", 5));
            }
            int remainder = size % keyData.BlockSize();
            // Rounds size up to whole cipher blocks. For example, size 5000 with block size 16
            // leaves remainder 8 and gives 5008, while an exact multiple stays unchanged.
            long paddedLength = remainder > 0 ? (long)size + keyData.BlockSize() - remainder : size;
            if (paddedLength > available)
            {
                throw new Exception (ClipboardData.GetString ("", 5));
            }
            int paddedSize = (int)paddedLength;

            byte[] encrypted = new byte[paddedSize];
            package.Read (encrypted, 0, paddedSize);
            // Integrity is computed over the header plus the ciphertext, which is the byte
            // sequence VerifyIntegrity hashes.
            byte[] packageData = cipher.Concat (sizeBytes, encrypted);

            // The HMAC is checked before any decryption, so a tampered package or a wrong key
            // fails here and no plaintext is produced.
            if (!VerifyIntegrity (packageData))
            {
                throw new Exception (ClipboardData.GetString ("", 5));
            }

            byte[] decrypted = new byte[size];
            // Ceiling division: 5008 bytes give one full 4096-byte segment and a 912-byte
            // remainder, so 2 segments.
            int segmentCount = (paddedSize % SegmentLength) == 0
                ? paddedSize / SegmentLength
                : paddedSize / SegmentLength + 1;

            for (int index = 0; index < segmentCount; index++)
            {
                int length = Math.Min (SegmentLength, paddedSize - index * SegmentLength);
                byte[] segment = new byte[length];
                System.Buffer.BlockCopy (encrypted, index * SegmentLength, segment, 0, length);

                // Each segment's IV is SHA-1 of the salt followed by the segment index's four
                // BitConverter bytes; DecryptData uses the first block-size bytes of it.
                byte[] iv = sha1.ComputeHash (cipher.Concat (keyData.Salt(), BitConverter.GetBytes (index)));
                byte[] plain = DecryptData (segment, keyData.BlockSize(), secretKey, iv, length);

                if (index == segmentCount - 1)
                {
                    // Only the last segment carries the padding. In the 5000/5008 example, its 912
                    // bytes are cut by 8 to 904, so the copy ends at exactly byte 5000.
                    length = length - (paddedSize - size);
                }

                System.Buffer.BlockCopy (plain, 0, decrypted, index * SegmentLength, length);
            }

            result.Write (decrypted, 0, size);
            // Rewinds the stream so the caller reads from the first plaintext byte.
            result.Position = 0;
        }

        return result;
    }
    /// <summary>
    /// Must be called before VerifyPassword or DecryptToStream; a null store is rejected before any
    /// field changes.
    /// </summary>
    internal void Load (IPathStore store)
    {
        if (store == null)
        {
            throw new ArgumentNullException (ClipboardData.GetString ("", 2));
        }

        rootStore = store;

        using (Stream infoStream = store.GetStream (ClipboardData.GetString ("", 2)))
        {
            encryptionInfo = new EncryptionInfoBuilder2 (infoStream);
        }
        using (IPathStore dataSpaces = store.Enter (ClipboardData.GetString ("", 2)))
        {
            // ReadDataSpaceMap has to run first, because LoadTransform reads the map it fills.
            ReadDataSpaceMap (dataSpaces);
            LoadTransform (dataSpaces);
        }
    }

    /// <summary>
    /// Returns whether the password's verifier hash matches. It derives three keys with DeriveKey,
    /// each with a different eight-byte block key, a length of KeyBits &gt;&gt; 3 bytes (256 bits
    /// gives 32) and the stored spin count.
    /// </summary>
    internal bool VerifyPassword(string password)
    {
        CryptoParams keyData = encryptionInfo.Info().KeyData();

        KeyDerivationParams keyEncryptor = encryptionInfo.Info().KeyEncryptors().PasswordEncryptor();

        byte[] verifierInputBlockKey = new byte[8] { 0xFE, 0xA7, 0xD2, 0x76, 0x3B, 0x4B, 0x9E, 0x79 }; // blockKey Constant
        byte[] verifierInputKey = cipher.DeriveKey(password, keyEncryptor.Hash, verifierInputBlockKey,
            keyEncryptor.KeyBits() >> 3, keyEncryptor.SpinCount());
        // The decrypted verifier input is cut to SaltSize bytes and the verifier hash to HashSize
        // bytes before SHA-1 of the input is compared with the hash.
        byte[] verifierInput = DecryptData(keyEncryptor.EncryptedVerifierHashInput(), keyEncryptor.BlockSize(), verifierInputKey,
            keyEncryptor.Hash, keyEncryptor.SaltSize());

        byte[] verifierHashBlockKey = new byte[8] { 0xD7, 0xAA, 0x0F, 0x6D, 0x30, 0x61, 0x34, 0x4E }; // blockKey Constant
        byte[] verifierHashKey = cipher.DeriveKey(password, keyEncryptor.Hash, verifierHashBlockKey,
            keyEncryptor.KeyBits() >> 3, keyEncryptor.SpinCount());
        byte[] verifierHash = DecryptData(keyEncryptor.EncryptedVerifierHashValue(), keyEncryptor.BlockSize(), verifierHashKey,
            keyEncryptor.Hash, keyEncryptor.HashSize());

        SHA1 sha1 = new SHA1Managed();
        byte[] computedHash = sha1.ComputeHash(verifierInput);

        bool matches = cipher.AreEqual(verifierHash, computedHash);

        byte[] keyValueBlockKey = new byte[8] { 0x14, 0x6E, 0x0B, 0xE7, 0xAB, 0xAC, 0xD0, 0xD6 }; // keyValue Constant
        byte[] keyValueKey = cipher.DeriveKey(password, keyEncryptor.Hash, keyValueBlockKey,
            keyEncryptor.KeyBits() >> 3, keyEncryptor.SpinCount());
        // secretKey is assigned on every call, whatever the comparison gave, and is trimmed to the
        // data key's KeyBits / 8 bytes.
        secretKey = DecryptData(keyEncryptor.EncryptedKeyValue(), keyEncryptor.BlockSize(),
            keyValueKey, keyEncryptor.Hash, keyData.KeyBits() / 8);

        return matches;

    }
    /// <summary>
    /// Decrypts the stored HMAC key and the stored HMAC value with secretKey, each under an IV of
    /// SHA-1(salt followed by its block key) resized to one block. It then compares HMAC-SHA1 of
    /// packageData, keyed with the HashSize-length key, against the stored value.
    /// </summary>
    private bool VerifyIntegrity(byte[] packageData)
    {
        CryptoParams keyData = encryptionInfo.Info().KeyData();

        ImageBlobs integrity = encryptionInfo.Info().DataIntegrity();

        // Decrypt the HMAC key
        SHA1 sha1 = new SHA1Managed();
        byte[] hmacKeyBlockKey = new byte[8] { 0x5F, 0xB2, 0xAD, 0x01, 0x0C, 0xB9, 0xE1, 0xF6 }; // blockKey Constant
        byte[] hmacKeyIv = sha1.ComputeHash(cipher.Concat(keyData.Salt(), hmacKeyBlockKey));
        // The 20-byte SHA-1 digest is resized to exactly one cipher block with a 0x00 fill
        // argument, because DecryptData copies blockSize bytes of the IV.
        hmacKeyIv = cipher.Resize(hmacKeyIv, keyData.BlockSize(), 0x00);
        byte[] hmacKey = DecryptData(integrity.PixelData, keyData.BlockSize(),
            secretKey, hmacKeyIv,
            keyData.HashSize());

        // Compute the HMAC of the package
        HMACSHA1 hmac = new HMACSHA1();
        hmac.Key = cipher.Resize(hmacKey, keyData.HashSize(), 0x00);
        byte[] computedHmac = hmac.ComputeHash(packageData);

        // Decrypt the stored HMAC value
        byte[] hmacValueBlockKey = new byte[8] { 0xA0, 0x67, 0x7F, 0x02, 0xB2, 0x2C, 0x84, 0x33 }; // blockKey Constant
        byte[] hmacValueIv = sha1.ComputeHash(cipher.Concat(keyData.Salt(), hmacValueBlockKey));
        hmacValueIv = cipher.Resize(hmacValueIv, keyData.BlockSize(), 0x00);
        byte[] storedHmac = DecryptData(integrity.AlphaData, keyData.BlockSize(),
            secretKey, hmacValueIv,
            keyData.HashSize());

        bool matches = cipher.AreEqual(computedHmac, storedHmac);

        return matches;
    }

    /// <summary>
    /// Performs CBC decryption: each block is AES-decrypted with key and XORed with the previous
    /// ciphertext block, the first block with iv. The iv argument must hold at least blockSize
    /// bytes, or the copy from it throws.
    /// </summary>
    byte[] DecryptData (byte[] data, int blockSize, byte[] key, byte[] iv, int length)
    {
        int dataLength = data.Length;

        byte[] output = new byte[dataLength];

        byte[] block = new byte[blockSize];

        byte[] decryptedBlock = new byte[blockSize];

        byte[] previousBlock = new byte[blockSize];

        AesCipher aes = new AesCipher(AesCipher.KeySize.Bits128, key);

        int offset = 0;

        byte[] paddedData;
        // Input that is not a multiple of blockSize is first resized up to the next multiple with
        // a 0x00 fill argument.
        if ((dataLength % blockSize) == 0)
        {
            paddedData = data;
        }
        else
        {
            dataLength = ((dataLength / blockSize) + 1) * blockSize;
            paddedData = cipher.Resize(data, dataLength, 0x00);
        }

        while (offset < dataLength)
        {
            if (offset != 0)
            {
                // Copying block into previousBlock before the next ciphertext is read into it
                // keeps the chaining value; reordering these steps would XOR each block with the
                // wrong data.
                System.Buffer.BlockCopy(block, 0, previousBlock, 0, blockSize);
            }
            else
            {
                System.Buffer.BlockCopy(iv, 0, previousBlock, 0, blockSize);
            }

            System.Buffer.BlockCopy(paddedData, offset, block, 0, blockSize);

            aes.DecryptBlock(block, decryptedBlock);

            decryptedBlock = cipher.Xor(decryptedBlock, previousBlock);

            System.Buffer.BlockCopy(decryptedBlock, 0, output, offset, blockSize);

            offset += blockSize;
        }

        // The result is cut to its first length bytes when it is longer. For example, two 16-byte
        // blocks with length 20 return 20 bytes, while a larger length leaves the output
        // unchanged.
        if (output.Length > length)
        {
            block = new byte[length];
            System.Buffer.BlockCopy(output, 0, block, 0, length);
            output = block;
        }
        return output;
    }


    /// <summary>
    /// Resolves the single transform. The name of the one map entry selects a definition stream
    /// inside one sub-storage, that definition must list exactly one transform name, and that name
    /// selects the storage passed to ReadTransformInfo. Every opened storage and stream is disposed
    /// in finally blocks, even when a count check throws.
    /// </summary>
    void LoadTransform (IPathStore dataSpaces)
    {
        List<DataSpaceMapEntry> entries = dataSpaceMap.GetEntries();

        if (entries.Count != 1)
        {
            throw new Exception (ClipboardData.GetString ("", 6));
        }

        DataSpaceMapEntry entry = entries [0];
        string dataSpaceName = entry.GetName();
        string transformName = null;

        IPathStore infoStorage = dataSpaces.Enter (ClipboardData.GetString ("", 6));
        try
        {
            Stream definitionStream = infoStorage.GetStream (dataSpaceName);
            try
            {
                DataSpaceMap definition = new DataSpaceMap (definitionStream);
                List<string> transformNames = definition.GetTransformNames ();

                if (transformNames.Count != 1)
                {
                    throw new Exception (ClipboardData.GetString ("", 6));
                }

                transformName = transformNames [0];
            }
            finally
            {
                if (definitionStream != null)
                {
                    definitionStream.Dispose();
                }
            }
        }
        finally
        {
            if (infoStorage != null)
            {
                infoStorage.Dispose();
            }
        }

        IPathStore transformStorage = dataSpaces.Enter (ClipboardData.GetString ("", 6));
        try
        {
            IPathStore transform = transformStorage.Enter (transformName);
            try
            {
                ReadTransformInfo (transform);
            }
            finally
            {
                if (transform != null)
                {
                    transform.Dispose();
                }
            }
        }
        finally
        {
            if (transformStorage != null)
            {
                transformStorage.Dispose();
            }
        }
    }
    /// <summary>
    /// Parses the data-space map from a named stream of dataSpaces into dataSpaceMap and disposes
    /// the stream even if parsing throws.
    /// </summary>
    void ReadDataSpaceMap (IPathStore dataSpaces)
    {
        if (dataSpaces == null)
        {
            throw new ArgumentNullException (ClipboardData.GetString ("", 11));
        }

        CompoundStream mapStream = dataSpaces.GetStream(ClipboardData.GetString ("", 11));
            
        try
        {
            dataSpaceMap = new EntryDirectory ((Stream)mapStream);
        }
        finally
        {
            if (mapStream != null)
            {
                ((IDisposable)mapStream).Dispose();
            }
        }
    }
    /// <summary>
    /// Opens the transform's primary stream and builds the header and then the encryption transform
    /// info from that same stream, in that order, before disposing it.
    /// </summary>
    void ReadTransformInfo (IPathStore transform)
    {
        Stream primaryStream = transform.GetStream (ClipboardData.GetString ("", 18));
        try
        {
            new TransformInfoHeader(primaryStream);
            new EncryptionTransformInfo(primaryStream);
        }
        finally
        {
            if (primaryStream != null)
            {
                primaryStream.Dispose();
            }
        }
    }

}
