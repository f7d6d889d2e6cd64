/*
 * Opens an encrypted package held in a compound storage, checks a password against it and decrypts
 * its payload into memory. Open must come first: it keeps the storage, reads the encryption info,
 * then reads the data-space info and the transform that depends on it. CheckPassword then derives
 * a key from the password and that encryption info, and keeps it only if the header's verifier
 * matches. Decrypt needs both steps, reading a length-prefixed payload and decrypting it with the
 * stored key.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class EncryptedPackageReader {
	/// <summary>
	/// Set by ReadDataSpaceInfo and read by ReadTransform, so that order inside Open is required.
	/// </summary>
	private DataSpaceInfo dataSpaceInfo;
	/// <summary>
	/// Set by Open; CheckPassword reads its header, so calling CheckPassword before Open fails.
	/// </summary>
	protected CryptoApiEncryptor EncryptionInfo;
	/// <summary>
	/// Kept from Open and used again by Decrypt; this class never disposes it.
	/// </summary>
	private CompoundStorage storage;
	/// <summary>
	/// Null until a CheckPassword call succeeds; each call overwrites it, so a wrong password
	/// clears a key from an earlier call.
	/// </summary>
	protected byte[] SecretKey;

	protected CompoundStorage GetStorage() {
		return storage;
	}

	/// <summary>
	/// The first four of the eight header bytes give the plain length; the encrypted body is that
	/// length rounded up to a whole segment. For example, length 37 gives offset 5 and reads 37 +
	/// 16 - 5 = 48 bytes. Only the first 37 decrypted bytes are written, which drops the padding.
	/// The returned stream is rewound and belongs to the caller.
	/// </summary>
	public virtual Stream Decrypt() {
		MemoryStream stream = null;
		BufferStream reader = null;
		int length, tmp, offset;
		byte[] buffer, ms;

		if (SecretKey == null)
			throw new InvalidOperationException(CellsColor.b("", 0));

		stream = new MemoryStream();
		reader = storage.__n6b86b273ff34fce19d6b804e(CellsColor.b("", 0));
		try {
			buffer = new byte[8];
			reader.Read(buffer, 0, 8);
			length = BitConverter.ToInt32(buffer, 0);
			if (length < 0 || length > reader.Length - reader.Position)
				throw new InvalidDataException();
			offset = length % segmentLength;

			if (offset > 0) tmp = length + segmentLength - offset;
			else tmp = length;

			buffer = new byte[tmp];
			reader.Read(buffer, 0, tmp);

			ms = DecryptBlock(buffer, SecretKey);
			if (ms == null || ms.Length < length)
				throw new InvalidDataException();
			stream.Write(ms, 0, length);
			stream.Position = 0;
		} finally {
			if (reader != null)
				reader.Dispose();
		}
		return stream;
	}

	/// <summary>
	/// Each stream and sub-storage opened here is disposed in a finally block, but the passed
	/// storage is kept.
	/// </summary>
	public void Open(CompoundStorage storage) {
		Stream reader_stream;
		CompoundStorage dataSpaces;

		if (storage == null)
			throw new ArgumentNullException(CellsColor.b("", 11));

		this.storage = storage;
		reader_stream = storage.__n6b86b273ff34fce19d6b804e(CellsColor.b("", 11));
		try {
			reader_stream.Position = 0;
			EncryptionInfo = new CryptoApiEncryptor(reader_stream);
		} finally {
			if (reader_stream != null)
				reader_stream.Dispose();
		}

		dataSpaces = storage.__nef2d127de37b942baad06145(CellsColor.b("", 11));
		try {
			ReadDataSpaceInfo(dataSpaces);
			ReadTransform(dataSpaces);
		} finally {
			if (dataSpaces != null)
				dataSpaces.Dispose();
		}
	}

	/// <summary>
	/// Returns false at once when the first check fails, without running the second.
	/// </summary>
	public static bool IsEncryptedStorage(CompoundStorage storage) {
		if (storage.__n4e07408562bedb8b60ce05c1(CellsColor.b("", 0)))
			return storage.__n7902699be42c8a8e46fbbb45(CellsColor.b("", 0));
		else
			return false;
	}

	public virtual bool CheckPassword(string password) {
		CryptoHeaderBuilder header = EncryptionInfo.agyd();

		SecretKey = DeriveKey(password, header);

		return (SecretKey != null);
	}

	/// <summary>
	/// Returns null when the password is wrong. The 16 matches the 128-bit key size that
	/// DecryptBlock sets.
	/// </summary>
	private byte[] DeriveKey(string password, CryptoHeaderBuilder header) {
		byte[] challengeEncrypted;
		byte[] key;
		HashAlgorithm hash;
		byte[] tmpCalcValue;
		byte[] encVer;

		byte[] salt = header.aqrv();

		key = CryptoHelper.yta(password, salt, 16);

		challengeEncrypted = DecryptBlock(header.aqrw(), key);
		encVer = DecryptBlock(header.aqrx(), key);

		hash = new SHA1CryptoServiceProvider();
		tmpCalcValue = hash.ComputeHash(challengeEncrypted);

		// Only the SHA-1 length (20 bytes) is compared, so any bytes in encVer after that are
		// ignored.
		if (!BiffRecordRaw.CompareArrays(tmpCalcValue, 0, encVer, 0, tmpCalcValue.Length))
			key = null;

		return key;
	}

	/// <summary>
	/// Static and stateless: it builds a 128-bit AES cipher from key and passes that cipher's abjr
	/// as the block transform.
	/// </summary>
	private static byte[] DecryptBlock(byte[] encValue, byte[] key) {
		AesCipher encKey = new AesCipher(AesCipher.KeySize.Bits128, key);
		return CryptoHelper.yta(encValue, new CryptoHelper.BlockTransform(encKey.abjr), key.Length);
	}

	private void ReadTransform(CompoundStorage dataSpaces) {
		List<TransformInfo> transforms;
		TransformInfo transform;
		string transformName;
		string storageName;
		CompoundStorage definitions;
		CompoundStorage transformStorage;

		// Exactly one transform and exactly one storage name are accepted; any other count throws
		// InvalidDataException.
		transforms = dataSpaceInfo.aekg();
		if (transforms.Count != 1)
			throw new InvalidDataException();

		transform = transforms[0];
		transformName = transform.aswr();
		storageName = null;

		definitions = dataSpaces.__nef2d127de37b942baad06145(CellsColor.b("", 15));
		try {
			Stream entryStream = definitions.__n6b86b273ff34fce19d6b804e(transformName);
			try {
				StorageEntry entry = new StorageEntry(entryStream);
				List<string> names = entry.alzi();
				if (names.Count != 1)
					throw new InvalidDataException();
				storageName = names[0];
			} finally {
				if (entryStream != null)
					entryStream.Dispose();
			}
		} finally {
			if (definitions != null)
				definitions.Dispose();
		}

		// The same sub-storage is opened a second time, here to reach the child storage named by
		// the entry read above.
		transformStorage = dataSpaces.__nef2d127de37b942baad06145(CellsColor.b("", 15));
		try {
			CompoundStorage primary = transformStorage.__nef2d127de37b942baad06145(storageName);
			try {
				ReadPrimaryTransform(primary);
			} finally {
				if (primary != null)
					primary.Dispose();
			}
		} finally {
			if (transformStorage != null)
				transformStorage.Dispose();
		}
	}

	private void ReadDataSpaceInfo(CompoundStorage dataSpaces) {
		BufferStream reader;

		if (dataSpaces == null)
			throw new ArgumentNullException(CellsColor.b("", 14));

		reader = dataSpaces.__n6b86b273ff34fce19d6b804e(CellsColor.b("", 14));
		try {
			dataSpaceInfo = new DataSpaceInfo(reader);
		} finally {
			if (reader != null)
				reader.Dispose();
		}
	}

	/// <summary>
	/// Disposes only its stream; the caller disposes primary. Both objects are built from the one
	/// stream, in this order.
	/// </summary>
	private void ReadPrimaryTransform(CompoundStorage primary) {
		Stream reader = primary.__n6b86b273ff34fce19d6b804e(CellsColor.b("", 15));
		try {
			new StyleRecord2(reader);
			new StreamEntryWriter(reader);
		} finally {
			if (reader != null)
				reader.Dispose();
		}
	}

	/// <summary>
	/// Block size used by Decrypt to round the payload length up.
	/// </summary>
	private int segmentLength = 16;
}
