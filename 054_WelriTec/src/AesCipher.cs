// The package decryption and one encrypting writer call this cipher CipherEngine (its key size enum CipherDirection).
global using CipherEngine = AesCipher;

using System;
using System.Security.Cryptography;

/// <summary>
/// The AES block cipher the package encryption and decryption code chains by hand (CBC over single blocks):
/// one 16-byte block at a time, no chaining and no padding of its own. The key is taken at the chosen size.
/// </summary>
internal class AesCipher : IDisposable
{
	internal enum KeySize
	{
		Bits128,
		Bits192,
		Bits256
	}

	internal enum CipherMode
	{
		Aes128,
		Aes192,
		Aes256
	}

	internal enum CipherDirection
	{
		Key128,
		Key192,
		Key256
	}

	private const int BlockLength = 16;

	private readonly ICryptoTransform m_encryptor;

	private readonly ICryptoTransform m_decryptor;

	internal AesCipher(KeySize size, byte[] key)
		: this(size == KeySize.Bits256 ? 32 : (size == KeySize.Bits192 ? 24 : 16), key)
	{
	}

	internal AesCipher(CipherMode mode, byte[] key)
		: this(mode == CipherMode.Aes256 ? 32 : (mode == CipherMode.Aes192 ? 24 : 16), key)
	{
	}

	internal AesCipher(CipherDirection size, byte[] key)
		: this(size == CipherDirection.Key256 ? 32 : (size == CipherDirection.Key192 ? 24 : 16), key)
	{
	}

	private AesCipher(int keyLength, byte[] key)
	{
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		byte[] sizedKey = new byte[keyLength];
		Buffer.BlockCopy(key, 0, sizedKey, 0, Math.Min(key.Length, keyLength));
		using (Aes aes = Aes.Create())
		{
			aes.Mode = System.Security.Cryptography.CipherMode.ECB;
			aes.Padding = PaddingMode.None;
			aes.Key = sizedKey;
			m_encryptor = aes.CreateEncryptor();
			m_decryptor = aes.CreateDecryptor();
		}
	}

	/// <summary>
	/// Encrypts the first 16 bytes of <paramref name="input" /> into <paramref name="output" />.
	/// </summary>
	internal void EncryptBlock(byte[] input, byte[] output)
	{
		m_encryptor.TransformBlock(input, 0, BlockLength, output, 0);
	}

	/// <summary>
	/// Decrypts the first 16 bytes of <paramref name="input" /> into <paramref name="output" />.
	/// </summary>
	internal void DecryptBlock(byte[] input, byte[] output)
	{
		m_decryptor.TransformBlock(input, 0, BlockLength, output, 0);
	}

	// The other names the callers use: Encrypt and TransformBlock for the encrypting block step, jwf and jvn in the decrypting loops.
	internal void Encrypt(byte[] input, byte[] output) { EncryptBlock(input, output); }
	internal void TransformBlock(byte[] input, byte[] output) { EncryptBlock(input, output); }
	internal void jwf(byte[] input, byte[] output) { DecryptBlock(input, output); }
	internal void jvn(byte[] input, byte[] output) { DecryptBlock(input, output); }

	public void Dispose()
	{
		m_encryptor.Dispose();
		m_decryptor.Dispose();
	}
}
