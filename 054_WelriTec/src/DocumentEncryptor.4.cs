/*
 * Encrypts and decrypts a document stream with a password, keeping the key-check data in a
 * separate info stream. Encrypt writes a fixed header, derives a key from the password and a
 * random salt, stores an encrypted random verifier and its hash, then encrypts the payload behind
 * an 8-byte length prefix. Decrypt reads the same structures back, rejects unsupported settings
 * and wrong passwords, and only then decrypts the payload. Both directions use the same key
 * derivation: a salted hash iterated 50000 times, then two pad-XOR hashes joined together.
 */
using System;

internal class DocumentEncryptor : EncryptorBase
{
    /// <summary>
    /// One generator is shared by every salt and verifier that this instance produces.
    /// </summary>
    private readonly System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();

    public void Decrypt(System.IO.Stream infoStream, System.IO.Stream input, System.IO.Stream output, string password)
    {
        // The first 8 bytes are the two Int32 values that WriteHeader writes first, so the info
        // stream must start at offset 0 with those values.
        infoStream.Position = 8;
        System.IO.BinaryReader rdr = new System.IO.BinaryReader(infoStream);
        EncryptionHeader2 header = new EncryptionHeader2(rdr);
        EncryptionVerifier body = new EncryptionVerifier(rdr, true);
        ValidateHeader(header);
        WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher = new WelriTec.Documents.Converters.Crypto.Sha1Hasher();
        // The key size comes from the header, and the salt comes from the verifier's aakv field,
        // which CreateVerifier fills with the salt.
        System.Security.Cryptography.ICryptoTransform transform = RijndaelHelper.GetDecryptor(DeriveKey(header.KeySize, hasher, password, body.aakv));
        // Checksum to ensure that we got the correct key.
        VerifyPassword(transform, body);

        DecryptStream(transform, input, output);
    }

    public void Encrypt(System.IO.Stream infoStream, System.IO.Stream input, System.IO.Stream output, string password)
    {
        WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher = new WelriTec.Documents.Converters.Crypto.Sha1Hasher();

        System.IO.BinaryWriter wtr = new System.IO.BinaryWriter(infoStream);
        // The header is a fixed set of values and does not depend on the password or the salt.
        WriteHeader(wtr);

        byte[] salt = this.GenerateRandomBytes(16);
        // The key size is always 128 bits here, whatever the header says.
        System.Security.Cryptography.ICryptoTransform transform = RijndaelHelper.GetEncryptor(DeriveKey(128, hasher, password, salt));
        EncryptionVerifier body = this.CreateVerifier(transform, salt);
        // The verifier is written right after the header. This is the same order in which Decrypt
        // reads it back.
        body.aakz(wtr);

        EncryptStream(transform, input, output);
    }

    private EncryptionVerifier CreateVerifier(System.Security.Cryptography.ICryptoTransform transform, byte[] salt)
    {
        WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher = new WelriTec.Documents.Converters.Crypto.Sha1Hasher();

        byte[] rgbVerifier = this.GenerateRandomBytes(16);
        byte[] rgbVerifierHash = hasher.ComputeHash(rgbVerifier);
        // The hash is copied into a 32-byte buffer that starts as all zeros, so any bytes past the
        // hash stay zero before encryption.
        byte[] rgbVerifierHashFinal = new byte[32];
        Array.Copy(rgbVerifierHash, rgbVerifierHashFinal, rgbVerifierHash.Length);

        EncryptionVerifier body = new EncryptionVerifier();
        body.aakv = salt;
        // aakx is the length that VerifyPassword later passes to GridEquality.adyb when it
        // compares the hashes.
        body.aaku = 16;
        body.aakx = 32;
        body.aakw = transform.TransformFinalBlock(rgbVerifier, 0, rgbVerifier.Length);
        body.aaky = transform.TransformFinalBlock(rgbVerifierHashFinal, 0, rgbVerifierHashFinal.Length);

        return body;
    }

    private static void ValidateHeader(EncryptionHeader2 header)
    {
        switch (header.Algorithm)
        {
            case WelriTec.Documents.Converters.Encryption.AlgorithmType.Aes192:
                {
                    break;
                }
            case WelriTec.Documents.Converters.Encryption.AlgorithmType.Aes128:
                {
                    break;
                }
            case WelriTec.Documents.Converters.Encryption.AlgorithmType.Aes256:
                {
                    break;
                }
            default:
                {
                    throw new System.InvalidOperationException("currently, only AES encryption supported.");
                }
        }

        // Flags must equal CryptoApi combined with Aes exactly, so any extra or missing flag is
        // rejected.
        if (header.Flags != (WelriTec.Documents.Converters.Encryption.HeaderFlags.CryptoApi | WelriTec.Documents.Converters.Encryption.HeaderFlags.Aes))
        {
            throw new System.InvalidOperationException("currently, only AES encryption supported.");
        }

        switch (header.HashAlgorithm)
        {
            case WelriTec.Documents.Converters.Encryption.AlgorithmIdHash.Sha1:
                {
                    break;
                }
            default:
                {
                    throw new System.InvalidOperationException("currently, only AES encryption supported.");
                }
        }
    }

    private static void VerifyPassword(System.Security.Cryptography.ICryptoTransform transform, EncryptionVerifier verifier)
    {
        WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher = new WelriTec.Documents.Converters.Crypto.Sha1Hasher();

        // The same transform decrypts both the verifier and its hash, and Decrypt then reuses it
        // for the payload.
        byte[] rgbVerifier       = transform.TransformFinalBlock(verifier.aakw, 0, verifier.aakw.Length);
        byte[] rgbVerifierHash   = transform.TransformFinalBlock(verifier.aaky, 0, verifier.aaky.Length);

        byte[] rgbVerifierEncryptedHash = hasher.ComputeHash(rgbVerifier);

        // The password is accepted only when adyb returns true for the decrypted stored hash, the
        // recomputed hash and the length in aakx.
        if (!GridEquality.adyb(rgbVerifierHash, rgbVerifierEncryptedHash, verifier.aakx))
        {
            throw new System.Exception("invalid password");
        }
    }

