/*
 * Holds an EMF, WMF or PICT picture and its header, reading the image bytes lazily and writing
 * them raw or through ZipHelper. ReadContent parses the header, keeps only the stream offset of
 * the payload in a BlipDataReader and skips past it. The first ImageBytes access rewinds the
 * reader to that offset and decodes, so the underlying stream must stay open and seekable until
 * then. WriteContent emits the size, six header values, saved size, two marker bytes and payload,
 * in the order Decompress reads them back.
 */
using System;
using System.IO;
using Spire.Compression.Zip;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Fields.Shape;

internal class PictureBlip : BlipData
{
	/// <summary>
	/// Payloads of at most this many bytes are written without going through ZipHelper.
	/// </summary>
	private const int CompressionThreshold = 16384;

	private BlipDataReader dataReader;

	private byte[] imageBytes;

	internal override byte[] ImageBytes
	{
		get
		{
			// The decoded bytes are cached, but a null result from Decompress is not, so a later
			// access decodes again.
			if (imageBytes == null && this.dataReader != null)
			{
				imageBytes = this.dataReader.Decompress();
			}
			return imageBytes;
		}
	}

	internal override PresetTexture Texture
	{
		get
		{
			return PresetTexture.Custom;
		}
	}

	internal PictureBlip()
	{
	}

	internal PictureBlip(Guid id, byte[] data) : base(id)
	{
		BlipImageType blipImageType;
		// The header is derived from the raw bytes before the type is checked; only Emf, Wmf and
		// Pict are accepted, and any other type throws InvalidOperationException.
		ᜂ(base.ᜀ(BlipStreamHelper.ify(data)));
		blipImageType = ᜂ();
		switch (blipImageType)
		{
			case BlipImageType.Emf:
			case BlipImageType.Wmf:
			case BlipImageType.Pict:
			{
				this.imageBytes = data;
				return;
			}
			default:
			{
				throw new InvalidOperationException(ColumnCollection.b("", 9));
			}
		}
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// The record start is saved so the stream can be set to start plus the length from
		// ᜑ().ᜄ(), skipping the payload whatever its size.
		int position = (int)reader.BaseStream.Position;
		ᜂ(reader);
		this.dataReader = new BlipDataReader(reader, (int)reader.BaseStream.Position);
		reader.BaseStream.Position = position + ᜑ().ᜄ();
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		byte[] numArray = BlipStreamHelper.ᜏ(this.imageBytes);
		ᜁ(writer);
		writer.Write(numArray.Length);
		BlipHeader header = BlipStreamHelper.ifz(this.imageBytes);
		writer.Write(header.ᜌ());
		writer.Write(header.ᜉ());
		writer.Write(header.ᜐ());
		writer.Write(header.ᜂ());
		writer.Write(header.ᜍ());
		writer.Write(header.ᜋ());
		// A 16384-byte payload is written as is with two 254 marker bytes; 16385 bytes goes
		// through ZipHelper with a first marker byte of 0.
		if (numArray.Length <= 16384)
		{
			writer.Write(numArray.Length);
			writer.Write((byte)254);
			writer.Write((byte)254);
			writer.Write(numArray);
			return;
		}
		MemoryStream source = new MemoryStream(numArray);
		MemoryStream memoryStream = new MemoryStream();
		ZipHelper.ᜀ(source, memoryStream, CompressionMethod.Stored);
		// The saved size is the ZipHelper output length, not the length of numArray.
		writer.Write((int)memoryStream.Length);
		writer.Write((byte)0);
		writer.Write((byte)254);
		// GetBuffer can be longer than the written data, so the length bounds the copy.
		writer.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
		memoryStream.Close();
		source.Close();
	}

	private class BlipDataReader
	{
		private readonly BinaryReader reader;

		private readonly int startPosition;

		internal BlipDataReader(BinaryReader reader, int startPosition)
		{
			this.reader = reader;
			this.startPosition = startPosition;
		}

		internal byte[] Decompress()
		{
			this.reader.BaseStream.Position = this.startPosition;
			int uncompressedSize = this.reader.ReadInt32();
			int boundsLeft = this.reader.ReadInt32();
			int boundsTop = this.reader.ReadInt32();
			int boundsRight = this.reader.ReadInt32();
			int boundsBottom = this.reader.ReadInt32();
			int sizeX = this.reader.ReadInt32();
			int sizeY = this.reader.ReadInt32();
			BlipHeader.ᜀ(boundsLeft, boundsTop, boundsRight, boundsBottom, sizeX, sizeY);
			int savedSize = this.reader.ReadInt32();
			// A non-positive saved size means no payload, and null is returned before the marker
			// bytes are read.
			if (savedSize <= 0)
			{
				return null;
			}
			EscherBlipCompression escherBlipCompression = (EscherBlipCompression)this.reader.ReadByte();
			// The second marker byte is read only to move past it.
			this.reader.ReadByte();
			Stream stream = this.reader.BaseStream;
			if (stream.CanSeek)
			{
				// Clamps to the bytes left, so 500 requested with 200 remaining reads 200; Max
				// guards a position past the end.
				savedSize = (int)Math.Min((long)savedSize, Math.Max(0L, stream.Length - stream.Position));
			}
			byte[] numArray = this.reader.ReadBytes(savedSize);
			if (escherBlipCompression == EscherBlipCompression.Deflate)
			{
				try
				{
					// Any exception during expansion is replaced by the result of
					// ArgumentGuard.ᜂ(), so decoding failures do not propagate.
					numArray = ZipHelper.ᜀ(numArray, uncompressedSize, CompressionMethod.Stored);
				}
				catch (Exception)
				{
					numArray = ArgumentGuard.ᜂ();
				}
				return numArray;
			}
			// Compression values other than Deflate and None throw.
			if (escherBlipCompression != EscherBlipCompression.None)
			{
				throw new InvalidOperationException(ColumnCollection.b("", 17));
			}
			return numArray;
		}
	}
}
