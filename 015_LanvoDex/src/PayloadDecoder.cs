/*
 * Rebuilds a set of tables from a packed input. DecodeStream reads a signature and four leading
 * blocks in a fixed order, then walks the directory: some tables are expanded by kind and the rest
 * are copied unchanged into a GlyphWriter. DecodeControlValues, DecodeDeviceMetrics and
 * DecodeVerticalMetrics each undo a delta or prediction encoding on one table's bytes. The static
 * tableKinds map, built on first use, picks the decoder for each directory name, and pushData and
 * codeData go straight to GlyphRenderer.
 */
using System.Collections.Generic;
using System.IO;

internal class PayloadDecoder
{
    /// <summary>
    /// These are lead-byte ranges for DecodeControlValues: a lead below 238 is a small positive
    /// step and 238 prefixes a full Int16 step. Leads 239 to 247 prefix a negative step and 248 to
    /// 255 a positive one, each followed by one extra byte.
    /// </summary>
    private const short Pos8 = 255;

    private const short Pos1 = 248;

    private const short Neg8 = 247;

    private const short Neg1 = 239;

    private const short Neg0 = 238;

    /// <summary>
    /// Maps a directory name to a case of the switch in DecodeStream; its six entries are filled in
    /// when the first named entry is seen.
    /// </summary>
    private static Dictionary<string, int> tableKinds;

    public static byte[] DecodeStream(byte[] data, byte[] pushData, byte[] codeData)
    {
        byte[] result;
        using (MemoryStream input = new MemoryStream(data))
        {
            ByteReader2 reader = new ByteReader2(input);
            reader.ReadSignature();
            // The blocks are read in this order because MetricsTable needs the header's metric
            // count and the map's glyph count. The glyph table is also kept for its units per em
            // and is written out again at the end.
            reader.BeginBlock(LanvoDex.Actions.PdfNamedAction.b(@"", 13));
            GlyphTable glyphTable = GlyphTable.Parse(reader.ReadBlock());
            reader.BeginBlock(LanvoDex.Actions.PdfNamedAction.b(@"", 13));
            ColumnMap columnMap = new ColumnMap(reader.ReadBlock());
            reader.BeginBlock(LanvoDex.Actions.PdfNamedAction.b(@"", 13));
            HorizontalHeader header = new HorizontalHeader(reader.ReadBlock());
            reader.BeginBlock(LanvoDex.Actions.PdfNamedAction.b(@"", 13));
            MetricsTable metrics = new MetricsTable(reader.ReadBlock(), header.MetricCount, columnMap.GlyphCount);
            GlyphWriter writer = new GlyphWriter(reader.GetHeader().Flavor);
            foreach (PageRef entry in reader.GetDirectory().GetValueList())
            {
                string name = entry.Name;
                int kind;
                if (name != null)
                {
                    if (tableKinds == null)
                    {
                        tableKinds = new Dictionary<string, int>(6) { { LanvoDex.Actions.PdfNamedAction.b(@"", 13), 0 }, { LanvoDex.Actions.PdfNamedAction.b(@"", 13), 1 }, { LanvoDex.Actions.PdfNamedAction.b(@"", 13), 2 }, { LanvoDex.Actions.PdfNamedAction.b(@"", 13), 3 }, { LanvoDex.Actions.PdfNamedAction.b(@"", 13), 4 }, { LanvoDex.Actions.PdfNamedAction.b(@"", 13), 5 } };
                    }

                    if (tableKinds.TryGetValue(name, out kind))
                    {
                        // Cases 3 and 5 write nothing, and case 4 lets GlyphRenderer add its own
                        // output. Each matched case continues, so it skips the raw copy below.
                        switch (kind)
                        {
                            case 0:
                                writer.AddTable(entry.Name, DecodeDeviceMetrics(reader.GetTableData(entry.Name), columnMap.GlyphCount, glyphTable.UnitsPerEm, metrics));
                                continue;
                            case 1:
                                writer.AddTable(entry.Name, DecodeVerticalMetrics(reader.GetTableData(entry.Name)));
                                continue;
                            case 2:
                                writer.AddTable(entry.Name, DecodeControlValues(reader.GetTableData(entry.Name)));
                                continue;
                            case 3:
                            case 5:
                                continue;
                            case 4:
                                GlyphRenderer.Render(writer, reader.GetTableData(entry.Name), pushData, codeData, glyphTable);
                                continue;
                        }
                    }
                }

                // Entries with a null or unknown name are copied with their stored bytes
                // unchanged.
                writer.AddTable(entry.Name, reader.GetTableData(entry.Name));
            }

            // The parsed glyph table is written last, under its own name, after the directory
            // entries.
            writer.AddTable(LanvoDex.Actions.PdfNamedAction.b(@"", 13), glyphTable.ToBytes());
            result = writer.ToArray();
        }

        return result;
    }

