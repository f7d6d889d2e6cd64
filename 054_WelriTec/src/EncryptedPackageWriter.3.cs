/*
 * Encrypts a stream into a compound storage under a password. A random salt yields a key, the
 * encryption info and several data-space descriptions are written as separate storage entries, and
 * the payload is then written as an 8-byte length followed by 16-byte encrypted blocks.
 * EncryptStream sets the order: CreateEncryptionInfo must run first because it returns the key
 * that EncryptBlocks needs. The data-space writers take no key; each opens its own child storage
 * or stream and disposes it before the next starts. One CipherUtility instance is shared by key
 * derivation and verifier encryption.
 */
using System;
using System.IO;
using System.Security;
using System.Text;
using System.Security.Cryptography;
using WelriTec;


[CLSCompliant(false)]
internal class EncryptedPackageWriter
{
    /// <summary>
    /// CreateEncryptionInfo and EncryptBlocks pass these same values as literals rather than
    /// through the constants, so editing a constant alone does not change what is written.
    /// </summary>
    const int BlockSize    = 16;      
    const int EncryptionVersion = 131075;
    const int EncryptionFlags      = 36;
   
    const int AlgorithmId = 26126;
    const int HashAlgorithmId  = 32772;
    const int ProviderType = 24;

    const string ProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";                     
                                                              
