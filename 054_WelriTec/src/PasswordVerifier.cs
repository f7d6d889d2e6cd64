/*
 * Checks a password against encrypted verifier data from a KeyContainer, using Windows CryptoAPI
 * calls made through sprᾬ. The constructor acquires the provider handle that DeriveKey hashes
 * with, and Dispose releases it. VerifyPassword derives a key from the password and salt, decrypts
 * a verifier and its stored hash, and compares that hash with a SHA-1 of the verifier.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal class PasswordVerifier : IDisposable
{
	private KeyContainer keyContainer;

	private bool succeeded;

	private IntPtr providerHandle = IntPtr.Zero;

	public PasswordVerifier(KeyContainer container)
	{
		int a = 17;
		keyContainer = container;
		succeeded = sprᾬ.CryptAcquireContext(out providerHandle, null, global::WelriTec.BookmarkStart.b("", a), 1u, 0u);
	}

	public void Dispose()
	{
		sprᾬ.CryptReleaseContext(providerHandle, 0);
	}

	internal bool VerifyPassword(string password)
	{
		bool result = true;
		CipherSettings settings = keyContainer.ᜁ();
		IntPtr key = DeriveKey(password, settings.ᜁ(), 0u, keyContainer.ᜀ().ᜉ());
		byte[] verifier = Decrypt(key, settings.ᜀ());
		byte[] verifierHash = Decrypt(key, settings.ᜂ());
		// Both fields are decrypted with this one key before it is destroyed.
		sprᾬ.CryptDestroyKey(key);
		SHA1Managed sHA1Managed = new SHA1Managed();
		byte[] computedHash = sHA1Managed.ComputeHash(verifier);
		int i = 0;
		int num = verifierHash.Length;
		// Stops at the first differing byte; only verifierHash.Length bytes are compared.
		while (i < num)
		{
			if (verifierHash[i] != computedHash[i])
			{
				result = false;
				break;
			}
			i++;
		}
		return result;
	}

	internal byte[] Decrypt(IntPtr key, byte[] data)
	{
		// Decrypts a copy in place, leaving the caller's array unchanged.
		byte[] array = new byte[data.Length];
		Buffer.BlockCopy(data, 0, array, 0, data.Length);
		int dwDataLen = array.Length;
		succeeded = sprᾬ.CryptDecrypt(key, IntPtr.Zero, 0, 0u, array, ref dwDataLen);
		return array;
	}

	internal IntPtr DeriveKey(string password, byte[] salt, uint block, int keyBits)
	{
		IntPtr result = IntPtr.Zero;
		// A 300-character password becomes 255 characters, which Encoding.Unicode turns into 510
		// bytes.
		if (password.Length > 255)
		{
			password = password.Substring(0, 255);
		}
		byte[] bytes = Encoding.Unicode.GetBytes(password);
		byte[] saltBytes = salt;
		int num = saltBytes.Length + bytes.Length;
		byte[] saltedPassword = new byte[num];
		Buffer.BlockCopy(saltBytes, 0, saltedPassword, 0, saltBytes.Length);
		Buffer.BlockCopy(bytes, 0, saltedPassword, saltBytes.Length, bytes.Length);
		IntPtr hHash = IntPtr.Zero;
		byte[] passwordHash = new byte[0];
		if (sprᾬ.CryptCreateHash(providerHandle, 32772, IntPtr.Zero, 0, ref hHash))
		{
			succeeded = sprᾬ.CryptHashData(hHash, saltedPassword, num, 0);
			// The first query yields the hash length that sizes the buffer the second query fills.
			succeeded = sprᾬ.CryptGetHashParam(hHash, 4, out int pdwDataLen, out num, 0);
			passwordHash = new byte[pdwDataLen];
			succeeded = sprᾬ.CryptGetHashParam(hHash, 2, passwordHash, ref pdwDataLen, 0);
			succeeded = sprᾬ.CryptDestroyHash(hHash);
		}
		int num2 = passwordHash.Length + 4;
		byte[] hashWithBlock = new byte[num2];
		// The four block bytes follow the first hash, giving a second hash input of that hash's
		// length plus 4.
		byte[] blockBytes = BitConverter.GetBytes(block);
		Buffer.BlockCopy(passwordHash, 0, hashWithBlock, 0, passwordHash.Length);
		Buffer.BlockCopy(blockBytes, 0, hashWithBlock, passwordHash.Length, blockBytes.Length);
		hHash = IntPtr.Zero;
		if (sprᾬ.CryptCreateHash(providerHandle, 32772, IntPtr.Zero, 0, ref hHash))
		{
			succeeded = sprᾬ.CryptHashData(hHash, hashWithBlock, num2, 0);
			// CryptDeriveKey takes the key length in bits in the upper 16 bits of its flags.
			succeeded = sprᾬ.CryptDeriveKey(providerHandle, 26625, hHash, keyBits << 16, ref result);
			succeeded = sprᾬ.CryptDestroyHash(hHash);
		}
		return result;
	}
}
