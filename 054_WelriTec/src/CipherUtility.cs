// The package encryption code calls this byte helper also AgileCipher. (Its pieces call it BinaryHelper and CryptoHelper
// too, but those names also stand for a wider stream/record helper and a record base class, so they are not aliased.)
global using AgileCipher = CipherUtility;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


/// <summary>
/// Byte helpers of the Office package encryption (MS-OFFCRYPTO): joining, resizing, comparing and xoring byte
/// arrays, block encryption of a buffer, the password-to-key derivations of standard and agile encryption, and the
/// little-endian integers and length-prefixed strings of the EncryptionInfo stream.
/// </summary>
internal partial class CipherUtility
{
	/// <summary>
	/// One block step of a block cipher: reads a block from the first array and writes the result to the second.
	/// </summary>
	internal delegate void BlockTransform(byte[] input, byte[] output);

	/// <summary>
	/// The same block step under the name the agile writers use.
	/// </summary>
	internal delegate void CipherTransformAdapter(byte[] input, byte[] output);

	private const int AesBlockSize = 16;

	private const int StandardSpinCount = 50000;

	internal byte[] Concat(byte[] first, byte[] second)
	{
		byte[] result = new byte[first.Length + second.Length];
		Buffer.BlockCopy(first, 0, result, 0, first.Length);
		Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
		return result;
	}

	/// <summary>
	/// The array cut or padded with <paramref name="pad" /> to <paramref name="length" /> bytes.
	/// </summary>
	internal byte[] Resize(byte[] data, int length, byte pad)
	{
		byte[] result = new byte[length];
		int copied = Math.Min(data.Length, length);
		Buffer.BlockCopy(data, 0, result, 0, copied);
		for (int i = copied; i < length; i++)
		{
			result[i] = pad;
		}
		return result;
	}

