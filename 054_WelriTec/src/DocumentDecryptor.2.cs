using WelriTec;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

[CLSCompliant(false)]
#if WELRITEC_DOCUMENTDECRYPTOR2_DECRYPTOR // the decryptor is out (its callers are out); EncryptionTransformInfo below is built
internal class DocumentDecryptor
{
    private BinaryHelper binaryHelper = new BinaryHelper();
    private byte[] secretKey;
    private CompoundStorage storage;
    private EncryptionInfo encryptionInfo;
    private const int SegmentSize = 0x1000;
    private EntryDirectory entryDirectory;

    [System.Runtime.CompilerServices.SpecialName]
    private bool UsesSha512()
    {
        if (encryptionInfo != null)
        {
            return (encryptionInfo.Descriptor().KeyEncryptors().PasswordEncryptor().HashAlgorithm() == BookmarkStart.b("", 11));
        }
        return false;
    }

    internal Stream OpenDecryptedStream()
    {
        if (secretKey == null)
        {
            throw new InvalidOperationException(Encoding.UTF8.GetString(new byte[] { 200, 204, 216, 211, 168, 173, 216, 211, 194, 216, 209, 217, 214, 210, 204, 200, 216, 211, 168, 176, 173, 216, 211, 197, 203, 197, 216, 209, 217, 214, 200, 170 }, 0, 32));
        }
        MemoryStream memoryStream = new MemoryStream();
        KeyDataInfo keyData = encryptionInfo.Descriptor().KeyData();
        bool flag = UsesSha512();
        HashAlgorithm hashAlgorithm = null;
        if (flag)
        {
            hashAlgorithm = new SHA512Managed();
        }
        else
        {
            hashAlgorithm = new SHA1Managed();
        }
        using (CompoundStream packageStream = storage.OpenStream(Encoding.UTF8.GetString(new byte[] { 170, 177, 168, 169, 160, 181, 187, 161, 171, 183, 171, 179, 177, 168, 161, 183, 181, 171, 180 }, 0, 18)))
        {
            byte[] array = new byte[8];
            packageStream.Read(array, 0, 8);
            int num = BitConverter.ToInt32(array, 0);
            if (num < 0 || num > packageStream.Length - 8)
            {
                throw new InvalidDataException();
            }
            int num4;
            int num2 = num % keyData.BlockSize();
            if (num2 > 0)
            {
                num4 = num + keyData.BlockSize() - num2;
            }
            else
            {
                num4 = num;
            }
            if (num4 < num || num4 > packageStream.Length - 8)
            {
                throw new InvalidDataException();
            }
            byte[] array2 = new byte[num4];
            packageStream.Read(array2, 0, num4);
            byte[] array3 = binaryHelper.Concat(array, array2);
            if (!VerifyIntegrity(array3))
            {
                throw new Exception(Encoding.UTF8.GetString(new byte[] { 214, 208, 200, 205, 161, 211, 200, 205, 194, 200, 207, 200, 204, 202, 208, 214, 206, 208, 168, 193, 202, 208, 161, 211, 200, 205, 194, 200, 207, 200, 204, 202, 208, 214, 206, 208, 168, 188, 205, 201, 161, 211, 200, 205, 194, 200, 207, 200, 204, 202, 208, 214, 206, 208, 168, 203, 208, 209, 215, 212, 208, 161, 211, 200, 205, 194, 200, 207, 200, 204, 202, 208, 214, 206, 208, 168, 205, 200, 207, 201, 198 }, 0, 81));
            }
            byte[] array4 = new byte[num];
            int num3;
            if (num4 % 4096 == 0)
            {
                num3 = num4 / 4096;
            }
            else
            {
                num3 = num4 / 4096 + 1;
            }
            for (int i = 0; i < num3; i++)
            {
                int num5 = Math.Min(4096, num4 - i * 4096);
                byte[] array5 = new byte[num5];
                byte[] array6 = new byte[num5];
                Buffer.BlockCopy(array2, i * 4096, array5, 0, num5);
                byte[] value = hashAlgorithm.ComputeHash(binaryHelper.Concat(keyData.Salt(), BitConverter.GetBytes(i)));
                array6 = Decrypt(array5, keyData.BlockSize(), secretKey, value, num5);
                if (i == num3 - 1)
                {
                    num5 -= num4 - num;
                }
                Buffer.BlockCopy(array6, 0, array4, i * 4096, num5);
            }
            memoryStream.Write(array4, 0, num);
            memoryStream.Position = 0L;
        }
        return memoryStream;
    }

