/*
 * Rebuilds glyph records from three separate inputs: a glyph stream, a push-value stream and an
 * instruction stream. WriteEncodedContent reads glyphs one after another until the glyph stream is
 * exhausted. It writes each glyph into one output buffer and records the output position before
 * each glyph. ReadGlyph peeks at the contour count to pick the simple or composite reader. Both
 * readers pull instruction bytes through ReadInstructions, which draws on all three streams in
 * step. The buffer and the offset table then go to the sink, and the table also goes to the
 * header.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class GlyphTableDecoder {
	public static void WriteEncodedContent(ContentSink sink, byte[] glyphData, byte[] pushData, byte[] instructionData, FontRecord2 header) {
		SerializableBlock glyph;
		MemoryStream glyphStream;
		MemoryStream pushStream;
		MemoryStream instructionStream;
		ByteReader2 glyphReader;
		ByteReader2 pushReader;
		ByteReader2 instructionReader;
		MemoryStream output = null;
		ByteWriter writer = null;
		StreamIndex offsets = null;
		// Both sink calls below use this same lookup index.
		int n = 19;
		glyphStream = new MemoryStream(glyphData);
		try {
			pushStream = new MemoryStream(pushData);
			try {
				instructionStream = new MemoryStream(instructionData);
				try {
					glyphReader = new ByteReader2(glyphStream);
					pushReader = new ByteReader2(pushStream);
					instructionReader = new ByteReader2(instructionStream);
					output = new MemoryStream();
					try {
						writer = new ByteWriter(output);
						offsets = new StreamIndex();

						// An offset is recorded before every glyph and once more after the loop.
						// Three glyphs therefore give four offsets, and the last one marks the end
						// of the data.
						while (glyphStream.Position < glyphStream.Length) {
							offsets.agys().asxp((int)output.Position);
							glyph = ReadGlyph(instructionReader, pushReader, glyphReader);
							// Glyphs whose ity() is true write no bytes, so their start offset
							// equals the next one; aawt(output, 4) still runs for every glyph.
							if (!glyph.ity()) {
								glyph.__ne7f6c011776e8db7cd330b54(writer);
							}
							StreamUtil.aawt(output, 4);
						}

						offsets.agys().asxp((int)output.Position);
						offsets.agyr();
						header.IsEnabled(offsets.agyq());

						sink.aokr(PdfNamedAction.b("", n), output.ToArray());
						sink.aokr(PdfNamedAction.b("", n), offsets.lku());
					} finally {
						if (output != null) {
							((IDisposable)output).Dispose();
						}
					}
				} finally {
					if (instructionStream != null) {
						((IDisposable)instructionStream).Dispose();
					}
				}
			} finally {
				if (pushStream != null) {
					((IDisposable)pushStream).Dispose();
				}
			}
		} finally {
			if (glyphStream != null) {
				((IDisposable)glyphStream).Dispose();
			}
		}
	}

	private static SerializableBlock ReadGlyph(ByteReader2 instructionReader, ByteReader2 pushReader, ByteReader2 glyphReader) {
		short contourCount;
		SerializableBlock result;
		contourCount = glyphReader.aazf();
		// aazf consumes two bytes, so moving back two lets the chosen reader read the contour
		// count itself.
		glyphReader.aazb().Position -= 2;
		if (contourCount >= 0) {
			result = ReadSimpleGlyph(glyphReader, pushReader, instructionReader);
		} else {
			result = ReadCompositeGlyph(glyphReader, pushReader, instructionReader);
		}

		return result;
	}

	private static SerializableBlock ReadCompositeGlyph(ByteReader2 glyphReader, ByteReader2 pushReader, ByteReader2 instructionReader) {
		short contourCount;
		DataBlock glyph;
		contourCount = glyphReader.aazf();
		glyph = new DataBlock();
		glyph.itt = contourCount;
		glyph.itv = glyphReader.aazf();
		glyph.itx = glyphReader.aazf();
		glyph.itu = glyphReader.aazf();
		glyph.itw = glyphReader.aazf();
		glyph.ReadBody(glyphReader);

		// Instructions are read for a composite glyph only when aksh is set after ReadBody;
		// otherwise no push or instruction data is consumed.
		if (glyph.aksh) {
			glyph.Header = ReadInstructions(glyphReader, pushReader, instructionReader);
		}

		return glyph;
	}

	private static SerializableBlock ReadSimpleGlyph(ByteReader2 glyphReader, ByteReader2 pushReader, ByteReader2 instructionReader) {
		short contourCount;
		CharStringData glyph;
		bool hasBounds;
		OffsetBuffer endPoints;
		int endPoint;
		int contour;
		int pointCount;
		byte[] flags;
		int x;
		int y;
		int point;
		SegmentHeader triplet;
		contourCount = glyphReader.aazf();
		glyph = new CharStringData();

		// short.MaxValue acts as a marker that five explicit shorts follow, and the first of them
		// replaces the contour count.
		hasBounds = contourCount == 32767;

		if (hasBounds) {
			glyph.itt = glyphReader.aazf();
			glyph.itv = glyphReader.aazf();
			glyph.itx = glyphReader.aazf();
			glyph.itu = glyphReader.aazf();
			glyph.itw = glyphReader.aazf();
		} else {
			glyph.itt = contourCount;
		}

		// A zero or negative count returns the glyph with no points and no instructions, and
		// nothing is read from the push or instruction streams.
		if (glyph.itt <= 0) {
			return glyph;
		}

		endPoints = new OffsetBuffer(glyph.itt);
		endPoint = 0;
		contour = 0;
		// End points are stored as deltas and summed into absolute indices. Deltas 3 and 4 give
		// end points 3 and 7, so there are 8 points.
		while (contour < glyph.itt) {
			endPoint += ReadPackedUShort(glyphReader);
			endPoints.asxp(endPoint);
			contour++;
		}

		pointCount = endPoint + 1;
		flags = glyphReader.aazh(pointCount);
		glyph.aiqa = new GridCell[pointCount];
		x = 0;
		y = 0;
		point = 0;

		// Each triplet holds a delta, and x and y accumulate it into absolute coordinates. Deltas
		// (5,0) then (-2,3) give points (5,0) and (3,3); GridCell keeps both the deltas and the
		// totals.
		while (point < pointCount) {
			triplet = SegmentHeader.aelu(glyphReader, flags[point]);
			x += triplet.aels;
			y += triplet.aelt;
			glyph.aiqa[point] = new GridCell(triplet.aels, triplet.aelt, x, y, triplet.aelr, endPoints.asxo(point));

			point++;
		}

		// aiqc runs only when no explicit bounds were read.
		if (!hasBounds) {
			glyph.aiqc();
		}

		glyph.aipz = ReadInstructions(glyphReader, pushReader, instructionReader);

		return glyph;
	}

	private static byte[] ReadInstructions(ByteReader2 glyphReader, ByteReader2 pushReader, ByteReader2 instructionReader) {
		ushort pushCount;
		ushort codeSize;
		MemoryStream stream;
		ByteWriter writer;
		short[] pushValues;
		byte[] code;
		byte[] result = null;

		// Both counts come from the glyph stream, the values from the push stream and the code
		// bytes from the instruction stream, so all three stay aligned glyph by glyph.
		pushCount = ReadPackedUShort(glyphReader);
		codeSize = ReadPackedUShort(glyphReader);

		stream = new MemoryStream();
		try {
			writer = new ByteWriter(stream);
			pushValues = ReadPushValues(pushReader, pushCount);
			HuffmanWriter.its(writer, pushValues);
			code = instructionReader.aazh(codeSize);
			writer.aayx(code, 0, code.Length);
			result = stream.ToArray();
		} finally {
			if (stream != null) {
				((IDisposable)stream).Dispose();
			}
		}

		return result;
	}

	private static short[] ReadPushValues(ByteReader2 reader, ushort count) {
		short[] values = new short[count];
		int index = 0;
		short code;
		short repeated;

		while (index < count) {
			code = reader.aazj();
			// Codes 251 and 252 repeat the value two places back, so they need two earlier values
			// and room for 3 or 5 entries. Otherwise InvalidDataException is thrown.
			if ((code == 251 || code == 252) && (index < 2 || index + (code == 251 ? 3 : 5) > count)) {
				throw new InvalidDataException();
			}
			// With values [10, 20] and code 251 followed by packed 30, the array becomes [10, 20,
			// 10, 30, 10].
			if (code == 251) {
				repeated = values[index - 2];
				values[index++] = repeated;
				values[index++] = ReadPackedShort(reader);
				values[index++] = repeated;
			} else if (code == 252) {
				repeated = values[index - 2];
				values[index++] = repeated;
				values[index++] = ReadPackedShort(reader);
				values[index++] = repeated;
				values[index++] = ReadPackedShort(reader);
				values[index++] = repeated;
			} else {
				// Any other code is part of a packed short, so the one byte just read is put back
				// for ReadPackedShort.
				reader.aazb().Position -= 1L;
				values[index++] = ReadPackedShort(reader);
			}
		}

		return values;
	}

	private static ushort ReadPackedUShort(ByteReader2 reader) {
		short code = reader.aazj();

		// Byte 255 followed by 10 gives 263, and 254 followed by 10 gives 516. Byte 253 reads a
		// full two-byte value, and any other byte is the value itself.
		if ( code == 255 )
			return (ushort)(reader.aazj() + 253);
		else if ( code == 254 )
			return (ushort)(reader.aazj() + 506);
		else if ( code == 253 )
			return reader.aazg();

		return (ushort)code;
	}

	private static short ReadPackedShort(ByteReader2 reader) {
		short code;
		short sign = 1;
		short value;
		code = reader.aazj();
		// Code 253 returns a full short directly, without sign handling.
		if ( code == 253 ) {
			return reader.aazf();
		}
		// A 250 prefix negates the value that follows. The bytes 250, 255, 5 give -255.
		if ( code == 250 ) {
			sign = -1;
			code = reader.aazj();
		}

		if ( code == 255 ) {
			value = (short)(reader.aazj() + 250);
		}
		else if ( code == 254 ) {
			value = (short)(reader.aazj() + 500);
		}
		else {
			value = code;
		}

		value *= sign;

		return value;
	}
}