	internal bool AreEqual(byte[] first, byte[] second)
	{
		if (first == null || second == null || first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	internal byte[] Xor(byte[] first, byte[] second)
	{
		byte[] result = new byte[first.Length];
		for (int i = 0; i < first.Length; i++)
		{
			result[i] = (byte)(first[i] ^ second[i]);
		}
		return result;
	}

	/// <summary>
	/// Encrypts the buffer block by block with the given step (ECB), after zero-padding it to whole blocks. The
	/// last argument (the callers pass the key length) does not change the AES block size.
	/// </summary>
	internal byte[] Transform(byte[] data, BlockTransform step, int keyLength)
	{
		return TransformBlocks(data, delegate (byte[] input, byte[] output) { step(input, output); });
	}

	internal byte[] Transform(byte[] data, CipherTransformAdapter step, int keyLength)
	{
		return TransformBlocks(data, delegate (byte[] input, byte[] output) { step(input, output); });
	}

	private byte[] TransformBlocks(byte[] data, BlockTransform step)
	{
		int length = (data.Length + AesBlockSize - 1) / AesBlockSize * AesBlockSize;
		byte[] padded = Resize(data, length, 0);
		byte[] result = new byte[length];
		byte[] input = new byte[AesBlockSize];
		byte[] output = new byte[AesBlockSize];
		for (int offset = 0; offset < length; offset += AesBlockSize)
		{
			Buffer.BlockCopy(padded, offset, input, 0, AesBlockSize);
			step(input, output);
			Buffer.BlockCopy(output, 0, result, offset, AesBlockSize);
		}
		return result;
	}

	/// <summary>
	/// Standard encryption key (MS-OFFCRYPTO 2.3.4.7): SHA-1 of salt and password, 50,000 rounds, block key 0,
	/// then the 0x36/0x5C derivation, cut to <paramref name="keyLength" /> bytes.
	/// </summary>
	internal byte[] DeriveKey(string password, byte[] salt, int keyLength)
	{
		using (SHA1 sha = SHA1.Create())
		{
			byte[] hash = HashPassword(sha, password, salt, StandardSpinCount);
			byte[] final = sha.ComputeHash(Concat(hash, BitConverter.GetBytes(0)));
			byte[] buffer1 = new byte[64];
			byte[] buffer2 = new byte[64];
			for (int i = 0; i < 64; i++)
			{
				buffer1[i] = (byte)(0x36 ^ (i < final.Length ? final[i] : 0));
				buffer2[i] = (byte)(0x5C ^ (i < final.Length ? final[i] : 0));
			}
			byte[] derived = Concat(sha.ComputeHash(buffer1), sha.ComputeHash(buffer2));
			return Resize(derived, keyLength, 0);
		}
	}

	/// <summary>
	/// Agile encryption key (MS-OFFCRYPTO 2.3.4.11) with SHA-1.
	/// </summary>
	internal byte[] DeriveKey(string password, byte[] salt, byte[] blockKey, int keyLength, int spinCount)
	{
		return DeriveKey(password, salt, blockKey, keyLength, spinCount, false);
	}

	/// <summary>
	/// Agile encryption key (MS-OFFCRYPTO 2.3.4.11): the hash of salt and password iterated
	/// <paramref name="spinCount" /> times, then hashed with the block key; cut, or padded with 0x36, to
	/// <paramref name="keyLength" /> bytes. SHA-512 when <paramref name="useSha512" />, else SHA-1.
	/// </summary>
	internal byte[] DeriveKey(string password, byte[] salt, byte[] blockKey, int keyLength, int spinCount, bool useSha512)
	{
		using (HashAlgorithm hashAlgorithm = useSha512 ? SHA512.Create() : SHA1.Create())
		{
			byte[] hash = HashPassword(hashAlgorithm, password, salt, spinCount);
			byte[] final = hashAlgorithm.ComputeHash(Concat(hash, blockKey));
			return Resize(final, keyLength, 0x36);
		}
	}

	private byte[] HashPassword(HashAlgorithm hashAlgorithm, string password, byte[] salt, int spinCount)
	{
		byte[] hash = hashAlgorithm.ComputeHash(Concat(salt, Encoding.Unicode.GetBytes(password ?? string.Empty)));
		for (int i = 0; i < spinCount; i++)
		{
			hash = hashAlgorithm.ComputeHash(Concat(BitConverter.GetBytes(i), hash));
		}
		return hash;
	}

	/// <summary>
	/// A little-endian 32-bit integer read through the 4-byte buffer.
	/// </summary>
	internal int ReadInt32(Stream stream, byte[] buffer)
	{
		if (stream.Read(buffer, 0, 4) != 4)
		{
			throw new EndOfStreamException();
		}
		return BitConverter.ToInt32(buffer, 0);
	}

	internal void WriteInt32(Stream stream, int value)
	{
		stream.Write(BitConverter.GetBytes(value), 0, 4);
	}

	/// <summary>
	/// A string stored as its byte length (32-bit) and UTF-16 characters.
	/// </summary>
	internal string ReadString(Stream stream)
	{
		int length = ReadInt32(stream, new byte[4]);
		byte[] bytes = new byte[length];
		if (stream.Read(bytes, 0, length) != length)
		{
			throw new EndOfStreamException();
		}
		return Encoding.Unicode.GetString(bytes);
	}

	internal void WriteString(Stream stream, string value)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(value ?? string.Empty);
		WriteInt32(stream, bytes.Length);
		stream.Write(bytes, 0, bytes.Length);
	}

	// The obfuscated names the callers use, by argument types.
	internal byte[] mca(byte[] data, int length, byte pad) { return Resize(data, length, pad); }
	internal bool mca(byte[] first, byte[] second) { return AreEqual(first, second); }
	internal byte[] mca(string password, byte[] salt, byte[] blockKey, int keyLength, int spinCount) { return DeriveKey(password, salt, blockKey, keyLength, spinCount); }
	internal byte[] mcb(byte[] first, byte[] second) { return Concat(first, second); }
	internal byte[] mcc(byte[] first, byte[] second) { return Xor(first, second); }
	internal byte[] ftv(byte[] data, int length, byte pad) { return Resize(data, length, pad); }
	internal bool ftv(byte[] first, byte[] second) { return AreEqual(first, second); }
	internal byte[] ftv(string password, byte[] salt, byte[] blockKey, int keyLength, int spinCount) { return DeriveKey(password, salt, blockKey, keyLength, spinCount); }
	internal string ftv(Stream stream) { return ReadString(stream); }
	internal int ftv(Stream stream, byte[] buffer) { return ReadInt32(stream, buffer); }
	internal void ftv(Stream stream, int value) { WriteInt32(stream, value); }
	internal int fvb(Stream stream, byte[] buffer) { return ReadInt32(stream, buffer); }
	internal void fvb(Stream stream, int value) { WriteInt32(stream, value); }
	internal byte[] ftw(byte[] first, byte[] second) { return Concat(first, second); }
	internal void ftw(Stream stream, string value) { WriteString(stream, value); }
	internal byte[] ftx(byte[] first, byte[] second) { return Xor(first, second); }
	internal byte[] mbl(byte[] data, CipherTransformAdapter step, int keyLength) { return Transform(data, step, keyLength); }
	internal byte[] mbl(string password, byte[] salt, int keyLength) { return DeriveKey(password, salt, keyLength); }
	internal int mbl(Stream stream, byte[] buffer) { return ReadInt32(stream, buffer); }
	internal void mbl(Stream stream, int value) { WriteInt32(stream, value); }
	internal int ReadToInt32(Stream stream, byte[] buffer) { return ReadInt32(stream, buffer); }
	internal void WriteToStream(Stream stream, int value) { WriteInt32(stream, value); }
}
