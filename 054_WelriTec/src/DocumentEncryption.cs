/*
 * Checks a document password and transforms the streams of a compound document file, in either
 * direction, depending on the protection scheme. DecryptDocument chooses a path. When fib.gqz is
 * set, a zo-based path runs. Otherwise the version number at the start of the table stream
 * decides: either a path that rekeys every 512 bytes, or a CryptoApi path that swaps in new
 * MemoryStream copies in the reader's stream map. The block-rekeying path relies on the baseKey
 * field, which CreateCipher sets from the password and salt, so a verifier must be read or written
 * before ApplyRc4 or Encrypt runs.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using WelriTec;
using WelriTec.Documents.Converters.Encryption;

	internal class DocumentEncryption
	{
		private const string WordDocumentStream = "WordDocument";

		private const string DataStream = "Data";

		private const string TableStream = "1Table";

		private const string SummaryInformationStream = "\u0005SummaryInformation";

		private const string DocumentSummaryInformationStream = "\u0005DocumentSummaryInformation";

		/// <summary>
		/// Digest of the password digest combined with the salt. CreateCipher sets it and
		/// SetBlockKey reads it for every block key, so it is null until a verifier has been
		/// checked or written.
		/// </summary>
		private byte[] baseKey;

		/// <summary>
		/// Source of the fresh salt and verifier bytes used by WriteVerifier.
		/// </summary>
		private readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

		/// <summary>
		/// Accepts only the RC4 version. On a matching password, the table, WordDocument and Data
		/// streams are transformed in place. The CryptoApi versions raise NotSupportedException,
		/// and unknown values raise InvalidOperationException.
		/// </summary>
		internal void ValidatePassword(CompoundFileReader reader, string tableStreamName, string password)
		{
			Stream input = reader.ᜃ().ᜂ(tableStreamName);
			BinaryReader binaryReader = new BinaryReader(input);
			switch ((VersionInfo)binaryReader.ReadInt32())
			{
			case VersionInfo.RC4:
			{
				// The reader is already past the 4-byte version, so VerifyRc4Password starts at
				// offset 4 with the salt.
				if (!VerifyRc4Password(binaryReader, password))
				{
					throw new Exception(BookmarkStart.b("Ɔ", 16) + BookmarkStart.b("Ɔ", 16));
				}
				ApplyRc4(reader, tableStreamName);
				return;
			}
			case VersionInfo.CryptoApi:
			case VersionInfo.CryptoApi2007:
			case VersionInfo.CryptoApi2010:
				throw new NotSupportedException(BookmarkStart.b("ơ", 16));
			}
			throw new InvalidOperationException(BookmarkStart.b("ơ", 16));
		}

		internal void DecryptDocument(CompoundFileReader reader, sprᷪ fib, string password)
		{
			string tableStreamName = fib.ᜁ();
			Stream tableStream = null;
			Stream summaryStream = null;
			Stream documentSummaryStream = null;
			if (reader.ᜃ().ContainsKey(tableStreamName))
			{
				tableStream = reader.ᜃ().ᜂ(fib.ᜁ());
			}
			if (reader.ᜃ().ContainsKey("\u0005SummaryInformation"))
			{
				summaryStream = reader.ᜃ().ᜂ("\u0005SummaryInformation");
			}
			if (reader.ᜃ().ContainsKey("\u0005DocumentSummaryInformation"))
			{
				documentSummaryStream = reader.ᜃ().ᜂ("\u0005DocumentSummaryInformation");
			}
			// On this path the zo check on the password and fib.grb must pass, and the version
			// switch below is never reached.
			if (fib.gqz)
			{
				zo obfuscator = new zo();
				if (!obfuscator.ᜀ(password, (uint)fib.grb))
				{
					ThrowPasswordError(password);
				}
				ApplyXorObfuscation(tableStream, false, password);
				// Only the summary information stream passes true, which gives a header size of 68
				// instead of 0.
				ApplyXorObfuscation(summaryStream, true, password);
				ApplyXorObfuscation(documentSummaryStream, false, password);
				return;
			}
			BinaryReader binaryReader = new BinaryReader(tableStream);
			switch ((VersionInfo)binaryReader.ReadInt32())
			{
			case VersionInfo.RC4:
			{
				if (!VerifyRc4Password(binaryReader, password))
				{
					ThrowPasswordError(password);
				}
				ApplyRc4(reader, tableStreamName);
				return;
			}
			case VersionInfo.CryptoApi:
			case VersionInfo.CryptoApi2007:
			case VersionInfo.CryptoApi2010:
			{
				// Rewinds because the fib.grb bytes handed to zu include the version number
				// already consumed.
				tableStream.Position = 0L;
				byte[] array = new byte[fib.grb];
				tableStream.Read(array, 0, fib.grb);
				zu header = null;
				using (MemoryStream headerStream = new MemoryStream(array))
				{
					header = new zu(headerStream);
				}
				if (!VerifyCryptoApiPassword(password, header))
				{
					ThrowPasswordError(password);
				}
				// Replacing the map entries means later lookups by these names get the returned
				// MemoryStream instead of the original stream.
				reader.ᜃ()[tableStreamName] = DecryptCryptoApiStream(tableStream, password, header);
				reader.ᜃ()["\u0005SummaryInformation"] = DecryptCryptoApiStream(summaryStream, password, header);
				if (documentSummaryStream != null)
				{
					reader.ᜃ()["\u0005DocumentSummaryInformation"] = DecryptCryptoApiStream(documentSummaryStream, password, header);
				}
				return;
			}
			}
			throw new InvalidOperationException(BookmarkStart.b("ơ", 0));
		}

		/// <summary>
		/// Always throws PasswordErrorException, so any call ends the caller's path.
		/// </summary>
		private void ThrowPasswordError(string password)
		{
			throw new PasswordErrorException(BookmarkStart.b("Ɔ", 5) + BookmarkStart.b("Ɔ", 5));
		}

		private bool VerifyCryptoApiPassword(string password, zu header)
		{
			bool result;
			// The zp is built from the two parts of the parsed header and disposed before the
			// result is returned.
			using (zp provider = new zp(header.ᜀ(), header.ᜁ()))
			{
				result = provider.ᜀ(password);
			}
			return result;
		}

		/// <summary>
		/// For a non-null stream, takes a key array from zo for the password and passes it to zo
		/// together with the stream and a header size of 68 or 0.
		/// </summary>
		private void ApplyXorObfuscation(Stream stream, bool isMainStream, string password)
		{
			if (stream == null)
			{
				return;
			}
			zo obfuscator = new zo();
			byte[] key = obfuscator.ᜁ(password);
			int headerSize = 0;
			if (isMainStream)
			{
				headerSize = 68;
			}
			obfuscator.ᜀ(key, stream, headerSize);
		}

		/// <summary>
		/// Reads from offset 0 in 16-byte pieces, passes each piece through zp with the current key
		/// handle, and appends the result to a new MemoryStream that is returned at position 0.
		/// Example: a 1300-byte input gives 82 pieces and 1312 output bytes, using block numbers 0,
		/// 1 and 2.
		/// </summary>
		private MemoryStream DecryptCryptoApiStream(Stream input, string password, zu header)
		{
			byte[] array = new byte[16];
			MemoryStream memoryStream = new MemoryStream();
			long length = input.Length;
			int position = 0;
			input.Position = position;
			uint block = 0u;
			using (zp provider = new zp(header.ᜀ(), header.ᜁ()))
			{
				spr᫋ keyInfo = header.ᜁ();
				zt algorithm = header.ᜀ();
				IntPtr hKey = provider.ᜀ(password, keyInfo.ᜁ(), block, algorithm.ᜉ());
				while (position < length)
				{
					int read = input.Read(array, 0, 16);
					// A short final read is padded with the value 1 up to 16 bytes, so the output
					// length is the input length rounded up to a multiple of 16.
					while (read < 16)
					{
						array[read] = 1;
						read++;
					}
					array = provider.ᜀ(hKey, array);
					memoryStream.Write(array, 0, 16);
					position += 16;
					// position grows by 16 per piece, so this is true after every 32nd piece; the
					// old handle is destroyed before the next block's handle is made.
					if (position % 512 == 0)
					{
						block++;
						zq.CryptDestroyKey(hKey);
						hKey = provider.ᜀ(password, keyInfo.ᜁ(), block, algorithm.ᜉ());
					}
				}
				zq.CryptDestroyKey(hKey);
			}
			memoryStream.Position = 0L;
			return memoryStream;
		}

		internal void WriteEncryptionHeader(BinaryWriter writer, string password)
		{
			// Writes the fixed value 65537 followed by 48 verifier bytes. Because this also sets
			// baseKey, it must run before Encrypt.
			writer.Write(65537);
			WriteVerifier(writer, password);
		}

		internal void Encrypt(CompoundFileReader reader, string tableStreamName)
		{
			// Uses the baseKey left by the latest WriteEncryptionHeader or password check.
			ApplyRc4(reader, tableStreamName);
		}

		/// <summary>
		/// Leaves the first 52 bytes of the table stream and the first 68 bytes of WordDocument
		/// unchanged, and transforms Data in full. ApplyRc4ToStream rekeys the shared cipher, so
		/// block numbering restarts at 0 for each stream.
		/// </summary>
		private void ApplyRc4(CompoundFileReader reader, string tableStreamName)
		{
			sprℬ cipher = new sprℬ();
			ProcessStream(cipher, reader, tableStreamName, 52);
			ProcessStream(cipher, reader, "WordDocument", 68);
			ProcessStream(cipher, reader, "Data", 0);
		}

		private void ProcessStream(sprℬ cipher, CompoundFileReader reader, string streamName, int headerSize)
		{
			// The cast requires each map entry to be a MemoryStream or null; any other stream type
			// throws InvalidCastException.
			Stream stream = (MemoryStream)reader.ᜃ()[streamName];
			if (stream == null)
			{
				return;
			}
			byte[] header = new byte[headerSize];
			stream.Position = 0L;
			// The leading headerSize bytes are saved before the whole stream is transformed and
			// written back afterwards, so they end up as they were.
			stream.Read(header, 0, headerSize);
			ApplyRc4ToStream(cipher, stream);
			stream.Position = 0L;
			stream.Write(header, 0, headerSize);
		}

		/// <summary>
		/// Works in place: each piece is read, passed to the cipher with its length, and written
		/// back over itself by stepping Position back by the number of bytes read.
		/// </summary>
		private void ApplyRc4ToStream(sprℬ cipher, Stream stream)
		{
			if (stream != null)
			{
				stream.Position = 0L;
				uint block = 0u;
				SetBlockKey(cipher, block);
				byte[] buffer = new byte[16];
				int position = 0;
				while (position < stream.Length)
				{
					int read = stream.Read(buffer, 0, buffer.Length);
					cipher.ᜀ(buffer, read);
					stream.Position -= read;
					stream.Write(buffer, 0, read);
					position += read;
					// Reads are 16 bytes until the end, so this fires at each multiple of 512; for
					// example, bytes 512 to 1023 use block 1.
					if (position % 512 == 0)
					{
						block++;
						SetBlockKey(cipher, block);
					}
				}
				stream.Position = 0L;
			}
		}

		/// <summary>
		/// Hashes 9 bytes: the first 5 bytes of baseKey, then the block number in the machine's
		/// byte order. For block 1 on a little-endian machine, these are baseKey[0..4] followed by
		/// 01 00 00 00. The resulting digest is handed to the cipher.
		/// </summary>
		private void SetBlockKey(sprℬ cipher, uint block)
		{
			byte[] array = new byte[16];
			Array.Copy(baseKey, 0, array, 0, 5);
			Array.Copy(BitConverter.GetBytes(block), 0, array, 5, 4);
			cipher.ᜁ(ComputeHash(array, 9));
		}

		/// <summary>
		/// Treats a null password as empty. The UTF-16LE password bytes are hashed, then 16 repeats
		/// of the first 5 digest bytes plus the 16-byte salt fill 336 bytes (16 × 21), and that
		/// buffer is hashed into baseKey. The returned cipher is already set for block 0.
		/// </summary>
		private sprℬ CreateCipher(string password, byte[] salt)
		{
			Encoding unicode = Encoding.Unicode;
			string s = password ?? "";
			byte[] bytes = unicode.GetBytes(s);
			baseKey = ComputeHash(bytes);
			byte[] array = new byte[336];
			int i = 0;
			while (i < 16)
			{
				Array.Copy(baseKey, 0, array, i * 21, 5);
				Array.Copy(salt, 0, array, i * 21 + 5, 16);
				i++;
			}
			baseKey = ComputeHash(array);
			sprℬ cipher = new sprℬ();
			SetBlockKey(cipher, 0u);
			return cipher;
		}

		private bool VerifyRc4Password(BinaryReader reader, string password)
		{
			// Reads three 16-byte fields in the order WriteVerifier writes them.
			byte[] salt = reader.ReadBytes(16);
			byte[] verifier = reader.ReadBytes(16);
			byte[] verifierHash = reader.ReadBytes(16);
			sprℬ cipher = CreateCipher(password, salt);
			cipher.ᜀ(verifier, 16);
			cipher.ᜀ(verifierHash, 16);
			// The password matches when the hash of the processed verifier agrees with the
			// processed verifier hash, as judged by ArraySearch.ᜀ over 16 bytes.
			return ArraySearch.ᜀ(ComputeHash(verifier), verifierHash, 16);
		}

		private void WriteVerifier(BinaryWriter writer, string password)
		{
			// The salt and verifier are fresh for each call, so the written header differs every
			// time, even for the same password.
			byte[] salt = GenerateRandomBytes(16);
			byte[] verifier = GenerateRandomBytes(16);
			sprℬ cipher = CreateCipher(password, salt);
			byte[] encryptedVerifier = new byte[16];
			byte[] encryptedVerifierHash = new byte[16];
			cipher.ᜀ(verifier, encryptedVerifier);
			cipher.ᜀ(ComputeHash(verifier), encryptedVerifierHash);
			writer.Write(salt);
			writer.Write(encryptedVerifier);
			writer.Write(encryptedVerifierHash);
		}

		private byte[] GenerateRandomBytes(int count)
		{
			byte[] array = new byte[count];
			random.GetBytes(array);
			return array;
		}

		private static byte[] ComputeHash(byte[] data)
		{
			jp hash = new jp();
			hash.ᜁ(data, data.Length);
			hash.ᜂ();
			return hash.ᜀ();
		}

		/// <summary>
		/// Feeds only the first length bytes; SetBlockKey uses this to hash 9 bytes of a 16-byte
		/// buffer.
		/// </summary>
		private static byte[] ComputeHash(byte[] data, int length)
		{
			jp hash = new jp();
			hash.ᜁ(data, length);
			hash.ᜂ();
			return hash.ᜀ();
		}
	}
