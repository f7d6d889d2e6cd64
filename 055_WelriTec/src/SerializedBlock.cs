/*
 * Reads and writes a block laid out as a 4-byte prefix length, the prefix bytes, the IV, a 4-byte
 * mode value and then the payload. Deserialize and Serialize use the same order, so a serialized
 * block reads back field for field. Deserialize gives the payload every byte left in the stream,
 * so the block must end its stream, and it needs a stream that supports Length and Position.
 */
using System;
using System.IO;

[CLSCompliant(false)]
class SerializedBlock
{
	private byte[] prefix;
	private byte[] payload;
	private int mode;

	internal byte[] Prefix
	{
		get { return prefix; }
		set { prefix = value; }
	}

	internal byte[] Iv
	{
		get { return iv; }
		set { iv = value; }
	}

	internal byte[] Payload
	{
		get { return payload; }
		set { payload = value; }
	}

	internal int Mode
	{
		get { return mode; }
		set { mode = value; }
	}

	/// <summary>
	/// The IV defaults to 16 zero bytes. Both methods use iv.Length, so replacing Iv with an array
	/// of another size changes how many bytes are read and written.
	/// </summary>
	private byte[] iv = new byte[16];
	private IntegerSerializer intSerializer = new IntegerSerializer();
	internal SerializedBlock()
	{ }

	internal SerializedBlock(System.IO.Stream stream)
	{
		Deserialize(stream);
	}

	internal void Deserialize(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}

		byte[] byteBuffer = new byte[4];
		int length = intSerializer.ReadInt32(stream, byteBuffer);
		// The stated length must fit in the bytes still unread. With 40 bytes left after the
		// length field, a length of 8 passes, and the payload then gets 40 − 8 − 16 − 4 = 12
		// bytes.
		if (length < 0 || length > stream.Length - stream.Position)
		{
			throw new InvalidDataException();
		}
		prefix = new byte[length];
		stream.Read(prefix, 0, length);

		stream.Read(iv, 0, iv.Length);

		mode = intSerializer.ReadInt32(stream, byteBuffer);
		// The payload is everything after the mode value, with no length field of its own.
		int count = (int)(stream.Length - stream.Position);
		payload = new byte[count];
		stream.Read(payload, 0, count);
	}
	internal void Serialize(System.IO.Stream stream)
	{
		int length = prefix.Length;
		intSerializer.WriteInt32(stream, length);
		stream.Write(prefix, 0, length);
		stream.Write(iv, 0, iv.Length);
		intSerializer.WriteInt32(stream, mode);
		int count = payload.Length;
		stream.Write(payload, 0, count);
	}
}
