/*
 * Encrypts a stream with a password-derived 128-bit AES key and writes the result into a
 * structured document as several named storages and streams. Encrypt runs the steps in a fixed
 * order. WriteEncryptionInfo creates the salt, the key and the verifier record and hands the key
 * back. WriteDataSpaces then writes the data-space storage through four helpers. A last stream
 * receives an 8-byte length prefix followed by the encrypted data. The only shared state is the
 * CipherUtility instance, which is used for key derivation, padding and block transforms.
 */
using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Each Encrypt call draws a fresh salt and verifier, so no key material is kept between calls.
/// </summary>
[CLSCompliant(false)]
internal class AesStreamEncryptor
{
    /// <summary>
    /// The AES block size in bytes; EncryptStream reads and writes in units of this size.
    /// </summary>
    private const int BlockSize = 16;
    /// <summary>
    /// These values are written unchanged into the encryption header by WriteEncryptionInfo.
    /// </summary>
    private const int Version = 131075;
    private const int Flags = 36;
    private const int AlgorithmId = 26126;
    private const int HashAlgorithmId = 32772;
    private const int ProviderType = 24;
    private const string ProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";

    /// <summary>
    /// Shared helper for key derivation, array concatenation and block-wise transforms.
    /// </summary>
    private CipherUtility cipherUtility = new CipherUtility();

    public AesStreamEncryptor()
    {
    }

