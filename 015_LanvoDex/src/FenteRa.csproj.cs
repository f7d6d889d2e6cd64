/*
 * Copies and parses TrueType glyph data read through a big-endian font reader. ReadLocaTable loads
 * per-glyph offsets into alqd. Compile copies each selected glyph into a new glyph stream, records
 * the new start positions in alqc, writes one loca entry per glyph, and then serializes alqc into
 * the table stream. BuildGlyphEntries walks the same selection and instead turns each glyph
 * outline into a CurvePathBuilder, recursing through composite glyphs with a shared
 * TransformMatrix. Both entry points load the loca table before reading any glyph, and the three
 * stream accessors return null until Compile has run.
 */
using System;
using System.Windows.Media;

internal partial class GlyphSubsetter
{
    private readonly bool _downloadEmbeddedFonts;
    private readonly BigEndianReader3 _fontFile;
    private System.IO.MemoryStream _glyphStream;
    private System.IO.MemoryStream _locaStream;
    private System.IO.MemoryStream _tableStream;
    /// <summary>
    /// Glyph indices on the current ReadGlyph call chain. A composite that refers back to a glyph
    /// already on the chain is skipped, so the recursion cannot loop forever.
    /// </summary>
    private readonly System.Collections.Generic.List<int> _glyphsBeingRead = new System.Collections.Generic.List<int>();

    private OffsetTable2 _fontSubset;

    internal GlyphSubsetter(BigEndianReader3 fontFile, bool downloadEmbeddedFonts)
    {
        this._fontFile = fontFile;
        this._downloadEmbeddedFonts = downloadEmbeddedFonts;
    }

    internal GlyphSubsetter(BigEndianReader3 fontFile, bool downloadEmbeddedFonts, OffsetTable2 fontSubset)
    {
        this._fontFile = fontFile;
        this._downloadEmbeddedFonts = downloadEmbeddedFonts;
        this._fontSubset = fontSubset;
    }


    internal System.IO.MemoryStream TableStream()
    {
        return this._tableStream;
    }

    internal System.IO.MemoryStream GlyphStream()
    {
        return this._glyphStream;
    }

    internal System.IO.MemoryStream LocaStream()
    {
        return this._locaStream;
    }

    /// <summary>
    /// Bit values tested in the flags word that comes before each component of a composite glyph.
    /// </summary>
    [Flags]
    private enum GlyphFlags
    {
        Arg1And2AreWords = 1,
        ArgsAreXYValues = 2,
        RoundXYToGrid = 4,
        WeHaveAScale = 8,
        MoreComponents = 32,
        WeHaveAnXAndYScale = 64,
        WeHaveATwoByTwo = 128,
        WeHaveInstructions = 256,
        UseMyMetrics = 512,
    }

    /// <summary>
    /// Order matters: WriteGlyphTable reads the offsets that ReadLocaTable loaded and fills alqc,
    /// and WriteOffsetTable then serializes alqc.
    /// </summary>
    internal int Compile(TableDirectoryEntry locaTable, TableDirectoryEntry glyphTable, OffsetTable2 fontSubset, IntKeyedSortedList glyphMap)
    {
        this.ReadLocaTable(locaTable);
        this.WriteGlyphTable(glyphTable, fontSubset, glyphMap);
        this.WriteOffsetTable();
        return alqc.GetValues().aoky() - 1;
    }

    /// <summary>
    /// The map is inverted so that position k yields an original glyph index, and entry k of the
    /// result holds that glyph's outline. For example, the map {3→0, 7→1} gives hashtable[0] =
    /// outline of glyph 3. Every glyph gets its own builder and starts with a null matrix.
    /// </summary>
    internal System.Collections.Hashtable BuildGlyphEntries(
           TableDirectoryEntry locaTable, 
           TableDirectoryEntry glyphTable,
           IntKeyedSortedList glyphMap,
           int builderSetting)
    {
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
        this.ReadLocaTable(locaTable);
        IntKeyedSortedList invertedLoca = Invert(glyphMap);
        for (int index = 0; index < invertedLoca.Count(); ++index)
        {
            CurvePathBuilder glyph = new CurvePathBuilder(builderSetting);
            this.ReadGlyph((int)invertedLoca.GetValueAt(index), glyphTable, glyph, (TransformMatrix) null);
            hashtable[(object)index] = (object)glyph;
        }
        return hashtable;
    }

