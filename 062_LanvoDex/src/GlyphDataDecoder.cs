/*
 * Rebuilds a font from a compact form. DecodeFontData parses the source bytes into a table
 * directory and reads four tables from it through a fixed sequence of seeks. It then walks every
 * table record and passes each one to a FontBuilder, either rebuilt or copied unchanged. Three
 * private decoders expand delta-coded data: DecodeDeltaArray turns byte-coded differences into
 * 16-bit values, DecodeScaledWidths predicts per-size byte widths from advance widths, and
 * DecodeScaledHeights predicts per-size extents from pixel heights. GlyphTableEncoder also
 * receives the separate glyph and instruction buffers, and a serialized head table is added last.
 */
using System;
using System.Collections.Generic;

internal class GlyphDataDecoder
{
    /// <summary>
    /// Lead-byte ranges for DecodeDeltaArray: below 238 the byte is the difference itself, 239 to
    /// 247 and 248 to 255 start a two-byte negative or positive difference, and 238 precedes a full
    /// 16-bit difference.
    /// </summary>
    private const short LastPositiveCode = 255;
    private const short FirstPositiveCode = 248;
    private const short LastNegativeCode = 247;
    private const short FirstNegativeCode = 239;
    private const short WordCode = 238;
    /// <summary>
    /// Each SeekTable positions the parser for the GetReader call after it, so these four reads
    /// must keep this order. The width table takes its counts from the two tables read before it,
    /// and the per-tag decoders below rely on all four.
    /// </summary>
    public static byte[] DecodeFontData(byte[] fontData, byte[] glyphData, byte[] instructionData)
    {
        int n;
        HeadTable headTable;
        MaxpTable maxpTable;
        FontMetricsTable metricsTable;
        WidthTable widthTable;
        FontBuilder builder;
        using (var memStream = new System.IO.MemoryStream(fontData))
        {
            var parser = new PdfObjectParser(memStream);
            parser.ReadTableDirectory();
            parser.SeekTable("hmtx");
            headTable = HeadTable.Read(parser.GetReader());
            parser.SeekTable("hdmx");
            maxpTable = new MaxpTable(parser.GetReader());
            parser.SeekTable("head");
            metricsTable = new FontMetricsTable(parser.GetReader());
            parser.SeekTable("loca");
            widthTable = new WidthTable(parser.GetReader(), metricsTable.GlyphCount, maxpTable.NumGlyphs);
            // The output keeps the version from the source offset table.
            builder = new FontBuilder(parser.GetOffsetTable().Version);
            foreach (TableRecord record in parser.GetTables().GetValueList())
            {
                // The tag-to-case dictionary is built once, while the first record is handled, and
                // is reused from the static field by later records and later calls.
                if (LookupTables.StringCodeTable86 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                    dictionary.Add("CFF ", 0);
                    dictionary.Add("cmap", 1);
                    dictionary.Add("glyf", 2);
                    dictionary.Add("hdmx", 3);
                    dictionary.Add("hmtx", 4);
                    dictionary.Add("loca", 5);
                    LookupTables.StringCodeTable86 = dictionary;
                }

                string text2 = record.Tag;
                // Null tags and tags missing from the dictionary fall through to the verbatim copy
                // below.
                if (text2 != null && LookupTables.StringCodeTable86.TryGetValue(text2, out n))
                {
                    switch (n)
                    {
                        case 0:
                            // "CFF " records are rebuilt from scaled widths, which needs the glyph
                            // count, units per em and width table read earlier.
                            builder.AddTable(record.Tag, DecodeScaledWidths(parser.GetTableData(record.Tag), maxpTable.NumGlyphs, headTable.UnitsPerEm, widthTable));
                            break;
                        case 1:
                            // "cmap" records go through DecodeScaledHeights.
                            builder.AddTable(record.Tag, DecodeScaledHeights(parser.GetTableData(record.Tag)));
                            break;
                        case 2:
                            // "glyf" records are expanded by DecodeDeltaArray.
                            builder.AddTable(record.Tag, DecodeDeltaArray(parser.GetTableData(record.Tag)));
                            break;
                        // "hdmx" records add nothing to the output.
                        case 3:
                            break;
                        case 4:
                            // For "hmtx" the encoder gets the builder itself, plus the glyph and
                            // instruction buffers and the head table, instead of returning bytes
                            // to add.
                            GlyphTableEncoder.Encode(builder, parser.GetTableData(record.Tag), glyphData, instructionData, headTable);
                            break;
                        // "loca" records likewise add nothing here.
                        case 5:
                            break;
                        default:
                            builder.AddTable(record.Tag, parser.GetTableData(record.Tag));
                            break;
                    }
                }
                else
                {
                    // Records with unmapped tags are copied unchanged.
                    builder.AddTable(record.Tag, parser.GetTableData(record.Tag));
                }
            }
            // The head table is serialized only after every record has been handled, including the
            // one passed to GlyphTableEncoder along with headTable.
            builder.AddTable("head", headTable.ToArray());
            return builder.ToArray();
        }
    }

