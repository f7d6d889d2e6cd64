using System;


using System.Security.Cryptography;

using System.Text;

internal class CryptoProviderSession : IDisposable
{
private EncryptionInfoWriter info;
private bool succeeded;
private IntPtr provider = IntPtr.Zero;
public CryptoProviderSession(EncryptionInfoWriter info)
{
    int enc = 18;
    this.info = info;
    succeeded = CryptApi.CryptAcquireContext(out provider, null, WelriTec.BookmarkStart.b("", enc), 1u, 0u);
}

public void Dispose()
{
    CryptApi.CryptReleaseContext(provider, 0);
}

internal bool VerifyPassword(string password)
{
    KeyContainer container = info.mkk();
    IntPtr key = DeriveKey(password, container.rfo(), 0u, info.mkg().lcu());
    byte[] verifier = DecryptData(key, container.rfp());
    byte[] verifierHash = DecryptData(key, container.rfr());
    CryptApi.CryptDestroyKey(key);
    SHA1 sha1 = new SHA1Managed();
    byte[] computedHash = sha1.ComputeHash(verifier);
    bool matches = true;
    for (int index = 0, length = verifierHash.Length; index < length; index++)
    {
        if (verifierHash[index] != computedHash[index])
        {
            matches = false;
            break;
        }
    }

    return matches;
}

internal byte[] DecryptData(IntPtr key, byte[] data)
{
    byte[] buffer = new byte[data.Length];
    Buffer.BlockCopy(data, 0, buffer, 0, data.Length);
    int length = buffer.Length;
    
    succeeded = CryptApi.CryptDecrypt(key, IntPtr.Zero, 0, 0u, buffer, ref length);
    return buffer;
}

internal IntPtr DeriveKey(string password, byte[] salt, uint block, int keyBits)
{
    if (password.Length > 255)
    {
        password = password.Substring(0, 255);
    }

    IntPtr key = IntPtr.Zero;
    byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
    byte[] saltBytes = salt;
    int dataLength = saltBytes.Length + passwordBytes.Length;
    byte[] data = new byte[dataLength];
    Buffer.BlockCopy(saltBytes, 0, data, 0, saltBytes.Length);
    Buffer.BlockCopy(passwordBytes, 0, data, saltBytes.Length, passwordBytes.Length);
    IntPtr hash = IntPtr.Zero;
    byte[] digest = new byte[0];
    
    if (CryptApi.CryptCreateHash(provider, 32772, IntPtr.Zero, 0, ref hash))
    {
        succeeded = CryptApi.CryptHashData(hash, data, dataLength, 0);
        succeeded = CryptApi.CryptGetHashParam(hash, 4, out int hashLen, out dataLength, 0);
        digest = new byte[hashLen];
        succeeded = CryptApi.CryptGetHashParam(hash, 2, digest, ref hashLen, 0);
        succeeded = CryptApi.CryptDestroyHash(hash);
    }

    int tmpHashLen = digest.Length + 4;
    byte[] blockData = new byte[tmpHashLen];
    byte[] blockBytes = BitConverter.GetBytes(block);
    Buffer.BlockCopy(digest, 0, blockData, 0, digest.Length);
    Buffer.BlockCopy(blockBytes, 0, blockData, digest.Length, blockBytes.Length);
    hash = IntPtr.Zero;
    
    if (CryptApi.CryptCreateHash(provider, 32772, IntPtr.Zero, 0, ref hash))
    {
        succeeded = CryptApi.CryptHashData(hash, blockData, tmpHashLen, 0);
        succeeded = CryptApi.CryptDeriveKey(provider, 26625, hash, keyBits << 16, ref key);
        succeeded = CryptApi.CryptDestroyHash(hash);
    }

    return key;
}

    
}
