/*
 * Captures one variable-length binary record as raw bytes. Read measures the record by walking its
 * count fields, rewinds to where the record began, and then reads that many bytes into data. The
 * three overrides report data's length, return their argument unchanged, and pass data to the
 * sink's tfb.
 */
using System;
using System.Diagnostics.CodeAnalysis;

sealed class PackedBuffer : ElementFactory
{
	byte[] data;

	PackedBuffer()
	{
	}

	public override int __n4e07408562bedb8b60ce05c1() => data.Length;

	public override int __n4e07408562bedb8b60ce05c1(int value) => value;

	public override void __n4e07408562bedb8b60ce05c1(BlockSink sink) => sink.tfb(data);

	public static PackedBuffer Read(StreamBinaryReader reader)
	{
		var buffer = new PackedBuffer();
		long start = reader.BaseStream().Position;
		int length = MeasureLength(reader);
		reader.BaseStream().Position = start;
		buffer.data = reader.ReadBytes(length);
		return buffer;
	}

	private static int MeasureLength(StreamBinaryReader reader)
	{
		long start = reader.BaseStream().Position;
		short header = reader.ReadInt16();
		// The low seven bits of the header choose the body kind, and bit 0x80 says that a triplet
		// count follows. For example, kind 1 with count 3 measures 8 bytes, and a triplet count of
		// 2 adds 7, giving 15.
		int kind = header & 0x7f;
		bool hasTriplets = (header & 0x80) != 0;
		int length = MeasureBody(reader, kind);
		if (hasTriplets)
		{
			// The triplet count is read at the record start plus the body length, where the start
			// is taken before the header.
			reader.BaseStream().Position = start + length;
			length += MeasureTriplets(reader);
		}
		return length;
	}

	private static int MeasureBody(StreamBinaryReader reader, int kind)
	{
		switch (kind)
		{
			case 0:
				return MeasureBytes(reader);
			case 1:
				return MeasureShorts(reader);
		}
		// Kinds other than 0 and 1 have no measuring rule, so reading stops with an exception.
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
	}

	private static int MeasureBytes(StreamBinaryReader reader)
	{
		short count = reader.ReadInt16();
		return 2 + count;
	}

	private static int MeasureShorts(StreamBinaryReader reader)
	{
		short count = reader.ReadInt16();
		return 2 + count * 2;
	}

	private static int MeasureTriplets(StreamBinaryReader reader)
	{
		short count = reader.ReadInt16();
		return 1 + count * 3;
	}
}
