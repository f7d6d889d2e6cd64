/*
 * Decrypts a password-protected package stream. Decrypt reads the header from the info stream,
 * checks two key parameters, and hashes the password with the key salt and spin count into
 * secretKey. It then checks the password verifier and an HMAC over the package before decrypting
 * the intermediate key and the package itself. Every derived key and IV comes from HashConcat and
 * FitToSize, so the shared hashProvider, cipher and secretKey must be set by DeriveKey before any
 * other helper runs.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using WelriTec;

class ProtectedStreamDecryptor : EncryptionBase
{
	#region Fields

	EncryptionHeader3 header;
	HashProvider hashProvider;
	byte[] secretKey;

	/// <summary>
	/// Each 8-byte constant is hashed with secretKey or a salt, so every purpose gets its own
	/// derived key or IV.
	/// </summary>
	static readonly byte[] verifierInputBlockKey;
	static readonly byte[] verifierValueBlockKey;
	static readonly byte[] keyValueBlockKey;
	static readonly byte[] integrityKeyBlockKey;
	static readonly byte[] integrityValueBlockKey;

	RijndaelManaged cipher = new RijndaelManaged();

	#endregion

	#region Constructors

	static ProtectedStreamDecryptor()
	{
		verifierInputBlockKey = new byte[] {0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79};
		verifierValueBlockKey = new byte[] {0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e};
		keyValueBlockKey = new byte[] {0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6};
		integrityKeyBlockKey = new byte[] {0x5f, 0xb2, 0xad, 0x01, 0x0c, 0xb9, 0xe1, 0xf6};
		integrityValueBlockKey = new byte[] {0xa0, 0x67, 0x7f, 0x02, 0xb2, 0x2c, 0x84, 0x33};
	}

	#endregion

	#region Properties

	EncryptionHeader3 Header
	{
		get
		{
			return header;
		}
	}

	KeyParameters KeyData
	{
		get
		{
			return header.xby();
		}
	}

	#endregion

	#region Methods

	public void Decrypt(Stream encryptionInfo, Stream encryptedPackage, Stream output, string password)
	{
		// The header starts after the first 8 bytes of the info stream.
		encryptionInfo.Position = 8;
		BinaryReader reader = new BinaryReader(encryptionInfo);
		header = new EncryptionHeader3(reader);

		if (KeyData.jsn() != BookmarkStart.b("", 4))
		{
			throw new InvalidOperationException(BookmarkStart.b("", 4));
		}

		if (KeyData.jsp() != BookmarkStart.b("", 4))
		{
			throw new InvalidOperationException(BookmarkStart.b("", 4));
		}

		DeriveKey(password);

		if (!VerifyPassword())
		{
			throw new Exception(BookmarkStart.b("", 4));
		}

		if (!VerifyIntegrity(encryptedPackage))
		{
			throw new Exception(BookmarkStart.b("", 4));
		}

		// The key salt serves as the IV here; the decrypted value is the key for the package data.
		byte[] key = DecryptKeyValue(KeyData.jsq(), KeyData.qaj(), keyValueBlockKey);
		DecryptPackage(encryptedPackage, output, key);
	}

	void DeriveKey(string password)
	{
		cipher = new RijndaelManaged();
		hashProvider = new HashProvider();
		// The header gives the block size in bytes and the key size in bits; for example, 16
		// becomes a 128-bit block.
		cipher.BlockSize = KeyData.jsj() << 3;
		cipher.KeySize = KeyData.jsk();
		cipher.Mode = KeyData.jso() == BookmarkStart.b("", 13) ? CipherMode.CFB : CipherMode.CBC;
		// Zero padding leaves decrypted output the same length as the input; callers trim the
		// result to the size they need with FitToSize.
		cipher.Padding = PaddingMode.Zeros;

		secretKey = HashPassword(password, KeyData.jsq(), KeyData.jsm());
	}

	void DecryptPackage(Stream input, Stream output, byte[] key)
	{
		input.Position = 0;
		output.Position = 0;

		BinaryReader reader = new BinaryReader(input);
		// The first 8 bytes hold the plaintext length; the encrypted data follows in 4096-byte
		// segments.
		long unencSize = reader.ReadInt64();

		// The output is first sized up to a multiple of 512 and then cut to the exact length after
		// the loop; for example, 5000 becomes 5120, then 5000.
		output.SetLength((long)Utilities.RoundUpToMultiple(unencSize, 512));

		byte[] buffer = new byte[4096];
		int blockIndex = 0;
		while (input.Position < input.Length)
		{
			int read = Math.Min((int)(input.Length - input.Position), 4096);
			input.Read(buffer, 0, read);

			// Each segment's IV is the hash of the data salt and the segment index, cut or padded
			// with 0x36 to the block size. This makes segments independent of each other.
			byte[] xorKey =
				HashAndFit(Header.jsq(), BitConverter.GetBytes(blockIndex),
					Header.jsj(), 0x36);

			byte[] tmpBuffer = DecryptBytes(key, xorKey, buffer);
			// The whole buffer is decrypted, but only the bytes read in this pass are written.
			output.Write(tmpBuffer, 0, read);

			blockIndex++;
		}
		output.SetLength(unencSize);
		output.Position = 0;
	}

	bool VerifyPassword()
	{
		byte[] salt = KeyData.jsq();
		int hashSize = KeyData.jsl();
		// The decrypted verifier hash is cut to the hash size, because decryption returns a whole
		// number of cipher blocks.
		byte[] verifierHash = FitToSize(DecryptKeyValue(salt, KeyData.qai(), verifierValueBlockKey), hashSize, 0);
		byte[] computedHash = hashProvider.unn(DecryptKeyValue(salt, KeyData.qah(), verifierInputBlockKey));
		// The password is accepted only when the hash of the decrypted verifier input matches the
		// decrypted verifier hash.
		return CryptoUtil.den(verifierHash, computedHash);
	}

	bool VerifyIntegrity(Stream package)
	{
		byte[] keySalt = KeyData.jsq();
		byte[] dataSalt = Header.jsq();
		int hashSize = Header.jsl();
		int blockSize = Header.jsj();
		byte[] secret = DecryptKeyValue(keySalt, KeyData.qaj(), keyValueBlockKey);
		// The HMAC key and the expected HMAC value are decrypted with the intermediate secret.
		// Their IVs come from the data salt and separate block constants.
		byte[] keyIv = HashAndFit(dataSalt, integrityKeyBlockKey, blockSize, 0);

		KeyedHashAlgorithm hmac = KeyedHashAlgorithm.Create(BookmarkStart.b("", 8) + Header.jsp());
		hmac.Key = DecryptAndFit(secret, keyIv, Header.xca(), hashSize, 0);
		// The HMAC covers the package stream as it stands, including its size prefix, before
		// DecryptPackage moves the stream position back to 0.
		byte[] computedHash = hmac.ComputeHash(package);

		byte[] valueIv = HashAndFit(dataSalt, integrityValueBlockKey, blockSize, 0);
		byte[] expectedHash = DecryptAndFit(secret, valueIv, Header.xbz(), hashSize, 0);
		return CryptoUtil.den(computedHash, expectedHash);
	}

	byte[] DecryptKeyValue(byte[] salt, byte[] encryptedValue, byte[] blockKey)
	{
		return DecryptBytes(DeriveBlockCipherKey(blockKey), salt, encryptedValue);
	}

	byte[] DecryptAndFit(byte[] key, byte[] iv, byte[] data, int size, byte padding)
	{
		return FitToSize(DecryptBytes(key, iv, data), size, padding);
	}

	byte[] DecryptBytes(byte[] key, byte[] iv, byte[] data)
	{
		// The decryptor uses whatever block size, key size and mode DeriveKey last set on cipher.
		ICryptoTransform decryptor = cipher.CreateDecryptor(key, iv);
		byte[] result = null;
		using (MemoryStream memoryStream = new MemoryStream(data, 0, data.Length))
		{
			using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
			{
				result = new byte[data.Length];
				cryptoStream.Read(result, 0, result.Length);
				return result;
			}
		}
	}

	byte[] HashPassword(string password, byte[] salt, int spinCount)
	{
		Encoding encoding = Encoding.Unicode;
		// A null password is hashed as an empty string; the text is encoded as UTF-16 before
		// hashing.
		byte[] passwordBytes = encoding.GetBytes(password != null ? password : "");
		byte[] hash = HashConcat(salt, passwordBytes);
		byte[] buffer = new byte[hash.Length + 4];

		// Each round hashes the 4-byte round index followed by the previous hash, so a spin count
		// of 0 returns the salted hash unchanged. The reused buffer relies on every hash having
		// the same length.
		for (int i = 0; i < spinCount; i++)
		{
			Utilities.WriteInt32ToBuffer(i, buffer, 0);
			hash.CopyTo(buffer, 4);
			hash = hashProvider.unn(buffer);
		}

		return hash;
	}

	byte[] DeriveBlockCipherKey(byte[] blockKey)
	{
		// The key size in bits is shifted down to bytes, for example 256 to 32; a shorter hash is
		// padded with 0x36.
		return HashAndFit(secretKey, blockKey, KeyData.jsk() >> 3, 0x36);
	}

	byte[] HashAndFit(byte[] first, byte[] second, int size, byte padding)
	{
		return FitToSize(HashConcat(first, second), size, padding);
	}

	byte[] HashConcat(byte[] first, byte[] second)
	{
		byte[] combined = new byte[first.Length + second.Length];
		first.CopyTo(combined, 0);
		second.CopyTo(combined, first.Length);
		return hashProvider.unn(combined);
	}

	/// <summary>
	/// Truncates or pads to exactly size bytes; for example, a 20-byte hash fitted to 32 bytes gets
	/// 12 padding bytes at the end.
	/// </summary>
	static byte[] FitToSize(byte[] data, int size, byte padding)
	{
		byte[] result = new byte[size];
		for (int i = 0; i < size; i++)
		{
			result[i] = i < Math.Min(size, data.Length) ? data[i] : padding;
		}
		return result;
	}

	#endregion
}
