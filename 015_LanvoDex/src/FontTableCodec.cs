/*
 * Rebuilds a container of named tables from a packed one. RebuildTables opens the source with
 * CrossRefReader2 and first parses four named objects for the counts and metrics the decoders
 * need. It then walks every table entry and adds each one to a ResourceStore, either copied as is
 * or decoded, or hands it to BlockCodec.WriteSegments, or drops it. Each of the three private
 * decoders turns a delta-coded byte array back into full values: DecodeValueDeltas by running
 * sums, DecodeDeviceWidths by adding deltas to widths predicted from hmtx, and DecodeScaledRecords
 * by adding deltas to positions scaled from a running index. The re-serialized head object is
 * added last.
 */
using System;
using System.Collections.Generic;
using System.IO;

class FontTableCodec
{
    /// <summary>
    /// Thresholds for the one-byte codes read by DecodeValueDeltas: below 238 is a literal step,
    /// 238 is followed by a 16-bit step, 239-247 start a negative step and 248-255 start a positive
    /// one.
    /// </summary>
    private const short MaxCode = 255;
    private const short PositiveBase = 248;
    private const short NegativeMax = 247;
    private const short NegativeBase = 239;
    private const short WordCode = 238;

    /// <summary>
    /// The four SeekToObject reads must come before the loop, because the decoders need NumGlyphs,
    /// NumberOfHMetrics, the hmtx entries and head.adzg. Entries are handled in the order
    /// GetValueList returns them. The head, loca and hmtx entries are replaced by decoded forms,
    /// glyf goes to BlockCodec.WriteSegments with cvt and fpgm, DLDT and trun are left out, and any
    /// other or untagged entry is copied byte for byte.
    /// </summary>
    public static byte[] RebuildTables(byte[] src, byte[] cvt, byte[] fpgm)
    {
        MemoryStream inStream = new MemoryStream(src);
        try
        {
            CrossRefReader2 r = new CrossRefReader2(inStream);
            r.EnsureLoaded();

            r.SeekToObject("head");

            HeadTable2 head = HeadTable2.Read(r.Source());
            r.SeekToObject("loca");
            MaxpTable2 loca = new MaxpTable2(r.Source());
            r.SeekToObject("glyf");
            HeadTable glyf = new HeadTable(r.Source());
            r.SeekToObject("hmtx");
            OffsetTable2 hmtx = new OffsetTable2(r.Source(), glyf.NumberOfHMetrics, loca.NumGlyphs);

            ResourceStore framebuilder = new ResourceStore(r.Header().stl);

            foreach (TableDirectoryEntry table in r.Entries().GetValueList())
            {
                // The tag map is shared static state, created on the first tagged entry. When a
                // tag is null the following check short-circuits, so TryGetValue is only reached
                // once the map exists.
                if (table.ahey != null && SymbolTables.NameIndex120 == null)
                {
                    SymbolTables.NameIndex120 = new Dictionary<string, int>(6) {
                        {"head", 0},
                        {"loca", 1},
                        {"hmtx", 2},
                        {"DLDT", 3},
                        {"glyf", 4},
                        {"trun", 5}
                    };
                }

                int m;
                if (table.ahey == null || !SymbolTables.NameIndex120.TryGetValue(table.ahey, out m))
                {
                    framebuilder.AddEntry(table.ahey, r.ReadObjectData(table.ahey));
                    continue;
                }

                switch (m)
                {
                    case 0:
                        framebuilder.AddEntry(table.ahey, DecodeDeviceWidths(r.ReadObjectData(table.ahey), loca.NumGlyphs, head.adzg, hmtx));
                        break;

                    case 1:
                        framebuilder.AddEntry(table.ahey, DecodeScaledRecords(r.ReadObjectData(table.ahey)));
                        break;

                    case 2:
                        framebuilder.AddEntry(table.ahey, DecodeValueDeltas(r.ReadObjectData(table.ahey)));
                        break;

                    // DLDT here and trun below produce no entry in the output.
                    case 3:
                        break;

                    case 4:
                        BlockCodec.WriteSegments(framebuilder, r.ReadObjectData(table.ahey), cvt, fpgm, head);
                        break;

                    case 5:
                        break;

                    default:
                        framebuilder.AddEntry(table.ahey, r.ReadObjectData(table.ahey));
                        break;
                }
            }

            // Added after the loop, so head is serialized only after any glyf entry has been
            // passed to WriteSegments together with head.
            framebuilder.AddEntry("head", head.ToByteArray());
            return framebuilder.ToBytes();
        }
        finally
        {
            inStream.Dispose();
        }
    }

