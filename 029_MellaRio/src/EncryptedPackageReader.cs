/*
 * Derives a 20-byte key from a password and uses it to check the password and decrypt an encrypted
 * package held in a compound document. The constructor reads salts, an IV and encrypted values
 * from an XML descriptor and stretches the password with 100000 rounds of SHA-1 into passwordKey.
 * VerifyKey and OpenDecryptedStream both read the fields the constructor fills, so it must run
 * first. Each stage makes an AES-128 key from SHA-1 over the key bytes plus a fixed eight-byte
 * block key, keeping the first 16 bytes. VerifyHashIterations is a separate static check that
 * keeps no state.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

internal partial class EncryptedPackageReader
{
	/// <summary>
	/// Hashes salt followed by the UTF-16 password, then rehashes hash plus a 4-byte counter once
	/// per iteration. It returns false when no algorithm was chosen or the lengths differ, and
	/// otherwise compares byte by byte, so an iterations value of 0 compares the first hash alone.
	/// </summary>
	internal static bool VerifyHashIterations(string password, string algorithmName, byte[] expectedHash, byte[] salt, int iterations)
	{
		byte[] hash = null;
		byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
		HashAlgorithm hashAlgorithm = null;
		if (algorithmName != null)
		{
			if (algorithmName == "")
			{
				hashAlgorithm = new SHA256Managed();
			}
			else if (algorithmName == "")
			{
				hashAlgorithm = new SHA1Managed();
			}
			else if (algorithmName == "")
			{
				hashAlgorithm = new SHA512Managed();
			}
			if (hashAlgorithm != null)
			{
				byte[] saltedPassword = new byte[salt.Length + passwordBytes.Length];
				Array.Copy(salt, saltedPassword, salt.Length);
				Array.Copy(passwordBytes, 0, saltedPassword, salt.Length, passwordBytes.Length);
				hash = hashAlgorithm.ComputeHash(saltedPassword);
			}
		}
		if (hash == null)
		{
			return false;
		}
		// Checking the length first keeps the byte loop below within expectedHash.
		if (hash.Length == expectedHash.Length)
		{
			byte[] buffer = new byte[hash.Length + 4];
			for (int i = 0; i < iterations; i++)
			{
				Array.Copy(hash, buffer, hash.Length);
				Array.Copy(BitConverter.GetBytes(i), 0, buffer, hash.Length, 4);
				hash = hashAlgorithm.ComputeHash(buffer);
			}
			for (int j = 0; j < hash.Length; j++)
			{
				if (hash[j] != expectedHash[j])
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decrypts encryptedInput and returns the SHA-1 of the plaintext, always 20 bytes, whatever
	/// the input length.
	/// </summary>
	private byte[] ComputeVerifierHash(byte[] key, byte[] iv, byte[] encryptedInput)
	{
		byte[] blockKey = new byte[]
		{
			254,
			167,
			210,
			118,
			59,
			75,
			158,
			121
		};
		SHA1CryptoServiceProvider sha1CryptoServiceProvider = new SHA1CryptoServiceProvider();
		byte[] keyMaterial = new byte[key.Length + blockKey.Length];
		Array.Copy(key, keyMaterial, key.Length);
		Array.Copy(blockKey, 0, keyMaterial, key.Length, blockKey.Length);
		// Only the first 16 of SHA-1's 20 bytes are kept, which matches the 128-bit KeySize set
		// below.
		byte[] derivedKey = new byte[16];
		Array.Copy(sha1CryptoServiceProvider.ComputeHash(keyMaterial), derivedKey, 16);
		byte[] decrypted = new byte[encryptedInput.Length];
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.BlockSize = 128;
		rijndaelManaged.KeySize = 128;
		rijndaelManaged.Mode = CipherMode.CBC;
		rijndaelManaged.Padding = PaddingMode.Zeros;
		rijndaelManaged.IV = iv;
		rijndaelManaged.Key = derivedKey;
		ICryptoTransform transform = rijndaelManaged.CreateDecryptor();
		MemoryStream stream = new MemoryStream(encryptedInput);
		CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read);
		cryptoStream.Read(decrypted, 0, encryptedInput.Length);
		cryptoStream.Close();
		return sha1CryptoServiceProvider.ComputeHash(decrypted);
	}

	/// <summary>
	/// Zero-fills the hash into a 32-byte block and encrypts it. A 20-byte SHA-1 hash gets 12 zero
	/// bytes, so the ciphertext is exactly two AES blocks and fits the fixed 32-byte output.
	/// </summary>
	private byte[] EncryptVerifierHash(byte[] key, byte[] iv, byte[] verifierHash)
	{
		byte[] blockKey = new byte[]
		{
			215,
			170,
			15,
			109,
			48,
			97,
			52,
			78
		};
		SHA1CryptoServiceProvider sha1CryptoServiceProvider = new SHA1CryptoServiceProvider();
		byte[] keyMaterial = new byte[key.Length + blockKey.Length];
		Array.Copy(key, keyMaterial, key.Length);
		Array.Copy(blockKey, 0, keyMaterial, key.Length, blockKey.Length);
		byte[] derivedKey = new byte[16];
		Array.Copy(sha1CryptoServiceProvider.ComputeHash(keyMaterial), derivedKey, 16);
		byte[] plain = new byte[32];
		byte[] encrypted = new byte[32];
		Array.Copy(verifierHash, plain, verifierHash.Length);
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.BlockSize = 128;
		rijndaelManaged.KeySize = 128;
		rijndaelManaged.Mode = CipherMode.CBC;
		rijndaelManaged.Padding = PaddingMode.Zeros;
		rijndaelManaged.IV = iv;
		rijndaelManaged.Key = derivedKey;
		ICryptoTransform transform = rijndaelManaged.CreateEncryptor();
		MemoryStream stream = new MemoryStream(encrypted);
		CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write);
		cryptoStream.Write(plain, 0, plain.Length);
		cryptoStream.Close();
		return encrypted;
	}

	/// <summary>
	/// keySalt is the IV and verifierInput the ciphertext. The recomputed hash is re-encrypted
	/// rather than decrypting the stored value, and the result must equal verifierHashValue over
	/// all 32 bytes.
	/// </summary>
	internal bool VerifyKey()
	{
		byte[] verifierHash = this.ComputeVerifierHash(this.passwordKey, this.keySalt, this.verifierInput);
		byte[] encryptedHash = this.EncryptVerifierHash(this.passwordKey, this.keySalt, verifierHash);
		bool result = true;
		for (int i = 0; i < encryptedHash.Length; i++)
		{
			if (encryptedHash[i] != this.verifierHashValue[i])
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// First recovers the 16-byte package key from encryptedKeyValue, then decrypts the package
	/// stream segment by segment into a new stream.
	/// </summary>
	internal Stream OpenDecryptedStream()
	{
		SHA1CryptoServiceProvider sha1CryptoServiceProvider = new SHA1CryptoServiceProvider();
		byte[] blockKey = new byte[]
		{
			20,
			110,
			11,
			231,
			171,
			172,
			208,
			214
		};
		// Holds the 20-byte passwordKey followed by the 8-byte block key, so 28 bytes.
		byte[] buffer = new byte[28];
		Array.Copy(this.passwordKey, buffer, 20);
		Array.Copy(blockKey, 0, buffer, 20, 8);
		byte[] keyHash = sha1CryptoServiceProvider.ComputeHash(buffer);
		buffer = new byte[16];
		Array.Copy(keyHash, buffer, 16);
		byte[] packageKey = new byte[16];
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.BlockSize = 128;
		rijndaelManaged.KeySize = 128;
		rijndaelManaged.Mode = CipherMode.CBC;
		rijndaelManaged.Padding = PaddingMode.Zeros;
		rijndaelManaged.IV = this.keySalt;
		rijndaelManaged.Key = buffer;
		ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor();
		MemoryStream stream = new MemoryStream(this.encryptedKeyValue);
		CryptoStream cryptoStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Read);
		cryptoStream.Read(packageKey, 0, 16);
		cryptoStream.Close();
		// The first 8 bytes of the package stream are skipped and never decrypted.
		MemoryStream packageStream = this.document.Root().GetStream("");
		long length = packageStream.Length;
		long offset = 0L;
		MemoryStream output = new MemoryStream((int)packageStream.Length);
		byte[] encryptedSegment = new byte[4096];
		byte[] decryptedSegment = new byte[4096];
		packageStream.Position = 8L;
		buffer = new byte[20];
		byte[] segmentIv = new byte[16];
		try
		{
			while (true)
			{
				// offset counts only bytes after the header. For a stream of 8 + 5000 bytes, the
				// first read takes 4096 and the second takes 904, after which offset equals length
				// - 8 and the loop ends.
				if (offset >= length - 8L)
				{
					break;
				}
				// Each segment gets its own IV, the first 16 bytes of SHA-1 over keyDataSalt plus
				// the segment index. The offset 8192 gives index 2, stored in BitConverter's byte
				// order.
				Array.Copy(this.keyDataSalt, buffer, 16);
				Array.Copy(BitConverter.GetBytes(offset / 4096L), 0, buffer, 16, 4);
				Array.Copy(sha1CryptoServiceProvider.ComputeHash(buffer), segmentIv, 16);
				rijndaelManaged.IV = segmentIv;
				rijndaelManaged.Key = packageKey;
				// A new decryptor is needed per segment because the IV changes and CBC chaining
				// must restart at each boundary.
				cryptoTransform = rijndaelManaged.CreateDecryptor();
				int read = packageStream.Read(encryptedSegment, 0, 4096);
				stream = new MemoryStream(encryptedSegment);
				cryptoStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Read);
				cryptoStream.Read(decryptedSegment, 0, read);
				output.Write(decryptedSegment, 0, read);
				cryptoStream.Close();
				offset += read;
			}
		}
		catch (Exception)
		{
			// Any failure while reading or decrypting a segment is reported as DecryptionFailed,
			// and the original exception is dropped.
			throw new CriteriaException(StatusCode.DecryptionFailed, "");
		}
		// Rewound so callers read from the start. Its length equals the bytes after the header,
		// with no trimming.
		output.Position = 0L;
		return output;
	}

	/// <summary>
	/// SHA-1 output from the constructor's stretching loop. OpenDecryptedStream copies exactly 20
	/// bytes of it.
	/// </summary>
	internal byte[] passwordKey = new byte[20];

	private byte[] keyDataSalt = new byte[16];

	private byte[] keySalt = new byte[16];

	private byte[] verifierInput = new byte[16];

	private byte[] verifierHashValue = new byte[0];

	private byte[] encryptedKeyValue = new byte[16];

	private CompoundDocument2 document;

	/// <summary>
	/// password arrives already encoded as bytes and is not re-encoded here.
	/// </summary>
	internal EncryptedPackageReader(CompoundDocument2 document, byte[] encryptionInfo, byte[] password)
	{
		this.document = document;
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, loading the descriptor cannot fetch external entities or DTDs.
		xmlDocument.XmlResolver = null;
		MemoryStream stream = new MemoryStream(encryptionInfo);
		// Skips the 8 bytes that precede the XML in encryptionInfo.
		stream.Position = 8L;
		xmlDocument.Load(stream);
		XmlNode documentElement = xmlDocument.DocumentElement;
		XmlAttribute keyDataSaltAttribute = documentElement["keyData"].Attributes["saltValue"];
		this.keyDataSalt = Convert.FromBase64String(keyDataSaltAttribute.Value);
		XmlNode integrityNode = documentElement["dataIntegrity"];
		XmlNode keyNode = integrityNode["encryptedHmacValue"][""];
		XmlAttribute saltAttribute = keyNode.Attributes["saltValue"];
		this.keySalt = Convert.FromBase64String(saltAttribute.Value);
		XmlAttribute inputAttribute = keyNode.Attributes["iv"];
		this.verifierInput = Convert.FromBase64String(inputAttribute.Value);
		XmlAttribute hashAttribute = keyNode.Attributes["value"];
		this.verifierHashValue = Convert.FromBase64String(hashAttribute.Value);
		XmlAttribute keyValueAttribute = keyNode.Attributes["encryptedVerifierHashValue"];
		this.encryptedKeyValue = Convert.FromBase64String(keyValueAttribute.Value);
		SHA1CryptoServiceProvider sha1CryptoServiceProvider = new SHA1CryptoServiceProvider();
		byte[] saltedPassword = new byte[this.keySalt.Length + password.Length];
		// Each round hashes a 4-byte counter followed by the previous 20-byte hash, which is 24
		// bytes. The counter comes first here, the reverse of the order in VerifyHashIterations.
		byte[] iterationBuffer = new byte[24];
		Array.Copy(this.keySalt, saltedPassword, this.keySalt.Length);
		Array.Copy(password, 0, saltedPassword, this.keySalt.Length, password.Length);
		this.passwordKey = sha1CryptoServiceProvider.ComputeHash(saltedPassword);
		for (int i = 0; i < 100000; i++)
		{
			Array.Copy(BitConverter.GetBytes(i), iterationBuffer, 4);
			Array.Copy(this.passwordKey, 0, iterationBuffer, 4, 20);
			this.passwordKey = sha1CryptoServiceProvider.ComputeHash(iterationBuffer);
		}
	}
}