    /// <summary>
    /// Expands a count-prefixed run of byte-coded differences into that many big-endian 16-bit
    /// values. The output holds the values only, without the count.
    /// </summary>
    private static byte[] DecodeDeltaArray(byte[] data)
    {
        using (var memStream = new System.IO.MemoryStream(data))
        {
            var reader = new BigEndianReader2(memStream);
            var count = reader.ReadUInt16();
            // The capacity of two bytes per value is only initial, and the stream can grow past
            // it.
            using (var memStream2 = new System.IO.MemoryStream(count * 2))
            {
                var writer = new BigEndianWriter(memStream2);
                // Each value is a difference from the one before, starting from zero.
                short previous = 0;
                for (int index = 0; index < count; index++)
                {
                    short code = reader.ReadByteValue();
                    int value;
                    // Codes 0 to 237 add directly: previous 100 with code 5 gives 105.
                    if (code < WordCode)
                    {
                        value = previous + code;
                    }
                    else if (code >= FirstNegativeCode && code <= LastNegativeCode)
                    {
                        // Negative pair: previous 10 with code 240 and second value 5 gives 10 -
                        // (238 * 1 + 5) = -233. Code 239 subtracts the second value alone.
                        short low = reader.ReadByteValue();
                        value = previous - (WordCode * (code - FirstNegativeCode) + low);
                    }
                    else if (code >= FirstPositiveCode && code <= LastPositiveCode)
                    {
                        // Positive pair: code 248 already adds one step of 238. From previous 0,
                        // code 248 with 0 gives 238, and code 249 with 3 gives 238 * 2 + 3 = 479.
                        short low = reader.ReadByteValue();
                        value = previous + WordCode * (code - FirstPositiveCode + 1) + low;
                    }
                    else
                    {
                        // Code 238 lands here and is followed by a full signed 16-bit difference.
                        value = previous + reader.ReadInt16();
                    }
                    // Sums wrap into the signed 16-bit range: previous 32700 plus 100 gives 32800,
                    // which is stored as -32736.
                    if (value < -32768)
                    {
                        value += 65536;
                    }
                    else if (value > 32767)
                    {
                        value -= 65536;
                    }
                    writer.WriteInt16(value);
                    // The wrapped value becomes the base for the next difference.
                    previous = (short)value;
                }
                return memStream2.ToArray();
            }
        }
    }

    /// <summary>
    /// A leading 65535 marks data stored as is. Otherwise the header and one byte pair per record
    /// are read, and each record gets one byte per glyph, predicted from the advance width and
    /// corrected by a delta.
    /// </summary>
    private static byte[] DecodeScaledWidths(byte[] data, ushort glyphCount, ushort unitsPerEm, WidthTable widthTable)
    {
        using (var memStream = new System.IO.MemoryStream(data))
        {
            var reader = new BigEndianReader2(memStream);
            var version = reader.ReadUInt16();
            if (version == 65535)
            {
                using (var memStream2 = new System.IO.MemoryStream())
                {
                    var writer = new BigEndianWriter(memStream2);
                    // This always writes 0, since version is 65535 here, and the rest of the data
                    // is copied after it.
                    writer.WriteUInt16(65535 - version);
                    writer.WriteBytes(data, 2, data.Length - 2);
                    return memStream2.ToArray();
                }
            }
            // The read version goes into Checksum and glyphCount into Offset, followed by the
            // record count and a 32-bit EntryFormat.
            var table = new FontLookupTable();
            table.Checksum = version;
            table.Offset = glyphCount;
            var recordCount = reader.ReadUInt16();
            table.EntryFormat = reader.ReadInt32();
            table.Entries = new PaddedRecord[(int)recordCount];
            for (int index = 0; index < recordCount; index++)
            {
                var pair = BytePair.Read(reader);
                var record = new PaddedRecord();
                // The second byte of the pair becomes Format and the first becomes Flags. Flags is
                // the scale used in the width prediction below.
                record.Format = pair.Second;
                record.Flags = pair.First;
                record.Data = new byte[(int)glyphCount];
                table.Entries[index] = record;
            }
            // The delta reader wraps the same stream and is created after the header and pairs are
            // read. Deltas are taken record by record, glyph by glyph.
            var deltaReader = new DeltaReader(memStream);
            for (int index = 0; index < recordCount; index++)
            {
                for (int glyph = 0; glyph < glyphCount; glyph++)
                {
                    // Scales the advance width by Flags over unitsPerEm, rounding in
                    // sixty-fourths, then rounds to whole units. Flags 12, advance 1000 and
                    // unitsPerEm 2048 give (768000 + 1024) / 2048 = 375, then (375 + 32) / 64 = 6.
                    // A unitsPerEm of 0 throws DivideByZeroException.
                    int width = ((64 * table.Entries[index].Flags * widthTable.GetEntry(glyph).AdvanceWidth + unitsPerEm / 2) / unitsPerEm + 32) / 64;
                    short delta = deltaReader.ReadDelta();
                    // The stored delta corrects the prediction, and the sum is truncated to a
                    // byte.
                    table.Entries[index].Data[glyph] = (byte)(width + delta);
                }
            }
            // ComputeEntryFormat runs only after the Data of every entry is filled.
            table.ComputeEntryFormat();
            return table.ToArray();
        }
    }