    /// <summary>
    /// glyphOffset is used as a glyph index into the alqd offsets. If its offset equals the next
    /// index's offset, the glyph is empty and adds nothing.
    /// </summary>
    private void ReadGlyph(
           int glyphOffset,
           TableDirectoryEntry glyphTable,
           CurvePathBuilder glyph,
           TransformMatrix matrix)
    {
        if (this._glyphsBeingRead.Contains(glyphOffset))
            return;
        this._glyphsBeingRead.Add(glyphOffset);
        try
        {
            if (this.alqd.GetValues().aold(glyphOffset + 1) == this.alqd.GetValues().aold(glyphOffset))
                return;
            // The contour count is only peeked here; stepping back two bytes lets the simple or
            // composite reader parse the header from its start.
            this._fontFile.BaseStream().Position = glyphTable.ahex + this.alqd.GetValues().aold(glyphOffset);
            short contourCount = this._fontFile.ReadBigEndianInt16();
            this._fontFile.BaseStream().Position -= 2L;
            if (TransformMatrix.ahbg(matrix, (TransformMatrix) null))
                matrix = new TransformMatrix();

            // A non-negative contour count marks a simple glyph, and a negative count marks a
            // composite.
            if (contourCount >= 0)
                this.ReadSimpleGlyph(glyph, matrix);
            else
                this.ReadCompositeGlyph(glyph, glyphTable, matrix);
        }
        finally
        {
            // This removes the last entry, which belongs to this call because nested calls remove
            // theirs first. It also runs on the early return for empty glyphs.
            this._glyphsBeingRead.RemoveAt(this._glyphsBeingRead.Count - 1);
        }
    }

    private void ReadCompositeGlyph(
           CurvePathBuilder glyph,
           TableDirectoryEntry glyphTable,
           TransformMatrix matrix)
    {
        GlyphFlags flags;
        // Skips the contour count and the four bounding-box words.
        for (int index = 0; index < 5; ++index)
            this._fontFile.ReadBigEndianInt16();
        do
        {
            flags = (GlyphFlags)this._fontFile.ReadBigEndianUInt16();
            int glyphIndex = this._fontFile.ReadBigEndianUInt16();
            int argument1;
            int argument2;
            // Word arguments are signed 16-bit values. Byte arguments pass through sbyte, so 0xFF
            // reads as -1.
            if ((flags & GlyphFlags.Arg1And2AreWords) != 0)
            {
                argument1 = this._fontFile.ReadBigEndianInt16();
                argument2 = this._fontFile.ReadBigEndianInt16();
            }
            else
            {
                argument1 = unchecked((sbyte)this._fontFile.ReadUInt8());
                argument2 = unchecked((sbyte)this._fontFile.ReadUInt8());
            }

            // matrix.ahbe receives the offsets before the component is read and their negatives
            // after it, around the recursive call.
            if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
                matrix.ahbe((float)argument1, (float)argument2);

            // Scale values are read only to move past them; their results are not used here.
            if ((flags & GlyphFlags.WeHaveAScale) != 0)
            {
                this.ReadF2Dot14();
            }
            else if ((flags & GlyphFlags.WeHaveAnXAndYScale) != 0)
            {
                this.ReadF2Dot14();
                this.ReadF2Dot14();
            }
            else if ((flags & GlyphFlags.WeHaveATwoByTwo) != 0)
            {
                this.ReadF2Dot14();
                this.ReadF2Dot14();
                this.ReadF2Dot14();
                this.ReadF2Dot14();
            }
            // The recursive read seeks elsewhere in the file, so the position is saved and
            // restored so the next component record is read from the right place.
            long position = this._fontFile.BaseStream().Position;
            this.ReadGlyph(glyphIndex, glyphTable, glyph, matrix);
            this._fontFile.BaseStream().Position = position;
            if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
                matrix.ahbe((float)-argument1, (float)-argument2);
        }
        while ((flags & GlyphFlags.MoreComponents) != 0);

        // Instructions after the last component are skipped.
        if ((flags & GlyphFlags.WeHaveInstructions) != 0)
        {
            int instructionLength = this._fontFile.ReadBigEndianUInt16();
            this._fontFile.ReadBytes(instructionLength);
        }
    }

