/*
 * Reads TrueType glyph data through a big-endian reader in two ways. WriteFontTables builds a
 * subset: it parses the source index into aqqr, copies each selected glyph into glyphStream while
 * recording start offsets in a new index (aqqq), writes per-glyph metrics to offsetStream, then
 * serializes aqqq into fontStream. CollectGlyphs instead walks each selected glyph's outline,
 * following composite components recursively, into one PathGenerator per glyph. glyphMap keys are
 * source glyph indices and its values are subset indices. Glyph i spans aqqr offsets atrf(i) to
 * atrf(i + 1), counted from glyphEntry.Offset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;


internal partial class TrueTypeGlyphSubsetter
{
    private readonly bool generateTtcPackage;
    private readonly BigEndianReader reader;
    private MemoryStream glyphStream;
    private MemoryStream offsetStream;
    private MemoryStream fontStream;
    private GlyphMetrics cmap;
    /// <summary>
    /// Holds the source glyph indices on the current ReadGlyph recursion chain; meeting one again
    /// means a composite cycle.
    /// </summary>
    private readonly Hashtable glyphsInProgress = new Hashtable();

    internal TrueTypeGlyphSubsetter(BigEndianReader reader_, bool generateTtcpackage_)
    {
        this.reader = reader_;
        this.generateTtcPackage = generateTtcpackage_;
    }
    internal TrueTypeGlyphSubsetter(BigEndianReader reader_, bool generateTtcpackage_, GlyphMetrics cmap_)
    {
        this.reader = reader_;
        this.generateTtcPackage = generateTtcpackage_;
        this.cmap = cmap_;
    }
    /// <summary>
    /// FontStream, GlyphStream and OffsetStream stay null until WriteFontTables has run.
    /// </summary>
    internal MemoryStream FontStream()
    {
        return this.fontStream;
    }
    internal MemoryStream GlyphStream()
    {
        return this.glyphStream;
    }
    internal MemoryStream OffsetStream()
    {
        return this.offsetStream;
    }
    internal int WriteFontTables(TableDirectoryEntry indexEntry, TableDirectoryEntry glyphEntry, GlyphMetrics metrics, RuleContainer glyphMap)
    {
        // LoadIndexTable must come first because WriteGlyphs reads offsets from aqqr, and
        // WriteIndexTable serializes the aqqq that WriteGlyphs creates.
        this.LoadIndexTable(indexEntry);
        this.WriteGlyphs(glyphEntry, metrics, glyphMap);
        this.WriteIndexTable();
        return this.aqqq.ahsj().atre() - 1;
    }
    internal Hashtable CollectGlyphs(TableDirectoryEntry indexEntry, TableDirectoryEntry glyphEntry, RuleContainer glyphMap, int pathArgument)
    {
        this.LoadIndexTable(indexEntry);
        Hashtable hashtable_ = new Hashtable();
        // Iterating the inverted map by position yields each source glyph index; the result is
        // keyed by that position i_, not by glyph index.
        RuleContainer inverted = InvertMap(glyphMap);
        for (int i_ = 0; i_ < inverted.alvc(); i_++)
        {
            PathGenerator generator = new PathGenerator(pathArgument);
            int glyphIndex = (int)inverted.alvj(i_);
            this.ReadGlyph(glyphIndex, glyphEntry, generator, null);
            hashtable_[i_] = generator;
        }
        return hashtable_;
    }
    private void ReadGlyph(int glyphIndex, TableDirectoryEntry glyphEntry, PathGenerator generator, AffineMatrix3 matrix)
    {
        // A glyph that is still being read means a composite reaches itself, directly or through
        // other components, which would otherwise recurse without end.
        if (this.glyphsInProgress.ContainsKey(glyphIndex))
        {
            throw new InvalidDataException("Composite glyph " + glyphIndex + " refers to itself.");
        }
        this.glyphsInProgress[glyphIndex] = true;
        try
        {
            // Equal consecutive offsets mark an empty glyph, which adds nothing; the finally block
            // still clears the in-progress mark.
            if (this.aqqr.ahsj().atrf(glyphIndex + 1) == this.aqqr.ahsj().atrf(glyphIndex))
            {
                return;
            }
            // The contour count is peeked and the reader is rewound 2 bytes, because both readers
            // below start by reading the full header themselves.
            this.reader.absr().Position = glyphEntry.Offset + this.aqqr.ahsj().atrf(glyphIndex);
            short contourCount = this.reader.absv();
            this.reader.absr().Position -= 2;
            // CollectGlyphs passes null for a top-level glyph; when alis(matrix, null) holds, a
            // new AffineMatrix3 is used instead.
            if (AffineMatrix3.alis(matrix, null))
            {
                matrix = new AffineMatrix3();
            }
            // A negative contour count marks a composite glyph in TrueType.
            if (contourCount < 0)
            {
                this.ReadCompositeGlyph(generator, glyphEntry, matrix);
            }
            else
            {
                this.ReadSimpleGlyph(generator, matrix);
            }
        }
        finally
        {
            // Removing the mark lets the same glyph appear again as a sibling component; only the
            // current recursion chain is checked.
            this.glyphsInProgress.Remove(glyphIndex);
        }
    }
    private void ReadCompositeGlyph(PathGenerator generator, TableDirectoryEntry glyphEntry, AffineMatrix3 matrix)
    {
        // Skips the 10-byte header: contour count and bounding box.
        this.reader.absv();//numberOfCountors
        this.reader.absv();//xMin
        this.reader.absv();//yMin
        this.reader.absv();//xMax
        this.reader.absv();//yMax

        GlyphFlags flags;
        while (true)
        {
            flags = (GlyphFlags)this.reader.absw();
            int glyphIndex = this.reader.absw();
            short argument1;
            short argument2;

            // Arguments are either two signed 16-bit words or two bytes sign-extended through
            // sbyte, e.g. byte 0xFF becomes -1.
            if ((flags & GlyphFlags.Arg1And2AreWords) != 0)
            {
                argument1 = this.reader.absv();
                argument2 = this.reader.absv();
            }
            else
            {
                argument1 = unchecked((sbyte)this.reader.absz());
                argument2 = unchecked((sbyte)this.reader.absz());
            }
            if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
            {
                matrix.aliq((float)argument1, (float)argument2);
            }
            // These reads advance past 2, 4 or 8 bytes of F2Dot14 scale data, the same extra sizes
            // that GetComponentArgumentsLength counts.
            if ((flags & GlyphFlags.WeHaveAScale) != 0)
            {
                this.ReadF2Dot14();
            }
            else
            {
                if ((flags & GlyphFlags.WeHaveAnXAndYScale) != 0)
                {
                    this.ReadF2Dot14();
                    this.ReadF2Dot14();
                }
                else
                {
                    if ((flags & GlyphFlags.WeHaveATwoByTwo) != 0)
                    {
                        this.ReadF2Dot14();
                        this.ReadF2Dot14();
                        this.ReadF2Dot14();
                        this.ReadF2Dot14();
                    }
                }
            }
            // ReadGlyph seeks the shared reader to the child's data, so the position after this
            // component's record is saved and restored before the next record is read.
            long position = this.reader.absr().Position;
            this.ReadGlyph(glyphIndex, glyphEntry, generator, matrix);
            this.reader.absr().Position = position;
            // The same matrix object goes to every component and to nested reads, so aliq is
            // called again with the negated arguments once the child is done.
            if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
            {
                matrix.aliq((float)-argument1, (float)-argument2);
            }

            if ((flags & GlyphFlags.MoreComponents) == 0)
            {
                break;
            }
        }
        // Instruction bytes follow only the last component record and are skipped by their length.
        if ((flags & GlyphFlags.WeHaveInstructions) != 0)
        {
            int instructionLength = this.reader.absw();
            this.reader.absv(instructionLength);
        }
    }
    private void ReadSimpleGlyph(PathGenerator generator, AffineMatrix3 matrix)
    {
        // The header holds the contour count, the bounding box, then one end-point index per
        // contour; a glyph with zero contours gets pointCount 0 and adds no points.
        int contourCount = this.reader.absv();
        this.reader.absv();//xMin
        this.reader.absv();//yMin
        this.reader.absv();//xMax
        this.reader.absv();//yMax
        int[] endPoints = new int[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            endPoints[i] = this.reader.absw();
        }
        int pointCount = 0;
        for (int i = 0; i < endPoints.Length; i++)
        {
            // pointCount is one more than the highest end point seen so far; for end points {3, 7}
            // it goes 4, then 8.
            pointCount = 1 + (pointCount < endPoints[i] ? endPoints[i] : pointCount);
        }
        int instructionLength = this.reader.absw();
        this.reader.absv(instructionLength);
        byte[] array = new byte[pointCount];


        int array_index = 0;
        byte flag;
        bool[] bitarray;

        // Flags are run-length coded: element 3 of the abqi bits marks a repeat, and the next byte
        // says how many following points reuse the flag, capped at pointCount. A flag with repeat
        // count 2 in slot 0 fills slots 0 to 2, and reading resumes at slot 3.
        while (array_index < pointCount)
        {
            flag = (byte)this.reader.absz();
            array[array_index] = flag;
            bitarray = FontNameHelper.abqi(array[array_index]);
            if (bitarray[3] == true)
            {
                int repeat = this.reader.absz();
                for (int j = 0; j < repeat && array_index + 1 < pointCount; j++)
                {
                    array_index++;
                    array[array_index] = flag;
                }
            }
            array_index++;
        }
        int[] xcoords = new int[pointCount];
        int[] ycoords = new int[pointCount];
        // X values for all points come before any y value. Element 1 selects a one-byte value
        // whose sign comes from element 4 (set means positive); otherwise a set element 4 leaves
        // the entry at 0, and a clear one reads a signed 16-bit value.
        for (int j = 0; j < xcoords.Length; j++)
        {
            bool[] bits = FontNameHelper.abqi(array[j]);
            if (bits[1])
            {
                xcoords[j] = this.reader.absz() * (bits[4] ? 1 : -1);
            }
            else
            {
                xcoords[j] = bits[4] ? xcoords[j] : (int)this.reader.absv();
            }
        }

        // Y values use elements 2 and 5 in the same way.
        for (int j = 0; j < ycoords.Length; j++)
        {
            bool[] bits = FontNameHelper.abqi(array[j]);
            if (bits[2])
            {
                ycoords[j] = this.reader.absz() * (bits[5] ? 1 : -1);
            }
            else
            {
                ycoords[j] = bits[5] ? ycoords[j] : (int)this.reader.absv();
            }
        }

        // Only point 0 goes through matrix.aliq here, and the (int) casts truncate toward zero,
        // e.g. 10.7 becomes 10.
        if (AffineMatrix3.aliq(matrix, null))
        {
            PointF k = new PointF(xcoords[0], ycoords[0]);
            k = matrix.aliq(k);
            xcoords[0] = (int)(k.X);
            ycoords[0] = (int)(k.Y);
        }
        // contourIndex moves on once j reaches the current contour's end point, so with end points
        // {3, 7} the points 3 and 7 are passed to ryh as contour ends, along with the on-curve bit
        // (element 0) and a first-point flag.
        int contourIndex = 0;
        for (int j = 0; j < pointCount; j++)
        {
            bool[] pointFlags = FontNameHelper.abqi(array[j]);
            bool isContourEnd = endPoints[contourIndex] == j;
            if (isContourEnd)
            {
                contourIndex++;
            }
            generator.Points().ryh(xcoords[j], ycoords[j], pointFlags[0], isContourEnd, j == 0);
        }
    }
    /// <summary>
    /// In F2Dot14 the top two bits are a signed integer, taken by the arithmetic shift, and the low
    /// 14 bits are a fraction of 16384. 0x7000 gives 1 + 0.75 = 1.75, and 0xE000 (-8192) gives -1 +
    /// 0.5 = -0.5.
    /// </summary>
    private float ReadF2Dot14()
    {
        const float divisor = 16384;
        short value = this.reader.absv();
        int integerPart = (value >> 14);
        float fraction = ((float)(value & 16383)) / divisor;
        return integerPart + fraction;
    }
    private void LoadIndexTable(TableDirectoryEntry indexEntry)
    {
        // Parses the source index table at indexEntry.Offset into aqqr, passing indexEntry.almi
        // and the TTC flag to spr421.ahsi.
        this.reader.absr().Position = indexEntry.Offset;
        this.aqqr = spr421.ahsi(this.reader, indexEntry.almi, this.generateTtcPackage);
    }
    private void WriteIndexTable()
    {
        // Each call replaces fontStream with a fresh stream that holds the serialized aqqq.
        this.fontStream = new MemoryStream();
        ByteWriter writer = new ByteWriter(this.fontStream);
        this.aqqq.__nef2d127de37b942baad06145(writer);
    }
    private void WriteGlyphs(TableDirectoryEntry glyphEntry, GlyphMetrics metrics, RuleContainer glyphMap)
    {
        RuleContainer inverted = InvertMap(glyphMap);
        // The new index gets the same generateTtcPackage flag that was used to parse the source
        // index.
        this.aqqq = new spr421(this.generateTtcPackage);
        this.glyphStream = new MemoryStream();
        ByteWriter glyphWriter = new ByteWriter(this.glyphStream);
        this.offsetStream = new MemoryStream();
        ByteWriter offsetWriter = new ByteWriter(this.offsetStream);
        //
        for (int i_ = 0; i_ < inverted.alvc(); i_++)
        {
            // Each glyph's start offset in glyphStream is recorded before the glyph is written; an
            // empty glyph writes nothing, so its offset equals the next one.
            this.aqqq.ahsj().atri((int)glyphWriter.absm().Position);
            int glyphIndex = (int)inverted.alvj(i_);
            this.reader.absr().Position = glyphEntry.Offset + this.aqqr.ahsj().atrf(glyphIndex);
            int length = this.aqqr.ahsj().atrf(glyphIndex + 1) - this.aqqr.ahsj().atrf(glyphIndex);
            if (length > 0)
            {
                short contourCount = this.reader.absv();
                if (contourCount >= 0)
                {
                    // Simple glyphs are copied byte for byte after rewinding over the peeked
                    // contour count.
                    this.reader.absr().Position -= 2;
                    byte[] array = this.reader.absv(length);
                    glyphWriter.absm(array, 0, array.Length);
                }
                else
                {
                    // Composite glyphs are rebuilt: the count and the 8-byte bounding box, then
                    // each component record with its glyph index rewritten to the subset index.
                    glyphWriter.abso((int)contourCount);
                    byte[] header = this.reader.absv(8);
                    glyphWriter.absm(header, 0, header.Length);
                    GlyphFlags flags;
                    do
                    {
                        flags = (GlyphFlags)this.reader.absw();
                        glyphWriter.abso((int)flags);
                        int componentIndex = this.reader.absw();
                        object mapped = glyphMap.alve(componentIndex);
                        int newIndex;
                        // A component not yet selected gets the key at the last position of
                        // inverted plus one (e.g. 4 becomes 5) and is added to both maps. glyphMap
                        // is changed in place, and because the outer loop rereads inverted.alvc(),
                        // that glyph is copied later in this same pass.
                        if (mapped == null)
                        {
                            newIndex = inverted.alva(inverted.alvc() - 1) + 1;
                            glyphMap.alvg(componentIndex, newIndex);
                            inverted.alvg(newIndex, componentIndex);
                        }
                        else
                        {
                            newIndex = (int)mapped;
                        }
                        // Arguments and any scale data are copied unchanged;
                        // GetComponentArgumentsLength derives their size from flags.
                        byte[] arguments = this.reader.absv(GetComponentArgumentsLength(flags));
                        glyphWriter.abso(newIndex);
                        glyphWriter.absm(arguments, 0, arguments.Length);
                    }
                    while ((flags & GlyphFlags.MoreComponents) != 0);
                    if ((flags & GlyphFlags.WeHaveInstructions) != 0)
                    {
                        int instructionLength = this.reader.absw();
                        byte[] instructions = this.reader.absv(instructionLength);
                        glyphWriter.abso(instructionLength);
                        glyphWriter.absm(instructions, 0, instructions.Length);
                    }
                }
                // One zero byte is appended when abqi returns true for the new stream position,
                // and it is counted in the next recorded offset.
                if (FontNameHelper.abqi(glyphWriter.absm().Position))
                {
                    glyphWriter.absm((byte)0);
                }
            }
            // Metrics are written for every selected glyph, empty ones included, in the same order
            // as the glyphs.
            spr2885 metric = metrics.pba(glyphIndex);
            metric.ankq(offsetWriter);
        }
        // A final offset after the last glyph lets glyph n's size be taken as offset n+1 minus
        // offset n, as ReadGlyph does with aqqr.
        this.aqqq.ahsj().atri((int)glyphWriter.absm().Position);
    }
    /// <summary>
    /// Counts the bytes of a component record after the flags and glyph index: 2 or 4 for the
    /// arguments, plus 2, 4 or 8 for scale data, where the first matching flag wins. Word arguments
    /// with an x and y scale give 4 + 4 = 8.
    /// </summary>
    private static int GetComponentArgumentsLength(GlyphFlags flags)
    {
        int length;
        if ((flags & GlyphFlags.Arg1And2AreWords) != 0)
        {
            length = 4;
        }
        else
        {
            length = 2;
        }
        if ((flags & GlyphFlags.WeHaveAScale) != 0)
        {
            length += 2;
        }
        else
        {
            if ((flags & GlyphFlags.WeHaveAnXAndYScale) != 0)
            {
                length += 4;
            }
            else
            {
                if ((flags & GlyphFlags.WeHaveATwoByTwo) != 0)
                {
                    length += 8;
                }
            }
        }
        return length;
    }
    /// <summary>
    /// Swaps each key and value, turning source-to-subset into subset-to-source.
    /// </summary>
    private static RuleContainer InvertMap(RuleContainer map)
    {
        RuleContainer inverted = new RuleContainer();

        for (int i = 0; i < map.alvc(); i++)
        {
            int key = map.alva(i);
            int value = (int)map.alvj(i);
            inverted.alvg(value, key);
        }
        return inverted;
    }
    /// <summary>
    /// Bit values follow the TrueType composite glyph flags word.
    /// </summary>
    [Flags]
    private enum GlyphFlags
    {
        Arg1And2AreWords = 1 << 0,
        ArgsAreXYValues = 1 << 1,
        RoundXYToGrid = 1 << 2,
        WeHaveAScale = 1 << 3,
        MoreComponents = 1 << 5,
        WeHaveAnXAndYScale = 1 << 6,
        WeHaveATwoByTwo = 1 << 7,
        WeHaveInstructions = 1 << 8,
        UseMyMetrics = 1 << 9
    }
}
