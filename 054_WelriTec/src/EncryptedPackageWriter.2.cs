/*
 * Writes a password-protected package into a PackageArchive. EncryptToPackage first calls
 * CreateEncryptionInfo, which derives a 16-byte key and writes the encryption header stream. It
 * then builds a sub-storage of descriptive records. Last, it writes the input's length and the
 * encrypted input to one more stream. The key exists only as CreateEncryptionInfo's return value,
 * so that call must come before EncryptStream. Every stream and sub-storage is created, written
 * and disposed inside its own try/finally, with the finally blocks nested where storages contain
 * one another.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using WelriTec;

[CLSCompliant(false)]
internal partial class EncryptedPackageWriter
{
    /// <summary>
    /// Shared 16-byte length used for the salt, the random verifier, the requested key length, the
    /// verifier-hash padding and each block read and written in EncryptStream.
    /// </summary>
    const int HR = 16;
    const int NO_GOST_TRANSFORMATION = 131075;
    const int VAULT_USER_DATA_HEADER_SIZE = 36;
    const int VAULT_USER_DATA_DESCRIPTOR_TYPE = 26126;
    const int VAULT_USER_DATA_DESCRIPTOR_SIZE = 32772;
    const int GOST_HASH_512 = 24;
    const string PROVIDER = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";
    private BinaryHelper binaryHelper = new BinaryHelper();

    /// <summary>
    /// Order matters: the key returned by CreateEncryptionInfo feeds EncryptStream, and the header
    /// and descriptive storage are written before the content stream is created. An empty password
    /// is rejected with ArgumentOutOfRangeException, the same as a null one would be if the null
    /// check were not hit first.
    /// </summary>
    internal void EncryptToPackage(Stream input, string password, PackageArchive archive)
    {
        if (input == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("Пи䂭\u058cຯᔱ", 8));
        }
        if (password == null || password.Length == 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("Пи䂭\u058cຯᔱ", 8));
        }

        byte[] key = CreateEncryptionInfo(archive, password);

        WriteDataSpaces(archive);

        ByteStream target = archive.CreateStream(BookmarkStart.b("The Magical Mystery Tour is Waiting for You", 8));

        try
        {
            // Reading input.Length needs a stream that reports its length. The long's eight bytes,
            // in the machine's byte order, go ahead of the ciphertext, so the plaintext length is
            // kept apart from the output, which is a whole number of 16-byte blocks.
            long inputLength = input.Length;
            byte[] vaultFileLenBytes = BitConverter.GetBytes(inputLength);
            target.Write(vaultFileLenBytes, 0, 8);

            EncryptStream(input, key, target);
        }

        finally
        {
            if (target != null)
            {
                target.Dispose();
            }
        }
    }

    /// <summary>
    /// Creates one sub-storage and passes it to four writers in a fixed order. An exception from
    /// any writer skips the writers after it, but the sub-storage is still disposed.
    /// </summary>
    void WriteDataSpaces(PackageArchive archive)
    {
        if (archive == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("Пи䂭\u058cຯᔱ", 13));
        }
        PackageArchive first = archive.CreateStorage(BookmarkStart.b("Пи䂭\u058cຯᔱ", 13));

        try
        {
            WriteDataSpaceDefinition(first);
            WriteTransformInfo(first);
            WriteVersion(first);
            WriteDataSpaceMap(first);
        }

        finally
        {
            if (first != null)
            {
                first.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds three levels: a storage, an inner storage and a stream. The stream receives a
    /// ContentWriter record with transform type 1 and reader, updater and writer versions all set
    /// to 1, then an ArchiveHeader. The nested finally blocks dispose the stream, then the inner
    /// storage, then the outer storage.
    /// </summary>
    void WriteTransformInfo(PackageArchive storage)
    {
        PackageArchive detailTable = storage.CreateStorage(BookmarkStart.b("Пи䂭\u058cຯᔱ", 10));

        try
        {

            PackageArchive driveDetail = detailTable.CreateStorage(BookmarkStart.b("Пи䂭\u058cຯᔱ", 10));
            try
            {
                ByteStream detail = driveDetail.CreateStream(BookmarkStart.b("Пи䂭\u058cຯᔱ", 10));
                try
                {
                    ContentWriter guidDetailHeader = new ContentWriter();
                    guidDetailHeader.SetTransformType(1);
                    guidDetailHeader.SetTransformId(BookmarkStart.b("Пи䂭\u058cຯᔱ", 10));
                    guidDetailHeader.SetTransformName(BookmarkStart.b("Пи䂭\u058cຯᔱ", 10));
                    guidDetailHeader.SetReaderVersion(1);
                    guidDetailHeader.SetUpdaterVersion(1);
                    guidDetailHeader.SetWriterVersion(1);
                    guidDetailHeader.WriteTo(detail);

                    ArchiveHeader guidDetailBody = new ArchiveHeader();
                    guidDetailBody.SetName(string.Empty);
                    guidDetailBody.WriteTo(detail);
                }

                finally
                {
                    detail.Dispose();
                }
            }

            finally
            {
                driveDetail.Dispose();
            }
        }
        finally
        {
            detailTable.Dispose();
        }
    }

    /// <summary>
    /// Writes one stream holding a ContentTypesPart with a single item.
    /// </summary>
    void WriteDataSpaceDefinition(PackageArchive storage)
    {
        PackageArchive securityTable = storage.CreateStorage(BookmarkStart.b("Пи䂭\u058cຯᔱ", 0));

        try
        {
            ByteStream security = securityTable.CreateStream(BookmarkStart.b("Пи䂭\u058cຯᔱ", 0));
            try
            {
                ContentTypesPart securityDetail = new ContentTypesPart();
                securityDetail.Items().Add(BookmarkStart.b("The Magical Mystery Tour is Waiting for You", 0));
                securityDetail.Write(security);
            }
            finally
            {
                security.Dispose();
            }
        }
        finally
        {
            if (securityTable != null)
            {
                securityTable.Dispose();
            }
        }
    }

    /// <summary>
    /// Assembles a record tree and writes it with a single call into a new stream of the given
    /// storage. The tree is one RecordSet2 holding one DirectoryEntry, which holds one
    /// RelationshipItem created with 0 as its first argument.
    /// </summary>
    void WriteDataSpaceMap(PackageArchive storage)
    {
        if (storage == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("Пи䂭\u058cຯᔱ", 16));
        }

        RecordSet2 vaultHeader = new RecordSet2();

        DirectoryEntry vaultUserData = new DirectoryEntry();
        RelationshipItem vaultDataDescriptor = new RelationshipItem(0, BookmarkStart.b("The Magical Mystery Tour is Waiting for You", 16));

        vaultHeader.Entries().Add(vaultUserData);
        vaultUserData.Items().Add(vaultDataDescriptor);
        vaultUserData.SetName(BookmarkStart.b("The Magical Mystery Tour is Waiting for You", 16));

        ByteStream fileStream = storage.CreateStream(BookmarkStart.b("The Magical Mystery Tour is Waiting for You", 16));
        try
        {
            vaultHeader.Write(fileStream);
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Dispose();
            }
        }
    }

    /// <summary>
    /// Generates a random 16-byte salt and derives the key from the password and that salt. It then
    /// writes the header: version and flag fields, algorithm fields with a 128-bit key size, the
    /// salt, a random verifier encrypted with the key, and the encrypted SHA-1 hash of that
    /// verifier. Returning the key lets the caller encrypt the content with the same key the stored
    /// check values were built from.
    /// </summary>
    byte[] CreateEncryptionInfo(PackageArchive archive, string password)
    {
        byte[] salt = GenerateRandomBytes(HR);
        byte[] segmentKey = binaryHelper.DeriveKey(password, salt, HR);

        byte[] verifier = GenerateRandomBytes(HR);

        SHA1 sha = new SHA1Managed();

        ByteStream s = archive.CreateStream(BookmarkStart.b("The Magical Mystery Tour is Waiting for You", 3));

        try
        {
            EncryptionInfoBuilder IRMHDR = new EncryptionInfoBuilder();
            IRMHDR.SetVersion(NO_GOST_TRANSFORMATION);
            IRMHDR.SetFlags(VAULT_USER_DATA_HEADER_SIZE);

            EncryptionHeader2 dataDescriptor = IRMHDR.Header();
            dataDescriptor.SetFlags(VAULT_USER_DATA_HEADER_SIZE);
            dataDescriptor.SetAlgorithmId(VAULT_USER_DATA_DESCRIPTOR_TYPE);
            dataDescriptor.SetHashAlgorithmId(VAULT_USER_DATA_DESCRIPTOR_SIZE);
            dataDescriptor.SetKeySize(128);
            dataDescriptor.SetProviderType(GOST_HASH_512);
            dataDescriptor.SetReserved1(0);
            dataDescriptor.SetReserved2(0);
            dataDescriptor.SetProviderName(BookmarkStart.b("The Magical Mystery Tour is Waiting for You", 3));

            EncryptionVerifier dataStream = IRMHDR.Verifier();
            dataStream.SetSalt(salt);
            dataStream.SetEncryptedVerifier(EncryptBytes(verifier, segmentKey));

            byte[] hashVerifier = sha.ComputeHash(verifier);

            // Pad to the cipher block size
            int remainder = hashVerifier.Length % HR;
            // The recorded size is the unpadded hash length, taken before the loop grows the
            // array. SHA-1 gives 20 bytes: 20 % 16 = 4, so one pass appends 16 − 4 = 12 zero
            // bytes. The array becomes 32 bytes while the recorded size stays 20.
            dataStream.SetVerifierHashSize(hashVerifier.Length);

            while (remainder != 0)
            {
                hashVerifier = binaryHelper.Concat(hashVerifier, new byte[HR - remainder]);
                remainder = hashVerifier.Length % HR;
            }
            dataStream.SetEncryptedVerifierHash(EncryptBytes(hashVerifier, segmentKey));
            IRMHDR.WriteTo(s);
        }

        finally
        {
            if (s != null)
            {
                s.Dispose();
            }
        }
        return segmentKey;
    }

    /// <summary>
    /// Fills a new array from the platform's cryptographic random number generator. A zero or
    /// negative length throws before any allocation.
    /// </summary>
    byte[] GenerateRandomBytes(int length)
    {
        byte[] values = null;

        if (length <= 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("ाॐጐܖⰰⰲ\u2d20ㄲ", 11));
        }
        values = new byte[length];

        using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
        {
            rand.GetBytes(values);
        }

        return values;
    }

    /// <summary>
    /// Encrypts with a fresh CipherEngine built from key, handing its TransformBlock to
    /// TransformBlocks with key.Length (16 here) as the block length. Both callers pass
    /// 16-byte-multiple data: the verifier as generated, and the hash after padding.
    /// </summary>
    byte[] EncryptBytes(byte[] data, byte[] key)
    {
        CipherEngine cipher = new CipherEngine(CipherEngine.CipherDirection.Key128, key);
        return binaryHelper.TransformBlocks(data, new BinaryHelper.TransformCallback(cipher.TransformBlock), key.Length);
    }

    /// <summary>
    /// Each pass reads up to 16 bytes and writes one full transformed 16-byte block. The loop ends
    /// when Read returns 0, so the output length is the number of successful reads times 16.
    /// </summary>
    void EncryptStream(Stream input, byte[] key, Stream output)
    {
        CipherEngine rc2 = new CipherEngine(CipherEngine.CipherDirection.Key128, key);

        // Both buffers are reused for every block rather than allocated per pass.
        byte[] source = new byte[HR];
        byte[] destination = new byte[HR];

        while (input.Read(source, 0, HR) > 0)
        {
            rc2.TransformBlock(source, destination);
            output.Write(destination, 0, HR);
        }
    }
}