    private static void WriteHeader(System.IO.BinaryWriter writer)
    {
        // Eleven Int32 values are written, followed by an empty Unicode string.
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
        TextEncodingHelper.WriteUnicodeBytes("", writer);
    }

    private static void EncryptStream(System.Security.Cryptography.ICryptoTransform transform, System.IO.Stream input, System.IO.Stream output)
    {
        // Step 1. Get length of unencrypted string.
        // Step 2. Encrypt the string.
        input.Position            = 0;
        output.Position           = 0;

        long lengthOriginal       = input.Length;
        // The caller's input stream is resized in place before encryption, so it must be writable
        // and seekable.
        input.SetLength(StringHelper.gnl(input.Length, 16));

        System.IO.BinaryWriter wtr = new System.IO.BinaryWriter(output);
        // An 8-byte original length is the prefix of the output. DecryptStream reads it back to
        // trim the padding.
        wtr.Write(lengthOriginal);

        // The extra sizeof(long) bytes leave room for the length prefix at the front of the
        // output.
        output.SetLength(StringHelper.gnl(lengthOriginal, 16) + sizeof(long));

        RijndaelHelper.TransformStream(input, output, transform);

        // RESET
        input.Position            = 0;
        output.Position           = 0;
    }

    private static void DecryptStream(System.Security.Cryptography.ICryptoTransform transform, System.IO.Stream input, System.IO.Stream output)
    {
        // Step 1. Get length of unencrypted string.
        // Step 2. Decrypt the string.
        input.Position        = 0;
        output.Position       = 0;

        System.IO.BinaryReader rdr = new System.IO.BinaryReader(input);
        // ReadInt64 consumes exactly the 8-byte prefix, so TransformStream starts at the
        // ciphertext.
        long lengthPlainTxt = rdr.ReadInt64();

        // A negative length, or one larger than the bytes that follow the prefix, is rejected
        // before any output is resized.
        if (lengthPlainTxt < 0 || lengthPlainTxt > input.Length - sizeof(long))
        {
            throw new System.IO.InvalidDataException("invalid encrypted package length.");
        }

        output.SetLength(StringHelper.gnl(lengthPlainTxt, 512));

        RijndaelHelper.TransformStream(input, output, transform);

        // Truncating to the stored length drops the padding. For example, a stored length of 1000
        // leaves exactly 1000 bytes in the output.
        output.SetLength(lengthPlainTxt);

        // RESET
        input.Position        = 0;
        output.Position       = 0;
    }

    //
    // Salt and Key generation
    //

    private byte[] GenerateRandomBytes(int length)
    {
        byte[] salt = new byte[length];
        this.random.GetBytes(salt);
        return salt;
    }

    private static byte[] DeriveKey(int keySize, WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher, string password, byte[] salt)
    {
        byte[] hashing   = HashPassword(hasher, password, salt);

        // The two pad bytes give two different hashes of the same password hash, and DeriveKey
        // joins them into one buffer.
        byte[] x1        = HashWithPad(hasher, (byte) 0x36, hashing);
        byte[] x2        = HashWithPad(hasher, (byte) 0x5C, hashing);

        byte[] hybrid    = new byte[x1.Length + x2.Length];
        x1.CopyTo(hybrid, 0);
        x2.CopyTo(hybrid, x1.Length);

        byte[] key = new byte[keySize / 8];
        // The key is taken from the start of x1 followed by x2. A 128-bit key takes the first 16
        // bytes, and Array.Copy throws if keySize / 8 is more than the combined length.
        Array.Copy(hybrid, 0, key, 0, key.Length);

        return key;
    }

    private static byte[] HashPassword(WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher, string password, byte[] salt)
    {
        // A null password is treated the same as an empty one, so both give the same key.
        if (password == null)
        {
            password = "";
        }

        // The salt goes before the UTF-16 password bytes in the first hash input.
        byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(password);
        byte[] passBytes  = new byte[salt.Length + passwordBytes.Length];
        salt.CopyTo(passBytes, 0);
        passwordBytes.CopyTo(passBytes, salt.Length);

        byte[] hashing    = hasher.ComputeHash(passBytes);

        // The leading sizeof(int) bytes are kept for the counter, which StringHelper.gnl writes on
        // each round before the previous hash is appended.
        byte[] current    = new byte[sizeof(int) + hashing.Length];
        int i             = 0;

        for (; i < 50000; i++)
        {
            StringHelper.gnl(i, current, 0);
            hashing.CopyTo(current, sizeof(int));
            hashing = hasher.ComputeHash(current);
        }

        // The final input puts the hash first and the counter slot after it, which is the reverse
        // of the loop layout, with 0 passed to gnl.
        hashing.CopyTo(current, 0);
        StringHelper.gnl(0, current, hashing.Length);

        return hasher.ComputeHash(current);
    }

    private static byte[] HashWithPad(WelriTec.Documents.Converters.Crypto.Sha1Hasher hasher, byte pad, byte[] data)
    {
        // The buffer is 64 bytes of pad. data is XORed over its front, so data longer than 64
        // bytes would index past the end and throw.
        byte[] current    = new byte[66 - 2];
        int i             = 0;

        for (; i < current.Length; i++)
        {
            current[i] = pad;
        }
        for (i = 0; i < data.Length; i++)
        {
            current[i] = (byte) (current[i] ^ data[i]);
        }

        return hasher.ComputeHash(current);
    }
}
