/*
 * Verifies a document password through the Windows CryptoAPI. It derives a key from the password
 * and a salt, decrypts two verifier fields, and checks a SHA-1 of one result against the other.
 * The constructor acquires the provider handle that DeriveKey hashes and derives keys against, and
 * Dispose releases it, so calls must come between the two. Every native call's return value
 * overwrites lastResult, which therefore reflects only the latest call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal class CryptoProvider
    : IDisposable
{
    private EncryptionInfo context;
    private bool lastResult;
    /// <summary>
    /// Stays zero until CryptAcquireContext fills it; every hash and key in this class is created
    /// against it.
    /// </summary>
    private IntPtr providerHandle = IntPtr.Zero;

    public CryptoProvider(EncryptionInfo context)
    {
        int keyIndex = 9;
        this.context = context;
        // The provider name passes through WelriTec.BookmarkStart.b with keyIndex before the
        // acquire call.
        this.lastResult = NativeCrypto.CryptAcquireContext(out this.providerHandle, null, WelriTec.BookmarkStart.b("Microsoft Base Cryptographic Provider v1.0", keyIndex), 1, 0);
    }

    public void Dispose()
    {
        NativeCrypto.CryptReleaseContext(this.providerHandle, 0);
    }

    internal bool VerifyPassword(string password)
    {
        EncryptionHeader payload = this.context.Trailer;
        // The key is derived for block 0 and lives only until CryptDestroyKey below, so both
        // Decrypt calls must come first.
        IntPtr key = this.DeriveKey(password, payload.Salt, 0, this.context.Payload.GetKeySize());
        byte[] verifier = this.Decrypt(key, payload.VerifierHash);
        byte[] verifierHash = this.Decrypt(key, payload.EncryptedVerifier);
        NativeCrypto.CryptDestroyKey(key);
        byte[] computedHash = new SHA1Managed().ComputeHash(verifier);
        bool matches = true;
        int length = verifierHash.Length;
        // The loop runs over verifierHash's length and stops at the first differing byte.
        for (int i = 0; i < length; i++)
        {
            if (verifierHash[i] != computedHash[i])
            {
                matches = false;
                break;
            }
        }
        return matches;
    }

    internal byte[] Decrypt(IntPtr key, byte[] data)
    {
        // Decryption works in place on a copy, so the caller's array is left unchanged; the
        // returned array keeps the input length even if the native call shortens length.
        byte[] buffer = new byte[data.Length];
        Buffer.BlockCopy(data, 0, buffer, 0, data.Length);
        int length = buffer.Length;
        this.lastResult = NativeCrypto.CryptDecrypt(key, System.IntPtr.Zero, 0, 0, buffer, ref length);
        return buffer;
    }

    internal IntPtr DeriveKey(string password, byte[] salt, uint blockNumber, int keySize)
    {
        // Passwords longer than 255 characters are cut to their first 255.
        if (password.Length > 255)
        {
            password = password.Substring(0, 255);
        }
        IntPtr key = System.IntPtr.Zero;
        // UTF-16 gives two bytes per character, so "abc" becomes 6 bytes; with a 16-byte salt,
        // data is 22 bytes, salt first.
        byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(password);
        byte[] saltBytes = salt;
        int dataLength = saltBytes.Length + passwordBytes.Length;
        byte[] data = new byte[dataLength];
        System.Buffer.BlockCopy(saltBytes, 0, data, 0, saltBytes.Length);
        System.Buffer.BlockCopy(passwordBytes, 0, data, saltBytes.Length, passwordBytes.Length);
        IntPtr hash = System.IntPtr.Zero;
        // If the first CryptCreateHash fails, hashValue stays empty and the second stage hashes
        // only the four block-number bytes.
        byte[] hashValue = new byte[0];
        if (NativeCrypto.CryptCreateHash(this.providerHandle, 32772, System.IntPtr.Zero, 0, ref hash))
        {
            this.lastResult = NativeCrypto.CryptHashData(hash, data, dataLength, 0);
            int hashSize;
            // The first query fills hashSize, which sizes the buffer the second query fills;
            // dataLength is reused as a scratch out value here.
            this.lastResult = NativeCrypto.CryptGetHashParam(hash, 4, out hashSize, out dataLength, 0);
            hashValue = new byte[hashSize];
            this.lastResult = NativeCrypto.CryptGetHashParam(hash, 2, hashValue, ref hashSize, 0);
            this.lastResult = NativeCrypto.CryptDestroyHash(hash);
        }
        // Second stage hashes the first hash followed by blockNumber in BitConverter byte order; a
        // 20-byte hash gives 24 bytes.
        int blockDataLength = hashValue.Length + 4;
        byte[] blockData = new byte[blockDataLength];
        byte[] blockBytes = BitConverter.GetBytes(blockNumber);
        Buffer.BlockCopy(hashValue, 0, blockData, 0, hashValue.Length);
        Buffer.BlockCopy(blockBytes, 0, blockData, hashValue.Length, blockBytes.Length);
        hash = System.IntPtr.Zero;
        if (NativeCrypto.CryptCreateHash(this.providerHandle, 32772, System.IntPtr.Zero, 0, ref hash))
        {
            this.lastResult = NativeCrypto.CryptHashData(hash, blockData, blockDataLength, 0);
            // keySize goes into the upper 16 bits of the flags, so 40 becomes 0x00280000; if
            // CryptCreateHash fails, the returned key stays zero.
            this.lastResult = NativeCrypto.CryptDeriveKey(this.providerHandle, 26625, hash, keySize << 16, ref key);
            this.lastResult = NativeCrypto.CryptDestroyHash(hash);
        }
        return key;
    }
}