    internal void Initialize(CompoundStorage compoundStorage)
    {
        if (compoundStorage == null)
        {
            throw new ArgumentNullException(Encoding.UTF8.GetString(new byte[] { 205, 209, 200 }, 0, 3));
        }
        storage = compoundStorage;
        using (Stream stream = compoundStorage.OpenStream(Encoding.UTF8.GetString(new byte[] { 217, 200, 205, 196, 197, 216 }, 0, 6)))
        {
            encryptionInfo = new EncryptionInfo(stream);
        }
        using (CompoundStorage dataSpaces = compoundStorage.OpenStorage(Encoding.UTF8.GetString(new byte[] { 213, 197, 197, 209 }, 0, 4)))
        {
            LoadEntryDirectory(dataSpaces);
            ReadDataSpace(dataSpaces);
        }
    }

    internal bool VerifyPassword(string password)
    {
        KeyDataInfo keyData = encryptionInfo.Descriptor().KeyData();
        PasswordKeyEncryptor keyEncryptor = encryptionInfo.Descriptor().KeyEncryptors().PasswordEncryptor();
        bool flag = UsesSha512();
        byte[] array = new byte[8]
        {
            254,
            167,
            210,
            118,
            59,
            75,
            158,
            121
        };
        byte[] array2 = binaryHelper.DeriveKey(password, keyEncryptor.Salt(), array, keyEncryptor.KeyBits() / 8, keyEncryptor.SpinCount(), flag);
        byte[] a = Decrypt(keyEncryptor.EncryptedVerifierHashInput(), keyEncryptor.BlockSize(), array2, keyEncryptor.Salt(), keyEncryptor.SaltSize());
        byte[] array3 = new byte[8]
        {
            215,
            170,
            15,
            109,
            48,
            97,
            52,
            78
        };
        byte[] array4 = binaryHelper.DeriveKey(password, keyEncryptor.Salt(), array3, keyEncryptor.KeyBits() / 8, keyEncryptor.SpinCount(), flag);
        byte[] expected = Decrypt(keyEncryptor.EncryptedVerifierHashValue(), keyEncryptor.BlockSize(), array4, keyEncryptor.Salt(), keyEncryptor.HashSize());
        HashAlgorithm hashAlgorithm;
        if (flag)
        {
            hashAlgorithm = new SHA512Managed();
        }
        else
        {
            hashAlgorithm = new SHA1Managed();
        }
        byte[] transformedValue = hashAlgorithm.ComputeHash(a);
        bool result = binaryHelper.AreEqual(expected, transformedValue);
        byte[] array5 = new byte[8]
        {
            20,
            110,
            11,
            231,
            171,
            172,
            208,
            214
        };
        byte[] array6 = binaryHelper.DeriveKey(password, keyEncryptor.Salt(), array5, keyEncryptor.KeyBits() / 8, keyEncryptor.SpinCount(), flag);
        secretKey = Decrypt(keyEncryptor.EncryptedKeyValue(), keyEncryptor.BlockSize(), array6, keyEncryptor.Salt(), keyData.KeyBits() / 8);
        return result;
    }

    private bool VerifyIntegrity(byte[] data)
    {
        KeyDataInfo keyData = encryptionInfo.Descriptor().KeyData();
        AlgorithmParameters dataIntegrity = encryptionInfo.Descriptor().DataIntegrity();
        bool flag = UsesSha512();
        HashAlgorithm hashAlgorithm = null;
        if (flag)
        {
            hashAlgorithm = new SHA512Managed();
        }
        else
        {
            hashAlgorithm = new SHA1Managed();
        }
        byte[] array = new byte[8]
        {
            95,
            178,
            173,
            1,
            12,
            185,
            225,
            246
        };
        byte[] value = hashAlgorithm.ComputeHash(binaryHelper.Concat(keyData.Salt(), array));
        value = binaryHelper.Resize(value, keyData.BlockSize(), 0);
        byte[] a = Decrypt(dataIntegrity.EncryptedHmacKey(), keyData.BlockSize(), secretKey, value, keyData.HashSize());
        HMAC hMAC = null;
        if (flag)
        {
            hMAC = new HMACSHA512();
        }
        else
        {
            hMAC = new HMACSHA1();
        }
        hMAC.Key = binaryHelper.Resize(a, keyData.HashSize(), 0);
        byte[] expected = hMAC.ComputeHash(data);
        byte[] array2 = new byte[8]
        {
            160,
            103,
            127,
            2,
            178,
            44,
            132,
            51
        };
        byte[] value2 = hashAlgorithm.ComputeHash(binaryHelper.Concat(keyData.Salt(), array2));
        value2 = binaryHelper.Resize(value2, keyData.BlockSize(), 0);
        byte[] transformedValue = Decrypt(dataIntegrity.EncryptedHmacValue(), keyData.BlockSize(), secretKey, value2, keyData.HashSize());
        return binaryHelper.AreEqual(expected, transformedValue);
    }

