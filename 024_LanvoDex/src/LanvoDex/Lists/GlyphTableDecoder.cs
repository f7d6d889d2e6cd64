/*
 * Rebuilds glyph records from three byte arrays and writes them one after another into a single
 * output stream. The first array drives the loop and holds counts, flags and coordinates. The
 * second holds instruction push values and the third holds instruction code bytes. ReadGlyph peeks
 * at a signed count to choose simple or composite reading, and both paths share ReadInstructions.
 * Output offsets are collected in a ChunkBuilder; afterwards they go to the CharMapReader, and
 * both byte results go to the FontWriter.
 */
using System.IO;
using LanvoDex.Actions;

namespace LanvoDex.Lists
{
	internal class GlyphTableDecoder
	{
		public static void EmbedStreams(FontWriter A_0, byte[] A_1, byte[] A_2, byte[] A_3, CharMapReader A_4)
		{
			int key = 8;
			using (MemoryStream glyphStream = new MemoryStream(A_1))
			{
				using (MemoryStream pushStream = new MemoryStream(A_2))
				{
					using (MemoryStream codeStream = new MemoryStream(A_3))
					{
						ByteReader2 glyphReader = new ByteReader2(glyphStream);
						ByteReader2 pushReader = new ByteReader2(pushStream);
						ByteReader2 codeReader = new ByteReader2(codeStream);
						using (MemoryStream output = new MemoryStream())
						{
							ByteWriter writer = new ByteWriter(output);
							ChunkBuilder builder = new ChunkBuilder();
							// Only the first stream ends the loop. The other two are read only as
							// far as each record asks.
							while (glyphStream.Position < glyphStream.Length)
							{
								// Records the start position of each record. With the final call
								// after the loop, n records give n+1 offsets, and each record's
								// length is the difference between neighbouring offsets.
								builder.aeyv().apne((int)output.Position);
								DecodedTable table = ReadGlyph(codeReader, pushReader, glyphReader);
								// Records for which this check is true write nothing. Only the
								// following helper call separates their start and end offsets.
								if (!table.jfu())
								{
									table.__n4fc82b26aecb47d2868c4efb(writer);
								}
								StringHelper.zou(output, 4);
							}
							builder.aeyv().apne((int)output.Position);
							builder.aeyw();
							A_4.aezw(builder.aeyu());
							A_0.aljc(PdfNamedAction.b("", key), output.ToArray());
							A_0.aljc(PdfNamedAction.b("", key), builder.lts());
						}
					}
				}
			}
		}

		private static DecodedTable ReadGlyph(ByteReader2 A_0, ByteReader2 A_1, ByteReader2 A_2)
		{
			short contourCount = A_2.zrg();
			// Steps back after peeking so the chosen reader reads the count again itself.
			A_2.zrc().Position -= 2L;
			DecodedTable result;
			if (contourCount >= 0)
			{
				result = ReadSimpleGlyph(A_2, A_1, A_0);
			}
			else
			{
				result = ReadCompositeGlyph(A_2, A_1, A_0);
			}
			return result;
		}

		private static DecodedTable ReadCompositeGlyph(ByteReader2 A_0, ByteReader2 A_1, ByteReader2 A_2)
		{
			short contourCount = A_0.zrg();
			ChunkHeader header = new ChunkHeader();
			header.jfp = contourCount;
			header.jfr = A_0.zrg();
			header.jft = A_0.zrg();
			header.jfq = A_0.zrg();
			header.jfs = A_0.zrg();
			header.aigw(A_0);
			if (header.aigu)
			{
				header.aigs = ReadInstructions(A_0, A_1, A_2);
			}
			return header;
		}

