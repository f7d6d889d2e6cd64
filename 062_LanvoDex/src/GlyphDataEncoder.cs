/*
 * Rebuilds glyph outline data from three parallel packed byte streams: a glyph stream of per-glyph
 * headers, counts and point data, a push stream of packed instruction arguments, and a code stream
 * of raw instruction bytes. Encode reads records one after another until the glyph stream is
 * exhausted, writes each non-empty record to a new buffer padded to four bytes, and collects each
 * record's starting offset. The three readers advance together, so records must be read strictly
 * in order. The output buffer and the offset table are stored as two tables, and the head table's
 * location format is set from the offset sampling.
 */
using System.IO;
using LanvoDex.Actions;

internal class GlyphDataEncoder
{
	public static void Encode(FontTableSet tables, byte[] glyphData, byte[] pushData, byte[] codeData, HeadTable head)
	{
		GlyphRecord glyph = null;
		using (MemoryStream glyphStream = new MemoryStream(glyphData))
		{
			using (MemoryStream pushStream = new MemoryStream(pushData))
			{
				using (MemoryStream codeStream = new MemoryStream(codeData))
				{
					BigEndianReader2 glyphReader = new BigEndianReader2(glyphStream);
					BigEndianReader2 pushReader = new BigEndianReader2(pushStream);
					BigEndianReader2 codeReader = new BigEndianReader2(codeStream);
					using (MemoryStream output = new MemoryStream())
					{
						BigEndianWriter writer = new BigEndianWriter(output);
						SampleBuffer locations = new SampleBuffer();
						while (glyphStream.Position < glyphStream.Length)
						{
							// The offset is recorded before writing, so an empty record gets the
							// same offset as the next one; the extra entry after the loop closes
							// the last record, giving n+1 offsets for n records.
							locations.GetSamples().Add((int)output.Position);
							glyph = ReadGlyph(codeReader, pushReader, glyphReader);
							if (!glyph.IsEmpty())
							{
								glyph.Write(writer);
							}
							StreamHelper.PadStreamToAlignment(output, 4);
						}
						locations.GetSamples().Add((int)output.Position);
						locations.Finish();
						head.SetShortLocFormat(locations.GetEnabled());
						tables.SetTable(PdfNamedAction.DecryptString("", 13), output.ToArray());
						tables.SetTable(PdfNamedAction.DecryptString("", 13), locations.GetBytes());
					}
				}
			}
		}
	}

	private static GlyphRecord ReadGlyph(BigEndianReader2 codeReader, BigEndianReader2 pushReader, BigEndianReader2 glyphReader)
	{
		short contourCount = glyphReader.ReadInt16();
		// This only peeks at the count: rewinding two bytes lets the chosen reader read the same
		// value again as its own first field.
		glyphReader.BaseStream().Position -= 2L;
		if (contourCount >= 0)
		{
			return ReadSimpleGlyph(glyphReader, pushReader, codeReader);
		}
		return ReadCompositeGlyph(glyphReader, pushReader, codeReader);
	}

	private static GlyphRecord ReadCompositeGlyph(BigEndianReader2 glyphReader, BigEndianReader2 pushReader, BigEndianReader2 codeReader)
	{
		short kind = glyphReader.ReadInt16();
		CompositeGlyph glyph = new CompositeGlyph();
		glyph.Kind = kind;
		glyph.Offset = glyphReader.ReadInt16();
		glyph.Length = glyphReader.ReadInt16();
		glyph.Flags = glyphReader.ReadInt16();
		glyph.Extra = glyphReader.ReadInt16();
		glyph.ReadBody(glyphReader);
		if (glyph.HasExtra)
		{
			glyph.Data = ReadInstructions(glyphReader, pushReader, codeReader);
		}
		return glyph;
	}