    /// <summary>
    /// A leading 65535 or 65534 marks stored data, which is rewritten as 0 or 1 with the rest
    /// copied. Otherwise the counts and 6-byte ratio records are copied, and each group's records
    /// are rebuilt from predicted extents plus deltas.
    /// </summary>
    private static byte[] DecodeScaledHeights(byte[] data)
    {
        using (var memStream = new System.IO.MemoryStream(data))
        {
            var reader = new BigEndianReader2(memStream);
            using (var memStream2 = new System.IO.MemoryStream())
            {
                var writer = new BigEndianWriter(memStream2);
                var version = reader.ReadUInt16();
                if (version == 65535 || version == 65534)
                {
                    writer.WriteUInt16(65535 - version);
                    writer.WriteBytes(data, 2, data.Length - 2);
                    return memStream2.ToArray();
                }
                var groupCount = reader.ReadUInt16();
                var ratioCount = reader.ReadUInt16();
                writer.WriteUInt16((int)version);
                writer.WriteUInt16((int)groupCount);
                writer.WriteUInt16((int)ratioCount);
                // Ratio records are copied unchanged, six bytes each.
                writer.WriteBytes(reader.ReadByteArray(ratioCount * 6));
                for (int group = 0; group < groupCount; group++)
                {
                    // The expected pixel height restarts at 8 for every group and rises by one per
                    // record.
                    ushort pelHeight = 8;
                    var recordCount = reader.ReadUInt16();
                    var maxScale = reader.ReadInt16();
                    var minScale = reader.ReadInt16();
                    var heightGroup = new HeightGroup();
                    heightGroup.Records = new HeightRecord[(int)recordCount];
                    // A new delta reader is made for each group on the shared stream, after that
                    // group's header is read. Each record takes three deltas in the order height,
                    // max, min.
                    var deltaReader = new DeltaReader(memStream);
                    for (int index = 0; index < recordCount; index++)
                    {
                        heightGroup.Records[index] = new HeightRecord();
                        short pelDelta = deltaReader.ReadDelta();
                        short maxDelta = deltaReader.ReadDelta();
                        short minDelta = deltaReader.ReadDelta();
                        // With zero pelDelta, record 0 gets height 8, record 1 gets 9, and so on.
                        heightGroup.Records[index].PelHeight = (ushort)(pelHeight + pelDelta);
                        // Rounded height times maxScale over 2048: height 8 with maxScale 1800
                        // gives (14400 + 1024) / 2048 = 7.
                        int maxValue = (heightGroup.Records[index].PelHeight * maxScale + 1024) / 2048;
                        // Same rounding, then negated: height 8 with minScale 500 gives -(4000 +
                        // 1024) / 2048 = -2.
                        int minValue = -(heightGroup.Records[index].PelHeight * minScale + 1024) / 2048;
                        heightGroup.Records[index].YMax = (short)(maxValue + maxDelta);
                        heightGroup.Records[index].YMin = (short)(minValue + minDelta);
                        pelHeight++;
                    }
                    // The group is serialized into the output only after all its records are set.
                    heightGroup.Write(writer);
                }
                return memStream2.ToArray();
            }
        }
    }
}
