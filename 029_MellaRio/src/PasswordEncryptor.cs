/*
 * Encrypts a whole data stream under a password and writes the result, together with the values
 * needed to check the password and the data, into a storage. The entry method builds key material
 * through CreateEncryptionInfo, which also sets packageKey. It then writes the storage entries,
 * the length-prefixed output of EncryptData, and an HMAC over it from ComputeDataIntegrity, and
 * finally saves the encryption info. CreateEncryptionInfo must therefore run before anything that
 * reads packageKey.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class PasswordEncryptor : PackageEncryptor
{
	internal const int SegmentSize = 4096;

	internal const int AgileVersion = 262148;

	internal const int KeySize = 64;

	/// <summary>
	/// Null until EncryptKey runs; EncryptData and ComputeDataIntegrity then use it as the content
	/// key.
	/// </summary>
	private byte[] packageKey;

	public override void __n5feceb66ffc86f38d952786c(Stream data, string password, IStringList storage)
	{
		if (data == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (password == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));
		}
		if (password.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));
		}
		// Must come first, because it fills packageKey and the header salt that the steps below
		// read.
		EncryptionInfo2 encryptionInfo = CreateEncryptionInfo(storage, password);
		WriteStorageEntries(storage);
		using (StorageStream packageStream = storage.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 13)))
		{
			// The 8-byte prefix keeps the unpadded length in the machine's byte order, so the
			// original size survives the zero padding that EncryptData adds.
			long length = data.Length;
			byte[] lengthBytes = BitConverter.GetBytes(length);
			packageStream.Write(lengthBytes, 0, 8);
			Stream encrypted = EncryptData(data, packageKey, encryptionInfo.EncryptionHeader.wxc());
			byte[] buffer = new byte[encrypted.Length];
			encrypted.Read(buffer, 0, buffer.Length);
			packageStream.Write(buffer, 0, buffer.Length);
			encrypted.Close();
			// Rewinding makes the HMAC cover the whole stream, length prefix included.
			packageStream.Position = 0L;
			ComputeDataIntegrity(packageStream, packageKey, encryptionInfo.EncryptionHeader.wxc(), encryptionInfo.KeyInfo.HashSize, encryptionInfo);
		}
		// Saved last, after ComputeDataIntegrity has put its results into
		// encryptionInfo.ProtectionInfo.
		using (StorageStream infoStream = storage.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 13)))
		{
			encryptionInfo.Save(infoStream);
		}
	}

	/// <summary>
	/// Zero-pads the input to a multiple of 16 and encrypts it in 4096-byte segments, each with its
	/// own IV from ComputeSaltedHash(keySalt, segmentIndex). For example, 5000 bytes pad to 5008:
	/// segment 0 takes 4096 bytes and the remaining 912 form segment 1. Input under 4096 bytes
	/// after padding (100 becomes 112) is encrypted in one call with index 0.
	/// </summary>
	internal Stream EncryptData(Stream data, byte[] key, byte[] keySalt)
	{
		if (data == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		byte[] source = new byte[data.Length];
		data.Read(source, 0, source.Length);
		int length = source.Length;
		int remainder = length % 16;
		int paddedLength = length;
		if (remainder > 0)
		{
			paddedLength = length + (16 - remainder);
			source = CryptoUtil.PadBuffer(source, paddedLength, 0);
		}
		int segmentCount = source.Length / 4096;
		uint segmentIndex = 0u;
		byte[] result;
		if (segmentCount == 0)
		{
			byte[] iv = CryptoUtil.ComputeSaltedHash(keySalt, segmentIndex, null);
			result = CryptoUtil.EncryptBlocks(source, key, iv, 16);
			return new MemoryStream(result);
		}
		result = new byte[source.Length];
		byte[] segment = new byte[4096];
		int offset = 0;
		while (segmentIndex < segmentCount)
		{
			Buffer.BlockCopy(source, offset, segment, 0, segment.Length);
			byte[] segmentIv = CryptoUtil.ComputeSaltedHash(keySalt, segmentIndex, null);
			byte[] encryptedSegment = CryptoUtil.EncryptBlocks(segment, key, segmentIv, 16);
			Buffer.BlockCopy(encryptedSegment, 0, result, offset, encryptedSegment.Length);
			offset += 4096;
			segmentIndex++;
		}
		// The padded length is a multiple of 16, so this tail is too, and EncryptBlocks gets whole
		// blocks.
		remainder = source.Length % 4096;
		if (remainder > 0)
		{
			segment = new byte[remainder];
			Buffer.BlockCopy(source, offset, segment, 0, segment.Length);
			byte[] lastIv = CryptoUtil.ComputeSaltedHash(keySalt, segmentIndex, null);
			byte[] lastSegment = CryptoUtil.EncryptBlocks(segment, key, lastIv, 16);
			Buffer.BlockCopy(lastSegment, 0, result, offset, lastSegment.Length);
		}
		return new MemoryStream(result);
	}

	/// <summary>
	/// Writes header, settings, encryption info and key data into one sub-storage, in that fixed
	/// order.
	/// </summary>
	protected void WriteStorageEntries(IStringList storage)
	{
		if (storage == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		using (IStringList entry = storage.OpenStorage(RecordTableEnumerator.b("", 1)))
		{
			WriteHeader(entry);
			WriteSettings(entry);
			WriteEncryptionInfo(entry);
			WriteKeyData(entry);
		}
	}

	/// <summary>
	/// Creates the content key and keeps it in packageKey as a side effect. It returns that key
	/// encrypted under a password-derived key of salt.Length bytes, using the salt as IV.
	/// </summary>
	internal byte[] EncryptKey(byte[] password, byte[] salt, int spinCount)
	{
		byte[] array = base.__n5feceb66ffc86f38d952786c(16);
		byte[] array2 = new byte[8]
		{
			20,
			110,
			11,
			231,
			171,
			172,
			208,
			214
		};
		byte[] array3 = DeriveEncryptionKey(password, salt, array2, spinCount, salt.Length);
		packageKey = array;
		return CryptoUtil.EncryptBlocks(array, array3, salt, array3.Length);
	}

	internal byte[] EncryptVerifierHashInput(byte[] verifier, byte[] password, byte[] salt, int spinCount)
	{
		byte[] array = verifier;
		byte[] array2 = new byte[8]
		{
			254,
			167,
			210,
			118,
			59,
			75,
			158,
			121
		};
		byte[] array3 = DeriveEncryptionKey(password, salt, array2, spinCount, 16);
		return CryptoUtil.EncryptBlocks(array, array3, salt, array3.Length);
	}

	/// <summary>
	/// Stores the verifier's hash rather than the verifier, brought to 32 bytes with zero fill
	/// before encryption.
	/// </summary>
	internal byte[] ComputeVerifierHash(byte[] verifier, byte[] password, byte[] salt, int spinCount)
	{
		byte[] a = verifier;
		byte[] array = CryptoUtil.ComputeHash(a, null);
		array = CryptoUtil.PadBuffer(array, 32, 0);
		byte[] array2 = new byte[8]
		{
			215,
			170,
			15,
			109,
			48,
			97,
			52,
			78
		};
		byte[] array3 = DeriveEncryptionKey(password, salt, array2, spinCount, salt.Length);
		return CryptoUtil.EncryptBlocks(array, array3, salt, array3.Length);
	}

	/// <summary>
	/// Hashes BinaryIo.atql(salt, password) with SHA-1, then rehashes spinCount times, each round
	/// combining the round number as 4 bytes with the previous hash. It finally hashes with
	/// blockKey and sizes the result to keyLength using fill value 54. Different block keys give
	/// different keys from one password and salt, and a spinCount of 0 skips the loop.
	/// </summary>
	internal byte[] DeriveEncryptionKey(byte[] password, byte[] salt, byte[] blockKey, int spinCount, int keyLength)
	{
		SHA1CryptoServiceProvider sHA1CryptoServiceProvider = new SHA1CryptoServiceProvider();
		byte[] array = BinaryIo.atql(salt, password);
		byte[] hash = sHA1CryptoServiceProvider.ComputeHash(array);
		for (uint num = 0u; num < spinCount; num++)
		{
			byte[] array2 = BitConverter.GetBytes(num);
			array = BinaryIo.atql(array2, hash);
			hash = sHA1CryptoServiceProvider.ComputeHash(array);
		}
		array = BinaryIo.atql(hash, blockKey);
		byte[] a = sHA1CryptoServiceProvider.ComputeHash(array);
		return CryptoUtil.PadBuffer(a, keyLength, 54);
	}

	protected EncryptionInfo2 CreateEncryptionInfo(IStringList storage, string password)
	{
		if (storage == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("i", 1));
		}
		EncryptionInfo2 encryptionInfo = new EncryptionInfo2();
		encryptionInfo.Version = 262148;
		encryptionInfo.Flags = 64;
		// The spin count comes from KeyInfo's own value, and the same salt feeds the key, both
		// verifier values and SaltValue.
		int spinCount = encryptionInfo.KeyInfo.SpinCount;
		byte[] bytes = Encoding.Unicode.GetBytes(password);
		byte[] array = base.__n5feceb66ffc86f38d952786c(16);
		encryptionInfo.KeyInfo.KeyValue = EncryptKey(bytes, array, spinCount);
		byte[] a = base.__n5feceb66ffc86f38d952786c(16);
		encryptionInfo.KeyInfo.VerifierHashInput = EncryptVerifierHashInput(a, bytes, array, spinCount);
		encryptionInfo.KeyInfo.VerifierHashValue = ComputeVerifierHash(a, bytes, array, spinCount);
		encryptionInfo.KeyInfo.SaltValue = array;
		byte[] value = base.__n5feceb66ffc86f38d952786c(16);
		encryptionInfo.EncryptionHeader.wxc(value);
		return encryptionInfo;
	}

	/// <summary>
	/// Takes saltSize bytes from the base class, zero-fills them to twice the key length, and
	/// stores the result encrypted as HmacKey. It then computes the HMAC-SHA1 of the stream from
	/// its current position, fills it the same way and encrypts it as HmacValue. Each encryption
	/// uses an IV from HashConcatenated over keySalt and its own block key. With a 16-byte key,
	/// both buffers become 32 bytes.
	/// </summary>
	internal void ComputeDataIntegrity(Stream data, byte[] key, byte[] keySalt, int saltSize, EncryptionInfo2 encryptionInfo)
	{
		if (data == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		byte[] array = base.__n5feceb66ffc86f38d952786c(saltSize);
		byte[] array2 = new byte[8]
		{
			95,
			178,
			173,
			1,
			12,
			185,
			225,
			246
		};
		byte[] array3 = CryptoUtil.HashConcatenated(keySalt, array2, null);
		array = CryptoUtil.PadBuffer(array, 2 * key.Length, 0);
		byte[] array4 = CryptoUtil.EncryptBlocks(array, key, array3, key.Length);
		encryptionInfo.ProtectionInfo.HmacKey = array4;
		HMACSHA1 hMACSHA = new HMACSHA1();
		// The HMAC key is the padded buffer, so the zero fill is part of the key.
		hMACSHA.Key = array;
		byte[] array5 = new byte[data.Length];
		data.Read(array5, 0, array5.Length);
		byte[] array6 = hMACSHA.ComputeHash(array5);
		array6 = CryptoUtil.PadBuffer(array6, 2 * key.Length, 0);
		array2 = new byte[8]
		{
			160,
			103,
			127,
			2,
			178,
			44,
			132,
			51
		};
		array3 = CryptoUtil.HashConcatenated(keySalt, array2, null);
		encryptionInfo.ProtectionInfo.HmacValue = CryptoUtil.EncryptBlocks(array6, key, array3, key.Length);
	}
}
