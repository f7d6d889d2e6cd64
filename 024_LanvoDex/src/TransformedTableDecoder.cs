/*
 * Rebuilds two output tables from three packed input streams that advance in step: a glyph stream
 * that drives the loop, a code stream and a raw instruction byte stream. WriteOutput reads each
 * block through ReadBlock, which picks the simple or composite path from the signed count at the
 * block's start. Both paths fetch instruction data through ReadInstructions, which draws on all
 * three readers. Each block goes into a 4-byte-aligned buffer, and its start offset goes into an
 * index whose format is passed to the sink.
 */
using System;
using System.IO;

internal class TransformedTableDecoder
{
	public static void WriteOutput(IPdfWriter writer, byte[] glyphData, byte[] codeData, byte[] instructionData, IResultSink sink)
	{
		Block2 block = default(Block2);
		using (MemoryStream glyphStream = new MemoryStream(glyphData))
		using (MemoryStream codeStream = new MemoryStream(codeData))
		using (MemoryStream instructionStream = new MemoryStream(instructionData))
		{
			FontDataReader2 glyphReader = new FontDataReader2(glyphStream);
			FontDataReader2 codeReader = new FontDataReader2(codeStream);
			FontDataReader2 instructionReader = new FontDataReader2(instructionStream);
			using MemoryStream memoryStream = new MemoryStream();
			FontDataWriter dataWriter = new FontDataWriter(memoryStream);
			IndexBuilder index = new IndexBuilder();
			// Every block, even an empty one, records its start offset before it is read, so n
			// blocks plus the closing add yield n+1 offsets; an empty block leaves a zero-length
			// span.
			while (glyphStream.Position < glyphStream.Length)
			{
				index.GetOffsets().Add((int)memoryStream.Position);
				block = ReadBlock(instructionReader, codeReader, glyphReader);
				if (!block.IsEmpty())
				{
					block.WriteTo(dataWriter);
				}
				// Padding after each block keeps every recorded offset a multiple of four.
				StreamPadding.Align(memoryStream, 4);
			}
			index.GetOffsets().Add((int)memoryStream.Position);
			index.Build();
			sink.SetFormat(index.GetFormat());
			writer.AddTable(LanvoDex.Actions.PdfNamedAction.b("", 15), memoryStream.ToArray());
			writer.AddTable(LanvoDex.Actions.PdfNamedAction.b("", 15), index.ToArray());
		}
	}

	private static Block2 ReadBlock(FontDataReader2 instructionReader, FontDataReader2 codeReader, FontDataReader2 glyphReader)
	{
		short count = glyphReader.ReadInt16();
		// The count is only peeked here: the reader is rewound two bytes so the chosen path reads
		// it again as its first value.
		glyphReader.GetStream().Position -= 2L;
		Block2 result = (count >= 0) ? ReadSimple(glyphReader, codeReader, instructionReader) : ReadComposite(glyphReader, codeReader, instructionReader);
		return result;
	}

	private static Block2 ReadComposite(FontDataReader2 glyphReader, FontDataReader2 codeReader, FontDataReader2 instructionReader)
	{
		short num = glyphReader.ReadInt16();
		CompositeBlock composite = new CompositeBlock();
		composite.ContourCount = num;
		composite.XMin = glyphReader.ReadInt16();
		composite.YMin = glyphReader.ReadInt16();
		composite.XMax = glyphReader.ReadInt16();
		composite.YMax = glyphReader.ReadInt16();
		composite.ReadComponents(glyphReader);
		if (composite.HasInstructions)
		{
			composite.Instructions = ReadInstructions(glyphReader, codeReader, instructionReader);
		}
		return composite;
	}

