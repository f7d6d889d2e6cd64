/*
 * Reads TrueType glyf outlines from the font's byte data into glyph objects, and writes glyphs
 * back out as new glyf table data. Loading gets a glyph's start and end from the lookup acnj and
 * fills in metrics. It then decodes either a simple outline, turning its quadratic runs into cubic
 * segments, or a composite whose components are read recursively. Serializing goes the other way:
 * each keyed glyph is encoded once, appended to glyphData and recorded in glyphIndices, and iem
 * later joins glyphData into the table. Components must be serialized before any composite that
 * uses them, because the composite's encoding looks up their new indices in glyphIndices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class GlyfTable : TableBase
{
    #region Fields
    public const string tableTag_glyf = "glyf";
    public const string tableName_glyf = "glyf";

    /// <summary>
    /// Encoded glyph records in the order SerializeGlyph produced them; a record's position here is
    /// the glyph index stored for it in glyphIndices.
    /// </summary>
    private ArrayList glyphData = new ArrayList();
    /// <summary>
    /// Every glyph that got past the duplicate check in SerializeGlyph, in the order it was
    /// encoded.
    /// </summary>
    private ArrayList serializedGlyphs = new ArrayList();
    /// <summary>
    /// Maps the string from GetGlyphKey to a ushort position in glyphData; glyphs with no key are
    /// never entered.
    /// </summary>
    private Hashtable glyphIndices = new Hashtable();
    #endregion

    #region Constructors

    public GlyfTable(TableRecord record) : base(record)
    { }

    public GlyfTable(FontSource sourceFont, uint fileOffsetOfFont, uint numberOfTablesInFont, uint searchRange) : base(sourceFont, fileOffsetOfFont, numberOfTablesInFont, searchRange)
    { }

    #endregion

    #region Public Functions

    /// <summary>
    /// Determines whether the given glyphIndex is valid.
    /// </summary>
    /// <param name="glyphIndex">Index of the glyph.</param>
    /// <returns>True : Valid, false : invalid.</returns>
    public virtual bool HasGlyph(int glyphIndex)
    {
        // Valid indices run from 0 up to, but not including, the count returned by amcj; negative
        // input is rejected before that count is read.
        if (glyphIndex >= 0)
        {
            return glyphIndex < iej().asfj().amcj();
        }
        return false;
    }

    /// <summary>
    /// Gets the glyph with the given index.
    /// </summary>
    /// <param name="glyphIndex">Index of the glyph.</param>
    public virtual Glyph GetGlyph(int glyphIndex)
    {
        // Each call decodes the glyph again from the font bytes; nothing is cached here.
        return LoadGlyph(glyphIndex);
    }

    /// <summary>
    /// Adds the component glyphs of a composite glyph to the collection.
    /// </summary>
    /// <param name="glyphIndex">Index of the glyph.</param>
    /// <param name="glyphIds">The collection that receives the component ids.</param>
    public void ReadGlyphPoints(int glyphIndex, GlyphIdCollection glyphIds)
    {
        // Collects only the direct component ids of a composite glyph, and adds each id once.
        // Simple and empty glyphs add nothing, and components of components are not followed.
        using (ByteSource source = new ByteSource(iek().toj().aech()))
        {
            uint offset = iej().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(glyphIndex);
            uint nextOffset = iej().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(glyphIndex + 1);
            // Equal offsets for this glyph and the next mean the glyph has no data at all.
            if (nextOffset == offset)
            {
                return;
            }

            // iez moves the read position and iew reports it, so glyph data starts at ien() plus
            // the glyph's offset.
            source.iez(ien() + offset);
            short numberOfContours = source.ifi();
            // A contour count of zero or more marks a simple glyph, which has no components to
            // report.
            if (numberOfContours >= 0)
            {
                return;
            }

            // Step over xMin, yMin, xMax and yMax
            source.iez(source.iew() + 8L);

            while (true)
            {
                ushort flags = source.ifl();
                Attempt componentId = new Attempt(source.ifl());
                // agle acts as the duplicate check, so an id used twice in one glyph, or already
                // present from an earlier call, is not added again.
                if (!glyphIds.agle(componentId))
                {
                    glyphIds.Add(componentId);
                }

                // The last component has no MORE_COMPONENTS bit, so the loop ends before trying to
                // skip its arguments.
                if ((flags & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) == 0)
                {
                    break;
                }

                // Skip the arguments and the transformation of this component
                int skip = (flags & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) != 0 ? 4 : 2;
                // Arguments take 4 bytes as words or 2 as bytes, and the transform adds 2, 4 or 8
                // more. For example, flags with ARG_1_AND_2_ARE_WORDS and WE_HAVE_A_TWO_BY_TWO
                // skip 4 + 8 = 12 bytes.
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
                source.iez(source.iew() + skip);
            }
        }
    }

    /// <summary>
    /// Determines whether the glyph has already been serialized.
    /// </summary>
    internal bool HasRegisteredGlyph(Glyph glyph)
    {
        // Glyphs whose payload is the shared tsc instance have no key, so they never count as
        // registered.
        if (ReferenceEquals(glyph.trm(), Glyph.GlyphPayload.tsc))
        {
            return false;
        }
        string key = GetGlyphKey(glyph);
        return glyphIndices.ContainsKey(key);
    }

    /// <summary>
    /// Gets the index of a serialized glyph.
    /// </summary>
    public ushort GetGlyphIndex(Glyph glyph)
    {
        // Precondition: the glyph must already have been serialized. An unknown key reads back
        // null from the Hashtable, and casting null to ushort throws.
        string key = GetGlyphKey(glyph);
        ushort index = (ushort)glyphIndices[key];
        return index;
    }

    /// <summary>
    /// Encodes the glyph as glyf table data and registers it.
    /// </summary>
    /// <param name="glyph">The glyph.</param>
    /// <param name="data">The encoded glyph data.</param>
    public void SerializeGlyph(Glyph glyph, out byte[] data)
    {
        // A glyph whose key is already known returns its earlier bytes and adds nothing, so each
        // keyed glyph is stored once. A glyph with a null key is encoded and appended again on
        // every call.
        string key = GetGlyphKey(glyph);
        if (key != null && glyphIndices.ContainsKey(key))
        {
            ushort index = (ushort)glyphIndices[key];
            data = (byte[])glyphData[index];
            return;
        }

        ArrayList contours = new ArrayList();
        GlyphContour contour = null;
        int lastX = 0;
        int lastY = 0;
        serializedGlyphs.Add(glyph);

        // A simple glyph read from a font keeps the bytes stored in its payload when iek().tol()
        // is set, instead of being re-encoded from its outline.
        if (!(glyph is CompositeGlyph2) && iek().tol() != null && !ReferenceEquals(glyph.trm(), Glyph.GlyphPayload.tsc))
        {
            // Reuse the original glyph data
            using (MemoryStream stream = new MemoryStream())
            {
                TableWriter2 writer = new TableWriter2(stream);
                data = glyph.trm().tsf();
                writer.kzj(data);
            }
        }
        else if (glyph is CompositeGlyph2)
        {
            CompositeGlyph2 composite = (CompositeGlyph2)glyph;
            using (MemoryStream stream = new MemoryStream())
            {
                TableWriter2 writer = new TableWriter2(stream);
                // A contour count of -1 marks a composite record. The four bounds follow in the
                // order xMin, yMin, xMax, yMax, matching how ReadGlyph fills laj, lak, lal and
                // lam.
                writer.kzj((short)(-1));
                writer.kzj((short)glyph.trw().laj);
                writer.kzj((short)glyph.trw().lak);
                writer.kzj((short)glyph.trw().lal);
                writer.kzj((short)glyph.trw().lam);

                for (int i = 0; i < composite.aedt().Count; i++)
                {
                    ComponentRef component = composite.aedt().amgv(i);
                    ushort flags = 0;
                    // Every component is written in the same layout: word-sized x/y offsets plus a
                    // full two-by-two transform. Only MORE_COMPONENTS changes, and it is set on
                    // all but the last; with three components, entries 0 and 1 carry it.
                    flags |= (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS;
                    flags |= (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO;
                    flags |= (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES;
                    if (i < composite.aedt().Count - 1)
                    {
                        flags |= (ushort)ComponentFlagsEnum.MORE_COMPONENTS;
                    }
                    writer.kzh(flags);

                    // The component's new index comes from glyphIndices, so the component must
                    // have been serialized first, or this lookup fails.
                    string componentKey = GetGlyphKey(composite.aedt().amgv(i).ihf());
                    ushort componentIndex = (ushort)glyphIndices[componentKey];
                    writer.kzh(componentIndex);

                    // The offsets are truncated to int and then narrowed to short. The four values
                    // written after them come from the same transform object.
                    int offsetX = (int)component.ihg().tql();
                    int offsetY = (int)component.ihg().tqo();
                    writer.kzj((short)offsetX);
                    writer.kzj((short)offsetY);
                    writer.kzj(component.ihg().tqk());
                    writer.kzj(component.ihg().tqm());
                    writer.kzj(component.ihg().tqn());
                    writer.kzj(component.ihg().tqp());
                }
                data = stream.ToArray();
            }
        }
        else
        {
            // Convert the outline into TrueType points
            foreach (Element3 element in glyph.trn().tov())
            {
                // A close ends the current contour, and the next element of any other kind starts
                // a new one.
                if (element is ClosePathSegment)
                {
                    contour = null;
                    continue;
                }

                if (contour == null)
                {
                    contour = new GlyphContour();
                    contours.Add(contour);
                }

                CompositeGlyph moveTo;
                LinkShape line;
                CubicSegment curve;
                if ((moveTo = element as CompositeGlyph) != null)
                {
                    // Moves and lines each become one on-curve point (flag 1).
                    AppendPoint(contour, (int)moveTo.qnm(), (int)moveTo.qno(), 1, ref lastX, ref lastY);
                }
                else if ((line = element as LinkShape) != null)
                {
                    AppendPoint(contour, (int)line.asgf(), (int)line.asgh(), 1, ref lastX, ref lastY);
                }
                else if ((curve = element as CubicSegment) != null)
                {
                    // The start is the previous emitted point. Each cubic becomes two off-curve
                    // points, each weighting one curve value by 3 and the start or end by 1, plus
                    // the on-curve end point. With start x 0 and a value of 100, the first
                    // off-curve x is (300 + 0) / 4 = 75.
                    int startX = lastX;
                    int startY = lastY;
                    AppendPoint(contour, (int)((curve.tpd() * 3d + startX) / 4d), (int)((curve.tpf() * 3d + startY) / 4d), 0, ref lastX, ref lastY);
                    AppendPoint(contour, (int)((curve.tph() * 3d + curve.tpk()) / 4d), (int)((curve.tpe() * 3d + curve.tpl()) / 4d), 0, ref lastX, ref lastY);
                    AppendPoint(contour, (int)curve.tpk(), (int)curve.tpl(), 1, ref lastX, ref lastY);
                }
            }

            using (MemoryStream stream = new MemoryStream())
            {
                TableWriter2 writer = new TableWriter2(stream);
                // A glyph with no contours gets zero bytes, which reads back as an empty glyph
                // because its start and end offsets will be equal.
                if (contours.Count > 0)
                {
                    writer.kzj((short)contours.Count);
                    writer.kzj((short)glyph.trw().laj);
                    writer.kzj((short)glyph.trw().lak);
                    writer.kzj((short)glyph.trw().lal);
                    writer.kzj((short)glyph.trw().lam);

                    // End points of the contours
                    int pointCount = 0;
                    foreach (GlyphContour item in contours)
                    {
                        pointCount += item.PointCount;
                        writer.kzh((ushort)(pointCount - 1));
                    }

                    // No instructions
                    writer.kzh((ushort)0);

                    // Each flag has only the on-curve bit, so the short-vector and same bits are
                    // clear. ReadSimpleGlyph therefore reads every delta as a 16-bit signed value,
                    // which is how they are written below, all X deltas before all Y deltas.
                    foreach (GlyphContour item in contours)
                    {
                        for (int i = 0; i < item.PointCount; i++)
                        {
                            GlyphPoint point = item[i];
                            writer.kzj(point.Flags);
                        }
                    }

                    foreach (GlyphContour item in contours)
                    {
                        for (int i = 0; i < item.PointCount; i++)
                        {
                            GlyphPoint point = item[i];
                            writer.kzj((short)point.DeltaX);
                        }
                    }

                    foreach (GlyphContour item in contours)
                    {
                        for (int i = 0; i < item.PointCount; i++)
                        {
                            GlyphPoint point = item[i];
                            writer.kzj((short)point.DeltaY);
                        }
                    }
                }
                data = stream.ToArray();
            }
        }

        // The new record's position becomes its glyph index, which is why glyphIndices stores
        // glyphData.Count - 1.
        glyphData.Add(data);
        if (key != null)
        {
            glyphIndices[key] = (ushort)(glyphData.Count - 1);
        }
    }

    #endregion

    #region Internal Functions

    internal override void iem(out byte[] data, out uint checkSum, out uint length)
    {
        // Unless iel() reports the table as rebuilt, the base class emits the table.
        if (!iel())
        {
            base.iem(out data, out checkSum, out length);
            return;
        }

        using (MemoryStream stream = new MemoryStream())
        {
            TableWriter2 writer = new TableWriter2(stream, true);
            // Records are joined in registration order, so record n of glyphData starts right
            // after the bytes of records 0 to n-1.
            foreach (byte[] bytes in glyphData)
            {
                writer.kzj(bytes);
            }
            iem(writer, stream, out data, out checkSum, out length);
        }
    }

    #endregion

    #region Private Functions

    private Glyph LoadGlyph(int glyphIndex)
    {
        Glyph glyph;
        using (ByteSource source = new ByteSource(iek().toj().aech()))
        {
            try
            {
                // Decoding starts at depth 0. The value from amdv is set on the glyph whether or
                // not decoding succeeds.
                ReadGlyph(source, glyphIndex, out glyph, 0);
                glyph.trn((int)iej().asfh().amdv());
            }
            catch (EndOfStreamException ex)
            {
                // Running out of bytes mid-glyph does not propagate. It is logged, and an empty
                // glyph marked ParsedWithErrors is returned instead.
                Logger.lai(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 2), glyphIndex, ex.ToString()));
                glyph = new Glyph();
                glyph.trn((int)iej().asfh().amdv());
                glyph.trn(LanvoDex.General.Paper.Font.Common.GliphStateEnum.ParsedWithErrors);
            }
        }
        return glyph;
    }

    private void ReadGlyph(ByteSource source, int glyphIndex, out Glyph glyph, int depth)
    {
        uint offset = iej().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(glyphIndex);
        uint nextOffset = iej().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(glyphIndex + 1);
        double leftSideBearing = 0d;
        double topSideBearing = 0d;
        double advanceWidth = 0d;
        double yMinimum = 0d;
        Rectangle2 bounds = new Rectangle2();

        // Horizontal metrics
        int metricCount = iej().asfo().ajzz().akak();
        // With metricCount 1, entry 0 supplies the advance, and element 0 of akaa supplies the
        // bearing, for every glyph.
        if (metricCount == 1)
        {
            advanceWidth = iej().asfo().ajzz().akak(0).akag;
            leftSideBearing = iej().asfo().akaa()[0];
        }
        else if (glyphIndex > metricCount - 1)
        {
            advanceWidth = iej().asfn().agkd();
            leftSideBearing = iej().asfo().akaa()[glyphIndex - metricCount];
        }
        else
        {
            advanceWidth = iej().asfo().ajzz().akak(glyphIndex).akag;
            leftSideBearing = iej().asfo().ajzz().akak(glyphIndex).akai;
        }

        // An empty glyph gets a payload with a zero-length byte array and keeps the default bounds
        // and a yMinimum of 0.
        if (nextOffset == offset)
        {
            // Empty glyph
            glyph = new Glyph();
            glyph.trn(new Glyph.GlyphPayload(iek(), new Attempt(glyphIndex), new byte[0]));
        }
        else
        {
            source.iez(ien() + offset);
            short numberOfContours = source.ifi();
            short xMin = source.ifg();
            short yMin = source.ifg();
            short xMax = source.ifg();
            short yMax = source.ifg();
            bounds = new Rectangle2();
            bounds.laj = xMin;
            bounds.lal = xMax;
            bounds.lak = yMin;
            bounds.lam = yMax;
            yMinimum = yMin;

            // A negative contour count marks a composite; zero or more is a simple glyph.
            if (numberOfContours <= -1)
            {
                CompositeGlyph2 composite = new CompositeGlyph2();
                glyph = composite;
                ReadCompositeGlyph(source, glyphIndex, depth, composite);
            }
            else
            {
                glyph = new Glyph();
                ReadSimpleGlyph(source, glyphIndex, glyph, offset, numberOfContours);
            }
        }

        // Metrics and bounds are set after decoding for all three cases; topSideBearing is always
        // 0 here.
        glyph.trp(leftSideBearing);
        glyph.trs(topSideBearing);
        glyph.trn(advanceWidth);
        glyph.trt(yMinimum);
        glyph.trn(bounds);
    }

    private void ReadSimpleGlyph(ByteSource source, int glyphIndex, Glyph glyph, uint glyphOffset, short numberOfContours)
    {
        // With zero contours the method returns before reading anything else, so no outline or
        // payload is attached.
        if (numberOfContours == 0)
        {
            return;
        }

        ushort[] endPoints = new ushort[numberOfContours];
        for (int i = 0; i < numberOfContours; i++)
        {
            endPoints[i] = source.ifl();
        }

        // Skip the instructions
        ushort numInstructions = source.ifl();
        byte[] instructions = new byte[numInstructions];
        for (int i = 0; i < numInstructions; i++)
        {
            instructions[i] = source.ifk();
        }

        // Number of points = highest point number + 1
        int numPoints = 0;
        foreach (ushort endPoint in endPoints)
        {
            if (numPoints < endPoint)
            {
                numPoints = endPoint;
            }
        }
        numPoints++;

        byte[] flags = new byte[numPoints];
        for (int i = 0; i < numPoints; i++)
        {
            byte flag = source.ifk();
            flags[i] = flag;
            // A Repeat flag is followed by a count byte and is copied that many more times, but
            // never past the last point. A flag with count 2 fills three entries.
            if ((flag & (byte)OutlineFlagsEnum.Repeat) != 0)
            {
                int repeatCount = source.ifk();
                for (int j = 0; j < repeatCount && i < numPoints - 1; j++)
                {
                    i++;
                    flags[i] = flag;
                }
            }
        }

        short[] xDeltas = new short[numPoints];
        double[] pointX = new double[numPoints];
        for (int i = 0; i < numPoints; i++)
        {
            // A short vector is one byte, made negative when its positive bit is clear. Otherwise
            // a clear bit means a 16-bit delta, and a set bit means the value repeats the previous
            // one (delta 0).
            if ((flags[i] & (byte)OutlineFlagsEnum.XShortVector) != 0)
            {
                if ((flags[i] & (byte)OutlineFlagsEnum.PositiveXShortVector) == 0)
                {
                    xDeltas[i] = (short)(-source.ifk());
                }
                else
                {
                    xDeltas[i] = source.ifk();
                }
            }
            else if ((flags[i] & (byte)OutlineFlagsEnum.PositiveXShortVector) == 0)
            {
                xDeltas[i] = source.ifi();
            }
            else
            {
                xDeltas[i] = 0;
            }

            // Coordinates are running sums of the deltas; deltas 10, -3 and 0 give x values 10, 7
            // and 7.
            pointX[i] = i != 0 ? xDeltas[i] + pointX[i - 1] : xDeltas[i];
        }

        // Y deltas are stored after all X deltas, so they must be read only after the X loop has
        // finished.
        short[] yDeltas = new short[numPoints];
        double[] pointY = new double[numPoints];
        for (int i = 0; i < numPoints; i++)
        {
            if ((flags[i] & (byte)OutlineFlagsEnum.YShortVector) != 0)
            {
                if ((flags[i] & (byte)OutlineFlagsEnum.PositiveYShortVector) == 0)
                {
                    yDeltas[i] = (short)(-source.ifk());
                }
                else
                {
                    yDeltas[i] = source.ifk();
                }
            }
            else if ((flags[i] & (byte)OutlineFlagsEnum.PositiveYShortVector) == 0)
            {
                yDeltas[i] = source.ifi();
            }
            else
            {
                yDeltas[i] = 0;
            }

            pointY[i] = i != 0 ? yDeltas[i] + pointY[i - 1] : yDeltas[i];
        }

        // Only the on-curve bit is needed from here on
        for (int i = 0; i < numPoints; i++)
        {
            flags[i] &= (byte)OutlineFlagsEnum.OnCurve;
        }

        // lastEndPoint holds the end point of the previous contour, so each contour covers
        // lastEndPoint + 1 through its own end point.
        int lastEndPoint = -1;
        for (int contourIndex = 0; contourIndex < endPoints.Length; contourIndex++)
        {
            int endPoint = endPoints[contourIndex];
            double startX = 0d;
            double startY = 0d;
            bool started = false;
            int point = lastEndPoint + 1;

            while (point <= endPoint)
            {
                if (point == lastEndPoint + 1 && !started)
                {
                    // When the first point is on the curve, or both the first and last points are
                    // off it, the path moves to the first point and steps past it.
                    if ((flags[point] & (byte)OutlineFlagsEnum.OnCurve) == 0 && (flags[endPoint] & (byte)OutlineFlagsEnum.OnCurve) != 0)
                    {
                        // The contour starts off the curve: begin at its last point
                        startX = pointX[endPoint];
                        startY = pointY[endPoint];
                        glyph.trn().tov().xxl(new CompositeGlyph(startX, startY));
                    }
                    else
                    {
                        startX = pointX[point];
                        startY = pointY[point];
                        glyph.trn().tov().xxl(new CompositeGlyph(startX, startY));
                        point++;
                    }
                    started = true;
                    continue;
                }

                if ((flags[point] & (byte)OutlineFlagsEnum.OnCurve) != 0)
                {
                    glyph.trn().tov().xxl(new LinkShape(pointX[point], pointY[point]));
                    point++;
                    continue;
                }

                // Collect the run of off-curve points
                int previous = point - 1;
                // The run's anchor is the previous point. For a run at the start of a contour,
                // which only happens after the move to the last point, the anchor is the contour's
                // last point instead.
                int anchor = previous == lastEndPoint ? endPoint : previous;
                int target;
                int offCurveCount = 0;
                while (true)
                {
                    // A run that reaches the end of the contour wraps around and ends at the
                    // contour's first point.
                    if (point == endPoint + 1)
                    {
                        target = lastEndPoint + 1;
                        break;
                    }
                    if ((flags[point] & (byte)OutlineFlagsEnum.OnCurve) != 0)
                    {
                        target = point;
                        break;
                    }
                    point++;
                    offCurveCount++;
                }

                switch (offCurveCount)
                {
                    case 0:
                        glyph.trn().tov().xxl(new LinkShape(pointX[target], pointY[target]));
                        break;
                    // One off-curve point is a quadratic curve turned into a cubic, with controls
                    // a third of the way between each end and that point. Anchor x 0, control 30
                    // and target 60 give controls 20 and 40.
                    case 1:
                        glyph.trn().tov().xxl(new CubicSegment(
                            (pointX[anchor] + 2d * pointX[previous + 1]) / 3d, (pointY[anchor] + 2d * pointY[previous + 1]) / 3d,
                            (2d * pointX[previous + 1] + pointX[target]) / 3d, (2d * pointY[previous + 1] + pointY[target]) / 3d,
                            pointX[target], pointY[target]));
                        break;
                    case 2:
                        glyph.trn().tov().xxl(new CubicSegment(
                            (-pointX[anchor] + 4d * pointX[previous + 1]) / 3d, (-pointY[anchor] + 4d * pointY[previous + 1]) / 3d,
                            (4d * pointX[previous + 2] - pointX[target]) / 3d, (4d * pointY[previous + 2] - pointY[target]) / 3d,
                            pointX[target], pointY[target]));
                        break;
                    // Three or more off-curve points imply on-curve points midway between each
                    // neighbouring pair, so off-curve x 0 and 60 imply 30. Each quadratic piece
                    // between these points is converted to its own cubic.
                    case 3:
                        glyph.trn().tov().xxl(new CubicSegment(
                            (pointX[anchor] + 2d * pointX[previous + 1]) / 3d, (pointY[anchor] + 2d * pointY[previous + 1]) / 3d,
                            (5d * pointX[previous + 1] + pointX[previous + 2]) / 6d, (5d * pointY[previous + 1] + pointY[previous + 2]) / 6d,
                            (pointX[previous + 1] + pointX[previous + 2]) / 2d, (pointY[previous + 1] + pointY[previous + 2]) / 2d));
                        glyph.trn().tov().xxl(new CubicSegment(
                            (pointX[previous + 1] + 5d * pointX[previous + 2]) / 6d, (pointY[previous + 1] + 5d * pointY[previous + 2]) / 6d,
                            (5d * pointX[previous + 2] + pointX[previous + 3]) / 6d, (5d * pointY[previous + 2] + pointY[previous + 3]) / 6d,
                            (pointX[previous + 3] + pointX[previous + 2]) / 2d, (pointY[previous + 3] + pointY[previous + 2]) / 2d));
                        glyph.trn().tov().xxl(new CubicSegment(
                            (pointX[previous + 2] + 5d * pointX[previous + 3]) / 6d, (pointY[previous + 2] + 5d * pointY[previous + 3]) / 6d,
                            (2d * pointX[previous + 3] + pointX[target]) / 3d, (2d * pointY[previous + 3] + pointY[target]) / 3d,
                            pointX[target], pointY[target]));
                        break;
                    default:
                        {
                            int last = previous + offCurveCount;
                            glyph.trn().tov().xxl(new CubicSegment(
                                (pointX[anchor] + 2d * pointX[previous + 1]) / 3d, (pointY[anchor] + 2d * pointY[previous + 1]) / 3d,
                                (5d * pointX[previous + 1] + pointX[previous + 2]) / 6d, (5d * pointY[previous + 1] + pointY[previous + 2]) / 6d,
                                (pointX[previous + 1] + pointX[previous + 2]) / 2d, (pointY[previous + 1] + pointY[previous + 2]) / 2d));
                            for (int i = previous + 2; i <= last - 1; i++)
                            {
                                glyph.trn().tov().xxl(new CubicSegment(
                                    (pointX[i - 1] + 5d * pointX[i]) / 6d, (pointY[i - 1] + 5d * pointY[i]) / 6d,
                                    (5d * pointX[i] + pointX[i + 1]) / 6d, (5d * pointY[i] + pointY[i + 1]) / 6d,
                                    (pointX[i] + pointX[i + 1]) / 2d, (pointY[i] + pointY[i + 1]) / 2d));
                            }
                            glyph.trn().tov().xxl(new CubicSegment(
                                (pointX[last - 1] + 5d * pointX[last]) / 6d, (pointY[last - 1] + 5d * pointY[last]) / 6d,
                                (2d * pointX[last] + pointX[target]) / 3d, (2d * pointY[last] + pointY[target]) / 3d,
                                pointX[target], pointY[target]));
                        }
                        break;
                }
                // The cubic ended on the target, so the target is used up and the scan moves past
                // it; a wrapped target pushes point past the end and ends the contour.
                point++;
            }

            // Each contour closes back at the point where its path began.
            glyph.trn().tov().xxl(new ClosePathSegment(startX, startY));
            lastEndPoint = endPoint;
        }

        // Keep the raw glyph data
        uint endPosition = (uint)source.iew();
        // The glyph's bytes run from its offset up to where decoding stopped. They are stored so
        // SerializeGlyph can reuse them unchanged.
        source.iez(ien() + glyphOffset);
        byte[] glyphBytes = source.ifc((int)(endPosition - (ien() + glyphOffset)));
        glyph.trn(new Glyph.GlyphPayload(iek(), new Attempt(glyphIndex), glyphBytes));
    }

    private void ReadCompositeGlyph(ByteSource source, int glyphIndex, int depth, CompositeGlyph2 glyph)
    {
        // Components more than 50 levels deep, or with an index HasGlyph rejects, are still read
        // past but not added, which bounds the recursion.
        const int maxDepth = 50;
        ushort flags;
        do
        {
            flags = source.ifl();
            ushort componentIndex = source.ifl();
            GlyphTransform transform = new GlyphTransform();

            int arg1;
            int arg2;
            // Word arguments are read as 16-bit values; otherwise each argument is read as one
            // byte.
            if ((flags & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) != 0)
            {
                arg1 = source.ifi();
                arg2 = source.ifi();
            }
            else
            {
                arg1 = source.ifh();
                arg2 = source.ifh();
            }

            // Which transform values are read depends on the flags, and only the first matching
            // scale form is read.
            if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
            {
                transform.tql(source.ifc());
                transform.tqq(transform.tqk());
            }
            else if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
            {
                transform.tql(source.ifc());
                transform.tqq(source.ifc());
            }
            else if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
            {
                transform.tql(source.ifc());
                transform.tqk(source.ifc());
                transform.tqo(source.ifc());
                transform.tqq(source.ifc());
            }

            transform.tqn(Math.Max(Math.Abs(transform.tqk()), Math.Abs(transform.tqm())));
            transform.tqm(Math.Max(Math.Abs(transform.tqn()), Math.Abs(transform.tqp())));
            if (Math.Abs(Math.Abs(transform.tqk()) - Math.Abs(transform.tqn())) <= 0d)
            {
                transform.tqn(2d * transform.tql());
            }
            if (Math.Abs(Math.Abs(transform.tqn()) - Math.Abs(transform.tqp())) <= 0d)
            {
                transform.tqm(2d * transform.tqo());
            }

            // With x/y values, arguments set the offsets, each multiplied by a transform value.
            if ((flags & (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES) != 0)
            {
                transform.tqn(transform.tql() * arg1);
                transform.tqm(transform.tqo() * arg2);
            }

            // Reading a component seeks elsewhere in the source, so the position is saved and
            // restored; without that, the next component record would be read from the wrong
            // place.
            long position = source.iew();
            if (depth < maxDepth && HasGlyph(componentIndex))
            {
                Glyph component;
                ReadGlyph(source, componentIndex, out component, depth + 1);
                glyph.aedt().amgv(new ComponentRef(component, transform));
            }
            source.iez(position);
        } while ((flags & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) != 0);

        // Skip the instructions
        if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_INSTRUCTIONS) != 0)
        {
            // The instructions sit after the last component; they are read and dropped.
            byte[] instructions = new byte[source.ifi()];
            for (int i = 0; i < instructions.Length; i++)
            {
                instructions[i] = source.ifk();
            }
        }

        // A composite's payload has no bytes, so SerializeGlyph always rebuilds composites from
        // their components.
        glyph.trn(new Glyph.GlyphPayload(iek(), new Attempt(glyphIndex), null));
    }

    private static string GetGlyphKey(Glyph glyph)
    {
        if (!ReferenceEquals(glyph.trm(), Glyph.GlyphPayload.tsc))
        {
            // The key combines the hash of tsd() with the glyph id from tse(), so the same glyph
            // index from different sources gets different keys.
            int sourceHash = glyph.trm().tsd().GetHashCode();
            int glyphId = ((Attempt)glyph.trm().tse()).aedn();
            return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6), sourceHash, glyphId);
        }
        // Glyphs carrying the shared tsc payload have no key and are never deduplicated.
        return null;
    }

    private void AppendPoint(GlyphContour contour, int x, int y, byte flag, ref int lastX, ref int lastY)
    {
        GlyphPoint point = default(GlyphPoint);
        point.Flags = (byte)(point.Flags | flag);
        // Deltas are relative to the previous point across the whole glyph, not per contour. From
        // (10, 20), a point at (15, 5) stores (5, -15).
        point.DeltaX = x - lastX;
        point.DeltaY = y - lastY;
        contour.AddPoint(point);
        lastX = x;
        lastY = y;
    }

    #endregion

    #region Nested types

    /// <summary>
    /// Holds one contour's points in the order they were appended; they are kept in the list field
    /// rather than in the CollectionBase storage.
    /// </summary>
    private class GlyphContour : CollectionBase
    {
        private List<GlyphPoint> points = new List<GlyphPoint>();

        public GlyphContour()
        {
        }

        public void AddPoint(GlyphPoint point)
        {
            points.Add(point);
        }

        public int PointCount
        {
            get { return points.Count; }
        }

        public GlyphPoint this[int index]
        {
            get { return points[index]; }
        }
    }

    /// <summary>
    /// Flags holds only the on-curve bit; DeltaX and DeltaY are relative to the previous point in
    /// the glyph.
    /// </summary>
    private struct GlyphPoint
    {
        public byte Flags;
        public int DeltaX;
        public int DeltaY;
    }

    /// <summary>
    /// Bit values of a composite component's flags word as laid out in the TrueType glyf format.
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
    /// Bit values of a simple glyph's point flags; the two positive bits mean a sign with a short
    /// vector, and "same as previous" without one.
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

    #endregion
}
