/*
 * Builds a subset of a TrueType-style glyph table, or reads glyph outlines into curve builders.
 * Both paths first load the source location offsets, then visit glyphs in the order of an inverted
 * character set that maps new glyph indices to source ones. SerializeGlyphs copies glyph bytes
 * into a new data stream, remaps the component indices of composite glyphs, records the new
 * offsets and writes them out, so its three steps must run in that order. CollectGlyphs instead
 * decodes each outline, recursing through composite components while a shared path set rejects
 * cycles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal partial class GlyphSubsetter {
    /// <summary>
    /// Chooses the long or short location-offset format and is passed to GridLayoutBuilder both
    /// when reading source offsets and when building the output.
    /// </summary>
    private readonly bool longOffsets;

    private readonly ByteReader2 reader;

    /// <summary>
    /// These three streams are filled by CopyGlyphs and WriteLocations, so they stay null until
    /// SerializeGlyphs has run.
    /// </summary>
    private MemoryStream glyphDataStream;

    private MemoryStream indexStream;

    private MemoryStream tableDirectoryStream;

    private SegmentTable segmentTable;

    /// <summary>
    /// Holds the glyph indices on the current composite recursion chain; a repeated index means a
    /// component refers back to an ancestor.
    /// </summary>
    private readonly HashSet<int> glyphPath = new HashSet<int>();

    internal GlyphSubsetter(ByteReader2 reader, bool longOffsets) {
        this.reader = reader;
        this.longOffsets = longOffsets;
    }

    internal GlyphSubsetter(ByteReader2 reader, bool longOffsets, SegmentTable segmentTable) {
        this.reader = reader;
        this.longOffsets = longOffsets;
        this.segmentTable = segmentTable;
    }

    internal MemoryStream TableDirectoryStream() {
        return tableDirectoryStream;
    }

    internal MemoryStream GlyphDataStream() {
        return glyphDataStream;
    }

    internal MemoryStream IndexStream() {
        return indexStream;
    }

    /// <summary>
    /// Returns the number of glyphs written. CopyGlyphs adds one offset per glyph plus a closing
    /// end offset, so 3 glyphs give 4 cells and return 3. The characters set may grow during the
    /// copy as missing composite components are added.
    /// </summary>
    internal int SerializeGlyphs(TableEntry locationTable, TableEntry glyphTable, SegmentTable segments, CharacterSet characters) {
        LoadLocations(locationTable);
        CopyGlyphs(glyphTable, segments, characters);
        WriteLocations();
        return outputLocations.Cells.Count() - 1;
    }

    /// <summary>
    /// Results are keyed by position in the inverted set, not by source glyph index, and each glyph
    /// gets its own CurveBuilder created with the given scale.
    /// </summary>
    internal Hashtable CollectGlyphs(TableEntry locationTable, TableEntry glyphTable, CharacterSet characters, int scale) {
        LoadLocations(locationTable);
        Hashtable hashtable = new Hashtable();
        CharacterSet lookup = Invert(characters);
        for (int i = 0; i < lookup.Count(); i++) {
            CurveBuilder builder = new CurveBuilder(scale);
            int index = (int)lookup.GetByIndex(i);
            ReadGlyph(index, glyphTable, builder, null);
            hashtable[i] = builder;
        }

        return hashtable;
    }

    private void ReadGlyph(int glyphIndex, TableEntry glyphTable, CurveBuilder builder, TransformMatrix matrix) {
        // Add fails when this glyph is already being read higher up the chain, so a
        // self-referencing composite throws instead of recursing forever.
        if (!glyphPath.Add(glyphIndex)) {
            throw new FontException();
        }

        try {
            // Equal consecutive offsets mark a glyph with no outline data, which adds no points.
            if (sourceLocations.Cells.GetOffset(glyphIndex + 1) == sourceLocations.Cells.GetOffset(glyphIndex)) {
                return;
            }

            reader.BaseStream().Position = glyphTable.Offset + sourceLocations.Cells.GetOffset(glyphIndex);
            short contourCount = reader.ReadInt16();
            // Rewinding lets the simple or composite reader consume the contour count as part of
            // its own header.
            reader.BaseStream().Position -= 2L;
            if (TransformMatrix.AreEqual(matrix, null)) {
                matrix = new TransformMatrix();
            }

            // A negative contour count marks a composite glyph built from other glyphs.
            if (contourCount < 0) {
                ReadCompositeGlyph(builder, glyphTable, matrix);
                return;
            }

            ReadSimpleGlyph(builder, matrix);
        } finally {
            // The index is removed on exit, so the same component can appear in several sibling
            // positions without tripping the cycle check.
            glyphPath.Remove(glyphIndex);
        }
    }

    private void ReadCompositeGlyph(CurveBuilder builder, TableEntry glyphTable, TransformMatrix matrix) {
        // These reads skip the contour count and the four bounding-box values of the glyph header.
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        GlyphFlags glyphFlags;
        do {
            glyphFlags = (GlyphFlags)reader.ReadUInt16();
            int glyphIndex = reader.ReadUInt16();
            short dx;
            short dy;
            // Offsets are signed bytes unless the words flag is set, in which case they are 16-bit
            // values.
            if ((glyphFlags & GlyphFlags.Arg1And2AreWords) == 0) {
                dx = unchecked((sbyte)reader.ReadSByte());
                dy = unchecked((sbyte)reader.ReadSByte());
            } else {
                dx = reader.ReadInt16();
                dy = reader.ReadInt16();
            }

            if ((glyphFlags & GlyphFlags.ArgsAreXYValues) != 0) {
                matrix.Translate(dx, dy);
            }

            if ((glyphFlags & GlyphFlags.WeHaveAScale) != 0) {
                // The scale and transform fields are read only to advance the reader; their values
                // are not applied to the matrix.
                ReadF2Dot14();
            } else if ((glyphFlags & GlyphFlags.WeHaveAnXAndYScale) != 0) {
                ReadF2Dot14();
                ReadF2Dot14();
            }
            else if ((glyphFlags & GlyphFlags.WeHaveATwoByTwo) != 0)
            {
                ReadF2Dot14();
                ReadF2Dot14();
                ReadF2Dot14();
                ReadF2Dot14();
            }

            // The recursive read moves the shared reader, so the position after this component
            // record is saved and restored.
            long position = reader.BaseStream().Position;
            ReadGlyph(glyphIndex, glyphTable, builder, matrix);
            reader.BaseStream().Position = position;
            // Undoing the translation returns the shared matrix to its earlier state before the
            // next component is read.
            if ((glyphFlags & GlyphFlags.ArgsAreXYValues) != 0) {
                matrix.Translate(-dx, -dy);
            }
        } while ((glyphFlags & GlyphFlags.MoreComponents) != 0);

        // Any instructions follow the last component and are skipped.
        if ((glyphFlags & GlyphFlags.WeHaveInstructions) != 0)
        {
            int instructionLength = reader.ReadUInt16();
            reader.ReadBytes(instructionLength);
        }
    }

    private void ReadSimpleGlyph(CurveBuilder builder, TransformMatrix matrix) {
        int contourCount = reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        int[] endPoints = new int[contourCount];
        for (int i = 0; i < contourCount; i++) {
            endPoints[i] = reader.ReadUInt16();
        }

        int pointCount = 0;
        for (int i = 0; i < endPoints.Length; i++) {
            // Tracks one past the largest end-point index seen; for example, end points 3 and 7
            // give 4 and then 8 points.
            pointCount = 1 + (pointCount < endPoints[i] ? endPoints[i] : pointCount);
        }

        // Skips the instruction bytes, whose length is the 16-bit value read just before them.
        reader.ReadBytes(reader.ReadUInt16());
        byte[] pointFlags = new byte[pointCount];
        for (int i = 0; i < pointCount; i++) {
            byte flag = (byte)reader.ReadSByte();
            pointFlags[i] = flag;
            bool[] flags = StringUtil.ToBits(pointFlags[i]);
            // A set repeat entry means the next byte says how many following points share this
            // flag; a count that runs past the last point throws.
            if (flags[3]) {
                int repeatCount = (byte)reader.ReadSByte();
                for (int j = 0; j < repeatCount; j++) {
                    if (i + 1 >= pointCount) {
                        throw new FontException();
                    }

                    pointFlags[++i] = flag;
                }
            }
        }

        int[] xs = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            bool[] flags = StringUtil.ToBits(pointFlags[i]);
            // In the short form one unsigned byte is read, and the fifth bit-array entry chooses a
            // positive or negative sign. Otherwise a 16-bit value is read, unless that entry is
            // set, which leaves the slot at zero.
            if (flags[1]) {
                xs[i] = (byte)reader.ReadSByte() * (flags[4] ? 1 : -1);
            } else {
                xs[i] = (flags[4] ? xs[i] : reader.ReadInt16());
            }
        }

        int[] ys = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            bool[] flags = StringUtil.ToBits(pointFlags[i]);
            // Uses the same scheme as the x values, driven by the third and sixth entries.
            if (flags[2]) {
                ys[i] = (byte)reader.ReadSByte() * (flags[5] ? 1 : -1);
            } else {
                ys[i] = (flags[5] ? ys[i] : reader.ReadInt16());
            }
        }

        // The matrix is applied to the first point only.
        if (TransformMatrix.AreNotEqual(matrix, null) && pointCount > 0) {
            PointF point = matrix.TransformPoint(new PointF(xs[0], ys[0]));
            xs[0] = (int)point.X;
            ys[0] = (int)point.Y;
        }

        int contour = 0;
        for (int i = 0; i < pointCount; i++) {
            bool[] flags = StringUtil.ToBits(pointFlags[i]);
            // A point closes a contour when its index equals the next pending end point; contour
            // then advances to the following end point.
            bool endOfContour = contour < endPoints.Length && endPoints[contour] == i;
            if (endOfContour) {
                contour++;
            }

            // The first bit-array entry is passed with the coordinates, along with whether this
            // point ends a contour and whether it is the first point of the glyph.
            builder.Scale.AddPoint(xs[i], ys[i], flags[0], endOfContour, i == 0);
        }
    }

    /// <summary>
    /// Decodes a signed 2.14 fixed-point number. The arithmetic shift keeps the sign in the integer
    /// part and the low 14 bits are the fraction, so 0x6000 gives 1 + 0.5 = 1.5 and 0xC000 gives -1
    /// + 0 = -1.
    /// </summary>
    private float ReadF2Dot14() {
        short value = reader.ReadInt16();
        int integerPart = (int)(value >> 14);
        float fraction = (float)(value & 16383) / 16384f;
        return integerPart + fraction;
    }

    private void LoadLocations(TableEntry locationTable) {
        // Must run before any glyph is read or copied, because every offset lookup uses
        // sourceLocations.
        reader.BaseStream().Position = locationTable.Offset;
        sourceLocations = GridLayoutBuilder.Create(reader, (uint)locationTable.Length, longOffsets);
    }

    /// <summary>
    /// Writes the offsets gathered by CopyGlyphs into the stream returned by TableDirectoryStream,
    /// so it must follow CopyGlyphs.
    /// </summary>
    private void WriteLocations() {
        tableDirectoryStream = new MemoryStream();
        OutputWriter writer = new OutputWriter(tableDirectoryStream);
        outputLocations.WriteCells(writer);
    }

    private void CopyGlyphs(TableEntry glyphTable, SegmentTable segments, CharacterSet characters) {
        // Maps each new glyph index to its source index. The loop rereads the count on every pass,
        // so glyphs appended below are copied too.
        CharacterSet glyphs = Invert(characters);
        outputLocations = new GridLayoutBuilder(longOffsets);
        glyphDataStream = new MemoryStream();
        OutputWriter glyphWriter = new OutputWriter(glyphDataStream);
        indexStream = new MemoryStream();
        OutputWriter indexWriter = new OutputWriter(indexStream);
        for (int i = 0; i < glyphs.Count(); i++) {
            // Each glyph's start offset in the new data is recorded before its bytes, even for
            // empty glyphs, which therefore get equal neighbouring offsets.
            outputLocations.Cells.Add((int)glyphWriter.BaseStream().Position);
            int glyphIndex = (int)glyphs.GetByIndex(i);
            reader.BaseStream().Position = glyphTable.Offset + sourceLocations.Cells.GetOffset(glyphIndex);
            int length = sourceLocations.Cells.GetOffset(glyphIndex + 1) - sourceLocations.Cells.GetOffset(glyphIndex);
            if (length > 0) {
                short contourCount = reader.ReadInt16();
                // Simple glyphs are copied byte for byte because they refer to no other glyph.
                if (contourCount >= 0) {
                    reader.BaseStream().Position -= 2L;
                    byte[] bytes = reader.ReadBytes(length);
                    glyphWriter.Write(bytes, 0, bytes.Length);
                } else {
                    glyphWriter.WriteInt16(contourCount);
                    // The bounding box that follows the contour count is copied unchanged.
                    byte[] header = reader.ReadBytes(8);
                    glyphWriter.Write(header, 0, header.Length);
                    GlyphFlags glyphFlags;
                    do {
                        glyphFlags = (GlyphFlags)reader.ReadUInt16();
                        glyphWriter.WriteInt16((int)glyphFlags);
                        int oldIndex = reader.ReadUInt16();
                        object mapped = characters.Lookup(oldIndex);
                        int newIndex;
                        // A component not yet in the subset gets the index one above the key at
                        // the last position and is added to both maps. Later references then reuse
                        // it, and the outer loop copies it.
                        if (mapped == null) {
                            int lastIndex = glyphs.GetKey(glyphs.Count() - 1);
                            newIndex = lastIndex + 1;
                            characters.Add(oldIndex, newIndex);
                            glyphs.Add(newIndex, oldIndex);
                        } else {
                            newIndex = (int)mapped;
                        }

                        // Arguments and transform bytes are copied verbatim; only the component
                        // index changes.
                        byte[] arguments = reader.ReadBytes(GetArgumentsSize(glyphFlags));
                        glyphWriter.WriteInt16(newIndex);
                        glyphWriter.Write(arguments, 0, arguments.Length);
                    } while ((glyphFlags & GlyphFlags.MoreComponents) != 0);

                    if ((glyphFlags & GlyphFlags.WeHaveInstructions) != 0) {
                        int instructionLength = reader.ReadUInt16();
                        byte[] instructions = reader.ReadBytes(instructionLength);
                        glyphWriter.WriteInt16(instructionLength);
                        glyphWriter.Write(instructions, 0, instructions.Length);
                    }
                }

                // Pads with a zero byte so the next glyph starts at an even offset.
                if (StringUtil.IsOdd(glyphWriter.BaseStream().Position)) {
                    glyphWriter.Write((byte)0);
                }
            }

            // The segment for the source glyph index is written to the index stream in the same
            // order as the glyphs.
            GlyphSink sink = segments.GetSegment(glyphIndex);
            sink.WriteTo(indexWriter);
        }

        // This closing offset marks the end of the last glyph, giving one more cell than there are
        // glyphs.
        outputLocations.Cells.Add((int)glyphWriter.BaseStream().Position);
    }

    /// <summary>
    /// Byte length of a component record after its flags and glyph index: two offsets of 1 or 2
    /// bytes each, plus 2, 4 or 8 bytes of transform. For example, word arguments with separate x
    /// and y scales give 2 + 2 + 4 = 8.
    /// </summary>
    private static int GetArgumentsSize(GlyphFlags glyphFlags) {
        int size = 0;
        size += 2;
        if ((glyphFlags & GlyphFlags.Arg1And2AreWords) != 0)
        {
            size += 2;
        }

        if ((glyphFlags & GlyphFlags.WeHaveAScale) != 0) {
            size += 2;
        }
        else if ((glyphFlags & GlyphFlags.WeHaveAnXAndYScale) != 0) {
            size += 4;
        }
        else if ((glyphFlags & GlyphFlags.WeHaveATwoByTwo) != 0) {
            size += 8;
        }

        return size;
    }

    /// <summary>
    /// Swaps keys and values, turning an old-to-new glyph map into a new-to-old one.
    /// </summary>
    private static CharacterSet Invert(CharacterSet source) {
        CharacterSet result = new CharacterSet();
        for (int i = 0; i < source.Count(); i++) {
            int key = source.GetKey(i);
            int value = (int)source.GetByIndex(i);
            result.Add(value, key);
        }

        return result;
    }

    /// <summary>
    /// Bit values of the flags word that starts each composite component record.
    /// </summary>
    [System.Flags]
    private enum GlyphFlags : int {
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
}
