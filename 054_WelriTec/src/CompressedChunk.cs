/*
 * Holds a GUID-keyed image payload whose codec, detected from the bytes themselves, must be JPEG,
 * PNG or DIB. Built from a byte array, it keeps the data directly. Read from a stream, it only
 * records where the payload sits, and SegmentReader loads it the first time Data is read. Writing
 * forces that load first and then emits DIB data without its first 14 bytes.
 */
using System;
using System.IO;

using WelriTec;

internal partial class CompressedChunk: GuidKeyedRecord
{
	internal CompressedChunk()
	{}

	internal CompressedChunk(Guid id, byte[] data, SymbolCode3 kind):
		base(id)
	{
		int key = 5;
		juv = kind;
		// The codec comes from inspecting the data, not from the kind argument.
		Type = this.MapToType(BlobCodec.jli(data));
		Codec type = Type;
		switch (type)
		{
		case Codec.Jpeg:
		case Codec.Png:
		case Codec.Dib:
			juu = data;
			return;
		}
		// Any other detected codec is rejected, so no chunk exists with an unsupported Type.
		throw new InvalidOperationException(BookmarkStart.b("", key));
	}

	protected override void ReadData(BinaryReader reader)
	{
		int start = (int)reader.BaseStream.Position;
		Read(reader);
		juv = (SymbolCode3)reader.ReadByte();
		int headerLength = (int)reader.BaseStream.Position - start;
		// The payload length is the record's declared size minus the bytes consumed by Read and
		// the kind byte.
		int length = fpw().tib() - headerLength;
		jut = new CompressedChunk.SegmentReader(reader, (int)reader.BaseStream.Position, length, Type);
		// Jumps past the whole record so the next read starts after it, leaving the payload unread
		// until Data asks for it.
		reader.BaseStream.Position = (long)(start + fpw().tib());
	}

	protected override void WriteData(BinaryWriter writer)
	{
		// Reading Data first ensures a lazily loaded payload is in memory before it is written.
		juu = Data;
		this.Write(writer);
		writer.Write((byte)juv);
		if (Type != Codec.Dib)
		{
			writer.Write(juu);
			return;
		}
		writer.Write(juu, 14, juu.Length - 14);
	}

	internal override byte[] Data
	{
		get
		{
			if (juu == null && jut != null)
			{
				juu = jut.ReadPayload();
			}
			return juu;
		}
	}

	internal override SymbolCode3 Kind
	{
		get { return juv; }
	}

	private partial class SegmentReader
	{
		internal SegmentReader(BinaryReader reader, int offset, int length, Codec type)
		{
			juw = reader;
			jux = offset;
			juy = length;
			juz = type;
		}

		internal byte[] ReadPayload()
		{
			// Seeks back to the saved offset, so the shared reader's position is moved by every
			// lazy load.
			juw.BaseStream.Position = (long)jux;
			if (juz == Codec.Dib)
			{
				return BlobCodec.jll(juw, juy);
			}
			return juw.ReadBytes(juy);
		}
	}
}
