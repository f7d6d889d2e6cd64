using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

internal class DocumentEncryptor
{
    /// <summary>
    /// Accepts only the Rc4 version. A wrong password raises a plain Exception, the CryptoApi
    /// values raise NotSupportedException and any other value raises InvalidOperationException.
    /// </summary>
    internal void ValidateDocumentPassword(CompoundFile2 documentHandle, string tableName, string password)
    {
        System.IO.Stream stream = documentHandle.Root().aews(tableName);
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        EncryptionVersion type = new EncryptionVersion();
        // The reader stays just past these 4 bytes, so InitializeCrypt reads the 48-byte salt and
        // verifier block that follows.
        type = (EncryptionVersion)reader.ReadInt32();
        switch (type)
        {
            case EncryptionVersion.Rc4:
                {
                    if (!this.InitializeCrypt(reader, password))
                        throw new Exception("Invalid Password: " + password);
                    // InitializeCrypt has just set the salt field, which the stream transform
                    // needs for every block key.
                    this.EncryptHeader(documentHandle, tableName);
                }
                break;
            case EncryptionVersion.CryptoApi2:
            case EncryptionVersion.CryptoApi3:
            case EncryptionVersion.CryptoApi4:
                throw new NotSupportedException("Encryption version is not supported");
            default:
                throw new InvalidOperationException("Invalid Word file - Encryption flag");
        }
    }

    /// <summary>
    /// Any of the table, WordDocument and Data streams may be missing, in which case its local
    /// stays null.
    /// </summary>
    internal void ApplyPasswordToStreams(CompoundFile2 documentHandle, DocumentContext4 wordDoc, string password)
    {
        string tableName = wordDoc.rbv();
        System.IO.Stream table = null;	// table stream
        System.IO.Stream mainStream = null;	// WordDocument
        System.IO.Stream data = null;	// Data
        if (documentHandle.Root().ContainsKey(tableName))
        {
            table = documentHandle.Root().aews(wordDoc.rbv());
        }
        if (documentHandle.Root().ContainsKey(cryptHandle))
        {
            mainStream = documentHandle.Root().aews(cryptHandle);
        }
        if (documentHandle.Root().ContainsKey(document))
        {
            data = documentHandle.Root().aews(document);
        }

        // The XOR path checks the password with abza against raa before changing the three streams
        // in place; Decrypt skips any stream that is null.
        if (wordDoc.qzy)
        {
            XorObfuscator crypt = new XorObfuscator();
            if (!crypt.abza(password, (uint)wordDoc.raa))
            {
                PasswordError(password);
                return;
            }
            this.Decrypt(table, false, password);
            this.Decrypt(mainStream, true, password);
            this.Decrypt(data, false, password);
            return;
        }

        // Outside the XOR path the table stream must exist, since a null stream makes the
        // BinaryReader constructor throw ArgumentNullException.
        System.IO.BinaryReader reader = new System.IO.BinaryReader(table);
        EncryptionVersion type = new EncryptionVersion();
        type = (EncryptionVersion)reader.ReadInt32();
        switch (type)
        {
            case EncryptionVersion.Rc4:
                if (!this.InitializeCrypt(reader, password))
                {
                    PasswordError(password);
                    return;
                }
                this.EncryptHeader(documentHandle, tableName);
                return;
            case EncryptionVersion.CryptoApi2:
            case EncryptionVersion.CryptoApi3:
            case EncryptionVersion.CryptoApi4:
                {
                    // The reader has already consumed the version, so the table is rewound and its
                    // first raa bytes, version included, are parsed as the EncryptionHeader.
                    table.Position = 0;
                    byte[] headerData = new byte[wordDoc.raa];
                    table.Read(headerData, 0, wordDoc.raa);
                    EncryptionHeader header = null;
                    using (MemoryStream headerStream = new MemoryStream(headerData))
                    {
                        header = new EncryptionHeader(headerStream);
                    }
                    if (!this.VerifyPassword(password, header))
                    {
                        PasswordError(password);
                        return;
                    }
                    // Unlike the Rc4 and XOR paths, which change streams in place, this path
                    // replaces the root entries with new MemoryStreams; Data is replaced only when
                    // it was present.
                    documentHandle.Root()[tableName] = this.Decrypt(table, password, header);
                    documentHandle.Root()[cryptHandle] = this.Decrypt(mainStream, password, header);
                    if (data != null)
                    {
                        documentHandle.Root()[document] = this.Decrypt(data, password, header);
                    }
                }
                return;
            default:
                throw new InvalidOperationException("Invalid Word file - Encryption flag");
        }
    }