    private byte[] Decrypt(byte[] data, int blockSize, byte[] key, byte[] iv, int outputLength)
    {
        int num = data.Length;
        byte[] array = new byte[num];
        byte[] array2 = new byte[blockSize];
        byte[] array3 = new byte[blockSize];
        byte[] array4 = new byte[blockSize];
        int num2 = encryptionInfo.Descriptor().KeyEncryptors().PasswordEncryptor().KeyBits();
        AesCipher.KeySize keySize = AesCipher.KeySize.Bits128;
        if (num2 == 192)
        {
            keySize = AesCipher.KeySize.Bits192;
        }
        else if (num2 == 256)
        {
            keySize = AesCipher.KeySize.Bits256;
        }
        else
        {
            keySize = AesCipher.KeySize.Bits128;
        }
        AesCipher aesCipher = new AesCipher(keySize, key);
        int offset = 0;
        byte[] array5;
        if (num % blockSize == 0)
        {
            array5 = data;
        }
        else
        {
            num = (num / blockSize + 1) * blockSize;
            array5 = binaryHelper.Resize(data, num, 0);
        }
        while (offset < num)
        {
            if (offset != 0)
            {
                Buffer.BlockCopy(array2, 0, array4, 0, blockSize);
            }
            else
            {
                Buffer.BlockCopy(iv, 0, array4, 0, blockSize);
            }
            Buffer.BlockCopy(array5, offset, array2, 0, blockSize);
            aesCipher.DecryptBlock(array2, array3);
            array3 = binaryHelper.Xor(array3, array4);
            Buffer.BlockCopy(array3, 0, array, offset, blockSize);
            offset += blockSize;
        }
        if (array.Length <= outputLength)
        {
            return array;
        }
        array2 = new byte[outputLength];
        Buffer.BlockCopy(array, 0, array2, 0, outputLength);
        return array2;
    }

    private void ReadDataSpace(CompoundStorage dataSpaces)
    {
        string text = null;
        List<DirectoryEntry> entries = entryDirectory.Entries();
        if (entries.Count != 1)
        {
            throw new Exception(BookmarkStart.b("", 0));
        }
        DirectoryEntry directoryEntry = entries[0];
        string name = directoryEntry.Name();
        using (CompoundStorage definitions = dataSpaces.OpenStorage(Encoding.UTF8.GetString(new byte[] { 217, 200, 205, 196, 197, 216 }, 0, 6)))
        {
            using (Stream stream = definitions.OpenStream(name))
            {
                DataSpaceDefinition definition = new DataSpaceDefinition(stream);
                List<string> references = definition.TransformReferences();
                if (references.Count != 1)
                {
                    throw new Exception(BookmarkStart.b("", 0));
                }
                text = references[0];
            }
        }
        using (CompoundStorage transforms = dataSpaces.OpenStorage(BookmarkStart.b("", 0)))
        {
            using (CompoundStorage transform = transforms.OpenStorage(text))
            {
                ReadTransformInfo(transform);
            }
        }
    }

    private void LoadEntryDirectory(CompoundStorage dataSpaces)
    {
        if (dataSpaces == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 9));
        }
        using (Stream stream = dataSpaces.OpenStream(BookmarkStart.b("", 9)))
        {
            entryDirectory = new EntryDirectory(stream);
        }
    }

    private void ReadTransformInfo(CompoundStorage transform)
    {
        using (Stream stream = transform.OpenStream(BookmarkStart.b("", 14)))
        {
            new TransformInfoHeader(stream);
            new EncryptionTransformInfo(stream);
        }
    }
}

[CLSCompliant(false)]
#endif
internal class EncryptionTransformInfo
{
    private string signature;
    private int flags;
    private int algorithm;
    private int keyLength = 4;
    private CipherUtility binaryHelper = new CipherUtility(); // this piece's BinaryHelper is the package cipher helper (CipherUtility.cs)

    [System.Runtime.CompilerServices.SpecialName]
    internal string Signature()
    {
        return signature;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSignature(string value)
    {
        signature = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Flags()
    {
        return flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFlags(int value)
    {
        flags = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Algorithm()
    {
        return algorithm;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int KeyLength()
    {
        return keyLength;
    }

    internal EncryptionTransformInfo()
    {
    }

    internal EncryptionTransformInfo(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(Encoding.UTF8.GetString(new byte[] { 193, 205, 196 }, 0, 3));
        }
        byte[] buffer = new byte[4];
        checked
        {
            signature = binaryHelper.ReadString(stream);
            flags = binaryHelper.ReadInt32(stream, buffer);
            algorithm = binaryHelper.ReadInt32(stream, buffer);
            keyLength = binaryHelper.ReadInt32(stream, buffer);
        }
    }

    internal void Write(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(Encoding.UTF8.GetString(new byte[] { 213, 200, 188, 201, 205 }, 0, 5));
        }
        binaryHelper.WriteString(stream, signature);
        binaryHelper.WriteInt32(stream, flags);
        binaryHelper.WriteInt32(stream, algorithm);
        binaryHelper.WriteInt32(stream, keyLength);
    }
}