    internal void Encrypt(Stream data, string password, IDocumentSource target)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        // An empty password is rejected as well as a null one, so key derivation always gets at
        // least one character.
        if (password == null || password.Length == 0)
        {
            throw new ArgumentOutOfRangeException("");
        }
        // This must run first because it generates the key that EncryptStream needs and stores the
        // salt that key was derived from.
        byte[] key = WriteEncryptionInfo(target, password);
        WriteDataSpaces(target);
        using (NamedStream package = target.CreateStream(""))
        {
            // Stream.Length requires a seekable stream. The length is read before any data is
            // consumed, so it is the full plaintext size.
            long length = data.Length;
            // A long always gives 8 bytes in the machine's byte order, which matches the count
            // written below. The encrypted body is padded to whole 16-byte blocks, so this prefix
            // is the only record of the exact plaintext length.
            byte[] lengthBytes = BitConverter.GetBytes(length);
            package.Write(lengthBytes, 0, 8);
            EncryptStream(data, key, (Stream)package);
        }
    }

    private void WriteDataSpaces(IDocumentSource target)
    {
        if (target == null)
        {
            throw new ArgumentNullException("");
        }
        // All four parts go into one child storage, which is disposed only after the last write.
        using (IDocumentSource storage = target.CreateStorage(""))
        {
            WriteDataSpaceInfo(storage);
            WriteTransformInfo(storage);
            WriteVersion(storage);
            WriteDataSpaceMap(storage);
        }
    }

    private void WriteVersion(IDocumentSource storage)
    {
        if (storage == null)
        {
            throw new ArgumentNullException("");
        }
        using (NamedStream stream = storage.CreateStream(""))
        {
            ByteWriter writer = new ByteWriter();
            writer.Save((Stream)stream);
        }
    }

    private void WriteTransformInfo(IDocumentSource storage)
    {
        using (IDocumentSource transformStorage = storage.CreateStorage(""))
        {
            using (IDocumentSource transform = transformStorage.CreateStorage(""))
            {
                using (NamedStream stream = transform.CreateStream(""))
                {
                    // The header and the text record are saved back to back into the same stream,
                    // so their order here is their order in the stream.
                    ContentWriter header = new ContentWriter();
                    header.SetKind(1);
                    header.SetIdentifier("");
                    header.SetName("");
                    header.SetReaderVersion(1);
                    header.SetUpdaterVersion(1);
                    header.SetWriterVersion(1);
                    header.Save((Stream)stream);
                    TextStreamWriter info = new TextStreamWriter();
                    info.SetText(string.Empty);
                    info.Save((Stream)stream);
                }
            }
        }
    }

    private void WriteDataSpaceInfo(IDocumentSource storage)
    {
        using (IDocumentSource infoStorage = storage.CreateStorage(""))
        {
            using (NamedStream stream = infoStorage.CreateStream(""))
            {
                SectionWriter definition = new SectionWriter();
                definition.GetReferences().Add("");
                definition.Save((Stream)stream);
            }
        }
    }

    private void WriteDataSpaceMap(IDocumentSource storage)
    {
        if (storage == null)
        {
            throw new ArgumentNullException("");
        }
        // The map is built completely, with one item holding one field, before its stream is
        // opened and written.
        RecordContainer map = new RecordContainer();
        RecordItem item = new RecordItem();
        RecordField field = new RecordField(0, "");
        map.GetItems().Add(item);
        item.GetFields().Add(field);
        item.SetName("");
        using (NamedStream stream = storage.CreateStream(""))
        {
            map.Save((Stream)stream);
        }
    }

    private byte[] WriteEncryptionInfo(IDocumentSource target, string password)
    {
        // The salt and the verifier are each 16 fresh random bytes. The 16-byte key matches the
        // 128-bit key size written into the header.
        byte[] salt = CreateRandomBytes(16);
        byte[] key = cipherUtility.DeriveKey(password, salt, 16);
        byte[] verifier = CreateRandomBytes(16);
        SHA1 sha = new SHA1Managed();
        using (NamedStream stream = target.CreateStream(""))
        {
            CryptoHeader info = new CryptoHeader();
            info.SetVersion(Version);
            info.SetFlags(Flags);
            DataBlock header = info.GetHeader();
            header.SetFlags(Flags);
            header.SetAlgorithmId(AlgorithmId);
            header.SetHashAlgorithmId(HashAlgorithmId);
            header.SetKeySize(128);
            header.SetProviderType(ProviderType);
            header.SetSizeExtra(0);
            header.SetReserved(0);
            header.SetProviderName("");
            CipherSegment segment = info.GetVerifier();
            segment.SetSalt(salt);
            segment.SetEncryptedVerifier(EncryptData(verifier, key));
            // SHA-1 yields 20 bytes, and that true size is recorded before padding. Since 20 % 16
            // = 4, twelve zero bytes are appended to make 32 bytes, a whole number of AES blocks,
            // before encryption.
            byte[] hash = sha.ComputeHash(verifier);
            int remainder = hash.Length % 16;
            segment.SetVerifierHashSize(hash.Length);
            if (remainder != 0)
            {
                hash = cipherUtility.Concat(hash, new byte[16 - remainder]);
            }
            segment.SetEncryptedVerifierHash(EncryptData(hash, key));
            info.Save((Stream)stream);
        }
        // The same key is returned so that Encrypt can use it for the payload.
        return key;
    }

    private byte[] CreateRandomBytes(int length)
    {
        if (length <= 0)
        {
            throw new ArgumentOutOfRangeException("");
        }
        byte[] bytes = new byte[length];
        // The bytes come from the platform's cryptographic generator, and the generator is
        // disposed after one fill.
        using (RandomNumberGenerator random = RandomNumberGenerator.Create())
        {
            random.GetBytes(bytes);
        }
        return bytes;
    }

    private byte[] EncryptData(byte[] data, byte[] key)
    {
        AesCipher cipher = new AesCipher(AesCipher.KeySize.Bits128, key);
        // This passes key.Length, which is 16 for keys made here. The arrays passed in from this
        // class are 16 and 32 bytes, both whole blocks.
        return cipherUtility.Transform(data, new CipherUtility.BlockTransform(cipher.Encrypt), key.Length);
    }

    private void EncryptStream(Stream input, byte[] key, Stream output)
    {
        AesCipher cipher = new AesCipher(AesCipher.KeySize.Bits128, key);
        byte[] plain = new byte[BlockSize];
        byte[] encrypted = new byte[BlockSize];
        // The loop stops when Read returns 0. Every pass writes a full BlockSize block, so the
        // output length is a multiple of 16.
        while (input.Read(plain, 0, BlockSize) > 0)
        {
            cipher.Encrypt(plain, encrypted);
            output.Write(encrypted, 0, BlockSize);
        }
    }
}
