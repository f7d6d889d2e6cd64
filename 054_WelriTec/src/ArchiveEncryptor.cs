/*
 * Encrypts a stream's contents with a password and writes the encrypted data, plus the material
 * needed to check the password and recover the key, into a storage tree. Encrypt runs
 * WriteEncryption first. WriteEncryption derives keys from the password through byteReader,
 * encrypts a random verifier and a random intermediate key, and passes that key to EncryptPackage,
 * which encrypts the data in 4096-byte segments. It then stores an encrypted HMAC of the encrypted
 * bytes and saves the header. WriteDataSpaces then writes four descriptive entries under a
 * sub-storage, and every encryption step goes through EncryptBlocks, a hand-written chaining loop
 * over BlockCipher.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using WelriTec;

[CLSCompliant(false)]
internal class ArchiveEncryptor
{
	// constants
	private const int EncryptionVersion = 262148;
	private const int VersionFlags = 64;
	/// <summary>
	/// Plaintext is split into segments of this many bytes, and each segment gets its own IV
	/// derived from its index.
	/// </summary>
	private const int SegmentLength = 4096;
	
	// variables
	private ByteReader byteReader = new ByteReader();
	
	// constructor
	public ArchiveEncryptor()
	{
	}
	
	// methods
	#region
	
	internal void Encrypt(Stream stream, string password, IReader storage)
	{
		// A null stream throws ArgumentNullException, while a null or empty password throws
		// ArgumentOutOfRangeException instead.
		if (stream == null)
			throw new ArgumentNullException(BookmarkStart.Decode("迈憉敪禯罽牵灹\u773b眽盿睁敃摅睍睏ₑ⁒‷䡜", 13));
		if (password == null || password.Length == 0)
			throw new ArgumentOutOfRangeException(BookmarkStart.Decode("迈憉敪禯罽牵灹\u773b眽盿睁敃摅睍睏ₑ⁒‷䡜", 13));

		// The encryption header and the encrypted package are written before the data-space
		// entries.
		WriteEncryption(stream, storage, password);

		WriteDataSpaces(storage);
	}

	private void WriteEncryption(Stream source, IReader storage, string password)
	{
		byte[] d;
		SHA1 sha1;
		StorageStream ioStream;
		RecordHeader3 head;
		HeaderInfo encryption;
		DerivationParameters keyEncryptor;
		byte[] verifier, verifierIV, encryptVerifier;
		ImageData2 encryptionVerifier;
		byte[] blockKey, inputKey, blockKey2;
		HMACSHA1 hmacSHA1;
		
		byte[] inputKey2;

		sha1 = new SHA1Managed();

		ioStream = storage.CreateStream(BookmarkStart.Decode("琱慍⁔⁒\uffff\uffff瑁睃敎癇", 14));

		try
		{
			// Every header field must be filled in before head.Save runs at the end, because Save
			// writes everything in one pass.
			head = new RecordHeader3();
			head.MajorVersion = 262148;
			head.MinorVersion = 64;

			encryption = head.Section.GetKeyData();
			InitKeyData(encryption);
			// Random payload of Major (16) bytes; its hashes later produce the data-integrity IVs
			// and the per-segment IVs.
			encryption.Payload = GenerateRandomBytes(encryption.Major);

			keyEncryptor = head.Section.GetKeyEncryptors().GetPasswordKey();
			InitPasswordKey(keyEncryptor);
			keyEncryptor.SetSaltValue(GenerateRandomBytes(keyEncryptor.GetSaltSize()));

			// The verifier has SaltSize (16) bytes. Its encrypted form and its encrypted SHA-1 let
			// a reader check a password without decrypting the package.
			verifier = GenerateRandomBytes(keyEncryptor.GetSaltSize());
			verifierIV = new byte[] { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
			// Each DeriveKey call pairs the same password, salt and spin count with a different
			// fixed eight-byte value, giving three distinct keys of KeyBits >> 3 = 128 >> 3 = 16
			// bytes.
			d = byteReader.DeriveKey(password, keyEncryptor.GetSaltValue(), verifierIV, keyEncryptor.GetKeyBits() >> 3, keyEncryptor.GetSpinCount());
			keyEncryptor.SetEncryptedVerifierHashInput(EncryptBlocks(verifier, keyEncryptor.GetBlockSize(), d, keyEncryptor.GetSaltValue()));

			verifierIV = new byte[] { 0xd7, 0xaa, 0xf, 0x6d, 0x30, 0x61, 0x34, 0x4e };
			d = byteReader.DeriveKey(password, keyEncryptor.GetSaltValue(), verifierIV, keyEncryptor.GetKeyBits() >> 3, keyEncryptor.GetSpinCount());
			// The SHA-1 hash is 20 bytes, so EncryptBlocks pads it to 32 bytes, two 16-byte
			// blocks.
			keyEncryptor.SetEncryptedVerifierHashValue(EncryptBlocks(sha1.ComputeHash(verifier), keyEncryptor.GetBlockSize(), d, keyEncryptor.GetSaltValue()));

			// Random intermediate key of Flags / 8 = 128 / 8 = 16 bytes. It encrypts the package,
			// and only its password-encrypted form is stored.
			verifierIV = GenerateRandomBytes(encryption.Flags / 8);
			encryptVerifier = new byte[] { 0x14, 0x6e, 0xb, 0xe7, 0xab, 0xac, 0xd0, 0xd6 };
			d = byteReader.DeriveKey(password, keyEncryptor.GetSaltValue(), encryptVerifier, keyEncryptor.GetKeyBits() >> 3, keyEncryptor.GetSpinCount());
			keyEncryptor.SetEncryptedKeyValue(EncryptBlocks(verifierIV, keyEncryptor.GetBlockSize(), d, keyEncryptor.GetSaltValue()));

			encryptionVerifier = head.Section.GetDataIntegrity();
			blockKey = new byte[] { 0x5f, 0xb2, 0xad, 0x1, 0xc, 0xb9, 0xe1, 0xf6 };
			// IV is SHA-1(payload + fixed value) resized to Minor (16) bytes, used to encrypt the
			// random 20-byte HMAC key under the intermediate key.
			inputKey = sha1.ComputeHash(byteReader.Concat(encryption.Payload, blockKey));
			inputKey = byteReader.Resize(inputKey, encryption.Minor, 0x0);
			inputKey2 = GenerateRandomBytes(encryption.Revision);
			encryptionVerifier.Preview = EncryptBlocks(inputKey2, encryption.Minor, verifierIV, inputKey);
			// Must run before the HMAC below, because the HMAC is computed over the returned
			// encrypted bytes, including their length prefix.
			byte[] encrValArr = EncryptPackage(source, storage, encryption, verifierIV);

			hmacSHA1 = new HMACSHA1();
			hmacSHA1.Key = byteReader.Resize(inputKey2, encryption.Revision, 0x0);

			blockKey2 = new byte[] { 0xa0, 0x67, 0x7f, 0x2, 0xb2, 0x2c, 0x84, 0x33 };
			inputKey = sha1.ComputeHash(byteReader.Concat(encryption.Payload, blockKey2));
			inputKey = byteReader.Resize(inputKey, encryption.Minor, 0x0);
			// The 20-byte HMAC is encrypted with a second IV derived like the first but with
			// another fixed value, and is stored as Thumbnail.
			encryptionVerifier.Thumbnail = EncryptBlocks(hmacSHA1.ComputeHash(encrValArr), encryption.Minor, verifierIV, inputKey);

			head.Save(ioStream);
		}
		finally
		{
			if (ioStream != null)
				ioStream.Dispose();
		}
	}
	
	private byte[] EncryptPackage(Stream source, IReader storage, HeaderInfo keyData, byte[] key)
	{
		byte[] encrValArr, buffer, blockKey, encrytVal;
		SHA1 sha1;
		StorageStream writer;
		int blockCount, blockIndex, encrytSize;

		// Output starts with the plaintext length as an 8-byte little- or big-endian long
		// (platform order from BitConverter), followed by the encrypted segments.
		encrValArr = BitConverter.GetBytes(source.Length);
		sha1 = new SHA1Managed();

		writer = storage.CreateStream(BookmarkStart.Decode("琱瑣慗桭吠", 16));
		try
		{
			// Ceiling of Length / 4096: for example, 10000 bytes gives 2 full segments plus one of
			// 1808 bytes, so 3 in all.
			blockCount = (int)(source.Length / SegmentLength);
			if (source.Length % SegmentLength > 0)
				blockCount++;
			for (blockIndex = 0; blockIndex < blockCount; ++blockIndex)
			{
				encrytSize = Math.Min(SegmentLength, (int)(source.Length - (blockIndex * SegmentLength)));
				buffer = new byte[encrytSize];
				encrytVal = new byte[encrytSize];
				// Reads from the stream's current position, so the stream is expected to be
				// positioned at its start and to support Length.
				source.Read(buffer, 0, encrytSize);
				// Segment IV is SHA-1(payload + 4-byte segment index), so identical plaintext
				// segments encrypt differently.
				blockKey = sha1.ComputeHash(byteReader.Concat(keyData.Payload, BitConverter.GetBytes(blockIndex)));
				encrytVal = EncryptBlocks(buffer, keyData.Minor, key, blockKey);
				encrValArr = byteReader.Concat(encrValArr, encrytVal);
			}
			// The whole encrypted package is built in memory and written in one call, and the same
			// array is returned for the HMAC.
			writer.Write(encrValArr, 0, encrValArr.Length);
		}
		finally
		{
			if (writer != null)
				writer.Dispose();
		}

		return encrValArr;
	}

	private void InitKeyData(HeaderInfo keyData)
	{
		// Major sets the payload size and Minor the cipher block and IV size. Flags is in bits,
		// giving a 16-byte intermediate key, and Revision sets the HMAC key length.
		keyData.Major = 16;
		keyData.Minor = 16;
		keyData.Flags = 128;
		keyData.Revision = 20;
		keyData.Title = BookmarkStart.Decode("琱慍⁔⁒\uffff\uffff瑁睃敎癇", 1);
		keyData.Author = BookmarkStart.Decode("瑁", 1);
		keyData.Comment = BookmarkStart.Decode("瑁", 1);
	}

	private void InitPasswordKey(DerivationParameters passwordKey)
	{
		// DeriveKey receives this spin count, so larger values make each password derivation
		// slower.
		passwordKey.SetSpinCount(100000);
		passwordKey.SetBlockSize(16);
		passwordKey.SetSaltSize(16);
		passwordKey.SetKeyBits(128);
		// 20 matches the SHA-1 output length used throughout WriteEncryption.
		passwordKey.SetHashSize(20);
		passwordKey.SetCipherAlgorithm(BookmarkStart.Decode("瑁", 4));
		passwordKey.SetHashAlgorithm(BookmarkStart.Decode("瑁", 4));
		passwordKey.SetCipherChaining(BookmarkStart.Decode("瑁", 4));
	}

	private void WriteDataSpaces(IReader storage)
	{
		IReader m_readstream;
		
		if (storage == null)
			throw new ArgumentNullException(BookmarkStart.Decode("敄捍瑯湥", 8));

		// The sub-storage is disposed after all four writers run, even if one of them throws.
		m_readstream = storage.Open(BookmarkStart.Decode("敄捍瑯湥", 8));
		try
		{
			WriteChunkList(m_readstream);
			WriteTransform(m_readstream);
			WriteCompressedEntry(m_readstream);
			WriteRecords(m_readstream);
		}
		finally
		{
			if (m_readstream != null)
				m_readstream.Dispose();
		}
	}

	private void WriteCompressedEntry(IReader storage)
	{
		StorageStream stream;

		if (storage == null)
			throw new ArgumentNullException(BookmarkStart.Decode("敄捍瑯湥", 18));

		stream = storage.CreateStream(BookmarkStart.Decode("条條\uffff", 18));
		try
		{
			new CompressedWriter().Write(stream);
		}
		finally
		{
			if (stream != null)
				stream.Dispose();
		}
	}
	
	private void WriteTransform(IReader storage)
	{
		IReader m_storageNode;
		IReader childNode;
		StorageStream stream;
		PropertyWriter3 offices;
		EntryBuilder binding;

		m_storageNode = storage.Open(BookmarkStart.Decode("况桁灋睅\u2007", 17));
		
		try
		{
			// The stream sits two storage levels deep, and the nested finally blocks dispose it
			// before its parents.
			childNode = m_storageNode.Open(BookmarkStart.Decode("况桁灋睅\u2007", 17));
			try
			{
				stream = childNode.CreateStream(BookmarkStart.Decode("况桁灋睅\u2007", 17));
				try
				{
					offices = new PropertyWriter3();
					offices.SetEntryCount(1);
					offices.SetName(BookmarkStart.Decode("况桁灋睅\u2007", 17));
					offices.SetTransformName(BookmarkStart.Decode("况桁灋睅\u2007", 17));
					offices.SetReaderVersion(1);
					offices.SetUpdaterVersion(1);
					offices.SetWriterVersion(1);
					offices.Save(stream);

					// The entry builder is saved after the property writer, into the same stream.
					binding = new EntryBuilder();
					binding.SetLabel(string.Empty);
					binding.Save(stream);
				}
				finally
				{
					if (stream != null)
						stream.Dispose();
				}
			}
			finally
			{
				if (childNode != null)
					childNode.Dispose();
			}
		}
		finally
		{
			if (m_storageNode != null)
				m_storageNode.Dispose();
		}
	}
	
	private void WriteChunkList(IReader storage)
	{
		IReader m_storageNode;
		StorageStream stream;
		ChunkCollection headingPairs;

		m_storageNode = storage.Open(BookmarkStart.Decode("夻捯艤整慅古敢", 3));
		try
		{
			stream = m_storageNode.CreateStream(BookmarkStart.Decode("夻捯艤整慅古敢", 3));
			try
			{
				headingPairs = new ChunkCollection();
				// The list holds a single item.
				headingPairs.GetItems().Add(BookmarkStart.Decode("夻捯艤整慅古敢", 3));
				headingPairs.Save(stream);
			}
			finally
			{
				if (stream != null)
					stream.Dispose();
			}
		}
		finally
		{
			if (m_storageNode != null)
				m_storageNode.Dispose();
		}
	}
	
	private void WriteRecords(IReader storage)
	{
		RecordCollection xmlDoc;
		FileRecord crSource;
		NamedValue keyData;
		StorageStream stream;

		if (storage == null)
			throw new ArgumentNullException(BookmarkStart.Decode("渃杅淇敳漹牤", 6));

		xmlDoc = new RecordCollection();
		crSource = new FileRecord();
		// One record carrying one named value with a first argument of 0.
		keyData = new NamedValue(0, BookmarkStart.Decode("渃杅淇敳漹牤", 6));

		xmlDoc.Records.Add(crSource);
		crSource.GetValues().Add(keyData);

		crSource.SetName(BookmarkStart.Decode("渃杅淇敳漹牤", 6));

		stream = storage.CreateStream(BookmarkStart.Decode("渃杅淇敳漹牤", 6));
		try
		{
			xmlDoc.Write(stream);
		}
		finally
		{
			if (stream != null)
				stream.Dispose();
		}
	}
	
	// private methods
	private byte[] GenerateRandomBytes(int count)
	{
		byte[] valueArr;

		valueArr = null;

		// Zero or negative counts throw rather than return an empty array.
		if (count <= 0)
			throw new ArgumentOutOfRangeException(BookmarkStart.Decode("牅捥陇修砏温", 6));

		valueArr = new byte[count];
		// A new cryptographic generator is created and disposed on each call.
		using (RandomNumberGenerator rnd = new RNGCryptoServiceProvider())
		{
			rnd.GetBytes(valueArr);
		}
		return valueArr;
	}
	
	private byte[] EncryptBlocks(byte[] data, int blockSize, byte[] key, byte[] iv)
	{
		int dataLength;
		byte[] paddedData, encryptedData; byte[] dataBlock, encryptedBlock;
		BlockCipher rijAlgoHolder;
		int dataOffset;

		dataLength = data.Length;
		// Data already a multiple of blockSize is used as is. Otherwise it is resized up to the
		// next multiple, so 20 bytes with blockSize 16 becomes 32.
		if (dataLength % blockSize == 0)
		{
			paddedData = data;
		}
		else
		{
			dataLength = (dataLength / blockSize + 1) * blockSize;
			paddedData = byteReader.Resize(data, dataLength, 0x0);
		}
		encryptedData = new byte[dataLength];
		dataBlock = new byte[blockSize];
		encryptedBlock = new byte[blockSize];
		rijAlgoHolder = new BlockCipher(BlockCipher.CipherMode.Encrypt, key);

		dataOffset = 0;
		while (dataOffset < dataLength)
		{
			Buffer.BlockCopy(paddedData, dataOffset, dataBlock, 0, blockSize);
			// Chaining: the first block is XORed with iv, and each later block with the previous
			// ciphertext block before BlockCipher encrypts it.
			if (dataOffset != 0)
				dataBlock = byteReader.Xor(dataBlock, encryptedBlock);
			else
				dataBlock = byteReader.Xor(dataBlock, iv);
			rijAlgoHolder.ProcessBlock(dataBlock, encryptedBlock);
			Buffer.BlockCopy(encryptedBlock, 0, encryptedData, dataOffset, blockSize);
			dataOffset += blockSize;
		}
		return encryptedData;
	}
	#endregion
}
