using System;
using System.Security.Cryptography;
using System.IO;

[CLSCompliant(false)]
internal class DocumentDecryptor
{
    private CompoundStorage2 dataSpaceMap;
    private EncryptionInfoBuilder encryptionInfo;
    private IPathStore storage;
    private byte[] secretKey;

    internal Stream DecryptPackage()
    {
        if (secretKey != null)
        {
            MemoryStream result = new MemoryStream();
            CompoundStream stream = storage.__n6b86b273ff34fce19d6b804e(Properties.Resources.ClipboardData);
            try
            {
                byte[] lengthBuffer;
                int length;
                int tailSize;

                lengthBuffer = new byte[8];
                stream.Read(lengthBuffer, 0, 8);

                length = BitConverter.ToInt32(lengthBuffer, 0);
                if (length < 0 || length > stream.Length - stream.Position)
                    throw new Exception(Properties.Resources.ClipboardData);

                tailSize = length % blockSize;

                if (tailSize > 0)
                {
                    tailSize = blockSize - tailSize;
                }

                int fileLength = length + tailSize;

                byte[] buff = new byte[fileLength];
                stream.Read(buff, 0, fileLength);
                byte[] decodeBuff = Decrypt(buff, secretKey);

                result.Write(decodeBuff, 0, length);
                result.Position = 0;
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }

            return result;
        }
        else
            throw new InvalidOperationException(Properties.Resources.ClipboardData);            
    }

    internal void Load(IPathStore store)
    {
        if (store == null)
            throw new ArgumentNullException(Properties.Resources.ClipboardData);
        else
        {
            storage = store;
            Stream infoStream = store.__n6b86b273ff34fce19d6b804e(Properties.Resources.ClipboardData);

            try
            {
                encryptionInfo = new EncryptionInfoBuilder(infoStream);
            }
            finally
            {
                if (infoStream != null)
                    infoStream.Dispose();
            }

            IPathStore dataSpaces = store.__nef2d127de37b942baad06145(Properties.Resources.ClipboardData);
            try
            {
                ReadDataSpaceMap(dataSpaces);
                ReadDataSpaceInfo(dataSpaces);
            }
            finally
            {
                if (dataSpaces != null)
                    dataSpaces.Dispose();
            }
        }
    }

    internal bool Unlock(string password)
    {
        BinaryRecord info = encryptionInfo.per();
        secretKey = DeriveKey(password, info);

        return (secretKey != null);
    }

    private byte[] DeriveKey(string password, BinaryRecord info)
    {
        byte[] salt = info.GetHeader();

        byte[] secretKey = cipher.mbl(password, salt, 16);
        byte[] secretKey1Handler = Decrypt(info.GetSignature(), secretKey);

        byte[] secretKey2Handler = Decrypt(info.GetTrailer(), secretKey);

        SHA1 sha = new SHA1Managed();
        sha.ComputeHash(secretKey1Handler);

        return secretKey;
    }

    private byte[] Decrypt(byte[] data, byte[] key)
    {
        AesCipher aesEncrypt = new AesCipher(AesCipher.KeySize.Bits128, key);
        byte[] result = cipher.mbl(data, new AgileCipher.CipherTransformAdapter(aesEncrypt.juy), key.Length);

        return result;
    }

    private void ReadDataSpaceInfo(IPathStore dataSpaces)
    {
        var dirEntries = dataSpaceMap.fgi();
        if (dirEntries.Count != 1)
            throw new Exception(Properties.Resources.ClipboardData);

        var dirEntry = dirEntries[0];
        string dirEntryName = dirEntry.hmk();

        string newDirName = null;

        IPathStore info = dataSpaces.__nef2d127de37b942baad06145(Properties.Resources.ClipboardData);
        try
        {
            Stream s = info.__n6b86b273ff34fce19d6b804e(dirEntryName);
            try
            {
                var dirE = new DataSpaceMap(s);
                var storageDirEntries = dirE.gds();
                if (storageDirEntries.Count != 1)
                    throw new Exception(Properties.Resources.ClipboardData);

                newDirName = storageDirEntries[0];

            }
            finally
            {
                if (s != null)
                    s.Dispose();
            }
        }
        finally
        {
            if (info != null)
                info.Dispose();
        }

        IPathStore transforms = dataSpaces.__nef2d127de37b942baad06145(Properties.Resources.ClipboardData);
        try
        {
            IPathStore stream1 = transforms.__nef2d127de37b942baad06145(newDirName);
            try
            {
                ReadStreams(stream1);
            }
            finally
            {
                if (stream1 != null)
                    stream1.Dispose();
            }
        }
        finally
        {
            if (transforms != null)
                transforms.Dispose();
        }
    }

    private void ReadDataSpaceMap(IPathStore dataSpaces)
    {
        if (dataSpaces == null) throw new ArgumentNullException(Properties.Resources.ClipboardData);

        CompoundStream stream = dataSpaces.__n6b86b273ff34fce19d6b804e(Properties.Resources.ClipboardData);
        try
        {
            dataSpaceMap = new CompoundStorage2(stream);
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }
    }

    private void ReadStreams(IPathStore store)
    {
        CompoundStream stream = store.__n6b86b273ff34fce19d6b804e(Properties.Resources.ClipboardData);
        try
        {
            new DirectoryEntry(stream);

            new DocumentWriter(stream);
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }
    }

    private int blockSize = 16;
    private AgileCipher cipher = new AgileCipher();
}
