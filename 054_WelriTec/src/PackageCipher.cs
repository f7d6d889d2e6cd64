/*
 * Decrypts a password-protected package. It reads cipher parameters from an info stream and
 * derives passwordKey by repeated hashing of salt and password. It then checks the password
 * against an encrypted verifier and checks an HMAC over the encrypted package. Finally it unwraps
 * the secret key and decrypts the package in 4096-byte segments. dataReader, set at the start of
 * DecryptPackage, supplies both the key-encryptor parameters and the package-level salt, sizes and
 * integrity data. Initialize must run before any helper that decrypts, because it creates the
 * cipher and digest and stores passwordKey.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal partial class PackageCipher : IPackageCodec
{
    private OdsoDataReader dataReader;
    private DigestComputer digest;

    /// <summary>
    /// Replaced in Initialize by a fresh instance configured from the parameters.
    /// </summary>
    private RijndaelManaged cipher = new RijndaelManaged();
    /// <summary>
    /// Spin-hashed password; DeriveKey combines it with a block key to form each key-encrypting
    /// key.
    /// </summary>
    private byte[] passwordKey;
    /// <summary>
    /// Fixed block keys: three are hashed with passwordKey to give distinct keys, and the two
    /// integrity ones are hashed with the key salt to give IVs.
    /// </summary>
    private static readonly byte[] verifierHashInputBlockKey = new byte[] { 254, 167, 210, 118, 59, 75, 158, 121 };
    private static readonly byte[] verifierHashValueBlockKey = new byte[] { 215, 170, 15, 109, 48, 97, 52, 78 };
    private static readonly byte[] encryptedKeyBlockKey = new byte[] { 20, 110, 11, 231, 171, 172, 208, 214 };
    private static readonly byte[] integrityKeyBlockKey = new byte[] { 95, 178, 173, 1, 12, 185, 225, 246 };
    private static readonly byte[] integrityValueBlockKey = new byte[] { 160, 103, 127, 2, 178, 44, 132, 51 };

    public void DecryptPackage(
        Stream encryptionInfo, 
        Stream encryptedPackage, 
        Stream output, 
        string password
    )
    {
        BinaryReader infoReader;
        // Skips the first 8 bytes of the info stream before the parameter reader is built.
        encryptionInfo.Position = 8L;
        infoReader = new BinaryReader(encryptionInfo);
        this.dataReader = new OdsoDataReader(infoReader);

        if (this.KeyEncryptor.CipherAlgorithm != WelriTec.BookmarkStart.b("", 9))
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 9));

        if (this.KeyEncryptor.HashAlgorithm != WelriTec.BookmarkStart.b("", 9))
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 9));

        // Must precede verification, because DecryptWithBlockKey uses the cipher, digest and
        // passwordKey set here.
        this.Initialize(password);

        if (!VerifyPassword())
            throw new System.Exception(WelriTec.BookmarkStart.b("", 9));

        // The HMAC covers the still-encrypted stream from its current position and runs before any
        // output is written.
        if (!this.VerifyIntegrity(encryptedPackage))
            throw new System.Exception(WelriTec.BookmarkStart.b("", 9));

        Byte[] secretKey = DecryptWithBlockKey(
             this.KeyEncryptor.Salt,
             this.KeyEncryptor.EncryptedKeyValue,
             encryptedKeyBlockKey
        );

        this.DecryptData(encryptedPackage, output, secretKey);
    }

    void IPackageCodec.Decrypt(
        Stream encryptionInfo, 
        Stream encryptedPackage, 
        Stream output, 
        string password
    )
    {
        this.DecryptPackage(encryptionInfo, encryptedPackage, output, password);
    }

    void IPackageCodec.Encrypt(
        Stream encryptionInfo, 
        Stream encryptedPackage, 
        Stream output, 
        string password
    )
    {
        this.EncryptPackage(encryptionInfo, encryptedPackage, output, password);
    }

    private void Initialize(string password)
    {
        this.cipher = new RijndaelManaged();
        this.digest = new DigestComputer();
        // BlockSize is held in bytes, hence the shift to bits; KeyBits is already in bits. Zero
        // padding means decrypted data keeps any fill bytes, which DecryptData trims afterwards.
        this.cipher.BlockSize = this.KeyEncryptor.BlockSize << 3;
        this.cipher.KeySize = this.KeyEncryptor.KeyBits;
        this.cipher.Mode = this.KeyEncryptor.CipherChaining == WelriTec.BookmarkStart.b("", 3) ? CipherMode.CFB : CipherMode.CBC;
        this.cipher.Padding = PaddingMode.Zeros;
        this.passwordKey = this.HashPassword(password, this.KeyEncryptor.Salt, this.KeyEncryptor.SpinCount);
    }

    private void DecryptData(
        Stream input, 
        Stream output, 
        Byte[] key
    )
    {
        input.Position = 0L;
        output.Position = 0L;
        BinaryReader sizeReader = new BinaryReader(input);
        // The first 8 bytes hold the plaintext size; the rest is decrypted segment by segment.
        long size = sizeReader.ReadInt64();
        output.SetLength(CommonHelper.RoundDownToMultiple(size, 512));
        
        Byte[] buffer = new Byte[4096];

        for (Int32 blockIndex = 0; input.Length > input.Position; blockIndex++)
        {

            // A shorter last segment still decrypts the whole buffer, but only count bytes are
            // written.
            Int32 count = Math.Min((Int32)(input.Length - input.Position), 4096);

            input.Read(buffer, 0, count);


            // The IV for segment n hashes the key salt followed by BitConverter's four bytes of n,
            // then fits the result to BlockSize, filling with 54.
            Byte[] iv = HashAndPad
            (
                Reader.KeySalt, 
                BitConverter.GetBytes(blockIndex), 
                Reader.BlockSize, 
                (Byte)54
            );
            Byte[] plain = Decrypt
            (
                key, 
                iv, 
                buffer
            );
            output.Write(plain, 0, count);
        }
        // Cuts off padding bytes left from the last segment.
        output.SetLength(size);
        output.Position = 0L;

    }

    /// <summary>
    /// Decrypts the verifier input and its expected hash with keys from two different block keys.
    /// It hashes the input and compares the result with the expected value fitted to HashSize. A
    /// wrong password changes every derived key, so the two differ.
    /// </summary>
    private bool VerifyPassword()
    {

        Byte[] salt = this.KeyEncryptor.Salt;
        Int32 hashSize = this.KeyEncryptor.HashSize;
        Byte[] expected = Pad(DecryptWithBlockKey(salt, this.KeyEncryptor.EncryptedVerifierHashValue, verifierHashValueBlockKey), hashSize, (Byte)0);
        Byte[] actual = digest.ComputeHash((DecryptWithBlockKey(salt, this.KeyEncryptor.EncryptedVerifierHashInput, verifierHashInputBlockKey)));
        return ArraySearch.AreEqual(expected, actual);
    }

    private bool VerifyIntegrity(Stream package)
    {
        Byte[] passwordSalt = this.KeyEncryptor.Salt;
        Byte[] keySalt = Reader.KeySalt;
        Int32 hashSize = Reader.HashSize;
        Int32 blockSize = Reader.BlockSize;
        Byte[] secretKey = DecryptWithBlockKey(passwordSalt, this.KeyEncryptor.EncryptedKeyValue, encryptedKeyBlockKey);
        Byte[] keyIv = this.HashAndPad(keySalt, integrityKeyBlockKey, blockSize, (Byte)0);

        // The algorithm is picked by name, so a HashAlgorithm of SHA512 selects HMACSHA512.
        KeyedHashAlgorithm hmac = KeyedHashAlgorithm.Create(
            "HMAC" + Reader.HashAlgorithm
        );
        // Both the HMAC key and the expected value are decrypted with the secret key, each under
        // its own IV built from the key salt.
        hmac.Key = this.DecryptAndPad(secretKey, keyIv, Reader.PrimaryData, hashSize, (Byte)0);
        Byte[] computed = hmac.ComputeHash(package);
        Byte[] valueIv = this.HashAndPad(keySalt, integrityValueBlockKey, blockSize, (Byte)0);
        Byte[] expected = this.DecryptAndPad(secretKey, valueIv, Reader.SecondaryData, hashSize, (Byte)0);
        
        return ArraySearch.AreEqual(computed, expected);
    }


    private Byte[] DecryptWithBlockKey(
        Byte[] iv, 
        Byte[] data, 
        Byte[] blockKey
    )
    {
        return this.Decrypt(this.DeriveKey(blockKey), iv, data);
    }


    private Byte[] DecryptAndPad(
        Byte[] key, 
        Byte[] iv, 
        Byte[] data, 
        Int32 length, 
        Byte padding
    )
    {
        return Pad(this.Decrypt(key, iv, data), length, padding);
    }


    private Byte[] Decrypt(
        Byte[] key, 
        Byte[] iv, 
        Byte[] data
    )
    {
        ICryptoTransform decryptor = cipher.CreateDecryptor(key, iv);
        Byte[] result = null;

        using (var source = new MemoryStream(data, 0, data.Length))
        {
            using (var cryptoStream = new CryptoStream(source, decryptor, CryptoStreamMode.Read))
            {
                // Output has the input's length because zero-padded block decryption does not
                // shrink data.
                result = new Byte[data.Length];
                cryptoStream.Read(result, 0, result.Length);
            }
        }

        return result;
    }


    /// <summary>
    /// Starts with hash(salt + UTF-16LE password), treating a null password as empty. Each round
    /// hashes the iteration counter, written at offset 0, followed by the previous hash. With
    /// spinCount 0, the first hash is returned.
    /// </summary>
    private Byte[] HashPassword(
        string password, 
        Byte[] salt, 
        Int32 spinCount
    )
    {

        Byte[] hash = HashConcat(salt, System.Text.Encoding.Unicode.GetBytes(null != password ? password : ""));
        // The buffer is reused every round because the hash length stays the same.
        Byte[] buffer = new Byte[hash.Length + 4];
        for (Int32 iteration = 0; iteration < spinCount; ++iteration)
        {
            CommonHelper.WriteIntToBuffer(iteration, buffer, 0);
            hash.CopyTo(buffer, (int)4);
            hash = digest.ComputeHash(buffer);
        }
        return hash;
    }

    private Byte[] DeriveKey(byte[] blockKey)
    {
        // The key is KeyBits / 8 bytes long, so 256 bits gives 32; a shorter hash is filled with
        // 0x36.
        return HashAndPad(this.passwordKey, blockKey, this.KeyEncryptor.KeyBits >> 3, 0x36);
    }

    private Byte[] HashAndPad(
        Byte[] first, 
        Byte[] second, 
        Int32 length, 
        Byte padding
    )
    {
        return Pad(this.HashConcat(first, second), length, padding);
    }

    private Byte[] HashConcat(
        Byte[] first, 
        Byte[] second
    )
    {
        Byte[] combined = new Byte[first.Length + second.Length];
        first.CopyTo(combined, 0);
        second.CopyTo(combined, first.Length);
        return digest.ComputeHash(combined);
    }

    /// <summary>
    /// Copies data up to length and fills the rest with padding, so 3 bytes padded to 5 gives those
    /// 3 followed by two padding bytes. Longer data is truncated.
    /// </summary>
    private static Byte[] Pad(
        Byte[] data, 
        Int32 length, 
        Byte padding
    )
    {
        Byte[] result = new Byte[length]; 
        for (Int32 index = 0; index < length; index++)
            result[index] = (index < Math.Min(length, data.Length)) ? data[index] : padding;
        return result;
    }



    private OdsoDataReader Reader
    {
        get
        {
            return this.dataReader;
        }
    }


    /// <summary>
    /// Dereferences dataReader, so it works only after DecryptPackage has set it.
    /// </summary>
    private EncryptionParameters KeyEncryptor
    {
        get
        {
            return this.dataReader.SourceRecords;
        }
    }
}
