/*
 * Handles password protection of binary Word storage streams: it checks a password against stored
 * verifier data, then decrypts or encrypts streams in place or replaces them. On the RC4 path,
 * CreateCipher derives a base hash from the password and salt and keeps it in passwordHash.
 * ResetKey reuses that field to rekey the cipher for each 512-byte block, so a password check or
 * WriteEncryptionInfo must run before TransformStreams or EncryptDocument. The CryptoApi versions
 * go through DecryptionContext and Rc4Cipher and produce new MemoryStreams, while the other branch
 * of DecryptDocumentStreams uses PasswordKey. Decrypting and encrypting on the RC4 path share
 * TransformStreams, which leaves each stream's leading header bytes untouched.
 */
using WelriTec;
using WelriTec.Documents.Converters.Encryption;
using WelriTec.Collections;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

internal partial class DocumentEncryptor
{
    const string WordDocumentStreamName = "WordDocument";
    const string DataStreamName = "Data";
    const string TableStreamName = "1Table";
    const string SummaryInformationStreamName = "\u0005SummaryInformation";
    const string DocumentSummaryInformationStreamName = "\u0005DocumentSummaryInformation";

    /// <summary>
    /// Source of the random salt and verifier bytes written by WriteVerifier; a single instance
    /// serves every call on this encryptor.
    /// </summary>
    readonly RandomNumberGenerator random = RandomNumberGenerator.Create();
    /// <summary>
    /// Set by CreateCipher, first to the hash of the password and then to the hash of the 336-byte
    /// password and salt buffer; ResetKey reads its first 5 bytes, so it is null until CreateCipher
    /// has run.
    /// </summary>
    byte[] passwordHash;

    /// <summary>
    /// Reads the first Int32 of the named stream as the version. Only RC4 is handled: the password
    /// is checked against the bytes that follow, then the streams are transformed in place. The
    /// other known versions raise NotSupportedException and unknown values raise
    /// InvalidOperationException.
    /// </summary>
    internal void ValidateEncryptionVersion(WordStorage storage, string streamName, string password)
    {
        Stream stream = storage.GetStreams().GetStream(streamName);
        BinaryReader reader = new BinaryReader(stream);
        VersionInfo versionNumber = (VersionInfo)reader.ReadInt32();
        switch (versionNumber)
        {
            case VersionInfo.RC4:
                {
                    if (VerifyPassword(reader, password))
                        TransformStreams(storage, streamName);
                    else
                        throw new Exception(PasswordErrMsg + VerifierErrMsg);
                }
                break;
            case VersionInfo.CryptoApi:
            case VersionInfo.CryptoApi2007:
            case VersionInfo.CryptoApi2010:
                throw new NotSupportedException(AgileEncHeaderParamsErrMsg);
            default:
                throw new InvalidOperationException(UnsupportedVersionErrMsg);
        }
    }

