/*
 * Decrypts a password-protected package held in compound storage. Initialize reads the crypto
 * context, the encryption records and the data-space entries. VerifyPassword then derives keys
 * from the password, checks them against stored verifier values and stores the secret key.
 * DecryptStream uses that key to check an HMAC over the payload and then decrypts it in 4096-byte
 * segments, each with its own IV. EncryptionHeader2 reads and writes a small header made of a name
 * followed by three integers.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

[CLSCompliant(false)]
internal class EncryptedPackage
{
    /// <summary>
    /// Shared helper for key derivation, byte comparison, padding and stream field I/O; it keeps no
    /// state that this class relies on.
    /// </summary>
    private CipherUtility cipherUtility = new CipherUtility();
    /// <summary>
    /// Payload bytes per independently keyed segment; each segment restarts the block chain with an
    /// IV built from its index.
    /// </summary>
    private const int SegmentLength = 4096;
    private RecordFile recordFile;
    private CryptoContext cryptoContext;
    private CompoundStorage2 compoundStorage;
    /// <summary>
    /// Null until VerifyPassword runs; DecryptStream and VerifyIntegrity both decrypt with it.
    /// </summary>
    private byte[] secretKey;
    /// <summary>
    /// Chooses SHA-512 over SHA-1 for every hash and HMAC in this class. It is false when
    /// Initialize has not yet set the context.
    /// </summary>
    private bool UsesSha512
    {
        get
        {
            return (cryptoContext != null && cryptoContext.cnm().dsp().dtm().dui()
                == Security.acs.abf.aby);
        }
    }
    /// <summary>
    /// Requires Initialize and then VerifyPassword, in that order. The whole plaintext is built in
    /// memory and returned as a MemoryStream positioned at zero.
    /// </summary>
    internal System.IO.Stream DecryptStream()
    {
        System.IO.MemoryStream dest;
        ElementSettings hp;
        bool isExtendedEncryption;
        HashAlgorithm alg = null;
        NamedStream reader = null;
        if (secretKey == null)
            throw new InvalidOperationException(Security.bug.bcw.byn + "");
        dest = new System.IO.MemoryStream();
        hp = cryptoContext.cnm().dsn();
        isExtendedEncryption = UsesSha512;
        if (isExtendedEncryption == false)
        {
            alg = new SHA1Managed();
        }
        else
        {
            alg = new SHA512Managed();
        }
        reader = compoundStorage.__n6b86b273ff34fce19d6b804e(
            Security.bug.bcw.byn + "");
        using (reader)
        {
            int offset = 0;
            byte[] salt = null;
            int unencryptedLength;
            byte[] packageData = null;
            byte[] content;
            int customLength;
            byte[] output;
            int segments = 0;
            salt = new byte[8];
            // The 8-byte header is both the source of the plaintext length and part of the input
            // to the integrity check.
            reader.Read(salt, 0, 8);
            unencryptedLength = BitConverter.ToInt32(salt, 0);
            if (unencryptedLength < 0)
                throw new Exception(Security.bug.bcw.byn + "");
            // The ciphertext is padded up to a whole number of cipher blocks. For example, a
            // length of 100 with a block size of 16 gives 100 % 16 = 4, so the padded length is
            // 100 + 16 - 4 = 112.
            customLength = unencryptedLength % hp.SecondValue;
            long paddedLength;
            if (customLength > 0)
                paddedLength = (long)unencryptedLength + hp.SecondValue - customLength;
            else
                paddedLength = unencryptedLength;
            // The padded length is computed as a long and checked against the bytes left after the
            // header. This happens before the int cast and the allocation.
            if (paddedLength > reader.Length - salt.Length)
                throw new Exception(Security.bug.bcw.byn + "");
            offset = (int)paddedLength;
            content = new byte[offset];
            reader.Read(content, 0, offset);
            packageData = cipherUtility.ftw(salt, content);
            // The HMAC check covers the value that ftw builds from the header and the whole
            // ciphertext, and it runs before any decryption.
            if (!VerifyIntegrity(packageData))
                throw new Exception(Security.bug.bcw.byn + "");
            output = new byte[unencryptedLength];
            // This is a ceiling division. For example, 10000 bytes gives 10000 / 4096 = 2 with a
            // remainder, so there are 3 segments, and the last one holds 10000 - 8192 = 1808
            // bytes.
            if (offset % EncryptedPackage.SegmentLength == 0)
                segments = offset / EncryptedPackage.SegmentLength;
            else
                segments = offset / EncryptedPackage.SegmentLength + 1;
            for (int i = 0; i < segments; i++)
            {
                int segmentSize = Math.Min(EncryptedPackage.SegmentLength,
                    offset - i * EncryptedPackage.SegmentLength);
                byte[] segment = new byte[segmentSize];
                byte[] decrypted = new byte[segmentSize];
                Buffer.BlockCopy(content,
                    i * EncryptedPackage.SegmentLength, segment, 0, segmentSize);
                // Each segment's IV is the hash of hp.Data combined with the segment index as a
                // 4-byte integer. A segment can therefore be decrypted without the one before it.
                byte[] respective = alg.ComputeHash
                    (cipherUtility.ftw(hp.Data, BitConverter.GetBytes(i)));
                decrypted = DecryptBlocks(segment, hp.SecondValue,
                    secretKey, respective, segmentSize);
                // Only the last segment holds padding, so that much is dropped from its copy. For
                // example, with 9990 plaintext bytes padded to 10000, 1808 - 10 = 1798 bytes are
                // copied.
                if (i == segments - 1)
                    segmentSize -= offset - unencryptedLength;
                Buffer.BlockCopy(decrypted, 0,
                    output, i * EncryptedPackage.SegmentLength,
                    segmentSize);
            }
            dest.Write(output, 0, unencryptedLength);
            dest.Position = 0;
        }
        return dest;
    }
    /// <summary>
    /// Reads the context stream first, because UsesSha512 and DecryptBlocks read their settings
    /// from cryptoContext. LoadEncryptionRecords must run before ReadDataSpaces, which reads
    /// recordFile.Records.
    /// </summary>
    internal void Initialize(CompoundStorage2 storage)
    {
        if (storage == null)
            throw new ArgumentNullException(Security.bug.bcw.byn);
        compoundStorage = storage;
        using (System.IO.Stream respective = storage.__n6b86b273ff34fce19d6b804e
            (Security.bug.bcw.byn + ""))
        {
            cryptoContext = new CryptoContext(respective);
        }
        using
        (CompoundStorage2 d5 = storage.__nef2d127de37b942baad06145
            (Security.bug.bcw.byn + ""))
        {
            LoadEncryptionRecords(d5);
            ReadDataSpaces(d5);
        }
    }
    /// <summary>
    /// Runs three derivations that share the password, salt (duf), key length in bytes (due()
    /// &gt;&gt; 3; 256 bits gives 32) and dtz. Only the fixed 8-byte block key differs between
    /// them. duf also serves as the IV for each DecryptBlocks call.
    /// </summary>
    internal bool VerifyPassword(string password)
    {
        ElementSettings cryptHash;
        CipherSettings cryptSettings;
        bool isDecrypt = false;
        byte[] encryptedVerifierHashInput;
        byte[] decryptedVerifierHashInput;
        byte[] encryptedVerifierHashValue;
        byte[] decryptedVerifierHashValue;
        System.Security.Cryptography
            .HashAlgorithm hashAlg;
        byte[] verifierHash;
        bool result;
        byte[] encryptedKeyValue;
        cryptHash = cryptoContext.cnm().dsn();
        cryptSettings = cryptoContext.cnm().
            dsp().dtm();
        isDecrypt = UsesSha512;
        encryptedVerifierHashInput = new byte[] {
            0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
        decryptedVerifierHashInput = cipherUtility.ftv
            (password, cryptSettings.duf(),
            encryptedVerifierHashInput,
            cryptSettings.due() >> 3,
            cryptSettings.dtz(), isDecrypt);
        // The derived key decrypts the stored verifier input duj, and the result is trimmed to dub
        // bytes.
        decryptedVerifierHashInput = DecryptBlocks
            (cryptSettings.duj(),
            cryptSettings.duc(), decryptedVerifierHashInput,
            cryptSettings.duf(), cryptSettings.dub());
        encryptedVerifierHashValue = new byte[] {
            0xd7, 0xaa, 0x0f, 0x6d, 0x30,
            0x61, 0x34, 0x4e };
        decryptedVerifierHashValue = cipherUtility.ftv(password, cryptSettings.duf(),
            encryptedVerifierHashValue,
            cryptSettings.due() >> 3,
            cryptSettings.dtz(), isDecrypt);
        // The stored verifier hash dud is decrypted the same way and trimmed to dua bytes, so it
        // can be compared with the hash of the decrypted input.
        decryptedVerifierHashValue = DecryptBlocks
            (cryptSettings.dud(),
            cryptSettings.duc(), decryptedVerifierHashValue,
            cryptSettings.duf(), cryptSettings.dua());
        hashAlg = null;
        if (isDecrypt == false)
        {
            hashAlg = new SHA1Managed();
        }
        else
        {
            hashAlg = new SHA512Managed();
        }
        // A matching password makes the hash of the decrypted input equal the decrypted verifier
        // hash.
        verifierHash = hashAlg.ComputeHash(decryptedVerifierHashInput);
        result = cipherUtility.ftv
            (decryptedVerifierHashValue, verifierHash);
        encryptedKeyValue = new byte[] {
            0x54, 0x0d, 0x6D, 0xde,
            0xe8, 0xBD, 0xba, 0x82 };
        encryptedKeyValue = cipherUtility.ftv
            (password, cryptSettings.duf(), encryptedKeyValue,
            cryptSettings.due() >> 3, cryptSettings.dtz(),
            isDecrypt);
        // The secret key is decrypted and stored whether or not the check passed. The returned
        // flag is the only signal that the password was wrong, so check it before calling
        // DecryptStream.
        secretKey = DecryptBlocks(cryptSettings.duk(),
            cryptSettings.duc(),
            encryptedKeyValue, cryptSettings.duf(),
            cryptHash.ThirdValue / 8);
        return result;
    }
    /// <summary>
    /// Builds an HMAC key and an expected HMAC value by decrypting two stored blobs with the secret
    /// key. Each decryption uses an IV made by hashing hp.Data with its own fixed 8-byte block key.
    /// </summary>
    private bool VerifyIntegrity(byte[] data)
    {
        ElementSettings cryptHash;
        BinaryDataPair cryptVerifier;
        bool isDecrypt = false;
        System.Security.Cryptography.HashAlgorithm hashAlg = null;
        byte[] encryptedVerifierResponse;
        byte[] generatedReqest;
        byte[] decryptedVerifierResponse;
        HMAC hmAlg;
        byte[] computedHmac;
        bool result;
        cryptHash = cryptoContext.cnm().dsn();
        cryptVerifier = cryptoContext.cnm().dso();
        isDecrypt = UsesSha512;
        hashAlg = null;
        if (isDecrypt == false)
        {
            hashAlg = new SHA1Managed();
        }
        else
        {
            hashAlg = new SHA512Managed();
        }
        encryptedVerifierResponse = new byte[]
    {
        0x5f, 0xB2, 0xad, 0x01,
        0x0C, 0xB9, 0xE1, 0xF6 };
        // The hash is 20 or 64 bytes long. It is passed through ftv with the block size, the same
        // helper DecryptBlocks uses to pad its input, before it serves as an IV.
        generatedReqest = hashAlg.ComputeHash(cipherUtility.ftw
            (cryptHash.Data, encryptedVerifierResponse));
        generatedReqest = cipherUtility.ftv
            (generatedReqest, cryptHash.SecondValue, 0);
        decryptedVerifierResponse = DecryptBlocks
            (cryptVerifier.Primary,
            cryptHash.SecondValue, secretKey, generatedReqest,
            cryptHash.FourthValue);
        hmAlg = null;
        if (isDecrypt == false)
        {
            hmAlg = new HMACSHA1();
        }
        else
        {
            hmAlg = new HMACSHA512();
        }
        // The decrypted Primary blob, fitted by ftv to FourthValue bytes, becomes the HMAC key.
        hmAlg.Key = cipherUtility.ftv
            (decryptedVerifierResponse,
            cryptHash.FourthValue, 0);
        computedHmac = hmAlg.ComputeHash(data);
        encryptedVerifierResponse = new byte[] {
            0xa0, 0x67, 0x7f, 0x02,
            0xb2, 0x2C, 0x84, 0x33 };
        generatedReqest = hashAlg.ComputeHash(cipherUtility.ftw(
            cryptHash.Data, encryptedVerifierResponse));
        generatedReqest = cipherUtility.ftv
            (generatedReqest, cryptHash.SecondValue, 0);
        // The decrypted Secondary blob is the expected HMAC, which ftv compares with the computed
        // one.
        decryptedVerifierResponse = DecryptBlocks
            (cryptVerifier.Secondary,
            cryptHash.SecondValue, secretKey, generatedReqest,
            cryptHash.FourthValue);
        result = cipherUtility.ftv(computedHmac, decryptedVerifierResponse);
        return result;
    }
    /// <summary>
    /// Decrypts in CBC fashion. Each decrypted block is combined by ftx with the previous
    /// ciphertext block, or with the IV for the first block. The result is trimmed to outputLength
    /// when it is longer.
    /// </summary>
    private byte[] DecryptBlocks(
        byte[] data, int blockSize, byte[] key, byte[] iv, int outputLength)
    {
        byte[] input = null;
        byte[] result = null;
        byte[] block = null;
        byte[] decrypted = null;
        byte[] chain = null;
        AesCipher aes;
        int l = data.Length;
        result = new byte[l];
        block = new byte[blockSize];
        decrypted = new byte[blockSize];
        chain = new byte[blockSize];
        // The key size in bits picks the AES variant; any value other than 192 or 256 falls back
        // to AES-128.
        int blockKey = cryptoContext.cnm().dsp()
            .dtm().due();
        AesCipher.CipherMode mode =
            AesCipher.CipherMode.Aes128;
        switch (blockKey)
        {
            case 128:
                mode = AesCipher.CipherMode.Aes128;
                break;
            case 192:
                mode = AesCipher.CipherMode.Aes192;
                break;
            case 256:
                mode = AesCipher.CipherMode.Aes256;
                break;
            default:
                mode = AesCipher.CipherMode.Aes128;
                break;
        }
        aes = new AesCipher(mode, key);
        // Input that is not a whole number of blocks is padded up. For example, 100 bytes with a
        // block size of 16 becomes 112 bytes.
        if (l % blockSize != 0)
        {
            l = ((l / blockSize) + 1) * blockSize;
            input = cipherUtility.ftv(data, l, 0);
        }
        else
        {
            input = data;
        }
        for (int i = 0; i < l; i += blockSize)
        {
            if (i != 0)
                Buffer.BlockCopy(block, 0, chain, 0, blockSize);
            else
                Buffer.BlockCopy(iv, 0, chain, 0, blockSize);
            Buffer.BlockCopy(input, i, block, 0, blockSize);
            aes.jwf(block, decrypted);
            decrypted = cipherUtility.ftx(decrypted, chain);
            Buffer.BlockCopy(decrypted, 0, result, i, blockSize);
        }
        if (result.Length > outputLength)
        {
            block = new byte[outputLength];
            Buffer.BlockCopy(result, 0, block, 0, outputLength);
            result = block;
        }
        return result;
    }
    /// <summary>
    /// Requires exactly one data-space reference and exactly one name in its info stream; anything
    /// else throws. That name selects the child storage passed to ReadTransformInfo.
    /// </summary>
    private void ReadDataSpaces(CompoundStorage2 root)
    {
        string streamName = null;
        string dataSpaceName = null;
        System.Collections.Generic.List<DataSpaceReference> references;
        references = recordFile.Records;
        if (references.Count != 1)
            throw new Exception(Security.bug.bcw.byn + "");
        DataSpaceReference reference = references[0];
        streamName = reference.iko();
        using (CompoundStorage2 storage = root.__nef2d127de37b942baad06145
            (Security.bug.bcw.byn + ""))
        {
            using (System.IO.Stream
                stm = storage.
                __n6b86b273ff34fce19d6b804e(streamName))
            {
                DataSpaceInfo info = new DataSpaceInfo(stm);
                System.Collections.Generic.List<string>
                    names = info.fuf();
                if (names.Count != 1)
                    throw new Exception(Security.bug.bcw.byn + "");
                dataSpaceName = names[0];
            }
        }
        // The child storage is disposed in finally even when ReadTransformInfo throws, and the
        // outer storage is disposed by the using block.
        using (CompoundStorage2 dataSpace = root.__nef2d127de37b942baad06145(
            Security.bug.bcw.byn + ""))
        {
            CompoundStorage2 tranformInfoStore =
                dataSpace.__nef2d127de37b942baad06145
                (dataSpaceName);
            try
            {
                ReadTransformInfo(tranformInfoStore);
            }
            finally
            {
                if (tranformInfoStore != null)
                    tranformInfoStore.Dispose();
            }
        }
    }
    /// <summary>
    /// Fills recordFile from this stream, and ReadDataSpaces depends on it.
    /// </summary>
    private void LoadEncryptionRecords(CompoundStorage2 root)
    {
        const string streamName = "\u0008EncryptionInfo";
        NamedStream es1;
        if (root == null)
            throw new
                ArgumentNullException(Security.bug.bcw.byn + "");
        es1 = root.__n6b86b273ff34fce19d6b804e(
            streamName);
        using (es1)
            recordFile = new RecordFile(es1);
    }
    private void ReadTransformInfo(CompoundStorage2 root)
    {
        const string streamName = "\u0006DataSpaceMap";
        // Both constructors read from the same stream, so EncryptionHeader2 begins at whatever
        // position DataSpaceReader leaves.
        using (System.IO.Stream stream =
            root.__n6b86b273ff34fce19d6b804e(streamName))
        {
            DataSpaceReader map = new DataSpaceReader(stream);
            EncryptionHeader2 transform =
                new EncryptionHeader2(stream);
        }
    }
}
/// <summary>
/// Holds a name, a key length, a salt length and flags. The stream constructor reads them, and
/// WriteHeader writes them back in the same order. Changing the order in one place breaks the round
/// trip unless the other changes with it.
/// </summary>
[CLSCompliant(false)]
internal class EncryptionHeader2
{
    private string providerName;
    private int keyLength;
    private int saltLength;
    /// <summary>
    /// An instance made with the parameterless constructor keeps this 4, and its salt length stays
    /// 0, because neither field has a setter.
    /// </summary>
    private int flags = 4;
    private CipherUtility cipherUtility = new CipherUtility();
    internal EncryptionHeader2()
    {
    }
    internal EncryptionHeader2(System.IO.Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException
                (Security.bug.bcw.alm + "");
        // This 4-byte buffer is reused as scratch space for each of the three integer reads.
        byte[] buffer = new byte[4];
        providerName = cipherUtility.ftv(stream);
        keyLength = cipherUtility.ftv(stream, buffer);
        saltLength = cipherUtility.ftv(stream, buffer);
        flags = cipherUtility.ftv(stream, buffer);
    }
    internal void WriteHeader(System.IO.Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(Security.bug.bcw.alm + "");
        cipherUtility.ftw(stream, providerName);
        cipherUtility.ftv(stream, keyLength);
        cipherUtility.ftv(stream, saltLength);
        cipherUtility.ftv(stream, flags);
    }
    internal string ProviderName
    {
        get
        {
            return providerName;
        }
    }
    internal void SetProviderName(string value)
    {
        providerName = value;
    }
    internal int KeyLength
    {
        get
        {
            return keyLength;
        }
    }
    internal void SetKeyLength(int value)
    {
        keyLength = value;
    }
    internal int SaltLength
    {
        get
        {
            return saltLength;
        }
    }
    internal int Flags
    {
        get
        {
            return flags;
        }
    }
}