    /// <summary>
    /// Stream names used as keys into the compound file root.
    /// </summary>
    private const string cryptHandle = "WordDocument";
    private const string document = "Data";
    private const string wordDoc = "1Table";
    private const string summaryInformation = "\u0005SummaryInformation";
    private const string documentSummaryInformation = "\u0005DocumentSummaryInformation";

    /// <summary>
    /// Digest from EncryptHeader(string, byte[]); EncryptMetadata takes its first 5 bytes for every
    /// block key, so it is null until InitializeCrypt has run.
    /// </summary>
    private byte[] salt;

    /// <summary>
    /// Always throws, so no caller continues past it.
    /// </summary>
    private void PasswordError(string password)
    {
        throw new WelriTec.PasswordErrorException("Invalid Password: " + password);
    }

    /// <summary>
    /// Builds a provider from the header's accc and accg values and returns its password check; the
    /// provider is disposed afterward.
    /// </summary>
    private bool VerifyPassword(string password, EncryptionHeader info)
    {
        using (CryptoApiProvider provider = new CryptoApiProvider(info.accc(), info.accg()))
        {
            return provider.__n5feceb66ffc86f38d952786c(password);
        }
    }

    private void Decrypt(System.IO.Stream encryptedStream, bool isWordDocument, string password)
    {
        if (encryptedStream == null)
            return;

        XorObfuscator crypt = new XorObfuscator();

        byte[] buffer = crypt.abzc(password);
        // The third argument to abza is 68 for the WordDocument stream and 0 for the others.
        int length = isWordDocument ? 68 : 0;

        crypt.abza(buffer, encryptedStream, length);
    }

    /// <summary>
    /// Reads the stream from offset 0 in 16-byte chunks, passes each with the current key handle to
    /// the provider and appends 16 bytes per chunk to a new MemoryStream, which is rewound before
    /// return.
    /// </summary>
    private System.IO.MemoryStream Decrypt(System.IO.Stream encryptedStream, string password, EncryptionHeader info)
    {
        byte[] readBuffer = new byte[16];
        MemoryStream decrypted = new MemoryStream();
        long stream_length;
        stream_length = encryptedStream.Length;

        int pos = 0; // read data from beginning
        encryptedStream.Position = pos;

        uint decryptBlock = 0;

        using (CryptoApiProvider provider = new CryptoApiProvider(info.accc(), info.accg()))
        {
            HashInfo hash = info.accg();
            CipherInfo cipher = info.accc();
            IntPtr key = provider.__n5feceb66ffc86f38d952786c(password, hash.acav(), decryptBlock, cipher.acbt());

            while (pos < stream_length)
            {
                int readCount = encryptedStream.Read(readBuffer, 0, 16);
                for (int i = readCount; i < 16; i++)
                {
                    readBuffer[i] = 1;
                }

                readBuffer = provider.__n5feceb66ffc86f38d952786c(key, readBuffer);
                decrypted.Write(readBuffer, 0, 16);
                pos += 16;

                // a new key is derived every 512 bytes
                if (pos % 512 == 0)
                {
                    // The old key handle is released with CryptDestroyKey before the next block's
                    // key replaces it; after 32 chunks pos is 512 and block 1 begins.
                    decryptBlock++;
                    CryptoApiNative.CryptDestroyKey(key);
                    key = provider.__n5feceb66ffc86f38d952786c(password, hash.acav(), decryptBlock, cipher.acbt());
                }
            }

            CryptoApiNative.CryptDestroyKey(key);
        }

        decrypted.Position = 0;
        return decrypted;
    }


