/*
 * Decrypts a password-protected package using an encryption header read from the info stream. It
 * derives a password key by repeated hashing, checks the password against a stored verifier, and
 * checks a keyed hash over the encrypted package before producing any plaintext. Decrypt fixes the
 * order of steps: InitializeCipher must run first, because it sets up the cipher, the hash
 * provider and the password key that every later step uses. The package is then decrypted in
 * 4096-byte segments, each with its own IV derived from a salt and the segment index.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal class EncryptedDocumentDecryptor : DocumentDecryptorBase
{
    private EncryptionHeader3 header;
    private HashProvider hashProvider;
    private byte[] passwordKey;

    /// <summary>
    /// The first three keys are hashed with the password key to give separate decryption keys; the
    /// last two are hashed with the header's salt to form IVs.
    /// </summary>
    private static readonly byte[] VerifierInputBlockKey = new byte[] { 0xFE, 0xA7, 0xD2, 0x76, 0x3B, 0x4B, 0x9E, 0x79 };
    private static readonly byte[] VerifierValueBlockKey = new byte[] { 0xD7, 0xAA, 0x0F, 0x6D, 0x30, 0x61, 0x34, 0x4E };
    private static readonly byte[] KeyValueBlockKey = new byte[] { 0x14, 0x6E, 0x0B, 0xE7, 0xAB, 0xAC, 0xD0, 0xD6 };
    private static readonly byte[] IntegrityKeyBlockKey = new byte[] { 0x5F, 0xB2, 0xAD, 0x01, 0x0C, 0xB9, 0xE1, 0xF6 };
    private static readonly byte[] IntegrityValueBlockKey = new byte[] { 0xA0, 0x67, 0x7F, 0x02, 0xB2, 0x2C, 0x84, 0x33 };

    private RijndaelManaged cipher = new RijndaelManaged();

    public EncryptedDocumentDecryptor()
    {
    }

    public void Decrypt(Stream info, Stream package, Stream output, System.String password)
    {
        // The header is read starting at byte 8 of the info stream.
        info.Position = 8L;
        BinaryReader reader = new BinaryReader(info);
        this.header = new EncryptionHeader3(reader);
        if (this.GetParameters().jrf() != WelriTec.BookmarkStart.b("", 3))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 3));
        }
        if (this.GetParameters().jrh() != WelriTec.BookmarkStart.b("", 3))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 3));
        }
        this.InitializeCipher(password);
        if (!this.VerifyPassword())
        {
            throw new Exception(WelriTec.BookmarkStart.b("", 3));
        }
        if (!this.VerifyIntegrity(package))
        {
            throw new Exception(WelriTec.BookmarkStart.b("", 3));
        }
        // The package key is decrypted again here, because VerifyIntegrity derives the same key
        // but does not return it.
        byte[] key = this.DecryptValue(this.GetParameters().jri(), this.GetParameters().pyo(), KeyValueBlockKey);
        this.DecryptPackage(package, output, key);
    }

    private void InitializeCipher(System.String password)
    {
        this.cipher = new RijndaelManaged();
        this.hashProvider = new HashProvider();
        // jrb() is taken in bytes and jrc() in bits, so a jrb() of 16 gives a 128-bit block.
        this.cipher.BlockSize = this.GetParameters().jrb() << 3;
        this.cipher.KeySize = this.GetParameters().jrc();
        // CFB is used only when jrg() equals the fixed string; every other value gives CBC.
        this.cipher.Mode = this.GetParameters().jrg() == WelriTec.BookmarkStart.b("", 6) ? CipherMode.CFB : CipherMode.CBC;
        // With zero padding, decryption strips nothing, so each result keeps its input's length.
        this.cipher.Padding = System.Security.Cryptography.PaddingMode.Zeros;
        this.passwordKey = this.DeriveKey(password, this.GetParameters().jri(), this.GetParameters().jre());
    }

    private void DecryptPackage(Stream input, Stream output, byte[] key)
    {
        input.Position = 0L;
        output.Position = 0L;
        BinaryReader reader = new BinaryReader(input);
        // The package starts with an Int64 plaintext length, which is used at the end to trim the
        // segment-padded output.
        long size = reader.ReadInt64();
        output.SetLength((long)StringHelper.nnn(size, 512));
        byte[] buffer = new byte[4096];
        for (int i = 0; input.Position < input.Length; i++)
        {
            int count = System.Math.Min((int)(input.Length - input.Position), 4096);
            input.Read(buffer, 0, count);
            // The IV for segment i comes from hashing the header's jri() followed by
            // BitConverter.GetBytes(i). It is resized to the block size and padded with 0x36 if
            // the hash is shorter.
            byte[] iv = this.HashAndResize(this.GetHeader().jri(),
                System.BitConverter.GetBytes(i), this.GetHeader().jrb(), 0x36);
            // The whole 4096-byte buffer is decrypted even for a short final segment, but only
            // count bytes are written.
            byte[] plain = this.DecryptBlock(key, iv, buffer);
            output.Write(plain, 0, count);
        }

        output.SetLength(size);
        output.Position = 0;
    }

    private bool VerifyPassword()
    {
        byte[] salt = this.GetParameters().jri();
        int hashSize = this.GetParameters().jrd();
        // Decrypts the stored verifier value and trims it to hashSize, then compares it with the
        // hash of the decrypted verifier input.
        byte[] expected = Resize(this.DecryptValue(salt, this.GetParameters().pyn(), VerifierValueBlockKey), hashSize, 0);
        byte[] actual = this.hashProvider.uls(this.DecryptValue(salt, this.GetParameters().pym(), VerifierInputBlockKey));
        return ArrayComparer.ddj(expected, actual);
    }

    private bool VerifyIntegrity(Stream package)
    {
        byte[] keySalt = this.GetParameters().jri();
        byte[] headerSalt = this.GetHeader().jri();
        int hashSize = this.GetHeader().jrd();
        int blockSize = this.GetHeader().jrb();
        byte[] key = this.DecryptValue(keySalt, this.GetParameters().pyo(), KeyValueBlockKey);
        // Each integrity IV hashes the header salt with its own block key, so the key and the
        // value are decrypted under different IVs.
        byte[] keyIv = this.HashAndResize(headerSalt, IntegrityKeyBlockKey, blockSize, 0);
        KeyedHashAlgorithm hmac = KeyedHashAlgorithm.Create(WelriTec.BookmarkStart.b("", 13) + this.GetHeader().jrh());
        hmac.Key = this.DecryptAndResize(key, keyIv, this.GetHeader().xaf(), hashSize, 0);
        // ComputeHash reads the package from its current position to its end; DecryptPackage later
        // rewinds it to 0 on its own.
        byte[] computed = hmac.ComputeHash(package);
        byte[] valueIv = this.HashAndResize(headerSalt, IntegrityValueBlockKey, blockSize, 0);
        byte[] stored = this.DecryptAndResize(key, valueIv, this.GetHeader().xae(), hashSize, 0);
        return ArrayComparer.ddj(computed, stored);
    }

    private byte[] DecryptValue(byte[] iv, byte[] data, byte[] blockKey)
    {
        return this.DecryptBlock(this.DeriveBlockKey(blockKey), iv, data);
    }

    private byte[] DecryptAndResize(byte[] key, byte[] iv, byte[] data, int size, byte pad)
    {
        return Resize(this.DecryptBlock(key, iv, data), size, pad);
    }

    private byte[] DecryptBlock(byte[] key, byte[] iv, byte[] data)
    {
        ICryptoTransform decryptor = this.cipher.CreateDecryptor(key, iv);
        byte[] result = null;
        using (MemoryStream source = new MemoryStream(data, 0, data.Length))
        using (CryptoStream cryptoStream = new CryptoStream(source, decryptor, CryptoStreamMode.Read))
        {
            result = new byte[data.Length];
            cryptoStream.Read(result, 0, result.Length);
            return result;
        }
    }

    /// <summary>
    /// Hashes the salt followed by the UTF-16 password, with null treated as empty. Each of
    /// spinCount rounds then hashes a four-byte block that StringHelper.nnn fills from i, followed
    /// by the previous hash. With spinCount 0 the result is just that first hash.
    /// </summary>
    private byte[] DeriveKey(System.String password, byte[] salt, int spinCount)
    {
        byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(password ?? System.String.Empty);
        byte[] buff = this.Hash(salt, passwordBytes);

        byte[] block = new byte[buff.Length + 4];

        for (int i = 0; i < spinCount; i++)
        {
            StringHelper.nnn(i, block, 0);
            buff.CopyTo(block, 4);
            buff = this.hashProvider.uls(block);
        }

        return buff;
    }

    private byte[] DeriveBlockKey(byte[] blockKey)
    {
        // The key length is jrc() bits divided by 8, so 256 bits give 32 bytes, padded with 0x36
        // when the hash is shorter.
        return this.HashAndResize(this.passwordKey, blockKey, this.GetParameters().jrc() >> 3, 0x36);
    }

    private byte[] HashAndResize(byte[] first, byte[] second, int size, byte pad)
    {
        return Resize(this.Hash(first, second), size, pad);
    }

    private byte[] Hash(byte[] first, byte[] second)
    {
        byte[] bit = new byte[first.Length + second.Length];
        first.CopyTo(bit, 0);
        second.CopyTo(bit, first.Length);
        return this.hashProvider.uls(bit);
    }

    /// <summary>
    /// Copies up to size bytes and fills the rest with pad: a 20-byte source resized to 32 with pad
    /// 0x36 gives the 20 bytes followed by twelve 0x36 bytes.
    /// </summary>
    private static byte[] Resize(byte[] source, int size, byte pad)
    {
        byte[] value = new byte[size];
        for (int j = 0; j < size; j++)
        {
            value[j] = j < Math.Min(size, source.Length) ? source[j] : pad;
        }
        return value;
    }

    private EncryptionHeader3 GetHeader()
    {
        return this.header;
    }

    private EncryptionParameters GetParameters()
    {
        return this.header.xad();
    }
}
