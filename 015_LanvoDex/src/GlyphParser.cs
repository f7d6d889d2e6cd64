/*
 * Reads glyph outlines from a TrueType-style glyph table, using a location table of byte offsets
 * that LoadLocations must load first. WriteGlyphs copies glyphs in the order of a renumbering map
 * and rewrites component indices in composite glyphs. It produces three streams: copied glyph
 * records, per-glyph sink output, and a rebuilt location table. BuildGlyphMap instead sends each
 * glyph's points into a GlyphBuilder. Composite glyphs recurse into their components through
 * ReadGlyph, and the shared TransformMatrix is shifted by each component's offset and shifted back
 * afterwards.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

partial class GlyphParser
{
    /// <summary>
    /// Passed to GlyphLocator when the location table is read and when it is rebuilt, so both use
    /// the same offset format.
    /// </summary>
    private readonly bool useLongOffsets;
    private readonly DataReader reader;
    private MemoryStream instructionStream;
    private MemoryStream contourStream;
    private MemoryStream outputStream;
    private GlyphTable glyphTable;
    /// <summary>
    /// Holds the glyph indices currently being read by ReadGlyph. A glyph that is already on this
    /// path is skipped, so a composite that refers back to itself, directly or through other
    /// components, ends instead of recursing forever.
    /// </summary>
    private readonly HashSet<int> glyphsInProgress = new HashSet<int>();
    internal GlyphParser(DataReader reader, bool useLongOffsets)
    {
        this.reader = reader;
        this.useLongOffsets = useLongOffsets;
    }
    internal GlyphParser(DataReader reader, bool useLongOffsets, GlyphTable glyphTable)
    {
        this.reader = reader;
        this.useLongOffsets = useLongOffsets;
        this.glyphTable = glyphTable;
    }
    internal MemoryStream OutputStream()
    {
        return this.outputStream;
    }
    internal MemoryStream InstructionStream()
    {
        return this.instructionStream;
    }
    internal MemoryStream ContourStream()
    {
        return this.contourStream;
    }
    /// <summary>
    /// The order is required: WriteGlyphData reads the loaded location table and creates
    /// tableWriter, and WriteLocations then serialises tableWriter. The result is one less than
    /// what aohp reports on the rebuilt list, which gets one start offset per written glyph plus a
    /// final end offset.
    /// </summary>
    internal int WriteGlyphs(EntryRecord locationEntry, EntryRecord glyphEntry, GlyphTable glyphTable, ChartModelHost glyphMap)
    {
        this.LoadLocations(locationEntry);
        this.WriteGlyphData(glyphEntry, glyphTable, glyphMap);
        this.WriteLocations();
        return this.tableWriter.adsk().aohp() - 1;
    }
    /// <summary>
    /// Loops over the inverted map, which maps new index to original index, and reads each original
    /// glyph into its own builder. Results are keyed by loop position i, so for an inverted map
    /// {0→10, 1→17} glyph 10 lands under key 0 and glyph 17 under key 1.
    /// </summary>
    internal Hashtable BuildGlyphMap(EntryRecord locationEntry, EntryRecord glyphEntry, ChartModelHost glyphMap, int builderSetting)
    {
        this.LoadLocations(locationEntry);
        Hashtable result = new Hashtable();
        ChartModelHost invertedMap = GlyphParser.InvertMap(glyphMap);
        for (int i = 0; i < invertedMap.ahkz(); i++)
        {
            GlyphBuilder builder = new GlyphBuilder(builderSetting);
            int glyphIndex = (int)invertedMap.ahlc(i);
            this.ReadGlyph(glyphIndex, glyphEntry, builder, null);
            result[i] = builder;
        }
        return result;
    }
    private void ReadGlyph(int glyphIndex, EntryRecord glyphEntry, GlyphBuilder builder, TransformMatrix transform)
    {
        // HashSet.Add returns false when the index is already present, and that is the cycle
        // check. The finally block removes the index again, so the same glyph can still be read
        // later as a component of another glyph.
        if (!this.glyphsInProgress.Add(glyphIndex))
        {
            return;
        }
        try
        {
            // Equal consecutive offsets mean a zero-length glyph with no outline, so nothing is
            // added to the builder.
            if (this.locationTable.adsk()[glyphIndex + 1] == this.locationTable.adsk()[glyphIndex])
            {
                return;
            }
            this.reader.yji().Position = glyphEntry.ahcg + this.locationTable.adsk()[glyphIndex];
            // Peeks at the signed contour count, then steps back 2 bytes so that both glyph
            // readers start from the beginning of the header.
            short contourCount = this.reader.yjm();
            this.reader.yji().Position -= 2L;
            // Top-level calls from BuildGlyphMap pass null; this check is where a fresh matrix is
            // supplied, so component offsets have something to accumulate into.
            if (TransformMatrix.agyp(transform, null))
            {
                transform = new TransformMatrix();
            }
            // A negative contour count marks a composite glyph built from other glyphs.
            if (contourCount < 0)
            {
                this.ReadCompositeGlyph(builder, glyphEntry, transform);
                return;
            }
            this.ReadSimpleGlyph(builder, transform);
        }
        finally
        {
            this.glyphsInProgress.Remove(glyphIndex);
        }
    }
    private void ReadCompositeGlyph(GlyphBuilder builder, EntryRecord glyphEntry, TransformMatrix transform)
    {
        // Skips the contour count and the four bounding-box values that start the glyph header.
        this.reader.yjm();
        this.reader.yjm();
        this.reader.yjm();
        this.reader.yjm();
        this.reader.yjm();
        GlyphFlags glyphFlags;
        int componentIndex;
        short argument1;
        short argument2;
        do
        {
            glyphFlags = (GlyphFlags)this.reader.yjn();
            componentIndex = this.reader.yjn();
            if ((glyphFlags & GlyphFlags.Arg1And2AreWords) != 0)
            {
                argument1 = this.reader.yjm();
                argument2 = this.reader.yjm();
            }
            else
            {
                // The sbyte cast sign-extends byte arguments, so 0xFE becomes -2 rather than 254.
                argument1 = unchecked((sbyte)this.reader.yjq());
                argument2 = unchecked((sbyte)this.reader.yjq());
            }
            // The offset is applied only for the duration of the component read and is undone by
            // the negated shift further down. Each following component therefore starts from the
            // parent's transform again.
            if ((glyphFlags & GlyphFlags.ArgsAreXYValues) == GlyphFlags.ArgsAreXYValues)
            {
                transform.agyn((float)argument1, (float)argument2);
            }
            // Scale values are only read to advance past them; they are not applied to the
            // transform.
            if ((glyphFlags & GlyphFlags.WeHaveAScale) != 0)
            {
                this.ReadF2Dot14();
            }
            else if ((glyphFlags & GlyphFlags.WeHaveAnXAndYScale) != 0)
            {
                this.ReadF2Dot14();
                this.ReadF2Dot14();
            }
            else if ((glyphFlags & GlyphFlags.WeHaveATwoByTwo) != 0)
            {
                this.ReadF2Dot14();
                this.ReadF2Dot14();
                this.ReadF2Dot14();
                this.ReadF2Dot14();
            }
            // The recursive read moves the reader into the component's data, so the position is
            // saved here and restored afterwards to continue with the next component record.
            long position = this.reader.yji().Position;
            this.ReadGlyph(componentIndex, glyphEntry, builder, transform);
            this.reader.yji().Position = position;
            if ((glyphFlags & GlyphFlags.ArgsAreXYValues) == GlyphFlags.ArgsAreXYValues)
            {
                transform.agyn((float)-argument1, (float)-argument2);
            }
        }
        while ((glyphFlags & GlyphFlags.MoreComponents) != 0);
        // Instructions after the last component are skipped by reading their declared length.
        if ((glyphFlags & GlyphFlags.WeHaveInstructions) != 0)
        {
            int instructionLength = this.reader.yjn();
            this.reader.yjo(instructionLength);
        }
    }
    private void ReadSimpleGlyph(GlyphBuilder builder, TransformMatrix transform)
    {
        int pointCount = 0;
        int contourCount = reader.yjm();
        reader.yjm();
        reader.yjm();
        reader.yjm();
        reader.yjm();
        int[] endPoints = new int[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            endPoints[i] = reader.yjn();
        }
        for (int i = 0; i < endPoints.Length; i++)
        {
            // Ends as one more than the highest endpoint when endpoints increase. For example,
            // endpoints [2, 5] give 3 and then 6 points. Zero contours give zero points.
            pointCount = 1 + (pointCount < endPoints[i] ? endPoints[i] : pointCount);
        }
        int instructionLength = reader.yjn();
        reader.yjo(instructionLength);
        byte[] flags = new byte[pointCount];
        int flagIndex = 0;
        // Flag bit 3 means the next byte holds a count of extra copies of this flag. For example,
        // a repeat count of 2 fills three entries. The loop guard stops copies from running past
        // the last point.
        while (flagIndex < pointCount)
        {
            byte flag = (byte)reader.yjq();
            flags[flagIndex] = flag;
            bool[] flagBits = CommonHelpers.ToBitArray(flags[flagIndex]);
            if (flagBits[3])
            {
                int repeatCount = reader.yjq();
                for (int j = 0; j < repeatCount && flagIndex + 1 < pointCount; j++)
                {
                    flagIndex++;
                    flags[flagIndex] = flag;
                }
            }
            flagIndex++;
        }
        int[] xCoordinates = new int[pointCount];
        for (int k = 0; k < pointCount; k++)
        {
            bool[] xBits = CommonHelpers.ToBitArray(flags[k]);
            // Bit 1 selects a one-byte magnitude whose sign comes from bit 4. Otherwise, bit 4 set
            // leaves the entry at 0 without reading anything, and bit 4 clear reads a 16-bit
            // value. Values are stored per point as read.
            if (xBits[1])
            {
                xCoordinates[k] = reader.yjq() * (xBits[4] ? 1 : -1);
            }
            else
            {
                xCoordinates[k] = (xBits[4] ? xCoordinates[k] : reader.yjm());
            }
        }
        int[] yCoordinates = new int[pointCount];
        for (int l = 0; l < pointCount; l++)
        {
            bool[] yBits = CommonHelpers.ToBitArray(flags[l]);
            // Same scheme as x, using bit 2 for the short form and bit 5 for its sign or for
            // skipping the read.
            if (yBits[2])
            {
                yCoordinates[l] = reader.yjq() * (yBits[5] ? 1 : -1);
            }
            else
            {
                yCoordinates[l] = (yBits[5] ? yCoordinates[l] : reader.yjm());
            }
        }
        // Only the first point is passed through the transform; the other points keep their read
        // values.
        if (pointCount > 0 && TransformMatrix.agyn(transform, null))
        {
            PointF firstPoint = new PointF((float)xCoordinates[0], (float)yCoordinates[0]);
            firstPoint = transform.agyn(firstPoint);
            xCoordinates[0] = (int)firstPoint.X;
            yCoordinates[0] = (int)firstPoint.Y;
        }
        int contourIndex = 0;
        int pointIndex = 0;
        while (pointIndex < pointCount)
        {
            bool[] pointBits = CommonHelpers.ToBitArray(flags[pointIndex]);
            // contourIndex advances once this point matches the current contour's last point, so
            // the next contour's endpoint is checked from the following point onwards.
            bool isContourEnd = endPoints[contourIndex] == pointIndex;
            if (isContourEnd)
            {
                contourIndex++;
            }
            // Passes bit 0 of the point's flag, whether the point closes a contour, and whether it
            // is the glyph's first point.
            builder.puc().ptx((float)xCoordinates[pointIndex], (float)yCoordinates[pointIndex], pointBits[0], isContourEnd, pointIndex == 0);
            pointIndex++;
        }
    }
    private float ReadF2Dot14()
    {
        short value = this.reader.yjm();
        // The value is 2.14 fixed point. The arithmetic shift keeps the signed integer part, and
        // the low 14 bits are divided by 16384. For example, 0x7000 gives 1 + 0.75 = 1.75, and
        // -16384 gives -1 + 0 = -1.
        int integerPart = value >> 14;
        float fraction = (float)(value & 16383) / 16384f;
        return (float)(integerPart + fraction);
    }
    private void LoadLocations(EntryRecord locationEntry)
    {
        this.reader.yji().Position = (long)locationEntry.ahcg;
        // Positions the reader at the location entry's start, then reads the offsets using the
        // entry's ahcf value and the offset format.
        this.locationTable = GlyphLocator.adsj(this.reader, locationEntry.ahcf, this.useLongOffsets);
    }
    private void WriteLocations()
    {
        // Each call replaces outputStream, so OutputStream returns only the most recent table.
        this.outputStream = new MemoryStream();
        OutputWriter writer = new OutputWriter(this.outputStream);
        this.tableWriter.__nef2d127de37b942baad06145(writer);
    }
    private void WriteGlyphData(EntryRecord glyphEntry, GlyphTable glyphTable, ChartModelHost glyphMap)
    {
        // glyphMap maps original index to new index, and the inverted map gives the original glyph
        // to copy for each new position.
        ChartModelHost invertedMap = GlyphParser.InvertMap(glyphMap);
        this.tableWriter = new GlyphLocator(this.useLongOffsets);
        this.instructionStream = new MemoryStream();
        OutputWriter glyphWriter = new OutputWriter(this.instructionStream);
        this.contourStream = new MemoryStream();
        OutputWriter contourWriter = new OutputWriter(this.contourStream);
        // ahkz is read again on every pass, so components appended to the inverted map during the
        // loop are copied too, later in this same loop.
        for (int i = 0; i < invertedMap.ahkz(); i++)
        {
            // Records where this glyph starts in the output. An empty glyph gets the same offset
            // as the next one, so its length stays zero.
            this.tableWriter.adsk().aohs((int)glyphWriter.yjd().Position);
            int glyphIndex = (int)invertedMap.ahlc(i);
            this.reader.yji().Position = glyphEntry.ahcg + this.locationTable.adsk()[glyphIndex];
            int glyphLength = this.locationTable.adsk()[glyphIndex + 1] - this.locationTable.adsk()[glyphIndex];
            if (glyphLength > 0)
            {
                short contourCount = this.reader.yjm();
                if (contourCount >= 0)
                {
                    // Simple glyphs are copied unchanged, including the 2-byte contour count that
                    // was just read.
                    this.reader.yji().Position -= 2L;
                    byte[] glyphData = this.reader.yjo(glyphLength);
                    glyphWriter.yjd(glyphData, 0, glyphData.Length);
                }
                else
                {
                    glyphWriter.yjf((int)contourCount);
                    byte[] bounds = this.reader.yjo(8);
                    glyphWriter.yjd(bounds, 0, bounds.Length);
                    GlyphFlags glyphFlags;
                    do
                    {
                        glyphFlags = (GlyphFlags)this.reader.yjn();
                        glyphWriter.yjf((int)glyphFlags);
                        int componentIndex = this.reader.yjn();
                        object mappedIndex = glyphMap[componentIndex];
                        int newIndex;
                        // A component that is not yet mapped gets one past the key at the last
                        // position of the inverted map and is added to both maps. For example,
                        // with keys 0..4, component 17 becomes 5 and is copied in a later
                        // iteration.
                        if (mappedIndex == null)
                        {
                            int lastIndex = invertedMap.ahlf(invertedMap.ahkz() - 1);
                            newIndex = lastIndex + 1;
                            glyphMap.ahkx(componentIndex, newIndex);
                            invertedMap.ahkx(newIndex, componentIndex);
                        }
                        else
                        {
                            newIndex = (int)mappedIndex;
                        }
                        // Copies the argument and scale bytes verbatim; only the component index
                        // is rewritten.
                        byte[] arguments = this.reader.yjo(GlyphParser.GetArgumentsSize(glyphFlags));
                        glyphWriter.yjf(newIndex);
                        glyphWriter.yjd(arguments, 0, arguments.Length);
                    }
                    while ((glyphFlags & GlyphFlags.MoreComponents) != 0);
                    if ((glyphFlags & GlyphFlags.WeHaveInstructions) != 0)
                    {
                        int instructionLength = this.reader.yjn();
                        byte[] instructions = this.reader.yjo(instructionLength);
                        glyphWriter.yjf(instructionLength);
                        glyphWriter.yjd(instructions, 0, instructions.Length);
                    }
                }
                // Pads each glyph to an even length so that every glyph starts at an even offset,
                // as short-format location tables require.
                if (CommonHelpers.IsOdd(glyphWriter.yjd().Position))
                {
                    glyphWriter.yjd((byte) 0);
                }
            }
            // Runs for every position, including zero-length glyphs.
            GlyphSink glyphSink = glyphTable.nlp(glyphIndex);
            glyphSink.aiui(contourWriter);
        }
        // The final end offset lets the last glyph's length be taken as a difference, as ReadGlyph
        // does with index + 1.
        this.tableWriter.adsk().aohs((int)glyphWriter.yjd().Position);
    }
    /// <summary>
    /// Follows the same precedence as ReadCompositeGlyph: a single scale is checked before an x/y
    /// scale, and an x/y scale before a 2×2 matrix. For example, word arguments with an x/y scale
    /// give 4 + 4 = 8 bytes, and byte arguments with a 2×2 matrix give 2 + 8 = 10.
    /// </summary>
    private static int GetArgumentsSize(GlyphFlags glyphFlags)
    {
        int size = 0;
        if ((glyphFlags & GlyphFlags.Arg1And2AreWords) == 0)
        {
            size += 2;
        }
        else
        {
            size += 4;
        }
        if ((glyphFlags & GlyphFlags.WeHaveAScale) == GlyphFlags.WeHaveAScale)
        {
            size += 2;
        }
        else
        {
            if ((glyphFlags & GlyphFlags.WeHaveAnXAndYScale) == GlyphFlags.WeHaveAnXAndYScale)
            {
                size += 4;
            }
            else
            {
                if ((glyphFlags & GlyphFlags.WeHaveATwoByTwo) == GlyphFlags.WeHaveATwoByTwo)
                {
                    size += 8;
                }
            }
        }
        return size;
    }
    /// <summary>
    /// Swaps each pair by position, so {10→0, 17→1} becomes {0→10, 1→17}.
    /// </summary>
    private static ChartModelHost InvertMap(ChartModelHost map)
    {
        ChartModelHost invertedMap = new ChartModelHost();
        for (int i = 0; i < map.ahkz(); i++)
        {
            int key = map.ahlf(i);
            int value = (int)map.ahlc(i);
            invertedMap.ahkx(value, key);
        }
        return invertedMap;
    }
    /// <summary>
    /// Component flags read from composite glyph records; this code tests MoreComponents,
    /// WeHaveInstructions, the argument-format flags and the three scale flags.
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
        UseMyMetrics = 512
    }
}
