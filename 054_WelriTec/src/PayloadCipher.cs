/*
 * Decrypts a password-protected package. It parses an encryption description from an info stream
 * and derives keys from the password. It then checks the password against an encrypted verifier
 * and the package against an encrypted keyed hash. Finally it unwraps the package key and decrypts
 * the package segment by segment into an output stream. DeriveKey must run before the later steps
 * because it builds the cipher, hasher and password hash that they all read. Key-level values come
 * from the parsed object's header, data-level values from the object itself, and encryption throws
 * NotSupportedException.
 */
using System.Security.Cryptography;
using System;
using System.Text;
using System.IO;

internal class PayloadCipher : IStreamCipher
{
    #region Private Fields

    private OleObject2 encryptionInfo;

    private RijndaelManaged cipher = new RijndaelManaged();

    private Sha1Hasher hasher;

    private byte[] passwordHash;

    /// <summary>
    /// The first three byte strings are hashed with the password hash to give keys for the verifier
    /// input, the verifier hash and the package key; the two integrity ones are hashed with the
    /// data salt to give IVs instead.
    /// </summary>
    private static readonly byte[] VerifierInputBlockKey = new byte[] { 254, 167, 210, 118, 59, 75, 158, 121 };

    private static readonly byte[] VerifierValueBlockKey = new byte[] { 215, 170, 15, 109, 48, 97, 52, 78 };

    private static readonly byte[] KeyValueBlockKey = new byte[] { 20, 110, 11, 231, 171, 172, 208, 214 };

    private static readonly byte[] IntegrityKeyBlockKey = new byte[] { 95, 178, 173, 1, 12, 185, 225, 246 };

    private static readonly byte[] IntegrityValueBlockKey = new byte[] { 160, 103, 127, 2, 178, 44, 132, 51 };

    #endregion

    #region Constructors (1) 

    public PayloadCipher()
    {
    }

    #endregion

    #region Private Properties (2) 

    private OleObject2 EncryptionInfo
    {
        get
        {
            return encryptionInfo;
        }
    }

    private ArchiveInfo KeyInfo
    {
        get
        {
            return encryptionInfo.Header();
        }
    }

    #endregion

    #region Public Methods (2) 