    /// <summary>
    /// Writes 4 bytes and then the 48-byte block from InitializeCrypt, 52 bytes in all, the same
    /// count EncryptHeader leaves unchanged at the start of the table stream.
    /// </summary>
    internal void WritePasswordHeader(System.IO.BinaryWriter binaryWriter, string password)
    {
        binaryWriter.Write((uint)0x00010001);

        InitializeCrypt(binaryWriter, password);
    }

    /// <summary>
    /// Must follow WritePasswordHeader or a password check, because the transform reads the salt
    /// field those calls set.
    /// </summary>
    internal void EncryptDocument(CompoundFile2 documentHandle, string tableName)
    {
        EncryptHeader(documentHandle, tableName);
    }

    /// <summary>
    /// One Rc4Cipher serves all three streams; EncryptStream keys it for block 0 at the start of
    /// each stream.
    /// </summary>
    private void EncryptHeader(CompoundFile2 documentHandle, string tableName)
    {
        Rc4Cipher docStream = new Rc4Cipher();

        EncryptHeader(docStream, documentHandle, tableName, 52);
        EncryptHeader(docStream, documentHandle, "0Table", 68);
        EncryptHeader(docStream, documentHandle, "Data", 0);
    }

    /// <summary>
    /// A stream absent from the root is skipped; one that is present but not a MemoryStream makes
    /// the cast throw InvalidCastException. The prefix is saved, the whole stream is transformed
    /// and the prefix is written back, so block numbers still count from offset 0.
    /// </summary>
    private void EncryptHeader(Rc4Cipher docStream, CompoundFile2 documentHandle, string stgname, int bytesToSkip)
    {
        System.IO.Stream encryptedStream = (System.IO.MemoryStream)documentHandle.Root()[stgname];
        if (encryptedStream == null)
        {
            return;
        }
        byte[] fib = new byte[bytesToSkip];
        encryptedStream.Position = 0; // we start encryption right away
        encryptedStream.Read(fib, 0, bytesToSkip);

        EncryptStream(docStream, encryptedStream);

        // the header is restored as plain text
        encryptedStream.Position = 0;
        encryptedStream.Write(fib, 0, bytesToSkip);
    }

    /// <summary>
    /// Each 16-byte read goes through ahkk and is written back over the same bytes by stepping
    /// Position back by the count read. Every 512 bytes (32 full chunks) blockNum advances and the
    /// cipher is re-keyed. A final short read, say 10 bytes, ends the loop because readCnt then
    /// reaches Length.
    /// </summary>
    private void EncryptStream(Rc4Cipher docStream, System.IO.Stream dataStream)
    {
        uint blockNum;
        byte[] readBuffer;
        int readCnt = 0;
        int lenRemaining;
        if (dataStream == null)
            return;

        dataStream.Position = 0;
        blockNum = 0;
        EncryptMetadata(docStream, blockNum);
        readBuffer = new byte[16];
        readCnt = 0;
        while (readCnt < dataStream.Length)
        {
            lenRemaining = dataStream.Read(readBuffer, 0, readBuffer.Length);
            docStream.ahkk(readBuffer, lenRemaining);
            dataStream.Position -= lenRemaining;
            dataStream.Write(readBuffer, 0, lenRemaining);
            readCnt += lenRemaining;
            if (readCnt % 512 == 0)
            {
                // By spec, we increment the block every 512 bytes
                blockNum++;
                EncryptMetadata(docStream, blockNum);
            }
        }
        dataStream.Position = 0;
    }

