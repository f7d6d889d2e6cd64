// Written from its callers (CryptoProvider, the RC4 CryptoAPI key and verifier of an encrypted .doc, [MS-OFFCRYPTO] 2.3.5;
// DocumentEncryptor, which names it NativeCryptoApi): the CryptoAPI functions of advapi32 they call (Windows only).
using System;
using System.Runtime.InteropServices;

internal static class NativeCrypto
{
	[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "CryptAcquireContextW")]
	internal static extern bool CryptAcquireContext(out IntPtr provider, string container, string providerName, uint providerType, uint flags);

	[DllImport("advapi32.dll", SetLastError = true)]
	internal static extern bool CryptReleaseContext(IntPtr provider, uint flags);

	[DllImport("advapi32.dll", SetLastError = true)]
	internal static extern bool CryptCreateHash(IntPtr provider, uint algorithmId, IntPtr key, uint flags, ref IntPtr hash);

	[DllImport("advapi32.dll", SetLastError = true)]
	internal static extern bool CryptHashData(IntPtr hash, byte[] data, int dataLength, uint flags);

	// HP_HASHSIZE (4): the size of the hash value.
	[DllImport("advapi32.dll", SetLastError = true)]
	internal static extern bool CryptGetHashParam(IntPtr hash, uint parameter, out int value, out int valueLength, uint flags);

	// HP_HASHVAL (2): the hash value.
	[DllImport("advapi32.dll", SetLastError = true)]
	internal static extern bool CryptGetHashParam(IntPtr hash, uint parameter, byte[] value, ref int valueLength, uint flags);

	[DllImport("advapi32.dll", SetLastError = true)]
	internal static extern bool CryptDestroyHash(IntPtr hash);

	// The key size in bits is in the upper 16 bits of the flags.
	[DllImport("advapi32.dll", SetLastError = true)]
	internal static extern bool CryptDeriveKey(IntPtr provider, uint algorithmId, IntPtr hash, int flags, ref IntPtr key);

	[DllImport("advapi32.dll", SetLastError = true)]
	internal static extern bool CryptDecrypt(IntPtr key, IntPtr hash, int final, uint flags, byte[] data, ref int dataLength);

	[DllImport("advapi32.dll", SetLastError = true)]
	internal static extern bool CryptDestroyKey(IntPtr key);
}
