/*
 * Rebuilds a table of glyph-like records from three packed input streams and emits it along with a
 * table of offsets. WriteEmbeddedPayload loops over the glyph stream, and ReadGlyph chooses the
 * simple or composite decoder from a peeked contour count. Coordinates and counts come from the
 * glyph stream, instruction push values come from the push stream, and instruction bytes come from
 * the code stream. All three readers advance together record by record, so the order of reads must
 * stay as it is.
 */
using System.IO;
using LanvoDex.Actions;

internal class PdfPayloadCodec
{
	public static void WriteEmbeddedPayload(PdfObjectWriter writer, byte[] glyphData, byte[] pushData, byte[] codeData, PdfPageWriter pageWriter)
	{
		DecodedRecord record = default(DecodedRecord);
		using (MemoryStream glyphStream = new MemoryStream(glyphData))
		{
			using (MemoryStream pushStream = new MemoryStream(pushData))
			{
				using (MemoryStream codeStream = new MemoryStream(codeData))
				{
					ByteReader2 glyphReader = new ByteReader2(glyphStream);
					ByteReader2 pushReader = new ByteReader2(pushStream);
					ByteReader2 codeReader = new ByteReader2(codeStream);
					using (MemoryStream output = new MemoryStream())
					{
						OutputWriter outputWriter = new OutputWriter(output);
						GridLayoutBuilder offsets = new GridLayoutBuilder();
						// The offset is recorded before each record, and each record is padded to
						// 4 bytes. This gives N+1 offsets for N records, and an empty record
						// yields two equal offsets.
						while (glyphStream.Position < glyphStream.Length)
						{
							offsets.Cells.Add((int)output.Position);
							record = PdfPayloadCodec.ReadGlyph(codeReader, pushReader, glyphReader);
							if (!record.IsEmpty())
							{
								record.WriteTo(outputWriter);
							}
							StringUtil.Align(output, 4);
						}
						offsets.Cells.Add((int)output.Position);
						offsets.ComputeWidths();
						// Enabled is read only after ComputeWidths has run over all the offsets.
						pageWriter.SetLongFormat(offsets.Enabled);
						writer.AddTable(PdfNamedAction.b("", 8), output.ToArray());
						writer.AddTable(PdfNamedAction.b("", 8), offsets.ToByteArray());
					}
				}
			}
		}
	}

	private static DecodedRecord ReadGlyph(ByteReader2 codeReader, ByteReader2 pushReader, ByteReader2 glyphReader)
	{
		short contourCount = glyphReader.ReadInt16();
		// The contour count is only peeked here: the stream is rewound 2 bytes so the chosen
		// decoder reads it again.
		glyphReader.GetStream().Position -= 2L;
		if (contourCount >= 0)
		{
			return PdfPayloadCodec.ReadSimpleGlyph(glyphReader, pushReader, codeReader);
		}
		return PdfPayloadCodec.ReadCompositeGlyph(glyphReader, pushReader, codeReader);
	}

	private static DecodedRecord ReadCompositeGlyph(ByteReader2 glyphReader, ByteReader2 pushReader, ByteReader2 codeReader)
	{
		short contourCount = glyphReader.ReadInt16();
		BlockHeader header = new BlockHeader();
		header.ContourCount = contourCount;
		header.XMin = glyphReader.ReadInt16();
		header.YMin = glyphReader.ReadInt16();
		header.XMax = glyphReader.ReadInt16();
		header.YMax = glyphReader.ReadInt16();
		header.ReadComponents(glyphReader);
		// Composite records carry instruction data only when their component flags request it.
		if (header.HasInstructions)
		{
			header.Instructions = PdfPayloadCodec.ReadInstructions(glyphReader, pushReader, codeReader);
		}
		return header;
	}

