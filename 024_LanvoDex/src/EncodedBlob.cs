/*
 * Wraps a raw byte run copied verbatim from a reader. ReadBlob reads the record's headers to
 * measure its length, rewinds, and copies exactly that many bytes. WriteTo emits them unchanged,
 * Size is the copied length and Align adds no padding.
 */
using System;
using LanvoDex.Actions;

internal class EncodedBlob : BlobBase
{
	private byte[] data;

	private EncodedBlob()
	{
	}

	public override int Size
	{
		get
		{
			return this.data.Length;
		}
	}

	public override int Align(int offset)
	{
		return offset;
	}

	public override void WriteTo(ByteSink sink)
	{
		sink.afee(this.data);
	}

	public static EncodedBlob ReadBlob(PositionedReader reader)
	{
		EncodedBlob blob = new EncodedBlob();
		// Measuring moves the stream, so the start is saved and restored before the bytes are
		// copied.
		long position = reader.BaseStream().Position;
		int size = EncodedBlob.MeasureSize(reader);
		reader.BaseStream().Position = position;
		blob.data = reader.ReadBytes(size);
		return blob;
	}

	private static int MeasureSize(PositionedReader reader)
	{
		long position = reader.BaseStream().Position;
		short header = reader.ReadInt16();
		// The low seven bits of the header pick the body layout, and bit 7 flags an extra trailer
		// section.
		int kind = (int)(header & 127);
		bool hasTrailer = (header & 128) > 0;
		int size = EncodedBlob.GetBodySize(reader, kind);
		if (hasTrailer)
		{
			// The trailer count sits right after the body, so the reader jumps there from the
			// start. Example: kind 0 with count 5 gives 7 bytes, and a trailer count of 2 adds 1 +
			// 6 for 14.
			reader.BaseStream().Position = position + (long)size;
			size += EncodedBlob.GetTrailerSize(reader);
		}
		return size;
	}

	private static int GetBodySize(PositionedReader reader, int kind)
	{
		switch (kind)
		{
		case 0:
			return EncodedBlob.GetByteArraySize(reader);
		case 1:
			return EncodedBlob.GetShortArraySize(reader);
		default:
			throw new InvalidOperationException(PdfNamedAction.b("皡䅦摨ٺପ一೒㵔", 10));
		}
	}

	private static int GetByteArraySize(PositionedReader reader)
	{
		short count = reader.ReadInt16();
		return 2 + (int)count;
	}

	private static int GetShortArraySize(PositionedReader reader)
	{
		short count = reader.ReadInt16();
		return 2 + (int)(count * 2);
	}

	private static int GetTrailerSize(PositionedReader reader)
	{
		short count = reader.ReadInt16();
		return 1 + (int)(count * 3);
	}
}
