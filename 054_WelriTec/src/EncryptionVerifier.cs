/*
 * Reads and writes a salt, a 16-byte encrypted verifier and an encrypted verifier hash. Read
 * supports two layouts. In compat mode it reads three fixed 16-byte blocks. Otherwise the salt and
 * the hash are each preceded by a 32-bit length read through IntegerSerializer. Write emits only
 * the length-prefixed layout. Buffers sized from stream data are allocated through
 * AllocateFromStream.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class EncryptionVerifier
{
	private byte[] salt;

	private byte[] encryptedVerifierHash;

	private int verifierHashSize;

	internal byte[] Salt
	{
		get
		{
			return this.salt;
		}
		set
		{
			this.salt = value;
		}
	}

	internal byte[] EncryptedVerifier
	{
		get
		{
			return this.encryptedVerifier;
		}
		set
		{
			this.encryptedVerifier = value;
		}
	}

	internal byte[] EncryptedVerifierHash
	{
		get
		{
			return this.encryptedVerifierHash;
		}
		set
		{
			this.encryptedVerifierHash = value;
		}
	}

	internal int VerifierHashSize
	{
		get
		{
			return this.verifierHashSize;
		}
		set
		{
			this.verifierHashSize = value;
		}
	}

	/// <summary>
	/// Allocated at 16 bytes here; both Read paths fill this array in place rather than replacing
	/// it.
	/// </summary>
	private byte[] encryptedVerifier = new byte[16];

	private IntegerSerializer serializer = new IntegerSerializer();

	internal EncryptionVerifier()
	{
	}

	internal EncryptionVerifier(Stream stream)
	{
		this.Read(stream);
	}

	internal void Read(Stream stream)
	{
		this.Read(stream, false);
	}

	internal void Read(Stream stream, bool compat)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("");
		}

		if (compat)
		{
			this.salt = new byte[16];
			stream.Read(salt, 0, 16);
			stream.Read(encryptedVerifier, 0, 16);
			this.encryptedVerifierHash = new byte[16];
			stream.Read(encryptedVerifierHash, 0, 16);
			return;
		}

		// The same 4-byte scratch buffer serves both length reads below.
		byte[] sizeBuf = new byte[4];
		int length = this.serializer.ReadInt32(stream, sizeBuf);
		this.salt = AllocateFromStream(stream, length);
		stream.Read(salt, 0, length);
		stream.Read(encryptedVerifier, 0, encryptedVerifier.Length);
		this.verifierHashSize = this.serializer.ReadInt32(stream, sizeBuf);
		this.encryptedVerifierHash = AllocateFromStream(stream, this.verifierHashSize);
		stream.Read(encryptedVerifierHash, 0, this.verifierHashSize);
	}

	private static byte[] AllocateFromStream(Stream stream, int length)
	{
		// Example: a seekable stream with Length 100 at Position 90 and a length of 20 throws.
		// Non-seekable streams are checked only for a negative length.
		if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
		{
			throw new InvalidDataException();
		}

		return new byte[length];
	}

	internal void Write(Stream stream)
	{
		int length = salt.Length;
		this.serializer.WriteInt32(stream, length);
		stream.Write(salt, 0, length);
		stream.Write(encryptedVerifier, 0, encryptedVerifier.Length);
		// Writes the stored VerifierHashSize, not the hash array's length.
		this.serializer.WriteInt32(stream, verifierHashSize);
		int hashLength = encryptedVerifierHash.Length;
		stream.Write(encryptedVerifierHash, 0, hashLength);
	}
}
