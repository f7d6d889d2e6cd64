/*
 * Reads TrueType glyph records out of a font's glyf table and writes glyph outlines back out as
 * new glyph records. Parsing starts at GetGlyph, which opens a reader over the font bytes and
 * recurses through ReadGlyph, ReadSimpleGlyph and ReadCompositeComponent. That path turns
 * quadratic contours into start, line and cubic elements, and turns composite glyphs into child
 * glyphs paired with transforms. SerializeGlyph goes the other way: it builds one record per
 * glyph, appends it to glyphData and maps the glyph's key to its position, which becomes its index
 * in the new table. Composite records look up their children in that map, so children must be
 * serialized before their parents, and ReadRawTable concatenates the records in that same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

internal class GlyfTable : FontTable
{
    public const string GlyfTag = "glyf";
    public const string GlyfTableTag = "glyf";
    /// <summary>
    /// Serialized glyph records in the order SerializeGlyph produced them; a record's position is
    /// the glyph index written for it, and ReadRawTable emits them in this order.
    /// </summary>
    private ArrayList glyphData = new ArrayList();
    /// <summary>
    /// Every glyph passed to SerializeGlyph that was not already cached, appended after the cache
    /// check.
    /// </summary>
    private ArrayList processedGlyphs = new ArrayList();
    /// <summary>
    /// Maps the string from GetGlyphKey to the boxed ushort position of that glyph's record in
    /// glyphData.
    /// </summary>
    private Hashtable glyphIndexMap = new Hashtable();

    [Flags]
    private enum ComponentFlagsEnum : ushort
    {
        /// <summary>
        /// Bit values follow the TrueType composite glyph flags; the reading and writing code tests
        /// them with bitwise AND on the raw ushort.
        /// </summary>
        ARG_1_AND_2_ARE_WORDS = 1,
        ARGS_ARE_XY_VALUES = 2,
        ROUND_XY_TO_GRID = 4,
        WE_HAVE_A_SCALE = 8,
        MORE_COMPONENTS = 32,
        WE_HAVE_AN_X_AND_Y_SCALE = 64,
        WE_HAVE_A_TWO_BY_TWO = 128,
        WE_HAVE_INSTRUCTIONS = 256,
        USE_MY_METRICS = 512,
        OVERLAP_COMPOUND = 1024
    }

    [Flags]
    private enum OutlineFlagsEnum : byte
    {
        /// <summary>
        /// Bits 16 and 32 do double duty: with the matching short-vector bit they give the sign of
        /// a one-byte delta, and without it they mean the delta is zero and no bytes are stored.
        /// </summary>
        OnCurve = 1,
        XShortVector = 2,
        YShortVector = 4,
        Repeat = 8,
        PositiveXShortVector = 16,
        PositiveYShortVector = 32
    }

    public GlyfTable(ActionCollection2 source)
        : base(source)
    {
    }

    public GlyfTable(LinkedNode font, UInt32 checksum, UInt32 offset, UInt32 length)
        : base(font, checksum, offset, length)
    {
    }

    /// <summary>
    /// True only for indexes from 0 up to one less than the NumGlyphs count of Source.Parent; with
    /// 10 glyphs, 0 to 9 pass and 10 fails.
    /// </summary>
    public virtual bool IsValidGlyphIndex(int glyphIndex)
    {
        bool result;

        if (glyphIndex < 0)
        {
            result = false;
        }
        else
        {
            result = glyphIndex < this.Source.Parent.NumGlyphs;
        }

        return result;
    }

    /// <summary>
    /// Parses afresh on each call; this method keeps no parsed glyph.
    /// </summary>
    public virtual GlyphPage GetGlyph(int glyphIndex)
    {
        return this.ParseGlyph(glyphIndex);
    }

    /// <summary>
    /// Adds the glyph indexes of a composite glyph's components to componentIds, skipping ones
    /// already present, and adds nothing for simple or empty glyphs. It walks the component records
    /// only to find the next one: after the flags and index it skips the argument bytes and any
    /// transform, so the reader lands on the next record's flags.
    /// </summary>
    public void ReadOutlinePoints(int glyphIndex, ObservableItemList componentIds)
    {
        BigEndianReader tableReader = new BigEndianReader(this.Font.Value.abju());
        try
        {
            // Glyph i occupies the bytes from Offsets[i] up to Offsets[i+1], so the array must
            // hold one more entry than the glyph count.
            UInt32 start = this.Source.Child.Offsets[glyphIndex];
            UInt32 end = this.Source.Child.Offsets[glyphIndex + 1];
            // The unsigned difference wraps instead of going negative, so this test is true
            // whenever end differs from start; equal offsets mean a glyph with no outline.
            if (Math.Abs((end - start)) > 0)
            {
                // Offsets are relative to the table, so the table's own offset is added.
                tableReader.Seek((this.Offset + start));
                short numContours = tableReader.ReadInt16();
                if (numContours < 0)
                {
                    // Skip the bounding box.
                    tableReader.Seek(tableReader.Position + 8L);
                    // Composite character.
                    bool moreComponents = true;
                    while (moreComponents)
                    {
                        ushort flagData = tableReader.ReadUInt16();
                        ZeroValue childID = new ZeroValue(tableReader.ReadUInt16());
                        if (!componentIds.Contains(childID))
                        {
                            componentIds.Add(childID);
                        }
                        // The last component's arguments are not skipped, because the loop stops
                        // after it.
                        moreComponents = (flagData & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) != 0;
                        if (moreComponents)
                        {
                            // Arguments take two bytes, or four when they are words. Example: word
                            // arguments plus one uniform scale give 4 + 2 = 6 bytes to skip. The
                            // two-by-two test is separate from the scale tests, so a record with
                            // both a scale bit and the two-by-two bit set skips both.
                            int numBytes;
                            if ((flagData & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) == 0)
                            {
                                numBytes = 2;
                            }
                            else
                            {
                                numBytes = 4;
                            }
                            if ((flagData & (ushort)ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
                            {
                                numBytes += 2;
                            }
                            else if ((flagData & (ushort)ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
                            {
                                numBytes += 4;
                            }
                            if ((flagData & (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
                            {
                                numBytes += 8;
                            }
                            tableReader.Seek(tableReader.Position + numBytes);
                        }
                    }
                }
            }
        }
        finally
        {
            if (tableReader != null)
            {
                ((IDisposable)tableReader).Dispose();
            }
        }
    }

    #region Parsing

    /// <summary>
    /// On a truncated read the exception is logged with the glyph index, and an empty glyph marked
    /// ParsedWithErrors is returned instead, so this path still yields a GlyphPage. Any other
    /// exception passes through after the reader is disposed.
    /// </summary>
    private GlyphPage ParseGlyph(int glyphIndex)
    {
        GlyphPage parsedGlyph;
        BigEndianReader tableReader = new BigEndianReader(this.Font.Value.abju());
        try
        {
            this.ReadGlyph(tableReader, glyphIndex, out parsedGlyph, 0);
            // PageNumber is set from the value UnitsPerEm returns on Source.Next, in both the
            // success path and the error path.
            parsedGlyph.PageNumber = (int)this.Source.Next.UnitsPerEm();
        }
        catch (EndOfStreamException ex)
        {
            DebugLog.WriteMessage(string.Format(PdfNamedAction.b("埣侥䷔爜ɛ䣟吡佣㉥幧天巫㍭屯報又噳奵德琹㙻㑽䕿䟁吃充共台噉妋此给端仑潓濕㭙匛媝ㅟㅡ屣欥潧尩䭫尭㵯晱害張⹷又", 19), glyphIndex, ex.ToString()));
            parsedGlyph = new GlyphPage();
            parsedGlyph.PageNumber = (int)this.Source.Next.UnitsPerEm();
            parsedGlyph.GlyphState = GliphStateEnum.ParsedWithErrors;
        }
        finally
        {
            if (tableReader != null)
            {
                ((IDisposable)tableReader).Dispose();
            }
        }
        return parsedGlyph;
    }

    /// <summary>
    /// Builds the glyph at glyphIndex from its record, recursing through ReadCompositeComponent for
    /// composites, with depth counting the nesting. Metrics are set on every result, including
    /// empty glyphs, whose bounding box stays at its default.
    /// </summary>
    private void ReadGlyph(BigEndianReader reader, int glyphIndex, out GlyphPage glyph, int depth)
    {
        UInt32 start = this.Source.Child.Offsets[glyphIndex];
        UInt32 end = this.Source.Child.Offsets[glyphIndex + 1];
        double lsbLeft = 0;
        double glyphTop = 0;
        double advanceWidth = 0;
        double glyphBottom = 0;
        BoundingBox3 characterBoundingBox = new BoundingBox3();
        lsbLeft = 0;
        glyphTop = 0;
        // When the metrics list holds one entry, every glyph takes that entry's advance width and
        // the first left side bearing. Otherwise, glyphs past the end of the metrics list read
        // their bearing from LeftSideBearings offset by the metrics count and use AdvanceWidthMax;
        // with 5 metrics, glyph 7 reads LeftSideBearings()[2].
        if (this.Source.Border.Metrics().Count() == 1)
        {
            lsbLeft = this.Source.Border.LeftSideBearings()[0];
            advanceWidth = this.Source.Border.Metrics().Get(0).AdvanceWidth;
        }
        else
        {
            if (glyphIndex <= this.Source.Border.Metrics().Count() - 1)
            {
                lsbLeft = this.Source.Border.Metrics().Get(glyphIndex).LeftSideBearing;
                advanceWidth = this.Source.Border.Metrics().Get(glyphIndex).AdvanceWidth;
            }
            else
            {
                lsbLeft = this.Source.Border.LeftSideBearings()[glyphIndex - this.Source.Border.Metrics().Count()];
                advanceWidth = this.Source.Style.AdvanceWidthMax;
            }
        }
        if (Math.Abs((end - start)) > 0)
        {
            reader.Seek((this.Offset + start));
            short numContours = reader.ReadInt16();
            // The header after the contour count is xMin, yMin, xMax, yMax in that order.
            short xmin = reader.ReadShort();
            short ymin = reader.ReadShort();
            short xmax = reader.ReadShort();
            short ymax = reader.ReadShort();
            characterBoundingBox = new BoundingBox3();
            characterBoundingBox.Left = xmin;
            characterBoundingBox.Right = xmax;
            characterBoundingBox.Bottom = ymin;
            characterBoundingBox.Top = ymax;
            // yMin becomes OffsetY below, while Top stays 0 for every glyph.
            glyphBottom = ymin;
            // A negative contour count marks a composite, parsed into a SafeElementCollector whose
            // children come from their own records.
            if (numContours <= -1)
            {
                // Composite character.
                SafeElementCollector outlines = new SafeElementCollector();
                glyph = outlines;
                this.ReadCompositeComponent(reader, glyphIndex, depth, outlines);
            }
            else
            {
                glyph = new GlyphPage();
                this.ReadSimpleGlyph(reader, glyphIndex, glyph, start, numContours);
            }
        }
        else
        {
            // This is an empty character.
            glyph = new GlyphPage();
            // An empty record keeps an empty byte array as its data, which SerializeGlyph can
            // reuse as a zero-length record.
            glyph.Source = new GlyphPage.ContentSource(this.Font, new ZeroValue(glyphIndex), new byte[0]);
        }
        glyph.Left = lsbLeft;
        glyph.Top = glyphTop;
        glyph.OffsetX = advanceWidth;
        glyph.OffsetY = glyphBottom;
        glyph.SetBounds(characterBoundingBox);
    }

    /// <summary>
    /// Decodes a simple glyph in file order: contour end indexes, instructions, the packed flag
    /// array, then delta-coded x and y coordinates. Each contour then becomes a start point, lines,
    /// cubic curves and a closing element. A glyph with zero contours returns before anything is
    /// read or emitted and gets no Source here.
    /// </summary>
    private void ReadSimpleGlyph(BigEndianReader reader, int glyphIndex, GlyphPage glyph, UInt32 glyphOffset, short numContours)
    {
        if (numContours == 0)
        {
            return;
        }

        ushort[] endPts = new ushort[numContours];
        for (int i = 0; i < numContours; ++i)
        {
            endPts[i] = reader.ReadUInt16();
        }

        // Skip the instructions.
        ushort instructionLength = reader.ReadUInt16();
        byte[] instructions = new byte[instructionLength];
        for (int i = 0; i < instructionLength; ++i)
        {
            instructions[i] = reader.ReadRequiredByte();
        }

        // The point count is the largest contour end index plus one; for end indexes 3 and 6 it is
        // 7.
        int pointCount = 0;
        foreach (ushort endPoint in endPts)
        {
            if (pointCount < endPoint)
            {
                pointCount = endPoint;
            }
        }
        pointCount++;

        // Read the flag array.
        byte[] glyphFlags = new byte[pointCount];
        {
            int flagIndex = 0;
            while (flagIndex < pointCount)
            {
                byte currentFlag = reader.ReadRequiredByte();
                glyphFlags[flagIndex] = currentFlag;
                // A repeat flag is followed by a count of extra copies. The copies are clipped so
                // the array never overflows, and any leftover count is dropped. Example: flag F
                // with count 2 fills three slots with F.
                if ((currentFlag & (byte)OutlineFlagsEnum.Repeat) != 0)
                {
                    int repeatCount = reader.ReadRequiredByte();
                    for (int i = 0; i < repeatCount && flagIndex + 1 < pointCount; ++i)
                    {
                        flagIndex++;
                        glyphFlags[flagIndex] = currentFlag;
                    }
                }
                ++flagIndex;
            }
        }

        // Read x coordinates
        short[] xps = new short[pointCount];
        double[] xpsd = new double[pointCount];
        // Deltas are summed into absolute positions: deltas 100, -20 and 0 give 100, 80 and 80. A
        // short vector reads one unsigned byte, negated unless the positive bit is set; a long
        // vector reads a signed 16-bit value; a zero delta reads nothing.
        for (int xIndex = 0; xIndex < pointCount; ++xIndex)
        {
            if ((glyphFlags[xIndex] & (byte)OutlineFlagsEnum.XShortVector) != 0)
            {
                if ((glyphFlags[xIndex] & (byte)OutlineFlagsEnum.PositiveXShortVector) != 0)
                {
                    xps[xIndex] = reader.ReadRequiredByte();
                }
                else
                {
                    xps[xIndex] = (short)(-reader.ReadRequiredByte());
                }
            }
            else if ((glyphFlags[xIndex] & (byte)OutlineFlagsEnum.PositiveXShortVector) != 0)
            {
                xps[xIndex] = 0;
            }
            else
            {
                xps[xIndex] = reader.ReadInt16();
            }
            if (xIndex != 0)
            {
                xpsd[xIndex] = xps[xIndex] + xpsd[xIndex - 1];
            }
            else
            {
                xpsd[xIndex] = xps[xIndex];
            }
        }

        // Read y coordinates
        short[] yps = new short[pointCount];
        double[] ypsd = new double[pointCount];
        // Y values are decoded the same way as x, from the bytes that follow all the x deltas.
        for (int yIndex = 0; yIndex < pointCount; ++yIndex)
        {
            if ((glyphFlags[yIndex] & (byte)OutlineFlagsEnum.YShortVector) != 0)
            {
                if ((glyphFlags[yIndex] & (byte)OutlineFlagsEnum.PositiveYShortVector) != 0)
                {
                    yps[yIndex] = reader.ReadRequiredByte();
                }
                else
                {
                    yps[yIndex] = (short)(-reader.ReadRequiredByte());
                }
            }
            else if ((glyphFlags[yIndex] & (byte)OutlineFlagsEnum.PositiveYShortVector) != 0)
            {
                yps[yIndex] = 0;
            }
            else
            {
                yps[yIndex] = reader.ReadInt16();
            }
            if (yIndex != 0)
            {
                ypsd[yIndex] = yps[yIndex] + ypsd[yIndex - 1];
            }
            else
            {
                ypsd[yIndex] = yps[yIndex];
            }
        }

        // Only the on-curve bit matters from here on, so every other bit is cleared.
        for (int flagIndex = 0; flagIndex < pointCount; ++flagIndex)
        {
            glyphFlags[flagIndex] &= (byte)OutlineFlagsEnum.OnCurve;
        }

        // Write glyph.
        int previousEnd = -1;
        // Each contour spans from one past the previous end index up to its own end index. Runs of
        // off-curve points wrap to the contour's first point when no on-curve point follows them.
        for (int contourIndex = 0; contourIndex < endPts.Length; ++contourIndex)
        {
            int endPoint = endPts[contourIndex];
            double startX = 0;
            double startY = 0;
            bool started = false;
            for (int startPoint = previousEnd + 1; startPoint <= endPoint; ++startPoint)
            {
                if (startPoint == previousEnd + 1 && !started)
                {
                    started = true;
                    // If the first point is off-curve but the last is on-curve, the contour starts
                    // at the last point, and startPoint is stepped back so the loop revisits the
                    // first point as part of a curve. If both are off-curve, the first point
                    // itself is used as the start.
                    if ((glyphFlags[startPoint] & (byte)OutlineFlagsEnum.OnCurve) != 0 || (glyphFlags[endPoint] & (byte)OutlineFlagsEnum.OnCurve) == 0)
                    {
                        startX = xpsd[startPoint];
                        startY = ypsd[startPoint];
                    }
                    else
                    {
                        // The contour starts off the curve, so it begins at its last point.
                        startX = xpsd[endPoint];
                        startY = ypsd[endPoint];
                        startPoint--;
                    }
                    glyph.GetElements().scx().vya(new Point2D(startX, startY));
                }
                else if ((glyphFlags[startPoint] & (byte)OutlineFlagsEnum.OnCurve) != 0)
                {
                    glyph.GetElements().scx().vya(new Vector2(xpsd[startPoint], ypsd[startPoint]));
                }
                else
                {
                    // Collects the run of consecutive off-curve points beginning here. fromPoint
                    // is the on-curve point before the run, or the contour's last point when the
                    // run begins at the first point. The scan leaves startPoint on the on-curve
                    // point that ends the run, and the outer loop then steps past it because the
                    // curve already ends there.
                    int previousPoint = startPoint - 1;
                    int fromPoint = previousPoint == previousEnd ? endPoint : previousPoint;
                    int toPoint = previousEnd + 1;
                    int offCurveCount = 0;
                    while (startPoint != endPoint + 1)
                    {
                        if ((glyphFlags[startPoint] & (byte)OutlineFlagsEnum.OnCurve) != 0)
                        {
                            toPoint = startPoint;
                            break;
                        }
                        startPoint++;
                        offCurveCount++;
                    }
                    switch (offCurveCount)
                    {
                        case 0:
                            glyph.GetElements().scx().vya(new Vector2(xpsd[toPoint], ypsd[toPoint]));
                            break;
                        // A single control point Q between P0 and P2 becomes cubic controls (P0 +
                        // 2Q)/3 and (2Q + P2)/3. Example: P0 (0,0), Q (30,60) and P2 (60,0) give
                        // controls (20,40) and (40,40), ending at (60,0).
                        case 1:
                            // Quadratic Bezier with a fixed 2nd point
                            glyph.GetElements().scx().vya(new TrianglePoints((xpsd[fromPoint] + 2 * xpsd[previousPoint + 1]) / 3, (ypsd[fromPoint] + 2 * ypsd[previousPoint + 1]) / 3, (2 * xpsd[previousPoint + 1] + xpsd[toPoint]) / 3, (2 * ypsd[previousPoint + 1] + ypsd[toPoint]) / 3, xpsd[toPoint], ypsd[toPoint]));
                            break;
                        // Two control points Q1 and Q2 become one cubic with controls (4Q1 - P0)/3
                        // and (4Q2 - P2)/3. Example: P0 (0,0), Q1 (30,60), Q2 (60,60) and P2
                        // (90,0) give (40,80) and (50,80).
                        case 2:
                            // Quadratic Bezier with a floating 2nd point
                            glyph.GetElements().scx().vya(new TrianglePoints((-xpsd[fromPoint] + 4 * xpsd[previousPoint + 1]) / 3, (-ypsd[fromPoint] + 4 * ypsd[previousPoint + 1]) / 3, (4 * xpsd[previousPoint + 2] - xpsd[toPoint]) / 3, (4 * ypsd[previousPoint + 2] - ypsd[toPoint]) / 3, xpsd[toPoint], ypsd[toPoint]));
                            break;
                        // Three control points are split at the midpoints between neighbours,
                        // giving three quadratic pieces, each raised to a cubic. The pieces run
                        // from P0 to mid(Q1,Q2) around Q1, then to mid(Q2,Q3) around Q2, then to
                        // P2 around Q3; the 5:1 sixths come from (2Q + midpoint)/3.
                        case 3:
                            glyph.GetElements().scx().vya(new TrianglePoints((xpsd[fromPoint] + 2 * xpsd[previousPoint + 1]) / 3, (ypsd[fromPoint] + 2 * ypsd[previousPoint + 1]) / 3, (5 * xpsd[previousPoint + 1] + xpsd[previousPoint + 2]) / 6, (5 * ypsd[previousPoint + 1] + ypsd[previousPoint + 2]) / 6, (xpsd[previousPoint + 1] + xpsd[previousPoint + 2]) / 2, (ypsd[previousPoint + 1] + ypsd[previousPoint + 2]) / 2));
                            glyph.GetElements().scx().vya(new TrianglePoints((xpsd[previousPoint + 1] + 5 * xpsd[previousPoint + 2]) / 6, (ypsd[previousPoint + 1] + 5 * ypsd[previousPoint + 2]) / 6, (5 * xpsd[previousPoint + 2] + xpsd[previousPoint + 3]) / 6, (5 * ypsd[previousPoint + 2] + ypsd[previousPoint + 3]) / 6, (xpsd[previousPoint + 3] + xpsd[previousPoint + 2]) / 2, (ypsd[previousPoint + 3] + ypsd[previousPoint + 2]) / 2));
                            glyph.GetElements().scx().vya(new TrianglePoints((xpsd[previousPoint + 2] + 5 * xpsd[previousPoint + 3]) / 6, (ypsd[previousPoint + 2] + 5 * ypsd[previousPoint + 3]) / 6, (2 * xpsd[previousPoint + 3] + xpsd[toPoint]) / 3, (2 * ypsd[previousPoint + 3] + ypsd[toPoint]) / 3, xpsd[toPoint], ypsd[toPoint]));
                            break;
                        // Four or more control points follow the same midpoint scheme: a first
                        // piece from fromPoint, one middle piece per interior control point, and a
                        // last piece ending at toPoint.
                        default:
                            int lastOffCurve = previousPoint + offCurveCount;
                            glyph.GetElements().scx().vya(new TrianglePoints((xpsd[fromPoint] + 2 * xpsd[previousPoint + 1]) / 3, (ypsd[fromPoint] + 2 * ypsd[previousPoint + 1]) / 3, (5 * xpsd[previousPoint + 1] + xpsd[previousPoint + 2]) / 6, (5 * ypsd[previousPoint + 1] + ypsd[previousPoint + 2]) / 6, (xpsd[previousPoint + 1] + xpsd[previousPoint + 2]) / 2, (ypsd[previousPoint + 1] + ypsd[previousPoint + 2]) / 2));
                            for (int curvePoint = previousPoint + 2; curvePoint <= lastOffCurve - 1; ++curvePoint)
                            {
                                glyph.GetElements().scx().vya(new TrianglePoints((xpsd[curvePoint - 1] + 5 * xpsd[curvePoint]) / 6, (ypsd[curvePoint - 1] + 5 * ypsd[curvePoint]) / 6, (5 * xpsd[curvePoint] + xpsd[curvePoint + 1]) / 6, (5 * ypsd[curvePoint] + ypsd[curvePoint + 1]) / 6, (xpsd[curvePoint] + xpsd[curvePoint + 1]) / 2, (ypsd[curvePoint] + ypsd[curvePoint + 1]) / 2));
                            }
                            glyph.GetElements().scx().vya(new TrianglePoints((xpsd[lastOffCurve - 1] + 5 * xpsd[lastOffCurve]) / 6, (ypsd[lastOffCurve - 1] + 5 * ypsd[lastOffCurve]) / 6, (2 * xpsd[lastOffCurve] + xpsd[toPoint]) / 3, (2 * ypsd[lastOffCurve] + ypsd[toPoint]) / 3, xpsd[toPoint], ypsd[toPoint]));
                            break;
                    }
                }
            }
            previousEnd = endPoint;
            // After every contour, an element built from the contour's start point is passed to
            // vya; SerializeGlyph treats this element type as the end of a contour.
            glyph.GetElements().scx().vya(new LineSegment4(startX, startY));
        }

        // Keep the raw bytes of the glyph.
        uint endOffset = (uint)reader.Position;
        reader.Seek((this.Offset + glyphOffset));
        byte[] rawGlyph = reader.ReadBytes((int)(endOffset - (this.Offset + glyphOffset)));
        glyph.Source = new GlyphPage.ContentSource(this.Font, new ZeroValue(glyphIndex), rawGlyph);
    }

    /// <summary>
    /// True only when the glyph has a non-empty source and a record with its key was already
    /// serialized.
    /// </summary>
    internal bool HasCachedGlyph(GlyphPage glyph)
    {
        if (glyph.Source != GlyphPage.ContentSource.Empty)
        {
            String key = GetGlyphKey(glyph);
            return this.glyphIndexMap.ContainsKey(key);
        }
        return false;
    }

    /// <summary>
    /// Check HasCachedGlyph first. For a glyph never serialized, the lookup yields null, which the
    /// unboxing cast rejects with an exception. A glyph with an empty source gives a null key,
    /// which Hashtable rejects.
    /// </summary>
    public UInt16 GetCachedIndex(GlyphPage glyph)
    {
        string key = GetGlyphKey(glyph);
        return (UInt16)glyphIndexMap[key];
    }

    /// <summary>
    /// Reads component records in turn until one lacks MORE_COMPONENTS, parsing each child glyph
    /// and storing it with its transform in the composite. It then reads past any trailing
    /// instructions and sets a Source with no data, so no raw bytes are kept for the composite.
    /// </summary>
    private void ReadCompositeComponent(BigEndianReader reader, int glyphIndex, int depth, SafeElementCollector compositeGlyph)
    {
        ushort flagData;
        do
        {
            flagData = reader.ReadUInt16();
            ushort childIndex = reader.ReadUInt16();
            AffineMatrix transform = new AffineMatrix();
            int argument1;
            int argument2;
            if ((flagData & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) != 0)
            {
                argument1 = reader.ReadInt16();
                argument2 = reader.ReadInt16();
            }
            else
            {
                argument1 = reader.ReadPackedSByte();
                argument2 = reader.ReadPackedSByte();
            }
            // Only one transform form is read, tried in this order: uniform scale, separate x and
            // y scale, two-by-two. Any matrix entry not read keeps AffineMatrix's initial value.
            if ((flagData & (ushort)ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
            {
                transform.M11 = reader.ReadF2Dot14();
                transform.M22 = transform.M11;
            }
            else if ((flagData & (ushort)ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
            {
                transform.M11 = reader.ReadF2Dot14();
                transform.M22 = reader.ReadF2Dot14();
            }
            else if ((flagData & (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
            {
                transform.M11 = reader.ReadF2Dot14();
                transform.M12 = reader.ReadF2Dot14();
                transform.M21 = reader.ReadF2Dot14();
                transform.M22 = reader.ReadF2Dot14();
            }
            // Scale factors for the offsets.
            transform.M31 = Math.Max(Math.Abs(transform.M11), Math.Abs(transform.M12));
            transform.M32 = Math.Max(Math.Abs(transform.M21), Math.Abs(transform.M22));
            // M31 and M32 start as the largest magnitudes in each row, and each is doubled only
            // when the compared magnitudes are exactly equal. With an identity two-by-two and
            // arguments (100, -50): M31 = 1 and M32 = 1, no doubling since |1 - 0| and |0 - 1| are
            // 1, then M31 = 100 and M32 = -50.
            if (Math.Abs(Math.Abs(transform.M11) - Math.Abs(transform.M21)) <= 0)
            {
                transform.M31 = 2 * transform.M31;
            }
            if (Math.Abs(Math.Abs(transform.M21) - Math.Abs(transform.M22)) <= 0)
            {
                transform.M32 = 2 * transform.M32;
            }
            // Without ARGS_ARE_XY_VALUES the arguments are not applied, leaving M31 and M32 as the
            // bare scale factors.
            if ((flagData & (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES) != 0)
            {
                transform.M31 = transform.M31 * argument1;
                transform.M32 = transform.M32 * argument2;
            }
            // ReadGlyph seeks to the child's own record, so the position is saved here and
            // restored afterwards to continue with the next component.
            long currentReaderOffset = reader.Position;
            // Nesting is cut off at 50 levels: beyond that, the component record is read but its
            // child is neither parsed nor added.
            if (depth < 50)
            {
                GlyphPage childParsedGlyph;
                this.ReadGlyph(reader, childIndex, out childParsedGlyph, depth + 1);
                compositeGlyph.GetElements2().aini(new CollectionItem(childParsedGlyph, transform));
            }
            reader.Seek(currentReaderOffset);
        }
        while ((flagData & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) != 0);

        if ((flagData & (ushort)ComponentFlagsEnum.WE_HAVE_INSTRUCTIONS) != 0)
        {
            // Skip the instructions.
            byte[] instructions = new byte[reader.ReadInt16()];
            for (int i = 0; i < instructions.Length; ++i)
            {
                instructions[i] = reader.ReadRequiredByte();
            }
        }
        compositeGlyph.Source = new GlyphPage.ContentSource(this.Font, new ZeroValue(glyphIndex), null);
    }

    /// <summary>
    /// Returns the record for a glyph, reusing the cached record when its key was serialized
    /// before. Otherwise it takes one of three paths: a non-composite glyph with source data and a
    /// non-null Font.Next reuses those bytes, a composite is rebuilt from its components, and
    /// anything else is encoded from its outline elements. New records are appended to glyphData
    /// and, when the key is not null, indexed by it.
    /// </summary>
    public void SerializeGlyph(GlyphPage glyph, out byte[] glyphBytes)
    {
        string key = GetGlyphKey(glyph);
        if (key != null && this.glyphIndexMap.ContainsKey(key))
        {
            ushort cachedIndex = (ushort)this.glyphIndexMap[key];
            glyphBytes = (byte[])this.glyphData[cachedIndex];
            return;
        }
        ArrayList outlines = new ArrayList();
        GlyfTable.Contour contour = null;
        int xc = 0;
        int yc = 0;
        this.processedGlyphs.Add(glyph);
        if (!(glyph is SafeElementCollector) && this.Font.Next != null && glyph.Source != GlyphPage.ContentSource.Empty)
        {
            // Reuse the original glyph data.
            using (MemoryStream localOutput = new MemoryStream())
            {
                BigEndianWriter3 glyphOutput = new BigEndianWriter3(localOutput);
                glyphBytes = glyph.Source.Data;
                glyphOutput.WriteBytes(glyphBytes);
            }
        }
        else if (glyph is SafeElementCollector)
        {
            SafeElementCollector compositeGlyph = (SafeElementCollector)glyph;
            using (MemoryStream output = new MemoryStream())
            {
                BigEndianWriter3 glyphOutput = new BigEndianWriter3(output);
                // A composite header is a contour count of -1 followed by the bounds, 10 bytes in
                // all, then 16 bytes per component; two components give 42 bytes.
                glyphOutput.WriteInt16((-1));
                glyphOutput.WriteInt16((short)(glyph.GetBounds().Left));
                glyphOutput.WriteInt16((short)(glyph.GetBounds().Bottom));
                glyphOutput.WriteInt16((short)(glyph.GetBounds().Right));
                glyphOutput.WriteInt16((short)(glyph.GetBounds().Top));
                for (int i = 0; i < compositeGlyph.GetElements2().Count; ++i)
                {
                    CollectionItem component = compositeGlyph.GetElements2().aini(i);
                    ushort compositeFlags = 0;
                    // Every component is written in one fixed form, with word offsets and a full
                    // two-by-two matrix, so ReadCompositeComponent takes its two-by-two branch
                    // when reading it back.
                    compositeFlags |= (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS;
                    compositeFlags |= (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO;
                    compositeFlags |= (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES; // XY_VALUES vs point numbers.
                    if (i < compositeGlyph.GetElements2().Count - 1)
                    {
                        compositeFlags |= (ushort)ComponentFlagsEnum.MORE_COMPONENTS;
                    }
                    glyphOutput.WriteUInt16(compositeFlags);
                    // The child's record must already be in glyphIndexMap, because its position
                    // there is the index written; children must therefore be serialized before
                    // their composite.
                    string componentKey = GetGlyphKey(component.huz());
                    UInt16 index = (UInt16)this.glyphIndexMap[componentKey];
                    glyphOutput.WriteUInt16(index);
                    // M31 and M32 are truncated to whole units and written as the XY offset.
                    int offsetX = (int)component.hva().M31;
                    int offsetY = (int)component.hva().M32;
                    glyphOutput.WriteInt16((short)offsetX);
                    glyphOutput.WriteInt16((short)offsetY);
                    glyphOutput.WriteF2Dot14((float)component.hva().M11);
                    glyphOutput.WriteF2Dot14((float)component.hva().M12);
                    glyphOutput.WriteF2Dot14((float)component.hva().M21);
                    glyphOutput.WriteF2Dot14((float)component.hva().M22);
                }
                glyphBytes = output.ToArray();
            }
        }
        else
        {
            // Walks the outline elements, starting a new contour at the first drawing element
            // after a contour end. xc and yc carry the last written point across contours, because
            // every delta is relative to the previous point of the whole glyph.
            foreach (EntryItem line in glyph.GetElements().scx())
            {
                if (line is LineSegment4)
                {
                    contour = null;
                }
                else
                {
                    if (contour == null)
                    {
                        contour = new GlyfTable.Contour();
                        outlines.Add(contour);
                    }
                    if (line is Point2D)
                    {
                        Point2D moveTo = line as Point2D;
                        AddContourPoint(contour, (int)moveTo.X, (int)moveTo.Y, 1, ref xc, ref yc);
                    }
                    else if (line is Vector2)
                    {
                        Vector2 lineTo = line as Vector2;
                        AddContourPoint(contour, (int)lineTo.X, (int)lineTo.Y, 1, ref xc, ref yc);
                    }
                    else if (line is TrianglePoints)
                    {
                        // Each cubic is replaced by two off-curve points, (3*C1 + P0)/4 and (3*C2
                        // + P3)/4, followed by its end point. Example: P0 (0,0), C1 (20,40), C2
                        // (40,40) and P3 (60,0) give (15,30) and (45,30), then (60,0).
                        TrianglePoints curveTo = line as TrianglePoints;
                        int CPx = xc;
                        int CPy = yc;

                        AddContourPoint(contour, (int)((curveTo.X1 * 3 + CPx) / 4), (int)((curveTo.Y1 * 3 + CPy) / 4), 0, ref xc, ref yc);
                        AddContourPoint(contour, (int)((curveTo.X2 * 3 + curveTo.X3) / 4), (int)((curveTo.Y2 * 3 + curveTo.Y3) / 4), 0, ref xc, ref yc);
                        // Destination point is the next on-curve point.
                        AddContourPoint(contour, (int)(curveTo.X3), (int)(curveTo.Y3), 1, ref xc, ref yc);
                    }
                }
            }
            using (MemoryStream localOutput = new MemoryStream())
            {
                BigEndianWriter3 glyphOutput = new BigEndianWriter3(localOutput);
                // With no contours nothing is written, and the record is zero length.
                if (outlines.Count > 0)
                {
                    glyphOutput.WriteInt16((short)(outlines.Count));
                    glyphOutput.WriteInt16((short)(glyph.GetBounds().Left));
                    glyphOutput.WriteInt16((short)(glyph.GetBounds().Bottom));
                    glyphOutput.WriteInt16((short)(glyph.GetBounds().Right));
                    glyphOutput.WriteInt16((short)(glyph.GetBounds().Top));
                    // End of the contour indices
                    int o = 0;
                    // End indexes are cumulative: contours of 4 and 3 points write 3 and 6.
                    foreach (GlyfTable.Contour outline in outlines)
                    {
                        o += outline.PointCount;
                        glyphOutput.WriteUInt16((UInt16)(o - 1));
                    }
                    // No instructions.
                    glyphOutput.WriteUInt16(0);
                    // Flags are written one byte per point without repeat packing and hold only
                    // the on-curve bit. Every delta is therefore a full 16-bit value, matching how
                    // ReadSimpleGlyph reads points without short-vector bits.
                    foreach (GlyfTable.Contour outline in outlines)
                    {
                        for (int pointIndex = 0; pointIndex < outline.PointCount; ++pointIndex)
                            glyphOutput.Write(outline[pointIndex].Flags);
                    }
                    foreach (GlyfTable.Contour outline in outlines)
                    {
                        for (int pointIndex = 0; pointIndex < outline.PointCount; ++pointIndex)
                            glyphOutput.WriteInt16((short)outline[pointIndex].DeltaX);
                    }
                    foreach (GlyfTable.Contour outline in outlines)
                    {
                        for (int pointIndex = 0; pointIndex < outline.PointCount; ++pointIndex)
                            glyphOutput.WriteInt16((short)outline[pointIndex].DeltaY);
                    }
                }
                glyphBytes = localOutput.ToArray();
            }
        }
        // The new record's position becomes its glyph index. A null key leaves the record
        // unindexed, so the same glyph serialized twice gets two records.
        this.glyphData.Add(glyphBytes);
        if (key != null)
        {
            this.glyphIndexMap[key] = (ushort)(this.glyphData.Count - 1);
        }
    }

    /// <summary>
    /// The key combines the hash code of the source's Resources with the glyph index held in its
    /// Settings, so glyphs with the same resources and index share one record. Settings must be a
    /// ZeroValue or the cast throws; an empty source yields null.
    /// </summary>
    private static string GetGlyphKey(GlyphPage glyph)
    {
        if (glyph.Source != GlyphPage.ContentSource.Empty)
        {
            int strokedHashCode = glyph.Source.Resources.GetHashCode();
            int characterID = ((ZeroValue)glyph.Source.Settings).GetValue();
            return string.Format(PdfNamedAction.b("姣幥崦姨䶪倬䶮丰䒲儴䒶姸嚺嘼嘾䘀嚂唄唆奈", 12), strokedHashCode, characterID);
        }
        return null;
    }

    private struct ContourPoint
    {
        /// <summary>
        /// Flags holds only the on-curve bit; DeltaX and DeltaY are relative to the previous point
        /// written for the glyph.
        /// </summary>
        public byte Flags;
        public int DeltaX;
        public int DeltaY;
    }

    private struct ContourWrapper
    {
        private Contour contour;

        public ContourWrapper(Contour contour)
        {
            this.contour = contour;
        }
    }

    /// <summary>
    /// Points are kept in the private list; PointCount and the indexer read that list, not the
    /// storage inherited from CollectionBase.
    /// </summary>
    private class Contour : CollectionBase
    {
        public void AddPoint(ContourPoint point)
        {
            this.points.Add(point);
        }

        public int PointCount
        {
            get
            {
                return this.points.Count;
            }
        }

        public ContourPoint this[int index]
        {
            get
            {
                return this.points[index];
            }
        }

        private List<ContourPoint> points = new List<ContourPoint>();
    }

    /// <summary>
    /// Stores the point as a delta from previousX and previousY, then moves them to this point;
    /// going from (10,10) to (15,30) stores 5 and 20.
    /// </summary>
    private void AddContourPoint(Contour contour, int x, int y, byte flags, ref int previousX, ref int previousY)
    {
        ContourPoint point = new ContourPoint();
        point.Flags = (byte)(point.Flags | flags);
        point.DeltaX = x - previousX;
        point.DeltaY = y - previousY;
        contour.AddPoint(point);
        previousX = x;
        previousY = y;
    }

    #endregion Parsing

    #region Serialization

    /// <summary>
    /// When SourceOnly is false, the base class produces the table. Otherwise the table is the
    /// glyphData records written back to back in serialization order, with no bytes added between
    /// them here, and WriteTable derives the data, checksum and length.
    /// </summary>
    internal override void ReadRawTable(out byte[] data, out uint checksum, out uint length)
    {
        if (!this.SourceOnly)
        {
            base.ReadRawTable(out data, out checksum, out length);
            return;
        }
        using (MemoryStream output = new MemoryStream())
        {
            BigEndianWriter3 glyphOutput = new BigEndianWriter3(output, true);
            foreach (byte[] glyph in glyphData)
            {
                glyphOutput.WriteBytes(glyph);
            }
            WriteTable(glyphOutput, output, out data, out checksum, out length);
        }
    }

    #endregion Serialization
}
