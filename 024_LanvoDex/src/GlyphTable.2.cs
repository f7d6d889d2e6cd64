/*
 * Parses glyph outlines from a TrueType 'glyf' table and encodes glyphs back into that format. On
 * the read path, LoadGlyph opens a reader over the owner's source bytes, and ReadGlyph finds each
 * glyph between its IndexToLocation offsets for id and id + 1. ReadGlyph then hands off to the
 * simple-glyph reader, which turns quadratic points into Vector2, LineSegment, ComponentGlyph and
 * CompositeMarker segments, or to the composite reader, which calls ReadGlyph again for each
 * component. On the write path, EncodeGlyph appends each glyph's bytes to m_lookuptable and
 * records the entry's index in m_hash under a key built from the glyph's source owner and id.
 * BuildTableData then concatenates those entries in the same order, and a composite can only be
 * encoded after its components, because it looks their indices up in m_hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// Reads and writes the outlines of the 'glyf' table.
/// </summary>
internal class GlyphTable : TableBase
{
    public const string KTag = "glyf";
    public const string GlyfTableName = "glyf";

    /// <summary>
    /// Encoded glyph data
    /// </summary>
    private ArrayList m_lookuptable = new ArrayList();
    /// <summary>
    /// All glyphs that were encoded
    /// </summary>
    private ArrayList m_drawableGlyphs = new ArrayList();
    /// <summary>
    /// Maps a glyph key to the index of its encoded data
    /// </summary>
    private Hashtable m_hash = new Hashtable();

    public GlyphTable(TableDirectory2 owner) : base(owner) { }

    public GlyphTable(ContentWriter2 owner, uint offset, uint length, uint checksum) : base(owner, offset, length, checksum) { }

    /// <summary>
    /// Valid ids run from 0 to NumGlyphs - 1 of the maximum profile; the check does not test
    /// whether the glyph has any outline data.
    /// </summary>
    public virtual bool HasGlyph(int id)
    {
        return (id >= 0) && (id < Font.MaximumProfile.NumGlyphs);
    }

    /// <summary>
    /// Each call parses the glyph again from the source bytes; this class keeps no cache of read
    /// glyphs.
    /// </summary>
    public virtual Diagram GetGlyph(int id)
    {
        return LoadGlyph(id);
    }

    /// <summary>
    /// Collects the ids of the glyphs a composite glyph is made of.
    /// </summary>
    public void ReadGlyphEntries(int id, GlyphEntryList entries)
    {
        // Lists only the direct components of a composite glyph, reading raw records without
        // building Diagram objects; components that are themselves composite are not expanded.
        using (ContentReader2 reader = new ContentReader2(Owner.Source.GetBytes()))
        {
            // A glyph occupies the bytes between its own location offset and the next glyph's, so
            // equal offsets mean the glyph has no outline and adds nothing.
            uint startOffset = Font.Tables.IndexToLocation.GetOffset(id);
            uint endOffset = Font.Tables.IndexToLocation.GetOffset(id + 1);
            if (Math.Abs((long)(endOffset - startOffset)) <= 0)
            {
                return;
            }
            // Location offsets are relative to the start of this table, so the table's Offset is
            // added to get the position in the source.
            reader.Seek(Offset + startOffset);
            short contourCount = reader.ReadInt16();
            // A contour count of zero or more marks a simple glyph, which has no component
            // records.
            if (contourCount >= 0)
            {
                return;
            }
            // Skips the four 16-bit bounds values, xMin, yMin, xMax and yMax, that follow the
            // contour count.
            reader.Seek(reader.Position + 8L);
            while (true)
            {
                // Each component record begins with its flags word and the component's glyph
                // index.
                ushort flags = reader.ReadUInt16();
                GlyphId glyphId = new GlyphId(reader.ReadUInt16());
                if (!entries.Contains(glyphId))
                {
                    entries.Add(glyphId);
                }
                // This is tested before the skip is computed, so the arguments and transform of
                // the last component are never stepped over.
                if ((flags & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) == 0)
                {
                    break;
                }
                // The skip is the size of the rest of the record; for example, word arguments plus
                // a two-by-two matrix give 4 + 8 = 12 bytes, and byte arguments with a single
                // scale give 2 + 2 = 4.
                int skip;
                if ((flags & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) == 0)
                {
                    skip = 2;
                }
                else
                {
                    skip = 4;
                }
                // The single scale and the X and Y scale are treated as alternatives in that
                // order, while the two-by-two size is added on its own check.
                if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
                {
                    skip += 2;
                }
                else if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
                {
                    skip += 4;
                }
                if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
                {
                    skip += 8;
                }
                reader.Seek(reader.Position + skip);
            }
        }
    }

    private Diagram LoadGlyph(int id)
    {
        Diagram glyph;
        // A new reader is made over the whole source on every call.
        using (ContentReader2 reader = new ContentReader2(Owner.Source.GetBytes()))
        {
            // A truncated glyph throws EndOfStreamException, and only that exception is caught
            // here. The caller then gets an empty Diagram marked ParsedWithErrors, with UnitsPerEm
            // still taken from the head table.
            try
            {
                // Depth 0 marks the top-level glyph; composite components are read at greater
                // depths.
                ReadGlyph(reader, id, out glyph, 0);
                glyph.UnitsPerEm = (int)Font.Head.UnitsPerEm;
            }
            catch (EndOfStreamException ex)
            {
                DebugLog.Write(string.Format(PdfNamedAction.b("", 8), id, ex.ToString()));
                glyph = new Diagram();
                glyph.UnitsPerEm = (int)Font.Head.UnitsPerEm;
                glyph.State = GliphStateEnum.ParsedWithErrors;
            }
        }
        return glyph;
    }

    private void ReadGlyph(ContentReader2 reader, int id, out Diagram glyph, int depth)
    {
        // These offsets are relative to the table start, and their difference is the glyph's byte
        // length.
        uint startOffset = Font.Tables.IndexToLocation.GetOffset(id);
        uint endOffset = Font.Tables.IndexToLocation.GetOffset(id + 1);
        // The top side bearing is never read from any table here, so every glyph gets 0.
        double leftSideBearing = 0d;
        double topSideBearing = 0d;
        double advanceWidth = 0d;
        double minY = 0d;
        GlyphBounds bounds = new GlyphBounds();

        // With a single long metric, every id takes the advance of metric 0 and the first entry of
        // LeftSideBearings.
        if (Font.HorizontalMetrics.Metrics.Count == 1)
        {
            advanceWidth = Font.HorizontalMetrics.Metrics[0].AdvanceWidth;
            leftSideBearing = Font.HorizontalMetrics.LeftSideBearings[0];
        }
        else if (id > Font.HorizontalMetrics.Metrics.Count - 1)
        {
            advanceWidth = Font.HorizontalHeader.AdvanceWidthMax;
            leftSideBearing = Font.HorizontalMetrics.LeftSideBearings[id - Font.HorizontalMetrics.Metrics.Count];
        }
        else
        {
            advanceWidth = Font.HorizontalMetrics.Metrics[id].AdvanceWidth;
            leftSideBearing = Font.HorizontalMetrics.Metrics[id].LeftSideBearing;
        }

        // A zero-length glyph becomes an empty Diagram with zero-byte data; its bounds stay new
        // and MinY stays 0.
        if (Math.Abs((long)(endOffset - startOffset)) <= 0)
        {
            // empty glyph
            glyph = new Diagram();
            glyph.Data = new Diagram.GlyphData(Owner, new GlyphId(id), new byte[0]);
        }
        else
        {
            // The glyph header holds the contour count, then xMin, yMin, xMax and yMax as FWords.
            reader.Seek(Offset + startOffset);
            short contourCount = reader.ReadInt16();
            short xMin = reader.ReadFWord();
            short yMin = reader.ReadFWord();
            short xMax = reader.ReadFWord();
            short yMax = reader.ReadFWord();
            bounds = new GlyphBounds();
            bounds.XMin = xMin;
            bounds.XMax = xMax;
            bounds.YMin = yMin;
            bounds.YMax = yMax;
            minY = yMin;
            // A negative contour count marks a composite glyph.
            if (contourCount <= -1)
            {
                CompositeGlyph composite = new CompositeGlyph();
                glyph = composite;
                ReadCompositeGlyph(reader, id, depth, composite);
            }
            else
            {
                glyph = new Diagram();
                ReadSimpleGlyph(reader, id, glyph, startOffset, contourCount);
            }
        }

        // Metrics and bounds are set after every branch, so empty and composite glyphs get them
        // too. The bounds come from this glyph's own header, not from its components.
        glyph.LeftSideBearing = leftSideBearing;
        glyph.TopSideBearing = topSideBearing;
        glyph.AdvanceWidth = advanceWidth;
        glyph.MinY = minY;
        glyph.Bounds = bounds;
    }

    /// <summary>
    /// Reads a simple glyph and converts its quadratic outline into line and cubic segments.
    /// </summary>
    private void ReadSimpleGlyph(ContentReader2 reader, int id, Diagram glyph, uint glyphOffset, short contourCount)
    {
        // With no contours, the method returns before reading anything further and without
        // assigning Data.
        if (contourCount == 0)
        {
            return;
        }

        // Each end point is the index of a contour's last point, counted across the whole glyph.
        ushort[] endPoints = new ushort[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            endPoints[i] = reader.ReadUInt16();
        }

        // Glyph instructions are read but not interpreted.
        ushort instructionLength = reader.ReadUInt16();
        byte[] instructions = new byte[instructionLength];
        for (int i = 0; i < instructionLength; i++)
        {
            instructions[i] = reader.ReadByte();
        }

        // The point count is the largest end index plus one; end points 3 and 9 give 10 points.
        int pointCount = 0;
        foreach (ushort endPoint in endPoints)
        {
            if (pointCount < endPoint)
            {
                pointCount = endPoint;
            }
        }
        pointCount++;

        // A Repeat flag is followed by a byte giving extra copies, so a flag followed by 4 covers
        // 5 points. The inner loop stops at the last point, so an over-long count cannot write
        // past the array.
        byte[] flags = new byte[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            byte flag = reader.ReadByte();
            flags[i] = flag;
            if ((flag & (byte)OutlineFlagsEnum.Repeat) != 0)
            {
                int repeatCount = reader.ReadByte();
                for (int n = 0; n < repeatCount && i + 1 < pointCount; n++)
                {
                    i++;
                    flags[i] = flag;
                }
            }
        }

        // X values are deltas from the previous point. With the short-vector bit, one unsigned
        // byte is read and the positive bit gives its sign; without it, the positive bit means a
        // delta of 0 and otherwise a signed 16-bit value is read. Deltas 100, -20 and 0 give x
        // values 100, 80 and 80.
        short[] xDeltas = new short[pointCount];
        double[] xs = new double[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            if ((flags[i] & (byte)OutlineFlagsEnum.XShortVector) == 0)
            {
                if ((flags[i] & (byte)OutlineFlagsEnum.PositiveXShortVector) == 0)
                {
                    xDeltas[i] = reader.ReadInt16();
                }
                else
                {
                    xDeltas[i] = 0;
                }
            }
            else
            {
                if ((flags[i] & (byte)OutlineFlagsEnum.PositiveXShortVector) == 0)
                {
                    xDeltas[i] = (short)(-reader.ReadByte());
                }
                else
                {
                    xDeltas[i] = reader.ReadByte();
                }
            }
            if (i != 0)
            {
                xs[i] = xDeltas[i] + xs[i - 1];
            }
            else
            {
                xs[i] = xDeltas[i];
            }
        }

        // All y deltas follow all x deltas in the data, so they are read in a second pass using
        // the same flag rules.
        short[] yDeltas = new short[pointCount];
        double[] ys = new double[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            if ((flags[i] & (byte)OutlineFlagsEnum.YShortVector) == 0)
            {
                if ((flags[i] & (byte)OutlineFlagsEnum.PositiveYShortVector) == 0)
                {
                    yDeltas[i] = reader.ReadInt16();
                }
                else
                {
                    yDeltas[i] = 0;
                }
            }
            else
            {
                if ((flags[i] & (byte)OutlineFlagsEnum.PositiveYShortVector) == 0)
                {
                    yDeltas[i] = (short)(-reader.ReadByte());
                }
                else
                {
                    yDeltas[i] = reader.ReadByte();
                }
            }
            if (i != 0)
            {
                ys[i] = yDeltas[i] + ys[i - 1];
            }
            else
            {
                ys[i] = yDeltas[i];
            }
        }

        // From here on, only the on-curve bit of each flag is used.
        for (int i = 0; i < pointCount; i++)
        {
            flags[i] &= (byte)OutlineFlagsEnum.OnCurve;
        }

        // previousEnd holds the last point index of the previous contour; starting at -1 makes the
        // first contour begin at point 0.
        int previousEnd = -1;
        for (int contour = 0; contour < endPoints.Length; contour++)
        {
            int lastPoint = endPoints[contour];
            double startX = 0d;
            double startY = 0d;
            bool started = false;
            int point = previousEnd + 1;
            while (point <= lastPoint)
            {
                // The first step of each contour emits the starting Vector2.
                if (point == previousEnd + 1 && !started)
                {
                    // The contour starts at its first point when that point is on-curve, or when
                    // the last point is off-curve too. Otherwise it starts at the on-curve last
                    // point, and point is decremented so that the off-curve first point is visited
                    // next as part of a curve.
                    if ((flags[point] & (byte)OutlineFlagsEnum.OnCurve) != 0 || (flags[lastPoint] & (byte)OutlineFlagsEnum.OnCurve) == 0)
                    {
                        startX = xs[point];
                        startY = ys[point];
                    }
                    else
                    {
                        // the contour starts with an off-curve point, start at its last point
                        startX = xs[lastPoint];
                        startY = ys[lastPoint];
                        point--;
                    }
                    glyph.Outline.Segments.Add(new Vector2(startX, startY));
                    started = true;
                }
                else if ((flags[point] & (byte)OutlineFlagsEnum.OnCurve) != 0)
                {
                    // An on-curve point after the start is joined by a straight line.
                    glyph.Outline.Segments.Add(new LineSegment(xs[point], ys[point]));
                }
                else
                {
                    // previous is the on-curve point before this off-curve run, wrapping to the
                    // contour's last point when the run starts the contour. The loop counts
                    // consecutive off-curve points and stops at the next on-curve point, or past
                    // the contour end, where next wraps to the first point.
                    int before = point - 1;
                    int previous = before == previousEnd ? lastPoint : before;
                    int next;
                    int offCurveCount = 0;
                    while (true)
                    {
                        if (point == lastPoint + 1)
                        {
                            next = previousEnd + 1;
                            break;
                        }
                        if ((flags[point] & (byte)OutlineFlagsEnum.OnCurve) != 0)
                        {
                            next = point;
                            break;
                        }
                        point++;
                        offCurveCount++;
                    }

                    switch (offCurveCount)
                    {
                        case 0:
                            glyph.Outline.Segments.Add(new LineSegment(xs[next], ys[next]));
                            break;
                        // A single off-curve point Q between P0 and P2 becomes a cubic with
                        // controls (P0 + 2Q) / 3 and (2Q + P2) / 3. For P0 (0,0), Q (30,60) and P2
                        // (90,0), the controls are (20,40) and (50,40), ending at (90,0).
                        case 1:
                            glyph.Outline.Segments.Add(new ComponentGlyph(
                                (xs[previous] + 2d * xs[before + 1]) / 3d,
                                (ys[previous] + 2d * ys[before + 1]) / 3d,
                                (2d * xs[before + 1] + xs[next]) / 3d,
                                (2d * ys[before + 1] + ys[next]) / 3d,
                                xs[next],
                                ys[next]));
                            break;
                        // Two off-curve points Q1 and Q2 give one cubic with controls (4·Q1 − P0)
                        // / 3 and (4·Q2 − next) / 3. For P0 (0,0), Q1 (30,0), Q2 (60,30) and next
                        // (60,60), the controls are (40,0) and (60,20).
                        case 2:
                            glyph.Outline.Segments.Add(new ComponentGlyph(
                                (-xs[previous] + 4d * xs[before + 1]) / 3d,
                                (-ys[previous] + 4d * ys[before + 1]) / 3d,
                                (4d * xs[before + 2] - xs[next]) / 3d,
                                (4d * ys[before + 2] - ys[next]) / 3d,
                                xs[next],
                                ys[next]));
                            break;
                        // Three off-curve points give three cubics. The first two end at the
                        // midpoints between neighbouring off-curve points, the last ends at next,
                        // and the controls are weighted 1/3, 2/3 or 1/6, 5/6 toward the off-curve
                        // points.
                        case 3:
                            glyph.Outline.Segments.Add(new ComponentGlyph(
                                (xs[previous] + 2d * xs[before + 1]) / 3d,
                                (ys[previous] + 2d * ys[before + 1]) / 3d,
                                (5d * xs[before + 1] + xs[before + 2]) / 6d,
                                (5d * ys[before + 1] + ys[before + 2]) / 6d,
                                (xs[before + 1] + xs[before + 2]) / 2d,
                                (ys[before + 1] + ys[before + 2]) / 2d));
                            glyph.Outline.Segments.Add(new ComponentGlyph(
                                (xs[before + 1] + 5d * xs[before + 2]) / 6d,
                                (ys[before + 1] + 5d * ys[before + 2]) / 6d,
                                (5d * xs[before + 2] + xs[before + 3]) / 6d,
                                (5d * ys[before + 2] + ys[before + 3]) / 6d,
                                (xs[before + 3] + xs[before + 2]) / 2d,
                                (ys[before + 3] + ys[before + 2]) / 2d));
                            glyph.Outline.Segments.Add(new ComponentGlyph(
                                (xs[before + 2] + 5d * xs[before + 3]) / 6d,
                                (ys[before + 2] + 5d * ys[before + 3]) / 6d,
                                (2d * xs[before + 3] + xs[next]) / 3d,
                                (2d * ys[before + 3] + ys[next]) / 3d,
                                xs[next],
                                ys[next]));
                            break;
                        // Runs of four or more off-curve points follow the same pattern as three:
                        // one cubic to the first midpoint, one per inner point to each following
                        // midpoint, and one final cubic to next. That gives as many cubics as
                        // off-curve points, so 5 off-curve points make 5 cubics.
                        default:
                            int last = before + offCurveCount;
                            glyph.Outline.Segments.Add(new ComponentGlyph(
                                (xs[previous] + 2d * xs[before + 1]) / 3d,
                                (ys[previous] + 2d * ys[before + 1]) / 3d,
                                (5d * xs[before + 1] + xs[before + 2]) / 6d,
                                (5d * ys[before + 1] + ys[before + 2]) / 6d,
                                (xs[before + 1] + xs[before + 2]) / 2d,
                                (ys[before + 1] + ys[before + 2]) / 2d));
                            for (int k = before + 2; k <= last - 1; k++)
                            {
                                glyph.Outline.Segments.Add(new ComponentGlyph(
                                    (xs[k - 1] + 5d * xs[k]) / 6d,
                                    (ys[k - 1] + 5d * ys[k]) / 6d,
                                    (5d * xs[k] + xs[k + 1]) / 6d,
                                    (5d * ys[k] + ys[k + 1]) / 6d,
                                    (xs[k] + xs[k + 1]) / 2d,
                                    (ys[k] + ys[k + 1]) / 2d));
                            }
                            glyph.Outline.Segments.Add(new ComponentGlyph(
                                (xs[last - 1] + 5d * xs[last]) / 6d,
                                (ys[last - 1] + 5d * ys[last]) / 6d,
                                (2d * xs[last] + xs[next]) / 3d,
                                (2d * ys[last] + ys[next]) / 3d,
                                xs[next],
                                ys[next]));
                            break;
                    }
                }
                // Moves past the point where the last segment ended; after a run that wrapped
                // around, this also ends the contour loop.
                point++;
            }
            // Each contour ends with a CompositeMarker carrying its start coordinates, and
            // EncodeGlyph treats that marker as the break between contours.
            previousEnd = lastPoint;
            glyph.Outline.Segments.Add(new CompositeMarker(startX, startY));
        }

        // The reader now sits just after the last y coordinate, so the bytes from the glyph's
        // start to here become its Data. EncodeGlyph copies these bytes unchanged when the owner
        // has an original font.
        uint endPosition = (uint)reader.Position;
        reader.Seek(Offset + glyphOffset);
        byte[] data = reader.ReadBytes((int)(endPosition - (Offset + glyphOffset)));
        glyph.Data = new Diagram.GlyphData(Owner, new GlyphId(id), data);
    }

    /// <summary>
    /// True only when EncodeGlyph has already stored this source glyph; a glyph with Empty data has
    /// no key and never counts as stored.
    /// </summary>
    internal bool ContainsGlyph(Diagram glyph)
    {
        if (glyph.Data == Diagram.GlyphData.Empty)
        {
            return false;
        }
        string key = GetGlyphKey(glyph);
        return m_hash.ContainsKey(key);
    }

    /// <summary>
    /// Returns the glyph's position in m_lookuptable, which is its index in the built table. The
    /// glyph must have been encoded first, otherwise the unboxing cast of the missing entry fails.
    /// </summary>
    public ushort GetGlyphIndex(Diagram glyph)
    {
        string key = GetGlyphKey(glyph);
        ushort index = (ushort)m_hash[key];
        return index;
    }

    /// <summary>
    /// Reads the components of a composite glyph.
    /// </summary>
    private void ReadCompositeGlyph(ContentReader2 reader, int id, int depth, CompositeGlyph composite)
    {
        // A composite always has at least one component, so the loop runs once before checking
        // MORE_COMPONENTS. The flags left over from the last record also decide whether
        // instructions follow.
        ushort flags;
        do
        {
            flags = reader.ReadUInt16();
            ushort componentId = reader.ReadUInt16();
            GraphicsState3 transform = new GraphicsState3();
            int argument1;
            int argument2;
            // The two arguments are signed bytes unless ARG_1_AND_2_ARE_WORDS is set, in which
            // case they are signed 16-bit values.
            if ((flags & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) == 0)
            {
                argument1 = reader.ReadSByte();
                argument2 = reader.ReadSByte();
            }
            else
            {
                argument1 = reader.ReadInt16();
                argument2 = reader.ReadInt16();
            }

            // Scale values are 2.14 fixed-point numbers; a single scale applies to both axes.
            if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
            {
                transform.M11 = reader.ReadF2Dot14();
                transform.M22 = transform.M11;
            }
            else if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
            {
                transform.M11 = reader.ReadF2Dot14();
                transform.M22 = reader.ReadF2Dot14();
            }
            else if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
            {
                transform.M11 = reader.ReadF2Dot14();
                transform.M12 = reader.ReadF2Dot14();
                transform.M21 = reader.ReadF2Dot14();
                transform.M22 = reader.ReadF2Dot14();
            }

            // OffsetX is the larger of |M11| and |M12|, doubled when |M11| equals |M21|; OffsetY
            // is built the same way from M21 and M22. If M11 and M22 are 1 and M12 and M21 are 0,
            // neither is doubled, so the offsets equal the arguments.
            transform.OffsetX = Math.Max(Math.Abs(transform.M11), Math.Abs(transform.M12));
            transform.OffsetY = Math.Max(Math.Abs(transform.M21), Math.Abs(transform.M22));
            if (Math.Abs(Math.Abs(transform.M11) - Math.Abs(transform.M21)) <= 0d)
            {
                transform.OffsetX = 2d * transform.OffsetX;
            }
            if (Math.Abs(Math.Abs(transform.M21) - Math.Abs(transform.M22)) <= 0d)
            {
                transform.OffsetY = 2d * transform.OffsetY;
            }
            // The arguments are applied to the offsets only when they are XY values, not point
            // numbers.
            if ((flags & (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES) != 0)
            {
                transform.OffsetX = transform.OffsetX * argument1;
                transform.OffsetY = transform.OffsetY * argument2;
            }

            // ReadGlyph seeks to the component's own data, so the position is saved and restored
            // to continue with the next component record.
            long position = reader.Position;
            // Nesting deeper than 50 levels stops recursion, so a component that refers back to
            // its parent cannot loop forever. Components past that depth are left out of the
            // composite.
            if (depth < 50)
            {
                Diagram component;
                ReadGlyph(reader, componentId, out component, depth + 1);
                composite.Components.Add(new GlyphComponent(component, transform));
            }
            reader.Seek(position);
        }
        while ((flags & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) != 0);

        // Instructions follow the last component record; their length is read as a signed 16-bit
        // value.
        if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_INSTRUCTIONS) != 0)
        {
            // Glyph instructions are read but not interpreted.
            byte[] instructions = new byte[reader.ReadInt16()];
            for (int i = 0; i < instructions.Length; i++)
            {
                instructions[i] = reader.ReadByte();
            }
        }

        // The composite keeps no raw bytes, but its owner and id still give it a key in
        // GetGlyphKey.
        composite.Data = new Diagram.GlyphData(Owner, new GlyphId(id), null);
    }

    /// <summary>
    /// Encodes a glyph in the 'glyf' format and remembers its data for the table.
    /// </summary>
    public void EncodeGlyph(Diagram glyph, out byte[] data)
    {
        // Encoding the same source glyph again returns the stored bytes and appends nothing, so
        // each key has one entry. Glyphs with Empty data have a null key and are appended each
        // time they are encoded.
        string key = GetGlyphKey(glyph);
        if (key != null && m_hash.ContainsKey(key))
        {
            ushort index = (ushort)m_hash[key];
            data = (byte[])m_lookuptable[index];
            return;
        }

        ArrayList contours = new ArrayList();
        GlyphContour contour = null;
        int lastX = 0;
        int lastY = 0;
        m_drawableGlyphs.Add(glyph);

        // A simple glyph that came from the owner's original font keeps its source bytes exactly
        // as the simple-glyph reader captured them.
        if (!(glyph is CompositeGlyph) && Owner.OriginalFont != null && glyph.Data != Diagram.GlyphData.Empty)
        {
            using (MemoryStream rawStream = new MemoryStream())
            {
                BinaryTableWriter rawWriter = new BinaryTableWriter(rawStream);
                data = glyph.Data.Bytes;
                rawWriter.WriteBytes(data);
            }
        }
        else if (!(glyph is CompositeGlyph))
        {
            // Otherwise the outline is rebuilt from its segments, and each CompositeMarker ends
            // the current contour so that the next segment opens a new one.
            foreach (Geometry segment in glyph.Outline.Segments)
            {
                if (segment is CompositeMarker)
                {
                    contour = null;
                    continue;
                }
                if (contour == null)
                {
                    contour = new GlyphContour();
                    contours.Add(contour);
                }

                Vector2 vector = segment as Vector2;
                LineSegment line = segment as LineSegment;
                ComponentGlyph curve = segment as ComponentGlyph;
                // lastX and lastY carry over between contours, because each delta is relative to
                // the previous point of the whole glyph.
                if (vector != null)
                {
                    AddPoint(contour, (int)vector.X, (int)vector.Y, 1, ref lastX, ref lastY);
                }
                else if (line != null)
                {
                    AddPoint(contour, (int)line.X, (int)line.Y, 1, ref lastX, ref lastY);
                }
                else if (curve != null)
                {
                    // A cubic is turned back into two off-curve points at (3·C1 + start) / 4 and
                    // (3·C2 + end) / 4, truncated to integers, followed by the on-curve end. Start
                    // (0,0), C1 (20,40), C2 (50,40) and end (90,0) give off-curve points (15,30)
                    // and (60,30), then (90,0).
                    int fromX = lastX;
                    int fromY = lastY;
                    AddPoint(contour, (int)((curve.Control1X * 3d + fromX) / 4d), (int)((curve.Control1Y * 3d + fromY) / 4d), 0, ref lastX, ref lastY);
                    AddPoint(contour, (int)((curve.Control2X * 3d + curve.EndX) / 4d), (int)((curve.Control2Y * 3d + curve.EndY) / 4d), 0, ref lastX, ref lastY);
                    AddPoint(contour, (int)curve.EndX, (int)curve.EndY, 1, ref lastX, ref lastY);
                }
            }

            using (MemoryStream outlineStream = new MemoryStream())
            {
                BinaryTableWriter writer = new BinaryTableWriter(outlineStream);
                // A glyph with no contours encodes as zero bytes.
                if (contours.Count > 0)
                {
                    writer.Write((short)contours.Count);
                    writer.Write((short)glyph.Bounds.XMin);
                    writer.Write((short)glyph.Bounds.YMin);
                    writer.Write((short)glyph.Bounds.XMax);
                    writer.Write((short)glyph.Bounds.YMax);

                    // End points are written as running totals minus one, so contours of 4 and 6
                    // points give 3 and 9.
                    int pointTotal = 0;
                    foreach (GlyphContour item in contours)
                    {
                        pointTotal += item.PointCount;
                        writer.Write((ushort)(pointTotal - 1));
                    }
                    // no instructions
                    writer.Write((ushort)0);
                    // One flag byte is written per point, without Repeat or short-vector bits. The
                    // reader therefore reads every coordinate below as a signed 16-bit delta.
                    foreach (GlyphContour item in contours)
                    {
                        for (int i = 0; i < item.PointCount; i++)
                        {
                            writer.Write(item.GetPoint(i).Flags);
                        }
                    }
                    foreach (GlyphContour item in contours)
                    {
                        for (int i = 0; i < item.PointCount; i++)
                        {
                            writer.Write((short)item.GetPoint(i).DeltaX);
                        }
                    }
                    foreach (GlyphContour item in contours)
                    {
                        for (int i = 0; i < item.PointCount; i++)
                        {
                            writer.Write((short)item.GetPoint(i).DeltaY);
                        }
                    }
                }
                data = outlineStream.ToArray();
            }
        }
        else
        {
            // Each component is written with word arguments, a two-by-two matrix and XY-value
            // arguments, MORE_COMPONENTS is set on all but the last, and no instructions are
            // written.
            CompositeGlyph composite = (CompositeGlyph)glyph;
            using (MemoryStream compositeStream = new MemoryStream())
            {
                BinaryTableWriter writer = new BinaryTableWriter(compositeStream);
                writer.Write((short)(-1));
                writer.Write((short)glyph.Bounds.XMin);
                writer.Write((short)glyph.Bounds.YMin);
                writer.Write((short)glyph.Bounds.XMax);
                writer.Write((short)glyph.Bounds.YMax);
                for (int i = 0; i < composite.Components.Count; i++)
                {
                    GlyphComponent component = composite.Components[i];
                    ushort flags = 0;
                    flags |= (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS;
                    flags |= (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO;
                    flags |= (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES;
                    if (i < composite.Components.Count - 1)
                    {
                        flags |= (ushort)ComponentFlagsEnum.MORE_COMPONENTS;
                    }
                    writer.Write(flags);
                    // The component's index is the position of its stored entry, so the component
                    // must already have been encoded under its own key.
                    string componentKey = GetGlyphKey(composite.Components[i].Glyph);
                    ushort componentIndex = (ushort)m_hash[componentKey];
                    writer.Write(componentIndex);
                    // Offsets are truncated to int and then written as 16-bit values.
                    int offsetX = (int)component.Transform.OffsetX;
                    int offsetY = (int)component.Transform.OffsetY;
                    writer.Write((short)offsetX);
                    writer.Write((short)offsetY);
                    writer.WriteF2Dot14(component.Transform.M11);
                    writer.WriteF2Dot14(component.Transform.M12);
                    writer.WriteF2Dot14(component.Transform.M21);
                    writer.WriteF2Dot14(component.Transform.M22);
                }
                data = compositeStream.ToArray();
            }
        }

        // The entry's index in m_lookuptable is its position in the built table; only glyphs with
        // a key can be found again through m_hash.
        m_lookuptable.Add(data);
        if (key != null)
        {
            m_hash[key] = (ushort)(m_lookuptable.Count - 1);
        }
    }

    /// <summary>
    /// The key combines the hash code of the glyph's source owner with its glyph id, so the same id
    /// read from two sources gives two keys. The format string comes from PdfNamedAction.b, and
    /// Empty data yields null.
    /// </summary>
    private static string GetGlyphKey(Diagram glyph)
    {
        if (glyph.Data != Diagram.GlyphData.Empty)
        {
            int sourceHash = glyph.Data.Owner.GetHashCode();
            int glyphId = ((GlyphId)glyph.Data.Id).Value;
            return string.Format(PdfNamedAction.b("", 14), sourceHash, glyphId);
        }
        return null;
    }

    /// <summary>
    /// Stores the point as a delta from the previously added point, with flag 1 for on-curve and 0
    /// for off-curve, then makes this point the new reference.
    /// </summary>
    private void AddPoint(GlyphContour contour, int x, int y, byte flag, ref int lastX, ref int lastY)
    {
        GlyphPoint point = default(GlyphPoint);
        point.Flags = (byte)(point.Flags | flag);
        point.DeltaX = x - lastX;
        point.DeltaY = y - lastY;
        contour.Add(point);
        lastX = x;
        lastY = y;
    }

    /// <summary>
    /// An unmodified table is written through the base class; otherwise the stored entries are
    /// concatenated in index order, with no padding added between them here.
    /// </summary>
    internal override void BuildTableData(out byte[] data, out uint length, out uint checksum)
    {
        if (!IsModified)
        {
            base.BuildTableData(out data, out length, out checksum);
            return;
        }
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryTableWriter writer = new BinaryTableWriter(stream, true);
            foreach (byte[] glyphData in m_lookuptable)
            {
                writer.WriteBytes(glyphData);
            }
            BuildTableData(writer, stream, out data, out length, out checksum);
        }
    }

    /// <summary>
    /// Holds one contour's points in order in m_points, which PointCount and GetPoint read.
    /// </summary>
    private class GlyphContour : CollectionBase
    {
        private List<GlyphPoint> m_points = new List<GlyphPoint>();

        public void Add(GlyphPoint point)
        {
            m_points.Add(point);
        }

        public int PointCount
        {
            get { return m_points.Count; }
        }

        public GlyphPoint GetPoint(int index)
        {
            return m_points[index];
        }
    }

    /// <summary>
    /// Deltas are relative to the previous point of the whole glyph, not of the contour.
    /// </summary>
    private struct GlyphPoint
    {
        public byte Flags;
        public int DeltaX;
        public int DeltaY;
    }

    /// <summary>
    /// Bit values of the flags word that starts each composite component record.
    /// </summary>
    [Flags]
    private enum ComponentFlagsEnum : ushort
    {
        ARG_1_AND_2_ARE_WORDS = 1,
        ARGS_ARE_XY_VALUES = 2,
        ROUND_XY_TO_GRID = 4,
        WE_HAVE_A_SCALE = 8,
        MORE_COMPONENTS = 32,
        WE_HAVE_AN_X_AND_Y_SCALE = 64,
        WE_HAVE_A_TWO_BY_TWO = 128,
        WE_HAVE_INSTRUCTIONS = 256,
        USE_MY_METRICS = 512,
        OVERLAP_COMPOUND = 1024,
    }

    /// <summary>
    /// Bit values of a simple glyph's point flags. The positive bits give the sign of a one-byte
    /// delta, and without the short-vector bit they mean the delta is zero.
    /// </summary>
    [Flags]
    private enum OutlineFlagsEnum : byte
    {
        OnCurve = 1,
        XShortVector = 2,
        YShortVector = 4,
        Repeat = 8,
        PositiveXShortVector = 16,
        PositiveYShortVector = 32,
    }
}