    private void ReadSimpleGlyph(CurvePathBuilder glyph, TransformMatrix matrix)
    {
        int contourCount = this._fontFile.ReadBigEndianInt16();
        // Skips the four bounding-box words that follow the contour count.
        for (int index = 0; index < 4; ++index)
            this._fontFile.ReadBigEndianInt16();
        int[] endPoints = new int[contourCount];
        for (int index = 0; index < endPoints.Length; ++index)
            endPoints[index] = (int)this._fontFile.ReadBigEndianUInt16();
        int pointCount = 0;
        // pointCount ends one past the largest end-point index. With end points 3 and 9 it becomes
        // 4 and then 10.
        for (int index = 0; index < endPoints.Length; ++index)
            pointCount = 1 + (pointCount < endPoints[index] ? endPoints[index] : pointCount);
        int instructionLength = this._fontFile.ReadBigEndianUInt16();
        this._fontFile.ReadBytes(instructionLength);
        byte[] pointFlags = new byte[pointCount];
        // A flag with flagBits[3] set is followed by a repeat count byte. The same flag is copied
        // into that many following slots, stopping at pointCount.
        for (int index1 = 0; index1 < pointCount; ++index1)
        {
            byte b = (byte)this._fontFile.ReadUInt8();
            pointFlags[index1] = b;
            bool[] flagArray1 = DataUtilities.ToBoolArray(pointFlags[index1]);
            if (flagArray1[3])
            {
                int count = this._fontFile.ReadUInt8();
                for (int index2 = 0; index2 < count && index1 + 1 < pointCount; ++index2)
                    pointFlags[++index1] = b;
            }
        }

        // When flagBits[1] is set, the x value is one byte, negated unless flagBits[4] is set; for
        // example, byte 5 with [4] clear gives -5. Otherwise a set [4] keeps the slot's zero and a
        // clear [4] reads a signed word.
        int[] xCoordinates = new int[pointCount];
        for (int index = 0; index < xCoordinates.Length; ++index)
        {
            bool[] flagBits = DataUtilities.ToBoolArray(pointFlags[index]);
            if (flagBits[1])
                xCoordinates[index] = this._fontFile.ReadUInt8() * (flagBits[4] ? 1 : -1);
            else
                xCoordinates[index] = flagBits[4] ? xCoordinates[index] : this._fontFile.ReadBigEndianInt16();
        }

        // Y values follow the same rules using flagBits[2] for the byte form and flagBits[5] for
        // the sign or repeat.
        int[] yCoordinates = new int[pointCount];
        for (int index = 0; index < yCoordinates.Length; ++index)
        {
            bool[] flagBits = DataUtilities.ToBoolArray(pointFlags[index]);
            if (flagBits[2])
                yCoordinates[index] = this._fontFile.ReadUInt8() * (flagBits[5] ? 1 : -1);
            else
                yCoordinates[index] = flagBits[5] ? yCoordinates[index] : this._fontFile.ReadBigEndianInt16();
        }
        // Only the first point goes through matrix.ahbe, and its result is truncated to integers.
        if (pointCount > 0 && TransformMatrix.ahbe(matrix, (TransformMatrix) null))
        {
            System.Drawing.PointF point = new System.Drawing.PointF((float)xCoordinates[0], (float)yCoordinates[0]);
            System.Drawing.PointF pointF = matrix.ahbe(point);
            xCoordinates[0] = (int)pointF.X;
            yCoordinates[0] = (int)pointF.Y;
        }
        // index3 tracks the current contour. A point whose index equals that contour's end point
        // closes it and moves on to the next, so with end points [3, 9] points 3 and 9 are passed
        // as contour ends. pyo also gets flagArray2[0] and whether the point is the very first
        // one.
        int index3 = 0;
        for (int index2 = 0; index2 < pointFlags.Length; ++index2)
        {
            bool[] flagArray2 = DataUtilities.ToBoolArray(pointFlags[index2]);
            bool flag = endPoints[index3] == index2;
            if (flag)
                ++index3;
            glyph.Segments().pyo(xCoordinates[index2], yCoordinates[index2], flagArray2[0], flag, index2 == 0);
        }
    }