		private static DecodedTable ReadSimpleGlyph(ByteReader2 A_0, ByteReader2 A_1, ByteReader2 A_2)
		{
			short contourCount = A_0.zrg();
			DecodedImage glyph = new DecodedImage();
			// A count of exactly 32767 means five explicit values follow, and the first of them
			// replaces the count. Any other count is used as it is.
			bool hasHeader = contourCount == 32767;
			if (hasHeader)
			{
				glyph.jfp = A_0.zrg();
				glyph.jfr = A_0.zrg();
				glyph.jft = A_0.zrg();
				glyph.jfq = A_0.zrg();
				glyph.jfs = A_0.zrg();
			}
			else
			{
				glyph.jfp = contourCount;
			}
			// A count of zero or less returns with no points and no instructions read.
			if (glyph.jfp <= 0)
			{
				return glyph;
			}
			IntBuffer endPoints = new IntBuffer((int)glyph.jfp);
			int lastPoint = 0;
			// End points are stored as deltas and summed. Deltas 3 and 4 give ends 3 and 7, so
			// pointCount is 8.
			for (int i = 0; i < glyph.jfp; i++)
			{
				lastPoint += ReadUInt255(A_0);
				endPoints.apne(lastPoint);
			}
			int pointCount = lastPoint + 1;
			byte[] flags = A_0.zrg(pointCount);
			glyph.agnm = new BlockEntry[pointCount];
			int x = 0;
			int y = 0;
			for (int i = 0; i < pointCount; i++)
			{
				// Each point's deltas are added to running totals. Deltas (5,0) then (-2,3) give
				// absolute positions (5,0) and (3,3).
				BlockInfo info = BlockInfo.acwe(A_0, flags[i]);
				x += info.acwc;
				y += info.acwd;
				glyph.agnm[i] = new BlockEntry(info.acwc, info.acwd, x, y, info.acwb, endPoints.apnh(i));
			}
			if (!hasHeader)
			{
				glyph.agno();
			}
			glyph.agnl = ReadInstructions(A_0, A_1, A_2);
			return glyph;
		}

		private static byte[] ReadInstructions(ByteReader2 A_0, ByteReader2 A_1, ByteReader2 A_2)
		{
			// Both counts come from the first stream, so all three streams advance together,
			// record by record.
			ushort pushCount = ReadUInt255(A_0);
			ushort codeSize = ReadUInt255(A_0);
			byte[] result;
			using (MemoryStream stream = new MemoryStream())
			{
				ByteWriter writer = new ByteWriter(stream);
				short[] values = ReadPushValues(A_1, pushCount);
				HuffmanEncoder.jfo(writer, values);
				byte[] code = A_2.zrg((int)codeSize);
				writer.zqx(code, 0, code.Length);
				result = stream.ToArray();
			}
			return result;
		}

		private static short[] ReadPushValues(ByteReader2 A_0, ushort A_1)
		{
			short[] values = new short[(int)A_1];
			int index = 0;
			while (index < A_1)
			{
				short code = A_0.zrk();
				// Code 251 expands to three values: the value two slots back, one new read, then
				// that earlier value again. After [7, 9], it appends 7, x, 7. The earlier value
				// must exist and all three slots must fit.
				if (code == 251)
				{
					if (index < 2 || index + 3 > A_1)
					{
						throw new InvalidDataException("Invalid push value sequence in glyph instructions.");
					}
					short repeated = values[index - 2];
					values[index++] = repeated;
					values[index++] = ReadInt255(A_0);
					values[index++] = repeated;
				}
				else if (code == 252)
				{
					// Code 252 works the same way over five slots, alternating the repeated value
					// with two new reads.
					if (index < 2 || index + 5 > A_1)
					{
						throw new InvalidDataException("Invalid push value sequence in glyph instructions.");
					}
					short repeated = values[index - 2];
					values[index++] = repeated;
					values[index++] = ReadInt255(A_0);
					values[index++] = repeated;
					values[index++] = ReadInt255(A_0);
					values[index++] = repeated;
				}
				else
				{
					// For any other code, the reader steps back so ReadInt255 reads this byte as
					// its own lead byte.
					A_0.zrc().Position -= 1L;
					values[index++] = ReadInt255(A_0);
				}
			}
			return values;
		}

		private static ushort ReadUInt255(ByteReader2 A_0)
		{
			// Codes below 253 are the value itself. 253 returns the zrh value, 255 adds 253 to the
			// next byte and 254 adds 506. So 255,10 gives 263 and 254,10 gives 516.
			short code = A_0.zrk();
			switch (code)
			{
			case 253:
				return A_0.zrh();
			case 254:
				return (ushort)(A_0.zrk() + 506);
			case 255:
				return (ushort)(A_0.zrk() + 253);
			}
			return (ushort)code;
		}

		private static short ReadInt255(ByteReader2 A_0)
		{
			// Code 253 returns the zrg value with no sign step. Code 250 negates whatever follows
			// it. Code 255 adds 250 to the next byte and 254 adds 500, so 250,255,4 gives -254.
			short code = A_0.zrk();
			if (code == 253)
			{
				return A_0.zrg();
			}
			short sign = 1;
			if (code == 250)
			{
				sign = -1;
				code = A_0.zrk();
			}
			short result;
			if (code == 255)
			{
				result = (short)(A_0.zrk() + 250);
			}
			else if (code == 254)
			{
				result = (short)(A_0.zrk() + 500);
			}
			else
			{
				result = code;
			}
			result *= sign;
			return result;
		}
	}
}