    public void DecryptArchive(Stream infoStream, Stream packageStream, Stream output, string password)
    {
        infoStream.Position = 8;
        BinaryReader reader = new BinaryReader(infoStream);
        encryptionInfo = new OleObject2(reader);
        // The cipher and hash algorithm names must both equal the same fixed string, or decryption
        // stops before any key work is done.
        if (KeyInfo.CipherAlgorithm() != WelriTec.BookmarkStart.GetString("ƂƍŅƅĹľƆƕƏơęƎưƄƇƂđƚŊ", 6))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.GetString("", 6));
        }
        if (KeyInfo.HashAlgorithm() != WelriTec.BookmarkStart.GetString("ƂƍŅƅĹľƆƕƏơęƎưƄƇƂđƚŊ", 6))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.GetString("", 6));
        }
        // The password is checked before integrity, so a wrong password fails with the first
        // exception and the package stream is never hashed.
        DeriveKey(password);
        if (!VerifyPassword())
        {
            throw new Exception(WelriTec.BookmarkStart.GetString("", 6));
        }
        if (!VerifyIntegrity(packageStream))
        {
            throw new Exception(WelriTec.BookmarkStart.GetString("", 6));
        }
        // The package key is stored encrypted under a password-derived key; VerifyIntegrity
        // unwraps it the same way to build its keyed hash.
        byte[] secretKey = DecryptWithBlockKey(KeyInfo.SaltValue(), KeyInfo.EncryptedKeyValue(), KeyValueBlockKey);
        DecryptPackage(packageStream, output, secretKey);
    }

    void IStreamCipher.Decrypt(Stream infoStream, Stream packageStream, Stream output, string password)
    {
        DecryptArchive(infoStream, packageStream, output, password);
    }

    public void EncryptArchive(Stream infoStream, Stream packageStream, Stream output, string password)
    {
        throw new NotSupportedException();
    }

    void IStreamCipher.Encrypt(Stream infoStream, Stream packageStream, Stream output, string password)
    {
        EncryptArchive(infoStream, packageStream, output, password);
    }

    #endregion
    #region Private Methods (12)

    /// <summary>
    /// BlockSize is in bytes and is shifted to bits, e.g. 16 becomes 128. The chaining mode gives
    /// CFB when it equals a fixed string and CBC otherwise. Zero padding is not stripped on
    /// decryption, so callers trim results with Fit.
    /// </summary>
    private void DeriveKey(string password)
    {
        cipher = new RijndaelManaged();
        hasher = new Sha1Hasher();
        cipher.BlockSize = KeyInfo.BlockSize() << 3;
        cipher.KeySize = KeyInfo.KeyBits();
        cipher.Mode = KeyInfo.ChainingMode() == WelriTec.BookmarkStart.GetString("", 3) ? CipherMode.CFB : CipherMode.CBC;
        cipher.Padding = PaddingMode.Zeros;
        passwordHash = HashPassword(password, KeyInfo.SaltValue(), KeyInfo.SpinCount());
    }

    /// <summary>
    /// Decrypts the verifier input and the stored verifier hash with their own derived keys, then
    /// hashes the input. It compares that hash with the stored one cut to HashSize bytes, since the
    /// decrypted value keeps the ciphertext's block-multiple length.
    /// </summary>
    private bool VerifyPassword()
    {
        byte[] salt = KeyInfo.SaltValue();
        int hashSize = KeyInfo.HashSize();
        byte[] expected = Fit(DecryptWithBlockKey(salt, KeyInfo.EncryptedVerifierHashValue(), VerifierValueBlockKey), hashSize, 0);
        byte[] actual = hasher.ComputeHash(DecryptWithBlockKey(salt, KeyInfo.EncryptedVerifierHashInput(), VerifierInputBlockKey));
        return ArraySearch.BytesEqual(expected, actual);
    }

    /// <summary>
    /// Reads an 8-byte plaintext length, then decrypts the rest in 4096-byte segments. Each segment
    /// has its own IV, hashed from the data salt and the segment number and padded with 0x36 to
    /// BlockSize; segment 0 uses the salt plus four zero bytes. Only count bytes of each result are
    /// written, and the output is cut to the stored length and rewound.
    /// </summary>
    private void DecryptPackage(Stream input, Stream output, byte[] key)
    {
        input.Position = 0;
        output.Position = 0;
        BinaryReader reader = new BinaryReader(input);
        long size = reader.ReadInt64();
        output.SetLength(Utilities2.RoundUpToMultiple(size, 0x200));
        byte[] buffer = new byte[0x1000];
        int segment = 0;
        while (input.Position < input.Length)
        {
            int count = Math.Min((int)(input.Length - input.Position), 0x1000);
            input.Read(buffer, 0, count);
            byte[] iv = HashAndFit(EncryptionInfo.SaltValue(), BitConverter.GetBytes(segment), EncryptionInfo.BlockSize(), 0x36);
            byte[] plain = Decrypt(key, iv, buffer);
            output.Write(plain, 0, count);
            segment++;
        }
        output.SetLength(size);
        output.Position = 0;
    }

    /// <summary>
    /// Recomputes a keyed hash over the package stream and compares it with the stored value. The
    /// hash key and the expected value are both decrypted with the package key, each under an IV
    /// hashed from the data salt and its own block key, and both are cut to HashSize. The algorithm
    /// is created by a name built from a fixed prefix and the description's hash name.
    /// </summary>
    private bool VerifyIntegrity(Stream package)
    {
        byte[] keySalt = KeyInfo.SaltValue();
        byte[] dataSalt = EncryptionInfo.SaltValue();
        int hashSize = EncryptionInfo.HashSize();
        int blockSize = EncryptionInfo.BlockSize();
        byte[] secretKey = DecryptWithBlockKey(keySalt, KeyInfo.EncryptedKeyValue(), KeyValueBlockKey);
        byte[] keyIv = HashAndFit(dataSalt, IntegrityKeyBlockKey, blockSize, 0);
        KeyedHashAlgorithm hmac = KeyedHashAlgorithm.Create(WelriTec.BookmarkStart.GetString("", 0) + EncryptionInfo.HashAlgorithm());
        hmac.Key = DecryptAndFit(secretKey, keyIv, EncryptionInfo.ObjectData(), hashSize, 0);
        byte[] computed = hmac.ComputeHash(package);
        byte[] valueIv = HashAndFit(dataSalt, IntegrityValueBlockKey, blockSize, 0);
        byte[] expected = DecryptAndFit(secretKey, valueIv, EncryptionInfo.PresentationData(), hashSize, 0);
        return ArraySearch.BytesEqual(computed, expected);
    }

    private byte[] DecryptWithBlockKey(byte[] salt, byte[] data, byte[] blockKey)
    {
        return Decrypt(DeriveBlockKey(blockKey), salt, data);
    }

    private byte[] DecryptAndFit(byte[] key, byte[] iv, byte[] data, int length, byte pad)
    {
        return Fit(Decrypt(key, iv, data), length, pad);
    }

    private byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
    {
        ICryptoTransform decryptor = cipher.CreateDecryptor(key, iv);
        byte[] result = null;
        using (MemoryStream input = new MemoryStream(data, 0, data.Length))
        {
            using (CryptoStream cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
            {
                result = new byte[data.Length];
                cryptoStream.Read(result, 0, result.Length);
            }
        }
        return result;
    }

    /// <summary>
    /// Hashes the salt followed by the password's UTF-16 bytes, with null treated as empty. It then
    /// rehashes spinCount times, each time over a 4-byte iteration number followed by the previous
    /// hash; a spinCount of 0 or less returns the first hash.
    /// </summary>
    private byte[] HashPassword(string password, byte[] salt, int spinCount)
    {
        Encoding encoding = Encoding.Unicode;
        byte[] passwordBytes = encoding.GetBytes(password ?? "");
        byte[] hash = Hash(salt, passwordBytes);
        byte[] buffer = new byte[hash.Length + 4];
        for (int iteration = 0; iteration < spinCount; ++iteration)
        {
            Utilities2.WriteInt32ToBuffer(iteration, buffer, 0);
            hash.CopyTo(buffer, 4);
            hash = hasher.ComputeHash(buffer);
        }
        return hash;
    }

    /// <summary>
    /// Hash of password hash plus block key, fitted to KeyBits/8 bytes, e.g. 256 bits gives 32; a
    /// shorter hash is filled with 0x36.
    /// </summary>
    private byte[] DeriveBlockKey(byte[] blockKey)
    {
        return HashAndFit(passwordHash, blockKey, KeyInfo.KeyBits() >> 3, 0x36);
    }

    private byte[] HashAndFit(byte[] first, byte[] second, int length, byte pad)
    {
        return Fit(Hash(first, second), length, pad);
    }

    private byte[] Hash(byte[] first, byte[] second)
    {
        byte[] combined = new byte[first.Length + second.Length];
        first.CopyTo(combined, 0);
        second.CopyTo(combined, first.Length);
        return hasher.ComputeHash(combined);
    }

    /// <summary>
    /// Copies up to length bytes and fills the rest with pad: 20 bytes fitted to 16 keep the first
    /// 16, and fitted to 24 gain 4 pad bytes.
    /// </summary>
    private static byte[] Fit(byte[] data, int length, byte pad)
    {
        byte[] result = new byte[length];
        for (int index = 0; index < length; index++)
        {
            result[index] = index < Math.Min(length, data.Length) ? data[index] : pad;
        }
        return result;
    }

    #endregion
}