    /// <summary>
    /// The top two bits form a signed integer part through the arithmetic shift, and the low 14
    /// bits are a fraction over 16384. 0x7000 gives 1 + 0.75 = 1.75, and 0xC000 gives -1 + 0 = -1.
    /// </summary>
    private float ReadF2Dot14()
    {
        short value = this._fontFile.ReadBigEndianInt16();
        int num = value >> 14;
        float fraction = (value & 16383) / 16384f;
        return (float)num + fraction;
    }

    /// <summary>
    /// Fills alqd with the per-glyph offsets that ReadGlyph and WriteGlyphTable add to
    /// glyphTable.ahex, looking up index n and n + 1.
    /// </summary>
    private void ReadLocaTable(TableDirectoryEntry locaTable)
    {
        this._fontFile.BaseStream().Position = (long)locaTable.ahex;
        this.alqd = ValueTable.ReadEntries(this._fontFile, locaTable.Offset, this._downloadEmbeddedFonts);
    }

    /// <summary>
    /// Creates a new table stream on each call, so it must run after WriteGlyphTable has filled
    /// alqc.
    /// </summary>
    private void WriteOffsetTable()
    {
        this._tableStream = new System.IO.MemoryStream();
        BigEndianWriter2 writer = new BigEndianWriter2(this._tableStream);
        this.alqc.__nef2d127de37b942baad06145(writer);
    }

