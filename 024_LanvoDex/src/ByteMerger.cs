/*
 * Rebuilds a font from a packed container and returns the rebuilt bytes. DecodeWithTable opens the
 * input and reads three tables first, because the metrics table needs counts from the other two.
 * It then walks every entry: three kinds of table go through the private decoders below, one goes
 * to GlyphTableDecoder, two are dropped and the rest are copied unchanged into an IPdfWriter. Each
 * private decoder turns a compact delta stream back into fixed-width values by adding each decoded
 * delta to a prediction, which is either the previous value or a scaled metric. Tag lookup uses a
 * dictionary cached in KeywordTable.TableIndex, built on first use and shared by every later call.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;



internal class ByteMerger
{
	/// <summary>
	/// Top of the byte code range; codes from 248 up to this value carry positive deltas of 238 or
	/// more, using a second byte.
	/// </summary>
	private const short MaxCode = 255;

	/// <summary>
	/// Code c from here to 255, followed by byte b, adds 238*(c-247)+b, so code 248 with b=10 adds
	/// 248.
	/// </summary>
	private const short PositiveRangeStart = 248;

	/// <summary>
	/// Last code of the negative extended range that begins at NegativeRangeStart.
	/// </summary>
	private const short NegativeRangeEnd = 247;

	/// <summary>
	/// Code c from here to 247, followed by byte b, subtracts 238*(c-239)+b, so code 239 with b=5
	/// gives -5 and code 240 with b=5 gives -243.
	/// </summary>
	private const short NegativeRangeStart = 239;

	/// <summary>
	/// Codes below this value are small non-negative deltas used as they are. This code itself is
	/// followed by a raw signed 16-bit delta, and 238 is also the step size of both extended
	/// ranges.
	/// </summary>
	private const short WordCode = 238;

	/// <summary>
	/// A_0 is the packed font, and A_1 and A_2 are passed only to GlyphTableDecoder.
	/// </summary>
	public static byte[] DecodeWithTable(byte[] A_0, byte[] A_1, byte[] A_2)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream(A_0))
		{
			FontReader reader = new FontReader(memoryStream);
			// Validate runs before any SeekEntry, and each SeekEntry must come right before the
			// Source read that it positions.
			reader.Validate();
			reader.SeekEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
			IResultSink header = IResultSink.Read(reader.Source());
			reader.SeekEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
			LocaTable2 profile = new LocaTable2(reader.Source());
			reader.SeekEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
			HorizontalHeaderTable horizontalHeader = new HorizontalHeaderTable(reader.Source());
			reader.SeekEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
			// Needs the metric count from the horizontal header and the glyph count from the table
			// read before it, which is why those two tables are read first.
			CharMapTable metrics = new CharMapTable(reader.Source(), horizontalHeader.NumberOfHMetrics, profile.GlyphCount);
			// The output keeps the container's version.
			IPdfWriter writer = new IPdfWriter(reader.Header().Version);
			foreach (ArchiveEntry entry in reader.Entries().GetValueList())
			{
				string text = entry.Tag;
				int index;
				if (text != null)
				{
					// The tag map is built once and then reused across all later calls.
					if (KeywordTable.TableIndex == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
						dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("`0", 16), 0);
						dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("`0", 16), 1);
						dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("`0", 16), 2);
						dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("`0", 16), 3);
						dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("`0", 16), 4);
						dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("`0", 16), 5);
						KeywordTable.TableIndex = dictionary;
					}
					if (KeywordTable.TableIndex.TryGetValue(text, out index))
					{
						switch (index)
						{
						case 0:
							// Scaled using the glyph count, the header's units-per-em value and
							// the advance widths read above.
							writer.AddTable(entry.Tag, ByteMerger.DecodeDeviceMetrics(reader.ReadEntry(entry.Tag), profile.GlyphCount, header.UnitsPerEm, metrics));
							continue;
						case 1:
							writer.AddTable(entry.Tag, ByteMerger.DecodeVerticalMetrics(reader.ReadEntry(entry.Tag)));
							continue;
						case 2:
							writer.AddTable(entry.Tag, ByteMerger.DecodeDeltaValues(reader.ReadEntry(entry.Tag)));
							continue;
						case 3:
							// Cases 3 and 5 add nothing, so those tables are left out of the
							// output.
							continue;
						case 4:
							// This decoder writes its results into the writer itself instead of
							// returning bytes.
							GlyphTableDecoder.WriteOutput(writer, reader.ReadEntry(entry.Tag), A_1, A_2, header);
							continue;
						case 5:
							continue;
						}
					}
				}
				// Tags that are null or not in the map are copied through unchanged.
				writer.AddTable(entry.Tag, reader.ReadEntry(entry.Tag));
			}
			// The header read at the start is written last, using its own GetBytes.
			writer.AddTable(LanvoDex.Actions.PdfNamedAction.DecodeString("`0", 16), header.GetBytes());
			result = writer.Build();
		}
		return result;
	}

	/// <summary>
	/// Reads a 16-bit count, then that many variable-length codes. Each code is a delta from the
	/// previous value, starting at 0, and the running sums are written as 16-bit values.
	/// </summary>
	private static byte[] DecodeDeltaValues(byte[] A_0)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream(A_0))
		{
			FontBinaryReader reader = new FontBinaryReader(memoryStream);
			ushort count = reader.ReadUInt16();
			// The count*2 argument is only an initial capacity, two bytes per value.
			using (MemoryStream output = new MemoryStream(count * 2))
			{
				FontDataWriter writer = new FontDataWriter(output);
				short last = 0;
				for (int i = 0; i < count; i++)
				{
					short code = reader.ReadUInt8();
					int value;
					if (code < WordCode)
					{
						value = last + code;
					}
					else if (code >= PositiveRangeStart && code <= MaxCode)
					{
						short low = reader.ReadUInt8();
						value = last + (WordCode * (code - PositiveRangeStart + 1) + low);
					}
					else if (code >= NegativeRangeStart && code <= NegativeRangeEnd)
					{
						short low = reader.ReadUInt8();
						value = last + -(WordCode * (code - NegativeRangeStart) + low);
					}
					else
					{
						// Only code 238 reaches this branch.
						value = last + reader.ReadInt16();
					}
					// Wraps the sum back into 16 bits: for example, last 32700 plus 100 gives
					// 32800, which is stored as -32736.
					if (value < -32768)
					{
						value += 65536;
					}
					else if (value > 32767)
					{
						value -= 65536;
					}
					writer.WriteInt16(value);
					last = (short)value;
				}
				result = output.ToArray();
			}
		}
		return result;
	}

	/// <summary>
	/// A_1 is the glyph count, A_2 is units per em and A_3 supplies advance widths. Each output
	/// byte is predicted from a record's Header value and the glyph's advance width, then corrected
	/// by a decoded delta.
	/// </summary>
	private static byte[] DecodeDeviceMetrics(byte[] A_0, ushort A_1, ushort A_2, CharMapTable A_3)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream(A_0))
		{
			FontBinaryReader reader = new FontBinaryReader(memoryStream);
			ushort version = reader.ReadUInt16();
			// Version 65535 marks data that needs no decoding, so it is rewritten as 0 followed by
			// the remaining bytes.
			if (version == 65535)
			{
				using (MemoryStream output = new MemoryStream())
				{
					FontDataWriter writer = new FontDataWriter(output);
					writer.WriteUInt16(65535 - version);
					writer.Write(A_0, 2, A_0.Length - 2);
					result = output.ToArray();
				}
			}
			else
			{
				// A zero value would cause a divide by zero in the prediction below.
				if (A_2 == 0)
				{
					throw new InvalidDataException();
				}
				SubTable table = new SubTable();
				table.Flags = version;
				// Each record gets one byte per glyph.
				table.Format = A_1;
				ushort recordCount = reader.ReadUInt16();
				table.ItemCount = reader.ReadUInt32();
				table.Items = new ChunkEntry[(int)recordCount];
				for (int i = 0; i < recordCount; i++)
				{
					DeviceRecordHeader recordHeader = DeviceRecordHeader.Read(reader);
					ChunkEntry entry = new ChunkEntry();
					entry.Tag = recordHeader.Tag;
					entry.Header = recordHeader.Header;
					table.Items[i] = entry;
				}
				// Created only after every record header is read, because it reads deltas from the
				// same stream.
				ShortDecoder decoder = new ShortDecoder(memoryStream);
				for (int n = 0; n < recordCount; n++)
				{
					table.Items[n].Data = new byte[(int)A_1];
					for (int o = 0; o < A_1; o++)
					{
						// Rounds Header*AdvanceWidth/A_2 in two stages. For example, with Header
						// 12, width 500 and A_2 1000: (384000+500)/1000=384, then (384+32)/64=6.
						int predicted = ((64 * table.Items[n].Header * A_3.GetEntry(o).AdvanceWidth + A_2 / 2) / A_2 + 32) / 64;
						short delta = decoder.DecodeShort();
						// The cast keeps only the low eight bits of the sum.
						table.Items[n].Data[o] = (byte)(predicted + delta);
					}
				}
				table.ComputeCount();
				result = table.GetBytes();
			}
		}
		return result;
	}

	/// <summary>
	/// Version 65535 or 65534 is passed on as 0 or 1, with the rest copied. Any other version has
	/// each group's records rebuilt from three deltas each, added to predictions from a running
	/// pixel height and the group's two scale values.
	/// </summary>
	private static byte[] DecodeVerticalMetrics(byte[] A_0)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream(A_0))
		{
			FontBinaryReader reader = new FontBinaryReader(memoryStream);
			using (MemoryStream output = new MemoryStream())
			{
				FontDataWriter writer = new FontDataWriter(output);
				ushort version = reader.ReadUInt16();
				if (version == 65535 || version == 65534)
				{
					writer.WriteUInt16(65535 - version);
					writer.Write(A_0, 2, A_0.Length - 2);
					result = output.ToArray();
				}
				else
				{
					ushort groupCount = reader.ReadUInt16();
					ushort ratioCount = reader.ReadUInt16();
					writer.WriteUInt16((int)version);
					writer.WriteUInt16((int)groupCount);
					writer.WriteUInt16((int)ratioCount);
					// Six bytes per ratio entry, copied unchanged.
					writer.Write(reader.ReadBytes(ratioCount * 6));
					for (int h = 0; h < groupCount; h++)
					{
						// Every group starts its expected height at 8 and raises it by one per
						// record, whatever height was decoded.
						ushort pixelHeight = 8;
						ushort recordCount = reader.ReadUInt16();
						short maxScale = reader.ReadInt16();
						short minScale = reader.ReadInt16();
						VerticalMetricsGroup group = new VerticalMetricsGroup();
						group.Records = new VerticalMetricsRecord[(int)recordCount];
						// A new decoder is made for each group, reading from the same stream right
						// after the group's three header values.
						ShortDecoder decoder = new ShortDecoder(memoryStream);
						for (int r = 0; r < recordCount; r++)
						{
							group.Records[r] = new VerticalMetricsRecord();
							short heightDelta = decoder.DecodeShort();
							short maxDelta = decoder.DecodeShort();
							short minDelta = decoder.DecodeShort();
							group.Records[r].PixelHeight = (ushort)(pixelHeight + heightDelta);
							// Rounds height*maxScale/2048. For example, height 10 and scale 1800
							// give (18000+1024)/2048=9.
							int predictedMax = (group.Records[r].PixelHeight * maxScale + 1024) / 2048;
							// Integer division truncates toward zero, so height 10 and scale 400
							// give -5024/2048 = -2.
							int predictedMin = -(group.Records[r].PixelHeight * minScale + 1024) / 2048;
							group.Records[r].YMax = (short)(predictedMax + maxDelta);
							group.Records[r].YMin = (short)(predictedMin + minDelta);
							pixelHeight++;
						}
						group.Write(writer);
					}
					result = output.ToArray();
				}
			}
		}
		return result;
	}
}