	private static DecodedRecord ReadSimpleGlyph(ByteReader2 glyphReader, ByteReader2 pushReader, ByteReader2 codeReader)
	{
		short contourCount = glyphReader.ReadInt16();
		SegmentIndex glyph = new SegmentIndex();
		// The count 32767 is a marker that an explicit count and bounding box follow. Otherwise
		// the bounds are derived from the points further down.
		bool hasBounds = contourCount == 32767;
		if (hasBounds)
		{
			glyph.ContourCount = glyphReader.ReadInt16();
			glyph.XMin = glyphReader.ReadInt16();
			glyph.YMin = glyphReader.ReadInt16();
			glyph.XMax = glyphReader.ReadInt16();
			glyph.YMax = glyphReader.ReadInt16();
		}
		else
		{
			glyph.ContourCount = contourCount;
		}
		// A zero or negative count yields a header-only record with no points and no instructions.
		if (glyph.ContourCount <= 0)
		{
			return glyph;
		}
		IntList endPoints = new IntList((int)glyph.ContourCount);
		int lastPoint = 0;
		for (int i = 0; i < glyph.ContourCount; i++)
		{
			// End points are stored as cumulative deltas. For example, deltas 3 and 4 give end
			// points 3 and 7, so pointCount is 8.
			lastPoint += PdfPayloadCodec.Read255UShort(glyphReader);
			endPoints.Add(lastPoint);
		}
		int pointCount = lastPoint + 1;
		// One flag byte is read per point, and all flags come before any coordinates.
		byte[] flags = glyphReader.ReadBytes(pointCount);
		glyph.Points = new CurvePoint[pointCount];
		int x = 0;
		int y = 0;
		for (int i = 0; i < pointCount; i++)
		{
			HeaderInfo info = HeaderInfo.Create(glyphReader, flags[i]);
			// Coordinates are deltas, so x and y hold running absolute positions.
			x += info.OffsetX;
			y += info.OffsetY;
			CurvePoint point = new CurvePoint(info.OffsetX, info.OffsetY, x, y, info.IsEnabled, endPoints.Contains(i));
			glyph.Points[i] = point;
		}
		if (!hasBounds)
		{
			glyph.ComputeBounds();
		}
		glyph.Instructions = PdfPayloadCodec.ReadInstructions(glyphReader, pushReader, codeReader);
		return glyph;
	}

	private static byte[] ReadInstructions(ByteReader2 glyphReader, ByteReader2 pushReader, ByteReader2 codeReader)
	{
		// Both counts come from the glyph stream, while the data they size comes from the push and
		// code streams.
		ushort pushCount = PdfPayloadCodec.Read255UShort(glyphReader);
		ushort codeSize = PdfPayloadCodec.Read255UShort(glyphReader);
		using (MemoryStream memoryStream = new MemoryStream())
		{
			OutputWriter outputWriter = new OutputWriter(memoryStream);
			short[] pushValues = PdfPayloadCodec.ReadPushData(pushReader, pushCount);
			ArrayCodec.Encode(outputWriter, pushValues);
			byte[] code = codeReader.ReadBytes((int)codeSize);
			outputWriter.Write(code, 0, code.Length);
			return memoryStream.ToArray();
		}
	}

	private static short[] ReadPushData(ByteReader2 reader, ushort count)
	{
		short[] values = new short[(int)count];
		int index = 0;
		while (index < count)
		{
			short code = reader.ReadByte();
			// Code 251 expands to three values around the value two positions back. With [a, b]
			// already read and the next value v, the result is a, v, a. It needs at least two
			// earlier values and room for three.
			if (code == 251)
			{
				if (index < 2 || index + 3 > count)
				{
					throw new InvalidDataException();
				}
				short repeated = values[index - 2];
				values[index++] = repeated;
				values[index++] = PdfPayloadCodec.Read255Short(reader);
				values[index++] = repeated;
			}
			else if (code == 252)
			{
				if (index < 2 || index + 5 > count)
				{
					throw new InvalidDataException();
				}
				short repeated = values[index - 2];
				values[index++] = repeated;
				values[index++] = PdfPayloadCodec.Read255Short(reader);
				values[index++] = repeated;
				values[index++] = PdfPayloadCodec.Read255Short(reader);
				values[index++] = repeated;
			}
			else
			{
				// Any other byte is the start of a plain value, so it is pushed back for
				// Read255Short.
				reader.GetStream().Position -= 1L;
				values[index++] = PdfPayloadCodec.Read255Short(reader);
			}
		}
		return values;
	}

	private static ushort Read255UShort(ByteReader2 reader)
	{
		short code = reader.ReadByte();
		// Bytes below 253 are the value itself. For example, 255 followed by 10 gives 263, and 254
		// followed by 10 gives 516.
		switch (code)
		{
		case 253:
			return reader.ReadUInt16();
		case 254:
			return (ushort)(reader.ReadByte() + 506);
		case 255:
			return (ushort)(reader.ReadByte() + 253);
		default:
			return (ushort)code;
		}
	}

	private static short Read255Short(ByteReader2 reader)
	{
		short sign = 1;
		short code = reader.ReadByte();
		// 253 introduces a raw 16-bit value. 250 is a negation prefix, after which 255 and 254 add
		// 250 and 500 to the next byte. For example, 250, 254, 3 gives -503.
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
		if (code == 255)
		{
			value = (short)(reader.ReadByte() + 250);
		}
		else if (code == 254)
		{
			value = (short)(reader.ReadByte() + 500);
		}
		else
		{
			value = code;
		}
		return (short)(value * sign);
	}
}
