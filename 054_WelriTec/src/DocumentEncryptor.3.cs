/*
 * Encrypts a document stream under a password and writes the result into a storage tree. A random
 * intermediate key encrypts the content in 4096-byte segments, while keys derived from the
 * password wrap that key, a random verifier and the verifier's SHA-1 hash. An HMAC over the
 * encrypted content is stored, itself encrypted, beside them. Encrypt checks its input, then
 * EncryptCore fills the builder's parameter objects with fixed values and random salts, runs
 * EncryptPackage and writes the built info to one stream. WriteDataSpaces then writes four more
 * structures into a sub-storage, and every encryption step goes through EncryptBlocks.
 */
using System;
using System.IO;
using System.Security.Cryptography;

[CLSCompliant(false)]
internal class DocumentEncryptor
{
    private const int AgileVersion = 262148;
	private const int AgileFlags = 64;
	/// <summary>
	/// Plaintext is cut into segments of this many bytes, each encrypted with its own IV; a
	/// 10000-byte stream gives 4096, 4096 and 1808.
	/// </summary>
	private const int SegmentSize = 4096;

	/// <summary>
	/// A null stream or a null or empty password throws before anything is written to storage.
	/// </summary>
	internal void Encrypt(Stream stream,
		string password,
		IPathStore storage)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(String.Empty);
		}// if_end
		if (password == null || password.Length == 0)
		{
			throw new ArgumentOutOfRangeException(String.Empty);
		}// if_end
		// The encrypted content and its info stream come first; the data-space structures are
		// written only after EncryptCore returns without an exception.
		this.EncryptCore(stream, storage, password);
		this.WriteDataSpaces(storage);
	}// METHOD_END
	
	private void EncryptCore(Stream stream,
		IPathStore storage,
		string password)
	{
#region Method body
		CryptoParams keyData;
		KeyDerivationParams passwordKey;
		byte[] buffer;
		byte[] data;
		byte[] block;
		byte[] key;
		byte[] intermediateKey;
		HashAlgorithm hash;
		CompoundStream infoStream;
		// One SHA-1 instance serves for the verifier hash and for both IV derivations below.
		hash = new SHA1Managed();
		infoStream = storage.
			__n5feceb66ffc86f38d952786c(
				"06988dfb-58c5-4c60-9a66-88ef08ad4805");
		try
		{
			EncryptionInfoBuilder2 builder;
			builder = new EncryptionInfoBuilder2();
			builder.vel(262148);
			builder.vek(64);
			keyData = builder.vem().ilm();
			// Fixed parameters are set before the salt is generated, because the salt length is
			// read back from keyData.
			this.InitKeyData(keyData);
			keyData.ima(GenerateRandomBytes(
				keyData.ily()));
			passwordKey = builder.vem().ilo().iml();
			this.InitPasswordKey(passwordKey);
			passwordKey.ine(GenerateRandomBytes(
				passwordKey.ina()));
			// The random verifier is drawn with the same length as the password salt.
			buffer = GenerateRandomBytes(passwordKey.ina());
			data = new byte[]
				{
					0xfe,
					0xa7,
					0xd2,
					0x76,
					0x3b,
					0x4b,
					0x9e,
					0x79
				};
			// Each password key derivation takes the password, the salt, an eight-byte block value
			// and a length shifted right by three, so 128 becomes 16. Only the block value differs
			// between the three derivations.
			key = agileCipher.mbl(
				password,
				passwordKey.ine(),
				data,
				passwordKey.ind() >> 3,
				passwordKey.imy());
			passwordKey.imz(EncryptBlocks(
				buffer,
				passwordKey.inb(),
				key,
				passwordKey.ine()));
			block = new byte[]
				{
					0xd7,
					0xaa,
					0x0f,
					0x6d,
					0x30,
					0x61,
					0x34,
					0x4e
				};
			key = agileCipher.mbl(
				password,
				passwordKey.ine(),
				block,
				passwordKey.ind() >> 3,
				passwordKey.imy());
			// The 20-byte SHA-1 of the verifier is padded up to a multiple of the block size by
			// EncryptBlocks, giving 32 bytes at a block size of 16.
			passwordKey.imy(EncryptBlocks(
				hash.ComputeHash(buffer),
				passwordKey.inb(),
				key,
				passwordKey.ine()));
			// The intermediate key is sized by a value divided by eight, so 128 gives a 16-byte
			// key. It encrypts both the content and the integrity blobs.
			intermediateKey = GenerateRandomBytes(
				keyData.imb() / 8);
			key = new byte[]
				{
					0x54,
					0x0d,
					0x6D,
					0xde,
					0xe8,
					0xBD,
					0xba,
					0x82
				};
			key = agileCipher.mbl(
				password,
				passwordKey.ine(),
				key,
				passwordKey.ind() >> 3,
				passwordKey.imy());
			passwordKey.inc(EncryptBlocks(
				intermediateKey,
				passwordKey.inb(),
				key,
				passwordKey.ine()));
			ImageBlobs blobs;
			blobs = builder.vem().iln();
			key = new byte[]
				{
					0x2B,
					0xdb,
					0xac,
					0x1C,
					0x61,
					0xb7,
					0xa1,
					0xAB
				};
			// The IV here is the SHA-1 of keyData's salt combined with a fixed block value, then
			// cut or extended to the block size.
			buffer = hash.ComputeHash(
				agileCipher.mbm(keyData.imc(), key));
			buffer = agileCipher.mbl(buffer, keyData.ilz(), 0);
			// These random bytes are stored encrypted in the pixel data and are also the HMAC key
			// used further down, so both uses must stay the same array.
			data = GenerateRandomBytes(keyData.ima());
			blobs.SetPixelData(EncryptBlocks(data,
				keyData.ilz(),
				intermediateKey,
				buffer));
			// EncryptPackage must run before the HMAC step because its return value is the data
			// the HMAC covers.
			block = EncryptPackage(
				stream,
				storage,
				keyData,
				intermediateKey);
			HMACSHA1 hmac;
			hmac = new HMACSHA1();
			hmac.Key = agileCipher.mbl(data, keyData.ima(), 0);
			key = new byte[]
				{
					0x8c,
					0x70,
					0x62,
					0x11,
					0xe6,
					0x14,
					0xB6,
					0x16
				};
			buffer = hash.ComputeHash(
				agileCipher.mbm(keyData.imc(), key));
			buffer = agileCipher.mbl(buffer, keyData.ilz(), 0);
			// The HMAC covers the whole returned package, including its leading length field, and
			// is encrypted under the intermediate key with a second IV built from a different
			// block value.
			blobs.SetAlphaData(EncryptBlocks(hmac.ComputeHash(block),
				keyData.ilz(),
				intermediateKey,
				buffer));
			// The builder is serialized last, after every parameter and blob has been filled in.
			builder.vek((Stream)infoStream);
		}
		finally
		{
			if (infoStream != null)
			{
				((IDisposable)infoStream).Dispose();
			}// if_end
		}// finally_end
#endregion
	}// METHOD_END
	
	private byte[] EncryptPackage(Stream stream,
		IPathStore storage,
		CryptoParams keyData,
		byte[] intermediateKey)
	{
#region Method body
		byte[] result;
		// The output starts with the eight bytes of the stream length as a long, and encrypted
		// segments are appended after it.
		result = BitConverter.GetBytes(
		stream.Length);
		HashAlgorithm hash;
		hash = new SHA1Managed();
		CompoundStream packageStream;
		packageStream = storage.
			__n5feceb66ffc86f38d952786c(
				"98f60cca-cf89-4b4e-9ed9-bf9806def4c1");
		try
		{
			int segmentCount;
			int index;
			segmentCount = (int)(stream.Length / DocumentEncryptor.SegmentSize);
			// A partial last segment adds one to the count, and an empty stream gives zero
			// segments, so only the length field is written.
			if (stream.Length % DocumentEncryptor.SegmentSize > 0)
			{
				segmentCount++;
			}// if_end
			for (index = 0; index < segmentCount; index++)
			{
				int length;
				byte[] plain;
				byte[] encrypted;
				byte[] iv;
				// Every segment is the full segment size except possibly the last, which holds the
				// remainder.
				length = Math.Min(DocumentEncryptor.SegmentSize,
					(int)(stream.Length - index * DocumentEncryptor.SegmentSize));
				plain = new byte[length];
				encrypted = new byte[length];
				stream.Read(plain, 0, length);
				// Each segment's IV is the SHA-1 of keyData's salt combined with the four bytes of
				// the segment index, so the IVs differ per segment yet can be recomputed from the
				// index alone.
				iv = hash.ComputeHash(agileCipher.mbm(keyData.imc(),
					BitConverter.GetBytes(index)));
				encrypted = this.EncryptBlocks(plain,
					keyData.ilz(),
					intermediateKey,
					iv);
				result = agileCipher.mbm(result, encrypted);
			}// for_end
			// The stream receives the whole accumulated array in one write after the loop, and the
			// same bytes are returned to the caller.
			packageStream.Write(result, 0, result.Length);
		}
		finally
		{
			if (packageStream != null)
			{
				((IDisposable)packageStream).Dispose();
			}// if_end
		}// finally_end
		return result;
#endregion
	}// METHOD_END
	
	/// <summary>
	/// All key data parameters are constants, identical for every document; the salt is filled in
	/// later by EncryptCore.
	/// </summary>
	private void InitKeyData(CryptoParams keyData)
	{
#region Method body
		keyData.ilz(16);
		keyData.ima(16);
		keyData.imc(128);
		keyData.imd(20);
		keyData.ima("b69b1f54-e454-46ac-afc1-cd54f522fb0c");
		keyData.imc("ab4df4c5-1f15-4b5b-a53a-775fe4a9795e");
		keyData.imd("051a7721-946d-4f9a-8395-17f90f13f079");
#endregion
	}// METHOD_END
	
	/// <summary>
	/// Password key parameters are likewise fixed; only the salt and the encrypted values set
	/// afterwards vary between runs.
	/// </summary>
	private void InitPasswordKey(KeyDerivationParams passwordKey)
	{
#region Method body
		passwordKey.imz(100000);
		passwordKey.inb(16);
		passwordKey.inc(16);
		passwordKey.ine(128);
		passwordKey.imy(20);
		passwordKey.imz("9ab9d2f8-0c0c-44b9-96ee-1aa9292e95cb");
		passwordKey.imy("5f10434b-4045-493b-b1bb-1d13087bbe3e");
		passwordKey.inc("c076ccbe-23f3-4028-bef9-b9e9e0bf1bd7");
#endregion
	}// METHOD_END
	
	private void WriteDataSpaces(IPathStore storage)
	{
#region Method body
		IPathStore dataSpaces;
		if (storage == null)
		{
			throw new ArgumentNullException(String.Empty);
		}// if_end
		// The four structures are written into one sub-storage in this order, and that sub-storage
		// is disposed even if a write throws.
		dataSpaces = storage.Enter(
			"08fbcdea-4eeb-481f-a0a4-dd87a79ae81e");
		try
		{
			this.WriteDataSpaceMap(dataSpaces);
			this.WriteTransformInfo(dataSpaces);
			this.WriteVersion(dataSpaces);
			this.WriteDataSpaceInfo(dataSpaces);
		}
		finally
		{
			if (dataSpaces != null)
			{
				dataSpaces.Dispose();
			}// if_end
		}// finally_end
#endregion
	}// METHOD_END

	private void WriteVersion(IPathStore storage)
	{
#region Method body
		CompoundStream versionStream;
		if (storage == null)
		{
			throw new ArgumentNullException(String.Empty);
		}// if_end
		versionStream = storage.__n5feceb66ffc86f38d952786c(
			"08fbcdea-4eeb-481f-a0a4-dd87a79ae81e");
		try
		{
			ObjectWriter writer;
			writer = new ObjectWriter();
			writer.psz((Stream)versionStream);
		}
		finally
		{
			if (versionStream != null)
			{
				((IDisposable)versionStream).Dispose();
			}// if_end
		}// finally_end
#endregion
	}// METHOD_END
	
	private void WriteTransformInfo(IPathStore storage)
	{
#region Method body
		IPathStore transformStorage;
		IPathStore transform;
		CompoundStream transformStream;
		// Each nested storage and stream gets its own try/finally, so inner objects are disposed
		// before their parents.
		DirectoryEntry entry;
		transformStorage = storage.Enter(
			"96f6bd36-d868-436d-ac45-657ce4d4e0c8");
		try
		{
			transform = transformStorage.Enter(
					"28754bb9-e7e3-4d60-98b9-576bb452f02f");
			try
			{
				transformStream = transform.__n5feceb66ffc86f38d952786c(
						"554cea8b-54c3-490c-8251-7a410c56981c");
				try
				{
					entry = new DirectoryEntry();
					entry.nhp(1);
					entry.nhp("d6291b2f-df07-4feb-8260-d3a11f110c48");
					entry.nhs("701c2bf5-e1d8-4089-8771-6b7b9f2d1c43");
					entry.nhs(1);
					entry.nht(1);
					entry.nhq(1);
					entry.nhp((Stream)transformStream);
					DocumentWriter writer;
					writer = new DocumentWriter();
					writer.ffi(String.Empty);
					writer.ffi((Stream)transformStream);
				}
				finally
				{
					if (transformStream != null)
					{
						((IDisposable)transformStream).Dispose();
					}// if_end
				}// finally_end
			}
			finally
			{
				if (transform != null)
				{
					transform.Dispose();
				}// if_end
			}// finally_end
		}
		finally
		{
			if (transformStorage != null)
			{
				transformStorage.Dispose();
			}// if_end
		}// finally_end
#endregion
	}// METHOD_END
	
	private void WriteDataSpaceMap(IPathStore storage)
	{
#region Method body
		IPathStore mapStorage;
		CompoundStream mapStream;
		DataSpaceMap map;
		mapStorage = storage.Enter(
			"6f6c68f8-149c-4335-b3f2-75d3902d9e8b");
		try
		{
			mapStream = mapStorage.__n5feceb66ffc86f38d952786c(
					"d426bda7-9aa6-4777-930b-9b6c7a796772");
			try
			{
				map = new DataSpaceMap();
				map.gds().Add("eefaeab7-9c8d-4a1b-bf33-c177cb2d507f");
				map.gds((Stream)mapStream);
			}
			finally
			{
				if (mapStream != null)
				{
					((IDisposable)mapStream).Dispose();
				}// if_end
			}// finally_end
		}
		finally
		{
			if (mapStorage != null)
			{
				mapStorage.Dispose();
			}// if_end
		}// finally_end
#endregion
	}// METHOD_END
	
	private void WriteDataSpaceInfo(IPathStore storage)
	{
#region Method body
		CompoundStream infoStream;
		if (storage == null)
		{
			throw new ArgumentNullException(String.Empty);
		}// if_end
		CompoundStorage2 compound;
		DirectoryEntry2 entry;
		CryptoProviderEntry provider;
		compound = new CompoundStorage2();
		entry = new DirectoryEntry2();
		// The same identifier is both stored in the provider entry and set on the directory entry.
		provider = new CryptoProviderEntry(0, "89033049-a851-4235-8e64-19c4f90c75eb");
		compound.fgi().Add(entry);
		entry.hmj().Add(provider);
		entry.hmj("89033049-a851-4235-8e64-19c4f90c75eb");
		infoStream = storage.__n5feceb66ffc86f38d952786c(
			"673db077-c938-4ab6-acaa-61b9bf9d21ea");
		try
		{
			compound.fgi((Stream)infoStream);
		}
		finally
		{
			if (infoStream != null)
			{
				((IDisposable)infoStream).Dispose();
			}// if_end
		}// finally_end
#endregion
	}// METHOD_END

	/// <summary>
	/// A zero or negative count throws. Otherwise the bytes come from a cryptographic generator
	/// created and disposed for this call.
	/// </summary>
	private byte[] GenerateRandomBytes(int count)
	{
#region Method body
		byte[] bytes;
		if (count <= 0)
		{
			throw new ArgumentOutOfRangeException(String.Empty);
		}// if_end
		bytes = new byte[count];
		using (RandomNumberGenerator random = RandomNumberGenerator.Create())
		{
			random.GetBytes(bytes);
		}
		return bytes;
#endregion
	}// METHOD_END

	/// <summary>
	/// Input is padded up to a multiple of blockSize, so 20 bytes at block size 16 become 32, and
	/// the output has the padded length. Each block is combined with the IV for the first block, or
	/// with the previous ciphertext block otherwise, then encrypted with AES under a 128-bit key
	/// into previous. That buffer is then copied to the output, chaining the blocks.
	/// </summary>
	private byte[] EncryptBlocks(byte[] input,
		int blockSize,
		byte[] key,
		byte[] iv)
	{
#region Method body
		int length;
		byte[] padded;
		length = input.Length;
		if (length % blockSize > 0)
		{
			length = (length / blockSize + 1) * blockSize;
			padded = agileCipher.mbl(input, length, 0);
		}
		else
		{
			padded = input;
		}// else_end
		byte[] output;
		output = new byte[length];
		byte[] block;
		block = new byte[blockSize];
		byte[] previous;
		previous = new byte[blockSize];
		AesCipher aes;
		aes = new AesCipher(AesCipher.KeySize.Bits128, key);
		int offset = default(int);
		offset = 0;
		while (offset < length)
		{
			Buffer.BlockCopy(padded,
				offset,
				block,
				0,
				blockSize);
			if (offset == 0)
			{
				block = agileCipher.mbn(block, iv);
			}// if_end
			else
			{
				block = agileCipher.mbn(block, previous);
			}// else_end
			// Writing into previous makes this block's ciphertext both the output bytes and the
			// chaining input for the next iteration.
			aes.jux(block, previous);
			Buffer.BlockCopy(previous,
				0,
				output,
				offset,
				blockSize);
			offset += blockSize;
		}// while_end
		return output;
#endregion
	}// METHOD_END
	
    /// <summary>
    /// One helper instance is shared by every key derivation, combination and padding step in the
    /// class.
    /// </summary>
    private AgileCipher agileCipher = new AgileCipher();
}
