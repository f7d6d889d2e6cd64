/*
 * Rebuilds two tables from three encoded byte arrays. WriteStreams walks the first array record by
 * record, and read picks one of two decoders from the sign of each record's leading 16-bit value.
 * The decoders take point and flag data from the first array, values decoded by readPushData from
 * the second, and raw code bytes from the third, so all three readers advance together and must
 * stay in step. Each record's start position in the output is kept in a GlyphLocator, and the
 * output and that offset list are added to pdfReader as "/glyf" and "/loca".
 */
using System;
using System.IO;

internal class DocumentStreamWriter
{
	public DocumentStreamWriter()
	{
	}

	public static void WriteStreams(ObjectTable2 pdfReader, byte[] glyf, byte[] locationTable, byte[] outGlyfs, Registry2 base_font)
	{
		using (MemoryStream fontStream = new MemoryStream(glyf))
		using (MemoryStream mappingStream = new MemoryStream(locationTable))
		using (MemoryStream indexStream = new MemoryStream(outGlyfs))
		{
			DataReader fontReader = new DataReader(fontStream);
			DataReader mappingReader = new DataReader(mappingStream);
			DataReader indexReader = new DataReader(indexStream);
			using (MemoryStream destStream = new MemoryStream())
			{
				OutputWriter binWriter = new OutputWriter(destStream);
				GlyphLocator scWriteTableDirectory = new GlyphLocator();
				Packet glyfLocation;
				// The loop ends only when the first stream is used up; the other two streams are
				// read only as far as the records ask.
				while (fontStream.Position < fontStream.Length)
				{
					// The offset is taken before the record is written, so each entry marks where
					// that record's bytes begin in the output.
					scWriteTableDirectory.GetOffsets().Add((int)destStream.Position);
					glyfLocation = read(indexReader, mappingReader, fontReader);
					//don't write empty glyphs
					if (!glyfLocation.IsZero())
						glyfLocation.WriteTo(binWriter);
					// Runs after every record, written or skipped, so the next offset is taken
					// only after this adjustment of the output stream.
					CommonHelpers.SeekOrExtendStream(destStream, 4);
				}

				//add the end offset, needed to calculate the length of the last glyph
				scWriteTableDirectory.GetOffsets().Add((int)destStream.Position);
				scWriteTableDirectory.UpdateCount();

				// Called after the end offset is added and UpdateCount has run, so the format is
				// taken from the complete offset list.
				base_font.SetIndexFormat(scWriteTableDirectory.GetIndexFormat());

				pdfReader.AddEntry("/glyf", destStream.ToArray());
				pdfReader.AddEntry("/loca", scWriteTableDirectory.ToBytes());
			}
		}
	}

	/// <summary>
	/// Peeks the first 16-bit value and rewinds two bytes so the chosen decoder reads it again as
	/// its own first field; zero and positive values go to readGlyfRec, negative ones to
	/// readGlyfLocation.
	/// </summary>
	private static Packet read(DataReader outputIndexReader, DataReader locaMappingReader, DataReader fontReader)
	{
		Packet glyfLocation;

		short startRead = fontReader.ReadInt16();
		fontReader.GetBaseStream().Position -= 2;

		if (startRead >= 0)
		{
			glyfLocation = readGlyfRec(fontReader, locaMappingReader, outputIndexReader);
		}
		else
		{
			glyfLocation = readGlyfLocation(fontReader, locaMappingReader, outputIndexReader);
		}

		return glyfLocation;
	}

	/// <summary>
	/// Reads five 16-bit fields in fixed order, the first being the peeked negative value, then
	/// lets ReadExtra consume more of the same stream; HasHeader is checked only after that.
	/// </summary>
	private static Packet readGlyfLocation(DataReader fontReader, DataReader locaMappingReader, DataReader outputIndexReader)
	{
		short numberOfContours = fontReader.ReadInt16();
		ImageRecord2 glyfLocation = new ImageRecord2();
		glyfLocation.status = numberOfContours;
		glyfLocation.offset = fontReader.ReadInt16();
		glyfLocation.mode = fontReader.ReadInt16();
		glyfLocation.level = fontReader.ReadInt16();
		glyfLocation.extra = fontReader.ReadInt16();
		glyfLocation.ReadExtra(fontReader);
		if (glyfLocation.HasHeader)
		{
			glyfLocation.Header = readInstructions(fontReader, locaMappingReader, outputIndexReader);
		}

		return glyfLocation;
	}

