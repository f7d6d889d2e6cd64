/*
 * Encrypts and decrypts a document package with a password, following the ECMA-376 Standard
 * Encryption approach: a salted, iterated SHA-1 key derivation, an AES key, and a verifier that
 * confirms the password. Decrypt reads the header and verifier from the encryption info stream,
 * checks the header, derives the key from the password and the stored salt, checks the password
 * against the verifier, and only then decrypts the package. Encrypt runs the mirror path: it
 * writes a fixed header, draws a fresh salt, derives a 128-bit key, writes a new verifier after
 * the header and encrypts the package. In both directions one crypto transform serves both the
 * verifier and the package data.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal class StandardEncryptionProcessor : IDocumentProcessor
{
    public void Decrypt(System.IO.Stream encryptionInfo, System.IO.Stream encryptedPackage, System.IO.Stream output, System.String password)
    {
        // Reading starts 8 bytes into the stream, and the header and then the verifier are read in
        // sequence from the same reader, so their order must match the stream layout.
        encryptionInfo.Position = 8;
        System.IO.BinaryReader reader = new System.IO.BinaryReader(encryptionInfo);
        EncryptionHeader header = new EncryptionHeader(reader);
        EncryptionVerifier verifier = new EncryptionVerifier(reader, true);
        ValidateHeader(header);
        WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher = new WelriTec.Documents.Converters.Crypto.Sha1Hasher();
        // The key length comes from the header's KeySize in bits and the salt from the stored
        // verifier; a wrong password produces a different key here, not an error.
        System.Security.Cryptography.ICryptoTransform decryptor = RijndaelUtil.CreateDecryptor2(DeriveKey(header.KeySize, hasher, password, verifier.Salt));
        // Must run before DecryptPackage: it is the only place a wrong password is detected, and
        // it throws before any output is written.
        VerifyPassword(decryptor, verifier);
        DecryptPackage(decryptor, encryptedPackage, output);
    }


    void IDocumentProcessor.Decrypt(System.IO.Stream encryptionInfo, System.IO.Stream encryptedPackage, System.IO.Stream output, System.String password)
    {
        this.Decrypt(encryptionInfo, encryptedPackage, output, password);
    }


    public void Encrypt(System.IO.Stream encryptionInfo, System.IO.Stream package, System.IO.Stream encryptedPackage, System.String password)
    {
        WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher = new WelriTec.Documents.Converters.Crypto.Sha1Hasher();
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(encryptionInfo);
        // The header is written at the stream's current position and the verifier directly after
        // it, and the key is always derived at 128 bits.
        WriteHeader(writer);
        System.Byte[] salt = this.GenerateRandomBytes(16);
        System.Security.Cryptography.ICryptoTransform encryptor = RijndaelUtil.CreateEncryptor2(DeriveKey(128, hasher, password, salt));
        EncryptionVerifier verifier = this.CreateVerifier(encryptor, salt);
        verifier.Write(writer);
        EncryptPackage(encryptor, package, encryptedPackage);
    }


    private static void ValidateHeader(EncryptionHeader header)
    {
        // Flags must equal exactly the CryptoApi and Aes combination, so a header carrying any
        // extra flag is rejected; all three checks throw with the same message.
        if (header.Flags != (WelriTec.Documents.Converters.Encryption.HeaderFlags.CryptoApi | WelriTec.Documents.Converters.Encryption.HeaderFlags.Aes))
        {
            throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 10));
        }

        if (header.AlgorithmId != WelriTec.Documents.Converters.Encryption.AlgorithmType.Aes128
            && header.AlgorithmId != WelriTec.Documents.Converters.Encryption.AlgorithmType.Aes192
            && header.AlgorithmId != WelriTec.Documents.Converters.Encryption.AlgorithmType.Aes256)
        {
            throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 10));
        }

        if (header.HashAlgorithm != WelriTec.Documents.Converters.Encryption.AlgorithmIdHash.Sha1)
        {
            throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 10));
        }
    }


    private static void VerifyPassword(System.Security.Cryptography.ICryptoTransform decryptor, EncryptionVerifier verifier)
    {
        WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher = new WelriTec.Documents.Converters.Crypto.Sha1Hasher();
        // Both encrypted values are decrypted separately with the same transform, and the
        // comparison covers verifier.VerifierHashSize bytes, because the stored hash can be padded
        // beyond the digest length (CreateVerifier pads it to 32).
        System.Byte[] decryptedVerifier = decryptor.TransformFinalBlock(verifier.EncryptedVerifier, 0, verifier.EncryptedVerifier.Length);
        System.Byte[] decryptedVerifierHash = decryptor.TransformFinalBlock(verifier.EncryptedVerifierHash, 0, verifier.EncryptedVerifierHash.Length);
        System.Byte[] computedHash = hasher.ComputeHash(decryptedVerifier);
        if (!HashComparer.AreEqual(decryptedVerifierHash, computedHash, verifier.VerifierHashSize))
        {
            // A mismatch means the password does not fit this file's verifier; it surfaces as a
            // plain System.Exception, not as the InvalidOperationException used for header errors.
            throw new System.Exception(WelriTec.Collections.ColumnCollection.b("", 12));
        }
    }


    private static void DecryptPackage(System.Security.Cryptography.ICryptoTransform decryptor, System.IO.Stream encryptedPackage, System.IO.Stream output)
    {
        encryptedPackage.Position = 0;
        output.Position = 0;
        System.IO.BinaryReader reader = new System.IO.BinaryReader(encryptedPackage);
        // The first 8 bytes hold the plaintext length, and reading them leaves the stream
        // positioned at the ciphertext that TransformStream then consumes.
        System.Int64 size = reader.ReadInt64();
        // Output is sized up before decrypting and trimmed to the exact stored length afterwards,
        // which drops the padding bytes of the final block.
        output.SetLength((System.Int64)StringHelper.RoundUp(size, 512));
        RijndaelUtil.TransformStream(encryptedPackage, output, decryptor);
        output.SetLength(size);
        // Both streams are rewound so the caller can read them from the start.
        encryptedPackage.Position = 0;
        output.Position = 0;
    }


    private EncryptionVerifier CreateVerifier(System.Security.Cryptography.ICryptoTransform encryptor, System.Byte[] salt)
    {
        WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher = new WelriTec.Documents.Converters.Crypto.Sha1Hasher();
        System.Byte[] verifierBytes = this.GenerateRandomBytes(16);
        System.Byte[] verifierHash = hasher.ComputeHash(verifierBytes);
        // The SHA-1 digest is copied into a zero-filled 32-byte buffer so the encrypted hash
        // covers two whole 16-byte AES blocks; VerifierHashSize records 32 to match.
        System.Byte[] paddedHash = new System.Byte[32];
        System.Array.Copy((System.Array)verifierHash, (System.Array)paddedHash, verifierHash.Length);
        EncryptionVerifier verifier = new EncryptionVerifier();
        verifier.Salt = salt;
        verifier.SaltSize = 16;
        verifier.VerifierHashSize = 32;
        verifier.EncryptedVerifier = encryptor.TransformFinalBlock(verifierBytes, 0, verifierBytes.Length);
        verifier.EncryptedVerifierHash = encryptor.TransformFinalBlock(paddedHash, 0, paddedHash.Length);
        return verifier;
    }


    private static void WriteHeader(System.IO.BinaryWriter writer)
    {
        // Writes eleven fixed little-endian 32-bit values followed by a Unicode string; Decrypt
        // reads this layout back through EncryptionHeader, so the order and count must stay in
        // step with that reader.
        writer.Write(131076);
        writer.Write(36);
        writer.Write(140);
        writer.Write(36);
        writer.Write(0);
        writer.Write(26126);
        writer.Write(32772);
        writer.Write(128);
        writer.Write(24);
        writer.Write(0);
        writer.Write(0);
        BinaryStringWriter.WriteUnicodeString(WelriTec.Collections.ColumnCollection.b("", 3), writer);
    }


    private static void EncryptPackage(System.Security.Cryptography.ICryptoTransform encryptor, System.IO.Stream package, System.IO.Stream encryptedPackage)
    {
        package.Position = 0;
        encryptedPackage.Position = 0;
        // The original length is captured before the package is extended, then written as the
        // 8-byte prefix that DecryptPackage reads back.
        System.Int64 size = package.Length;
        package.SetLength((System.Int64)StringHelper.RoundUp(package.Length, 16));
        // The caller's package stream has already been lengthened to StringHelper.RoundUp(length,
        // 16), so encrypting changes it; the output is sized to that rounded length plus the
        // 8-byte prefix.
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(encryptedPackage);
        writer.Write(size);
        encryptedPackage.SetLength((System.Int64)(StringHelper.RoundUp(size, 16) + 8));
        RijndaelUtil.TransformStream(package, encryptedPackage, encryptor);
        package.Position = 0;
        encryptedPackage.Position = 0;
    }


    private static System.Byte[] DeriveKey(System.Int32 keySize, WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher, System.String password, System.Byte[] salt)
    {
        // The key is the first keySize/8 bytes of two SHA-1 digests joined end to end, each taken
        // over a 64-byte buffer filled with 54 or 92 and XORed with the password hash. Example:
        // keySize 128 gives a 16-byte key taken from the 40 combined bytes; 256 gives 32 bytes,
        // still within 40.
        System.Byte[] passwordHash = HashPassword(hasher, password, salt);
        System.Byte[] innerHash = CreatePaddedHash(hasher, (System.Byte)54, passwordHash);
        System.Byte[] outerHash = CreatePaddedHash(hasher, (System.Byte)92, passwordHash);
        System.Byte[] combined = new System.Byte[innerHash.Length + outerHash.Length];
        innerHash.CopyTo(combined, 0);
        outerHash.CopyTo(combined, innerHash.Length);
        System.Byte[] key = new System.Byte[keySize / 8];
        System.Array.Copy((System.Array)combined, key, key.Length);
        return key;
    }


    private static System.Byte[] HashPassword(WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher, System.String password, System.Byte[] salt)
    {
        if (password == null)
        {
            password = "";
        }

        // The salt is placed before the UTF-16LE bytes of the password, and a null password is
        // treated the same as an empty one.
        System.Byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(password);
        System.Byte[] buffer = new System.Byte[salt.Length + passwordBytes.Length];
        salt.CopyTo(buffer, 0);
        passwordBytes.CopyTo(buffer, salt.Length);
        System.Byte[] hash = hasher.ComputeHash(buffer);
        System.Byte[] iterationBuffer = new System.Byte[4 + hash.Length];
        System.Int32 iteration = 0;
        // Each of the 50,000 rounds hashes a 4-byte iteration number at offset 0 followed by the
        // previous hash; the buffer is sized 4 plus the hash length, which holds only while every
        // digest has the same length.
        while (iteration < 50000)
        {
            StringHelper.WriteInt32(iteration, iterationBuffer, 0);
            hash.CopyTo(iterationBuffer, 4);
            hash = hasher.ComputeHash(iterationBuffer);
            iteration++;
        }

        // The final round reverses that layout in the same buffer: hash first, then a block number
        // of 0 in the last 4 bytes.
        hash.CopyTo(iterationBuffer, 0);
        StringHelper.WriteInt32(0, iterationBuffer, hash.Length);
        return hasher.ComputeHash(iterationBuffer);
    }


    private static System.Byte[] CreatePaddedHash(WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher, System.Byte padding, System.Byte[] hash)
    {
        // The pad value fills all 64 bytes and only the first hash.Length bytes are XORed, so the
        // bytes after the hash keep the pad value.
        System.Byte[] buffer = new System.Byte[64];
        System.Int32 i = 0;
        while (i < buffer.Length)
        {
            buffer[i] = padding;
            i++;
        }

        System.Int32 j = 0;
        while (j < hash.Length)
        {
            buffer[j] = (System.Byte)(buffer[j] ^ hash[j]);
            j++;
        }

        return hasher.ComputeHash(buffer);
    }


    private System.Byte[] GenerateRandomBytes(System.Int32 count)
    {
        System.Byte[] bytes = new System.Byte[count];
        random.GetBytes(bytes);
        return bytes;
    }


    /// <summary>
    /// One generator per instance supplies both the salt and the verifier bytes.
    /// </summary>
    private readonly System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
}
