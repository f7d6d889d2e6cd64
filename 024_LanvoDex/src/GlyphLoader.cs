/*
 * Subsets TrueType outline data: it reads an old loca table, then either copies the chosen glyphs
 * into a new glyf stream with a rebuilt loca, or reads their point outlines into TextRun2 objects.
 * The indexes list maps old glyph numbers to new ones, and InvertIndexes turns it around so that
 * work proceeds in new-index order. ReadLocaTable must run first in both paths, because every
 * glyph lookup uses the offsets it stores in aqpn. CopyGlyphs fills aqpm, glyphStream and
 * componentStream, and WriteLocaTable then serializes aqpm into outputStream. Outline reading
 * recurses through composite glyphs, sharing one transform and the activeGlyphs set.
 */
using System.Runtime;
using System.Collections;
using System;
using System.Drawing;
using System.IO;

/// <summary>
/// Reader of True Type fonts
/// </summary>
internal partial class GlyphLoader
{
    /// <summary>
    /// Chooses the loca entry width for reading the old table and for building the new one, so both
    /// use the same format.
    /// </summary>
    private readonly bool isLongFormat;
    private readonly BinaryInput reader;
    private MemoryStream glyphStream;
    /// <summary>
    /// Receives one segment from the GlyphTable for each copied glyph, in new-index order,
    /// including empty glyphs.
    /// </summary>
    private MemoryStream componentStream;
    /// <summary>
    /// the loca table output
    /// </summary>
    private MemoryStream outputStream;
    private GlyphTable glyphTable;
    /// <summary>
    /// Glyphs whose outlines are currently being read
    /// </summary>
    private readonly Hashtable activeGlyphs = new Hashtable();

