/*
 * Rebuilds a glyph table from three parallel byte streams: glyph records, push values and
 * instruction code. Write decodes records until the glyph stream is exhausted, noting each start
 * offset, and ReadGlyph peeks the signed contour count to choose the composite or simple path.
 * Both paths read their fields from the glyph stream, then ReadInstructions draws from all three
 * streams, so the readers advance together and glyphs must be decoded strictly in order.
 */
using System;
using System.IO;
internal class PackedStreamWriter {
    public static void Write(PackageWriter package, byte[] glyphData, byte[] pushData, byte[] codeData, FontHeaderReader header) {
        Record2 record = default(Record2);
        using (MemoryStream glyphStream = new MemoryStream(glyphData)) {
            using (MemoryStream pushStream = new MemoryStream(pushData)) {
                using (MemoryStream codeStream = new MemoryStream(codeData)) {
                    BigEndianReader glyphReader = new BigEndianReader(glyphStream);
                    BigEndianReader pushReader = new BigEndianReader(pushStream);
                    BigEndianReader codeReader = new BigEndianReader(codeStream);
                    using (MemoryStream output = new MemoryStream()) {
                        BigEndianWriter writer = new BigEndianWriter(output);
                        TableBuilder offsets = new TableBuilder();
                        while (glyphStream.Position < glyphStream.Length) {
                            // The offset is taken before decoding, so a record with no tag writes
                            // nothing itself and shares its start offset with the next entry.
                            offsets.ahrl().Add((int)output.Position);
                            record = ReadGlyph(codeReader, pushReader, glyphReader);
                            if (!record.HasNoTag()) {
                                record.Write(writer);
                            }
                            Guard.abpm(output, 4);
                        }
                        // One final offset after the loop marks the end of the last record, giving
                        // one more offset than there are records.
                        offsets.ahrl().Add((int)output.Position);
                        offsets.ahrm();
                        header.ahsm(offsets.ahrk());
                        package.AddEntry("loca", output.ToArray());
                        package.AddEntry("loca", offsets.mcr());
                    }
                }
            }
        }
    }
    private static Record2 ReadGlyph(BigEndianReader codeReader, BigEndianReader pushReader, BigEndianReader glyphReader) {
        short contourCount = glyphReader.ReadInt16();
        // Rewinds the two peeked bytes so the chosen reader starts again at the contour count.
        glyphReader.BaseStream.Position -= 2L;
        if (contourCount < (short)0) {
            return ReadCompositeGlyph(glyphReader, pushReader, codeReader);
        }
        return ReadSimpleGlyph(glyphReader, pushReader, codeReader);
    }
    private static Record2 ReadCompositeGlyph(BigEndianReader glyphReader, BigEndianReader pushReader, BigEndianReader codeReader) {
        short contourCount = glyphReader.ReadInt16();
        FlaggedRecord glyph = new FlaggedRecord();
        glyph.Tag = contourCount;
        glyph.Index = glyphReader.ReadInt16();
        glyph.Count = glyphReader.ReadInt16();
        glyph.Level = glyphReader.ReadInt16();
        glyph.Flags = glyphReader.ReadInt16();
        glyph.allj(glyphReader);
        // Instructions are read only when allh is set after allj has consumed its part of the
        // glyph stream.
        if (!glyph.allh) {
            return glyph;
        }
        glyph.allf = ReadInstructions(glyphReader, pushReader, codeReader);
        return glyph;
    }
    private static Record2 ReadSimpleGlyph(BigEndianReader glyphReader, BigEndianReader pushReader, BigEndianReader codeReader) {
        short contourCount = glyphReader.ReadInt16();
        CompoundGlyph glyph = new CompoundGlyph();
        // A count of 32767 means the real count and four explicit fields follow; otherwise the
        // bounds are computed from the points afterwards.
        bool hasBounds = contourCount == 32767;
        if (!hasBounds) {
            glyph.Tag = contourCount;
        }
        else {
            glyph.Tag = glyphReader.ReadInt16();
            glyph.Index = glyphReader.ReadInt16();
            glyph.Count = glyphReader.ReadInt16();
            glyph.Level = glyphReader.ReadInt16();
            glyph.Flags = glyphReader.ReadInt16();
        }
        // Zero or negative counts end the record with no points and no instructions.
        if (glyph.Tag <= 0) {
            return glyph;
        }
        IntList2 endPoints = new IntList2((int)glyph.Tag);
        int endPoint = 0;
        // End points arrive as deltas and are summed: deltas 3 and 4 give end points 3 and 7, so
        // eight points follow.
        for (int contour = 0; contour < glyph.Tag; contour++) {
            endPoint += Read255UShort(glyphReader);
            endPoints.Add(endPoint);
        }
        int pointCount = endPoint + 1;
        byte[] pointFlags = glyphReader.ReadBytes(pointCount);
        // Throws when the stream ends before there is one flag byte per point.
        if (pointFlags == null || pointFlags.Length < pointCount) {
            throw new InvalidOperationException("Invalid font collection table.");
        }
        glyph.components = new GlyphComponent2[pointCount];
        int x = 0;
        int y = 0;
        // Each flag byte makes FlagDecoder.afek read a delta; x and y are running sums, and the
        // point is marked when it is a contour end.
        for (int point = 0; point < pointCount; point++) {
            FlagDecoder delta = FlagDecoder.afek(glyphReader, pointFlags[point]);
            x += delta.afei;
            y += delta.afej;
            glyph.components[point] = new GlyphComponent2(delta.afei, delta.afej, x, y, delta.afeh, endPoints.Contains(point));
        }
        if (!hasBounds) {
            glyph.ComputeBounds();
        }
        glyph.data = ReadInstructions(glyphReader, pushReader, codeReader);
        return glyph;
    }
    private static byte[] ReadInstructions(BigEndianReader glyphReader, BigEndianReader pushReader, BigEndianReader codeReader) {
        // The push count and code length come from the glyph stream; the push values and code
        // bytes come from their own streams and are written in that order.
        ushort pushCount = Read255UShort(glyphReader);
        ushort codeSize = Read255UShort(glyphReader);
        using (MemoryStream stream = new MemoryStream()) {
            BigEndianWriter writer = new BigEndianWriter(stream);
            short[] pushValues = ReadPushData(pushReader, pushCount);
            ChunkCodec.WriteShortArray(writer, pushValues);
            byte[] code = codeReader.ReadBytes((int)codeSize);
            writer.WriteBytes(code, 0, code.Length);
            return stream.ToArray();
        }
    }
    private static short[] ReadPushData(BigEndianReader reader, ushort count) {
        short[] values = new short[(int)count];
        int index = 0;
        while (index < count) {
            short code = reader.ReadByte();
            // Code 251 repeats the value two places back around one new value: with a and b stored
            // and new value c, it appends a, c, a.
            if (code == 251) {
                // Two earlier values must exist and all three outputs must fit within count,
                // otherwise the table is rejected.
                if (index < 2 || index + 3 > count) {
                    throw new InvalidOperationException("Invalid font collection table.");
                }
                short hop = values[index - 2];
                values[index++] = hop;
                values[index++] = Read255Short(reader);
                values[index++] = hop;
            } else if (code == 252) {
                if (index < 2 || index + 5 > count) {
                    throw new InvalidOperationException("Invalid font collection table.");
                }
                short hop = values[index - 2];
                values[index++] = hop;
                values[index++] = Read255Short(reader);
                values[index++] = hop;
                values[index++] = Read255Short(reader);
                values[index++] = hop;
            } else {
                // Any other byte begins a plain value, so it is pushed back and read again by
                // Read255Short.
                reader.BaseStream.Position -= 1L;
                values[index++] = Read255Short(reader);
            }
        }
        return values;
    }
    /// <summary>
    /// Bytes below 253 are the value itself; 255 adds 253 to the next byte and 254 adds 506, so 255
    /// then 10 gives 263 and 254 then 10 gives 516, while 253 reads a full 16-bit value.
    /// </summary>
    private static ushort Read255UShort(BigEndianReader reader) {
        short code = reader.ReadByte();
        switch (code) {
        case 253:
            return reader.ReadUInt16();
        case 254:
            return (ushort)(reader.ReadByte() + 506);
        case 255:
            return (ushort)(reader.ReadByte() + 253);
        }
        return (ushort)code;
    }
    private static short Read255Short(BigEndianReader reader) {
        short code = reader.ReadByte();
        // A leading 253 returns a signed 16-bit value directly, without any sign prefix.
        if (code == 253) {
            return reader.ReadInt16();
        }
        short sign = 1;
        // A 250 prefix only negates: the following byte goes through the 255, 254 or plain
        // branches, so 250, 254, 3 yields -503.
        if (code == 250) {
            sign = -1;
            code = reader.ReadByte();
        }
        short value;
        if (code == 255) {
            value = (short)(reader.ReadByte() + 250);
        } else if (code == 254) {
            value = (short)(reader.ReadByte() + 500);
        } else {
            value = code;
        }
        return (short)(value * sign);
    }
}
