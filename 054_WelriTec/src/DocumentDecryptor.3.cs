/*
 * Opens a password-protected package held in a compound storage. Load reads the encryption info
 * and walks the data-space map and its transform entries. Unlock derives a 16-byte key from the
 * password and the header salt. DecryptPackage then reads the length-prefixed encrypted stream and
 * AES-decrypts it into memory. The three calls must come in that order, because Unlock needs
 * encryptionInfo from Load and DecryptPackage needs both storage and secretKey. Every sub-stream
 * and sub-store is disposed in a finally block, so a parse failure does not leave one open.
 */
using System;
using System.Security.Cryptography;
using System.IO;

[CLSCompliant(false)]
internal class DocumentDecryptor
{
    /// <summary>
    /// Parsed in ReadDataSpaceMap. ReadDataSpaceInfo then requires it to hold exactly one entry.
    /// </summary>
    private EntryDirectory dataSpaceMap;
    private EncryptionInfo encryptionInfo;
    /// <summary>
    /// Kept from Load so that DecryptPackage can later open the encrypted stream from the same
    /// store.
    /// </summary>
    private IPathStore storage;
    /// <summary>
    /// Null until Unlock runs, and DecryptPackage throws InvalidOperationException while it is
    /// null.
    /// </summary>
    private byte[] secretKey;

    internal Stream DecryptPackage()
    {
        if (secretKey != null)
        {
            MemoryStream result = new MemoryStream();
            CompoundStream stream = storage.GetStream(Properties.Resources.ClipboardData);
            try
            {
                byte[] lengthBuffer;
                int length;
                int tailSize;

                lengthBuffer = new byte[8];
                // Only the first four of the eight prefix bytes are used as the plain length.
                // Reading all eight leaves the stream positioned at the start of the encrypted
                // data.
                stream.Read(lengthBuffer, 0, 8);

                length = BitConverter.ToInt32(lengthBuffer, 0);
                // Rejects a negative length or one larger than what is left in the stream, before
                // any buffer is allocated.
                if (length < 0 || length > stream.Length - stream.Position)
                    throw new Exception(Properties.Resources.ClipboardData);

                // Rounds the read size up to a whole number of cipher blocks. A length of 100
                // gives 100 % 16 = 4, a tail of 12 and 112 bytes read.
                tailSize = length % blockSize;

                if (tailSize > 0)
                {
                    tailSize = blockSize - tailSize;
                }

                int fileLength = length + tailSize;

                byte[] buff = new byte[fileLength];
                stream.Read(buff, 0, fileLength);
                byte[] decodeBuff = Decrypt(buff, secretKey);

                // Only the first length bytes are copied, which drops the block padding. The
                // position is rewound so callers read from the start.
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
            // Stored before any parsing, so it is already set even if a later step in Load throws.
            storage = store;
            Stream infoStream = store.GetStream(Properties.Resources.ClipboardData);

            try
            {
                encryptionInfo = new EncryptionInfo(infoStream);
            }
            finally
            {
                if (infoStream != null)
                    infoStream.Dispose();
            }

            IPathStore dataSpaces = store.Enter(Properties.Resources.ClipboardData);
            try
            {
                // The map must be read first, because ReadDataSpaceInfo takes its single entry
                // name from dataSpaceMap.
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
        EncryptionHeader info = encryptionInfo.Trailer;
        // Overwrites any earlier key. Unlock reports success whenever DeriveKey returns a non-null
        // array.
        secretKey = DeriveKey(password, info);

        return (secretKey != null);
    }

    private byte[] DeriveKey(string password, EncryptionHeader info)
    {
        byte[] salt = info.Salt;

        // Derives a 16-byte key from the password and the salt in the header. This same array is
        // what DeriveKey returns to Unlock.
        byte[] secretKey = cipher.mbl(password, salt, 16);
        byte[] secretKey1Handler = Decrypt(info.VerifierHash, secretKey);

        byte[] secretKey2Handler = Decrypt(info.EncryptedVerifier, secretKey);

        SHA1 sha = new SHA1Managed();
        sha.ComputeHash(secretKey1Handler);

        return secretKey;
    }

    private byte[] Decrypt(byte[] data, byte[] key)
    {
        // A 128-bit AES cipher is built from the key on each call. Its block decrypt is passed to
        // cipher.mbl together with the key length.
        AesCipher aesEncrypt = new AesCipher(AesCipher.KeySize.Bits128, key);
        byte[] result = cipher.mbl(data, new AgileCipher.CipherTransformAdapter(aesEncrypt.DecryptBlock), key.Length);

        return result;
    }

    private void ReadDataSpaceInfo(IPathStore dataSpaces)
    {
        var dirEntries = dataSpaceMap.GetEntries();
        // Exactly one map entry is accepted; zero entries or several throw.
        if (dirEntries.Count != 1)
            throw new Exception(Properties.Resources.ClipboardData);

        var dirEntry = dirEntries[0];
        string dirEntryName = dirEntry.GetName();

        string newDirName = null;

        IPathStore info = dataSpaces.Enter(Properties.Resources.ClipboardData);
        try
        {
            Stream s = info.GetStream(dirEntryName);
            try
            {
                // The stream named after the map entry lists transform names. Exactly one is
                // required, and it names the sub-store opened under the transforms store below.
                var dirE = new DataSpaceMap(s);
                var storageDirEntries = dirE.GetTransformNames();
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

        IPathStore transforms = dataSpaces.Enter(Properties.Resources.ClipboardData);
        try
        {
            IPathStore stream1 = transforms.Enter(newDirName);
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

        CompoundStream stream = dataSpaces.GetStream(Properties.Resources.ClipboardData);
        try
        {
            dataSpaceMap = new EntryDirectory(stream);
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }
    }

    private void ReadStreams(IPathStore store)
    {
        CompoundStream stream = store.GetStream(Properties.Resources.ClipboardData);
        try
        {
            // Both headers are parsed one after the other from the same stream, so the transform
            // info header must be read before the encryption transform info that follows it.
            new TransformInfoHeader(stream);

            new EncryptionTransformInfo(stream);
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Cipher block length in bytes, used to pad the read size in DecryptPackage. It matches the
    /// 128-bit AES blocks used in Decrypt.
    /// </summary>
    private int blockSize = 16;
    private AgileCipher cipher = new AgileCipher();
}