    /// <summary>
    /// Input is a 16-bit count followed by that many variable-length codes. Output is that many
    /// big-endian 16-bit values, each one the previous value plus the decoded step, starting from
    /// 0. Code 100 adds 100, and code 250 with next byte 10 adds 238 * 3 + 10 = 724. Code 240 with
    /// next byte 5 adds -(238 + 5) = -243. Code 238 adds the following signed 16-bit word.
    /// </summary>
    private static byte[] DecodeValueDeltas(byte[] raw)
    {
        MemoryStream rawstream = new MemoryStream(raw);
        try
        {
            BigEndianReader3 r = new BigEndianReader3(rawstream);
            ushort nparray = r.ReadBigEndianUInt16();
            // The capacity nparray * 2 equals the output size of two bytes per value.
            MemoryStream newstream = new MemoryStream(nparray << 1);
            try
            {
                BigEndianWriter2 w = new BigEndianWriter2(newstream);
                short lastValue = 0;
                for (int i = 0; i < nparray; i++)
                {
                    short format = r.ReadUInt8();
                    int value;
                    if (format < WordCode)
                    {
                        value = lastValue + format;
                    }
                    else if (format >= PositiveBase && format <= MaxCode)
                    {
                        short lowbits = r.ReadUInt8();
                        value = lastValue + (WordCode * (format - PositiveBase + 1) + lowbits);
                    }
                    else if (format >= NegativeBase && format <= NegativeMax)
                    {
                        short highbits = r.ReadUInt8();
                        value = lastValue + -(WordCode * (format - NegativeBase) + highbits);
                    }
                    else
                    {
                        value = lastValue + r.ReadBigEndianInt16();
                    }

                    // The previous value and each step fit in 16 bits, so the sum lies within
                    // -65536 to 65534. A single adjustment of 65536 brings it back into 16-bit
                    // range, which gives wraparound arithmetic.
                    if (value < System.Int16.MinValue)
                    {
                        value += 65536;
                    }
                    else if (value > System.Int16.MaxValue)
                    {
                        value -= 65536;
                    }

                    w.WriteBigEndianInt16(value);
                    lastValue = (System.Int16)value;
                }

                return newstream.ToArray();
            }
            finally
            {
                newstream.Dispose();
            }
        }
        finally
        {
            rawstream.Dispose();
        }
    }

    /// <summary>
    /// Here loca carries the glyph count and hmetric carries head.adzg. A first word of 0xFFFF is
    /// written back as 0 and the rest is copied unchanged. Otherwise the method reads a record
    /// count, a 32-bit value and one byte pair per record. After those come recordCount * loca
    /// signed 16-bit deltas in record-major order, one per glyph per record.
    /// </summary>
    private static byte[] DecodeDeviceWidths(byte[] glyf, ushort loca, ushort hmetric, OffsetTable2 hmtx)
    {
        MemoryStream rawstream = new MemoryStream(glyf);
        try
        {
            BigEndianReader3 r = new BigEndianReader3(rawstream);
            ushort unpadded = r.ReadBigEndianUInt16();

            if (unpadded == System.UInt16.MaxValue)
            {
                MemoryStream newstream = new MemoryStream();
                try
                {
                    BigEndianWriter2 w = new BigEndianWriter2(newstream);
                    w.WriteBigEndianUInt16(System.UInt16.MaxValue - unpadded);
                    w.WriteBytes(glyf, 2, glyf.Length - 2);
                    return newstream.ToArray();
                }
                finally
                {
                    newstream.Dispose();
                }
            }

            BinaryRecordGroup group = new BinaryRecordGroup();
            group.afms = unpadded;
            group.afmr = loca;
            ushort recordCount = r.ReadBigEndianUInt16();
            group.afmp = r.ReadBigEndianInt32();
            group.afmq = new DataBlock3[recordCount];
            for (int i = 0; i < recordCount; i++)
            {
                BytePair pair = BytePair.Read(r);
                DataBlock3 record = new DataBlock3();
                record.subType = pair.Second;
                record.typeCode = pair.First;
                // The payload holds one byte per glyph and is filled in the next loop.
                record.payload = new byte[loca];
                group.afmq[i] = record;
            }

            ShortReader deltas = new ShortReader(rawstream);
            for (int i = 0; i < recordCount; i++)
            {
                for (int j = 0; j < loca; j++)
                {
                    // Predicts typeCode * width / hmetric, rounded to the nearest whole number by
                    // way of 64ths. Example: typeCode 12, width 1000 and hmetric 2048 give (768000
                    // + 1024) / 2048 = 375, then (375 + 32) / 64 = 6, so a delta of -1 stores 5. A
                    // hmetric of 0 throws DivideByZeroException.
                    int predicted = ((64 * group.afmq[i].typeCode * hmtx.GetEntry(j).aixm + hmetric / 2) / hmetric + 32) / 64;
                    short delta = deltas.ReadInt16();
                    // The byte cast keeps only the low eight bits of predicted + delta.
                    group.afmq[i].payload[j] = (byte)(predicted + delta);
                }
            }

            group.Recalculate();
            return group.ToByteArray();
        }
        finally
        {
            rawstream.Dispose();
        }
    }