	private static GlyphRecord ReadSimpleGlyph(BigEndianReader2 glyphReader, BigEndianReader2 pushReader, BigEndianReader2 codeReader)
	{
		short contourCount = glyphReader.ReadInt16();
		GlyphTable glyph = new GlyphTable();
		// The value 32767 means five explicit header fields follow; any other value is the contour
		// count itself, and the bounds are then computed from the points.
		bool hasBounds = contourCount == 32767;
		if (hasBounds)
		{
			glyph.Kind = glyphReader.ReadInt16();
			glyph.Offset = glyphReader.ReadInt16();
			glyph.Length = glyphReader.ReadInt16();
			glyph.Flags = glyphReader.ReadInt16();
			glyph.Extra = glyphReader.ReadInt16();
		}
		else
		{
			glyph.Kind = contourCount;
		}
		// Zero contours yields a record with no points and no instructions read.
		if (glyph.Kind <= 0)
		{
			return glyph;
		}
		IntArrayList endPoints = new IntArrayList((int)glyph.Kind);
		int lastEndPoint = 0;
		for (int i = 0; i < glyph.Kind; i++)
		{
			// End points are stored as deltas, so the deltas 3 and 4 give end points 3 and 7 and a
			// point count of 8.
			lastEndPoint += ReadPackedUInt16(glyphReader);
			endPoints.Add(lastEndPoint);
		}
		int pointCount = lastEndPoint + 1;
		byte[] pointFlags = glyphReader.ReadByteArray(pointCount);
		glyph.Glyphs = new ShapeBounds[pointCount];
		int x = 0;
		int y = 0;
		for (int i = 0; i < pointCount; i++)
		{
			PointTriplet triplet = PointTriplet.Read(glyphReader, pointFlags[i]);
			// Each triplet holds coordinate deltas, which are summed into absolute positions; a
			// point is marked as a contour end when its index is in the end-point list.
			x += triplet.Offset;
			y += triplet.Length;
			ShapeBounds point = new ShapeBounds(triplet.Offset, triplet.Length, x, y, triplet.IsCompressed, endPoints.Contains(i));
			glyph.Glyphs[i] = point;
		}
		if (!hasBounds)
		{
			glyph.ComputeBounds();
		}
		glyph.Payload = ReadInstructions(glyphReader, pushReader, codeReader);
		return glyph;
	}

	private static byte[] ReadInstructions(BigEndianReader2 glyphReader, BigEndianReader2 pushReader, BigEndianReader2 codeReader)
	{
		// Both counts come from the glyph stream, while the values they count are read from the
		// push and code streams.
		ushort pushCount = ReadPackedUInt16(glyphReader);
		ushort codeSize = ReadPackedUInt16(glyphReader);
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BigEndianWriter writer = new BigEndianWriter(memoryStream);
			short[] pushValues = ReadPushValues(pushReader, pushCount);
			SymbolEncoder.Encode(writer, pushValues);
			byte[] code = codeReader.ReadByteArray((int)codeSize);
			writer.WriteBytes(code, 0, code.Length);
			return memoryStream.ToArray();
		}
	}

	private static short[] ReadPushValues(BigEndianReader2 reader, ushort count)
	{
		short[] values = new short[(int)count];
		int index = 0;
		while (index < count)
		{
			short code = reader.ReadByteValue();
			// Code 251 expands to three values A, x, A, where A is the value two places back;
			// after 7, 9 and then 251 with 5, the list continues 7, 5, 7. Code 252 does the same
			// with five values.
			if (code == 251)
			{
				// At least two earlier values are needed for the repeat, and there must be room
				// for all the values the code expands to.
				if (index < 2 || count - index < 3)
				{
					throw new InvalidDataException();
				}
				short repeated = values[index - 2];
				values[index++] = repeated;
				values[index++] = ReadPackedInt16(reader);
				values[index++] = repeated;
			}
			else if (code == 252)
			{
				if (index < 2 || count - index < 5)
				{
					throw new InvalidDataException();
				}
				short repeated = values[index - 2];
				values[index++] = repeated;
				values[index++] = ReadPackedInt16(reader);
				values[index++] = repeated;
				values[index++] = ReadPackedInt16(reader);
				values[index++] = repeated;
			}
			else
			{
				// Any other byte starts a plain packed value, so it is given back to be read again
				// as that value's first byte.
				reader.BaseStream().Position -= 1L;
				values[index++] = ReadPackedInt16(reader);
			}
		}
		return values;
	}

	private static ushort ReadPackedUInt16(BigEndianReader2 reader)
	{
		short code = reader.ReadByteValue();
		// Code 253 takes the next two bytes whole; 255 adds 253 to the next byte and 254 adds 506,
		// so 255 then 10 gives 263, and codes below 253 stand for themselves.
		switch (code)
		{
			case 253:
				return reader.ReadUInt16();
			case 254:
				return (ushort)(reader.ReadByteValue() + 506);
			case 255:
				return (ushort)(reader.ReadByteValue() + 253);
		}
		return (ushort)code;
	}

	private static short ReadPackedInt16(BigEndianReader2 reader)
	{
		short code = reader.ReadByteValue();
		if (code == 253)
		{
			return reader.ReadInt16();
		}
		short sign = 1;
		// A leading 250 negates the value that follows, so the bytes 250, 254, 3 give -(3 + 500) =
		// -503.
		if (code == 250)
		{
			sign = -1;
			code = reader.ReadByteValue();
		}
		short value;
		if (code == 255 || code == 254)
		{
			short next = reader.ReadByteValue();
			int multiplier = code == 255 ? 1 : 2;
			value = (short)(next + 250 * multiplier);
		}
		else
		{
			value = code;
		}
		return (short)(value * sign);
	}
}
