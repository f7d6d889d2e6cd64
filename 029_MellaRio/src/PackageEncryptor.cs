/*
 * Password-protects a stream by writing it, encrypted block by block with a 128-bit AesCipher,
 * into a compound file along with the parts that describe the protection. CreateProtection first
 * derives a key from the password and a random salt, which also records the salt and encrypted
 * verifier data. It then writes the header, settings, encryption info and key data into one
 * storage. Last, it writes the plaintext length followed by the ciphertext. Each storage and
 * stream opened along the way is disposed in a finally block.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

internal class PackageEncryptor
{
	internal const int BlockSize = 16;

	private const int EncryptionVersion = 131075;

	private const int HeaderSize = 36;

	private const int AlgorithmId = 26126;

	private const int HashAlgorithmId = 32772;

	private const int ProviderType = 24;

	private const string ProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";

	public virtual void CreateProtection(Stream stream, string password, IStringList compoundFile)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}

		// An empty password is rejected like a missing one, before anything is written to the
		// compound file.
		if (password == null || password.Length == 0)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}

		// Key derivation runs first because it writes its own stream and returns the key the
		// package body needs.
		byte[] _keyArray = DeriveKey(compoundFile, password);
		CreateProtectionStream(compoundFile);

		StorageStream _encryptedPackageStream = compoundFile.CreateStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));

		try
		{
			// The plaintext length is written as eight bytes in BitConverter's platform byte
			// order, ahead of the ciphertext. For example, 100 input bytes read 16 at a time give
			// seven blocks, which is 112 bytes after the length.
			long length = stream.Length;
			byte[] bytes = BitConverter.GetBytes(length);
			_encryptedPackageStream.Write(bytes, 0, 8);

			EncryptData(stream, _keyArray, _encryptedPackageStream);
		}
		finally
		{
			if (_encryptedPackageStream != null)
			{
				((IDisposable)_encryptedPackageStream).Dispose();
			}
		}
	}

	private void CreateProtectionStream(IStringList compoundFile)
	{
		if (compoundFile == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}

		// The four descriptive parts go into this one storage in a fixed order, and it is disposed
		// even if a write throws.
		IStringList dataSpaces = compoundFile.OpenStorage(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));

		try
		{
			WriteHeader(dataSpaces);
			WriteSettings(dataSpaces);
			WriteEncryptionInfo(dataSpaces);
			WriteKeyData(dataSpaces);
		}
		finally
		{
			if (dataSpaces != null) {
				dataSpaces.Dispose();
			}
		}
	}

	protected void WriteEncryptionInfo(IStringList dataSpaces)
	{
		if (dataSpaces == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}

		StorageStream _encryptionInfoStream = dataSpaces.CreateStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

		try
		{
			FileVersion2 encryptionInfoPart = new FileVersion2();
			encryptionInfoPart.Write(_encryptionInfoStream);
		}
		finally
		{
			if (_encryptionInfoStream != null)
			{
				((IDisposable)_encryptionInfoStream).Dispose();
			}
		}
	}

	protected void WriteSettings(IStringList dataSpaces)
	{
		// Settings sit two storages deep. The nested finally blocks dispose the stream first, then
		// the inner storage, then the outer one.
		IStringList storage = dataSpaces.OpenStorage(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

		try
		{
			IStringList innerStorage = storage.OpenStorage(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

			try
			{
				StorageStream settingsStream = innerStorage.CreateStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

				try
				{
					// The settings record goes out with its length prefix, followed by a
					// StorageHeader in the same stream.
					BinarySettings settings = new BinarySettings();
					settings.Version = 1;
					settings.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
					settings.Label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
					settings.Width = 1;
					settings.Height = 1;
					settings.Depth = 1;
					settings.Save(settingsStream);

					StorageHeader header = new StorageHeader();
					header.SetLabel(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
					header.Write(settingsStream);
				}
				finally
				{
					if (settingsStream != null) {
						((IDisposable)settingsStream).Dispose();
					}
				}
			}
			finally
			{
				if (innerStorage != null) {
					innerStorage.Dispose();
				}
			}
		}
		finally
		{
			if (storage != null) {
				storage.Dispose();
			}
		}
	}

	protected void WriteHeader(IStringList dataSpaces)
	{
		IStringList storage = dataSpaces.OpenStorage(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));

		try
		{
			StorageStream headerStream = storage.CreateStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));

			try
			{
				HeaderInfo value = new HeaderInfo();

				value.Names().Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
				value.WriteTo(headerStream);
			}
			finally
			{
				if (headerStream != null) {
					((IDisposable)headerStream).Dispose();
				}
			}
		}
		finally
		{
			if (storage != null) {
				storage.Dispose();
			}
		}
	}

	protected void WriteKeyData(IStringList info)
	{
		if (info == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}

		// Builds a table holding one named list with a single entry created with index 0, then
		// serializes it to a new stream.
		RecordTable4 table = new RecordTable4();
		NamedEntryList entryList = new NamedEntryList();
		FileEntry entry = new FileEntry(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

		table.Lists().Add(entryList);
		entryList.Entries().Add(entry);
		entryList.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

		StorageStream keyDataStream = info.CreateStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

		try
		{
			table.WriteTo(keyDataStream);
		}
		finally
		{
			if (keyDataStream != null) {
				((IDisposable)keyDataStream).Dispose();
			}
		}
	}

	protected virtual byte[] DeriveKey(IStringList info, string password)
	{
		// Salt and verifier are fresh random 16-byte values on each call. Only the key is
		// returned, while the salt, the encrypted verifier and the encrypted verifier hash go to
		// the info stream.
		byte[] salt = GenerateRandomByteArray(BlockSize);
		byte[] key = BinaryIo.GenerateKey(password, salt, BlockSize);
		byte[] verifier = GenerateRandomByteArray(BlockSize);

		SHA1CryptoServiceProvider sHA1CryptoServiceProvider = new SHA1CryptoServiceProvider();
		StorageStream infoStream = info.CreateStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));

		try
		{
			EncryptionInfo2 encryptionInfo = new EncryptionInfo2();

			encryptionInfo.Version(EncryptionVersion);
			encryptionInfo.Flags(HeaderSize);

			RecordHeader header = encryptionInfo.LegacyStructure();

			// These numeric fields are written as-is from the class constants and literals.
			header.RowCount(HeaderSize);
			header.Flags(AlgorithmId);
			header.Width(HashAlgorithmId);
			header.Height(128);
			header.Offset(ProviderType);
			header.Length(0);
			header.Marker(0);
			header.Label(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));

			BinaryPayload payload = encryptionInfo.LegacyData();

			payload.Data(salt);
			payload.Key(Encrypt(verifier, key));

			// The verifier's SHA-1 hash has its unpadded length recorded and is padded with zeros
			// to whole 16-byte blocks before encryption. A 20-byte hash gets 12 zero bytes, making
			// 32.
			byte[] hash = sHA1CryptoServiceProvider.ComputeHash(verifier);
			int num = hash.Length % BlockSize;
			payload.Checksum(hash.Length);

			if (num != 0) {
				hash = BinaryIo.Combine(hash, new byte[BlockSize - num]);
			}

			payload.Remainder(Encrypt(hash, key));
			encryptionInfo.Save(infoStream);
		}
		finally
		{
			if (infoStream != null) {
				((IDisposable)infoStream).Dispose();
			}
		}

		return key;
	}

	protected byte[] GenerateRandomByteArray(int length)
	{
		// A zero or negative length throws before any bytes are generated.
		if (length <= 0) {
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}

		byte[] bytes = new byte[length];
		// Bytes come from the platform cryptographic random number generator.
		RandomNumberGenerator random = RandomNumberGenerator.Create();
		random.GetBytes(bytes);
		return bytes;
	}

	private byte[] Encrypt(byte[] byteString, byte[] byteKey)
	{
		// Runs the buffer through BinaryIo.Transform with the cipher's block encryptor, passing
		// the key's length as the unit size.
		AesCipher rijndaelManaged = new AesCipher(AesCipher.KeySize.Bits128, byteKey);
		return BinaryIo.Transform(byteString, new BinaryIo.CipherTransform(rijndaelManaged.EncryptBlock), byteKey.Length);
	}

	private void EncryptData(Stream input, byte[] key, Stream output)
	{
		AesCipher cipher = new AesCipher(AesCipher.KeySize.Bits128, key);
		byte[] block = new byte[BlockSize];
		byte[] encrypted = new byte[BlockSize];

		// Each Read that returns more than zero bytes produces one full 16-byte encrypted block.
		// The loop ends when Read returns zero.
		while (input.Read(block, 0, BlockSize) > 0)
		{
			cipher.EncryptBlock(block, encrypted);
			output.Write(encrypted, 0, BlockSize);
		}
	}
}
