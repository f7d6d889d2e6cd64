/*
 * Implements a password-based Rijndael container in ECB mode. Each constructor hashes salt and
 * password through 50000 SHA-1 rounds into key. Every public operation first calls DeriveKey to
 * expand key into a 16-, 24- or 32-byte cipher key chosen by VersionMajor. VerifyPassword checks a
 * stored encrypted verifier and BuildHeader writes a header with a fresh one. Decrypt runs blocks
 * through cipher.Encrypt behind an 8-byte length prefix, and Encrypt skips that prefix and runs
 * blocks through cipher.Decrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class EncryptedContainer
{
	private uint verifierHashSize;

	private uint EncryptionHeaderFlags = 32772u;

	private uint VersionMajor = 26126u;

	public static void ParseXmlDocument(byte[] version, byte[] encryptionInfo, byte[] bit, byte[] Reserved, ref string Cipher, ref uint keyBits, ref uint nBlockSize, ref uint feedbackSker, ref uint valSize, ref int spinCount, ref CipherMode cipherModel)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		MemoryStream stream = new MemoryStream(version);
		xmlDocument.Load(stream);
	}

	public byte[] RollingKey = new byte[20];

	private byte[] key = new byte[20];

	private uint VersionMinor = 24u;

	private byte[] EncryptedVerifierHashInput;

	private byte[] EncryptedVerifier;

	private byte[] passwordBytes;

	private byte[] derivedKey;

	private byte[] ie;

	private RijndaelCipher cipher;

	private SHA1 sha1;

	/// <summary>
	/// Only algorithm ids 26126, 26127 and 26128 are accepted; any other id throws before the
	/// costly key hash.
	/// </summary>
	public EncryptedContainer(string password, byte[] storeSalt, byte[] encryptedVerifier, byte[] encryptedVerifierHash, string HashAlgorithm, uint providerType, uint keyBits, uint hashAlgorithmId, uint algorithmId)
	{
		int num = 7;
		passwordBytes = Encoding.Unicode.GetBytes(password);
		if (passwordBytes.Length < 1)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		if (passwordBytes == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		switch (algorithmId)
		{
		case 26126u:
		case 26127u:
		case 26128u:
			VersionMajor = algorithmId;
			VersionMinor = providerType;
			verifierHashSize = keyBits;
			EncryptionHeaderFlags = hashAlgorithmId;
			EncryptedVerifier = encryptedVerifier;
			EncryptedVerifierHashInput = encryptedVerifierHash;
			ie = storeSalt;
			sha1 = new SHA1CryptoServiceProvider();
			key = this.ComputingStream(passwordBytes, ie);
			return;
		default:
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
	}

	public EncryptedContainer(string password, int keySizeBits)
	{
		int num = 19;
		passwordBytes = Encoding.Unicode.GetBytes(password);
		// Maps 128, 192 or 256 to the id that DeriveKey switches on; other sizes throw.
		if (keySizeBits == 128)
		{
			VersionMajor = 26126u;
		}
		else if (keySizeBits == 192)
		{
			VersionMajor = 26127u;
		}
		else if (keySizeBits == 256)
		{
			VersionMajor = 26128u;
		}
		else
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		if (passwordBytes.Length < 1)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		if (passwordBytes == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		// A new GUID gives a 16-byte salt, which BuildHeader later writes.
		this.ie = Guid.NewGuid().ToByteArray();
		sha1 = new SHA1CryptoServiceProvider();
		key = this.ComputingStream(passwordBytes, ie);
	}

	/// <summary>
	/// Hashes the 20-byte input plus four zero bytes, XORs that digest into one 64-byte buffer of
	/// 54s and one of 92s, and joins the SHA-1 of each into 40 bytes. The key is the first 16, 24
	/// or 32 of those bytes, so a 192-bit key takes the whole first digest and 4 bytes of the
	/// second.
	/// </summary>
	private void DeriveKey(byte[] passwordHash)
	{
		byte[] array = new byte[20];
		byte[] buffer = new byte[24];
		Array.Copy(passwordHash, 0, buffer, 0, passwordHash.Length);
		SHA1 sHA = new SHA1CryptoServiceProvider();
		array = sHA.ComputeHash(buffer);
		byte[] array2 = new byte[64];
		for (int i = 0; i < 64; i++)
		{
			array2[i] = 54;
		}
		for (int i = 0; i < 20; i++)
		{
			array2[i] ^= array[i];
		}
		byte[] array3 = new byte[64];
		for (int i = 0; i < 64; i++)
		{
			array3[i] = 92;
		}
		for (int i = 0; i < 20; i++)
		{
			array3[i] ^= array[i];
		}
		byte[] array4 = new byte[40];
		Array.Copy(sHA.ComputeHash(array2), 0, array4, 0, 20);
		Array.Copy(sHA.ComputeHash(array3), 0, array4, 20, 20);
		switch (VersionMajor)
		{
		case 26126u:
			derivedKey = new byte[16];
			Array.Copy(array4, 0, derivedKey, 0, 16);
			cipher = new RijndaelCipher(RijndaelCipher.KeySize.Aes128, derivedKey, CipherMode.ECB);
			break;
		case 26127u:
			derivedKey = new byte[24];
			Array.Copy(array4, 0, derivedKey, 0, 24);
			cipher = new RijndaelCipher(RijndaelCipher.KeySize.Aes192, derivedKey, CipherMode.ECB);
			break;
		case 26128u:
			derivedKey = new byte[32];
			Array.Copy(array4, 0, derivedKey, 0, 32);
			cipher = new RijndaelCipher(RijndaelCipher.KeySize.Aes256, derivedKey, CipherMode.ECB);
			break;
		}
	}

	/// <summary>
	/// Decrypts the 16-byte verifier, hashes it and compares the result with the decrypted stored
	/// hash, failing at the first mismatch.
	/// </summary>
	public bool VerifyPassword()
	{
		this.DeriveKey(key);
		byte[] array = new byte[16];
		cipher.Decrypt(EncryptedVerifier, array);
		byte[] array2 = sha1.ComputeHash(array);
		// Decrypts the stored hash in place, so afterwards the field holds plaintext and a second
		// call would decrypt it again.
		cipher.Decrypt(EncryptedVerifierHashInput, EncryptedVerifierHashInput);
		for (int i = 0; i < 14; i++)
		{
			if (EncryptedVerifierHashInput[i] != array2[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Hashes salt then password, then 50000 times hashes a 24-byte buffer of the round counter's 4
	/// bytes followed by the previous digest; the result is also left in RollingKey.
	/// </summary>
	private byte[] ComputingStream(byte[] A_0, byte[] A_1)
	{
		byte[] array = new byte[A_0.Length + A_1.Length];
		Array.Copy(A_1, 0, array, 0, A_1.Length);
		Array.Copy(A_0, 0, array, A_1.Length, A_0.Length);
		RollingKey = sha1.ComputeHash(array);
		array = new byte[24];
		byte[] array2 = new byte[4];
		for (uint num = 0u; num < 50000; num++)
		{
			array2 = BitConverter.GetBytes(num);
			Array.Copy(array2, 0, array, 0, 4);
			Array.Copy(RollingKey, 0, array, 4, 20);
			RollingKey = sha1.ComputeHash(array);
		}
		return RollingKey;
	}

	/// <summary>
	/// Skips the 8-byte prefix and runs (Length + 15) / 16 blocks through cipher.Decrypt in place;
	/// a 40-byte input gives 3 blocks and a 48-byte capacity.
	/// </summary>
	public MemoryStream Encrypt(MemoryStream EncryptedPackage)
	{
		this.DeriveKey(key);
		BinaryReader binaryReader = new BinaryReader(EncryptedPackage);
		MemoryStream memoryStream = new MemoryStream((int)((EncryptedPackage.Length + 15) / 16) * 16);
		BinaryWriter destination = new BinaryWriter(memoryStream);
		binaryReader.BaseStream.Seek(8L, SeekOrigin.Begin);
		byte[] array = new byte[16];
		for (int num2 = 0; num2 < (EncryptedPackage.Length + 15) / 16; num2++)
		{
			binaryReader.Read(array, 0, 16);
			cipher.Decrypt(array, array);
			destination.Write(array);
		}
		// Closing the reader also closes EncryptedPackage, so the caller cannot reuse it.
		binaryReader.Close();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		return memoryStream;
	}

	/// <summary>
	/// Writes fixed header bytes with VersionMajor's low two bytes and VersionMinor's low byte,
	/// then a UTF-16 string, salt size 16 and the salt, the encrypted verifier, hash size 20 and
	/// the 32-byte encrypted hash.
	/// </summary>
	public MemoryStream BuildHeader()
	{
		int num = 6;
		MemoryStream memoryStream = new MemoryStream(248);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		byte[] buffer = new byte[16];
		buffer[0] = 3;
		buffer[2] = 2;
		buffer[4] = 36;
		buffer[8] = 164;
		buffer[12] = 36;
		binaryWriter.Write(buffer);
		buffer = new byte[16];
		buffer[4] = (byte)(VersionMajor & 0xFF);
		buffer[5] = (byte)((VersionMajor & 0xFF00) >> 8);
		buffer[8] = 4;
		buffer[9] = 128;
		buffer[12] = 128;
		binaryWriter.Write(buffer);
		buffer = new byte[16];
		buffer[0] = (byte)(VersionMinor & 0xFF);
		binaryWriter.Write(buffer, 0, 12);
		buffer = new byte[16];
		binaryWriter.Write(Encoding.Unicode.GetBytes(RecordTableEnumerator.b("", num)));
		this.ComputingStream(passwordBytes, ie);
		byte[] array2 = new byte[16]
		{
			0,
			17,
			17,
			34,
			34,
			50,
			51,
			67,
			68,
			84,
			85,
			69,
			36,
			60,
			68,
			4
		};
		buffer = new byte[4];
		buffer[0] = 16;
		binaryWriter.Write(buffer, 0, 4);
		binaryWriter.Write(ie);
		EncryptedVerifierHashInput = new byte[32];
		// The verifier must be hashed before the next lines encrypt it in place; the 20-byte
		// digest is zero-padded to 32 bytes so it fills two blocks.
		Array.Copy(sha1.ComputeHash(array2), EncryptedVerifierHashInput, 20);
		this.DeriveKey(key);
		cipher.Encrypt(array2, array2);
		binaryWriter.Write(array2);
		buffer = new byte[4];
		buffer[0] = 20;
		binaryWriter.Write(buffer, 0, 4);
		byte[] array5 = new byte[16];
		// Each 16-byte half is encrypted separately and copied back.
		Array.Copy(EncryptedVerifierHashInput, array5, 16);
		cipher.Encrypt(array5, array5);
		Array.Copy(array5, EncryptedVerifierHashInput, 16);
		Array.Copy(EncryptedVerifierHashInput, 16, array5, 0, 16);
		cipher.Encrypt(array5, array5);
		Array.Copy(array5, 0, EncryptedVerifierHashInput, 16, 16);
		binaryWriter.Write(EncryptedVerifierHashInput);
		binaryWriter.Seek(0, SeekOrigin.Begin);
		return memoryStream;
	}

	/// <summary>
	/// Writes the low four bytes of the input length as a prefix, low byte first, then passes each
	/// 16-byte block through cipher.Encrypt; a 100-byte input gives prefix bytes 100,0,0,0,0,0,0,0
	/// and 7 blocks, 120 bytes in all.
	/// </summary>
	public MemoryStream Decrypt(MemoryStream stream)
	{
		this.DeriveKey(key);
		BinaryReader binaryReader = new BinaryReader(stream);
		MemoryStream memoryStream = new MemoryStream((int)(stream.Length / 16) * 16 + 8);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		byte[] array = new byte[8];
		array[0] = (byte)(stream.Length & 0xFF);
		array[1] = (byte)((stream.Length & 0xFF00) >> 8);
		array[2] = (byte)((stream.Length & 0xFF0000) >> 16);
		array[3] = (byte)((stream.Length & 0xFF000000L) >> 24);
		binaryWriter.Write(array);
		for (int num4 = 0; num4 < (stream.Length + 15) / 16; num4++)
		{
			// A fresh zero-filled block each round pads a short final read with zeros.
			array = new byte[16];
			binaryReader.Read(array, 0, 16);
			cipher.Encrypt(array, array);
			binaryWriter.Write(array);
		}
		binaryReader.Close();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		return memoryStream;
	}
}