    /// <summary>
    /// Streams that are missing from storage stay null here. The branches below either replace
    /// entries in the stream collection with decrypted copies or rewrite the streams in place.
    /// </summary>
    internal void DecryptDocumentStreams(WordStorage storage, DocumentContext2 context, string password)
    {
        string tableName = context.GetTableStreamName();
        Stream tableStream = null;
        Stream summaryStream = null;
        Stream documentSummaryStream = null;
        if (storage.GetStreams().ContainsKey(tableName))
            tableStream = storage.GetStreams().GetStream(context.GetTableStreamName());
        if (storage.GetStreams().ContainsKey(SummaryInformationMark))
            summaryStream = storage.GetStreams().GetStream(SummaryInformationMark);
        if (storage.GetStreams().ContainsKey(DocumentSummaryInformationMark))
            documentSummaryStream = storage.GetStreams().GetStream(DocumentSummaryInformationMark);

        // The version is the first Int32 of the table stream, and the reader is left just after
        // those 4 bytes, where the RC4 verifier read expects to start.
        if (context.IsObfuscated == false)
        {
            BinaryReader helper = new BinaryReader(tableStream);
            VersionInfo versionNumber = (VersionInfo)helper.ReadInt32();

            if (versionNumber == VersionInfo.RC4)
            {
                if (VerifyPassword(helper, password))
                    TransformStreams(storage, tableName);
                else
                    ThrowPasswordError(password);
            }
            else if (versionNumber == VersionInfo.CryptoApi
                || versionNumber == VersionInfo.CryptoApi2007
                || versionNumber == VersionInfo.CryptoApi2010)
            {
                // Rewinds so the header buffer also holds the version bytes already read;
                // EncryptionKey serves as the header length in bytes, so a value of 200 reads
                // bytes 0 to 199.
                tableStream.Position = 0;
                byte[] headerBuf = new byte[context.EncryptionKey];
                tableStream.Read(headerBuf, 0, context.EncryptionKey);
                DecryptionContext cryptInfo = null;
                using (MemoryStream headerStream = new MemoryStream(headerBuf))
                {
                    cryptInfo = new DecryptionContext(headerStream);
                }

                if (VerifyPassword(password, cryptInfo))
                {
                    // Decrypted copies replace the collection entries rather than being written
                    // into the original streams; the document summary entry is replaced only when
                    // that stream was present.
                    storage.GetStreams()[tableName] =
                        this.DecryptStream(tableStream, password, cryptInfo);
                    storage.GetStreams()[SummaryInformationMark] =
                        this.DecryptStream(summaryStream, password, cryptInfo);
                    if (documentSummaryStream != null)
                        storage.GetStreams()[DocumentSummaryInformationMark] =
                            this.DecryptStream(documentSummaryStream, password, cryptInfo);
                }
                else
                {
                    ThrowPasswordError(password);
                }
            }
            else
            {
                throw new InvalidOperationException(UnsupportedVersionErrMsg);
            }
        }
        else
        {
            // In this branch the password is checked against EncryptionKey taken as an unsigned
            // value, and Transform rewrites each stream in place, skipping any that are null.
            PasswordKey cryptHelper = new PasswordKey();
            if (cryptHelper.Verify(password, (uint)context.EncryptionKey))
            {
                this.Transform(tableStream, false, password);
                this.Transform(summaryStream, true, password);
                this.Transform(documentSummaryStream, false, password);
            }
            else
            {
                ThrowPasswordError(password);
            }
        }
    }

    void ThrowPasswordError(string password)
    {
        throw new PasswordErrorException(PasswordErrMsg + VerifierErrMsg);
    }

    // verify password
    bool VerifyPassword(string password, DecryptionContext context)
    {
        // A new Rc4Cipher is built from the parsed header and verifier data for each check and
        // disposed right after.
        using (Rc4Cipher aesManager = new Rc4Cipher(context.GetHeader(), context.GetVerifierInfo()))
        {
            bool isvalid = aesManager.VerifyPassword(password);
            return isvalid;
        }
    }

    /// <summary>
    /// Generates a key from the password with a new PasswordKey and applies it to the stream;
    /// keepHeader passes 68 to Apply, the same 17-Int32 length used for the summary stream in
    /// TransformStreams, and false passes 0.
    /// </summary>
    void Transform(Stream stream, bool keepHeader, string password)
    {
        if (stream == null) return;
        PasswordKey encHelper = new PasswordKey();
        byte[] versionBuf = encHelper.GenerateKey(password);
        int versionLength;
        if (keepHeader)
        {
            versionLength = 68;
        }
        else
            versionLength = 0;
        encHelper.Apply(versionBuf, stream, versionLength);
    }

