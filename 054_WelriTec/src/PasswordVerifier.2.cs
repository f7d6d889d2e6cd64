using System;
using System.Text;
using System.Security.Cryptography;

internal class PasswordVerifier : IDisposable
{
    internal const int SaltLength = 16;
    internal const int ChunkLength = 64;
    internal const int BlockLength = 512;
    internal const int NoFlags = 0;
    internal const int HashFlag = 256;
    internal const uint VerifierMagic = 52811;

    private EncryptionInfo m_encryption;
    private EncryptionHeader m_encrription;
    private bool b_result;

    public EncryptionHeader Header
    {
        get { return m_encrription; }
    }

    public EncryptionInfo Info
    {
        get
        {
            return m_encryption;
        }
    }


    private IntPtr m_handler = IntPtr.Zero;

    public PasswordVerifier(EncryptionHeader encription, EncryptionInfo encryption)
    {
        int providerIndex = 11;
        m_encrription = encription;
        m_encryption = encryption;
        b_result = NativeCrypto.CryptAcquireContext(
                    out m_handler,
                    null,
                    WelriTec.Collections.ColumnCollection.b(string.Empty, providerIndex),
                    1,
                    0);
    }

    public void Dispose()
    {
        NativeCrypto.CryptReleaseContext(m_handler, 0);
    }

    internal bool PasswordVerify(string password)
    {
        EncryptionInfo encription = Info;
        IntPtr derivekey = CreateDeriveKey(password, encription.Salt, 0, Header.KeySize);
        byte[] encriptData = Decrypt(derivekey, encription.EncryptedVerifier);
        byte[] hashData = Decrypt(derivekey, encription.VerifierHash);
        NativeCrypto.CryptDestroyKey(derivekey);
        var shaM = new SHA1Managed();
        var hashVer = shaM.ComputeHash(encriptData);
        bool result = true;
        for (int i = 0, length = hashData.Length; i < length; i++)
        {
            if (hashData[i] != hashVer[i])
            {
                result = false;
                break;
            }
        }
        return result;
    }

    internal byte[] Decrypt(IntPtr hKey, byte[] instream)
    {
        var stream = new byte[instream.Length];
        Buffer.BlockCopy(instream, 0, stream, 0, instream.Length);

        int len = stream.Length;
        b_result = NativeCrypto.CryptDecrypt(hKey, IntPtr.Zero, 0, 0, stream, ref len);
        return stream;
    }

    internal IntPtr CreateDeriveKey(string password, byte[] salt, UInt32 block, int keySize)
    {
        if (password.Length > 255)
        {
            password = password.Substring(0, 255);
        }
        IntPtr derivekey = IntPtr.Zero;
        byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
        byte[] allBytes = salt;
        int nRealKeyLen = allBytes.Length + passwordBytes.Length;
        byte[] hashData = new byte[nRealKeyLen];
        Buffer.BlockCopy(allBytes, 0, hashData, 0, allBytes.Length);
        Buffer.BlockCopy(passwordBytes, 0, hashData, allBytes.Length, passwordBytes.Length);
        IntPtr hash = IntPtr.Zero;
        byte[] hashValue = new byte[0];
        if (NativeCrypto.CryptCreateHash(
            m_handler,
            32772,
            IntPtr.Zero,
            0,
            ref hash))
        {
            b_result = NativeCrypto.CryptHashData(hash, hashData, nRealKeyLen, 0);
            int hashSize;
            b_result = NativeCrypto.CryptGetHashParam(hash, 4, out hashSize, out nRealKeyLen, 0);
            hashValue = new byte[hashSize];
            b_result = NativeCrypto.CryptGetHashParam(hash, 2, hashValue, ref hashSize, 0);
            b_result = NativeCrypto.CryptDestroyHash(hash);
        }

        allBytes = BitConverter.GetBytes(block);
        int nLen = hashValue.Length + 4;
        byte[] newBuf = new byte[nLen];
        Buffer.BlockCopy(hashValue, 0, newBuf, 0, hashValue.Length);
        Buffer.BlockCopy(allBytes, 0, newBuf, hashValue.Length, allBytes.Length);
        hash = IntPtr.Zero;
        if (!NativeCrypto.CryptCreateHash(
            m_handler,
            32772,
            IntPtr.Zero,
            0,
            ref hash))
        {
            return derivekey;
        }
        b_result = NativeCrypto.CryptHashData(
            hash,
            newBuf,
            nLen,
            0);

        b_result = NativeCrypto.CryptDeriveKey(m_handler, 26625, hash, keySize << 16, ref derivekey);
        b_result = NativeCrypto.CryptDestroyHash(hash);
        return derivekey;
    }
}