    /// <summary>
    /// A first word of 0xFFFF or 0xFFFE is written back as 0 or 1 and the rest is copied. Otherwise
    /// the three header words and ratioCount six-byte records are copied through. Each group is
    /// then read as a count and two signed scales, followed by three signed deltas per record. Both
    /// r and each new ShortReader read from rawstream, and a group's header is read through r
    /// before its deltas are read through the ShortReader.
    /// </summary>
    private static byte[] DecodeScaledRecords(byte[] glyf)
    {
        MemoryStream rawstream = new MemoryStream(glyf);
        try
        {
            BigEndianReader3 r = new BigEndianReader3(rawstream);
            MemoryStream newstream = new MemoryStream();
            try
            {
                BigEndianWriter2 w = new BigEndianWriter2(newstream);
                ushort unpadded = r.ReadBigEndianUInt16();

                if (unpadded == System.UInt16.MaxValue || unpadded == System.UInt16.MaxValue - 1)
                {
                    w.WriteBigEndianUInt16(System.UInt16.MaxValue - unpadded);
                    w.WriteBytes(glyf, 2, glyf.Length - 2);
                    return newstream.ToArray();
                }

                ushort groupCount = r.ReadBigEndianUInt16();
                ushort ratioCount = r.ReadBigEndianUInt16();
                w.WriteBigEndianUInt16(unpadded);
                w.WriteBigEndianUInt16(groupCount);
                w.WriteBigEndianUInt16(ratioCount);
                w.WriteBytes(r.ReadBytes(ratioCount * 6));

                for (int group = 0; group < groupCount; group++)
                {
                    // The running index restarts at 8 for every group and rises by one per record.
                    ushort index = 8;
                    ushort recordCount = r.ReadBigEndianUInt16();
                    short xScale = r.ReadBigEndianInt16();
                    short yScale = r.ReadBigEndianInt16();
                    TableWriter3 records = new TableWriter3();
                    records.entries = new ShortPairRecord[recordCount];
                    ShortReader deltas = new ShortReader(rawstream);

                    for (int k = 0; k < recordCount; k++)
                    {
                        records.entries[k] = new ShortPairRecord();
                        short flagDelta = deltas.ReadInt16();
                        short xDelta = deltas.ReadInt16();
                        short yDelta = deltas.ReadInt16();
                        // Flags is the running index plus the first delta, truncated to unsigned
                        // 16 bits, so index 8 and delta 2 give 10.
                        records.entries[k].Flags = (ushort)(index + flagDelta);
                        // Each scale product is divided by 2048 with 1024 added for rounding, and
                        // the y result is negated. Example: Flags 10 with xScale 4096 gives (40960
                        // + 1024) / 2048 = 20. With yScale 2048 it gives -(20480 + 1024) / 2048 =
                        // -10, because integer division truncates toward zero.
                        int xPos = (records.entries[k].Flags * xScale + 1024) / 2048;
                        int yPos = -(records.entries[k].Flags * yScale + 1024) / 2048;
                        records.entries[k].X = (short)(xPos + xDelta);
                        records.entries[k].Y = (short)(yPos + yDelta);
                        index++;
                    }

                    records.WriteEntries(w);
                }

                return newstream.ToArray();
            }
            finally
            {
                newstream.Dispose();
            }
        }
        finally
        {
            rawstream.Dispose();
        }
    }
}