    /// <summary>
    /// Decrypts the whole source from position 0 in 16-byte chunks into a new MemoryStream, which
    /// is returned at position 0. A short final chunk is padded with bytes of value 1 and all 16
    /// bytes are written, so the output rounds up to a multiple of 16: a 20-byte source gives 32
    /// bytes.
    /// </summary>
    MemoryStream DecryptStream(Stream source, string password, DecryptionContext context)
    {
        int size = 16;
        byte[] buf = new byte[16];

        int currentBuffer = 0;
        MemoryStream stream = new MemoryStream();
        long dataLength = source.Length;
        int streamOffset = 0;
        source.Position = streamOffset;
        uint blockNumber = 0;

        using (Rc4Cipher aesManager = new Rc4Cipher(context.GetHeader(), context.GetVerifierInfo()))
        {
            VerifierInfo fileinfo = context.GetVerifierInfo();
            PageHeader cryptHeader = context.GetHeader();

            // This is the key for block 0; each later key uses the block number, and the previous
            // handle is destroyed before a new one is derived.
            IntPtr keyHandle = aesManager.DeriveKey(password, fileinfo.Salt, blockNumber,
                cryptHeader.Left);
            while (streamOffset < dataLength)
            {
                currentBuffer = source.Read(buf, 0, size);
                while (currentBuffer < 16)
                {
                    buf[currentBuffer] = 1;
                    currentBuffer++;
                }

                buf = aesManager.Decrypt(keyHandle, buf);

                stream.Write(buf, 0, size);
                streamOffset = streamOffset + 16;

                // Rekeys every 512 bytes, that is every 32 chunks: after the chunk that ends at
                // offset 512, the block number becomes 1.
                if (streamOffset % 512 == 0)
                {
                    blockNumber++;
                    NativeCrypto.CryptDestroyKey(keyHandle);
                    keyHandle = aesManager.DeriveKey(password, fileinfo.Salt, blockNumber,
                        cryptHeader.Left);
                }
            }
            NativeCrypto.CryptDestroyKey(keyHandle);
        }
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Writes the Int32 0x00010001 followed by the 16-byte salt, encrypted verifier and encrypted
    /// verifier hash, 52 bytes in all. WriteVerifier also sets passwordHash, which EncryptDocument
    /// needs afterwards.
    /// </summary>
    internal void WriteEncryptionInfo(BinaryWriter writer, string password)
    {
        writer.Write(0x00010001);
        this.WriteVerifier(writer, password);
    }

    internal void EncryptDocument(WordStorage storage, string streamName)
    {
        TransformStreams(storage, streamName);
    }

    /// <summary>
    /// Each stream gets its own key sequence because ApplyCipher starts again at block 0. The 52
    /// equals the 4-byte version plus three 16-byte fields, the layout VerifyPassword reads;
    /// sizeof(int)*17 keeps 68 bytes.
    /// </summary>
    void TransformStreams(WordStorage storage, string streamName)
    {
        EncryptionCipher hashHelper = new EncryptionCipher();
        this.TransformStream(hashHelper, storage, streamName, 52);
        this.TransformStream(hashHelper, storage, SummaryInformationMark, sizeof(int)*17);
        this.TransformStream(hashHelper, storage, SummaryInformationMark, 0);
    }

    /// <summary>
    /// Saves the first headerLength bytes, ciphers the whole stream in place, then writes the saved
    /// bytes back so the header keeps its original content. A missing entry returns early, and an
    /// entry that is not a MemoryStream fails the cast.
    /// </summary>
    void TransformStream(EncryptionCipher cipher, WordStorage storage, string streamName, int headerLength)
    {
        Stream docStream = (MemoryStream)storage.GetStreams()[streamName];

        if (docStream == null)
            return;

        byte[] buf = new byte[headerLength];
        docStream.Position = 0;
        docStream.Read(buf, 0, headerLength);

        ApplyCipher(cipher, docStream);
        docStream.Position = 0;

        docStream.Write(buf, 0, headerLength);
    }

    /// <summary>
    /// Reads up to 16 bytes, transforms them, steps back by the count read and overwrites them, so
    /// the stream length never changes.
    /// </summary>
    void ApplyCipher(EncryptionCipher cipher, Stream stream)
    {
        if (stream == null) return; 

        uint blockSize = 0;
        byte[] buf = new byte[16];

        int currentBuffer = 0;
        stream.Position = 0;

        blockSize = 0;
        ResetKey(cipher, blockSize);
        int streamOffset = 0;
        while (streamOffset < stream.Length)
        {
            currentBuffer = stream.Read(buf, 0, buf.Length);
            cipher.Crypt(buf, currentBuffer);
            stream.Position -= currentBuffer;
            stream.Write(buf, 0, currentBuffer);
            streamOffset += currentBuffer;
            // With full 16-byte reads, the offset reaches 512 after 32 chunks, and the key moves
            // to the next block.
            if ((streamOffset % 512) == 0)
            {
                blockSize++;
                ResetKey(cipher, blockSize);
            }
        }

        stream.Position = 0;
    }

    /// <summary>
    /// Builds the block key input from 5 bytes of passwordHash followed by the 4-byte block number
    /// in BitConverter's machine byte order. On a little-endian machine, block 1 puts 01 00 00 00
    /// at bytes 5 to 8. Only these 9 bytes are hashed; the remaining 7 bytes are ignored.
    /// </summary>
    void ResetKey(EncryptionCipher cipher, uint blockNumber)
    {
        byte[] keyBuf = new byte[16];

        Array.Copy(passwordHash, 0, keyBuf, 0, sizeof(byte) * 5);
        Array.Copy(BitConverter.GetBytes(blockNumber), 0,
            keyBuf, sizeof(byte) * 5, sizeof(int));
        cipher.SetKey(ComputeHash(keyBuf, 9));
    }

    /// <summary>
    /// A null password is treated as empty and encoded as UTF-16 little-endian. The first 5 hash
    /// bytes and the 16-byte salt are repeated 16 times into a 21*16 = 336-byte buffer; copy 2, for
    /// example, starts at offset 42 with its salt at 47. The hash of that buffer becomes
    /// passwordHash, and the cipher is then keyed for block 0. The salt needs at least 16 bytes or
    /// Array.Copy throws.
    /// </summary>
    EncryptionCipher CreateCipher(string password, byte[] salt)
    {
        System.Text.Encoding enc = System.Text.Encoding.Unicode;
        string passwordText = password == null ? "" : password;
        byte[] passwordBytes = enc.GetBytes(passwordText);
        passwordHash = ComputeHash(passwordBytes);

        byte[] multiHashBuf = new byte[21 * 16];
        int index = 0;
        for (; index < 16; index++)
        {
            Array.Copy(passwordHash, 0, multiHashBuf, index * 21, sizeof(byte) * 5);
            Array.Copy(salt, 0, multiHashBuf, index * 21 + 5, 16);
        }

        passwordHash = ComputeHash(multiHashBuf);
        EncryptionCipher cipher = new EncryptionCipher();
        this.ResetKey(cipher, 0);
        return cipher;
    }

    /// <summary>
    /// Expects the reader just past the version Int32 and reads the salt, encrypted verifier and
    /// encrypted hash, 16 bytes each. It decrypts the two in that order and accepts the password
    /// when HashComparer finds the hash of the decrypted verifier equal to the decrypted hash over
    /// 16 bytes. It also leaves passwordHash set for a later TransformStreams.
    /// </summary>
    bool VerifyPassword(BinaryReader reader, string password)
    {
        byte[] salt = reader.ReadBytes(16);
        byte[] encryptedVerifier = reader.ReadBytes(16);
        byte[] encryptedVerifierHash = reader.ReadBytes(16);
        EncryptionCipher cipher = this.CreateCipher(password, salt);
        cipher.Crypt(encryptedVerifier, 16);
        cipher.Crypt(encryptedVerifierHash, 16);
        return HashComparer.AreEqual(ComputeHash(encryptedVerifier), encryptedVerifierHash, 16);
    }

    /// <summary>
    /// Mirrors VerifyPassword: a random salt and verifier are encrypted with one cipher in the same
    /// order and written in the order VerifyPassword reads them.
    /// </summary>
    void WriteVerifier(BinaryWriter writer, string password)
    {
        byte[] salt = this.GenerateRandomBytes(16);
        byte[] verifier = this.GenerateRandomBytes(16);

        EncryptionCipher cipher = this.CreateCipher(password, salt);

        byte[] encryptedVerifier = new byte[16];
        byte[] encryptedVerifierHash = new byte[16];
        cipher.Crypt(verifier, encryptedVerifier);
        cipher.Crypt(ComputeHash(verifier), encryptedVerifierHash);


        writer.Write(salt);
        writer.Write(encryptedVerifier);
        writer.Write(encryptedVerifierHash);
    }

    byte[] GenerateRandomBytes(int count)
    {
        byte[] buffer = new byte[count];

        random.GetBytes(buffer);

        return buffer;
    }

    static byte[] ComputeHash(byte[] data)
    {
        Sha1Hasher2 hasher = new Sha1Hasher2();
        hasher.Update(data, data.Length);
        hasher.Complete();
        return hasher.GetHash();
    }

    /// <summary>
    /// Hashes only the first length bytes of data, as ResetKey does with 9 of its 16.
    /// </summary>
    static byte[] ComputeHash(byte[] data, int length)
    {
        Sha1Hasher2 hasher = new Sha1Hasher2();
        hasher.Update(data, length);
        hasher.Complete();
        return hasher.GetHash();
    }

}