	private static Block2 ReadSimple(FontDataReader2 glyphReader, FontDataReader2 codeReader, FontDataReader2 instructionReader)
	{
		short num = glyphReader.ReadInt16();
		Table2 table = new Table2();
		// The value 32767 marks a block whose real count and bounds follow explicitly; any other
		// value is the count itself, and the bounds are then computed from the points.
		bool hasBounds = num == 32767;
		if (hasBounds)
		{
			table.ContourCount = glyphReader.ReadInt16();
			table.XMin = glyphReader.ReadInt16();
			table.YMin = glyphReader.ReadInt16();
			table.XMax = glyphReader.ReadInt16();
			table.YMax = glyphReader.ReadInt16();
		}
		else
		{
			table.ContourCount = num;
		}
		if (table.ContourCount <= 0)
		{
			return table;
		}
		IntList2 endPoints = new IntList2((int)table.ContourCount);
		int lastPoint = 0;
		// End points are running sums of UInt255 deltas, starting from zero: deltas 3 and 4 give
		// end points 3 and 7, so pointCount is 8.
		for (int i = 0; i < table.ContourCount; i++)
		{
			lastPoint += ReadUInt255(glyphReader);
			endPoints.Add(lastPoint);
		}
		int pointCount = lastPoint + 1;
		// One flag byte per point; a short read is rejected rather than indexed past its end.
		byte[] flags = glyphReader.ReadBytes(pointCount);
		if (flags == null || flags.Length < pointCount)
		{
			throw new InvalidDataException();
		}
		table.Points = new GlyphPoint[pointCount];
		int x = 0;
		int y = 0;
		for (int i = 0; i < pointCount; i++)
		{
			PointTriplet triplet = PointTriplet.Read(glyphReader, flags[i]);
			x += triplet.DeltaX;
			y += triplet.DeltaY;
			GlyphPoint point = new GlyphPoint(triplet.DeltaX, triplet.DeltaY, x, y, triplet.OnCurve, endPoints.Contains(i));
			table.Points[i] = point;
		}
		if (!hasBounds)
		{
			table.ComputeBounds();
		}
		table.Instructions = ReadInstructions(glyphReader, codeReader, instructionReader);
		return table;
	}

	private static byte[] ReadInstructions(FontDataReader2 glyphReader, FontDataReader2 codeReader, FontDataReader2 instructionReader)
	{
		// The first count is the number of codes taken from the code stream, and the second is the
		// number of raw bytes taken from the instruction stream. The re-encoded codes come first
		// in the result, followed by those raw bytes.
		ushort codeCount = ReadUInt255(glyphReader);
		ushort byteCount = ReadUInt255(glyphReader);
		using MemoryStream memoryStream = new MemoryStream();
		FontDataWriter dataWriter = new FontDataWriter(memoryStream);
		short[] codes = ReadCodes(codeReader, codeCount);
		DataCodec.Encode(dataWriter, codes);
		byte[] array = instructionReader.ReadBytes((int)byteCount);
		dataWriter.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}

	private static short[] ReadCodes(FontDataReader2 reader, ushort count)
	{
		short[] array = new short[count];
		int num = 0;
		while (num < count)
		{
			short code = reader.ReadByte();
			// Marker 251 expands to three values (the value two slots back, a new value, that
			// value again). With [10, 20] already read, 251 followed by 5 gives [10, 20, 10, 5,
			// 10]. It needs two earlier values and room for three more.
			if (code == 251)
			{
				if (num < 2 || count - num < 3)
				{
					throw new InvalidDataException();
				}
				short repeated = array[num - 2];
				array[num++] = repeated;
				array[num++] = ReadPacked(reader);
				array[num++] = repeated;
			}
			else if (code == 252)
			{
				if (num < 2 || count - num < 5)
				{
					throw new InvalidDataException();
				}
				short repeated = array[num - 2];
				array[num++] = repeated;
				array[num++] = ReadPacked(reader);
				array[num++] = repeated;
				array[num++] = ReadPacked(reader);
				array[num++] = repeated;
			}
			else
			{
				// For any other byte, the reader steps back so ReadPacked sees that byte as its
				// own lead byte.
				reader.GetStream().Position -= 1L;
				array[num++] = ReadPacked(reader);
			}
		}
		return array;
	}

	private static ushort ReadUInt255(FontDataReader2 reader)
	{
		// With lead byte 255 followed by 7, the result is 260. With 254 followed by 7, it is 513.
		// With 253, the next two bytes are read as the value.
		short num = reader.ReadByte();
		switch (num)
		{
		case 253:
			return reader.ReadUInt16();
		case 254:
			return (ushort)(reader.ReadByte() + 506);
		case 255:
			return (ushort)(reader.ReadByte() + 253);
		default:
			return (ushort)num;
		}
	}

	private static short ReadPacked(FontDataReader2 reader)
	{
		short sign = 1;
		short code = reader.ReadByte();
		// The two-byte escape is recognised only as the first byte. After a 250 sign prefix, a 253
		// falls to the default case and is used as the value itself.
		if (code == 253)
		{
			return reader.ReadInt16();
		}
		if (code == 250)
		{
			sign = -1;
			code = reader.ReadByte();
		}
		short value;
		switch (code)
		{
		case 255:
			value = (short)(reader.ReadByte() + 250);
			break;
		case 254:
			value = (short)(reader.ReadByte() + 250 * 2);
			break;
		default:
			value = code;
			break;
		}
		return (short)(value * sign);
	}
}
