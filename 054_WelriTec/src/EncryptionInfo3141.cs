/*
 * Reads a password-protected package in three steps. Initialize parses the EncryptionInfo stream
 * into a header and walks the DataSpaces storage. VerifyPassword derives keys from the password
 * and checks a stored verifier. OpenDecryptedStream checks an HMAC over the EncryptedPackage
 * stream and decrypts it in 4096-byte segments into a memory stream. The calls must come in that
 * order, because m_header is set by Initialize and secretKey by VerifyPassword, and later steps
 * read both; every decryption goes through one CBC routine over CipherEngine, with SHA-512 or
 * SHA-1 chosen by IsSha512; ArchiveHeader reads and writes a name, offset, length and hash count
 * in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using WelriTec;

/// <summary>This class reads the encryption information of a package, verifies the password,
/// checks the data integrity and decrypts the package stream.</summary>
[CLSCompliant(false)]
internal class EncryptedDocumentReader
{
    /// <summary>
    /// Size of each chunk of the package that is decrypted with its own initialization vector.
    /// </summary>
    private const int segment = 4096; //segment len 4k
    /// <summary>
    /// Set by ReadDataSpaceMap and read only by ReadDataSpaceInfo, so the map must be read first.
    /// </summary>
    private RecordSet2 m_dataSpaceMap;
    /// <summary>
    /// Parsed encryption header; null until Initialize runs, and used without a null check by every
    /// method except IsSha512.
    /// </summary>
    private BinaryHeader m_header;
    private PackageArchive m_package;
    /// <summary>
    /// Package key produced by VerifyPassword; OpenDecryptedStream refuses to run while it is null.
    /// </summary>
    private byte[] secretKey;
    private BinaryHelper m_binUtil = new BinaryHelper();

    /// <summary>Initializes a new instance of the <see cref="EncryptedDocumentReader"/> class</summary>
    public EncryptedDocumentReader()
    {

    }

    private bool IsSha512
    {
        get
        {
            if (m_header == null)
                return false;
            // False before Initialize; otherwise true only when the password record's description
            // equals the string from BookmarkStart.b, and the result picks the hash for IVs, key
            // generation and the HMAC.
            return m_header.Properties.KeyEncryptors().PasswordRecord().Description() == BookmarkStart.b("", 13);
        }
    }

    /// <summary>decrypt the package stream.</summary>
    /// <returns>decrypted stream</returns>
    internal Stream OpenDecryptedStream()
    {
        // Guards against calling before VerifyPassword, which is the only place secretKey is
        // assigned.
        if (secretKey == null)
            throw new InvalidOperationException(BookmarkStart.b("", 15));

        MemoryStream memoryStream = new MemoryStream();
        PartHeader keyData = m_header.Properties.KeyData();
        bool isSha512 = IsSha512;
        HashAlgorithm hashAlgorithm;
        if (isSha512)
            hashAlgorithm = new SHA512Managed();
        else
            hashAlgorithm = new SHA1Managed();

        // The stream is disposed in the finally block; the returned memory stream is independent
        // of it.
        ByteStream encryptedStream = m_package.OpenStream("EncryptedPackage");
        try
        {
            byte[] cbEncryptedData = new byte[8];
            //(1) Read the 8-byte unsigned integer stored as a plaintext at the beginning of the document stream 
            encryptedStream.Read(cbEncryptedData, 0, 8);
            // Only the low four of the eight size bytes are used, so the size must fit in a
            // non-negative Int32.
            int length = BitConverter.ToInt32(cbEncryptedData, 0);
            // Rejects a negative size or one larger than the bytes left after the size field.
            if (length < 0 || length > encryptedStream.Length - encryptedStream.Position)
                throw new Exception(BookmarkStart.b("", 15));

            //(2) check the reminder len.
            int remainder = length % keyData.Offset();
            int encryptedLength;
            if (remainder > 0)
            {
                // Rounds the size up to a whole number of cipher blocks, e.g. length 10001 with
                // Offset 16 gives remainder 1 and encryptedLength 10001 + 16 - 1 = 10016.
                encryptedLength = length + keyData.Offset() - remainder;
            }
            else
            {
                encryptedLength = length;
            }

            //(3) read the remainder
            byte[] encryptedData = new byte[encryptedLength];
            encryptedStream.Read(encryptedData, 0, encryptedLength);

            // The HMAC covers the 8-byte size field followed by the padded ciphertext, and it is
            // checked before any segment is decrypted.
            if (!VerifyIntegrity(m_binUtil.Combine(cbEncryptedData, encryptedData)))
                throw new Exception(BookmarkStart.b("", 15));

            byte[] decryptedPackage = new byte[length];
            int segmentCount;
            // Ceiling division, e.g. 10016 bytes gives 10016 / 4096 = 2 with 1824 left over, so 3
            // segments.
            if (encryptedLength % segment == 0)
                segmentCount = encryptedLength / segment;
            else
                segmentCount = encryptedLength / segment + 1;

            for (int index = 0; index < segmentCount; index++)
            {
                // Every segment is 4096 bytes except possibly the last, which is 1824 in the
                // example above.
                int segmentLength = Math.Min(segment, encryptedLength - index * segment);
                byte[] encryptedSegment = new byte[segmentLength];
                Buffer.BlockCopy(encryptedData, index * segment, encryptedSegment, 0, segmentLength);

                //(4) calculates the initialization vector of the segment.
                byte[] iv = hashAlgorithm.ComputeHash(m_binUtil.Combine(keyData.Payload(), BitConverter.GetBytes(index)));

                //(5) decrypts the segment
                byte[] decrypted = Decrypt(encryptedSegment, keyData.Offset(), secretKey, iv, segmentLength);

                // Drops the padding from the last segment, e.g. 1824 - (10016 - 10001) = 1809, so
                // 4096 + 4096 + 1809 fills exactly 10001 bytes.
                if (index == segmentCount - 1)
                    segmentLength = segmentLength - (encryptedLength - length);
                Buffer.BlockCopy(decrypted, 0, decryptedPackage, index * segment, segmentLength);
            }

            //write the decrypted package into memory
            memoryStream.Write(decryptedPackage, 0, length);

            // Rewinds so the caller reads the plaintext from its start; the caller owns the
            // returned stream.
            memoryStream.Position = 0;
        }
        finally
        {
            if (encryptedStream != null)
                encryptedStream.Dispose();
        }

        return memoryStream;
    }

    /// <summary>parse encryption information and data spaces of the package.</summary>
    /// <param name="package">encrypted package.</param>
    internal void Initialize(PackageArchive package)
    {
        if (package == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 19));
        }
        m_package = package;

        Stream stream = package.OpenStream("EncryptionInfo");
        try
        {
            // The whole EncryptionInfo stream is handed to BinaryHeader, and the stream is closed
            // before the data spaces are read.
            m_header = new BinaryHeader(stream);
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }

        PackageArchive dataSpaces = package.OpenStorage("DataSpaces");
        try
        {
            // The map must be read first, since ReadDataSpaceInfo takes the data space name from
            // m_dataSpaceMap.
            ReadDataSpaceMap(dataSpaces);
            ReadDataSpaceInfo(dataSpaces);
        }
        finally
        {
            if (dataSpaces != null)
                dataSpaces.Dispose();
        }
    }

    /// <summary>Verifies the password and generates the secret key.</summary>
    /// <param name="password">A string that contains password</param>
    /// <returns>true if the password is valid</returns>
    internal bool VerifyPassword(string password)
    {
        PartHeader keyData = m_header.Properties.KeyData();
        AttributeRecord encryptor = m_header.Properties.KeyEncryptors().PasswordRecord();
        bool isSha512 = IsSha512;

        byte[] verifierInputBlock = new byte[] { 254, 167, 210, 118, 59, 75, 158, 121 };
        // Each key comes from the password, the record's payload, an 8-byte block constant, the
        // key size in bytes (Rank shifted right by 3, e.g. 256 gives 32), the record's Version and
        // the hash choice.
        byte[] verifierInputKey = m_binUtil.GenerateKey(password, encryptor.Payload(), verifierInputBlock,
            encryptor.Rank() >> 3, encryptor.Version(), isSha512);
        // Decrypts the stored signature with block size Level, the payload as IV, and trims the
        // result to Index bytes.
        byte[] verifierInput = Decrypt(encryptor.Signature(), encryptor.Level(), verifierInputKey,
            encryptor.Payload(), encryptor.Index());

        byte[] verifierHashBlock = new byte[] { 215, 170, 15, 109, 48, 97, 52, 78 };
        byte[] verifierHashKey = m_binUtil.GenerateKey(password, encryptor.Payload(), verifierHashBlock,
            encryptor.Rank() >> 3, encryptor.Version(), isSha512);
        // Decrypts the stored digest the same way with a second derived key, trimmed to Order
        // bytes.
        byte[] verifierHash = Decrypt(encryptor.Digest(), encryptor.Level(), verifierHashKey,
            encryptor.Payload(), encryptor.Order());

        HashAlgorithm hashAlgorithm;
        if (isSha512)
            hashAlgorithm = new SHA512Managed();
        else
            hashAlgorithm = new SHA1Managed();

        byte[] computedHash = hashAlgorithm.ComputeHash(verifierInput);
        // The password is taken as valid when the hash of the decrypted input matches the
        // decrypted stored hash.
        bool isValid = m_binUtil.AreEqual(verifierHash, computedHash);

        byte[] blockKey = new byte[]{0x14,0x6e,0x0b,0xe7,0xab,0xac,0xd0,0xd6};
        byte[] encryptionKey = m_binUtil.GenerateKey(password, encryptor.Payload(), blockKey,
            encryptor.Rank() >> 3, encryptor.Version(), isSha512);
        // secretKey is assigned whether or not the verifier matched, so the return value is the
        // only sign of a wrong password; its length is keyData.Length() divided by 8.
        secretKey = Decrypt(encryptor.Thumbnail(), encryptor.Level(), encryptionKey,
            encryptor.Payload(), keyData.Length() / 8);

        return isValid;
    }

    #region internal methods
    /// <summary>checks the data integrity of the encrypted package.</summary>
    private bool VerifyIntegrity(byte[] encryptedPackage)
    {
        PartHeader keyData = m_header.Properties.KeyData();
        PartKeys integrity = m_header.Properties.Integrity();
        bool isSha512 = IsSha512;
        HashAlgorithm hashAlgorithm;
        if (isSha512)
            hashAlgorithm = new SHA512Managed();
        else
            hashAlgorithm = new SHA1Managed();

        byte[] hmacKeyBlock = new byte[] { 43, 219, 172, 28, 97, 183, 161, 171 };
        // Each IV here is the hash of the key data payload and a block constant, cut or padded to
        // the block size Offset.
        byte[] iv = hashAlgorithm.ComputeHash(m_binUtil.Combine(keyData.Payload(), hmacKeyBlock));
        iv = m_binUtil.Resize(iv, keyData.Offset(), 0);
        // Needs secretKey, which is why this is only called from OpenDecryptedStream after its
        // null check.
        byte[] hmacKey = Decrypt(integrity.PrimaryKey(), keyData.Offset(), secretKey, iv, keyData.Count());

        HMAC hmac;
        if (isSha512)
            hmac = new HMACSHA512();
        else
            hmac = new HMACSHA1();

        // The decrypted key is resized to Count bytes before it is used as the HMAC key.
        hmac.Key = m_binUtil.Resize(hmacKey, keyData.Count(), 0);
        byte[] computedHmac = hmac.ComputeHash(encryptedPackage);

        byte[] hmacValueBlock = new byte[] { 160, 103, 127, 2, 178, 44, 132, 51 };
        iv = hashAlgorithm.ComputeHash(m_binUtil.Combine(keyData.Payload(), hmacValueBlock));
        iv = m_binUtil.Resize(iv, keyData.Offset(), 0);
        // The stored HMAC is decrypted from the secondary key with its own IV and compared with
        // the one just computed.
        byte[] storedHmac = Decrypt(integrity.SecondaryKey(), keyData.Offset(), secretKey, iv, keyData.Count());

        return m_binUtil.AreEqual(computedHmac, storedHmac);
    }

    /// <summary>decrypts data block by block in cipher block chaining mode.</summary>
    private byte[] Decrypt(byte[] data, int blockSize, byte[] key, byte[] iv, int length)
    {
        int dataLength = data.Length;
        byte[] result = new byte[dataLength];
        byte[] block = new byte[blockSize];
        byte[] decrypted = new byte[blockSize];
        byte[] vector = new byte[blockSize];

        CipherEngine.CipherDirection keySize;
        // The AES key size follows the password record's Rank rather than the length of the key
        // passed in; any value other than 192 or 256 means a 128-bit key.
        switch (m_header.Properties.KeyEncryptors().PasswordRecord().Rank())
        {
            case 192:
                keySize = CipherEngine.CipherDirection.Key192;
                break;
            case 256:
                keySize = CipherEngine.CipherDirection.Key256;
                break;
            default:
                keySize = CipherEngine.CipherDirection.Key128;
                break;
        }
        CipherEngine cipher = new CipherEngine(keySize, key);

        byte[] source;
        if (dataLength % blockSize == 0)
        {
            source = data;
        }
        else
        {
            // Pads the source up to a whole number of blocks so the loop can always copy full
            // blocks.
            dataLength = (dataLength / blockSize + 1) * blockSize;
            source = m_binUtil.Resize(data, dataLength, 0);
        }

        for (int offset = 0; offset < dataLength; offset += blockSize)
        {
            // From the second block on, the chaining vector is the previous ciphertext block,
            // which is still in block because DecryptBlock writes its output to decrypted.
            if (offset != 0)
                Buffer.BlockCopy(block, 0, vector, 0, blockSize);
            else
                Buffer.BlockCopy(iv, 0, vector, 0, blockSize);

            Buffer.BlockCopy(source, offset, block, 0, blockSize);
            cipher.DecryptBlock(block, decrypted);
            decrypted = m_binUtil.Xor(decrypted, vector);
            Buffer.BlockCopy(decrypted, 0, result, offset, blockSize);
        }

        // Trims the output to the requested length; if length is at least the result length, the
        // whole result is returned.
        if (result.Length > length)
        {
            byte[] truncated = new byte[length];
            Buffer.BlockCopy(result, 0, truncated, 0, length);
            result = truncated;
        }
        return result;
    }

    /// <summary>reads the data space map of the package.</summary>
    private void ReadDataSpaceMap(PackageArchive dataSpaces)
    {
        if (dataSpaces == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 6));
        }
        // The storage and stream are disposed in finally blocks even when parsing throws.
        ByteStream stream = dataSpaces.OpenStream(BookmarkStart.b("", 6));
        try
        {
            m_dataSpaceMap = new RecordSet2(stream);
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>reads the data space definition and its transform.</summary>
    private void ReadDataSpaceInfo(PackageArchive dataSpaces)
    {
        List<DirectoryEntry> entries = m_dataSpaceMap.Entries();
        // Exactly one map entry is accepted; any other count throws.
        if (entries.Count != 1)
            throw new Exception(BookmarkStart.b("", 6));

        DirectoryEntry entry = entries[0];
        string dataSpaceName = entry.GetName();
        string transformName = null;

        PackageArchive infoStorage = dataSpaces.OpenStorage(BookmarkStart.b("", 6));
        try
        {
            Stream stream = infoStorage.OpenStream(dataSpaceName);
            try
            {
                ContentTypesPart definition = new ContentTypesPart(stream);
                List<string> transforms = definition.GetNames();
                // The data space definition must name exactly one transform, whose name is then
                // used to open the transform storage.
                if (transforms.Count != 1)
                    throw new Exception(BookmarkStart.b("", 6));
                transformName = transforms[0];
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
        }
        finally
        {
            if (infoStorage != null)
                infoStorage.Dispose();
        }

        PackageArchive transformStorage = dataSpaces.OpenStorage(BookmarkStart.b("", 6));
        try
        {
            PackageArchive transform = transformStorage.OpenStorage(transformName);
            try
            {
                ReadTransform(transform);
            }
            finally
            {
                if (transform != null)
                    transform.Dispose();
            }
        }
        finally
        {
            if (transformStorage != null)
                transformStorage.Dispose();
        }
    }

    /// <summary>reads the transform information.</summary>
    private void ReadTransform(PackageArchive transform)
    {
        Stream stream = transform.OpenStream(BookmarkStart.b("", 19));
        try
        {
            // Both objects are discarded; ContentWriter's constructor runs on the stream first,
            // then ArchiveHeader's constructor reads its fields from the same stream.
            new ContentWriter(stream);
            new ArchiveHeader(stream);
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }
    }
    #endregion
}

/// <summary>Stores a header record with name, offset, length and hash count.</summary>
[CLSCompliant(false)]
internal class ArchiveHeader
{
    private string m_name;
    private int m_offset;
    private int m_length;
    /// <summary>
    /// Default hash count, kept only by the parameterless constructor; the stream constructor
    /// overwrites it.
    /// </summary>
    private int m_hashCount = 4;
    private BinaryHelper m_binUtil = new BinaryHelper();

    internal string GetName()
    {
        return m_name;
    }

    internal void SetName(string value)
    {
        m_name = value;
    }

    internal int GetOffset()
    {
        return m_offset;
    }

    internal void SetOffset(int value)
    {
        m_offset = value;
    }

    internal int GetLength()
    {
        return m_length;
    }

    internal int GetHashCount()
    {
        return m_hashCount;
    }

    internal ArchiveHeader()
    {
    }

    internal ArchiveHeader(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 15));
        }
        // One 4-byte buffer is reused for the three integer reads.
        byte[] buffer = new byte[4];
        // Fields are read in the order name, offset, length, hash count, the same order WriteTo
        // writes them, so a written record reads back unchanged.
        m_name = m_binUtil.ReadString(stream);
        m_offset = m_binUtil.ReadInt32(stream, buffer);
        m_length = m_binUtil.ReadInt32(stream, buffer);
        m_hashCount = m_binUtil.ReadInt32(stream, buffer);
    }

    internal void WriteTo(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 16));
        }
        // The field order here must stay in step with the stream constructor.
        m_binUtil.WriteString(stream, m_name);
        m_binUtil.WriteInt32(stream, m_offset);
        m_binUtil.WriteInt32(stream, m_length);
        m_binUtil.WriteInt32(stream, m_hashCount);
    }
}
