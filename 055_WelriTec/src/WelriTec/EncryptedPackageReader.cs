/*
 * Reads a password-protected package held in a storage tree. Load parses the header and the single
 * data-space entry, Authenticate derives keys from a password and stores the secret key, and
 * OpenPageStream decrypts the payload into a MemoryStream. Calls must follow that order:
 * OpenPageStream throws while secretKey is null, and it and VerifyIntegrity read the header and
 * key set by the earlier calls. All decryption goes through DecryptBlocks, and integrity is
 * checked with an HMAC-SHA1 whose key and expected value are themselves decrypted with the secret
 * key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using WelriTec.Collections;

namespace WelriTec
{
	[CLSCompliant(false)]
	internal class EncryptedPackageReader
	{
		/// <summary>
		/// The payload is decrypted in pages of this size, each with its own IV derived from the
		/// page index.
		/// </summary>
		private const int PageSize = 4096;

		private sprὗ archive;

		private HeaderWriter header;

		private sprᶓ rootStorage;

		/// <summary>
		/// Null until Authenticate runs; OpenPageStream refuses to run without it.
		/// </summary>
		private byte[] secretKey;

		private CipherUtil cipherUtil = new CipherUtil();

		public EncryptedPackageReader()
		{
		}

		internal Stream OpenPageStream()
		{
			int messageId = 6;
			if (secretKey == null)
			{
				throw new InvalidOperationException(ColumnCollection.b("", messageId));
			}
			MemoryStream result = new MemoryStream();
			ColumnInfo info = header.ᜁ().ᜁ();
			SHA1 sha = new SHA1Managed();
			sprὣ input = rootStorage.ᜁ(ColumnCollection.b("", messageId));
			try
			{
				// The first 8 bytes hold the plaintext size; only the low 4 are read as an Int32,
				// and the size must fit in what remains of the stream.
				byte[] sizeBytes = new byte[8];
				input.Read(sizeBytes, 0, 8);
				int size = BitConverter.ToInt32(sizeBytes, 0);
				if (size < 0 || size > ((Stream)input).Length - 8)
				{
					throw new Exception(ColumnCollection.b("", messageId));
				}
				// Rounds size up to a whole number of cipher blocks, e.g. size 4990 with Span 16
				// gives remainder 14 and length 4992.
				int remainder = size % info.Span();
				int length = (remainder > 0) ? (size + info.Span() - remainder) : size;
				byte[] encrypted = new byte[length];
				input.Read(encrypted, 0, length);
				// The integrity check covers the size prefix together with the still-encrypted
				// bytes, combined by cipherUtil.ᜁ, before anything is decrypted.
				byte[] data = cipherUtil.ᜁ(sizeBytes, encrypted);
				if (!VerifyIntegrity(data))
				{
					throw new Exception(ColumnCollection.b("", messageId));
				}
				byte[] decrypted = new byte[size];
				// Ceiling division, e.g. length 4992 gives 2 pages.
				int pageCount = (length % PageSize == 0) ? (length / PageSize) : (length / PageSize + 1);
				for (int page = 0; page < pageCount; page++)
				{
					int count = Math.Min(PageSize, length - page * PageSize);
					byte[] block = new byte[count];
					Buffer.BlockCopy(encrypted, page * PageSize, block, 0, count);
					// Each page's IV is the SHA-1 of Payload combined with the page index bytes;
					// DecryptBlocks copies only the first blockSize bytes of it.
					byte[] iv = sha.ComputeHash(cipherUtil.ᜁ(info.Payload(), BitConverter.GetBytes(page)));
					byte[] plain = DecryptBlocks(block, info.Span(), secretKey, iv, count);
					// Only the last page carries padding; with size 4990 and length 4992 its count
					// drops from 896 to 894, so the copy ends exactly at offset 4990.
					if (page == pageCount - 1)
					{
						count -= length - size;
					}
					Buffer.BlockCopy(plain, 0, decrypted, page * PageSize, count);
				}
				result.Write(decrypted, 0, size);
				result.Position = 0L;
			}
			finally
			{
				if (input != null)
				{
					((IDisposable)input).Dispose();
				}
			}
			return result;
		}

		internal void Load(sprᶓ storage)
		{
			int messageId = 10;
			if (storage == null)
			{
				throw new ArgumentNullException(ColumnCollection.b("", messageId));
			}
			// Kept for OpenPageStream, which opens the payload stream from this storage.
			rootStorage = storage;
			Stream stream = storage.ᜁ(ColumnCollection.b("", messageId));
			try
			{
				header = new HeaderWriter(stream);
			}
			finally
			{
				if (stream != null)
				{
					((IDisposable)stream).Dispose();
				}
			}
			sprᶓ dataSpaces = storage.ᜅ(ColumnCollection.b("", messageId));
			try
			{
				// ReadArchive must come first because ReadDataSpaceEntry reads the archive field
				// it sets.
				ReadArchive(dataSpaces);
				ReadDataSpaceEntry(dataSpaces);
			}
			finally
			{
				if (dataSpaces != null)
				{
					dataSpaces.Dispose();
				}
			}
		}

		internal bool Authenticate(string password)
		{
			ColumnInfo info = header.ᜁ().ᜁ();
			ColumnSet keyInfo = header.ᜁ().ᜂ().ᜀ();
			// Each of the three fixed 8-byte blocks yields a separate password-derived key; ᜆ() >>
			// 3 turns a bit count into a byte count, and keyInfo.ᜄ() is used both in derivation
			// and as the IV.
			byte[] verifierInputBlock = new byte[8] { 254, 167, 210, 118, 59, 75, 158, 121 };
			byte[] verifierInputKey = cipherUtil.ᜀ(password, keyInfo.ᜄ(), verifierInputBlock, keyInfo.ᜆ() >> 3, keyInfo.ᜋ());
			byte[] verifierInput = DecryptBlocks(keyInfo.ᜅ(), keyInfo.ᜂ(), verifierInputKey, keyInfo.ᜄ(), keyInfo.ᜉ());
			byte[] verifierHashBlock = new byte[8] { 215, 170, 15, 109, 48, 97, 52, 78 };
			byte[] verifierHashKey = cipherUtil.ᜀ(password, keyInfo.ᜄ(), verifierHashBlock, keyInfo.ᜆ() >> 3, keyInfo.ᜋ());
			byte[] verifierHash = DecryptBlocks(keyInfo.ᜀ(), keyInfo.ᜂ(), verifierHashKey, keyInfo.ᜄ(), keyInfo.ᜁ());
			SHA1 sha = new SHA1Managed();
			// The password matches when the SHA-1 of the decrypted verifier input equals the
			// decrypted verifier hash, as compared by cipherUtil.ᜀ.
			byte[] computedHash = sha.ComputeHash(verifierInput);
			bool matches = cipherUtil.ᜀ(verifierHash, computedHash);
			byte[] keyValueBlock = new byte[8] { 20, 110, 11, 231, 171, 172, 208, 214 };
			byte[] keyValueKey = cipherUtil.ᜀ(password, keyInfo.ᜄ(), keyValueBlock, keyInfo.ᜆ() >> 3, keyInfo.ᜋ());
			// The secret key is decrypted and stored whatever the comparison gave, trimmed to
			// Width() bits expressed in bytes.
			secretKey = DecryptBlocks(keyInfo.ᜃ(), keyInfo.ᜂ(), keyValueKey, keyInfo.ᜄ(), info.Width() / 8);
			return matches;
		}

		private bool VerifyIntegrity(byte[] data)
		{
			ColumnInfo info = header.ᜁ().ᜁ();
			SignatureParams integrity = header.ᜁ().ᜀ();
			SHA1 sha = new SHA1Managed();
			byte[] hmacKeyBlock = new byte[8] { 43, 219, 172, 28, 97, 183, 161, 171 };
			// The HMAC key and the expected HMAC value are each decrypted with secretKey, under
			// IVs built by hashing Payload with a fixed block and sizing the hash to Span through
			// cipherUtil.ᜀ.
			byte[] hmacKeyIv = sha.ComputeHash(cipherUtil.ᜁ(info.Payload(), hmacKeyBlock));
			hmacKeyIv = cipherUtil.ᜀ(hmacKeyIv, info.Span(), (byte)0);
			byte[] hmacKey = DecryptBlocks(integrity.ᜁ(), info.Span(), secretKey, hmacKeyIv, info.Height());
			HMACSHA1 hmac = new HMACSHA1();
			hmac.Key = cipherUtil.ᜀ(hmacKey, info.Height(), (byte)0);
			// The HMAC recomputed over the data must match the decrypted expected value.
			byte[] actual = hmac.ComputeHash(data);
			byte[] hmacValueBlock = new byte[8] { 160, 103, 127, 2, 178, 44, 132, 51 };
			byte[] hmacValueIv = sha.ComputeHash(cipherUtil.ᜁ(info.Payload(), hmacValueBlock));
			hmacValueIv = cipherUtil.ᜀ(hmacValueIv, info.Span(), (byte)0);
			byte[] expected = DecryptBlocks(integrity.ᜀ(), info.Span(), secretKey, hmacValueIv, info.Height());
			bool valid = cipherUtil.ᜀ(actual, expected);
			return valid;
		}

		/// <summary>
		/// Chained block decryption: each block is decrypted, then combined through cipherUtil.ᜂ
		/// with the previous ciphertext block, or with iv for the first block.
		/// </summary>
		private byte[] DecryptBlocks(byte[] data, int blockSize, byte[] key, byte[] iv, int outputLength)
		{
			int length = data.Length;
			byte[] block = new byte[blockSize];
			byte[] plain = new byte[blockSize];
			byte[] previous = new byte[blockSize];
			BlockCipher cipher = new BlockCipher(BlockCipher.KeySize.Bits128, key);
			byte[] padded;
			// Input that is not a multiple of blockSize is padded with zeros to the next multiple,
			// e.g. 40 bytes with block 16 becomes 48.
			if (length % blockSize == 0)
			{
				padded = data;
			}
			else
			{
				length = (length / blockSize + 1) * blockSize;
				padded = cipherUtil.ᜀ(data, length, (byte)0);
			}
			byte[] output = new byte[length];
			for (int offset = 0; offset < length; offset += blockSize)
			{
				if (offset != 0)
				{
					// block still holds the previous ciphertext here, because it is overwritten
					// only on the next copy.
					Buffer.BlockCopy(block, 0, previous, 0, blockSize);
				}
				else
				{
					Buffer.BlockCopy(iv, 0, previous, 0, blockSize);
				}
				Buffer.BlockCopy(padded, offset, block, 0, blockSize);
				cipher.ᜀ(block, plain);
				plain = cipherUtil.ᜂ(plain, previous);
				Buffer.BlockCopy(plain, 0, output, offset, blockSize);
			}
			// Output longer than outputLength is cut, e.g. 48 bytes to 32; a shorter output is
			// returned whole and never extended.
			if (output.Length <= outputLength)
			{
				return output;
			}
			byte[] trimmed = new byte[outputLength];
			Buffer.BlockCopy(output, 0, trimmed, 0, outputLength);
			return trimmed;
		}

		private void ReadDataSpaceEntry(sprᶓ storage)
		{
			int messageId = 18;
			List<ArchiveEntry> entries = archive.ᜀ();
			// Exactly one archive entry is accepted; its name from ᜁ() selects the stream that
			// lists transforms.
			if (entries.Count != 1)
			{
				throw new Exception(ColumnCollection.b("", messageId));
			}
			ArchiveEntry entry = entries[0];
			string mapName = entry.ᜁ();
			string transformName = null;
			sprᶓ definitions = storage.ᜅ(ColumnCollection.b("", messageId));
			try
			{
				Stream stream = definitions.ᜁ(mapName);
				try
				{
					sprἬ reader = new sprἬ(stream);
					List<string> names = reader.Strings();
					// That stream must name exactly one transform, whose storage is then opened
					// and checked.
					if (names.Count != 1)
					{
						throw new Exception(ColumnCollection.b("", messageId));
					}
					transformName = names[0];
				}
				finally
				{
					if (stream != null)
					{
						((IDisposable)stream).Dispose();
					}
				}
			}
			finally
			{
				if (definitions != null)
				{
					definitions.Dispose();
				}
			}
			sprᶓ transforms = storage.ᜅ(ColumnCollection.b("", messageId));
			try
			{
				sprᶓ transform = transforms.ᜅ(transformName);
				try
				{
					ValidateStructure(transform);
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
				if (transforms != null)
				{
					transforms.Dispose();
				}
			}
		}

		private void ReadArchive(sprᶓ storage)
		{
			int messageId = 18;
			if (storage == null)
			{
				throw new ArgumentNullException(ColumnCollection.b("", messageId));
			}
			sprὣ stream = storage.ᜁ(ColumnCollection.b("", messageId));
			try
			{
				archive = new sprὗ((Stream)stream);
			}
			finally
			{
				if (stream != null)
				{
					((IDisposable)stream).Dispose();
				}
			}
		}

		private void ValidateStructure(sprᶓ storage)
		{
			int messageId = 3;
			Stream stream = storage.ᜁ(ColumnCollection.b("", messageId));
			try
			{
				// Both objects are discarded, so only what their constructors do with the shared
				// stream matters; they are built in this order on the same stream.
				new StructureChecker(stream);
				new FormatValidator(stream);
			}
			finally
			{
				if (stream != null)
				{
					((IDisposable)stream).Dispose();
				}
			}
		}
	}
}
