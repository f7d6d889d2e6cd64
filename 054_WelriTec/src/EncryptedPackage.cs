/*
 * Holds a key, a 16-byte IV and a data buffer, and moves them through a binary layout. The
 * non-fixed Load reads, in this order: a length through the converter using a four-byte scratch
 * buffer, that many key bytes, the IV, a second length, and the data. Save writes the same
 * sequence. Fixed-size Load instead reads three raw 16-byte blocks with no length prefixes.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class EncryptedPackage
{
	private byte[] key;

	private byte[] iv = new byte[16];

	private byte[] data;

	private int dataLength;

	private zs converter = new zs();

	internal byte[] Key
	{
		get { return key; }
		set { key = value; }
	}

	internal byte[] InitializationVector
	{
		get { return iv; }
		set { iv = value; }
	}

	internal byte[] Data
	{
		get { return data; }
		set { data = value; }
	}

	internal int DataLength
	{
		get { return dataLength; }
		set { dataLength = value; }
	}

	internal EncryptedPackage()
	{
	}

	internal EncryptedPackage(Stream stream)
	{
		Load(stream);
	}

	internal void Load(Stream stream)
	{
		Load(stream, false);
	}

	internal void Load(Stream stream, bool fixedSize)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 18));
		}
		if (fixedSize)
		{
			key = new byte[16];
			stream.Read(key, 0, 16);
			stream.Read(iv, 0, 16);
			data = new byte[16];
			stream.Read(data, 0, 16);
			return;
		}
		byte[] buffer = new byte[4];
		int keyLength = converter.ᜀ(stream, buffer);
		// Rejecting the length before allocating means a corrupt prefix cannot force a negative or
		// oversized array.
		CheckLength(stream, keyLength);
		key = new byte[keyLength];
		stream.Read(key, 0, keyLength);
		stream.Read(iv, 0, iv.Length);
		dataLength = converter.ᜀ(stream, buffer);
		CheckLength(stream, dataLength);
		data = new byte[dataLength];
		stream.Read(data, 0, dataLength);
	}

	private static void CheckLength(Stream stream, int length)
	{
		// The remaining-bytes check applies only to seekable streams: with 100 bytes at position
		// 90, a length of 11 throws and 10 passes.
		if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
		{
			throw new InvalidDataException();
		}
	}

	internal void Save(Stream stream)
	{
		int keyLength = key.Length;
		converter.ᜀ(stream, keyLength);
		stream.Write(key, 0, keyLength);
		stream.Write(iv, 0, iv.Length);
		converter.ᜀ(stream, dataLength);
		int length = data.Length;
		stream.Write(data, 0, length);
	}
}