    internal void EncryptStream(Stream input, string password, CompoundStorage2 storage)
    {
        if (input == null)
            throw new ArgumentNullException(BookmarkStart.b("", 15));
        if (password == null || password.Length == 0)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 15)); 

        byte[] key = CreateEncryptionInfo(storage, password);

        WriteDataSpaces(storage);

        using (NamedStream package = storage.__n5feceb66ffc86f38d952786c(BookmarkStart.b("", 15)))
        {
            // The plain length is stored because EncryptBlocks rounds the output up to whole
            // blocks: for a 100-byte input whose reads fill the buffer, the stream holds 8 length
            // bytes and then 7 blocks, or 112 bytes.
            long length = input.Length;

            // BitConverter gives exactly 8 bytes for a long, in machine byte order, which is why
            // the write count is fixed at 8.
            byte[] lengthBytes = BitConverter.GetBytes(length);
            package.Write(lengthBytes, 0, 8);

            EncryptBlocks(input, key, package);
        }
    }

    /// <summary>
    /// All four writers share the one child storage opened here and run in this fixed sequence
    /// inside it.
    /// </summary>
    void WriteDataSpaces(CompoundStorage2 storage)
    {
        if (storage == null)
            throw new ArgumentNullException(BookmarkStart.b("", 1));

        using (CompoundStorage2 table = storage.__n4b227777d4dd1fc61c6f884f(BookmarkStart.b("", 1)))
        {
            WriteDataSpaceInfo(table);
            WriteTransformInfo(table);
            WriteDataSpaceMap(table);
            WriteDataSpaceReferences(table);
        }
    }
    /// <summary>
    /// Writes the data space map.
    /// </summary>
    /// <param name="storage"></param>
    void WriteDataSpaceMap(CompoundStorage2 storage)
    {
        if (storage == null)
            throw new ArgumentNullException(BookmarkStart.b("", 12));

        using (NamedStream dataSpaceMapEntries = storage.__n5feceb66ffc86f38d952786c(BookmarkStart.b("", 12)))
        {
            // Nothing is set on the map before qdz receives the stream, so its content comes only
            // from how DataSpaceMap is constructed.
            DataSpaceMap dsme = new DataSpaceMap();
            dsme.qdz(dataSpaceMapEntries);
        }
    }
    void WriteTransformInfo(CompoundStorage2 storage)
    {
        using (CompoundStorage2 dataSpaceInfo = storage.__n4b227777d4dd1fc61c6f884f
                (BookmarkStart.b("", 3)))
        {
            using (CompoundStorage2 dataSpace = dataSpaceInfo.__n4b227777d4dd1fc61c6f884f(BookmarkStart.b("", 3)))
            {
                using (NamedStream encDataSpace
                    = dataSpace.__n5feceb66ffc86f38d952786c(BookmarkStart.b("", 3)))
                {
                    DataSpaceReader transformInfo
                        = new DataSpaceReader();

                    // The reader is configured through these calls before opf receives the stream,
                    // and the header is written to that stream afterwards, so the reader's bytes
                    // come before the header's.
                    transformInfo.opf(1);
                    transformInfo.opf(BookmarkStart.b("", 3));
                    transformInfo.opi(BookmarkStart.b("", 3));
                    transformInfo.opi(1);
                    transformInfo.opj(1);
                    transformInfo.opg(1);
                    transformInfo.opf(encDataSpace);

                    EncryptionHeader2 gents = new EncryptionHeader2();
                    gents.SetProviderName(String.Empty);
                    gents.WriteHeader(encDataSpace);
                }
            }
        }
    }
    void WriteDataSpaceInfo(CompoundStorage2 storage)
    {
        using (CompoundStorage2 dataSpaceMap = storage.__n4b227777d4dd1fc61c6f884f(BookmarkStart.b("", 16)))
        {
            using (NamedStream encDataSpaceMap = dataSpaceMap.__n5feceb66ffc86f38d952786c(BookmarkStart.b("", 16)))
            {
                DataSpaceInfo dataSpaceDefinition = new DataSpaceInfo();
                // The name must be added to the list returned by fuf() before the overload taking
                // the stream runs.
                dataSpaceDefinition.fuf().Add(BookmarkStart.b("", 16));
                dataSpaceDefinition.fuf(encDataSpaceMap);
            }
        }
    }
    void WriteDataSpaceReferences(CompoundStorage2 storage)
    {
        // Builds one record holding one reference, which in turn holds one transform entry created
        // with 0 and a string; the record is only written out by Save at the end.
        RecordFile dseInfo = new RecordFile();
        DataSpaceReference dataSpaceEntry = new DataSpaceReference();
        TransformEntry tt = new TransformEntry(0, BookmarkStart.b("", 0));
        dseInfo.Records().Add(dataSpaceEntry);
        dataSpaceEntry.ikn().Add(tt);
        dataSpaceEntry.ikn(BookmarkStart.b("", 0));

        if (storage == null)
            throw new ArgumentNullException(BookmarkStart.b("", 0));

        using (NamedStream mapStream = storage.__n5feceb66ffc86f38d952786c(BookmarkStart.b("", 0)))
        {
            dseInfo.Save(mapStream);
        }
    }
    /// <summary>
    /// Derives the key from the password and a random salt and writes the encryption info.
    /// </summary>
    /// <param name="storage"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    byte[] CreateEncryptionInfo(CompoundStorage2 storage, string password)
    {
        // Salt and verifier are 16 random bytes each; the salt is stored as given, while the
        // verifier is stored only after encryption.
        byte[] salt = GenerateRandomBytes(16);

        byte[] key = cipherUtility.ftv(password, salt, 16);



        byte[] verifier = GenerateRandomBytes(16);

        SHA1Managed sha1 = new SHA1Managed();
        using (NamedStream te = storage.__n5feceb66ffc86f38d952786c(BookmarkStart.b("", 5)))
        {
            EncryptionInfoWriter infoWriter = new EncryptionInfoWriter();
            infoWriter.mkg(131075);
            infoWriter.mkf(36);

            EncryptionSettings eflags = infoWriter.mkg();
            eflags.lcl(36);
            eflags.lck(26126);
            eflags.lct(32772);
            eflags.lcs(128);
            eflags.lcu(24);
            eflags.lco(0);
            eflags.lcm(0);
            eflags.lcs(BookmarkStart.b("", 5));

            KeyContainer keyData = infoWriter.mkk();
            keyData.rfp(salt);
            keyData.rfq(EncryptVerifier(verifier, key));

            // SHA-1 yields 20 bytes, and that unpadded length is recorded first; 20 % 16 = 4 then
            // gives a 12-byte zero pad, the amount that brings 20 to the next multiple of 16,
            // before the padded hash is encrypted.
            byte[] verifierHash = sha1.ComputeHash(verifier);

            int remainder;

            remainder = verifierHash.Length % 16;

            keyData.rfo(verifierHash.Length);

            if (remainder != 0)
            {
            byte[] padding = new byte[16 - remainder];

            verifierHash = cipherUtility.ftw(verifierHash, padding);
            }

            keyData.rfo(EncryptVerifier(verifierHash, key));

            infoWriter.mkf(te);
        }

        // The key is returned rather than kept in a field, so the caller must hand it on to
        // EncryptBlocks.
        return key;
    }

    

    /// <summary>
    /// A count of zero or less throws; otherwise the bytes come from the platform's cryptographic
    /// random generator.
    /// </summary>
    byte[] GenerateRandomBytes(int count)
    {
        if (count <= 0)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 6));

        byte[] bytes = new byte[count];

        RandomNumberGenerator random = RandomNumberGenerator.Create();
        random.GetBytes(bytes);

        return bytes;
    }
    /// <summary>
    /// Encrypts the verifier 
    /// </summary>
    /// <param name="data"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    byte[] EncryptVerifier(byte[] data, byte[] key)
    {
        // Each call builds a new encrypting cipher and passes its block routine jwe, the one
        // EncryptBlocks calls directly, to ftv as a delegate along with the key length.
        AesCipher cipher 
            = new AesCipher(AesCipher.CipherMode.Encrypt, key);

        return cipherUtility.ftv(data, new CipherUtility.CipherTransform(cipher.jwe), key.Length);
    }
    void EncryptBlocks(Stream input, byte[] key, Stream output)
    {
        AesCipher cipher 
            = new AesCipher(AesCipher.CipherMode.Encrypt, key);
        
        byte[] plainBlock = new byte[16];
        byte[] cipherBlock = new byte[16];
        // Encrypting 16 bytes per iteration.
        while (input.Read(plainBlock, 0, 16) > 0)
        {
            // The loop ends only when Read returns 0, and every pass writes a full 16-byte block
            // even if Read returned fewer bytes, so the output length is a multiple of 16.
            cipher.jwe(plainBlock, cipherBlock);
            output.Write(cipherBlock, 0, 16);
        }
    }
            
    CipherUtility 
        cipherUtility = new CipherUtility();

}