    /// <summary>
    /// Reads a UInt16 count and then that many values, each stored as a change from the previous
    /// value, starting from zero. The values are written as Int16, two bytes each.
    /// </summary>
    private static byte[] DecodeControlValues(byte[] data)
    {
        using (MemoryStream input = new MemoryStream(data))
        {
            BitReader reader = new BitReader(input);
            ushort count = reader.ReadUInt16();
            using (MemoryStream output = new MemoryStream(count * 2))
            {
                ByteWriter writer = new ByteWriter(output);
                short last = 0;
                for (int index = 0; index < count; index++)
                {
                    short code = reader.ReadUInt8();
                    int value;
                    // With last = 100: lead 5 gives 105, lead 248 with extra 10 gives 100 + 238 +
                    // 10 = 348, and lead 239 with extra 5 gives 95. Lead 238 reads a signed 16-bit
                    // step instead.
                    if (code < Neg0)
                    {
                        value = last + code;
                    }
                    else if (code >= Pos1 && code <= Pos8)
                    {
                        short extra = reader.ReadUInt8();
                        value = last + (238 * (code - Pos1 + 1)) + extra;
                    }
                    else if (code >= Neg1 && code <= Neg8)
                    {
                        short extra = reader.ReadUInt8();
                        value = last - ((238 * (code - Neg1)) + extra);
                    }
                    else
                    {
                        value = last + reader.ReadInt16();
                    }

                    // Sums are wrapped into the Int16 range, so 32767 + 1 becomes -32768.
                    if (value < -32768)
                    {
                        value += 65536;
                    }
                    else if (value > 32767)
                    {
                        value -= 65536;
                    }

                    writer.WriteInt16(value);
                    last = (short)(value);
                }

                return output.ToArray();
            }
        }
    }

    /// <summary>
    /// A version of 65535 marks a table stored as is: it is written back with version 0, followed
    /// by the remaining bytes. Otherwise each record's widths are predicted from the advance widths
    /// in metrics and then corrected by decoded deltas.
    /// </summary>
    private static byte[] DecodeDeviceMetrics(byte[] data, ushort glyphCount, ushort unitsPerEm, MetricsTable metrics)
    {
        using (MemoryStream input = new MemoryStream(data))
        {
            BitReader reader = new BitReader(input);
            ushort version = reader.ReadUInt16();
            if (version == 65535)
            {
                using (MemoryStream output = new MemoryStream())
                {
                    ByteWriter writer = new ByteWriter(output);
                    writer.WriteUInt16(65535 - version);
                    writer.Write(data, 2, data.Length - 2);
                    return output.ToArray();
                }
            }

            DeviceMetrics table = new DeviceMetrics();
            table.Version = version;
            table.GlyphCount = glyphCount;
            // All record headers are read before any width deltas. The deltas then follow record
            // by record, and glyph by glyph within each record.
            ushort recordCount = reader.ReadUInt16();
            table.RecordSize = reader.ReadUInt32();
            table.Records = new SegmentData[recordCount];
            for (int index = 0; index < recordCount; index++)
            {
                SegmentInfo info = SegmentInfo.Read(reader);
                SegmentData record = new SegmentData();
                record.MaxWidth = info.MaxWidth;
                record.PixelSize = info.PixelSize;
                record.Widths = new byte[glyphCount];
                table.Records[index] = record;
            }

            ValueDecoder decoder = new ValueDecoder(input);
            for (int record = 0; record < recordCount; record++)
            {
                for (int glyph = 0; glyph < glyphCount; glyph++)
                {
                    // The predicted width is the advance scaled to the pixel size, rounded first
                    // in 1/64 units and then to whole pixels. For pixel size 12, advance 1000 and
                    // 2048 units per em: (768000 + 1024) / 2048 = 375, then (375 + 32) / 64 = 6.
                    int width = ((((64 * table.Records[record].PixelSize * metrics.GetEntry(glyph).AdvanceWidth) + (unitsPerEm / 2)) / unitsPerEm) + 32) / 64;
                    short delta = decoder.ReadValue();
                    table.Records[record].Widths[glyph] = (byte)(width + delta);
                }
            }

            table.Finish();
            return table.ToBytes();
        }
    }

