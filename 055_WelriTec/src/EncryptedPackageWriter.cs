/*
 * Writes a password-protected package into a compound storage. It derives a 128-bit AES key from
 * the password and a random salt, and stores the salt with key-check data in one stream. It then
 * writes a set of descriptive child storages and streams, and finally writes the source bytes
 * encrypted block by block after an 8-byte length prefix. WriteEncryptedPackage fixes the order:
 * GenerateKey runs first because it both writes the key information and returns the key that
 * EncryptStream needs, then WriteEncryptionStatus builds its child storage, and the package stream
 * comes last.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using WelriTec;

/// <summary>
/// 扩展加密类
/// </summary>
[CLSCompliant(false)]
internal class EncryptedPackageWriter
{
    #region 私有变量
    /// <summary>
    /// One helper instance serves key derivation in GenerateKey and the block transform and array
    /// concatenation in Encrypt and GenerateKey.
    /// </summary>
    private CryptoHelper helper = new CryptoHelper();
    private const int KeySizeBytes = (int)0x0010;//密钥长度固定128
    private const int CryptoApiVersion = 0x00020003;//CryptoAPI 版本号3.2
    private const int HeaderSize = 36;
    private const int AlgorithmId = 0x0000660E;//AES-128
    private const int HashAlgorithmId = 0x00008004;//SHA1
    private const int ProviderType = 24; //PROV_RSA_AES
    private const string ProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";
    #endregion

    #region 加密相关方法
    /// <summary>
    /// 对二进制流进行加密，并存入加密结果至流。
    /// </summary>
    internal void WriteEncryptedPackage(Stream source, string password, CompoundStorage storage)
    {
        // Arguments are checked before anything is written, so a null source or a null or empty
        // password leaves the storage unchanged; a null password is reported as
        // ArgumentOutOfRangeException rather than ArgumentNullException.
        if (source == null)
        {
            throw new ArgumentNullException(BookmarkStart.DecodeString("",13));
        }
        if (password == null)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.DecodeString("",13));
        }
        if (password.Length == 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.DecodeString("", 13));
        }

        //生成密钥
        byte[] key = GenerateKey(storage, password);
        //写文档加密状态
        WriteEncryptionStatus(storage);
        // The package stream is created only after the key info and the status storage are
        // complete, and the finally block disposes it even if encryption throws.
        CompoundStream packageStream = storage.CreateStream(BookmarkStart.DecodeString("",13));
        
        try
        {
            //写文档加密内容
            long length = source.Length;
            // The plaintext length goes first as 8 bytes in the platform byte order, because
            // EncryptStream writes only whole 16-byte blocks; for example a 20-byte source yields
            // 8 + 32 bytes, and the prefix keeps the true length of 20.
            byte[] lengthBytes = BitConverter.GetBytes(length);
            packageStream.Write(lengthBytes, 0, 8);
            EncryptStream(source, key, packageStream);

        }
        finally
        {
            if (packageStream != null)
            {
                ((IDisposable)packageStream).Dispose();
            }
        }
    }
    /// <summary>
    /// 写文档加密状态
    /// </summary>
    private void WriteEncryptionStatus(CompoundStorage storage)
    {
        if (storage == null)
        {
            throw new ArgumentNullException(BookmarkStart.DecodeString("",9));
        }
        // All four status records go into this one child storage in a fixed order, and the storage
        // is disposed in finally even if one of them throws.
        CompoundStorage dataSpaces = storage.CreateStorage(BookmarkStart.DecodeString("",9));

        try
        {
            WriteDocumentTypeInfo(dataSpaces);
            WriteEncryptionDetails(dataSpaces);
            WriteEncryptionTable(dataSpaces);
            WriteEncryptionState(dataSpaces);
        }
        finally
        {
            dataSpaces.Dispose();
        }
    }
    /// <summary>
    /// 写文档加密对照表
    /// </summary>
    private void WriteEncryptionTable(CompoundStorage storage)
    {
        if (storage == null)
        {
            throw new ArgumentNullException(BookmarkStart.DecodeString("",10));
        }
        CompoundStream tableStream = storage.CreateStream(BookmarkStart.DecodeString("",10));
       
        try
        {

            // The table is saved with its default contents; nothing from the password or the key
            // goes into it.
            EncryptionTable table = new EncryptionTable();
            table.Save((Stream)tableStream);
        }
        finally
        {
            ((IDisposable)tableStream).Dispose();
        }
    }
    /// <summary>
    /// 写文档加密详细信息
    /// </summary>
    private void WriteEncryptionDetails(CompoundStorage storage)
    {
        
        //写文档加密详细信息
        CompoundStorage infoStorage = storage.CreateStorage(BookmarkStart.DecodeString("",17));

        try
        {
            //写文档加密内容
            CompoundStorage transformStorage = infoStorage.CreateStorage(BookmarkStart.DecodeString("", 17));
            try
            {
                CompoundStream headerStream = transformStorage.CreateStream(BookmarkStart.DecodeString("", 17));
                try
                {
                    // Version, Count, Offset and Length are all fixed at 1, and no value here
                    // comes from the password or the key.
                    FileHeader header = new FileHeader();
                    header.Version = 0x00000001;
                    header.Name = BookmarkStart.DecodeString("", 17);
                    header.Description = BookmarkStart.DecodeString("", 17);
                    header.Count = 0x00000001;
                    header.Offset = 0x00000001;
                    header.Length = 0x00000001;
                    header.Write((Stream)headerStream);

                    // The DataWriter with empty Text is appended to the same stream right after
                    // the header, so the header must be written first.
                    DataWriter dataWriter = new DataWriter();
                    dataWriter.Text = string.Empty;
                    dataWriter.Write((Stream)headerStream);

                }
                finally
                {
                    ((IDisposable)headerStream).Dispose();
                }
            }
            finally
            {
                transformStorage.Dispose();
            }
        }
        finally
        {
            infoStorage.Dispose();
        }
    }

    /// <summary>
    /// 写文档类型信息
    /// </summary>
    private void WriteDocumentTypeInfo(CompoundStorage storage)
    {
        CompoundStorage infoStorage = storage.CreateStorage(BookmarkStart.DecodeString("",18));
        try
        {
            CompoundStream infoStream = infoStorage.CreateStream(BookmarkStart.DecodeString("",18));
            try
            {
                StringListRecord record = new StringListRecord();
                record.Strings.Add(BookmarkStart.DecodeString("",18));
                record.Save((Stream)infoStream);

            }
            finally
            {
                ((IDisposable)infoStream).Dispose();
            }
        }
        finally
        {
            infoStorage.Dispose();
        }
    }

    /// <summary>
    /// 写文档加密情况
    /// </summary>
    private void WriteEncryptionState(CompoundStorage storage)
    {
        if (storage == null)
        {
            throw new ArgumentNullException(BookmarkStart.DecodeString("",13));
        }

        // The package is built with exactly one directory holding one entry constructed with 0,
        // and is then serialised to a single stream.
        Package2 package = new Package2();
        Directory2 directory = new Directory2();
        ReferenceEntry entry = new ReferenceEntry(0, BookmarkStart.DecodeString("",13));
        
        package.Directories.Add(directory);
        directory.Entries.Add(entry);
        directory.Name = BookmarkStart.DecodeString("",13);

        CompoundStream mapStream = storage.CreateStream(BookmarkStart.DecodeString("",13));

        try
        {
            package.Save((Stream)mapStream);
        }
        finally
        {
            ((IDisposable)mapStream).Dispose();
        }

    }

    /// <summary>
    /// 由 salt 和指定的密码生成密钥
    /// </summary>
    private byte[] GenerateKey(CompoundStorage storage, string password)
    {
        // A fresh 16-byte random salt is drawn on each call, so the same password gives a
        // different key for every package; the salt is stored as KeyData so that the key can be
        // derived again.
        byte[] salt = GenerateRandomBytes(16);
        // The helper is asked for 16 bytes, the 128-bit size that the AesCipher instances in
        // Encrypt and EncryptStream are built with.
        byte[] key = this.helper.DeriveKey(password, salt, 16);
        // The random verifier serves only as check data: it is stored encrypted, and its SHA-1
        // hash is stored encrypted as well.
        byte[] verifier = GenerateRandomBytes(16);


        System.Security.Cryptography.HashAlgorithm sha1 =
        new System.Security.Cryptography.SHA1Managed();
        CompoundStream infoStream = storage.CreateStream(BookmarkStart.DecodeString("", 6));
        try
        {
            EncryptionInfo info = new EncryptionInfo();
            //版本的高字节表示主版本号，而低字节表示次版本号
            info.Version = 0x00020003;
            //固定36
            info.HeaderSize = 36; 
            CryptoAttributes attributes = info.Attributes;
            attributes.Flags = 36;
            //CALG_AES_128
            attributes.AlgorithmId = 0x0000660E;
            //CALG_SHA1
            attributes.HashAlgorithmId = 0x00008004;
            attributes.KeySize = 128;
            attributes.ProviderType = 24;
            attributes.Reserved1 = 0x00000000;
            attributes.Reserved2 = 0x00000000;
            attributes.ProviderName = BookmarkStart.DecodeString("", 6);
            EncryptionInfoHeader header = info.Header;
            header.KeyData = salt;
            // The verifier is 16 bytes, exactly one AES block.
            header.Verifier = Encrypt(verifier, key);
            byte[] verifierHash = sha1.ComputeHash(verifier);
            int fill= 0;

            // SHA-1 output is 20 bytes, so 20 % 16 = 4 gives a fill of 4, and 16 - 4 = 12 zero
            // bytes are appended to make 32 bytes, two whole blocks; a hash that already filled
            // whole blocks would get no padding.
            if (verifierHash.Length % 16 != 0)
            {
                fill = verifierHash.Length % 16;       
            }
                
            // KeyLength records the unpadded hash length (20) before the padding is added, so the
            // 12 trailing bytes can be told apart after decryption.
            header.KeyLength = verifierHash.Length;

            if (fill > 0)
            {
                verifierHash = helper.Concat(verifierHash, new byte[16-fill]);
            }
            header.Payload = Encrypt(verifierHash, key);
            info.Save((Stream)infoStream);
        }
        finally
        {
            ((IDisposable)infoStream).Dispose();
        }
        // Only the derived key is returned to the caller; the salt and the encrypted check values
        // are written, and the key itself is not.
        return key;
    }
    /// <summary>
    /// 生成指定长度的随机字符
    /// </summary>
    private byte[] GenerateRandomBytes(int count)
    {
        byte[] bytes;
        if (count <= 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.DecodeString("", 17));
        }
        bytes = new byte[count];
        // A cryptographic random generator is used because the bytes serve as salt and verifier.
        using (System.Security.Cryptography.RandomNumberGenerator generator =
            System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            generator.GetBytes(bytes);
        }
        return bytes;
    }
    /// <summary>
    /// AES加密
    /// </summary>
    private byte[] Encrypt(byte[] data, byte[] key)
    {
        // Each call builds a new 128-bit cipher from the key and hands the block encryption to the
        // helper, with key.Length (16) as its third argument; the callers pass 16 and 32 bytes,
        // both whole blocks.
        AesCipher cipher = new AesCipher(AesCipher.KeySize.Bits128, key);
        return helper.Transform(data, new CryptoHelper.BlockTransform(cipher.EncryptBlock), key.Length);
    }

    private  void EncryptStream(System.IO.Stream source, byte[] key, System.IO.Stream target)
    {
        // Up to 16 bytes are read at a time and a full 16-byte cipher block is always written, so
        // when every read but the last fills the buffer, the output is the source length rounded
        // up to a multiple of 16 (20 bytes give 32). A short final read leaves the rest of
        // plainBlock holding bytes from the previous block, or zeros if there was none. Each block
        // is encrypted on its own with the same key.
        const int blockSize = (int)0x0010;
        byte[] plainBlock;
        byte[] cipherBlock;
        AesCipher cipher;

        cipher=new AesCipher(AesCipher.KeySize.Bits128, key);

        plainBlock = new byte[blockSize];
        cipherBlock = new byte[blockSize];
        while ((source.Read(plainBlock, 0, blockSize) > 0))
        {
            cipher.EncryptBlock(plainBlock,cipherBlock);
            target.Write(cipherBlock, 0, blockSize);
        }       
    }
    #endregion
}
