/*
 * Holds the salt, the encrypted verifier and the encrypted verifier hash of an encryption header,
 * and moves them to and from a stream. ReadFromWithSizes reads either three fixed 16-byte fields
 * or the length-prefixed layout, while WriteTo always writes the length-prefixed layout.
 */
using System;
using System.IO;

[CLSCompliant(false)]
class EncryptedPayload
{
	/// <summary>
	/// salt
	/// </summary>
	private byte[] header;
	/// <summary>
	/// verifier
	/// </summary>
	private byte[] iv = new byte[16];
	private byte[] payload;
	/// <summary>
	/// This can be smaller than payload.Length. The package writer sets 20 here for a payload
	/// padded to 32 bytes.
	/// </summary>
	private int payloadLength;
	private ByteReader byteReader = new ByteReader();

	//consturctor
	internal EncryptedPayload()
	{
	}

	internal EncryptedPayload(Stream source)
	{
		this.ReadFrom(source);
	}

	internal byte[] GetHeader()
	{
		return this.header;
	}

	internal void SetHeader(byte[] value)
	{
		this.header = value;
	}

	internal byte[] GetIv()
	{
		return this.iv;
	}

	internal void SetIv(byte[] value)
	{
		this.iv = value;
	}

	internal byte[] GetPayload()
	{
		return this.payload;
	}

	internal void SetPayload(byte[] value)
	{
		this.payload = value;
	}

	internal int GetPayloadLength()
	{
		return this.payloadLength;
	}

	internal void SetPayloadLength(int value)
	{
		this.payloadLength = value;
	}

	internal void ReadFrom(Stream source)
	{
		this.ReadFromWithSizes(source, false);
	}

	internal void ReadFromWithSizes(Stream source, bool fixedSizes)
	{
		if (source == null)
			throw new ArgumentNullException("source");
		if (fixedSizes == true)
		{
			// In the fixed layout, payloadLength is left unchanged.
			this.header = new byte[16];
			source.Read(this.header, 0, 16);
			// The iv is read into the current iv array, which is 16 bytes unless SetIv replaced
			// it.
			source.Read(this.iv, 0, 16);
			this.payload = new byte[16];
			source.Read(this.payload, 0, 16);
		}
		else
		{
			byte[] buffer = new byte[4];
			// The salt is preceded by a 4-byte length read through the shared buffer, and that
			// length sets the header size.
			int length = byteReader.ReadInt32(source, buffer);
			this.header = new byte[length];
			source.Read(this.header, 0, length);
			source.Read(this.iv, 0, this.iv.Length);

			// The payload size comes from its own length prefix, not from block rounding.
			this.payloadLength = byteReader.ReadInt32(source, buffer);
			this.payload = new byte[this.payloadLength];
			source.Read(this.payload, 0, this.payloadLength);
		}
	}

	internal void WriteTo(Stream stream)
	{
		// Writes the salt length, the salt, the iv, payloadLength and then the whole payload
		// array. payloadLength is written as stored, so with the package writer's values the
		// output records 20 and is followed by 32 bytes.
		int ols = this.header.Length;

		//salt size
		byteReader.WriteInt32(stream, ols);
		//salt value
		stream.Write(this.header, 0, ols);
		//verify byte
		stream.Write(this.iv, 0, this.iv.Length);
		//ChiperLen
		byteReader.WriteInt32(stream, this.payloadLength);
		//Chipertext
		int list = this.payload.Length;
		stream.Write(this.payload, 0, list);
	}
}