    /// <summary>
    /// Versions 65535 and 65534 mark tables stored as is; they are written back as 0 and 1,
    /// followed by the remaining bytes. Otherwise the header and the six-byte ratio records are
    /// copied, and each group's entries are rebuilt from deltas against predicted values.
    /// </summary>
    private static byte[] DecodeVerticalMetrics(byte[] data)
    {
        using (MemoryStream input = new MemoryStream(data))
        {
            BitReader reader = new BitReader(input);
            using (MemoryStream output = new MemoryStream())
            {
                ByteWriter writer = new ByteWriter(output);
                ushort version = reader.ReadUInt16();
                if (version == 65535 || version == 65534)
                {
                    writer.WriteUInt16(65535 - version);
                    writer.Write(data, 2, data.Length - 2);
                    return output.ToArray();
                }

                ushort groupCount = reader.ReadUInt16();
                ushort ratioCount = reader.ReadUInt16();
                writer.WriteUInt16(version);
                writer.WriteUInt16(groupCount);
                writer.WriteUInt16(ratioCount);
                writer.Write(reader.ReadBytes(ratioCount * 6));
                for (int group = 0; group < groupCount; group++)
                {
                    // The predicted height is 8 for a group's first entry and one more for each
                    // later entry, whatever the decoded heights were.
                    ushort height = 8;
                    ushort entryCount = reader.ReadUInt16();
                    short maxFactor = reader.ReadInt16();
                    short minFactor = reader.ReadInt16();
                    OutlineTable table = new OutlineTable();
                    table.Points = new OutlinePoint[entryCount];
                    // A new ValueDecoder on the same stream reads this group's deltas after its
                    // header, in the order height, max, min for each entry.
                    ValueDecoder decoder = new ValueDecoder(input);
                    for (int index = 0; index < table.Points.Length; index++)
                    {
                        table.Points[index] = new OutlinePoint();
                        short heightDelta = decoder.ReadValue();
                        short maxDelta = decoder.ReadValue();
                        short minDelta = decoder.ReadValue();
                        table.Points[index].Height = (ushort)(height + heightDelta);
                        // Max and min are the height scaled by a factor over 2048 and rounded.
                        // Height 10 with max factor 1843 gives (18430 + 1024) / 2048 = 9. Min
                        // factor 410 gives -(4100 + 1024) / 2048 = -2, because the negated sum is
                        // divided with truncation toward zero.
                        int max = ((table.Points[index].Height * maxFactor) + 1024) / 2048;
                        int min = -((table.Points[index].Height * minFactor) + 1024) / 2048;
                        table.Points[index].Max = (short)(max + maxDelta);
                        table.Points[index].Min = (short)(min + minDelta);
                        height++;
                    }

                    table.WriteTo(writer);
                }

                return output.ToArray();
            }
        }
    }
}