    /// <summary>
    /// Initializes
    /// </summary>
    internal GlyphLoader(BinaryInput reader, bool isLongFormat)
    {
        this.reader = reader;
        this.isLongFormat = isLongFormat;
    }
    internal GlyphLoader(BinaryInput reader, bool isLongFormat, GlyphTable glyphTable)
    {
        this.reader = reader;
        this.isLongFormat = isLongFormat;
        this.glyphTable = glyphTable;
    }
    /// <summary>
    /// The three streams stay null until CountGlyphs has run; outputStream is only set by
    /// WriteLocaTable.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal MemoryStream OutputStream() { return outputStream; }
    [System.Runtime.CompilerServices.SpecialName]
    internal MemoryStream GlyphStream()
    {
        return glyphStream;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal MemoryStream ComponentStream() { return componentStream; }

    /// <summary>
    /// Generates the new glyf tables
    /// </summary>
    internal int CountGlyphs(TableRecord locaRecord, TableRecord glyfRecord, GlyphTable table, AttributeList indexes)
    {
        // Order matters: CopyGlyphs looks up old offsets from the table read here, and
        // WriteLocaTable writes the table that CopyGlyphs builds.
        ReadLocaTable(locaRecord);
        CopyGlyphs(glyfRecord, table, indexes);
        WriteLocaTable();
        return aqpm.Rows().atqb() - 1;
    }

    /// <summary>
    /// Reads the outlines of the glyphs in the indexes list
    /// </summary>
    internal Hashtable BuildComponentMap(TableRecord locaRecord, TableRecord glyfRecord, AttributeList indexes, int runParameter)
    {
        // Results are keyed by position in new-index order, so key 0 holds the glyph with new
        // index 0. All components of a composite add their points to that glyph's single run.
        ReadLocaTable(locaRecord);
        Hashtable result = new Hashtable();
        AttributeList sorted = InvertIndexes(indexes);
        for (int i = 0; i < sorted.altq(); i++)
        {
            TextRun2 run = new TextRun2(runParameter);
            int glyphIndex = (int)sorted.altx(i);
            ReadGlyph(glyphIndex, glyfRecord, run, null);
            result[(object)i] = run;
        }

        return result;
    }

    private void ReadGlyph(int glyphIndex, TableRecord glyfRecord, TextRun2 run, TransformMatrix2 transform)
    {
        // Guards against composites that refer to themselves, directly or through other
        // components, which would otherwise recurse without end.
        if (activeGlyphs.ContainsKey(glyphIndex))
        {
            return;
        }

        // The entry is removed in finally, so a glyph used twice as a sibling component is read
        // both times. For example, composite A uses B twice: B finishes and is removed, then B is
        // read again.
        activeGlyphs[glyphIndex] = true;
        try
        {
            // In loca, a glyph spans from its own offset to the next glyph's offset, so equal
            // offsets mean the glyph has no outline data.
            if (aqpn.Rows().atqc(glyphIndex + 1) == aqpn.Rows().atqc(glyphIndex))
            {
                return;
            }
            reader.abrm().Position = glyfRecord.Offset + aqpn.Rows().atqc(glyphIndex);
            short contourCount = reader.abrq();
            // Steps back over numberOfContours so that both readers below start at the glyph
            // header and read it themselves.
            reader.abrm().Position -= 2L;
            if (TransformMatrix2.alhg(transform, (TransformMatrix2)null))
            {
                transform = new TransformMatrix2();
            }

            if (contourCount >= 0)
            {
                ReadSimpleGlyph(run, transform);
            }
            else
            {
                ReadCompositeGlyph(run, glyfRecord, transform);
            }
        }
        finally
        {
            activeGlyphs.Remove(glyphIndex);
        }
    }

    /// <summary>
    /// Recursively reads component glyphs
    /// </summary>
    private void ReadCompositeGlyph(TextRun2 run, TableRecord glyfRecord, TransformMatrix2 transform)
    {
        // Skips numberOfContours and the four bounding-box values.
        reader.abrq();
        reader.abrq();
        reader.abrq();
        reader.abrq();
        reader.abrq();

        GlyphFlags flags;
        do
        {
            flags = (GlyphFlags)reader.abrr();
            int componentIndex = reader.abrr();
            short dx, dy;
            if ((flags & GlyphFlags.Arg1And2AreWords) != 0)
            {
                dx = reader.abrq();
                dy = reader.abrq();
            }
            else
            {
                // Byte arguments are signed, so a byte of 240 becomes -16.
                dx = unchecked((sbyte)reader.abru());
                dy = unchecked((sbyte)reader.abru());
            }

            if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
            {
                // The shared transform is shifted by this component's offset, read through, then
                // shifted back at the end of the loop. With dx=100 and dy=-20, it moves by
                // (100,-20) and then by (-100,20), leaving the parent's state for the next
                // component. Without ArgsAreXYValues, the arguments are point numbers and are not
                // applied.
                transform.alhe((float)dx, (float)dy);
            }

            if ((flags & GlyphFlags.WeHaveAScale) != 0)
            {
                // Scale values are read only to move past them; they are not applied to the
                // transform.
                ReadF2Dot14();
            }
            else if ((flags & GlyphFlags.WeHaveAnXAndYScale) != 0)
            {
                ReadF2Dot14();
                ReadF2Dot14();
            }
            else if ((flags & GlyphFlags.WeHaveATwoByTwo) != 0)
            {
                ReadF2Dot14();
                ReadF2Dot14();
                ReadF2Dot14();
                ReadF2Dot14();
            }

            // The recursive read seeks elsewhere in the glyf data, so the position must be
            // restored before the next component record is parsed.
            long position = reader.abrm().Position;
            ReadGlyph(componentIndex, glyfRecord, run, transform);
            reader.abrm().Position = position;
            if ((flags & GlyphFlags.ArgsAreXYValues) != 0)
            {
                transform.alhe((float)-dx, (float)-dy);
            }
        }
        while ((flags & GlyphFlags.MoreComponents) != 0);

        // Instructions follow the last component and are skipped.
        if ((flags & GlyphFlags.WeHaveInstructions) != 0)
        {
            int instructionLength = reader.abrr();
            reader.abrq(instructionLength);
        }
    }

    private void ReadSimpleGlyph(TextRun2 run, TransformMatrix2 transform)
    {
        int contourCount = reader.abrq();
        reader.abrq();
        reader.abrq();
        reader.abrq();
        reader.abrq();

        int[] endPtsOfContours = new int[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            endPtsOfContours[i] = reader.abrr();
        }

        int pointCount = 0;
        for (int i = 0; i < endPtsOfContours.Length; i++)
        {
            // Gives one more than the largest end point seen. For end points {3, 7}, this yields 4
            // and then 8 points.
            pointCount = 1 + (pointCount < endPtsOfContours[i] ? endPtsOfContours[i] : pointCount);
        }

        int instructionLength = reader.abrr();
        reader.abrq(instructionLength);

        byte[] flags = new byte[pointCount];
        int index = 0;
        while (index < pointCount)
        {
            byte flag = (byte)reader.abru();
            flags[index] = flag;
            bool[] flagList = GeneralUtils.ToBoolArray(flags[index]);
            // Element 3 is the repeat bit. The next byte is a count, and the same flag is copied
            // into that many following points, capped at pointCount. For example, with a count of
            // 3 at index 0, points 0 to 3 get the flag and the loop continues at 4.
            if (flagList[3])
            {
                int repeatCount = reader.abru();
                for (int n = 0; n < repeatCount && index + 1 < pointCount; n++)
                {
                    index++;
                    flags[index] = flag;
                }
            }

            index++;
        }

        int[] xCoords = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            bool[] flagList = GeneralUtils.ToBoolArray(flags[i]);
            if (flagList[1])
            {
                // A short coordinate is one unsigned byte whose sign comes from element 4: set
                // means positive. A byte of 12 with element 4 clear gives -12.
                xCoords[i] = reader.abru() * (flagList[4] ? 1 : -1);
            }
            else
            {
                // Without the short bit, a set element 4 reads nothing and keeps the array value;
                // otherwise a signed 16-bit value is read.
                xCoords[i] = flagList[4] ? xCoords[i] : reader.abrq();
            }
        }

        int[] yCoords = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            bool[] flagList = GeneralUtils.ToBoolArray(flags[i]);
            if (flagList[2])
            {
                // Same rules as for x, using elements 2 and 5.
                yCoords[i] = reader.abru() * (flagList[5] ? 1 : -1);
            }
            else
            {
                yCoords[i] = flagList[5] ? yCoords[i] : reader.abrq();
            }
        }

