/*
 * Decrypts a password-protected package held in a storage tree. Load must run first: it keeps the
 * root, parses the Header entry and, from the Intermediate storage, reads the data-space map and
 * then the single transform it names. TrySetPassword then derives a key from the password and the
 * header's salt. It keeps that key only if the SHA-1 hash of the decrypted verifier matches the
 * decrypted verifier hash. GetDecryptedStream needs that key: it reads a size prefix and the
 * block-padded payload from the Data entry, decrypts them and returns an in-memory stream cut to
 * the stated size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

[CLSCompliant(false)]
internal class EncryptedPackageReader
{
    private byte[] key;
    private spr᥋ dataSpaces;
    private ld header;
    private pi storage;
    /// <summary>
    /// Payload lengths are rounded up to a multiple of this before decryption.
    /// </summary>
    private int blockSize = 16;
    private sprᰈ crypto = new sprᰈ();
    internal Stream GetDecryptedStream()
    {
        // The key is set only by a TrySetPassword call whose password passes verification; a
        // rejected password leaves it null.
        if (this.key == null)
            throw new InvalidOperationException(@"There is no password available for this object");
        MemoryStream result = new MemoryStream();
        using (cb data = this.storage.ᜁ(@"Data"))
        {
            byte[] sizeBytes = new byte[8];
            data.Read(sizeBytes, 0, 8);
            // The prefix is eight bytes but only its first four are read as the size, which must
            // fit in what remains of the entry.
            int size = BitConverter.ToInt32(sizeBytes, 0);
            if (size < 0 || size > data.Length - data.Position)
                throw new InvalidDataException(@"Invalid encrypted data size");
            int remainder = size % blockSize;
            // For example a size of 100 gives remainder 4, so 112 bytes are read and decrypted; a
            // size of 96 is read as is.
            int paddedSize = remainder > 0 ? size + blockSize - remainder : size;
            byte[] encrypted = new byte[paddedSize];
            data.Read(encrypted, 0, paddedSize);
            byte[] decrypted = Decrypt(encrypted, this.key);
            // Only the first size bytes are kept, dropping the padding, and the stream is rewound
            // so the caller reads from its start.
            result.Write(decrypted, 0, size);
            result.Position = 0;
        }
        return result;
    }
    internal void Load(pi root)
    {
        if (root == null)
            throw new ArgumentNullException("str");
        this.storage = root;
        using (Stream headerStream = root.ᜁ(@"Header"))
        {
            this.header = new ld(headerStream);
        }
        using (pi intermediate = root.ᜅ(@"Intermediate"))
        {
            // The map must be read first because ReadTransform takes its single entry from it.
            this.ReadDataSpaceMap(intermediate);
            this.ReadTransform(intermediate);
        }
    }
    internal bool TrySetPassword(string password)
    {
        qo info = this.header.ᜁ();
        this.key = DeriveKey(password, info);
        return this.key != null;
    }
    private byte[] DeriveKey(string password, qo info)
    {
        byte[] salt = info.ᜁ();
        byte[] derived = this.crypto.ᜀ(password, salt, 16);
        byte[] verifier = this.Decrypt(info.ᜀ(), derived);
        byte[] verifierHash = this.Decrypt(info.ᜂ(), derived);
        SHA1 sha = new SHA1Managed();
        byte[] hash = sha.ComputeHash(verifier);
        // Each byte of the 20-byte SHA-1 hash is compared with the decrypted verifier hash; any
        // mismatch means a wrong password, which is signalled by returning null.
        for (int i = 0; i < hash.Length; i++)
        {
            if (hash[i] != verifierHash[i])
                return null;
        }
        return derived;
    }
    private byte[] Decrypt(byte[] data, byte[] keyBytes)
    {
        ij cipher = new ij(ij.KeySize.Bits128, keyBytes);
        return this.crypto.ᜀ(data, new sprᰈ.en(cipher.ᜀ), keyBytes.Length);
    }
    private void ReadTransform(pi root)
    {
        List<gl> entries = this.dataSpaces.ᜀ();
        // Exactly one data space and one transform are accepted; any other count throws.
        if (entries.Count != 1)
            throw new Exception(@"Unexpected number of data spaces");
        gl entry = entries[0];
        string name = entry.ᜁ();
        string transformName = null;
        using (pi definitions = root.ᜅ(@"Definitions"))
        {
            using (Stream definition = definitions.ᜁ(name))
            {
                sprᶡ reader = new sprᶡ(definition);
                List<string> transforms = reader.ᜀ();
                if (transforms.Count != 1)
                    throw new Exception(@"Unexpected number of transforms");
                transformName = transforms[0];
            }
        }
        using (pi transformStorage = root.ᜅ(@"Transforms"))
        {
            using (pi transform = transformStorage.ᜅ(transformName))
            {
                this.ReadTransformInfo(transform);
            }
        }
    }
    private void ReadDataSpaceMap(pi root)
    {
        if (root == null)
            throw new ArgumentNullException("storage");
        using (Stream mapStream = root.ᜁ(@"Document"))
        {
            this.dataSpaces = new spr᥋(mapStream);
        }
    }
    private void ReadTransformInfo(pi transform)
    {
        using (Stream infoStream = transform.ᜁ(@"Workbook"))
        {
            new sprᴡ(infoStream);
            new sprỗ(infoStream);
        }
    }
}
