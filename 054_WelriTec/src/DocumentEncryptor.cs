/*
 * Decrypts and re-encrypts the streams of a password-protected compound-file Word document. The
 * version value at the start of the table stream picks the scheme. For RC4, a 48-byte salt and
 * verifier block is checked against the password, and the same RC4 transform is then run over the
 * table, WordDocument and Data streams while their headers stay plain. For the CryptoAPI versions,
 * the header is parsed and each stream is replaced by a decrypted copy; a separate KeyCipher path
 * runs when context.rbt is set. RC4 state lives in passwordKey, which CreateCipher sets and
 * ResetKey reads, so a verifier must be read or written before any stream is transformed.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using WelriTec;

internal partial class DocumentEncryptor
{
    /// <summary>
    /// Reads the version from the start of the named table stream. On RC4 with a matching password
    /// it transforms the streams in place; any other version, or a wrong RC4 password, ends in an
    /// exception.
    /// </summary>
    internal void CheckPassword(CompoundStorage storage, string tableStreamName, string password)
    {
        Stream stream = storage.ahci().aeyp(tableStreamName);
        BinaryReader binaryReader = new BinaryReader(stream);
        EncryptionVersion version = (EncryptionVersion)binaryReader.ReadInt32();
        if (version == EncryptionVersion.Rc4)
        {
            if (this.VerifyPassword(binaryReader, password))
            {
                this.EncryptStreams(storage, tableStreamName);
                return;
            }
            throw new Exception("無法支援的加密版本... 。加密被損壞或不支持");
        }
        if (version == EncryptionVersion.CryptoApi2 || version == EncryptionVersion.CryptoApi3 || version == EncryptionVersion.CryptoApi4)
        {
            throw new NotSupportedException("無法支援RC4 CryptoAPI");
        }
        throw new InvalidOperationException("無法支援的加密版本。加密被損壞或不支持");
    }

    internal void TransformDocumentStreams(CompoundStorage storage, FileInformationBlock context, string password)
    {
        string tableName = context.rdq();
        Stream stream = null;
        Stream stream2 = null;
        Stream stream3 = null;
        if (storage.ahci().ContainsKey(tableName))
        {
            stream = storage.ahci().aeyp(context.rdq());
        }
        if (storage.ahci().ContainsKey("WordDocument"))
        {
            stream2 = storage.ahci().aeyp("WordDocument");
        }
        if (storage.ahci().ContainsKey(DataStreamName))
        {
            stream3 = storage.ahci().aeyp(DataStreamName);
        }
        // When context.rbt is set, KeyCipher checks the password against context.rbv and the three
        // streams are processed in place, with WordDocument getting 68 as its size argument and
        // the others 0. Streams that were absent stay null, and DecryptStream ignores them.
        if (context.rbt)
        {
            KeyCipher deriver = new KeyCipher();
            if (!deriver.MatchesHash(password, (uint)context.rbv))
            {
                this.ThrowPasswordError(password);
                return;
            }
            this.DecryptStream(stream, false, password);
            this.DecryptStream(stream2, true, password);
            this.DecryptStream(stream3, false, password);
            return;
        }
        BinaryReader binaryReader = new BinaryReader(stream);
        EncryptionVersion version = (EncryptionVersion)binaryReader.ReadInt32();
        if (version == EncryptionVersion.Rc4)
        {
            if (!this.VerifyPassword(binaryReader, password))
            {
                this.ThrowPasswordError(password);
                return;
            }
            this.EncryptStreams(storage, tableName);
            return;
        }
        switch (version)
        {
            case EncryptionVersion.CryptoApi2:
            case EncryptionVersion.CryptoApi3:
            case EncryptionVersion.CryptoApi4:
                break;
            default:
                throw new InvalidOperationException("無法支援的加密版本。加密被損壞或不支持");
        }
        // Rewinds so the header, context.rbv bytes long, is read from the start, including the
        // version just consumed. The bounds check rejects a negative length or one past the stream
        // end before allocating.
        stream.Position = 0L;
        if (context.rbv < 0 || context.rbv > stream.Length)
        {
            throw new InvalidOperationException("無法支援的加密版本。加密被損壞或不支持");
        }
        byte[] array = new byte[context.rbv];

        stream.Read(array, 0, context.rbv);

        EncryptionInfo header = null;
        MemoryStream headerStream = new MemoryStream(array);

        try
        {
            header = new EncryptionInfo(headerStream);
        }
        finally
        {
            if (headerStream != null)
                ((IDisposable)headerStream).Dispose();
        }
        if (!this.VerifyCryptoApiPassword(password, header))
        {
            this.ThrowPasswordError(password);
            return;
        }
        // Each stream is swapped for a new decrypted MemoryStream rather than changed in place;
        // Data is replaced only if it existed.
        storage.ahci()[tableName] = this.DecryptCryptoApiStream(stream, password, header);
        storage.ahci()["WordDocument"] = this.DecryptCryptoApiStream(stream2, password, header);
        if (stream3 == null)
        {
            return;
        }
        storage.ahci()[DataStreamName] = this.DecryptCryptoApiStream(stream3, password, header);
    }

    private void ThrowPasswordError(string password)
    {
        throw new PasswordErrorException("文件需要輸入密碼打開: 請重新輸入密碼。");
    }

    private bool VerifyCryptoApiPassword(string password, EncryptionInfo header)
    {
        CryptoProvider provider = new CryptoProvider(header);
        bool valid;

        try
        {
            valid = provider.VerifyPassword(password);
        }
        finally
        {
            if (provider != null)
            {
                ((IDisposable)provider).Dispose();
            }
        }
        return valid;
    }

    private void DecryptStream(Stream stream, bool isWordDocument, string password)
    {
        if (stream == null)
        {
            return;
        }
        KeyCipher deriver = new KeyCipher();
        byte[] key = deriver.DeriveKeyBlock(password);
        int size;
        if (isWordDocument)
        {
            size = 68;
        }
        else
        {
            size = 0;
        }
        // The cast requires the stream to be a MemoryStream; any other stream type throws
        // InvalidCastException here.
        deriver.ProcessStream(key, (MemoryStream)stream, size);
    }

    /// <summary>
    /// Decrypts source in 16-byte blocks into a new stream. For every 512 bytes it destroys the
    /// previous key and derives a fresh one from the password, the header salt, the block index and
    /// the key size. A short final read is padded with bytes of value 1 and all 16 bytes are
    /// written, so a 1000-byte source yields 1008 bytes: 62 full blocks plus one padded block.
    /// </summary>
    private MemoryStream DecryptCryptoApiStream(Stream source, string password, EncryptionInfo header)
    {
        byte[] array = new byte[16];
        MemoryStream stream = new MemoryStream();
        long length = source.Length;
        int position = 0;
        source.Position = position;
        uint block = 0U;
        CryptoProvider provider = new CryptoProvider(header);
        try
        {
            EncryptionHeader keyInfo = header.Trailer;
            CipherParameters algorithm = header.Payload;
            IntPtr key = provider.DeriveKey(password, keyInfo.Salt, block, algorithm.GetKeySize());
            while (position < length)
            {
                int read = source.Read(array, 0, 16);
                if (read < 16)
                {
                    while (read < 16)
                    {
                        array[read] = 1;
                        read++;
                    }
                }
                array = provider.Decrypt(key, array);
                stream.Write(array, 0, 16);
                position += 16;
                // After 32 blocks, position reaches 512 and block becomes 1, so the next segment
                // uses a new key.
                if (position % 512 == 0)
                {
                    block += 1U;
                    NativeCrypto.CryptDestroyKey(key);
                    key = provider.DeriveKey(password, keyInfo.Salt, block, algorithm.GetKeySize());
                }
            }
            // Releases the key from the final segment before the provider is disposed.
            NativeCrypto.CryptDestroyKey(key);
        }
        finally
        {
            if (provider != null)
            {
                ((IDisposable)provider).Dispose();
            }
        }
        // Rewound so callers read the decrypted data from the start.
        stream.Position = 0L;
        return stream;
    }

    internal void WriteEncryptionHeader(BinaryWriter writer, string password)
    {
        // Writes the version value, followed by the salt and verifier block that VerifyPassword
        // reads back. This also sets passwordKey, which ApplyEncryption needs afterwards.
        writer.Write(0x00010001U);
        this.WriteVerifier(writer, password);
    }

    /// <summary>
    /// Must follow WriteEncryptionHeader or a successful password check on the same instance, since
    /// ResetKey reads passwordKey.
    /// </summary>
    internal void ApplyEncryption(CompoundStorage storage, string tableStreamName)
    {
        this.EncryptStreams(storage, tableStreamName);
    }

    /// <summary>
    /// Header sizes kept in plain form are 52 bytes of the table stream, 68 of WordDocument and
    /// none of Data. A single cipher is shared, but TransformStream re-keys it to block 0 for each
    /// stream.
    /// </summary>
    private void EncryptStreams(CompoundStorage storage, string tableStreamName)
    {
        Rc4Cipher cipher = new Rc4Cipher();
        this.EncryptStream(cipher, storage, tableStreamName, 52);
        this.EncryptStream(cipher, storage, "WordDocument", 68);
        this.EncryptStream(cipher, storage, DataStreamName, 0);
    }

    /// <summary>
    /// Copies the first headerSize bytes, transforms the whole stream, then writes the copy back
    /// over the start, so the header ends up unchanged. A null entry is skipped.
    /// </summary>
    private void EncryptStream(Rc4Cipher cipher, CompoundStorage storage, string streamName, int headerSize)
    {
        Stream stream = storage.ahci()[streamName];
        if (stream == null)
        {
            return;
        }
        byte[] array = new byte[headerSize];
        stream.Position = 0L;
        stream.Read(array, 0, headerSize);
        this.TransformStream(cipher, stream);
        stream.Position = 0L;
        stream.Write(array, 0, headerSize);
    }

    private void TransformStream(Rc4Cipher cipher, Stream stream)
    {
        if (stream == null)
        {
            return;
        }
        stream.Position = 0L;
        uint block = 0U;
        this.ResetKey(cipher, block);
        byte[] array = new byte[16];
        int processed = 0;
        // Each 16-byte chunk is transformed and written back over itself by stepping Position back
        // by the count read. Because 512 is a multiple of 16, processed hits each 512 boundary
        // exactly: after the 32nd chunk, block becomes 1 and the cipher is re-keyed. Only a short
        // final chunk breaks the pattern, and the loop ends right after it.
        while (processed < stream.Length)
        {
            int read = stream.Read(array, 0, array.Length);
            cipher.ahmj(array, read);
            stream.Position -= read;
            stream.Write(array, 0, read);
            processed += read;
            if (processed % 512 == 0)
            {
                block++;
                this.ResetKey(cipher, block);
            }
        }
        stream.Position = 0L;
    }

    /// <summary>
    /// Builds the per-block key input from the first 5 bytes of passwordKey followed by block as 4
    /// bytes in the machine's byte order. Only those 9 bytes are hashed; the zeroed rest of the
    /// buffer is ignored. For block 2 on a little-endian machine, bytes 5 to 8 are 02 00 00 00.
    /// </summary>
    private void ResetKey(Rc4Cipher cipher, uint block)
    {
        byte[] array = new byte[16];
        Array.Copy(this.passwordKey, 0, array, 0, 5);
        Array.Copy(BitConverter.GetBytes(block), 0, array, 5, 4);
        byte[] array2 = DocumentEncryptor.ComputeDigest(array, 9);
        cipher.ahmk(array2);
    }

    /// <summary>
    /// A null password is hashed as an empty string, encoded as UTF-16. The first 5 bytes of that
    /// digest and the 16-byte salt are laid out 16 times in 21-byte runs, filling exactly 336
    /// bytes, and the digest of that buffer becomes passwordKey. The cipher returned is already
    /// keyed for block 0.
    /// </summary>
    private Rc4Cipher CreateCipher(string password, byte[] salt)
    {
        Encoding unicode = Encoding.Unicode;
        string s;
        if (password == null)
        {
            s = "";
        }
        else
        {
            s = password;
        }
        byte[] bytes = unicode.GetBytes(s);
        this.passwordKey = DocumentEncryptor.ComputeDigest(bytes);
        byte[] array = new byte[336L];
        for (int j = 0; j < 16; j++)
        {
            Array.Copy(this.passwordKey, 0, array, j * 21, 5);
            Array.Copy(salt, 0, array, j * 21 + 5, 16);
        }
        this.passwordKey = DocumentEncryptor.ComputeDigest(array);
        Rc4Cipher cipher = new Rc4Cipher();
        this.ResetKey(cipher, 0U);
        return cipher;
    }

    /// <summary>
    /// Reads three 16-byte fields in order: salt, verifier and verifier digest. Both later fields
    /// go through the same cipher one after the other, so the second continues the cipher's state
    /// from the first. The password is accepted when the digest of the first result equals the
    /// first 16 bytes of the second.
    /// </summary>
    private bool VerifyPassword(BinaryReader reader, string password)
    {
        byte[] salt = reader.ReadBytes(16);
        byte[] encryptedVerifier = reader.ReadBytes(16);
        byte[] encryptedVerifierHash = reader.ReadBytes(16);
        Rc4Cipher cipher = this.CreateCipher(password, salt);
        cipher.ahmj(encryptedVerifier, 16);
        cipher.ahmj(encryptedVerifierHash, 16);
        byte[] verifierHash = DocumentEncryptor.ComputeDigest(encryptedVerifier);
        return ByteArrayUtil.BytesEqualPrefix(verifierHash, encryptedVerifierHash, 16);
    }

    /// <summary>
    /// Mirrors VerifyPassword with a random salt and a random verifier. The verifier and then its
    /// digest pass through the cipher into separate buffers, which are written as salt, verifier,
    /// digest.
    /// </summary>
    private void WriteVerifier(BinaryWriter writer, string password)
    {
        byte[] array = this.GenerateRandomBytes(16);
        byte[] array2 = this.GenerateRandomBytes(16);
        Rc4Cipher cipher = this.CreateCipher(password, array);
        byte[] data = new byte[16];
        byte[] data2 = new byte[16];
        cipher.ahmj(array2, data);
        cipher.ahmj(DocumentEncryptor.ComputeDigest(array2), data2);
        writer.Write(array);
        writer.Write(data);
        writer.Write(data2);
    }

    private byte[] GenerateRandomBytes(int count)
    {
        byte[] array = new byte[count];
        this.random.GetBytes(array);
        return array;
    }

    private static byte[] ComputeDigest(byte[] data)
    {
        Md5Hasher digest = new Md5Hasher();
        digest.HashCore(data, (uint)data.Length);
        digest.CompleteHash();
        return digest.Digest();
    }

    /// <summary>
    /// Hashes only the first count bytes; ResetKey uses this to hash 9 of its 16 bytes.
    /// </summary>
    private static byte[] ComputeDigest(byte[] data, int count)
    {
        Md5Hasher digest = new Md5Hasher();
        digest.HashCore(data, (uint)count);
        digest.CompleteHash();
        return digest.Digest();
    }

    public DocumentEncryptor()
    {
    }


    private const string WordDocumentStreamName = "WordDocument";

    private const string DataStreamName = "Data";

    private const string TableStreamName = "1Table";

    private const string SummaryInformationStreamName = "\u0005SummaryInformation";

    private const string DocumentSummaryInformationStreamName = "\u0005DocumentSummaryInformation";

    /// <summary>
    /// Source of the random salt and verifier bytes written by WriteVerifier.
    /// </summary>
    private readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

    /// <summary>
    /// CreateCipher sets this first to the password digest and then to the salted digest, and
    /// ResetKey reads it on every re-key. It is null until a verifier has been read or written.
    /// </summary>
    private byte[] passwordKey;
}