        // Only point 0 is passed through the transform; the other points are handed on as computed
        // above.
        if (pointCount > 0 && TransformMatrix2.alhe(transform, (TransformMatrix2)null))
        {
            PointF point = new PointF((float)xCoords[0], (float)yCoords[0]);
            point = transform.alhe(point);
            xCoords[0] = (int)point.X;
            yCoords[0] = (int)point.Y;
        }

        int contour = 0;
        for (int i = 0; i < pointCount; i++)
        {
            bool[] flagList = GeneralUtils.ToBoolArray(flags[i]);
            // The contour counter moves on after each end point, so the next point is tested
            // against the following contour's end.
            bool isEndPoint = endPtsOfContours[contour] == i;
            if (isEndPoint)
            {
                contour++;
            }

            // Element 0 is the on-curve bit, and i == 0 marks the first point of the glyph.
            run.rxh().rxc(xCoords[i], yCoords[i], flagList[0], isEndPoint, i == 0);
        }
    }

    /// <summary>
    /// Reads an F2Dot14 from the stream
    /// </summary>
    /// <returns></returns>
    private float ReadF2Dot14()
    {
        // This is 2.14 fixed point: the top two bits are a signed integer part and the low 14 bits
        // are a fraction. For 28672, the value is 1 + 12288/16384 = 1.75, and for -16384 it is -1
        // + 0 = -1.0.
        short a = reader.abrq();
        int b = a >> 14;
        float c = (a & 16383) / 16384f;
        return b + c;
    }

    /// <summary>
    /// Reads the old loca table
    /// </summary>
    private void ReadLocaTable(TableRecord locaRecord)
    {
        reader.abrm().Position = locaRecord.Offset;
        // The parsed offsets go into aqpn, which ReadGlyph and CopyGlyphs both read.
        aqpn = PageTable.ahqw(reader, locaRecord.Length, isLongFormat);
    }

    /// <summary>
    /// Creates the new loca
    /// </summary>
    private void WriteLocaTable()
    {
        // Each call replaces the previous output stream.
        outputStream = new MemoryStream();
        ByteWriter writer = new ByteWriter(outputStream);
        aqpm.__nef2d127de37b942baad06145(writer);
    }

    /// <summary>
    /// Reads old loca and copies the glyphs into the new files
    /// </summary>
    private void CopyGlyphs(TableRecord glyfRecord, GlyphTable table, AttributeList indexes)
    {
        AttributeList sorted = InvertIndexes(indexes);
        aqpm = new PageTable(isLongFormat);
        glyphStream = new MemoryStream();
        ByteWriter glyphWriter = new ByteWriter(glyphStream);
        componentStream = new MemoryStream();
        ByteWriter componentWriter = new ByteWriter(componentStream);
        for (int i = 0; i < sorted.altq(); i++)
        {
            // Records where this glyph starts in the new glyf data, before anything is written. An
            // empty glyph writes nothing, so its entry equals the next one.
            aqpm.Rows().atqf((int)glyphWriter.abrh().Position);
            int glyphIndex = (int)sorted.altx(i);
            reader.abrm().Position = glyfRecord.Offset + aqpn.Rows().atqc(glyphIndex);
            int length = aqpn.Rows().atqc(glyphIndex + 1) - aqpn.Rows().atqc(glyphIndex);
            if (length > 0)
            {
                short contourCount = reader.abrq();
                if (contourCount >= 0)
                {
                    // Simple glyphs are copied byte for byte, from the header through length
                    // bytes.
                    reader.abrm().Position -= 2L;
                    byte[] data = reader.abrq(length);
                    glyphWriter.abrh(data, 0, data.Length);
                }
                else
                {
                    // numberOfContours was already consumed, so it is written back before the 8
                    // bounding-box bytes.
                    glyphWriter.abrj((int)contourCount);
                    byte[] bounds = reader.abrq(8);
                    glyphWriter.abrh(bounds, 0, bounds.Length);

                    GlyphFlags flags;
                    do
                    {
                        flags = (GlyphFlags)reader.abrr();
                        glyphWriter.abrj((int)flags);
                        int componentIndex = reader.abrr();
                        // Components refer to old indexes and must be renumbered.
                        object mapped = indexes.alts(componentIndex);
                        int newIndex;
                        if (mapped == null)
                        {
                            // A component outside the subset is added to both maps under the next
                            // new index, which is the key at the last position of sorted plus one.
                            int lastIndex = sorted.alto(sorted.altq() - 1);
                            newIndex = lastIndex + 1;
                            indexes.altu(componentIndex, (object)newIndex);
                            sorted.altu(newIndex, (object)componentIndex);
                        }
                        else
                        {
                            newIndex = (int)mapped;
                        }

                        // The arguments and any scale are copied raw; GetArgumentsLength must
                        // match the layout that ReadCompositeGlyph parses.
                        byte[] arguments = reader.abrq(GetArgumentsLength(flags));
                        glyphWriter.abrj(newIndex);
                        glyphWriter.abrh(arguments, 0, arguments.Length);
                    }
                    while ((flags & GlyphFlags.MoreComponents) != 0);

                    if ((flags & GlyphFlags.WeHaveInstructions) != 0)
                    {
                        int instructionLength = reader.abrr();
                        byte[] instructions = reader.abrq(instructionLength);
                        glyphWriter.abrj(instructionLength);
                        glyphWriter.abrh(instructions, 0, instructions.Length);
                    }
                }

                // Pads each glyph to an even length, because the short loca format stores offsets
                // divided by two.
                if (GeneralUtils.IsOdd(glyphWriter.abrh().Position))
                {
                    glyphWriter.abrh((byte)0);
                }
            }

            // Uses the old index, so the segment belongs to the glyph just copied.
            ShortPoint segment = table.GetSegment(glyphIndex);
            segment.WriteTo(componentWriter);
        }

        // Adds a closing end offset, so the last glyph's length can be found from the next entry.
        aqpm.Rows().atqf((int)glyphWriter.abrh().Position);
    }

    /// <summary>
    /// Returns the number of bytes taken by the arguments and the scale of a component
    /// </summary>
    private static int GetArgumentsLength(GlyphFlags flags)
    {
        // Only the first matching scale flag counts, as in ReadCompositeGlyph. Words with an
        // x-and-y scale take 4 + 4 = 8 bytes, and bytes with a simple scale take 2 + 2 = 4.
        int length = (flags & GlyphFlags.Arg1And2AreWords) != 0 ? 4 : 2;
        if ((flags & GlyphFlags.WeHaveAScale) != 0)
        {
            length += 2;
        }
        else if ((flags & GlyphFlags.WeHaveAnXAndYScale) != 0)
        {
            length += 4;
        }
        else if ((flags & GlyphFlags.WeHaveATwoByTwo) != 0)
        {
            length += 8;
        }

        return length;
    }

    /// <summary>
    /// Swaps keys and values of the index list so that it is ordered by the new glyph index
    /// </summary>
    private static AttributeList InvertIndexes(AttributeList indexes)
    {
        AttributeList result = new AttributeList();
        for (int i = 0; i < indexes.altq(); i++)
        {
            // The result maps new index to old index. For example, {5→0, 9→1} becomes {0→5, 1→9}.
            int key = indexes.alto(i);
            int value = (int)indexes.altx(i);
            result.altu(value, (object)key);
        }

        return result;
    }

    /// <summary>
    /// Flags used in glyph data
    /// </summary>
    [Flags]
    private enum GlyphFlags
    {
        // If set, indicates that arguments are words; otherwise, they are bytes.
        Arg1And2AreWords = 1 << 0,
        // If set, indicates that arguments are xy values; otherwise, they are to be interpreted as an index to a contour point.
        ArgsAreXYValues = 1 << 1,
        // If set, indicates that round xy values to grid; otherwise, do not round.
        RoundXYToGrid = 1 << 2,
        // If set, indicates that there is a simple scale for the component. Otherwise, scale = 1.0.
        WeHaveAScale = 1 << 3,
        // If set, indicates at least one more glyph after this one.
        MoreComponents = 1 << 5,
        // If set the x direction will use a different scale than the y direction.
        WeHaveAnXAndYScale = 1 << 6,
        // If set there is a 2-by-2 transformation that will be used to scale the component.
        WeHaveATwoByTwo = 1 << 7,
        // If set, indicates that instructions for composite characters follow after last component.
        WeHaveInstructions = 1 << 8,
        // If set, indicates that this component's metrics should be used.
        UseMyMetrics = 1 << 9
    }
}
