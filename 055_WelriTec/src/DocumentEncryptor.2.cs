/*
 * Encrypts a document stream into a compound storage with password-based 128-bit AES, writing an
 * encryption-info stream, an encrypted package and the data-space entries that describe the
 * transform. WriteEncrypted checks its arguments, then WriteEncryptionInfo derives keys from the
 * password, builds verifier values, and calls WriteEncryptedPackage, whose returned bytes feed an
 * HMAC stored in the info. WriteDataSpaces then adds the definition, transform, version and map
 * entries under a DataSpaces storage. Every encryption goes through Encrypt, a block-chained AES
 * helper that pads input to whole blocks.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using WelriTec;

[CLSCompliant(false)]
internal class DocumentEncryptor
{
	private const int AgileVersion = 262148;
	private const int AgileFlags = 64;
	private const int SegmentSize = 4096;

	private CryptoUtility helper = new CryptoUtility();

	public DocumentEncryptor()
	{
	}

	/// <summary>
	/// Plaintext is read from the stream's current position while segment counts use its full
	/// Length, so callers should position it at the start.
	/// </summary>
	internal void WriteEncrypted(Stream stream, string password, CompoundStorage storage)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (password == null)
		{
			throw new ArgumentOutOfRangeException("password");
		}
		if (password.Length == 0)
		{
			throw new ArgumentOutOfRangeException("password");
		}
		// Encryption info, including the package stream, is written first, then the data-space
		// entries.
		WriteEncryptionInfo(stream, storage, password);
		WriteDataSpaces(storage);
	}

	private void WriteEncryptionInfo(Stream stream, CompoundStorage storage, string password)
	{
		SHA1 sha1 = new SHA1Managed();
		// The info stream is created first but written last, after the package exists, because the
		// HMAC value depends on the package bytes.
		CompoundStream output = storage.CreateStream("EncryptionVersionInfo");
		try
		{
			EncryptionInfo info = new EncryptionInfo();
			info.Version = 262148;
			info.Flags = 64;
			KeyData keyData = info.Descriptor.KeyData;
			// Sizes must be set before salts are generated, since GenerateRandomBytes rejects
			// lengths of zero or less.
			InitKeyData(keyData);
			keyData.SaltValue = GenerateRandomBytes(keyData.SaltSize);
			HashParameters passwordKey = info.Descriptor.KeyEncryptor.PasswordKey;
			InitPasswordKey(passwordKey);
			passwordKey.SaltValue = GenerateRandomBytes(passwordKey.SaltSize);
			// The verifier is 16 random bytes (the password salt size); both its encrypted form
			// and its encrypted SHA-1 hash are stored.
			byte[] verifier = GenerateRandomBytes(passwordKey.SaltSize);
			byte[] verifierInputBlockKey = new byte[8] { 254, 167, 210, 118, 59, 75, 158, 121 };
			// Each DeriveKey call uses the same password, salt and spin count but a different
			// 8-byte block key, giving a distinct 16-byte key (128 / 8) per purpose.
			byte[] key = helper.DeriveKey(password, passwordKey.SaltValue, verifierInputBlockKey, passwordKey.KeyBits / 8, passwordKey.SpinCount);
			passwordKey.EncryptedVerifierHashInput = Encrypt(verifier, passwordKey.BlockSize, key, passwordKey.SaltValue);
			byte[] verifierValueBlockKey = new byte[8] { 215, 170, 15, 109, 48, 97, 52, 78 };
			key = helper.DeriveKey(password, passwordKey.SaltValue, verifierValueBlockKey, passwordKey.KeyBits / 8, passwordKey.SpinCount);
			// The 20-byte SHA-1 hash is padded by Encrypt to 32 bytes, the next multiple of the
			// 16-byte block.
			passwordKey.EncryptedVerifierHashValue = Encrypt(sha1.ComputeHash(verifier), passwordKey.BlockSize, key, passwordKey.SaltValue);
			// secretKey is the random 16-byte key that encrypts the package and both HMAC values;
			// only its password-encrypted form is stored.
			byte[] secretKey = GenerateRandomBytes(keyData.KeyBits / 8);
			byte[] keyValueBlockKey = new byte[8] { 20, 110, 11, 231, 171, 172, 208, 214 };
			key = helper.DeriveKey(password, passwordKey.SaltValue, keyValueBlockKey, passwordKey.KeyBits / 8, passwordKey.SpinCount);
			passwordKey.EncryptedKeyValue = Encrypt(secretKey, passwordKey.BlockSize, key, passwordKey.SaltValue);
			DataIntegrity integrity = info.Descriptor.DataIntegrity;
			byte[] hmacKeyBlockKey = new byte[8] { 95, 178, 173, 1, 12, 185, 225, 246 };
			// The IV is SHA-1 of the key-data salt and a block key, fitted by FitToLength to the
			// 16-byte block size.
			byte[] keyIv = sha1.ComputeHash(helper.Concat(keyData.SaltValue, hmacKeyBlockKey));
			keyIv = helper.FitToLength(keyIv, keyData.BlockSize, 0);
			// hmacKey is HashSize, 20 bytes, so its encrypted form is padded to 32.
			byte[] hmacKey = GenerateRandomBytes(keyData.HashSize);
			integrity.EncryptedHmacKey = Encrypt(hmacKey, keyData.BlockSize, secretKey, keyIv);
			// Returns the exact bytes written to EncryptedPackage, length prefix included, which
			// the HMAC below is computed over.
			byte[] package = WriteEncryptedPackage(stream, storage, keyData, secretKey);
			HMACSHA1 hmac = new HMACSHA1();
			hmac.Key = helper.FitToLength(hmacKey, keyData.HashSize, 0);
			byte[] hmacValueBlockKey = new byte[8] { 160, 103, 127, 2, 178, 44, 132, 51 };
			byte[] valueIv = sha1.ComputeHash(helper.Concat(keyData.SaltValue, hmacValueBlockKey));
			valueIv = helper.FitToLength(valueIv, keyData.BlockSize, 0);
			integrity.EncryptedHmacValue = Encrypt(hmac.ComputeHash(package), keyData.BlockSize, secretKey, valueIv);
			info.Write(output);
		}
		finally
		{
			if (output != null)
			{
				((IDisposable)output).Dispose();
			}
		}
	}

	private byte[] WriteEncryptedPackage(Stream stream, CompoundStorage storage, KeyData keyData, byte[] secretKey)
	{
		int num = default(int);
		// The package starts with the plaintext length as the 8 bytes of a long, before any
		// ciphertext.
		byte[] result = BitConverter.GetBytes(stream.Length);
		SHA1 sha1 = new SHA1Managed();
		CompoundStream output = storage.CreateStream("EncryptedPackage");
		try
		{
			// Ceiling division: a 5000-byte stream gives one full segment plus a remainder, so 2
			// segments.
			int segmentCount = (int)(stream.Length / 4096);
			if (stream.Length % 4096 != 0L)
			{
				segmentCount++;
			}
			for (num = 0; num < segmentCount; num++)
			{
				// The last segment takes what remains: 5000 - 4096 = 904 bytes, which Encrypt pads
				// to 912.
				int length = Math.Min(4096, (int)(stream.Length - num * 4096));
				byte[] array = new byte[length];
				byte[] encrypted = new byte[length];
				stream.Read(array, 0, length);
				// Each segment gets its own IV from SHA-1 of the key-data salt and the 4-byte
				// segment index, so chaining restarts per segment.
				byte[] iv = sha1.ComputeHash(helper.Concat(keyData.SaltValue, BitConverter.GetBytes(num)));
				encrypted = Encrypt(array, keyData.BlockSize, secretKey, iv);
				// Segments accumulate in one buffer, written in a single call once all are
				// encrypted.
				result = helper.Concat(result, encrypted);
			}
			output.Write(result, 0, result.Length);
		}
		finally
		{
			if (output != null)
			{
				((IDisposable)output).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// These values go into the info descriptor; the block size and key bits match what Encrypt and
	/// the cipher use.
	/// </summary>
	private void InitKeyData(KeyData keyData)
	{
		keyData.SaltSize = 16;
		keyData.BlockSize = 16;
		keyData.KeyBits = 128;
		keyData.HashSize = 20;
		keyData.CipherAlgorithm = "AES";
		keyData.CipherChaining = "Microsoft Primitive Provider";
		keyData.HashAlgorithm = "Advanced Encryption Standard (AES)";
	}

	private void InitPasswordKey(HashParameters passwordKey)
	{
		passwordKey.SpinCount = 100000;
		passwordKey.SaltSize = 16;
		passwordKey.BlockSize = 16;
		passwordKey.KeyBits = 128;
		passwordKey.HashSize = 20;
		passwordKey.CipherAlgorithm = "AES";
		passwordKey.CipherChaining = "Microsoft Primitive Provider";
		passwordKey.HashAlgorithm = "Advanced Encryption Standard (AES)";
	}

	private void WriteDataSpaces(CompoundStorage storage)
	{
		if (storage == null)
		{
			throw new ArgumentNullException("storage");
		}
		// All data-space entries are created beneath this storage, which is disposed after the
		// four writers finish.
		CompoundStorage dataSpaces = storage.CreateStorage("DataSpaces");
		try
		{
			WriteDataSpaceDefinition(dataSpaces);
			WriteTransformInfo(dataSpaces);
			WriteVersion(dataSpaces);
			WriteDataSpaceMap(dataSpaces);
		}
		finally
		{
			if (dataSpaces != null)
			{
				dataSpaces.Dispose();
			}
		}
	}

	private void WriteVersion(CompoundStorage storage)
	{
		if (storage == null)
		{
			throw new ArgumentNullException("storage");
		}
		CompoundStream output = storage.CreateStream("DataSpaces/DataSpaceInfo/StrongEncryptionDataSpace");
		try
		{
			DataSpaceVersionInfo version = new DataSpaceVersionInfo();
			version.Write(output);
		}
		finally
		{
			if (output != null)
			{
				((IDisposable)output).Dispose();
			}
		}
	}

	private void WriteTransformInfo(CompoundStorage storage)
	{
		CompoundStorage transformStorage = storage.CreateStorage("StrongEncryptionDataSpace");
		try
		{
			CompoundStorage transform = transformStorage.CreateStorage("StrongEncryptionTransform");
			try
			{
				CompoundStream output = transform.CreateStream("\u0017\u0006");
				try
				{
					FileHeader header = new FileHeader();
					header.Version = 1;
					header.Name = "StrongEncryptionTransform";
					header.Description = "Advanced Encryption Standard (AES)";
					header.Count = 1;
					header.Offset = 1;
					header.Length = 1;
					header.Write(output);
					DataWriter writer = new DataWriter();
					writer.Name = string.Empty;
					writer.Write(output);
				}
				finally
				{
					if (output != null)
					{
						((IDisposable)output).Dispose();
					}
				}
			}
			finally
			{
				if (transform != null)
				{
					transform.Dispose();
				}
			}
		}
		finally
		{
			if (transformStorage != null)
			{
				transformStorage.Dispose();
			}
		}
	}

	private void WriteDataSpaceDefinition(CompoundStorage storage)
	{
		CompoundStorage infoStorage = storage.CreateStorage("DataSpaces/DataSpaceInfo");
		try
		{
			CompoundStream output = infoStorage.CreateStream("StrongEncryptionDataSpace");
			try
			{
				DataSpaceDefinition definition = new DataSpaceDefinition();
				// The definition lists one transform, matching the name written by
				// WriteTransformInfo.
				definition.Strings.Add("StrongEncryptionTransform");
				definition.Save(output);
			}
			finally
			{
				if (output != null)
				{
					((IDisposable)output).Dispose();
				}
			}
		}
		finally
		{
			if (infoStorage != null)
			{
				infoStorage.Dispose();
			}
		}
	}

	private void WriteDataSpaceMap(CompoundStorage storage)
	{
		if (storage == null)
		{
			throw new ArgumentNullException("storage");
		}
		Package2 map = new Package2();
		Directory2 entry = new Directory2();
		// The map links the EncryptedPackage stream to the StrongEncryptionDataSpace name.
		ReferenceComponent component = new ReferenceComponent(0, "EncryptedPackage");
		map.Entries.Add(entry);
		entry.Components.Add(component);
		entry.DataSpaceName = "StrongEncryptionDataSpace";
		CompoundStream output = storage.CreateStream("DataSpaces/DataSpaceMap");
		try
		{
			map.Write(output);
		}
		finally
		{
			if (output != null)
			{
				((IDisposable)output).Dispose();
			}
		}
	}

	private byte[] GenerateRandomBytes(int length)
	{
		if (length <= 0)
		{
			throw new ArgumentOutOfRangeException("length");
		}
		byte[] array = new byte[length];
		using (RandomNumberGenerator rng = new RNGCryptoServiceProvider())
		{
			rng.GetBytes(array);
		}
		return array;
	}

	private byte[] Encrypt(byte[] data, int blockSize, byte[] key, byte[] iv)
	{
		byte[] array;
		int length = data.Length;
		// Aligned data is used as is; otherwise it is fitted to the next block multiple.
		if (length % blockSize == 0)
		{
			array = data;
		}
		else
		{
			length = (length / blockSize + 1) * blockSize;
			array = helper.FitToLength(data, length, 0);
		}
		byte[] destinationArray = new byte[length];
		byte[] block = new byte[blockSize];
		byte[] encrypted = new byte[blockSize];
		// The cipher is built for 128-bit keys, matching the KeyBits of 128 set in both init
		// methods.
		AesCipher cipher = new AesCipher(AesCipher.KeySize.Bits128, key);
		int offset = 0;
		while (offset < length)
		{
			Buffer.BlockCopy(array, offset, block, 0, blockSize);
			// The first block is XORed with the IV and each later block with the previous
			// ciphertext block before AES encryption.
			if (offset != 0)
			{
				block = helper.Xor(block, encrypted);
			}
			else
			{
				block = helper.Xor(block, iv);
			}
			cipher.EncryptBlock(block, encrypted);
			Buffer.BlockCopy(encrypted, 0, destinationArray, offset, blockSize);
			offset += blockSize;
		}
		return destinationArray;
	}
}