    /// <summary>
    /// The first 5 salt bytes plus the 4-byte block number from BitConverter, in machine byte
    /// order, make 9 bytes, and only those 9 are digested; block 2 on a little-endian machine gives
    /// the salt bytes then 02 00 00 00.
    /// </summary>
    private void EncryptMetadata(Rc4Cipher docStream, uint blockNum)
    {
        byte[] bbHeader = new byte[16];
        System.Array.Copy(this.salt, 0, bbHeader, 0, 5);
        System.Array.Copy(System.BitConverter.GetBytes(blockNum), 0, bbHeader, 5, 4);
        docStream.ahkl(getDigest(bbHeader, 9));
    }

    /// <summary>
    /// The UTF-16 password bytes (null counts as empty) are digested. Sixteen 21-byte copies of the
    /// first 5 digest bytes plus 16 salt bytes then fill the 336-byte buffer (16 x 21), and its
    /// digest replaces the salt field. The returned cipher is keyed for block 0.
    /// </summary>
    private Rc4Cipher EncryptHeader(string password, byte[] saltData)
    {
        System.Text.Encoding encoding = System.Text.Encoding.Unicode;

        byte[] temp = encoding.GetBytes(password == null ? "" : password);
        this.salt = getDigest(temp);

        byte[] scratchBuf = new byte[336];
        for (int i = 0; i < 16; i++)
        {
            System.Array.Copy(salt, 0, scratchBuf, i * 21, 5);
            System.Array.Copy(saltData, 0, scratchBuf, i * 21 + 5, 16);
        }

        this.salt = getDigest(scratchBuf);
        Rc4Cipher docStream = new Rc4Cipher();
        EncryptMetadata(docStream, 0);
        return docStream;
    }

    private bool InitializeCrypt(System.IO.BinaryReader reader, string password)
    {
        // The salt, the verifier and the verifier's digest, in the order InitializeCrypt(writer)
        // writes them.
        byte[] readerData = reader.ReadBytes(16);
        byte[] arr = reader.ReadBytes(16);
        byte[] readMD5Data = reader.ReadBytes(16);

        Rc4Cipher docStream = EncryptHeader(password, readerData);
        // The verifier and then its digest pass through the same cipher instance, in the writer's
        // order.
        docStream.ahkk(arr, 16);
        docStream.ahkk(readMD5Data, 16);

        // The password matches when the digest of the recovered verifier equals the recovered
        // digest over 16 bytes.
        return ArrayComparer.ddk(getDigest(arr), readMD5Data, 16);
    }

    /// <summary>
    /// Makes a random 16-byte salt and verifier and writes the salt, the transformed verifier and
    /// the transformed digest as the 48 bytes InitializeCrypt(reader) reads back; it also resets
    /// the salt field.
    /// </summary>
    private void InitializeCrypt(System.IO.BinaryWriter writer, string password)
    {
        byte[] data = getNewSalt(16);
        byte[] arr = getNewSalt(16);

        Rc4Cipher docStream = EncryptHeader(password, data);
        byte[] result1 = new byte[16];
        byte[] result2 = new byte[16];
        docStream.ahkk(arr, result1);
        docStream.ahkk(getDigest(arr), result2);
        writer.Write(data);
        writer.Write(result1);
        writer.Write(result2);
    }

    private byte[] getNewSalt(int size)
    {
        byte[] arr = new byte[size];
        rndm.GetBytes(arr);
        return arr;
    }

    readonly System.Security.Cryptography.RandomNumberGenerator rndm = System.Security.Cryptography.RandomNumberGenerator.Create();

    /// <summary>
    /// A new Sha1Hasher per call keeps each digest independent of earlier ones.
    /// </summary>
    private static byte[] getDigest(byte[] data)
    {
        Sha1Hasher m = new Sha1Hasher();
        m.lal(data, data.Length);
        m.lam();
        return m.lak();
    }

    /// <summary>
    /// Digests only the first length bytes; EncryptMetadata passes 9 of its 16.
    /// </summary>
    private static byte[] getDigest(byte[] data, int length)
    {
        Sha1Hasher m = new Sha1Hasher();
        m.lal(data, length);
        m.lam();
        return m.lak();
    }
}
