/*
 * Encrypts a workbook stream with AES-128 under a password and writes the result, plus the
 * descriptive streams around it, into a compound storage. The public entry point first derives the
 * key, and that step also writes the key-verifier header stream. It then writes the data-space
 * storage and finally the package stream, which holds an 8-byte length prefix followed by the
 * encrypted blocks. The key is handed from CreateEncryptionKey to WriteEncryptedStream as a return
 * value. The class keeps no instance state, only constants.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class OldExcell
{
    /// <summary>
    /// Every crypto size here is 16 bytes: the salt, the requested key length, the verifier, the
    /// read/encrypt unit and the padding boundary for the verifier hash.
    /// </summary>
    internal const int BlockSize = 16;
    /// <summary>
    /// The header constants below are written as given into the encryption header built in
    /// CreateEncryptionKey; the flags value is set both on the encryptor and on its header.
    /// </summary>
    private const int VersionInfo = 0x00020003;
    private const int EncrHeaderFlagsAES = 0x00000024;
    private const int AlgIdAES128 = 0x0000660E;
    private const int AlgIdHashSHA1 = 0x00008004;
    private const int ProviderTypeAES = 0x00000018;
    private const string ProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";

    /// <summary>
    /// Encrypts the and write workbook stream.
    /// </summary>
    /// <param name="workbookStream">The workbook stream.</param>
    /// <param name="password">The password.</param>
    /// <param name="storage">The storage to write into.</param>
    public virtual void EncryptAndWriteWorkbookStream(Stream workbookStream, string password, CompoundStorage storage)
    {
        // Null and empty passwords are both rejected before anything is written to the storage.
        if( workbookStream == null )
            throw new ArgumentNullException(CellsColor.b("\x0012\x0018\x000a\x0011\x0010\x000b", 2));
        if( password == null )
            throw new ArgumentOutOfRangeException(CellsColor.b("\x0012\x0018\x000a\x0011\x0010\x000b\x0018\x0017\x0011\x0017\x0020", 2));
        if (password.Length == 0)
            throw new ArgumentOutOfRangeException(CellsColor.b("\x0012\x0018\x000a\x0011\x0010\x000b\x0018\x0017\x0011\x0017\x0020", 2));

        // The key has to exist before the package is encrypted, and creating it also writes the
        // verifier stream, so it runs first.
        byte[] key = CreateEncryptionKey(storage, password);

        WriteDataSpaces(storage);
        using (BufferStream encryptedPackageStream = storage.CreateStream(CellsColor.b("\x0012\x0018\x0015\x0002\x001a\x001f\x000e\x0018\x0015\x001b\x0018\x0019\x0019\x0016\x0001", 2)))
        {
            // The prefix is the plain length as an 8-byte Int64 in the machine's byte order, and
            // it lets a reader drop the padding. For a 40-byte workbook whose reads fill each
            // block, the prefix is 40 and three 16-byte blocks (48 bytes) follow.
            long length = workbookStream.Length;
            byte[] buffer = BitConverter.GetBytes(length);
            encryptedPackageStream.Write(buffer, 0, 8);

            WriteEncryptedStream(workbookStream, key, encryptedPackageStream);
        }
    }

    /// <summary>
    /// Creates one sub-storage and fills it in a fixed order: definitions, transform, encryption
    /// info, then the map. The storage is disposed when the block exits.
    /// </summary>
    private void WriteDataSpaces(CompoundStorage storage)
    {
        if (storage == null)
            throw new ArgumentNullException(CellsColor.b("", 13));

        using (CompoundStorage dataSpacesStorage = storage.CreateStorage(CellsColor.b("\x0012\x0018\x0011\x0012\x0019\x0013\x0016\x0001", 13)))
        {
            WriteStorageEntries(dataSpacesStorage);
            WriteEncryptedStreams(dataSpacesStorage);
            WriteEncryptionInfoStream(dataSpacesStorage);
            WriteDataSpaceInfo(dataSpacesStorage);
        }
    }

    /// <summary>
    /// Gives an EncryptionInfoWriter its own stream and lets it serialize itself there with default
    /// settings.
    /// </summary>
    protected void WriteEncryptionInfoStream(CompoundStorage storage)
    {
        if (storage == null)
            throw new ArgumentNullException(CellsColor.b("", 16));

        using (BufferStream encryptionInfoStream = storage.CreateStream(CellsColor.b("\x0012\x0018\x0010\x0018\x0011\x0012\x0019\x0013\x0016\x0001", 16)))
        {
            EncryptionInfoWriter encryption = new EncryptionInfoWriter();
            encryption.Write(encryptionInfoStream);
        }
    }

    /// <summary>
    /// Three levels are nested: the transform-info storage, a storage inside it and a primary
    /// stream inside that. The stream gets a header record with index 1 and width, height and depth
    /// of 1, followed by a stream entry.
    /// </summary>
    protected void WriteEncryptedStreams(CompoundStorage storage)
    {
        using (CompoundStorage transformInfoStorage = storage.CreateStorage(CellsColor.b("\x0012\x0018\x0015\x0002\x001a\x0014\x0014\x0015\x001a\x001b\x0019", 12)))
        using (CompoundStorage transformStorage = transformInfoStorage.CreateStorage(CellsColor.b("\x0012\x0018\x0011\x0020\x0016\x0016\x0019\x001e\x0019\x001c", 12)))
        using (BufferStream transformPrimaryStream = transformStorage.CreateStream(CellsColor.b("\x0012\x0018\x0015\x0002\x001b\x001c\x000f\x0018\x001a\x001f\x000e\x0018\x0015\x001b\x0018", 12)))
        {
            StyleRecord2 transformHeader = new StyleRecord2();
            transformHeader.Index = 1;
            transformHeader.Title = CellsColor.b("\x0012\x0018\x0011\x0020\x0016\x0016\x0019\x001e\x0019\x001c\x0019\x0019\x0019\x0016\x0001", 12);
            transformHeader.Note = CellsColor.b("", 12);
            transformHeader.Width = 1;
            transformHeader.Height = 1;
            transformHeader.Depth = 1;
            transformHeader.WriteTo(transformPrimaryStream);

            StreamEntryWriter entryWriter = new StreamEntryWriter();
            entryWriter.Name = CellsColor.b("", 12);
            entryWriter.Write(transformPrimaryStream);
        }
    }

    /// <summary>
    /// Writes a single definition stream inside its own sub-storage, and that definition lists
    /// exactly one name.
    /// </summary>
    protected void WriteStorageEntries(CompoundStorage storage)
    {
        using (CompoundStorage dataSpaceInfoStorage = storage.CreateStorage(CellsColor.b("\x0012\x0018\x0015\x0002\x001a\x001f\x000e\x0018\x0015\x001b\x0018\x001b\x001c\x0011\x0018\x0019\x001a\x0011\x0010\x001f\x0011\x0024\x000b", 3)))
        using (BufferStream dataSpaceDefinitionStream = dataSpaceInfoStorage.CreateStream(CellsColor.b("\x0012\x0018\x0011\x0014\x0015\x001b\x001a\x0018\x0002\x0014\x001f\x0017\x001e\x0016\x0016\x0019\x001e\x0019\x001c", 3)))
        {
            StorageEntry dataSpaceDefinition = new StorageEntry();
            dataSpaceDefinition.Names.Add(CellsColor.b("\x0012\x0018\x0011\x0002\x001a\x0019\x001a\x0016\x000d\x0019\x0013\x0012\x0019\x0013", 3));
            dataSpaceDefinition.Write(dataSpaceDefinitionStream);
        }
    }

    /// <summary>
    /// Builds a map that holds one transform info with one entry, whose index is 0, and then writes
    /// the map into its own stream.
    /// </summary>
    protected void WriteDataSpaceInfo(CompoundStorage storage)
    {
        if (storage == null)
            throw new ArgumentNullException(CellsColor.b("", 3));

        DataSpaceInfo dataSpaceMap = new DataSpaceInfo();
        TransformInfo mapEntry = new TransformInfo();
        TransformEntry referenceComponent = new TransformEntry(0, CellsColor.b("\x0012\x0018\x0011\x0002\x001a\x0017\x0010\x0018\x0015\x001b\x0018\x0019\x0019\x0016\x0001", 3));
        dataSpaceMap.Transforms.Add(mapEntry);
        mapEntry.Entries.Add(referenceComponent);
        mapEntry.Name = CellsColor.b("\x0012\x0018\x0011\x0002\x001a\x0017\x0010\x0018\x0015\x001b\x0018\x0019\x0019", 3);

        using (BufferStream dataSpaceMapStream = storage.CreateStream(CellsColor.b("\x0012\x0018\x0011\x0012\x0019\x0016\x0014\x0014\x0011\x0019", 3)))
        {
            dataSpaceMap.Write(dataSpaceMapStream);
        }
    }

    /// <summary>
    /// Returns the key used for the workbook body. The salt and the verifier come from the random
    /// generator, and the key comes from the password and the salt.
    /// </summary>
    protected virtual byte[] CreateEncryptionKey(CompoundStorage storage, string password)
    {
        byte[] salt = GenerateRandomBytes(BlockSize);
        byte[] key = CryptoHelper.DeriveKey(password, salt, BlockSize);
        byte[] verifier = GenerateRandomBytes(BlockSize);
        SHA1 sha1 = new SHA1CryptoServiceProvider();

        using (BufferStream encryptionInfoStream = storage.CreateStream(CellsColor.b("\x0012\x0018\x0015\x0002\x000d\x0018\x0013\x001c\x0013\x000e\x0011\x0015\x0002", 1)))
        {
            CryptoApiEncryptor encryptor = new CryptoApiEncryptor();
            encryptor.Version = VersionInfo;
            encryptor.Flags = EncrHeaderFlagsAES;

            CipherParameters header = encryptor.Header;
            header.Flags = EncrHeaderFlagsAES;
            header.AlgorithmId = AlgIdAES128;
            header.HashAlgorithmId = AlgIdHashSHA1;
            header.KeySize = 128;
            header.ProviderType = ProviderTypeAES;
            header.Reserved1 = 0;
            header.Reserved2 = 0;
            header.ProviderName = CellsColor.b("", 1);

            CryptoHeaderBuilder verifierInfo = encryptor.Verifier;
            verifierInfo.Salt = salt;
            // Proof of the password: the random 16-byte verifier is stored encrypted, and its hash
            // is stored encrypted below.
            verifierInfo.EncryptedVerifier = EncryptData(verifier, key);

            // SHA-1 gives 20 bytes, so the remainder is 4 and 12 zero bytes are added, making 32.
            // The recorded hash size stays 20 because it is set before the padding.
            byte[] verifierHash = sha1.ComputeHash(verifier);
            int remainder = verifierHash.Length % BlockSize;
            verifierInfo.VerifierHashSize = verifierHash.Length;
            if (remainder != 0)
                verifierHash = CryptoHelper.Concat(verifierHash, new byte[BlockSize - remainder]);

            verifierInfo.EncryptedVerifierHash = EncryptData(verifierHash, key);
            encryptor.Write(encryptionInfoStream);
        }

        return key;
    }

    /// <summary>
    /// Zero or negative lengths throw. The bytes come from the framework's cryptographic random
    /// generator, which is disposed after each call.
    /// </summary>
    protected byte[] GenerateRandomBytes(int byteLen)
    {
        if (byteLen <= 0)
            throw new ArgumentOutOfRangeException(CellsColor.b("\x0026\x0034\x0030\x0025\x0033\x0000\x0032\x0012\x000f\x0017\x0033\x0002\x0011\x001c\x0030\x0006\x001c\x001b\x0028\x0028\x0068", 16));

        byte[] rgb = new byte[byteLen];
        using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
        {
            generator.GetBytes(rgb);
        }

        return rgb;
    }

    /// <summary>
    /// A new 128-bit cipher is built on each call. The inputs here are 16 bytes for the verifier
    /// and 32 for the padded hash, which are whole multiples of the 16-byte key length passed as
    /// the block size.
    /// </summary>
    private byte[] EncryptData(byte[] data, byte[] key)
    {
        AesCipher cipher = new AesCipher(AesCipher.KeySize.Bits128, key);

        return CryptoHelper.TransformBlocks(data, new CryptoHelper.BlockTransform(cipher.EncryptBlock), key.Length);
    }

    /// <summary>
    /// Each block is encrypted on its own with the same key, and no state carries from one block to
    /// the next.
    /// </summary>
    private void WriteEncryptedStream(Stream workbookStream, byte[] key, Stream encryptedPackageStream)
    {
        AesCipher cipher = new AesCipher(AesCipher.KeySize.Bits128, key);
        byte[] block = new byte[BlockSize];
        // Buffer for an encrypted block
        byte[] encryptedBlock = new byte[BlockSize];
        // The loop runs until Read returns 0. Each pass writes a full 16-byte block, so the output
        // is a whole number of blocks.
        while (workbookStream.Read(block, 0, BlockSize) > 0)
        {
            cipher.EncryptBlock(block, encryptedBlock);

            encryptedPackageStream.Write(encryptedBlock, 0, BlockSize);
        }
    }
}