    /// <summary>
    /// Before each glyph, the glyph stream's current length goes into alqc, and one more position
    /// is added after the loop. With n glyphs alqc gets n + 1 positions, and each glyph's size is
    /// the gap between neighbouring positions.
    /// </summary>
    private void WriteGlyphTable(TableDirectoryEntry glyphTable, OffsetTable2 fontSubset, IntKeyedSortedList glyphMap)
    {
        IntKeyedSortedList invertedLoca = Invert(glyphMap);
        alqc = new ValueTable(this._downloadEmbeddedFonts);
        this._glyphStream = new System.IO.MemoryStream();
        BigEndianWriter2 glyphWriter = new BigEndianWriter2(this._glyphStream);
        this._locaStream = new System.IO.MemoryStream();
        BigEndianWriter2 locaWriter = new BigEndianWriter2(this._locaStream);

        int idx = 0;
        while (idx < invertedLoca.Count())
        {
            alqc.GetValues().aolb((int)glyphWriter.BaseStream().Position);
            int orgIdx = (int)invertedLoca.GetValueAt(idx);
            this._fontFile.BaseStream().Position = glyphTable.ahex + this.alqd.GetValues().aold(orgIdx);
            // The byte length is the difference of consecutive alqd offsets. A glyph of zero
            // length writes no bytes but still gets a position and a loca entry.
            int count = this.alqd.GetValues().aold(orgIdx + 1) - this.alqd.GetValues().aold(orgIdx);
            if (count > 0)
            {
                short contourCount = this._fontFile.ReadBigEndianInt16();
                if (contourCount >= 0)
                {
                    // A simple glyph is copied byte for byte after stepping back over the peeked
                    // count.
                    this._fontFile.BaseStream().Position -= 2L;
                    byte[] glyphData = this._fontFile.ReadBytes(count);
                    glyphWriter.WriteBytes(glyphData, 0, glyphData.Length);
                }
                else
                {
                    // A composite is rebuilt: the count and 8 bounding-box bytes are copied, and
                    // then every component gets its glyph index remapped.
                    glyphWriter.WriteBigEndianInt16(contourCount);
                    byte[] boundingBox = this._fontFile.ReadBytes(8);
                    glyphWriter.WriteBytes(boundingBox, 0, boundingBox.Length);
                    GlyphFlags flags;
                    do
                    {
                        flags = (GlyphFlags)this._fontFile.ReadBigEndianUInt16();
                        glyphWriter.WriteBigEndianInt16((int)flags);
                        int componentIndex = this._fontFile.ReadBigEndianUInt16();
                        object mappedIndex = glyphMap.ahns(componentIndex);
                        int newIndex;
                        // An unmapped component gets one more than the key at the last position of
                        // the inverted map and is added to both maps. The while loop re-reads
                        // Count(), so that glyph is copied later too. For example, with keys 0..4,
                        // component 12 becomes 5.
                        if (mappedIndex == null)
                        {
                            int lastIndex = invertedLoca.GetKeyAt(invertedLoca.Count() - 1);
                            newIndex = lastIndex + 1;
                            glyphMap.Add(componentIndex, (object)newIndex);
                            invertedLoca.Add(newIndex, (object)componentIndex);
                        }
                        else
                        {
                            newIndex = (int)mappedIndex;
                        }
                        // The arguments and transform bytes are copied unchanged, with their size
                        // taken from the flags.
                        byte[] arguments = this._fontFile.ReadBytes(GetComponentArgumentsSize(flags));
                        glyphWriter.WriteBigEndianInt16(newIndex);
                        glyphWriter.WriteBytes(arguments, 0, arguments.Length);
                    }
                    while ((flags & GlyphFlags.MoreComponents) != 0);

                    if ((flags & GlyphFlags.WeHaveInstructions) != 0)
                    {
                        int instructionLength = this._fontFile.ReadBigEndianUInt16();
                        byte[] instructions = this._fontFile.ReadBytes(instructionLength);
                        glyphWriter.WriteBigEndianInt16(instructionLength);
                        glyphWriter.WriteBytes(instructions, 0, instructions.Length);
                    }
                }
                // Each non-empty glyph is padded with a zero byte to an even length.
                if (DataUtilities.IsOdd(glyphWriter.BaseStream().Position))
                    glyphWriter.WriteByte((byte)0);
            }

            // Writes one loca entry per position, taken from fontSubset for the original glyph
            // index, including for empty glyphs.
            Point16 referencedGlyph = fontSubset.GetEntry(orgIdx);
            referencedGlyph.Write(locaWriter);

            idx++;
        }
        alqc.GetValues().aolb((int)glyphWriter.BaseStream().Position);
    }

    /// <summary>
    /// Counts the bytes after a component's glyph index: 2 for byte arguments or 4 for word
    /// arguments, plus 2, 4 or 8 for a single scale, an x/y scale or a 2x2, checked in that order.
    /// For example, flags 1|8 give 4 + 2 = 6.
    /// </summary>
    private static int GetComponentArgumentsSize(GlyphFlags flags)
    {
        int num;
        if ((flags & GlyphFlags.Arg1And2AreWords) == 0)
            num = 2;
        else
            num = 4;
        if ((flags & GlyphFlags.WeHaveAScale) == 0)
        {
            if ((flags & GlyphFlags.WeHaveAnXAndYScale) == 0)
            {
                num += (flags & GlyphFlags.WeHaveATwoByTwo) == 0 ? 0 : 8;
            }
            else
            {
                num += 4;
            }
        }
        else
        {
            num += 2;
        }

        return num;
    }

    /// <summary>
    /// Swaps keys and values; every value in source must be a boxed int, or the cast throws.
    /// </summary>
    private static IntKeyedSortedList Invert(IntKeyedSortedList source)
    {
        IntKeyedSortedList inverted = new IntKeyedSortedList();
        for (int index = 0; index < source.Count(); ++index)
        {
            int key = source.GetKeyAt(index);
            int value = (int)source.GetValueAt(index);
            inverted.Add(value, (object)key);
        }
        return inverted;
    }

}
