/*
 * Holds an encryption header's salt, verifier hash and encrypted verifier, and moves them to and
 * from a stream. ReadFrom reads one of two layouts. The length-prefixed one is an int32 salt size,
 * the salt, a 16-byte verifier hash, an int32 size and then the encrypted verifier. The fixed one
 * is three 16-byte fields. WriteTo always writes the length-prefixed layout, so a header read in
 * fixed form is written back in the other form.
 */
using System;

[CLSCompliant(false)]
internal class EncryptionHeader
{
	private byte[] salt;

	private byte[] encryptedVerifier;

	/// <summary>
	/// Both read paths fill this 16-byte array in place, and WriteTo writes its whole length,
	/// whatever array the setter last assigned.
	/// </summary>
	private byte[] verifierHash = new byte[16];

	/// <summary>
	/// The fixed layout never reads this field, so after a fixed read it keeps its earlier value,
	/// which is 0 for a new header.
	/// </summary>
	private int verifierHashSize;

	private CipherUtility cipherUtil = new CipherUtility();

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

	internal byte[] VerifierHash
	{
		get
		{
			return this.verifierHash;
		}
		set
		{
			this.verifierHash = value;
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

	internal EncryptionHeader()
	{
	}

	internal EncryptionHeader(System.IO.Stream stream)
	{
		this.ReadFrom(stream);
	}

	internal void ReadFrom(System.IO.Stream stream)
	{
		this.ReadFrom(stream, false);
	}

	internal void ReadFrom(System.IO.Stream stream, bool fixedSize)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException("stream");
		}
		if (!fixedSize)
		{
			byte[] array = new byte[4];
			int num = this.cipherUtil.ReadInt32(stream, array);
			// The size is checked against the bytes still left before allocating, so the stream
			// must report Length and Position. For example, length 100, position 4 and a prefix of
			// 200 throw instead of allocating.
			if (num < 0 || num > stream.Length - stream.Position)
			{
				throw new System.IO.InvalidDataException("Invalid salt size.");
			}
			this.salt = new byte[num];
			stream.Read(this.salt, 0, num);
			stream.Read(this.verifierHash, 0, this.verifierHash.Length);
			this.verifierHashSize = this.cipherUtil.ReadInt32(stream, array);
			long length = stream.Length;
			long position = stream.Position;
			// Position has already moved past the salt and the 16 hash bytes here, so the limit is
			// what remains after them.
			if (this.verifierHashSize < 0 || this.verifierHashSize > length - position)
			{
				throw new System.IO.InvalidDataException("Invalid verifier hash size.");
			}
			this.encryptedVerifier = new byte[this.verifierHashSize];
			stream.Read(this.encryptedVerifier, 0, this.verifierHashSize);
		}
		else
		{
			// The fixed layout has no size prefixes and always yields 16-byte salt and verifier
			// arrays.
			this.salt = new byte[16];
			stream.Read(this.salt, 0, 16);
			stream.Read(this.verifierHash, 0, 16);
			this.encryptedVerifier = new byte[16];
			stream.Read(this.encryptedVerifier, 0, 16);
		}
	}

	internal void WriteTo(System.IO.Stream stream)
	{
		// Salt and EncryptedVerifier must be set before writing. The size field written comes from
		// VerifierHashSize, but the bytes written are all of EncryptedVerifier, so callers must
		// keep the two in step.
		int num = this.salt.Length;
		this.cipherUtil.WriteInt32(stream, num);
		stream.Write(this.salt, 0, num);
		stream.Write(this.verifierHash, 0, this.verifierHash.Length);
		this.cipherUtil.WriteInt32(stream, this.verifierHashSize);
		int num2 = this.encryptedVerifier.Length;
		stream.Write(this.encryptedVerifier, 0, num2);
	}
}
