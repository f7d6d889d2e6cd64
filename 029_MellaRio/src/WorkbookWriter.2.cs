internal partial class WorkbookWriter
{
    private BinaryStreamReader2 reader;
    /// <summary>
    /// True for the two-byte offset form, where each stored value is half the byte offset; false
    /// for the four-byte form.
    /// </summary>
    private bool shortOffsets;
    private CellFormatTable entries;
    /// <summary>
    /// Maps each new glyph index to its source index. CopyGlyphs fills it and grows it when it
    /// finds composite components that are not yet mapped.
    /// </summary>
    internal GlyphVisitor Offsets;
    /// <summary>
    /// Glyph byte offsets relative to the glyph header's Length; glyph i spans glyphOffsets[i] up
    /// to glyphOffsets[i + 1].
    /// </summary>
    private int[] glyphOffsets;
    /// <summary>
    /// Boxed int offsets into dataStream: one per copied glyph, plus a final aligned end offset.
    /// </summary>
    private System.Collections.ArrayList newOffsets;
    private System.IO.MemoryStream mainStream;
    private System.IO.MemoryStream dataStream;
    private System.IO.MemoryStream tableStream;
    /// <summary>
    /// Glyph indexes that ReadGlyph is currently expanding. A composite that refers back to itself,
    /// directly or through other components, stops here instead of recursing without end.
    /// </summary>
    private readonly System.Collections.Hashtable glyphsInProgress = new System.Collections.Hashtable();

    internal System.IO.MemoryStream MainStream
    {
        get { return mainStream; }
    }

    internal System.IO.MemoryStream DataStream
    {
        get { return dataStream; }
    }

    internal System.IO.MemoryStream TableStream
    {
        get { return tableStream; }
    }

    internal WorkbookWriter(BinaryStreamReader2 reader, bool shortOffsets, CellFormatTable entries)
    {
        this.reader = reader;
        this.shortOffsets = shortOffsets;
        this.entries = entries;
    }

    /// <summary>
    /// The order matters: offsets must be loaded before glyphs are copied, and CopyGlyphs fills the
    /// newOffsets that WriteOffsets writes out. The result is the number of glyph entries, because
    /// newOffsets also holds one trailing end offset.
    /// </summary>
    internal int WriteSection(FileHeader2 offsetHeader, FileHeader2 glyphHeader, GlyphVisitor glyphMap)
    {
        ReadOffsets(offsetHeader);
        CopyGlyphs(glyphHeader, glyphMap);
        WriteOffsets();
        return newOffsets.Count - 1;
    }

    /// <summary>
    /// Reads outlines only and writes no streams. Each source glyph reached through the inverted
    /// map gets its own DpiConverter with the given scale. The converter is stored under its
    /// position i in that map, not under a glyph index.
    /// </summary>
    internal System.Collections.Hashtable BuildIndex(FileHeader2 offsetHeader, FileHeader2 glyphHeader, GlyphVisitor glyphMap, int scale)
    {
        ReadOffsets(offsetHeader);
        System.Collections.Hashtable result = new System.Collections.Hashtable();
        GlyphVisitor inverted = Invert(glyphMap);
        for (int i = 0; i < inverted.GetCount(); i++)
        {
            DpiConverter converter = new DpiConverter(scale);
            int glyphIndex = (int)inverted.GetByIndex(i);
            ReadGlyph(glyphIndex, glyphHeader, converter);
            result[i] = converter;
        }
        return result;
    }

    private void ReadGlyph(int glyphIndex, FileHeader2 header, DpiConverter converter)
    {
        // Out-of-range indexes and zero-length glyphs (where the next offset equals this one) add
        // no points. The last index has no following offset, so only the range test applies to it.
        if (glyphIndex < 0 || glyphIndex >= glyphOffsets.Length
            || (glyphIndex + 1 < glyphOffsets.Length && glyphOffsets[glyphIndex + 1] == glyphOffsets[glyphIndex]))
        {
            return;
        }
        reader.Source().Position = (long)(header.Length + glyphOffsets[glyphIndex]);
        // Peeks at the contour count and rewinds, so the simple or composite reader starts at the
        // glyph's beginning; a negative count marks a composite.
        short contourCount = reader.ReadShort();
        reader.Source().Position -= 2L;
        if (contourCount < 0)
        {
            if (glyphsInProgress.ContainsKey(glyphIndex))
            {
                return;
            }
            // Removing the index in finally lets the same glyph be read again as a component in a
            // later branch, even if reading throws.
            glyphsInProgress[glyphIndex] = true;
            try
            {
                ReadCompositeGlyph(converter, header);
            }
            finally
            {
                glyphsInProgress.Remove(glyphIndex);
            }
            return;
        }
        ReadSimpleGlyph(converter);
    }

    private void ReadCompositeGlyph(DpiConverter converter, FileHeader2 header)
    {
        // Skips the contour count and the four bound values.
        reader.ReadShort();
        reader.ReadShort();
        reader.ReadShort();
        reader.ReadShort();
        reader.ReadShort();
        ComponentFlags flags;
        do
        {
            flags = (ComponentFlags)reader.ReadUShort();
            int componentIndex = reader.ReadUShort();
            // The argument pair is either two bytes or two 16-bit words, depending on
            // ArgsAreWords; it is read only to move past it.
            if ((flags & ComponentFlags.ArgsAreWords) == 0)
            {
                reader.ReadByte();
                reader.ReadByte();
            }
            else
            {
                reader.ReadUShort();
                reader.ReadUShort();
            }
            // At most one transform form is read, checked in this order. Its values are discarded,
            // which keeps the stream aligned on the next component record.
            if ((flags & ComponentFlags.HasScale) != 0)
            {
                ReadF2Dot14();
            }
            else if ((flags & ComponentFlags.HasXYScale) != 0)
            {
                ReadF2Dot14();
                ReadF2Dot14();
            }
            else if ((flags & ComponentFlags.HasTwoByTwo) != 0)
            {
                ReadF2Dot14();
                ReadF2Dot14();
                ReadF2Dot14();
                ReadF2Dot14();
            }
            // The recursive read moves the stream to the component glyph, so the position is saved
            // and restored before the next component record is read.
            long position = reader.Source().Position;
            ReadGlyph(componentIndex, header, converter);
            reader.Source().Position = position;
        }
        while ((flags & ComponentFlags.MoreComponents) != 0);
        if ((flags & ComponentFlags.HasInstructions) != 0)
        {
            int instructionLength = reader.ReadUShort();
            reader.ReadBytes(instructionLength);
        }
    }

    /// <summary>
    /// Reads signed 2.14 fixed point. The arithmetic shift gives the signed integer part, and the
    /// low 14 bits divided by 16383 give the fraction. 0x4000 gives 1.0, 0xC000 (-16384) gives -1 +
    /// 0 = -1.0, and 0x2000 gives 8192 / 16383, about 0.50003.
    /// </summary>
    private float ReadF2Dot14()
    {
        short value = reader.ReadShort();
        int integer = value >> 14;
        float fraction = (value & 0x3FFF) / 16383f;
        return (float)integer + fraction;
    }

    private void ReadSimpleGlyph(DpiConverter converter)
    {
        int contourCount = reader.ReadShort();
        // Skips the four bound values that follow the contour count.
        reader.ReadShort();
        reader.ReadShort();
        reader.ReadShort();
        reader.ReadShort();
        int[] endPoints = new int[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            endPoints[i] = reader.ReadUShort();
        }
        int pointCount = 0;
        // The point count is one past the largest end point seen: end points 3 and 7 give 4, then
        // 8.
        for (int i = 0; i < endPoints.Length; i++)
        {
            pointCount = 1 + ((pointCount < endPoints[i]) ? endPoints[i] : pointCount);
        }
        int instructionLength = reader.ReadUShort();
        reader.ReadBytes(instructionLength);

        byte[] flags = new byte[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            byte flag = reader.ReadByte();
            flags[i] = flag;
            bool[] bits = ByteUtil.ByteToBits(flags[i]);
            // A set bits[3] means the next byte repeats this flag for that many following points.
            // The loop index advances inside, and the i + 1 < pointCount test stops a large count
            // from running past the array.
            if (bits[3])
            {
                int repeatCount = reader.ReadByte();
                for (int j = 0; j < repeatCount && i + 1 < pointCount; j++)
                {
                    i++;
                    flags[i] = flag;
                }
            }
        }

        int[] xs = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            bool[] bits = ByteUtil.ByteToBits(flags[i]);
            // Short form: one unsigned byte, whose sign comes from bits[4] (set means positive).
            // In the long form, a set bits[4] reads nothing and leaves the entry at zero;
            // otherwise a signed 16-bit value is read.
            if (bits[1])
            {
                xs[i] = reader.ReadByte() * (bits[4] ? 1 : -1);
            }
            else
            {
                xs[i] = bits[4] ? xs[i] : reader.ReadShort();
            }
        }

        int[] ys = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            bool[] bits = ByteUtil.ByteToBits(flags[i]);
            // Uses the same encoding as x, with bits[2] and bits[5].
            if (bits[2])
            {
                ys[i] = reader.ReadByte() * (bits[5] ? 1 : -1);
            }
            else
            {
                ys[i] = bits[5] ? ys[i] : reader.ReadShort();
            }
        }

        int contour = 0;
        for (int i = 0; i < pointCount; i++)
        {
            bool[] bits = ByteUtil.ByteToBits(flags[i]);
            // End points are matched in order, so a point closes a contour only when it equals the
            // next unmatched end point.
            bool isEndPoint = contour < endPoints.Length && endPoints[contour] == i;
            if (isEndPoint)
            {
                contour++;
            }
            converter.Converter.AddPoint(xs[i], ys[i], bits[0], isEndPoint);
        }
    }

    /// <summary>
    /// Swaps keys and values, so a source-to-new map becomes new-to-source.
    /// </summary>
    private static GlyphVisitor Invert(GlyphVisitor map)
    {
        GlyphVisitor result = new GlyphVisitor();
        for (int i = 0; i < map.GetCount(); i++)
        {
            int key = map.GetKey(i);
            int value = (int)map.GetByIndex(i);
            result.Add(value, key);
        }
        return result;
    }

    private void ReadOffsets(FileHeader2 header)
    {
        // Uses header.Length as the start of the offset table and header.Checksum as its byte
        // length, so the entry count is that length divided by the entry size.
        reader.Source().Position = (long)header.Length;
        if (!shortOffsets)
        {
            int count = header.Checksum / 4;
            glyphOffsets = new int[count];
            for (int i = 0; i < count; i++)
            {
                glyphOffsets[i] = reader.ReadInt();
            }
        }
        else
        {
            int count = header.Checksum / 2;
            glyphOffsets = new int[count];
            for (int i = 0; i < count; i++)
            {
                // Short entries store half the byte offset, so a stored 50 means byte 100.
                glyphOffsets[i] = reader.ReadUShort() * 2;
            }
        }
    }

    private void WriteOffsets()
    {
        mainStream = new System.IO.MemoryStream();
        EndianWriter writer = new EndianWriter(mainStream);
        if (shortOffsets)
        {
            for (int i = 0; i < newOffsets.Count; i++)
            {
                // Halving reverses the doubling in ReadOffsets; integer division drops the low
                // bit, so only even offsets round-trip.
                writer.WriteUInt16((ushort)((int)newOffsets[i] / 2));
            }
        }
        else
        {
            for (int i = 0; i < newOffsets.Count; i++)
            {
                writer.WriteInt32((int)newOffsets[i]);
            }
        }
        writer.Flush();
    }

    private void CopyGlyphs(FileHeader2 header, GlyphVisitor glyphMap)
    {
        // Builds new-to-source pairs from glyphMap, which maps source to new. When two source
        // glyphs share a new index, the first one met is kept.
        Offsets = new GlyphVisitor();
        for (int i = 0; i < glyphMap.GetCount(); i++)
        {
            int oldIndex = glyphMap.GetKey(i);
            int newIndex = (int)glyphMap.GetByIndex(i);
            if (!Offsets.ContainsKey(newIndex))
            {
                Offsets.Add(newIndex, oldIndex);
            }
        }

        newOffsets = new System.Collections.ArrayList();
        dataStream = new System.IO.MemoryStream();
        EndianWriter dataWriter = new EndianWriter(dataStream);
        tableStream = new System.IO.MemoryStream();
        EndianWriter tableWriter = new EndianWriter(tableStream);

        // Offsets.GetCount() is re-read on each pass, so components added further down during the
        // loop are copied too, after the glyphs that refer to them.
        for (int i = 0; i < Offsets.GetCount(); i++)
        {
            int glyphIndex = (int)Offsets.GetByIndex(i);
            // A glyph needs a following offset to give its length, so the final index and any
            // beyond it are skipped and get no entry.
            if (glyphIndex >= glyphOffsets.Length - 1)
            {
                continue;
            }
            // The offset is recorded before any bytes are written, so a zero-length glyph still
            // keeps a slot that points at the next glyph's start.
            newOffsets.Add((int)dataWriter.OutputStream().Position);
            reader.Source().Position = (long)(header.Length + glyphOffsets[glyphIndex]);
            int length = glyphOffsets[glyphIndex + 1] - glyphOffsets[glyphIndex];
            int remaining = length;
            short contourCount = reader.ReadShort();
            if (length > 0)
            {
                // A positive contour count means a simple glyph, which is copied byte for byte.
                // Otherwise, including a zero count, the data is parsed as a composite so its
                // component indexes can be renumbered.
                if (contourCount > 0)
                {
                    reader.Source().Position -= 2L;
                    byte[] glyph = reader.ReadBytes(length);
                    dataWriter.WriteBytes(glyph, 0, glyph.Length);
                }
                else
                {
                    dataWriter.WriteInt16(contourCount);
                    remaining -= 2;
                    byte[] bounds = reader.ReadBytes(8);
                    dataWriter.WriteBytes(bounds, 0, bounds.Length);
                    remaining -= bounds.Length;
                    ComponentFlags flags;
                    do
                    {
                        flags = (ComponentFlags)reader.ReadUShort();
                        dataWriter.WriteUInt16((ushort)flags);
                        remaining -= 2;
                        int componentIndex = reader.ReadUShort();
                        object mapped = glyphMap[componentIndex];
                        int newComponentIndex;
                        // A component with no new index yet gets one past the key at the last
                        // position of Offsets. It is added to both maps, so later references reuse
                        // that index and the outer loop copies the component.
                        if (mapped == null)
                        {
                            int lastIndex = Offsets.GetKey(Offsets.GetCount() - 1);
                            newComponentIndex = lastIndex + 1;
                            glyphMap.Add(componentIndex, newComponentIndex);
                            Offsets.Add(newComponentIndex, componentIndex);
                        }
                        else
                        {
                            newComponentIndex = (int)mapped;
                        }
                        // GetComponentSize counts the argument and transform bytes, which are
                        // copied unchanged after the renumbered index.
                        byte[] arguments = reader.ReadBytes(GetComponentSize(flags));
                        dataWriter.WriteUInt16((ushort)newComponentIndex);
                        remaining -= 2;
                        dataWriter.WriteBytes(arguments, 0, arguments.Length);
                        remaining -= arguments.Length;
                    }
                    while ((flags & ComponentFlags.MoreComponents) != 0);
                    if ((flags & ComponentFlags.HasInstructions) != 0)
                    {
                        int instructionLength = reader.ReadUShort();
                        byte[] instructions = reader.ReadBytes(instructionLength);
                        dataWriter.WriteUInt16((ushort)instructionLength);
                        remaining -= 2;
                        dataWriter.WriteBytes(instructions, 0, instructions.Length);
                        remaining -= instructions.Length;
                    }
                    // Pads with zero bytes up to the source glyph's length, so each copied entry
                    // is as long as the original.
                    if (remaining > 0)
                    {
                        reader.ReadBytes(remaining);
                        dataWriter.WriteBytes(new byte[20], 0, remaining);
                    }
                }
            }
            // Writes one table record per copied glyph, in the same order as the offsets,
            // including empty glyphs.
            ValuePair entry = entries.GetEntry(glyphIndex);
            entry.WriteTo(tableWriter);
        }

        dataWriter.Flush();
        // Rounds the data end up to a multiple of four: 13 becomes 16, and 16 stays 16. The 0 to 3
        // padding bytes are then written, and this end becomes the last offset.
        int alignedEnd = ((int)dataWriter.OutputStream().Position + 3) & -4;
        newOffsets.Add(alignedEnd);
        dataWriter.WriteBytes(new byte[4], 0, alignedEnd - (int)dataWriter.OutputStream().Position);
        tableWriter.Flush();
    }

    /// <summary>
    /// Counts the bytes after the component index: 2 or 4 for the arguments, plus 2, 4 or 8 for one
    /// transform form, checked in the same order as ReadCompositeGlyph. ArgsAreWords with
    /// HasXYScale gives 4 + 4 = 8.
    /// </summary>
    private static int GetComponentSize(ComponentFlags flags)
    {
        int size = ((flags & ComponentFlags.ArgsAreWords) == 0) ? 2 : 4;
        if ((flags & ComponentFlags.HasScale) != 0)
        {
            size += 2;
        }
        else if ((flags & ComponentFlags.HasXYScale) != 0)
        {
            size += 4;
        }
        else if ((flags & ComponentFlags.HasTwoByTwo) != 0)
        {
            size += 8;
        }
        return size;
    }

    /// <summary>
    /// Bit values of the flags word in composite glyph component records; only some of them are
    /// tested here.
    /// </summary>
    [System.Flags]
    private enum ComponentFlags : int
    {
        ArgsAreWords = 1,
        ArgsAreXYValues = 2,
        RoundToGrid = 4,
        HasScale = 8,
        Reserved = 16,
        MoreComponents = 32,
        HasXYScale = 64,
        HasTwoByTwo = 128,
        HasInstructions = 256,
        UseMyMetrics = 512
    }
}
