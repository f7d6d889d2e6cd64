/*
 * Rebuilds a font byte stream from a packed one. RecodeDocument reads the font's tables with
 * FontFileReader and passes each one to ObjectTableWriter. Some tables are first run through a
 * decoder: the device-metric and control-value decoders in this class, or
 * StreamCodec.BuildArchive, which also receives primaryData and secondaryData. Other tables are
 * copied unchanged, and two are dropped. The decoders share an escape scheme: a byte code selects
 * a range, and a following byte or word adds to a running value.
 */
using System.Collections.Generic;
using System.IO;


internal class FontStreamCodec
{
	/// <summary>
	/// Codes from 248 to this value add a positive multiple of 238 plus a following byte in
	/// DecodeControlValues.
	/// </summary>
	private const short MaxByteCode = 255;

	private const short PositiveRangeStart = 248;

	/// <summary>
	/// Codes from NegativeRangeStart to this value subtract a multiple of 238 plus a following
	/// byte.
	/// </summary>
	private const short NegativeRangeEnd = 247;

	private const short NegativeRangeStart = 239;

	/// <summary>
	/// This code means a full 16-bit delta follows. Codes below it are small positive deltas.
	/// </summary>
	private const short WordCode = 238;

	public static byte[] RecodeDocument(byte[] fontData, byte[] primaryData, byte[] secondaryData)
	{
		using (MemoryStream input = new MemoryStream(fontData))
		{
			FontFileReader reader = new FontFileReader(input);
			reader.EnsureValid();
			// These tables are read in a fixed order because GlyphTable needs the horizontal
			// header's NumberOfHMetrics and the max profile's athm count. The glyph table in turn
			// is needed by case 0 below.
			reader.SeekTable(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13));
			HeaderTable header = HeaderTable.ahry(reader.Reader());
			reader.SeekTable(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13));
			MaxProfileTable maxProfile = new MaxProfileTable(reader.Reader());
			reader.SeekTable(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13));
			HorizontalHeaderTable horizontalHeader = new HorizontalHeaderTable(reader.Reader());
			reader.SeekTable(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13));
			GlyphTable glyphs = new GlyphTable(reader.Reader(), horizontalHeader.NumberOfHMetrics, maxProfile.athm);
			ObjectTableWriter writer = new ObjectTableWriter(reader.Directory().vco);
			foreach (TableRecord record in reader.Entries().GetValueList())
			{
				// The name-to-case map is built lazily on first use and stored in a static field,
				// so later calls and later documents reuse it.
				if (KeywordTables.LookupTable130 == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
					dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13), 0);
					dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13), 1);
					dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13), 2);
					dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13), 3);
					dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13), 4);
					dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13), 5);
					KeywordTables.LookupTable130 = dictionary;
				}
				string key;
				int value;
				// Records whose names are null or not in the map fall through and are copied
				// verbatim.
				if ((key = record.alky) != null && KeywordTables.LookupTable130.TryGetValue(key, out value))
				{
					switch (value)
					{
					case 0:
						writer.AddEntry(record.alky, DecodeHorizontalDeviceMetrics(reader.GetTableBytes(record.alky), maxProfile.athm, header.ahrs, glyphs));
						break;
					case 1:
						writer.AddEntry(record.alky, DecodeVerticalDeviceMetrics(reader.GetTableBytes(record.alky)));
						break;
					case 2:
						writer.AddEntry(record.alky, DecodeControlValues(reader.GetTableBytes(record.alky)));
						break;
					// Case 4 adds no entry here; BuildArchive is handed the writer and the header
					// instead.
					case 4:
						StreamCodec.BuildArchive(writer, reader.GetTableBytes(record.alky), primaryData, secondaryData, header);
						break;
					// Cases 3 and 5 add nothing, so these tables are left out of the output.
					case 3:
					case 5:
						break;
					default:
						writer.AddEntry(record.alky, reader.GetTableBytes(record.alky));
						break;
					}
					continue;
				}
				writer.AddEntry(record.alky, reader.GetTableBytes(record.alky));
			}
			// The header entry is added after the loop, so its bytes reflect the header's state
			// after every table, including case 4, has been handled.
			writer.AddEntry(LanvoDex.Actions.PdfNamedAction.b("\0\b\0\u0002\0\u0016\0\u0018\0\0\f", 13), header.ToBytes());
			return writer.ToBytes();
		}
	}

	/// <summary>
	/// Reads a count, then that many coded deltas, and writes the running sum as 16-bit values. The
	/// output capacity is count * 2 bytes.
	/// </summary>
	private static byte[] DecodeControlValues(byte[] data)
	{
		using (MemoryStream input = new MemoryStream(data))
		{
			BinaryInput reader = new BinaryInput(input);
			ushort count = reader.abrr();
			using (MemoryStream memoryStream = new MemoryStream(count * 2))
			{
				ByteWriter writer = new ByteWriter(memoryStream);
				short previous = 0;
				for (int index = 0; index < count; index++)
				{
					short code = reader.abru();
					int value;
					if (code < WordCode)
					{
						value = previous + code;
					}
					else if (code >= NegativeRangeStart && code <= NegativeRangeEnd)
					{
						// Example: previous 100, code 240, next byte 10 gives 100 - (238*1 + 10) =
						// -148.
						value = previous - (238 * (code - NegativeRangeStart) + reader.abru());
					}
					else if (code >= PositiveRangeStart && code <= MaxByteCode)
					{
						// Example: code 250 and next byte 5 add 238*3 + 5 = 719 to the previous
						// value.
						value = previous + 238 * (code - PositiveRangeStart + 1) + reader.abru();
					}
					else
					{
						value = previous + reader.abrq();
					}
					// The sum wraps into the signed 16-bit range, so 32800 becomes -32736 and
					// -32800 becomes 32736.
					if (value < -32768)
					{
						value += 65536;
					}
					else if (value > 32767)
					{
						value -= 65536;
					}
					writer.abrj(value);
					previous = (short)value;
				}
				return memoryStream.ToArray();
			}
		}
	}

	/// <summary>
	/// Rebuilds per-size glyph byte widths. Each width is predicted from the glyph's anjg value,
	/// the record's FirstByte and unitsPerEm, then corrected by a stored delta.
	/// </summary>
	private static byte[] DecodeHorizontalDeviceMetrics(byte[] data, ushort glyphCount, ushort unitsPerEm, GlyphTable glyphs)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryInput reader = new BinaryInput(memoryStream);
			ushort version = reader.abrr();
			// A leading 65535 marks a table stored whole. It is written back with version 0 (65535
			// - 65535) followed by the remaining bytes unchanged.
			if (version == 65535)
			{
				using (MemoryStream memoryStream2 = new MemoryStream())
				{
					ByteWriter writer = new ByteWriter(memoryStream2);
					writer.abrh(65535 - version);
					writer.abrh(data, 2, data.Length - 2);
					return memoryStream2.ToArray();
				}
			}
			BitmapFont table = new BitmapFont();
			table.ajix = version;
			table.ajiw = glyphCount;
			ushort recordCount = reader.abrr();
			table.ajiu = reader.abrn();
			table.ajiv = new Segment2[recordCount];
			for (int i = 0; i < recordCount; i++)
			{
				GlyphMetrics metrics = GlyphMetrics.zaz(reader);
				Segment2 record = new Segment2();
				record.abhy = metrics.zax;
				record.FirstByte = metrics.zay;
				record.abia = new byte[glyphCount];
				table.ajiv[i] = record;
			}
			// The deltas follow all the record headers in the same stream, so they are read only
			// after every GlyphMetrics has been read.
			ShortReader deltas = new ShortReader(memoryStream);
			for (int i = 0; i < recordCount; i++)
			{
				for (int j = 0; j < glyphCount; j++)
				{
					// Rounds twice: first to 1/64 units, then to whole units. Example: FirstByte
					// 12, anjg 500, unitsPerEm 1000 gives (384000 + 500) / 1000 = 384, then (384 +
					// 32) / 64 = 6.
					int width = ((64 * table.ajiv[i].FirstByte * glyphs.GetSegment(j).anjg + unitsPerEm / 2) / unitsPerEm + 32) / 64;
					short delta = deltas.anjm();
					// The byte cast keeps only the low 8 bits of width + delta.
					table.ajiv[i].abia[j] = (byte)(width + delta);
				}
			}
			table.ajiy();
			return table.ToBytes();
		}
	}

	private static byte[] DecodeVerticalDeviceMetrics(byte[] data)
	{
		using (MemoryStream input = new MemoryStream(data))
		{
			BinaryInput reader = new BinaryInput(input);
			using (MemoryStream memoryStream = new MemoryStream())
			{
				ByteWriter writer = new ByteWriter(memoryStream);
				ushort version = reader.abrr();
				// Versions 65535 and 65534 mark verbatim tables, rewritten with version 0 or 1
				// followed by the rest of the data.
				if (version == 65535 || version == 65534)
				{
					writer.abrh(65535 - version);
					writer.abrh(data, 2, data.Length - 2);
					return memoryStream.ToArray();
				}
				ushort recordCount = reader.abrr();
				ushort ratioCount = reader.abrr();
				writer.abrh((int)version);
				writer.abrh((int)recordCount);
				writer.abrh((int)ratioCount);
				// The ratio block, ratioCount * 6 bytes, is copied through unchanged after the
				// three header words.
				writer.abrh(reader.abrq(ratioCount * 6));
				for (int i = 0; i < recordCount; i++)
				{
					// Heights are predicted as 8, 9, 10 and so on for each entry of a record, with
					// a stored delta added to each prediction.
					ushort height = 8;
					ushort entryCount = reader.abrr();
					short maxScale = reader.abrq();
					short minScale = reader.abrq();
					SegmentTableWriter group = new SegmentTableWriter();
					group.anje = new OutlinePoint[entryCount];
					ShortReader deltas = new ShortReader(input);
					for (int j = 0; j < entryCount; j++)
					{
						group.anje[j] = new OutlinePoint();
						short heightDelta = deltas.anjm();
						short maxDelta = deltas.anjm();
						short minDelta = deltas.anjm();
						group.anje[j].rww = (ushort)(height + heightDelta);
						// Rounds height * scale / 2048. Example: height 10, maxScale 1843 gives
						// (18430 + 1024) / 2048 = 9, before maxDelta is added. The min value uses
						// the same rounding with its sign flipped.
						int max = (group.anje[j].rww * maxScale + 1024) / 2048;
						int min = -(group.anje[j].rww * minScale + 1024) / 2048;
						group.anje[j].rwu = (short)(max + maxDelta);
						group.anje[j].rwv = (short)(min + minDelta);
						height++;
					}
					group.WriteSegments(writer);
				}
				return memoryStream.ToArray();
			}
		}
	}
}