	/// <summary>
	/// A leading 32767 means the count and four more 16-bit fields follow explicitly; any other
	/// value is itself the count, and UpdateBounds is called after the points instead. A count of
	/// zero gives no points and no instruction block.
	/// </summary>
	private static Packet readGlyfRec(DataReader fontReader, DataReader locaMappingReader, DataReader indexReader)
	{
		short numberOfContours = fontReader.ReadInt16();
		GlyphTable3 glyph = new GlyphTable3();
		bool hasBounds = numberOfContours == 32767;

		if (!hasBounds)
		{
			glyph.status = numberOfContours;
		}
		else
		{
			glyph.status = fontReader.ReadInt16();
			glyph.offset = fontReader.ReadInt16();
			glyph.mode = fontReader.ReadInt16();
			glyph.level = fontReader.ReadInt16();
			glyph.extra = fontReader.ReadInt16();
		}

		if (glyph.status > 0)
		{
			IntList endPoints = new IntList((int)glyph.status);
			int lastPoint = 0;
			// End points are running sums of deltas: deltas 3 and 4 give end points 3 and 7, so
			// the point count is 8.
			for (int contour = 0; contour < glyph.status; contour++)
			{
				lastPoint += read255UShort(fontReader);
				endPoints.Add(lastPoint);
			}

			int pointCount = lastPoint + 1;
			byte[] flags = fontReader.ReadBytes(pointCount);
			// A shorter flag array than requested is treated as truncated input and rejected.
			if (flags.Length < pointCount)
			{
				throw new InvalidOperationException();
			}
			glyph.Glyphs = new RenderOptions4[pointCount];
			int x = 0;
			int y = 0;
			// Deltas accumulate into absolute x and y; a point is marked as closing a contour when
			// its index is among the end points.
			for (int n = 0; n < pointCount; n++)
			{
				BlockInfo point = BlockInfo.Read(fontReader, flags[n]);
				x += point.DeltaX;
				y += point.DeltaY;
				glyph.Glyphs[n] = new RenderOptions4(point.DeltaX, point.DeltaY, x, y, point.OnCurve, endPoints.Contains(n));
			}

			if (!hasBounds)
			{
				glyph.UpdateBounds();
			}
			glyph.Instructions = readInstructions(fontReader, locaMappingReader, indexReader);
		}

		return glyph;
	}

	/// <summary>
	/// Reads two counts from the first stream, decodes that many values from the second and writes
	/// them with ShortArrayCodec, then appends exactly the counted number of raw bytes from the
	/// third.
	/// </summary>
	private static byte[] readInstructions(DataReader fontReader, DataReader locaMappingReader, DataReader indexReader)
	{
		ushort pushCount = read255UShort(fontReader);
		ushort codeSize = read255UShort(fontReader);
		byte[] result;
		using (MemoryStream stream = new MemoryStream())
		{
			OutputWriter writer = new OutputWriter(stream);
			short[] pushData = readPushData(locaMappingReader, pushCount);
			ShortArrayCodec.WriteShorts(writer, pushData);
			byte[] code = indexReader.ReadBytes((int)codeSize);
			writer.Write(code, 0, code.Length);
			result = stream.ToArray();
		}
		return result;
	}

	private static short[] readPushData(DataReader reader, ushort count)
	{
		short[] values = new short[(int)count];
		int index = 0;
		// A byte of 251 or 252 starts a run that copies the value two places back around freshly
		// read values; the checks reject runs lacking two earlier values or overrunning count.
		// Example: after [10, 20], 251 then 5 appends 10, 5, 10.
		while (index < count)
		{
			short code = reader.ReadByte();
			if (code == 251)
			{
				if (index < 2 || index + 3 > count)
				{
					throw new InvalidOperationException();
				}
				short repeated = values[index - 2];
				values[index++] = repeated;
				values[index++] = read255Short(reader);
				values[index++] = repeated;
			}
			else if (code == 252)
			{
				if (index < 2 || index + 5 > count)
				{
					throw new InvalidOperationException();
				}
				short repeated = values[index - 2];
				values[index++] = repeated;
				values[index++] = read255Short(reader);
				values[index++] = repeated;
				values[index++] = read255Short(reader);
				values[index++] = repeated;
			}
			else
			{
				// Plain values have no prefix, so the byte is given back for read255Short to
				// decode from its start.
				reader.GetBaseStream().Position -= 1;
				values[index++] = read255Short(reader);
			}
		}
		return values;
	}

	/// <summary>
	/// Bytes 0 to 252 are the value itself; 255 adds the next byte to 253, 254 adds it to 506, and
	/// 253 means a full 16-bit value follows. Example: 255 then 10 gives 263.
	/// </summary>
	private static ushort read255UShort(DataReader reader)
	{
		short code = reader.ReadByte();
		switch (code)
		{
			case 253:
				return reader.ReadUInt16();
			case 254:
				return (ushort)(reader.ReadByte() + 506);
			case 255:
				return (ushort)(reader.ReadByte() + 253);
		}
		return (ushort)code;
	}

	/// <summary>
	/// 253 brings a raw 16-bit value with no sign handling, 250 negates what follows, and 255 or
	/// 254 add the next byte to 250 or 500. Example: 250, 254, 3 gives -503.
	/// </summary>
	private static short read255Short(DataReader reader)
	{
		short code = reader.ReadByte();
		if (code == 253)
		{
			return reader.ReadInt16();
		}

		short sign = 1;
		if (code == 250)
		{
			sign = -1;
			code = reader.ReadByte();
		}

		short value;
		if (code == 255 || code == 254)
		{
			short next = reader.ReadByte();
			int factor = code == 255 ? 1 : 2;
			value = (short)(next + 250 * factor);
		}
		else
		{
			value = code;
		}
		value *= sign;
		return value;
	}
}
