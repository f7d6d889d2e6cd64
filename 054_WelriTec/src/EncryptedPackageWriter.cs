/*
 * Writes a password-protected package into a compound storage. It derives a key, records the salt
 * and an encrypted verifier, adds a rights-management substorage, and then stores the source
 * stream encrypted block by block. EncryptStream sets the order: WriteEncryptionInfo must run
 * first because it returns the key that EncryptData uses, and the key itself is never written.
 * Each rights-management helper opens or creates one child of the storage and disposes it before
 * the next helper starts.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

[CLSCompliant(false)]
class EncryptedPackageWriter
{
	private const int BlockSize = 16;
	private const int EncryptionVersion = 0x00020003; //131075
	private const int EncryptionFlags = 36;
	private const int AlgorithmId = 0x0000660E;//26126;
	private const int HashAlgorithmId = 0x000008004; //32772
	private const int ProviderType = 24; //AES
	private const string ProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";

	internal void EncryptStream(Stream source, string password, IReader storage)
	{
		if (source == null)
			throw new ArgumentNullException("source");
		else if (string.IsNullOrEmpty(password))
			throw new ArgumentOutOfRangeException("password");
		else
		{
			// The key comes back from WriteEncryptionInfo, so the EncryptionInfo stream is
			// complete before any ciphertext is written.
			var key = WriteEncryptionInfo(storage, password);
			WriteRightsManagement(storage);
			using (var package = storage.CreateStream("EncryptedPackage"))
			{
				// BitConverter gives the 64-bit source length in host byte order. These 8 bytes
				// come before the ciphertext, so the unpadded size is kept alongside the
				// block-sized output.
				var length = BitConverter.GetBytes(source.Length);
				package.Write(length, 0, 8);
				EncryptData(source, key, package);
			}
		}
	}

	private void WriteRightsManagement(IReader storage)
	{
		if (storage == null)
			throw new ArgumentNullException("storage");

		// The four writers below each add their own stream or substorage under this one. All of
		// them are closed when this using block ends.
		using (var rightsStorage = storage.Open(PackageNames.RightsManagementMimeType))
		{
			WriteSignatureInfo(rightsStorage);
			WriteLicense(rightsStorage);
			WriteCertificate(rightsStorage);
			WriteVersion(rightsStorage);
		}
	}

	private void WriteCertificate(IReader storage)
	{
		if (storage == null)
			throw new ArgumentNullException("storage");

		using (var certificate = storage.CreateStream(PackageNames.RightsManagementCertificate))
		{
			new CompressedWriter().Write(certificate);
		}
	}

	private void WriteLicense(IReader storage)
	{
		using (var licenseStorage = storage.Open("RightsManagementLicense"))
		{
			using (var innerStorage = licenseStorage.Open("RightsManagementLicense"))
			{
				using (var content = innerStorage.CreateStream("Content"))
				{
					var writer = new PropertyWriter3();

					writer.Write(1);
					writer.Write(PackageNames.RightsManagementMimeType);
					writer.WriteEntry(Guid.NewGuid().ToString());
					writer.WriteEntry(1);
					writer.WriteCount(1);
					writer.WriteFlags(1);
					writer.Write(content);

					// The builder writes to the same content stream after the property writer, so
					// the order of these two writes sets the stream's layout.
					var builder = new EntryBuilder();
					builder.Write(string.Empty);
					builder.Write((Stream)content);
				}
			}
		}
	}

	private void WriteSignatureInfo(IReader storage)
	{
		using (var signatureStorage = storage.Open("\u0005DigitalSignature"))
		{
			using (var signatureInfo = signatureStorage.CreateStream("DigSiInfo"))
			{
				// The signature info holds a single chunk with the text "0.0".
				var chunks = new ChunkCollection();
				chunks.Items().Add("0.0");
				chunks.Write((Stream)signatureInfo);
			}
		}
	}

	private void WriteVersion(IReader storage)
	{
		if (storage == null)
			throw new ArgumentNullException("storage");

		using (var version = storage.CreateStream("Version"))
		{
			// Builds one record named "Microsoft.Container.DataSpaces" that holds one named value
			// with id 0 and the provider-name string.
			var records = new RecordCollection();
			var record = new FileRecord();
			var namedValue = new NamedValue(0, "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)");
			records.Records().Add(record);
			record.Values().Add(namedValue);
			record.SetName("Microsoft.Container.DataSpaces");
			records.Write((Stream)version);
		}
	}

	private byte[] WriteEncryptionInfo(IReader storage, string password)
	{
		// The salt and the verifier are each 16 fresh random bytes. The key is derived from the
		// password and salt at 16 bytes, which is the 128 bits passed to SetKeySize.
		byte[] salt = GenerateRandomBytes(16);
		var key = byteReader.DeriveKey(password, salt, 16);
		// 16 random byte
		byte[] verifier = GenerateRandomBytes(16);

		var Sha1 = new SHA1Managed();
		using (var stream = storage.CreateStream("EncryptionInfo"))
		{
			var Encryption = new CryptoContext();
			Encryption.SetVersion(0x20003);
			Encryption.SetFlags(36);
			var eFlag = Encryption.GetParameters();
			eFlag.SetFlags(36);
			eFlag.SetAlgorithmId(0x0000660E);
			eFlag.SetHashAlgorithmId(0x000008004);
			eFlag.SetKeySize(128);
			eFlag.SetProviderType(24);
			eFlag.SetReserved1(0);
			eFlag.SetReserved2(0);
			eFlag.SetProviderName("Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)");

			var info = Encryption.GetEncryptedPayload();
			info.SetHeader(salt);
			// The verifier is stored only in encrypted form, in the iv slot. Its SHA-1 hash, also
			// encrypted, goes into the payload, so the two can later be checked against each
			// other.
			info.SetIv(Encrypt(verifier, key));
			var hash = Sha1.ComputeHash(verifier);
			// SHA-1 yields 20 bytes, so count is 20 % 16 = 4. The recorded length stays 20, and 12
			// zero bytes pad the hash to 32 so it encrypts as two whole blocks.
			int count = hash.Length % 16;
			info.SetPayloadLength(hash.Length);
			if (count != 0)
			{
				hash = byteReader.Concat(hash, new byte[16 - count]);
			}
			info.SetPayload(Encrypt(hash, key));
			Encryption.Write(stream);
		}

		return key;
	}

	private byte[] GenerateRandomBytes(int length)
	{
		// A zero or negative length throws before any buffer is allocated.
		if (length <= 0)
			throw new ArgumentOutOfRangeException("length");

		var bytes = new byte[length];
		using (var random = new RNGCryptoServiceProvider())
			random.GetBytes(bytes);

		return bytes;
	}

	private byte[] Encrypt(byte[] data, byte[] key)
	{
		var cipher = new BlockCipher(BlockCipher.CipherMode.Encrypt, key);
		// Hands Transform the data, a delegate that encrypts one block, and key.Length, which is
		// 16 here.
		return byteReader.Transform(data, new ByteReader.BlockTransform(cipher.EncryptBlock), key.Length);
	}

	private void EncryptData(Stream source, byte[] key, Stream target)
	{
		var cipher = new BlockCipher(BlockCipher.CipherMode.Encrypt, key);
		var seg = new byte[16]; //segment
		var out_ = new byte[16];

		// Each read of up to 16 bytes is encrypted as one 16-byte block, and all 16 output bytes
		// are written. Each block is encrypted on its own, with no chaining between blocks.
		while (source.Read(seg, 0, 16) > 0)
		{
			cipher.EncryptBlock(seg, out_);
			target.Write(out_, 0, 16);
		}
	}

	/// <summary>
	/// A shared helper for key derivation, concatenation and block transforms.
	/// </summary>
	private ByteReader byteReader = new ByteReader();
}
