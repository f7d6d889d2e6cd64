/*
 * Reads an encrypted compound-file package. Load opens the encryption info stream and walks the
 * data-space storages to find the single transform. VerifyPassword derives keys from a password
 * and stores the decrypted secret key. OpenDecryptedStream then checks an HMAC over the encrypted
 * payload and decrypts it in 4096-byte segments into a memory stream. The calls must run in that
 * order: VerifyPassword reads encryptionInfo, which Load sets, and OpenDecryptedStream throws
 * while secretKey is null. Decrypt is the shared block-chaining routine used for every key,
 * verifier and segment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using Spire.CompoundFile.Doc;

[CLSCompliant(false)]
internal class EncryptedPayloadReader
{
	/// <summary>
	/// Payload is decrypted in segments of this many bytes, each with its own IV derived from the
	/// segment index.
	/// </summary>
	private const int SegmentSize = 4096;

	private DirectoryReader directoryReader;

	private EncryptionInfoReader encryptionInfo;

	private Storage storage;

	/// <summary>
	/// Set by VerifyPassword; VerifyIntegrity and OpenDecryptedStream use it as their decryption
	/// key.
	/// </summary>
	private byte[] secretKey;

	private CryptoHelper cryptoHelper = new CryptoHelper();

	internal Stream OpenDecryptedStream()
	{
		if (secretKey == null)
			throw new InvalidOperationException(ClipboardData.b("", 7));

		MemoryStream result = new MemoryStream();
		CryptoParameters parameters = encryptionInfo.vfb().ima();
		SHA1 sha = new SHA1Managed();
		NamedStream source = storage.__n6b86b273ff34fce19d6b804e(ClipboardData.b("", 7));
		try
		{
			// The stream starts with an eight-byte size field. Only its first four bytes become
			// the payload length, but all eight feed the integrity data.
			byte[] sizeBytes = new byte[8];
			source.Read(sizeBytes, 0, 8);
			int payloadSize = BitConverter.ToInt32(sizeBytes, 0);
			if (payloadSize < 0 || payloadSize > ((Stream)source).Length - sizeBytes.Length)
				throw new Exception(ClipboardData.b("", 7));
			// Rounds the payload up to a multiple of imn(), the block size passed to Decrypt. With
			// payload 5000 and block 16 the remainder is 8, so paddedSize is 5008. The next check
			// throws if that rounding overflowed.
			int remainder = payloadSize % parameters.imn();
			int paddedSize = remainder > 0 ? payloadSize + parameters.imn() - remainder : payloadSize;
			if (paddedSize < payloadSize)
				throw new Exception(ClipboardData.b("", 7));

			byte[] encrypted = new byte[paddedSize];
			source.Read(encrypted, 0, paddedSize);
			// The HMAC is checked over the size bytes combined with the still-encrypted data,
			// before any decryption.
			byte[] integrityData = cryptoHelper.mcb(sizeBytes, encrypted);
			if (!VerifyIntegrity(integrityData))
				throw new Exception(ClipboardData.b("", 7));

			byte[] decrypted = new byte[payloadSize];
			// Ceiling division: 5008 bytes are one full 4096-byte segment plus 912 bytes, so two
			// segments.
			int segmentCount = paddedSize % SegmentSize == 0
				? paddedSize / SegmentSize
				: paddedSize / SegmentSize + 1;

			for (int segment = 0; segment < segmentCount; segment++)
			{
				int count = Math.Min(SegmentSize, paddedSize - segment * SegmentSize);
				byte[] segmentData = new byte[count];
				byte[] plain = new byte[count];
				Buffer.BlockCopy(encrypted, segment * SegmentSize, segmentData, 0, count);
				// Each segment's IV is the SHA-1 hash of imq() combined with the segment index
				// bytes; Decrypt copies only the first block-size bytes of it.
				byte[] iv = sha.ComputeHash(cryptoHelper.mcb(parameters.imq(), BitConverter.GetBytes(segment)));
				plain = Decrypt(segmentData, parameters.imn(), secretKey, iv, count);
				// The last segment drops the padding: with 5008 padded and 5000 payload bytes, its
				// 912 bytes shrink to 904, so decrypted is filled exactly.
				if (segment == segmentCount - 1)
					count = count - (paddedSize - payloadSize);
				Buffer.BlockCopy(plain, 0, decrypted, segment * SegmentSize, count);
			}

			result.Write(decrypted, 0, payloadSize);
			// Rewound so the caller reads the plaintext from the start.
			result.Position = 0L;
		}
		finally
		{
			if (source != null)
				((IDisposable)source).Dispose();
		}
		return result;
	}

	/// <summary>
	/// Must run before the other calls. It stores root for OpenDecryptedStream and parses the
	/// encryption info. It reads the child storage's directory before its data-space definition,
	/// because ReadDataSpaceDefinition uses directoryReader.
	/// </summary>
	internal void Load(Storage root)
	{
		if (root == null)
			throw new ArgumentNullException(ClipboardData.b("", 9));

		storage = root;
		Stream infoStream = root.__n6b86b273ff34fce19d6b804e(ClipboardData.b("", 9));
		try
		{
			encryptionInfo = new EncryptionInfoReader(infoStream);
		}
		finally
		{
			if (infoStream != null)
				((IDisposable)infoStream).Dispose();
		}

		Storage dataSpaces = root.__nef2d127de37b942baad06145(ClipboardData.b("", 9));
		try
		{
			ReadDirectory(dataSpaces);
			ReadDataSpaceDefinition(dataSpaces);
		}
		finally
		{
			if (dataSpaces != null)
				dataSpaces.Dispose();
		}
	}

	internal bool VerifyPassword(string password)
	{
		CryptoParameters parameters = encryptionInfo.vfb().ima();
		EncryptionHeader header = encryptionInfo.vfb().imc().imz();
		// Each of the three keys comes from mca over the password, header.ins(), a fixed
		// eight-byte block key, inr() divided by eight and inm(); ins() is also the IV for each
		// Decrypt.
		byte[] verifierInputBlockKey = new byte[] { 254, 167, 210, 118, 59, 75, 158, 121 };
		byte[] verifierInputKey = cryptoHelper.mca(password, header.ins(), verifierInputBlockKey, header.inr() >> 3, header.inm());
		byte[] verifierInput = Decrypt(header.inx(), header.inp(), verifierInputKey, header.ins(), header.ino());
		byte[] verifierHashBlockKey = new byte[] { 215, 170, 15, 109, 48, 97, 52, 78 };
		byte[] verifierHashKey = cryptoHelper.mca(password, header.ins(), verifierHashBlockKey, header.inr() >> 3, header.inm());
		byte[] verifierHash = Decrypt(header.inq(), header.inp(), verifierHashKey, header.ins(), header.inn());
		SHA1 sha = new SHA1Managed();
		byte[] computedHash = sha.ComputeHash(verifierInput);
		// True only when the SHA-1 of the decrypted verifier input matches the decrypted verifier
		// hash.
		bool verified = cryptoHelper.mca(verifierHash, computedHash);
		byte[] keyValueBlockKey = new byte[] { 20, 110, 11, 231, 171, 172, 208, 214 };
		byte[] keyValueKey = cryptoHelper.mca(password, header.ins(), keyValueBlockKey, header.inr() >> 3, header.inm());
		// The decrypted key, cut to imp()/8 bytes, is stored in secretKey for VerifyIntegrity and
		// OpenDecryptedStream.
		secretKey = Decrypt(header.iny(), header.inp(), keyValueKey, header.ins(), parameters.imp() / 8);
		return verified;
	}

	/// <summary>
	/// Decrypts the HMAC key from FirstBlob and the expected value from SecondBlob. Each uses
	/// secretKey and an IV hashed from imq() and a fixed block key. The method returns whether
	/// HMAC-SHA1 of data equals that expected value.
	/// </summary>
	private bool VerifyIntegrity(byte[] data)
	{
		CryptoParameters parameters = encryptionInfo.vfb().ima();
		BlobPair integrity = encryptionInfo.vfb().imb();
		SHA1 sha = new SHA1Managed();
		byte[] hmacKeyBlockKey = new byte[] { 95, 178, 173, 1, 12, 185, 225, 246 };
		byte[] hmacKeyIv = sha.ComputeHash(cryptoHelper.mcb(parameters.imq(), hmacKeyBlockKey));
		hmacKeyIv = cryptoHelper.mca(hmacKeyIv, parameters.imn(), (byte)0);
		byte[] hmacKey = Decrypt(integrity.FirstBlob, parameters.imn(), secretKey, hmacKeyIv, parameters.imo());
		HMACSHA1 hmac = new HMACSHA1();
		hmac.Key = cryptoHelper.mca(hmacKey, parameters.imo(), (byte)0);
		byte[] computedValue = hmac.ComputeHash(data);
		byte[] hmacValueBlockKey = new byte[] { 160, 103, 127, 2, 178, 44, 132, 51 };
		byte[] hmacValueIv = sha.ComputeHash(cryptoHelper.mcb(parameters.imq(), hmacValueBlockKey));
		hmacValueIv = cryptoHelper.mca(hmacValueIv, parameters.imn(), (byte)0);
		byte[] expectedValue = Decrypt(integrity.SecondBlob, parameters.imn(), secretKey, hmacValueIv, parameters.imo());
		bool valid = cryptoHelper.mca(computedValue, expectedValue);
		return valid;
	}

	/// <summary>
	/// Decrypts in chained blocks. Input whose length is not a multiple of blockSize is widened by
	/// mca, so 20 bytes at block 16 become 32. Each block goes through cipher.jvn and is combined
	/// by mcc with the previous ciphertext block, or with iv for the first. Output longer than
	/// outputLength is cut to it.
	/// </summary>
	private byte[] Decrypt(byte[] input, int blockSize, byte[] key, byte[] iv, int outputLength)
	{
		byte[] data;
		int length = input.Length;
		byte[] cipherBlock = new byte[blockSize];
		byte[] plainBlock = new byte[blockSize];
		byte[] chainBlock = new byte[blockSize];
		AesCipher cipher = new AesCipher(AesCipher.KeySize.Bits128, key);
		if (length % blockSize == 0)
		{
			data = input;
		}
		else
		{
			length = (length / blockSize + 1) * blockSize;
			data = cryptoHelper.mca(input, length, (byte)0);
		}
		byte[] output = new byte[length];

		for (int offset = 0; offset < length; offset += blockSize)
		{
			// Keeps the previous ciphertext block before cipherBlock is overwritten with the
			// current one.
			if (offset != 0)
				Buffer.BlockCopy(cipherBlock, 0, chainBlock, 0, blockSize);
			else
				Buffer.BlockCopy(iv, 0, chainBlock, 0, blockSize);

			Buffer.BlockCopy(data, offset, cipherBlock, 0, blockSize);
			cipher.jvn(cipherBlock, plainBlock);
			plainBlock = cryptoHelper.mcc(plainBlock, chainBlock);
			Buffer.BlockCopy(plainBlock, 0, output, offset, blockSize);
		}

		if (output.Length <= outputLength)
			return output;

		byte[] trimmed = new byte[outputLength];
		Buffer.BlockCopy(output, 0, trimmed, 0, outputLength);
		output = trimmed;
		return output;
	}

	/// <summary>
	/// Requires exactly one directory entry. Its Title names the definition stream, which must list
	/// exactly one transform name, and that transform's storage is read next.
	/// </summary>
	private void ReadDataSpaceDefinition(Storage dataSpaces)
	{
		List<RecordSet> entries = directoryReader.fgw();
		if (entries.Count != 1)
			throw new Exception(ClipboardData.b("", 12));

		RecordSet entry = entries[0];
		string definitionName = entry.Title();
		string transformName = null;

		Storage definitions = dataSpaces.__nef2d127de37b942baad06145(ClipboardData.b("", 12));
		try
		{
			Stream definitionStream = definitions.__n6b86b273ff34fce19d6b804e(definitionName);
			try
			{
				StringTable table = new StringTable(definitionStream);
				List<string> names = table.Entries();
				if (names.Count != 1)
					throw new Exception(ClipboardData.b("", 12));
				transformName = names[0];
			}
			finally
			{
				if (definitionStream != null)
					((IDisposable)definitionStream).Dispose();
			}
		}
		finally
		{
			if (definitions != null)
				definitions.Dispose();
		}

		Storage transforms = dataSpaces.__nef2d127de37b942baad06145(ClipboardData.b("", 12));
		try
		{
			Storage transform = transforms.__nef2d127de37b942baad06145(transformName);
			try
			{
				ReadTransformInfo(transform);
			}
			finally
			{
				if (transform != null)
					transform.Dispose();
			}
		}
		finally
		{
			if (transforms != null)
				transforms.Dispose();
		}
	}

	private void ReadDirectory(Storage dataSpaces)
	{
		if (dataSpaces == null)
			throw new ArgumentNullException(ClipboardData.b("", 15));

		NamedStream mapStream = dataSpaces.__n6b86b273ff34fce19d6b804e(ClipboardData.b("", 15));
		try
		{
			directoryReader = new DirectoryReader((Stream)mapStream);
		}
		finally
		{
			if (mapStream != null)
				((IDisposable)mapStream).Dispose();
		}
	}

	private void ReadTransformInfo(Storage transform)
	{
		Stream infoStream = transform.__n6b86b273ff34fce19d6b804e(ClipboardData.b("", 2));
		try
		{
			// Neither object is kept; only their construction over the shared stream runs,
			// StyleInfo first and StreamHeaderValidator second.
			new StyleInfo(infoStream);
			new StreamHeaderValidator(infoStream);
		}
		finally
		{
			if (infoStream != null)
				((IDisposable)infoStream).Dispose();
		}
	}
}
