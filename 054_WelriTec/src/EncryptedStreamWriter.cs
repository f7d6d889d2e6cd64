/*
 * Writes a password-protected container. It derives a 128-bit AES key from the password and a
 * random salt, then stores the encryption parameters and a password verifier in one stream. It
 * adds a fixed set of descriptive substorages and streams, then writes the content as an 8-byte
 * length followed by AES-encrypted 16-byte blocks. WriteEncrypted fixes the order:
 * CreateEncryptionInfo runs first because it returns the key that EncryptStream later uses. Each
 * helper opens and disposes its own storage or stream, and the shared AgileCipher field handles
 * key derivation, padding and the verifier transform.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Spire.CompoundFile.Doc;

/// <summary>
/// Every call to WriteEncrypted makes a fresh salt and key, so no key material is kept between
/// calls; the only instance state is the cipher helper.
/// </summary>
[CLSCompliant(false)]
internal class EncryptedStreamWriter
{
	// Cryptographic standard Advanced Encryption Standard (AES) constants
	private const Int32 BlockSize = 0x10;
	/// <summary>
	/// These values match the literals that CreateEncryptionInfo sets on the header: version word,
	/// record flags, the AES-128 and SHA-1 ids, and the provider type.
	/// </summary>
	private const Int32 EncryptionVersion = 0x20003;
	private const Int32 EncryptionFlags = 0x24;
	private const Int32 AlgorithmIdAes128 = 0x660E;
	private const Int32 AlgorithmIdSha1 = 0x8004;
	private const Int32 ProviderTypeAes = 0x18;
	private const String ProviderName = "Microsoft Enhanced RSA and AES" +
									" Cryptographic Provider (Prototype)";

	/// <summary>
	/// The content stream must support Length, so it must be seekable. It is read from its current
	/// position to its end.
	/// </summary>
	internal void WriteEncrypted(Stream stream, String password, IPathStore storage)
	{
		byte[] key = null;
		CompoundStream packageStream;
		if (stream == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 3));
		}

		// A null or empty password is rejected before anything is written to storage.
		if (password == null || password.Length == 0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 3));
		}

		// Must run before the package stream is written, because the key it returns is what
		// encrypts the content.
		key = CreateEncryptionInfo(storage, password);

		WriteDataSpaces(storage);

		packageStream = storage.CreateStream(ClipboardData.b("", 3));

		try
		{
			// Write the length of the content in front of the encrypted package
			long length = stream.Length;
			// BitConverter.GetBytes(long) always gives 8 bytes in machine byte order, for example
			// 1000 becomes E8 03 00 00 00 00 00 00 on little-endian hosts.
			byte[] lengthBytes = BitConverter.GetBytes(length);
			packageStream.Write(lengthBytes, 0, 8);

			EncryptStream(stream, key, packageStream);
		}
		finally
		{
			// The package stream is disposed even when encryption throws partway through.
			if (packageStream != null)
				((IDisposable)packageStream).Dispose();
		}
	}

	/// <summary>
	/// Fills one substorage by calling four writers in a fixed order. A null storage throws before
	/// anything is entered.
	/// </summary>
	private void WriteDataSpaces(IPathStore storage)
	{
		IPathStore dataSpaces;
		if (storage == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 16));
		}

		dataSpaces = storage.Enter(ClipboardData.b("", 16));
		try
		{
			WriteDataSpaceInfo(dataSpaces);
			WriteTransformInfo(dataSpaces);
			WriteVersionStream(dataSpaces);
			WriteDataSpaceMapStream(dataSpaces);
		}
		finally
		{
			if (dataSpaces != null)
				dataSpaces.Dispose();
		}
	}

	/// <summary>
	/// The stream holds whatever a default-constructed ObjectWriter serializes.
	/// </summary>
	private void WriteVersionStream(IPathStore storage)
	{
		CompoundStream stream = null;
		ObjectWriter writer;
		if (storage == null)
			throw new ArgumentNullException(ClipboardData.b("", 7));

		stream = storage.CreateStream(ClipboardData.b("", 7));
		try
		{
			writer = new ObjectWriter();
			writer.WriteTo(stream);
		}
		finally
		{
			if (stream != null)
				((IDisposable)stream).Dispose();
		}
	}

	/// <summary>
	/// Opens two nested storages and then a stream, and disposes them in reverse order. The stream
	/// gets a transform header of type 1 with all three versions set to 1, then encryption
	/// transform info with an empty signature.
	/// </summary>
	private void WriteTransformInfo(IPathStore storage)
	{
		IPathStore transformInfo, primary;
		transformInfo = storage.Enter(ClipboardData.b("", 0));
		try
		{
			primary = transformInfo.Enter(ClipboardData.b("", 0));
			try
			{
				CompoundStream stream = primary.CreateStream(ClipboardData.b("", 0));
				try
				{
					TransformInfoHeader header = new TransformInfoHeader();
					header.SetTransformType(1);
					header.SetTransformId(ClipboardData.b("", 0));
					header.SetTransformName(ClipboardData.b("", 0));
					header.SetReaderVersion(1);
					header.SetUpdaterVersion(1);
					header.SetWriterVersion(1);
					header.WriteTo(stream);

					EncryptionTransformInfo info = new EncryptionTransformInfo();
					info.SetSignature(String.Empty);
					info.Write(stream);
				}
				finally
				{
					if (stream != null)
						((IDisposable)stream).Dispose();
				}
			}
			finally
			{
				if (primary != null)
					primary.Dispose();
			}
		}
		finally
		{
			if (transformInfo != null)
				transformInfo.Dispose();
		}
	}

	/// <summary>
	/// Writes one stream holding a DataSpaceMap whose transform list has a single name.
	/// </summary>
	private void WriteDataSpaceInfo(IPathStore storage)
	{
		IPathStore info;
		info = storage.Enter(ClipboardData.b("", 2));
		try
		{
			CompoundStream stream;
			stream = info.CreateStream(ClipboardData.b("", 2));
			try
			{
				DataSpaceMap definition = new DataSpaceMap();
				definition.GetTransformNames().Add(ClipboardData.b("", 2));
				definition.WriteTo(stream);
			}
			finally
			{
				if (stream != null)
					((IDisposable)stream).Dispose();
			}
		}
		finally
		{
			if (info != null)
				info.Dispose();
		}
	}

	/// <summary>
	/// Builds a map with exactly one entry, which holds one CryptoProviderEntry component, and
	/// serializes it into a new stream.
	/// </summary>
	private void WriteDataSpaceMapStream(IPathStore storage)
	{
		EntryDirectory map = null;
		CompoundStream stream = null;
		DataSpaceMapEntry entry;
		CryptoProviderEntry component;
		if (storage == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 18));
		}

		map = new EntryDirectory();
		entry = new DataSpaceMapEntry();
		component = new CryptoProviderEntry(0, ClipboardData.b("", 18));
		map.GetEntries().Add(entry);
		entry.GetComponents().Add(component);
		entry.SetName(ClipboardData.b("", 18));
		stream = storage.CreateStream(ClipboardData.b("", 18));
		try
		{
			map.WriteTo(stream);
		}
		finally
		{
			if (stream != null)
				((IDisposable)stream).Dispose();
		}
	}

	/// <summary>
	/// Generate AES encryption key, return AES encrypted key.
	/// </summary>
	private byte[] CreateEncryptionInfo(IPathStore storage, String password)
	{
		// Generates the salt and verifier, derives the key, writes the encryption info stream and
		// returns the derived key.
		byte[] salt = null;
		byte[] key = null;
		byte[] verifier = null;
		SHA1 sha1 = null;
		CompoundStream stream = null;
		EncryptionInfo info = null;
		EncryptionHeader record = null;
		CipherParameters header = null;
		byte[] hash = null;
		Int32 remainder = default(Int32);

		salt = GenerateRandomBytes(0x10);
		// Asking for 16 bytes gives a 128-bit key, which matches SetKeySize(0x80) below and the
		// Bits128 AES instances used later.
		key = this.cipher.DeriveKey(password, salt, 0x10);
		verifier = GenerateRandomBytes(0x10);
		sha1 = new SHA1Managed();

		stream = storage.CreateStream(ClipboardData.b("", 3));
		try
		{
			info = new EncryptionInfo();
			info.PackedFlags = 0x20003;
			info.RecordSize = 0x24;
			header = info.Payload;
			header.SetFlags(0x24);
			header.SetAlgorithmId(0x660E);
			header.SetHashAlgorithmId(0x8004);
			header.SetKeySize(0x80);
			header.SetProviderType(0x18);
			header.SetReserved1(0x0);
			header.SetReserved2(0x0);
			header.SetCspName(ClipboardData.b("", 3));
			record = info.Trailer;
			record.Salt = salt;
			// The random 16-byte verifier is encrypted with the derived key.
			record.VerifierHash = Encrypt(verifier, key);

			hash = sha1.ComputeHash(verifier);
			// A SHA-1 hash is 20 bytes, and 20 % 16 = 4, so 12 zero bytes are appended below,
			// giving 32 bytes, or two AES blocks.
			remainder = hash.Length % 0x10;

			// The size is recorded before padding, so it stays 20 and not the padded 32.
			record.VerifierHashSize = hash.Length;

			if (remainder != 0)
			{
				hash = cipher.Concat(hash, new byte[0x10 - remainder]);
			}

			record.EncryptedVerifier = Encrypt(hash, key);
			info.WriteTo(stream);
		}
		finally
		{
			if (stream != null)
				((IDisposable)stream).Dispose();
		}

		// The raw derived key is returned for encrypting the content.
		return key;
	}

	/// <summary>
	/// Generate Random Content
	/// </summary>
	private byte[] GenerateRandomBytes(Int32 length)
	{
		byte[] result = null;
		// Zero or negative lengths throw instead of returning an empty array.
		if (length <= 0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 18));
		}

		result = new byte[length];
		// The cryptographic generator is created and disposed on every call.
		using (RandomNumberGenerator generator = new RNGCryptoServiceProvider())
		{
			generator.GetBytes(result);
		}

		return result;
	}

	/// <summary>
	/// AES encryption
	/// </summary>
	private byte[] Encrypt(byte[] data, byte[] key)
	{
		// A new AES-128 instance is built for each call. key.Length is 16 here, because DeriveKey
		// was asked for 16 bytes.
		AesCipher aes = new AesCipher
			(AesCipher.KeySize.Bits128, key);
		return this.cipher.Transform(data, new AgileCipher.CipherTransformAdapter(aes.EncryptBlock), key.Length);
	}

	private void EncryptStream(Stream input, byte[] key, Stream output)
	{
		AesCipher aes;
		byte[] plain, encrypted;
		aes = new AesCipher
			(AesCipher.KeySize.Bits128, key);
		plain = new byte[0x10];
		encrypted = new byte[0x10];
		// Each read that returns any bytes produces a full 16-byte output block. For example,
		// reads of 16, 16 and 8 bytes give 48 output bytes, while the 8-byte prefix still records
		// 40.
		while (input.Read(plain, 0, 0x10) > 0)
		{
			aes.EncryptBlock(plain, encrypted);
			output.Write(encrypted, 0, 0x10);
		}
	}

	/// <summary>
	/// Shared by CreateEncryptionInfo and Encrypt.
	/// </summary>
	private AgileCipher cipher = new AgileCipher();
}
