/*
 * Password-encrypts a package stream into a compound storage. WriteToStream first builds the
 * encryption info, which derives password keys and, as a side effect, stores a fresh random secret
 * key in a field, then writes the data-space storage. The package is written as an 8-byte length
 * prefix followed by the data encrypted in 4096-byte segments with that secret key. The written
 * stream is then read back to compute an HMAC whose key and value are encrypted into the info's
 * package data, and only then is the info saved. So InitializeEncryptionInfo must run before
 * EncryptStream, and WriteEncryptionData before info.Save.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal class PackageEncryptor : EncryptorBase
{
    #region Constant
    internal const int BlockSize = 4096;
    internal const int IterationCount = 0x40004;
    internal const int KeySize = 64;
    #endregion

    #region Fields
    /// <summary>
    /// Random 16-byte key that encrypts the package data and the HMAC values; assigned only by the
    /// three-argument EncryptData during InitializeEncryptionInfo.
    /// </summary>
    private byte[] secretKey;
    #endregion

    #region Methods
    public override void WriteToStream(Stream stream, string password, CryptoKeyInfo directory)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (password == null || password.Length == 0)
            throw new ArgumentOutOfRangeException("password");

        EncryptionInfo info = InitializeEncryptionInfo(directory, password);
        WriteDataSpaces(directory);

        Stream dataSpaceEncryptionStream = directory.CreateStream(@"Root Entry/EncryptedPackage/");

        try
        {
            long length = stream.Length;
            byte[] buffer = BitConverter.GetBytes(length);
            // The length is taken before EncryptStream pads the data, so the prefix records the
            // unpadded size.
            dataSpaceEncryptionStream.Write(buffer, 0, 8);

            Stream encryptedStream = EncryptStream(stream, secretKey, info.Header().Salt());

            byte[] encryptedData = new byte[encryptedStream.Length];
            encryptedStream.Read(encryptedData, 0, encryptedData.Length);
            dataSpaceEncryptionStream.Write(encryptedData, 0, encryptedData.Length);
            encryptedStream.Close();

            // Rewinding is needed because WriteEncryptionData reads from the current position; the
            // HMAC then covers the length prefix and the ciphertext.
            dataSpaceEncryptionStream.Position = 0;
            WriteEncryptionData(dataSpaceEncryptionStream, secretKey, info.Header().Salt(), info.Verifier().HashSize, info);
        }
        finally
        {
            if (dataSpaceEncryptionStream != null)
                dataSpaceEncryptionStream.Dispose();
        }
        Stream encryptInfoStream = directory.CreateStream(new string((char)0x06, 1) + DataSpaceMapUtil.EncryptionInfoStreamName);
        try
        {
            // Saving comes last because WriteEncryptionData has just filled the info's package key
            // and integrity data.
            info.Save(encryptInfoStream);
        }
        finally
        {
            if (encryptInfoStream != null)
                encryptInfoStream.Dispose();
        }
    }
    internal Stream EncryptStream(Stream stream, byte[] key, byte[] salt)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        /*
         * SegmentLength = 0x1000 (4096)
         * 将流按照 SegmentLength 拆分 
         * IV = Hash(salt + block index)
         * data = encrypt(segment, key, iv)
         */

        //读取原始数据
        byte[] byteArray = new byte[stream.Length];
        stream.Read(byteArray, 0, byteArray.Length);

        var streamLength = byteArray.Length;
        // Input is zero-padded up to a multiple of 16 bytes; for example 5000 bytes leave a
        // remainder of 8 and grow to 5008.
        var remain = streamLength % 16;
        if (remain > 0)
        {
            var paddedLength = streamLength + (16 - remain);
            byteArray = Util.Resize(byteArray, paddedLength, 0);
        }

        // Continuing the example, 5008 bytes give one full 4096-byte segment encrypted with the IV
        // for block 0, and the last 912 bytes are encrypted separately with the IV for block 1.
        int blocks = byteArray.Length / BlockSize;
        uint block = 0;
        byte[] result;

        // Inputs shorter than one segment are encrypted in one call with the block 0 IV.
        if (blocks == 0)
        {
            var iv = Util.Hash(salt, block, null);
            result = Util.Encrypt(byteArray, key, iv, 16);
        }
        else
        {
            result = new byte[byteArray.Length];
            var segment = new byte[BlockSize];
            int currentIndex = 0;

            while (block < blocks)
            {
                Buffer.BlockCopy(byteArray, currentIndex, segment, 0, segment.Length);

                // Each segment's IV comes from the header salt and the segment's index, so
                // segments are encrypted independently.
                var iv = Util.Hash(salt, block, null);

                var partEncodingData = Util.Encrypt(segment, key, iv, 16);
                Buffer.BlockCopy(partEncodingData, 0, result, currentIndex, partEncodingData.Length);
                currentIndex += BlockSize;
                block++;
            }

            // block already equals blocks here, so the tail uses the next index after the last
            // full segment.
            remain = byteArray.Length % BlockSize;
            if (remain > 0)
            {
                segment = new byte[remain];
                Buffer.BlockCopy(byteArray, currentIndex, segment, 0, segment.Length);

                var iv = Util.Hash(salt, block, null);

                var partEncodingData = Util.Encrypt(segment, key, iv, 16);
                Buffer.BlockCopy(partEncodingData, 0, result, currentIndex, partEncodingData.Length);
            }
        }

        Stream encryptStream = new MemoryStream(result);
        return encryptStream;
    }
    protected void WriteDataSpaces(CryptoKeyInfo directory)
    {
        if (directory == null)
            throw new ArgumentNullException("directory");
        CryptoKeyInfo storage = directory.CreateStorage(DataSpaceMapUtil.TransformPackageStreamName);
        try
        {
            WriteVersion(storage);
            WriteDataSpaceMap(storage);
            WriteDataSpaceDefinition(storage);
            WriteTransformInfo(storage);
        }
        finally
        {
            if (storage != null)
                storage.Dispose();
        }
    }

    internal byte[] EncryptData(byte[] password, byte[] salt, int spinCount)
    {
        // The random inner key becomes secretKey and is returned only in encrypted form, under a
        // key derived from the password with length salt.Length and the salt as IV.
        byte[] innerKey = GenerateSalt(16);
        // Each derivation in this class adds a different fixed block key before the final hash, so
        // the derived keys differ even with the same password, salt and spin count.
        byte[] blockKey = new byte[] { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 };
        byte[] derivedKey = DeriveKey(password, salt, blockKey, spinCount, salt.Length);
        secretKey = innerKey;

        return Util.Encrypt(innerKey, derivedKey, salt, derivedKey.Length);
    }

    internal byte[] EncryptData(byte[] hashInput, byte[] password, byte[] salt, int spinCount)
    {
        byte[] data = hashInput;
        byte[] blockKey = new byte[] { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
        byte[] derivedKey = DeriveKey(password, salt, blockKey, spinCount, 16);
        byte[] value = Util.Encrypt(data, derivedKey, salt, derivedKey.Length);
        return value;
    }

    internal byte[] ComputeVerifier(byte[] hashInput, byte[] password, byte[] salt, int spinCount)
    {
        byte[] data = hashInput;
        // The verifier stores a hash of the random input, resized to 32 bytes with zero fill,
        // encrypted under its own derived key.
        byte[] hash = Util.Hash(data, null);
        hash = Util.Resize(hash, 32, 0);
        byte[] blockKey = new byte[] { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e };
        byte[] derivedKey = DeriveKey(password, salt, blockKey, spinCount, salt.Length);
        byte[] value2 = Util.Encrypt(hash, derivedKey, salt, derivedKey.Length);
        return value2;
    }
    internal byte[] DeriveKey(byte[] password, byte[] salt, byte[] blockKey, int spinCount, int keyLength)
    {
        SHA1 hasher;
        uint iterator = 0;
        hasher = new SHA1CryptoServiceProvider();
        // SHA-1 is first taken over the salt combined with the password, then rehashed spinCount
        // times with the 4-byte iterator combined with the previous hash; a spinCount of 0 or less
        // skips the loop.
        byte[] buffer = StreamHelper.Combine(salt, password);
        byte[] hash = hasher.ComputeHash(buffer);
        while (iterator < spinCount)
        {
            byte[] blockBuffer = BitConverter.GetBytes(iterator);
            buffer = StreamHelper.Combine(blockBuffer, hash);
            hash = hasher.ComputeHash(buffer);
            ++iterator;
        }

        buffer = StreamHelper.Combine(hash, blockKey);
        hash = hasher.ComputeHash(buffer);
        byte[] value = Util.Resize(hash, keyLength, 0x36);

        return value;
    }
    protected EncryptionInfo InitializeEncryptionInfo(CryptoKeyInfo directory, string password)
    {
        if (directory == null)
            throw new ArgumentNullException("directory");

        EncryptionInfo info = new EncryptionInfo();

        info.Version(IterationCount);
        info.Flags(KeySize);
        // The spin count is read back from the verifier after Version and Flags are set.
        int spinCount = info.Verifier().SpinCount;
        byte[] encodeData = Encoding.Unicode.GetBytes(password);

        byte[] keySalt = GenerateSalt(16);
        info.Verifier().KeyValue = EncryptData(encodeData, keySalt, spinCount);

        byte[] hashInput = GenerateSalt(16);
        info.Verifier().VerifierHashInput = EncryptData(hashInput, encodeData, keySalt, spinCount);
        info.Verifier().VerifierHashValue = ComputeVerifier(hashInput, encodeData, keySalt, spinCount);
        // keySalt serves the key, the verifier input and the verifier hash, while a separate
        // random header salt, set next, serves the segment IVs and the HMAC IVs.
        info.Verifier().SaltValue = keySalt;
        info.Header().Salt(GenerateSalt(16));
        return info;
    }

    internal void WriteEncryptionData(Stream stream, byte[] key, byte[] salt, int hashSize, EncryptionInfo info)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        byte[] hmacKey = GenerateSalt(hashSize);
        byte[] blockKey = new byte[] { 0x5f, 0xb2, 0xad, 0x01, 0x0c, 0xb9, 0xe1, 0xf6 };
        byte[] iv = Util.Hash(salt, blockKey, null);
        // The random HMAC key is resized to twice the secret key's length before it is used or
        // encrypted, so the stored key matches the one used; with the 16-byte secret key that is
        // 32 bytes.
        hmacKey = Util.Resize(hmacKey, 2 * key.Length, 0);
        byte[] encrypt = Util.Encrypt(hmacKey, key, iv, key.Length);
        info.Package().KeyData(encrypt);

        HMACSHA1 hash = new HMACSHA1();
        hash.Key = hmacKey;
        byte[] t = new byte[stream.Length];
        stream.Read(t, 0, t.Length);
        byte[] mac = hash.ComputeHash(t);

        // The 20-byte MAC is resized to the same length and encrypted under an IV from a second
        // block key.
        mac = Util.Resize(mac, 2 * key.Length, 0);

        blockKey = new byte[] { 0xa0, 0x67, 0x7f, 0x02, 0xb2, 0x2c, 0x84, 0x33 };
        iv = Util.Hash(salt, blockKey, null);

        info.Package().IntegrityData(Util.Encrypt(mac, key, iv, key.Length));
    }
    #endregion
}
