// Written from its callers (EncryptedStreamWriter.CreateEncryptionInfo, which sets it, and 055
// EncryptionInfo, which reads and writes it as its Payload): the EncryptionHeader structure of standard and CryptoAPI
// encryption (MS-OFFCRYPTO 2.3.2), stored after its 32-bit size: flags, extra size, algorithm id, hash algorithm id,
// key size in bits, provider type, two reserved words and the provider name (UTF-16, null-terminated).
using System;
using System.IO;
using System.Text;

[CLSCompliant(false)]
internal class CipherParameters
{
	private int flags;

	private int sizeExtra;

	private int algorithmId;

	private int hashAlgorithmId;

	private int keySize;

	private int providerType;

	private int reserved1;

	private int reserved2;

	private string cspName = string.Empty;

	private CipherUtility cipherUtil = new CipherUtility();

	internal void SetFlags(int value)
	{
		flags = value;
	}

	internal void SetAlgorithmId(int value)
	{
		algorithmId = value;
	}

	internal void SetHashAlgorithmId(int value)
	{
		hashAlgorithmId = value;
	}

	internal void SetKeySize(int value)
	{
		keySize = value;
	}

	// The key size in bits (the RC4 CryptoAPI readers DocumentEncryptor and CryptoProvider).
	internal int GetKeySize()
	{
		return keySize;
	}

	internal void SetProviderType(int value)
	{
		providerType = value;
	}

	internal void SetReserved1(int value)
	{
		reserved1 = value;
	}

	internal void SetReserved2(int value)
	{
		reserved2 = value;
	}

	internal void SetCspName(string value)
	{
		cspName = value;
	}

	internal void ReadFrom(Stream stream)
	{
		byte[] buffer = new byte[4];
		int size = cipherUtil.ReadInt32(stream, buffer);
		flags = cipherUtil.ReadInt32(stream, buffer);
		sizeExtra = cipherUtil.ReadInt32(stream, buffer);
		algorithmId = cipherUtil.ReadInt32(stream, buffer);
		hashAlgorithmId = cipherUtil.ReadInt32(stream, buffer);
		keySize = cipherUtil.ReadInt32(stream, buffer);
		providerType = cipherUtil.ReadInt32(stream, buffer);
		reserved1 = cipherUtil.ReadInt32(stream, buffer);
		reserved2 = cipherUtil.ReadInt32(stream, buffer);
		byte[] name = new byte[size - 32];
		stream.Read(name, 0, name.Length);
		cspName = Encoding.Unicode.GetString(name).TrimEnd('\0');
	}

	internal void WriteTo(Stream stream)
	{
		byte[] name = Encoding.Unicode.GetBytes((cspName ?? string.Empty) + "\0");
		cipherUtil.WriteInt32(stream, 32 + name.Length);
		cipherUtil.WriteInt32(stream, flags);
		cipherUtil.WriteInt32(stream, sizeExtra);
		cipherUtil.WriteInt32(stream, algorithmId);
		cipherUtil.WriteInt32(stream, hashAlgorithmId);
		cipherUtil.WriteInt32(stream, keySize);
		cipherUtil.WriteInt32(stream, providerType);
		cipherUtil.WriteInt32(stream, reserved1);
		cipherUtil.WriteInt32(stream, reserved2);
		stream.Write(name, 0, name.Length);
	}
}
